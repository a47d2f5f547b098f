// Stand-in for the phone's implementations of the app's service interfaces (what the Android or
// iOS head registers in DependencyService): toasts, notifications, theme, web page calls,
// automatic access with biometrics, and the background work while the app sleeps.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using dorlaro.apiclient;
using dorlaro.Helpers;
using dorlaro.models;
using dorlaro.services;
using Xamarin.Forms;

namespace dorlaro.Phone
{
    class Localize : ILocalize
    {
        public string AppName { get { return "dorlaro"; } }

        public CultureInfo GetCurrentCultureInfo()
        {
            return new CultureInfo(Phone.Culture);
        }

        public void SetLocale(CultureInfo ci)
        {
            CultureInfo.DefaultThreadCurrentCulture = CultureInfo.DefaultThreadCurrentUICulture = ci;
            Thread.CurrentThread.CurrentCulture = Thread.CurrentThread.CurrentUICulture = ci;
        }
    }

    class Message : IMessage
    {
        public void LongAlert(string message) { Phone.Show("toast: " + message); }
        public void ShortAlert(string message) { Phone.Show("toast: " + message); }
    }

    class Notifications : INotifications
    {
        public static bool Subscribed { get; private set; }

        public NotificationResult Show(string title, string message, string url, string idcontenuto)
        {
            Phone.Show("notification: " + title + " | " + message + " | " + url);
            return new NotificationResult();
        }

        public List<NotificationResult> SendList(NotificationList notifications)
        {
            return notifications.Select(x => Show(x.title, x.description, x.url, null)).ToList();
        }

        public bool Subscribe(bool subscribeOnly)
        {
            Subscribed = true;
            Phone.Show("notifications: on");
            return true;
        }

        public bool Unscribe()
        {
            Subscribed = false;
            Phone.Show("notifications: off");
            return true;
        }
    }

    class Theme : IAppearenceService
    {
        public void ThemeChenged()
        {
            var navpage = AppSettings.GetConfiguration().appearence.navpage;
            Phone.Show("theme: " + navpage.textColor + " on " + navpage.backGroundColor);
        }

        // The toolbar is drawn by the native bar, which has nothing to draw here.
        public void RefreshToolbar() { }
    }

    class PhoneApiService : IApiService
    {
    }

    class AutoAccess : IAutoAccess
    {
        public bool IsAvailableTouchID { get { return LocalAuthentication.LAContext.BiometricsAvailable; } }

        public string Encrypt(string text, bool flag)
        {
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(text ?? ""));
        }

        /// <summary>
        /// Offers to keep the logged-in user for automatic access, once, when that is possible.
        /// </summary>
        public void ShowActivationAlert()
        {
            if (!Settings.TouchIDEnabled || Settings.LoginNativeUser == null || Settings.LoginNativeUser.Equals(Settings.CurrentAutoUser))
                return;
            Phone.Show("prompt: " + res.AppResources.Label_AddFingerprint);
            if (Phone.Answer)
                Settings.CurrentAutoUser = Settings.LoginNativeUser;
        }

        public void TouchIdAccess(Func<bool> nativeAccess, Action other)
        {
            if (nativeAccess != null && Settings.TouchIDEnabled && Settings.CurrentAutoUser != null)
            {
                Phone.Show("biometrics: " + res.AppResources.FP_Text);
                Task.Run(nativeAccess);
            }
            else
                other?.Invoke();
        }
    }

    class Background : IBackgroundService
    {
        CancellationTokenSource _Running;
        string _Token;

        /// <summary>
        /// Shows the site's notifications not yet shown, now and then at the phone's interval, while
        /// notifications are on, until Stop.
        /// </summary>
        public void Start()
        {
            Stop();
            var running = _Running = new CancellationTokenSource();
            Task.Run(async () =>
            {
                while (!running.IsCancellationRequested)
                {
                    var list = await new PwbApiService().GetNotificationListAsync();
                    if (list != null && !running.IsCancellationRequested && Settings.NotificationEnabled)
                    {
                        var read = Settings.NewsListRead;
                        var unread = new NotificationList();
                        unread.AddRange(list.Where(x => !read.Contains(x.url)));
                        NotificationService.Current.SendList(unread);
                        Settings.NewsListRead = read.Concat(unread.Select(x => x.url)).ToList();
                    }
                    await Task.Delay(Phone.NotificationInterval, running.Token).ContinueWith(_ => { });
                }
            });
        }

        public void Stop()
        {
            _Running?.Cancel();
        }

        public void RegisterToken(string token)
        {
            var old = _Token;
            _Token = token;
            var device = Device.RuntimePlatform == Device.iOS ? 2 : 1;
            Task.Run(() => new PwbApiService().RegisterTokenAsync("dorlaro", old, token, device, Device.RuntimePlatform + " " + Xamarin.Essentials.DeviceInfo.VersionString));
        }
    }
}
