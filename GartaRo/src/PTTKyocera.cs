/*
 * PTT handler for Kyocera and Casio devices. It registers Kodiak, Kyocera and Motorola Solutions
 * intents on top of the base filter. PTT button intents carry a key event, either as a KeyEvent
 * parcelable or as a "Down"/"Up" string, and are turned into PttDown or PttUp. SOS,
 * emergency-clear and channel intents map directly onto PttButtonReceiver methods. The whole
 * handler is skipped when the Kyocera switch setting reads true.
 */
using Android.Content;
using Android.Media;
using Android.Text;
using Android.Views;
using System.Collections.Generic;
using static GartaRo.MainController;

namespace GartaRo
{
    public class PTTKyocera : PTTBase
    {
        /// <summary>
        /// Compared exactly and case-sensitively against Build.Model. This list has fewer entries
        /// than PttButtonReceiver.KYOCERAModels.
        /// </summary>
        List<string> Models = new List<string>
        {
            "E6810",
            "KYOCERA-E6820",
            "E6830",
            "KYOCERA-E6790",
            "E6790TM"
        };

        public PTTKyocera(PttButtonReceiver receiver) : base(receiver) { }        

        public override IntentFilter GetFilters()
        {
            IntentFilter filter = base.GetFilters();

            filter.AddAction("com.kodiak.intent.action.PTT_BUTTON");
            filter.AddAction("com.kyocera.DMDM.android.intent.action.PTT_BUTTON");
            filter.AddAction("com.kyocera.android.intent.action.PHONE_PTT_KEY");
            filter.AddAction("com.motorolasolutions.intent.action.ACTION_EMERGENCY_ALERT");
            filter.AddAction("android.intent.action.SOS_BUTTON");
            filter.AddAction("com.kodiak.intent.action.KEYCODE_SOS");
            filter.AddAction("com.motorolasolutions.intent.action.ACTION_EMERGENCY_CLEAR");
            filter.AddAction("com.kodiak.intent.action.ACTION_BUTTON_PREVIOUS");
            filter.AddAction("com.kodiak.intent.action.ACTION_BUTTON_NEXT");
            filter.AddAction("android.intent.action.PTT.CHANNEL.prev");
            filter.AddAction("android.intent.action.PTT.CHANNEL.next");
            return filter;
        }
        /// <summary>
        /// True only when Build.Model equals one of the Models strings exactly, for example
        /// "E6830". "e6830" would not match.
        /// </summary>
        private bool SupportsMdmPolicyManager()
        {
            return Models.Contains(Android.OS.Build.Model);
        }

        public override void OnReceive(Context context, string action, Android.Content.Intent intent)
        {

            try
            {
                // When the Kyocera switch reads true, every intent is dropped before the base
                // handler runs. If reading the setting throws, the error is swallowed and
                // processing continues as if the switch were off.
                if (MainController.Instance.Settings.ValueSetting(SwitchElemetnName.Kyocera, null))
                    return;
            }
            catch { }


            base.OnReceive(context, action, intent);
            try
            {
                if (action == "com.kodiak.intent.action.PTT_BUTTON" ||
                    action == "com.kyocera.DMDM.android.intent.action.PTT_BUTTON" ||
                    action == "com.kyocera.android.intent.action.PHONE_PTT_KEY" ||
                    action == "com.kyocera.android.intent.action.PTT_BUTTON")
                {
                    //alias for intent.GetParcelableExtra("android.intent.extra.KEY_EVENT") as KeyEvent

                    KeyEventActions? k = null;
                    // Devices that send the key event as a parcelable take this path. A missing or
                    // non-KeyEvent extra leaves k null for the string fallback below.
                    KeyEvent keyEvent = (KeyEvent)intent.GetParcelableExtra("android.intent.extra.KEY_EVENT");

                    if (keyEvent != null)
                    {
                        k = keyEvent.Action;
                    }

                    if (k == null)
                    {
                        //alternative for KeyEvent
                        string ss = intent.GetStringExtra("android.intent.extra.KEY_EVENT");
                        // An empty or missing string ends handling, so neither PttDown nor PttUp
                        // is called.
                        if (string.IsNullOrEmpty(ss))
                            return;

                        // KeyEventActions.Down.ToString() yields the enum name "Down", so the
                        // match is against that exact text.
                        if (TextUtils.Equals(ss, KeyEventActions.Down.ToString()))
                        {
                            k = KeyEventActions.Down;
                        }
                        else if (TextUtils.Equals(ss, KeyEventActions.Up.ToString()))
                        {
                            k = KeyEventActions.Up;
                        }
                    }

                    // Every case routes to the same PTT call. The switch only restricts which of
                    // the matched actions proceed.
                    switch (action)
                    {
                        case "com.kodiak.intent.action.PTT_BUTTON":
                            PTT((KeyEventActions)k);
                            break;
                        case "com.kyocera.android.intent.action.PTT_BUTTON":
                            PTT((KeyEventActions)k);
                            break;

                        case "com.kyocera.DMDM.android.intent.action.PTT_BUTTON":
                            PTT((KeyEventActions)k);
                            break;
                        case "com.kyocera.android.intent.action.PHONE_PTT_KEY":
                            PTT((KeyEventActions)k);
                            break;
                    }

                    // Returning here keeps PTT intents out of the SOS and channel switch below.
                    return;
                }
                switch (action)
                {

                    case "com.motorolasolutions.intent.action.ACTION_EMERGENCY_ALERT":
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
                    case "com.kodiak.intent.action.ACTION_BUTTON_NEXT":
                        // Kodiak "next" lowers the channel and "previous" raises it. The
                        // PTT.CHANNEL actions below use the same mapping.
                        _receiver.ChannelDown();
                        break;
                    case "com.kodiak.intent.action.ACTION_BUTTON_PREVIOUS":
                        _receiver.ChannelUp();
                        break;
                    case "android.intent.action.PTT.CHANNEL.next":
                        _receiver.ChannelDown();
                        break;
                    case "android.intent.action.PTT.CHANNEL.prev":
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
        /// <summary>
        /// Any action other than Down, including a KeyEvent marked Multiple, is treated as a
        /// release.
        /// </summary>
        private void PTT(KeyEventActions action)
        {
            try
            {
                if (action == KeyEventActions.Down)
                {
                    _receiver.PttDown();
                }
                else
                {
                    _receiver.PttUp();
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
