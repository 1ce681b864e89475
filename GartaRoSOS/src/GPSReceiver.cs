/*
 * Location broadcast receiver: every broadcast raises EventManager.GPSAction, and the
 * providers-changed action also rechecks location settings against the stored location mode
 * through LocationService. Exceptions are logged by stack trace through EventManager.AddLog.
 */
using System;
using Android.App;
using Android.Content;
using Android.Locations;
using Android.OS;
using Android.Telephony;

using Java.Util;

namespace GartaRo
{

    public class GPSReceiver : BroadcastReceiver
    {
        public const string ProvidersChanged = "android.location.PROVIDERS_CHANGED";

        public override void OnReceive(Context context, Intent intent)
        {
            try
            {
                String action = intent.Action;

                EventManager.GPSAction?.Invoke();

                // Reading LocationHardwareState is wrapped separately, so a failure there does not
                // skip the providers-changed handling.
                try
                {
                    var mn = MainController.Instance.Settings.LocationHardwareState;
                }
                catch
                {
                }

                if (ProvidersChanged.Equals(action))
                {
                    var mode = MainController.Instance.Settings.GetSetLocationModeType;
                    LocationService.Instance.ChechSettings(mode);
                }
            }
            catch (Exception ex)
            {
                string mes = ex.StackTrace;
                EventManager.AddLog?.Invoke(mes, LogsState.Message);
            }
        }


    }
}
