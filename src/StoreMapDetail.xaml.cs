/*
 * Shows a map with store pins read from the app configuration, beside or stacked with optional
 * store and customer lists, laid out one way on phones and another on larger screens. The
 * constructor builds the two search bars, then InitMap arranges the grid, the tab labels and the
 * store pins. Once a user position arrives, UpdatePosition recenters the map, sets each pin's
 * Center to that position and rebuilds both lists from the stores and customers properties.
 * Picking a list row zooms to its pin, and a customer with no pin yet is geocoded by Discover and
 * added as a pin. Repeated position requests are held back by _PositionAcquired, and a failed
 * request leaves the page only once, guarded by _PopDone.
 */
using dorlaro.services;

using Plugin.Geolocator;
using Plugin.Geolocator.Abstractions;

using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;

using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.Maps;
using Position = Xamarin.Forms.Maps.Position;

namespace dorlaro
{

  [XamlCompilation(XamlCompilationOptions.Compile)]
  public partial class StoreMapDetail : models.PwContentPage
  {

    #region private & protected members

    /// <summary>
    /// Created once by InitMap; the customers property reads its pins without a null check, so it
    /// must exist before that property is read.
    /// </summary>
    private components.RouteMap _Map;
    /// <summary>
    /// Null until the first successful fix; OnAppearing uses it to decide whether to subscribe to
    /// position updates itself.
    /// </summary>
    private Plugin.Geolocator.Abstractions.Position _PositionUser;
    private Geocoder geoCoder;

    private bool StoresEnabled { get; set; }
    private bool CustomersEnabled { get; set; }

    /// <summary>
    /// Makes InitMap run its body only once.
    /// </summary>
    private bool _MapInitialized = false;
    /// <summary>
    /// Ensures a failed position request pops the page only once, even if the request fails again
    /// later.
    /// </summary>
    private bool _PopDone = false;
    /// <summary>
    /// Set before the position request is awaited, so a second caller returns early instead of
    /// starting another request; AfterPermission clears it to force a new request.
    /// </summary>
    private bool _PositionAcquired = false;

    /// <summary>
    /// Built in code and used as list headers; their Text filters the rows produced by the stores
    /// and customers properties.
    /// </summary>
    private SearchBar _StoreSearchBar;
    private SearchBar _CustomerSearchBar;

    #endregion

    #region constructors

    public StoreMapDetail ()
    {
      // Must run first, because listStores, listCustomers and gridmap come from the XAML.
      InitializeComponent();

      _StoreSearchBar = new SearchBar {
        HorizontalOptions = LayoutOptions.FillAndExpand,
        IsVisible = true,
        VerticalOptions = LayoutOptions.End,
        HeightRequest = 30
      };
      _StoreSearchBar.TextChanged += storeSearchBar_TextChanged;
      listStores.Header = _StoreSearchBar;

      _CustomerSearchBar = new SearchBar {
        HorizontalOptions = LayoutOptions.FillAndExpand,
        IsVisible = true,
        VerticalOptions = LayoutOptions.End,
        HeightRequest = 30
      };
      _CustomerSearchBar.TextChanged += searchbarCustomers_TextChanged;
      listCustomers.Header = _CustomerSearchBar;

      // Runs after both search bars exist, because InitMap sets their visibility and height.
      InitMap();
    }

