/*
 * UI tests grouped by area: the issue pages, an opened article's tabs and actions, and the drawer
 * sections. Each test starts on the Issues page that start-up opens. It reaches other pages
 * through the AppTest helpers, sometimes after setting App state first. Expected titles, texts and
 * ids come from the data the local journal service returns, and results are read back from the
 * page controls, Phone's recorded alerts, sheets and URIs, and the service's request log.
 */
using System;
using System.IO;
using System.Linq;
using JournalApp.Start;
using JournalApp.ViewModels;
using JournalApp.Views;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using StandInDevice;
using Xamarin.Forms;
using Xunit;

namespace JournalApp.Tests
{
    public class IssueTests : AppTest
    {
        [Fact]
        public void YearsSheetOffersTheCutOffYearsAndOpensPastIssuesForAnEarlierYear()
        {
            // The Years sheet is dismissed twice without a choice: first with no answer queued,
            // then with a null answer. Both times the Issues page stays on top.
            Toolbar("Years");
            Assert.IsType<IssuesPage>(Top);
            Phone.ActionSheetAnswers.Enqueue(null);
            Toolbar("Years");
            Assert.IsType<IssuesPage>(Top);

            Toolbar("Years", LastYear);
            // The sheet text lists three years, newest first. If Year is Y, it reads "[Y, Y-1,
            // Y-2]".
            Assert.Contains("[" + Year + ", " + LastYear + ", " + (DateTime.UtcNow.Year - 2) + "]", Phone.ActionSheets[0]);
            Assert.IsType<PastIssuePage>(Top);
            Assert.Equal(LastYear, Top.Title);
            // Last year's issues are listed newest first, by full issue name.
            Assert.Equal(new[] { "November/December " + LastYear, "September/October " + LastYear }, Rows(Named<ListView>("listView2"), "IssueName"));
            // The two dismissed sheets did not crash the app.
            Assert.Empty(Phone.Crashes);
        }

        [Fact]
        public void PastIssueRowOpensThatIssue()
        {
            Toolbar("Years", LastYear);
            // Row 1 is September/October. The view model gives its abbreviated name, each month
            // cut to three letters.
            TapRow(Named<ListView>("listView2"), 1);
            Assert.IsType<SingleIssuePage>(Top);
            Assert.Equal("Sep/Oct " + LastYear, ((SingleIssueViewModel)Top.BindingContext).AbvIssueName);
        }

        [Fact]
        public void IssueRowOpensItsArticlesAndAnArticleRowOpensTheFourTabs()
        {
            // On the start page, listView2 holds March/April then January/February of this year,
            // so row 1 opens January/February.
            TapRow(Named<ListView>("listView2"), 1);
            Assert.IsType<SingleIssuePage>(Top);
            // The titles are shortened at a word boundary and end with "..." when cut.
            Assert.Equal(new[] { "A Randomised Trial of Pulmonary Rehabilitation Delivered...", "Air Pollution and Emergency Visits for Asthma in Children" },
                Rows(Named<ListView>("listView"), "ShortArticleTitle"));
            var labels = Descendants(Top).OfType<Label>().Select(l => l.Text);
            Assert.Contains("Jan/Feb " + Year, labels);
            // The site-relative cover path is made absolute with Settings.BaseUrl.
            Assert.Equal(Settings.BaseUrl + "~/media/covers/this1.jpg", ((SingleIssueViewModel)Top.BindingContext).CoverImage);

            TapRow(Named<ListView>("listView"), 0);
            // Assert.IsType also returns the cast page. An article opens in a four-tab page with
            // the first tab, Abstract, on top.
            var tabs = Assert.IsType<ArticleTabbedPage>(Top.Parent);
            Assert.Equal(new[] { "Abstract", "Article", "Figures", "References" }, tabs.Children.Select(c => c.Title));
            Assert.IsType<AbstractPage>(Top);
        }

        [Fact]
        public void CurrentLabelTogglesTheCurrentIssue()
        {
            var label = Named<Label>("lblCurrent");
            // Tapping the label hides the current-issue grid, but listView1 still holds the
            // current issue, March/April, and its row 0 opens it.
            Do(() => ((TapGestureRecognizer)label.GestureRecognizers[0]).SendTapped(label));
            Assert.False(Named<Grid>("gridCurrent").IsVisible);
            TapRow(Named<ListView>("listView1"), 0);
            Assert.Equal("Mar/Apr " + Year, ((SingleIssueViewModel)Top.BindingContext).AbvIssueName);
        }
    }

