/*
 * Loads the article in App.articleselected into a web view, showing either its full text or a
 * subscription help page. ExecuteArticleCommand runs under an IsBusy guard. It first picks the tab
 * script with SetResources and then decides access: a free article, an existing App.hasAccess
 * flag, or a stored Settings.SubId that the server validates. GetArticleHtmlandUpdate fetches
 * App.currentarticle or reuses the cached one, wraps it with FormatHtml and raises change
 * notifications. State is shared through static App fields and Settings.SubId, and SetResources
 * must run before FormatHtml because FormatHtml reads App.ArticleWebViewJQuery.
 */
namespace JournalApp.ViewModels
{
    using Helpers;
    using Plugin.Settings;
    using Service;
    using System;
    using Xamarin.Forms;
    using System.Threading.Tasks;
    
    /// <summary>
    /// Articles View Model
    /// </summary>
    public class ArticleViewModel : BaseViewModel
    {
        /// <summary>
        /// Each command is created on first access to its property and reused afterwards, so
        /// ChangeCanExecute reaches the same instance the view is bound to.
        /// </summary>
        Command loadArticleCommand;
        Command hideArticleInfoCommand;

        /// <summary>
        /// Header values stay empty until GetArticleHtmlandUpdate fills them; the setters raise no
        /// notification, so every change is followed by an explicit OnPropertyChanged.
        /// </summary>
        public string KickerName { get; set; }
        public string ArticleTitle { get; set; }
        public string AuthorString { get; set; }
        public string DOI { get; set; }
        public string Citation { get; set; }
        public string Expand { get; set; }

        /// <summary>
        /// Holds the subscribe-help HTML, which is shown only when the article is not free and no
        /// subscription id is stored.
        /// </summary>
        public HtmlWebViewSource NoSubId { get; set; }

        public HtmlWebViewSource WvSource { get; set; }

        /// <summary>
        /// GetArticleHtmlandUpdate sets SubVisible and ArticleVisible as opposites;
        /// ArticleInfoVisible starts true and then follows App.ArticleInfoVisible through
        /// SetArtInfoVisible.
        /// </summary>
        public bool SubVisible { get; set; }
        public bool ArticleVisible { get; set; }
        public bool ArticleInfoVisible { get; set; }

        public ArticleListing CurrentArticle { get; set; }

        public ArticleViewModel()
        {
            Title = string.Empty;
            KickerName = string.Empty;
            ArticleTitle = string.Empty;
            AuthorString = string.Empty;
            DOI = string.Empty;
            Citation = string.Empty;
            Expand = string.Empty;
            WvSource = new HtmlWebViewSource();
            NoSubId = new HtmlWebViewSource();
            CurrentArticle = new ArticleListing();
            SubVisible = false;
            ArticleVisible = false;
            ArticleInfoVisible = true;
        }

        /// <summary>
        /// Command to get Articles
        /// </summary>
        public Command LoadArticleCommand
        {
            // The CanExecute predicate returns false while IsBusy is set, so the bound control is
            // disabled during a load once ChangeCanExecute is raised.
            get { return loadArticleCommand ?? (loadArticleCommand = new Command(() => ExecuteArticleCommand(), () =>
            { return !IsBusy; })); }
        }

