/*
 * Implements the PortSIP event interface and turns SDK callbacks into changes to AppData and
 * ParseInfo state and into EventManager notifications. Most handlers wrap their work in a lambda
 * passed to ActionTryCatch, whose default ignores it, so that work runs only through an override.
 * SDK actions and platform services are virtual members with empty or -1 defaults for a subclass
 * to supply. Outgoing out-of-dialog messages are tracked in AppData.MessageSendingState by
 * messageId, and their success and failure callbacks switch on the stored SendingType. PTT calls
 * share AppData.PTTData.PTTSessionId, AppData.MakeCallPTT and LockInvite/StopLockInvite across the
 * invite callbacks.
 */
using PortSIP;
using System;
using System.Collections.Generic;
using System.Linq;

public class SipBase : IPortSIPEvents
{
    protected bool Locked;

    /// <summary>
    /// The default never invokes the action. Every handler body passed here as a lambda is skipped
    /// unless an override calls it, typically inside exception handling.
    /// </summary>
    public virtual void ActionTryCatch(Action action)
    {
    }

    /// <summary>
    /// Remembers the handler currently attached to EventManager.ConfigChanged so the setter below
    /// can detach it. It is static, so it is shared by every instance.
    /// </summary>
    protected static Action<RegisterServerType> _configChangedAction;

    /// <summary>
    /// Detaches the previous handler before attaching the new one, so repeated assignments leave at
    /// most one handler from this property subscribed. Assigning null just detaches the current
    /// one.
    /// </summary>
    protected static Action<RegisterServerType> ConfigChangedAction
    {
        set
        {
            if (_configChangedAction != null)
            {
                EventManager.ConfigChanged -= _configChangedAction;
            }
            if (value != null)
            {
                EventManager.ConfigChanged += value;
            }
            _configChangedAction = value;
        }
    }

    protected virtual void ChechSettings()
    {
    }

    /// <summary>
    /// Applies a server register configuration to AppData and updates the beacon service state to
    /// match.
    /// </summary>
    protected virtual void ConfigChanged(RegisterServerType registerInfo)
    {
        ActionTryCatch(() =>
        {
            // ChechSettings runs only when the location interval actually changes; an unchanged
            // interval leaves the settings alone.
            if (AppData.TimeLocation != registerInfo.registerlocationInterval)
            {
                AppData.TimeLocation = registerInfo.registerlocationInterval;
                ChechSettings();
            }
            AppData.TimeIndoor = registerInfo.indoorInterval;
            AppData.CountBeacon = registerInfo.beaconCount;
            // The beacon service is switched off when either value is zero or negative. For
            // example, indoorInterval 30 with beaconCount 0 sends BeaconState(ServiceServer,
            // false) and skips InitControllerBeacons. An Update notification follows in both
            // cases.
            if (registerInfo.indoorInterval <= 0 || registerInfo.beaconCount <= 0)
            {
                EventManager.BeaconState?.Invoke(BeaconHardware.ServiceServer, false);
            }
            else
            {
                InitControllerBeacons();
                EventManager.BeaconState?.Invoke(BeaconHardware.ServiceServer, true);
            }
            EventManager.BeaconState?.Invoke(BeaconHardware.Update, true);
            // Beacon radios are refreshed only when the location type changes.
            if (AppData.CurrentLocationType != registerInfo.currentLocationType)
            {
                AppData.CurrentLocationType = registerInfo.currentLocationType;
                ParseInfo.RefreshAllBeaconsRadio();
            }
            AppData.SetServerHomeGoup(registerInfo);
        });
    }

    protected virtual void InitControllerBeacons()
    {
    }

    public virtual void onSendMessageFailure(long sessionId, long messageId, string reason, int code)
    {
        EventManager.OnSendMessageFailureEvent?.Invoke(sessionId, messageId, reason, code);
    }

    public virtual void onSendMessageSuccess(long sessionId, long messageId)
    {
        EventManager.OnSendMessageSuccessEvent?.Invoke(sessionId, messageId);
    }

    /// <summary>
    /// Empty outgoing signaling is dropped before logging. Otherwise the text is logged as Send and
    /// handed to ParseInfo.OutPutMessage together with its session id.
    /// </summary>
    public virtual void onSendingSignaling(long sessionId, string signaling)
    {
        ActionTryCatch(() =>
        {
            if (string.IsNullOrEmpty(signaling))
            {
                return;
            }
            AddLog(signaling, LogsState.Send);
            ParseInfo.OutPutMessage(signaling, sessionId);
        });
    }

    public virtual void onReceivedRTPPacket(long sessionId, bool isAudio, byte[] RTPPacket, int packetSize)
    {
    }

