/*
 * Hosts the chat list as a one-page tab and keeps the shared top navigation bar in step with the
 * list's state. Most lifecycle overrides act only when AppActivity.CurrentWindow equals this
 * class's simple name. In that case they call SetSettings, which resets navigation, rebuilds the
 * buttons through SetButtons and shows the bottom bar. The button set depends on whether the list
 * is in archive view and whether the adapter has a selected chat, and a selection replaces
 * whatever the view mode chose. Showing, hiding and destroying the fragment are passed on to the
 * message list as appear and disappear calls, and hiding also unloads message images.
 */
using Android.OS;
using Android.Runtime;
using Android.Views;
using AndroidBase;
using static Localize;

namespace GartaRo
{
    public class MessagesActivity : BaseFragmentTab
    {
        /// <summary>
        /// Singleton handed out by NewInstance; nothing in this class clears it, so the same object
        /// is reused each time the tab is requested.
        /// </summary>
        public static MessagesActivity Instance;

        public static MessagesActivity NewInstance()
        {
            if (Instance == null)
                Instance = new MessagesActivity();

            return Instance;
        }

        /// <summary>
        /// Refreshes buttons and the page title together; SetSettings is skipped unless this window
        /// is current, while UpdateTitles runs whenever the pager adapter exists.
        /// </summary>
        public void Update()
        {
            SetSettings();
            UpdateTitles();
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                base.OnCreate(savedInstanceState);

                // When another window is current the bottom bar is left alone, so a fragment
                // created in the background does not change shared UI.
                if (AppActivity.CurrentWindow != Class.SimpleName) return;

                ShowBotBar(true);
            });
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View rootView = inflater.Inflate(Resource.Layout.controls_fragment, container, false);

            return rootView;
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                base.OnViewCreated(view, savedInstanceState);

                if (AppActivity.CurrentWindow != Class.SimpleName) return;

