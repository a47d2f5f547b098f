/*
 * Builds and runs a registration form where the user picks an individual or a company account,
 * fills in the fields for that type, and submits. The constructor sets localized texts, tap
 * handlers and theme colors, then uses the registration menu item's isNative value to choose which
 * account types are offered. ShowIndividual and ShowCompany swap the visible fields and set
 * selectedIndex, which BtnRegistration_Clicked later reads to build and validate a
 * RegisterUserRequest. After a successful call, the page either logs in straight away or leaves
 * through the same path as the exit button.
 */
using dorlaro.apiclient;
using dorlaro.models;
using dorlaro.res;
using dorlaro.services;
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using dorlaro.components;
using System.Text.RegularExpressions;

namespace dorlaro
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class UserRegisterDetail : PwContentPage
    {
        /// <summary>
        /// Email pattern applied case-insensitively in BtnRegistration_Clicked. It has separate
        /// branches for a quoted local part and for a bracketed numeric domain.
        /// </summary>
        private const string emailRegex = @"^(?("")("".+?(?<!\\)""@)|(([0-9a-z]((\.(?!\.))|[-!#\$%&'\*\+/=\?\^`\{\}\|~\w])*)(?<=[0-9a-z])@))" +
                    @"(?(\[)(\[(\d{1,3}\.){3}\d{1,3}\])|(([0-9a-z][-\w]*[0-9a-z]*\.)+[a-z0-9][\-a-z0-9]{0,22}[a-z0-9]))$";

        /// <summary>
        /// Tappable tab label for the individual account type. It is added to slType at runtime
        /// rather than declared in XAML.
        /// </summary>
        private BorderedBottomLabel lblIndividual;
        private BorderedBottomLabel lblCompany;
        /// <summary>
        /// Selected account type: 0 means individual and 1 means company. It is sent unchanged as
        /// RegisterUserRequest.Tipologia and picks which text boxes fill the request.
        /// </summary>
        private int selectedIndex = 0;

        public UserRegisterDetail()
        {
            InitializeComponent();

            var configuration = AppSettings.GetConfiguration();

            if (String.IsNullOrWhiteSpace(configuration.logo))
            {
                imgLogo.IsVisible = false;
            }
            else
            {
                // Throws if configuration.logo is not empty but is not an absolute URI, because
                // new Uri rejects relative strings.
                imgLogo.Source = ImageSource.FromUri(new Uri(configuration.logo));
            }

            slType.Orientation = StackOrientation.Horizontal;

            lblIndividual = new BorderedBottomLabel();
            lblIndividual.HorizontalOptions = LayoutOptions.StartAndExpand;
            lblIndividual.Text = AppResources.Register_Individual;
            // Each tab asks for half of the main page width so that the two labels share the
            // horizontal row evenly.
            lblIndividual.WidthRequest = Application.Current.MainPage.Width / 2;
            slType.Children.Add(lblIndividual);

            lblCompany = new BorderedBottomLabel();
            lblCompany.HorizontalOptions = LayoutOptions.EndAndExpand;
            lblCompany.Text = AppResources.Register_Company;
            lblCompany.WidthRequest = Application.Current.MainPage.Width / 2;
            slType.Children.Add(lblCompany);

            var tapLblIndividual = new TapGestureRecognizer();
            tapLblIndividual.Tapped += ShowIndividual;
            lblIndividual.GestureRecognizers.Add(tapLblIndividual);

            var tapLblCompany = new TapGestureRecognizer();
            tapLblCompany.Tapped += ShowCompany;
            lblCompany.GestureRecognizers.Add(tapLblCompany);

            lblRegister.Text = AppResources.Register_Title;
            lblName.Text = AppResources.Register_Name;
            lblCompanyName.Text = AppResources.Register_CompanyName;
            lblConfirmPassword.Text = AppResources.Register_ConfirmPassword;
            lblEmail.Text = AppResources.Register_Email;
            lblFC.Text = AppResources.Register_FC;
            lblPassword.Text = AppResources.Register_Password;
            lblSurName.Text = AppResources.Register_SurName;
            lblVATCode.Text = AppResources.Register_VATCode;

            // This item's title overrides the button text, and its isNative value drives the type
            // switch at the end of the constructor.
            var menuItem = configuration.menuItems.GetItem(StartAppPageMenuItem.ItemType.User_Register);
            if (!String.IsNullOrWhiteSpace(menuItem.title))
            {
                btnRegistration.Text = menuItem.title;
            }
            else
            {
                btnRegistration.Text = AppResources.Register_BtnRegister;
            }

            var privacyItem = configuration.menuItems.GetItem(StartAppPageMenuItem.ItemType.Privacy);
            if (privacyItem != null && !String.IsNullOrWhiteSpace(privacyItem.title))
            {
                // With a privacy item, the format gets the button text in single quotes plus the
                // privacy action, and tapping the text opens that page. Without one, the text is
                // unquoted, the second argument is empty, and no tap handler is attached.
                btnPrivacy.Text = string.Format(AppResources.Register_Privacy, "'" + btnRegistration.Text + "'", privacyItem.action);
                var tapPrivacyLogin = new TapGestureRecognizer();
                tapPrivacyLogin.Tapped += BtnPrivacy_Clicked;
                btnPrivacy.GestureRecognizers.Add(tapPrivacyLogin);
            }
            else
            {
                btnPrivacy.Text = string.Format(AppResources.Register_Privacy, btnRegistration.Text, "");
            }

            btnRegistration.Clicked += BtnRegistration_Clicked;

            btnExit.Text = AppResources.Register_BtnExit;
            btnExit.Clicked += BtnExit_Clicked;
            btnExit.BorderWidth = 0;

            // Runs before the switch below, so the highlight that ShowIndividual or ShowCompany
            // sets is applied after SetTheme's SetColors calls.
            SetTheme(configuration);

            // 1 offers only the individual form and hides the selector, 2 offers only the company
            // form, and 3 keeps both tabs and starts on the individual one. Any other value shows
            // neither tab as selected, leaves the XAML field visibility as it is, and keeps
            // selectedIndex at 0.
            switch (menuItem.isNative)
            {
                case 1:
                    //user
                    slType.IsVisible = false;
                    // Called directly with an empty EventArgs; the handlers ignore both of their
                    // arguments.
                    ShowIndividual(lblIndividual, EventArgs.Empty);
                    break;
                case 2:
                    //company
                    slType.IsVisible = false;
                    ShowCompany(lblCompany, EventArgs.Empty);
                    break;
                case 3:
                    //company & user
                    ShowIndividual(lblIndividual, EventArgs.Empty);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Shows surname, name and fiscal code and hides VAT code and company name. It then marks
        /// the individual tab with the label text color as its border, while the company tab's
        /// border becomes transparent.
        /// </summary>
        private void ShowIndividual(object sender, EventArgs e)
        {
            selectedIndex = 0;
            slVATCode.IsVisible = slCompanyName.IsVisible = false;
            slSurName.IsVisible = slName.IsVisible = slFC.IsVisible = true;

            var configuration = AppSettings.GetConfiguration();
            lblCompany.BorderColor = Color.Transparent;
            lblIndividual.BorderColor = configuration.appearence.page.GetLabelTextColor();
        }

        private void ShowCompany(object sender, EventArgs e)
        {
            selectedIndex = 1;
            slVATCode.IsVisible = slCompanyName.IsVisible = true;
            slSurName.IsVisible = slName.IsVisible = slFC.IsVisible = false;

            var configuration = AppSettings.GetConfiguration();
            lblIndividual.BorderColor = Color.Transparent;
            lblCompany.BorderColor = configuration.appearence.page.GetLabelTextColor();
        }

        /// <summary>
        /// Hands the privacy title and URL to the app through App.LoadUrl, then asks the app to
        /// reload so that URL is shown.
        /// </summary>
        private void BtnPrivacy_Clicked(object sender, EventArgs e)
        {
            var configuration = AppSettings.GetConfiguration();
            var privacyItem = configuration.menuItems.GetItem(StartAppPageMenuItem.ItemType.Privacy);

            App.LoadUrl = new AppUrl()
            {
                Title = privacyItem.title,
                Url = privacyItem.action,
            };
            (Application.Current as App).Reload(false);
        }

        /// <summary>
        /// Goes back in the app history when possible. If there is nothing to go back to, it runs
        /// the home action when ApiVersion.IsLower(2) is true or the dashboard cannot be loaded,
        /// and otherwise the dashboard menu item's action.
        /// </summary>
        private void BtnExit_Clicked(object sender, EventArgs e)
        {
            if (!(Application.Current as App).GoHistoryBack())
            {
                if (ApiVersion.IsLower(2) || !AppSettings.GetConfiguration().CanLoadDashBoard())
                {
                    AppSettings.GetConfiguration().GetHome().ForceDoAction();
                }
                else
                {
                    AppSettings.GetConfiguration().menuItems.GetItem(StartAppPageMenuItem.ItemType.Dashboard).ForceDoAction();
                }
            }
        }

        /// <summary>
        /// Disables the three buttons and shows the spinner while it validates and submits. Every
        /// exit path, including each early return on a failed check, restores them in the finally
        /// block.
        /// </summary>
        private async void BtnRegistration_Clicked(object sender, EventArgs e)
        {
            try
            {
                activityIndicator.IsRunning = true;
                btnPrivacy.IsEnabled = btnRegistration.IsEnabled = btnExit.IsEnabled = false;
                RegisterUserRequest request = new RegisterUserRequest();

                // For an individual, the fiscal code and first name fill CFPiva and
                // NomeRagioneSociale. For a company, the VAT code and company name fill the same
                // two properties.
                request.CFPiva = selectedIndex == 0 ? txtFC.Text : txtVATCode.Text;
                request.Cognome = txtSurName.Text;
                request.Email = txtEmail.Text;
                request.NomeRagioneSociale = selectedIndex == 0 ? txtName.Text : txtCompanyName.Text;
                request.Password = txtPassword.Text;
                request.Tipologia = selectedIndex;

                // All checks below run on the values as Normalize leaves them, not on the raw text
                // box contents.
                request.Normalize();

                var configuration = AppSettings.GetConfiguration();
                // Checks stop at the first failing field, in this order: name, then surname or VAT
                // code, then email, password and confirmation. The failing box gets focus.
                if (String.IsNullOrWhiteSpace(request.NomeRagioneSociale))
                {
                    if (selectedIndex == 0)
                    {
                        MessageService.Current.LongAlert(AppResources.Register_NameInvalid);
                        txtName.Focus();
                    }
                    else
                    {
                        MessageService.Current.LongAlert(AppResources.Register_CompanyNameInvalid);
                        txtCompanyName.Focus();
                    }
                    return;
                }

                if (selectedIndex == 0)
                {
                    if (String.IsNullOrWhiteSpace(request.Cognome))
                    {
                        MessageService.Current.LongAlert(AppResources.Register_SurnameInvalid);
                        txtSurName.Focus();
                        return;
                    }
                    else if (String.IsNullOrWhiteSpace(request.CFPiva) && configuration.isHoreca)
                    {
                        MessageService.Current.LongAlert(AppResources.Register_CFInvalid);
                        txtFC.Focus();
                        return;
                    }
                }
                else
                {
                    if (String.IsNullOrWhiteSpace(request.CFPiva))
                    {
                        MessageService.Current.LongAlert(AppResources.Register_VATInvalid);
                        txtVATCode.Focus();
                        return;
                    }
                    // Company registrations always send an empty surname, whatever is typed in the
                    // hidden surname box.
                    request.Cognome = "";
                }

                if (!Regex.IsMatch(request.Email, emailRegex, RegexOptions.IgnoreCase))
                {
                    MessageService.Current.LongAlert(AppResources.Register_EmailInvalid);
                    txtEmail.Focus();
                    return;
                }

                if (String.IsNullOrWhiteSpace(request.Password))
                {
                    MessageService.Current.LongAlert(AppResources.Register_PasswordInvalid);
                    txtPassword.Focus();
                    return;
                }

                // Replaces a null or blank confirmation with an empty string so the Trim call
                // below works. A blank confirmation then fails against any non-empty password.
                if (String.IsNullOrWhiteSpace(txtConfirmPassword.Text))
                {
                    txtConfirmPassword.Text = "";
                }

                // Only the confirmation is trimmed here. For example, a confirmation of " abc "
                // matches a request password of "abc".
                if (request.Password != txtConfirmPassword.Text.Trim())
                {
                    MessageService.Current.LongAlert(AppResources.Register_PasswordMissmatchInvalid);
                    txtConfirmPassword.Focus();
                    return;
                }

                var apiClient = new PwbApiService();

                var result = await apiClient.RegisterUserAsync(request);

                // Outcomes are checked in order: failure shows the server error or a generic text,
                // and Immediate logs in with the submitted email and password. The two wait states
                // show their message and leave the page. If none of the flags is set, the page
                // simply stays open.
                if (!result.Success)
                {
                    MessageService.Current.LongAlert(String.IsNullOrWhiteSpace(result.Error) ? AppResources.Error_Generic_Text : result.Error);
                    return;
                }
                else if (result.Immediate)
                {
                    MessageService.Current.LongAlert(AppResources.Register_ActivationOk);
                    await App.DoLogin(request.Email, request.Password);
                    return;
                }
                else if (result.WaitForActivation)
                {
                    MessageService.Current.LongAlert(AppResources.Register_WaitForActivation);
                    BtnExit_Clicked(btnExit, EventArgs.Empty);
                    return;
                }
                else if (result.WaitForVerify)
                {
                    MessageService.Current.LongAlert(AppResources.Register_WaitForVerify);
                    BtnExit_Clicked(btnExit, EventArgs.Empty);
                    return;
                }

            }
            catch
            {
                MessageService.Current.LongAlert(AppResources.Error_Generic_Text);
            }
            finally
            {
                activityIndicator.IsRunning = false;
                btnPrivacy.IsEnabled = btnRegistration.IsEnabled = btnExit.IsEnabled = true;
            }
        }

        /// <summary>
        /// When internet access returns, the start page's items are reloaded. The result is true
        /// exactly while there is no internet access.
        /// </summary>
        public override bool ConnectivityChanged(ConnectivityChangedEventArgs e)
        {
            if (Connectivity.NetworkAccess == NetworkAccess.Internet)
            {
                (Application.Current.MainPage as StartAppPage).ReloadItems();
            }

            return Connectivity.NetworkAccess != NetworkAccess.Internet;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
        }

        /// <summary>
        /// Applies the configured colors to the page, the tab labels, the field labels and text
        /// boxes, and both buttons. The back button is either hidden or shown with an empty title.
        /// </summary>
        private void SetTheme(Configuration configuration)
        {
            if (configuration.hideBackButton)
            {
                NavigationPage.SetHasBackButton(this, false);
            }
            else
            {
                NavigationPage.SetBackButtonTitle(this, "");
            }
            BackgroundColor = configuration.appearence.navpage.GetBackGroundColor();
            Content.BackgroundColor = configuration.appearence.page.GetBackGroundColor();
            lblIndividual.SetColors(configuration.appearence.page.GetLabelBackGroundColor(),
                configuration.appearence.page.GetLabelTextColor(), Color.Transparent);
            lblCompany.SetColors(configuration.appearence.page.GetLabelBackGroundColor(),
                configuration.appearence.page.GetLabelTextColor(), Color.Transparent);
            lblPassword.TextColor = lblSurName.TextColor = lblVATCode.TextColor = configuration.appearence.page.GetLabelTextColor();
            lblRegister.TextColor = lblName.TextColor = lblCompanyName.TextColor = lblConfirmPassword.TextColor =
                lblEmail.TextColor = lblFC.TextColor = lblPassword.TextColor = lblSurName.TextColor = lblVATCode.TextColor = btnPrivacy.TextColor = configuration.appearence.page.GetLabelTextColor();

            txtSurName.BackgroundColor = txtVATCode.BackgroundColor = 
            txtPassword.BackgroundColor = txtName.BackgroundColor = txtFC.BackgroundColor = txtEmail.BackgroundColor =
            txtConfirmPassword.BackgroundColor = txtCompanyName.BackgroundColor = lblPassword.BackgroundColor = 
            lblSurName.BackgroundColor = lblVATCode.BackgroundColor =
            lblPassword.BackgroundColor = lblFC.BackgroundColor = lblEmail.BackgroundColor = lblConfirmPassword.BackgroundColor =
            lblCompanyName.BackgroundColor = lblName.BackgroundColor = lblRegister.BackgroundColor = btnPrivacy.BackgroundColor = 
            configuration.appearence.page.GetLabelBackGroundColor();

            btnRegistration.TextColor = btnExit.TextColor = configuration.appearence.page.GetButtonTextColor();
            btnRegistration.BorderColor = btnExit.BorderColor = configuration.appearence.page.GetButtonBorderColor();
            btnRegistration.BackgroundColor = btnExit.BackgroundColor = configuration.appearence.page.GetButtonBackGroundColor();
            
            // On phones, the main stack gets only 5 units of top padding and no margin.
            if (Device.Idiom == TargetIdiom.Phone)
            {
                stackLayout.Padding = new Thickness(0, 5, 0, 0);
                stackLayout.Margin = new Thickness(0, 0, 0, 0);
            }
        }
    }
}
