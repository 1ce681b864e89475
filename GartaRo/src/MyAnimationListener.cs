/*
 * Adapts a .NET delegate to Android's animation listener, running it when an animation ends and
 * ignoring start and repeat events.
 */
using Android.Views.Animations;
using Java.Lang;

namespace GartaRo
{
    public class MyAnimationListener : Java.Lang.Object, Animation.IAnimationListener
    {
        System.Action act;
        public MyAnimationListener(System.Action act)
        {
            this.act = act;
        }

        public void OnAnimationEnd(Animation animation)
        {
            // A null action is skipped, so the listener can be built without a callback.
            act?.Invoke();
        }

        public void OnAnimationRepeat(Animation animation)
        {
            
        }

        public void OnAnimationStart(Animation animation)
        {
            
        }
    }
}
