/*
 * Broadcast receiver at the highest priority for vendor-specific Bluetooth headset events in two
 * company-ID categories. It acts only when AppData.Samsung is set. It then logs that the event
 * arrived and passes the intent, with the PTT button receiver, to
 * PTTBase.ActionVendorSpecificHeadsetEvent.
 */
using Android.App;
using Android.Bluetooth;
using Android.Content;
using AndroidBase;

namespace GartaRo
{
    [BroadcastReceiver(Enabled = true, Exported = true)]
    [IntentFilter(new string[] { BluetoothHeadset.ActionVendorSpecificHeadsetEvent }, Categories = new string[] { "android.bluetooth.headset.intent.category.companyid.85", "android.bluetooth.headset.intent.category.companyid.117" }, Priority = int.MaxValue)]
    public class Vendor : BroadcastReceiver
    {
        public override void OnReceive(Context context, Intent intent)
        {
            if(!AppData.Samsung)
                return;
            EventManager.AddLog.Invoke("OnReceive Vendor", LogsState.Debug);
            TryCatchMethod.ActionTryCatch(() =>
            {
                // The receiver argument is null whenever ReceiverController.Instance is null.
                PTTBase.ActionVendorSpecificHeadsetEvent(ReceiverController.Instance?._pttButtonReceiver, intent);
            });
        }
    }
}
