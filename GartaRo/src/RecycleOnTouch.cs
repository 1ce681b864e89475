/*
 * Touch listener that calls OnDown when a press starts and returns false, so the view's own touch
 * handling still runs.
 */
using Android.Views;
using Java.Interop;
using System;

namespace GartaRo
{
		public class RecycleOnTouch : Java.Lang.Object, View.IOnTouchListener
		{
         public Action OnDown;

         public bool OnTouch(View v, MotionEvent e)
         {
            if (e.Action == MotionEventActions.Down)
            {
               OnDown?.Invoke();
            }

            return false;
         }

      }
}
