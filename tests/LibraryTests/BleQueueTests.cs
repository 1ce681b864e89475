using System.Threading.Tasks;
using Android.Bluetooth;
using Android.Bluetooth.LE;
using AndroidBase;
using Xunit;

namespace LibraryTests
{
    /// <summary>The BLE accessory's GATT queue: one request at a time, the next once the last is done.</summary>
    public class BleQueueTests
    {
        class Scan : Android.Bluetooth.LE.ScanCallback
        {
            public readonly TaskCompletionSource<BluetoothDevice> Found = new TaskCompletionSource<BluetoothDevice>();
            public override void OnScanResult(ScanCallbackType callbackType, ScanResult result) => Found.TrySetResult(result.Device);
        }

        class Reads : BluetoothGattCallback
        {
            public readonly TaskCompletionSource<bool> Read = new TaskCompletionSource<bool>();
            public override void OnCharacteristicRead(BluetoothGatt gatt, BluetoothGattCharacteristic characteristic, GattStatus status) => Read.TrySetResult(true);
        }

        [Fact]
        public async Task ARequestTheLinkRefusesDoesNotStallTheNextOne()
        {
            BluetoothAdapter.DefaultAdapter.IsEnabled = true;
            AndroidHost.Ble.InRange("Queue Accessory");
            var scan = new Scan();
            BluetoothAdapter.DefaultAdapter.BluetoothLeScanner.StartScan(scan);
            Assert.Same(scan.Found.Task, await Task.WhenAny(scan.Found.Task, Task.Delay(2000)));
            var reads = new Reads();
            var connected = (await scan.Found.Task).ConnectGatt(null, false, reads);
            var gone = new BluetoothDevice("00:11:22:33:44:55", "Gone", BluetoothDeviceType.Le).ConnectGatt(null, false, new Reads());
            var level = new BluetoothGattCharacteristic(Java.Util.UUID.FromString("00002A19-0000-1000-8000-00805F9B34FB"), GattProperty.Read, GattPermission.Read);

            // The read on a link that is not there is refused at once (no callback comes); the next request still goes out.
            ProcessQueueExecutor.addProcess(new ReadWriteCharacteristic(ProcessQueueExecutor.REQUEST_TYPE_READ_CHAR, gone, level));
            ProcessQueueExecutor.addProcess(new ReadWriteCharacteristic(ProcessQueueExecutor.REQUEST_TYPE_READ_CHAR, connected, level));

            Assert.Same(reads.Read.Task, await Task.WhenAny(reads.Read.Task, Task.Delay(2000)));
        }
    }
}
