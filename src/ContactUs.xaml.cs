/*
 * Shows the Contact Us screen over a new ContactUsViewModel and passes http and mailto links from
 * its web view to the device instead of loading them in place. On each appearance it logs a screen
 * view and may run the model's load command.
 */
using JournalApp.Helpers;
using JournalApp.ViewModels;
using System;
using Xamarin.Forms;

namespace JournalApp
{
    public partial class ContactUsPage : ContentPage
    {
        public ContactUsPage()
        {
            this.InitializeComponent();

            this.BindingContext = new ContactUsViewModel();

            // For opening links in external browser
            webView1.Navigating += (s, e) =>
                {
                    if (e.Url.StartsWith("http") || e.Url.StartsWith("mailto"))
                    {
                        // Handle http and mailto links.
                        try
                        {
                            // A malformed URL throws here and the exception is swallowed. The
                            // navigation is still cancelled below, so nothing opens.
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
        ContactUsViewModel ViewModel
        {
            get { return BindingContext as ContactUsViewModel; }
        }

       

        protected override void OnAppearing()
        {
            base.OnAppearing();
            GAHelper.ScreenTrack("ContactUs View");

            // Runs the load only when the model exists, can load more, is idle and already has a
            // web view source.
            if (ViewModel == null || !ViewModel.CanLoadMore || ViewModel.IsBusy || ViewModel.ContactUsWvSource == null)
                return;
            ViewModel.LoadContactUsCommand.Execute(null);
        }
        
    }
}
