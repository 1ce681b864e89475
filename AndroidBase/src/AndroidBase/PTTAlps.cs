/*
 * Turns hardware-button broadcasts for PTT, SOS and channel keys into calls on the
 * PttButtonReceiver passed to the base class. GetFilters extends the base intent filter with the
 * button actions. SOS.up and ACTION_SHUTDOWN are registered there, but the switch in OnReceive has
 * no case for them. OnReceive returns true without dispatching while
 * AppData.HardweareButtonPTTState is set. Otherwise it runs the base handling, dispatches by
 * action string, and returns false.
 */
using System;
using Android.Content;
using Android.Views;
using Xamarin.Essentials;

namespace AndroidBase
{
    public class PTTAlps : PTTBase
    {
        public PTTAlps(PttButtonReceiver receiver) : base(receiver)
        {

        }

        public override IntentFilter GetFilters()
        {
            IntentFilter filter = base.GetFilters();

            var telo = new TeloDisplay();
            
            filter.AddAction("android.intent.action.PTT.down");
            filter.AddAction("android.intent.action.PTT.up");
            filter.AddAction("android.intent.action.SOS.up");
            filter.AddAction("android.intent.action.SOS.down");
            filter.AddAction("android.intent.action.CHANNELUP");
            filter.AddAction("android.intent.action.CHANNELDOWN");
            filter.AddAction("android.intent.action.CHANNELUP.up");
            filter.AddAction("android.intent.action.CHANNELDOWN.up");
            filter.AddAction("com.android.action.KEYCODE_BACKWARD");
            filter.AddAction("com.android.action.KEYCODE_FORWARD_NEW");
            filter.AddAction("com.android.action.KEYCODE_SURE");
            filter.AddAction("android.intent.action.ACTION_SHUTDOWN");

            return filter;
        }

        public override bool OnReceive(Context context, string action, Intent intent)
        {
            try
            {
                // If reading this flag throws, the error is ignored and handling continues as if
                // the flag were false.
                if (AppData.HardweareButtonPTTState)
                {
                    return true;
                }
            } catch
            {
                
            }


            // The base handling runs before the dispatch below, and its return value is not used.
            base.OnReceive(context, action, intent);

            try
            {
                switch (action)
                {

                    case "android.intent.action.PTT.down":
                        _receiver.PttDown();
                        break;
                    case "android.intent.action.PTT.up":
                        _receiver.PttUp();
                        break;
                    case "android.intent.action.SOS.down":
                        _receiver.SosClicked();
                        break;
                    // Channel key presses and their ".up" releases both reach ChannelUp or
                    // ChannelDown; the action string is passed along so the receiver can tell
                    // press from release.
                    case "android.intent.action.CHANNELUP":
                        _receiver.ChannelUp(action);
                        break;
                    case "android.intent.action.CHANNELDOWN":
                        _receiver.ChannelDown(action);
                        break;

                    case "android.intent.action.CHANNELUP.up":
                        _receiver.ChannelUp(action);
                        break;
                    case "android.intent.action.CHANNELDOWN.up":
                        _receiver.ChannelDown(action);
                        break;

                    // The backward key maps to ChannelUp and the forward key to ChannelDown.
                    case "com.android.action.KEYCODE_BACKWARD":
                        _receiver.ChannelUp(action);
                        break;
                    case "com.android.action.KEYCODE_FORWARD_NEW":
                        _receiver.ChannelDown(action);
                        break;

                    case "com.android.action.KEYCODE_SURE":
                        EventManager.KeycodeSure?.Invoke();
                        break;
                }
            } catch (Exception e)
            {
                // Only the stack trace is logged, not the exception message.
                var stackTrace = e.StackTrace;
                EventManager.AddLog?.Invoke(stackTrace, LogsState.Error);
            }
            // False is returned both after a normal dispatch and after a logged exception.
            return false;
        }
    }
}
