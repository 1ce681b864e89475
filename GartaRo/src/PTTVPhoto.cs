/*
 * Adapts a device whose camera key serves as the push-to-talk button. GetFilters adds the
 * camdown/camup pair plus generic PTT and SOS up/down actions to the base filter. OnReceive maps
 * each press to PttDown or SosDown and each release to PttUp or SosUp. As in the other PTTBase
 * subclasses, broadcasts are dropped when the disable-hard-buttons setting is on, and the base
 * handler runs before dispatch.
 */
using Android.Content;
using Android.Media.Session;
using System;

namespace GartaRo
{
    public class PTTVPhoto : PTTBase
    {
        public PTTVPhoto(PttButtonReceiver receiver) : base(receiver)
        {
        }

        public override IntentFilter GetFilters()
        {
            IntentFilter filter = base.GetFilters();
            filter.AddAction("com.dfl.a9.camdown");
            filter.AddAction("com.dfl.a9.camup");
            filter.AddAction("android.intent.action.SOS.up");
            filter.AddAction("android.intent.action.SOS.down");
            filter.AddAction("android.intent.action.PTT.down");
            filter.AddAction("android.intent.action.PTT.up");
            return filter;
        }

        public override void OnReceive(Context context, string action, Intent intent)
        {
            try
            {
                // A failure reading the setting is swallowed, and handling continues as if buttons
                // were enabled.
                if (MainController.Instance.Settings.ValueSetting<bool>(SwitchElemetnName.DisableHardButtonsSwitch))
                {
                    return;
                }
            }
            catch
            {

            }

            // Runs only after the disable check, so disabled hard buttons skip the base handling
            // too.
            base.OnReceive(context, action, intent);
            try
            {
                switch (action)
                {
                    // Camera key press and release act exactly like the PTT.down/up cases below.
                    case "com.dfl.a9.camdown":
                        _receiver.PttDown();
                        break;
                    case "com.dfl.a9.camup":
                        _receiver.PttUp();
                        break;
                    case "android.intent.action.PTT.down":
                        _receiver.PttDown();
                        break;
                    case "android.intent.action.PTT.up":
                        _receiver.PttUp();
                        break;
                    // SOS keeps separate up and down calls here, unlike PTTAlps, which raises
                    // SosClicked on the press only.
                    case "android.intent.action.SOS.up":
                        _receiver.SosUp();
                        break;
                    case "android.intent.action.SOS.down":
                        _receiver.SosDown();
                        break;
                }
            }
            catch (System.Exception ex)
            {
                // Errors from the receiver calls are logged by stack trace and not rethrown.
                string msg = ex.StackTrace;
                MainController.Instance.AddLog(msg);
            }


        }
    }
}
