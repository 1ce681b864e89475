/*
 * Maps one family of handsets' button broadcasts to calls on the shared PttButtonReceiver.
 * GetFilters registers the vendor actions before returning the filter built by PTTBase. OnReceive
 * gives PTTBase the first chance at each broadcast and only then switches on the action string.
 * Side keys step channels, several separate SOS and emergency actions all lead to the same
 * SosClicked call, and an emergency-clear action stops the alarm timer. A true result means the
 * broadcast was consumed.
 */
using System;

using Android.Content;
using Android.Views;

namespace AndroidBase
{
    public class PTTLex10iF10 : PTTBase
    {
        public PTTLex10iF10(PttButtonReceiver receiver) : base(receiver)
        {
        }

        /// <summary>
        /// Actions are added before base.GetFilters runs, so the filter it returns includes them
        /// alongside whatever the base registers.
        /// </summary>
        public override IntentFilter GetFilters()
        {
            AddAction("com.motorolasolutions.intent.action.ACTION_BUTTON_NEXT");
            AddAction("com.motorolasolutions.intent.action.ACTION_BUTTON_PREVIOUS");
            AddAction("com.motorolasolutions.intent.action.ACTION_BUTTON_SOS");
            AddAction("com.motorolasolutions.intent.action.ACTION_PTT_BUTTON_DOWN");
            AddAction("com.motorolasolutions.intent.action.ACTION_PTT_BUTTON_UP");
            AddAction("com.motorolasolutions.intent.action.ACTION_EMERGENCY_ALERT");
            AddAction("android.intent.action.SOS_BUTTON");
            AddAction("com.kodiak.intent.action.KEYCODE_SOS");
            AddAction("com.motorolasolutions.intent.action.ACTION_EMERGENCY_CLEAR");

            AddAction("android.intent.action.PTT.CHANNEL.prev");
            AddAction("android.intent.action.PTT.CHANNEL.next");
            AddAction("com.kodiak.intent.action.ACTION_BUTTON_PREVIOUS");
            AddAction("com.kodiak.intent.action.ACTION_BUTTON_NEXT");

            AddAction("com.kyocera.android.intent.action.PHONE_SPEAKER_KEY");
            AddAction("com.kyocera.intent.EXTEND_ACTION_CAMERAKEYEVENT");
            AddAction("com.kyocera.intent.action.SOS_BUTTON");

            return base.GetFilters();
        }

        public override bool OnReceive(Context context, string action, Intent intent)
        {
            // A true result from PTTBase means it already handled the broadcast, so the vendor
            // switch below is skipped.
            if (base.OnReceive(context, action, intent))
                return true;

            base.OnReceive(context, action, intent);

            try
            {
                // Every matched case returns true at once; any action not listed breaks out of the
                // switch and reaches the final false.
                switch (action)
                {
                    // Next actions always step with ChannelDown and previous actions with
                    // ChannelUp. ChannelEvent receives the action, the intent and the step
                    // delegate to apply.
                    case "com.motorolasolutions.intent.action.ACTION_BUTTON_NEXT":
                        _receiver.ChannelEvent(action, intent, _receiver.ChannelDown);
                        return true;
                    case "com.motorolasolutions.intent.action.ACTION_BUTTON_PREVIOUS":
                        _receiver.ChannelEvent(action, intent, _receiver.ChannelUp);
                        return true;

                    case "com.motorolasolutions.intent.action.ACTION_BUTTON_SOS":
                        _receiver.SosClicked();
                        return true;

                    case "com.motorolasolutions.intent.action.ACTION_PTT_BUTTON_DOWN":
                        _receiver.PttDown();
                        return true;

                    case "com.motorolasolutions.intent.action.ACTION_PTT_BUTTON_UP":
                        _receiver.PttUp();
                        return true;

                    // The emergency alert and both alternative SOS actions are handled exactly
                    // like the SOS button press.
                    case "com.motorolasolutions.intent.action.ACTION_EMERGENCY_ALERT":
                        _receiver.SosClicked();
                        return true;
                    case "android.intent.action.SOS_BUTTON":
                        _receiver.SosClicked();
                        return true;
                    case "com.kodiak.intent.action.KEYCODE_SOS":
                        _receiver.SosClicked();
                        return true;
                    // Clearing an emergency calls StopTimerAlarm instead of any SOS call.
                    case "com.motorolasolutions.intent.action.ACTION_EMERGENCY_CLEAR":
                        _receiver.StopTimerAlarm();
                        return true;

                    case "android.intent.action.PTT.CHANNEL.next":
                        _receiver.ChannelEvent(action, intent, _receiver.ChannelDown);
                        return true;

                    case "android.intent.action.PTT.CHANNEL.prev":
                        _receiver.ChannelEvent(action, intent, _receiver.ChannelUp);
                        return true;
                    case "com.kodiak.intent.action.ACTION_BUTTON_NEXT":
                        _receiver.ChannelEvent(action, intent, _receiver.ChannelDown);
                        return true;

                    case "com.kodiak.intent.action.ACTION_BUTTON_PREVIOUS":
                        _receiver.ChannelEvent(action, intent, _receiver.ChannelUp);
                        return true;
                    default:
                        break;
                }
            }
            catch (Exception x)
            {
                // Only the stack trace is logged, and only when an AddLog handler is attached; the
                // broadcast is then reported as unhandled.
                var s = x.StackTrace;
                EventManager.AddLog?.Invoke(s, LogsState.General);
            }

            // Reached for unmatched actions or after a caught exception.
            return false;
        }
    }
}
