/*
 * Serves as the application root and as a store of static state shared by the pages: the selected
 * and current issue and article, chosen years, article lists and feature flags. The constructor
 * opens the favorites repository at the given database path and installs a MasterDetailNavPage as
 * both MasterDetail and MainPage, so MasterDetail is null until an App has been built. DoBack
 * decides whether a back press may proceed, opening the menu when there is nothing to go back to.
 */
using Xamarin.Forms;
using Plugin.Settings;
using Plugin.Settings.Abstractions;
using System.Collections.ObjectModel;

namespace JournalApp
{
	public class App : Application
    {
        public static MasterDetailPage MasterDetail { get; private set; }
        public static FavoritesRepository FavRepo {get; private set;}

        public static string oloyear { get; set; }
        public static string pastoloyear { get; set; }
        public static string issuesyear { get; set; }
        public static string currentissueyear { get; set; }
        public static Issue issueselected { get; set; } // currently selected issue from Issues page; source for articles lists
        public static Issue currentissue { get; set; }
        public static bool ArticleInfoVisible { get; set;  }

        public static ObservableCollection<ArticleListing> issuearticlelisting { get; set; }
        public static ObservableCollection<ArticleListing> advrelarticlelisting { get; set; }

        public static ArticleListing articleselected { get; set; } // currently selected article from one of the three Articles page
        public static ArticleContent currentarticle { get; set; }

        public static int ArticleTabbedPageIndex { get; set; }

        public static string ArticleWebViewJQuery { get; set; }
        public static ArticleWebViewResource AppWebViewResource { get; set; }
        public static string DFPAdSlot { get; set; }

        public static bool hasOLO { get; set;  }
        public static bool hasOAR { get; set; }
        public static string cutOffYears { get; set; }

        /// <summary>
        /// Reading this property has a side effect. With one page on the detail stack and the menu
        /// closed, it opens the menu and yields false. With two or more pages, or with the menu
        /// already open, it yields true.
        /// </summary>
        public static bool DoBack
        {
            get
            {
                var mdp = Current.MainPage as MasterDetailPage;

                if (mdp != null)
                {
                    var shouldGoBack =
                        mdp.Detail.Navigation.NavigationStack.Count > 1 ||
                        mdp.IsPresented;

                    // if we cant go back, show the menu instead
                    if (!shouldGoBack)
                    {
                        mdp.IsPresented = true;
                        return false;
                    }
                    return true;
                }
                // When the main page is not a MasterDetailPage, back is always allowed.
                return true;
            }
        }

        public static bool hasAccess = false;
        public App(string dbPath)
        {



			FavRepo = new FavoritesRepository(dbPath);

            MasterDetail = new MasterDetailNavPage();

            // The root page of your application
            MainPage = MasterDetail;
        }

        protected override void OnStart()
        {
        
            // Handle when your app starts
        }

        protected override void OnSleep()
        {
        }

        protected override void OnResume()
        {
         

        }
	}
}
