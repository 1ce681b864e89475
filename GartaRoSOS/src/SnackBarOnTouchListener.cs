/*
 * Provides two touch listeners. SnackBarOnTouchListener feeds every touch into a GestureDetector
 * driven by GestureListener. TouchListener hands each touch to a caller-supplied delegate.
 */
using Android.Content;
using Android.Views;
using Google.Android.Material.Snackbar;
using Java.Lang;

namespace GartaRo
{
    public class SnackBarOnTouchListener : Java.Lang.Object, View.IOnTouchListener
    {
        GestureDetector gestureDetector;

        public SnackBarOnTouchListener(Context ctx, Snackbar snackbar)
        {
            var t = new GestureListener();

            gestureDetector = new GestureDetector(ctx, t);
        }

        public bool OnTouch(View? v, MotionEvent e)
        {
            // Whether the touch is consumed depends on what the detector reports for this event.
            return gestureDetector.OnTouchEvent(e);
        }

        public void OnClick(View? v)
        {

        }
    }

    public class TouchListener : Java.Lang.Object, View.IOnTouchListener
    {
        public System.Action<View, MotionEvent>? Touch;

        public bool OnTouch(View? v, MotionEvent? e)
        {
            Touch?.Invoke(v, e);
            // Returning true consumes every event, even when Touch is null, so the view's own
            // click and long-press handling never runs.
            return true;
        }
    }
}
