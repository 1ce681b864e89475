/*
 * Keeps classic RFCOMM serial connections to Bluetooth devices, keyed by device address, and turns
 * the text they send into button events. ClientConnect opens an insecure RFCOMM socket and records
 * the state, then starts Listener on a new thread. Listener reads ASCII chunks, cleans them with
 * ParseInfo.ClearSymbols and hands them to ResultAll, which drops repeats that arrive within two
 * seconds and raises EventManager.SPPButtonClick. The Sockets, Listeners and ConnectionState
 * dictionaries are shared by all of these methods, and Disconnect and Unregister clear them.
 * GetDevice sorts advertised names into BLEDeviceName groups, and the GATT callback overrides do
 * little beyond the base class.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Android.Bluetooth;
using Android.Bluetooth.LE;
using Android.Content;
using Android.Content.PM;
using Android.Runtime;
using Java.IO;
using Exception = Java.Lang.Exception;
using String = System.String;
using UUID = Java.Util.UUID;

namespace AndroidBase
{
    /// <summary>
    /// Derives from BluetoothGattCallback so an instance can be given to GATT, though the socket
    /// connection path below does not go through GATT.
    /// </summary>
    public class VoiceBle : BluetoothGattCallback
    {
        /// <summary>
        /// Used only to look up the BluetoothManager; while it is null, both _bluetoothManager and
        /// _bluetoothAdapter return null.
        /// </summary>
        protected Context _context;


        public static UUID CLIENT_CHAR_CONFIG = UUID.FromString("00002902-0000-1000-8000-00805F9B34FB");
        public static UUID AINA_SERV = UUID.FromString("127FACE1-CB21-11E5-93D0-0002A5D5C51B");
        public static UUID BATT_SERV = UUID.FromString("0000180F-0000-1000-8000-00805F9B34FB");
        public static UUID SW_VERS = UUID.FromString("127FC0FF-CB21-11E5-93D0-0002A5D5C51B");
        public static UUID BUTTONS = UUID.FromString("127FBEEF-CB21-11E5-93D0-0002A5D5C51B");
        public static UUID LEDS = UUID.FromString("127FDEAD-CB21-11E5-93D0-0002A5D5C51B");
        public static UUID BATT_LEVEL = UUID.FromString("00002A19-0000-1000-8000-00805F9B34FB");
        /// <summary>
        /// ClientConnect uses UUID_Default as the service record UUID for outgoing sockets, and
        /// ListenerMoto uses it for its server socket; SPP_UUID holds the same value and is used by
        /// CreateSocket.
        /// </summary>
        public static UUID UUID_Default = UUID.FromString("00001101-0000-1000-8000-00805F9B34FB");


        public static int BUTTON_PRESSED = 1;
        public static int BUTTON_RELEASED = 0;

        public static UUID CHARACTERISTICS_PTT_STATE = UUID.FromString("0002FD8E-0000-1000-8000-00805F9B34FB");
        public static UUID CHARACTERISTICS_ORANGE_BUTTON_STATE = UUID.FromString("0004FD8E-0000-1000-8000-00805F9B34FB");
        public static UUID CHARACTERISTICS_FRONT_LEFT_BUTTON_STATE = UUID.FromString("0006FD8E-0000-1000-8000-00805F9B34FB");
        public static UUID CHARACTERISTICS_FRONT_RIGHT_BUTTON_STATE = UUID.FromString("0007FD8E-0000-1000-8000-00805F9B34FB");
        public static UUID CHARACTERISTICS_DESCRIPTOR = UUID.FromString("00002902-0000-1000-8000-00805f9b34fb");
        private static UUID SERVICE_ALERT_NOTIFICATION = UUID.FromString("00001100-d102-11e1-9b23-00025b00a5a5");
        private static UUID SPP_UUID = UUID.FromString("00001101-0000-1000-8000-00805F9B34FB");
        private static int META_CONNECT = 0x2001;
        private static UUID SERVICE_SCAN_PARAMETERS = UUID.FromString("00001813-0000-1000-8000-00805f9b34f");
        private static UUID SERVICE_GENERIC_ACCESS = UUID.FromString("00001800-0000-1000-8000-00805f9b34fb");

        /// <summary>
        /// Both dictionaries are keyed by device.Address. An address enters Sockets only after its
        /// connect succeeds, and Listener finds its socket through this dictionary.
        /// </summary>
        protected Dictionary<string, BluetoothSocket> Sockets = new Dictionary<string, BluetoothSocket>();
        protected Dictionary<string, Thread> Listeners = new Dictionary<string, Thread>();

        /// <summary>
        /// Holds Connecting, Connected or Off for each address; an address with no entry counts as
        /// Disconnected.
        /// </summary>
        protected Dictionary<string, State> ConnectionState = new Dictionary<string, State>();
        /// <summary>
        /// Disconnect adds each address to this list at most once.
        /// </summary>
        private List<string> DisconnectDevices = new List<string>();
        /// <summary>
        /// Lets callers compare states without checking for the key first; an unknown address
        /// yields State.Disconnected.
        /// </summary>
        private State GetState(string address)
        {
            if (ConnectionState.ContainsKey(address))
            {
                return ConnectionState[address];
            }
            return State.Disconnected;
        }

        /// <summary>
        /// Sent to writeRXCharacteristic when a GATT connection reports Connected.
        /// </summary>
        protected byte[] tmp = {0x02};

        private DateTime _lastTime = new DateTime();
        private int MAX_BUFFER = 1024;

        /// <summary>
        /// Being async void, it returns to the caller at the first await, and callers learn the
        /// outcome only through OnReceiveSPPEvent.
        /// </summary>
        public async void ClientConnect(BluetoothDevice device)
        {
            if (device != null)
            {
                // A second call for an address that already has a socket, or is connecting, opens
                // nothing new and reports Connected again, even while the first attempt is still
                // Connecting.
                if (Sockets.ContainsKey(device.Address) || GetState(device.Address) == State.Connecting || GetState(device.Address) == State.Connected)
                {
                    EventManager.OnReceiveSPPEvent?.Invoke(device.Address, (int)State.Connected);
                    return;
                }
                // Clears any stale entry, such as Off from an earlier failure, because
                // Dictionary.Add would throw on a key that already exists.
                RemoveConnection(device.Address);
                ConnectionState.Add(device.Address, State.Connecting);
                EventManager.OnReceiveSPPEvent?.Invoke(device.Address, (int)State.Connecting);
                try
                {
                    var socket = device.CreateInsecureRfcommSocketToServiceRecord(UUID_Default);
                    // Any failure here, from creating the socket or connecting, lands in the catch
                    // below and leaves the address marked Off.
                    await socket.ConnectAsync();
                    if (socket != null && socket.IsConnected)
                    {
                        ConnectionState[device.Address] = State.Connected;
                        EventManager.OnReceiveSPPEvent?.Invoke(device.Address, (int)State.Connected);
                        Thread thread = null;
                        // The socket goes into Sockets before the thread starts because Listener
                        // looks it up once on entry; in the reverse order it could find nothing
                        // and disconnect at once.
                        Sockets.Add(device.Address, socket);
                        // The thread runs an async void method, so the thread itself ends once
                        // Listener first awaits a read that has not yet completed, and later reads
                        // carry on without it.
                        thread = new Thread(() => Listener(device));
                        thread.Start();
                        Listeners.Add(device.Address, thread);
                    }
                }
                catch (System.Exception e)
                {
                    EventManager.OnReceiveSPPEvent?.Invoke(device.Address, (int)State.Off);
                    ConnectionState[device.Address] = State.Off;
                    return;
                }
            }
        }



        /// <summary>
        /// Drops only the state entry; the socket and listener for the address are left as they
        /// are.
        /// </summary>
        private void RemoveConnection(string address)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (ConnectionState.ContainsKey(address))
                {
                    ConnectionState.Remove(address);
                }
            });
        }

        /// <summary>
        /// Disconnects every address that has a socket. Addresses that appear only in
        /// ConnectionState, for example after a failed connect, are not visited.
        /// </summary>
        public void Unregister()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (Sockets != null)
                {
                    // Copies the keys first, because Disconnect removes entries from Sockets and
                    // changing a dictionary while enumerating it throws InvalidOperationException.
                    var addressesTemp = new List<string>();
                    foreach (var socket in Sockets)
                    {
                        addressesTemp.Add(socket.Key);
                    }
                    foreach (var address in addressesTemp)
                    {
                        Disconnect(address);
                    }
                }
            });
        }
  
        /// <summary>
        /// Tears down in order: record the address, drop its state, close its socket, then stop its
        /// listener. Listener also calls this when its loop ends, so by then some entries may
        /// already be gone and their steps are skipped.
        /// </summary>
        private void Disconnect(string address)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (!DisconnectDevices.Contains(address))
                {
                    DisconnectDevices.Add(address);
                }
                
                RemoveConnection(address);
                if (Sockets.ContainsKey(address))
                {
                    CloseSocket(address);
                }

                if (Listeners.ContainsKey(address))
                {
                    CloseListener(address);
                    // Raised only when a listener was registered for the address, so repeated
                    // calls do not raise it again.
                    EventManager.PTTHardButtonEvent?.Invoke(false, PTTModeType.oneButton);
                }

            });
        }

        /// <summary>
        /// Abort and Interrupt are tried only on a thread that is still alive; the dictionary entry
        /// is removed in either case.
        /// </summary>
        protected void CloseListener(string address)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (Listeners.ContainsKey(address))
                {
                    var thread = Listeners[address];
                    if (thread != null && thread.IsAlive)
                    {
                        thread?.Abort();
                        thread?.Interrupt();
                    }
                    Listeners.Remove(address);
                }
            });
        }

        /// <summary>
        /// Close and Dispose are each wrapped on their own, apart from the removal of the entry
        /// that follows.
        /// </summary>
        protected void CloseSocket(string address)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (Sockets.ContainsKey(address))
                {
                    var socket = Sockets[address];
                    TryCatchMethod.ActionTryCatch(() =>
                    {
                        socket?.Close();
                    });
                    TryCatchMethod.ActionTryCatch(() =>
                    {
                        socket?.Dispose();
                    });
                    Sockets.Remove(address);
                }
            });
        }
        //--------------------------------------------
        protected BluetoothManager _bluetoothManager
        {
            // Looked up from the context on every access instead of being cached.
            get
            {
                if (_context != null)
                    return (BluetoothManager)this._context.GetSystemService(Context.BluetoothService);
                else
                    return null;
            }
        }
        protected BluetoothAdapter _bluetoothAdapter
        {
            get
            {
                // Reads _bluetoothManager twice, so the service lookup runs twice for each access.
                if (_bluetoothManager != null)
                {
                    return _bluetoothManager.Adapter;
                }
                else
                {
                    return null;
                }
            }
        }
        //BluetoothProfile.A2dp == 2
        //BluetoothProfile.Headset == 1
        public bool BleConnectedState(ref ProfileType type)
        {
            // Checks Headset first and A2dp only when Headset is not connected. type is written
            // only when a profile is connected, so otherwise the caller's value stays; any
            // exception leaves both flags false.
            var isConnected1 = false;
            var isConnected2 = false;
#pragma warning disable CS0618 //For old device
            try
            {
                isConnected1 = BluetoothAdapter.DefaultAdapter.GetProfileConnectionState(ProfileType.Headset) ==
                               ProfileState.Connected;
                if (isConnected1)
                {
                    type = ProfileType.Headset;
                }
                if (!isConnected1)
                {
                    isConnected2 = BluetoothAdapter.DefaultAdapter.GetProfileConnectionState(ProfileType.A2dp) ==
                                   ProfileState.Connected;
                    if (isConnected2)
                    {
                        type = ProfileType.A2dp;
                    }
                }
                
            }
            catch
            {
            }
#pragma warning restore CS0618
            // Example: Headset disconnected and A2dp connected gives isConnected2 true, type set
            // to A2dp, and a result of true.
            var isConnected = isConnected1 || isConnected2;
            System.Console.WriteLine("ConnectedState = " + isConnected1);
            return isConnected;
        }

        /// <summary>
        /// This reads until the socket is missing, is no longer connected, or a read throws.
        /// It then disconnects the address, so a dropped link clears its own entries.
        /// </summary>
        protected async void Listener(BluetoothDevice device)
        {
            // The socket is read from Sockets only once; if the address has none, the loop breaks
            // at once and Disconnect runs.
            BluetoothSocket socketTemp = null;
            if (Sockets.ContainsKey(device.Address))
            {
                socketTemp = Sockets[device.Address];
            }
            while (true)
            {
                try
                {
                    if (socketTemp == null || !socketTemp.IsConnected)
                    {
                        break;
                    }
                    System.Console.WriteLine("Listener");
                    // When the stream cannot be read, the loop retries right away without waiting.
                    if (!socketTemp.InputStream.CanRead)
                    {
                        continue;
                    }
                    // Each pass uses a new 1024-byte buffer, and only the first result bytes are
                    // decoded; for example, a read of 3 bytes decodes bytes[0] to bytes[2].
                    var bytes = new byte[1024];
                    var result = await socketTemp.InputStream.ReadAsync(bytes);

                    if (bytes != null && result > 0)
                    {
                        var stringBytes = System.Text.Encoding.ASCII.GetString(bytes, 0, result);
                        stringBytes = ParseInfo.ClearSymbols(stringBytes);
                        ResultAll(stringBytes);
                    }
                }
                catch (System.Exception e)
                {
                    // A read that fails, including one on a socket that CloseSocket has closed,
                    // ends the loop here.
                    break;
                }

            }
            Disconnect(device.Address);
        }

        /// <summary>
        /// When the service is missing, GetService returns null and the chained call throws; the
        /// catch turns that into null.
        /// </summary>
        public BluetoothGattCharacteristic GetGattChar(BluetoothGatt mGatt, UUID serviceuuid, UUID charectersticuuid)
        {
            try
            {
                return mGatt.GetService(serviceuuid).GetCharacteristic(charectersticuuid);
            }
            catch
            {
                return null;
            }
        }

        protected bool writeRXCharacteristic(byte[] value)
        {
            return true;
        }

        /// <summary>
        /// On disconnect the GATT object is disconnected and closed; on connect, tmp is written.
        /// Other states do nothing, and exceptions are ignored.
        /// </summary>
        public override void OnConnectionStateChange(BluetoothGatt gatt, [GeneratedEnum] GattStatus status, [GeneratedEnum] ProfileState newState)
        {
            try
            {
                if (newState == ProfileState.Disconnected)
                {
                    gatt.Disconnect();
                    gatt.Close();
                    return;
                }
                if (newState == ProfileState.Connected)
                {
                    writeRXCharacteristic(tmp);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// These four overrides only pass the call on to the base implementation.
        /// </summary>
        public override void OnServicesDiscovered(BluetoothGatt gatt, [GeneratedEnum] GattStatus status)
        {
            base.OnServicesDiscovered(gatt, status);
        }

        public override void OnCharacteristicRead(BluetoothGatt gatt, BluetoothGattCharacteristic characteristic, [GeneratedEnum] GattStatus status)
        {
            base.OnCharacteristicRead(gatt, characteristic, status);
        }

        public override void OnCharacteristicWrite(BluetoothGatt gatt, BluetoothGattCharacteristic characteristic, [GeneratedEnum] GattStatus status)
        {
            base.OnCharacteristicWrite(gatt, characteristic, status);
        }

        public override void OnCharacteristicChanged(BluetoothGatt gatt, BluetoothGattCharacteristic characteristic)
        {
            base.OnCharacteristicChanged(gatt, characteristic);
        }

        /// <summary>
        /// Loops without end: each pass opens a new server socket under UUID_Default, accepts one
        /// client, closes the server socket, reads up to 1024 bytes once, then closes the client.
        /// </summary>
        protected async void ListenerMoto(BluetoothDevice device)
        {
            while (true)
            {
                var socketLib = listenUsingUuid("Gaia SPP", UUID_Default);
                var bluetoothSocket = await socketLib.AcceptAsync();
                socketLib.Close();
                var buffer = new byte[1024];
                var bytes = await bluetoothSocket.InputStream.ReadAsync(buffer);
                if (buffer != null && bytes > 0)
                {
                    var stringBytes = System.Text.Encoding.ASCII.GetString(buffer, 0, bytes);
                    stringBytes = ParseInfo.ClearSymbols(stringBytes);
                }
                bluetoothSocket.Close();
            }
        }

        /// <summary>
        /// Same socket creation as in ClientConnect, but it uses SPP_UUID and does not connect.
        /// </summary>
        private BluetoothSocket CreateSocket(BluetoothDevice mBTDevice)
        {
            var mBTSocket = mBTDevice.CreateInsecureRfcommSocketToServiceRecord(SPP_UUID);
            return mBTSocket;
        }

        private BluetoothServerSocket listenUsingUuid(string name , UUID uuid )
        {
            return _bluetoothAdapter.ListenUsingInsecureRfcommWithServiceRecord(name, uuid);
        }
        
        /// <summary>
        /// Each of these name lists is built afresh on every access, so changing a returned list
        /// has no lasting effect.
        /// </summary>
        protected List<string> DeviceMotoName
        {
            get
            {
                var result = new List<string>();
                result.Add("WM500");
                return result;
            }
        }
  
        protected static List<string> DevicePTTZ
        {
            get
            {
                var result = new List<string>();
                result.Add("PTTZ");
                return result;
            }
        }

        protected static List<string> DeviceComusystems
        {
            get
            {
                var result = new List<string>();
                result.Add("PTT868");
                result.Add("COMUSYSTEMS");
                return result;
            }
        }
        
        protected static List<string> DeviceAinaName
        {
            get
            {
                var result = new List<string>();
                result.Add("APTT");
                result.Add("ASB");
                return result;
            }
        }
        protected static List<string> DeviceInricoName
        {
            get
            {
                var result = new List<string>();
                result.Add("B01");
                result.Add("BM001");
                result.Add("B02");
                result.Add("BM002");
                return result;
            }
        }

        /// <summary>
        /// The first match wins, checked in this order: DevicePTTZ, DeviceAinaName,
        /// DeviceComusystems and DeviceInricoName. The first three match any substring while
        /// ignoring case; the last one needs the whole name to be equal while ignoring case.
        /// </summary>
        public static BLEDeviceName GetDevice(string name)
        {
            var result = BLEDeviceName.Other;
            // Null, empty, or a name containing the marker in any letter case, yields none before
            // any list is checked.
            if (string.IsNullOrEmpty(name) || name.ToLower().Contains("v.alrt"))
            {
                return BLEDeviceName.none;
            }
            foreach (var type in DevicePTTZ)
            {
                if (name.IndexOf(type, StringComparison.OrdinalIgnoreCase) >= 0)
                {
                    return BLEDeviceName.pttz;
                }
            }
            foreach (var type in DeviceAinaName)
            {
                if (name.IndexOf(type, StringComparison.OrdinalIgnoreCase) >= 0)
                {
                    return BLEDeviceName.aina;
                }
            }
            foreach (var type in DeviceComusystems)
            {
                if (name.IndexOf(type, StringComparison.OrdinalIgnoreCase) >= 0)
                {
                    return BLEDeviceName.comusystems;
                }
            }
            foreach (var type in DeviceInricoName)
            {
                // A name that contains a DeviceInricoName entry plus extra characters does not
                // match here and falls through to Other.
                if (name.Equals(type, StringComparison.OrdinalIgnoreCase))
                {
                    return BLEDeviceName.inrico;
                }
            }
            return result;
        }

        private string _lastKey = string.Empty;
        /// <summary>
        /// Drops a result equal to the last one raised if it comes less than 2000 ms later,
        /// measured with AppData.DataTimeNow; a different string always passes. Example: "A" at 0
        /// ms is raised and "A" at 1500 ms is dropped. "B" at 1600 ms is raised. "A" at 2100 ms is
        /// raised again, since the last key is now "B".
        /// </summary>
        protected void ResultAll(string result)
        {
            
            if (_lastKey.Equals(result))
            {
                var timeSpan = AppData.DataTimeNow - _lastTime;
                if (timeSpan.TotalMilliseconds < 2000)
                {
                    // Returning before the updates below keeps the timer measured from the last
                    // raised event, not from the dropped repeat.
                    return;
                }
            }
            _lastKey = result;
            _lastTime = AppData.DataTimeNow;
            EventManager.SPPButtonClick?.Invoke(result);
        }
    }
}
