using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.OS;
using AndroidBase;
using PortSIP;

namespace GartaRo
{
    /// <summary>
    /// The app's central controller. It holds the screen controllers that the windows reach
    /// through it, drives the SIP SDK of the service (TRBOnetMobileService.Sip) for the connection,
    /// messages and calls, and gives MainControllersBase its platform side: main thread, dialogs,
    /// sounds, notifications, windows and storage.
    /// </summary>
    public partial class MainController : MainControllersBase
    {
        #region Controllers
        // Each controller is made on first use, so a window that is never opened costs nothing.
        WaitSender _waiter;
        public WaitSender Waiter => _waiter ?? (_waiter = new WaitSender());

        RecentCallsContoller _recentCalls;
        public RecentCallsContoller RecentCalls => _recentCalls ?? (_recentCalls = new RecentCallsContoller());

        MessagesListController _messagesList;
        public MessagesListController MessagesList => _messagesList ?? (_messagesList = new MessagesListController());

        MessagesListUser _messageUserList;
        public MessagesListUser MessageUserList => _messageUserList ?? (_messageUserList = new MessagesListUser());

        MessageBoxController _messageBox;
        public MessageBoxController MessageBox => _messageBox ?? (_messageBox = new MessageBoxController());

        RadioController _radio;
        public RadioController Radio => _radio ?? (_radio = new RadioController());

        public GroupController Group => GroupController.Instance;

        LoneWorkerMain _lw;
        public LoneWorkerMain LW => _lw ?? (_lw = new LoneWorkerMain());

        AlarmCallAlertController _alarmCallAlert;
        public AlarmCallAlertController AlarmCallAlert => _alarmCallAlert ?? (_alarmCallAlert = new AlarmCallAlertController());

        BeaconsController _beacons;
        public BeaconsController Beacons => _beacons ?? (_beacons = new BeaconsController());

        MapController _maps;
        public MapController Maps => _maps ?? (_maps = new MapController());

        LogsController _logs;
        public LogsController Logs => _logs ?? (_logs = new LogsController());

        TaskController _jobs;
        public TaskController Jobs => _jobs ?? (_jobs = new TaskController());

        TaskBoxController _taskBoxElement;
        public TaskBoxController TaskBoxElement => _taskBoxElement ?? (_taskBoxElement = new TaskBoxController());

        TaskStatus _changeTaskStatus;
        public TaskStatus ChangeTaskStatus => _changeTaskStatus ?? (_changeTaskStatus = new TaskStatus());

        FastController _fastMessage;
        public FastController FastMessage => _fastMessage ?? (_fastMessage = new FastController());

        BatteryStateInfo _batteryController;
        public BatteryStateInfo BatteryController => _batteryController ?? (_batteryController = new BatteryStateInfo());

        ProximityPowerManager _proximity;
        public ProximityPowerManager Proximity => _proximity ?? (_proximity = new ProximityPowerManager());

        /// <summary>
        /// The main view of this app is AppActivity; the one thing asked of it here (by the BLE
        /// button) is the alarm, which this controller sends itself.
        /// </summary>
        public MainController MainViewController => this;
        #endregion

        #region Events
        public override void InitEventControllers()
        {
            base.InitEventControllers();
            TryCatchMethod.ActionTryCatch(() =>
            {
                ReachabilityChangedAction = Connector.ReachabilityChanged;
                ChangeKeyCodeAction = () => NavigationUi.Instance.AppActivityMain?.ShowKeyCodeButtons();
                Waiter.Init();
                SessionVoice.InitFirst();
                Group.Init();
                Beacons.InitController();
                Radio.Init();
                Radio.InitEvent();
            });
        }
        #endregion

        #region Platform
        public int TargetVersion => (int)Application.Context.ApplicationInfo.TargetSdkVersion;

