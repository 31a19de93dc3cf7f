/*
 * Fills a bindable article list from App.advrelarticlelisting when that is non-null, otherwise
 * from AdvancedReleaseOperation. The command wraps the load and is disabled while IsBusy is set,
 * so repeat triggers are ignored until loading ends.
 */
using JournalApp.Helpers;
using JournalApp.Models;
using JournalApp.Service;
using JournalApp.Views;
using System;
using System.Collections.ObjectModel;
using System.Net.Http;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace JournalApp.ViewModels
{
    public class AdvancedReleaseViewModel : BaseViewModel
    {
        public ObservableCollection<ArticleListing> AdvRelArticles { get; set; }
        Command loadAdvancedReleaseCommand;

        public AdvancedReleaseViewModel()
        {
            Title = "Advanced Release";
            AdvRelArticles = new ObservableCollection<ArticleListing>();
        }

        public Command LoadAdvancedReleaseCommand
        {
            // Created once on first access, so every ChangeCanExecute call reaches the same
            // instance callers hold.
            get { return loadAdvancedReleaseCommand ?? (loadAdvancedReleaseCommand = new Command(() => ExecuteAdvancedReleaseCommand(), () => { return !IsBusy; })); }
        }

        public async Task ExecuteAdvancedReleaseCommand()
        {
            // Guards direct calls too, since the method is public and such calls bypass
            // CanExecute.
            if (IsBusy)
                return;

            IsBusy = true;
            LoadAdvancedReleaseCommand.ChangeCanExecute();

            try
            {
                AdvRelArticles.Clear();
                ObservableCollection<ArticleListing> articles;
                if (App.advrelarticlelisting == null)
                    articles = await AdvancedReleaseOperation.GetAdvancedReleaseContentAsync();

                else
                    articles = App.advrelarticlelisting;

                foreach (var article in articles)
                {
                    // Sets the short title on the listing objects themselves, so items held in
                    // App.advrelarticlelisting change as well.
                    article.ShortArticleTitle = TextHelper.GetPartialString(article.ArticleTitle, 60, ' ');
                    AdvRelArticles.Add(article);
                }

            }
            catch
            {
                Application.Current.MainPage.DisplayAlert("Error", "Unable to load Advanced Release Content.", "OK");
            }
            // Reset after the catch, so a failed load still re-enables the command.
            IsBusy = false;
            LoadAdvancedReleaseCommand.ChangeCanExecute();

        }
    }
}