    public class ArticleTests : AppTest
    {
        [Fact]
        public void AbstractShowsTheAbstractInTheResourcesAndTheInfoThatExpandCollapses()
        {
            // The first match for "vaccination" is article a7, as its DOI and share link show.
            OpenArticle("vaccination");
            // The abstract is wrapped in html with App.AppWebViewResource.HtmlResources ahead of
            // the body.
            Assert.Equal("<html>" + App.AppWebViewResource.HtmlResources + "<body><p>Coverage reached seventy percent.</p></body></html>", Html("webView1"));
            var labels = Descendants(Top).OfType<Label>().ToList();
            // The info block with the DOI starts visible, and the toggle label then offers
            // COLLAPSE.
            Assert.Contains(labels, l => l.Text == "DOI: 10.5555/jcm." + Year + ".a7" && l.Parent is StackLayout info && info.IsVisible);
            var expand = Named<Label>("lblExpand");
            Assert.Equal("   COLLAPSE ▲", expand.Text);
            // One tap flips the label to EXPAND and hides the StackLayout that holds the DOI.
            Do(() => ((TapGestureRecognizer)expand.GestureRecognizers[0]).SendTapped(expand));
            Assert.Equal("   EXPAND ▼", expand.Text);
            Assert.False(((VisualElement)labels.Single(l => l.Text.StartsWith("DOI")).Parent).IsVisible);
        }

        [Fact]
        public void FreeArticleTabsShowTheFullTextWithTheTabsScript()
        {
            // A current article with another id and empty text is set beforehand. The tabs still
            // show the searched article's text, not this one.
            App.currentarticle = new ArticleContent { ItemId = "a2", FullText = string.Empty };
            // The Article, Figures and References tabs use this head instead: a stylesheet,
            // jQuery, and jQuery given the alias $j.
            var resources = "<head><link rel=\"stylesheet\" href=\"article.css\" /><script src=\"jquery.js\"></script><script>var $j = jQuery.noConflict();</script></head>";
            // Each pair is a tab index and the script that tab runs on document ready. Article
            // runs nothing, Figures shows the .figure elements and References shows the .reference
            // elements.
            foreach (var (tab, script) in new[] { (1, ""), (2, "$j('.figure').show();"), (3, "$j('.reference').show();") })
            {
                // Only the first pass searches. The later passes switch tabs on the same tabbed
                // page.
                if (tab == 1)
                    OpenArticle("vaccination", tab);
                else
                    Do(() => ((TabbedPage)Top.Parent).CurrentPage = ((TabbedPage)Top.Parent).Children[tab]);
                var html = Html("webView1");
                Assert.StartsWith("<html>" + resources + "<script>$j(document).ready(function () {" + script + "});</script><body><p>Coverage reached seventy percent.</p>", html);
                Assert.True(Named<WebView>("webView1").IsVisible);
                // webView0 holds the subscriber prompt, which free articles keep hidden.
                Assert.False(Named<WebView>("webView0").IsVisible);
            }
            Assert.Empty(Phone.Alerts);
        }

        [Fact]
        public void SubscriberArticleAsksForTheNumberAndTheServiceRefusesIt()
        {
            // The first "cough" match is subscriber-only. Its Article tab shows the prompt and
            // keeps the full text hidden.
            OpenArticle("cough", 1);
            Assert.True(Named<WebView>("webView0").IsVisible);
            Assert.Equal("<p>This article is for subscribers. Enter the subscription number printed on your journal's mailing label.</p>", ((HtmlWebViewSource)Named<WebView>("webView0").Source).Html);
            Assert.False(Named<WebView>("webView1").IsVisible);

            // An empty number gives the alert shown below.
            Do(() => Named<Entry>("txtSubNum").Text = string.Empty);
            Click("Submit");
            Assert.Equal("alert: Error: Please Enter Subscription Number", Phone.Alerts.Last());

            Do(() => Named<Entry>("txtSubNum").Text = "123456");
            Click("Submit");
            // The number goes into the request path. The service refuses it, so SubId stays empty,
            // access stays off and the text stays hidden.
            Assert.True(Requested("GET /HasAccessBySubId/YOUR_SITECORE_APP_ID/123456"));
            Assert.Equal("alert: Error: This subscription number could not be verified.", Phone.Alerts.Last());
            Assert.Equal(string.Empty, Helpers.Settings.SubId);
            Assert.False(App.hasAccess);
            Assert.False(Named<WebView>("webView1").IsVisible);
        }

