using System;
using Android.App;
using Android.Content;
using Android.OS;
using AndroidBase;

namespace GartaRo
{
    /// <summary>
    /// The SOS app's central controller. It holds the controllers that the screens, the service
    /// and the SIP controller reach through it, drives the SIP SDK of the service
    /// (TRBOSOSService.Sip) for the connection, the register message, the alarms and calls, and
    /// gives MainControllersBase its Android side: main thread, dialogs, sounds, notifications,
    /// service states and storage. The first use sets the app type and the text language.
    /// </summary>
    public partial class MainController : MainControllersBase
    {
        /// <summary>
        /// The SOS app's type is set before anything else.
        /// </summary>
        partial void AppCreated()
        {
            AppData.CurrentApp = AppType.SOS;
        }

        #region Controllers
        WaitSender _waitSenderController;
        public WaitSender WaitSenderController => _waitSenderController ?? (_waitSenderController = new WaitSender());

        ButtonController _mainViewController;
        public ButtonController MainViewController => _mainViewController ?? (_mainViewController = new ButtonController());
        #endregion

        #region Events
        public override void InitEventControllers()
        {
            base.InitEventControllers();
            TryCatchMethod.ActionTryCatch(() =>
            {
                ReachabilityChangedAction = Connector.ReachabilityChanged;
                WaitSenderController.Init();
                SessionVoice.InitFirst();
            });
        }
        #endregion

        #region Platform
        public BuildVersionCodes TargetVersion => Application.Context.ApplicationInfo.TargetSdkVersion;

        public override string AppName => "TRBO.SOS";

        /// <summary>
        /// A language set here switches the texts at once.
        /// </summary>
        partial void LanguageSet(string value)
        {
            Localize.SetCurrentLanguage(Localize.CurrentLanguageEnums(value));
            EventManager.UpdateLanguage?.Invoke();
        }

        public override string GetAddress(string ipAdressValue, bool addresValue = false)
        {
            return IpController.Instance.GetAddress(ipAdressValue, CurrentContext, addresValue);
        }

        protected override bool LocationEnabled => LocationService.Instance.LocationEnable;

        protected override double GetLWTimeLeft => LWTimer.LeftValue;
        protected override int GetTimeLW => ButtonControllBase.Timers[DataValues.Instance.IndexTimer];

        public bool IsFrontCamera(int deviceId)
        {
            bool result = false;
            TryCatchMethod.ActionTryCatch(() =>
            {
                var info = new Android.Hardware.Camera.CameraInfo();
                Android.Hardware.Camera.GetCameraInfo(deviceId, info);
                result = info.Facing == Android.Hardware.CameraFacing.Front;
            });
            return result;
        }

