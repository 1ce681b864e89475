/*
 * Fragment that shows the radio, group and dispatcher message list in a RecyclerView, kept as one
 * shared instance that MessagesListUser reaches through NewInstance. The adapter is created lazily
 * from the current activity. All list changes (adding ranges, updating an item, clearing,
 * refreshing) go to it. OnViewCreated finds the list, attaches the adapter, sets colors and hooks
 * item clicks. A tapped item is resolved by its type into a MessageKeyType, its chat id is looked
 * up, and the message box window opens. The background color follows night mode.
 */
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidBase;
using MelriLix;
using AndroidX.RecyclerView.Widget;
using Android.Text;
using Android.Telephony;
using Xamarin.Essentials;
using AndroidX.Fragment.App;
using Timer = System.Timers.Timer;
using static TryCatchMethod;

namespace GartaRo
{
    public class TableUserList : RecyclerBase
    {
        /// <summary>
        /// Key under which PageNumber is stored in the fragment's argument bundle.
        /// </summary>
        private const string ARG_PAGE = "ARG_PageTableUserListFragment";
        private const int PageNumber = 1;

        /// <summary>
        /// Shared instance; OnCreate overwrites it with the fragment being created, so NewInstance
        /// returns the fragment created most recently, not necessarily the one its getter built.
        /// </summary>
        private static TableUserList Instance;

        /// <summary>
        /// The first get builds a fragment whose arguments hold ARG_PAGE = 1, and later gets return
        /// that same object; setting null makes the next get build a new one.
        /// </summary>
        public static TableUserList NewInstance
        {
            get
            {
                if (Instance == null)
                {
                    Instance = new TableUserList();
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

        /// <summary>
        /// Backing field for the lazily created Adapter property; members go through Adapter, not
        /// this field.
        /// </summary>
        protected UserMessage_Adapter adapter;

        protected void InitEvent()
        {
            ActionTryCatch(() =>
            {
                // InitEvent runs from both OnViewCreated and ViewWillAppear, so the handler is
                // removed before it is added again on each call.
                Adapter.ItemClick -= OpenItem;
                Adapter.ItemClick += OpenItem;
            });
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            return inflater.Inflate(Resource.Layout.fragment_table_user_list, container, false);
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            ActionTryCatch(() =>
            {
                // The adapter is attached before colors and the click handler are applied, and
                // both later steps work on this list.
                _listView = View.FindViewById<RecyclerView>(Resource.Id.listView1);

                InitAdapter();
                SetColors();

                InitEvent();
            });
        }

        protected void OpenItem(int position)
        {
            ActionTryCatch(() =>
            {
                // The item type decides which AppData collection its Key indexes. Only groups
                // supply a server name and target system; radios and dispatchers keep tsi empty.
                MessageUserItem item = Adapter.GetItem(position);

                RadioType radio = null;
                string userName = string.Empty;
                string serverName = string.Empty;
                string tsi = "";
                string sipid = "";
                TypeSwich ts = TypeSwich.Radio;

                switch (item.CurrentItemType)
                {
                    case MessageUserItemType.RadioItem:
                        {
                            radio = AppData.RadioList[item.Key];
                            ts = TypeSwich.Radio;
                            userName = radio.UserName;
                            sipid = radio.SipId;
                        }
                        break;
                    case MessageUserItemType.GroupItem:
                        {
                            ts = TypeSwich.Group;
                            radio = AppData.GroupList[item.Key];
                            userName = radio.UserName;
                            serverName = radio.ServerName;
                            tsi = radio.TargetSystem;
                            sipid = radio.SipId;
                        }
                        break;
                    case MessageUserItemType.DispatcherItem:
                        {
                            radio = AppData.DispatcherList[item.Key];
                            ts = TypeSwich.Dispatcher;
                            userName = radio.UserName;
                            sipid = radio.SipId;
                        }
                        break;
                    default:
                        // Item types other than radio, group and dispatcher open nothing.
                        return;
                }

                // For radio and dispatcher items tsi is "", so the key is built from the sip id
                // with an empty target system.
                string groupKey = CustomizeData.CreateGroupKey(sipid, tsi);

                MessageKeyType mkt = new MessageKeyType()
                {
                    TypeUser = ts,
                    UserName = userName,
                    UniqueKey = groupKey
                };

                // The chat id is stored in the shared chat controller data before
                // MessageBoxActivity is opened.
                AppData.ChatControllerData.ChatId = AppData.FindChatId(mkt, true);

                AppActivity.OpenWindow(nameof(MessageBoxActivity), true, false);
            });
        }

        protected override void SetColors()
        {
            ActionTryCatch(() =>
            {
                Android.Graphics.Color color = MainController.Instance.NightMode ? ColorInfo.NightGrey : ColorInfo.WhiteGrey;

                // The list is null until OnViewCreated has found it, so a call made earlier (for
                // example from ViewWillAppear) does nothing.
                _listView?.SetBackgroundColor(color);
            });
        }

        public void ViewWillAppear()
        {
            // Each appearance starts with an empty adapter, then hooks clicks again and reapplies
            // colors.
            ClearRange();

            InitEvent();
            SetColors();
        }

        public void ViewWillDisappear()
        {
            ClearRange();
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // Makes NewInstance return the fragment Android actually created.
            Instance = this;
        }

        public void ClearRange()
        {
            ActionTryCatch(() =>
            {
                Adapter.ClearAll();
            });
        }

        public override void OnDestroy()
        {
            ActionTryCatch(() =>
            {
                base.OnDestroy();
            });
        }

        public void InitAdapter()
        {
            ActionTryCatch(() =>
            {
                // When the RecyclerView was not found, no layout manager or adapter is attached.
                if (_listView != null)
                {
                    _listView.SetLayoutManager(new LinearLayoutManager(NavigationUi.Instance.CurrentActivity));
                    // Turns off nested scrolling, so the list does not pass scroll events to a
                    // scrolling parent.
                    _listView.NestedScrollingEnabled = false;
                    _listView.SetAdapter(Adapter);
                }
            });
        }

        public void UpdateItem(MessageKeyType mkt)
        {
            ActionTryCatch(() =>
            {
                Adapter.UpdateItem(mkt);
            });
        }

        public void AddRange(TupleList<string, MessageUserItem> list, MessageUserItemType type)
        {
            ActionTryCatch(() =>
            {
                Adapter.AddData(list, type);
            });
        }

        protected virtual UserMessage_Adapter Adapter
        {
            get
            {
                // Created on first access with the current activity as context and then kept, so
                // clears and updates act on the same adapter for the fragment's lifetime.
                if (adapter == null)
                {
                    adapter = new UserMessage_Adapter(NavigationUi.Instance.CurrentActivity);
                }
                return adapter;
            }
        }

        public void UpdateNightMode()
        {
            // Colors are applied first, then every item is redrawn.
            SetColors();
            
            UpdateAll();
        }

        public void ClearHiden()
        {
            ActionTryCatch(() =>
            {
                // Passes the request straight to the adapter's ClearHiden.
                Adapter.ClearHiden();
            });
        }

        public void UpdateAll()
        {
            ActionTryCatch(() =>
            {
                Adapter.UpdateAll();
            });
        }
    }
}