        [Fact]
        public void SubscriberSeesTheFullText()
        {
            // Access is set before the article opens, so the full text shows without the prompt.
            App.hasAccess = true;
            OpenArticle("cough", 1);
            Assert.Contains("<body><p>Chronic cough resolved with acid suppression.</p></body>", Html("webView1"));
            Assert.True(Named<WebView>("webView1").IsVisible);
        }

        [Fact]
        public void FavoritesAreAddedOnceListedAndDeleted()
        {
            OpenArticle("vaccination");
            // "Yes" answers the confirmation sheet. Adding the same article a second time gives
            // the duplicate message instead.
            Toolbar("Favorites", "Yes");
            Assert.Equal("alert: Alert: Added to Favorites!", Phone.Alerts.Last());
            Toolbar("Favorites", "Yes");
            Assert.Equal("alert: Alert: This article has already been added to your favorites.", Phone.Alerts.Last());

            Menu("Favorites");
            var list = Named<ListView>("listView");
            Assert.Equal(new[] { "Vaccination Coverage Against Influenza Among Health Care..." }, Rows(list, "ShortArticleTitle"));
            // Delete is a context action on the list cell. Activating it removes the row from the
            // page and the article from the repository.
            var delete = ((TextCell)list.TemplatedItems[0]).ContextActions.Single(m => m.Text == "Delete");
            Do(() => ((IMenuItemController)delete).Activate());
            Assert.Equal("alert: Alert: Removed from Favorites!", Phone.Alerts.Last());
            Assert.Empty(list.ItemsSource.Cast<object>());
            Assert.Empty(App.FavRepo.GetAllFavoritesAsync().Result);
        }

        [Fact]
        public void FavoritePostedBeforeTheCutOffIsDropped()
        {
            // Adding the "seasonal" article leaves nothing in the Favorites list and nothing in
            // the repository.
            OpenArticle("seasonal");
            Toolbar("Favorites", "Yes");
            Menu("Favorites");
            Assert.Empty(Named<ListView>("listView").ItemsSource.Cast<object>());
            Assert.Empty(App.FavRepo.GetAllFavoritesAsync().Result);
        }

        [Fact]
        public void ShareSendsTheJournalTheTitleAndTheLink()
        {
            OpenArticle("vaccination", 1);
            Toolbar("Share");
            // The shared text holds the journal abbreviation, the full article title (not
            // shortened) and the article link built from the service address, joined with " | ".
            Assert.Equal("share: Article you may be interested in from ATSHC | Vaccination Coverage Against Influenza Among Health Care Workers: A National Survey | " + Service.Address + "articles/a7", Phone.Shares.Single());
        }

        [Fact]
        public void ViewPdfDownloadsSavesAndOpensThenReusesTheFile()
        {
            OpenArticle("vaccination", 1);
            // The first click downloads the PDF into Documents under the phone's data folder and
            // opens that file. It sends no RecordPdfLoad request.
            Click("View PDF");
            var file = Path.Combine(PhoneHead.DataFolder, "Documents", "a7.pdf");
            Assert.StartsWith("%PDF-1.4", File.ReadAllText(file));
            Assert.Equal(new Uri(file), Phone.OpenedUris.Single());
            Assert.True(Requested("GET /~/media/journal/pdfs/a7.pdf"));
            Assert.False(Requested("GET /RecordPdfLoad/a7/free"));

            // The download count is taken here. A second click reuses the saved file, adds no
            // download, records the load and opens the file again, for two opened URIs in all.
            var downloads = Service.Requests.Count(r => r.EndsWith("a7.pdf"));
            Click("View PDF");
            Assert.Equal(downloads, Service.Requests.Count(r => r.EndsWith("a7.pdf")));
            Assert.True(Requested("GET /RecordPdfLoad/a7/free"));
            Assert.Equal(2, Phone.OpenedUris.Count);
        }

