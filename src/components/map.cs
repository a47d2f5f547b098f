/*
 * Provides map controls and the list models behind them. RouteMap is a Map with bindable LoadPins
 * and OpenPin, a Center position and callback slots. addPins copies PinMarkers into its Pins.
 * PinMarker is a Pin that recalculates its great-circle distance in km from its own Position
 * whenever Center is assigned. PinMarkerCollection flattens a PinMarker or a Customer into a row
 * model with a formatted distance and visibility flags. ImageMap and GoToMap are tappable icons:
 * ImageMap opens its Link through the main page, and GoToMap raises Clicked with its marker and
 * shows only when the marker has no distance text.
 */
using System;
using System.Collections.ObjectModel;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Maps;
using dorlaro.models;
using dorlaro.res;

namespace dorlaro.components
{
    public class RouteMap : Map
    {
        public static readonly BindableProperty LoadPinsProperty =
        BindableProperty.Create("LoadPins", typeof(bool), typeof(RouteMap),false, BindingMode.OneWay);
        public bool LoadPins
        {
            get { return (bool)GetValue(LoadPinsProperty); }
            set { SetValue(LoadPinsProperty, value); }
        }

        public static readonly BindableProperty OpenPinProperty =
        BindableProperty.Create("OpenPin", typeof(PinMarker), typeof(RouteMap), null, BindingMode.OneWay);
        public PinMarker OpenPin
        {
            get { return (PinMarker)GetValue(OpenPinProperty); }
            set { SetValue(OpenPinProperty, value); }
        }

        public Position Center
        {
            get;
            internal set;
        }

        public RouteMap()
        {

        }

        /// <summary>
        /// Adds every pin in collection order without clearing Pins first, so existing pins stay on
        /// the map.
        /// </summary>
        internal void addPins(ObservableCollection<PinMarker> pincollection)
        {
            foreach (PinMarker pin in pincollection)
                Pins.Add(pin);
        }

        public System.Action PinOpened { get; set; }
        public System.Action AfterPermission { get; set; }
    }

  
    public class PinMarker : Pin
    {
        public static readonly BindableProperty CenterProperty =
        BindableProperty.Create("Center", typeof(Position), typeof(PinMarker), new Position(0, 0), BindingMode.OneWay);
        public Position Center
        {
            get { return (Position)GetValue(CenterProperty); }
            // The distance is computed from the incoming value before it is stored. A value set
            // through a binding goes through SetValue and skips this, leaving Distance unchanged.
            set
            {
                _Distance = GetDistance(value);
                SetValue(CenterProperty, value);
            }
        }




        /// <summary>
        /// A coordinate of exactly 0 counts as unset, so a pin lying on the equator or the prime
        /// meridian reports PositionSet false.
        /// </summary>
        public bool PositionSet { get => !(Position.Latitude == 0 || Position.Longitude == 0); }
        public int Identifier { get; set; }

        public PinTypeEnum PinType { get; set; }

        public enum PinTypeEnum
        {
            Store,
            Customer
        }


        private double _Distance;
        public double Distance { get => _Distance; }

        /// <summary>
        /// The "N" format uses group separators and two decimals in the current culture, so
        /// 111.1886 becomes "111.19 km" in an English culture.
        /// </summary>
        public string DistanceString { get => Distance.ToString("N") + " km"; }

        public string Link { get; set; }
        public bool OnMap { get; set; }

        double GetDistance(Position pos)
        { 
            
            // For an unset pin Distance becomes Double.MaxValue, and DistanceString then formats
            // that huge number.
            if (!PositionSet)
                return Double.MaxValue;

            var lat1 = pos.Latitude;
            var lon1 = pos.Longitude;

            var lat2 = Position.Latitude;
            var lon2 = Position.Longitude;

            char unit = 'K';
                var theta = lon1 - lon2;
                // Spherical law of cosines. The result is clamped to [-1, 1] so that rounding
                // cannot push Acos out of its domain and return NaN.
                var dist = Math.Sin(deg2rad(lat1)) * Math.Sin(deg2rad(lat2)) + Math.Cos(deg2rad(lat1)) * Math.Cos(deg2rad(lat2)) * Math.Cos(deg2rad(theta));
                dist = Math.Acos(Math.Max(-1, Math.Min(1, dist)));
                dist = rad2deg(dist);
                // Converts the central angle in degrees to statute miles (60 × 1.1515 per degree),
                // then to km, because unit is fixed to 'K'. For example, two points one degree of
                // latitude apart give 69.09 miles, which is about 111.19 km.
                dist = dist * 60 * 1.1515;
                if (unit == 'K')
                    dist *= 1.609344;
                else if (unit == 'N') 
                    dist *= 0.8684;
                return Math.Abs(dist);
          
            
        }
        double deg2rad(double deg)
        {
            return (deg * Math.PI / 180.0);
        }

        double rad2deg(double rad)
        {
            return (rad / Math.PI * 180.0);
        }
    }
     public class PinMarkerCollection
    {
        public int Identifier { get; set; }
        public PinMarker.PinTypeEnum PinType { get; set; }
        public string Address { get; set; }
        public string Label { get; set; }
        public string Distance { get; set; }
        public string Link { get; set; }

