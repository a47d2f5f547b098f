/*
 * A Label that also holds a StartAppPageMenuItem, fulfilling the Actionable interface.
 */
using dorlaro.models;
using Xamarin.Forms;

namespace dorlaro.components
{
    public class ActionLabel : Label, Actionable
    {
        public StartAppPageMenuItem Item { get; set; }
    }
}
