/*
 * Shows the favorite articles and opens one when tapped, by storing it in App.articleselected and
 * pushing an ArticleTabbedPage. A context-menu delete removes the article through App.FavRepo,
 * shows the repository's status message and then reloads the list through LoadFavoritesCommand.
 * Each time the page appears it records a screen view and may start a load.
 */
using System;
using Xamarin.Forms;

namespace JournalApp {
    public partial class FavoritesPage : ContentPage {
        public FavoritesPage() {
            InitializeComponent();
            BindingContext = new ViewModels.FavoritesViewModel(); 
            listView.SeparatorVisibility = SeparatorVisibility.None;
            listView.SeparatorColor = Color.FromHex("#ababab");
            listView.ItemTapped += (sender, args) => {
                // The selection is cleared below after each tap, so a null selection here opens
                // nothing.
                if (listView.SelectedItem == null) { return; }
                var item = listView.SelectedItem as ArticleListing;
                App.articleselected = item;
                Navigation.PushAsync(new Views.ArticleTabbedPage());
                // Clearing the selection lets the same row be tapped again.
                listView.SelectedItem = null;
            };
             
        }
        ViewModels.FavoritesViewModel ViewModel {
            get { return BindingContext as ViewModels.FavoritesViewModel; }
        }

        public void OnItemSelected(object sender, SelectedItemChangedEventArgs e) {
            if (e.SelectedItem == null) { return; }
            var item = e.SelectedItem as ArticleListing;
            App.articleselected = item;
            Navigation.PushAsync(new Views.ArticleTabbedPage());
            ((ListView)sender).SelectedItem = null;
        }

        public async void OnDelete(object sender, EventArgs e) {
            var mi = (MenuItem)sender;
            if(mi.CommandParameter == null) { return; }
            object article = mi.CommandParameter;
            // The delete is waited on inside a background task, so the UI thread only awaits and
            // is not blocked.
            await System.Threading.Tasks.Task.Factory.StartNew(() => { App.FavRepo.DeleteItemFromFavorites((ArticleListing)article).Wait(); });
            // The status is read only after the delete has finished, so the alert reports this
            // delete.
            string message = App.FavRepo.StatusMessage;
            IsBusy = false;
            if(article != null) { await DisplayAlert("Alert", message, "Ok"); }
            // Reloading drops the deleted article from the list.
            ViewModel.LoadFavoritesCommand.Execute(null); 
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            Helpers.GAHelper.ScreenTrack("Favorites View");
            // No load starts when the view model is missing, has nothing more to load, or is
            // already loading.
            if (ViewModel == null || !ViewModel.CanLoadMore || ViewModel.IsBusy)
                return;
            ViewModel.LoadFavoritesCommand.Execute(null);
        }
    }
}
