/*
 * Shows a list of advanced-release articles bound to an AdvancedReleaseViewModel and opens a
 * tapped article in an ArticleTabbedPage after storing it in App.articleselected. Each time the
 * page appears it records a screen view, and it asks the view model to load only when the list is
 * empty, more can be loaded and no load is running.
 */
using JournalApp.ViewModels;
using JournalApp.Views;
using Xamarin.Forms;
using JournalApp.Helpers;

namespace JournalApp
{
    public partial class AdvancedReleasePage : ContentPage
    {
        public AdvancedReleasePage()
        {
            InitializeComponent();

            BindingContext = new AdvancedReleaseViewModel();

            listView.SeparatorVisibility = SeparatorVisibility.Default;
            listView.SeparatorColor = Color.FromHex("#ababab");

            listView.ItemTapped += (sender, args) =>
            {
                if (listView.SelectedItem == null)
                {
                    return;
                }

                var item = listView.SelectedItem as ArticleListing;
                // The tapped article reaches the next page only through the shared
                // App.articleselected field, so it is set before the push.
                App.articleselected = item;
                Navigation.PushAsync(new ArticleTabbedPage());
                // Clearing the selection lets the same row be tapped again later.
                listView.SelectedItem = null;
            };
        }

        AdvancedReleaseViewModel ViewModel { get { return BindingContext as AdvancedReleaseViewModel; } }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            GAHelper.ScreenTrack("AdvancedRelease View");

            if (ViewModel == null) return;

            // Manage loading
            if (!ViewModel.CanLoadMore) return;
            if (ViewModel.IsBusy) return;

            // A list that is already filled is not reloaded when the user comes back from an
            // article.
            if (ViewModel.AdvRelArticles.Count > 0)
            {
                return;
            }

            ViewModel.LoadAdvancedReleaseCommand.Execute(null);
        }

    }

}
