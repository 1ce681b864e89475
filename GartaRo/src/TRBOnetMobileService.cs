using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
#if __ANDROID_29__
using AndroidX.Core.App;
#else
#endif
using System.Timers;
using Java.Util;
using AltBeaconOrg.BoundBeacon;
using AndroidBase;
using Android.Graphics;
using Android.Media;
using Android.Bluetooth;

namespace GartaRo
{
    [Service(Exported = false, ForegroundServiceType = global::Android.Content.PM.ForegroundService.TypeMicrophone | global::Android.Content.PM.ForegroundService.TypeCamera | global::Android.Content.PM.ForegroundService.TypeLocation | global::Android.Content.PM.ForegroundService.TypePhoneCall | global::Android.Content.PM.ForegroundService.TypeDataSync)]
    [IntentFilter(new[] { "com.trbonet.android.TRBOnetMobileService" })]
    public class TRBOnetMobileService : Service, IInternalBeaconConsumer, IDialogInterfaceOnDismissListener, AudioManager.IOnAudioFocusChangeListener
    {
        public const string ExtraParam = "ExtraParam";
        public static string ExtraId = "ExtraId";
        public static bool ServiceRunning = false;
        private PowerManager.WakeLock mCpuLock = null;
        System.Timers.Timer _timerCloseApp = null;
        System.Timers.Timer _timerLocation = null;
        static TRBOnetMobileService _instance;
        ServiceConnectionParamType _currentState = ServiceConnectionParamType.ConnectedServiceWithoutLocation;
        ServiceConnectionParamType _lastStateNotification = ServiceConnectionParamType.IdNone;
        public void OnAudioFocusChange([GeneratedEnum] AudioFocus focusChange)
        {
            switch (focusChange)
            {
                case AudioFocus.LossTransientCanDuck:
                case AudioFocus.Gain:
                    break;
                default:
                    break;
            }
        }

        public static TRBOnetMobileService Instance { get => _instance; set => _instance = value; }
        private SipController _sip;
        public SipController Sip
        {
            get
            {
                if (_sip == null)
                {
                    _sip = new SipController();
                }
                return _sip;
            }
            set => _sip = value;
        }


        public void OnBeaconServiceConnect()
        {
            EventManager.BeaconServiceConnect?.Invoke();
        }

        public void ResetTimerLocation()
        {

            Action action = delegate
            {
                if (_timerLocation != null)
                {
                    _timerLocation.Stop();
                    _timerLocation.Start();
                }
            };
            action.ActionTryCatch();
        }

        public void SetTimerLocation()
        {
            Action action = delegate
            {
                if (_timerLocation == null && AppData.TimeLocation > 0 && AppData.CurrentRegisterService.Location)
                {
                }
                else
                {
                    StopTimerLocation();
                    EventManager.AddLog?.Invoke("StopTimerLocation TimeLocation="+ AppData.TimeLocation, LogsState.Debug);
                }
                MainController.Instance?.SendLocation();
                this.SetLocatinType();
                var time = AppData.AlarmActivated ? AppData.TimeEmergencyLocation : AppData.TimeLocation;
                if (time < 1 || AppData.CurrentRegisterService?.Location == false)
                {                    
                    return;
                }

                _timerLocation = new System.Timers.Timer(time);
                _timerLocation.Elapsed += delegate
                {
                    MainThread.Work(delegate
                    {
                        new Action( () =>
                        {
                            MainController.Instance.SendLocation();
                            this.SetLocatinType();
                        }).ActionTryCatch();

                    });
                };
                _timerLocation.AutoReset = true;
                _timerLocation.Start();
            };
            action.ActionTryCatch();
        }

        public void StopTimerLocation()
        {
            Action action = delegate
            {
                if (_timerLocation != null)
                {
                    _timerLocation.Stop();
                    _timerLocation.Close();
                    _timerLocation = null;
                }
            };
            action.ActionTryCatch();
        }

        public const int REQUEST_ENABLE_BT = 1;
        Dialog _enableBluetoothDialog = null;

        private void ShowBluetoothNotification()
        {
            new Action(() =>
            {
                if (AppData.SimplifiedMode)
                {
                    return;
                }

                NotificationController.Instance.ToastApi(String.Empty, Localize.CurrentLanguage.EnabledBluetooth, TypeNotify.None, "");
            }).ActionTryCatch();
        }


