/*
 * Picks icon file paths and hex colour strings (six digits, no '#') for list entries by entry
 * type, reading live state from the AppData lists. GetIco chooses the icon path and, for groups,
 * SIP, unknown and unmatched types, an icon colour; group colours come from GetGroupIco.
 * GetIcoStateColor chooses a status colour and reports a StateIco through its ref parameter, and
 * GetIcoState wraps it when only the colour is wanted. Group colours are handed out per target
 * system from a fixed five-entry palette and remembered in static fields for the life of the
 * process. The order in which systems are first seen therefore fixes their colours.
 */
using System;
using System.Collections.Generic;
using System.Linq;
public class DataImageBase
{
    /// <summary>
    /// One palette entry: icon colours for PTT and menu use, plus bar colours, with night variants.
    /// MenuIcoColor serves both day and night.
    /// </summary>
    public class GroupTypeColor
    {
        public string PTTIcoColor;
        public string MenuIcoColor;
        public string BarColor;
        public string NightPTTIcoColor;
        public string NightBarColor;
    }
    /// <summary>
    /// _groupColors maps a target system to its assigned entry. _indexGroupIco is the next palette
    /// position and always stays between 0 and the palette count minus one.
    /// </summary>
    protected static Dictionary<string, GroupTypeColor> _groupColors = new Dictionary<string, GroupTypeColor>();
    protected static int _indexGroupIco = 0;
    /// <summary>
    /// Shared colour strings that are public and writable, so any code that assigns one changes it
    /// for every later lookup.
    /// </summary>
    public static string ColorDND = "ff6600";
    public static string ColorGpsOnGreen = "99cc00";
    public static string ColorBeaconYelow = "ffbb00";
    public static string ColorGpsOffBlue = "0099ff";
    public static string ColorAlarmRed = "dd4336";
    public static string ColorBarGrey = "A7A7A7";
    public static string ColorBarNightGrey = "2c313b";
    public static string ColorDisconnectGrey = "888888";
    public static string DispatcherColor = "16860B";
    public static string DispatcherNightColor = "336a3a";
    public static string LWColor = "e27a2d";
    public static string LWNightColor = "aa632e";
    public static string SystemColor = "197dbc";
    public static string SystemNightColor = "005589";
    public static string AlarmColor = "F44336";
    public static string WithGpsColor = "8ab300";
    public static string WithoutGpsColor = "2ba4d0";
    public static string WithBeaconColor = "fcc640";
    public static string AlarmNightColor = "89241b";
    public static string WithGpsNightColor = "698220";
    public static string WithoutGpsNightColor = "3e789e";
    public static string WithBeaconNightColor = "ae761d";

    public static string ColorDispatcherDarkGreen = "266a2e";
    public static string ColorDispatcherNight = "16860B";
    public static string ColorSystemNight = "0076be";
    public static string ColorSystemLight = "0066a6";

    /// <summary>
    /// Групповые иконки - порядок не менять
    /// </summary>
    private static readonly List<GroupTypeColor> _pathGroupIcoColor = new List<GroupTypeColor>
    {
        new GroupTypeColor
        {
            // Entries are handed out by index in round-robin order, so reordering them changes
            // which target system receives which colours.
            MenuIcoColor = "a2d366",
            PTTIcoColor = "79b33d",
            BarColor = "a2d366",
            NightPTTIcoColor = "a2d366",
            NightBarColor = "63813e"
        },
        new GroupTypeColor
        {
            MenuIcoColor = "4fc0e8",
            PTTIcoColor = "299ed2",
            BarColor = "4fc0e8",
            NightPTTIcoColor = "4fc0e8",
            NightBarColor = "2f829f"
        },
        new GroupTypeColor
        {
            MenuIcoColor = "ffce55",
            PTTIcoColor = "f6ad2a",
            BarColor = "ffce55",
            NightPTTIcoColor = "ffce55",
            NightBarColor = "b78734"
        },
        new GroupTypeColor
        {
            MenuIcoColor = "ec87bf",
            PTTIcoColor = "cf5b9d",
            BarColor = "ec87bf",
            NightPTTIcoColor = "ec87bf",
            NightBarColor = "954b5d"
        },
        new GroupTypeColor
        {
            MenuIcoColor = "48cf9a",
            PTTIcoColor = "25ae7d",
            BarColor = "48cf9a",
            NightPTTIcoColor = "48cf9a" ,
            NightBarColor = "267c69"
        }
    };

