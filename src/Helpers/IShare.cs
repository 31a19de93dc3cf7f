/*
 * Declares sharing of a status text or a titled link.
 */
namespace JournalApp.Helpers
{
    public interface IShare
    {
        void ShareStatus(string status);
        void ShareLink(string title, string status, string link);
    }
}
