/*
 * Reacts to broadcasts carrying network info and, when that info reports a connection, rates the
 * current Wi-Fi RSSI into one of four levels. The rating is raised through
 * EventManager.WifiSignal. GetWiFIsignal is public and static, so it can also be called directly
 * with any context.
 */
using System.Timers;
using Android.Content;
using Android.Locations;
using Android.Net;
using Android.Net.Wifi;
using Android.OS;
using Android.Telephony;
using Java.Util;

namespace AndroidBase
{
    public class WiFiSignal : BroadcastReceiver
    {
        public override void OnReceive(Context context, Intent intent)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                var info = (NetworkInfo)intent.GetParcelableExtra(WifiManager.ExtraNetworkInfo);
                // Intents without the network-info extra, or that report no connection, raise
                // nothing.
                if (info != null)
                {
                    if (info.IsConnected)
                    {
                        GetWiFIsignal(context);
                    }
                }
            });
        }

        public static void GetWiFIsignal(Context context)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                var signalType = SignalType.NONE;
                var wifiManager = (WifiManager)context.GetSystemService(Context.WifiService);
                var info = wifiManager.ConnectionInfo;

                // Bands: below -90 is WEAK, -90 to -71 is good, -70 to -51 is great, and -50 or
                // above is Excellent. For example, -70 is not below -70, so it rates great. NONE
                // is never produced here, because the initial value is always overwritten.
                int strength = info.Rssi;
                if (strength < -90)
                {
                    signalType = SignalType.WEAK;
                }
                else if (strength < -70)
                {
                    signalType = SignalType.good;
                }
                else if (strength < -50)
                {
                    signalType = SignalType.great;
                }
                else
                {
                    signalType = SignalType.Excellent;
                }

                EventManager.WifiSignal?.Invoke(signalType);
            });
        }
    }
}
