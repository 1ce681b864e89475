/*
 * Connects the shared session voice controller to Android's AudioManager. It picks the output
 * route (speaker, earpiece, wired earbuds or Bluetooth SCO), takes and releases audio focus, and
 * reacts to phone-call and device-connection events from EventManager. Most changes funnel into
 * SetLoudspeakerStatus, which reads TalkState (built from AppData PTT and monitor state and the
 * ParseInfo invite table) and then sets the mode, SCO and speakerphone. One-shot timers delay
 * route changes after phone calls and reset SCO; every timer callback is marshalled through
 * MainThread. SystemAudioService, BluetoothHeadset, DeviceState and the native volume and mute
 * hooks return null, false or -1 here, so a derived class supplies the working values.
 */
using Android.Bluetooth;
using Android.Media;
using Android.OS;
using System;
using System.Timers;
using static Android.Content.PM.PackageManager;

namespace AndroidBase
{
    public class SessionVoiceControllerAndroid : SessionVoiceControllerBase
    {
        /// <summary>
        /// Created anew by each Focus call that actually requests focus. On systems before API 26
        /// this same instance must be passed to AbandonAudioFocus, so it is kept until AbadonFocus
        /// runs.
        /// </summary>
        private MyAudioFocusListener myAudioFocusListener;
        /// <summary>
        /// Built only on API 26 and above. On older systems it stays null, so AbadonFocus skips
        /// both abandon calls there.
        /// </summary>
        private AudioFocusRequestClass mFocusRequest;


        /// <summary>
        /// True once focus was granted. Focus returns early while it is set, and AbadonFocus clears
        /// it.
        /// </summary>
        private bool _focusState;
        /// <summary>
        /// Static, so all instances share the last reported phone state. Delayed timer callbacks
        /// re-read it when they fire, and SetLoudspeakerStatus reads it for speakerphone decisions.
        /// </summary>
        private static PhoneCall _phoneCallState;
        /// <summary>
        /// One-shot timer armed on call end. It is replaced on each End event and stopped at the
        /// start of every SetLoudspeakerStatus call.
        /// </summary>
        private Timer _timerIdle;
        /// <summary>
        /// Set when SetBluetooth has started SCO with a known talk state. On API 31 and above, a
        /// false value makes SetBluetooth restart SCO with a stop and then a start.
        /// </summary>
        public bool StartSco;
        /// <summary>
        /// Ten-second one-shot that resets SCO when SetBluetooth runs without a talk state.
        /// </summary>
        private Timer _timerSco;
        /// <summary>
        /// Cached telephony-feature result; it stays null until HasEarpiece first reads it.
        /// </summary>
        public bool? _hasEarpiece = null;
        /// <summary>
        /// Null means no PTT information. True and false feed TalkState as talking and not talking.
        /// </summary>
        private bool? _PTTtalk = null;
        private bool _groupListener = false;

        #region PhoneCallRecognition

        /// <summary>
        /// Handler currently subscribed to EventManager.PhoneCallEvent. It is static, so the
        /// subscription is shared by every instance.
        /// </summary>
        static protected System.Action<PhoneCall> _phoneCallEvent;
        /// <summary>
        /// The setter swaps the subscription: it removes the previous handler before adding the new
        /// one, so assigning again never double-subscribes, and assigning null only unsubscribes.
        /// </summary>
        static protected System.Action<PhoneCall> PhoneCallAction
        {
            set
            {
                if (_phoneCallEvent != null)
                {
                    EventManager.PhoneCallEvent -= _phoneCallEvent;
                }
                if (value != null)
                {
                    EventManager.PhoneCallEvent += value;
                }
                _phoneCallEvent = value;
            }
        }
        static protected System.Action<bool> _deviceAction;
        /// <summary>
        /// Same swap pattern for EventManager.AudioDeviceConnected.
        /// </summary>
        static protected System.Action<bool> DeviceAction
        {
            set
            {
                if (_deviceAction != null)
                {
                    EventManager.AudioDeviceConnected -= _deviceAction;
                }
                if (value != null)
                {
                    EventManager.AudioDeviceConnected += value;
                }
                _deviceAction = value;
            }
        }