    /// <summary>
    /// Handles each received SIP text in this order: log it, check for a 403 on session 0, let
    /// ParseInfo handle it, then run the connection checks.
    /// </summary>
    public virtual void onReceivedSignaling(long sessionId, string signaling)
    {
        ActionTryCatch(() =>
        {
            if (string.IsNullOrEmpty(signaling))
            {
                return;
            }
            ActionTryCatch(() => { signaling = signaling.Trim(); });
            AddLog(signaling, LogsState.Receive);
            // A 403 seen with session id 0 starts a full reconnect and skips all later parsing of
            // this text; the match is case-insensitive.
            if (sessionId == 0 && signaling.IndexOf("SIP/2.0 403", StringComparison.CurrentCultureIgnoreCase) != -1)
            {
                StartReconnect(true);
                return;
            }
            bool onMessage = false;
            // When InputMessage sets onMessage, the connection checks below are skipped for this
            // text.
            ParseInfo.InputMessage(signaling, sessionId, ref onMessage);
            if (onMessage)
            {
                return;
            }
            // These checks run only when SIP is initialized and registered. A 503 anywhere in the
            // text shows the problem notice and re-checks state. Otherwise, while the connection
            // is flagged lost, text containing "SIP/2.0 200 OK" (an ordinal, case-sensitive match)
            // restores the flag and fires ConnectionRestored.
            if (AppData.SIPInitialized && AppData.SIPRegistered)
            {
                if (signaling.IndexOf("SIP/2.0 503", StringComparison.CurrentCultureIgnoreCase) != -1)
                {
                    InternetProblemShow();
                    CheckState();
                    return;
                }
                if (!AppData.InternetConnection && !string.IsNullOrEmpty(signaling))
                {
                    if (signaling.Contains("SIP/2.0 200 OK"))
                    {
                        AppData.InternetConnection = true;
                        EventManager.ConnectionRestored?.Invoke();
                    }
                }
            }
        });
    }

    public virtual void EnableAudioStreamCallback(long sessionId)
    {
    }

    /// <summary>
    /// Order on connect: set the bitrate, mark the invite entry connected if one exists, raise any
    /// pending incoming-invite event, enable the audio stream callback, announce InviteConnected,
    /// then create the session.
    /// </summary>
    public virtual void onInviteConnected(long sessionId)
    {
        ActionTryCatch(() =>
        {
            WriteLine("onInviteConnected:" + sessionId);
            SetAudioBitrate(sessionId);
            if (ParseInfo.ListInviteInfo.ContainsKey(sessionId))
            {
                ParseInfo.ListInviteInfo[sessionId].Connected = true;
            }
            // The flag is cleared before the event fires, so each setting of OnInviteIncomingBool
            // produces one OnInviteIncomingEvent.
            if (AppData.OnInviteIncomingBool)
            {
                AppData.OnInviteIncomingBool = false;
                EventManager.OnInviteIncomingEvent?.Invoke();
            }
            EnableAudioStreamCallback(sessionId);
            EventManager.InviteConnected?.Invoke(sessionId);
            CreateSession(sessionId);
        });
    }

    /// <summary>
    /// A result of -1, which is also the default of SetLicensKey, is treated as nothing to report.
    /// Only -60087 (trial key) and -60086 (wrong key) show a dialog. Any other code passes
    /// silently.
    /// </summary>
    protected void SetLicense()
    {
        ActionTryCatch(() =>
        {
            int errorCode = SetLicensKey();
            if (errorCode == -1)
            {
                return;
            }
            else
            {
                if (errorCode == -60087)
                {
                    WriteLine("LICENSE  ERROR_CODES.ECoreTrialVersionLicenseKey");
                    ShowDialogOk("This trial version SDK just allows short conversation, you can't heairng anyting after 2-3 minutes, contact us: sales@portsip.com to buy official version.", "Warning");
                }
                else
                {
                    if (errorCode == -60086)
                    {
                        ShowDialogOk("The wrong license key was detected, please check with sales@portsip.com or support@portsip.com", "Warning");
                        WriteLine("setLicenseKey failure ErrorCode = " + errorCode);
                    }
                }
            }
        });
    }

    /// <summary>
    /// This log line sits outside ActionTryCatch, so it is written even when the wrapped body is
    /// skipped. The body releases the invite lock only when the failed session is the PTT session,
    /// then notifies listeners and removes the session.
    /// </summary>
    public virtual void onInviteFailure(long sessionId, string reason, int code, string sipMessage)
    {
        WriteLine("onInviteFailure:" + sessionId);
        ActionTryCatch(() =>
        {
            if (AppData.PTTData.PTTSessionId == sessionId)
            {
                StopLockInvite();
            }
            EventManager.InviteFailure?.Invoke(sessionId, reason, code);
            RemoveSession(sessionId);
        });
    }

