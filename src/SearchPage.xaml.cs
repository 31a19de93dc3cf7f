using System;
using System.Linq;
using JournalApp.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using JournalApp.Helpers;

namespace JournalApp
{
    public partial class SearchPage : ContentPage
    {
        //Sets a viewmodel for the entire content page similar to a global reference to class members from the viewmodel
        SearchViewModel ViewModel => BindingContext as SearchViewModel;

        public SearchPage()
        {
            InitializeComponent();

            //Binds a view model to the entire content page, so you don't need to do it explicitly for each control. 
            BindingContext = new SearchViewModel();

            listView.SeparatorVisibility = SeparatorVisibility.Default;
            listView.SeparatorColor = Color.FromHex("#ababab");
            //Programmatic "click" event defined inline which passes sender and args
            listView.ItemTapped += (sender, args) => {

                //If a cell in the article list is unselected possibly because the user hit cancel, do nothing
                if (listView.SelectedItem == null)
                    return;

                //If a cell is selected, create a new ArticleListing object from the listview cell that was selected by the user
                ArticleListing item = listView.SelectedItem as ArticleListing;
                //Assign this item to a global object for easy reference. 
                App.articleselected = item;
                //Push a new page onto the navigation tree. 
                Navigation.PushAsync(new Views.ArticleTabbedPage());
                //Deselect Item after it is tapped
                listView.SelectedItem = null;
            };

            //When any action triggers SearchCompleted event, set the itemsource of the listview
            ViewModel.SearchCompleted += (object sender, SearchCompletedEventArgs e) =>
            {
                // A null result list is replaced with a one-slot array so the list view shows a
                // single empty row rather than keeping the previous results.
                if (ViewModel.SearchArticles == null)
                {
                    // One null entry, not zero entries.
                    listView.ItemsSource = new String[1];
                }
                else {
                    listView.ItemsSource = ViewModel.SearchArticles;
                }
            };

            // Errors from the view model are subscribed to but discarded, so a failed search
            // leaves the list unchanged.
            ViewModel.Error += (object sender, Newtonsoft.Json.Serialization.ErrorEventArgs e) =>
            {
            };
        }

        /// <summary>
        /// Fires on every text change, so a search runs per keystroke in addition to OnSearch.
        /// </summary>
        void OnValueChanged(object sender, TextChangedEventArgs e)
        {
            //grab the text value once the user has stopped typing
            string search = e.NewTextValue;
            //set the viewmodel SearchText property
            ViewModel.SearchText = search;
            //load data
            ViewModel.LoadSearchCommand.Execute(null);
        }

        //this method on the search view to a item selected event which calls viewmodel properties via command style
        public void OnSearch(Object sender, EventArgs e)
        {
            // Reads the box directly, so submitting searches the current text even if no change
            // event preceded it.
            ViewModel.SearchText = SearchFor.Text;
            ViewModel.LoadSearchCommand.Execute(null);
        }

        /// <summary>
        /// When the view/screen appears, execute the loadsearch method from the ViewModel
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
            
            //set the page name to track in analytics tool
            GAHelper.ScreenTrack("Search View");
            

            // Same guard as the other pages: no reload while busy, when nothing more can be
            // loaded, or while SearchArticles is still null.
            if (ViewModel == null || !ViewModel.CanLoadMore || ViewModel.IsBusy || ViewModel.SearchArticles == null)
                return;
            ViewModel.LoadSearchCommand.Execute(null);
        }
    }
}
