/*
 * Manages one Bluetooth LE GATT connection and turns reads, writes and notification changes into
 * requests for ProcessQueueExecutor. Connect stores the Context from which the manager and adapter
 * are derived, closes any earlier GATT and opens a new one with a fresh BGattCallback. Each
 * operation first asks the manager whether the device's GATT profile is Connected. The public
 * methods that take no GATT argument (ReadBattery, CancelAlert) act on the stored MBluetoothGatt.
 */
using System;
using Android.Bluetooth;
using Android.Content;
using Android.OS;
using Environment = System.Environment;
using Java.Util;


namespace AndroidBase
{
    public class BluetoothLeService
    {
        private Context _context;
        /// <summary>
        /// Bound to the main looper, so the delayed runnable posted by CancelAlert runs on the main
        /// thread.
        /// </summary>
        private Android.OS.Handler _mHandler = new Android.OS.Handler(Looper.MainLooper);
        /// <summary>
        /// Holds the last scheduled cancel write so that a later CancelAlert can remove it before
        /// scheduling a new one.
        /// </summary>
        private Action _myRunnable;

        // Bluetooth private values
        private BluetoothManager _bluetoothManager => _context?.GetSystemService("bluetooth") as BluetoothManager;

        /// <summary>
        /// Both the manager and the adapter are looked up again on every access and stay null until
        /// Connect has set _context.
        /// </summary>
        private BluetoothAdapter _bluetoothAdapter => _bluetoothManager?.Adapter;

        /// <summary>
        /// The single current connection; Connect replaces it and Disconnect sets it back to null.
        /// </summary>
        private BluetoothGatt MBluetoothGatt;
        private BGattCallback _callback;

