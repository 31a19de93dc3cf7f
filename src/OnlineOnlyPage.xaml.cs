/*
 * Lists online-only articles from an OnlineOnlyViewModel and adds a Years toolbar item that offers
 * the current year and a number of earlier years. The chosen year is written to App.pastoloyear.
 * Years earlier than App.oloyear open a PastOnlineOnlyPage, while later years only close the
 * drawer. Tapping an article stores it in App.articleselected and pushes an ArticleTabbedPage.
 * When the page appears, the view model loads only if the list is empty, more can be loaded and it
 * is idle.
 */
using JournalApp.ViewModels;
using JournalApp.Views;
using System;
using Xamarin.Forms;
using JournalApp.Helpers;

namespace JournalApp
{
    public partial class OnlineOnlyPage : ContentPage
    {
        public OnlineOnlyPage()
        {
            InitializeComponent();

            BindingContext = new OnlineOnlyViewModel();


            listView.SeparatorVisibility = SeparatorVisibility.Default;
            listView.SeparatorColor = Color.FromHex("#ababab");

            // Loop thru past years
            int yearsBeforeCurrentYear = Convert.ToInt32(App.cutOffYears);
            // Years are taken from UTC, so near New Year the first label can differ from the local
            // year.
            DateTime currentDate = DateTime.UtcNow;
            DateTime cutOffDate = currentDate.AddYears(-yearsBeforeCurrentYear);
            int currentYear = currentDate.Year;
            int cutOffYear = cutOffDate.Year;

            // Holds the current year plus cutOffYears earlier ones, newest first: with a current
            // year Y and cutOffYears 3, the labels are Y, Y-1, Y-2 and Y-3, four entries.
            string[] Buttons = new string[yearsBeforeCurrentYear + 1];

            for (int i = 0; i <= yearsBeforeCurrentYear; i++)
            {
                Buttons[i] = (currentYear - i).ToString();
            }

            // Show previous year's issues
            ToolbarItems.Add(new ToolbarItem("Years", null, async () =>
            {
                var choice = await DisplayActionSheet(null, "CANCEL", null, Buttons);

                // The sheet returns the cancel button's own text, so this comparison must match
                // the "CANCEL" label passed above; dismissed without a choice, it returns null.
                if (choice == null || choice.ToLower() == "cancel")
                {
                    return;
                }

                // Update app messaging
                App.pastoloyear = choice;
                // The drawer is closed for every chosen year, including years that open no new
                // page.
                App.MasterDetail.IsPresented = false;


                // If selection is current year, nothing to do
                if (Convert.ToInt32(App.pastoloyear) >= Convert.ToInt32(App.oloyear))
                {
                    return;
                }
                else
                {
                    // Go to page containing previous year's issues
                    Navigation.PushAsync(new PastOnlineOnlyPage());
                }
            }));

            listView.ItemTapped += (sender, args) =>
            {
                if (listView.SelectedItem == null)
                {
                    return;
                }

                var item = listView.SelectedItem as ArticleListing;
                App.articleselected = item;
                Navigation.PushAsync(new ArticleTabbedPage());
                listView.SelectedItem = null;
            };
        }

        OnlineOnlyViewModel ViewModel { get { return BindingContext as OnlineOnlyViewModel; } }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            GAHelper.ScreenTrack("Online Only View");

            if (ViewModel == null) return;

            // Manage loading
            if (!ViewModel.CanLoadMore) return;
            if (ViewModel.IsBusy) return;

            if (ViewModel.OloArticles.Count > 0)
            {
                return;
            }

            ViewModel.LoadOloCommand.Execute(null);
        }
    }
}
