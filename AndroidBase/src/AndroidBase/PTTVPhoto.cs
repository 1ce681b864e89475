/*
 * Handles key broadcasts for a device whose camera key and generic PTT and SOS actions all serve
 * as push-to-talk and emergency input. GetFilters lets PTTBase build its part of the filter first,
 * adds six actions and returns the shared GetIntentFilter. OnReceive falls back to its own switch
 * only when PTTBase did not handle the broadcast.
 */
using System;

using Android.Content.Res;
using Android.Util;
using Android.Views;

namespace AndroidBase
{
    public class PTTVPhoto : PTTBase
    {
        public PTTVPhoto(PttButtonReceiver receiver) : base(receiver)
        {
        }

        public override Android.Content.IntentFilter GetFilters()
        {
            // The base call runs first and its return value is discarded; the filter handed back
            // is GetIntentFilter after the six actions below are added.
            base.GetFilters();

            AddAction("com.dfl.a9.camdown");
            AddAction("com.dfl.a9.camup");

            AddAction("android.intent.action.SOS.up");
            AddAction("android.intent.action.SOS.down");
            AddAction("android.intent.action.PTT.down");
            AddAction("android.intent.action.PTT.up");

            return GetIntentFilter;
        }

        public override bool OnReceive(Android.Content.Context context, string action, Android.Content.Intent intent)
        {
            if (base.OnReceive(context, action, intent))
                return true;

            try
            {
                switch (action)
                {
                    // Camera-key down and up act as a second PTT key, giving the same PttDown and
                    // PttUp calls as the PTT actions below.
                    case "com.dfl.a9.camdown":
                        _receiver.PttDown();
                        return true;

                    case "com.dfl.a9.camup":
                        _receiver.PttUp();
                        return true;

                    case "android.intent.action.PTT.down":
                        _receiver.PttDown();
                        return true;

                    case "android.intent.action.PTT.up":
                        _receiver.PttUp();
                        return true;

                    // SOS is reported as separate release and press events, each mapped to its own
                    // receiver call.
                    case "android.intent.action.SOS.up":
                        _receiver.SosUp();
                        return true;

                    case "android.intent.action.SOS.down":
                        _receiver.SosDown();
                        return true;
                    default:
                        break;
                }
            }
            catch (Exception x)
            {
                // Any exception from a receiver call is logged by stack trace only, and false is
                // returned.
                var s = x.StackTrace;
                EventManager.AddLog?.Invoke(s, LogsState.General);
            }

            return false;
        }
    }
}
