/*
 * Drives a flyout shell whose menu chooses what fills the detail area. Menu taps come back through
 * a callback into the item overload of LoadPage, which checks the item's pre-action and then
 * either runs a native action, handles login or logout, or calls the string overload. The string
 * overload builds a new web page, wraps it in a fresh NavigationPage, hides the flyout, clears the
 * menu selection and records history. OnAppearing picks the first page to show from a pending
 * App.LoadUrl, the menu contents and the configuration.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using dorlaro.models;

namespace dorlaro
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class StartAppPage : FlyoutPage
    {
        
        /// <summary>
        /// Exposes the menu page under this name so other code can reach it without going through
        /// the flyout API.
        /// </summary>
        public StartAppPageMaster OffCanvas => MasterPage;

        public StartAppPage()
        {
            InitializeComponent();
            // Menu taps are routed here into LoadPage with no onFinish callback.
            MasterPage.SetSelectedAction(ItemSelected);
            FlyoutLayoutBehavior = FlyoutLayoutBehavior.Popover;
        }

        private void ItemSelected(StartAppPageMenuItem item)
        {
            LoadPage(item, null);
        }

        public void ReloadItems()
        {
            var config = AppSettings.GetConfiguration(true);
            MasterPage.MenuItems = null;
            MasterPage.MenuItems = new ObservableCollection<StartAppPageMenuItem>(config.menuOcItemsToShow());

            // The current web page is rebound whether it is the detail itself or the top page of a
            // NavigationPage detail.
            if (Detail is WebPageDetail) {
                ((WebPageDetail)Detail).ReBindBottomMenu();
            } else if(Detail is NavigationPage && (((NavigationPage)Detail).CurrentPage is WebPageDetail)) {
                ((WebPageDetail)((NavigationPage)Detail).CurrentPage).ReBindBottomMenu();
            }
        }

        public void LoadPage(StartAppPageMenuItem item, Action onFinish = null)
        {
            if (item == null)
                return;

            // The flags are checked in a fixed order: NotAvailable wins over Abort, and Abort wins
            // over ReloadMenu. ReloadMenu is the only one that goes on to load the item after
            // acting.
            var preaction = item.preAction();
            if (preaction.NotAvailable)
            {
                // This pushes onto the existing detail's stack instead of replacing Detail, so no
                // history entry is recorded.
                Detail.Navigation.PushAsync(new NotAvailPageDetail());
                return;
            }
            else if (preaction.Abort)
            {
                // On iOS the flag is set to true just before false, so hiding always starts from a
                // presented state. The same pattern repeats wherever the flyout is closed.
                if (Device.RuntimePlatform == Device.iOS)
                {
                    IsPresented = true;
                }
                IsPresented = false;
                MasterPage.ListView.SelectedItem = null;
                return;
            }
            else if(preaction.ReloadMenu)
            {
                this.ReloadItems();
            }

            if(!preaction.NativeAction) {
                switch (item.itemType)
                {
                    case StartAppPageMenuItem.ItemType.UserLogged:
                        // Reads the logout item from the configuration so the logged-user entry
                        // can reuse its visibility, show mode and URL.
                        var logout = AppSettings.GetConfiguration(false).menuItems.FirstOrDefault(x => x.itemType == StartAppPageMenuItem.ItemType.User_logout);
                        if (logout != null && logout.show && logout.ocShowModeType == StartAppPageMenuItem.OcShowMode.web)
                        {
                            // Logout needs a web page on top of the detail. Otherwise the logout
                            // item is forced, and LoadPage reruns for the same item on the main
                            // thread, which checks this again.
                            if (!((Detail as NavigationPage)?.CurrentPage is WebPageDetail))
                            {
                                logout.ForceDoAction(() => Device.BeginInvokeOnMainThread(() => LoadPage(item, null)));
                                break;
                            }
                            ((WebPageDetail)((NavigationPage)Detail).CurrentPage).Logout(() => {
                                Device.BeginInvokeOnMainThread(() =>
                                    {
                                        // The logout URL loads with an empty title and isWebPage
                                        // true, so history records a web entry for it.
                                        LoadPage("", logout.action, true, null, true);

                                        if (Device.RuntimePlatform == Device.iOS)
                                        {
                                            IsPresented = true;
                                        }
                                        IsPresented = false;
                                        MasterPage.ListView.SelectedItem = null;
                                    }
                                );
                            });
                        }
                        else
                        {
                            if (Device.RuntimePlatform == Device.iOS)
                            {
                                IsPresented = true;
                            }
                            IsPresented = false;
                            MasterPage.ListView.SelectedItem = null;
                        }
                        break;
                    case StartAppPageMenuItem.ItemType.User_logout:
                        // Same guard and retry as the logged-user case, but using this item's own
                        // forced action.
                        if (!((Detail as NavigationPage)?.CurrentPage is WebPageDetail))
                        {
                            item.ForceDoAction(() => Device.BeginInvokeOnMainThread(() => LoadPage(item, null)));
                            break;
                        }
                        ((WebPageDetail)((NavigationPage)Detail).CurrentPage).Logout(() => {
                                Device.BeginInvokeOnMainThread(() =>
                                    {
                                        LoadPage(item.title, item.action, true, null, true);

                                        if (Device.RuntimePlatform == Device.iOS)
                                        {
                                            IsPresented = true;
                                        }
                                        IsPresented = false;
                                        MasterPage.ListView.SelectedItem = null;
                                    }
                                );
                            });
                        break;
                    default:
                        // Ordinary items are recorded as a page in history, not as a web entry,
                        // and the caller's onFinish is passed through.
                        LoadPage(item.title, item.action, true, null, false, false, onFinish);
                        break;
                }
            } 
            else 
            { 
                if (Device.RuntimePlatform == Device.iOS)
                {
                    IsPresented = true;
                }
                IsPresented = false;
                MasterPage.ListView.SelectedItem = null;
                item.DoNativeAction(); 
            }
        }

        public void LoadPage(string title, string url, bool pushPage = true, string searchQuery = null, bool isWebPage = false, bool isDashboard = false, Action onFinish = null)
        {
            var page = new WebPageDetail();
            
            // In logo title mode the title is blanked before it is used, so the history entry also
            // gets an empty title.
            if(AppSettings.GetConfiguration().appearence.toolbar.titleModeEnum == Appearence.Toolbar.TitleMode.Logo)
            {
                title = "";
            }

            page.Title = title;
            page.SearchQuery = searchQuery;
            page.Url = url;
            page.SearchTextBarCode = false;
            page.OnFinish = onFinish;

            // The query is only handed to the web view for dashboard loads with a non-blank query.
            // On iOS the URL is also set on the web view directly.
            if(isDashboard && !string.IsNullOrWhiteSpace(searchQuery))
            {
                page.WebView.SearchQuery = searchQuery;
                if(Device.RuntimePlatform == Device.iOS) {
                    page.WebView.Uri = url;
                }
            }

            // Each call builds a new NavigationPage, so any pages pushed on the previous detail
            // are dropped.
            Detail = new NavigationPage(page);
            if (Device.RuntimePlatform == Device.iOS)
            {
                IsPresented = true;
            }
            IsPresented = false;
            MasterPage.ListView.SelectedItem = null;
            // When pushPage is false, such as from OnAppearing's deep-link path with defaults,
            // history still gets an entry because the default is true.
            if (pushPage)
            {
                ((App)App.Current).PushHistory(isWebPage ? AppHistory.Web(url) : AppHistory.Page(title, url));
            }

            MasterPage.ListView.Redraw();
            // Copies the pending link before OnAppearing clears it. If App.LoadUrl is set,
            // LoadPage runs, this copies it, then App.LoadUrl becomes null, and later appearances
            // skip the startup logic because LoadUrlPrecedente is non-null.
            App.LoadUrlPrecedente = App.LoadUrl;
        }

        internal void DoSearch(string search)
        {
            var config = AppSettings.GetConfiguration();
            var searchItem = config.menuToolbar.Search;
            try {
                // Any exception from the search load is written to the console and not rethrown.
                LoadPage("", searchItem.action, true, search);
            }catch(Exception e) {
                Console.WriteLine(e);
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // The startup logic is skipped for one appearance after the browser flag is set, and
            // the flag is reset here.
            if (!App.IsBrowserOpened)
            {
                if (Device.RuntimePlatform == Device.iOS)
                {
                    IsPresented = true;
                }
                if (App.LoadUrl != null)
                {
                    LoadPage(App.LoadUrl.Title, App.LoadUrl.Url);
                    App.LoadUrl = null;
                }
                else if (App.LoadUrlPrecedente == null)
                {
                    var vm = (StartAppPageMaster.StartAppPageMasterViewModel)MasterPage.BindingContext;
                    // An empty menu falls back to the configured home page by title and action.
                    if (vm.MenuItems.Count == 0)
                    {
                        var home = AppSettings.GetConfiguration().GetHome();
                        LoadPage(home.title, home.action);
                    }
                    else
                    {
                        // The startup page is chosen only when no menu item is selected yet.
                        if (MasterPage.ListView.SelectedItem == null)
                        {
                            // The plain home item is used for API versions below 2, when the
                            // dashboard is not allowed, or while the welcome page is still needed.
                            if (ApiVersion.IsLower(2) || !AppSettings.GetConfiguration().CanLoadDashBoard() || Helpers.Settings.NeedToLoadWelcomePage)
                            {
                                LoadPage(AppSettings.GetConfiguration().GetHome());
                            }else { 
                                // The Home menu item loads first, and its onFinish swaps the
                                // detail for a DashboardDetail that is not wrapped in a
                                // NavigationPage. Web view opacity is set to 0 right after the
                                // load starts.
                                LoadPage(vm.MenuItems.First(i => i.itemType == StartAppPageMenuItem.ItemType.Home), () => {
                                    Page page = new DashboardDetail();
                                    page.Title = res.AppResources.DashBoard_Title;
                                    Detail = page;
                                    IsPresented = false;
                                });
                                ((App)App.Current).SetWebViewOpacity(0);
                            }
                        }
                    }
                }
            }
            else
            {
                App.IsBrowserOpened = false;
            }
        }
    }
}
