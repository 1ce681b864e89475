/*
 * Turns two system broadcasts into app-wide events: ButtonReceive maps system-dialog closes caused
 * by the home key or the recent-apps key to EventManager.HomeKey and RecentApp, and
 * MyNetworkMonitor raises EventManager.ReachabilityChanged on connectivity changes.
 */
using System;
using Android.Text;
using Android.Content;
using Android.Runtime;

namespace AndroidBase
{
    ///<summary>    
    ///Receiver
    ///</summary>
    [Obsolete]
    [Preserve(AllMembers = true)]
    public class ButtonReceive : BroadcastReceiver
    {
        public override void OnReceive(Context context, Intent intent)
        {
            try
            {
                if (intent.Action.Equals("android.intent.action.CLOSE_SYSTEM_DIALOGS", StringComparison.InvariantCultureIgnoreCase))
                {
                    var reason = intent.GetStringExtra("reason");
                    // Only the two reason values below raise events; any other reason, or none, is
                    // ignored.
                    if (TextUtils.Equals(reason, "homekey"))
                    {
                        EventManager.HomeKey?.Invoke();
                    }
                    else if (TextUtils.Equals(reason, "recentapps"))
                    {
                        EventManager.RecentApp?.Invoke();
                    }
                }
            }
            catch (Exception ex)
            {
                // Only the stack trace is logged, not the message; a broadcast with a null action
                // also ends up here, because Equals is called on it.
                string stackTrace = ex.StackTrace;
                EventManager.AddLog?.Invoke(stackTrace, LogsState.Error);
            }
        }
    }
    ///<summary>    
    ///Receiver
    ///</summary>
    [Obsolete]
    [Preserve(AllMembers = true)]
    public class MyNetworkMonitor : BroadcastReceiver
    {

        /// <summary>
        /// False until the first broadcast arrives, so that first broadcast, whatever its action,
        /// never raises ReachabilityChanged; later connectivity changes do.
        /// </summary>
        private bool inited;

        public MyNetworkMonitor()
        {
            inited = false;
        }

        public override void OnReceive(Context context, Intent intent)
        {
            try
            {
                string action = intent.Action;
                if (inited && "android.net.conn.CONNECTIVITY_CHANGE".Equals(action, StringComparison.InvariantCultureIgnoreCase))
                {
                    EventManager.ReachabilityChanged?.Invoke();
                }
                // Set after the check, so the first call only arms the monitor.
                inited = true;
            }
            catch { }
        }

    }
}
