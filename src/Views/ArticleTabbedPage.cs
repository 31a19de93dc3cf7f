/*
 * Builds the four tabs for App.articleselected: an abstract page, then three ArticlePage instances
 * with indexes 0, 1 and 2. The selection must be set before construction, as the single-issue list
 * does on tap.
 */
using Xamarin.Forms;


namespace JournalApp.Views
{
	public class ArticleTabbedPage : XLabs.Forms.Controls.ExtendedTabbedPage
	{

		public ArticleTabbedPage ()	 
		{



			TintColor = Color.FromHex ("#660099");
			BarTintColor = Color.FromHex ("#660099"); 
			Children.Add (new AbstractPage (App.articleselected) { Title = "Abstract", Icon = "Abstract.png" });
				Children.Add (new ArticlePage(App.articleselected,0) {Title = "Article", Icon = "Article.png"});
				Children.Add (new ArticlePage(App.articleselected,1)  {Title = "Figures", Icon = "Figures.png"});
			Children.Add (new ArticlePage(App.articleselected,2) {Title = "References", Icon = "References.png"});

			Title = string.Empty;
		}

	}

 }