        [Fact]
        public void ViewPdfFromTheCdnRecordsTheLoad()
        {
            // a4's PDF comes from a CDN path, and its load is recorded on the first click, unlike
            // a7 above.
            OpenArticle("tuberculosis", 1);
            Click("View PDF");
            Assert.True(Requested("GET /ixrodexcdn/pdfs/a4.pdf"));
            Assert.True(Requested("GET /RecordPdfLoad/a4/free"));
            Assert.Equal(new Uri(Path.Combine(PhoneHead.DataFolder, "Documents", "a4.pdf")), Phone.OpenedUris.Single());
        }

        [Fact]
        public void ViewPdfWithoutPdfOrPermissionAlertsAndOpensNothing()
        {
            // The "corticosteroid" article has no PDF. Its alert is the only one raised, and Back
            // returns to the search page for the next search.
            OpenArticle("corticosteroid", 1);
            Click("View PDF");
            Assert.Equal("alert: Alert: No PDF Available for this Article!", Phone.Alerts.Single());
            PhoneHead.BackButton();

            OpenArticle("vaccination", 1);
            // Permission is denied only after the article is open. The click then alerts,
            // downloads nothing and opens nothing.
            CrossPermissions.Answer = PermissionStatus.Denied;
            Click("View PDF");
            Assert.Equal("alert: Storage Permission Denied: Can not load PDF.", Phone.Alerts.Last());
            Assert.Empty(Phone.OpenedUris);
            Assert.False(Requested("GET /~/media/journal/pdfs/a7.pdf"));
        }

        [Fact]
        public void WebLinksOpenOutsideAndImageLinksOpenTheWebsiteView()
        {
            OpenArticle("vaccination");
            // A mailto link from the abstract is cancelled in the web view and handed to the phone
            // to open.
            var link = new WebNavigatingEventArgs(WebNavigationEvent.NewPage, null, "mailto:editors@journal.example");
            Do(() => ((IWebViewController)Named<WebView>("webView1")).SendNavigating(link));
            Assert.True(link.Cancel);
            Assert.Equal(new Uri("mailto:editors@journal.example"), Phone.OpenedUris.Single());

            // On the Figures tab, an image link is also cancelled, but it opens in an in-app
            // WebsiteView titled with the file name. It adds nothing to OpenedUris.
            Do(() => ((TabbedPage)Top.Parent).CurrentPage = ((TabbedPage)Top.Parent).Children[2]);
            var image = new WebNavigatingEventArgs(WebNavigationEvent.NewPage, null, Service.Address + "media/figures/a7-fig1.jpg");
            Do(() => ((IWebViewController)Named<WebView>("webView1")).SendNavigating(image));
            Assert.True(image.Cancel);
            Assert.IsType<WebsiteView>(Top);
            Assert.Equal("a7-fig1.jpg", Top.Title);
            Assert.Single(Phone.OpenedUris);
        }

        [Fact]
        public void BackPopsAPushedPageAndOpensTheMenuOnARootPage()
        {
            // The first Back pops the article and leaves the search page. The second Back, on a
            // root page, opens the drawer and leaves the page as it is.
            OpenArticle("vaccination");
            PhoneHead.BackButton();
            Assert.IsType<SearchPage>(Top);
            Assert.False(App.MasterDetail.IsPresented);
            PhoneHead.BackButton();
            Assert.True(App.MasterDetail.IsPresented);
            Assert.IsType<SearchPage>(Top);
        }
    }

    public class SectionTests : AppTest
    {
        [Fact]
        public void AdvancedReleaseListsItsArticles()
        {
            Menu("Advanced Release");
            Assert.Equal("Advanced Release", Top.Title);
            Assert.Equal(new[] { "Long-Term Lung Function After Severe Viral Pneumonia in...", "Biomarkers of Exacerbation Risk in Chronic Obstructive..." },
                Rows(Named<ListView>("listView"), "ShortArticleTitle"));
        }

