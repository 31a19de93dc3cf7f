/*
 * Checks the state straight after start-up with no user action: the seven drawer entries in order,
 * Issues on top, the current issue in listView1 and this year's issues, newest first, in
 * listView2.
 */
using System.Linq;
using StandInDevice;
using Xamarin.Forms;
using Xunit;

namespace JournalApp.Tests
{
    public class StartTests : AppTest
    {
        [Fact]
        public void StartBuildsTheMenuAndListsTheCurrentIssueAndThisYearsIssues()
        {
            var menu = Descendants(App.MasterDetail.Master).OfType<ListView>().Single();
            Assert.Equal(new[] { "Search", "Issues", "Advanced Release", "Online Only", "Favorites", "About", "Contact Us" }, Rows(menu, "Title"));
            Assert.Equal("Issues", Top.Title);
            Assert.Equal(new[] { "March/April " + Year }, Rows(Named<ListView>("listView1"), "IssueName"));
            Assert.Equal(new[] { "March/April " + Year, "January/February " + Year }, Rows(Named<ListView>("listView2"), "IssueName"));
            Assert.Empty(Phone.Crashes);
        }
    }
}
