/*
 * Navigation drawer entry kinds that HomeViewModel assigns to menu items.
 */
namespace JournalApp.NavigationDrawer
{
    public enum MenuType
    {
        Search,
        Issues,
        AdvancedRelease,
        OnlineOnly,
        Favorites,
        About,
        ContactUs
    }
}
