/*
 * Routes button-down and button-up broadcasts for the PTT and SOS buttons to the matching
 * PttButtonReceiver methods. GetFilters adds six actions to the base filters. OnReceive defers to
 * the base class first, then maps each action by exact string match.
 */
using Android.App;
using Android.Content;

namespace AndroidBase
{
    public class PTTEcom : PTTBase
    {
        public PTTEcom(PttButtonReceiver receiver)
            : base(receiver)
        { }

        public override IntentFilter GetFilters()
        {
            AddAction("com.ecom.intent.action.SOS_BUTTON_DOWN");
            AddAction("com.ecom.intent.action.SOS_BUTTON_UP");
            AddAction("com.ecom.intent.action.PTT_BUTTON_DOWN");
            AddAction("com.ecom.intent.action.PTT_BUTTON_UP");
            AddAction("com.ecom.intent.action.MULTI_BUTTON_DOWN");
            AddAction("com.ecom.intent.action.MULTI_BUTTON_UP");

            return base.GetFilters();
        }

        public override bool OnReceive(Context context, string action, Intent intent)
        {
            if (base.OnReceive(context, action, intent)) return true;
            try
            {
                switch (action)
                {
                    case "com.ecom.intent.action.PTT_BUTTON_DOWN":
                        _receiver.PttDown();
                        return true;

                    case "com.ecom.intent.action.PTT_BUTTON_UP":
                        _receiver.PttUp();
                        return true;

                    case "com.ecom.intent.action.SOS_BUTTON_UP":
                        _receiver.SosUp();
                        return true;
                    case "com.ecom.intent.action.SOS_BUTTON_DOWN":
                        _receiver.SosDown();
                        return true;
                    // The multi-button actions are claimed as handled, so they report true, but no
                    // receiver method is called for them.
                    case "com.ecom.intent.action.MULTI_BUTTON_DOWN":
                        return true;
                    case "com.ecom.intent.action.MULTI_BUTTON_UP":
                        return true;
                }
            }
            catch
            {
            }
            // An exception in the switch is swallowed without logging and lands here, as does an
            // action with no case, so both report false.
            return false;
        }
    }
}
