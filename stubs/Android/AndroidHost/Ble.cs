// Stand-in for the Android platform: the host's side of Bluetooth LE: the accessories in range of the device.
// An accessory (InRange) advertises its name; it is a one-button-set PTT accessory in the form 002's BLE code
// knows (BGattCallback): the AINA service with its button characteristic (notify, client configuration
// descriptor 2902) and the standard battery service (level 100). A press (Button) notifies the button value
// (AINA's scheme: 1 front left, 2 orange, 4 front right, 8 OCW orange, 16 OCW PTT, 32 AINA orange, 0 released)
// to each connection that enabled its notifications. Scan results come on the main thread, GATT callbacks on
// a thread of their own per connection, one after another, as Android's binder thread gives them.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Bluetooth;
using Java.Util;

namespace AndroidHost
{
    public static class Ble
    {
        internal static readonly UUID ButtonService = UUID.FromString("127FACE1-CB21-11E5-93D0-0002A5D5C51B");
        internal static readonly UUID ButtonCharacteristic = UUID.FromString("127FBEEF-CB21-11E5-93D0-0002A5D5C51B");
        static readonly UUID BatteryService = UUID.FromString("0000180F-0000-1000-8000-00805F9B34FB");
        static readonly UUID BatteryLevel = UUID.FromString("00002A19-0000-1000-8000-00805F9B34FB");
        static readonly UUID ClientConfiguration = UUID.FromString("00002902-0000-1000-8000-00805F9B34FB");

        static readonly Dictionary<string, BluetoothDevice> _inRange = new Dictionary<string, BluetoothDevice>();
        static readonly List<object> _scans = new List<object>();
        static readonly List<BluetoothGatt> _connections = new List<BluetoothGatt>();

        /// <summary>An accessory with this name comes in range: each running scan reports it.</summary>
        public static void InRange(string name)
        {
            BluetoothDevice device;
            lock (_inRange)
            {
                if (!_inRange.TryGetValue(name, out device))
                {
                    var hash = BitConverter.GetBytes(name.GetHashCode());
                    var address = "C0:" + string.Join(":", hash.Select(b => b.ToString("X2"))) + ":" + (_inRange.Count + 1).ToString("X2");
                    _inRange[name] = device = new BluetoothDevice(address, name, BluetoothDeviceType.Le);
                }
            }
            object[] scans;
            lock (_scans)
                scans = _scans.ToArray();
            foreach (var scan in scans)
                Report(scan, device);
        }

        /// <summary>The accessory's button state N is notified to each connection that subscribed (returns once it was); false when no such accessory is in range.</summary>
        public static bool Button(string name, int value)
        {
            BluetoothDevice device;
            lock (_inRange)
                if (!_inRange.TryGetValue(name, out device))
                    return false;
            var sent = Connections(device.Address).Select(gatt => gatt.Notify(ButtonService, ButtonCharacteristic, new[] { (byte)value })).ToArray();
            System.Threading.Tasks.Task.WaitAll(sent, 2000);
            return true;
        }

        internal static BluetoothDevice Find(string address)
        {
            lock (_inRange)
                return _inRange.Values.FirstOrDefault(d => d.Address == address);
        }

        /// <summary>A fresh set of the accessory's GATT services, for one connection.</summary>
        internal static List<BluetoothGattService> Services()
        {
            var buttons = new BluetoothGattService(ButtonService, 0);
            var button = new BluetoothGattCharacteristic(ButtonCharacteristic, GattProperty.Read | GattProperty.Notify, GattPermission.Read);
            button.Descriptors.Add(new BluetoothGattDescriptor(ClientConfiguration, GattDescriptorPermission.Read | GattDescriptorPermission.Write));
            button.SetValue(new byte[] { 0 });
            buttons.AddCharacteristic(button);
            var battery = new BluetoothGattService(BatteryService, 0);
            var level = new BluetoothGattCharacteristic(BatteryLevel, GattProperty.Read | GattProperty.Notify, GattPermission.Read);
            level.Descriptors.Add(new BluetoothGattDescriptor(ClientConfiguration, GattDescriptorPermission.Read | GattDescriptorPermission.Write));
            level.SetValue(new byte[] { 100 });
            battery.AddCharacteristic(level);
            return new List<BluetoothGattService> { buttons, battery };
        }

        internal static void Connected(BluetoothGatt gatt, bool on)
        {
            lock (_connections)
            {
                _connections.Remove(gatt);
                if (on)
                    _connections.Add(gatt);
            }
        }

        internal static List<BluetoothGatt> Connections(string address)
        {
            lock (_connections)
                return _connections.Where(g => g.Device.Address == address).ToList();
        }

        /// <summary>A scan starts (a ScanCallback or an old ILeScanCallback): the accessories in range are reported.</summary>
        internal static void StartScan(object callback)
        {
            lock (_scans)
            {
                if (_scans.Contains(callback))
                    return;
                _scans.Add(callback);
            }
            BluetoothDevice[] devices;
            lock (_inRange)
                devices = _inRange.Values.ToArray();
            foreach (var device in devices)
                Report(callback, device);
        }

        internal static void StopScan(object callback)
        {
            lock (_scans)
                _scans.Remove(callback);
        }

        static void Report(object scan, BluetoothDevice device)
        {
            const int rssi = -60;
            Android.OS.Looper.MainLooper.Enqueue(() =>
            {
                lock (_scans)
                    if (!_scans.Contains(scan))
                        return;
                if (scan is Android.Bluetooth.LE.ScanCallback callback)
                    callback.OnScanResult(Android.Bluetooth.LE.ScanCallbackType.AllMatches, new Android.Bluetooth.LE.ScanResult(device, rssi, true));
                else if (scan is BluetoothAdapter.ILeScanCallback old)
                    old.OnLeScan(device, rssi, new byte[0]);
            }, 0, null);
        }
    }
}
