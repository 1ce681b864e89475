/*
 * Writes the action of each received broadcast to the console; if that throws, the stack trace
 * goes to EventManager.AddLog tagged LogsState.Ex.
 */
using System;
using Android.Content;

namespace AndroidBase
{
    public class PowerButtonReceiver : BroadcastReceiver
    {
        public PowerButtonReceiver()
        {

        }

        public override void OnReceive(Context context, Intent intent)
        {
            try
            {
                var action = intent.Action;

                Console.WriteLine("OnReceive" + action);
            }
            catch (Exception E)
            {
                var Log = E.StackTrace;
                // The null-conditional call skips logging when nothing is attached to AddLog.
                EventManager.AddLog?.Invoke(Log, LogsState.Ex);
            }
        }
    }
}
