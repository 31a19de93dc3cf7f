/*
 * An issue with its IssueName, VolumeIssue text and cover image, on SitecoreItem.
 */
namespace JournalApp {
	public class Issue : SitecoreItem
    {
        public Issue()
		{
		  
		}
      public string IssueName { get; set; }
      public string VolumeIssue { get; set; }
      public string CoverImage { get; set; }
   }
} 