    private void InitMap()
    {
      if(_MapInitialized) return;
      _MapInitialized = true;

      geoCoder = new Geocoder();

      _Map = new components.RouteMap {
        IsShowingUser = true,
        VerticalOptions = LayoutOptions.FillAndExpand,
        HorizontalOptions = LayoutOptions.FillAndExpand,
        Margin = new Thickness(0),
        AfterPermission = async () => {
          _PositionAcquired = false;
          await AcquirePositionAsync();
          return;
        }
      };

      var config = models.AppSettings.GetConfiguration();
      BackgroundColor = config.appearence.maps.GetBgColor();
      // The configured map type is stored as a number and cast straight to the MapType enum.
      _Map.MapType = (MapType)config.appearence.maps.mapType;
      listStores.BackgroundColor = config.appearence.maps.GetStoresBgColor();
      listStores.ItemSelected += ListStores_ItemSelected;
      listCustomers.ItemSelected += ListCustomers_ItemSelected;
      listCustomers.BackgroundColor = config.appearence.maps.GetCustomersBgColor();

      // A list is enabled only when the configuration has at least one entry. Its search bar shows
      // only above 10 entries; with 8 stores it is hidden and its height set to 0, so the header
      // takes no space.
      StoresEnabled = (config.datas.stores != null && config.datas.stores.Count > 0);
      if(StoresEnabled) {
        _StoreSearchBar.IsVisible = config.datas.stores.Count > 10;
        if(!_StoreSearchBar.IsVisible) _StoreSearchBar.HeightRequest = 0;
      }

      CustomersEnabled = (config.datas.customers != null && config.datas.customers.Count > 0);
      if(CustomersEnabled) {
        _CustomerSearchBar.IsVisible = config.datas.customers.Count > 10;
        if(!_CustomerSearchBar.IsVisible) _CustomerSearchBar.HeightRequest = 0;
      }

      listStores.IsVisible = StoresEnabled;
      listCustomers.IsVisible = CustomersEnabled;

      // Phone layout adds a 30-unit tab row: the map label goes in column 0, stores in 1 and
      // customers in 2. The map and both lists share row 1 across every column, and the Show
      // methods switch which one is visible.
      if(Device.Idiom == TargetIdiom.Phone) {

        gridmap.RowDefinitions.Insert(0, new RowDefinition { Height = new GridLength(30) });

        var mapBtn = new Label {
          VerticalOptions = LayoutOptions.FillAndExpand,
          HorizontalOptions = LayoutOptions.FillAndExpand,
          VerticalTextAlignment = TextAlignment.Center,
          HorizontalTextAlignment = TextAlignment.Center,
          Text = res.AppResources.StoreMap_Map,
          TextColor = config.appearence.maps.GetButtonTextColor(),
          BackgroundColor = config.appearence.maps.GetButtonBgColor()
        };
        var mapTap = new TapGestureRecognizer();
        mapTap.Tapped += ShowMap;
        mapBtn.GestureRecognizers.Add(mapTap);
        gridmap.Children.Add(mapBtn, 0, 0);
        if(StoresEnabled) {
          var storeBtn = new Label {
            VerticalOptions = LayoutOptions.FillAndExpand,
            HorizontalOptions = LayoutOptions.FillAndExpand,
            VerticalTextAlignment = TextAlignment.Center,
            HorizontalTextAlignment = TextAlignment.Center,
            Text = res.AppResources.StoreMap_Stores,
            TextColor = config.appearence.maps.GetButtonTextColor(),
            BackgroundColor = config.appearence.maps.GetButtonBgColor()
          };
          var storeTap = new TapGestureRecognizer();
          storeTap.Tapped += ShowStore;
          storeBtn.GestureRecognizers.Add(storeTap);
          gridmap.Children.Add(storeBtn, 1, 0);
          // With stores only, the third column is dropped so the two tabs split the width.
          if(!CustomersEnabled) gridmap.ColumnDefinitions.RemoveAt(2);
        }
        if(CustomersEnabled) {
          var custoBtn = new Label {
            VerticalOptions = LayoutOptions.FillAndExpand,
            HorizontalOptions = LayoutOptions.FillAndExpand,
            VerticalTextAlignment = TextAlignment.Center,
            HorizontalTextAlignment = TextAlignment.Center,
            Text = res.AppResources.StoreMap_Customers,
            TextColor = config.appearence.maps.GetButtonTextColor(),
            BackgroundColor = config.appearence.maps.GetButtonBgColor()
          };
          var custoTap = new TapGestureRecognizer();
          custoTap.Tapped += ShowCustomers;
          custoBtn.GestureRecognizers.Add(custoTap);
          // Without stores, the customer tab moves to column 1 and the unused third column is
          // removed.
          gridmap.Children.Add(custoBtn, StoresEnabled ? 2 : 1, 0);
          if(!StoresEnabled) gridmap.ColumnDefinitions.RemoveAt(2);
        }

        gridmap.Children.Add(_Map, 0, 1);
        Grid.SetRow(listStores, 1);
        Grid.SetColumn(listStores, 0);
        Grid.SetRow(listCustomers, 1);
        Grid.SetColumn(listCustomers, 0);
        // The spans are set after any column removal, so the map and the lists each cover every
        // remaining column of the shared cell.
        Grid.SetColumnSpan(_Map, gridmap.ColumnDefinitions.Count);
        Grid.SetColumnSpan(listStores, gridmap.ColumnDefinitions.Count);
        Grid.SetColumnSpan(listCustomers, gridmap.ColumnDefinitions.Count);
      }
      else if(StoresEnabled && CustomersEnabled) {
        gridmap.RowDefinitions.Insert(0, new RowDefinition { Height = new GridLength(30) });

        var listwidth = 300;
        gridmap.ColumnDefinitions[1].Width =
        gridmap.ColumnDefinitions[2].Width = listwidth / 2;

        // The variable is reused, but each label receives its own recognizer instance.
        TapGestureRecognizer listToggle = null;
        var storeBtn = new Label {
          VerticalOptions = LayoutOptions.FillAndExpand,
          HorizontalOptions = LayoutOptions.FillAndExpand,
          VerticalTextAlignment = TextAlignment.Center,
          HorizontalTextAlignment = TextAlignment.Center,
          Text = res.AppResources.StoreMap_Stores,
          TextColor = config.appearence.maps.GetButtonTextColor(),
          BackgroundColor = config.appearence.maps.GetButtonBgColor()
        };
        listToggle = new TapGestureRecognizer();
        listToggle.Tapped += ShowStore;
        storeBtn.GestureRecognizers.Add(listToggle);
        gridmap.Children.Add(storeBtn, 1, 0);
        var custoBtn = new Label {
          VerticalOptions = LayoutOptions.FillAndExpand,
          HorizontalOptions = LayoutOptions.FillAndExpand,
          VerticalTextAlignment = TextAlignment.Center,
          HorizontalTextAlignment = TextAlignment.Center,
          Text = res.AppResources.StoreMap_Customers,
          TextColor = config.appearence.maps.GetButtonTextColor(),
          BackgroundColor = config.appearence.maps.GetButtonBgColor()
        };
        listToggle = new TapGestureRecognizer();
        listToggle.Tapped += ShowCustomers;
        custoBtn.GestureRecognizers.Add(listToggle);
        gridmap.Children.Add(custoBtn, 2, 0);

        gridmap.Children.Add(_Map, 0, 0);
        Grid.SetRowSpan(_Map, gridmap.RowDefinitions.Count);

        Grid.SetRow(listStores, 1);
        Grid.SetRow(listCustomers, 1);
        Grid.SetColumn(listStores, 1);
        Grid.SetColumn(listCustomers, 1);
        Grid.SetColumnSpan(listStores, gridmap.ColumnDefinitions.Count - 1);
        Grid.SetColumnSpan(listCustomers, gridmap.ColumnDefinitions.Count - 1);
        // Only the store list shows at first; the tabs switch between the two lists.
        listCustomers.IsVisible = false;
      }
      else {
        // Larger screen with at most one list: column 1 becomes 300 wide, column 2 is removed, and
        // both lists sit in the same cell; the visibility set earlier decides which one appears.
        var listwidth = 300;
        gridmap.ColumnDefinitions[1].Width = listwidth;
        gridmap.ColumnDefinitions.RemoveAt(2);

        gridmap.Children.Add(_Map, 0, 0);
        Grid.SetRow(listStores, 0);
        Grid.SetRow(listCustomers, 0);
        Grid.SetColumn(listStores, 1);
        Grid.SetColumn(listCustomers, 1);
      }
      // Uses the column count after the layout branches have removed any columns.
      Grid.SetColumnSpan(activityIndicator, gridmap.ColumnDefinitions.Count);
      Opacity = 1;

      // init stores
      config = models.AppSettings.GetConfiguration();
      // Only stores get pins here; customers get pins later through Discover. Coordinates may use
      // a comma, which is replaced before the invariant parse, so "45,12" becomes 45.12. A store
      // whose coordinates fail to parse is logged and skipped, and the rest are still added.
      if(config.datas.stores != null) {
        foreach(var store in config.datas.stores) {
          try {
            var pin = new components.PinMarker {
              Identifier = store.id,
              PinType = components.PinMarker.PinTypeEnum.Store,
              Type = PinType.Place,
              Position = new Position(
                double.Parse(store.lat.Replace(",", "."), System.Globalization.CultureInfo.InvariantCulture),
                double.Parse(store.lng.Replace(",", "."), System.Globalization.CultureInfo.InvariantCulture)
              ),
              Label = store.title,
              Address = store.address,
              Link = store.link
            };
            _Map.Pins.Add(pin);
          }
          catch(Exception ex) {
            Console.WriteLine(ex);
          }
        }
      }
    }

