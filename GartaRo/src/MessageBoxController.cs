/*
 * Drives the screen for one open chat. It wires navigation-bar and composer callbacks while the
 * screen is visible, sends typed text and attachments as protocol packets, runs a text search over
 * the chat, and records voice messages. ViewWillAppear subscribes static EventManager handlers
 * through property setters and restores the saved draft. ViewWillDisappear and ViewDidDisappear
 * save the draft and detach those handlers again. Outgoing messages pass from CreateMessage to
 * CreateMessageAsync, a queue drained one item per second, and then to SendMessage, which builds
 * the key=value packet and records its sending state. Incoming events are checked against
 * AppData.ChatControllerData.ChatId, so only the open chat's table changes.
 */
using Android.Graphics;
using Android.Media;
using Android.OS;
using Android.Views;
using AndroidBase;
using LocalizeBase;
using GartaRo;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using MelriLix;
using Action = System.Action;

namespace GartaRo
{
    //******************************************
    public class MessageBoxController 

    {
        /// <summary>
        /// Each static field holds the handler currently subscribed to the matching EventManager
        /// event, so the paired setter can unsubscribe it before attaching a new one. Because they
        /// are static, all instances of this class share them.
        /// </summary>
        protected static Action<string, string> _removeMessage;
        protected static Action<OpenFileResultType> _recorderEvent;
        protected static Action<string, string, string> _updateMessageID;
        protected static Action<MessageKeyType> _addRadioAction;
        protected static Action<MessageKeyType> _addDispatcherAction;
        protected static Action<MessageKeyType> _addGroupAction;
        protected static Action<string, List<int>, string> _newMessageRangeAction;
        protected static Action<string, string> _newMessageAction;
        protected static Action<List<OpenFileResultType>> _activityResultOk;
        protected static Action _activityResultCancel;
        protected static Action<MessageKeyType> _updateMessageInfo;
        protected static Action<string> _removeChatAction;
        /// <summary>
        /// True from the end of ViewWillAppear until ViewWillDisappear. AddAttach uses it to decide
        /// whether a recorder result goes into the composer now or must wait.
        /// </summary>
        private bool Show = false;
        /// <summary>
        /// Latest file delivered by the recorder event that has not yet reached the composer.
        /// AddWaiteAttach consumes it and ViewDidDisappear drops it.
        /// </summary>
        private OpenFileResultType _waiteAttach;
        /// <summary>
        /// Created in ViewDidLoad only when VoiceMessageInclude is true, so it can be null and
        /// callers use the null-conditional operator.
        /// </summary>
        public VoiceListenerTouch ButtonVoice;

        //----------------------------------------------
        // Поиск по сообщениям
        private System.Timers.Timer _timerQuery;
        /// <summary>
        /// While true, SetNavButtons shows the search bar instead of the normal or selection
        /// buttons, and BackClick closes the search instead of leaving the screen.
        /// </summary>
        public bool ShowSearchBar = false;
        /// <summary>
        /// Zero-based position of the shown match in ListSearchUUIDs. GetMessages sets it to Count
        /// - 1, which is -1 when nothing matched.
        /// </summary>
        public int IndexSearch = 0;
        /// <summary>
        /// Keys of the messages whose text contains the query, in the chat's index order.
        /// </summary>
        public List<string> ListSearchUUIDs = new List<string>();
        public string SearchText ;
        //----------------------------------------------

        protected static Action<string, string> RemoveMessageAction
        {
            // Swaps the subscription by removing the previous handler from
            // EventManager.RemoveMessage first, so repeated assignments never stack. Assigning
            // null only detaches.
            set
            {
                if (_removeMessage != null)
                    EventManager.RemoveMessage -= _removeMessage;
                if (value != null)
                    EventManager.RemoveMessage += value;
                _removeMessage = value;
            }
        }

        /// <summary>
        /// Recorder results are hooked up once, at construction. Unlike the other handlers they are
        /// not cleared in ViewDidDisappear, so a recording that finishes while the screen is hidden
        /// is parked in _waiteAttach until the next ViewWillAppear.
        /// </summary>
        public MessageBoxController()
        {
            RecorderEvent = AddAttach;
        }
        /// <summary>
        /// Undoes what ViewWillAppear set up. Every static handler except RecorderEvent is set to
        /// null, which unsubscribes it, and the upload callbacks and fast-message dialogs are
        /// cleared as well.
        /// </summary>
        public void ViewDidDisappear()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                _waiteAttach = null;
                UpdateMessageID = null;
                NewMessageRangeAction = null;
                NewMessageAction = null;
                AddRadioAction = null;
                AddDispatcherAction = null;
                AddGroupAction = null;
                UpdateMessageInfo = null;
                RemoveChatAction = null;
                ActivityResultCancelAction = null;
                ActivityResultOk = null;
                EventManager.MessageAsk = null;
                RemoveMessageAction = null;
                ShowSearchBar = false;
                EventManager.UploadUpdateState = null;
                SendFileBase.UploadUpdate = null;