        /// <summary>
        /// Keeps the transport (TLS or UDP) found for a server of a profile.
        /// </summary>
        public override void SaveProfileType(bool tls, string profile = "", int index = -1)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                MessageParser.Instance.SetServerConnectionType(profile, RedundancyConnection.GetServerNameById(profile, index), tls);
            });
        }

        /// <summary>
        /// The signed-in user stays connected: the next start connects without the login screen.
        /// </summary>
        public void AutoConnect()
        {
            DataValues.Instance.AutoConnect = true;
            DataValues.Instance.AutoStart = AppData.LoginActive = false;
        }

        /// <summary>
        /// Stops the service when the last screen of the app goes.
        /// </summary>
        public void StopService()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                ServiceConnect.StartServiceParam(ServiceConnectionParamType.StopService);
            });
        }
        #endregion

        #region Buttons
        // The alarm buttons that the server gave at the last register, so the main screen shows
        // them before the next register reply.
        public override void SaveButtons()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                var s = AppData.CurrentRegisterService;
                var data = DataValues.Instance;
                data.SetInt(s.Emergancy ? 1 : 0, "ButtonEmergancyKey");
                data.SetInt(s.Police ? 1 : 0, "ButtonPoliceKey");
                data.SetInt(s.Fire ? 1 : 0, "ButtonFireKey");
                data.SetInt(s.FirstAid ? 1 : 0, "ButtonFirstAidKey");
                data.SetInt(s.ReportIncident ? 1 : 0, "ButtonReportKey");
                data.SetInt(s.LW ? 1 : 0, "ButtonLWKey");
                data.SetInt(s.PTT ? 1 : 0, "ButtonPTTKey");
                data.SetString(s.EmergancyCaption ?? string.Empty, "ButtonEmergancyCaptionKey");
                data.SetString(s.PoliceCaption ?? string.Empty, "ButtonPoliceCaptionKey");
                data.SetString(s.FireCaption ?? string.Empty, "ButtonFireCaptionKey");
                data.SetString(s.FirstAidCaption ?? string.Empty, "ButtonFirstAidCaptionKey");
                data.SetString(s.ReportCaption ?? string.Empty, "ButtonReportCaptionKey");
                data.SetString(s.LWCaption ?? string.Empty, "ButtonLWCaptionKey");
                data.SetString(s.PTTCaption ?? string.Empty, "ButtonPTTCaptionKey");
                data.Synchronize();
            });
        }

        /// <summary>
        /// Reads the buttons kept by SaveButtons into the register services, in the order the
        /// register reply gives them.
        /// </summary>
        public void GetButtons()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                var s = AppData.CurrentRegisterService;
                var data = DataValues.Instance;
                s.Emergancy = data.IntForKey("ButtonEmergancyKey") == 1;
                s.Police = data.IntForKey("ButtonPoliceKey") == 1;
                s.Fire = data.IntForKey("ButtonFireKey") == 1;
                s.FirstAid = data.IntForKey("ButtonFirstAidKey") == 1;
                s.ReportIncident = data.IntForKey("ButtonReportKey") == 1;
                s.LW = data.IntForKey("ButtonLWKey") == 1;
                s.PTT = data.IntForKey("ButtonPTTKey") == 1;
                s.EmergancyCaption = data.StringForKey("ButtonEmergancyCaptionKey");
                s.PoliceCaption = data.StringForKey("ButtonPoliceCaptionKey");
                s.FireCaption = data.StringForKey("ButtonFireCaptionKey");
                s.FirstAidCaption = data.StringForKey("ButtonFirstAidCaptionKey");
                s.ReportCaption = data.StringForKey("ButtonReportCaptionKey");
                s.LWCaption = data.StringForKey("ButtonLWCaptionKey");
                s.PTTCaption = data.StringForKey("ButtonPTTCaptionKey");
                AppData.RegisterEventService.Clear();
                if (s.Emergancy) AppData.RegisterEventService.Add(SendingType.Emergency);
                if (s.Police) AppData.RegisterEventService.Add(SendingType.Police);
                if (s.Fire) AppData.RegisterEventService.Add(SendingType.Firefighters);
                if (s.FirstAid) AppData.RegisterEventService.Add(SendingType.FirstAid);
            });
        }

        /// <summary>
        /// New buttons from the server are shown at once, with the PTT state their PTT mode gives.
        /// </summary>
        protected override void SetButtons()
        {
            OnMainThread(() =>
            {
                TryCatchMethod.ActionTryCatch(() =>
                {
                    if (NavigationUi.Instance.AppActivityMain == null) return;
                    NavigationUi.Instance.AppActivityMain.SetButtons();
                    MainViewController.SetText();
                    MainViewController.UpdateTextState();
                });
            });
        }
        #endregion

        #region Dialogs, sounds, notifications
        static Context DialogContext => (Context)NavigationUi.Instance.CurrentActivity ?? NavigationUi.Instance.CurrentContext;

        public override void ShowDialogOk(string text, Action action = null, string title = "TRBOnet Mobile", string positive = "")
        {
            OnMainThread(() =>
            {
                TryCatchMethod.ActionTryCatch(() =>
                {
                    var builder = new AlertDialog.Builder(DialogContext);
                    builder.SetTitle(title);
                    builder.SetMessage(text);
                    builder.SetCancelable(false);
                    builder.SetPositiveButton(string.IsNullOrEmpty(positive) ? Localize.CurrentLanguage.Ok : positive, (sender, e) => action?.Invoke());
                    builder.Create().Show();
                });
            });
        }

        /// <summary>
        /// A question with up to three buttons. An empty caption of the first two takes the OK and
        /// Cancel text; the caption "null" leaves its button out, and the third button is shown
        /// only with a caption.
        /// </summary>
        public Dialog ShowDialogOkNo(string text, Action action, string title = "TRBOnet Mobile", string okString = "", string noString = "", Action noAction = null, string netralString = "", Action netralAction = null)
        {
            Dialog dialog = null;
            TryCatchMethod.ActionTryCatch(() =>
            {
                var builder = new AlertDialog.Builder(DialogContext);
                builder.SetTitle(title);
                builder.SetMessage(text);
                if (okString != "null")
                {
                    builder.SetPositiveButton(string.IsNullOrEmpty(okString) ? Localize.CurrentLanguage.Ok : okString, (sender, e) => action?.Invoke());
                }
                if (noString != "null")
                {
                    builder.SetNegativeButton(string.IsNullOrEmpty(noString) ? Localize.CurrentLanguage.Cancel : noString, (sender, e) => noAction?.Invoke());
                }
                if (!string.IsNullOrEmpty(netralString) && netralString != "null")
                {
                    builder.SetNeutralButton(netralString, (sender, e) => netralAction?.Invoke());
                }
                dialog = builder.Create();
                dialog.Show();
            });
            return dialog;
        }

        Dialog _dispatcherNoAnswerDialog;
        /// <summary>
        /// When the main screen comes back while a report still waits for a dispatcher
        /// (RTTWaiteDispatcher), the user is told that no one answered; OK ends the wait.
        /// </summary>
        public void ShowDispatcherNoAnswerDialog()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (!AppData.RTTWaiteDispatcher) return;
                _dispatcherNoAnswerDialog?.Dismiss();
                _dispatcherNoAnswerDialog = ShowDialogOkNo(Localize.CurrentLanguage.RTTNoAnswer, DispatcherNoAnswerCancel, AppName, "", "null");
            });
        }

        public void DispatcherNoAnswerCancel()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                AppData.RTTWaiteDispatcher = false;
                _dispatcherNoAnswerDialog?.Dismiss();
                _dispatcherNoAnswerDialog = null;
            });
        }

        /// <summary>
        /// The SOS app has no alarm window: a received alarm or call alert is its local push, at
        /// the alarm or the warning priority, which takes the screen (full-screen intent).
        /// </summary>
        public override void AlarmAlertWindow()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                var source = AppData.AlarmSourse;
                bool alarm = source.CurrentWindow == TypeWindow.Alarm;
                new FireBaseNotification().ShowLocalPush(alarm ? Localize.CurrentLanguage.Notification_ALARM : Localize.CurrentLanguage.Notify_CallAlert,
                    source.Name, alarm ? 1 : 2, source.UniqueKey, source.CurrentType, source.Name);
            });
        }

        /// <summary>
        /// A text message sent as a push (style=push) is shown as the local push of its severity.
        /// </summary>
        protected override void ShowLocalPush(string subjectMessage, string userMessage, int priority, string userRadioID, TypeSwich typeRadioUser, string userRadioName, int rId, bool conf)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                new FireBaseNotification().ShowLocalPush(subjectMessage, userMessage, priority, userRadioID, typeRadioUser, userRadioName);
            });
        }

        /// <summary>
        /// The alarm was taken by the server: its sound and vibration end.
        /// </summary>
        public override void NoAlert(SendingType type)
        {
            TryCatchMethod.ActionTryCatch(() => SoundControl.AlarmStop());
        }

        public override void VibrateAlarm()
        {
            TryCatchMethod.ActionTryCatch(() => SoundControl.Vibrate());
        }

        public override void PlayAlarm()
        {
            TryCatchMethod.ActionTryCatch(() => SoundControl.PlayAlarm());
        }

        public override void AlarmStop()
        {
            TryCatchMethod.ActionTryCatch(() => SoundControl.AlarmStop());
        }

        public override void PlayEnd()
        {
            TryCatchMethod.ActionTryCatch(() => SoundControl.PlayEnd());
        }

        public override void PlayIncomingTalk()
        {
            TryCatchMethod.ActionTryCatch(() => SoundControl.PlayIncomingTalk());
        }

        public override void PlayErrorPTT()
        {
            TryCatchMethod.ActionTryCatch(() => SoundControl.PlayErrorPTT());
        }

        public override void PlayErrorNotify()
        {
            TryCatchMethod.ActionTryCatch(() => SoundControl.PlayErrorNotify());
        }
        #endregion

        #region SIP
        /// <summary>
        /// A sign-up names the user by what was typed: the e-mail address or phone number that is
        /// the SIP id while registering.
        /// </summary>
        public override string SipValueToEmail => SipValue;

        /// <summary>
        /// The app's part of a sign-up, in the register code form (RegisterCode): the SIP id and an
        /// instance key made once for this registration's data.
        /// </summary>
        protected override string GetRegisterCode
        {
            get
            {
                var info = AppData.RegisterInfo;
                if (string.IsNullOrEmpty(info.AppInstance))
                {
                    info.AppInstance = Guid.NewGuid().ToString("N");
                }
                return RegisterCode.EncodeQR(SipValue + ";" + info.AppInstance);
            }
        }

        public long SendMessageOutDialog(string to, string mimeType, string subMimeType, string message)
        {
            var extensionValue = string.Empty;
            return SendMessageOutDialog(to, mimeType, subMimeType, message, ref extensionValue);
        }

        /// <summary>
        /// Sent on the user's location request; the location waits in the queue when it cannot go
        /// out now.
        /// </summary>
        public bool SendLocationUser()
        {
            return SendLocationAlarm(GetBeacon, true);
        }

        /// <summary>
        /// Alarms and events that cannot go out now (not registered, or the send failed) are kept
        /// by the WaitSender and sent when the connection is back.
        /// </summary>
        public override void SendWaitAlarm(Func<bool> methodCall, SendingType sendingType)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (AppData.SIPRegistered && AppData.SIPInitialized && AppData.SIPRegisterData && AvailableConnection && methodCall())
                {
                    return;
                }
                WaitSenderController.AddToWait(methodCall, sendingType);
            });
        }

        public override long Call(string address, bool mute, bool audio, CallMode callMode)
        {
            long sessionId = -1;
            TryCatchMethod.ActionTryCatch(() =>
            {
                var sdk = SDK;
                if (sdk == null || !AppData.SIPRegistered) return;
                sessionId = sdk.call(address, audio, callMode == CallMode.videoCall || callMode == CallMode.videoMonitor);
            });
            return sessionId;
        }
        #endregion

        #region Connection
        /// <summary>
        /// Starts the SIP engine of the service and shows the connecting state before the connect
        /// steps of the base class (ConnectionAction, SetUser, RegisterServer).
        /// </summary>
        public override void ConnectToServer(string serverIp)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (!AppData.SIPRegistered)
                {
                    AppData.SIPRegisterData = false;
                }
                ServiceConnect.StartServiceParam(ServiceConnectionParamType.SOSConnecting);
                Sip?.InitializeSIP();
            });
            base.ConnectToServer(serverIp);
        }

        /// <summary>
        /// The server accepted the register message: the service shows the ready state and starts
        /// location, its receivers and the network watch, the contacts are ready; the login screen
        /// opens the main screen.
        /// </summary>
        public override void ConnectOk()
        {
            base.ConnectOk();
            OnMainThread(() =>
            {
                TryCatchMethod.ActionTryCatch(() =>
                {
                    NotificationController.Instance.InternetProblemHide();
                    ServiceConnect.StartServiceParam(ServiceConnectionParamType.SOSReady);
                    ServiceConnect.StartServiceParam(ServiceConnectionParamType.LocationInit);
                    ServiceConnect.StartServiceParam(ServiceConnectionParamType.ConnectivityChange);
                    // The contacts count as loaded (the SOS SendFile has no list to fetch), so text
                    // messages are no longer held.
                    if (!AppData.SIPContact) SendFile.Instance.AddDataContact();
                    if (AppData.LoginActive && NavigationUi.Instance.CurrentActivity is LoginActivity)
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
                    if (AppData.LoginActive && NavigationUi.Instance.CurrentActivity is LoginActivity)
                    {
                        Login.ConnectFailure();
                    }
                });
            });
        }

        public override void ConnectorReconnect(int time)
        {
            Connector.Reconnect(true, time);
        }

        /// <summary>
        /// A full reconnect also restarts the SIP engine. A login screen makes its own connection,
        /// so there only the engine is stopped.
        /// </summary>
        public override void Reconnect(bool full)
        {
            OnMainThread(() =>
            {
                TryCatchMethod.ActionTryCatch(() =>
                {
                    StopTimerReconnect();
                    if (full)
                    {
                        Sip?.UnregisterSIP();
                    }
                    AppData.SIPRegistered = false;
                    AppData.SIPRegisterData = false;
                    if (AppData.LoginActive) return;
                    if (!AvailableConnection)
                    {
                        AppData.InternetConnection = false;
                        InternetProblemShow(true);
                        WaiteConnect();
                        return;
                    }
                    ConnectToServer(RedundancyConnection.IpAdressValue);
                });
            });
        }

        /// <summary>
        /// Before the service stops: the controller's events, timers, queue and receivers end.
        /// </summary>
        public override void UnregisterService()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                UnregisterEventBase();
                StopTimers();
                Connector.StopTimers();
                WaitSenderController.Close();
                ReachabilityChangedAction = null;
                ReceiverController.Instance.UnregisterReceivers();
            });
        }

        /// <summary>
        /// The service has closed itself (ExitApp): the screens go too.
        /// </summary>
        public override void ExitAppService()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                UnregisterService();
                NavigationUi.Instance.AppActivityMain?.Finish();
                ServiceConnect.StopServiceTRBO(null);
            });
        }

        /// <summary>
        /// Signs out: the connection ends, the next start shows the login screen, and the main
        /// screen hands over to it.
        /// </summary>
        public override void ExitToLogin()
        {
            base.ExitToLogin();
            TryCatchMethod.ActionTryCatch(() =>
            {
                StopTimers();
                DataValues.Instance.AutoConnect = false;
                if (NavigationUi.Instance.AppActivityMain != null)
                {
                    NavigationUi.Instance.AppActivityMain.OpenLogin();
                }
                else
                {
                    Sip?.UnregisterSIP();
                }
            });
        }
        #endregion
    }
}
