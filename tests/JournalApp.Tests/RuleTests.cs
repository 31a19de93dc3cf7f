/*
 * Rule tests at two levels. TextHelperTests and FavoritesRepositoryTests call the helpers and the
 * repository directly, without starting the app. OperationRuleTests inherits AppTest, so the
 * operations and view model it calls reach the running local service, and the request log can show
 * whether a cached listing was reused.
 */
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using JournalApp.Helpers;
using JournalApp.Service;
using JournalApp.ViewModels;
using StandInDevice;
using Xunit;

namespace JournalApp.Tests
{
    public class TextHelperTests
    {
        [Fact]
        public void GetPartialStringCutsAtAWordStripsTagsAndKeepsNothingWithoutADelimiter()
        {
            // The result "The quick..." is twelve characters, the limit given, and the cut falls
            // at a space.
            Assert.Equal("The quick...", TextHelper.GetPartialString("The quick brown fox", 12, ' '));
            // No space falls within the limit, so only the ellipsis remains.
            Assert.Equal("...", TextHelper.GetPartialString("Pneumonoultramicroscopic", 10, ' '));
            // Tags are removed and the trailing space trimmed. The text is under the limit, so no
            // ellipsis is added.
            Assert.Equal("Short title", TextHelper.GetPartialString("<i>Short</i> title ", 60, ' '));
        }

        [Fact]
        public void GetAbbvIssueNameShortensOneOrTwoMonths()
        {
            // Each part split at '/' is cut to three letters and the parts are joined again, so
            // "January/February" gives "Jan/Feb". A name of three letters or fewer stays as it is.
            Assert.Equal("Jan/Feb", TextHelper.GetAbbvIssueName("January/February", '/', 3));
            Assert.Equal("May", TextHelper.GetAbbvIssueName("May", '/', 3));
            Assert.Equal("Sep", TextHelper.GetAbbvIssueName("September", '/', 3));
        }

        [Fact]
        public void StripTagsCharArrayDropsTagsAndAStrayOpeningHidesTheRest()
        {
            Assert.Equal("a bold word", TextHelper.StripTagsCharArray("a <b class=\"x\">bold</b> word"));
            // A '<' with no closing '>' drops everything after it. The text before it is kept,
            // trailing space included.
            Assert.Equal("less ", TextHelper.StripTagsCharArray("less < more"));
        }
    }

    public class FavoritesRepositoryTests
    {
        [Fact]
        public void AddRefusesMissingItemsAndDuplicatesAndDeleteRemoves()
        {
            // A new database file with a random name, so the repository starts empty.
            var repository = new FavoritesRepository(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".db3"));
            // Failures are reported through StatusMessage, not thrown. A null article and an
            // article without an ItemId give the same message.
            repository.AddNewFavoriteAsync(null).Wait();
            Assert.Equal("Error Adding Article to Favorites.", repository.StatusMessage);
            repository.AddNewFavoriteAsync(new ArticleListing { ArticleTitle = "No id" }).Wait();
            Assert.Equal("Error Adding Article to Favorites.", repository.StatusMessage);

            var article = new ArticleListing { ItemId = "a1", ArticleTitle = "Title" };
            repository.AddNewFavoriteAsync(article).Wait();
            Assert.Equal("Added to Favorites!", repository.StatusMessage);
            // The duplicate is detected by ItemId alone, even though the title differs from the
            // first article's.
            repository.AddNewFavoriteAsync(new ArticleListing { ItemId = "a1" }).Wait();
            Assert.Equal("This article has already been added to your favorites.", repository.StatusMessage);
            Assert.Single(repository.GetAllFavoritesAsync().Result);

            repository.DeleteItemFromFavorites(null).Wait();
            Assert.Equal("Error Removing Article from Favorites.", repository.StatusMessage);
            // Delete removes by ItemId: an object carrying only the id is enough.
            repository.DeleteItemFromFavorites(new ArticleListing { ItemId = "a1" }).Wait();
            Assert.Equal("Removed from Favorites!", repository.StatusMessage);
            Assert.Empty(repository.GetAllFavoritesAsync().Result);
        }
    }

    public class OperationRuleTests : AppTest
    {
        [Fact]
        public void SiteRelativePdfUrlsAndCoversAreMadeAbsoluteAndAbsoluteOnesKept()
        {
            // The site-relative "~/" paths of a3 and a7 are prefixed with Settings.BaseUrl. a4
            // already has an absolute service URL, which is kept, and a1 has no PDF and gives an
            // empty string, not null.
            Assert.Equal(Settings.BaseUrl + "~/media/journal/pdfs/a3.pdf", ArticleContentOperation.GetArticleContentBySubIdAsync("a3", "free").Result.PdfUrl);
            Assert.Equal(Settings.BaseUrl + "~/media/journal/pdfs/a7.pdf", ArticleContentOperation.GetArticleContentBySubIdAsync("a7", "free").Result.PdfUrl);
            Assert.Equal(Service.Address + "ixrodexcdn/pdfs/a4.pdf", ArticleContentOperation.GetArticleContentBySubIdAsync("a4", "free").Result.PdfUrl);
            Assert.Equal("", ArticleContentOperation.GetArticleContentBySubIdAsync("a1", "free").Result.PdfUrl);

            var covers = IssuesOperation.GetIssuesByYearAsync(Year).Result.Select(i => i.CoverImage);
            // The first issue's cover is relative and gets the prefix; the second is already
            // absolute.
            Assert.Equal(new[] { Settings.BaseUrl + "~/media/covers/this1.jpg", Service.Address + "media/covers/this2.jpg" }, covers);
        }

        [Fact]
        public void SingleIssueReusesTheCachedListingForTheSameIssue()
        {
            // The selected and current issue share one id, so the view model reuses
            // App.issuearticlelisting and the service request count does not change.
            var issue = new Issue { ItemId = "issue-this1", IssueName = "January/February " + Year };
            App.issueselected = issue;
            App.currentissue = issue;
            App.issuearticlelisting = new ObservableCollection<ArticleListing> { new ArticleListing { ItemId = "cached", ArticleTitle = "Cached article" } };
            var requests = Service.Requests.Count;
            var viewModel = new SingleIssueViewModel();
            Do(() => viewModel.LoadSingleIssueCommand.Execute(null));
            Assert.Equal(new[] { "cached" }, viewModel.CurrentIssue.Select(a => a.ItemId));
            Assert.Equal(requests, Service.Requests.Count);

            // Once the current issue's id differs, the listing is fetched from the service and
            // gives a5 and a6.
            App.currentissue = new Issue { ItemId = "issue-last1" };
            Do(() => viewModel.LoadSingleIssueCommand.Execute(null));
            Assert.Equal(new[] { "a5", "a6" }, viewModel.CurrentIssue.Select(a => a.ItemId));
            Assert.Empty(Phone.Alerts);

            // An issue id the service does not know gives this one load alert.
            App.issueselected = new Issue { ItemId = "issue-none", IssueName = "May " + Year };
            Do(() => viewModel.LoadSingleIssueCommand.Execute(null));
            Assert.Equal("alert: Error: Unable to load Issue Content.", Phone.Alerts.Single());
        }
    }
}