    public virtual void onRegisterFailure(string statusText, int statusCode, string sipMessage)
    {
        EventManager.OnRegisterFailure?.Invoke(statusText, statusCode, sipMessage);
    }

    /// <summary>
    /// Decides whether an incoming invite becomes the PTT call, in three steps: refuse with 406,
    /// refuse as busy with 486, or answer.
    /// </summary>
    public virtual void onInviteIncoming(long sessionId, string callerDisplayName, string caller, string calleeDisplayName, string callee, string audioCodecNames, string videoCodecNames, bool existsAudio, bool existsVideo, string message)
    {
        ActionTryCatch(() =>
        {
            SetAudioBitrate(sessionId);
            // Refused with 406 when SIP is not initialized or not registered, when silent mode is
            // on, or when the stored IP is IPv6 and AndroidLess6 is true. This path also clears
            // the PTT session id and MakeCallPTT.
            if (!AppData.SIPInitialized ||
              !AppData.SIPRegistered ||
              AppData.SilentMode ||
              ((AppData.IpInfo != null && AppData.IpInfo.MyIpType == IpType.Ipv6) && AndroidLess6))
            {
                AppData.PTTData.PTTSessionId = -1;
                AppData.MakeCallPTT = false;
                Reject(sessionId, 406, message);
                return;
            }
            else
            {
                // Refused as busy with 486 when the radio is not initialized, when MakeCallPTT is
                // already set, or when the recorded PTT session still exists. The invite is
                // recorded as closed in ListInviteInfo, adding an entry if none exists, so later
                // lookups see it as not open.
                if (!AppData.RadioInited ||
                     AppData.MakeCallPTT ||
                     (AppData.PTTData.PTTSessionId != -1 && SessionsContains(AppData.PTTData.PTTSessionId)))
                {
                    Reject(sessionId, 486, message);
                    if (ParseInfo.ListInviteInfo.ContainsKey(sessionId))
                    {
                        ParseInfo.ListInviteInfo[sessionId].SessionOpen = false;
                    }
                    else
                    {
                        ParseInfo.ListInviteInfo.Add(sessionId, new SourseConnect() { SessionOpen = false });
                    }

                    return;
                }
                else
                {
                    // The lock is taken and MakeCallPTT is set before answering, so another invite
                    // handled meanwhile meets the 486 branch.
                    LockInvite();
                    AppData.MakeCallPTT = true;

                    // The call is answered audio-only, and a non-negative result counts as
                    // success. On success the session becomes the PTT session, its invite headers
                    // are parsed and the session and volume are set up. A negative result undoes
                    // every step: lock, invite entry, PTT id, flag and session. With the default
                    // AnswerCall returning -1, the failure branch is always taken.
                    int errorCode = AnswerCall(sessionId, false);
                    if (errorCode >= 0)
                    {
                        AppData.PTTData.PTTSessionId = sessionId;
                        ParseInfo.ParseInviteInput(message, sessionId);
                        CreateSession(sessionId);

                        DynamicVolume(sessionId);
                    }
                    else
                    {
                        StopLockInvite();
                        ParseInfo.ListInviteInfo.Remove(sessionId);
                        AppData.PTTData.PTTSessionId = -1;
                        AppData.MakeCallPTT = false;
                        RemoveSession(sessionId);
                    }
                }
            }
        });
        // Logged after the wrapped body, so it appears even when ActionTryCatch skips that body.
        WriteLine("onInviteIncoming End");
    }

