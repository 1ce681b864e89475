/*
 * Maps hardware key broadcasts from push-to-talk handsets to actions on the shared
 * PttButtonReceiver. GetFilters registers this device family's intent actions before the base
 * class builds the filter. OnReceive gives the base class the first chance at each action, then
 * translates the rest into talk, SOS and channel calls.
 */
using Android.Content;
using System;
using System.Linq;

namespace AndroidBase
{
	public class PTTInrico : PTTBase
    {
        public PTTInrico(PttButtonReceiver receiver) : base(receiver)
        {

        }

        /// <summary>
        /// Devices whose model name contains "s200", in any letter case, are not registered for the
        /// extKey actions; every other action is registered on all models.
        /// </summary>
        public override IntentFilter GetFilters()
        {
            var isS200 = Android.OS.Build.Model.ToLower().Contains("s200");

            AddAction("android.intent.action.PTT.down");
            AddAction("android.intent.action.PTT.up");
            AddAction("android.intent.action.SOS.down");
            AddAction("android.intent.action.knob.center");
            AddAction("android.intent.action.knob.left");
            AddAction("android.intent.action.knob.right");
            AddAction("android.intent.action.P1.up");
            AddAction("android.intent.action.P1.down");
            AddAction("com.dfl.knob");
            AddAction("android.intent.action.P2.up");
            AddAction("android.intent.action.P2.down");
            AddAction("android.intent.action.P3.up");
            AddAction("android.intent.action.P3.down");
            AddAction("android.intent.action.P4.up");
            AddAction("android.intent.action.P4.down");
            AddAction("com.dfl.a9.camdown");
            AddAction("com.dfl.a9.camup");
            AddAction("com.dfl.voice.up");
            AddAction("com.dfl.voice.down");
            AddAction("com.dfl.voice.longpress");
            AddAction("android.intent.action.SOS.up");
            if (!isS200)
            {
                AddAction("com.android.extKey.one.longpress");
                AddAction("com.android.extKey.one.up");
                AddAction("com.android.extKey.one.down");
                AddAction("com.android.extKey.two.up");
                AddAction("com.android.extKey.two.down");
                AddAction("com.android.extKey.three.up");
                AddAction("com.android.extKey.three.down");
            }
            AddAction("com.android.knob.add");
            AddAction("com.android.knob.sub");
            AddAction("android.intent.action.SOS.longpress");
            return base.GetFilters();
        }

        /// <summary>
        /// Returns true when the action was handled, either by the base class or here. Actions that
        /// match no case, including registered ones such as the P1 to P4 and voice keys, return
        /// false unless the base class handled them. Exceptions are logged with their stack trace
        /// and also return false.
        /// </summary>
        public override bool OnReceive(Context context, string action, Intent intent)
        {
            if (base.OnReceive(context, action, intent))
                return true;
            try
            {
                switch (action)
                {
                    case "com.dfl.knob":
                        // The knob reports an absolute channel position; when the extra is
                        // missing, index 0 is used.
                        var frequencyNum = intent.GetIntExtra("frequencyNum", 0);
                        _receiver.SetChannelByIndex(frequencyNum);
                        return true;
                    case "android.intent.action.PTT.down":
                        _receiver.PttDown();
                        return true;
                    case "android.intent.action.PTT.up":
                        _receiver.PttUp();
                        return true;
                    // The camera key works as a second talk key, calling PttDown and PttUp just
                    // like the PTT key.
                    case "com.dfl.a9.camup":
                        _receiver.PttUp();
                        return true;
                    case "com.dfl.a9.camdown":
                        _receiver.PttDown();
                        return true;
                    // SOS is raised on SOS key down, on its long press, and on release or long
                    // press of extKey one. SOS up, short press and knob center are consumed with
                    // no action, so they still report as handled.
                    case "android.intent.action.SOS.longpress":
                        _receiver.SosClicked();
                        return true;
                    case "android.intent.action.SOS.shortpress":
                        return true;
                    case "android.intent.action.SOS.up":
                        return true;
                    case "android.intent.action.SOS.down":
                        _receiver.SosClicked();

                        return true;
                    case "android.intent.action.knob.right":
                        _receiver.ChannelUp(action);
                        return true;
                    case "android.intent.action.knob.left":
                        _receiver.ChannelDown(action);
                        return true;
                    case "android.intent.action.knob.center":

                        return true;
                    case "com.android.extKey.one.up":
                        _receiver.SosClicked();
                        return true;
                    case "com.android.extKey.one.longpress":
                        _receiver.SosClicked();
                        return true;
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                var exx = ex.StackTrace;
                EventManager.AddLog?.Invoke(exx, LogsState.Error);
            }
            return false;
        }
    }
}
