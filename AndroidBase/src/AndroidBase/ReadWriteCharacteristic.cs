/*
 * Immutable holder for one queued GATT request: a request type from ProcessQueueExecutor's
 * constants, the connection to run it on, and the target. ProcessQueueExecutor casts the target to
 * a characteristic for types 1 and 2 and to a descriptor for type 3.
 */
using Android.Bluetooth;
using Android.Runtime;
using Java.Lang;
using Exception = System.Exception;

namespace AndroidBase
{
    public class ReadWriteCharacteristic
    {
        private int requestType;
        private BluetoothGatt bluetoothGatt;
        private object _object;

        public ReadWriteCharacteristic(int requestType, BluetoothGatt bluetoothGatt, object _object)
        {
            this.requestType = requestType;
            this.bluetoothGatt = bluetoothGatt;
            this._object = _object;

        }
        public int getRequestType()
        {
            return requestType;
        }
        public BluetoothGatt getBluetoothGatt()
        {
            return bluetoothGatt;
        }

        public object getObject()
        {
            return _object;
        }
    }
}
