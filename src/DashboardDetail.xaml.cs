/*
 * Builds a dashboard page whose body is a row of tab labels over one scrolling area. Each tab
 * shows a grid of store menu items, user menu items or news items. On first appearance, LoadData
 * reads the app configuration, fetches the news list and sets up the toolbar (search bar and QR
 * scanner). It builds only the tabs that have content, then selects the first one after a short
 * fade-in. Tapping a label or swiping sideways goes through ManageView, which keeps the
 * highlighted label, the scroll content and _SelectedSwipe in step.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using dorlaro.models;
using dorlaro.res;
using dorlaro.apiclient;
using dorlaro.components;
using Xamarin.Forms;
using Xamarin.Essentials;
using Xamarin.Forms.Xaml;

namespace dorlaro
{

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DashboardDetail : PwContentPage, ISwipeCallBack
    {
        /// <summary>
        /// Set before the awaited news fetch, so a second OnAppearing that arrives while LoadData
        /// is still running returns at once instead of building the dashboard twice.
        /// </summary>
        bool _DbrdInitialized;
        BorderedBottomLabel _LabelStore;
        BorderedBottomLabel _LabelUser;
        BorderedBottomLabel _LabelNews;
        Picker _Picker;
        Color _ButtonBGColor;
        Color _ButtonBorderColor;
        Color _ButtonTextColor;

        DashBoardGrid _ListStore;
        DashBoardGrid _ListUser;
        DashBoardGrid _ListNews;

        Grid gridDashboard;

        ScrollView layout;
        /// <summary>
        /// Tab names in display order (store, user, news), holding only the tabs that were built.
        /// The swipe handlers move through this list by index.
        /// </summary>
        List<string> _SwipeList = new List<string>();
        /// <summary>
        /// Name of the tab currently shown, with any "(count)" suffix removed, so it can be found
        /// in _SwipeList.
        /// </summary>
        string _SelectedSwipe = "";

        public DashboardDetail()
        {
            InitializeComponent();
        }

        async System.Threading.Tasks.Task LoadData()
        {
            // LoadData runs once per page instance. Later appearances keep the grids built the
            // first time and do not fetch news again.
            if (_DbrdInitialized)
            {
                return;
            }

            // Search-bar and QR setup runs before the guard flag is set. Both remove toolbar
            // columns, so they must not run twice.
            BindButtons();

            _DbrdInitialized = true;
            Configuration config = AppSettings.GetConfiguration();

            _ButtonBGColor = config.appearence.dashboard.GetMenuBackgroundColor();
            _ButtonTextColor = config.appearence.dashboard.GetMenuTextColor();
            _ButtonBorderColor = config.appearence.dashboard.GetMenuTextColor();
            imgLogo.IsVisible = false;
            if (!string.IsNullOrWhiteSpace(config.logo))
            {
                imgLogo.HeightRequest = 40;
                imgLogo.IsVisible = true;
                imgLogo.Source = ImageSource.FromUri(new Uri(config.logo));
            }

            IEnumerable<StartAppPageMenuItem> menu = config.menuDbrdItemsToShow();
            List<StartAppPageMenuItem> storeList = menu.Where(x => x.dbrdIsTypeOf == StartAppPageMenuItem.dbrdMenuType.Store).ToList();
            List<StartAppPageMenuItem> userList = menu.Where(x => x.dbrdIsTypeOf == StartAppPageMenuItem.dbrdMenuType.User).ToList();
            NotificationList newsList = await new PwbApiService().GetCmsNews();

            if (storeList.Count > 0)
            {
                _ListStore = new DashBoardGrid().Create(config, storeList);
                _SwipeList.Add(AppResources.DashBoard_StoreItem);
            }
            if (userList.Count > 0)
            {
                _ListUser = new DashBoardGrid().Create(config, userList);
                _SwipeList.Add(AppResources.DashBoard_UserItem);
            }
            if (newsList.Count > 0)
            {
                _ListNews = new DashBoardGrid().Create(config, newsList);
                _SwipeList.Add(AppResources.DashBoard_NewsItem);
            }

            // One column is added per non-empty section below. Row 0 holds the tab labels and row
            // 1 holds the shared ScrollView.
            gridDashboard = new Grid() { ColumnSpacing = 0, RowSpacing = 0, HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.Start };

            if (storeList.Count > 0)
            {
                gridDashboard.ColumnDefinitions.Add(new ColumnDefinition());
            }
            if (userList.Count > 0)
            {
                gridDashboard.ColumnDefinitions.Add(new ColumnDefinition());
            }
            if (newsList.Count > 0)
            {
                gridDashboard.ColumnDefinitions.Add(new ColumnDefinition());
            }
            gridDashboard.RowDefinitions.Add(new RowDefinition { Height = 40 });
            gridDashboard.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });

            layout = new ScrollView() { Orientation = ScrollOrientation.Vertical, Padding = 0, Margin = 0 };
            // The listener is attached to stackView and reports swipes back to this page through
            // the ISwipeCallBack methods at the end of the class.
            new SwipeListener(stackView, this);
            int columnCount = 0;
            if (storeList.Count > 0)
            {
                columnCount++;
                _LabelStore = new BorderedBottomLabel();
                _LabelStore.Label.FontSize = Device.GetNamedSize(DashBoardGrid.GetFontSize(), typeof(Label));
                _LabelStore.Text = AppResources.DashBoard_StoreItem;
                _LabelStore.SetColors(_ButtonBGColor, _ButtonTextColor, Color.Transparent);
                TapGestureRecognizer storeTap = new TapGestureRecognizer();
                storeTap.Tapped += ShowStore;
                _LabelStore.GestureRecognizers.Add(storeTap);
                // gridDashboard.Children.Count is used as the column index. Labels are added in a
                // fixed order, so the count equals the number already placed. With only user and
                // news present, for example, they land in columns 0 and 1 with no gap.
                gridDashboard.Children.Add(_LabelStore, gridDashboard.Children.Count, 0);
            }
            if (userList.Count > 0)
            {
                columnCount++;
                _LabelUser = new BorderedBottomLabel();
                _LabelUser.Label.FontSize = Device.GetNamedSize(DashBoardGrid.GetFontSize(), typeof(Label));
                _LabelUser.Text = AppResources.DashBoard_StoreItem;
                _LabelUser.SetColors(_ButtonBGColor, _ButtonTextColor, Color.Transparent);
                _LabelUser.Text = AppResources.DashBoard_UserItem;
                TapGestureRecognizer userTap = new TapGestureRecognizer();
                userTap.Tapped += ShowUser;
                _LabelUser.GestureRecognizers.Add(userTap);
                gridDashboard.Children.Add(_LabelUser, gridDashboard.Children.Count, 0);
            }
            if (newsList.Count > 0)
            {
                columnCount++;
                _LabelNews = new BorderedBottomLabel();
                _LabelNews.Label.FontSize = Device.GetNamedSize(DashBoardGrid.GetFontSize(), typeof(Label));
                _LabelNews.Text = AppResources.DashBoard_StoreItem;
                _LabelNews.SetColors(_ButtonBGColor, _ButtonTextColor, Color.Transparent);
                // The news tab shows the item count, e.g. "News (3)". ManageView strips the " (3)"
                // part before comparing names.
                _LabelNews.Text = AppResources.DashBoard_NewsItem + " (" + newsList.Count.ToString() + ")";
                TapGestureRecognizer newsTap = new TapGestureRecognizer();
                newsTap.Tapped += ShowNews;
                _LabelNews.GestureRecognizers.Add(newsTap);
                gridDashboard.Children.Add(_LabelNews, gridDashboard.Children.Count, 0);
            }
            // On phones the toolbar gets a second row, and the search bar and QR icon move into it
            // below the logo. Tablets keep the single-row layout defined in XAML.
            switch (Device.Idiom)
            {
                case TargetIdiom.Phone:
                    gridTool.RowDefinitions.Add(new RowDefinition());
                    Grid.SetColumnSpan(imgLogo, 3);
                    Grid.SetRow(searchbar, 1);
                    Grid.SetColumn(searchbar, 0);
                    Grid.SetColumnSpan(searchbar, 2);
                    Grid.SetRow(qrcodeSearch, 1);
                    gridTool.Padding = new Thickness(0, 5, 0, 0);
                    break;
                case TargetIdiom.Tablet:
                    break;
            }

            gridDashboard.Children.Add(layout, 0, 1);
            // The scroll area sits under the labels and spans every tab column, so it is as wide
            // as the whole label row.
            Grid.SetColumnSpan(layout, columnCount);
            stackView.Children.Add(gridDashboard);
            stackView.BackgroundColor = config.appearence.dashboard.GetBgColor();
        }

        private void BindButtons()
        {
            BindSearchBar();
            BindQRCode();
        }

        /// <summary>
        /// When search is disabled, the search bar and QR icon are hidden, toolbar column 1 is
        /// removed and the first toolbar row collapses to zero height. BindQRCode runs next and
        /// removes the last column, so the order of these two calls decides which columns remain.
        /// </summary>
        private void BindSearchBar()
        {
            Configuration config = AppSettings.GetConfiguration();
            if (!config.menuToolbar.Search.enabled)
            {
                searchbar.IsVisible = false;
                gridTool.ColumnDefinitions.Remove(gridTool.ColumnDefinitions[1]);
                qrcodeSearch.IsVisible = false;
                gridTool.RowDefinitions.First().Height = 0;
                return;
            }

            searchbar.IsVisible = true;
            searchbar.Placeholder = AppResources.Search_PlaceHolder;
            searchbar.SearchButtonPressed += Searchbar_SearchButtonPressed;
            searchbar.BackgroundColor = config.menuToolbar.Search.GetBackgroundColor();
            searchbar.TextColor = config.menuToolbar.Search.GetTextColor();
            searchbar.PlaceholderColor = config.menuToolbar.Search.GetPlaceHolderTextColor();
            // Restores the last stored search text so the bar shows it again when the page is
            // rebuilt.
            searchbar.Text = string.IsNullOrWhiteSpace(config.datas.currentSearch) ? "" : config.datas.currentSearch;
        }

        /// <summary>
        /// Starts a barcode scan and opens the result as a page only when it passes
        /// Utils.IsSiteUrl. Any failure from the scanner or the navigation is written to the
        /// console and otherwise ignored.
        /// </summary>
        private async void MenuQR_Clicked(object sender, EventArgs e)
        {
            try
            {
                ((App)Application.Current).Scanning = Device.RuntimePlatform == Device.Android;
                // The Scanning flag on the App is set to true on Android only and to false on
                // other platforms.
                var scanner = new ZXing.Mobile.MobileBarcodeScanner();
                var result = await scanner.Scan();
                if (result != null && !string.IsNullOrWhiteSpace(result.Text) && Utils.IsSiteUrl(result.Text))
                {
                    ((StartAppPage)Application.Current.MainPage).LoadPage("", result.Text, true, null, true, false, null);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }
        /// <summary>
        /// The typed text is passed as the search argument together with the URL configured for the
        /// search action. Navigation is posted to the main thread.
        /// </summary>
        private void Searchbar_SearchButtonPressed(object sender, System.EventArgs e)
        {
            string search = searchbar.Text;
            Configuration config = AppSettings.GetConfiguration();
            string url = config.menuToolbar.Search.action;

            Device.BeginInvokeOnMainThread(() =>
            {
                ((StartAppPage)Application.Current.MainPage).LoadPage("", url, true, search, true, true, null);
            });
        }

        /// <summary>
        /// When QR is disabled, the last toolbar column is removed, which is the one holding the
        /// icon.
        /// </summary>
        private void BindQRCode()
        {
            Configuration config = AppSettings.GetConfiguration();
            if (!config.menuToolbar.QrCode.enabled)
            {
                gridTool.ColumnDefinitions.Remove(gridTool.ColumnDefinitions.Last());
                qrcodeSearch.IsVisible = false;
                return;
            }

            qrcodeSearch.IsVisible = true;
            qrcodeSearch.Source = config.menuToolbar.QrCode.GetIconPreference();
            qrcodeSearch.BackgroundColor = Color.Transparent;

            var tapbar = new TapGestureRecognizer();
            tapbar.Tapped += MenuQR_Clicked;
            qrcodeSearch.GestureRecognizers.Add(tapbar);
        }

        private void ShowNews(object sender, EventArgs e)
        {
            ManageView(AppResources.DashBoard_NewsItem);
        }

        private void ShowUser(object sender, EventArgs e)
        {
            ManageView(AppResources.DashBoard_UserItem);
        }

        private void ShowStore(object sender, EventArgs e)
        {
            ManageView(AppResources.DashBoard_StoreItem);
        }

        /// <summary>
        /// Maps the picker's selected entry to a tab name and hands it to ManageView.
        /// </summary>
        void PickerDashboard_SelectedIndexChanged(object sender, EventArgs e)
        {
            ManageView(_Picker.Items[_Picker.SelectedIndex]);
        }

        /// <summary>
        /// Every tab change goes through here: taps, swipes and the initial selection. The work is
        /// posted to the main thread because swipe and timer callbacks may arrive from elsewhere.
        /// </summary>
        void ManageView(string item)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                // Cuts a count suffix, so "News (3)" becomes "News". Resource names without "("
                // pass through unchanged.
                if (item.IndexOf("(") >= 0)
                {
                    item = item.Substring(0, item.IndexOf("(")).Trim();
                }
                // Stores the stripped name so onLeftSwipe and onRightSwipe can find its position
                // in _SwipeList.
                _SelectedSwipe = item;
                bool storeSelected = item == AppResources.DashBoard_StoreItem;
                bool userSelected = item == AppResources.DashBoard_UserItem;
                bool newsSelected = item == AppResources.DashBoard_NewsItem;
                var configuration = AppSettings.GetConfiguration();
                var menuItems = configuration.menuDbrdItemsToShow();

                // The selected label gets a border in the menu text colour and the others get a
                // transparent one. If the name matches no tab, every border is cleared and the
                // scroll content stays as it was.
                if (_LabelStore != null)
                {
                    if (storeSelected)
                    {
                        _LabelStore.BorderColor = _ButtonTextColor;
                    }
                    else
                    {
                        _LabelStore.BorderColor = Color.Transparent;
                    }
                }

                if (_ListStore != null)
                {
                    if (storeSelected)
                    {
                        layout.Content = _ListStore;
                    }
                }

                if (_LabelUser != null)
                {
                    if (userSelected)
                    {
                        _LabelUser.BorderColor = _ButtonTextColor;
                    }
                    else
                    {
                        _LabelUser.BorderColor = Color.Transparent;
                    }
                }

                if (_ListUser != null)
                {
                    if (userSelected)
                    {
                        layout.Content = _ListUser;
                    }
                }

                if (_LabelNews != null)
                {
                    if (newsSelected)
                    {
                        _LabelNews.BorderColor = _ButtonTextColor;
                    }
                    else
                    {
                        _LabelNews.BorderColor = Color.Transparent;
                    }
                }

                if (_ListNews != null)
                {
                    if (newsSelected)
                    {
                        layout.Content = _ListNews;
                    }
                }

                // Each tab switch starts at the top, instead of keeping the previous tab's scroll
                // offset.
                layout.ScrollToAsync(0, 0, true);
            });
        }

        /// <summary>
        /// Reloads the main page's items only when Internet access is reported. The return value is
        /// true in exactly that case.
        /// </summary>
        public override bool ConnectivityChanged(ConnectivityChangedEventArgs e)
        {
            if (e.NetworkAccess == NetworkAccess.Internet)
            {
                ((StartAppPage)Application.Current.MainPage).ReloadItems();
            }
            return e.NetworkAccess == NetworkAccess.Internet;
        }
        /// <summary>
        /// Pops this page itself and returns true, so the platform does not also handle the back
        /// press.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            Navigation.PopAsync();
            return true;
        }
        protected override async void OnAppearing()
        {
            base.OnAppearing();
            await LoadData();
            // Hides the freshly built content, then shows it one second later. The first available
            // tab is chosen in the order store, user, news, and the timer continuation is posted
            // to the main thread because it may run on another thread.
            stackView.Opacity = 0;

            System.Threading.Tasks.Task.Delay(1000).ContinueWith((_) =>
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    stackView.Opacity = 1;
                    if (_LabelStore != null)
                    {
                        ShowStore(_LabelStore, EventArgs.Empty);
                    }
                    else
                    if (_LabelUser != null)
                    {
                        ShowUser(_LabelUser, EventArgs.Empty);
                    }
                    else
                    if (_LabelNews != null)
                    {
                        ShowNews(_LabelNews, EventArgs.Empty);
                    }
                });
            });

            Configuration config = AppSettings.GetConfiguration();
            // The dashboard background colour is applied to both the content and the page itself,
            // so areas outside stackView match.
            this.Content.BackgroundColor = config.appearence.dashboard.GetBgColor();
            BackgroundColor = config.appearence.dashboard.GetBgColor();
        }

        /// <summary>
        /// Moves to the next tab and wraps to the first. With three tabs and "News" selected, index
        /// 2 becomes 3 and then 0, which is "Store". If the current name is not in the list,
        /// IndexOf gives -1 and the first tab is chosen. With no tabs at all, the lookup throws and
        /// the empty catch swallows it.
        /// </summary>
        public void onLeftSwipe(View view)
        {
            try
            {
                int index = _SwipeList.IndexOf(_SelectedSwipe);
                index += 1;

                if (index >= _SwipeList.Count)
                    index = 0;
                ManageView(_SwipeList[index]);
            }
            catch { }
        }
        /// <summary>
        /// Moves to the previous tab and wraps to the last. With "Store" selected, index 0 becomes
        /// -1 and then Count - 1. An unknown name (-1) also goes to the last tab. An empty list
        /// gives index -1, whose lookup throws inside the try.
        /// </summary>
        public void onRightSwipe(View view)
        {
            try
            {
                int index = _SwipeList.IndexOf(_SelectedSwipe);
                if (index >= 0)
                    index -= 1;

                if (index < 0)
                    index = _SwipeList.Count - 1;
                ManageView(_SwipeList[index]);
            }
            catch { }
        }
        /// <summary>
        /// Vertical swipes and taps with no swipe are part of the callback interface but change
        /// nothing here.
        /// </summary>
        public void onTopSwipe(View view)
        {

        }
        public void onBottomSwipe(View view)
        {

        }
        public void onNothingSwiped(View view)
        {

        }
    }
}
