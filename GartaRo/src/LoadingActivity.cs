/*
 * Acts as the launcher and splash screen that decides where the app goes at start-up. OnCreate
 * first switches the alternate LoadingActivityL component on or off, and may redirect to it or to
 * the home-app settings. It then either calls StartApp at once or, on API 31 and later, holds
 * drawing in OnPreDraw until AppReady reports that about 1.2 seconds have passed. StartApp reads
 * push and window extras into instance fields, checks Google Play services, hooks Firebase token
 * listeners and hands off to OpenNext. OpenNext runs the permission prompts, auto-connects through
 * StartService and OpenMain, or reopens the right screen with the saved extras.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Gms.Common;
using Android.Gms.Tasks;
using Android.Graphics;
using Android.Hardware;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidBase;
using AndroidX.AppCompat.App;
using AndroidX.Core.App;
using AndroidX.Core.Content;
using Firebase;
using Firebase.Iid;
using Firebase.Messaging;
using Java.Lang;
using PortSip;
using System;
using System.Linq;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using AlertDialog = AndroidX.AppCompat.App.AlertDialog;
using Class = Java.Lang.Class;
using Environment = Android.OS.Environment;
using File = Java.IO.File;
using Thread = System.Threading.Thread;
using Exception = System.Exception;
using Rect = Android.Graphics.Rect;
using Point = Android.Graphics.Point;
using Android.Gms.Extensions;

namespace GartaRo
{
    /// <summary>
    /// SingleTop means a new launch while this activity is on top goes to OnNewIntent instead of
    /// creating a second instance; ShowWhenLocked and TurnScreenOn let it appear over the lock
    /// screen.
    /// </summary>
    [Activity(MainLauncher = true, Exported = true, ShowWhenLocked = true, TurnScreenOn = true, LaunchMode = LaunchMode.SingleTop, Theme = "@style/MyThemeLoading", Icon = "@drawable/ico_android", ScreenOrientation = ScreenOrientation.User)]
    [IntentFilter(new[] {  Intent.ActionMain }, Categories = new[] { Intent.CategoryLauncher })]
    public class LoadingActivity : Activity, IOnCompleteListener, IOnSuccessListener, ViewTreeObserver.IOnPreDrawListener
    {
        // Holds the last GoogleApiAvailability result code. It stays -1 until CheckPlayServices or
        // CheckPlayServicesState runs, and is shared by every instance because it is static.
        public static int ResultCode = -1;
        // Set by the first OnCreate in the process, so the launcher component switching below runs
        // only once per process, not on every recreation.
        public static bool StartedApp = false;
        // Shared Play services status written by StartApp and refreshed by CheckPlayServicesState;
        // StartApp continues to OpenNext only when it equals Success.
        public static PlayServiceType PlayServiceStatus;
        protected View ContentApp;
        // Captured when the instance is constructed; AppReady measures the 1200 ms splash delay
        // from this moment.
        protected DateTime StartUp = AppData.DataTimeNow;
        // Window index to open, taken from the launch extras; -1 means none, and only values of 0
        // or more are forwarded.
        int _window = -1;
        string _Id;
        string _title;
        string _body;
        protected bool _appReady = false;
        // Picks which loading screen to start. For example, if LoadingActivity's component has
        // been disabled in the package manager, LoadingMain returns false and the intent targets
        // LoadingActivityL instead.
        public static Intent GetLoadingIntent(Context context)
        {
            var _intent = new Intent(context, typeof(LoadingActivity));
            if (!LoadingMain(context))
                _intent = new Intent(context, typeof(LoadingActivityL));

            return _intent;
        }
        public static bool LoadingMain(Context context)
        {
            // Defaults to true, so the normal LoadingActivity is used whenever the package-manager
            // lookup fails.
            bool returVal = true;
            TryCatchMethod.ActionTryCatch(() =>
            {
                var p = context.PackageManager;
                var name = Class.FromType(typeof(LoadingActivity)).Name;
                ComponentName componentName = new ComponentName(context, name);
                if (p.GetComponentEnabledSetting(componentName) == ComponentEnabledState.Disabled)
                {
                    returVal = false;
                }
            });
            return returVal;
        }
        // Firebase success callback for the instance-id task registered in StartApp. It reads the
        // token through Java reflection (getToken) so it does not depend on the result's concrete
        // type. If reflection fails, token stays empty and AddToken is still called with the empty
        // string.
        public void OnSuccess(Java.Lang.Object result)
        {
            string token = string.Empty;
            TryCatchMethod.ActionTryCatch(() => {
                token = result.Class.GetMethod("getToken").Invoke(result).ToString();
            });
            TryCatchMethod.ActionTryCatch(() => {
                MainController.Instance.AddToken(token);
            });
        }
        // Async void, so its errors cannot reach the caller; they are caught here and logged at
        // Info level. It fetches the same instance id as the listeners in StartApp, so
        // MainController.AddToken can be reached from both paths in one start.
        protected async void AddListener()
        {
            try
            {
                var instanceIdResult = await FirebaseInstanceId.Instance.GetInstanceId().AsAsync<IInstanceIdResult>();
                var token = instanceIdResult.Token;

                MainController.Instance.AddToken(token);
            }
            catch (System.Exception ex)
            {
                var error = ex.Message;
                var message = $"Add Listener error={error}";
                EventManager.AddLog?.Invoke(message, LogsState.Info);
            }
        }
        // Completion callback for the same task; only failures are acted on, by logging the task's
        // exception message as an error.
        public void OnComplete(Android.Gms.Tasks.Task task)
        {
            TryCatchMethod.ActionTryCatch(() => {
                if (!task.IsSuccessful)
                {
                    var exception = task.Exception.Message;
                    var message = $"OnComplete error={exception}";
                    EventManager.AddLog?.Invoke(message, LogsState.Error);
                }
            });
        }
        // Used only below API 21, from OnCreate. Inflates the progress layout and creates an
        // AlertDialog with the custom AppCompat dialog theme.
        protected void InitOldApi()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                var inflater = LayoutInflater.From(this);
                var view = inflater.Inflate(Resource.Layout.activity_dialog_progress, null);
                var custom_theme = Resource.Style.AppCompatCustomDialog;
                var builder = new AlertDialog.Builder(this, custom_theme);
                builder.SetView(view);
                builder.Create();
            });
        }
        // Returns Success when Play services are available. Otherwise it always leads to OpenNext,
        // either at once or after the error dialog closes, and returns Disable or None. StartApp
        // calls OpenNext itself only on Success, so this is the path to the next screen when Play
        // services are not ready.
        public PlayServiceType CheckPlayServices(Activity activity)
        {
            PlayServiceType result = PlayServiceType.None;
            TryCatchMethod.ActionTryCatch(() =>
            {
                GoogleApiAvailability googleApiAvailability = GoogleApiAvailability.Instance;
                ResultCode = googleApiAvailability.IsGooglePlayServicesAvailable(activity);
                // The store repair dialog is offered only when the app was installed from the Play
                // Store installer package; sideloaded installs skip straight to OpenNext.
                var installer = this.PackageManager.GetInstallerPackageName(this.ApplicationContext.PackageName);
                bool installerValid = false;
                if (!string.IsNullOrEmpty(installer) && installer.Equals("com.android.vending", StringComparison.OrdinalIgnoreCase))
                {
                    installerValid = true;
                }

                if (ResultCode != ConnectionResult.Success)
                {
                    var fixConnection = false;
                    var disableConnection = false;
                    var missingConnection = false;
                    // Only the update-required and updating cases set disableConnection, which
                    // turns into PlayServiceType.Disable. ServiceDisabled allows the repair dialog
                    // but still returns None, and missing or invalid services are only flagged
                    // without a dialog.
                    switch (ResultCode)
                    {
                        case ConnectionResult.ServiceVersionUpdateRequired:
                            fixConnection = true;
                            disableConnection = true;
                            break;
                        case ConnectionResult.ServiceUpdating:
                            fixConnection = true;
                            disableConnection = true;
                            break;
                        case ConnectionResult.ServiceDisabled:
                            fixConnection = true;
                            break;
                        case ConnectionResult.ServiceMissing:
                            missingConnection = true;
                            break;
                        case ConnectionResult.ServiceInvalid:
                            missingConnection = true;
                            break;
                    }

                    // Example: ServiceVersionUpdateRequired on a Play Store install with a
                    // resolvable error shows the dialog and returns Disable. ServiceMissing gets
                    // no dialog, calls OpenNext immediately and returns None.
                    if (googleApiAvailability.IsUserResolvableError(ResultCode) && fixConnection && installerValid)
                    {
                        var dialog = googleApiAvailability.GetErrorDialog(activity, ResultCode, 9000);
                        // KeyPress can fire more than once per dialog, and cancel is followed by
                        // dismiss, so the flag lets OpenNext run only once for this dialog.
                        bool nextOpened = false;
                        Action openNextOnce = () => { if (!nextOpened) { nextOpened = true; OpenNext(); } };
                        dialog.DismissEvent += (object sender, EventArgs e) => openNextOnce();
                        dialog.KeyPress += (object sender, DialogKeyEventArgs e) => openNextOnce();
                        dialog.CancelEvent += (object sender, EventArgs e) => openNextOnce();
                        dialog.Show();
                    }
                    else
                    {
                        OpenNext();
                    }
                    // Runs right after Show, before the user answers, so the result reflects the
                    // error code and not the dialog outcome.
                    result = disableConnection ? PlayServiceType.Disable : PlayServiceType.None;
                }
                else result = PlayServiceType.Success;
            });
            return result;
        }
        // Static re-check for other screens. It queries Google Play services only while the stored
        // status is not Success, so once Success is reached it never changes here. Update-required
        // or updating becomes Disable; every other failure, including ServiceDisabled, becomes
        // None.
        public static void CheckPlayServicesState(Activity activity)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (PlayServiceStatus != PlayServiceType.Success)
                {
                    var fixConnection = false;
                    GoogleApiAvailability googleApiAvailability = GoogleApiAvailability.Instance;
                    ResultCode = googleApiAvailability.IsGooglePlayServicesAvailable(activity);

                    if (ResultCode != ConnectionResult.Success)
                    {
                        switch (ResultCode)
                        {
                            case ConnectionResult.ServiceVersionUpdateRequired:
                                fixConnection = true;
                                break;
                            case ConnectionResult.ServiceUpdating:
                                fixConnection = true;
                                break;
                            case ConnectionResult.ServiceDisabled:
                                fixConnection = false;
                                break;
                        }
                        PlayServiceStatus = fixConnection ? PlayServiceType.Disable : PlayServiceType.None;
                    }
                    else
                    {
                        PlayServiceStatus = PlayServiceType.Success;
                    }
                }
            });
        }
        // Returns true if the permission check itself fails, so a failed check is treated as
        // granted.
        protected bool CheckPermission(string permission)
        {
            bool resultVal = true;
            TryCatchMethod.ActionTryCatch(() =>
            {
                var result = ContextCompat.CheckSelfPermission(this, permission);
                resultVal = (result == Permission.Granted);
            });
            return resultVal;
        }
        // If the system says a rationale should be shown, only a toast appears. Otherwise
        // WriteExternalStorage is requested with request code 1, which OnRequestPermissionsResult
        // sends to OpenNext(true).
        protected void requestPermission(string permission)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (ActivityCompat.ShouldShowRequestPermissionRationale(this, permission))
                {
                    Toast.MakeText(this, "Write External Storage permission allows us to do store images. Please allow this permission in App Settings.", ToastLength.Long).Show();
                }
                else
                {
                    ActivityCompat.RequestPermissions(this, new string[] { Android.Manifest.Permission.WriteExternalStorage }, 1);
                }
            });
        }
        // Used by the auto-connect branch of OpenNext, so a running background service and its
        // process are torn down before MainController is re-initialised and StartService starts it
        // again.
        protected void StopService()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                MainController.Instance.ServiceConnect.StopServiceTRBO();
                MainController.Instance.ServiceConnect.KillProcessTRBO();
            });
        }
        // Request code 2000 re-runs GetAllPermission, which either asks for the next missing
        // permission or, once all are granted, calls OpenNext(true). Any other code continues with
        // OpenNext(true) whether or not the permission was granted.
        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults)
        {
            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
            TryCatchMethod.ActionTryCatch(() => {
                if (requestCode == 2000)
                {
                    GetAllPermission();
                }
                else
                {
                    OpenNext(true);
                }
            });
        }
        // Called with bg true when the user accepts the location dialog on API 29+ (below R
        // targets), and false otherwise. If the beacon location permission is missing it is
        // requested; otherwise the flow moves on to GetAllPermission.
        protected void LocationPermission(bool bg)
        {
            TryCatchMethod.ActionTryCatch(() => {
                if (!NavigationUi.Instance.LocationPermissionBeacons)
                {
                    NavigationUi.Instance.GetLocationPermission(bg);
                }
                else
                {
                    GetAllPermission();
                }
                
            });
        }
        // Gate used by OpenNext. It returns false whenever background location is not yet granted,
        // after starting a dialog or request whose callbacks resume the flow through
        // LocationPermission, GetAllPermission and OpenNext(true). When background location is
        // present, it returns NavigationUi's all-permissions result.
        protected bool GetPermission()
        {
            bool res = true;
            TryCatchMethod.ActionTryCatch(() => {
                if (!NavigationUi.Instance.LocationPermissionBg)
                {
                    Action<bool> locationPermissionAllow = (value) => LocationPermission(value);
                    var message2 = Localize.CurrentLanguage.LocationPermition;
                    // Q is API 29; on older releases no explanation dialog is shown and the
                    // non-background location request runs directly.
                    var release = (int)Build.VERSION.SdkInt >= (int)BuildVersionCodes.Q;
                    if (release)
                    {
                        // When the target version is R (API 30) or later, the positive button
                        // opens the app details settings with the extra path text instead of
                        // requesting in-app. Cancel still falls back to LocationPermission(false).
                        var go10 = (int)MainController.Instance.TargetVersion >= (int)BuildVersionCodes.R;
                        if (go10)
                        {
                            message2 = message2 + "\n\n" + Localize.CurrentLanguage.LocationPermitionPath;
                            MainController.Instance.ShowDialogOkNo(message2, () => NavigationUi.Instance.ShowApplicationDetailsSettings(),
                                                                      Localize.CurrentLanguage.Location,
                                                                      Localize.CurrentLanguage.Settings.ToUpper(),
                                                                      Localize.CurrentLanguage.Cancel.ToUpper(),
                                                                                                 () => locationPermissionAllow(false));
                        }
                        else
                        {
                            MainController.Instance.ShowDialogOkNo(message2, () => locationPermissionAllow(true),
                                                                      Localize.CurrentLanguage.Location,
                                                                      Localize.CurrentLanguage.Ok.ToUpper(),
                                                                      Localize.CurrentLanguage.Cancel.ToUpper(),
                                                                                                 () => locationPermissionAllow(false));

                        }
                    }
                    else
                    {
                        locationPermissionAllow(false);
                    }
                    res = false;
                }
                else res = NavigationUi.Instance.GetALLPermission();
            });
            return res;
        }
        // Continues to OpenNext(true) only when every permission is granted; otherwise it does
        // nothing here and waits for the next permission result callback.
        public void GetAllPermission()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                var all = NavigationUi.Instance.GetALLPermission();
                if (all)
                {
                    OpenNext(true);
                }
                
            });
        }
        // The splash never stays in the back stack. If it was brought to the front of an existing
        // task it finishes alone; on API 16+ it otherwise calls FinishAffinity, which also closes
        // the activities below it with the same affinity in this task.
        protected override void OnStop()
        {
            base.OnStop();
            TryCatchMethod.ActionTryCatch(() =>
            {
                if ((Intent.Flags & ActivityFlags.BroughtToFront) != 0)
                {
                    this.Finish();
                }
                else if ((int)Build.VERSION.SdkInt >= 16)
                {
                    this.FinishAffinity();
                }
                else
                {
                    this.Finish();
                }
            });
        }
        protected override void OnPause()
        {
            base.OnPause();
        }
        // Reapplies the bar colours each time the activity becomes visible again.
        protected override void OnResume()
        {
            base.OnResume();
            SetStatusBarColor();
        }
        // Sets the status bar and navigation bar to the mainBackground colour. The inner try keeps
        // a status bar failure from skipping the navigation bar colour.
        protected void SetStatusBarColor()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                var colorCode = ContextCompat.GetColor(this, Resource.Color.mainBackground);

                var colorStatus = new Color(colorCode);
                TryCatchMethod.ActionTryCatch(() =>
                {
                    if ((int)Build.VERSION.SdkInt >= 21)
                    {
                        Window.SetStatusBarColor(colorStatus);
                    }
                });
                SetNavigationBarColor(colorStatus);
            });
        }
        public void SetNavigationBarColor(Color color)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                // Window bar colours exist only from API 21 (Lollipop); earlier versions leave the
                // bars unchanged.
                if ((int)Build.VERSION.SdkInt >= 21)
                {
                    Window.SetNavigationBarColor(color);
                }
            });
        }
        // Fills static AppData hardware flags. Only the first display is measured. The device
        // counts as a tablet if that display is wider than tall or the screen layout is large or
        // larger. For example, 1280x800 gives X > Y, so IsTablet is true and HasDisplay becomes
        // true even without a camera.
        public static void GetHarwareInfo(Context context)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                AppData.HasCamera = AndroidBase.CameraDetect.CheckCameraHardware(context);
                var displayManager = (Android.Hardware.Display.DisplayManager)context.GetSystemService(Context.DisplayService);
                var displayList = displayManager.GetDisplays();
                if (displayList.Length > 0)
                {
                    var display = displayList[0];
                    Point point = new Point();
                    display.GetSize(point);
                    AppData.IsTablet = point.X > point.Y || IsTablet(Android.App.Application.Context);
                    AppData.HasDisplay = AppData.HasCamera || AppData.IsTablet;
                }
            });
        }
        public static bool IsTablet(Context context)
        {
            bool res=false;
            TryCatchMethod.ActionTryCatch(() =>
            {
                // Masks out the size bits of ScreenLayout and compares them with SizeLarge, so
                // Large and XLarge screens return true and Small or Normal return false; a failure
                // returns false.
                res = (context.Resources.Configuration.ScreenLayout & Android.Content.Res.ScreenLayout.SizeMask) >= Android.Content.Res.ScreenLayout.SizeLarge;
            });
            return res;
        }
        // Queries the default light sensor from the application-wide SensorManager.
        public void LightSensor()
        {
            TryCatchMethod.ActionTryCatch(() => {
                var sensorManager = (SensorManager)Android.App.Application.Context.GetSystemService(Context.SensorService);
                var sensor = sensorManager.GetDefaultSensor(SensorType.Light);

            });
        }
        // Checks the proximity sensor system feature first, so the sensor lookups run only on
        // devices that report one.
        public static void HasProximity()
        {
            TryCatchMethod.ActionTryCatch(() => {
                var p = Android.App.Application.Context.PackageManager;
                if (p.HasSystemFeature(PackageManager.FeatureSensorProximity))
                {
                    var sensorManager = (SensorManager)Android.App.Application.Context.GetSystemService(Context.SensorService);
                    var sensor = sensorManager.GetDefaultSensor(SensorType.Light);
                    var d1 = sensorManager.GetDefaultSensor(SensorType.Proximity);
                    var d3 = sensorManager.GetDefaultSensor(SensorType.Accelerometer);
                }
            });
        }
        protected override void OnPostCreate(Bundle savedInstanceState)
        {
            Console.WriteLine("OnPostCreate");
            base.OnPostCreate(savedInstanceState);
        }
        // False here, so OnCreate performs the launcher component switching; a subclass returning
        // true skips that block.
        protected virtual bool LauncherApp { get { return false; } }
        // With SingleTop, a relaunch reuses this instance and re-runs the whole OnCreate sequence.
        // base.OnNewIntent does not replace the activity's Intent, so StartApp still reads the
        // extras and flags of the intent this activity was created with.
        protected override void OnNewIntent(Intent intent)
        {
            base.OnNewIntent(intent);
            TryCatchMethod.ActionTryCatch(() =>
            {
                OnCreate(null);
            });

        }
        protected override void OnSaveInstanceState(Bundle outState)
        {
            base.OnSaveInstanceState(outState);
        }
        protected override void OnCreate(Bundle savedInstanceState)
        {
            Console.WriteLine("OnCreate");
            base.OnCreate(savedInstanceState);

            var p = this.PackageManager;
            if (!LauncherApp)
            {
                PttButtonReceiver.SetDeviceInfo(NavigationUi.Instance.ScreenWidth(this), NavigationUi.Instance.ScreenHeight(this));

                // LoadingActivityL is the component that gets switched; DontKillApp applies the
                // change without stopping the running process.
                var nameDisable = Class.FromType(typeof(LoadingActivityL)).Name;
                var nameEnable = Class.FromType(typeof(LoadingActivity)).Name;
                ComponentName componentName = new ComponentName(this, nameDisable);
                ComponentName componentName2 = new ComponentName(this, nameEnable);
                // Used as a launcher on devices where AppData.DisplayEnable_160_120 is set and the
                // other AppData device flag is not. On the first pass the alternate component is
                // enabled and started with the HOME and DEFAULT categories, and this instance
                // returns before StartApp runs. Every other device disables that component once.
                if (AppData.DisplayEnable_160_120 && !AppData.RuggearRG190)
                {
                    if (!StartedApp)
                    {
                        StartedApp = true;
                        p.SetComponentEnabledSetting(componentName, ComponentEnabledState.Enabled, ComponentEnableOption.DontKillApp);
                        Intent intent = new Intent();
                        intent = new Intent(this.ApplicationContext, typeof(LoadingActivityL));
                        intent.SetFlags(ActivityFlags.NewDocument);
                        intent.AddCategory(Intent.CategoryHome);
                        intent.AddCategory(Intent.CategoryDefault);
                        this.StartActivity(intent);
                        return;
                    }
                }
                else {
                    if (!StartedApp)
                    {
                        StartedApp = true;
                        p.SetComponentEnabledSetting(componentName, ComponentEnabledState.Disabled, ComponentEnableOption.DontKillApp);
                    }
                }
            }
            try
            {
                // For the same device condition, the default HOME handler is resolved. If it
                // belongs to another package, the user is prompted to open home settings and
                // OnCreate returns, so StartApp never runs for this launch. The empty catch lets a
                // failed lookup, such as no resolved activity, fall through to the normal start.
                if (AppData.DisplayEnable_160_120 && !AppData.RuggearRG190)
                {
                    var intent = new Intent(Intent.ActionMain);
                    intent.AddCategory(Intent.CategoryHome);
                    var res = p.ResolveActivity(intent, PackageInfoFlags.MatchDefaultOnly);
                    var packageName = res.ActivityInfo.PackageName;
                    if (!string.IsNullOrEmpty(packageName) && !packageName.Contains("com.trbonet.android", StringComparison.OrdinalIgnoreCase))
                    {
                        System.Action actionOk = () =>
                        {
                            Intent intentSettings = new Intent(Android.Provider.Settings.ActionHomeSettings);
                            StartActivity(intentSettings);
                        };
                        NavigationUi.Instance.CurrentContext = this;
                        MainController.Instance.ShowDialogOk(Localize.CurrentLanguage.SetDefaultApp, actionOk, "TRBOnet Mobile", Localize.CurrentLanguage.Settings.ToUpper());
                        return;
                    }
                }
            }
            catch { }

            TryCatchMethod.ActionTryCatch(() =>
            {
                AndroidFileManager.APP_TAG = "TRBOnetMobile";
                AndroidFileManager.FileProviderString = "com.trbonet.mobile.fileProvider";
                // Set only if it is still empty, so an application context stored earlier in the
                // process is kept.
                if (BaseContextApp.AppContext == null) BaseContextApp.AppContext = this.ApplicationContext;
                if ((int)Build.VERSION.SdkInt < 21)
                {
                    InitOldApi();
                }
            });

            base.OnCreate(savedInstanceState);
            // On API 31+ the splash stays until AppReady turns true: OnPreDraw blocks drawing and
            // then calls StartApp itself. Older versions, or a start after the 1200 ms delay has
            // already passed, start at once.
            if ((int)Build.VERSION.SdkInt >= 31 && !AppReady)
            {
                ContentApp = FindViewById(Android.Resource.Id.Content);
                ContentApp.ViewTreeObserver.AddOnPreDrawListener(this);
            }
            else StartApp();
            
            // Notification channels are created on every OnCreate that reaches this point, after
            // the start path has been chosen.
            TryCatchMethod.ActionTryCatch(() => {
                FireBaseNotification.CreateNotificationChannels(this.ApplicationContext);
            });
        }
        // Main start-up sequence, reached from OnCreate or OnPreDraw. The extras copied into the
        // fields here are later forwarded by OpenNext or OpenMain. Each extras read has its own
        // try, so a missing push title does not stop the window id or RestartApp flag from being
        // read.
        protected void StartApp()
        {
            Console.WriteLine("StartApp");
            GetHarwareInfo(this.ApplicationContext);
            bool restart = false;
            TryCatchMethod.ActionTryCatch(() => {
                if (Intent.Extras != null)
                {
                    TryCatchMethod.ActionTryCatch(() => {
                        _title = Intent.Extras.GetString("ExtraPushTitle");
                        _body = Intent.Extras.GetString("ExtraPushBody");
                    });
                    TryCatchMethod.ActionTryCatch(() => {
                        _Id = Intent.Extras.GetString(AppActivity.ExtraId);
                        _window = Intent.Extras.GetInt(AppActivity.ExtraParam, -1);
                    });
                    TryCatchMethod.ActionTryCatch(() => {
                        restart = Intent.Extras.GetBoolean("RestartApp");
                    });
                }
                Window.AddFlags(Android.Views.WindowManagerFlags.DrawsSystemBarBackgrounds);
                Window.ClearFlags(Android.Views.WindowManagerFlags.Fullscreen);
                Window.ClearFlags(Android.Views.WindowManagerFlags.TranslucentStatus);
            });
            SetStatusBarColor();
            TryCatchMethod.ActionTryCatch(() => {
                // If the app was only brought back to the front and this is not a restart, nothing
                // is re-run. Pending extras go to the existing main activity through OpenByIntent,
                // and this screen finishes. Without extras it just finishes and reveals the
                // existing task.
                if (!restart)
                {
                    if ((Intent.Flags & ActivityFlags.BroughtToFront) != 0)
                    {
                        MainController.Instance?.Init(false);
                        Intent intent = new Intent();
                        intent = new Intent(this.ApplicationContext, typeof(AppActivity));
                        intent.SetFlags(ActivityFlags.NewDocument);
                        Bundle extras = new Bundle();
                        bool hasExtra = false;

                        TryCatchMethod.ActionTryCatch(() =>
                        {
                            if (!string.IsNullOrEmpty(_title) && !string.IsNullOrEmpty(_body))
                            {
                                hasExtra = true;
                                extras.PutString("ExtraPushTitle", _title);
                                extras.PutString("ExtraPushBody", _body);
                            }
                        });
                        TryCatchMethod.ActionTryCatch(() =>
                        {
                            if (_window >= 0) { hasExtra = true; extras.PutInt(AppActivity.ExtraParam, _window); }
                            if (!string.IsNullOrEmpty(_Id)) { hasExtra = true; extras.PutString(AppActivity.ExtraId, _Id); }
                        });
                        if (hasExtra)
                        {
                            intent.PutExtras(extras);
                            NavigationUi.Instance.AppActivityMain.OpenByIntent(intent, true);
                        }
                        this.Finish();
                        return;
                    }
                }
                TryCatchMethod.ActionTryCatch(() =>
                {
                    // Non-success results already lead to OpenNext inside CheckPlayServices, which
                    // is why OpenNext below is called only for Success.
                    PlayServiceStatus = CheckPlayServices(this);
                });

                if (PlayServiceStatus == PlayServiceType.Success)
                {
                    FirebaseApp.InitializeApp(this);
                    // A cached token is written only when none is stored yet. An empty token
                    // deletes the instance id, which makes Firebase issue a new one, later
                    // delivered through AddListener or OnSuccess.
                    if (string.IsNullOrEmpty(DataValues.Instance.TokenValue))
                    {
                        TryCatchMethod.ActionTryCatch(() => {
                            var instance = FirebaseInstanceId.Instance;
                            var token = instance?.Token;

                            if (!string.IsNullOrEmpty(token))
                            {
                                MainController.Instance.AddedDeviceToken = true;
                                DataValues.Instance.TokenValue = token;
                            }
                            else
                            {
                                FirebaseInstanceId.Instance?.DeleteInstanceId();
                            }
                        });
                    }
                    AddListener();
                    TryCatchMethod.ActionTryCatch(() => {

                        FirebaseApp.InitializeApp(this);
                        if (FirebaseInstanceId.Instance != null)
                        {
                            var fisTask = FirebaseInstanceId.Instance.GetInstanceId();
                            if (fisTask != null)
                            {
                                // This activity is both success and completion listener: OnSuccess
                                // forwards the token and OnComplete logs a failure.
                                fisTask.AddOnSuccessListener(this);
                                fisTask.AddOnCompleteListener(this);
                            }
                        }
                    });

                }
                if (PlayServiceStatus == PlayServiceType.Success)
                {
                    OpenNext(false, restart);
                }
            });
            
        }
        // The check and follow-up run through AndroidBase.MainThread.Work. If the background
        // service already runs, group data is reloaded, the server connection is started and
        // OpenMain runs at once. Otherwise the service is registered and ConnectionServer is
        // attached to ServiceConnected after clearing earlier handlers, so only this handler runs.
        public void StartService()
        {
            TryCatchMethod.ActionTryCatch(() => {
                AndroidBase.MainThread.Work(() =>
                {
                    if (MainController.Instance.ServiceConnect.IsServiceRunning(this.ApplicationContext))
                    {
                        AppData.SIPRegistered = false;
                        MessageParser.Instance.ReadHomeGroup();
                        MessageParser.Instance.ReadDataGroups();
                        MainController.Instance.ConnectToServer(RedundancyConnection.IpAdressValue);
                        OpenMain();
                    }
                    else
                    {
                        MainController.Instance.ServiceConnect.RegisterService(this.ApplicationContext);
                        MainController.Instance.ServiceConnect.ServiceConnected = null;
                        MainController.Instance.ServiceConnect.ServiceConnected += ConnectionServer;
                    }
                });
            });
        }
        // Runs when the service connects. It clears ServiceConnected first so a later connection
        // does not call it again, then starts the service, connects to the stored server address
        // and opens the main screen.
        protected void ConnectionServer()
        {
            TryCatchMethod.ActionTryCatch(() => {
                MainController.Instance.ServiceConnect.ServiceConnected = null;
                MainController.Instance.ServiceConnect.StartServiceParam(ServiceConnectionParamType.StartService);
                MainController.Instance.ConnectToServer(RedundancyConnection.IpAdressValue);
                OpenMain();
            });
        }
        // Starts AppActivity with any pending push or window extras and then resets the fields to
        // their empty values (window -1). Later starts therefore do not reopen the same
        // notification target. The fade transition replaces the default one, and this screen
        // finishes.
        protected void OpenMain()
        {
            TryCatchMethod.ActionTryCatch(() => {
                Intent intent = new Intent();
                intent = new Intent(this.ApplicationContext, typeof(AppActivity));
                intent.SetFlags(ActivityFlags.NewDocument);
                Bundle extras = new Bundle();
                bool hasExtra = false;
                TryCatchMethod.ActionTryCatch(() =>
                {
                    if (!string.IsNullOrEmpty(_title) && !string.IsNullOrEmpty(_body))
                    {
                        hasExtra = true;
                        extras.PutString("ExtraPushTitle", _title);
                        extras.PutString("ExtraPushBody", _body);
                    }
                });
                TryCatchMethod.ActionTryCatch(() =>
                {
                    if (_window >= 0) { hasExtra = true; extras.PutInt(AppActivity.ExtraParam, _window); }
                    if (!string.IsNullOrEmpty(_Id)) { hasExtra = true; extras.PutString(AppActivity.ExtraId, _Id); }
                });
                if (hasExtra) intent.PutExtras(extras);
                _title = string.Empty;
                _body = string.Empty;
                _window = -1;
                _Id = string.Empty;
                this.StartActivity(intent);
                OverridePendingTransition(Resource.Animation.fade_in, Resource.Animation.fade_out);
                this.Finish();
            });
        }

        // Routes to the next screen. The fields are cleared only when they produced extras, and
        // the extras travel in the intent built here. When the current screen is absent or a
        // loading screen, the permission gate runs unless restart or permissionChech is true.
        // Auto-connect then starts the service and returns without starting the intent; otherwise
        // login opens. If another screen is current, the same screen type is reopened, or
        // AppActivity when none of those types match.
        protected void OpenNext(bool permissionChech = false, bool restart = false)
        {
            Console.WriteLine("OpenNext");
            Intent intent = new Intent();

            TryCatchMethod.ActionTryCatch(() => {
                if (MainController.Instance != null)
                {
                    MainController.Instance.UpdateAppController.ChechVersion(this.ApplicationContext.PackageName);
                }
            });


            Bundle extras = new Bundle();
            bool hasExtra = false;
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (!string.IsNullOrEmpty(_title) && !string.IsNullOrEmpty(_body))
                {
                    hasExtra = true;
                    extras.PutString("ExtraPushTitle", _title);
                    extras.PutString("ExtraPushBody", _body);
                }
            });
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (_window >= 0) { hasExtra = true; extras.PutInt(AppActivity.ExtraParam, _window); }
                if (!string.IsNullOrEmpty(_Id)) { hasExtra = true; extras.PutString(AppActivity.ExtraId, _Id); }
            });
            if (hasExtra)
            {
                intent.PutExtras(extras);
                _title = string.Empty;
                _body = string.Empty;
                _window = -1;
                _Id = string.Empty;
            }
            TryCatchMethod.ActionTryCatch(() => {
                // A missing service instance, no current activity, or a current loading screen all
                // mean a fresh start. Login, server list and QR screens are reopened as they are.
                // Any other screen means the main UI is already running.
                if ((TRBOnetMobileService.Instance == null) || NavigationUi.Instance.CurrentActivity == null || (NavigationUi.Instance.CurrentActivity.GetType().Equals(typeof(LoadingActivity)))
                ||(NavigationUi.Instance.CurrentActivity.GetType().Equals(typeof(LoadingActivityL))))
                {
                    TryCatchMethod.ActionTryCatch(() => {
                        if(TRBOnetMobileService.Instance == null)
                        {
                            NavigationUi.Instance?.AppActivityMain?.Finish();
                        }
                    });
                    NavigationUi.Instance.CurrentActivity = this;
                    NavigationUi.Instance.CurrentContext = this;
                    // Returns when GetPermission starts a dialog or request; the permission
                    // callbacks later call OpenNext(true), which skips this gate and continues.
                    if (!restart && !permissionChech && !GetPermission()) return;
                    // Loads the stored server list only when none is enabled yet.
                    if (!(RedundancyConnection.GetEnabledServers > 0))
                    {
                        MessageParser.Instance.ReadAllServers();
                    }
                    // The auto-connect path has no intent to start: StartService later calls
                    // OpenMain, directly or through ConnectionServer, which opens AppActivity and
                    // finishes this screen.
                    if (DataValues.Instance.AutoConnect)
                    {
                        StopService();
                        NavigationUi.Instance.CurrentActivity = this;
                        NavigationUi.Instance.CurrentContext = this;
                        NotificationController.Instance.InternetProblemShow(false);
                        MainController.Instance.Init(true);
                        NotificationController.Instance.ClearAll();
                        SetStatusBarColor();
                        AppActivity.CurrentWindow = null;
                        StartService();
                        MessageParser.Instance.Read();
                        DataValues.Instance.AutoConnect = true;
                        DataValues.Instance.AutoStart = true;
                        AppData.LoginActive = false;
                        return;
                    }
                    else
                    {
                        intent.SetClass(this.ApplicationContext, typeof(LoginActivity));
                        intent.SetFlags(ActivityFlags.NewDocument);
                    }
                }
                else if (NavigationUi.Instance.CurrentActivity.GetType().Equals(typeof(LoginActivity)))
                {
                    intent.SetClass(this.ApplicationContext, typeof(LoginActivity));
                }
                else if (NavigationUi.Instance.CurrentActivity.GetType().Equals(typeof(IpServersActivity)))
                {
                    intent.SetClass(this.ApplicationContext, typeof(IpServersActivity));
                }
                else if(NavigationUi.Instance.CurrentActivity.GetType().Equals(typeof(ActivityQR)))
                {
                    intent.SetClass(this.ApplicationContext, typeof(ActivityQR));
                }
                else
                {
                    // If the main activity already exists, it is reused: extras are passed to it,
                    // or the radio view opens, and no new activity is started.
                    if(NavigationUi.Instance.AppActivityMain != null)
                    {
                        if(hasExtra) NavigationUi.Instance.AppActivityMain.OpenByIntent(intent, true);
                        else MainController.Instance.OpenRadio();
                        return;
                    }
                    MainController.Instance.Init(false);
                    intent.SetClass(this.ApplicationContext, typeof(AppActivity));
                    intent.SetFlags(ActivityFlags.NewDocument);
                }
                SetStatusBarColor();
                this.StartActivity(intent);
                OverridePendingTransition(Resource.Animation.fade_in, Resource.Animation.fade_out);
            });
        }
        // Turns true once more than 1200 ms have passed since StartUp and then stays cached. For
        // example, 800 ms after construction it returns false; at 1300 ms it returns true and
        // every later read returns true without re-measuring.
        protected bool AppReady
        {
            get
            {
                if (_appReady) return true;
                else
                {
                    _appReady = (AppData.DataTimeNow - StartUp).TotalMilliseconds > 1200;
                    return _appReady;
                }
            }
        }
        // Pre-draw hook used on API 31+. Returning false cancels the current frame, so the splash
        // theme stays visible. Once AppReady is true, the listener is removed before StartApp so
        // it cannot fire again, and drawing resumes. Any exception keeps the frame blocked.
        public bool OnPreDraw()
        {
            try
            {
                if (AppReady)
                {
                    ContentApp.ViewTreeObserver.RemoveOnPreDrawListener(this);
                    StartApp();
                    return true;
                }
                return false;
            }
            catch
            {
                return false;
            }
        }
    }
}
