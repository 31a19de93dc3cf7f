// Stand-in for the phone that runs the app: Xamarin.Forms' platform services on the UI thread, the
// page lifecycle that a platform's renderers drive, and the dialogs, browser and other apps that the
// phone shows. Nothing is drawn: it prints and records what the phone would show.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace StandInDevice
{
    public static class Phone
    {
        static readonly object gate = new object();
        static List<Page> onScreen = new List<Page>();

        public static UiThread UiThread { get; private set; }

        /// <summary>The page on top of the screen.</summary>
        public static Page TopPage => onScreen.LastOrDefault();

        public static List<string> Pages { get; } = new List<string>();
        public static List<string> Alerts { get; } = new List<string>();
        public static List<string> ActionSheets { get; } = new List<string>();
        public static List<Uri> OpenedUris { get; } = new List<Uri>();
        public static List<string> Shares { get; } = new List<string>();
        public static List<string> Analytics { get; } = new List<string>();
        public static List<string> Crashes { get; } = new List<string>();

        /// <summary>The answers that whoever drives the phone gives to the next action sheets.</summary>
        public static Queue<string> ActionSheetAnswers { get; } = new Queue<string>();

        /// <summary>Starts the UI thread and the platform services, once a process.</summary>
        public static void Start()
        {
            lock (gate)
            {
                if (UiThread != null)
                    return;
                UiThread = new UiThread(UpdateScreen);
                Device.PlatformServices = new PlatformServices();
                Device.Info = new StandInDeviceInfo();
                DependencyService.Register<ISystemResourcesProvider, SystemResources>();
                // Every alert is answered at once, with no wait for a tap as on a phone: true when
                // it has an Accept button, false otherwise.
                MessagingCenter.Subscribe<Page, AlertArguments>(gate, Page.AlertSignalName, (page, alert) =>
                {
                    Record(Alerts, "alert: " + alert.Title + ": " + alert.Message);
                    UiThread.Post(_ => alert.SetResult(alert.Accept != null), null);
                });
                MessagingCenter.Subscribe<Page, ActionSheetArguments>(gate, Page.ActionSheetSignalName, (page, sheet) =>
                {
                    var answer = ActionSheetAnswers.Count > 0 ? ActionSheetAnswers.Dequeue() : sheet.Cancel;
                    Record(ActionSheets, "action sheet: " + sheet.Title + " [" + string.Join(", ", sheet.Buttons) + "] answered " + (answer ?? "nothing"));
                    UiThread.Post(_ => sheet.SetResult(answer), null);
                });
            }
        }

        /// <summary>Shows the application's main page, as the platform does when the app starts.</summary>
        public static void Show(Application application)
        {
            // The application argument is not used, and the pages come from Application.Current,
            // whereas a platform shows the application it is given.
            onScreen = new List<Page>();
            UpdateScreen();
        }

        public static void Run(Action work)
        {
            UiThread.Run(work);
        }

        public static void WaitIdle()
        {
            UiThread.WaitIdle(TimeSpan.FromSeconds(60));
        }

        public static void Record<T>(List<T> list, T line)
        {
            lock (gate)
                list.Add(line);
            Console.WriteLine(line);
        }

        /// <summary>
        /// The pages on screen are the main page and, inside it, the detail of a master-detail page,
        /// the top of a navigation page and the current tab. The ones that left get
        /// SendDisappearing, the ones that came get SendAppearing, as renderers do on a phone.
        /// </summary>
        static void UpdateScreen()
        {
            var now = new List<Page>();
            for (var page = Application.Current?.MainPage; page != null;)
            {
                now.Add(page);
                page = page is FlyoutPage flyout ? flyout.Detail
                    : page is NavigationPage navigation ? navigation.CurrentPage
                    : page is MultiPage<Page> tabs ? tabs.CurrentPage
                    : null;
            }
            foreach (var page in onScreen.Except(now).Reverse())
                page.SendDisappearing();
            var previous = onScreen;
            onScreen = now;
            foreach (var page in now.Where(p => !previous.Contains(p)))
            {
                page.IsPlatformEnabled = true;
                if (page is FlyoutPage flyout)
                    flyout.Flyout.IsPlatformEnabled = true;
                if (page == now.Last())
                    Record(Pages, "page: " + page.GetType().Name + " \"" + page.Title + "\"");
                page.SendAppearing();
            }
        }

        class PlatformServices : IPlatformServices
        {
            public bool IsInvokeRequired => !UiThread.IsCurrent;

            /// <summary>
            /// The platform is always reported as Android in the light theme, whatever the system's
            /// own setting.
            /// </summary>
            public string RuntimePlatform => Device.Android;

            public OSAppTheme RequestedTheme => OSAppTheme.Light;

            public void BeginInvokeOnMainThread(Action action)
            {
                UiThread.Post(_ => action(), null);
            }

            public Ticker CreateTicker()
            {
                // A platform returns a ticker that drives animations; here asking for one throws,
                // so starting a Forms animation fails.
                throw new NotSupportedException("Nothing is drawn, so nothing is animated.");
            }

            public Assembly[] GetAssemblies()
            {
                return AppDomain.CurrentDomain.GetAssemblies();
            }

            public string GetHash(string input)
            {
                return GetMD5Hash(input);
            }

            public string GetMD5Hash(string input)
            {
                using (var md5 = System.Security.Cryptography.MD5.Create())
                    return string.Concat(md5.ComputeHash(System.Text.Encoding.UTF8.GetBytes(input)).Select(b => b.ToString("x2")));
            }

            public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
            {
                switch (size)
                {
                    case NamedSize.Micro: return 10;
                    case NamedSize.Small: return 12;
                    case NamedSize.Large: return 22;
                    default: return 14;
                }
            }

            public Color GetNamedColor(string name)
            {
                return Color.Default;
            }

            public async Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken)
            {
                return await new System.Net.Http.HttpClient().GetStreamAsync(uri, cancellationToken);
            }

            public IIsolatedStorageFile GetUserStoreForApplication()
            {
                return new UserStore();
            }

            /// <summary>The phone's browser, mail app and PDF viewer: the URI is recorded.</summary>
            public void OpenUriAction(Uri uri)
            {
                Record(OpenedUris, uri);
            }

            public void StartTimer(TimeSpan interval, Func<bool> callback)
            {
                Timer timer = null;
                timer = new Timer(_ => UiThread.Post(__ =>
                {
                    if (!callback())
                        timer.Dispose();
                }, null), null, interval, interval);
            }

            public void QuitApplication()
            {
                Console.WriteLine("quit");
            }

            public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint)
            {
                // Every native view measures zero by zero, where a platform asks the view's
                // renderer.
                return new SizeRequest(new Size(0, 0));
            }
        }

        /// <summary>The app's own storage, where Forms caches images: a folder in the temp folder.</summary>
        class UserStore : IIsolatedStorageFile
        {
            /// <summary>
            /// Files go under the system temp folder, kept across runs, rather than into storage of
            /// the app's own.
            /// </summary>
            static readonly string root = Path.Combine(Path.GetTempPath(), "journalapp-store");

            public Task CreateDirectoryAsync(string path) => Task.FromResult(Directory.CreateDirectory(Path.Combine(root, path)));

            public Task<bool> GetDirectoryExistsAsync(string path) => Task.FromResult(Directory.Exists(Path.Combine(root, path)));

            public Task<bool> GetFileExistsAsync(string path) => Task.FromResult(File.Exists(Path.Combine(root, path)));

            public Task<DateTimeOffset> GetLastWriteTimeAsync(string path) => Task.FromResult(new DateTimeOffset(File.GetLastWriteTimeUtc(Path.Combine(root, path))));

            public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access) => OpenFileAsync(path, mode, access, FileShare.Read);

            public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share)
            {
                Directory.CreateDirectory(root);
                return Task.FromResult<Stream>(new FileStream(Path.Combine(root, path), mode, access, share));
            }
        }

        /// <summary>
        /// The screen size and scale are fixed, not read from a device.
        /// </summary>
        class StandInDeviceInfo : DeviceInfo
        {
            public override Size PixelScreenSize => new Size(720, 1280);

            public override Size ScaledScreenSize => new Size(360, 640);

            public override double ScalingFactor => 2;
        }

        class SystemResources : ISystemResourcesProvider
        {
            public IResourceDictionary GetSystemResources()
            {
                // An empty dictionary, where a platform fills it with its system styles.
                return new ResourceDictionary();
            }
        }
    }
}
