/*
 * Turns broadcasts for one hardware button action into push-to-talk calls on the receiver passed
 * to the constructor. GetFilters supplies the filter for that action, and OnReceive maps the key
 * event in each matching broadcast to PttDown or PttUp.
 */
using System;
using Android.Content;
using Android.Views;

namespace GartaRo
{
    public class PTTZebraTC75 : PTTBase
    {
        #region Constructor

        public PTTZebraTC75(PttButtonReceiver receiver) : base(receiver)
        {}

        #endregion

        #region Constant

        public const string INTENT_PTT = "com.symbol.button.L2";

        #endregion

        #region PTT accessory

        public override IntentFilter GetFilters()
        {
            IntentFilter iFilter = new IntentFilter();
            iFilter.AddAction(INTENT_PTT);
            return iFilter;
        }

        public override void OnReceive(string action, Intent intent)
        {
            base.OnReceive(action, intent);

            if (action.Equals(INTENT_PTT) == true)
            {
                KeyEvent keyEvent = (KeyEvent)intent.GetParcelableExtra(Intent.ExtraKeyEvent);

                // A broadcast without a key event extra is ignored.
                if (keyEvent == null)
                {
                    return;
                }

                // Key actions other than Down and Up fall through both branches and trigger
                // nothing.
                if(keyEvent.Action == KeyEventActions.Down )
                {
                    _receiver.PttDown();
                }
                else if (keyEvent.Action == KeyEventActions.Up)
                {
                    _receiver.PttUp();
                }
        
            }
        }

        #endregion
    }
}
