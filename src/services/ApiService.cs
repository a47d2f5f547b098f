/*
 * Gives the app one shared IApiService and the actions that instance performs. ApiService keeps
 * the instance, taking it from Register or from a global DependencyService lookup. IApiService
 * stores configuration JSON in Settings and opens PDFs in the system browser, resolving relative
 * paths against the configured site URL. It also switches the StartAppPage to a native menu page
 * and asks the currently shown WebPageDetail to refresh. The navigation members assume
 * Application.Current.MainPage is a StartAppPage.
 */
using dorlaro.Helpers;
using dorlaro.models;
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace dorlaro.services
{
    public static class ApiService
    {
        private static IApiService _IApiService;
        /// <summary>
        /// A registered instance only lasts until a Current read finds a non-null DependencyService
        /// global instance, which then replaces it.
        /// </summary>
        public static void Register(IApiService apiService)
        {
            _IApiService = apiService;
        }

        /// <summary>
        /// Each read re-fetches the global instance from DependencyService and caches it. If that
        /// lookup finds none or throws, the last cached or registered instance is returned, which
        /// may be null.
        /// </summary>
        public static IApiService Current
        {
            get
            {
                try
                {
                    _IApiService = DependencyService.Get<IApiService>(DependencyFetchTarget.GlobalInstance) ?? _IApiService;
                    return _IApiService;
                }
                catch
                {
                    return _IApiService;
                }
          }
        }
    }

    /// <summary>
    /// All members shown here are concrete and non-virtual, so every subclass shares exactly this
    /// behaviour.
    /// </summary>
    public abstract class IApiService
    {
        public string ParseRequestUrl(string url)
        {
            string.IsNullOrWhiteSpace(url);
            return url;
        }

        public void RuntimeUpdate(string json)
        {
            try
            {
                // Empty or whitespace-only JSON clears the stored configuration to null rather
                // than saving a blank string; any failure while writing Settings is logged and
                // swallowed.
                if(!string.IsNullOrWhiteSpace(json))
                    Settings.LastConfiguration = json;
                else
                    Settings.LastConfiguration = null;
            }
            catch(Exception ex)
            {
                Console.WriteLine(ex);
            }
             
        }

        public async Task OpenPdf(string pdf)
        {
            if(!string.IsNullOrWhiteSpace(pdf))
            { 
                // Any value starting with "http", including "https", is used as is. Otherwise
                // leading slashes are trimmed and one is re-added, so "docs/a.pdf" and
                // "/docs/a.pdf" both become siteurl + "/docs/a.pdf".
                if (!pdf.StartsWith("http"))
                    pdf = new AppConfig().GetValue(AppConfig.Keys.siteurl, "") + "/" + pdf.TrimStart('/');

                try
                {
                    await Xamarin.Essentials.Browser.OpenAsync(new Uri(pdf));
                    // Set only when OpenAsync finishes without throwing; a bad URI or browser
                    // failure goes to the catch and leaves the flag unchanged.
                    App.IsBrowserOpened = true;
                }
                catch(Exception ex)
                {
                    Console.WriteLine(ex);
                }
            }
        }

        public void OpenNative(string menu)
        {
            StartAppPageMenuItem mnuItem = null;
            if (!string.IsNullOrWhiteSpace(menu))
            {
                // Matching ignores case; an unrecognised name leaves mnuItem null, so nothing is
                // loaded. Each case takes the first native menu item (isNative > 0) of the
                // matching type.
                switch (menu.ToLower())
                {
                    case "settings":
                        mnuItem = AppSettings.GetConfiguration(false).menuItems.FirstOrDefault(x => x.isNative > 0 && x.itemType == StartAppPageMenuItem.ItemType.Settings);
                        break;

                    case "map":
                        mnuItem = AppSettings.GetConfiguration(false).menuItems.FirstOrDefault(x => x.isNative > 0 && x.itemType == StartAppPageMenuItem.ItemType.Store_Map);
                        break;

                    case "dashboard":
                        mnuItem = AppSettings.GetConfiguration(false).menuItems.FirstOrDefault(x => x.isNative > 0 && x.itemType == StartAppPageMenuItem.ItemType.Dashboard);
                        break;

                    case "login":
                        mnuItem = AppSettings.GetConfiguration(false).menuItems.FirstOrDefault(x => x.isNative > 0 && x.itemType == StartAppPageMenuItem.ItemType.User_Login);
                        break;

                    case "register":
                        mnuItem = AppSettings.GetConfiguration(false).menuItems.FirstOrDefault(x => x.isNative > 0 && x.itemType == StartAppPageMenuItem.ItemType.User_Register);
                        break;
                }

                if (mnuItem != null)
                    ((StartAppPage)Application.Current.MainPage).LoadPage(mnuItem, null);
            }       
        }

        public void RefreshApp()
        {
            WebPageDetail webDetailPage = null;

            // The web page may sit inside a NavigationPage or be the Detail itself; any other
            // Detail leaves webDetailPage null and nothing is refreshed.
            if (((StartAppPage)Application.Current.MainPage).Detail is NavigationPage && ((NavigationPage)((StartAppPage)Application.Current.MainPage).Detail).CurrentPage is WebPageDetail)
                webDetailPage =  (WebPageDetail)((NavigationPage)((StartAppPage)Application.Current.MainPage).Detail).CurrentPage;
            else if (((StartAppPage)Application.Current.MainPage).Detail is WebPageDetail)
                webDetailPage = (WebPageDetail)((StartAppPage)Application.Current.MainPage).Detail;

            if(webDetailPage != null)
                webDetailPage.RefreshApp();
        }

    }

}
