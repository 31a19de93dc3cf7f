/*
 * Article summary fields kept on top of SitecoreItem. FavoritesRepository saves these objects to
 * SQLite, keyed by the ItemId they inherit.
 */
using SQLite;

namespace JournalApp
{
		/// <summary>
		/// Overrides the base class's "item" table name, so saved listings go to a table named
		/// "article".
		/// </summary>
		[Table("article")]
		public class ArticleListing :  SitecoreItem
    {
      
      public ArticleListing()
       {
		  }
      
         public string ArticleTitle { get; set; }
         public string ShortArticleTitle { get; set; }
         public string AuthorString { get; set; }
         public string FormattedPostedDate { get; set; }
         public string DOI { get; set; }
         public string Citation { get; set; }
         public string KickerName { get; set; }
         public string ArticleUrl { get; set; }
      }
}
