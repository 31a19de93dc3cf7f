/*
 * A plain data holder with one settable string property and no behavior.
 */
namespace JournalApp
{
    public class AboutResult
    {
        public AboutResult()
        {
        }
        public string GetAboutResult {get; set;}
    }
}
