/*
 * Checks the web page shell around the site's content: the bottom tab bar, the login page's exit,
 * the toolbar's search, share and QR items, a search started from outside the app, and the calls
 * the site's pages make into the app through ApiService. Results are read mostly from the app's
 * output lines: "web: " carries the address asked for, and "web loaded: " the loaded page's title.
 */
using System.Linq;
using System.Reflection;
using dorlaro;
using dorlaro.components;
using dorlaro.models;
using dorlaro.services;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;
using Xunit;

namespace Tests
{
    public class WebPageTests : AppTest
    {
        public WebPageTests(SiteFixture fixture) : base(fixture) { }

        [Fact]
        public void TheBottomBarShowsTheTabsAndOpensOne()
        {
            var page = OpenWeb("Offerte");
            var tabs = All<ActionLabel>(page);
            // The fourth tab has no text.
            Assert.Equal(new[] { "Home", "Offerte", "Contatti", null }, Run(() => tabs.Select(x => x.Text).ToArray()));
            // The open page's tab is coloured #FFD166; the others are white.
            Assert.Equal(Color.FromHex("#FFD166"), Run(() => tabs[1].TextColor));
            Assert.Equal(Color.FromHex("#FFFFFF"), Run(() => tabs[2].TextColor));
            Tap(tabs[2]);
            WaitShown("web loaded: Contatti");
            // On the newly loaded page, the third tab is the highlighted one.
            Assert.Equal(Color.FromHex("#FFD166"), Run(() => All<ActionLabel>(Current)[2].TextColor));
        }

        [Fact]
        public void TheLoginPagesExitGoesBackToThePageBefore()
        {
            OpenWeb("Offerte");
            Open<LoginDetail>("Accedi");
            // Cleared so that the wait sees the reload caused by the exit, not the earlier load.
            ClearLines();
            Click(Find<Button>(Current, "btnExit"));
            WaitShown("web loaded: Offerte");
            Assert.Equal("Offerte", Current.Title);
        }

        [Fact]
        public void TheToolbarsSearchLoadsTheSearchPageWithTheQuery()
        {
            var page = OpenWeb("Offerte");
            var searchbar = Find<SearchBar>(page, "searchbar");
            // Activating through IMenuItemController acts as a tap on the toolbar item, which
            // shows the search bar.
            Run(() => ((IMenuItemController)page.ToolbarItems.OfType<SearchToolbarItem>().Single()).Activate());
            Assert.True(Run(() => searchbar.IsVisible));
            Run(() =>
            {
                searchbar.Text = "torino";
                searchbar.OnSearchButtonPressed();
            });
            WaitShown("web loaded: Ricerca: torino");
            // The query is passed to the search page as its search parameter.
            Assert.Contains("web: " + Site.BaseUrl + "/pages/search.html?search=torino", Lines);
            Assert.Equal("Ricerca: torino", page.Title);
        }

        [Fact]
        public void AppDoSearchLoadsTheSearchPage()
        {
            Launch();
            // The phone's head calls it, as for a search from outside the app.
            Run(() => typeof(App).GetMethod("DoSearch", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(App, new object[] { "barolo" }));
            // DoSearch is private, so it is invoked by reflection with the query as its one
            // argument; the search page then loads with the query in its title.
            WaitShown("web loaded: Ricerca: barolo");
        }

        [Fact]
        public void ShareSendsTheSiteNameTitleAndAddress()
        {
            var page = OpenWeb("Offerte");
            Run(() => ((IMenuItemController)page.ToolbarItems.OfType<ShareToolbarItem>().Single()).Activate());
            // The shared text is site name and title twice, then the page address, separated by "
            // | ".
            Assert.Contains("share: Enoteca Dorlaro - Offerte | Enoteca Dorlaro - Offerte | " + Site.BaseUrl + "/pages/offers.html", Lines);
        }

        [Fact]
        public void AQrCodeWithTheSitesAddressOpensItAndAnotherCodeIsSearched()
        {
            var page = OpenWeb("Offerte");
            Run(() => ((IMenuItemController)page.ToolbarItems.OfType<SearchToolbarItem>().Single()).Activate());
            var qrcode = Find<Image>(page, "qrcodeSearch");
            // The scanner returns this text when the QR image is tapped; an address on the site
            // opens that page.
            ZXing.Mobile.MobileBarcodeScanner.ScannedText = Site.BaseUrl + "/pages/contacts.html";
            Tap(qrcode);
            WaitShown("web loaded: Contatti");
            Assert.Equal("Contatti", page.Title);
            // A code that is not a site address is sent to the search page.
            ZXing.Mobile.MobileBarcodeScanner.ScannedText = "8001234567890";
            Tap(qrcode);
            WaitShown("web: " + Site.BaseUrl + "/pages/search.html?search=8001234567890");
            // A link that only begins with the site's address is another site's: it is searched.
            ZXing.Mobile.MobileBarcodeScanner.ScannedText = Site.BaseUrl + "0/pages/contacts.html";
            // Cleared so that the DoesNotContain below looks only at this scan.
            ClearLines();
            Tap(qrcode);
            WaitShown("web: " + Site.BaseUrl + "/pages/search.html?search=");
            Assert.DoesNotContain("web: " + Site.BaseUrl + "0/pages/contacts.html", Lines);
        }

        [Fact]
        public void TheWebPagesCallsReachTheApp()
        {
            var page = OpenWeb("Offerte");
            // The site name is changed in a copy of the last configuration and applied through
            // RuntimeUpdate.
            var json = JObject.Parse(dorlaro.Helpers.Settings.LastConfiguration);
            json["datas"]["siteName"] = "Cantina";
            ApiService.Current.RuntimeUpdate(json.ToString());
            Assert.Equal("Cantina", AppSettings.GetConfiguration().datas.siteName);

            // A relative PDF path is joined to the site address and opened in the browser.
            Run(() => ApiService.Current.OpenPdf("docs/listino.pdf"));
            Assert.Contains("browser: " + Site.BaseUrl + "/docs/listino.pdf", Lines);

            ClearLines();
            // RefreshApp reloads the current page.
            ApiService.Current.RefreshApp();
            WaitShown("web loaded: Offerte");

            // A position is set, so the native map opens instead of giving up.
            Plugin.Geolocator.CrossGeolocator.Position = new Plugin.Geolocator.Abstractions.Position(45.46, 9.19);
            Run(() => ApiService.Current.OpenNative("Map"));
            WaitPage<StoreMapDetail>(() => Current);
        }
    }
}
