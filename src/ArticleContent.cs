/*
 * Article body data on top of SitecoreItem: full text, PDF URL and HTML resources.
 */
namespace JournalApp 
{
	public class ArticleContent : SitecoreItem
    {
        public ArticleContent()
		{
		}

        public string FullText { get; set; }
        public string PdfUrl { get; set; }
        public string HtmlResources { get; set; }

    }
}
