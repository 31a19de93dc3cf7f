using System;
using System.Linq;
using System.Threading.Tasks;
using System.Collections.ObjectModel;
using Xamarin.Forms;
using JournalApp.Service;

namespace JournalApp.ViewModels
{
	public class PastIssuesViewModel : BaseViewModel
	{
		#region Constructor
		public PastIssuesViewModel()
		{
			//Set the view title
			Title = string.Empty;

			IssueList = new ObservableCollection<Issue> ();

			//Is current year
			CurrentYear = false;

			//Header Title
			Year = string.Empty;

		}//end PastIssuesViewModel
		#endregion

		#region Properties

		public ObservableCollection<Issue> IssueList { get; set; }

		public bool CurrentYear { get; set; }

		public string Year { get; set; }

		#endregion

		#region Commands

		#region LoadIssuesCommand 
		Command loadIssuesCommand;

		/// <summary>
		/// Enabled only while not busy; ExecuteIssuesCommand re-queries this after each change to
		/// IsBusy.
		/// </summary>
		public Command LoadIssuesCommand {
		  get {
			return loadIssuesCommand ?? (loadIssuesCommand = new Command (() => ExecuteIssuesCommand (), () => {
			  return !IsBusy;
			}));
		  }
		}

		#endregion 
		#endregion


		#region Methods

		public async Task ExecuteIssuesCommand()
		{ 
			if (IsBusy)
				return;

			IsBusy = true;
			LoadIssuesCommand.ChangeCanExecute ();

			try { 

				//Clear current list
				IssueList.Clear ();

				//Set the year on the header
				Year = App.issuesyear +" ISSUES";

				//Set the issues year on the view title
				Title = App.issuesyear;
				// Year has no change notice of its own, so both header values are raised by name
				// here.
				OnPropertyChanged("Title");
				OnPropertyChanged ("Year");

				//Get by years from the journal software
				IssueList = await IssuesOperation.GetIssuesByYearAsync(App.issuesyear);

				//Reverse the issues so current issue always displays first
				IssueList = new ObservableCollection<Issue>(IssueList.Reverse());

				// IssueList now holds a new collection, so bindings only switch to it when this is
				// raised.
				OnPropertyChanged("IssueList");
			
			}
			catch
			{
				Application.Current.MainPage.DisplayAlert("Error", "Unable to load Issues.", "OK");
			}

			// Reached after success or any failure, since the catch takes every exception.
			IsBusy = false;
			LoadIssuesCommand.ChangeCanExecute ();

		}

		#endregion

	}//end PastIssuesViewModel

}//end namespace
