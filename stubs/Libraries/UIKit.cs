// Stand-in for the iOS UIKit binding (Xamarin.iOS, not available here): the version check that
// src/SettingDetail.xaml.cs calls. The phone's version is Xamarin.Essentials.DeviceInfo.VersionString.
using System.Linq;

namespace UIKit
{
    public class UIDevice
    {
        public static UIDevice CurrentDevice { get; } = new UIDevice();

        /// <summary>Whether the system version is major.minor or later.</summary>
        public bool CheckSystemVersion(int major, int minor)
        {
            var parts = (Xamarin.Essentials.DeviceInfo.VersionString ?? "").Split('.')
                .Select(p => int.TryParse(p, out int n) ? n : 0).Concat(new[] { 0, 0 }).ToArray();
            return parts[0] > major || (parts[0] == major && parts[1] >= minor);
        }
    }
}
