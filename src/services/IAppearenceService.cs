/*
 * Contract for reacting to a theme change and refreshing the toolbar.
 */
using Xamarin.Forms;

namespace dorlaro.services
{
	public interface IAppearenceService
	{
        void ThemeChenged();
        void RefreshToolbar();
	}
}
