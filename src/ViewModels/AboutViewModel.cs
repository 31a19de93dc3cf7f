/*
 * Fetches the About page HTML and places it in a web view source that a view can bind to. The load
 * command calls ExecuteAboutCommand, which sets IsBusy to block reentry, clears and then refills
 * the HTML, and raises a change notification for the source.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using JournalApp.Service;

namespace JournalApp.ViewModels
{
	public class AboutViewModel : BaseViewModel
  {
		#region Constructor
		public AboutViewModel()
		{
			//Set the view title
			Title = "About";

			AboutWvSource = new HtmlWebViewSource ();

		}//end AboutViewModel
		#endregion

		#region Properties

		public HtmlWebViewSource AboutWvSource { get; set; }

		#endregion

		#region Commands
		#region LoadAboutCommand 
		Command loadAboutCommand;

		public Command LoadAboutCommand {
			get {
				// Created on first access and reused; its can-execute test reads IsBusy, which is
				// why ChangeCanExecute is called each time that flag changes.
				return loadAboutCommand ?? (loadAboutCommand = new Command(() => ExecuteAboutCommand(), () => {
					return !IsBusy;
				}));
			}
		}

		#endregion 
		#endregion

		#region Methods

		public async Task ExecuteAboutCommand()
		{
			if (IsBusy)
				return;

			IsBusy = true;
			LoadAboutCommand.ChangeCanExecute ();

			try
			{
				//Clear the web view source
				AboutWvSource.Html = string.Empty;

				//Get Content
				string results = await AboutContentOperation.GetAboutContentAsync();
				AboutWvSource.Html = results;

				OnPropertyChanged("AboutWvSource");

			}
			catch
			{
				Application.Current.MainPage.DisplayAlert("Error", "Unable to load About Content.", "OK");
			}
			IsBusy = false;
			LoadAboutCommand.ChangeCanExecute ();

		}
		#endregion
  }
}
