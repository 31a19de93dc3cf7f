/*
 * Reply wrapper whose single property holds an observable collection of article listings.
 */
using System.Collections.ObjectModel;


namespace JournalApp.Models.Web
{
    public class AdvancedReleaseItemResult
    {
       public AdvancedReleaseItemResult() { }
       public ObservableCollection<ArticleListing> GetAdvancedReleaseItemsResult { get; set; }
    }
}
