/*
 * Makes a view re-measure by setting HeightRequest to 0, then to -1 (unset); a null view is
 * ignored.
 */
using Xamarin.Forms;

namespace dorlaro.models
{
    public static class ViewExtensions
    {
        public static void Redraw(this View view)
        {
            if(view is null) { return; }
            view.HeightRequest = 0;
            view.HeightRequest = -1;
        }
    }
}
