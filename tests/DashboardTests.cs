/*
 * Tests the dashboard the app opens on at launch: its three tabs of store, user and news items,
 * the swipes and label taps that move between them, its menu buttons and news links, its QR code
 * reader and its search bar. Each test restarts the app and reads the results from the screen's
 * lines, such as "web loaded: " followed by the page title.
 */
using System;
using System.Linq;
using dorlaro;
using dorlaro.components;
using dorlaro.models;
using dorlaro.res;
using Xamarin.Forms;
using Xunit;

namespace Tests
{
    public class DashboardTests : AppTest
    {
        public DashboardTests(SiteFixture fixture) : base(fixture) { }

        /// <summary>
        /// Restarts the app and returns only once the dashboard is current and its store tab has at
        /// least one menu button, so no test reads a half-built page.
        /// </summary>
        DashboardDetail OpenDashboard()
        {
            Launch();
            WaitPage<DashboardDetail>(() => Current);
            var page = (DashboardDetail)Current;
            Until(() => All<DashboardMenuButton>(page).Count > 0, "the store tab");
            return page;
        }

        /// <summary>
        /// The actions of the menu buttons on the page, in layout order, which tell the tab on show
        /// apart: Page, Page, Store_Map means the store tab.
        /// </summary>
        static StartAppPageMenuItem.ItemType[] Buttons(Page page)
        {
            return All<DashboardMenuButton>(page).Select(x => x.MenuAction).ToArray();
        }

        [Fact]
        public void TheTabsShowStoreUserAndNewsItemsAndSwipesMoveBetweenThem()
        {
            var page = OpenDashboard();
            var tabs = All<BorderedBottomLabel>(page);
            // The news label carries the count of news, " (2)", which matches the two news buttons
            // the news tab shows further down.
            Assert.Equal(new[] { AppResources.DashBoard_StoreItem, AppResources.DashBoard_UserItem, AppResources.DashBoard_NewsItem + " (2)" }, Run(() => tabs.Select(x => x.Text).ToArray()));
            Assert.Equal(new[] { StartAppPageMenuItem.ItemType.Page, StartAppPageMenuItem.ItemType.Page, StartAppPageMenuItem.ItemType.Store_Map }, Buttons(page));

            var stack = Find<StackLayout>(page, "stackView");
            var pan = Run(() => stack.GestureRecognizers.OfType<PanGestureRecognizer>().Last());
            // Sends a pan of x points across and 10 down, then completes it, as one drag on
            // gesture 1.
            void Swipe(double x)
            {
                Run(() =>
                {
                    ((IPanGestureController)pan).SendPan(stack, x, 10, 1);
                    ((IPanGestureController)pan).SendPanCompleted(stack, 1);
                });
            }
            // A leftward swipe moves to the next tab: store, user, news, then round to store
            // again; a rightward one from store wraps back to news.
            Swipe(-120);
            Until(() => Buttons(page).SequenceEqual(new[] { StartAppPageMenuItem.ItemType.User_Login, StartAppPageMenuItem.ItemType.Settings, StartAppPageMenuItem.ItemType.User_logout }), "the user tab");
            Swipe(-120);
            Until(() => All<Button>(page).Count(x => x.Text == AppResources.DashBoard_GoToNews) == 2, "the news tab");
            Swipe(-120);
            Until(() => Buttons(page).Contains(StartAppPageMenuItem.ItemType.Store_Map), "the store tab again");
            Swipe(120);
            Until(() => All<Button>(page).Any(x => x.Text == AppResources.DashBoard_GoToNews), "the news tab from the right");
            Tap(tabs[1]);
            Until(() => Buttons(page).Contains(StartAppPageMenuItem.ItemType.Settings), "the user tab by its label");
        }

        [Fact]
        public void AMenuButtonOpensItsPageAndANewsLinkOpensTheNews()
        {
            var page = OpenDashboard();
            Tap(All<DashboardMenuButton>(page).First());
            WaitShown("web loaded: Offerte");
            Assert.Equal("Offerte", Current.Title);

            page = OpenDashboard();
            Tap(All<BorderedBottomLabel>(page)[2]);
            Until(() => All<Button>(page).Any(x => x.Text == AppResources.DashBoard_GoToNews), "the news tab");
            ClearLines();
            Click(All<Button>(page).First(x => x.Text == AppResources.DashBoard_GoToNews));
            WaitShown("web loaded: ");
            // Substring(12) drops the twelve characters of "web loaded: ", leaving the news title;
            // ClearLines above makes this line the news page's.
            var title = Lines.First(x => x.StartsWith("web loaded: ")).Substring(12);
            Assert.Contains(Lines, x => x.StartsWith("web: " + Site.BaseUrl + "/pages/news.html?id="));
            Assert.Equal(title, Current.Title);
        }

        [Fact]
        public void TheDashboardShowsBeforeASlowSitesNewsArrive()
        {
            Site.Delay = TimeSpan.FromSeconds(2);
            Launch();
            WaitPage<DashboardDetail>(() => Current);
            var page = (DashboardDetail)Current;
            // With the site held for 2 seconds, the dashboard is already current before any tab
            // label exists.
            Assert.Empty(All<BorderedBottomLabel>(page));
            Until(() => All<BorderedBottomLabel>(page).Count == 3, "the tabs with the news");
        }

        [Fact]
        public void AQrCodeOfTheSiteOpensItsPageAndAnotherSitesIsLeft()
        {
            var page = OpenDashboard();
            var qrcode = Find<Image>(page, "qrcodeSearch");
            // Appending a 0 to the base address gives another site's address, so after Settle no
            // "web: " line may appear.
            ZXing.Mobile.MobileBarcodeScanner.ScannedText = Site.BaseUrl + "0/pages/contacts.html";
            ClearLines();
            Tap(qrcode);
            Settle();
            Assert.DoesNotContain(Lines, x => x.StartsWith("web: "));
            ZXing.Mobile.MobileBarcodeScanner.ScannedText = Site.BaseUrl + "/pages/contacts.html";
            Tap(qrcode);
            WaitShown("web loaded: Contatti");
        }

        [Fact]
        public void TheDashboardsSearchLoadsTheSearchPageWithTheQuery()
        {
            var page = OpenDashboard();
            var searchbar = Find<SearchBar>(page, "searchbar");
            Run(() =>
            {
                searchbar.Text = "napoli";
                searchbar.OnSearchButtonPressed();
            });
            WaitShown("web loaded: Ricerca: napoli");
            Assert.Contains("web: " + Site.BaseUrl + "/pages/search.html?search=napoli", Lines);
            WaitPage<WebPageDetail>(() => Current);
        }
    }
}
