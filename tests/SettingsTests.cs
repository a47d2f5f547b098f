/*
 * Exercises the settings page, opened from a running web page. Its switches store the notification
 * and Touch ID choices, and its cache button removes cached data. The cache test runs twice: first
 * with the default folders, then with the platform set to iOS, where the library's Caches and
 * WebKit folders and the shared cookie store are emptied too. In both runs the app's Settings.json
 * must survive.
 */
using System.IO;
using System.Linq;
using dorlaro;
using dorlaro.components;
using dorlaro.Helpers;
using Xamarin.Forms;
using Xunit;

namespace Tests
{
    public class SettingsTests : AppTest
    {
        public SettingsTests(SiteFixture fixture) : base(fixture) { }

        SettingDetail OpenSettings()
        {
            // A web page is opened first, so settings are reached from the side menu of a started
            // app.
            OpenWeb("Offerte");
            return Open<SettingDetail>("Impostazioni");
        }

        [Fact]
        public void TheSwitchesSaveNotificationsAndTouchId()
        {
            var page = OpenSettings();
            var notification = Find<SettingsSwitch>(page, "switchNotification");
            var touchId = Find<SettingsSwitch>(page, "switchTouchID");
            // Both switches start on, and Touch ID is shown.
            Assert.True(Run(() => notification.IsToggled && touchId.IsToggled && touchId.IsVisible));

            ClearLines();
            Run(() => notification.IsToggled = false);
            Assert.False(Settings.NotificationEnabled);
            Run(() => notification.IsToggled = true);
            Assert.True(Settings.NotificationEnabled);
            // Each toggle logs one line in turn, so after ClearLines the log holds exactly these
            // two.
            Assert.Equal(new[] { "notifications: off", "notifications: on" }, Lines);

            // A stored auto user is set so that turning Touch ID off can be seen to delete it.
            Settings.CurrentAutoUser = new dorlaro.models.AutoUser { a = "YQ==", b = "Yg==" };
            Run(() => touchId.IsToggled = false);
            Assert.False(Settings.TouchIDEnabled);
            Assert.Null(Settings.CurrentAutoUser);
            Run(() => touchId.IsToggled = true);
            Assert.True(Settings.TouchIDEnabled);
        }

        [Fact]
        public void ClearingTheCacheEmptiesOnlyTheAppsOwnFolders()
        {
            var page = OpenSettings();
            var cached = Path.Combine(Path.GetTempPath(), "page.cache");
            File.WriteAllText(cached, "x");
            // The temp folder lies inside the app's Folder, so a file there counts as one of the
            // app's own.
            Assert.StartsWith(Folder, cached);
            Click(Find<Button>(page, "btnResetCache"));
            Assert.False(File.Exists(cached));
            // Only the contents are removed; the temp folder itself stays.
            Assert.True(Directory.Exists(Path.GetTempPath()));
            Assert.True(File.Exists(Path.Combine(Folder, "Settings.json")));

            dorlaro.Phone.Phone.Platform = Device.iOS;
            // The page is opened again after the platform change, so the button acts for iOS.
            page = OpenSettings();
            var library = Foundation.NSFileManager.LibraryFolder;
            File.WriteAllText(Path.Combine(library, "Caches", "page.cache"), "x");
            Directory.CreateDirectory(Path.Combine(library, "WebKit"));
            Foundation.NSHttpCookieStorage.SharedStorage.SetCookie(new Foundation.NSHttpCookie("ASP.NET_SessionId", "1", "/", "127.0.0.1"));
            Click(Find<Button>(page, "btnResetCache"));
            Assert.Empty(Directory.GetFileSystemEntries(Path.Combine(library, "Caches")));
            Assert.False(Directory.Exists(Path.Combine(library, "WebKit")));
            // The session cookie set above must be gone from the shared store.
            Assert.Empty(Foundation.NSHttpCookieStorage.SharedStorage.Cookies);
            Assert.True(File.Exists(Path.Combine(Folder, "Settings.json")));
        }
    }
}