                ((MelriLix.MessagesBase)MainController.Instance.MessagesList).ViewWillAppear();
                SetSettings();
            });
        }

        public void SetButtons()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                // Every branch below assigns this array before SetStateButtons receives it.
                BaseFragment.addAndFilterType[] _AndType = null;

                if (MainController.Instance.MessagesList.ArchiveMessage == true)
                {
                    // Clearing the event before subscribing leaves exactly one handler; without
                    // it, repeated SetButtons calls would stack handlers and run the back action
                    // several times per tap.
                    NavigationUi.Instance.AppActivityMain.MenuButtonClickEvent = null;
                    NavigationUi.Instance.AppActivityMain.MenuButtonClickEvent += MainController.Instance.MessagesList.OnBackClick;
                    SetMenuButtonIco(BaseFragment.menuButtonType.back);
                    // Archive view shows only the back button, with no extra action buttons,
                    // unless a selection below replaces this array.
                    _AndType = new BaseFragment.addAndFilterType[] { };
                }
                else
                {
                    NavigationUi.Instance.AppActivityMain.OpenMenuEvent();

                    SetMenuButtonIco(BaseFragment.menuButtonType.menu);

                    bool _hasArchived = MainController.Instance.MessagesList.HasArchived;
                    bool _hasNewMessage = MainController.Instance.MessagesList.HasNewMessageArchive;

                    // The first slot is none when there are no archived chats, hasArchiviedNew
                    // when archived chats hold new messages, and archivied otherwise; for example,
                    // HasArchived true and HasNewMessageArchive false give {archivied, none,
                    // addButton}.
                    _AndType = new BaseFragment.addAndFilterType[]
                {
                    _hasArchived == false ? BaseFragment.addAndFilterType.none :
                    _hasNewMessage == true ?  BaseFragment.addAndFilterType.hasArchiviedNew : BaseFragment.addAndFilterType.archivied,
                    BaseFragment.addAndFilterType.none,
                    BaseFragment.addAndFilterType.addButton
                };
                }

                // A non-empty selected UUID means a chat is selected; this branch then overrides
                // the array chosen above, in either view mode.
                if (string.IsNullOrEmpty(TableMessageList.NewInstance.Adapter.SelectedItemUUID) == false)
                {
                    NavigationUi.Instance.AppActivityMain.LabelNavigate.Text = string.Empty;

                    NavigationUi.Instance.AppActivityMain.MenuButtonClickEvent = null;
                    NavigationUi.Instance.AppActivityMain.MenuButtonClickEvent += SelectbackClick;

                    SetMenuButtonIco(BaseFragment.menuButtonType.back);

                    // The selected position is turned into a message id and the chat record is
                    // looked up; its fields are read directly, so the lookup must return a chat.
                    var uId = TableMessageList.NewInstance.Adapter.GetMessageId(TableMessageList.NewInstance.Adapter.GetPositionSelected);

                    MesagesUserType chat = AppData.GetChat(uId);

                    bool _mute = chat.Mute;
                    bool _archive = chat.Archive;
                    // Pin is numeric, and any value above zero counts as pinned.
                    bool _pin = chat.Pin > 0;

                    // Each toggle offers the opposite of the chat's current state; for example,
                    // Pin 2, Mute false and Archive false give {pinOff, delete_Chat, muteOn,
                    // archive}.
                    _AndType = new BaseFragment.addAndFilterType[]
                        {
                            _pin == true ?  BaseFragment.addAndFilterType.pinOff : BaseFragment.addAndFilterType.pinOn,
                            BaseFragment.addAndFilterType.delete_Chat,
                            _mute == true ? BaseFragment.addAndFilterType.muteOff : BaseFragment.addAndFilterType.muteOn,
                            _archive == true ? BaseFragment.addAndFilterType.archiveOff : BaseFragment.addAndFilterType.archive
                        };
                }
                else
                {
                    NavigationUi.Instance.AppActivityMain.LabelNavigate.Text = "TRBOnet Mobile";
                }

                SetStateButtons(_AndType);
            });
        }

        protected void SelectbackClick()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                TableMessageList.NewInstance.Adapter.Unselected();
            });
        }

        protected override void SetSettings()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (AppActivity.CurrentWindow != Class.SimpleName) return;

                // Default navigation is applied first, so SetButtons can then overwrite the menu
                // button, its handler and the label for the current mode or selection.
                SetDefaulNavigation();
                SetButtons();
                ShowBotBar(true);
            });
        }

        protected override void HideFragment()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                ((MelriLix.MessagesBase)MainController.Instance.MessagesList).ViewWillDisappear();
                // The list is told it disappears before the base class hides the fragment, and
                // message images are released last.
                base.HideFragment();
                DataImages.UnloadResources(ResType.MessageImagesType);
            });
        }

        protected override void ShowFragment()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                base.ShowFragment();

                // The list's appear call only happens when this window is the current one.
                if (AppActivity.CurrentWindow != Class.SimpleName) return;

                ((MelriLix.MessagesBase)MainController.Instance.MessagesList).ViewWillAppear();
            });
        }

        public override void OnDestroyView()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                ((MelriLix.MessagesBase)MainController.Instance.MessagesList).ViewWillDisappear();
                ((MelriLix.MessagesBase)MainController.Instance.MessagesList).OnDestroyView();
                // The list's disappear and destroy-view calls run before the base view is torn
                // down.
                base.OnDestroyView();
            });
        }

        protected void SetTitle()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                // There is one title because there is one page, and it switches between archived
                // chats and chats to follow the list's mode.
                _titles = new[]
            {
                MainController.Instance.MessagesList.ArchiveMessage ? CurrentLanguage.ArchivedСhats : CurrentLanguage.Chats
            };
            });
        }

        public override void UpdateTitles()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                // Without a pager adapter, which CreateAdapters builds, titles cannot be pushed,
                // so calls made before OnActivityCreated do nothing.
                if (_pagerAdapter == null) return;

                SetTitle();

                _pagerAdapter.UpdateTitles(_titles);
            });
        }

        public override void OnActivityCreated()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                // The message table is the only page; SetTitle runs before CreateAdapters so the
                // adapter is built with a current title.
                _adapters = new AndroidX.Fragment.App.Fragment[]
            {
                TableMessageList.NewInstance
            };

                SetTitle();
                CreateAdapters();
            });
        }
    }
}
