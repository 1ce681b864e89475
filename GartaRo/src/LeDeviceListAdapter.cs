/*
 * Lists Bluetooth devices in a ListView, keyed by device address. Device data lives in two static
 * collections that every adapter instance shares: a dictionary from address to DeviceInfo, and an
 * address list that sets the display order. A position is resolved by indexing the address list
 * and then looking up the dictionary, so the two must hold the same addresses. The add, update and
 * remove methods keep both in step and call NotifyDataSetChanged when shown data changes. GetView
 * builds each row's label from the name and state suffixes, and shows the battery only for
 * connected devices.
 */
using System;
using Android.Content;
using Android.Views;
using Android.Widget;
using AndroidBase;
using Android.Bluetooth;
using System.Collections.Generic;

namespace GartaRo
{
    /// <summary>
    /// Per-device record. Battery holds the percentage as text, or an empty string when there is no
    /// positive reading.
    /// </summary>
    public class DeviceInfo
    {
        public string Address;
        public string Name;
        public State BluetoothState;
        public string Battery;
        public BluetoothDeviceType BleType;
    }

    public class LeDeviceListAdapter : BaseAdapter
    {

        /// <summary>
        /// Static, so all instances see and change the same devices.
        /// </summary>
        public static Dictionary<string, DeviceInfo> MLeDevices = new Dictionary<string, DeviceInfo>();

        /// <summary>
        /// Display order: position i shows the device at Addresses[i].
        /// </summary>
        public static List<string> Addresses = new List<string>();

        private LayoutInflater mInflator;

        private Context context;
    
        public LeDeviceListAdapter(Context c)
        {
            context = c;
            mInflator = LayoutInflater.From(context);
        }

        /// <summary>
        /// Removes the address from both collections. A refresh is triggered only when the
        /// dictionary held it.
        /// </summary>
        public void RemoveDevice(string address) 
        {
            if (string.IsNullOrEmpty(address)) return;

            if (MLeDevices.ContainsKey(address)) 
            {
                MLeDevices.Remove(address);
                NotifyDataSetChanged();
            }

            if (Addresses.Contains(address))
            {
                Addresses.Remove(address);
            }
        }

        /// <summary>
        /// Moves an address to the front of the display order and sets its state. For example, [A,
        /// B, C] with C becomes [C, A, B].
        /// </summary>
        public void ToFirst(string address, State state) 
        {
            if (string.IsNullOrEmpty(address)) return;

            if (Addresses.Contains(address))
            {
                Addresses.Remove(address);
            }

            Addresses.Insert(0, address); 
            // The address must already be in the dictionary, otherwise the indexer throws
            // KeyNotFoundException.
            MLeDevices[address].BluetoothState = state;
            NotifyDataSetChanged();
        }

        /// <summary>
        /// A missing address is logged and the device is skipped. A new address is appended to the
        /// end of the display order. A known address is replaced only when its name or state
        /// differs, so a change in battery or type alone keeps the stored record.
        /// </summary>
        public void AddDevice(DeviceInfo info)
        {
            if (string.IsNullOrEmpty(info.Address))
            {
                var errors = "AddDevice address==null, name=" + info.Name;
                EventManager.AddLog(errors, LogsState.Service);
            }
            if (string.IsNullOrEmpty(info.Address)) return;

            var changed = false;

            if (!MLeDevices.ContainsKey(info.Address))
            {
                var debug = "AddDevice name=" + info.Name + "  address=" + info.Address + "  type=" + info.BleType.ToString();
                EventManager.AddLog(debug, LogsState.Service);
                changed = true;
                MLeDevices.Add(info.Address, info);
                Addresses.Add(info.Address);
            }
            else 
            {
                if ((MLeDevices[info.Address].Name != info.Name) || (MLeDevices[info.Address].BluetoothState != info.BluetoothState))
                {
                    MLeDevices[info.Address] = info;
                    changed = true;
                }
            }
             // Refreshes the list only when something visible was added or replaced.
             if (changed) NotifyDataSetChanged();            
        }

        public void UpdateState(string address, State state) 
        {
            if (string.IsNullOrEmpty(address)) return;

            // Unknown addresses are ignored, and an unchanged state triggers no refresh.
            if (MLeDevices.ContainsKey(address) && (MLeDevices[address].BluetoothState != state))
            {
                MLeDevices[address].BluetoothState = state;
                NotifyDataSetChanged();   
            }
        }

        /// <summary>
        /// A value of 0 or below is stored as empty, which GetView treats as no reading. For
        /// example, 75 is stored as "75" and shown as "75%".
        /// </summary>
        public void UpdateBattery(int value, string address) 
        {
            if (string.IsNullOrEmpty(address)) return;

            if (MLeDevices.ContainsKey(address) && (MLeDevices[address].Battery != value.ToString()))
            {
                MLeDevices[address].Battery = value > 0 ? value.ToString() : string.Empty;
                NotifyDataSetChanged();
            } 
        }

        public string GetBattetyValue(int position) 
        {
            var info = GetDeviceInfo(position);
            return info.Battery;
        }

        public string GetDeviceName(int position) 
        {
            var info = GetDeviceInfo(position);
            return info.Name;
        }

        public State GetDeviceState(int position) 
        {
            var info = GetDeviceInfo(position);
            return info.BluetoothState;
        }

