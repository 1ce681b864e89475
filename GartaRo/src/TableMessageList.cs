using System.Collections.Generic;
using Android.OS;
using Android.Views;
using AndroidX.RecyclerView.Widget;

namespace GartaRo
{
    /// <summary>
    /// Fragment holding the RecyclerView of chats (normal or archived), kept as a single shared
    /// instance. A row opens its chat on tap, is selected on long press, and offers pin, mute,
    /// archive and delete through the selection bar or by swiping.
    /// </summary>
    public class TableMessageList : RecyclerBase
    {
        private const string ARG_PAGE = "ARG_PageTableMessageListFragment";
        private const int PageNumber = 1;

        private static TableMessageList Instance;

        public static TableMessageList NewInstance
        {
            get
            {
                if (Instance == null)
                {
                    Instance = new TableMessageList();
                    var args = new Bundle();
                    args.PutInt(ARG_PAGE, PageNumber);
                    Instance.Arguments = args;
                }
                return Instance;
            }
            set
            {
                Instance = value;
            }
        }

        protected TableMessageList_Adapter adapter;
        private SwipeMessageList _swipe;
        private AlertRemoveMessage _alertRemove = new AlertRemoveMessage();

        /// <summary>
        /// Created on first use, so the controller can reach it before the view exists.
        /// </summary>
        public TableMessageList_Adapter Adapter
        {
            get
            {
                if (adapter == null)
                {
                    adapter = new TableMessageList_Adapter(NavigationUi.Instance.CurrentActivity);
                }
                return adapter;
            }
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            Instance = this;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            return inflater.Inflate(Resource.Layout.fragment_table_user_list, container, false);
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                _listView = view.FindViewById<RecyclerView>(Resource.Id.listView1);
                _listView.SetLayoutManager(new LinearLayoutManager(NavigationUi.Instance.CurrentActivity));
                _listView.SetAdapter(Adapter);
                SetColors();

                _swipe = new MessageListSwipe(NavigationUi.Instance.CurrentContext, _listView, (int)(80 * NavigationUi.Instance.DisplayDensity));
                _swipe.PinAction = PinItemClick;
                _swipe.MuteAction = MuteItemClick;
                _swipe.ArchiveAction = ArchiveItemClick;
                _swipe.DeleteAction = DeleteItemClick;
            });
        }

        protected override void SetColors()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                _listView?.SetBackgroundColor(NightMode ? ColorInfo.NightGrey : ColorInfo.WhiteGrey);
            });
        }

        public void AddRange(List<string> ids)
        {
            TryCatchMethod.ActionTryCatch(() => Adapter.SetItems(ids));
        }

        public void UpdateItem(string chatId)
        {
            TryCatchMethod.ActionTryCatch(() => Adapter.UpdateItem(chatId));
        }

        public void UpdateAll()
        {
            TryCatchMethod.ActionTryCatch(() => Adapter.NotifyDataSetChanged());
        }

        public void UpdateNightMode()
        {
            SetColors();
            UpdateAll();
        }

        /// <summary>
        /// A pinned chat is unpinned; otherwise it gets a pin one above the highest pin, so it
        /// sorts first.
        /// </summary>
        public void PinItemClick(int position)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                var chatId = Adapter.GetMessageId(position);
                var chat = AppData.GetChat(chatId);
                if (chat == null) return;
                int pin = 0;
                if (chat.Pin == 0)
                {
                    for (int i = 0; i < AppData.GetChatCount; i++)
                    {
                        var other = AppData.GetChat(AppData.GetChatKeyPosition(i));
                        if (other != null && other.Pin > pin) pin = other.Pin;
                    }
                    pin++;
                }
                chat.Pin = pin;
                MainController.Instance.SetChatPin(pin, chatId);
                ChatChanged(chatId);
            });
        }

        public void MuteItemClick(int position)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                var chatId = Adapter.GetMessageId(position);
                var chat = AppData.GetChat(chatId);
                if (chat == null) return;
                chat.Mute = !chat.Mute;
                MainController.Instance.SetChatMute(chat.Mute, chatId);
                ChatChanged(chatId);
            });
        }

        public void ArchiveItemClick(int position)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                var chatId = Adapter.GetMessageId(position);
                var chat = AppData.GetChat(chatId);
                if (chat == null) return;
                chat.Archive = !chat.Archive;
                MainController.Instance.SetChatArchive(chat.Archive, chatId);
                ChatChanged(chatId);
                // An archive left empty falls back to the main list.
                MainController.Instance.MessagesList.UnArvive();
            });
        }

        /// <summary>
        /// Asks first; the check box of the dialog decides whether the chat's files are deleted
        /// too.
        /// </summary>
        public void DeleteItemClick(int position)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                var chatId = Adapter.GetMessageId(position);
                var chat = AppData.GetChat(chatId);
                if (chat == null) return;
                _alertRemove.ShowAlert((removeAttach) =>
                {
                    Adapter.Unselected();
                    MainController.Instance.RemoveChat(chatId, chat.LastMessageId);
                    MainController.Instance.MessagesList.RemoveMessage(new List<string>() { chatId }, removeAttach);
                }, null,
                Localize.CurrentLanguage.AlertTextMessage_DeleteChatTittle,
                Localize.CurrentLanguage.DeleteMediaInChat,
                Localize.CurrentLanguage.AlertTextMessage_Delete.ToUpper(),
                Localize.CurrentLanguage.Cancel.ToUpper());
            });
        }

        /// <summary>
        /// Stores the changed chat and rebuilds the list, since pin and archive change its order.
        /// </summary>
        private void ChatChanged(string chatId)
        {
            MessageParser.Instance.SaveChatInfo(chatId);
            Adapter.Unselected();
            MainController.Instance.MessagesList.AddDataMessages();
        }

        /// <summary>
        /// Swipe left shows archive and delete, swipe right shows pin and mute, each labelled for
        /// the chat's current state.
        /// </summary>
        private class MessageListSwipe : SwipeMessageList
        {
            private Android.Content.Context _context;
            private int _buttonWidth;

            public MessageListSwipe(Android.Content.Context context, RecyclerView recyclerView, int buttonWidth) : base(context, recyclerView, buttonWidth)
            {
                _context = context;
                _buttonWidth = buttonWidth;
            }

            private MessageListButton Button(string text, int imageResId, Android.Graphics.Color color, MyButtonClickListener listener)
            {
                return new MessageListButton(_context, text, (int)(12 * NavigationUi.Instance.DisplayDensity), _buttonWidth, imageResId, color, Android.Graphics.Color.White, listener);
            }

            public override void InstantiateMyButtonRight(RecyclerView.ViewHolder viewHolder, List<MessageListButton> underlayButtons, int pos)
            {
                var chat = AppData.GetChat(TableMessageList.NewInstance.Adapter.GetMessageId(pos));
                if (chat == null) return;
                underlayButtons.Add(Button(Localize.CurrentLanguage.RemoveChat, Resource.Drawable.ic_delete, ColorInfo.ColorAlarm, new MyDeleteButtonClick(this)));
                underlayButtons.Add(Button(chat.Archive ? Localize.CurrentLanguage.Unarchive : Localize.CurrentLanguage.Archive,
                    chat.Archive ? Resource.Drawable.ic_unarchive : Resource.Drawable.ic_archive_2, ColorInfo.AppGray, new MyArchiveClick(this)));
            }

            public override void InstantiateMyButtonLeft(RecyclerView.ViewHolder viewHolder, List<MessageListButton> underlayButtons, int pos)
            {
                var chat = AppData.GetChat(TableMessageList.NewInstance.Adapter.GetMessageId(pos));
                if (chat == null) return;
                underlayButtons.Add(Button(chat.Pin > 0 ? Localize.CurrentLanguage.UnPin : Localize.CurrentLanguage.Pin,
                    chat.Pin > 0 ? Resource.Drawable.ic_pin_off : Resource.Drawable.ic_pin_on, ColorInfo.AppMainBlue, new MyPinClick(this)));
                underlayButtons.Add(Button(chat.Mute ? Localize.CurrentLanguage.UnMute : Localize.CurrentLanguage.Mute,
                    chat.Mute ? Resource.Drawable.ic_vol_up_24px : Resource.Drawable.ic_off_sound_24px, ColorInfo.AppGray, new MyMuteClick(this)));
            }
        }
    }
}
