/*
 * Retrieves online-only articles grouped by year from the JSON service for one year value, and
 * returns them as a List of YearOLOArticleList. The GET is timed by an Insights trace and by a
 * Stopwatch whose milliseconds go to GAHelper.ServiceTiming. DeserializeOnlineOnly then unwraps
 * the response.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net.Http;
using System.Threading.Tasks;

using Xamarin;
using Newtonsoft.Json;

using JournalApp.Models.Web;
using JournalApp.Helpers;

namespace JournalApp.Service
{
    //OnlineOnly operation class for when OnlineOnly calls are made
    public class OnlineOnlyOperation
    {
        public static async Task<List<YearOLOArticleList>> GetOLOContentAsync(string year)
        {
            var httpClient = new HttpClient();
            httpClient.Timeout = TimeSpan.FromMilliseconds(15000);

            // Unlike GetIssuesByYearAsync, there is no fallback for a null year. string.Format
            // then inserts an empty segment, giving a URL that ends in a slash.
            var serviceRequestUrl = string.Format("{0}getonlineonlyitems/{1}/{2}", Settings.BaseServiceUrl, Settings.SitecoreAppId, year);

            //Start and stop tracing in App Insights
            string traceName = "GetOnlineOnly";
            var insightsCall = Insights.TrackTime(traceName);
            insightsCall.Start();

            //Create timer for GA 
            var sw = new Stopwatch();
            sw.Start();

            var content = await httpClient.GetStringAsync(serviceRequestUrl);

            sw.Stop();
            insightsCall.Stop();

            string serviceCategory = "Online Only Service";
            string serviceName = "Get OLO Content";
            GAHelper.ServiceTiming(sw.ElapsedMilliseconds, serviceCategory, serviceName);

            return DeserializeOnlineOnly(content);
        }

        public static List<YearOLOArticleList> DeserializeOnlineOnly(string content)
        {
            // GetOnlineOnlyItemsResult is returned as deserialized, with no further processing.
            OnlineOnlyItemResult json = JsonConvert.DeserializeObject<OnlineOnlyItemResult>(content);
            return json.GetOnlineOnlyItemsResult;
        }
    }
}
