using System.Collections.Generic;
using Android.App;
using Android.Bluetooth;
using Android.Content;
using Android.Telephony;
using AndroidBase;

namespace GartaRo
{
    /// <summary>
    /// Registers the broadcast receivers that the SOS service listens to while it runs: location
    /// providers, Bluetooth, do-not-disturb, time zone and language, the network, and the phone
    /// call state. Each receiver is registered once and kept until UnregisterReceivers.
    /// </summary>
    public class ReceiverController
    {
        static ReceiverController _instance;
        public static ReceiverController Instance
        {
            get
            {
                if (_instance == null) _instance = new ReceiverController();
                return _instance;
            }
        }

        readonly List<BroadcastReceiver> _registered = new List<BroadcastReceiver>();
        BluetoothRecever _bluetoothRecever;
        MyNetworkMonitor _networkMonitor;
        PhoneReceiver _phoneReceiver;
        bool? _bluetoothState;

        static Context ContextApp => (Context)TRBOSOSService.Instance ?? Application.Context;

        /// <summary>
        /// The Bluetooth adapter is on. Until the receiver reports a change the adapter is asked.
        /// </summary>
        public bool BluetoothState
        {
            get
            {
                if (_bluetoothState == null)
                {
                    TryCatchMethod.ActionTryCatch(() =>
                    {
                        _bluetoothState = BluetoothAdapter.DefaultAdapter?.IsEnabled ?? false;
                    });
                }
                return _bluetoothState ?? false;
            }
        }

        /// <summary>
        /// A Bluetooth device (headset or button) is connected.
        /// </summary>
        public bool DeviceState { get; private set; }

        void Register(BroadcastReceiver receiver, params string[] actions)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                var filter = new IntentFilter();
                foreach (var action in actions)
                {
                    filter.AddAction(action);
                }
                ContextApp.RegisterReceiver(receiver, filter);
                _registered.Add(receiver);
            });
        }

        public void RegisterReceivers()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (_bluetoothRecever != null) return;
                _bluetoothRecever = new BluetoothRecever();
                _bluetoothRecever.BluetoothConnected = (state) => _bluetoothState = state;
                _bluetoothRecever.DeviceConnected = (state) =>
                {
                    DeviceState = state;
                    EventManager.AudioDeviceConnected?.Invoke(state);
                };
                Register(_bluetoothRecever, BluetoothDevice.ActionAclConnected, BluetoothDevice.ActionAclDisconnected, BluetoothAdapter.ActionStateChanged);
                Register(new GPSReceiver(), GPSReceiver.ProvidersChanged);
                Register(new DontDisturbReceiver(), NotificationManager.ActionInterruptionFilterChanged);
                Register(new SettingsChanged(), Intent.ActionTimezoneChanged, Intent.ActionLocaleChanged);
            });
        }

        /// <summary>
        /// Network changes go to the reconnection logic through EventManager.ReachabilityChanged.
        /// </summary>
        public void RegisterConnectivityChange()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (_networkMonitor != null) return;
                _networkMonitor = new MyNetworkMonitor();
                Register(_networkMonitor, "android.net.conn.CONNECTIVITY_CHANGE");
            });
        }

        /// <summary>
        /// Follows the phone call state from now on and reports the present one, so the audio
        /// routing of the SIP sessions knows about a GSM call.
        /// </summary>
        public void SetCallState(Context context)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (_phoneReceiver == null)
                {
                    _phoneReceiver = new PhoneReceiver();
                    _phoneReceiver.PhoneAction = PhoneState;
                    Register(_phoneReceiver, TelephonyManager.ActionPhoneStateChanged);
                }
                var tm = (TelephonyManager)context.GetSystemService(Context.TelephonyService);
                PhoneState(tm.CallState);
            });
        }

        static void PhoneState(CallState state)
        {
            switch (state)
            {
                case CallState.Ringing:
                    EventManager.PhoneCallEvent?.Invoke(PhoneCall.Ringing);
                    break;
                case CallState.Offhook:
                    EventManager.PhoneCallEvent?.Invoke(PhoneCall.Start);
                    break;
                default:
                    EventManager.PhoneCallEvent?.Invoke(PhoneCall.End);
                    break;
            }
        }

        public void UnregisterReceivers()
        {
            foreach (var receiver in _registered)
            {
                TryCatchMethod.ActionTryCatch(() => ContextApp.UnregisterReceiver(receiver));
            }
            _registered.Clear();
            _bluetoothRecever = null;
            _networkMonitor = null;
            _phoneReceiver = null;
        }
    }
}
