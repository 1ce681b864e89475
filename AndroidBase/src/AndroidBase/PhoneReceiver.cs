/*
 * Reports phone call state: on any broadcast with an action, PhoneReceiver reads the current call
 * state from TelephonyManager and passes it to the PhoneAction callback.
 */
using Android.Content;
using Android.Runtime;
using Android.Telephony;
using System;

namespace AndroidBase
{
    [Obsolete]
    [Preserve(AllMembers = true)]
    public class PhoneReceiver : BroadcastReceiver
    {
        public Action<CallState> PhoneAction;
        public override void OnReceive(Context context, Intent intent)
        {
            var action = intent.Action;
            TryCatchMethod.ActionTryCatch(() => {
                if (action != null)
                {
                    // The state is read from the service at receive time, not from the intent's
                    // extras.
                    TelephonyManager tm = (TelephonyManager)context.GetSystemService(Context.TelephonyService);
                    var state = tm.CallState;
                    PhoneAction?.Invoke(state);
                }

            });
        }
    }
}
