/*
 * Turns a single tap on the swipe list into a button click by testing the tap point against each
 * active button's last drawn region.
 */
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Text;
using Android.Views;

namespace GartaRo
{
    public class MyGestureListener : GestureDetector.SimpleOnGestureListener
    {
        private SwipeMessageList swipeMessage;

        public MyGestureListener(SwipeMessageList swipeMessage)
        {
            this.swipeMessage = swipeMessage;
        }

        public override bool OnSingleTapUp(MotionEvent e)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                foreach (MessageListButton button in swipeMessage.buttons)
                {
                    // The first button whose region contains the point handles the tap, and the
                    // search stops there.
                    if (button.onClick(e.GetX(), e.GetY()))
                        break;
                }
            });
            // Reports the tap as consumed whether or not any button was hit.
            return true;
        }
    }
}