        public void ReadCharacteristic(BluetoothGatt mGatt, BluetoothGattCharacteristic characteristic)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                // Requests stop here unless the device is Connected, the adapter exists, a GATT is
                // held and the characteristic allows reads.
                if (!CheckConnectionState(mGatt))
                    return;
                if (_bluetoothAdapter == null || MBluetoothGatt == null)
                    return;
                if ((characteristic.Properties & GattProperty.Read) == 0)
                    return;
                ProcessQueueExecutor.addProcess(new ReadWriteCharacteristic(
                    ProcessQueueExecutor.REQUEST_TYPE_READ_CHAR, mGatt, characteristic));
            });
        }

        //Alert Cancel function block 
        public void CancelAlert()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (_myRunnable != null) _mHandler?.RemoveCallbacks(_myRunnable);
                // Each call restarts the 500 ms timer. The RECEIVED_ACK write is queued right away
                // and CANCEL_ACK follows about half a second later.
                _myRunnable = () =>
                {
                    EnableForDetect(MBluetoothGatt, GetGattChar(MBluetoothGatt, Constants.VALRT_SERVICE, Constants.ACK_DETECT), Constants.CANCEL_ACK);
                };
                _mHandler.PostDelayed(_myRunnable, 500);
                EnableForDetect(MBluetoothGatt, GetGattChar(MBluetoothGatt, Constants.VALRT_SERVICE, Constants.ACK_DETECT), Constants.RECEIVED_ACK);
            });
        }

        public void ReadBattery()
        {
            ReadCharacteristic(MBluetoothGatt, GetGattChar(MBluetoothGatt, Constants.SERVICE_BATTERY, Constants.CHAR_BATTERY_LEVEL));
        }

        /// <summary>
        /// AppVerification and EnableForDetect both route through here, so they get the same
        /// connection and property checks.
        /// </summary>
        public void WriteCharacteristic(BluetoothGatt mGatt, BluetoothGattCharacteristic characteristic, byte[] b)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (!CheckConnectionState(mGatt))
                    return;
                // Accepts a characteristic that supports either acknowledged or unacknowledged
                // writes.
                if ((characteristic.Properties & (GattProperty.Write | GattProperty.WriteNoResponse)) == 0)
                    return;
                // The value is stored on the characteristic before queuing, so the queued request
                // carries it.
                characteristic.SetValue(b);
                ProcessQueueExecutor.addProcess(new ReadWriteCharacteristic(
                    ProcessQueueExecutor.REQUEST_TYPE_WRITE_CHAR, mGatt, characteristic));
            });
        }

        public void SetCharacteristicNotification(BluetoothGatt mGatt, BluetoothGattCharacteristic characteristic,
            UUID descriptor, bool enabled)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (!CheckConnectionState(mGatt))
                    return;
                // Local notification delivery is switched first. If the descriptor is then
                // missing, the method returns with that local setting already changed.
                if (!mGatt.SetCharacteristicNotification(characteristic, enabled))
                    return;
                BluetoothGattDescriptor bluetoothGattDescriptor = characteristic.GetDescriptor(descriptor);
                if (bluetoothGattDescriptor == null)
                    return;
                bluetoothGattDescriptor.SetValue(enabled
                    ? Constants.ENABLE_NOTIFICATION_VALUE
                    : Constants.DISABLE_NOTIFICATION_VALUE);
                ProcessQueueExecutor.addProcess(new ReadWriteCharacteristic(
                    ProcessQueueExecutor.REQUEST_TYPE_WRITE_DESCRIPTOR, mGatt, bluetoothGattDescriptor));
            });
        }

        public bool Connect(string address, Context context)
        {
            try
            {
                // Set before the adapter check because _bluetoothAdapter is derived from _context.
                _context = context;
                if (_bluetoothAdapter == null || address == null)
                    return false;
                _callback = new BGattCallback(this);
                // Closes the previous GATT, if any, before a new one is opened below. A connection
                // state not matched by the switch falls through to return false.
                Disconnect();
                BluetoothDevice remoteDevice = _bluetoothAdapter.GetRemoteDevice(address);
                if (remoteDevice == null)
                    return false;
                // The Disconnected and Connected states open a GATT and return true. Connecting reports
                // code 1 and Disconnecting reports code 3, both returning false. Connected's battery
                // read finds no service before discovery; OnServicesDiscovered reads it then.
                switch (_bluetoothManager.GetConnectionState(remoteDevice, ProfileType.Gatt))
                {
                    case ProfileState.Disconnected:
                        MBluetoothGatt = remoteDevice.ConnectGatt(_context, false, _callback);
                        return true;
                    case ProfileState.Connecting:
                        EventManager.OnReceiveServiceEvent?.Invoke(address, 1);
                        return false;
                    case ProfileState.Disconnecting:
                        EventManager.OnReceiveServiceEvent?.Invoke(address, 3);
                        return false;
                    case ProfileState.Connected:
                        MBluetoothGatt = remoteDevice.ConnectGatt(_context, false, _callback);
                        ReadBattery();
                        return true;
                }
            }
            catch (Exception)
            {
            }

            return false;
        }

        public void Disconnect()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (MBluetoothGatt == null)
                    return;
                // Publishes a battery level of 0 for the device before the connection is torn
                // down.
                string address = MBluetoothGatt.Device.Address;
                EventManager.OnReceiveDataBattery?.Invoke(0, address);
                // Disconnect and Close have their own wrapper, and the field is cleared after it
                // in the outer block.
                TryCatchMethod.ActionTryCatch(() =>
                {
                    MBluetoothGatt.Disconnect();
                    MBluetoothGatt.Close();
                });
                MBluetoothGatt = null;
            });
        }

        /// <summary>
        /// Checks the manager's GATT state for the device address, not the state of the given GATT
        /// object. A null gatt throws inside the try and yields false.
        /// </summary>
        public bool CheckConnectionState(BluetoothGatt gatt)
        {
            try
            {
                if (_bluetoothAdapter == null) return false;
                var address = gatt.Device.Address;
                var remoteDevice = _bluetoothAdapter.GetRemoteDevice(address);
                if (_bluetoothManager.GetConnectionState(remoteDevice, ProfileType.Gatt) ==
                    ProfileState.Connected)
                    return true;
            }
            catch { }
            return false;
        }

        public void AppVerification(BluetoothGatt mGatt, BluetoothGattCharacteristic ch, byte[] value)
        {
            WriteCharacteristic(mGatt, ch, value);
        }

        public void EnableForDetect(BluetoothGatt mGatt, BluetoothGattCharacteristic ch, byte[] value)
        {
            WriteCharacteristic(mGatt, ch, value);
        }

        public BluetoothGattCharacteristic GetGattChar(BluetoothGatt mGatt, UUID serviceuuid, UUID charectersticuuid)
        {
            try
            {
                // GetService returns null for an absent service, and the following call then
                // throws. The catch turns that into null, which the later property checks receive.
                return mGatt.GetService(serviceuuid).GetCharacteristic(charectersticuuid);
            }
            catch
            {
                return null;
            }
        }
    }
}
