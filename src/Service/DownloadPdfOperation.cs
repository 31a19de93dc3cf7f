/*
 * Two identical helpers open the PDF at the given URL as a response stream, with a 15-second
 * timeout. Both report elapsed time to GAHelper under the same "GetArticlePdf" label. The caller
 * receives the open stream and is responsible for reading and disposing it.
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
using System.IO;
using Xamarin;

namespace JournalApp.Service
{
	public class DownloadPdfOperation
	{

		#region GetArticlePdf
		public static async Task<Stream> GetArticlePdf (string pdfurl)
		{
			try
			{
				HttpClient httpClient = new HttpClient();
				httpClient.Timeout = TimeSpan.FromMilliseconds(15000);

				var serviceUrl = pdfurl; 
				var watch = new Stopwatch();
				watch.Start();

				// The timing covers only getting the response stream, not reading the PDF body,
				// which happens later in the caller.
				Stream pdfcontent = await httpClient.GetStreamAsync(serviceUrl);

				watch.Stop();
				GAHelper.ServiceTiming (watch.ElapsedMilliseconds, "Download Pdf Service", "GetArticlePdf");
				return pdfcontent;
			}
			catch(Exception ex)
			{
				throw ex;
			}
		}
		#endregion

		#region GetCdnArticlePdf
		public static async Task<Stream> GetCdnArticlePdf (string pdfurl)
		{
			HttpClient httpClient = new HttpClient();
			httpClient.Timeout = TimeSpan.FromMilliseconds(15000);

			var serviceUrl = pdfurl; 
			var watch = new Stopwatch();
			watch.Start();
			Stream pdfcontent = await httpClient.GetStreamAsync(serviceUrl);


			watch.Stop();
			GAHelper.ServiceTiming (watch.ElapsedMilliseconds, "Download Pdf Service", "GetArticlePdf");
			return pdfcontent;
		}
		#endregion

	}
}
