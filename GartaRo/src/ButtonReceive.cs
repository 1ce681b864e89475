/*
 * Catches the broadcast sent when system dialogs close and forwards home-key and recent-apps
 * presses to the TRBOnetMobileService passed to the constructor. Any other reason, such as
 * globalactions, is ignored. Failures are logged through MainController.
 */
using Android.Content;
using Android.OS;
using Android.Provider;
using Android.Text;
using Android.Util;
using System;


namespace GartaRo
{
    public class ButtonReceive : BroadcastReceiver
    {
        /// <summary>
        /// Held for the receiver's lifetime. HomeKey and RecentApp are called on it from the
        /// broadcast thread.
        /// </summary>
        readonly TRBOnetMobileService _activity;
        public const string SYSTEM_DIALOG_REASON_KEY = "reason";
        public const string SYSTEM_DIALOG_REASON_GLOBAL_ACTIONS = "globalactions";
        public const string SYSTEM_DIALOG_REASON_RECENT_APPS = "recentapps";
        public const string SYSTEM_DIALOG_REASON_HOME_KEY = "homekey";
        public ButtonReceive(TRBOnetMobileService activity)
        {
            _activity = activity;
        }

        public override void OnReceive(Context context, Intent intent)
        {

            try
            {

                if (intent.Action.Equals("android.intent.action.CLOSE_SYSTEM_DIALOGS", StringComparison.OrdinalIgnoreCase))
                {
                    var reason = intent.GetStringExtra(SYSTEM_DIALOG_REASON_KEY);
                    // TextUtils.Equals returns false for a null reason, so an intent without the
                    // reason extra falls through both branches. The string literals match the
                    // constants declared above.
                    if (TextUtils.Equals(reason, "homekey"))
                    {
                        //Home key pressed
                        _activity.HomeKey();
                    }
                    else if (TextUtils.Equals(reason, "recentapps"))
                    {
                        //Recent apps pressed
                        _activity.RecentApp();
                    }
                }
            }
            catch (Exception e)
            {
                var tr = e.StackTrace;
                // Covers exceptions thrown by the service's HomeKey or RecentApp handlers as well.
                MainController.Instance.AddLog(tr);
            }
        }
    }
}
