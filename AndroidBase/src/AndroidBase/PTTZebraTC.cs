/*
 * Turns the L2 side-button broadcasts of one scanner family into PTT press and release calls. Both
 * registered actions carry the key state in the key-event extra, which may arrive as a parcelled
 * KeyEvent or as text. OnReceive reads the parcelable first and falls back to the string form.
 * Only down and up states are acted on.
 */
using System;

using Android.Content;
using Android.Text;
using Android.Views;

namespace AndroidBase
{
    public class PTTZebraTC : PTTBase
    {
        public PTTZebraTC(PttButtonReceiver receiver) : base(receiver)
        {
        }

        public override IntentFilter GetFilters()
        {
            AddAction("com.symbol.button.L2");
            AddAction("com.motorolasolutions.button.L2");

            return base.GetFilters();
        }

        public override bool OnReceive(Context context, string action, Intent intent)
        {
            if (base.OnReceive(context, action, intent))
                return true;
            try
            {
                // Action names are matched case-insensitively; a null action throws here and is
                // caught and logged below.
                if (action.Equals("com.symbol.button.L2", StringComparison.InvariantCultureIgnoreCase) ||
                    action.Equals("com.motorolasolutions.button.L2", StringComparison.InvariantCultureIgnoreCase))
                {
                    // The as cast yields null when the extra is missing or is not a KeyEvent,
                    // sending control to the string fallback.
                    var p = intent.GetParcelableExtra(Intent.ExtraKeyEvent) as KeyEvent;
                    if (p != null)
                    {
                        // Any other key action, such as Multiple, falls through to the final
                        // false.
                        if (p.Action == KeyEventActions.Down)
                        {
                            _receiver.PttDown();
                            return true;
                        }
                        else if (p.Action == KeyEventActions.Up)
                        {
                            _receiver.PttUp();
                            return true;
                        }
                    }
                    else if (intent.Extras != null)
                    {
                        // Text form, for example the string "Down", equals
                        // KeyEventActions.Down.ToString() and triggers PttDown, while "down" does
                        // not, because TextUtils.Equals compares exactly.
                        string keyEvent = intent.GetStringExtra(Intent.ExtraKeyEvent);
                        if (string.IsNullOrEmpty(keyEvent))
                            return false;
                        if (TextUtils.Equals(keyEvent, KeyEventActions.Down.ToString()))
                        {
                            _receiver.PttDown();
                            return true;
                        }
                        else if (TextUtils.Equals(keyEvent, KeyEventActions.Up.ToString()))
                        {
                            _receiver.PttUp();
                            return true;
                        }
                    }
                }
            }
            catch (Exception x)
            {
                var s = x.StackTrace;
                EventManager.AddLog?.Invoke(s, LogsState.General);
            }

            // Also reached when extras are null or the key state is unrecognised.
            return false;
        }
    }
}