    /// <summary>
    /// Ids missing from MessageSendingState are ignored after the problem notice is hidden.
    /// Register, Option while connected, and Job entries stay in the map; the other handled types
    /// remove theirs.
    /// </summary>
    public virtual void onSendOutOfDialogMessageSuccess(long messageId, string fromDisplayName, string from, string toDisplayName, string to)
    {
        ActionTryCatch(() =>
        {
        InternetProblemHide(true);
        string id;
        if (AppData.MessageSendingState.ContainsKey(messageId))
        {
            switch (AppData.MessageSendingState[messageId].CurrentTypeMessage)
            {
                case SendingType.Register:
                    break;

                case SendingType.Check:
                    AppData.MessageSendingState.Remove(messageId);
                    break;

                case SendingType.Message:
                    // The conversation is found from the stored key. Messages are then scanned
                    // from newest to oldest for the stored RequestId, and the first match ends the
                    // scan.
                    id = CustomizeData.GetMessageId(AppData.MessageSendingState[messageId].MessageKeyId);
                    if (AppData.MessagesUsers.ContainsKey(id))
                    {
                        MesagesUserType mut = AppData.MessagesUsers[id];
                            // From protocol 11, a message to a radio is only marked sent, and its
                            // attachments are queued once; an already-sent match stops the scan.
                            // It is not marked Delivered and raises no MessageAsk. The break after
                            // the removal leaves the whole switch case.
                            if (MainControllersBase.CurrentProtocolVersion >= 11)
                            {
                                if (CustomizeData.GetMessageKeyByMessageId(id).TypeUser == TypeSwich.Radio)
                                {
                                    for (int i = mut.Messages.Count - 1; i >= 0; i--)
                                    {
                                        if (mut.Messages[i].RequestId == AppData.MessageSendingState[messageId].RequestId)
                                        {
                                            if (mut.Messages[i].Sended)
                                            {
                                                break;
                                            }
                                            mut.Messages[i].Sended = true;
                                            AddAttachmentsMessage(
                                                mut.Messages[i].Attachments,
                                                AppData.MessageSendingState[messageId].MessageKeyId,
                                                id);
                                            EventManager.SaveMessage?.Invoke(id, mut.Messages[i], i, true);
                                            break;
                                        }
                                    }
                                    AppData.MessageSendingState.Remove(messageId);
                                    break;
                                }
                            }
                        
                        // Otherwise attachments are queued only on the first success, guarded by
                        // Sended, the message becomes Delivered, and MessageAsk and SaveMessage
                        // report its index.
                        for (int i = mut.Messages.Count - 1; i >= 0; i--)
                        {
                            if (mut.Messages[i].RequestId == AppData.MessageSendingState[messageId].RequestId)
                            {
                                if (!mut.Messages[i].Sended)
                                {
                                    mut.Messages[i].Sended = true;
                                    AddAttachmentsMessage(
                                        mut.Messages[i].Attachments,
                                        AppData.MessageSendingState[messageId].MessageKeyId, id);
                                }
                                mut.Messages[i].State = MessageState.Delivered;
                                EventManager.MessageAsk?.Invoke(mut.Messages[i].RequestId, i);
                                EventManager.SaveMessage?.Invoke(id, mut.Messages[i], i, true);
                                    break;
                            }
                        }
                    }
                    // The entry is removed even when the conversation is not found.
                    AppData.MessageSendingState.Remove(messageId);
                    break;

                case SendingType.Alarm:
                    EventManager.WaiteAlarmState?.Invoke(true);
                    AppData.MessageSendingState.Remove(messageId);
                    break;

                case SendingType.Upload:
                        AppData.MessageSendingState.Remove(messageId);
                    break;

                case SendingType.CallAlert:
                    EventManager.WaiteCallAlertState?.Invoke(true);
                    AppData.MessageSendingState.Remove(messageId);
                    break;

                // An Option entry is removed only while the connection is flagged lost; otherwise
                // it stays.
                case SendingType.Option:
                    if (!AppData.InternetConnection)
                    {
                        AppData.MessageSendingState.Remove(messageId);
                    }
                    break;

                // A Job entry reports success with its task and sending state but is not removed
                // here.
                case SendingType.Job:
                        EventManager.OnSendJobEvent?.Invoke(AppData.MessageSendingState[messageId].Task, true, AppData.MessageSendingState[messageId].SendingState);
                    break;

                // The key was already checked above. The stored session id is forwarded as a send
                // success, then the entry is removed.
                case SendingType.PTT:
                    if (AppData.MessageSendingState.ContainsKey(messageId))
                    {
                        long sessionId = AppData.MessageSendingState[messageId].SessionId;
                        EventManager.OnSendMessageSuccessEvent?.Invoke(sessionId, messageId);
                        AppData.MessageSendingState.Remove(messageId);
                    }
                    break;
            }
        }
        });
    }

