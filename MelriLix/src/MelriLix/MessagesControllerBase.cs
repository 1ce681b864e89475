/*
 * Builds the ordered list of chat ids for the chat table and keeps the window bound to the
 * EventManager events that change it. Each rebuild sorts chats into buckets: pinned,
 * archived-pinned, archived and ordinary. It then yields either the main view (pinned chats by
 * descending pin, then the rest by descending date key) or the archive view. ArchiveMessage picks
 * the view, and SaveArchive with _lastArchiveMessage carries that choice over one disappearance.
 * ViewWillAppear restores the flag, subscribes handlers, then rebuilds, and subclasses draw the
 * result in the AddDataMessages(List<string>) overload.
 */
using System;
using System.Collections.Generic;
using MelriLix;

namespace MelriLix
{
    /// <summary>
    /// Класс наследующий Messages - класс в котором инкапсулируются данные для отображении окна сообщений
    /// </summary>
    public class MessagesControllerBase : MessagesBase
    {
        /// <summary>
        /// Archive flag stored by SaveArchive. ViewWillAppear copies it into ArchiveMessage once
        /// and then resets it, so a saved archive view is restored on the next appearance only.
        /// </summary>
        public bool _lastArchiveMessage = false;
        /// <summary>
        /// When true, AddDataMessages lists archived chats instead of the main ones.
        /// </summary>
        public bool ArchiveMessage = false;

