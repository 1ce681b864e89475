/*
 * Picks icon paths and hex color strings for radios, groups, dispatchers, beacons and jobs,
 * reading the live lists in AppData. GetIco chooses the image and, for groups, asks GetGroupIco
 * for the tint and bar color. GetIcoStateColor derives a radio's or beacon's status color and
 * state from alarms, activity and location data. Group colors are handed out per target system
 * from a five-entry palette held in static fields, so they are shared by every caller and stay
 * fixed once assigned.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class DataImageBase
{
	public class GroupTypeColor
	{
		public  string PTTIcoColor;
		public string MenuIcoColor;
		public string BarColor;
	}

	/// <summary>
	/// Maps each target system to its palette entry; GetGroupIco fills it lazily, and nothing here
	/// removes entries.
	/// </summary>
	protected static Dictionary<string, GroupTypeColor> _groupColors = new Dictionary<string, GroupTypeColor>();
	/// <summary>
	/// Next palette index to hand out, wrapping to 0 after the last entry.
	/// </summary>
	protected static int _indexGroupIco = 0;
	private static readonly List<GroupTypeColor> _pathGroupIcoColor = new List<GroupTypeColor>
	{
		new GroupTypeColor
		{
			MenuIcoColor = "a2d366",
			PTTIcoColor = "79b33d",
			BarColor = "a2d366"
		},
		new GroupTypeColor
		{
			MenuIcoColor = "4fc0e8",
			PTTIcoColor = "299ed2",
			BarColor = "4fc0e8"
		},
		new GroupTypeColor
		{
			MenuIcoColor = "ffce55",
			PTTIcoColor = "f6ad2a",
			BarColor = "ffce55"
		},
		new GroupTypeColor
		{
			MenuIcoColor = "ec87bf",
			PTTIcoColor = "cf5b9d",
			BarColor = "ec87bf"
		},
		new GroupTypeColor
		{
			MenuIcoColor = "48cf9a",
			PTTIcoColor = "25ae7d",
			BarColor = "48cf9a"
		}
	};

	public static string ColorGpsOnGreen = "99cc00";
	public static string ColorBeaconYelow = "ffbb00";
	public static string ColorDND = "ff6600";
	public static string ColorGpsOffBlue = "0099ff";
	public static string ColorAlarmRed = "dd4336";
	public static string ColorDisconnectGrey = "888888";
	public static string ColorDispatcherDarkGreen = "266a2e";

	public static string GetIco(string uniqueKey, TypeSwich typeIco, ref string colorIco, bool PTT = false)
	{
		// The local ico receives the bar color, which is then discarded; callers of this overload
		// get only the icon and its color.
		string ico = "";
		colorIco = "";
		return GetIco (uniqueKey, typeIco, ref ico, ref colorIco, PTT);
	}

	public static string GetIco(string uniqueKey, TypeSwich typeIco, ref string colorBar, ref string colorIco, bool PTT = false)
	{
		string ico = "";
		// colorIco is reset, but colorBar is only written for groups, so other types leave the
		// caller's value as it was.
		colorIco = "";

		switch (typeIco)
		{
		case TypeSwich.Radio:
			// A radio missing from RadioList, or one with no stored icon, falls back to the
			// default radio image.
			if (AppData.RadioList.ContainsKey (uniqueKey)) {
				
				ico = AppData.RadioList [uniqueKey].IcoPath;
			}
			if (string.IsNullOrEmpty (ico))
				ico = "table_Item_Icons/db586d40-5d72-4d1b-ab5b-edf982c51e40.png";
			break;
		case TypeSwich.Group:
			ico = "table_Item_Icons/white.png";
			// Groups share one white image, which is tinted with the returned color.
			colorIco = GetGroupIco (uniqueKey, PTT, ref colorBar);
				break;
		case TypeSwich.Dispatcher:
			ico = "table_Item_Icons/dispatcher.png";
			break;
		case TypeSwich.unknown:
			ico = "table_Item_Icons/info2.png";
			colorIco = ColorDispatcherDarkGreen;
			break;
		// Covers None and any unlisted value; Beacon below still gets its own case because case
		// order does not matter in a C# switch.
		default:
			ico = "table_Item_Icons/info2.png";
			colorIco = ColorDispatcherDarkGreen;
			break;
		case TypeSwich.Beacon:
			ico = "table_Item_Icons/ibeacon_map.png";
			break;
		}
		return ico;
	}

	public static string GetIcoState (string uniqueKey, TypeSwich typeUser)
	{
		// The state out-parameter is thrown away; only the color is returned.
		StateIco stateIco = StateIco.inactive;
		return GetIcoStateColor (uniqueKey, typeUser, ref stateIco);
	}

	/// <summary>
	/// New, Assigned and Unassigned share one image, as do Cancelled and Rejected; any other state
	/// gives an empty path.
	/// </summary>
	public static string GetJobIco (JobStateType state)
	{
		switch (state)
		{
		case JobStateType.New:
			return "ico/task/_005.png";
		case JobStateType.Assigned:
			return "ico/task/_005.png";
		case JobStateType.Cancelled:
			return "ico/task/_002.png";
		case JobStateType.Completed:
			return "ico/task/_004.png";
		case JobStateType.InProgress:
			return "ico/task/clock.png";
		case JobStateType.Rejected:
			return "ico/task/_002.png";
		case JobStateType.Unassigned:
			return "ico/task/_005.png";
		case JobStateType.Removed:
			return "ico/task/delete.png";
		case JobStateType.Accepted:
			return "ico/task/_003.png";
		default:
			return "";
		}
	}

	/// <summary>
	/// Returns a hex color and sets icoState; for Group, None and unknown, icoState is left as the
	/// caller passed it.
	/// </summary>
	public static string GetIcoStateColor (string uniqueKey, TypeSwich typeUser,  ref StateIco icoState)
	{
		RadioType currRadio = null;
		switch (typeUser)
		{
		case TypeSwich.Radio:
			currRadio = null;
			icoState = StateIco.inactive;
			var color = ColorDisconnectGrey;

			if (!AppData.RadioList.ContainsKey (uniqueKey)) {
				icoState = StateIco.inactive;
				return ColorDisconnectGrey;
			}

			currRadio = AppData.RadioList[uniqueKey];

			// Alarm outranks every other state and is written back to the radio's Alarm flag, so
			// the radio stays red while that flag is set, even without a register entry.
			if (AppData.RegisterAlarmsList.ContainsKey (uniqueKey) || currRadio.Alarm) {
				currRadio.Alarm = true;
				color = ColorAlarmRed;
				icoState = StateIco.alarm;
				return color;
			} 

			// An inactive radio keeps the grey color and the inactive state.
			if (currRadio.State != RadioState.Active) {
				return color;
			}

			// Indoors a beacon wins over GPS. Otherwise a reliable GPS fix gives green, and with
			// neither, a beacon still gives yellow and no beacon gives blue.
			if (AppData.CurrentLocationType == LocationTypePriority.Indoor && !string.IsNullOrEmpty (currRadio.BeaconId)) {
				icoState = StateIco.withBeacon;
				color = ColorBeaconYelow;
			} else if (!string.IsNullOrEmpty (currRadio.MapInfo) && LocationConvertor.GetReliableLocation (currRadio.MapInfo)) {
				icoState = StateIco.withGps;
				color = ColorGpsOnGreen;
			} else {
				icoState = (!string.IsNullOrEmpty (currRadio.BeaconId)) ? StateIco.withBeaconGpsOff : StateIco.gpsOff;
				color = (!string.IsNullOrEmpty (currRadio.BeaconId)) ? ColorBeaconYelow : ColorGpsOffBlue;
			}
			return color;
		case TypeSwich.Group:
				return "";
		case TypeSwich.Beacon:
			color = ColorGpsOffBlue;
			icoState = StateIco.BeaconWithoutRadio;

			// A beacon with no registered radios stays blue. With radios it is yellow unless any
			// of them is alarmed, which turns it red and stops the scan.
			if (AppData.BeaconRegisterList.ContainsKey (uniqueKey) && AppData.BeaconRegisterList[uniqueKey].Radios.Count > 0) {
				color = ColorBeaconYelow;
				icoState = StateIco.BeaconWithRadio;

				foreach (var rID in AppData.BeaconRegisterList[uniqueKey].Radios) {

					var currRadioKey = rID.ToString ();

					if (AppData.RegisterAlarmsList.ContainsKey (currRadioKey) || 
						(AppData.RadioList.ContainsKey (currRadioKey) && AppData.RadioList [currRadioKey].Alarm)) {
						color = ColorAlarmRed;
						icoState = StateIco.BeaconAlarm;
						break;
					}
				}
			}
			return color;
		case TypeSwich.Dispatcher:
				var currColor = "";

				// The null check matters because Dictionary.ContainsKey throws on a null key.
				if (uniqueKey != null && AppData.DispatcherList.ContainsKey (uniqueKey) && 
					AppData.DispatcherList [uniqueKey].State == RadioState.Active) {
					icoState = StateIco.active;
					currColor = ColorDispatcherDarkGreen;
				} else {
					icoState = StateIco.inactive;
					currColor = ColorDisconnectGrey;
				}

				return currColor;
		case TypeSwich.None:
			return "ffffff";
		case TypeSwich.unknown:
			return "ffffff";
		default:
				return "";
		}
	}

	/// <summary>
	/// Returns the icon tint and writes colorBar; a group missing from GroupList gets grey with bar
	/// "A7A7A7".
	/// </summary>
	private static string GetGroupIco (string uniqueKey, bool PTT, ref string colorBar)
	{
		string ico = "";
		if (AppData.GroupList.ContainsKey (uniqueKey)) {
			
			string targetSystem = AppData.GroupList [uniqueKey].TargetSystem;

			if (_groupColors.ContainsKey (targetSystem)) {
				ico = PTT ? _groupColors [targetSystem].PTTIcoColor : _groupColors [targetSystem].MenuIcoColor;
				colorBar = _groupColors [targetSystem].BarColor;

				// For an already assigned system, an inactive group turns both the tint and the
				// bar grey.
				if (AppData.GroupList [uniqueKey].State != RadioState.Active) {
					ico = ColorDisconnectGrey;
					colorBar = "A7A7A7";
				}

				return ico;
			} else {
				// The first time a target system is seen it takes the next palette entry. For
				// example, at index 4 the fifth entry is used and the index wraps to 0, so a sixth
				// system reuses the first color.
				var newColor = _pathGroupIcoColor [_indexGroupIco];
				_groupColors.Add (targetSystem, newColor);

				colorBar = newColor.BarColor;

				ico += PTT ? newColor.PTTIcoColor : newColor.MenuIcoColor;

				_indexGroupIco++;

				if (_indexGroupIco >= _pathGroupIcoColor.Count) {
					_indexGroupIco = 0;
				}
			}

			// In the new-assignment branch an inactive group's tint turns grey, but colorBar keeps
			// the palette bar color.
			if (AppData.GroupList [uniqueKey].State != RadioState.Active) {
				ico = ColorDisconnectGrey;
			}
		}

		if (string.IsNullOrEmpty (ico)) {
			ico = ColorDisconnectGrey;
			colorBar = "A7A7A7";
		}

		return ico;
	}
}
