/*
 * Extends PTTBase for Bittium devices by registering and handling their push-to-talk and emergency
 * button actions alongside the shared set.
 */
using Android.Content;
using Android.Runtime;
using System;

namespace AndroidBase
{
    ///<summary>    
    ///PttButtonReceiver
    ///</summary>
    [Obsolete]
    [Preserve(AllMembers = true)]
    public class PTTBittium : PTTBase
    {
        public PTTBittium(PttButtonReceiver receiver) : base(receiver)
        {
        }

        public override IntentFilter GetFilters()
        {
            // Added before base.GetFilters so these four come first in Filters; FiltersIgnore
            // still applies to them.
            AddAction("com.elektrobit.pttbutton.PTTBUTTON_DOWN");
            AddAction("com.elektrobit.pttbutton.PTTBUTTON_UP");

            AddAction("com.bittium.emergencybutton.EMERGENCY_DOWN");
            AddAction("com.bittium.emergencybutton.EMERGENCY_UP");
            return base.GetFilters();
        }

        public override bool OnReceive(Context context, string action, Intent intent)
        {
            // Base handling runs first; while AppData.HardweareButtonPTTState is set it returns
            // true, so the Bittium actions below are not reached.
            if(base.OnReceive(context, action, intent))
            {
                return true;
            }
            
            try
            {
                switch (action)
                {
                    case "com.elektrobit.pttbutton.PTTBUTTON_DOWN":
                        _receiver.PttDown();
                        return true;
                    case "com.elektrobit.pttbutton.PTTBUTTON_UP":
                        _receiver.PttUp();
                        return true;
                    case "com.bittium.emergencybutton.EMERGENCY_DOWN":
                        _receiver.SosDown();
                        return true;
                    case "com.bittium.emergencybutton.EMERGENCY_UP":
                        _receiver.SosUp();
                        return true;
                }

            }
            catch (Exception ex)
            {
                //Logs
                string stackTrace = ex.StackTrace;
                // Unlike the base, exceptions here are logged with their stack trace before false
                // is returned.
                EventManager.AddLog?.Invoke(stackTrace, LogsState.Error);
            }
            return false;
        }
    }
}
