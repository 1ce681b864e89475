/*
 * Lists Bluetooth devices in an Android list. The device details are kept in a static dictionary
 * keyed by address, and a static list of addresses sets the display order. Because both
 * collections are static, every adapter instance shares and changes the same list. The add,
 * update, move and remove methods keep the two collections in step. They call NotifyDataSetChanged
 * only when something shown would change. GetView renders each row's name, connection state, icon
 * and battery level.
 */
using System;
using System.Collections.Generic;
using Android.Bluetooth;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using Android.Content;
using Android.OS;
using AndroidX.Fragment.App;
using AndroidX.AppCompat.App;
using GartaRo;

namespace GartaRo
{
    /// <summary>
    /// One device row; Battery is a percentage as text, and empty when unknown.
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
        /// Keyed by device address; it holds the data, while Addresses holds the order.
        /// </summary>
        public static Dictionary<string, DeviceInfo> MLeDevices = new Dictionary<string, DeviceInfo>();

        /// <summary>
        /// Display order; position N in the list is Addresses[N]. Each address should appear once
        /// here and once in MLeDevices.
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
        /// Removes the device from both collections; it refreshes only if the dictionary held it.
        /// Empty addresses are ignored.
        /// </summary>
        public void RemoveDevice(string address)
        {
            if (string.IsNullOrEmpty(address))
            {
                return;
            }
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
        /// Moves an address to the top and sets its state. For example, [A, B, C] becomes [C, A, B]
        /// for C. The address must already be in MLeDevices, because the indexer below throws
        /// otherwise.
        /// </summary>
        public void ToFirst(string address, State state)
        {
            if (string.IsNullOrEmpty(address))
            {
                return;
            }
            if (Addresses.Contains(address))
            {
                Addresses.Remove(address);
            }
            Addresses.Insert(0, address);
            MLeDevices[address].BluetoothState = state;
            NotifyDataSetChanged();
        }

        /// <summary>
        /// A new address is added at the end of the list. A known address is replaced, battery and
        /// type included, only when its name or state differs, so a change in battery or type alone
        /// is not stored here.
        /// </summary>
        public void AddDevice(DeviceInfo info)
        {
            if (string.IsNullOrEmpty(info.Address))
            {
                return;
            }
            bool isNeedRefresh = false;
            if (!MLeDevices.ContainsKey(info.Address))
            {
                isNeedRefresh = true;
                MLeDevices.Add(info.Address, info);
                Addresses.Add(info.Address);
            }
            else if (MLeDevices[info.Address].Name != info.Name
                || MLeDevices[info.Address].BluetoothState != info.BluetoothState)
            {
                MLeDevices[info.Address] = info;
                isNeedRefresh = true;
            }
            if (isNeedRefresh)
            {
                NotifyDataSetChanged();
            }
        }

        /// <summary>
        /// Refreshes only when the stored state actually changes.
        /// </summary>
        public void UpdateState(string address, State state)
        {
            if (string.IsNullOrEmpty(address))
            {
                return;
            }
            if (MLeDevices.ContainsKey(address))
            {
                if (MLeDevices[address].BluetoothState != state)
                {
                    MLeDevices[address].BluetoothState = state;
                    NotifyDataSetChanged();
                }
            }
        }

        /// <summary>
        /// Stores a positive level as text and zero or a negative level as empty, which hides the
        /// battery in GetView. For example, 85 when "85" is already stored causes no refresh.
        /// </summary>
        public void UpdateBattery(int value, string address)
        {
            if (string.IsNullOrEmpty(address))
            {
                return;
            }

            if (MLeDevices.ContainsKey(address))
            {
                if (MLeDevices[address].Battery != value.ToString())
                {
                    MLeDevices[address].Battery = value > 0 ? value.ToString() : string.Empty;
                    NotifyDataSetChanged();
                }
            }
        }

        public string GetBattetyValue(int position)
        {
            return GetDeviceInfo(position).Battery;
        }

        public string GetDeviceName(int position)
        {
            return GetDeviceInfo(position).Name;
        }

        public State GetDeviceState(int position)
        {
            return GetDeviceInfo(position).BluetoothState;
        }

        /// <summary>
        /// Resolves a list position to its address, then to its record; an out-of-range position
        /// throws.
        /// </summary>
        public DeviceInfo GetDeviceInfo(int position)
        {
            string address = Addresses[position];
            return MLeDevices[address];
        }

        public string GetDeviceAddress(int position)
        {
            return GetDeviceInfo(position).Address;
        }

        public void Clear()
        {
            MLeDevices.Clear();
            Addresses.Clear();
        }

        /// <summary>
        /// Taken from the dictionary, so it matches GetView's positions only while both collections
        /// hold the same addresses.
        /// </summary>
        public override int Count
        {
            get
            {
                return MLeDevices.Count;
            }
        }

        public override Java.Lang.Object GetItem(int position)
        {
            return (Java.Lang.Object)GetDeviceName(position);
        }

        /// <summary>
        /// The id is the position, so ids move when ToFirst reorders the list.
        /// </summary>
        public override long GetItemId(int position)
        {
            return position;
        }

        /// <summary>
        /// Follows the view-holder pattern: a row view is inflated once and its child views are
        /// kept in Tag, so recycled rows skip FindViewById.
        /// </summary>
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            // Fixed to true, so the night colours and drawables are always used.
            bool nightMode = true;
            Color activeColor = nightMode ? ColorInfo.ColorActiveBleNight : ColorInfo.ColorActiveBle;
            Color inactiveColor = nightMode ? ColorInfo.ColorInactiveBleNight : ColorInfo.ColorInactiveBle;

            ViewHolder viewHolder;

            if (convertView == null)
            {
                convertView = mInflator.Inflate(Resource.Layout.BlueToothDeviceItem, null);
                viewHolder = new ViewHolder();
                viewHolder.DeviceName = convertView.FindViewById<TextView>(Resource.Id.device_name);
                viewHolder.BatteryValue = convertView.FindViewById<TextView>(Resource.Id.battery_value);
                viewHolder.BatteryImage = convertView.FindViewById<ImageView>(Resource.Id.battery);
                viewHolder.Ico = convertView.FindViewById<LinearLayout>(Resource.Id.ico);
                convertView.Tag = viewHolder;
            }
            else
            {
                viewHolder = (ViewHolder)convertView.Tag;
            }

            string address = Addresses[position];
            DeviceInfo deviceInfo = GetDeviceInfo(position);
            string name = deviceInfo.Name;
            string battery = deviceInfo.Battery;
            State bluetoothState = deviceInfo.BluetoothState;
            var bleDeviceName = AndroidBase.VoiceBle.GetDevice(deviceInfo.Name);

            // A non-classic device that VoiceBle reports as DPGD684 gets "_LE" appended to its
            // name.
            if (deviceInfo.BleType != BluetoothDeviceType.Classic && bleDeviceName == BLEDeviceName.DPGD684)
            {
                name += "_LE";
            }

            if (name == null || name.Length <= 0)
            {
                name = Localize.CurrentLanguage.Unknown;
            }

            // The battery shows only for a connected device with a known level, for example "85%";
            // otherwise both battery views are hidden.
            if (bluetoothState == State.Connected && !string.IsNullOrEmpty(battery))
            {
                viewHolder.BatteryValue.Visibility = ViewStates.Visible;
                viewHolder.BatteryImage.Visibility = ViewStates.Visible;
                viewHolder.BatteryValue.Text = battery + "%";
            }
            else
            {
                viewHolder.BatteryValue.Visibility = ViewStates.Invisible;
                viewHolder.BatteryImage.Visibility = ViewStates.Invisible;
            }

            viewHolder.BatteryImage.ClearColorFilter();
            Color iconColor = nightMode ? Color.White : Color.Black;
            viewHolder.BatteryImage.SetColorFilter(iconColor);
            viewHolder.BatteryValue.SetTextColor(iconColor);

            // Adds a state suffix, for example "Name (Connected)" with the localized word. A
            // disconnected device is marked as paired when its address equals the saved
            // BluetoothAddress.
            switch (bluetoothState)
            {
                case State.Connecting:
                    viewHolder.Ico.SetBackgroundResource(
                nightMode ? Resource.Drawable.connecting_night : Resource.Drawable.connecting);
                    viewHolder.DeviceName.SetTextColor(activeColor);
                    name += " (" + Localize.CurrentLanguage.BleConnecting + ")";
                    break;
                case State.Connected:
                    viewHolder.Ico.SetBackgroundResource(
                        nightMode ? Resource.Drawable.connected_night : Resource.Drawable.connected);
                    viewHolder.DeviceName.SetTextColor(activeColor);
                    name += " (" + Localize.CurrentLanguage.BleConnected + ")";
                    break;
                case State.Disconnected:

                    if (!string.IsNullOrEmpty(DataValues.Instance.BluetoothAddress)
                        && address == DataValues.Instance.BluetoothAddress)
                    {
                        name += " (" + Localize.CurrentLanguage.BlePaired + ")";
                    }
                    viewHolder.Ico.SetBackgroundResource(
                nightMode ? Resource.Drawable.disconnected_night : Resource.Drawable.disconnected);
                    viewHolder.DeviceName.SetTextColor(inactiveColor);
                    break;
            }
            viewHolder.DeviceName.Text = name;

            return convertView;
        }

        /// <summary>
        /// Derives from Java.Lang.Object so that it can be stored in View.Tag.
        /// </summary>
        private class ViewHolder : Java.Lang.Object
        {
            public TextView DeviceName { get; set; }
            public TextView BatteryValue { get; set; }
            public ImageView BatteryImage { get; set; }
            public LinearLayout Ico { get; set; }
        }
    }
}
