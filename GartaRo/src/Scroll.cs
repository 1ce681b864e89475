/*
 * Scroll listener whose callbacks only write fixed marker strings to the console and change no
 * view state. Its Handle always returns IntPtr.Zero.
 */
using Android.Widget;
using System;

namespace GartaRo
{
    public class Scroll : AbsListView.IOnScrollListener, Android.Runtime.IJavaObject, IDisposable
    {
        public void OnScroll(AbsListView view, int firstVisibleItem, int visibleItemCount, int totalItemCount)
        {
            Console.WriteLine("here 1");
        }

        public void OnScrollStateChanged(AbsListView view, [Android.Runtime.GeneratedEnum] ScrollState scrollState)
        {
            Console.WriteLine("here 2");
        }

        public void Dispose()
        {
            Console.WriteLine("here 3");
        }

        /// <summary>
        /// Always zero, so no Java peer object is associated with this instance.
        /// </summary>
        public IntPtr Handle => IntPtr.Zero;
    }
}
