/*
 * Builds the off-canvas menu page from the app configuration and shows it in one ListView, either
 * as one row per menu item or as rows that hold two items, depending on the configured show mode.
 * A nested view model loads the items and, in any mode other than List, regroups them into pairs.
 * The page's MenuItems and MenuItemsPair properties forward to that view model through
 * BindingContext. SetSelectedAction supplies the selection callback; in Buttons mode it only
 * reaches rows created after it is called.
 */
using dorlaro.models;
using static dorlaro.models.Appearence.OffCanvas;
using dorlaro.res;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;

namespace dorlaro {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class StartAppPageMaster: ContentPage {
        /// <summary>
        /// Set to the XAML-defined MenuItemsListView in the constructor; null before that.
        /// </summary>
        public Xamarin.Forms.ListView ListView;
        /// <summary>
        /// Null until SetSelectedAction is called, so selections made earlier do nothing.
        /// </summary>
        private Action<StartAppPageMenuItem> ItemSelected;
        /// <summary>
        /// If BindingContext is null or not a StartAppPageMasterViewModel, the getter swallows the
        /// exception and returns null.
        /// </summary>
        public ObservableCollection<StartAppPageMenuItemPair> MenuItemsPair {
            get { 
                try {
                    return ((StartAppPageMasterViewModel)BindingContext).MenuItemsPair;
                } catch (Exception e) {
                    
                }
                return null;
            }

            // After forwarding, on iOS the padding becomes the safe-area value with left, right
            // and bottom set to 0 and top set to 32, which gives (0, 32, 0, 0).
            set { 
                try {
                    ((StartAppPageMasterViewModel)BindingContext).MenuItemsPair = value;
                    if (Device.RuntimePlatform == Device.iOS)
                    {
                        try
                        {
                            var thickness = this.On<iOS>().SafeAreaInsets();
                            thickness.Left = 0;
                            thickness.Right = 0;
                            thickness.Top = 32;
                            thickness.Bottom = 0;
                            this.Padding = thickness;
                        }
                        catch (Exception e)
                        {
                            Console.WriteLine(e);
                        }
                    }
                } catch (Exception e) {
                    Console.WriteLine(e);
                }
            }
        }

        /// <summary>
        /// Setting this goes through the view model's MenuItems setter, so in non-List modes it
        /// also rebuilds MenuItemsPair.
        /// </summary>
        public ObservableCollection<StartAppPageMenuItem> MenuItems {
            get { 
                try {
                    return ((StartAppPageMasterViewModel)BindingContext).MenuItems;
                } catch (Exception e) {
                    
                }
                return null;
            }

            set
            {
                try
                {
                    ((StartAppPageMasterViewModel)BindingContext).MenuItems = value;
                    if (Device.RuntimePlatform == Device.iOS)
                    {
                        try
                        {
                            var thickness = this.On<iOS>().SafeAreaInsets();
                            thickness.Left = 0;
                            thickness.Right = 0;
                            thickness.Top = 32;
                            thickness.Bottom = 0;
                            this.Padding = thickness;
                        }
                        catch (Exception e)
                        {
                            Console.WriteLine(e);
                        }
                    }
                }
                catch (Exception e)
                {
                    Console.WriteLine(e);
                }
            }
        }
        
        public StartAppPageMaster() {
            // Must run first, because MenuItemsListView, LayoutList and MenuLogo are created here.
            InitializeComponent();

            var masterPageItems = new StartAppPageMasterViewModel();
            BindingContext = masterPageItems;
            ListView = MenuItemsListView;

            // The show mode is read only once, so a later configuration change does not rebind
            // this page.
            ShowMode showMode = AppSettings.GetConfiguration().appearence.offcanvas.showModeType;
            switch (showMode) {
                case ShowMode.List:
                    // Both ListView.ItemSelected and OffCanvasList rows are wired here.
                    this.ListView.SetBinding(ItemsView<Xamarin.Forms.Cell>.ItemsSourceProperty, "MenuItems");
                    ListView.ItemTemplate = new DataTemplate(() => new components.OffCanvasList());
                    // The ItemSelected field is read when the event fires, so a callback set later
                    // still works. A selected item that is not a StartAppPageMenuItem is passed on
                    // as null.
                    ListView.ItemSelected += (sender, e) => ItemSelected?.Invoke(e.SelectedItem as StartAppPageMenuItem);
                    break;
                case ShowMode.Buttons:
                    this.ListView.SetBinding(ItemsView<Xamarin.Forms.Cell>.ItemsSourceProperty, "MenuItemsPair");
                    // The field is read each time a row is created, so rows created before
                    // SetSelectedAction get a null callback.
                    ListView.ItemTemplate = new DataTemplate(() => new components.OffCanvasButtons() { ItemSelected = ItemSelected });
                    // ShowMode values other than List and Buttons leave the ListView without an
                    // ItemsSource or template.
                    break;
            }

            // The chained assignment gives the page and the list the same configured color, and
            // LayoutList then gets it too.
            var colorParameter = this.BackgroundColor = ListView.BackgroundColor = AppSettings.GetConfiguration().appearence.offcanvas.GetBackGroundColor();
            LayoutList.BackgroundColor = colorParameter;

            this.MenuLogo.Margin = new Thickness(5, 12, 5, 5);
            this.On<iOS>().SetUseSafeArea(true);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Reapplied each time the page appears, so a changed background color shows up without
            // rebuilding the page.
            var colorParameter = this.BackgroundColor = ListView.BackgroundColor = AppSettings.GetConfiguration().appearence.offcanvas.GetBackGroundColor();
            LayoutList.BackgroundColor = colorParameter;
        }

