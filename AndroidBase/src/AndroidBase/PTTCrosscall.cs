/*
 * Translates function-key broadcasts into receiver calls: the first function key drives
 * push-to-talk down and up, and a long press on the second key fires a single SOS click.
 * GetFilters subscribes to eight actions, but OnReceive acts on only three of them; the rest
 * return false unless base.OnReceive already claimed them. Errors are caught and logged with their
 * stack trace.
 */
using System;
using Android.App;
using Android.Content;

namespace AndroidBase
{
    public class PTTCrosscall : PTTBase
    {
        public PTTCrosscall(PttButtonReceiver receiver)
            : base(receiver)
        {
            EventManager.AddLog("PTTCrosscall INITED", LogsState.Debug);
        }

        public override IntentFilter GetFilters()
        {
            AddAction("android.intent.action.FUNCTION_KEY_DOWN_PRESSED");
            AddAction("android.intent.action.FUNCTION_KEY_RELEASED");
            AddAction("android.intent.action.FUNCTION_KEY_SHORT_PRESSED");
            AddAction("android.intent.action.FUNCTION_KEY_LONG_PRESSED");
            AddAction("android.intent.action.FUNCTION_KEY1_RELEASED");
            AddAction("android.intent.action.FUNCTION_KEY1_DOWN_PRESSED");
            AddAction("android.intent.action.FUNCTION_KEY1_LONG_PRESSED");
            AddAction("android.intent.action.FUNCTION_KEY1_SHORT_PRESSED");

            return base.GetFilters();
        }

        public override bool OnReceive(Context context, string action, Intent intent)
        {
            // The base class gets the first chance at every intent, and returning true there keeps
            // the same intent from also reaching this switch.
            if(base.OnReceive(context,action,intent)) return true;
            try
            {
                switch (action)
                {
                    case "android.intent.action.FUNCTION_KEY_DOWN_PRESSED":
                        _receiver.PttDown();
                        return true;

                    case "android.intent.action.FUNCTION_KEY_RELEASED":
                        _receiver.PttUp();
                        return true;

                    case "android.intent.action.FUNCTION_KEY1_LONG_PRESSED":
                        _receiver.SosClicked();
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
