/*
 * Lists the articles of one issue. The constructor stores the issue in App.issueselected, and
 * OnAppearing runs LoadSingleIssueCommand unless the view model is busy, can't load more or has no
 * current issue. A tap stores the article in App.articleselected and opens ArticleTabbedPage.
 */
using System;
using Xamarin.Forms;
using JournalApp.ViewModels;
using JournalApp.Views;
using XLabs.Forms.Controls;
using JournalApp.Helpers;

namespace JournalApp
{
public partial class SingleIssuePage: ContentPage
{

	public SingleIssuePage (Issue item)
	{

				InitializeComponent ();
				App.issueselected = item;


			BindingContext = new SingleIssueViewModel ();

				listView.SeparatorVisibility = SeparatorVisibility.Default;	
				listView.SeparatorColor = Color.FromHex("#ababab");
			listView.ItemTapped += (object sender, ItemTappedEventArgs args) => {

				// Taps with no selection are ignored. Clearing the selection after the push lets
				// the same row be opened again.
				if (listView.SelectedItem == null) {
					return;
				}

				var article = listView.SelectedItem as ArticleListing;
					
					App.articleselected = article;
					Navigation.PushAsync (new ArticleTabbedPage ());
					listView.SelectedItem = null;

			};
			



	}

	SingleIssueViewModel ViewModel {
		get { return BindingContext as SingleIssueViewModel; }
	}



	protected override void OnAppearing ()
	{
		base.OnAppearing ();
		
		GAHelper.ScreenTrack ("Single Issue View");

		if (ViewModel == null || !ViewModel.CanLoadMore ||
		    ViewModel.IsBusy || ViewModel.CurrentIssue == null)
			return;

		ViewModel.LoadSingleIssueCommand.Execute(null);

	}




	}


}
