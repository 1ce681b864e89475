/*
 * Holds the app's shared data records (push-to-talk state, list items, file attachments, server
 * registration and services, call and group state, radios, saved connections, location, beacons)
 * plus a small gzip helper. Most classes are plain fields; the logic sits in MesagesUserType. It
 * stores one chat's messages twice: a dictionary keyed by message key, and SortedMessages, a list
 * of (date sort key, message key) pairs whose positions give the display order. Temporary GUID
 * keys are later renamed to numeric server ids, and TempMessageID keeps the old keys resolvable.
 * Empty placeholder messages are tied to the message they follow through ReplyUUID and
 * EmptyMessages.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using MelriLix;
using System.Globalization;
using System.ComponentModel;

#endregion

public class PTTBoxData
{
    public ButtonTypeState _currentStateButton = ButtonTypeState.PTT;
    /// <summary>
    /// The setter calls the static PTTControllerBase.NewStateButtonAction callback on every
    /// assignment, even when the value does not change. Writing the public _currentStateButton
    /// field directly skips that notification.
    /// </summary>
    public ButtonTypeState CurrentStateButton
    {
        get { return _currentStateButton; }
        set
        {
            _currentStateButton = value;
            PTTControllerBase.NewStateButtonAction?.Invoke(_currentStateButton);
        }
    }
    public PTTStateButton PTTState = PTTStateButton.Idle;
    public CallsEventType DuplexCall = CallsEventType.none;
    public long PTTSessionId = -1;
    public bool CloseAutomaticPTT = false;
    public WaiteMessage LastMessage = new WaiteMessage();
    public bool PttOpened = false;
    public CallMode CurrentMode = CallMode.ptt;
    public PTTType PTTMode = PTTType.PTT;
    public bool AutoCall = false;
    public bool LockedPTT = false;
    public string PhoneNumber = "";
}

public class TypeItem
{
    public ElementTableType CurrentType;
    public string SortedIndex;
    public long IndexUpdate;
    public string IcoName, TextInfo, DetailTextInfo, UserName, UniqueKey, ID, TargetSystem, ServerName;
    public TypeSwich CurrentTypeCell = TypeSwich.Radio;
}

public class OpenFileResultType
{
    public bool Fast;
    public bool FileNotExistServer;
    public bool AutoDownload;
    public long Size;
    public bool ExistBigFile;
    private string _attachUUID;
    public long RequetId;
    /// <summary>
    /// Derived from Ext through AppData.GetTypeFile. An empty extension, or any exception from that
    /// call, yields OpenFileType.All.
    /// </summary>
    public OpenFileType CurrentFileType
    {
        get
        {
            try
            {
                if (!string.IsNullOrEmpty(Ext))
                    return AppData.GetTypeFile(Ext);
            }
            catch { }
            return OpenFileType.All;
        }
    }

    public string PathPreviewFile { get; set; }
    private string _pathFile = string.Empty;
    /// <summary>
    /// Falls back to _fileName when no path was set. FileName falls back the other way, so with
    /// both empty each getter returns an empty string without looping. With only PathFile set to
    /// "/a/b.jpg", FileName yields "b.jpg".
    /// </summary>
    public string PathFile
    {
        get
        {
            if (string.IsNullOrEmpty(_pathFile))
                return _fileName;
            return _pathFile;
        }
        set { _pathFile = value; }
    }

    public string UUIDNameWithoutExt
    {
        get
        {
            if (string.IsNullOrEmpty(AttachUUID))
                return string.Empty;
            return Path.GetFileNameWithoutExtension(AttachUUID);
        }
    }

    public string FileNameWithoutExt
    {
        get
        {
            if (string.IsNullOrEmpty(FileName))
                return string.Empty;
            return Path.GetFileNameWithoutExtension(FileName);
        }
    }

    private string _fileName = string.Empty;
    /// <summary>
    /// The first read derives the name from PathFile and caches it in _fileName, so a later change
    /// to PathFile does not change FileName. The setter ignores null and empty values, so the name
    /// cannot be cleared once set.
    /// </summary>
    public string FileName
    {
        get
        {
            if (!string.IsNullOrEmpty(_fileName))
                return _fileName;
            if (!string.IsNullOrEmpty(PathFile))
                _fileName = Path.GetFileName(PathFile);
            return _fileName;
        }
        set
        {
            if (!string.IsNullOrEmpty(value))
                _fileName = value;
        }
    }
    /// <summary>
    /// Path.GetExtension keeps the leading dot, so "report.pdf" gives ".pdf". With no FileName the
    /// result is an empty string.
    /// </summary>
    public string Ext
    {
        get
        {
            string ext = string.Empty;
            if (!string.IsNullOrEmpty(FileName))
                return ext = Path.GetExtension(FileName);
            return ext;
        }
    }

    /// <summary>
    /// A random lowercase GUID generated per instance. AttachUUID returns it while no non-empty
    /// value has been assigned, and EmptyAttach tests for exactly that.
    /// </summary>
    public string EmptyAttachUUID = Guid.NewGuid().ToString("D").ToLowerInvariant();
    public bool EmptyAttach
    {
        get { return EmptyAttachUUID.Equals(AttachUUID); }
    }
    public string AttachUUID
    {
        get
        {
            if (string.IsNullOrEmpty(_attachUUID))
                return EmptyAttachUUID;
            return _attachUUID;
        }
        set { _attachUUID = value; }
    }
    public string SendValue;
    public string DataValue;

    /// <summary>
    /// Decodes DataValue from Base64 on every read and returns a new array each time. It returns
    /// null when DataValue is empty, and Convert throws FormatException on malformed input.
    /// </summary>
    public byte[] GetDataByte
    {
        get
        {
            if (string.IsNullOrEmpty(DataValue))
                return null;
            return Convert.FromBase64String(DataValue);
        }
    }

    public bool Camera;
    public bool Preview;
    public int Height, Width;

    public string Reason;
    public FileStateType State;
}

public class RegisterServerType
{
    public long ProtocolVersion;
    public List<string> monitors = new List<string>();
    public List<string> buttons = new List<string>();
    public long registerlocationInterval, locationEmergencyInterval, indoorEmergencyInterval;
    public string registerServices;
    public string voiceServices;
    public string capabilities;
    public string alarmType;
    public string attachSize;
    public int beaconCount;
    public string DefaultTarget;
    public string DefaultTargetSystem;
    public long indoorInterval;
    public LocationTypePriority currentLocationType;
}

public class RegisterService
{
    public bool Location, Voice, Text, Job, Indoor, Map,
            PTT, LW, FirstAid, Fire, Police, ReportIncident, Emergancy,
        PrivateFullDuplexCalls, PrivateHalfDuplexCalls, PhoneCalls, GroupCalls, PrivateVideoCall;
    public string PTTCaption, LWCaption,
            FirstAidCaption, FireCaption, PoliceCaption, ReportCaption, EmergancyCaption;
    public bool ManDown, NoMovements, Shake, LowBattery;
    public string ServerUUID;
    public bool Alarm, VoiceRecorder, VideoRecorder, ClearRecords, DND;
    public bool LWStart, LWReset, LWStop;
    public int LWTime;
    public List<string> DefaultMonitors = new List<string>();
    public MessageKeyType SelfContact = new MessageKeyType { TypeUser = TypeSwich.Me };
    public bool InitializeCall = true;
    public StreamVideoQualityType ServerVideoQuality;
    public bool AllowDisableLocation = true;
    public bool ChangeHomeGroup;
    public bool ChangeMonitorGroup;
    /// <summary>
    /// 104857600 equals 100 × 1024 × 1024, and 2621440 equals 2.5 × 1024 × 1024.
    /// </summary>
    public long MaxSizePrivate = 104857600;
    public long MaxSizeGroup = 2621440;
    public long MaxSizeMessage = 1500;
    public bool ChangeSafetyActivation = true;
}


public class MessageKeyType
{
    public string UniqueKey;//ip:port
    public string UserName;
    public string DispId;
    public TypeSwich TypeUser = TypeSwich.Radio;
    public bool HomeGroup;
}

/// <summary>
/// One chat's message store. Lookups accept either a current key or a temporary key that has been
/// renamed.
/// </summary>
public class MesagesUserType
{
    /// <summary>
    /// AddMessage and OverrideMessageID hold this lock for their whole body, while Sort and
    /// RemoveMessage take it inside their try wrappers. Because a C# lock is re-entrant on the same
    /// thread, AddMessage can call Sort and RemoveMessage while holding it.
    /// </summary>
    private readonly object _lockData = new object();
    public string Date = AppData.DataTimeNowStr;
    public MessageKeyType Mkt = new MessageKeyType();
    public string ChatName = string.Empty;
    public string UserIco = string.Empty;
    public string TargetSystem = string.Empty;
    public string ServerName = string.Empty;
    public string LastMessage = string.Empty;
    public string EditTextMessage = string.Empty;
    private Dictionary<string, MessageType> Messages = new Dictionary<string, MessageType>();
    public bool Completed = false;
    public bool _existInServer;
    /// <summary>
    /// When AppData.CurrentProtocolVersion is below 28 this always reports true, whatever was
    /// stored.
    /// </summary>
    public bool ExistInServer
    {
        get
        {
            if (AppData.CurrentProtocolVersion < 28)
                return true;
            return _existInServer;
        }
        set => _existInServer = value;
    }
    private string _mktID;
    /// <summary>
    /// Computed once from Mkt through AppData.GetChatID and then cached. Changing Mkt afterwards
    /// leaves MktID unchanged.
    /// </summary>
    public string MktID
    {
        get
        {
            if (string.IsNullOrEmpty(_mktID))
                _mktID = AppData.GetChatID(Mkt);
            return _mktID;
        }
    }
    /// <summary>
    /// True when the newest numeric-keyed message has a positive id that is at least LastMessageId.
    /// For example, last id 120 with LastMessageId 120 gives true, and LastMessageId 121 gives
    /// false. With no numeric key GetLastIntID is 0, so the result is false.
    /// </summary>
    public bool EndChat
    {
        get
        {
            var value = GetLastIntID;
            if (value > 0
                && value >= LastMessageId)
                return true;
            return false;
        }
    }

    public bool Mute = false;
    public bool Archive = false;
    public int Pin = 0;
    public int LastMessageId = 0;
    public int LastRemoveId = 0;
    public bool OldProtocol;
    public int FirstUnreadMessageId;
    public string GetName
    {
        get
        {
            if (string.IsNullOrEmpty(ChatName))
                return Mkt.UserName;
            return ChatName;
        }
    }
    public int _countNewMessage = 0;
    /// <summary>
    /// Negative values are clamped, so decrementing from 0 stays at 0.
    /// </summary>
    public int CountNewMessage
    {
        get { return _countNewMessage; }
        set
        {
            if (value < 0)
                value = 0;
            _countNewMessage = value;
        }
    }
    /// <summary>
    /// True only after Sort has run and no entry has been added or re-dated since. It lets Sort
    /// skip redundant work.
    /// </summary>
    private bool _sorted;
    /// <summary>
    /// Returns -1 for both indexes if key is not in SortedMessages. Otherwise lastIndex is the
    /// key's IntUUID. The scan for firstIndex starts up to 50 positions earlier and moves forward
    /// past entries whose IntUUID is negative, such as GUID-keyed ones. If nothing is found before
    /// the key, firstIndex equals lastIndex. For example, a key at position 60 starts the scan at
    /// position 10.
    /// </summary>
    public void GetMessageForUpdate(string key, ref int firstIndex, ref int lastIndex)
    {
        int first = -1;
        int last = -1;
        firstIndex = -1;
        lastIndex = -1;
        last = SortedMessages.FindIndex(t => t.Item2 == key);
        if (last >= 0)
        {
            lastIndex = GetMessageByIndex(last).IntUUID;
            first = last - 50;
            if (first < 0)
                first = 0;
            while (firstIndex < 0 && first < last && first < GetCount)
            {
                firstIndex = GetMessageByIndex(first).IntUUID;
                if (firstIndex <= 0)
                    first++;
            }
            if (firstIndex < 0)
                firstIndex = lastIndex;
        }
    }

    /// <summary>
    /// Clears the cached ActualInfo flag on every message, so MessageType's getter re-evaluates it
    /// on the next read.
    /// </summary>
    public void UnActual()
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            if (GetCount == 0)
                return;
            for (int i = 0; i < Messages.Count; i++)
            {
                Messages.ElementAt(i).Value.ActualInfo = false;
            }
        });
    }
    /// <summary>
    /// Parks attachments from OldAttch messages that arrived before any stored message carried the
    /// same AttachUUID. OldVersion hands them over when a matching message arrives.
    /// </summary>
    private Dictionary<string, OpenFileResultType> OldAttaches = new Dictionary<string, OpenFileResultType>();
    /// <summary>
    /// For an OldAttch message, copies its Attachment onto the stored message with the same
    /// AttachUUID and returns that message's key in uuidSave; if none matches, it parks the
    /// attachment instead. Both cases return true, so AddMessage stores nothing new. For a normal
    /// message, a parked attachment with the same AttachUUID replaces message.Attachment and is
    /// removed from the park. It then returns false so AddMessage continues.
    /// </summary>
    private bool OldVersion(ref MessageType message, ref string uuidSave)
    {
        if (message.OldAttch)
        {
            string uuid_attach = message.Attachment.AttachUUID;
            foreach (var item in Messages)
            {
                if (item.Value.Attachment != null)
                {
                    string uuid = item.Value.Attachment.AttachUUID;
                    if (uuid_attach.Equals(uuid))
                    {
                        // Only a field of the value object changes, not the dictionary itself, so
                        // the foreach enumeration stays valid.
                        Messages[item.Key].Attachment = message.Attachment;
                        uuidSave = item.Key;
                        return true;
                    }
                }
            }
            if (!OldAttaches.ContainsKey(uuid_attach))
                OldAttaches.Add(uuid_attach, message.Attachment);
            return true;
        }
        else
        {
            if (OldAttaches.Count > 0 && message.Attachment != null)
            {
                string uuid = message.Attachment.AttachUUID;
                if (OldAttaches.ContainsKey(uuid))
                {
                    message.Attachment = OldAttaches[uuid];
                    OldAttaches.Remove(uuid);
                    uuidSave = message.UUID;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Throws KeyNotFoundException when fromKey is absent. If toKey already exists, its value is
    /// overwritten.
    /// </summary>
    private static void RenameKey<TKey, TValue>(Dictionary<TKey, TValue> dic,
                                    TKey fromKey, TKey toKey)
    {
        TValue value = dic[fromKey];
        dic.Remove(fromKey);
        dic[toKey] = value;
    }

    /// <summary>
    /// Renames a message from its temporary key to the numeric id in both Messages and
    /// SortedMessages, keeping its date sort key. It records oldKey → newKey in TempMessageID so
    /// GetMessage and later AddMessage calls with the old key still resolve. LastMessageId and Date
    /// advance only when the new id is larger. For attachments, AppData.UpdateMessageAttachInfo is
    /// told about the rename.
    /// </summary>
    public void OverrideMessageID(int newKey, string oldKey)
    {
        lock (_lockData)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                var change = GetMessage(oldKey);
                change.UUID = newKey.ToString();
                RenameKey(Messages, oldKey, newKey.ToString());
                int index = SortedMessages.FindIndex(t => t.Item2 == oldKey);
                SortedMessages[index] = new Tuple<long, string>(SortedMessages[index].Item1, newKey.ToString());
                var mess = GetMessage(newKey.ToString());
                // Removing first lets a repeated override of the same old key replace the mapping;
                // Dictionary.Add would otherwise throw on the duplicate.
                if (TempMessageID.ContainsKey(oldKey))
                    TempMessageID.Remove(oldKey);
                TempMessageID.Add(oldKey, newKey);
                if (LastMessageId < newKey)
                {
                    LastMessageId = newKey;
                    Date = mess.Date;
                }
                if (mess.Attachment != null)
                    AppData.UpdateMessageAttachInfo(oldKey, newKey.ToString());
            });
        }
    }

    /// <summary>
    /// Maps the key of the message a placeholder follows (its ReplyUUID) to the placeholder's key.
    /// Only the first placeholder per predecessor is recorded.
    /// </summary>
    private Dictionary<string, string> EmptyMessages = new Dictionary<string, string>();
    public bool EmptyContains => EmptyMessages.Count > 0;
    /// <summary>
    /// Each pair is (sort key from CustomizeData.GetKeySortedItem of the message date, message
    /// key). Positions here are what GetMessageByIndex, GetKeyByIndex and the range methods index
    /// into.
    /// </summary>
    public TupleList<long, string> SortedMessages = new TupleList<long, string>();
    /// <summary>
    /// Filled by OverrideMessageID. Its values are the numeric ids that replaced the keys.
    /// </summary>
    private Dictionary<string, long> TempMessageID = new Dictionary<string, long>();
    public Dictionary<string, OpenFileResultType> AttachesChatBoxHistory = new Dictionary<string, OpenFileResultType>();
    /// <summary>
    /// Inserts or replaces a message and returns the key it ended up under. A temporary key already
    /// renamed by OverrideMessageID is redirected to its numeric id first. Old-protocol attachment
    /// messages are diverted through OldVersion. With sorted false the list is left unsorted for
    /// the caller to sort; GetLastMessageIntByIndex sorts by itself, but GetMessageByIndex does
    /// not.
    /// </summary>
    public string AddMessage(string messageUUID, MessageType message, bool sorted = true, bool update = false, bool readEmpty = false, string chatId = "")
    {
        lock (_lockData)
        {
            if (TempMessageID.ContainsKey(messageUUID))
            {
                messageUUID = TempMessageID[messageUUID].ToString();
                message.UUID = messageUUID;
            }
            TryCatchMethod.ActionTryCatch(() =>
            {
                message.OldMessage = AppData.CurrentProtocolVersion < 28;
            });
            var uuidRes = messageUUID;
            if (OldVersion(ref message, ref uuidRes))
                return uuidRes;
            TryCatchMethod.ActionTryCatch(() =>
            {
                // Computed before the switch so the same sort key is used whether the entry is new
                // or replaced.
                var index = CustomizeData.GetKeySortedItem(message.Date);
                switch (message.CurrentType)
                {
                    case MessageItemType.Empty:
                        // An Empty message without ReplyUUID acts as a removal request: it deletes
                        // any entry with that key and raises EventManager.RemoveMessage. The
                        // return leaves only the lambda, so AddMessage still returns uuidRes.
                        if (string.IsNullOrEmpty(message.ReplyUUID))
                        {
                            RemoveMessage(message.UUID);
                            EventManager.RemoveMessage?.Invoke(chatId, message.UUID);
                            return;
                        }
                        else
                        {
                            if (!EmptyMessages.ContainsKey(message.ReplyUUID))
                                EmptyMessages.Add(message.ReplyUUID, message.UUID);
                        }
                        break;
                    case MessageItemType.Message:
                        // When the real message a placeholder stands in front of arrives and
                        // readEmpty is set, that placeholder is unlinked, deleted and announced
                        // through EventManager.RemoveMessage.
                        if (readEmpty)
                        {
                            if (EmptyMessages.ContainsKey(message.UUID))
                            {
                                var emptyMess = EmptyMessages[message.UUID];
                                EmptyMessages.Remove(message.UUID);
                                GetMessage(emptyMess).ReplyUUID = string.Empty;
                                RemoveMessage(emptyMess);
                                EventManager.RemoveMessage?.Invoke(chatId, emptyMess);
                            }
                        }
                        break;
                }
                if (Messages.ContainsKey(messageUUID))
                {
                    Messages[messageUUID] = message;
                    var uuId = SortedMessages.FindIndex(t => t.Item2 == messageUUID);
                    if (uuId == -1)
                        SortedMessages.Add(index, messageUUID);
                    else
                    {
                        // A changed date on an existing entry forces a re-sort even if the caller
                        // passed sorted false.
                        if (SortedMessages[uuId].Item1 != index)
                        {
                            sorted = true;
                            _sorted = false;
                        }
                        SortedMessages[uuId] = new Tuple<long, string>(index, messageUUID);
                    }
                }
                else
                {
                    Messages.Add(messageUUID, message);
                    SortedMessages.Add(index, messageUUID);
                    // A brand-new entry clears _sorted, as does a date change on an existing entry.
                    _sorted = false;
                }
                if (sorted)
                    Sort();
            });
            return uuidRes;
        }
    }

    /// <summary>
    /// Does nothing while _sorted is true and otherwise delegates to SortedMessages.Sort.
    /// GetMessageByDate treats position 0 as the oldest message, so it depends on the order this
    /// produces.
    /// </summary>
    public void Sort()
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            lock (_lockData)
            {
                if (_sorted)
                    return;
                SortedMessages?.Sort();
                _sorted = true;
            }
        });
    }

    /// <summary>
    /// Counts the dictionary, which the mutating methods keep the same size as SortedMessages.
    /// </summary>
    public int GetCount => Messages.Count;

    /// <summary>
    /// A days value of -2 returns the last position and -1 returns -1. Otherwise it binary-searches
    /// for the newest position whose age makes AppData.NeedRemoveMessage true. It returns -1 if the
    /// chat is empty or the oldest message needs no removal, and the last position if even the
    /// newest does. For example, with 10 messages where positions 0–3 qualify, the probes are 4, 2
    /// and 3, giving 3.
    /// </summary>
    public int GetMessageByDate(int days)
    {
        int last = GetCount - 1;
        if (days == -2)
            return last;
        if (days == -1)
            return -1;
        int first = -1;
        var now = AppData.DataTimeNow;
        if (last < 0)
            return -1;
        // DateFormat.Value throws when the message has no Date.
        var temp = GetMessageByIndex(0).DateFormat.Value;
        if (!AppData.NeedRemoveMessage(now - temp, days))
            return first;
        temp = GetMessageByIndex(last).DateFormat.Value;
        if (AppData.NeedRemoveMessage(now - temp, days))
            return last;
        int start = 0;
        first = 0;
        int count = 0;
        while (true)
        {
            count = last - start;
            if (count == 1)
                break;
            first = start + count / 2;
            temp = GetMessageByIndex(first).DateFormat.Value;
            if (AppData.NeedRemoveMessage(now - temp, days))
                start = first;
            else last = first;
        }
        return start;
    }

    /// <summary>
    /// Returns null for an empty or unknown key. A key missing from Messages is looked up in
    /// TempMessageID, so a temporary key still finds its renamed message.
    /// </summary>
    public MessageType GetMessage(string key)
    {
        if (string.IsNullOrEmpty(key))
            return null;
        if (!Messages.ContainsKey(key))
        {
            if (TempMessageID.ContainsKey(key))
                key = TempMessageID[key].ToString();
        }
        if (!Messages.ContainsKey(key))
            return null;
        return Messages[key];
    }

    /// <summary>
    /// Returns the key of the first match in dictionary enumeration order. A non-positive requestId
    /// returns an empty string without searching.
    /// </summary>
    public string FindByRequestId(long requestId)
    {
        if (requestId <= 0)
            return string.Empty;
        foreach (var item in Messages.Where(s => s.Value.RequestId == requestId))
            return item.Key;
        return string.Empty;
    }

    /// <summary>
    /// Marks only incoming messages (ISender false) as Read; the user's own messages keep their
    /// state.
    /// </summary>
    public void ReadAll()
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            foreach (var item in Messages)
            {
                if (item.Value.ISender == false)
                    item.Value.MessageState = MessageState.Read;
            }
        });
    }

    /// <summary>
    /// Clears only the two message collections. EmptyMessages, TempMessageID, OldAttaches,
    /// LastMessageId and _sorted are left as they were.
    /// </summary>
    public void ClearChat()
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            SortedMessages.Clear();
            Messages.Clear();
        });
    }

    /// <summary>
    /// An unknown key is a no-op. Otherwise the entry is removed from Messages and from the same
    /// position in SortedMessages.
    /// </summary>
    public void RemoveMessage(string key)
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            lock (_lockData)
            {
                var index = GetIndex(key);
                if (index < 0)
                    return;
                Messages.Remove(key);
                SortedMessages.RemoveAt(index);
            }
        });
    }
    public string GetKeyByIndex(int index)
    {
        return SortedMessages[index].Item2;
    }

    /// <summary>
    /// Walks forward from prevKey's position, skipping non-Message entries, and returns the first
    /// IntUUID that is 0 or more. If prevKey is not found the walk starts at position 0. Running
    /// past the end throws inside GetKeyByIndex, which the catch turns into a return of -1.
    /// </summary>
    public int FindNextForEmpty(string prevKey)
    {
        int index = SortedMessages.FindIndex(t => t.Item2 == prevKey);
        string key = string.Empty;
        while (true)
        {
            try
            {
                index++;
                key = GetKeyByIndex(index);
                if (Messages[key].CurrentType != MessageItemType.Message)
                    continue;
                if (Messages[key].IntUUID >= 0)
                    return Messages[key].IntUUID;
            }
            catch
            {
                break;
            }
        }
        return -1;
    }

    /// <summary>
    /// Adds an Empty placeholder 1 ms after the newest numeric-keyed message, pointing back to it
    /// through ReplyUUID. It returns null if there is no such message or it already has a
    /// placeholder. The placeholder keeps its GUID key, so GetLastMessageInt skips over it.
    /// </summary>
    public MessageType AddEmptyRange()
    {
        var last = GetLastMessageInt;
        if (last == null
            || EmptyMessages.ContainsKey(last.UUID))
            return null;
        DateTime dateTime = DateTime.Parse(last.Date, AppData.Culture);
        TimeSpan ts = new TimeSpan(0, 0, 0, 0, 1);
        dateTime += ts;
        var message = new MessageType
        {
            Date = AppData.DataTimeToString(dateTime),
            CurrentType = MessageItemType.Empty,
            ReplyUUID = last.UUID
        };
        // Added with sorted false, so the list stays unsorted until the next Sort call.
        AddMessage(message.UUID, message, false);
        return message;
    }

    public int GetIndex(string key)
    {
        return SortedMessages.FindIndex(t => t.Item2 == key);
    }

    public MessageType GetMessageByIndex(int index)
    {
        string key = GetKeyByIndex(index);
        return Messages[key];
    }

    /// <summary>
    /// Reads the last pair as it stands, without sorting first.
    /// </summary>
    public MessageType GetLastMessage
    {
        get
        {
            if (SortedMessages.Count > 0)
            {
                var key = SortedMessages[SortedMessages.Count - 1].Item2;
                return Messages[key];
            }
            return null;
        }
    }

    /// <summary>
    /// Returns 0 when no numeric-keyed message exists or the key does not convert.
    /// </summary>
    public int GetLastIntID
    {
        get
        {
            var last = GetLastMessageInt;
            if (last == null)
                return 0;
            try
            {
                return Convert.ToInt32(last.UUID);
            }
            catch { }
            return 0;
        }
    }

    public MessageType GetLastMessageInt
    {
        get
        {
            return GetLastMessageIntByIndex(SortedMessages.Count - 1);
        }
    }

    /// <summary>
    /// Sorts first, then walks backward from index to the first key that parses as Int32, skipping
    /// GUID keys of unconfirmed messages and placeholders. A negative index returns null. The index
    /// must be below SortedMessages.Count, because the lookup sits outside the try.
    /// </summary>
    public MessageType GetLastMessageIntByIndex(int index)
    {
        if (index < 0)
            return null;
        Sort();
        while (index >= 0)
        {
            var key = SortedMessages[index].Item2;
            try
            {
                var msgInt = Convert.ToInt32(key);
                return Messages[key];
            }
            catch
            {
                index--;
            }
        }
        return null;
    }


}

public class MessageSendingStateType
{
    public string UUID = string.Empty;
    public long SessionId = -1;
    public Dictionary<int, int> RemoveMessages = new Dictionary<int, int>();
    public string ExtensionValue;
    public string ChatId;
    public long RequestId;
    public SendingType CurrentTypeMessage;
    public MessageKeyType MessageKeyId;
    public TaskType Task;
    public string ActionName;
}

public class LostDataType
{
    public long Timestamp;
    public long Length;
}

public class GrouControllerType
{
    public MessageKeyType userKey;
    public MessageKeyType userPTTOn;
    public bool SpeakerState = false;
    public bool LockedState = false;
    public string CallID;
    public GroupConnectionState ConnectionState = GroupConnectionState.Disconnected;
}

public class SourseConnect
{
    public string TargetId;
    public string TargetName;
    public TypeSwich TargetType = TypeSwich.Radio;
    public TypeSwich CurrentType;
    public bool Ringing, Mute = false, Speaker = true,
                Connected = false, SendVideo, PTTInited,
                SessionOpen = true;
    public string Name;
    public string CallId;
    public long SessionId = 0;
    public string UniqueKey;
    public string ServerName;
    public long MessageOrder = 1;//video
    public TypeWindow CurrentWindow = TypeWindow.PTT;
    public CallMode CurrentMode = CallMode.ptt;
}

public class TaskType
{
    public string TimeStart;
    public string TimeEnd;
    public string Message, UserId, UserName, TaskId, Name;
    public JobStateType State = JobStateType.New;
    public TypeSwich UserType;
    public bool New;
    public bool Completed = false;

    public bool HasDeadline
    {
        get
        {
            return !string.IsNullOrEmpty(TimeEnd);
        }
    }

    /// <summary>
    /// Parses TimeEnd with AppData.Culture and compares it directly with DateTime.UtcNow. It
    /// becomes true once that time has passed, and is false when there is no deadline.
    /// </summary>
    public bool Expired
    {
        get
        {
            if (!HasDeadline)
                return false;
            return (DateTime.Parse(TimeEnd, AppData.Culture) - DateTime.UtcNow).TotalMinutes < 0;
        }
    }
}

public class ChatControllerWindowData
{
    public string ChatId;
    public User FriendInfo = new User(){UniqueKey = "BADB229", DisplayName = "User"};
}

public class TypeElementSettingsInfo
{
    public string ElementText = "";
    public string DetailText = "";
    public TypeElementInput CurrentElement = TypeElementInput.None;
    public SwitchElemetnName CurrentSwitchElemetn = SwitchElemetnName.codecAMR;
    public SwitchElemetnHeader HeaderType;
    public bool Header, Description, IsCodec;
    public OffsetLevelType OffsetItem;
    public TypeWindowSettings CurrentOpenWindow;
}

public class LogsType
{
    public string Date, Message;
    public LogsState State;
}

public class DispatchersType
{
    public bool State;
    public RadioVoiceServices VoiceServices = new RadioVoiceServices();
}

public class RadioType
{
    public string UserName = string.Empty;
    public string Role = string.Empty;
    public string Phone = string.Empty;
    public string MapInfo = string.Empty;
    public string IcoPath = string.Empty;
    public int SortedIndex = 99999;
    public int Volume = 100;
    public int Time = 0;
    public string SipId;
    public bool Alarm;
    public bool Beacon;
    public bool GPS;
    public bool System;
    public bool Favorite;
    public RadioState State = RadioState.Off;
    public string TargetSystem = string.Empty;
    public string ServerName = string.Empty;
    public StreamVideoQualityType StreamVideoQuality = StreamVideoQualityType.Auto;
    public Dictionary<string, DispatchersType> Dispatchers = new Dictionary<string, DispatchersType>();
    public RadioRegisterServices RegisterServices = new RadioRegisterServices();
    public RadioVoiceServices VoiceServices = new RadioVoiceServices();
    public string Actions;
    public string BeaconId;
    public long IndexOverride;
    public long IndexUpdate;
    public string UserId;
}

/// <summary>
/// Current connection
/// </summary>
public class IpConnectionType
{
    public ConnectionInterface CurrentInterface;
    public string MyIp;
    public IpType MyIpType;
}

/// <summary>
/// Last wrote ips
/// </summary>
public class IpsType
{
    public string IP = string.Empty;
    public string ServerUUID = String.Empty;
    public string Password = string.Empty;
    public string SipId = String.Empty;
    public string Name = string.Empty;
    public int Port;
    public bool TLS;
    public bool Used = true;
    public bool WaiteAnswer = true;
    public int Position = -1;
    /// <summary>
    /// false, если включена регистрация, не по qr
    /// </summary>
    public bool Register;
    public bool ByQr;
    public bool UseDefaultCredentials = true;
    public bool Online;
    public string Error = string.Empty;
    /// <summary>
    /// -1-not activ 0-ActivColor 1-enter 
    /// </summary>
    public RegisterActivatedType TypeRegister = RegisterActivatedType.None;
}

public class GeoPosition
{
    public double Latitude = -1;
    public double Longitude = -1;
    public double Speed;
    public double? AccuracySpeed;
    public DateTime Timestamp;
    public int? Altitude;
    public int Direction, Satellites;
    public double? AccuracyHor, AccuracyVert;
    public DateTime LastSearchTime = AppData.DataTimeNow;
    /// <summary>
    /// True within 10 seconds of the last time NewLocation was set to true, or of construction,
    /// since LastSearchTime starts at AppData.DataTimeNow.
    /// </summary>
    public bool DublicateLocation
    {
        get
        {
            return (AppData.DataTimeNow - LastSearchTime).TotalSeconds < 10;
        }
    }
    private bool _newLocation = false;
    public bool NewLocation
    {
        get { return _newLocation; }
        // Only setting true stamps LastSearchTime; setting false leaves it unchanged.
        set
        {
            _newLocation = value;
            if (_newLocation)
                LastSearchTime = AppData.DataTimeNow;
        }
    }
}

public class BeaconType
{
    public string UUID = null;
    public string Major = null;
    public string Minor = null;
    public string Identifier = null;
    public int TX;
    public int RSSI;
    public double Distance;
    public bool State;
    public DateTime DataUtc;
    public ushort TimeStamp;
    public BeaconQuality Quality;
}

public class IcoInfoType
{
    public string PathIco;
    public string ColorIco;
    public StateIco State;
    public TypeSwich CurrentTypeIco;
}

/// <summary>
/// for want send
/// </summary>
public class AttachMessage
{
    public OpenFileResultType CurrentFile;
    public string ChatId;
    public bool Canceled;
    public bool Preview;
    public bool Simple;
    public string Query;
    public FileAttachmentType CurrentAttType;
    public DataSessionType DataType;
    public bool AutoDownload;
}

public class ZipUtil
{
    /// <summary>
    /// leaveOpen true keeps the memory stream usable after the gzip stream is disposed. Disposal
    /// writes the gzip trailer, so ToArray is called only after the inner using ends to get
    /// complete output.
    /// </summary>
    public static byte[] Compress(byte[] raw)
    {
        using (MemoryStream memory = new MemoryStream())
        {
            using (GZipStream gzip = new GZipStream(memory,
                CompressionMode.Compress, true))
            {
                gzip.Write(raw, 0, raw.Length);
            }
            return memory.ToArray();
        }
    }

    /// <summary>
    /// Appends one record to the given gzip stream: a 4-byte name length in chars, each char as 2
    /// bytes, a 4-byte data length, then the data. BitConverter uses the machine's byte order. When
    /// compressed is true the input is gunzipped first, so the record always holds uncompressed
    /// bytes. For example, "a.txt" writes 4 + 10 bytes of name before the data.
    /// </summary>
    public static void CompressFile(byte[] bytes, string sRelativePath, GZipStream zipStream,bool compressed)
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            //Write the name of the file to the Zip file
            char[] punctuation = sRelativePath.ToCharArray();
            zipStream.Write(BitConverter.GetBytes(punctuation.Length), 0, 4);
            foreach (char c in punctuation)
                zipStream.Write(BitConverter.GetBytes(c), 0, 2);
            if (compressed)
            {
                var unc = Decompress(bytes);
                zipStream.Write(BitConverter.GetBytes(unc.Length), 0, 4);
                //Write the data to the Zip file
                zipStream.Write(unc, 0, unc.Length);
            }
            else
            {
                zipStream.Write(BitConverter.GetBytes(bytes.Length), 0, 4);
                //Write the data to the Zip file
                zipStream.Write(bytes, 0, bytes.Length);
            }
        });
    }

    /// <summary>
    /// Reads the decompressed stream in 4096-byte chunks until Read returns 0 and returns the
    /// collected bytes.
    /// </summary>
    public static byte[] Decompress(byte[] gzip)
    {
        using (GZipStream stream = new GZipStream(new MemoryStream(gzip), CompressionMode.Decompress))
        {
            const int size = 4096;
            byte[] buffer = new byte[size];
            using (MemoryStream memory = new MemoryStream())
            {
                int count = 0;
                do
                {
                    count = stream.Read(buffer, 0, size);
                    if (count > 0)
                        memory.Write(buffer, 0, count);
                }
                while (count > 0);
                return memory.ToArray();
            }
        }
    }
}

public class WaiteMessage
{
    public bool State = false;
    public long MessageId = -1;
    public string CSeq = "";
}