        /// <summary>
        /// Executes the article command asynchronous.
        /// </summary>
        /// <returns>The article command asynchronous.</returns>
        public async Task ExecuteArticleCommand()
        {
            // This guard repeats the CanExecute check because the method is public and can be
            // called without going through the command.
            if (IsBusy) return;

            IsBusy = true;
            // Re-queries the predicate so the control is disabled now that IsBusy is true.
            LoadArticleCommand.ChangeCanExecute();
            try
            {
                // Runs first so the tab script is in place before FormatHtml embeds it.
                SetResources();

                CurrentArticle = App.articleselected;
                // Clears the previous body on the same source object, so an aborted load does not
                // leave the old article's HTML in it.
                WvSource.Html = string.Empty;

                // The throw lands in the catch below, which shows the generic alert and still
                // resets IsBusy.
                if (CurrentArticle == null || CurrentArticle.ItemId == null)
                {
                    throw new Exception("Article is Null");
                }
                
                bool IsFree = false;

                // The server free check runs only with no access and no stored id; when an id is
                // stored, the else branch validates it instead.
                if (!App.hasAccess && string.IsNullOrEmpty(Settings.SubId))
                {
                    IsFree = await ArticleContentOperation.GetIsArticleFreeAsync(CurrentArticle.ItemId);
                }
       
                //if Article is Free or HasAccess = true
                if (IsFree || App.hasAccess)
                {
                    // When no id is stored, "free" is sent as the subscription id; with a stored
                    // id such as "ABC", that id is sent.
                    string subid = string.IsNullOrEmpty(Settings.SubId) ? "free" : Settings.SubId;

                    await GetArticleHtmlandUpdate(subid);
                }
                
                else
                {
                    if (!string.IsNullOrEmpty(Settings.SubId))
                    {
                        // An empty string back means the id is valid; any other text is treated as
                        // the message to show the user.
                        string login_error = await ArticleContentOperation.GetHasAccessBySubIdAsync(Settings.SubId);

                        //User is valid check login Error
                        if (login_error == string.Empty)
                        {
                            // Setting the flag lets later loads skip validation and take the first
                            // branch directly.
                            App.hasAccess = true;
                        
                            //pass subid to method
                            await GetArticleHtmlandUpdate(Settings.SubId);
                        }
                        else
                        {
                            Application.Current.MainPage.DisplayAlert("Error", login_error, "OK");

                            // Clearing the rejected id makes the next load fall back to the free
                            // check.
                            Settings.SubId = string.Empty;
                        }
                    }

                    else
                    {
                        // Reached when the article is not free and no id is stored, so the
                        // subscribe help replaces the article view.
                        NoSubId.Html = App.AppWebViewResource.SubscribeHelp;
                        SubVisible = true;
                        OnPropertyChanged("NoSubId");
                        OnPropertyChanged("SubVisible");
                    }
                }

                // Runs on every path that finishes without an exception; after an exception the
                // info section is not refreshed.
                SetArtInfoVisible();

            }

            catch (Exception)
            {
                // Covers a null article, failed service calls and any exception from
                // GetArticleHtmlandUpdate alike.
                Application.Current.MainPage.DisplayAlert("Error", "Unable to load Article Content.", "OK");
            }
            // Reached after both success and a caught exception, so the command is always
            // re-enabled.
            IsBusy = false;
            LoadArticleCommand.ChangeCanExecute();
        }

        /// <summary>
        /// hide article info
        /// </summary>
        public Command HideArticleInfoCommand
        {
            get
            {
                // Uses the same lazy pattern and busy predicate as LoadArticleCommand.
                return hideArticleInfoCommand ?? (hideArticleInfoCommand = new Command(() =>
                    ExecuteHideArticleInfoCommand(), () => { return !IsBusy; }));
            }
        }


        /// <summary>
        /// Executes the hide article info command asynchronous.
        /// </summary>
        /// <returns>The hide article info command asynchronous.</returns>
        public async Task ExecuteHideArticleInfoCommand()
        {
            if (IsBusy) return;

            IsBusy = true;
            HideArticleInfoCommand.ChangeCanExecute();

            try
            {              
                // Only reflects the current App.ArticleInfoVisible; it does not toggle that flag
                // itself.
                SetArtInfoVisible();
            }

            catch
            {
                Application.Current.MainPage.DisplayAlert("Error", "Unable to load Article Content.", "OK");
            }

            IsBusy = false;
            HideArticleInfoCommand.ChangeCanExecute();
        }
        

