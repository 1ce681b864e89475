using System.Collections.Generic;
using System.Threading.Tasks;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidBase;

namespace GartaRo
{
    /// <summary>
    /// Chat window: the messages of the chat in AppData.ChatControllerData.ChatId (TableChat),
    /// the input bar with send / voice-record button, the attachment chooser (camera, gallery,
    /// file), the drafted attachments, the reply line and the search bar. MainController.MessageBox
    /// drives it.
    /// </summary>
    public class MessageBoxActivity : BaseFragment
    {
        /// <summary>
        /// Created up front, because AppActivity shows this window through Instance.
        /// </summary>
        public static MessageBoxActivity Instance = new MessageBoxActivity();

        /// <summary>
        /// Holding the send button records a voice message only while nothing is typed or
        /// attached; otherwise a press sends.
        /// </summary>
        public static bool AudioMessageAvailable
        {
            get
            {
                return MessageBoxController.VoiceMessageInclude && Instance != null && Instance.AttachList.Count == 0
                    && string.IsNullOrEmpty(Instance.EditTextElement?.Text);
            }
        }

        /// <summary>
        /// Drafted attachments by file path.
        /// </summary>
        public Dictionary<string, OpenFileResultType> AttachList = new Dictionary<string, OpenFileResultType>();
        public string ReplyUUID = string.Empty;

        public EditText EditTextElement { get; set; }
        public ImageView ButtonSend { get; set; }
        public TextView TextTime { get; set; }
        public ImageView ImageRecord { get; set; }
        public View SendLayout { get; set; }
        public View LayoutMessage { get; set; }
        public View CancelLayout { get; set; }
        public TextView CancelButton { get; set; }
        public TextView TextCancel { get; set; }
        public View ArrowCancel { get; set; }
        public View LockLayout { get; set; }
        public View LockView { get; set; }
        public ImageView ButtonLock { get; set; }
        public View ArrowLock { get; set; }
        public View ButtonCamera { get; set; }
        public View ButtonGallery { get; set; }
        public View ButtonFile { get; set; }
        public TextView TextCamera { get; set; }
        public TextView TextGallery { get; set; }
        public TextView TextFile { get; set; }
        public View CloseReply { get; set; }

        private View _buttonAttach;
        private View _layoutChoose;
        private View _scrollChooseFiles;
        private LinearLayout _selectFileLayout;
        private View _replyLayout;
        private TextView _replyName;
        private TextView _replyText;
        private View _searchLayout;
        private TextView _searchText;
        private View _buttonUp;
        private View _buttonDown;
        private View _layoutCountNewMessage;
        private TextView _countNewMessage;

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            Instance = this;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.MessageBox, container, false);
            TryCatchMethod.ActionTryCatch(() =>
            {
                EditTextElement = view.FindViewById<EditText>(Resource.Id.edittext_chatbox);
                ButtonSend = view.FindViewById<ImageView>(Resource.Id.button_chatbox_send);
                TextTime = view.FindViewById<TextView>(Resource.Id.textTimer);
                ImageRecord = view.FindViewById<ImageView>(Resource.Id.ButtonRecord);
                SendLayout = view.FindViewById(Resource.Id.SendLayout);
                LayoutMessage = view.FindViewById(Resource.Id.LayoutMessage);
                CancelLayout = view.FindViewById(Resource.Id.LayoutCancel);
                CancelButton = view.FindViewById<TextView>(Resource.Id.buttonCancel);
                TextCancel = view.FindViewById<TextView>(Resource.Id.textCancelAudio);
                ArrowCancel = view.FindViewById(Resource.Id.arrowCancel);
                LockLayout = view.FindViewById(Resource.Id.LockLayout);
                LockView = view.FindViewById(Resource.Id.LockView);
                ButtonLock = view.FindViewById<ImageView>(Resource.Id.button_lock);
                ArrowLock = view.FindViewById(Resource.Id.arrow_lock);
                ButtonCamera = view.FindViewById(Resource.Id.CameraLayout);
                ButtonGallery = view.FindViewById(Resource.Id.GalleryLayout);
                ButtonFile = view.FindViewById(Resource.Id.FileLayout);
                TextCamera = view.FindViewById<TextView>(Resource.Id.textCamera);
                TextGallery = view.FindViewById<TextView>(Resource.Id.textGallery);
                TextFile = view.FindViewById<TextView>(Resource.Id.textFile);
                CloseReply = view.FindViewById(Resource.Id.image_close);
                _buttonAttach = view.FindViewById(Resource.Id.action_attach);
                _layoutChoose = view.FindViewById(Resource.Id.LayoutChoose);
                _scrollChooseFiles = view.FindViewById(Resource.Id.ScrollChooseFiles);
                _selectFileLayout = view.FindViewById<LinearLayout>(Resource.Id.SelectFileLayout);
                _replyLayout = view.FindViewById(Resource.Id.ReplyLayout);
                _replyName = view.FindViewById<TextView>(Resource.Id.ReplyName);
                _replyText = view.FindViewById<TextView>(Resource.Id.ReplyText);
                _searchLayout = view.FindViewById(Resource.Id.SearchLayout);
                _searchText = view.FindViewById<TextView>(Resource.Id.SearchText);
                _buttonUp = view.FindViewById(Resource.Id.ButtonUp);
                _buttonDown = view.FindViewById(Resource.Id.ButtonDown);
                _layoutCountNewMessage = view.FindViewById(Resource.Id.LayoutCountNewMessage);
                _countNewMessage = view.FindViewById<TextView>(Resource.Id.CountNewMessage);
            });
            return view;
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                base.OnViewCreated(view, savedInstanceState);