        public bool HasLink => !string.IsNullOrWhiteSpace(Link);
        /// <summary>
        /// Marker returns this object, so HasPosition is true exactly when Distance has text. This
        /// lets bindings reach the model under the name "Marker".
        /// </summary>
        public bool HasPosition => Marker != null && !string.IsNullOrWhiteSpace(Marker.Distance);

        public PinMarkerCollection Marker { get => this; }


        public string Tel { get; set; }
        public string Email { get; set; }
        /// <summary>
        /// Requires both Tel and Email to be non-blank. Either one alone does not show the extra
        /// info.
        /// </summary>
        public bool ShowMoreInfos => !string.IsNullOrWhiteSpace(Tel) && !string.IsNullOrWhiteSpace(Email);

        public string Piva { get; set; }
       
        /// <summary>
        /// Reads the configuration on every get and picks the customer colour for Customer pins and
        /// the store colour for all others.
        /// </summary>
        public Color ListTextColor => 
            (PinType == PinMarker.PinTypeEnum.Customer ? 
                AppSettings.GetConfiguration().appearence.maps.GetCustomersTextColor():
                AppSettings.GetConfiguration().appearence.maps.GetStoresTextColor()) ;

        internal static PinMarkerCollection FromPin(PinMarker pin)
        {
            PinMarkerCollection marker = new PinMarkerCollection();

            // Replaces a null Address on the source pin itself with "", so both the pin and the
            // new model hold an empty string.
            if (pin.Address==null)
                pin.Address = "";

            marker.Address = pin.Address;
            marker.Label = pin.Label;
            marker.Distance = pin.DistanceString;
            marker.Link = pin.Link;
            marker.PinType = pin.PinType;
            marker.Identifier = pin.Identifier;

            return marker;
        }

        internal static PinMarkerCollection FromCustomer(Customer c, Pin pin)
        {
            // With a null pin, Distance is null, so HasPosition is false. A non-null pin is cast
            // to PinMarker and throws InvalidCastException if it is a plain Pin. Link is null, so
            // HasLink is false.
            return new PinMarkerCollection
            {
                Address = c.GetAddress(),
                Label = c.GetTitle() ,
                Distance = pin == null ? null: ((PinMarker)pin).DistanceString,
                PinType = PinMarker.PinTypeEnum.Customer,
                Identifier = c.id,
                Link = null,
                Tel = c.tel,
                Email = c.email,
                Piva = c.piva
            };
        }
    }

    public class ImageMap : Image
    {
        public static readonly BindableProperty LinkProperty =
        BindableProperty.Create("Link", typeof(string), typeof(ImageMap), null, BindingMode.OneWay);
       

        public bool HasLink { get => !string.IsNullOrWhiteSpace(Link); }
        public string Link
        {
            get => (string)GetValue(LinkProperty);
            set
            {
                SetValue(LinkProperty, value);
                // Visibility is recomputed only in this CLR setter. It follows Link when Link is
                // assigned in code.
                IsVisible = HasLink;
            }
        }
        public ImageMap()
        {
            TapGestureRecognizer tapGestureRecognizer = new TapGestureRecognizer();
            tapGestureRecognizer.Tapped += Tap_Tapped;
            GestureRecognizers.Add(tapGestureRecognizer);
            Source = AppSettings.GetConfiguration().appearence.maps.GetLinkIcon();

        }

        /// <summary>
        /// Requires MainPage to be a StartAppPage and passes Link with an empty first argument.
        /// </summary>
        void Tap_Tapped(object sender, EventArgs e)
        {
            ((StartAppPage)Application.Current.MainPage).LoadPage("", Link);
        }
    }

    public class GoToMap : Image
    {
        public static readonly BindableProperty MarkerProperty =
       BindableProperty.Create("Marker", typeof(PinMarkerCollection), typeof(GoToMap), null, BindingMode.OneWay);
        public int? PinId { get; set; }
        
        public bool HasPosition => Marker != null && !string.IsNullOrWhiteSpace(Marker.Distance);

        public PinMarkerCollection Marker
            {
                get => (PinMarkerCollection)GetValue(MarkerProperty);
                set
                {
                SetValue(MarkerProperty, value);
                // The icon shows only while the marker has no distance text, i.e. while there is
                // no position to measure from.
                IsVisible = !HasPosition;
                }
            }
        
        public delegate void ClickedDelegate(GoToMap map, PinMarkerCollection marker);
        public event ClickedDelegate Clicked;

        protected override void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);
            // Repeats the visibility check when Marker changes through a binding, which goes
            // through SetValue and never reaches the setter above.
            if (propertyName == MarkerProperty.PropertyName)
                IsVisible = !HasPosition;
        }
        public GoToMap()
        {
            TapGestureRecognizer tapGestureRecognizer = new TapGestureRecognizer();
            tapGestureRecognizer.Tapped += Tap_Tapped;
            GestureRecognizers.Add(tapGestureRecognizer);
            Source = AppSettings.GetConfiguration().appearence.maps.GetCustomersLinkIcon();
        }

        void Tap_Tapped(object sender, EventArgs e)
        {
            // With no Marker set, a tap raises nothing.
            if (Marker!=null)
                Clicked?.Invoke(this,Marker);
        }
    }
}
