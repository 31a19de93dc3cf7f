/*
 * Shows the articles and header details of the issue in App.issueselected.
 * ExecuteSingleIssueCommand fetches the article list only when the selected issue differs from the
 * cached App.currentissue or no listing is cached; otherwise it reuses App.issuearticlelisting. It
 * then stores both as the new cache, adds each article with a shortened title to CurrentIssue, and
 * fills the header fields. A busy flag prevents overlapping loads.
 */
namespace JournalApp.ViewModels
{
    using Helpers;
    using Plugin.Settings;
    using Service;
    using System;
    using System.Collections.ObjectModel;
    using Xamarin.Forms;
    using System.Threading.Tasks;


    /// <summary>
    /// Single Issue View Model
    /// </summary>
    public class SingleIssueViewModel : BaseViewModel
    {
        /// <summary>
        /// Created lazily by LoadSingleIssueCommand and reused afterwards.
        /// </summary>
        Command loadSingleIssueCommand;

        public string CoverImage { get; set; }
        public string IssueName { get; set; }
        public string AbvIssueName { get; set; }
        public string VolumeIssue { get; set; }

        //Observable collection to store the articles for single issue
        public ObservableCollection<ArticleListing> CurrentIssue { get; set; }

        public SingleIssueViewModel()
        {
            Title = string.Empty;
            CoverImage = string.Empty;
            IssueName = string.Empty;
            AbvIssueName = string.Empty;
            VolumeIssue = string.Empty;
            CurrentIssue = new ObservableCollection<ArticleListing>();           
        }

        /// <summary>
        /// Command to get the articles of the selected issue
        /// </summary>
        public Command LoadSingleIssueCommand
        {
            // Disabled while IsBusy is set, once ChangeCanExecute is raised.
            get { return loadSingleIssueCommand ?? (loadSingleIssueCommand = new Command(() => ExecuteSingleIssueCommand(), () =>
            { return !IsBusy; })); }
        }

        /// <summary>
        /// Executes the single issue command asynchronous.
        /// </summary>
        /// <returns>The single issue command asynchronous.</returns>
        public async Task ExecuteSingleIssueCommand()
        {
            if (IsBusy) return;

            IsBusy = true;
            LoadSingleIssueCommand.ChangeCanExecute();

            try
            {
                // The same collection instance is kept and refilled, so each Add reaches the bound
                // list.
                CurrentIssue.Clear();

                Issue currentissue = App.issueselected;
                ObservableCollection<ArticleListing> listing = new ObservableCollection<ArticleListing>();

                // Reopening the issue with the same ItemId while a listing is cached skips the
                // network call; a different ItemId or a null cache triggers a fetch.
                if (App.currentissue == null || currentissue.ItemId != App.currentissue.ItemId
                    || App.issuearticlelisting == null)
                {

                    listing = await
                        ArticleListByIssueOperation.GetArticleListByIssueAsync(currentissue.ItemId);
                }

                else
                {
                    listing = App.issuearticlelisting;
                }

                // The cache is updated on both paths, so the next call compares against this
                // issue.
                App.currentissue = currentissue;
                App.issuearticlelisting = listing;

                foreach (ArticleListing article in listing)
                {
                    // Title shortening uses GetPartialString with 60 and a space. It writes onto
                    // the cached objects, so repeated runs simply set the same value again.
                    article.ShortArticleTitle = TextHelper.GetPartialString(article.ArticleTitle, 60, ' ');
                    CurrentIssue.Add(article);
                }

                CoverImage = currentissue.CoverImage;
                IssueName = currentissue.IssueName;
                VolumeIssue = currentissue.VolumeIssue;
                string[] issuenamearray = currentissue.IssueName.Split(' ');
                // The first word of the name goes through GetAbbvIssueName with '/' and 3, and the
                // second word is appended unchanged. For "March 2021", that is the abbreviated
                // first word followed by " 2021". A one-word name throws here and ends in the
                // error alert.
                AbvIssueName = TextHelper.GetAbbvIssueName(issuenamearray[0], '/', 3) + " " + issuenamearray[1];

                OnPropertyChanged("CoverImage");
                OnPropertyChanged("IssueName");
                OnPropertyChanged("AbvIssueName");
                OnPropertyChanged("VolumeIssue");
                // Raised even though the instance is unchanged; the items were already announced
                // through the collection.
                OnPropertyChanged("CurrentIssue");

            }

            catch
            {
                Application.Current.MainPage.DisplayAlert("Error", "Unable to load Issue Content.", "OK");
            }
            // Runs after both success and a caught error, so the command is re-enabled either way.
            IsBusy = false;
            LoadSingleIssueCommand.ChangeCanExecute();
        }
    }
}
