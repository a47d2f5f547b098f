/*
 * Covers start-up: the side menu's items, the home page loaded as web content and then replaced by
 * the native dashboard, a welcome page shown on first start only, and starting with the site down.
 * The last test restarts the site server in a finally block, so later tests always find one.
 */
using System.Linq;
using dorlaro;
using dorlaro.models;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xunit;

namespace Tests
{
    public class StartTests : AppTest
    {
        public StartTests(SiteFixture fixture) : base(fixture) { }

        [Fact]
        public void StartShowsTheMenuAndTheHomePageThenTheDashboard()
        {
            Launch();
            var menu = Run(() => Start.OffCanvas.MenuItems.Select(x => x.title).ToList());
            // The full menu, in order.
            Assert.Equal(new[] { "Home", "Offerte", "Contatti", "Bacheca", "Accedi", "Registrati", "Impostazioni", "Punti vendita", "Privacy", "Esci" }, menu);
            Assert.Contains("web: " + Site.BaseUrl + "/pages/home.html", Lines);
            WaitPage<DashboardDetail>(() => Current);
        }
    
        [Fact]
        public void TheWelcomePageShowsOnceInsteadOfTheDashboard()
        {
            Site.Config = "buttons";
            Launch();
            Assert.Contains("web: " + Site.BaseUrl + "/pages/welcome.html", Lines);
            // The second launch skips the welcome page and goes through home to the dashboard.
            Launch();
            Assert.Contains("web: " + Site.BaseUrl + "/pages/home.html", Lines);
            WaitPage<DashboardDetail>(() => Current);
        }

        [Fact]
        public void WithTheSiteDownTheNotAvailablePageShowsAndTheAppReloadsWhenTheNetworkIsBack()
        {
            // The site is stopped, so the first request fails and the not-available page becomes
            // the main page.
            Site.Dispose();
            try
            {
                Launch("page: dorlaro - Attenzione (NotAvailPageDetail)");
                Assert.IsType<NotAvailPage>(App.MainPage);
                Connectivity.NetworkAccess = NetworkAccess.None;
            }
            finally
            {
                SiteFixture.Site = dorlaro.Site.SiteServer.Start();
            }
            // Restoring the network reloads the app, which then loads a web page under the start
            // page.
            Run(() => Connectivity.NetworkAccess = NetworkAccess.Internet);
            WaitShown("web loaded:");
            Assert.IsType<StartAppPage>(App.MainPage);
        }
    }
}
