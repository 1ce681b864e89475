/*
 * Passes a MediaPlayer's prepared event to Prepared, which signals that playback can start.
 */
using System;
using Android.Media;
using Java.Lang;

namespace GartaRo
{
    public class MediaPlayerPreparedListener: Java.Lang.Object, MediaPlayer.IOnPreparedListener
    {
        public Action<MediaPlayer> Prepared;
        public void OnPrepared(MediaPlayer mediaPlayer)
        {
            Prepared?.Invoke(mediaPlayer);
        }
}
}
