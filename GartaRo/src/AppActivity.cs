/*
 * Main screen activity of the app. On creation it either hands off to a loading screen, restarts
 * the process, or builds the main UI. When it builds the UI, it connects views, timers and many
 * static Action hooks to the shared MainController, NavigationUi and EventManager singletons.
 * Other components call into the live activity through those static hooks: OnCreate assigns them
 * and OnDestroy clears most of them, so calls reach the newest instance. Window names held in
 * CurrentWindow or _window are opened once and then cleared. Permission results are forwarded as
 * EventManager events, and unhandled exceptions lead to a scheduled full restart followed by
 * process exit.
 */
using System;
using Android.OS;
using Android.Runtime;
using AndroidBase;
using System.Collections.Generic;
using Android.Content;
using Android.Views;
using Android.Graphics;
using Android.Content.PM;
using Android.Graphics.Drawables;
using Android.Widget;
using System.Timers;
using System.Net.Sockets;
using Android.Provider;
using Android.Net;
using Android.Util;
using Android.Database;
using Android.Net.Wifi;
using Java.Util.Concurrent;
using Android.Bluetooth;
using Android.Gms.Vision.Barcodes;
using Android.Gms.Vision;
using Android.OS.Storage;
using MelriLix;
using System.Runtime;
using Android.Content.Res;
using Android.Telephony;
using Android.Media;
using System.Dynamic;
using Android.Bluetooth.LE;
using Android.Hardware;
using System.Linq;
using System.Threading;
using Android.Nfc;

using Android.App;

using Java.Lang.Reflect;
using AndroidX.DrawerLayout.Widget;



namespace GartaRo
{
    [Activity(Theme = "@style/AppTheme", Icon = "@drawable/ico_android", LaunchMode = LaunchMode.SingleTask, AlwaysRetainTaskState = true, AllowTaskReparenting = true, ScreenOrientation = ScreenOrientation.User, WindowSoftInputMode = SoftInput.StateAlwaysHidden | SoftInput.AdjustResize, Exported = true)]
    [IntentFilter(new[] { Intent.ActionMediaButton, Intent.ActionCallButton, Intent.ActionVoiceCommand, Intent.ExtraKeyEvent, NfcAdapter.ActionTagDiscovered, NfcAdapter.ActionNdefDiscovered, NfcAdapter.ActionTechDiscovered }),
     MetaData("android.nfc.action.TECH_DISCOVERED", Resource = "@xml/nfc_tech_filter") ]
    public partial class AppActivity : NFCReader, Java.Lang.Thread.IUncaughtExceptionHandler, IDialogInterfaceOnKeyListener
    {
        // Name of a window to open when the activity is next created. OnCreate reads it and then
        // clears it. OnBackPressed compares it against TypeWindow names to decide which list
        // handles back. The value "LoginActivity" makes OnCreate load the login screen and finish
        // instead of building the main UI.
        public static string CurrentWindow;
        // Static so it is shared across activity instances.
        private static Dialog Mandown;
        private Toast _toastBack;
        // Static counter shared by all instances; the shown code never reads or changes it.
        private static int _counter = 0;
        // Static timer, so its state is not tied to one activity instance.
        private static System.Timers.Timer _timerMandown;
        protected bool _hideToastShow = false;
        private System.Timers.Timer _timeToastBack;
        private bool _driverState = false;
        // Pending delayed callback posted by MonitorDellay. It is kept so StopHandler can remove
        // it from the handler before it fires.
        private Action _myRunnable;
        // Push notification title taken from intent extras. It is paired with _body, and
        // ShowNotification clears both after use.
        private string _title;
        private string _body;
        // Remote monitor request waiting to be started. MonitorDellay consumes it after a delay
        // and sets it back to null, so each request starts at most once.
        public static MessageKeyType WaiteRemoteMonitor = null;
        // Menu button action. OpenMenuEvent and BackClickEvent switch it between opening the menu
        // and going back.
        public Action MenuButtonClickEvent;
        public Action BarIco2Click;
        public Action BarIco1Click;
        public Action BarIco3Click;
        public Action BarIco4Click;
        public Action BarIco5Click;
        public Action RightClick;
        public Action LeftClick;
        public Action SipDialerClick;
        // Receives every search text change. The empty string is sent when the search view closes.
        public Action<string> QueryTextChange;
        public Action SearchClose;
        public Action VolumeClick;
        public Action<string> SearchItemClick;

        // Static hooks from here down are set by OnCreate to methods of the current instance.
        // Other code invokes them through the matching properties, and OnDestroy nulls many of
        // them again so calls stop reaching a destroyed activity.
        protected static Action<int, LWStateType> _lwAction;
        protected static Action<bool> _alarmChangedAction;
        protected static Action<string, LWStateType> _lwTickAction;
        protected static Action _dontDisturb;
        protected static Action<bool, string> _playerPlayState;
        protected static Action<int, string> _queuedNumber;
        protected static Action _showAppOnLockScreenyChanged;
        protected static Action<bool> _channelEvent;
        protected static Action _playBackRecordsEvent;
        protected static Action<bool> _volumeEvent;
        protected static Action _sOSHardButtonEvent;
        protected static Action _updateLanguageAction;
        protected static Action _updateNightMode;
        protected static Action _openAppEvent;
        protected static Action _powerOnEvent;
        protected static Action<AlarmEventType> _cancelAlarm;
        protected static Action<AlarmEventType> _playFail;
        protected static Action _mandownState;
        protected static Action _noMovementsState;
        protected static Action _shakeState;
        protected static Action _updateNavBar;
        protected static Action<bool> _camPermision;
        protected static Action<int> _batteryAction;
        protected static Action _addRecentCallsAction;
        // Instance field, unlike its neighbours. OnCreate sets it so that any beacon hardware
        // change refreshes the beacon view from AppData.BeaconConfig, whatever the arguments are.
        protected Action<BeaconHardware, bool> _beaconState;
        protected static Action _rttEvent;
        protected static Action _registerDataAction;
        protected static Action<string, string> _newMessageAction;
        protected static Action<PhoneCall> _phoneCallAction;
        protected static Action<RegisterServerType> _configChangedAction;
        protected static Action<RegisterServerType> _registerEventAction;
        protected static Action<bool> _showLog;
        protected static Action _newTaskAction;

