/*
 * Turns the text of incoming SIP messages from the server into application state and EventManager
 * callbacks. InputMessage cuts a message into sections at each "extention=" marker,
 * MessageStrParse splits a section into lines, and ActionParse uses the event name on its first
 * line to pick a handler from WordsEvents, such as TextMessage, VoiceCall, DataSession or Changed.
 * Register lines pass through RegisterListParse and ParseUserInfo into the staging dictionaries
 * RegisterRadiosList, RegisterGroupsList and RegisterDispatchersList, which UpdateUsersInfo merges
 * into the AppData lists and then empties. Handlers share static state across calls:
 * ListInviteInfo per SIP session, _currentMessage and _currentSessionId set just before each
 * dispatch, TempState and MessagesQueue for chat messages, and WaiteMessages for text held until
 * SIPContact is set. The plain Dictionary and List fields carry no locking.
 */
using System.Globalization;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Collections.Concurrent;

public class ParseInfo
{
    /// <summary>
    /// History of recent CSeq and Call-ID pairs, used by CseqContains to spot a repeated response.
    /// It holds at most 50 entries and drops the oldest first. ClearConnections empties it.
    /// </summary>
    static List<CSEQMessageType> _cseqMessages = new List<CSEQMessageType>();

    /// <summary>
    /// One entry of the CSeq history. Lenght caches the Call-ID length, so CseqContains compares
    /// the lengths before it compares the text.
    /// </summary>
    public class CSEQMessageType
    {
        public string Cseq;
        public int Lenght;
        public string CallID;
    }
    /// <summary>
    /// Call-ID taken from the first message that OutPutMessage handles. While it is empty,
    /// OutPutMessage only captures it. Once it is set, later calls inspect the CSeq header instead.
    /// Nothing in this class resets it.
    /// </summary>
    public static string RegisterCallID = string.Empty;

    /// <summary>
    /// Staging areas for one register section. Radios and dispatchers are keyed by SipId, and
    /// groups by the CreateGroupKey of id and target system. Register and unregister handlers merge
    /// into them, and UpdateUsersInfo copies them into AppData and clears them, so they hold data
    /// only between those two steps.
    /// </summary>
    public static ConcurrentDictionary<string, RadioType> RegisterRadiosList = new ConcurrentDictionary<string, RadioType>();
    public static ConcurrentDictionary<string, RadioType> RegisterDispatchersList = new ConcurrentDictionary<string, RadioType>();
    public static ConcurrentDictionary<string, RadioType> RegisterGroupsList = new ConcurrentDictionary<string, RadioType>();

    /// <summary>
    /// Text of the message from the current "extention=" marker onward, including any later
    /// sections. InputMessage sets it right before each dispatch, and VoiceCall reads its
    /// Server.Timestamp header.
    /// </summary>
    private static string _currentMessage;
    /// <summary>
    /// SIP session id of the message being dispatched. VoiceCall passes it to the call, video
    /// quality and camera events.
    /// </summary>
    private static long _currentSessionId;
    /// <summary>
    /// States reported for message ids that have no stored message yet, keyed by the id as text.
    /// TextMessageNotify stores them here. Later, when the message is reported as Sending, a stored
    /// Delivered or Read wins and the entry is removed.
    /// </summary>
    private static Dictionary<string, MessageState> TempState = new Dictionary<string, MessageState>();
    /// <summary>
    /// Message ids per chat id, collected while a history request (requestQueue) is running.
    /// AddMessageToRange adds each id once, and SendEventMessageRange sorts, reports and removes a
    /// chat's list.
    /// </summary>
    public static Dictionary<string, List<int>> MessagesQueue = new Dictionary<string, List<int>>();

    /// <summary>
    /// Text message sections held while AppData.SIPContact is false. AddWaiteMessage fills the
    /// list, and ReadWaiteMessage replays it and empties it.
    /// </summary>
    private static List<List<string>> WaiteMessages = new List<List<string>>();

    /// <summary>
    /// Call details per SIP session id, written by ParseInvite. ParseInviteReceive reads the call
    /// mode from it, and AddMessageOrder keeps a rising MessageOrder per session.
    /// </summary>
    public static Dictionary<long, SourseConnect> ListInviteInfo = new Dictionary<long, SourseConnect>();

    /// <summary>
    /// Maps section markers to their handler. Every key leads to ActionParse, so the marker only
    /// shows that a section exists, and the section's first line picks the real handler. The
    /// property builds a new dictionary on each read, and callers only index it with "extention=".
    /// </summary>
    static Dictionary<string, Action<List<string>>> Words
    {
        get
        {
            var dic = new Dictionary<string, Action<List<string>>>();
            dic.Add("extention=", ActionParse);
            dic.Add("source=", ActionParse);
            dic.Add("subject=", ActionParse);
            dic.Add("text=", ActionParse);
            dic.Add("attach=", ActionParse);
            dic.Add("requestId=", ActionParse);                        
            return dic;
        }
    }

    /// <summary>
    /// Maps event names to handlers and is rebuilt on each read. Lookups use the default ordinal
    /// comparer, so a name must match in exact case. "none" and "textMessageNotify" share
    /// TextMessageNotify, and "event" goes to ParseEvent.
    /// </summary>
    static Dictionary<string, Action<List<string>>> WordsEvents
    {
        get
        {
            var dic = new Dictionary<string, Action<List<string>>>();
            dic.Add("event", EventChanged);
            dic.Add("none", TextMessageNotify);
            dic.Add("alarm", AlarmChanged);
            dic.Add("loneworker", LWChanged);
            dic.Add("callAlert", CallAlert);
            dic.Add("register", Register);
            dic.Add("textMessageNotify", TextMessageNotify);
            dic.Add("registerJobStatus", RegisterJobChanged);
            dic.Add("registerChanged", RegisterChanged);
            dic.Add("configChanged", ConfigChanged); 
            dic.Add("unregister", Unregister);
            dic.Add("locationInfo", LocationInfo);
            dic.Add("locationRequest", LocationRequest);
            dic.Add("locationChanged", LocationChanged);
            dic.Add("textMessage", TextMessage);                       
            dic.Add("textMessageAck", TextMessageAck);
            dic.Add("check", Check);
            dic.Add("callAlertAck", CallAlertAck);
            dic.Add("voiceCall", VoiceCall);
            dic.Add("monitor", Monitor);
            dic.Add("dataSession", DataSession);
            return dic;
        }
    }

    /// <summary>
    /// The loneworker, alarm, registerChanged and configChanged handlers below only pass the whole
    /// line list on to Changed, together with their ChangedType.
    /// </summary>
    static void LWChanged(List<string> listMessage)
    {
        Changed(ChangedType.LW, listMessage);
    }

    static void AlarmChanged(List<string> listMessage)
    {
        Changed(ChangedType.Alarm, listMessage);
    }

    /// <summary>
    /// The list reaches ParseEvent with the name line still first. That line has no '=', so
    /// ParseEvent skips it.
    /// </summary>
    static void EventChanged(List<string> listMessage)
    {
        ParseEvent(listMessage);
    }

    static void RegisterChanged(List<string> listMessage)
    {
        Changed(ChangedType.Register, listMessage);
    }

    static void ConfigChanged(List<string> listMessage)
    {
        Changed(ChangedType.ConfigChanged, listMessage);
    }

    /// <summary>
    /// Routes a section by its first line. InputMessage has already removed the marker, so that
    /// line holds just the event name plus leftover line-break characters, which ClearSymbols and
    /// Trim remove; for example "textMessage\r" becomes "textMessage" and reaches TextMessage. An
    /// empty first line or an unknown name does nothing. The handler receives the full list, with
    /// the name line still first.
    /// </summary>
    static void ActionParse(List<string> listMessage)
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            string eventName = listMessage[0];
            if (string.IsNullOrEmpty(eventName))
                return;

