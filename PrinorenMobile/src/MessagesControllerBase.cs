/*
 * Drives a messages screen that shows either the list of conversations or a contact picker for
 * starting a new message, leaving drawing, filtering, radio sorting and header text to subclasses
 * through virtual members. ViewWillAppear opens one of the two modes; each mode rebuilds its table
 * from AppData, resets the search text and subscribes handlers to EventManager so later radio,
 * group, dispatcher or new-message events rebuild the table again. Handlers live in static fields
 * behind setters that detach the previous handler before attaching the new one, so through these
 * setters at most one handler per event is attached across all instances. ViewWillDisappear
 * detaches them and empties the conversation table.
 */
using System;
// ReSharper disable ConvertToAutoPropertyWithPrivateSetter
using System.Collections.Generic;
using System.Linq;

// ReSharper disable ForCanBeConvertedToForeach

/// <summary>
/// Контроллер для выборавшла радио и контроллера личных сообщений
/// </summary>
public class MessagesControllerBase
    {
    /// <summary>
    /// The handlers currently attached to EventManager; being static, they are shared by every
    /// instance, so setting one from any instance replaces the handler another instance attached.
    /// </summary>
    protected static Action<MessageKeyType> _addRadioAction;
    protected static Action<MessageKeyType> _addDispatcherAction;
    protected static Action<MessageKeyType> _addGroupAction;
    protected static Action<MessageKeyType, MessageType, int, bool> _newMessageAction;
    protected static Action _openPttWindowEvent;
    /// <summary>
    /// Set to true when the contact table is built and back to false when the conversation window
    /// opens.
    /// </summary>
    protected bool _chooseContact;

    /// <summary>
    /// Список отображаемых данных в таблице
    /// </summary>
    protected List<TypeItemMessages> _tableItems = new List<TypeItemMessages>();

    /// <summary>
    /// Contact rows built by AddDataContacts in the order alarm, beacons, with GPS, without GPS,
    /// groups, dispatchers.
    /// </summary>
    protected List<TypeItem> _tableContactsItems = new List<TypeItem>();

    /// <summary>
    /// Текст для поиска в параметрах
    /// </summary>
    protected string _findText = "";

    /// <summary>
    /// Текущий тип окна
    /// </summary>
    protected TypeWindow _currentType = TypeWindow.AllMessages;

    #region Обработка событий

    /// <summary>
    /// Only the conversation table is cleared here; the contact table keeps its rows until the next
    /// rebuild.
    /// </summary>
    public virtual void ViewWillDisappear()
        {
        UnSubscribeEvent();
        _tableItems.Clear();
        }

    public virtual void OnDestroyView()
        {
        }

    /// <summary>
    /// The key is the row ID with the cell type name appended, for example ID "12" and type Group
    /// give "12Group"; only the first matching row is removed.
    /// </summary>
    public void RemoveItem(string itemKey)
        {
        for (int a = 0; a < _tableItems.Count; a++)
            {
            if (_tableItems[a].ID + _tableItems[a].CurrentTypeCell.ToString() == itemKey)
                {
                _tableItems.RemoveAt(a);
                return;
                }
            }
        }

    #endregion

    /// <summary>
    /// Вызывается перед показом view до анимации. 
    /// </summary>
    public virtual void ViewWillAppear()
        {
        // Both window methods below call UnSubscribeEvent, directly or through SubscribeEvent, and
        // that sets this handler back to null.
        OpenPttWindowEvent = UnSubscribeEvent;
        if (_currentType == TypeWindow.AllMessages)
            AllMessagesWindow();
        else
            NewMessageWindow();
        }

    public virtual void ViewDidLoad()
        {
        }

    #region Контроллер событий

    /// <summary>
    /// Each setter follows the same pattern: the stored handler is removed from EventManager first,
    /// the new one is added unless null, and the field is updated, so assigning null only detaches
    /// and assigning twice never attaches a handler twice.
    /// </summary>
    protected static Action<MessageKeyType> AddRadioAction
        {
        set
            {
            if (_addRadioAction != null)
                EventManager.AddRadioAction -= _addRadioAction;
            if (value != null)
                EventManager.AddRadioAction += value;
            _addRadioAction = value;
            }
        }

    protected static Action<MessageKeyType> AddDispatcherAction
        {
        set
            {
            if (_addDispatcherAction != null)
                EventManager.AddDispatcherAction -= _addDispatcherAction;
            if (value != null)
                EventManager.AddDispatcherAction += value;
            _addDispatcherAction = value;
            }
        }

    protected static Action<MessageKeyType> AddGroupAction
        {
        set
            {
            if (_addGroupAction != null)
                EventManager.AddGroupAction -= _addGroupAction;
            if (value != null)
                EventManager.AddGroupAction += value;
            _addGroupAction = value;
            }
        }

    /// <summary>
    /// Assigned the four-argument AddDataMessages overload while the conversation window is open,
    /// and null in the contact window.
    /// </summary>
    protected static Action<MessageKeyType, MessageType, int, bool> NewMessageAction
        {
        set
            {
            if (_newMessageAction != null)
                EventManager.NewMessage -= _newMessageAction;
            if (value != null)
                EventManager.NewMessage += value;
            _newMessageAction = value;
            }
        }
    #endregion

    /// <summary>
    /// Detaches every handler first, so repeated calls leave exactly one AddData handler on each of
    /// the radio, group and dispatcher events, and the new-message and PTT handlers detached.
    /// </summary>
    protected void SubscribeEvent()
        {
        UnSubscribeEvent();
        AddRadioAction = AddData;
        AddGroupAction = AddData;
        AddDispatcherAction = AddData;
        }

    protected void UnSubscribeEvent()
        {
        AddRadioAction = null;
        AddGroupAction = null;
        AddDispatcherAction = null;
        NewMessageAction = null;
        OpenPttWindowEvent = null;
        }

    protected static Action OpenPttWindowEvent
        {
        set
            {
            if (_openPttWindowEvent != null)
                EventManager.OpenPttWindowEvent -= _openPttWindowEvent;
            if (value != null)
                EventManager.OpenPttWindowEvent += value;
            _openPttWindowEvent = value;
            }
        }

    /// <summary>
    /// Routes an incoming radio, group or dispatcher change to the rebuild that matches the open
    /// window; in the contact window it passes true so vanished contacts are collected for
    /// FilterContacts.
    /// </summary>
    protected void AddData(MessageKeyType mkt)
        {
        if (_currentType == TypeWindow.AllMessages)
            {
            string idPeople = CustomizeData.GetMessageId(new MessageKeyType
                {
                UniqueKey = mkt.UniqueKey,
                TypeUser = mkt.TypeUser,
                UserName = mkt.UserName
                });
            // AddDataMessages clears the whole table first, so every conversation is rebuilt,
            // including the changed one.
            AddDataMessages(); //Добавление месседжа
            }
        else
            AddDataContacts(true);
        }

    /// <summary>
    /// Matches the signature of EventManager.NewMessage so it can be attached directly; the event
    /// arguments are ignored and every conversation is rebuilt.
    /// </summary>
    public void AddDataMessages(MessageKeyType messKeyType, MessageType arj, int index, bool attach)
        {
        AddDataMessages();
        }

    /// <summary>
    /// Добавление данных в таблицу
    /// </summary>
    /// <param name="idUser">Если есть ID, то добавляем только его</param>
    public virtual void AddDataMessages(string idUser = null)
        {
        // With no idUser the whole AppData.MessagesUsers dictionary is used; with an unknown
        // idUser the dictionary stays empty, so the table ends up empty.
        var tempMessagesDict = new Dictionary<string, MesagesUserType>();
        if (idUser == null)
            tempMessagesDict = AppData.MessagesUsers;
        else if (AppData.MessagesUsers.ContainsKey(idUser))
            tempMessagesDict.Add(idUser, AppData.MessagesUsers[idUser]);
        AddDataMessages(tempMessagesDict);
        }

    /// <summary>
    /// The table is rebuilt from scratch, so passing a single-entry dictionary leaves only that one
    /// conversation in the table.
    /// </summary>
    public virtual void AddDataMessages(Dictionary<string, MesagesUserType> messagesDict)
        {
        _tableItems.Clear();
        _tableContactsItems.Clear();
        var tempTableItems = new List<TypeItemMessages>();
        // The counter is reset only when AppData holds no conversations at all, regardless of the
        // dictionary passed in.
        if (AppData.MessagesUsers.Count == 0)
            CountNewMessage = 0;
        // Conversations with no messages are skipped, so Last() below always has a message to
        // return.
        foreach (var item in messagesDict.Where(item => item.Value.Messages.Count >= 1))
            {
            string userName = item.Value.UserName;
            string serverName = "";
            MessageType lastMessage = item.Value.Messages.Last(); //последнее сообщение
            string messageText = "";
            bool newMessage = lastMessage.DontRead;
            serverName = item.Value.ServerName;
            // Own messages get the localized "me" prefix; a message from someone other than the
            // conversation's user is prefixed with the sender, for example user "Bob" with a last
            // message "Hi" from "Ann" gives "Ann: Hi".
            if (lastMessage.ISender)
                messageText = Localize.CurrentLanguage.Text_Me + " " + lastMessage.MessageText;
            else
                messageText = userName == lastMessage.UserRadioName ? lastMessage.MessageText : (lastMessage.UserRadioName + ": " + lastMessage.MessageText);
            string date = lastMessage.Date;
            // The dictionary key is turned back into a message key so the cell type, ID and target
            // system can be recovered from it.
            MessageKeyType messageKey = CustomizeData.GetMessageKeyByMessageId(item.Key);
            MessageUniqueType uniqueType = new MessageUniqueType { TypeUser = messageKey.TypeUser, UniqueKey = messageKey.UniqueKey };
            string iD = "";
            string targetSystem = "";
            CustomizeData.GetIDServerName(out iD, out targetSystem, uniqueType.UniqueKey, uniqueType.TypeUser);
            string cellName = userName;
            // A server name gives "Bob (Srv)"; without one, None and MessageDispatcher
            // conversations get the localized info-messages title and others get the ID, for
            // example "Bob (#12)".
            if (!string.IsNullOrEmpty(serverName))
                cellName += " (" + serverName + ")";
            else
                cellName = (uniqueType.TypeUser == TypeSwich.None || uniqueType.TypeUser == TypeSwich.MessageDispatcher) ? Localize.CurrentLanguage.Text_InfoMessages : cellName + " (#" + iD + ")";
            tempTableItems.Add(new TypeItemMessages
                {
                CurrentTypeCell = uniqueType.TypeUser,
                ID = iD,
                UserName = userName,
                TexMessage = messageText,
                Date = date,
                TargetSystem = targetSystem,
                ServerName = serverName,
                NewMessage = newMessage,
                UniqueKey = uniqueType.UniqueKey,
                CellName = cellName
                });
            }
        // Rows keep the dictionary's enumeration order; any ordering or search is left to
        // FilterMessages.
        _tableItems.AddRange(tempTableItems);
        FilterMessages();
        }

    /// <summary>
    /// With updateValues true, contacts that are no longer active are gathered into a separate list
    /// handed to FilterContacts; with false that list is passed empty.
    /// </summary>
    public virtual void AddDataContacts(bool updateValues = false)
        {
        _chooseContact = true;
        _tableItems.Clear();
        _tableContactsItems.Clear();
        var tempAlarm = new List<TypeItem>();
        var tempWithGps = new List<TypeItem>();
        var tempNoGps = new List<TypeItem>();
        var tempDisable = new List<TypeItem>();
        var tempDispatcher = new List<TypeItem>();
        var tempGroup = new List<TypeItem>();
        var tempBeacons = new List<TypeItem>();
        var tempRemoved = new List<TypeItem>();
        var tempRemovedList = new List<TypeItem>();
        // The base AddSortedRadio fills nothing, so radios appear only when a subclass overrides
        // it.
        AddSortedRadio(ref tempAlarm, ref tempWithGps, ref tempNoGps, ref tempDisable, ref tempRemoved, ref tempBeacons);
        // Disabled and removed radios are never shown; they only reach the removed list below when
        // updateValues is true.
        _tableContactsItems.AddRange(tempAlarm);
        _tableContactsItems.AddRange(tempBeacons);
        _tableContactsItems.AddRange(tempWithGps);
        _tableContactsItems.AddRange(tempNoGps);
        if (updateValues)
            {
            tempRemovedList.AddRange(tempDisable);
            tempRemovedList.AddRange(tempRemoved);
            }
        // Group keys are built from the SIP ID and target system, so equal SIP IDs on different
        // systems stay distinct.
        foreach (var group in AppData.GroupList) //Добавляем группы
            {
            string uniqueKey = CustomizeData.CreateGroupKey(group.Value.SipId.ToString(), group.Value.TargetSystem);
            string text = group.Value.UserName;
            string detailText = "";
            if (!HideSystemNames)
                detailText = group.Value.ServerName;
            var groupCell = new TypeItem
                {
                CurrentTypeCell = TypeSwich.Group,
                ID = group.Value.SipId,
                IcoName = group.Value.IcoPath,
                UserName = group.Value.UserName,
                TargetSystem = group.Value.TargetSystem,
                TextInfo = text,
                DetailTextInfo = detailText,
                UniqueKey = uniqueKey,
                ServerName = group.Value.ServerName
                };
            // A group is shown only when it is active and has a non-zero SIP ID.
            if (group.Value.State == RadioState.Active && group.Value.SipId != 0)
                tempGroup.Add(groupCell);
            else if (updateValues)
                tempRemovedList.Add(groupCell);
            }
        _tableContactsItems.AddRange(tempGroup);
        // Dispatcher keys use an empty target system, and the detail line always shows the SIP ID,
        // as in "#7".
        foreach (var dispatcher in AppData.DispatcherList)
            {
            string uniqueKey = CustomizeData.CreateGroupKey(dispatcher.Value.SipId.ToString(), "");
            var itemDispatcher = new TypeItem
                {
                IndexUpdate = dispatcher.Value.IndexUpdate,
                CurrentTypeCell = TypeSwich.Dispatcher,
                ID = dispatcher.Value.SipId,
                IcoName = dispatcher.Value.IcoPath,
                UserName = dispatcher.Value.UserName,
                TextInfo = dispatcher.Value.UserName,
                DetailTextInfo = "#" + dispatcher.Value.SipId,
                UniqueKey = uniqueKey
                };
            if (dispatcher.Value.State == RadioState.Active)
                tempDispatcher.Add(itemDispatcher);
            else if (updateValues)
                tempRemovedList.Add(itemDispatcher);
            }
        _tableContactsItems.AddRange(tempDispatcher);
        // The base FilterContacts only trims the search text; a subclass override decides what the
        // table finally shows.
        FilterContacts(_tableContactsItems, tempRemovedList);
        }

    /// <summary>
    /// Clears the search text and reapplies the filter for the current window so the full list is
    /// shown again.
    /// </summary>
    protected virtual void HideSearch()
        {
        _findText = "";
        if (_currentType == TypeWindow.AllMessages)
            FilterMessages();
        else
            FilterContacts();
        }

    /// <summary>
    /// Фильтрация списока чатов
    /// </summary>
    /// <param name="tableItems">Список чатов</param>
    protected virtual void FilterMessages(List<TypeItemMessages> tableItems = null)
        {
        _findText = _findText.Trim();
        }

    /// <summary>
    /// Фильтрация списков контактов
    /// </summary>
    /// <param name="tableItems">Считанный список</param>
    /// <param name="tableRemoveItems">Список пропавших</param>
    protected virtual void FilterContacts(List<TypeItem> tableItems = null, List<TypeItem> tableRemoveItems = null)
        {
        _findText = _findText.Trim();
        }

    /// <summary>
    /// Установка языка в заголовках
    /// </summary>
    protected virtual void SetLanguage()
        {
        // Window types other than these two leave the header texts unchanged.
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
    /// Detaching the new-message handler keeps incoming messages from rebuilding a conversation
    /// list that is not shown; SubscribeEvent at the end then attaches the contact handlers.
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
    /// Открытие окна для всех соообщений
    /// </summary>
    public virtual void AllMessagesWindow()
        {
        // The window type must be set before HideSearch and AddData run, since both branch on it.
        _chooseContact = false;
        _currentType = TypeWindow.AllMessages;
        HideSearch();
        AddDataMessages();
        // Redundant with SubscribeEvent, which detaches everything itself; the new-message handler
        // must be assigned after it, or SubscribeEvent's detach would remove it again.
        UnSubscribeEvent();
        SubscribeEvent();
        NewMessageAction = AddDataMessages;
        SetLanguage();
        }

    /// <summary>
    /// Запоняет массивы разными контактами. Обыно фильтрованные
    /// </summary>
    /// <param name="alarm">Контакты в тревоге</param>
    /// <param name="withGps">Контакты с GPS</param>
    /// <param name="noGps">Контакты без GPS</param>
    /// <param name="disable">Отключенные контакты</param>
    /// <param name="removed">Пропавшие контакты</param>
    /// <param name="beacons">Контакты, которые передают трансиверы</param>
    /// <param name="ids">ID, которые нужно обновить</param>
    protected virtual void AddSortedRadio(ref List<TypeItem> alarm, ref List<TypeItem> withGps, ref List<TypeItem> noGps, ref List<TypeItem> disable, ref List<TypeItem> removed, ref List<TypeItem> beacons, List<string> ids = null)
        {
        }

    #region Надписи на кнопках

    /// <summary>
    /// Текст в зеленой строчке
    /// </summary>
    protected virtual string TextMessageValue
        {
        // The base setters ignore the value; a subclass override shows it.
        set
            {
            }
        }

    protected virtual string LabelNavigate
        {
        set { }
        }
    #endregion

    /// <summary>
    /// Возврат для кнопки Return
    /// </summary>
    protected virtual void BackClick()
        {
        }

    /// <summary>
    /// The base property always reads 0 and ignores writes, so the reset in AddDataMessages has
    /// effect only in an override.
    /// </summary>
    protected virtual int CountNewMessage
        {
        get { return 0; }
        set
            {
            }
        }

    /// <summary>
    /// When an override returns true, group rows are built without the server name in their detail
    /// text.
    /// </summary>
    protected virtual bool HideSystemNames
        {
        get { return false; }
        }
    }