    /// <summary>
    /// Finds the pin with the same type and identifier, then zooms to a radius of twice its
    /// Distance in kilometres (Distance 3 gives 6 km), opens it and shows the map on phones. The
    /// null check stops the reset at the end from re-running this handler.
    /// </summary>
    private void ListStores_ItemSelected(object sender, SelectedItemChangedEventArgs e)
    {
      if(e.SelectedItem == null) return;

      // retreive collection
      components.PinMarkerCollection marker = e.SelectedItem as components.PinMarkerCollection;
      // retreive the map marker
      components.PinMarker pinSelected = _Map.Pins.FirstOrDefault((p) => ((components.PinMarker)p).PinType == marker.PinType && ((components.PinMarker)p).Identifier == marker.Identifier) as components.PinMarker;
      if(pinSelected != null) {
        var dist = pinSelected.Distance * 2.0;
        _Map.MoveToRegion(MapSpan.FromCenterAndRadius(
            new Position(pinSelected.Center.Latitude, pinSelected.Center.Longitude), Distance.FromKilometers(dist)
          ));
        _Map.OpenPin = pinSelected;

        ShowMap(null, EventArgs.Empty);
      }
      // Clearing the selection lets the same row be picked again.
      listStores.SelectedItem = null;
    }

    /// <summary>
    /// Same zoom as for stores when the customer already has a pin. Otherwise the address is
    /// geocoded, an alert is shown if that throws, and the list is rebuilt so the row shows the new
    /// pin's distance.
    /// </summary>
    private async void ListCustomers_ItemSelected(object sender, SelectedItemChangedEventArgs e)
    {
      if(e.SelectedItem == null) return;

      // retreive collection
      components.PinMarkerCollection marker = e.SelectedItem as components.PinMarkerCollection;
      // Cleared before any await, so the event this fires returns at the null check.
      listCustomers.SelectedItem = null;

      // retreive the map marker
      components.PinMarker pinSelected = _Map.Pins.FirstOrDefault((p) => ((components.PinMarker)p).PinType == marker.PinType && ((components.PinMarker)p).Identifier == marker.Identifier) as components.PinMarker;
      if(pinSelected != null) {
        var dist = pinSelected.Distance * 2.0;
        _Map.MoveToRegion(MapSpan.FromCenterAndRadius(
            new Position(pinSelected.Center.Latitude, pinSelected.Center.Longitude), Distance.FromKilometers(dist)
          ));
        _Map.OpenPin = pinSelected;

        ShowMap(null, EventArgs.Empty);
      }
      else {
        try
        {
          await Discover(marker);
        }
        catch (Exception) {
          await DisplayAlert(res.AppResources.Alert_Title, res.AppResources.Alert_AddressNotFound, "OK");
        }
        finally
        {
          listCustomers.ItemsSource = null;
          listCustomers.ItemsSource = this.customers;
        }
      }
    }

