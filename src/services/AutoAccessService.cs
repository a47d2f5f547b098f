using Xamarin.Forms;

namespace dorlaro.services
{
    /// <summary>
    /// The phone's IAutoAccess, as DependencyService holds it.
    /// </summary>
    public static class AutoAccessService
    {
        public static IAutoAccess Current
        {
            get { return DependencyService.Get<IAutoAccess>(); }
        }
    }
}
