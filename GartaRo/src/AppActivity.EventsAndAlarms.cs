/*
 * Wires the activity to application-wide events, routes notification intents to windows, and
 * drives the fall-detection alarms and camera capture. Each static setter-only Action property
 * swaps its delegate on an EventManager event, and handlers such as InitFailDetect use those
 * properties to subscribe the activity's own methods. Detector events flow through AlarmEvent to
 * SendAlarMD, which either sends an alarm through MainController or, for man down, opens a
 * countdown dialog. Cancelling goes through CancelAlarm, CancelMandown, CancelMandownTimer and
 * HideMandown, which share the static Mandown dialog, _showMandown flag and _timerMandown timer.
 * The back-press hide logic shares _hideToastShow, _toastBack and _timeToastBack.
 */
using System;

using Android.App;
using Android.Content;

using AndroidX.AppCompat.App;
using AndroidX.AppCompat.Widget;
using AndroidX.Fragment.App;
using AndroidX.Core.Content;
using AndroidX.RecyclerView.Widget;
using Android;
using Android.OS;
using Android.Views;
using Android.Views.InputMethods;
using Android.Graphics;

using Java.Lang;
using Android.Widget;
using Android.Media;
using Java.Util;
using AndroidX.ViewPager.Widget;
using Android.Content.Res;
using AndroidX.DrawerLayout.Widget;
using Xamarin.Essentials;
using Android.Provider;
using AndroidX.Core.View;
using AndroidX.CardView.Widget;
using Android.Content.PM;
using Android.Gms.Maps.Model;
using System.Timers;
using System.Threading.Tasks;
using Color = Android.Graphics.Color;
using View = Android.Views.View;
using Android.Telephony;
using Location = Android.Locations.Location;
using System.Threading;
using Android.Locations;
using Android.Gms.Location;
using Android.Animation;
using Android.Graphics.Drawables;
using Android.Runtime;
using Java.IO;
using static Android.Hardware.Camera;
using Ringtone = Android.Media.Ringtone;

namespace GartaRo
{
    public partial class AppActivity : NFCReader
    {
        #region Actions Declarations & Events
        /// <summary>
        /// Every property in this region follows one pattern: assigning it first detaches the
        /// delegate stored in its backing field from the EventManager event, then attaches the new
        /// one and stores it. Each property therefore keeps at most one subscription of its own,
        /// and assigning null only unsubscribes. Because the setters and fields are static, a later
        /// assignment from any instance replaces the earlier handler.
        /// </summary>
        protected static Action<int, LWStateType> LWAction
        {
            set
            {
                if (_lwAction != null)
                    EventManager.LWAction -= _lwAction;
                if (value != null)
                    EventManager.LWAction += value;
                _lwAction = value;
            }
        }

        protected static Action<bool> AlarmChangedAction
        {
            set
            {
                if (_alarmChangedAction != null)
                    EventManager.AlarmChanged -= _alarmChangedAction;
                if (value != null)
                    EventManager.AlarmChanged += value;
                _alarmChangedAction = value;
            }
        }

        protected static Action<string, LWStateType> LWTickAction
        {
            set
            {
                if (_lwTickAction != null)
                    EventManager.LWTick -= _lwTickAction;
                if (value != null)
                    EventManager.LWTick += value;
                _lwTickAction = value;
            }
        }

        protected static Action DontDisturbAction
        {
            set
            {
                if (_dontDisturb != null)
                    EventManager.DontDisturbState -= _dontDisturb;
                if (value != null)
                    EventManager.DontDisturbState += value;
                _dontDisturb = value;
            }
        }

        protected static Action<bool, string> PlayerPlayState
        {
            set
            {
                if (_playerPlayState != null)
                    EventManager.PlayerPlayState -= _playerPlayState;
                if (value != null)
                    EventManager.PlayerPlayState += value;
                _playerPlayState = value;
            }
        }

        protected static Action<int, string> QueuedNumber
        {
            set
            {
                if (_queuedNumber != null)
                    EventManager.QueuedNumber -= _queuedNumber;
                if (value != null)
                    EventManager.QueuedNumber += value;
                _queuedNumber = value;
            }
        }

        protected static Action ShowAppOnLockScreenyChanged
        {
            set
            {
                if (_showAppOnLockScreenyChanged != null)
                    EventManager.ShowAppOnLockScreenyChanged -= _showAppOnLockScreenyChanged;
                if (value != null)
                    EventManager.ShowAppOnLockScreenyChanged += value;
                _showAppOnLockScreenyChanged = value;
            }
        }

        protected static Action<bool> ChannelEvent
        {
            set
            {
                if (_channelEvent != null)
                    EventManager.ChannelEvent -= _channelEvent;
                if (value != null)
                    EventManager.ChannelEvent += value;
                _channelEvent = value;
            }
        }

        protected static Action PlayBackRecordsEvent
        {
            set
            {
                if (_playBackRecordsEvent != null)
                    EventManager.PlayBackRecordsEvent -= _playBackRecordsEvent;
                if (value != null)
                    EventManager.PlayBackRecordsEvent += value;
                _playBackRecordsEvent = value;
            }
        }

        protected static Action<bool> VolumeEvent
        {
            set
            {
                if (_volumeEvent != null)
                    EventManager.VolumeEvent -= _volumeEvent;
                if (value != null)
                    EventManager.VolumeEvent += value;
                _volumeEvent = value;
            }
        }       

