// Stand-in for the phone's renderer of the app's HybridWebView: it loads the pages of the site
// (with the app's cookies), reports start, title and end of each load to the view, and provides
// its logout and reload.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using dorlaro.apiclient;
using dorlaro.Helpers;
using dorlaro.models;
using Xamarin.Forms;

namespace dorlaro.Phone
{
    class WebViewRenderer
    {
        static readonly ConditionalWeakTable<HybridWebView, WebViewRenderer> _Renderers = new ConditionalWeakTable<HybridWebView, WebViewRenderer>();
        static readonly HttpClient _Client = new HttpClient(new HttpClientHandler { CookieContainer = PwbApiService.CookieContainer });

        readonly HybridWebView _View;
        bool _Pending;

        WebViewRenderer(HybridWebView view)
        {
            _View = view;
            view.PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == "Uri" || (e.PropertyName == "LoadPage" && view.LoadPage)
                    || e.PropertyName == "SearchQuery")
                    Start();
            };
            view.SetLogoutAction(onFinish =>
            {
                foreach (Cookie cookie in PwbApiService.CookieContainer.GetAllCookies())
                    if (cookie.Name == PwbApiService.ASP_Cookie)
                        cookie.Expired = true;
                Settings.LastSessionId = null;
                onFinish?.Invoke();
            });
            view.SetRefreshApp(Start);
        }

        public static void Attach(HybridWebView view)
        {
            if (!_Renderers.TryGetValue(view, out _))
                _Renderers.Add(view, new WebViewRenderer(view));
        }

        /// <summary>
        /// A load starts at once; the page is fetched on the next turn of the main thread, so that
        /// the search set just after the address goes with it.
        /// </summary>
        void Start()
        {
            if (_Pending || string.IsNullOrWhiteSpace(_View.Uri))
                return;
            _Pending = true;
            _View.StartLoading(_View.Uri);
            Device.BeginInvokeOnMainThread(async () =>
            {
                try
                {
                    await Load();
                }
                catch (Exception ex)
                {
                    Phone.Fail(ex);
                }
            });
        }

        async Task Load()
        {
            _Pending = false;
            _View.LoadPage = false;
            string url = _View.Uri, search = _View.SearchQuery, title = "";
            var login = AppSettings.GetConfiguration()?.menuItems.GetItem(StartAppPageMenuItem.ItemType.User_Login);
            var user = login != null && login.action == url && _View.Opacity == 0 ? Settings.LoginNativeUser : null;
            var address = string.IsNullOrEmpty(search) ? url : url + (url.Contains("?") ? "&" : "?") + "search=" + Uri.EscapeDataString(search);
            Phone.Show("web: " + address);
            try
            {
                // Only the HTML text is fetched: no scripts run and no images or styles load, as
                // they would in a phone's web view.
                var response = user == null
                    ? await _Client.GetAsync(address)
                    : await _Client.PostAsync(address, new FormUrlEncodedContent(new Dictionary<string, string> { { "u", user.a }, { "p", user.b } }));
                var html = await response.Content.ReadAsStringAsync();
                title = WebUtility.HtmlDecode(Regex.Match(html, "<title>(.*?)</title>", RegexOptions.Singleline).Groups[1].Value.Trim());
                Phone.Show("web loaded: " + title);
                _View.UpdateTitle(title, url);
            }
            catch (Exception ex) when (ex is HttpRequestException || ex is NotSupportedException)
            {
                Phone.Show("web error: " + ex.Message);
            }
            _View.Loaded();
            if (user != null)
                ((App)Application.Current).SetWebViewOpacity(1);
        }
    }
}
