/*
 * Converts rugged-device key broadcasts into push-to-talk, SOS, channel-step and direct
 * channel-selection calls on PttButtonReceiver. GetFilters registers vendor and generic actions
 * with AddAction, plus a further group through AddActionIgnore, then returns the base filters.
 * OnReceive lets the base class try first. The switch then maps each action, reading a boolean or
 * integer extra where the action alone does not say what happened. Exceptions are logged with
 * their stack trace and lead to a false result.
 */
using System;
using Android.App;
using Android.Content;
using AndroidBase;

namespace AndroidBase
{
    public class PTTRugGear : PTTBase
    {
        public PTTRugGear(PttButtonReceiver receiver)
            : base(receiver)
        { }

        public override IntentFilter GetFilters()
        {
            AddAction("android.intent.action.SOS.up");
            AddAction("android.intent.action.SOS.down");
            AddAction("com.kodiak.intent.action.KEYCODE_SOS");

            AddAction("android.intent.action.SOS.down");

            AddAction("android.intent.action.PTT.down");
            AddAction("android.intent.action.PTT.up");

            AddAction("com.ruggear.intent.action.SOS");
            AddAction("com.ruggear.intent.action.SOS_LWP");
            AddAction("com.ruggear.intent.action.PTT.CHANNEL.next");
            AddAction("com.ruggear.intent.action.PTT.CHANNEL.prev");
            AddAction("android.intent.action.CHANNEL.next");
            AddAction("android.intent.action.CHANNEL.prev");
            AddAction("com.ruggear.intent.action.PTT.CHANNEL");
            AddAction("cn.ruggear.customkey.MyAction.m1");

            // These five actions go through AddActionIgnore instead of AddAction and have no case
            // in the switch below, so here they return false unless base.OnReceive consumes them.
            AddActionIgnore("com.airbus.pmr.action.GROUP_SELECT_NEXT");
            AddActionIgnore("com.airbus.pmr.action.GROUP_SELECT_PREVIOUS");
            AddActionIgnore("com.airbus.pmr.action.PTT_START");
            AddActionIgnore("com.airbus.pmr.action.PTT_STOP");
            AddActionIgnore("com.airbus.pmr.action.EMERGENCY_START");

            return base.GetFilters();
        }

        public override bool OnReceive(Context context, string action, Intent intent)
        {
            // When base.OnReceive returns true, none of the mappings below run for this intent.
            if (base.OnReceive(context, action, intent)) return true;
            try
            {
                switch (action)
                {
                    case "android.intent.action.PTT.down":
                        _receiver.PttDown();
                        return true;
                    case "android.intent.action.PTT.up":
                        _receiver.PttUp();
                        return true;

                    case "android.intent.action.SOS.up":
                        _receiver.SosUp();
                        return true;
                    case "android.intent.action.SOS.down":
                        _receiver.SosDown();
                        return true;

                    // Three separate actions (the vendor SOS, its LWP variant and the key code
                    // SOS) all reduce to one SosClicked call, with no down and up phases.
                    case "com.ruggear.intent.action.SOS":
                        _receiver.SosClicked();
                        return true;
                    case "com.ruggear.intent.action.SOS_LWP":
                        _receiver.SosClicked();
                        return true;
                    case "com.kodiak.intent.action.KEYCODE_SOS":
                        _receiver.SosClicked();
                        return true;

                    // Both next actions call ChannelDown and both previous actions call ChannelUp,
                    // each forwarding its action string.
                    case "android.intent.action.CHANNEL.next":
                        _receiver.ChannelDown(action);
                        return true;
                    case "android.intent.action.CHANNEL.prev":
                        _receiver.ChannelUp(action);
                        return true;

                    case "com.ruggear.intent.action.PTT.CHANNEL.next":
                        _receiver.ChannelDown(action);
                        return true;
                    case "com.ruggear.intent.action.PTT.CHANNEL.prev":
                        _receiver.ChannelUp(action);
                        return true;
                    // The custom key reports its state through a boolean extra: true presses PTT
                    // and false releases it. When the extra is missing, the intent is still
                    // reported as handled but no receiver method is called.
                    case "cn.ruggear.customkey.MyAction.m1":
                        if (intent.HasExtra("CUSTOMKEYE_KEYCODE_IS_Down"))
                        {
                            if (intent.GetBooleanExtra("CUSTOMKEYE_KEYCODE_IS_Down", false))
                                _receiver.PttDown();
                            else
                                _receiver.PttUp();
                        }
                        return true;
                    case "cn.ruggear.customkey.MyAction.m2":
                        if (intent.HasExtra("CUSTOMKEYE_KEYCODE_IS_Down"))
                        {
                            var v1 = intent.GetBooleanExtra("CUSTOMKEYE_KEYCODE_IS_Down", false);
                        }

                        return true;
                    case "cn.ruggear.customkey.MyAction.m3":
                        if (intent.HasExtra("CUSTOMKEYE_KEYCODE_IS_Down"))
                        {
                            var v1 = intent.GetBooleanExtra("CUSTOMKEYE_KEYCODE_IS_Down", false);
                        }

                        return true;
                    // The id extra is treated as one-based and converted to a zero-based index
                    // clamped at 0: id 3 gives index 2, while id 0 or any negative id gives index
                    // 0.
                    case "com.ruggear.intent.action.PTT.CHANNEL":
                        if (intent.HasExtra("id"))
                        {
                            int chanId = intent.GetIntExtra("id", 0);
                            chanId--;
                            if (chanId < 0)
                                chanId = 0;
                            EventManager.AddLog(action + " channel=" + chanId, LogsState.Debug);
                            _receiver.SetChannelByIndex(chanId);
                        }
                        else
                        {
                            // A missing id is only logged; the intent still counts as handled, so
                            // it does not fall through to false.
                            EventManager.AddLog(action + " Extra NULL", LogsState.Debug);
                        }
                        return true;
                }
            }
            catch (Exception ex)
            {
                var b = ex.StackTrace;
                EventManager.AddLog?.Invoke(b, LogsState.Error);
            }
            return false;
        }
    }
}
