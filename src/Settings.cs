namespace JournalApp
{
    /// <summary>
    /// Settings class for main site
    /// </summary>
    public class Settings
    {
        #region Application Settings

        /// <summary>
        /// Base human facing url of publication website
        /// </summary>
        public static string BaseUrl = "http://www.journal.example/";

        /// <summary>
        /// Service url for Service Project
        /// </summary>
        public static string BaseServiceUrl = "https://cm.journal.example/journalapp/json/"; //LIVE SITECORE SERVICES URL

        /// <summary>
        /// Sitecore App ID used by service calls to determine current issue
        /// </summary>
        public static string SitecoreAppId = "YOUR_SITECORE_APP_ID";

        /// <summary>
        /// Journal Abbreviation
        /// </summary>
        public static string JournalAbbv = "ATSHC";

        /// <summary>
        /// Main app color hex
        /// </summary>
        public static string AppMainHexColor = "#851013";

        /// <summary>
        /// Main app color rgb values
        /// </summary>
        public static int AppMainRgbRed = 133;
        /// <summary>
        /// These three values are the decimal form of AppMainHexColor: 0x85 is 133, 0x10 is 16 and
        /// 0x13 is 19. Keep all four in step when the color changes.
        /// </summary>
        public static int AppMainRgbGreen = 16;
        public static int AppMainRgbBlue = 19;

        /// <summary>
        /// Insights API Key
        /// </summary>
        public static string InsightsApiKey = "YOUR_INSIGHTS_API_KEY";

        /// <summary>
        /// Google Analytics Tracking Id
        /// </summary>
        public static string GATrackingId = "YOUR_GA_TRACKING_ID";
        #endregion
    }
}
