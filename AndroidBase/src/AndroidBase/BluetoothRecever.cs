/*
 * Listens for Bluetooth ACL, headset-profile, adapter-state and wired-headset-plug broadcasts and
 * turns them into static callbacks and shared static collections. OnReceive takes the device from
 * each intent. It then updates BoundedDevices through AddDeviceConnected and AudioDevices through
 * ChangedAudio, which asks HasBleHeadset whether to raise EventManager.AudioDeviceConnected.
 * ReadAudio seeds AudioDevices from the system AudioManager, and SetWiredHeadset caches the
 * wired-headset probe in _hasWiredHeadset. All state is static, so every receiver instance reads
 * and writes the same dictionary, list and flags.
 */
using System;
using System.Collections.Generic;
using Android.Bluetooth;
using Android.Content;
using Android.Media;
using MelriLix;
using State = Android.Bluetooth.State;

namespace AndroidBase
{
    public class BluetoothRecever : BroadcastReceiver
    {

        public static Action<bool, BluetoothDevice> DeviceConnected;
        public static Action<bool> BluetoothConnected;
        /// <summary>
        /// Keyed by device address. The value is true when the entry came from an ACL broadcast and
        /// false when it came from a profile or adapter state change; the Disconnected branch of
        /// OnReceive acts only on false entries.
        /// </summary>
        public static Dictionary<string, bool> BoundedDevices = new Dictionary<string, bool>();
        /// <summary>
        /// Addresses of Bluetooth audio endpoints; AddDevice and RemoveDevice keep it free of
        /// duplicates.
        /// </summary>
        public static List<string> AudioDevices = new List<string>();
        public static Action AudioNewState;
        public static bool _connectedState = false;
        /// <summary>
        /// Reads true only when the last ACL event was a connect and the adapter is enabled or
        /// unreadable; after an ACL connect with Bluetooth since switched off, it reads false.
        /// </summary>
        public static bool ConnectedState
        {
            get => _connectedState && BleAdapterState;
            set => _connectedState = value;
        }

        /// <summary>
        /// Если не получилось проверить , возвращаем true
        /// </summary>
        public static bool BleAdapterState
        {
            get
            {
                try
                {
                    // DefaultAdapter is null on hardware without Bluetooth, and the resulting
                    // exception falls into the empty catch, so such devices also report true.
                    return BluetoothAdapter.DefaultAdapter.IsEnabled;
                }
                catch
                { }

                return true;
            }
        }

