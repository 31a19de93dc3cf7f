/*
 * Shows one article tab: the constructor stores the listing in App.articleselected, binds a new
 * ArticleViewModel and keeps the tab index, which OnAppearing copies to App.ArticleTabbedPageIndex
 * before it runs LoadArticleCommand. Toolbar items add the article to Favorites or share its link.
 * Navigation in the two web views is intercepted, so links open outside the app, or in a
 * WebsiteView page for image links in webView1. ViewPDFClicked checks storage permission,
 * downloads the PDF into local storage unless it is already there, then opens it. It uses
 * updateIsBusy around that work, which toggles the busy flag, so each start needs a matching end.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Plugin.Permissions.Abstractions;
using Plugin.Permissions;

using JournalApp.ViewModels;
using JournalApp.Service;
using Xamarin.Forms;
using XLabs.Forms.Controls;

using JournalApp.Helpers;
using JournalApp.Models;
using JournalApp.Views;

namespace JournalApp
{
    public partial class ArticlePage : ContentPage
    {

        /// <summary>
        /// ArticleTabbedPage passes ftfr as 0, 1 and 2 for its Article, Figures and References
        /// tabs, each with the same listing.
        /// </summary>
        public ArticlePage(ArticleListing item, int ftfr)
        {
            InitializeComponent();
            // The shared selection is what OnAppearing tracks and what both toolbar actions fall
            // back to when item is null.
            App.articleselected = item;

            BackgroundColor = Color.White;

            // Each tab gets its own view model; the ViewModel property casts BindingContext back
            // to it.
            BindingContext = new ArticleViewModel();

            fulltextfiguresreferences = ftfr;
          
            var expandLabelTapped = new TapGestureRecognizer
            {
                NumberOfTapsRequired = 1
            };

            expandLabelTapped.Tapped += (s, e) =>
            {
                ExpandLabelClicked();
            };

            // A single tap on lblExpand runs ExpandLabelClicked, which flips
            // App.ArticleInfoVisible.
            lblExpand.GestureRecognizers.Add(expandLabelTapped);

            artStackLayout.SizeChanged += ArticleStackLayout_SizeChanged;

            this.ToolbarItems.Add(new ToolbarItem("Favorites", "Favorites.png", async () =>
            {
                try
                {
                    string message = "";

                    // The result is the chosen button's text; only "Yes", compared in lower case,
                    // goes on to add the favorite.
                    var activity = await DisplayActionSheet("Would you like to add this article to your Favorites?", null, "Cancel", "Yes", "No");

                    if (activity.ToLower() == "yes")
                    {
                        IsBusy = true;


                        // The passed item wins over the shared selection. If both are null,
                        // nothing is added and no alert is shown.
                        if (item != null)
                        {
                            await App.FavRepo.AddNewFavoriteAsync(item);
                        }
                        else if (App.articleselected != null)
                        {
                            await App.FavRepo.AddNewFavoriteAsync(App.articleselected);
                        }


                        // The alert text is whatever status the repository left after the add.
                        message = App.FavRepo.StatusMessage;

                        IsBusy = false;


                        if (item != null || App.articleselected != null)
                        {
                           await DisplayAlert("Alert", message, "Ok");  
                        }
                    } 

                }

                catch (Exception ex)
                {
                   
                }
               
            })
            );

            this.ToolbarItems.Add(new ToolbarItem("Share", "Share.png", async () =>
            {
                
                try { 
                    IsBusy = true;

                    if (item != null)
                    {
                        // The subject is a fixed prefix plus the upper-cased journal abbreviation,
                        // followed by the article title and URL.
                        DependencyService.Get<IShare>().ShareLink("Article you may be interested in from " + Settings.JournalAbbv.ToUpper(), item.ArticleTitle, item.ArticleUrl);
                    }
                    else if (App.articleselected != null)
                    {
                        DependencyService.Get<IShare>().ShareLink("Article you may be interested in from " + Settings.JournalAbbv.ToUpper(), App.articleselected.ArticleTitle, App.articleselected.ArticleUrl);
                    }

                   
                    IsBusy = false;

                }

                catch (Exception ex)
                {

                }
            })
            );





            webView0.Navigating += (s, e) =>
            {
                // "http" also matches "https". Such links and mailto links go to the device's
                // handler; any other scheme keeps loading inside webView0.
                if (e.Url.StartsWith("http") || e.Url.StartsWith("mailto"))
                {
                    // Wrap the possible error in a try/catch just in case 
                    // the URI is malformed
                    try
                    {
                        var uri = new Uri(e.Url);
                        Device.OpenUri(uri);
                    }
                    catch (Exception)
                    {
                        // NameResolutionFailure
                    }
                    // This is set even when building the Uri failed, so the web view never follows
                    // these links itself.
                    e.Cancel = true; // Cancel the current browser event
                }
            };

            webView1.Navigating += async (s, e) =>
            {

                var subStrings = new List<string> { ".jpg", ".jpeg", ".gif", ".tif", ".png", ".ashx" };
                if (subStrings.Any(f => e.Url.Contains(f)))
                {
                    // The WebView itself never follows the link, even when opening the viewer
                    // fails. Set before the await, while the event is still being raised.
                    e.Cancel = true; // Cancel the current browser event
                    try
                    {
                        // Wrap the possible error in a try/catch just in case 
                        // the URI is malformed

                        var url = e.Url;

                        var file = url.Split('/').Last();

                        await Navigation.PushAsync(new WebsiteView(url, file));
                    }
                    catch (Exception)
                    {
                        // NameResolutionFailure
                    }
                }
                else if (e.Url.StartsWith("http") || e.Url.StartsWith("mailto"))
                {
                    // Wrap the possible error in a try/catch just in case 
                    // the URI is malformed
                    try
                    {
                        var uri = new Uri(e.Url);
                        Device.OpenUri(uri);
                    }
                    catch (Exception)
                    {
                        // NameResolutionFailure
                    }
                    e.Cancel = true; // Cancel the current browser event
                }

            };

        }

        ArticleViewModel ViewModel
        {
            get { return BindingContext as ArticleViewModel; }
        }

        /// <summary>
        /// The tab index given to the constructor, also sent as the label of the tracking event.
        /// </summary>
        public int fulltextfiguresreferences { get; set; }

        private void ArticleStackLayout_SizeChanged(object sender, EventArgs args)
        {

        }

        private void SubmitButtonClicked(object sender, EventArgs args)
        {
            // An empty string, or a null Text as on an untouched Entry, is rejected.
            if (string.IsNullOrEmpty(txtSubNum.Text))
            {
                DisplayAlert("Error", "Please Enter Subscription Number", "Ok");
                return;
            }
            else
            {
                // The number is saved to Settings before the load runs, and the field is cleared
                // only after the command has been executed.
                Helpers.Settings.SubId = txtSubNum.Text;
                ViewModel.LoadArticleCommand.Execute(null);
                txtSubNum.Text = string.Empty;
            }
        }

        private async void ViewPDFClicked(object sender, EventArgs args)
        {
          

            // A page that is already busy, or has no current article, ignores the tap. The PDF URL
            // is read from App.currentarticle, not from the listing the page was built with.
            if (ViewModel.IsBusy)
                return;

            if (App.currentarticle == null)
                return;

            if (String.IsNullOrEmpty(App.currentarticle.PdfUrl))
            {

                await DisplayAlert("Alert", "No PDF Available for this Article!", "Ok");
                return;
            }

            // The guard above ensured the page was not busy, so this call sets busy. Every exit
            // below calls updateIsBusy once more to clear it.
            updateIsBusy();

            PermissionStatus status = PermissionStatus.Unknown;

            try
            {
                status = await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Storage);
                if (status != PermissionStatus.Granted)
                {
                    // The explanation is shown only when access is missing, but the request below
                    // runs in both cases.
                    await this.DisplayAlert("Need Access To File Storage", "To view the article PDF device storage permissions are required.", "OK");
                }

                // If the result lacks the Storage key, status keeps the value from the check
                // above.
                var results = await CrossPermissions.Current.RequestPermissionsAsync(Permission.Storage);

                //Best practice to always check that the key exists
                if (results.ContainsKey(Permission.Storage))
                    status = results[Permission.Storage];

                if (status != PermissionStatus.Granted)
                {
                    updateIsBusy();
                    await DisplayAlert("Storage Permission Denied", "Can not load PDF.", "Ok");
                    return;
                }
            }
            catch (Exception ex)
            {
                updateIsBusy();
                await DisplayAlert("Alert", "Error Requesting PDF. Please try again later.", "Ok");
                return;
            }

            try
            {
                // For a URL ending in "/files/12345.ashx" the local name is "12345.pdf", so a
                // later tap finds the cached file by the same path.
                var fileName = App.currentarticle.PdfUrl.Split('/').Last().Replace(".ashx", ".pdf");
                var pdfFilename = DependencyService.Get<IStorage>().GetLocalDocumentPath(fileName);

                bool pdfFound = DependencyService.Get<IStorage>().DoesFileExist(pdfFilename);

                // Links containing "ixrodexcdn" go through the CDN download, which also records
                // the load; other links use the plain download and record nothing.
                if (!pdfFound && !App.currentarticle.PdfUrl.Contains("ixrodexcdn"))
                {

                    // Errors in this download are not caught here; the outer catch clears busy and
                    // shows the download error.
                    var stream = await DownloadPdfOperation.GetArticlePdf(App.currentarticle.PdfUrl);
                    DependencyService.Get<IStorage>().SaveFiletoPath(stream, pdfFilename);


                }
                else if (!pdfFound)
                {
                    try
                    {
                        var stream = await DownloadPdfOperation.GetCdnArticlePdf(App.currentarticle.PdfUrl);
                        DependencyService.Get<IStorage>().SaveFiletoPath(stream, pdfFilename);

                        // Recording happens only after a successful save. A failure here also
                        // produces the download error alert, and the saved file is not opened.
                        await ArticleContentOperation.RecordPdfLoadAsync(App.currentarticle.ItemId);


                    }
                    catch (Exception ex)
                    {

                        updateIsBusy();
                        await DisplayAlert("Alert", "Error Downloading PDF. Please try again later.", "Ok");
                        return;

                    }

                }
                else
                {
                    try
                    {

                        // A failure to record is swallowed, so a cached PDF still opens.
                        await ArticleContentOperation.RecordPdfLoadAsync(App.currentarticle.ItemId);

                    }
                    catch (Exception ex)
                    {

                    }

                }

                // Every path that did not return above reaches this, whether the file was cached
                // or just downloaded.
                DependencyService.Get<IStorage>().OpenPdf(pdfFilename);
                updateIsBusy();
            }

            catch (Exception)
            {
                updateIsBusy();
                await DisplayAlert("Alert", "Error Downloading PDF. Please try again later.", "Ok");
            }



        }





        private void ExpandLabelClicked()
        {


            if (App.ArticleInfoVisible)
            {

                App.ArticleInfoVisible = false;

            }
            else
            {

                App.ArticleInfoVisible = true;

            }

            // The command runs after the shared flag has been flipped, on this tab's view model.
            ViewModel.HideArticleInfoCommand.Execute(null);


        }

        protected override void OnAppearing()
        {
            

            base.OnAppearing();

            // The event is sent on every appearance, even when the load below is skipped.
            GAHelper.EventTrack("Article View", "Article View", App.articleselected.ArticleUrl, fulltextfiguresreferences.ToString());

            // The load runs only when the view model can load more, is not busy and has a
            // WvSource, and then only if the title is still empty or its ArticleInfoVisible
            // differs from the app-wide flag. For example, after expand is toggled on another tab,
            // this tab reloads when it appears.
            if (ViewModel == null || !ViewModel.CanLoadMore ||
            ViewModel.IsBusy || (ViewModel.WvSource == null || (!String.IsNullOrEmpty(ViewModel.ArticleTitle) && ViewModel.ArticleInfoVisible == App.ArticleInfoVisible)))
                return;


            // The shared index is set to this tab before the load command is executed.
            App.ArticleTabbedPageIndex = fulltextfiguresreferences;

            ViewModel.LoadArticleCommand.Execute(null);

        }



        /// <summary>
        /// This flips the flag instead of setting it, so callers must pair calls. It raises the
        /// change notification explicitly after each assignment.
        /// </summary>
        public void updateIsBusy()
        {
            if (ViewModel.IsBusy)
            {
                ViewModel.IsBusy = false;
                ViewModel.OnPropertyChanged("IsBusy");
            }
            else
            {
                ViewModel.IsBusy = true;
                ViewModel.OnPropertyChanged("IsBusy");
            }

        }


    }
}
