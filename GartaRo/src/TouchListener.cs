/*
 * Relays each touch to the Touch delegate and returns true, which consumes the event so the view
 * keeps receiving the rest of the gesture.
 */
using Android.Runtime;
using Android.Views;
using System;
using static Android.Views.View;
using static Android.Views.ScaleGestureDetector;

namespace GartaRo
{
    public class TouchListener : Java.Lang.Object, Android.Views.View.IOnTouchListener
    {

        public Action<View, MotionEvent> Touch;


        public bool OnTouch(View v, MotionEvent e)
        {
            Touch?.Invoke(v,e);
            return true;
        }
    }
}
