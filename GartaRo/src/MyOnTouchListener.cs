/*
 * Watches every touch on the recycler view. While a row is swiped open, a touch inside that row's
 * vertical span goes to the gesture detector, where it may hit a button. A touch outside that span
 * closes the row.
 */
using Android.Database;
using Android.Graphics;
using Android.Runtime;
using Android.Views;
using System;
using AndroidX.RecyclerView.Widget;



namespace GartaRo
{
    public class MyOnTouchListener : Java.Lang.Object, View.IOnTouchListener
    {
        private SwipeMessageList swipeMessage;
        private TableMessageList listMessage;

        public MyOnTouchListener(SwipeMessageList swipeMessage)
        {
            this.swipeMessage = swipeMessage;
        }

        public bool OnTouch(View v, MotionEvent e)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                // Every touch clears the adapter selection first, even when no row is open.
                TableMessageList.NewInstance.Adapter.Unselected();
            });

            // A negative swipePosition means no row is open, so there is nothing to route.
            if (swipeMessage.swipePosition < 0)
                return false;

            TryCatchMethod.ActionTryCatch(() =>
            {
                var Offset = new Point((int)e.RawX, (int)e.RawY);
                var tt = swipeMessage.recyclerView.FindViewHolderForAdapterPosition(swipeMessage.swipePosition);
                var itemView = tt.ItemView;
                Rect rect = new Rect();
                itemView.GetGlobalVisibleRect(rect);

                // Only the Y coordinate is compared. Raw screen coordinates are used to match the
                // global visible rect of the row.
                if (e.Action == MotionEventActions.Down || e.Action == MotionEventActions.Up || e.Action == MotionEventActions.Move)
                {
                    if (rect.Top < Offset.Y && rect.Bottom > Offset.Y)
                        swipeMessage.gestureDetector.OnTouchEvent(e);
                    else
                    {
                        swipeMessage.CancelSwipe();
                    }
                }
            });
            // Always returns false, so the RecyclerView and the ItemTouchHelper still handle the
            // touch for scrolling and swiping.
            return false;
        }
    }
}
