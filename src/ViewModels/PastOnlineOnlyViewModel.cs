/*
 * Loads the online-only articles for the year in App.pastoloyear into OloArticles, flattening the
 * per-year groups from OnlineOnlyOperation into one list. LoadOloCommand runs ExecuteOloCommand
 * and is disabled while IsBusy is set. The method itself also returns early if a load is already
 * running. Each article gets a short title cut at a word boundary within 60 characters. Title
 * becomes the year on iOS and "Online Only" on other platforms.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using Xamarin.Forms;
using JournalApp.Helpers;

namespace JournalApp.ViewModels
{
    public class PastOnlineOnlyViewModel : BaseViewModel
    {
        public PastOnlineOnlyViewModel() 
        {
            Title = string.Empty;
            OloArticles = new System.Collections.ObjectModel.ObservableCollection<ArticleListing>();
            Year = string.Empty;
        }

        public System.Collections.ObjectModel.ObservableCollection<ArticleListing> OloArticles { get; set; }
        public string Year { get; set; }

        private Command loadOloCommand;
        public Command LoadOloCommand
        {
            get
            {
                return loadOloCommand ??
                        (loadOloCommand = new Command(() =>
                        {
                            // The returned task is not awaited, so the command returns at the
                            // first await. Errors are handled inside the method.
                            ExecuteOloCommand();
                        }, 
                        () => {
                            return !IsBusy;
                        }));
            }
        }

        public async Task ExecuteOloCommand()
        {
            try
            {
                if (this.IsBusy)
                { 
                    return;
                }
                this.IsBusy = true;
                // Re-evaluates CanExecute so that bound controls are disabled while loading.
                LoadOloCommand.ChangeCanExecute();

                // With no year set, the list is left as it was and the empty-list notice below is
                // skipped.
                if (App.pastoloyear == null)
                {
                   this.IsBusy = false;
                    LoadOloCommand.ChangeCanExecute();
                    return;
                }

                var year = App.pastoloyear;
                List<YearOLOArticleList> result = await JournalApp.Service.OnlineOnlyOperation.GetOLOContentAsync(year);

                // The list is cleared only after the fetch succeeds, so a failed request keeps the
                // previous articles.
                OloArticles.Clear();

                foreach (YearOLOArticleList yearOloArticles in result)
                {
                    foreach (var article in yearOloArticles.ListArticleListing)
                    {
                        article.ShortArticleTitle = TextHelper.GetPartialString(article.ArticleTitle, 60, ' ');
                        OloArticles.Add(article);

                        // Year ends up as the Year of the last group that had at least one
                        // article.
                        Year = yearOloArticles.Year;
                    }
                }
   
                // A non-empty App.pastoloyear overrides the year taken from the data.
                if (!string.IsNullOrEmpty(App.pastoloyear))
                {
                    Year = App.pastoloyear;
                }

                if (Device.OS == TargetPlatform.iOS)
                {
                    this.Title = this.Year;
                }
                else
                {
                    this.Title = "Online Only";
                }
                // Year is a plain auto-property, so bound views learn of its change only through
                // this call.
                this.OnPropertyChanged("Year");
                this.OnPropertyChanged("Title");
            }
            catch
            {
                // The alert is raised on the page on screen, since a page never shown gets none.
                Application.Current.MainPage.DisplayAlert("Error", "Unable to load Online Only Content.", "OK");
            }

            // Runs after both success and failure, so the command is always enabled again. An
            // empty list also shows a notice, and that includes after a failed first load.
            this.IsBusy = false;
            LoadOloCommand.ChangeCanExecute();
            if (!OloArticles.Any())
            {
                Application.Current.MainPage.DisplayAlert("Notice", "No Online-Only Articles Available for " + App.pastoloyear, "OK");
            }
        }
    }
}
