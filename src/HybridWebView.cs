/*
 * Web view with bindable Uri, LoadPage, SearchQuery and SearchTextBarCode values, plus callbacks
 * that other code registers. Loaded, Refresh and StartLoading pass the fixed messages "loaded",
 * "refresh" and "startloading" to one registered string action. Logout and app refresh use their
 * own callbacks. StartLoading and UpdateTitle keep the App history in step with web navigation.
 * Each load is pushed unless PushWebPage was cleared for it, and a title is shown only when the
 * history accepts it.
 */
using System;
using dorlaro.models;
using dorlaro.services;
using Xamarin.Forms;

namespace dorlaro
{
    public class HybridWebView : WebView
    {
        

        public static readonly BindableProperty UriProperty = BindableProperty.Create(
          propertyName: "Uri",
          returnType: typeof(string),
          declaringType: typeof(HybridWebView),
          defaultValue: default(string));

        public static readonly BindableProperty LoadPageProperty = BindableProperty.Create(
          propertyName: "LoadPage",
          returnType: typeof(bool),
          declaringType: typeof(HybridWebView),
          defaultValue: default(bool));

        public static readonly BindableProperty SearchQueryProperty = BindableProperty.Create(
          propertyName: "SearchQuery",
          returnType: typeof(string),
          declaringType: typeof(HybridWebView),
          defaultValue: default(string));

        public static readonly BindableProperty SearchTextBarCodeProperty = BindableProperty.Create(
          propertyName: "SearchTextBarCodeProperty",
          returnType: typeof(bool),
          declaringType: typeof(HybridWebView),
          defaultValue: default(bool));



        public string Uri
        {
            get { 
                return (string)GetValue(UriProperty);
                }
            // The assigned value passes through Utils.CheckUrl and ApiService.ParseRequestUrl
            // before storage, so the getter can return a different string; a SetValue on
            // UriProperty, as bindings use, skips this step.
            set { 
                var url = services.ApiService.Current.ParseRequestUrl(models.Utils.CheckUrl(value));
                SetValue(UriProperty, url); }
        }

        public bool LoadPage
        {
            get { return (bool)GetValue(LoadPageProperty); }
            set { SetValue(LoadPageProperty, value); }
        }


		public string SearchQuery
		{
			get { return (string)GetValue(SearchQueryProperty); }
			set { SetValue(SearchQueryProperty, value); }
		}

		public bool SearchTextBarCode
		{
			get { return (bool)GetValue(SearchTextBarCodeProperty); }
			set { SetValue(SearchTextBarCodeProperty, value); 				
			}
		}




        /// <summary>
        /// A single callback: RegisterAction replaces any earlier one and Cleanup removes it.
        /// </summary>
        Action<string> action;
        Action<Action> logoutAction;

        Action refreshAction;

        /// <summary>
        /// One-shot switch: set it to false to keep the next load out of the history; StartLoading
        /// sets it back to true.
        /// </summary>
        public bool PushWebPage { get; set; }= true;
        public bool RefreshPage {  get; set; } = true;


        /// <summary>
        /// Static, so shared by every instance; ARStop reads it.
        /// </summary>
        public static bool _ArLoaded = false; //serve per bloccare il caricamento della webview di sistema quando dentro pwbapp si carica model-viewer


        public HybridWebView()
        {
        }

        public void RegisterAction(Action<string> callback)
        {
            action = callback;
        }

        public void Cleanup()
        {
            action = null;
        }

        /// <summary>
        /// Does nothing when no callback is registered or data is null.
        /// </summary>
        protected void InvokeAction(string data)
        {
            if (action == null || data == null)
            {
                return;
            }
            action(data);
        }

        public void Loaded()
        {
            InvokeAction("loaded");

        }

        /// <summary>
        /// The callback receives "refresh" before SearchQuery is cleared.
        /// </summary>
        public void Refresh()
        {
            InvokeAction("refresh");
            SearchQuery = null;
        }



        public void SetLogoutAction(Action<Action> logout)
        {
            logoutAction = logout;
        }

        /// <summary>
        /// onFinish is handed to the registered logout callback; with none registered, onFinish is
        /// never called.
        /// </summary>
        internal void Logout(Action onFinish)
        {
            if (logoutAction != null)
                logoutAction(onFinish);
        }

        public void UpdateCookies(string url,string cookies)
        {
            if (string.IsNullOrWhiteSpace(cookies))
                return;

            // Splits the header at ';' and reads each name before '=', trimmed; the scan stops at
            // ASP.NET_SessionId.
            var ck = cookies.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
            foreach (var c in ck)
            {
                var ks = c.Split(new char[] { '=' }, StringSplitOptions.RemoveEmptyEntries)[0].Trim();
                if (ks == "ASP.NET_SessionId") break;
            }

        }

        /// <summary>
        /// Pushes a web history entry unless PushWebPage was false, resets the switch, signals
        /// "startloading", then refreshes the toolbar, ignoring any error from it.
        /// </summary>
        public void StartLoading(string url)
        {
            if (PushWebPage)
                ((App)Application.Current).PushHistory(AppHistory.Web(url));
            
            PushWebPage = true;
            
            InvokeAction("startloading");

            try
            {
                AppearenceService.Current.RefreshToolbar();
            }
            catch { }
        }
        /// <summary>
        /// Runs only when UpdateWebHistory accepts the URL and title. It needs MainPage to be a
        /// StartAppPage whose Detail is a NavigationPage, because the casts throw otherwise.
        /// </summary>
        public void UpdateTitle(string title, string url)
        {

            if (((App)Application.Current).UpdateWebHistory(url, title))
            {
                var appConfig = AppSettings.GetConfiguration();
                if (appConfig.appearence.toolbar.titleModeEnum == Appearence.Toolbar.TitleMode.Logo)
                    title = ""; //in questo titlemode non viene visualizzato il titolo

                ((NavigationPage)((StartAppPage)App.Current.MainPage).Detail).CurrentPage.Title = title;
            }

        }

        /// <summary>
        /// True only when no AR content is loaded in the app, IsAR accepts the URL and HasPwbApp
        /// rejects it.
        /// </summary>
        public bool ARStop(string url) //chiamato da webpagedetail (toolbar)
        {
            return !_ArLoaded && apiclient.PwbApiService.IsAR(url) && !models.Utils.HasPwbApp(url); //il contenuto andrà aperto nel web 
        }

        public void SetRefreshApp(Action refresh)
        {
            refreshAction = refresh;
        }

        /// <summary>
        /// Does nothing when SetRefreshApp has not registered a callback.
        /// </summary>
        internal void RefreshApp()
        {
            if (refreshAction != null)
                refreshAction();
        }
    }
}