        private System.Timers.Timer _timerGSM;
        private System.Timers.Timer _timerWifi;
        private Android.Widget.FrameLayout _alarmButtonElement;
        protected Android.Widget.FrameLayout _offsetBarLeft;
        protected Android.Widget.FrameLayout _offsetBarRight;
        protected Android.Widget.FrameLayout _imageBot;
        protected LinearLayout _barLeft;
        protected LinearLayout _barRight;
        protected FrameLayout _allBar;
        protected ImageView _icoQueued;
        protected ImageView _icoLW;
        protected LinearLayout _barQueued;
        protected LinearLayout _barLW;
        protected TextView _textQueued;
        protected TextView _textLW;
        // Static multicast event: OnCreate adds this instance's key handler with +=, so each
        // created instance adds one handler.
        public static Action<Keycode, EventClickType> KeyEventClick;
        private bool _pttPressed = false;
        // Constant flag; the shown code does not read it.
        private const bool HideMenuButtons = true;
        private bool _playerState = false;
        private KeyCodeBLEActivity _keyCodeBLEActivity;
        private KeyCodeActivity _keyCodeActivity;

        private Android.Views.View MainBgView;
        private View _valrtButton;
        private View _aboutButton;
        private View _beaconButton;
        private View _nfcButton;
        private ImageView _LWLeft;
        private ImageView _LWRight;
        private ImageView _LWIco;
        private ImageView _nfcWarning;
        private ImageView _beaconWarning;
        private ImageView _bleWarning;
        private View _settingsButton;
        private View _manDownButton;
        private View _NoMovementsButton;
        private View _shakeButton;
        private View _DNDButton;
        private View _LWButton;
        private View _exitButton;
        private View _menuButton;
        private TextView _exitText;

        private TextView _textNFC;
        private TextView _textBeacon;
        private TextView _textServerName;
        private ImageView _tlsIco;
        private ImageView _qrIco;
        private TextView _textBle;

        private TextView _shakeText;
        private TextView _manDownText;
        private TextView _dontDistText;
        private TextView _noMovementsText;
        private ImageView _imageBle;
        private ImageView _imageBeacon;
        private ImageView _imageNFC;
        private ImageView _manDown;
        private ImageView _dontDist;
        private ImageView _noMovements;
        private ImageView _shake;
        private ImageView _manDownLock;
        private ImageView _dontDistLock;
        private ImageView _noMovementsLock;
        private ImageView _shakeLock;

        private TextView _lwTextMenu;
        private TextView _lwTextTimeMenu;
        private LinearLayout _lwTimeMenulayout;
        private TextView _aboutText;
        private TextView _settingsText;
        private TextView _textUserName;
        private ImageView _userStateIco;
        private ImageView _userIcoImg;

        private TextView _batteryText;
        private LinearLayout _menu;
        private View _lineSep1;
        private View _lineSep2;
        private View _lineSep4;
        private View _lineSep5;
        // Nullable view states, where null means no state has been stored yet.
        private ViewStates? _addAndFilterViewState;
        private ViewStates? _searchViewState;
        private ViewStates? _sipDialerViewState;
        private SearchAdapter _searchAdapter;
        private ProgressBar _alarmProgress;
        private FrameLayout _connectionProblemLayout;
        private TextView _connectionProblemText;
        private LinearLayout _navigationBarPanelElement;
        private LinearLayout _audioPanel;
        private TextView _textSpeed;
        private ProgressBar _progressPlayer;
        private TextView _textPlayer;
        private ImageView _nextButton;
        private ImageView _prewButton;
        private ImageView _playPauseButton;
        private ImageView _stopButton;
        private ListView _searchList;
        private SearchView _searchViewComponent;
        private View _menuButtonView;
        private TextView _labelNavigate;
        private ImageView _userState;
        private RelativeLayout _appBase;

        protected static Action<List<string>> _addGroupActionList;
        protected static Action _openSettings;
        protected static Action<SignalType> _wifiSignalAction;
        protected static Action<SignalType, GsmType> _signalTypeAction;
        protected static Action<int> _battery;
        protected static Action<string, string, string> _writeUserInfo;
        protected static Action<string, string> _pTTInfoEvent;
        protected static Action<string, string> _homeNotificationEvent;
        protected static Action<string> _talkStateAction;
        protected static Action _connectionRestored;
        protected static Action _updateHomeGroup;
        protected static Action _reconnectEvent;
        protected static Action<string, string, string> _alarmInfoEvent;
        protected static Action _alarmClosed;
        protected static Action<bool> _pTTBOXOpenedAction;

