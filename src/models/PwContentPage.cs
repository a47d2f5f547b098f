using Xamarin.Essentials;
using Xamarin.Forms;

namespace dorlaro.models
{
    /// <summary>
    /// The page every detail page of the app derives from.
    /// </summary>
    public abstract class PwContentPage : ContentPage
    {
        /// <summary>
        /// Called with each change of the network while the page is on screen.
        /// </summary>
        public abstract bool ConnectivityChanged(ConnectivityChangedEventArgs e);
    }
}
