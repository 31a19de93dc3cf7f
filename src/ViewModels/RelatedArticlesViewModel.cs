using System;

using Xamarin.Forms;

using JournalApp.Models.Interface;
using JournalApp.Models.Data;
using JournalApp.Helpers;
using JournalApp.Data;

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

            // Stays empty when no article is selected; navigation to the library still happens.
            var articleId = string.Empty;

            if(App.articleselected != null)
            {
                articleId = App.articleselected.ItemId;
            }

            LibraryViewModel vm = new LibraryViewModel(App.favoriteservice);
            // The page type is looked up by the name "Library" and built with the view model as
            // its only constructor argument, so that page type needs a matching constructor.
            App.MasterNavPage.Navigation.PushAsync((Page)Activator.CreateInstance(ViewFactory.GetPageViewType("Library"), vm));

            // Busy is cleared without waiting for the push to finish, because PushAsync is not
            // awaited.
            IsBusy = false;
            GetArticleLibraries.ChangeCanExecute();
        }
        #endregion
    }
}