    /// <summary>
    /// Overload for callers that need no bar colour: it resets colorIco and discards the bar colour
    /// that the full overload fills.
    /// </summary>
    public static string GetIco(string uniqueKey, TypeSwich typeIco, ref string colorIco, bool PTT = false, bool nightMode = false)
    {
        string colBar = "";
        colorIco = "";
        return GetIco(uniqueKey, typeIco, ref colBar, ref colorIco, PTT, false);
    }

    public static string GetIco(string uniqueKey, TypeSwich typeIco, ref string colorBar, ref string colorIco,
        bool PTT = false, bool nightMode = false)
    {
        // colorIco is cleared on entry, so types that set no colour return it empty. colorBar is
        // written only through the Group case.
        string iconPath = "";
        colorIco = "";

        switch (typeIco)
        {
            case TypeSwich.Radio:
                // Radios use the path stored on their RadioList entry. An unknown key or an empty
                // path gets the default radio icon.
                if (AppData.RadioList.ContainsKey(uniqueKey))
                {
                    iconPath = AppData.RadioList[uniqueKey].IcoPath;
                }
                if (String.IsNullOrEmpty(iconPath))
                {
                    iconPath = "table_Item_Icons/icon_db586d405d724d1bab5bedf982c51e40.png";
                }
                break;
            case TypeSwich.Group:
                iconPath = "table_Item_Icons/white.png";
                // The white group icon is tinted with the colour GetGroupIco returns, and that
                // call also sets colorBar.
                colorIco = GetGroupIco(uniqueKey, PTT, ref colorBar, nightMode);
                break;
            case TypeSwich.Dispatcher:
                iconPath = "table_Item_Icons/dispatcher.png";
                break;
            case TypeSwich.TrbonetSystem:
                iconPath = "table_Item_Icons/server.png";
                break;
            case TypeSwich.Sip:
                iconPath = "table_Item_Icons/phone_white.png";
                colorIco = nightMode ? ColorDispatcherNight : ColorDispatcherDarkGreen;
                
                break;
            case TypeSwich.unknown:
                iconPath = "table_Item_Icons/info2.png";
                colorIco = nightMode ? ColorDispatcherNight : ColorDispatcherDarkGreen;
                break;
            case TypeSwich.Alarm:
                iconPath = "table_Item_Icons/me.png";
                break;
            case TypeSwich.Me:
                iconPath = "table_Item_Icons/me.png";
                break;

            // The default label sitting before Beacon does not affect matching. Any TypeSwich
            // value not listed gets the me icon with the dispatcher colour.
            default:
                iconPath = "table_Item_Icons/me.png";
                colorIco = nightMode ? ColorDispatcherNight : ColorDispatcherDarkGreen;
                break;
            case TypeSwich.Beacon:
                iconPath = "table_Item_Icons/ibeacon_map.png";
                break;
        }
        return iconPath;
    }


    /// <summary>
    /// The StateIco result is discarded; only the colour string is returned.
    /// </summary>
    public static string GetIcoState(string uniqueKey, TypeSwich typeUser, bool nightMode = false)
    {
        StateIco ico = StateIco.inactive;
        return GetIcoStateColor(uniqueKey, typeUser, ref ico, nightMode);
    }

    /// <summary>
    /// Several states share an icon. New, Assigned, Unassigned and unmatched values use the
    /// assigned icon, and Cancelled and Rejected both use the rejected one.
    /// </summary>
    public static string GetJobIco(JobStateType state)
    {
        switch (state) {
            case JobStateType.New:
                return "jobs_assigned.png";
            case JobStateType.Assigned:
                return "jobs_assigned.png";
            case JobStateType.Cancelled:
                return "jobs_rejected.png";
            case JobStateType.Completed:
                return "jobs_completed.png";
            case JobStateType.InProgress:
                return "jobs_progress.png";
            case JobStateType.Rejected:
                return "jobs_rejected.png";
            case JobStateType.Unassigned:
                return "jobs_assigned.png";
            case JobStateType.Removed:
                return "jobs_delete.png";
            case JobStateType.Accepted:
                return "jobs_accepted.png";
            default:
                return "jobs_assigned.png";
        }
    }


