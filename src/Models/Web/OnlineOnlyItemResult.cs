/*
 * Reply wrapper holding per-year YearOLOArticleList groups of article listings.
 */
using System.Collections.Generic;

namespace JournalApp.Models.Web
{
    public class OnlineOnlyItemResult
    {
        public OnlineOnlyItemResult() { }
        public List<YearOLOArticleList> GetOnlineOnlyItemsResult { get; set; }
    }
}
