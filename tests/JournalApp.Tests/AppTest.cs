/*
 * Base class for the UI tests that start the whole app and drive it through the phone's controls.
 * Each instance points the per-user data and config folders at a fresh temporary directory, resets
 * App's static state and the phone's recorded lists, and then starts the app against one local
 * journal service shared by the whole run. The helpers find controls on the top page and act
 * through Do, which runs the action on the UI thread and waits for idle, so each assertion sees
 * settled state. Parallel runs are off because all of this state is static and process-wide:
 * environment variables, App statics and Phone lists.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using JournalApp.Start;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using StandInDevice;
using Xamarin.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace JournalApp.Tests
{
    /// <summary>
    /// Starts the app through start/'s setup, with a favourites database and settings file of its
    /// own, against the service stand-in on a free loopback port; then drives it as a user would.
    /// </summary>
    public abstract class AppTest
    {
        /// <summary>
        /// One service for the whole process, started on first use. Its Requests list keeps growing
        /// across tests, so tests check that a request is present or compare counts taken before
        /// and after.
        /// </summary>
        static readonly Lazy<JournalService.JournalService> service = new Lazy<JournalService.JournalService>(() => JournalService.JournalService.Start(FreePort()));

        /// <summary>
        /// Computed once per process from the UTC clock. Tests build the expected issue and section
        /// names from it, such as "March/April " + Year.
        /// </summary>
        protected static readonly string Year = DateTime.UtcNow.Year.ToString();
        protected static readonly string LastYear = (DateTime.UtcNow.Year - 1).ToString();

        protected AppTest()
        {
            // xUnit builds a new instance for every test, so every test gets its own GUID folder
            // and starts with no saved settings or favourites from earlier tests.
            var home = Path.Combine(Path.GetTempPath(), "journalapp-tests", Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(home, "data"));
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(home, "config"));
            // Sets every public static App property that has a public setter back to its default:
            // false or 0 for value types, null for the rest. This stops state set by one test,
            // such as currentissueyear, from reaching the next.
            foreach (var property in typeof(App).GetProperties(BindingFlags.Public | BindingFlags.Static).Where(p => p.SetMethod?.IsPublic == true))
                property.SetValue(null, property.PropertyType.IsValueType ? Activator.CreateInstance(property.PropertyType) : null);
            // hasAccess is assigned directly rather than through a public static property, so the
            // loop above does not reach it.
            App.hasAccess = false;
            // Permission requests are granted unless a test changes this after start-up.
            CrossPermissions.Answer = PermissionStatus.Granted;
            foreach (var list in new System.Collections.IList[] { Phone.Pages, Phone.Alerts, Phone.ActionSheets, Phone.OpenedUris, Phone.Shares, Phone.Crashes })
                list.Clear();
            Phone.ActionSheetAnswers.Clear();
            // This must come after the resets, because start-up reads the state cleared above and
            // pushes the first page.
            PhoneHead.Start(Service.Address);
        }

        protected static JournalService.JournalService Service => service.Value;

        protected static int FreePort()
        {
            // Port 0 lets the OS choose a free loopback port. The listener is stopped at once so
            // the caller can bind that port; SectionTests instead uses it as a port nothing
            // listens on.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        protected static Page Top => Phone.TopPage;

        /// <summary>Does the work on the UI thread, then waits until the app is at rest.</summary>
        protected static void Do(Action work)
        {
            Phone.Run(work);
            Phone.WaitIdle();
        }

        protected static T Named<T>(string name) where T : Element
        {
            return Top.FindByName<T>(name);
        }

        protected static IEnumerable<Element> Descendants(Element element)
        {
            // Depth-first over logical children, each parent before its children. Controls nested
            // inside layouts or cells are found through this walk.
            foreach (var child in ((IElementController)element).LogicalChildren)
            {
                yield return child;
                foreach (var descendant in Descendants(child))
                    yield return descendant;
            }
        }

        protected static void Menu(string title)
        {
            // Single throws unless the drawer holds exactly one ListView. FindIndex gives -1 when
            // no entry has that title.
            var menu = Descendants(App.MasterDetail.Master).OfType<ListView>().Single();
            var index = menu.ItemsSource.Cast<NavigationDrawer.MasterNavItem>().ToList().FindIndex(item => item.Title == title);
            Do(() => menu.NotifyRowTapped(index, null));
        }

        protected static void TapRow(ListView list, int index)
        {
            Do(() => list.NotifyRowTapped(index, null));
        }

        protected static List<string> Rows(ListView list, string field)
        {
            // Reads the named property from each row by reflection. A missing property gives a
            // null PropertyInfo and throws, and a property that is not a string fails the cast.
            return list.ItemsSource.Cast<object>().Select(row => (string)row.GetType().GetProperty(field).GetValue(row)).ToList();
        }

        protected static void Toolbar(string text, string answer = null)
        {
            // The answer is queued before activation so that it is waiting when the action sheet
            // this item raises asks the phone for its choice.
            if (answer != null)
                Phone.ActionSheetAnswers.Enqueue(answer);
            var item = Top.ToolbarItems.Single(t => t.Text == text);
            Do(() => ((IMenuItemController)item).Activate());
        }

        protected static void Click(string text)
        {
            var button = Descendants(Top).OfType<Button>().Single(b => b.Text == text);
            Do(() => ((IButtonController)button).SendClicked());
        }

        protected static string Html(string webView)
        {
            return ((HtmlWebViewSource)Named<WebView>(webView).Source).Html;
        }

        /// <summary>Finds articles with the search page and opens the first, on the tab given.</summary>
        protected static void OpenArticle(string term, int tab = 0)
        {
            Menu("Search");
            Do(() => Named<SearchBar>("SearchFor").Text = term);
            TapRow(Named<ListView>("listView"), 0);
            // The article opens inside a TabbedPage, and the search page is left underneath it.
            // The tab index picks the child: 0 is Abstract, then Article, Figures, References.
            var tabs = (TabbedPage)Top.Parent;
            Do(() => tabs.CurrentPage = tabs.Children[tab]);
        }

        protected static bool Requested(string path)
        {
            // Matches the whole request line, such as "GET /RecordPdfLoad/a7/free", ignoring case.
            return Service.Requests.Any(r => string.Equals(r, path, StringComparison.OrdinalIgnoreCase));
        }
    }
}
