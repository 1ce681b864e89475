/*
 * Passes MediaPlayer errors to the Error delegate with the error code and extra code unchanged.
 */
using Android.Media;
using Android.Runtime;
using Java.Lang;
using System;

namespace GartaRo
{
    public class MediaPlayerErrorListener : Java.Lang.Object, MediaPlayer.IOnErrorListener
    {
        public Action<MediaPlayer,MediaError,int> Error;
        public bool OnError(MediaPlayer mediaPlayer, [GeneratedEnum] MediaError error, int extra)
        {
            Error?.Invoke(mediaPlayer, error, extra);
            // Returning true marks the error as handled, so MediaPlayer does not also call its
            // completion listener.
            return true;
        }
    }
}
