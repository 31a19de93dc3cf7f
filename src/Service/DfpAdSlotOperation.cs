/*
 * Fetches the ad slot name for this app id from the service and returns the slot name read from
 * the JSON reply. The call is timed both through Insights and through GAHelper.
 */
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using Newtonsoft.Json;
using System.Threading.Tasks;
using System.Diagnostics;
using JournalApp;
using JournalApp.Models;
using JournalApp.Helpers;
using Xamarin;

namespace JournalApp.Service
{
	public class DfpAdSlotOperation
	{

		#region GetAdSlotNameAsync
		public static async Task<string> GetAdSlotNameAsync()
		{
			HttpClient httpClient = new HttpClient();
			httpClient.Timeout = TimeSpan.FromMilliseconds(15000);

			var serviceUrl = string.Format("{0}GetAds/{1}", Settings.BaseServiceUrl, Settings.SitecoreAppId);
			var trackhandle =  Xamarin.Insights.TrackTime("GetAdSlot");
			trackhandle.Start ();
			var watch = new Stopwatch();
			watch.Start();
			// A failing status or the 15 s timeout throws here, so neither timer is stopped or
			// reported.
			var content = await httpClient.GetStringAsync(serviceUrl);

			watch.Stop();
			trackhandle.Stop ();
			GAHelper.ServiceTiming (watch.ElapsedMilliseconds, "Dfp AdSlot Service", "Get AdSlot Name");
			return DeserializeAdSlot(content);
		}

		public static string DeserializeAdSlot(string content)
		{
			var outResult = JsonConvert.DeserializeObject<AdsResult>(content);
			return outResult.GetAdSlotResult;
		}
		#endregion

	}	
}
