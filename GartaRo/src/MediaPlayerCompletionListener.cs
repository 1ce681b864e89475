/*
 * Passes a MediaPlayer's playback-completion event to Completion. Deriving from Java.Lang.Object
 * lets Android call it.
 */
using Android.Media;
using Java.Lang;
using System;

namespace GartaRo
{
    public class MediaPlayerCompletionListener: Java.Lang.Object, MediaPlayer.IOnCompletionListener
    {
        public Action<MediaPlayer> Completion;
        public void OnCompletion(MediaPlayer mediaPlayer)
        {
            Completion?.Invoke(mediaPlayer);
        }
    }
}
