/*
 * Sends each touch event on the attached view to a GestureDetector that uses a GestureListener,
 * and reports the event as consumed exactly when the detector does.
 */
using System;
using Android.Content;
using Android.Views;
using Google.Android.Material.Snackbar;

namespace GartaRo
{
    public class SnackBarOnTouchListener : Java.Lang.Object, View.IOnTouchListener
    {
        GestureDetector gestureDetector;

        public SnackBarOnTouchListener(Context ctx, Snackbar snackbar)
        {
            var listener = new GestureListener();
            gestureDetector = new GestureDetector(ctx, listener);
        }

        public bool OnTouch(View v, MotionEvent e)
        {
            return gestureDetector.OnTouchEvent(e);
        }

        public void OnClick(View v)
        {
            
        }
    }
}