        public override string AppName => "TRBOnet Mobile";
        public override bool LocationInBgPermitDenie => !NavigationUi.Instance.LocationPermissionBg;
        protected override bool LocationEnabled => Settings.LocationHardwareState;
        protected override double GetLWTimeLeft => LoneWorker.LWLeftSec;
        protected override string GetBeacon => Beacons.GetFullBeacon;

        protected override string OsVersion => GetAndroidOSVersion((int)Build.VERSION.SdkInt, Build.VERSION.Release);
        protected override string ModelName => Build.Model;
        protected override string DeviceName => Build.Manufacturer;

        public override string GetAddress(string ipAdressValue, bool addresValue = false)
        {
            var address = "0";
            TryCatchMethod.ActionTryCatch(() =>
            {
                address = IpController.Instance.GetAddress(ipAdressValue, CurrentContext, addresValue);
            });
            return address;
        }

        public override string GetTime(DateTime date)
        {
            return date.ToString("t", AppData.Culture);
        }

        public override string GetDate(DateTime date)
        {
            return date.ToString("d", AppData.Culture);
        }

        /// <summary>
        /// The one-argument form is used for caught stack traces, so they go in as errors.
        /// </summary>
        public void AddLog(string message)
        {
            AddLog(message, LogsState.Error);
        }