            eventName = ClearSymbols(eventName);
            eventName = eventName.Trim();
            if (WordsEvents.ContainsKey(eventName))
            {
                WordsEvents[eventName]?.Invoke(listMessage);
            }
        }
        );
    }

    /// <summary>
    /// Reads the key=value lines of an event section into locals, then acts on eventType. Keys and
    /// values are lower-cased and trimmed, so "eventType=Alarm" matches "alarm". A key seen twice
    /// keeps its last value, and lines without '=' are skipped.
    /// </summary>
    public static void ParseEvent(List<string> list)
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            string eventType = string.Empty;
            string eventAction = string.Empty;
            string eventReason = string.Empty;
            int eventInterval = 0;
            // messageKey stays null when there is no source line, and that selects the system-wide
            // alarm below.
            MessageKeyType messageKey = null;

            foreach (var listItem in list)
            {
                if (!string.IsNullOrEmpty(listItem))
                {
                    int indexEqual = listItem.IndexOf("=");
                    if (indexEqual != -1)
                    {
                        string valueKey = listItem.Substring(0, indexEqual).ToLowerInvariant().Trim();
                        string valueStr = "";

                        // A key with nothing after its '=' keeps an empty value.
                        if (listItem.Length > indexEqual + 1)
                        {
                            valueStr = listItem.Substring(indexEqual + 1, listItem.Length - (indexEqual + 1)).ToLowerInvariant().Trim();
                        }

                        switch (valueKey.ToLowerInvariant())
                        {
                            case "eventtype":
                                eventType = valueStr.Trim();
                                break;

                            // ParseSourse writes only the parts it finds. A source without a colon
                            // therefore keeps the seeded "0", None and empty values. For a
                            // dispatcher source, UniqueKey holds the id that
                            // FindDispatcherByConsoleId returned.
                            case "source":
                                {
                                    TypeSwich typeUser = TypeSwich.None;
                                    string userKey = "0";
                                    string userName = "";
                                    string dispId = string.Empty;
                                    ParseSourse(valueStr.Trim(), ref userKey, ref typeUser, ref userName, ref dispId);
                                    messageKey = new MessageKeyType()
                                    {
                                        UniqueKey = userKey,
                                        TypeUser = typeUser,
                                        UserName = userName,
                                        DispId = dispId,
                                    };
                                }
                                break;

                            case "action":
                                eventAction = valueStr.Trim();
                                break;

                            case "reason":
                                eventReason = valueStr.Trim();
                                break;

                            // If the interval is not numeric, Convert.ToInt32 throws inside its
                            // own wrapper. eventInterval stays 0 and the rest of the section is
                            // still read.
                            case "interval":
                                TryCatchMethod.ActionTryCatch(() =>
                                {
                                    eventInterval = Convert.ToInt32(valueStr.Trim());
                                });
                                break;
                        }
                    }

                }

            }
            switch (eventType)
            {
                // Without a source line the alarm is system-wide, and only EventAlarm fires. With
                // a source, EventUserAlarm fires. For a radio, RemoveAlarm also clears the alarm
                // flag in AppData.RadioList under CreateGroupKey(id, empty).
                case "alarm":
                    if (messageKey == null)
                    {                       
                        EventManager.EventAlarm?.Invoke(eventAction, eventReason);
                        return;
                    }
                    EventManager.EventUserAlarm?.Invoke(eventAction, eventReason, messageKey);
                    if (messageKey.TypeUser == TypeSwich.Radio)
                    {
                        RemoveAlarm(CustomizeData.CreateGroupKey(messageKey.UniqueKey, string.Empty));
                    }
                    break;

                // StartOnServer is set for every loneworker event, before the action is checked.
                // Actions other than stop, start and reset change nothing else. The action was
                // lower-cased above, so "Start" also matches.
                case "loneworker":
                    LoneWorker.StartOnServer = true;
                    switch (eventAction)
                    {
                        case "stop":
                            EventManager.LWAction?.Invoke(eventInterval, LWStateType.Stop);
                            break;

                        case "start":
                            EventManager.LWAction?.Invoke(eventInterval, LWStateType.Start);
                            break;

                        case "reset":
                            EventManager.LWAction?.Invoke(eventInterval, LWStateType.Reset);
                            break;
                    }
                    break;
            }
        }
        );
    }


    /// <summary>
    /// Splits raw text into lines for callers. Null or empty input gives an empty list, not null.
    /// </summary>
    public static List<string> RegisterDataParse(string input)
    {
        List<string> datas = new List<string>();

        TryCatchMethod.ActionTryCatch(() =>
        {
            if (string.IsNullOrEmpty(input))
                return;

            datas.AddRange(MessageStrParse(input));
        }
        );

        return datas;
    }

    /// <summary>
    /// Dispatches a parsed section by its type. overrideData only matters for register sections: it
    /// reaches RegisterListParse and decides whether incoming entries replace staged ones.
    /// </summary>
    public static void Changed(ChangedType type, List<string> listMessage, bool overrideData = true)
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            int indexMessage = 1;
            switch (type)
            {
                // The do/while runs at least once, so listMessage must hold at least two lines;
                // with fewer, the index throws and the exception wrapper ends the call. A job
                // status section holds registerJobStatus lines and is parsed the same way.
                case ChangedType.Register:
                case ChangedType.RegisterJobStatus:
                    {
                        // The walk ends when indexMessage reaches Count, or when some element of
                        // the list is exactly a double CRLF. Line breaks inside a longer line do
                        // not count.
                        do
                        {
                            RegisterListParse(listMessage[indexMessage].Trim(), overrideData); indexMessage++;
                        }
                        while (listMessage.LastIndexOf("\r\n\r\n") == -1 && !(indexMessage >= listMessage.Count));
                        // Publishing happens once, after every line of the section is staged.
                        // UpdateUsersInfo therefore sees the whole batch, then empties the staging
                        // dictionaries.
                        UpdateUsersInfo();
                    }
                    break;
                // Alarm, call alert and lone worker sections all go to AlarmAlert, which parses
                // the source and fires AlarmAction. The type only selects the window kind stored
                // on the source.
                case ChangedType.Alarm:
                    AlarmAlert(listMessage, type);
                    break;
                case ChangedType.CallAlert:
                    AlarmAlert(listMessage, type);
                    break;
                case ChangedType.LW:
                    AlarmAlert(listMessage, type);
                    break;
                case ChangedType.ConfigChanged:
                    {
                        // ParseRegisterInfo returns null when the parsed protocol version is 0, so
                        // ConfigChanged can receive null.
                        RegisterServerType registerValue = new RegisterServerType();
                        registerValue = ParseRegisterInfo(listMessage);
                        EventManager.ConfigChanged?.Invoke(registerValue);
                    }
                    break;

            }
        }
        );

    }

    /// <summary>
    /// Returns the trimmed text from after "hash=" to the end of the message; for example "id=7
    /// hash= ab12 " gives "ab12". The marker must not be at index 0, so a message that starts with
    /// it gives an empty string, as does a message without it. Any exception, such as one from a
    /// null message, gives "-1".
    /// </summary>
    public static string ParseHash(string message)
    {
        try
        {
            string value = string.Empty;
            int indexHash = message.IndexOf("hash=");
            if (indexHash > 0)
            {
                // 5 is the length of "hash=", so the value starts right after the marker.
                int indexValue = indexHash + 5;
                int length = message.Length - indexValue;
                value = message.Substring(indexValue, length);
                value = value.Trim();
            }

            return value;
        }
        catch
        {
            return "-1";
        }
    }

    /// <summary>
    /// One radio's location change, built by LocationChanged. A null MapInfo or BeaconId leaves
    /// that field as stored, while an empty string overwrites it.
    /// </summary>
    public class UpdateLocationType
    {
        public string Id;
        public string MapInfo;
        public string BeaconId;
    }

    /// <summary>
    /// Removes every double quote and backslash, so "\"Team A\"" becomes Team A. Callers pass
    /// values that ClearSymbols has already trimmed. A null info throws at the first Replace.
    /// </summary>
    static string ClearChatTextVal(string info)
    {
        if (!string.IsNullOrEmpty(info))
        {
            info.Trim();
        }

        info = info.Replace("\"", "");
        info = info.Replace("\\", "");

        if (!string.IsNullOrEmpty(info))
        {
            info.Trim();
        }

        return info;
    }
    /// <summary>
    /// Strips one leading and one trailing double quote, then restores the original text through
    /// CustomizeData. An empty text stays empty.
    /// </summary>
    static string ClearChatMessVal(string info)
    {

        if (!string.IsNullOrEmpty(info))
        {
            info.Trim();
        }

        if (info.IndexOf('"') == 0)
        {
            info = info.Substring(1, info.Length - 1);
        }
        if (info.EndsWith('"'))
        {
            info = info.Substring(0, info.Length - 1);
        }
        info = CustomizeData.GetOriginalMessage(info);
        return info;

    }
    /// <summary>
    /// Parses a chat description made of semicolon-separated key:value items. For example
    /// id:5;name:"Ops";muted:yes;unread:2 gives ChatId 5, ChatName Ops, Mute true and UnreadMes 2.
    /// Only the first colon splits an item, so values such as targets and dates can contain colons.
    /// Unknown keys and items without a colon are ignored. A non-numeric value for a numeric key
    /// throws out of the method; every caller runs it inside ActionTryCatch.
    /// </summary>
    static ChatInfoType ParseChatInfo(string info)
    {
        var infoValue = new ChatInfoType();
        var data = info.Split(';');
        foreach (var itemData in data)
        {
            var indexColon = itemData.IndexOf(':');
            if (indexColon != -1)
            {
                var key = itemData.Substring(0, indexColon);
                var val = itemData.Substring(indexColon + 1, itemData.Length - (indexColon + 1));
                // val keeps its quotes for the lmt case, which strips only the outer pair. Every
                // other case uses cleanVal, which has all quotes and backslashes removed.
                val = ClearSymbols(val);
                var cleanVal = ClearChatTextVal(val);
                // Long names are lower-cased and mapped to the short codes, so both spellings
                // reach the same case below. Short codes are compared as sent, so an upper-case
                // "I" matches neither switch.
                switch (key.ToLower())
                {
                    case "id":
                        key = "i";
                        break;
                    case "name":
                        key = "n";
                        break;
                    case "target":
                        key = "t";
                        break;
                    case "archived":
                        key = "a";
                        break;
                    case "muted":
                        key = "mu";
                        break;
                    case "pin":
                        key = "p";
                        break;
                    case "unread":
                        key = "ur";
                        break;
                    case "lastmessageid":
                        key = "lm";
                        break;
                    case "lastmessagedate":
                        key = "lmd";
                        break;
                    case "lastmessagetext":
                        key = "lmt";
                        break;
                    case "firstunreadid":
                        key = "um";
                        break;
                    case "aftermessageid":
                        key = "am";
                        break;
                }
                switch (key)
                {
                    case "i":
                        // ChatId, Pin, the unread count and the message ids need numeric text;
                        // Convert.ToInt32 throws otherwise.
                        infoValue.ChatId = Convert.ToInt32(cleanVal);
                        break;
                    case "n":
                        infoValue.ChatName = cleanVal;
                        break;
                    case "mu":
                        // Mute, like Archive below, is true for true, y or yes in any case, and
                        // false for any other text.
                        infoValue.Mute = cleanVal.Equals("true", StringComparison.OrdinalIgnoreCase) || cleanVal.Equals("y", StringComparison.OrdinalIgnoreCase) || cleanVal.Equals("yes", StringComparison.OrdinalIgnoreCase);
                        break;
                    case "t":
                        string userId = "0";
                        TypeSwich type = TypeSwich.None;
                        string userName = "";
                        string dispId = string.Empty;
                        // A target such as group:12@Ops gives the type, id and name. The stored
                        // key joins id and name through CreateGroupKey, and for a dispatcher
                        // target the raw console id goes to DispId.
                        ParseSourse(cleanVal, ref userId, ref type, ref userName, ref dispId);
                        var mkt = CustomizeData.CreateGroupKey(userId, userName);
                        infoValue.Mkt = new MessageKeyType() { UserName = userName, TypeUser = type, UniqueKey = mkt, DispId = dispId };

                        break;
                    case "a":
                        infoValue.Archive = cleanVal.Equals("true", StringComparison.OrdinalIgnoreCase) || cleanVal.Equals("y", StringComparison.OrdinalIgnoreCase) || cleanVal.Equals("yes", StringComparison.OrdinalIgnoreCase);
                        break;
                    case "p":
                        infoValue.Pin = Convert.ToInt32(cleanVal);
                        break;
                    case "ur":
                        infoValue.UnreadMes = Convert.ToInt32(cleanVal);
                        break;
                    case "lm":
                        infoValue.LastMesId = Convert.ToInt32(cleanVal);
                        break;
                    case "um":
                        infoValue.FirstMesId = Convert.ToInt32(cleanVal);
                        break;
                    case "lmd":
                        // The date holds a two-digit year, month, day, hours, minutes and seconds,
                        // then an offset such as +03:00. AdjustToUniversal moves it to UTC before
                        // it is stored as text, so 15:00 with +03:00 is kept as 12:00.
                        var dt = DateTimeOffset.ParseExact(cleanVal, "yyMMddHHmmsszzz", AppData.Culture, DateTimeStyles.AllowWhiteSpaces | DateTimeStyles.AdjustToUniversal);
                        var utcDataTime = dt.UtcDateTime;
                        infoValue.Date = AppData.DataTimeToString(utcDataTime);
                        break;
                    case "lmt":
                        infoValue.LastMessage = ClearChatMessVal(val);
                        break;
                    case "am":
                        infoValue.LastRemoveMesId = Convert.ToInt32(cleanVal);
                        break;
                }
            }
        }
        return infoValue;
    }


    /// <summary>
    /// Handles one register line of the form type=info. The type before '=' is compared without
    /// regard to case. Chat, beacon and job lines take effect at once, while radio, group and
    /// dispatcher lines only reach the staging dictionaries. A null or empty message, a line
    /// without '=', or an unknown type changes nothing.
    /// </summary>
    public static void RegisterListParse(string message, bool overrideData = true)
    {
        if (string.IsNullOrEmpty(message))
            return;

        TryCatchMethod.ActionTryCatch(() =>
        {
            // hash is never filled here. It is passed to the group and dispatcher handlers as
            // their starting icon colour text.
            string hash = "";

            // Example: with IndexOverrideData 7, an overriding round tags its entries 8 and a
            // non-overriding round tags them 7. AddRadio then keeps a stored radio tagged 8 when a
            // later staged radio is tagged 7.
            long indexOverride = AppData.IndexOverrideData;
            if (overrideData)
                indexOverride++;

            RadioType radioType = new RadioType() { IndexOverride = indexOverride };

            int equalIndex = message.IndexOf('=');

            if (equalIndex == -1)
                return;

            string typeRegisters = message.Substring(0, equalIndex);

            // messageInfo is everything after the first '=', so values may contain more '=' signs.
            string messageInfo = message.Substring(equalIndex + 1, message.Length - (equalIndex + 1));

            bool state = true;

            if("registerChat".Equals(typeRegisters, StringComparison.OrdinalIgnoreCase))
            {
                var chatInfo = ParseChatInfo(messageInfo);
                AppData.CreateChatIfNeed(chatInfo);
                return;
            }
            // An unregisterChat line only needs its id item. ParseChatInfo ignores the rest, and
            // RemoveChat receives the number as text, or 0 when the id is missing.
            if ("unregisterChat".Equals(typeRegisters, StringComparison.OrdinalIgnoreCase))
            {
                var chatId = ParseChatInfo(messageInfo).ChatId.ToString();
                EventManager.RemoveChat?.Invoke(chatId);
                return;
            }
            // Beacon filter lines change AppData.BeaconsRegisterUUIDList, while beacon lines
            // change AppData.BeaconRegisterList.
            if ("registerBeaconFilter".Equals(typeRegisters, StringComparison.OrdinalIgnoreCase))
            {
                RegisterBeaconFilter(messageInfo);
                return;
            }
            if ("registerBeacon".Equals(typeRegisters, StringComparison.OrdinalIgnoreCase))
            {
                RegisterBeacon(messageInfo);
                return;
            }
            if ("unregisterBeacon".Equals(typeRegisters, StringComparison.OrdinalIgnoreCase))
            {
                UnregisterBeacon(messageInfo);
                return;
            }
            // Radio and group lines pass on the caller's overrideData and the shared radioType
            // with its IndexOverride tag.
            if ("registerRadio".Equals(typeRegisters, StringComparison.OrdinalIgnoreCase))
            {
                RegisterRadio(messageInfo, radioType, overrideData);
                return;
            }
            if ("registerGroup".Equals(typeRegisters, StringComparison.OrdinalIgnoreCase))
            {
                RegisterGroup(messageInfo, radioType, overrideData, hash);
                return;
            }
            if ("registerDispatcher".Equals(typeRegisters, StringComparison.OrdinalIgnoreCase))
            {
                // Dispatcher register and unregister lines always replace staged data, whatever
                // overrideData the caller passed.
                overrideData = true;
                RegisterDispatcher(messageInfo, radioType, overrideData, hash);
                return;
            }
            if ("unregisterBeaconFilter".Equals(typeRegisters, StringComparison.OrdinalIgnoreCase))
            {
                UnregisterBeaconFilter(messageInfo);
                return;
            }
            if ("unregisterRadio".Equals(typeRegisters, StringComparison.OrdinalIgnoreCase))
            {
                UnregisterRadio(messageInfo, radioType, overrideData);
                return;
            }
            if ("unregisterGroup".Equals(typeRegisters, StringComparison.OrdinalIgnoreCase))
            {
                UnregisterGroup(messageInfo, radioType, overrideData, hash);
                return;
            }
            if ("unregisterDispatcher".Equals(typeRegisters, StringComparison.OrdinalIgnoreCase))
            {
                overrideData = true;
                UnregisterDispatcher(messageInfo, radioType, overrideData, hash);
                return;
            }
            // Job status lines go to RegisterTask and UnregisterTask, which read a status name and
            // a value. Changed also sends registerJobStatus sections through this method.
            if ("registerJobStatus".Equals(typeRegisters, StringComparison.OrdinalIgnoreCase))
            {
                RegisterTask(messageInfo);
                return;
            }
            if ("unregisterJobStatus".Equals(typeRegisters, StringComparison.OrdinalIgnoreCase))
            {
                UnregisterTask(messageInfo);
                return;
            }
            // registerUser and unregisterUser lines identify dispatcher accounts by SipId
            // directly, while registerDispatcher lines give a console id in UserId.
            if ("registerUser".Equals(typeRegisters, StringComparison.OrdinalIgnoreCase))
            {
                RegisterDispatcherUser(messageInfo, radioType);
                return;
            }
            if ("unregisterUser".Equals(typeRegisters, StringComparison.OrdinalIgnoreCase))
            {
                UnregisterDispatcherUser(messageInfo, radioType, overrideData);
                return;
            }
        }
        );
    }

    /// <summary>
    /// Location requests and Check events carry no data that the client reads; they only fire their
    /// EventManager callbacks.
    /// </summary>
    static void LocationRequest(List<string> listMessage)
    {
        EventManager.LocationRequest?.Invoke();
    }


    static void LocationInfo(List<string> listMessage)
    {
    }

    static void Check(List<string> listMessage)
    {
        EventManager.Check?.Invoke();
    }

    /// <summary>
    /// Parses a party of the form type:id@name or type:id:name; for example radio:1001@Unit 5 gives
    /// Radio, "1001" and "Unit 5". The type prefix is lower-cased before comparison, and unknown
    /// prefixes give None. The refs are written only for parts that are present, so callers seed
    /// their defaults. Without a colon nothing changes, and without '@' or a second ':' only the id
    /// is set. Exceptions are swallowed, leaving whatever was already written.
    /// </summary>
    public static void ParseSourse(string valueMessage, ref string userId, ref TypeSwich userType, ref string userName, ref string dispId)
    {
        if (string.IsNullOrEmpty(valueMessage))
            return;

        int indexColon = valueMessage.IndexOf(":");
        // userState marks the user: prefix. That id is not mapped to a console below.
        bool userState = false;
        if (indexColon == -1)
            return;

        try
        {
            var typeStr = valueMessage.Substring(0, indexColon).ToLowerInvariant().Trim();
            switch (typeStr)
            {
                case "unknown":
                    userType = TypeSwich.unknown;
                    break;
                case "radio":
                    userType = TypeSwich.Radio;
                    break;
                case "group":
                    userType = TypeSwich.Group;
                    break;
                // A user: prefix yields the Dispatcher type but keeps the id as sent. Only a
                // dispatcher: prefix is translated below.
                case "user":
                    userState = true;
                    userType = TypeSwich.Dispatcher;
                    break;
                case "dispatcher":
                    userType = TypeSwich.Dispatcher;
                    break;
                case "phone":
                    userType = TypeSwich.Sip;
                    break;
                default:
                    userType = TypeSwich.None;
                    break;
            }

            valueMessage = valueMessage.Substring(indexColon + 1, valueMessage.Length - (indexColon + 1)).Trim();
            // '@' is the preferred separator between id and name. A second ':' is used only when
            // no '@' appears, so dispatcher:7:Desk and dispatcher:7@Desk parse the same way.
            var indexEnd = valueMessage.IndexOf("@");
            if (indexEnd == -1)
            {
                indexEnd = valueMessage.IndexOf(":");
            }

            // A value with neither separator is all id. An empty remainder leaves userId as it
            // was.
            if (indexEnd == -1)
            {
                if (valueMessage != null && valueMessage.Length > 0)
                {
                    userId = valueMessage;
                }
                return;
            }

            try
            {
                userId = valueMessage.Substring(0, indexEnd).Trim();
            }
            catch
            {
            }
            // The name is set only when text follows the separator, so radio:5@ leaves userName as
            // seeded.
            if (indexEnd + 1 < valueMessage.Length)
            {
                userName = valueMessage.Substring(indexEnd + 1, valueMessage.Length - (indexEnd + 1)).Trim();
            }
            // конвертируем пользователя:
            if (!userState)
            {
                if (userType == TypeSwich.Dispatcher || userType == TypeSwich.TrbonetSystem)
                {
                    // The console id is kept in dispId, and userId is replaced by the id that
                    // FindDispatcherByConsoleId returns for it.
                    dispId = userId;
                    userId = AppData.FindDispatcherByConsoleId(userId);
                }
            }
        }
        catch
        {
        }
    }


    /// <summary>
    /// Inspects a message passed with its session id. The first call stores the message's Call-ID
    /// in RegisterCallID. Later calls read the CSeq header and fire RefreshRegister when REGISTER
    /// appears after the start of its value; for example "CSeq: 12 REGISTER" has the value "12
    /// REGISTER", with REGISTER at index 3. Empty messages and session -1 are ignored.
    /// </summary>
    public static void OutPutMessage(string message, long sessionId)
    {
        if (string.IsNullOrEmpty(message) || sessionId == -1)
            return;

        TryCatchMethod.ActionTryCatch(() =>
        {
            List<string> listValue = new List<string>();
            if (string.IsNullOrEmpty(RegisterCallID))
            {
                RegisterCallID = ClearSymbols(ParseCallInfo(MessageStrParse(message), "Call-ID"));
            }
            else
            {
                string cseq = ClearSymbols(ParseCallInfo(MessageStrParse(message), "CSeq"));
                if (!string.IsNullOrEmpty(cseq) && cseq.IndexOf("REGISTER") > 0)
                {
                    EventManager.RefreshRegister?.Invoke();
                }
            }

        }
        );
    }
    private static void ParseServerVersion(List<string> list)
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            if (AppData.CurrentApp != AppType.MobileClient)
            {
                return;
            }
            var version = ParseVersionInfo(list);
            if (!string.IsNullOrEmpty(version))
            {
                version = version.Trim();
                if (EventManager.WarningTrbo != null)
                {
                    AppData.ServerVersion = version;
                    Version K510 = new Version("5.2.5.1");
                    Version nowV = new Version(version);
                    if (nowV.CompareTo(K510) < 0)
                    {
                        EventManager.WarningTrbo?.Invoke();
                    }
                    else
                    {
                        Version attachC = new Version("5.3.5.1889");
                        if (nowV.CompareTo(attachC) >= 0)
                        {
                            AppData.AttachCheck = true;
                        }
                    }
                }

            }
        }
        );
    }

    /// <summary>
    /// Replays a stored history section through the normal dispatcher. Every line is cleaned with
    /// ClearSymbols. Flag lines are appended for TextMessage to read: requestqueue=y always, and
    /// readempty=y when readEmpty is set. The caller's list is changed in place. A null or empty
    /// list, or one whose first line lacks the marker, is ignored.
    /// </summary>
    public static void InputRequestQueue(List<string> list = null, bool readEmpty = false)
    {
        if (list == null || list.Count == 0)
            return;

        TryCatchMethod.ActionTryCatch(() =>
        {
            string headerSource = list[0];

            int indexColon = headerSource.IndexOf("extention=");

            if (indexColon != -1)
            {
                int indexValue = "extention=".Length + indexColon;
                // The first line keeps only what follows the marker, so "extention=textMessage"
                // becomes textMessage and ActionParse reads it as the event name.
                list[0] = headerSource.Substring(indexValue, headerSource.Length - indexValue);

                for (int index = 0; index < list.Count; index++)
                {
                    list[index] = ClearSymbols(list[index]);
                }
                list.Add("requestqueue=y");
                if (readEmpty)
                {
                    list.Add("readempty=y");
                }
                Words["extention="]?.Invoke(list);
            }
        }
        );
    }
    /// <summary>
    /// Main entry for an incoming message. A 200 OK whose cseq is already in CseqHistory is dropped
    /// as a repeat, and a 100 Trying only fires MessageTrying; both checks look at the raw text and
    /// at the first line of list. After that, each "extention=" section is dispatched in turn. The
    /// caller may pass list already split; otherwise it is built here. It is used only for header
    /// checks, not for dispatch.
    /// </summary>
    public static void InputMessage(string message, long sessionId, List<string> list = null, string cseq = "")
    {

        if (string.IsNullOrEmpty(message) || sessionId == -1)
            return;

        try
        {
            if (message.Contains("SIP/2.0 200 OK") || (list != null && list.Count > 0 && list[0].Contains("SIP/2.0 200 OK")))
            {
                if (CseqHistory.ContainsCseq(cseq))
                    return;

            }
            if (message.Contains("SIP/2.0 100 Trying") || (list != null && list.Count > 0 && list[0].Contains("SIP/2.0 100 Trying")))
            {
                EventManager.MessageTrying?.Invoke(cseq);
                return;
            }
        }
        catch
        {
        }


        TryCatchMethod.ActionTryCatch(() =>
        {
            if (list == null)
                list = MessageStrParse(message);
        }
        );

        List<string> listMessage = new List<string>();
        TryCatchMethod.ActionTryCatch(() =>
        {
            // The version is parsed from the whole message's headers, and this repeats for each
            // message until a version is stored.
            if (string.IsNullOrEmpty(AppData.ServerVersion))
            {
                ParseServerVersion(list);
            }
            while (true)
            {
                // Each pass cuts message to the text after the next marker, so the loop ends once
                // no marker remains. A message without any marker dispatches nothing.
                int indexSourse = message.IndexOf("extention=");
                if (indexSourse == -1)
                    break;

                int indexValue = "extention=".Length + indexSourse;
                // _currentMessage keeps the text from this marker onward, later sections included,
                // for VoiceCall's timestamp lookup.
                _currentMessage = message;
                message = message.Substring(indexValue, message.Length - indexValue);

                indexSourse = message.IndexOf("extention=");
                // The section ends at the next marker, and each pass dispatches only its own lines.
                string mesVal = indexSourse == -1 ? message : message.Substring(0, indexSourse);
                listMessage = MessageStrParse(mesVal);
                TryCatchMethod.ActionTryCatch(() =>
                {
                    if (!AppData.SIPRegisterData)
                    {
                        // While no SIP registration data exists, a 603 on the message's first
                        // line, combined with "register" anywhere in this section, is reported as
                        // a register error along with the section's parsed settings. list[0] is
                        // the status line of the whole message, not the first line of the section.
                        if (listMessage.Count > 0 && list[0].Contains("603") && mesVal.ToLower().Contains("register"))
                        {
                            RegisterServerType value = ParseRegisterInfo(listMessage);
                            if (value != null)
                            {
                                EventManager.RegisterErrorEvent?.Invoke(value);
                            }
                        }
                    }

                }
                );
                // The session id is set right before dispatch, so handlers read the id of the
                // message they are parsing.
                _currentSessionId = sessionId;
                Words["extention="]?.Invoke(listMessage);

            }
        }
        );
    }

    /// <summary>
    /// Reports whether this cseq was already seen with the same Call-ID. A new pair is recorded and
    /// false is returned, so the first sighting gives false and the next identical one gives true.
    /// An empty cseq returns false and records nothing. Past 50 entries the oldest is removed, so a
    /// pair older than the last 50 counts as new again.
    /// </summary>
    static bool CseqContains(string cseq, string message)
    {
        bool returValue = false;
        TryCatchMethod.ActionTryCatch(() =>
        {
            if (string.IsNullOrEmpty(cseq))
                return;

            foreach (var c in _cseqMessages)
            {
                if (c.Cseq.Equals(cseq))
                {
                    if (c.Lenght == message.Length && c.CallID.Equals(message))
                    {
                        returValue = true;
                        return;
                    }
                }
            }
            _cseqMessages.Add(new CSEQMessageType()
            {
                Cseq = cseq,
                CallID = message,
                Lenght = message.Length
            });

            if (_cseqMessages.Count > 50)
            {
                _cseqMessages.RemoveAt(0);
            }
        }
        );
        return returValue;
    }
    /// <summary>
    /// Empties the staging dictionaries, the per-session invite data and the CSeq history. The
    /// AppData lists, TempState, MessagesQueue, WaiteMessages and RegisterCallID are left
    /// untouched.
    /// </summary>
    public static void ClearConnections()
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            RegisterRadiosList.Clear();
            RegisterGroupsList.Clear();
            RegisterDispatchersList.Clear();
            ListInviteInfo.Clear();
            _cseqMessages.Clear();
        }
        );
    }

    /// <summary>
    /// Clears exactly what ClearConnections clears.
    /// </summary>
    public static void ClearAll()
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            ClearConnections();
        }
        );
    }

    /// <summary>
    /// Removes NUL, CR, LF, tab and U+0001 anywhere in the text, then trims; for example " a\tb\r"
    /// becomes "ab". Null or empty input is returned unchanged. Lines from MessageStrParse can end
    /// with a line-break character, so values pass through here before use.
    /// </summary>
    public static string ClearSymbols(string text)
    {
        string clearText = text;
        TryCatchMethod.ActionTryCatch(() =>
        {
            if (!string.IsNullOrEmpty(clearText))
            {
                clearText = clearText.Replace("\0", "");
                clearText = clearText.Replace("\r", "");
                clearText = clearText.Replace("\n", "");
                clearText = clearText.Replace("\t", "");
                clearText = clearText.Replace("\u0001", "");
                clearText = clearText.Trim();
            }
        }
        );

        return clearText;
    }


    /// <summary>
    /// Returns the version from the first line that contains "Server:", taking the text after its
    /// last space; for example "Server: Node 5.3.1" gives "5.3.1". Substring keeps the space, and
    /// ClearSymbols trims it. Lines without the header are skipped, and the result is empty when no
    /// line has it.
    /// </summary>
    public static string ParseVersionInfo(List<string> messages)
    {
        string rVal = string.Empty;
        TryCatchMethod.ActionTryCatch(() =>
        {
            foreach (var messageItem in messages)
            {
                if (messageItem.Length == 0)
                    continue;

                if (messageItem.IndexOf("Server:") > -1)
                {
                    int endEqual = messageItem.ToLowerInvariant().LastIndexOf(" ");
                    if (endEqual > -1)
                    {
                        string value = messageItem.Substring(endEqual, messageItem.Length - endEqual);
                        value = ClearSymbols(value);
                        rVal = value;
                        return;
                    }

                    endEqual = messageItem.ToLowerInvariant().IndexOf("TRBOnet Enterprise".ToLowerInvariant());
                    if (endEqual > -1)
                    {
                        string value = messageItem.Substring(endEqual + "TRBOnet Enterprise".Length, messageItem.Length - (endEqual + 1 + "TRBOnet Enterprise".Length));

                        value = ClearSymbols(value);
                        rVal = value;
                        return;
                    }
                    endEqual = messageItem.ToLowerInvariant().IndexOf("TRBOnet Plus".ToLowerInvariant());
                    if (endEqual > -1)
                    {
                        string value = messageItem.Substring(endEqual + "TRBOnet Plus".Length, messageItem.Length - (endEqual + 1 + "TRBOnet Plus".Length));

                        value = ClearSymbols(value);
                        rVal = value;
                        return;
                    }
                }
            }
        }
        );
        return rVal;
    }

    /// <summary>
    /// Splits a line into tokens at spaces, keeping double-quoted text as one token; for example 5
    /// "Unit One" online gives 5, Unit One and online. prevEqual is the read cursor, and a quote
    /// found before the next space opens a quoted token. Returns null if anything throws, such as
    /// on a null message.
    /// </summary>
    public static List<string> ParseMesageInfo(string message)
    {
        try
        {
            char findChar = '"';
            char repChar = ' ';
            int prevEqual = 0;
            int indexEqual = -1;
            int startEqual = -1;
            List<string> result = new List<string>();
            bool resultEnd = true;

            while (resultEnd)
            {
                message = message.Trim();
                if (prevEqual >= message.Length)
                {
                    break;
                }

                indexEqual = message.IndexOf(findChar, prevEqual);
                startEqual = message.IndexOf(repChar, prevEqual);

                // Quoted token: the text between the quotes is taken, and "" gives an empty token.
                // The cursor then jumps two characters past the closing quote, skipping the quote
                // and one separator. A quote with no closing partner ends parsing and drops the
                // rest of the line.
                if (indexEqual != -1 && (startEqual == -1 || indexEqual < startEqual))
                {
                    prevEqual = indexEqual + 1;

                    if (prevEqual >= message.Length)
                        break;

                    indexEqual = message.IndexOf(findChar, prevEqual);

                    if (indexEqual == -1)
                        break;

                    int lengthEqual = indexEqual - prevEqual;

                    string value = "";
                    if (lengthEqual != 0)
                    {
                        value = message.Substring(prevEqual, lengthEqual);
                    }
                    prevEqual = indexEqual + 2;

                    result.Add(value);

                    continue;
                }
                // No space left: the rest of the line, trimmed, becomes the last token. Nothing is
                // added when it is blank.
                if (startEqual == -1)
                {
                    string strLenght = message.Substring(prevEqual, message.Length - prevEqual);
                    if (!string.IsNullOrEmpty(strLenght))
                        strLenght = strLenght.Trim();
                    if (!string.IsNullOrEmpty(strLenght) && strLenght.Length > 0)
                        result.Add(strLenght);

                    break;
                }

                // startEqual moves to the last space of a run, and the token runs up to that
                // space. With single spaces, a b gives a and b. With a run of two, the token keeps
                // one space at its end, so "a  b" gives "a " and b.
                while (true)
                {
                    int nextStath = startEqual + 1;
                    if (message.Length > nextStath && message[nextStath] == repChar)
                    {
                        startEqual++;
                        continue;
                    }
                    break;
                }
                int lenght = startEqual - prevEqual;

                string value2;
                value2 = "";
                if (lenght != 0)
                {
                    value2 = message.Substring(prevEqual, startEqual - prevEqual);
                }

                // The cursor moves past the last space of the run.
                prevEqual = startEqual + 1;

                result.Add(value2);
            }

            return result;
        }
        catch
        {
            return null;
        }
    }


    /// <summary>
    /// Splits text into lines at each run of CR and LF characters. A line keeps every character of
    /// the run except the last, so "a\r\nb" gives "a\r" and "b", and "a\n\nb" gives "a\n" and "b";
    /// callers therefore clean values with ClearSymbols or Trim. Empty pieces are skipped, and the
    /// text after the last break becomes the final line. An exception, such as from a null message,
    /// returns null.
    /// </summary>
    public static List<string> MessageStrParse(string message)
    {
        try
        {
            List<string> rVal = new List<string>();
            int startIndex = 0, newLinesIndex;

            while (true)
            {
                newLinesIndex = -1;
                for (int i = startIndex; i < message.Length; i++)
                {
                    if (message[i] == '\r' || message[i] == '\n')
                    {
                        newLinesIndex = i;

                        // newLinesIndex walks to the last break character of the run, so the next
                        // line starts after the whole run.
                        while (true)
                        {
                            int nextSymbol = newLinesIndex + 1;

                            if (nextSymbol < message.Length && (message[nextSymbol] == '\r' || message[nextSymbol] == '\n'))
                            {
                                newLinesIndex++;
                                continue;
                            }
                            break;
                        }

                        string strVal = message.Substring(startIndex, newLinesIndex - (startIndex));
                        if (!string.IsNullOrEmpty(strVal))
                            rVal.Add(strVal);

                        startIndex = newLinesIndex + 1;
                        break;
                    }
                }

                // A message that ends in line breaks finishes here. Otherwise the text after the
                // last break is added as the final line.
                if (startIndex >= message.Length)
                    return rVal;
                if (newLinesIndex == -1)
                {
                    var str = message.Substring(startIndex, message.Length - startIndex);
                    rVal.Add(str);
                    return rVal;
                }
            }
        }
        catch
        {
            return null;
        }
    }


    /// <summary>
    /// Stages a radio as unregistered under its SipId; a line without an id is ignored. A staged
    /// entry under the same key is replaced when overrideData is set, or when its IndexOverride is
    /// below AppData.IndexOverrideData. Otherwise the staged entry stays.
    /// </summary>
    static void UnregisterRadio(string messageInfo, RadioType radioType, bool overrideData)
    {
        ParseUserInfo(messageInfo, ref radioType, TypeSwich.Radio, true);

        radioType.State = RadioState.Unregister;

        string key = radioType.SipId;
        if (string.IsNullOrEmpty(key))
            return;
        RegisterRadiosList.AddOrUpdate(key, radioType, (exKey, exVal) =>
        {
            if (overrideData || exVal.IndexOverride < AppData.IndexOverrideData)
            {
                radioType.IndexUpdate = exVal.IndexUpdate++;
                exVal = radioType;
            }
            return exVal;
        });
    }



    /// <summary>
    /// Builds an icon file stem. Hyphens are removed and radios get an icon_ prefix, so ab-12
    /// becomes icon_ab12 for a radio and ab12 for anything else. ParseUserInfo wraps the stem as
    /// table_Item_Icons/&lt;stem&gt;.png. Empty input gives an empty stem.
    /// </summary>
    private static string GetPathIco(string path, TypeSwich type)
    {
        if (string.IsNullOrEmpty(path))
            return string.Empty;
        path = path.Replace("-", "");
        if (type == TypeSwich.Radio)
            path = "icon_" + path;
        return path;
    }

    /// <summary>
    /// Stages a group as unregistered. The key joins SipId and TargetSystem through CreateGroupKey,
    /// so one id on two systems stays two entries. Unregistering the home group also switches its
    /// state off. The staged entry gets an icon from DataImageBase, and the same replacement rule
    /// as UnregisterRadio applies.
    /// </summary>
    static void UnregisterGroup(string messageInfo, RadioType radioType, bool overrideData, string colorIco)
    {
        TryCatchMethod.ActionTryCatch(() =>
         {
             ParseUserInfo(messageInfo, ref radioType, TypeSwich.Group, true);

             radioType.State = RadioState.Unregister;

             string key = CustomizeData.CreateGroupKey(radioType.SipId, radioType.TargetSystem);

             if (string.IsNullOrEmpty(key))
                 return;

             if (AppData.HomeGroup == key)
             {
                 AppData.SetHomeGroupState(false, AppData.HomeGroup);
             }

             radioType.IcoPath = DataImageBase.GetIco(key, TypeSwich.Group, ref colorIco);

             RegisterGroupsList.AddOrUpdate(key, radioType, (exKey, exVal) =>
             {
                 if (overrideData || exVal.IndexOverride < AppData.IndexOverrideData)
                 {
                     radioType.IndexUpdate = exVal.IndexUpdate++;
                     exVal = radioType;
                 }
                 return exVal;
             });
         });
    }

    /// <summary>
    /// Stages the loss of one dispatcher console. The line gives the console id in UserId, which
    /// FindDispatcherByConsoleId maps to the SipId used as the key; an unmapped console is ignored.
    /// The console is recorded with State false, and DispatcherState recomputes the entry's state.
    /// When merging is allowed, consoles the staged entry lacks are added, and consoles it already
    /// has keep their staged values.
    /// </summary>
    static void UnregisterDispatcher(string messageInfo, RadioType radioType, bool overrideData, string colorIco)
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            ParseUserInfo(messageInfo, ref radioType, TypeSwich.Dispatcher, false);
            if (!string.IsNullOrEmpty(radioType.UserId))
            {
                radioType.SipId = AppData.FindDispatcherByConsoleId(radioType.UserId);
            }

            if (string.IsNullOrEmpty(radioType.SipId))
                return;

            if (radioType.Dispatchers.ContainsKey(radioType.UserId))
            {
                radioType.Dispatchers[radioType.UserId].State = false;
            }
            else
            {
                radioType.Dispatchers.Add(radioType.UserId, new DispatchersType() { State = false });
            }
            radioType.State = DispatcherState(radioType);

            // System entries get the system icon kind; other dispatchers get the dispatcher kind.
            radioType.IcoPath = DataImageBase.GetIco(radioType.SipId, radioType.System ? TypeSwich.TrbonetSystem : TypeSwich.Dispatcher, ref colorIco);

            RegisterDispatchersList.AddOrUpdate(radioType.SipId, radioType, (exKey, exVal) =>
            {
                if (overrideData || exVal.IndexOverride < AppData.IndexOverrideData)
                {
                    foreach (var disp in radioType.Dispatchers)
                    {
                        if(!exVal.Dispatchers.ContainsKey(disp.Key))
                            exVal.Dispatchers.Add(disp.Key, disp.Value);
                    }
                    exVal.IndexUpdate = exVal.IndexUpdate++;
                }
                return exVal;
            });
        });
    }

    /// <summary>
    /// Stages a registered radio under its SipId, replacing a staged entry under the same rule as
    /// UnregisterRadio. The radio's state comes only from the parsed line.
    /// </summary>
    static void RegisterRadio(string messageInfo, RadioType radioType, bool overrideData)
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            ParseUserInfo(messageInfo, ref radioType, TypeSwich.Radio, true);

            string key = radioType.SipId;

            if (string.IsNullOrEmpty(key))
                return;

            RegisterRadiosList.AddOrUpdate(key, radioType, (exKey, exVal) =>
            {
                if (overrideData || exVal.IndexOverride < AppData.IndexOverrideData)
                {
                    radioType.IndexUpdate = exVal.IndexUpdate++;
                    exVal = radioType;
                }
                return exVal;
            });
        }
        );
    }

    /// <summary>
    /// Stages a registered group. State is set to Active before parsing, so a line without a state
    /// item, or an old-format line with fewer than five tokens, stays active. A parsed state
    /// overrides it.
    /// </summary>
    static void RegisterGroup(string messageInfo, RadioType radioType, bool overrideData, string colorIco)
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            radioType.State = RadioState.Active;
            ParseUserInfo(messageInfo, ref radioType, TypeSwich.Group, true);

            string key = CustomizeData.CreateGroupKey(radioType.SipId, radioType.TargetSystem);

            if (string.IsNullOrEmpty(key))
                return;

            radioType.IcoPath = DataImageBase.GetIco(key, TypeSwich.Group, ref colorIco);
            RegisterGroupsList.AddOrUpdate(key, radioType, (exKey, exVal) =>
            {
                if (overrideData || exVal.IndexOverride < AppData.IndexOverrideData)
                {
                    radioType.IndexUpdate = exVal.IndexUpdate++;
                    exVal = radioType;
                }

                return exVal;
            });
        });
    }

    /// <summary>
    /// Stages a dispatcher account as unregistered under its SipId, with a newly computed icon,
    /// using the same replacement rule as UnregisterRadio.
    /// </summary>
    static void UnregisterDispatcherUser(string messageInfo, RadioType radioType, bool overrideData)
    {
        ParseUserInfo(messageInfo, ref radioType, TypeSwich.Dispatcher, true);

        radioType.State = RadioState.Unregister;
        string colorIco1 = "";
        radioType.IcoPath = DataImageBase.GetIco(radioType.SipId, radioType.System ? TypeSwich.TrbonetSystem : TypeSwich.Dispatcher, ref colorIco1);
        RegisterDispatchersList.AddOrUpdate(radioType.SipId, radioType, (exKey, exVal) =>
        {
            if (overrideData || exVal.IndexOverride < AppData.IndexOverrideData)
            {
                radioType.IndexUpdate = exVal.IndexUpdate++;
                exVal = radioType;
            }
            return exVal;
        });
    }

    /// <summary>
    /// Fills radioType from one register value and returns the same object. From protocol version
    /// 30 the value is a semicolon list of key:value items; for example i:1001;n:"Unit
    /// 5";s:online,gps sets SipId 1001, UserName Unit 5, State Active and GPS true. Keys are
    /// case-sensitive, and a bad item is skipped on its own. Older versions send space-separated
    /// tokens whose meaning depends on their position and on type. registerUser decides whether an
    /// id names the account (SipId) or a dispatcher console (UserId).
    /// </summary>
    public static RadioType ParseUserInfo(string messageInfo, ref RadioType radioType, TypeSwich type, bool registerUser = true)
    {
        // The format is chosen by AppData.CurrentProtocolVersion, not by any version inside the
        // value being parsed.
        if (AppData.CurrentProtocolVersion >= 30)
        {
            var data = messageInfo.Split(';');

            foreach (var itemData in data)
            {
                try
                {
                    // Only the first colon splits the item, so values keep any later colons.
                    var indexObl = itemData.IndexOf(':');
                    if (indexObl == -1)
                    {
                        continue;
                    }
                    var key = itemData.Substring(0, indexObl);
                    var val = itemData.Substring(indexObl + 1, itemData.Length - (indexObl + 1));
                    val = ClearSymbols(val);
                    // Values have their quotes and backslashes removed before use.
                    var cleanVal = ClearChatTextVal(val);
                    switch (key)
                    {
                        // For alarm settings, t is an integer time, 0 when it is not numeric. For
                        // every other type, t is the role.
                        case "t":
                            if (type == TypeSwich.Alarm)
                            {
                                var time = 0;
                                TryCatchMethod.ActionTryCatch(() =>
                                {
                                    time = Convert.ToInt32(cleanVal);
                                });
                                radioType.Time = time;
                            }
                            else
                                radioType.Role = cleanVal;
                            break;
                        case "p":
                            radioType.Phone = cleanVal;
                            break;
                        // The icon item becomes a path under table_Item_Icons; for example ab-12
                        // for a radio gives table_Item_Icons/icon_ab12.png.
                        case "ic":
                            var ico = GetPathIco(cleanVal, type);
                            radioType.IcoPath = "table_Item_Icons/" + ico + ".png";
                            break;
                        case "l":
                            radioType.MapInfo = cleanVal;
                            break;
                        case "i":
                        case "id":
                            if (!registerUser)
                            {
                                radioType.UserId = cleanVal;
                            }
                            else
                            {
                                radioType.SipId = cleanVal;
                            }
                            break;
                        // An order item that is not a number leaves SortedIndex at 99999.
                        case "o":
                            radioType.SortedIndex = 99999;
                            try
                            {
                                int sotedValue = Convert.ToInt32(cleanVal);
                                radioType.SortedIndex = sotedValue;
                            }
                            catch
                            {
                            }
                            break;
                        // For alarm settings, a holds the allowed actions in lower case, and
                        // ParseButtons searches them for start, stop and reset. For other types, y
                        // means Active and any other value means Unregister.
                        case "a":
                            if (type != TypeSwich.Alarm)
                                radioType.State = cleanVal.ToLower() == "y" ? RadioState.Active : RadioState.Unregister;
                            else
                                radioType.Actions = cleanVal.ToLower();
                            break;
                        case "n":
                        case "name":
                            radioType.UserName = cleanVal;
                            break;
                        case "b":
                            // Beacon ids pass through LocationConvertor.GetBeaconID before they
                            // are stored. Old-format token 5 and LocationChanged use the same
                            // conversion.
                            string beaconUUID = LocationConvertor.GetBeaconID(cleanVal);
                            radioType.BeaconId = beaconUUID;
                            break;
                        case "si":
                            radioType.TargetSystem = cleanVal;
                            break;
                        case "sn":
                            radioType.ServerName = cleanVal;
                            break;
                        // For tasks, s carries the status name, stored in MapInfo, where
                        // RegisterTask and UnregisterTask read it. Otherwise each flag is a
                        // substring test on the lower-cased value: online gives Active (else
                        // Unregister), alarm sets Alarm, gps sets GPS, beacon sets Beacon, and
                        // System is set when the value contains y. For example online,alarm gives
                        // Active and Alarm true.
                        case "s":
                            if (type == TypeSwich.Task)
                            {
                                radioType.MapInfo = cleanVal;
                                break;
                            }
                            radioType.Alarm = false;
                            radioType.State = RadioState.Disconnect;
                            radioType.State = cleanVal.ToLower().Contains("online") ? RadioState.Active : RadioState.Unregister;
                            radioType.Alarm = cleanVal.ToLower().Contains("alarm");
                            radioType.System = cleanVal.ToLower().Contains("y");
                            radioType.GPS = cleanVal.ToLower().Contains("gps");
                            radioType.Beacon = cleanVal.ToLower().Contains("beacon");
                            break;
                        case "r":
                        case "role":
                            radioType.Role = cleanVal;
                            break;
                        // ui and userid always set SipId, even on dispatcher lines where i went to
                        // UserId, so one line can carry both ids.
                        case "ui":
                        case "userid":
                            radioType.SipId = cleanVal;
                            break;
                        // DisableAll runs first, so only the services named in this item stay on.
                        // Tokens are comma-separated and must match exactly; for example
                        // v,text,location enables Voice, Text and Location. A token with spaces
                        // around it is not recognised.
                        case "sr":
                        case "services":
                            try
                            {
                                radioType.RegisterServices.DisableAll();
                                var registerServices = cleanVal.Split(',');
                                foreach (var serviceItem in registerServices)
                                {
                                    switch (serviceItem)
                                    {
                                        case "v":
                                        case "voice":
                                            radioType.RegisterServices.Voice = true;
                                            break;
                                        case "t":
                                        case "text":
                                            radioType.RegisterServices.Text = true;
                                            break;
                                        case "l":
                                        case "location":
                                            radioType.RegisterServices.Location = true;
                                            break;
                                        case "i":
                                        case "indoor":
                                            radioType.RegisterServices.Indoor = true;
                                            break;
                                        case "j":
                                        case "job":
                                            radioType.RegisterServices.Job = true;
                                            break;
                                        case "s":
                                        case "sos":
                                            radioType.RegisterServices.Sos = true;
                                            break;
                                        case "w":
                                        case "watch":
                                            radioType.RegisterServices.Watch = true;
                                            break;
                                        case "a":
                                        case "action":
                                            radioType.RegisterServices.Actions = true;
                                            break;
                                    }
                                }
                            }
                            catch
                            {
                            }

                            break;
                        // Call types follow the same rule: p, pd, pv, t and g, or their long
                        // names. For example g,pd enables group calls and private full-duplex
                        // calls.
                        case "sv":
                        case "voiceservices":
                            try
                            {
                                radioType.VoiceServices.DisableAll();
                                var supportedServices = cleanVal.Split(',');
                                foreach (var serviceItem in supportedServices)
                                {
                                    switch (serviceItem)
                                    {
                                        case "p":
                                        case "privatehalfduplexcalls":
                                            radioType.VoiceServices.PrivateHalfDuplexCalls = true;
                                            break;
                                        case "pd":
                                        case "privatefullduplexcalls":
                                            radioType.VoiceServices.PrivateFullDuplexCalls = true;
                                            break;
                                        case "pv":
                                        case "privatevideocalls":
                                            radioType.VoiceServices.PrivateVideoCalls = true;
                                            break;
                                        case "t":
                                        case "phonecalls":
                                            radioType.VoiceServices.PhoneCalls = true;
                                            break;
                                        case "g":
                                        case "groupcalls":
                                            radioType.VoiceServices.GroupCalls = true;
                                            break;
                                    }
                                }

                            }
                            catch
                            {
                            }
                            break;
                    }

                }
                catch
                {

                }



            }

        }
        else
        {
            // Older format: tokens from ParseMesageInfo are read by position. Unknown types and
            // extra tokens are ignored.
            List<string> user = ParseMesageInfo(messageInfo);

            for (int indexInfo = 0; indexInfo < user.Count; indexInfo++)
            {
                string valueMess = user[indexInfo];
                switch (type)
                {
                    // Dispatcher tokens: 0 is an id, 1 is the name, and 2 is the SipId when
                    // registerUser is false or the role otherwise. For a console line such as c7
                    // Desk 1001, this gives UserId c7 and SipId 1001.
                    case TypeSwich.Dispatcher:

                        switch (indexInfo)
                        {
                            case 0:
                                radioType.SipId = valueMess;
                                if (!registerUser)
                                {
                                    radioType.UserId = valueMess;
                                }
                                break;
                            case 1:
                                radioType.UserName = valueMess;
                                break;
                            case 2:
                                if (!registerUser)
                                {
                                    radioType.SipId = valueMess;
                                }
                                else
                                {
                                    radioType.Role = valueMess;
                                }
                                break;
                        }

                        break;
                    // Radio tokens, in order: id, name, status (Active when it contains online),
                    // location, icon stem and beacon id.
                    case TypeSwich.Radio:
                        switch (indexInfo)
                        {
                            case 0:
                                radioType.SipId = valueMess;
                                break;
                            case 1:
                                radioType.UserName = valueMess;
                                break;
                            case 2:
                                radioType.State = valueMess.ToLower().Contains("online") ? RadioState.Active : RadioState.Unregister;
                                break;
                            case 3:
                                radioType.MapInfo = valueMess;
                                break;
                            case 4:
                                var ico = GetPathIco(valueMess, TypeSwich.Radio);
                                radioType.IcoPath = "table_Item_Icons/" + ico + ".png";
                                break;
                            case 5:
                                string beaconUUID = LocationConvertor.GetBeaconID(valueMess);
                                radioType.BeaconId = beaconUUID;
                                break;
                        }
                        break;
                    // Task tokens: the status name goes into MapInfo and the value into UserName,
                    // matching the protocol 30 s and n items.
                    case TypeSwich.Task:
                        switch (indexInfo)
                        {
                            case 0:
                                radioType.MapInfo = valueMess;
                                break;
                            case 1:
                                radioType.UserName = valueMess;
                                break;
                        }

                        break;
                    // Beacon tokens: the first id goes to both SipId and UserId, a second token
                    // replaces SipId, then come name and location. When SipId is not a version
                    // number, RegisterBeacon falls back on UserId, which still holds the first
                    // token.
                    case TypeSwich.Beacon:
                        switch (indexInfo)
                        {
                            case 0:
                                radioType.SipId = valueMess;
                                radioType.UserId = valueMess;
                                break;
                            case 1:
                                radioType.SipId = valueMess;
                                break;
                            case 2:
                                radioType.UserName = valueMess;
                                break;
                            case 3:
                                radioType.MapInfo = valueMess;
                                break;
                        }

                        break;
                    // Group tokens: id, name, target system, server name, state and sort order.
                    // Only the exact text Offline makes the group Unregister.
                    case TypeSwich.Group:
                        switch (indexInfo)
                        {
                            case 0:
                                radioType.SipId = valueMess;
                                break;
                            case 1:
                                radioType.UserName = valueMess;
                                break;
                            case 2:
                                radioType.TargetSystem = valueMess;
                                break;
                            case 3:
                                radioType.ServerName = valueMess;
                                break;
                            case 4:
                                bool state = true;
                                TryCatchMethod.ActionTryCatch(() =>
                                {
                                    state = !valueMess.Equals("Offline");
                                });
                                radioType.State = state ? RadioState.Active : RadioState.Unregister;
                                break;
                            case 5:
                                radioType.SortedIndex = 99999;
                                try
                                {
                                    int sotedValue = Convert.ToInt32(valueMess);
                                    radioType.SortedIndex = sotedValue;
                                }
                                catch
                                {
                                }
                                break;
                        }
                        break;
                }
            }
        }
        return radioType;
    }

    /// <summary>
    /// Stages a dispatcher account from a registerUser line, keyed by SipId. It starts as
    /// Disconnect, and only a system account is Active. If an entry is already staged, only its
    /// Role and System are updated, and everything else it holds is kept.
    /// </summary>
    static void RegisterDispatcherUser(string messageInfo, RadioType radioType)
    {
        ParseUserInfo(messageInfo, ref radioType, TypeSwich.Dispatcher);

        radioType.State = RadioState.Disconnect;

        string colorIco = "";

        radioType.IcoPath = DataImageBase.GetIco(radioType.SipId, TypeSwich.Dispatcher, ref colorIco);
        if (radioType.System)
        {
            radioType.State = RadioState.Active;
        }

        RegisterDispatchersList.AddOrUpdate(radioType.SipId, radioType, (exKey, exVal) =>
        {
            exVal.Role = radioType.Role;
            exVal.System = radioType.System;
            return exVal;
        });
    }

    /// <summary>
    /// Stages a registered dispatcher console, with UserId holding the console id and SipId the
    /// account; a line without SipId is ignored. The console is marked online and given a copy of
    /// the parsed voice services. A staged entry for the same account is always merged: missing
    /// consoles are added, IndexUpdate rises, and its state is recomputed from the incoming entry.
    /// </summary>
    static void RegisterDispatcher(string messageInfo, RadioType radioType, bool overrideData, string colorIco)
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            ParseUserInfo(messageInfo, ref radioType, TypeSwich.Dispatcher, false);
            if (string.IsNullOrEmpty(radioType.SipId))
                return;
            if (radioType.Dispatchers.ContainsKey(radioType.UserId))
            {
                radioType.Dispatchers[radioType.UserId].State = true;
            }
            else
            {
                radioType.Dispatchers.Add(radioType.UserId, new DispatchersType() { State = true, VoiceServices = new RadioVoiceServices() });
            }
            // The console gets a new services object with the flags copied, so later changes to
            // radioType.VoiceServices do not reach it.
            radioType.Dispatchers[radioType.UserId].VoiceServices = new RadioVoiceServices()
            {
                GroupCalls = radioType.VoiceServices.GroupCalls,
                PhoneCalls = radioType.VoiceServices.PhoneCalls,
                PrivateFullDuplexCalls = radioType.VoiceServices.PrivateFullDuplexCalls,
                PrivateHalfDuplexCalls = radioType.VoiceServices.PrivateHalfDuplexCalls,
                PrivateVideoCalls = radioType.VoiceServices.PrivateVideoCalls,
            };
                

            // The console was just marked online, so DispatcherState gives Active.
            radioType.State = DispatcherState(radioType);

            radioType.IcoPath = DataImageBase.GetIco(radioType.SipId, radioType.System ? TypeSwich.TrbonetSystem : TypeSwich.Dispatcher, ref colorIco);

            RegisterDispatchersList.AddOrUpdate(radioType.SipId, radioType, (exKey, exVal) =>
            {
                exVal.IndexUpdate++;
                foreach (var disp in radioType.Dispatchers)
                {
                    if (!exVal.Dispatchers.ContainsKey(disp.Key))
                        exVal.Dispatchers.Add(disp.Key, disp.Value);
                }

                exVal.State = DispatcherState(radioType);
                radioType.IcoPath = DataImageBase.GetIco(radioType.SipId, exVal.System ? TypeSwich.TrbonetSystem : TypeSwich.Dispatcher, ref colorIco);
                return exVal;
            });
        }
        );
    }

    /// <summary>
    /// Publishes the staging dictionaries in the order radios, groups, dispatchers, and empties
    /// each one, even if it held nothing. Each step has its own wrapper, so a failure in one does
    /// not stop the others.
    /// </summary>
    public static void UpdateUsersInfo()
    {

        TryCatchMethod.ActionTryCatch(() =>
        {
            if (RegisterRadiosList.Count > 0)
            {
                AddRadio(RegisterRadiosList);
            }
            RegisterRadiosList.Clear();
        });

        TryCatchMethod.ActionTryCatch(() =>
        {
            if (RegisterGroupsList.Count > 0)
            {
                AddGroup(RegisterGroupsList);
            }
            RegisterGroupsList.Clear();
        });

        TryCatchMethod.ActionTryCatch(() =>
        {
            if (RegisterDispatchersList.Count > 0)
            {
                AddDispatcher(RegisterDispatchersList);
            }
            RegisterDispatchersList.Clear();
        });
    }

    /// <summary>
    /// Merges staged groups into AppData.GroupList by group key. A new key adds the staged object
    /// itself. An existing entry gets IndexUpdate raised, and its name, icon, server name, state
    /// and sort index are copied only when any of them differ. AddGroupAction fires per group,
    /// UpdateHomeGroup fires when the key is the home group, and AddGroupActionList fires once with
    /// all keys.
    /// </summary>
    static void AddGroup(ConcurrentDictionary<string, RadioType> list)
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            List<string> listUniqueKey = new List<string>();
            foreach (var item in list)
            {
                TryCatchMethod.ActionTryCatch(() =>
                {
                    RadioType valueList = item.Value;

                    string key = "";
                    // Groups are keyed by id and target system, the same key the staging step
                    // used.
                    key = CustomizeData.CreateGroupKey(valueList.SipId.ToString(), valueList.TargetSystem);
                    listUniqueKey.Add(key);

                    if (valueList.State != RadioState.Active)
                    {
                        if (AppData.GroupList.ContainsKey(key))
                        {
                            var one = new MessageKeyType();
                            one.UniqueKey = key;
                            one.UserName = valueList.UserName;
                            one.TypeUser = TypeSwich.Group;
                        }
                    }

                    var messageKey = new MessageKeyType() { UniqueKey = key, TypeUser = TypeSwich.Group, UserName = valueList.UserName };

                    AppData.GroupList.AddOrUpdate(key, valueList, (exKey, valueGroup) =>
                    {
                        valueGroup.IndexUpdate++;
                        if (valueGroup.UserName == valueList.UserName && valueGroup.IcoPath == valueList.IcoPath && valueGroup.ServerName == valueList.ServerName && valueGroup.State == valueList.State && valueGroup.SortedIndex == valueList.SortedIndex)
                            return valueGroup;
                        valueGroup.UserName = valueList.UserName;
                        valueGroup.IcoPath = valueList.IcoPath;
                        valueGroup.ServerName = valueList.ServerName;
                        valueGroup.State = valueList.State;
                        valueGroup.SortedIndex = valueList.SortedIndex;

                        return valueGroup;
                    });
                    EventManager.AddGroupAction?.Invoke(messageKey);
                    if (!string.IsNullOrEmpty(AppData.HomeGroup) && key.Equals(AppData.HomeGroup))
                    {
                        EventManager.UpdateHomeGroup?.Invoke();
                    }
                });
            }
            if(EventManager.AddGroupActionList != null && listUniqueKey.Count > 0)
            {
                EventManager.AddGroupActionList(listUniqueKey);
            }
        });
    }

    /// <summary>
    /// Returns Active when the entry is a system account or any of its consoles is online, and
    /// Disconnect otherwise. For example consoles {c1: off, c2: on} give Active, and an empty
    /// console map gives Disconnect.
    /// </summary>
    static RadioState DispatcherState(RadioType dispatcher)
    {
        RadioState rVal = RadioState.Disconnect;
        TryCatchMethod.ActionTryCatch(() =>
        {
            if (dispatcher.System)
            {
                rVal = RadioState.Active;
                return;
            }
            foreach (var disp in dispatcher.Dispatchers)
            {
                if (disp.Value.State)
                {
                    rVal = RadioState.Active;
                    break;
                }
            }
        });
        return rVal;
    }

    /// <summary>
    /// Merges staged dispatchers into AppData.DispatcherList by SipId. For an existing entry,
    /// online consoles are added or replaced and offline ones removed. An Unregister entry forces
    /// Unregister; otherwise DispatcherState recomputes the state. These changes are made on the
    /// stored object before the comparison, so a change in state alone is kept but does not raise
    /// IndexUpdate. AddDispatcherActionList receives every staged SipId, changed or not.
    /// </summary>
    static void AddDispatcher(ConcurrentDictionary<string, RadioType> list)
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            foreach (var item in list)
            {
                TryCatchMethod.ActionTryCatch(() =>
                {
                    AppData.DispatcherList.AddOrUpdate(item.Value.SipId, item.Value, (exKey, valueDispatcher) =>
                    {
                        var count = valueDispatcher.Dispatchers.Count;
                        foreach (var disp in item.Value.Dispatchers)
                        {
                            if (disp.Value.State)
                            {
                                if (valueDispatcher.Dispatchers.ContainsKey(disp.Key))
                                {
                                    valueDispatcher.Dispatchers[disp.Key] = disp.Value;
                                }
                                else
                                {
                                    valueDispatcher.Dispatchers.Add(disp.Key, disp.Value);
                                }
                            }
                            else if (valueDispatcher.Dispatchers.ContainsKey(disp.Key))
                            {
                                valueDispatcher.Dispatchers.Remove(disp.Key);
                            }
                        }

                        if (item.Value.State == RadioState.Unregister)
                        {
                            valueDispatcher.State = RadioState.Unregister;
                        }
                        else
                        {
                            valueDispatcher.State = DispatcherState(valueDispatcher);
                        }

                        // If the name, icon, console count and voice services are unchanged, the
                        // stored entry is kept as it now is. Otherwise only non-empty names, icons
                        // and ids overwrite the stored ones, while the voice services are always
                        // replaced.
                        if (valueDispatcher.UserName == item.Value.UserName && valueDispatcher.IcoPath == item.Value.IcoPath && count == valueDispatcher.Dispatchers.Count && valueDispatcher.VoiceServices.GetAllStr() == item.Value.VoiceServices.GetAllStr())
                            return valueDispatcher;
                        valueDispatcher.IndexUpdate++;
                        if (!string.IsNullOrEmpty(item.Value.UserName))
                        {
                            valueDispatcher.UserName = item.Value.UserName;
                        }
                        if (!string.IsNullOrEmpty(item.Value.IcoPath))
                        {
                            valueDispatcher.IcoPath = item.Value.IcoPath;
                        }
                        if (!string.IsNullOrEmpty(item.Value.SipId))
                        {
                            valueDispatcher.SipId = item.Value.SipId;
                        }
                        valueDispatcher.VoiceServices = item.Value.VoiceServices;
                        return valueDispatcher;
                    });
                    EventManager.AddDispatcherAction?.Invoke(new MessageKeyType() {UniqueKey = item.Value.SipId, TypeUser = TypeSwich.Dispatcher  });
                }
                );
            }
            if(EventManager.AddDispatcherActionList != null)
            {
                List<string> removeUkyes = new List<string>();
                foreach (var dispItem in list.Values)
                {
                    removeUkyes.Add(dispItem.SipId.ToString());
                }
                EventManager.AddDispatcherActionList(removeUkyes);
            }
        }
        );
    }

    /// <summary>
    /// Merges staged radios into AppData.RadioList by SipId. A new radio is added as a copy that
    /// carries the Favorite flag from AppData.Favorites; an existing one is updated in place.
    /// newInfo records whether any radio was added or changed, and only then does
    /// AddRadioActionList fire. AddRadioAction fires for every staged radio.
    /// </summary>
    static void AddRadio(ConcurrentDictionary<string, RadioType> list)
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            bool newInfo = false;
            foreach (var item in list)
            {
                TryCatchMethod.ActionTryCatch(() =>
                {
                    var itemValue = item.Value;
                    string key = itemValue.SipId.ToString();
                    bool favoriteState = AppData.Favorites.Contains(key);
                    var newRadioValue = new RadioType()
                    {
                        IcoPath = itemValue.IcoPath,
                        UserName = itemValue.UserName,
                        MapInfo = itemValue.MapInfo,
                        SipId = itemValue.SipId,
                        State = itemValue.State,
                        BeaconId = itemValue.BeaconId,
                        IndexOverride = itemValue.IndexOverride,
                        Favorite = favoriteState,
                        RegisterServices = itemValue.RegisterServices,
                        VoiceServices = itemValue.VoiceServices,
                        Alarm = itemValue.Alarm
                    };
                    RadioType oldRadioValue = null;
                    // Whether the key existed is read before the upsert, because AddOrUpdate does
                    // not report which path it took, and a new radio still needs its beacon link
                    // below.
                    var containsKey = AppData.RadioList.TryGetValue(key, out oldRadioValue);

                    AppData.RadioList.AddOrUpdate(key, newRadioValue, (exKey, valueRadio) =>
                    {
                        // A stored entry with a higher IndexOverride is newer than the staged one
                        // and wins; for example stored 5 against staged 4 leaves the stored radio
                        // untouched.
                        if (itemValue.IndexOverride < valueRadio.IndexOverride)
                            return valueRadio;

                        AppData.RadioList[key].IndexUpdate++;
                        // If nothing visible differs, only the IndexOverride is adopted, so the
                        // next round compares against the newer tag.
                        if (valueRadio.IcoPath == itemValue.IcoPath &&
                            valueRadio.UserName == itemValue.UserName &&
                            valueRadio.MapInfo == itemValue.MapInfo &&
                            valueRadio.BeaconId == itemValue.BeaconId && 
                            valueRadio.State == itemValue.State &&
                            valueRadio.Alarm == itemValue.Alarm &&
                            valueRadio.RegisterServices.GetAllStr() == itemValue.RegisterServices.GetAllStr() &&
                            valueRadio.VoiceServices.GetAllStr() == itemValue.VoiceServices.GetAllStr()
                            )
                        {
                            AppData.RadioList[key].IndexOverride = itemValue.IndexOverride;
                            return valueRadio;
                        }

                        string oldBeaconId = valueRadio.BeaconId;
                        valueRadio.UserName = itemValue.UserName;
                        valueRadio.IcoPath = itemValue.IcoPath;
                        valueRadio.MapInfo = itemValue.MapInfo;
                        valueRadio.SipId = itemValue.SipId;

                        valueRadio.State = itemValue.State;
                        valueRadio.Alarm = itemValue.Alarm;
                        valueRadio.BeaconId = itemValue.BeaconId;
                        valueRadio.IndexOverride = itemValue.IndexOverride;
                        valueRadio.RegisterServices = itemValue.RegisterServices;
                        valueRadio.VoiceServices = itemValue.VoiceServices;
                        newInfo = true;
                        // The radio moves from its old beacon's radio list to the new one.
                        // UpdateBeaconsRadios ignores a beacon that did not change.
                        UpdateBeaconsRadios(itemValue.SipId, oldBeaconId, itemValue.BeaconId);
                        return valueRadio;
                    });

                    if (!containsKey)
                    {
                        newInfo = true;
                        UpdateBeaconsRadios(itemValue.SipId, string.Empty, itemValue.BeaconId);
                    }

                    MessageKeyType messageKey = new MessageKeyType() { UniqueKey = key, UserName = newRadioValue.UserName, TypeUser = TypeSwich.Radio };
                    EventManager.AddRadioAction?.Invoke(messageKey);

                    // A radio with a beacon also refreshes that beacon's view.
                    if (!string.IsNullOrEmpty(itemValue.BeaconId))
                    {
                        EventManager.UpdateBeacon?.Invoke( itemValue.BeaconId);
                    }
                });
            }
            if (newInfo && EventManager.AddRadioActionList != null)
            {
                List<string> removeUkyes = new List<string>();
                foreach (var radioItem in list.Values.ToList())
                {
                    removeUkyes.Add(radioItem.SipId.ToString());
                }
                EventManager.AddRadioActionList?.Invoke(removeUkyes);
            }
        }
        );
    }

    /// <summary>
    /// Handles delivery and attachment notices for text messages. Key=value lines are read without
    /// regard to case. The chat is found from the source key, or from a temporary id built from
    /// requestId and the first message id, and a chatId line overrides both. Then the attachment
    /// data, the reported state and the notify kind are applied to the stored message, and each
    /// change saves the message and fires an EventManager callback.
    /// </summary>
    static void TextMessageNotify(List<string> listMessage)
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            // The first line is the event name. It is removed so the scan starts at the data, and
            // this changes the caller's list.
            listMessage.RemoveAt(0);
            string notifyValue = string.Empty;
            string stateValue = string.Empty;
            MessageKeyType messageKey = new MessageKeyType();
            string messageKeyId = string.Empty;
            string userID = string.Empty;
            TypeSwich typeUser = TypeSwich.None;
            string userName = string.Empty;
            string dispId = string.Empty;
            int requestId = 0;
            List<int> messageId = new List<int>();
            long chatId = 0;
            List<string> attaches = new List<string>();
            string reason = string.Empty;
            long expiredMinTime = -1;
            ChatInfoType chatInfo = null;


            if (listMessage.Count > 0)
            {
                foreach (var mess in listMessage)
                {
                    var messageStr = mess;

                    // The loop uses break, not continue: a line without '=' ends the scan, and the
                    // lines after it are not read. Lines with an empty value are skipped.
                    int indexColon = messageStr.IndexOf("=");
                    if (indexColon == -1)
                        break;

                    string key = messageStr.Substring(0, indexColon).Trim();
                    string valueMess = string.Empty;

                    if (messageStr.Length > indexColon + 1)
                    {
                        valueMess = messageStr.Substring(indexColon + 1, messageStr.Length - (indexColon + 1)).Trim();


                        bool validMesage = true;
                        if ("state".Equals(key, StringComparison.OrdinalIgnoreCase))
                        {
                            TryCatchMethod.ActionTryCatch(() =>
                            {
                                stateValue = valueMess;
                            });
                        }
                        else if ("expiredmintime".Equals(key, StringComparison.OrdinalIgnoreCase))
                        {
                            TryCatchMethod.ActionTryCatch(() =>
                            {
                                expiredMinTime = Convert.ToInt32(valueMess);
                            });
                        }
                        else if ("reason".Equals(key, StringComparison.OrdinalIgnoreCase))
                        {
                            TryCatchMethod.ActionTryCatch(() =>
                            {
                                reason = valueMess;
                            });
                        }
                        else if ("notify".Equals(key, StringComparison.OrdinalIgnoreCase))
                        {
                            TryCatchMethod.ActionTryCatch(() =>
                            {
                                notifyValue = valueMess;
                            });
                        }
                        else if ("source".Equals(key, StringComparison.OrdinalIgnoreCase))
                        {
                            TryCatchMethod.ActionTryCatch(() =>
                            {
                                // Only a group source includes its name in the key; other sources
                                // are keyed by id alone.
                                ParseSourse(valueMess, ref userID, ref typeUser, ref userName, ref dispId);

                                string key2 = "";
                                key2 = CustomizeData.CreateGroupKey(userID, typeUser == TypeSwich.Group ? userName : string.Empty);

                                messageKey = new MessageKeyType() { UniqueKey = key2, TypeUser = typeUser, UserName = userName, DispId = dispId };
                                messageKeyId = CustomizeData.GetMessageId(messageKey);
                            });
                        }
                        else if ("requestid".Equals(key, StringComparison.OrdinalIgnoreCase))
                        {
                            requestId = 0;
                            TryCatchMethod.ActionTryCatch(() =>
                            {
                                requestId = Convert.ToInt32(valueMess);
                            });
                        }
                        else if ("messageid".Equals(key, StringComparison.OrdinalIgnoreCase))
                        {
                            TryCatchMethod.ActionTryCatch(() =>
                            {
                                // messageid may list several ids separated by commas. Entries that
                                // are not numbers are skipped.
                                string[] messageStrings = valueMess.Split(',');
                                foreach (var messageStr2 in messageStrings)
                                {
                                    try
                                    {
                                        messageId.Add(Convert.ToInt32(messageStr2));
                                    }
                                    catch
                                    {
                                    }
                                }
                            });
                        }
                        else if ("chatid".Equals(key, StringComparison.OrdinalIgnoreCase))
                        {
                            TryCatchMethod.ActionTryCatch(() =>
                            {
                                chatId = Convert.ToInt32(valueMess);
                            });
                        }
                        else if ("registerChat".Equals(key, StringComparison.OrdinalIgnoreCase))
                        {
                            // A registerChat item supplies the chat id and the description passed
                            // to OverrideChatId.
                            TryCatchMethod.ActionTryCatch(() =>
                            {
                                chatInfo = ParseChatInfo(valueMess);
                                chatId = chatInfo.ChatId;
                            });
                        }
                        else if ("attach".Equals(key, StringComparison.OrdinalIgnoreCase))
                        {
                            attaches.Add(valueMess);
                        }
                    }
                }
                // messageIndex is the first message id as text, or empty. messageIndex2 starts as
                // "0" and becomes the local id from OverrideMessageId when the chat exists.
                string messageIndex = string.Empty;
                string messageIndex2 = "0";
                if (messageId.Count > 0)
                {
                    messageIndex = messageId[0].ToString();
                    messageIndex2 = messageId[0].ToString();
                }
                

                // Without a source, AppData.GetTempChatId derives the chat key from requestId and
                // the first message id.
                if (string.IsNullOrEmpty(messageKeyId))
                {
                    messageKeyId = AppData.GetTempChatId(requestId, messageIndex);
                }

                // A positive chat id wins. When OverrideChatId accepts the remap, SetTempChatId
                // links the earlier key to the real id.
                if (chatId > 0)
                {
                    if(AppData.OverrideChatId(messageKeyId, chatId.ToString(), chatInfo))
                    {
                        AppData.SetTempChatId(messageKeyId, chatId.ToString());
                    }
                    messageKeyId = chatId.ToString();
                }

                MesagesUserType userChat = AppData.GetChat(messageKeyId);
                if (userChat != null)
                {
                    messageIndex2 = AppData.OverrideMessageId(messageId.Count > 0 ? messageId[0] : 0, requestId, messageKeyId);
                }

                MessageType getMessage = null;
                // When the chat is missing, GetMessage on the null chat throws and is caught,
                // which leaves getMessage null.
                if (!string.IsNullOrEmpty(messageKeyId))
                    try
                    {
                        getMessage = userChat.GetMessage(messageIndex);
                    }
                    catch (Exception)
                    {
                    }

                OpenFileResultType attachInfoValue = null;
                // Only the last attachment that parses is kept; parse failures are ignored.
                foreach (var item in attaches)
                {
                    try
                    {
                        attachInfoValue = ParseAttach(item);
                    }
                    catch
                    {
                    }
                }
                if (attachInfoValue != null && getMessage != null)
                {
                    bool saveMessageAttchment = false;
                    // A message with an empty attachment slot adopts the reported UUID. From
                    // protocol 28 the attachment is also registered by chat and message id.
                    if (getMessage.Attachment.EmptyAttach)
                    {
                        getMessage.Attachment.AttachUUID = attachInfoValue.AttachUUID;
                        if (AppData.CurrentProtocolVersion >= 28)
                        {
                            AppData.AddMessageAttachState(attachInfoValue.AttachUUID, chatId.ToString(), messageIndex, getMessage.ISender);
                        }
                    }
                    // The attachment state is copied only when the section has no state line,
                    // because a state line describes the message state instead.
                    if (string.IsNullOrEmpty(stateValue))
                    {
                        saveMessageAttchment = true;
                        getMessage.Attachment.State = attachInfoValue.State;
                    }
                    // Data in the notice fills the attachment content and its preview flag. Any
                    // change saves the message and fires SaveMessage and FileAsk.
                    if (!string.IsNullOrEmpty(attachInfoValue.DataValue))
                    {
                        saveMessageAttchment = true;
                        getMessage.Attachment.DataValue = attachInfoValue.DataValue;
                        getMessage.Attachment.Preview = attachInfoValue.Preview;
                    }
                    if (saveMessageAttchment)
                    {
                        userChat.AddMessage(messageIndex, getMessage);
                        EventManager.SaveMessage?.Invoke(messageKeyId, messageIndex);
                        EventManager.FileAsk?.Invoke(messageKeyId, messageIndex);
                    }
                }


                if (!string.IsNullOrEmpty(stateValue))
                {
                    // A Sending state, which received and unknown words map to, drops the pending
                    // sending-state entry (except in the SOS app) and starts the upload of the
                    // message's attachment.
                    MessageState state = GetChatState(stateValue.ToLower());
                    if (state == MessageState.Sending)
                    {
                        // The sending-state key combines the local message id and requestId.
                        long key = AppData.GetSendingId(messageIndex2, requestId);

                        if (AppData.CurrentApp != AppType.SOS)
                        {
                            if (AppData.MessageSendingState.ContainsKey(key))
                            {
                                AppData.MessageSendingState.Remove(key);
                            }
                        }
                        EventManager.AddDataDownloadAction?.Invoke(DataSessionType.Upload, messageKeyId, getMessage.Attachment);
                    }
                    // Each reported id updates its message. When the message is not stored yet,
                    // the state is kept in TempState under messageIndex so it can be applied
                    // later.
                    foreach (var indexItem in messageId)
                    {
                        if (string.IsNullOrEmpty(messageKeyId))
                        {
                            // Without a chat key, each message id resolves its own chat.
                            messageIndex = indexItem.ToString();

                            messageKeyId = AppData.GetTempChatId(requestId, messageIndex);

                            userChat = AppData.GetChat(messageKeyId);
                            if (userChat != null)
                                getMessage = userChat.GetMessage(messageIndex);
                        }

                        if (getMessage == null)
                        {
                            if (!string.IsNullOrEmpty(messageIndex))
                            {
                                if (!TempState.ContainsKey(messageIndex))
                                {
                                    TempState.Add(messageIndex, state);
                                }
                                else
                                {
                                    TempState[messageIndex] = state;
                                }
                            }
                            continue;
                        }

                        // A late Sending does not undo an earlier Delivered or Read: the stored
                        // state is used instead, and the TempState entry is removed.
                        if (state == MessageState.Sending)
                        {
                            if (TempState.ContainsKey(messageIndex))
                            {
                                MessageState valueState = TempState[messageIndex];
                                if (valueState == MessageState.Delivered || valueState == MessageState.Read)
                                {
                                    state = valueState;
                                }
                                TempState.Remove(messageIndex);
                            }
                        }
                        getMessage.MessageState = state;

                        getMessage.ActualInfo = true;
                        userChat.AddMessage(messageIndex, getMessage);


                        EventManager.SaveMessage?.Invoke(messageKeyId, messageIndex);

                        EventManager.MessageAsk?.Invoke(messageKeyId, messageIndex);

                    }
                }

                // The attach notices drop one more line, then hand all collected attach values to
                // the attachment updaters. The delivered notices find the message by id, or by
                // requestId when no id was sent, and record the state and reason.
                switch (notifyValue.ToLowerInvariant())
                {
                    case "attachready":
                        listMessage.RemoveAt(0);
                        AttachEventVer11(FileStateType.NeedDownload, attaches);
                        break;

                    case "attachuploading":
                        listMessage.RemoveAt(0);
                        AttachEventVer11(FileStateType.Uploading, attaches);
                        break;

                    case "attachfailed":
                        listMessage.RemoveAt(0);
                        AttachEventVer11(FileStateType.NotExist, attaches);
                        break;

                    case "attachstate":
                        listMessage.RemoveAt(0);
                        AttachEventVer12(attaches);
                        break;

                    case "messagedelivered":
                        userChat = AppData.GetChat(messageKeyId);
                        if (userChat == null)
                        {
                            break;
                        }
                        messageIndex = GetMessageUUID(messageKeyId, requestId, messageIndex);
                        if (string.IsNullOrEmpty(messageIndex))
                            break;
                        getMessage = userChat.GetMessage(messageIndex);
                        getMessage.MessageState = MessageState.Delivered;

                        getMessage.Reason = reason;
                        getMessage.ActualInfo = true;
                        userChat.AddMessage(messageIndex, getMessage);
                        EventManager.SaveMessage?.Invoke(messageKeyId, messageIndex);
                        EventManager.MessageAsk?.Invoke(messageKeyId, messageIndex);
                        break;

                    case "messagenotdelivered":
                        userChat = AppData.GetChat(messageKeyId);
                        if (userChat == null)
                        {
                            break;
                        }
                        messageIndex = GetMessageUUID(messageKeyId, requestId, messageIndex);
                        if (string.IsNullOrEmpty(messageIndex))
                            break;
                        getMessage = userChat.GetMessage(messageIndex);
                        getMessage.MessageState = MessageState.NotDelivered;
                        getMessage.Reason = reason;
                        userChat.AddMessage(messageIndex, getMessage);
                        EventManager.SaveMessage?.Invoke(messageKeyId, messageIndex);
                        EventManager.MessageAsk?.Invoke(messageKeyId, messageIndex);
                        break;
                }


            }

            // ExpiredTime fires whenever the section carried a numeric expiredmintime other than
            // -1.
            if (expiredMinTime != -1)
            {
                EventManager.ExpiredTime?.Invoke(expiredMinTime);
            }

        }
        );
    }


    /// <summary>
    /// Parses one attachment description. From protocol 28 it is a semicolon list of key:value
    /// items; for example i:ab12;n:photo.jpg;s:2048;st:exists gives AttachUUID ab12, FileName
    /// photo.jpg, Size 2048 and State NeedDownload. Quotes are removed from values, and later items
    /// overwrite earlier ones. Older versions send uuid:filename, with state Exists from version 11
    /// and Upload before it. Empty input gives null. An item without a colon throws out of the
    /// method, and both callers catch this.
    /// </summary>
    private static OpenFileResultType ParseAttach(string input)
    {
        if (string.IsNullOrEmpty(input))
        {
            return null;
        }

        var result = new OpenFileResultType();
        if (AppData.CurrentProtocolVersion >= 28)
        {
            string[] splitMessage = input.Split(';');
            if (splitMessage.Length == 0)
                return result;

            result = new OpenFileResultType();
            foreach (string item in splitMessage)
            {
                // Only the text between the first and second colon is taken as the value, so a
                // value that contains a colon is cut at that colon.
                string[] messageInfo = item.Split(':');
                if (messageInfo.Length == 0)
                    continue;

                string value = messageInfo[1];
                value = value.Replace("\"", "");

                string key = messageInfo[0];
                bool emptyKey = true;
                if (key.Equals("i", StringComparison.OrdinalIgnoreCase) || key.Equals("id", StringComparison.OrdinalIgnoreCase))
                {
                    result.AttachUUID = value;
                }
                else if (key.Equals("n", StringComparison.OrdinalIgnoreCase) || key.Equals("name", StringComparison.OrdinalIgnoreCase))
                {
                    result.FileName = value;
                }
                else if (key.Equals("s", StringComparison.OrdinalIgnoreCase) || key.Equals("size", StringComparison.OrdinalIgnoreCase))
                {
                    result.Size = Convert.ToInt32(value);
                }
                else if (key.Equals("u", StringComparison.OrdinalIgnoreCase) || key.Equals("uploadId", StringComparison.OrdinalIgnoreCase))
                {
                    result.AttachUUID = value;
                }
                else if (key.Equals("st", StringComparison.OrdinalIgnoreCase) || key.Equals("state", StringComparison.OrdinalIgnoreCase))
                {
                    result.State = ParseAttachState(value);
                }
                else if (key.Equals("r", StringComparison.OrdinalIgnoreCase) || key.Equals("reason", StringComparison.OrdinalIgnoreCase))
                {
                    result.Reason = value;
                }
                else if (key.Equals("d", StringComparison.OrdinalIgnoreCase) || key.Equals("data", StringComparison.OrdinalIgnoreCase))
                {
                    result.DataValue = messageInfo[1];
                    result.Preview = false;
                    result.State = FileStateType.Downloaded;
                }
                else if (key.Equals("dp", StringComparison.OrdinalIgnoreCase) || key.Equals("dataPreview", StringComparison.OrdinalIgnoreCase))
                {
                    result.DataValue = messageInfo[1];
                    result.Preview = true;
                }
            }
        }
        else
        {
            string[] messageInfo = input.Split(':');
            if (messageInfo.Length == 0)
                return null;

            string value = messageInfo[1];
            string key = messageInfo[0];
            FileStateType state = AppData.CurrentProtocolVersion >= 11 ? FileStateType.Exists : FileStateType.Upload;
            result.AttachUUID = key;
            result.FileName = value;
            result.State = state;
        }


        return result;
    }

    /// <summary>
    /// Maps a server state word to a message state, ignoring case. received and unknown words give
    /// Sending, delivered and deliveredall give Delivered, readed and readedall give Read, and
    /// error gives Failure.
    /// </summary>
    public static MessageState GetChatState(string stateValue)
    {
        MessageState state = MessageState.Sending;
        switch (stateValue.ToLower())
        {
            case "received":
                state = MessageState.Sending;
                break;
            case "delivered":
                state = MessageState.Delivered;
                break;
            case "deliveredall":
                state = MessageState.Delivered;
                break;
            case "readed":
                state = MessageState.Read;
                break;
            case "readedall":
                state = MessageState.Read;
                break;
            case "error":
                state = MessageState.Failure;
                break;
        }
        return state;
    }


    /// <summary>
    /// Finds the key of a message within a chat. With no uuid, the message is looked up by
    /// requestId. A missing chat, or a uuid the chat does not hold, gives an empty string, which
    /// the delivery handlers treat as nothing to update.
    /// </summary>
    public static string GetMessageUUID(string idKey, long requestId, string uuid)
    {
        MesagesUserType chat = AppData.GetChat(idKey);
        if (chat != null)
        {
            if (string.IsNullOrEmpty(uuid))
            {
                return chat.FindByRequestId(requestId);
            }
            else if (chat.GetMessage(uuid) == null)
            {
                return string.Empty;
            }
            return uuid;
        }
        return string.Empty;
    }

    /// <summary>
    /// Maps an attachment state word, ignoring case. exists gives NeedDownload, uploading gives
    /// Uploading, notexists gives NotExist, and waiting or any unknown word gives Processing.
    /// </summary>
    static FileStateType ParseAttachState(string stateStr)
    {
        var state = FileStateType.Processing;
        switch (stateStr.ToLowerInvariant())
        {
            case "exists":
                state = FileStateType.NeedDownload;
                break;
            case "waiting":
                state = FileStateType.Processing;
                break;
            case "uploading":
                state = FileStateType.Uploading;
                break;
            case "notexists":
                state = FileStateType.NotExist;
                break;
        }
        return state;
    }
    /// <summary>
    /// Applies per-file states from entries of the form state!uuid:filename; for example
    /// exists!AB12:photo.jpg sets attachment ab12 to NeedDownload. The UUID is lower-cased. Without
    /// a colon, reading the filename throws, and the UUID becomes the text before the first '.', as
    /// with exists!ab12.jpg. SaveAttachesState fires once if any file became NotExist or
    /// NeedDownload.
    /// </summary>
    static void AttachEventVer12(List<string> listAttach)
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            bool saveAttaches = false;
            foreach (var attachInfo in listAttach)
            {
                TryCatchMethod.ActionTryCatch(() =>
                {
                    var splitAttachFile = attachInfo.Split('!');
                    string state = splitAttachFile[0];
                    int indexFileNameStart = attachInfo.IndexOf("!");
                    string value = attachInfo.Substring(indexFileNameStart + 1, attachInfo.Length - (indexFileNameStart + 1)).Trim();
                    var splitInfo = value.Split(':');
                    OpenFileResultType resultValueOrigin = null;
                    try
                    {
                        resultValueOrigin = new OpenFileResultType() { FileName = splitInfo[1], AttachUUID = splitInfo[0].ToLowerInvariant().Trim() };
                    }
                    catch
                    {
                        splitInfo = value.Split('.');
                        string uuid = splitInfo[0];
                        resultValueOrigin = new OpenFileResultType() { FileName = "", AttachUUID = uuid.ToLowerInvariant().Trim() };
                    }
                    FileStateType fileState = ParseAttachState(state);
                    if (fileState == FileStateType.NotExist || fileState == FileStateType.NeedDownload)
                    {
                        saveAttaches = true;
                    }
                    if (resultValueOrigin != null)
                    {
                        resultValueOrigin.State = fileState;
                    }
                    AppData.UpdateMessageAttachState(resultValueOrigin.AttachUUID, fileState);
                }
                );
            }
            if (saveAttaches)
            {
                EventManager.SaveAttachesState?.Invoke("");
            }
        });

    }
    /// <summary>
    /// Older notices: every listed attachment gets the same state, and each id is the text before
    /// its first colon.
    /// </summary>
    static void AttachEventVer11(FileStateType state, List<string> listAttaches)
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            foreach (var attachInfo in listAttaches)
            {
                TryCatchMethod.ActionTryCatch(() =>
                {
                    var idUrl = attachInfo.Split(':')[0];
                    AppData.UpdateMessageAttachState(idUrl, state);
                }
               );

            }
        }
        );
    }


    /// <summary>
    /// Stores one incoming or history message in its chat. The conversation party is the target
    /// when one is given, and the sender otherwise. Each attachment becomes its own message row,
    /// and a message without attachments gets one row. The first row that updates the view carries
    /// the text and message id; both are then reset, so further rows hold only attachments.
    /// Messages older than the history limit are not stored. The chat must already exist, and
    /// TextMessage creates it first.
    /// </summary>
    public static void AddTextMessage(string id, string userMessage, DateTime dTime, string userRadioID, string userRadioName,
        TypeSwich typeRadioUser, string targetSystem, TypeSwich targetTypeUser, string targetUserID, List<string> attachFiles
        , string targetUserName, bool alertAlarm, int messageId, string replyUUID, MessageState state, bool requestQueue, bool readEmpty)
    {

        TryCatchMethod.ActionTryCatch(() =>
        {

            TypeSwich typeUser = TypeSwich.None;
            string userName = "";
            bool ver11 = AppData.CurrentProtocolVersion >= 28;
            typeUser = targetTypeUser == TypeSwich.None ? typeRadioUser : targetTypeUser;
            var userID = targetTypeUser == TypeSwich.None ? userRadioID : targetUserID;
            userName = targetTypeUser == TypeSwich.None ? userRadioName : targetUserName;
            var messPath = CustomizeData.CreateGroupKey(userID, targetSystem);
            string colorIco = "";
            DataImageBase.GetIco(messPath, typeUser, ref colorIco);


            // Radios and untyped parties are keyed without a name.
            if (typeUser == TypeSwich.None || typeUser == TypeSwich.Radio)
                userName = "";

            var keyValue = new MessageKeyType() { UniqueKey = messPath, TypeUser = typeUser, UserName = userName };

            bool isMessageSender = AppData.MySelf(keyValue);// this message from this radio

            int countValue = 0;

            Dictionary<string, OpenFileResultType> generatedAttaches = new Dictionary<string, OpenFileResultType>();
            if (attachFiles != null)
            {
                foreach (string item in attachFiles)
                {
                    OpenFileResultType innerAttachInfo = null;
                    try
                    {
                        innerAttachInfo = ParseAttach(item);
                    }
                    catch
                    {

                    }
                    if (innerAttachInfo != null)
                    {
                        generatedAttaches.Add(countValue.ToString(), innerAttachInfo);
                        countValue++;
                    }
                }
            }
            MesagesUserType chat = AppData.GetChat(id);
            if (chat == null)
            {
                return;

            }
            // The chat's attachment history map is reset for every incoming message.
            chat.AttachesChatBoxHistory = new Dictionary<string, OpenFileResultType>();
            // countIndex is the number of attachments, or 1 for a message without any; for example
            // two files give two rows.
            int countIndex = generatedAttaches.Count > 0 ? generatedAttaches.Count : 1;
            OpenFileResultType attachInfo = null;

            // Age is measured from the corrected current time, and a message older than
            // MessageLeaveHistory is dropped. A Delivered state lowers the unread count. From
            // protocol 28 the message is also queued for removal under the numeric chat id; a chat
            // id that is not numeric skips that step.
            var needRemoveMessage = AppData.NeedRemoveMessage(AppData.CorrectTimeDt - dTime, (int)AppData.MessageLeaveHistory);
            if (needRemoveMessage)
            {
                if (state == MessageState.Delivered)
                {
                    chat.CountNewMessage--;
                }
                
                if (ver11)
                {
                    try
                    {
                        AppData.AddRemoveMessage(Convert.ToInt32(id), messageId);
                    }
                    catch
                    {
                    }
                }

                return;
            }
            for (var indexCount = 0; indexCount < countIndex; indexCount++)
            {
                if (generatedAttaches.Count > 0)
                {
                    attachInfo = generatedAttaches.Values.ElementAt(indexCount);
                }

                var newTime = AppData.DataTimeToString(dTime);
                var newMessage = new MessageType()
                {
                    ActualInfo = true,
                    MessageText = userMessage,
                    Date = newTime,
                    ISender = isMessageSender,
                    MessageState = state,
                    UserRadioID = userRadioID,
                    UserRadioName = userRadioName,
                    UserRadioType = typeRadioUser,
                    AlertAlarm = alertAlarm,
                    ReplyUUID = replyUUID,
                    Attachment = attachInfo,
                };
                // The UUID is set only from a positive id.
                if (messageId > 0)
                {
                    newMessage.UUID = messageId.ToString();
                }


                // A stored message with the same UUID is updated rather than added again. If its
                // state is unchanged, the view is not updated unless its attachment changes.
                var getMessage = chat.GetMessage(newMessage.UUID);
                bool updateForm = true;
                bool updateError = true;
                if (getMessage != null)
                {
                    if (getMessage.MessageState == state)
                    {
                        updateForm = false;
                    }

                    getMessage.ActualInfo = true;

                    // updateError decides whether the attachment fields are copied. They are not
                    // copied when either side lacks an attachment, nor when a stored large file is
                    // our own or already transferred.
                    OpenFileResultType resultValue = getMessage.Attachment;
                    if (resultValue == null || newMessage.Attachment == null)
                    {
                        updateError = false;
                    }
                    else if (getMessage.Attachment.ExistBigFile)
                    {
                        if (getMessage.ISender || resultValue.State == FileStateType.Downloaded || resultValue.State == FileStateType.Uploaded)
                        {
                            updateError = false;
                        }
                    }
                    if (updateError)
                    {
                        // Our own message that is still Processing is shown as NotExist.
                        if (newMessage.Attachment != null && newMessage.Attachment.State == FileStateType.Processing && newMessage.ISender)
                        {
                            newMessage.Attachment.State = FileStateType.NotExist;
                        }
                        updateForm = true;

                        getMessage.Attachment.AttachUUID = newMessage.Attachment.AttachUUID;


                        getMessage.Attachment.State = newMessage.Attachment.State;
                        getMessage.Attachment.Size = newMessage.Attachment.Size;
                        getMessage.Attachment.FileName = newMessage.Attachment.FileName;
                        if (!string.IsNullOrEmpty(newMessage.Attachment.DataValue))
                        {
                            getMessage.Attachment.DataValue = newMessage.Attachment.DataValue;
                        }
                    }
                    // The new row reuses the stored attachment object.
                    newMessage.Attachment = getMessage.Attachment;
                }

                bool validMessage = true;
                // From protocol 28, outside history loading, if the chat already holds messages
                // but its last stored id is below LastMessageId, the message is not stored. Only
                // the preview (the text, or the file name when the text is empty) and
                // LastMessageId change, and SaveMessage is skipped.
                if (AppData.CurrentProtocolVersion >= 28 && !requestQueue && chat.GetCount > 0 && chat.GetLastIntID < chat.LastMessageId)
                {
                    chat.LastMessageId = messageId;
                    chat.LastMessage = string.IsNullOrEmpty(userMessage) ? attachInfo.FileName : userMessage;
                    validMessage = false;
                }
                else
                {
                    // LastMessageId only moves forward.
                    if (chat.LastMessageId < messageId)
                    {
                        chat.LastMessageId = messageId;
                    }
                    chat.AddMessage(newMessage.UUID, newMessage, true, requestQueue, readEmpty, id);
                }

                TryCatchMethod.ActionTryCatch(() =>
                {
                    // chat.Date advances to the message time when the message is newer. A chat
                    // date that does not parse leaves it unchanged.
                    DateTime dTime2 = DateTime.Parse(chat.Date, AppData.Culture);
                    var secondDate = (dTime - dTime2).TotalSeconds;
                    if (secondDate > 0)
                    {
                        chat.Date = newTime;
                    }
                });

                if (updateForm)
                {
                    // History rows are only queued for SendEventMessageRange. Live rows raise the
                    // unread count for delivered messages from others, fire NewMessage, fire
                    // SaveMessage when the row was stored, and show a notification when the chat
                    // is not muted. From protocol 28 the count and the notification need a
                    // positive message id.
                    if (requestQueue)
                    {
                        AddMessageToRange(id, messageId);
                    }
                    else
                    {
                        if (!isMessageSender)
                        {
                            if (!ver11 || messageId > 0)
                            {
                                if (state == MessageState.Delivered)
                                {
                                    chat.CountNewMessage++;
                                }
                            }
                        }

                        EventManager.NewMessage?.Invoke(id, newMessage.UUID);
                        if (validMessage)
                        {
                            EventManager.SaveMessage?.Invoke(id, newMessage.UUID);
                        }
                        if (!chat.Mute)
                        {
                            if (!ver11 || messageId > 0)
                            {
                                EventManager.NotificationShowMessage?.Invoke(keyValue, id, newMessage, userName);
                            }
                        }
                    }


                    // Attachments are registered with the chat id and the message UUID.
                    if (attachInfo != null)
                    {
                        AppData.AddMessageAttachState(attachInfo.AttachUUID, id, newMessage.UUID, newMessage.ISender);
                    }
                    messageId = 0;
                    userMessage = string.Empty;
                }
            }
        }
        );
    }

    /// <summary>
    /// Records a history message id for a chat once; duplicates are ignored.
    /// </summary>
    public static void AddMessageToRange(string chatId, int messageId)
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            if (!MessagesQueue.ContainsKey(chatId))
            {
                MessagesQueue.Add(chatId, new List<int>());
            }
            if (!MessagesQueue[chatId].Contains(messageId))
            {
                MessagesQueue[chatId].Add(messageId);
            }
        });
    }

    /// <summary>
    /// Drops the pending history ids of every chat.
    /// </summary>
    public static void ClearMessageRange()
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            MessagesQueue.Clear();
        });
    }

    /// <summary>
    /// Finishes a history request. The query is marked completed once and must contain
    /// chatId=&lt;id&gt;; this is a substring test. A missing chat stops here. With no queued ids,
    /// NewMessageRange gets an empty list. Otherwise the ids are sorted ascending, the chat is
    /// sorted, and the range event fires. Each message is saved, then the whole list is saved,
    /// SendRemoveMessages fires, and the chat's queue is removed.
    /// </summary>
    public static void SendEventMessageRange(string query, string chatId)
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            string chatIdSearch = "chatId=" + chatId;
            if (!query.Contains(chatIdSearch))
                return;

            if (!SendFileBase.CompletedQueryList.Contains(query))
            {
                SendFileBase.CompletedQueryList.Add(query);
            }


            var chat = AppData.GetChat(chatId);
            if (chat == null)
                return;

            if (MessagesQueue.Count == 0 || !MessagesQueue.ContainsKey(chatId))
            {
                EventManager.NewMessageRange?.Invoke(chatId, new List<int>(), query);
                return;
            }
            else
            {
                MessagesQueue[chatId].Sort();
            }
            TryCatchMethod.ActionTryCatch(() =>
            {
                chat.Sort();
            });
            List<string> messageIndex = new List<string>();

            EventManager.NewMessageRange?.Invoke(chatId, MessagesQueue[chatId], query);
            for (int index = 0; index < MessagesQueue[chatId].Count; index++)
            {
                messageIndex.Add(MessagesQueue[chatId][index].ToString());
                EventManager.SaveMessage?.Invoke(chatId, MessagesQueue[chatId][index].ToString());
            }
            EventManager.SaveMessages?.Invoke(chatId, messageIndex);
            EventManager.SendRemoveMessages?.Invoke();

            MessagesQueue.Remove(chatId);
        }
        );
    }

    /// <summary>
    /// Applies a delivery acknowledgement. success=1 gives Delivered, and anything else, including
    /// a missing success line, gives NotDelivered. The chat is found by GetMessageId of the raw
    /// source, and OverrideMessageId maps the server message id or requestId to the stored message
    /// key. Keys are lower-cased, so requestId and requestid both match.
    /// </summary>
    static void TextMessageAck(List<string> listMessage)
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            TypeSwich typeUser = TypeSwich.None;

            string userID = "0";
            string userName = "";
            long requestId = 0;
            int messageid = 0;
            string dispId = string.Empty;
            bool success = false;
            string reasonVal = "";
            MessageState state = MessageState.Sending;
            foreach (var messAck in listMessage)
            {
                int indexColon = messAck.IndexOf("=");
                if (indexColon == -1)
                    continue;


                string key = messAck.Substring(0, indexColon).ToLowerInvariant().Trim();
                switch (key)
                {
                    case "source":

                        ParseSourse(messAck.Substring(indexColon + 1, messAck.Length - (indexColon + 1)), ref userID, ref typeUser, ref userName, ref dispId);
                        break;

                    case "messageid":
                        string messUUID = messAck.Substring(indexColon + 1, messAck.Length - (indexColon + 1)).Trim();
                        messageid = 0;
                        TryCatchMethod.ActionTryCatch(() =>
                        {
                            messageid = Convert.ToInt32(messUUID);
                        });
                        break;

                    case "requestid":
                        // An empty value skips the line and keeps the previous value.
                        if (indexColon + 1 >= messAck.Length)
                            continue;

                        string value = messAck.Substring(indexColon + 1, messAck.Length - (indexColon + 1)).Trim();
                        requestId = 0;
                        TryCatchMethod.ActionTryCatch(() =>
                        {
                            requestId = Convert.ToInt32(value);
                        });
                        break;

                    case "success":
                        if (indexColon + 1 >= messAck.Length)
                            continue;
                        success = messAck.Substring(indexColon + 1, messAck.Length - (indexColon + 1)).Trim() == "1";
                        break;

                    case "reason":
                        reasonVal = messAck.Substring(indexColon + 1, messAck.Length - (indexColon + 1));
                        break;
                }
            }


            state = success ? MessageState.Delivered : MessageState.NotDelivered;

            // The key uses the raw source id, not a group key.
            MessageKeyType setKey = new MessageKeyType() { UniqueKey = userID, TypeUser = typeUser, UserName = userName, DispId = dispId };

            var messIndexValue = CustomizeData.GetMessageId(setKey);

            var chat = AppData.GetChat(messIndexValue);
            if (chat != null)
            {

                string newMessageKey = AppData.OverrideMessageId(messageid, requestId, messIndexValue);
                MessageType getMessage = chat.GetMessage(newMessageKey);
                getMessage.MessageState = state;
                getMessage.Reason = reasonVal;
                getMessage.ActualInfo = true;

                chat.AddMessage(newMessageKey, getMessage);
                EventManager.UpdateMessageInfo?.Invoke(setKey);
                EventManager.SaveMessage?.Invoke(messIndexValue, newMessageKey);
            }
        }
        );
    }

    /// <summary>
    /// Returns true while AppData.SIPContact is false, which tells the caller to stop; non-empty
    /// sections are kept for ReadWaiteMessage. Once SIPContact is true it returns false and keeps
    /// nothing.
    /// </summary>
    private static bool AddWaiteMessage(List<string> message)
    {
        bool rVal = false;

        TryCatchMethod.ActionTryCatch(() =>
        {
            if (AppData.SIPContact == false)
            {
                if (message != null && message.Count > 0)
                {
                    WaiteMessages.Add(message);
                }
                rVal = true;
            }
        });
        return rVal;
    }

    /// <summary>
    /// Replays the held sections through TextMessage, then empties the list. While SIPContact is
    /// false, TextMessage queues a section again instead of processing it.
    /// </summary>
    public static void ReadWaiteMessage()
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            foreach (var item in WaiteMessages)
            {
                TextMessage(item);
            }
            WaiteMessages.Clear();
        });
    }

    /// <summary>
    /// Parses a text message section and stores it. Keys are lower-cased and values cleaned. A
    /// subject containing &lt;JTS&gt; turns the message into a job task, and a style containing
    /// push only raises LocalPush. Otherwise the chat is chosen by a positive chatid, or found for
    /// the target or sender, and created when missing, before AddTextMessage stores the text.
    /// </summary>
    static void TextMessage(List<string> listMessage)
    {
        TryCatchMethod.ActionTryCatch(() =>
        {

            if (AddWaiteMessage(listMessage))
            {
                return;
            }

            string userMessage = "";
            string subject = "";
            TypeSwich targetTypeUser = TypeSwich.None;
            string targetUserID = "0";
            string targetUserName = "";
            MessageKeyType targetKey = null;
            string targetSystem = "";

            int messageId = 0;
            string replyMessageIdValue = "";

            List<string> attachFiles = new List<string>();
            TypeSwich userTypeDataTarget = TypeSwich.None;
            string userID = "0";
            string userName = "";
            string dispId = string.Empty;
            MessageState messState = MessageState.Delivered;
            bool reqQueue = false;

            int alarmType = 0;
            int chatId = 0;
            bool readEmpty = false;
            bool packetPush = false;
            int readRequestId = -1;
            bool confirmValue = false;
            string serverTime = "";
            DateTime myDateStart = DateTime.UtcNow;
            foreach (var message in listMessage)
            {
                int indexColon = message.IndexOf("=");
                if (indexColon == -1)
                    continue;

                string key = message.Substring(0, indexColon).ToLowerInvariant().Trim();
                string valueMess = message.Substring(indexColon + 1, message.Length - (indexColon + 1));
                valueMess = ClearSymbols(valueMess);
                switch (key)
                {
                    // requestqueue and readempty are the flag lines that InputRequestQueue adds.
                    case "requestqueue":
                        reqQueue = valueMess == "y";
                        break;
                    // date uses the yyMMddHHmmsszzz layout and is converted to UTC. Without it, or
                    // when it does not parse, the current UTC time is used.
                    case "date":
                        TryCatchMethod.ActionTryCatch(() =>
                        {
                            var dt1 = DateTimeOffset.ParseExact(valueMess, "yyMMddHHmmsszzz", AppData.Culture, DateTimeStyles.AllowWhiteSpaces | DateTimeStyles.AdjustToUniversal);
                            myDateStart = dt1.UtcDateTime;
                        });
                        break;
                    case "servertime":
                        serverTime = valueMess;
                        break;
                    case "state":
                        messState = GetChatState(valueMess);
                        break;
                    case "chatid":
                        chatId = Convert.ToInt32(valueMess);
                        break;
                    case "readempty":
                        readEmpty = valueMess == "y";
                        break;
                    case "source":
                        ParseSourse(valueMess, ref userID, ref userTypeDataTarget, ref userName, ref dispId);
                        break;
                    case "style":
                        if (string.IsNullOrEmpty(valueMess))
                            break;
                        packetPush = valueMess.Contains("push");
                        break;

                    // severity maps alarm to 1, warning to 2 and any other word to 0, for
                    // LocalPush.
                    case "severity":
                        var valueString = valueMess.TrimEnd('\n').TrimEnd('\r');
                        if (string.IsNullOrEmpty(valueString))
                            break;
                        switch (valueString)
                        {
                            case "alarm":
                                alarmType = 1;
                                break;
                            case "warning":
                                alarmType = 2;
                                break;
                            default:
                                alarmType = 0;
                                break;
                        }
                        break;
                    // A registerchat line creates the chat if needed and supplies chatId.
                    case "registerchat":
                        TryCatchMethod.ActionTryCatch(() =>
                        {
                            var chatInfo = ParseChatInfo(valueMess);
                            chatId = chatInfo.ChatId;
                            AppData.CreateChatIfNeed(chatInfo);
                        });
                        break;
                    case "subject":
                        subject = valueMess;
                        break;
                    case "text":
                        userMessage = valueMess;
                        break;

                    // target shares dispId with source, so whichever of the two lines comes later
                    // decides it.
                    case "target":
                        ParseSourse(valueMess, ref targetUserID, ref targetTypeUser, ref targetUserName, ref dispId);
                        targetKey = new MessageKeyType() { TypeUser = targetTypeUser, UserName = targetUserName, UniqueKey = targetUserID, DispId = dispId };
                        break;

                    case "targetsystem":
                        targetSystem = valueMess;
                        break;

                    case "attach":
                        string attachStr = ClearSymbols(valueMess);
                        attachFiles.Add(attachStr);
                        break;

                    // TryParse leaves readRequestId at 0 on bad input, not at its initial -1.
                    case "requestid":
                        int.TryParse(valueMess.TrimEnd('\n').TrimEnd('\r'), out readRequestId);
                        break;
                    case "messageid":
                        try
                        {
                            messageId = Convert.ToInt32(valueMess);
                        }
                        catch
                        {
                        }

                        break;
                    case "replymessageid":
                        replyMessageIdValue = valueMess;
                        break;
                    // confirm is true only for ok.
                    case "confirm":
                        confirmValue = valueMess.TrimEnd('\n').TrimEnd('\r') == "ok";
                        break;
                }
            }

            if (!string.IsNullOrEmpty(subject))
            {
                // The task id is the text after <JTS> up to the end of the subject, trimmed; for
                // example the subject <JTS> 42 gives task id 42. The rest of the message is
                // handled by AddTask.
                var indexAlalm = subject.IndexOf("<JTS>");
                if (indexAlalm != -1)
                {
                    AddTask(subject.Substring(indexAlalm + 5, subject.Length - (indexAlalm + 5)).Trim(), userMessage, userID, userTypeDataTarget, userName, serverTime);
                    return;
                }
            }
            string key2;
            // With a targetsystem line, the target key becomes CreateGroupKey(target id, system).
            // Without one, the target type, name and system passed on are cleared, so the sender
            // names the conversation; a targetKey from a target line still guides FindChatId.
            if (!string.IsNullOrEmpty(targetSystem))
            {

                key2 = CustomizeData.CreateGroupKey(targetUserID, targetSystem);
                targetKey = new MessageKeyType() { TypeUser = targetTypeUser, UserName = targetUserName, UniqueKey = key2 };
            }
            else
            {
                targetTypeUser = TypeSwich.None;
                targetSystem = "";
                targetUserName = "";
            }

            // Push messages are shown as local notices and are not stored in a chat.
            if (packetPush)
            {
                EventManager.LocalPush?.Invoke(subject, userMessage, alarmType, userID, userTypeDataTarget, userName, readRequestId, confirmValue);
                return;
            }

            // The sender key uses the raw id, and GetMessageId turns it into the chat lookup key.
            var keyValue = new MessageKeyType() { TypeUser = userTypeDataTarget, UserName = userName, UniqueKey = userID };

            string messageKey = CustomizeData.GetMessageId(keyValue);

            string messageKeyGeted = chatId.ToString();
            // A positive chat id becomes the chat key, and the sender's key is remapped to it with
            // OverrideChatId.
            if (chatId > 0)
            {
                AppData.OverrideChatId(messageKey, chatId.ToString(), null);
                messageKeyGeted = chatId.ToString();
            }
            else
            {
                messageKeyGeted = targetKey != null ? AppData.FindChatId(targetKey, false) : AppData.FindChatId(keyValue, false);
            }
            var chat = AppData.GetChat(messageKeyGeted);
            if (chat == null)
            {
                // A missing chat is created from the target or sender key, with the current time
                // and the parsed id.
                AppData.CreateChatIfNeed(new ChatInfoType() { Mkt = targetKey ?? keyValue, Date = AppData.DataTimeNowUTCStr, ChatId = chatId });
            }

            // GetOriginalMessage runs on the text just before it is stored.
            userMessage = CustomizeData.GetOriginalMessage(userMessage);
            AddTextMessage(messageKeyGeted, userMessage, myDateStart, userID, userName, userTypeDataTarget,
                targetSystem, targetTypeUser, targetUserID, attachFiles, targetUserName, false, messageId,
                replyMessageIdValue, messState, reqQueue, readEmpty);
        }
        );
    }

    /// <summary>
    /// Moves a radio between beacons, using the BeaconId stored in RadioList as the old value.
    /// Nothing happens when the old and new values are both empty.
    /// </summary>
    private static void RefreshIndoorRadio(string userKey, string newBeaconId)
    {
        string oldBeaconId = string.Empty;
        if (AppData.RadioList.ContainsKey(userKey))
        {
            oldBeaconId = AppData.RadioList[userKey].BeaconId;
        }
        if (string.IsNullOrEmpty(oldBeaconId) && string.IsNullOrEmpty(newBeaconId))
        {
            return;
        }
        UpdateBeaconsRadios(userKey, oldBeaconId, newBeaconId);
    }

    /// <summary>
    /// Updates radio positions from the lines after the event name. nmea lines set map data, and
    /// indoor lines set a beacon. In both, the first token ends with =&lt;radio id&gt; and the
    /// second token is the payload. A line with fewer than two tokens ends the whole batch without
    /// applying any of it.
    /// </summary>
    static void LocationChanged(List<string> listMessage)
    {
        string map = null;
        string beaconId = null;
        string userKey = string.Empty;

        TryCatchMethod.ActionTryCatch(() =>
        {
            if (listMessage.Count < 2)
                return;
            List<UpdateLocationType> locationUpdate = new List<UpdateLocationType>();
            for (int indexMess = 1; indexMess < listMessage.Count; indexMess++)
            {
                string message = listMessage[indexMess];
                map = null;
                beaconId = null;

                if (message.IndexOf("nmea") != -1)
                {
                    map = string.Empty;
                    List<string> messageInfo = ParseMesageInfo(message);
                    if (messageInfo.Count < 2)
                        return;

                    // The id follows the last '=', so a first token id=1001 gives 1001.
                    int indexEqual = messageInfo[0].LastIndexOf('=');
                    indexEqual++;

                    userKey = messageInfo[0].Substring(indexEqual, messageInfo[0].Length - indexEqual);
                    map = ClearSymbols(messageInfo[1]);
                }
                if (message.IndexOf("indoor") != -1)
                {
                    beaconId = string.Empty;
                    List<string> messageInfo = ParseMesageInfo(message);
                    if (messageInfo.Count < 2)
                        return;

                    int indexEqual = messageInfo[0].LastIndexOf('=');
                    indexEqual++;
                    userKey = messageInfo[0].Substring(indexEqual, messageInfo[0].Length - indexEqual);
                    beaconId = LocationConvertor.GetBeaconID(ClearSymbols(messageInfo[1]));
                    // Beacon links are moved before UpdateRadioLocationIndoor overwrites BeaconId,
                    // because RefreshIndoorRadio reads the stored id as the old beacon.
                    RefreshIndoorRadio(userKey, beaconId);
                }
                // map and beaconId are reset for each line, so a line of one kind leaves the other
                // field null, and that field stays unchanged for the radio.
                locationUpdate.Add(new UpdateLocationType() { Id = userKey, MapInfo = map, BeaconId = beaconId });
            }           
            UpdateRadioLocationIndoor(locationUpdate);
        }
        );
    }

    /// <summary>
    /// Removes a registered beacon by the SipId parsed from the line, then refreshes it with state
    /// false.
    /// </summary>
    private static void UnregisterBeacon(string messageInfo)
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            RadioType radioType = new RadioType();
            ParseUserInfo(messageInfo, ref radioType, TypeSwich.Beacon);
            if (AppData.BeaconRegisterList.ContainsKey(radioType.SipId))
            {
                AppData.BeaconRegisterList.Remove(radioType.SipId);
                RefreshBeacon(radioType.SipId, false);
            }
        });

    }
    /// <summary>
    /// Reports a beacon filter id as removed through BeaconUIDEvent.
    /// </summary>
    private static void UnregisterBeaconFilter(string messageInfo)
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            RadioType radioType = new RadioType();
            ParseUserInfo(messageInfo, ref radioType, TypeSwich.Beacon);
            string key = radioType.SipId;
            EventManager.BeaconUIDEvent?.Invoke(key, false);
        });

    }
    /// <summary>
    /// Adds a beacon filter id once. The event fires only on the first registration.
    /// </summary>
    private static void RegisterBeaconFilter(string messageInfo)
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            RadioType radioType = new RadioType();
            ParseUserInfo(messageInfo, ref radioType, TypeSwich.Beacon);
            string key = radioType.SipId;
            if (!AppData.BeaconsRegisterUUIDList.Contains(key))
            {
                AppData.BeaconsRegisterUUIDList.Add(key);
                EventManager.BeaconUIDEvent?.Invoke(key, true);
            }
        });

    }

    /// <summary>
    /// Registers or updates a beacon whose id is System.Version text; for example 12.34 gives Major
    /// 12 and Minor 34. When SipId does not parse, it is taken as the name, and UserId supplies the
    /// id, as in old-format lines where the id is the first token. An existing beacon keeps its
    /// radio list and gets the new name and location. In both cases its radios are refreshed.
    /// </summary>
    private static void RegisterBeacon(string messageInfo)
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            RadioType radioType = new RadioType();
            ParseUserInfo(messageInfo, ref radioType, TypeSwich.Beacon);
            string uuidValue = radioType.SipId;
            Version beaconID = null;
            try
            {
                beaconID = new Version(uuidValue);
            }
            catch 
            {
                radioType.UserName = uuidValue;
                uuidValue = radioType.UserId;
                beaconID = new Version(uuidValue);
            }
           

            BeaconRegisterType newBeacon = new BeaconRegisterType()
            {
                Major = beaconID.Major,
                Minor = beaconID.Minor,
                Name = radioType.UserName,
                Location = radioType.MapInfo,
            };
            if (AppData.BeaconRegisterList.ContainsKey(uuidValue))
            {
                AppData.BeaconRegisterList[uuidValue].Name = newBeacon.Name;
                AppData.BeaconRegisterList[uuidValue].Location = newBeacon.Location;
                RefreshBeacon(uuidValue, true);
            }
            else
            {
                AppData.BeaconRegisterList.Add(uuidValue, newBeacon);
                RefreshBeacon(uuidValue, true);
                
            }
        });

    }

    /// <summary>
    /// Moves a radio id from one beacon's radio list to another's. &amp;&amp; binds tighter than
    /// ||, so the guard returns when the radio id is empty, when both beacon ids are empty, or when
    /// they are equal. An unknown new beacon gets a new entry with empty name and location, and
    /// with Major and Minor from the id when it parses as a version. UpdateBeacon fires for the old
    /// beacon only if the radio was listed there, and for the new beacon every time.
    /// </summary>
    public static void UpdateBeaconsRadios(string radioId, string oldBeaconId, string newBeaconId)
    {
        if (string.IsNullOrEmpty(radioId) || string.IsNullOrEmpty(oldBeaconId) && string.IsNullOrEmpty(newBeaconId) || oldBeaconId == newBeaconId)
            return;

        TryCatchMethod.ActionTryCatch(() =>
        {

            if (!string.IsNullOrEmpty(oldBeaconId))
            {
                if (AppData.BeaconRegisterList.ContainsKey(oldBeaconId))
                {
                    if (AppData.BeaconRegisterList[oldBeaconId].Radios.Contains(radioId))
                    {
                        AppData.BeaconRegisterList[oldBeaconId].Radios.Remove(radioId);
                        EventManager.UpdateBeacon?.Invoke(oldBeaconId);
                    }
                }
            }
            if (!string.IsNullOrEmpty(newBeaconId))
            {
                if (AppData.BeaconRegisterList.ContainsKey(newBeaconId))
                {
                    if (!AppData.BeaconRegisterList[newBeaconId].Radios.Contains(radioId))
                    {
                        AppData.BeaconRegisterList[newBeaconId].Radios.Add(radioId);
                    }
                }
                else
                {
                    BeaconRegisterType beaconValue = new BeaconRegisterType()
                    {
                        Location = string.Empty,
                        Name = string.Empty,                        
                    } ;
                    TryCatchMethod.ActionTryCatch(() =>
                    {
                        // If the id is not a version, Major and Minor keep their defaults.
                        Version beaconID = new Version(newBeaconId);                        
                        beaconValue.Major = beaconID.Major;
                        beaconValue.Minor = beaconID.Minor;
                    });                    
                    beaconValue.Radios = new List<string>() { radioId };
                    AppData.BeaconRegisterList.Add(newBeaconId, beaconValue);
                }
                EventManager.UpdateBeacon?.Invoke(newBeaconId);
            }
        }
        );
    }
    /// <summary>
    /// Refreshes every registered beacon with state false, which clears the beacon id on its
    /// radios, then empties the beacon list.
    /// </summary>
    public static void ClearBeaconAndRefresh()
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            foreach (var beacon in AppData.BeaconRegisterList.Keys)
            {
                RefreshBeacon(beacon, false);
            }
            AppData.BeaconRegisterList.Clear();
        }
        );
    }

    /// <summary>
    /// Applies location updates to known radios. Unknown ids are skipped, and null fields keep
    /// their stored value. Changed radios get IndexUpdate raised, one AddRadioActionList event, and
    /// an AddRadioAction each.
    /// </summary>
    private static void UpdateRadioLocationIndoor(List<UpdateLocationType> updateData)
    {
        TryCatchMethod.ActionTryCatch(() => {
            List<string> changedRadio = new List<string>();
            foreach (var updateItem in updateData)
            {
                if (AppData.RadioList.ContainsKey(updateItem.Id))
                {
                    changedRadio.Add(updateItem.Id);
                    AppData.RadioList[updateItem.Id].IndexUpdate++;
                    if (updateItem.MapInfo != null)
                    {
                        AppData.RadioList[updateItem.Id].MapInfo = updateItem.MapInfo;
                    }
                    if (updateItem.BeaconId != null)
                    {
                        AppData.RadioList[updateItem.Id].BeaconId = updateItem.BeaconId;
                    }
                }
            }
            if(changedRadio.Count > 0)
            {
                EventManager.AddRadioActionList?.Invoke(changedRadio);
                foreach (var changedKey in changedRadio) 
                {
                    EventManager.AddRadioAction?.Invoke(new MessageKeyType() { UniqueKey = changedKey, TypeUser = TypeSwich.Radio });
                }
            }
        });
    }

    /// <summary>
    /// Raises IndexUpdate on every radio linked to a beacon and reports them in one list. A radio
    /// linked to several beacons is listed, and raised, once per beacon.
    /// </summary>
    public static void RefreshAllBeaconsRadio()
    {
        List<string> toRefresh = new List<string>();
        foreach (var beacon in AppData.BeaconRegisterList.Values)
        {
            foreach (var radio in beacon.Radios)
            {
                var key = radio.ToString();
                if (AppData.RadioList.ContainsKey(key))
                {
                    AppData.RadioList[key].IndexUpdate++;
                }
                toRefresh.Add(key);
            }
        }
        if (toRefresh.Count > 0)
        {
            EventManager.AddRadioActionList?.Invoke(toRefresh);
        }
    }

    /// <summary>
    /// Refreshes the radios linked to a beacon. The keys are copied first, and each radio's
    /// IndexUpdate is raised. With state false, their BeaconId is cleared and no list event fires.
    /// With state true, the list event fires when there are radios. UpdateBeacon fires in both
    /// cases.
    /// </summary>
    static void RefreshBeacon(string beaconId, bool state)
    {
        TryCatchMethod.ActionTryCatch(() => {
            List<string> idList = new List<string>();
            if (AppData.BeaconRegisterList.ContainsKey(beaconId))
            {
                foreach (var radio in AppData.BeaconRegisterList[beaconId].Radios)
                {
                    var key = radio.ToString();
                    idList.Add(key);
                }
            }
            foreach (var key in idList)
            {
                TryCatchMethod.ActionTryCatch(() =>
                {
                    if (AppData.RadioList.ContainsKey(key))
                    {
                        AppData.RadioList[key].IndexUpdate++;
                    }
                });
            }
            if (!state)
            {

                foreach (var key in idList)
                {
                    TryCatchMethod.ActionTryCatch(() =>
                    {
                        if (AppData.RadioList.ContainsKey(key))
                        {
                            AppData.RadioList[key].BeaconId = string.Empty;
                        }
                    });
                }
            }
            else if (idList.Count > 0)
            {
                EventManager.AddRadioActionList?.Invoke(idList);
            }

            EventManager.UpdateBeacon?.Invoke(beaconId);
           
        });

    }

    /// <summary>
    /// Maps a job status word, ignoring case; unknown words give New.
    /// </summary>
    public static JobStateType GetStatusByName(string statusName)
    {

        JobStateType rVal = JobStateType.New;

        switch (statusName.ToLowerInvariant())
        {
            case "new":
                rVal = JobStateType.New;
                break;
            case "cancelled":
                rVal = JobStateType.Cancelled;
                break;
            case "assigned":
                rVal = JobStateType.Assigned;
                break;
            case "completed":
                rVal = JobStateType.Completed;
                break;
            case "inprogress":
                rVal = JobStateType.InProgress;
                break;
            case "rejected":
                rVal = JobStateType.Rejected;
                break;
            case "unassigned":
                rVal = JobStateType.Unassigned;
                break;
            case "accepted":
                rVal = JobStateType.Accepted;
                break;
        }

        return rVal;
    }

    /// <summary>
    /// Removes one job status value. ParseUserInfo with the Task type puts the status name in
    /// MapInfo and the value in UserName. The first matching value is removed, an emptied status
    /// bucket is dropped, and NewJobStatus fires only when something was removed.
    /// </summary>
    static void UnregisterTask(string messageInfo)
    {
        string statusName = string.Empty;
        string statusValue = string.Empty;
        RadioType radioType = new RadioType();
        ParseUserInfo(messageInfo, ref radioType, TypeSwich.Task);
        statusValue = radioType.UserName;
        statusName = radioType.MapInfo;
        TryCatchMethod.ActionTryCatch(() =>
        {
            if (string.IsNullOrEmpty(statusName) || string.IsNullOrEmpty(statusValue))
                return;

            JobStateType status = GetStatusByName(statusName);

            if (AppData.TaskStatusList.ContainsKey(status))
            {
                for (int index = 0; index < AppData.TaskStatusList[status].Count; index++)
                {
                    if (AppData.TaskStatusList[status][index] == statusValue)
                    {
                        AppData.TaskStatusList[status].RemoveAt(index);
                        if (AppData.TaskStatusList[status].Count == 0)
                        {
                            AppData.TaskStatusList.Remove(status);
                        }
                        EventManager.NewJobStatus?.Invoke();
                        return;
                    }
                }
            }
        }
        );

    }

    /// <summary>
    /// Adds a job status value under its status, once. NewJobStatus and UpdateCountersTask fire
    /// even when the value was already present. A missing name or value does nothing.
    /// </summary>
    static void RegisterTask(string messageInfo)
    {
        string statusName = string.Empty;
        string statusValue = string.Empty;
        RadioType radioType = new RadioType();
        ParseUserInfo(messageInfo, ref radioType, TypeSwich.Task);
        statusValue = radioType.UserName;
        statusName = radioType.MapInfo;
        TryCatchMethod.ActionTryCatch(() =>
        {
            if (string.IsNullOrEmpty(statusValue) || string.IsNullOrEmpty(statusName))
                return;

            JobStateType status = GetStatusByName(statusName);

            if (AppData.TaskStatusList.ContainsKey(status))
            {
                if (!AppData.TaskStatusList[status].Contains(statusValue))
                {
                    AppData.TaskStatusList[status].Add(statusValue);
                }
            }
            else
            {
                AppData.TaskStatusList.Add(status, new List<string>() { statusValue });
            }

            EventManager.NewJobStatus?.Invoke();
            EventManager.UpdateCountersTask?.Invoke();

        }
        );
    }


    /// <summary>
    /// Creates or updates a job task from a message. The status comes from the last
    /// &lt;Status:...&gt; tag, which is removed from the text; without a tag, the first Assigned
    /// status value is used. An end time in the last [...] pair is parsed and removed. New tasks
    /// are added and announced with NewTask. Existing tasks fire ChangedTask only when a field
    /// changed. UpdateCountersTask fires in both cases.
    /// </summary>
    static void AddTask(string taskId, string textMessage, string targetUserID, TypeSwich targetTypeUser, string targetUserName, string serverTime)
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            // When the server time is given, its offset converts the task's end time to UTC;
            // without it, the device's time zone is used.
            TimeSpan? offset = null;
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (!string.IsNullOrEmpty(serverTime))
                {
                    var dt = DateTimeOffset.ParseExact(serverTime, "yyMMddHHmmsszzz", AppData.Culture, DateTimeStyles.AllowWhiteSpaces | DateTimeStyles.AssumeLocal);
                    offset = dt.Offset;
                }
            });

            string dateStart = "";
            string dateEnd = "";
            int indexSecond = -1;
            int indexStatusFirst = -1;
            int indexStatusSecond = -1;
            string timeValue = "";

            textMessage = ClearSymbols(textMessage);

            string statusPrefix = "<Status:";
            // LastIndexOf finds the last tag, ignoring case, and the tag is removed together with
            // its closing '>'; for example Check<Status:Done> leaves the text Check and the status
            // Done.
            indexStatusFirst = textMessage.LastIndexOf(statusPrefix, StringComparison.OrdinalIgnoreCase);
            if (indexStatusFirst != -1)
            {
                indexStatusSecond = textMessage.IndexOf(">", indexStatusFirst);
            }

            DateTime myDateEnd = DateTime.UtcNow;
            DateTime myDateStart = DateTime.UtcNow;
            string statusSource = string.Empty;
            if (indexStatusFirst != -1 && indexStatusSecond != -1)
            {
                try
                {
                    statusSource = textMessage.Substring(indexStatusFirst + statusPrefix.Length, indexStatusSecond - (indexStatusFirst + statusPrefix.Length));
                }
                catch
                {

                }
                textMessage = textMessage.Remove(indexStatusFirst, indexStatusSecond - indexStatusFirst + 1);
            }
            else
            {
                try
                {
                    // Without a tag, the first value listed under Assigned is used. With no
                    // Assigned bucket the status stays empty, and an empty bucket gives Unknown.
                    if (AppData.TaskStatusList.ContainsKey(JobStateType.Assigned))
                    {
                        statusSource = AppData.TaskStatusList[JobStateType.Assigned][0];
                    }
                }
                catch
                {
                    statusSource = "Unknown";
                }
            }
            // The end time is the text in the last [ ] pair, in yyMMddHHmm form; for example, with
            // a server offset of +02:00, a bracket time of 15:30 is stored as 13:30 UTC. A value
            // that does not fit falls back to the full yyMMddHHmmsszzz form.
            int indexFirst = textMessage.LastIndexOf('[');
            if (indexFirst != -1)
            {
                indexSecond = textMessage.LastIndexOf(']');
            }

            if (indexSecond != -1 && indexSecond > indexFirst)
            {
                timeValue = textMessage.Substring(indexFirst + 1, indexSecond - (indexFirst + 1));
                TryCatchMethod.ActionTryCatch(() =>
                {
                    try
                    {
                        myDateEnd = DateTime.ParseExact(timeValue, "yyMMddHHmm", AppData.Culture);
                        if (!offset.HasValue)
                        {
                            myDateEnd = myDateEnd.ToUniversalTime();
                        }
                        else
                        {
                            myDateEnd -= offset.Value;
                        }
                    }
                    catch
                    {
                        TryCatchMethod.ActionTryCatch(() =>
                        {
                            var dt1 = DateTimeOffset.ParseExact(timeValue, "yyMMddHHmmsszzz", AppData.Culture, DateTimeStyles.AllowWhiteSpaces | DateTimeStyles.AdjustToUniversal);
                            myDateEnd = dt1.UtcDateTime;
                        });
                    }
                    dateEnd = AppData.DataTimeToString(myDateEnd);

                    textMessage = textMessage.Remove(indexFirst, indexSecond - indexFirst + 1);
                });
            }
            dateStart = AppData.DataTimeToString(myDateStart);

            // The Rejected, Cancelled and Completed states mark the task as completed.
            bool stateEnd = false;
            // AppData.GetStateByName supplies the state, name and New flag used below.
            TaskType dateStatus = AppData.GetStateByName(statusSource);
            dateStatus.TaskId = taskId;
            if (dateStatus.State == JobStateType.Rejected || dateStatus.State == JobStateType.Cancelled || dateStatus.State == JobStateType.Completed)
            {
                stateEnd = true;
            }
            bool edit = true;
            if (AppData.Tasks.ContainsKey(taskId))//Update Task
            {
                edit = false;
                if (AppData.Tasks[taskId].Name != dateStatus.Name)
                {
                    AppData.Tasks[taskId].Name = dateStatus.Name;
                    edit = true;
                }

                // An empty end time or text does not clear the stored values. The name, completion
                // and state are always compared.
                if (!string.IsNullOrEmpty(dateEnd) && AppData.Tasks[taskId].TimeEnd != dateEnd)
                {
                    AppData.Tasks[taskId].TimeEnd = dateEnd;
                    edit = true;
                }

                if (AppData.Tasks[taskId].Completed != stateEnd)
                {
                    AppData.Tasks[taskId].Completed = stateEnd;
                    edit = true;
                }
                if (!string.IsNullOrEmpty(textMessage) && AppData.Tasks[taskId].Message != textMessage)
                {
                    AppData.Tasks[taskId].Message = textMessage;
                    edit = true;
                }

                if (AppData.Tasks[taskId].State != dateStatus.State)
                {
                    AppData.Tasks[taskId].State = dateStatus.State;
                    edit = true;
                }

                if (edit)
                {
                    EventManager.ChangedTask?.Invoke(taskId, statusSource);
                }


            }
            else
            {
                // New tasks start at the current UTC time and keep the sender as their user.
                AppData.Tasks.Add(taskId, new TaskType()
                {
                    Message = textMessage,
                    TimeStart = dateStart,
                    TimeEnd = dateEnd,
                    TaskId = taskId,
                    State = dateStatus.State,
                    Name = dateStatus.Name,
                    New = dateStatus.New,
                    Completed = stateEnd,
                    UserName = targetUserName,
                    UserId = targetUserID,
                    UserType = targetTypeUser
                });
                EventManager.NewTask?.Invoke(taskId, textMessage);
            }

            EventManager.UpdateCountersTask?.Invoke();
        }
        );
    }

    static void RegisterJobChanged(List<string> listMessage)
    {
        Changed(ChangedType.RegisterJobStatus, listMessage);
    }


    /// <summary>
    /// Shows a missed-call notice for a source. Duplex and video calls use their missed private
    /// call texts; other modes use the missed call alert text.
    /// </summary>
    public static void WriteAlertMessage(SourseConnect source)
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            var keyValue = new MessageKeyType() { TypeUser = source.CurrentType, UserName = source.Name, UniqueKey = source.UniqueKey };
            switch (source.CurrentMode)
            {
                case CallMode.duplex:
                    EventManager.NotificationRecent?.Invoke(keyValue,
                        Localize.CurrentLanguage.MissedDuplexPrivateCall, TypeNotify.Call);
                    break;
                case CallMode.videoCall:
                    EventManager.NotificationRecent?.Invoke(keyValue,
                        Localize.CurrentLanguage.MissedVideoPrivateCall, TypeNotify.Call);
                    break;

                default:
                    EventManager.NotificationRecent?.Invoke(keyValue,
                        Localize.CurrentLanguage.MissedRTT, TypeNotify.CallAlert);

                    break;
            }
        }
        );
    }

    static void CallAlert(List<string> listMessage)
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            Changed(ChangedType.CallAlert, listMessage);
        }
        );
    }

    /// <summary>
    /// Handles call alert acknowledgements from protocol version 24. ParseAlarmSource supplies the
    /// state, request id, reason and queue position, which is -1 when absent. New records the
    /// request id. Accepted, Closed and Rejected remove the request and set the position to 0.
    /// Queued records the id if none is set, and reports the state unless the request was already
    /// delivered. A positive position marks this request as the queued one. When another request is
    /// queued, the stored QueuedNumber is reported instead; otherwise the number is stored.
    /// Negative numbers are not reported.
    /// </summary>
    static void CallAlertAck(List<string> datas)
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            if (AppData.CurrentProtocolVersion < 24)
            {
                return;
            }
            SourseConnect source = null;
            bool? success = null;
            string reason = "";
            string requestID = "";
            RttStatus rttStatus = RttStatus.None;
            int number = 0;
            ParseAlarmSource(datas, ChangedType.CallAlert, ref source, ref success, ref reason, ref requestID, ref rttStatus, ref number);

            switch (rttStatus)
            {
                case RttStatus.New:
                    AppData.RttRequestId = requestID;
                    break;
                case RttStatus.Accepted:
                    EventManager.WaiteCallAlertState?.Invoke(rttStatus, AppData.GetUserRTT(requestID), reason);
                    number = 0;
                    AppData.RemoveRTT(requestID);
                    break;
                case RttStatus.Closed:
                    number = 0;
                    AppData.RemoveRTT(requestID);
                    break;
                case RttStatus.Queued:
                    if (string.IsNullOrEmpty(AppData.RttRequestId))
                    {
                        AppData.RttRequestId = requestID;
                    }
                    if (!AppData.RTTDeliveredState(requestID))
                    {
                        EventManager.WaiteCallAlertState?.Invoke(rttStatus, AppData.GetUserRTT(requestID), reason);
                    }                    
                    break;
                case RttStatus.Rejected:
                    number = 0;
                    EventManager.WaiteCallAlertState?.Invoke(rttStatus, AppData.GetUserRTT(requestID), reason);
                    AppData.RemoveRTT(requestID);
                    break;
            }
            // Example: Queued with queueNo 3 for r1 stores QueuedRequestId r1 and QueuedNumber 3,
            // and reports 3. A later Accepted for r1 sets the number to 0; r1 is still the queued
            // request, so QueuedNumber becomes 0 and 0 is reported.
            if (number > 0)
            {
                AppData.QueuedRequestId = requestID;
            }
            if (AppData.QueuedRequestId != requestID)
            {
                number = AppData.QueuedNumber;
            }
            else
            {
                AppData.QueuedNumber = number;
            }
            if (number >= 0)
            {
                EventManager.QueuedNumber?.Invoke(number, requestID);
            }
        }
        );
    }

    /// <summary>
    /// Shows the subscriber alarm notice for a source.
    /// </summary>
    public static void WriteAlarmMessage(SourseConnect source)
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            var messageKeyValue = new MessageKeyType()
            {
                TypeUser = source.CurrentType,
                UserName = source.Name,
                UniqueKey = source.UniqueKey
            };
            EventManager.NotificationRecent?.Invoke(messageKeyValue,
                Localize.CurrentLanguage.AlertTextMessage_TheSubscriberAlarm, TypeNotify.Alarm);
        }
        );
    }

    /// <summary>
    /// Clears the alarm flag of a known radio. The key is reported even when the radio is unknown.
    /// </summary>
    static void RemoveAlarm(string uniqueKey)
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            if (AppData.RadioList.ContainsKey(uniqueKey))
            {
                AppData.RadioList[uniqueKey].IndexUpdate++;
                AppData.RadioList[uniqueKey].Alarm = false;
            }
            var dicValue = new List<string>() { uniqueKey };

            EventManager.AddRadioActionList?.Invoke(dicValue);
        });
    }

    /// <summary>
    /// Reads an alarm or call alert section into the ref values. Keys include their '=' and are
    /// case-sensitive, so requestId= matches and requestid= does not. success is false only for 0
    /// and stays null when there is no line. queueNo stays -1 when there is no line. source is
    /// assigned only when a source line gives an id; otherwise the caller's value remains. The
    /// alarm type picks the window kind stored on the source.
    /// </summary>
    static void ParseAlarmSource(List<string> datas, ChangedType typeAlarm, ref SourseConnect source,
        ref bool? success, ref string reason, ref string requestID, ref RttStatus rttStatus, ref int number)
    {
        try
        {
            if (datas == null || datas.Count <= 0)
            {
                return;
            }
            string targetSystemStr = "";
            string userId = "";
            string userName = "";
            TypeSwich userType = TypeSwich.Radio;
            string dispId = string.Empty;
            string targetUserId = "";
            string targetUserName = "";
            TypeSwich targetUserType = TypeSwich.Group;
            string reasonAnswer = "";
            bool? successAnswer = null;
            string requestIDAck = "";
            RttStatus statusAck = RttStatus.None;
            int queuedNoAck = -1;
            for (int indexInner = 0; indexInner < datas.Count; indexInner++)
            {
                string message = datas[indexInner];
                TryCatchMethod.ActionTryCatch(() =>
                {
                    int indexEqual = message.IndexOf('=');
                    if (indexEqual > 0)
                    {
                        string key = message.Substring(0, indexEqual + 1);
                        string valueStr = message.Substring(indexEqual + 1, message.Length - (indexEqual + 1));
                        switch (key)
                        {
                            case "source=":
                                ParseSourse(valueStr, ref userId, ref userType, ref userName, ref dispId);
                                break;
                            case "target=":
                                ParseSourse(valueStr, ref targetUserId, ref targetUserType, ref targetUserName, ref dispId);
                                break;
                            case "targetSystem=":
                                targetSystemStr = valueStr;
                                break;
                            case "reason=":
                                reasonAnswer = valueStr;
                                break;
                            case "success=":
                                valueStr = ClearSymbols(valueStr);
                                successAnswer = valueStr != "0";
                                break;
                            case "requestId=":
                                valueStr = ClearSymbols(valueStr);
                                requestIDAck = valueStr;
                                break;
                            case "state=":
                                valueStr = ClearSymbols(valueStr);
                                switch (valueStr.ToLower())
                                {
                                    case "new":
                                        statusAck = RttStatus.New;
                                        break;
                                    case "accepted":
                                        statusAck = RttStatus.Accepted;
                                        break;
                                    case "closed":
                                        statusAck = RttStatus.Closed;
                                        break;
                                    case "queued":
                                        statusAck = RttStatus.Queued;
                                        break;
                                    case "rejected":
                                        statusAck = RttStatus.Rejected;
                                        break;
                                    default:
                                        statusAck = RttStatus.None;
                                        break;
                                }

                                break;
                            case "queueNo=":
                                valueStr = ClearSymbols(valueStr);
                                // A non-numeric queueNo throws inside the per-line wrapper, which
                                // leaves -1.
                                queuedNoAck = Convert.ToInt32(valueStr);
                                break;
                        }
                    }
                }
                );
            }
            // The ref values are written only after every line has been read.
            rttStatus = statusAck;
            requestID = requestIDAck;
            reason = reasonAnswer;
            success = successAnswer;
            number = queuedNoAck;
            TypeWindow windowType = TypeWindow.Alarm;
            switch (typeAlarm)
            {
                case ChangedType.Alarm:
                    windowType = TypeWindow.Alarm;
                    break;
                case ChangedType.CallAlert:
                    windowType = TypeWindow.AlertCall;
                    break;
                case ChangedType.LW:
                    windowType = TypeWindow.LW;
                    break;
            }
            if (!string.IsNullOrEmpty(userId))
            {
                source = new SourseConnect()
                {
                    CurrentType = userType,
                    Name = userName,
                    UniqueKey = userId,
                    ServerName = targetSystemStr,
                    CurrentWindow = windowType,
                    TargetId = targetUserId,
                    TargetName = targetUserName,
                    TargetType = targetUserType
                };
            }

        }
        catch
        {
        }

    }

    /// <summary>
    /// Parses an alarm, call alert or lone worker section and fires AlarmAction. Without a source
    /// line, the handler receives an empty SourseConnect.
    /// </summary>
    private static void AlarmAlert(List<string> datas, ChangedType typeAlarm)
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            if (datas == null || datas.Count <= 0)
            {
                return;
            }

            var source = new SourseConnect();
            bool? success = null;
            string reason = "";
            string requestID = "";
            RttStatus rttStatus = RttStatus.None;
            int number = 0;
            ParseAlarmSource(datas, typeAlarm, ref source, ref success, ref reason, ref requestID, ref rttStatus, ref number);
            EventManager.AlarmAction?.Invoke(source);
        }
        );
    }

    /// <summary>
    /// Starts a remote monitor for the first source line. The first mode line selects video when it
    /// contains video; otherwise the monitor is audio.
    /// </summary>
    static void Monitor(List<string> listMessage)
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            if (listMessage.Count > 0)
            {
                CallMode callMode = CallMode.audioMonitor;
                TypeSwich userType = TypeSwich.None;
                string userID = "";
                string userName = "";
                string dispId = string.Empty;
                for (int indexInfo = 0; indexInfo < listMessage.Count; indexInfo++)
                {
                    int indexValue = listMessage[indexInfo].IndexOf("source=");
                    if (indexValue != -1)
                    {
                        indexValue += "source=".Length;
                        int length = listMessage[indexInfo].Length - indexValue;
                        if (length > 0)
                        {
                            ParseSourse(listMessage[indexInfo].Substring(indexValue, length).Trim(), ref userID, ref userType, ref userName, ref dispId);
                            break;
                        }
                    }
                }
                for (int indexInfo = 0; indexInfo < listMessage.Count; indexInfo++)
                {
                    int indexValue = listMessage[indexInfo].IndexOf("mode=");
                    if (indexValue != -1)
                    {
                        indexValue += "mode=".Length;
                        int length = listMessage[indexInfo].Length - indexValue;
                        if (length > 0)
                        {
                            string callModeStr = listMessage[indexInfo].Substring(indexValue, length).Trim();
                            if (callModeStr.ToLower().Contains("video"))
                                callMode = CallMode.videoMonitor;
                            break;
                        }
                    }
                }
                var keyRadio = new MessageKeyType() { UniqueKey = userID, TypeUser = userType, UserName = userName, DispId = dispId };

                EventManager.StartRemovedMonitor?.Invoke(keyRadio,  callMode);
            }
        }
        );
    }

    /// <summary>
    /// Returns the cleaned value of a header line of the form Name: value, whose name, the text
    /// before the first colon, equals findKey exactly; for example Call-ID: ab@host gives ab@host.
    /// A return inside the inner lambda ends only the current line, so the scan continues and the
    /// last matching line wins. No match gives an empty string.
    /// </summary>
    public static string ParseCallInfo(List<string> messages, string findKey)
    {
        string callInfo = string.Empty;
        TryCatchMethod.ActionTryCatch(() =>
        {
            foreach (string message in messages)
            {
                TryCatchMethod.ActionTryCatch(() =>
                {
                    if (message.Length == 0)
                        return;

                    int equelIndex = message.IndexOf(':');
                    if (equelIndex != -1)
                    {
                        string nameValue = message.Substring(0, equelIndex);
                        string valueStr = "";
                        if (message.Length - (equelIndex + 1) > 0)
                        {
                            valueStr = message.Substring(equelIndex + 1, message.Length - (equelIndex + 1));
                        }
                        if (nameValue == findKey)
                        {
                            valueStr = ClearSymbols(valueStr);
                            callInfo = valueStr;
                            return;
                        }
                    }
                }
                );
            }
        }
        );
        return callInfo;
    }


    /// <summary>
    /// Accepts a message order for a known session only when it is greater than the stored one, and
    /// then stores it. Negative values and unknown sessions give false.
    /// </summary>
    public static bool AddMessageOrder(long session, long order)
    {
        bool rVal = false;
        TryCatchMethod.ActionTryCatch(() =>
        {
            if (session < 0 || order < 0)
                return;

            if (ListInviteInfo.ContainsKey(session))
            {
                if (ListInviteInfo[session].MessageOrder < order)
                {
                    ListInviteInfo[session].MessageOrder = order;
                    rVal = true;
                    return;
                }
            }

        }
        );
        return rVal;
    }

    /// <summary>
    /// Reads the first Server.Timestamp: header as a number. The Substring length leaves off the
    /// line's last character. ClearSymbols then trims, and the last three characters are dropped,
    /// so the line Server.Timestamp: 1234567 followed by \r gives 1234. An empty value or a failure
    /// gives -1.
    /// </summary>
    public static long ParseTSMessage(List<string> messages)
    {
        long ts = -1;

        TryCatchMethod.ActionTryCatch(() =>
        {
            foreach (string message in messages)
            {
                if (message.Length == 0)
                    continue;

                int indexEqual = message.IndexOf("Server.Timestamp:");
                if (indexEqual > -1)
                {
                    string value = message.Substring(indexEqual + "Server.Timestamp:".Length, message.Length - (indexEqual + 1 + "Server.Timestamp:".Length));
                    if (string.IsNullOrEmpty(value))
                    {
                        ts = -1;
                        return;
                    }

                    value = ParseInfo.ClearSymbols(value);
                    value = value.Substring(0, value.Length - 3);


                    ts = Convert.ToInt64(value);
                    break;
                }
            }
        }
        );

        return ts;
    }


    /// <summary>
    /// Reads the same header as ParseTSMessage but keeps the whole number. An empty value or
    /// non-numeric text gives -1.
    /// </summary>
    public static long ParseOrderMessage(List<string> messages)
    {
        long orderMessage = -1;

        TryCatchMethod.ActionTryCatch(() =>
        {
            foreach (string message in messages)
            {
                if (message.Length == 0)
                    continue;

                int indexEqual = message.IndexOf("Server.Timestamp:");
                if (indexEqual > -1)
                {
                    string value = message.Substring(indexEqual + "Server.Timestamp:".Length, message.Length - (indexEqual + 1 + "Server.Timestamp:".Length));
                    if (string.IsNullOrEmpty(value))
                    {
                        orderMessage = -1;
                        return;
                    }

                    value = ParseInfo.ClearSymbols(value);

                    TryCatchMethod.ActionTryCatch(() =>
                    {
                        orderMessage = Convert.ToInt64(value);
                    });

                    break;
                }
            }
        }
        );

        return orderMessage;
    }

    /// <summary>
    /// Handles voice call updates. Each line is checked for pttState, options, source, videoQuality
    /// and camera, in that order. A non-empty videoQuality line, or any camera line, ends the
    /// method there, after ld, sd or hd has fired ChangeSessionVideoQuality, or the camera event
    /// has fired; no VoiceCallEvent follows. Otherwise a group key gets the target system of the
    /// open PTT session or of the stored group. VoiceCallEvent then fires with ON, END, VIDEO or
    /// WAITE, the timestamp from _currentMessage, and whether options include notinterruptable.
    /// </summary>
    static void VoiceCall(List<string> listMessage)
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            if (listMessage.Count > 0)
            {
                TypeSwich userType = TypeSwich.None;
                string userID = "";
                string userName = "";
                string pttState = string.Empty;
                string options = "";
                string dispId = string.Empty;

                for (int indexInfo = 0; indexInfo < listMessage.Count; indexInfo++)
                {
                    if (listMessage[indexInfo].IndexOf("pttState=", StringComparison.OrdinalIgnoreCase) > -1)
                    {
                        int indexVal = listMessage[indexInfo].IndexOf("pttState=", StringComparison.OrdinalIgnoreCase);
                        indexVal += "pttState=".Length;

                        int length = listMessage[indexInfo].Length - indexVal;
                        if (length > 0)
                        {
                            pttState = listMessage[indexInfo].Substring(indexVal, length).Trim();
                        }
                    }
                    else if (listMessage[indexInfo].IndexOf("options=", StringComparison.OrdinalIgnoreCase) > -1)
                    {
                        int indexVal = listMessage[indexInfo].IndexOf("options=", StringComparison.OrdinalIgnoreCase);
                        indexVal += "options=".Length;
                        int length = listMessage[indexInfo].Length - indexVal;

                        if (length > 0)
                        {
                            options = listMessage[indexInfo].Substring(indexVal, length).Trim();
                        }
                    }
                    else if (listMessage[indexInfo].IndexOf("source=", StringComparison.OrdinalIgnoreCase) > -1)
                    {
                        int ind = listMessage[indexInfo].IndexOf("source=", StringComparison.OrdinalIgnoreCase);
                        ind += "source=".Length;
                        int lenght = listMessage[indexInfo].Length - ind;
                        if (lenght > 0)
                        {
                            ParseSourse(listMessage[indexInfo].Substring(ind, lenght).Trim(), ref userID, ref userType, ref userName, ref dispId);
                        }
                    }
                    else if (listMessage[indexInfo].IndexOf("videoQuality=", StringComparison.OrdinalIgnoreCase) > -1)
                    {
                        int indexValue = listMessage[indexInfo].IndexOf("videoQuality=", StringComparison.OrdinalIgnoreCase);
                        indexValue += "videoQuality=".Length;
                        int length = listMessage[indexInfo].Length - indexValue;
                        if (length > 0)
                        {
                            string callModeStr = listMessage[indexInfo].Substring(indexValue, length).ToLower().Trim();
                            var videoQualityType = StreamVideoQualityType.none;
                            switch (callModeStr)
                            {
                                case "ld":
                                    videoQualityType = StreamVideoQualityType.LD;
                                    break;
                                case "sd":
                                    videoQualityType = StreamVideoQualityType.SD;
                                    break;
                                case "hd":
                                    videoQualityType = StreamVideoQualityType.HD;
                                    break;
                            }
                            if (videoQualityType != StreamVideoQualityType.none)
                            {
                                EventManager.ChangeSessionVideoQuality?.Invoke(videoQualityType, false, _currentSessionId);
                            }                              
                            return;
                        }
                    }
                    else if (listMessage[indexInfo].IndexOf("camera=", StringComparison.OrdinalIgnoreCase) > -1)
                    {
                        EventManager.ChangeSessionCamera?.Invoke(_currentSessionId);
                        return;
                    }
                }
                string key2 = "";
                key2 = CustomizeData.CreateGroupKey(userID, "");
                string targetSystem = "";
                if (userType == TypeSwich.Group)
                {
                    if (AppData.PTTData.PttOpened && AppData.PTTData.PTTSessionId == _currentSessionId)
                    {
                        targetSystem = AppData.PttExtentionSourse.ServerName;
                    }
                    else if (AppData.GroupList.ContainsKey(userID))
                    {
                        targetSystem = AppData.GroupList[userID].ServerName;
                    }
                    key2 = CustomizeData.CreateGroupKey(userID, targetSystem);
                }


                long cTime = ParseOrderMessage(MessageStrParse(_currentMessage));//Для определения первого запроса на PTT

                bool nonInterruptable = options.ToLower().Contains("NotInterruptable".ToLower());

                MessageKeyType userKey = new MessageKeyType() { UniqueKey = key2, TypeUser = userType, UserName = userName, DispId = dispId };
                VoiceCallType voiceCmdType = VoiceCallType.WAITE;
                if (pttState.Equals("ON", StringComparison.OrdinalIgnoreCase))
                {
                    voiceCmdType = VoiceCallType.ON;
                }
                else if (pttState.Equals("END", StringComparison.OrdinalIgnoreCase))
                {
                    voiceCmdType = VoiceCallType.END;
                }
                else if (pttState.Equals("VIDEO", StringComparison.OrdinalIgnoreCase))
                {
                    voiceCmdType = VoiceCallType.VIDEO;
                }

                EventManager.VoiceCallEvent?.Invoke(voiceCmdType, userKey, _currentSessionId, cTime, nonInterruptable);
            }
        }
        );
    }

    /// <summary>
    /// Sorts responses to an INVITE by their first line. 180 Ringing clears PTTInited and parses
    /// the invite, taking the video flag from the session's stored mode. 100 Trying is ignored. Any
    /// other response records its cseq and Call-ID in the CSeq history.
    /// </summary>
    public static void ParseInviteReceive(string message, List<string> list, long sessionId, string cseq)
    {
        TryCatchMethod.ActionTryCatch(() =>
        {

            if (list[0].Contains(@"180 Ringing"))
            {
                AppData.PttExtentionSourse.PTTInited = false;
                if (ListInviteInfo.ContainsKey(sessionId))
                {
                    ParseInviteInput(message, sessionId, ListInviteInfo[sessionId].CurrentMode == CallMode.videoCall);
                }
                else
                {
                    ParseInviteInput(message, sessionId, false);
                }
            }
            else if (list[0].Contains(@"100 Trying"))
            {
            }
            else
            {
                string callID = ClearSymbols(ParseCallInfo(list, "Call-ID"));

                CseqContains(cseq, callID);
            }
        }
        );



    }

    /// <summary>
    /// Builds and stores the call details for an INVITE from its mobile-extention headers.
    /// broadcast and unknown call modes carry no video. duplex turns mute and speaker off, and
    /// becomes a video call with the speaker on when video was requested and PrivateVideoCall is
    /// allowed. With neither source nor target, or with a target system but no target, only the
    /// Call-ID, mute flag and duplex settings are stored, and only if the session has no entry yet;
    /// an empty SourseConnect is returned. Empty input, session -1 or an exception gives null.
    /// </summary>
    public static SourseConnect ParseInvite(string messages, long sessionId, bool videoCall)
    {
        if (string.IsNullOrEmpty(messages) || sessionId == -1)
        {
            return null;
        }

        try
        {
            string callId = string.Empty;
            string userIdReal = string.Empty;
            string targetUserId = string.Empty;
            string userValueId = string.Empty;
            string userIdValue = "";
            TypeSwich userType = TypeSwich.None;
            string userDispId = "";
            string targetSystem = "";
            string serverName = "";
            string userName = string.Empty;
            CallMode currentMode = CallMode.ptt;
            bool? speaker = null;
            SourseConnect rValue = new SourseConnect();
            // Headers are read with ParseCallInfo, so each value comes from the last matching
            // header line, cleaned.
            List<string> list = MessageStrParse(messages);
            userIdReal = ParseCallInfo(list, "mobile-extention.source");
            userIdReal = ClearSymbols(userIdReal);

            string callModeStr = ParseCallInfo(list, "mobile-extention.callMode");
            callModeStr = ClearSymbols(callModeStr);
            bool mute = true;
            switch (callModeStr)
            {
                case "broadcast":
                    currentMode = CallMode.broadcast;
                    videoCall = false;
                    break;
                case "duplex":
                    currentMode = CallMode.duplex;
                    speaker = false;
                    mute = false;
                    if (videoCall && AppData.CurrentRegisterService.PrivateVideoCall)
                    {
                        speaker = true;
                        currentMode = CallMode.videoCall;
                    }
                    else
                    {
                        videoCall = false;
                    }
                    break;
                default:
                    videoCall = false;
                    currentMode = CallMode.ptt;
                    break;
            }

            targetUserId = ParseCallInfo(list, "mobile-extention.target");
            targetUserId = ClearSymbols(targetUserId);

            targetSystem = ParseCallInfo(list, "mobile-extention.targetSystem");
            targetSystem = ClearSymbols(targetSystem);

            callId = ParseCallInfo(list, "Call-ID");
            callId = ClearSymbols(callId);

            if ((string.IsNullOrEmpty(userIdReal) && string.IsNullOrEmpty(targetUserId)) || (!string.IsNullOrEmpty(targetSystem) && string.IsNullOrEmpty(targetUserId)))
            {
                if ((!ListInviteInfo.ContainsKey(sessionId)) && !string.IsNullOrEmpty(callId))
                {
                    var addInfo = new SourseConnect() { CallId = callId, Mute = mute };
                    if (speaker.HasValue)
                    {
                        addInfo.CurrentMode = currentMode;
                        addInfo.Speaker = speaker.Value;
                    }
                    ListInviteInfo.Add(sessionId, addInfo);
                }
                return rValue;
            }

            string status3 = ParseCallInfo(list, "pttState");
            status3 = ClearSymbols(status3);

            if (!string.IsNullOrEmpty(userIdReal))
            {
                ParseSourse(userIdReal, ref userIdValue, ref userType, ref userName, ref userDispId);
            }
            else if (!string.IsNullOrEmpty(targetUserId))
            {
                ParseSourse(targetUserId, ref userIdValue, ref userType, ref userName, ref userDispId);
            }

            if (userType == TypeSwich.Group)
            {
                if (AppData.PTTData.PttOpened && AppData.PTTData.PTTSessionId == sessionId)
                {
                    serverName = AppData.PttExtentionSourse.ServerName;
                }
                else
                {
                    if (AppData.GroupList.ContainsKey(userIdValue))
                    {
                        serverName = AppData.GroupList[userIdValue].ServerName;
                    }
                }
            }
            // The key combines the party id with the target system, not with the group's server
            // name found above.
            userValueId = CustomizeData.CreateGroupKey(userIdValue, targetSystem);
            rValue = new SourseConnect()
            {
                CurrentType = userType,
                Name = userName,
                UniqueKey = userValueId,
                ServerName = serverName,
                CallId = callId,
                CurrentMode = currentMode,
                Mute = mute
            };
            if (speaker.HasValue)
            {
                rValue.CurrentMode = currentMode;
                rValue.Speaker = speaker.Value;
            }
            // A full result replaces any entry the session already has.
            if (ListInviteInfo.ContainsKey(sessionId))
            {
                ListInviteInfo[sessionId] = rValue;
            }
            else
            {
                ListInviteInfo.Add(sessionId, rValue);
            }
            return rValue;
        }
        catch
        {
            return null;
        }
    }

    /// <summary>
    /// Adopts an incoming INVITE as the PTT session when none is active (PTTSessionId is -1) and
    /// the session is either unknown or marked open. The invite must carry a Call-ID and be neither
    /// duplex nor video; &amp;&amp; binds tighter than ||, so the session id test stands on its
    /// own. A source recognised as a system dispatcher is typed as a system source before it
    /// becomes PttExtentionSourse.
    /// </summary>
    public static void ParseInviteInput(string messages, long sessionId, bool videoCall)
    {
        if (string.IsNullOrEmpty(messages) || sessionId == -1)
        {
            return;
        }

        TryCatchMethod.ActionTryCatch(() =>
        {
            if (!ListInviteInfo.ContainsKey(sessionId) || ListInviteInfo[sessionId].SessionOpen)
            {
                if (AppData.PTTData.PTTSessionId == -1)
                {
                    SourseConnect source = ParseInvite(messages, sessionId, videoCall);
                    if (!string.IsNullOrEmpty(source.CallId) && source.CurrentMode != CallMode.duplex && source.CurrentMode != CallMode.videoCall
                        || AppData.PTTData.PTTSessionId == sessionId)
                    {
                        AppData.PTTData.PTTSessionId = sessionId;
                        if (AppData.SystemDispatcher(new MessageKeyType() { UniqueKey = source.UniqueKey, TypeUser = source.CurrentType }))
                        {
                            source.CurrentType = TypeSwich.TrbonetSystem;
                        }
                        AppData.PttExtentionSourse = source;
                        SipBase.OnInviteIncomingBool = true;
                    }
                }
            }
        }
        );
    }

    /// <summary>
    /// Handles file transfer session messages. Key=value lines are matched by exact key, and each
    /// is parsed in its own wrapper, so a bad line is skipped on its own. The mode decides which
    /// session event fires, and an open message that carries data is treated as a close.
    /// </summary>
    private static void DataSession(List<string> listMessage)
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            byte[] dataValue = null;
            long lenght = 0;
            string path = "";
            string reason = "";
            string sessionId = "";
            string options = "";
            string data = "";
            string inline = "";
            int typeEncrypt = 0;
            bool hasData = false;
            int requestId = 0;
            uint crc = 0;
            SessionMode sessionMode = SessionMode.none;
            List<LostDataType> lostDatas = new List<LostDataType>();
            foreach (string transfer in listMessage)
            {
                int equl = transfer.IndexOf('=');
                if (equl == -1)
                    continue;

                string typeRegisters = transfer.Substring(0, equl);

                string messageInfo = transfer.Substring(equl + 1, transfer.Length - (equl + 1)).Trim();

                TryCatchMethod.ActionTryCatch(() =>
                {
                    switch (typeRegisters)
                    {
                        // crypto holds a suite name and a key; for example AES_CM_128_HMAC_SHA1_80
                        // inline:KEY gives typeEncrypt 1 and inline KEY. The _32 suite gives 2,
                        // and other suites give 0. inline is the text between the first and second
                        // colon of the key part.
                        case "crypto":
                            string[] parseCrypt = messageInfo.Split(' ');
                            if (parseCrypt[0].Contains("AES_CM_128_HMAC_SHA1_80"))
                            {
                                typeEncrypt = 1;
                            }
                            else if (parseCrypt[0].Contains("AES_CM_128_HMAC_SHA1_32"))
                            {
                                typeEncrypt = 2;
                            }

                            string[] inlineValue = parseCrypt[1].Split(':');
                            inline = inlineValue[1];
                            break;

                        case "mode":
                            string valueData = messageInfo;
                            // Mode words are matched exactly. Any other word gives none, and no
                            // event fires.
                            switch (valueData)
                            {
                                case "open":
                                    sessionMode = SessionMode.open;
                                    break;
                                case "close":
                                    sessionMode = SessionMode.close;
                                    break;
                                case "upload":
                                    sessionMode = SessionMode.upload;
                                    break;
                                case "finish":
                                    sessionMode = SessionMode.finish;
                                    break;
                                case "download":
                                    sessionMode = SessionMode.download;
                                    break;
                                case "cancel":
                                    sessionMode = SessionMode.cancel;
                                    break;
                                case "repeat":
                                    sessionMode = SessionMode.repeat;
                                    break;
                                default:
                                    sessionMode = SessionMode.none;
                                    break;
                            }

                            break;

                        case "sessionId":
                            sessionId = messageInfo;
                            break;

                        case "requestid":
                            TryCatchMethod.ActionTryCatch(() =>
                            {
                                requestId = Convert.ToInt32(messageInfo);
                            });
                            break;


                        case "crc":
                            TryCatchMethod.ActionTryCatch(() =>
                            {
                                if (!string.IsNullOrEmpty(messageInfo))
                                    crc = Convert.ToUInt32(messageInfo);
                            });
                            break;

                        // data is Base64. Text that does not decode throws, so hasData stays false
                        // for that line.
                        case "data":
                            data = messageInfo;
                            dataValue = Convert.FromBase64String(data);
                            hasData = true;
                            break;

                        case "options":
                            options = messageInfo;
                            break;

                        case "path":
                            path = messageInfo;
                            break;

                        // A non-numeric length is skipped by the line's wrapper, and the length
                        // stays 0.
                        case "length":
                            lenght = Convert.ToInt32(messageInfo);
                            break;

                        case "reason":
                            reason = messageInfo;
                            break;

                        // lostData has the form timestamp:length; for example 1200:512 gives
                        // Timestamp 1200 and Length 512, and a length containing * gives 0. A
                        // value without a colon fails to parse, yet an entry with default values
                        // is still added.
                        case "lostData":
                            LostDataType lostData = new LostDataType();

                            int startLenghth = messageInfo.IndexOf(':');
                            if (startLenghth == -1)
                            {
                                startLenghth = 0;
                            }


                            TryCatchMethod.ActionTryCatch(() =>
                            {
                                lostData.Timestamp = Convert.ToInt32(messageInfo.Substring(0, startLenghth));

                                string valueLengthStr = messageInfo.Substring(startLenghth + 1, messageInfo.Length - startLenghth - 1);
                                if (valueLengthStr.Contains("*"))
                                {
                                    lostData.Length = 0;
                                }
                                else
                                {
                                    lostData.Length = Convert.ToInt32(valueLengthStr);
                                }
                            });
                            lostDatas.Add(lostData);
                            break;
                    }
                }
                );
            }

            // A session id is adopted only when none is set or the current one is "0".
            if (string.IsNullOrEmpty(SendFileBase.CurrentProtocol.SessionId) || SendFileBase.CurrentProtocol.SessionId == "0")
            {
                SendFileBase.CurrentProtocol.SessionId = sessionId;
            }

            // Any data in the message marks the current session as Closing.
            if (hasData)
            {
                SendFileBase.CurrentProtocol.SessionState = SessionState.Closing;
            }

            switch (sessionMode)
            {
                case SessionMode.open:
                    if (hasData)
                    {
                        EventManager.CloseSession?.Invoke(sessionId, dataValue);
                        break;
                    }
                    EventManager.OpendSession?.Invoke(sessionId, path, options, inline, typeEncrypt);

                    break;
                case SessionMode.close:
                    EventManager.CloseSession?.Invoke(sessionId, dataValue);
                    break;
                case SessionMode.upload:
                    EventManager.UploadSession?.Invoke(sessionId, lostDatas);
                    break;
                case SessionMode.finish:
                    EventManager.FinishSession?.Invoke(sessionId, lostDatas, lenght, crc);
                    break;
                case SessionMode.download:
                    EventManager.DownloadSession?.Invoke(sessionId, path, lenght, inline, typeEncrypt);
                    break;
                case SessionMode.cancel:
                    EventManager.CanceledSession?.Invoke(sessionId, reason);
                    break;
                case SessionMode.repeat:
                    EventManager.RepeatSession?.Invoke(sessionId);
                    break;
            }
        }
        );

    }

    /// <summary>
    /// Parses the register settings only when a RegisterEvent handler exists; ParseRegisterInfo
    /// fires that event itself.
    /// </summary>
    static void Register(List<string> listMessage)
    {
        if (EventManager.RegisterEvent != null)
        {
            ParseRegisterInfo(listMessage);
        }
    }

    /// <summary>
    /// Unregister only fires UnregisterAction.
    /// </summary>
    static void Unregister(List<string> listMessage)
    {
        EventManager.UnregisterAction?.Invoke();
    }


    /// <summary>
    /// Applies the service buttons sent as key lines in the register settings. The button type
    /// decides which service turns on: 1 first aid, 2 emergency, 3 fire, 4 police, 5 incident
    /// report, 6 lone worker, 7 PTT. From protocol 30 the type, role, caption and phone come from
    /// the ParseUserInfo items i, r, n and p; before that they are the first four tokens. Captions
    /// of types 1, 3, 4 and 5 get a trailing line break when not empty.
    /// </summary>
    public static void ParseButtons(List<string> buttons)
    {
        foreach (string item in buttons)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                string itemValue = item;

                // Tokens are taken from the cleaned item, and an item with no tokens is skipped.
                List<string> messageList = ParseMesageInfo(ClearSymbols(item));
                if (messageList.Count == 0)
                    return;

                string userType = string.Empty;
                string role = string.Empty;
                string caption = string.Empty;
                string phoneNumber = string.Empty;
                string data = string.Empty;

                // A quoted p: value holds lone worker settings. It is copied into data in lower
                // case and replaced by ';' in the item, so its inner semicolons do not split the
                // outer list; for example i:6;p:"t:30;a:start" gives data t:30;a:start.
                if (itemValue.Contains("p:"))
                {
                    int indexEqual = itemValue.IndexOf("p:");
                    string message = itemValue.Substring(indexEqual, itemValue.Length - indexEqual).ToLowerInvariant().Trim();
                    int newIndexEqual = message.IndexOf('"');
                    if (newIndexEqual > -1)
                    {
                        int endIndex = message.IndexOf('"', newIndexEqual + 1);
                        data = message.Substring(newIndexEqual, endIndex - newIndexEqual);
                        itemValue = itemValue.Replace(data, ";");
                        data = data.Replace("\"", "");
                    }
                }
                RadioType radioType = new RadioType();
                // registerUser defaults to true here, so ParseUserInfo reads i as SipId and the
                // button type arrives in SipId.
                var parserUser = ParseInfo.ParseUserInfo(itemValue, ref radioType, TypeSwich.None);

                if (AppData.CurrentProtocolVersion >= 30)
                {
                    userType = parserUser.SipId;
                    role = parserUser.Role;
                    caption = parserUser.UserName;
                    phoneNumber = parserUser.Phone;
                }
                else
                {
                    userType = messageList[0].Trim();

                    if (messageList.Count >= 2)
                    {
                        role = messageList[1].ToLowerInvariant().Trim();
                        if (messageList.Count > 2)
                        {
                            caption = messageList[2];
                        }
                        if (messageList.Count > 3)
                        {
                            phoneNumber = messageList[3];
                        }
                    }
                }

                switch (userType)
                {
                    case "1":
                        AppData.CurrentRegisterService.FirstAid = true;
                        if (!string.IsNullOrEmpty(caption))
                        {
                            caption += "\n";
                        }
                        AppData.CurrentRegisterService.FirstAidCaption = caption;
                        break;
                    case "2":
                        AppData.CurrentRegisterService.Emergancy = true;
                        AppData.CurrentRegisterService.EmergancyCaption = caption;

                        break;
                    case "3":
                        AppData.CurrentRegisterService.Fire = true;
                        if (!string.IsNullOrEmpty(caption))
                        {
                            caption += "\n";
                        }
                        AppData.CurrentRegisterService.FireCaption = caption;

                        break;

                    case "4":
                        AppData.CurrentRegisterService.Police = true;
                        if (!string.IsNullOrEmpty(caption))
                        {
                            caption += "\n";
                        }
                        AppData.CurrentRegisterService.PoliceCaption = caption;

                        break;

                    case "5":
                        AppData.CurrentRegisterService.ReportIncident = true;
                        if (!string.IsNullOrEmpty(caption))
                        {
                            caption += "\n";
                        }
                        AppData.CurrentRegisterService.ReportCaption = caption;

                        break;
                    // Lone worker: the mobile client starts with every action off and enables
                    // those named in the a item of the settings, so a:start,reset enables start
                    // and reset. Other apps allow all three. t gives LWTime, which is 0 when
                    // absent.
                    case "6":
                        AppData.CurrentRegisterService.LW = true;
                        AppData.CurrentRegisterService.LWCaption = caption;
                        AppData.CurrentRegisterService.LWTime = 0;
                        if (AppData.CurrentApp == AppType.MobileClient)
                        {
                            AppData.CurrentRegisterService.LWStart = false;
                            AppData.CurrentRegisterService.LWStop = false;
                            AppData.CurrentRegisterService.LWReset = false;
                        }
                        else
                        {
                            AppData.CurrentRegisterService.LWStart = true;
                            AppData.CurrentRegisterService.LWStop = true;
                            AppData.CurrentRegisterService.LWReset = true;
                        }

                        if (!string.IsNullOrEmpty(data) || !string.IsNullOrEmpty(phoneNumber))
                        {
                            RadioType newRadioType = new RadioType();
                            TryCatchMethod.ActionTryCatch(() =>
                            {

                                var parser = ParseInfo.ParseUserInfo(!string.IsNullOrEmpty(data) ? data : phoneNumber, ref newRadioType, TypeSwich.Alarm);

                                AppData.CurrentRegisterService.LWTime = parser.Time;

                                if (AppData.CurrentApp == AppType.MobileClient)
                                {
                                    if (!string.IsNullOrEmpty(parser.Actions))
                                    {
                                        AppData.CurrentRegisterService.LWStart = parser.Actions.Contains("start");
                                        AppData.CurrentRegisterService.LWStop = parser.Actions.Contains("stop");
                                        AppData.CurrentRegisterService.LWReset = parser.Actions.Contains("reset");
                                    }
                                    else
                                    {
                                        AppData.CurrentRegisterService.LWStart = false;
                                        AppData.CurrentRegisterService.LWStop = false;
                                        AppData.CurrentRegisterService.LWReset = false;

                                    }
                                }
                            });
                        }
                        else
                        {
                            AppData.CurrentRegisterService.LWTime = 0;
                        }
                        break;

                    // PTT defaults to RTT. A role of ptt or rtt selects that mode, and gsm selects
                    // a phone call, which falls back to None when there is no phone number.
                    case "7":
                        // userType is "7" in this branch, so byte.Parse gives 7 and the inner case
                        // runs.
                        switch (byte.Parse(userType))
                        {
                            case 7:
                                {
                                    AppData.PTTData.PTTMode = PTTType.RTT;
                                    AppData.PTTData.PhoneNumber = string.Empty;

                                    AppData.CurrentRegisterService.PTTCaption = caption;
                                    if (!string.IsNullOrEmpty(role))
                                    {
                                        switch (role.ToLower())
                                        {
                                            case "ptt":
                                                AppData.PTTData.PTTMode = PTTType.PTT;
                                                break;
                                            case "rtt":
                                                AppData.PTTData.PTTMode = PTTType.RTT;
                                                break;
                                            case "gsm":
                                                AppData.PTTData.PTTMode = PTTType.GsmCall;
                                                AppData.PTTData.PhoneNumber = phoneNumber;
                                                if (string.IsNullOrEmpty(AppData.PTTData.PhoneNumber))
                                                {
                                                    AppData.PTTData.PTTMode = PTTType.None;
                                                }
                                                break;
                                        }
                                    }


                                    AppData.CurrentRegisterService.PTT = true;
                                }
                                break;
                        }
                        break;
                }
            }
            );
        }
    }

    /// <summary>
    /// Parses register or config settings into a RegisterServerType and updates
    /// AppData.CurrentRegisterService. Keys and values are lower-cased; only selfcontact and key
    /// keep the original case. Intervals arrive in seconds and are stored in milliseconds, so
    /// locationinterval=60 gives 60000. Service and capability flags are substring tests on their
    /// lists. A protocol version of zero gives null before any event fires, though the service
    /// flags are already updated by then. Otherwise buttons are applied for the mobile client, and
    /// RegisterEvent and UpdateTable fire.
    /// </summary>
    public static RegisterServerType ParseRegisterInfo(List<string> listMessage)
    {
        long locationEmergencyInterval = 0;
        long indoorEmergencyInterval = 0;
        long indoorInterval = 0;
        long registerlocationInterval = 0;
        StreamVideoQualityType streamVideoQuality = StreamVideoQualityType.none;
        List<string> buttonsList = new List<string>();
        // Defaults: location priority Location, and register and emergency location intervals of
        // 30 s (30000 ms). The protocol version starts at the current one, so a config without a
        // version still counts as valid.
        RegisterServerType curentRegister = new RegisterServerType() { currentLocationType = LocationTypePriority.Location, beaconCount = 0, indoorInterval = 0, indoorEmergencyInterval = 0, registerlocationInterval = 30000, locationEmergencyInterval = 30000, ProtocolVersion = AppData.CurrentProtocolVersion};
        TryCatchMethod.ActionTryCatch(() =>
        {
            foreach (string message in listMessage)
            {
                if (!string.IsNullOrEmpty(message))
                {
                    int indexEqual = message.IndexOf("=");
                    if (indexEqual != -1)
                    {
                        string key = message.Substring(0, indexEqual).ToLowerInvariant().Trim();
                        string valueStr = "";
                        string valueStrOriginal = "";
                        if (message.Length > indexEqual + 1)
                        {
                            valueStrOriginal = message.Substring(indexEqual + 1, message.Length - (indexEqual + 1)).Trim();
                            valueStr = valueStrOriginal.ToLowerInvariant();
                        }

                        switch (key.ToLowerInvariant())

                        {
                            case "serveruuid":
                                AppData.CurrentRegisterService.ServerUUID = valueStr.Trim();
                                break;
                            case "selfcontact":
                                TryCatchMethod.ActionTryCatch(() =>
                                {
                                    string userId = string.Empty;
                                    TypeSwich userType = TypeSwich.Radio;
                                    string userName = string.Empty;
                                    string dispId = string.Empty;
                                    // The original-case value is parsed, so the contact's name
                                    // keeps its case.
                                    ParseSourse(valueStrOriginal.Trim(), ref userId, ref userType, ref userName, ref dispId);
                                    AppData.CurrentRegisterService.SelfContact = new MessageKeyType() { TypeUser = userType, UserName = userName, UniqueKey = userId, DispId = dispId };
                                });
                                break;
                            case "defaultmonitor":
                                // defaultmonitor has the form type:id@system; for example
                                // group:12@main adds the key CreateGroupKey(12, main). A value
                                // without '@' throws inside the outer wrapper, which ends the scan
                                // of the remaining lines.
                                var modVal = valueStr.Trim().Split(':')[1].Split('@');
                                var monKey = CustomizeData.CreateGroupKey(modVal[0], modVal[1]);
                                curentRegister.monitors.Add(monKey);
                                break;
                            case "videoquality":
                                switch (valueStr.Trim())
                                {
                                    case "ld":
                                        streamVideoQuality = StreamVideoQualityType.LD;
                                        break;
                                    case "sd":
                                        streamVideoQuality = StreamVideoQualityType.SD;
                                        break;
                                    case "hd":
                                        streamVideoQuality = StreamVideoQualityType.HD;
                                        break;
                                }
                                break;
                            case "protocolversion":
                                long protocolVersion = 0;
                                TryCatchMethod.ActionTryCatch(() =>
                                {
                                    // A non-numeric version leaves 0, which later makes the method
                                    // return null.
                                    protocolVersion = Convert.ToInt32(valueStr.Trim());
                                });
                                curentRegister.ProtocolVersion = protocolVersion;
                                break;
                            case "defaulttarget":
                                curentRegister.DefaultTarget = valueStr.Trim();
                                break;
                            case "defaulttargetsystem":
                                curentRegister.DefaultTargetSystem = valueStr.Trim();
                                break;
                            case "registerservices":
                                curentRegister.registerServices = valueStr.Trim();
                                break;
                            case "voiceservices":
                                curentRegister.voiceServices = valueStr.Trim();
                                break;
                            case "locationemergencyinterval":
                                TryCatchMethod.ActionTryCatch(() =>
                                {
                                    locationEmergencyInterval = Convert.ToInt32(valueStr.Trim()) * 1000;
                                });
                                break;
                            case "indooremergencyinterval":
                                TryCatchMethod.ActionTryCatch(() =>
                                {
                                    indoorEmergencyInterval = Convert.ToInt32(valueStr.Trim()) * 1000;
                                });
                                break;
                            case "key":
                                curentRegister.buttons.Add(valueStrOriginal);
                                break;
                            case "locationinterval":
                                TryCatchMethod.ActionTryCatch(() =>
                                {
                                    registerlocationInterval = Convert.ToInt32(valueStr.Trim()) * 1000;
                                });
                                // locationinterval is stored directly, while the emergency
                                // interval is settled after the loop.
                                curentRegister.registerlocationInterval = registerlocationInterval;
                                break;
                            case "beaconcount":
                                int beaconCount = 0;
                                TryCatchMethod.ActionTryCatch(() =>
                                {
                                    beaconCount = Convert.ToInt32(valueStr.Trim());
                                });
                                curentRegister.beaconCount = beaconCount;
                                break;
                            case "indoorinterval":
                                TryCatchMethod.ActionTryCatch(() =>
                                {
                                    indoorInterval = Convert.ToInt32(valueStr.Trim()) * 1000;
                                });
                                break;
                            case "capabilities":
                                curentRegister.capabilities = valueStr.Trim();
                                break;
                            case "alarmtype":
                                curentRegister.alarmType = valueStr.Trim();
                                break;
                            case "attach":
                                curentRegister.attachSize = valueStr.Trim();
                                break;
                            case "locationpriority":
                                // CurrentLocationType is reset to Location here, while the
                                // result's own priority comes from the value.
                                AppData.CurrentLocationType = LocationTypePriority.Location;

                                TryCatchMethod.ActionTryCatch(() =>
                                {

                                    if (valueStr.IndexOf("location") > -1)
                                    {
                                        curentRegister.currentLocationType = LocationTypePriority.Location;
                                    }
                                    else if (valueStr.IndexOf("indoor") > -1)
                                    {
                                        curentRegister.currentLocationType = LocationTypePriority.Indoor;
                                    }
                                });
                                break;

                        }
                    }
                }
            }
            // Without a registerservices line the flag updates below are skipped, but the result
            // is still returned and the events still fire.
            if (curentRegister.registerServices == null)
                return;

            AppData.CurrentRegisterService.Job = curentRegister.registerServices.Contains("job");
            AppData.CurrentRegisterService.Text = curentRegister.registerServices.Contains("text");
            AppData.CurrentRegisterService.Voice = curentRegister.registerServices.Contains("voice");
            AppData.CurrentRegisterService.Map = curentRegister.registerServices.Contains("location");

            // Without voice the voice list is ignored, so the four call flags reset below stay off
            // unless the protocol is below 21.
            if (!AppData.CurrentRegisterService.Voice)
            {
                curentRegister.voiceServices = null;
            }

            AppData.CurrentRegisterService.PrivateFullDuplexCalls = false;
            AppData.CurrentRegisterService.PhoneCalls = false;
            AppData.CurrentRegisterService.PrivateHalfDuplexCalls = false;
            AppData.CurrentRegisterService.GroupCalls = false;
            AppData.CurrentRegisterService.InitializeCall = true;

            // Below protocol 21 the calls, change rights and recorders get fixed defaults; a
            // capabilities line still overrides the change rights and recorders.
            if (curentRegister.ProtocolVersion < 21)
            {
                AppData.CurrentRegisterService.PhoneCalls = true;
                AppData.CurrentRegisterService.PrivateHalfDuplexCalls = true;
                AppData.CurrentRegisterService.GroupCalls = true;
                AppData.CurrentRegisterService.ChangeSafetyActivation = true;
                AppData.CurrentRegisterService.ChangeHomeGroup = true;
                AppData.CurrentRegisterService.ChangeMonitorGroup = true;
                AppData.CurrentRegisterService.VoiceRecorder = false;
                AppData.CurrentRegisterService.VideoRecorder = false;
            }
            // Location may be disabled unless a capabilities list from protocol 25 onward omits
            // disablelocation.
            AppData.CurrentRegisterService.AllowDisableLocation = true;
            // Capabilities are substring tests, and recordaudio controls both recorders.
            // initializecall counts from protocol 23 and disablelocation from protocol 25; below
            // those versions the values set above stay.
            if (curentRegister.capabilities != null)
            {
                AppData.CurrentRegisterService.ChangeHomeGroup = curentRegister.capabilities.Contains("changehomegroup");
                AppData.CurrentRegisterService.ChangeMonitorGroup = curentRegister.capabilities.Contains("changemonitorgroup");
                AppData.CurrentRegisterService.ChangeSafetyActivation = curentRegister.capabilities.Contains("changesafetyactivation");
                AppData.CurrentRegisterService.ClearRecords = curentRegister.capabilities.Contains("deletesavedaudio");
                AppData.CurrentRegisterService.VoiceRecorder = curentRegister.capabilities.Contains("recordaudio");
                AppData.CurrentRegisterService.VideoRecorder = curentRegister.capabilities.Contains("recordaudio");
                if (curentRegister.ProtocolVersion >= 23)
                {
                    AppData.CurrentRegisterService.InitializeCall = curentRegister.capabilities.Contains("initializecall");
                    
                }
                if (curentRegister.ProtocolVersion >= 25)
                {
                    AppData.CurrentRegisterService.AllowDisableLocation = curentRegister.capabilities.Contains("disablelocation");
                }
            }
            if (curentRegister.ProtocolVersion <= 28)
            {
                // Size limits depend on the protocol. 1024L * 1024 * 1024 * 100 is 107 374 182 400
                // and 1024 * 1024 * 2 + 512 * 1024 is 2 621 440; the later branch uses 104 857 600
                // and 2 097 122. An attach line overrides them; for example
                // attach=sd:2000;gsz:3000000 sets MaxSizeMessage 2000 and MaxSizeGroup 3000000,
                // and items that fail to parse are skipped.
                AppData.CurrentRegisterService.MaxSizePrivate = 1024L * 1024 * 1024 * 100;
                AppData.CurrentRegisterService.MaxSizeGroup = 1024 * 1024 * 2 + 512 * 1024;
                AppData.CurrentRegisterService.MaxSizeMessage = 1500;
            }
            else
            {
                AppData.CurrentRegisterService.MaxSizePrivate = 1024 * 1024 * 100;
                AppData.CurrentRegisterService.MaxSizeGroup = 1024 * 1024 * 2 - 30;
                AppData.CurrentRegisterService.MaxSizeMessage = 1500;
            }
            AppData.CurrentRegisterService.ServerVideoQuality = streamVideoQuality;

            if (!string.IsNullOrEmpty(curentRegister.attachSize))
            {
                TryCatchMethod.ActionTryCatch(() =>
                {
                    string[] attachSizeValues = curentRegister.attachSize.Split(';');
                    foreach (string itemSplit in attachSizeValues)
                    {
                        try
                        {

                            string[] valueSplit = itemSplit.Split(':');
                            int valueInt = Convert.ToInt32(valueSplit[1].Trim());

                            switch (valueSplit[0].ToLower())
                            {
                                case "sd":
                                case "shortdatasize":
                                    AppData.CurrentRegisterService.MaxSizeMessage = valueInt;
                                    break;

                                case "psz":
                                case "privatedatasize":
                                    AppData.CurrentRegisterService.MaxSizePrivate = valueInt;
                                    break;

                                case "gsz":
                                case "groupdatasize":
                                    AppData.CurrentRegisterService.MaxSizeGroup = valueInt;
                                    break;
                            }
                        }
                        catch
                        {
                        }
                    }
                });
            }

            // Private video calls also need all of the listed display and device flags to be off.
            if (curentRegister.voiceServices != null)
            {
                AppData.CurrentRegisterService.PrivateFullDuplexCalls = curentRegister.voiceServices.Contains("privatefullduplexcalls");
                AppData.CurrentRegisterService.PrivateHalfDuplexCalls = curentRegister.voiceServices.Contains("privatehalfduplexcalls");
                AppData.CurrentRegisterService.PhoneCalls = curentRegister.voiceServices.Contains("phonecalls");
                AppData.CurrentRegisterService.GroupCalls = curentRegister.voiceServices.Contains("groupcalls");
                AppData.CurrentRegisterService.PrivateVideoCall = curentRegister.voiceServices.Contains("privatevideocalls");

                AppData.CurrentRegisterService.PrivateVideoCall &= (!AppData.SimplifiedMode) && (!AppData.TeloDisplayEnable) &&
                                                                   (!AppData.KirisunEnable) && !AppData.RuggearRG190 && 
                                                                   !AppData.DisplayEnable_160_120;
            }

            // Below protocol 16 only the plain alarm is offered. From protocol 16 the alarmtype
            // list decides; lowbattery also needs battery info enabled, and nodisturb is checked
            // only from protocol 19, being always on before that.
            if (curentRegister.ProtocolVersion < 16)
            {
                AppData.CurrentRegisterService.Alarm = true;
                AppData.CurrentRegisterService.ManDown = false;
                AppData.CurrentRegisterService.NoMovements = false;
                AppData.CurrentRegisterService.Shake = false;
                AppData.CurrentRegisterService.DND = false;
                AppData.CurrentRegisterService.LowBattery = false;
            }
            else if (!string.IsNullOrEmpty(curentRegister.alarmType))
            {
                AppData.CurrentRegisterService.ManDown = curentRegister.alarmType.Contains("mandown");
                AppData.CurrentRegisterService.NoMovements = curentRegister.alarmType.Contains("nomovement");
                AppData.CurrentRegisterService.Shake = curentRegister.alarmType.Contains("shake");
                AppData.CurrentRegisterService.Alarm = curentRegister.alarmType.Contains("alarm");
                AppData.CurrentRegisterService.LowBattery = !BatteryStateInfo.Disable && curentRegister.alarmType.Contains("lowbattery");
                bool dnd = curentRegister.ProtocolVersion >= 19 ? curentRegister.alarmType.Contains("nodisturb") : true;
                AppData.CurrentRegisterService.DND = dnd;
            }
            // The indoor emergency interval falls back to the normal indoor interval; for example
            // indoorinterval=10 without indooremergencyinterval gives 10000 for both.
            curentRegister.indoorEmergencyInterval = indoorEmergencyInterval > 0 ? indoorEmergencyInterval : indoorInterval;
            curentRegister.indoorInterval = indoorInterval;
            // Indoor timings and the beacon count reach AppData only when indoor is among the
            // services.
            if (curentRegister.registerServices.Contains("indoor"))
            {
                AppData.TimeIndoor = curentRegister.indoorInterval;
                AppData.TimeIndoorEmergency = curentRegister.indoorEmergencyInterval;
                AppData.CountBeacon = curentRegister.beaconCount;
                AppData.CurrentRegisterService.Indoor = true;
            }
            else
            {
                AppData.CurrentRegisterService.Indoor = false;
            }

            // With sos, location turns on when either interval is positive, and voice is forced
            // on. Without sos, location needs the location service together with an emergency
            // interval, or any location interval. registerlocationInterval here is the local
            // value, which is 0 when there is no locationinterval line.
            if (curentRegister.registerServices.Contains("sos"))
            {
                if (locationEmergencyInterval > 0 || registerlocationInterval > 0)
                {
                    AppData.CurrentRegisterService.Location = true;
                }
                else
                {
                    AppData.CurrentRegisterService.Location = false;
                }
                AppData.CurrentRegisterService.Voice = true;
            }
            else
            {
                if ((curentRegister.registerServices.Contains("location") && locationEmergencyInterval > 0) || (registerlocationInterval > 0))
                {
                    AppData.CurrentRegisterService.Location = true;
                }
                else
                {
                    AppData.CurrentRegisterService.Location = false;
                }
            }            
            // The stored emergency interval falls back to the register interval. It ends at 0 when
            // neither line is present, replacing the 30 s default.
            curentRegister.locationEmergencyInterval = locationEmergencyInterval > 0 ? locationEmergencyInterval : registerlocationInterval;
        }
        );
        if (curentRegister.ProtocolVersion == 0)
            return null;
        // Lone worker is reset before the buttons are applied again, so it stays off unless a type
        // 6 key is sent.
        if ((AppData.CurrentApp == AppType.MobileClient && curentRegister.buttons != null))
        {
            AppData.CurrentRegisterService.LW = false;
            ParseButtons(curentRegister.buttons);
        }
        // From protocol 31 the SOS app allows private video calls, whatever the voice list said.
        if(AppData.CurrentApp == AppType.SOS && curentRegister.ProtocolVersion >= 31)
        {
            AppData.CurrentRegisterService.PrivateVideoCall = true;
        }
        EventManager.RegisterEvent?.Invoke(curentRegister);
        EventManager.UpdateTable?.Invoke();
        return curentRegister;
    }

    /// <summary>
    /// Builds a beacon reading for an NFC tag with the given major and minor, zero distance and
    /// power, and Excellent quality, stamped with the current time. Returns null when either part
    /// is empty.
    /// </summary>
    public static BeaconType GetNFCValue(string major, string minor)
    {
        BeaconType newNFC = null;
        if (!string.IsNullOrEmpty(major) && !string.IsNullOrEmpty(minor))
        {
            newNFC = new BeaconType
            {
                Distance = 0,
                Identifier = "NFC",
                Major = major,
                Minor = minor,
                UUID = "00000000-0000-0000-0000-000000000000",
                RSSI = 0,
                TX = 0,
                DataUtc = DateTime.UtcNow,
                TimeStamp = AppData.GetTimeStamp,
                State = true,
                Quality = BeaconQuality.Excellent
            };
        }
        return newNFC;
    }

    /// <summary>
    /// Parses NFC text that contains NSI#. The part after the first '#' is lower-cased and split on
    /// ':' into major and minor; for example NSI#12:34 gives major 12 and minor 34. Fewer than two
    /// parts leave major or minor empty, so the result is null.
    /// </summary>
    public static BeaconType ParseNFCValue(string ms)
    {
        string major = string.Empty;
        string minor = string.Empty;
        string powerStr = string.Empty;
        if (!ms.Contains("NSI#"))
        {
            return null;
        }

        int indexEqual = ms.IndexOf("#");
        if (indexEqual == -1)
            return null;

        string[] beaconValue = ms.Substring(indexEqual + 1, ms.Length - indexEqual - 1).ToLowerInvariant().Trim().Trim().Split(':');
        if (beaconValue.Length >= 2)
        {
            major = beaconValue[0].Trim();
            minor = beaconValue[1].Trim();
            if (beaconValue.Length >= 3)
            {
                powerStr = beaconValue[2].Trim();
            }
        }

        return GetNFCValue(major, minor);
    }
}
