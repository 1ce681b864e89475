/*
 * Adapts a shared SIP base class to the SOS Android service by pairing callbacks with their
 * handlers. The base class's callbacks are forwarded to the app controllers, the service and the
 * notification code, while the PortSIP SDK object is created, configured and torn down here.
 * InitializeSIP builds the SDK, picks TLS or UDP and ports, and switches TLS profiles to UDP after
 * registration has failed for long enough. UnregisterSIP and unInitialize take it down again.
 * AppData.SIPInitialized is the shared flag that decides whether initialization runs and whether a
 * watchdog or broadcast restarts the app.
 */
using System;
using System.Linq;
using System.Net.Sockets;
using System.Timers;
using Android.Content;
using Android.OS;
using AndroidBase;
using AndroidX.AppCompat.App;
using PortSip;
using PortSIP;

namespace GartaRo
{
    public partial class SipControllerSOS : SipBase, SipInterface
    {
        public PortSipLib _portSIPSDK;
        /// <summary>
        /// Counts consecutive failed InitializeSIP attempts; it is reset to 0 on success, and once
        /// it exceeds 1 InitializeSIP restarts the app instead of waiting.
        /// </summary>
        int indexConnect;
        public PortSipLib PortSIPSDK
        {
            // Reading the SDK through this property while it is null also clears
            // AppData.SIPInitialized, so any caller that finds no SDK leaves the flag false; code
            // that must keep the flag intact uses the _portSIPSDK field instead.
            get
            {
                if (_portSIPSDK == null)
                {
                    AppData.SIPInitialized = false;
                }
                return _portSIPSDK;
            }
            set
            {
                _portSIPSDK = value;
            }
        }
        System.Timers.Timer _timer;
        /// <summary>
        /// Arms a one-shot 5-second watchdog; calling it again while a timer is pending does
        /// nothing, because _timer is only cleared when it fires or is stopped.
        /// </summary>
        public void StartTimer()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (_timer == null)
                {
                    _timer = new System.Timers.Timer(5 * 1000);
                    // Elapsed runs on a thread-pool thread, so the check is marshalled to the main
                    // thread before touching shared state.
                    _timer.Elapsed += new ElapsedEventHandler((object sender, ElapsedEventArgs e) =>
                    {
                        AndroidBase.MainThread.Work(() =>
                        {
                            // The field is read here rather than the property, so the check does
                            // not itself clear SIPInitialized; a null SDK while the flag still
                            // says initialized means the state is inconsistent, and the app
                            // schedules a full reconnect and exits the process with code 2.
                            if (_portSIPSDK == null && AppData.SIPInitialized == true && TRBOSOSService.Instance != null)
                            {
                                RestartApp.ReconnectFull(10, TRBOSOSService.Instance);
                                Java.Lang.JavaSystem.Exit(2);
                            }
                            // Clearing the reference after the one-shot fires lets a later
                            // StartTimer arm a fresh watchdog.
                            _timer = null;
                        });
                    });
                    // AutoReset false makes the timer fire once, not every 5 seconds.
                    _timer.AutoReset = false;
                    _timer.Start();
                }
            });


        }
        public void StopTimer()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (_timer != null)
                {
                    // Stop, then Close releases the timer, and nulling it allows StartTimer to
                    // create a new one.
                    _timer.Stop();
                    _timer.Close();
                    _timer = null;
                }
            });

        }
        protected override void ChechSettings()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                // Video is set to receive-only before the server data is saved and the location
                // service re-reads its mode.
                MainController.Instance.Settings.SetVideoCodecs(CallMode.CallModeVideoReceivOnly);
                DataValues.Instance?.SaveServerData();
                LocationService.Instance?.ChechSettings(MainController.Instance.Settings.GetSetLocationModeType);
            });
        }
        public override void WriteLine(string text)
        {
            Console.WriteLine(text);
        }
        public override void WaiteMessageRegister()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                // While a login is active, the protocol version is lowered by one before the
                // controller is told to wait for register.
                if (AppData.LoginActive)
                {
                    AppData.CurrentProtocolVersion -= 1;
                }
                MainController.Instance.WaiteMessageRegister();
            });
        }
        public override void MessageRegister()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                MainController.Instance.MessageRegister();
            });
        }
        public override void onInviteClosed(long sessionId, string sipMessage)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                // When the closed session is the monitor session, the id is reset to -1 and
                // loudspeaker playout is switched off before the base class does its own session
                // cleanup.
                if (sessionId == AppData.MonitorSessionId)
                {
                    AppData.MonitorSessionId = -1;
                    MainController.Instance.SessionVoice.SetLoudspeakerStatus(AudioDeviceType.StreamPlayout, false);
                }
                base.onInviteClosed(sessionId, sipMessage);
            });
        }

        public override void FileTransferAddData(DataSessionType dataSessionType, string chatId, OpenFileResultType attachments)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                // A null attachment adds nothing; if the chat id is unknown, AddData is still
                // called but with an empty list.
                if (attachments == null) return;
                var chat = AppData.GetChat(chatId);
                var openFileResults = new System.Collections.Generic.List<OpenFileResultType>();
                if (chat != null)
                {
                    // Each attachment added for a known chat gets a new request id from DataValues
                    // so the sender can match replies to it.
                    var requestId = GetRequestID;
                    openFileResults.Add(attachments);
                    openFileResults.Last().RequetId = requestId;
                }

                SendFile.Instance.AddData(dataSessionType, chatId, openFileResults, FileAttachmentType.Message, "");
            });
        }
        public override void AddLog(string message, LogsState logState)
        {
            EventManager.AddLog?.Invoke(message, logState);
        }
        public override void MuteVolume(long sessionId)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                MainController.Instance.SessionVoice.DynamicVolume(sessionId, 0);
            });
        }
        public override void DynamicVolume(long sessionId)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                MainController.Instance.SessionVoice.DynamicVolume(sessionId, MainController.Instance.PTT.VolumeValue);
            });
        }

        public override void DownloadUploadFailure(string reason, int code, long messageId)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                // Failures are only reported for the message currently being sent; failures for
                // any other message id are dropped.
                if(SendFileBase.CurrentProtocol.SendingMesageID == messageId)
                {
                    SendFile.Instance.SendMessageFailure(reason, code);
                }
            });
        }
        public override void DownloadUploadSuccess()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                SendFile.Instance.SendMessageSuccess();
            });
        }
        public override void InternetProblemHide(bool val)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                // When true, the periodic server check is stopped before the notification is
                // hidden.
                if (val == true)
                {
                    MainController.Instance.CheckServerTimerStop();
                }
                NotificationController.Instance.InternetProblemHide(val);
            });
        }

        public override void InternetProblemShow()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                NotificationController.Instance.InternetProblemShow(false);
            });
        }
        public override void onRegisterSuccess(string statusText, int statusCode, string sipMessage)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                // A successful register clears the failure start time that InitializeSIP uses to
                // decide when to fall back from TLS to UDP.
                RegisterSuccessTime = null;
                
                // TLS is detected from the raw register response: a Via line containing
                // "SIP/2.0/TLS" means the server answered over TLS, and the saved profile is only
                // rewritten when this differs from the profile's stored state.
                var tlsEnable = sipMessage.Contains("SIP/2.0/TLS");
                if (tlsEnable != RedundancyConnection.TLSState)
                {
                    MainController.Instance.SaveProfileType(tlsEnable, RedundancyConnection.ActiveProfileName, RedundancyConnection.IndexServer);
                }
                AppData.TLSEnable = tlsEnable;
            });


            // Push-token handling has its own try block, so a failure in the TLS check above does
            // not skip it, and base.onRegisterSuccess below always runs.
            TryCatchMethod.ActionTryCatch(() =>
            {
                var lines = ParseInfo.MessageStrParse(sipMessage);
                foreach (var item in lines)
                {
                    if (item.Contains("Push-Info"))
                    {
                        var pushToken = ParseInfo.ParseHash(item);
                        // The flag is sticky: it stays true once set, and otherwise becomes true
                        // when the hash sent by the server differs from the local one. Only the
                        // first Push-Info line is used.
                        MainController.Instance.AddedDeviceToken = MainController.Instance.AddedDeviceToken || MainController.Instance.HashValue.ToString() != pushToken;
                        break;
                    }
                }

                MainController.Instance.RemoveToken();
            });
            base.onRegisterSuccess(statusText, statusCode, sipMessage);
        }

        public override void OnRegisterFailureUpdate()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                // The server check timer is stopped before the connector handles the failure, so
                // the two do not run side by side.
                MainController.Instance.CheckServerTimerStop();
                MainController.Instance.Connector.OnRegisterFailureUpdate();
            });
        }
        protected override void CheckServerTimerStart()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                MainController.Instance.CheckServerTimerStart();
            });
        }

        public override void CheckState()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                MainController.Instance.Connector.CheckState();
            });
        }
        protected override void CheckServer()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                MainController.Instance.CheckServer();
            });
        }
        protected override void HangUp(long sessionId)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                MainController.Instance.HangUp(sessionId);
            });
        }
        public override long GetRequestID => DataValues.Instance.GetRequestID;
        public override void SetAudioBitrate(long sessionId)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                MainController.Instance.Settings.SetAudioBitrate(sessionId);
            });
        }
        public override void StartReconnect(bool val)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                // Reconnect is requested with a fixed 3000 argument.
                MainController.Instance.StartReconnect(val, 3000);
            });
        }
        public override void ShowDialogOk(string text, string title)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                MainController.Instance.ShowDialogOk(text, null, title, "");
            });
        }
        protected override void StopAudio()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                MainController.Instance.SessionVoice.StopAudio();
            });
        }
        public override void SendVideo(long sessionId)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                base.SendVideo(sessionId);
                // The base bookkeeping runs first, then sending is turned on through the service's
                // controller instance rather than through this object's SDK field directly.
                TRBOSOSService.Instance.Sip.PortSIPSDK.sendVideo(sessionId, true);
            });
        }
        public override void DisableSendVideo(long sessionId)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                base.DisableSendVideo(sessionId);


                TRBOSOSService.Instance.Sip.PortSIPSDK.sendVideo(sessionId, false);
            });
        }

        public override void onInviteConnected(long sessionId)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                base.onInviteConnected(sessionId);
                // Outgoing audio is muted on every connected call, and other playing audio is
                // stopped unless this session is the active PTT session.
                MainController.Instance.SessionVoice.MuteOutgoingSession(sessionId);
                if (AppData.PTTData.PTTSessionId != sessionId)
                {
                    StopAudio();
                }
            });
        }
        public override void UpdateVideo(long sessionId)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                
            });
        }
        public override int SetLicensKey()
        {
            var Key = "PORTSIP_LICENSE_KEY_PLACEHOLDER";
            // Returns -1 when there is no SDK; reading the property here also clears
            // AppData.SIPInitialized in that case.
            if (PortSIPSDK == null) return -1;
            return PortSIPSDK.setLicenseKey(Key);
        }
        protected override void ConfigChanged(RegisterServerType registerInfo)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                // The controller gets the new server info first, then location intervals are
                // updated, and finally the base class applies its own part.
                MainController.Instance.RegisterEventServer(registerInfo);
                LocationIntervalsChanged(registerInfo.registerlocationInterval, registerInfo.locationEmergencyInterval);
                base.ConfigChanged(registerInfo);
            });
        }
        /// <summary>
        /// Probes up to 1000 consecutive UDP ports by binding and closing a socket on each; the
        /// first one that binds is returned, and 0 means none was free. For example, with
        /// startingPort 5060 where 5060 and 5061 are taken, it returns 5062.
        /// </summary>
        public int GetAvailablePort(int startingPort)
        {
            for (var p = 0; p < 1000; p++)
                try
                {
                    var p2 = new UdpClient(startingPort + p);
                    p2.Close();
                    return startingPort + p;
                }
                catch
                {
                    continue;
                }
            return 0;
        }
        public override void SetVideoSettings()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                // Video is set to receive-only and the SDK's video options are applied from stored
                // values.
                MainController.Instance.Settings.SetVideoCodecs(CallMode.CallModeVideoReceivOnly);
                PortSIPSDK.setVideoDeviceId(1);
                PortSIPSDK.setVideoNackStatus(true);
                var height = DataValues.Instance.VideoSizeHeight;
                var width = DataValues.Instance.VideoSizeWidth;
                // The larger side is always passed first, so the resolution is landscape either
                // way: height 1280 and width 720 gives (1280, 720), and height 480 and width 640
                // gives (640, 480).
                if (height < width)
                {
                    PortSIPSDK.setVideoResolution(width, height);
                }
                else
                {
                    PortSIPSDK.setVideoResolution(height, width);
                }
                // An H.264 codec parameter is only set when one is stored.
                if (!string.IsNullOrEmpty(DataValues.Instance.VideoCodecParam))
                {
                    PortSIPSDK.setVideoCodecParameter(PortSIP.VIDEOCODEC_TYPE.VIDEO_CODEC_H264, DataValues.Instance.VideoCodecParam);
                }
                PortSIPSDK.setVideoBitrate(-1, DataValues.Instance.VideoBit);
                PortSIPSDK.setVideoFrameRate(-1, DataValues.Instance.VideoFrame);
            });
        }

        public override void AlarmChanged(bool state)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                // Repeating the current alarm state is a no-op; a real change re-applies settings
                // and restarts location intervals with the current normal and emergency times.
                if (AppData.AlarmActivated == state) return;
                AppData.AlarmActivated = state;
                ChechSettings();
                LocationIntervalsChanged(AppData.TimeLocation, AppData.TimeEmergencyLocation);
            });
        }
        public override void InitializeSIP()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                // The base-class hooks are rebound on every call, even when the SDK is already
                // initialized, since UnregisterSIP clears them.
                ConfigChangedAction = new Action<RegisterServerType>(ConfigChanged);
                RegisterAction = new Action<RegisterServerType>((RegisterServerType ev) =>
                {
                    ChechSettings();
                });
                AlarmChangedAction = new Action<bool>(AlarmChanged);
                AddDataDownloadAction = new Action<DataSessionType, string, OpenFileResultType>(FileTransferAddData);

                if (AppData.SIPInitialized == false)
                {
                    // TLS-to-UDP fallback: RegisterSuccessTime marks the first attempt since the
                    // last successful register (onRegisterSuccess nulls it). If TLS is in use and
                    // at least TimeTlsToUdp minutes have passed without success, the profile is
                    // saved as UDP and this attempt uses UDP.
                    var tlsEnable = RedundancyConnection.TLSState;
                    if (RegisterSuccessTime == null)
                    {
                        RegisterSuccessTime = AppData.DataTimeNow;
                    }
                    if (AppData.TLSEnable != null && tlsEnable == true)
                    {
                        var existTime = AppData.DataTimeNow - RegisterSuccessTime.Value;
                        if (existTime.TotalMinutes >= TimeTlsToUdp)
                        {
                            MainController.Instance.SaveProfileType(false, RedundancyConnection.ActiveProfileName, RedundancyConnection.IndexServer);
                            AppData.TLSEnable = false;
                            tlsEnable = false;
                        }
                    }
                    PortSIPSDK = new PortSipLib(TRBOSOSService.Instance, this);
                    var localIP = "0.0.0.0";
                    // The SIP port search starts at FirstVoIPValue, while RTP below starts one
                    // above it.
                    int localSIPPort = GetAvailablePort(MainController.Instance.FirstVoIPValue);
                    var pathLog = AndroidFileManager.GetFilePath("portsip", "", OpenFileType.Other, false, false);
                    bool enableLogs = MainController.Instance.Settings.ValueSetting(SwitchElemetnName.PortSipAllLogs);
                    bool enableLogsDebug = MainController.Instance.Settings.ValueSetting(SwitchElemetnName.PortSipDebugLogs);
                    bool enableLogsInfo = MainController.Instance.Settings.ValueSetting(SwitchElemetnName.PortSipInfoLogs);
                    bool enableLogsError = MainController.Instance.Settings.ValueSetting(SwitchElemetnName.PortSipErrorLogs);
                    // Logging is off unless the all-logs switch is on; then debug, info and error
                    // all on gives INFO level, and any other combination gives ERROR only.
                    PORTSIP_LOG_LEVEL enableLogsResult = PORTSIP_LOG_LEVEL.PORTSIP_LOG_NONE;
                    if (enableLogs == true)
                    {
                        if (enableLogsDebug == true && enableLogsInfo == true && enableLogsError == true)
                        {
                            enableLogsResult = PORTSIP_LOG_LEVEL.PORTSIP_LOG_INFO;
                        }
                        else
                        {
                            enableLogsResult = PORTSIP_LOG_LEVEL.PORTSIP_LOG_ERROR;
                        }
                    }

                    int returnValue = PortSIPSDK.initialize(
                                    tlsEnable ? TRANSPORT_TYPE.TRANSPORT_TLS : TRANSPORT_TYPE.TRANSPORT_UDP,
                                    localIP,
                                    localSIPPort,
                                    enableLogsResult,
                                    pathLog,
                                    6,
                                    MainController.Instance.AppName + " " + MainController.Instance.BundleVersion,
                                    0, //audioModule
                                    0, //videoModule
                                    "",
                                    "",
                                    false,
                                    ""


                                   );
                    // The license is applied right after initialize, whatever initialize returned.
                    SetLicense();
                    // No free port or a nonzero initialize result counts as a failure:
                    // indexConnect is raised and the rest of the setup is skipped, so
                    // SIPInitialized stays false and the retry logic below runs.
                    if (localSIPPort <= 0 || returnValue != 0)
                    {
                        indexConnect++;
                        return;
                    }

                    indexConnect = 0;
                    AppData.SIPInitialized = true;
                    // Media encryption follows the transport: SRTP is forced with TLS and disabled
                    // with UDP.
                    PortSIPSDK.setSrtpPolicy(tlsEnable ? SRTP_POLICY.SRTP_POLICY_FORCE : SRTP_POLICY.SRTP_POLICY_NONE);
                    PortSIPSDK.enableRport(true);
                    PortSIPSDK.enable3GppTags(false);
                    // Callback signaling is wrapped separately so an exception there does not
                    // abort the remaining configuration.
                    TryCatchMethod.ActionTryCatch(() =>
                    {
                        PortSIPSDK.enableCallbackSignaling(true, true);
                    });
                    SetVideoSettings();

                    PortSIPSDK.enableAutoCheckMwi(false);
                    bool qos = MainController.Instance.Settings.ValueSetting(SwitchElemetnName.Qos);
                    bool vhc = MainController.Instance.Settings.ValueSetting(SwitchElemetnName.VideoHardwareCodec);
                    // Handlers are reset to null before subscribing so repeated initializations do
                    // not stack duplicate handlers; each handler re-reads the setting and applies
                    // it to the SDK when the setting changes.
                    MainController.Instance.Settings.NewVideoHarwareCodec = null;
                    MainController.Instance.Settings.NewVideoHarwareCodec += () =>
                    {
                        vhc = MainController.Instance.Settings.ValueSetting(SwitchElemetnName.VideoHardwareCodec);
                        PortSIPSDK.enableVideoHardwareCodec(vhc, vhc);
                    };
                    MainController.Instance.Settings.NewQos = null;
                    MainController.Instance.Settings.NewQos += () =>
                    {
                        qos = MainController.Instance.Settings.ValueSetting(SwitchElemetnName.Qos);
                        PortSIPSDK.enableAudioQos(qos);
                        PortSIPSDK.enableVideoQos(qos);
                    };
                    PortSIPSDK.enableAudioQos(qos);
                    PortSIPSDK.enableVideoQos(qos);
                    PortSIPSDK.enableVideoHardwareCodec(vhc, vhc);
                    PortSIPSDK.setAudioSamples(20, 60);

                    // RTP uses the range starting one port above FirstVoIPValue and spanning 100
                    // ports; for example, FirstVoIPValue 5060 gives RTP ports 5061 to 5161.
                    var rtpStart = MainController.Instance.FirstVoIPValue + 1;
                    PortSIPSDK.setRtpPortRange(rtpStart, rtpStart + 64 + 4 + 32);
                    TryCatchMethod.ActionTryCatch(() =>
                    {
                        EventManager.AddLog?.Invoke("Initialize SIP", LogsState.Debug);
                    });
                }
                // Reached both when initialization failed and when it was skipped; after two
                // consecutive failures (indexConnect 2), a full reconnect with argument 5 is
                // scheduled through the service or the current UI context, and otherwise the
                // controller just waits to connect.
                if (AppData.SIPInitialized == false)
                {
                    if (indexConnect > 1)
                    {
                        if (TRBOSOSService.Instance != null)
                            RestartApp.ReconnectFull(5, TRBOSOSService.Instance);
                        else
                            RestartApp.ReconnectFull(5, NavigationUi.Instance.CurrentContext);
                    }
                    else
                    {
                        MainController.Instance.WaiteConnect();
                    }
                }
            });

        }
        /// <summary>
        /// Explicit interface members that forward straight to the base class, so callers holding
        /// the SipInterface reach the base logic.
        /// </summary>
        void SipInterface.LockInvite()
        {
            base.LockInvite();
        }
        void SipInterface.CreateSession(long sessionId)
        {
            base.CreateSession(sessionId);
        }
        void SipInterface.HungUpAllSession()
        {
            base.HungUpAllSession();
        }
        void SipInterface.RemoveSession(long sessionId)
        {
            base.RemoveSession(sessionId);
        }

        bool SipInterface.SessionsContains(long sessionID)
        {
            return base.SessionsContains(sessionID);
        }
        void SipInterface.StopLockInvite()
        {
            base.StopLockInvite();
        }
        public void UnregisterSIP()
        {
            // Teardown is split into two guarded blocks, so a failure while hanging up calls does
            // not prevent unregistering and uninitializing the SDK.
            TryCatchMethod.ActionTryCatch(() =>
            {
                TryCatchMethod.ActionTryCatch(() =>
                {
                    EventManager.AddLog?.Invoke("Unregister SIP sip controller", LogsState.Debug);
                });
                MainController.Instance.CheckServerTimerStop();
                SendFile.Instance.CloseAll();
                // Clearing the hooks stops config, register, alarm and download events from
                // reaching this controller while it is going down.
                ConfigChangedAction = null;
                RegisterAction = null;
                AlarmChangedAction = null;
                AddDataDownloadAction = null;

                if (PortSIPSDK != null)
                {
                    // Each session is put on hold through the SDK before all sessions are hung up;
                    // a hold failure on one session does not stop the others.
                    foreach (var session in Sessions)
                    {
                        TryCatchMethod.ActionTryCatch(() =>
                        {
                            PortSIPSDK.hold(session.Key);
                        });
                    }
                }
                HungUpAllSession();
            });
            TryCatchMethod.ActionTryCatch(() =>
            {


                if (AppData.SIPInitialized && PortSIPSDK != null)
                {
                    // The flags are cleared before unregistering, and unRegisterServer and
                    // unInitialize each have their own try, so the SDK is still uninitialized and
                    // released even if unregistering throws.
                    AppData.SIPInitialized = false;
                    AppData.SIPRegistered = false;
                    AppData.AlarmActivated = false;
                    TryCatchMethod.ActionTryCatch(() =>
                    {
                        PortSIPSDK.unRegisterServer(0);
                    });
                    TryCatchMethod.ActionTryCatch(() =>
                    {
                        PortSIPSDK.unInitialize();
                        PortSIPSDK = null;
                    });
                }
                // Location is stopped, the flags are reset and the SSRC table is cleared whether
                // or not an SDK existed.
                LocationStop();
                AppData.SIPRegistered = false;
                AppData.SIPInitialized = false;
                AndroidBase.SSRC.ClearSSRC();


            });
        }
        /// <summary>
        /// SDK level 23 is Android 6.0, so this is true only on older versions.
        /// </summary>
        public override bool AndroidLess6 => (int)Build.VERSION.SdkInt < 23;
        public override void unInitialize()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                base.unInitialize();
                // Assigning null does not go through the getter's null check, so SIPInitialized
                // still shows whether the SDK had been running; if it had, a restart broadcast is
                // sent before the flag is cleared.
                PortSIPSDK = null;
                if (AppData.SIPInitialized == true)
                {
                    TRBOSOSService.Instance?.SendBroadcast(StopServiceReceiver.RestartAppIntent);
                }

                AppData.SIPInitialized = false;
            });
        }
        public override int RejectCall(long sessionId, int code)
        {
            try
            {

                System.Console.WriteLine(string.Format("sessionId sessionId={0}", sessionId));
                // The SDK result is returned after the base class records the rejection; any
                // exception is logged with its stack trace and gives -1.
                var result = PortSIPSDK.rejectCall(sessionId, code);
                base.RejectCall(sessionId, code);
                return result;
            }
            catch (Exception ex)
            {
                var resultText = ex.StackTrace;
                EventManager.AddLog?.Invoke(resultText, LogsState.Normal);
                return -1;
            }
        }
        public override int AnswerCall(long sessionId, bool videoCall)
        {
            try
            {
                long msgId = 0;

                System.Console.WriteLine(string.Format("AnswerCall sessionId={0}", sessionId));

                // When SSRC support is on, a random SSRC is stored for the session and sent in a
                // custom header for this answer; the header is removed again after answerCall, so
                // it only affects this answer.
                if (AndroidBase.SSRC.SSRCSupport == true)
                {
                    var ssrc = AndroidBase.SSRC.RandomSSRC;
                    AndroidBase.SSRC.InsertSSRCValue(sessionId, ssrc);
                    msgId = TRBOSOSService.Instance.Sip.PortSIPSDK.addSipMessageHeader(sessionId, "INVITE", 2, "mobile-extention.ssrc", ssrc.ToString());
                }
                var res = PortSIPSDK.answerCall(sessionId, videoCall);
                // The channel output volume scaling is set to 0 right after answering.
                PortSIPSDK.setChannelOutputVolumeScaling(sessionId, 0);


                // A non-negative result means the answer succeeded: PTT talk is turned off, and if
                // the Lock setting is on the app is brought to the front.
                if (res >= 0)
                {
                    MainController.Instance.SessionVoice.PTTTalk = false;

                    if (MainController.Instance.Settings.ValueSetting(SwitchElemetnName.Lock) == true)
                    {
                        TRBOSOSService.Instance.OpenApp("", "");
                    }
                }
                System.Console.WriteLine(string.Format("AnswerCall sessionId={0}", sessionId));
                if (AndroidBase.SSRC.SSRCSupport == true)
                {
                    TRBOSOSService.Instance.Sip.PortSIPSDK.removeAddedSipMessageHeader((int)msgId);
                }
                return res;
            }
            catch (Exception ex)
            {
                var resultText = ex.StackTrace;
                EventManager.AddLog?.Invoke(resultText, LogsState.Normal);
                return -1;
            }
        }

        public override void EnableAudioStreamCallback(long sessionId)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                // The RTP and audio-stream callbacks are enabled in separate guarded blocks, so if
                // one fails the other is still enabled; RTP is tapped in both directions but audio
                // only on receive.
                PortSIPSDK.enableRtpCallback(sessionId, 0, PortSIP.DIRECTION_MODE.DIRECTION_SEND_RECV);
            });
            TryCatchMethod.ActionTryCatch(() =>
            {
                PortSIPSDK.enableAudioStreamCallback(sessionId, true, PortSIP.DIRECTION_MODE.DIRECTION_RECV);
            });
        }
        public override void EnableVideoStreamCallback(long sessionId)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                PortSIPSDK.enableVideoStreamCallback(sessionId, PortSIP.DIRECTION_MODE.DIRECTION_RECV);
            });
        }
        protected override void MainThread(Action method)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                // Base-class work that needs the UI thread is dispatched through
                // AndroidBase.MainThread, with exceptions caught.
                AndroidBase.MainThread.Work(method);
            });
        }
    }
}
