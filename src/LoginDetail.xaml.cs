/*
 * Shows the sign-in page and its password-recovery view, both filled from the cached configuration
 * and the localized resources. The constructor sets the texts, wires the handlers and applies the
 * colours, and the two recovery handlers swap which group of controls is visible. On each
 * appearance the page hands AutoAccessService a platform-specific delegate that copies the stored
 * automatic sign-in into the native login slot and starts the configured login action. Manual
 * sign-in goes to App.DoLogin. Leaving the page goes back in history or, when that returns false,
 * to the home or dashboard item.
 */
using System;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace dorlaro
{
    using dorlaro.models;
    using dorlaro.apiclient;
    using dorlaro.services;
    using dorlaro.res;
    using Xamarin.Forms.Xaml;
    using System.Threading;
    using System.Text.RegularExpressions;
    using dorlaro.Helpers;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoginDetail : PwContentPage
    {
        /// <summary>
        /// Matched case-insensitively in BtnForgotPasswordSend_Clicked, and an address that fails
        /// it never reaches the recovery request.
        /// </summary>
        private const string emailRegex = @"^(?("")("".+?(?<!\\)""@)|(([0-9a-z]((\.(?!\.))|[-!#\$%&'\*\+/=\?\^`\{\}\|~\w])*)(?<=[0-9a-z])@))" +
              @"(?(\[)(\[(\d{1,3}\.){3}\d{1,3}\])|(([0-9a-z][-\w]*[0-9a-z]*\.)+[a-z0-9][\-a-z0-9]{0,22}[a-z0-9]))$";

        public LoginDetail()
        {
            // Must run first, because it creates the named controls that every following line
            // uses.
            this.InitializeComponent();
            Configuration configuration = AppSettings.GetConfiguration();

            //Logo
            if (String.IsNullOrWhiteSpace(configuration.logo))
            {
                imgLogo.IsVisible = false;
            }
            else
            {
                // The logo value is passed to new Uri as is, so a value that is not an absolute
                // address throws here and ends construction.
                imgLogo.Source = ImageSource.FromUri(new Uri(configuration.logo));
            }

            //login
            lblLogin.Text = AppResources.Login_Title;
            lblUser.Text = AppResources.Login_LabelLogin;
            txtUser.Placeholder = AppResources.Login_TextLogin_Placeholder;
            lblPassword.Text = AppResources.Login_LabelPassword;
            txtPassword.Placeholder = AppResources.Login_TextPassword_Placeholder;

            // A login item with a non-blank title overrides the resource button text. A missing
            // item or a blank title keeps the default.
            var itemLogin = configuration.menuItems.GetItem(StartAppPageMenuItem.ItemType.User_Login);
            if (itemLogin != null && !String.IsNullOrWhiteSpace(itemLogin.title))
            {
                btnLogin.Text = itemLogin.title;
            }
            else
            {
                btnLogin.Text = AppResources.Login_BtnLogin;
            }

            btnLogin.Clicked += BtnLogin_Clicked;

            //register
            var itemRegister = configuration.menuItems.GetItem(StartAppPageMenuItem.ItemType.User_Register);
            // With no register item the button stays hidden. With one, visibility follows
            // isActive, and the text falls back to the resource when the title is blank.
            if (itemRegister == null)
            {
                //sin elemento
                btnRegistration.IsVisible = false;
            }
            else
            {
                //visible si la accion está activa
                btnRegistration.IsVisible = itemRegister.isActive();

                if (String.IsNullOrWhiteSpace(itemRegister.title))
                {
                    btnRegistration.Text = AppResources.Login_BtnRegister;
                }
                else
                {
                    btnRegistration.Text = itemRegister.title;
                }

                if (btnRegistration.IsVisible)
                {
                    // The handler is attached only when the item is active at construction time.
                    btnRegistration.Clicked += BtnRegistration_Clicked;
                }
            }

            //forgot
            lblEmail.Text = AppResources.Login_LabelEmail;
            txtEmail.Placeholder = AppResources.Login_TextEmail_Placeholder;
            btnForgotPasswordSend.Text = AppResources.Login_BtnForgotSend;
            btnForgotPasswordSend.Clicked += BtnForgotPasswordSend_Clicked;
            txtForgotPasswordSend.Text = AppResources.Login_TextForgotSend;

            btnForgotPassword.Text = AppResources.Login_BtnForgot;
            btnForgotPassword.Clicked += BtnForgotPassword_Clicked;

            btnExit.Text = AppResources.Login_BtnExit;
            btnExit.Clicked += BtnExit_Clicked;
            btnExit.BorderWidth = 0;
            btnExitRecovery.Text = AppResources.Login_BtnExit;
            btnExitRecovery.Clicked += BtnExitRecovery_Clicked;
            btnExitRecovery.BorderWidth = 0;

            lblRecovery.Text = AppResources.Login_LabelRecovery;

            // Runs after all texts and handlers are set, and only changes colours, margins and
            // back-button behaviour.
            this.SetTheme(configuration);
        }

        private void BtnExitRecovery_Clicked(object sender, EventArgs e)
        {
            // Returns to the login view by showing the title, user fields and main actions and
            // hiding the recovery frame, label and actions. It is the mirror of
            // BtnForgotPassword_Clicked.
            lblLogin.IsVisible = slUser.IsVisible = true;
            slAction.IsVisible = true;

            frmForgot.IsVisible = lblRecovery.IsVisible = false;
            slActionRecovery.IsVisible = false;
        }

        private async void BtnForgotPasswordSend_Clicked(object sender, EventArgs e)
        {
            //email validation
            if (String.IsNullOrWhiteSpace(txtEmail.Text) || !Regex.IsMatch(txtEmail.Text, emailRegex, RegexOptions.IgnoreCase))
            {
                // Blank text or a failed pattern match refocuses the field and shows an alert,
                // without calling the service.
                txtEmail.Focus();
                MessageService.Current.LongAlert(AppResources.Login_RecoveryEmailNotValid);
                return;
            }

            var api = new PwbApiService();
            // Each outcome shows an alert with the address formatted in. After either one, the
            // field is cleared and the recovery exit handler is called directly to go back to the
            // login view.
            if (await api.RecoveryPasswordAsync(txtEmail.Text))
            {
                //if send recovery request
                MessageService.Current.LongAlert(String.Format(AppResources.Login_RecoveryOK, txtEmail.Text));
            }
            else
            {
                MessageService.Current.LongAlert(String.Format(AppResources.Login_RecoveryKO, txtEmail.Text));
            }
            txtEmail.Text = "";

            BtnExitRecovery_Clicked(this.btnExitRecovery, EventArgs.Empty);
        }

        private void BtnExit_Clicked(object sender, EventArgs e)
        {
            // When GoHistoryBack returns false, the page picks a target from the configuration
            // instead.
            if (!((App)App.Current).GoHistoryBack())
            {
                //return home
                if (ApiVersion.IsLower(2) || !AppSettings.GetConfiguration().CanLoadDashBoard())
                {
                    // Below API version 2, or when the configuration cannot load a dashboard, the
                    // home item's action runs. Otherwise the dashboard item's action runs.
                    AppSettings.GetConfiguration().GetHome().ForceDoAction();
                }
                else
                {
                    AppSettings.GetConfiguration().menuItems.GetItem(StartAppPageMenuItem.ItemType.Dashboard).ForceDoAction();
                }
            }
        }

        private void BtnForgotPassword_Clicked(object sender, EventArgs e)
        {
            // Switches to the recovery view by hiding the login title, user fields and main
            // actions and showing the recovery frame, label and actions.
            lblLogin.IsVisible = slUser.IsVisible = false;
            slAction.IsVisible = false;

            frmForgot.IsVisible = lblRecovery.IsVisible = true;
            slActionRecovery.IsVisible = true;
        }

        private async void BtnLogin_Clicked(object sender, EventArgs e)
        {
            //empty validation
            if (String.IsNullOrWhiteSpace(txtUser.Text))
            {
                // User name and password are checked for blank in that order, so only the first
                // missing one is reported.
                MessageService.Current.LongAlert(AppResources.Login_LoginFailed_SetUser);
                return;
            }

            if (String.IsNullOrWhiteSpace(txtPassword.Text))
            {
                MessageService.Current.LongAlert(AppResources.Login_LoginFailed_SetPwd);
                return;
            }

            // The entered texts go to App.DoLogin unchanged, and the page keeps no sign-in state
            // of its own.
            await App.DoLogin(txtUser.Text, txtPassword.Text);
        }

        /// <summary>
        /// Looks the register item up again at click time rather than reusing the one read in the
        /// constructor.
        /// </summary>
        private void BtnRegistration_Clicked(object sender, EventArgs e)
        {
            //load registration form
            AppSettings.GetConfiguration().menuItems.GetItem(StartAppPageMenuItem.ItemType.User_Register).ForceDoAction();
        }

        public override bool ConnectivityChanged(ConnectivityChangedEventArgs e)
        {
            // Regaining internet makes the start page reload its items. The cast expects MainPage
            // to be a StartAppPage, and the return value tells whether internet is now available.
            if (e.NetworkAccess == Xamarin.Essentials.NetworkAccess.Internet)
            {
                ((StartAppPage)App.Current.MainPage).ReloadItems();
            }

            return e.NetworkAccess == Xamarin.Essentials.NetworkAccess.Internet;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Stays null on platforms other than iOS and Android, and is then passed to
            // TouchIdAccess as null.
            Func<bool> nativeAccess = null;

            //if is autologin, try to login with native auth
            switch (Device.RuntimePlatform)
            {
                case Device.iOS:
                    // Runs the login on the main thread and blocks the calling thread on an
                    // AutoResetEvent until that work ends. The finally, or the outer catch when
                    // queuing fails, sets the event so that WaitOne returns.
                    nativeAccess = () =>
                    {
                        var ret = false;
                        EventWaitHandle waitHandle = new AutoResetEvent(false);
                        try
                        {
                            Device.BeginInvokeOnMainThread(() =>
                            {
                                // The stored automatic sign-in is copied into LoginNativeUser
                                // before the login item's action starts. A null CurrentAutoUser is
                                // stored as an empty value. Exceptions here are swallowed, and the
                                // delegate returns false in every case.
                                try
                                {
                                    //load user
                                    dorlaro.Helpers.Settings.LoginNativeUser = dorlaro.Helpers.Settings.CurrentAutoUser;
                                    StartAppPageMenuItem itemLogin = AppSettings.GetConfiguration().menuItems.GetItem(StartAppPageMenuItem.ItemType.User_Login);
                                    ((App)App.Current).DoNativeLogin(itemLogin.action);
                                    ret = false;
                                }
                                catch
                                {
                                }
                                finally
                                {
                                    waitHandle.Set();
                                }
                            });
                        }
                        catch
                        {
                            waitHandle.Set();
                        }
                        waitHandle.WaitOne();
                        return ret;
                    };
                    break;
                case Device.Android:
                    // Same steps as iOS, but run directly on the calling thread with no wait and
                    // no exception handling, and it also returns false.
                    nativeAccess = () =>
                    {
                        //load user
                        dorlaro.Helpers.Settings.LoginNativeUser = dorlaro.Helpers.Settings.CurrentAutoUser;
                        StartAppPageMenuItem itemLogin = AppSettings.GetConfiguration().menuItems.GetItem(StartAppPageMenuItem.ItemType.User_Login);

                        ((App)App.Current).DoNativeLogin(itemLogin.action);
                        return false;
                    };
                    break;
            }

            AutoAccessService.Current.TouchIdAccess(nativeAccess, null);

            // Only the forgot frame is hidden on each appearance. The other login and recovery
            // controls keep whatever visibility they had.
            frmForgot.IsVisible = false;
        }

        private void SetTheme(Configuration configuration)
        {
            if (configuration.hideBackButton)
            {
                // When the back button is kept, only its title is cleared.
                NavigationPage.SetHasBackButton(this, false);
            }
            else
            {
                NavigationPage.SetBackButtonTitle(this, "");
            }

            this.BackgroundColor = configuration.appearence.navpage.GetBackGroundColor();
            this.Content.BackgroundColor = configuration.appearence.page.GetBackGroundColor();

            //labels
            lblLogin.TextColor = txtForgotPasswordSend.TextColor = configuration.appearence.page.GetLabelTextColor();
            lblUser.TextColor = lblEmail.TextColor = lblPassword.TextColor
                = txtPassword.TextColor = txtEmail.TextColor = txtUser.TextColor
                = lblRecovery.TextColor = configuration.appearence.page.GetLabelTextColor();

            var placeholderColor = configuration.appearence.page.GetLabelPlaceHolderTextColor();
            foreach (var t in new[] { txtUser, txtEmail, txtPassword })
                t.PlaceholderColor = placeholderColor;

            var labelBackgroundColor = configuration.appearence.page.GetLabelBackGroundColor();
            // Labels, entries and the recovery text share one background colour from the page
            // appearance.
            foreach (var t in new View[] { lblUser, txtUser, lblPassword, txtPassword, lblEmail, txtEmail, lblLogin, lblRecovery, txtForgotPasswordSend })
                t.BackgroundColor = labelBackgroundColor;

            var buttonTextColor = configuration.appearence.page.GetButtonTextColor();
            // All six buttons get their text, border and background colours from the page
            // appearance, in three passes.
            foreach (var t in new[] { btnLogin, btnRegistration, btnExit, btnForgotPassword, btnForgotPasswordSend, btnExitRecovery })
                t.TextColor = buttonTextColor;

            var buttonBorderColor = configuration.appearence.page.GetButtonBorderColor();
            foreach (var t in new[] { btnLogin, btnRegistration, btnExit, btnForgotPassword, btnForgotPasswordSend, btnExitRecovery })
                t.BorderColor = buttonBorderColor;

            var buttonBackgroundColor = configuration.appearence.page.GetButtonBackGroundColor();
            foreach (var t in new[] { btnLogin, btnRegistration, btnExit, btnForgotPassword, btnForgotPasswordSend, btnExitRecovery })
                t.BackgroundColor = buttonBackgroundColor;

            // On phones the outer stack and both titles get a 5-unit top margin. Each direct
            // StackLayout child gets the same margin and zero padding, and deeper layouts are left
            // as they are.
            if (Device.Idiom == TargetIdiom.Phone)
            {
                this.stackLayout.Margin = new Thickness(0, 5, 0, 0);
                lblLogin.Margin = lblRecovery.Margin = new Thickness(0, 5, 0, 0);

                foreach (var c in this.stackLayout.Children)
                {
                    if (c is StackLayout)
                    {
                        ((StackLayout)c).Margin = new Thickness(0, 5, 0, 0);
                        ((StackLayout)c).Padding = 0;
                    }
                }
            }
        }
    }
}
