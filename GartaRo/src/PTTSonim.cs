/*
 * PTT handler for Sonim devices. It adds Sonim PTT and SOS key up/down intents to the base filter
 * and passes each straight to the matching PttButtonReceiver method. It is disabled when the
 * Kyocera switch setting reads true.
 */
using Android.Content;
using Android.Media;
using static GartaRo.MainController;

namespace GartaRo
{
    public class PTTSonim : PTTBase
    {

        public PTTSonim(PttButtonReceiver receiver) : base(receiver) { }

        public override IntentFilter GetFilters()
        {
            IntentFilter filter = base.GetFilters();
            filter.AddAction("com.sonim.intent.action.SOS_KEY_UP");
            filter.AddAction("com.sonim.intent.action.SOS_KEY_DOWN");
            filter.AddAction("com.sonim.intent.action.PTT_KEY_DOWN");
            filter.AddAction("com.sonim.intent.action.PTT_KEY_UP");
            return filter;
        }

        public override void OnReceive(Context context, string action, Android.Content.Intent intent)
        {

            try
            {
                // A true setting drops every intent. An exception while reading it is swallowed
                // and the intent is still processed.
                if (MainController.Instance.Settings.ValueSetting(SwitchElemetnName.Kyocera, null))
                    return;
            }
            catch { }

            base.OnReceive(context, action, intent);
            try
            {
                switch (action)
                {
                    case "com.sonim.intent.action.PTT_KEY_DOWN":
                        _receiver.PttDown();
                        break;
                    case "com.sonim.intent.action.PTT_KEY_UP":
                        _receiver.PttUp();
                        break;

                    case "com.sonim.intent.action.SOS_KEY_UP":
                        // Unlike the SosClicked path used by other makers, the SOS event fires on
                        // the physical key release with no timer. SosUp does nothing unless
                        // SOS_KEY_DOWN was seen first.
                        _receiver.SosUp();
                        break;
                    case "com.sonim.intent.action.SOS_KEY_DOWN":
                        _receiver.SosDown();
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
