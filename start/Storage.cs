using System;
using System.IO;
using JournalApp.Helpers;
using Xamarin.Forms;

namespace JournalApp.Start
{
    /// <summary>
    /// The app's file storage on this platform: files live in the app's documents folder, and a PDF
    /// is handed to the device's viewer by its file URI.
    /// </summary>
    public class Storage : IStorage
    {
        public string GetLocalDocumentPath(string fileName)
        {
            var documents = Path.Combine(PhoneHead.DataFolder, "Documents");
            Directory.CreateDirectory(documents);
            return Path.Combine(documents, fileName);
        }

        public bool DoesFileExist(string filePath)
        {
            return File.Exists(filePath);
        }

        public void SaveFiletoPath(Stream file, string filePath)
        {
            using (var output = File.Create(filePath))
                file.CopyTo(output);
        }

        public void OpenPdf(string filePath)
        {
            Device.OpenUri(new Uri(filePath));
        }
    }
}