    /// <summary>
    /// Цвета состояния на сером фоне и серых иконках
    /// </summary>
    /// <param name="uniqueKey"></param>
    /// <param name="typeUser"></param>
    /// <param name="nightMode"></param>
    /// <returns></returns>
    public static string GetIcoStateColor(string uniqueKey, TypeSwich typeUser, ref StateIco icoState, bool nightMode = false)
    {
        // Each case returns directly. Only Radio, Beacon, Dispatcher and TrbonetSystem write
        // icoState, so every other type leaves the caller's value unchanged.
        RadioType radioUser;
        switch (typeUser)
        {
            case TypeSwich.Radio:
                radioUser = null;
                icoState = StateIco.inactive;
                string retClr = ColorDisconnectGrey;


                // Radio checks run in priority order and the first match wins: missing radio is
                // grey, alarm is red, any non-Active state is grey, beacon is yellow and a
                // reliable GPS fix is green. Anything left is yellow or blue depending on whether
                // a beacon id is set.
                if (!AppData.RadioList.ContainsKey(uniqueKey))
                {
                    icoState = StateIco.inactive;
                    return ColorDisconnectGrey;
			    }

                radioUser = AppData.RadioList[uniqueKey];

                if (radioUser.Alarm)
                {
                    radioUser.Alarm = true;
                    retClr = ColorAlarmRed;
                    icoState = StateIco.alarm;
                    return retClr;
                }
                // A non-Active radio returns grey with icoState still inactive, as set at the top
                // of the case.
                if (radioUser.State != RadioState.Active)
                {
                    return retClr;
                }
                
                // && binds tighter than ||. A radio shows as beacon when its Beacon flag is set,
                // or when the app prefers indoor location and the radio has a beacon id.
                if (radioUser.Beacon || AppData.CurrentLocationType == LocationTypePriority.Indoor && !String.IsNullOrEmpty(radioUser.BeaconId))
                {
                    icoState = StateIco.withBeacon;
                    retClr = ColorBeaconYelow;
                    return retClr;
                }
                
                
                // GPS or map info alone is not enough: LocationConvertor.GetReliableLocation must
                // accept MapInfo, otherwise the radio falls through to the no-GPS colours.
                if (radioUser.GPS || !string.IsNullOrEmpty(radioUser.MapInfo))
                {
                    if (LocationConvertor.GetReliableLocation(radioUser.MapInfo))
                    {
                        icoState = StateIco.withGps;
                        retClr = ColorGpsOnGreen;
                        return retClr;
                    }
                }
               
                // A radio with a beacon id but no reliable position gets yellow with
                // withoutGpsBeacon. Without a beacon id it gets blue with withoutGps.
                icoState = String.IsNullOrEmpty(radioUser.BeaconId)? StateIco.withoutGps: StateIco.withoutGpsBeacon;
                retClr = !String.IsNullOrEmpty(radioUser.BeaconId) ? ColorBeaconYelow : ColorGpsOffBlue;
                
                return retClr;
            
            case TypeSwich.Group:
                return "";
            case TypeSwich.Beacon:
                // A beacon is blue when it has no registered radios and yellow when it has any. It
                // turns red as soon as one of those radios is found in RadioList in alarm. Radio
                // ids are converted to strings to match RadioList keys, and ids missing from
                // RadioList are skipped.
                retClr = ColorGpsOffBlue;
                icoState = StateIco.BeaconWithoutRadio;
                if (AppData.BeaconRegisterList.ContainsKey(uniqueKey) &&
                    AppData.BeaconRegisterList[uniqueKey].Radios.Count>0)
                {
                    retClr = ColorBeaconYelow;
                    icoState = StateIco.BeaconWithRadio;
                    foreach (var radioID in AppData.BeaconRegisterList[uniqueKey].Radios)
                    {
                        var id = radioID.ToString();
                        if (AppData.RadioList.ContainsKey(id))
                        {
                            if (AppData.RadioList[id].Alarm)
                            {
                                retClr = ColorAlarmRed;
                                icoState = StateIco.BeaconAlarm;
                                break;
                            }
                        }
                    }
                }
                return retClr;
            case TypeSwich.Dispatcher:
                string retcolorDispatcher = "";
                
                // The null check comes first because Dictionary.ContainsKey throws on a null key.
                // Dispatcher and TrbonetSystem entries are both looked up in DispatcherList and
                // differ only in their active colours.
                if ( uniqueKey != null &&
                    AppData.DispatcherList.ContainsKey(uniqueKey) &&
                    AppData.DispatcherList[uniqueKey].State == RadioState.Active)
                {
                    icoState = StateIco.active;
                    retcolorDispatcher = nightMode ? ColorDispatcherNight : ColorDispatcherDarkGreen;
                }            
                else
                {
                    icoState = StateIco.inactive;
                    retcolorDispatcher = ColorDisconnectGrey;
                }
                return retcolorDispatcher;
            case TypeSwich.TrbonetSystem:
                string retcolorSistem = "";
                if (uniqueKey != null &&
                   AppData.DispatcherList.ContainsKey(uniqueKey) &&
                   AppData.DispatcherList[uniqueKey].State == RadioState.Active)
                {
                    icoState = StateIco.active;
                    retcolorSistem = nightMode ? ColorSystemNight : ColorSystemLight;
                }
                else
                {
                    icoState = StateIco.inactive;
                    retcolorSistem = ColorDisconnectGrey;
                }

                return retcolorSistem;
            case TypeSwich.None:
                return "ffffff";
            case TypeSwich.Alarm:
                return nightMode ? AlarmNightColor : AlarmColor;
            case TypeSwich.Me:
                // For the user's own entry, an active alarm wins. Then lack of internet gives
                // grey, and finally the location state picks green for GPS, yellow for beacon and
                // blue otherwise.
                if (AppData.AlarmActivated)
                {
                    return ColorAlarmRed;
                }

                if (!AppData.InternetConnection)
                {
                    return ColorDisconnectGrey;
                }
                else
                {
                    ServiceConnectionParamType loc = AppData.GetLocationState;
                    if (loc == ServiceConnectionParamType.GPSOn)
                    {
                        return ColorGpsOnGreen;
                    }
                    else if (loc == ServiceConnectionParamType.BeaconOn)
                    {
                        return ColorBeaconYelow;
                    }
                    return ColorGpsOffBlue;
                }
            case TypeSwich.unknown:
                return "ffffff";
            case TypeSwich.Sip:
                return nightMode ? ColorDispatcherNight : ColorDispatcherDarkGreen;
        }
        return "";
    }

