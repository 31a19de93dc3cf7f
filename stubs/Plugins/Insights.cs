// Stand-in for Xamarin.Insights, an analytics service that no registry serves here. Not rebuilt:
// the handle only measures the time between Start and Stop.
using System.Diagnostics;

namespace Xamarin
{
    public static class Insights
    {
        public static TrackHandle TrackTime(string identifier)
        {
            return new TrackHandle();
        }

        public class TrackHandle
        {
            readonly Stopwatch watch = new Stopwatch();

            public void Start() { watch.Start(); }

            public void Stop() { watch.Stop(); }
        }
    }
}
