/*
 * Reply wrapper holding one Issue under GetCurrentIssueResult.
 */
namespace JournalApp.Models.Web
{
	public class CurrentIssueResult
    {
        public CurrentIssueResult() { }

        public Issue GetCurrentIssueResult { get; set; }
   }

}
