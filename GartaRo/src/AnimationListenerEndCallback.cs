/*
 * Adapts an Android animation listener to a single C# delegate: only the end event reaches the
 * callback given to the constructor, and start and repeat events are ignored.
 */
using System;
using Android.OS;
using Android.Runtime;
using Android.Views.Animations;
using AndroidX.Fragment.App;

namespace GartaRo
{
    public class AnimationListenerEndCallback : Java.Lang.Object, Animation.IAnimationListener
    {
        public AnimationListenerEndCallback(Callback callback)
        {
            this.callback = callback;
        }

        Callback callback;

        public void OnAnimationEnd(Animation animation)
        {
            callback(animation);
        }

        public void OnAnimationRepeat(Animation animation)
        {
        }

        public void OnAnimationStart(Animation animation)
        {
        }

        /// <summary>
        /// The callback receives the animation that has just finished.
        /// </summary>
        public delegate void Callback(Animation animation);
    }
}