        public bool BluetothState
        {
            get
            {
                try
                {
                    BluetoothAdapter bluetoothAdapter = BluetoothAdapter.DefaultAdapter;
                    var state = bluetoothAdapter.State;

                    if ((state == Android.Bluetooth.State.On || state == Android.Bluetooth.State.Connected) || state == Android.Bluetooth.State.Connecting)
                    {
                        return true;
                    }
                }
                catch { }
               return false;
            }
        }

        BluetoothAdapter _bluetoothAdapter = null;

        public BluetoothAdapter BluetoothAdapter
        {
            get {
                if (_bluetoothAdapter == null)
                {
                    var _bluetoothManager = (BluetoothManager)GetSystemService(Context.BluetoothService);
                    if (_bluetoothManager == null)
                        return null;

                    _bluetoothAdapter = _bluetoothManager.Adapter;
                }
                return _bluetoothAdapter;
            }
        }



        public void BluetothEnable(bool forceEnable = false)
        {
            if (_enableBluetoothDialog != null)
            {
                _enableBluetoothDialog.Hide();
            }

            Action action = delegate
            {
                if (!BluetothState)
                {
                    if (forceEnable)
                    {
                        EnableBluetooth(true);
                        return;
                    }
                    _enableBluetoothDialog = MainController.Instance.ShowDialogOkNo(Localize.CurrentLanguage.iBeaconBluetoothDisable, delegate { EnableBluetooth(true); }, Localize.CurrentLanguage.EnableBluetooth, Localize.CurrentLanguage.AlertMessage_Yes);
                }
            };
            action.ActionTryCatch();
        }

        public void EnableBluetooth(bool enableRequest = true)
        {
            Action action = delegate
            {
                BluetoothAdapter bluetoothAdapter = BluetoothAdapter.DefaultAdapter;
                bluetoothAdapter.Enable();
                if (!bluetoothAdapter.IsEnabled)
                {

                    if (enableRequest)
                    {
                        Intent enableBtIntent = new Intent(BluetoothAdapter.ActionRequestEnable);
                        NavigationUi.Instance.CurrentActivity.StartActivityForResult(enableBtIntent, REQUEST_ENABLE_BT);
                    }
                }
                else
                {
                    if (enableRequest)
                        ShowBluetoothNotification();

                }
            };
            action.ActionTryCatch();
        }

        public void OpenApp(string title = "", string body = "")
        {
            Action action = delegate
            {
                if (AppActivity.AppState == AppStateType.OnResume)
                {
                    return;
                }

                Console.WriteLine("OpenApp  != AppStateType.OnResume");
                var startActivityIntent = new Intent();
                if (!String.IsNullOrEmpty(title) && !String.IsNullOrEmpty(body))
                {
                    var instanceState = new Bundle();
                    instanceState.PutString("ExtraPushTitle", title);
                    instanceState.PutString("ExtraPushBody", body);
                    startActivityIntent.PutExtras(instanceState);
                }
                startActivityIntent.SetClass(ApplicationContext, typeof(AppActivity));
                startActivityIntent.AddFlags(ActivityFlags.NewTask);
                 this.StartActivity(startActivityIntent);
            };
            action.ActionTryCatch();
        }


        public void RecentApp()
        {
            Action action = delegate
            {
                if (MainController.Instance.Settings.GetSetBGModeType != BGModeType._2_On)
                    return;
                if ((GoogleLocationService.Instance.StartResolutionForResultWindow == true))
                {
                    this.CloseApp();
                    return;
                }
                if (_timerCloseApp != null)
                {
                    _timerCloseApp.Stop();
                }
            };
            action.ActionTryCatch();
        }

        public void MediaSessionChanged(bool state)
        {
            Action action = delegate
            {
                if (state)
                {
                    ReceiverController.Instance.RegisterServiceMedia();
                }
                else
                {
                    ReceiverController.Instance.StopServiceMedia();
                }
            };
            action.ActionTryCatch();
        }

        public void HomeKey()
        {
            Action action = delegate
            {
                if (MainController.Instance.Settings.GetSetBGModeType != BGModeType._2_On)
                    return;
                this.CloseApp();
            };
            action.ActionTryCatch();
        }