        public class StartAppPageMasterViewModel : INotifyPropertyChanged {
            private ObservableCollection<StartAppPageMenuItem> _MenuItems;
            private ObservableCollection<StartAppPageMenuItemPair> _MenuItemsPair;
            public ObservableCollection<StartAppPageMenuItem> MenuItems {
                get
                {
                    return _MenuItems;
                }
                // In List mode only MenuItems is announced. Otherwise the pairs are rebuilt, and
                // only the MenuItemsPair setter raises a change. A null value in that case makes
                // GetPair throw.
                set {
                    _MenuItems = value;
                    var showMode = AppSettings.GetConfiguration().appearence.offcanvas.showModeType;
                    switch (showMode) {
                        case ShowMode.List:
                            OnPropertyChanged("MenuItems");
                            break;
                        default:
                            MenuItemsPair = GetPair();
                            break;
                    }
                }
            }
            public ObservableCollection<StartAppPageMenuItemPair> MenuItemsPair {
                get { 
                    return _MenuItemsPair;
                }

                set {
                    _MenuItemsPair = value;
                    OnPropertyChanged("MenuItemsPair");
                }
            }

            public string AppTitle { get; set; }

            /// <summary>
            /// An empty or whitespace logo hides the logo and makes MenuLogoImage null.
            /// </summary>
            private string _Logo = "";

            public bool MenuLogoVisible {
                get {
                    return !string.IsNullOrWhiteSpace(_Logo);
                }
            }
            public ImageSource MenuLogoImage {
                get {
                    if (string.IsNullOrWhiteSpace(_Logo)) return null;
                    // The text must form an absolute URI, otherwise the Uri constructor throws.
                    return ImageSource.FromUri(new Uri(_Logo));
                }
            }

            public StartAppPageMasterViewModel() {
                AppTitle = AppResources.Menu_Menu;

                // If the configuration or item loading throws, the error is logged and _Logo stays
                // empty, so the logo is hidden.
                try {
                    var config = AppSettings.GetConfiguration();
                    MenuItems = new ObservableCollection<StartAppPageMenuItem>(config.menuOcItemsToShow());
                    _Logo = config.logo;
                } catch (Exception e) {
                    Console.WriteLine(e);
                }
            }

            public event PropertyChangedEventHandler PropertyChanged;

            private void OnPropertyChanged([CallerMemberName] string propertyName = "") {
                // The handler is copied to a local first so that it cannot become null between the
                // check and the call.
                var changed = PropertyChanged;
                if (changed == null) return;

                changed.Invoke(this, new PropertyChangedEventArgs(propertyName));
            }
        
            /// <summary>
            /// Items alternate between item1 of a new pair and item2 of the last pair. For A, B, C
            /// this gives (A, B) and (C, null); no items give an empty collection.
            /// </summary>
            private ObservableCollection<StartAppPageMenuItemPair> GetPair() {
                bool first = true;
                var pairs = new ObservableCollection<StartAppPageMenuItemPair>();
                foreach (var item in _MenuItems) {
                    if (first) pairs.Add(new StartAppPageMenuItemPair() { item1 = item }); else pairs.Last().item2 = item;
                    first = !first;
                }
                return pairs;
            }
        }

        /// <summary>
        /// Stores the callback used by both show modes; see the note on row creation in Buttons
        /// mode.
        /// </summary>
        internal void SetSelectedAction(Action<StartAppPageMenuItem> itemSelected)
        {
            this.ItemSelected = itemSelected;
        }
    }
}
