// Stand-in for the Android platform (Mono.Android): android.bluetooth. The adapter is off until the app enables
// it (Enable, or the REQUEST_ENABLE prompt, which the host answers with Ok); it finds no devices unless a host
// puts one in range (AndroidHost.Ble).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Runtime;

namespace Android.Bluetooth
{
    public enum ProfileState
    {
        Disconnected = 0,
        Connecting = 1,
        Connected = 2,
        Disconnecting = 3,
    }

    public enum ProfileType
    {
        Headset = 1,
        A2dp = 2,
        Gatt = 7,
    }

    public enum State
    {
        Off = 10,
        On = 12,
        Connected = 2,
        Connecting = 1,
        Disconnected = 0,
        Disconnecting = 3,
    }

    public enum GattStatus
    {
        Success = 0,
        Failure = 257,
    }

    [Flags]
    public enum GattProperty
    {
        Broadcast = 1,
        Read = 2,
        WriteNoResponse = 4,
        Write = 8,
        Notify = 16,
    }

    [Flags]
    public enum GattPermission
    {
        Read = 1,
        ReadEncrypted = 2,
        Write = 16,
    }

    public enum BluetoothDeviceType
    {
        Unknown = 0,
        Classic = 1,
        Le = 2,
        Dual = 3,
    }

    public enum GattFormat
    {
        Uint8 = 17,
    }

    public static class BluetoothProfile
    {
        public const int Headset = 1;
        public const int A2dp = 2;
        public const int Gatt = 7;
        public const string ExtraState = "android.bluetooth.profile.extra.STATE";
    }

    public sealed class BluetoothHeadset : Java.Lang.Object
    {
        public const string ActionConnectionStateChanged = "android.bluetooth.headset.profile.action.CONNECTION_STATE_CHANGED";
        public const string ActionVendorSpecificHeadsetEvent = "android.bluetooth.headset.action.VENDOR_SPECIFIC_HEADSET_EVENT";
        public const string ExtraVendorSpecificHeadsetEventArgs = "android.bluetooth.headset.extra.VENDOR_SPECIFIC_HEADSET_EVENT_ARGS";
    }

    public class BluetoothManager : Java.Lang.Object
    {
        public BluetoothAdapter Adapter => BluetoothAdapter.DefaultAdapter;

        public ProfileState GetConnectionState(BluetoothDevice device, ProfileType profile) =>
            device != null && AndroidHost.Ble.Connections(device.Address).Count > 0 ? ProfileState.Connected : ProfileState.Disconnected;

    }

    public sealed class BluetoothAdapter : Java.Lang.Object
    {
        public const string ActionStateChanged = "android.bluetooth.adapter.action.STATE_CHANGED";
        public const string ActionConnectionStateChanged = "android.bluetooth.adapter.action.CONNECTION_STATE_CHANGED";
        public const string ActionRequestEnable = "android.bluetooth.adapter.action.REQUEST_ENABLE";
        public const string ExtraState = "android.bluetooth.adapter.extra.STATE";

        static readonly BluetoothAdapter _default = new BluetoothAdapter();

        BluetoothAdapter() { }

        public static BluetoothAdapter DefaultAdapter => _default;

        /// <summary>Off unless a host switches it on.</summary>
        public bool IsEnabled { get; set; }

        public State State => IsEnabled ? State.On : State.Off;

        public ICollection<BluetoothDevice> BondedDevices => new List<BluetoothDevice>();

        public Android.Bluetooth.LE.BluetoothLeScanner BluetoothLeScanner => IsEnabled ? new Android.Bluetooth.LE.BluetoothLeScanner() : null;

        /// <summary>Switches the radio on (off): IsEnabled changes and STATE_CHANGED is broadcast, as the system does.</summary>
        public bool Enable() => Switch(true);

        public bool Disable() => Switch(false);

        internal bool Switch(bool on)
        {
            if (IsEnabled != on)
            {
                IsEnabled = on;
                Application.Context.SendBroadcast(new Intent(ActionStateChanged).PutExtra(ExtraState, (int)(on ? State.On : State.Off)));
            }
            return true;
        }

