/*
 * Declares tracking calls for screen views, screen events with key-value arguments, and service
 * timings.
 */
using System.Collections.Generic;

namespace JournalApp.Helpers
{
    public interface IGATracker
    {
        void TrackScreen(string screen);
        void TrackEvent(string screen, Dictionary<string, string> args);
        void ServiceTiming(long interval, Dictionary<string, string> args);
    }
}
