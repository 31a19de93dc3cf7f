/*
 * Shows the About screen over a new AboutViewModel, sends http and mailto links from its web view
 * to the device instead of loading them in place, and on each appearance logs a screen view and
 * may run the model's load command.
 */
using JournalApp.Helpers;
using JournalApp.ViewModels;
using System;
using Xamarin.Forms;

namespace JournalApp
{

    public partial class AboutPage : ContentPage
    {
        public AboutPage()
        {
            InitializeComponent();

            this.BindingContext = new AboutViewModel();

            // For opening links in external browser
            webView1.Navigating += (s, e) =>
                {
                    // Because this is a prefix match, https links also qualify; any other URL
                    // keeps loading inside the web view.
                    if (e.Url.StartsWith("http") || e.Url.StartsWith("mailto"))
                    {
                        // Handle http and mailto links.
                        try
                        {
                            var uri = new Uri(e.Url);
                            Device.OpenUri(uri);
                        }
                        catch (Exception)
                        {
                            // ignored
                        }

                        // Cancel the WebView navigation, it gets loaded by the browser.
                        e.Cancel = true;
                    }
                };


        }
        AboutViewModel ViewModel
        {
            get { return BindingContext as AboutViewModel; }
        }

        protected async override void OnAppearing()
        {
            base.OnAppearing();

            GAHelper.ScreenTrack("About View");

            // Loading runs only when the model exists, can load more, is idle and already has a
            // web view source.
            if (ViewModel == null || !ViewModel.CanLoadMore || ViewModel.IsBusy || ViewModel.AboutWvSource == null)
                return;

            ViewModel.LoadAboutCommand.Execute(null);
        }
    }
}
