/*
 * Relays pinch-zoom callbacks to the assignable Scale and ScaleBegin delegates and swallows any
 * exception they throw, so a handler error never reaches the detector.
 */
using Android.Runtime;
using Android.Views;
using Android.Widget;
using System;
using static Android.Views.View;

namespace GartaRo
{

    public class ScaleGestureListener : Java.Lang.Object, ScaleGestureDetector.IOnScaleGestureListener
    {

        public Action<ScaleGestureDetector> Scale;
        public Action<ScaleGestureDetector> ScaleBegin;

        public bool OnScaleBegin(ScaleGestureDetector detector)
        {
            try
            {
                ScaleBegin(detector);
            }
            catch { }
            // Returning true tells the detector to keep tracking this pinch gesture.
            return true;
        }

        public bool OnScale(ScaleGestureDetector detector)
        {
            try
            {
                Scale?.Invoke(detector);
            }
            catch { }
            // True marks the event handled, so the detector measures the next scale factor from
            // here.
            return true;
        }

        public void OnScaleEnd(ScaleGestureDetector detector)
        {
        }

        public bool OnTouch(View v, MotionEvent e)
        {
            return true;
        }
    }
}
