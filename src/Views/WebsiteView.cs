/*
 * Shows a page with the given title, a web view that fills the space, and an ad banner below it.
 */
using System;
using Xamarin.Forms;
using System.Collections.Generic;
using JournalApp.Models;
using System.Linq;
using System.Net;



namespace JournalApp.Views
{
	public class WebsiteView :  BaseView
	{
		public WebsiteView (string site, string title)
		{
			this.Title = title;

			var webView = new WebView() {
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.FillAndExpand
			};
			var ad = new AdBanner();

		var imageFormats = new List<string>{ ".jpg", ".jpeg", ".gif", ".tif", ".png",".ashx" };

		// Matching is by substring, so a site such as photo.png?w=200 or handler.ashx is shown as
		// an image. A site containing both ".png" and ".pdf" goes to the image branch, because
		// that check comes first.
		if (imageFormats.Any(f => site.Contains(f)))
		{
			// The site is HTML-encoded, so quotes or angle brackets in it stay inside the src
			// attribute.
			webView.Source = new HtmlWebViewSource { Html = "<html>" + App.AppWebViewResource.HtmlResources
					+ "<body> <img src=\"" + WebUtility.HtmlEncode(site) + "\" </body></html>" };
		}
		else if (site.Contains(".pdf"))
		{
			webView.Source = new HtmlWebViewSource { Html = "<html>" + App.AppWebViewResource.HtmlResources
					+ "<body> <iframe width=\"100%\" height=\"100%\" src=\"" + WebUtility.HtmlEncode(site) + "\" </body></html>" };
		}
		else
		{
			// Any other site is loaded directly by its URL.
			webView.Source = new UrlWebViewSource { Url = site };
		}




				var tablelayout = new StackLayout{
					Orientation = StackOrientation.Vertical,
					VerticalOptions = LayoutOptions.FillAndExpand
				};
				tablelayout.Children.Add(webView);

				var containerlayout = new StackLayout
				{
					Orientation = StackOrientation.Vertical,
					VerticalOptions = LayoutOptions.FillAndExpand

				};
				containerlayout.Children.Add(tablelayout);
				containerlayout.Children.Add(ad);


				this.Content = containerlayout;

		}
	}
}
