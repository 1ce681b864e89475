/*
 * Turns PTX, SOS and channel broadcasts into PttButtonReceiver calls, and forwards a confirm key
 * to EventManager.KeycodeSure. GetFilters registers the actions and returns the base filter;
 * OnReceive defers to the base class first, then switches on the action.
 */
using Android.Content;
using System;

namespace AndroidBase
{

    public class PTTNovatel : PTTBase
    {
        public PTTNovatel(PttButtonReceiver receiver) : base(receiver) { }

        public override IntentFilter GetFilters()
        {
            AddAction("com.novatel.ptx.down");
            AddAction("com.novatel.ptx.up");
            AddAction("novatel.ptx.sos.up");
            AddAction("novatel.ptx.sos.down");
            AddAction("novatel.ptx.sos.longpress");
            AddAction("novatel.ptx.CHANNELDOWN");
            AddAction("novatel.ptx.CHANNELUP");
            AddAction("com.android.action.KEYCODE_SURE");
            // ACTION_SHUTDOWN has no case in the switch below, so it returns false there unless
            // base.OnReceive has already handled it.
            AddAction("android.intent.action.ACTION_SHUTDOWN");

            return base.GetFilters();
        }

        public override bool OnReceive(Context context, string action, Android.Content.Intent intent)
        {
            if (base.OnReceive(context, action, intent)) return true;

            try
            {
                switch (action)
                {
                    case "com.novatel.ptx.down":
                        _receiver.PttDown();
                        return true;
                    case "com.novatel.ptx.up":
                        _receiver.PttUp();
                        return true;
                    // Only the SOS press triggers SosClicked; release and long press are consumed
                    // with no call.
                    case "novatel.ptx.sos.up":
                        return true;
                    case "novatel.ptx.sos.longpress":
                        return true;
                    case "novatel.ptx.sos.down":
                        _receiver.SosClicked();
                        return true;
                    case "novatel.ptx.CHANNELUP":
                        _receiver.ChannelUp(action);
                        return true;
                    case "novatel.ptx.CHANNELDOWN":
                        _receiver.ChannelDown(action);
                        return true;
                    // KeycodeSure is raised only if something has subscribed; the broadcast counts
                    // as handled either way.
                    case "com.android.action.KEYCODE_SURE":
                        EventManager.KeycodeSure?.Invoke();
                        return true;
                }
            }
            catch (System.Exception ex)
            {
                // Exceptions are logged by stack trace at Info level, and then false is returned.
                string sst = ex.StackTrace;
                EventManager.AddLog?.Invoke(sst, LogsState.Info);
            }

            return false;
        }

    }

}
