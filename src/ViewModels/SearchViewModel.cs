using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Collections.ObjectModel;
using Xamarin.Forms;
using JournalApp.Service;

namespace JournalApp.ViewModels
{
	public class SearchViewModel : BaseViewModel
	{
		#region Fields

		// A Cancellation Token source is a simple message that is associated with cancelable operations.
		// It keeps track of whether it has been canceled or not.
		// Any Async task associated with this source will be notified of the cancellation and act accordingly when the source is cancelled.
		// We can cancel the previous source if the app has already been requested to do another search.
		CancellationTokenSource lastCancelSource;

		#endregion

		#region Constructor
		public SearchViewModel()
		{
			//Set the view title
			Title = "Search";

			SearchArticles = new ObservableCollection<ArticleListing>();

			SearchText = string.Empty;
		}
		#endregion

		#region Properties

		public ObservableCollection<ArticleListing> SearchArticles { get; set; }

		public string SearchText { get; set; }

		#endregion

		#region Commands

		#region LoadSearchCommand 
		Command loadSearchCommand;

		public Command LoadSearchCommand {
			get {
				return loadSearchCommand ?? (loadSearchCommand = new Command(() => ExecuteSearchCommand(), () => {
					return !IsBusy;
				}));
			}
		}

		#endregion 

		#endregion

		#region Search Event handler 
		public event EventHandler<Newtonsoft.Json.Serialization.ErrorEventArgs> Error;
		public event EventHandler<SearchCompletedEventArgs> SearchCompleted;
		#endregion

		#region Methods

		/// <summary>
		/// Search only starts the request, so IsBusy clears while results are still pending, and
		/// overlapping searches are handled by cancellation instead.
		/// </summary>
		public async Task ExecuteSearchCommand()
		{
			if (IsBusy)
				return;

			IsBusy = true;
			LoadSearchCommand.ChangeCanExecute();

	

			try
			{
				//Clear the list
				SearchArticles.Clear();

				//If search text is empty then dont search
				if (!string.IsNullOrEmpty (SearchText)) {
					//Execute a search
					Search ();
				}

			}
			catch
			{
				Application.Current.MainPage.DisplayAlert("Error", "Unable to load Search Results.", "OK");
			}
			IsBusy = false;
			LoadSearchCommand.ChangeCanExecute ();
		}
		/// <summary>
		/// Must be called on the UI thread, because the continuation's scheduler is taken from the
		/// caller's context.
		/// </summary>
		public void Search()
		{
			// Cancel a previous pending search (only if task is not complete).
			if (lastCancelSource != null) {
				// Cancelling a source whose search already finished has no effect.
				lastCancelSource.Cancel ();
			}

			// Create a new source and token.
			lastCancelSource = new CancellationTokenSource ();
			// The token also goes to the continuation, so once a newer search cancels it,
			// OnSearchCompleted never runs for the old one and stale results cannot replace newer
			// ones.
			var ct = lastCancelSource.Token;
			var searchText = SearchText;
			// taskscheduler fromcurrentsynchronizationcontext allows the continuations to run on the main UI so you can update UI elements from that task.
			SearchOperation.GetSearchResultsContentAsync(searchText, ct).
				ContinueWith(t => OnSearchCompleted(searchText, t),
					ct,
					TaskContinuationOptions.None,
					TaskScheduler.FromCurrentSynchronizationContext());
		}

		/// <summary>
		/// searchText is the text that was searched, taken when the search started.
		/// </summary>
		private void OnSearchCompleted(string searchText, Task<ObservableCollection<ArticleListing>> searchTask)
		{
			if (searchTask.IsFaulted)
			{
				if (Error != null)
				{
					Application.Current.MainPage.DisplayAlert("Error", "Unable to load Search Results.", "OK");
				}
			}
			else
			{
				var searchresults = new ObservableCollection<ArticleListing>(searchTask.Result);
				SetSearchResults(searchresults);
				if (SearchCompleted != null)
					SearchCompleted(this, new SearchCompletedEventArgs() { SearchText = searchText });
			}
		}

		/// <summary>
		/// Refills the same bound collection rather than replacing it.
		/// </summary>
		private void SetSearchResults(ObservableCollection<ArticleListing> searchresults)
		{
			// We only need two lines of text, so each title is shortened to its first sixty characters.
			SearchArticles.Clear();

			foreach (var item in searchresults)
			{

				item.ShortArticleTitle = JournalApp.Helpers.TextHelper.GetPartialString(item.ArticleTitle,60,' ');

				SearchArticles.Add(item);

			}

			OnPropertyChanged("SearchArticles");

		}

		#endregion

	}//end SearchViewModel


	public class SearchCompletedEventArgs : EventArgs
	{
		public string SearchText { get; set; }
	}

}//end namespace
