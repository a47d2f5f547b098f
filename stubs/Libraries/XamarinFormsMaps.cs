// Stand-in for the Xamarin.Forms.Maps library (NuGet Xamarin.Forms.Maps 5.0.0.2662, not served
// here): the members src/components/map.cs and src/StoreMapDetail.xaml.cs use. No map is drawn;
// the map keeps its pins and region. Geocoder looks addresses up in the embedded addresses.tsv.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace Xamarin.Forms.Maps
{
    public enum MapType
    {
        Street,
        Satellite,
        Hybrid
    }

    public enum PinType
    {
        Generic,
        Place,
        SavedPin,
        SearchResult
    }

    public struct Position
    {
        public Position(double latitude, double longitude)
        {
            Latitude = Math.Min(Math.Max(latitude, -90), 90);
            Longitude = Math.Min(Math.Max(longitude, -180), 180);
        }

        public double Latitude { get; }
        public double Longitude { get; }
    }

    public struct Distance
    {
        Distance(double kilometers)
        {
            Kilometers = kilometers;
        }

        public double Kilometers { get; }

        public static Distance FromKilometers(double kilometers) => new Distance(kilometers);
    }

    public sealed class MapSpan
    {
        MapSpan(Position center, Distance radius)
        {
            Center = center;
            Radius = radius;
        }

        public Position Center { get; }
        public Distance Radius { get; }

        public static MapSpan FromCenterAndRadius(Position center, Distance radius) => new MapSpan(center, radius);
    }

    public class Pin : Element
    {
        public PinType Type { get; set; }
        public Position Position { get; set; }
        public string Label { get; set; }
        public string Address { get; set; }
    }

    public class Map : View
    {
        public IList<Pin> Pins { get; } = new ObservableCollection<Pin>();
        public bool IsShowingUser { get; set; }
        public MapType MapType { get; set; }

        /// <summary>The region last moved to (no renderer moves it otherwise).</summary>
        public MapSpan VisibleRegion { get; private set; }

        public void MoveToRegion(MapSpan mapSpan)
        {
            VisibleRegion = mapSpan ?? throw new ArgumentNullException(nameof(mapSpan));
            OnPropertyChanged(nameof(VisibleRegion));
        }
    }

    public class Geocoder
    {
        static Dictionary<string, Position> table;

        /// <summary>The table's positions for the address, compared ignoring case and whitespace.</summary>
        public Task<IEnumerable<Position>> GetPositionsForAddressAsync(string address)
        {
            var found = new List<Position>();
            // Only an exact match in the embedded table is found, giving at most one position; the
            // real Geocoder asks the platform's geocoding service and can return several.
            if (address != null && Table.TryGetValue(Key(address), out var position))
            {
                found.Add(position);
            }
            return Task.FromResult<IEnumerable<Position>>(found);
        }

        static string Key(string address) => new string(address.Where(c => !char.IsWhiteSpace(c)).ToArray()).ToLowerInvariant();

        // addresses.tsv: address<TAB>latitude<TAB>longitude, invariant culture; '#' starts a comment line.
        static Dictionary<string, Position> Table
        {
            get
            {
                if (table == null)
                {
                    var read = new Dictionary<string, Position>();
                    using (var reader = new StreamReader(typeof(Geocoder).Assembly.GetManifestResourceStream("addresses.tsv")))
                    {
                        string line;
                        while ((line = reader.ReadLine()) != null)
                        {
                            var cells = line.Split('\t');
                            if (cells.Length == 3 && !line.StartsWith("#"))
                            {
                                read[Key(cells[0])] = new Position(
                                    double.Parse(cells[1], CultureInfo.InvariantCulture),
                                    double.Parse(cells[2], CultureInfo.InvariantCulture));
                            }
                        }
                    }
                    table = read;
                }
                return table;
            }
        }
    }
}
