/*
 * Fetches article data from a web service: each async method creates its own HttpClient with a
 * 15-second timeout and builds the endpoint from Settings.BaseServiceUrl, an action segment and
 * its arguments. Each request is timed twice, by an Insights time-tracking handle and by a
 * Stopwatch whose elapsed milliseconds go to GAHelper.ServiceTiming. The response text then goes
 * to a matching static Deserialize method, which reads a JSON wrapper object and returns its one
 * result property. The class keeps no fields, so the calls need no set order.
 */
using System;
using System.Text;
using Newtonsoft.Json;
using JournalApp.Helpers;
using System.Diagnostics;
using Xamarin;
using System.Net.Http;
using System.Threading.Tasks;
using System.Threading;
using JournalApp.Models.Web;

namespace JournalApp.Service
{
    /// <summary>
    /// Every member is static. Each Deserialize method can also be called on its own with a JSON
    /// string, without a request.
    /// </summary>
    public class ArticleContentOperation
    {
        #region Article Abstract
        /// <summary>
        /// Sends a GET to GetArticleAbstract/{articleId}. GetStringAsync throws on a non-success
        /// status, and a request that runs past the timeout is cancelled with an exception. In
        /// either case neither timer is stopped and nothing is reported.
        /// </summary>
        public static async Task<string> GetAbstractContentAsync(string articleId)
        {

            using (var httpClient = new HttpClient())
            {

                httpClient.Timeout = TimeSpan.FromMilliseconds(15000);

                string serviceUrl = string.Format("{0}GetArticleAbstract/{1}",
                     JournalApp.Settings.BaseServiceUrl, articleId);

                // The Insights handle and the Stopwatch both enclose only the awaited request, so
                // the reported time covers the network round trip but not deserialization.
                var trackHandle = Insights.TrackTime("GetAbstract");

                trackHandle.Start();

                Stopwatch stopWatch = new Stopwatch();

                stopWatch.Start();

                var content = await httpClient.GetStringAsync(serviceUrl);
                stopWatch.Stop();
                trackHandle.Stop();

                GAHelper.ServiceTiming(stopWatch.ElapsedMilliseconds, "Article Service", "Get Abstract Content");

                return DeserializeAbstractContent(content);

            }
        }


        /// <summary>
        /// Expects a JSON object whose GetArticleAbstractResult property holds the abstract text.
        /// The wrapper object itself is discarded.
        /// </summary>
        public static string DeserializeAbstractContent(string content)
        {
            var Result = JsonConvert.DeserializeObject<ArticleAbstractResult>(content);
            return Result.GetArticleAbstractResult;
        }

        /// <summary>
        /// Takes no argument, because the resources are requested for the configured
        /// Settings.SitecoreAppId rather than for one article.
        /// </summary>
        public static async Task<ArticleWebViewResource> GetArticleWebViewResourcesAsync()
        {

            using (var httpClient = new HttpClient())
            {

                httpClient.Timeout = TimeSpan.FromMilliseconds(15000);

                string serviceUrl = string.Format("{0}GetArticleWebViewResources/{1}",
                     JournalApp.Settings.BaseServiceUrl, Settings.SitecoreAppId);

                var trackHandle = Insights.TrackTime("GetArticleWebViewResources");

                trackHandle.Start();

                Stopwatch stopWatch = new Stopwatch();

                stopWatch.Start();

                var content = await httpClient.GetStringAsync(serviceUrl);
                stopWatch.Stop();
                trackHandle.Stop();

                GAHelper.ServiceTiming(stopWatch.ElapsedMilliseconds, "Article Service", "Get ArticleWebViewResources");

                return DeserializeArticleWebViewResources(content);

            }
        }


        public static ArticleWebViewResource DeserializeArticleWebViewResources(string content)
        {
            var Result = JsonConvert.DeserializeObject<ArticleWebViewResourcesResult>(content);
            return Result.GetArticleWebViewResourcesResult;
        }
        #endregion

        #region IsArticleFreeAsync
        /// <summary>
        /// Unlike the other calls, this one POSTs a JSON body to the relative path IsArticleFree.
        /// That path is resolved against BaseAddress by the usual URI rules.
        /// </summary>
        public static async Task<bool> GetIsArticleFreeAsync(string articleId)
        {

            // Stays false unless a response string is read and deserialized.
            bool isFree = false;

            using (var httpClient = new HttpClient())
            {
                httpClient.Timeout = TimeSpan.FromMilliseconds(15000);

                httpClient.BaseAddress = new Uri(Settings.BaseServiceUrl);

                // The body is built by string concatenation. For example, articleId "123" gives
                // {"articleId":"123"}.
                var postData = "{\"articleId\":\"" + articleId + "\"}";

                var trackHandle = Insights.TrackTime("GetIsArticleFree");

                trackHandle.Start();

                Stopwatch stopWatch = new Stopwatch();
                stopWatch.Start();

                var httpContent = new StringContent(postData, Encoding.UTF8, "application/json");

                var res = await httpClient.PostAsync("IsArticleFree", httpContent);

                // Throws for any status outside 2xx before the body is read, leaving both timers
                // running and nothing reported.
                res.EnsureSuccessStatusCode();

                var returnValue = await res.Content.ReadAsStringAsync();


                // Here the measured time also includes reading the response body.
                stopWatch.Stop();
                trackHandle.Stop();
                GAHelper.ServiceTiming(stopWatch.ElapsedMilliseconds, "Article Service", "Get Is Article Free");

                if (returnValue != null)
                {
                    isFree = DeserializeIsArticleFree(returnValue);
                }

                return isFree;
            }
        }
        public static bool DeserializeIsArticleFree(string content)
        {
            var Result = JsonConvert.DeserializeObject<ArticleFreeResult>(content);
            return Result.IsArticleFreeResult;
        }
        #endregion

