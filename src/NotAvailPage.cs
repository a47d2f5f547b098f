using Xamarin.Forms;

namespace dorlaro
{
    /// <summary>
    /// The page shown when no configuration can be had.
    /// </summary>
    public class NotAvailPage : FlyoutPage
    {
        public NotAvailPage()
        {
            Flyout = new NotAvailPageMaster();
            Detail = new NavigationPage(new NotAvailPageDetail());
            FlyoutLayoutBehavior = FlyoutLayoutBehavior.Popover;
        }
    }
}
