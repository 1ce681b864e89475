using System.Collections.Generic;
using Android.OS;
using Android.Views;
using AndroidX.RecyclerView.Widget;

namespace GartaRo
{
    /// <summary>
    /// Fragment holding the RecyclerView of one chat's messages (ChatAdapter), kept as a single
    /// shared instance that MessageBoxActivity shows.
    /// </summary>
    public class TableChat : RecyclerBase
    {
        private const string ARG_PAGE = "ARG_PageTableChatFragment";
        private const int PageNumber = 1;

        private static TableChat Instance;

        public static TableChat NewInstance
        {
            get
            {
                if (Instance == null)
                {
                    Instance = new TableChat();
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

        protected ChatAdapter adapter;
        private int _countNewMessage;

        /// <summary>
        /// Created on first use, so the controller can fill it before the view exists.
        /// </summary>
        public ChatAdapter Adapter
        {
            get
            {
                if (adapter == null)
                {
                    adapter = new ChatAdapter(NavigationUi.Instance.CurrentActivity);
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
                // The newest message is at the bottom, so the list is kept stacked from the end.
                var layoutManager = new LinearLayoutManager(NavigationUi.Instance.CurrentActivity);
                layoutManager.StackFromEnd = true;
                _listView.SetLayoutManager(layoutManager);
                _listView.SetAdapter(Adapter);
                _listView.AddOnScrollListener(new MyScrollListener(this));
                SetColors();
            });
        }

        protected override void SetColors()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                _listView?.SetBackgroundColor(NightMode ? ColorInfo.NightGrey : ColorInfo.WhiteGrey);
            });
        }

        /// <summary>
        /// A newly opened chat starts from an empty list.
        /// </summary>
        public void ViewWillAppear()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                _countNewMessage = 0;
                Adapter.Clear();
                SetColors();
            });
        }

        /// <summary>
        /// Called when the chat is left: the selection and the pending highlight are dropped.
        /// </summary>
        public void ViewDidAppear()
        {
            TryCatchMethod.ActionTryCatch(() => Adapter.Destroy());
        }

        /// <summary>
        /// With replace set the list is filled anew and shown from the first unread message (or
        /// the end); otherwise the messages are merged into the list.
        /// </summary>
        public void AddRange(List<MessageType> list, bool replace = false)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (replace) Adapter.Clear();
                Adapter.AddRange(list);
                if (replace)
                {
                    PositionToStart(false);
                    Adapter.PositionToNewItems();
                }
            });
        }

        /// <summary>
        /// Messages answering a history query: the query's loading row is removed and the
        /// messages merged.
        /// </summary>
        public void AddRange(string chatId, List<MessageType> list, string query)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (chatId != AppData.ChatControllerData.ChatId) return;
                Adapter.StopQuery(query);
                Adapter.AddRange(list);
            });
        }

        /// <summary>
        /// Unread messages that arrived while the list was not at its end; shown in the
        /// message box until the user scrolls down.
        /// </summary>
        public void UpdateCounter(int count)
        {
            _countNewMessage = count;
            MessageBoxActivity.Instance?.SetCountNewMessage(count);
        }

        /// <summary>
        /// Reaching the end of the list reads the chat and hides the unread counter.
        /// </summary>
        public void SetScrolled(int dy)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (_countNewMessage == 0 || !LastVisibleShow) return;
                var chat = AppData.GetChat(AppData.ChatControllerData.ChatId);
                if (chat != null) chat.CountNewMessage = 0;
                UpdateCounter(0);
            });
        }

        public void UpdateData()
        {
            TryCatchMethod.ActionTryCatch(() => Adapter.NotifyDataSetChanged());
        }

        public void UpdateMessageId(string oldUUID, string newUUID)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                Adapter.UpdateUUID(oldUUID, newUUID);
                Adapter.UpdateItem(AppData.ChatControllerData.ChatId, newUUID);
            });
        }

        public void RemoveMessage(string chatId, string messageId)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (chatId != AppData.ChatControllerData.ChatId) return;
                var pos = Adapter.GetPositionByUUID(messageId, string.Empty);
                if (pos >= 0) Adapter.RemoveByPosition(chatId, pos);
            });
        }
    }
}