        public void CloseApp()
        {
            Action action = delegate
            {
                if (_timerCloseApp == null)
                {
                    _timerCloseApp = new System.Timers.Timer(500);
                    _timerCloseApp.Elapsed += delegate
                    {
                        MainThread.Work(delegate
                        {
                            try
                            {
                                if (AppActivity.AppState != AppStateType.OnResume)
                                {
                                    MainController.Instance.ServiceConnect.StartServiceParam(ServiceConnectionParamType.CloseAppPost);
                                }
                            }
                            catch (Exception ex)
                            {
                                var stackTrace = ex.StackTrace;
                                EventManager.AddLog?.Invoke(stackTrace, LogsState.Error);
                            }
                        });
                    };
                    _timerCloseApp.AutoReset = false;
                }
                _timerCloseApp.Stop();
                _timerCloseApp.Start();
            };
            action.ActionTryCatch();
        }

        public void KeepCpuRun(bool keepRun)
        {
            Action action = delegate
            {
                var packageName = ApplicationContext.PackageName;
                PowerManager powerManager = PowerManager.FromContext(this);

                if (keepRun)
                {
                    if (mCpuLock == null)
                    {
                        if ((mCpuLock = powerManager.NewWakeLock(WakeLockFlags.Partial, "CpuLock")) == null)
                        {
                            return;
                        }
                        mCpuLock.SetReferenceCounted(false);
                    }
                    lock (mCpuLock)
                    {
                        if (!mCpuLock.IsHeld)
                        {
                            mCpuLock.Acquire();
                        }
                    }
                }
                else
                {
                    if (mCpuLock != null)
                    {
                        lock (mCpuLock)
                        {
                            if (mCpuLock.IsHeld)
                            {
                                mCpuLock.Release();
                            }
                        }
                    }
                }
            };
            action.ActionTryCatch();
        }

        private void UpdateStateNotify()
        {
            System.Action action = delegate
            {
                if (_lastStateNotification != ServiceConnectionParamType.IdNone)
                {
                    SetState(_lastStateNotification);
                }
            };
            action.ActionTryCatch();
        }

        protected static System.Action _updateStateNotify = null;
        protected static System.Action UpdateStateNotifyAction
        {
            set
            {
                if (_updateStateNotify != null)
                    EventManager.UpdateStateNotify -= _updateStateNotify;
                if (value != null)
                    EventManager.UpdateStateNotify += value;
                _updateStateNotify = value;
            }
        }

        protected static System.Action<bool> _alarmChanged = null;
        protected static System.Action<bool> AlarmChangedAction
        {
            set
            {
                if (_alarmChanged != null)
                    EventManager.AlarmChanged -= _alarmChanged;
                if (value != null)
                    EventManager.AlarmChanged += value;
                _alarmChanged = value;
            }
        }

        protected static System.Action _dontDisturmState = null;
        protected static System.Action DontDisturmState
        {
            set
            {
                if (_dontDisturmState != null)
                    EventManager.DontDisturbState -= _dontDisturmState;
                if (value != null)
                    EventManager.DontDisturbState += value;
                _dontDisturmState = value;
            }
        }

        protected static System.Action _recentAppEvent = null;
        protected static System.Action RecentAppEvent
        {
            set
            {
                if (_recentAppEvent != null)
                    EventManager.RecentApp -= _recentAppEvent;
                if (value != null)
                    EventManager.RecentApp += value;
                _recentAppEvent = value;
            }
        }

        protected static System.Action<bool> _mediaServiceStateChanged = null;
        protected static System.Action<bool> MediaServiceStateChanged
        {
            set
            {
                if (_mediaServiceStateChanged != null)
                    EventManager.MediaSessionStateChanged -= _mediaServiceStateChanged;
                if (value != null)
                    EventManager.MediaSessionStateChanged += value;
                _mediaServiceStateChanged = value;
            }
        }

        protected static System.Action _homeKeyEvent = null;
        protected static System.Action HomeKeyEvent
        {
            set
            {
                if (_homeKeyEvent != null)
                    EventManager.HomeKey -= _homeKeyEvent;
                if (value != null)
                    EventManager.HomeKey += value;
                _homeKeyEvent = value;
            }
        }