    #endregion

    #region properties

    /// <summary>
    /// A new collection is built on each read: store pins sorted by ascending Distance, kept only
    /// when their label contains the search text, ignoring case. It is empty until the map exists.
    /// </summary>
    public ObservableCollection<components.PinMarkerCollection> stores
    {
      get {
        ObservableCollection<components.PinMarkerCollection> coll = new ObservableCollection<components.PinMarkerCollection>();
        if(_Map != null) {
          foreach(components.PinMarker pin in _Map.Pins.Where((x) =>
              ((components.PinMarker)x).PinType == components.PinMarker.PinTypeEnum.Store
            ).OrderBy((o) => ((components.PinMarker)o).Distance)) {
            if(!string.IsNullOrWhiteSpace(_StoreSearchBar.Text) && !pin.Label.ToLower().Contains(_StoreSearchBar.Text.ToLower())) continue;
            coll.Add(components.PinMarkerCollection.FromPin(pin));
          }
        }
        return coll;
      }
    }

    /// <summary>
    /// Built from the configuration on each read, sorted by name and filtered by search text. Each
    /// entry is paired with its customer pin, or with null when it has not been geocoded yet. An
    /// entry that throws is logged and skipped.
    /// </summary>
    public ObservableCollection<components.PinMarkerCollection> customers
    {
      get
      {
        ObservableCollection<components.PinMarkerCollection> coll = new ObservableCollection<components.PinMarkerCollection>();
        var config = models.AppSettings.GetConfiguration();

        if(config.datas.customers == null) return coll;
        foreach(var customer in config.datas.customers.OrderBy((o) => o.name).ToList()) {
          try
          {
            if(!string.IsNullOrWhiteSpace(_CustomerSearchBar.Text) && !customer.name.ToLower().Contains(_CustomerSearchBar.Text.ToLower()))
              continue;

            coll.Add(components.PinMarkerCollection.FromCustomer(
                customer,
                _Map.Pins.FirstOrDefault(
                  (p) => ((components.PinMarker)p).PinType == components.PinMarker.PinTypeEnum.Customer && ((components.PinMarker)p).Identifier == customer.id
                )
              ));
          }
          catch(Exception ex) {
            Console.WriteLine(ex);
            }
        }
        return coll;
      }
    }

