/*
 * Downloads the advance-release article listings from the JSON service and returns them as an
 * ObservableCollection. The request is timed twice around the same await: once by an Insights
 * trace and once by a Stopwatch whose milliseconds go to GAHelper.ServiceTiming. The JSON is then
 * handed to DeserializeAdvancedRelease. No exception is caught, so a failed or timed-out request
 * reaches the caller and no timing is reported.
 */
using System;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Net.Http;
using System.Threading.Tasks;

using Xamarin;
using Newtonsoft.Json;

using JournalApp.Models.Web;
using JournalApp.Helpers;

namespace JournalApp.Service
{
    //Advanced Release operation class for when Advanced Release calls are made
    public class AdvancedReleaseOperation
    {
        public static async Task<ObservableCollection<ArticleListing>> GetAdvancedReleaseContentAsync()
        {
            var httpClient = new HttpClient();
            httpClient.Timeout = TimeSpan.FromMilliseconds(15000);

            var serviceRequestUrl = string.Format("{0}getadvancedreleaseitems/{1}", Settings.BaseServiceUrl, Settings.SitecoreAppId);

            //Start and stop tracing in App Insights
            string traceName = "GetAdvancedRelease";
            var insightsCall = Insights.TrackTime(traceName);
            insightsCall.Start();

            //Create timer for GA 
            var sw = new Stopwatch();
            sw.Start();

            var content = await httpClient.GetStringAsync(serviceRequestUrl);

            sw.Stop();
            insightsCall.Stop();

            string serviceCategory = "Advanced Release Service";
            string serviceName = "Get Advanced Release Content";
            GAHelper.ServiceTiming(sw.ElapsedMilliseconds, serviceCategory, serviceName);

            return DeserializeAdvancedRelease(content);
        }

        public static ObservableCollection<ArticleListing> DeserializeAdvancedRelease(string content)
        {
            // A JSON body of null deserializes to a null result, so reading the property below
            // then throws NullReferenceException.
            AdvancedReleaseItemResult json = JsonConvert.DeserializeObject<AdvancedReleaseItemResult>(content);
            return json.GetAdvancedReleaseItemsResult;
        }
    }
}
