using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Media;
using Android.OS;
using Android.Telephony;
using AndroidBase;

namespace GartaRo
{
    /// <summary>
    /// Registers at run time the broadcast receivers that have no manifest entry
    /// ([BroadcastReceiver]), each with the actions its OnReceive handles, and starts the small
    /// helper services (RunAppService, which registers CheckServiceReceiver, and
    /// MediaPlaybackService). The receivers that stand in both 005 and AndroidBase are
    /// AndroidBase's (hardware PTT keys go to its PttButtonReceiver, _pttButtonReceiver).
    /// </summary>
    public class ReceiverController
    {
        static ReceiverController _instance;
        public static ReceiverController Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new ReceiverController();
                }
                return _instance;
            }
        }

        public PttButtonReceiver _pttButtonReceiver;
        PTTHardButton _pttHardButton;
        BluetoothRecever _bluetoothRecever;
        AudioReceiver _audioReceiver;
        HeadsetReceiver _headsetReceiver;
        PhoneReceiver _phoneReceiver;
        BluetoothSCO _bluetoothSCO;
        ButtonReceive _buttonReceive;
        DontDisturbReceiver _dontDisturbReceiver;
        GPSReceiver _gpsReceiver;
        SettingsChanged _settingsChanged;
        LocaleChanged _localeChanged;
        StopServiceReceiver _stopServiceReceiver;
        MyNetworkMonitor _networkMonitor;
        MediaReceiver _mediaReceiver;

        readonly List<BroadcastReceiver> _registered = new List<BroadcastReceiver>();

        static Context AppContext => Application.Context;

        /// <summary>
        /// Bluetooth adapter on, and a Bluetooth device connected, as AndroidBase's BluetoothRecever
        /// last saw them.
        /// </summary>
        public bool BluetoothState => BluetoothRecever.BleAdapterState;
        public bool DeviceState => BluetoothRecever.ConnectedState;

        /// <summary>
        /// From API 33 the export flag is passed explicitly, as RunAppService does; Exported lets
        /// the vendors' key broadcasts reach the receivers.
        /// </summary>
        void AppRegisterReceiver(BroadcastReceiver receiver, IntentFilter filter)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (receiver == null || filter == null) return;
                if ((int)Build.VERSION.SdkInt >= 33) AndroidX.Core.Content.ContextCompat.RegisterReceiver(AppContext, receiver, filter, (int)ReceiverFlags.Exported);
                else AppContext.RegisterReceiver(receiver, filter);
                _registered.Add(receiver);
            });
        }

        void AppUnregisterReceiver(BroadcastReceiver receiver)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (receiver == null || !_registered.Contains(receiver)) return;
                _registered.Remove(receiver);
                AppContext.UnregisterReceiver(receiver);
            });
        }

        static IntentFilter Filter(params string[] actions)
        {
            var filter = new IntentFilter();
            foreach (var action in actions)
            {
                filter.AddAction(action);
            }
            return filter;
        }

        /// <summary>
        /// The adapter switched on or off: the beacon scan follows it (BeaconsController.StateEvent).
        /// </summary>
        static void BluetoothChanged(bool state) => EventManager.BeaconState?.Invoke(BeaconHardware.Bluetooth, state);

        public void RegisterReceivers()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                _pttButtonReceiver = new PttButtonReceiver();
                var pttFilter = _pttButtonReceiver.GetFilters();
                if (pttFilter != null)
                {
                    pttFilter.Priority = _pttButtonReceiver.GetPriority();
                    AppRegisterReceiver(_pttButtonReceiver, pttFilter);
                }
                _pttHardButton = new PTTHardButton(_pttButtonReceiver);
                AppRegisterReceiver(_pttHardButton, _pttHardButton.GetFilters());
            });
            TryCatchMethod.ActionTryCatch(() =>
            {
                _bluetoothRecever = new BluetoothRecever();
                BluetoothRecever.BluetoothConnected -= BluetoothChanged;
                BluetoothRecever.BluetoothConnected += BluetoothChanged;
                AppRegisterReceiver(_bluetoothRecever, Filter(Android.Bluetooth.BluetoothDevice.ActionAclConnected,
                    Android.Bluetooth.BluetoothDevice.ActionAclDisconnected,
                    Android.Bluetooth.BluetoothHeadset.ActionConnectionStateChanged,
                    Android.Bluetooth.BluetoothAdapter.ActionStateChanged,
                    Intent.ActionHeadsetPlug));
            });
            TryCatchMethod.ActionTryCatch(() =>
            {
                _audioReceiver = new AudioReceiver();
                AppRegisterReceiver(_audioReceiver, Filter("android.media.VOLUME_CHANGED_ACTION"));

                _headsetReceiver = new HeadsetReceiver();
                _headsetReceiver.HeadsetConnected = HeadsetConnected;
                AppRegisterReceiver(_headsetReceiver, Filter(AudioManager.ActionHeadsetPlug));

                _bluetoothSCO = new BluetoothSCO();
                AppRegisterReceiver(_bluetoothSCO, Filter(AudioManager.ActionScoAudioStateUpdated));
            });
            TryCatchMethod.ActionTryCatch(() =>
            {
                _phoneReceiver = new PhoneReceiver();
                _phoneReceiver.PhoneAction = PhoneStateChanged;
                AppRegisterReceiver(_phoneReceiver, Filter("android.intent.action.PHONE_STATE", "android.intent.action.NEW_OUTGOING_CALL"));
            });
            TryCatchMethod.ActionTryCatch(() =>
            {
                _buttonReceive = new ButtonReceive();
                AppRegisterReceiver(_buttonReceive, Filter(Intent.ActionCloseSystemDialogs));

                _dontDisturbReceiver = new DontDisturbReceiver();
                AppRegisterReceiver(_dontDisturbReceiver, Filter(NotificationManager.ActionInterruptionFilterChanged));

                _gpsReceiver = new GPSReceiver();
                AppRegisterReceiver(_gpsReceiver, Filter(Android.Locations.LocationManager.ProvidersChangedAction));

                _settingsChanged = new SettingsChanged();
                AppRegisterReceiver(_settingsChanged, Filter(Intent.ActionTimezoneChanged, Intent.ActionLocaleChanged));

                _localeChanged = new LocaleChanged();
                AppRegisterReceiver(_localeChanged, Filter(Intent.ActionLocaleChanged));

                _stopServiceReceiver = new StopServiceReceiver();
                AppRegisterReceiver(_stopServiceReceiver, Filter(StopServiceReceiver.RestartAppString, StopServiceReceiver.RestartByTimeString));
            });
            RegisterConnectivityChange();
        }

        /// <summary>
        /// Every receiver registered here is removed; the helper services are stopped by their own
        /// Stop calls.
        /// </summary>
        public void UnregisterReceivers()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                foreach (var receiver in _registered.ToArray())
                {
                    AppUnregisterReceiver(receiver);
                }
                _registered.Clear();
                _pttButtonReceiver = null;
                _pttHardButton = null;
                _networkMonitor = null;
                _mediaReceiver = null;
            });
        }

        /// <summary>
        /// A new monitor replaces the old one; its first (sticky) broadcast is skipped by the
        /// monitor itself.
        /// </summary>
        public void RegisterConnectivityChange()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                AppUnregisterReceiver(_networkMonitor);
                _networkMonitor = new MyNetworkMonitor();
                AppRegisterReceiver(_networkMonitor, Filter("android.net.conn.CONNECTIVITY_CHANGE"));
            });
        }

        public void RegisterServiceRunApp()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                AppContext.StartService(new Intent(AppContext, typeof(RunAppService)));
            });
        }

        public void StopServiceRunApp()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                AppContext.StopService(new Intent(AppContext, typeof(RunAppService)));
            });
        }

        public void RegisterServiceMedia()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (_mediaReceiver == null)
                {
                    _mediaReceiver = new MediaReceiver();
                    AppRegisterReceiver(_mediaReceiver, Filter(Intent.ActionMediaButton));
                }
                AppContext.StartService(new Intent(AppContext, typeof(MediaPlaybackService)));
            });
        }

        public void StopServiceMedia()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                AppUnregisterReceiver(_mediaReceiver);
                _mediaReceiver = null;
                AppContext.StopService(new Intent(AppContext, typeof(MediaPlaybackService)));
            });
        }

        /// <summary>
        /// Reads the phone's call state now (before a connection starts) and passes it on as a
        /// phone state broadcast would.
        /// </summary>
        public void SetCallState(Context context)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                var manager = (TelephonyManager)(context ?? AppContext).GetSystemService(Context.TelephonyService);
                PhoneStateChanged(manager.CallState);
            });
        }

        void PhoneStateChanged(CallState callState)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                switch (callState)
                {
                    case CallState.Ringing:
                        EventManager.PhoneCallEvent?.Invoke(PhoneCall.IncomingCall);
                        break;
                    case CallState.Offhook:
                        EventManager.PhoneCallEvent?.Invoke(PhoneCall.Start);
                        break;
                    default:
                        EventManager.PhoneCallEvent?.Invoke(PhoneCall.End);
                        break;
                }
            });
        }

        void HeadsetConnected(bool state)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                MainController.Instance.SessionVoice.SetLoudspeakerStatus(state ? AudioDeviceType.WiredHeadset : AudioDeviceType.Speaker, false);
            });
        }
    }
}
