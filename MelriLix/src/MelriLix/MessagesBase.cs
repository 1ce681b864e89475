using System;
using MelriLix;

/// <summary>
/// Класс в котором инкапсулируются данные для отображении окна сообщений
/// </summary>
namespace MelriLix
{
    /// <summary>
    /// Класс наследующий Messages - класс в котором инкапсулируются данные для отображении окна сообщений
    /// </summary>
    public class MessagesBase
        {
        /// <summary>
        /// Событие на открытие окна PTT
        /// </summary>
        protected static Action _openPttWindowEvent;
         /// <summary>
         /// Setting this property first detaches the handler held in the backing field from
         /// EventManager, then attaches the new one, so EventManager holds at most one handler from
         /// this property and null only detaches. The field is static, so it is shared by every
         /// instance of every subclass, and the last screen to set it replaces the handler of the
         /// one before.
         /// </summary>
         protected static Action OpenPttWindowEvent { set {
                if (_openPttWindowEvent != null)
                    EventManager.OpenPttWindowEvent -= _openPttWindowEvent;
                if (value != null) EventManager.OpenPttWindowEvent += value;
                _openPttWindowEvent = value; } }

        /// <summary>
        /// Событие на обновления NightMode
        /// </summary>
        protected Action _updateNightMode;
        /// <summary>
        /// Same detach-then-attach pattern as the static properties, but per instance, so each
        /// screen keeps its own night mode handler.
        /// </summary>
        protected Action UpdateNightModeAction { set {
                if (_updateNightMode != null) EventManager.UpdateNightMode -= _updateNightMode;
                if (value != null) EventManager.UpdateNightMode += value;
                _updateNightMode = value;
            } }

        /// <summary>
        /// Событие на удаление чата
        /// </summary>
        protected Action<string> _removeChatAction;
        /// <summary>
        /// Per-instance handler for EventManager.RemoveChat. UnSubscribeEvent in this class never
        /// clears it, so it stays attached until it is set again.
        /// </summary>
        protected Action<string> RemoveChatAction { set {
                if (_removeChatAction != null) EventManager.RemoveChat -= _removeChatAction;
                if (value != null) EventManager.RemoveChat += value;
                _removeChatAction = value;
            } }

        /// <summary>
        /// Событие на добавления данных(радио)
        /// </summary>
        protected static Action<MessageKeyType> _addRadioAction;
        /// <summary>
        /// Static, so it is shared by all screens. Only the most recently subscribed screen gets
        /// AddRadioAction.
        /// </summary>
        protected static Action<MessageKeyType> AddRadioAction { set {
                if (_addRadioAction != null)
                    EventManager.AddRadioAction -= _addRadioAction;
                if (value != null) EventManager.AddRadioAction += value;
                _addRadioAction = value; } }

        /// <summary>
        /// Событие на добавления данных(Дишпетчер)
        /// </summary>
        protected static Action<MessageKeyType> _addDispatcherAction;
        protected static Action<MessageKeyType> AddDispatcherAction { set {
                if (_addDispatcherAction != null)
                    EventManager.AddDispatcherAction -= _addDispatcherAction;
                if (value != null) EventManager.AddDispatcherAction += value;
                _addDispatcherAction = value; } }

        /// <summary>
        /// Событие на переподключение
        /// </summary>
        protected static Action _reconnectAction;
        /// <summary>
        /// Static handler for EventManager.ReconnectEvent. Setting null only detaches the stored
        /// handler.
        /// </summary>
        protected static Action ReconnectAction { set {
                if (_reconnectAction != null)
                    EventManager.ReconnectEvent -= _reconnectAction;
                if (value != null) EventManager.ReconnectEvent += value;
                _reconnectAction = value; } }

        /// <summary>
        /// Событие на добавления данных(Группа)
        /// </summary>
        protected static Action<MessageKeyType> _addGroupAction;
        protected static Action<MessageKeyType> AddGroupAction { set {
                if (_addGroupAction != null) EventManager.AddGroupAction -= _addGroupAction;
                if (value != null) EventManager.AddGroupAction += value;
                _addGroupAction = value; } }

        /// <summary>
        /// Событие на загрузку адресной книги
        /// </summary>
        protected static Action _registerDataCompleted;
        /// <summary>
        /// Static, and UnSubscribeEvent in this class never clears it, so the handler stays
        /// attached to RegisterDataCompleted after the screen disappears.
        /// </summary>
        protected static Action RegisterDataCompleted { set {
                if (_registerDataCompleted != null) EventManager.RegisterDataCompleted -= _registerDataCompleted;
                if (value != null) EventManager.RegisterDataCompleted += value;
                _registerDataCompleted = value; } }

