/*
 * Runs the main alarm screen of the mobile app: the four hold-to-send alarm buttons, the LW
 * check-in timer, the man-down countdown dialog, location sends and photo reports. App-level hooks
 * are wired once through ViewWillAppear and InitEvent and torn down in ViewDidDisappear, while
 * button handlers are wired by InitEventUI and removed by CloseUI; the flags _initedApp and
 * _inited keep each side from running twice. A press marks its type as waiting with AddButton and
 * hands a send delegate to MainController.SendWaitAlarm. Server replies come back through
 * AlarmTypeAnswer, which repaints buttons and calls AlarmCompleted, and that reconnects only once
 * ActiveState shows nothing pending. Static click handlers reach the live controller through
 * MainController.Instance.MainViewController.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Locations;
using Android.OS;
using Android.Text;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using AndroidBase;
using AndroidX.Core.Content;
using LocalizeBase;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Timer = System.Timers.Timer;
using Path = System.IO.Path;

namespace GartaRo
{
    public class ButtonController : ButtonControllBase
    {
        #region Override Methods
        /// <summary>
        /// Self-rescheduling 5-second timer that refreshes the location label; it is replaced,
        /// never reused, by StartTimerUpdate.
        /// </summary>
        Timer _timerUpdate;

        /// <summary>
        /// Repeating timer that exists only while the PTT mode is RTT_PTT_SAFETY; see
        /// StartTimerRTT.
        /// </summary>
        Timer _timerRTT;

        /// <summary>
        /// One-shot 3-second timer that delays re-enabling the LW buttons; null when no delay is
        /// pending.
        /// </summary>
        Timer _lockLW = null;
        /// <summary>
        /// Hold-to-fill helpers, one per alarm button; InitEventUI binds each to its progress bar,
        /// button and send method, and UnregisterEventUI releases them.
        /// </summary>
        ButtonFill EmergancyTimer = new ButtonFill(2000);
        ButtonFill FirstAidTimer = new ButtonFill(2000);
        ButtonFill PolicTimer = new ButtonFill(2000);
        ButtonFill FireFightersTimer = new ButtonFill(2000);
        /// <summary>
        /// The man-down or shake dialog currently on screen, if any; ShowAlarmDialog reuses it
        /// while it is showing and only updates its title.
        /// </summary>
        Android.App.Dialog AlarmDialog = null;
        /// <summary>
        /// One-second countdown timer for a pending man-down alarm; non-null means a countdown is
        /// running, which SendAlarMD and SendMandown both test.
        /// </summary>
        Timer _timeAlarmDialog;
        /// <summary>
        /// Created with the no-argument Handler constructor, so it posts to the looper of the
        /// thread that built this controller; ExpiredTime uses it for the delayed callback.
        /// </summary>
        Android.OS.Handler _mHandler = new Android.OS.Handler();
        /// <summary>
        /// True while an LW start, reset, stop or alarm is waiting for the server; SetLWState shows
        /// the LW spinner while it is set.
        /// </summary>
        public bool LWLoading;
        /// <summary>
        /// User-facing LW phase: Start shows the Go panel, Started and Completed show the
        /// Close/Reset panel.
        /// </summary>
        public LWUserStateType LWState;
        /// <summary>
        /// Called each time the screen is shown: reconnects to the server when SIP is not
        /// registered, then lets MainController show its dispatcher-no-answer dialog if it has one
        /// pending.
        /// </summary>
        public override void DidAppear()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                base.DidAppear();
                if (!AppData.SIPRegistered)
                {
                    MainController.Instance.ConnectToServer(RedundancyConnection.IpAdressValue);
                }
                MainController.Instance.ShowDispatcherNoAnswerDialog();
            });
        }

        /// <summary>
        /// Set once the app-level events are wired by InitEvent; cleared only by ViewDidDisappear,
        /// so hiding and showing the screen does not wire them twice.
        /// </summary>
        bool _initedApp = false;
        /// <summary>
        /// Registered as ChechAppEvent in InitEvent; it waits for the connection before running the
        /// base check.
        /// </summary>
        protected override void Check()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                MainController.Instance.WaiteConnect();
                base.Check();
            });
        }

        /// <summary>
        /// Tears down only the UI side: the exit dialog, any pending expired-time callback, click
        /// handlers and PTT events. Clearing _inited makes the next InitUI re-initialise PTT and
        /// re-wire the buttons.
        /// </summary>
        public void CloseUI()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                CloseExitDialog();
                RemoveOld();

                UnregisterEventUI();
                TryCatchMethod.ActionTryCatch(() => MainController.Instance.PTT.UnscribeEvent());

                _inited = false;
            });
        }

        /// <summary>
        /// Runs the UI teardown first, then the app-level teardown when _initedApp is set, and
        /// finally stops fall detection and cancels any pending man-down alarm. Each stage has its
        /// own try-catch so a failure in one does not skip the next.
        /// </summary>
        public override void ViewDidDisappear()
        {
            base.ViewDidDisappear();
            CloseExitDialog();
            Attach = null;
            TryCatchMethod.ActionTryCatch(() => {

                CloseUI();
                if (_initedApp)
                {
                    _initedApp = false;
                    UnregisterEvent();
                    LWLoading = false;
                    LWState = LWUserStateType.Start;
                    // The location tick is detached before the timer is stopped so a tick already
                    // in flight does not start a new location send after teardown.
                    AlarmTimer.Tick -= SendLocatioTick;
                    AlarmTimer.Stop();
                    LocationService.Instance.DisconnectLocation();
                    AlarmTimer.AlarmButtonState = false;
                    MainController.Instance.WaitSenderController.Close();
                    WaiteAnswerButtons.Clear();
                    WaiteConnectionCounter = 0;
                    NavigationUi.Instance.AppActivityMain = null;
                }
            });

            TryCatchMethod.ActionTryCatch(() =>
            {
                MainController.Instance.FailDetectorController.StopDetect();
                CancelAlarm();
            });
        }

        /// <summary>
        /// Builds the alarm dialog if none is showing, or only refreshes its title if one is.
        /// SendAlarMD calls this once per second, so on later ticks only the title set at the end
        /// changes. A shake alarm gets reset/stop/back buttons tied to the LW timer; every other
        /// alarm gets a non-cancelable send/cancel pair.
        /// </summary>
        void ShowAlarmDialog(AlarmEventType alarm)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                string user = string.Empty;
                string message = string.Empty;

                // GetInfoAlarm fills both the dialog message and the title text from the alarm
                // type.
                GetInfoAlarm(alarm, ref message, ref user);

                if (NavigationUi.Instance.AppActivityMain != null)
                {
                    if (AlarmDialog == null || !AlarmDialog.IsShowing)
                    {
                        // Dismisses a dialog that exists but is no longer showing, before the
                        // field is replaced.
                        AlarmDialog?.Dismiss();
                        Action right = () => { SendMandown(alarm); };
                        Action midle = () => { };
                        Action left = () => { };

                        if (alarm == AlarmEventType.Shake)
                        {
                            string rightCaption = Localize.CurrentLanguage.Reset.ToUpper();
                            string midleCaption = Localize.CurrentLanguage.Stop.ToUpper(); ;
                            string leftCaption = Localize.CurrentLanguage.Back.ToUpper(); ;

                            // When the service lacks LW, or lacks LW stop or LW reset, the
                            // matching caption is replaced by the text "null" before it is passed
                            // to ShowDialogOkNo.
                            if (!AppData.CurrentRegisterService.LW)
                            {
                                midleCaption = "null";
                                rightCaption = "null";
                            }
                            else
                            {
                                if (!AppData.CurrentRegisterService.LWStop)
                                {
                                    midleCaption = "null";
                                }
                                if (!AppData.CurrentRegisterService.LWReset)
                                {
                                    rightCaption = "null";
                                }
                            }

                            // For shake, the right button no longer sends the alarm: it restarts
                            // the LW timer. Each shake button ends by stopping the sound and
                            // dismissing the countdown, so no alarm follows.
                            right = () =>
                            {
                                LWReset(null, null);
                                MainController.Instance.SoundControl.AlarmStop();
                                CancelAlarmTimer();
                            };
                            midle = () =>
                            {
                                // force is true because the Close button on the main screen may be
                                // disabled while the dialog is up, and without force LWClose would
                                // skip the stop message.
                                LWClose(null, null, true);
                                MainController.Instance.SoundControl.AlarmStop();
                                CancelAlarmTimer();
                            };
                            left = () =>
                            {
                                NotificationController.Instance.HideCheckInTimerNotification();
                                MainController.Instance.SoundControl.AlarmStop();
                                CancelAlarmTimer();
                            };

                            AlarmDialog = MainController.Instance.ShowDialogOkNo(message, right, user, rightCaption, midleCaption, midle, leftCaption, left);
                        }
                        else
                        {
                            // Send queues the alarm at once through SendMandown; Cancel runs the
                            // full CancelAlarm, which also tells the detector and clears
                            // notifications.
                            AlarmDialog = MainController.Instance.ShowDialogOkNo(message, right, "TRBOnet Mobile", Localize.CurrentLanguage.Text_Send, Localize.CurrentLanguage.Cancel, CancelAlarm, "");
                            AlarmDialog.SetCancelable(false); //2020-09-19 Невозможно закрыть
                            AlarmDialog.SetTitle(user);
                            NotificationController.Instance.SendNotify(new string[] { user }, 1, TypeNotify.MandownDetect, true, true);
                        }
                    }
                    // Runs on every call, including the countdown refreshes where the dialog
                    // already exists.
                    AlarmDialog.SetTitle(user);
                }
            });
        }

        /// <summary>
        /// Stops the countdown and closes the dialog without telling the detector or clearing
        /// notifications; CancelAlarm does the full cancel.
        /// </summary>
        void CancelAlarmTimer()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                _timeAlarmDialog?.Stop();
                _timeAlarmDialog = null;
                AlarmDialog?.Dismiss();
            });
        }

        /// <summary>
        /// Starts the man-down countdown. The guard returns when a countdown is already running, so
        /// repeated detections during the countdown do not restart it. The counter starts at the
        /// pre-alarm time in seconds; for example 10 gives nine title refreshes and the send on the
        /// tenth tick.
        /// </summary>
        void SendAlarMD(AlarmEventType alarm)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (_timeAlarmDialog != null) return;
                Action sendAlarm = null;
                sendAlarm = () => {

                    SendMandown(alarm);

                };
                // _counter is shared with the timer callback below and is only reset here.
                _counter = (int)MainController.Instance.Settings.GetSetPreAlarmTime;
                EventManager.OpenApp?.Invoke();

                // Clears any leftover dialog before the new one is shown; _timeAlarmDialog is
                // already null because of the guard above.
                CancelAlarmTimer();
                ShowAlarmDialog(alarm);
                MainController.Instance.SoundControl.PlayAlarmFailDetect(11);
                _timeAlarmDialog = new Timer(1000);
                // Elapsed runs on a thread-pool thread, so the dialog refresh is marshalled to the
                // main thread.
                _timeAlarmDialog.Elapsed += (object sender, System.Timers.ElapsedEventArgs e) =>
                {
                    _counter--;
                    // The send is triggered on the tick where the counter reaches zero or below
                    // (a pre-alarm time of 0 sends on the first tick).
                    if (_counter <= 0)
                    {
                        sendAlarm?.Invoke();
                    }
                    else
                    {
                        AndroidBase.MainThread.Work(() =>
                        {
                            ShowAlarmDialog(alarm);
                        });
                    }
                };
                // The timer stays running after the send is triggered; SendMandown stops it and
                // clears the field.
                _timeAlarmDialog.Start();
            });
        }

        /// <summary>
        /// Full cancel of a man-down alarm: clears the alert in MainController and the detector,
        /// stops sound, removes the notification, stops the countdown and drops any report
        /// attachment.
        /// </summary>
        void CancelAlarm()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                MainController.Instance.NoAlert(SendingType.Mandown);
                MainController.Instance.FailDetectorController.CancelMandown();
                MainController.Instance.SoundControl.AlarmStop();
                NotificationController.Instance.ClearByType(TypeNotify.MandownDetect);
                _timeAlarmDialog?.Stop();
                _timeAlarmDialog = null;
                AlarmDialog?.Dismiss();
                Attach = null;
            });
        }

        /// <summary>
        /// Stops sound and clears the matching notification, then queues the alarm only if the
        /// countdown field is still set. For a shake alarm this is reached from the countdown
        /// ending, since the shake dialog's buttons do other things.
        /// </summary>
        void SendMandown(AlarmEventType alarmType)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (alarmType == AlarmEventType.Shake)
                {
                    NotificationController.Instance.HideCheckInTimerNotification();
                    MainController.Instance.SoundControl.AlarmStop();
                }
                else
                {
                    NotificationController.Instance.ClearByType(TypeNotify.MandownDetect);
                    MainController.Instance.FailDetectorController.CancelMandown();
                    MainController.Instance.SoundControl.AlarmStop();
                }

                // The alarm is queued only while a countdown is pending, with or without a dialog.
                // A call that comes after it was cancelled or sent sends nothing and only tidies up.
                if (_timeAlarmDialog != null)
                {
                    _timeAlarmDialog.Stop();
                    _timeAlarmDialog = null;
                    // The alarm type is mapped to a sending type; AddButton marks it waiting
                    // before SendWaitAlarm gets the delegate that performs the send.
                    var type = GetSendingTypeByAlarm(alarmType);
                    AddButton(type);

                    MainController.Instance.SendWaitAlarm(() => { return MainController.Instance.SendTypeAlarm(type); }, type);
                    AlarmDialog?.Dismiss();
                }
                CancelAlarmTimer();
            });
        }
       
        /// <summary>
        /// Turns the accelerometer and compass on when any of man-down, no-movements or shake is
        /// enabled, and starts or stops detection to match. It registers itself as the handler for
        /// all three state changes, so toggling any of them recomputes the combined state.
        /// </summary>
        private void InitFailDetect()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                bool state = MainController.Instance.Settings.ValueSetting(SwitchElemetnName.ManDown) == true || MainController.Instance.Settings.ValueSetting(SwitchElemetnName.NoMovements) == true || MainController.Instance.Settings.ValueSetting(SwitchElemetnName.Shake) == true;

                MainController.Instance.FailDetectorController.ToggleAccelerometer(state);
                MainController.Instance.FailDetectorController.ToggleCompass(state);

                // Detector fail actions go to SendAlarMD, which starts the countdown dialog.
                PlayFailAction = SendAlarMD;
                MandownState = InitFailDetect;
                NoMovementsState = InitFailDetect;
                ShakeState = InitFailDetect;
                if (state)
                {
                    MainController.Instance.FailDetectorController.StartDetect();
                }
                else
                {
                    MainController.Instance.FailDetectorController.StopDetect();
                }
            });
        }

        /// <summary>
        /// Drops the RTT timer. RTTWaite is cleared only outside RTT_PTT_SAFETY mode, so in that
        /// mode the wait flag stays set after the timer is stopped.
        /// </summary>
        public void StopTimerRTT()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (_timerRTT != null)
                {
                    _timerRTT.Stop();
                }
                _timerRTT = null;
                if (AppData.PTTData.PTTMode != PTTType.RTT_PTT_SAFETY)
                {
                    AppData.RTTWaite = false;
                }
            });
        }

        /// <summary>
        /// In RTT_PTT_SAFETY mode sets RTTWaite, which keeps ActiveState true, and starts a timer
        /// of 300000 ms (five minutes). AutoReset is true, so every five minutes the flag is
        /// cleared and AlarmCompleted gets a chance to reconnect. In other modes it only stops the
        /// old timer.
        /// </summary>
        public void StartTimerRTT()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                StopTimerRTT();
                if (AppData.PTTData.PTTMode == PTTType.RTT_PTT_SAFETY)
                {
                    AppData.RTTWaite = true;

                    _timerRTT = new Timer();
                    _timerRTT.Interval = 300000;
                    _timerRTT.AutoReset = true;
                    _timerRTT.Elapsed += (object sender, System.Timers.ElapsedEventArgs e) =>
                    {
                        AppData.RTTWaite = false;
                        AlarmCompleted();
                    };
                    _timerRTT.Start();
                }
            });
        }

        /// <summary>
        /// App-level setup happens once per _initedApp cycle; UI setup runs on every appearance
        /// because the activity may have been recreated.
        /// </summary>
        public override void ViewWillAppear()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (!_initedApp)
                {
                    InitEvent();
                    // Applies the normal and emergency location intervals to the alarm timer
                    // before the fail detector is started.
                    AlarmTimer.Changed(AppData.TimeLocation, AppData.TimeEmergencyLocation);
                    MainController.Instance.SoundControl.InitSound();
                    InitFailDetect();
                    _initedApp = true;
                }
            });

            InitUI();

            NavigationUi.Instance.ShowPushNotification();
        }

        /// <summary>
        /// Repaints the whole screen from the controller state. Returns at once without an
        /// activity. PTT is initialised only when the UI events are not wired yet, and InitEventUI
        /// then sets _inited.
        /// </summary>
        public void InitUI()
        {
            if (NavigationUi.Instance.AppActivityMain == null)
                return;

            if (!_inited)
            {
                MainController.Instance.PTT.Init();
            }
            
            InitEventUI();
            // Each ButtonFill receives a Tick of 0 before the buttons are repainted.
            FirstAidTimer.Tick?.Invoke(0);
            FireFightersTimer.Tick?.Invoke(0);
            EmergancyTimer.Tick?.Invoke(0);
            PolicTimer.Tick?.Invoke(0);
            // With answer false these calls only repaint: a type still in WaiteAnswerButtons is
            // drawn disabled with its spinner, and nothing is removed, alerted or completed.
            AlarmTypeAnswer(!WaiteAnswerButtons.Contains(SendingType.FirstAid), (int)SendingType.FirstAid,false,string.Empty,0, null);
            AlarmTypeAnswer(!WaiteAnswerButtons.Contains(SendingType.Emergency), (int)SendingType.Emergency, false, string.Empty, 0, null);
            AlarmTypeAnswer(!WaiteAnswerButtons.Contains(SendingType.TimeWarningLocation), (int)SendingType.TimeWarningLocation, false, string.Empty, 0, null);
            AlarmTypeAnswer(!WaiteAnswerButtons.Contains(SendingType.Report), (int)SendingType.Report, false, string.Empty, 0, null);
            AlarmTypeAnswer(!WaiteAnswerButtons.Contains(SendingType.Police), (int)SendingType.Police, false, string.Empty, 0, null);
            AlarmTypeAnswer(!WaiteAnswerButtons.Contains(SendingType.Firefighters), (int)SendingType.Firefighters, false, string.Empty, 0, null);
            SetLWState();

            TryCatchMethod.ActionTryCatch(() =>
            {
                var MainActivity = NavigationUi.Instance.AppActivityMain;

                if (MainActivity != null)
                {
                    SetBtnState(MainActivity.PTTButton, MainActivity.LoadingPTT, !WaiteAnswerButtons.Contains(SendingType.NormalPTT));
                }
            });

            SetLocationIco();

            SetLocationText();
            SetText();
            // Window.SetStatusBarColor exists from API level 21, so older devices keep the default
            // status bar.
            if ((int)Android.OS.Build.VERSION.SdkInt >= 21)
            {
                NavigationUi.Instance.CurrentActivity.Window.SetStatusBarColor(ColorInfo.MainBackground);
            }



        }

        /// <summary>
        /// Asks PTT to refresh its state only when no PTT session is open (id -1), then refreshes
        /// the location label.
        /// </summary>
        public void UpdateTextState()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (AppData.PTTData.PTTSessionId == -1)
                {
                    MainController.Instance.PTT.PTTState();
                }
                SetLocationText();
            });
        }

        /// <summary>
        /// Service-provided captions win over the localised defaults whenever they are non-empty;
        /// the remaining labels always come from the current language.
        /// </summary>
        public void SetText()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                var MainActivity = NavigationUi.Instance.AppActivityMain;

                if (MainActivity != null)
                {
                    MainActivity.EmergancyLabel.Text = string.IsNullOrEmpty(AppData.CurrentRegisterService.EmergancyCaption) ? Localize.CurrentLanguage.Emergency : AppData.CurrentRegisterService.EmergancyCaption;
                    MainActivity.CheckInTimerLabel.Text = string.IsNullOrEmpty(AppData.CurrentRegisterService.LWCaption) ? Localize.CurrentLanguage.CheckInTimer : AppData.CurrentRegisterService.LWCaption;
                    MainActivity.ReportLabel.Text = string.IsNullOrEmpty(AppData.CurrentRegisterService.ReportCaption) ? Localize.CurrentLanguage.ReportIncident : AppData.CurrentRegisterService.ReportCaption;
                    MainActivity.FirstAidLabel.Text = string.IsNullOrEmpty(AppData.CurrentRegisterService.FirstAidCaption) ? Localize.CurrentLanguage.FirstAID : AppData.CurrentRegisterService.FirstAidCaption;
                    MainActivity.FireLabel.Text = string.IsNullOrEmpty(AppData.CurrentRegisterService.FireCaption) ? Localize.CurrentLanguage.Firefighters : AppData.CurrentRegisterService.FireCaption;
                    MainActivity.PoliceLabel.Text = string.IsNullOrEmpty(AppData.CurrentRegisterService.PoliceCaption) ? Localize.CurrentLanguage.Police : AppData.CurrentRegisterService.PoliceCaption;

                    MainActivity.StartLabel.Text = Localize.CurrentLanguage.Start;
                    MainActivity.ResetLabel.Text = Localize.CurrentLanguage.Reset;
                    MainActivity.CloseLabel.Text = Localize.CurrentLanguage.Close;
                    MainActivity.MinLabel.Text = Localize.CurrentLanguage.Min;
                    MainActivity.TextShake.Text = Localize.CurrentLanguage.Shake;
                    MainActivity.TextMandown.Text = Localize.CurrentLanguage.ManDown;
                    MainActivity.TextNoMovements.Text = Localize.CurrentLanguage.Menu_NoMovements;
                    MainActivity.TextSettings.Text = Localize.CurrentLanguage.Settings;
                }
            });
        }

        /// <summary>
        /// Handles a reply or state change for one sending type. state true means the button may be
        /// enabled again, answer true means a reply arrived. When both hold the type is removed
        /// from the waiting set, the alert is cleared and AlarmCompleted runs at the end, except
        /// for LW and Location, which return early and do their own completion.
        /// </summary>
        protected override void AlarmTypeAnswer(bool state, int type, bool answer, string typeEvent, int code, MessageKeyType messageKey)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                var MainActivity = NavigationUi.Instance.AppActivityMain;

                // Only the Report branch changes r, so a Report with a reply but state false is
                // still drawn as enabled.
                bool r = state;

                if (answer & state)
                {
                    RemoveButton((SendingType)type);
                }

                switch ((SendingType)type)
                {
                    case SendingType.FirstAid:
                        SetBtnState(MainActivity.BtnFirstAid, MainActivity.LoadingFirstAid, state);
                        if (state & answer)
                        {
                            AlarmTimer.AlarmButtonState = true;
                            MainController.Instance.NoAlert((SendingType)type);
                        }
                        break;
                    case SendingType.Emergency:
                        SetBtnState(MainActivity.BtnEmergency, MainActivity.LoadingEmergancy, state);
                        if (state & answer)
                        {
                            AlarmTimer.AlarmButtonState = true;
                            MainController.Instance.NoAlert((SendingType)type);
                        }
                        break;
                    case SendingType.Firefighters:
                        SetBtnState(MainActivity.BtnFire, MainActivity.LoadingFire, state);

                        if (state & answer)
                        {
                            AlarmTimer.AlarmButtonState = true;
                            MainController.Instance.NoAlert((SendingType)type);
                        }
                        break;
                    case SendingType.Police:
                        SetBtnState(MainActivity.BtnPolice, MainActivity.LoadingPolice, state);
                        if (state & answer)
                        {
                            AlarmTimer.AlarmButtonState = true;
                            MainController.Instance.NoAlert((SendingType)type);
                        }
                        break;
                    case SendingType.Report:
                        if (state)
                        {
                            SetBtnState(MainActivity.BtnReport, MainActivity.LoadingReport, state);
                            if (answer)
                            {
                                AlarmTimer.AlarmButtonState = true;
                            }
                        }
                        else
                        {
                            // A Report reply while the button is busy is treated as finished: the
                            // button is re-enabled and FileEvent runs for the attachment with the
                            // Completed state.
                            if (answer)
                            {
                                r = true;
                                FileEvent(Attach.PathFile, FileStateType.Completed);
                            }
                            SetBtnState(MainActivity.BtnReport, MainActivity.LoadingReport, r);
                        }
                        break;
                    case SendingType.TimeWarningLocation:
                        // The LW spinner follows state, and LWLoading mirrors it so SetLWState
                        // shows the same thing.
                        MainActivity.LoadingLW.Visibility = state ? ViewStates.Invisible : ViewStates.Visible;

                        LWLoading = !state;

                        if (state)
                        {
                            // Only the "alarm" event repaints LW and clears its alert; a "stop"
                            // event tries AlarmCompleted when the alarm timer is not running.
                            if (typeEvent == "alarm")
                            {
                                SetLWState();

                                if (answer)
                                {
                                    AlarmTimer.AlarmButtonState = true;

                                    MainController.Instance.NoAlert((SendingType)type);
                                }
                            }

                            if (!AlarmTimer.State && typeEvent == "stop")
                            {
                                AlarmCompleted();
                            }
                        }
                        return;
                    // Location is removed and completion tried whatever state and answer say.
                    case SendingType.Location:
                        RemoveButton((SendingType)type);
                        AlarmCompleted();
                        return;
                    case SendingType.Police_Markup:
                        if (state & answer)
                        {
                            AlarmTimer.AlarmButtonState = true;
                        }
                        break;
                    case SendingType.Fire_Markup:
                        if (state & answer)
                        {
                            AlarmTimer.AlarmButtonState = true;
                        }
                        break;
                    case SendingType.Mandown:
                        if (state & answer)
                        {
                            MainController.Instance.NoAlert(SendingType.Mandown);
                            AlarmTimer.AlarmButtonState = true;
                        }
                        break;
                }

                if (answer & state)
                {
                    AlarmCompleted();
                }

            });
        }

        /// <summary>
        /// Gives the attachment a fresh request id and queues it for upload as a message
        /// attachment; a null attachment does nothing.
        /// </summary>
        void AddAttachmentsMessage(OpenFileResultType attach)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (attach == null)
                {
                    return;
                }
                List<OpenFileResultType> attachMessage = new List<OpenFileResultType>();
                long requestId = MainController.Instance.GetRequestID();
                attach.RequetId = requestId;
                attachMessage.Add(attach);
                SendFile.Instance.AddData(DataSessionType.Upload, "", attachMessage, FileAttachmentType.Message);
            });
        }


        /// <summary>
        /// Sends an out-of-dialog SIP message to the configured address with a fixed content type
        /// and subtype.
        /// </summary>
        public override long SendMessageOutDialog(string message)
        {
            return MainController.Instance.SendMessageOutDialog("sip:" + AppData.Adress, "application", "mobile-extention", message);
        }

        /// <summary>
        /// Sends the report text with the current attachment, queueing it for later when the link
        /// is down or the send fails. Empty text with no attachment returns without sound or send.
        /// </summary>
        void CreateMessage(string text, bool sended = false)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                text = text.Trim();
                if (string.IsNullOrEmpty(text) && Attach == null)
                {
                    return;
                }
                MainController.Instance.SoundControl.PlayOutMessage();

                Console.WriteLine("CreateMessage");
                DateTime TimeMessage = AppData.DataTimeNow;
                TimeMessage.ToString("G", AppData.Culture);
                long requestIdMessage = DataValues.Instance.GetRequestID;
                string attachments = "";
                if (Attach != null)
                {
                    // The text is stored per file path so FileEvent can offer a resend with the
                    // same words if the upload fails.
                    if (!TextMessages.ContainsKey(Attach.PathFile))
                    {
                        TextMessages.Add(Attach.PathFile, text);
                    }
                    else
                    {
                        TextMessages[Attach.PathFile] = text;
                    }

                    var size = Attach.Size;
                    var fileName = Path.GetFileName(Attach.PathFile);

                    attachments += "attach=";
                    // From protocol version 28 the header carries name and size, for example
                    // attach=n:"a.jpg";s:1200 followed by CRLF; older versions carry the
                    // attachment UUID and file name.
                    if (AppData.CurrentProtocolVersion >= 28)
                    {
                        attachments += "n:\"" + fileName + "\";s:" + size + "\r\n";
                    }
                    else
                    {
                        attachments += Attach.AttachUUID + ":" + fileName + "\r\n";
                    }
                }

                AppData.WaiteClick = false;
                // Also requests a fresh location, which is then sent once by SendLocatioBtn.
                Location(null, null);
                Func<bool> action = () =>
                {
                    return SendMessage(text, "", requestIdMessage, attachments);
                };

                // The checks short-circuit, so the send delegate runs here only when the link is
                // up and SIP is registered, initialised and has register data. The same delegate
                // goes to the wait queue for a later retry, and the report button is shown busy.
                if (!IpController.Instance.AvailableConnection(NavigationUi.Instance.CurrentContext) || !AppData.SIPRegistered || !AppData.SIPInitialized || !AppData.SIPRegisterData || !action())
                {
                    MainController.Instance.WaitSenderController.AddToWait(action, SendingType.Messages);
                    var MainActivity = NavigationUi.Instance.AppActivityMain;

                    if (MainActivity != null)
                    {
                        SetBtnState(MainActivity.BtnReport, MainActivity.LoadingReport, false);
                    }
                }

            });
        }

        /// <summary>
        /// The attachment upload is queued only after the message itself was sent.
        /// </summary>
        protected override bool SendMessage(string text, string subject = "", long requestId = -1, string attach = "")
        {
            bool result = base.SendMessage(text, subject, requestId, attach);
            if (result)
            {
                AddAttachmentsMessage(Attach);
            }
            return result;
        }


        /// <summary>
        /// True while anything is still in progress: an LW or alarm timer, an RTT wait, an open PTT
        /// or monitor session, monitor mode, a file transfer, a waiting button or a waiting
        /// connection. AlarmCompleted reconnects only when this is false.
        /// </summary>
        bool ActiveState
        {
            get
            {
                return LWTimer.State || AlarmTimer.State || AppData.RTTWaite || AppData.PTTData.PTTSessionId != -1 || AppData.MonitorSessionId != -1 || AppData.PTTData.PTTMode == PTTType.MONITOR || SendFile.Instance.State || WaiteAnswerButtons.Count > 0 || WaiteConnectionCounter > 0;
            }
        }

        /// <summary>
        /// Re-sends the LW start with the selected preset, but only while the LW timer runs and no
        /// LW reply is already awaited.
        /// </summary>
        public void SendLWStart()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (LWTimer.State && !WaiteAnswerButtons.Contains(SendingType.TimeWarningLocation))
                {
                    MainController.Instance.SendWaitAlarm(() => { return MainController.Instance.SendTypeAlarm(SendingType.TimeWarningLocation, "start", Timers[DataValues.Instance.IndexTimer]); }, SendingType.TimeWarningLocationButton);
                }
            });
        }

        /// <summary>
        /// Static click handlers for stepping the LW preset; they work on the live controller and
        /// refresh the label.
        /// </summary>
        static void TimerNext(object sender, EventArgs e)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                MainController.Instance.MainViewController.SetTimerNext();
                MainController.Instance.MainViewController.SetLWLabel();
            });
        }

        static void TimerPrew(object sender, EventArgs e)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                MainController.Instance.MainViewController.SetTimerPrew();
                MainController.Instance.MainViewController.SetLWLabel();
            });
        }

        /// <summary>
        /// The preset label is shown only in the Start phase; in other phases the countdown owns
        /// the display.
        /// </summary>
        public void SetLWLabel()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (LWState == LWUserStateType.Start)
                {
                    NavigationUi.Instance.AppActivityMain.LabelLW.Text = Timers[DataValues.Instance.IndexTimer].ToString();
                }
            });
        }

        /// <summary>
        /// Marks LW as waiting, warns when location services are off, starts the timer only if it
        /// is not already running, switches to Started with the spinner, and sends "start" with the
        /// selected preset.
        /// </summary>
        static void LWGo(object sender, EventArgs e)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {

                AddButton(SendingType.TimeWarningLocation);

                LocationService.Instance.LocationServicesOffShow();

                if (!LWTimer.State)
                {
                    LWTimer.Start(Timers[DataValues.Instance.IndexTimer]);
                }
                MainController.Instance.MainViewController.LWLoading = true;
                MainController.Instance.MainViewController.LWState = LWUserStateType.Started;
                MainController.Instance.MainViewController.SetLWState();
                MainController.Instance.SendWaitAlarm(() => { return MainController.Instance.SendTypeAlarm(SendingType.TimeWarningLocation, "start", Timers[DataValues.Instance.IndexTimer]); }, SendingType.TimeWarningLocationButton);

            });
        }


        /// <summary>
        /// Repaints the LW area from LWState and LWLoading. In Started and Completed both Close and
        /// Reset start disabled at half alpha; Completed without loading enables Close only, and
        /// Started enables both after the 3-second lock. In Start the Go button is disabled and
        /// re-enabled through the same lock.
        /// </summary>
        public void SetLWState()
        {
            MainActivity act = NavigationUi.Instance.AppActivityMain;

            if (act == null) return;

            Action actTemp = null;

            if (LWState != LWUserStateType.Start)
            {
                act.LoadingLW.Visibility = ViewStates.Invisible;
                act.BtnLWReset.Enabled = false;
                act.BtnLWReset.Alpha = 0.5F;
                act.BtnLWClose.Enabled = false;
                act.BtnLWClose.Alpha = 0.5F;
                act.LW_CloseReset.Visibility = ViewStates.Visible;
                act.LW_GO.Visibility = ViewStates.Invisible;
                act.BtnLWReset.Enabled = false;
                act.BtnLWReset.Alpha = 0.5F;
                act.BtnLWClose.Enabled = false;
                act.BtnLWClose.Alpha = 0.5F;

                if (LWLoading)
                {
                    act.LoadingLW.Visibility = ViewStates.Visible;
                }
                else
                {
                    if (LWState == LWUserStateType.Completed)
                    {
                        act.BtnLWReset.Enabled = false;
                        act.BtnLWReset.Alpha = 0.5F;
                        act.BtnLWClose.Enabled = true;
                        act.BtnLWClose.Alpha = 1.0F;
                    }
                }

                if (LWState == LWUserStateType.Started)
                {
                    actTemp = () => {
                        act.BtnLWReset.Enabled = true;
                        act.BtnLWReset.Alpha = 1.0F;
                        act.BtnLWClose.Enabled = true;
                        act.BtnLWClose.Alpha = 1.0F;
                    };
                    LockCloseReset(actTemp, true);
                }

                // Refreshes the countdown display with the time left on the LW timer.
                TimerTick(LWTimer.Left);
            }
            else
            {
                LWLoading = false;
                act.LW_CloseReset.Visibility = ViewStates.Invisible;
                act.LW_GO.Visibility = ViewStates.Visible;
                actTemp = () => {
                    act.BtnLWGo.Enabled = true;
                    act.BtnLWGo.Alpha = 1.0F;
                };
                act.BtnLWGo.Enabled = false;
                act.BtnLWGo.Alpha = 0.5F;
                // _started is still true when a Started lock was pending, so switching to Start
                // within 3 seconds keeps Go disabled for a fresh 3 seconds; otherwise Go is
                // enabled at once.
                LockCloseReset(actTemp, _started);
                SetLWLabel();
            }
        }

        /// <summary>
        /// Stops a pending lock; its action never runs, and _started keeps its value.
        /// </summary>
        void StopLockCloseReset()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (_lockLW != null)
                {
                    _lockLW.Stop();
                    _lockLW = null;
                }
            });
        }
        bool _started = false;
        /// <summary>
        /// Runs action on the main thread, either at once when started is false or 3000 ms later
        /// when it is true. Any pending lock is cancelled first, so only the newest action runs.
        /// _started is set while the delay is pending and cleared when it fires.
        /// </summary>
        public void LockCloseReset(Action action, bool started)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                StopLockCloseReset();
                if (started)
                {
                    _started = started;
                    _lockLW = new Timer(3000);
                    _lockLW.AutoReset = false;
                }
                else
                {
                    AndroidBase.MainThread.Work(action);
                    return;
                }
                _lockLW.Elapsed += (object sender, System.Timers.ElapsedEventArgs e) =>
                {
                    _started = false;
                    AndroidBase.MainThread.Work(action);
                };

                _lockLW.Start();
            });
        }

        /// <summary>
        /// Maps the base class's timer index onto the shared DataValues store, so the static
        /// handlers and this property read the same preset.
        /// </summary>
        protected override int IndexTimer
        {
            get { return DataValues.Instance.IndexTimer; }
            set { DataValues.Instance.IndexTimer = value; }
        }

        static void LWClose(object sender, EventArgs e)
        {
            LWClose(sender, e, false);
        }
        /// <summary>
        /// Stops the LW timer and sends "stop" when Stop returns true and either force is set or
        /// the Close button is enabled. Clears the LW alert when LW is the configured hardware
        /// button service, then repaints and moves to Start.
        /// </summary>
        static void LWClose(object sender, EventArgs e, bool force)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                NotificationController.Instance.HideCheckInTimerNotification();

                if (LWTimer.Stop())
                {
                    if (force || NavigationUi.Instance.AppActivityMain.BtnLWClose.Enabled)
                    {
                        AddButton(SendingType.TimeWarningLocation);
                        MainController.Instance.SendWaitAlarm(() => { return MainController.Instance.SendTypeAlarm(SendingType.TimeWarningLocation, "stop", 0); }, SendingType.TimeWarningLocationStopButton);
                    }
                }
                if (DataValues.Instance.BleService == (int)SendingType.TimeWarningLocation)
                {

                    MainController.Instance.NoAlert(SendingType.TimeWarningLocation);
                }

                // The first repaint uses the old phase, the second the Start phase.
                MainController.Instance.MainViewController.SetLWState();
                MainController.Instance.MainViewController.LWState = LWUserStateType.Start;
                MainController.Instance.MainViewController.SetLWState();
            });
        }

        /// <summary>
        /// Restarts the LW countdown from the selected preset and sends "reset" with 0; the panel
        /// shows loading until the reply arrives through AlarmTypeAnswer.
        /// </summary>
        static void LWReset(object sender, System.EventArgs e)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                AddButton(SendingType.TimeWarningLocation);
                NotificationController.Instance.HideCheckInTimerNotification();
                LWTimer.Reset();
                MainController.Instance.MainViewController.LWLoading = true;
                MainController.Instance.MainViewController.LWState = LWUserStateType.Started;
                MainController.Instance.MainViewController.SetLWState();
                LWTimer.Start(Timers[DataValues.Instance.IndexTimer]);
                MainController.Instance.SendWaitAlarm(() => { return MainController.Instance.SendTypeAlarm(SendingType.TimeWarningLocation, "reset", 0); }, SendingType.TimeWarningLocationResetButton);
            });
        }

        /// <summary>
        /// The effect duration uses the same pre-alarm setting as the man-down countdown.
        /// </summary>
        protected override int DurationEffect { get { return (int)MainController.Instance.Settings.GetSetPreAlarmTime; } }
        #endregion

        /// <summary>
        /// Decodes the file with default options; when decoding yields null the image view is left
        /// as it was.
        /// </summary>
        void SetPicture(string uriPath, ImageView imagePhoto)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                BitmapFactory.Options options = new BitmapFactory.Options();
                Bitmap decodedImage = BitmapFactory.DecodeFile(uriPath, options);
                if (decodedImage != null)
                {
                    imagePhoto.SetImageBitmap(decodedImage);
                    decodedImage = null;
                }
            });
        }

        public override bool StartEffect(int sec)
        {
            return base.StartEffect(sec);
        }


        /// <summary>
        /// Builds the report dialog on the main thread: the photo preview appears once compression
        /// finishes, and both the Send button and the keyboard Send action call CreateMessage with
        /// the typed text. The dialog cannot be dismissed by tapping outside.
        /// </summary>
        protected override void ShowInputTextDialog(OpenFileResultType file)
        {
            AndroidBase.MainThread.Work(() =>
            {
                TryCatchMethod.ActionTryCatch(() =>
                {
                    View dialogView = LayoutInflater.From(NavigationUi.Instance.AppActivityMain).Inflate(Resource.Layout.send_report, null);

                    AndroidX.AppCompat.App.AlertDialog.Builder alertbuilder = new AndroidX.AppCompat.App.AlertDialog.Builder(NavigationUi.Instance.CurrentContext, Resource.Style.AlarmDialogTheme);
                    alertbuilder.SetView(dialogView);

                    EditText userdata = dialogView.FindViewById<EditText>(Resource.Id.editText1);
                    userdata.SetRawInputType(InputTypes.ClassText);
                    userdata.SetImeActionLabel(Localize.CurrentLanguage.Text_Send, ImeAction.Send);

                    ImageView imageView = dialogView.FindViewById<ImageView>(Resource.Id.photoView);

                    Action actionSend = () =>
                    {
                        SetPicture(file.PathFile, imageView);
                    };

                    // Compression runs asynchronously; it sets Attach before invoking the preview
                    // action.
                    CompressionImage(file, actionSend);

                    userdata.Hint = Localize.CurrentLanguage.AttachText;

                    alertbuilder.SetCancelable(false)
                    .SetPositiveButton(Localize.CurrentLanguage.Text_Send,
                    delegate
                    {
                        CreateMessage(userdata.Text, false);
                    })
                    .SetNegativeButton(Localize.CurrentLanguage.Cancel, delegate {
                        alertbuilder.Dispose();

                    });
                    AndroidX.AppCompat.App.AlertDialog dialog = alertbuilder.Create();

                    dialog.Show();
                    userdata.EditorAction += (sender, e) =>
                    {
                        if (e.ActionId == Android.Views.InputMethods.ImeAction.Send)
                        {
                            CreateMessage(userdata.Text, false);
                            dialog.Cancel();
                        }
                        else
                        {
                            // Other editor actions are left unhandled so the default behaviour
                            // applies.
                            e.Handled = false;
                        }
                    };

                });
            });
        }
        /// <summary>
        /// Writes a compressed copy once and points the file record at it, updating Size to the
        /// compressed byte count. A path that already contains "_compressed" is reused as is, so a
        /// resend does not compress again. For example IMG_1.jpg becomes a file named from
        /// IMG_1_compressed, with the path chosen by AndroidFileManager.
        /// </summary>
        private async void CompressionImage(OpenFileResultType file, Action action = null)
        {
            var filePath = file.PathFile;
            string compressedStr = "_compressed";

            if (!filePath.Contains(compressedStr))
            {
                string fileName = Path.GetFileNameWithoutExtension(filePath);
                byte[] image = await DataImages.ImageCompressor(filePath);
                string pathNew = AndroidFileManager.GetFilePath(fileName + compressedStr, false, false);
                using (FileStream newFileStream = File.Create(pathNew))
                {
                    newFileStream.Write(image, 0, image.Length);
                }
                file.Size = image.Length;
                file.PathFile = pathNew;
            }

            // Attach is set even when compression was skipped, so the caller's action always sees
            // the file.
            Attach = file;
            action?.Invoke();

        }

        /// <summary>
        /// Drops any earlier attachment before opening the camera for a new report photo.
        /// </summary>
        static void Report(object sender, EventArgs e)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                Attach = null;
                NavigationUi.Instance.AppActivityMain.OpenCamera();
            });
        }

        /// <summary>
        /// Marks First Aid as waiting and shows its spinner, warns when location services are off,
        /// and queues the send only when the registered service enables First Aid. FireFighters,
        /// Police and Emergancy follow the same steps for their own type.
        /// </summary>
        void FirstAid()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                AddButton(SendingType.FirstAid);

                var MainActivity = NavigationUi.Instance.AppActivityMain;

                if (MainActivity != null)
                {
                    SetBtnState(MainActivity.BtnFirstAid, MainActivity.LoadingFirstAid, false);
                }

                LocationService.Instance.LocationServicesOffShow();
                if (AppData.CurrentRegisterService.FirstAid)
                {
                    MainController.Instance.SendWaitAlarm(() => { return MainController.Instance.SendTypeAlarm(SendingType.FirstAid); }, SendingType.FirstAid);
                }
            });
        }

        /// <summary>
        /// state true enables the button and hides the spinner; false disables it and shows the
        /// spinner. The overload below does the same for a LinearLayout button.
        /// </summary>
        public void SetBtnState(FrameLayout btn, FrameLayout progressBar, bool state)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                btn.Enabled = state;
                progressBar.Visibility = state ? ViewStates.Invisible : ViewStates.Visible;
            });
        }

        public void SetBtnState(LinearLayout btn, FrameLayout progressBar, bool state)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                btn.Enabled = state;
                progressBar.Visibility = state ? ViewStates.Invisible : ViewStates.Visible;
            });
        }

        void FireFighters()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                AddButton(SendingType.Firefighters);
                var MainActivity = NavigationUi.Instance.AppActivityMain;
                if (MainActivity != null)
                {
                    SetBtnState(MainActivity.BtnFire, MainActivity.LoadingFire, false);
                }

                LocationService.Instance.LocationServicesOffShow();
                if (AppData.CurrentRegisterService.Fire)
                {
                    MainController.Instance.SendWaitAlarm(() => { return MainController.Instance.SendTypeAlarm(SendingType.Firefighters); }, SendingType.Firefighters);
                }
            });
        }

        void Police()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                AddButton(SendingType.Police);
                var MainActivity = NavigationUi.Instance.AppActivityMain;
                if (MainActivity != null)
                {
                    SetBtnState(MainActivity.BtnPolice, MainActivity.LoadingPolice, false);
                }

                LocationService.Instance.LocationServicesOffShow();
                if (AppData.CurrentRegisterService.Police)
                {
                    MainController.Instance.SendWaitAlarm(() => { return MainController.Instance.SendTypeAlarm(SendingType.Police); }, SendingType.Police);
                }
            });
        }

        /// <summary>
        /// Runs the action of the type stored as the hardware button service. Location and Report
        /// do nothing here. For Empty it takes the first registered service, stores it and calls
        /// itself once without the long-press flag; with no registered service nothing happens.
        /// </summary>
        public void AlarmBLE(bool longPress = false)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                switch ((SendingType)DataValues.Instance.BleService)
                {
                    case SendingType.Police: //15
                        Police();
                        break;
                    case SendingType.Emergency: //13
                        Emergancy();
                        break;
                    case SendingType.Firefighters: //14
                        FireFighters();
                        break;
                    case SendingType.FirstAid: //12
                        FirstAid();
                        break;
                    case SendingType.TimeWarningLocation: //17
                        LWGo(null, null);
                        // A long press on LW starts the timer and completes it at once, which
                        // sends the LW alarm.
                        if (longPress)
                        {
                            LWTimer.TimerCompleted();
                        }
                        break;
                    case SendingType.Location: //18
                        break;
                    case SendingType.Report: //16
                        break;
                    case SendingType.Empty:
                        if (AppData.RegisterEventService.Count > 0)
                        {
                            DataValues.Instance.BleService = (int)AppData.RegisterEventService[0];
                            AlarmBLE();
                        }
                        break;
                }
            });
        }

        public void Emergancy()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                AddButton(SendingType.Emergency);

                var MainActivity = NavigationUi.Instance.AppActivityMain;

                if (MainActivity != null)
                {
                    SetBtnState(MainActivity.BtnEmergency, MainActivity.LoadingEmergancy, false);
                }

                LocationService.Instance.LocationServicesOffShow();
                if (AppData.CurrentRegisterService.Emergancy)
                {
                    MainController.Instance.SendWaitAlarm(() => { return MainController.Instance.SendTypeAlarm(SendingType.Emergency); }, SendingType.Emergency);
                }
            });
        }

        /// <summary>
        /// Static click handler that opens the device scan screen.
        /// </summary>
        static void BtnBluetooth(object sender, EventArgs e)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                NavigationUi.Instance.AppActivityMain.OpenScanDevices();
            });
        }
        /// <summary>
        /// Swaps the handler subscribed to LocationChanged: the old one is removed before the new
        /// one is added, so at most one is attached, and null just detaches. LocationChangedAction
        /// below does the same for its own field.
        /// </summary>
        protected static Action SendLocatioBtnAction
        {
            set
            {
                TryCatchMethod.ActionTryCatch(() =>
                {
                    if (_sendLocatioBtn != null)
                    {
                        LocationService.Instance.LocationChanged -= _sendLocatioBtn;
                    }
                    if (value != null)
                    {
                        LocationService.Instance.LocationChanged += value;
                    }
                    _sendLocatioBtn = value;
                });

            }
        }

        protected static Action LocationChangedAction
        {
            set
            {
                TryCatchMethod.ActionTryCatch(() =>
                {
                    if (_locationChanged != null)
                    {
                        LocationService.Instance.LocationChanged -= _locationChanged;
                    }
                    if (value != null)
                    {
                        LocationService.Instance.LocationChanged += value;
                    }
                    _locationChanged = value;
                });

            }
        }
        protected static Action _sendLocatioBtn;
        protected static Action _locationChanged;


        /// <summary>
        /// Without location permission it asks for it and stops, so the press must be repeated.
        /// Otherwise SendLocatioBtn is subscribed for the next location change and a location is
        /// requested.
        /// </summary>
        public static void Location(object sender, EventArgs e)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (!NavigationUi.Instance.LocationPermissionBeacons)
                {
                    NavigationUi.Instance.GetLocationPermission(true);
                    return;
                }

                SendLocatioBtnAction = MainController.Instance.MainViewController.SendLocatioBtn;
                LocationService.Instance.LocationServicesOffShow();
                LocationService.Instance.GetLocationAlarm();
            });
        }

        /// <summary>
        /// The icon shows location as on only when location is enabled and the permission is
        /// granted.
        /// </summary>
        void SetLocationIco()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                var MainActivity = NavigationUi.Instance.AppActivityMain;

                if (MainActivity != null)
                {
                    if (LocationService.Instance.LocationEnable && NavigationUi.Instance.LocationPermissionBeacons)
                    {
                        MainActivity.LocationImage.SetImageResource(Resource.Drawable.Location);
                    }
                    else
                    {
                        MainActivity.LocationImage.SetImageResource(Resource.Drawable.LocationOff);
                    }
                }
            });
        }

        void SetLocationText()
        {
            AndroidBase.MainThread.Work(() =>
            {
                TryCatchMethod.ActionTryCatch(() =>
                {
                    if (NavigationUi.Instance.AppActivityMain != null)
                    {
                        NavigationUi.Instance.AppActivityMain.LocationLabel.Text = LocationText;
                    }
                });
            });
        }

        void StopTimerUpdate()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (_timerUpdate != null)
                {
                    _timerUpdate.Stop();
                }
                _timerUpdate = null;
            });
        }

        /// <summary>
        /// The timer has AutoReset false and its handler starts a new one, giving a 5-second
        /// refresh loop that runs until StopTimerUpdate.
        /// </summary>
        void StartTimerUpdate()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                StopTimerUpdate();
                _timerUpdate = new Timer();
                _timerUpdate.Interval = 5000;
                _timerUpdate.AutoReset = false;
                _timerUpdate.Elapsed += (object sender, System.Timers.ElapsedEventArgs e) =>
                {
                    SetLocationText();
                    StartTimerUpdate();
                };
                _timerUpdate.Start();
            });
        }

        /// <summary>
        /// On each new location the start time is reset, the label refreshed and the 5-second loop
        /// restarted, all on the main thread.
        /// </summary>
        void LocationChanged()
        {
            AndroidBase.MainThread.Work(() =>
            {
                StartTime = DateTime.Now;
                SetLocationText();

                StartTimerUpdate();
            });
        }

        /// <summary>
        /// Static so the static BtnExit handler can reach it; CloseExitDialog cancels it.
        /// </summary>
        static Android.App.Dialog _dialogClose = null;
        public void CloseExitDialog()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (_dialogClose != null)
                {
                    _dialogClose.Cancel();
                }
            });
        }

        /// <summary>
        /// Any earlier confirm dialog is closed first, so only one exit dialog is on screen;
        /// confirming calls ExitToLogin.
        /// </summary>
        static void BtnExit(object sender, EventArgs e)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                MainController.Instance.MainViewController.CloseExitDialog();
                _dialogClose = MainController.Instance.ShowDialogOkNo(Localize.CurrentLanguage.ExitToLogin, () => MainController.Instance.ExitToLogin(), "TRBOnet Mobile");
            });
        }

        /// <summary>
        /// For Error, Retry or Completed with a non-empty path, offers to send the attachment
        /// again: it reads the file size, looks up the text stored by CreateMessage, and shows a
        /// dialog whose confirm compresses and re-sends. Other states and an empty path do nothing.
        /// </summary>
        void FileEvent(string path, FileStateType state)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (state == FileStateType.Error || state == FileStateType.Retry || state == FileStateType.Completed)
                {
                    string text;
                    Action actionSend;

                    // A new lowercase GUID in D format becomes the attachment UUID of the resend.
                    string messageUUID = Guid.NewGuid().ToString("D").ToLower();
                    var attachUUID = messageUUID;
                    OpenFileResultType openFile = new OpenFileResultType();

                    if (!string.IsNullOrEmpty(path))
                    {
                        var ext = Path.GetExtension(path);
                        var fileType = AppData.GetTypeFile(ext);
                        Java.IO.File file = new Java.IO.File(path);
                        Android.Net.Uri URI = null;

                        // A content URI from AndroidFileManager is tried first, then a plain file
                        // URI; if both throw, no dialog is shown.
                        try
                        {
                            URI = AndroidFileManager.GetUriForFile(NavigationUi.Instance.CurrentContext, file);
                        }
                        catch
                        {
                            try
                            {
                                URI = Android.Net.Uri.FromFile(file);
                            }
                            catch
                            {
                                return;
                            }
                        }

                        openFile.PathFile = path;
                        openFile.Size = AndroidFileManager.GetRealSizeFromURI(NavigationUi.Instance.CurrentContext, URI, path);
                        openFile.AttachUUID = attachUUID;

                        text = "";
                        if (TextMessages.ContainsKey(openFile.PathFile))
                        {
                            text = TextMessages[openFile.PathFile];
                        }

                        actionSend = () =>
                        {
                            CreateMessage(text, false);
                        };

                        Action actionResend = () =>
                        {
                            CompressionImage(openFile, actionSend);
                        };
                        var fileName = Path.GetFileName(openFile.PathFile);
                        var attachText = Localize.CurrentLanguage.AttachSendAgain;
                        {
                            if (!string.IsNullOrEmpty(text))
                            {
                                // Non-empty text is added to the prompt after MaxText, followed by
                                // the file name, each in quotes on its own line.
                                attachText += $"\n\"{MaxText(text)}\"";
                            }
                            attachText += $"\n\"{fileName}\"";
                            MainController.Instance.ShowDialogOkNo(attachText, actionResend, Localize.CurrentLanguage.AttachDosntSent);
                        }
                    }
                }
            });
        }



        /// <summary>
        /// Removes every click handler and releases the ButtonFill helpers and the hardware SOS
        /// hook. InitEventUI calls this before subscribing, so handlers are never attached twice.
        /// </summary>
        void UnregisterEventUI()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                var MainActivity = NavigationUi.Instance.AppActivityMain;
                if (MainActivity != null)
                {
                    MainActivity.BtnLWGo.Click -= LWGo;
                    MainActivity.BtnLWReset.Click -= LWReset;
                    MainActivity.BtnLWClose.Click -= LWClose;
                    MainActivity.BtnBluetooth.Click -= BtnBluetooth;
                    MainActivity.BtnLocation.Click -= Location;
                    MainActivity.BtnExit.Click -= BtnExit;
                    MainActivity.NextLW.Click -= TimerNext;
                    MainActivity.PrewLW.Click -= TimerPrew;
                    MainActivity.BtnReport.Click -= Report;
                    MainActivity.BtnManDown.Click -= ManDown;
                    MainActivity.BtnNoMovements.Click -= NoMovements;
                    MainActivity.BtnShake.Click -= Shake;
                    MainActivity.BtnSettings.Click -= Settings;
                }
                EmergancyTimer.Unregister();
                FirstAidTimer.Unregister();
                FireFightersTimer.Unregister();
                PolicTimer.Unregister();
                SOSHardButtonEvent = null;

            });
        }
        /// <summary>
        /// Clears the app-level hooks set in InitEvent and releases both timers.
        /// </summary>
        void UnregisterEvent()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                MandownState = null;
                NoMovementsState = null;
                ShakeState = null;

                EventAlarmAction = null;
                WaiteAlarmTypeStateAction = null;

                ExpiredTimeAction = null;

                UploadDownloadEventAction = null;
                BatteryAction = null;

                ActivityResultOkAction = null;

                GPSAction = null;

                LocationChangedAction = null;
                SendLocatioBtnAction = null;

                ChechAppEvent = null;

                LWTimer.Unregister();
                AlarmTimer.Unregister();

            });
        }

        /// <summary>
        /// Flips the man-down setting, shows a toast with the new value and updates the activity's
        /// indicator. NoMovements and Shake below do the same for their own settings.
        /// </summary>
        static void ManDown(object sender, EventArgs e)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                bool state = !MainController.Instance.Settings.ValueSetting(SwitchElemetnName.ManDown);

                MainController.Instance.Settings.ValueSetting(SwitchElemetnName.ManDown, state);
                NotificationController.Instance.ShowToast(Localize.CurrentLanguage.Menu_ManDown, state ? Localize.CurrentLanguage.On : Localize.CurrentLanguage.Off);
                NavigationUi.Instance.AppActivityMain.SetManDownState(state);
            });
        }

        static void NoMovements(object sender, EventArgs e)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                bool state = !MainController.Instance.Settings.ValueSetting(SwitchElemetnName.NoMovements);

                MainController.Instance.Settings.ValueSetting(SwitchElemetnName.NoMovements, state);
                NotificationController.Instance.ShowToast(Localize.CurrentLanguage.Menu_NoMovements, state ? Localize.CurrentLanguage.On : Localize.CurrentLanguage.Off);
                NavigationUi.Instance.AppActivityMain.SetNoMovemenState(state);
            });
        }

        static void Shake(object sender, EventArgs e)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                bool state = !MainController.Instance.Settings.ValueSetting(SwitchElemetnName.Shake);

                MainController.Instance.Settings.ValueSetting(SwitchElemetnName.Shake, state);
                NotificationController.Instance.ShowToast(Localize.CurrentLanguage.Menu_Shake, state ? Localize.CurrentLanguage.On : Localize.CurrentLanguage.Off);
                NavigationUi.Instance.AppActivityMain.SetShakeState(state);
            });
        }

        /// <summary>
        /// Loads the safety log config before opening settings, passing AddSettingsList as the
        /// builder of the item list.
        /// </summary>
        static void Settings(object sender, EventArgs e)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                MainController.Instance.Settings.GetSafetyLogsConfig();
                SettingsController settingsController = new SettingsController();
                settingsController.OpenSettings(AddSettingsList);
            });

        }
        /// <summary>
        /// Items are added in a fixed order: appearance, safety, config items only in debug mode,
        /// then logs.
        /// </summary>
        public static List<TypeElementSettingsInfo> AddSettingsList()
        {
            List<TypeElementSettingsInfo> settingsItems = new List<TypeElementSettingsInfo>();
            settingsItems.AddRange(MainController.Instance.Settings.Appearance());
            settingsItems.AddRange(MainController.Instance.Settings.Safety());
            if (AppData.DebugMode)
            {
                settingsItems.AddRange(MainController.Instance.Settings.ConfigsElements());
            }
            settingsItems.AddRange(MainController.Instance.Settings.LogsElements());
            return settingsItems;
        }

        /// <summary>
        /// Only the None state acts, closing LW without force; other states fall through the
        /// switch.
        /// </summary>
        public void EventLWAlarm(int durationSec, LWStateType lwState)
        {
            SourseConnect sc = new SourseConnect();

            sc.CurrentMode = CallMode.ALARM;
            sc.CurrentWindow = TypeWindow.Fail2;

            switch (lwState)
            {
                case LWStateType.None:
                    LWClose(null, null);
                    break;
            }

        }

        /// <summary>
        /// Only a "cancel" action, in any case, does anything. It clears the alarm button flag and
        /// stops the alarm timer; while LW runs the alarm timer is restarted with the selected
        /// preset, otherwise AlarmCompleted is tried. The location intervals are then applied
        /// again.
        /// </summary>
        void EventAlarm(string action, string reason)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (string.IsNullOrEmpty(action))
                {
                    return;
                }

                if (action.ToLowerInvariant() == "cancel")
                {
                    AlarmTimer.AlarmButtonState = false;
                    {
                        AlarmTimer.Stop();

                        if (LWTimer.State)
                        {
                            AlarmTimer.Start(Timers[DataValues.Instance.IndexTimer]);
                        }
                        else
                        {
                            AlarmCompleted();
                        }
                    }

                    AlarmTimer.Changed(AppData.TimeLocation, AppData.TimeEmergencyLocation);
                }
            });
        }
        /// <summary>
        /// Removes the pending expired-time callback from the handler, if one is stored.
        /// </summary>
        void RemoveOld()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (_expiredTimeAction != null)
                {
                    _mHandler.RemoveCallbacks(_expiredTimeAction);
                }
            });
        }

        Action _expiredTimeAction;
        /// <summary>
        /// With time at or below zero the restart is posted 2000 ms later on the handler; with a
        /// positive time it runs at once. Either way the alarm timer is started with time and
        /// AlarmCompleted is tried.
        /// </summary>
        void ExpiredTime(long time)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                RemoveOld();
                _expiredTimeAction = () =>
                {
                    AlarmTimer.Start(time);
                    AlarmCompleted();
                    _expiredTimeAction = null;
                };
                if (time <= 0)
                {
                    _mHandler.PostDelayed(_expiredTimeAction, 2000L);
                }
                else
                {
                    _expiredTimeAction?.Invoke();
                }
                _expiredTimeAction = null;
            });
        }

        /// <summary>
        /// Swaps the subscription on EventManager.SOSHardButtonEvent so at most one handler is
        /// attached; null just detaches.
        /// </summary>
        protected static Action SOSHardButtonEvent
        {
            set
            {
                if (_sosHardButtonEvent != null) { EventManager.SOSHardButtonEvent -= _sosHardButtonEvent; };
                if (value != null) { EventManager.SOSHardButtonEvent += value; }
                _sosHardButtonEvent = value;
            }
        }
        protected static Action _sosHardButtonEvent;
        /// <summary>
        /// Wires the UI once per _inited cycle. The hardware SOS hook is set before the activity
        /// check, so it works even without an activity, but _inited is set only after the buttons
        /// are wired.
        /// </summary>
        protected void InitEventUI()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {

                if (_inited)
                {
                    return;
                }

                TryCatchMethod.ActionTryCatch(() =>
                {
                    AlarmDialog?.Dismiss();
                    AlarmDialog = null;
                });

                UnregisterEventUI();
                // A hardware SOS press acts like a long press of the configured service.
                SOSHardButtonEvent = () =>
                {
                    MainController.Instance.MainViewController.AlarmBLE(true);
                };

                var MainActivity = NavigationUi.Instance.AppActivityMain;
                if (MainActivity == null)
                {
                    return;
                }

                MainActivity.BtnLWGo.Click += LWGo;
                MainActivity.BtnLWReset.Click += LWReset;
                MainActivity.BtnLWClose.Click += LWClose;
                MainActivity.BtnLocation.Click += Location;
                MainActivity.BtnBluetooth.Click += BtnBluetooth;
                MainActivity.BtnExit.Click += BtnExit;
                MainActivity.NextLW.Click += TimerNext;
                MainActivity.PrewLW.Click += TimerPrew;
                MainActivity.BtnReport.Click += Report;
                MainActivity.BtnManDown.Click += ManDown;
                MainActivity.BtnNoMovements.Click += NoMovements;
                MainActivity.BtnShake.Click += Shake;
                MainActivity.BtnSettings.Click += Settings;

                // Each ButtonFill gets its progress bar, button and the method to run when the
                // hold completes.
                FirstAidTimer.InitEvent(MainActivity.FirstAidProgressBar, MainActivity.BtnFirstAid, this.FirstAid);
                FireFightersTimer.InitEvent(MainActivity.FirefightersProgressBar, MainActivity.BtnFire, FireFighters);

                PolicTimer.InitEvent(MainActivity.PoliceProgressBar, MainActivity.BtnPolice, Police);
                EmergancyTimer.InitEvent(MainActivity.EmergencyProgressBar, MainActivity.BtnEmergency, Emergancy);


                _inited = true;
            });
        }

        /// <summary>
        /// Queues a low battery alarm carrying the battery level, but only when the registered
        /// service enables it.
        /// </summary>
        protected void SendLowBattery(int level)
        {
            if (AppData.CurrentRegisterService.LowBattery)
            {
                AddButton(SendingType.LowBattery);
                MainController.Instance.SendWaitAlarm(() => { return MainController.Instance.SendTypeAlarm(SendingType.LowBattery, "", level); }, SendingType.LowBattery);
            }

        }

        /// <summary>
        /// Wires the app-level callbacks once per _initedApp cycle, with UnregisterEvent first so
        /// none are doubled. It also hooks the timers: alarm ticks send location, LW ticks update
        /// the display, LW completion sends the LW alarm, and alarm completion tries to reconnect.
        /// </summary>
        protected void InitEvent()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (_initedApp)
                {
                    return;
                }
                _initedApp = true;

                UnregisterEvent();
                // As the radio controller of the mobile app: alarms and call alerts are shown
                // from now on, and those that came before are shown now.
                AppData.RadioInited = true;
                if (AppData.ShowAlarm)
                {
                    AppData.ShowAlarm = false;
                    MainController.Instance.ShowAlarmWindow();
                }
                if (AppData.ShowCallAlert)
                {
                    AppData.ShowCallAlert = false;
                    MainController.Instance.ShowCallAlertWindow();
                }
                EventAlarmAction = EventAlarm;
                LWAlarmAction = EventLWAlarm;
                WaiteAlarmTypeStateAction = AlarmTypeAnswer;

                ExpiredTimeAction = ExpiredTime;

                UploadDownloadEventAction = FileEvent;
                EventUserAlarmAction = CancelAlarm;

                BatteryAction = SendLowBattery;
                CancelAlarmAction = CancelAlarm;

                ChechAppEvent = Check;

                ActivityResultOkAction = ActivityResultOk;


                EventManager.GPSAction = SetLocationIco;
                LocationChangedAction = LocationChanged;



                AlarmTimer.Tick += SendLocatioTick;
                LWTimer.Tick += TimerTick;
                LWTimer.Completed += TimerCompleted;

                AlarmTimer.Completed += AlarmCompleted;

                // Starts with no waiting connections or buttons, so ActiveState depends only on
                // timers and sessions.
                WaiteConnectionCounter = 0;
                WaiteAnswerButtons.Clear();
            });
        }

        /// <summary>
        /// Only a ManDown event cancels; other alarm types are ignored.
        /// </summary>
        void CancelAlarm(AlarmEventType alarm)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                switch (alarm)
                {
                    case AlarmEventType.ManDown:
                        CancelAlarm();
                        break;
                }
            });

        }

        /// <summary>
        /// Both overloads pass action and reason on to EventAlarm and ignore the key type.
        /// </summary>
        protected void CancelAlarmMD(string action, string reason, MessageKeyType keyType)
        {
            EventAlarm(action, reason);
        }

        protected void CancelAlarm(string action, string reason, MessageKeyType keyType)
        {
            EventAlarm(action, reason);
        }

        /// <summary>
        /// Sends the user's location once when the Location service is enabled: marks it waiting,
        /// queues the send, detaches itself from location changes and reapplies the alarm timer
        /// intervals.
        /// </summary>
        void SendLocatioBtn()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (!AppData.CurrentRegisterService.Location)
                {
                    return;
                }
                AddButton(SendingType.Location);
                MainController.Instance.SendWaitAlarm(MainController.Instance.SendLocationUser, SendingType.Location);
                SendLocatioBtnAction = null;
                AlarmTimer.Changed(AppData.TimeLocation, AppData.TimeEmergencyLocation);

            });
        }

        /// <summary>
        /// Static so it can be added to and removed from AlarmTimer.Tick as the same delegate.
        /// </summary>
        public static void SendLocatioTick()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                MainController.Instance.SendLocationAlarm();
            });

        }

        static void SendFileCompleted()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                MainController.Instance.MainViewController.AlarmCompleted();
            });
        }

        /// <summary>
        /// Reconnects only when ActiveState shows nothing pending; WaiteClick is set before the
        /// reconnect.
        /// </summary>
        public void AlarmCompleted()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (ActiveState)
                {
                    return;
                }
                AppData.WaiteClick = true;
                MainController.Instance.Reconnect(true);
            });
        }

        /// <summary>
        /// When the LW countdown runs out the phase becomes Completed with loading shown, and the
        /// "alarm" event is sent only when the service enables LW.
        /// </summary>
        void TimerCompleted()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                LWState = LWUserStateType.Completed;
                LWLoading = true;
                if (AppData.CurrentRegisterService.LW)
                {
                    MainController.Instance.SendWaitAlarm(() => { return MainController.Instance.SendTypeAlarm(SendingType.TimeWarningLocation, "alarm", 0); }, SendingType.TimeWarningNotidy);
                }
            });
        }



        public override void ShowCheckInTimerNotification(string message)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                NotificationController.Instance.ShowCheckInTimerNotification(message);
            });
        }

        /// <summary>
        /// Writes straight to the activity's timer label.
        /// </summary>
        public override string LabelTimerText
        {
            set
            {
                TryCatchMethod.ActionTryCatch(() =>
                {
                    NavigationUi.Instance.AppActivityMain.LabelTimer.Text = value;
                });
            }
        }

        /// <summary>
        /// true paints the timer label in the alarm colour resource, false in black.
        /// </summary>
        public override bool LabelTimerColorAlarm
        {
            set
            {
                TryCatchMethod.ActionTryCatch(() =>
                {
                    if (value)
                    {
                        int colorRes = ContextCompat.GetColor(NavigationUi.Instance.CurrentContext, Resource.Color.alarm_Color);
                        NavigationUi.Instance.AppActivityMain.LabelTimer.SetTextColor(new Android.Graphics.Color(colorRes));
                    }
                    else
                    {
                        NavigationUi.Instance.AppActivityMain.LabelTimer.SetTextColor(Android.Graphics.Color.Black);
                    }
                });
            }
        }
    }
}
