/*
 * Lists past online-only articles and opens a tapped one by storing it in App.articleselected and
 * pushing an ArticleTabbedPage. On appearing it records a screen view and loads the articles.
 */
using Xamarin.Forms;

namespace JournalApp {
    public partial class PastOnlineOnlyPage : ContentPage {
        public PastOnlineOnlyPage() {
            InitializeComponent();
            BindingContext = new ViewModels.PastOnlineOnlyViewModel();
             
            listView.SeparatorVisibility = SeparatorVisibility.None;
            listView.SeparatorColor = Color.FromHex("#ababab"); 
            listView.ItemTapped += (sender, args) => { 
                if (listView.SelectedItem == null) { return; }   
                var item = listView.SelectedItem as ArticleListing;
                App.articleselected = item; 
                Navigation.PushAsync(new Views.ArticleTabbedPage());
                // Clearing the selection lets the same row be tapped again.
                listView.SelectedItem = null;
            };    
        }
         
        ViewModels.PastOnlineOnlyViewModel ViewModel {
            get { return BindingContext as ViewModels.PastOnlineOnlyViewModel; }
        }
        protected override void OnAppearing() {
            base.OnAppearing();
            Helpers.GAHelper.ScreenTrack("Past Online Only View");
            // A non-empty OloArticles list also skips the load, so returning from an article keeps
            // the current list.
            if (ViewModel == null || !ViewModel.CanLoadMore || ViewModel.IsBusy || ViewModel.OloArticles.Count > 0)
                return;
            ViewModel.LoadOloCommand.Execute(null);
        }
    }
}
