/*
 * Loads the journal's current issue and the list of issues for one year. ExecuteIssuesCommand
 * fetches the current issue first. On the first run only, it derives App.currentissueyear from the
 * second word of that issue's name, falling back to the current UTC year. It then fetches that
 * year's issues and shows them in reverse order. Because App.currentissueyear is static and kept
 * once set, later runs list the same year.
 */
namespace JournalApp.ViewModels
{
    using Helpers;
    using Plugin.Settings;
    using Service;
    using System;
    using System.Collections.ObjectModel;
    using System.Linq;
    using Xamarin.Forms;
    using System.Threading.Tasks;
    
    /// <summary>
    /// View Model For Issues
    /// </summary>
    public class IssuesViewModel : BaseViewModel
    {
        /// <summary>
        /// Created lazily by LoadIssuesCommand and reused, so ChangeCanExecute reaches the bound
        /// instance.
        /// </summary>
        Command loadIssuesCommand;
        public ObservableCollection<Issue> IssueList { get; set; }        
        public ObservableCollection<Issue> CurrentIssue { get; set; }

        public bool CurrentYear { get; set; }
        public string Year { get; set; }
            
        public IssuesViewModel()
        {
            Title = "Issues";
            IssueList = new ObservableCollection<Issue>();
            CurrentIssue = new ObservableCollection<Issue>();
            CurrentYear = false;
            Year = string.Empty;
        }

        /// <summary>
        /// Command to get Issues
        /// </summary>
        public Command LoadIssuesCommand
        {
            // Disabled while IsBusy is set, once ChangeCanExecute is raised.
            get { return loadIssuesCommand ?? (loadIssuesCommand = new Command(() => ExecuteIssuesCommand(), () =>
            { return !IsBusy; })); }
        }

        /// <summary>
        /// Executes the issues command asynchronous.
        /// </summary>
        /// <returns>The issues command asynchronous.</returns>
        public async Task ExecuteIssuesCommand()
        {
            if (IsBusy) return;

            IsBusy = true;
            LoadIssuesCommand.ChangeCanExecute();

            try
            {
                // Emptying both lists first means a failed load leaves the view empty rather than
                // showing stale issues.
                CurrentIssue.Clear();
                IssueList.Clear();

                Issue current_issue = await IssuesOperation.GetCurrentIssueAsync();

                //if current issue year is null - get it from the current issue name
                if(App.currentissueyear == null)
                {
                    // For "March 2021", the second word "2021" parses and becomes the year; for
                    // "Spring Special" parsing fails and the UTC year is used. A one-word name
                    // makes the index throw, which ends in the error alert.
                    string[] issuenamearray = current_issue.IssueName.Split(' ');
                    string currentissueyear = issuenamearray[1];

                    int parsedvalue = 0;

                    if (Int32.TryParse(currentissueyear, out parsedvalue))
                    {
                        App.currentissueyear = currentissueyear;
                    }

                    else
                    {
                        App.currentissueyear = DateTime.UtcNow.Year.ToString();
                    }
                }


                // New collection instances replace the cleared ones, so OnPropertyChanged is
                // needed for the binding to pick them up.
                CurrentIssue = new ObservableCollection<Issue> { current_issue };
                OnPropertyChanged("CurrentIssue");

                CurrentYear = true;
                OnPropertyChanged("CurrentYear");

                Year = App.currentissueyear + " ISSUES";
                OnPropertyChanged("Year");

                // Whatever order the service returns is inverted, so [Jan, Feb, Mar] is shown as
                // [Mar, Feb, Jan].
                IssueList = await IssuesOperation.GetIssuesByYearAsync(App.currentissueyear);
                IssueList = new ObservableCollection<Issue>(IssueList.Reverse());

                OnPropertyChanged("IssueList");
            }

            catch
            {
                Application.Current.MainPage.DisplayAlert("Error", "Unable to load Issues Content.", "OK");
            }
            // Runs after both success and a caught error, so the command is re-enabled either way.
            IsBusy = false;
            LoadIssuesCommand.ChangeCanExecute();
        }
    }


}
