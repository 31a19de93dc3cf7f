/*
 * Backs the abstract screen. A load command fetches the selected article's abstract HTML, wraps it
 * with shared web-view resources, and publishes the article's title, kicker, authors, DOI and
 * citation to bound views. It reads and writes app-wide state on App: AppWebViewResource,
 * articleselected, currentarticle and ArticleInfoVisible. IsBusy serves as a shared lock for both
 * commands.
 */
using System;
using System.Threading.Tasks;

using Xamarin.Forms;

using JournalApp.Service;
using JournalApp.Helpers;

namespace JournalApp.ViewModels
{
    //View Model For Abstracts view
    public class AbstractViewModel : BaseViewModel
    {
        Command loadAbstractCommand;
        Command hideArticleInfoCommand;

        //PUBLIC API
        public AbstractViewModel()
        {
            Title = string.Empty;
            KickerName = string.Empty;
            ArticleTitle = string.Empty;
			AuthorString = string.Empty;
            WvSource = new HtmlWebViewSource();
        }

        public string KickerName { get; set; }
        public string ArticleTitle { get; set; }
        public string AuthorString { get; set; }
		public string DOI { get; set; }
		public string Citation { get; set; }
        public string Expand { get; set; }
        public bool ArticleInfoVisible { get; set; }
        public HtmlWebViewSource WvSource { get; set; }


        //COMMANDS
        public Command LoadAbstractCommand
        {
            // CanExecute is !IsBusy. It is only re-queried when ChangeCanExecute is called, which
            // is why the execute method calls it after each IsBusy change.
            get { return loadAbstractCommand ?? (loadAbstractCommand = new Command(() => ExecuteAbstractCommand(), () => { return !IsBusy; })); }
        }

        public async Task ExecuteAbstractCommand()
        {
            // Blocks a second run, such as a direct call during a load, because CanExecute only
            // disables bound controls.
            if (IsBusy)
                return;

            IsBusy = true;
            LoadAbstractCommand.ChangeCanExecute();

            try
            {
                //make sure resources for webview are loaded
                if (App.AppWebViewResource == null || App.AppWebViewResource.HtmlResources == null)
                {
                    // Loaded once and cached on App. FormatHtml depends on it, so it must be set
                    // before the abstract is wrapped.
                    App.AppWebViewResource = await ArticleContentOperation.GetArticleWebViewResourcesAsync();
                }

                //if not current article toggle info message
                if (App.currentarticle == null || App.articleselected.ItemId != App.currentarticle.ItemId)
                {
                    // Opening a different article than App.currentarticle forces the info panel
                    // open; revisiting the same article keeps whatever state the flag already had.
                    App.ArticleInfoVisible = true;
                }

                var article = App.articleselected;

                // Cleared first so a failed fetch leaves a blank view rather than the previous
                // abstract.
                WvSource.Html = string.Empty;

                if (article == null)
                    throw new Exception("Article is Null");

				var rawarticlehtml = await ArticleContentOperation.GetAbstractContentAsync(article.ItemId);

                WvSource.Html = FormatHtml(rawarticlehtml);
                // These are plain auto-properties, so each change has to be announced explicitly
                // for bindings to update.
                OnPropertyChanged("WvSource");

                Title = TextHelper.GetPartialString(article.ArticleTitle, 15, ' ');
                KickerName = article.KickerName;
                ArticleTitle = article.ArticleTitle;
                AuthorString = article.AuthorString;
                DOI = "DOI: " + article.DOI;
				Citation = article.Citation;
                OnPropertyChanged("Title");
                OnPropertyChanged("KickerName");
                OnPropertyChanged("ArticleTitle");
                OnPropertyChanged("AuthorString");
                OnPropertyChanged("DOI");
                OnPropertyChanged("Citation");

                SetArtInfoVisible();
            }
            catch (Exception ex)
            {
                // The alert is raised on the page on screen; the returned task is not awaited.
                Application.Current.MainPage.DisplayAlert("Error", "Unable to load Abstract Content.", "OK");
            }
            finally
            {
                // Runs on success and failure alike, so the command is re-enabled even after the
                // alert.
                IsBusy = false;
                LoadAbstractCommand.ChangeCanExecute();
            }
        }

        public Command HideArticleInfoCommand
        {
            get { return hideArticleInfoCommand ?? (hideArticleInfoCommand = new Command(() => ExecuteHideArticleInfoCommand(), () => { return !IsBusy; })); }
        }

        public async Task ExecuteHideArticleInfoCommand()
        {
            if (IsBusy)
                return;

            IsBusy = true;
            HideArticleInfoCommand.ChangeCanExecute();

            try
            {
                // Only re-reads App.ArticleInfoVisible, so the visibility shown changes only if
                // that flag was changed elsewhere before this runs.
                SetArtInfoVisible();
            }
            catch
            {
                Application.Current.MainPage.DisplayAlert("Error", "Unable to load Article Content.", "OK");
            }
            finally
            {
                IsBusy = false;
                HideArticleInfoCommand.ChangeCanExecute();
            }
        }

        public void SetArtInfoVisible()
        {
            if (App.ArticleInfoVisible)
            {
                Expand = "   COLLAPSE ▲";
                ArticleInfoVisible = true;
            }
            else
            {
                Expand = "   EXPAND ▼";
                ArticleInfoVisible = false;
            }

            OnPropertyChanged("Expand");
            OnPropertyChanged("ArticleInfoVisible");
        }

        //PUBLIC METHODS
        public string FormatHtml(string rawarticlehtml)
        {
            // Places the shared resources between <html> and <body>; for example, resources R and
            // abstract A give "<html>R<body>A</body></html>". App.AppWebViewResource must be
            // non-null.
            return "<html>" + App.AppWebViewResource.HtmlResources + "<body>" + rawarticlehtml + "</body></html>";
        }
	}
}
