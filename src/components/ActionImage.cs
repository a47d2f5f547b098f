/*
 * An Image that also holds a StartAppPageMenuItem, fulfilling the Actionable interface.
 */
using dorlaro.models;
using Xamarin.Forms;

namespace dorlaro.components
{
    public class ActionImage : Image, Actionable
    {
        public StartAppPageMenuItem Item { get; set; }
    }
}
