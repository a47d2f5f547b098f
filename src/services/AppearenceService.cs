using Xamarin.Forms;

namespace dorlaro.services
{
    /// <summary>
    /// The phone's IAppearenceService, as DependencyService holds it.
    /// </summary>
    public static class AppearenceService
    {
        public static IAppearenceService Current
        {
            get { return DependencyService.Get<IAppearenceService>(); }
        }
    }
}