        #region HasAccessBysubIdAsync

        /// <summary>
        /// The path carries SitecoreAppId first and then subId. The answer is returned as the raw
        /// HasAccessBySubIdResult string, not converted to a bool.
        /// </summary>
        public static async Task<string> GetHasAccessBySubIdAsync(string subId)
        {

            using (var httpClient = new HttpClient())
            {

                httpClient.Timeout = TimeSpan.FromMilliseconds(15000);

                string serviceUrl = string.Format("{0}HasAccessBySubId/{1}/{2}",
                     JournalApp.Settings.BaseServiceUrl, Settings.SitecoreAppId, subId);

                var trackHandle = Insights.TrackTime("GetHasAccessBySubId");

                trackHandle.Start();

                Stopwatch stopWatch = new Stopwatch();

                stopWatch.Start();

                var content = await httpClient.GetStringAsync(serviceUrl);
                stopWatch.Stop();
                trackHandle.Stop();

                GAHelper.ServiceTiming(stopWatch.ElapsedMilliseconds, "Article Service", "Get HasAccess by SubId");

                return DeserializeHasAccess(content);

            }
        }

        public static string DeserializeHasAccess(string content)
        {
            var Result = JsonConvert.DeserializeObject<HasAccessBySubId>(content);
            return Result.HasAccessBySubIdResult;
        }
        #endregion

        #region ArticleContentBysubId

        /// <summary>
        /// The path order is articleId first and then subId, which differs from HasAccessBySubId.
        /// </summary>
        public static async Task<ArticleContent> GetArticleContentBySubIdAsync(string articleId, string subId)
        {

            using (var httpClient = new HttpClient())
            {

                httpClient.Timeout = TimeSpan.FromMilliseconds(15000);

                string serviceUrl = string.Format("{0}GetArticleBySubId/{1}/{2}",
                     JournalApp.Settings.BaseServiceUrl, articleId, subId);

                var trackHandle = Insights.TrackTime("GetArticleContentBySubId");

                trackHandle.Start();

                Stopwatch stopWatch = new Stopwatch();

                stopWatch.Start();

                var content = await httpClient.GetStringAsync(serviceUrl);
                stopWatch.Stop();
                trackHandle.Stop();

                GAHelper.ServiceTiming(stopWatch.ElapsedMilliseconds, "Article Service", "Get Article Content by SubId");

                var result = DeserializeArticleContent(content);

                // Relative PDF paths are made absolute. Contains matches "http" anywhere in the
                // string, and Replace rewrites every occurrence. For example, "/~/media/a.pdf"
                // becomes BaseUrl + "~/media/a.pdf", and "~/media/a.pdf" ends up the same, because
                // the first branch also removes the leading slash.
                if (!result.PdfUrl.Contains("http"))
                {
                    result.PdfUrl = result.PdfUrl.Contains("/~/media")
                    ? result.PdfUrl.Replace("/~/media", JournalApp.Settings.BaseUrl + "~/media")
                    : result.PdfUrl.Replace("~/media", JournalApp.Settings.BaseUrl + "~/media");
                }

                return result;

            }
        }


        public static ArticleContent DeserializeArticleContent(string content)
        {
            var Result = JsonConvert.DeserializeObject<ArticlebySubIdResult>(content);
            return Result.GetArticlebySubIdResult;
        }
        #endregion

        #region RecordPdfLoadAsync
        /// <summary>
        /// The subscription id comes from Helpers.Settings.SubId, not from a parameter.
        /// </summary>
        public static async Task<string> RecordPdfLoadAsync(string articleId)
        {

            using (var httpClient = new HttpClient())
            {

                httpClient.Timeout = TimeSpan.FromMilliseconds(15000);

                // A null or empty SubId is sent as the segment "free", for example
                // RecordPdfLoad/42/free.
                string ServiceSubId = string.IsNullOrEmpty(JournalApp.Helpers.Settings.SubId) ? "free" : JournalApp.Helpers.Settings.SubId;

                string serviceUrl = string.Format("{0}RecordPdfLoad/{1}/{2}",
                     JournalApp.Settings.BaseServiceUrl, articleId, ServiceSubId);

                var trackHandle = Insights.TrackTime("RecordPdfLoad");

                trackHandle.Start();

                Stopwatch stopWatch = new Stopwatch();

                stopWatch.Start();

                var content = await httpClient.GetStringAsync(serviceUrl);
                stopWatch.Stop();
                trackHandle.Stop();

                GAHelper.ServiceTiming(stopWatch.ElapsedMilliseconds, "Article Service", "Get RecordPdfLoad");

                return DeserializeRecordPdf(content);

            }
        }

        /// <summary>
        /// Returns the RecordPdfLoadResult string as the service sent it.
        /// </summary>
        public static string DeserializeRecordPdf(string content)
        {
            var Result = JsonConvert.DeserializeObject<RecordPdfLoad>(content);
            return Result.RecordPdfLoadResult;
        }
        #endregion
    }
}
