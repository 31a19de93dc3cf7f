/*
 * Reply wrapper holding search result listings as an observable collection.
 */
using System.Collections.ObjectModel;


namespace JournalApp.Models.Web
{
	public class SearchResultsResult
   {
       public SearchResultsResult() { }

       public ObservableCollection<ArticleListing> GetSearchResultsResult { get; set; }
   }
}
