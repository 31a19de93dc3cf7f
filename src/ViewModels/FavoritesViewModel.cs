using System;
using System.Linq;
using System.Threading.Tasks;
using System.Collections.ObjectModel;
using Xamarin.Forms;
using JournalApp.Service;

namespace JournalApp.ViewModels
{
	public class FavoritesViewModel : BaseViewModel
	{
		#region Constructor
		public FavoritesViewModel()
		{
			//Set the view title
			Title = "Favorites";

			FavoriteArticles = new ObservableCollection<ArticleListing>();

		}//end FavoritesViewModel
		#endregion

		#region Properties

		public ObservableCollection<ArticleListing> FavoriteArticles { get; set; }

		#endregion

		#region Commands

		#region LoadFavoritesCommand 
		Command loadFavoritesCommand;

		public Command LoadFavoritesCommand {
			get {
				return loadFavoritesCommand ?? (loadFavoritesCommand = new Command(() => ExecuteFavoritesCommand(), () => {
					return !IsBusy;
				}));
			}
		}

		#endregion 
		#endregion


		#region Methods

		public async Task ExecuteFavoritesCommand()
		{                     
			if (IsBusy)
				return;

			IsBusy = true;
			LoadFavoritesCommand.ChangeCanExecute();

			try
			{
				//Clear current list
				FavoriteArticles.Clear();

				//Get favorites
				ObservableCollection<ArticleListing> saved = new ObservableCollection<ArticleListing>(await App.FavRepo.GetAllFavoritesAsync());

				//build and redoobservablecollection
				ObservableCollection<ArticleListing> favorites = new ObservableCollection<ArticleListing>();

				//Get Cut off date
				foreach (var item in saved)
				{

					//Parse date from string
					string dformat = item.FormattedPostedDate.Substring(7);
					// Substring(7) drops the first seven characters of the posted-date text. A
					// shorter string or an unparsable remainder throws, which ends the whole load
					// with the alert.
					DateTime date = DateTime.Parse(dformat);

					//Remove all dates older than the cut-off years from current date
					DateTime check = DateTime.UtcNow.AddYears(-Convert.ToInt32(App.cutOffYears));

					//Dont add to observeablecollection remove item from database if beyond cutoff
					if (check.Year > date.Year)
					{
						// Only years are compared. With a cut-off of 2, anything posted in the
						// year two back is kept whatever its month, and earlier years are deleted.
						App.FavRepo.DeleteItemFromFavorites(item);
					}
					else
					{
						//add shorttitle to list item got two line text
						item.ShortArticleTitle = JournalApp.Helpers.TextHelper.GetPartialString(item.ArticleTitle, 60, ' ');

						//Add to the observeable collection
						favorites.Add(item);
					}
								
				}//end foreach

				// Assigned as a new instance, so the change notice below is what rebinds the list.
				FavoriteArticles = favorites;

				OnPropertyChanged("FavoriteArticles");
			}
			catch(Exception)
			{
				Application.Current.MainPage.DisplayAlert("Error", "Unable to load Favorites.", "OK");
			}
			IsBusy = false;
			LoadFavoritesCommand.ChangeCanExecute();

		}

		#endregion

	}//end FavoritesViewModel

}//end namespace
