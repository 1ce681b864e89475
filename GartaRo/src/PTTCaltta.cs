/*
 * A push-to-talk receiver for devices that send com.igota.ptt broadcasts. It extends the base
 * filter with those actions and maps each one to a press or release call on the shared
 * PttButtonReceiver. On construction it also creates a ConnectClass and connects it to the
 * service's application context, ignoring any failure.
 */
using Android.Content;
using Android.Media;
using Android.Support.V4.Media.Session;
using Android.Views;
using System;

namespace GartaRo
{
    public class PTTCaltta : PTTBase
    {
        Android.App.ConnectClass CS;
        public PTTCaltta(PttButtonReceiver receiver):base(receiver)
        {
            try
            {
                CS = new Android.App.ConnectClass();
                CS.Connect(TRBOnetMobileService.Instance.ApplicationContext);
            }
            catch { }
        }

        /// <summary>
        /// Starts from the base filter so that the base class's actions stay registered.
        /// </summary>
        public override IntentFilter GetFilters()
        {
            IntentFilter filters = base.GetFilters();
            filters.AddAction("com.igota.ptt.up");
            filters.AddAction("com.igota.ptt.down");
            filters.AddAction("com.igota.ptt.SosUp");
            filters.AddAction("com.igota.ptt.SosDown");
            filters.AddAction("com.igota.ptt.SosLong");

            filters.AddAction("com.igota.ptt.KeyLong");
            filters.AddAction("com.igota.ptt.KeyUp");
            filters.AddAction("com.igota.ptt.KeyDown");

            return filters;
        }

        public override void OnReceive(Context context, string action, Intent intent)
        {
            try
            {
                // When the PttStop setting is on, the broadcast is dropped before even the base
                // class sees it. If reading the setting throws, handling continues as if the
                // setting were off.
                if (MainController.Instance.Settings.ValueSetting(SwitchElemetnName.PttStop))
                    return;
            }
            catch { }
            // Base handling runs first, then the igota-specific dispatch below.
            base.OnReceive(context, action, intent);
            try
            {
                int keyCode = 0;
                // A missing keyCode extra leaves the value at 0, so a KeyDown without it does
                // nothing.
                if (intent.HasExtra("keyCode"))
                    keyCode = intent.GetIntExtra("keyCode", 0);

                // KeyLong is matched but ignored. SosLong, KeyUp and any unlisted action fall
                // through with no effect.
                switch (action)
                {
                    case "com.igota.ptt.KeyLong":
                        break;
                    case "com.igota.ptt.up":
                        _receiver.PttUp();
                        break;
                    case "com.igota.ptt.down":
                        _receiver.PttDown();
                        break;

                    case "com.igota.ptt.SosUp":
                        _receiver.SosUp();
                        break;

                    case "com.igota.ptt.SosDown":
                        _receiver.SosDown();
                        break;

                    case "com.igota.ptt.KeyDown":
                        // Only key code 283 is acted on, and only on key down, where it raises
                        // ChannelUp. For example, a KeyDown with keyCode 100 is dropped.
                        if (keyCode == 283)
                            _receiver.ChannelUp();
                        break;
                }
            }
            catch (Exception ex)
            {
                // Only the stack trace is logged, not the exception message.
                var err = ex.StackTrace;
                MainController.Instance.AddLog(err);
            }
        }

        /// <summary>
        /// Maps a key action to the receiver: Down presses PTT, and any other action releases it.
        /// </summary>
        private void PTT(KeyEventActions action)
        {
            try
            {
                if(action == KeyEventActions.Down)
                {
                    _receiver.PttDown();
                }
                else
                {
                    _receiver.PttUp();
                }
            }
            catch(Exception ex)
            {
                var err = ex.StackTrace;
                MainController.Instance.AddLog(err);
            }
        }
        
    }
}
