/*
 * Asks the service for articles matching a search term under the app id and checks the HTTP
 * status. It then deserializes the JSON reply into an observable list of article listings. Elapsed
 * time goes to GAHelper only when the request succeeds.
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
using JournalApp.Models.Web;
using System.Collections.ObjectModel;
using System.Threading;

namespace JournalApp.Service
{
	public class SearchOperation
	{

		#region GetSearchResultsContentAsync
		public static async Task<ObservableCollection<ArticleListing>> GetSearchResultsContentAsync(string searchTerm, CancellationToken cancelToken)
		{
			HttpClient httpClient = new HttpClient();
			httpClient.Timeout = TimeSpan.FromMilliseconds(15000);

			// The term goes into the URL path, forming BaseServiceUrl + "GetSearchResults/" + app
			// id + "/" + term.
			var serviceUrl = string.Format("{0}GetSearchResults/{1}/{2}", Settings.BaseServiceUrl, 
			                               Settings.SitecoreAppId, searchTerm); 
			var watch = new Stopwatch();
			watch.Start();
			// Cancelling the token stops the request.
			var response = await httpClient.GetAsync(serviceUrl, cancelToken);
			// A non-success status throws HttpRequestException here, before the timing is
			// recorded.
			var content = await response.EnsureSuccessStatusCode().Content.ReadAsStringAsync();
			watch.Stop();
			GAHelper.ServiceTiming (watch.ElapsedMilliseconds, "Search Service", "Get Search Results");

			return DeserializeSearchResults(content);
		}

		public static ObservableCollection<ArticleListing> DeserializeSearchResults(string content)
		{
			var outResult = JsonConvert.DeserializeObject<SearchResultsResult>(content);
			return outResult.GetSearchResultsResult;
		}
		#endregion

	}	
}
