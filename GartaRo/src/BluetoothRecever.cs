/*
 * Three broadcast receivers turn system intents into app callbacks. MyNetworkMonitor raises
 * EventManager.ReachabilityChanged on connectivity broadcasts, but only after it has received one
 * intent. PhoneReceiver reports the current call state through PhoneAction. BluetoothRecever turns
 * ACL and adapter-state broadcasts into DeviceConnected and BluetoothConnected callbacks. The
 * receivers share no state; each callback is null-checked, so one left unassigned is skipped.
 */
using Android.Bluetooth;
using Android.Content;
using Android.OS;
using Android.Telephony;
using Android.Views;
using Java.Lang;
using Java.Util;

using GartaRo;
using static GartaRo.MainController;
using System;
using Android.Net;
using Android.Runtime;
using ZTEGota;

namespace GartaRo
{
    public class MyNetworkMonitor : BroadcastReceiver
    {
        public const string ConnectivityChange = "android.net.conn.CONNECTIVITY_CHANGE";

        /// <summary>
        /// False until the first OnReceive call finishes, whatever that intent's action was.
        /// </summary>
        bool inited;
        public MyNetworkMonitor() : base()
        {
            inited = false;
        }
         
        public override void OnReceive(Context context, Intent intent)
        {
            string action = intent.Action;


            // The first intent received only sets inited and raises nothing. Every later
            // connectivity intent raises the event, matched without regard to case.
            if (inited && ConnectivityChange.Equals(action, StringComparison.OrdinalIgnoreCase))
            {
                EventManager.ReachabilityChanged?.Invoke();
            }
            inited = true;
        }
    }
    public class PhoneReceiver : BroadcastReceiver
    {
        public const string PhoneState = "android.intent.action.PHONE_STATE";
        public const string OutCall = "android.intent.action.NEW_OUTGOING_CALL";
        /// <summary>
        /// Gets the call state read from TelephonyManager at the moment of the broadcast. Nothing
        /// from the intent's extras is passed on.
        /// </summary>
        public Action<CallState> PhoneAction;

        public override void OnReceive(Context context, Intent intent)
        {
            string action = intent.Action;
            try
            {
                // Any non-null action, outgoing call or phone-state change, triggers the same
                // lookup. The callback therefore sees the state current when the broadcast
                // arrives.
                if (action != null)
                {
                    var manager = (TelephonyManager)context.GetSystemService(Context.TelephonyService);
                    CallState callState = manager.CallState;
                    PhoneAction?.Invoke(callState);
                }
            }
            catch (System.Exception e)
            {
                var tr = e.StackTrace;
                // Only the stack trace is logged, not the exception message.
                MainController.Instance.AddLog(tr);
            }
        }
    }

    public class BluetoothRecever : BroadcastReceiver
    {
        /// <summary>
        /// Receives true on an ACL connect and false on an ACL disconnect or when the adapter
        /// reports state 10 or 0.
        /// </summary>
        public Action<bool> DeviceConnected;
        /// <summary>
        /// Receives the adapter on/off result from STATE_CHANGED broadcasts.
        /// </summary>
        public Action<bool> BluetoothConnected;

        public BluetoothRecever() : base() { }
        public override void OnReceive(Context context, Intent intent)
        {
            try
            {
                string action = intent.Action;

                if (action != null)
                {
                    switch (action)
                    {
                        case "android.bluetooth.device.action.ACL_CONNECTED":
                            DeviceConnected?.Invoke(true);
                            break;
                        case "android.bluetooth.device.action.ACL_DISCONNECTED":
                            DeviceConnected?.Invoke(false);
                            break;
                        case "android.bluetooth.adapter.action.STATE_CHANGED":
                            // A missing state extra reads as 0, which is handled like 10: both
                            // callbacks get false.
                            switch (intent.GetIntExtra("android.bluetooth.adapter.extra.STATE", 0))
                            {
                                case 10:
                                    BluetoothConnected?.Invoke(false);
                                    DeviceConnected?.Invoke(false);
                                    break;
                                // State 12 reports only the adapter as on. A device counts as
                                // connected only once an ACL_CONNECTED intent arrives.
                                case 12:
                                    BluetoothConnected?.Invoke(true);
                                    break;
                                case 0:
                                    BluetoothConnected?.Invoke(false);
                                    DeviceConnected?.Invoke(false);
                                    break;
                                default:
                                    break;
                            }
                            break;
                        default:
                            break;
                    }
                }
            }
            catch
            {
            }
        }


    }
}
