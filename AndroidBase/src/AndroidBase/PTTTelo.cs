/*
 * Maps button broadcasts from two sets of action names onto PttButtonReceiver calls. GetFilters
 * registers the first set, calls AddTalkpod for the second, and only then returns the base filter,
 * so both sets end up in it. OnReceive offers each broadcast to the base class first and then
 * switches on the action; many different actions collapse onto the same few receiver methods.
 */
using Android.Content;
using System;

namespace AndroidBase
{
    

    public class PTTTelo : PTTBase
    {
        public PTTTelo(PttButtonReceiver receiver) : base(receiver) { }

        public override IntentFilter GetFilters()
        {
            TeloDisplay display = new TeloDisplay();

            AddAction("android.intent.action.PTT.down");
            AddAction("android.intent.action.PTT.up");
            AddAction("android.intent.action.start.teloSetting.INPUT");
            AddAction("android.intent.action.SOS.up");
            AddAction("android.intent.action.SOS.down");            
            AddAction("android.intent.action.CHANNELUP");
            AddAction("android.intent.action.CHANNELDOWN");
            AddAction("android.intent.action.CHANNELUP.up");
            AddAction("android.intent.action.CHANNELDOWN.up");
            AddAction("com.android.action.KEYCODE_BACKWARD");
            AddAction("com.android.action.KEYCODE_FORWARD_NEW");
            AddAction("android.intent.action.KNOB_MINUS");
            AddAction("android.intent.action.KNOB_PLUS");
            AddAction("android.intent.action.SOS.keydown");
            AddAction("android.intent.action.SOS.keyup");
            AddAction("com.android.action.KEYCODE_SURE");
            AddAction("android.intent.action.ACTION_SHUTDOWN");

            // AddTalkpod must run before base.GetFilters() so that its actions are registered
            // before the filter is returned.
            AddTalkpod();

            return base.GetFilters();
        }

        /// <summary>
        /// Registers the second set plus the CHANNELUP.down and CHANNELDOWN.down variants; the
        /// ptt.long and b1.long actions have no case in OnReceive, so they return false there
        /// unless the base class handles them.
        /// </summary>
        private void AddTalkpod()
        {
            AddAction("com.talkpod.ptt.long");
            AddAction("com.talkpod.ptt.down");
            AddAction("com.talkpod.ptt.up");
            AddAction("com.talkpod.b1.long");
            AddAction("com.talkpod.b2.long");
            AddAction("com.talkpod.channel.left");
            AddAction("com.talkpod.channel.right");
            AddAction("android.intent.action.CHANNELUP.down");
            AddAction("android.intent.action.CHANNELDOWN.down");
            AddAction("com.talkpod.sos.down");
            AddAction("com.talkpod.sos.up");
            AddAction("com.talkpod.sos.long");
        }

        public override bool OnReceive(Context context, string action, Android.Content.Intent intent)
        {
            if (base.OnReceive(context, action, intent)) return true;

            try
            {
                switch (action)
                {
                    // The ptt.down and ptt.up cases further below lead to the same two calls.
                    case "android.intent.action.PTT.down":
                        _receiver.PttDown();
                        return true;
                    case "android.intent.action.PTT.up":
                        _receiver.PttUp();
                        return true;
                    // SOS.down raises SosClicked at once and SOS.up is consumed, while SOS.keydown
                    // and SOS.keyup report SosDown and SosUp; a device sending both pairs triggers
                    // both paths.
                    case "android.intent.action.SOS.up":
                        return true;
                    case "android.intent.action.SOS.down":
                        _receiver.SosClicked();
                        return true;
                    case "android.intent.action.CHANNELUP":
                        _receiver.ChannelUp(action);
                        return true;
                    case "android.intent.action.CHANNELDOWN":
                        _receiver.ChannelDown(action);
                        return true;
                    // CHANNELUP, CHANNELUP.up and CHANNELUP.down each call ChannelUp, and the DOWN
                    // variants likewise call ChannelDown; if one press broadcasts more than one of
                    // these, the channel moves once per broadcast, and the action string lets the
                    // receiver tell them apart.
                    case "android.intent.action.CHANNELUP.up":
                        _receiver.ChannelUp(action);
                        return true;
                    case "android.intent.action.CHANNELDOWN.up":
                        _receiver.ChannelDown(action);
                        return true;
                    case "android.intent.action.KNOB_PLUS":
                        _receiver.ChannelUp(action);
                        return true;
                    case "android.intent.action.SOS.keyup":
                        _receiver.SosUp();
                        return true;
                    case "android.intent.action.SOS.keydown":
                        _receiver.SosDown();
                        return true;
                    case "android.intent.action.KNOB_MINUS":
                        _receiver.ChannelDown(action);
                        return true;
                    // Note the direction: backward moves the channel up and forward moves it down.
                    case "com.android.action.KEYCODE_BACKWARD":
                        _receiver.ChannelUp(action);
                        return true;
                    case "com.android.action.KEYCODE_FORWARD_NEW":
                        _receiver.ChannelDown(action);
                        return true;
                    case "com.android.action.KEYCODE_SURE":
                        EventManager.KeycodeSure?.Invoke();
                        return true;
                    // Registered, and consumed here with no receiver call.
                    case "android.intent.action.start.teloSetting.INPUT":
                        return true;
                    case "android.intent.action.CHANNELUP.down":
                        _receiver.ChannelUp(action);
                        return true;
                    case "android.intent.action.CHANNELDOWN.down":
                        _receiver.ChannelDown(action);
                        return true;
                    // channel.left steps the channel up and channel.right steps it down.
                    case "com.talkpod.channel.left":
                        _receiver.ChannelUp(action);
                        return true;
                    case "com.talkpod.channel.right":
                        _receiver.ChannelDown(action);
                        return true;
                    case "com.talkpod.ptt.down":
                        _receiver.PttDown();
                        return true;
                    case "com.talkpod.ptt.up":
                        _receiver.PttUp();
                        return true;
                    case "com.talkpod.sos.up":
                        _receiver.SosUp();
                        return true;
                    case "com.talkpod.sos.down":
                        _receiver.SosDown();
                        return true;
                    // Both the SOS long press and the b2 long press raise SosClicked.
                    case "com.talkpod.sos.long":
                        _receiver.SosClicked();
                        return true;
                    case "com.talkpod.b2.long":
                        _receiver.SosClicked();
                        return true;

                }
            }
            catch (System.Exception ex)
            {
                // Exceptions are logged by stack trace at Info level, and the method returns
                // false.
                string sst = ex.StackTrace;
                EventManager.AddLog?.Invoke(sst, LogsState.Info);
            }
            

            return false;
        }

    }

}
