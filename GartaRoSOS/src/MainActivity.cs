using System;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.Media;
using Android.OS;
using Android.Provider;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using AndroidX.Core.Content;
using PortSip;
using System.Timers;
using Application = Android.App.Application;
using Java.Lang;
using Exception = System.Exception;

namespace GartaRo
{
    [Activity(Theme = "@style/MyTheme", Icon = "@drawable/icoapp_sos", LaunchMode = LaunchMode.SingleInstance, AlwaysRetainTaskState = true, AllowTaskReparenting = true, ScreenOrientation = ScreenOrientation.Portrait, WindowSoftInputMode = SoftInput.StateAlwaysHidden | SoftInput.AdjustResize, Exported = false)]
    [IntentFilter(new string[] { "android.nfc.action.TAG_DISCOVERED", "android.nfc.action.NDEF_DISCOVERED", "android.nfc.action.TECH_DISCOVERED" })]
    [MetaData("android.nfc.action.TECH_DISCOVERED", Resource = "@xml/nfc_tech_filter")]
    public class MainActivity : BluetoothActivity
    {
        // Static and shared with other code. Before the first OnCreate it reads Destroy.
        public static AppStateType AppState = AppStateType.Destroy;
        // Set from outside when a remote monitor request arrives before this activity can handle
        // it. MonitorDellay consumes and clears it.
        public static MessageKeyType WaiteRemoteMonitor;

        public const ScreenOrientation Orientation = ScreenOrientation.Portrait;

        // Set whenever picture-in-picture mode changes, so the next OnDestroy skips starting the
        // background service once and clears the flag.
        bool newPIPMode;
        public override void OnPictureInPictureModeChanged(bool isInPictureInPictureMode, Configuration newConfig)
        {
            newPIPMode = true;
            if ((int)Android.OS.Build.VERSION.SdkInt >= 26)
            {
                base.OnPictureInPictureModeChanged(isInPictureInPictureMode, newConfig);
            }
        }

        System.Timers.Timer _timeToastBack = null;
        Android.Widget.Toast _toastBack = null;
        bool _hideToastShow = false;

        private LinearLayout MainBgView;
        // The screen size changes when entering or leaving multi-window mode, so the main view is
        // refreshed.
        public override void OnMultiWindowModeChanged(bool isInMultiWindowMode, Configuration newConfig)
        {
            base.OnMultiWindowModeChanged(isInMultiWindowMode, newConfig);
            TryCatchMethod.ActionTryCatch(() =>
            {
                MainController.Instance.MainViewController.ViewWillAppear();
            });
        }

        public override void OnDetachedFromWindow()
        {
            base.OnDetachedFromWindow();
        }

        // Cleanup when the activity is destroyed. The alarm and ringtone are stopped first. In
        // Full or Points background mode the service is switched to background and the method
        // returns early, so AppActivityMain keeps its reference in that case.
        protected override void OnDestroy()
        {
            base.OnDestroy();
            TryCatchMethod.ActionTryCatch(() =>
            {
                Android.Runtime.AndroidEnvironment.UnhandledExceptionRaiser -= MyApp_UnhandledExceptionHandler;
                MainController.Instance.MainViewController.CloseUI();
                MainController.Instance?.SoundControl?.StopPlayerAlarm();
                MainController.Instance?.SoundControl?.StopRingtone();

                TryCatchMethod.ActionTryCatch(() =>
                {
                    if (NavigationUi.Instance != null)
                    {
                        AppData.AppInBackground = true;
                    }
                });

                if (MainController.Instance != null)
                {
                    if (MainController.Instance.Settings.GetSetBGModeType == BGModeType.Full || MainController.Instance.Settings.GetSetBGModeType == BGModeType.Points)
                    {
                        // Destruction that follows a picture-in-picture change does not start the
                        // background service. The flag is cleared so the next destruction behaves
                        // normally.
                        if (!newPIPMode)
                        {
                            MainController.Instance.ServiceConnect.StartServiceParam(ServiceConnectionParamType.Background);
                            return;
                        }
                        else
                        {
                            newPIPMode = false;
                        }
                    }
                }

                // Notifications are cleared only when this destruction leads to the login screen.
                if (NavigationUi.Instance.CurrentActivity != null && NavigationUi.Instance.CurrentActivity.GetType().Equals(typeof(LoginActivity)))
                {
                    NotificationController.Instance.ClearAll();
                }

                NavigationUi.Instance.AppActivityMain = null;
            });


        }

        // The handler is removed here because UnhandledExceptionRaiser is a static event. Leaving
        // it attached would keep a disposed activity reachable and run its handler.
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            TryCatchMethod.ActionTryCatch(() =>
            {
                Android.Runtime.AndroidEnvironment.UnhandledExceptionRaiser -= MyApp_UnhandledExceptionHandler;
            });
        }