        private bool _reconnectState = false;
        // Timestamps kept for telling a short click from a long one, using the threshold below.
        private DateTime _clickTime;
        private MessageKeyType CurrentItem;
        private DateTime? StartClick = null;
        // Press time in milliseconds at or beyond which a click counts as a long click.
        const int LongClickMilSec = 500;
        private LinearLayout TeloDialogLayout;
        private LinearLayout LayoutCenterDialog;
        private ScrollView ScrollViewDialog;
        private LinearLayout TeloDisplayLayout;
        private LinearLayout LayoutCenter;
        private FrameLayout LayoutCenterTop;
        private LinearLayout LayoutCenterBig;
        private EditText TeloInputText;
        private TextView TeloDialogTittle;
        private TextView TeloDialogText;
        private ImageView TeloDialogLeft;
        private ImageView TeloDialogRight;
        private ImageView TeloDialogLeft2;
        private TextView TeloTextTop;
        private TextView TeloTextCenter;
        private TextView TeloTextCenter2;
        private TextView TeloTextCenterBig;
        private TextView TeloTextBot;
        private FrameLayout TeloTopNetwCont;
        private ImageView TeloBatt;
        private ImageView TeloNetw;
        private ImageView TeloNetwType;
        private ImageView TeloWifi;
        private ImageView TeloConnPr;
        private ImageView TeloClose;
        private ImageView TeloAccept;
        private ImageView TeloAccept2;
        private ImageView TeloNext;
        private ImageView TeloPrew;
        private ImageView TeloAnim;
        private ImageView TeloSearch;
        private AnimationDrawable _animation;
        // Orientation mode matching the ScreenOrientation.User setting in the Activity attribute.
        public const ScreenOrientation OrientationMode = ScreenOrientation.User;
        private AndroidX.Fragment.App.Fragment _loadFragment;
        private DrawerLayout _drawerLayout;

        protected SensorEventListener _accelerometerEventListener;

        // Static hook for live-work ticks, of the same shape as _lwTickAction.
        protected static Action<string, LWStateType> _lwTickTelo;

        // Callbacks for the positive, negative and neutral answers of the currently shown dialog.
        private Action ActionDialogOk;
        private Action ActionDialogNo;
        private Action ActionDialogNetral;

        // Pure pass-through. Touches are not intercepted here.
        public override bool DispatchTouchEvent(MotionEvent ev)
        {
            return base.DispatchTouchEvent(ev);
        }