                // The message list is a child fragment inside the chat area.
                ChildFragmentManager.BeginTransaction().Replace(Resource.Id.ChatLayout, TableChat.NewInstance).CommitAllowingStateLoss();

                _buttonAttach.Click += (s, e) => ChooseFilesState(!AttachState, true);
                _buttonUp.Click += (s, e) => MainController.Instance.MessageBox.ButtonUpClick();
                _buttonDown.Click += (s, e) => MainController.Instance.MessageBox.ButtonDownClick();
                _layoutCountNewMessage.Click += (s, e) => TableChat.NewInstance.PositionToStart();
                EditTextElement.TextChanged += (s, e) => SetStateSendButton();

                HideAttach();
                HideSearch();
                ShowReply(string.Empty);
                SetCountNewMessage(0);
                MainController.Instance.MessageBox.ViewDidLoad();

                if (AppActivity.CurrentWindow != Class.SimpleName) return;
                SetSettings();
                MainController.Instance.MessageBox.ViewWillAppear();
            });
        }

        protected override void ShowFragment()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                base.ShowFragment();
                if (AppActivity.CurrentWindow != Class.SimpleName) return;
                MainController.Instance.MessageBox.ViewWillAppear();
            });
        }

        protected override void HideFragment()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                MainController.Instance.MessageBox.ViewWillDisappear();
                // A chat left for good (no longer in the history that Back returns to) is not the
                // open chat any more: its texts then notify and count as unread until it is opened.
                if (!AppActivity.QueueNavigations.Contains(Class.SimpleName)) AppData.ChatControllerData.ChatId = string.Empty;
                HideAttach();
                base.HideFragment();
            });
        }

        public override void OnPause()
        {
            base.OnPause();
            TryCatchMethod.ActionTryCatch(() => MainController.Instance.MessageBox.OnPause());
        }

        public override void OnDestroyView()
        {
            TryCatchMethod.ActionTryCatch(() => MainController.Instance.MessageBox.ViewDidDisappear());
            base.OnDestroyView();
        }

        /// <summary>
        /// Opened again while already shown, for another chat: the chat is loaded anew.
        /// </summary>
        public void ReOpen()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (AppActivity.CurrentWindow != Class.SimpleName) return;
                MainController.Instance.MessageBox.ViewWillAppear();
                SetSettings();
            });
        }

        /// <summary>
        /// The menu button is a back button; the controller fills the title, the user state and
        /// the bar buttons for the chat.
        /// </summary>
        protected override void SetSettings()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (AppActivity.CurrentWindow != Class.SimpleName) return;
                SetDefaulNavigation();
                NavigationUi.Instance.AppActivityMain.MenuButtonClickEvent = null;
                NavigationUi.Instance.AppActivityMain.MenuButtonClickEvent += MainController.Instance.MessageBox.BackClick;
                SetMenuButtonIco(menuButtonType.back);
                ShowBotBar(false);
                MainController.Instance.MessageBox.SetInfo();
            });
        }

        public void HideInput()
        {
            TryCatchMethod.ActionTryCatch(() => NavigationUi.Instance.AppActivityMain.HideInput(EditTextElement));
        }

        /// <summary>
        /// Files chosen in the gallery or file picker become draft attachments.
        /// </summary>
        public void ActivityResultOk(List<OpenFileResultType> files)
        {
            AddAttaches(files, false);
        }

        #region Attachments
        public bool AttachState
        {
            get { return _layoutChoose != null && _layoutChoose.Visibility == ViewStates.Visible; }
        }

        /// <summary>
        /// Shows or hides the chooser of camera, gallery and file; with animation the panel fades.
        /// </summary>
        public void ChooseFilesState(bool state, bool animation)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (_layoutChoose == null) return;
                _layoutChoose.Visibility = state ? ViewStates.Visible : ViewStates.Gone;
                if (animation)
                    _layoutChoose.StartAnimation(Android.Views.Animations.AnimationUtils.LoadAnimation(NavigationUi.Instance.CurrentContext, state ? Resource.Animation.fade_in : Resource.Animation.fade_out));
            });
        }

        public void HideAttach()
        {
            ChooseFilesState(false, false);
        }

        /// <summary>
        /// Adds files to the drafts, keyed by path so a file is drafted once; replace drops the
        /// earlier drafts first.
        /// </summary>
        public Task AddAttaches(List<OpenFileResultType> files, bool replace)
        {
            MainController.Instance.OnMainThread(() =>
            {
                TryCatchMethod.ActionTryCatch(() =>
                {
                    if (replace) AttachList.Clear();
                    foreach (var file in files)
                    {
                        if (file == null || string.IsNullOrEmpty(file.PathFile)) continue;
                        if (file.Size == 0) file.Size = AndroidFileManager.GetRealSizeFromPath(file.PathFile);
                        AttachList[file.PathFile] = file;
                    }
                    UpdateAttach();
                });
            });
            return Task.CompletedTask;
        }

        public void RemoveAttaches()
        {
            AttachList.Clear();
            UpdateAttach();
        }

        /// <summary>
        /// Redraws the draft list: one line per file, a tap on a line drops that file.
        /// </summary>
        public void UpdateAttach()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (_selectFileLayout == null) return;
                _selectFileLayout.RemoveAllViews();
                foreach (var file in AttachList.Values)
                {
                    var key = file.PathFile;
                    var text = new TextView(NavigationUi.Instance.CurrentContext) { Text = file.FileName };
                    text.Click += (s, e) =>
                    {
                        AttachList.Remove(key);
                        UpdateAttach();
                    };
                    _selectFileLayout.AddView(text);
                }
                _scrollChooseFiles.Visibility = AttachList.Count > 0 ? ViewStates.Visible : ViewStates.Gone;
                SetStateSendButton();
            });
        }
        #endregion

        /// <summary>
        /// The send button is dimmed while there is nothing to send and no voice message can be
        /// recorded.
        /// </summary>
        public void SetStateSendButton()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (ButtonSend == null) return;
                bool canSend = AttachList.Count > 0 || !string.IsNullOrEmpty(EditTextElement.Text) || AudioMessageAvailable;
                ButtonSend.Alpha = canSend ? 1f : 0.5f;
            });
        }

        /// <summary>
        /// Shows the message being answered above the input; an empty id hides the reply line.
        /// </summary>
        public void ShowReply(string uuid)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                ReplyUUID = uuid ?? string.Empty;
                MessageType message = null;
                if (!string.IsNullOrEmpty(ReplyUUID))
                    message = AppData.GetChat(AppData.ChatControllerData.ChatId)?.GetMessage(ReplyUUID);
                if (message == null)
                {
                    ReplyUUID = string.Empty;
                    _replyLayout.Visibility = ViewStates.Gone;
                    return;
                }
                _replyName.Text = message.ISender ? Localize.CurrentLanguage.Text_Me : message.UserRadioName;
                _replyText.Text = string.IsNullOrEmpty(message.MessageText) && message.Attachment != null ? message.Attachment.FileName : message.MessageText;
                _replyLayout.Visibility = ViewStates.Visible;
            });
        }

        #region Search
        public void ShowSearch()
        {
            TryCatchMethod.ActionTryCatch(() => _searchLayout.Visibility = ViewStates.Visible);
        }

        public void HideSearch()
        {
            TryCatchMethod.ActionTryCatch(() => _searchLayout.Visibility = ViewStates.Gone);
        }

        /// <summary>
        /// Shows the search result line; the up and down buttons only when there are matches.
        /// </summary>
        public void SetSearchText(string text, bool results)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                _searchText.Text = text;
                _buttonUp.Visibility = results ? ViewStates.Visible : ViewStates.Invisible;
                _buttonDown.Visibility = results ? ViewStates.Visible : ViewStates.Invisible;
            });
        }
        #endregion

        /// <summary>
        /// Count of messages that arrived below the visible part of the chat; a tap scrolls down.
        /// </summary>
        public void SetCountNewMessage(int count)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (_layoutCountNewMessage == null) return;
                _countNewMessage.Text = count.ToString();
                _layoutCountNewMessage.Visibility = count > 0 ? ViewStates.Visible : ViewStates.Gone;
            });
        }
    }
}
