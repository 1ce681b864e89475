/*
 * Extends the generic push-to-talk handling with a vendor pair of button actions, mapped to the
 * same PttDown and PttUp calls on the shared receiver.
 */
using System;
using Android.Content;
using Android.Media;
using Android.Views;
using RalsaVio.PublicController;

namespace GartaRo
{
    public class PTTBittium : PTTBase
    {
        public PTTBittium(PttButtonReceiver receiver) : base(receiver)
        {
        }

        /// <summary>
        /// The returned filter holds both the generic and the vendor actions, so one registration
        /// covers both kinds of device broadcast.
        /// </summary>
        public override IntentFilter GetFilters()
        {
            IntentFilter filter = base.GetFilters();
            filter.AddAction("com.elektrobit.pttbutton.PTTBUTTON_DOWN");
            filter.AddAction("com.elektrobit.pttbutton.PTTBUTTON_UP");
            return filter;
        }

        public override void OnReceive(Context context, string action, Intent intent)
        {
            try
            {
                // When hardware buttons are turned off, every button event is dropped, including
                // the generic ones. A failure while reading the setting lets events through.
                if (MainController.Instance.Settings.ValueSetting
                    (SwitchElemetnName.DisableHardButtonsSwitch))
                {
                    return;
                }
            }
            catch
            {
            }
            // The base class handles the generic actions first. Each action matches only one of
            // the two switches, so a single broadcast triggers exactly one receiver call.
            base.OnReceive(context, action, intent);
            try
            {
                if (action != null)
                {
                    switch (action)
                    {
                        case "com.elektrobit.pttbutton.PTTBUTTON_DOWN":
                            {
                                _receiver.PttDown();
                                break;
                            }
                        case "com.elektrobit.pttbutton.PTTBUTTON_UP":
                            {
                                _receiver.PttUp();
                                break;
                            }
                    }
                }
            }
            catch(System.Exception ex)
            {
                // Errors from the vendor branch are logged by stack trace only. The base call has
                // already swallowed its own errors.
                string s = ex.StackTrace;
                MainController.Instance.AddLog(s, LogsState.ErrorLog);
            }
        }
    }
}
