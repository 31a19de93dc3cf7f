/*
 * Shows the issues screen over a new IssuesViewModel, with two lists whose tapped issue opens a
 * SingleIssuePage, a label that toggles a grid, and a Years toolbar menu. The menu offers years
 * counted back from the current UTC year by App.cutOffYears. Picking one stores it in
 * App.issuesyear, hides the master menu and, for a year before App.currentissueyear, opens
 * PastIssuePage. Appearing logs a screen view and may run the model's load command.
 */
using JournalApp.Helpers;
using JournalApp.ViewModels;
using System;
using Xamarin.Forms;

namespace JournalApp
{
    public partial class IssuesPage : ContentPage
    {
        public IssuesPage()
        {
            InitializeComponent();

            BindingContext = new IssuesViewModel();

            listView2.SeparatorVisibility = SeparatorVisibility.Default;
            listView2.SeparatorColor = Color.FromHex("#ababab");

            // Setting the height to one row height keeps listView1 to a single visible row.
            listView1.HeightRequest = listView1.RowHeight;

            var expandCollapseTap = new TapGestureRecognizer();
            expandCollapseTap.NumberOfTapsRequired = 1;
            expandCollapseTap.Tapped += (s, e) => ExpandLabelClicked();
            lblCurrent.GestureRecognizers.Add(expandCollapseTap);

            
            // Convert.ToInt32 turns a null setting into 0, which leaves only the current year in
            // the menu, and it throws on non-numeric text.
            var cutOffYears = Convert.ToInt32(App.cutOffYears);

            // Reference past issues
            var currentDate = DateTime.UtcNow;
            var previousCutOff = currentDate.AddYears(-cutOffYears);
            var currentYear = currentDate.Year;
            var previousYear = previousCutOff.Year;


            // Holds cutOffYears + 1 entries, newest first. With current year Y and a setting of 3,
            // the entries are Y, Y-1, Y-2, Y-3.
            string[] Buttons = new string[cutOffYears + 1];
            for (int index = 0; index <= cutOffYears; index++)
            {
                Buttons[index] = (currentYear - index).ToString();
            }

            this.ToolbarItems.Add(new ToolbarItem("Years", null, async () =>
            {
                var choice = await DisplayActionSheet(null, "CANCEL", null, Buttons);
                // A choice that is not cancel is one of the year strings, so it can be converted
                // back to an int below. A sheet dismissed without a choice returns null.
                if (choice == null || choice.ToLower() == "cancel")
                {
                    return;
                }
                else
                {
                    App.issuesyear = choice;
                    App.MasterDetail.IsPresented = false;
                    // A choice of the current year or a later one stays on this page; an earlier
                    // year pushes the past-issue view.
                    if (Convert.ToInt32(App.issuesyear) >= Convert.ToInt32(App.currentissueyear)) { } // current year, do nothing
                    else Navigation.PushAsync(new PastIssuePage());
                }
            }));

            listView2.ItemTapped += PushToSingleIssueView;
            listView1.ItemTapped += PushToSingleIssueView1;

        }
        IssuesViewModel ViewModel
        {
            get { return BindingContext as IssuesViewModel; }
        }


       

        public void PushToSingleIssueView(object sender, ItemTappedEventArgs args)
        {
            if (listView2.SelectedItem == null) return; //ignore tap on hooter

            var issue = listView2.SelectedItem as Issue;
            Navigation.PushAsync(new SingleIssuePage(issue));

            // Clearing the selection removes the row highlight, and the null check above then
            // ignores any tap that leaves nothing selected.
            listView2.SelectedItem = null;  // unselect row


        }
        public void PushToSingleIssueView1(object sender, ItemTappedEventArgs args)
        {
            if (listView1.SelectedItem == null) return; //ignore tap on hooter

            var issue = listView1.SelectedItem as Issue;
            Navigation.PushAsync(new SingleIssuePage(issue));

            listView1.SelectedItem = null;  // unselect row

        }

        void ExpandLabelClicked()
        {
            gridCurrent.IsVisible = !gridCurrent.IsVisible;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            GAHelper.ScreenTrack("Issues View");

            if (ViewModel == null || !ViewModel.CanLoadMore || ViewModel.IsBusy || ViewModel.CurrentIssue == null)
                return;
            ViewModel.LoadIssuesCommand.Execute(null);
        }
    }
}
