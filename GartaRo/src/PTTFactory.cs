/*
 * Generic PTT handler used when the device maker is not recognised. It listens only for the two
 * ACTION_PTT_BUTTON_DOWN/UP broadcasts and maps them to PttDown and PttUp on the owning receiver.
 */
using Android.Content;

namespace GartaRo
{
    public class PTTFactory : PTTBase
    {

        public PTTFactory(PttButtonReceiver receiver) : base(receiver) { }

        public override IntentFilter GetFilters()
        {
            // Starts from an empty IntentFilter instead of base.GetFilters(), unlike the
            // maker-specific handlers, so only the two actions below are registered.
            IntentFilter filter = new IntentFilter();
            filter.AddAction("android.intent.action.ACTION_PTT_BUTTON_DOWN");
            filter.AddAction("android.intent.action.ACTION_PTT_BUTTON_UP");
            return filter;
        }

        public override void OnReceive(Context context, string action, Android.Content.Intent intent)
        {
            // The base handler runs before dispatch, and any exception it throws is not caught
            // here.
            base.OnReceive(context, action, intent);
            try
            {
                switch (action)
                {
                    case "android.intent.action.ACTION_PTT_BUTTON_DOWN":
                        _receiver.PttDown();
                        break;
                    case "android.intent.action.ACTION_PTT_BUTTON_UP":
                        _receiver.PttUp();
                        break;
                }
            }
            catch (System.Exception e)
            {
                var tr = e.StackTrace;
                MainController.Instance.AddLog(tr);
            }
        }


    }
}