        // Starts or restarts the 2-second window in which a second back press hides the app.
        // Calling Stop before Start restarts the countdown on each press.
        protected void StartTimerToast()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {

                if (_timeToastBack == null)
                {
                    _timeToastBack = new System.Timers.Timer(2000);
                    // System.Timers.Timer raises Elapsed on a thread-pool thread, so hiding the
                    // toast is posted to the main thread before it touches the Toast.
                    _timeToastBack.Elapsed += new ElapsedEventHandler((object sender, ElapsedEventArgs e) =>
                    {
                        AndroidBase.MainThread.Work(() =>
                        {
                            HideToastBack();
                        });
                    });
                    // With AutoReset off, the timer fires once per Start, which closes the
                    // back-press window exactly once.
                    _timeToastBack.AutoReset = false;
                }
                _timeToastBack.Stop();
                _timeToastBack.Start();
            });
        }

        public void HideToastBack()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (_toastBack != null)
                    _toastBack.Cancel();
                if (_timeToastBack != null)
                    _timeToastBack.Stop();
                _toastBack = null;
                _hideToastShow = false;
            });

        }
        public void ShowToastBack()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                _hideToastShow = true;
                string textPress = Localize.CurrentLanguage.GoBack;

                _toastBack = Android.Widget.Toast.MakeText(NavigationUi.Instance.CurrentContext, textPress, ToastLength.Short);
                _toastBack.SetGravity(GravityFlags.Bottom, 0, 30);
                _toastBack.Show();
                StartTimerToast();
            });
        }
        // Back-press handling. The first press shows a hint and opens a 2-second window. A second
        // press inside that window leaves the activity. In Points background mode it only starts
        // the background service. In any other mode it sends the user to the home screen, which
        // keeps this activity alive.
        private void HideApp()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (_hideToastShow)
                {
                    if (MainController.Instance.Settings.GetSetBGModeType == BGModeType.Points)
                    {
                        MainController.Instance.ServiceConnect.StartServiceParam(ServiceConnectionParamType.Background);
                    }
                    else
                    {
                        Intent startMain = new Intent(Intent.ActionMain);
                        startMain.AddCategory(Intent.CategoryHome);
                        startMain.SetFlags(ActivityFlags.NewTask);
                        StartActivity(startMain);
                        HideToastBack();
                    }
                }
                else
                {
                    ShowToastBack();
                }
            });
        }

        // Back never finishes this activity. It always goes through the double-press logic in
        // HideApp.
        public override void OnBackPressed()
        {
            HideApp();
        }

        // The volume keys adjust the voice-call stream instead of the default stream, so call
        // volume can be changed outside a call. Returning true consumes the key so the system does
        // not also change its own volume.
        public override bool OnKeyDown(Android.Views.Keycode keyCode, KeyEvent e)
        {
            try
            {
                if (keyCode == Keycode.VolumeUp || keyCode == Keycode.VolumeDown)
                {
                    AudioManager audioManager = AudioSessionReceiver.SystemAudioService;
                    int maxStreamVolume = audioManager.GetStreamVolume(Stream.VoiceCall);

                    if (keyCode == Keycode.VolumeUp)
                    {
                        maxStreamVolume = (maxStreamVolume + 1) % 100;
                    }
                    else
                    {
                        maxStreamVolume--;
                        int minStreamVolume = 0;
                        // GetStreamMinVolume exists only from API 28. On older versions the floor
                        // is 0.
                        if ((int)Android.OS.Build.VERSION.SdkInt >= 28)
                        {
                            minStreamVolume = audioManager.GetStreamMinVolume(Stream.VoiceCall);
                        }
                        if (maxStreamVolume < minStreamVolume)
                        {
                            maxStreamVolume = minStreamVolume;
                        }
                    }
                    audioManager.SetStreamVolume(Stream.VoiceCall, maxStreamVolume, VolumeNotificationFlags.ShowUi | VolumeNotificationFlags.PlaySound);

                    return true;
                }
            }
            catch (Exception ex)
            {
                EventManager.AddLog?.Invoke(ex.StackTrace, LogsState.Server);
            }
            // Keys other than volume, and any failure while setting the volume, fall through to
            // the default handling.
            return base.OnKeyDown(keyCode, e);
        }


        // Restarts the whole app. It schedules LoadingActivity to open after `time` seconds, then
        // tears down the service and SIP and finishes. For example, time = 1 schedules the restart
        // 1000 ms from now.
        public void ReconnectFull(int time)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                Intent mainActivityIntent = new Intent(ApplicationContext, typeof(LoadingActivity));
                mainActivityIntent.AddFlags(ActivityFlags.ClearTop | ActivityFlags.NewTask);
                // CancelCurrent replaces any restart scheduled earlier with request code 0, so
                // repeated calls leave a single pending restart.
                PendingIntent pIntent = PendingIntent.GetActivity(NavigationUi.Instance.CurrentContext, 0, mainActivityIntent, PendingIntentFlags.CancelCurrent);
                // Each teardown step is wrapped on its own so that one failing step does not stop
                // the remaining ones or the restart from being scheduled.
                TryCatchMethod.ActionTryCatch(() =>
                {
                    MainController.Instance.SaveLog();
                });

                TryCatchMethod.ActionTryCatch(() =>
                {
                    TRBOSOSService.Instance.AudioServiceNormal();
                });

                TryCatchMethod.ActionTryCatch(() =>
                {
                    TRBOSOSService.Instance.Sip.UnregisterSIP();
                });

                TryCatchMethod.ActionTryCatch(() =>
                {
                    MainController.Instance.UnregisterService();
                });
                try
                {

                    MainController.Instance.ServiceConnect.StopServiceTRBO(null);

                }
                catch
                {

                }

                TryCatchMethod.ActionTryCatch(() =>
                {
                    TRBOSOSService.Instance.StopSelf();
                });

                AlarmManager mgr = (AlarmManager)NavigationUi.Instance.CurrentContext.GetSystemService(Context.AlarmService);
                // ElapsedRealtime counts time spent in deep sleep but does not wake the device. If
                // the device is asleep, the restart fires when it next wakes.
                mgr.Set(AlarmType.ElapsedRealtime, SystemClock.ElapsedRealtime() + time * 1000, pIntent);
                this.Finish();
            });
        }

        // On an unhandled exception the app schedules a restart 1 second out and then kills the
        // process with exit code 2. The AlarmManager entry survives the process exit.
        public void MyApp_UnhandledExceptionHandler(object sender, RaiseThrowableEventArgs e)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                ReconnectFull(1);
                JavaSystem.Exit(2);
            });
        }
        // Holds the last delayed monitor start. It is replaced on every call.
        Action _myRunnable = null;

        // Starts a pending remote monitor request after `timer` milliseconds, on the main thread.
        // The request is cleared once it runs, so a second delayed post that fires later finds
        // nothing to start.
        void MonitorDellay(int timer)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {

                // There is nothing to do when no remote monitor request is waiting. This is the
                // usual case on a normal launch.
                if (WaiteRemoteMonitor == null)
                {
                    return;
                }
                _myRunnable = () =>
                {
                    MainController.Instance.OnMainThread(() =>
                    {
                        MainController.Instance?.StartRemovedMonitor(WaiteRemoteMonitor, true, AppData.MonitorType);
                        WaiteRemoteMonitor = null;
                    });
                };
                _mHandler.PostDelayed(_myRunnable, timer);
            });
        }


        public void OpenApp()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (AppState != default(AppStateType) && AppState != AppStateType.OnResume)
                {
                    MainController.Instance.ServiceConnect.StartServiceParam(ServiceConnectionParamType.FullReconnect);
                }
            });
        }

        protected override void UpdateBluetoothState()
        {
            base.UpdateBluetoothState();
            TryCatchMethod.ActionTryCatch(() =>
            {
                switch (CurrentState)
                {
                    case Android.Bluetooth.State.Connected:
                        BtnBluetoothImage.SetImageResource(Resource.Drawable.bt_on);
                        break;
                    case Android.Bluetooth.State.Disconnected:
                        BtnBluetoothImage.SetImageResource(Resource.Drawable.bt_off);
                        break;
                    case Android.Bluetooth.State.Connecting:
                        BtnBluetoothImage.SetImageResource(Resource.Drawable.bt_connecting);
                        break;
                    default:
                        break;
                }

            });
        }

        // The active state shows white text on the red background. The inactive state shows text
        // in the main background colour on the white background.
        public void SetControllButtonState(Android.Widget.FrameLayout button, Android.Widget.TextView text, bool state)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (state)
                {
                    text.SetTextColor(Android.Graphics.Color.White);
                    button.SetBackgroundResource(Resource.Drawable.btn_trans_color_red);
                }
                else
                {
                    text.SetTextColor(ColorInfo.MainBackground);
                    button.SetBackgroundResource(Resource.Drawable.btn_trans_white);
                }
            });
        }

        public void SetNoMovemenState(bool state)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                SetControllButtonState(BtnNoMovements, TextNoMovements, state);

                IcoNoMovements.SetImageResource(state ? Resource.Drawable.ico_no_movements_white : Resource.Drawable.ico_no_movements_red);
            });
        }

        public void SetShakeState(bool state)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                SetControllButtonState(BtnShake, TextShake, state);

                IcoShake.SetImageResource(state ? Resource.Drawable.ico_shake_white : Resource.Drawable.ico_shake_red);
            });
        }

        public void SetManDownState(bool state)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                SetControllButtonState(BtnManDown, TextMandown, state);

                IcoMandown.SetImageResource(state ? Resource.Drawable.ico_mandown_white : Resource.Drawable.ico_mandown_red);
            });
        }

        public void SetSettings()
        {
        }

        // Lays out the button panel in two passes. The first pass resets each row to its
        // remembered XML weight, or to 0 when the service is not registered, and sums the weights
        // of the visible rows. The second pass turns those weights into fixed pixel heights.
        public void SetButtons()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {

                // Below API 23 the Bluetooth button is made Invisible rather than Gone, so it
                // keeps its space and the header layout does not shift.
                if ((int)Android.OS.Build.VERSION.SdkInt < 23)
                {
                    BtnBluetooth.Visibility = ViewStates.Invisible;
                }

                SetShakeState(MainController.Instance.Settings.ValueSetting(SwitchElemetnName.Shake));
                SetManDownState(MainController.Instance.Settings.ValueSetting(SwitchElemetnName.ManDown));
                SetNoMovemenState(MainController.Instance.Settings.ValueSetting(SwitchElemetnName.NoMovements));

                SetSettings();

                float maxWeight = 0;

                maxWeight += SetControlls(AppData.CurrentRegisterService.ManDown, AppData.CurrentRegisterService.NoMovements, AppData.CurrentRegisterService.Shake);
                maxWeight += SetPTT(AppData.CurrentRegisterService.PTT);
                maxWeight += SetEmergancy(AppData.CurrentRegisterService.Emergancy);
                maxWeight += SetLW(AppData.CurrentRegisterService.LW);
                maxWeight += SetCenter_1_RightLeft(AppData.CurrentRegisterService.FirstAid, AppData.CurrentRegisterService.ReportIncident);
                maxWeight += SetCenter_2_RightLeft(AppData.CurrentRegisterService.Fire, AppData.CurrentRegisterService.Police);
                // When every row is hidden the weight sum is 0, and dividing by it would produce
                // infinity. The rows are then left with weight 0.
                if (maxWeight < 0.01f)
                {
                    return;
                }
                // k rescales the visible weights so they add up to 1. With visible rows weighted
                // 0.2 and 0.3, the sum is 0.5 and k is 2, so the two rows get 40% and 60% of the
                // panel.
                float k = 1f / maxWeight;
                LinearLayout.LayoutParams LayoutButtonsparam = (Android.Widget.LinearLayout.LayoutParams)LayoutButtons.LayoutParameters;

                // maxSize is the height of the weight-scaled panel: the screen height minus the
                // navigation and status bars, times the weight of LayoutButtons, times k. For a
                // 2000 px screen with bars of 100 and 50, a panel weight of 0.8 and k = 2, maxSize
                // is 2 * 0.8 * 1850 = 2960, so a row weighted 0.2 becomes 592 px tall.
                float maxSize = k * LayoutButtonsparam.Weight * ((float)NavigationUi.Instance.CurrentScreenHeight - (float)NavigationUi.Instance.NavigationBarHeight - NavigationUi.Instance.StatusBarHeight);
                float margin = 10 * NavigationUi.Instance.DisplayDensity;
                // Heights are capped at the screen width minus a 10 dp margin, so no row grows
                // taller than it is wide on tall screens.
                float maxWidth = (float)NavigationUi.Instance.CurrentScreenWidth - margin;

                OverrideSize(maxSize, maxWidth, PTT);
                LinearLayout.LayoutParams setSettingsparam = (Android.Widget.LinearLayout.LayoutParams)BtnSettings.LayoutParameters;
                // The controls row and the check-in row are capped by the width share of their
                // settings or go button instead of the full width, so those buttons stay roughly
                // square.
                OverrideSize(maxSize, maxWidth * setSettingsparam.Weight, Controlls);
                OverrideSize(maxSize, maxWidth, Emergancy);
                LinearLayout.LayoutParams trueparam = (Android.Widget.LinearLayout.LayoutParams)BtnLWGo.LayoutParameters;
                OverrideSize(maxSize, maxWidth * trueparam.Weight, FrameLW);
                OverrideSize(maxSize, maxWidth, Center_1);
                OverrideSize(maxSize, maxWidth, Center_2);
            });
        }

        // Converts a row's weight into a fixed pixel height: weight times screenSize, capped at
        // maxWidth. Weight is then set to -1 so the parent LinearLayout uses the fixed height
        // instead of distributing space by weight.
        private void OverrideSize(float screenSize, float maxWidth, Android.Widget.FrameLayout layout)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                var param = (Android.Widget.LinearLayout.LayoutParams)layout.LayoutParameters;
                var currentWeight = param.Weight;

                // This reads the weight that the SetXxx methods just restored from their cached
                // values. SetButtons must run those methods before OverrideSize, because after the
                // first pass the weight stored on the view is -1.
                float newSize = currentWeight * screenSize;
                if (newSize > maxWidth)
                {
                    param.Height = (int)(maxWidth);
                    param.Weight = -1f;
                    layout.LayoutParameters = param;
                }
                else
                {
                    param.Height = (int)(newSize);
                    param.Weight = -1f;
                    layout.LayoutParameters = param;
                }
            });
        }

        // Same height calculation as the FrameLayout overload, for rows that are LinearLayouts.
        private void OverrideSize(float screenSize, float maxWidth, Android.Widget.LinearLayout layout)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                var param = (Android.Widget.LinearLayout.LayoutParams)layout.LayoutParameters;
                var currentWeight = param.Weight;

                float newSize = currentWeight * screenSize;
                if (newSize > maxWidth)
                {
                    param.Height = (int)(maxWidth);
                    param.Weight = -1f;
                    layout.LayoutParameters = param;
                }
                else
                {
                    param.Height = (int)(newSize);
                    param.Weight = -1f;
                    layout.LayoutParameters = param;
                }
            });
        }

        // Rebuilds the panel on every resume, because registered services and settings may have
        // changed while the activity was in the background.
        protected override void OnResume()
        {
            base.OnResume();
            TryCatchMethod.ActionTryCatch(() =>
            {

                SetButtons();
                MainController.Instance.UpdateAppController.CheckUpdate(NavigationUi.Instance.CurrentContext);

                AppData.AppInBackground = false;

                MainController.Instance.SessionVoice.OnResume();
                MainController.Instance.MainViewController.ViewWillAppear();
                UpdateBluetoothState();
            });
        }

        // The shared AppState static is updated on pause, and also on stop, so other code can see
        // the lifecycle stage.
        protected override void OnPause()
        {
            base.OnPause();

            TryCatchMethod.ActionTryCatch(() =>
            {
                if (NavigationUi.Instance != null)
                {
                    AppData.AppInBackground = true;
                }
                AppState = AppStateType.OnPause;
            });
        }

        protected override void OnStop()
        {
            AppState = AppStateType.OnStop;
            base.OnStop();
        }

        // Registers this activity with NavigationUi and the crash handler, builds the button panel
        // and starts the service in CreateApp mode. The permission requests follow.
        protected override void OnCreate(Bundle savedInstanceState)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                Console.WriteLine("OnCreate");

                AppState = AppStateType.OnCreate;
                // CurrentActivity must be set before the calls below, because several of them read
                // NavigationUi.Instance.CurrentContext or CurrentActivity.
                NavigationUi.Instance.CurrentActivity = this;
                Android.Runtime.AndroidEnvironment.UnhandledExceptionRaiser += MyApp_UnhandledExceptionHandler;

                SetContentView(Resource.Layout.MainLayout);
                MainBgView = FindViewById<LinearLayout>(Resource.Id.MainBgView);


                NavigationUi.Instance.AppActivityMain = this;
                MainController.Instance.GetButtons();
                // SetButtons needs the views from SetContentView and the registered services
                // loaded by GetButtons, so it must come after both.
                SetButtons();
                MainController.Instance.MainViewController.DidAppear();

                MainController.Instance.ServiceConnect.StartServiceParam(ServiceConnectionParamType.CreateApp);

                NavigationUi.Instance.GetLocationPermission(true);
                NavigationUi.Instance.SetPushNotification(Intent, false);
                NavigationUi.Instance.Battery();
                NavigationUi.Instance.GetNotificationPermission();


                AndroidBase.SSRC.Test();

            });

            base.OnCreate(savedInstanceState);

            TryCatchMethod.ActionTryCatch(() =>
            {
                // Subscribes SetWindow so that lock-screen display changes re-apply window flags
                // and bar colours on this instance.
                ShowAppOnLockScreenyChanged = SetWindow;
            });

            // Covers a remote monitor request that arrived with the launch. The 1-second delay
            // gives the activity time to finish starting first.
            MonitorDellay(1000);
        }
        // Static, so it survives activity recreation. The setter detaches the previous handler
        // before attaching the new one, so a recreated activity does not leave duplicate or stale
        // subscriptions on the static event.
        protected static Action _showAppOnLockScreenyChanged;
        protected static Action ShowAppOnLockScreenyChanged
        {
            set
            {
                if (_showAppOnLockScreenyChanged != null)
                {
                    EventManager.ShowAppOnLockScreenyChanged -= _showAppOnLockScreenyChanged;
                }
                if (value != null)
                {
                    EventManager.ShowAppOnLockScreenyChanged += value;
                }
                _showAppOnLockScreenyChanged = value;
            }
        }

        private void SetMainBg()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                MainBgView?.SetBackgroundColor(ColorInfo.MainBackground);
                SetTheme(Resource.Style.MyTheme);
            });
        }
        // Applies the base window settings first, then the dark status and navigation bar colours.
        protected override void SetWindow()
        {
            base.SetWindow();
            SetStatusBarColor(true);
        }

        // The status bar colour is set on NavigationUi's CurrentActivity, not on this activity, so
        // it follows whichever activity is current.
        public void SetStatusBarColor(bool black = false)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if ((int)Android.OS.Build.VERSION.SdkInt >= 21)
                {
                    NavigationUi.Instance.CurrentActivity.Window.SetStatusBarColor(black ? ColorInfo.MainBackground : ColorInfo.AppBasedarkRed);
                }
            });
            SetNavigationBarColor(black);

        }

        public void SetNavigationBarColor(bool black)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if ((int)Android.OS.Build.VERSION.SdkInt >= 21)
                {
                    Window.SetNavigationBarColor(black ? ColorInfo.MainBackground : ColorInfo.AppBasedarkRed);
                }
            });
        }

        // A relaunch of this single-instance activity arrives here instead of OnCreate. The push
        // payload is handled again, and any pending monitor request is retried after 1 second.
        protected override void OnNewIntent(Intent intent)
        {
            base.OnNewIntent(intent);
            TryCatchMethod.ActionTryCatch(() =>
            {
                NavigationUi.Instance.SetPushNotification(intent, false);
                MainController.Instance.MainViewController.DidAppear();
                MonitorDellay(1000);
            });

        }

        // Switches to the login screen. The service goes back to Normal mode and SIP is
        // unregistered first. AutoConnect is cleared so the next launch does not sign in
        // automatically.
        public void OpenLogin()
        {

            TryCatchMethod.ActionTryCatch(() =>
            {
                MainController.Instance.ServiceConnect.StartServiceParam(ServiceConnectionParamType.Normal);
                TRBOSOSService.Instance.Sip.UnregisterSIP();
            });

            TryCatchMethod.ActionTryCatch(() =>
            {
                UninitializeConnect();
                Intent intent = new Intent();
                intent.SetClass(ApplicationContext, typeof(LoginActivity));
                intent.SetFlags(ActivityFlags.ClearWhenTaskReset);
                StartActivity(intent);
                OverridePendingTransition(Resource.Animation.slide_up_anim, Resource.Animation.slide_up_anim_from);
                AppState = AppStateType.Destroy;
                MainController.Instance.MainViewController.ViewDidDisappear();
                DataValues.Instance.AutoConnect = false;
                Finish();
            });

        }


        // Captures a photo into a file-provider URI stored on NavigationUi. The result comes back
        // under request code 22222 and is handled by NavigationUi.OnActivityResult.
        public void OpenCamera()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                // Clearing first drops any retry left by an earlier request. The one-shot handler
                // below also clears itself, so a grant reruns OpenCamera exactly once.
                EventManager.CamPermision = null;
                if (!NavigationUi.Instance.GetCameraPermission())
                {

                    EventManager.CamPermision += (bool state) =>
                    {
                        EventManager.CamPermision = null;
                        if (state)
                        {
                            OpenCamera();
                        }
                    };
                    return;
                }
                // Without read permission the capture is abandoned, and no retry is registered for
                // it.
                if (!NavigationUi.Instance.GetReadPermission())
                {
                    return;
                }

                Intent takePictureIntent = new Intent(MediaStore.ActionImageCapture);
                takePictureIntent.AddFlags(ActivityFlags.GrantReadUriPermission);
                takePictureIntent.AddFlags(ActivityFlags.GrantWriteUriPermission);

                Java.IO.File file = AndroidBase.AndroidFileManager.GetFileUri(OpenFileType.Jpeg);
                NavigationUi.Instance.PhotoPath = file.Path;
                NavigationUi.Instance.PhotoVideoURI = AndroidBase.AndroidFileManager.GetUriForFile(NavigationUi.Instance.CurrentContext, file);
                takePictureIntent.PutExtra(MediaStore.ExtraOutput, NavigationUi.Instance.PhotoVideoURI);

                StartActivityForResult(takePictureIntent, 22222);
            });
        }

        // Records a video of at most 20 seconds (ExtraDurationLimit is in seconds). The result
        // comes back under request code 33333.
        public void OpenVideo()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                EventManager.CamPermision = null;
                if (!NavigationUi.Instance.GetCameraPermission())
                {

                    EventManager.CamPermision += (bool state) =>
                    {
                        EventManager.CamPermision = null;
                        if (state)
                        {
                            OpenVideo();
                        }
                    };
                    return;
                }

                Intent takePictureIntent = new Intent(MediaStore.ActionVideoCapture);
                takePictureIntent.AddFlags(ActivityFlags.GrantReadUriPermission);
                takePictureIntent.AddFlags(ActivityFlags.GrantWriteUriPermission);
                takePictureIntent.PutExtra(MediaStore.ExtraDurationLimit, 20);

                Java.IO.File file = AndroidBase.AndroidFileManager.GetFileUri(OpenFileType.Mp4);
                NavigationUi.Instance.PhotoPath = file.Path;
                NavigationUi.Instance.PhotoVideoURI = FileProvider.GetUriForFile(NavigationUi.Instance.CurrentContext, AndroidBase.AndroidFileManager.FileProviderString, file);
                takePictureIntent.PutExtra(MediaStore.ExtraOutput, NavigationUi.Instance.PhotoVideoURI);




                StartActivityForResult(takePictureIntent, 33333);
            });
        }

        // Capture results go to NavigationUi first, which owns PhotoPath and PhotoVideoURI.
        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Android.App.Result resultCode, Intent data)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                NavigationUi.Instance.OnActivityResult(requestCode, resultCode, data);

                base.OnActivityResult(requestCode, resultCode, data);
            });
        }

        #region UI

        // Each view property below looks the view up again on every access, so values read before
        // SetContentView or after destruction are null. Lookup failures are logged and return
        // null.
        public LinearLayout BtnLWClose
        {
            get
            {
                try
                {
                    return FindViewById<LinearLayout>(Resource.Id.BtnLWClose);
                }
                catch (Exception e)
                {
                    EventManager.AddLog?.Invoke(e.StackTrace, LogsState.Server);
                    return null;
                }
            }
        }

        public TextView LabelTimer
        {
            get
            {
                try
                {
                    return FindViewById<TextView>(Resource.Id.LabelTimer);
                }
                catch (Exception e)
                {
                    EventManager.AddLog?.Invoke(e.StackTrace, LogsState.Server);
                    return null;
                }
            }
        }

        public TextView LabelLW
        {
            get
            {
                try
                {
                    return FindViewById<TextView>(Resource.Id.LabelLW);
                }
                catch (Exception e)
                {
                    EventManager.AddLog?.Invoke(e.StackTrace, LogsState.Server);
                    return null;
                }
            }
        }

        public TextView PoliceLabel
        {
            get
            {
                try
                {
                    return FindViewById<TextView>(Resource.Id.PoliceLabel);
                }
                catch (Exception e)
                {
                    EventManager.AddLog?.Invoke(e.StackTrace, LogsState.Server);
                    return null;
                }
            }
        }

        public TextView FireLabel
        {
            get
            {
                try
                {
                    return FindViewById<TextView>(Resource.Id.FireLabel);
                }
                catch (Exception e)
                {
                    EventManager.AddLog?.Invoke(e.StackTrace, LogsState.Server);
                    return null;
                }
            }
        }

        public TextView LocationLabel
        {
            get
            {
                try
                {
                    return FindViewById<TextView>(Resource.Id.LocationLabel);
                }
                catch (Exception e)
                {
                    EventManager.AddLog?.Invoke(e.StackTrace, LogsState.Server);
                    return null;
                }
            }
        }

        public ImageView LocationImage
        {
            get
            {
                try
                {
                    return FindViewById<ImageView>(Resource.Id.LocationImage);
                }
                catch (Exception e)
                {
                    EventManager.AddLog?.Invoke(e.StackTrace, LogsState.Server);
                    return null;
                }
            }
        }

        public View PrewLW
        {
            get
            {
                try
                {
                    return this.FindViewById(Resource.Id.PrewLW);
                }
                catch (Exception e)
                {
                    EventManager.AddLog?.Invoke(e.StackTrace, LogsState.Server);
                    return null;
                }
            }
        }

        public View NextLW
        {
            get
            {
                try
                {
                    return this.FindViewById(Resource.Id.NextLW);
                }
                catch (Exception e)
                {
                    EventManager.AddLog?.Invoke(e.StackTrace, LogsState.Server);
                    return null;
                }
            }
        }

        public TextView PTTLabel
        {
            get
            {
                try
                {
                    return FindViewById<TextView>(Resource.Id.PTTLabel);
                }
                catch (Exception e)
                {
                    EventManager.AddLog?.Invoke(e.StackTrace, LogsState.Server);
                    return null;
                }
            }
        }

        public LinearLayout PTTButton
        {
            get
            {
                try
                {
                    return FindViewById<LinearLayout>(Resource.Id.BtnLWCloseText);
                }
                catch (Exception e)
                {
                    EventManager.AddLog?.Invoke(e.StackTrace, LogsState.Server);
                    return null;
                }
            }
        }

        public LinearLayout BtnLWReset
        {
            get
            {
                try
                {
                    return FindViewById<LinearLayout>(Resource.Id.BtnLWReset);
                }
                catch (Exception e)
                {
                    EventManager.AddLog?.Invoke(e.StackTrace, LogsState.Server);
                    return null;
                }
            }
        }

        public LinearLayout LW_CloseReset
        {
            get
            {
                try
                {
                    return FindViewById<LinearLayout>(Resource.Id.LW_CloseReset);
                }
                catch (Exception e)
                {
                    EventManager.AddLog?.Invoke(e.StackTrace, LogsState.Server);
                    return null;
                }
            }
        }

        public LinearLayout LW_GO
        {
            get
            {
                try
                {
                    return FindViewById<LinearLayout>(Resource.Id.LW_GO);
                }
                catch (Exception e)
                {
                    EventManager.AddLog?.Invoke(e.StackTrace, LogsState.Server);
                    return null;
                }
            }
        }

        public LinearLayout BtnLWGo
        {
            get
            {
                try
                {
                    return FindViewById<LinearLayout>(Resource.Id.BtnLWGoText);
                }
                catch (Exception e)
                {
                    EventManager.AddLog?.Invoke(e.StackTrace, LogsState.Server);
                    return null;
                }
            }
        }

        public FrameLayout BtnFirstAid
        {
            get
            {
                try
                {
                    return FindViewById<FrameLayout>(Resource.Id.BtnFirstAid);
                }
                catch (Exception e)
                {
                    EventManager.AddLog?.Invoke(e.StackTrace, LogsState.Server);
                    return null;
                }
            }
        }

        public LinearLayout BtnExit
        {
            get
            {
                try
                {
                    return FindViewById<LinearLayout>(Resource.Id.BtnExit);
                }
                catch (Exception e)
                {
                    EventManager.AddLog?.Invoke(e.StackTrace, LogsState.Server);
                    return null;
                }
            }
        }

        public ImageView BtnBluetoothImage
        {
            get
            {
                try
                {
                    return FindViewById<ImageView>(Resource.Id.BtnBluetoothImage);
                }
                catch (Exception e)
                {
                    EventManager.AddLog?.Invoke(e.StackTrace, LogsState.Server);
                    return null;
                }
            }
        }

        public LinearLayout BtnBluetooth
        {
            get
            {
                try
                {
                    return FindViewById<LinearLayout>(Resource.Id.BtnBluetooth);
                }
                catch (Exception e)
                {
                    EventManager.AddLog?.Invoke(e.StackTrace, LogsState.Server);
                    return null;
                }
            }
        }

        public LinearLayout BtnLocation
        {
            get
            {
                try
                {
                    return FindViewById<LinearLayout>(Resource.Id.BtnLocation);
                }
                catch (Exception e)
                {
                    EventManager.AddLog?.Invoke(e.StackTrace, LogsState.Server);
                    return null;
                }
            }
        }

        public FrameLayout BtnReport
        {
            get
            {
                try
                {
                    return FindViewById<FrameLayout>(Resource.Id.BtnReport);
                }
                catch (Exception e)
                {
                    EventManager.AddLog?.Invoke(e.StackTrace, LogsState.Server);
                    return null;
                }
            }
        }

        public FrameLayout BtnSettings
        {
            get
            {
                try
                {
                    return FindViewById<FrameLayout>(Resource.Id.BtnSettings);
                }
                catch (Exception e)
                {
                    EventManager.AddLog?.Invoke(e.StackTrace, LogsState.Server);
                    return null;
                }
            }
        }

        public FrameLayout BtnNoMovements
        {
            get
            {
                try
                {
                    return FindViewById<FrameLayout>(Resource.Id.BtnNoMovements);
                }
                catch (Exception e)
                {
                    EventManager.AddLog?.Invoke(e.StackTrace, LogsState.Server);
                    return null;
                }
            }
        }

        public TextView TextNoMovements
        {
            get
            {
                try
                {
                    return FindViewById<TextView>(Resource.Id.TextNoMovements);
                }
                catch (Exception e)
                {
                    EventManager.AddLog?.Invoke(e.StackTrace, LogsState.Server);
                    return null;
                }

            }
        }

        public TextView TextShake
        {
            get
            {
                try
                {
                    return FindViewById<TextView>(Resource.Id.TextShake);
                }
                catch (Exception e)
                {
                    EventManager.AddLog?.Invoke(e.StackTrace, LogsState.Server);
                    return null;
                }

            }
        }

        public TextView TextSettings
        {
            get
            {
                try
                {
                    return FindViewById<TextView>(Resource.Id.TextSettings);
                }
                catch (Exception e)
                {
                    EventManager.AddLog?.Invoke(e.StackTrace, LogsState.Server);
                    return null;
                }
            }
        }

        public TextView TextMandown
        {
            get
            {
                try
                {
                    return FindViewById<TextView>(Resource.Id.TextMandown);
                }
                catch (Exception e)
                {
                    EventManager.AddLog?.Invoke(e.StackTrace, LogsState.Server);
                    return null;
                }
            }
        }

        public ImageView IcoMandown
        {
            get
            {
                try
                {
                    return FindViewById<ImageView>(Resource.Id.IcoMandown);
                }
                catch (Exception e)
                {
                    EventManager.AddLog?.Invoke(e.StackTrace, LogsState.Server);
                    return null;
                }
            }
        }

        public ImageView IcoShake
        {
            get
            {
                try
                {
                    return FindViewById<ImageView>(Resource.Id.IcoShake);
                }
                catch (Exception e)
                {
                    EventManager.AddLog?.Invoke(e.StackTrace, LogsState.Server);
                    return null;
                }
            }
        }

        public ImageView IcoNoMovements
        {
            get
            {
                try
                {
                    return FindViewById<ImageView>(Resource.Id.IcoNoMovements);
                }
                catch (Exception e)
                {
                    EventManager.AddLog?.Invoke(e.StackTrace, LogsState.Server);
                    return null;
                }
            }
        }

        public FrameLayout BtnManDown
        {
            get
            {
                try
                {
                    return FindViewById<FrameLayout>(Resource.Id.BtnManDown);
                }
                catch (Exception e)
                {
                    EventManager.AddLog?.Invoke(e.StackTrace, LogsState.Server);
                    return null;
                }
            }
        }

        public FrameLayout BtnShake
        {
            get
            {
                try
                {
                    return FindViewById<FrameLayout>(Resource.Id.BtnShake);
                }
                catch (Exception e)
                {
                    EventManager.AddLog?.Invoke(e.StackTrace, LogsState.Server);
                    return null;
                }
            }
        }

        public FrameLayout BtnFire
        {
            get
            {
                try
                {
                    return FindViewById<FrameLayout>(Resource.Id.BtnFire);
                }
                catch (Exception e)
                {
                    EventManager.AddLog?.Invoke(e.StackTrace, LogsState.Server);
                    return null;
                }
            }
        }

        public FrameLayout BtnPolice
        {
            get
            {
                try
                {
                    return FindViewById<FrameLayout>(Resource.Id.BtnPolice);

                }
                catch (Exception e)
                {
                    EventManager.AddLog?.Invoke(e.StackTrace, LogsState.Server);
                    return null;
                }
            }
        }

        public FrameLayout LoadingLW
        {
            get
            {
                try
                {
                    return FindViewById<FrameLayout>(Resource.Id.LoadingLW);
                }
                catch (Exception e)
                {
                    EventManager.AddLog?.Invoke(e.StackTrace, LogsState.Server);
                    return null;
                }
            }
        }

        public FrameLayout LoadingEmergancy
        {
            get
            {
                try
                {
                    return FindViewById<FrameLayout>(Resource.Id.LoadingEmergancy);
                }
                catch (Exception e)
                {
                    EventManager.AddLog?.Invoke(e.StackTrace, LogsState.Server);
                    return null;
                }
            }
        }

        public FrameLayout LoadingFirstAid
        {
            get
            {
                try
                {
                    return FindViewById<FrameLayout>(Resource.Id.LoadingFirstAid);
                }
                catch (Exception e)
                {
                    EventManager.AddLog?.Invoke(e.StackTrace, LogsState.Server);
                    return null;
                }
            }
        }

        public FrameLayout LoadingPTT
        {
            get
            {
                try
                {
                    return FindViewById<FrameLayout>(Resource.Id.LoadingPTT);
                }
                catch (Exception e)
                {
                    EventManager.AddLog?.Invoke(e.StackTrace, LogsState.Server);
                    return null;
                }
            }
        }

        public FrameLayout LoadingFire
        {
            get
            {
                try
                {
                    return FindViewById<FrameLayout>(Resource.Id.LoadingFire);
                }
                catch (Exception e)
                {
                    EventManager.AddLog?.Invoke(e.StackTrace, LogsState.Server);
                    return null;
                }
            }
        }

        public LinearLayout LayoutHeader
        {
            get
            {
                try
                {
                    return FindViewById<LinearLayout>(Resource.Id.LayoutHeader);
                }
                catch (Exception e)
                {
                    EventManager.AddLog?.Invoke(e.StackTrace, LogsState.Server);
                    return null;
                }
            }
        }

        public FrameLayout LoadingPolice
        {
            get
            {
                try
                {
                    return FindViewById<FrameLayout>(Resource.Id.LoadingPolice);
                }
                catch (Exception e)
                {
                    EventManager.AddLog?.Invoke(e.StackTrace, LogsState.Server);
                    return null;
                }
            }
        }

        public FrameLayout LoadingReport
        {
            get
            {
                try
                {
                    return FindViewById<FrameLayout>(Resource.Id.LoadingReport);
                }
                catch (Exception e)
                {
                    EventManager.AddLog?.Invoke(e.StackTrace, LogsState.Server);
                    return null;
                }
            }
        }

        public ProgressBar FirstAidProgressBar
        {
            get
            {
                try
                {
                    return FindViewById<ProgressBar>(Resource.Id.FirstAidProgressBar);
                }
                catch (Exception e)
                {
                    EventManager.AddLog?.Invoke(e.StackTrace, LogsState.Server);
                    return null;
                }
            }
        }

        public ProgressBar PTTProgressBar
        {
            get
            {
                try
                {
                    return FindViewById<ProgressBar>(Resource.Id.PTTProgressBar);
                }
                catch (Exception e)
                {
                    EventManager.AddLog?.Invoke(e.StackTrace, LogsState.Server);
                    return null;
                }
            }
        }

        public ProgressBar FirefightersProgressBar
        {
            get
            {
                try
                {
                    return FindViewById<ProgressBar>(Resource.Id.FirefightersProgressBar);
                }
                catch (Exception e)
                {
                    EventManager.AddLog?.Invoke(e.StackTrace, LogsState.Server);
                    return null;
                }
            }
        }

        public ProgressBar PoliceProgressBar
        {
            get
            {
                try
                {
                    return FindViewById<ProgressBar>(Resource.Id.PoliceProgressBar);
                }
                catch (Exception e)
                {
                    EventManager.AddLog?.Invoke(e.StackTrace, LogsState.Server);
                    return null;
                }
            }
        }

        public ProgressBar EmergencyProgressBar
        {
            get
            {
                try
                {
                    return FindViewById<ProgressBar>(Resource.Id.EmergencyProgressBar);
                }
                catch (Exception e)
                {
                    EventManager.AddLog?.Invoke(e.StackTrace, LogsState.Server);
                    return null;
                }
            }
        }

        public Android.Widget.LinearLayout TopLayoutPanel
        {
            get
            {
                try
                {
                    return this.FindViewById<Android.Widget.LinearLayout>(Resource.Id.TopLayoutPanel);
                }
                catch (Exception e)
                {
                    EventManager.AddLog?.Invoke(e.StackTrace, LogsState.Server);
                    return null;
                }
            }
        }

        public FrameLayout BtnEmergency
        {
            get
            {
                try
                {
                    return FindViewById<FrameLayout>(Resource.Id.BtnEmergency);
                }
                catch (Exception e)
                {
                    EventManager.AddLog?.Invoke(e.StackTrace, LogsState.Server);
                    return null;
                }
            }
        }

        public LinearLayout LayoutLocation
        {
            get
            {
                try
                {
                    return FindViewById<LinearLayout>(Resource.Id.LayoutLocation);
                }
                catch (Exception e)
                {
                    EventManager.AddLog?.Invoke(e.StackTrace, LogsState.Server);
                    return null;
                }
            }
        }

        public LinearLayout LayoutButtons
        {
            get
            {
                try
                {
                    return FindViewById<LinearLayout>(Resource.Id.LayoutButtons);
                }
                catch (Exception e)
                {
                    EventManager.AddLog?.Invoke(e.StackTrace, LogsState.Server);
                    return null;
                }
            }
        }

        public FrameLayout PTT
        {
            get
            {
                try
                {
                    return FindViewById<FrameLayout>(Resource.Id.PTT);
                }
                catch (Exception e)
                {
                    EventManager.AddLog?.Invoke(e.StackTrace, LogsState.Server);
                    return null;
                }
            }
        }

        public LinearLayout Controlls
        {
            get
            {
                try
                {
                    return FindViewById<LinearLayout>(Resource.Id.Controlls);
                }
                catch (Exception e)
                {
                    EventManager.AddLog?.Invoke(e.StackTrace, LogsState.Server);
                    return null;
                }
            }
        }

        public LinearLayout Center_2
        {
            get
            {
                try
                {
                    return FindViewById<LinearLayout>(Resource.Id.Center_2);
                }
                catch (Exception e)
                {
                    EventManager.AddLog?.Invoke(e.StackTrace, LogsState.Server);
                    return null;
                }
            }
        }

        public LinearLayout Center_1
        {
            get
            {
                try
                {
                    return FindViewById<LinearLayout>(Resource.Id.Center_1);
                }
                catch (Exception e)
                {
                    EventManager.AddLog?.Invoke(e.StackTrace, LogsState.Server);
                    return null;
                }
            }
        }

        public LinearLayout Empty_Center_2_Layout
        {
            get
            {
                try
                {
                    return FindViewById<LinearLayout>(Resource.Id.Empty_Center_2_Layout);
                }
                catch (Exception e)
                {
                    EventManager.AddLog?.Invoke(e.StackTrace, LogsState.Server);
                    return null;
                }
            }
        }

        public LinearLayout Empty_Shake
        {
            get
            {
                try
                {
                    return FindViewById<LinearLayout>(Resource.Id.Empty_Shake);
                }
                catch (Exception e)
                {
                    EventManager.AddLog?.Invoke(e.StackTrace, LogsState.Server);
                    return null;
                }
            }
        }

        public LinearLayout Empty_NoMovements
        {
            get
            {
                try
                {
                    return FindViewById<LinearLayout>(Resource.Id.Empty_NoMovements);
                }
                catch (Exception e)
                {
                    EventManager.AddLog?.Invoke(e.StackTrace, LogsState.Server);
                    return null;
                }
            }
        }

        public LinearLayout Empty_Center_1_Layout
        {
            get
            {
                try
                {
                    return FindViewById<LinearLayout>(Resource.Id.Empty_Center_1_Layout);
                }
                catch (Exception e)
                {
                    EventManager.AddLog?.Invoke(e.StackTrace, LogsState.Server);
                    return null;
                }
            }
        }

        public TextView EmergancyLabel
        {
            get
            {
                try
                {
                    return FindViewById<TextView>(Resource.Id.EmergancyLabel);
                }
                catch (Exception e)
                {
                    EventManager.AddLog?.Invoke(e.StackTrace, LogsState.Server);
                    return null;
                }
            }
        }

        public TextView ReportLabel
        {
            get
            {
                try
                {
                    return FindViewById<TextView>(Resource.Id.ReportLabel);
                }
                catch (Exception e)
                {
                    EventManager.AddLog?.Invoke(e.StackTrace, LogsState.Server);
                    return null;
                }
            }
        }

        public TextView FirstAidLabel
        {
            get
            {
                try
                {
                    return FindViewById<TextView>(Resource.Id.FirstAidLabel);
                }
                catch (Exception e)
                {
                    EventManager.AddLog?.Invoke(e.StackTrace, LogsState.Server);
                    return null;
                }
            }
        }

        public TextView CheckInTimerLabel
        {
            get
            {
                try
                {
                    return FindViewById<TextView>(Resource.Id.CheckInTimerLabel);
                }
                catch (Exception e)
                {
                    EventManager.AddLog?.Invoke(e.StackTrace, LogsState.Server);
                    return null;
                }
            }
        }

        public TextView MinLabel
        {
            get
            {
                try
                {
                    return FindViewById<TextView>(Resource.Id.MinLabel);
                }
                catch (Exception e)
                {
                    EventManager.AddLog?.Invoke(e.StackTrace, LogsState.Server);
                    return null;
                }
            }
        }

        public TextView CloseLabel
        {
            get
            {
                try
                {
                    return FindViewById<TextView>(Resource.Id.CloseLabel);
                }
                catch (Exception e)
                {
                    EventManager.AddLog?.Invoke(e.StackTrace, LogsState.Server);
                    return null;
                }
            }
        }

        public TextView ResetLabel
        {
            get
            {
                try
                {
                    return FindViewById<TextView>(Resource.Id.ResetLabel);
                }
                catch (Exception e)
                {
                    EventManager.AddLog?.Invoke(e.StackTrace, LogsState.Server);
                    return null;
                }
            }
        }

        public TextView StartLabel
        {
            get
            {
                try
                {
                    return FindViewById<TextView>(Resource.Id.StartLabel);
                }
                catch (Exception e)
                {
                    EventManager.AddLog?.Invoke(e.StackTrace, LogsState.Server);
                    return null;
                }
            }
        }

        public FrameLayout FrameLW
        {
            get
            {
                try
                {
                    return FindViewById<FrameLayout>(Resource.Id.FrameLW);
                }
                catch (Exception e)
                {
                    EventManager.AddLog?.Invoke(e.StackTrace, LogsState.Server);
                    return null;
                }
            }
        }

        public LinearLayout Emergancy
        {
            get
            {
                try
                {
                    return FindViewById<LinearLayout>(Resource.Id.Emergancy);
                }
                catch (Exception e)
                {
                    EventManager.AddLog?.Invoke(e.StackTrace, LogsState.Server);
                    return null;
                }
            }
        }


        // Splits the second centre row between fire on the left and police on the right, half
        // each. The row itself is hidden only when both buttons are off. It returns the row's
        // weight for the panel total.
        public float SetCenter_2_RightLeft(bool stateLeft, bool stateRight)
        {
            var param_right = (Android.Widget.LinearLayout.LayoutParams)BtnPolice.LayoutParameters;
            var param = (Android.Widget.LinearLayout.LayoutParams)Empty_Center_2_Layout.LayoutParameters;
            var param_left = (Android.Widget.LinearLayout.LayoutParams)BtnFire.LayoutParameters;

            if (stateRight)
            {
                param_right.Weight = 0.5f;
            }
            else
            {
                param_right.Weight = 0f;
            }

            if (stateLeft)
            {
                param_left.Weight = 0.5f;
            }
            else
            {
                param_left.Weight = 0f;
            }

            // The 10 dp spacer is given width only when both buttons are shown, so a single
            // visible button has no gap beside it.
            param.Width = stateLeft & stateRight ? (int)(NavigationUi.Instance.DisplayDensity * 10f) : 0;
            float k = 0;
            if (!stateLeft && !stateRight)
            {
                k = SetCenter_2(false);
            }
            else
            {
                k = SetCenter_2(true);
            }
            Empty_Center_2_Layout.LayoutParameters = param;
            BtnFire.LayoutParameters = param_left;
            BtnPolice.LayoutParameters = param_right;

            return k;
        }
        // Splits the first centre row between first aid on the left and incident report on the
        // right. It follows the same rules as SetCenter_2_RightLeft.
        public float SetCenter_1_RightLeft(bool stateLeft, bool stateRight)
        {
            var param_right = (Android.Widget.LinearLayout.LayoutParams)BtnReport.LayoutParameters;
            var param = (Android.Widget.LinearLayout.LayoutParams)Empty_Center_1_Layout.LayoutParameters;
            var param_left = (Android.Widget.LinearLayout.LayoutParams)BtnFirstAid.LayoutParameters;

            if (stateRight)
            {
                param_right.Weight = 0.5f;
            }
            else
            {
                param_right.Weight = 0f;
            }

            if (stateLeft)
            {
                param_left.Weight = 0.5f;
            }
            else
            {
                param_left.Weight = 0f;
            }

            param.Width = stateLeft & stateRight ? (int)(NavigationUi.Instance.DisplayDensity * 10f) : 0;
            float k = 0;
            if (!stateLeft && !stateRight)
            {
                k = SetCenter_1(false);
            }
            else
            {
                k = SetCenter_1(true);
            }
            Empty_Center_1_Layout.LayoutParameters = param;
            BtnFirstAid.LayoutParameters = param_left;
            BtnReport.LayoutParameters = param_right;
            return k;
        }

        // Shows or hides the check-in timer row by giving it its original weight or 0. It returns
        // the weight it contributes to the panel total.
        public float SetLW(bool state)
        {
            LinearLayout.LayoutParams param = (LinearLayout.LayoutParams)FrameLW.LayoutParameters;
            // The XML weight is captured once, on the first call, before OverrideSize overwrites
            // it with -1. Every later call restores the row from this cached value. Resetting the
            // cache after the first layout pass would capture -1 instead.
            if (_lw_Weight == null)
            {
                _lw_Weight = param.Weight;
            }
            param.Weight = state ? (float)_lw_Weight : 0;
            FrameLW.LayoutParameters = param;
            return param.Weight;
        }

        // Shows or hides the push-to-talk row. It returns the weight it contributes, or 0 when
        // hidden.
        public float SetPTT(bool state)
        {
            var param = (Android.Widget.LinearLayout.LayoutParams)PTT.LayoutParameters;
            if (_top_1_Weight == null)
            {
                _top_1_Weight = param.Weight;
            }
            param.Weight = state ? (float)_top_1_Weight : 0;
            PTT.LayoutParameters = param;
            return param.Weight;
        }

        // Man-down, no-movement and shake each take a third of the controls row when enabled. The
        // row is hidden only when all three are off.
        public float SetControlls(bool mandown, bool nomovements, bool shake)
        {
            var param_s = (Android.Widget.LinearLayout.LayoutParams)Empty_Shake.LayoutParameters;
            var param_n = (Android.Widget.LinearLayout.LayoutParams)Empty_NoMovements.LayoutParameters;
            var param = (Android.Widget.LinearLayout.LayoutParams)BtnManDown.LayoutParameters;
            var param_right = (Android.Widget.LinearLayout.LayoutParams)BtnShake.LayoutParameters;
            var param_left = (Android.Widget.LinearLayout.LayoutParams)BtnNoMovements.LayoutParameters;
            if (mandown)
            {
                param.Weight = 0.33f;
            }
            else
            {
                param.Weight = 0;
            }
            if (nomovements)
            {
                param_left.Weight = 0.33f;
            }
            else
            {
                param_left.Weight = 0;
            }
            if (shake)
            {
                param_right.Weight = 0.33f;
            }
            else
            {
                param_right.Weight = 0;
            }



            // This spacer separates shake from man-down, so it gets width only when both are
            // shown.
            param_s.Width = shake & mandown ? (int)(NavigationUi.Instance.DisplayDensity * 10f) : 0;
            // The no-movement spacer gets width when no-movement is shown together with at least
            // one of the other two buttons.
            param_n.Width = (mandown | shake) & nomovements ? (int)(NavigationUi.Instance.DisplayDensity * 10f) : 0;
            float k = 0;
            if (!mandown && !nomovements && !shake)
            {
                k = SetControlls(false);
            }
            else
            {
                k = SetControlls(true);
            }
            BtnManDown.LayoutParameters = param;
            BtnNoMovements.LayoutParameters = param_left;
            BtnShake.LayoutParameters = param_right;

            Empty_NoMovements.LayoutParameters = param_n;
            Empty_Shake.LayoutParameters = param_s;
            return k;
        }
        // Shows or hides the whole controls row, using the weight cached on the first call.
        public float SetControlls(bool state)
        {
            LinearLayout.LayoutParams param = (LinearLayout.LayoutParams)Controlls.LayoutParameters;
            if (_controls_Weight == null)
            {
                _controls_Weight = param.Weight;
            }
            param.Weight = state ? (float)_controls_Weight : 0;
            Controlls.LayoutParameters = param;
            return param.Weight;
        }
        // Shows or hides the first centre row, using the weight cached on the first call.
        public float SetCenter_1(bool state)
        {
            LinearLayout.LayoutParams param = (LinearLayout.LayoutParams)Center_1.LayoutParameters;
            if (_center_1_Weight == null)
            {
                _center_1_Weight = param.Weight;
            }
            param.Weight = state ? (float)_center_1_Weight : 0;
            Center_1.LayoutParameters = param;
            return param.Weight;
        }
        // Shows or hides the second centre row, using the weight cached on the first call.
        public float SetCenter_2(bool state)
        {
            LinearLayout.LayoutParams param = (LinearLayout.LayoutParams)Center_2.LayoutParameters;
            if (_center_2_Weight == null)
            {
                _center_2_Weight = param.Weight;
            }
            param.Weight = state ? (float)_center_2_Weight : 0;
            Center_2.LayoutParameters = param;
            return param.Weight;
        }

        // Shows or hides the emergency row. It returns the weight it contributes, or 0 when
        // hidden.
        public float SetEmergancy(bool state)
        {
            LinearLayout.LayoutParams param = (LinearLayout.LayoutParams)Emergancy.LayoutParameters;
            if (_bot_1_Weight == null)
            {
                _bot_1_Weight = param.Weight;
            }
            param.Weight = state ? (float)_bot_1_Weight : 0;
            Emergancy.LayoutParameters = param;
            return param.Weight;
        }

        // These hold the layout's original weights, read lazily because the views only exist after
        // SetContentView. A null value means the weight has not been read yet.
        private float? _lw_Weight = null;
        private float? _top_1_Weight = null;
        private float? _controls_Weight = null;
        private float? _center_1_Weight = null;
        private float? _center_2_Weight = null;
        private float? _bot_1_Weight = null;
        #endregion



        /// <summary>
        /// This method will be called when the user will tap on allow or deny
        /// </summary>
        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                Console.WriteLine("OnRequestPermissionsResult");
                // Empty arrays happen when the request is interrupted. Results are also ignored
                // while the background service instance does not exist.
                if (permissions.Count() == 0 || grantResults.Count() == 0 || TRBOSOSService.Instance == null)
                {
                    return;
                }

                foreach (var item in AndroidBase.Permissions.PermissionsLocation)
                {
                    if (permissions.Contains(item))
                    {
                        if (grantResults[0] == Permission.Granted)
                        {
                            EventManager.LocationPermissionAction?.Invoke(true);
                            // When location is granted, location tracking restarts using the
                            // current location mode setting. When it is denied, tracking stops.
                            GartaRo.LocationService.Instance.ChechSettings(MainController.Instance.Settings.GetSetLocationModeType);
                        }
                        else
                        {
                            EventManager.LocationPermissionAction?.Invoke(false);
                            GartaRo.LocationService.Instance.Stop();
                        }
                        return;
                    }
                }
                foreach (var item in AndroidBase.Permissions.PermissionsAudio)
                {
                    if (permissions.Contains(item))
                    {
                        EventManager.MicPermision?.Invoke((grantResults[0] == Permission.Granted));

                        return;
                    }

                }
                foreach (var item in AndroidBase.Permissions.PermissionsCamera)
                {
                    if (permissions.Contains(item))
                    {
                        EventManager.CamPermision?.Invoke((grantResults[0] == Permission.Granted));
                        return;
                    }
                }
            });
        }

        protected GartaRo.SensorEventListener _accelerometerEventListener;

        protected Android.Hardware.Sensor AccelerometerSensor => SensorsManager?.GetDefaultSensor(Android.Hardware.SensorType.Accelerometer);
        protected Android.Hardware.SensorManager SensorsManager => NavigationUi.Instance.CurrentContext.GetSystemService(Context.SensorService) as Android.Hardware.SensorManager;

        // Listens to the accelerometer to track display rotation for monitor video. It does
        // nothing without a context or while no monitor session id is set (a value below 0).
        public void InitMonitor()
        {
            if (NavigationUi.Instance.CurrentContext == null || AppData.MonitorSessionId < 0)
            {
                return;
            }
            TryCatchMethod.ActionTryCatch(() =>
            {
                _accelerometerEventListener = new GartaRo.SensorEventListener()
                {
                    Context = NavigationUi.Instance.CurrentContext,
                    OnDisplayRotation = (int rotation) =>
                    {
                        DisplayRotation = rotation;
                    }
                };

                if (AccelerometerSensor != null)
                {
                    // SensorDelay.Ui keeps the update rate low, which is enough to detect
                    // rotation.
                    SensorsManager?.RegisterListener(_accelerometerEventListener, AccelerometerSensor, Android.Hardware.SensorDelay.Ui);
                }
            });
        }


        // Stops rotation tracking and raises the lock-screen event so the window settings are
        // re-applied once monitoring ends.
        public void UnregisterMonitor()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (AccelerometerSensor != null)
                {
                    SensorsManager?.UnregisterListener(_accelerometerEventListener);
                }
            });

            TryCatchMethod.ActionTryCatch(() =>
            {
                EventManager.ShowAppOnLockScreenyChanged?.Invoke();
            });

        }

        protected int _displayRotation = 0;
        public int DisplayRotation
        {
            get
            {
                return _displayRotation;
            }
            set
            {
                // The incoming rotation has 90 and 270 swapped before it is stored. SetOrientation
                // swaps them back for the rear camera, so the rear camera gets the raw sensor
                // value and the front camera gets the swapped one. For example, a sensor value of
                // 90 is stored as 270, sent as 90 for the rear camera and sent as 270 for the
                // mirrored front camera. Values 0 and 180 pass through unchanged.
                if (value == 90)
                    value = 270;
                else if (value == 270)
                    value = 90;

                // The video orientation is pushed to the SIP SDK only when the stored rotation
                // actually changes, so repeated accelerometer callbacks with the same rotation
                // cost nothing.
                if (_displayRotation != value)
                {
                    _displayRotation = value;
                    SetOrientation();
                }
            }
        }

        void SetOrientation()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                // The orientation matters only while a video monitor session is running (session
                // id above zero and the video call mode). Otherwise rotation changes are stored
                // but not sent.
                if (AppData.MonitorSessionId > 0 && AppData.MonitorType == CallMode.Video)
                {
                    int rotation = DisplayRotation;
                    // Mirror is true for the front camera. Only the non-mirrored case undoes the
                    // swap made in the DisplayRotation setter.
                    if (!Mirror)
                    {
                        if (rotation == 90)
                            rotation = 270;
                        else if (rotation == 270)
                            rotation = 90;
                    }
                    TRBOSOSService.Instance.Sip.PortSIPSDK.setVideoOrientation(rotation);
                }
            });
        }

        protected bool Mirror => MainController.Instance.IsFrontCamera(MainController.Instance.DeviceId);
        // Bound to the main looper so that delayed work posted from any thread runs on the UI
        // thread.
        private Handler _mHandler = new Handler(Looper.MainLooper);
    }

}