    /// <summary>
    /// A group that is not in GroupList leaves retVal empty and ends in the grey fallback at the
    /// end, with a grey bar.
    /// </summary>
    private static string GetGroupIco(string uniqueKey, bool PTT, ref string colorBar, bool nightMode)
    {
        string retVal = "";
        if (AppData.GroupList.ContainsKey(uniqueKey))
        {
            var targetSystem = AppData.GroupList[uniqueKey].TargetSystem;

            // For a system seen before, its stored entry is reused, and in night mode the non-PTT
            // icon still uses MenuIcoColor. An inactive group turns both icon and bar grey.
            if (_groupColors.ContainsKey(targetSystem))
            {
                if (nightMode)
                {
                    retVal = PTT ? _groupColors[targetSystem].NightPTTIcoColor : _groupColors[targetSystem].MenuIcoColor;
                    colorBar = _groupColors[targetSystem].NightBarColor;
                }
                else
                {
                    retVal = PTT ? _groupColors[targetSystem].PTTIcoColor : _groupColors[targetSystem].MenuIcoColor;
                    colorBar = _groupColors[targetSystem].BarColor;
                }

                if (AppData.GroupList[uniqueKey].State != RadioState.Active)
                {
                    retVal = ColorDisconnectGrey;
                    colorBar = nightMode ? ColorBarNightGrey : ColorBarGrey;
                }


                return retVal;
            }
            else
            {
                // For a new system, the palette entry at _indexGroupIco is taken and stored, then
                // the index advances and wraps after the fifth entry. Example: the first five
                // systems seen get entries 0 to 4, and the sixth gets entry 0 again.
                var gc = _pathGroupIcoColor[_indexGroupIco];
                _groupColors.Add(targetSystem, gc);


                if (nightMode)
                {
                    colorBar = gc.NightBarColor;
                    // retVal is still empty here, so += simply assigns the chosen colour.
                    retVal += PTT ? gc.NightPTTIcoColor : gc.MenuIcoColor;
                }
                else
                {
                    colorBar = gc.BarColor;
                    retVal += PTT ? gc.PTTIcoColor : gc.MenuIcoColor;
                }

                _indexGroupIco++;
                if (_indexGroupIco >= _pathGroupIcoColor.Count)
                    _indexGroupIco = 0;

                if (AppData.GroupList[uniqueKey].State != RadioState.Active)
                {
                    retVal = ColorDisconnectGrey;
                }
            }

        }
        // Any path that produced no colour ends grey, with the grey bar for the current mode.
        if (String.IsNullOrEmpty(retVal))
        {
            retVal = ColorDisconnectGrey;
            colorBar = nightMode ? ColorBarNightGrey : ColorBarGrey;
        }
        return retVal;
    }
}
