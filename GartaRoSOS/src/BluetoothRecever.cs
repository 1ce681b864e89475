/*
 * Turns system Bluetooth broadcasts into two callbacks: link connect and disconnect events report
 * the device link through DeviceConnected, and adapter state changes report the radio through
 * BluetoothConnected. Callers assign the public delegates; any left null are skipped through the
 * null-conditional calls.
 */
using System;

using Android.Bluetooth;
using Android.Content;

namespace GartaRo
{
    public class BluetoothRecever : BroadcastReceiver
    {
        public Action<bool> DeviceConnected;
        public Action<bool> BluetoothConnected;

        public override void OnReceive(Context context, Intent intent)
        {
            // The empty catch below swallows any exception, so a malformed intent or a throwing
            // subscriber ends the callback quietly instead of propagating.
            try
			{
                var action = intent.Action;
                if (!string.IsNullOrEmpty(action))
                {
                    // Status comes from the adapter state extra and address from a vendor extra;
                    // status defaults to 0 when it is missing.
                    var state = (State)intent.GetIntExtra(BluetoothAdapter.ExtraState, 0);
                    var address = intent.GetStringExtra("com.vsnmobil.vsnconnect.EXTRA_ADDRESS");

                    switch (action)
				    {
					    case BluetoothDevice.ActionAclConnected:
						    DeviceConnected?.Invoke(true);
						    break;

					    case BluetoothDevice.ActionAclDisconnected:
						    DeviceConnected?.Invoke(false);
						    break;

					    case BluetoothAdapter.ActionStateChanged:
						    // Off and Disconnected both report the radio and the device link as
						    // down; On reports only the radio, leaving the device link to the
						    // connect events; other states do nothing.
						    switch (state)
						    {
							    case State.Off:
								    BluetoothConnected?.Invoke(false);
								    DeviceConnected?.Invoke(false);
								    break;
							    case State.Disconnected:
								    BluetoothConnected?.Invoke(false);
								    DeviceConnected?.Invoke(false);
								    break;
							    case State.On:
								    BluetoothConnected?.Invoke(true);
								    break;
						    }
						    break;
				    }
                }
            }
            catch { }
        }
    }
}
