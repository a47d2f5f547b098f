/*
 * Drives the registration page and reads back the toast the app reports in its output lines. Each
 * case types values into named entries and presses the registration button. The refusal test
 * reuses one page and adds fields a few at a time, so each step keeps what earlier steps typed and
 * reaches the next check in order. The site fixture's list of registered users shows which
 * attempts reached the server. The success cases build a fresh email from a GUID, so reruns
 * against the same site never meet the known-email refusal.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using dorlaro;
using dorlaro.apiclient;
using dorlaro.components;
using dorlaro.res;
using Xamarin.Forms;
using Xunit;

namespace Tests
{
    public class RegisterTests : AppTest
    {
        public RegisterTests(SiteFixture fixture) : base(fixture) { }

        /// <summary>
        /// Types the fields given (the others left as they are) and presses the register button;
        /// returns the toast it gives.
        /// </summary>
        string Register(Page page, Dictionary<string, string> fields)
        {
            // Cleared first so that the First below finds this call's toast and not one left by an
            // earlier call.
            ClearLines();
            Run(() =>
            {
                // Entries not named in the dictionary keep their current text, which lets callers
                // build the form up across calls.
                foreach (var field in fields)
                    page.FindByName<Entry>(field.Key).Text = field.Value;
                // SendClicked raises the button's Clicked event as a tap would, after all the
                // fields above are set.
                page.FindByName<Button>("btnRegistration").SendClicked();
            });
            WaitShown("toast: ");
            // Substring(7) drops the seven-character "toast: " prefix, so "toast: ok" gives "ok".
            return Lines.First(x => x.StartsWith("toast: ")).Substring(7);
        }

        [Fact]
        public void RegistrationRefusesEachMissingOrWrongFieldAndAKnownEmail()
        {
            Launch();
            var page = Open<UserRegisterDetail>("Registrati");
            var registered = Site.RegisteredUsers.Count;
            // A blank name is refused first. Each following line supplies only what the previous
            // refusal named, so the refusals come in order: name, surname, email, password, then
            // confirmation.
            Assert.Equal(AppResources.Register_NameInvalid, Register(page, new Dictionary<string, string> { ["txtName"] = " " }));
            Assert.Equal(AppResources.Register_SurnameInvalid, Register(page, new Dictionary<string, string> { ["txtName"] = "Anna" }));
            Assert.Equal(AppResources.Register_EmailInvalid, Register(page, new Dictionary<string, string> { ["txtSurName"] = "Verdi", ["txtEmail"] = "anna@" }));
            Assert.Equal(AppResources.Register_PasswordInvalid, Register(page, new Dictionary<string, string> { ["txtEmail"] = "mario.rossi@example.com" }));
            Assert.Equal(AppResources.Register_PasswordMissmatchInvalid, Register(page, new Dictionary<string, string> { ["txtPassword"] = "Anna.2024", ["txtConfirmPassword"] = "Anna.2025" }));
            // With every field valid the request reaches the site, which refuses this email as
            // already registered; only part of the message text is compared.
            Assert.Contains("già registrato", Register(page, new Dictionary<string, string> { ["txtConfirmPassword"] = "Anna.2024" }));

            // Tapping the second bordered label switches to the company form, whose own checks
            // follow: company name, then VAT.
            Tap(All<BorderedBottomLabel>(page)[1]);
            Assert.Equal(AppResources.Register_CompanyNameInvalid, Register(page, new Dictionary<string, string>()));
            Assert.Equal(AppResources.Register_VATInvalid, Register(page, new Dictionary<string, string> { ["txtCompanyName"] = "Vini Srl" }));

            // The site answers the request with an error (here, not found).
            var siteUrl = typeof(PwbApiService).GetField("_SiteUrl", BindingFlags.NonPublic | BindingFlags.Static);
            // The private static _SiteUrl is set by reflection to the site base plus "/pages", so
            // the registration request goes to a path under it.
            siteUrl.SetValue(null, Site.BaseUrl + "/pages");
            try
            {
                Assert.Equal(AppResources.Error_Generic_Text, Register(page, new Dictionary<string, string>
                {
                    ["txtVATCode"] = "01234567890", ["txtEmail"] = "vini@example.com", ["txtPassword"] = "Vini.2024", ["txtConfirmPassword"] = "Vini.2024"
                }));
            }
            finally
            {
                // Restored in finally, so even a failed assertion does not leave the redirected
                // address to later tests.
                siteUrl.SetValue(null, null);
            }
            // None of these attempts added a user: the count taken before the first one is
            // unchanged.
            Assert.Equal(registered, Site.RegisteredUsers.Count);
        }

        [Fact]
        public void AnIndividualRegistrationLogsInAtOnce()
        {
            Launch();
            var page = Open<UserRegisterDetail>("Registrati");
            // The "N" format gives 32 hex digits with no dashes, which makes the address new on
            // every run.
            var email = "anna." + System.Guid.NewGuid().ToString("N") + "@example.com";
            Assert.Equal(AppResources.Register_ActivationOk, Register(page, new Dictionary<string, string>
            {
                ["txtName"] = "Anna", ["txtSurName"] = "Verdi", ["txtEmail"] = email, ["txtPassword"] = "Anna.2024", ["txtConfirmPassword"] = "Anna.2024"
            }));
            // Waits until the site shows the new user's session, the sign that an individual
            // registration logs in at once.
            Until(SiteShowsUser, "the new user's session");
            // Type "0" marks the individual account.
            Assert.Contains(Site.RegisteredUsers, x => x.Email == email && x.Type == "0" && x.Surname == "Verdi");
        }

        [Fact]
        public void ACompanyRegistrationWaitsForActivationAndLeavesThePage()
        {
            Launch();
            var page = Open<UserRegisterDetail>("Registrati");
            // The second label again selects the company form.
            Tap(All<BorderedBottomLabel>(page)[1]);
            var email = "vini." + System.Guid.NewGuid().ToString("N") + "@example.com";
            Assert.Equal(AppResources.Register_WaitForActivation, Register(page, new Dictionary<string, string>
            {
                ["txtCompanyName"] = "Vini Srl", ["txtVATCode"] = "01234567890", ["txtEmail"] = email, ["txtPassword"] = "Vini.2024", ["txtConfirmPassword"] = "Vini.2024"
            }));
            // After the toast the app leaves the registration page and loads the site's web page
            // titled "Enoteca Dorlaro".
            WaitShown("web loaded: Enoteca Dorlaro");
            // Type "1" marks a company; the company name is stored as Name and the VAT code as
            // CfPiva.
            Assert.Contains(Site.RegisteredUsers, x => x.Email == email && x.Type == "1" && x.Name == "Vini Srl" && x.CfPiva == "01234567890");
            // A company is not logged in, because it waits for activation.
            Assert.False(SiteShowsUser());
        }
    }
}
