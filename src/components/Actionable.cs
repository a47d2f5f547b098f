/*
 * Declares callbacks for a left, right, top, bottom or no swipe on a view, and a contract exposing
 * a StartAppPageMenuItem.
 */
using dorlaro.models;
using Xamarin.Forms;

namespace dorlaro.components
{
    public interface ISwipeCallBack
    {
        void onLeftSwipe(View view);
        void onRightSwipe(View view);
        void onTopSwipe(View view);
        void onBottomSwipe(View view);
        void onNothingSwiped(View view);
    }

    public interface Actionable
    {
        StartAppPageMenuItem Item { set; get; }
    }
}
