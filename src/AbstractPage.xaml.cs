using System;
using Xamarin.Forms;
using System.Xml.Serialization;
using Xamarin.Forms.Xaml;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using JournalApp.Helpers;

namespace JournalApp
{
	public partial class AbstractPage : ContentPage
	{
		/// <summary>
		/// Null whenever BindingContext is not an AbstractViewModel, which is why OnAppearing
		/// checks it before use.
		/// </summary>
		private JournalApp.ViewModels.AbstractViewModel ViewModel => BindingContext as JournalApp.ViewModels.AbstractViewModel;

		public AbstractPage (ArticleListing item)
		{
			InitializeComponent ();

            // Set before the view model is created and before OnAppearing reads it, so the shared
            // selection points at this article for the rest of the page.
            App.articleselected = item;
			BackgroundColor = Color.White;
			//Binds a view model to the entire content page, so you don't need to do it explicitly for each control. 
            BindingContext = new JournalApp.ViewModels.AbstractViewModel();

            var tapGestureRecognizer = new TapGestureRecognizer();
            tapGestureRecognizer.Tapped += (s, e) => {ExpandLabelClicked();};
            lblExpand.GestureRecognizers.Add(tapGestureRecognizer);

			ToolbarItems.Add(new ToolbarItem("Favorites", "Favorites.png", async () => { 
                string result = await DisplayActionSheet("Would you like to add this article to your Favorites?", null, "Cancel", "Yes", "No");

                // DisplayActionSheet returns null when dismissed without a choice, so null is
                // checked before ToLower.
                if (result != null && result.ToLower() == "yes")
                {
                    IsBusy = true;
    
                    // The constructor argument wins; the shared selection is only the fallback
                    // when the page was built with a null item.
                    if(item != null)
                    {
                        await App.FavRepo.AddNewFavoriteAsync(item);
                    }
                    else if( App.articleselected != null )
                    {
                        await App.FavRepo.AddNewFavoriteAsync(App.articleselected);
                    }

                    // Read after the await so the message reflects the add that just finished.
                    string message = App.FavRepo.StatusMessage;

                    IsBusy = false; 
                    // The alert is shown only when one of the two branches above actually
                    // attempted an add.
                    if(item != null || App.articleselected != null)
                    {
                        DisplayAlert("Alert", message, "Ok");
                    }
                }

			}));

            ToolbarItems.Add(new ToolbarItem("Share", "Share.png", async () =>
            {
                IsBusy = true;
                // Same fallback order as Favorites: the constructor item first, then the shared
                // selection.
                if (item != null)
                {
                    var shareService = DependencyService.Get<Helpers.IShare>(); // Gets your device's Share Interface
                    shareService.ShareLink("Article you may be interested in from " + Settings.JournalAbbv.ToUpper (), item.ArticleTitle, item.ArticleUrl);
                }
                else if (App.articleselected != null)
                {
                    var shareService = DependencyService.Get<Helpers.IShare>(); // Gets your device's Share Interface
                    shareService.ShareLink("Article you may be interested in from " + Settings.JournalAbbv.ToUpper (), App.articleselected.ArticleTitle, App.articleselected.ArticleUrl);
                }
                IsBusy = false;
            }));

            webView1.Navigating += (object s, WebNavigatingEventArgs e) =>
            {
                //checks if user has clicked on a link to load in the WebView
                if (e.Url.StartsWith("http") || e.Url.StartsWith("mailto"))
                {
                    try
                    {
                        Uri uri = new Uri(e.Url);
                        Device.OpenUri(uri);
                    }
                    //not a vlid link
                    catch (Exception)
                    {

                    }
                    // Cancelled for every http or mailto link, even when the Uri fails to parse,
                    // so such links never load inside the WebView; other schemes still navigate in
                    // place.
                    e.Cancel = true;
                }
            };

		}

        private void ExpandLabelClicked (){
            //if the article info is expanded, as defined by App.ArticleInfoVisible which is true by default, then collapse it and vice versa
			if (App.ArticleInfoVisible) {
                App.ArticleInfoVisible = false;
			} else {
                App.ArticleInfoVisible = true;
            }

            // Runs after the App flag flips, so the command sees the new visibility state.
            ViewModel.HideArticleInfoCommand.Execute(null);
        }

        protected override void OnAppearing()
		{
			base.OnAppearing();

            //set the page name to track in analytics tool
            GAHelper.EventTrack("Article View", "Article View", App.articleselected.ArticleUrl, "Abstract");

			// Loads only when the view model is idle, can load more and has a source, and skips it
			// when a title is already shown with visibility matching the App flag; so returning to
			// the page after a toggle reloads, but a plain revisit does not.
			if (ViewModel == null || !ViewModel.CanLoadMore || ViewModel.IsBusy || ViewModel.WvSource == null || (!String.IsNullOrEmpty(ViewModel.ArticleTitle) && ViewModel.ArticleInfoVisible == App.ArticleInfoVisible))
				return;
			//Asynchronous method call that fetches new article metadata and body to display based on cell selected by the user
            ViewModel.LoadAbstractCommand.Execute(null);
		}
	}
}