        public override void OnCreate()
        {
            Action action = delegate
            {
                base.OnCreate();
                this.KeepCpuRun(true);
                Instance = this;
                RecentAppEvent = RecentApp;
                HomeKeyEvent = HomeKey;
                MediaServiceStateChanged = MediaSessionChanged;
                BaseContextApp.AppContext = this.ApplicationContext;

                new Action(delegate
                {
                    EventManager.AddLog?.Invoke("TRBOnetServise OnCreate", LogsState.Debug);
                }).ActionTryCatch();


                new Action(delegate
                {
                    MainController.Instance?.Settings?.GetSettings();
                    DataValues.Instance?.Read();
                }).ActionTryCatch();

                new Action(delegate
                {
                    ReceiverController.Instance.UnregisterReceivers();
                }).ActionTryCatch();
                new Action(delegate
                {
                    ReceiverController.Instance.RegisterReceivers();
                }).ActionTryCatch();
                ReceiverController.Instance.RegisterServiceRunApp();
                if (MainController.Instance.Settings.ValueSetting(SwitchElemetnName.AndroidAuto, null))
                {
                    ReceiverController.Instance.RegisterServiceMedia();
                }

                AppData.StartTime = DateTime.Now;
                UpdateStateNotifyAction = UpdateStateNotify;
                DontDisturmState = DontDisturmChanged;
                AlarmChangedAction = AlarmChanged;

                StopServiceReceiver.RestartAppAfter(24 * 60, this);

                this.ChechState();
            };
            action.ActionTryCatch();
        }

        private void ChechState()
        {
            if (!AppData.CreateService)
            {
                RestartApp.ReconnectFull(1, this);
                Java.Lang.JavaSystem.Exit(2);
            }
        }
        public void DontDisturmChanged()
        {
            if (AppData.DontDist)
            {
                SetState(ServiceConnectionParamType.ModeDontDistTrue);
            }
            else
            {
                SetLocatinType();
            }
        }

        public void AlarmChanged(bool state)
        {
            DontDisturmChanged();
        }

        public override StartCommandResult OnStartCommand(Intent intent, [GeneratedEnum] StartCommandFlags flags, int startId)
        {
            TRBOnetMobileService.ServiceRunning = true;
            try
            {
                NotificationController.Instance.UpdateConnectionState();

                if (intent != null)
                {
                    if (intent.HasExtra(ExtraParam))
                    {
                        var value = intent.GetIntExtra(ExtraParam, (int)ServiceConnectionParamType.None);
                        var connectionParamType = (ServiceConnectionParamType)value;
                        SetState(connectionParamType);
                    }

                    if (intent.HasExtra("NotifyTypeExtra"))
                    {
                        TypeNotify typeNotify = TypeNotify.None;
                        try
                        {
                            typeNotify = (TypeNotify)intent.GetIntExtra("NotifyTypeExtra", (int)TypeNotify.None);
                        }
                        catch { }
                        NotificationController.Instance.ClearByType(typeNotify);
                    }
                }
            }
            catch (Exception ex)
            {
                var stackTrace = ex.StackTrace;
                EventManager.AddLog?.Invoke(stackTrace, LogsState.Error);
            }
            return StartCommandResult.Sticky;


        }

        public void SetLocatinType()
        {
            var connectionParamType = AppData.GetLocationState;
            this.SetState(connectionParamType);
        }

        private NotifyStatusType GetLocationInfo(NotifyStatusType info)
        {
            if (AppData.DontDist)
            {
                Color colorOrange = Color.ParseColor("#ff" + DataImageBase.ColorDND);
                info.message = Localize.CurrentLanguage.Menu_DontDist;
                info.stateColor = colorOrange;
            }
            else
            {
                switch (AppData.GetLocationState)
                {
                    case ServiceConnectionParamType.ConnectedServiceGpsOn:
                        info.stateColor = Color.ParseColor("#ff" + DataImageBase.ColorGpsOnGreen);
                        info.message = Localize.CurrentLanguage.Service_ConnectedGPSOn;

                        break;
                    case ServiceConnectionParamType.BeaconOn:
                        info.stateColor = Color.ParseColor("#ff" + DataImageBase.ColorBeaconYelow);
                        info.message = Localize.CurrentLanguage.Service_ConnectedBeaconOn;
                        break;
                    default:
                        info.stateColor = Color.ParseColor("#ff" + DataImageBase.ColorGpsOffBlue);
                        info.message = Localize.CurrentLanguage.Service_ConnectedWithoutLocation;
                        break;
                }
            }

            if (AppData.AlarmActivated)
            {
                info.stateColor = Color.ParseColor("#ff" + DataImageBase.ColorAlarmRed);
            }

            return info;
        }