        public bool StartDiscovery() => false;

        public bool CancelDiscovery() => false;

        public interface ILeScanCallback : Android.Runtime.IJavaObject
        {
            void OnLeScan(BluetoothDevice device, int rssi, byte[] scanRecord);
        }

        /// <summary>The old LE scan: each accessory in range is reported (AndroidHost.Ble).</summary>
        public bool StartLeScan(ILeScanCallback callback)
        {
            if (IsEnabled)
                AndroidHost.Ble.StartScan(callback);
            return IsEnabled;
        }

        public void StopLeScan(ILeScanCallback callback) => AndroidHost.Ble.StopScan(callback);

        public BluetoothDevice GetRemoteDevice(string address) => AndroidHost.Ble.Find(address) ?? new BluetoothDevice(address);

        public ProfileState GetProfileConnectionState(ProfileType profile) => ProfileState.Disconnected;

        public BluetoothServerSocket ListenUsingInsecureRfcommWithServiceRecord(string name, Java.Util.UUID uuid) => new BluetoothServerSocket();
    }

    public sealed class BluetoothDevice : Java.Lang.Object, Android.OS.IParcelable
    {
        public const string ActionAclConnected = "android.bluetooth.device.action.ACL_CONNECTED";
        public const string ActionAclDisconnected = "android.bluetooth.device.action.ACL_DISCONNECTED";
        public const string ExtraDevice = "android.bluetooth.device.extra.DEVICE";

        internal BluetoothDevice(string address) { Address = address; }

        /// <summary>A device a host feeds in (for example in a broadcast's ExtraDevice).</summary>
        public BluetoothDevice(string address, string name, BluetoothDeviceType type) { Address = address; Name = name; Type = type; }

        public string Address { get; }

        public string Name { get; }

        public BluetoothDeviceType Type { get; }

        public BluetoothGatt ConnectGatt(Context context, bool autoConnect, BluetoothGattCallback callback) => new BluetoothGatt(this, callback);

        public BluetoothSocket CreateInsecureRfcommSocketToServiceRecord(Java.Util.UUID uuid) => new BluetoothSocket();

    }

    /// <summary>A GATT client: it connects to an accessory in range (AndroidHost.Ble), else the connection fails.
    /// Its services show after discovery; reads, writes and notifications report back through the callback on the
    /// connection's own thread, in order.</summary>
    public sealed class BluetoothGatt : Java.Lang.Object
    {
        readonly BluetoothGattCallback _callback;
        readonly List<BluetoothGattCharacteristic> _notifying = new List<BluetoothGattCharacteristic>();
        List<BluetoothGattService> _services = new List<BluetoothGattService>();
        Task _tail = Task.CompletedTask;
        bool _connected, _discovered, _closed;

        internal BluetoothGatt(BluetoothDevice device, BluetoothGattCallback callback)
        {
            Device = device;
            _callback = callback;
            Connect();
        }

        Task Post(Action callback)
        {
            lock (_notifying)
                return _tail = _tail.ContinueWith(_ =>
                {
                    System.Threading.Thread.Sleep(5);
                    if (!_closed)
                        callback();
                });
        }

        public BluetoothDevice Device { get; }

        public IList<BluetoothGattService> Services => _discovered ? _services : new List<BluetoothGattService>();

        public BluetoothGattService GetService(Java.Util.UUID uuid) => Services.FirstOrDefault(x => Equals(x.Uuid, uuid));

        public bool Connect()
        {
            if (_closed || _connected)
                return false;
            bool inRange = AndroidHost.Ble.Find(Device.Address) != null && BluetoothAdapter.DefaultAdapter.IsEnabled;
            if (inRange)
            {
                _connected = true;
                _services = AndroidHost.Ble.Services();
                AndroidHost.Ble.Connected(this, true);
            }
            Post(() => _callback?.OnConnectionStateChange(this, inRange ? GattStatus.Success : GattStatus.Failure, inRange ? ProfileState.Connected : ProfileState.Disconnected));
            return true;
        }

