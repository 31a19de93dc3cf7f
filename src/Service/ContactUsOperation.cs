/*
 * Fetches the Contact Us body from the JSON service, reports the request's duration to
 * GAHelper.ServiceTiming, and returns the extracted HTML wrapped as a full html/body document for
 * display.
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
    public class ContactUsOperation
    {
        public static async Task<string> GetContactUsContentAsync()
        {
            var httpClient = new HttpClient();
            // The timeout is fifteen seconds. A slower response makes GetStringAsync throw
            // TaskCanceledException, and a non-success status throws HttpRequestException; both
            // reach the caller.
            httpClient.Timeout = TimeSpan.FromMilliseconds(15000);

            var serviceRequestUrl = string.Format("{0}GetContactUs/{1}", Settings.BaseServiceUrl, Settings.SitecoreAppId);

            //Create timer for GA 
            var sw = new Stopwatch();
            sw.Start();

            var content = await httpClient.GetStringAsync(serviceRequestUrl);
            sw.Stop();

            string serviceCategory = "Contact Us Service";
            string serviceName = "Get Contact Us Content";
            GAHelper.ServiceTiming(sw.ElapsedMilliseconds, serviceCategory, serviceName);

            var htmlContent = DeserializeContactUs(content);
            htmlContent = "<html><body>" + htmlContent + "</body></html>";

            return htmlContent;
        }

        public static string DeserializeContactUs(string content)
        {
            // The property read below holds the HTML fragment that the caller wraps.
            ContactUsResult json = JsonConvert.DeserializeObject<ContactUsResult>(content);
            return json.GetContactUsResult;
        }
    }
}
