/*
 * A PTTBase variant that adds six broadcast actions for push-to-talk and SOS buttons to the base
 * filter and maps each one to a press or release call on the shared PttButtonReceiver.
 */
using Android.Content;
using System;


namespace GartaRo
{
    public class PTTCat : PTTBase
    {
        public PTTCat(PttButtonReceiver receiver) : base(receiver)
        {

        }

        public override IntentFilter GetFilters()
        {
            var filter = base.GetFilters();
            filter.AddAction("com.android.ptt.down");
            filter.AddAction("com.android.ptt.up");
            filter.AddAction("com.zello.ptt.down");
            filter.AddAction("com.zello.ptt.up");
            filter.AddAction("com.zello.intent.buttonSOS.down");
            filter.AddAction("com.zello.intent.buttonSOS.up");
            return filter;
        }

        /// <summary>
        /// When the all-buttons-off setting is on, the broadcast is dropped before even the base
        /// handler runs. If reading the setting throws, handling goes on as if the setting were
        /// off.
        /// </summary>
        public override void OnReceive(Context context, string action, Intent intent)
        {
            try
            {
                if (MainController.Instance.Settings.ValueSetting(SwitchElemetnName.AllButtonsPTT_off))
                    return;
            }
            catch
            { }

            // Base handling runs first for every action, before the specific mapping below.
            base.OnReceive(context, action, intent);

            try
            {
                if (!string.IsNullOrEmpty(action))
                {
                    // Two sets of push-to-talk actions map to the same PttDown and PttUp calls,
                    // and the SOS pair maps to SosDown and SosUp. Failures are logged as a stack
                    // trace.
                    switch (action)
                    {
                        case "com.android.ptt.down":
                            _receiver.PttDown();
                            break;
                        case "com.android.ptt.up":
                            _receiver.PttUp();
                            break;
                        case "com.zello.ptt.down":
                            _receiver.PttDown();
                            break;
                        case "com.zello.ptt.up":
                            _receiver.PttUp();
                            break;
                        case "com.zello.intent.buttonSOS.down":
                            _receiver.SosDown();
                            break;
                        case "com.zello.intent.buttonSOS.up":
                            _receiver.SosUp();
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                var message = ex.StackTrace;
                MainController.Instance.AddLog(message);
            }
        }
    }
}
