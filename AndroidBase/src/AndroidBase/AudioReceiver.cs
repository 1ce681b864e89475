/*
 * Reacts to volume-change broadcasts. When the music stream's volume moves to a different value,
 * it raises EventManager.VolumeChanged, and it swallows any exception so the receiver never
 * throws.
 */
using System;

using Android.Content;
using Android.Media;

namespace AndroidBase
{
    public class AudioReceiver : BroadcastReceiver
    {
        static int PLAYBACK_STREAM = (int)Android.Media.Stream.Music;
        public override void OnReceive(Context context, Intent intent)
        {
            try
            {
                var action = intent.Action;
                Console.WriteLine(action);
                if (action == null) return;

                var b = intent.Extras;

                if (action.Equals("android.media.VOLUME_CHANGED_ACTION", StringComparison.InvariantCultureIgnoreCase))
                {
                    // A missing extra yields -1, which never equals the music stream id, so such
                    // intents are ignored.
                    int streamType = intent.GetIntExtra("android.media.EXTRA_VOLUME_STREAM_TYPE", -1);
                    if (streamType == PLAYBACK_STREAM)
                    {
                        int newVolume = intent.GetIntExtra("android.media.EXTRA_VOLUME_STREAM_VALUE", 0);
                        int oldVolume = intent.GetIntExtra("android.media.EXTRA_PREV_VOLUME_STREAM_VALUE", 0);
                        // Only a real change fires the event; equal old and new values, such as 7
                        // and 7, are skipped.
                        if (newVolume != oldVolume) 
                        {
                            EventManager.VolumeChanged?.Invoke();
                        }
                    }
                }
            }
            catch
            {
            }
        }
    }
}