        public override void OnConfigurationChanged(Android.Content.Res.Configuration newConfig)
        {
            // Only when the night mode setting follows the system does a configuration change
            // trigger a night mode refresh. base.OnConfigurationChanged sits outside the wrapper,
            // so it still runs if the refresh throws.
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (MainController.Instance.Settings.GetNightModeType == NightModeType.System)
                {
                    EventManager.UpdateNightMode?.Invoke();
                }
            }, null);
            base.OnConfigurationChanged(newConfig);
        }

        public void OpenMenuEvent()
        {
            // Setting the delegate to null before += leaves exactly one handler, so the menu
            // button opens the menu instead of also running an earlier back action.
            TryCatchMethod.ActionTryCatch(() =>
            {
                MenuButtonClickEvent = null;
                MenuButtonClickEvent += new Action(OpenMenu);
            }, null);
        }

        public void ShowProfileQr()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                // Builds the fixed header line that goes in front of the encoded profile data. The
                // "\n\r" ends the header, so the payload starts on its own line.
                var befor = "TRBOnet Mobile";
                befor += " Encode";
                befor += "\n\r";
                var currProfile = RedundancyConnection.ActiveProfileName;

                // QR data belongs to the currently active profile. If none exists, the method
                // shows nothing.
                var data = AppData.GetProfileQR(currProfile);
                if (!string.IsNullOrEmpty(data))
                {
                    // The raw profile data is encoded first, then prefixed with the header. The
                    // alert also receives the profile name for display.
                    data = RegisterCode.EncodeQR(data);
                    var dataSum = string.Format("{0}{1}", befor, data);
                    AlertQRCode.ShowAlert(dataSum, currProfile);
                }
            }, null);
        }

        public void BackClickEvent()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                // Replaces any previous handler, as OpenMenuEvent does, so the menu button now
                // performs a back navigation with true passed to BackClick.
                MenuButtonClickEvent = null;
                MenuButtonClickEvent += new Action(() => BackClick(true));
            }, null);
        }

        public void BtnBluetooth(object sender, EventArgs e)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                OpenScanDevices();
            }, null);
        }

        public void OpenMail()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                // Send intent of type plain/text with one fixed recipient. It is started from
                // NavigationUi's current context rather than from this activity.
                var emailIntent = new Intent(Intent.ActionSend);
                emailIntent.SetType("plain/text");
                emailIntent.PutExtra(Intent.ExtraEmail,
                          new string[] { "info@vendor.example" });
                NavigationUi.Instance.CurrentContext.StartActivity(emailIntent);
            }, null);
        }

        // Java-level uncaught exception handler. It unregisters the display, schedules a full
        // restart with time 15, then ends the process with exit code 2.
        public void UncaughtException(Java.Lang.Thread t, Java.Lang.Throwable e)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                AndroidBase.TeloDisplay.Instance?.UnRegister(ApplicationContext);
                ReconnectFull(15);
                Java.Lang.JavaSystem.Exit(2);
            });
        }

        // Managed counterpart of UncaughtException, subscribed to
        // AndroidEnvironment.UnhandledExceptionRaiser in OnCreate. It runs the same unregister,
        // restart and exit sequence.
        public void MyApp_UnhandledExceptionHandler(object sender, RaiseThrowableEventArgs e)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                AndroidBase.TeloDisplay.Instance?.UnRegister(ApplicationContext);
                ReconnectFull(15);
                Java.Lang.JavaSystem.Exit(2);
            });
        }

        public void ReconnectFull(int time)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                // Schedules the restart with this activity as context, then finishes the activity.
                // Callers that also exit the process do so after this returns.
                var c = (Context)this ?? ApplicationContext;
                RestartApp.ReconnectFull(time, c);
                Finish();
            }, null);
        }

        protected override void Dispose(bool disposing)
        {
            // Removes the exception handler here as well as in OnDestroy. Removing a handler that
            // is not subscribed has no effect, so doing it twice is harmless.
            base.Dispose(disposing);
            TryCatchMethod.ActionTryCatch(() =>
            {
                AndroidEnvironment.UnhandledExceptionRaiser -= MyApp_UnhandledExceptionHandler;
            }, null);
        }

        private void UpdateLang()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                // A language change only needs the bars rebuilt, because their text comes from
                // UpdateAllBar.
                UpdateAllBar();
            }, null);
        }

        private void UpdateNightMode()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                // Reapplies everything whose colours depend on night mode. The four safety toggles
                // are redrawn from their stored settings, and the bottom bar is redrawn with the
                // last state remembered in _barState.
                SpeeUI();
                SetMainBg();
                SetButtonsMenu(_curentFragmentName);
                SetDND(MainController.Instance.Settings.ValueSetting(SwitchElemetnName.DontDist));
                SetNoMovements(MainController.Instance.Settings.ValueSetting(SwitchElemetnName.NoMovements));
                SetManDown(MainController.Instance.Settings.ValueSetting(SwitchElemetnName.ManDown));
                SetShake(MainController.Instance.Settings.ValueSetting(SwitchElemetnName.Shake));
                ShowBotBar(_barState);
                SetLW();
            });
        }

        public void ShowBotBar(bool barState)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                // Remembers the requested state so UpdateNightMode can redraw the bar the same
                // way.
                _barState = barState;
                bool alarmState = false;
                // The alarm button shows only when the bar is shown, MainController does not hide
                // the alarm, and simplified mode is off. For example, barState true,
                // HideAlarmButton false and SimplifiedMode false give a visible alarm button; any
                // one of those changed hides it.
                if (barState)
                {
                    alarmState = !MainController.Instance.HideAlarmButton;
                }
                if (AppData.SimplifiedMode)
                {
                    alarmState = false;
                }
                TryCatchMethod.ActionTryCatch(() =>
                {
                    // Invisible keeps the button's layout space, and clearing Clickable and Alpha
                    // as well stops a hidden button from reacting or showing. This is wrapped
                    // separately so ShowBar still runs if the alarm element fails.
                    AlarmButtonElement.Visibility = alarmState ? ViewStates.Visible : ViewStates.Invisible;
                    AlarmButtonElement.Clickable = alarmState;
                    AlarmButtonElement.Alpha = alarmState ? 1 : 0;
                }, null);
                ShowBar(alarmState, barState);
            });
        }

        private void SetMainBg()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                // Night mode selects the NightGrey background with the AppThemeWhite style;
                // otherwise WhiteGrey with AppTheme.
                MainBgView?.SetBackgroundColor(MainController.Instance.NightMode ? ColorInfo.NightGrey : ColorInfo.WhiteGrey);
                SetTheme(MainController.Instance.NightMode ? Resource.Style.AppThemeWhite : Resource.Style.AppTheme);
            }, null);
        }

        private void SosHardButton()
        {
            // Plays the outgoing message sound before sending the alarm. This method is bound to
            // SOSHardButtonEvent in OnCreate.
            MainController.Instance.SoundControl.PlayOutMessage();
            MainController.Instance.SendAlarm();
        }

        #region OnCreate
        protected override void OnCreate(Bundle savedInstanceState)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                // While a login is active, the activity only starts the loading screen in a new
                // task and builds none of its own UI.
                if (AppData.LoginActive)
                {
                    base.OnCreate(savedInstanceState);
                    var loadIntent = LoadingActivity.GetLoadingIntent(this);
                    loadIntent.AddFlags(ActivityFlags.NewTask);
                    StartActivity(loadIntent);

                }
                else if (TRBOnetMobileService.Instance == null || TRBOnetMobileService.Instance.Sip.PortSIPSDK == null)
                {
                    RestartApp.ReconnectFull(1, this);
                    Java.Lang.JavaSystem.Exit(0);
                }
                else
                {
                    // AppState is set before base.OnCreate so code run during base creation
                    // already sees the creating state. Any pending scheduled restart is cancelled
                    // because the app has come up.
                    RequestedOrientation = Orientation;
                    AppState = AppStateType.OnCreate;
                    base.OnCreate(savedInstanceState);
                    RestartApp.CancelRestart(this);
                    PowerOnEvent = new Action(PowerOn);
                    OpenAppEvent = new Action(OpenApp);
                    UpdateNightModeAction = new Action(UpdateNightMode);
                    UpdateLanguageAction = new Action(UpdateLang);
                    // Asks the service check receiver, by broadcast, to verify the background
                    // service.
                    SendBroadcast(CheckServiceReceiver.CheckServiceIntent);
                    Console.WriteLine("OnCreate appactivity");
                    // This handler is removed again in OnDestroy. Without that, each recreated
                    // activity would add one more handler.
                    AndroidEnvironment.UnhandledExceptionRaiser += MyApp_UnhandledExceptionHandler;
                    // A stored login window request redirects to the login screen. The static is
                    // cleared so the next creation does not redirect again.
                    if (CurrentWindow == "LoginActivity")
                    {
                        LoadLogin();
                        CurrentWindow = null;
                        Finish();
                    }
                    else
                    {
                        TryCatchMethod.ActionTryCatch(() =>
                        {
                            // Registers this instance as the main activity before inflating the
                            // layout, then applies the night mode background to the root view
                            // found in it.
                            NavigationUi.Instance.AppActivityMain = this;
                            SetContentView(Resource.Layout.activity_appactivity);
                            MainBgView = FindViewById(Resource.Id.activity_appactivity_main_bg);
                            SetMainBg();

                        }, null);

                        // Copies the requested window name to a local, then clears the static so
                        // the request is used only once. The local decides below whether to open
                        // that window or the radio screen.
                        var window = CurrentWindow;
                        CurrentWindow = null;
                        InitMenu();
                        _driverState = false;


                        RegisterEvent();

                        // Click and drawer handlers are attached only after LoadElements has run,
                        // because they use the view fields.
                        LoadElements();
                        _drawerLayout.DrawerClosed += DrawerClosed;
                        _drawerLayout.DrawerOpened += DrawerOpened;

                        NextButton.Click += (sender1,e1)=> NextPlayerAudio();
                        PrewButton.Click += (sender1,e1)=> PrevPlayerAudio();
                        PlayPauseButton.Click += (sender1,e1)=> PauseStartPlayerAudio();
                        StopButton.Click += (sender1,e1)=> StopPlayerAudio();
                        TextSpeed.Click += (sender1,e1)=> SetSpeed(true);

                        _valrtButton.Click += BtnBluetooth;
                        _aboutButton.Click += (sender1,e1)=> OpenAbout();
                        _LWIco.Click += (sender1, e1) => OpenLW();
                        _LWRight.Click += (sender1, e1) => LWPlus();
                        _LWLeft.Click += (sender1, e1) => LWMinus();
                        _lwTextMenu.Click += (sender1, e1) => OpenLW();
                        _beaconButton.Click += (sender1,e1)=>OpenBeacons();
                        // When the app is in the background, the NFC button opens the lock device
                        // dialog instead of the main NFC dialog.
                        _nfcButton.Click += (sender1,e1)=> NFCButtonClick(AppData.AppInBackground ? NFCDialogType.LockDevice : NFCDialogType.Main);
                        _settingsButton.Click += (sender1,e1)=>OpenSetting();
                        _exitButton.Click += (sender1,e1)=> ExitToLogin();
                        _menuButton.Click += (sender1, e1) => MenuButtonClick();
                        _qrIco.Click += (sender1, e1) => ShowProfileQr();

                        // Connects the alarm progress bar and button to the alarm timer, with
                        // SendAlarm as the action. Tick(0) sets the starting display.
                        AlarmTimer.InitEvent(_alarmProgress, AlarmButtonElement, MainController.Instance.SendAlarm);
                        AlarmTimer.Tick?.Invoke(0);

                        // Man down, no movements and shake each toggle only when the registered
                        // service allows changing safety activation. The view is updated first,
                        // then the new value is stored in settings.
                        _manDownButton.Click += (o,e)=>
                        {
                            if (AppData.CurrentRegisterService.ChangeSafetyActivation)
                            {
                                bool state = !MainController.Instance.Settings.ValueSetting(SwitchElemetnName.ManDown);
                                SetManDown(state);
                                MainController.Instance.Settings.ValueSetting(SwitchElemetnName.ManDown, state);
                            }
                        };
                        _NoMovementsButton.Click += (o, e) =>
                        {
                            if (AppData.CurrentRegisterService.ChangeSafetyActivation)
                            {
                                bool state = !MainController.Instance.Settings.ValueSetting(SwitchElemetnName.NoMovements);
                                SetNoMovements(state);
                                MainController.Instance.Settings.ValueSetting(SwitchElemetnName.NoMovements, state);
                            }
                        };
                        _shakeButton.Click += (o, e) =>
                        {
                            if (AppData.CurrentRegisterService.ChangeSafetyActivation)
                            {
                                bool state = !MainController.Instance.Settings.ValueSetting(SwitchElemetnName.Shake);
                                SetShake(state);
                                MainController.Instance.Settings.ValueSetting(SwitchElemetnName.Shake, state);
                            }
                        };
                        // Do not disturb always toggles, regardless of ChangeSafetyActivation.
                        // Besides the setting it also tells MainController so the change takes
                        // effect.
                        _DNDButton.Click += (o, e) =>
                        {
                            bool state = !MainController.Instance.Settings.ValueSetting(SwitchElemetnName.DontDist);
                            SetDND(state);
                            MainController.Instance.Settings.ValueSetting(SwitchElemetnName.DontDist, state);
                            MainController.Instance.SetDND(state);
                        };
                        _LWButton.Click += (o, e) =>
                        {
                            OpenStartedLW();
                        };

                        // Initial button state, plus do not disturb and live work indicators from
                        // the registered service. Live work shows only when it is both enabled and
                        // started.
                        UpdateButtons(null);
                        ShowDND(AppData.CurrentRegisterService.DND);
                        ShowLW(AppData.CurrentRegisterService.LW && AppData.CurrentRegisterService.LWStart);

                        UpdateTitles();

                        // Config changes and register events from the service are routed to this
                        // instance from now on.
                        ConfigChangedAction = UpdateButtons;
                        RegisterEventAction = RegisterEvents;
                        UpdateIndexMessages();
                        UpdateIndexJobs();
                        UpdateIndexRecents();
                        // Item clicks are ignored while no adapter is set or when the item's text
                        // is empty. Only non-empty text reaches SearchItemClick.
                        SearchList.ItemClick += (object sender, AdapterView.ItemClickEventArgs e) =>
                        {
                            if (_searchAdapter == null)
                                return;
                            var text = _searchAdapter.GetText(e.Position);
                            if (string.IsNullOrEmpty(text))
                                return; 
                            SearchItemClick?.Invoke(text);
                        };
                        SearchViewComponent.QueryTextChange += (object sender, Android.Widget.SearchView.QueryTextChangeEventArgs e) =>
                        {
                            QueryTextChange?.Invoke(e.NewText);
                        };
                        // Closing the search first sends an empty query so listeners clear their
                        // filter, then signals the close.
                        SearchViewComponent.Close += (object sender, Android.Widget.SearchView.CloseEventArgs e) =>
                        {
                            QueryTextChange?.Invoke("");
                            SearchClose?.Invoke();
                        };
                        MainController.Instance.Beacons.StartBeacon();


                        // New messages, register data, recent calls and tasks each refresh only
                        // the counter index they affect.
                        NewMessageAction = (key, text) => UpdateIndexMessages();
                        RegisterDataAction = () => UpdateIndexMessages();
                        AddRecentCallsAction = () => UpdateIndexRecents();
                        NewTaskAction = () => UpdateIndexJobs();
                        PhoneCallAction = PhoneCallEvent;
                        BeaconStateAction = (arg1, arg2)=> UpdateBeacon(AppData.BeaconConfig); 

                        SetTextLW();
                        InitFailDetect();
                        // A window requested before creation is opened directly. Otherwise the
                        // radio screen opens and the service is started with the MainOld
                        // parameter.
                        if (!string.IsNullOrEmpty(window))
                        {
                            OpenWindow(window, true, false);
                        }
                        else
                        {
                            OpenRadio();
                            MainController.Instance.ServiceConnect.StartServiceParam(ServiceConnectionParamType.MainOld);
                        }
                        // The launching intent is processed after the first screen is chosen.
                        // False is passed here, while OnNewIntent passes true.
                        OpenByIntent(Intent, false);

                        TryCatchMethod.ActionTryCatch(() =>
                        {
                            RTTEvent = new Action(RTTClick);
                            ChannelEvent = new Action<bool>(ChannelUpDown);
                            PlayBackRecordsEvent = new Action(() => PlayBackRecords());
                            VolumeEvent = new Action<bool>(VolumeUpDown);
                            SOSHardButtonEvent = new Action(SosHardButton);
                            // The five bottom bar buttons map by position: index 0 to BarIco1Click
                            // through index 4 to BarIco5Click. Each invokes whatever handler the
                            // current screen has set.
                            ListButtons[0].Click += delegate (object sender, EventArgs e)
                            {
                                BarIco1Click?.Invoke();
                            };
                            ListButtons[1].Click += delegate (object sender, EventArgs e)
                            {
                                BarIco2Click?.Invoke();
                            };
                            ListButtons[2].Click += delegate (object sender, EventArgs e)
                            {
                                BarIco3Click?.Invoke();
                            };
                            ListButtons[3].Click += delegate (object sender, EventArgs e)
                            {
                                BarIco4Click?.Invoke();
                            };
                            ListButtons[4].Click += delegate (object sender, EventArgs e)
                            {
                                BarIco5Click?.Invoke();
                            };
                        });

                        TryCatchMethod.ActionTryCatch(() =>
                        {
                            // Window type change is isolated in its own wrapper, so a failure here
                            // does not stop the remaining setup.
                            Window.SetType(Android.Views.WindowManagerTypes.KeyguardDialog);
                        }, null);
                        TryCatchMethod.ActionTryCatch(() =>
                        {
                            MainController.Instance.Settings.ValueSetting(SwitchElemetnName.ShowAppOnLockScreen);
                        });
                        // Lock screen, queue, do not disturb, player, live work and alarm hooks
                        // are bound to this instance. OnDestroy nulls each of them again.
                        TryCatchMethod.ActionTryCatch(() =>
                        {
                            ShowAppOnLockScreenyChanged = new Action(SetWindow);
                            QueuedNumber = new Action<int, string>(SetQueued);
                            DontDisturbAction = new Action(DNDAction);
                            PlayerPlayState = new Action<bool, string>(SetAudioPlayState);
                            LWAction = new Action<int, LWStateType>(OpenLW);
                            LWTickAction = new Action<string, LWStateType>(LWTick);
                            AlarmChangedAction = new Action<bool>(AlarmChanged);
                           
                        });
                        TryCatchMethod.ActionTryCatch(() =>
                        {
                            KeyEventClick += OnKeyEvenyClick;
                        });
                        // Push title and body may arrive as extras of the launching intent.
                        // ShowNotification shows them once and clears them.
                        if (Intent.Extras != null)
                        {
                            _title = Intent.Extras.GetString("ExtraPushTitle");
                            _body = Intent.Extras.GetString("ExtraPushBody");
                        }
                        ShowNotification();
                        SSRC.Test();
                        ShowDisplay();
                        NavigationUi.Instance.Battery();
                        NavigationUi.Instance.GetNotificationPermission();
                        MainController.Instance.SoundControl.InitSound();
                        // Starts a remote monitor request left waiting in WaiteRemoteMonitor, 1000
                        // ms after creation.
                        MonitorDellay(1000);
                    }
                }
            }, null);
        }

        private void MonitorDellay(int timer)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                // Nothing is scheduled when no monitor request is waiting. The runnable is kept in
                // _myRunnable so StopHandler can cancel it.
                if(WaiteRemoteMonitor == null) return;
                // Start a handler with a delay and call a function on the main   
                 _myRunnable = new Action(() =>
                {
                    MainController.Instance.OnMainThread(() =>
                    {
                        // Runs on the main thread, then clears the static so the same request is
                        // not started by a later call.
                        MainController.Instance?.StartRemovedMonitor(WaiteRemoteMonitor, true, AppData.MonitorType);
                        WaiteRemoteMonitor = null;
                    });
                });
                _mHandler.PostDelayed(_myRunnable, timer);
            });
        }

        private void StopHandler()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                // Only a runnable created by MonitorDellay is removed. Without one, nothing is
                // cancelled.
                if (_myRunnable != null) _mHandler?.RemoveCallbacks(_myRunnable);
            });
        }
        protected bool PlayBackRecords()
        {
            // Returns false when there is no recent calls component or when the playback call
            // throws; otherwise it returns PlayBackRecords(false).
            var b = false;
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (MainController.Instance.RecentCalls != null)
                {
                    b = MainController.Instance.RecentCalls.PlayBackRecords(false);
                }
            });
            return b;
        }
        #endregion

        public void OpenLoadWindow()
        {
            // Opens a window name kept in _window and then empties it, so repeated calls open it
            // only once.
            if (!string.IsNullOrEmpty(_window))
            {
                OpenWindow(_window, true, true);
                _window = string.Empty;
            }
        }

        private void ShowNotification()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                // The dialog appears only when both title and body are present. Both are emptied
                // afterwards so the same push is not shown again by a later call.
                if (!string.IsNullOrEmpty(_title) && !string.IsNullOrEmpty(_body))
                {
                    MainController.Instance.ShowDialogOk(_body, null, _title, "");
                }
                _title = string.Empty;
                _body = string.Empty;
            }, null);
        }

        public override void OnBackPressed()
        {
            // The back event is raised before any check below, so its listeners get every back
            // press, even ones that are then swallowed.
            EventManager.ButtonBackClick?.Invoke();
            if (CurrentWindow == TypeWindow.MessageBoxActivity.ToString())
            {
                // A message box that locks back navigation swallows the press entirely.
                if (MainController.Instance.MessageBox.OnBackClickLock)
                    return;
            }
            // The user list and the message list handle back themselves instead of BackClick.
            if (CurrentWindow == TypeWindow.MessagesUsersActivity.ToString())
            {
                MainController.Instance.MessageUserList.OnBackClick();
            }
            else if (CurrentWindow == TypeWindow.MessagesActivity.ToString())
            {
                MainController.Instance.MessagesList.OnBackClick();
            }
            else
            {
                // On the recent calls window, saved and recent phone messages views swallow back.
                // Every other window falls through to BackClick(true).
                if (CurrentWindow == TypeWindow.RecentCallsActivity.ToString() &&
                    (MainController.Instance.RecentCalls.CurrentType == TypeWindow.SavedPhoneMessages ||
                    MainController.Instance.RecentCalls.CurrentType == TypeWindow.RecentPhoneMessages))
                {
                    return;
                }
                BackClick(true);
            }
        }

        protected override void OnDestroy()
        {
            // Base destruction runs first. The cleanup below then drops the static hooks so events
            // raised later do not reach this destroyed instance.
            base.OnDestroy();
            TryCatchMethod.ActionTryCatch(() =>
            {
                AndroidEnvironment.UnhandledExceptionRaiser -= MyApp_UnhandledExceptionHandler;
                PowerOnEvent = null;
                MandownState = null;
                NoMovementsState = null;
                ConfigChangedAction = null;
                RegisterEventAction = null;
                BatteryAction = null;
                TryCatchMethod.ActionTryCatch(() =>
                {
                    ShowAppOnLockScreenyChanged = null;
                });
                DontDisturbAction = null;
                QueuedNumber = null;
                PlayerPlayState = null;
                CurrentWindow = null;
                QueueNavigations.Clear();
                LWAction = null;
                LWTickAction = null;
                AlarmChangedAction = null;
                // Stops the alarm player and ringtone alert so they do not keep playing after the
                // activity is gone.
                MainController.Instance?.SoundControl?.StopPlayerAlarm();
                MainController.Instance?.SoundControl?.StopRingtoneAlert();
                TryCatchMethod.ActionTryCatch(() =>
                {
                    // Marks the app as in the background whenever the navigation singleton still
                    // exists.
                    if (NavigationUi.Instance != null)
                    {
                        AppData.AppInBackground = true;
                    }
                    if (AppData.SIPInitialized)
                    {
                        // With background mode 2 or 3, the service is restarted with the
                        // MainLoginOld parameter to keep running without this screen.
                        if (MainController.Instance
                            != null && (MainController.Instance.Settings.GetSetBGModeType == BGModeType.Mode2 || MainController.Instance.Settings.GetSetBGModeType == BGModeType.Mode3))
                        {
                            MainController.Instance.ServiceConnect.StartServiceParam(ServiceConnectionParamType.MainLoginOld);
                        }
                        else
                        {
                            // If the login activity is now current, notifications are cleared and
                            // the service stopped. Otherwise fragments and event registrations are
                            // released and the main activity reference is dropped.
                            if (NavigationUi.Instance != null && NavigationUi.Instance.CurrentActivity != null
                                   && NavigationUi.Instance.CurrentActivity.GetType().Equals(typeof(LoginActivity)))
                            {
                                NotificationController.Instance.ClearAll();
                                MainController.Instance.ServiceConnect.StopServiceTRBO();
                            }
                            else
                            {
                                _loadFragment = null;
                                UnloadFragments();
                                UnRegisterEvent();
                                NavigationUi.Instance.AppActivityMain = null;
                            }
                        }
                    }
                });
            }, null);
        }

        public override async void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Android.Content.PM.Permission[] grantResults)
        {
            try
            {
                // Nothing is handled when either array is empty or the service is not running.
                if (permissions.Count() > 0 && grantResults.Count() > 0 && TRBOnetMobileService.Instance != null)
                {
                    if (requestCode == 2000)
                    {
                        // For request code 2000, a denied first result opens the location settings
                        // dialog. The permission checks below still run afterwards.
                        if (grantResults.Length > 0 && grantResults[0] == Android.Content.PM.Permission.Denied)
                        {
                            NavigationUi.Instance.DialogEnablelocationSettings();
                        }
                    }

                    // Groups are checked in order: location, then audio, then camera. The first
                    // group with a permission in the request decides the outcome from
                    // grantResults[0] alone, and the method returns, so later groups are not
                    // reported for the same request.
                    foreach (var perLoc in Permissions.PermissionsLocation)
                    {
                        if (permissions.Contains(perLoc))
                        {
                            // Granted location re-checks location settings with the configured
                            // mode, while denied location stops updates. Both paths also report
                            // the state to location and beacon listeners.
                            if (grantResults[0] == Android.Content.PM.Permission.Granted)
                            {
                                EventManager.LocationPermissionAction?.Invoke(true);
                                EventManager.BeaconState?.Invoke(BeaconHardware.LocationPermission, true);
                                GoogleLocationService.Instance.ChechSettings(MainController.Instance.Settings.GetSetLocationModeType);
                            }
                            else
                            {
                                EventManager.LocationPermissionAction?.Invoke(false);
                                EventManager.BeaconState?.Invoke(BeaconHardware.LocationPermission, false);
                                await GoogleLocationService.Instance.StopLocationUpdates();
                            }
                            return;
                        }
                    }

                    foreach (var perAudio in Permissions.PermissionsAudio)
                    {
                        if (permissions.Contains(perAudio))
                        {
                            EventManager.MicPermision?.Invoke(grantResults[0] == Android.Content.PM.Permission.Granted);
                            return;
                        }
                    }

                    foreach (var perAudio in Permissions.PermissionsCamera)
                    {
                        if (permissions.Contains(perAudio))
                        {
                            EventManager.CamPermision?.Invoke(grantResults[0] == Android.Content.PM.Permission.Granted);
                            return;
                        }
                    }
                }
            }
            catch (System.Exception e)
            {
                // Exceptions are logged at debug level with the stack trace only, since an async
                // void method cannot pass them to a caller.
                var mes = e.StackTrace;
                EventManager.AddLog?.Invoke(mes, LogsState.Debug);
            }
        }

        // True when beacons can be used. Below API 23 only Bluetooth must be on; from API 23
        // Bluetooth, beacon location permission, and either beacon or location hardware must all
        // be active. Any exception, for example from a missing service instance, gives false.
        private bool BeaconState
        {
            get
            {
                try
                {
                    
                    bool state = true;
                        if ((int)Build.VERSION.SdkInt < 23)
                        {
                            state= TRBOnetMobileService.Instance.BluetothState;
                        }
                        else  if (state)
                        {
                        bool locationHardState = MainController.Instance.Beacons.BeaconState || MainController.Instance.Settings.LocationHardwareState;
                            bool locationPermission = NavigationUi.Instance.LocationPermissionBeacons;
                            bool bluetoothState = TRBOnetMobileService.Instance.BluetothState;
                            state= bluetoothState && locationPermission && locationHardState;
                        }

                    return state;
                }
                catch
                {
                    return false;
                }
            }

        }

        protected override void OnNewIntent(Intent intent)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                // A pending window in _window takes precedence, so the new intent is processed
                // only when none is waiting.
                if (string.IsNullOrEmpty(_window)) OpenByIntent(intent, true);
                // Push extras of the new intent replace any stored ones and are shown at once.
                if (intent.Extras != null)
                {
                    _title = intent.Extras.GetString("ExtraPushTitle");
                    _body = intent.Extras.GetString("ExtraPushBody");
                }
                ShowNotification();
            }, null);
            base.OnNewIntent(intent);
            // Runs after base.OnNewIntent so a remote monitor request that arrived with the intent
            // starts after the same 1000 ms delay as on creation.
            MonitorDellay(1000);
        }
    }
}
