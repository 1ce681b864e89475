/*
 * Translates button, knob and accessory broadcasts into PttButtonReceiver calls. GetFilters
 * registers the actions and returns the base filter; OnReceive lets the base class handle a
 * broadcast first and otherwise switches on the action. Several inputs share one meaning: the
 * external PTT and the camera key both start and stop transmission, and the knob can either step
 * channels or jump to a numbered one.
 */
using Android.Content;

namespace AndroidBase
{

    public class PTTKirisun : PTTBase
    {
        public PTTKirisun(PttButtonReceiver receiver) : base(receiver) { }

        public override IntentFilter GetFilters()
        {
            AddAction("android.intent.action.PTT.down");
            AddAction("android.intent.action.PTT.up");
            AddAction("android.intent.action.knob.center");
            AddAction("android.intent.action.knob.left");
            AddAction("android.intent.action.knob.right");
            AddAction("com.dfl.knob");
            AddAction("android.intent.action.EXT_PTT.down");
            AddAction("android.intent.action.EXT_PTT.up");
            AddAction("com.dfl.a9.camdown");
            AddAction("com.dfl.a9.camup");
            AddAction("android.intent.action.SOS.up");
            AddAction("android.intent.action.SOS.down");
            AddAction("android.intent.action.EXT_P3.up");
            AddAction("android.intent.action.EXT_P3.down");
            AddAction("android.intent.action.node.down");
            AddAction("android.intent.action.node.up");
            AddAction("android.intent.action.SOS.longpress");
            return base.GetFilters();
        }

        public override bool OnReceive(Context context, string action, Android.Content.Intent intent)
        {
            if (base.OnReceive(context, action, intent)) return true;

            try
            {
                switch (action)
                {
                    // The frequencyNum extra is treated as 1-based and converted to a 0-based
                    // channel index, clamped at 0: 3 becomes index 2, while 0 or any negative
                    // value becomes index 0. No upper bound is applied here.
                    case "com.dfl.knob":
                        if (intent.HasExtra("frequencyNum"))
                        {
                            int chan = intent.GetIntExtra("frequencyNum", 0);
                            chan = chan - 1;
                            if (chan < 0) chan = 0;
                            EventManager.AddLog.Invoke(action + " channel=" + chan.ToString(), LogsState.Status);

                            _receiver.SetChannelByIndex(chan);
                        }
                        else
                        {
                            // A knob broadcast without the extra is logged and still returns true.
                            EventManager.AddLog.Invoke(action + " Extra NULL", LogsState.Status);
                        }                        
                        return true;
                    case "android.intent.action.EXT_PTT.down":
                        _receiver.PttDown();
                        return true;
                    // Note the pairing: node.up steps the channel down and node.down steps it up.
                    case "android.intent.action.node.up":
                        _receiver.ChannelDown(action);
                        return true;
                    case "android.intent.action.node.down":
                        _receiver.ChannelUp(action);
                        return true;
                    case "android.intent.action.EXT_PTT.up":                        
                        _receiver.PttUp();
                        return true;
                    // The camera key acts as a second PTT key: camdown starts transmission and
                    // camup stops it.
                    case "com.dfl.a9.camup":
                        _receiver.PttUp();
                        return true;
                    case "com.dfl.a9.camdown":
                        _receiver.PttDown();
                        return true;
                    case "android.intent.action.SOS.longpress":
                        _receiver.SosClicked();
                        return true;
                    // These cases consume the event without any receiver call, so returning true
                    // keeps it from being treated as unhandled.
                    case "android.intent.action.SOS.shortpress":
                        return true;
                    case "android.intent.action.SOS.up":
                        return true;
                    // SOS fires on press here rather than on long press, and EXT_P3.down does the
                    // same, so either key raises SosClicked straight away.
                    case "android.intent.action.SOS.down":
                        _receiver.SosClicked();
                        return true;
                    case "android.intent.action.EXT_P3.up":
                        return true;
                    case "android.intent.action.EXT_P3.down":
                        _receiver.SosClicked();
                        return true;

                    // Knob right steps the channel up and knob left steps it down; a centre press
                    // is consumed without effect.
                    case "android.intent.action.knob.right":
                        _receiver.ChannelUp(action);
                        return true;
                    case "android.intent.action.knob.left":
                        _receiver.ChannelDown(action);
                        return true;
                    case "android.intent.action.knob.center":
                        return true;

                    // Both the release and the long press of this key call SosClicked.
                    case "com.android.extKey.one.up":
                        _receiver.SosClicked();
                        return true;
                    case "com.android.extKey.one.longpress":
                        _receiver.SosClicked();
                        return true;
                }
            }
            catch (System.Exception ex)
            {
                // Exceptions are logged as their stack trace at Info level, and the method then
                // returns false.
                string sst = ex.StackTrace;
                EventManager.AddLog?.Invoke(sst, LogsState.Info);
            }
            
            

            return false;
        }

    }

}