        /// <summary>
        /// Событие на добавления данных(новое сообщение)
        /// </summary>
        protected static Action<string, string> _newMessageAction;
        protected static Action<string, string> NewMessageAction { set {
                if (_newMessageAction != null) EventManager.NewMessage -= _newMessageAction;
                if (value != null) EventManager.NewMessage += value;
                _newMessageAction = value; } }


        /// <summary>
        /// Per-instance handler for EventManager.UpdateChatID, set by
        /// MessagesControllerBase.SubscribeEvent and cleared by its UnSubscribeEvent.
        /// </summary>
        protected Action<string, string> _updateChatIDAction;
        protected Action<string, string> UpdateChatIDAction { set {
                if (_updateChatIDAction != null) EventManager.UpdateChatID -= _updateChatIDAction;
                if (value != null) EventManager.UpdateChatID += value;
                _updateChatIDAction = value; } }

        /// <summary>
        /// Завершения подключения
        /// </summary>
        public virtual void ViewWillDisappear()
            {
            // Errors during unsubscribe are handed to TryCatchMethod so they cannot break the view
            // lifecycle.
            TryCatchMethod.ActionTryCatch(() =>
            {
                UnSubscribeEvent();
            });
            }

        public virtual void SetNavButtons() {}

        /// <summary>
        /// Окно готово к отображению, подключение событий
        /// </summary>
        public virtual void ViewWillAppear()
            {
            TryCatchMethod.ActionTryCatch(() =>
            {
                SubscribeEvent();
            });
            }

        /// <summary>
        /// Регистрация событий
        /// </summary>
        protected virtual void SubscribeEvent()
            {
            TryCatchMethod.ActionTryCatch(() =>
            {
                // Clearing first means a repeated ViewWillAppear leaves no stale handlers behind.
                // The property setters would also replace them one by one.
                UnSubscribeEvent();
                // Opening the PTT window detaches every handler of this screen, so the screen
                // stops refreshing while PTT is shown.
                OpenPttWindowEvent = UnSubscribeEvent;
                // Radio, group and dispatcher additions all go to the same AddData, which looks up
                // the chat id and refreshes.
                AddRadioAction = AddData;
                AddGroupAction = AddData;
                AddDispatcherAction = AddData;
                ReconnectAction = Reconnect;
            });
            }

        /// <summary>
        /// Отключения всех подключенных событий
        /// </summary>
        protected virtual void UnSubscribeEvent()
            {
            TryCatchMethod.ActionTryCatch(() =>
            {
                ReconnectAction = null;
                AddRadioAction = null;
                AddGroupAction = null;
                AddDispatcherAction = null;
                NewMessageAction = null;
                OpenPttWindowEvent = null;
            });
            }

        /// <summary>
        /// Добавляем список данных по добалению данных ответа(Радио-Группа)
        /// </summary>
        /// <param name="mkt">Тип, и ID</param>
        protected virtual void AddData(MessageKeyType mkt)
            {
            TryCatchMethod.ActionTryCatch(() =>
            {
                // The false argument is passed through to FindChatId unchanged. The resolved id
                // goes to UpdateData, which does nothing here unless a subclass overrides it.
                string id = AppData.FindChatId(mkt, false);
                UpdateData(id);
            });
            }

        /// <summary>
        /// Обновления данных после подключения нового объекта
        /// </summary>
        /// <param name="id"></param>
        protected virtual void UpdateData(string id)
            {
            }

        /// <summary>
        /// Установка языка отображения
        /// </summary>
        protected virtual void SetLanguage()
            {
            // Fixed default title. Subclasses override LabelNavigate to show it and SetLanguage to
            // localize it.
            LabelNavigate = "TRBOnet Mobile";
            }

        public virtual void OnDestroyView()
            {
            
            }

        public virtual void ViewDidLoad()
            {
            
            }

        /// <summary>
        /// Заголовок окна
        /// </summary>
        protected virtual string LabelNavigate { set {} }

        /// <summary>
        /// Уверенны что сыстемные имена надо отключать
        /// </summary>
        protected virtual bool HideSystemNames { get { return false; } }

        /// <summary>
        /// Повторное подключение к серверу
        /// </summary>
        protected virtual void Reconnect() {}
    }
}
