/*
 * Receives Android BLE scan results and passes on devices that have a name through OnLeScanDevice
 * with a connectable flag, logging each one to the console.
 */
using Android.Bluetooth;
using Android.Bluetooth.LE;
using Android.OS;
using Android.Runtime;
using System;

namespace AndroidBase
{
    public class ScanCallback : Android.Bluetooth.LE.ScanCallback
    {
        public event Action<BluetoothDevice, bool> OnLeScanDevice;

        public override void OnScanResult([GeneratedEnum] ScanCallbackType callbackType, ScanResult result)
        {
            base.OnScanResult(callbackType, result);

            try
            {
                if (!string.IsNullOrEmpty(result.Device.Name))
                {
                    bool isConnectable = true;
                    // ScanResult.IsConnectable exists only from API level 26; below that level, or
                    // if reading it throws, the device is reported as connectable.
                    if ((int)Build.VERSION.SdkInt >= 26)
                    {
                        try
                        {
                            isConnectable = result.IsConnectable;
                        }
                        catch
                        {
                        }
                    }

                    // The event is raised before logging, so an exception from a subscriber is
                    // swallowed by the outer catch and the two log lines are skipped.
                    OnLeScanDevice?.Invoke(result.Device, isConnectable);
                    Console.WriteLine($"result.device name={result.Device.Name}, address={result.Device.Address}");
                    Console.WriteLine("rssi={0}", result.Rssi);
                }
            }
            catch
            {

            }

        }


    }
}