    /// <summary>
    /// Turns each attachment into its own outgoing message in conversation id, in the Waiting
    /// state, all sharing one timestamp formatted with the "G" pattern in AppData.Culture. The same
    /// request id is set on the message and on its upload entry, linking the two. A null or empty
    /// dictionary returns before anything runs.
    /// </summary>
    public void AddAttachmentsMessage(Dictionary<string, OpenFileResultType> attachments, MessageKeyType userKey, string id)
    {
        if (attachments == null || attachments.Count == 0)
        {
            return;
        }
        ActionTryCatch(() =>
        {
            DateTime data = ParseInfo.DataTimeNow;
            string dateStr = data.ToString("G", AppData.Culture);
            List<OpenFileResultType> fileupload = new List<OpenFileResultType>();
            if (AppData.MessagesUsers.ContainsKey(id))
            {
                foreach (KeyValuePair<string, OpenFileResultType> entry in attachments)
                {
                    // GetRequestID returns 0 by default, so without an override every attachment
                    // message gets request id 0.
                    long rId = GetRequestID;
                    MessageType mt = new MessageType()
                    {
                        MessageText = "",
                        FileRealPath = entry.Value.Path,
                        FileSize = entry.Value.Size,
                        Date = dateStr,
                        CurrentFileType = entry.Value.CurrentFileType,
                        ISender = true,
                        State = MessageState.Waiting,
                        UserRadioID = "",
                        UserRadioName = Localize.CurrentLanguage.Text_Me,
                        UserRadioType = TypeSwich.Radio,
                        RequestId = rId,
                        UUID = entry.Value.UUID
                    };
                    fileupload.Add(entry.Value);
                    fileupload.Last().RequetId = rId;
                    AppData.MessagesUsers[id].Messages.Add(mt);
                    // The index passed to NewMessage is that of the message just appended.
                    int iMess = AppData.MessagesUsers[id].Messages.Count - 1;
                    EventManager.NewMessage?.Invoke(userKey, mt, iMess, true);
                }
            }
            // Called even when the conversation is missing, in which case the list passed is
            // empty.
            FileTransferAddData(DataSessionType.Upload, id, fileupload);
        });
    }

    /// <summary>
    /// Failures for ids missing from MessageSendingState are ignored. Option, PTT and Job entries
    /// are kept in the map; the other handled types remove theirs.
    /// </summary>
    public virtual void onSendOutOfDialogMessageFailure(long messageId, string fromDisplayName, string from, string toDisplayName, string to, string reason, int code)
    {
        ActionTryCatch(() =>
        {
            if (AppData.MessageSendingState.ContainsKey(messageId))
            {
                // A 408 for any type except Check shows the problem notice and re-checks state
                // before the per-type handling. For example, an Option failing with 408 calls
                // CheckState twice.
                if (code == 408 && AppData.MessageSendingState[messageId].CurrentTypeMessage != SendingType.Check)
                {
                    InternetProblemShow();
                    CheckState();
                }
                switch (AppData.MessageSendingState[messageId].CurrentTypeMessage)
                {
                    case SendingType.Option:
                        CheckState();
                        break;

                    case SendingType.PTT:
                        CheckState();
                        break;

                    // The Check entry is removed first. A reason of "not found", compared after
                    // lowercasing both sides, counts as a register failure. Otherwise 420
                    // re-checks state, 408 and 503 count as register failures, and other codes do
                    // nothing.
                    case SendingType.Check:
                        AppData.MessageSendingState.Remove(messageId);
                        if (reason.ToLower().Equals("not found".ToLower()))
                        {
                            OnRegisterFailureUpdate();
                        }
                        else
                        {
                            switch (code)
                            {
                                case 420:
                                    CheckState();
                                    break;

                                case 408:
                                    OnRegisterFailureUpdate();
                                    break;

                                case 503:
                                    OnRegisterFailureUpdate();
                                    break;
                            }
                        }
                        break;

                    // Unlike the success path, the scan does not stop at the first match, so every
                    // message carrying the request id is updated.
                    case SendingType.Message:
                        string Id = CustomizeData.GetMessageId(AppData.MessageSendingState[messageId].MessageKeyId);
                        if (AppData.MessagesUsers.ContainsKey(Id))
                        {
                            MesagesUserType mut = AppData.MessagesUsers[Id];
                            for (int i = mut.Messages.Count - 1; i >= 0; i--)
                            {
                                if (mut.Messages[i].RequestId == AppData.MessageSendingState[messageId].RequestId)
                                {
                                    // A 403 keeps the server reason and marks the message NotSent.
                                    // A 503 also becomes NotSent, and other codes become
                                    // NotDelivered; both use a localized reason chosen by
                                    // recipient type. Example: a 503 to a radio gives NotSent with
                                    // the radio-unobtainable text.
                                    if (code == 403)
                                    {
                                        mut.Messages[i].Reason = reason;
                                        mut.Messages[i].State = MessageState.NotSent;
                                    }
                                    else
                                    {
                                        mut.Messages[i].State = MessageState.NotDelivered;
                                        if (code == 503)
                                        {
                                            mut.Messages[i].State = MessageState.NotSent;
                                        }
                                        if (AppData.MessageSendingState[messageId].MessageKeyId.TypeUser == TypeSwich.Radio)
                                        {
                                            mut.Messages[i].Reason = Localize.CurrentLanguage.TextMessage_RadioIsTurnedOffOrUnobtainable;
                                        }
                                        else
                                        {
                                            mut.Messages[i].Reason = Localize.CurrentLanguage.TextMessage_UnitNotFound;
                                        }
                                    }
                                    EventManager.SaveMessage?.Invoke(Id, mut.Messages[i], i, true);
                                    EventManager.MessageAsk?.Invoke(mut.Messages[i].RequestId, i);
                                }
                            }
                        }
                        AppData.MessageSendingState.Remove(messageId);
                        break;

                    case SendingType.Alarm:
                        EventManager.WaiteAlarmState?.Invoke(false);
                        AppData.MessageSendingState.Remove(messageId);
                        break;

                    case SendingType.CallAlert:
                        EventManager.WaiteCallAlertState?.Invoke(false);
                        AppData.MessageSendingState.Remove(messageId);
                        break;

                    // Upload and download failures share DownloadUploadFailure with the reason and
                    // code, then drop their entry.
                    case SendingType.Upload:
                        DownloadUploadFailure(reason, code);
                        AppData.MessageSendingState.Remove(messageId);
                        break;

                    case SendingType.Download:
                        DownloadUploadFailure(reason, code);
                        AppData.MessageSendingState.Remove(messageId);
                        break;

                    // A Job entry reports failure with its task and sending state but stays in the
                    // map.
                    case SendingType.Job:
                        EventManager.OnSendJobEvent?.Invoke(AppData.MessageSendingState[messageId].Task, false, AppData.MessageSendingState[messageId].SendingState);
                        break;

                    case SendingType.Register:
                        AppData.MessageSendingState.Remove(messageId);
                        break;
                }
            }
        });
    }

