using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;
using System.Threading;
using dorlaro;
using dorlaro.apiclient;
using dorlaro.models;
using dorlaro.Phone;
using dorlaro.Site;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// The site, started once for all tests, and what the phone's screen shows.
    /// </summary>
    public class SiteFixture : IDisposable
    {
        public static SiteServer Site { get; set; }
        public static readonly List<string> Lines = new List<string>();

        public SiteFixture()
        {
            Site = Site ?? SiteServer.Start();
            Console.SetOut(new ScreenWriter());
        }

        public void Dispose() { }

        class ScreenWriter : StringWriter
        {
            public override void WriteLine(string value)
            {
                lock (Lines)
                    Lines.Add(value);
            }
        }
    }

    [CollectionDefinition("app")]
    public class AppCollection : ICollectionFixture<SiteFixture> { }

    /// <summary>
    /// Each test runs a new app on the phone stand-in, with fresh storage and the phone's state
    /// reset, and acts as the user does.
    /// </summary>
    [Collection("app")]
    public abstract class AppTest : IDisposable
    {
        protected SiteServer Site { get { return SiteFixture.Site; } }
        protected App App { get; private set; }
        protected readonly string Folder = Path.Combine(Path.GetTempPath(), "dorlaro-tests", Guid.NewGuid().ToString("N"));

        protected AppTest(SiteFixture fixture)
        {
            typeof(Connectivity).GetField("ConnectivityChanged", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
            Connectivity.NetworkAccess = NetworkAccess.Internet;
            Site.Config = "default";
            Site.Delay = TimeSpan.Zero;
            foreach (Cookie cookie in PwbApiService.CookieContainer.GetAllCookies())
                cookie.Expired = true;
            Plugin.Geolocator.CrossGeolocator.Position = null;
            ZXing.Mobile.MobileBarcodeScanner.ScannedText = null;
            LocalAuthentication.LAContext.BiometricsAvailable = true;
            Phone.Platform = Device.Android;
            Phone.Answer = true;
            App.LoadUrl = App.LoadUrlPrecedente = null;
            StartAppPageMenuItems.LastUrl = null;
            Phone.Start(Folder);
            lock (SiteFixture.Lines)
                SiteFixture.Lines.Clear();
            lock (Phone.Errors)
                Phone.Errors.Clear();
        }

        /// <summary>
        /// Lets the app finish what it is doing, so that nothing of it reaches the next test.
        /// </summary>
        public void Dispose()
        {
            dorlaro.services.BackgroundService.Current?.Stop();
            Settle();
            Assert.Empty(Phone.Errors);
        }

        /// <summary>
        /// Waits until the screen stays still for a moment.
        /// </summary>
        protected static void Settle()
        {
            var end = DateTime.UtcNow.AddSeconds(3);
            for (int count = -1; count != Lines.Count && DateTime.UtcNow < end; Thread.Sleep(300))
                count = Lines.Count;
        }

        /// <summary>
        /// Starts the app and waits until its first page has loaded; the screen's lines start
        /// with it.
        /// </summary>
        protected App Launch(string loaded = "web loaded:")
        {
            ClearLines();
            App = Phone.Launch();
            if (loaded != null)
                WaitShown(loaded);
            return App;
        }

        protected StartAppPage Start { get { return (StartAppPage)App.MainPage; } }

        /// <summary>
        /// The page on screen in the start page's detail.
        /// </summary>
        protected Page Current
        {
            get { return Run(() => Start.Detail is NavigationPage navigation ? navigation.CurrentPage : Start.Detail); }
        }

        protected static void Run(Action action) { Phone.Run(action); }

        protected static T Run<T>(Func<T> func)
        {
            T result = default;
            Phone.Run(() => result = func());
            return result;
        }

        protected static List<string> Lines
        {
            get { lock (SiteFixture.Lines) return SiteFixture.Lines.ToList(); }
        }

        protected static void ClearLines()
        {
            lock (SiteFixture.Lines)
                SiteFixture.Lines.Clear();
        }

        /// <summary>
        /// Waits, on the main thread's turns, until the condition holds.
        /// </summary>
        protected static void Until(Func<bool> condition, string what)
        {
            var end = DateTime.UtcNow.AddSeconds(15);
            while (!Run(condition))
            {
                if (DateTime.UtcNow > end)
                    throw new TimeoutException("Waited for " + what + "; the screen showed:\n" + string.Join("\n", Lines) + "\n" + string.Join("\n", Phone.Errors));
                Thread.Sleep(25);
            }
        }

        protected static void WaitShown(string start)
        {
            Until(() => Lines.Any(x => x != null && x.StartsWith(start)), "\"" + start + "\"");
        }

        protected static void WaitPage<T>(Func<Page> page) where T : Page
        {
            Until(() => page() is T, typeof(T).Name);
        }

        protected static T Find<T>(Element element, string name)
        {
            return Run(() => element.FindByName<T>(name));
        }

        protected static void Tap(View view)
        {
            Run(() => view.GestureRecognizers.OfType<TapGestureRecognizer>().First().SendTapped(view));
        }

        /// <summary>
        /// Chooses the side menu's item of that title.
        /// </summary>
        protected void Choose(string title)
        {
            Run(() => Start.OffCanvas.ListView.SelectedItem = Start.OffCanvas.MenuItems.First(x => x.title == title));
        }

        /// <summary>
        /// The elements of that type on the page, in the order they are laid out.
        /// </summary>
        protected static List<T> All<T>(Element element)
        {
            return Run(() => Descendants(element).OfType<T>().ToList());
        }

        static IEnumerable<Element> Descendants(Element element)
        {
            foreach (Element child in ((IElementController)element).LogicalChildren)
                foreach (var descendant in new[] { child }.Concat(Descendants(child)))
                    yield return descendant;
        }

        /// <summary>
        /// Logs in from the native login page, and waits for the site's login page to take the
        /// user.
        /// </summary>
        protected void Login(string user = "mario.rossi@example.com", string password = "Mario2024!")
        {
            var page = Open<LoginDetail>("Accedi");
            Run(() =>
            {
                page.FindByName<Entry>("txtUser").Text = user;
                page.FindByName<Entry>("txtPassword").Text = password;
                page.FindByName<Button>("btnLogin").SendClicked();
            });
            Until(SiteShowsUser, "the site's session of " + user);
        }

        /// <summary>
        /// Whether the site's pages, loaded with the app's cookies, show a logged-in user.
        /// </summary>
        protected bool SiteShowsUser()
        {
            using (var client = new System.Net.Http.HttpClient(new System.Net.Http.HttpClientHandler { CookieContainer = PwbApiService.CookieContainer }))
                return client.GetStringAsync(Site.BaseUrl + "/pages/home.html").Result.Contains("Utente:");
        }

        /// <summary>
        /// Chooses the side menu's item of that title and waits for its native page.
        /// </summary>
        protected T Open<T>(string title) where T : Page
        {
            Choose(title);
            WaitPage<T>(() => Current);
            return (T)Current;
        }

        /// <summary>
        /// Starts the app and opens the web page of that menu item.
        /// </summary>
        protected WebPageDetail OpenWeb(string title)
        {
            Launch();
            Choose(title);
            WaitShown("web loaded: " + title);
            return (WebPageDetail)Current;
        }

        protected static void Click(Button button)
        {
            Run(() => button.SendClicked());
        }
    }
}
