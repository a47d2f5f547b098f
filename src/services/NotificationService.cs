using Xamarin.Forms;

namespace dorlaro.services
{
    /// <summary>
    /// The phone's INotifications, as DependencyService holds it.
    /// </summary>
    public static class NotificationService
    {
        public static INotifications Current
        {
            get { return DependencyService.Get<INotifications>(); }
        }
    }
}