    /// <summary>
    /// Releases the invite lock if this was the PTT session and records the invite as closed,
    /// adding an entry if none exists. It clears MonitorSessionId to -1 when it matches, then
    /// notifies listeners and removes the session.
    /// </summary>
    public void onInviteClosed(long sessionId)
    {
        ActionTryCatch(() =>
        {
            WriteLine("onInviteClosed:" + sessionId);
            if (AppData.PTTData.PTTSessionId == sessionId)
            {
                StopLockInvite();
            }
            if (ParseInfo.ListInviteInfo.ContainsKey(sessionId))
            {
                ParseInfo.ListInviteInfo[sessionId].SessionOpen = false;
            }
            else
            {
                ParseInfo.ListInviteInfo.Add(sessionId, new SourseConnect() { SessionOpen = false });
            }
            if (sessionId == AppData.MonitorSessionId)
            {
                AppData.MonitorSessionId = -1;
            }
            EventManager.OnInviteClosedEvent?.Invoke(sessionId);
            RemoveSession(sessionId);
        });
    }

    public virtual void unInitialize()
    {
    }

    public virtual void onRegisterSuccess(string statusText, int statusCode, string sipMessage)
    {
        ActionTryCatch(() =>
        {
            EventManager.OnRegisterSuccess?.Invoke(statusText, statusCode, sipMessage);
        });
    }

    /// <summary>
    /// Every reject made through this method also writes a missed-PTT record parsed from the invite
    /// message; this includes the 406 and 486 refusals in onInviteIncoming.
    /// </summary>
    public virtual void Reject(long sessionId, int code, string message)
    {
        ActionTryCatch(() =>
        {
            int errorCode = RejectCall(sessionId, code);
            WriteLine("Reject=" + errorCode);
            ParseInfo.WritePTTMissedMessage(ParseInfo.ParseInvite(message, sessionId));
        });
    }