        public void MicState()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                MicStateValue = NavigationUi.Instance.GetAudioPermission();
            });
        }

        public override void LocationServicesOff()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (AppData.CurrentRegisterService.Location && Settings.GetSetLocationModeType != LocationModeType.OffMode && !Settings.LocationHardwareState)
                {
                    NavigationUi.Instance.EnablelocationModule();
                }
            });
        }

        /// <summary>
        /// Opens the file picker for a settings file; the chosen files come back through the
        /// ActivityResultOk handler of the screen that asked (login or server list).
        /// </summary>
        public void LoadConfigDownloads()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                NavigationUi.Instance.OpenFile(OpenFileType.Text, true, NavigationUi.Instance.CurrentActivity);
            });
        }
        #endregion

        #region Dialogs and notices
        public override void ShowDialogOk(string text, Action action = null, string title = "TRBOnet Mobile", string OKText = "")
        {
            OnMainThread(() =>
            {
                TryCatchMethod.ActionTryCatch(() =>
                {
                    var builder = new AndroidX.AppCompat.App.AlertDialog.Builder(CurrentContext, Resource.Style.MyThemeStart);
                    builder.SetTitle(title);
                    builder.SetMessage(text);
                    builder.SetPositiveButton(string.IsNullOrEmpty(OKText) ? Localize.CurrentLanguage.Ok.ToUpper() : OKText, (sender, args) => { action?.Invoke(); });
                    builder.SetCancelable(false);
                    builder.Create().Show();
                });
            });
        }

        /// <summary>
        /// Built at once on the calling (main) thread, because callers keep the dialog to hide it
        /// later. The neutral button is shown only when it has a text.
        /// </summary>
        public Dialog ShowDialogOkNo(string text, Action action, string title = "TRBOnet Mobile", string okString = "", string noString = "", Action noAction = null, string netralString = "", Action netralAction = null)
        {
            Dialog dialog = null;
            TryCatchMethod.ActionTryCatch(() =>
            {
                var builder = new AndroidX.AppCompat.App.AlertDialog.Builder(CurrentContext, Resource.Style.MyThemeStart);
                builder.SetTitle(title);
                builder.SetMessage(text);
                builder.SetPositiveButton(string.IsNullOrEmpty(okString) ? Localize.CurrentLanguage.Ok.ToUpper() : okString, (sender, args) => { action?.Invoke(); });
                builder.SetNegativeButton(string.IsNullOrEmpty(noString) ? Localize.CurrentLanguage.Cancel.ToUpper() : noString, (sender, args) => { noAction?.Invoke(); });
                if (!string.IsNullOrEmpty(netralString))
                {
                    builder.SetNeutralButton(netralString, (sender, args) => { netralAction?.Invoke(); });
                }
                var alert = builder.Create();
                alert.Show();
                dialog = alert;
            });
            return dialog;
        }

        public override void ShowRecentNotification(MessageKeyType message, string userName, TypeNotify typeNotify)
        {
            NotificationController.Instance.ShowRecentNotification(message, userName, typeNotify);
        }

        protected override void ShowLocalPush(string subjectMessage, string userMessage, int priority, string userRadioID, TypeSwich typeRadioUser, string userRadioName, int rId, bool conf)
        {
            NotificationController.Instance.ShowToast(subjectMessage, userMessage);
        }

        protected override void NewTask(string taskId, string textMessage)
        {
            NotificationController.Instance.NewTask(taskId, textMessage);
        }

        protected override void ChangedTask(string taskId, string textStatus)
        {
            NotificationController.Instance.ChangedTask(taskId, textStatus);
        }

        Dialog _userDisabledDialog;
        protected override void UserDisabledAction()
        {
            OnMainThread(() =>
            {
                TryCatchMethod.ActionTryCatch(() =>
                {
                    // At login the login screen stops its wait as well; the message shows either way.
                    if (AppData.LoginActive)
                    {
                        Login.UserDisabled();
                    }
                    _userDisabledDialog?.Hide();
                    _userDisabledDialog = ShowDialogOkNo(Localize.CurrentLanguage.UserDisabled, null, RedundancyConnection.ServerName);
                });
            });
        }

        protected override void HideUserDisabledDialog()
        {
            OnMainThread(() =>
            {
                TryCatchMethod.ActionTryCatch(() =>
                {
                    _userDisabledDialog?.Hide();
                    _userDisabledDialog = null;
                });
            });
        }
        #endregion

        #region Sounds
        public override void PlayAlarm()
        {
            SoundControl.PlayAlarm();
        }

        public override void PlayCallAlert()
        {
            SoundControl.PlayCallAlert(30000);
        }

        public override void AlarmStop()
        {
            SoundControl.AlarmStop();
        }

        public override void CallAlertStop()
        {
            SoundControl.StopCallAlert();
        }

        public override void PlayErrorPTT()
        {
            SoundControl.PlayErrorPTT();
        }

        public override void PlayErrorNotify()
        {
            SoundControl.PlayErrorNotify();
        }

        public override void PlayEnd()
        {
            SoundControl.PlayEnd();
        }

        public override void PlayIncomingTalk()
        {
            SoundControl.PlayIncomingTalk();
        }

        public override void VibrateAlarm()
        {
            SoundControl.Vibrate(500);
        }

        public override void NoAlert(SendingType type)
        {
            AlarmStop();
        }

        public override void ClearVoice()
        {
            SessionVoice.ClearAll();
        }
        #endregion

        #region Windows
        public override void OpenRadio()
        {
            // While the login screen is active (a new user's login) the main screen is opened by the
            // login once the register is answered, not through the one a logout left behind.
            if (!AppData.LoginActive) AppActivity.OpenWindow(nameof(RadioActivity));
        }

        public override void OpenUserList()
        {
            NavigationUi.Instance.OpenUserList();
        }

        public override void OpenMessageListWindow()
        {
            NavigationUi.Instance.OpenMessageList();
        }

        protected override void OpenMessageWindows()
        {
            NavigationUi.Instance.OpenMessageWindow();
        }

        public override void OpenTaskWindow()
        {
            AppActivity.OpenWindow(nameof(TaskBoxActivity));
        }

        public override void OpenPTTWindow()
        {
            AppActivity.OpenWindow(nameof(PTTActivity));
        }

        public override void AlarmAlertWindow()
        {
            AppActivity.OpenWindow(nameof(AlarmCallAlertActivity));
        }

        public override void ShowDuplexWindow(SourseConnect sourse)
        {
            base.ShowDuplexWindow(sourse);
            AlarmAlertWindow();
        }

        public override void ShowLWWindow(SourseConnect sourse)
        {
            base.ShowLWWindow(sourse);
            AlarmAlertWindow();
        }

        public override void ExitToLogin()
        {
            base.ExitToLogin();
            AppActivity.OpenWindow(nameof(LoginActivity));
        }

        /// <summary>
        /// A call alert to the chosen user is sent only after the user confirms it.
        /// </summary>
        public override void OpenRTT(MessageKeyType item)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                ShowDialogOkNo(AppData.TextRTT(item), () => SendCallAlert(item), Localize.CurrentLanguage.AlarmMessage_AreYouSure);
            });
        }

        /// <summary>
        /// The BLE button's alarm, sent as the SOS hardware button sends it.
        /// </summary>
        public void AlarmBLE(bool longPress = false)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                SoundControl.PlayOutMessage();
                SendAlarm();
            });
        }

        /// <summary>
        /// Alarms and call alerts that came before the radio lists were loaded are shown now.
        /// </summary>
        public override void VerifyConnection()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (AppData.ShowAlarm)
                {
                    AppData.ShowAlarm = false;
                    ShowAlarmWindow();
                }
                if (AppData.ShowCallAlert)
                {
                    AppData.ShowCallAlert = false;
                    ShowCallAlertWindow();
                }
                NotificationController.Instance.UpdateConnectionState();
            });
        }

        /// <summary>
        /// Follows the phone's own Do Not Disturb switch: any filter other than "all" means on.
        /// </summary>
        public void SetDND(Android.App.InterruptionFilter filter)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                bool state = filter != Android.App.InterruptionFilter.All && filter != Android.App.InterruptionFilter.Unknown;
                if (state == Settings.ValueSetting(SwitchElemetnName.DontDist)) return;
                Settings.ValueSetting(SwitchElemetnName.DontDist, state);
                SetDND(state);
            });
        }
        #endregion

        #region Storage
        protected override void SaveRtt()
        {
            MessageParser.Instance.SaveRttInfo();
        }

        protected override void SaveChat(string id)
        {
            MessageParser.Instance.SaveChatInfo(id);
        }

        protected override void RemoveMessage(string id, string messageId)
        {
            MessageParser.Instance.RemoveMessage(id, messageId);
        }

        protected override void SaveMessage(string id, string messageId)
        {
            MessageParser.Instance.SaveMessage(id, messageId);
        }

        protected override void SaveMessage(string id, List<string> messageId)
        {
            MessageParser.Instance.SaveMessage(id, messageId);
        }

        protected override void SaveRemoveMessages()
        {
            MessageParser.Instance.SaveRemoveMessages();
        }

        public override void SaveAttathesState(string sipId)
        {
            MessageParser.Instance.SaveAttachState(sipId);
        }

        protected override void SaveHomeGroup()
        {
            MessageParser.Instance.SaveHomeGroup();
            // The server's home group is kept with it, so a restart with the same server default keeps the user's choice.
            DataValues.Instance.ServerHomeGroup = AppData.ServerHomeGroup;
        }

        public override void SaveProfileType(bool tls, string profile = "", int index = -1)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (string.IsNullOrEmpty(profile)) profile = RedundancyConnection.ActiveProfileName;
                if (index < 0) index = RedundancyConnection.IndexServer;
                MessageParser.Instance.SetServerConnectionType(profile, RedundancyConnection.GetServerNameById(profile, index), tls);
            });
        }

        protected override void AddRecentCall(MessageKeyType item, CallsEventType callsType, RecentCallsEnum callsEnum)
        {
            RecentCalls.AddItem(item, callsType, callsEnum);
        }

        public override void RemoveChat(string id)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                AppData.RemoveChat(id);
                MessageParser.Instance.RemoveChat(id);
            });
        }

        /// <summary>
        /// Empties the chat when its history is older than the kept days (MessageLeaveHistory);
        /// with send the server is told which messages are gone.
        /// </summary>
        public override void RemoveChatHistory(bool send, string chatId)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (!int.TryParse(chatId, out int id)) return;
                if (AppData.RemoveOnlyChatByDays(id))
                {
                    EventManager.SaveChat?.Invoke(chatId);
                    if (send) SendRemovedMessage();
                }
            });
        }

        public override void RemoveChatsHistory(bool send)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                var count = AppData.GetChatCount;
                var ids = new List<string>();
                for (int i = 0; i < count; i++)
                {
                    ids.Add(AppData.GetChatKeyPosition(i));
                }
                foreach (var id in ids)
                {
                    RemoveChatHistory(false, id);
                }
                if (send) SendRemovedMessage();
            });
        }
        #endregion

        #region Camera
        public override int GetCamID(bool back)
        {
            int result = -1;
            TryCatchMethod.ActionTryCatch(() =>
            {
                var facing = back ? Android.Hardware.CameraFacing.Back : Android.Hardware.CameraFacing.Front;
                var info = new Android.Hardware.Camera.CameraInfo();
                for (int i = 0; i < Android.Hardware.Camera.NumberOfCameras; i++)
                {
                    Android.Hardware.Camera.GetCameraInfo(i, info);
                    if (info.Facing == facing)
                    {
                        result = i;
                        return;
                    }
                }
            });
            return result;
        }

        public bool IsFrontCamera(int deviceId)
        {
            return deviceId == GetFaceID();
        }

        public override bool CameraClick(long sessionId)
        {
            base.CameraClick(sessionId);
            TryCatchMethod.ActionTryCatch(() =>
            {
                Sip?.PortSIPSDK?.setVideoDeviceId(DeviceId);
            });
            return true;
        }

        protected override void CameraClickAction(long sessionId)
        {
            CameraClick(sessionId);
        }
        #endregion

        #region Groups
        public override void DisconnectTaskGroup()
        {
            Group.DisconnectTaskGroup();
        }

        public override void DeactivateGroup()
        {
            Group.DeactivateGroup();
        }

        public override long GetCallSettings(string uniqueKey)
        {
            return Group.GetCallSettings(uniqueKey);
        }

        public override void RejectGroup(MessageKeyType messageKeyType, bool all)
        {
            Group.RejectGroup(messageKeyType, all);
        }

        public override void DisconnectAnother(long sessionId)
        {
            Group.DisconnectAnother(sessionId);
        }

        public override void ConnectionGroup(MessageKeyType userKey)
        {
            Group.ConnectionGroupTimer(userKey);
        }
        #endregion

        #region SIP
        /// <summary>
        /// Half-duplex (PTT) sessions start with the microphone muted when asked, as answered ones
        /// do (SipBase.AnswerCall); the PTT press opens it.
        /// </summary>
        public override long Call(string address, bool mute, bool audio, CallMode callMode)
        {
            long sessionId = -1;
            TryCatchMethod.ActionTryCatch(() =>
            {
                var sdk = Sip?.PortSIPSDK;
                if (sdk == null || !AppData.SIPRegistered) return;
                bool video = callMode == CallMode.videoCall || callMode == CallMode.videoMonitor;
                sessionId = sdk.call(address, audio, video);
                if (sessionId > 0 && callMode == CallMode.ptt)
                {
                    AppData.PttExtentionSourse.Mute = mute;
                }
            });
            return sessionId;
        }

        public override void UpdateCall(long sessionId, bool audioCall, bool videoCall)
        {
            Sip?.PortSIPSDK?.updateCall(sessionId, audioCall, videoCall);
        }

        /// <summary>
        /// The SIP engine of the service is started before the connect steps of the base class
        /// (ConnectionAction, SetUser, RegisterServer).
        /// </summary>
        public override void ConnectToServer(string serverIp)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                AppData.IpInfo = IpController.Instance.GetMyIp(CurrentContext);
            });
            TryCatchMethod.ActionTryCatch(() =>
            {
                Sip?.InitializeSIP();
            });
            base.ConnectToServer(serverIp);
        }

        /// <summary>
        /// The mobile app's part of the SIP register answer: the connection problem is hidden and the
        /// reconnection controller learns of it.
        /// </summary>
        partial void OnRegisterSuccessApp()
        {
            NotificationController.Instance.InternetProblemHide(true);
            Connector.OnRegisterSuccessUpdate();
        }

        public override void ConnectOk()
        {
            base.ConnectOk();
            OnMainThread(() =>
            {
                TryCatchMethod.ActionTryCatch(() =>
                {
                    NotificationController.Instance.InternetProblemHide();
                    NotificationController.Instance.UpdateConnectionState();
                    TRBOnetMobileService.Instance?.SetTimerLocation();
                    GoogleLocationService.Instance.InitLocation();
                    if (!AppData.SIPContact) SendFile.Instance.AddDataContact();
                    if (AppData.LoginActive)
                    {
                        Login.ConnectOk();
                    }
                });
            });
        }

        public override void ConnectFailure(long protocolVersion)
        {
            base.ConnectFailure(protocolVersion);
            OnMainThread(() =>
            {
                TryCatchMethod.ActionTryCatch(() =>
                {
                    if (AppData.LoginActive)
                    {
                        Login.ConnectFailure();
                    }
                    else
                    {
                        ShowDialogOk(Localize.CurrentLanguage.AlertMessage_CurrentMobileClientIsNotCompatibleWithThisTRBOnetServerVersion + "\n" +
                            Localize.CurrentLanguage.AlertMessage_PleaseContactYourNetworkAdministrator, null, RedundancyConnection.ServerName);
                    }
                });
            });
        }

        public override void ConnectorReconnect(int time)
        {
            StartReconnect(true, time);
        }

        /// <summary>
        /// A full reconnect also restarts the SIP engine, and the group calls go with it; a plain one
        /// registers again with the running engine.
        /// </summary>
        public override void Reconnect(bool full)
        {
            OnMainThread(() =>
            {
                TryCatchMethod.ActionTryCatch(() =>
                {
                    StopTimerReconnect();
                    AddLog("Reconnect full=" + full.ToString(), LogsState.Diagnostic);
                    if (!AvailableConnection)
                    {
                        AppData.InternetConnection = false;
                        InternetProblemShow(true);
                        WaiteConnect();
                        return;
                    }
                    base.Unregister(false);
                    AppData.SIPRegistered = false;
                    AppData.SIPRegisterData = false;
                    if (full)
                    {
                        Sip?.UnregisterSIP();
                        Group.ClearAll();
                    }
                    ConnectToServer(RedundancyConnection.IpAdressValue);
                });
            });
        }

        public override void Unregister(bool unregisterService = true)
        {
            base.Unregister(unregisterService);
            TryCatchMethod.ActionTryCatch(() =>
            {
                StopTimers();
                AppData.SIPRegisterData = false;
                Sip?.UnregisterSIP();
                Group.ClearAll();
                Radio.Disconnect();
            });
        }

        public override void UnregisterService()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                UnregisterEventBase();
                StopTimers();
                ReachabilityChangedAction = null;
                ReceiverController.Instance?.UnregisterReceivers();
            });
        }

        public override void ExitAppService()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                UnregisterService();
                NavigationUi.Instance.AppActivityMain?.Finish();
                ServiceConnect.StopServiceTRBO();
            });
        }

        /// <summary>
        /// Messages and alarms that cannot go out now (not registered, or the send failed) are
        /// kept by the WaitSender and sent when the connection is back.
        /// </summary>
        public override void SendWaitAlarm(Func<bool> methodCall, SendingType sendingType)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (AppData.SIPRegistered && AppData.SIPInitialized && AppData.SIPRegisterData && methodCall())
                {
                    return;
                }
                Waiter.AddToWait(methodCall, sendingType);
            });
        }
        #endregion
    }
}