        #endregion PhoneCall

        /// <summary>
        /// Must run before events are expected. It subscribes both handlers, clears the SCO flag,
        /// and calls SetloadDisable(true), which may turn the speakerphone on and release focus
        /// when nothing is active.
        /// </summary>
        public override void InitFirst()
        {
            PhoneCallAction = PhoneCallEvent;
            DeviceAction = DeviceConnected;
            StartSco = false;
            SetloadDisable(true);
        }


        protected override void OnMainThread(Action action)
        {
            MainThread.Work(action);
        }

        /// <summary>
        /// Returns null here. Every AudioManager call in this class goes through it, mostly inside
        /// try-catch wrappers, so routing only takes effect when a derived class overrides it.
        /// </summary>
        protected virtual AudioManager SystemAudioService
        {
            get
            {
                return null;
            }
        }

        #region PhoneCallRecognition

        /// <summary>
        /// A connected device asks for the Bluetooth route and a disconnect asks for the speaker.
        /// SetLoudspeakerStatus may still replace the device based on headset state.
        /// </summary>
        void DeviceConnected(bool state)
        {
            SetLoudspeakerStatus(state ? AudioDeviceType.Bluetooth : AudioDeviceType.Speaker, false);
        }

        /// <summary>
        /// Stops all audio, then abandons focus the same way Focus requested it: with the request
        /// object on API 26 and above, or with the listener before that. Focus state is cleared
        /// even if the abandon call throws, because the wrapper swallows the exception.
        /// </summary>
        private void AbadonFocus()
        {
            StopAll();
            if (mFocusRequest != null)
            {
                TryCatchMethod.ActionTryCatch(() =>
                {
                    if (Build.VERSION.SdkInt >= BuildVersionCodes.O)
                    {
                        SystemAudioService.AbandonAudioFocusRequest(mFocusRequest);
                    }
                    else
                    {
                        SystemAudioService.AbandonAudioFocus(myAudioFocusListener);
                    }
                });
            }
            _focusState = false;
            mFocusRequest = null;
        }

        /// <summary>
        /// StartAll runs on every call, even when focus is already held. On API 26 and above this
        /// requests transient exclusive focus with voice-communication attributes and allows
        /// delayed gain; earlier versions request transient may-duck focus on the voice-call
        /// stream. It returns true only for Granted. A delayed result or an exception returns
        /// false.
        /// </summary>
        public bool Focus()
        {
            try
            {

                StartAll();
                if (_focusState)
                {
                    return true;
                }

                myAudioFocusListener = new MyAudioFocusListener();
                AudioFocusRequest res;
                if (Build.VERSION.SdkInt >= BuildVersionCodes.O)
                {
                    var attr = new AudioAttributes.Builder().SetUsage(AudioUsageKind.VoiceCommunication)
                                                            .SetContentType(AudioContentType.Speech)
                                                            .SetLegacyStreamType(Stream.VoiceCall)
                                                            .Build();
                    mFocusRequest = new Android.Media.AudioFocusRequestClass.Builder(AudioFocus.GainTransientExclusive)
                                                        .SetAudioAttributes(attr)
                                                        .SetAcceptsDelayedFocusGain(true)
                                                        .SetOnAudioFocusChangeListener(myAudioFocusListener)
                                                        .Build();
                    res = SystemAudioService.RequestAudioFocus(mFocusRequest);
                }
                else
                {
                    res = SystemAudioService.RequestAudioFocus(myAudioFocusListener, Stream.VoiceCall, AudioFocus.GainTransientMayDuck);
                }
                _focusState = res == AudioFocusRequest.Granted;
            }
            catch
            {

            }
            return _focusState;
        }

