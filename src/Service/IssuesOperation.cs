/*
 * Loads either the current issue or every issue of one year from the JSON service, and makes each
 * cover image path absolute before returning. Both loaders follow the same path: build the URL
 * from Settings, time the GET with an Insights trace and a Stopwatch reported to
 * GAHelper.ServiceTiming, and deserialize through the matching Deserialize method. They then
 * prefix Settings.BaseUrl onto relative cover paths. Request failures are not caught and propagate
 * to the caller.
 */
using JournalApp.Models.Web;
using Newtonsoft.Json;
using System;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Net.Http;
using System.Threading.Tasks;
using Xamarin;
using JournalApp.Helpers;

namespace JournalApp.Service
{
    //Issue operation class for when Issue calls are made
    public class IssuesOperation
    {
        public static async Task<Issue> GetCurrentIssueAsync()
        {
            var httpClient = new HttpClient();
            httpClient.Timeout = TimeSpan.FromMilliseconds(15000);

            var currentIssueRequestUrl = string.Format("{0}getcurrentissue/{1}", Settings.BaseServiceUrl, Settings.SitecoreAppId);

            //Start and stop tracing in App Insights
            string traceName = "GetCurrentIssue";
            var insightsCall = Insights.TrackTime(traceName);
            insightsCall.Start();

            //Create timer for GA 
            var sw = new Stopwatch();
            sw.Start();

            var content = await httpClient.GetStringAsync(currentIssueRequestUrl);

            sw.Stop();
            insightsCall.Stop();

            string serviceCategory = "Issue Service";
            string serviceName = "Get Current Issue";
            GAHelper.ServiceTiming(sw.ElapsedMilliseconds, serviceCategory, serviceName);

            var issue = DeserializeCurrentIssue(content);

            // Any path containing "http" anywhere counts as absolute. For example,
            // "images/cover.jpg" becomes Settings.BaseUrl + "images/cover.jpg", while a full http
            // or https address is left unchanged. A null CoverImage throws here.
            if (!issue.CoverImage.Contains("http"))
            {
                issue.CoverImage = Settings.BaseUrl + issue.CoverImage;
            }

            return issue;
        }

        public static Issue DeserializeCurrentIssue(string content)
        {
            CurrentIssueResult json = JsonConvert.DeserializeObject<CurrentIssueResult>(content);
            return json.GetCurrentIssueResult;
        }

        public static async Task<ObservableCollection<Issue>> GetIssuesByYearAsync(string Year)
        {
            var httpClient = new HttpClient();
            httpClient.Timeout = TimeSpan.FromMilliseconds(15000);

            // A null year falls back to the current UTC year, formatted by ToString, so callers
            // can pass null to get this year's issues.
            if (Year == null)
                Year = DateTime.UtcNow.Year.ToString();

            // Produces "{BaseServiceUrl}getissuesbyyear/{SitecoreAppId}/{Year}", with Year
            // inserted as given, without validation or escaping.
            var currentIssueRequestUrl = string.Format("{0}getissuesbyyear/{1}/{2}", Settings.BaseServiceUrl, Settings.SitecoreAppId, Year);

            //Start and stop tracing in App Insights
            string traceName = "GetIssuesByYear";
            var insightsCall = Insights.TrackTime(traceName);
            insightsCall.Start();

            //Create timer for GA 
            var sw = new Stopwatch();
            sw.Start();

            var content = await httpClient.GetStringAsync(currentIssueRequestUrl);

            sw.Stop();
            insightsCall.Stop();

            string serviceCategory = "Issue Service";
            string serviceName = "Get Issues By Year";
            GAHelper.ServiceTiming(sw.ElapsedMilliseconds, serviceCategory, serviceName);

            ObservableCollection<Issue> issues = DeserializeIssuesByYear(content);

            // Changes the deserialized issues in place, so the returned collection already holds
            // absolute cover URLs.
            foreach (Issue issue in issues)
            {
                if (!issue.CoverImage.Contains("http"))
                {
                    issue.CoverImage = Settings.BaseUrl + issue.CoverImage;
                }
            }

            return issues;
        }

        public static ObservableCollection<Issue> DeserializeIssuesByYear(string content)
        {
            IssuesByYearResult json = JsonConvert.DeserializeObject<IssuesByYearResult>(content);
            return json.GetIssuesByYearResult;
        }
    }
}
