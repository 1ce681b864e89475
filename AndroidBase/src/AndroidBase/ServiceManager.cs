/*
 * Turns GATT-related broadcasts into C# events. MakeGattUpdateIntentFilter builds a filter listing
 * the five actions, and can be passed when registering this receiver. OnReceive matches the
 * incoming action and raises one of three events along with the device address extra. Connection
 * state goes out as a numeric code, while device data and battery readings go out as strings.
 */
using System;
using Android.Content;

namespace AndroidBase
{
    public class ServiceManager : BroadcastReceiver
    {
        public event Action<string, int> OnReceiveServiceEvent;//0 disconnect ,2 connect
        public event Action<string, string> OnReceiveDataEvent;//Data Response
        public event Action<string, string> OnReceiveDataBattery;//Battery

        public static IntentFilter MakeGattUpdateIntentFilter()
        {
            var intentFilter = new IntentFilter();
            intentFilter.AddAction("com.ralrenex.trbosos.ACTION_GATT_CONNECTED");
            intentFilter.AddAction("com.ralrenex.trbosos.ACTION_GATT_DISCONNECTED");
            intentFilter.AddAction("com.ralrenex.trbosos.ACTION_GATT_SERVICES_DISCOVERED");
            intentFilter.AddAction("com.ralrenex.trbosos.ACTION_DATA_RESPONSE");
            intentFilter.AddAction("com.ralrenex.trbosos.ACTION_DATA_BATTERY");

            return intentFilter;
        }

        public override void OnReceive(Context context, Intent intent)
        {
            var action = intent.Action;
            string data = string.Empty;
            // The address is read before branching, so every event gets it; if the extra is
            // absent, GetStringExtra yields null.
            var MacAddress = intent.GetStringExtra("com.vsnmobil.vsnconnect.EXTRA_ADDRESS");
            if (action == "com.ralrenex.trbosos.ACTION_GATT_CONNECTED")
            {
                OnReceiveServiceEvent?.Invoke(MacAddress, 2);
            }
            else if (action == "com.ralrenex.trbosos.ACTION_GATT_DISCONNECTED")
            {
                OnReceiveServiceEvent?.Invoke(MacAddress, 0);
            }
            else if (action == "com.ralrenex.trbosos.ACTION_GATT_SERVICES_DISCOVERED")
            {
                // Code 1 marks service discovery, which sits between the 0 and 2 codes noted on
                // the event.
                OnReceiveServiceEvent?.Invoke(MacAddress, 1);
            }
            // Response received from the devices.
            else if (action == "com.ralrenex.trbosos.ACTION_DATA_RESPONSE")
            {
                data = intent.GetStringExtra("com.vsnmobil.vsnconnect.EXTRA_DATA");

                OnReceiveDataEvent?.Invoke(MacAddress, data);
            }else if (action == "com.ralrenex.trbosos.ACTION_DATA_BATTERY")
            {
                var battery = intent.GetStringExtra("com.vsnmobil.vsnconnect.EXTRA_DATA");
                
                // Unlike the data event, this passes the battery value first and the address
                // second, so handlers must take the arguments in that order.
                OnReceiveDataBattery?.Invoke(battery, MacAddress);
            }
        }
    }
}
