/*
 * Static wrappers that put tracking values into string dictionaries. They pass them, together with
 * screen names or durations, to whichever IGATracker implementation DependencyService returns.
 * There is one wrapper each for events, screen views and service timings.
 */
using System.Collections.Generic;
using Xamarin.Forms;

namespace JournalApp.Helpers
{
    public class GAHelper
    {
        public GAHelper()
        {

        }

        public static void EventTrack(string screenView, string category, string action, string label)
        {
            Dictionary<string, string> trackingData = new Dictionary<string, string>();
            trackingData.Add("category", category);
            trackingData.Add("action", action);
            trackingData.Add("label", label);

            // The tracker is looked up again on every call rather than cached.
            DependencyService.Get<IGATracker>().TrackEvent(screenView, trackingData);
        }

        public static void ScreenTrack(string screenView)
        {
            DependencyService.Get<IGATracker>().TrackScreen(screenView);
        }

        public static void ServiceTiming(long milliseconds, string name, string label)
        {
            // Only name and label go into the dictionary. The duration travels as a separate
            // argument.
            Dictionary<string, string> trackingData = new Dictionary<string, string>();
            trackingData.Add("name", name);
            trackingData.Add("label", label);

            DependencyService.Get<IGATracker>().ServiceTiming(milliseconds, trackingData);
        }
    }
}
