using Android.Views;
using Google.Android.Material.Snackbar;

namespace GartaRo
{
    /// <summary>
    /// Turns touch gestures into SwipeDirection events for whoever subscribes to SwipeEvent.
    /// </summary>
    public class GestureListener : GestureDetector.SimpleOnGestureListener
    {
        /// <summary>
        /// Both thresholds are in pixels and pixels per second, not density-scaled. For example, a
        /// 150 px swipe at 300 px/s counts as a swipe, while a 90 px swipe does not.
        /// </summary>
        static int SWIPE_THRESHOLD = 100;
        static int SWIPE_VELOCITY_THRESHOLD = 100;

        Snackbar? snackbar;

        public System.Action<SwipeDirection>? SwipeEvent;

        public GestureListener()  { }

        public override bool OnSingleTapUp(MotionEvent? e)
        {
            SwipeEvent?.Invoke(SwipeDirection.Click);

            return true;
        }

        /// <summary>
        /// OnDoubleTapEvent fires for each event inside a double tap, down and up included, so
        /// doubleClick can be raised more than once per double tap.
        /// </summary>
        public override bool OnDoubleTapEvent(MotionEvent? e)
        {
            SwipeEvent?.Invoke(SwipeDirection.Double);

            return true;
        }

        public override bool OnFling(MotionEvent e1, MotionEvent e2, float velocityX, float velocityY)
        {
            bool result = false;
            try
            {
                float diffY = e2.GetY() - e1.GetY();
                float diffX = e2.GetX() - e1.GetX();
                // The dominant axis decides the direction; when the X and Y distances are equal,
                // the gesture is tested as vertical.
                if (System.Math.Abs(diffX) > System.Math.Abs(diffY))
                {
                    if (System.Math.Abs(diffX) > SWIPE_THRESHOLD && System.Math.Abs(velocityX) > SWIPE_VELOCITY_THRESHOLD)
                    {
                        if (diffX > 0)
                        {
                            onSwipeRight();
                        }
                        else
                        {
                            onSwipeLeft();
                        }
                        result = true;
                    }
                }
                else
                    if (System.Math.Abs(diffY) > SWIPE_THRESHOLD && System.Math.Abs(velocityY) > SWIPE_VELOCITY_THRESHOLD)
                {
                    // Screen Y grows downward, so a positive diffY means a swipe toward the
                    // bottom.
                    if (diffY > 0)
                    {
                        onSwipeBottom();
                    }
                    else
                    {
                        onSwipeTop();
                    }
                    result = true;
                }
            }
            catch (System.Exception exception)
            {
                exception.StackTrace?.ToString();
            }
            return result;
        }

        public void onSwipeRight()
        {
            SwipeEvent?.Invoke(SwipeDirection.Right);
        }

        public void onSwipeLeft()
        {
            SwipeEvent?.Invoke(SwipeDirection.Left);
        }

        public void onSwipeTop()
        {
            SwipeEvent?.Invoke(SwipeDirection.Up);
        }

        public void onSwipeBottom()
        {
            SwipeEvent?.Invoke(SwipeDirection.Down);
        }
    }
}
