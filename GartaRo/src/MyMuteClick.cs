/*
 * Mute button action: it closes the open swiped row first, then passes the row position to the
 * list's MuteAction, if one is set.
 */
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Text;
using Android.Views;

namespace GartaRo
{
    public class MyMuteClick : MyButtonClickListener
    {
        SwipeMessageList swipe;

        public MyMuteClick(SwipeMessageList swipe)
        {
            this.swipe = swipe;
        }

        public void OnClick(int position)
        {
            swipe.CancelSwipe();
            swipe.MuteAction?.Invoke(position);
        }
    }
}
