/*
 * PTT handler for Zebra TC devices. It listens for the L2 button intents, which carry a key event
 * either as a KeyEvent parcelable or as a "Down"/"Up" string, and turns press and release into
 * PttDown and PttUp. It does nothing when the Kyocera switch setting reads true.
 */
using Android.Content;
using Android.Media;
using Android.Text;
using Android.Views;
using System;
using static GartaRo.MainController;

namespace GartaRo
{
    public class PTTZebraTC : PTTBase
    {
        public PTTZebraTC(PttButtonReceiver receiver) : base(receiver) { }

        public override IntentFilter GetFilters()
        {
            IntentFilter filter = base.GetFilters();
            filter.AddAction("com.symbol.button.L2");
            filter.AddAction("com.motorolasolutions.button.L2");
            return filter;
        }

        public override void OnReceive(Context context, string action, Android.Content.Intent intent)
        {
            try
            {
                // Reading the switch may throw. That error is ignored and the intent is handled
                // normally.
                if (MainController.Instance.Settings.ValueSetting(SwitchElemetnName.Kyocera, null))
                    return;
            }
            catch { }


            base.OnReceive(context, action, intent);

            try
            {
                // Both button actions match without regard to case. Any other action passes
                // through without effect.
                if (action.Equals("com.symbol.button.L2", StringComparison.OrdinalIgnoreCase) ||
                    action.Equals("com.motorolasolutions.button.L2", StringComparison.OrdinalIgnoreCase))
                {
                    KeyEvent keyEvent = (KeyEvent)intent.GetParcelableExtra("android.intent.extra.KEY_EVENT");
                    if (keyEvent != null)
                    {
                        // A KeyEvent whose action is neither Down nor Up is ignored, and the
                        // string fallback is not tried.
                        if (keyEvent.Action == KeyEventActions.Down)
                        {
                            _receiver.PttDown();
                            return;
                        }
                        else if (keyEvent.Action == KeyEventActions.Up)
                        {
                            _receiver.PttUp();
                            return;
                        }
                    }
                    else if (intent.Extras != null)
                    {
                        //alternative for KeyEvent
                        var keyData = intent.GetStringExtra("android.intent.extra.KEY_EVENT");
                        if (string.IsNullOrEmpty(keyData))
                            return;
                        if (TextUtils.Equals(keyData, KeyEventActions.Down.ToString()))
                        {
                            _receiver.PttDown();
                        }
                        else if (TextUtils.Equals(keyData, KeyEventActions.Up.ToString()))
                        {
                            _receiver.PttUp();
                        }
                    }

                }
            }
            catch (Exception e)
            {
                var tr = e.StackTrace;
                MainController.Instance.AddLog(tr);
            }
        }

    }
}