        /// <summary>
        /// Null devices are ignored before any callback fires. Connects, and any event for a
        /// Classic device, add the address with the acl flag if it is absent; disconnects of
        /// non-Classic devices remove it. An existing entry's flag is never overwritten.
        /// </summary>
        private void AddDeviceConnected(bool state, BluetoothDevice device, bool acl)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (device == null)
                {
                    return;
                }
                // Subscribers run before BoundedDevices changes, so they still see the previous
                // contents.
                DeviceConnected?.Invoke(state, device);
                if (state || device.Type == BluetoothDeviceType.Classic)
                {
                    if (!BoundedDevices.ContainsKey(device.Address))
                    {
                        BoundedDevices.Add(device.Address, acl);
                    }
                }
                else
                {
                    if (BoundedDevices.ContainsKey(device.Address))
                    {
                        BoundedDevices.Remove(device.Address);
                    }
                }
            });
        }

        public static AudioManager SystemAudioService => (AudioManager)Android.App.Application.Context.GetSystemService(Android.Content.Context.AudioService);
        /// <summary>
        /// True when the adapter exists and reports the Headset profile connected for any device;
        /// ChangedAudio checks it on disconnect.
        /// </summary>
        bool HeadsetConnect => _bluetoothAdapter != null && _bluetoothAdapter.GetProfileConnectionState(ProfileType.Headset) == ProfileState.Connected;

        /// <summary>
        /// AudioNewState always fires first. An empty address with connect stops there. An empty
        /// address with disconnect clears AudioDevices and reports disconnection, but only when the
        /// list was non-empty. Otherwise HasBleHeadset is consulted and, if it returns true,
        /// AudioDeviceConnected is raised, except that a disconnect is held back while the Headset
        /// profile still shows a connection.
        /// </summary>
        public void ChangedAudio(string address, bool connect)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                AudioNewState?.Invoke();

                if (string.IsNullOrEmpty(address) && connect)
                {
                    return;
                }

                else if (string.IsNullOrEmpty(address) && !connect && AudioDevices.Count > 0)
                {
                    AudioDevices.Clear();
                    EventManager.AudioDeviceConnected?.Invoke(connect);
                    return;
                }
                else if (HasBleHeadset(address, connect))
                {
                    if (!connect)
                    {
                        if (HeadsetConnect)
                        {
                            return;
                        }
                    }
                    EventManager.AudioDeviceConnected?.Invoke(connect);
                }
            });
        }

        /// <summary>
        /// Adds the address of every A2DP or SCO device, input or output, to AudioDevices without
        /// clearing it first, so earlier entries stay; each device runs in its own ActionTryCatch
        /// call.
        /// </summary>
        public void ReadAudio()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                var devices = SystemAudioService.GetDevices(GetDevicesTargets.Outputs | GetDevicesTargets.Inputs);
                foreach (var device in devices)
                {
                    TryCatchMethod.ActionTryCatch(() =>
                    {

                        if (device.Type == Android.Media.AudioDeviceType.BluetoothA2dp)
                        {
                            AddDevice(device.Address);
                        }
                        else if (device.Type == Android.Media.AudioDeviceType.BluetoothSco)
                        {
                            AddDevice(device.Address);
                        }

                    });

                }
            });
        }
        /// <summary>
        /// Returns true only when the address was newly added; HasBleHeadset passes this back to
        /// ChangedAudio as its notify signal.
        /// </summary>
        private bool AddDevice(string address)
        {
            if (!AudioDevices.Contains(address))
            {
                AudioDevices.Add(address);
                return true;
            }
            return false;
        }
        /// <summary>
        /// Returns true only when the address was present and got removed.
        /// </summary>
        private bool RemoveDevice(string address)
        {
            if (AudioDevices.Contains(address))
            {
                AudioDevices.Remove(address);
                return true;
            }
            return false;
        }
        /// <summary>
        /// Looked up from the system BluetoothManager on every access; null when the service is
        /// unavailable.
        /// </summary>
        BluetoothAdapter _bluetoothAdapter
        {
            get
            {
                var manager = (global::Android.Bluetooth.BluetoothManager)(Android.App.Application.Context).GetSystemService(Android.Content.Context.BluetoothService);
                if (manager != null)
                {
                    return ((BluetoothManager)manager)?.Adapter;
                }
                return null;
            }
        }

        /// <summary>
        /// For connect below API 23, returns the global A2DP flag without touching AudioDevices.
        /// From 23 on, it returns true only if an audio device with this exact address exists and
        /// was not yet listed. For disconnect, it returns true only if the address was listed. Any
        /// exception yields false.
        /// </summary>
        public bool HasBleHeadset(string address, bool connect)
        {
            try
            {
                if (connect)
                {
                    // before 23 11
                    if (((int)global::Android.OS.Build.VERSION.SdkInt) < 23)
                    {
                        return SystemAudioService.BluetoothA2dpOn;
                    }
                    else
                    {
                        // Only the first device whose address matches decides the result; with no
                        // match the method falls through to false.
                        AudioDeviceInfo[] enumeratedDevices = SystemAudioService.GetDevices(GetDevicesTargets.Outputs | GetDevicesTargets.Inputs);
                        foreach (AudioDeviceInfo device in enumeratedDevices)
                        {
                            if (address == device.Address)
                            {
                                return AddDevice(address);
                            }
                        }
                    }
                }
                else
                {
                    return RemoveDevice(address);
                }
            }
            catch
            {
            }
            return false;
        }

        /// <summary>
        /// Holds whatever the last SetWiredHeadset call stored and is not refreshed when read.
        /// </summary>
        public static bool HasWiredHeadset => _hasWiredHeadset;

        public void SetWiredHeadset()
        {
            _hasWiredHeadset = WiredHeadset;
        }
        public bool USBHeadset => AppData.USBHeadset;

        /// <summary>
        /// From API 23 on, logs every device type, then returns true for a wired headset, wired
        /// headphones, USB headset or any USB device. Exceptions give false.
        /// </summary>
        bool WiredHeadset
        {
            get
            {
                try
                {
                    // before 23 11
                    if (((int)global::Android.OS.Build.VERSION.SdkInt) < 23)
                    {
                        return SystemAudioService.WiredHeadsetOn;
                    }
                    else
                    {
                        AudioDeviceInfo[] infos = SystemAudioService.GetDevices(GetDevicesTargets.Outputs | GetDevicesTargets.Inputs);

                        foreach (AudioDeviceInfo device in infos)
                        {
                            EventManager.AddLog($"AudioDeviceInfo device.Type={device.Type}", LogsState.Debug);
                        }


                        foreach (AudioDeviceInfo device in infos)
                        {
                            if (device.Type == Android.Media.AudioDeviceType.WiredHeadset ||
                                    device.Type == Android.Media.AudioDeviceType.UsbHeadset ||
                                    device.Type == Android.Media.AudioDeviceType.WiredHeadphones ||
                                    device.Type == Android.Media.AudioDeviceType.UsbDevice)
                            {
                                return true;
                            }
                        }
                    }
                }
                catch
                { }

                return false;
            }
        }
        public static bool _hasWiredHeadset = false;

        /// <summary>
        /// Intents without an action are ignored. The device extra is read in its own wrapper, so a
        /// failed cast leaves device null.
        /// </summary>
        public override void OnReceive(Context context, Intent intent)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                var action = intent.Action;
                var address = string.Empty;
                if (!string.IsNullOrEmpty(action))
                {
                    EventManager.AddLog?.Invoke($"{nameof(BluetoothRecever)} OnReceive action={action}", LogsState.Debug);
                    var device = default(BluetoothDevice);

                    TryCatchMethod.ActionTryCatch(() =>
                    {
                        device = (BluetoothDevice)intent.GetParcelableExtra(BluetoothDevice.ExtraDevice);
                        if (device != null)
                        {
                            address = device.Address;
                        }
                    });

                    switch (action)
                    {
                        case BluetoothDevice.ActionAclDisconnected:
                            // The removal carries the acl flag set; ConnectedState is cleared only
                            // after both updates.
                            AddDeviceConnected(false, device, true);
                            ChangedAudio(device.Address, false);
                            ConnectedState = false;
                            break;
                        case BluetoothDevice.ActionAclConnected:
                            // ACL connects store the flag as true, so later profile Disconnected
                            // events leave these entries alone.
                            AddDeviceConnected(true, device, true);
                            ChangedAudio(device.Address, true);
                            ConnectedState = true;
                            break;
                        case BluetoothHeadset.ActionConnectionStateChanged:
                        case BluetoothAdapter.ActionStateChanged:
                            // The headset action reads the profile state extra, the adapter action the adapter state extra.
                            var stateKey = action == BluetoothHeadset.ActionConnectionStateChanged ? BluetoothProfile.ExtraState : BluetoothAdapter.ExtraState;
                            // Profile states are 0 to 3 and adapter states 10 to 13. The headset
                            // action therefore reaches Disconnected (0), the adapter action
                            // reaches Off (10) or On (12), and the remaining values such as
                            // Connected (2) match no case. A missing extra gives 0, which is
                            // Disconnected.
                            var state = (State)intent.GetIntExtra(stateKey, 0);
                            switch (state)
                            {
                                case State.Disconnected:
                                    // Only entries recorded from non-ACL events (flag false)
                                    // trigger the teardown: the Bluetooth-off callback, removal
                                    // unless the device is Classic, and an audio reset with a null
                                    // address.
                                    if (BoundedDevices.ContainsKey(device.Address))
                                    {
                                        if (!BoundedDevices[device.Address])
                                        {
                                            BluetoothConnected?.Invoke(false);
                                            AddDeviceConnected(false, device, false);
                                            ChangedAudio(null, false);
                                        }
                                    }
                                    break;
                                // Adapter switched off: the same teardown as above, but without
                                // the BoundedDevices check.
                                case State.Off:
                                    BluetoothConnected?.Invoke(false);
                                    AddDeviceConnected(false, device, false);
                                    ChangedAudio(null, false);
                                    break;
                                // Records the device with flag false; AddDeviceConnected skips
                                // this when the intent carried no device.
                                case State.On:
                                    BluetoothConnected?.Invoke(true);
                                    AddDeviceConnected(true, device, false);
                                    break;
                            }
                            break;
                        // Re-probes wired devices into _hasWiredHeadset, then reports
                        // AudioDeviceConnected(false) whether the plug went in or out.
                        case global::Android.Content.Intent.ActionHeadsetPlug:
                            SetWiredHeadset();
                            EventManager.AudioDeviceConnected?.Invoke(false);
                            break;
                    }

                    // Whatever the action, a device whose name contains "aptt" in any case is
                    // recorded as connected with flag false; existing entries keep their flag.
                    if (device?.Name != null && device.Name.Contains("aptt", StringComparison.InvariantCultureIgnoreCase))
                    {
                        AddDeviceConnected(true, device, false);
                    }

                    var message = $"BLE OnReceive device name={device?.Name} action={action}";
                    EventManager.AddLog.Invoke(message, LogsState.Debug);
                }
            });
        }
    }
}
