/*
 * Maps PTT, emergency and group-selection broadcasts onto PttButtonReceiver calls. GetFilters
 * registers the action names and returns the base filter; OnReceive defers to the base class first
 * and then switches on the action string.
 */
using Android.Content;

namespace AndroidBase
{

    public class PTTLynknex : PTTBase
    {
        public PTTLynknex(PttButtonReceiver receiver) : base(receiver) { }

        public override IntentFilter GetFilters()
        {
            AddAction("com.lynknex.intent.action.PTT_START");
            AddAction("com.lynknex.intent.action.PTT_STOP");
            AddAction("android.intent.action.SOS.up");
            AddAction("android.intent.action.SOS.down");
            AddAction("com.lynknex.intent.action.EMERGENCY_START");
            AddAction("com.lynknex.intent.action.EMERGENCY_STOP");
            AddAction("com.lynknex.intent.action.GROUP_SELECT_PREVIOUS");
            AddAction("com.lynknex.intent.action.GROUP_SELECT_NEXT");
            return base.GetFilters();
        }

        public override bool OnReceive(Context context, string action, Android.Content.Intent intent)
        {
            if (base.OnReceive(context, action, intent)) return true;

            try
            {
                switch (action)
                {
                    case "com.lynknex.intent.action.PTT_START":
                        _receiver.PttDown();
                        return true;
                    case "com.lynknex.intent.action.PTT_STOP":
                        _receiver.PttUp();
                        return true;
                    case "android.intent.action.SOS.up":
                        _receiver.SosUp();
                        return true;
                    case "android.intent.action.SOS.down":
                        _receiver.SosDown();
                        return true;
                    // Emergency start raises SosClicked rather than SosDown, while emergency stop
                    // ends with SosUp, the same call as a plain SOS release.
                    case "com.lynknex.intent.action.EMERGENCY_START":
                        _receiver.SosClicked();
                        return true;
                    case "com.lynknex.intent.action.EMERGENCY_STOP":
                        _receiver.SosUp();
                        return true;
                    // Next group steps the channel up and previous steps it down; the action
                    // string is passed on to the receiver.
                    case "com.lynknex.intent.action.GROUP_SELECT_NEXT":
                        _receiver.ChannelUp(action);
                        return true;
                    case "com.lynknex.intent.action.GROUP_SELECT_PREVIOUS":
                        _receiver.ChannelDown(action);
                        return true;
                }
            }
            catch
            {
            }

            // Any exception is discarded without logging, so a failing receiver call looks the
            // same to the caller as an unrecognised action: false.
            return false;
        }
    }

}
