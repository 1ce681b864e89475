/*
 * Maps a set of hardware-key broadcast actions (PTT, channel up/down and SOS) onto calls on the
 * shared PttButtonReceiver. GetFilters registers the actions with AddAction before the base builds
 * the filter. OnReceive gives the base class the first chance at each broadcast and matches only
 * the actions the base does not consume.
 */
using System;
using Android.Content;
using Java.Lang;

namespace AndroidBase
{
    public class PTTBoxchip : PTTBase
    {
        public PTTBoxchip(PttButtonReceiver receiver) : base(receiver)
        {
        }

        public override IntentFilter GetFilters()
        {
            AddAction("android.intent.action.PTT.down");
            AddAction("android.intent.action.PTT.up");
            AddAction("android.intent.action.pttUp.down");
            AddAction("android.intent.action.pttDown.down");
            AddAction("android.intent.action.BSOS.down");
            AddAction("android.intent.action.BSOS.up");

            return base.GetFilters();
        }

        public override bool OnReceive(Context context, string action, Intent intent)
        {
            // If the base reports the action as handled, none of the cases below run for it.
            if (base.OnReceive(context, action, intent))
            {
                return true;
            }

            try
            {
                switch (action)
                {
                    // Channel keys only have down actions here, and the action string is passed
                    // through to the receiver.
                    case "android.intent.action.pttUp.down":
                        _receiver.ChannelUp(action);
                        return true;
                    case "android.intent.action.pttDown.down":
                        _receiver.ChannelDown(action);
                        return true;

                    case "android.intent.action.PTT.down":
                        _receiver.PttDown();
                        return true;

                    case "android.intent.action.PTT.up":
                        _receiver.PttUp();
                        return true;

                    case "android.intent.action.BSOS.up":
                        _receiver.SosUp();
                        return true;

                    case "android.intent.action.BSOS.down":
                        _receiver.SosDown();
                        return true;
                }
            }
            catch (System.Exception ex)
            {
                // A failing receiver call is logged as an error with its stack trace. The method
                // then returns false, just as it does for an unmatched action.
                var stackTrace = ex.StackTrace;
                EventManager.AddLog?.Invoke(stackTrace, LogsState.Error);
            }

            return false;
        }
    }
}
