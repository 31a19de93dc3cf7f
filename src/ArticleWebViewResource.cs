/*
 * Holds the HTML resources and the figures, references and subscribe-help scripts that the
 * settings reply supplies for article web views.
 */
namespace JournalApp
{
	public class ArticleWebViewResource 
    {
        public ArticleWebViewResource()
		{
		}

        public string HtmlResources { get; set; }
        public string FiguresScript { get; set; }
        public string ReferencesScript { get; set; }
        public string SubscribeHelp { get; set; }
     }
}