        /// <summary>
        /// Safe to call repeatedly: it does nothing once the timer is null.
        /// </summary>
        private void StopTimerIdle()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (_timerIdle == null)
                {
                    return;
                }
                _timerIdle?.Stop();
                _timerIdle?.Dispose();
                _timerIdle = null;
            });
        }

        /// <summary>
        /// The body runs on the main thread. The state is recorded even when no session exists, so
        /// later timers and routing see it, but the route changes only while sessions exist. For
        /// example, if Start is followed by End within 200 ms, the Start timer sees End and does
        /// nothing.
        /// </summary>
        void PhoneCallEvent(PhoneCall state)
        {
            MainThread.Work(() =>
            {
                try
                {
                    _phoneCallState = state;
                    if (_sessions.Count == 0)
                    {
                        return;
                    }
                    Console.WriteLine("PhoneCallEvent");

                    switch (state)
                    {
                        case PhoneCall.End:
                            // A new End cancels any pending idle timer so only the latest
                            // one-second delay can return the route to the speaker.
                            StopTimerIdle();
                            _timerIdle = new Timer(1000.0);
                            _timerIdle.Elapsed += (Object sender, ElapsedEventArgs e) =>
                            {
                                MainThread.Work(() =>
                                {
                                    if (_phoneCallState == PhoneCall.End)
                                    {
                                        SetLoudspeakerStatus(AudioDeviceType.Speaker, false);
                                    }
                                });
                            };
                            _timerIdle.AutoReset = false;
                            _timerIdle.Start();
                            break;
                        case PhoneCall.Start:
                            {
                                // This timer is local and never stored, so StopTimerIdle cannot
                                // cancel it. The state check at fire time is what keeps it from
                                // acting after the call has ended.
                                Timer timer = new Timer(200.0);
                                timer.Elapsed += (Object sender, ElapsedEventArgs e) =>
                                {
                                    MainThread.Work(() =>
                                    {
                                        if (_phoneCallState == PhoneCall.Start)
                                        {
                                            SetLoudspeakerStatus(AudioDeviceType.Earpiece, true);
                                        }
                                    });
                                };
                                timer.AutoReset = false;
                                timer.Start();
                                break;
                            }
                        case PhoneCall.Ringing:
                            // Ringing clears SCO and puts the mode back to Normal right away,
                            // without any delay.
                            ResetSCO();
                            break;
                        default:
                            break;
                    }
                }
                catch
                {

                }
            });
        }


        /// <summary>
        /// Unless setMode is false, this sets the mode to Normal, then stops SCO, clears
        /// BluetoothScoOn on API 31 and above, and clears StartSco. When a Bluetooth headset is
        /// configured, StartBluetoothSco is called just before the stop.
        /// </summary>
        public void ResetSCO(bool setMode = true)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (setMode)
                {
                    SystemAudioService.Mode = Mode.Normal;
                }
                if (BluetoothHeadset)
                {
                    SystemAudioService.StartBluetoothSco();
                }
                SystemAudioService.StopBluetoothSco();
                if (Build.VERSION.SdkInt >= BuildVersionCodes.S)
                {
                    SystemAudioService.BluetoothScoOn = false;
                }
                StartSco = false;
            });
        }

        /// <summary>
        /// Acts only when the headset setting and the device state are both true and TalkState is
        /// true. Null or false does nothing.
        /// </summary>
        public void StartSCO()
        {
            if (BluetoothHeadset && DeviceState)
            {
                if (TalkState.HasValue)
                {
                    if (TalkState.Value)
                    {
                        SetBluetooth(true);
                    }
                }
            }
        }

        /// <summary>
        /// Does nothing while any talk state is known, true or false. Only with a null state does
        /// it cancel the pending SCO timer and stop SCO.
        /// </summary>
        public void StopSCO()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (TalkState.HasValue)
                {
                    return;
                }
                StopTimerSco();
                StartSco = false;
                SystemAudioService.StopBluetoothSco();
                if (Build.VERSION.SdkInt >= BuildVersionCodes.S)
                {
                    SystemAudioService.BluetoothScoOn = false;
                }
            });
        }

        #endregion

        /// <summary>
        /// Only removes the session; the route is not changed here.
        /// </summary>
        public override void HangUp(long session)
        {
            RemoveSession(session);
        }



        #region Timer

        void StopTimerSco()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                _timerSco?.Stop();
                _timerSco?.Dispose();
                _timerSco = null;
            });
        }

        /// <summary>
        /// Restarts a ten-second one-shot. When it fires, ResetSCO runs on the main thread, which
        /// also puts the mode back to Normal.
        /// </summary>
        void StartTimerBluethoth()
        {
            StopTimerSco();
            _timerSco = new Timer(10000.0);
            _timerSco.Elapsed += (Object sender, ElapsedEventArgs e) =>
            {
                MainThread.Work(() =>
                {
                    ResetSCO();
                });
            };
            _timerSco.AutoReset = false;
            _timerSco.Start();
        }

        /// <summary>
        /// With any talk state, this cancels the pending reset, sets the mode to InCommunication
        /// unless an AppData model flag selects Normal, and starts SCO. If SCO is off, or StartSco
        /// is still false on API 31 and above, SCO is stopped first so it restarts. Then
        /// BluetoothScoOn and StartSco are set. With a null state it only schedules the ten-second
        /// reset.
        /// </summary>
        void SetBluetooth(bool? talkState)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (talkState.HasValue)
                {
                    TryCatchMethod.ActionTryCatch(() =>
                    {
                        StopTimerSco();
                        SystemAudioService.Mode = AppData.InricoTM7 ? Mode.Normal : Mode.InCommunication;
                        if (!SystemAudioService.BluetoothScoOn || (Build.VERSION.SdkInt >= BuildVersionCodes.S && !StartSco))
                        {
                            TryCatchMethod.ActionTryCatch(() =>
                            {
                                SystemAudioService.StopBluetoothSco();
                            });
                            TryCatchMethod.ActionTryCatch(() =>
                            {
                                SystemAudioService.StartBluetoothSco();
                            });
                        }
                        else
                        {
                            SystemAudioService.StartBluetoothSco();
                        }
                        SystemAudioService.BluetoothScoOn = true;
                    });
                    StartSco = true;
                    return;
                }
                StartTimerBluethoth();
            });
        }

        #endregion



        /// <summary>
        /// Checks the PackageManager telephony feature and caches the result. On an exception it
        /// returns true without caching.
        /// </summary>
        public bool HasEarpiece
        {
            get
            {
                try
                {
                    if (!_hasEarpiece.HasValue)
                    {
                        _hasEarpiece = BaseContextApp.AppContext.PackageManager.HasSystemFeature(FeatureTelephony);
                    }
                    return _hasEarpiece.Value;
                }
                catch
                {
                    return true;
                }
            }
        }

        public virtual bool BleConnected
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Mirrors DeviceState, so it is false unless a derived class overrides DeviceState.
        /// </summary>
        public bool HasBleHeadset
        {
            get
            {
                return DeviceState;
            }
        }


        /// <summary>
        /// The setter ignores an unchanged value. A change reroutes with Speaker as the requested
        /// device, which SetLoudspeakerStatus may replace.
        /// </summary>
        public bool? PTTTalk
        {
            get
            {
                return _PTTtalk;
            }
            set
            {
                if (_PTTtalk == value)
                {
                    return;
                }
                _PTTtalk = value;
                SetLoudspeakerStatus(AudioDeviceType.Speaker, false);
            }
        }
        public bool GroupListener
        {
            get
            {
                return _groupListener;
            }
            set
            {
                if (_groupListener == value)
                {
                    return;
                }
                _groupListener = value;
                SetLoudspeakerStatus(AudioDeviceType.Speaker, false);
            }
        }

        /// <summary>
        /// Clears both flags without rerouting, unlike the property setters.
        /// </summary>
        public void ResetAll()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                _PTTtalk = null;
                _groupListener = false;
            });
        }

        /// <summary>
        /// True while a monitor session is active (MonitorSessionId above -1) or PTTTalk is true.
        /// False while group listening or PTTTalk is false. Null otherwise. An active PTT session
        /// in Single or IndividualPTT mode overrides this: true only when its invite exists and is
        /// not ringing, else false. Example: PTTTalk true with PTT session 5 in Single mode still
        /// ringing gives false.
        /// </summary>
        public bool? TalkState
        {
            get
            {
                bool? talk = null;
                TryCatchMethod.ActionTryCatch(() =>
                {
                    if (AppData.MonitorSessionId > -1 || (PTTTalk.HasValue && PTTTalk.Value))
                    {
                        talk = true;
                    }
                    else if (GroupListener || (PTTTalk.HasValue && !PTTTalk.Value))
                    {
                        talk = false;
                    }
                    if (AppData.PTTData.PTTSessionId != -1)
                    {
                        if (AppData.PTTData.CurrentMode == CallMode.Single || AppData.PTTData.CurrentMode == CallMode.IndividualPTT)
                        {
                            talk = false;
                            if (ParseInfo.ListInviteInfo.ContainsKey(AppData.PTTData.PTTSessionId))
                            {
                                talk = !ParseInfo.ListInviteInfo[AppData.PTTData.PTTSessionId].Ringing;
                            }
                        }
                    }
                });
                return talk;
            }
        }
        /// <summary>
        /// Releases focus, and through AbadonFocus stops all audio, only when no talk state is
        /// known.
        /// </summary>
        public void StopAudio()
        {
            if (!TalkState.HasValue)
            {
                AbadonFocus();
            }
        }

        #region Player


        bool _playerState = false;
        /// <summary>
        /// The setter reroutes on every assignment, even when the value is unchanged.
        /// </summary>
        public bool PlayerState //state player, etc.
        {
            get
            {
                return _playerState;
            }
            set
            {
                _playerState = value;
                SetLoudspeakerStatus(AudioDeviceType.Speaker, false);
            }
        }

        #endregion Player

        protected virtual bool BluetoothHeadset
        {
            get
            {
                return false;
            }
        }

        protected virtual bool DeviceState
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// True for Bluetooth configured with a connected device, or for a wired headset.
        /// </summary>
        public bool Headset
        {
            get
            {
                return (BluetoothHeadset && HasBleHeadset) || BluetoothRecever.HasWiredHeadset;
            }
        }

        /// <summary>
        /// Main routing path. It cancels the idle timer. In silent mode only forced calls continue.
        /// Unless PTTSound is set and the call is not forced, focus is released when nothing is
        /// active, or required otherwise, and the call stops if focus is denied. A configured
        /// Bluetooth device then replaces the requested device with Bluetooth; a wired headset
        /// replaces it with Earbud and turns the speakerphone off.
        /// </summary>
        public void SetLoudspeakerStatus(AudioDeviceType device, bool force = false)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                StopTimerIdle();
                if (AppData.SilentMode && !force)
                {
                    return;
                }
                if (!AppData.PTTSound || force)
                {
                    if (!TalkState.HasValue && !PlayerState)
                    {
                        AbadonFocus();
                    }
                    else if (!Focus())
                    {
                        return;
                    }
                }


                if (BluetoothHeadset)
                {
                    EventManager.AddLog?.Invoke("Settings BluetoothHeadset = true", LogsState.Debug);
                    if (HasBleHeadset)
                    {
                        EventManager.AddLog?.Invoke("HasBleHeadset = true", LogsState.Debug);
                        device = AudioDeviceType.Bluetooth;
                    }
                    else if (BluetoothRecever.HasWiredHeadset)
                    {
                        EventManager.AddLog?.Invoke("HasWiredHeadset = true", LogsState.Debug);
                        device = AudioDeviceType.Earbud;
                        SystemAudioService.SpeakerphoneOn = false;
                    }
                }
                else
                if (BluetoothRecever.HasWiredHeadset) //the wires are inserted:
                {
                    EventManager.AddLog?.Invoke("BluetoothHeadset = false, HasWiredHeadset = true", LogsState.Debug);
                    device = AudioDeviceType.Earbud;
                    SystemAudioService.SpeakerphoneOn = false;
                }
                // The Bluetooth route ends here: it sends the Normal-mode device parameters and
                // hands SCO handling to SetBluetooth.
                if (device == AudioDeviceType.Bluetooth) //Call over BT:
                {
                    SetDevicesAudio(Mode.Normal);
                    SetBluetooth(TalkState);
                    return;
                }
                // Example: TalkState true with the model flag unset gives InCommunication;
                // TalkState false or null gives Normal.
                Mode mode = TalkState.HasValue && TalkState.Value && !AppData.InricoTM7 ? Mode.InCommunication : Mode.Normal;

                SetDevicesAudio(mode);
                if (SystemAudioService.Mode != mode)
                {
                    SystemAudioService.Mode = mode;
                }
                Console.WriteLine("SetLoudspeakerStatus mode=" + mode.ToString());
                TryCatchMethod.ActionTryCatch(() =>
                {
                    if (SystemAudioService.BluetoothScoOn)
                    {
                        SystemAudioService.BluetoothScoOn = false;
                        SystemAudioService.StopBluetoothSco();
                    }
                });
                // Here headPhones means the speakerphone may be used: true unless the route is
                // wired earbuds or incoming calls are locked.
                bool headPhones = device != AudioDeviceType.Earbud && !AppData.IncomingCallLocked;
                // In InCommunication mode the speakerphone is set only while a phone call is in
                // the Start state. The method then returns, unless a PTT session in Single or
                // IndividualPTT mode is active, in which case the per-invite rule below applies.
                if (mode == Mode.InCommunication)
                {
                    if (headPhones && _phoneCallState == PhoneCall.Start)
                    {
                        SystemAudioService.SpeakerphoneOn = SupportSpeakerphoneOn;
                    }
                    if (AppData.PTTData.PTTSessionId == -1 || (AppData.PTTData.CurrentMode != CallMode.Single && AppData.PTTData.CurrentMode != CallMode.IndividualPTT))
                    {
                        return;
                    }
                }
                // Per-invite override: a ringing invite forces the speakerphone on, and a
                // non-speaker invite forces it off. The invite is indexed without a key check; a
                // missing key throws inside the wrapper and leaves the speakerphone unchanged.
                if (AppData.PTTData.PTTSessionId != -1)
                {
                    if (ParseInfo.ListInviteInfo[AppData.PTTData.PTTSessionId].Ringing)
                    {
                        headPhones = true;
                    }
                    else if (!ParseInfo.ListInviteInfo[AppData.PTTData.PTTSessionId].Speaker)
                    {
                        headPhones = false;
                    }
                }
                var enable = SupportSpeakerphoneOn;
                EventManager.AddLog?.Invoke("SupportSpeakerphoneOn=" + enable.ToString(), LogsState.Debug);

                var audioManager = SystemAudioService;
                var sop = audioManager.SpeakerphoneOn;
                // SpeakerphoneOn is written only when the wanted value differs from the current
                // one.
                var v1 = headPhones && enable;
                if (v1 != sop)
                {
                    audioManager.SpeakerphoneOn = headPhones && enable;
                }
            });
        }

        /// <summary>
        /// Feeds SpeakerphoneOn in SetLoudspeakerStatus and SetloadDisable. It can yield false only
        /// through the DisableSpeakerphoneOnDevices branch, where a known talk state is negated.
        /// </summary>
        bool SupportSpeakerphoneOn
        {
            get
            {

                if (!AppData.InricoTM7)
                {
                    if (DisableSpeakerphoneOnDevices)
                    {
                        if (TalkState.HasValue)
                        {
                            return !TalkState.Value;
                        }
                    }
                    return true;
                }
                return true;
            }
        }

        /// <summary>
        /// True only when both AppData model flags are set.
        /// </summary>
        bool DisableSpeakerphoneOnDevices
        {
            get
            {
                return AppData.Calviria360 && AppData.InricoTM7;
            }
        }

        /// <summary>
        /// Returns early when Bluetooth is configured and either a Bluetooth or a wired headset is
        /// present. With no talk state, and either no PTT session or an Emergency-type PTT
        /// extension source, it optionally sets the speakerphone (when speakerOn is true) and then
        /// calls StopAudio.
        /// </summary>
        public void SetloadDisable(bool speakerOn = false)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (BluetoothHeadset)
                {
                    if (HasBleHeadset || BluetoothRecever.HasWiredHeadset)
                    {
                        return;
                    }
                }
                if (!TalkState.HasValue)
                {
                    if (AppData.PTTData.PTTSessionId == -1 || (AppData.PTTData.PTTSessionId != -1 && AppData.PttExtentionSourse.CurrentType == TypeSwich.Emergency))
                    {
                        if (speakerOn)
                        {
                            SystemAudioService.SpeakerphoneOn = SupportSpeakerphoneOn;
                        }
                        StopAudio();
                    }
                }
            });
        }






        /// <summary>
        /// Sends model-specific parameter strings through SetParameters when the matching AppData
        /// flag is set. InCommunication selects the "on" values and every other mode the "off"
        /// values. Each model runs in its own wrapper, so a failure in one does not skip the other.
        /// </summary>
        void SetDevicesAudio(Mode mode)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (AppData.Tello590P)
                {
                    EventManager.AddLog?.Invoke("SetTeloAudio is Tello590P", LogsState.Debug);

                    var str = mode == Mode.InCommunication ? "SET_MIC_CHOOSE=1" : "SET_MIC_CHOOSE=0";
                    SystemAudioService.SetParameters(str);
                    SystemAudioService.SetParameters(str);
                    EventManager.AddLog?.Invoke("SetTeloAudio=" + str, LogsState.Debug);
                }
            });
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (AppData.Inrico350)
                {
                    EventManager.AddLog?.Invoke("SetTeloAudio is Tello590P", LogsState.Debug);

                    string str1 = "";
                    string str2 = "";
                    if (mode == Mode.InCommunication)
                    {
                        str1 = "ext\u00A0mic\u00A0sel=on";
                        str2 = "NC_Module_mode=POC_half_duplex";
                    }
                    else
                    {
                        str1 = "ext\u00A0mic\u00A0sel=off";
                        str2 = "NC_Module_mode=off";
                    }
                    SystemAudioService.SetParameters(str1);
                    SystemAudioService.SetParameters(str2);
                    EventManager.AddLog?.Invoke("SetInrico350Audio=" + str1 + " " + str2, LogsState.Debug);
                }
            });
        }

        /// <summary>
        /// A negative session returns the volume unchanged. A ringing invite that is not in Single
        /// or IndividualPTT mode is forced to 0 before the base adjustment. The adjusted value goes
        /// to SetChannelOutputVolumeScaling and is returned. Because the lambda captures volume, an
        /// exception still returns whatever value had been assigned so far.
        /// </summary>
        public override int DynamicVolume(long session, int volume)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                Console.WriteLine("DynamicVolume volume=" + volume);
                if (session >= 0)
                {
                    if (ParseInfo.ListInviteInfo.ContainsKey(session))
                    {
                        if (ParseInfo.ListInviteInfo[session].Ringing &&
                            ParseInfo.ListInviteInfo[session].CurrentMode != CallMode.IndividualPTT
                            && ParseInfo.ListInviteInfo[session].CurrentMode != CallMode.Single)
                        {
                            volume = 0;
                        }
                    }
                    volume = base.DynamicVolume(session, volume);
                    SetChannelOutputVolumeScaling(session, volume);
                }
            });


            return volume;
        }


        /// <summary>
        /// Returns -1 here; a derived class supplies the native volume scaling.
        /// </summary>
        protected virtual long SetChannelOutputVolumeScaling(long session, int volumeVal)
        {
            return -1;
        }

        public virtual long MuteInputVolume(long session, bool val)
        {
            return -1;
        }

        public void OnResume()
        {
        }

        /// <summary>
        /// Returns 0 without muting while SIP is not registered. The mute flag comes from the
        /// session's invite info and defaults to false, and the monitor session is never muted. On
        /// an exception the stack trace is logged and -1 is returned.
        /// </summary>
        public override int MuteOutgoingSession(long sessionId)
        {
            try
            {
                if (!AppData.SIPRegistered)
                {
                    return 0;
                }
                bool mute = false;
                if (ParseInfo.ListInviteInfo.ContainsKey(sessionId))
                {
                    mute = ParseInfo.ListInviteInfo[sessionId].Mute;
                }
                if (AppData.MonitorSessionId == sessionId)
                {
                    mute = false;
                }
                return MuteSession(sessionId, mute);
            }
            catch (Exception ex)
            {
                string str = ex.StackTrace;
                EventManager.AddLog?.Invoke(str, LogsState.Console);
            }
            return -1;
        }

        /// <summary>
        /// Returns -1 here; a derived class performs the actual mute.
        /// </summary>
        protected virtual int MuteSession(long sessionId, bool muteOutgoing)
        {
            return -1;
        }
    }
}
