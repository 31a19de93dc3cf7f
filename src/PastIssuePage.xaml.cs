using Xamarin.Forms;
using System;
using Xamarin.Forms.Xaml.Internals;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;
using System.Linq;
using JournalApp.Helpers;

namespace JournalApp {
	public partial class PastIssuePage : ContentPage {
        /// <summary>
        /// Null unless BindingContext is a PastIssuesViewModel; OnAppearing guards against that.
        /// </summary>
        private JournalApp.ViewModels.PastIssuesViewModel ViewModel => BindingContext as JournalApp.ViewModels.PastIssuesViewModel;

        public PastIssuePage() {
			InitializeComponent();

            //Binds a view model to the entire content page, so you don't need to do it explicitly for each control. 
            BindingContext = new JournalApp.ViewModels.PastIssuesViewModel();

            listView2.SeparatorVisibility = SeparatorVisibility.Default;
			listView2.SeparatorColor = Color.FromHex("#ababab");
            //Programmatic "click" event defined inline which passes sender and args
			listView2.ItemTapped += (sender, args) => {
                 // The tapped item is read from SelectedItem rather than from args.
                 PushToSingleIssueView(sender, args);
			};
		}

		//method called when user taps on the cell
		public void PushToSingleIssueView(Object sender, ItemTappedEventArgs args){
            //if the cell selected is null, then do nothing
			if (listView2.SelectedItem == null)
				return;

			//Create a new Issue object from the listview cell that was selected by the user
			Issue issue = listView2.SelectedItem as Issue;
            //Push a new page onto the navigation tree
            Navigation.PushAsync(new SingleIssuePage(issue));

			//Deselect Item after it is tapped
			listView2.SelectedItem = null;
		}

        protected override void OnAppearing()
        {
            base.OnAppearing();
            
            //set the page name to track in analytics tool
            GAHelper.ScreenTrack("Past Issues View");
            

            // Skips the load while a load is running, when nothing more can be loaded, or before
            // the issue list exists.
            if (ViewModel == null || !ViewModel.CanLoadMore || ViewModel.IsBusy || ViewModel.IssueList == null)
                return;
            ViewModel.LoadIssuesCommand.Execute(null);
        }
    }
}
