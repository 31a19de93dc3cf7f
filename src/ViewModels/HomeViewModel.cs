/*
 * Builds the navigation drawer menu in its constructor as an ordered collection of MenuType-tagged
 * items. Advanced Release and Online Only appear only if App.hasOAR and App.hasOLO, respectively,
 * are true at construction.
 */
using Plugin.Settings.Abstractions;
using JournalApp.Models;
using System.Collections.ObjectModel;
using System.Net.Http;
using Xamarin.Forms;
using JournalApp.NavigationDrawer;
using JournalApp.Service;
using JournalApp.Helpers;

namespace JournalApp.ViewModels
{
    public class HomeViewModel : BaseViewModel
    {
        public HomeViewModel()
        {
            CanLoadMore = true;
            Title = "NavDrawer";

            MenuItems = new ObservableCollection<MasterNavItem>();

            // Ids are fixed per entry rather than positional, so when optional entries are skipped
            // the Ids jump, e.g. Issues 1 then Favorites 4.
            MenuItems.Add(new MasterNavItem { Id = 0, Title = "Search", MenuType = MenuType.Search });
            MenuItems.Add(new MasterNavItem { Id = 1, Title = "Issues", MenuType = MenuType.Issues });
            // Add order sets collection order, placing optional entries between Issues and
            // Favorites.
            if (App.hasOAR)
                MenuItems.Add(new MasterNavItem { Id = 2, Title = "Advanced Release", MenuType = MenuType.AdvancedRelease });
            if (App.hasOLO)
                MenuItems.Add(new MasterNavItem { Id = 3, Title = "Online Only", MenuType = MenuType.OnlineOnly });           
            MenuItems.Add(new MasterNavItem { Id = 4, Title = "Favorites", MenuType = MenuType.Favorites });
            MenuItems.Add(new MasterNavItem { Id = 5, Title = "About", MenuType = MenuType.About });
            MenuItems.Add(new MasterNavItem { Id = 6, Title = "Contact Us", MenuType = MenuType.ContactUs });

        }

        public ObservableCollection<MasterNavItem> MenuItems { get; set; }





    }
}