        protected static Action SOSHardButtonEvent
        {
            set
            {
                if (_sOSHardButtonEvent != null)
                    EventManager.SOSHardButtonEvent -= _sOSHardButtonEvent;
                if (value != null)
                    EventManager.SOSHardButtonEvent += value;
                _sOSHardButtonEvent = value;
            }
        }

        protected static Action UpdateLanguageAction
        {
            set
            {
                if (_updateLanguageAction != null)
                    EventManager.UpdateLanguage -= _updateLanguageAction;
                if (value != null)
                    EventManager.UpdateLanguage += value;
                _updateLanguageAction = value;
            }
        }

        protected static Action UpdateNightModeAction
        {
            set
            {
                if (_updateNightMode != null)
                    EventManager.UpdateNightMode -= _updateNightMode;
                if (value != null)
                    EventManager.UpdateNightMode += value;
                _updateNightMode = value;
            }
        }

        protected static Action OpenAppEvent
        {
            set
            {
                if (_openAppEvent != null)
                    EventManager.OpenApp -= _openAppEvent;
                if (value != null)
                    EventManager.OpenApp += value;
                _openAppEvent = value;
            }
        }

        protected static Action PowerOnEvent
        {
            set
            {
                if (_powerOnEvent != null)
                    EventManager.PowerOn -= _powerOnEvent;
                if (value != null)
                    EventManager.PowerOn += value;
                _powerOnEvent = value;
            }
        }

        /// <summary>
        /// InitFailDetect assigns CancelAlarm here, so detector cancellations reach the man-down
        /// cancel path.
        /// </summary>
        protected static Action<AlarmEventType> CancelAlarmAction
        {
            set
            {
                if (_cancelAlarm != null)
                    EventManager.CancelAlarmEvent -= _cancelAlarm;
                if (value != null)
                    EventManager.CancelAlarmEvent += value;
                _cancelAlarm = value;
            }
        }

        /// <summary>
        /// InitFailDetect assigns AlarmEvent here; each detector trigger arrives as an
        /// AlarmEventType.
        /// </summary>
        protected static Action<AlarmEventType> PlayFailAction
        {
            set
            {
                if (_playFail != null)
                    EventManager.PlayFail -= _playFail;
                if (value != null)
                    EventManager.PlayFail += value;
                _playFail = value;
            }
        }

        /// <summary>
        /// InitFailDetect assigns itself to this property and to the next two, so a change to any
        /// of the three detection switches recomputes and restarts or stops detection.
        /// </summary>
        protected static Action MandownState
        {
            set
            {
                if (_mandownState != null)
                    EventManager.ManDownState -= _mandownState;
                if (value != null)
                    EventManager.ManDownState += value;
                _mandownState = value;
            }
        }

        protected static Action NoMovementsState
        {
            set
            {
                if (_noMovementsState != null)
                    EventManager.NoMovementsState -= _noMovementsState;
                if (value != null)
                    EventManager.NoMovementsState += value;
                _noMovementsState = value;
            }
        }

        protected static Action ShakeState
        {
            set
            {
                if (_shakeState != null)
                    EventManager.ShakeState -= _shakeState;
                if (value != null)
                    EventManager.ShakeState += value;
                _shakeState = value;
            }
        }

        protected static Action UpdateNavBar
        {
            set
            {
                if (_updateNavBar != null)
                    EventManager.UpdateNavBar -= _updateNavBar;
                if (value != null)
                    EventManager.UpdateNavBar += value;
                _updateNavBar = value;
            }
        }        

        /// <summary>
        /// OpenCamera and OpenVideo use this property for a one-shot handler that clears itself on
        /// its first call.
        /// </summary>
        protected static Action<bool> CamPermision
        {
            set
            {
                if (_camPermision != null)
                    EventManager.CamPermision -= _camPermision;
                if (value != null)
                    EventManager.CamPermision += value;
                _camPermision = value;
            }
        }

        /// <summary>
        /// InitFailDetect assigns SendLowBattery, so each battery event carries the level to the
        /// low-battery alarm.
        /// </summary>
        protected static Action<int> BatteryAction
        {
            set
            {
                if (_batteryAction != null)
                    EventManager.BatteryEvent -= _batteryAction;
                if (value != null)
                    EventManager.BatteryEvent += value;
                _batteryAction = value;
            }
        }

        protected static Action AddRecentCallsAction
        {
            set
            {
                if (_addRecentCallsAction != null)
                    EventManager.AddRecentCalls -= _addRecentCallsAction;
                if (value != null)
                    EventManager.AddRecentCalls += value;
                _addRecentCallsAction = value;
            }
        }

        /// <summary>
        /// Unlike its neighbours this property is an instance member, but it uses the same
        /// detach-then-attach swap on EventManager.BeaconState.
        /// </summary>
        protected Action<BeaconHardware, bool> BeaconStateAction//Метод, который регистрирует изменение состояния Bluetooth устройства
        {
            set
            {
                if (_beaconState != null)
                    EventManager.BeaconState -= _beaconState;
                if (value != null)
                    EventManager.BeaconState += value;
                _beaconState = value;
            }
        }

        protected static Action RTTEvent
        {
            set
            {
                if (_rttEvent != null)
                    EventManager.RTTEvent -= _rttEvent;
                if (value != null)
                    EventManager.RTTEvent += value;
                _rttEvent = value;
            }
        }       

