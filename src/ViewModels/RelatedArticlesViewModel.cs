using System;

using Xamarin.Forms;

using JournalApp.Helpers;

namespace JournalApp.ViewModels
{
    public class RelatedArticlesViewModel : BaseViewModel
    {
        Command getArticleLibraries;

        public RelatedArticlesViewModel()
        {
            Title = "Article Actions";
            GetViewCaption = "Get...";
        }

        #region Properties
        public string GetViewCaption { get; set; }
        #endregion

        #region Commands
        public Command GetArticleLibraries
        {
            get 
            {
                // Cached command whose can-execute is false while IsBusy is set.
                return getArticleLibraries ?? (getArticleLibraries = new Command(() => ExecuteRetriveArticleLibraries(),
                    () => { return !IsBusy; }));
            }
        }

        public void ExecuteRetriveArticleLibraries()
        {
            if (IsBusy)
                return;

            IsBusy = true;
            GetArticleLibraries.ChangeCanExecute();

            // Stays empty when no article is selected; navigation to the favourites still happens.
            var articleId = string.Empty;

            if(App.articleselected != null)
            {
                articleId = App.articleselected.ItemId;
            }

            FavoritesViewModel vm = new FavoritesViewModel();
            // The favourites page is bound to the view model and pushed on the detail's navigation,
            // since the MasterDetailPage itself is no navigation page.
            App.MasterDetail.Detail.Navigation.PushAsync(new FavoritesPage { BindingContext = vm });

            // Busy is cleared without waiting for the push to finish, because PushAsync is not
            // awaited.
            IsBusy = false;
            GetArticleLibraries.ChangeCanExecute();
        }
        #endregion
    }
}
