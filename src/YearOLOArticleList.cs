/*
 * Groups one year's article listings. PastOnlineOnlyViewModel flattens these groups into one list.
 */
using System.Collections.Generic;

namespace JournalApp
{
    public class YearOLOArticleList
    {
         public YearOLOArticleList()
		{
		}

         public string Year { get; set; }
         public List<ArticleListing> ListArticleListing { get; set; }

    }
}
