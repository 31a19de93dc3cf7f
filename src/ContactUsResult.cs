/*
 * Holds the single string value of a contact-us reply.
 */
namespace JournalApp
{
	public class ContactUsResult
   {
       public ContactUsResult() { }

       public string GetContactUsResult { get; set; }
   }
}
