/*
 * Closes the app through the shared TRBOnetMobileService instance on every broadcast it receives,
 * without inspecting the intent.
 */
using Android.App;
using Android.Content;
using Android.OS;

namespace GartaRo
{
    public class LocaleChanged:BroadcastReceiver
    {
        public LocaleChanged()
        {
        }

        public override void OnReceive(Context context, Intent intent)
        {
            TRBOnetMobileService.Instance.CloseApp();
        }
    }
}