    /// <summary>
    /// An empty message, or one without a Call-ID header, ends handling before any state changes.
    /// </summary>
    public virtual void onInviteAnswered(long sessionId, string callerDisplayName, string caller, string calleeDisplayName,
        string callee, string audioCodecNames, string videoCodecNames, bool existsAudio,
        bool existsVideo, string message)
    {
        if (string.IsNullOrEmpty(message))
        {
            return;
        }
        WriteLine("onInviteAnswered");
        ActionTryCatch(() =>
        {
            List<string> info = ParseInfo.MessageStrParse(message);

            string CallID = ParseInfo.ParseCallInfo(info, "Call-ID");
            if (string.IsNullOrEmpty(CallID))
            {
                return;
            }
            // For the PTT session the Call-ID is stored on its invite entry. An entry without a
            // Name is replaced by AppData.PttExtentionSourse carrying the Call-ID. With no entry,
            // PttExtentionSourse is added with PTTInited false. For other sessions the Call-ID is
            // only published through OutputCallID.
            if (AppData.PTTData.PTTSessionId == sessionId)
            {
                if (ParseInfo.ListInviteInfo.ContainsKey(sessionId))
                {
                    ParseInfo.ListInviteInfo[sessionId].CallId = CallID;
                    if (string.IsNullOrEmpty(ParseInfo.ListInviteInfo[sessionId].Name))
                    {
                        AppData.PttExtentionSourse.CallId = CallID;
                        ParseInfo.ListInviteInfo[sessionId] = AppData.PttExtentionSourse;
                    }
                }
                else
                {
                    AppData.PttExtentionSourse.CallId = CallID;
                    AppData.PttExtentionSourse.PTTInited = false;
                    ParseInfo.ListInviteInfo.Add(sessionId, AppData.PttExtentionSourse);
                    WriteLine("onInviteAnswered sessionId=" + sessionId);
                }
            }
            else
            {
                EventManager.OutputCallID?.Invoke(CallID, sessionId);
            }
            // Only group calls that are not yet PTT-initialized read the pttState header. If the
            // header shows neither ON nor OFF, PTTInited stays false and a later answer for the
            // session is examined again.
            if (ParseInfo.ListInviteInfo.ContainsKey(sessionId) &&
                            ParseInfo.ListInviteInfo[sessionId].CurrentType == TypeSwich.Group &&
                            !ParseInfo.ListInviteInfo[sessionId].PTTInited)
            {
                // The speaker key starts as an unknown radio and is filled from the
                // mobile-extention.source header when it is present.
                MessageKeyType messKey = new MessageKeyType
                {
                    TypeUser = TypeSwich.Radio,
                    UniqueKey = "",
                    UserName = Localize.CurrentLanguage.PTT_Unknown,
                };
                int IndexPttState = message.IndexOf("mobile-extention.pttState: ON");
                ActionTryCatch(() =>
                {
                    string source = ParseInfo.ParseCallInfo(info, "mobile-extention.source");
                    source = ParseInfo.ClearSymbols(source);
                    if (!string.IsNullOrEmpty(source))
                    {
                        ParseInfo.ParseSourse(source, ref messKey.UniqueKey, ref messKey.TypeUser, ref messKey.UserName);
                    }
                });
                // ON puts the PTT button into Listener, copies the Call-ID to PttExtentionSourse
                // and raises VoiceCallEvent. OFF only switches the button to Talk. Both mark the
                // entry as initialized.
                if (IndexPttState != -1)
                {
                    if (AppData.PTTData.PTTSessionId == sessionId)
                    {
                        AppData.PTTData.CurrentStateButton = ButtonTypeState.Listener;
                        AppData.PttExtentionSourse.CallId = ParseInfo.ListInviteInfo[sessionId].CallId;
                    }
                    EventManager.VoiceCallEvent?.Invoke(true, messKey, sessionId, -1);
                    ParseInfo.ListInviteInfo[sessionId].PTTInited = true;
                }
                else if (message.IndexOf("mobile-extention.pttState: OFF") != -1)
                {
                    if (AppData.PTTData.PTTSessionId == sessionId)
                    {
                        AppData.PTTData.CurrentStateButton = ButtonTypeState.Talk;
                    }
                    ParseInfo.ListInviteInfo[sessionId].PTTInited = true;
                }
            }
        });
    }

    /// <summary>
    /// Any packet received while initialized and registered sets the connection flag, but unlike
    /// onReceivedSignaling it does not fire ConnectionRestored.
    /// </summary>
    public virtual void OnReceivePacket(long sessionId)
    {
        if (AppData.SIPInitialized && AppData.SIPRegistered)
        {
            AppData.InternetConnection = true;
        }
    }

    public virtual void AddLog(string message, LogsState logState)
    {
    }

    public virtual void WriteLine(string text)
    {
    }

    public virtual void LockInvite()
    {
    }

    public virtual void CreateSession(long sessionId)
    {
    }

    public virtual void ShowDialogOk(string text, string title)
    {
    }

    /// <summary>
    /// The default -1 makes SetLicense report nothing.
    /// </summary>
    public virtual int SetLicensKey()
    {
        return -1;
    }

    public virtual void HungUpAllSession()
    {
    }

    public virtual int RejectCall(long sessionId, int code)
    {
        return -1;
    }

    /// <summary>
    /// The default -1 sends every incoming invite handled by the base class down the failure branch
    /// of onInviteIncoming.
    /// </summary>
    public virtual int AnswerCall(long sessionId, bool videoCall)
    {
        return -1;
    }

    /// <summary>
    /// The default false means the IPv6 refusal in onInviteIncoming applies only through an
    /// override.
    /// </summary>
    public virtual bool AndroidLess6
    {
        get
        {
            return false;
        }
    }

    /// <summary>
    /// The default false means a recorded PTT session never counts as busy unless an override
    /// reports it.
    /// </summary>
    public virtual bool SessionsContains(long sessionID)
    {
        return false;
    }

