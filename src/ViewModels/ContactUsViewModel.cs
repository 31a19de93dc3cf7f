/*
 * Loads the Contact Us HTML into an HtmlWebViewSource for binding. ExecuteContactUsCommand runs
 * one load at a time through IsBusy, replaces the source's HTML with the fetched text, raises a
 * change notification, and shows an alert if the fetch throws.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using JournalApp.Service;

namespace JournalApp.ViewModels
{
	public class ContactUsViewModel : BaseViewModel
	{
		#region Constructor
		public ContactUsViewModel()
		{
			//Set the view title
			Title = "Contact Us";

			ContactUsWvSource = new HtmlWebViewSource ();

		}//end ContactUsViewModel
		#endregion

		#region Properties

		public HtmlWebViewSource ContactUsWvSource { get; set; }

		#endregion

		#region Commands
		#region LoadContactUsCommand 
		Command loadContactUsCommand;

		public Command LoadContactUsCommand {
			get {
				return loadContactUsCommand ?? (loadContactUsCommand = new Command(() => ExecuteContactUsCommand(), () => {
					return !IsBusy;
				}));
			}
		}

		#endregion 
		#endregion

		#region Methods

		public async Task ExecuteContactUsCommand()
		{
			// A call made while an earlier load is still awaiting its content returns at once.
			if (IsBusy)
				return;

			IsBusy = true;
			LoadContactUsCommand.ChangeCanExecute ();

			try
			{
				//Clear the web view source
				ContactUsWvSource.Html = string.Empty;

				//Get Content
				string results = await ContactUsOperation.GetContactUsContentAsync();
				ContactUsWvSource.Html = results;

				OnPropertyChanged("ContactUsWvSource");

			}
			catch
			{
				Application.Current.MainPage.DisplayAlert("Error", "Unable to load Contact Us Content.", "OK");
			}
			// Runs after both success and the error alert, so the command is enabled again either
			// way.
			IsBusy = false;
			LoadContactUsCommand.ChangeCanExecute ();

		}
		#endregion

	}//end ContactUsViewModel

}//end namespace
