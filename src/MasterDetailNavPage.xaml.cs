/*
 * Builds a popover master/detail shell whose master is a HomeMasterView over a HomeViewModel and
 * whose detail is one NavigationPage per MenuType. Section pages are cached in a dictionary, so
 * returning to a section reuses its navigation stack. The first detail is registered under
 * MenuType.Issues. When the master reports a new selection, the handler picks or creates the
 * section page, shows it, copies the master's title and closes the drawer.
 */
using JournalApp.NavigationDrawer;
using JournalApp.ViewModels;
using System.Collections.Generic;
using Xamarin.Forms;

namespace JournalApp
{
    public partial class MasterDetailNavPage : MasterDetailPage
    {
        private HomeMasterView master;

        private Dictionary<MenuType, NavigationPage> pages;

        public MasterDetailNavPage()
        {
            pages = new Dictionary<MenuType, NavigationPage>();

            // Setup home page
            BindingContext = new HomeViewModel();

            // Create Master
            Master = master = new HomeMasterView(ViewModel);

            var page = new NavigationPage(master.PageSelection) { BarBackgroundColor = Color.FromHex("#ebebeb"), BarTextColor = Color.FromHex(Settings.AppMainHexColor) };

            // Detail
            Detail = page;

            // Add to dictionary
            pages.Add(MenuType.Issues, page);

            // Event setup
            master.PageSelectionChanged = async (menuType) =>
            {
                // On Windows Phone the current detail stack is popped back to its root before
                // switching sections.
                if (Detail != null && Device.OS == TargetPlatform.WinPhone)
                {
                    // Return to the root page
                    await Detail.Navigation.PopToRootAsync();
                }

                NavigationPage sectionPage;
                if (pages.ContainsKey(menuType))
                {
                    sectionPage = pages[menuType];
                }
                else
                {
                    // A new section wraps the master's current PageSelection, while a cached
                    // section keeps the page it was first created with.
                    sectionPage = new NavigationPage(master.PageSelection) { BarBackgroundColor = Color.FromHex("#ebebeb"), BarTextColor = Color.FromHex(Settings.AppMainHexColor) };
                    pages.Add(menuType, sectionPage);
                }

                Detail = sectionPage;

                // Set the title of the detail to match the master
                Detail.Title = master.PageSelection.Title;

                // Closing the drawer after switching puts the new detail in view.
                IsPresented = false;
            };

            // Hamburger icon
            Icon = "hamburger.png";
            MasterBehavior = MasterBehavior.Popover;

        }

        HomeViewModel ViewModel { get { return BindingContext as HomeViewModel; } }

    }
}
