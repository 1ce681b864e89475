/*
 * Broadcast receiver whose OnReceive ignores every intent it receives.
 */
using Android.Content;

namespace AndroidBase
{
    public class MButtonReceiver : BroadcastReceiver
    {
        public override void OnReceive(Context context, Intent intent)
        {
        }
    }
}