        public void SetState(ServiceConnectionParamType currentType)
        {
            Action action = delegate
            {
                if (Instance == null)
                    return;
                bool setNotify = false;
                var typeNotify = new NotifyStatusType();
                typeNotify.soundEnable = false;
                typeNotify.address = $"{ RedundancyConnection.SipValue}@{ RedundancyConnection.IpAdressValue}:{ RedundancyConnection.PortValue}";


                switch (currentType)
                {
                    case ServiceConnectionParamType.None:
                        setNotify = false;
                        typeNotify.address = "";
                        _lastStateNotification = currentType;
                        break;
                    case ServiceConnectionParamType.ConnectionSipClose:
                        typeNotify.message = Localize.CurrentLanguage.Service_Establishing;
                        typeNotify.stateColor = Color.ParseColor("#ff" + DataImageBase.ColorDisconnectGrey);
                        setNotify = true;
                        typeNotify.address = "";
                        typeNotify.soundEnable = false;
                        _lastStateNotification = currentType;
                        _currentState = ServiceConnectionParamType.ConnectionSipClose;
                        break;
                    case ServiceConnectionParamType.ConnectionSipTimeout:
                        typeNotify.message = Localize.CurrentLanguage.Service_Establishing;
                        typeNotify.stateColor = Color.ParseColor("#ff" + DataImageBase.ColorDisconnectGrey);
                        setNotify = true;
                        typeNotify.address = "";
                        typeNotify.soundEnable = false;
                        typeNotify.clickable = true;
                        _lastStateNotification = currentType;
                        _currentState = ServiceConnectionParamType.ConnectionSipTimeout;
                        break;
                    case ServiceConnectionParamType.ConnectionSipProblem:
                        typeNotify.message = Localize.CurrentLanguage.Service_ConnectionProblem;
                        typeNotify.stateColor = Color.ParseColor("#ff" + DataImageBase.ColorDisconnectGrey);
                        setNotify = true;
                        typeNotify.address = "";
                        typeNotify.soundEnable = false;
                        typeNotify.clickable = true;
                        _lastStateNotification = currentType;
                        _currentState = ServiceConnectionParamType.ConnectionSipProblem;
                        break;
                    case ServiceConnectionParamType.ConnectedServiceWithoutLocation:

                        _currentState = ServiceConnectionParamType.ConnectedServiceWithoutLocation;
                        typeNotify.clickable = true;
                        typeNotify.soundEnable = false;
                        typeNotify = GetLocationInfo(typeNotify);
                        setNotify = true;
                        _lastStateNotification = currentType;
                        break;


                    case ServiceConnectionParamType.ModeDontDistFalse:
                        _currentState = ServiceConnectionParamType.ConnectedServiceWithoutLocation;
                        typeNotify.clickable = true;
                        typeNotify = GetLocationInfo(typeNotify);
                        setNotify = true;
                        _lastStateNotification = currentType;
                        break;
                    case ServiceConnectionParamType.ModeDontDistTrue:
                        if (_currentState != ServiceConnectionParamType.ConnectionSipClose &&
                                  _currentState != ServiceConnectionParamType.ConnectionSipTimeout &&
                                  _currentState != ServiceConnectionParamType.ConnectionSipProblem)
                        {
                            _currentState = ServiceConnectionParamType.ModeDontDistTrue;
                            Color colorOrange = Color.ParseColor("#ff" + DataImageBase.ColorDND);
                            typeNotify.message = Localize.CurrentLanguage.Menu_DontDist;
                            typeNotify.stateColor = colorOrange;
                            setNotify = true;
                            typeNotify.clickable = true;
                            _lastStateNotification = currentType;
                        }
                        break;
                    case ServiceConnectionParamType.BeaconOn:
                        if (_currentState != ServiceConnectionParamType.ConnectionSipClose &&
                                  _currentState != ServiceConnectionParamType.ConnectionSipTimeout &&
                                  _currentState != ServiceConnectionParamType.ConnectionSipProblem && !AppData.DontDist)
                        {
                            typeNotify.message = Localize.CurrentLanguage.Service_ConnectedBeaconOn;
                            typeNotify.stateColor = Color.ParseColor("#ff" + DataImageBase.ColorBeaconYelow);
                            setNotify = true;
                            typeNotify.clickable = true;
                            _lastStateNotification = currentType;
                        }
                        break;

                    case ServiceConnectionParamType.ConnectedServiceGpsOff:
                        if (_currentState != ServiceConnectionParamType.ConnectionSipClose &&
                                  _currentState != ServiceConnectionParamType.ConnectionSipTimeout &&
                                  _currentState != ServiceConnectionParamType.ConnectionSipProblem && !AppData.DontDist)
                        {
                            typeNotify.message = Localize.CurrentLanguage.Service_ConnectedWithoutLocation;
                            typeNotify.stateColor = Color.ParseColor("#ff" + DataImageBase.ColorGpsOffBlue);
                            setNotify = true;
                            typeNotify.clickable = true;
                            _lastStateNotification = currentType;
                        }
                        break;
                    case ServiceConnectionParamType.ConnectedServiceGpsOn:
                        if (_currentState != ServiceConnectionParamType.ConnectionSipClose &&
                                  _currentState != ServiceConnectionParamType.ConnectionSipTimeout &&
                                  _currentState != ServiceConnectionParamType.ConnectionSipProblem && !AppData.DontDist)
                        {
                            typeNotify.message = Localize.CurrentLanguage.Service_ConnectedGPSOn;
                            typeNotify.stateColor = Color.ParseColor("#ff" + DataImageBase.ColorGpsOnGreen);
                            setNotify = true;
                            typeNotify.clickable = true;
                            _lastStateNotification = currentType;
                        }
                        break;

                    // Disconnect
                    case ServiceConnectionParamType.DisconnectSIPDisable:
                        if (AppData.SIPRegisterData)
                        {

                            MessageParser.Instance.SaveDataGroups();
                            EventManager.SaveAttachesState?.Invoke("");
                        }
                        DataValues.Instance.AutoStart = false;
                        ReceiverController.Instance.StopServiceRunApp();
                        ReceiverController.Instance.StopServiceMedia();
                        NavigationUi.Instance.AppActivityMain?.UninitializeConnect();
                        MessageParser.Instance.StopSaveMessageKeys();
                        Sip.UnregisterSIP();
                        AudioSessionReceiver.SetAudioServiceNormal(this);
                        GoogleLocationService.Instance.DisconnectLocation();
                        typeNotify.address = "";
                        if ((int)global::Android.OS.Build.VERSION.SdkInt < 26)
                        {
                            // версия ниже Oreo
                            StopForeground(true);
                        }
                        else
                        {
                            // версия Oreo или выше
                            MainController.Instance.ServiceConnect.StopServiceTRBO();
                            StopSelf();

                        }
                        break;

                    case ServiceConnectionParamType.OpenApp:
                        OpenApp();
                        NotificationController.Instance.UpdateConnectionState();
                        break;
                    case ServiceConnectionParamType.OpenLocationSettings:
                        GoogleLocationService.Instance.OpenSettings();
                        typeNotify.address = "";
                        break;
                    case ServiceConnectionParamType.AcceptLocationPermission:
                        GoogleLocationService.Instance.InitLocation();
                        typeNotify.address = "";
                        break;
                    case ServiceConnectionParamType.AddConnectivityChange:
                        ReceiverController.Instance.RegisterConnectivityChange();
                        break;

                    // Close App
                    case ServiceConnectionParamType.CloseAppPost:
                        if (AppData.SIPRegisterData)
                        {
                            MessageParser.Instance.SaveDataGroups();
                            EventManager.SaveAttachesState?.Invoke("");
                        }
                        TeloDisplay.Instance?.UnRegister(ApplicationContext);
                        MessageParser.Instance.StopSaveMessageKeys();
                        Sip.UnregisterSIP();
                        ReceiverController.Instance.StopServiceRunApp();
                        ReceiverController.Instance.StopServiceMedia();
                        AudioSessionReceiver.SetAudioServiceNormal(this);
                        StopForeground(true);
                        GoogleLocationService.Instance.DisconnectLocation();
                        NotificationController.Instance.ClearAll();
                        StopSelf();
                        MainController.Instance.ExitAppService();
                        return;
                    case ServiceConnectionParamType.RestartTRBO:

                        DataValues.Instance.AutoConnect = false;
                        DataValues.Instance.AutoStart = false;

                        this.SetState(ServiceConnectionParamType.CloseAppPost);

                        return;
                    case ServiceConnectionParamType.AvailableService:
                        DataValues.Instance.AutoStart = false;
                        this.SetState(ServiceConnectionParamType.CloseAppPost);

                        return;
                    case ServiceConnectionParamType.UpdateNotify:
                        NotificationController.Instance.UpdateConnectionState();
                        break;
                    default:
                        typeNotify.address = "";
                        break;
                }


                if (setNotify)
                {
                    if (AppData.AlarmActivated)
                    {
                        typeNotify.stateColor = Color.ParseColor("#ff" + DataImageBase.ColorAlarmRed);
                    }
                    NotificationController.Instance.SendStateServiceNotify(typeNotify);
                }
            };
            action.ActionTryCatch();

        }