    /// <summary>
    /// When internet access returns, the main page, cast to StartAppPage, reloads its items. The
    /// result is true only while there is no internet access.
    /// </summary>
    public override bool ConnectivityChanged(ConnectivityChangedEventArgs e)
    {
      if(Connectivity.NetworkAccess == NetworkAccess.Internet)
        ((StartAppPage)App.Current.MainPage).ReloadItems();
      return !(Connectivity.NetworkAccess == NetworkAccess.Internet);
    }

    #endregion

    #region methods

    /// <summary>
    /// Flags the map to reload its pins.
    /// </summary>
    private void Pin_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
      _Map.LoadPins = true;
    }

    /// <summary>
    /// Processes on back button pressed.
    /// </summary>
    protected override bool OnBackButtonPressed()
    {
      // The pop is not awaited; returning true marks the back press as handled.
      Navigation.PopAsync();
      return true;
    }

    /// <summary>
    /// Processes on appearing.
    /// </summary>
    protected override async void OnAppearing()
    {
      base.OnAppearing();
      // Subscribes here only after an earlier fix. On the first visit AcquirePositionAsync
      // subscribes itself, and on later visits it returns early.
      if(_PositionUser != null) CrossGeolocator.Current.PositionChanged += Locator_PositionChanged;
      await AcquirePositionAsync();
    }

