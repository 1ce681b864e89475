/*
 * Serialises Bluetooth GATT reads and writes so that only one is outstanding at a time, across
 * every connection in the process. Callers wrap a request in a ReadWriteCharacteristic and pass it
 * to addProcess. executeProcess takes the head of a shared static list, sets Wait, issues the
 * matching BluetoothGatt call and removes the entry at once. After an accepted call nothing more
 * runs until the GATT callback calls update(), which clears Wait and starts the next entry; a
 * rejected or throwing call skips ahead immediately. Within this class, list and Wait changes
 * happen under processLock.
 */
using System;
using System.Collections.Generic;
using Android.Bluetooth;
using Android.Util;

namespace AndroidBase
{
    public class ProcessQueueExecutor
    {
        private static string TAG = "ProcessQueueExecutor";
        public static int REQUEST_TYPE_READ_CHAR = 1;
        public static int REQUEST_TYPE_WRITE_CHAR = 2;
        public static int REQUEST_TYPE_WRITE_DESCRIPTOR = 3;
        /// <summary>
        /// Set while an operation is in progress; update() clears it, so each GATT callback
        /// must call update() or the queue stalls.
        /// </summary>
        public static bool Wait;
        public static int EXECUTE_DELAY = 1000;
        private static List<ReadWriteCharacteristic> processList = new List<ReadWriteCharacteristic>();
        /// <summary>
        /// A C# lock is re-entrant on the same thread, so addProcess and update can call
        /// executeProcess, which in turn calls removeProcess, without deadlocking.
        /// </summary>
        private static readonly object processLock = new object();

        public static void addProcess(ReadWriteCharacteristic readWriteCharacteristic)
        {
            lock (processLock)
            {
                processList.Add(readWriteCharacteristic);
                executeProcess();
            }
        }

        /// <summary>
        /// Removes by reference, since ReadWriteCharacteristic does not override Equals; an entry
        /// that is not present is ignored.
        /// </summary>
        public static void removeProcess(ReadWriteCharacteristic readWriteCharacteristic)
        {
            lock (processLock)
            {
                processList.Remove(readWriteCharacteristic);
            }
        }

        public static void update()
        {
            lock (processLock)
            {
                Wait = false;
                executeProcess();
            }
        }

        public static void executeProcess()
        {
            lock (processLock)
            {
            if (Wait)
            {
                return;
            }

            if (processList != null && processList.Count > 0)
            {
                // Set before the call so that a re-entrant executeProcess returns early instead of
                // issuing a second request.
                Wait = true;

                ReadWriteCharacteristic readWriteCharacteristic = processList[0];
                int requestType = readWriteCharacteristic.getRequestType();
                BluetoothGatt bluetoothGatt = readWriteCharacteristic.getBluetoothGatt();
                object @object = readWriteCharacteristic.getObject();
                bool failed = false;
                // An unrecognised request type matches no branch: the entry is dropped with failed
                // still false, so Wait stays set until update() is called.
                if (requestType == REQUEST_TYPE_READ_CHAR)
                {
                    BluetoothGattCharacteristic bluetoothGattCharacteristic =
                        (BluetoothGattCharacteristic) @object;
                    // A thrown call is logged; a call that throws or returns false clears Wait so
                    // the next request runs.
                    try
                    {
                        failed = !bluetoothGatt.ReadCharacteristic(bluetoothGattCharacteristic);
                    }
                    catch (Exception e)
                    {
                        failed = true;
                        Console.WriteLine("bluetooth exception:" + e.Message);
                    }

                }
                else if (requestType == REQUEST_TYPE_WRITE_CHAR)
                {
                    BluetoothGattCharacteristic bluetoothGattCharacteristic =
                        (BluetoothGattCharacteristic) @object;
                    try
                    {
                        failed = !bluetoothGatt.WriteCharacteristic(bluetoothGattCharacteristic);
                    }
                    catch (Exception e)
                    {
                        failed = true;
                        Console.WriteLine("bluetooth exception:" + e.Message);
                    }

                }
                else if (requestType == REQUEST_TYPE_WRITE_DESCRIPTOR)
                {
                    BluetoothGattDescriptor bluetoothGattDescriptor =
                        (BluetoothGattDescriptor) @object;
                    try
                    {
                        failed = !bluetoothGatt.WriteDescriptor(bluetoothGattDescriptor);
                    }
                    catch (Exception e)
                    {
                        failed = true;
                        Console.WriteLine("bluetooth exception:" + e.Message);
                    }
                }
                // The entry leaves the queue as soon as it is issued, so a failed request is not
                // retried.
                removeProcess(readWriteCharacteristic);
                // With no callback coming, the next entry is tried recursively. For a queue where
                // A and B fail and C is accepted, A and B are dropped and C leaves Wait true.
                if (failed)
                {
                    Wait = false;
                    executeProcess();
                }
            }
            }
        }

    }
}