        public bool BindService(Intent p0, IServiceConnection p1, int p2)
        {
            return true;
        }

        public void UnbindService()
        {

        }

        public override IBinder OnBind(Intent intent)
        {
            return new MyBinder();
        }

        public override void UnbindService(IServiceConnection conn)
        {
            Action action = delegate
            {
                TeloDisplay.Instance?.UnRegister(ApplicationContext);
            };
            action.ActionTryCatch();
            base.UnbindService(conn);
        }
        public override bool StopService(Intent name)
        {
            Action action = delegate
            {
                TeloDisplay.Instance?.UnRegister(ApplicationContext);
            };
            action.ActionTryCatch();
            return base.StopService(name);
        }

        protected override void Dispose(bool disposing)
        {
            Action action = delegate
            {
                TeloDisplay.Instance?.UnRegister(ApplicationContext);
            };
            action.ActionTryCatch();
            base.Dispose(disposing);
        }

        public override void OnTaskRemoved(Intent rootIntent)
        {
            Action action = delegate
            {
                base.OnTaskRemoved(rootIntent);
                if (MainController.Instance.ServiceConnect.ServiceState == ServiceStateType.Disconnect && TRBOnetMobileService.Instance == null)
                    this.SendBroadcast(StopServiceReceiver.RestartAppIntent);
            };
            action.ActionTryCatch();
        }

