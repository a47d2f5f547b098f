// Stand-in for the Xamarin.Essentials library (NuGet Xamarin.Essentials: its netstandard build only
// throws NotImplementedInReferenceAssemblyException): the members src calls. The phone's network
// and OS version are settable state; opened links are written to standard output, one line each.
using System;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public enum NetworkAccess
    {
        Unknown,
        None,
        Local,
        ConstrainedInternet,
        Internet
    }

    public enum PermissionStatus
    {
        Unknown,
        Denied,
        Disabled,
        Granted,
        Restricted
    }

    public class ConnectivityChangedEventArgs : EventArgs
    {
        public ConnectivityChangedEventArgs(NetworkAccess access)
        {
            NetworkAccess = access;
        }

        public NetworkAccess NetworkAccess { get; }
    }

    public static class Connectivity
    {
        static NetworkAccess networkAccess = NetworkAccess.Internet;

        public static event EventHandler<ConnectivityChangedEventArgs> ConnectivityChanged;

        /// <summary>The phone's network; a change raises ConnectivityChanged on the setter's thread.</summary>
        public static NetworkAccess NetworkAccess
        {
            get => networkAccess;
            set
            {
                if (networkAccess != value)
                {
                    networkAccess = value;
                    ConnectivityChanged?.Invoke(null, new ConnectivityChangedEventArgs(value));
                }
            }
        }
    }

    public static class DeviceInfo
    {
        /// <summary>The phone's OS version.</summary>
        public static string VersionString { get; set; } = "14.0";
    }

    public static class Browser
    {
        public static Task OpenAsync(Uri uri)
        {
            Console.Out.WriteLine("browser: " + (uri ?? throw new ArgumentNullException(nameof(uri))));
            return Task.CompletedTask;
        }
    }

    public static class Launcher
    {
        public static Task OpenAsync(Uri uri)
        {
            Console.Out.WriteLine("launcher: " + (uri ?? throw new ArgumentNullException(nameof(uri))));
            return Task.CompletedTask;
        }
    }
}
