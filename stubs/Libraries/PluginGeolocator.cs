// Stand-in for the Plugin.Geolocator library (NuGet Xam.Plugin.Geolocator, not served here): the
// members src/StoreMapDetail.xaml.cs calls. The phone's GPS fix is the static state
// CrossGeolocator.Position (null: location refused or absent).
using System;
using System.Threading;
using System.Threading.Tasks;
using Plugin.Geolocator.Abstractions;

namespace Plugin.Geolocator.Abstractions
{
    public interface IGeolocator
    {
        event EventHandler<PositionEventArgs> PositionChanged;
        Task<Position> GetPositionAsync(TimeSpan? timeout = null, CancellationToken? token = null, bool includeHeading = false);
    }

    public class Position
    {
        public Position()
        {
        }

        public Position(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }

        public double Latitude { get; set; }
        public double Longitude { get; set; }
    }

    public class PositionEventArgs : EventArgs
    {
        public PositionEventArgs(Position position)
        {
            Position = position ?? throw new ArgumentNullException(nameof(position));
        }

        public Position Position { get; }
    }
}

namespace Plugin.Geolocator
{
    public static class CrossGeolocator
    {
        static readonly PhoneGeolocator current = new PhoneGeolocator();
        static Position position;

        public static IGeolocator Current => current;

        /// <summary>The phone's GPS fix; setting a non-null one raises PositionChanged.</summary>
        public static Position Position
        {
            get => position;
            set
            {
                position = value;
                if (value != null)
                {
                    // PositionChanged fires on every non-null fix without StartListeningAsync; the
                    // real plugin raises it only while listening.
                    current.Raise(value);
                }
            }
        }
    }

    class PhoneGeolocator : IGeolocator
    {
        public event EventHandler<PositionEventArgs> PositionChanged;

        /// <summary>
        /// Timeout and includeHeading are ignored and the fix comes back at once; the real plugin
        /// waits for a fix up to the timeout.
        /// </summary>
        public Task<Position> GetPositionAsync(TimeSpan? timeout = null, CancellationToken? token = null, bool includeHeading = false)
        {
            token?.ThrowIfCancellationRequested();
            var fix = CrossGeolocator.Position;
            if (fix == null)
            {
                throw new InvalidOperationException("Location is refused or unavailable.");
            }
            return Task.FromResult(new Position(fix.Latitude, fix.Longitude));
        }

        internal void Raise(Position fix) => PositionChanged?.Invoke(this, new PositionEventArgs(new Position(fix.Latitude, fix.Longitude)));
    }
}
