/*
 * Translates one vendor's PTT and SOS key broadcasts into receiver calls. GetFilters registers
 * four actions, and OnReceive dispatches them only after PTTBase has declined the broadcast. SOS
 * arrives as separate press and release events, each passed on as its own call.
 */
using System;

using Android.Content;
using Android.Views;

namespace AndroidBase
{
    public class PTTSonim : PTTBase
    {
        public PTTSonim(PttButtonReceiver receiver) : base(receiver)
        {
        }

        public override IntentFilter GetFilters()
        {
            AddAction("com.sonim.intent.action.SOS_KEY_UP");
            AddAction("com.sonim.intent.action.SOS_KEY_DOWN");
            AddAction("com.sonim.intent.action.PTT_KEY_DOWN");
            AddAction("com.sonim.intent.action.PTT_KEY_UP");

            return base.GetFilters();
        }

        public override bool OnReceive(Context context, string action, Intent intent)
        {
            if (base.OnReceive(context, action, intent))
                return true;

            try
            {
                // Down actions call PttDown or SosDown and up actions the matching release;
                // unmatched actions fall through to false.
                switch (action)
                {
                    case "com.sonim.intent.action.PTT_KEY_DOWN":
                        _receiver.PttDown();
                        return true;
                    case "com.sonim.intent.action.PTT_KEY_UP":
                        _receiver.PttUp();
                        return true;
                    case "com.sonim.intent.action.SOS_KEY_UP":
                        _receiver.SosUp();
                        return true;
                    case "com.sonim.intent.action.SOS_KEY_DOWN":
                        _receiver.SosDown();
                        return true;
                    default:
                        break;
                }
            }
            catch (Exception x)
            {
                // An exception from a receiver call is logged by its stack trace, if a handler is
                // set, and the broadcast counts as unhandled.
                var s = x.StackTrace;
                EventManager.AddLog?.Invoke(s, LogsState.General);
            }

            return false;
        }
    }
}
