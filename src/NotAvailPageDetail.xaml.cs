/*
 * Shows an error page whose title and message depend on whether the device has internet access,
 * and reloads the app once access returns.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using dorlaro.models;
using dorlaro.res;

namespace dorlaro
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class NotAvailPageDetail : PwContentPage
	{
		public NotAvailPageDetail()
		{
			InitializeComponent();
			try{
				// With internet access the generic error title is used, otherwise the
				// not-connected title, prefixed by the app name and " - ".
				Title = ((App)Application.Current).Name + " - " +(Xamarin.Essentials.Connectivity.NetworkAccess == Xamarin.Essentials.NetworkAccess.Internet ? AppResources.Error_Generic_Title : AppResources.Error_NotConnected_Title);
                lblMessage.Text = Xamarin.Essentials.Connectivity.NetworkAccess == Xamarin.Essentials.NetworkAccess.Internet ? AppResources.Error_Generic_Text : AppResources.Error_NotConnected_Text;
			}catch (System.Exception){
				// If the connectivity check throws, the generic error texts are used.
				Title = ((App)Application.Current).Name + " - " + AppResources.Error_Generic_Title;
				lblMessage.Text = AppResources.Error_Generic_Text;
			}
		}

		public override bool ConnectivityChanged(Xamarin.Essentials.ConnectivityChangedEventArgs e)
		{
			if (Xamarin.Essentials.Connectivity.NetworkAccess == Xamarin.Essentials.NetworkAccess.Internet){
                ((App)Application.Current).Reload(true, null);
                // The reload is requested before returning false; without internet this returns
                // true.
                return false;
			}
            return true;
		}


		protected override void OnAppearing()
		{
			base.OnAppearing();
		}

	}

}
