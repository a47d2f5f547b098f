/*
 * Turns a pan gesture on a view into one swipe direction reported to a callback. The constructor
 * attaches a new pan recognizer to the view and routes its updates to OnPanUpdated. OnPanUpdated
 * records the running pan totals and, when the gesture completes, picks left, right, up, down or
 * none by which axis moved farther.
 */
using System;
using Xamarin.Forms;

namespace dorlaro.components
{
    public class SwipeListener : PanGestureRecognizer
    {
        private ISwipeCallBack mISwipeCallback;
        /// <summary>
        /// These hold the latest totals between updates. They are not reset, so a completion that
        /// arrives with no running update reuses the last gesture's values.
        /// </summary>
        private double translatedX = 0;
        private double translatedY = 0;

        public SwipeListener(View view, ISwipeCallBack iSwipeCallBack)
        {
            mISwipeCallback = iSwipeCallBack;
            var panGesture = new PanGestureRecognizer();
            panGesture.PanUpdated += OnPanUpdated;
            view.GestureRecognizers.Add(panGesture);
        }

        private void OnPanUpdated(object sender, PanUpdatedEventArgs e)
        {
            var view = (View)sender;
            try
            {
                switch (e.StatusType)
                {
                    case GestureStatus.Running:
                        try
                        {
                            translatedX = e.TotalX;
                            translatedY = e.TotalY;
                        }
                        catch (System.Exception ex)
                        {
                            Console.WriteLine(ex);
                        }
                        break;
                    case GestureStatus.Completed:

                        // The axis that moved farther decides: TotalX -80 and TotalY 30 reports a
                        // left swipe. Equal magnitudes, such as 50 and -50, or no movement at all,
                        // match no branch and fall through to onNothingSwiped.
                        if (translatedX < 0 && Math.Abs(translatedX) > Math.Abs(translatedY))
                        {
                            mISwipeCallback.onLeftSwipe(view);
                        }
                        else if (translatedX > 0 && translatedX > Math.Abs(translatedY))
                        {
                            mISwipeCallback.onRightSwipe(view);
                        }
                        else if (translatedY < 0 && Math.Abs(translatedY) > Math.Abs(translatedX))
                        {
                            mISwipeCallback.onTopSwipe(view);

                        }
                        else if (translatedY > 0 && translatedY > Math.Abs(translatedX))
                        {
                            mISwipeCallback.onBottomSwipe(view);
                        }
                        else
                        {
                            // input donot match
                            mISwipeCallback.onNothingSwiped(view);
                        }

                        break;
                }
            }
            catch (Exception)
            {
                throw;
            }
        }
    }
}
