/*
 * A broadcast receiver for headset plug events that reports the plug state through the
 * HeadsetConnected delegate; it carries no registration attributes.
 */
using Android.Content;
using Android.Views;
using System;
using Android.OS;
using Android.App;

namespace GartaRo
{
    public class HeadsetReceiver : BroadcastReceiver
    {
        public Action<bool> HeadsetConnected;
        public HeadsetReceiver()
        { }

        public override void OnReceive(Context context, Intent intent)
        {
            try
            {
                var action = intent.Action;
                if (!string.IsNullOrEmpty(action) && action.Equals(Android.Media.AudioManager.ActionHeadsetPlug))
                {
                    // The state extra is 1 when plugged and 0 when unplugged. A missing extra
                    // reads as -1 and, like any other value, reports false. Exceptions are
                    // swallowed.
                    switch (intent.GetIntExtra("state", -1))
                    {
                        case 0:
                            HeadsetConnected?.Invoke(false);
                            break;
                        case 1:
                            HeadsetConnected?.Invoke(true);
                            break;
                        default:
                            HeadsetConnected?.Invoke(false);
                            break;
                    }

                }
            }
            catch { }
        }
    }
}