    protected override void OnDisappearing()
    {
      base.OnDisappearing();
      // Updates stop while the page is hidden, and OnAppearing adds the handler back.
      CrossGeolocator.Current.PositionChanged -= Locator_PositionChanged;
    }

    /// <summary>
    /// A timeout after 10 seconds or a denied permission lands in the catch. There
    /// _PositionAcquired stays true, so later calls return early until AfterPermission clears it.
    /// </summary>
    private async System.Threading.Tasks.Task AcquirePositionAsync()
    {
      try {
        if(_PositionAcquired) return;
        _PositionAcquired = true;

        if(Device.RuntimePlatform == Device.iOS)
          System.Threading.Thread.Sleep(200); // wait for mapView registration of permission

        IGeolocator locator = CrossGeolocator.Current;
        _PositionUser = await locator.GetPositionAsync(TimeSpan.FromSeconds(10));
        UpdatePosition(_PositionUser);

        activityIndicator.IsVisible = false;
        Opacity = 1;

        // Removing before adding keeps a single subscription even when OnAppearing already
        // attached the handler.
        locator.PositionChanged -= Locator_PositionChanged;
        locator.PositionChanged += Locator_PositionChanged;
      }
      catch(Exception ex) {
        if(!_PopDone) {
          _PopDone = true;
          MessageService.Current.LongAlert(res.AppResources.Permission_Location_CantContinue);
          await Navigation.PopAsync();
        }
        System.Console.WriteLine(ex);
      }
    }

    private void Locator_PositionChanged(object sender, PositionEventArgs e) {
      UpdatePosition(e.Position);
    }

    /// <summary>
    /// The zoom radius is the nearest pin's Distance plus 2 km, or 1 km when there are no pins; a
    /// nearest store 3.5 km away gives 5.5 km. Both lists are rebuilt, so the store order follows
    /// the new position.
    /// </summary>
    private void UpdatePosition(Plugin.Geolocator.Abstractions.Position position)
    {
      _Map.Center = new Xamarin.Forms.Maps.Position(position.Latitude, position.Longitude);

      foreach(Pin pin in _Map.Pins) {
        ((components.PinMarker)pin).Center = new Xamarin.Forms.Maps.Position(position.Latitude, position.Longitude);
      }

      var dist = 1.0;
      if(_Map.Pins.Count > 0) dist = _Map.Pins.Min((x) => ((components.PinMarker)x).Distance) + 2;

      _Map.MoveToRegion(MapSpan.FromCenterAndRadius(
        new Xamarin.Forms.Maps.Position(position.Latitude, position.Longitude), Distance.FromKilometers(dist)
      ));

      listStores.ItemsSource = this.stores;
      listCustomers.ItemsSource = this.customers;
    }

    /// <summary>
    /// Shows the activity indicator while geocoding and always hides it again, rebuilding the
    /// customer list whether or not the lookup worked.
    /// </summary>
    private async void GoToMap_Clicked(components.GoToMap map, components.PinMarkerCollection marker)
    {
      activityIndicator.IsVisible = true;
      try {

        await Discover(marker);

      }
      catch(Exception ex) {
        await DisplayAlert(res.AppResources.Alert_Title, res.AppResources.Alert_AddressNotFound, "OK");
        Console.WriteLine(ex);
      }
      finally {
        listCustomers.ItemsSource = null;
        listCustomers.ItemsSource = this.customers;
        activityIndicator.IsVisible = false;
      }
    }