        //дождались отправки данных на сервер
        protected static Action RegisterDataAction
        {
            set
            {
                if (_registerDataAction != null)
                    EventManager.RegisterDataCompleted -= _registerDataAction;
                if (value != null)
                    EventManager.RegisterDataCompleted += value;
                _registerDataAction = value;
            }
        }

        //пришло новое сообщение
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

        //пришла телефоная связь
        protected static Action<PhoneCall> PhoneCallAction
        {
            // ExitToLogin assigns null here, which only detaches the current handler from
            // PhoneCallEvent.
            set
            {
                if (_phoneCallAction != null)
                    EventManager.PhoneCallEvent -= _phoneCallAction;
                if (value != null)
                    EventManager.PhoneCallEvent += value;
                _phoneCallAction = value;
            }
        }

        protected static Action<RegisterServerType> ConfigChangedAction
        {
            set
            {
                if (_configChangedAction != null)
                    EventManager.ConfigChanged -= _configChangedAction;
                if (value != null)
                    EventManager.ConfigChanged += value;
                _configChangedAction = value;
            }
        }

        protected static Action<RegisterServerType> RegisterEventAction
        {
            set
            {
                if (_registerEventAction != null)
                    EventManager.RegisterEvent -= _registerEventAction;
                if (value != null)
                    EventManager.RegisterEvent += value;
                _registerEventAction = value;
            }
        }

        protected static Action<bool> ShowLog
        {
            set
            {
                if (_showLog != null)
                    EventManager.ShowLog -= _showLog;
                if (value != null)
                    EventManager.ShowLog += value;
                _showLog = value;
            }
        }

        protected static Action NewTaskAction
        {
            set
            {
                if (_newTaskAction != null)
                    EventManager.UpdateCountersTask -= _newTaskAction;
                if (value != null)
                    EventManager.UpdateCountersTask += value;
                _newTaskAction = value;
            }
        }
        #endregion

        public FrameLayout AlarmButtonElement
        {
            get
            {
                return _alarmButtonElement;
            }
            set
            {
                _alarmButtonElement = value;
            }
        }

        #region Сервис
        /// <summary>
        /// Returns false only when the intent is null or carries neither ExtraParam nor ExtraId;
        /// every other path returns true, including after an exception. A notification type in
        /// ExtraParam selects a window name in _window, and ExtraId picks the chat or task. When
        /// open is false the name stays in _window for a later caller, and no window opens here.
        /// </summary>
        public bool OpenByIntent(Intent intent, bool open = true)
        {
            try
            {
                if (intent == null) return false;

                string id = string.Empty;
                bool updateInfo = false;
                // An intent with only ExtraId passes this check but skips the switch below, so it
                // ends at the connection-state update and returns true.
                if (!intent.HasExtra(ExtraParam) && !intent.HasExtra(ExtraId)) return false;

                if (intent.HasExtra(ExtraId)) id = intent.GetStringExtra(ExtraId);

                if (intent.HasExtra(ExtraParam))
                {
                    // -1 is the fallback when the extra is absent or unreadable as an int, and it
                    // skips the whole routing block.
                    int param = intent.GetIntExtra(ExtraParam, -1);
                    if (param != -1)
                    {
                        switch (param)
                        {
                            case (int)TypeNotify.Call:
                                NotificationController.Instance.ClearByType(TypeNotify.Call);
                                _window = "RecentCallsActivity";
                                break;
                            case (int)TypeNotify.CallMissed:
                                NotificationController.Instance.ClearByType(TypeNotify.CallMissed);
                                _window = "RecentCallsActivity";
                                break;
                            case (int)TypeNotify.CallIncoming:
                                NotificationController.Instance.ClearByType(TypeNotify.CallIncoming);
                                _window = "RecentCallsActivity";
                                break;
                            // This case clears its notification but does not set _window, so any
                            // name left in _window from earlier is what gets opened.
                            case (int)TypeNotify.IncomingPrivateCall:
                                NotificationController.Instance.ClearByType(TypeNotify.IncomingPrivateCall);
                                break;
                            case (int)TypeNotify.CallOutgoing:
                                NotificationController.Instance.ClearByType(TypeNotify.CallOutgoing);
                                _window = "RecentCallsActivity";
                                break;
                            case (int)TypeNotify.IncomingGroupCall:
                                NotificationController.Instance.ClearByType(TypeNotify.IncomingGroupCall);
                                _window = "RecentCallsActivity";
                                break;
                            // All four chat-related types share one route. If the server does not
                            // enable text, the chat list name set first remains. If it does, a
                            // known chat opens its own message box, and an unknown or empty id
                            // falls back to the chat list.
                            case (int)TypeNotify.Chat:
                            case (int)TypeNotify.IncomingChat:
                            case (int)TypeNotify.MissedChat:
                            case (int)TypeNotify.SosMessage:
                                _window = "MessagesActivity";
                                if (AppData.CurrentRegisterService.Text)
                                {
                                    MesagesUserType chat = AppData.GetChat(id);
                                    if (chat != null)
                                    {
                                        _window = "MessageBoxActivity";
                                        // Another chat than the open one is loaded anew in the open chat window.
                                        updateInfo = AppData.ChatControllerData.ChatId != id;
                                        AppData.ChatControllerData.ChatId = id;
                                    }//Если диалога не существует открываем единый диалог
                                    else _window = "MessagesActivity";
                                }//Если диалог разрешен на сервере(если выключен то ничего не открываем)
                                break;
                            case (int)TypeNotify.Task:
                                // The task notification's id is looked up as a key of
                                // AppData.Tasks. A match stores the task's TaskId for the task
                                // window, and any other id opens the general jobs list.
                                if (AppData.Tasks.ContainsKey(id))
                                {
                                    TaskType task = AppData.Tasks[id];
                                    AppData.TaskId = task.TaskId;
                                    _window = "TaskBoxActivity";
                                }//Если задача совпадает то открываем задачу
                                else _window = "JobsActivity";//Если нет почему то в задачи общее окно
                                break;
                            case (int)TypeNotify.OutgoingPrivateCall:
                                NotificationController.Instance.ClearByType(TypeNotify.OutgoingPrivateCall);
                                _window = "RecentCallsActivity";
                                break;
                        }
                        // OpenWindow receives updateInfo so an already open message box reloads
                        // when the intent points at a different chat. _window is emptied
                        // afterwards so a later call does not reopen the same window.
                        if (open)
                        {
                            OpenWindow(_window, true, updateInfo);
                            _window = string.Empty;
                        }
                        // Routed intents return here, before the connection-state update below.
                        return true;
                    }//Intent открыт с штатного notify                    
                }
            }
            catch { }//Если  не получилось

            // Reached when ExtraParam is missing or -1, or when the routing above throws.
            NotificationController.Instance.UpdateConnectionState();//Обновить статус подключения к серверу

            return true;
        }

