/*
 * Translates push-to-talk broadcast intents into PttDown and PttUp calls on the PttButtonReceiver
 * given at construction. GetFilters supplies the actions to register, and OnReceive dispatches
 * them. Subclasses override both to add device-specific actions.
 */
using Android.Content;
using Android.Media;
using Android.Util;
using Java.Lang;
using RalsaVio.PublicController;

namespace GartaRo
{
    public class PTTBase
    {
        protected PttButtonReceiver _receiver;

        public PTTBase(PttButtonReceiver receiver)
        {
            this._receiver = receiver;
        }

        /// <summary>
        /// Holds the generic actions only; overrides start from this filter and add their own.
        /// </summary>
        public virtual IntentFilter GetFilters()
        {
            IntentFilter filter = new IntentFilter();

            filter.AddAction("android.intent.action.ACTION_PTT_BUTTON_DOWN");
            filter.AddAction("android.intent.action.ACTION_PTT_BUTTON_UP");
            return filter;
        }

        /// <summary>
        /// The action is passed separately from the intent. A null or unlisted action does nothing,
        /// and exceptions thrown by the receiver are swallowed.
        /// </summary>
        public virtual void OnReceive(Context context, string action, Intent intent)
        {
            try
            {
                if (action != null)
                {
                    switch (action)
                    {
                        
                        case "android.intent.action.ACTION_PTT_BUTTON_DOWN":
                            {
                                _receiver.PttDown();
                                break;
                            }
                        case "android.intent.action.ACTION_PTT_BUTTON_UP":
                            {
                                _receiver.PttUp();
                                break;
                            }
                    }
                }

            }
            catch { }
        }
    }
}