        /// <summary>
        /// Switches back to the main list only when no archived chat has content. Otherwise the
        /// current view is kept, and the nav buttons are refreshed in both cases.
        /// </summary>
        public virtual void UnArvive()
        {
            if (!HasArchived)
                ShowMessageWindow();
            SetNavButtons();
        }
        public string SearchText = string.Empty;
        /// <summary>
        /// Окно готово к отображению, подключение событий
        /// </summary>
        public override void ViewWillAppear()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                // The flag must be set before AllMessagesWindow runs, because the rebuild reads
                // ArchiveMessage to choose between the main and archive views.
                ArchiveMessage = _lastArchiveMessage;
                _lastArchiveMessage = false;
                base.ViewWillAppear();
                AllMessagesWindow();
            });
        }

        /// <summary>
        /// Call this before the window goes away so that the next ViewWillAppear reopens it in
        /// archive mode.
        /// </summary>
        public void SaveArchive()
        {
            _lastArchiveMessage = ArchiveMessage;
        }

        protected virtual void UpdateNightMode() { }

        /// <summary>
        /// Bound to EventManager.UpdateChatID by SubscribeEvent and receives the old and new chat
        /// id. It is empty here for subclasses to fill.
        /// </summary>
        protected virtual void UpdateChatID(string oldId, string newId) { }
        /// <summary>
        /// Регистрация событий
        /// </summary>
        protected override void SubscribeEvent()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                // The base call first runs this class's UnSubscribeEvent through the virtual call,
                // then rebinds the static handlers. Static handler fields are shared, so
                // subscribing a second window replaces the first window's handler.
                base.SubscribeEvent();
                // Per-instance handlers, attached after the base's UnSubscribeEvent, which clears
                // them.
                UpdateNightModeAction = UpdateNightMode;
                UpdateChatIDAction = UpdateChatID;
                RemoveChatAction = RemoveChat;
                NewMessageAction = AddDataMessages;
                // Both events rebuild the list. NewMessage binds the two-argument overload, which
                // also refreshes nav buttons, while RegisterDataCompleted binds the parameterless
                // one.
                RegisterDataCompleted = AddDataMessages;
            });
        }

        /// <summary>
        /// Отключения всех подключенных событий
        /// </summary>
        protected override void UnSubscribeEvent()
        {
            // Runs on disappear and at the start of every SubscribeEvent. Each setter detaches the
            // stored handler from EventManager before storing null, so nothing stays attached
            // twice.
            base.UnSubscribeEvent();
            NewMessageAction = null;
            UpdateNightModeAction = null;
            UpdateChatIDAction = null;
            RemoveChatAction = null;
        }

        /// <summary>
        /// Отображения сообщений главного окна
        /// Загружаем данные из хранилища
        /// </summary>
        protected virtual void ShowMessageWindow()
        {
            // Clearing the flag before reloading makes AddDataMessages build the main list.
            ArchiveMessage = false;
            AddDataMessages();
        }

        /// <summary>
        /// Добавляем список данных по добалению данных ответа(Новый чат)
        /// </summary>
        public void AddDataMessages(string chatId, string messageId)
        {
            // Matches the NewMessage event signature. The chat and message ids are ignored and the
            // whole list is rebuilt.
            AddDataMessages();
            SetNavButtons();
        }

        /// <summary>
        /// True as soon as one archived chat has CountNewMessage above zero, and the loop stops at
        /// that chat.
        /// </summary>
        public bool HasNewMessageArchive
        {
            get
            {
                bool has = false;
                TryCatchMethod.ActionTryCatch(() =>
                {
                    int count = AppData.GetChatCount;
                    for (int i = 0; i < count; i++)
                    {
                        MesagesUserType muser = AppData.GetChat(AppData.GetChatKeyPosition(i));
                        if (muser.Archive && muser.CountNewMessage > 0)
                        {
                            has = true;
                            break;
                        }
                    }
                });
                return has;
            }
        }

        /// <summary>
        /// An archived chat counts only if it has last-message text or at least one message. This
        /// is the same test AddDataMessages uses to skip empty chats, so empty archived chats do
        /// not keep the archive view available.
        /// </summary>
        public bool HasArchived
        {
            get
            {
                bool has = false;
                TryCatchMethod.ActionTryCatch(() =>
                {
                    int count = AppData.GetChatCount;
                    for (int i = 0; i < count; i++)
                    {
                        MesagesUserType muser = AppData.GetChat(AppData.GetChatKeyPosition(i));
                        if (muser.Archive)
                        {
                            if (!string.IsNullOrEmpty(muser.LastMessage) || muser.GetCount > 0)
                            {
                                has = true;
                                break;
                            }
                        }
                    }
                });
                return has;
            }
        }

        /// <summary>
        /// Поиск данных для отображения в таблице чатов
        /// </summary>
        public virtual void AddDataMessages()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                List<string> listPins = new List<string>();
                List<string> listPinsArchive = new List<string>();
                List<string> listArchive = new List<string>();
                List<string> listNoName = new List<string>();

                List<string> listAdd = new List<string>();
                int count = AppData.GetChatCount;

                for (int i = 0; i < count; i++)
                {
                    string valueId = AppData.GetChatKeyPosition(i);
                    MesagesUserType muser = AppData.GetChat(valueId);

                    // Chats with no messages and no last-message text go into no bucket and never
                    // appear in either view.
                    if (muser.GetCount == 0 && string.IsNullOrEmpty(muser.LastMessage)) { continue; }

                    // A pin above zero marks a pinned chat. The value is also the sort key in
                    // AddToSortedPin, so a larger pin is listed higher.
                    int intPin = muser.Pin;
                    if (muser.Archive)
                    {
                        if (intPin > 0)
                        {
                            listPinsArchive.Add(valueId);
                        }
                        else
                        {
                            listArchive.Add(valueId);
                        }
                    }
                    else if (intPin > 0)
                    {
                        listPins.Add(valueId);
                    }
                    else
                    {
                        listNoName.Add(valueId);
                    }
                }

                if (!ArchiveMessage)
                {
                    // Main view: pinned chats first, then unpinned ones by date. Archived chats
                    // never appear here.
                    listAdd.AddRange(AddToSortedPin(listPins));
                    listAdd.AddRange(AddToSorted(listNoName));
                }
                else
                {
                    listAdd.AddRange(AddToSortedPin(listPinsArchive));
                    // Archived unpinned chats keep AppData's position order and are not sorted.
                    listAdd.AddRange(listArchive);
                    // An empty archive falls back to the main view. ShowMessageWindow clears the
                    // flag and calls AddDataMessages again, so this pass returns without rendering
                    // anything and the second pass cannot reach this branch.
                    if (listAdd.Count == 0)
                    {
                        ShowMessageWindow();
                        return;
                    }
                }

                // The expiry-by-days check runs only when CurrentProtocolVersion is 28 or more.
                if (AppData.CurrentProtocolVersion >= 28)
                {
                    List<string> timeToRemove = new List<string>();

                    foreach (string valueId in listAdd)
                    {
                        try
                        {
                            // Ids are parsed as integers. An id that Convert.ToInt32 rejects
                            // throws, the empty catch swallows it, and the chat stays in the list.
                            if (AppData.RemoveOnlyChatByDays(Convert.ToInt32(valueId)))
                            {
                                timeToRemove.Add(valueId);
                            }
                        }
                        catch { }
                    }
                    // Removal happens after the loop because removing from listAdd while
                    // enumerating it would throw InvalidOperationException.
                    if (timeToRemove.Count > 0)
                    {
                        foreach (string valueId in timeToRemove)
                        {
                            listAdd.Remove(valueId);
                            RemoveChat(valueId);
                        }
                        // A single notification is sent for the whole batch, and only when at
                        // least one chat was removed.
                        EventManager.SendRemoveMessages?.Invoke();
                    }
                }
                AddDataMessages(listAdd);
            });
        }

        protected virtual void RemoveChat(string chatId)
        {

        }

        /// <summary>
        /// Отсортированный список сообщений с прикрепленными пользователями
        /// </summary>
        /// <param name="list">Список id сообщений</param>
        /// <returns>Отсортированный список сообщений с прикрепленными</returns>
        protected List<string> AddToSortedPin(List<string> list)
        {
            // Sorts ascending by Pin and then reads backwards, giving the highest pin first: pins
            // 3, 7, 5 come out as 7, 5, 3. Each id must resolve to a chat because t.Pin is read
            // without a null check.
            List<string> pins = new List<string>();
            TupleList<long, string> sortedList2 = new TupleList<long, string>();
            foreach (string i in list)
            {
                MesagesUserType t = AppData.GetChat(i);
                sortedList2.Add(t.Pin, i);
            }
            sortedList2.Sort();
            for (int i = sortedList2.Count - 1; i >= 0; i--)
            {
                pins.Add(sortedList2[i].Item2);
            }
            return pins;
        }

        /// <summary>
        /// Отсортированный список сообщений по дате
        /// </summary>
        /// <param name="list">Список id сообщений</param>
        /// <returns>отсортированный список сообщений по дате</returns>
        protected List<string> AddToSorted(List<string> list)
        {
            // A chat with messages is keyed by its last message's date. Otherwise it is keyed by
            // its own Date, but only when ExistInServer is true, and other or null chats are
            // dropped. Reading the sorted list backwards puts the largest GetKeySortedItem key
            // first.
            List<string> noNames = new List<string>();
            TupleList<long, string> sortedList = new TupleList<long, string>();

            foreach (string i in list)
            {
                MesagesUserType t = AppData.GetChat(i);
                if (t != null)
                {
                    if (t.GetCount > 0)
                    {
                        long sn_key = CustomizeData.GetKeySortedItem(t.GetLastMessage.Date);
                        sortedList.Add(sn_key, i);
                    }
                    else
                    {
                        if (t.ExistInServer)
                        {
                            long sn_key = CustomizeData.GetKeySortedItem(t.Date);
                            sortedList.Add(sn_key, i);
                        }
                    }
                }
            }

            sortedList.Sort();
            for (int i = sortedList.Count - 1; i >= 0; i--)
            {
                noNames.Add(sortedList[i].Item2);
            }
            return noNames;
        }

        /// <summary>
        /// Subclass hook that displays the ids in the order given. The base does nothing.
        /// </summary>
        public virtual void AddDataMessages(List<string> ids) { }

        /// <summary>
        /// Срок хранения истории сообщений
        /// </summary>
        public virtual MessageLeaveType MesageHistory
        {
            get { return MessageLeaveType.Never; }
        }

        /// <summary>
        /// Удаляем выбранные истории
        /// </summary>
        /// <param name="chats">список истории сообщений</param>
        /// <param name="removeAttach">удалить вложенные файлы или нет</param>
        public virtual void RemoveMessage(List<string> chats, bool removeAttach) { }

        /// <summary>
        /// Добавляем список данных по приоритетам
        /// </summary>
        public virtual void AddDataContacts(bool updateValues = false) { }

        /// <summary>
        /// Установка языка отображения
        /// </summary>
        protected override void SetLanguage()
        {
            base.SetLanguage();
        }

        /// <summary>
        /// Показываем все чаты
        /// </summary>
        public virtual void AllMessagesWindow()
        {
            // Rebuilds the list first, then sets the window title through SetLanguage.
            TryCatchMethod.ActionTryCatch(() =>
            {
                AddDataMessages();
                SetLanguage();
            });
        }
    }
}
