/*
 * Fetches the About page body from the JSON service, records how long the request took, and
 * returns the extracted HTML wrapped in a minimal html/body document. DeserializeAboutContent is
 * the parsing step and can also be called on its own with a saved response.
 */
using JournalApp.Helpers;
using JournalApp.Models.Web;
using Newtonsoft.Json;
using System;
using System.Diagnostics;
using System.Net.Http;
using System.Threading.Tasks;

namespace JournalApp.Service
{
    public class AboutContentOperation
    {
        public static async Task<string> GetAboutContentAsync()
        {
            var httpClient = new HttpClient();
            httpClient.Timeout = TimeSpan.FromMilliseconds(15000);

            var serviceRequestUrl = string.Format("{0}GetAbout/{1}", Settings.BaseServiceUrl, Settings.SitecoreAppId);

            //Create timer for GA 
            var sw = new Stopwatch();
            sw.Start();

            var content = await httpClient.GetStringAsync(serviceRequestUrl);
            sw.Stop();

            string serviceCategory = "About Service";
            string serviceName = "Get About Content";
            GAHelper.ServiceTiming(sw.ElapsedMilliseconds, serviceCategory, serviceName);

            var htmlContent = DeserializeAboutContent(content);
            // Wraps the fragment so a web view gets a complete document; for example, "<p>Hi</p>"
            // becomes "<html><body><p>Hi</p></body></html>".
            htmlContent = "<html><body>" + htmlContent + "</body></html>";

            return htmlContent;
        }

        public static string DeserializeAboutContent(string content)
        {
            AboutResult json = JsonConvert.DeserializeObject<AboutResult>(content);
            return json.GetAboutResult;
        }
    }
}