                MainController.Instance.FastMessage.CloseAllDialogs();
            });

        }
        /// <summary>
        /// Stops an active voice recording without sending it. StopRecord(false) keeps the recorded
        /// file and leaves the elapsed time on screen.
        /// </summary>
        public void OnPause()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                ButtonVoice?.StopRecord(false);
            });

        }
        /// <summary>
        /// Runs before the screen goes away. The draft must be saved before the edit box is
        /// emptied, or the text would be lost for the next ViewWillAppear.
        /// </summary>
        public void ViewWillDisappear()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                ShowSearchBar = false;

                NavigationUi.Instance.AppActivityMain.QueryTextChange = null;
                NavigationUi.Instance.AppActivityMain.SearchClose = null;
                EventManager.CamPermision = null;
                // SaveMessage also moves the composer's attachments into the chat and removes them
                // from the composer.
                SaveMessage(MessageBoxActivity.Instance.EditTextElement.Text);
                MessageBoxActivity.Instance.EditTextElement.Text = "";

                EventManager.MessageAsk = null;
                EventManager.UploadUpdateState = null;
                SendFileBase.UploadUpdate = null;
                MainController.Instance.FastMessage.CloseAllDialogs();
                TableChat.NewInstance.ViewDidAppear();
                SendFile.Instance.StopAutoDownload(AppData.ChatControllerData.ChatId);

                // A recording still in progress is discarded, not sent.
                ButtonVoice?.CancelRecord(false);
                Show = false;
                MessageBoxActivity.Instance.ShowReply(string.Empty);

            });

        }
        //----------------------------------------------
        private void SeachComponentClose()
        {
            // Handler for the search component's close action. It hides the search UI, and
            // SetNavButtons then restores the normal buttons because ShowSearchBar is now false.
            TryCatchMethod.ActionTryCatch(() =>
            {
                SearchClose();
                NavigationUi.Instance.AppActivityMain.HideSearchComponent();
                ShowSearchBar = false;
                SetNavButtons();

            });
        }

        //----------------------------------------------
        public void ViewWillAppear()
        {

            // Binds the screen to the current chat. It clears stale nav-bar handlers, wires
            // search, loads messages, subscribes the EventManager handlers, and then restores the
            // draft text and attachments saved by ViewWillDisappear.
            TryCatchMethod.ActionTryCatch(() =>
            {
                EventManager.CamPermision = null;
                // Для навигационной строки
                NavigationUi.Instance.AppActivityMain.BarIco1Click = null;
                NavigationUi.Instance.AppActivityMain.BarIco2Click = null;
                NavigationUi.Instance.AppActivityMain.BarIco3Click = null;
                NavigationUi.Instance.AppActivityMain.BarIco4Click = null;
                NavigationUi.Instance.AppActivityMain.BarIco5Click = null;

                //---------------------------------
                NavigationUi.Instance.AppActivityMain.QueryTextChange = null;
                // Handlers are set to null before += so that repeated appearances leave exactly
                // one subscription each.
                NavigationUi.Instance.AppActivityMain.SearchClose = null;
                NavigationUi.Instance.AppActivityMain.QueryTextChange += QueryTextChange;
                NavigationUi.Instance.AppActivityMain.SearchClose += SeachComponentClose;

                NavigationUi.Instance.AppActivityMain.HideSearchComponent();
                //---------------------------------

                InitMessages();
                // The fast-message dialog's send callback uses the same reset-then-add pattern.
                MainController.Instance.FastMessage.SendMessage = null;
                MainController.Instance.FastMessage.SendMessage += SendFastMessage;

                // Radio, dispatcher and group updates all go to UpdateUserInfo, which ignores keys
                // that do not resolve to the open chat.
                RemoveMessageAction = RemoveMessage;
                NewMessageAction = AddedUserMessage;
                NewMessageRangeAction = AddedUserMessageRange;
                AddRadioAction = UpdateUserInfo;
                AddDispatcherAction = UpdateUserInfo;

                AddGroupAction = UpdateUserInfo;

                UpdateMessageID = UpdateMessageIdAcion;
                UpdateMessageInfo = UpdateData;

                RemoveChatAction = RemoveChat;
                ActivityResultCancelAction = ActivityResultCancel;
                ActivityResultOk = MessageBoxActivity.Instance.ActivityResultOk;
                UpdateTextChooseFiles();
                MessageBoxActivity.Instance.EditTextElement.Text = "";
                MessageBoxActivity.Instance.TextTime.Text = string.Empty;


                var id = AppData.ChatControllerData.ChatId;
                var mkt = AppData.GetChactMKT;
                string type = string.Empty;
                var iconKey = AndroidBase.DataImages.GetIcoVerify(mkt.UniqueKey, mkt.TypeUser, ref type);
                var iconKeyState = DataImageBase.GetIcoState(mkt.UniqueKey, mkt.TypeUser);
                //------------------------------
                var chat = AppData.GetChat(id);
                // Restores the draft. Stored attachments go back to the composer and the history
                // is cleared so they are not restored twice; the cursor is then placed after the
                // last character of the restored text.
                if (chat != null)
                {
                    List<OpenFileResultType> list = new List<OpenFileResultType>();
                    foreach (var itm in chat.AttachesChatBoxHistory.Values)
                    {
                        list.Add(itm);
                    }
                    if (list.Count > 0)
                    {
                        MessageBoxActivity.Instance.AddAttaches(list, false);
                        chat.AttachesChatBoxHistory.Clear();
                    }
                    var txtText = chat.EditTextMessage;
                    MessageBoxActivity.Instance.EditTextElement.Text = txtText;
                    if (!string.IsNullOrEmpty(txtText))
                    {
                        MessageBoxActivity.Instance.EditTextElement.SetSelection(txtText.Length);
                    }
                }
                MessageBoxActivity.Instance.UpdateAttach();
                //---------------------------------
                Show = true;

                //-------------------------
                AddWaiteAttach();

            });
        }
        /// <summary>
        /// Recorder event handler: stores the file and, if the screen is visible, adds it at once.
        /// Otherwise ViewWillAppear adds it later through AddWaiteAttach.
        /// </summary>
        private void AddAttach(OpenFileResultType file)
        {
            _waiteAttach = file;
            if (Show)
                AddWaiteAttach();
        }

        /// <summary>
        /// Takes a local copy of _waiteAttach so that a newer file arriving during the await is not
        /// lost; the field is cleared afterwards only if it still refers to the same file. A file
        /// flagged Fast is sent right after being added, through SendMessage(true), which ignores
        /// the typed text.
        /// </summary>
        private async void AddWaiteAttach()
        {
            var waiteAttach = _waiteAttach;
            if (waiteAttach == null)
                return;
            await MessageBoxActivity.Instance.AddAttaches(new List<OpenFileResultType>() { waiteAttach }, false);
            MainController.Instance.OnMainThread(() =>
            {
                if (waiteAttach.Fast)
                    SendMessage(true);
                if (_waiteAttach == waiteAttach)
                    _waiteAttach = null;
            });
        }
        /// <summary>
        /// Removal events may arrive off the UI thread, so the table change is posted to the main
        /// thread.
        /// </summary>
        private void RemoveMessage(string chatid, string messageId)
        {
            MainController.Instance.OnMainThread(() =>
            {
                TableChat.NewInstance.RemoveMessage(chatid, messageId);
            });
        }
        /// <summary>
        /// Fills the attachment chooser's captions from the current language, with both cancel
        /// labels upper-cased.
        /// </summary>
        private void UpdateTextChooseFiles()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                MessageBoxActivity.Instance.TextCamera.Text = Localize.CurrentLanguage.Camera;
                MessageBoxActivity.Instance.TextGallery.Text = Localize.CurrentLanguage.ChooseGallery;
                MessageBoxActivity.Instance.TextFile.Text = Localize.CurrentLanguage.ChooseFiles;
                MessageBoxActivity.Instance.TextCancel.Text = Localize.CurrentLanguage.Cancel.ToUpper();
                MessageBoxActivity.Instance.CancelButton.Text = Localize.CurrentLanguage.Cancel.ToUpper();
            });
        }

        private void ActivityResultCancel()
        {

        }

        /// <summary>
        /// Sends the composer's content. With fast set, the edit box is neither read nor cleared
        /// and only an attachment flagged Fast is sent. Otherwise the typed text is taken and the
        /// box emptied before CreateMessage runs.
        /// </summary>
        public void SendMessage(bool fast = false)
        {

            TryCatchMethod.ActionTryCatch(() =>
            {
                var message = string.Empty;
                if (!fast)
                {
                    message = MessageBoxActivity.Instance.EditTextElement.Text;
                    MessageBoxActivity.Instance.EditTextElement.Text = "";
                }

                CreateMessage(message, false, fast, true);

            });

        }


        //*****************************

        public void ViewDidLoad()
        {

            // The send button gets a click handler and, when voice messages are enabled, a touch
            // listener that drives recording, so one button serves both purposes.
            TryCatchMethod.ActionTryCatch(() =>
            {
                MessageBoxActivity.Instance.CloseReply.Click += (s, e) =>
                {
                    MessageBoxActivity.Instance.ShowReply(string.Empty);
                };
                MessageBoxActivity.Instance.ButtonSend.Click += (s, e) =>
                {
                    SendMessage(false);
                };
                if(VoiceMessageInclude)
                {
                    ButtonVoice = new VoiceListenerTouch(this);
                    MessageBoxActivity.Instance.ButtonSend.SetOnTouchListener(ButtonVoice);
                }
            });



            // Для заголовков
            TryCatchMethod.ActionTryCatch(() =>
            {

                // Each chooser button opens its source through the handlers below, which hide the
                // attachment panel first.
                MessageBoxActivity.Instance.ButtonCamera.SetOnClickListener(new ClickEvent() { Act = () => { PhotoClick(); } });
                MessageBoxActivity.Instance.ButtonGallery.SetOnClickListener(new ClickEvent() { Act = () =>{ GalleryClick(); } });
                MessageBoxActivity.Instance.ButtonFile.SetOnClickListener(new ClickEvent() { Act = () =>{ FileClick(); } });
            });

            TryCatchMethod.ActionTryCatch(() =>
            {
                // Reset-then-add keeps a single ResendMessage subscription on the adapter.
                TableChat.NewInstance.Adapter.ResendMessage = null;
                TableChat.NewInstance.Adapter.ResendMessage += ResendMessage;
            });

        }
        /// <summary>
        /// Resends a message from the table. The composer's attachments are replaced by the one
        /// given, marked Fast, so CreateMessage sends exactly that attachment together with the
        /// given text.
        /// </summary>
        private void ResendMessage(string message, OpenFileResultType attaches, bool sended = false)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (attaches != null)
                {
                    MessageBoxActivity.Instance.RemoveAttaches();
                    attaches.Fast = true;
                    MessageBoxActivity.Instance.AttachList.Add(attaches.PathFile, attaches);

                }
                MessageBoxActivity.Instance.EditTextElement.Text = "";
                MessageBoxActivity.Instance.ChooseFilesState(false, false);
                MessageBoxActivity.Instance.HideAttach();
                CreateMessage(message, sended, true, true);
            });
        }
        //--------------------------------------------
        public void BackClick()
        {
            // Back closes an open search first; only a second back press leaves the screen.
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (ShowSearchBar)
                {
                    SeachComponentClose();
                }
                else
                    // Передаем параметр true, так как эта форма должна быть закрыта и последующая имеет анимацию
                    NavigationUi.Instance.AppActivityMain.BackClick(true);
            });
        }

        /// <summary>
        /// Getter with a side effect. If the attachment panel is open it is hidden and true is
        /// returned, meaning the back press was consumed; otherwise it returns false.
        /// </summary>
        public bool OnBackClickLock
        {
            get
            {
                bool val = false;
                TryCatchMethod.ActionTryCatch(() =>
                {
                    if (MessageBoxActivity.Instance.AttachState)
                    {
                        MessageBoxActivity.Instance.HideAttach();
                        val = true;
                    }
                });
                return val;
            }
        }


        //--------------------------------------------
        private void ShowInputBar()
        {
            // Chooses the edit box hint. Radio, dispatcher, not-appeared, server and self chats
            // always get the normal hint, a group gets it only while AppData.StateInfoByID reports
            // true for it, and every other type gets the unavailable hint.
            TryCatchMethod.ActionTryCatch(() =>
            {
                var info = AppData.GetChactMKT;
                if (info.TypeUser == TypeSwich.Radio ||
                    info.TypeUser == TypeSwich.Dispatcher ||
                    info.TypeUser == TypeSwich.NOT_APPEARED_USER ||
                    info.TypeUser == TypeSwich.SERVER ||
                    (info.TypeUser == TypeSwich.Group && AppData.StateInfoByID(info.TypeUser, info.UniqueKey)) ||
                    info.TypeUser == TypeSwich.SELF)
                {
                    MessageBoxActivity.Instance.EditTextElement.Hint = Localize.CurrentLanguage.Text_NewMessage;

                }
                else
                {
                    MessageBoxActivity.Instance.EditTextElement.Hint = Localize.CurrentLanguage.Text_NewMessageUnavailable;
                }
            });
        }
        //--------------------------------------


        public void SetInfo()
        {
            //-------
            TryCatchMethod.ActionTryCatch(() =>
            {
                // Builds the title from the chat name plus a suffix chosen by type. A radio chat
                // named Unit7 with key 15 takes the default branch and shows "Unit7 (#15)". A
                // group with server name S shows "Name (S)", and self and server chats show the
                // localized info title instead of a name.
                MesagesUserType chatInfo = AppData.GetChat(AppData.ChatControllerData.ChatId);
                string name = chatInfo.GetName;
                string iD = chatInfo.Mkt.UniqueKey;

                switch (chatInfo.Mkt.TypeUser)
                {
                    case TypeSwich.Group:
                        if (!string.IsNullOrEmpty(chatInfo.ServerName))
                            name += " (" + chatInfo.ServerName + ")";
                        break;
                    case TypeSwich.SELF:
                        name = Localize.CurrentLanguage.Text_InfoMessages;
                        break;
                    case TypeSwich.SERVER:
                        name = Localize.CurrentLanguage.Text_InfoMessages;
                        break;
                    case TypeSwich.NOT_APPEARED_USER:
                        name += " (" + Localize.CurrentLanguage.Server + ")";
                        break;
                    default:
                        name += " (#" + chatInfo.Mkt.UniqueKey + ")";
                        break;
                }
                NavigationUi.Instance.AppActivityMain.LabelNavigate.Text = name;

                // The state indicator's background takes one of two color strings, chosen by
                // StateInfoByID for this chat.
                DataImages.SetBg(AppData.StateInfoByID(chatInfo.Mkt.TypeUser, chatInfo.Mkt.UniqueKey)
                    ? "ff63dd13"
                    : "ff999999", NavigationUi.Instance.AppActivityMain.UserState.Background);
                SetNavButtons();
            });
        }

        private void CopyBar()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                // Copies the selected message's text. When that text is empty, the attachment file
                // name is used instead, inside its own try so that a missing attachment still lets
                // the clipboard step run.
                var chatInfo = AppData.GetChat(AppData.ChatControllerData.ChatId);
                var mes = chatInfo.GetMessage(TableChat.NewInstance.Adapter.SelectedItemUUID);
                string text = mes.MessageText;
                if (string.IsNullOrEmpty(text))
                {
                    TryCatchMethod.ActionTryCatch(() =>
                    {
                        text = mes.Attachment.FileName;
                    });
                }

                var clipboard = (Android.Content.ClipboardManager)NavigationUi.Instance.CurrentContext.GetSystemService(Android.Content.Context.ClipboardService);
                var clip = Android.Content.ClipData.NewPlainText("", text);
                clipboard.PrimaryClip = clip;

                // Clearing the selection after copying ends selection mode.
                TableChat.NewInstance.Adapter.Unselected();
            });
        }

        // Кнопка поиска
        private void SearchBar()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {

                // Puts the screen into search mode and resets the index and query. SetResultsText
                // with an empty list then shows the no-results text.
                ShowSearchBar = true;
                MessageBoxActivity.Instance.ShowSearch();
                IndexSearch = 0;
                SearchText = "";
                SetResultsText();
                NavigationUi.Instance.AppActivityMain.ShowSearchComponent();

            });
        }
        //----------------------------------------------------------
        // Обработчик кнопки закрытия в fragmentToolBar
        private void SearchClose()
        {
            // Leaves search mode and shows the user-state indicator again, which SetNavButtons
            // hides while the search component is visible.
            TryCatchMethod.ActionTryCatch(() =>
            {
                ShowSearchBar = false;
                MessageBoxActivity.Instance.HideSearch();
                SearchText = string.Empty;
                NavigationUi.Instance.AppActivityMain.UserState.Visibility = ViewStates.Visible;
            });
        }

        //----------------------------------------------------------
        // Поиск по сообщениям (Вызывается при изменении текста в поиске)
        #region
        private void QueryTextChange(string text)
        {
            // Debounces typing. Each change stops and drops the pending timer and starts a new
            // one-shot 500 ms timer, so only the text present after a 500 ms pause is searched;
            // typing "ab" within half a second triggers one search, for "ab".
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (_timerQuery != null)
                {
                    _timerQuery.Stop();
                    _timerQuery = null;
                }
                _timerQuery = new System.Timers.Timer(500) { AutoReset = false };
                // Elapsed runs on a timer thread, so the search is posted to the main thread.
                _timerQuery.Elapsed += (s, e) => MainThread.Work(() =>{ GetMessages(text);});
                _timerQuery.Stop();
                _timerQuery.Start();
            });

        }
        // Функция поиска
        private void GetMessages(string text)
        {
            // Recomputes the matches from scratch. Queries shorter than 2 characters give an empty
            // list. Otherwise every message whose text contains the query, ignoring case under the
            // invariant culture, is collected by key in index order.
            TryCatchMethod.ActionTryCatch(() =>
            {
                ListSearchUUIDs.Clear();
                IndexSearch = 0;
                SearchText = string.Empty;

                var chat = AppData.GetChat(AppData.ChatControllerData.ChatId);
                if (!string.IsNullOrEmpty(text) && text.Length >= 2)
                {
                    SearchText = text;
                    for (int i = 0; i < chat.GetCount; i++)
                    {
                        var key = chat.GetKeyByIndex(i);
                        var itm = chat.GetMessage(key);
                        var msg = itm.MessageText;

                        if (msg.Contains(text, StringComparison.InvariantCultureIgnoreCase))
                        {
                            ListSearchUUIDs.Add(key);
                        }
                    }
                }

                // Starts at the last match: 5 matches give IndexSearch 4 and a label showing 5 of
                // 5. No matches give -1, which SetResultsText never uses as an index because it
                // checks Count first.
                IndexSearch = ListSearchUUIDs.Count - 1;
                SetResultsText();
            });

        }
        // Задаем текст и соостветствующие кнопки
        private void SetResultsText()
        {
            // Shows the counter and highlights the current match. With IndexSearch 1 and 3 matches
            // the label is "2 <ResultsOf> 3" and the second key goes to Adapter.ReplyClick; the
            // table is refreshed in both branches.
            TryCatchMethod.ActionTryCatch(() =>
            {
                string result = string.Empty;
                if (ListSearchUUIDs.Count == 0)
                {
                    result = Localize.CurrentLanguage.NoResults;
                    TableChat.NewInstance.UpdateData();
                    MessageBoxActivity.Instance.SetSearchText(result, false);
                }
                else
                {

                    result = (IndexSearch + 1).ToString() + " " + Localize.CurrentLanguage.ResultsOf + " " + ListSearchUUIDs.Count.ToString();
                    TableChat.NewInstance.Adapter.ReplyClick(ListSearchUUIDs[IndexSearch]);
                    TableChat.NewInstance.UpdateData();
                    MessageBoxActivity.Instance.SetSearchText(result, true);
                }
            });

        }

        // Кнопка вниз
        public void ButtonDownClick()
        {
            // Steps forward through the matches and wraps past the end to 0, so with 3 matches
            // index 2 goes to 0.
            TryCatchMethod.ActionTryCatch(() =>
            {
                IndexSearch++;
                if (IndexSearch >= ListSearchUUIDs.Count)
                {
                    IndexSearch = 0;
                }
                SetResultsText();
            });

        }
        // Кнопка вверх
        public void ButtonUpClick()
        {
            // Steps back and wraps below 0 to the last match, so with 3 matches index 0 goes to 2.
            // With no matches it stays at -1, which SetResultsText treats as no results.
            TryCatchMethod.ActionTryCatch(() =>
            {
                IndexSearch--;
                if (IndexSearch < 0)
                {
                    IndexSearch = ListSearchUUIDs.Count - 1;
                }
                SetResultsText();
            });
        }
        #endregion
        //----------------------------------------------------------
        //----------------------------------------------------------------------
        private void ReplyBar()
        {
            // Makes the selected message the composer's reply target, then leaves selection mode.
            TryCatchMethod.ActionTryCatch(() =>
            {
                MessageBoxActivity.Instance.ShowReply(TableChat.NewInstance.Adapter.SelectedItemUUID);
                TableChat.NewInstance.Adapter.Unselected();
            });
        }
        private void SaveBar()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                // The selection is read before Unselected clears it.
                string uuid = TableChat.NewInstance.Adapter.SelectedItemUUID;
                TableChat.NewInstance.Adapter.Unselected();

                string path = string.Empty, outFile = string.Empty, name = string.Empty;
                OpenFileType opFile = OpenFileType.File;
                var CurrentChat = AppData.GetChat(AppData.ChatControllerData.ChatId);
                // Without a chat or a selection the paths stay empty, the copy in SaveAttach
                // fails, and the failure toast is shown.
                if (CurrentChat != null && !string.IsNullOrEmpty(uuid))
                {
                    var messageInfo = CurrentChat.GetMessage(uuid);
                    // The destination is built in the public download folder from the attachment's
                    // name and extension.
                    outFile = AndroidFileManager.GetFilePath(messageInfo.Attachment.FileNameWithoutExt, messageInfo.Attachment.Ext, OpenFileType.PUBLIC_DOWNLOAD, false, true);
                    path = messageInfo.Attachment.PathFile;
                    name = System.IO.Path.GetFileName(outFile);
                    opFile = messageInfo.Attachment.CurrentFileType;
                }
                SaveAttach(path, outFile, name, opFile);
            });
        }

        /// <summary>
        /// Copies the attachment to outPath, overwriting any existing file; a copy exception only
        /// sets completed to false. The media scanner runs for images and videos only after a
        /// successful copy, and a toast with the file name reports the result.
        /// </summary>
        private async void SaveAttach(string inputPath, string outPath, string name, OpenFileType fileType)
        {
            try
            {
                bool completed = true;
                try
                {
                    File.Copy(inputPath, outPath, true);
                }
                catch
                {
                    completed = false;
                }


                MainThread.Work(() =>
                {
                    if (completed && (fileType == OpenFileType.Image || fileType == OpenFileType.Video))
                    {
                        MediaScannerConnection.ScanFile(Android.App.Application.Context,
                                new string[] { outPath }
                                , null, null);
                    }

                    string text = completed
                    ? Localize.CurrentLanguage.FileToDownloadCompleted
                    : Localize.CurrentLanguage.Text_MessageFailureCreateFile;

                    NotificationController.Instance.ShowToast(
                               text, name, TypeNotify.ALERT, "");

                });

            }
            catch
            {
            }
        }
        //-----------------------------------------------------------------
        private void ForwardBar()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {

                TableChat.NewInstance.Adapter.Unselected();
            });
        }
        //---------------------------------------------
        public void SetNavButtons()
        {
            // Rebuilds the toolbar for one of three modes. In search mode SearchBar runs again.
            // Otherwise the five icon handlers are reset, and slots 1 to 4 become reply, copy,
            // save and forward when a message is selected, or PTT, voice call, video call and
            // search when none is. A slot whose action is unavailable gets allUsers in the state
            // array.
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (ShowSearchBar)
                {
                    SearchBar();
                    return;
                }
                else
                {
                    SearchClose();
                    NavigationUi.Instance.AppActivityMain.BarIco1Click = null;
                    NavigationUi.Instance.AppActivityMain.BarIco2Click = null;
                    NavigationUi.Instance.AppActivityMain.BarIco3Click = null;
                    NavigationUi.Instance.AppActivityMain.BarIco4Click = null;
                    NavigationUi.Instance.AppActivityMain.BarIco5Click = null;

                    // In selection mode, reply needs a positive IntUUID, copy needs text, and save
                    // needs a non-preview attachment whose file exists on disk.
                    if (!string.IsNullOrEmpty(TableChat.NewInstance.Adapter.SelectedItemUUID))
                    {
                        var CurrentChat = AppData.GetChat(AppData.ChatControllerData.ChatId);
                        if (CurrentChat == null)
                            return;
                        var mes = CurrentChat.GetMessage(TableChat.NewInstance.Adapter.SelectedItemUUID);
                        //-------------------------------
                        var existAttach = mes.Attachment != null &&
                                          !mes.Attachment.Preview &&
                                          !string.IsNullOrEmpty(mes.Attachment.PathFile) &&
                                          File.Exists(mes.Attachment.PathFile);
                        var existText = !string.IsNullOrEmpty(mes.MessageText);
                        var existReply = mes.IntUUID > 0;
                        //----------------------
                        var existForward = existReply;
                        existForward = false;
                        //-------------------------------
                        MessageBoxActivity.Instance.SetStateButtons(new BaseFragment.addAndFilterType[]
                    {
                        existReply?BaseFragment.addAndFilterType.reply:BaseFragment.addAndFilterType.allUsers,
                        existText?BaseFragment.addAndFilterType.copy:BaseFragment.addAndFilterType.allUsers,
                        existAttach?BaseFragment.addAndFilterType.save:BaseFragment.addAndFilterType.allUsers,
                        existForward?BaseFragment.addAndFilterType.forward:BaseFragment.addAndFilterType.allUsers

                    });

                        NavigationUi.Instance.AppActivityMain.BarIco1Click += ReplyBar;
                        NavigationUi.Instance.AppActivityMain.BarIco2Click += CopyBar;
                        NavigationUi.Instance.AppActivityMain.BarIco3Click += SaveBar;
                        NavigationUi.Instance.AppActivityMain.BarIco4Click += ForwardBar;
                    }
                    else
                    {
                        // Each call option needs both the service flag from registration and the
                        // contact's own capability.
                        var existSessionPTT = AppData.CurrentRegisterService.PrivateHalfDuplexCalls && AppData.HasPtt(AppData.GetChactMKT);
                        var existCall = AppData.CurrentRegisterService.PrivateFullDuplexCalls && AppData.HasCall(AppData.GetChactMKT);
                        var existVideoCall = AppData.CurrentRegisterService.PrivateVideoCall &&
                                             AppData.HasVideoCall(AppData.GetChactMKT);
                        NavigationUi.Instance.AppActivityMain.BarIco3Click += () => MainController.Instance.OpenCall(AppData.GetChactMKT, true);
                        NavigationUi.Instance.AppActivityMain.BarIco4Click += SearchBar;

                        NavigationUi.Instance.AppActivityMain.BarIco1Click += () => MainController.Instance.OpenPTT(AppData.GetChactMKT);
                        NavigationUi.Instance.AppActivityMain.BarIco2Click += () => MainController.Instance.OpenCall(AppData.GetChactMKT);

                        // The user-state indicator is hidden while the search component is shown.
                        NavigationUi.Instance.AppActivityMain.UserState.Visibility = NavigationUi.Instance.AppActivityMain.SearchShow
                            ? ViewStates.Gone
                            : ViewStates.Visible;

                        MessageBoxActivity.Instance.SetStateButtons(new BaseFragment.addAndFilterType[]
                    {
                        existSessionPTT?BaseFragment.addAndFilterType.ptt:BaseFragment.addAndFilterType.allUsers,
                       existCall?BaseFragment.addAndFilterType.duplex:BaseFragment.addAndFilterType.allUsers,
                        existVideoCall?BaseFragment.addAndFilterType.videoCall:BaseFragment.addAndFilterType.allUsers,

                        BaseFragment.addAndFilterType.searchButton,
                    });
                    }
                }
                //---------------------------
            });

        }

        //--------------------
        protected List<string> AddToSorted(List<string> list)
        {
            // Returns chat ids newest first, using a key from CustomizeData.GetKeySortedItem.
            // Chats with messages use their last message date; empty chats use their own date only
            // when ExistInServer is set; unknown chats and other empty ones are dropped. The list
            // is sorted ascending and read backwards, so the largest key comes first.
            List<string> retList = new List<string>();
            TupleList<long, string> listResult = new TupleList<long, string>();
            foreach (string key in list)
            {
                var chat = AppData.GetChat(key);
                if (chat == null)
                    continue;
                if (chat.GetCount > 0)
                {
                    var time = CustomizeData.GetKeySortedItem(chat.GetLastMessage.Date);
                    listResult.Add(time, key);
                }
                else if (chat.ExistInServer)
                {
                    var date = chat.Date;
                    var tiime = CustomizeData.GetKeySortedItem(date);
                    listResult.Add(tiime, key);
                }
            }
            listResult.Sort();
            for (int i = listResult.Count - 1; i >= 0; i--)
            {
                retList.Add(listResult[i].Item2);
            }

            return retList;
        }
        private void InitMessages()
        {
            //-------------------------------------NEW
            TryCatchMethod.ActionTryCatch(() =>
            {
                // Order matters here: the table is prepared before SetInfo and before messages are
                // added, and UpdateData and the hint run last, once the data is in place.
                TableChat.NewInstance.ViewWillAppear();
                string CurrentChatId = AppData.ChatControllerData.ChatId;
                MessageParser.Instance.AddChat(CurrentChatId);
                SetInfo();
                // Истории не оставляем
                if (AppData.MessageLeaveHistory > 0)
                    MainController.Instance.RemoveChatHistory(true, CurrentChatId);
                // Any history removal triggered by a positive MessageLeaveHistory happens before
                // messages are loaded, so the table shows only what remains.
                AddAllMessage();
                TableChat.NewInstance.UpdateData();
                ShowInputBar();
            });
        }

        private void AddAllMessage()
        {
            // Collects the chat's messages for the table. When the chat is empty, the adapter is
            // asked for the latest messages with -1, -1, false. From protocol version 28, messages
            // flagged OldMessage are skipped.
            List<MessageType> WaiteReceived = new List<MessageType>();
            var chat = AppData.GetChat(AppData.ChatControllerData.ChatId);
            if (chat != null)
            {
                if (chat.GetCount == 0)
                    TableChat.NewInstance.Adapter.GetLastMessages(-1, -1, false);
                for (int i = 0; i < chat.GetCount; i++)
                {
                    var mes = chat.GetMessageByIndex(i);
                    if (mes.OldMessage && AppData.CurrentProtocolVersion >= 28)
                        continue;
                    WaiteReceived.Add(mes);
                }
            }
            Console.WriteLine("AddRange 4");
            TableChat.NewInstance.AddRange(WaiteReceived, true);
        }
        //----------------------------Query-----------------------
        private void SendQuery(string chatId, string messageId)
        {
            var chat = AppData.GetChat(chatId);
            if (chat == null)
                return;
            string message = string.Empty;
            message += "extention=dataSession\r\n";
            message += "fileType=query\r\n";
            message += "mode=download\r\n";
            message += "query=textMessages?chatId=" + chatId;
            message += "&lastMessageId=" + chat.LastMessageId.ToString();

            string extension = string.Empty;
            long id = MainController.Instance.SendMessageOutDialog(message, ref extension, false);
            if (!AppData.MessageSendingState.ContainsKey(id))
            {
                AppData.MessageSendingState.Add(id, new MessageSendingStateType()
                {
                    ExtensionValue = extension,
                    RequestId = 0,
                    CurrentTypeMessage = SendingType.Message,
                    MessageKeyId = chat.Mkt,
                    ChatId = chatId
                });
            }
        }
        //--------------------------------------------------------
        private long SendMessage(string text, string chatId, string subject = "", long requestId = -1,
                                                string attach = "", string uuid = "", string replyUUID = "",
                                                string attatchDp = "")
        {
            // Builds and sends one text packet and returns its packet id. It returns -1 when
            // sending failed or an exception was caught inside.
            long retVal = -1;
            TryCatchMethod.ActionTryCatch(() =>
            {
                // The numeric chat id is parsed only from protocol 28; a parse failure leaves 0,
                // and then no chatId line is written.
                int chatNumId = 0;

                try
                {
                    if (AppData.CurrentProtocolVersion >= 28)
                        chatNumId = Convert.ToInt32(chatId);
                }
                catch { }
                var chatInfo = AppData.GetChat(chatId);
                //-----
                int size = 0;

                // size is the UTF-8 byte length of the customized text and sets the preview budget
                // below. For example, 300 bytes of text leave 1024 - 300 = 724 bytes for the
                // preview.
                if (!string.IsNullOrEmpty(text))
                {
                    text = CustomizeData.CustomizeMessage(text);
                    byte[] bytes = System.Text.Encoding.UTF8.GetBytes(text);
                    size = bytes.Length;
                }


                // The packet is a series of CRLF-terminated key=value lines: address lines from
                // GetAddressMessage, then requestId, subject, an optional chatId, an optional
                // attach, text, battery info and an optional replyMessageId.
                string message = AppData.GetAddressMessage(chatInfo.Mkt);
                //-----------------
                message += "requestId=" + requestId.ToString() + "\r\n";
                message += "subject=" + subject + "\r\n";
                if (chatNumId > 0)
                {

                        message += "chatId=" + chatId + "\r\n";
                }
                if (!string.IsNullOrEmpty(attach))
                {
                    message += attach;
                    // A preview is appended as ";dp:" only when at least 512 of the 1024 bytes
                    // remain. When the message has text, the image is decoded from Base64 and
                    // recompressed to PNG within that budget; if this fails after the Base64
                    // decode, attatchDp stays empty and no preview is sent. With no text, the
                    // preview is appended as given.
                    int sizeThumbnail = 1024 - size;
                    if (sizeThumbnail >= 512 && !string.IsNullOrEmpty(attatchDp))
                    {
                        if (size > 0)
                        {
                            TryCatchMethod.ActionTryCatch(() =>
                            {
                                byte[] fileBytes = Convert.FromBase64String(attatchDp);
                                attatchDp = string.Empty;
                                Bitmap bitmap = BitmapFactory.DecodeByteArray(fileBytes, 0, fileBytes.Length);
                                Task<byte[]> task = DataImages.ImageCompressor(string.Empty, 7, 0, Bitmap.CompressFormat.Png, bitmap, sizeThumbnail);
                                attatchDp =
Convert.ToBase64String(task.Result);
                            });
                        }

                        if (!string.IsNullOrEmpty(attatchDp))
                            message += ";dp:" + attatchDp;

                    }

                    message += "\r\n";
                }
                message += "text=" + text + "\r\n";
                // When the service reports low battery, the battery info text is added to the
                // packet.
                if (AppData.CurrentRegisterService.LowBattery)
                    message += BatteryStateInfo.MessageBattery;

                if(AppData.CurrentProtocolVersion >= 28 && !string.IsNullOrEmpty(replyUUID))
                    message += "replyMessageId=" + replyUUID + "\r\n";

                string extension = string.Empty;
                retVal = MainController.Instance.SendMessageOutDialog(message, ref extension, false);
                Console.WriteLine("Added messsaaa=" + retVal.ToString());
                
                // A negative id means nothing was sent, so no sending state is recorded.
                if (retVal < 0)
                    return;
                // Sending state is keyed by packet id and added once per id. It links the packet
                // to the message UUID, request id and chat for later status updates.
                if (!AppData.MessageSendingState.ContainsKey(retVal))
                {
                    AppData.MessageSendingState.Add(retVal, new MessageSendingStateType()
                    {
                        ExtensionValue = extension,
                        UUID = uuid,
                        RequestId = requestId,
                        CurrentTypeMessage = SendingType.Message,
                        MessageKeyId = chatInfo.Mkt,
                        ChatId = chatId
                    });
                }
            });

            return retVal;
        }
        /// <summary>
        /// Maps a batch of message ids from EventManager.NewMessageRange to the open chat's
        /// messages and passes them, with the query string, to the table on the main thread.
        /// Batches for other chats are ignored.
        /// </summary>
        private void AddedUserMessageRange(string chatId, List<int> messages, string query)
        {
            TryCatchMethod.ActionTryCatch(() =>
           {

               // сообщения к этому чату не относятся.
               if (!AppData.ChatControllerData.ChatId.Equals(chatId))
                   return;
               // Добавляем собщения
               MesagesUserType chat = AppData.GetChat(chatId);
               if (chat == null)
                   return;
               List<MessageType> list = new List<MessageType>();
               if (messages.Count > 0)
               {
                   foreach (var messageId in messages)
                   {
                       list.Add(chat.GetMessage(messageId.ToString()));
                   }
               }
               MainController.Instance.OnMainThread(() =>
               {
                   TableChat.NewInstance.AddRange(chatId, list, query);
               });
           });
        }
        /// <summary>
        /// Adds one incoming message to the open chat's table. LastVisibleShow is read before the
        /// add, and when it was false the table's new-message counter is set from
        /// chat.CountNewMessage.
        /// </summary>
        private void AddedUserMessage(string chatId, string messageId)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {


                // сообщения к этому чату не относятся.
                if (!AppData.ChatControllerData.ChatId.Equals(chatId))
                    return;
                MesagesUserType chat = AppData.GetChat(chatId);
                if (chat == null)
                    return;
                var lastShow = TableChat.NewInstance.LastVisibleShow;
                // Добавляем собщения
                List<MessageType> list = new List<MessageType>();
                var mes = chat.GetMessage(messageId);
                if (mes != null)
                    list.Add(mes);
                MainController.Instance.OnMainThread(() =>
                {
                    TableChat.NewInstance.AddRange(list, false);
                    if (!lastShow)
                        TableChat.NewInstance.UpdateCounter(chat.CountNewMessage);
                }); //----------------------------
            });
        }
        //--------------------------------------
        private void SaveMessage(string text)
        {
            // Stores the draft in the chat. A new dictionary is filled from AttachList so the chat
            // keeps its own collection. Text and attachments are stored only when the chat exists,
            // but the composer's attachments are removed either way.
            TryCatchMethod.ActionTryCatch(() =>
            {
                Dictionary<string, OpenFileResultType> temp = new Dictionary<string, OpenFileResultType>();
                foreach (var att in MessageBoxActivity.Instance.AttachList)
                {
                    temp.Add(att.Key, att.Value);
                }
                var chat = AppData.GetChat(AppData.ChatControllerData.ChatId);
                if(chat != null)
                {
                    chat.EditTextMessage = text;
                    chat.AttachesChatBoxHistory.Clear();
                    chat.AttachesChatBoxHistory = temp;
                }


                MessageBoxActivity.Instance.RemoveAttaches();
            });
        }
        //---------------------
        public void ResendOldAttach(OpenFileResultType file, string replyUUID)
        {
            // Sends a stored attachment again as a reply to replyUUID. Marking it Fast makes
            // CreateMessage pick it out among any other composer attachments.
            TryCatchMethod.ActionTryCatch(() =>
            {
                MessageBoxActivity.Instance.ReplyUUID = replyUUID;

                file.Fast = true;
                MessageBoxActivity.Instance.AttachList.Add(file.PathFile, file);
                CreateMessage(string.Empty, false, true, true);
            });
        }
        //---------------------------------
        // Для теста быстрой отправки
        public async Task SendFastMessage()
        {


            // Test run: sends 50 numbered messages, 50 ms apart, through the fast path.
            for (int i = 0; i < 50; i++)
            {
                await Task.Delay(50);
                string text = i.ToString() + " message";
                CreateMessage(text, false, true);
            }
        }
        /// <summary>
        /// In debug mode the given text is ignored and the 50-message test run starts instead.
        /// </summary>
        public void SendFastMessage(string text)
        {
            if (AppData.DebugMode)
            {
                SendFastMessage();
            }
            else
                CreateMessage(text, false, true, true);
        }
        //---------------------------------
        private void CreateMessage(string text, bool sended = false, bool fast = false, bool readAll = false)
        {
            // Nothing is sent when there is neither text nor an attachment; the text is trimmed
            // only after this check.
            if (string.IsNullOrEmpty(text) && MessageBoxActivity.Instance.AttachList.Count == 0)
                return;
            if (readAll)
                TableChat.NewInstance.Adapter.ReadAll();
            text = text.Trim();
            string chatId = AppData.ChatControllerData.ChatId;

            string replyID = MessageBoxActivity.Instance.ReplyUUID;
            OpenFileResultType attach = null;

            // Each attachment becomes its own message, and the text goes only with the first: text
            // T with three attachments queues three messages, T with the first and empty text with
            // the other two. In fast mode only the first attachment flagged Fast is taken and the
            // loop stops after one message. If none is flagged, one message with the text and no
            // attachment is queued and the rest stay in the composer.
            if (MessageBoxActivity.Instance.AttachList.Count > 0)
            {
                while (MessageBoxActivity.Instance.AttachList.Count > 0)
                {
                    var val = MessageBoxActivity.Instance.AttachList.First();
                    bool exist = true;
                    if (fast)
                    {
                        exist = false;
                        foreach (var itm in MessageBoxActivity.Instance.AttachList)
                        {
                            if (itm.Value.Fast)
                            {
                                val = itm;
                                exist = true;
                                break;
                            }
                        }
                    }
                    if (exist)
                    {
                        attach = val.Value;
                        MessageBoxActivity.Instance.AttachList.Remove(val.Key);
                    }
                    var messageInfo = new WaiteMessageType()
                    {
                        Attach = attach,
                        Text = text,
                        ChatId = chatId,
                        Sended = sended,
                        ReplyId = replyID
                    };
                    // Queued rather than sent directly; see CreateMessageAsync.
                    CreateMessageAsync(messageInfo);
                    text = string.Empty;

                    if (fast)
                        break;
                }
            }
            else
            {
                var messageInfo = new WaiteMessageType()
                {
                    Attach = attach,
                    Text = text,
                    ChatId = chatId,
                    Sended = sended,
                    ReplyId = replyID
                };
                CreateMessageAsync(messageInfo);
            }

            //---------------------
            MainController.Instance.SoundControl.PlayOutMessage();
            // The composer is collapsed only when every attachment was used; in fast mode others
            // may remain.
            if (MessageBoxActivity.Instance.AttachList.Count == 0)
            {
                MessageBoxActivity.Instance.RemoveAttaches();
                MessageBoxActivity.Instance.ChooseFilesState(false, false);
                MessageBoxActivity.Instance.HideAttach();
            }
            MessageBoxActivity.Instance.UpdateAttach();
        }

        //------------------
        private List<WaiteMessageType> WaiteMessage = new List<WaiteMessageType>();
        /// <summary>
        /// Sends messages one at a time. A new item is appended, and the call returns at once if an
        /// earlier item is still being handled. The head item is processed, then removed after a 1
        /// second delay, and the next one is handled by a recursive call with null. Three messages
        /// queued together go out at about 0 s, 1 s and 2 s.
        /// </summary>
        private async void CreateMessageAsync(WaiteMessageType messageInfo)
        {
            if (messageInfo != null)
            {
                WaiteMessage.Add(messageInfo);
                if (WaiteMessage.Count > 1)
                    return;
            }
            else
            {
                if (WaiteMessage.Count == 0)
                    return;
                messageInfo = WaiteMessage[0];
            }
            TryCatchMethod.ActionTryCatch(() =>
            {
                Console.WriteLine("CreateMessage");
                // Each outgoing message gets a fresh request id, shared by the local MessageType
                // and the packet so the sending state can be matched back to it.
                long requestId = DataValues.Instance.GetRequestID;
                // The local copy starts in WAIT_AQUEUED and is marked as from self. It is added to
                // the chat and the table below before any server reply arrives.
                MessageType newMessage = new MessageType()
                {
                    MessageText = messageInfo.Text,
                    Date = AppData.DataTimeNowUTCStr,
                    ISender = true,
                    Sended = messageInfo.Sended,
                    MessageState = MessageState.WAIT_AQUEUED,
                    // Пока заглушки
                    UserRadioID = "",
                    UserRadioName = Localize.CurrentLanguage.Text_Me,
                    UserRadioType = TypeSwich.Radio,
                    RequestId = requestId,
                    ReplyUUID = messageInfo.ReplyId
                };
                //-------------------
                string attach = "";
                string attachDP = "";
                // Attachment header. From protocol 28 it is attach=n:"name";s:size, with the
                // attachment's SendValue passed on as the preview and its UUID cleared; before 28
                // it is attach=uuid:name. In both cases the attachment is marked as waiting for
                // transfer.
                if (messageInfo.Attach != null)
                {
                    var fileName = messageInfo.Attach.FileName;
                    attach += "attach=";
                    if (AppData.CurrentProtocolVersion >= 28)
                    {

                        long fileSize = messageInfo.Attach.Size;
                        messageInfo.Attach.AttachUUID = string.Empty;
                        attach += "n:\"" + fileName + "\";"
                            +
                            "s:" + fileSize.ToString();
                        attachDP = messageInfo.Attach.SendValue;
                    }
                    else
                        attach += messageInfo.Attach.AttachUUID + ":" + fileName + "\r\n";

                    messageInfo.Attach.State = FileStateType.FILE_WAIT_TRANSFER;
                    messageInfo.Attach.ExistBigFile = true;
                    newMessage.Attachment = messageInfo.Attach;
                    //----------
                    newMessage.ActualInfo = true;
                }
                //------------------
                string chatId = AppData.FindOldNewChatId(messageInfo.ChatId);
                // The chat id is resolved through FindOldNewChatId first. A negative packet id
                // marks the message NotSent and its attachment FILE_ERROR_SEND_REQUEST. A
                // successful send with an attachment below protocol 28 registers it for
                // attachment-state tracking.
                long packetId = SendMessage(messageInfo.Text, chatId, "", requestId, attach, newMessage.UUID, messageInfo.ReplyId, attachDP);
                if (packetId < 0)
                {
                    // Устанавливаем состояние сообщению - не отравлено
                    newMessage.MessageState = MessageState.NotSent;
                    if (newMessage.Attachment != null)
                        newMessage.Attachment.State = FileStateType.FILE_ERROR_SEND_REQUEST;
                }
                else if (AppData.CurrentProtocolVersion < 28 && newMessage.Attachment != null)
                    AppData.AddMessageAttachState(newMessage.Attachment.AttachUUID, chatId, newMessage.UUID, newMessage.ISender);

                // Chat and UI updates are posted to the main thread: the message is stored, the
                // chat date moves to it, the reply bar is cleared, SaveMessage is raised and the
                // list scrolls to the start.
                MainController.Instance.OnMainThread(() =>
                {
                    var chat = AppData.GetChat(chatId);

                    chat.AddMessage(newMessage.UUID, newMessage);

                    chat.Date = newMessage.Date;
                    List<MessageType> WaiteAddition = new List<MessageType>() { newMessage };
                    TableChat.NewInstance.AddRange(WaiteAddition);
                    MessageBoxActivity.Instance.ShowReply(string.Empty);
                    // Сообщение отображается в истории с состоянием WAIT_AQUEUED
                    EventManager.SaveMessage?.Invoke(chatId, newMessage.UUID);
                    TableChat.NewInstance.PositionToStart();

                });
            });

            // The 1 second delay spaces out queued sends. The head is removed only after it, so
            // calls made in the meantime stay queued.
            await Task.Delay(1000);
            TryCatchMethod.ActionTryCatch(() =>
            {
                WaiteMessage.RemoveAt(0);
                if (WaiteMessage.Count > 0)
                    CreateMessageAsync(null);
            });

        }
        //--------------------
        private void UpdateUserInfo(MessageKeyType info)
        {
            // Reacts to radio, dispatcher or group changes only when they resolve to the open
            // chat, then refreshes the send button, input hint and title on the main thread.
            TryCatchMethod.ActionTryCatch(() =>
            {
                var Id = AppData.FindChatId(info, false);
                var CurrentChatId = AppData.ChatControllerData.ChatId;

                if (!Id.Equals(CurrentChatId))
                    return;
                MainThread.Work(() =>
               {
                   MessageBoxActivity.Instance.SetStateSendButton();
                   string type = string.Empty;

                   var iconKey = AndroidBase.DataImages.GetIcoVerify(info.UniqueKey, info.TypeUser, ref type);
                   var iconKeyState = DataImageBase.GetIcoState(info.UniqueKey, info.TypeUser);
                   //-----------------------------
                   ShowInputBar();
                   string name = "";
                   TryCatchMethod.ActionTryCatch(() =>
                    {
                        switch (info.TypeUser)
                        {
                            case TypeSwich.Radio:
                                name = AppData.RadioList[info.UniqueKey].UserName;
                                break;
                            case TypeSwich.Group:
                                name = AppData.GroupList[info.UniqueKey].UserName;
                                break;
                            case TypeSwich.Dispatcher:
                                name = AppData.DispatcherList[info.UniqueKey].UserName;
                                break;
                        }

                    });
                   SetInfo();
               });
            });

        }
        //---------------------------------
        private void UpdateMessageIdAcion(string chatId, string oldUUID, string newUUID)
        {
            // Replaces a message's temporary UUID with the one assigned later, for the open chat
            // only.
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (AppData.ChatControllerData.ChatId != chatId)
                    return;
                TableChat.NewInstance.UpdateMessageId(oldUUID, newUUID);
            });
        }
        //---------------------------------
        private void RemoveChat(string chatId)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                // Проверяем, был ли удален наш чат (Удалили сами или все)
                if (AppData.ChatControllerData.ChatId != chatId)
                    // Нет, не наш
                    return;
                // Наш, закрываемся
                MainController.Instance.OpenMessageListWindow();
            });
        }
        //------
        private void UpdateData(MessageKeyType info)
        {
            // Refreshes the table when both the type and the key of the changed contact match the
            // open chat.
            TryCatchMethod.ActionTryCatch(() =>
           {
               if (info.TypeUser != AppData.GetChactMKT.TypeUser || info.UniqueKey != AppData.GetChactMKT.UniqueKey)
                   return;
               TableChat.NewInstance.UpdateData();
           });
        }
        //*****************************
        protected static Action<OpenFileResultType> RecorderEvent
        {
            // Same swap pattern as RemoveMessageAction; this is the one handler assigned in the
            // constructor.
            set
            {
                if (_recorderEvent != null)
                    EventManager.RecorderEvent -= _recorderEvent;
                if (value != null)
                    EventManager.RecorderEvent += value;
                _recorderEvent = value;
            }
        }
        //-----------------------------
        protected static Action<string, string, string> UpdateMessageID
        {
            // This setter and those that follow it detach the stored handler before attaching the
            // new value, so assigning null in ViewDidDisappear removes the screen from that event.
            set
            {
                if (_updateMessageID != null)
                    EventManager.UpdateMessageID -= _updateMessageID;
                if (value != null)
                    EventManager.UpdateMessageID += value;
                _updateMessageID = value;
            }
        }
        //---------------------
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
        //---
        protected static Action<string, List<int>, string> NewMessageRangeAction
        {
            set
            {
                if (_newMessageAction != null)
                    EventManager.NewMessageRange -= _newMessageRangeAction;
                if (value != null)
                    EventManager.NewMessageRange += value;
                _newMessageRangeAction = value;
            }
        }

        protected static Action<string, string> NewMessageAction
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
        /// <summary>
        /// Bound in ViewWillAppear to the activity's own ActivityResultOk, so chosen files go
        /// straight to MessageBoxActivity.
        /// </summary>
        protected static Action<List<OpenFileResultType> > ActivityResultOk
        {
            set
            {
                if (_activityResultOk != null)
                    EventManager.ActivityResultOk -= _activityResultOk;
                if (value != null)
                    EventManager.ActivityResultOk += value;
                _activityResultOk = value;
            }
        }
        protected static Action ActivityResultCancelAction
        {
            set
            {
                if (_activityResultCancel != null)
                    EventManager.ActivityResultCancel -= _activityResultCancel;
                if (value != null)
                    EventManager.ActivityResultCancel += value;
                _activityResultCancel = value;
            }
        }
        protected static Action<MessageKeyType> UpdateMessageInfo
        {
            set
            {
                if (_updateMessageInfo != null)
                    EventManager.UpdateMessageInfo -= _updateMessageInfo;
                if (value != null)
                    EventManager.UpdateMessageInfo += value;
                _updateMessageInfo = value;
            }
        }

        protected static Action<string> RemoveChatAction
        {
            set
            {
                if (_removeChatAction != null)
                    EventManager.RemoveChat -= _removeChatAction;
                if (value != null)
                    EventManager.RemoveChat += value;
                _removeChatAction = value;
            }
        }

        //------------------------
        private void VideoClick()
        {

            TryCatchMethod.ActionTryCatch(() =>
            {
                MessageBoxActivity.Instance.HideAttach();
                NavigationUi.Instance.AppActivityMain.OpenVideo();
            });
        }
        //----------------------------
        private void PhotoClick()
        {
            // Hides the attachment panel, then opens the records screen for the current contact.
            TryCatchMethod.ActionTryCatch(() =>
            {

                MessageBoxActivity.Instance.HideAttach();
                NavigationUi.Instance.AppActivityMain.OpenRecords(false, AppData.GetChactMKT);
            });
        }
        // Захватчик событий нажатия на галерею----------------
        private void GalleryClick()
        {
            // Without read permission the picker is not opened and the handler does nothing more.
            TryCatchMethod.ActionTryCatch(() =>
            {
                MessageBoxActivity.Instance.HideAttach();
                if (!NavigationUi.Instance.GetReadPermission())
                    return;
                bool view = true;
                NavigationUi.Instance.OpenFile(OpenFileType.GALLERY, view, NavigationUi.Instance.AppActivityMain);
            });
        }
        //---------------------------------
        public void FileClick()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                MessageBoxActivity.Instance.HideAttach();
                if (!NavigationUi.Instance.GetReadPermission())
                    return;
                bool view = true;
                NavigationUi.Instance.OpenFile(OpenFileType.File, view, NavigationUi.Instance.AppActivityMain);
            });

        }
        /// <summary>
        /// Read once, in ViewDidLoad; changing it later does not add or remove the touch listener
        /// of a screen that is already loaded.
        /// </summary>
        public static bool VoiceMessageInclude = true;

        //-------------------------------------------------------
        //--------------------------------------
        //---------------------------------
        //-----------------------------------
        #region Voice Recorder

        protected Android.Media.MediaRecorder _recorder;
        /// <summary>
        /// Path of the file being recorded. CancelRecord sets it to null, so AddAttachRecord then
        /// finds nothing to send.
        /// </summary>
        private string _filePath;
        public void RecordAudio()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {

                // Other audio playback is paused and a cue sound plays before recording starts.
                _filePath = AndroidFileManager.GetFilePath("VoiceMessage" ,".aac", OpenFileType.Audio, true, true);

                MainController.Instance.SoundControl.PauseStartPlayerAudio(true);


                TryCatchMethod.ActionTryCatch(() =>
                {
                    MainController.Instance.SoundControl.PlayVoiceMessage();
                    // Any leftover file at the same path is deleted first. The recorder is reused
                    // through Reset. MediaRecorder needs the source, output format, encoder,
                    // sampling rate and output file set before Prepare and Start, and the source,
                    // format and encoder in this order.
                    if (File.Exists(_filePath))
                    {
                        File.Delete(_filePath);
                    }
                    if (_recorder == null)
                    {
                        _recorder = new MediaRecorder();
                    }
                    _recorder.Reset();
                    _recorder.SetAudioSource(AudioSource.Mic);
                    _recorder.SetOutputFormat(OutputFormat.Mpeg4);
                    _recorder.SetAudioEncoder(AudioEncoder.Aac);
                    _recorder.SetAudioSamplingRate(16000);
                    _recorder.SetOutputFile(_filePath);

                   _recorder.Prepare();
                        _recorder.Start();
                    StartTimer();

                });

            });
        }

        /// <summary>
        /// Ends a recording. A recording shorter than one timer tick, with _counter still 0, is
        /// cancelled. With send, the file is added as a Fast attachment and sent, and the counter
        /// is reset. Without send, the file is kept and the elapsed time stays visible in the
        /// normal time color with a 16 dp left padding.
        /// </summary>
        public void StopRecord(bool send = true)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                StopTimer();
                if(_counter < 1)
                {
                    MessageBoxActivity.Instance.TextTime.Visibility = ViewStates.Gone;
                    CancelRecord();
                    return;
                }

                if (_recorder != null)
                {
                    try
                    {
                        // Exceptions from Stop or Release are swallowed.
                        _recorder.Stop();
                        _recorder.Release();
                        _recorder = null;
                    }
                    catch
                    {
                    }
                }
                
                if (send)
                {
                    MessageBoxActivity.Instance.TextTime.Visibility = ViewStates.Gone;
                    AddAttachRecord();
                    _counter = 0;
                }
                else
                {

                    MessageBoxActivity.Instance.TextTime.Visibility = ViewStates.Visible;
                    //-------
                    var color = MainController.Instance.NightMode
                                ? ColorInfo.ChatTimeNight
                                : ColorInfo.ChatTime;
                    MessageBoxActivity.Instance.TextTime.SetTextColor(color);
                        
                    MessageBoxActivity.Instance.TextTime.SetPadding((int)(16f * NavigationUi.Instance.DisplayDensity ), 0, 0, 0);
                }
            });
        }
        /// <summary>
        /// Stops the timer, hides the time, forgets the file path and releases the recorder. The
        /// recorder field is cleared even if Stop or Release throws.
        /// </summary>
        public void CancelRecord(bool remove = true)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                StopTimer();
                MessageBoxActivity.Instance.TextTime.Visibility = ViewStates.Gone;

            });

            TryCatchMethod.ActionTryCatch(() =>
            {
                _filePath = null;
                if (_recorder != null)
                {
                    try
                    {
                        _recorder.Stop();
                        _recorder.Release();
                    }
                    catch
                    {
                    }
                    _recorder = null;
                }
            });
        }

        // Добавляем сообщение с присоединением
        private void AddAttachRecord()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {

                // Sends the recording as a Fast attachment keyed by its path, with its size read
                // from the file on disk.
                if (File.Exists(_filePath))
                {
                    OpenFileResultType result = new OpenFileResultType();
                    result.PathFile = _filePath;
                    result.Size = AndroidFileManager.GetRealSizeFromPath(_filePath);
                    result.Fast = true;
                    MessageBoxActivity.Instance.AttachList.Add(_filePath, result);

                    CreateMessage(string.Empty, false, true, true);
                }
            });
        }
        //-------------------------------------------

        #region Timer

        private System.Timers.Timer _timer = new System.Timers.Timer();
        /// <summary>
        /// Seconds elapsed in the current recording, incremented by _timer on the main thread.
        /// </summary>
        private int _counter = 0;

        /// <summary>
        /// Restarts the one-second display timer. Any previous timer is stopped first so two never
        /// count at once, the label resets to 00:00 in red, and the counter resets to 0.
        /// </summary>
        private void StartTimer()
        {

            TryCatchMethod.ActionTryCatch(() =>
            {
                StopTimer();
                MessageBoxActivity.Instance.ImageRecord.Visibility = ViewStates.Visible;
                MessageBoxActivity.Instance.TextTime.SetTextColor(global::Android.Graphics.Color.Red);
                MessageBoxActivity.Instance.TextTime.SetPadding(0, 0, 0, 0);
                //-----
                
                //-----
                MessageBoxActivity.Instance.TextTime.Visibility = ViewStates.Visible;
                MessageBoxActivity.Instance.TextTime.Text = "00:00";
                _counter = 0;
                _timer = new System.Timers.Timer(1000);
                _timer.Elapsed += (sender, el) =>
                {
                    AndroidBase.MainThread.Work(() =>
                    {
                        TryCatchMethod.ActionTryCatch(() =>
                        {
                            // Formats elapsed seconds, so 75 gives 01:15. From one hour on the
                            // hour is shown too: 3725 gives 1:02:05, since 3725 / 3600 = 1, 3725 /
                            // 60 % 60 = 2 and 3725 % 60 = 5.
                            _counter++;
                            var hours = _counter / 3600;
                            var minutes = _counter / 60 % 60;
                            var seconds = _counter % 60;
                            string text = string.Empty;
                            if (hours > 0)
                            {
                                text = string.Format("{0:0}:{1:00}:{2:00}", hours, minutes, seconds);
                            }
                            else
                            {
                                text = string.Format("{0:00}:{1:00}", minutes, seconds);
                            }
                            MessageBoxActivity.Instance.TextTime.Text = text;
                        });
                    });
                };
                _timer.AutoReset = true;
                _timer.Start();
            });
        }
        /// <summary>
        /// Stops and drops the timer; StartTimer creates a new one each time.
        /// </summary>
        private void StopTimer()
        {

            TryCatchMethod.ActionTryCatch(() =>
            {
                if (_timer != null)
                {
                    _timer.Stop();
                    _timer = null;
                }
            });

        }
        #endregion
        #endregion

    }
}
