/*
 * Keeps group voice channels connected, decides which group's incoming talk burst is heard, and
 * retries group calls that fail. Init attaches instance methods to static EventManager events.
 * Server registration (SetSubscribe) and callers go through ConnectionGroupTimer and
 * ConnectionGroup, which record groups in AppData.GroupActiveSubscribe and sessions in
 * AppData.GroupConnections. Talk-burst events (VoiceCallInfo) put sessions on QueuePTTOn, and
 * ActivateGroup makes the newest one the active session, unmuting it and muting the rest. Failures
 * pass through InviteFailureClose and Reconnect into one-shot timers that call ConnectionGroup
 * again, while platform work such as calling, muting, alerts and main-thread dispatch is left to
 * virtual methods whose bodies here are empty or return fixed values.
 */
using System;
using PortSIP;
using System.Threading;
using System.Collections.Generic;

/// <summary>
/// Subclasses supply platform behaviour by overriding the virtual hooks. Shared state lives in
/// AppData and in static members here, so every instance sees the same active session and unlocked
/// list. QueuePTTOn holds sessions whose talk burst is running, oldest first. A session appears in
/// it at most once because VoiceCallInfo removes it before AddLast, and ActivateGroup promotes the
/// last entry.
/// </summary>
public class GroupControllerBase
{
    //Queues of ptt requests
    protected LinkedList<long> QueuePTTOn = new LinkedList<long>();
    /// <summary>
    /// Holds one pending 2-second connection timer per group key, created by ConnectionGroupTimer.
    /// RemoveGroupTimer must run before a new timer is added for the same key, because
    /// Dictionary.Add throws on a duplicate key.
    /// </summary>
    private Dictionary<string, WaiteGroupType> _timerWaiteGroup = new Dictionary<string, WaiteGroupType>();
    /// <summary>
    /// Holds one pending 5-second reconnect timer per group key, created by WaiteReconnect and
    /// cancelled by RemoveWaiteReconnect or StopAllConnections.
    /// </summary>
    private Dictionary<string, Timer> _timerConnections = new Dictionary<string, Timer>();

    /// <summary>
    /// Sessions that received a talk-burst ON and have not yet received END; other non-ON states
    /// leave an entry in place. It is static, so all instances share it, and UnlockedGroup reads
    /// it.
    /// </summary>
    protected static List<long> UnlockedPTT = new List<long>();
    /// <summary>
    /// The session whose talk burst is being played, or -1 for none. ActivateGroup sets it from the
    /// queue and DisconnectAnother sets it from a speaking session; ClearListenerState and ClearAll
    /// reset it to -1.
    /// </summary>
    protected static long _activeGroupSessionId = -1;

    /// <summary>
    /// Key of the group shown in the incoming-talk notification. Each place here that clears it
    /// also calls TimerAnswerStop, and VoiceCallInfo starts the answer timer when that group's
    /// talker stops.
    /// </summary>
    public static string UniqueKey = string.Empty;
    /// <summary>
    /// Returns true while the session sits in UnlockedPTT; res stays false unless the lookup
    /// completes.
    /// </summary>
    public static bool UnlockedGroup(long sessionId)
    {
        bool res = false;
        TryCatchMethod.ActionTryCatch(() =>
        {
            res = UnlockedPTT.Contains(sessionId);
        });
        return res;
    }

    /// <summary>
    /// Key of the group ConnectionGroup is currently working on. A second call for the same key
    /// while it is set is logged as a duplicate and returns false.
    /// </summary>
    private static string _lastConnect;

