/*
 * Declares document path lookup, existence checks, saving streams to paths and opening PDFs.
 */
using System.IO;

namespace JournalApp.Helpers
{
    public interface IStorage
    {
        string GetLocalDocumentPath(string fileName);
        bool DoesFileExist(string filePath);
        void SaveFiletoPath(Stream file, string filePath);
        void OpenPdf(string filePath);
    }
}
