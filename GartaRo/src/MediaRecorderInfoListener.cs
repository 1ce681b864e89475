/*
 * Passes MediaRecorder info events to the Info delegate, with the what and extra codes unchanged.
 */
using Android.Media;
using Android.Runtime;
using Java.Lang;
using System;

namespace GartaRo
{
    public class MediaRecorderInfoListener : Java.Lang.Object, MediaRecorder.IOnInfoListener
    {
        public Action<MediaRecorder, MediaRecorderInfo,int> Info;

        public void OnInfo(MediaRecorder mr, [GeneratedEnum] MediaRecorderInfo what, int extra)
        {
            Info?.Invoke(mr, what,extra);
        }
    }
}