        public void Disconnect()
        {
            if (!_connected)
                return;
            _connected = _discovered = false;
            AndroidHost.Ble.Connected(this, false);
            Post(() => _callback?.OnConnectionStateChange(this, GattStatus.Success, ProfileState.Disconnected));
        }

        public void Close()
        {
            _connected = false;
            _closed = true;
            AndroidHost.Ble.Connected(this, false);
        }

        public bool DiscoverServices()
        {
            if (!_connected)
                return false;
            Post(() =>
            {
                _discovered = true;
                _callback?.OnServicesDiscovered(this, GattStatus.Success);
            });
            return true;
        }

        public bool ReadCharacteristic(BluetoothGattCharacteristic characteristic)
        {
            if (!_connected || characteristic == null)
                return false;
            Post(() => _callback?.OnCharacteristicRead(this, characteristic, GattStatus.Success));
            return true;
        }

        public bool WriteCharacteristic(BluetoothGattCharacteristic characteristic)
        {
            if (!_connected || characteristic == null)
                return false;
            Post(() => _callback?.OnCharacteristicWrite(this, characteristic, GattStatus.Success));
            return true;
        }

        public bool WriteDescriptor(BluetoothGattDescriptor descriptor)
        {
            if (!_connected || descriptor == null)
                return false;
            Post(() => _callback?.OnDescriptorWrite(this, descriptor, GattStatus.Success));
            return true;
        }

        public bool SetCharacteristicNotification(BluetoothGattCharacteristic characteristic, bool enable)
        {
            if (!_connected || characteristic == null)
                return false;
            lock (_notifying)
            {
                _notifying.Remove(characteristic);
                if (enable)
                    _notifying.Add(characteristic);
            }
            return true;
        }

        /// <summary>The accessory changes a characteristic's value: a subscribed one is notified (the task ends once it was).</summary>
        internal Task Notify(Java.Util.UUID service, Java.Util.UUID uuid, byte[] value)
        {
            var characteristic = GetService(service)?.GetCharacteristic(uuid);
            bool subscribed;
            lock (_notifying)
                subscribed = characteristic != null && _notifying.Contains(characteristic);
            if (!subscribed)
                return Task.CompletedTask;
            return Post(() =>
            {
                characteristic.SetValue(value);
                _callback?.OnCharacteristicChanged(this, characteristic);
            });
        }
    }

    public abstract class BluetoothGattCallback : Java.Lang.Object
    {
        public virtual void OnConnectionStateChange(BluetoothGatt gatt, [GeneratedEnum] GattStatus status, [GeneratedEnum] ProfileState newState) { }
        public virtual void OnServicesDiscovered(BluetoothGatt gatt, [GeneratedEnum] GattStatus status) { }
        public virtual void OnCharacteristicRead(BluetoothGatt gatt, BluetoothGattCharacteristic characteristic, [GeneratedEnum] GattStatus status) { }
        public virtual void OnCharacteristicWrite(BluetoothGatt gatt, BluetoothGattCharacteristic characteristic, [GeneratedEnum] GattStatus status) { }
        public virtual void OnCharacteristicChanged(BluetoothGatt gatt, BluetoothGattCharacteristic characteristic) { }
        public virtual void OnDescriptorRead(BluetoothGatt gatt, BluetoothGattDescriptor descriptor, [GeneratedEnum] GattStatus status) { }
        public virtual void OnDescriptorWrite(BluetoothGatt gatt, BluetoothGattDescriptor descriptor, [GeneratedEnum] GattStatus status) { }
        public virtual void OnReliableWriteCompleted(BluetoothGatt gatt, [GeneratedEnum] GattStatus status) { }
        public virtual void OnReadRemoteRssi(BluetoothGatt gatt, int rssi, [GeneratedEnum] GattStatus status) { }
    }

