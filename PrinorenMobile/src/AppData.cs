/*
 * Holds the mobile client's process-wide state in static fields and offers helpers that change
 * that state and raise EventManager callbacks. The main path is home-group handling.
 * SetServerHomeGoup builds a group key from the server's registration data and retires the
 * previous server home group. If GroupControllerBase reports no available connection, it drops an
 * active subscription, then records the new key through SetHomeGroupState and UpdateGroupHome and
 * trims the loaded-group list through GroupLoadSubscribeAdd. Whenever a RadioType in the contact
 * lists changes, its IndexUpdate is incremented before the events are raised. The file also tracks
 * message attachment states, maps job states to display names, supplies culture and date formats,
 * and resets the contact lists.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

public static class AppData
{
    //Отдаем последнюю информацию о местоположении
    public static GeoPosition CurrentPosition = null;
    public static long CurrentProtocolVersion = 0;

    public static IpConnectionType IpInfo = new IpConnectionType();
    /// <summary>
    /// Radios, groups, unknown contacts and dispatchers, each keyed by unique key. ContainsInfoByID
    /// and StateInfoByID pick the list by TypeSwich, and the ClearData methods below reset them.
    /// </summary>
    public static ConcurrentDictionary<string, RadioType> RadioList = new ConcurrentDictionary<string, RadioType>();
    public static ConcurrentDictionary<string, RadioType> GroupList = new ConcurrentDictionary<string, RadioType>();
    public static ConcurrentDictionary<string, RadioType> UnknownList = new ConcurrentDictionary<string, RadioType>();
    public static ConcurrentDictionary<string, RadioType> DispatcherList = new ConcurrentDictionary<string, RadioType>();
    public static Dictionary<string,BeaconRegisterType> BeaconRegisterList = new Dictionary<string,BeaconRegisterType>();

    public static TaskType TaskInfo = new TaskType();
    public static PTTBoxData PTTData = new PTTBoxData();
    public static ChatControllerWindowData ChatControllerData = new ChatControllerWindowData();
    public static RegisterService CurrentRegisterService = new RegisterService();
    /// <summary>
    /// Maps a lowercased message UUID to the MessagesUsers key of the chat that holds that message.
    /// UpdateMessageAttachState uses it to find the message again.
    /// </summary>
    public static Dictionary<string, string> MessagesAttachState = new Dictionary<string, string>();
    /// <summary>
    /// For each job state, a list of display names; a name's position in the list is the index used
    /// by GetJobStateName and GetStateByName.
    /// </summary>
    public static Dictionary<JobStateType, List<string>> TaskStatusList = new Dictionary<JobStateType, List<string>>();

    public static List<string> BeaconsRegisterUUIDList = new List<string>();
    public static Dictionary<string, TaskType> Tasks = new Dictionary<string, TaskType>();
    public static Dictionary<string, IpsType> Ips = new Dictionary<string, IpsType>();

    public static bool OnInviteIncomingBool = false;
    public static string RegisterCallID = String.Empty;
    public static string RefreshCallID = null;
    public static bool ShowAlarm = false;
    /// <summary>
    /// True when either incoming calls are locked or DontDist is set, so either flag alone silences
    /// the app.
    /// </summary>
    public static bool SilentMode
    {
        get
        {
            return IncomingCallLocked || DontDist;
        }
    }

    public static bool IncomingCallLocked = false;
    public static bool DontDist = false;
    public static bool SIPInitialized = false;
    public static bool SIPRegistered = false;
    public static bool SIPRegisterData = false;
    public static bool SIPContact = false;
    public static int SIPReRegisterCount = 0;

    public static long TimeLocation = 1000*30;//Время записи локации в ГЕО
    public static long TimeNavigateUser = 1000*7;
    public static long TimeIndoor = 0;

    public static string HomeGroup;
    public static int CountBeacon = 0;

    public static bool ShowCallAlert = false;

    public static bool MakeCallPTT = false;
    public static bool InternetConnection = false;
    public static bool LoginActive = false;

    public static List<string> FastMessages = new List<string>();

    public static bool RadioInited = false;

    public static List<LogsType> LogsInfo = new List<LogsType>();

    public static string Adress;

    public static SourseConnect MapSource = null;
    /// <summary>
    /// Starts non-null, with type None, key "-1" and empty names, unlike MapSource, which starts
    /// null.
    /// </summary>
    public static SourseConnect PttExtentionSourse = new SourseConnect { CurrentType = TypeSwich.None, UniqueKey = "-1", Name = "",  ServerName = "" };
    public static SourseConnect AlarmSourse = new SourseConnect { CurrentWindow = TypeWindow.None };

    public static Dictionary<string, MesagesUserType> MessagesUsers = new Dictionary<string, MesagesUserType>();
    public static Dictionary<string, RegistersAlarmInfoType> RegisterAlarmsList = new Dictionary<string, RegistersAlarmInfoType>();

    public static long MonitorSessionId = -1;
    public static bool? TalkState = false;

    public static string ServerVersion;

    /// <summary>
    /// With true, makes uniqueKey the home group. With false, clears the home group only if
    /// uniqueKey is the current one, so clearing a different group (home "A", called with "B")
    /// changes nothing.
    /// </summary>
    public static void SetHomeGroupState(bool state, string uniqueKey)
    {
        if (state)
        {
            UpdateGroupHome(uniqueKey);
        }
        else
        {
            if (GetHomeGroupState(uniqueKey))
            {
                UpdateGroupHome(String.Empty);
            }
        }
    }

    /// <summary>
    /// Key of the home group last applied from server registration data, kept apart from HomeGroup
    /// so a later registration can tell whether the server's choice changed. RemoveAllAction
    /// empties it.
    /// </summary>
    private static string _serverHomeGroup = String.Empty;

    /// <summary>
    /// Does nothing unless both DefaultTarget and DefaultTargetSystem are non-empty.
    /// </summary>
    public static void SetServerHomeGoup(RegisterServerType registerInfo)
    {
        if (!String.IsNullOrEmpty(registerInfo.DefaultTarget) && !String.IsNullOrEmpty(registerInfo.DefaultTargetSystem))
        {
            String defaultTargetId = "0";
            String defaultTargetName = String.Empty;
            TypeSwich typw = TypeSwich.Group;
            // The starting values are passed by ref for ParseSourse to fill in. Only the id and
            // the name are read afterwards; typw is not used again.
            ParseInfo.ParseSourse(registerInfo.DefaultTarget, ref defaultTargetId, ref typw, ref defaultTargetName);
            String key = CustomizeData.CreateGroupKey(defaultTargetId, registerInfo.DefaultTargetSystem);

            // Because && binds tighter than ||, this runs when either key is unset or the new key
            // differs from both. For example, with server home "A" and HomeGroup "B", key "B" is
            // skipped and key "C" goes ahead.
            if (String.IsNullOrEmpty(_serverHomeGroup) || String.IsNullOrEmpty(HomeGroup) || _serverHomeGroup != key && HomeGroup != key)
            {
                // Retires the previous server home group: removal is announced, the group is
                // dropped from the active subscriptions, and its IndexUpdate is bumped so the
                // AddGroupActionList listeners redraw it.
                if (!String.IsNullOrEmpty(_serverHomeGroup) && _serverHomeGroup != key)
                {
                    var actionData = new MessageKeyType { UniqueKey = _serverHomeGroup, UserName = defaultTargetName, TypeUser = TypeSwich.Group };
                    if (EventManager.RemovedGroupAction != null) EventManager.RemovedGroupAction(actionData);

                    long value;
                    GroupActiveSubscribe.TryRemove(_serverHomeGroup, out value);

                    if (GroupList.ContainsKey(_serverHomeGroup))
                    {
                        GroupList[_serverHomeGroup].IndexUpdate++;
                    }

                    var list = new List<String> { _serverHomeGroup };
                    if (EventManager.AddGroupActionList != null) EventManager.AddGroupActionList(list);
                }

                // Stored before SetHomeGroupState, so the server key and HomeGroup agree by the
                // time UpdateGroupHome raises its events.
                _serverHomeGroup = key;
                SetHomeGroupState(true, key);

                // When AvailableConnection is false for the new key, the first entry yielded by
                // GroupActiveSubscribe is released the same way the old home group was.
                if (!GroupControllerBase.AvailableConnection(key))
                {
                    String firstKey = GroupActiveSubscribe.First().Key;
                    RadioType info;
                    if (GroupList.TryGetValue(firstKey, out info))
                    {
                        var actionData = new MessageKeyType { UserName = info.UserName, TypeUser = TypeSwich.Group, UniqueKey = firstKey };
                        if (EventManager.RemovedGroupAction != null) EventManager.RemovedGroupAction(actionData);

                        long value;
                        GroupActiveSubscribe.TryRemove(firstKey, out value);

                        info.IndexUpdate++;
                        var list = new List<String> { firstKey };
                        if (EventManager.AddGroupActionList != null) EventManager.AddGroupActionList(list);
                    }
                }

                // Adds the key to the loaded list, which may evict one older key, before the add
                // event is raised for the new home group.
                GroupLoadSubscribeAdd(key);

                var actionData_ = new MessageKeyType { UniqueKey = _serverHomeGroup, UserName = defaultTargetName, TypeUser = TypeSwich.Group };
                if (EventManager.AddGroupAction != null) EventManager.AddGroupAction(actionData_);
            }
        }
    }

    /// <summary>
    /// Collects the old and the new home key, bumps IndexUpdate on each one found in GroupList,
    /// then raises UpdateHomeGroup and AddGroupActionList with those keys. Going from "A" to "B"
    /// sends ["A","B"]; going from "A" to empty sends ["A"]. Any exception is swallowed.
    /// </summary>
    private static void UpdateGroupHome(String uniqueKey)
    {
        try
        {
            List<String> listKey = new List<string>();

            if (!String.IsNullOrEmpty(HomeGroup))
            {
                listKey.Add(HomeGroup);
                if (GroupList.ContainsKey(HomeGroup))
                {
                    GroupList[HomeGroup].IndexUpdate++;
                }
            }
            HomeGroup = uniqueKey;

            if (!String.IsNullOrEmpty(HomeGroup))
            {
                listKey.Add(HomeGroup);
                if (GroupList.ContainsKey(HomeGroup))
                {
                    GroupList[HomeGroup].IndexUpdate++;
                }
            }

            if (EventManager.UpdateHomeGroup != null) EventManager.UpdateHomeGroup();

            if (listKey.Count > 0)
            {
                if (EventManager.AddGroupActionList != null) EventManager.AddGroupActionList(listKey);
            }
        }
        catch (Exception)
        {

        }
    }

    /// <summary>
    /// False if either key is empty. Otherwise an ordinal, case-sensitive comparison with
    /// HomeGroup.
    /// </summary>
    public static Boolean GetHomeGroupState(String uniqueKey)
    {
        if (String.IsNullOrEmpty(uniqueKey) || String.IsNullOrEmpty(HomeGroup))
        {
            return false;
        }
        return HomeGroup.Equals(uniqueKey);
    }

    /// <summary>
    /// True if a home group is set here or GroupControllerBase has a non-empty UniqueKey.
    /// </summary>
    public static Boolean GetHomeGroupState()
    {
        return (!String.IsNullOrEmpty(HomeGroup) || !String.IsNullOrEmpty(GroupControllerBase.UniqueKey));
    }

    /// <summary>
    /// CurrentLocationType decides which source is checked first: GPS when the priority is GPS,
    /// beacons otherwise. With the default Location priority, beacons win if both are on. GPSOff is
    /// returned when neither source is on.
    /// </summary>
    public static ServiceConnectionParamType GetLocationState
    {
        get
        {
            if (CurrentLocationType == LocationTypePriority.GPS)
            {
                if (GPSON)
                    return ServiceConnectionParamType.GPSOn;
                else
                    if (BeaconOn)
                        return ServiceConnectionParamType.BeaconOn;
            }
            else
            {
                if (BeaconOn)
                    return ServiceConnectionParamType.BeaconOn;
                else
                    if (GPSON)
                        return ServiceConnectionParamType.GPSOn;
            }



            //получаем здесь состояние параметров
            return ServiceConnectionParamType.GPSOff;
        }
    }

    public static bool AttachCheck = false;

    public static bool GPSON = false;
    public static bool BeaconOn = false;

    #region event function

    /// <summary>
    /// Resets the init flag, the server home key and the call lock, then lets EventManager drop its
    /// handlers. With the server home key empty, the next SetServerHomeGoup passes its change
    /// check.
    /// </summary>
    public static void RemoveAllAction()
    {
        MainControllersBase.Inited = false;
        _serverHomeGroup = String.Empty;
        //чистка буферов
        IncomingCallLocked = false;
        EventManager.RemoveAllAction();
    }
    #endregion

    #region culture

    public static System.Globalization.CultureInfo Culture = new System.Globalization.CultureInfo("en-US");
    public static System.Globalization.CultureInfo CultureRu = new System.Globalization.CultureInfo("ru-RU");

    /// <summary>
    /// Any language other than ru falls back to the en-US culture.
    /// </summary>
    public static System.Globalization.CultureInfo CultureScreen(LocalizeType currentLanguage)
    {
        switch (currentLanguage)
        {
            case LocalizeType.en:
                return Culture;
            case LocalizeType.ru:
                return CultureRu;
            default:
                return Culture;
        }
    }

    #endregion

    #region messages

    /// <summary>
    /// Ignored when the protocol version is below 11. The UUID is lowercased, and for a duplicate
    /// UUID the first id stored is kept.
    /// </summary>
    public static void AddMessageAttachState(String uuid, String id)
    {
        //only for version protocol 20150811162500
        if (MainControllersBase.CurrentProtocolVersion < 11)
            return;

        if (!MessagesAttachState.ContainsKey(uuid.ToLower()))
        {
            MessagesAttachState.Add(uuid.ToLower(), id);
        }
    }

    /// <summary>
    /// Ignored when the protocol version is below 11. The UUID is lowercased and trimmed. The
    /// chat's messages are scanned for the first one with a case-insensitive UUID match, its state
    /// is set, and the chat-update, upload and save events are raised with the message's index.
    /// Errors on a single message skip only that message; any other error is swallowed.
    /// </summary>
    public static void UpdateMessageAttachState(String uuid, MessageState state)
    {
        //only for version protocol 20150811162500
        if (MainControllersBase.CurrentProtocolVersion < 11)
            return;

        try
        {
            uuid = uuid.ToLower().Trim();
            if (MessagesAttachState.ContainsKey(uuid))
            {
                String id = MessagesAttachState[uuid];
                if (MessagesUsers.ContainsKey(id))
                {
                    for (Int32 i = 0; i < MessagesUsers[id].Messages.Count; i++)
                    {
                        try
                        {
                            if (MessagesUsers[id].Messages[i].UUID.Equals(uuid, StringComparison.OrdinalIgnoreCase))
                            {
                                MessageType messageAttach = MessagesUsers[id].Messages[i];
                                MessagesUsers[id].Messages[i].State = state;
                                String ukey = messageAttach.UserRadioID;
                                TypeSwich userTypeChat = messageAttach.UserRadioType;
                                String nameUser = messageAttach.UserRadioName;

                                MessageKeyType updateActionData = new MessageKeyType { UniqueKey = ukey, TypeUser = userTypeChat, UserName = nameUser };
                                if (EventManager.UpdateMessageInfo != null) EventManager.UpdateMessageInfo(updateActionData);
                                if (EventManager.UploadUpdateState != null) EventManager.UploadUpdateState(uuid);
                                if (EventManager.UploadUpdateNotification != null) EventManager.UploadUpdateNotification(uuid);
                                if (EventManager.SaveMessage != null) EventManager.SaveMessage(id, MessagesUsers[id].Messages[i], i, true);
                                break;
                            }
                        }
                        catch
                        { }
                    }
                }
            }
            // These two states end tracking even if no matching message was found, so later
            // updates for this UUID do nothing.
            if (state == MessageState.NeedDownload || state == MessageState.NotExist)
            {
                MessagesAttachState.Remove(uuid);
            }
        }
        catch
        {

        }
    }


    public static Dictionary<long, MessageSendingStateType> MessageSendingState = new Dictionary<long, MessageSendingStateType>();
    #endregion

    #region group connect
    /// <summary>
    /// Keys of groups whose data has been loaded. GroupLoadSubscribeAdd keeps it near three
    /// entries.
    /// </summary>
    public static List<String> GroupLoadSubscribe = new List<string>();
    /// <summary>
    /// Group key to a long index. An index of -1 marks an entry that GroupLoadSubscribeAdd may
    /// evict in its second pass.
    /// </summary>
    public static ConcurrentDictionary<String, long> GroupActiveSubscribe = new ConcurrentDictionary<string, long>();
    public static ConcurrentDictionary<long, GrouControllerType> GroupConnections = new ConcurrentDictionary<long, GrouControllerType>();

    /// <summary>
    /// The setter ignores the assigned value and only adds one. With a counter of 5, assigning 100
    /// leaves 6, so any assignment works as a bump.
    /// </summary>
    public static long IndexOverrideData
    {
        get
        {
            return _indexOverrideData;
        }
        set
        {
            _indexOverrideData = _indexOverrideData + 1;
        }
    }
    private static long _indexOverrideData = 0;


    #endregion

    #region Location Timestamp
    public static Boolean ServerWaiteState = false;

    public static LocationTypePriority CurrentLocationType = LocationTypePriority.Location;
    #endregion

    #region timestamp
    /// <summary>
    /// Whole seconds since StartTime, truncated to ushort. Once 65535 or more seconds have passed,
    /// StartTime is reset and 0 is returned. StartTime starts at DateTime's minimum value, so the
    /// first call always resets it and returns 0.
    /// </summary>
    public static ushort GetTimeStamp
    {
        get
        {
            ushort currnetTimestamp = 0;
            var timeSpan = DateTime.Now - StartTime;
            if (timeSpan.TotalSeconds >= ushort.MaxValue)
            {
                StartTime = DateTime.Now;
            }
            else
            {
                currnetTimestamp = (ushort)timeSpan.TotalSeconds;
            }
            return currnetTimestamp;
        }
    }
    public static DateTime StartTime = new DateTime();

    #endregion

    #region job states
    /// <summary>
    /// Adds the key if absent. When the list then holds more than three keys, at most one is
    /// removed: first any key missing from GroupActiveSubscribe, otherwise the first key whose
    /// active index is -1. Each pass returns right after Remove, since continuing a foreach over a
    /// modified List throws. Adding "D" to ["A","B","C"] when "A" is not active gives
    /// ["B","C","D"]. If no key qualifies, the list grows past three.
    /// </summary>
    public static void GroupLoadSubscribeAdd(String uniqueKey)
    {
        if (!GroupLoadSubscribe.Contains(uniqueKey))
        {
            GroupLoadSubscribe.Add(uniqueKey);
        }

        foreach (var subscribe in GroupLoadSubscribe)
        {
            if (GroupLoadSubscribe.Count <= 3)
                break;

            long indexSubscribe;

            if (!GroupActiveSubscribe.TryGetValue(subscribe, out indexSubscribe))
            {
                GroupLoadSubscribe.Remove(subscribe);
                return;
            }

        }

        foreach (var subscribe in GroupLoadSubscribe)
        {
            if (GroupLoadSubscribe.Count <= 3)
                return;

            long indexSubscribe;

            if (GroupActiveSubscribe.TryGetValue(subscribe, out indexSubscribe) && indexSubscribe == -1)
            {
                GroupLoadSubscribe.Remove(subscribe);
                return;
            }

        }
    }
    #endregion

    #region Job by state


    /// <summary>
    /// Uses the server-defined names when the state has any. An index past the end gives the last
    /// name, for example index 5 with three names gives the third. A negative index throws and
    /// falls back to state.ToString(). Without server names, the localized default for the state is
    /// used.
    /// </summary>
    public static String GetJobStateName(JobStateType state, int index)
    {
        try
        {
            if (TaskStatusList.ContainsKey(state) && TaskStatusList[state].Count > 0)
            {
                if (index >= TaskStatusList[state].Count)
                {
                    return TaskStatusList[state].Last();
                }
                return TaskStatusList[state][index];
            }
            else
            {
                switch (state)
                {
                    case JobStateType.Accepted:
                        return Localize.CurrentLanguage.TaskState_Accepted; ;
                    case JobStateType.Assigned:
                        return Localize.CurrentLanguage.TaskState_Assigned;
                    case JobStateType.Cancelled:
                        return Localize.CurrentLanguage.TaskState_Cancelled;
                    case JobStateType.Completed:
                        return Localize.CurrentLanguage.TaskState_Completed;
                    case JobStateType.InProgress:
                        return Localize.CurrentLanguage.TaskState_InProgress;
                    case JobStateType.New:
                        return Localize.CurrentLanguage.TaskState_New;
                    case JobStateType.Rejected:
                        return Localize.CurrentLanguage.TaskState_Rejected;
                    case JobStateType.Removed:
                        return Localize.CurrentLanguage.TaskState_Removed;
                    case JobStateType.Unassigned:
                        return Localize.CurrentLanguage.TaskState_Unassigned;
                    default:
                        return state.ToString();
                }
            }
        }
        catch
        {
            return state.ToString();
        }
    }

    #endregion

    #region helper

    #region page 

    /// <summary>
    /// A radio only needs to be present. Dispatchers and groups must also be Active. Any exception
    /// gives false.
    /// </summary>
    public static Boolean ContainsInfoByID(TypeSwich userType, String uniqueKey)
    {
        try
        {
            switch (userType)
            {
                case TypeSwich.Radio:
                    return RadioList.ContainsKey(uniqueKey);
                case TypeSwich.Dispatcher:
                    return (DispatcherList.ContainsKey(uniqueKey) && DispatcherList[uniqueKey].State == RadioState.Active);
                case TypeSwich.Group:
                    return (GroupList.ContainsKey(uniqueKey) && GroupList[uniqueKey].State == RadioState.Active);
                default:
                    return false;
            }
        }
        catch
        {
            return false;
        }
    }

    private static readonly DateTime Epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
    /// <summary>
    /// Whole seconds since 1970-01-01, truncated. For example, 1970-01-02 00:00 gives 86400.
    /// DateTime subtraction ignores Kind, so a local time is counted as if it were UTC.
    /// </summary>
    public static Int64 ConvertToTimestamp(DateTime value)
    {
        try
        {
            TimeSpan elapsedTime = value - Epoch;
            return (Int64)elapsedTime.TotalSeconds;
        }
        catch
        {
            return 0;
        }
    }

    /// <summary>
    /// For dispatchers and groups, ContainsInfoByID already requires Active, so only the radio case
    /// adds a real check here.
    /// </summary>
    public static Boolean StateInfoByID(TypeSwich userType, String uniqueKey)
    {
        try
        {
            if (!AppData.ContainsInfoByID(userType, uniqueKey))
                return false;

            switch (userType)
            {
                case TypeSwich.Radio:
                    return RadioList[uniqueKey].State == RadioState.Active;
                case TypeSwich.Dispatcher:
                    return DispatcherList[uniqueKey].State == RadioState.Active;
                case TypeSwich.Group:
                    return GroupList[uniqueKey].State == RadioState.Active;
                default:
                    return false;
            }
        }
        catch
        {
            return false;
        }
    }

    /// <summary>
    /// Returns the state whose name list first contains an exact match, with the matching index. A
    /// null or empty name gives Assigned with index 0. A name found nowhere leaves index -1 and is
    /// mapped to Accepted with index 0. If TaskStatusList is empty, index stays 0 and the result is
    /// Assigned. New is always true.
    /// </summary>
    public static JobTypeByIndexType GetStateByName(String stateName)
    {
        JobStateType currentState = JobStateType.Assigned;
        int index = 0;

        if (!String.IsNullOrEmpty(stateName))
        {
            foreach (var state in AppData.TaskStatusList)
            {
                index = state.Value.FindIndex(a => a == stateName);
                if (index != -1)
                {
                    currentState = state.Key;
                    break;
                }
            }
        }

        if (index == -1)
        {
            index = 0;
            currentState = JobStateType.Accepted;
        }

        return new JobTypeByIndexType { CurrentState = currentState, Index = index, New = true };
    }

    #endregion

    #region CultureScreen

    /// <summary>
    /// Full date pattern: month before the day for English, day before the month for Russian, with
    /// English as the fallback.
    /// </summary>
    public static string DateFull(LocalizeType currentLanguage)
    {
        switch (currentLanguage)
        {
            case LocalizeType.en:
                return "dddd, MMMM d, yyyy";
            case LocalizeType.ru:
                return "dddd, d MMMM, yyyy";
            default:
                return "dddd, MMMM d, yyyy";
        }
    }

    /// <summary>
    /// English uses a 12-hour clock with an AM/PM designator, Russian a 24-hour clock.
    /// </summary>
    public static string TimeString(LocalizeType currentLanguage)
    {
        switch (currentLanguage)
        {
            case LocalizeType.en:
                return "h:mm:ss tt";
            case LocalizeType.ru:
                return "HH:mm:ss";
            default:
                return "h:mm:ss tt";
        }
    }

    #endregion

    #region controls registers data


    /// <summary>
    /// With unregister, the list is emptied. Otherwise each radio not already Unregister is marked
    /// Disconnect with IndexUpdate bumped, and Unregister entries keep their state. Keys are copied
    /// first so the loop survives concurrent changes. The entry is changed in place, and TryUpdate
    /// with the same object as both values only reassigns it if the key still maps to that object.
    /// </summary>
    public static void ClearDataRadio(Boolean unregister = false)
    {
        try
        {
            if (unregister)
            {
                RadioList.Clear();
            }
            else
            {
                foreach (var key in AppData.RadioList.Keys.ToList())
                {
                    try
                    {
                        RadioType updateController;
                        if (RadioList.TryGetValue(key, out updateController))
                        {
                            if (updateController.State != RadioState.Unregister)
                            {
                                updateController.IndexUpdate++;
                                updateController.State = RadioState.Disconnect;
                            }
                            RadioList.TryUpdate(key, updateController, updateController);
                        }
                    }
                    catch
                    { }
                }
            }
        }
        catch
        { }
    }
    /// <summary>
    /// Unlike radios, every group is marked Unregister whatever its current state.
    /// </summary>
    public static void ClearDataGroup(Boolean unregister = false)
    {
        try
        {
            if (unregister)
            {
                GroupList.Clear();
            }
            else
            {
                foreach (var key in AppData.GroupList.Keys.ToList())
                {
                    try
                    {
                        RadioType updateController;
                        if (GroupList.TryGetValue(key, out updateController))
                        {
                            updateController.IndexUpdate++;
                            updateController.State = RadioState.Unregister;
                            GroupList.TryUpdate(key, updateController, updateController);
                        }
                    }
                    catch
                    { }
                }
            }
        }
        catch
        { }
    }
    /// <summary>
    /// Same as ClearDataGroup: every dispatcher is marked Unregister and has IndexUpdate bumped
    /// unless the list is emptied.
    /// </summary>
    public static void ClearDataDispatchers(Boolean unregister = false)
    {
        try
        {
            if (unregister)
            {
                DispatcherList.Clear();
            }
            else
            {
                foreach (var key in AppData.DispatcherList.Keys.ToList())
                {
                    try
                    {
                        RadioType updateController;
                        if (DispatcherList.TryGetValue(key, out updateController))
                        {
                            updateController.IndexUpdate++;
                            updateController.State = RadioState.Unregister;
                            DispatcherList.TryUpdate(key, updateController, updateController);
                        }
                    }
                    catch
                    { }
                }
            }
        }
        catch
        { }
    }
    /// <summary>
    /// Only empties the unknown list when clear is true; with false it does nothing.
    /// </summary>
    public static void ClearDataUnknown(Boolean clear = false)
    {
        try
        {
            if (clear)
            {
                UnknownList.Clear();
            }
        }
        catch
        { }
    }



    #endregion

    #endregion
}