        [Fact]
        public void OnlineOnlyListsThisYearAndYearsOpensLastYear()
        {
            Menu("Online Only");
            // A null answer dismisses the Years sheet with no crash and leaves this year's list in
            // place.
            Phone.ActionSheetAnswers.Enqueue(null);
            Toolbar("Years");
            Assert.Empty(Phone.Crashes);
            Assert.Equal(new[] { "Telehealth Follow-Up for Patients Discharged After an...", "Smoking Cessation Counselling in Primary Care" },
                Rows(Named<ListView>("listView"), "ShortArticleTitle"));
            // Picking last year pushes a separate page listing that year's online-only articles.
            Toolbar("Years", LastYear);
            Assert.IsType<PastOnlineOnlyPage>(Top);
            Assert.Equal(new[] { "Allergen Immunotherapy in Adults: A Ten-Year Cohort" }, Rows(Named<ListView>("listView"), "ShortArticleTitle"));
            Assert.Empty(Phone.Alerts);
        }

        [Fact]
        public void OnlineOnlyLoadedAgainKeepsTheCurrentIssuesYear()
        {
            // The year is set before the section opens. Running the load command again lists last
            // year's article, so a reload keeps that year.
            App.currentissueyear = LastYear;
            Menu("Online Only");
            Do(() => ((OnlineOnlyViewModel)Top.BindingContext).LoadOloCommand.Execute(null));
            Assert.Equal(new[] { "Allergen Immunotherapy in Adults: A Ten-Year Cohort" }, Rows(Named<ListView>("listView"), "ShortArticleTitle"));
        }

        [Fact]
        public void SearchListsMatchesPerKeystrokeAndOnTheSearchButton()
        {
            Menu("Search");
            var bar = Named<SearchBar>("SearchFor");
            var list = Named<ListView>("listView");
            // The search runs on each text change and ignores case. "ASTHMA" matches issue
            // articles a1 and a6 and online-only o1.
            Do(() => bar.Text = "ASTHMA");
            Assert.Equal(new[] { "a1", "a6", "o1" }, Rows(list, "ItemId"));
            Do(() => bar.Text = string.Empty);
            Assert.Empty(list.ItemsSource.Cast<object>());
            Do(() => bar.Text = "Ultrasound");
            // The search button runs the same search on the current text.
            Do(() => ((ISearchBarController)bar).OnSearchButtonPressed());
            Assert.Equal(new[] { "a9" }, Rows(list, "ItemId"));
            Do(() => bar.Text = "nothing matches this");
            Assert.Empty(list.ItemsSource.Cast<object>());
        }

        [Fact]
        public void AboutAndContactUsShowTheServicesHtml()
        {
            Menu("About");
            Assert.Equal("About", Top.Title);
            // Unlike article text, the About html is shown as the service sends it, with no
            // resources added.
            Assert.Equal("<html><body><h1>About the Journal</h1><p>A peer-reviewed journal of clinical medicine, published every two months.</p></body></html>", Html("webView1"));
            Menu("Contact Us");
            Assert.Equal("Contact Us", Top.Title);
            Assert.Contains("mailto:editors@journal.example", Html("webView1"));
            // An http link in the Contact Us page is cancelled and opened outside the app.
            var link = new WebNavigatingEventArgs(WebNavigationEvent.NewPage, null, "http://www.journal.example/");
            Do(() => ((IWebViewController)Named<WebView>("webView1")).SendNavigating(link));
            Assert.True(link.Cancel);
            Assert.Single(Phone.OpenedUris);
        }

        [Fact]
        public void UnreachableServiceShowsTheAlertAndTheAppKeepsRunning()
        {
            // The service URL points at a port with nothing listening. Each section then shows its
            // own load alert, navigation still happens and nothing crashes.
            Settings.BaseServiceUrl = "http://127.0.0.1:" + FreePort() + "/";
            Menu("Advanced Release");
            Assert.Equal("alert: Error: Unable to load Advanced Release Content.", Phone.Alerts.Single());
            Menu("About");
            Assert.Equal("alert: Error: Unable to load About Content.", Phone.Alerts.Last());
            Assert.IsType<AboutPage>(Top);
            Assert.Empty(Phone.Crashes);
        }

        [Fact]
        public void RelatedArticlesCommandOpensTheFavoritesAndTheAdSlotIsTheServices()
        {
            // The command runs on a view model created outside any page, and it still navigates to
            // Favorites.
            Do(() => new RelatedArticlesViewModel().GetArticleLibraries.Execute(null));
            Assert.IsType<FavoritesPage>(Top);
            Assert.Equal("/4410/journalapp_mobile", JournalApp.Service.DfpAdSlotOperation.GetAdSlotNameAsync().Result);
        }
    }
}
