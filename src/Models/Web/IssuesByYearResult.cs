/*
 * Reply wrapper holding an observable collection of Issue objects.
 */
using System.Collections.ObjectModel;

namespace JournalApp.Models.Web 
{
	public class IssuesByYearResult
    {
        public IssuesByYearResult()
		{
		  
		}
      public ObservableCollection<Issue> GetIssuesByYearResult { get; set; }
   }
}
