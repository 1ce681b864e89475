// Stand-in for the Android platform (Mono.Android): android.bluetooth.le. A scan finds the accessories a host puts in range (AndroidHost.Ble).
using System.Collections.Generic;
using Android.Runtime;

namespace Android.Bluetooth.LE
{
    public enum ScanCallbackType
    {
        AllMatches = 1,
    }

    public enum ScanFailure
    {
    }

    public enum ScanMode
    {
        Opportunistic = -1,
        LowPower = 0,
        Balanced = 1,
        LowLatency = 2,
    }

    public sealed class ScanFilter : Java.Lang.Object
    {
    }

    public sealed class ScanSettings : Java.Lang.Object
    {
        public sealed class Builder : Java.Lang.Object
        {
            public Builder SetScanMode([GeneratedEnum] ScanMode scanMode) => this;
            public Builder SetReportDelay(long reportDelayMillis) => this;
            public Builder SetCallbackType([GeneratedEnum] ScanCallbackType callbackType) => this;
            public ScanSettings Build() => new ScanSettings();
        }
    }

    public class ScanResult : Java.Lang.Object
    {
        public ScanResult(BluetoothDevice device, int rssi, bool isConnectable)
        {
            Device = device;
            Rssi = rssi;
            IsConnectable = isConnectable;
        }

        public BluetoothDevice Device { get; }
        public int Rssi { get; }
        public bool IsConnectable { get; }
    }

    public abstract class ScanCallback : Java.Lang.Object
    {
        public virtual void OnScanResult([GeneratedEnum] ScanCallbackType callbackType, ScanResult result) { }
    }

    /// <summary>Finds the accessories in range (AndroidHost.Ble); the filters are empty where the app scans.</summary>
    public sealed class BluetoothLeScanner : Java.Lang.Object
    {
        public void StartScan(ScanCallback callback) => AndroidHost.Ble.StartScan(callback);
        public void StartScan(IList<ScanFilter> filters, ScanSettings settings, ScanCallback callback) => AndroidHost.Ble.StartScan(callback);
        public void StopScan(ScanCallback callback) => AndroidHost.Ble.StopScan(callback);
    }
}
