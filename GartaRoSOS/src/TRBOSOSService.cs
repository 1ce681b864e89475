/*
 * Runs the app's background Android service. While it lives, it holds a partial CPU wake lock,
 * publishes itself through the static Instance, and turns ServiceConnectionParamType commands into
 * notification updates or shutdown steps. Commands arrive either as an int extra on start intents
 * in OnStartCommand or through direct calls to SetState. SetState records the last state that
 * produced a notification, so an EventManager.UpdateStateNotify event can replay it later. Exit
 * paths tear down SIP, location, receivers, audio routing and notifications, and OnDestroy repeats
 * that teardown before broadcasting the restart intent. A local binder gives bound clients the
 * service object, and a sound pool listener plays each sample as soon as it has loaded.
 */
using System;
using System.Security.AccessControl;
using System.Threading;
using Android;
using Android.App;
using Android.Bluetooth;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.Media;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidBase;
using Java.Lang;

namespace GartaRo
{
    /// <summary>
    /// Not exported, so only this app can start or bind it. The foreground types declare location,
    /// microphone, phone-call and data-sync use, and the intent filter answers the "TRBOSOSService"
    /// action.
    /// </summary>
    [Service(
        Exported = false,
        ForegroundServiceType = ForegroundService.TypeLocation | ForegroundService.TypeMicrophone | ForegroundService.TypePhoneCall | ForegroundService.TypeDataSync
    )]
    [IntentFilter(new [] { "TRBOSOSService" })]
    public class TRBOSOSService : Android.App.Service, IDialogInterfaceOnDismissListener, IServiceConnection
    {
        public TRBOSOSService()
        {     
        }
        // OnCreate sets this, and OnDestroy and OnServiceDisconnected clear it. SetState does
        // nothing while it is null, and OnTaskRemoved only sends the restart broadcast when it is
        // null.
        public static TRBOSOSService Instance = null;

        // Holds the connection state last chosen by SetState. SOSSendSos is stored here as
        // SOSReady.
        ServiceConnectionParamType _currentState = ServiceConnectionParamType.SOSReady;
        // Starts at NOT, which UpdateStateNotify treats as nothing to replay. Only the SetState
        // cases that show a notification overwrite it.
        ServiceConnectionParamType _lastStateNotification = ServiceConnectionParamType.NOT;        
        // Key of the int extra that OnStartCommand casts to ServiceConnectionParamType and passes
        // to SetState.
        public const string ExtraParam = "ExtraParam";
        public static string ExtraId = "ExtraId";
        // OnStartCommand sets it to true and OnDestroy sets it to false, so a service that has
        // been created but never started still reads false.
        public static bool ServiceRunning = false;
        
        // Partial wake lock created lazily by KeepCpuRun. It is not reference counted, so a single
        // Release frees it however many times Acquire ran.
        PowerManager.WakeLock mCpuLock;
        // One-shot 500 ms timer built once by CloseApp and reused by later calls; RecentApp stops
        // it to call off a pending exit.
        System.Timers.Timer _timerCloseApp;
        // Kept so that each new Bluetooth toast cancels the one before it instead of queuing
        // behind it.
        Toast _bluetoothNotification;        
        SipControllerSOS _sip;
        // Created on first read. Assigning null makes the next read build a fresh controller.
        public SipControllerSOS Sip
        {
            get
            {
                if(_sip == null)
                {
                    _sip = new SipControllerSOS();                    
                }
                return _sip;
            }
            set
            {
                _sip = value;
            }
        }
        // Static, so the handler subscribed by one service instance is replaced when the next
        // instance runs OnCreate.
        protected static Action _updateStateNotify;
        // Unsubscribes the previous handler before subscribing the new one, so repeated
        // assignments leave at most one handler on EventManager.UpdateStateNotify. Assigning null
        // only unsubscribes.
        protected static Action UpdateStateNotifyAction
        {
            set
            {
                if(_updateStateNotify != null)
                {
                    EventManager.UpdateStateNotify -= _updateStateNotify;
                }
                if(value != null)
                {
                    EventManager.UpdateStateNotify += value;
                }
                _updateStateNotify = value;
            }
        }

