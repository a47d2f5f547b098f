/*
 * Loads the not-available page's master pane from XAML, adding no logic.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace dorlaro
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class NotAvailPageMaster : ContentPage
	{
		public NotAvailPageMaster()
		{
			InitializeComponent();
		}
	}

}
