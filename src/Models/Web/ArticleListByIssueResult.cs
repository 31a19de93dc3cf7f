/*
 * Reply wrapper holding an issue's article listings as an observable collection.
 */
using System.Collections.ObjectModel;


namespace JournalApp.Models.Web { 
	public class ArticleListByIssueResult
   {
       public ArticleListByIssueResult() { }

       public ObservableCollection<ArticleListing> GetArticleListByIssueResult { get; set; }
       
   }
}
