/*
 * Manages the activity's link to one Bluetooth accessory, over classic SPP through VoiceBle or
 * over GATT through BluetoothLeService, and turns the accessory's reports into app button events.
 * InitializeConnect attaches handlers to EventManager and BluetoothRecever, posts a delayed scan
 * and reconnects to the device stored in DataValues. UninitializeConnect stops scans and timers,
 * disconnects and detaches the data handlers. Link state arrives through ReceiveSPPEvent or
 * ReceiveServiceEvent, with GattConnection deciding which one acts; it is kept in CurrentState and
 * mirrored into the scan dialog's device list. Button reports go through ReceivDataSPP or
 * ReceivDataGatt to SetButtonClick, which fires the app event when the dialog is closed and only
 * shows the button's name when it is open. All delayed work runs on one main-looper Handler and is
 * cancelled through the Stop methods.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Bluetooth;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Text;
using Android.Views;
using Android.Widget;
using AndroidBase;
using AndroidX.Core.Content;
using Color = Android.Graphics.Color;
using BluetoothState = Android.Bluetooth.State;

namespace GartaRo
{
    public class BluetoothActivity : BaseActivity, BluetoothAdapter.ILeScanCallback, IDialogInterfaceOnDismissListener
    {
        #region Bluetooth

        /// <summary>
        /// Request code passed to StartActivityForResult in RequestBLE and matched in
        /// OnActivityResult, so the enable-Bluetooth prompt's answer can be told apart from other
        /// results.
        /// </summary>
        private const int REQUEST_ENABLE_BT = 1;

        #region Devices

        /// <summary>
        /// Starts Disconnected and is written only through the CurrentState setter, so every change
        /// reaches UpdateBluetoothState.
        /// </summary>
        private BluetoothState _currentState = BluetoothState.Disconnected;

        /// <summary>
        /// Every assignment calls UpdateBluetoothState, even when the value does not change. A
        /// subclass that overrides that hook therefore sees each transition, including repeated
        /// Disconnected reports.
        /// </summary>
        public BluetoothState CurrentState
        {
            get => _currentState;
            set
            {
                _currentState = value;

                UpdateBluetoothState();
            }
        }

        /// <summary>
        /// Adapter behind the scan dialog's ListView. It exists only while the dialog is open:
        /// OpenScanDevices creates it, and OnDismiss and OnDestroy null it. Most uses go through ?.
        /// so list updates are simply dropped while the dialog is closed.
        /// </summary>
        protected LeDeviceListAdapter _mLeDeviceListAdapter = null;

        /// <summary>
        /// Attached to BluetoothRecever.DeviceConnected by InitializeConnect. It moves to the main
        /// thread because AddDiscover touches the list adapter. With state true the device is
        /// listed; with false its row is removed, unless it is the current device.
        /// </summary>
        private void DeviceConnected(bool state, BluetoothDevice device)
        {
            if (device == null)
                return;

            MainThread.Work(() =>
            {
                AddDiscover(device, state);
            });
        }

        /// <summary>
        /// Starts a connection to info.Address. With clear set, the attempt counter that
        /// ConnectRepeat compares with 3 is reset first. Nothing happens while the user has
        /// Bluetooth switched off in DataValues, before InitializeConnect has succeeded, or when
        /// there is no adapter or no address.
        /// </summary>
        protected void ConnectDevice(DeviceInfo info, bool clear)
        {
            if (clear)
                _countConnect = 0;

            if (!DataValues.Instance.BluetoothState)
                return;

            if (!_initialize || BluetoothAdapter == null || string.IsNullOrEmpty(info.Address))
                return;

            // Runs before GetRemoteDevice. It drops the old link and, for an address other than
            // the saved one, also forgets the saved device and its button mappings. It may null
            // CurrentDevice, which is reassigned a few lines below.
            Unpaire(info.Address);

            var device = BluetoothAdapter.GetRemoteDevice(info.Address);

            if (device == null)
                return;

            // Counts attempts since the last reset. Callers that pass clear=false
            // (InitializeConnect, ConnectRepeat) keep it growing: after three attempts it reads 3,
            // and from then on ConnectRepeat checks extra conditions before retrying.
            _countConnect++;

            CurrentState = BluetoothState.Connecting;

            CurrentDevice = info;

            // Updates the dialog so the chosen row shows Connecting, and keeps the other bonded
            // devices listed.
            DeviceState(device.Address, CurrentState);
            AddBounded();

            // A Classic device, or any device when BLE is unsupported, goes over SPP; every other
            // type goes over GATT. The chosen type is written back to CurrentDevice (the same
            // object as info), and SaveDevice later stores it as BluetoothClasic.
            if (info.BleType == BluetoothDeviceType.Classic || !SupportBLE)
            {
                CurrentDevice.BleType = BluetoothDeviceType.Classic;
                ConnectSPP(device);
            }
            else
            {
                CurrentDevice.BleType = BluetoothDeviceType.Le;
                ConnectGatt(info.Address);
            }
        }

        /// <summary>
        /// The device being connected or already connected. Both state handlers ignore reports for
        /// any other address. Unpaire clears it when a different device replaces the saved one, and
        /// UninitializeConnect clears it on teardown.
        /// </summary>
        protected DeviceInfo CurrentDevice = null;

        #region Action

        /// <summary>
        /// Static, so it is shared by every instance of this activity type; BluetoothEvent raises
        /// it.
        /// </summary>
        protected static Action<bool> BluetoothConnectedEvent = null;

        /// <summary>
        /// Static records of the handlers currently subscribed to EventManager. The setters further
        /// down use them to remove the previous handler before adding a new one. Because they are
        /// static, a second instance replaces the first instance's subscription.
        /// </summary>
        protected static Action<int, int> _bleButtonClickAct;
        protected static Action<string> _sppButtonClickAct;
        protected static Action<bool> _locationModuleAction = null;
        protected static Action<bool> _locationPermissionAction = null;

        /// <summary>
        /// Instance-level records of the handlers attached to BluetoothRecever, used for the same
        /// remove-then-add swap.
        /// </summary>
        protected Action<bool> _bluetoothConnected = null;
        protected Action<bool, BluetoothDevice> _deviceConnected = null;

        #endregion Action

        #endregion Devices

        #region Staff

        /// <summary>
        /// Attempts since the last ConnectDevice call with clear=true; ConnectRepeat reads it.
        /// </summary>
        private int _countConnect = 0;
        /// <summary>
        /// Set once InitializeConnect has attached the data handlers with an adapter present. It
        /// keeps later OnResume and OnNewIntent calls from re-initializing and reconnecting.
        /// </summary>
        private bool _initialize = false;
        /// <summary>
        /// Time of the last enable-Bluetooth prompt; RequestBLE uses it to show at most one prompt
        /// per second.
        /// </summary>
        private DateTime _lastRequest = DateTime.UtcNow;

        #endregion Staff

        #endregion Bluetooth

        #region Events

        #region On Create

        /// <summary>
        /// InitializeConnect runs here and again on every OnResume and OnNewIntent. After the first
        /// success, those later calls only re-attach the state handlers and refresh the icon.
        /// </summary>
        protected override void OnCreate(Android.OS.Bundle savedInstanceState)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                base.OnCreate(savedInstanceState);

                InitializeConnect();
            }
            );
        }

        #endregion On Create

        #region Initialize

        /// <summary>
        /// Always re-attaches BluetoothStateAction to the adapter, location-module and
        /// location-permission events and refreshes the enable icon, even when it then returns
        /// early. The remaining setup runs only when it has not already succeeded, when BLE is
        /// supported, and when all of these hold: Bluetooth on in DataValues, location hardware on,
        /// beacon permission granted, adapter enabled.
        /// </summary>
        protected void InitializeConnect()
        {
            BluetoothConnectedAction = BluetoothStateAction;
            LocationPermissionAction = BluetoothStateAction;
            LocationModuleAction = BluetoothStateAction;

            SetBleStateUI();

            if (!StateBleController || !SupportBLE || _initialize || !DataValues.Instance.BluetoothState)
                return;

            try
            {
                // Assigning null detaches OnLeScan from any old callback. Reading the property
                // back then creates a fresh ScanCallback with a single OnLeScan subscription.
                LeCallBack = null;
                var callback = LeCallBack;

                // These are plain assignments, not +=. Nulling and then setting them leaves each
                // one holding only this activity's handler.
                EventManager.OnReceiveDataBattery = null;
                EventManager.OnReceiveServiceEvent = null;
                EventManager.OnReceiveSPPEvent = null;

                DeviceConnectedAction = DeviceConnected;
                BleButtonClickAct = ReceivDataGatt;
                SPPButtonClickAct = ReceivDataSPP;

                EventManager.OnReceiveDataBattery = ReceivBattery;
                EventManager.OnReceiveServiceEvent = ReceiveServiceEvent;
                EventManager.OnReceiveSPPEvent = ReceiveSPPEvent;

                // _initialize becomes true only when an adapter exists. Without an adapter the
                // setup is simply tried again on the next resume.
                if (BluetoothAdapter != null)
                {
                    _initialize = true;

                    // The scan itself is posted 2 seconds later, and only if the dialog is open.
                    StartScanBleDevices();

                    var saved = GetSavedDevice;

                    // A non-empty saved address means a remembered device. It is listed with the
                    // current state and reconnected without resetting the attempt counter.
                    if (!string.IsNullOrEmpty(saved.Address))
                    {
                        saved.BluetoothState = CurrentState;
                        AddDevice(saved);
                        ConnectDevice(saved, false);
                    }
                }
            }
            catch
            {
                // An exception leaves _initialize false, so the next OnResume or OnActivityResult
                // retries. Handlers attached before the failure stay attached.
                _initialize = false;
            }
        }

        /// <summary>
        /// Stops the scan and the three handler timers before disconnecting, so no queued reconnect
        /// or GATT connect runs afterwards. Disconnecting and clearing the list happen only if
        /// initialization had succeeded. The three state handlers stay attached, so turning
        /// Bluetooth, location or permission back on can bring the controller up again.
        /// </summary>
        public void UninitializeConnect()
        {
            StopScan();
            StopAll();

            if (_initialize)
            {
                DisconnectDevices();

                ClearList();
            }

            EventManager.OnReceiveDataBattery = null;
            EventManager.OnReceiveServiceEvent = null;
            EventManager.OnReceiveSPPEvent = null;

            DeviceConnectedAction = null;
            BleButtonClickAct = null;
            SPPButtonClickAct = null;

            // Cleared only after DisconnectDevices, because that method reads
            // CurrentDevice.BleType to choose between the VoiceBle and GATT teardown.
            CurrentDevice = null;

            TryCatchMethod.ActionTryCatch(() =>
            {
                LeCallBack = null;
            });

            _initialize = false;

            // Runs last so the icon reflects the new DataValues and adapter state.
            SetBleStateUI();
        }

        #endregion Initialize

        #region Stop

        /// <summary>
        /// Removes a GATT connect posted by ConnectGatt that has not run yet.
        /// </summary>
        private void StopConnect()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (_connectTimer != null)
                {
                    _mHandler.RemoveCallbacks(_connectTimer);
                }
            });
        }

        /// <summary>
        /// Removes a reconnect posted by ConnectRepeat that has not run yet.
        /// </summary>
        private void StopRepeat()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (_myRunnableTimer != null)
                {
                    _mHandler.RemoveCallbacks(_myRunnableTimer);
                }
            });
        }

        /// <summary>
        /// Cancels the reconnect, button-label and GATT-connect timers. The scan timer is cancelled
        /// separately, through StopScan and StopScanTimer.
        /// </summary>
        private void StopAll()
        {
            StopRepeat();
            StopPressTimer();
            StopConnect();
        }

        #endregion Stop

        #region Connect

        #region On Menu

        /// <summary>
        /// Runs when a link reports Connected. It stores CurrentDevice's address, name and
        /// transport in DataValues so GetSavedDevice returns it on later starts, cancels pending
        /// retries, and moves its row to the top of the list as Connected.
        /// </summary>
        private void SaveDevice()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                DataValues.Instance.BluetoothAddress = CurrentDevice.Address;
                DataValues.Instance.BluetoothName = CurrentDevice.Name;
                DataValues.Instance.BluetoothClasic = CurrentDevice.BleType == BluetoothDeviceType.Classic;

                SetUnpaireState();
                UpdateBluetoothState();

                StopAll();

                _mLeDeviceListAdapter?.ToFirst(CurrentDevice.Address, BluetoothState.Connected);
                SetSizeList(ListCount);
            });
        }

        /// <summary>
        /// Handles SPP link state. It is ignored while GATT owns the connection and for any address
        /// other than CurrentDevice. Unlike the GATT handler, it runs on the caller's thread and
        /// does not schedule retries.
        /// </summary>
        private void ReceiveSPPEvent(string address, int stateInt)
        {
            if (GattConnection || address != CurrentDevice?.Address)
                return;

            TryCatchMethod.ActionTryCatch(() =>
            {
                // The int is cast without a range check. Values not matched below leave
                // CurrentState unchanged, yet the list still receives the raw value, and for Off
                // the list gets Off while CurrentState becomes Disconnected.
                var state = (BluetoothState)stateInt;

                switch (state)
                {
                    case BluetoothState.Connected:
                        SaveDevice();
                        CurrentState = state;
                        break;

                    case BluetoothState.Connecting:
                        CurrentState = state;
                        break;

                    case BluetoothState.Disconnected:
                        CurrentState = state;
                        break;

                    case BluetoothState.Off:
                        CurrentState = BluetoothState.Disconnected;
                        break;
                }
                DeviceState(address, state);
            });
        }

        /// <summary>
        /// GATT link state, posted to the main thread because it drives timers and UI. ConnectGatt
        /// also calls it directly with Disconnected when BluetoothLeService.Connect returns false.
        /// The list is updated with CurrentState after the switch, not with the raw value.
        /// </summary>
        private void ReceiveServiceEvent(string address, int stateInt)
        {
            MainThread.Work(() =>
            {
                if (!GattConnection || !SupportBLE || address != CurrentDevice.Address)
                    return;

                TryCatchMethod.ActionTryCatch(() =>
                {
                    var state = (BluetoothState)stateInt;

                    switch (state)
                    {
                        case BluetoothState.Connected:
                            CurrentState = state;
                            SaveDevice();
                            break;

                        // A Connecting report cancels any pending retry, so a link already in
                        // progress is not restarted.
                        case BluetoothState.Connecting:
                            CurrentState = state;
                            StopRepeat();
                            break;

                        // Schedules a reconnect 10 seconds later. If that attempt fails the same
                        // way, this case runs again, so retries repeat while ConnectRepeat's
                        // conditions hold.
                        case BluetoothState.Disconnected:
                            CurrentState = state;
                            ConnectRepeat();
                            break;

                        case BluetoothState.Off:
                            CurrentState = BluetoothState.Disconnected;

                            // Switching BleType to Classic makes ConnectDevice take the SPP
                            // branch. A device reporting Off over GATT is therefore retried
                            // through VoiceBle, with the attempt counter reset.
                            CurrentDevice.BleType = BluetoothDeviceType.Classic;

                            ConnectDevice(CurrentDevice, true);

                            break;

                        default:
                            CurrentState = BluetoothState.Disconnected;
                            break;
                    }

                    DeviceState(address, CurrentState);
                });
            });
        }

        /// <summary>
        /// Turns a text report from the SPP link into a ButtonType. A code the user remapped
        /// (AppData.GetBLEButton) takes priority; otherwise the built-in strings below are matched.
        /// An unmatched string becomes Unknown, which SetButtonClick shows as an unknown action in
        /// the dialog.
        /// </summary>
        private void ReceivDataSPP(string result)
        {
            MainThread.Work(() =>
            {
                var type = AppData.GetBLEButton(result);
                if (type == ButtonType.None)
                {
                    type = ButtonType.Unknown;

                    switch (result)
                    {
                        // A press counts as PTT only when the matching release string has not been
                        // remapped. For example, with "#r" remapped, "#p" yields None and no PTT
                        // event is fired.
                        case "#p":
                            type = ButtonType.None;
                            if (AppData.GetBLEButton("#r") == ButtonType.None)
                                type = ButtonType.PTT;

                            break;

                        case "#r":
                            type = ButtonType.RELEACE;
                            break;

                        case "+PTT=P":
                            type = ButtonType.None;
                            if (AppData.GetBLEButton("+PTT=R") == ButtonType.None)
                                type = ButtonType.PTT;

                            break;

                        case "+PTT=R":
                            type = ButtonType.RELEACE;
                            break;

                        case "C:SOS*":
                            type = ButtonType.SOS;
                            break;

                        // Strings are matched exactly. "C:VP*" and "C:VM*" change the volume at
                        // once and yield None, while "C:VM" and "C:VP" without the asterisk select
                        // the next and previous channel.
                        case "C:VP*":
                            type = ButtonType.None;
                            EventManager.VolumeEvent?.Invoke(false);
                            break;

                        case "C:VM*":
                            type = ButtonType.None;
                            EventManager.VolumeEvent?.Invoke(true);
                            break;

                        case "C:VM":
                            type = ButtonType.CH_NEXT;
                            break;

                        case "C:VP":
                            type = ButtonType.CH_PREV;
                            break;

                        // For +PTTE, +PTTB1 and +PTTB2 the press string maps to None and only the
                        // release string fires, so each press-and-release pair produces a single
                        // event.
                        case "+PTTE=P":
                            type = ButtonType.None;
                            break;

                        case "+PTTE=R":
                            type = ButtonType.SOS;
                            break;

                        case "+VGS=D":
                            type = ButtonType.None;
                            EventManager.VolumeEvent?.Invoke(false);
                            break;

                        case "+VGS=U":
                            type = ButtonType.None;
                            EventManager.VolumeEvent?.Invoke(true);
                            break;

                        case "+PTTB2=P":
                            type = ButtonType.None;
                            break;

                        case "+PTTB2=R":
                            type = ButtonType.CH_NEXT;
                            break;

                        case "+PTTB1=R":
                            type = ButtonType.CH_PREV;
                            break;

                        case "+PTTB1=P":
                            type = ButtonType.None;
                            break;

                        // Same rule as "#p" and "+PTT=P": the press becomes PTT only when
                        // "+PTTS=R" has not been remapped.
                        case "+PTTS=P":
                            var up = AppData.GetBLEButton("+PTTS=R");
                            type = ButtonType.None;
                            if (up == ButtonType.None)
                                type = ButtonType.PTT;

                            break;

                        case "+PTTS=R":

                            type = ButtonType.RELEACE;
                            break;
                    }
                }
                SetButtonClick(type);
            });
        }

        /// <summary>
        /// GATT reports arrive as a numeric code plus a default action. A remapped entry keyed by
        /// data's decimal string wins; otherwise dataAction is cast straight to ButtonType.
        /// </summary>
        private void ReceivDataGatt(int data, int dataAction)
        {
            MainThread.Work(() =>
            {
                TryCatchMethod.ActionTryCatch(() =>
                {
                    var type = AppData.GetBLEButton(data.ToString());
                    if (type == ButtonType.None)
                    {
                        type = (ButtonType)dataAction;
                        // For PTT, the paired release code from AppData.GetPTTUp is looked up. As
                        // on SPP, a remapped release turns the press into None.
                        if (type == ButtonType.PTT)
                        {
                            var typePTT = ((int)AppData.GetPTTUp((ButtonGattType)data)).ToString();
                            var btn = AppData.GetBLEButton(typePTT);
                            type = ButtonType.None;
                            if (btn == ButtonType.None)
                                type = ButtonType.PTT;
                        }
                    }

                    SetButtonClick(type);
                });
            });
        }

        /// <summary>
        /// Fires the app event for a decoded button; it runs only while the dialog is closed.
        /// Buttons not listed here, such as Unknown and None, fire nothing.
        /// </summary>
        private void SetEvent(ButtonType button)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                switch (button)
                {
                    case ButtonType.SOS:
                        EventManager.SOSHardButtonEvent?.Invoke();
                        break;

                    case ButtonType.CH_PREV:
                        EventManager.ChannelEvent?.Invoke(false);
                        break;

                    case ButtonType.CH_NEXT:
                        EventManager.ChannelEvent?.Invoke(true);
                        break;

                    // Remembers the press, then starts PTT in PTTEnable mode when a release button
                    // is mapped and in PTTDisable mode otherwise.
                    case ButtonType.PTT:
                        _lastButton = button;
                        EventManager.PTTHardButtonEvent.Invoke(true, AppData.HasBLEButton(ButtonType.RELEACE) ? PTTModeType.PTTEnable : PTTModeType.PTTDisable);
                        break;

                    // _lastButton is set only by a PTT press and is never reset here. After one
                    // PTT, every later RELEACE takes the stop branch; before any PTT, a RELEACE
                    // starts PTT in PTTDisable mode.
                    case ButtonType.RELEACE:
                        if (_lastButton == ButtonType.PTT)
                            EventManager.PTTHardButtonEvent.Invoke(false, PTTModeType.PTTEnable);
                        else
                            EventManager.PTTHardButtonEvent.Invoke(true, PTTModeType.PTTDisable);
                        break;

                    case ButtonType.RTT:
                        EventManager.RTTEvent?.Invoke();
                        break;
                }
            });
        }

        /// <summary>
        /// Battery reports only update the list row for that address, so they are dropped while the
        /// dialog is closed.
        /// </summary>
        private void ReceivBattery(int data, string address)
        {
            MainThread.Work(() =>
            {
                _mLeDeviceListAdapter?.UpdateBattery(data, address);
            });
        }

        #endregion On Menu

        /// <summary>
        /// Does nothing when there is no current device. It marks the device Disconnected in
        /// CurrentState and in the list, and cancels pending timers before tearing the link down,
        /// so a queued reconnect cannot revive it. CurrentDevice itself is kept.
        /// </summary>
        protected void DisconnectDevices()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (CurrentDevice == null || string.IsNullOrEmpty(CurrentDevice.Address))
                    return;

                CurrentState = BluetoothState.Disconnected;

                StopAll();

                CurrentDevice.BluetoothState = BluetoothState.Disconnected;
                AddDevice(CurrentDevice);

                // Classic links are closed by unregistering VoiceBle; everything else is
                // disconnected through the GATT service.
                if (CurrentDevice.BleType == BluetoothDeviceType.Classic)
                {
                    VoiceDevices?.Unregister();
                }
                else
                {
                    BluetoothLe?.Disconnect();
                }
            });
        }

        /// <summary>
        /// Empties the adapter and shrinks the ListView back to its six-row minimum.
        /// </summary>
        protected void ClearList()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                _mLeDeviceListAdapter?.Clear();
                _mLeDeviceListAdapter?.NotifyDataSetChanged();

                SetSizeList(ListCount);
            });
        }

        /// <summary>
        /// Subclass hook called on every CurrentState assignment and from SaveDevice and Unpaire;
        /// the base version does nothing.
        /// </summary>
        protected virtual void UpdateBluetoothState()
        { }

        #endregion Connect

        /// <summary>
        /// Shows the system enable-Bluetooth prompt when the adapter is off, at most once per
        /// second. A second call 400 ms after a prompt returns without showing another. The answer
        /// arrives in OnActivityResult.
        /// </summary>
        private void RequestBLE()
        {
            if (!SupportBLE)
                return;

            TryCatchMethod.ActionTryCatch(() =>
            {
                if (!BluetoothAdapter.IsEnabled)
                {
                    if (AppData.DataTimeNow.Subtract(_lastRequest).TotalMilliseconds < 1000)
                        return;

                    _lastRequest = AppData.DataTimeNow;

                    Intent enableIntent = new Intent(BluetoothAdapter.ActionRequestEnable);

                    StartActivityForResult(enableIntent, REQUEST_ENABLE_BT);
                }
            });
        }

        #region Ble Control

        /// <summary>
        /// Handler for the dialog's Bluetooth icon. The new choice is on when the stored choice was
        /// off, or when the controller is not fully ready. Pressing the icon while a prerequisite
        /// is missing therefore keeps Bluetooth on and moves to the next missing step instead of
        /// turning it off.
        /// </summary>
        public void BluetoothOnOFF()
        {
            if (!SupportBLE)
                return;

            TryCatchMethod.ActionTryCatch(() =>
            {
                var state = !DataValues.Instance.BluetoothState || !StateBleController;

                DataValues.Instance.BluetoothState = state;

                if (!state)
                {
                    UninitializeConnect();

                    return;
                }

                EnableBleController();
            });
        }

        /// <summary>
        /// True only when the user's choice in DataValues, the location hardware setting, the
        /// beacon location permission and the adapter's enabled state all hold; the checks stop at
        /// the first that fails.
        /// </summary>
        protected bool StateBleController
        {
            get
            {
                if (!DataValues.Instance.BluetoothState)
                    return false;

                if (!MainController.Instance.Settings.LocationHardwareState)
                    return false;

                if (!NavigationUi.Instance.LocationPermissionBeacons)
                    return false;

                return IsBluetoothEnabled;
            }
        }

        /// <summary>
        /// Does nothing unless the dialog is open. It acts on the first missing prerequisite and
        /// returns: enable Bluetooth, then the location module, then the beacon permission. The
        /// Bluetooth prompt answers through OnActivityResult; location reports reach
        /// BluetoothStateAction, which comes back here on true.
        /// </summary>
        private void EnableBleController()
        {
            if (_dialog == null)
                return;

            if (!IsBluetoothEnabled)
            {
                RequestBLE();

                return;
            }

            if (!MainController.Instance.Settings.LocationHardwareState)
            {
                NavigationUi.Instance.EnablelocationModule();

                return;
            }

            if (!NavigationUi.Instance.LocationPermissionBeacons)
            {
                NavigationUi.Instance.GetLocationPermission(true);

                return;
            }

            // Lists the saved device before InitializeConnect, because InitializeConnect returns
            // before its own listing step when it has already been initialized.
            var saved = GetSavedDevice;

            saved.BluetoothState = CurrentState;
            AddDevice(saved);

            Console.WriteLine("EnableBleController!!!!");
            InitializeConnect();
            Console.WriteLine("EnableBleController!!!!2");
        }

        #endregion Ble Control

        #region Connect

        #region SPP

        /// <summary>
        /// SPP transport, created with the activity and reused for every SPP connection.
        /// </summary>
        private AndroidBase.VoiceBle VoiceDevices = new AndroidBase.VoiceBle();

        /// <summary>
        /// Clearing GattConnection first makes ReceiveSPPEvent accept the coming reports and
        /// ReceiveServiceEvent ignore them.
        /// </summary>
        private void ConnectSPP(BluetoothDevice device)
        {
            if (device == null)
                return;

            GattConnection = false;
            VoiceDevices.ClientConnect(device);
        }

        #endregion SPP

        #region Gatt

        /// <summary>
        /// Bound to the main looper, so every posted timer (scan, connect, reconnect, label reset)
        /// runs on the UI thread. Each can be cancelled by passing the same Action to
        /// RemoveCallbacks.
        /// </summary>
        private Android.OS.Handler _mHandler = new Android.OS.Handler(Android.OS.Looper.MainLooper);

        /// <summary>
        /// Builds a new DeviceInfo from DataValues on every read, so changes to the returned object
        /// are not stored. An empty Address means no device is saved.
        /// </summary>
        protected DeviceInfo GetSavedDevice => new DeviceInfo
        {
            BleType = DataValues.Instance.BluetoothClasic ? BluetoothDeviceType.Classic : BluetoothDeviceType.Le,
            Address = DataValues.Instance.BluetoothAddress,
            Name = DataValues.Instance.BluetoothName
        };

        /// <summary>
        /// Tells which transport owns state reports: true for GATT and ReceiveServiceEvent, false
        /// for SPP and ReceiveSPPEvent. It starts true and is switched by ConnectGatt and
        /// ConnectSPP.
        /// </summary>
        private bool GattConnection = true;

        /// <summary>
        /// Replaces any pending retry with one reconnect to CurrentDevice, 10 seconds later. With
        /// fewer than three attempts since the last reset, the retry always goes ahead. From the
        /// third on, it goes ahead only while the controller is ready and a device is saved, so
        /// after the user unpairs the retries stop.
        /// </summary>
        private void ConnectRepeat()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                StopRepeat();

                _myRunnableTimer = () =>
                {
                    if (_countConnect >= 3)
                    {
                        if (!StateBleController || string.IsNullOrEmpty(GetSavedDevice.Address))
                            return;
                    }

                    ConnectDevice(CurrentDevice, false);
                };

                _mHandler.PostDelayed(_myRunnableTimer, 10000);
            });
        }

        /// <summary>
        /// Marks GATT as the active transport at once. The connect itself is posted 2 seconds later
        /// and replaces any pending one; a false result from Connect is fed back as a Disconnected
        /// report, which schedules a retry.
        /// </summary>
        protected void ConnectGatt(string address)
        {
            GattConnection = true;

            TryCatchMethod.ActionTryCatch(() =>
            {
                if (string.IsNullOrEmpty(address))
                    return;

                StopConnect();

                var state = false;

                if (BluetoothLe != null)
                {
                    _connectTimer = () =>
                    {
                        state = BluetoothLe.Connect(address, TRBOSOSService.Instance);

                        if (!state)
                            ReceiveServiceEvent(address, (int)BluetoothState.Disconnected);
                    };

                    if (_connectTimer != null)
                        _mHandler.PostDelayed(_connectTimer, 2000);
                }
            });
        }

        #endregion Gatt

        #endregion Connect

        #region BluetoothAdapter.ILeScanCallback
        /// <summary>
        /// Legacy ILeScanCallback entry used by StartLeScan. rssi and scanRecord are not read;
        /// every result is forwarded as a present device.
        /// </summary>
        public void OnLeScan(BluetoothDevice device, int rssi, byte[] scanRecord)
        {
            if (!SupportBLE)
                return;

            MainThread.Work(() =>
            {
                OnLeScan(device, true);
            });
        }

        #endregion BluetoothAdapter.ILeScanCallback

        #region Staff

        #region On Menu

        /// <summary>
        /// Merges a discovered or bonded device into the dialog list. For a device other than
        /// CurrentDevice, true lists it as Disconnected and false removes its row.
        /// </summary>
        private void AddDiscover(BluetoothDevice device, bool state)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (device == null)
                    return;

                var info = new DeviceInfo
                {
                    Address = device.Address,
                    BleType = device.Type,
                    Name = device.Name
                };

                if (CurrentDevice == null || string.IsNullOrEmpty(CurrentDevice.Address) || CurrentDevice.Address != device.Address)
                {
                    if (state)
                    {
                        info.BluetoothState = BluetoothState.Disconnected;
                        AddDevice(info);
                    }
                    else
                    {
                        _mLeDeviceListAdapter?.RemoveDevice(device.Address);

                        SetSizeList(ListCount);
                    }
                }
                else
                {
                    // For the current device the row always stays and shows CurrentState. An empty
                    // reported name falls back to the saved name, and a different non-empty name
                    // overwrites the saved name in DataValues.
                    if (string.IsNullOrEmpty(info.Name))
                        info.Name = GetSavedDevice.Name;
                    else if (info.Name != GetSavedDevice.Name)
                        DataValues.Instance.BluetoothName = info.Name;

                    info.BluetoothState = CurrentState;
                    AddDevice(info);
                }
            });
        }

        /// <summary>
        /// Hands a row to the list adapter, but only while the controller is ready. A name that
        /// VoiceBle.GetDevice reports as HYT_BLE is forced to Classic, so such a device always
        /// connects over SPP.
        /// </summary>
        private void AddDevice(DeviceInfo info, bool discover = false)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (!StateBleController)
                    return;

                var ess = VoiceBle.GetDevice(info.Name);

                if (ess == BLEDeviceName.HYT_BLE)
                    info.BleType = BluetoothDeviceType.Classic;

                _mLeDeviceListAdapter?.AddDevice(info);

                SetSizeList(ListCount);
            });
        }

        /// <summary>
        /// Returns 0 while the dialog is closed; SetSizeList raises that to its six-row minimum.
        /// </summary>
        protected int ListCount
        {
            get
            {
                if (_mLeDeviceListAdapter == null)
                    return 0;

                return _mLeDeviceListAdapter.Count;
            }
        }

        /// <summary>
        /// Common entry for scan results from the ScanCallback, the legacy callback and
        /// DeviceConnected. It hops to the main thread before AddDiscover decides whether to add or
        /// remove the row.
        /// </summary>
        public void OnLeScan(BluetoothDevice device, bool state)
        {
            if (!SupportBLE || device == null)
                return;

            MainThread.Work(() =>
            {
                AddDiscover(device, state);
            });
        }

        /// <summary>
        /// Posted to the main thread so transport callbacks from other threads can update a row;
        /// has no effect while the dialog is closed.
        /// </summary>
        private void DeviceState(string address, BluetoothState state)
        {
            MainThread.Work(() =>
            {
                _mLeDeviceListAdapter?.UpdateState(address, state);
            });
        }

        #endregion On Menu

        #endregion Staff

        #region Bluetooth state changed

        /// <summary>
        /// Shared handler for adapter on/off, location-module and location-permission reports. It
        /// acts only while Bluetooth is switched on in DataValues: true retries EnableBleController
        /// and false tears the link down. The icon is refreshed in every case.
        /// </summary>
        private void BluetoothStateAction(bool state)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (DataValues.Instance.BluetoothState)
                {
                    if (state)
                        EnableBleController();
                    else
                        UninitializeConnect();
                }

                SetBleStateUI();
            });
        }

        #endregion Bluetooth state changed

        #region StaffOFF

        /// <summary>
        /// Clears all six remappable buttons, both in the stored DataValues settings and in
        /// AppData's lookup. A newly chosen device therefore starts without the previous device's
        /// mappings.
        /// </summary>
        private void RemoveButtons()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                DataValues.Instance.SaveButtonBLE(ButtonType.PTT, string.Empty, true);
                DataValues.Instance.SaveButtonBLE(ButtonType.RELEACE, string.Empty, true);
                DataValues.Instance.SaveButtonBLE(ButtonType.SOS, string.Empty, true);
                DataValues.Instance.SaveButtonBLE(ButtonType.RTT, string.Empty, true);
                DataValues.Instance.SaveButtonBLE(ButtonType.CH_PREV, string.Empty, true);
                DataValues.Instance.SaveButtonBLE(ButtonType.CH_NEXT, string.Empty, true);

                AppData.RemoveBLEButton(ButtonType.PTT);
                AppData.RemoveBLEButton(ButtonType.RELEACE);
                AppData.RemoveBLEButton(ButtonType.SOS);
                AppData.RemoveBLEButton(ButtonType.RTT);
                AppData.RemoveBLEButton(ButtonType.CH_PREV);
                AppData.RemoveBLEButton(ButtonType.CH_NEXT);
            });
        }

        /// <summary>
        /// Always disconnects the current device. Only when newAddress differs from the saved
        /// address does it also erase the saved device, clear CurrentDevice and drop the button
        /// mappings. The Unpair button passes an empty string, which erases any saved device;
        /// reconnecting the saved device keeps its mappings.
        /// </summary>
        private void Unpaire(string newAddress)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                DisconnectDevices();

                if (newAddress != DataValues.Instance.BluetoothAddress)
                {
                    DataValues.Instance.BluetoothAddress = string.Empty;
                    DataValues.Instance.BluetoothName = string.Empty;

                    CurrentDevice = null;

                    RemoveButtons();
                }

                _mLeDeviceListAdapter?.NotifyDataSetChanged();

                UpdateBluetoothState();
            });
        }

        #endregion StaffOFF

        #region Scan Devices

        #region Scan Bluetooth

        /// <summary>
        /// Cancels a pending scan start. Then, only if the controller is ready and the dialog is
        /// open, it posts the scan 2 seconds later. _mScanning is set when the scan actually
        /// starts, which is what StopScan checks.
        /// </summary>
        private void StartScanBleDevices()
        {
            if (!SupportBLE)
                return;

            StopScanTimer();

            if (!StateBleController || _dialog == null)
                return;

            _scanTimer = () =>
            {
                MainThread.Work(() =>
                {
                    _mScanning = true;

                    // On API 21 and later it runs a low-power BLE scan with no filters, plus a
                    // classic discovery, and lists bonded devices; earlier levels use StartLeScan
                    // with this activity as the callback.
                    if ((int)Android.OS.Build.VERSION.SdkInt >= 21)
                    {
                        IList<Android.Bluetooth.LE.ScanFilter> filters = new List<Android.Bluetooth.LE.ScanFilter>();

                        Android.Bluetooth.LE.ScanSettings.Builder builder = new Android.Bluetooth.LE.ScanSettings.Builder();
                        builder.SetScanMode(Android.Bluetooth.LE.ScanMode.LowPower);
                        // A report delay of 0 delivers each result as it arrives instead of in
                        // batches.
                        builder.SetReportDelay(0);

                        // SetCallbackType is only available from API 23; AllMatches reports every
                        // advertisement that passes the empty filter list.
                        if ((int)Android.OS.Build.VERSION.SdkInt >= 23)
                            builder.SetCallbackType(Android.Bluetooth.LE.ScanCallbackType.AllMatches);

                        BluetoothAdapter.BluetoothLeScanner.StartScan(filters, builder.Build(), LeCallBack);
                        BluetoothAdapter.StartDiscovery();
                        AddBounded();
                    }
                    else
                    {
                        BluetoothAdapter.StartLeScan(this);
                    }
                });
            };
            _mHandler.PostDelayed(_scanTimer, 2000);
        }

        private AndroidBase.ScanCallback _leCallBack = null;
        /// <summary>
        /// Creates the ScanCallback on first read and subscribes OnLeScan once. Assigning null
        /// unsubscribes and drops it; any non-null assignment is ignored. Because the getter
        /// recreates it, StopScan stops with the current instance first and clears it only
        /// afterwards.
        /// </summary>
        private AndroidBase.ScanCallback LeCallBack
        {
            get
            {
                TryCatchMethod.ActionTryCatch(() =>
                {
                    if (_leCallBack == null)
                    {
                        _leCallBack = new AndroidBase.ScanCallback();
                        _leCallBack.OnLeScanDevice += OnLeScan;
                    }
                });
                return _leCallBack;
            }
            set
            {
                if (value == null)
                {
                    TryCatchMethod.ActionTryCatch(() =>
                    {
                        if (_leCallBack != null)
                        {
                            _leCallBack.OnLeScanDevice -= OnLeScan;
                        }
                    });
                    _leCallBack = null;
                }
            }
        }

        /// <summary>
        /// Lists every bonded device known to BluetoothRecever, keyed by address, except the saved
        /// one, which is listed separately with its real state. Each is passed to AddDiscover as
        /// present.
        /// </summary>
        private void AddBounded()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                var boundeds = AndroidBase.BluetoothRecever.BoundedDevices;

                foreach (var item in boundeds)
                {
                    if (item.Key != GetSavedDevice.Address)
                    {
                        var device = BluetoothAdapter.GetRemoteDevice(item.Key);

                        AddDiscover(device, true);
                    }
                }
            });
        }

        /// <summary>
        /// Cancels a scan that has not started yet. If one is running, it stops the BLE scan and
        /// classic discovery (or the legacy scan) and drops the callback, so the next scan gets a
        /// fresh one.
        /// </summary>
        private void StopScan()
        {
            if (!SupportBLE)
                return;

            TryCatchMethod.ActionTryCatch(() =>
            {
                StopScanTimer();

                if (_mScanning)
                {
                    _mScanning = false;

                    if ((int)Android.OS.Build.VERSION.SdkInt >= 21)
                    {
                        if (LeCallBack != null)
                            BluetoothAdapter.BluetoothLeScanner?.StopScan(LeCallBack);
                        BluetoothAdapter.CancelDiscovery();
                    }
                    else
                    {
                        BluetoothAdapter.StopLeScan(this);
                    }

                    LeCallBack = null;
                }
            });
        }
        #endregion Scan Bluetooth

        #endregion Scan Devices

        #region IDialogInterfaceOnDismissListener
        /// <summary>
        /// Runs for every way the dialog closes, including touch outside and the Cancel in
        /// CloseDialogBle. The adapter is nulled first, so the list updates inside CloseDialogBle
        /// do nothing.
        /// </summary>
        public void OnDismiss(IDialogInterface dialog)
        {
            _mLeDeviceListAdapter = null;
            CloseDialogBle();
        }
        #endregion IDialogInterfaceOnDismissListener

        #region Bluetooth Events

        /// <summary>
        /// Handles alert codes: "3" raises the BLE alarm on the main view, "4" raises PlayFail with
        /// BleFail, and any other data is ignored.
        /// </summary>
        private void ReceivData(string address, string data)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                switch (data)
                {
                    case "3":
                        MainController.Instance.MainViewController.AlarmBLE(true);
                        break;

                    case "4":
                        EventManager.PlayFail?.Invoke(AlarmEventType.BleFail);
                        break;
                }
            });
        }

        /// <summary>
        /// Public entry that passes a connected flag on to the subscribers of the static
        /// BluetoothConnectedEvent.
        /// </summary>
        public void BluetoothEvent(bool state)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                BluetoothConnectedEvent?.Invoke(state);
            });
        }

        /// <summary>
        /// Write-only swap of the EventManager.BleButtonClick subscription. The old handler is
        /// removed before the new one is added, so repeated InitializeConnect calls never stack
        /// duplicates; null only unsubscribes.
        /// </summary>
        protected static Action<int, int> BleButtonClickAct
        {
            set
            {
                if (_bleButtonClickAct != null)
                    EventManager.BleButtonClick -= _bleButtonClickAct;

                if (value != null)
                    EventManager.BleButtonClick += value;

                _bleButtonClickAct = value;
            }
        }

        /// <summary>
        /// Same remove-then-add swap for EventManager.SPPButtonClick.
        /// </summary>
        protected static Action<string> SPPButtonClickAct
        {
            set
            {
                if (_sppButtonClickAct != null)
                    EventManager.SPPButtonClick -= _sppButtonClickAct;

                if (value != null)
                    EventManager.SPPButtonClick += value;

                _sppButtonClickAct = value;
            }
        }

        /// <summary>
        /// Static, so one subscription to EventManager.LocationModule is shared by all instances.
        /// </summary>
        protected static Action<bool> LocationModuleAction
        {
            set
            {
                if(_locationModuleAction != null)
                    EventManager.LocationModule -= _locationModuleAction;
                if(value != null)
                    EventManager.LocationModule += value;

                _locationModuleAction = value;
            }
        }

        /// <summary>
        /// Static swap for EventManager.LocationPermissionAction, following the same pattern.
        /// </summary>
        protected static Action<bool> LocationPermissionAction
        {
            set
            {
                if (_locationPermissionAction != null)
                    EventManager.LocationPermissionAction -= _locationPermissionAction;
                if (value != null)
                    EventManager.LocationPermissionAction += value;

                _locationPermissionAction = value;
            }
        }

        /// <summary>
        /// Per-instance swap on the static BluetoothRecever.BluetoothConnected event, so each
        /// activity instance keeps its own single handler there.
        /// </summary>
        protected Action<bool> BluetoothConnectedAction
        {
            set
            {
                if (_bluetoothConnected != null)
                    AndroidBase.BluetoothRecever.BluetoothConnected -= _bluetoothConnected;
                if (value != null)
                    AndroidBase.BluetoothRecever.BluetoothConnected += value;

                _bluetoothConnected = value;
            }
        }

        protected Action<bool, BluetoothDevice> DeviceConnectedAction
        {
            set
            {
                if (_deviceConnected != null)
                    AndroidBase.BluetoothRecever.DeviceConnected -= _deviceConnected;
                if (value != null)
                    AndroidBase.BluetoothRecever.DeviceConnected += value;

                _deviceConnected = value;
            }
        }

        #endregion Bluetooth Events

        #region Objects

        /// <summary>
        /// Pending reconnect posted by ConnectRepeat, kept so StopRepeat can remove it.
        /// </summary>
        private Action _myRunnableTimer = null;

        /// <summary>
        /// Pending GATT connect posted by ConnectGatt, kept so StopConnect can remove it.
        /// </summary>
        private Action _connectTimer = null;
        private AndroidBase.BluetoothLeService _bluetoothLe = null;

        /// <summary>
        /// Holds the cached support result; it stays null until SupportBLE first computes it.
        /// </summary>
        protected bool? _supportBLE = null;

        /// <summary>
        /// Set only by a PTT press in SetEvent; it decides whether a later RELEACE stops PTT or
        /// starts it in PTTDisable mode.
        /// </summary>
        private ButtonType _lastButton = ButtonType.None;

        /// <summary>
        /// On API 21 and later it is computed on first read and cached: the declared BLE system
        /// feature combined with BluetoothLe, whose lazy getter always returns an instance. Below
        /// 21 it is false, which disables scanning, GATT and list clicks throughout the class.
        /// </summary>
        public bool SupportBLE
        {
            get
            {
                TryCatchMethod.ActionTryCatch(() =>
                {
                    if ((int)Android.OS.Build.VERSION.SdkInt >= 21)
                    {
                        if(_supportBLE == null)
                            _supportBLE = PackageManager.HasSystemFeature(PackageManager.FeatureBluetoothLe) && BluetoothLe != null;
                    }
                    else
                        _supportBLE = false;
                });

                return _supportBLE.Value;
            }
        }

        /// <summary>
        /// Created on first use and reused for every GATT connect and disconnect.
        /// </summary>
        private AndroidBase.BluetoothLeService BluetoothLe
        {
            get
            {
                if (_bluetoothLe == null)
                {
                    _bluetoothLe = new AndroidBase.BluetoothLeService();
                }

                return _bluetoothLe;
            }
        }

        private BluetoothAdapter _bluetoothAdapter = null;
        /// <summary>
        /// Resolved through TRBOSOSService.Instance's BluetoothManager and cached once found. It
        /// stays null, and is looked up again on the next read, while the service instance or
        /// manager is unavailable.
        /// </summary>
        public BluetoothAdapter BluetoothAdapter
        {
            get
            {
                if (_bluetoothAdapter == null && TRBOSOSService.Instance != null)
                {
                    TryCatchMethod.ActionTryCatch(() =>
                    {
                        BluetoothManager manager = (BluetoothManager)TRBOSOSService.Instance.GetSystemService(Context.BluetoothService);

                        if (manager != null)
                        {
                            _bluetoothAdapter = manager.Adapter;
                        }
                    }
                    );
                }

                return _bluetoothAdapter;
            }
        }

        /// <summary>
        /// True from the moment a posted scan starts until StopScan runs; StopScan touches the
        /// scanner only while it is set.
        /// </summary>
        private bool _mScanning = false;

        /// <summary>
        /// False when no adapter can be resolved, so callers need no separate null check.
        /// </summary>
        private bool IsBluetoothEnabled
        {
            get => BluetoothAdapter != null && BluetoothAdapter.IsEnabled;
        }

        #endregion Objects

        /// <summary>
        /// Re-entering the activity re-runs InitializeConnect, which reconnects the saved device
        /// only if no earlier initialization succeeded.
        /// </summary>
        protected override void OnNewIntent(Intent intent)
        {
            base.OnNewIntent(intent);
            InitializeConnect();
        }

        protected override void OnResume()
        {
            base.OnResume();
            InitializeConnect();
        }

        /// <summary>
        /// Drops the list adapter and closes the dialog, which also stops scanning.
        /// </summary>
        protected override void OnDestroy()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                base.OnDestroy();
                _mLeDeviceListAdapter = null;
                CloseDialogBle();
            });
        }

        #endregion Events

        #region Scan UI

        /// <summary>
        /// Non-null only while the scan dialog is shown, and used across the class as the
        /// dialog-open flag. With it set, SetButtonClick shows button names instead of firing
        /// events; without it, StartScanBleDevices and EnableBleController do nothing.
        /// </summary>
        private AlertDialog _dialog;
        private ProgressBar _progressSearching;

        private TextView _remapButton;
        private ImageView _enableButton;
        private TextView _texMain;
        private TextView _textTittle;
        private TextView _text_1;
        private TextView _text_2;
        private TextView _text_3;
        private TextView _text_Click;

        private LinearLayout _layoutRemap;
        private LinearLayout _tab;
        private LinearLayout _mainLayout;

        private TextView _okBtn;
        private TextView _unpaireBtn;
        private TextView _avaibleDevices;
        private TextView _textBleEvent;
        private View _viewDevices;
        private View _okView;

        private ListView _listDevices;

        /// <summary>
        /// Sets the list height to 34 dp per row, with a minimum of six rows. At density 2.0, three
        /// devices give 2.0*34*6 = 408 px and ten devices give 680 px.
        /// </summary>
        public void SetSizeList(int count)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (_listDevices == null)
                    return;

                if (count < 6)
                    count = 6;

                _listDevices.LayoutParameters.Height = (int)(NavigationUi.Instance.DisplayDensity * 34 * count);
            });
        }

        /// <summary>
        /// Builds and shows the device dialog: finds its views, attaches a new adapter, wires the
        /// list, remap, OK, Unpair and enable controls, and fills colours and texts. Show and the
        /// _dialog assignment come before EnableBleController and StartScanBleDevices, because both
        /// return early while _dialog is null.
        /// </summary>
        public void OpenScanDevices()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                LayoutInflater inflater = (LayoutInflater)LayoutInflater.From(NavigationUi.Instance.AppActivityMain);

                View view = inflater.Inflate(Resource.Layout.layout_devices, null);
                AlertDialog.Builder builder = new AlertDialog.Builder(NavigationUi.Instance.AppActivityMain);
                builder.SetView(view);

                _listDevices = view.FindViewById<ListView>(Resource.Id.ListDevices);
                _avaibleDevices = view.FindViewById<TextView>(Resource.Id.avaibleDevices);
                _textBleEvent = view.FindViewById<TextView>(Resource.Id.textBleEvent);
                _mainLayout = view.FindViewById<LinearLayout>(Resource.Id.mainLayout);
                _okBtn = view.FindViewById<TextView>(Resource.Id.okBtn);
                _unpaireBtn = view.FindViewById<TextView>(Resource.Id.UnpairBtn);

                _okView = view.FindViewById(Resource.Id.View_2);
                _viewDevices = view.FindViewById(Resource.Id.View_1);
                _enableButton = view.FindViewById<ImageView>(Resource.Id.enableButton);
                _texMain = view.FindViewById<TextView>(Resource.Id.textMain);
                _textTittle = view.FindViewById<TextView>(Resource.Id.textTittle);
                _text_1 = view.FindViewById<TextView>(Resource.Id.text_1);
                _text_2 = view.FindViewById<TextView>(Resource.Id.text_2);
                _text_3 = view.FindViewById<TextView>(Resource.Id.text_3);
                _text_Click = view.FindViewById<TextView>(Resource.Id.textClick);
                _remapButton = view.FindViewById<TextView>(Resource.Id.remapButton);

                _progressSearching = view.FindViewById<ProgressBar>(Resource.Id.progress_searching);
                _layoutRemap = view.FindViewById<LinearLayout>(Resource.Id.layoutRemap);
                _tab = view.FindViewById<LinearLayout>(Resource.Id.TabLayout);

                // A new adapter each time the dialog opens, so earlier rows are not carried over.
                _mLeDeviceListAdapter = new LeDeviceListAdapter(this);

                _listDevices.Adapter = _mLeDeviceListAdapter;

                _listDevices.ItemClick += OnListAdapterItemClick;

                _remapButton.Click += (c, e) =>
                {
                    NavigationUi.Instance.ShowKeyCodeBLEButtons();
                };

                if (_progressSearching != null)
                    _progressSearching.Visibility = ViewStates.Invisible;

                _okBtn.Click += (c, e) =>
                {
                    CloseDialogBle();
                };

                _unpaireBtn.Click += (c, e) =>
                {
                    Unpaire(string.Empty);

                    // Called after Unpaire, which has just erased the saved address, so the button
                    // hides itself.
                    SetUnpaireState();
                };

                // SetCancelable(false) is followed by SetCanceledOnTouchOutside(true), so a touch
                // outside still closes the dialog and goes through OnDismiss.
                builder.SetCancelable(false);

                _dialog = builder.Create();

                _dialog.SetCanceledOnTouchOutside(true);
                _dialog.SetOnDismissListener(this);

                // With a transparent window background, only the layouts' own background drawables
                // set in SetColors are visible.
                _dialog.Window.SetBackgroundDrawable(new ColorDrawable(Android.Graphics.Color.Transparent));

                _dialog.Show();

                // Runs after Show so the list starts empty and sized to six rows before any device
                // arrives.
                ClearList();

                _enableButton.Click += (c, e) =>
                {
                    BluetoothOnOFF();
                };

                SetColors();

                SetTexts();

                SetUnpaireState();
                SetBleStateUI();

                // With Bluetooth switched on, the prerequisites are checked as soon as the dialog
                // opens; the scan is then posted only if the controller is ready.
                if (DataValues.Instance.BluetoothState)
                    EnableBleController();

                StartScanBleDevices();
            });
        }

        /// <summary>
        /// Picks colours from ColorInfo and the resources for the dialog's day or night look and
        /// applies them to every view. day is set to true here, so the day branch of each choice is
        /// used.
        /// </summary>
        private void SetColors()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                bool day = true;

                var titleText = day ? ColorInfo.TitleText : Color.White;

                var activeState = day ? ColorInfo.ColorActiveBleNight : ColorInfo.ColorActiveBle;
                var inactiveState = day ? ColorInfo.ColorInactiveBleNight : ColorInfo.ColorInactiveBle;

                var viewColor = day ? Color.White : Color.Black;
                var okColor = new Color(ContextCompat.GetColor(this, day ? Resource.Color.okTextDay : Resource.Color.okTitle));
                var remapColor = new Color(ContextCompat.GetColor(this, day ? Resource.Color.remapBackDay : Resource.Color.remapBack));


                _viewDevices.SetBackgroundColor(viewColor);
                _layoutRemap.SetBackgroundColor(remapColor);
                _okView.SetBackgroundColor(okColor);

                _texMain.SetTextColor(titleText);

                _textTittle.SetTextColor(activeState);
                _text_1.SetTextColor(activeState);
                _text_2.SetTextColor(activeState);
                _text_Click.SetTextColor(viewColor);
                _avaibleDevices.SetTextColor(viewColor);
                _textBleEvent.SetTextColor(viewColor);

                _text_3.SetTextColor(inactiveState);

                _okBtn.SetTextColor(okColor);
                _unpaireBtn.SetTextColor(okColor);
                _remapButton.SetTextColor(okColor);

                _tab?.SetBackgroundResource(day ? Resource.Drawable.dialog_background : Resource.Drawable.dialog_background_night);

                _mainLayout.SetBackgroundResource(day ? Resource.Drawable.layout_bl_background : Resource.Drawable.layout_bl_background_night);
            });
        }

        /// <summary>
        /// Tapping a row connects to it with the attempt counter reset; tapping the saved device
        /// does nothing.
        /// </summary>
        public void OnListAdapterItemClick(object sender, AdapterView.ItemClickEventArgs itemclickEvent)
        {
            if (!SupportBLE)
                return;

            TryCatchMethod.ActionTryCatch(() =>
            {
                var info = _mLeDeviceListAdapter.GetDeviceInfo(itemclickEvent.Position);
                var address = _mLeDeviceListAdapter.GetDeviceAddress(itemclickEvent.Position);

                if (info.Address != GetSavedDevice.Address)
                {
                    ConnectDevice(info, true);
                }
            });
        }

        /// <summary>
        /// Final step for every decoded button. A PTT press first broadcasts the music-service
        /// togglepause command through TRBOSOSService.
        /// </summary>
        private void SetButtonClick(ButtonType button)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                TryCatchMethod.ActionTryCatch(() =>
                {
                    if (button == ButtonType.PTT)
                    {
                        var action = new Intent("com.android.music.musicservicecommand.togglepause");

                        action.PutExtra("command", "togglepause");

                        TRBOSOSService.Instance.SendBroadcast(action);
                    }
                });

                // With the dialog closed, the button fires its app event and nothing is shown.
                if (_dialog == null)
                {
                    SetEvent(button);
                    return;
                }

                if (_text_Click == null)
                    return;

                // With the dialog open, only the button's localized name is shown. None shows
                // nothing but still restarts the reset timer, and any unlisted type shows
                // UnknownAction.
                string mes = string.Empty;
                switch (button)
                {
                    case ButtonType.SOS:
                        mes = Localize.CurrentLanguage.AlarmButton.ToUpper();
                        break;

                    case ButtonType.CH_NEXT:
                        mes = Localize.CurrentLanguage.ChNextButton;
                        break;

                    case ButtonType.CH_PREV:
                        mes = Localize.CurrentLanguage.ChPrevButton;
                        break;

                    case ButtonType.PTT:
                        mes = Localize.CurrentLanguage.PTTButton;
                        break;

                    case ButtonType.RELEACE:
                        mes = Localize.CurrentLanguage.PTTButton;
                        break;

                    case ButtonType.RTT:
                        mes = Localize.CurrentLanguage.Alarm_CallAlert;
                        break;
                    case ButtonType.None:
                        mes = string.Empty;
                        break;
                    default:
                        mes = Localize.CurrentLanguage.UnknownAction;
                        break;
                }

                if (!string.IsNullOrEmpty(mes))
                    _text_Click.Text = mes.ToUpper();

                StartPressTimer();
            });
        }

        private Action _scanTimer = null;
        private Action _pressTimer = null;

        private void StopScanTimer()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (_scanTimer != null)
                {
                    _mHandler.RemoveCallbacks(_scanTimer);
                }
            });
        }

        private void StopPressTimer()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (_pressTimer != null)
                {
                    _mHandler.RemoveCallbacks(_pressTimer);
                }
            });
        }

        /// <summary>
        /// Each call restarts the 1.5-second timer, so a button name stays visible until 1.5 s
        /// after the last press and then returns to the prompt.
        /// </summary>
        private void StartPressTimer()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                StopPressTimer();

                _pressTimer = () =>
                {
                    _text_Click.Text = Localize.CurrentLanguage.PressNow.ToUpper();
                };

                _mHandler.PostDelayed(_pressTimer, 1500);
            });
        }

        /// <summary>
        /// The Unpair button is visible only while DataValues holds a saved address.
        /// </summary>
        private void SetUnpaireState()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (_dialog == null || _unpaireBtn == null)
                    return;

                _unpaireBtn.Visibility = string.IsNullOrEmpty(GetSavedDevice.Address) ? ViewStates.Invisible : ViewStates.Visible;
            });
        }

        /// <summary>
        /// Fills every label from the current language. The remap link gets an underline span
        /// across its full length.
        /// </summary>
        private void SetTexts()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (_dialog == null)
                    return;

                _avaibleDevices.Text = Localize.CurrentLanguage.AvailableBleDevices;
                _textBleEvent.Text = Localize.CurrentLanguage.EventBLE;
                _texMain.Text = Localize.CurrentLanguage.Settings_RemapBleButtons;
                _remapButton.Visibility = ViewStates.Visible;

                var mes = Localize.CurrentLanguage.RemapButtonDefault;
                SpannableString content = new SpannableString(mes);
                content.SetSpan(new Android.Text.Style.UnderlineSpan(), 0, mes.Length, Android.Text.SpanTypes.ExclusiveExclusive);
                _remapButton.TextFormatted = content;
                _unpaireBtn.Text = Localize.CurrentLanguage.Unpair.ToUpper();
                _okBtn.Text = Localize.CurrentLanguage.Ok.ToUpper();
                _textTittle.Text = Localize.CurrentLanguage.FollowTheStepsBelow;
                _text_1.Text = Localize.CurrentLanguage.BleAccessoryText1;
                _text_2.Text = Localize.CurrentLanguage.BleAccessoryText2;
                _text_3.Text = Localize.CurrentLanguage.BleAccessoryText3;
                _text_Click.Text = Localize.CurrentLanguage.PressNow.ToUpper();
            });
        }

        /// <summary>
        /// Shows the active icon only while StateBleController holds; the blocked icon covers both
        /// the user's off choice and any missing prerequisite.
        /// </summary>
        private void SetBleStateUI()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                _enableButton?.SetImageResource(StateBleController ? Resource.Drawable.ic_bluetooth_activ_day : Resource.Drawable.ic_bluetooth_blocked_settings);
            });
        }

        /// <summary>
        /// Answer to RequestBLE's prompt: Canceled tears the connection down and any other result
        /// initializes. base.OnActivityResult runs afterwards, outside the try wrapper.
        /// </summary>
        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (requestCode == REQUEST_ENABLE_BT)
                {
                    if (resultCode == Result.Canceled)
                    {
                        UninitializeConnect();
                    }
                    else
                    {
                        InitializeConnect();
                    }
                }
            });

            base.OnActivityResult(requestCode, resultCode, data);
        }

        /// <summary>
        /// Clears the list and stops the scan before cancelling the dialog. _dialog is nulled last,
        /// so the dialog-guarded methods return to closed behaviour and button presses fire events
        /// again.
        /// </summary>
        private void CloseDialogBle()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                ClearList();

                StopScan();

                _dialog?.Cancel();
                _dialog = null;
            });
        }

        #endregion Scan UI
    }
}
