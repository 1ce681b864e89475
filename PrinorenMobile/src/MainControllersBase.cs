/*
 * Holds shared controller state (the protocol version, the CSeq counter and the alarm lock) and
 * wires controller methods to EventManager through write-only static setters. Each setter detaches
 * its previous delegate before it attaches the new one. Because these holders are static, all
 * instances share one subscription per event. InitEventBase binds most of them in one pass.
 * Incoming alarms and call alerts pass through AddAlarm or CallAlert into AlarmAlertSource and
 * then the show methods. Outgoing alarms, call-alert rejections, locations and attachment checks
 * are sent as "extention=" key/value text to "sip:" plus AppData.Adress, with sent ids tracked in
 * AppData.MessageSendingState. RegisterEventServer applies the server's registration reply,
 * ConnectionRestored re-subscribes active groups, and OpenHome and OpenPTT open push-to-talk.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public partial class MainControllersBase
{
    #region Статические переменные
    protected string _serverIp = "";
    private string _serverHomeGroup = string.Empty;
    /// <summary>
    /// The client protocol version, shared by all instances. It starts at 12 and is compared with
    /// the server's version in RegisterEventServer. Unregister and a version below 6 reset it to
    /// 12, and SetProtocol replaces it with the server's value.
    /// </summary>
    public static int CurrentProtocolVersion = 12;
    #endregion
    #region Переменные

    /// <summary>
    /// Reset to 0 once registration succeeds.
    /// </summary>
    protected int _countReconnect;
    protected string _currentLanguage;
    public static bool DebugMode = false;
    /// <summary>
    /// SendAlarm returns at once while this is true, so only one alarm goes out until something
    /// resets it.
    /// </summary>
    public bool AlarmLocked = false;
    /// <summary>
    /// Set by InitEventBase.
    /// </summary>
    public static bool Inited = false;
    /// <summary>
    /// Backing value for CSeqInt; only the setter stores a value without incrementing.
    /// </summary>
    private int _cseqInt;

    #endregion

    #region Подписки

    //1
    public int CSeqInt
    {
        // The getter pre-increments. From 5 it returns 6 and keeps 6, so every read, including a
        // debug watch, uses up a number.
        get
        {
            _cseqInt++;
            return _cseqInt;
        }
        set
        {
            _cseqInt = value;
        }
    }

    //2
    protected static Action<string, int, string> _onRegisterFailure;
    /// <summary>
    /// Same swap rule as the other setters: the stored delegate is removed from the event, the new
    /// one is added, and null only unsubscribes. This one targets EventManager.OnRegisterFailure.
    /// </summary>
    protected static Action<string, int, string> OnRegisterFailureAction
    {
        set
        {
            if (null != _onRegisterFailure)
            {
                EventManager.OnRegisterFailure -= _onRegisterFailure;
            }
            if (null != value)
            {
                EventManager.OnRegisterFailure += value;
            }
            _onRegisterFailure = value;
        }
    }

    //3
    protected static Action<MessageKeyType> _addRadioAction;
    /// <summary>
    /// InitEventBase routes radio, dispatcher and group additions to the one method AddNewInfo.
    /// </summary>
    protected static Action<MessageKeyType> AddRadioAction
    {
        set
        {
            if (null != _addRadioAction)
            {
                EventManager.AddRadioAction -= _addRadioAction;
            }
            if (null != value)
            {
                EventManager.AddRadioAction += value;
            }
            _addRadioAction = value;
        }
    }

    //4
    protected static Action<MessageKeyType> _addDispatcherAction;
    protected static Action<MessageKeyType> AddDispatcherAction
    {
        set
        {
            if (null != _addDispatcherAction)
            {
                EventManager.AddDispatcherAction -= _addDispatcherAction;
            }
            if (null != value)
            {
                EventManager.AddDispatcherAction += value;
            }
            _addDispatcherAction = value;
        }
    }

    //5
    protected static Action<MessageKeyType> _addGroupAction;
    protected static Action<MessageKeyType> AddGroupAction
    {
        set
        {
            if (null != _addGroupAction)
            {
                EventManager.AddGroupAction -= _addGroupAction;
            }
            if (null != value)
            {
                EventManager.AddGroupAction += value;
            }
            _addGroupAction = value;
        }
    }

    //6
    protected static Action _updateHomeGroup;
    protected static Action UpdateHomeGroup
    {
        set
        {
            if (null != _updateHomeGroup)
            {
                EventManager.UpdateHomeGroup -= _updateHomeGroup;
            }
            if (null != value)
            {
                EventManager.UpdateHomeGroup += value;
            }
            _updateHomeGroup = value;
        }
    }

    //7
    protected static Action _unregisterAction;
    /// <summary>
    /// InitEventBase binds this to a delegate that starts the reconnect timer and then runs a full
    /// Reconnect.
    /// </summary>
    protected static Action UnregisterAction
    {
        set
        {
            if (null != _unregisterAction)
            {
                EventManager.UnregisterAction -= _unregisterAction;
            }
            if (null != value)
            {
                EventManager.UnregisterAction += value;
            }
            _unregisterAction = value;
        }
    }

    //8
    protected static Action<MessageKeyType> _startRemovedMonitor;
    protected static Action<MessageKeyType> StartRemovedMonitorAction
    {
        set
        {
            if (null != _startRemovedMonitor)
            {
                EventManager.StartRemovedMonitor -= _startRemovedMonitor;
            }
            if (null != value)
            {
                EventManager.StartRemovedMonitor += value;
            }
            _startRemovedMonitor = value;
        }
    }

    //9
    protected static Action<string, string, TypeSwich, string, string, TypeSwich, string> _alarmAction;
    /// <summary>
    /// The arguments arrive in the order key, name, user type, target id, target name, target type,
    /// target system. This is the parameter order of AddAlarm and CallAlert.
    /// </summary>
    protected static Action<string, string, TypeSwich, string, string, TypeSwich, string> AlarmAction
    {
        set
        {
            if (null != _alarmAction)
            {
                EventManager.AlarmAction -= _alarmAction;
            }
            if (null != value)
            {
                EventManager.AlarmAction += value;
            }
            _alarmAction = value;
        }
    }

    //10
    protected static Action<string, string, TypeSwich, string, string, TypeSwich, string> _callAlertAction;
    protected static Action<string, string, TypeSwich, string, string, TypeSwich, string> CallAlertAction
    {
        set
        {
            if (null != _callAlertAction)
            {
                EventManager.CallAlertAction -= _callAlertAction;
            }
            if (null != value)
            {
                EventManager.CallAlertAction += value;
            }
            _callAlertAction = value;
        }
    }

    //11
    protected static Action<MessageKeyType> _removedGroupAction;
    protected static Action<MessageKeyType> RemovedGroupAction
    {
        set
        {
            if (null != _removedGroupAction)
            {
                EventManager.RemovedGroupAction -= _removedGroupAction;
            }
            if (null != value)
            {
                EventManager.RemovedGroupAction += value;
            }
            _removedGroupAction = value;
        }
    }

    //12
    protected static Action<string, int, string> _onRegisterSuccessAction;
    protected static Action<string, int, string> OnRegisterSuccessAction
    {
        set
        {
            if (null != _onRegisterSuccessAction)
            {
                EventManager.OnRegisterSuccess -= _onRegisterSuccessAction;
            }
            if (null != value)
            {
                EventManager.OnRegisterSuccess += value;
            }
            _onRegisterSuccessAction = value;
        }
    }

    //13
    protected static Action<bool> _waiteAlarmStateAction;
    protected static Action<bool> WaiteAlarmStateAction
    {
        set
        {
            if (null != _waiteAlarmStateAction)
            {
                EventManager.WaiteAlarmState -= _waiteAlarmStateAction;
            }
            if (null != value)
            {
                EventManager.WaiteAlarmState += value;
            }
            _waiteAlarmStateAction = value;
        }
    }

    //14
    protected static Action<bool> _waiteCallAlertStateAction;
    protected static Action<bool> WaiteCallAlertStateAction
    {
        set
        {
            if (null != _waiteCallAlertStateAction)
            {
                EventManager.WaiteCallAlertState -= _waiteCallAlertStateAction;
            }
            if (null != value)
            {
                EventManager.WaiteCallAlertState += value;
            }
            _waiteCallAlertStateAction = value;
        }
    }

    //15
    protected static Action _refreshRegisterAction;
    protected static Action RefreshRegisterAction
    {
        set
        {
            if (null != _refreshRegisterAction)
            {
                EventManager.RefreshRegister -= _refreshRegisterAction;
            }
            if (null != value)
            {
                EventManager.RefreshRegister += value;
            }
            _refreshRegisterAction = value;
        }
    }

    //16
    protected static Action<MessageKeyType, MessageType, int, bool> _newMessageAction;
    protected static Action<MessageKeyType, MessageType, int, bool> NewMessageAction
    {
        set
        {
            if (null != _newMessageAction)
            {
                EventManager.NewMessage -= _newMessageAction;
            }
            if (null != value)
            {
                EventManager.NewMessage += value;
            }
            _newMessageAction = value;
        }
    }

    //17
    protected static Action<bool> _pTTHardButtonEvent;
    /// <summary>
    /// Bound to OpenHome, so a hardware PTT press can open the home group.
    /// </summary>
    protected static Action<bool> PTTHardButtonEvent
    {
        set
        {
            if (null != _pTTHardButtonEvent)
            {
                EventManager.PTTHardButtonEvent -= _pTTHardButtonEvent;
            }
            if (null != value)
            {
                EventManager.PTTHardButtonEvent += value;
            }
            _pTTHardButtonEvent = value;
        }
    }

    //18
    protected static Action<long> _onInviteClosedEvent;
    protected static Action<long> OnInviteClosedAction
    {
        set
        {
            if (null != _onInviteClosedEvent)
            {
                EventManager.OnInviteClosedEvent -= _onInviteClosedEvent;
            }
            if (null != value)
            {
                EventManager.OnInviteClosedEvent += value;
            }
            _onInviteClosedEvent = value;
        }
    }

    //19
    protected static Action<string, MessageType, int, bool> _saveMessageAction;
    protected static Action<string, MessageType, int, bool> SaveMessageAction
    {
        set
        {
            if (null != _saveMessageAction)
            {
                EventManager.SaveMessage -= _saveMessageAction;
            }
            if (null != value)
            {
                EventManager.SaveMessage += value;
            }
            _saveMessageAction = value;
        }
    }

    //20
    protected static Action _saveAttachesStateAction;
    protected static Action SaveAttachesStateAction
    {
        set
        {
            if (null != _saveAttachesStateAction)
            {
                EventManager.SaveAttachesState -= _saveAttachesStateAction;
            }
            if (null != value)
            {
                EventManager.SaveAttachesState += value;
            }
            _saveAttachesStateAction = value;
        }
    }

    //21
    protected static Action<MessageKeyType, MessageType, string> _notificationShowMessageAction;
    protected static Action<MessageKeyType, MessageType, string> NotificationShowMessageAction
    {
        set
        {
            if (null != _notificationShowMessageAction)
            {
                EventManager.NotificationShowMessage -= _notificationShowMessageAction;
            }
            if (null != value)
            {
                EventManager.NotificationShowMessage += value;
            }
            _notificationShowMessageAction = value;
        }
    }

    //22
    protected static Action<string, string> _newTaskAction;
    protected static Action<string, string> NewTaskAction
    {
        set
        {
            if (null != _newTaskAction)
            {
                EventManager.NewTask -= _newTaskAction;
            }
            if (null != value)
            {
                EventManager.NewTask += value;
            }
            _newTaskAction = value;
        }
    }

    //23
    protected static Action<string, string> _changedTaskAction;
    protected static Action<string, string> ChangedTaskAction
    {
        set
        {
            if (null != _changedTaskAction)
            {
                EventManager.ChangedTask -= _changedTaskAction;
            }
            if (null != value)
            {
                EventManager.ChangedTask += value;
            }
            _changedTaskAction = value;
        }
    }

    //24
    protected static Action _addCountNewTaskAction;
    protected static Action AddCountNewTaskAction
    {
        set
        {
            if (null != _addCountNewTaskAction)
            {
                EventManager.AddCountNewTask -= _addCountNewTaskAction;
            }
            if (null != value)
            {
                EventManager.AddCountNewTask += value;
            }
            _addCountNewTaskAction = value;
        }
    }

    //25
    protected static Action _removeCountNewTaskAction;
    protected static Action RemoveCountNewTaskAction
    {
        set
        {
            if (null != _removeCountNewTaskAction)
            {
                EventManager.RemoveCountNewTask -= _removeCountNewTaskAction;
            }
            if (null != value)
            {
                EventManager.RemoveCountNewTask += value;
            }
            _removeCountNewTaskAction = value;
        }
    }

    //26
    protected static Action<bool> _pTTBOXOpenedAction;
    /// <summary>
    /// Not bound by InitEventBase. OpenHome sets it for a single PTT window opening, and
    /// OpenPttWindowsEvent clears it.
    /// </summary>
    protected static Action<bool> PTTBOXOpenedAction
    {
        set
        {
            if (null != _pTTBOXOpenedAction)
            {
                EventManager.PTTBOXOpened -= _pTTBOXOpenedAction;
            }
            if (null != value)
            {
                EventManager.PTTBOXOpened += value;
            }
            _pTTBOXOpenedAction = value;
        }
    }

    /// <summary>
    /// Bound to UpdateHomeGroup.
    /// </summary>
    protected virtual void SaveHomeGroup()
    {

    }

    protected virtual void TimerReconnectServerStop()
    {

    }

    /// <summary>
    /// Called by the unregister handler before Reconnect(true).
    /// </summary>
    protected virtual void TimerReconnectServer()
    {

    }

    #endregion

    #region Методы

    protected void InitEventBase()
    {
        // Inited is set first. Because every setter swaps rather than adds, calling this again
        // re-binds handlers without doubling them. RegisterEvent, RegisterErrorEvent,
        // ConnectionRestoredAction and PTTBOXOpenedAction are bound elsewhere.
        Inited = true;
        UpdateHomeGroup = SaveHomeGroup;
        OnRegisterFailureAction = OnRegisterFailure;
        AddRadioAction = AddNewInfo;
        AddDispatcherAction = AddNewInfo;
        AddGroupAction = AddNewInfo;
        UnregisterAction = delegate
        {
            TimerReconnectServer();
            Reconnect(true);
        };
        StartRemovedMonitorAction = StartRemovedMonitor;
        AlarmAction = AddAlarm;
        CallAlertAction = CallAlert;
        RemovedGroupAction = RejectGroup;
        OnRegisterSuccessAction = OnRegisterSuccess;
        WaiteAlarmStateAction = WaiteAlarmState;
        WaiteCallAlertStateAction = WaiteCallAlertState;
        RefreshRegisterAction = RefreshRegisterEvent;
        NewMessageAction = NewMessage;
        PTTHardButtonEvent = OpenHome;

        OnInviteClosedAction = OnInviteClosedEvent;
        SaveMessageAction = SaveMessage;
        SaveAttachesStateAction = SaveAttathesState;
        NotificationShowMessageAction = ShowMessageNotification;
        NewTaskAction = NewTask;
        ChangedTaskAction = ChangedTask;
        AddCountNewTaskAction = AddCountNewTask;
        RemoveCountNewTaskAction = RemoveCountNewTask;
    }

    protected static Action _connectionRestored;
    /// <summary>
    /// Set by OnRegisterSuccess and cleared by Unregister.
    /// </summary>
    protected static Action ConnectionRestoredAction
    {
        set
        {
            if (null != _connectionRestored)
            {
                EventManager.ConnectionRestored -= _connectionRestored;
            }
            if (null != value)
            {
                EventManager.ConnectionRestored += value;
            }
            _connectionRestored = value;
        }
    }

    #endregion

    #region Открытие мап

    /// <summary>
    /// Remembers the last hardware button state, so OpenPttWindowsEvent can replay it once the PTT
    /// window is open.
    /// </summary>
    private bool pttstate;
    public void OpenHome(bool state)
    {
        pttstate = state;
        // The press is ignored during a locked incoming call, when PTT is already open, while an
        // alarm or call alert is shown, when the home group state is false, or on release.
        if (AppData.IncomingCallLocked)
        {
            return;
        }
        if (AppData.PTTData.PttOpened)
        {
            return;
        }
        if (AppData.AlarmSourse.CurrentWindow == TypeWindow.Alarm ||
            AppData.AlarmSourse.CurrentWindow == TypeWindow.AlertCall)
        {
            return;
        }
        if (!AppData.GetHomeGroupState() || !state)
        {
            return;
        }
        RadioType currentRadio;
        // The group currently selected in the group controller wins; the home group is used only
        // when no group is selected.
        if (!string.IsNullOrEmpty(GroupControllerBase.UniqueKey))
        {
            currentRadio = AppData.GroupList[GroupControllerBase.UniqueKey];
        }
        else
        {
            currentRadio = AppData.GroupList[AppData.HomeGroup];
        }
        OpenPTT(
            currentRadio.SipId.ToString(),
            true, currentRadio.TargetSystem,
            TypeSwich.Group,
            currentRadio.UserName);
        // OpenPTT is called before the one-shot handler is attached.
        PTTBOXOpenedAction = OpenPttWindowsEvent;
    }
    private void OpenPttWindowsEvent(bool state)
    {
        if (state)
        {
            // Replays the stored press into PTTHardButtonEvent, then detaches itself so the replay
            // happens only once.
            EventManager.PTTHardButtonEvent(pttstate);
            PTTBOXOpenedAction = null;
        }
    }

    #endregion


    #region Команды Connections
    public string GetBeaconName(string Major, string Minor)
    {
        // Beacons are looked up by "Major.Minor"; for example, Major "10" and Minor "3" give
        // "10.3". An unknown beacon or an empty name falls back to the localized default name.
        string uniqueKey = Major + "." + Minor;
        string result = "";
        if (AppData.BeaconRegisterList.ContainsKey(uniqueKey))
        {
            result = AppData.BeaconRegisterList[uniqueKey].Name;
        }
        if (string.IsNullOrEmpty(result))
        {
            result = Localize.CurrentLanguage.BeaconDefautName;
        }
        return result;
    }
    //Инициализация нового вызова. userOpen из Main. PttExtentionSourse текущий абонент 
    public void OpenPTT(
        string id, 
        bool userOpen, 
        string targetSystem = "" ,
        TypeSwich type = TypeSwich.Radio ,
        string userName = "")
    {
        try
        {
            //если явный вызов из кода, то закрывать ptt при отпускании кнопки несоответствующей типу открытия
            AppData.PTTData.CloseAutomaticPTT = false;
            // Builds the lookup key from the id and the target system; the radio, group and
            // dispatcher lists are all looked up with it.
            string key = CustomizeData.CreateGroupKey(id, targetSystem);
            // An open not started by the user is an incoming talk: the button goes to listener
            // mode, the incoming tone plays, and the task group is dropped. PttExtentionSourse is
            // left as it is.
            if (!userOpen)
            {
                AppData.PTTData.CurrentStateButton = ButtonTypeState.Listener;
                PlayIncomingTalk();
                EnableClient();
                //Отключение задачи
                DisconnectTaskGroup();
                ///     PttExtentionSourse.CurrentType уже заполнен
            }
            else
            {
                AppData.PTTData.CurrentStateButton = ButtonTypeState.None;
                string targetName = "";

                // A missing user name is filled from the list that matches the type. Only groups
                // also supply targetName, which is the group's server name.
                if (string.IsNullOrEmpty(userName))
                {
                    switch (type)
                    {
                        case TypeSwich.Radio:
                            if (AppData.RadioList.ContainsKey(key))
                            {
                                userName = AppData.RadioList[key].UserName;
                            }
                            break;
                        case TypeSwich.Group:
                            if (AppData.GroupList.ContainsKey(key))
                            {
                                userName = AppData.GroupList[key].UserName;
                                targetName = AppData.GroupList[key].ServerName;
                            }
                            break;
                        //Диспетчер
                        case TypeSwich.Dispatcher:
                            if (AppData.DispatcherList.ContainsKey(key))
                            {
                                userName = AppData.DispatcherList[key].UserName;
                            }
                            break;
                    }
                }
                if (type == TypeSwich.Group)
                {
                    if (AppData.GroupList.ContainsKey(key))
                    {
                        // A connected group reuses its call session. A group that is still
                        // connecting is rejected, and a disconnected one resets the session to -1
                        // with MakeCallPTT off.
                        switch (StateGroup(key))
                        {
                            //Закрываем предыдущую задачу
                            case GroupConnectionState.Connected:
                                AppData.PTTData.PTTSessionId = GetCallSettings(key);
                                break;
                            //Если ketr происходит подключение, сбрасываем и закрываем его
                            case GroupConnectionState.Connection:
                                //отменяем групу
                                MessageKeyType messageKeyType = new MessageKeyType()
                                {
                                    UniqueKey = key,
                                    UserName = AppData.GroupList[key].UserName,
                                    TypeUser = TypeSwich.Group
                                };
                                RejectGroup(messageKeyType);
                                AppData.PTTData.PTTSessionId = -1;
                                AppData.MakeCallPTT = false;
                                break;
                            case GroupConnectionState.Disconnected:
                                AppData.PTTData.PTTSessionId = -1;
                                AppData.MakeCallPTT = false;
                                break;
                        }
                    }
                    
                    //Прекращаем задачу с фоновым мониторингом
                    DisconnectAnother(AppData.PTTData.PTTSessionId);
                }
                else
                {
                    //Отключение задачи
                    DisconnectTaskGroup();
                }
                // The PTT target is replaced only when the user opened PTT.
                AppData.PttExtentionSourse = new SourseConnect
                {
                    CurrentType = type,
                    Name = userName,
                    UniqueKey = key,
                    ServerName = targetName
                };
            }
            // Both branches end by opening the PTT window.
            OpenPTTWindow();
        }
        catch
        {
        }
    }

    public  void SendLocation()
    {
        try
        {
            // Sending needs a positive location interval and a position not yet sent; otherwise
            // GPSON is turned off.
            if (AppData.TimeLocation > 0 && AppData.CurrentPosition.NewLocation)
            {
                AppData.GPSON = true;

                // When not registered or not initialized, nothing is sent and NewLocation stays
                // true, so the same fix can go out on a later call.
                if (AppData.SIPRegistered && AppData.SIPInitialized)
                {
                    // The flag is cleared and the time is stamped in UTC before the position is
                    // converted to an NMEA RMC sentence.
                    AppData.CurrentPosition.NewLocation = false;
                    AppData.CurrentPosition.Timestamp = DateTime.UtcNow;
                    string ramcs = LocationConvertor.ParseGPRMC(AppData.CurrentPosition);

                    ClearAddExtensionHeaders();
                    ClearModifyHeaders();
                    SetGPSON();
                    string message = "extention=locationInfo\r\n" +
                                     "nmea=" + ramcs + "\r\n";
                    SendMessageOutDialog("sip:" + AppData.Adress,
                        "application",
                        "mobile-extention",
                        message
                        );
                }
            }
            else
            {
                AppData.GPSON = false;
            }
        }
        catch
        {
        }
    }

    protected virtual void SetGPSON()
    {
        AppData.GPSON = true;
    }

    protected  void CallAlert(string key, 
        string name, 
        TypeSwich userType, 
        string targetId, 
        string targetName,
        TypeSwich targetType,
        string targetSystem)
    {
        try
        {
            MessageKeyType messageKeyType = new MessageKeyType()
            {
                UniqueKey = key,
                TypeUser = userType,
                UserName = name
            };
            // The source is marked AlertCall and placed in AlarmAlertSource. ShowCallAlertWindow
            // is then called with no argument, so it uses this source and skips the duplicate
            // check.
            AlarmAlertSource = new SourseConnect()
            {
                CurrentType = userType,
                Name = name,
                UniqueKey = key,
                ServerName = targetSystem,
                CurrentWindow = TypeWindow.AlertCall,
                TargetId = targetId,
                TargetName = targetName,
                TargetType = targetType
            };
            ShowCallAlertWindow();
            // The notification is shown even when the window was not opened.
            ShowCallAlertNotification(messageKeyType, name);
        }
        catch
        {
        }
    }



    protected void AddAlarm(string key, 
        string name, 
        TypeSwich userType, 
        string targetId ,
        string targetName,
        TypeSwich targetType,
        string targetSystem)
    {
        try
        {
            RegistersAlarmInfoType dataAlarm = new RegistersAlarmInfoType();
            dataAlarm.Name = name;

            // An alarm is registered once per key, and the first name is kept.
            if (!AppData.RegisterAlarmsList.ContainsKey(key))
            {
                AppData.RegisterAlarmsList.Add(key, dataAlarm);
            }
            //Просто увеличиваем индекс чтобы был вызван метод подписки чтобы обновилась кнопка Тревоги
            MessageKeyType messageKeyType = new MessageKeyType()
            {
                UniqueKey = key,
                TypeUser = userType,
                UserName = name
            };
            if (AppData.RadioList.ContainsKey(key))
            {
                // For a known radio, IndexUpdate is raised and Alarm is set, so list listeners
                // redraw its alarm button.
                AppData.RadioList[key].IndexUpdate++;
                AppData.RadioList[key].Alarm = true;
                if (EventManager.AddRadioActionList != null)
                {
                    EventManager.AddRadioActionList(new List<string> { messageKeyType.UniqueKey });
                }
            }
            AlarmAlertSource = new SourseConnect()
            {
                CurrentType = userType,
                Name = name,
                UniqueKey = key,
                ServerName = targetSystem,
                CurrentWindow = TypeWindow.Alarm,
                TargetId = targetId,
                TargetName = targetName,
                TargetType = targetType
            };
            // As with call alerts, the show method takes the source from AlarmAlertSource.
            ShowAlarmWindow();
            ShowAlarmNotification(messageKeyType, name);
        }
        catch
        {
        }
    }

    /// <summary>
    /// Holds the pending alarm or call-alert source. The show methods copy it into
    /// AppData.AlarmSourse when they display it.
    /// </summary>
    public SourseConnect AlarmAlertSource
    {
        get
        {
            return _alarmAlertSource;
        }
        set
        {
            _alarmAlertSource = value;
        }
    }

    private SourseConnect _alarmAlertSource;
    public void HungUpCallBySessionId(long sessionId)
    {
        // -1 means there is no session; a real id is hung up on the main thread.
        if (sessionId == -1)
        {
            return;
        }
        OnMainThread(
            () =>
            {
                HangUp(sessionId);
            });
    }

    public  void SendAlarm()
    {
        try
        {
            if (AlarmLocked)
            {
                return;
            }
            // Any fresh location is sent first, and the lock is taken before the alarm message is
            // built.
            SendLocation();
            AlarmLocked = true;
            StartTimerAlarm();
            VibrateAlarm();
            string message = "extention=alarm";
            ClearAddExtensionHeaders();
            long messageId= SendMessageOutDialog("sip:" + AppData.Adress,
                "application",
                "mobile-extention",
                message
                );
            // On a failed send the waiting alarm state is finished as failed.
            if (messageId < 0)
            {
                WaiteAlarmState(false);
                return;
            }
            // The request id is stored with the Alarm type so the reply can be matched. An id
            // already tracked is not added again.
            long date = GetRequestID();
            if (!AppData.MessageSendingState.ContainsKey(messageId))
            {
                AppData.MessageSendingState.Add(
                    messageId,
                    new MessageSendingStateType()
                    {
                        CurrentTypeMessage = SendingType.Alarm,
                        MessageKeyId = new MessageKeyType(),
                        RequestId = date
                    });
            }
        }
        catch
        {
        }
    }

    public  void RejectOutgoingCall(MessageKeyType user)
    {
        try
        {
            string message = "extention=callAlert\r\n";
            // The target line is "type:key:name" with the type in lower case; for example, Radio,
            // "5" and "Unit1" give "target=radio:5:Unit1".
            message += "target=" + user.TypeUser.ToString().ToLower() + ":" + user.UniqueKey + ":" + user.UserName + "\r\n";
            ClearAddExtensionHeaders();
            long messageId = SendMessageOutDialog(
                "sip:" + AppData.Adress,
                "application",
                "mobile-extention",
                message);
            long date = GetRequestID();
            long id = messageId;
            // A failed send finishes the waiting call-alert state as failed, and nothing is
            // recorded.
            if (messageId < 0)
            {
                WaiteCallAlertState(false);
                return;
            }
            if (!AppData.MessageSendingState.ContainsKey(id))
            {
                AppData.MessageSendingState.Add(id,
                    new MessageSendingStateType()
                    {
                        CurrentTypeMessage = SendingType.CallAlert,
                        MessageKeyId = new MessageKeyType(),
                        RequestId = date
                    });
            }
        }
        catch
        {
        }
    }
    #endregion
    #region Регистрация на сервере

    //Регистрация сервера и установка подписок.
    protected void RegisterEventServer(RegisterServerType registerInfo)
    {
        try
        {
            // The register handler is cleared at once, so a reply is handled only once. The next
            // RegisterEvent assignment then removes a delegate that is no longer attached, which a
            // delegate removal ignores.
            EventManager.RegisterEvent = null;
            StopWaiteServerAnswer();
            // A null reply is reported as a connection timeout.
            if (registerInfo == null)
            {
                ConnectionTimeOut();
                return;
            }
            // Each service flag is set from whether registerServices contains its lowercase name.
            AppData.CurrentRegisterService.Location = registerInfo.registerServices.Contains("location");

            AppData.CurrentRegisterService.Job = registerInfo.registerServices.Contains("job");
            AppData.CurrentRegisterService.Text = registerInfo.registerServices.Contains("text");
            AppData.CurrentRegisterService.Voice = registerInfo.registerServices.Contains("voice");

            AppData.TimeLocation = registerInfo.registerlocationInterval;
            //Версия протокола
            AppData.CurrentProtocolVersion = registerInfo.ProtocolVersion;

            //Версия устаревшего протокола
            if (registerInfo.ProtocolVersion < CurrentProtocolVersion)
            {
                ConnectFailure(registerInfo.ProtocolVersion);
            }
            else
            {
                // After a successful registration the home group is taken from the reply, and the
                // reconnect and re-register counters start from zero.
                AppData.SetServerHomeGoup(registerInfo);
                _countReconnect = 0;
                AppData.SIPReRegisterCount = 0;
                AppData.SIPRegisterData = true;

                //Частота запроса ответа от расширенного сервера
                AppData.TimeIndoor = registerInfo.indoorInterval;
                //Количество загружаемых маяков 
                AppData.CountBeacon = registerInfo.beaconCount;
                //InDoor
                if (AppData.CurrentLocationType != registerInfo.currentLocationType)
                {
                    AppData.CurrentLocationType = registerInfo.currentLocationType;
                    ParseInfo.RefreshAllBeaconsRadio();
                }
                //Запрос на оставшиесь вложения из очереди уведомлений
                if (AppData.CurrentProtocolVersion >= 11 &&
                    AppData.MessagesAttachState.Count > 0)
                {
                    List<string> listAttach = new List<string>();
                    foreach (var kv in AppData.MessagesAttachState)
                    {
                        listAttach.Add(kv.Key);
                    }
                    GetAttachState(listAttach);
                }
                if (AppData.CurrentProtocolVersion >= 12)
                {
                    AppData.AttachCheck = true;
                }
                ConnectOk();
            }
        }
        catch
        {
        }
    }

    public void GetAttachState(List<string> attaches)
    {
        if (!AppData.AttachCheck)
        {
            return;
        }
        // One "attach=" line is written per id, so an empty list sends only the check line.
        string check = "extention=check\r\n";
        foreach (var attach in attaches)
        {
            check += "attach=" + attach + "\r\n";
        }
        SendMessageOutDialog(
            "sip:" + AppData.Adress,
            "application",
            "mobile-extention",
            check);
    }

    public void CreateInviteExtension(
        MessageKeyType userKey,
        bool monitor = false)
    {
        try
        {
            // The headers go to the next INVITE through session -1. The target is written as
            // "type:key:name".
            string methodName = "INVITE";
            string typeUser = "";
            string uniqueKeyValue = userKey.UniqueKey.Trim();
            string userNameValue = userKey.UserName.Trim();
            switch (userKey.TypeUser)
            {
                case TypeSwich.unknown:
                    typeUser = "unknown:";
                    break;
                case TypeSwich.Radio:
                    typeUser = "radio:";
                    break;
                case TypeSwich.Group:
                    // An unknown group adds no headers at all. A known group adds its target
                    // system and an OFF PTT state, and uses its SipId as the key; for example,
                    // SipId 42 named "Ops" gives "group:42:Ops".
                    if (!AppData.GroupList.ContainsKey(userKey.UniqueKey))
                    {
                        return;
                    }
                    typeUser = "group:";
                    string targetSystem = "";
                    if (AppData.GroupList.ContainsKey(userKey.UniqueKey))
                    {
                        targetSystem = AppData.GroupList[userKey.UniqueKey].TargetSystem;
                    }
                    ExtensionHeader(-1, methodName, "mobile-extention.targetSystem", targetSystem);
                    ExtensionHeader(-1, methodName, "mobile-extention.pttState", "OFF");
                    uniqueKeyValue = AppData.GroupList[userKey.UniqueKey].SipId.ToString().Trim();
                    break;
                case TypeSwich.Dispatcher:
                    typeUser = "dispatcher:";
                    break;
            }
            // A type outside the four listed cases gets an empty prefix. A null UniqueKey or
            // UserName makes Trim throw, and the catch then leaves no headers.
            ExtensionHeader(-1, methodName, "mobile-extention.extention", "voiceCall");
            ExtensionHeader(-1, methodName, "mobile-extention.target", typeUser + uniqueKeyValue + ":" + userNameValue);
            if (monitor)
            {
                ExtensionHeader(-1, methodName, "mobile-extention.callMode", "monitor");
            }
        }
        catch
        {
        }
    }
 

    //Восстановление соединения. (Пробежка по подпискам)
    private void ConnectionRestored()
    {
        try
        {
            //разрегистрировнные группы
            List<string> unregistred = new List<string>();
            // Only keys that are still in GroupList are handled. Active groups are reconnected and
            // their buttons are refreshed; others are queued for removal.
            foreach (string key in AppData.GroupActiveSubscribe.Keys)
            {
                if (AppData.GroupList.ContainsKey(key))
                {
                    if (AppData.GroupList[key].State == RadioState.Active)
                    {
                        MessageKeyType messageKeyType = new MessageKeyType()
                        {
                            UniqueKey = key,
                            TypeUser = TypeSwich.Group,
                            UserName = AppData.GroupList[key].UserName
                        };
                        ConnectionGroup(messageKeyType);
                        if (AppData.GroupList.ContainsKey(key))
                        {
                            //Инициализация обновления кнопки, если группа в подписке
                            AppData.GroupList[key].IndexUpdate++;
                        }
                        if (EventManager.AddGroupActionList != null)
                        {
                            EventManager.AddGroupActionList(new List<string> { key });
                        }
                    }
                    else
                    {
                        // A group in the Unregister state is also dropped from the load list, so
                        // it is not reconnected later.
                        if (AppData.GroupList[key].State == RadioState.Unregister)
                        {
                            if (AppData.GroupLoadSubscribe.Contains(key))
                            {
                                AppData.GroupLoadSubscribe.Remove(key);
                            }
                        }
                        unregistred.Add(key);
                    }
                }
            }
            // Keys are removed from the active subscriptions only after the loop has finished.
            foreach (string value in unregistred)
            {
                long val;
                AppData.GroupActiveSubscribe.TryRemove(value, out val);
            }
        }
        catch
        {
        }
    }

    #endregion



    protected  void AddNewInfo(MessageKeyType userKey)
    {
        try
        {
            if (userKey == null)
            {
                return;
            }
            string baseKeyKeyId = CustomizeData.GetMessageId(userKey);

            if (userKey.TypeUser == TypeSwich.Group)
            {
                // A group waiting in the load list is connected when it is available and active.
                // Otherwise it leaves the active subscriptions, and if it is unregistered it also
                // leaves the load list.
                if (AppData.GroupLoadSubscribe.Contains(userKey.UniqueKey))
                {
                    if (GroupControllerBase.AvailableConnection(userKey.UniqueKey) &&
                        AppData.GroupList.ContainsKey(userKey.UniqueKey) &&
                        AppData.GroupList[userKey.UniqueKey].State == RadioState.Active)
                    {
                        ConnectionGroup(userKey);
                    }
                    else
                    {
                        long val;
                        AppData.GroupActiveSubscribe.TryRemove(userKey.UniqueKey, out val);
                        if (AppData.GroupList[userKey.UniqueKey].State == RadioState.Unregister)
                        {
                            if (AppData.GroupLoadSubscribe.Contains(userKey.UniqueKey))
                            {
                                AppData.GroupLoadSubscribe.Remove(userKey.UniqueKey);
                            }
                        }
                    }
                }
            }
            


            string userName = "";
            string userPath = "";
            string targetSystem = "";
            string serverName = "";
            if (string.IsNullOrEmpty(userKey.UniqueKey))
            {
                return;
            }
            // A dispatcher, radio or group that is missing from its list stops the method here.
            switch (userKey.TypeUser)
            {
                case TypeSwich.Dispatcher:
                    if (!AppData.DispatcherList.ContainsKey(userKey.UniqueKey))
                    {
                        return;
                    }
                    userName = AppData.DispatcherList[userKey.UniqueKey].UserName;
                    userPath = AppData.DispatcherList[userKey.UniqueKey].IcoPath;
                    break;
                case TypeSwich.Radio:
                    if (!AppData.RadioList.ContainsKey(userKey.UniqueKey))
                    {
                        return;
                    }
                    userName = AppData.RadioList[userKey.UniqueKey].UserName;
                    userPath = AppData.RadioList[userKey.UniqueKey].IcoPath;
                    break;
                case TypeSwich.Group:
                    if (!AppData.GroupList.ContainsKey(userKey.UniqueKey))
                    {
                        return;
                    }
                    userName = AppData.GroupList[userKey.UniqueKey].UserName;
                    userPath = AppData.GroupList[userKey.UniqueKey].IcoPath;
                    targetSystem = AppData.GroupList[userKey.UniqueKey].TargetSystem;
                    serverName = AppData.GroupList[userKey.UniqueKey].ServerName;
                    break;

            }
            // The cached message user is updated only when its name or icon differs, or when a
            // non-empty target system or server name differs. An update still writes empty target
            // and server values, but an empty icon path keeps the old icon.
            if (AppData.MessagesUsers.ContainsKey(baseKeyKeyId))
            {
                if (AppData.MessagesUsers[baseKeyKeyId].UserName != userName ||
                    AppData.MessagesUsers[baseKeyKeyId].UserIco != userPath ||
                    (!string.IsNullOrEmpty(targetSystem) &&
                    AppData.MessagesUsers[baseKeyKeyId].TargetSystem != targetSystem) ||
                    (!string.IsNullOrEmpty(serverName) &&
                    AppData.MessagesUsers[baseKeyKeyId].ServerName != serverName))
                {
                    AppData.MessagesUsers[baseKeyKeyId].UserName = userName;
                    AppData.MessagesUsers[baseKeyKeyId].TargetSystem = targetSystem;
                    AppData.MessagesUsers[baseKeyKeyId].ServerName = serverName;
                    if (!string.IsNullOrEmpty(userPath))
                    {
                        AppData.MessagesUsers[baseKeyKeyId].UserIco = userPath;
                    }
                }
            }
        }
        catch
        {

        }
    }
    /// <summary>
    /// Обновление данных информации о каналах. Обновление группы
    /// </summary>
    public void RefreshUpCallBySessionId(long sessionId)
    {
        // -1 means there is no session; otherwise the call is updated to audio only.
        if (sessionId == -1)
        {
            return;
        }
        UpdateCall(sessionId, true, false);
    }
}
