/*
 * Tests push notifications: the token's registration with the site on start, the notification list
 * shown while the app sleeps and stopped once it resumes, and app links that open a site page with
 * its title.
 */
using System;
using System.Linq;
using System.Threading;
using dorlaro;
using dorlaro.Helpers;
using Xunit;
using Phone = dorlaro.Phone.Phone;

namespace Tests
{
    public class NotificationTests : AppTest
    {
        public NotificationTests(SiteFixture fixture) : base(fixture) { }

        [Fact]
        public void StartRegistersTheTokenAndSubscribesInAdvancedMode()
        {
            Settings.CurrentFirebaseToken = "token-" + Guid.NewGuid().ToString("N");
            Launch();
            Assert.Contains("notifications: on", Lines);
            Until(() => Site.TokenRegistrations.Any(x => x.NewToken == Settings.CurrentFirebaseToken), "the token's registration");
            // Last picks the newest registration of this test's token, whose device fields come
            // from the Android platform set in the shared setup.
            var registration = Site.TokenRegistrations.Last(x => x.NewToken == Settings.CurrentFirebaseToken);
            Assert.Equal(1, registration.Device);
            Assert.Equal("Android 14.0", registration.DeviceInfo);
        }

        [Fact]
        public void WhileTheAppSleepsTheNotificationListIsShownUntilItResumes()
        {
            Launch();
            // Checks every 200 ms instead of every 15 minutes; the interval is static, so finally
            // puts it back for later tests.
            Phone.NotificationInterval = TimeSpan.FromMilliseconds(200);
            try
            {
                Run(() => App.SendSleep());
                WaitShown("notification: Apertura a Torino |");
                Assert.Contains("notification: Sconto del 20% sui rossi | Solo <b>questo fine settimana</b>. | " + Site.BaseUrl + "/pages/news.html?id=sconto", Lines);
                Run(() => App.SendResume());
                // The first wait lets a check already under way finish; over the next 600 ms,
                // three intervals, no new notification line may appear.
                Thread.Sleep(300);
                var shown = Lines.Count(x => x.StartsWith("notification: "));
                Thread.Sleep(600);
                Assert.Equal(shown, Lines.Count(x => x.StartsWith("notification: ")));
            }
            finally
            {
                Phone.NotificationInterval = TimeSpan.FromMinutes(15);
            }
        }

        [Fact]
        public void AnAppLinkOpensItsPageWithThePagesTitle()
        {
            Launch();
            WaitPage<DashboardDetail>(() => Current);
            Run(() => App.SendOnAppLinkRequestReceived(new Uri(Site.BaseUrl + "/pages/contacts.html")));
            WaitShown("web loaded: Contatti");
            WaitPage<WebPageDetail>(() => Current);
            Assert.Equal("Contatti", Current.Title);
        }
    }
}
