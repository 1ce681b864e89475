/*
 * A receiver whose OnReceive is empty, so every intent delivered to it is ignored.
 */
using Android.Content;
using Android.Media;
using Android.Telecom;
using Android.Views;
using Java.Net;

namespace GartaRo
{
    public class MediaReceiver : BroadcastReceiver
    {
        public override void OnReceive(Context context, Intent intent)
        {
        }
    }
}
