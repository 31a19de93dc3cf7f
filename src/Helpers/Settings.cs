using Plugin.Settings;
using Plugin.Settings.Abstractions;

namespace JournalApp.Helpers
{
    /// <summary>
    /// This is the Settings static class that can be used in your Core solution or in any
    /// of your client applications. All settings are laid out the same exact way with getters
    /// and setters. 
    /// </summary>
    public static class Settings
    {
        private const string SubIdKey = "subid_JournalApp";
        private static readonly string SubIdDefault = string.Empty;


        private static ISettings AppSettings
        {
            get
            {
                return CrossSettings.Current;
            }
        }

        public static string SubId
        {
            get
            {
                // Returns an empty string when no subscriber id has been stored yet.
                return AppSettings.GetValueOrDefault<string>(SubIdKey, SubIdDefault);
            }
            set
            {
                // Writes go straight to the platform settings store, so the value persists across
                // app restarts.
                AppSettings.AddOrUpdateValue<string>(SubIdKey, value);
            }
        }
    }
}
