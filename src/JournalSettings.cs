/*
 * Settings from the service. AppSettingsOperation copies each field into static App members.
 */
namespace JournalApp 
{
	public class JournalSettings 
    {
        public JournalSettings()
		{
		}
      public string cutOffYears { get; set; }
      public string dfpAdSlot { get; set; }
      public bool hasOLO { get; set; }
      public bool hasOAR { get; set; }
      public ArticleWebViewResource articleWebViewResource { get; set; }
   }
}
