/*
 * PTT handler for Motorola Solutions devices. It adds Motorola PTT down/up, emergency, SOS and
 * channel-button intents to the base filter and maps each directly onto a PttButtonReceiver
 * method, with no key-event decoding. Like the other maker handlers, it does nothing when the
 * Kyocera switch setting reads true.
 */
using Android.Content;
using Android.Media;
using Android.Views;
using static GartaRo.MainController;

namespace GartaRo
{
    public class PTTLex10iF10 : PTTBase
    {
        public PTTLex10iF10(PttButtonReceiver receiver) : base(receiver) { }

        public override IntentFilter GetFilters()
        {

            // Named filterKyocera but extended from this handler's own base filter. Unlike
            // PTTKyocera, it adds no Kyocera or Kodiak PTT_BUTTON actions.
            IntentFilter filterKyocera = base.GetFilters();
            filterKyocera.AddAction("com.motorolasolutions.intent.action.ACTION_PTT_BUTTON_DOWN");
            filterKyocera.AddAction("com.motorolasolutions.intent.action.ACTION_PTT_BUTTON_UP");

            filterKyocera.AddAction("com.motorolasolutions.intent.action.ACTION_EMERGENCY_ALERT");
            filterKyocera.AddAction("android.intent.action.SOS_BUTTON");
            filterKyocera.AddAction("com.kodiak.intent.action.KEYCODE_SOS");
            filterKyocera.AddAction("com.motorolasolutions.intent.action.ACTION_EMERGENCY_CLEAR");
            // Button channel up & down
            filterKyocera.AddAction("android.intent.action.PTT.CHANNEL.prev");
            filterKyocera.AddAction("android.intent.action.PTT.CHANNEL.next");
            filterKyocera.AddAction("com.kodiak.intent.action.ACTION_BUTTON_PREVIOUS");
            filterKyocera.AddAction("com.kodiak.intent.action.ACTION_BUTTON_NEXT");

            return filterKyocera;
        }

        public override void OnReceive(Context context, string action, Android.Content.Intent intent)
        {
            try
            {
                // A true setting drops every intent. A failure while reading it is ignored and
                // handling continues.
                if (MainController.Instance.Settings.ValueSetting(SwitchElemetnName.Kyocera, null))
                    return;
            }
            catch { }


            base.OnReceive(context, action, intent);
            try
            {
                switch (action)
                {
                    case "com.motorolasolutions.intent.action.ACTION_PTT_BUTTON_DOWN":
                        _receiver.PttDown();
                        break;
                    case "com.motorolasolutions.intent.action.ACTION_PTT_BUTTON_UP":
                        _receiver.PttUp();
                        break;
                    case "com.motorolasolutions.intent.action.ACTION_EMERGENCY_ALERT":
                        // SOS intents go through SosClicked, which reports the SOS after a
                        // one-second quiet period. EMERGENCY_CLEAR cancels that pending report.
                        _receiver.SosClicked();
                        break;
                    case "android.intent.action.SOS_BUTTON":
                        _receiver.SosClicked();
                        break;
                    case "com.kodiak.intent.action.KEYCODE_SOS":
                        _receiver.SosClicked();
                        break;
                    case "com.motorolasolutions.intent.action.ACTION_EMERGENCY_CLEAR":
                        _receiver.StopTimerAlarm();
                        break;
                    //lex10 button channel up & down hardcode
                    case "android.intent.action.PTT.CHANNEL.next":
                        // "next" maps to ChannelDown and "prev" to ChannelUp. Both are ignored
                        // while the 200 ms channel lock in PttButtonReceiver is active.
                        _receiver.ChannelDown();
                        break;
                    case "android.intent.action.PTT.CHANNEL.prev":
                        _receiver.ChannelUp();
                        break;
                    case "com.kodiak.intent.action.ACTION_BUTTON_NEXT":
                        _receiver.ChannelDown();
                        break;
                    case "com.kodiak.intent.action.ACTION_BUTTON_PREVIOUS":
                        _receiver.ChannelUp();
                        break;
                }
            }
            catch (System.Exception e)
            {
                var tr = e.StackTrace;
                MainController.Instance.AddLog(tr);
            }

        }

    }
}