    /// <summary>
    /// Takes the first geocoder result, adds a customer pin centered on the map's current center
    /// and writes its distance text back to the list entry. It then zooms around that center with
    /// 1.5 times the distance, so a pin 4 km away gives 6 km. With no results nothing changes;
    /// geocoder exceptions reach the caller.
    /// </summary>
    private async System.Threading.Tasks.Task Discover(components.PinMarkerCollection marker)
    {
      // geocode address
      IEnumerable<Position> approximateLocations = await geoCoder.GetPositionsForAddressAsync(marker.Address);
      if(approximateLocations != null && approximateLocations.Count() > 0) {

        Position pos = approximateLocations.First();
        var pin = new components.PinMarker {
          Identifier = marker.Identifier,
          PinType = components.PinMarker.PinTypeEnum.Customer,
          Type = PinType.SearchResult,
          Position = pos,
          Label = marker.Label,
          Address = marker.Address,
          Center = _Map.Center,
          Link = null
        };

        marker.Distance = pin.DistanceString;
        _Map.Pins.Add(pin);
        _Map.LoadPins = true;

        // center map
        var dist = pin.Distance * 1.5;

        _Map.MoveToRegion(MapSpan.FromCenterAndRadius(
          new Position(pin.Center.Latitude, pin.Center.Longitude), Distance.FromKilometers(dist)
        ));
        _Map.OpenPin = pin;

        ShowMap(null, EventArgs.Empty);
      }
    }

    /// <summary>
    /// Each keystroke rebuilds the list from scratch through the property.
    /// </summary>
    private void searchbarStores_SearchButtonPressed(object sender, EventArgs e) { listStores.ItemsSource = this.stores; }
    private void storeSearchBar_TextChanged(object sender, TextChangedEventArgs e) { listStores.ItemsSource = this.stores; }
    private void searchbarCustomers_SearchButtonPressed(object sender, EventArgs e) { listCustomers.ItemsSource = this.customers; }
    private void searchbarCustomers_TextChanged(object sender, TextChangedEventArgs e) { listCustomers.ItemsSource = this.customers; }

    #endregion

    #region toggle functions
    
    /// <summary>
    /// Acts only on phones, where the map and the lists share one cell; on larger screens the map
    /// keeps its own column.
    /// </summary>
    private void ShowMap(object sender, EventArgs e) {
      if(Device.Idiom == TargetIdiom.Phone) {
        if(CustomersEnabled && StoresEnabled) {
          _Map.IsVisible = true;
          listStores.IsVisible = false;
          listCustomers.IsVisible = false;
        }
        else {
          if(StoresEnabled) listStores.IsVisible = false;
          if(CustomersEnabled) listCustomers.IsVisible = false;
          _Map.IsVisible = true;
        }
      }
    }

    /// <summary>
    /// With both lists, shows stores and hides customers, hiding the map only on phones. With a
    /// single list, hides the map and shows whichever list is enabled.
    /// </summary>
    private void ShowStore(object sender, EventArgs e) {
      if(CustomersEnabled && StoresEnabled) {
        listStores.IsVisible = true;
        listCustomers.IsVisible = false;
        if(Device.Idiom == TargetIdiom.Phone)
          _Map.IsVisible = false;
      }
      else {
        _Map.IsVisible = false;
        if(StoresEnabled) listStores.IsVisible = true;
        if(CustomersEnabled) listCustomers.IsVisible = true;
      }
    }

    /// <summary>
    /// Mirrors ShowStore, but makes the customer list the visible one when both lists exist.
    /// </summary>
    private void ShowCustomers(object sender, EventArgs e) {
      if(CustomersEnabled && StoresEnabled) {
        listStores.IsVisible = false;
        listCustomers.IsVisible = true;
        if(Device.Idiom == TargetIdiom.Phone)
          _Map.IsVisible = false;
      }
      else
      {
        _Map.IsVisible = false;
        if(StoresEnabled) listStores.IsVisible = true;
        if(CustomersEnabled) listCustomers.IsVisible = true;
      }
    }

    #endregion

  }

}
