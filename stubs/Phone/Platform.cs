// Stand-in for the Forms platform of a phone (what Forms.Init sets up in an Android or iOS head):
// the platform services, the screen, the system resources and the store of Application.Properties.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace dorlaro.Phone
{
    class PlatformServices : IPlatformServices
    {
        readonly MainThread _Main;

        public PlatformServices(MainThread main)
        {
            _Main = main;
        }

        public bool IsInvokeRequired { get { return !_Main.IsCurrent; } }

        /// <summary>
        /// Always Light here; a phone reports the system's light or dark setting.
        /// </summary>
        public OSAppTheme RequestedTheme { get { return OSAppTheme.Light; } }

        public string RuntimePlatform { get { return Phone.Platform; } }

        public void BeginInvokeOnMainThread(Action action)
        {
            _Main.Post(_ => action(), null);
        }

        public Ticker CreateTicker()
        {
            return new PhoneTicker(_Main);
        }

        public Assembly[] GetAssemblies()
        {
            return AppDomain.CurrentDomain.GetAssemblies();
        }

        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
        {
            switch (size)
            {
                case NamedSize.Micro: return 10;
                case NamedSize.Small: case NamedSize.Caption: return 12;
                case NamedSize.Medium: return 16;
                case NamedSize.Large: return 20;
                case NamedSize.Title: case NamedSize.Header: return 22;
                default: return 14;
            }
        }

        /// <summary>
        /// Without native controls, a leaf view asks for a line of text's size within its bounds.
        /// </summary>
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint)
        {
            // At most 100 by 20 for every leaf view, where a phone measures the native control.
            return new SizeRequest(new Size(Math.Min(widthConstraint, 100), Math.Min(heightConstraint, 20)));
        }

        public void OpenUriAction(Uri uri)
        {
            // Only shown as text here; a phone opens the address in another app.
            Phone.Show("open: " + uri);
        }

        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            Timer timer = null;
            timer = new Timer(_ => _Main.Post(__ =>
            {
                if (!callback())
                    timer.Dispose();
            }, null), null, interval, interval);
        }

        /// <summary>
        /// Throws here; a phone returns a hash of the input.
        /// </summary>
        public string GetHash(string input) { throw new NotSupportedException(); }
        public string GetMD5Hash(string input) { throw new NotSupportedException(); }
        public Color GetNamedColor(string name) { return Color.Default; }
        public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) { throw new NotSupportedException(); }
        public IIsolatedStorageFile GetUserStoreForApplication() { return new AppStore(); }
        public void QuitApplication() { }
    }

    /// <summary>
    /// The animation clock: a 60 Hz timer that signals on the main thread.
    /// </summary>
    class PhoneTicker : Ticker
    {
        readonly MainThread _Main;
        Timer _Timer;

        public PhoneTicker(MainThread main)
        {
            _Main = main;
        }

        protected override void EnableTimer()
        {
            _Timer = new Timer(_ => _Main.Post(__ => SendSignals(), null), null, 16, 16);
        }

        protected override void DisableTimer()
        {
            _Timer?.Dispose();
            _Timer = null;
        }
    }

    /// <summary>
    /// The app's private files (Forms keeps its image cache there), in the storage folder.
    /// </summary>
    class AppStore : IIsolatedStorageFile
    {
        static string Full(string path) { return Path.Combine(Phone.Folder, "store", path); }

        public Task CreateDirectoryAsync(string path) { Directory.CreateDirectory(Full(path)); return Task.CompletedTask; }
        public Task<bool> GetDirectoryExistsAsync(string path) { return Task.FromResult(Directory.Exists(Full(path))); }
        public Task<bool> GetFileExistsAsync(string path) { return Task.FromResult(File.Exists(Full(path))); }
        public Task<DateTimeOffset> GetLastWriteTimeAsync(string path) { return Task.FromResult((DateTimeOffset)File.GetLastWriteTimeUtc(Full(path))); }
        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access) { return OpenFileAsync(path, mode, access, FileShare.Read); }
        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share) { return Task.FromResult<Stream>(new FileStream(Full(path), mode, access, share)); }
    }

    class PhoneDeviceInfo : DeviceInfo
    {
        /// <summary>
        /// A fixed screen here, in place of the device's own measurements.
        /// </summary>
        public override Size PixelScreenSize { get { return new Size(1080, 1920); } }
        public override Size ScaledScreenSize { get { return new Size(360, 640); } }
        public override double ScalingFactor { get { return 3; } }
    }

    class SystemResources : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources()
        {
            // Empty here, so the Device.Styles entries a phone supplies are missing.
            return new ResourceDictionary();
        }
    }

    /// <summary>
    /// Keeps Application.Properties in a file of the app's storage folder. Both calls finish at
    /// once: Forms waits for the load on the main thread.
    /// </summary>
    class PropertiesStore : IDeserializer
    {
        static string FilePath { get { return Path.Combine(Phone.Folder, "Properties.json"); } }

        public Task<IDictionary<string, object>> DeserializePropertiesAsync()
        {
            // Values come back as Newtonsoft types, such as long for whole numbers and JObject for
            // objects, not always the types saved.
            IDictionary<string, object> properties = File.Exists(FilePath)
                ? JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(FilePath))
                : new Dictionary<string, object>();
            return Task.FromResult(properties);
        }

        public Task SerializePropertiesAsync(IDictionary<string, object> properties)
        {
            File.WriteAllText(FilePath, JsonConvert.SerializeObject(properties));
            return Task.CompletedTask;
        }
    }
}