        /// <summary>
        /// Adds Html wrapper to article content
        /// </summary>
        /// <param name="rawarticlehtml"></param>
        public string FormatHtml (string rawarticlehtml)
        {
            // The tab script is placed in a $j(document).ready callback so it runs once the body
            // is ready. On tab 1 the callback holds FiguresScript, and on the default tab it is
            // empty.
            return "<html>" + App.AppWebViewResource.HtmlResources 
                        + "<script>$j(document).ready(function () {" + App.ArticleWebViewJQuery + "});</script>" 
                        + "<body>" + rawarticlehtml + "</body>" + "</html>";
        }
        

        /// <summary>
        /// method to set visibilty of article info section
        /// </summary>
        public void SetArtInfoVisible()
        {

            // When info is shown, the label offers COLLAPSE with an up arrow; otherwise it offers
            // EXPAND with a down arrow.
            if(App.ArticleInfoVisible)
            {
                Expand = "   COLLAPSE \u25b2";
                ArticleInfoVisible = true;
            }

            else
            {
                Expand = "   EXPAND \u25bc";
                ArticleInfoVisible = false;
            }

            OnPropertyChanged("Expand");
            OnPropertyChanged("ArticleInfoVisible");
        }
        

        /// <summary>
        /// method to set the web view script for the selected article tab
        /// </summary>
        public void SetResources()
        {
            // Index 1 selects the figures script and 2 the references script; 0 or any other index
            // gives an empty script.
            switch (App.ArticleTabbedPageIndex)
            {
                case 1:
                    App.ArticleWebViewJQuery = App.AppWebViewResource.FiguresScript;
                    break;
                case 2:
                    App.ArticleWebViewJQuery = App.AppWebViewResource.ReferencesScript;
                    break;
                default:
                    App.ArticleWebViewJQuery = string.Empty;
                    break;
                    
            }    
        }

        /// <summary>
        /// Bing data to form
        /// </summary>
        /// <param name="subid"></param>
        public async Task GetArticleHtmlandUpdate(string subid)
        {
            // Content is fetched when nothing is cached, when a different article is selected or
            // when the cached one has no full text. Otherwise the cached App.currentarticle is reused.
            if (App.currentarticle == null ||
                (App.articleselected != null && App.currentarticle != null
                && (App.articleselected.ItemId != App.currentarticle.ItemId
                || string.IsNullOrEmpty(App.currentarticle.FullText))))
            {
                // Uses CurrentArticle.ItemId, which ExecuteArticleCommand copied from
                // App.articleselected, so the id matches the one compared above.
                App.currentarticle = await
                    ArticleContentOperation.GetArticleContentBySubIdAsync(CurrentArticle.ItemId, subid);
            }

            // Reads App.currentarticle, so a cached article is rendered when no fetch happened.
            WvSource.Html = FormatHtml(App.currentarticle.FullText);
            // Hides the subscribe help and shows the article, since ArticleVisible is always the
            // inverse of SubVisible.
            SubVisible = false;
            ArticleVisible = !SubVisible;

            // The page title gets a shortened form from GetPartialString with 15 and a space,
            // while ArticleTitle keeps the full text.
            Title = TextHelper.GetPartialString(CurrentArticle.ArticleTitle, 15, ' ');
            KickerName = CurrentArticle.KickerName;
            ArticleTitle = CurrentArticle.ArticleTitle;
            AuthorString = CurrentArticle.AuthorString;
            // Prefixes the value, so a DOI of "10.1/x" shows as "DOI: 10.1/x".
            DOI = "DOI: " + CurrentArticle.DOI;
            Citation = CurrentArticle.Citation;

            OnPropertyChanged("Title");
            OnPropertyChanged("KickerName");
            OnPropertyChanged("ArticleTitle");
            OnPropertyChanged("AuthorString");
            OnPropertyChanged("DOI");
            OnPropertyChanged("Citation");
            // WvSource must be announced because only its Html changed; the object reference
            // itself stays the same.
            OnPropertyChanged("WvSource");
            OnPropertyChanged("ArticleVisible");
            OnPropertyChanged("SubVisible");
        }
    }
}
