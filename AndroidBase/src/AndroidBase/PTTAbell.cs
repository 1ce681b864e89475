/*
 * Maps hardware button broadcasts onto PttButtonReceiver calls. GetFilters registers the action
 * names through AddAction and then returns the base filter, and OnReceive first offers each
 * broadcast to the base class, then switches on the action string. An unknown action, or any
 * exception, ends in false.
 */
using Android.Content;
using System;

namespace AndroidBase
{

    public class PTTAbell : PTTBase
    {
        public PTTAbell(PttButtonReceiver receiver) : base(receiver) { }

        public override IntentFilter GetFilters()
        {
            AddAction("android.intent.action.ptt.down");
            AddAction("android.intent.action.ptt.up");
            AddAction("android.intent.action.sos.up");
            AddAction("android.intent.action.sos.down");
            AddAction("android.intent.action.sos.longpress");
            // The switch compares strings case-sensitively, so the uppercase SOS variants need
            // their own registrations and cases; both spellings lead to the same receiver calls.
            AddAction("android.intent.action.SOS.down");
            AddAction("android.intent.action.SOS.up");
            AddAction("android.intent.action.SOS.longpress");

            return base.GetFilters();
        }

        public override bool OnReceive(Context context, string action, Android.Content.Intent intent)
        {
            // The base class gets first claim on every broadcast; when it reports true, the switch
            // is skipped.
            if (base.OnReceive(context, action, intent)) return true;

            try
            {
                switch (action)
                {
                    case "android.intent.action.ptt.down":
                        _receiver.PttDown();
                        return true;
                    case "android.intent.action.ptt.up":
                        _receiver.PttUp();
                        return true;
                    // A long press of SOS reports SosClicked, while press and release report
                    // SosDown and SosUp separately.
                    case "android.intent.action.SOS.longpress":
                        _receiver.SosClicked();
                        return true;
                    case "android.intent.action.SOS.up":
                        _receiver.SosUp();
                        return true;
                    case "android.intent.action.SOS.down":
                        _receiver.SosDown();
                        return true;
                    case "android.intent.action.sos.down":
                        _receiver.SosDown();
                        return true;
                    case "android.intent.action.sos.up":
                        _receiver.SosUp();
                        return true;
                    case "android.intent.action.sos.longpress":
                        _receiver.SosClicked();
                        return true;
                }
            }
            catch (System.Exception ex)
            {
                // Only the stack trace is logged, at Info level; if no AddLog handler is set, the
                // exception is dropped silently and false is returned.
                string sst = ex.StackTrace;
                EventManager.AddLog?.Invoke(sst, LogsState.Info);
            }

            return false;
        }

    }

}
