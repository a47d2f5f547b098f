/*
 * Keeps a back-navigation history, reacts to lifecycle and connectivity events, and routes page
 * loads into the StartAppPage. The constructor and every resume run Resume. Resume reads the
 * configuration, applies the navigation bar theme and picks StartAppPage or NotAvailPage. It then
 * refreshes notification registration and opens any page queued in the static LoadUrl. Login, app
 * links and history back steps all reach the screen through LoadPage, which does nothing unless
 * MainPage is a StartAppPage. Sleep starts the background service and resume stops it.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using dorlaro.apiclient;
using dorlaro.models;
using dorlaro.Helpers;
using dorlaro.services;
using dorlaro.res;
using System.Net.NetworkInformation;

namespace dorlaro
{
    public partial class App : Application
    {
        /// <summary>
        /// Per-instance history list; the History property, CanHistoryGoBack and the history
        /// methods below all work on this one list.
        /// </summary>
        private AppHistoryList _History = new AppHistoryList();
        /// <summary>
        /// Resume sets this true when it falls back to NotAvailPage and false once StartAppPage is
        /// in place.
        /// </summary>
        public bool IsNotAvailable { get; private set; }

        /// <summary>
        /// Page queued to open on the next Resume; Resume loads it with pushPage true and then sets
        /// it back to null, so it opens only once.
        /// </summary>
        public static AppUrl LoadUrl { get; set; } = null;
        public static AppUrl LoadUrlPrecedente { get; set; } = null;

        private AppHistoryList History { get { return _History; } }
        public bool CanHistoryGoBack { get { return _History.CanHistoryGoBack; } }
        public static bool IsBrowserOpened { get; set; } = false;

        /// <summary>
        /// Returns false when the history has no earlier entry; otherwise reloads that entry with
        /// pushPage false, so stepping back does not push a new entry.
        /// </summary>
        public bool GoHistoryBack()
        {
            var history = History.GoBack();
            if (history == null) return false;
            LoadPage(history.Title, history.Url, false);
            return true;
        }

        internal void PushHistory(AppHistory pageHistory)
        {
            History.Add(pageHistory);

        }

        /// <summary>
        /// HybridWebView.UpdateTitle changes the visible page title only when this returns true.
        /// </summary>
        internal bool UpdateWebHistory(string url, string title)
        {
            return History.UpdateWeb(url, title);
        }

        internal void ClearHistory()
        {
            History.Clear();
        }

        /// <summary>
        /// Resume sets this back to false at its end on every run, including the failure path.
        /// </summary>
        public bool Scanning { get; set; } = false;//serve per intercettare lo scanning nel caso di urlscheme

        public App()
        {

            InitializeComponent();
            // Subscribed before Resume runs, so later network changes are forwarded to whatever
            // page Resume shows.
            Connectivity.ConnectivityChanged += Current_ConnectivityChanged;

            Settings.LastConfiguration = null;//forzo relettura dell'app config
            // forceReload true makes the configuration be read again; a missing or inactive
            // configuration leads to NotAvailPage rather than an exception from the constructor.
            Resume(true);


            // Only iOS and Android set the resource culture and thread locale; other platforms
            // keep the defaults.
            if (Device.RuntimePlatform == Device.iOS || Device.RuntimePlatform == Device.Android)
            {
                var ci = DependencyService.Get<ILocalize>().GetCurrentCultureInfo();
                AppResources.Culture = ci; // set the RESX for resource localization
                DependencyService.Get<ILocalize>().SetLocale(ci); // set the Thread for locale-aware methods
            }

       

        }

        /// <summary>
        /// Returns an empty string if resolving ILocalize or reading AppName throws.
        /// </summary>
        public string Name
        {
            get
            {

                try
                {
                    return DependencyService.Get<ILocalize>().AppName;
                }
                catch (Exception)
                {

                    return "";
                }

            }
        }

        /// <summary>
        /// refresh defaults to true, so configuration is read again; onFinish reaches LoadPage only
        /// when a LoadUrl is pending.
        /// </summary>
        internal void Reload(bool refresh = true, Action onFinish = null)
        {
            Resume(refresh, onFinish);
        }

        /// <summary>
        /// Takes the flyout Detail, unwraps a NavigationPage to its current page and forwards the
        /// event only if that page is a PwContentPage; in any other case the change is ignored.
        /// </summary>
        public void Current_ConnectivityChanged(object sender, ConnectivityChangedEventArgs e)
        {
            var detail = (MainPage as FlyoutPage)?.Detail;
            var currPage = ((detail as NavigationPage)?.CurrentPage ?? detail) as PwContentPage;
            currPage?.ConnectivityChanged(e);
        }

        internal void DoSearch(string search)
        {
            if (MainPage is StartAppPage)
                (MainPage as StartAppPage).DoSearch(search);

        }

        /// <summary>
        /// On failure shows the localized login-failed alert and stops. On success it stores the
        /// user and opens the User_Login menu item's action through DoNativeLogin, which also hides
        /// the web view.
        /// </summary>
        public static async Task DoLogin(string user, string pwd)
        {
            var api = new PwbApiService();

            var response = await api.LoginAsync(user, pwd);

            if (!response.OK)
            {
                MessageService.Current.LongAlert(
                    AppResources.Login_LoginFailed);
                return;
            }


            Settings.LoginNativeUser = response.User;

            var menuitem = AppSettings.GetConfiguration().menuItems.GetItem(StartAppPageMenuItem.ItemType.User_Login);

            ((App)App.Current).DoNativeLogin(menuitem.action);

        }

        /// <summary>
        /// Forwards to StartAppPage.LoadPage with the remaining arguments fixed to null and false;
        /// when MainPage is anything else, such as NotAvailPage, the call is dropped and onFinish
        /// never runs.
        /// </summary>
        public void LoadPage(string alertTitle, string alertAction, bool pushPage = true, Action onFinish = null)
        {
            if (MainPage is StartAppPage)
            {
                (MainPage as StartAppPage).LoadPage(alertTitle, alertAction, pushPage, null, false, false, onFinish);
            }
        }

        protected override void OnStart()
        {
            // Handle when your app starts 

        }

        /// <summary>
        /// Paired with OnResume, which stops the service, so it runs while the app is in the
        /// background.
        /// </summary>
        protected override  void OnSleep()
        {


            // Handle when your app sleeps
            BackgroundService.Current.Start();

        }

        /// <summary>
        /// The link is opened on the main thread with pushPage false, so it does not add a history
        /// entry; a null uri is ignored.
        /// </summary>
        protected async override  void OnAppLinkRequestReceived(Uri uri)
        {
            Device.BeginInvokeOnMainThread(async() =>
            {
                await Task.Delay(100);//la invocazione  async void (fire and forget) ha bisogno di un tempo x evitare problemi (blocca e destroyed)
                if (uri != null)
                    LoadPage("", uri.ToString(), false);
            });
          

        }


        /// <summary>
        /// Resume runs without forcing a configuration reload; BackgroundService is stopped only
        /// after it.
        /// </summary>
        protected  override  void OnResume()
        {

            // Handle when your app resumes

            Resume(false);

            

            BackgroundService.Current.Stop();


        }

        /// <summary>
        /// Any exception, including the one thrown for a missing or inactive configuration, swaps
        /// MainPage to NotAvailPage and sets IsNotAvailable. Scanning is cleared either way.
        /// </summary>
        private void Resume(bool forceReload = false,Action onFinish=null)
        {
            try
            {
                /*Gestione del cambio stato ATT tramite reinstallazione app*/
                if (AppSettings.GetConfiguration().appTrackingTrasparency && Device.RuntimePlatform == Device.iOS && Settings.SaveDeleteATTinCookie(Settings.modeATT.read) == Settings.GetAppTrackingStatus())
                {
                    // When the tracking status stored in the cookie matches the current one, the
                    // stored value is deleted, saved again with the current status, and the cached
                    // iOS files are removed.
                    Settings.SaveDeleteATTinCookie(Settings.modeATT.delete);
                    Settings.SaveDeleteATTinCookie(Settings.modeATT.save, Settings.GetAppTrackingStatus());
                    SettingDetail.DeleteCachedFilesIOS();
                }

            // forceReload decides whether GetConfiguration reads the configuration again.
            var configuration = AppSettings.GetConfiguration(forceReload);

                if (configuration == null || !configuration.isActive)
                    throw new Exception("Configurazione non disponibile");

                SetResourceTheme(configuration);

                // A new StartAppPage is built only when there is no page yet or the unavailable
                // page is showing, so an ordinary resume keeps the current navigation.
                if (MainPage == null || MainPage is NotAvailPage)
                    MainPage = new StartAppPage();

                IsNotAvailable = false;

                UpdateFirebaseRegistration(configuration);

                // Loaded before clearing, with pushPage true, and onFinish passed through.
                if (LoadUrl != null)
                {
                    LoadPage(LoadUrl.Title, LoadUrl.Url, true, onFinish);
                    LoadUrl = null;
                }
            }
            catch (Exception ex)
            {
                MainPage = new NotAvailPage();
                IsNotAvailable = true;
                System.Console.WriteLine(ex);
            }
            Scanning = false;
        }

        /// <summary>
        /// Replaces all application resources with a dictionary holding one NavigationPage style
        /// for bar text and background colours, then notifies AppearenceService. Any exception is
        /// swallowed.
        /// </summary>
        public static void SetResourceTheme(Configuration configuration)
        {
            try
            {
                Application.Current.Resources = new ResourceDictionary();
                var style = new Style(typeof(NavigationPage));

                var appTextColor = new Setter { Property = NavigationPage.BarTextColorProperty, Value = configuration.appearence.navpage.GetTextColor() };
                var appBackgroundColor = new Setter { Property = NavigationPage.BarBackgroundColorProperty, Value = configuration.appearence.navpage.GetBackGroundColor() };

                style.Setters.Add(appTextColor);
                style.Setters.Add(appBackgroundColor);

                // Added without a key, so the style applies to every NavigationPage.
                Application.Current.Resources.Add(style);

                AppearenceService.Current.ThemeChenged();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Loads the URL as a new history entry, then sets the web view opacity to 0.
        /// </summary>
        internal void DoNativeLogin(string url)
        {
            LoadPage("", url);
            SetWebViewOpacity(0);
        }

        /// <summary>
        /// Handles two layouts: Detail as a NavigationPage whose current page is a WebPageDetail,
        /// or Detail as a WebPageDetail itself. A NavigationPage showing any other page is left
        /// unchanged.
        /// </summary>
        public void SetWebViewOpacity(double opacity)
        {
            if (MainPage is StartAppPage)
            {
                if ((MainPage as StartAppPage).Detail is NavigationPage)
                {
                    if ((((MainPage as StartAppPage).Detail as NavigationPage).CurrentPage is WebPageDetail))
                        (((MainPage as StartAppPage).Detail as NavigationPage).CurrentPage as WebPageDetail).WebView.Opacity = opacity;
                }
                else
                    ((MainPage as StartAppPage).Detail as WebPageDetail).WebView.Opacity = opacity;
            }
        }

        /// <summary>
        /// A null configuration falls back to GetConfiguration(). Only in Advanced mode with a
        /// non-blank token does it subscribe or unsubscribe according to NotificationEnabled, and
        /// then register the token either way.
        /// </summary>
        public void UpdateFirebaseRegistration(Configuration configuration)
        {
            if (configuration == null)
                configuration = AppSettings.GetConfiguration();//forma rapida

            if (configuration.notifications.GetMode() == models.NotificationConfig.NotificationMode.Advanced && !string.IsNullOrWhiteSpace(Settings.CurrentFirebaseToken))
            {
                if (Settings.NotificationEnabled)
                {
                    NotificationService.Current.Subscribe(true);
                }
                else
                {
                    NotificationService.Current.Unscribe();
                }

                BackgroundService.Current.RegisterToken(Settings.CurrentFirebaseToken);


            }
        }

        public void OnStopping()
        {
        }

        /// <summary>
        /// Each line gets a "PwbApp =&gt; " prefix and is written to the console only when Enabled
        /// is true.
        /// </summary>
        public static class Log
        {
            public static bool Enabled { get; }

            public static void WriteLine(string log, params object[] arg)
            {
                log = "PwbApp => " + log;
                if (Enabled)
                    System.Console.WriteLine(log, arg);
            }

            public static void WriteLine(string log)
            {
                log = "PwbApp => " + log;
                if (Enabled)
                    System.Console.WriteLine(log);
            }
        }

    }


    /// <summary>
    /// Title and Url pair; App.LoadUrl uses it to queue a page for Resume, which passes the two
    /// values to LoadPage.
    /// </summary>
    public class AppUrl //wrap of App.LoadPage parameter
    {
        public string Title { get; set; }
        public string Url { get; set; }
    }



}
