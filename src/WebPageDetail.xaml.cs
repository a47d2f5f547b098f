/*
 * A page that hosts a hybrid web view, adds search, share and QR-scan toolbar features, and builds
 * a bottom navigation bar, all driven by the app configuration. The constructor routes the web
 * view's action strings to OnAction and binds the toolbar buttons. OnAppearing copies Url,
 * SearchQuery and SearchTextBarCode into the web view and rebuilds the bottom bar. A typed or
 * scanned search points the web view at the configured search action with the query, while a
 * scanned site URL navigates instead. OnAction drives the loading state: "startloading" dims the
 * page and shows the spinner, and "loaded" restores it and fires OnFinish once.
 */
namespace dorlaro
{
    using dorlaro.components;
    using dorlaro.models;
    using dorlaro.res;
    using Plugin.Share.Abstractions;
    using System;
    using System.Linq;
    using Xamarin.Essentials;
    using Xamarin.Forms;
    using Xamarin.Forms.PlatformConfiguration;
    using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
    using Xamarin.Forms.Xaml;
    using ZXing;
    using ZXing.Mobile;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WebPageDetail : PwContentPage
    {
        /// <summary>
        /// Backing field. Its initial empty value never passes through the setter, so Url reads as
        /// empty until something assigns it.
        /// </summary>
        string _Url = "";

        public string Url
        {
            get
            {
                return _Url;
            }
            set
            {
                _Url = value;
                // A null or whitespace value is replaced by the configured siteurl. If that key is
                // also missing, the value stays as the empty default.
                if (string.IsNullOrWhiteSpace(_Url))
                {
                    _Url = new AppConfig().GetValue(AppConfig.Keys.siteurl, "");
                }
            }
        }
        public string SearchQuery { get; set; }
        public bool SearchTextBarCode { get; set; }

        internal HybridWebView WebView
        {
            get
            {
                return hybridWebView;
            }
        }

        /// <summary>
        /// One-shot callback. OnAction invokes it on the next "loaded" action and then clears it.
        /// </summary>
        public Action OnFinish { get; internal set; }

        public WebPageDetail()
        {
            InitializeComponent();


            // The web view reports progress through OnAction with strings such as "startloading",
            // "loaded" and "refresh".
            hybridWebView.RegisterAction(OnAction);

            gridView.Padding = (0);
            // The search bar is bound before the QR button, and both read the same search
            // configuration.
            BindButtons();

            // The same platform padding rule is applied again in ReBindBottomMenu and OnAppearing.
            if (Device.RuntimePlatform == "iOS")
            {
                Padding = On<iOS>().SafeAreaInsets();
            }
            else
            {
                Padding = new Thickness(0.0, 0.0, 0.0, 0.0);
            }
        }

        void BindButtons()
        {
            BindSearchBar();
            BindShareButton();
            BindQRCode();
        }

        void BindQRCode()
        {
            var config = AppSettings.GetConfiguration(false);
            // The toolbar QR button is kept only when QR is enabled and search is disabled. With
            // search enabled, scanning is reached through the qrcodeSearch image set up in
            // BindSearchBar. First throws if no matching item exists, and the cast assumes every
            // toolbar item is a CustomToolbarItem.
            if(!config.menuToolbar.QrCode.enabled || config.menuToolbar.Search.enabled)
            {
                ToolbarItems.Remove(ToolbarItems.First(x => ((CustomToolbarItem)x).Is(ToolbarMenuButtons.ButtonsType.qrcode)));
                return;
            }

            ToolbarItems.First(x => ((CustomToolbarItem)x).Is(ToolbarMenuButtons.ButtonsType.qrcode)).Clicked += MenuQR_Clicked;
        }

        async void MenuQR_Clicked(object sender, EventArgs e)
        {
            try
            {
                ((App)App.Current).Scanning = Device.RuntimePlatform == Device.Android;
                // Handles both the toolbar QR button and the tap on the QR image beside the search
                // bar.
                var scanner = new MobileBarcodeScanner();
                var result = await scanner.Scan();
                // A null or blank scan result is ignored without any navigation or search.
                if (result != null && !string.IsNullOrWhiteSpace(result.Text))
                {
                    if (Utils.IsSiteUrl(result.Text))
                    {
                        // A scanned site URL is opened as a page. If search is enabled, the search
                        // bar's visibility is then toggled. FirstOrDefault may yield null when the
                        // item was removed, and MenuSearch_Clicked then skips the icon update.
                        ChangePage(result.Text);

                        if (AppSettings.GetConfiguration(false).menuToolbar.Search.enabled)
                        {
                            MenuSearch_Clicked(ToolbarItems.FirstOrDefault(x => ((CustomToolbarItem)x).Is(ToolbarMenuButtons.ButtonsType.search)), new EventArgs());
                        }
                    }
                    else
                    {
                        try
                        {
                            // Reflection checks that the configuration data has a zaldetroVersion
                            // property before reading it dynamically.
                            if (AppSettings.GetConfiguration(false).datas.GetType().GetProperty("zaldetroVersion") != null)
                            {
                                // Only the second dot-separated part is compared. For "1.57.0" it
                                // gives 57 and passes, for "2.3" it gives 3 and fails, and a value
                                // without a dot throws into the catch below.
                                if (Convert.ToInt32(AppSettings.GetConfiguration(false).datas.zaldetroVersion.Split('.')[1]) >= 57 && AppSettings.GetConfiguration(false).menuToolbar.Search.enabled)
                                {
                                    // The flag is set before SearchBarCode, which forwards it to
                                    // the web view. Unfocus follows because MenuSearch_Clicked
                                    // focuses the search bar.
                                    SearchTextBarCode = true;
                                    SearchBarCode(result.Text);
                                    searchbar.Unfocus();
                                }
                            }
                        }
                        catch (Exception exx)
                        {
                            Console.WriteLine(exx);
                        }
                    }
                }
            }
            catch(Exception ex)
            {
                // Exceptions are logged rather than rethrown, since this handler is async void.
                Console.WriteLine(ex);
            }
        }

        void BindShareButton()
        {
            // The share button is removed when sharing is disabled in configuration or the share
            // plugin reports no support.
            if(!AppSettings.GetConfiguration(false).menuToolbar.Share.enabled || !Plugin.Share.CrossShare.IsSupported)
            {
                ToolbarItems.Remove(ToolbarItems.First(x => ((CustomToolbarItem)x).Is(ToolbarMenuButtons.ButtonsType.share)));
                return;
            }

            ToolbarItems.First(x => ((CustomToolbarItem)x).Is(ToolbarMenuButtons.ButtonsType.share)).Clicked += MenuShares_Clicked;
        }

        void MenuShares_Clicked(object sender, EventArgs e)
        {

            IShare share = Plugin.Share.CrossShare.Current;
            // Title and Text are both "siteName - page title", and the link is the current Url.
            ShareMessage shareMessage = new ShareMessage()
            {
                Title = AppSettings.GetConfiguration(false).datas.siteName + " - " + Title,
                Text = AppSettings.GetConfiguration(false).datas.siteName + " - " + Title,
                Url = Url
            };

            ShareOptions options = null;
            // On iOS a zero-sized anchor rectangle at the origin is passed for the share popover.
            // Other platforms pass null options.
            if(Device.RuntimePlatform == Device.iOS)
            {
                options = new ShareOptions();
                options.PopoverAnchorRectangle = new ShareRectangle(0, 0, 0, 0);
            }

            share.Share(shareMessage, options);
        }

        void BindSearchBar()
        {

            var config = AppSettings.GetConfiguration(false);
            // With search disabled, the toolbar item is removed and the bar is hidden, so none of
            // the later bindings run.
            if(!config.menuToolbar.Search.enabled)
            {
                ToolbarItems.Remove(ToolbarItems.First(x => ((CustomToolbarItem)x).Is(ToolbarMenuButtons.ButtonsType.search)));
                searchbar.IsVisible = false;
                return;
            }

            ToolbarItem menuSearch = ToolbarItems.First(x => ((CustomToolbarItem)x).Is(ToolbarMenuButtons.ButtonsType.search));
            if (config.menuToolbar.Search.alwaysOpened)
            {
                ToolbarItems.Remove(menuSearch);
                MenuSearch_Clicked(null, EventArgs.Empty);
            }
            else
            {
                menuSearch.Clicked += MenuSearch_Clicked;
            }

            searchbar.Placeholder = AppResources.Search_PlaceHolder;
            searchbar.SearchButtonPressed += Searchbar_SearchButtonPressed;
            searchbar.BackgroundColor = config.menuToolbar.Search.GetBackgroundColor();
            searchbar.TextColor = config.menuToolbar.Search.GetTextColor();
            searchbar.PlaceholderColor = config.menuToolbar.Search.GetPlaceHolderTextColor();
            searchbar.Text = string.IsNullOrWhiteSpace(config.datas.currentSearch) ? "" : config.datas.currentSearch;

            // The QR image inside the search area reuses the same scan handler as the toolbar
            // button.
            if(config.menuToolbar.QrCode.enabled)
            {
                qrcodeSearch.Source = config.menuToolbar.QrCode.GetIconPreference();
                qrcodeSearch.BackgroundColor = Color.Transparent;
                TapGestureRecognizer tap = new TapGestureRecognizer();
                tap.Tapped += MenuQR_Clicked;
                qrcodeSearch.GestureRecognizers.Add(tap);
            }
        }

        void Searchbar_SearchButtonPressed(object sender, EventArgs e)
        {
            OnAction("startloading");
            var searchQuery = searchbar.Text;
            // The chained assignment gives the web view the raw action value. Only Url applies the
            // siteurl fallback when the action is blank.
            hybridWebView.Uri = Url = AppSettings.GetConfiguration(false).menuToolbar.Search.action;
            hybridWebView.SearchQuery = SearchQuery = searchQuery;
            // A typed search always clears the barcode flag, so the web view receives false.
            if (SearchTextBarCode)
            {
                SearchTextBarCode = false;
            }
            hybridWebView.SearchTextBarCode = SearchTextBarCode;
            // When search is not always opened, this toggle hides the bar after the search is
            // submitted.
            MenuSearch_Clicked(ToolbarItems.FirstOrDefault(x => ((CustomToolbarItem)x).Is(ToolbarMenuButtons.ButtonsType.search)), new EventArgs());
        }

        void MenuSearch_Clicked(object sender, EventArgs e)
        {
            // In toggle mode visibility flips. In always-opened mode the bar is forced visible and
            // refilled with SearchQuery, unless the query is blank, came from a barcode, or its
            // lowercased text starts with the configured siteurl; in those cases the text is
            // emptied.
            if (!AppSettings.GetConfiguration(false).menuToolbar.Search.alwaysOpened)
            {
                searchbar.IsVisible = !searchbar.IsVisible;
            }
            else
            {
                searchbar.IsVisible = true;
                searchbar.Text = (string.IsNullOrWhiteSpace(SearchQuery) ? string.Empty : (SearchQuery.ToLower().StartsWith(new AppConfig().GetValue(AppConfig.Keys.siteurl, "")) || SearchTextBarCode ? string.Empty : SearchQuery));
            }

            // The QR image is shown only while the bar is visible and QR is enabled.
            qrcodeSearch.IsVisible = searchbar.IsVisible && AppSettings.GetConfiguration(false).menuToolbar.QrCode.enabled;

            // A null sender means there is no toolbar item to update. Otherwise the item is cast
            // to CustomToolbarItem.
            if (sender != null)
            {
                ((CustomToolbarItem)sender).SetIcon(searchbar.IsVisible);
            }

            if (searchbar.IsVisible)
            {
                searchbar.Focus();
            }
        }

        /// <summary>
        /// Works like a typed search, but keeps SearchTextBarCode as the caller set it so the web
        /// view can tell a scanned query apart.
        /// </summary>
        public void SearchBarCode(string search)
        {
            OnAction("startloading");
            hybridWebView.Uri = Url = AppSettings.GetConfiguration(false).menuToolbar.Search.action;
            hybridWebView.SearchQuery = SearchQuery = search;
            hybridWebView.SearchTextBarCode = SearchTextBarCode;


            // With search disabled, no toolbar item exists, so a null sender is passed.
            if (AppSettings.GetConfiguration(false).menuToolbar.Search.enabled)
            {
                MenuSearch_Clicked(ToolbarItems.FirstOrDefault(x => ((CustomToolbarItem)x).Is(ToolbarMenuButtons.ButtonsType.search)), new EventArgs());
            }
            else
            {
                MenuSearch_Clicked(null, new EventArgs());
            }
        }

        /// <summary>
        /// Shows the spinner, then the web view's logout callback sends "loaded", which also fires
        /// any pending OnFinish, before onFinish runs.
        /// </summary>
        internal void Logout(Action onFinish)
        {
            OnAction("startloading");

            hybridWebView.Logout(() =>
            {
                OnAction("loaded");
                onFinish?.Invoke();
            });
        }


        /// <summary>
        /// On iOS navigation is delegated to the main StartAppPage with an empty first argument. On
        /// Android the URL loads in this web view. Other platforms do nothing.
        /// </summary>
        public void ChangePage(string url)
        {
            switch (Device.RuntimePlatform)
            {
                case Device.iOS:
                    ((StartAppPage)App.Current.MainPage).LoadPage("", url);
                    break;
                case Device.Android:
                    OnAction("startloading");
                    hybridWebView.Uri = Url = url;
                    hybridWebView.LoadPage = true;
                    break;
            }
        }

        internal void RefreshApp()
        {
            // Runs on the main thread, and any exception from the web view refresh is only logged.
            Device.BeginInvokeOnMainThread(() =>
            {
                try
                {
                    hybridWebView.RefreshApp();
                }catch(Exception ex)
                {
                    Console.WriteLine(ex);
                }
                
            });

        }


        /// <summary>
        /// Called from OnAppearing to reapply the configured colours, rebuild the bottom bar and
        /// reset the padding.
        /// </summary>
        internal void ReBindBottomMenu()
        {
            BackgroundColor = AppSettings.GetConfiguration(false).appearence.navpage.GetBackGroundColor();
            Content.BackgroundColor = AppSettings.GetConfiguration(false).appearence.page.GetBackGroundColor();
            BindBottomMenu();
            try
            {
                if (Device.RuntimePlatform == Device.iOS)
                {
                    Padding = On<iOS>().SafeAreaInsets();
                }
                else
                {
                    Padding = new Thickness(0.0, 0.0, 0.0, 0.0);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }

        /// <summary>
        /// Row 0 of the grid holds the web view, spinner, search bar and QR image, and row 1 holds
        /// the bar. If the navbar is hidden or has no items, nothing changes, including any bar
        /// built earlier.
        /// </summary>
        internal void BindBottomMenu()
        {
            var config = AppSettings.GetConfiguration(false);

            if (config.appearence.navbar.isVisible)
            {
                var menuitemsVisibles = config.menuBarItemsToShow().ToList();
                if (menuitemsVisibles.Count > 0)
                {
                    
                    // Each visible item gets one column of default width, so the items share the
                    // width equally.
                    gridView.ColumnDefinitions = new ColumnDefinitionCollection();
                    for (int o = 0; o < menuitemsVisibles.Count; o++)
                    {
                        gridView.ColumnDefinitions.Add(new ColumnDefinition());
                    }


                    bool isImageVisible = menuitemsVisibles.Any(x => x.barShowIcon && !string.IsNullOrWhiteSpace(x.imgBarToShow));
                    bool isTextVisible = menuitemsVisibles.Any(x => x.barShowText && !string.IsNullOrWhiteSpace(x.title));

                    // Base height is 24 on phones and 32 on tablets, doubled when both icons and
                    // text show. Spacing is 4 either way, so a phone row with both is 48 + 4 = 52.
                    int height = Device.Idiom == TargetIdiom.Tablet ? 32 : 24;
                    int space = Device.Idiom == TargetIdiom.Tablet ? 4 : 4;
                    if (isImageVisible && isTextVisible)
                    {
                        height *= 2;
                    }

                    // On a rebuild the old second row is dropped along with every child except the
                    // four fixed views. This assumes at most one extra row exists.
                    if (gridView.RowDefinitions.Count > 1)
                    {

                        gridView.RowDefinitions.RemoveAt(1);
                        var barViews = gridView.Children.Where(x => x != activityIndicator && x != hybridWebView && x != searchbar && x != qrcodeSearch).ToList();
                        while (barViews.Count > 0)
                        {
                            gridView.Children.Remove(barViews.First());
                            barViews.RemoveAt(0);
                        }
                    }
                    gridView.RowDefinitions.Add(new RowDefinition { Height = new GridLength(height + space) });

                    // The fixed views span every column so they stay full-width above the bar.
                    Grid.SetColumnSpan(hybridWebView, menuitemsVisibles.Count);

                    Grid.SetColumnSpan(activityIndicator, menuitemsVisibles.Count);

                    if (config.menuToolbar.QrCode.enabled)
                    {
                        // The QR image sits in the last column, overlapping the right end of the
                        // search bar.
                        Grid.SetColumn(qrcodeSearch, menuitemsVisibles.Count - 1);
                        Grid.SetColumnSpan(searchbar, menuitemsVisibles.Count);
                    }
                    else
                    {
                        Grid.SetColumnSpan(searchbar, menuitemsVisibles.Count);
                    }

                    // A background box is added to row 1 before the items, so the items are drawn
                    // on top of it.
                    BoxView bv = new BoxView
                    {
                        HorizontalOptions = new LayoutOptions(LayoutAlignment.Fill, true),
                        VerticalOptions = new LayoutOptions(LayoutAlignment.Fill, true),
                        BackgroundColor = config.appearence.navbar.GetBackGroundColor()
                    };
                    int x = 0;

                    gridView.Children.Add(bv, 0, 1);
                    Grid.SetColumnSpan(bv, menuitemsVisibles.Count);

                    // One recognizer instance is shared by every item view. The tapped view must
                    // be an Actionable whose Item is passed to the main page's LoadPage.
                    TapGestureRecognizer tap = new TapGestureRecognizer();
                    tap.Tapped += (sender, e) =>
                    {
                        var item = ((Actionable)sender).Item;
                        ((StartAppPage)Xamarin.Forms.Application.Current.MainPage).LoadPage(item);

                    };

                    foreach (var itemmenu in menuitemsVisibles)
                    {
                        // When any item has an icon, every item gets an image stack, even items
                        // with barShowIcon false, whose image has no source.
                        if (isImageVisible)
                        {
                            ActionImage img = new ActionImage();
                            if (itemmenu.barShowIcon)
                            {
                                img.Source = itemmenu.ImageBar;
                            }


                            img.HorizontalOptions = new LayoutOptions(LayoutAlignment.Center, false);
                            // Phone with icons and text: 48 / 2 - 3 - 4 = 17. Phone with icons
                            // only: 24 - 3 - 4 = 17. Tablet with both: 64 / 2 - 7 = 25.
                            img.HeightRequest = ((isImageVisible && isTextVisible) ? height / 2 : height) - 3 - space;
                            img.VerticalOptions = new LayoutOptions(LayoutAlignment.Center, false);
                            img.Aspect = Aspect.AspectFit;
                            img.BackgroundColor = config.appearence.navbar.GetImageBgColor();
                            img.GestureRecognizers.Add(tap);
                            img.Item = itemmenu;

                            BoxView upbox = new BoxView();
                            upbox.HorizontalOptions = new LayoutOptions(LayoutAlignment.Fill, true);
                            upbox.HeightRequest = 2;

                            BoxView downbox = new BoxView();
                            downbox.HorizontalOptions = new LayoutOptions(LayoutAlignment.Fill, true);
                            downbox.HeightRequest = 2;
                            StackLayout stack = new StackLayout();
                            stack.Margin = new Thickness(0, 1, 0, 0);
                            stack.BackgroundColor = config.appearence.navbar.GetImageBgColor();
                            stack.HorizontalOptions = LayoutOptions.FillAndExpand;
                            stack.VerticalOptions = LayoutOptions.FillAndExpand;
                            stack.Children.Add(upbox);
                            stack.Children.Add(img);

                            gridView.Children.Add(stack, x, 1);
                        }

                        if (isTextVisible)
                        {
                            ActionLabel label = new ActionLabel();
                            label.HorizontalOptions = new LayoutOptions(LayoutAlignment.Fill, true);
                            label.HorizontalTextAlignment = TextAlignment.Center;
                            label.VerticalTextAlignment = TextAlignment.Center;
                            label.VerticalOptions = new LayoutOptions(LayoutAlignment.End, true);
                            label.Margin = new Thickness(0, isImageVisible ? 0 : 0, 0, 0);
                            // Half the doubled height when icons also show, for example 24 on a
                            // phone.
                            label.HeightRequest = (isImageVisible && isTextVisible) ? height / 2 : height;
                            if (itemmenu.barShowText)
                            {
                                label.Text = string.IsNullOrWhiteSpace(itemmenu.title) ? "" : itemmenu.title;
                            }

                            // Selected and unselected items differ only in text colour, and font
                            // size and background are the same.
                            if (itemmenu.isSelected())
                            {
                                label.FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label));
                                label.TextColor = config.appearence.navbar.GetButtonTextSelColor();
                                label.BackgroundColor = config.appearence.navbar.GetButtonBgColor();
                            }
                            else
                            {
                                label.FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label));
                                label.TextColor = config.appearence.navbar.GetButtonTextColor();
                                label.BackgroundColor = config.appearence.navbar.GetButtonBgColor();
                            }
                            label.Item = itemmenu;
                            label.GestureRecognizers.Add(tap);

                            gridView.Children.Add(label, x, 1);
                        }
                        // The column index advances for every item, whether or not it added any
                        // views.
                        x++;
                    }
                }
            }
        }

        private void OnAction(string action)
        {
            // The current Url is recorded as LastUrl on every action, including unrecognised
            // strings.
            StartAppPageMenuItems.LastUrl = Url;
            if (action == "loaded")
            {
                Opacity = 1.0;
                activityIndicator.IsVisible = false;
                OnFinish?.Invoke();
                // Cleared after invoking so a later "loaded" does not repeat the callback.
                OnFinish = null;
            }
            if (action == "refresh")
            {
                ((StartAppPage)App.Current.MainPage).ReloadItems();
            }

            if (action == "startloading")
            {
                activityIndicator.IsVisible = true;
                Opacity = 0.5;
            }
        }


        protected override void OnAppearing()
        {
            base.OnAppearing();
            // The page's state is pushed into the web view each time the page appears, and then
            // the bottom bar is rebuilt.
            hybridWebView.SearchQuery = SearchQuery;
            hybridWebView.Uri = Url;
            hybridWebView.SearchTextBarCode = SearchTextBarCode;
            ReBindBottomMenu();

            // When the back button is kept, its title is set to empty.
            if (AppSettings.GetConfiguration(false).hideBackButton)
            {
                Xamarin.Forms.NavigationPage.SetHasBackButton(this, false);
            }
            else
            {
                Xamarin.Forms.NavigationPage.SetBackButtonTitle(this, "");
            }

            if (Device.RuntimePlatform == Device.iOS)
            {
                Padding = On<iOS>().SafeAreaInsets();
            }
            else
            {
                Padding = new Thickness(0.0, 0.0, 0.0, 0.0);
            }
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
        }

        public override bool ConnectivityChanged(ConnectivityChangedEventArgs e)
        {
            // Asks the main page to reload its items when internet access is present. The method
            // returns true only when there is no internet access.
            if (Connectivity.NetworkAccess == NetworkAccess.Internet)
            {
                OnAction("refresh");
            }
            return Connectivity.NetworkAccess != NetworkAccess.Internet;
        }

    }
}