        protected override void OnStart()
        {
            base.OnStart();
        }

        /// <summary>
        /// Asks the service, through StartServiceParam with OpenApp, to bring the app forward. The
        /// request is skipped when AppState is NotInit or OnResume.
        /// </summary>
        public void OpenApp()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                // The service is asked to open the app only when the activity is neither
                // uninitialised nor already resumed.
                if (!(AppState == AppStateType.NotInit || AppState == AppStateType.OnResume))
                    MainController.Instance.ServiceConnect.StartServiceParam(ServiceConnectionParamType.OpenApp);
            });
        }
        #endregion

        /// <summary>
        /// Incoming and outgoing calls both make the same PauseStartPlayerAudio(true) call on the
        /// sound controller. Nothing, and any other state, leaves the player alone.
        /// </summary>
        private void PhoneCallEvent(PhoneCall state)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                System.Console.WriteLine("PhoneCallEvent");
                switch (state)
                {
                    case PhoneCall.OutgoingCall:
                        MainController.Instance.SoundControl.PauseStartPlayerAudio(true);
                        break;
                    case PhoneCall.IncomingCall:
                        MainController.Instance.SoundControl.PauseStartPlayerAudio(true);
                        break;
                    case PhoneCall.Nothing:
                        break;
                }
            });
        }
        #region Events
        /// <summary>
        /// Brings local settings into line with what the server registration allows. Each feature
        /// the server leaves off (man down, no movements, shake, do-not-disturb) has its switch
        /// written to false. If the server forbids disabling location while the local mode is
        /// OffMode, the mode is forced back to On. Buttons are refreshed last, so they reflect the
        /// corrected settings.
        /// </summary>
        public void RegisterEvents(RegisterServerType registerServer)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (!AppData.CurrentRegisterService.ManDown) MainController.Instance.Settings.ValueSetting(SwitchElemetnName.ManDown, false);
                if (!AppData.CurrentRegisterService.NoMovements) MainController.Instance.Settings.ValueSetting(SwitchElemetnName.NoMovements, false);
                if (!AppData.CurrentRegisterService.Shake) MainController.Instance.Settings.ValueSetting(SwitchElemetnName.Shake, false);
                if (!AppData.CurrentRegisterService.DND) MainController.Instance.Settings.ValueSetting(SwitchElemetnName.DontDist, false);
                if (!AppData.CurrentRegisterService.AllowDisableLocation && MainController.Instance.Settings.GetSetLocationModeType == LocationModeType.OffMode)
                    MainController.Instance.Settings.GetSetLocationModeType = LocationModeType.On;
                UpdateButtons(registerServer);
            });
        }

        /// <summary>
        /// Each view is coloured inside its own ActionTryCatch call, separate from the one around
        /// the loop.
        /// </summary>
        private void SetBackgroundColorView(View[] listView, Color color)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                foreach (var viewItem in listView)
                    TryCatchMethod.ActionTryCatch(() =>
                    {
                        viewItem.SetBackgroundColor(color);
                    });
            });
        }

        /// <summary>
        /// Unlike the two neighbouring helpers, this one skips null entries in the array through
        /// the null-conditional call.
        /// </summary>
        private void SetTextColorView(TextView[] listView, Color color)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                foreach (var viewItem in listView)
                    TryCatchMethod.ActionTryCatch(() =>
                    {
                        viewItem?.SetTextColor(color);
                    });
            });
        }

        private void ClearColorFilterView(ImageView[] listView)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                foreach (var viewItem in listView)
                    TryCatchMethod.ActionTryCatch(() =>
                    {
                        viewItem.ClearColorFilter();
                    });
            });
        }

        /// <summary>
        /// Unregistering uses the same path as logging out.
        /// </summary>
        public void Unregister()
        {
            ExitToLogin();
        }

        /// <summary>
        /// Hides the app on the second back press within the toast window. The first call only
        /// shows the hint and sets _hideToastShow. A second call while the flag is still set hides
        /// the app: in Active background mode the service is asked to do it, otherwise the home
        /// screen is launched as a new task and the toast state is reset.
        /// </summary>
        private void HideApp()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (_hideToastShow)
                {
                    if (MainController.Instance.Settings.GetSetBGModeType == BGModeType.Active)
                    {
                        MainController.Instance.ServiceConnect.StartServiceParam(ServiceConnectionParamType.HideApp);
                    }
                    else
                    {
                        Intent intent = new Intent(Intent.ActionMain);
                        intent.AddCategory(Intent.CategoryHome);
                        intent.SetFlags(ActivityFlags.NewTask);
                        StartActivity(intent);
                        HideToastBack();
                    }
                }
                else ShowToastBack();
            });
        }

        /// <summary>
        /// _hideToastShow is set even in simplified mode, where no toast is shown, so a second back
        /// press still hides the app.
        /// </summary>
        public void ShowToastBack()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                _hideToastShow = true;
                string text = Localize.CurrentLanguage.GoBack;
                if (!AppData.SimplifiedMode)//Главное окно в упрощенном режиме отключено
                {
                    // The toast is kept in _toastBack so HideToastBack can cancel it early; it
                    // sits at the bottom with a 30-pixel vertical offset.
                    _toastBack = Toast.MakeText(NavigationUi.Instance.CurrentContext, text, ToastLength.Short);
                    _toastBack.SetGravity(GravityFlags.Bottom, 0, 30);
                    _toastBack.Show();
                }
                StartTimerToast();
            });
        }

        /// <summary>
        /// Opens the 2000 ms window in which a second back press hides the app. The timer is
        /// created once and reused. AutoReset false makes it fire a single time per Start. A
        /// System.Timers.Timer raises Elapsed off the UI thread, so HideToastBack is posted to the
        /// main thread through AndroidBase.MainThread.Work.
        /// </summary>
        protected void StartTimerToast()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (_timeToastBack == null)
                {
                    _timeToastBack = new System.Timers.Timer(2000);
                    _timeToastBack.Elapsed += (sender, e) => AndroidBase.MainThread.Work(HideToastBack);
                    _timeToastBack.AutoReset = false;
                }
                // Stopping before starting restarts the full 2000 ms. A call at 1500 ms into a
                // running window therefore moves its end from 2000 ms to 3500 ms.
                _timeToastBack.Stop();//Сбрасываем таймер если нужно(нажали кнопку 1 раз и в течении таймера нажали еще раз)

                _timeToastBack.Start();
            });
        }

        /// <summary>
        /// Ends the back-press window early or on timeout. The toast is cancelled and dropped, and
        /// the timer is stopped but kept for the next StartTimerToast. Clearing _hideToastShow
        /// means the next back press shows the hint again instead of hiding the app.
        /// </summary>
        public void HideToastBack()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (_toastBack != null)
                {
                    _toastBack.Cancel();
                }
                if (_timeToastBack != null)
                {
                    _timeToastBack.Stop();
                }

                _toastBack = null;
                _hideToastShow = false;
            });
        }

        public override void OnDetachedFromWindow()
        {
            base.OnDetachedFromWindow();
        }

        /// <summary>
        /// Logs out and returns to the login screen. Auto connect and auto start are turned off
        /// first so the app does not sign in again by itself. Alerts and chat notifications are
        /// cleared and audio stops before the window changes. With the menu active, the current
        /// fragment is dropped and the menu closed; otherwise the login screen loads directly. Chat
        /// history, the phone-call handler, recent calls, registered actions, fail detection and
        /// the lone-worker timers are then torn down in that order.
        /// </summary>
        protected void ExitToLogin()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                DataValues.Instance.AutoConnect = false;//Выход за логин
                DataValues.Instance.AutoStart = false;
                AppData.ServerVersion = string.Empty;
                NotificationController.Instance.ClearAlertAlarmCall();
                NotificationController.Instance.ClearByType(TypeNotify.Chat);//Кидаю очистку чтобы Android не спутал и не отправил старый intent
                StopPlayerAudio();
                DisableEndEvent = true;
                CurrentWindow = "LoginActivity";
                if (_driverState)
                {
                    _loadFragment = null;
                    CloseMenu();
                }//Если есть меню закрываем, пересоздадим после входа
                else
                {
                    LoadLogin();
                }
                MainController.Instance.RemoveChatsHistory(true);
                PhoneCallAction = null;
                MainController.Instance.RecentCalls.Save(true);
                AppData.RemoveAllAction();
                MainController.Instance.FailDetectorController?.StopDetect();
                MainController.Instance.LW.StopLW(false);
            });
        }

        /// <summary>
        /// The body is empty and base is not called, so nothing is written into outState here.
        /// </summary>
        protected override void OnSaveInstanceState(Bundle outState)
        {
           
        }

        /// <summary>
        /// Opens the system location source settings screen.
        /// </summary>
        private void OpenLocationSettings()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                Intent intent = new Intent(Android.Provider.Settings.ActionLocationSourceSettings);
                StartActivity(intent);
            });
        }
        #endregion

        /// <summary>
        /// Runs the update check, marks the app as foreground and sets AppState to OnResume, which
        /// OpenApp checks. The voice, beacon and settings controllers are resumed last.
        /// </summary>
        protected override void OnResume()
        {
            base.OnResume();
            TryCatchMethod.ActionTryCatch(() =>
            {
                MainController.Instance.UpdateAppController.CheckUpdate(NavigationUi.Instance.CurrentContext);
                if (NavigationUi.Instance != null)
                {
                    AppData.AppInBackground = false;//Приложение вышло из фонового режима
                }
                AppState = AppStateType.OnResume;
                // With the PTT screen open and its switch on, the voice-call stream is raised to
                // 80% of its maximum when it is lower. For a maximum of 5 the target is 4.0, so a
                // volume of 3 becomes 4. For a maximum of 7 the target is 5.6, so a volume of 5 is
                // set to (int)5.6, which is 5 again.
                if (AppData.PTTData.PttOpened && MainController.Instance.Settings.ValueSetting(SwitchElemetnName.PTTOpened))
                {
                    AudioManager am = AudioSessionReceiver.SystemAudioService;
                    int vol = am.GetStreamVolume(Android.Media.Stream.VoiceCall);
                    float loudspeakerVolumeFloat = am.GetStreamMaxVolume(Android.Media.Stream.VoiceCall) * 0.8f;
                    if (vol < loudspeakerVolumeFloat)
                    {
                        am.SetStreamVolume(Android.Media.Stream.VoiceCall, (int)loudspeakerVolumeFloat, VolumeNotificationFlags.PlaySound);
                    }
                }
                MainController.Instance.SessionVoice.OnResume();
                MainController.Instance.Beacons.OnResume();
                MainController.Instance.Settings.OnResume();
            });
        }

        /// <summary>
        /// Closes the update dialog, marks the app as background and closes an open menu. Only the
        /// beacon controller is paused here; the voice and settings controllers have no pause call
        /// in this method.
        /// </summary>
        protected override void OnPause()
        {
            base.OnPause();
            TryCatchMethod.ActionTryCatch(() =>
            {
                MainController.Instance.UpdateAppController.CloseDialog();
                if (NavigationUi.Instance != null)
                {
                    AppData.AppInBackground = true;//Приложение перешло в фоновый режим 
                }
                AppState = AppStateType.OnPause;
                if (_driverState)
                {
                    CloseMenu();
                }
                MainController.Instance.Beacons.OnPause();
            });
        }
        #region LW
        /// <summary>
        /// AppState is set before base.OnStop runs, so code reached during the stop already sees
        /// OnStop.
        /// </summary>
        protected override void OnStop()
        {
            AppState = AppStateType.OnStop;
            base.OnStop();
        }

        private void AlarmDown()
        {

        }

        private void AlarmUp()
        {

        }