    /// <summary>
    /// Handles EventManager.AddGroupAction. When AppData.UnregisterStateByID returns true for the
    /// key's user type and key, the group is torn down with all=true, which skips the home-group
    /// exemption in RejectGroup.
    /// </summary>
    void GroupAction(MessageKeyType messageKey)
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            if (AppData.UnregisterStateByID(messageKey.TypeUser, messageKey.UniqueKey))
            {
                RejectGroup(messageKey, true);
            }
        });
    }

    /// <summary>
    /// Each assignment goes through a setter in the Actions region that detaches the previously
    /// stored handler first, so calling Init again replaces handlers instead of stacking them.
    /// Because the stored fields are static, events reach the instance that called Init last.
    /// </summary>
    public virtual void Init()
    {
        AddGroupAction = new Action<MessageKeyType>(GroupAction);
        HomeNotificationEvent = new Action<string>(HomeNotification);
        OnInviteClosedAction = new Action<long>(CloseConnection);
        VoiceCallEvent = new Action<VoiceCallType, MessageKeyType, long, long, bool>(VoiceCallInfo);
        OutputCallID = new Action<string, long>(ConnectionInfo);
        InviteFailure = new Action<long, string, int>(InviteFailureClose);
        PhoneCallAction = new Action<PhoneCall>(CallPhoneEvent);
        InviteConnectedAction = new Action<long>(InviteConnected);
        ReconnectEvent = new Action(StopAllConnections);
        VolumeChangedAtion = new Action(VolumeCnanged);
        ChannelChangedEvent = new Action<int>(ChannelChanged);

        RegisterAction = new Action<RegisterServerType>(SetSubscribe);
    }

    public virtual void SaveSubscribe()
    {

    }

    /// <summary>
    /// Rebuilds the monitored-group subscriptions from a server registration. Step 1 rejects groups
    /// that are no longer monitored and step 2 schedules connections for the rest; SaveSubscribe
    /// runs last.
    /// </summary>
    public void SetSubscribe(RegisterServerType serverType)
    {
        // A server reporting a protocol version below 21 has its monitor list ignored, and current
        // subscriptions stay as they are.
        if (serverType.ProtocolVersion < 21L)
        {
            return;
        }

        // The lists count as equal when their counts match and every default monitor is in the
        // server list; order is ignored. For example, defaults [A,B] with server [B,A] return
        // early, while [A,C] falls through and rebuilds. This check runs only when
        // ChangeMonitorGroup is set; otherwise the rebuild always happens.
        if (AppData.CurrentRegisterService.ChangeMonitorGroup && AppData.CurrentRegisterService.DefaultMonitors.Count == serverType.monitors.Count)
        {
            bool isEquals = true;
            foreach (string val in AppData.CurrentRegisterService.DefaultMonitors)
            {
                if (!serverType.monitors.Contains(val))
                {
                    isEquals = false;
                    break;
                }
            }

            if (isEquals)
            {
                return;
            }
        }
        
        // The defaults are replaced by the server's list and the load list is emptied, so step 2
        // rebuilds the load list from the new defaults only.
        AppData.CurrentRegisterService.DefaultMonitors.Clear();
        AppData.CurrentRegisterService.DefaultMonitors.AddRange(serverType.monitors.ToArray());

        AppData.GroupLoadSubscribe.Clear();

        //1. Look for monitoring groups changes (add and remove groups)
        foreach (KeyValuePair<string, GroupSubscribeType> groupActive in AppData.GroupActiveSubscribe)
        {
            if (!AppData.CurrentRegisterService.DefaultMonitors.Contains(groupActive.Key))
            {
                //The group is disabled
                string userName = string.Empty;

                if (AppData.GroupList.ContainsKey(groupActive.Key))
                {
                    userName = AppData.GroupList[groupActive.Key].UserName;
                }

                // The key is built as a non-home key and passed with all=false, so RejectGroup
                // still keeps the connection when the key equals AppData.HomeGroup.
                // RemoveAutoConnect drops the subscription in either case.
                MessageKeyType userKey = new MessageKeyType() { UniqueKey = groupActive.Key, TypeUser = TypeSwich.Group, UserName = userName, HomeGroup = false };
                RejectGroup(userKey, false);

                RemoveAutoConnect(groupActive.Key);
            }
        }
        
        //2. Update the subscribe for groups that are already active
        foreach (string group in AppData.CurrentRegisterService.DefaultMonitors)
        {
            // Every monitor goes back into the load list, but only groups already known in
            // GroupList get a delayed connection. ConnectionGroupTimer applies its own checks
            // first: group calls enabled, microphone on, and the three-group cap.
            AppData.GroupLoadSubscribeAdd(group);
            if (AppData.GroupList.ContainsKey(group))
            {
                MessageKeyType userKey = new MessageKeyType() { UniqueKey = group, TypeUser = TypeSwich.Group, UserName = AppData.GroupList[group].UserName, HomeGroup = false};
                ConnectionGroupTimer(userKey);
            }
        }

        // SaveSubscribe runs after both passes, so it sees the final defaults and subscriptions;
        // its body is empty in this class.
        SaveSubscribe();
    }

    public virtual void HomeNotification(string uniqueKey)
    {
    }

    protected virtual void ChannelChanged(int channelVal)
    {
    }

    /// <summary>
    /// Marks the session Connected. For a subscribed group it resets CountReconnect to 0, so the
    /// 404/403/603 retry budget in Reconnect starts again. It then re-adds the group to the load
    /// list, bumps IndexUpdate and asks listeners to refresh that group. Sessions not in
    /// GroupConnections are ignored.
    /// </summary>
    public void InviteConnected(long sessionId)
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            GrouControllerType groupController;
            if (AppData.GroupConnections.TryGetValue(sessionId, out groupController))
            {
                string uniqueKey = groupController.userKey.UniqueKey;
                AppData.GroupConnections[sessionId].ConnectionState = GroupConnectionState.Connected;
                if (AppData.GroupActiveSubscribe.ContainsKey(uniqueKey))
                {
                    AppData.GroupActiveSubscribe.AddOrUpdate(uniqueKey, new GroupSubscribeType() { CountReconnect = 0 }, (exKey, exValue) =>
                    {
                        exValue.CountReconnect = 0;
                        return exValue;
                    });
                    AppData.GroupLoadSubscribeAdd(uniqueKey);
                }

                if (AppData.GroupList.ContainsKey(uniqueKey))
                {
                    AppData.GroupList[uniqueKey].IndexUpdate++;
                }
                EventManager.AddGroupActionList?.Invoke(new List<string>() { uniqueKey });
            }
        });
    }

    /// <summary>
    /// Idle resumes group playback through ActivateGroup. Offhook drops the active listener and
    /// mutes all incoming group audio through DisconnectTaskGroup. Other PhoneCall values do
    /// nothing.
    /// </summary>
    public void CallPhoneEvent(PhoneCall call)
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            switch (call)
            {
                case PhoneCall.Idle:
                    ActivateGroup();
                    break;
                case PhoneCall.Offhook:
                    DisconnectTaskGroup();
                    break;
            }
        });
    }

    /// <summary>
    /// Removes a failed or closed session from the talk queue, the unlocked list and, if it was
    /// active, the listener state, before its connection entry is removed. An unknown session stops
    /// after that cleanup. Clearing the listener here does not call ActivateGroup, so no other
    /// queued group starts playing from this method.
    /// </summary>
    protected void InviteFailureClose(long sessionId, string reason, int code)
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            if (QueuePTTOn.Contains(sessionId))
            {
                QueuePTTOn.Remove(sessionId);
            }
            if (UnlockedPTT.Contains(sessionId))
            {
                UnlockedPTT.Remove(sessionId);
            }
            if (_activeGroupSessionId == sessionId)
            {
                ClearListenerState();
            }
            GrouControllerType groupController;
            if (!AppData.GroupConnections.TryGetValue(sessionId, out groupController))
            {
                return;
            }
            MessageKeyType userKey = groupController.userKey;
            AppData.GroupConnections.TryRemove(sessionId, out groupController);
            // If the failed group was the one shown in the notification, the shown key is cleared
            // and the answer timer stopped.
            if (userKey.UniqueKey == UniqueKey)
            {
                UniqueKey = string.Empty;
                TimerAnswerStop();
            }
            // While the private PTT call is open on this same group, a quiet 5-second retry is
            // scheduled. Otherwise the list entry is refreshed and Reconnect decides by code; for
            // example, a 503 also ends in a 5-second retry.
            if (AppData.PTTData.PttOpened && userKey.UniqueKey.Equals(AppData.PttExtentionSourse.UniqueKey))
            {
                WaiteReconnect(userKey);
            }
            else
            {
                if (AppData.GroupList.ContainsKey(userKey.UniqueKey))
                {
                    UpdateGroup(userKey.UniqueKey);
                }
                Reconnect(userKey, code, reason);
            }
        });
    }

    /// <summary>
    /// Order matters here. Clearing the active session first makes DeactivateGroup take its branch
    /// that mutes incoming audio on every session and reports load status false.
    /// </summary>
    public void DisconnectTaskGroup()
    {
        ClearListenerState();
        DeactivateGroup();
    }

    /// <summary>
    /// Returns true only when the active session belongs to the key. With no active session the id
    /// is -1, and the lookup finds an entry only if one is stored under -1, which AddGroup never
    /// does.
    /// </summary>
    public bool ListenerGroup(string uniqueKey)
    {
        bool val = false;
        TryCatchMethod.ActionTryCatch(() =>
        {
            GrouControllerType groupController;
            if (AppData.GroupConnections.TryGetValue(_activeGroupSessionId, out groupController))
            {
                val = groupController.userKey.UniqueKey == uniqueKey;
            }
        });
        return val;
    }

    /// <summary>
    /// If the given session is speaking, it becomes the active one and keeps playing while
    /// DeactivateGroup mutes the others. Example: session 7 is speaking, so the active session
    /// becomes 7 and only the other sessions are muted. If session 7 is not speaking and session 4
    /// is active, the listener is cleared and DeactivateGroup then mutes every session.
    /// </summary>
    public void DisconnectAnother(long sessionId)
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            GrouControllerType groupController;
            if (AppData.GroupConnections.TryGetValue(sessionId, out groupController))
            {
                if (groupController.SpeakerState)
                {
                    _activeGroupSessionId = sessionId;
                }
            }

            if (_activeGroupSessionId != sessionId)
            {
                ClearListenerState();
            }
            DeactivateGroup();
        });
    }

    /// <summary>
    /// The id is read and reset to -1 before listeners are notified, so UpdateListener handlers
    /// already see no active session. Notification happens only when the old session is still in
    /// GroupConnections.
    /// </summary>
    protected void ClearListenerState()
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            long sessionId = _activeGroupSessionId;
            _activeGroupSessionId = -1;
            if (sessionId == -1)
            {
                return;
            }
            GrouControllerType groupController;
            if (AppData.GroupConnections.TryGetValue(sessionId, out groupController))
            {
                EventManager.UpdateListener?.Invoke(groupController.userKey.UniqueKey);
            }
        });
    }

    /// <summary>
    /// Stores the call id of a group session and mirrors it into ParseInfo.ListInviteInfo. An
    /// unknown or -1 session, or an empty id, changes nothing.
    /// </summary>
    protected void ConnectionInfo(string callID, long sessionId)
    {
        GrouControllerType groupController;
        if (sessionId == -1 || !AppData.GroupConnections.TryGetValue(sessionId, out groupController))
        {
            return;
        }

        TryCatchMethod.ActionTryCatch(() =>
        {
            if (!string.IsNullOrEmpty(callID))
            {
                callID = ParseInfo.ClearSymbols(callID);
            }
            else
            {
                return;
            }
            AppData.GroupConnections[sessionId].CallID = callID;

            // An existing entry that already has a name keeps all its fields and only takes the
            // new call id.
            if (ParseInfo.ListInviteInfo.ContainsKey(sessionId) && !string.IsNullOrEmpty(ParseInfo.ListInviteInfo[sessionId].Name))
            {
                ParseInfo.ListInviteInfo[sessionId].CallId = callID;
            }
            else
            {
                SourseConnect listInviteInfo = new SourseConnect();
                // For the private PTT session, the PTT source also takes the call id and is marked
                // not inited. The entry is a speaker unless the mode is duplex.
                if (AppData.PTTData.PTTSessionId == sessionId)
                {
                    AppData.PttExtentionSourse.CallId = callID;
                    AppData.PttExtentionSourse.PTTInited = false;
                    listInviteInfo.Speaker = AppData.PTTData.CurrentMode != CallMode.duplex;
                    listInviteInfo.CurrentMode = AppData.PTTData.CurrentMode;
                }
                listInviteInfo.CallId = callID;
                listInviteInfo.CurrentType = TypeSwich.Group;
                listInviteInfo.UniqueKey = groupController.userKey.UniqueKey;
                listInviteInfo.Name = groupController.userKey.UserName;
                listInviteInfo.Connected = true;
                // A new entry defaults to muted, but an entry already present without a name keeps
                // its previous Mute value when it is replaced.
                listInviteInfo.Mute = true;
                if (ParseInfo.ListInviteInfo.ContainsKey(sessionId))
                {
                    listInviteInfo.Mute = ParseInfo.ListInviteInfo[sessionId].Mute;
                    ParseInfo.ListInviteInfo[sessionId] = listInviteInfo;
                }
                else
                {
                    ParseInfo.ListInviteInfo.Add(sessionId, listInviteInfo);
                }
            }
        });
    }

    /// <summary>
    /// Starts at 100 and takes the group's stored Volume if the lookup succeeds. RG190 devices
    /// force 85, and simplified mode forces 100. Simplified mode is checked last, so with Volume
    /// 60, RG190 and simplified mode all set, the result is 100.
    /// </summary>
    protected int VolumeValueSession(MessageKeyType userKey)
    {
        int volumeValue = 100;
        TryCatchMethod.ActionTryCatch(() =>
        {
            volumeValue = AppData.GroupList[userKey.UniqueKey].Volume;
        });

        if (AppData.RuggearRG190)
        {
            volumeValue = 85;
        }

        if (AppData.SimplifiedMode)
        {
            volumeValue = 100;
        }

        return volumeValue;
    }

    protected virtual void AddRecentCall(MessageKeyType item, CallsEventType callsType, long sessionId)
    {
        
    }

    protected virtual void StopPTT(MessageKeyType source)
    {
        
    }

    protected virtual void AddRecentUser(MessageKeyType source, MessageKeyType speaker)
    {
        
    }

    /// <summary>
    /// Returns true when a private PTT session exists and CustomizeData gives the same message id
    /// for the source and for the current PTT key.
    /// </summary>
    protected bool PTTSource(MessageKeyType source)
    {
        {
            bool val = false;
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (AppData.PTTData.PTTSessionId !=-1)
                {
                    string id1 = CustomizeData.GetMessageId(source);
                    string id2 = CustomizeData.GetMessageId(AppData.GetPttMKT);
                    if (id1 == id2)
                    {
                        val = true;
                    }
                }
                
            });
            return val;
        }
    }

    /// <summary>
    /// Read only by the playback check in VoiceCallInfo; returns false in this class.
    /// </summary>
    protected virtual bool IOS
    {
        get
        {
            return false;
        }
    }

    /// <summary>
    /// Applies a talk-burst state change from a group session. ON queues the session as the newest
    /// talker and either plays it or keeps other groups muted. Any other state stops the talker
    /// and, if it was the active session, hands playback to the next queued session or mutes it.
    /// Events for -1 or unknown sessions are ignored.
    /// </summary>
    protected void VoiceCallInfo(VoiceCallType pttstate, MessageKeyType userKey, long sessionId, long orderValue, bool lockPTT)
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            if (sessionId == -1)
            {
                return;
            }
            GrouControllerType groupController;
            if (!AppData.GroupConnections.TryGetValue(sessionId, out groupController))
            {
                return;
            }

            // For sessions other than the private PTT one, an event with a non-negative order
            // value is kept only when ParseInfo.AddMessageOrder accepts it; otherwise the event is
            // dropped. A negative order value skips this check.
            if (orderValue >= 0 && AppData.PTTData.PTTSessionId != sessionId)
            {
                if (!ParseInfo.AddMessageOrder(sessionId, orderValue))
                {
                    return;
                }
            }

            // LockedState is recorded for every event that passes the order check, before the ON
            // and non-ON branches split.
            AppData.GroupConnections[sessionId].LockedState = lockPTT;

            if (pttstate == VoiceCallType.ON)
            {
                AddRecentCall(groupController.userKey, CallsEventType.incoming, sessionId);
                AppData.GroupConnections[sessionId].SpeakerState = true;
                AppData.GroupConnections[sessionId].userPTTOn = userKey;
                // Removing before AddLast keeps each session once and moves a repeated ON to the
                // newest position. For example, queue [5,9] with ON for 5 becomes [9,5], so
                // ActivateGroup would pick 5.
                if (QueuePTTOn.Contains(sessionId))
                {
                    QueuePTTOn.Remove(sessionId);
                }
                QueuePTTOn.AddLast(sessionId);

                // A new talk burst is played straight away only when no private PTT call is set up
                // or open and no window (None) is showing. Otherwise the
                // other groups are muted so they cannot talk over the current call.
                if (AppData.PTTData.PTTSessionId == -1 && !AppData.PTTData.PttOpened && AppData.AlarmSourse.CurrentWindow == TypeWindow.None && 
                    AppData.AlarmSourse.CurrentWindow != TypeWindow.AlertCall && ((AppData.AlarmSourse.CurrentWindow != TypeWindow.DuplexCall && AppData.AlarmSourse.CurrentWindow != TypeWindow.VideoCall) || IOS))
                {
                    ActivateGroup();
                }
                else if (AppData.PTTData.PTTSessionId == -1 || (AppData.PTTData.PTTSessionId != -1 && AppData.GetPttMKT.UniqueKey != AppData.GroupConnections[sessionId].userKey.UniqueKey))
                {
                    DeactivateGroup();
                }

                // An ON unlocks the session once. UnlockedGroup reports it until an END or a
                // failure removes it.
                if (!UnlockedPTT.Contains(sessionId)) {
                    UnlockedPTT.Add(sessionId);
                }
            }
            else
            {
                // Any non-ON state stops the talker display. Only END removes the unlocked flag,
                // so other states leave the session unlocked.
                StopPTT(groupController.userKey);
                if (pttstate == VoiceCallType.END && UnlockedPTT.Contains(sessionId))
                {
                    UnlockedPTT.Remove(sessionId);
                }

                // Only a session still in the queue is logged as a cancelled call, so a second
                // stop for the same session logs nothing.
                if (QueuePTTOn.Contains(sessionId))
                {
                    QueuePTTOn.Remove(sessionId);
                    AddRecentCall(groupController.userKey, CallsEventType.cancellTimer, sessionId);
                }
                AppData.GroupConnections[sessionId].SpeakerState = false;
                // When the stopped group is the one shown in the notification, the answer timer
                // starts.
                if (UniqueKey == groupController.userKey.UniqueKey)
                {
                    TimerAnswerStart();
                }

                // With no private call and no window, a stopped active session hands over: it was
                // already removed from the queue above, so ActivateGroup picks the newest
                // remaining one. Example: queue [3,8] with 8 active; 8 stops, the queue becomes
                // [3], and 3 becomes active.
                if (AppData.PTTData.PTTSessionId == -1 && !AppData.PTTData.PttOpened && AppData.AlarmSourse.CurrentWindow == TypeWindow.None)
                {
                    if (_activeGroupSessionId == sessionId)
                    {
                        SetLoadStatus(false);
                        ClearListenerState();
                        HidePushPttOn();
                        ActivateGroup();
                    }
                }
                else
                {
                    // While a private call or window is up, the stopped active session is cleared
                    // and muted both ways, and no other group is promoted.
                    if (_activeGroupSessionId == sessionId)
                    {
                        SetLoadStatus(false);
                        ClearListenerState();
                        MuteSessionOutIn(sessionId, true, true, 0);
                    }
                }
             }
        });
    }

    /// <summary>
    /// Clears the shown key and stops the answer timer. With an active session, incoming audio is
    /// muted on every other session and the active one keeps playing. With none, all incoming audio
    /// is muted and load status is set to false.
    /// </summary>
    public void DeactivateGroup()
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            UniqueKey = string.Empty;
            TimerAnswerStop();
            if (_activeGroupSessionId != -1)
            {
                foreach (KeyValuePair<long, GrouControllerType> group in AppData.GroupConnections)
                {
                    if (group.Key != _activeGroupSessionId)
                    {
                        MuteSessionIn(group.Key);
                    }
                }
            }
            else
            {
                foreach (KeyValuePair<long, GrouControllerType> group in AppData.GroupConnections)
                {
                    MuteSessionIn(group.Key);
                }
                SetLoadStatus(false);
            }
        });
    }

    /// <summary>
    /// Read-only view of the active session id; -1 means none.
    /// </summary>
    public static long ActiveGroupSessionID
    {
        get => _activeGroupSessionId;
    }

    /// <summary>
    /// True while a session is active or any group subscription exists, even if no session has
    /// connected yet.
    /// </summary>
    public static bool GroupTalk
    {
        get => _activeGroupSessionId != -1 || AppData.GroupActiveSubscribe.Count > 0;
    }

    protected virtual void SetLoadStatus(bool talk)
    {
    }

    /// <summary>
    /// Makes one group audible and mutes all others, unless the private PTT call is open, in which
    /// case nothing changes. An already active session is kept. Otherwise the newest queued talker
    /// is promoted; with an empty queue everything stays muted.
    /// </summary>
    public virtual void ActivateGroup()
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            if (AppData.PTTData.PttOpened)
            {
                return;
            }

            if (_activeGroupSessionId != -1)
            {
                foreach (KeyValuePair<long, GrouControllerType> group in AppData.GroupConnections)
                {
                    if (group.Key != _activeGroupSessionId)
                    {
                        // Every session other than the active one is muted in both directions with
                        // volume 0.
                        MuteSessionOutIn(group.Key, true, true, 0);
                    }
                    else
                    {
                        string nameuser = string.Empty;

                        nameuser = AppData.GroupConnections[_activeGroupSessionId].userKey.UserName;
                        
                        string text1 = nameuser;
                        string server = "";

                        // The server name is added unless HideSystemNames returns true. A missing
                        // GroupList entry throws here and is caught, leaving the server empty. For
                        // example, name "Team", server "S1" and talker "Unit7" give the text "Team
                        // (S1)\nUnit7".
                        try
                        {
                            if (!HideSystemNames())
                            {
                                server = AppData.GroupList[AppData.GroupConnections[_activeGroupSessionId].userKey.UniqueKey].ServerName;
                            }
                        }
                        catch { }

                        if (!string.IsNullOrEmpty(server))
                        {
                            text1 += $" ({server})";
                        }

                        string nameTalk = string.Empty;

                        nameTalk = AppData.GroupConnections[_activeGroupSessionId].userPTTOn.UserName;

                        text1 += $"\n{nameTalk}";

                        UniqueKey = AppData.GroupConnections[_activeGroupSessionId].userKey.UniqueKey;
                        TimerAnswerStop();

                        EventManager.WriteUserInfo?.Invoke(nameuser, server, nameTalk);                        
                        EventManager.GroupInfoEvent?.Invoke(nameuser, nameTalk);
                        ShowPushPttOnn(Localize.CurrentLanguage.GroupIncomingCall, text1);
                        EventManager.UpdateListener?.Invoke(UniqueKey);

                        int volume = 100;

                        try
                        {
                            volume = VolumeValueSession(group.Value.userKey);
                        }
                        catch { }

                        // In silent mode the unmute call is skipped, so the session keeps its
                        // earlier mute state while load status still reports talk.
                        if (AppData.SilentMode)
                        {
                            SetLoadStatus(true);
                        }
                        else
                        {
                            // Incoming audio is unmuted at the session volume, and outgoing stays
                            // muted.
                            MuteSessionOutIn(group.Key, false, true, volume);
                            SetLoadStatus(true);
                        }
                    }
                }
            }
            else
            {
                // With no active session, all sessions are muted first, so only the promoted one
                // ends up unmuted.
                foreach (KeyValuePair<long, GrouControllerType> group in AppData.GroupConnections)
                {
                    MuteSessionOutIn(group.Key, true, true, 0);
                }
                if (QueuePTTOn.Last != null)
                {
                    // The newest talker wins; with queue [3,8], session 8 becomes active.
                    _activeGroupSessionId = QueuePTTOn.Last.Value;

                    string nameuser = AppData.GroupConnections[_activeGroupSessionId].userKey.UserName;
                    string uniqueKey = AppData.GroupConnections[_activeGroupSessionId].userKey.UniqueKey;

                    UniqueKey = uniqueKey;
                    TimerAnswerStop();

                    AddRecentUser(AppData.GroupConnections[_activeGroupSessionId].userKey, AppData.GroupConnections[_activeGroupSessionId].userPTTOn);

                    // The name from GroupList is preferred over the name stored with the
                    // connection when the group is known.
                    if (AppData.GroupList.ContainsKey(uniqueKey))
                    {
                        nameuser = AppData.GroupList[uniqueKey].UserName;
                    }
                    string text1 = nameuser;
                    string server = "";

                    try
                    {
                        if (!HideSystemNames())
                        {
                            server = AppData.GroupList[AppData.GroupConnections[_activeGroupSessionId].userKey.UniqueKey].ServerName;
                        }
                    }
                    catch { }

                    if (!string.IsNullOrEmpty(server))
                    {
                        text1 += $" ({server})";
                    }

                    string nameTalk = AppData.GroupConnections[_activeGroupSessionId].userPTTOn.UserName;

                    text1 += $"\n{nameTalk}";

                    ShowPushPttOnn(Localize.CurrentLanguage.GroupIncomingCall, text1);

                    EventManager.WriteUserInfo?.Invoke(nameuser, server, nameTalk);
                    EventManager.GroupInfoEvent?.Invoke(nameuser, nameTalk);
                    EventManager.UpdateListener?.Invoke(uniqueKey);

                    // If VolumeValueSession throws, the catch leaves the volume at 100.
                    int volume = 100;
                    try
                    {
                        volume = VolumeValueSession(AppData.GroupConnections[_activeGroupSessionId].userKey);
                    }
                    catch { }
                    MuteSessionOutIn(_activeGroupSessionId, false, true, volume);
                    SetLoadStatus(true);
                }
            }
        });
    }

    protected virtual void TimerAnswerStart()
    {

    }

    protected virtual void TimerAnswerStop()
    {

    }

    /// <summary>
    /// Allows a new group only while fewer than 3 groups are subscribed, or when the key is already
    /// subscribed. The non-short-circuit | evaluates both sides. Example: with 3 subscriptions and
    /// the key not among them, the result is false. Any exception gives false.
    /// </summary>
    public static bool AvailableConnection(string uniqueKey)
    {
        try
        {
            GroupSubscribeType groupActive;
            bool isContains = AppData.GroupActiveSubscribe.TryGetValue(uniqueKey, out groupActive);
            return AppData.GroupActiveSubscribe.Count < 3 | isContains;
        }
        catch { return false; }
    }

    /// <summary>
    /// Reapplies the session volume to the active session when the volume setting changes. Nothing
    /// happens with no active session or in silent mode.
    /// </summary>
    protected void VolumeCnanged()
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            GrouControllerType groupController;
            if (_activeGroupSessionId != -1 && AppData.GroupConnections.TryGetValue(_activeGroupSessionId, out groupController) && !AppData.SilentMode)
            {
                int volume = 100;

                try
                {
                    volume = VolumeValueSession(groupController.userKey);
                }
                catch { }

                MuteSessionOutIn(_activeGroupSessionId, false, true, volume);
            }
        });
    }

    /// <summary>
    /// The body is empty in this class, so the timer callbacks in ConnectionGroupTimer and
    /// WaiteReconnect do nothing unless a subclass overrides this method.
    /// </summary>
    public virtual void OnMainThread(Action action)
    {
        
    }

    /// <summary>
    /// Schedules ConnectionGroup for the key 2 seconds later and returns true. It returns false
    /// without scheduling when group calls are off, the microphone is off, or a non-home group
    /// would exceed the cap; the last two cases show an alert and refresh the group in the list.
    /// </summary>
    public bool ConnectionGroupTimer(MessageKeyType userKey)
    {
        bool isaccept = false;
        TryCatchMethod.ActionTryCatch(() =>
        {
            if (!AppData.CurrentRegisterService.GroupCalls)
            {
                return;
            }

            if (!MainControllersBase.MicStateValue)
            {
                ShowAlert(Localize.CurrentLanguage.TurnOnMicrophoneInSettings);
                EventManager.AddGroupActionList?.Invoke(new List<string>() { userKey.UniqueKey });
                return;
            }

            if (!userKey.HomeGroup && !AvailableConnection(userKey.UniqueKey))
            {
                ShowAlert(Localize.CurrentLanguage.MaximumNumberOfSimultaneousVoice);
                EventManager.AddGroupActionList?.Invoke(new List<string>() { userKey.UniqueKey });
                return;
            }
            // With session -1, AddGroup only records or marks the subscription; no connection
            // entry is created yet.
            AddGroup(-1, userKey);
            // Any earlier pending timer for the key is cancelled first, so only the latest request
            // fires and the Add below finds no duplicate key.
            RemoveGroupTimer(userKey);
            // The due time of 2000 ms with period -1 makes the timer fire once and not repeat.
            Timer timer = new Timer(obj =>
            {
                OnMainThread(() =>
                {
                    ConnectionGroup(userKey);
                });
            }, null, 2000, -1);
            WaiteGroupType waite = new WaiteGroupType() { UserKey = userKey, TimerGroup = timer };
            _timerWaiteGroup.Add(userKey.UniqueKey, waite);
            isaccept = true;
        });
        return isaccept;
    }

    /// <summary>
    /// Connects a group or reuses its session, returning true when the group is handled. Handled
    /// means: already connected, recorded for a later subscription because it cannot connect now,
    /// tied to the private PTT session, or given a new session. Failure paths refresh the group's
    /// list entry.
    /// </summary>
    public virtual bool ConnectionGroup(MessageKeyType userKey)
    {
        bool val = false;

        TryCatchMethod.ActionTryCatch(() =>
        {
            try
            {
                if (!AppData.CurrentRegisterService.Voice && !AppData.CurrentRegisterService.GroupCalls)
                {
                    return;
                }

                EventManager.AddLog?.Invoke($"Connection Group={userKey.UniqueKey}", LogsState.Diagnostic);
                // This guards against a second concurrent call for the same key. Returns from the
                // lambda leave only the lambda, so the reset after it still runs.
                if (_lastConnect == userKey.UniqueKey)
                {
                    EventManager.AddLog?.Invoke($"Dublicate Connection Group ={userKey.UniqueKey}", LogsState.Diagnostic);
                    return;
                }
                _lastConnect = userKey.UniqueKey;
                // An existing session is reused. For a non-home group, AddGroup with its defaults
                // resets SpeakerState to false and leaves ConnectionState as it was.
                foreach (KeyValuePair<long, GrouControllerType> group in AppData.GroupConnections)
                {
                    if (userKey.UniqueKey == group.Value.userKey.UniqueKey)
                    {
                        if (!userKey.HomeGroup)
                        {
                            AddGroup(group.Key, userKey);
                        }
                        val = true;
                        return;
                    }
                }

                if (!MainControllersBase.MicStateValue)
                {
                    ShowAlert(Localize.CurrentLanguage.TurnOnMicrophoneInSettings);
                    return;
                }

                if (!userKey.HomeGroup && !AvailableConnection(userKey.UniqueKey))
                {
                    ShowAlert(Localize.CurrentLanguage.MaximumNumberOfSimultaneousVoice);
                    return;
                }

                // When offline, or when the group is unknown or not Active, no call is placed. The
                // group is only recorded as subscribed and, unless it is the home group, added to
                // the load list; true is returned so callers do not treat this as a failure.
                if (!AppData.InternetConnection || !AppData.GroupList.ContainsKey(userKey.UniqueKey) || AppData.GroupList[userKey.UniqueKey].State != RadioState.Active)
                {
                    if (!userKey.HomeGroup)
                    {
                        AppData.GroupLoadSubscribeAdd(userKey.UniqueKey);
                    }
                    AddGroup(-1, userKey, true, false);
                    val = true;
                    return;
                }
                else
                {
                    // When the private PTT session already targets this group, that session is
                    // registered as the group's connection instead of placing a second call.
                    CreateInviteExtension(userKey);
                    if (AppData.PTTData.PTTSessionId != -1 && AppData.GetPttMKT.UniqueKey == userKey.UniqueKey)
                    {
                        AddGroup(AppData.PTTData.PTTSessionId, userKey, false, true);
                        val = true;
                        return;
                    }
                    else
                    {
                        // The arguments are mute, sendSdp and videoCall in the order of Call's
                        // parameters. In this class Call returns -1, so execution falls through to
                        // the refresh below.
                        long sessionId = Call(AppData.Adress, true, true, false);
                        if (sessionId > -1)
                        {
                            AddGroup(sessionId, userKey, false, true);
                            // A new session starts muted in both directions until ActivateGroup
                            // chooses to play it.
                            MuteSessionOutIn(sessionId, true, true, 0);
                            val = true;
                            return;
                        }
                    }
                }
            }
            catch { }

            // Reached only when Call returned a negative id or an exception was caught by the
            // inner try.
            EventManager.AddGroupActionList?.Invoke(new List<string>() { userKey.UniqueKey });
        });
        _lastConnect = string.Empty;
        return val;
    }

    /// <summary>
    /// For a non-home key, adds a subscription; an existing one gets CountReconnect -1, and a new
    /// one takes GroupSubscribeType's defaults. Only sessions of 0 or more get a GroupConnections
    /// entry, so -1 records the subscription alone. An update always overwrites userKey and
    /// SpeakerState but resets ConnectionState to Connection only when connection is true; a new
    /// entry always starts in Connection.
    /// </summary>
    public void AddGroup(long sessionId, MessageKeyType userKey, bool speakerState = false, bool connection = false)
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            if (!userKey.HomeGroup) {
                AppData.GroupActiveSubscribe.AddOrUpdate(userKey.UniqueKey, new GroupSubscribeType(), (exKey, exVal) =>
                {
                    exVal.CountReconnect = -1;
                    return exVal;
                });
            }
            if (sessionId >= 0)
            {
                GrouControllerType newGroup = new GrouControllerType() { userKey = userKey, SpeakerState = speakerState, ConnectionState = GroupConnectionState.Connection };
                AppData.GroupConnections.AddOrUpdate(sessionId, newGroup, (exKey, valuegroup) =>
                {
                    valuegroup.userKey = userKey;
                    valuegroup.SpeakerState = speakerState;
                    if (connection)
                        valuegroup.ConnectionState = GroupConnectionState.Connection;
                    return valuegroup;
                });
            }
        });
    }

    /// <summary>
    /// Forgets all sessions, talk queues and the active session. The shown key is saved before it
    /// is cleared, so that group's list entry can still be refreshed afterwards.
    /// </summary>
    public void ClearAll()
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            AppData.GroupConnections.Clear();
            QueuePTTOn.Clear();
            UnlockedPTT.Clear();
            _activeGroupSessionId = -1;

            string UK = UniqueKey;
            UniqueKey = string.Empty;
            TimerAnswerStop();
            ClearListenerState();
            if (!string.IsNullOrEmpty(UK))
            {
                EventManager.AddGroupActionList?.Invoke(new List<string>() { UK });
            }
        });
    }

    /// <summary>
    /// Drops the group's subscription and its load-list entry, so Reconnect and SetSubscribe no
    /// longer treat it as active.
    /// </summary>
    public void RemoveAutoConnect(string uniqueKey)
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            GroupSubscribeType groupActive;
            AppData.GroupActiveSubscribe.TryRemove(uniqueKey, out groupActive);

            if (AppData.GroupLoadSubscribe.Contains(uniqueKey))
            {
                AppData.GroupLoadSubscribe.Remove(uniqueKey);
            }
        });
    }

    /// <summary>
    /// Cancels both pending timers for the key, the 2-second connect and the 5-second reconnect, so
    /// neither fires after the group is rejected.
    /// </summary>
    protected void RemoveWaiteReconnect(MessageKeyType userKey)
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            RemoveGroupTimer(userKey);
            if (_timerConnections.ContainsKey(userKey.UniqueKey))
            {
                StopTimer(_timerConnections[userKey.UniqueKey]);
                _timerConnections[userKey.UniqueKey] = null;
                _timerConnections.Remove(userKey.UniqueKey);
            }
        });
    }

    /// <summary>
    /// Stops and forgets the pending 2-second connection timer for the key; a key with no timer is
    /// ignored.
    /// </summary>
    public void RemoveGroupTimer(MessageKeyType userKey)
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            if (_timerWaiteGroup.ContainsKey(userKey.UniqueKey))
            {
                StopTimer(_timerWaiteGroup[userKey.UniqueKey].TimerGroup); 
                _timerWaiteGroup[userKey.UniqueKey].TimerGroup = null;
                _timerWaiteGroup.Remove(userKey.UniqueKey);
            }
        });
    }

    /// <summary>
    /// Change(-1, -1) sets due time and period to Timeout.Infinite before Dispose, so no further
    /// callback is queued; a null timer does nothing.
    /// </summary>
    protected void StopTimer(Timer timer)
    {
        if (timer == null)
        {
            return;
        }
        TryCatchMethod.ActionTryCatch(() =>
        {
            timer?.Change(-1, -1);
            timer?.Dispose();
        });
    }

    /// <summary>
    /// Tears down a group's connection and hands playback on if it was active. It returns 0 when
    /// the connection is kept and -1 otherwise. Pending timers, the talk queue and unlocked flags
    /// are cleared even when the group has no session.
    /// </summary>
    public int RejectGroup(MessageKeyType userKey, bool all)
    {
        long sessionId = -1;
        int res = -1;
        TryCatchMethod.ActionTryCatch(() =>
        {
            foreach (KeyValuePair<long, GrouControllerType> group in AppData.GroupConnections)
            {
                if (group.Value.userKey.UniqueKey == userKey.UniqueKey)
                {
                    sessionId = group.Key;
                    GroupSubscribeType groupActive;
                    // With all=false, the loop returns 0 and changes nothing when the key is
                    // AppData.HomeGroup, or when the key is flagged HomeGroup and still
                    // subscribed. Otherwise, or with all=true, the break leads to teardown.
                    if (all || !(userKey.HomeGroup && AppData.GroupActiveSubscribe.TryGetValue(userKey.UniqueKey, out groupActive) || userKey.UniqueKey == AppData.HomeGroup))
                    {
                        break;
                    }
                    res = 0;
                    return;
                }
            }
            RemoveWaiteReconnect(userKey);
            if (userKey.UniqueKey == UniqueKey)
            {
                UniqueKey = string.Empty;
                TimerAnswerStop();
            }
            if (sessionId != -1)
            {
                GrouControllerType controlelr;
                AppData.GroupConnections.TryRemove(sessionId, out controlelr);
                // The call is hung up unless the private PTT call is open on this same group,
                // which can share this session.
                if (!AppData.PTTData.PttOpened || AppData.GetPttMKT.UniqueKey != userKey.UniqueKey)
                {
                    HangUpCallBySessionId(sessionId);
                }
            }

            TryCatchMethod.ActionTryCatch(() =>
            {
                if (QueuePTTOn.Contains(sessionId))
                {
                    QueuePTTOn.Remove(sessionId);
                }
            });

            TryCatchMethod.ActionTryCatch(() =>
            {
                if (UnlockedPTT.Contains(sessionId))
                {
                    UnlockedPTT.Remove(sessionId);
                }
            });

            // If the rejected session was playing, the listener is cleared and ActivateGroup
            // promotes the newest remaining talker.
            if (_activeGroupSessionId == sessionId)
            {
                ClearListenerState();
                ActivateGroup();
            }

            if (AppData.GroupList.ContainsKey(userKey.UniqueKey))
            {
                AppData.GroupList[userKey.UniqueKey].IndexUpdate++;
            }
            EventManager.AddGroupActionList?.Invoke(new List<string>() { userKey.UniqueKey });
        });
        return res;
    }

    /// <summary>
    /// Returns the current talker of the group's session only while it is speaking. A non-speaking
    /// session, an unknown key or no connections give null.
    /// </summary>
    public MessageKeyType GetPTTonInfo(string uniqueKey)
    {
        if (AppData.GroupConnections == null || AppData.GroupConnections.Count == 0)
        {
            return null;
        }
        try
        {
            foreach (KeyValuePair<long, GrouControllerType> group in AppData.GroupConnections)
            {
                if (group.Value.userKey.UniqueKey == uniqueKey)
                {
                    if (!group.Value.SpeakerState)
                    {
                        return null;
                    }
                    return group.Value.userPTTOn;
                }
            }
        }
        catch { }
        
        return null;
    }

    /// <summary>
    /// Treats a closed invite like a failure with code 504 and reason "Session Timeout", so it goes
    /// through the normal reconnect path.
    /// </summary>
    protected void CloseConnection(long sessionId)
    {
        InviteFailureClose(sessionId, "Session Timeout", 504);
    }

    /// <summary>
    /// Decides what follows a failed session. Nothing happens unless voice is enabled and SIP is
    /// registered and initialized. Code 503, no internet or a locked incoming call schedule a quiet
    /// 5-second retry.
    /// </summary>
    protected void Reconnect(MessageKeyType userKey, int code, string reason)
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            if (AppData.CurrentRegisterService.Voice && AppData.SIPRegistered && AppData.SIPInitialized)
            {
                if (AppData.SIPRegistered && AppData.SIPInitialized && AppData.InternetConnection && !AppData.IncomingCallLocked && code != 503)
                {
                    bool showError = true;
                    TryCatchMethod.ActionTryCatch(() =>
                    {
                        // The home group is always retried after 5 seconds, without an alert or a
                        // limit.
                        if (AppData.HomeGroup.Equals(userKey.UniqueKey))
                        {
                            WaiteReconnect(userKey);
                            return;
                        }

                        GroupSubscribeType val;
                        if (AppData.InternetConnection
                        && (code == 404 || code == 403 || code == 603))
                        {
                            // For 404, 403 or 603, a subscribed group is retried while its counter
                            // is at most 5. For example, a counter of 5 becomes 6 and retries; the
                            // next failure at 6 falls through to the alert. InviteConnected resets
                            // the counter to 0.
                            if (AppData.GroupActiveSubscribe.TryGetValue(userKey.UniqueKey, out val) && AppData.GroupActiveSubscribe[userKey.UniqueKey].CountReconnect <= 5)
                            {
                                AppData.GroupActiveSubscribe[userKey.UniqueKey].CountReconnect++;
                                WaiteReconnect(userKey);
                                return;
                            }
                        }
                        else if (AppData.GroupActiveSubscribe.TryGetValue(userKey.UniqueKey, out val))
                        {
                            // For other codes, a still-subscribed group gets a new 2-second
                            // attempt. If ConnectionGroupTimer refuses (group calls off,
                            // microphone off or cap reached), a 5-second retry is scheduled
                            // instead.
                            OnMainThread(() =>
                            {
                                if (!ConnectionGroupTimer(userKey))
                                {
                                    WaiteReconnect(userKey);
                                }
                            });
                            return;
                        }

                        // Failures that are not retried show "code - reason (name)", drop the
                        // subscription and refresh the group's list entry.
                        if (showError)
                        {
                            ShowAlert($"{code} - {reason} ({userKey.UserName})");
                            RemoveAutoConnect(userKey.UniqueKey);
                            if (AppData.GroupList.ContainsKey(userKey.UniqueKey))
                            {
                                AppData.GroupList[userKey.UniqueKey].IndexUpdate++;
                            }
                            EventManager.AddGroupActionList?.Invoke(new List<string>() { userKey.UniqueKey });
                        }
                    });
                }
                else
                {
                    WaiteReconnect(userKey);
                }
            }
        });
    }

    /// <summary>
    /// Returns the session id connected to the key, or -1 when none is; the first match wins.
    /// </summary>
    public long GetCallSettings(string uniqueKey)
    {
        long sessionID = -1;
        TryCatchMethod.ActionTryCatch(() =>
        {
            foreach (KeyValuePair<long, GrouControllerType> group in AppData.GroupConnections)
            {
                if (group.Value.userKey.UniqueKey == uniqueKey)
                {
                    sessionID = group.Key;
                    break;
                }
            }
        });
        return sessionID;
    }

    /// <summary>
    /// Bumps the group's IndexUpdate when the group is known and always asks listeners to refresh
    /// that key.
    /// </summary>
    protected void UpdateGroup(string uniqueKey)
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            if (AppData.GroupList.ContainsKey(uniqueKey))
            {
                AppData.GroupList[uniqueKey].IndexUpdate++;
            }
            EventManager.AddGroupActionList?.Invoke(new List<string>() { uniqueKey });
        });
    }

    /// <summary>
    /// Schedules one ConnectionGroup attempt 5 seconds later on the main thread. If it returns
    /// false, Reconnect is called with 503, which schedules another 5-second attempt while voice
    /// and SIP registration hold, so retries repeat until a connection is handled.
    /// </summary>
    protected void WaiteReconnect(MessageKeyType userKey)
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            Timer timer = new Timer(obj =>
            {
                OnMainThread(() =>
                {
                    TryCatchMethod.ActionTryCatch(() =>
                    {
                        if (!ConnectionGroup(userKey))
                        {
                            Reconnect(userKey, 503, "Service Unavailable");
                        }
                    });
                });
            }, null, 5000, -1);

            // Any earlier reconnect timer for the key is stopped and removed, so only the newest
            // one stays stored and the Add below finds no duplicate key.
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (_timerConnections.ContainsKey(userKey.UniqueKey))
                {
                    StopTimer(_timerConnections[userKey.UniqueKey]);
                    _timerConnections.Remove(userKey.UniqueKey);
                }
            });
            _timerConnections.Add(userKey.UniqueKey, timer);
        });
    }

    /// <summary>
    /// Runs on EventManager.ReconnectEvent. It cancels every pending reconnect and
    /// delayed-connection timer and empties both maps.
    /// </summary>
    protected void StopAllConnections()
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            foreach (KeyValuePair<string, Timer> connection in _timerConnections)
            {
                StopTimer(connection.Value);
            }
            _timerConnections.Clear();

            foreach (KeyValuePair<string, WaiteGroupType> connection in _timerWaiteGroup)
            {
                StopTimer(connection.Value.TimerGroup);
            }
            _timerWaiteGroup.Clear();
        });
    }
    /// <summary>
    /// The hooks from here on are overridden by platform subclasses. In this class they are empty,
    /// Call returns -1, and HideSystemNames returns false.
    /// </summary>
    protected virtual void HangUpCallBySessionId(long sessionId)
    {

    }

    protected virtual void ShowAlert(string text)
    {

    }

    protected virtual void MuteSessionIn(long session)
    {

    }
    protected virtual void MuteSessionOutIn(long session, bool muteIcoming, bool muteOutGoing, int volumeValue)
    {

    }
    protected virtual long Call(string callee, bool mute, bool sendSdp, bool videoCall)
    {
        return -1;
    }
    protected virtual void RefreshUpCallBySessionId(long sessionId)
    {

    }
    protected virtual bool HideSystemNames()
    {
        return false;
    }
    protected virtual void CreateInviteExtension(MessageKeyType userKey)
    {
    }
    protected virtual void ResetExtension()
    {
    }

    protected virtual void ShowPushPttOnn(string title, string message)
    {
        
    }
    protected virtual void HidePushPttOn()
    {

    }

    #region Actions
    /// <summary>
    /// The handler currently attached to EventManager.VolumeChanged, kept so the next assignment
    /// can detach it.
    /// </summary>
    protected static Action _volumeChanged;
    /// <summary>
    /// Every setter in this region works the same way: it detaches the stored handler, attaches the
    /// new one if it is not null, then stores it. Assigning null detaches the handler without
    /// adding one, and repeated Init calls never leave duplicate subscriptions from this class.
    /// </summary>
    protected static Action VolumeChangedAtion
    {
        set
        {
            if (_volumeChanged != null)
            {
                EventManager.VolumeChanged -= _volumeChanged;
            }
            if (value != null)
            {
                EventManager.VolumeChanged += value;
            }
            _volumeChanged = value;
        }
    }

    protected static Action<RegisterServerType> _registerAction;
    protected static Action<RegisterServerType> RegisterAction
    {
        set
        {
            if (_registerAction != null)
            {
                EventManager.RegisterEvent -= _registerAction;
            }
            if (value != null)
            {
                EventManager.RegisterEvent += value;
            }
            _registerAction = value;
        }
    }

    protected static Action<int> _channelChangedEvent;
    protected static Action<int> ChannelChangedEvent
    {
        set
        {
            if (_channelChangedEvent != null)
            {
                EventManager.ChannelChangedEvent -= _channelChangedEvent;
            }
            if (value != null)
            {
                EventManager.ChannelChangedEvent += value;
            }
            _channelChangedEvent = value;
        }
    }

    protected static Action<PhoneCall> _phoneCallAction;
    protected static Action<PhoneCall> PhoneCallAction
    {
        set
        {
            if (_phoneCallAction != null)
            {
                EventManager.PhoneCallEvent -= _phoneCallAction;
            }
            if (value != null)
            {
                EventManager.PhoneCallEvent += value;
            }
            _phoneCallAction = value;
        }
    }

    protected static Action<long> _onInviteClosedEvent;
    protected static Action<long> OnInviteClosedAction
    {
        set
        {
            if (_onInviteClosedEvent != null)
            {
                EventManager.OnInviteClosedEvent -= _onInviteClosedEvent;
            }
            if (value != null)
            {
                EventManager.OnInviteClosedEvent += value;
            }
            _onInviteClosedEvent = value;
        }
    }

    protected static Action<long> _inviteConnected;
    protected static Action<long> InviteConnectedAction
    {
        set
        {
            if (_inviteConnected != null)
            {
                EventManager.InviteConnected -= _inviteConnected;
            }
            if (value != null)
            {
                EventManager.InviteConnected += value;
            }
            _inviteConnected = value;
        }
    }

    protected static Action<long, string, int> _inviteFailure;
    protected static Action<long, string, int> InviteFailure
    {
        set
        {
            if (_inviteFailure != null)
            {
                EventManager.InviteFailure -= _inviteFailure;
            }
            if (value != null)
            {
                EventManager.InviteFailure += value;
            }
            _inviteFailure = value;
        }
    }

    protected static Action<VoiceCallType, MessageKeyType, long, long, bool> _voiceCallEvent;
    protected static Action<VoiceCallType, MessageKeyType, long, long, bool> VoiceCallEvent
    {
        set
        {
            if (_voiceCallEvent != null)
            {
                EventManager.VoiceCallEvent -= _voiceCallEvent;
            }
            if (value != null)
            {
                EventManager.VoiceCallEvent += value;
            }
            _voiceCallEvent = value;
        }
    }

    protected static Action _reconnectEvent;
    protected static Action ReconnectEvent
    {
        set
        {
            if (_reconnectEvent != null)
            {
                EventManager.ReconnectEvent -= _reconnectEvent;
            }
            if (value != null)
            {
                EventManager.ReconnectEvent += value;
            }
            _reconnectEvent = value;
        }
    }

    protected static Action<string> _homeNotificationEvent;
    protected static Action<string> HomeNotificationEvent
    {
        set
        {
            if (_homeNotificationEvent != null)
            {
                EventManager.HomeNotificationEvent -= _homeNotificationEvent;
            }
            if (value != null)
            {
                EventManager.HomeNotificationEvent += value;
            }
            _homeNotificationEvent = value;
        }
    }

    protected static Action<MessageKeyType> _addGroupAction;
    protected static Action<MessageKeyType> AddGroupAction
    {
        set
        {
            if (_addGroupAction != null)
            {
                EventManager.AddGroupAction -= _addGroupAction;
            }
            if (value != null)
            {
                EventManager.AddGroupAction += value;
            }
            _addGroupAction = value;
        }
    }

    protected static Action<string, long> _outputCallID;
    protected static Action<string, long> OutputCallID
    {
        set
        {
            if (_outputCallID != null)
            {
                EventManager.OutputCallID -= _outputCallID;
            }
            if (value != null)
            {
                EventManager.OutputCallID += value;
            }
            _outputCallID = value;
        }
    }
    #endregion
}