        /// <summary>
        /// Looks up the address at the position, then the device record. A position out of range or
        /// an address missing from the dictionary throws.
        /// </summary>
        public DeviceInfo GetDeviceInfo(int position) 
        {
            var address = Addresses[position];
            var item = MLeDevices[address];
            return item;
        }

        public string GetDeviceAddress(int position) 
        {
            var info = GetDeviceInfo(position);
            return info.Address;
        }

        public void Clear()
        {
            MLeDevices.Clear();
            Addresses.Clear();
        }

        /// <summary>
        /// Counted from the dictionary while positions index Addresses, so both must stay the same
        /// size.
        /// </summary>
        public override int Count => MLeDevices.Count;

        public override Java.Lang.Object GetItem(int position)
        {
            // Returns the device name; the string is converted to a Java object for the base
            // adapter.
            return GetDeviceName(position);
        }

        public override long GetItemId(int position)
        {
            return position;
        }
        
        /// <summary>
        /// Extends Java.Lang.Object so it can be stored in View.Tag and recovered when a row is
        /// recycled.
        /// </summary>
        private class ViewHolder : Java.Lang.Object
        {
            public TextView DeviceName { get; set; }

            public TextView BatteryValue { get; set; }

            public ImageView BatteryImage { get; set; }

            public LinearLayout Ico { get; set; }
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var nigthMode = MainController.Instance.NightMode;
            ViewHolder holder;

            var activeColor = nigthMode ? ColorInfo.ColorActiveBleNight : ColorInfo.ColorActiveBle;
            var inactiveColor = nigthMode ? ColorInfo.ColorInactiveBleNight : ColorInfo.ColorInactiveBle;

            // The first use of a row finds the child views once. Recycled rows reuse the holder
            // kept in Tag.
            if (convertView == null)
            {
                convertView = mInflator.Inflate(Resource.Layout.itemListView, null);
                holder = new ViewHolder();
                holder.DeviceName = convertView.FindViewById<TextView>(Resource.Id.device_name);
                holder.BatteryValue = convertView.FindViewById<TextView>(Resource.Id.batteryValue);
                holder.BatteryImage = convertView.FindViewById<ImageView>(Resource.Id.batteryImage);
                holder.Ico = convertView.FindViewById<LinearLayout>(Resource.Id.ico);

                convertView.Tag = holder;
            }
            else
            {
                holder = (ViewHolder)convertView.Tag;
            }

            var address = Addresses[position];
            var info = GetDeviceInfo(position);
            var name = info.Name;
            var battery = info.Battery;
            var state = info.BluetoothState;

            var type = VoiceBle.GetDevice(info.Name);

            // Non-Classic devices whose name maps to the Xiaomi type get "_LE" added, so the LE
            // entry is told apart from the Classic one.
            if ((info.BleType != BluetoothDeviceType.Classic) && (type == BLEDeviceName.Xiaomi))
            {
                name += "_LE";
            }

            // A null or empty name shows the localized Unknown label instead.
            if (name == null || name.Length <= 0)
            {
                name = Localize.CurrentLanguage.Unknown;
            }

            // The battery shows only when the device is connected and a reading exists. Invisible
            // keeps its space, so the row layout does not shift.
            if ((state == Android.Bluetooth.State.Connected) && !string.IsNullOrEmpty(battery))
            {
                holder.BatteryValue.Visibility = ViewStates.Visible;
                holder.BatteryImage.Visibility = ViewStates.Visible;
                holder.BatteryValue.Text = battery + "%";
            }
            else
            {
                holder.BatteryValue.Visibility = ViewStates.Invisible;
                holder.BatteryImage.Visibility = ViewStates.Invisible;
            }

            // Clears any earlier filter before applying the day or night tint.
            holder.BatteryImage.ClearColorFilter();
            var batteryColor = nigthMode ? Android.Graphics.Color.White : Android.Graphics.Color.Black;
            
            holder.BatteryImage.SetColorFilter(batteryColor);
            holder.BatteryValue.SetTextColor(batteryColor);

            // States not listed here leave the icon and name colour as the recycled row had them.
            switch (state)
            {
                case Android.Bluetooth.State.Connecting:
                    holder.Ico.SetBackgroundResource(nigthMode ? Resource.Drawable.bluetooth_connecting_night : Resource.Drawable.bluetooth_connecting);
                    holder.DeviceName.SetTextColor(activeColor);
                    name += " (" + Localize.CurrentLanguage.BleConnecting + ")";
                    break;
                case Android.Bluetooth.State.Connected:
                    holder.Ico.SetBackgroundResource(nigthMode ? Resource.Drawable.bluetooth_connected_night : Resource.Drawable.bluetooth_connected);
                    holder.DeviceName.SetTextColor(activeColor);
                    name += " (" + Localize.CurrentLanguage.BleConnected + ")";
                    break;
                case Android.Bluetooth.State.Disconnected:
                    // A disconnected device whose address matches the stored Bluetooth address is
                    // labelled as paired.
                    if (!string.IsNullOrEmpty(DataValues.Instance.BluetoothAddress) && (address == DataValues.Instance.BluetoothAddress))
                    {
                        name += " (" + Localize.CurrentLanguage.BlePaired + ")";
                    }
                    holder.Ico.SetBackgroundResource(nigthMode ? Resource.Drawable.bluetooth_not_connected_night : Resource.Drawable.bluetooth_not_connected);
                    holder.DeviceName.SetTextColor(inactiveColor);
                    break;
            }

            holder.DeviceName.Text = name;

            return convertView;
        }

    }
}
