/*
 * Tracks the voice sessions of monitored groups and decides which one is heard. Init binds the
 * static EventManager events to this instance's handlers. Those handlers update
 * AppData.GroupConnections (session id to group state) and AppData.GroupActiveSubscribe (group key
 * to retry counter), and keep a queue of talking sessions. ActivateGroup and DeactivateGroup then
 * mute or unmute sessions through virtual hooks, which are empty here. When a session fails or
 * times out, the failure path removes it and either shows an alert or reconnects the group. All
 * session-id fields use -1 to mean no session.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace RalsaVio
{
    public class GroupControllerBase
    {
        /// <summary>
        /// Session ids whose groups are talking right now, in the order they started. Each id
        /// appears at most once, and the most recent talker is last, because every PTT-on removes
        /// the id before appending it again.
        /// </summary>
        protected LinkedList<long> QueuePTTOn = new LinkedList<long>();

        /// <summary>
        /// Session whose audio is currently unmuted, or -1 when none. It is static, so it is shared
        /// by every controller instance.
        /// </summary>
        protected static long _activeGroupSessionId = -1;
        /// <summary>
        /// Key of the group whose audio is playing and whose notification is shown; it is empty
        /// when no group is playing. It is cleared together with TimerAnswerStop and compared
        /// against a group's key to decide whether the answer timer should start.
        /// </summary>
        public static string UniqueKey = string.Empty;

        /// <summary>
        /// Removes the handler held in _onInviteClosedEvent from EventManager, if any, and then
        /// subscribes the new value. Assigning null only detaches.
        /// </summary>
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
            }
        }

        /// <summary>
        /// Removes the handler held in _inviteConnected from EventManager, if any, and then
        /// subscribes the new value.
        /// </summary>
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
            }
        }

        /// <summary>
        /// Detaches the previously stored handler, attaches the new one, and stores it so that the
        /// next assignment can detach it. Assigning null therefore just unsubscribes. The setters
        /// below follow the same three steps for their own events.
        /// </summary>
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

        protected static Action<bool, MessageKeyType, long, long> VoiceCallEvent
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

        protected static Action<bool> ChannelChangedEvent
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
        protected static Action<long> _inviteConnected;
        protected static Action<long, string, int> _inviteFailure;
        protected static Action<bool, MessageKeyType, long, long> _voiceCallEvent;
        protected static Action _reconnectEvent;
        protected static Action<string, long> _outputCallID;
        protected static Action _volumeChanged;
        protected static Action<bool> _channelChangedEvent;
        protected static Action<PhoneCall> _phoneCallAction;



        /// <summary>
        /// Binds every EventManager event used by this controller to this instance's methods.
        /// Nothing reacts to calls, PTT or volume changes until this runs. Because the backing
        /// fields are static, the last instance to call Init is the one whose methods receive the
        /// events.
        /// </summary>
        public virtual void Init()
        {
            OnInviteClosedAction = CloseConnection;
            VoiceCallEvent = VoiceCallInfo;
            OutputCallID = ConnectionInfo;
            InviteFailure = InviteFailureClose;
            PhoneCallAction = CallPhoneEvent;
            InviteConnectedAction = InviteConnected;
            ReconnectEvent = StopAllConnections;
            VolumeChangedAtion = VolumeCnanged;
            ChannelChangedEvent = ChannelChanged;
        }

        /// <summary>
        /// Hook for channel up/down switching; the base ignores it.
        /// </summary>
        protected virtual void ChannelChanged(bool up)
        {
        }

        /// <summary>
        /// Открывает вызов
        /// </summary>
        /// <param name="sessionId"></param>
        public void InviteConnected(long sessionId)
        {
            try
            {
                GrouControllerType type;
                if (AppData.GroupConnections.TryGetValue(sessionId, out type))
                {
                    var uniqueKey = type.userKey.UniqueKey;

                    AppData.GroupConnections[sessionId].ConnectionState = GroupConnectionState.Connected;
                    // AddOrUpdate inserts 0 for a new key or overwrites an existing value with 0.
                    AppData.GroupActiveSubscribe.AddOrUpdate(uniqueKey, 0, (exKey, exValue) =>
                    {
                        exValue = 0;
                        return exValue;
                    });
                    AppData.GroupLoadSubscribeAdd(uniqueKey);
                    if (AppData.GroupList.ContainsKey(uniqueKey))
                    {
                        // Bumping IndexUpdate is how the group list item is told to refresh.
                        AppData.GroupList[uniqueKey].IndexUpdate++;
                    }

                    var list = new List<string>() { uniqueKey };
                    if (EventManager.AddGroupActionList != null)
                    {
                        EventManager.AddGroupActionList(list);
                    }
                }
            }
            catch { }
        }

        #region Call method events

        /// <summary>
        /// When the phone goes off-hook, all group audio is silenced. When it returns to idle,
        /// group playback is restored. Every other call state is ignored.
        /// </summary>
        public void CallPhoneEvent(PhoneCall call)
        {
            switch (call)
            {
                case PhoneCall.Offhook:
                    DisconnectTaskGroup();
                    break;
                case PhoneCall.Idle:
                    ActivateGroup();
                    break;

            }
        }

        /// <summary>
        /// Событие отмены вызова
        /// </summary>
        /// <param name="sessionId"></param>
        /// <param name="reason"></param>
        /// <param name="code"></param>
        protected void InviteFailureClose(long sessionId, string reason, int code)
        {
            try
            {
                if (QueuePTTOn.Contains(sessionId))
                {
                    QueuePTTOn.Remove(sessionId);
                }
                if (_activeGroupSessionId == sessionId)
                {
                    _activeGroupSessionId = -1;
                }

                GrouControllerType type;
                if (AppData.GroupConnections.TryGetValue(sessionId, out type))
                {
                    var userKey = type.userKey;
                    AppData.GroupConnections.TryRemove(sessionId, out type);

                    if (userKey.UniqueKey == UniqueKey)
                    {
                        UniqueKey = string.Empty;
                        TimerAnswerStop();
                    }
                    // If the failed group is the one the PTT source is currently open for, the
                    // method stops here: neither the list refresh nor the reconnect below happens.
                    if (AppData.PTTData.PttOpened && userKey.UniqueKey.Equals(AppData.PttExtentionSourse.UniqueKey) == true)
                    {
                        return;
                    }

                    if (AppData.GroupList.ContainsKey(userKey.UniqueKey))
                    {                        
                        UpdateGroup(userKey.UniqueKey);
                    }
                    // Reconnect runs even when the group is missing from GroupList; only the
                    // refresh above depends on the key being listed.
                    Reconnect(userKey, code, reason);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Clears the active session first, so DeactivateGroup mutes incoming audio on every
        /// session, with no exception for a playing one.
        /// </summary>
        public void DisconnectTaskGroup()
        {
            _activeGroupSessionId = -1;
            DeactivateGroup();
        }

        /// <summary>
        /// Keeps sessionId active only if it is currently speaking or was already active. Any other
        /// active session is dropped. Example: if session 7 is active and DisconnectAnother(5) is
        /// called with 5 not speaking, the active id becomes -1 and all sessions are muted. If 5 is
        /// speaking, 5 becomes active and stays unmuted.
        /// </summary>
        public void DisconnectAnother(long sessionId)
        {
            GrouControllerType type;
            if (AppData.GroupConnections.TryGetValue(sessionId, out type))
            {
                if (type.SpeakerState)
                {
                    _activeGroupSessionId = sessionId;
                }
            }

            if (_activeGroupSessionId != sessionId)
            {
                _activeGroupSessionId = -1;
            }

            DeactivateGroup();
        }

        /// <summary>
        /// Событие дает callID
        /// </summary>
        /// <param name="callID"></param>
        /// <param name="sessionId"></param>
        protected void ConnectionInfo(string callID, long sessionId)
        {
            GrouControllerType type;
            if (sessionId == -1 || !AppData.GroupConnections.TryGetValue(sessionId, out type))
            {
                return;
            }
            try
            {
                if (!String.IsNullOrEmpty(callID))
                {
                    callID = ParseInfo.ClearSymbols(callID);
                }
                else
                {
                    return;
                }


                AppData.GroupConnections[sessionId].CallID = callID;

                // An existing invite entry only gets its call id replaced. Otherwise a new Group
                // entry is built from the connection's key and name and marked connected.
                if (ParseInfo.ListInviteInfo.ContainsKey(sessionId))
                {
                    ParseInfo.ListInviteInfo[sessionId].CallId = callID;                    
                }
                else
                {
                    // When this session is the PTT session, the PTT source takes the new call id
                    // and is flagged as not yet initialised.
                    if (AppData.PTTData.PTTSessionId == sessionId)
                    {
                        AppData.PttExtentionSourse.CallId = callID;
                        AppData.PttExtentionSourse.PTTInited = false;
                    }
                    var newInfo = new SourseConnect();
                    newInfo.CallId = callID;
                    newInfo.CurrentType = TypeSwich.Group;
                    newInfo.UniqueKey = type.userKey.UniqueKey;
                    newInfo.Name = type.userKey.UserName;
                    newInfo.Connected = true;
                    ParseInfo.ListInviteInfo.Add(sessionId, newInfo);
                }

            }
            catch { }
        }

        /// <summary>
        /// Returns the group's Volume from GroupList. If the lookup throws, for example because the
        /// key is absent, the default of 100 is returned instead.
        /// </summary>
        protected int VolumeValueSession(MessageKeyType userKey)
        {
            var res = 100;
            try
            {
                res = AppData.GroupList[userKey.UniqueKey].Volume;
            }
            catch { }
            return res;
        }

        /// <summary>
        /// Определятет событие нажатия PTT
        /// </summary>
        /// <param name="pttOn">если равен true то воспроизведение пошло если false то пауза</param>
        /// <param name="sessionId">идентификатор вызова</param>
        protected void VoiceCallInfo(bool pttOn, MessageKeyType userKey, long sessionId, long orderValue)
        {
            try
            {
                if (sessionId == -1)
                {
                    return;
                }

                GrouControllerType type;
                if (!AppData.GroupConnections.TryGetValue(sessionId, out type))
                {
                    return;
                }

                // Ordered events are checked through ParseInfo.AddMessageOrder, and an event is
                // dropped when that returns false. Events with a negative orderValue, or for the
                // device's own PTT session, skip the check.
                if (orderValue >= 0 && AppData.PTTData.PTTSessionId != sessionId)
                {
                    if (ParseInfo.AddMessageOrder(sessionId, orderValue) == false)
                        return;
                }

                if (pttOn == true)
                {
                    AppData.GroupConnections[sessionId].SpeakerState = true;
                    AppData.GroupConnections[sessionId].userPTTOn = userKey;
                    // Removing the id before AddLast moves a repeat talker to the end instead of
                    // adding a duplicate, so QueuePTTOn.Last is always the newest talker.
                    if (QueuePTTOn.Contains(sessionId))
                    {
                        QueuePTTOn.Remove(sessionId);
                    }
                    QueuePTTOn.AddLast(sessionId);

                    // The Alarm and AlertCall windows block activation. Any other window, or none,
                    // allows it.
                    if (AppData.PTTData.PTTSessionId == -1 && AppData.PTTData.PttOpened == false && AppData.AlarmSourse.CurrentWindow != TypeWindow.Alarm
                        && AppData.AlarmSourse.CurrentWindow != TypeWindow.AlertCall)
                    {
                        ActivateGroup();
                    }
                }
                else
                {
                    if (QueuePTTOn.Contains(sessionId))
                    {
                        QueuePTTOn.Remove(sessionId);
                    }
                    AppData.GroupConnections[sessionId].SpeakerState = false;
                    // The answer timer starts only when the group that stopped talking is the one
                    // whose audio was playing.
                    if (UniqueKey == type.userKey.UniqueKey)
                    {
                        TimerAnswerStart();
                    }

                    // The stop branch is stricter than the start branch: it requires that no
                    // window at all is open. When that holds and the stopped session was active,
                    // the notification is hidden and ActivateGroup picks the newest remaining
                    // talker from the queue.
                    if (AppData.PTTData.PTTSessionId == -1 && AppData.PTTData.PttOpened == false && AppData.AlarmSourse.CurrentWindow == TypeWindow.None)
                    {
                        if (_activeGroupSessionId == sessionId)
                        {
                            _activeGroupSessionId = -1;
                            HidePushPttOn(); //disable уведомление
                            ActivateGroup();
                        }
                    }
                    else
                    {
                        // Otherwise the stopped session simply loses the active role and is muted,
                        // without choosing a successor.
                        if (_activeGroupSessionId == sessionId)
                        {
                            _activeGroupSessionId = -1;
                            MuteSessionOutIn(sessionId, true, true, 0);
                        }
                    }


                }
            }
            catch { }
        }

        #endregion


        /// <summary>
        /// Silences group audio. UniqueKey is cleared and the answer timer is stopped.
        /// MuteSessionIn is then called for every connection, skipping the active session when
        /// there is one. Exceptions are swallowed.
        /// </summary>
        public void DeactivateGroup()
        {
            try
            {
                UniqueKey = string.Empty;
                TimerAnswerStop();
                if (_activeGroupSessionId != -1)
                {
                    foreach (var item in AppData.GroupConnections)
                    {
                        if (item.Key != _activeGroupSessionId)
                        {
                            MuteSessionIn(item.Key);
                        }
                    }
                }
                else
                {
                    foreach (var item in AppData.GroupConnections)
                    {
                        MuteSessionIn(item.Key);
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Если активен Dialog включить голос в режим чтения
        /// </summary>
        protected virtual void SetLoadStatus()
        {

        }

        /// <summary>
        /// Selects which group is heard. If a session is already active, every other session is
        /// muted and the active one is announced and unmuted. If none is active, every session is
        /// muted, the last entry of QueuePTTOn becomes active, and that session is announced and
        /// unmuted. With an empty queue, everything stays muted.
        /// </summary>
        public virtual void ActivateGroup()
        {
            try
            {
                if (_activeGroupSessionId != -1)
                {
                    foreach (var item in AppData.GroupConnections)
                    {
                        if (item.Key != _activeGroupSessionId)
                        {
                            MuteSessionOutIn(item.Key, true, true, 0);
                        }
                        else
                        {
                            #region Текущее воспроизведение

                            // The notification text is the group name, optionally followed by the
                            // server name in parentheses, then a newline and the name of the user
                            // currently talking, for example "Group (Server)\nSpeaker".
                            var res = AppData.GroupConnections[_activeGroupSessionId].userKey.UserName;
                            var addName = String.Empty;
                            try
                            {
                                if (HideSystemNames() == false)
                                {
                                    // The server name comes from GroupList. A missing entry
                                    // throws, and the catch leaves addName empty, so the
                                    // parentheses are left out.
                                    addName = AppData.GroupList[AppData.GroupConnections[_activeGroupSessionId].userKey.UniqueKey].ServerName;
                                }
                            }
                            catch { }
                            if (!String.IsNullOrEmpty(addName))
                            {
                                res = res + " (" + addName + ")";
                            }
                            res = res + "\n" + AppData.GroupConnections[_activeGroupSessionId].userPTTOn.UserName;
                            UniqueKey = AppData.GroupConnections[_activeGroupSessionId].userKey.UniqueKey;
                            TimerAnswerStop();

                            ShowPushPttOnn(Localize.CurrentLanguage.GroupIncomingCall, res); //показать уведомление

                            var volume = 100;
                            try
                            {
                                volume = VolumeValueSession(item.Value.userKey);
                            }
                            catch { }
                            // In silent mode this branch leaves the active session muted, having
                            // only shown the notification.
                            if (AppData.SilentMode == false)
                            {
                                MuteSessionOutIn(item.Key, false, true, volume);
                                SetLoadStatus();
                            }
                            #endregion
                        }
                    }
                }
                else
                {
                    foreach (var item in AppData.GroupConnections)
                    {
                        MuteSessionOutIn(item.Key, true, true, 0);
                    }
                    if (QueuePTTOn.Last != null)
                    {
                        _activeGroupSessionId = QueuePTTOn.Last.Value;

                        var res = AppData.GroupConnections[_activeGroupSessionId].userKey.UserName;
                        var uniqueKey = AppData.GroupConnections[_activeGroupSessionId].userKey.UniqueKey;

                        UniqueKey = uniqueKey;
                        TimerAnswerStop();

                        if (AppData.GroupList.ContainsKey(uniqueKey))
                        {
                            // Here the GroupList name, when present, replaces the connection's
                            // user name. The first branch always uses the connection's name.
                            res = AppData.GroupList[uniqueKey].UserName;
                        }

                        var addName = String.Empty;
                        try
                        {
                            if (HideSystemNames() == false)
                            {
                                addName = AppData.GroupList[AppData.GroupConnections[_activeGroupSessionId].userKey.UniqueKey].ServerName;
                            }
                        }
                        catch { }
                        if (!String.IsNullOrEmpty(addName))
                        {
                            res = res + " (" + addName + ")";
                        }
                        res = res + "\n" + AppData.GroupConnections[_activeGroupSessionId].userPTTOn.UserName;

                        ShowPushPttOnn(Localize.CurrentLanguage.GroupIncomingCall, res); //показать уведомление

                        var volume = 100;
                        try
                        {
                            volume = VolumeValueSession(AppData.GroupConnections[_activeGroupSessionId].userKey);
                        }
                        catch { }

                        // In silent mode the session is unmuted for incoming audio but at volume
                        // 0. SetLoadStatus runs only when sound is actually played.
                        if (AppData.SilentMode)
                        {
                            MuteSessionOutIn(_activeGroupSessionId, false, true, 0);
                        }
                        else
                        {
                            MuteSessionOutIn(_activeGroupSessionId, false, true, volume);
                            SetLoadStatus();
                        }
                    }

                }
            }
            catch (Exception)
            {
            }
        }

        protected virtual void TimerAnswerStart()
        {
        }

        protected virtual void TimerAnswerStop()
        {
        }

        /// <summary>
        /// Возвращает вожможность подключения
        /// </summary>
        /// <returns></returns>
        public static bool AvailableConnection(string uniqueKey)
        {
            try
            {
                long _clae;
                var result = AppData.GroupActiveSubscribe.TryGetValue(uniqueKey, out _clae);
                return AppData.GroupActiveSubscribe.Count < 3 | result;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Reapplies the current volume to the active session when the volume setting changes.
        /// Nothing happens if no session is active, the session is no longer connected, or silent
        /// mode is on.
        /// </summary>
        protected void VolumeCnanged()
        {
            GrouControllerType type;
            if (_activeGroupSessionId != -1 && AppData.GroupConnections.TryGetValue(_activeGroupSessionId, out type) && AppData.SilentMode == false)
            {
                var volume = 100;
                try
                {
                    volume = VolumeValueSession(type.userKey);
                }
                catch { }
                MuteSessionOutIn(_activeGroupSessionId, false, true, volume);
            }

        }

        /// <summary>
        /// Вызывает UI поток
        /// </summary>
        /// <param name="action"></param>
        public virtual void OnMainThread(Action action)
        {

        }

        /// <summary>
        /// Подключение к наблюдению за группой
        /// </summary>
        /// <param name="userKey"></param>
        /// <returns></returns>
        public virtual bool ConnectionGroup(MessageKeyType userKey)
        {

            #region Соедениение
            try
            {
                foreach (var item in AppData.GroupConnections)
                {
                    if (userKey.UniqueKey == item.Value.userKey.UniqueKey)
                    {
                        return true;
                    }
                }

                if (AvailableConnection(userKey.UniqueKey) == false)
                {
                    ShowAlert(Localize.CurrentLanguage.MaximumNumberOfSimultaneousVoice);
                    return false;
                }

                if (AppData.InternetConnection == false)
                {
                    return false;
                }

                CreateInviteExtension(userKey);

                var session = Call(AppData.Adress, true, true, false);
                if (session > -1)
                {
                    AddGroup(session, userKey);
                    MuteSessionOutIn(session, true, true, 0);
                    return true;
                }

            }
            catch { }

            return false;
            #endregion

        }

        /// <summary>
        /// Registers a session for a group. A new subscription starts at -1, meaning never
        /// connected, while an existing counter keeps its value.
        /// </summary>
        public void AddGroup(long sessionId, MessageKeyType userKey, bool speakerState = false)
        {
            try
            {


                AppData.GroupActiveSubscribe.AddOrUpdate(userKey.UniqueKey, -1, (exKey, exVal) =>
                {
                    return exVal;
                });

                GrouControllerType value = new GrouControllerType()
                {
                    userKey = userKey,
                    SpeakerState = speakerState,
                    ConnectionState = GroupConnectionState.Connection
                };
                // A new session starts in the Connection state. A session id that is already
                // present is overwritten and marked Connected straight away.
                AppData.GroupConnections.AddOrUpdate(sessionId, value,
                    (long exKey, GrouControllerType valuegroup) =>
                    {
                        valuegroup.userKey = userKey;
                        valuegroup.SpeakerState = speakerState;
                        valuegroup.ConnectionState = GroupConnectionState.Connected;
                        return valuegroup;
                    });
            }
            catch { }
        }

        /// <summary>
        /// Сбросить вызовы
        /// </summary>
        public void ClearAll()
        {
            try
            {
                AppData.GroupConnections.Clear();
                QueuePTTOn.Clear();
                UniqueKey = string.Empty;
                TimerAnswerStop();
                _activeGroupSessionId = -1;
            }
            catch { }
        }

        /// <summary>
        /// Forgets a group's subscription counter and its loaded-subscription entry. Missing keys
        /// are skipped.
        /// </summary>
        public void RemoveAutoConnect(string uniqueKey)
        {
            try
            {
                long value;
                AppData.GroupActiveSubscribe.TryRemove(uniqueKey, out value);
                if (AppData.GroupLoadSubscribe.Contains(uniqueKey))
                {
                    AppData.GroupLoadSubscribe.Remove(uniqueKey);
                }
            }
            catch { }
        }

        /// <summary>
        /// Отключится  от группы
        /// </summary>
        /// <param name="userKey">Ключ пользователя</param>
        public int RejectGroup(MessageKeyType userKey)
        {
            long session_id = -1;
            try
            {
                #region Undouble
                foreach (var item in AppData.GroupConnections)
                {
                    if (item.Value.userKey.UniqueKey == userKey.UniqueKey)
                    {
                        session_id = item.Key;
                        break;
                    }
                }

                if (userKey.UniqueKey == UniqueKey)
                {
                    UniqueKey = string.Empty;
                    TimerAnswerStop();
                }

                if (session_id != -1)
                {
                    GrouControllerType type;
                    AppData.GroupConnections.TryRemove(session_id, out type);
                    HungUpCallBySessionId(session_id);
                }

                // When no session matched, session_id is still -1. This comparison and the queue
                // removal then only affect state that already means "none".
                if (_activeGroupSessionId == session_id)
                {
                    _activeGroupSessionId = -1;
                }

                if (QueuePTTOn.Contains(session_id))
                {
                    QueuePTTOn.Remove(session_id);

                }
                if (AppData.GroupList.ContainsKey(userKey.UniqueKey))
                {
                    AppData.GroupList[userKey.UniqueKey].IndexUpdate++;
                }

                var list = new List<string>() { userKey.UniqueKey };
                if (EventManager.AddGroupActionList != null)
                {
                    EventManager.AddGroupActionList(list);
                }

                #endregion
            }
            catch { }

            return -1;
        }


        /// <summary>
        /// Ключ группы которая в данный момент присылает PTTon
        /// </summary>
        /// <returns></returns>
        public MessageKeyType GetPTTonInfo(string uniqueKey)
        {
            if (AppData.GroupConnections == null || AppData.GroupConnections.Count == 0)
            {
                return null;
            }
            try
            {
                foreach (var item in AppData.GroupConnections)
                {
                    if (item.Value.userKey.UniqueKey == uniqueKey)
                    if (item.Value.SpeakerState == true)
                    {
                        return item.Value.userPTTOn;
                    }
                    else
                    {
                        return null;
                    }
                }
            }
            catch { }
            return null;
        }

        /// <summary>
        /// Стадия соедениения
        /// </summary>
        /// <param name="uniqueKey"></param>
        /// <returns></returns>
        public GroupConnectionState StateGroup(string uniqueKey)
        {
            try
            {
                foreach (var item in AppData.GroupConnections)
                {
                    if (item.Value.userKey.UniqueKey.Equals(uniqueKey))
                    {
                        return item.Value.ConnectionState;
                    }
                }
            }
            catch { }
            return GroupConnectionState.Disconnected;
        }

        /// <summary>
        /// A closed invite is treated as a failure with code 504 and reason "Session Timeout".
        /// Because 504 is not one of the hard-failure codes in Reconnect, an already connected
        /// group is retried.
        /// </summary>
        protected void CloseConnection(long sessionId)
        {
            InviteFailureClose(sessionId, "Session Timeout", 504);
        }

        /// <summary>
        /// Decides between retrying and giving up after a session failure. If SIP is unregistered
        /// or uninitialised, or there is no internet, the retry is left to WaiteReconnect. Codes
        /// 404, 403 and 603 always end with an alert and removal of the subscription. For any other
        /// code, a counter of -1 (connected never) also leads to the alert, while any other counter
        /// is incremented and ConnectionGroup is retried on the main thread.
        /// </summary>
        protected void Reconnect(MessageKeyType userKey, int code, string reason)
        {
            if (AppData.SIPRegistered == false || AppData.SIPInitialized == false || AppData.InternetConnection == false)
            {
                WaiteReconnect(userKey);
                return;
            }
            var show = true;
            try
            {
                if (AppData.InternetConnection == true && (code == 404 || code == 403 || code == 603))
                {
                    show = true;
                }
                else
                {
                    // Example: a group whose counter InviteConnected set to 0 fails with 408. The
                    // counter becomes 1 and ConnectionGroup runs, where AvailableConnection passes
                    // because the key is still subscribed. A group without an entry here keeps
                    // show = true and gets the alert.
                    long value;
                    if (AppData.GroupActiveSubscribe.TryGetValue(userKey.UniqueKey, out value))
                    {
                        if (AppData.InternetConnection == true && value == -1)
                        {
                            RemoveAutoConnect(userKey.UniqueKey);
                        }
                        else
                        {
                            show = false;
                            if (AppData.InternetConnection == true)
                            {
                                AppData.GroupActiveSubscribe[userKey.UniqueKey]++;
                            }

                            // If the reconnect attempt is refused, for example because there is no
                            // internet or Call returns -1, WaiteReconnect takes over.
                            OnMainThread(() =>
                            {
                                if (!ConnectionGroup(userKey))
                                {
                                    WaiteReconnect(userKey);
                                }
                            });

                        }
                    }
                }

                if (show)
                {
                    // The alert reads as code, reason and group name, for example "404 - Not Found
                    // (Group)". The group is then refreshed in the list.
                    ShowAlert(code + " - " + reason + " (" + userKey.UserName + ")");
                    RemoveAutoConnect(userKey.UniqueKey);
                    if (AppData.GroupList.ContainsKey(userKey.UniqueKey))
                    {
                        AppData.GroupList[userKey.UniqueKey].IndexUpdate++;
                    }

                    var list = new List<string>() { userKey.UniqueKey };
                    if (EventManager.AddGroupActionList != null)
                    {
                        EventManager.AddGroupActionList(list);
                    }
                }
            }
            catch { }
        }


        /// <summary>
        /// Returns the session id of the first connection for the key, or -1 if there is none.
        /// </summary>
        public long GetCallSettings(string uniqueKey)
        {
            long session_id = -1;

            try
            {
                foreach (var item in AppData.GroupConnections)
                {
                    if (item.Value.userKey.UniqueKey == uniqueKey)
                    {
                        session_id = item.Key;
                        break;
                    }
                }
            }
            catch { }

            return session_id;
        }

        /// <summary>
        /// Событие обновления группы
        /// </summary>
        /// <param name="uniqueKey"></param>
        protected void UpdateGroup(string uniqueKey)
        {
            try
            {
                if (AppData.GroupList.ContainsKey(uniqueKey))
                {
                    AppData.GroupList[uniqueKey].IndexUpdate++;
                }

                var list = new List<string>() { uniqueKey };
                if (EventManager.AddGroupActionList != null)
                {
                    EventManager.AddGroupActionList(list);
                }
            }
            catch { }
        }

        /// <summary>
        /// Called when a reconnect cannot be made now. The base does nothing, so in the base class
        /// a failed group just stays disconnected.
        /// </summary>
        protected virtual void WaiteReconnect(MessageKeyType userKey)
        {
        }

        protected virtual void StopAllConnections()
        {

        }

        protected virtual void HungUpCallBySessionId(long sessionId)
        {

        }

        protected virtual void ShowAlert(string text)
        {

        }

        /// <summary>
        /// Called by DeactivateGroup for each session to be silenced. Empty here.
        /// </summary>
        protected virtual void MuteSessionIn(long session)
        {

        }

        /// <summary>
        /// Receives the session, whether to mute incoming and outgoing audio, and the playback
        /// volume. Callers in this class always pass true for outgoing, and pass 0 volume whenever
        /// incoming audio is muted.
        /// </summary>
        protected virtual void MuteSessionOutIn(long session, bool muteIcoming, bool muteOutGoing, int volumeValue)
        {

        }

        /// <summary>
        /// Вызов
        /// </summary>
        /// <param name="callee"></param>
        /// <returns></returns>
        protected virtual long Call(string callee, bool mute, bool sendSdp, bool videoCall)
        {
            return -1;
        }

        protected virtual void RefreshUpCallBySessionId(long sessionId)
        {

        }

        /// <summary>
        /// When false, ActivateGroup appends the server name to the notification text.
        /// </summary>
        protected virtual bool HideSystemNames()
        {
            return false;
        }

        protected virtual void CreateInviteExtension(MessageKeyType userKey, bool monitor = false)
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
    }
}
