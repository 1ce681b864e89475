/*
 * Watches system volume-change broadcasts and raises EventManager.VolumeChanged when the stream
 * whose type equals PLAYBACK_STREAM (3) actually changes level. Broadcasts with any other action
 * or stream type are ignored.
 */
using Android.Content;
using Android.Media;
using Android.OS;
using System;

namespace GartaRo
{
    public class AudioReceiver : BroadcastReceiver
    {
        private const string EXTRA_VOLUME_STREAM_TYPE = "android.media.EXTRA_VOLUME_STREAM_TYPE";
        public const string VOLUME_CHANGED_ACTION = "android.media.VOLUME_CHANGED_ACTION";

        private static int PLAYBACK_STREAM = 3;
        public override void OnReceive(Context context, Intent intent)
        {
            string action = intent.Action;
            // The action is written to the console before the null check, so a null action is
            // logged as an empty line before returning.
            System.Console.WriteLine(action);
            if (action == null)
                return;

            var intentExtras = intent.Extras;
            // A missing stream-type extra reads as -1, which never equals 3, so such intents are
            // dropped. The action match ignores case.
            if (action.Equals(VOLUME_CHANGED_ACTION, StringComparison.OrdinalIgnoreCase) && intent.GetIntExtra(AudioReceiver.EXTRA_VOLUME_STREAM_TYPE, -1) == PLAYBACK_STREAM)
            {
                int val = intent.GetIntExtra("android.media.EXTRA_VOLUME_STREAM_VALUE", 0);
                int prev = intent.GetIntExtra("android.media.EXTRA_PREV_VOLUME_STREAM_VALUE", 0);
                // Both extras default to 0, so an intent carrying neither reads as 0 to 0 and
                // raises nothing. A repeat broadcast such as 5 to 5 is also filtered out.
                if (val != prev)
                {
                     EventManager.VolumeChanged?.Invoke();
                }
            }
        }
    }
}
