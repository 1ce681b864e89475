/*
 * Turns a device's key broadcasts into push-to-talk, SOS, channel-step and confirm actions.
 * GetFilters registers fifteen actions in addition to the base ones. OnReceive lets the base class
 * try first, then maps several alternative action names onto the same receiver call. Exceptions in
 * the mapping are swallowed silently, and the method then returns false.
 */
using Android.App;
using Android.Content;

namespace AndroidBase
{
    public class PTTEstalky : PTTBase
    {
        public PTTEstalky(PttButtonReceiver receiver)
            : base(receiver)
        {
        }

        public override IntentFilter GetFilters()
        {
            // The created TeloDisplay is not stored, so only what its constructor does has any
            // effect here, and that runs again on every call to GetFilters.
            new TeloDisplay();

            AddAction("android.intent.action.PTT.down");
            AddAction("android.intent.action.PTT.up");

            AddAction("android.intent.action.SOS.up");
            AddAction("android.intent.action.SOS.down");
            // Upper- and lower-case SOS spellings are registered separately because filter
            // matching and the switch below both compare action strings exactly.
            AddAction("android.intent.action.sos.down");
            AddAction("android.intent.action.sos.up");
            AddAction("android.intent.action.FUNC_LONG_PRESS");

            AddAction("android.intent.action.CHANNELUP.up");
            AddAction("android.intent.action.CHANNELDOWN.down");
            AddAction("android.intent.action.ACTION_ROTATE_RIGHT");
            AddAction("android.intent.action.ACTION_ROTATE_LEFT");

            AddAction("com.android.action.KEYCODE_BACKWARD");
            AddAction("com.android.action.KEYCODE_FORWARD_NEW");
            AddAction("com.android.action.KEYCODE_SURE");


            // ACTION_SHUTDOWN has no case in OnReceive, so unless base.OnReceive handles it the
            // method returns false.
            AddAction("android.intent.action.ACTION_SHUTDOWN");
            return base.GetFilters();
        }

        public override bool OnReceive(Context context, string action, Intent intent)
        {
            if (base.OnReceive(context, action, intent)) return true;
            try
            {
                switch (action)
                {
                    case "android.intent.action.PTT.down":
                        _receiver.PttDown();
                        return true;

                    case "android.intent.action.PTT.up":
                        _receiver.PttUp();
                        return true;
                    case "android.intent.action.SOS.up":
                    case "android.intent.action.sos.up":
                        _receiver.SosUp();
                        return true;

                    case "android.intent.action.FUNC_LONG_PRESS":
                        _receiver.SosClicked();
                        return true;

                    case "android.intent.action.SOS.down":
                    case "android.intent.action.sos.down":
                        _receiver.SosDown();
                        return true;

                    case "android.intent.action.CHANNELUP.up":
                    case "android.intent.action.ACTION_ROTATE_RIGHT":
                    case "com.android.action.KEYCODE_BACKWARD":
                        // Three different actions share each channel direction, and the triggering
                        // action string is forwarded unchanged to the receiver.
                        _receiver.ChannelUp(action);
                        return true;

                    case "android.intent.action.CHANNELDOWN.down":
                    case "android.intent.action.ACTION_ROTATE_LEFT":
                    case "com.android.action.KEYCODE_FORWARD_NEW":
                        _receiver.ChannelDown(action);
                        return true;
                    case "com.android.action.KEYCODE_SURE":
                        EventManager.KeycodeSure?.Invoke();
                        return true;
                }
            }
            catch
            {

            }
            return false;
        }
    }
}
