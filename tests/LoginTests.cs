/*
 * Tests the native login page: its local checks on a missing user or password, the site's refusal
 * of a wrong password, a sign-in that must not block the main thread, automatic access with
 * biometrics after a saved login, and password recovery by email. Toasts and prompts are read back
 * from the screen's lines in the order they appeared.
 */
using System;
using System.Diagnostics;
using System.Linq;
using dorlaro;
using dorlaro.Helpers;
using dorlaro.res;
using Xamarin.Forms;
using Xunit;

namespace Tests
{
    public class LoginTests : AppTest
    {
        public LoginTests(SiteFixture fixture) : base(fixture) { }

        /// <summary>
        /// Sets all three entries on every call, so a null argument clears what an earlier call
        /// left there, then clicks the named button.
        /// </summary>
        void Send(Page page, string button, string user = null, string password = null, string email = null)
        {
            Run(() =>
            {
                page.FindByName<Entry>("txtUser").Text = user;
                page.FindByName<Entry>("txtPassword").Text = password;
                page.FindByName<Entry>("txtEmail").Text = email;
                page.FindByName<Button>(button).SendClicked();
            });
        }

        [Fact]
        public void LoginRefusesAMissingOrWrongPasswordAndSignsInARightOne()
        {
            Launch();
            var page = Open<LoginDetail>("Accedi");
            Send(page, "btnLogin", "", "Mario2024!");
            // A password of one space draws the missing-password toast, not the site's refusal.
            Send(page, "btnLogin", "mario.rossi@example.com", " ");
            Send(page, "btnLogin", "mario.rossi@example.com", "sbagliata");
            // Waiting for the site's refusal, the last of the three, is enough to find all three
            // toasts, in order.
            WaitShown("toast: " + AppResources.Login_LoginFailed);
            Assert.Equal(new[] { AppResources.Login_LoginFailed_SetUser, AppResources.Login_LoginFailed_SetPwd, AppResources.Login_LoginFailed },
                Lines.Where(x => x.StartsWith("toast: ")).Select(x => x.Substring(7)));
            Assert.Null(Settings.LoginNativeUser);

            // The screen goes on while a slow site answers.
            Site.Delay = TimeSpan.FromSeconds(3);
            var watch = Stopwatch.StartNew();
            Send(page, "btnLogin", "mario.rossi@example.com", "Mario2024!");
            // With the site delayed 3 seconds, the click must return within 2, so the request
            // cannot run on the main thread.
            Assert.True(watch.Elapsed < TimeSpan.FromSeconds(2), "the login held the main thread for " + watch.Elapsed);
            Until(SiteShowsUser, "the site's session");
            // The saved user is kept encoded in its a field; SiteServer.Decode turns it back into
            // the email.
            Assert.Equal("mario.rossi@example.com", dorlaro.Site.SiteServer.Decode(Settings.LoginNativeUser.a));
        }

        [Fact]
        public void AutomaticAccessSignsTheSavedUserInWithTouchId()
        {
            Launch();
            Login();
            Choose("Impostazioni");
            // Opening the settings after a login prompts to add a fingerprint, and by then the
            // logged-in user is also the automatic one.
            WaitShown("prompt: " + AppResources.Label_AddFingerprint);
            Assert.Equal(Settings.LoginNativeUser, Settings.CurrentAutoUser);
            Run(() => Current.SendBackButtonPressed());
            WaitPage<WebPageDetail>(() => Current);
            Choose("Esci");
            WaitShown("web loaded: Uscita");
            Assert.False(SiteShowsUser());

            Choose("Accedi");
            // With biometrics available from the shared setup, choosing Accedi after the logout
            // signs the saved user in without typing.
            WaitShown("biometrics: ");
            Until(SiteShowsUser, "the automatic access");
        }

        [Fact]
        public void RecoveryRefusesAnInvalidEmailAndAnswersKnownAndUnknownOnes()
        {
            Launch();
            var page = Open<LoginDetail>("Accedi");
            Click(Find<Button>(page, "btnForgotPassword"));
            Assert.True(Run(() => page.FindByName<Button>("btnForgotPasswordSend").IsVisible && page.FindByName<StackLayout>("frmForgot").IsVisible));
            Send(page, "btnForgotPasswordSend", email: "non-una-mail");
            Send(page, "btnForgotPasswordSend", email: "giulia.bianchi@example.com");
            WaitShown("toast: " + AppResources.Login_RecoveryOK);
            Send(page, "btnForgotPasswordSend", email: "nessuno@example.com");
            WaitShown("toast: " + AppResources.Login_RecoveryKO);
            Assert.Equal(new[] { AppResources.Login_RecoveryEmailNotValid, AppResources.Login_RecoveryOK, AppResources.Login_RecoveryKO },
                Lines.Where(x => x.StartsWith("toast: ")).Select(x => x.Substring(7)));
        }
    }
}
