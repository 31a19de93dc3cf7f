namespace JournalApp.ViewModels
{
    using Helpers;
    using Plugin.Settings;
    using Service;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;    
    using Xamarin.Forms;
    using System.Threading.Tasks;

    /// <summary>
    /// View Model for Online Only
    /// </summary>
    public class OnlineOnlyViewModel : BaseViewModel
    {
        Command loadOloCommand;
        public ObservableCollection<ArticleListing> OloArticles { get; set; }
        public string Year { get; set; }

        public OnlineOnlyViewModel()
        {
            Title = "Online Only";
            OloArticles = new ObservableCollection<ArticleListing>();
            Year = string.Empty;
        }

        /// <summary>
        /// Command to get Online Only articles
        /// </summary>
        public Command LoadOloCommand
        {
            get { return loadOloCommand ?? (loadOloCommand = new Command(() => ExecuteOloCommand(), () =>
            { return !IsBusy; })); }
        }

        /// <summary>
        /// Executes the OLO command asynchronous.
        /// </summary>
        /// <returns>The OLO command asynchronous.</returns>
        public async Task ExecuteOloCommand()
        {
            if (IsBusy) return;

            IsBusy = true;

            LoadOloCommand.ChangeCanExecute();

            try
            {
                // The current issue year is copied only when no olo year is set; with no current
                // issue year either, the current UTC year is taken. A year once set is kept.
                if(App.oloyear == null && App.currentissueyear != null)
                {
                    App.oloyear = App.currentissueyear;
                }

                else if (App.oloyear == null)
                {
                    App.oloyear = DateTime.UtcNow.Year.ToString();
                }

                string year = App.oloyear;

                List<YearOLOArticleList> listfromrepo = await OnlineOnlyOperation.GetOLOContentAsync(year);

                // Cleared only after the fetch succeeds, so a failed fetch keeps the previous
                // articles.
                OloArticles.Clear();

                foreach (var y in listfromrepo)
                {
                    foreach (var a in y.ListArticleListing)
                    {
                        a.ShortArticleTitle = TextHelper.GetPartialString(a.ArticleTitle, 60, ' ');
                        OloArticles.Add(a);

                        // Year ends up as the year of the last article added, and is then
                        // overridden below when oloyear is non-empty.
                        Year = y.Year;
                    }
                }

                // oloyear is always set above, so this overrides the per-group year whenever it is
                // non-empty.
                if (!string.IsNullOrEmpty(App.oloyear))
                {
                    Year = App.oloyear;
                }

                OnPropertyChanged("Year");

            }

            catch
            {
                Application.Current.MainPage.DisplayAlert("Error", "Unable to load Online Only Content.", "OK");
            }
            IsBusy = false;
            LoadOloCommand.ChangeCanExecute();
        }
    }
}