        public override void OnConfigurationChanged(global::Android.Content.Res.Configuration newConfig)
        {
            base.OnConfigurationChanged(newConfig);
        }

        public override void OnDestroy()
        {

            Action action = delegate
            {
                ReceiverController.Instance?.UnregisterReceivers();
                ServiceRunning = false;
                this.KeepCpuRun(false);
                TeloDisplay.Instance?.UnRegister(ApplicationContext);
                EventManager.BeaconState?.Invoke(BeaconHardware.Disabled, true);
                AudioSessionReceiver.SetAudioServiceNormal(this);
                new Action(NotificationController.Instance.ClearAll).ActionTryCatch();

                GoogleLocationService.Instance.DisconnectLocation();
            };
            action.ActionTryCatch();
            StopTimerLocation();

            Action action1 = delegate
            {
                StopServiceReceiver.Cancel(this);
            };
            action1.ActionTryCatch();

            Action action2 = delegate
            {
                this.SendBroadcast(StopServiceReceiver.RestartAppIntent);
            };
            action2.ActionTryCatch();

            Action action3 = delegate
            {
                if (mCpuLock != null)
                {
                    mCpuLock.Release();
                }
                UpdateStateNotifyAction = null;
                DontDisturmState = null;
                AlarmChangedAction = null;
            };
            action3.ActionTryCatch();

            Action action4 = delegate
            {
                Instance = null;
                BaseContextApp.AppContext = null;
                if (NavigationUi.Instance.AppActivityMain != null)
                {
                    NavigationUi.Instance.AppActivityMain.Finish();
                }
                EventManager.AddLog?.Invoke("TRBOnetServise Destroy", LogsState.Debug);
            };
            action4.ActionTryCatch();

            Action action5 = delegate
            {
                MainController.Instance.ServiceConnect.StopServiceTRBO();
            };
            action5.ActionTryCatch();
            base.OnDestroy();
        }

        public void OnDismiss(Android.Content.IDialogInterface dialog)
        {
        }

        public class MyBinder : Binder
        {
        }
    }
}