    public virtual void RemoveSession(long sessionId)
    {
    }

    public virtual void StartReconnect(bool val)
    {
    }

    public virtual void SetAudioBitrate(long sessionId)
    {
    }

    public virtual void InternetProblemHide(bool val)
    {
    }

    public virtual void DynamicVolume(long sessionId)
    {
    }

    public virtual long GetRequestID
    {
        get
        {
            return 0;
        }
    }

    public virtual void InternetProblemShow()
    {
    }

    public virtual void FileTransferAddData(DataSessionType dataSessionType, string id, List<OpenFileResultType> uploads)
    {
    }

    public virtual void CheckState()
    {
    }

    public virtual void OnRegisterFailureUpdate()
    {
    }

    public virtual void WaiteMessageRegister()
    {
    }

    public virtual void MessageRegister()
    {
    }

    public virtual void StopLockInvite()
    {
    }

    public virtual void DownloadUploadFailure(string reason, int code)
    {
    }

    public virtual void DownloadUploadSuccess()
    {
    }

    /// <summary>
    /// This and the following interface callbacks are empty and non-virtual, so a subclass cannot
    /// override them through this class.
    /// </summary>
    public void onInviteTrying(long sessionId)
    {
    }

    public void onInviteSessionProgress(long sessionId, string audioCodecNames, string videoCodecNames, bool existsEarlyMedia, bool existsAudio, bool existsVideo, string message)
    {
    }

    public void onACTVTransferSuccess(long sessionId)
    {
    }

    public void onACTVTransferFailure(long sessionId, string reason, int code)
    {
    }

    public void onWaitingVoiceMessage(string messageAccount, int urgentNewMessageCount, int urgentOldMessageCount, int newMessageCount, int oldMessageCount)
    {
    }

    public void onWaitingFaxMessage(string messageAccount, int urgentNewMessageCount, int urgentOldMessageCount, int newMessageCount, int oldMessageCount)
    {
    }

    public void onDialogStateUpdated(string BLFMonitoredUri, string BLFDialogState, string BLFDialogId, string BLFDialogDirection)
    {
    }

    public void onPresenceRecvSubscribe(long subscribeId, string fromDisplayName, string from, string subject)
    {
    }

    public void onRecvDtmfTone(long sessionId, int tone)
    {
    }

    public void onRecvOptions(string optionsMessage)
    {
    }

    public void onRecvInfo(string infoMessage)
    {
    }

    public void onSubscriptionTerminated(long subscribeId)
    {
    }

    public void onSubscriptionFailure(long subscribeId, int statusCode)
    {
    }

    public void onPresenceOnline(string fromDisplayName, string from, string stateText)
    {
    }

    public void onPresenceOffline(string fromDisplayName, string from)
    {
    }

    public void onRecvMessage(long sessionId, string mimeType, string subMimeType, byte[] messageData, int messageDataLength)
    {
    }

    public void onPlayAudioFileFinished(long sessionId, string fileName)
    {
    }

    public void onPlayVideoFileFinished(long sessionId)
    {
    }

    public virtual void onAudioRawCallback(long sessionId, int callbackType, byte[] data, int dataLength, int samplingFreqHz)
    {
    }

    public void onRecvOutOfDialogMessage(string fromDisplayName, string from, string toDisplayName, string to, string mimeType, string subMimeType, byte[] messageData, int messageDataLength, string sipMessage)
    {
    }

    public void onRemoteHold(long sessionId)
    {
    }

    public void onRemoteUnHold(long sessionId, string audioCodecNames, string videoCodecNames, bool existsAudio, bool existsVideo)
    {
    }

    public void onReceivedRefer(long sessionId, long referId, string to, string referFrom, string referSipMessage)
    {
    }

    public void onReferAccepted(long sessionId)
    {
    }

    public void onReferRejected(long sessionId, string reason, int code)
    {
    }

    public void onTransferTrying(long sessionId)
    {
    }

    public void onTransferRinging(long sessionId)
    {
    }

    public void onInviteRinging(long sessionId, string statusText, int statusCode, string message)
    {
    }

    public void onInviteUpdated(long sessionId, string audioCodecNames, string videoCodecNames, bool existsAudio, bool existsVideo, string message)
    {
    }

    public void onRecvNotifyOfSubscription(long sessionId, string notifyMessage, byte[] messageData, int messageDataLength)
    {
    }

    public void onInviteBeginingForward(string forwardTo)
    {
    }

    /// <summary>
    /// The video raw callback returns -1 and does nothing else.
    /// </summary>
    public int onVideoRawCallback(long sessionId, int callbackType, int width, int height, byte[] data, int dataLength)
    {
        return -1;
    }
}
