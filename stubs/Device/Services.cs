// Stand-ins for the phone's share sheet and for Google Analytics: they record what they are given.
using System.Collections.Generic;
using JournalApp.Helpers;
using StandInDevice;
using Xamarin.Forms;

[assembly: Dependency(typeof(Share))]
[assembly: Dependency(typeof(GATracker))]

namespace StandInDevice
{
    public class Share : IShare
    {
        public void ShareStatus(string status)
        {
            Phone.Record(Phone.Shares, "share: " + status);
        }

        public void ShareLink(string title, string status, string link)
        {
            Phone.Record(Phone.Shares, "share: " + title + " | " + status + " | " + link);
        }
    }

    public class GATracker : IGATracker
    {
        public void TrackScreen(string screen)
        {
            Phone.Analytics.Add("screen " + screen);
        }

        public void TrackEvent(string screen, Dictionary<string, string> args)
        {
            Phone.Analytics.Add("event " + screen + " " + string.Join(",", args.Values));
        }

        public void ServiceTiming(long interval, Dictionary<string, string> args)
        {
            Phone.Analytics.Add("timing " + string.Join(",", args.Values) + " " + interval);
        }
    }
}
