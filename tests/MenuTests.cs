/*
 * Tests the side menu: that its items open web or native pages, its buttons mode with the items
 * laid out in pairs, and that logging out from the menu or from the dashboard's user tab ends the
 * session the site keeps for the app's cookies.
 */
using System.Linq;
using dorlaro;
using dorlaro.components;
using dorlaro.models;
using Xamarin.Forms;
using Xunit;

namespace Tests
{
    public class MenuTests : AppTest
    {
        public MenuTests(SiteFixture fixture) : base(fixture) { }

        [Fact]
        public void ChoosingAMenuItemOpensItsWebOrNativePage()
        {
            Launch();
            ClearLines();
            Choose("Offerte");
            WaitShown("web loaded: Offerte");
            Assert.Equal("Offerte", Current.Title);
            Open<SettingDetail>("Impostazioni");
            Assert.Equal("Impostazioni", Current.Title);
        }

        [Fact]
        public void ButtonsModeShowsTheItemsInPairsAndATapOpensOne()
        {
            Site.Config = "buttons";
            Launch();
            // In buttons mode each list cell is an OffCanvasButtons whose View is a Grid; five
            // cells hold the configured items two to a row.
            var cells = Run(() => ((ITemplatedItemsView<Cell>)Start.OffCanvas.ListView).TemplatedItems.Cast<OffCanvasButtons>().ToList());
            Assert.Equal(5, cells.Count);
            // The second child of the first cell is the second menu item, Offerte.
            var second = Run(() => ((Grid)cells[0].View).Children[1]);
            Assert.Equal("Offerte", Run(() => ((StartAppPageMenuItem)second.BindingContext).title));
            Tap(second);
            WaitShown("web loaded: Offerte");
        }

        [Fact]
        public void LogoutFromTheMenuEndsTheSiteSession()
        {
            Launch();
            Login();
            // A second Launch keeps the shared cookie container, so the site still shows the user
            // and the dashboard is again the first page.
            Launch();
            WaitPage<DashboardDetail>(() => Current);
            Assert.True(SiteShowsUser());
            Choose("Esci");
            WaitShown("web loaded: Uscita");
            Assert.False(SiteShowsUser());
        }

        [Fact]
        public void LogoutFromTheDashboardEndsTheSiteSession()
        {
            Launch();
            Login();
            Choose("Bacheca");
            WaitPage<DashboardDetail>(() => Current);
            var dashboard = Current;
            Until(() => All<BorderedBottomLabel>(dashboard).Count == 3, "the dashboard's tabs");
            Tap(All<BorderedBottomLabel>(dashboard)[1]);
            Until(() => All<DashboardMenuButton>(dashboard).Any(x => x.MenuAction == StartAppPageMenuItem.ItemType.User_logout), "the user tab");
            Tap(All<DashboardMenuButton>(dashboard).First(x => x.MenuAction == StartAppPageMenuItem.ItemType.User_logout));
            WaitShown("web loaded: Uscita");
            Assert.False(SiteShowsUser());
        }
    }
}
