using System;
using System.IO;
using System.Threading.Tasks;
using JournalApp.Helpers;
using JournalApp.Service;
using StandInDevice;
using Xamarin.Forms;

namespace JournalApp.Start
{
    /// <summary>
    /// The platform head: it points the app at its service, registers the platform's services,
    /// loads the app settings, creates the app and shows its main page on the device.
    /// </summary>
    public static class PhoneHead
    {
        public static string DataFolder => Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "JournalApp");

        public static App Start(string serviceAddress)
        {
            // A null or empty address leaves both URLs as Settings already has them.
            if (!string.IsNullOrEmpty(serviceAddress))
            {
                Settings.BaseServiceUrl = serviceAddress;
                Settings.BaseUrl = serviceAddress;
            }
            Phone.Start();
            DependencyService.Register<IStorage, Storage>();
            DeviceInfo.SetSize(360, 640);
            Directory.CreateDirectory(DataFolder);

            // Phone.Run returns once the async work reaches its first await, so this source is
            // what carries the created app, or the failure, back to this thread.
            var started = new TaskCompletionSource<App>();
            Phone.Run(async () =>
            {
                try
                {
                    await AppSettingsOperation.GetAppSettingsAsync();
                    var app = new App(Path.Combine(DataFolder, "favorites.db3"));
                    Phone.Show(app);
                    started.SetResult(app);
                }
                catch (Exception ex)
                {
                    started.SetException(ex);
                }
            });
            // Blocks until the app exists, and throws here any failure from loading settings or
            // creating the app.
            var app = started.Task.GetAwaiter().GetResult();
            // Lets the work started by showing the main page, such as its web requests, settle
            // before Start returns.
            Phone.WaitIdle();
            return app;
        }

        /// <summary>The phone's Back button, joined as an Android head joins it.</summary>
        public static void BackButton()
        {
            Phone.Run(() =>
            {
                // When App.DoBack is false, the press is dropped.
                if (App.DoBack)
                    Application.Current.MainPage.SendBackButtonPressed();
            });
            Phone.WaitIdle();
        }

        public static void Main(string[] args)
        {
            Start(args.Length > 0 ? args[0] : null);
            Console.WriteLine("Type \"back\" for the Back button; the app runs until its input ends.");
            string line;
            // ReadLine gives null once input ends, which ends the loop and Main.
            while ((line = Console.ReadLine()) != null)
            {
                if (line.Trim() == "back")
                    BackButton();
            }
        }
    }
}
