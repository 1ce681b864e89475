/*
 * Reports wired headset plug events: HeadsetReceiver reads the state extra of a headset-plug
 * broadcast and passes connected or disconnected to the HeadsetConnected callback.
 */
using Android.Content;
using Android.Runtime;
using System;

namespace AndroidBase
{

    [Obsolete]
    [Preserve(AllMembers = true)]
    public class HeadsetReceiver : BroadcastReceiver
    {

        /// <summary>
        /// Set by the owner; while it is null, plug events are dropped.
        /// </summary>
        public Action<bool> HeadsetConnected;

        public override void OnReceive(Context context, Intent intent)
        {
            try
            {
                string action = intent.Action;

                if (!string.IsNullOrEmpty(action) && action.Equals(Intent.ActionHeadsetPlug))
                {
                    // -1 is returned when the extra is missing and, like any value other than 1,
                    // is reported as disconnected.
                    int state = intent.GetIntExtra("state", -1);
                    switch (state)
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
            catch {}
        }
    }
}
