/*
 * Loads the article listing for one issue. GetArticleListByIssueAsync sends a GET to
 * getarticlelistbyissue/{issueId} under Settings.BaseServiceUrl with a 15-second timeout and times
 * it with an Insights handle and a Stopwatch reported to GAHelper.ServiceTiming. It then passes
 * the JSON to DeserializeArticleListByIssue, which unwraps GetArticleListByIssueResult.
 */
using JournalApp.Models.Web;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net.Http;
using System.Threading.Tasks;
using JournalApp.Helpers;
using Xamarin;
using System.Collections.ObjectModel;

namespace JournalApp.Service
{
    public class ArticleListByIssueOperation
    {
        public static async Task<ObservableCollection<ArticleListing>> GetArticleListByIssueAsync(string issueId)
        {

            using (var httpClient = new HttpClient())
            {

                httpClient.Timeout = TimeSpan.FromMilliseconds(15000);

                string serviceUrl = string.Format("{0}getarticlelistbyissue/{1}", Settings.BaseServiceUrl, issueId);

                var trackHandle = Insights.TrackTime("GetArticleListByIssue");

                trackHandle.Start();

                Stopwatch stopWatch = new Stopwatch();

                stopWatch.Start();

                // A non-success status or a timeout throws here, which skips both timer stops and
                // the GAHelper report.
                var content = await httpClient.GetStringAsync(serviceUrl);
                stopWatch.Stop();
                trackHandle.Stop();

                GAHelper.ServiceTiming(stopWatch.ElapsedMilliseconds, "Article List Service", "Get Article List By Issue");

                return DeserializeArticleListByIssue(content);

            }
        }

        /// <summary>
        /// Returns the collection held in the wrapper's GetArticleListByIssueResult with no
        /// filtering or reordering.
        /// </summary>
        public static ObservableCollection<ArticleListing> DeserializeArticleListByIssue(string content)
        {
            var Result = JsonConvert.DeserializeObject<ArticleListByIssueResult>(content);
            return Result.GetArticleListByIssueResult;
        }
    }
}
