using System;
using Newtonsoft.Json;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace dorlaro.models
{
    /// <summary>
    /// An entry of the site's menu: a web page (action is its address) or, when isNative is set,
    /// one of the app's own pages.
    /// </summary>
    public class StartAppPageMenuItem
    {
        public enum ItemType { Page, Home, Dashboard, Settings, Store_Map, User_Login, UserLogged, User_logout, User_Register, Privacy }
        public enum OcShowMode { native, web }
        public enum dbrdMenuType { None, Store, User }

        public ItemType itemType { get; set; }
        public string title { get; set; }
        public string action { get; set; }
        public int isNative { get; set; }
        public string img { get; set; }
        public string imgBar { get; set; }
        public string imgAction { get; set; }

        public bool show { get; set; }
        public OcShowMode ocShowModeType { get; set; }
        public bool ocShowIcon { get; set; }
        public bool ocShowText { get; set; }
        public string ocBgColor { get; set; }
        public string ocTextColor { get; set; }

        public bool barShowIcon { get; set; }
        public bool barShowText { get; set; }

        public dbrdMenuType dbrdIsTypeOf { get; set; }
        public bool dbrdShow { get; set; }
        public bool dbrdShowIcon { get; set; }
        public bool dbrdShowText { get; set; }

        [JsonIgnore]
        public string imgBarToShow { get { return string.IsNullOrWhiteSpace(imgBar) ? img : imgBar; } }
        [JsonIgnore]
        public ImageSource ImageBar { get { return Appearence.ToImage(imgBarToShow); } }
        [JsonIgnore]
        public ImageSource ImageDbrd { get { return Appearence.ToImage(img); } }
        [JsonIgnore]
        public ImageSource Image { get { return Appearence.ToImage(img); } }
        [JsonIgnore]
        public ImageSource ImageAction { get { return Appearence.ToImage(imgAction); } }
        [JsonIgnore]
        public Color BackGroundColor { get { return Appearence.ToColor(ocBgColor); } }
        [JsonIgnore]
        public Color TextColor { get { return Appearence.ToColor(ocTextColor); } }

        public class PreAction
        {
            public bool NotAvailable { get; set; }
            public bool Abort { get; set; }
            public bool ReloadMenu { get; set; }
            public bool NativeAction { get; set; }
        }

        /// <summary>
        /// Without the network nothing can load; an item with nothing to open is ignored; logging
        /// out changes the menu; a native item opens its own page.
        /// </summary>
        public PreAction preAction()
        {
            return new PreAction
            {
                NotAvailable = Connectivity.NetworkAccess != NetworkAccess.Internet,
                Abort = !isActive(),
                ReloadMenu = itemType == ItemType.User_logout || itemType == ItemType.UserLogged,
                NativeAction = isNative > 0
            };
        }

        public bool isActive()
        {
            return isNative > 0 || !string.IsNullOrWhiteSpace(action);
        }

        public bool isSelected()
        {
            return !string.IsNullOrWhiteSpace(action) && action == StartAppPageMenuItems.LastUrl;
        }

        /// <summary>
        /// Opens the app's own page of this item's type over the start page's detail, and records
        /// it in the history so that its exit can go back.
        /// </summary>
        public void DoNativeAction()
        {
            Page page;
            switch (itemType)
            {
                case ItemType.Settings: page = new SettingDetail(); break;
                case ItemType.Store_Map: page = new StoreMapDetail(); break;
                case ItemType.Dashboard: page = new DashboardDetail(); break;
                case ItemType.User_Login: page = new LoginDetail(); break;
                case ItemType.User_Register: page = new UserRegisterDetail(); break;
                default: return;
            }
            page.Title = title;
            var startPage = (StartAppPage)Application.Current.MainPage;
            ((App)Application.Current).PushHistory(AppHistory.Page(title, action));
            if (startPage.Detail is NavigationPage)
                startPage.Detail.Navigation.PushAsync(page);
            else
                startPage.Detail = new NavigationPage(page);
        }

        /// <summary>
        /// Opens the item's own page, native or web, without the checks of preAction. onFinish
        /// runs once a web page has loaded, or at once after a native page.
        /// </summary>
        public void ForceDoAction(Action onFinish = null)
        {
            if (isNative > 0)
            {
                DoNativeAction();
                onFinish?.Invoke();
                return;
            }
            ((StartAppPage)Application.Current.MainPage).LoadPage(title, action, true, null, false, false, onFinish);
        }
    }
}
