using Android.Content;
using Android.Views;
using Google.Android.Material.Snackbar;
using Java.Lang;

namespace GartaRo
{
    public class SnackBarOnTouchListener : Java.Lang.Object, View.IOnTouchListener
    {
        GestureDetector gestureDetector;

        /// <summary>
        /// The snackbar argument is not stored, and the listener's SwipeEvent is never set here, so
        /// gestures caught through this class raise no events.
        /// </summary>
        public SnackBarOnTouchListener(Context ctx, Snackbar snackbar)
        {
            var t = new GestureListener();

            gestureDetector = new GestureDetector(ctx, t);
        }

        public bool OnTouch(View? v, MotionEvent e)
        {
            return gestureDetector.OnTouchEvent(e);
        }

        public void OnClick(View? v)
        {

        }
    }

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
            SwipeEvent?.Invoke(SwipeDirection.click);

            return true;
        }

        /// <summary>
        /// OnDoubleTapEvent fires for each event inside a double tap, down and up included, so
        /// doubleClick can be raised more than once per double tap.
        /// </summary>
        public override bool OnDoubleTapEvent(MotionEvent? e)
        {
            SwipeEvent?.Invoke(SwipeDirection.doubleClick);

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
            SwipeEvent?.Invoke(SwipeDirection.right);
        }

        public void onSwipeLeft()
        {
            SwipeEvent?.Invoke(SwipeDirection.left);
        }

        public void onSwipeTop()
        {
            SwipeEvent?.Invoke(SwipeDirection.up);
        }

        public void onSwipeBottom()
        {
            SwipeEvent?.Invoke(SwipeDirection.down);
        }
    }

    public class TouchListener : Java.Lang.Object, View.IOnTouchListener
    {
        public System.Action<View, MotionEvent>? Touch;

        /// <summary>
        /// Always returns true, which consumes every touch, so the view's own click and scroll
        /// handling do not run.
        /// </summary>
        public bool OnTouch(View? v, MotionEvent? e)
        {
            Touch?.Invoke(v, e);
            return true;
        }
    }
}
