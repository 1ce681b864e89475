/*
 * Adapts the PortSIP SDK callback interface to the app by turning each SDK event into AppData
 * updates and EventManager notifications. Incoming signaling is sorted by its CSeq header: OPTIONS
 * replies go to RedundancyConnection, INVITE traffic goes to ParseInfo, and MESSAGE bodies are
 * decoded and passed to ParseInfo.InputMessage. Call callbacks (incoming, answered, connected,
 * failure, closed) keep ParseInfo.ListInviteInfo entries and the Sessions map in step. Each
 * session in Sessions has an 8-second one-shot watchdog, and received RTP packets keep it alive.
 * Out-of-dialog message results are matched by message id to AppData.MessageSendingState and
 * dispatched by SendingType, while most virtual members are empty hooks for platform subclasses.
 */
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Threading;
using System.Globalization;
using System.Linq;
using System;
using System.Text;

    //* Some implementations of the SDK interface
    public class SipBase : PortSIP.IPortSIPEvents
    {
        #region Переменные

        /// <summary>
        /// Static one-shot flag: onInviteConnected reads it, resets it to false and raises
        /// OnInviteIncomingEvent once for the session that just connected.
        /// </summary>
        public static bool OnInviteIncomingBool = false;
        /// <summary>
        /// Время успешной регистрации
        /// </summary>
        public static DateTime? RegisterSuccessTime = null;
        /// <summary>
        /// True while an answered PTT invite is locked. LockInvite sets it, the 2000 ms timer
        /// callback resets it, and StopLockInvite resets it at once.
        /// </summary>
        protected bool Locked = false;
        /// <summary>
        /// Set by InitializeSIP and reset by unInitialize; the base class itself does nothing else
        /// with it.
        /// </summary>
        protected bool _initialize;
        /// <summary>
        /// The single one-shot timer behind LockInvite. StopLockInvite disposes it and sets it to
        /// null, so at most one lock timer is alive at a time.
        /// </summary>
        protected Timer _timerInvite;

        /// <summary>
        /// Per-call liveness records keyed by SDK session id. State is set true by received RTP
        /// traffic, and TimeState is an 8000 ms one-shot watchdog that SessionTimerElapsed re-arms.
        /// Entries are added by CreateSession and dropped by RemoveSession, and timer callbacks
        /// read the map from thread-pool threads, so it is a concurrent dictionary.
        /// </summary>
        public ConcurrentDictionary<long, SessionStateType> Sessions = new ConcurrentDictionary<long, SessionStateType>();
        #endregion

        #region Обработчики событий

        #region Подписки

        /// <summary>
        /// Static backing store for the handler currently subscribed through RegisterAction, so it
        /// is shared by every SipBase instance.
        /// </summary>
        protected static Action<RegisterServerType> _registerAction;
        /// <summary>
        /// Write-only property that swaps subscriptions. Assigning unhooks the previously stored
        /// handler from EventManager.RegisterEvent before hooking the new one, so assigning the
        /// same or a different handler again replaces it rather than stacking duplicates. Assigning
        /// null only unsubscribes.
        /// </summary>
        protected static Action<RegisterServerType> RegisterAction
        {
            set
            {
                if (_registerAction != null)
                {
                    EventManager.RegisterEvent -= _registerAction;

                }
                if (value != null)
                {
                    EventManager.RegisterEvent += value;
                }

                // Stored after the +=/-= steps so that the next assignment knows which handler to
                // remove.
                _registerAction = value;
            }
        }

        /// <summary>
        /// Backing store for AlarmChangedAction, static and shared like the other subscription
        /// fields.
        /// </summary>
        protected static Action<bool> _alarmChangedAction;
        /// <summary>
        /// Same replace-on-assign pattern, applied to EventManager.AlarmChanged.
        /// </summary>
        protected static Action<bool> AlarmChangedAction
        {
            set
            {
                if (_alarmChangedAction != null)
                {
                    EventManager.AlarmChanged -= _alarmChangedAction;
                }
                if (value != null)
                {
                    EventManager.AlarmChanged += value;
                }

                _alarmChangedAction = value;
            }
        }

        /// <summary>
        /// Backing store for the handler hooked to EventManager.AddDataDownloadAction.
        /// </summary>
        protected static Action<DataSessionType, string, OpenFileResultType> _addDataDownload;
        /// <summary>
        /// Replace-on-assign subscription to EventManager.AddDataDownloadAction. That is the same
        /// event the message-success path raises with DataSessionType.Upload when a message is
        /// first marked sent.
        /// </summary>
        protected static Action<DataSessionType, string, OpenFileResultType> AddDataDownloadAction
        {
            set
            {
                if (_addDataDownload != null)
                {
                    EventManager.AddDataDownloadAction -= _addDataDownload;
                }
                if (value != null)
                {
                    EventManager.AddDataDownloadAction += value;
                }

                _addDataDownload = value;
            }
        }

        /// <summary>
        /// Backing store for the handler hooked to EventManager.ConfigChanged.
        /// </summary>
        protected static Action<RegisterServerType> _configChangedAction;
        /// <summary>
        /// Replace-on-assign subscription to EventManager.ConfigChanged, following the same steps
        /// as RegisterAction.
        /// </summary>
        protected static Action<RegisterServerType> ConfigChangedAction
        {
            set
            {
                if (_configChangedAction != null)
                {
                    EventManager.ConfigChanged -= _configChangedAction;
                }
                if (value != null)
                {
                    EventManager.ConfigChanged += value;
                }

                _configChangedAction = value;
            }
        }
        #endregion

        /// <summary>
        /// Изменение параметров конфигурации
        /// </summary>
        /// <param name="registerInfo">информация с сервера</param>
        protected virtual void ConfigChanged(RegisterServerType registerInfo)
        {
            // Applies a configuration pushed by the server. Each step compares or reacts
            // independently, so a change in one field triggers only its own follow-up.
            TryCatchMethod.ActionTryCatch(() =>
            {
                // Both location intervals are copied and ChechSettings is called only when at
                // least one of them differs. A config that repeats the current intervals therefore
                // does not re-run the settings hook.
                if (AppData.TimeLocation != registerInfo.registerlocationInterval ||
                    AppData.TimeEmergencyLocation != registerInfo.locationEmergencyInterval)
                {
                    AppData.TimeLocation = registerInfo.registerlocationInterval;
                    AppData.TimeEmergencyLocation = registerInfo.locationEmergencyInterval;
                    ChechSettings();
                }


                // Beacon support is started only when both values are positive. For example,
                // indoorInterval 30 with beaconCount 0 takes the else branch, so
                // InitControllerBeacons is not called and ServiceServer is reported as false.
                if (registerInfo.indoorInterval > 0 && registerInfo.beaconCount > 0)
                {
                    InitControllerBeacons();
                    EventManager.BeaconState?.Invoke(BeaconHardware.ServiceServer, true);
                }
                else
                {
                    EventManager.BeaconState?.Invoke(BeaconHardware.ServiceServer, false);
                }

                // The Update beacon state is raised as true on every config change, whichever
                // branch ran above.
                EventManager.BeaconState?.Invoke(BeaconHardware.Update, true);
                // All beacon radios are refreshed only when the location type actually changes,
                // after the new type has been stored.
                if (AppData.CurrentLocationType != registerInfo.currentLocationType)
                {
                    AppData.CurrentLocationType = registerInfo.currentLocationType;
                    ParseInfo.RefreshAllBeaconsRadio();
                }

                // The server home group is reapplied from registerInfo on every call, whether or
                // not anything else changed.
                AppData.SetServerHomeGoup(registerInfo);
                // For the MobileClient app, when the current register service has LW set to false,
                // LWAction is raised with session 0 and LWStateType.Stop.
                if (AppData.CurrentApp == AppType.MobileClient && !AppData.CurrentRegisterService.LW)
                {
                    EventManager.LWAction?.Invoke(0, LWStateType.Stop);
                }
            });
        }
        /// <summary>
        /// Hook called from ConfigChanged after the location intervals change; empty in the base
        /// class.
        /// </summary>
        protected virtual void ChechSettings()
        {
        }

        /// <summary>
        /// Hook called from ConfigChanged when the server reports both an indoor interval and a
        /// beacon count above zero; empty here.
        /// </summary>
        protected virtual void InitControllerBeacons()
        {
        }

        /// <summary>
        /// Событие ошибки отправки сообщения
        /// </summary>
        /// <param name="sessionId">идентификатор сессии</param>
        /// <param name="messageId">идентификатор сообщения</param>
        /// <param name="reason">Ответ сервера</param>
        /// <param name="code">код сообщения об оошибке</param>
        public virtual void onSendMessageFailure(long sessionId, long messageId, string reason, int code)
        {

            // Forwarded only when something is subscribed; otherwise the failure is dropped
            // silently.
            if (EventManager.OnSendMessageFailureEvent != null)
            {
                EventManager.OnSendMessageFailureEvent(sessionId, messageId, reason, code);
            }
        }

        /// <summary>
        /// Событие ошибки отправки сообщения
        /// </summary>
        /// <param name="sessionId">идентификатор сессии</param>
        /// <param name="messageId">идентификатор сообщения</param>
        /// <param name="reason">Ответ сервера</param>
        /// <param name="code">код сообщения об оошибке</param>
        /// <param name="sipMessage">sipMessage</param>
        public virtual void onSendMessageFailure(long sessionId, long messageId, string reason, int code, string sipMessage)
        {
            // The overload that carries the raw SIP message discards it and reuses the
            // four-argument handler, so subclasses need to override only one of them.
            onSendMessageFailure(sessionId, messageId, reason, code);
        }

        /// <summary>
        /// Событие успешной отправки сообщения
        /// </summary>
        /// <param name="sessionId">идентификатор сессии</param>
        /// <param name="messageId">идентификатор сообщения</param>
        public virtual void onSendMessageSuccess(long sessionId, long messageId)
        {
            // Forwarded only when a subscriber exists; no session bookkeeping happens here.
            if (EventManager.OnSendMessageSuccessEvent != null)
            {
                EventManager.OnSendMessageSuccessEvent(sessionId, messageId);
            }
        }

        /// <summary>
        /// Событие успешной отправки сообщения
        /// </summary>
        /// <param name="sessionId">идентификатор сессии</param>
        /// <param name="messageId">идентификатор сообщения</param>
        /// <param name="sipMessage">sipMessage</param>
        public virtual void onSendMessageSuccess(long sessionId, long messageId, string sipMessage)
        {
            // Raw-message overload that drops sipMessage and delegates to the two-argument
            // handler.
            onSendMessageSuccess(sessionId, messageId);
        }

        /// <summary>
        /// событие отправки сигнальных сообщений в рамках установленной сессии.
        /// </summary>
        /// <param name="sessionId">идентификатор сессии</param>
        /// <param name="signaling">сигнальное сообщение</param>
        public virtual void onSendingSignaling(long sessionId, string signaling)
        {
            // Outgoing signaling is logged as Send and handed to ParseInfo.OutPutMessage with its
            // session id. Null or empty text is ignored before either step.
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (string.IsNullOrEmpty(signaling))
                    return;

                AddLog(signaling, LogsState.Send);
                ParseInfo.OutPutMessage(signaling, sessionId);
            });
        }


        /// <summary>
        /// событие, вызываемое при получении пакета RTP во время сеанса.
        /// </summary>
        /// <param name="sessionId">идентификатор сессии</param>
        /// <param name="isAudio">isAudio</param>
        /// <param name="RTPPacket">пакет RTP</param>
        public void onReceivedRTPPacket(long sessionId, bool isAudio, byte[] RTPPacket, int packetSize)
        {
            // Every received RTP packet, whether audio or video, only refreshes liveness for its
            // session; the packet bytes are never inspected.
            OnReceivePacket(sessionId);
        }

        /// <summary>
        /// инициализация SIP
        /// </summary>
        public virtual void InitializeSIP()
        {
            // The base class only raises the flag; subclasses perform the real SDK setup.
            _initialize = true;
        }

        /// <summary>
        /// Alarm Changed
        /// </summary>
        /// <param name="state">state</param>
        public virtual void AlarmChanged(bool state)
        {

        }

        /// <summary>
        /// Empty hook for video configuration in subclasses.
        /// </summary>
        public virtual void SetVideoSettings()
        {

        }

        /// <summary>
        /// receive signaling messages during the session.
        /// </summary>
        public virtual void onReceivedSignaling(long sessionId, string signaling)
        {
            // Central dispatcher for received signaling. OPTIONS and INVITE traffic is handled
            // first and returns early; the remaining steps need AppData.SIPInitialized.
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (string.IsNullOrEmpty(signaling))
                    return;

                // Trimming writes back into the captured signaling variable, so every later check
                // works on the trimmed text. It runs in its own ActionTryCatch, separate from
                // logging the message as Receive.
                TryCatchMethod.ActionTryCatch(() => { signaling = signaling.Trim(); AddLog(signaling, LogsState.Receive); });
                // The message is split into a list whose first element is read below as the start
                // line, and which is searched for header values such as CSeq and Content-Type.
                List<string> list = ParseInfo.MessageStrParse(signaling);
                // The CSeq value is cleaned of extra symbols before the method names are matched
                // against it.
                string cseq = ParseInfo.ClearSymbols(ParseInfo.ParseCallInfo(list, "CSeq"));
                // OPTIONS replies are handled before the SIPInitialized check, so redundancy
                // probes still work before SIP is fully up. An OK start line reports success with
                // TLS taken from Constants.SipTLS being present. A switch start line reports
                // success with TLS taken from Constants.SipSwitchTLS. Any other start line reports
                // failure with a null TLS flag.
                if (cseq.Contains(Commands.Options))
                {
                    string first = list[Constants.Zero];
                    if (first.Contains(Commands.OptionsOk))
                    {
                        RedundancyConnection.ReceiveOptions(cseq, true, signaling.Contains(Constants.SipTLS));
                    }
                    else if (first.Contains(Commands.OptionsSwith))
                    {
                        bool isTLS = signaling.Contains(Constants.SipSwitchTLS);
                        RedundancyConnection.ReceiveOptions(cseq, true, isTLS);
                    }
                    else
                    {
                        RedundancyConnection.ReceiveOptions(cseq, false, null);
                    }
                    return;
                }
                else if (cseq.Contains(Commands.Invite))
                {
                    ParseInfo.ParseInviteReceive(signaling, list, sessionId, cseq);
                    return;
                }

                // All handling below, including message bodies and connection-state tracking, is
                // skipped until SIP is initialized.
                if (!AppData.SIPInitialized)
                    return;


                // Signaling with session id Constants.Zero is not tied to a call, and its status
                // lines are checked here.
                if (sessionId == Constants.Zero)
                {
                    // While a RegisterUserSuccess subscriber exists, only text containing
                    // Constants.Accepted is forwarded to it. The 403 and 608 branches below hang
                    // off this check as else-if, so they are skipped entirely while someone is
                    // subscribed.
                    if (EventManager.RegisterUserSuccess != null)
                    {
                        if (signaling.IndexOf(Constants.Accepted, StringComparison.Ordinal) != Constants.MinusOne)
                        {
                            EventManager.RegisterUserSuccess?.Invoke(signaling);
                        }
                    }
                    else if (signaling.IndexOf("SIP/2.0 403", StringComparison.Ordinal) != -1)
                    {
                        // A 403 starts a reconnect only when no login is in progress, so an
                        // interactive login is not restarted. The server holds no registration of
                        // the client, so what is sent meanwhile waits for the register.
                        if (!AppData.LoginActive)
                        {
                            AppData.SIPRegistered = false;
                            StartReconnect();
                        }
                    }
                    else if (signaling.IndexOf("SIP/2.0 608", StringComparison.Ordinal) != -1)
                    {
                        EventManager.UserDisabled?.Invoke();
                    }
                }

                // The MESSAGE method is matched case-insensitively by lower-casing both sides. The
                // body is taken as everything after the first blank line, "\r\n\r\n", which ends
                // the headers.
                if (cseq.ToLower().Contains(Commands.Message.ToLower()))
                {
                    string separastor = "\r\n\r\n";
                    int start = signaling.IndexOf(separastor);
                    // The separator is four characters long, so a blank line found at index 120
                    // gives a body start of 124.
                    start = start + separastor.Length;
                    TryCatchMethod.ActionTryCatch(() =>
                    {
                        // Server time correction runs only when SIPRegisterData is set and the
                        // protocol version is 28 or higher. The TS value is taken as milliseconds
                        // from AppData.Jan1st1970, and a result whose year is 2000 or earlier is
                        // ignored. CorrectTime is local UTC minus server time, so a server clock
                        // 1500 ms behind the device gives +1500.
                        if (AppData.SIPRegisterData && AppData.CurrentProtocolVersion >= 28)
                        {
                            long ts = ParseInfo.ParseTSMessage(list);
                            if (ts > Constants.Zero)
                            {
                                DateTime dateTimeTs = AppData.Jan1st1970 + TimeSpan.FromMilliseconds(ts);
                                if (dateTimeTs.Year > 2000)
                                {
                                    AppData.CorrectTime = (DateTime.UtcNow - dateTimeTs).TotalMilliseconds;
                                }
                            }
                        }
                    });

                    // The body runs from start to the end of the trimmed signaling.
                    Int32 len = signaling.Length - start;
                    string body = signaling.Substring(start, len);
                    // When the Content-Type value equals Commands.Base64 (ignoring case), the body
                    // is base64-decoded and read as UTF-8 before it is passed on. Any other or
                    // missing content type passes the raw body. Convert.FromBase64String throws
                    // FormatException on invalid base64.
                    string b64 = ParseInfo.ClearSymbols(ParseInfo.ParseCallInfo(list, Commands.ContentType));
                    if (!string.IsNullOrEmpty(b64) && b64.Equals(Commands.Base64, StringComparison.OrdinalIgnoreCase))
                    {
                        var bytes = Convert.FromBase64String(body);
                        ParseInfo.InputMessage(Encoding.UTF8.GetString(bytes, Constants.Zero, bytes.Length), sessionId, list, cseq);
                    }
                    else
                    {
                        ParseInfo.InputMessage(body, sessionId, list, cseq);
                    }
                }

                // Connection health is tracked only while SIP is both initialized and registered,
                // and this step runs for every message that reaches this point, MESSAGE traffic
                // included.
                if (AppData.SIPInitialized && AppData.SIPRegistered)
                {
                    // Text containing Commands.ServerProblem shows the internet-problem UI and
                    // triggers CheckState, taking priority over the recovery check below.
                    if (signaling.IndexOf(Commands.ServerProblem, StringComparison.Ordinal) != Constants.MinusOne)
                    {
                        InternetProblemShow();
                        CheckState();
                    }
                    else if (!AppData.InternetConnection)
                    {
                        // While the connection is marked lost, any text containing a 200 OK
                        // restores InternetConnection and raises ConnectionRestored once, because
                        // the flag is true afterwards.
                        if (!string.IsNullOrEmpty(signaling) && signaling.Contains(Commands.Ok200))
                        {
                            AppData.InternetConnection = true;
                            EventManager.ConnectionRestored?.Invoke();
                        }
                    }
                }

            });
        }

        /// <summary>
        /// организовать встречный аудиопоток
        /// </summary>
        /// <param name="sessionId">идентификатор сессии</param>
        public virtual void EnableAudioStreamCallback(long sessionId)
        {

        }

        /// <summary>
        /// организовать встречный видеопоток
        /// </summary>
        /// <param name="sessionId">идентификатор сессии</param>
        public virtual void UpdateVideo(long sessionId)
        {

        }

        /// <summary>
        /// Send Video
        /// </summary>
        /// <param name="sessionId">идентификатор сессии</param>
        public virtual void SendVideo(long sessionId)
        {
            // Ids of zero or below are ignored. Otherwise the ListInviteInfo entry for the session
            // must already exist, because the indexer is used directly.
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (sessionId <= Constants.Zero)
                    return;

                ParseInfo.ListInviteInfo[sessionId].SendVideo = true;
            });
        }

        /// <summary>
        /// Disable Send Video
        /// </summary>
        /// <param name="sessionId">идентификатор сессии</param>
        public virtual void DisableSendVideo(long sessionId)
        {
            // Reverse of SendVideo: clears the flag and keeps the same guard on non-positive ids.
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (sessionId <= Constants.Zero)
                    return;

                ParseInfo.ListInviteInfo[sessionId].SendVideo = false;
            });
        }

        /// <summary>
        /// организовать встречный видеопоток
        /// </summary>
        /// <param name="sessionId">идентификатор сессии</param>
        public virtual void EnableVideoStreamCallback(long sessionId)
        {

        }

        /// <summary>
        /// событие, которое происходит, когда звонок подключен(со своей стороны)
        /// </summary>
        /// <param name="sessionId">идентификатор сессии</param>
        public virtual void onInviteConnected(long sessionId)
        {
            // Runs when a call becomes connected, in a fixed order: log, set the audio bitrate,
            // mark the entry Connected, optionally start video, consume the incoming flag, enable
            // audio, raise InviteConnected and finally start or restart the session watchdog.
            TryCatchMethod.ActionTryCatch(() =>
            {
                WriteLine("onInviteConnected:" + sessionId.ToString(CultureInfo.InvariantCulture));
                SetAudioBitrate(sessionId);
                if (ParseInfo.ListInviteInfo.ContainsKey(sessionId))
                {
                    ParseInfo.ListInviteInfo[sessionId].Connected = true;
                    // The video steps run only when private video calls are enabled on the
                    // register service and the session mode is videoCall or videoMonitor. The
                    // order is: enable the incoming video stream, set SendVideo, then call
                    // UpdateVideo.
                    if (AppData.CurrentRegisterService.PrivateVideoCall)
                    {
                        if (ParseInfo.ListInviteInfo[sessionId].CurrentMode == CallMode.videoCall ||
                        ParseInfo.ListInviteInfo[sessionId].CurrentMode == CallMode.videoMonitor)
                        {
                            EnableVideoStreamCallback(sessionId);
                            SendVideo(sessionId);
                            UpdateVideo(sessionId);
                        }
                    }
                }

                if (OnInviteIncomingBool)
                {
                    OnInviteIncomingBool = false;
                    EventManager.OnInviteIncomingEvent?.Invoke(sessionId);
                }

                EnableAudioStreamCallback(sessionId);
                EventManager.InviteConnected?.Invoke(sessionId);
                // CreateSession comes last. When AnswerCall already created the session, this only
                // restarts its 8-second watchdog.
                CreateSession(sessionId);
            });
        }

        /// <summary>
        /// The license result decides which warning dialog appears. -60087 logs and shows the trial
        /// warning, -60086 shows the wrong-key warning and logs the code, and any other value is
        /// silent. The base SetLicensKey returns -1, so no dialog appears unless a subclass
        /// overrides it.
        /// </summary>
        protected void SetLicense()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                int retVal = SetLicensKey();
                if (retVal == -60087)
                {
                    WriteLine($"LICENSE  ERROR_CODES.ECoreTrialVersionLicenseKey");
                    ShowDialogOk("This trial version SDK just allows short conversation, you can't heairng anyting after 2-3 minutes, contact us: sales@portsip.com to buy official version.", "Warning");
                }
                else if (retVal == -60086)
                {
                    ShowDialogOk("The wrong license key was detected, please check with sales@portsip.com or support@portsip.com", "Warning");
                    WriteLine($"setLicenseKey failure ErrorCode = {retVal}");
                }
            });
        }

        /// <summary>
        /// Connekt failure
        /// </summary>
        /// <param name="sessionId">идентификатор сессии</param>
        /// <param name="reason">Ответ на событие</param>
        /// <param name="code">код сообщения об ошибке</param>
        public virtual void onInviteFailure(long sessionId, string reason, int code)
        {
            // Logged before the guarded block, so the line is written even if a later step throws.
            WriteLine("onInviteFailure:" + sessionId.ToString(CultureInfo.InvariantCulture));
            TryCatchMethod.ActionTryCatch(() =>
            {
                // A failed invite on the current PTT session also releases the invite lock.
                if (AppData.PTTData.PTTSessionId == sessionId)
                    StopLockInvite();

                // InviteFailure is raised before RemoveSession, so subscribers still find the
                // session in Sessions.
                EventManager.InviteFailure?.Invoke(sessionId, reason, code);
                RemoveSession(sessionId);
            });
        }

        /// <summary>
        /// Connekt Failure
        /// </summary>
        /// <param name="sessionId">идентификатор сессии</param>
        /// <param name="reason">Ответ на событие</param>
        /// <param name="code">код сообщения об ошибке</param>
        /// <param name="sipMessage">sipMessage</param>
        public virtual void onInviteFailure(long sessionId, string reason, int code, string sipMessage)
        {
            // Drops sipMessage and continues into the three-argument handler, which does the real
            // work.
            onInviteFailure(sessionId, reason, code);
        }

        /// <summary>
        /// Failure
        /// </summary>
        /// <param name="sessionId">идентификатор сессии</param>
        /// <param name="callerDisplayName">callerDisplayName</param>
        /// <param name="caller">caller</param>
        /// <param name="calleeDisplayName">calleeDisplayName</param>
        /// <param name="callee">callee</param>
        /// <param name="reason">Ответ сервера</param>
        /// <param name="code">код сообщения об оошибке</param>
        /// <param name="sipMessage">sipMessage</param>
        public virtual void onInviteFailure(long sessionId, string callerDisplayName, string caller, string calleeDisplayName, string callee, string reason, int code, string sipMessage)
        {
            // The SDK's full overload keeps only the session, reason, code and raw message and
            // passes them down the overload chain.
            onInviteFailure(sessionId, reason, code, sipMessage);
        }

        /// <summary>
        /// Ошибка регистрации
        /// </summary>
        /// <param name="statusText">Текст события</param>
        /// <param name="statusCode">Код события</param>
        /// <param name="sipMessage">sipMessage</param>
        public virtual void onRegisterFailure(string statusText, int statusCode, string sipMessage)
        {
            // Registration failures are forwarded unchanged; no registration state is changed
            // here.
            EventManager.OnRegisterFailure?.Invoke(statusText, statusCode, sipMessage);
        }

        /// <summary>
        /// Base value is true. A subclass returning false makes onInviteIncoming reject every call
        /// that passes the first gate with 406.
        /// </summary>
        protected virtual bool AppearOnTop
        {
            get
            {
                return true;
            }
        }
        /// <summary>
        /// входящий звонок
        /// </summary>
        /// <param name="sessionId">идентификатор сессии</param>
        /// <param name="callerDisplayName">callerDisplayName</param>
        /// <param name="caller">caller</param>
        /// <param name="calleeDisplayName">calleeDisplayName</param>
        /// <param name="callee">callee</param>
        /// <param name="audioCodecNames">audioCodecNames</param>
        /// <param name="videoCodecNames">videoCodecNames</param>
        /// <param name="existsAudio">existsAudio</param>
        /// <param name="existsVideo">existsVideo</param>
        /// <param name="message">message</param>
        public void onInviteIncoming(long sessionId, string callerDisplayName, string caller, string calleeDisplayName, string callee, string audioCodecNames, string videoCodecNames, bool existsAudio, bool existsVideo, string message)
        {
            // Decides the fate of an incoming invite in a fixed order: unavailable (406), not on
            // top (406), busy (486), duplex or video ringing, iOS background (406), and otherwise
            // an auto-answered PTT call.
            TryCatchMethod.ActionTryCatch(() =>
            {
                // Video counts only when private video calls are enabled. This value drives both
                // the reject notifications and the IncomingCall window type.
                existsVideo = existsVideo && AppData.CurrentRegisterService.PrivateVideoCall;
                SetAudioBitrate(sessionId);

                // Rejected with 406 when SIP is not initialized or registered, in silent mode,
                // when the mic state is off, or on IPv6 while AndroidLess6 is true. The PTT
                // session id is reset to Constants.MinusOne and MakeCallPTT is cleared first.
                if (!AppData.SIPInitialized || !AppData.SIPRegistered || AppData.SilentMode || !MainControllersBase.MicStateValue ||
                    (AppData.IpInfo != null && AppData.IpInfo.MyIpType == IpType.Ipv6 && AndroidLess6))
                {
                    // Reject
                    AppData.PTTData.PTTSessionId = Constants.MinusOne;
                    AppData.MakeCallPTT = false;

                    Reject(sessionId, 406, message, existsVideo);
                    return;
                }

                if (!AppearOnTop)
                {
                    Reject(sessionId, 406, message, existsVideo);
                    return;
                }

                // Treated as busy (486) when the radio is not inited, a duplex or video call is
                // active, a PTT call is being made, or the current PTT session is still in
                // Sessions. The entry is then recorded as closed, with its mode taken from
                // existsVideo.
                if (!AppData.RadioInited ||
                     AppData.DuplexAndVideo ||
                     AppData.MakeCallPTT ||
                     (AppData.PTTData.PTTSessionId != Constants.MinusOne &&
                     SessionsContains(AppData.PTTData.PTTSessionId)))
                {
                    // Хватит заниматься самообманом. Сносим
                    Reject(sessionId, 486, message, existsVideo);
                    if (ParseInfo.ListInviteInfo.ContainsKey(sessionId))
                    {
                        ParseInfo.ListInviteInfo[sessionId].SessionOpen = false;
                        ParseInfo.ListInviteInfo[sessionId].CurrentMode = existsVideo ? CallMode.videoCall : CallMode.duplex;
                    }
                    else
                    {
                        // A closed entry is created when none exists, so later handling of this
                        // session id finds a record with SessionOpen false.
                        ParseInfo.ListInviteInfo.Add(sessionId, new SourseConnect { SessionOpen = false, CurrentMode = existsVideo ? CallMode.videoCall : CallMode.duplex });
                    }
                    return;
                }

                // ParseInviteInput builds the ListInviteInfo entry from the invite. When it
                // produces none, the invite is left unanswered and the method stops.
                ParseInfo.ParseInviteInput(message, sessionId, existsVideo);

                if (!ParseInfo.ListInviteInfo.ContainsKey(sessionId))
                    return;

                // Duplex and video calls are not answered automatically; IncomingCall only marks
                // them as ringing for the UI.
                if (ParseInfo.ListInviteInfo[sessionId].CurrentMode == CallMode.duplex ||
                    ParseInfo.ListInviteInfo[sessionId].CurrentMode == CallMode.videoCall)
                {
                    IncomingCall(sessionId, existsVideo);
                    return;
                }

                // Other modes (radio calls) cannot be taken while IOSBGmode is true. They are
                // rejected with 406 and the PTT state is reset the same way as in the first gate.
                if (IOSBGmode)
                {
                    // Радиовызов в ios в бекграунд режиме не поддрживается
                    AppData.PTTData.PTTSessionId = Constants.MinusOne;
                    AppData.MakeCallPTT = false;

                    Reject(sessionId, 406, message, existsVideo);
                    return;
                }

                // The lock is taken before answering, so Locked is already true while AnswerCall
                // runs and stays true for 2000 ms unless it is stopped earlier.
                LockInvite();

                // A non-negative answer result is success. On failure, AnswerCall has already
                // removed the entry and reset the PTT state, so nothing else is done here.
                if (AnswerCall(sessionId) >= Constants.Zero)
                {
                    if (ParseInfo.ListInviteInfo[sessionId].CurrentMode == CallMode.duplex)
                    {
                        IncomingCall(sessionId, existsVideo);
                    }
                    else
                    {
                        bool pttON, pttLOCK;
                        // For answered PTT calls the pttState and options headers set LockedPTT,
                        // and this session becomes the current PTT session.
                        PTTOnLock(message, out pttON, out pttLOCK);

                        AppData.PTTData.LockedPTT = pttLOCK;
                        AppData.PTTData.PTTSessionId = sessionId;
                    }

                    DynamicVolume(sessionId);
                }
            });
            // Runs after every early return above, because those return only from the lambda and
            // not from the method.
            WriteLine("onInviteIncoming End");
        }

        /// <summary>
        /// Empty hook for stopping audio in subclasses.
        /// </summary>
        protected virtual void StopAudio()
        {

        }

        /// <summary>
        /// Base value is false; an override returning true makes onInviteIncoming reject radio
        /// calls with 406.
        /// </summary>
        protected virtual bool IOSBGmode
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Answers using the mode already stored for the session, so the ListInviteInfo entry must
        /// exist. MakeCallPTT is set before the SDK answer. The base two-argument AnswerCall
        /// returns -1, so without an override the failure path always runs.
        /// </summary>
        public int AnswerCall(long sessionId)
        {
            AppData.MakeCallPTT = true;
            bool videoCall = ParseInfo.ListInviteInfo[sessionId].CurrentMode == CallMode.videoCall;
            var isDuplex = ParseInfo.ListInviteInfo[sessionId].CurrentMode == CallMode.duplex;
            int answer = AnswerCall(sessionId, videoCall);

            if (answer >= 0)
            {
                // Success mutes only calls that are neither videoCall nor duplex, and starts the
                // session watchdog.
                ParseInfo.ListInviteInfo[sessionId].Mute = !videoCall && !isDuplex;
                CreateSession(sessionId);
                return answer;
            }
            // Failure undoes everything for this session: the entry, the PTT session id,
            // MakeCallPTT and the Sessions record.
            ParseInfo.ListInviteInfo.Remove(sessionId);

            AppData.PTTData.PTTSessionId = Constants.MinusOne;
            AppData.MakeCallPTT = false;
            RemoveSession(sessionId);
            return answer;
        }

        /// <summary>
        /// Event of send message
        /// </summary>
        /// <param name="messageId">идентификатор сообщения</param>
        /// <param name="fromDisplayName">fromDisplayName</param>
        /// <param name="from">from</param>
        /// <param name="toDisplayName">toDisplayName</param>
        /// <param name="to">to</param>
        /// <param name="sipMessage">sipMessage</param>
        public virtual void onSendOutOfDialogMessageSuccess(long messageId, string fromDisplayName, string from, string toDisplayName, string to, string sipMessage)
        {
            // Drops sipMessage and delegates to the five-argument success handler.
            onSendOutOfDialogMessageSuccess(messageId, fromDisplayName, from, toDisplayName, to);
        }

        /// <summary>
        /// Event of send message
        /// </summary>
        /// <param name="messageId">идентификатор сообщения</param>
        /// <param name="fromDisplayName">fromDisplayName</param>
        /// <param name="from">from</param>
        /// <param name="toDisplayName">toDisplayName</param>
        /// <param name="to">to</param>
        public virtual void onSendOutOfDialogMessageSuccess(long messageId, string fromDisplayName, string from, string toDisplayName, string to)
        {
            // Matches the message id to the pending entry in AppData.MessageSendingState and
            // finishes it by SendingType. Types without a case leave their entry untouched.
            TryCatchMethod.ActionTryCatch(() =>
            {
                // count stays 0 and fills the code slot of WaiteAlarmTypeState on success, where
                // the failure path passes the SIP error code instead.
                int count = 0;
                // Any successful send is proof of connectivity, so the internet-problem UI is
                // hidden even for unknown message ids.
                InternetProblemHide(true);
                string chatId = string.Empty;

                if (AppData.MessageSendingState.TryGetValue(messageId, out var v))
                {
                    string actynName = v.ActionName;
                    SendingType message = v.CurrentTypeMessage;
                    MessageKeyType messagekey = v.MessageKeyId;
                    chatId = v.ChatId;
                    switch (v.CurrentTypeMessage)
                    {
                        // Register entries are deliberately kept in the map after success.
                        case SendingType.Register:
                            break;

                        case SendingType.Check:
                            AppData.MessageSendingState.Remove(messageId);
                            break;

                        case SendingType.RemoveMessage:
                            // Each key/value pair recorded for the removal request is deleted
                            // locally once the server has accepted it.
                            foreach (KeyValuePair<int, int> keyValue in v.RemoveMessages)
                            {
                                AppData.DeleteRemoveMessage(keyValue.Key, keyValue.Value);
                            }
                            AppData.MessageSendingState.Remove(messageId);
                            break;

                        case SendingType.Message:
                            // The chat id stored with the entry is preferred, and it is derived
                            // from the message key only when empty.
                            if (string.IsNullOrEmpty(chatId))
                            {
                                chatId = CustomizeData.GetMessageId(messagekey);
                            }

                            var mesagesUserType = AppData.GetChat(chatId);
                            if (chatId != null && mesagesUserType != null)
                            {
                                string uid = v.UUID;
                                MessageType messageType = mesagesUserType.GetMessage(uid);
                                // Radio chats on protocol 11 or higher are marked sent (once) and
                                // saved, then the method returns. They never reach the Delivered
                                // state or raise MessageAsk here.
                                if (AppData.CurrentProtocolVersion >= 11
                                    && CustomizeData.GetMessageKeyByMessageId(chatId).TypeUser == TypeSwich.Radio)
                                {
                                    if (!mesagesUserType.GetMessage(uid).Sended)
                                    {
                                        messageType.Sended = true;
                                        messageType.ActualInfo = true;
                                        mesagesUserType.AddMessage(uid, messageType);
                                        EventManager.AddDataDownloadAction?.Invoke(DataSessionType.Upload, chatId, messageType.Attachment);
                                        EventManager.SaveMessage?.Invoke(chatId, uid);
                                    }

                                    AppData.MessageSendingState.Remove(messageId);
                                    return;
                                }

                                // The upload action is raised only the first time a message turns
                                // Sended, so a repeated success does not re-upload its attachment.
                                if (!messageType.Sended)
                                {
                                    messageType.Sended = true;
                                    EventManager.AddDataDownloadAction?.Invoke(DataSessionType.Upload, chatId, messageType.Attachment);
                                }
                                // Other chats are marked Delivered and stamped with the current
                                // UTC time string before being stored, announced through
                                // MessageAsk and saved.
                                messageType.MessageState = MessageState.Delivered;
                                messageType.ActualInfo = true;
                                messageType.Date = AppData.DataTimeNowUTCStr;
                                mesagesUserType.AddMessage(uid, messageType);
                                EventManager.MessageAsk?.Invoke(chatId, uid);
                                EventManager.SaveMessage?.Invoke(chatId, uid);
                            }
                            // Reached even when the chat is not found, so the pending entry never
                            // lingers for Message sends.
                            AppData.MessageSendingState.Remove(messageId);
                            break;

                        case SendingType.Alarm:
                            // Alarm-like types report success as WaiteAlarmTypeState(true, numeric
                            // SendingType, action name, 0, message key) and drop the entry.
                            EventManager.WaiteAlarmTypeState?.Invoke(true, (int)message, actynName, count, messagekey);
                            AppData.MessageSendingState.Remove(messageId);
                            break;

                        case SendingType.Upload:
                            AppData.MessageSendingState.Remove(messageId);
                            break;

                        case SendingType.Download:
                            AppData.MessageSendingState.Remove(messageId);
                            break;

                        case SendingType.CallAlert:
                            // A call alert adds an RTT record for the message key before reporting
                            // success.
                            AppData.AddRTT(messagekey);
                            EventManager.WaiteAlarmTypeState?.Invoke(true, (int)message, actynName, count, messagekey);
                            AppData.MessageSendingState.Remove(messageId);
                            break;

                        case SendingType.Option:
                            // Option entries are dropped only while InternetConnection is false;
                            // otherwise they stay pending.
                            if (!AppData.InternetConnection)
                            {
                                AppData.MessageSendingState.Remove(messageId);
                            }

                            break;

                        case SendingType.Job:
                            // Jobs report their stored task as succeeded, and the entry stays in
                            // the map.
                            EventManager.OnSendJobEvent?.Invoke(AppData.MessageSendingState[messageId].Task, true);
                            break;

                        case SendingType.PTT:
                            // PTT sends are turned into OnSendMessageSuccessEvent using the
                            // session id stored with the entry, then removed.
                            if (AppData.MessageSendingState.ContainsKey(messageId))
                            {
                                long sessionId = AppData.MessageSendingState[messageId].SessionId;
                                EventManager.OnSendMessageSuccessEvent?.Invoke(sessionId, messageId);
                                AppData.MessageSendingState.Remove(messageId);
                            }

                            break;

                        case SendingType.FirstAid:
                            EventManager.WaiteAlarmTypeState?.Invoke(true, (int)message, actynName, count, messagekey);
                            AppData.MessageSendingState.Remove(messageId);
                            break;

                        case SendingType.Emergency:
                            EventManager.WaiteAlarmTypeState?.Invoke(true, (int)message, actynName, count, messagekey);
                            AppData.MessageSendingState.Remove(messageId);
                            break;

                        case SendingType.Firefighters:
                            EventManager.WaiteAlarmTypeState?.Invoke(true, (int)message, actynName, count, messagekey);
                            AppData.MessageSendingState.Remove(messageId);
                            break;

                        case SendingType.Police:
                            EventManager.WaiteAlarmTypeState?.Invoke(true, (int)message, actynName, count, messagekey);
                            AppData.MessageSendingState.Remove(messageId);
                            break;

                        case SendingType.ReportIncident:
                            EventManager.WaiteAlarmTypeState?.Invoke(true, (int)message, actynName, count, messagekey);
                            AppData.MessageSendingState.Remove(messageId);
                            break;

                        case SendingType.DNDStart:
                            EventManager.WaiteAlarmTypeState?.Invoke(true, (int)message, actynName, count, messagekey);
                            AppData.MessageSendingState.Remove(messageId);
                            break;

                        case SendingType.DNDStop:
                            EventManager.WaiteAlarmTypeState?.Invoke(true, (int)message, actynName, count, messagekey);
                            AppData.MessageSendingState.Remove(messageId);
                            break;

                        case SendingType.ChekInTimer:
                            EventManager.WaiteAlarmTypeState?.Invoke(true, (int)message, actynName, count, messagekey);
                            AppData.MessageSendingState.Remove(messageId);
                            break;


                        case SendingType.Location:
                            EventManager.WaiteAlarmTypeState?.Invoke(true, (int)message, actynName, count, messagekey);
                            AppData.MessageSendingState.Remove(messageId);
                            break;

                        case SendingType.Shake:
                            EventManager.WaiteAlarmTypeState?.Invoke(true, (int)message, actynName, count, messagekey);
                            AppData.MessageSendingState.Remove(messageId);
                            break;

                        case SendingType.LowBattery:
                            EventManager.WaiteAlarmTypeState?.Invoke(true, (int)message, actynName, count, messagekey);
                            AppData.MessageSendingState.Remove(messageId);
                            break;

                        case SendingType.Mandown:
                            EventManager.WaiteAlarmTypeState?.Invoke(true, (int)message, actynName, count, messagekey);
                            AppData.MessageSendingState.Remove(messageId);
                            break;

                        case SendingType.NoMovements:
                            EventManager.WaiteAlarmTypeState?.Invoke(true, (int)message, actynName, count, messagekey);
                            AppData.MessageSendingState.Remove(messageId);
                            break;
                    }
                }
            });
        }

        /// <summary>
        /// Event of fault on send message
        /// </summary>
        /// <param name="messageId">идентификатор сообщения</param>
        /// <param name="fromDisplayName">fromDisplayName</param>
        /// <param name="from">from</param>
        /// <param name="toDisplayName">toDisplayName</param>
        /// <param name="to">to</param>
        /// <param name="reason">Ответ сервера</param>
        /// <param name="code">код сообщения об ошибке</param>
        /// <param name="sipMessage">sipMessage</param>
        public virtual void onSendOutOfDialogMessageFailure(long messageId, string fromDisplayName, string from, string toDisplayName, string to, string reason, int code, string sipMessage)
        {
            // Drops sipMessage and delegates to the seven-argument failure handler.
            onSendOutOfDialogMessageFailure(messageId, fromDisplayName, from, toDisplayName, to, reason, code);
        }

        /// <summary>
        /// Event of fault on send message
        /// </summary>
        /// <param name="messageId">идентификатор сообщения</param>
        /// <param name="fromDisplayName">fromDisplayName</param>
        /// <param name="from">from</param>
        /// <param name="toDisplayName">toDisplayName</param>
        /// <param name="to">to</param>
        /// <param name="reason">reason</param>
        /// <param name="code">код сообщения об оошибке</param>
        public virtual void onSendOutOfDialogMessageFailure(long messageId, string fromDisplayName, string from, string toDisplayName, string to, string reason, int code)
        {
            // Mirrors the success handler but reports failures. A message id with no pending entry
            // triggers CheckState instead.
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (AppData.MessageSendingState.TryGetValue(messageId, out var value))
                {
                    // A 408 timeout prompts a connection check, except for Check messages, which
                    // have their own handling below.
                    if (code == Constants.Error408 && value.CurrentTypeMessage != SendingType.Check)
                    {
                        CheckState();
                    }

                    string actynName = value.ActionName;
                    SendingType messageStates = value.CurrentTypeMessage;
                    MessageKeyType messagekey = value.MessageKeyId;
                    switch (value.CurrentTypeMessage)
                    {
                        // These types ignore failures, and their entries stay pending.
                        case SendingType.Option:
                        case SendingType.PTT:
                        case SendingType.AttachState:
                        case SendingType.ChekInTimerStart:
                        case SendingType.ChekInTimerReset:
                        case SendingType.ChekInTimerStop:
                        case SendingType.ChekInTimerAlarm:
                        case SendingType.NFC:
                            break;
                        // A failed Check is removed. The registration failure update runs when the
                        // reason is "not found" (any case) or the code is overload,
                        // request_timeout or service_unavailable; other codes do nothing more.
                        case SendingType.Check:
                            AppData.MessageSendingState.Remove(messageId);
                            if (reason.ToLowerInvariant().Equals("not found".ToLowerInvariant()))
                            {
                                OnRegisterFailureUpdate();
                            }
                            else
                            {
                                switch (code)
                                {
                                    case (int)Error.overload:
                                    case (int)Error.request_timeout:
                                    case (int)Error.service_unavailable:
                                        {
                                            OnRegisterFailureUpdate();
                                            break;
                                        }
                                }
                            }
                            break;
                        case SendingType.RemoveMessage:
                            EventManager.SaveRemoveMessages?.Invoke();
                            AppData.MessageSendingState.Remove(messageId);
                            break;
                        case SendingType.Message:
                            string uid = value.UUID;
                            // Unlike the success path, the chat id here always comes from the
                            // message key and never from the entry's stored ChatId.
                            string loki1 = CustomizeData.GetMessageId(messagekey);
                            MesagesUserType mtype = AppData.GetChat(loki1);

                            if (mtype != null)
                            {
                                MessageType messageType = mtype.GetMessage(uid);
                                messageType.ActualInfo = true;
                                // forbidden gives NotSent with the server's reason text. Any other
                                // code gives NotDelivered, raised to NotSent for
                                // service_unavailable, with a localized reason chosen by whether
                                // the target is a radio or a unit.
                                if (code == (int)Error.forbidden)
                                {
                                    messageType.Reason = reason;
                                    messageType.MessageState = MessageState.NotSent;
                                }
                                else
                                {
                                    messageType.MessageState = MessageState.NotDelivered;
                                    if (code == (int)Error.service_unavailable)
                                    {
                                        messageType.MessageState = MessageState.NotSent;
                                    }
                                    if (messagekey.TypeUser == TypeSwich.Radio)
                                    {
                                        messageType.Reason = Localize.CurrentLanguage.TextMessage_RadioIsTurnedOffOrUnobtainable;
                                    }
                                    else
                                    {
                                        messageType.Reason = Localize.CurrentLanguage.TextMessage_UnitNotFound;
                                    }
                                }
                                // The updated message is stored, saved, and announced through both
                                // MessageAsk and FileAsk.
                                mtype.AddMessage(uid, messageType);
                                EventManager.SaveMessage?.Invoke(loki1, uid);
                                EventManager.MessageAsk?.Invoke(loki1, uid);
                                EventManager.FileAsk?.Invoke(loki1, uid);
                            }
                            AppData.MessageSendingState.Remove(messageId);
                            break;

                        case SendingType.Alarm:
                            // Alarm-like failures report WaiteAlarmTypeState with false and the
                            // real SIP code in place of the 0 used on success.
                            EventManager.WaiteAlarmTypeState?.Invoke(false, (int)messageStates, actynName, code, messagekey);
                            AppData.MessageSendingState.Remove(messageId);
                            break;

                        case SendingType.CallAlert:
                            EventManager.WaiteAlarmTypeState?.Invoke(false, (int)messageStates, actynName, code, messagekey);
                            AppData.MessageSendingState.Remove(messageId);
                            break;

                        case SendingType.Upload:
                            // Transfer failures go to the DownloadUploadFailure hook before the
                            // entry is dropped.
                            DownloadUploadFailure(reason, code, messageId);
                            AppData.MessageSendingState.Remove(messageId);
                            break;

                        case SendingType.Download:
                            DownloadUploadFailure(reason, code, messageId);
                            AppData.MessageSendingState.Remove(messageId);
                            break;
                        case SendingType.Job:
                            // Jobs report their stored task as failed, and the entry stays in the
                            // map, as on success.
                            EventManager.OnSendJobEvent?.Invoke(AppData.MessageSendingState[messageId].Task, false);
                            break;
                        case SendingType.Register:
                            AppData.MessageSendingState.Remove(messageId);
                            break;
                        case SendingType.FirstAid:
                            EventManager.WaiteAlarmTypeState?.Invoke(false, (int)messageStates, actynName, code, messagekey);
                            AppData.MessageSendingState.Remove(messageId);
                            break;
                        case SendingType.Emergency:
                            EventManager.WaiteAlarmTypeState?.Invoke(false, (int)messageStates, actynName, code, messagekey);
                            AppData.MessageSendingState.Remove(messageId);
                            break;
                        case SendingType.Firefighters:
                            EventManager.WaiteAlarmTypeState?.Invoke(false, (int)messageStates, actynName, code, messagekey);
                            AppData.MessageSendingState.Remove(messageId);
                            break;
                        case SendingType.Police:
                            EventManager.WaiteAlarmTypeState?.Invoke(false, (int)messageStates, actynName, code, messagekey);
                            AppData.MessageSendingState.Remove(messageId);
                            break;

                        case SendingType.ReportIncident:
                            EventManager.WaiteAlarmTypeState?.Invoke(false, (int)messageStates, actynName, code, messagekey);
                            AppData.MessageSendingState.Remove(messageId);
                            break;

                        case SendingType.DNDStart:
                            EventManager.WaiteAlarmTypeState?.Invoke(false, (int)messageStates, actynName, code, messagekey);
                            AppData.MessageSendingState.Remove(messageId);
                            break;

                        case SendingType.DNDStop:
                            EventManager.WaiteAlarmTypeState?.Invoke(false, (int)messageStates, actynName, code, messagekey);
                            AppData.MessageSendingState.Remove(messageId);
                            break;

                        case SendingType.ChekInTimer:
                            EventManager.WaiteAlarmTypeState?.Invoke(false, (int)messageStates, actynName, code, messagekey);
                            AppData.MessageSendingState.Remove(messageId);
                            break;


                        case SendingType.Location:
                            EventManager.WaiteAlarmTypeState?.Invoke(false, (int)messageStates, actynName, code, messagekey);
                            AppData.MessageSendingState.Remove(messageId);
                            break;

                        case SendingType.Mandown:
                            EventManager.WaiteAlarmTypeState?.Invoke(false, (int)messageStates, actynName, code, messagekey);
                            AppData.MessageSendingState.Remove(messageId);
                            break;

                        case SendingType.NoMovements:
                            EventManager.WaiteAlarmTypeState?.Invoke(false, (int)messageStates, actynName, code, messagekey);
                            break;

                        case SendingType.Shake:
                            EventManager.WaiteAlarmTypeState?.Invoke(false, (int)messageStates, actynName, code, messagekey);
                            AppData.MessageSendingState.Remove(messageId);
                            break;

                        case SendingType.LowBattery:
                            EventManager.WaiteAlarmTypeState?.Invoke(false, (int)messageStates, actynName, code, messagekey);
                            AppData.MessageSendingState.Remove(messageId);
                            break;
                    }
                }
                else
                {
                    // A failure for an unknown message id still prompts a state check.
                    CheckState();
                }
            });
        }

        /// <summary>
        /// The event receives callee or caller has released the call (Bye).
        /// </summary>
        /// <param name="sessionId">идентификатор сессии</param>
        public virtual void onInviteClosed(long sessionId, string sipMessage)
        {
            // Tears down a call closed by either side: PTT cleanup, mark the entry closed, clear
            // the monitor id, raise the event, then stop and remove the watchdog.
            TryCatchMethod.ActionTryCatch(() =>
            {
                WriteLine("onInviteClosed:" + sessionId.ToString(CultureInfo.InvariantCulture));
                // Closing the current PTT session resets the shared PTT extension source to ptt
                // mode and releases the invite lock.
                if (AppData.PTTData.PTTSessionId == sessionId)
                {
                    AppData.PttExtentionSourse.CurrentMode = CallMode.ptt;
                    StopLockInvite();
                }

                if (ParseInfo.ListInviteInfo.ContainsKey(sessionId))
                {
                    ParseInfo.ListInviteInfo[sessionId].SessionOpen = false;
                }
                else
                {
                    // A closed entry is created when none exists, so lookups by this session id
                    // afterwards see SessionOpen false.
                    ParseInfo.ListInviteInfo.Add(sessionId, new SourseConnect { SessionOpen = false });
                }

                // The monitor session marker is reset to Constants.MinusOne when the closed call
                // was the monitored one.
                if (sessionId == AppData.MonitorSessionId)
                {
                    AppData.MonitorSessionId = Constants.MinusOne;
                }

                EventManager.OnInviteClosedEvent?.Invoke(sessionId);
                RemoveSession(sessionId);
            });
        }

        /// <summary>
        /// Un инициализация
        /// </summary>
        public virtual void unInitialize()
        {
            // The base class only clears the flag set by InitializeSIP.
            _initialize = false;
        }

        public virtual void onRegisterSuccess(string statusText, int statusCode, string sipMessage)
        {
            // Registration success is only forwarded; no registration state is changed here.
            TryCatchMethod.ActionTryCatch(() =>
            {
                EventManager.OnRegisterSuccess?.Invoke(statusText, statusCode, sipMessage);
            });
        }

        /// <summary>
        /// Rejects through the virtual RejectCall, whose base version only releases the PTT lock
        /// and returns 0, then records the call as missed. Without arguments the code is 780.
        /// </summary>
        public virtual void Reject(long sessionId, int code = 780, string message = null, bool videoCall = false)
        {
            TryCatchMethod.ActionTryCatch(() =>
                {
                    int reject = RejectCall(sessionId, code);

                    WriteLine($"Reject={reject}");

                    // The invite message is parsed again so the missed-call notification can name
                    // the caller.
                    SourseConnect info = ParseInfo.ParseInvite(message, sessionId, videoCall);
                    MessageKeyType mkt = new MessageKeyType { TypeUser = info.CurrentType, UniqueKey = info.UniqueKey, UserName = info.Name };

                    // Duplex and video calls are both logged as RecentCallsEnum.duplex with their
                    // own notification text; every other mode is logged as ptt.
                    switch (info.CurrentMode)
                    {
                        case CallMode.duplex:
                            EventManager.NotificationRecent?.Invoke(mkt, Localize.CurrentLanguage.MissedDuplexPrivateCall, TypeNotify.Call);
                            AddRecentCall(mkt, CallsEventType.missing, RecentCallsEnum.duplex);
                            break;
                        case CallMode.videoCall:
                            EventManager.NotificationRecent?.Invoke(mkt, Localize.CurrentLanguage.MissedVideoPrivateCall, TypeNotify.Call);
                            AddRecentCall(mkt, CallsEventType.missing, RecentCallsEnum.duplex);
                            break;
                        default:
                            EventManager.NotificationRecent?.Invoke(mkt, Localize.CurrentLanguage.MissedPrivateCall, TypeNotify.Call);
                            AddRecentCall(mkt, CallsEventType.missing, RecentCallsEnum.ptt);
                            break;
                    }
                });
        }

        /// <summary>
        /// Empty hook that receives each missed call recorded by Reject.
        /// </summary>
        protected virtual void AddRecentCall(MessageKeyType item, CallsEventType callsType, RecentCallsEnum callsEnum)
        {

        }

        /// <summary>
        /// Начало звонка
        /// </summary>
        /// <param name="sessionId">идентификатор сессии</param>
        /// <param name="statusText">Текст кода сообщения данного события</param>
        /// <param name="statusCode">код сообщения данного события</param>
        public virtual void onInviteRinging(long sessionId, string statusText, int statusCode)
        {
            // Acts only on the current PTT session. An existing entry has its CallId cleared;
            // otherwise the shared PttExtentionSourse is reset (no call id, not inited, ptt mode)
            // and stored as this session's entry.
            if (AppData.PTTData.PTTSessionId == sessionId)
            {
                if (ParseInfo.ListInviteInfo.ContainsKey(sessionId))
                {
                    ParseInfo.ListInviteInfo[sessionId].CallId = string.Empty;
                }
                else
                {
                    AppData.PttExtentionSourse.CallId = string.Empty;
                    AppData.PttExtentionSourse.PTTInited = false;
                    AppData.PttExtentionSourse.CurrentMode = CallMode.ptt;
                    // The stored entry is the same object as AppData.PttExtentionSourse, so later
                    // changes to either one are seen through both.
                    ParseInfo.ListInviteInfo.Add(sessionId, AppData.PttExtentionSourse);
                    WriteLine($"OnInviteRinging sessionId={sessionId}");
                }
            }
        }

        /// <summary>
        /// Reads the PTT flags from invite text. pttON is true when SipCommandsConstants.PttON
        /// appears anywhere (case-insensitive). pttLock is true when the options value, up to the
        /// end of its line, contains NotInterruptable.
        /// </summary>
        private void PTTOnLock(string message, out bool pttON, out bool pttLock)
        {
            // Plain locals collect the results because out parameters cannot be used inside the
            // lambda; they are copied out after it.
            bool pttONSate = false;
            bool pttLockState = false;
            TryCatchMethod.ActionTryCatch(() =>
            {
                int ptton = message.IndexOf(SipCommandsConstants.PttON, StringComparison.OrdinalIgnoreCase);

                string options = string.Empty;
                if (ptton > -1)
                {
                    pttONSate = true;
                }
                // The options value starts just after the marker and ends at the next '\n', or
                // '\r' if no '\n' follows. A marker at index 40 with length 10 and a newline at 70
                // gives 20 characters.
                int optionsIndex = message.IndexOf(SipCommandsConstants.Options, StringComparison.OrdinalIgnoreCase);

                if (optionsIndex > -1)
                {
                    optionsIndex += SipCommandsConstants.Options.Length;
                    int temp = message.IndexOf('\n', optionsIndex);
                    if (temp == -1)
                        temp = message.IndexOf('\r', optionsIndex);

                    int optionsLen = temp - optionsIndex;
                    // When no line end follows, temp is -1 and the length is negative, so options
                    // stays empty and pttLock ends up false.
                    if (optionsLen > Constants.Zero)
                    {
                        options = message.Substring(optionsIndex, optionsLen).ToLower().Trim();
                    }

                    pttLockState = options.ToLower().Contains(SipCommandsConstants.NotInterruptable.ToLower());

                }
            });

            pttON = pttONSate;
            pttLock = pttLockState;
        }

        /// <summary>
        /// Connect
        /// </summary>
        /// <param name="sessionId">идентификатор сессии</param>
        /// <param name="callerDisplayName">callerDisplayName</param>
        /// <param name="caller">caller</param>
        /// <param name="calleeDisplayName">calleeDisplayName</param>
        /// <param name="callee">callee</param>
        /// <param name="audioCodecNames">audioCodecNames</param>
        /// <param name="videoCodecNames">videoCodecNames</param>
        /// <param name="existsAudio">existsAudio</param>
        /// <param name="existsVideo">existsVideo</param>
        /// <param name="message">message</param>
        public virtual void onInviteAnswered(long sessionId, string callerDisplayName, string caller, string calleeDisplayName, string callee, string audioCodecNames, string videoCodecNames, bool existsAudio, bool existsVideo, string message)
        {
            // Records the Call-ID of an answered invite and, for group calls, reads the initial
            // PTT state. An empty message or a missing Call-ID stops everything.
            if (string.IsNullOrEmpty(message))
            {
                return;
            }

            WriteLine("onInviteAnswered");
            TryCatchMethod.ActionTryCatch(() =>
            {
                var list = ParseInfo.MessageStrParse(message);
                string callId = ParseInfo.ParseCallInfo(list, "Call-ID");
                if (string.IsNullOrEmpty(callId))
                    return;

                // For the current PTT session, the shared extension source takes the PTT mode, and
                // the speaker is on unless the call is duplex.
                if (AppData.PTTData.PTTSessionId == sessionId)
                {
                    AppData.PttExtentionSourse.CurrentMode = AppData.PTTData.CurrentMode;
                    AppData.PttExtentionSourse.Speaker = !(AppData.PTTData.CurrentMode == CallMode.duplex);
                    if (ParseInfo.ListInviteInfo.ContainsKey(sessionId))
                    {
                        ParseInfo.ListInviteInfo[sessionId].CallId = callId;
                        // An existing entry with no name is replaced by the shared extension
                        // source, carrying the new call id.
                        if (string.IsNullOrEmpty(ParseInfo.ListInviteInfo[sessionId].Name))
                        {
                            AppData.PttExtentionSourse.CallId = callId;
                            ParseInfo.ListInviteInfo[sessionId] = AppData.PttExtentionSourse;
                        }
                    }
                    else
                    {
                        AppData.PttExtentionSourse.CallId = callId;
                        AppData.PttExtentionSourse.PTTInited = false;
                        ParseInfo.ListInviteInfo.Add(sessionId, AppData.PttExtentionSourse);
                        WriteLine($"onInviteAnswered sessionId={sessionId}");
                    }

                    // A duplex PTT answer whose text reports pttState ON also raises
                    // DuplexAnsweredCall.
                    if (AppData.PTTData.CurrentMode == CallMode.duplex
                        && message.IndexOf("mobile-extention.pttState: ON") != Constants.MinusOne)
                    {
                        EventManager.DuplexAnsweredCall?.Invoke(AppData.GetPttMKT);
                    }
                }
                else
                {
                    // Answers to other sessions only publish their Call-ID.
                    EventManager.OutputCallID?.Invoke(callId, sessionId);
                }

                // Group calls are inspected once: each outcome below sets PTTInited, so later
                // answers for the same session skip this block.
                if (ParseInfo.ListInviteInfo.ContainsKey(sessionId) && ParseInfo.ListInviteInfo[sessionId].CurrentType == TypeSwich.Group &&
                    !ParseInfo.ListInviteInfo[sessionId].PTTInited)
                {
                    // Starts as an unknown radio and is overwritten from the
                    // mobile-extention.source header when that header is present.
                    var mkt = new MessageKeyType() { TypeUser = TypeSwich.Radio, UniqueKey = "", UserName = Localize.CurrentLanguage.PTT_Unknown };

                    bool pttON, pttLOCK;
                    PTTOnLock(message, out pttON, out pttLOCK);
                    int pttVideo = message.IndexOf("mobile-extention.pttState: VIDEO", StringComparison.OrdinalIgnoreCase);
                    TryCatchMethod.ActionTryCatch(() =>
                    {
                        string source = ParseInfo.ParseCallInfo(list, "mobile-extention.source");

                        source = ParseInfo.ClearSymbols(source);

                        if (!string.IsNullOrEmpty(source))
                            ParseInfo.ParseSourse(source, ref mkt.UniqueKey, ref mkt.TypeUser, ref mkt.UserName, ref mkt.DispId);
                    });

                    // ON takes priority over VIDEO, which takes priority over OFF. ON and VIDEO
                    // put the PTT button in Listener for the current PTT session and raise
                    // VoiceCallEvent, passing the lock flag only for ON.
                    if (pttON)
                    {
                        if (AppData.PTTData.PTTSessionId == sessionId)
                        {
                            AppData.PTTData.CurrentStateButton = ButtonTypeState.Listener;
                            AppData.PttExtentionSourse.CallId = ParseInfo.ListInviteInfo[sessionId].CallId;
                        }
                        EventManager.VoiceCallEvent?.Invoke(VoiceCallType.ON, mkt, sessionId, Constants.MinusOne, pttLOCK);
                        ParseInfo.ListInviteInfo[sessionId].PTTInited = true;
                        return;
                    }
                    if (pttVideo != -1)
                    {
                        if (AppData.PTTData.PTTSessionId == sessionId)
                        {
                            AppData.PTTData.CurrentStateButton = ButtonTypeState.Listener;
                            AppData.PttExtentionSourse.CallId = ParseInfo.ListInviteInfo[sessionId].CallId;
                        }
                        EventManager.VoiceCallEvent?.Invoke(VoiceCallType.VIDEO, mkt, sessionId, Constants.MinusOne, false);
                        ParseInfo.ListInviteInfo[sessionId].PTTInited = true;
                        return;
                    }
                    // OFF only returns the button to Talk; no voice event is raised. This literal
                    // is matched case-sensitively, unlike the VIDEO check.
                    if (message.IndexOf("mobile-extention.pttState: OFF") != -1)
                    {
                        if (AppData.PTTData.PTTSessionId == sessionId)
                            AppData.PTTData.CurrentStateButton = ButtonTypeState.Talk;

                        ParseInfo.ListInviteInfo[sessionId].PTTInited = true;
                    }
                }
            });
        }

        /// <summary>
        /// Proof of media traffic. It marks the connection alive while registered, flags the live
        /// PTT session and sets the Sessions record's State, so the next watchdog tick keeps the
        /// call.
        /// </summary>
        public void OnReceivePacket(long sessionId)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (AppData.SIPInitialized && AppData.SIPRegistered)
                {
                    AppData.InternetConnection = true;
                }

                if (PTTControllerBase.SessionLivePTT != null && PTTControllerBase.SessionLivePTT.ID == sessionId)
                {
                    PTTControllerBase.SessionLivePTT.State = true;
                }

                if (Sessions.TryGetValue(sessionId, out SessionStateType real))
                {
                    real.State = true;
                    Sessions.TryUpdate(sessionId, real, real);
                }
            });
        }

        /// <summary>
        /// Empty in the base class, so work queued through it (watchdog hang-ups and
        /// HungUpAllSession) runs only where a subclass overrides it.
        /// </summary>
        protected virtual void MainThread(Action method)
        {

        }

        /// <summary>
        /// Empty hook for server checks in subclasses.
        /// </summary>
        protected virtual void CheckServer()
        {
        }

        /// <summary>
        /// Empty hook for starting the server check timer in subclasses.
        /// </summary>
        protected virtual void CheckServerTimerStart()
        {
        }

        /// <summary>
        /// Empty hook called from the watchdog and from HungUpAllSession to end one call.
        /// </summary>
        protected virtual void HangUp(long sessionId)
        {
        }

        /// <summary>
        /// Watchdog tick, on a timer thread 8000 ms after the session timer was last armed.
        /// </summary>
        protected void SessionTimerElapsed(long sessionId)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (Sessions.TryGetValue(sessionId, out SessionStateType real))
                {
                    // With no packet since the last tick and TLS off, the call is hung up and
                    // InviteFailure is raised as "Session Timeout" with gateway_timeout; the timer
                    // is not re-armed.
                    if (!real.State && !RedundancyConnection.TLSState)
                    {
                        MainThread(() =>
                        {
                            TryCatchMethod.ActionTryCatch(() =>
                            {
                                HangUp(sessionId);
                            });
                            EventManager.InviteFailure?.Invoke(sessionId, "Session Timeout", (int)Error.gateway_timeout);
                        });
                        return;
                    }

                    // Otherwise State is reset to the TLS state and the timer re-armed. A packet
                    // at 3 s passes the 8 s tick; with no packets by 16 s the call ends. With TLS
                    // on, State stays true and sessions never time out here.
                    real.State = RedundancyConnection.TLSState;
                    TryCatchMethod.ActionTryCatch(() =>
                    {
                        real.TimeState.Change(Timeout.Infinite, Timeout.Infinite);
                    });
                    TryCatchMethod.ActionTryCatch(() =>
                    {
                        real.TimeState.Change(8000, Timeout.Infinite);
                    });
                }
            });
        }

        /// <summary>
        /// An existing session only has its watchdog restarted for 8000 ms. A new one gets a
        /// one-shot timer and starts with State false, so it needs traffic within 8 s.
        /// </summary>
        public void CreateSession(long sessionId)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (Sessions.TryGetValue(sessionId, out SessionStateType val))
                {
                    TryCatchMethod.ActionTryCatch(() =>
                    {
                        val.TimeState?.Change(Timeout.Infinite, Timeout.Infinite);
                    });
                    TryCatchMethod.ActionTryCatch(() =>
                    {
                        val.TimeState?.Change(8000, Timeout.Infinite);
                    });
                    return;
                }

                Timer time = new Timer(obj => SessionTimerElapsed(sessionId), null, 8000, Timeout.Infinite);
                SessionStateType session = new SessionStateType { State = false, TimeState = time };
                Sessions.TryAdd(sessionId, session);
            });
        }

        public virtual void AddLog(string message, LogsState logState)
        {
        }

        public virtual void WriteLine(string text)
        {
        }

        /// <summary>
        /// Any earlier lock timer is stopped first, so only one 2000 ms lock timer is alive at a
        /// time.
        /// </summary>
        public void LockInvite()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                StopLockInvite();
                Locked = true;
                _timerInvite = new Timer(obj => { Locked = false; }, null, 2000, Timeout.Infinite);
            });
        }

        /// <summary>
        /// The field is cleared and Locked reset outside the guarded block, so both happen even if
        /// stopping the timer throws.
        /// </summary>
        public void StopLockInvite()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                _timerInvite?.Change(Timeout.Infinite, Timeout.Infinite);
                _timerInvite?.Dispose();
            });
            _timerInvite = null;
            Locked = false;
        }

        /// <summary>
        /// Empty hook for showing a message box; SetLicense uses it for license warnings.
        /// </summary>
        public virtual void ShowDialogOk(string text, string title)
        {
        }

        /// <summary>
        /// Base result -1 matches neither license error code, so SetLicense stays silent.
        /// </summary>
        public virtual int SetLicensKey()
        {
            return -1;
        }

        /// <summary>
        /// Hangs up every tracked call through MainThread, walking the keys from the last index
        /// down. Each HangUp is guarded on its own so that one failure does not stop the others.
        /// The map is cleared right after the work is queued.
        /// </summary>
        public void HungUpAllSession()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (Sessions.Count > 0)
                {
                    MainThread(() =>
                    {
                        for (int c = Sessions.Count - 1; c >= 0; c--)
                        {
                            TryCatchMethod.ActionTryCatch(() =>
                            {
                                var key = Sessions.Keys.ElementAt(c);
                                TryCatchMethod.ActionTryCatch(() =>
                             {
                                 HangUp(key);
                             });
                            });
                        }
                    });
                    Sessions.Clear();
                }
            });
        }

        /// <summary>
        /// The base version only releases the invite lock when the rejected session is the current
        /// PTT session, and always reports 0.
        /// </summary>
        public virtual int RejectCall(long sessionId, int code)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (AppData.PTTData.PTTSessionId == sessionId)
                    StopLockInvite();
            });
            return 0;
        }

        /// <summary>
        /// Marks the existing entry as ringing, with the speaker on only for video. It returns a
        /// new SourseConnect copied from the entry, with window and mode chosen by videoCall.
        /// </summary>
        public virtual SourseConnect IncomingCall(long sessionId, bool videoCall)
        {
            ParseInfo.ListInviteInfo[sessionId].Ringing = true;
            ParseInfo.ListInviteInfo[sessionId].Speaker = videoCall;
            return new SourseConnect
            {
                CurrentType = ParseInfo.ListInviteInfo[sessionId].CurrentType,
                Name = ParseInfo.ListInviteInfo[sessionId].Name,
                UniqueKey = ParseInfo.ListInviteInfo[sessionId].UniqueKey,
                ServerName = ParseInfo.ListInviteInfo[sessionId].ServerName,
                CurrentWindow = videoCall ? TypeWindow.VideoCall : TypeWindow.DuplexCall,
                TargetId = ParseInfo.ListInviteInfo[sessionId].TargetId,
                TargetName = ParseInfo.ListInviteInfo[sessionId].TargetName,
                TargetType = ParseInfo.ListInviteInfo[sessionId].TargetType,
                SessionId = sessionId,
                Speaker = videoCall,
                CurrentMode = videoCall ? CallMode.videoCall : CallMode.duplex,
            };
        }

        /// <summary>
        /// Base result -1 makes the one-argument AnswerCall take its failure path.
        /// </summary>
        public virtual int AnswerCall(long sessionId, bool videoCall)
        {
            return -1;
        }

        /// <summary>
        /// The watchdog is stopped before the record is removed. MakeCallPTT is cleared only when a
        /// record was actually removed and it belonged to the current PTT session.
        /// </summary>
        public void RemoveSession(long sessionId)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                StopTimerSession(sessionId);
                if (Sessions.TryRemove(sessionId, out SessionStateType val))
                {
                    if (AppData.PTTData.PTTSessionId == sessionId)
                        AppData.MakeCallPTT = false;
                }
            });
        }

        /// <summary>
        /// Stops and disposes the session timer but leaves the record in Sessions; RemoveSession
        /// removes it. An exception is logged with its stack trace as Error.
        /// </summary>
        public void StopTimerSession(long sessionId)
        {
            try
            {
                if (Sessions.TryGetValue(sessionId, out SessionStateType val) && val.TimeState != null)
                {
                    TryCatchMethod.ActionTryCatch(() =>
                    {
                        val.TimeState?.Change(Timeout.Infinite, Timeout.Infinite);
                        val.TimeState?.Dispose();
                    });

                    val = null;
                }
            }
            catch (Exception ex)
            {
                string stackTrace = ex.StackTrace;
                EventManager.AddLog?.Invoke(stackTrace, LogsState.Error);
            }
        }

        /// <summary>
        /// Empty hook for RTP packets being sent, reached from onRTPPacketCallback.
        /// </summary>
        public virtual void onSendingRtpPacket(long sessionId, bool isAudio, byte[] RTPPacket, int packetSize)
        {
        }

        /// <summary>
        /// Empty hook that onReceivedSignaling calls after a 403 outside a login.
        /// </summary>
        public virtual void StartReconnect(bool val = true)
        {
        }

        /// <summary>
        /// Empty hook called for every incoming and every connected call.
        /// </summary>
        public virtual void SetAudioBitrate(long sessionId)
        {

        }

        /// <summary>
        /// Base value is false; an override returning true makes onInviteIncoming reject calls on
        /// IPv6.
        /// </summary>
        public virtual bool AndroidLess6
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// True when the session has a watchdog record; onInviteIncoming uses it to see whether the
        /// current PTT call is still live.
        /// </summary>
        public bool SessionsContains(long sessionID)
        {
            return Sessions.TryGetValue(sessionID, out var value);
        }

        /// <summary>
        /// Empty hook that every out-of-dialog send success calls with true.
        /// </summary>
        public virtual void InternetProblemHide(bool val)
        {
        }

        /// <summary>
        /// Empty hook called after an automatically answered call.
        /// </summary>
        public virtual void DynamicVolume(long sessionId)
        {
        }

        public virtual void MuteVolume(long sessionId)
        {
        }

        public virtual void onRecvOptions(string optionsMessage)
        {
        }

        /// <summary>
        /// Base value is 0; subclasses supply real request ids.
        /// </summary>
        public virtual long GetRequestID
        {
            get
            {
                return 0;
            }
        }

        /// <summary>
        /// Empty hook called when signaling contains the server-problem marker.
        /// </summary>
        public virtual void InternetProblemShow()
        {

        }

        public virtual void FileTransferAddData(DataSessionType dataSessionType, string id, OpenFileResultType attachment)
        {
        }

        /// <summary>
        /// Empty hook called on server problems, 408 send failures and failures for unknown message
        /// ids.
        /// </summary>
        public virtual void CheckState()
        {
        }

        /// <summary>
        /// Empty hook called when a Check message fails with not found, overload, timeout or
        /// unavailable.
        /// </summary>
        public virtual void OnRegisterFailureUpdate()
        {
        }

        public virtual void WaiteMessageRegister()
        {
        }

        public virtual void MessageRegister()
        {
        }

        #region Not Implement

        /// <summary>
        /// Event of Remote alerting
        /// </summary>
        public void onInviteTrying(long sessionId)
        {

        }

        /// <summary>
        /// Event of Remote alerting
        /// </summary>
        public void onInviteSessionProgress(long sessionId, string audioCodecNames, string videoCodecNames, bool existsEarlyMedia, bool existsAudio, bool existsVideo, string message)
        {

        }

        /// <summary>
        /// Event transfer success
        /// </summary>
        public void onACTVTransferSuccess(long sessionId)
        {

        }

        /// <summary>
        /// Event transfer fault
        /// </summary>
        public void onACTVTransferFailure(long sessionId, string reason, int code)
        {

        }

        /// <summary>
        /// Interface callbacks from here on are accepted and ignored, except those with their own
        /// comments.
        /// </summary>
        public void onWaitingVoiceMessage(string messageAccount, int urgentNewMessageCount, int urgentOldMessageCount, int newMessageCount, int oldMessageCount)
        {

        }

        public void onWaitingFaxMessage(string messageAccount, int urgentNewMessageCount, int urgentOldMessageCount, int newMessageCount, int oldMessageCount)
        {

        }

        /// <summary>
        /// Event of dialog state
        /// </summary>
        public void onDialogStateUpdated(string BLFMonitoredUri, string BLFDialogState, string BLFDialogId, string BLFDialogDirection)
        {

        }

        /// <summary>
        /// Event presence subscribe
        /// </summary>
        public void onPresenceRecvSubscribe(long subscribeId, string fromDisplayName, string from, string subject)
        {

        }

        public void onRecvDtmfTone(long sessionId, int tone)
        {

        }

        public void onRecvInfo(string infoMessage)
        {

        }

        public void onSubscriptionTerminated(long subscribeId)
        {

        }

        public void onSubscriptionFailure(long subscribeId, int statusCode)
        {

        }

        public void onPresenceOnline(string fromDisplayName, string from, string stateText)
        {

        }

        public void onPresenceOffline(string fromDisplayName, string from)
        {

        }


        public void onRecvMessage(long sessionId, string mimeType, string subMimeType, byte[] messageData, int messageDataLength)
        {

        }

        /// <summary>
        /// mediaType is not used, and isAudio is always true. Received packets go through the
        /// liveness path; everything else goes to the sending hook.
        /// </summary>
        public virtual void onRTPPacketCallback(long sessionId, int mediaType, PortSIP.DIRECTION_MODE direction,
    byte[] RTPPacket, int packetSize)
        {
            const bool isAudio = true;
            if (direction == PortSIP.DIRECTION_MODE.DIRECTION_RECV)
                onReceivedRTPPacket(sessionId, isAudio, RTPPacket, packetSize);
            else
                onSendingRtpPacket(sessionId, isAudio, RTPPacket, packetSize);
        }

        /// <summary>
        /// Only callbackType 2 hands the buffer to ConvertData.GetRTPHeader; other raw audio
        /// callbacks are ignored.
        /// </summary>
        public void onAudioRawCallback(long sessionId, int callbackType, byte[] data, int dataLength, int samplingFreqHz)
        {

            if (callbackType == 2)
            {
                ConvertData.GetRTPHeader(data);
            }
        }

        /// <summary>
        /// Always returns 0 and leaves the video frame as it is.
        /// </summary>
        public int onVideoRawCallback(long sessionId, int callbackType, int width, int height, byte[] data, int dataLength)
        {
            return 0;
        }

        public void onRecvOutOfDialogMessage(string fromDisplayName, string from, string toDisplayName, string to, string mimeType, string subMimeType, byte[] messageData, int messageDataLength, string sipMessage)
        {

        }

        /// <summary>
        /// Remote hold
        /// </summary>
        public void onRemoteHold(long sessionId)
        {

        }

        /// <summary>
        /// Remote unhold
        /// </summary>
        public void onRemoteUnHold(long sessionId, string audioCodecNames, string videoCodecNames, bool existsAudio, bool existsVideo)
        {

        }

        /// <summary>
        /// REFER dealings
        /// </summary>
        public void onReceivedRefer(long sessionId, long referId, string to, string referFrom, string referSipMessage)
        {

        }

        public void onReferAccepted(long sessionId)
        {

        }

        public void onReferRejected(long sessionId, string reason, int code)
        {

        }

        /// <summary>
        /// Event transfer receipt attempt
        /// </summary>
        public void onTransferTrying(long sessionId)
        {

        }

        /// <summary>
        /// Event of recipient's transfer
        /// </summary>
        public void onTransferRinging(long sessionId)
        {

        }

        /// <summary>
        /// The four-argument ringing overload does nothing, so PTT ringing handling happens only
        /// when the three-argument overload is called.
        /// </summary>
        public void onInviteRinging(long sessionId, string statusText, int statusCode, string message)
        {

        }

        public void onInviteUpdated(long sessionId, string audioCodecNames, string videoCodecNames, string screenCodecNames, bool existsAudio, bool existsVideo, bool existsScreen, string sipMessag)
        {

        }

        public void onRecvNotifyOfSubscription(long sessionId, string notifyMessage, byte[] messageData, int messageDataLength)
        {

        }

        public void onInviteBeginingForward(string forwardTo)
        {

        }

        /// <summary>
        /// Empty hook that the send-failure handler calls for Upload and Download entries.
        /// </summary>
        public virtual void DownloadUploadFailure(string reason, int code, long messageId)
        {
        }

        public virtual void DownloadUploadSuccess()
        {
        }

        public virtual void onPlayFileFinished(long sessionId, string fileName)
        {

        }

        public virtual void onStatistics(long sessionId, string stat)
        {

        }

        /// <summary>
        /// Empty hook for audio device changes.
        /// </summary>
        public virtual void onAudioDeviceChanged(PortSIP.AUDIO_DEVICE currentAudioDevice, System.Collections.ICollection availableAudioDevices)
        {

        }

        public virtual void onAudioFocusChange(int focusChange)
        {

        }
        #endregion

        protected int TimeTlsToUdp = 10;
        #endregion
    }
