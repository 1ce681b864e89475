using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Android.App;
using Android.Content;
using Android.OS;
using AndroidBase;
using PortSIP;

namespace GartaRo
{
    /// <summary>
    /// The part of MainController that both apps share (this file is compiled into both); each
    /// app's own MainController.cs holds the rest. In the mobile app TRBOSOSService and
    /// MainActivity are aliases of TRBOnetMobileService and AppActivity (GartaRo.csproj).
    /// </summary>
    public partial class MainController
    {
        static MainController _instance;
        public static MainController Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new MainController();
                }
                return _instance;
            }
        }

        public MainController()
        {
            AppCreated();
            // The texts are served by Localize.CurrentLanguage, which stays empty until a language
            // is set: the stored one, or the device language on the first start.
            Localize.SetCurrentLanguage(Localize.CurrentLanguageEnums(CurrentLanguageString));
        }

        partial void AppCreated();

        #region Controllers
        // Each controller is made on first use and then kept.
        AppSettings _settings;
        public AppSettings Settings => _settings ?? (_settings = new AppSettings());

        SoundController _soundControl;
        public SoundController SoundControl => _soundControl ?? (_soundControl = new SoundController());

        SessionVoiceController _sessionVoice;
        public SessionVoiceController SessionVoice => _sessionVoice ?? (_sessionVoice = new SessionVoiceController());

        ServiceSOSConnector _serviceConnect;
        public ServiceSOSConnector ServiceConnect => _serviceConnect ?? (_serviceConnect = new ServiceSOSConnector());

        ReconnectionController _connector;
        public ReconnectionController Connector => _connector ?? (_connector = new ReconnectionController());

        LoginController _login;
        public LoginController Login => _login ?? (_login = new LoginController());

        PTTController _ptt;
        public PTTController PTT => _ptt ?? (_ptt = new PTTController());

        FailDetector _failDetectorController;
        public FailDetector FailDetectorController => _failDetectorController ?? (_failDetectorController = new FailDetector());

        FlashTorch _flash;
        public FlashTorch Flash => _flash ?? (_flash = new FlashTorch());

        UpdateApp _updateAppController;
        public UpdateApp UpdateAppController => _updateAppController ?? (_updateAppController = new UpdateApp());

        static SipControllerSOS Sip => TRBOSOSService.Instance?.Sip;
        static PortSipLib SDK => Sip?.PortSIPSDK;
        #endregion

        #region Events
        protected static Action _reachabilityChanged;
        protected static Action ReachabilityChangedAction
        {
            set
            {
                if (_reachabilityChanged != null)
                {
                    EventManager.ReachabilityChanged -= _reachabilityChanged;
                }
                if (value != null)
                {
                    EventManager.ReachabilityChanged += value;
                }
                _reachabilityChanged = value;
            }
        }
        #endregion

        #region Platform
        public override void OnMainThread(Action action)
        {
            MainThread.Work(action);
        }

        static Context CurrentContext => NavigationUi.Instance.CurrentContext ?? Application.Context;

        public bool NightMode => Settings.ValueSetting(SwitchElemetnName.NightMode);

        const string LanguageKey = "LanguageKey";
        /// <summary>
        /// The language code ("en", "ru", ...), kept in DataValues: the stored one, or the device
        /// language on the first start. What else setting it does is each app's LanguageSet.
        /// </summary>
        public override string CurrentLanguageString
        {
            get
            {
                if (string.IsNullOrEmpty(_currentLanguage))
                {
                    TryCatchMethod.ActionTryCatch(() =>
                    {
                        _currentLanguage = DataValues.Instance.StringForKey(LanguageKey);
                    });
                    if (string.IsNullOrEmpty(_currentLanguage))
                    {
                        _currentLanguage = GetLocalize(System.Globalization.CultureInfo.CurrentUICulture.Name);
                    }
                }
                return _currentLanguage;
            }
            set
            {
                _currentLanguage = value;
                TryCatchMethod.ActionTryCatch(() =>
                {
                    DataValues.Instance.SetString(value, LanguageKey);
                    DataValues.Instance.Synchronize();
                });
                LanguageSet(value);
            }
        }

        partial void LanguageSet(string value);

        protected override bool NOGPSMode => Settings.GetSetLocationModeType == LocationModeType.OffMode;
        public override bool LocationPermitDenie => !NavigationUi.Instance.LocationPermissionBeacons;

        public override string BundleVersion
        {
            get
            {
                var version = string.Empty;
                TryCatchMethod.ActionTryCatch(() =>
                {
                    var context = Application.Context;
                    version = context.PackageManager.GetPackageInfo(context.PackageName, 0).VersionName;
                });
                return version;
            }
        }

        public override string Token => DataValues.Instance.TokenValue;
        protected override string Provider => "FCM";

        public override bool AvailableConnection
        {
            get
            {
                try
                {
                    return IpController.Instance.AvailableConnection(CurrentContext);
                }
                catch
                {
                    return false;
                }
            }
        }

        public override long GetRequestID()
        {
            return DataValues.Instance.GetRequestID;
        }

        public override void SaveLog()
        {
            DataValues.Instance.SaveLog();
        }

        protected override void SaveProfile(string profileName)
        {
            MessageParser.Instance.SaveAllIps(profileName);
        }

        protected override List<AllConnectionType> ParseDataIPS(string content)
        {
            return MessageParser.Instance.ParseDataIPS(content);
        }
        #endregion

        #region Dialogs, sounds, notifications
        protected override void ShowToast(string title, string reason)
        {
            NotificationController.Instance.ShowToast(title, reason);
        }

        protected override void ShowAlarmNotification(string message, SendingType sendingType)
        {
            NotificationController.Instance.ShowAlarmNotification(message, sendingType);
        }

        public override void InternetProblemShow(bool show)
        {
            NotificationController.Instance.InternetProblemShow(show);
        }

        public override void ShowAlarmNotification(MessageKeyType userKey, string name)
        {
            NotificationController.Instance.ShowAlarmNotification(userKey, name);
        }

        public override void ShowCallAlertNotification(MessageKeyType userKey, string name)
        {
            NotificationController.Instance.ShowCallAlertNotification(userKey, name);
        }

        public override void ShowMessageNotification(MessageKeyType userKey, string messageId, MessageType message, string userName)
        {
            NotificationController.Instance.ShowMessageNotification(userKey, messageId, message, userName);
        }
        #endregion

        #region SIP
        public override long AddExtensionHeader(long sessionId, string methodName, string extension, string valueExt)
        {
            var sdk = SDK;
            if (sdk == null) return -1;
            return sdk.addSipMessageHeader(sessionId, methodName, 1, extension, valueExt);
        }

        public override long ModifyHeaderValue(long sessionId, string methodName, string extension, string valueExt)
        {
            var sdk = SDK;
            if (sdk == null) return -1;
            return sdk.modifySipMessageHeader(sessionId, methodName, 1, extension, valueExt);
        }

        public override void RemoveHeaderValue(long header)
        {
            if (header < 0) return;
            SDK?.removeAddedSipMessageHeader(header);
        }

        public override void ClearAddExtensionHeaders()
        {
            SDK?.clearAddedSipMessageHeaders();
        }

        /// <summary>
        /// Sends an out-of-dialog MESSAGE through the SDK and returns its message id (negative on
        /// failure). The extension value is the CSeq ("n MESSAGE") it goes out with. Before the
        /// SIP register only forced messages (the register message, data sessions) are sent; the
        /// register message carries the push token header.
        /// </summary>
        public override long SendMessageOutDialog(string to, string mimeType, string subMimeType, string message, ref string extensionValue, bool forceSend = false)
        {
            long result = -1;
            string ext = string.Empty;
            TryCatchMethod.ActionTryCatch(() =>
            {
                var sdk = SDK;
                if (sdk == null || !AppData.SIPInitialized) return;
                if (!forceSend && !AppData.SIPRegistered) return;
                ext = GetExtensionMessageValue;
                ExtensionHeader(-1, "MESSAGE", "CSeq", ext);
                if (message.StartsWith("extention=register\r\n", StringComparison.Ordinal))
                {
                    AddedToken("MESSAGE");
                }
                var bytes = Encoding.UTF8.GetBytes(message);
                result = sdk.sendOutOfDialogMessage(to, mimeType, subMimeType, false, bytes, bytes.Length);
            });
            extensionValue = ext;
            return result;
        }

        public override long SendMessage(long id, string mimeType, string subMimeType, string message)
        {
            long result = -1;
            TryCatchMethod.ActionTryCatch(() =>
            {
                var sdk = SDK;
                if (sdk == null) return;
                var bytes = Encoding.UTF8.GetBytes(message);
                result = sdk.sendMessage(id, mimeType, subMimeType, bytes, bytes.Length);
            });
            return result;
        }

        protected override int SendOptions(string address, string data)
        {
            var sdk = SDK;
            if (sdk == null) return -1;
            return sdk.sendOptions(address, data);
        }

        public override void LocationRequestServer()
        {
            SendLocationAlarm(GetBeacon, true);
        }

        public override int HangUp(long sessionId)
        {
            int result = -1;
            TryCatchMethod.ActionTryCatch(() =>
            {
                var sip = Sip;
                if (sip?.PortSIPSDK == null) return;
                result = sip.PortSIPSDK.hangUp(sessionId);
                sip.RemoveSession(sessionId);
            });
            return result;
        }

        /// <summary>
        /// Drops the INVITE headers that CreateInviteExtension added for the last call.
        /// </summary>
        public override void ResetExtension()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                RemoveHeaderValue(_extDuplex);
                RemoveHeaderValue(_extVoiceCall);
                RemoveHeaderValue(_extVoiceTarget);
                RemoveHeaderValue(_extVoiceTargetSystem);
                RemoveHeaderValue(_extPTTState);
                _extDuplex = _extVoiceCall = _extVoiceTarget = _extVoiceTargetSystem = _extPTTState = -1;
            });
        }

        /// <summary>
        /// A monitor request that comes before the main screen is up waits in
        /// MainActivity.WaiteRemoteMonitor; MainActivity starts it with force once shown.
        /// </summary>
        public override void StartRemovedMonitor(MessageKeyType userKey, bool force, CallMode callMode)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (userKey == null) return;
                if (!force && NavigationUi.Instance.AppActivityMain == null)
                {
                    AppData.MonitorType = callMode;
                    MainActivity.WaiteRemoteMonitor = userKey;
                    return;
                }
                base.StartRemovedMonitor(userKey, force, callMode);
                AppData.MonitorSessionId = Call(AppData.Adress, false, true, callMode);
            });
        }
        #endregion

        #region Connection
        public override void RegisterServer(int expires, int retryTimes)
        {
            base.RegisterServer(expires, retryTimes);
            TryCatchMethod.ActionTryCatch(() =>
            {
                var sdk = SDK;
                if (sdk == null)
                {
                    ConnectionFailure(408);
                    return;
                }
                AddedToken("REGISTER");
                var result = sdk.registerServer(expires, retryTimes);
                if (result != 0)
                {
                    AddLog("registerServer failure:" + result.ToString(), LogsState.Diagnostic);
                    ConnectionFailure(408);
                }
            });
        }

        protected override bool SetUser(string domain, out string serverIp, Action action)
        {
            if (!base.SetUser(domain, out serverIp, action)) return false;
            if (AppData.SIPRegistered || UserSetting) return true;
            int result = -1;
            string ip = serverIp;
            TryCatchMethod.ActionTryCatch(() =>
            {
                var sip = SipValue;
                result = SDK.setUser(sip, sip, sip, RedundancyConnection.PasswordValue, ip, ip, RedundancyConnection.PortValue, "", 0, "", 0);
            });
            if (result != 0)
            {
                AddLog("setUser failure:" + result.ToString(), LogsState.Diagnostic);
                ConnectionFailure(408);
                return false;
            }
            UserSetting = true;
            return true;
        }

        /// <summary>
        /// A register refresh starts the connection check of the reconnection controller.
        /// </summary>
        protected override void RefreshRegisterEvent()
        {
            Connector.RefreshRegister();
        }

        /// <summary>
        /// The SIP register answer. The first one of a connection is followed by the register
        /// message (extention=register); refreshes only confirm the link. OnRegisterSuccessApp is
        /// what an app adds.
        /// </summary>
        public override void OnRegisterSuccess(string statusText, int statusCode, string sipMessage)
        {
            OnMainThread(() =>
            {
                TryCatchMethod.ActionTryCatch(() =>
                {
                    AppData.SIPRegistered = true;
                    AppData.InternetConnection = true;
                    base.OnRegisterSuccess(statusText, statusCode, sipMessage);
                    OnRegisterSuccessApp();
                    if (!AppData.SIPRegisterData)
                    {
                        MessageRegister();
                    }
                });
            });
        }

        partial void OnRegisterSuccessApp();

        public override void RefreshRegisterServer()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                var sdk = SDK;
                if (sdk == null) return;
                AddedToken("REGISTER");
                sdk.refreshRegistration(0);
            });
        }

        /// <summary>
        /// While a login screen is up it shows the failure itself; otherwise the connection is
        /// tried again.
        /// </summary>
        public override void OnRegisterFailure(string statusText, int statusCode, string sipMessage)
        {
            base.OnRegisterFailure(statusText, statusCode, sipMessage);
            TryCatchMethod.ActionTryCatch(() =>
            {
                AppData.SIPRegistered = false;
                if (!AppData.LoginActive)
                {
                    ConnectionFailure(statusCode);
                }
            });
        }

        /// <summary>
        /// Sends a check message; its failure (see SipBase) counts as a lost registration, its
        /// success hides the connection problem.
        /// </summary>
        public override void CheckServer()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (!AppData.SIPRegistered) return;
                var extentionValue = string.Empty;
                var extentionCode = SendMessageOutDialog("extention=check\r\n", ref extentionValue);
                if (extentionCode > 0 && !AppData.MessageSendingState.ContainsKey(extentionCode))
                {
                    AppData.MessageSendingState.Add(extentionCode, new MessageSendingStateType
                    {
                        ExtensionValue = extentionValue,
                        RequestId = 0,
                        CurrentTypeMessage = SendingType.Check
                    });
                }
            });
        }

        public override void AddToken(string token)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (string.IsNullOrEmpty(token) || token.Equals(DataValues.Instance.TokenValue)) return;
                DataValues.Instance.TokenValue = token;
                AddedDeviceToken = true;
                // The new token goes to the server with the next register.
                if (AppData.SIPRegistered)
                {
                    StartRefreshRegister();
                }
            });
        }

        void StopTimers()
        {
            StopWaiteServerAnswer();
            StopWaiteMessageRegister();
            StopTimerReconnect();
            StopWaiteConnect();
            StopWaiteSetUser();
            StopConnection();
            StopRefreshRegister();
            CheckServerTimerStop();
            TimerReconnectServerStop();
        }
        #endregion

        #region Logs
        public override string GetDataTimeNowStr()
        {
            return AppData.DataTimeNowStr;
        }

        public override bool LogEnable(LogsState state)
        {
            switch (state)
            {
                case LogsState.Error:
                    return Settings.ValueSetting(SwitchElemetnName.LogError);
                case LogsState.Send:
                    return Settings.ValueSetting(SwitchElemetnName.LogSendSignaling);
                case LogsState.Receive:
                    return Settings.ValueSetting(SwitchElemetnName.LogRecvSignaling);
                case LogsState.RTPStatistics:
                    return Settings.ValueSetting(SwitchElemetnName.LogSessionStatistics);
                default:
                    return Settings.ValueSetting(SwitchElemetnName.LogDiagnostic);
            }
        }

        protected override string GetTextLog
        {
            get
            {
                var text = base.GetTextLog;
                text += "Model: " + Build.Manufacturer + " " + Build.Model + "\n";
                text += "Android: " + Build.VERSION.Release + " (API " + ((int)Build.VERSION.SdkInt).ToString() + ")\n";
                text += "SIP ID: " + RedundancyConnection.SipValue + "\n";
                text += "Server: " + RedundancyConnection.IpAdressValue + ":" + RedundancyConnection.PortValue.ToString() + "\n";
                text += "____________\n\n";
                return text;
            }
        }

        string AllLogText
        {
            get
            {
                var text = new StringBuilder(GetTextLog);
                foreach (var log in AppData.LogsInfo.ToArray())
                {
                    text.Append(log.Date + " " + log.Message + "\n\n");
                }
                return text.ToString();
            }
        }

        public override void SendLogs()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                var intent = new Intent(Intent.ActionSend);
                intent.SetType("text/plain");
                intent.PutExtra(Intent.ExtraSubject, TextSubject);
                intent.PutExtra(Intent.ExtraText, AllLogText);
                NavigationUi.Instance.CurrentContext.StartActivity(Intent.CreateChooser(intent, TextSubject));
            });
        }

        public override bool SaveLogsToDownload()
        {
            var result = false;
            TryCatchMethod.ActionTryCatch(() =>
            {
                var folder = Android.OS.Environment.GetExternalStoragePublicDirectory(Android.OS.Environment.DirectoryDownloads).AbsolutePath;
                File.WriteAllText(Path.Combine(folder, LogName), AllLogText);
                result = true;
            });
            return result;
        }

        public override void ShowDeviceInfo()
        {
            ShowDialogOk(GetTextLog, null, Localize.CurrentLanguage.DeviceInfo);
        }
        #endregion
    }
}