    public class BluetoothGattService : Java.Lang.Object
    {
        readonly List<BluetoothGattCharacteristic> _characteristics = new List<BluetoothGattCharacteristic>();

        public BluetoothGattService(Java.Util.UUID uuid, int serviceType) { Uuid = uuid; }

        public Java.Util.UUID Uuid { get; }

        public IList<BluetoothGattCharacteristic> Characteristics => _characteristics;

        public BluetoothGattCharacteristic GetCharacteristic(Java.Util.UUID uuid) => _characteristics.Find(c => Equals(c.Uuid, uuid));

        public bool AddCharacteristic(BluetoothGattCharacteristic characteristic)
        {
            _characteristics.Add(characteristic);
            return true;
        }
    }

    public class BluetoothGattCharacteristic : Java.Lang.Object
    {
        readonly List<BluetoothGattDescriptor> _descriptors = new List<BluetoothGattDescriptor>();
        byte[] _value;

        public BluetoothGattCharacteristic(Java.Util.UUID uuid, GattProperty properties, GattPermission permissions)
        {
            Uuid = uuid;
            Properties = properties;
        }

        public Java.Util.UUID Uuid { get; }

        public GattProperty Properties { get; }

        public IList<BluetoothGattDescriptor> Descriptors => _descriptors;

        public BluetoothGattDescriptor GetDescriptor(Java.Util.UUID uuid) => _descriptors.Find(d => Equals(d.Uuid, uuid));

        public byte[] GetValue() => _value;

        public bool SetValue(byte[] value)
        {
            _value = value;
            return true;
        }

        public bool SetValue(string value)
        {
            _value = value == null ? null : System.Text.Encoding.UTF8.GetBytes(value);
            return true;
        }

        public string GetStringValue(int offset)
        {
            if (_value == null || offset > _value.Length)
                return null;
            return System.Text.Encoding.UTF8.GetString(_value, offset, _value.Length - offset);
        }

        /// <summary>Reads an integer value of the given format at offset (little-endian, as GATT sends it), or null.</summary>
        public Java.Lang.Integer GetIntValue(GattFormat formatType, int offset)
        {
            int size = (int)formatType & 0xF;
            if (_value == null || offset + size > _value.Length)
                return null;
            long v = 0;
            for (int i = size - 1; i >= 0; i--)
                v = (v << 8) | _value[offset + i];
            if (((int)formatType & 0x20) != 0)
            {
                int bits = size * 8;
                if ((v & (1L << (bits - 1))) != 0)
                    v -= 1L << bits;
            }
            return new Java.Lang.Integer((int)v);
        }
    }

    public class BluetoothGattDescriptor : Java.Lang.Object
    {

        public BluetoothGattDescriptor(Java.Util.UUID uuid, GattDescriptorPermission permissions) { Uuid = uuid; }

        public Java.Util.UUID Uuid { get; }

        byte[] _value;

        public byte[] GetValue() => _value;

        public bool SetValue(byte[] value)
        {
            _value = value;
            return true;
        }
    }

    [Flags]
    public enum GattDescriptorPermission
    {
        Read = 1,
        Write = 16,
    }

    /// <summary>An RFCOMM socket with nobody at the other end: connecting fails.</summary>
    public sealed class BluetoothSocket : Java.Lang.Object
    {
        public bool IsConnected => false;

        public void Connect() => throw new Java.IO.IOException("no Bluetooth device");

        public Task ConnectAsync() => Task.FromException(new Java.IO.IOException("no Bluetooth device"));

        public System.IO.Stream InputStream => System.IO.Stream.Null;


        public void Close() { }
    }

    public sealed class BluetoothServerSocket : Java.Lang.Object
    {
        public BluetoothSocket Accept() => throw new Java.IO.IOException("no Bluetooth device");

        public Task<BluetoothSocket> AcceptAsync() => Task.FromException<BluetoothSocket>(new Java.IO.IOException("no Bluetooth device"));

        public void Close() { }
    }
}
