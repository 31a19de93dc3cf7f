/*
 * Fetches the journal's settings from the web service and times the call with both
 * Xamarin.Insights and GAHelper. It then deserializes the JSON reply and copies its values into
 * static App fields before returning them. Until it completes, those App fields keep whatever
 * values they held before.
 */
using System;
using System.Net.Http;
using Newtonsoft.Json;
using System.Threading.Tasks;
using System.Diagnostics;

namespace JournalApp.Service
{
    public class AppSettingsOperation
    {
        public AppSettingsOperation()
		{
		}

    	public static async Task<JournalSettings> GetAppSettingsAsync()
        {
            try
            {
                var client = new HttpClient();
                // A reply that takes longer than 15 seconds cancels the request, and the resulting
                // exception reaches the caller through the rethrow below.
                client.Timeout = TimeSpan.FromMilliseconds(15000);
                var url = string.Format("{0}GetAppSettings/{1}", Settings.BaseServiceUrl, Settings.SitecoreAppId);
                var trackHandle = Xamarin.Insights.TrackTime("GetAppSettings");
                trackHandle.Start();
                var stopWatch = new Stopwatch();
                stopWatch.Start();
                // The timers are stopped and reported only when the request succeeds. A failed
                // request skips all timing.
                var result = await client.GetStringAsync(url);

                stopWatch.Stop();
                trackHandle.Stop();
                Helpers.GAHelper.ServiceTiming(stopWatch.ElapsedMilliseconds, "Journal Settings Service", "Get App Settings");

                var appsettingsresult = AppSettingsOperation.DeserializeAppSettings(result);
                
                App.DFPAdSlot = appsettingsresult.dfpAdSlot;
                App.hasOAR = appsettingsresult.hasOAR;
                App.hasOLO = appsettingsresult.hasOLO;
                App.cutOffYears = appsettingsresult.cutOffYears;
                App.AppWebViewResource = appsettingsresult.articleWebViewResource;
               
                return appsettingsresult;
            }
            catch (Exception ex) { throw; }
        }
        public static JournalSettings DeserializeAppSettings(string content)
        {
            var obj = JsonConvert.DeserializeObject<AppSettingsResult>(content);
            // Gives null when the reply has no GetAppSettingsResult key.
            return obj.GetAppSettingsResult;
        }


    }
}
