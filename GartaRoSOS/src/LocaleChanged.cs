/*
 * On a locale broadcast, calls ReconnectFull(1) on the main activity when one exists, then ends
 * the process with exit code 0; exceptions go to debug output instead.
 */
using Android.Content;
using Java.Lang;

namespace GartaRo
{

    public class LocaleChanged : BroadcastReceiver
    {
        public override void OnReceive(Context context, Intent intent)
        {
            try
            {
                if (NavigationUi.Instance != null)
                {
                    NavigationUi.Instance.AppActivityMain?.ReconnectFull(1);
                }

                JavaSystem.Exit(0);
            }
            catch (System.Exception ex)
            {
                System.Diagnostics.Debug.WriteLine(ex);
            }
        }
    }
}
