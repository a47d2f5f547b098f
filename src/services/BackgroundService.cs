using Xamarin.Forms;

namespace dorlaro.services
{
    /// <summary>
    /// The phone's IBackgroundService, as DependencyService holds it.
    /// </summary>
    public static class BackgroundService
    {
        public static IBackgroundService Current
        {
            get { return DependencyService.Get<IBackgroundService>(); }
        }
    }
}