        // Dialog that BluetothEnable hides when one exists.
        Android.App.Dialog _enableBluetoothDialog;

        // Shows a long toast at the top centre using NavigationUi's current context rather than
        // the service itself. Any earlier toast is cancelled first, so repeated calls do not
        // stack.
        void ShowBluetoothNotification()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (_bluetoothNotification != null)
                {
                    _bluetoothNotification.Cancel();
                }
                _bluetoothNotification = Toast.MakeText(NavigationUi.Instance.CurrentContext, Localize.CurrentLanguage.EnabledBluetooth, ToastLength.Long);
                _bluetoothNotification.SetGravity(GravityFlags.Top | GravityFlags.CenterHorizontal, 0, 0);
                _bluetoothNotification.Show();
            });
        }

        // Returns true for On, Connected and Connecting. It returns false when the device has no
        // default adapter and for every other state, such as Off or TurningOn.
        public bool BluetothState
        {
            get
            {
                var adapter = BluetoothAdapter.DefaultAdapter;
                if (adapter == null)
                {
                    return false;
                }

                if (adapter.State == Android.Bluetooth.State.On || adapter.State == Android.Bluetooth.State.Connected || adapter.State == Android.Bluetooth.State.Connecting)
                {
                    return true;
                }

                return false; ;
            }
        }

        // Hides the enable-Bluetooth dialog if one has been created.
        public void BluetothEnable(bool forceEnable = false)
        {
            if (_enableBluetoothDialog != null)
            {
                _enableBluetoothDialog.Hide();
            }
        }

        // Asks the default adapter to switch on, then shows the toast. Nothing happens on a device
        // without a Bluetooth adapter.
        void EnableBluetooth()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                BluetoothAdapter adapter = BluetoothAdapter.DefaultAdapter;
                if (adapter != null)
                {
                    adapter.Enable();
                    ShowBluetoothNotification();
                }
            });
        }

        // Starts MainActivity only when it is not resumed. The push extras are attached only if
        // both title and body are non-empty; for example, title "A" with body "" sends no extras.
        // NewTask is required because the activity is started from a service context rather than
        // an activity.
        public void OpenApp(string title = "", string body = "")
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (MainActivity.AppState != AppStateType.OnResume)
                {                    
                    Console.WriteLine("OpenApp  != AppStateType.OnResume");
                    var _intent = new Android.Content.Intent();
                    if (!string.IsNullOrEmpty(title) && !string.IsNullOrEmpty(body))
                    {
                        var d = new Bundle();
                        d.PutString("ExtraPushTitle", title);
                        d.PutString("ExtraPushBody", body);
                        _intent.PutExtras(d);
                    }
                    _intent.SetClass(ApplicationContext, typeof(MainActivity));
                    _intent.AddFlags(ActivityFlags.NewTask);
                    StartActivity(_intent);
                }
            });
        }

        // Only has an effect in RouteBackground mode, where it stops a pending CloseApp countdown
        // so the app is not exited.
        public void RecentApp()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if(MainController.Instance.Settings.GetSetBGModeType != BGModeType.RouteBackground)
                {
                    return;
                }

                if (_timerCloseApp != null)
                {
                    _timerCloseApp.Stop();
                }                
            });
        }

        // In RouteBackground mode, pressing Home schedules the delayed exit through CloseApp.
        public void HomeKey()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (MainController.Instance.Settings.GetSetBGModeType != BGModeType.RouteBackground)
                {
                    return;
                }
                CloseApp();
            });
        }

        // Stop followed by Start restarts the 500 ms countdown, so calls close together collapse
        // into one. For example, calls at 0 ms and 300 ms fire once, at 800 ms. The Elapsed
        // handler is attached only when the timer is first built, so it never runs twice for one
        // tick.
        public void CloseApp()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (_timerCloseApp == null)
                {
                    _timerCloseApp = new System.Timers.Timer(500);
                    _timerCloseApp.Elapsed += (sender, e) =>
                    {
                        // System.Timers.Timer raises Elapsed on a thread-pool thread, so the work
                        // is handed to MainThread.Work. When the timer fires, the app state is
                        // checked again, and ExitApp is sent only if the activity is still not
                        // resumed.
                        MainThread.Work(() =>
                        {
                            try
                            {
                                if (MainActivity.AppState != AppStateType.OnResume)
                                {
                                    MainController.Instance.ServiceConnect.StartServiceParam(ServiceConnectionParamType.ExitApp);
                                }
                            }
                            catch (System.Exception ex)
                            {
                                // Failures inside the timer callback are logged as a stack trace
                                // under LogsState.AppState.
                                var msg = ex.StackTrace;
                                EventManager.AddLog?.Invoke(msg, LogsState.AppState);
                            }
                        });
                    };
                    // Fires once per Start rather than every 500 ms.
                    _timerCloseApp.AutoReset = false;
                }
                _timerCloseApp.Stop();
                _timerCloseApp.Start();
            });
        }

        // Passing true keeps the CPU running while the screen may sleep; passing false lets it
        // stop. The lock is created once, and if NewWakeLock returns null the method returns
        // without acquiring anything.
        public void KeepCpuRun(bool keepRun)
        {            
            TryCatchMethod.ActionTryCatch(() => 
            {
                var packageName = ApplicationContext.PackageName;
                var pm = PowerManager.FromContext(this);
                if (keepRun)
                {
                    if (mCpuLock == null)
                    {
                        mCpuLock = pm.NewWakeLock(WakeLockFlags.Partial, "CpuLock");
                        if (mCpuLock == null)
                        {
                            return;
                        }

                        mCpuLock.SetReferenceCounted(false);                      
                    }

                    // The IsHeld checks, together with non-reference-counting, mean repeated true
                    // calls keep a single hold and one false call frees it. Locking on the wake
                    // lock serializes acquire and release across threads.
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
            });
        }

        // Handler for EventManager.UpdateStateNotify. It runs the last notification-producing
        // state back through SetState, and does nothing until SetState has shown one.
        void UpdateStateNotify()
        {
            TryCatchMethod.ActionTryCatch(() => 
            {
                if(_lastStateNotification != ServiceConnectionParamType.NOT) 
                {
                    SetState(_lastStateNotification);
                }
            });
        }

        // Calls base first and takes the wake lock. It then sets the app context and Instance,
        // because SetState and OnTaskRemoved check Instance. Next it records the start time,
        // subscribes the replay handler, loads settings when the controller and its settings
        // exist, and schedules StopServiceReceiver's delayed restart.
        public override void OnCreate()
        {
            TryCatchMethod.ActionTryCatch(() => 
            {
                base.OnCreate();
                KeepCpuRun(true);

                Console.WriteLine(string.Format("PortSipService: {0} ", "Create Service"));
                BaseContextApp.AppContext = ApplicationContext;
                Instance = this;
                AppData.StartTime = DateTime.Now;
                UpdateStateNotifyAction = UpdateStateNotify;
                MainController.Instance?.Settings?.GetSettings();
                
                StopServiceReceiver.RestartAppAfter(1440f, this);
            });                     
        }

        // Runs when the user removes the app's task. The restart broadcast goes out only if the
        // connection's ServiceState is still its default value and no service instance is
        // registered.
        public override void OnTaskRemoved(Intent rootIntent)
        {
            TryCatchMethod.ActionTryCatch(() => 
            {
                base.OnTaskRemoved(rootIntent);
                if(MainController.Instance.ServiceConnect.ServiceState == default
                    && Instance == null)
                {
                    SendBroadcast(StopServiceReceiver.RestartAppIntent);
                }
            });
        }  

        private void InitBLE()
        {

        }

        // Sets ServiceRunning and refreshes the connection notification on every start. A sticky
        // service restarted by the system receives a null intent, which is why the extras are read
        // only after a null check.
        public override StartCommandResult OnStartCommand(Intent intent, [GeneratedEnum] StartCommandFlags flags, int startId)
        {
            ServiceRunning = true;
         
            try
            {               
                NotificationController.Instance.UpdateConnectionState();
                if (intent != null)
                {
                    if (intent.HasExtra(ExtraParam))
                    {
                        // GetIntExtra returns SOSSosMonitoring only when the key exists but does
                        // not hold an int, because HasExtra has already confirmed the key is
                        // present.
                        var p = (ServiceConnectionParamType)intent.GetIntExtra(ExtraParam, (int)ServiceConnectionParamType.SOSSosMonitoring);
                        SetState(p);
                    }

                    if (intent.HasExtra("NotifyTypeExtra"))
                    {
                        var c = TypeNotify.SosMessage;
                        try
                        {
                            c = (TypeNotify)intent.GetIntExtra("NotifyTypeExtra", (int)TypeNotify.SosMessage);
                        }
                        catch
                        {

                        }

                        // Clears the notifications of the requested type, falling back to
                        // SosMessage if reading the extra fails.
                        NotificationController.Instance.ClearByType(c, true, "");
                    }
                }



                // Sticky is returned on both success and failure, so the system recreates the
                // service after killing it.
                return StartCommandResult.Sticky;
            }
            catch (System.Exception ex)
            {
                var msg = ex.StackTrace;
                EventManager.AddLog?.Invoke(msg, LogsState.AppState);
                return StartCommandResult.Sticky;
            }
        }

        // Ignored while Instance is null, that is, before OnCreate or after OnDestroy. The
        // notification address defaults to RedundancyConnection.SipValue, and most cases clear it.
        // Only cases that set showState also record _lastStateNotification, so UpdateStateNotify
        // replays connection states only. The exit cases return before the notification step.
        public void SetState(ServiceConnectionParamType currentType)
        {
            TryCatchMethod.ActionTryCatch(() => 
            {
                if(Instance == null)
                {
                    return;
                }

                var s = new NotifyStatusType(); 
                s.soundEnable = false;
                s.address = RedundancyConnection.SipValue;
                var showState = false;
                switch (currentType)
                {                
                    // Shows the started message with no colour set.
                    case ServiceConnectionParamType.SOSSosMonitoring:
                        showState = true;
                        s.address = "";
                        s.message = Localize.CurrentLanguage.Service_Started;
                        _lastStateNotification = currentType;
                        break;                  
                    case ServiceConnectionParamType.SOSConnecting:
                        // AppData.WaiteClick picks the started message over the establishing
                        // message.
                        s.message = AppData.WaiteClick ? Localize.CurrentLanguage.Service_Started : Localize.CurrentLanguage.Service_Establishing;
                        // Prepends ff to the colour constant as the alpha byte, making the colour
                        // fully opaque.
                        s.stateColor = Color.ParseColor("#ff" + DataImageBase.ColorDisconnectGrey);
                        showState = true;
                        s.address = "";
                        s.soundEnable = false;
                        _lastStateNotification = currentType;
                        _currentState = ServiceConnectionParamType.SOSConnecting;
                        break;
                    // Matches SOSConnecting except that the notification is clickable.
                    case ServiceConnectionParamType.SOSNotConnect:
                        s.message = AppData.WaiteClick ? Localize.CurrentLanguage.Service_Started : Localize.CurrentLanguage.Service_Establishing;
                        s.stateColor = Color.ParseColor("#ff" + DataImageBase.ColorDisconnectGrey);
                        showState = true;
                        s.address = "";
                        s.soundEnable = false;
                        s.clickable = true;
                        _lastStateNotification = currentType;
                        _currentState = ServiceConnectionParamType.SOSNotConnect;
                        break;
                    case ServiceConnectionParamType.SOSConnectionProblem:
                        s.message = Localize.CurrentLanguage.Service_ConnectionProblem;
                        s.stateColor = Color.ParseColor("#ff" + DataImageBase.ColorDisconnectGrey);
                        showState = true;
                        s.address = "";
                        s.soundEnable = false;
                        s.clickable = true;
                        _lastStateNotification = currentType;
                        _currentState = ServiceConnectionParamType.SOSConnectionProblem;
                        break;
                    case ServiceConnectionParamType.SOSReady:                        
                        _currentState = ServiceConnectionParamType.SOSReady;
                        s.clickable = true;
                        s.soundEnable = false;
                        s.stateColor = Color.ParseColor("#ff" + DataImageBase.ColorGpsOnGreen);
                        s.message = Localize.CurrentLanguage.Service_Connected;
                        showState = true;
                        _lastStateNotification = currentType;
                        break;
                    // Shown like SOSReady, but _lastStateNotification keeps SOSSendSos, so a
                    // replay comes back through this case. soundEnable keeps the false set at the
                    // start.
                    case ServiceConnectionParamType.SOSSendSos:
                        _currentState = ServiceConnectionParamType.SOSReady;
                        s.clickable = true;
                        s.stateColor = Color.ParseColor("#ff" + DataImageBase.ColorGpsOnGreen);
                        s.message = Localize.CurrentLanguage.Service_Connected;
                        showState = true;
                        _lastStateNotification = currentType;
                        break;
                    // Unregisters SIP, receivers and location, resets audio and stops the service.
                    // No notification is shown, and OnDestroy repeats several of these steps.
                    case ServiceConnectionParamType.StopService:
                        Sip.UnregisterSIP();
                        ReceiverController.Instance.UnregisterReceivers();
                        GartaRo.LocationService.Instance.DisconnectLocation();
                        s.address = "";
                        AudioServiceNormal();
                        MainController.Instance.ServiceConnect.StopServiceTRBO(null);
                        StopSelf();
                        break;
                    case ServiceConnectionParamType.OpenApp:
                        OpenApp();
                        NotificationController.Instance.UpdateConnectionState();
                        break;
                    case ServiceConnectionParamType.LocationSettings:
                        GartaRo.LocationService.Instance.OpenSettings();
                        s.address = "";
                        break;
                    case ServiceConnectionParamType.LocationInit:
                        GartaRo.LocationService.Instance.InitLocation();
                        ReceiverController.Instance.RegisterReceivers();
                        s.address = "";
                        break;
                    case ServiceConnectionParamType.ConnectivityChange:
                        ReceiverController.Instance.RegisterConnectivityChange();
                        break;
                    // StopForeground(true) removes the foreground notification before the rest of
                    // the teardown. The controller's ExitAppService runs last, after StopSelf.
                    case ServiceConnectionParamType.ExitApp:
                        Sip.UnregisterSIP();
                        StopForeground(true);
                        GartaRo.LocationService.Instance.DisconnectLocation();
                        AudioServiceNormal();
                        ReceiverController.Instance.UnregisterReceivers();
                        NotificationController.Instance.ClearAll();
                        StopSelf();
                        MainController.Instance.ExitAppService();
                        return;
                    // Turns off auto-connect before handing over to the login flow, so the next
                    // start does not reconnect by itself.
                    case ServiceConnectionParamType.ExitToLogin:
                        DataValues.Instance.AutoConnect = false;
                        MainController.Instance.ExitToLogin();
                        return;
                    // Runs the same path as ExitApp through a recursive call.
                    case ServiceConnectionParamType.ExitAppForce:
                        SetState(ServiceConnectionParamType.ExitApp);
                        return;
                    case ServiceConnectionParamType.UpdateNotify:
                        NotificationController.Instance.UpdateConnectionState();
                        break;
                    // Unlisted commands show no notification.
                    default:
                        s.address = "";
                        break;
                }

                if (showState)
                {
                    NotificationController.Instance.SendStateServiceNotify(s);
                }
            });
        }

        // Sets the audio mode back to Normal, turns the speakerphone off and stops Bluetooth SCO
        // if it is on. Stop, exit and destroy all call this, so call-style audio routing does not
        // outlast the service.
        public void AudioServiceNormal()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                var audio = SystemAudioService;
                if (audio != null)
                {
                    audio.Mode = Mode.Normal;
                    audio.SpeakerphoneOn = false;
                    if (audio.BluetoothScoOn)
                    {
                        audio.StopBluetoothSco();
                    }
                }
            });
        }

        AudioManager _audio;
        // Caches the AudioManager after the first GetSystemService lookup.
        public AudioManager SystemAudioService
        {
            get
            {
                if (_audio == null)
                {
                    _audio = (AudioManager)GetSystemService(Context.AudioService);
                }

                return _audio;
            }
        }

        // Releases the wake lock through KeepCpuRun, then tears down SIP, notifications, location
        // and audio, each in its own TryCatchMethod call. It then cancels StopServiceReceiver's
        // schedule and sends the restart broadcast before base.OnDestroy runs.
        public override void OnDestroy()
        {            
            ServiceRunning = false;
            KeepCpuRun(false);
            TryCatchMethod.ActionTryCatch(Sip.UnregisterSIP);
            TryCatchMethod.ActionTryCatch(NotificationController.Instance.ClearAll);
            TryCatchMethod.ActionTryCatch(GartaRo.LocationService.Instance.DisconnectLocation);
            TryCatchMethod.ActionTryCatch(AudioServiceNormal);
            TryCatchMethod.ActionTryCatch(() =>
            {
                StopServiceReceiver.Cancel(this);
            });            
            TryCatchMethod.ActionTryCatch(() =>
            {
                SendBroadcast(StopServiceReceiver.RestartAppIntent);
            });
            base.OnDestroy();
            TryCatchMethod.ActionTryCatch(() =>
            {
                // Calls Release directly on the wake lock after the release already done through
                // KeepCpuRun.
                if (mCpuLock != null)
                {
                    mCpuLock.Release();
                }
                // Assigning null unsubscribes the static replay handler from EventManager.
                UpdateStateNotifyAction = null;
            });

            TryCatchMethod.ActionTryCatch(() =>
            {
                // Clearing Instance makes later SetState calls return early and lets
                // OnTaskRemoved's check see no service.
                Instance = null;
                BaseContextApp.AppContext = null;
                if (NavigationUi.Instance.AppActivityMain != null)
                {
                    NavigationUi.Instance.AppActivityMain.Finish();
                }
                EventManager.AddLog?.Invoke("TRBOnetServise Destroy", LogsState.Service);
            });

            TryCatchMethod.ActionTryCatch(() =>
            {
               MainController.Instance.ServiceConnect.StopServiceTRBO(null);
            });
        }

        public void OnServiceConnected(ComponentName componentName, IBinder service)
        {           
        }

        // Clears Instance and the shared app context the same way OnDestroy does.
        public void OnServiceDisconnected(ComponentName componentName)
        {
            Instance = null;
            BaseContextApp.AppContext = null;
        }

        public void OnDismiss(IDialogInterface dialog)
        {
        }

        public bool BindService(Intent p0, IServiceConnection p1, int p2)
        {
            return true;
        }

        public IBinder mBinder;
        // Builds a new MyBinder for each bind and keeps it in mBinder. In-process clients cast the
        // binder to MyBinder and call GetService to reach this instance.
        public override IBinder OnBind(Intent intent)
        {
            mBinder = new MyBinder(this);
            return mBinder;
        }

        // Returns the base result, which for Service is false, so OnRebind is not requested.
        public override bool OnUnbind(Intent intent)
        {
            return base.OnUnbind(intent);
        }

        public void UnbindService()
        {

        }

        // Local binder that holds a direct reference to the service. It can only be used by code
        // in the same process.
        public class MyBinder : Binder
        {
            TRBOSOSService service;

            public MyBinder(TRBOSOSService service)
            {
                this.service = service;
            }

            public TRBOSOSService GetService()
            {
                return service;
            }
        }
    }

    /// <summary>
    /// Plays each sample as soon as loading completes, without checking status. Volume is 0.3 while
    /// the voice session's StartSco is set, and 1 otherwise, including when reading that flag
    /// throws. The Play arguments give equal left and right volume, priority 100, no repeat and
    /// normal playback rate.
    /// </summary>
    public class SoundPoolListener : Java.Lang.Object, SoundPool.IOnLoadCompleteListener
    {
        public void OnLoadComplete(SoundPool soundPool, int sampleId, int status)
        {
            var level =  1f;
            try
            {
                level = MainController.Instance.SessionVoice.StartSco ? 0.3f : 1;
            }
            catch { }
            soundPool.Play(sampleId, level, level, 100, 0, 1f);
        }
    }
}
