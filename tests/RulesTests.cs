/*
 * Checks logic the screens rely on, mostly by calling it directly: the navigation history, joining
 * addresses to the configured site, a customer's address text, and defaults filled into a sparse
 * configuration. The later tests go through the running app. A config overlay written into the
 * site's data folder selects what the app loads at start. The connectivity flag is switched to
 * drive the offline and reconnect paths, and is left on Internet at the end.
 */
using System.IO;
using dorlaro;
using dorlaro.Helpers;
using dorlaro.models;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The rules the jobs rest on: the history, addresses, and what the configuration allows.
    /// </summary>
    public class RulesTests : AppTest
    {
        public RulesTests(SiteFixture fixture) : base(fixture) { }

        [Fact]
        public void TheHistoryStacksNoDuplicateGoesBackAndTitlesOnlyWebOrUntitledEntries()
        {
            var history = new AppHistoryList();
            // An empty history has nothing to go back to, and GoBack gives null.
            Assert.Null(history.GoBack());
            history.Add(new PageHistory("Home", "a"));
            // This web entry has the same key "a" as the page entry, so it is not stacked, and
            // there is still nothing to go back to.
            history.Add(new WebHistory("", "a"));
            Assert.False(history.CanHistoryGoBack);
            // Entry "a" is a page entry that already has a title, so UpdateWeb leaves it and
            // returns false.
            Assert.False(history.UpdateWeb("a", "Titolo della pagina"));
            history.Add(new WebHistory("", "b"));
            Assert.False(history.UpdateWeb("a", "x"));
            // The untitled web entry "b" takes the title and returns true.
            Assert.True(history.UpdateWeb("b", "Pagina B"));
            history.Add(new PageHistory("", "c"));
            // An untitled page entry can also take a title.
            Assert.True(history.UpdateWeb("c", "Pagina C"));
            // GoBack drops the current entry and returns the one beneath it. From Home, Pagina B,
            // Pagina C it yields Pagina B, then Home, then null once only one entry is left.
            Assert.Equal("Pagina B", history.GoBack().Title);
            Assert.Equal("Home", history.GoBack().Title);
            Assert.Null(history.GoBack());
        }

        [Fact]
        public void AddressesAreJoinedToTheSite()
        {
            // The expected prefix is read from the same config key that CheckUrl joins against.
            var site = new AppConfig().GetValue(AppConfig.Keys.siteurl);
            // A blank address gives the site address itself.
            Assert.Equal(site, Utils.CheckUrl(" "));
            Assert.Equal(site + "/docs/a.pdf", Utils.CheckUrl("/docs/a.pdf"));
            // With or without a leading slash, the path is joined with one slash.
            Assert.Equal(site + "/docs/a.pdf", Utils.CheckUrl("docs/a.pdf"));
            // Addresses with a scheme, mailto included, pass unchanged.
            Assert.Equal("https://example.com/x", Utils.CheckUrl("https://example.com/x"));
            Assert.Equal("mailto:a@example.com", Utils.CheckUrl("mailto:a@example.com"));
            // HasPwbApp is true here only for the address carrying PwbApp.
            Assert.True(Utils.HasPwbApp("https://example.com/viewer?PwbApp=1"));
            Assert.False(Utils.HasPwbApp("https://example.com/viewer"));
        }

        [Fact]
        public void ACustomersAddressLeavesOutABlankCity()
        {
            // The city is joined with ", ". A whitespace-only city counts as blank, and the comma
            // goes with it.
            Assert.Equal("Via Dante 12, Milano", new Customer { address = "Via Dante 12", city = "Milano" }.GetAddress());
            Assert.Equal("Via Dante 12", new Customer { address = "Via Dante 12", city = " " }.GetAddress());
        }

        [Fact]
        public void AConfigurationWithoutSectionsGetsEmptyOnes()
        {
            // The JSON holds only isActive and one toolbar entry. Each section checked below is
            // still present afterwards, holding a default: default colour, no link icon, no menu
            // items, QrCode off, Basic notifications and no home.
            dorlaro.services.ApiService.Current.RuntimeUpdate("{ \"isActive\": true, \"menuToolbar\": { \"Search\": { \"enabled\": true } } }");
            var configuration = AppSettings.GetConfiguration();
            Assert.Equal(Color.Default, configuration.appearence.navpage.GetTextColor());
            Assert.Null(configuration.appearence.maps.GetLinkIcon());
            Assert.Empty(configuration.menuItems);
            Assert.True(configuration.menuToolbar.Search.enabled);
            Assert.False(configuration.menuToolbar.QrCode.enabled);
            Assert.Null(configuration.datas.stores);
            Assert.Equal(NotificationConfig.NotificationMode.Basic, configuration.notifications.GetMode());
            Assert.Null(configuration.GetHome());
        }

        [Fact]
        public void AnOlderApiOrNoNativeDashboardKeepsTheHomePage()
        {
            // Two overlays, one declaring API version 1 and one whose menu has only a Home web
            // item. Each should keep the home page instead of the native dashboard.
            foreach (var overlay in new[] { "{ \"apiVersion\": 1 }", "{ \"menuItems\": [ { \"itemType\": \"Home\", \"title\": \"Home\", \"action\": \"{site}/pages/home.html\", \"show\": true } ] }" })
            {
                // The overlay is written as config.test.json and is chosen by setting Site.Config
                // to "test".
                File.WriteAllText(Path.Combine(Site.Root, "data", "config.test.json"), overlay);
                Site.Config = "test";
                Launch();
                Assert.Contains("web: " + Site.BaseUrl + "/pages/home.html", Lines);
                Settle();
                // After Settle, the home web page is still current, where the default config would
                // move on to the dashboard.
                Assert.IsType<WebPageDetail>(Current);
            }
        }

        [Fact]
        public void OfflineAMenuItemIsNotAvailableAndAnItemWithNothingToOpenIsIgnored()
        {
            OpenWeb("Offerte");
            // Offline, choosing a menu item shows the not-available page instead of its content.
            Connectivity.NetworkAccess = NetworkAccess.None;
            Choose("Contatti");
            WaitPage<NotAvailPageDetail>(() => Current);
            Connectivity.NetworkAccess = NetworkAccess.Internet;

            // This item has a title but no action or type, so it has nothing to open.
            var item = new StartAppPageMenuItem { title = "Vuoto", show = true };
            Run(() => Start.OffCanvas.MenuItems.Add(item));
            var before = Current;
            Run(() => Start.OffCanvas.ListView.SelectedItem = item);
            // Selecting the item leaves the current page in place and clears the list's selection.
            Assert.Same(before, Current);
            Assert.Null(Run(() => Start.OffCanvas.ListView.SelectedItem));
        }

        [Fact]
        public void WhenTheNetworkIsBackAWebPageReloadsTheMenu()
        {
            OpenWeb("Offerte");
            // The site's config is switched while the page is showing. Going from no network back
            // to Internet makes the page fetch it again: the saved configuration then holds
            // welcome.html, and the menu has 5 pairs.
            Site.Config = "buttons";
            Connectivity.NetworkAccess = NetworkAccess.None;
            Run(() => Connectivity.NetworkAccess = NetworkAccess.Internet);
            Assert.Contains("welcome.html", Settings.LastConfiguration);
            Assert.Equal(5, Run(() => Start.OffCanvas.MenuItemsPair.Count));
        }
    }
}
