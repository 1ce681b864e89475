/*
 * Builds the data behind a messages screen that is in one of two modes: a list of conversations,
 * or a chooser of contacts to write to. ViewWillAppear picks the mode from _currentType.
 * AllMessagesWindow turns AppData.MessagesUsers into one row per conversation, sets expired ones
 * aside for RemoveMessage, and then calls FilterMessages. NewMessageWindow collects radios, groups
 * and dispatchers into contact rows and hands them to FilterContacts. The static handler
 * properties attach handlers to EventManager, and these are shared by every instance. Many virtual
 * members have empty bodies and do nothing unless overridden, and most work runs inside
 * TryCatchMethod.ActionTryCatch.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

public class MessagesControllerBase
{
    /// <summary>
    /// Write-only. It first detaches the handler stored by the last assignment and then attaches
    /// the new one, so a second assignment replaces the handler rather than adding another.
    /// Assigning null only detaches. The stored handler is static, so one instance's assignment
    /// replaces another's.
    /// </summary>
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

    /// <summary>
    /// Uses the same replace-on-assign pattern as OpenPttWindowEvent, here for
    /// EventManager.AddRadioAction.
    /// </summary>
    protected static Action<MessageKeyType> AddRadioAction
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

    /// <summary>
    /// Uses the same replace-on-assign pattern, here for EventManager.AddDispatcherAction.
    /// </summary>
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

    /// <summary>
    /// Uses the same replace-on-assign pattern, here for EventManager.ReconnectEvent.
    /// </summary>
    protected static Action ReconnectAction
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
    /// Uses the same replace-on-assign pattern, here for EventManager.AddGroupAction.
    /// </summary>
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

    /// <summary>
    /// Uses the same replace-on-assign pattern, here for EventManager.NewMessage. Only
    /// AllMessagesWindow assigns a handler; NewMessageWindow and UnSubscribeEvent clear it.
    /// </summary>
    protected static Action<MessageKeyType, MessageType, int, bool> NewMessageAction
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

    /// <summary>
    /// Conversation rows. AddDataMessages(dictionary) refills them and RemoveItem deletes them.
    /// </summary>
    protected List<TypeItemMessages> _tableItems = new List<TypeItemMessages>();

    /// <summary>
    /// Contact rows, rebuilt from scratch by each AddDataContacts call.
    /// </summary>
    protected List<TypeItem> _tableContactsItems = new List<TypeItem>();

    /// <summary>
    /// Search text. The filter hooks trim it and HideSearch resets it to empty.
    /// </summary>
    protected string _findText = "";

    /// <summary>
    /// Current mode. It decides which window ViewWillAppear rebuilds and which data AddData
    /// refreshes.
    /// </summary>
    protected TypeWindow _currentType = TypeWindow.AllMessages;

    /// <summary>
    /// Holds the handler now attached to EventManager, so the setter can detach it on the next
    /// assignment.
    /// </summary>
    protected static Action _openPttWindowEvent;

    protected static Action<MessageKeyType> _addRadioAction;

    protected static Action<MessageKeyType> _addDispatcherAction;

    protected static Action _reconnectAction;

    protected static Action<MessageKeyType> _addGroupAction;

    protected static Action<MessageKeyType, MessageType, int, bool> _newMessageAction;

    /// <summary>
    /// Set to true by AddDataContacts and to false by AllMessagesWindow.
    /// </summary>
    protected bool _chooseContact;

    /// <summary>
    /// Detaches every handler and empties both tables. ViewWillAppear rebuilds them.
    /// </summary>
    public virtual void ViewWillDisappear()
    {
        TryCatchMethod.ActionTryCatch(
            delegate
            {
                UnSubscribeEvent();
                _tableItems.Clear();
                _tableContactsItems.Clear();
            }
        );
    }

    public virtual void OnDestroyView()
    {
    }

    /// <summary>
    /// A row's key is its ID followed by its cell type's name, so ID "12" with Group matches
    /// "12Group". Only the first match is removed, and a key that matches nothing leaves the table
    /// unchanged.
    /// </summary>
    public void RemoveItem(string itemKey)
    {
        TryCatchMethod.ActionTryCatch(
            delegate
            {
                for (int i = 0; i < _tableItems.Count; i++)
                {
                    if (_tableItems[i].ID + _tableItems[i].CurrentTypeCell.ToString() == itemKey)
                    {
                        _tableItems.RemoveAt(i);
                        break;
                    }
                }
            }
        );
    }

    /// <summary>
    /// Attaches UnSubscribeEvent to the PTT window event before the mode's window is rebuilt, so
    /// opening that window drops this screen's subscriptions.
    /// </summary>
    public virtual void ViewWillAppear()
    {
        TryCatchMethod.ActionTryCatch(
            delegate
            {
                OpenPttWindowEvent = UnSubscribeEvent;
                if (_currentType == TypeWindow.AllMessages)
                {
                    AllMessagesWindow();
                }
                else
                {
                    NewMessageWindow();
                }
            }
        );
    }

    public virtual void ViewDidLoad()
    {
    }

    protected virtual void Reconnect()
    {
    }

    /// <summary>
    /// Clears every subscription first, including NewMessageAction. A caller that wants new-message
    /// updates must therefore assign NewMessageAction after this call, as AllMessagesWindow does.
    /// </summary>
    protected void SubscribeEvent()
    {
        TryCatchMethod.ActionTryCatch(
            delegate
            {
                UnSubscribeEvent();
                OpenPttWindowEvent = UnSubscribeEvent;
                AddRadioAction = AddData;
                AddGroupAction = AddData;
                AddDispatcherAction = AddData;
                ReconnectAction = Reconnect;
            }
        );
    }

    /// <summary>
    /// Assigning null to each property detaches the handler it had stored. The PTT event handler is
    /// cleared too, even when this method is running as that handler.
    /// </summary>
    protected void UnSubscribeEvent()
    {
        TryCatchMethod.ActionTryCatch(
            delegate
            {
                ReconnectAction = null;
                AddRadioAction = null;
                AddGroupAction = null;
                AddDispatcherAction = null;
                NewMessageAction = null;
                OpenPttWindowEvent = null;
            }
        );
    }

    /// <summary>
    /// Runs when a radio, group or dispatcher is added. In conversation mode it rebuilds every
    /// conversation row. Otherwise it rebuilds the contacts with updateValues true, so inactive
    /// entries reach FilterContacts as a removal list.
    /// </summary>
    protected virtual void AddData(MessageKeyType mkt)
    {
        TryCatchMethod.ActionTryCatch(
            delegate
            {
                if (_currentType == TypeWindow.AllMessages)
                {
                    string messageId = CustomizeData.GetMessageId(
                        new MessageKeyType
                        {
                            UniqueKey = mkt.UniqueKey,
                            TypeUser = mkt.TypeUser,
                            UserName = mkt.UserName
                        }
                    );
                    AddDataMessages();
                }
                else
                {
                    AddDataContacts(true);
                }
            }
        );
    }

    /// <summary>
    /// Its parameters match the NewMessage event, so it can be assigned to NewMessageAction. It
    /// rebuilds the rows from every stored conversation.
    /// </summary>
    public void AddDataMessages(MessageKeyType messKeyType, MessageType message, int index, bool attach)
    {
        AddDataMessages();
    }

    /// <summary>
    /// With a null idUser, all conversations are used, by passing AppData.MessagesUsers itself
    /// rather than a copy. An unknown idUser yields an empty dictionary, which clears the tables
    /// and leaves no rows.
    /// </summary>
    public virtual void AddDataMessages(string idUser = null)
    {
        TryCatchMethod.ActionTryCatch(
            delegate
            {
                Dictionary<string, MesagesUserType> dictionary = new Dictionary<string, MesagesUserType>();
                if (idUser != null)
                {
                    if (AppData.MessagesUsers.ContainsKey(idUser))
                    {
                        dictionary.Add(idUser, AppData.MessagesUsers[idUser]);
                    }
                }
                else
                {
                    dictionary = AppData.MessagesUsers;
                }
                AddDataMessages(dictionary);
            }
        );
    }

    /// <summary>
    /// Parses with AppData.Culture. A string that cannot be parsed throws, and the ActionTryCatch
    /// around the caller catches it.
    /// </summary>
    protected DateTime GetDataTime(string dateSting)
    {
        return DateTime.Parse(dateSting, AppData.Culture);
    }

    /// <summary>
    /// Maximum age of a conversation in days, taken from the enum's integer value. A value of 0 or
    /// less turns expiry off.
    /// </summary>
    public virtual MessageLeaveType MesageHistory => MessageLeaveType.Never;

    /// <summary>
    /// Makes one row per conversation from that conversation's last message. Rows too old for
    /// MesageHistory are routed to RemoveMessage, and the rest fill _tableItems before
    /// FilterMessages runs.
    /// </summary>
    public virtual void AddDataMessages(Dictionary<string, MesagesUserType> messagesDict)
    {
        TryCatchMethod.ActionTryCatch(
            delegate
            {
                _tableItems?.Clear();
                _tableContactsItems?.Clear();
                List<TypeItemMessages> list = new List<TypeItemMessages>();
                List<TypeItemMessages> list2 = new List<TypeItemMessages>();
                List<string> list3 = new List<string>();
                // This checks the whole stored set, not the dictionary passed in. The unread count
                // resets only when no conversations are stored at all.
                if (AppData.MessagesUsers.Count == 0)
                {
                    CountNewMessage = 0;
                }
                MessageLeaveType mesageHistory = MesageHistory;
                using (Dictionary<string, MesagesUserType>.Enumerator enumerator = messagesDict.GetEnumerator())
                {
                    while (enumerator.MoveNext())
                    {
                        KeyValuePair<string, MesagesUserType> messageUser = enumerator.Current;
                        // A conversation with no messages gets no row and cannot expire here.
                        if (messageUser.Value.Messages.Count >= 1)
                        {
                            // Declared outside the inner try, so the expiry check after it can
                            // read the values the try sets.
                            double days = 0.0;
                            TypeItemMessages item = new TypeItemMessages();
                            TryCatchMethod.ActionTryCatch(
                                delegate
                                {
                                    MessageType message = messageUser.Value.Messages.Last();
                                    string date = message.Date;
                                    string userName = messageUser.Value.UserName;
                                    string text = "";
                                    string text2 = "";
                                    bool dontRead = message.DontRead;
                                    text = messageUser.Value.ServerName;
                                    string text3 = message.MessageText;
                                    // Own messages get the localized "Me" prefix. Empty text falls
                                    // back to the file name of FileRealPath.
                                    if (message.ISender)
                                    {
                                        if (string.IsNullOrEmpty(text3))
                                        {
                                            TryCatchMethod.ActionTryCatch(
                                                delegate
                                                {
                                                    if (!string.IsNullOrEmpty(message.FileRealPath))
                                                    {
                                                        text3 = Path.GetFileName(message.FileRealPath);
                                                    }
                                                }
                                            );
                                        }
                                        text2 = Localize.CurrentLanguage.Text_Me + ": " + text3;
                                    }
                                    else
                                    {
                                        // For incoming messages, empty text falls back to the last
                                        // attachment's file name. The sender's radio name is
                                        // prefixed only when it differs from the conversation's
                                        // user name: in group "Team A", sender "Unit 5" gives
                                        // "Unit 5: hello".
                                        if (string.IsNullOrEmpty(text3))
                                        {
                                            TryCatchMethod.ActionTryCatch(
                                                delegate
                                                {
                                                    if (message.Attachments.Count > 0)
                                                    {
                                                        text3 = Path.GetFileName(message.Attachments.Last().Value.Path);
                                                    }
                                                }
                                            );
                                        }
                                        text2 = ((!(message.UserRadioName == userName)) ? (message.UserRadioName + ": " + text3) : text3);
                                    }
                                    // The dictionary key is decoded back into type and unique key.
                                    // GetIDServerName then derives the displayed ID and the target
                                    // system from them.
                                    MessageKeyType messageKeyByMessageId = CustomizeData.GetMessageKeyByMessageId(
                                        messageUser.Key
                                    );
                                    MessageKeyType messageKeyType = new MessageKeyType
                                    {
                                        TypeUser = messageKeyByMessageId.TypeUser,
                                        UniqueKey = messageKeyByMessageId.UniqueKey
                                    };
                                    string iD = "";
                                    string userName2 = "";
                                    CustomizeData.GetIDServerName(out iD, out userName2, messageKeyType.UniqueKey, messageKeyType.TypeUser);
                                    string text4 = userName;
                                    // Group rows read "name (server)". Unknown and None rows show
                                    // the localized info label with "#ID". Every other type shows
                                    // the plain user name.
                                    switch (messageKeyType.TypeUser)
                                    {
                                        case TypeSwich.Group:
                                            text4 = text4 + " (" + text + ")";
                                            break;
                                        case TypeSwich.unknown:
                                            text4 = Localize.CurrentLanguage.Text_InfoMessages + " (#" + iD + ")";
                                            break;
                                        case TypeSwich.None:
                                            text4 = Localize.CurrentLanguage.Text_InfoMessages + " (#" + iD + ")";
                                            break;
                                        default:
                                            text4 = userName;
                                            break;
                                    }
                                    // Fractional days since the last message. A message sent 60
                                    // hours ago gives 2.5.
                                    days = (DateTime.Now - GetDataTime(date)).TotalDays;
                                    item = new TypeItemMessages
                                    {
                                        CurrentTypeCell = messageKeyType.TypeUser,
                                        ID = iD,
                                        UserName = userName,
                                        TexMessage = text2,
                                        Date = date,
                                        TargetSystem = userName2,
                                        ServerName = text,
                                        NewMessage = dontRead,
                                        UniqueKey = messageKeyType.UniqueKey,
                                        CellName = text4
                                    };
                                }
                            );
                            // An expired conversation goes to the removal lists instead of the
                            // table. The loop then goes on with the next conversation.
                            if ((int)mesageHistory > 0 && days >= (int)mesageHistory)
                            {
                                // Rows and keys are appended in step, so index i in both lists
                                // refers to the same conversation. With a history of 7, 7.2 days
                                // expires and 6.9 is kept.
                                list2.Add(item);
                                list3.Add(messageUser.Key);
                                continue;
                            }
                            list.Add(item);
                        }
                    }
                }
                TryCatchMethod.ActionTryCatch(
                    delegate
                    {
                        _tableItems.AddRange(list);
                    }
                );
                // Expired rows are handed over only after the table is filled, and the search
                // filter is applied last.
                RemoveMessage(list2, list3);
                FilterMessages();
            }
        );
    }

    /// <summary>
    /// Receives expired rows and their dictionary keys. The base does nothing, so expired
    /// conversations are simply left out of the table.
    /// </summary>
    public virtual void RemoveMessage(List<TypeItemMessages> ids, List<string> messages)
    {
    }

    /// <summary>
    /// The table order is alarm, beacon, GPS and no-GPS radios, then active groups, then active
    /// dispatchers. Disabled and removed radios, inactive groups and inactive dispatchers are
    /// gathered into the removal list only when updateValues is true.
    /// </summary>
    public virtual void AddDataContacts(bool updateValues = false)
    {
        _chooseContact = true;
        _tableItems.Clear();
        _tableContactsItems.Clear();
        List<TypeItem> dispatchers = new List<TypeItem>();
        List<TypeItem> list = new List<TypeItem>();
        List<TypeItem> alarm = new List<TypeItem>();
        List<TypeItem> withGps = new List<TypeItem>();
        List<TypeItem> noGps = new List<TypeItem>();
        List<TypeItem> disable = new List<TypeItem>();
        List<TypeItem> beacons = new List<TypeItem>();
        List<TypeItem> removed = new List<TypeItem>();
        List<TypeItem> list2 = new List<TypeItem>();
        // Fills the radio lists by category. The base leaves them empty, so without an override
        // only groups and dispatchers appear.
        AddSortedRadio(ref alarm, ref withGps, ref noGps, ref disable, ref removed, ref beacons);
        _tableContactsItems.AddRange(alarm);
        _tableContactsItems.AddRange(beacons);
        _tableContactsItems.AddRange(withGps);
        _tableContactsItems.AddRange(noGps);
        if (updateValues)
        {
            list2.AddRange(disable);
            list2.AddRange(removed);
        }
        foreach (KeyValuePair<string, RadioType> group in AppData.GroupList)
        {
            // A group's key combines SipId and target system. Dispatcher keys further down use an
            // empty target system.
            string uniqueKey = CustomizeData.CreateGroupKey(group.Value.SipId.ToString(), group.Value.TargetSystem);
            string userName = group.Value.UserName;
            string detailTextInfo = "";
            if (!HideSystemNames)
            {
                detailTextInfo = group.Value.ServerName;
            }
            // SortedIndex is zero-padded to five digits, so 42 becomes "00042", and string order
            // matches numeric order up to 99999.
            TypeItem typeItem = new TypeItem
            {
                CurrentTypeCell = TypeSwich.Group,
                ID = group.Value.SipId,
                IcoName = group.Value.IcoPath,
                SortedIndex = group.Value.SortedIndex.ToString("00000"),
                UserName = group.Value.UserName,
                TargetSystem = group.Value.TargetSystem,
                TextInfo = userName,
                DetailTextInfo = detailTextInfo,
                UniqueKey = uniqueKey,
                ServerName = group.Value.ServerName
            };
            // Groups with SipId "0" are treated like inactive ones: they never show, and they are
            // only collected for removal.
            if (group.Value.State == RadioState.Active && group.Value.SipId != "0")
            {
                list.Add(typeItem);
            }
            else if (updateValues)
            {
                list2.Add(typeItem);
            }
        }
        _tableContactsItems.AddRange(list);
        foreach (KeyValuePair<string, RadioType> dispatcher in AppData.DispatcherList)
        {
            string uniqueKey2 = CustomizeData.CreateGroupKey(dispatcher.Value.SipId.ToString(), "");
            TypeItem typeItem2 = new TypeItem
            {
                IndexUpdate = dispatcher.Value.IndexUpdate,
                CurrentTypeCell = TypeSwich.Dispatcher,
                ID = dispatcher.Value.SipId,
                SortedIndex = dispatcher.Value.SortedIndex.ToString("00000"),
                IcoName = dispatcher.Value.IcoPath,
                UserName = dispatcher.Value.UserName,
                TextInfo = dispatcher.Value.UserName,
                DetailTextInfo = "#" + dispatcher.Value.SipId,
                UniqueKey = uniqueKey2
            };
            if (dispatcher.Value.State == RadioState.Active)
            {
                dispatchers.Add(typeItem2);
            }
            else if (updateValues)
            {
                list2.Add(typeItem2);
            }
        }
        _tableContactsItems.AddRange(dispatchers);
        // Gets the full table plus the removal list. The base version only trims the search text.
        FilterContacts(_tableContactsItems, list2);
    }

    /// <summary>
    /// Clears the search and refilters the current mode, so the full list shows again.
    /// </summary>
    protected virtual void HideSearch()
    {
        _findText = "";
        if (_currentType == TypeWindow.AllMessages)
        {
            FilterMessages();
        }
        else
        {
            FilterContacts();
        }
    }

    /// <summary>
    /// The base version only trims the search text; an override does the filtering.
    /// </summary>
    protected virtual void FilterMessages(List<TypeItemMessages> tableItems = null)
    {
        _findText = _findText.Trim();
    }

    protected virtual void FilterContacts(List<TypeItem> tableItems = null, List<TypeItem> tableRemoveItems = null)
    {
        _findText = _findText.Trim();
    }

    /// <summary>
    /// Sets the title texts for the two known modes. Any other mode leaves them unchanged.
    /// </summary>
    protected virtual void SetLanguage()
    {
        switch (_currentType)
        {
            case TypeWindow.MessageChooseContacts:
                TextMessageValue = Localize.CurrentLanguage.Text_ChooseContact;
                LabelNavigate = "TRBOnet Mobile";
                break;
            case TypeWindow.AllMessages:
                TextMessageValue = Localize.CurrentLanguage.Text_TextMessage;
                LabelNavigate = "TRBOnet Mobile";
                break;
        }
    }

    /// <summary>
    /// The mode is set first, so HideSearch filters contacts. NewMessageAction is cleared so that
    /// incoming messages don't rebuild the conversation list while a contact is being chosen.
    /// Subscribing comes last.
    /// </summary>
    public virtual void NewMessageWindow()
    {
        _currentType = TypeWindow.MessageChooseContacts;
        HideSearch();
        AddDataContacts();
        NewMessageAction = null;
        SetLanguage();
        SubscribeEvent();
    }

    /// <summary>
    /// The mode is set before HideSearch so that it refilters messages. NewMessageAction is
    /// assigned after SubscribeEvent because SubscribeEvent clears it.
    /// </summary>
    public virtual void AllMessagesWindow()
    {
        TryCatchMethod.ActionTryCatch(
            delegate
            {
                _chooseContact = false;
                _currentType = TypeWindow.AllMessages;
                HideSearch();
                AddDataMessages();
                UnSubscribeEvent();
                SubscribeEvent();
                NewMessageAction = AddDataMessages;
                SetLanguage();
            }
        );
    }

    /// <summary>
    /// The base version leaves every list untouched and does not read ids.
    /// </summary>
    protected virtual void AddSortedRadio(ref List<TypeItem> alarm, ref List<TypeItem> withGps, ref List<TypeItem> noGps, ref List<TypeItem> disable, ref List<TypeItem> removed, ref List<TypeItem> beacons, List<string> ids = null)
    {
    }

    /// <summary>
    /// Setter-only hook for the message title. The base version discards the value.
    /// </summary>
    protected virtual string TextMessageValue { set { } }

    /// <summary>
    /// Setter-only hook for the navigation label. The base version discards the value.
    /// </summary>
    protected virtual string LabelNavigate { set { } }

    protected virtual void BackClick()
    {
    }

    /// <summary>
    /// The base version always reads 0 and discards assignments.
    /// </summary>
    protected virtual int CountNewMessage { get => 0; set { } }

    /// <summary>
    /// When true, group rows omit the server name from their detail text.
    /// </summary>
    protected virtual bool HideSystemNames => false;
}
