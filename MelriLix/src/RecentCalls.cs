/*
 * Keeps a recent-calls history in a static list, oldest row first, that every controller instance
 * shares. It builds the texts and names the rows show and decides which rows each of three views
 * shows: the root list, one contact's details and one row's recordings. Voice calls enter through
 * AddVoice: an incoming or outgoing event appends a row and opens an entry in _waite that points
 * at it, and later events end the call through CloseOld, which stamps the duration and can turn an
 * unheard incoming call into noanswered. AddVoiceSpeaker and the Sessions map tie recordings to
 * the open row. Rows are first only flagged Removed and dropped later by ClearRemoved, so
 * positions held in _waite stay valid until then. Changes set NewValue, which arms a two-minute
 * one-shot timer that calls Save; view lifecycle methods attach handlers to EventManager through
 * setters that keep one handler of this class per event.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using CryptoTRBOApp;

/// <summary>
/// Pairs the recording session started for a call with the speaker being recorded, so
/// AddVoiceSpeaker can tell whether a new speaker needs a new recording.
/// </summary>
public class SessioRecordType
{
    /// <summary>
    /// Session id passed to StartRecord and later to StopRecord; StopPTTBySession looks entries up
    /// by it.
    /// </summary>
    public long SessionID;
    /// <summary>
    /// Message id, from CustomizeData.GetMessageId, of the speaker this session is recording; a
    /// repeat of the same speaker leaves the recording running.
    /// </summary>
    public string Speaker;
}

/// <summary>
/// Base controller for the recent-calls screens; persistence (SaveRecent), recording (StartRecord,
/// StopRecord, RemoveFile) and table drawing (ClearTable, UpdateTable, AddItem) are virtual hooks
/// that do nothing here or only raise an event.
/// </summary>
public class RecentCallsControllerBase
{
    protected string _findText = "";

    /// <summary>
    /// Set to false by Save when the history is wiped; nothing else in this class reads or sets it.
    /// </summary>
    public static bool Read = false;

    /// <summary>
    /// Zero point, in UTC, for the second counts produced by GetTimeStamp and read back by
    /// GetDateTime.
    /// </summary>
    public static readonly DateTime Epoch = new DateTime(2020, 1, 1, 0, 0, 0, DateTimeKind.Utc);

    /// <summary>
    /// Recording sessions now running, keyed by the message id of the call's contact, so one per
    /// contact. AddVoiceSpeaker adds entries; StopPTT and StopPTTBySession remove them.
    /// </summary>
    Dictionary<string, SessioRecordType> Sessions = new Dictionary<string, SessioRecordType>();
    public Dictionary<long, string> Paths = new Dictionary<long, string>();
    /// <summary>
    /// Static, so every controller instance reads and writes the same rows. Rows run oldest to
    /// newest and mix call rows with date separator rows (DateItem); rows flagged Removed stay in
    /// place until ClearRemoved so that stored positions remain valid.
    /// </summary>
    public static List<RecentCallsType> History = new List<RecentCallsType>();
    /// <summary>
    /// Which of the three views the controller shows; it changes what AddItem, GetItemName and the
    /// Get*Info methods return, and AddAllData, AddDetailData and AddRecordsData switch it.
    /// </summary>
    public TypeWindow CurrentType = TypeWindow.RecentRoot;
    /// <summary>
    /// Key of the contact whose details view is open; AddItem filters on it, RemoveAll removes the
    /// rows whose Key equals it, and RecordsBack reopens it.
    /// </summary>
    protected string _keyHistoryDetail = string.Empty;
    /// <summary>
    /// Index of the selected table row, -1 for none; every view switch resets it.
    /// </summary>
    public int SelectedItem = -1;
    /// <summary>
    /// Calls still open, keyed by message id. Each entry holds the call's session id, the History
    /// index of its row and an optional close timer; the index must follow every removal of earlier
    /// rows, which ClearRemoved and FixesWaite handle.
    /// </summary>
    protected Dictionary<string, RecentVoiceType> _waite = new Dictionary<string, RecentVoiceType>();
    protected List<long> Records = new List<long>();
    /// <summary>
    /// History index of the row whose recordings the records view lists; static like History.
    /// </summary>
    public static int PositionRecords = 0;

    /// <summary>
    /// Cached count of rows flagged New; -1 means not counted yet, and the Counter getter then
    /// recounts.
    /// </summary>
    public int _counter = -1;
    /// <summary>
    /// Seconds from Epoch to AppData.DataTimeNow, written as the text of a double, so the value may
    /// carry a fraction; GetDateTime turns such a string back into a readable date.
    /// </summary>
    public static string GetTimeStamp
    {
        get
        {
            return (AppData.DataTimeNow - Epoch).TotalSeconds.ToString();
        }
    }

    public static string GetDateTime(string sec, string lang)
    {
        string result = sec;
        try
        {
            if (string.IsNullOrEmpty(sec))
            {
                return string.Empty;
            }
            double code = Convert.ToDouble(sec);
            DateTime dt = new DateTime(2020, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            dt = dt.AddSeconds(code);
            // The one culture looked up here formats both the date part and the time part.
            var cultureInfo = AppData.CultureScreen(Localize.CurrentLanguageEnums(lang));
            string date = dt.ToString(AppData.DateString(Localize.CurrentLanguageEnums(lang)), cultureInfo);
            string time = dt.ToString(AppData.TimeString(Localize.CurrentLanguageEnums(lang)), cultureInfo);
            result = date + " " + Localize.CurrentLanguage.At + " " + time;
        }
        catch
        {
        }
        return result;
    }


    /// <summary>
    /// Marks unsaved changes. Setting true arms the delayed save timer and setting false disarms
    /// it, so Save, which ends by setting it false, cancels any pending timed save.
    /// </summary>
    protected bool NewValue
    {
        get
        {
            return _newValue;
        }
        set
        {
            _newValue = value;
            if (_newValue)
            {
                SaveTimerStart();
            }
            else
            {
                SaveTimerStop();
            }
        }
    }
    protected bool _newValue;
    protected Timer _saveTimer;
    /// <summary>
    /// Arms a one-shot save 120000 ms (two minutes) ahead. Nothing happens if a timer is already
    /// pending, so a stream of changes does not push the save back: the first change after a save
    /// fixes when the next save runs.
    /// </summary>
    public void SaveTimerStart()
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            if (_saveTimer == null)
            {
                _saveTimer = new Timer((obj) =>
                {
                    // Runs on a thread pool thread; it disposes its own timer first so the next
                    // change can arm a fresh one, then saves without clearing.
                    SaveTimerStop();
                    Save(false);
                }, null, 120000, Timeout.Infinite);
            }
        });
    }
    /// <summary>
    /// Stops and disposes the pending save timer. The field is nulled outside the wrapper, so
    /// SaveTimerStart can arm a new timer even if disposing failed.
    /// </summary>
    public void SaveTimerStop()
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            _saveTimer?.Change(Timeout.Infinite, Timeout.Infinite);
            _saveTimer?.Dispose();
        });
        _saveTimer = null;
    }

    /// <summary>
    /// Second-line text for a duplex call row. In the details view it is the duration, or the
    /// unknown-duration text when AppData.GetDuration returns empty. In other views a group call
    /// shows the group label plus ": Me" for outgoing calls, or ": " and the first speaker's name
    /// otherwise; a private call shows only its label.
    /// </summary>
    public string GetDuplexInfo(TypeSwich type, RecentCallsType info)
    {
        string item = string.Empty;
        TryCatchMethod.ActionTryCatch(() =>
        {
            string duration = AppData.GetDuration(info.Duration);
            if (CurrentType == TypeWindow.RecentDetails)
            {
                if (!string.IsNullOrEmpty(duration))
                {
                    item = Localize.CurrentLanguage.Duration + ": " + duration;
                }
                else
                {
                    item = Localize.CurrentLanguage.UnknownDuration;
                }
                return;
            }
            if (type == TypeSwich.Group)
            {
                // Takes whichever speaker the Speakers collection yields first; with no speakers,
                // or an empty name, nothing follows the label.
                var fisrtSpeaker = info.Speakers.Count > 0 ? info.Speakers.First().Value.UserName : string.Empty;
                if (!string.IsNullOrEmpty(fisrtSpeaker))
                {
                    fisrtSpeaker = ": " + fisrtSpeaker;
                }
                item = Localize.CurrentLanguage.Notification_DuplexGroupCall;
                item += info.EventType == CallsEventType.outgoing ? ": " + Localize.CurrentLanguage.Text_Me : fisrtSpeaker;
            }
            else
            {
                item = Localize.CurrentLanguage.Notification_DuplexPrivateCall;
            }
        });

        return item;
    }

    /// <summary>
    /// Same layout as GetDuplexInfo, with the video call labels.
    /// </summary>
    public string GetVideoInfo(TypeSwich type, RecentCallsType info)
    {
        string item = string.Empty;
        TryCatchMethod.ActionTryCatch(() =>
        {
            string duration = AppData.GetDuration(info.Duration);
            if (CurrentType == TypeWindow.RecentDetails)
            {
                if (!string.IsNullOrEmpty(duration))
                {
                    item = Localize.CurrentLanguage.Duration + ": " + duration;
                }
                else
                {
                    item = Localize.CurrentLanguage.UnknownDuration;
                }
                return;
            }
            if (type == TypeSwich.Group)
            {
                var fisrtSpeaker = info.Speakers.Count > 0 ? info.Speakers.First().Value.UserName : string.Empty;
                if (!string.IsNullOrEmpty(fisrtSpeaker))
                {
                    fisrtSpeaker = ": " + fisrtSpeaker;
                }
                item = Localize.CurrentLanguage.Notification_VideoGroupCall;
                item += info.EventType == CallsEventType.outgoing ? ": " + Localize.CurrentLanguage.Text_Me : fisrtSpeaker;
            }
            else
            {
                item = Localize.CurrentLanguage.Notification_VideoPrivateCall;
            }
        });

        return item;
    }

    /// <summary>
    /// Same layout as GetDuplexInfo, with the push-to-talk labels.
    /// </summary>
    public string GetPTTInfo(TypeSwich type, RecentCallsType info)
    {
        string item = string.Empty;
        TryCatchMethod.ActionTryCatch(() =>
        {
            string duration = AppData.GetDuration(info.Duration);
            if (CurrentType == TypeWindow.RecentDetails)
            {
                if (!string.IsNullOrEmpty(duration))
                {
                    item = Localize.CurrentLanguage.Duration + ": " + duration;
                }
                else
                {
                    item = Localize.CurrentLanguage.UnknownDuration;
                }
                return;
            }
            if (type == TypeSwich.Group)
            {
                var fisrtSpeaker = info.Speakers.Count > 0 ? info.Speakers.First().Value.UserName : string.Empty;
                if (!string.IsNullOrEmpty(fisrtSpeaker))
                {
                    fisrtSpeaker = ": " + fisrtSpeaker;
                }
                item = Localize.CurrentLanguage.Notification_GroupCall;
                item += info.EventType == CallsEventType.outgoing ? ": " + Localize.CurrentLanguage.Text_Me : fisrtSpeaker;
            }
            else
            {
                item = Localize.CurrentLanguage.Notification_PrivateCall;
            }
        });

        return item;
    }

    /// <summary>
    /// Picks the localized second-line text from the row's event type, then from its call kind. The
    /// ptt, duplex and video kinds on outgoing, incoming and error rows go through the Get*Info
    /// methods. The shake, lw, mandown and nomovements kinds on incoming, missing and rejected
    /// rows, and the cancell, cancellTimer and none event types, give an empty string.
    /// </summary>
    public string GetTextInfo(RecentCallsType info, TypeSwich type)
    {
        string textInfo = string.Empty;
        TryCatchMethod.ActionTryCatch(() =>
        {
            switch (info.EventType)
            {
                case CallsEventType.outgoing:
                    switch (info.CallsEnum)
                    {
                        case RecentCallsEnum.rtt:
                            textInfo = Localize.CurrentLanguage.AlarmMessage_CallAlertHasBeenDelivered;
                            break;
                        case RecentCallsEnum.ptt:
                            textInfo = GetPTTInfo(type, info);
                            break;
                        case RecentCallsEnum.duplex:
                            textInfo = GetDuplexInfo(type, info);
                            break;
                        case RecentCallsEnum.video:
                            textInfo = GetVideoInfo(type, info);
                            break;
                        // Any other outgoing kind, alarm or one of the other alarm types, reads as
                        // a delivered alarm.
                        default:
                            textInfo = Localize.CurrentLanguage.AlarmMessage_AlarmHasBeenDelivered;
                            break;
                    }

                    break;
                case CallsEventType.incoming:
                    switch (info.CallsEnum)
                    {
                        case RecentCallsEnum.alarm:
                            textInfo = Localize.CurrentLanguage.Received_EmergencyCall;
                            break;
                        case RecentCallsEnum.shake:
                        case RecentCallsEnum.lw:
                        case RecentCallsEnum.mandown:
                        case RecentCallsEnum.nomovements:
                            break;
                        case RecentCallsEnum.rtt:
                            textInfo = Localize.CurrentLanguage.Received_CallAlert;
                            break;
                        case RecentCallsEnum.ptt:
                            textInfo = GetPTTInfo(type, info);
                            break;
                        case RecentCallsEnum.duplex:
                            textInfo = GetDuplexInfo(type, info);
                            break;
                        case RecentCallsEnum.video:
                            textInfo = GetVideoInfo(type, info);
                            break;
                    }

                    break;
                // Missed calls get fixed texts with no duration or speaker.
                case CallsEventType.missing:
                    switch (info.CallsEnum)
                    {
                        case RecentCallsEnum.alarm:
                            textInfo = Localize.CurrentLanguage.AlertTextMessage_TheSubscriberAlarm;
                            break;
                        case RecentCallsEnum.rtt:
                            textInfo = Localize.CurrentLanguage.MissedRTT;
                            break;
                        case RecentCallsEnum.ptt:
                            textInfo = Localize.CurrentLanguage.MissedPrivateCall;
                            break;
                        case RecentCallsEnum.duplex:
                            textInfo = Localize.CurrentLanguage.MissedDuplexPrivateCall;
                            break;
                        case RecentCallsEnum.video:
                            textInfo = Localize.CurrentLanguage.MissedVideoPrivateCall;
                            break;
                        case RecentCallsEnum.shake:
                        case RecentCallsEnum.lw:
                        case RecentCallsEnum.mandown:
                        case RecentCallsEnum.nomovements:
                            break;
                    }

                    break;
                case CallsEventType.noanswered:
                    switch (info.CallsEnum)
                    {
                        case RecentCallsEnum.ptt:
                            textInfo = Localize.CurrentLanguage.NoAnsweredPrivateCall;
                            break;
                        case RecentCallsEnum.duplex:
                            textInfo = Localize.CurrentLanguage.NoAnsweredPrivateDuplexCall;
                            break;
                        case RecentCallsEnum.video:
                            textInfo = Localize.CurrentLanguage.NoAnsweredPrivateVideoCall;
                            break;
                        default:
                            break;
                    }
                    break;
                // Rows still in the calling state share the noanswered texts.
                case CallsEventType.calling:
                    switch (info.CallsEnum)
                    {
                        case RecentCallsEnum.ptt:
                            textInfo = Localize.CurrentLanguage.NoAnsweredPrivateCall;
                            break;
                        case RecentCallsEnum.duplex:
                            textInfo = Localize.CurrentLanguage.NoAnsweredPrivateDuplexCall;
                            break;
                        case RecentCallsEnum.video:
                            textInfo = Localize.CurrentLanguage.NoAnsweredPrivateVideoCall;
                            break;
                        default:
                            break;
                    }
                    break;
                // Zeroes the stored duration on the row itself before the info methods read it, so
                // a failed call never shows how long it was open.
                case CallsEventType.error:
                    info.Duration = new TimeSpan();
                    switch (info.CallsEnum)
                    {
                        case RecentCallsEnum.ptt:
                            textInfo = GetPTTInfo(type, info);
                            break;
                        case RecentCallsEnum.duplex:
                            textInfo = GetDuplexInfo(type, info);
                            break;
                        case RecentCallsEnum.video:
                            textInfo = GetVideoInfo(type, info);
                            break;
                        case RecentCallsEnum.rtt:
                            textInfo = Localize.CurrentLanguage.AlarmMessage_CallAlertNotBeingDelivered;
                            break;
                        // Any other kind on an error row reads as an alarm that was not delivered.
                        default:
                            textInfo = Localize.CurrentLanguage.AlarmMessage_NotBeingDelivered;
                            break;
                    }
                    break;
                case CallsEventType.rejected:
                    switch (info.CallsEnum)
                    {
                        case RecentCallsEnum.alarm:
                            textInfo = Localize.CurrentLanguage.AlarmRejected;
                            break;
                        case RecentCallsEnum.rtt:
                            textInfo = Localize.CurrentLanguage.CallAlertRejected;
                            break;
                        case RecentCallsEnum.shake:
                        case RecentCallsEnum.lw:
                        case RecentCallsEnum.mandown:
                        case RecentCallsEnum.nomovements:
                            break;
                        case RecentCallsEnum.duplex:
                            textInfo = Localize.CurrentLanguage.DuplexCallRejected;
                            break;
                        case RecentCallsEnum.video:
                            textInfo = Localize.CurrentLanguage.VideoCallRejected;
                            break;
                    }

                    break;
                case CallsEventType.cancell:
                case CallsEventType.cancellTimer:
                case CallsEventType.none:
                    break;
            }
        });

        return textInfo;
    }

    /// <summary>
    /// Builds the first-line name of a row. The contact name from AppData.GetExistUserName is
    /// replaced by the "Me" text for outgoing and error rows in the details view, and in other
    /// views only for the alarm-type kinds, not rtt, ptt, duplex or video. When "Me" is used, the
    /// alarm kind label follows after a colon. In the root view a row standing for several merged
    /// calls shows its count, so Counter 3 gives "name (3)".
    /// </summary>
    public string GetItemName(RecentCallsType info)
    {
        string name = string.Empty;
        TryCatchMethod.ActionTryCatch(() =>
        {
            name = AppData.GetExistUserName(info.Item);
            string preName = string.Empty;
            if (CurrentType == TypeWindow.RecentDetails)
            {
                if (info.EventType == CallsEventType.outgoing || info.EventType == CallsEventType.error)
                {
                    preName = Localize.CurrentLanguage.Text_Me;
                }
            }
            else
            {
                if (info.EventType == CallsEventType.outgoing || info.EventType == CallsEventType.error)
                {
                    if (info.CallsEnum != RecentCallsEnum.rtt
                        && info.CallsEnum != RecentCallsEnum.ptt
                         && info.CallsEnum != RecentCallsEnum.duplex
                          && info.CallsEnum != RecentCallsEnum.video)
                    {
                        preName = Localize.CurrentLanguage.Text_Me;
                    }
                }
            }
            name = !string.IsNullOrEmpty(preName) ? preName : name;
            if (!string.IsNullOrEmpty(preName))
            {
                switch (info.CallsEnum)
                {
                    case RecentCallsEnum.alarm:
                        name += ": " + Localize.CurrentLanguage.Alarm_EmergencyCall;
                        break;
                    case RecentCallsEnum.shake:
                        name += ": " + Localize.CurrentLanguage.Shake;
                        break;
                    case RecentCallsEnum.lw:
                        name += ": " + Localize.CurrentLanguage.LoneWorker;
                        break;
                    case RecentCallsEnum.mandown:
                        name += ": " + Localize.CurrentLanguage.ManDown;
                        break;
                    case RecentCallsEnum.nomovements:
                        name += ": " + Localize.CurrentLanguage.Menu_NoMovements;
                        break;
                }
            }
            // This is the row's own merge count set by GetDublicate, not the controller's Counter
            // property.
            if (CurrentType == TypeWindow.RecentRoot && info.Counter > 1)
            {
                name += " (" + info.Counter + ")";
            }
        });

        return name;
    }

    /// <summary>
    /// Physically removes rows marked Removed, walking backwards so that RemoveAt does not shift
    /// rows still to be visited. Each open call's position after a removed row shifts down by one;
    /// positions before it stay.
    /// </summary>
    protected void ClearRemoved()
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            for (int i = History.Count - 1; i >= 0; i--)
            {
                if (History[i].Removed == true)
                {
                    History.RemoveAt(i);
                    foreach (var waite in _waite.Values)
                    {
                        if (waite.Position > i)
                        {
                            waite.Position--;
                        }
                    }
                }
            }
        });
    }

    /// <summary>
    /// Disarms every close timer, then drops all open calls. StopTimer changes only the entry's
    /// timer field, not the dictionary, so enumerating Keys while it runs is allowed.
    /// </summary>
    private void StopAllWaite()
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            foreach (string key in _waite.Keys)
            {
                StopTimer(key);
            }
            _waite.Clear();
        });
    }
    /// <summary>
    /// Persistence hook that Save calls when there are unsaved changes; empty here.
    /// </summary>
    public virtual void SaveRecent(string sipValue = "")
    {
    }

    /// <summary>
    /// After Save drops countRemove rows from the front of History, moves every open call's
    /// position down by the same amount so it still points at its row; a call at position 205 with
    /// 5 rows dropped moves to 200.
    /// </summary>
    private void FixesWaite(int countRemove)
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            if (_waite.Count == 0 || countRemove <= 0)
            {
                return;
            }

            foreach (var waite in _waite)
            {
                waite.Value.Position -= countRemove;
            }
        });
    }

    /// <summary>
    /// With unsaved changes, trims History to MessageParserBase.MaxCountRecent by dropping the
    /// oldest rows, fixes the open-call positions and calls SaveRecent, which so sees the trimmed
    /// list; 105 rows with a limit of 100 lose rows 0 to 4. With clear true it also drops every
    /// open call, empties History and the table, and sets Counter to -1 for a later recount. It
    /// ends by clearing NewValue, which disarms the save timer.
    /// </summary>
    public void Save(bool clear, string sipValue = "")
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            if (NewValue)
            {
                if (History.Count > MessageParserBase.MaxCountRecent)
                {
                    int countRemove = History.Count - MessageParserBase.MaxCountRecent;
                    History.RemoveRange(0, countRemove);
                    FixesWaite(countRemove);
                }
                SaveRecent(sipValue);
            }
            if (clear)
            {
                // Open calls are dropped together with the rows their positions point at.
                StopAllWaite();
                History.Clear();
                Read = false;
                ClearTable();
                Counter = -1;
            }
            NewValue = false;
        });
    }

    /// <summary>
    /// Stops the recording whose session id matches; EventManager.OnInviteClosedEvent and
    /// CallFailure both lead here. The loop breaks right after Remove, because continuing to
    /// enumerate a Dictionary after changing it throws.
    /// </summary>
    public void StopPTTBySession(long sessionId)
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            foreach (var session in Sessions)
            {
                if (session.Value.SessionID != sessionId)
                {
                    continue;
                }
                StopRecord(sessionId);
                Sessions.Remove(session.Key);
                break;
            }
        });
    }
    /// <summary>
    /// Stops and forgets the recording running for the contact the message key resolves to; a null
    /// key, or a contact with no recording, does nothing.
    /// </summary>
    public void StopPTT(MessageKeyType item)
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            if (item == null)
            {
                return;
            }
            string id = CustomizeData.GetMessageId(item);
            if (Sessions.ContainsKey(id))
            {
                StopRecord(Sessions[id].SessionID);
                Sessions.Remove(id);
            }
        });
    }
    /// <summary>
    /// Records a new speaker into the open call for item. If the same speaker is already being
    /// recorded nothing changes; a different speaker first ends the running recording. The speaker
    /// joins the open row's Speakers once. A recording then starts, and only when StartRecord
    /// returns a path is a RecordType added to the row and the session registered in Sessions. With
    /// no open call for item, only the old recording is stopped.
    /// </summary>
    public void AddVoiceSpeaker(MessageKeyType item, MessageKeyType speaker, CallMode callMode)
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            string id = CustomizeData.GetMessageId(item);
            string speakerId = CustomizeData.GetMessageId(speaker);
            if (Sessions.ContainsKey(id))
            {
                if (Sessions[id].Speaker == speakerId)
                {
                    return;
                }
                StopPTT(item);
            }
            long sessionId = 0;

            // Without an open call there is no row to attach the speaker to.
            if (_waite.ContainsKey(id))
            {
                if (!History[_waite[id].Position].Speakers.ContainsKey(speakerId))
                {
                    History[_waite[id].Position].Speakers.Add(speakerId, speaker);
                }
                sessionId = _waite[id].SessionId;
                // recv is false only for the local user (TypeSwich.Me).
                string path = StartRecord(sessionId, speaker.TypeUser != TypeSwich.Me, callMode);
                if (!string.IsNullOrEmpty(path))
                {
                    History[_waite[id].Position].Records.Add(new RecordType
                    {
                        PathRecord = path,
                        User = speaker,
                        CreateTime = AppData.DataTimeNow,
                    });
                    // StopPTT above has already removed any earlier session for this id, so the
                    // new session takes its place.
                    if (!Sessions.ContainsKey(id))
                    {
                        Sessions.Add(id, new SessioRecordType
                        {
                            SessionID = sessionId,
                            Speaker = speakerId
                        });
                    }
                }
            }
        });
    }

    /// <summary>
    /// Passes today's date text from AppData.GetDate to the overload that decides on date
    /// separators.
    /// </summary>
    public void AddDataHistory(RecentCallsType data, bool withEvent = true)
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            string dataTimeNowStr = AppData.GetDate(AppData.DataTimeNow);
            AddDataHistory(data, dataTimeNowStr, withEvent);
        });
    }

    /// <summary>
    /// Appends a row to History. It first finds the newest row not flagged Removed; if that row is
    /// a call row, AddDateTime may put a separator for its day before the new row. The new row
    /// itself is appended last, Counter goes up by one whether or not the row is New, and AddItem
    /// tells the view about it.
    /// </summary>
    public void AddDataHistory(RecentCallsType data, string dataTimeNowStr, bool withEvent = true)
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            int position = 0;
            DateTime? prevData = null;
            if (History.Count > 0)
            {
                for (int i = History.Count - 1; i >= 0; i--)
                {
                    if (History[i].Removed)
                    {
                        continue;
                    }
                    // A separator as the newest row means its day is already closed off, so no
                    // further separator is needed.
                    if (History[i].DateItem)
                    {
                        prevData = null;
                    }
                    else
                    {
                        prevData = History[i].Date;
                    }
                    break;
                }
            }
            if (prevData != null)
            {
                AddDateTime(prevData, dataTimeNowStr, data.Date, withEvent);
            }
            History.Add(data);
            Counter += 1;
            AddItem(History.Count - 1, ref position, withEvent);
        });
    }
    public void AddVoice(MessageKeyType item, CallsEventType callsType, long sessionId)
    {
        AddVoice(item, callsType, sessionId, RecentCallsEnum.ptt);
    }

    /// <summary>
    /// Recording hook that returns the file path of a started recording, or empty when none was
    /// started, which this base version always does; AddVoiceSpeaker then attaches no record.
    /// </summary>
    protected virtual string StartRecord(long sessionId, bool recv, CallMode callMode)
    {
        return string.Empty;
    }

    protected virtual void StopRecord(long sessionId)
    {
    }
    public virtual void ClearRecords()
    {
    }

    /// <summary>
    /// Entry point for voice call events. incoming and outgoing open a call: a pending close timer
    /// is cancelled, a repeat for the same session is ignored, an open call of another session is
    /// closed first, and a new row is appended and tracked in _waite; duplex and video calls start
    /// recording the contact or, for outgoing, the local user. rejected, missing, noanswered,
    /// calling and error close any open call and append their own row. cancellTimer only arms a
    /// 10-second delayed close; cancell closes at once if the session matches.
    /// </summary>
    public void AddVoice(MessageKeyType item, CallsEventType callsType, long sessionId, RecentCallsEnum callsEnum)
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            // Set before the switch, so even ignored repeats and cancel events arm the save timer.
            NewValue = true;
            RecentCallsType RecentCallInfo = new RecentCallsType
            {
                Date = AppData.DataTimeNow,
                EventType = callsType,
                Item = item,
                CallsEnum = callsEnum,
                New = true,
            };
            string id = CustomizeData.GetMessageId(item);
            string key = CustomizeData.GetKeyHistory(item, RecentCallInfo.CallsEnum);
            RecentCallInfo.Key = key;
            RecentCallInfo.Id = id;

            switch (callsType)
            {
                case CallsEventType.incoming:
                    StopTimer(id);
                    if (_waite.ContainsKey(id))
                    {
                        if (_waite[id].SessionId == sessionId)
                        {
                            return;
                        }
                        else
                        {
                            CloseOld(id);
                        }
                    }
                    AddDataHistory(RecentCallInfo);
                    // Read right after AddDataHistory, which may add a separator first but always
                    // appends the call row last, so the last index is this row.
                    _waite.Add(id, new RecentVoiceType { SessionId = sessionId, Position = History.Count - 1 });
                    if (callsEnum == RecentCallsEnum.duplex || callsEnum == RecentCallsEnum.video)
                    {
                        AddVoiceSpeaker(item, item, callsEnum == RecentCallsEnum.duplex 
                            ? CallMode.duplex : CallMode.videoCall);
                    }
                    break;
                case CallsEventType.outgoing:
                    StopTimer(id);
                    if (_waite.ContainsKey(id))
                    {
                        if (_waite[id].SessionId == sessionId)
                        {
                            return;
                        }
                        else
                        {
                            CloseOld(id);
                        }
                    }
                    AddDataHistory(RecentCallInfo);
                    _waite.Add(id, new RecentVoiceType { SessionId = sessionId, Position = History.Count - 1 });
                    if (callsEnum == RecentCallsEnum.duplex || callsEnum == RecentCallsEnum.video)
                    {
                        // A bare key with TypeUser Me stands for the local user as the first
                        // speaker, so the recording starts with recv false.
                        AddVoiceSpeaker(item, new MessageKeyType { TypeUser = TypeSwich.Me }, callsEnum == RecentCallsEnum.duplex
                            ? CallMode.duplex : CallMode.videoCall);
                    }
                    break;
                case CallsEventType.rejected:
                    CloseOld(id);
                    AddDataHistory(RecentCallInfo);
                    break;
                case CallsEventType.missing:
                    CloseOld(id);
                    AddDataHistory(RecentCallInfo);
                    break;
                case CallsEventType.noanswered:
                    CloseOld(id);
                    AddDataHistory(RecentCallInfo);
                    break;
                case CallsEventType.calling:
                    CloseOld(id);
                    AddDataHistory(RecentCallInfo);
                    break;
                case CallsEventType.cancellTimer:
                    StartTimer(id);
                    break;
                // A cancel for another session is ignored, so a newer call to the same contact
                // stays open; without an open call nothing happens.
                case CallsEventType.cancell:
                    if (_waite.ContainsKey(id))
                    {
                        if (_waite[id].SessionId != sessionId)
                        {
                            return;
                        }
                        CloseOld(id);
                    }
                    break;
                case CallsEventType.error:
                    CloseOld(id);
                    AddDataHistory(RecentCallInfo);
                    break;
            }
        });
    }

    /// <summary>
    /// Disarms and disposes the close timer of an open call and clears the field, leaving the call
    /// itself open; unknown ids are ignored.
    /// </summary>
    private void StopTimer(string id)
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            if (!_waite.ContainsKey(id))
            {
                return;
            }

            System.Threading.Timer timer = _waite[id].TimerClose;
            TryCatchMethod.ActionTryCatch(() =>
            {
                timer?.Change(Timeout.Infinite, Timeout.Infinite);
                timer?.Dispose();
            });
            _waite[id].TimerClose = null;
        });
    }

    /// <summary>
    /// Arms a one-shot timer that closes the open call after 10000 ms. An already armed timer is
    /// kept, so repeated cancellTimer events do not extend the delay; a later incoming or outgoing
    /// event for the same id cancels it through StopTimer.
    /// </summary>
    private void StartTimer(string id)
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            if (!_waite.ContainsKey(id))
            {
                return;
            }
            System.Threading.Timer timer = _waite[id].TimerClose;
            
            if (timer == null)
            {
                timer = new System.Threading.Timer((obj) =>
                {
                    // Runs on a thread pool thread.
                    CloseOld(id);
                }, null, 10000, Timeout.Infinite);
                _waite[id].TimerClose = timer;
            }
        });
    }

    /// <summary>
    /// Ends an open call: stops its recording and close timer, sets the row's Duration from the
    /// row's Date until now, refreshes the contact's table row through AddData and forgets the
    /// call. An incoming private call that is not duplex, in which the local user never became a
    /// speaker, is relabelled noanswered: an incoming ptt call in which only the caller spoke ends
    /// as noanswered, while the same call after the local user spoke stays incoming.
    /// </summary>
    private void CloseOld(string id)
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            if (!_waite.ContainsKey(id))
            {
                return;
            }
            var ret = History[_waite[id].Position];
            long sessionId = _waite[id].SessionId;
            StopRecord(sessionId);
            TimeSpan duration = AppData.DataTimeNow - ret.Date;
            StopTimer(id);
            ret.Duration = duration;

            if (ret.EventType == CallsEventType.incoming
                && ret.Item.TypeUser != TypeSwich.Group
                && ret.CallsEnum != RecentCallsEnum.duplex)
            {
                bool isMe = false;
                foreach (var speaker in ret.Speakers)
                {
                    if (speaker.Value.TypeUser == TypeSwich.Me)
                    {
                        isMe = true;
                        break;
                    }
                }
                if (!isMe)
                {
                    ret.EventType = CallsEventType.noanswered;
                }
            }
            History[_waite[id].Position] = ret;
            AddData(ret.Item);
            _waite.Remove(id);
        });
    }

    /// <summary>
    /// Appends a row stamped now for an event that needs no open-call tracking; unlike AddVoice it
    /// opens and closes no call, and it marks the history changed.
    /// </summary>
    public void AddItem(MessageKeyType item, CallsEventType callsType, RecentCallsEnum callsEnum)
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            string id = CustomizeData.GetMessageId(item);
            string key = CustomizeData.GetKeyHistory(item, callsEnum);
            RecentCallsType RecentCallInfo = new RecentCallsType
            {
                Date = AppData.DataTimeNow,
                EventType = callsType,
                Item = item,
                CallsEnum = callsEnum,
                Id = id,
                Key = key,
            };
            AddDataHistory(RecentCallInfo);
            NewValue = true;
        });
    }

    /// <summary>
    /// Only flags the row Removed and stops tracking an open call at that position; the row stays
    /// in History until ClearRemoved runs, so other stored positions remain valid.
    /// </summary>
    public void RemoveItem(int historyPos)
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            History[historyPos].Removed = true;
            StopWaite(historyPos);
            NewValue = true;
        });
    }

    /// <summary>
    /// Bulk-loads rows into History. The table is cleared first, and each row goes through
    /// AddDataHistory with events off, so separators appear between days. A last AddDateTime call
    /// closes off the newest row's day unless it is today. An empty list changes nothing.
    /// </summary>
    public void AddRangeItemRoot(List<RecentCallsType> items)
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            if (items.Count == 0)
            {
                return;
            }
            ClearTable();
            string dataTimeNowStr = AppData.GetDate(AppData.DataTimeNow);
            foreach (var item in items)
            {
                AddDataHistory(item, dataTimeNowStr, false);
            }
            // With prevData null, the separator for the newest row's day depends only on that day
            // not being today.
            AddDateTime(null, dataTimeNowStr, items.Last().Date, false);
            Counter = -1;
            // Reading Counter right after setting it to -1 makes the getter recount New rows at
            // once; the local is not used further.
            int counter = Counter;
        });
    }

    /// <summary>
    /// Table hook for one History row; this base version only filters and notifies. In the details
    /// view a row of another contact gives -1 and no event; otherwise AddRecentCalls fires when
    /// withEvent is set and the History index comes back. position is always reset to 0, and if
    /// reading the row throws, the catch lets it count as shown.
    /// </summary>
    public virtual int AddItem(int hitoryPosition, ref int position, bool withEvent = true)
    {

        position = 0;
        try
        {
            var info = History[hitoryPosition];
            string key = CustomizeData.GetKeyHistory(info.Item, info.CallsEnum);
            if (CurrentType == TypeWindow.RecentDetails && key != _keyHistoryDetail)
            {
                return -1;
            }
        }
        catch
        {
        }
        if (withEvent)
        {
            EventManager.AddRecentCalls?.Invoke();
        }
        return hitoryPosition;
    }

    /// <summary>
    /// On leaving the screen, handlers are detached, New flags are cleared, pending changes are
    /// saved, and Removed rows are dropped last.
    /// </summary>
    public virtual void ViewWillDisappear()
    {
        UnSubscribeEvent();
        ClearCounters();
        Save(false);
        ClearRemoved();
    }

    public virtual void OnDestroyView()
    {
    }

    /// <summary>
    /// Builds the root list with AddAllData, then reattaches handlers; SubscribeEvent detaches the
    /// previous ones itself before attaching.
    /// </summary>
    public virtual void ViewWillAppear()
    {
        OpenPttWindowEvent = () =>
        {
            UnSubscribeEvent();
        };
        AddAllData();
        UnSubscribeEvent();
        SubscribeEvent();
    }

    /// <summary>
    /// Number of rows flagged New, cached in _counter. When the cache is -1, reading it walks all
    /// of History and counts New rows; separators are created with New false. Setting stores the
    /// value as given, so the rest of the class keeps it in step by hand: AddDataHistory adds one,
    /// AddDetailData subtracts one per row read, GetAllData adds one per New row.
    /// </summary>
    public int Counter
    {
        get
        {
            if (_counter == -1)
            {
                _counter = 0;
                TryCatchMethod.ActionTryCatch(() =>
                {
                    if (History.Count > 0)
                    {
                        for (int k = History.Count - 1; k >= 0; k--)
                        {
                            if (History[k].New)
                            {
                                _counter++;
                            }
                        }
                    }
                });
            }
            return _counter;
        }
        set
        {
            _counter = value;
        }
    }

    /// <summary>
    /// Table hook that empties the shown table; empty here.
    /// </summary>
    protected virtual void ClearTable()
    {
    }

    /// <summary>
    /// Marks every row as seen: Counter goes to 0 and each New row loses its flag, which also arms
    /// the save timer so the change is stored. AddRecentCalls fires afterwards even when nothing
    /// changed.
    /// </summary>
    protected void ClearCounters()
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            Counter = 0;
            for (int i = History.Count - 1; i >= 0; i--)
            {
                if (History[i].New)
                {
                    History[i].New = false;
                    NewValue = true;
                }
            }
        });
        EventManager.AddRecentCalls?.Invoke();
    }

    /// <summary>
    /// Handler for a batch of radio ids: each becomes a Radio key and refreshes its table row
    /// through AddData.
    /// </summary>
    protected void AddRadioList(List<string> list)
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            foreach (var item in list)
            {
                MessageKeyType mkt = new MessageKeyType();
                mkt.TypeUser = TypeSwich.Radio;
                mkt.UniqueKey = item;
                AddData(mkt);
            }
        });
    }

    /// <summary>
    /// Handler for EventManager.ReconnectEvent; redraws the whole table.
    /// </summary>
    protected void Reconnect()
    {
        UpdateTable();
    }

    /// <summary>
    /// Handler for EventManager.InviteFailure; ends the recording of the failed session, and reason
    /// and code are not used.
    /// </summary>
    protected void CallFailure(long sessionId, string reason, int code)
    {
        StopPTTBySession(sessionId);
    }

    /// <summary>
    /// Attaches this controller's handlers to EventManager through the static setters below. The
    /// backing fields are static, so the controller that subscribes last owns each event, and
    /// whatever handler the class stored before is detached first.
    /// </summary>
    protected void SubscribeEvent()
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            UnSubscribeEvent();
            // Both a closed invite and a failed one end in StopPTTBySession.
            OnInviteClosedAction = StopPTTBySession;
            InviteFailure = CallFailure;
            ReconnectAction = Reconnect;
            AddRadioAction = AddData;
            AddGroupAction = AddData;
            AddDispatcherAction = AddData;
            AddRadioActionList = AddRadioList;
            ButtonBackClickAction = BackClick;
        });
    }

    /// <summary>
    /// Detaches most handlers. InviteFailure, OnInviteClosedAction and ButtonBackClickAction are
    /// not touched here and stay attached until replaced.
    /// </summary>
    protected void UnSubscribeEvent()
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            ReconnectAction = null;
            AddRadioActionList = null;
            AddRadioAction = null;
            AddGroupAction = null;
            AddDispatcherAction = null;
            NewMessageAction = null;
            OpenPttWindowEvent = null;
        });
    }

    /// <summary>
    /// Write-only property: each set first detaches the handler stored before, then attaches the
    /// new one unless it is null, so assigning through it never leaves two handlers of this class
    /// on one event. Every setter below follows the same pattern.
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


    /// <summary>
    /// Unlike the other setters, this one and its field are per instance, so each controller
    /// manages its own night-mode handler.
    /// </summary>
    protected System.Action UpdateNightModeAction
    {
        set
        {
            if (_updateNightMode != null)
            {
                EventManager.UpdateNightMode -= _updateNightMode;
            }
            if (value != null)
            {
                EventManager.UpdateNightMode += value;
            }
            _updateNightMode = value;
        }
    }
    /// <summary>
    /// Static backing fields remember the handler last attached, so the setters can detach it; all
    /// controller instances share them.
    /// </summary>
    protected static System.Action<long> _onInviteClosedEvent;

    protected static Action<long, string, int> _inviteFailure;
    protected System.Action _updateNightMode;


    protected static System.Action<MessageKeyType> AddRadioAction
    {
        set
        {
            if (_addRadioAction != null)
            {
                EventManager.AddRadioAction -= _addRadioAction;
            }
            if (value != null)
            {
                EventManager.AddRadioAction += value;
            }
            _addRadioAction = value;
        }
    }

    protected static Action OpenPttWindowEvent
    {
        set
        {
            if (_openPttWindowEvent != null)
            {
                EventManager.OpenPttWindowEvent -= _openPttWindowEvent;
            }
            if (value != null)
            {
                EventManager.OpenPttWindowEvent += value;
            }
            _openPttWindowEvent = value;
        }
    }

    protected static Action<MessageKeyType> AddDispatcherAction
    {
        set
        {
            if (_addDispatcherAction != null)
            {
                EventManager.AddDispatcherAction -= _addDispatcherAction;
            }
            if (value != null)
            {
                EventManager.AddDispatcherAction += value;
            }
            _addDispatcherAction = value;
        }
    }


    protected static System.Action ButtonBackClickAction
    {
        set
        {
            if (_buttonBackClickAction != null)
            {
                EventManager.ButtonBackClick -= _buttonBackClickAction;
            }
            if (value != null)
            {
                EventManager.ButtonBackClick += value;
            }
            _buttonBackClickAction = value;
        }
    }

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
    protected static Action<string, string> NewMessageAction
    {
        set
        {
            if (_newMessageAction != null)
            {
                EventManager.NewMessage -= _newMessageAction;
            }
            if (value != null)
            {
                EventManager.NewMessage += value;
            }
            _newMessageAction = value;
        }
    }


    protected static Action<List<string>> AddRadioActionList
    {
        set
        {
            if (_addRadioActionList != null)
            {
                EventManager.AddRadioActionList -= _addRadioActionList;
            }
            if (value != null)
            {
                EventManager.AddRadioActionList += value;
            }
            _addRadioActionList = value;
        }
    }

    protected static System.Action ReconnectAction
    {
        set
        {
            if (_reconnectAction != null)
            {
                EventManager.ReconnectEvent -= _reconnectAction;
            }
            if (value != null)
            {
                EventManager.ReconnectEvent += value;
            }
            _reconnectAction = value;
        }
    }

    /// <summary>
    /// Backing fields for the setters above, shared by all instances.
    /// </summary>
    protected static System.Action<MessageKeyType> _addRadioAction;
    protected static System.Action _openPttWindowEvent;
    protected static System.Action<MessageKeyType> _addDispatcherAction;
    protected static System.Action _buttonBackClickAction;
    protected static System.Action<MessageKeyType> _addGroupAction;
    protected static Action<string, string> _newMessageAction;
    protected static Action<List<string>> _addRadioActionList;
    protected static System.Action _reconnectAction;

    /// <summary>
    /// Back button handler: the details view goes back to the root list, the records view goes back
    /// to the details of _keyHistoryDetail, and the root view does nothing.
    /// </summary>
    private void BackClick()
    {
        switch (CurrentType)
        {
            case TypeWindow.RecentRoot:
                break;
            case TypeWindow.RecentDetails:
                AddAllData();
                break;
            case TypeWindow.RecentRecords:
                RecordsBack();
                break;
        }
    }

    /// <summary>
    /// Returns the History indexes the root list shows, newest first, skipping rows flagged
    /// Removed. A separator is kept only when the History row at the index just before it is not a
    /// separator; otherwise it is flagged Removed on the spot, so a separator directly after
    /// another one disappears. With counter true, Counter goes up for each New row seen.
    /// </summary>
    public List<int> GetAllData(bool counter)
    {
        List<int> position = new List<int>();
        if (History.Count == 0)
        {
            return position;
        }
        TryCatchMethod.ActionTryCatch(() =>
        {
            for (int i = History.Count - 1; i >= 0; i--)
            {
                TryCatchMethod.ActionTryCatch(() =>
                {
                    var info = History[i];
                    if (info.Removed)
                    {
                        return;
                    }
                    if (counter && info.New)
                    {
                        Counter++;
                    }
                    if (info.DateItem)
                    {
                        // A separator at index 0 has nothing before it, so it is dropped too.
                        if (i - 1 >= 0 && !History[i - 1].DateItem)
                            position.Add(i);
                        else
                        {
                            History[i].Removed = true;
                            StopWaite(i);
                        }
                    }
                    else
                        position.Add(i);
                });
            }
        });

        return position;
    }

    /// <summary>
    /// Switches to the root view. Counter restarts at 0 and GetAllData rebuilds it; Removed rows
    /// are dropped first, so the returned indexes refer to the compacted list; GetDublicate then
    /// merges neighbouring matching rows.
    /// </summary>
    public virtual List<int> AddAllData()
    {
        CurrentType = TypeWindow.RecentRoot;
        Counter = 0;
        SelectedItem = -1;
        // Compacting before collecting keeps the returned indexes valid for the table.
        ClearRemoved();
        if (History.Count == 0)
        {
            return new List<int>();
        }
        return GetDublicate(GetAllData(true));
    }

    /// <summary>
    /// Folds event types into two buckets for merging: rejected, missing, noanswered and calling
    /// count as rejected; outgoing, incoming, cancell and cancellTimer count as outgoing; error and
    /// none stay as they are. So an incoming and an outgoing call to the same contact on the same
    /// day can merge into one row.
    /// </summary>
    private CallsEventType GetType(CallsEventType type)
    {
        switch (type)
        {
            case CallsEventType.rejected:
                type = CallsEventType.rejected;
                break;
            case CallsEventType.missing:
                type = CallsEventType.rejected;
                break;
            case CallsEventType.outgoing:
                type = CallsEventType.outgoing;
                break;
            case CallsEventType.incoming:
                type = CallsEventType.outgoing;
                break;
            case CallsEventType.cancell:
                type = CallsEventType.outgoing;
                break;
            case CallsEventType.cancellTimer:
                type = CallsEventType.outgoing;
                break;
            case CallsEventType.noanswered:
                type = CallsEventType.rejected;
                break;
            case CallsEventType.calling:
                type = CallsEventType.rejected;
                break;
        }
        return type;
    }
    /// <summary>
    /// Collapses runs of neighbouring entries in the newest-first index list into the newest row of
    /// each run; neighbours match on a non-empty Key, the same day text and the same folded event
    /// type, and that row's Counter becomes the run length. All rows start at Counter 1. The walk
    /// goes from the oldest entry towards the newest, comparing each with the next newer one and
    /// removing the older when they match. A list of 9, 8 and 7, all matching, gives
    /// History[8].Counter 2, then History[9].Counter 3, and returns just 9.
    /// </summary>
    private List<int> GetDublicate(List<int> list)
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            int count = 1;
            int i = list.Count - 1;
            for (int counter = i; counter >= 0; counter--)
            {
                int pos = list[counter];
                History[pos].Counter = 1;
            }
            // Removing list[i] inside the loop is safe, because only lower indexes are visited
            // next.
            for (; i > 0; i--)
            {
                TryCatchMethod.ActionTryCatch(() =>
                {
                    var index = list[i];


                    int index2 = i - 1;
                    if (index2 >= 0)
                    {
                        var index3 = list[index2];
                        // Separator rows carry no Key, so they compare as empty and break any run.
                        string key1 = History[index].Key != null ? History[index].Key : string.Empty;
                        string key2 = History[index3].Key != null ? History[index3].Key : string.Empty;
                        string date1 = AppData.GetDate(History[index].Date);
                        string date2 = AppData.GetDate(History[index3].Date);
                        CallsEventType type1 = GetType(History[index].EventType);
                        CallsEventType type2 = GetType(History[index3].EventType);
                        if (!string.IsNullOrEmpty(key1) && key1.Equals(key2)
                            && date1 == date2 && type1 == type2)
                        {
                            // count carries the run length on to the next newer pair; a mismatch
                            // resets it to 1.
                            History[index3].Counter = ++count;
                            list.RemoveAt(i);
                        }
                        else
                        {
                            count = 1;
                        }
                    }
                });
            }
        });
        return list;
    }
    /// <summary>
    /// Appends a separator carrying the day of the previous row, or of itemDate when there is none,
    /// when the new item's day differs from it and that day is not today. Lists are shown newest
    /// first, so a separator placed after a day's last row appears above that day's rows. If rows
    /// from day 1 exist, a day-2 item arrives and today is day 3, a day-1 separator goes in before
    /// the day-2 row; today's rows never get a separator of their own.
    /// </summary>
    private void AddDateTime(DateTime? prevData, string dataTimeNowStr, DateTime itemDate, bool withEvent = true)
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            string itemDateStr = AppData.GetDate(itemDate);
            string prevDateStr = string.Empty;
            if (prevData != null)
            {
                prevDateStr = AppData.GetDate(prevData.Value);
            }
            DateTime history = prevData != null ? prevData.Value : itemDate;
            if (!itemDateStr.Equals(prevDateStr)
                && !dataTimeNowStr.Equals(AppData.GetDate(history)))
            {
                var dateItem = new RecentCallsType
                {
                    DateItem = true,
                    Date = history,
                    New = false,
                };
                int position = 0;
                History.Add(dateItem);
                AddItem(History.Count - 1, ref position, withEvent);
            }
        });
    }

    /// <summary>
    /// Stops tracking the open call whose row sits at historyPosition and disarms its close timer;
    /// its recording is not stopped here. The loop breaks right after Remove, so the changed
    /// dictionary is not enumerated further.
    /// </summary>
    private void StopWaite(int historyPosition)
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            if (_waite == null || _waite.Count == 0)
            {
                return;
            }

            foreach (var item in _waite)
            {
                if (item.Value.Position != historyPosition)
                {
                    continue;
                }
                StopTimer(item.Key);
                _waite.Remove(item.Key);
                break;
            }
        });
    }

    /// <summary>
    /// Works in the root view only. It flags every row Removed, deletes each row's recording files
    /// through RemoveFile and drops open calls; AddAllData then compacts History, which leaves it
    /// empty.
    /// </summary>
    public void ClearAllRecent()
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            if (CurrentType != TypeWindow.RecentRoot)
            {
                return;
            }
            NewValue = true;
            for (int i = 0; i < History.Count; i++)
            {
                TryCatchMethod.ActionTryCatch(() =>
                {
                    History[i].Removed = true;
                    RemoveFile(History[i].Records);
                    // Row indexes still match the _waite positions here, because nothing is
                    // compacted until AddAllData.
                    StopWaite(i);
                });
            }
            AddAllData();
        });
    }

    /// <summary>
    /// Works in the details view only. It flags every row of the open contact Removed, deletes
    /// their recordings and drops their open calls; BackClick then returns to the root list, and
    /// AddAllData compacts History.
    /// </summary>
    public void RemoveAll()
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            if (CurrentType != TypeWindow.RecentDetails)
            {
                return;
            }
            NewValue = true;
            for (int i = 0; i < History.Count; i++)
            {
                TryCatchMethod.ActionTryCatch(() =>
                {

                    if (History[i].Key == _keyHistoryDetail)
                    {
                        History[i].Removed = true;
                        RemoveFile(History[i].Records);
                        StopWaite(i);
                    }
                });
            }
            BackClick();
        });
    }

    /// <summary>
    /// Hook that deletes recording files; empty here.
    /// </summary>
    public virtual void RemoveFile(List<RecordType> paths)
    {

    }
    /// <summary>
    /// Lists the recording indexes of one History row, newest first. The view switches to records,
    /// with PositionRecords set to that row, only when there is at least one recording; otherwise
    /// the view stays as it was and the list is empty.
    /// </summary>
    public virtual List<int> AddRecordsData(int position)
    {
        List<int> list = new List<int>();
        TryCatchMethod.ActionTryCatch(() =>
        {
            for (int i = History[position].Records.Count - 1; i >= 0; i--)
            {
                list.Add(i);
            }
            if (list.Count > 0)
            {
                CurrentType = TypeWindow.RecentRecords;
                PositionRecords = position;
                SelectedItem = -1;
            }
        });

        return list;
    }

    public void RecordsBack()
    {
        AddDetailData(_keyHistoryDetail);
    }

    /// <summary>
    /// Compacts History and switches to the details view for key. It collects, newest first, the
    /// call rows whose Key equals key and each separator directly after such a row, clearing their
    /// New flags and lowering Counter once per row. The first call row found becomes Info, and
    /// _keyHistoryDetail is rebuilt from it; with no call rows the result is empty and Info and
    /// _keyHistoryDetail keep their old values.
    /// </summary>
    public virtual List<int> AddDetailData(string key)
    {
        CurrentType = TypeWindow.RecentDetails;
        SelectedItem = -1;
        List<int> position = new List<int>();
        ClearRemoved();
        TryCatchMethod.ActionTryCatch(() =>
        {

            for (int i = History.Count - 1; i >= 0; i--)
            {
                TryCatchMethod.ActionTryCatch(() =>
                {
                    var info = History[i];
                    if (info.Removed)
                    {
                        return;
                    }
                    if (info.DateItem)
                    {
                        if (i - 1 < 0)
                        {
                            return;
                        }
                        // A separator belongs to this view only when the row right before it, the
                        // last of its day, is a call row of this contact.
                        if (!History[i - 1].DateItem && History[i - 1].Key.Equals(key))
                        {
                            position.Add(i);
                        }
                    }
                    else if (info.Key.Equals(key))
                    {
                        position.Add(i);
                        // Opening the details counts as reading the row, so its New flag and the
                        // unread count drop together.
                        if (info.New)
                        {
                            info.New = false;
                            Counter--;
                        }
                    }
                });
            }
            if (position.Count == 0)
            {
                return;
            }
            // The first non-separator in the newest-first list is the contact's latest call.
            int myKey = 0;
            for (; myKey < position.Count; myKey++)
            {
                var item = History[position[myKey]];

                if (!item.DateItem)
                {
                    Info = item;
                    break;
                }
            }
            if (myKey >= position.Count)
            {
                position = new List<int>();
                return;
            }
            var id = CustomizeData.GetMessageId(Info.Item);
            // Built as call kind, "%", message id; AddData checks whether an id occurs in this
            // text.
            _keyHistoryDetail = Info.CallsEnum.ToString() + "%" + id;
        });
        return position;
    }

    /// <summary>
    /// Latest call row of the contact in the details view, set by AddDetailData and read by
    /// GetDetailName.
    /// </summary>
    public RecentCallsType Info;

    /// <summary>
    /// Title of the details view. The stored name from Info.Item is replaced by the current name
    /// from the radio, group or dispatcher list for its UniqueKey, and TrbonetSystem keys are
    /// looked up in the dispatcher list as well. A failed lookup logs the stack trace and keeps the
    /// stored name. Outgoing and error rows of an alarm-type kind show the alarm label instead.
    /// </summary>
    public string GetDetailName
    {
        get
        {
            string name = string.Empty;
            TryCatchMethod.ActionTryCatch(() =>
            {
                name = Info.Item.UserName;
                try
                {
                    switch (Info.Item.TypeUser)
                    {
                        case TypeSwich.Radio:
                            name = AppData.RadioList[Info.Item.UniqueKey].UserName;
                            break;
                        case TypeSwich.Group:
                            name = AppData.GroupList[Info.Item.UniqueKey].UserName;
                            break;
                        case TypeSwich.Dispatcher:
                            name = AppData.DispatcherList[Info.Item.UniqueKey].UserName;
                            break;
                        case TypeSwich.TrbonetSystem:
                            name = AppData.DispatcherList[Info.Item.UniqueKey].UserName;
                            break;
                    }
                }
                catch (Exception e)
                {
                    string str = e.StackTrace; EventManager.AddLog?.Invoke(str, LogsState.Error);
                }
                if (Info.EventType == CallsEventType.outgoing || Info.EventType == CallsEventType.error)
                {
                    switch (Info.CallsEnum)
                    {
                        case RecentCallsEnum.alarm:
                            name = Localize.CurrentLanguage.Notify_Alarm;
                            break;
                        case RecentCallsEnum.shake:
                            name = Localize.CurrentLanguage.Menu_Shake;
                            break;
                        case RecentCallsEnum.lw:
                            name = Localize.CurrentLanguage.LoneWorker;
                            break;
                        case RecentCallsEnum.mandown:
                            name = Localize.CurrentLanguage.Menu_ManDown;
                            break;
                        case RecentCallsEnum.nomovements:
                            name = Localize.CurrentLanguage.Menu_NoMovements;
                            break;
                    }
                }
            });
            return name;
        }
    }

    /// <summary>
    /// Refresh handler: in the details view the whole table is redrawn only when the contact's id
    /// occurs in _keyHistoryDetail; in other views UpdateTable gets the id so it can redraw that
    /// contact.
    /// </summary>
    protected void AddData(MessageKeyType mkt)
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            string id = CustomizeData.GetMessageId(mkt);
            if (CurrentType == TypeWindow.RecentDetails)
            {
                if (_keyHistoryDetail.Contains(id))
                {
                    UpdateTable();
                }
            }
            else
            {
                UpdateTable(id);
            }
        });
    }

    /// <summary>
    /// Table hook, empty here; Reconnect and the details branch of AddData call it with no id.
    /// </summary>
    public virtual void UpdateTable(string id = "")
    {
    }
}
