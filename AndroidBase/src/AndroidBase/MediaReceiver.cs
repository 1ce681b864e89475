/*
 * Receives Android broadcasts; its OnReceive takes no action on the context or intent.
 */
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;
using Android.OS;
using Android.Runtime;

namespace AndroidBase
{
    public class MediaReceiver : BroadcastReceiver
    {
        public override void OnReceive(Context context, Intent intent)
        {
            
        }
    }
}
