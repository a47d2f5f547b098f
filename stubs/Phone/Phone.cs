// Stand-in for the phone itself: it starts the platform (main thread, Forms services, the app's
// storage), registers the phone's services, runs the app, and writes what the screen shows to
// standard output, one line each. The device's state (network, position, camera, scanner,
// biometrics) lives in the library stand-ins; the user's answer to prompts lives here.
using System;
using System.Collections.Generic;
using System.IO;
using dorlaro.services;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace dorlaro.Phone
{
    public static class Phone
    {
        static MainThread _Main;
        static Presenter _Presenter;

        /// <summary>
        /// Android, or iOS when the environment's PHONE_PLATFORM says so.
        /// </summary>
        public static string Platform { get; set; } = Environment.GetEnvironmentVariable("PHONE_PLATFORM") == Device.iOS ? Device.iOS : Device.Android;

        public static string Culture { get; set; } = Environment.GetEnvironmentVariable("PHONE_CULTURE") ?? "it-IT";

        /// <summary>
        /// The user's answer to alerts and prompts.
        /// </summary>
        public static bool Answer { get; set; } = true;

        /// <summary>
        /// How often the phone fetches the notification list while the app sleeps.
        /// </summary>
        public static TimeSpan NotificationInterval { get; set; } = TimeSpan.FromMinutes(15);

        public static string Folder { get; private set; }

        public static List<Exception> Errors { get; } = new List<Exception>();

        /// <summary>
        /// Starts the platform once, with the app's storage in folder (its temporary folder
        /// inside it).
        /// </summary>
        public static void Start(string folder)
        {
            Folder = Path.GetFullPath(folder);
            var temp = Path.Combine(Folder, "tmp");
            Directory.CreateDirectory(temp);
            Environment.SetEnvironmentVariable("TMPDIR", temp + "/");
            Plugin.Settings.CrossSettings.Folder = Folder;
            Plugin.Media.CrossMedia.Folder = Path.Combine(Folder, "Pictures");
            Foundation.NSFileManager.LibraryFolder = Path.Combine(Folder, "Library");
            Directory.CreateDirectory(Path.Combine(Folder, "Library", "Caches"));
            Directory.CreateDirectory(Path.Combine(Folder, "Library", "Cookies"));
            if (_Main != null)
                return;

            _Main = new MainThread();
            Device.PlatformServices = new PlatformServices(_Main);
            Device.Info = new PhoneDeviceInfo();
            Device.SetIdiom(TargetIdiom.Phone);
            DependencyService.Register<ISystemResourcesProvider, SystemResources>();
            DependencyService.Register<IDeserializer, PropertiesStore>();
            DependencyService.Register<ILocalize, Localize>();
            DependencyService.Register<IMessage, Message>();
            DependencyService.Register<INotifications, Notifications>();
            DependencyService.Register<IAppearenceService, Theme>();
            DependencyService.Register<IApiService, PhoneApiService>();
            DependencyService.Register<IAutoAccess, AutoAccess>();
            DependencyService.Register<IBackgroundService, Background>();
            Run(() => _Presenter = new Presenter());
        }

        /// <summary>
        /// Creates the app on the main thread, shows it and sends it start, as the phone's head
        /// does.
        /// </summary>
        public static App Launch()
        {
            App app = null;
            Run(() =>
            {
                app = new App();
                _Presenter.Attach(app);
                app.SendStart();
            });
            return app;
        }

        /// <summary>
        /// Runs the action on the main thread and waits for it.
        /// </summary>
        public static void Run(Action action)
        {
            _Main.Send(_ => action(), null);
        }

        public static void Show(string line)
        {
            Console.Out.WriteLine(line);
        }

        internal static void Fail(Exception ex)
        {
            lock (Errors)
                Errors.Add(ex);
            Show("error: " + ex);
        }
    }
}
