/*
 * Wrapper classes for service replies, each with one property. AppSettingsOperation deserializes a
 * reply into AppSettingsResult with Json.NET, which matches JSON keys to property names, and then
 * reads GetAppSettingsResult.
 */
namespace JournalApp
{
   public class AppSettingsResult
   {
        public AppSettingsResult()
		{
		}

        public JournalSettings GetAppSettingsResult { get; set; }
   }

   public class RecordPdfLoad
   {
        public RecordPdfLoad()
		{
		}

       public string RecordPdfLoadResult { get; set; }
   }

   public class ArticleWebViewResourcesResult
   {
       public ArticleWebViewResourcesResult() { }
       public ArticleWebViewResource GetArticleWebViewResourcesResult { get; set; }
   }

   public class ArticlebySubIdResult
   {
       public ArticlebySubIdResult() { }
       public ArticleContent GetArticlebySubIdResult { get; set; }

   }
   
   public class ArticleFreeResult
   {
       public ArticleFreeResult() { }
       /// <summary>
       /// Json.NET leaves this false when the key is missing from the reply.
       /// </summary>
       public bool IsArticleFreeResult { get; set; }

   }

   
   
   
   public class AdsResult
   {
       
       public AdsResult() { }
       public string GetAdSlotResult { get; set; }

   }

   
   public class HasAccessBySubId
    {
       public HasAccessBySubId() { }
       public string HasAccessBySubIdResult { get; set; }

    }

   public class ArticleAbstractResult
   {
       public ArticleAbstractResult() { }
       public string GetArticleAbstractResult { get; set; }

   }
}