#endregion
        /// <summary>
        /// Sends a low-battery alarm with the reported level only when the server registration
        /// enables LowBattery. The send goes through SendWaitAlarm with SendingType.LowBattery.
        /// </summary>
        protected void SendLowBattery(int level)
        {            
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (AppData.CurrentRegisterService.LowBattery)
                {
                    MainController.Instance.SendWaitAlarm(() => MainController.Instance.SendTypeAlarm(SendingType.LowBattery, "", level), SendingType.LowBattery);
                }
            });
        }

        /// <summary>
        /// Sets up fall detection from the current switches. Detection runs when at least one of
        /// man down, no movements or shake is on; then the accelerometer and compass are enabled
        /// and detection starts. With all three off, both sensors are disabled and detection stops.
        /// Because it re-registers the same handlers each time, repeated calls do not stack
        /// subscriptions.
        /// </summary>
        private void InitFailDetect()
        {                      
            TryCatchMethod.ActionTryCatch(() =>
            {                             
                BatteryAction = SendLowBattery;
                bool types = MainController.Instance.Settings.ValueSetting(SwitchElemetnName.ManDown) ||
                    MainController.Instance.Settings.ValueSetting(SwitchElemetnName.NoMovements) ||
                    MainController.Instance.Settings.ValueSetting(SwitchElemetnName.Shake);                            
                MainController.Instance.FailDetectorController.ToggleAccelerometer(types);
                MainController.Instance.FailDetectorController.ToggleCompass(types);
                PlayFailAction = AlarmEvent;
                CancelAlarmAction = CancelAlarm;
                MandownState = InitFailDetect;
                NoMovementsState = InitFailDetect;
                ShakeState = InitFailDetect;
                               
                if (types)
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
        /// Turns detector events into sending types. Off maps to StartAlarm, and each other value
        /// maps to the type of the same name. SendAlarMD has no case for SendingType.Alarm, so
        /// AlarmEventType.Alarm leads to no action there.
        /// </summary>
        private void AlarmEvent(AlarmEventType alarmEvent)
        {            
            TryCatchMethod.ActionTryCatch(() =>
            {                
                switch (alarmEvent)
                {
                    case AlarmEventType.Alarm:
                        SendAlarMD(SendingType.Alarm);
                        break;
                    case AlarmEventType.ManDown:
                        SendAlarMD(SendingType.Mandown);
                        break;
                    case AlarmEventType.NoMovements:
                        SendAlarMD(SendingType.NoMovements);
                        break;
                    case AlarmEventType.Shake:
                        SendAlarMD(SendingType.Shake);
                        break;
                    case AlarmEventType.Off:
                        SendAlarMD(SendingType.StartAlarm);
                        break;
                }
            });
        }

        /// <summary>
        /// Fills in the countdown dialog's title and text through the ref parameters. The title
        /// embeds the remaining seconds from _counter, so with _counter at 30 it reads the alarm
        /// title, " 30 " and the localized seconds word. If the server disables man down, no
        /// movements or shake, or for any other type, the method returns and leaves both strings as
        /// the caller passed them. StartAlarm is filled without a server check.
        /// </summary>
        protected static void GetInfoAlarm(SendingType alarm, ref string text, ref string title)     
        {
            try
            {
                switch (alarm)
                {
                    case SendingType.Mandown:
                        if (!AppData.CurrentRegisterService.ManDown) return;
                        title = Localize.CurrentLanguage.Dialog_AlarmTitle + " " + _counter.ToString() + " " + Localize.CurrentLanguage.Sec;
                        text = Localize.CurrentLanguage.Dialog_ManDownText;                       
                        break;
                    case SendingType.NoMovements:
                        if (!AppData.CurrentRegisterService.NoMovements) return;
                        title = Localize.CurrentLanguage.Dialog_AlarmTitle + " " + _counter.ToString() + " " + Localize.CurrentLanguage.Sec;
                        text = Localize.CurrentLanguage.Dialog_NoMovementsText;
                        break;
                    case SendingType.Shake:
                        if (!AppData.CurrentRegisterService.Shake) return;
                        title = Localize.CurrentLanguage.Dialog_AlarmTitle + " " + _counter.ToString() + " " + Localize.CurrentLanguage.Sec;
                        text = Localize.CurrentLanguage.Dialog_ShakeText;
                        break;
                    case SendingType.StartAlarm:
                        title = Localize.CurrentLanguage.Dialog_AlarmTitle + " " + _counter.ToString() + " " + Localize.CurrentLanguage.Sec;
                        text = Localize.CurrentLanguage.Dialog_LWText;
                        break;
                    default:
                        return;//собственно выйдем из функции
                }                
            }
            catch
            {
                    
            }
        }        

        /// <summary>
        /// Man down: the countdown dialog is shown and the alarm goes out when it reaches zero,
        /// unless the user cancels it first.
        /// </summary>
        private static void StartMandownTimer()
        {
            ShowAlarmDialog(SendingType.Mandown);
        }

        /// <summary>
        /// Cancel button of the alarm countdown dialog: the countdown and the alarm sound stop and
        /// nothing is sent.
        /// </summary>
        private static void StopLoneWorkerAlarm()
        {
            CancelMandown();
        }

        /// <summary>
        /// Stops and drops the countdown timer, then hides the dialog; it also works when no timer
        /// exists.
        /// </summary>
        private static void CancelMandownTimer()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                _timerMandown?.Stop();
                _timerMandown = null;
                HideMandown();
            });
        }

        /// <summary>
        /// Every handled type starts the alarm sound first. Man down does not send right away; it
        /// opens the countdown dialog so the user can cancel. No movements, shake and StartAlarm
        /// are sent straight away through SendWaitAlarm. Other types do nothing.
        /// </summary>
        private static void SendAlarMD(SendingType alarm)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                switch (alarm)
                {
                    case SendingType.Mandown:
                        MainController.Instance.SoundControl.AlarmPlay();
                        StartMandownTimer();
                        break;
                    case SendingType.NoMovements:
                        MainController.Instance.SoundControl.AlarmPlay();
                        MainController.Instance.SendWaitAlarm(() => MainController.Instance.SendTypeAlarm(SendingType.NoMovements), SendingType.NoMovements);
                        break;
                    case SendingType.Shake:
                        MainController.Instance.SoundControl.AlarmPlay();
                        MainController.Instance.SendWaitAlarm(() => MainController.Instance.SendTypeAlarm(SendingType.Shake), SendingType.Shake);
                        break;
                    case SendingType.StartAlarm:
                        MainController.Instance.SoundControl.AlarmPlay();
                        MainController.Instance.SendWaitAlarm(() => MainController.Instance.SendTypeAlarm(SendingType.StartAlarm), SendingType.StartAlarm);
                        break;
                }
            });
        }

        /// <summary>
        /// A dialog is built only when none is on screen and _showMandown is false, so repeated
        /// detector events do not stack dialogs. The dialog cannot be dismissed by back or an
        /// outside tap, and the title is set again after creation.
        /// </summary>
        private static void InitDialogWindow(SendingType type, string title, string text, 
                                            Action sendAlarm, string okText, string cancel,
                                            Action actionCancelAlarm, string netral, Action actionNetralAlarm)
        {
            if (Mandown == null && !_showMandown)
            {
                Mandown = MainController.Instance.ShowDialogOkNo(text,
                    sendAlarm,
                    title, okText, cancel, actionCancelAlarm, netral, actionNetralAlarm);
                Mandown?.SetCancelable(false);
                Mandown?.SetTitle(title);
            }
        }

        /// <summary>
        /// Man down and no movements cancel in the same way; other alarm types are ignored.
        /// CancelMandown already reaches HideMandown through CancelMandownTimer, so the second
        /// HideMandown finds Mandown already null.
        /// </summary>
        private void CancelAlarm(AlarmEventType alarm)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                switch (alarm)
                {
                    case AlarmEventType.ManDown:
                        CancelMandown();
                        HideMandown();
                        break;
                    case AlarmEventType.NoMovements:
                        CancelMandown();
                        HideMandown();
                        break;                           
                }
            });
        }

        /// <summary>
        /// Dismisses the countdown dialog and resets _showMandown and Mandown, so InitDialogWindow
        /// can build a new one. It also asks the main activity, when present, to hide its own
        /// dialog.
        /// </summary>
        private static void HideMandown()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                Mandown?.Dismiss();
                _showMandown = false;
                Mandown = null;
                NavigationUi.Instance?.AppActivityMain?.HideDialog();
            });
        }

        /// <summary>
        /// Cancelling without sending runs in this order: the detector's man-down state is
        /// cancelled, the alarm sound stops, the countdown timer and dialog are removed, and
        /// NoAlert is reported for SendingType.Mandown.
        /// </summary>
        private static void CancelMandown()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                MainController.Instance.FailDetectorController?.CancelMandown();
                MainController.Instance.SoundControl?.AlarmStop();
                CancelMandownTimer();
                MainController.Instance.NoAlert(SendingType.Mandown);
            });
        }

        /// <summary>
        /// Sends the given alarm type when a countdown dialog exists or _showMandown is set, or
        /// when there is no main activity to show one. With a dialog on screen the alarm is sent
        /// and the dialog hidden. With no dialog, no show flag and a live main activity, nothing is
        /// sent. The timer is cleared in every case.
        /// </summary>
        private static void SendMandown(SendingType sendingType)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                MainController.Instance.FailDetectorController?.CancelMandown();
                MainController.Instance.SoundControl?.AlarmStop();
                if (!(Mandown == null && !_showMandown) || NavigationUi.Instance.AppActivityMain == null)
                {
                    _timerMandown?.Stop();
                    _timerMandown = null;
                    MainController.Instance.SendWaitAlarm(() => MainController.Instance.SendTypeAlarm(sendingType), sendingType);
                    HideMandown();
                }
                CancelMandownTimer();
            });
        }

        /// <summary>
        /// Refreshes the user icon on every change. When the alarm turns off while the lone worker
        /// is in the Alarm state, the lone-worker screen is hidden, its timers stopped and its
        /// state reset to None.
        /// </summary>
        private void AlarmChanged(bool state)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                SetUserIco();
                if (!state) 
                {
                    if (LoneWorker.LWState == LWStateType.Alarm)
                    {
                        MainController.Instance.LW.HideLW();
                        MainController.Instance.LW.StopLW(false);
                        LoneWorker.LWState = LWStateType.None;
                    }//Тревога должна быть выключена таймеры IW выключены и все остальное
                }
            });
        }
        #region Camera Video

        /// <summary>
        /// The result goes to NavigationUi along with CurrentWindow before the base call, so the
        /// open window can pick up the captured photo or video.
        /// </summary>
        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            NavigationUi.Instance.OnActivityResult(requestCode, resultCode, data, CurrentWindow);
            base.OnActivityResult(requestCode, resultCode, data);
        }

        /// <summary>
        /// Without camera permission, a one-shot handler is registered that detaches itself and
        /// retries when permission is granted. With permission, a missing read permission ends the
        /// call silently. Otherwise a capture intent with read and write URI grants is started. The
        /// output file's path and content URI are stored on NavigationUi so the result handler can
        /// find the file. 22222 is the request code returned to OnActivityResult for photos.
        /// </summary>
        public void OpenCamera()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (!NavigationUi.Instance.GetCameraPermission())
                {
                    CamPermision = (state) =>
                    {
                        CamPermision = null;

                        if (state)
                        {
                            OpenCamera();
                        }
                    };
                }
                else
                {
                    if (!NavigationUi.Instance.GetReadPermission()) return;
                    Intent intent = new Intent(MediaStore.ActionImageCapture);
                    intent.AddFlags(ActivityFlags.GrantReadUriPermission);
                    intent.AddFlags(ActivityFlags.GrantWriteUriPermission);

                    Java.IO.File root = AndroidBase.AndroidFileManager.GetFileUri(OpenFileType.Photo);
                    NavigationUi.Instance.PhotoPath = root.Path;
                    NavigationUi.Instance.PhotoVideoURI = AndroidBase.AndroidFileManager.GetUriForFile(NavigationUi.Instance.CurrentContext, root);
                    intent.PutExtra(MediaStore.ExtraOutput, NavigationUi.Instance.PhotoVideoURI);
                    StartActivityForResult(intent, 22222);
                }
            });
        }

        /// <summary>
        /// Follows the same permission and retry flow as OpenCamera, but without the
        /// read-permission check. Recording is limited to 20 seconds through ExtraDurationLimit.
        /// 33333 is the request code that tells OnActivityResult a video was captured.
        /// </summary>
        public void OpenVideo()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (!NavigationUi.Instance.GetCameraPermission())
                {
                    CamPermision = (state) =>
                    {
                        CamPermision = null;

                        if (state)
                        {
                            OpenVideo();
                        }
                    };
                }
                else
                {
                    Intent intent = new Intent(MediaStore.ActionVideoCapture);
                    intent.AddFlags(ActivityFlags.GrantReadUriPermission);
                    intent.AddFlags(ActivityFlags.GrantWriteUriPermission);
                    intent.PutExtra(MediaStore.ExtraDurationLimit, 20);

                    Java.IO.File root = AndroidBase.AndroidFileManager.GetFileUri(OpenFileType.Video);
                    NavigationUi.Instance.PhotoPath = root.Path;
                    NavigationUi.Instance.PhotoVideoURI = AndroidBase.AndroidFileManager.GetUriForFile(NavigationUi.Instance.CurrentContext, root);
                    intent.PutExtra(MediaStore.ExtraOutput, NavigationUi.Instance.PhotoVideoURI);
                    StartActivityForResult(intent, 33333);
                }
            });
        }

        #endregion
    }
}
