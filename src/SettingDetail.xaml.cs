/*
 * Builds the settings page and carries out its actions. The constructor loads a configuration once
 * and passes it to the theme and biometric-switch setup, then reads the stored notification flag.
 * Choosing a site stores its url, clears several caches and reloads the configuration. The
 * clear-cache button deletes temporary and web data for the current platform, and any exception it
 * raises is swallowed.
 */
using dorlaro.apiclient;
using dorlaro.components;
using dorlaro.Helpers;
using dorlaro.models;
using dorlaro.res;
using dorlaro.services;
using Plugin.Settings;
using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace dorlaro
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class SettingDetail : PwContentPage
	{
        public SettingDetail ()
		{					
			// Must run first, because the setup calls below read and write the named XAML
			// controls.
			InitializeComponent ();		
			
			// One configuration object feeds both SetTheme and SetTouchID, so it is fetched once
			// here with false, unlike the true passed after a site change.
			var configuration =AppSettings.GetConfiguration(false);
			SetTheme(configuration);
            SetNotification();
			SetTouchID(configuration);
			
			btnResetCache.Text = AppResources.Label_Clear_Cache;
		}

		private async void PickerSites_SelectedIndexChanged(object sender, EventArgs e)
		{
			// The Settings setter updates its cached value and persists the selected site's url,
			// so the next CurrentSite read returns the new site.
			Settings.CurrentSite = ((sender as Picker).SelectedItem as DorlaRoSites).url;
			PwbApiService.Clear();
			(sender as Picker).WidthRequest = 0;
			(sender as Picker).WidthRequest = -1;
			// Passed true here, after the site switch, unlike the false used by the constructor.
			AppSettings.GetConfiguration(true);
			(App.Current as App).ClearHistory();
			Settings.Clear();
			await DisplayAlert("App cambiata", "E'stata modificata l'app linkata, potrebbe essere necessario riavviare l'app.", "Ho capito");
		}

		private void SetTouchID(Configuration configuration)
        {	
			switchTouchID.Setting = SettingsSwitch.Settings.TouchId;
			switchTouchID.IsToggled = Settings.TouchIDEnabled;
			switchTouchID.IsEnabled = AutoAccessService.Current.IsAvailableTouchID;
			// The label and the switch get the same visibility, so both appear or hide together
			// depending on whether the configuration's menu enables the biometric module.
			lblTouchID.IsVisible = switchTouchID.IsVisible = configuration.menuItems.IsTouchIDModuleActive();
            switch (Device.RuntimePlatform)
            {
                case Device.iOS:
					var context = new LocalAuthentication.LAContext();
					if (context.CanEvaluatePolicy(LocalAuthentication.LAPolicy.DeviceOwnerAuthenticationWithBiometrics, out _))
                    {
						// Takes the major part of the OS version, e.g. "14.2" gives 14, which
						// passes; BiometryType exists only from iOS 11 onward, so older systems
						// always show the Touch ID label.
						if (Convert.ToInt32(DeviceInfo.VersionString.Split('.')[0]) >= 11)
						{
							lblTouchID.Text = context.BiometryType == LocalAuthentication.LABiometryType.TouchId ? AppResources.Label_TouchId : AppResources.Label_FaceId;
						}
                        else
                        {
							lblTouchID.Text = AppResources.Label_TouchId;
                        }
					}
					break;
                case Device.Android:
					lblTouchID.Text = AppResources.Label_FingerPrint;
					AutoAccessService.Current.ShowActivationAlert();
					break;
            }
		}

		private void SetNotification()
        {
			// Tells the custom switch which stored setting it represents; its state comes from the
			// persisted NotificationEnabled flag.
			switchNotification.Setting = SettingsSwitch.Settings.Notification;			
			lblNotification.Text = AppResources.Label_EnableNotification;
            switchNotification.IsToggled = Settings.NotificationEnabled;
		}

		private void SetTheme(Configuration configuration)
        {
			NavigationPage.SetBackButtonTitle(this, "");
			this.BackgroundColor = configuration.appearence.navpage.GetBackGroundColor();
			this.Content.BackgroundColor = configuration.appearence.page.GetBackGroundColor();			
			// Both labels share the page's label colors.
			lblTouchID.BackgroundColor = lblNotification.BackgroundColor = configuration.appearence.page.GetLabelBackGroundColor();
			lblTouchID.TextColor = lblNotification.TextColor = configuration.appearence.page.GetLabelTextColor();


        }

		public override bool ConnectivityChanged(ConnectivityChangedEventArgs e)
		{
			// On regaining internet the start page reloads its items; this assumes the main page
			// is a StartAppPage.
			if (Connectivity.NetworkAccess == NetworkAccess.Internet)
			{
				(Xamarin.Forms.Application.Current.MainPage as StartAppPage).ReloadItems();
			}
			// Returns true only while there is no internet access.
			return Connectivity.NetworkAccess != NetworkAccess.Internet;
		}

		protected override bool OnBackButtonPressed()
		{
			this.Navigation.PopAsync();
			// Returning true stops the default back handling, since the page has already been
			// popped explicitly above.
			return true;
		}

     
        #region OnMethods
        protected override void OnAppearing()
        {
			
			base.OnAppearing();
           
        }
		private void btnResetCache_Clicked(object sender, System.EventArgs e)
		{
			Console.WriteLine("PWBAPP => Inizio pulizia cache");
			try
			{
				// Only iOS and Android are handled; on any other platform the button only writes
				// the two log lines.
				switch (Device.RuntimePlatform)
				{
					case Device.iOS:
						DeleteCachedFilesIOS();
						break;
					case Device.Android:
						DeleteCachedFilesAndroid();
						break;
				}
			}
			catch { }
			// Logged even if deletion failed, because the catch above swallows every exception.
			Console.WriteLine("PWBAPP => Fine pulizia cache");
		}


        #endregion



        void DeleteCachedFilesAndroid()
        {
            try
			{
				// The whole temp directory is removed recursively and then created again, so it
				// exists and is empty afterwards; the second check also creates it if it was
				// missing to begin with.
				var path = System.IO.Path.GetTempPath();
				if (Directory.Exists(path))
				{
					Directory.Delete(path, true);
				}
				if (!Directory.Exists(path))
				{
					Directory.CreateDirectory(path);
				}
			}
			catch (Exception)
            {
            }
        }

		public static void DeleteCachedFilesIOS()
		{
			// iOS 9 or later
			if (UIKit.UIDevice.CurrentDevice.CheckSystemVersion(9, 0))
			{
				// DistantPast as the start date means every stored cookie is removed.
				Foundation.NSHttpCookieStorage.SharedStorage.RemoveCookiesSinceDate(Foundation.NSDate.DistantPast);
				// Fetching and removal run asynchronously, so records may still be deleted after
				// this method returns; each record is removed with its own data types.
				WebKit.WKWebsiteDataStore.DefaultDataStore.FetchDataRecordsOfTypes(
					WebKit.WKWebsiteDataStore.AllWebsiteDataTypes,
					records =>
					{
						for (nuint i = 0; i < records.Count; i++)
						{
							var record = records.GetItem<WebKit.WKWebsiteDataRecord>(i);
							WebKit.WKWebsiteDataStore.DefaultDataStore.RemoveDataOfTypes(
								record.DataTypes,
								new[] { record },
								() =>
								{
									Console.Write("\ndeleted: " + record.DisplayName);
								}
							);
						}
					}
				);
				// Applies to both branches: every cached URL response is dropped.
				Foundation.NSUrlCache.SharedCache.RemoveAllCachedResponses();
			}
			// iOS 8 or earlier
			else
			{
				Foundation.NSUrlCache.SharedCache.RemoveAllCachedResponses();
				var storage = Foundation.NSHttpCookieStorage.SharedStorage;
				foreach (var cookie in storage.Cookies)
					storage.DeleteCookie(cookie);
			}


			try
			{
                // Caches and Cookies keep their folders but lose their contents, while WebKit is
                // removed entirely.
                DeleteLibraryFolderContents("Caches");
				DeleteLibraryFolderContents("Cookies");
				DeleteLibraryFolder("WebKit");

				// Remove cookies from NSHttpCookieStorage
				var storage = Foundation.NSHttpCookieStorage.SharedStorage;
                // Do not accept any cookies
                storage.AcceptPolicy = Foundation.NSHttpCookieAcceptPolicy.Always;
				// Cookies are deleted again from the shared storage after the folders are cleared.
				foreach (var cookie in storage.Cookies)
				{
					storage.DeleteCookie(cookie);
				}
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// Delete library folder such as "WebKit" which might exist on iOS 11 and earlier
		/// </summary>
		/// <param name="folderName"></param>
		static void DeleteLibraryFolder(string folderName)
		{
			var fileManager = Foundation.NSFileManager.DefaultManager;
			var documentsPath = Foundation.NSSearchPathDirectory.LibraryDirectory;
			var domain = Foundation.NSSearchPathDomain.User;
			var urls = fileManager.GetUrls(documentsPath, domain);
			// Uses the first Library url in the user domain; the removal error is ignored.
			var root = urls[0];
			var absoluteUrl = Path.Combine(root.Path, folderName);
			Foundation.NSError error;
			fileManager.Remove(absoluteUrl, out error);
		}


		/// <summary>
		/// Delete subfolders and files in library folder such as "Caches" and "Cookies"
		/// </summary>
		/// <param name="folderName"></param>
		static void DeleteLibraryFolderContents(string folderName)
		{
			var fileManager = Foundation.NSFileManager.DefaultManager;
			var documentsPath = Foundation.NSSearchPathDirectory.LibraryDirectory;
			var domain = Foundation.NSSearchPathDomain.User;
			var urls = fileManager.GetUrls(documentsPath, domain);
			var root = urls[0];
			var absoluteUrl = Path.Combine(root.Path, folderName);
			Foundation.NSError error;
			// Lists only the direct entries; each is removed in its own try so one failure does
			// not stop the rest.
			var contents = fileManager.GetDirectoryContent(absoluteUrl, out error);
			foreach (var file in contents)
			{
				try
				{
					Foundation.NSError errorDeletion;
					fileManager.Remove(Path.Combine(absoluteUrl, file), out errorDeletion);
				}
				catch (Exception)
				{
				}
			}
		}
	}
}
