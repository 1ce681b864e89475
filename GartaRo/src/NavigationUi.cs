/*
 * Centralizes the app's Android plumbing: permission checks and requests, system-settings screens,
 * the file, camera and ringtone pickers with their results, and cached screen metrics. A single
 * shared instance holds the current context, activity and main screens, and nearly every member
 * reads CurrentContext or CurrentActivity, so those must be set before use. Permission methods
 * return true when access is already held; otherwise they start an asynchronous request and return
 * false, so callers must try again later. OpenFile, and camera or ringtone launches made
 * elsewhere, return through OnActivityResult, which turns the picked files into one
 * ActivityResultOk event or one ActivityResultCancel event.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Activity = Android.App.Activity;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.DrawerLayout.Widget;
using Android.Graphics.Drawables;
using Android.Provider;
using AndroidX.Core.App;
using System.IO;
using AndroidX.Core.Content;
using Android;
using Android.Media;
using Android.Net;
using Android.Util;
using static Android.OS.PowerManager;
using AndroidBase;
using MelriLix;
using AndroidX.AppCompat.App;
using System.Diagnostics;
using Android.Animation;
using Android.Views.InputMethods;

namespace GartaRo
{
    /// <summary>
    /// Holds per-app UI state and helpers reached through the static Instance property, so every
    /// caller shares the same context, cached metrics and dialog references.
    /// </summary>
    public class NavigationUi
    {
        /// <summary>
        /// Backing field for Instance; it stays null until the first read or until a value is
        /// assigned through the setter.
        /// </summary>
        private static NavigationUi _instance;

        /// <summary>
        /// Context used for permission checks, starting activities and reading resources; almost
        /// every member dereferences it, so it must be assigned before those members run.
        /// </summary>
        public Context CurrentContext;
        /// <summary>
        /// The configuration (keyboard, orientation) of the current context.
        /// </summary>
        public Android.Content.Res.Configuration CurrentConfiguration => CurrentContext.Resources.Configuration;
        /// <summary>
        /// Activity used for runtime permission requests, the all-files settings screen and the
        /// status and navigation bar dimension lookups.
        /// </summary>
        public Activity CurrentActivity;
        public LoginActivity Login;
        public AppActivity AppActivityMain;
        // The shared BluetoothActivity opens the BLE key dialog here; in this app the main screen owns it.
        public void ShowKeyCodeBLEButtons() => AppActivityMain?.ShowKeyCodeBLEButtons();

        /// <summary>
        /// Icon size in density-independent units; HeightIco scales it by DisplayDensity, so a
        /// density of 2.0 gives 100 pixels.
        /// </summary>
        private const int IcoSize = 50;
        /// <summary>
        /// Map icon size in density-independent units; HeightIcoMap scales it, so a density of 2.0
        /// gives 70 pixels.
        /// </summary>
        private const int IcoSizeMap = 35;
        /// <summary>
        /// Cached pixel height computed by HeightIco on its first successful read.
        /// </summary>
        private int? _heightIco;

        /// <summary>
        /// Request codes passed to StartActivityForResult; OnActivityResult matches on them to
        /// choose how to read the returned Intent.
        /// </summary>
        public const int OPEN_FILE_ResultCode = 11111;
        public const int IMAGE_CAPTURE_ResultCode = 22222;
        public const int VIDEO_CAPTURE_ResultCode = 33333;

        /// <summary>
        /// Request codes for the four ringtone pickers; each code selects which DataValues ringtone
        /// field receives the picked path in OnActivityResult.
        /// </summary>
        public const int SoundDuplexAudio_ResultCode = 54400;
        public const int SoundDuplexVideo_ResultCode = 54401;
        public const int SoundAlarm_ResultCode = 54402;
        public const int SoundRTT_ResultCode = 54403;

        public const int GALARY_File_ResultCode = 44444;

        /// <summary>
        /// Content URI of the pending camera capture; OnActivityResult reads it together with
        /// PhotoPath and then clears both.
        /// </summary>
        public Android.Net.Uri PhotoVideoURI;

        /// <summary>
        /// File path of the pending camera capture; OnActivityResult accepts a capture only when
        /// this is non-empty and the file exists.
        /// </summary>
        public string PhotoPath;

        /// <summary>
        /// Lazily creates the shared instance on first read; the setter can replace it, and
        /// everything cached on the old instance goes with it.
        /// </summary>
        public static NavigationUi Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new NavigationUi();
                }
                return _instance;
            }
            set { _instance = value; }
        }


        /// <summary>
        /// Opens the message box window through AppActivity; updateInfo is passed through
        /// unchanged.
        /// </summary>
        public void OpenMessageWindow(bool updateInfo = false)
        {
            AppActivity.OpenWindow(nameof(MessageBoxActivity), true, updateInfo);
        }


        public void OpenMessageList()
        {
            AppActivity.OpenWindow(nameof(MessagesActivity), true);
        }

        public void OpenUserList()
        {
            AppActivity.OpenWindow(nameof(MessagesUsersActivity), true);
        }


        /// <summary>
        /// True below API 23, where the check is skipped; from API 23 it is true only when the
        /// Bluetooth permission is granted. It never starts a request.
        /// </summary>
        public bool BluethoothPermissionState
        {
            get
            {
                if (((int)Build.VERSION.SdkInt >= 23))
                {
                    if (ContextCompat.CheckSelfPermission(CurrentContext, Manifest.Permission.Bluetooth) != global::Android.Content.PM.Permission.Granted)
                        return false;
                }
                return true;
            }
        }



        /// <summary>
        /// Request code used only by ShowTopOverlayPermission when it launches the overlay settings
        /// screen.
        /// </summary>
        private int REQUEST_CODE = 4422;

        /// <summary>
        /// Opens the system screen where the user can allow drawing over other apps for this
        /// package; any failure to launch it is swallowed, so nothing tells the caller.
        /// </summary>
        public void ShowTopOverlayPermission(Activity activity)
        {
            try
            {
                Intent intent = new Intent(Android.Provider.Settings.ActionManageOverlayPermission);
                intent.SetData(Android.Net.Uri.Parse("package:" + activity.PackageName));
                activity.StartActivityForResult(intent, REQUEST_CODE);
            }
            catch
            {

            }
        }
        /// <summary>
        /// Below API 23 the manifest permission check decides; from API 23 the system setting
        /// answer from Settings.System.CanWrite decides.
        /// </summary>
        public bool WriteSettingsPermissionState
        {
            get
            {
                if (((int)Build.VERSION.SdkInt < 23))
                {
                    return ContextCompat.CheckSelfPermission(CurrentContext, Manifest.Permission.WriteSettings) == Android.Content.PM.Permission.Granted;
                }
                else
                {
                    return Settings.System.CanWrite(CurrentContext);
                }
            }
        }


        /// <summary>
        /// Opens the write-settings screen when access is missing and returns false at once,
        /// because the user's choice arrives only after that screen closes; callers must read
        /// WriteSettingsPermissionState again later.
        /// </summary>
        public bool GetWriteSettingsPermission()
        {
            if (!WriteSettingsPermissionState)
            {
                string pkg = CurrentContext.PackageName;
                Intent intent = new Intent(Android.Provider.Settings.ActionManageWriteSettings);
                intent.SetData(Android.Net.Uri.Parse("package:" + pkg));
                CurrentContext.StartActivity(intent);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Opens the general device settings screen; it always returns true, since the screen is
        /// started without waiting for any result.
        /// </summary>
        public bool OpenSettings()
        {
            Intent intent = new Intent(Android.Provider.Settings.ActionSettings); // android.settings.SETTINGS
            CurrentContext.StartActivity(intent);
            return true;
        }


        /// <summary>
        /// All runtime requests go through CurrentActivity, so the answer reaches that activity's
        /// permission callback and never this method's caller.
        /// </summary>
        void RequestPermissions(string[] permissions, int id)
        {
            ActivityCompat.RequestPermissions(CurrentActivity, permissions, id);
        }

        /// <summary>
        /// Returns true below API 23 or when the camera is already granted; otherwise requests it
        /// with code 6000 and returns false.
        /// </summary>
        public bool GetCameraPermission()
        {
            if (((int)Build.VERSION.SdkInt >= 23))
            {
                if (ContextCompat.CheckSelfPermission(CurrentContext, Manifest.Permission.Camera) != global::Android.Content.PM.Permission.Granted)
                {
                    RequestPermissions(Permissions.PermissionsCamera, 6000);
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Returns true when writing is already possible, else requests it with code 1000 and
        /// returns false.
        /// </summary>
        public bool GetWritePermission()
        {
            if (((int)Build.VERSION.SdkInt >= 23))
            {
                var permission = Manifest.Permission.WriteExternalStorage;
                // On API 30 or later, an app targeting API 30 or later gets true without any check
                // or request, so only older targets reach the storage permission check below.
                if (((int)Build.VERSION.SdkInt >= 30))
                {
                    int targetsdk = (int)CurrentContext.ApplicationInfo.TargetSdkVersion;
                    if (targetsdk >= 30)
                        return true;
                }
                if (ContextCompat.CheckSelfPermission(CurrentContext, permission) != global::Android.Content.PM.Permission.Granted)
                {
                    RequestPermissions(AndroidBase.Permissions.PermissionsWrite, 1000);
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Runs the whole handler inside ActionTryCatch. The request code picks a branch, each
        /// branch fills either file or files, and the shared steps at the end raise one
        /// ActivityResultOk with every accepted file and show one size-limit dialog if any pick was
        /// rejected.
        /// </summary>
        public void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data, string currentWindow = null)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                Android.Net.Uri uri;
                bool sizeLimited = false;
                List<OpenFileResultType> files = new();
                OpenFileResultType file = null;
                long maxSize = 0;

                // Camera branch: the capture is taken from the PhotoPath and PhotoVideoURI stored
                // before the camera started, not from the returned Intent.
                if (requestCode == VIDEO_CAPTURE_ResultCode || requestCode == IMAGE_CAPTURE_ResultCode)
                {
                    // All three conditions must hold; a canceled capture, a missing path or a file
                    // that was never written goes straight to the cancel event below.
                    if (!string.IsNullOrEmpty(PhotoPath) && resultCode == Result.Ok && File.Exists(PhotoPath))
                    {
                        uri = PhotoVideoURI;
                        long size = 0;
                        // A failure while measuring leaves size at 0, which is handled the same as
                        // an empty capture.
                        try
                        {
                            size = AndroidBase.AndroidFileManager.GetRealSizeFromURI(CurrentContext, uri, PhotoPath);
                        }
                        catch
                        {
                        }
                        // Only a positive size makes a result; a zero-byte capture raises the
                        // cancel event and its file is deleted, with any delete error ignored.
                        if (size > 0)
                        {
                            file = new OpenFileResultType();
                            file.Size = size;
                            file.Camera = true;
                            file.PathFile = PhotoPath;
                        }
                        else
                        {
                            EventManager.ActivityResultCancel?.Invoke();
                            try
                            {
                                File.Delete(PhotoPath);
                            }
                            catch
                            {
                            }
                        }
                    }
                    else
                    {
                        EventManager.ActivityResultCancel?.Invoke();
                    }
                    // Both capture fields are cleared whichever way the branch went, so a later
                    // result cannot pick up a stale path.
                    PhotoPath = string.Empty;
                    PhotoVideoURI = null;
                }
                else if (requestCode == OPEN_FILE_ResultCode && resultCode == Result.Ok)
                {
                    // This branch runs only for an OK file-picker result. Several picks arrive in
                    // ClipData and a single pick in Data; ClipData is checked first.
                    if (data.ClipData != null)
                    {
                        for (int index = 0; index < data.ClipData.ItemCount; index++)
                        {
                            OpenFileResultType item = new OpenFileResultType();
                            uri = data.ClipData.GetItemAt(index).Uri;
                            string path = AndroidBase.AndroidFileManager.GetRealPathFromURI(CurrentContext, uri);
                            if (!string.IsNullOrEmpty(path))
                            {
                                item.PathFile = path;
                                item.Size = AndroidBase.AndroidFileManager.GetRealSizeFromURI(CurrentContext, uri, path);
                                // In multi-select every item is checked against the limit for the
                                // current chat: the group limit if it is a group chat, otherwise
                                // the private one. Oversized items are dropped, the rest are kept,
                                // and sizeLimited makes the dialog appear.
                                maxSize = AppData.ChatIsGroup(AppData.ChatControllerData.ChatId) ? AppData.CurrentRegisterService.MaxSizeGroup : AppData.CurrentRegisterService.MaxSizePrivate;
                                if (item.Size > maxSize)
                                {
                                    sizeLimited = true;
                                    item = null;
                                }
                                if (item != null)
                                {
                                    files.Add(item);
                                }
                            }
                        }
                    }
                    else if (data.Data != null)
                    {
                        uri = data.Data;
                        string path = AndroidBase.AndroidFileManager.GetRealPathFromURI(CurrentContext, uri);
                        if (!string.IsNullOrEmpty(path))
                        {
                            file = new OpenFileResultType();
                            file.PathFile = path;
                            file.Size = AndroidBase.AndroidFileManager.GetRealSizeFromURI(CurrentContext, uri, path);
                            // A single pick is checked against the limit only when the caller
                            // names the message box window; from any other window its size is not
                            // checked.
                            if (currentWindow == nameof(MessageBoxActivity))
                            {
                                maxSize = AppData.ChatIsGroup(AppData.ChatControllerData.ChatId) ? AppData.CurrentRegisterService.MaxSizeGroup : AppData.CurrentRegisterService.MaxSizePrivate;
                                if (file.Size > maxSize)
                                {
                                    sizeLimited = true;
                                    file = null;
                                }
                            }
                        }
                    }
                }
                else if (requestCode == SoundDuplexAudio_ResultCode || requestCode == SoundDuplexVideo_ResultCode || requestCode == SoundAlarm_ResultCode || requestCode == SoundRTT_ResultCode)
                {
                    // Ringtone branch: a cancel here does nothing, because these codes never reach
                    // the cancel branch further down.
                    if (resultCode == Result.Ok)
                    {
                        // The picked ringtone URI is resolved to a path, and the switch stores it
                        // in the DataValues field matching the request code; a null URI changes
                        // nothing.
                        Android.Net.Uri ringtoneUri = (Android.Net.Uri)data.GetParcelableExtra(RingtoneManager.ExtraRingtonePickedUri);
                        Log.Debug("onActivityResult====", ringtoneUri?.ToString() ?? "");
                        if (ringtoneUri != null)
                        {
                            string path = AndroidBase.AndroidFileManager.GetRealPathFromURI(CurrentContext, ringtoneUri);
                            string fileName = AndroidBase.AndroidFileManager.getFileName(CurrentContext, ringtoneUri);
                            switch (requestCode)
                            {
                                case SoundDuplexAudio_ResultCode:
                                    DataValues.Instance.Ringtone_DuplexAudio = path;
                                    break;
                                case SoundDuplexVideo_ResultCode:
                                    DataValues.Instance.Ringtone_DuplexVideo = path;
                                    break;
                                case SoundAlarm_ResultCode:
                                    DataValues.Instance.Ringtone_Alarm = path;
                                    break;
                                case SoundRTT_ResultCode:
                                    DataValues.Instance.Ringtone_RTT = path;
                                    break;
                            }
                        }
                    }
                }
                else if (resultCode == Result.Canceled)
                {
                    // Reached by any other canceled request, including a canceled file picker,
                    // because the file-picker branch needs an OK result to match.
                    EventManager.ActivityResultCancel?.Invoke();
                }

                // Single results, from the camera or a one-file pick, join the multi-select list
                // so that every path ends with a single event.
                if (file != null)
                {
                    files.Add(file);
                }
                // The OK event fires only when at least one file survived, so a pick where every
                // file was over the limit produces the dialog alone.
                if (files.Count > 0)
                {
                    EventManager.ActivityResultOk?.Invoke(files);
                }
                if (sizeLimited)
                {
                    // The limit in bytes becomes megabytes with one optional decimal: 10485760
                    // gives "10" and 1572864 gives "1.5".
                    double sizeMb = maxSize / 1024d / 1024d;
                    string sizeText = sizeMb.ToString("#.#");
                    MainController.Instance.ShowDialogOk(Localize.CurrentLanguage.GroupSizeLimited + " (" + sizeText + Localize.CurrentLanguage.MB + ")", null, "TRBOnet Mobile", "");
                }
            });
        }

        /// <summary>
        /// Starts the system picker and ends at once; the chosen files come back through
        /// OnActivityResult under OPEN_FILE_ResultCode. With limited set, multi-selection is
        /// switched off.
        /// </summary>
        public void OpenFile(OpenFileType fileType, bool limited, Activity activity)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                // Without read access a permission request is started and no picker opens, so the
                // caller must call again once access is granted.
                if (!GetReadPermission())
                    return;

                // Two intents are built side by side: a standard document picker and a
                // device-specific file-manager pick action, which get the same MIME and
                // multi-select extras.
                Intent intent = new Intent();
                Intent samsungIntent = new Intent("com.sec.android.app.myfiles.PICK_DATA");
                // Below API 19 the content-getting action is used; from API 19 the
                // document-opening action. Both are limited to openable items.
                if ((int)Build.VERSION.SdkInt < 19)
                {
                    intent.SetAction(Intent.ActionGetContent);
                    intent.AddCategory(Intent.CategoryOpenable);
                }
                else
                {
                    intent.SetAction(Intent.ActionOpenDocument);
                    intent.AddCategory(Intent.CategoryOpenable);
                }

                string type = "";
                // The type is always the wildcard; on API 19 and later Media and Text narrow the
                // choice through the MIME-types extra instead, while File leaves it open.
                switch (fileType)
                {
                    case OpenFileType.Media:
                        type = "*/*";
                        if ((int)Build.VERSION.SdkInt >= 19)
                        {
                            string[] mimeTypes = new string[] { "image/*", "video/*" };
                            intent.PutExtra(Intent.ExtraMimeTypes, mimeTypes);
                            samsungIntent.PutExtra("CONTENT_TYPE", mimeTypes);
                        }
                        break;
                    case OpenFileType.Text:
                        type = "*/*";
                        if ((int)Build.VERSION.SdkInt >= 19)
                        {
                            string[] mimeTypes = new string[] { "text/*" };
                            intent.PutExtra(Intent.ExtraMimeTypes, mimeTypes);
                            samsungIntent.PutExtra("CONTENT_TYPE", mimeTypes);
                        }
                        break;
                    case OpenFileType.File:
                        type = "*/*";
                        break;
                }
                intent.SetType(type);

                // The multi-select extra is added only from API 18.
                if ((int)Build.VERSION.SdkInt >= 18)
                {
                    intent.PutExtra(Intent.ExtraAllowMultiple, !limited);
                    samsungIntent.PutExtra(Intent.ExtraAllowMultiple, !limited);
                }
                samsungIntent.AddCategory(Intent.CategoryOpenable);

                Intent chooser;
                // If a handler for the device-specific action exists, the chooser shows it first
                // and offers the standard picker as an extra option; otherwise the chooser wraps
                // only the standard picker.
                if (CurrentContext.PackageManager.ResolveActivity(samsungIntent, 0) != null)
                {
                    chooser = Intent.CreateChooser(samsungIntent, "Open file");
                    chooser.PutExtra(Intent.ExtraInitialIntents, new IParcelable[] { intent });
                }
                else
                {
                    chooser = Intent.CreateChooser(intent, "Open file");
                }

                try
                {
                    // Read and write URI grant flags are added to the chooser, and a failure to
                    // start it shows a short toast in place of a picker.
                    chooser.AddFlags(ActivityFlags.GrantReadUriPermission);
                    chooser.AddFlags(ActivityFlags.GrantWriteUriPermission);
                    activity.StartActivityForResult(chooser, OPEN_FILE_ResultCode);
                }
                catch
                {
                    Toast.MakeText(CurrentContext, "No suitable File Manager was found.", ToastLength.Short).Show();
                }
            });
        }

        /// <summary>
        /// On API 33 and later, checks each permission in the API 33 read set and requests only the
        /// missing ones in one call with code 9000. From API 23 to 32, checks external-storage read
        /// and requests the read set with code 7000. Below API 23 it returns true.
        /// </summary>
        public bool GetReadPermission()
        {
            //read in Android 13 (TIRAMISU = 33).
            if (((int)Build.VERSION.SdkInt >= 33))
            {
                bool granted = true;
                List<string> list = new();

                foreach (string perm in AndroidBase.Permissions.PermissionsReadApi33)
                {
                    if (ContextCompat.CheckSelfPermission(CurrentContext, perm) != global::Android.Content.PM.Permission.Granted)
                    {
                        list.Add(perm);
                        granted = false;

                    }
                }
                if (!granted)
                {
                    RequestPermissions(list.ToArray(), 9000);
                }
                return granted;
            }
            else if (((int)Build.VERSION.SdkInt >= 23))
            {
                if (ContextCompat.CheckSelfPermission(CurrentContext, Manifest.Permission.ReadExternalStorage) != global::Android.Content.PM.Permission.Granted)
                {
                    RequestPermissions(AndroidBase.Permissions.PermissionsRead, 7000);
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// From API 23, gathers every permission in the full set that is not granted and requests
        /// them together; it returns true only when none was missing, and always returns true below
        /// API 23.
        /// </summary>
        public bool GetALLPermission()
        {
            //все разрешения
            if (((int)Build.VERSION.SdkInt >= 23))
            {
                bool granted = true;
                List<string> list = new();

                foreach (string perm in AndroidBase.Permissions.PermissionsAll)
                {
                    if (ContextCompat.CheckSelfPermission(CurrentContext, perm) != global::Android.Content.PM.Permission.Granted)
                    {
                        list.Add(perm);
                        granted = false;
                    }
                }
                if (!granted)
                {
                    RequestPermissions(list.ToArray(), 9000);
                }
                return granted;
            }
            return true;
        }


        //permission is already granted Android 11 (R = 30) 
        public bool AllFillesState
        {
            // On API 30 and later reports whether the app is the external storage manager; on
            // older versions it is always true.
            get
            {
                if (((int)Build.VERSION.SdkInt >= 30))
                {
                    return Android.OS.Environment.IsExternalStorageManager;
                }
                else
                {
                    return true;
                }
            }
        }

        /// <summary>
        /// Opens the all-files-access settings screen for this package when access is missing and
        /// returns false; a failure to open it also returns false.
        /// </summary>
        public bool AllFilles()
        {
            try
            {
                if (!AllFillesState)
                {
                    Intent intent = new Intent();
                    intent.SetAction(Android.Provider.Settings.ActionManageAppAllFilesAccessPermission);
                    intent.SetData(Android.Net.Uri.Parse("package:" + CurrentContext.PackageName));
                    CurrentActivity.StartActivity(intent);
                    return false;
                }
            }
            catch
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Checks phone-state reading and, when missing, requests the call permission set with code
        /// 3000.
        /// </summary>
        public bool GetCallPermission()
        {
            if (((int)Build.VERSION.SdkInt >= 23))
            {
                if (ContextCompat.CheckSelfPermission(CurrentContext, Manifest.Permission.ReadPhoneState) != global::Android.Content.PM.Permission.Granted)
                {
                    RequestPermissions(AndroidBase.Permissions.PermissionsCall, 3000);
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// The check is on modify-audio-settings; when that is missing the phone-state set is
        /// requested with code 8000.
        /// </summary>
        public bool GetPhoneStatePermission()
        {
            if (((int)Build.VERSION.SdkInt >= 23))
            {
                if (ContextCompat.CheckSelfPermission(CurrentContext, Manifest.Permission.ModifyAudioSettings) != global::Android.Content.PM.Permission.Granted)
                {
                    RequestPermissions(AndroidBase.Permissions.PermissionsPhoneState, 8000);
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Checks audio recording and, when missing, requests the audio set with code 4000.
        /// </summary>
        public bool GetAudioPermission()
        {
            if (((int)Build.VERSION.SdkInt >= 23))
            {
                if (ContextCompat.CheckSelfPermission(CurrentContext, Manifest.Permission.RecordAudio) != global::Android.Content.PM.Permission.Granted)
                {
                    RequestPermissions(AndroidBase.Permissions.PermissionsAudio, 4000);
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Requests the notification permission set with code 3002 when the post-notifications
        /// check fails; it returns nothing, so callers cannot tell whether access is held.
        /// </summary>
        public void GetNotificationPermission()
        {
            if (((int)Build.VERSION.SdkInt >= 23))
            {
                if (ContextCompat.CheckSelfPermission(CurrentContext, Manifest.Permission.PostNotifications) != global::Android.Content.PM.Permission.Granted)
                {
                    RequestPermissions(AndroidBase.Permissions.PermissionsNotification, 3002);
                }
            }
        }



        /// <summary>
        /// Set by the first Battery call, so later calls return at once, even if the first one
        /// threw.
        /// </summary>
        bool _show;

        /// <summary>
        /// From API 23, asks the user to exempt the package from battery optimization when it is
        /// not exempt yet, then acquires a partial wake lock whether or not the exemption was
        /// granted. Exceptions log their stack trace as an error.
        /// </summary>
        public void Battery()
        {
            try
            {
                if (_show)
                    return;
                _show = true;

                if (((int)Build.VERSION.SdkInt >= 23))
                {
                    Intent intent = new Intent();
                    String packageName = CurrentContext.PackageName;
                    PowerManager pm = (PowerManager)CurrentContext.GetSystemService(Android.Content.Context.PowerService);
                    if (!pm.IsIgnoringBatteryOptimizations(packageName))
                    {
                        intent.SetAction(Android.Provider.Settings.ActionRequestIgnoreBatteryOptimizations);
                        intent.SetData(Android.Net.Uri.Parse("package:" + packageName));
                        // The new-task flag is set because the activity may be started from
                        // CurrentContext, which need not be an activity.
                        intent.SetFlags(ActivityFlags.NewTask);
                        CurrentContext.StartActivity(intent);
                    }
                    PowerManager.WakeLock wakeLock = pm.NewWakeLock(WakeLockFlags.Partial, "LocationManagerService");
                    wakeLock.Acquire();
                }

            }
            catch (Exception ex)
            {
                var reason = ex.StackTrace;
                EventManager.AddLog?.Invoke(reason, LogsState.Error);
            }

        }

        /// <summary>
        /// Requests fine location, with background location by default, with code 2000 and returns
        /// false when fine location is missing. Any exception is swallowed and the method returns
        /// true.
        /// </summary>
        public bool GetLocationPermission(bool background = true)
        {
            try
            {
                if (((int)Build.VERSION.SdkInt >= 23))
                {
                    // On API 30 or later, when the app's target version is 30 or higher, only the
                    // foreground set is requested, whatever was passed for background.
                    if ((int)Build.VERSION.SdkInt >= 30)
                    {
                        if (MainController.Instance.TargetVersion >= 30)
                        {
                            background = false;
                        }
                    }
                    if (ContextCompat.CheckSelfPermission(CurrentContext, Manifest.Permission.AccessFineLocation) != global::Android.Content.PM.Permission.Granted)
                    {
                        RequestPermissions(background ? AndroidBase.Permissions.PermissionsLocationBackground : AndroidBase.Permissions.PermissionsLocation, 2000);
                        return false;
                    }
                }
            }
            catch
            {

            }
            return true;
        }

        public bool LocationPermissionBg
        {
            get
            {
                // From API 29 background location is checked on its own; on older versions fine
                // location, read through LocationPermissionBeacons, decides.
                if (((int)Build.VERSION.SdkInt >= 29))
                {
                    if (ContextCompat.CheckSelfPermission(CurrentContext, Manifest.Permission.AccessBackgroundLocation) == global::Android.Content.PM.Permission.Granted)
                    {
                        return true;
                    }
                    return false;
                }
                return LocationPermissionBeacons;
            }
        }
        /// <summary>
        /// True below API 23; from API 23 it is true only when fine location is granted. It never
        /// starts a request.
        /// </summary>
        public bool LocationPermissionBeacons
        {
            get
            {
                if (((int)Build.VERSION.SdkInt >= 23))
                {
                    if (ContextCompat.CheckSelfPermission(CurrentContext, Manifest.Permission.AccessFineLocation) == global::Android.Content.PM.Permission.Granted)
                    {
                        return true;
                    }
                    return false;
                }
                return true;
            }
        }

        /// <summary>
        /// Opens the location source settings as a new task that is kept out of recents and
        /// history.
        /// </summary>
        public void EnableGPS()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                var intent = new Intent(Android.Provider.Settings.ActionLocationSourceSettings);

                intent.AddCategory(Intent.CategoryDefault);

                intent.AddFlags(ActivityFlags.NewTask);

                intent.AddFlags(ActivityFlags.ExcludeFromRecents);

                intent.AddFlags(ActivityFlags.NoHistory);

                CurrentContext.StartActivity(intent);

            });
        }

        /// <summary>
        /// Hides and drops the stored location-services dialog so a new one can replace it.
        /// </summary>
        void HideEnablelocationModule()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                _dialogEnablelocationModule?.Hide();
                _dialogEnablelocationModule = null;

            });
        }
        /// <summary>
        /// Hides any earlier location-services dialog before showing a new one, so at most one is
        /// referenced. Its OK button runs OpenLocationOn.
        /// </summary>
        public void EnablelocationModule()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                HideEnablelocationModule();
                string message = Localize.CurrentLanguage.TurnOnLocationServices;
                _dialogEnablelocationModule = MainController.Instance.ShowDialogOkNo(message, OpenLocationOn, Localize.CurrentLanguage.LocationServicesOff, Localize.CurrentLanguage.Settings.ToUpper(), Localize.CurrentLanguage.Cancel.ToUpper());
            });
        }

        /// <summary>
        /// Opens the location source settings without extra flags; this is the OK action of the
        /// location-services dialog.
        /// </summary>
        public void OpenLocationOn()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                var intent = new Intent(Android.Provider.Settings.ActionLocationSourceSettings);
                CurrentContext.StartActivity(intent);
            });
        }

        void HideEnablelocationSettings()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                _dialogEnablelocationSettings?.Hide();
                _dialogEnablelocationSettings = null;

            });
        }
        /// <summary>
        /// Dialog references kept only so the matching Hide method can close the previous dialog
        /// before another is shown.
        /// </summary>
        Dialog _dialogEnablelocationModule = null;
        Dialog _dialogEnablelocationSettings = null;
        /// <summary>
        /// Shows the beacon location explanation followed by the settings path text, closing any
        /// earlier copy first; its OK button opens this app's details screen through
        /// ShowApplicationDetailsSettings.
        /// </summary>
        public void DialogEnablelocationSettings()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                HideEnablelocationSettings();
                string message = Localize.CurrentLanguage.iBeaconLocationPermisiion;
                message += "\n\n" + Localize.CurrentLanguage.LocationPermitionPath;
                _dialogEnablelocationSettings = MainController.Instance.ShowDialogOkNo(message, ShowApplicationDetailsSettings,
                                                                            Localize.CurrentLanguage.LocationServicesOff,
                                                                            Localize.CurrentLanguage.Settings.ToUpper(), Localize.CurrentLanguage.Cancel.ToUpper());
            });
        }

        /// <summary>
        /// Opens this package's application details screen, where the user can grant permissions by
        /// hand, as a new task kept out of recents and history.
        /// </summary>
        public void ShowApplicationDetailsSettings()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                Intent intent = new Intent();
                intent.SetAction(Android.Provider.Settings.ActionApplicationDetailsSettings);
                intent.AddCategory(Intent.CategoryDefault);
                intent.SetData(Android.Net.Uri.Parse("package:" + CurrentContext.PackageName));
                intent.AddFlags(ActivityFlags.NewTask);

                intent.AddFlags(ActivityFlags.ExcludeFromRecents);

                intent.AddFlags(ActivityFlags.NoHistory);
                CurrentContext.StartActivity(intent);
            });
        }

        /// <summary>
        /// Starts location updates when fine location is already granted; otherwise requests the
        /// foreground set with code 2000 and does not wait for the answer. Below API 23 it does
        /// nothing.
        /// </summary>
        public async Task GetLocationPermissionAsync()
        {
            if (((int)Build.VERSION.SdkInt >= 23))
            {
                if (ContextCompat.CheckSelfPermission(CurrentContext, Manifest.Permission.AccessFineLocation) == global::Android.Content.PM.Permission.Granted)
                {
                    await GoogleLocationService.Instance.StartLocationUpdates();
                }
                else
                {
                    RequestPermissions(AndroidBase.Permissions.PermissionsLocation, 2000);
                }
            }
        }

        public int HeightIco
        {
            get
            {
                try
                {
                    // Computed once and cached; a DisplayDensity failure returns 0, so 0 would be
                    // cached and kept as the height.
                    if (!_heightIco.HasValue)
                    {
                        _heightIco = (int)(DisplayDensity * IcoSize);
                    }
                    return _heightIco.Value;
                }
                catch
                {
                    return 0;
                }
            }
        }

        /// <summary>
        /// Same caching as HeightIco with the smaller map size: a density of 3.0 gives 105 pixels.
        /// </summary>
        public int HeightIcoMap
        {
            get
            {
                try
                {
                    if (!_heightIcoMap.HasValue)
                    {
                        _heightIcoMap = (int)(DisplayDensity * IcoSizeMap);
                    }
                    return _heightIcoMap.Value;
                }
                catch
                {
                    return 0;
                }
            }
        }

        /// <summary>
        /// Cached pixel height for HeightIcoMap.
        /// </summary>
        private int? _heightIcoMap;

        float? _scaledDensity = null;
        /// <summary>
        /// Reads the font scaling density once and caches it; on failure it logs, resets the cache
        /// so the next read tries again, and returns 0.
        /// </summary>
        public float ScaledDensity
        {
            get
            {
                try
                {
                    if (!_scaledDensity.HasValue)
                    {
                        _scaledDensity = CurrentContext.Resources.DisplayMetrics.ScaledDensity;
                    }
                    return (float)_scaledDensity;
                }
                catch (Exception ex)
                {

                    var reason = ex.StackTrace;
                    EventManager.AddLog?.Invoke(reason, LogsState.Error);
                    _scaledDensity = null;
                    return 0;
                }
            }
        }

        float? _displayDensity = null;
        /// <summary>
        /// Same caching and failure handling as ScaledDensity, applied to the display density that
        /// HeightIco, HeightIcoMap and the bar fallbacks multiply by.
        /// </summary>
        public float DisplayDensity
        {
            get
            {
                try
                {
                    if (!_displayDensity.HasValue)
                    {
                        _displayDensity = CurrentContext.Resources.DisplayMetrics.Density;
                    }
                    return (float)_displayDensity;
                }
                catch (Exception ex)
                {
                    var reason = ex.StackTrace;
                    EventManager.AddLog?.Invoke(reason, LogsState.Error);
                    _displayDensity = null;
                    return 0;
                }
            }
        }

        int? _statusBarHeight = null;
        /// <summary>
        /// Computed once from the platform's status bar dimension resource. The cache is set to 0
        /// before the lookup, so a failure or a missing resource leaves 0 cached for good.
        /// </summary>
        public int StatusBarHeight
        {
            get
            {
                if (!_statusBarHeight.HasValue)
                {

                    _statusBarHeight = 0;
                    try
                    {
                        var resourceId = CurrentActivity.Resources.GetIdentifier("status_bar_height", "dimen", "android");
                        _statusBarHeight = 0;
                        if (resourceId > 0)
                        {
                            _statusBarHeight = CurrentActivity.Resources.GetDimensionPixelSize(resourceId);
                            // A resource that resolves to 0 falls back to 25 density-independent
                            // units: a density of 3.0 gives 75 pixels.
                            if (_statusBarHeight == 0)
                            {
                                _statusBarHeight = (int)(DisplayDensity * 25);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        var reason = ex.StackTrace;
                        EventManager.AddLog?.Invoke(reason, LogsState.Error);
                    }
                }

                return _statusBarHeight.Value;
            }
        }

        /// <summary>
        /// One third of the longer screen side, used as a preview size: 1920 by 1080 gives 640. A
        /// zero size, or any failure, gives 4.
        /// </summary>
        public int SizePrev
        {
            get
            {
                try
                {
                    int size = CurrentScreenHeight > CurrentScreenWidth ? CurrentScreenHeight : CurrentScreenWidth;
                    if (size == 0) size = 4;
                    else size = size / 3;
                    return size;
                }
                catch
                {
                    return 4;
                }
            }
        }


        /// <summary>
        /// Last height read successfully, shared with ScreenHeight and returned when a fresh read
        /// throws.
        /// </summary>
        int _heightPixels;
        /// <summary>
        /// Reads the activity's display height on every call rather than caching it, so a rotation
        /// shows up at once.
        /// </summary>
        public int CurrentScreenHeight
        {
            get
            {
                try
                {
                    return _heightPixels = CurrentActivity.Resources.DisplayMetrics.HeightPixels;
                }
                catch
                {
                    return _heightPixels;
                }
            }
        }
        /// <summary>
        /// Last width read successfully, shared with ScreenWidth and returned when a fresh read
        /// throws.
        /// </summary>
        int _widthPixels;
        public int CurrentScreenWidth
        {
            get
            {
                try
                {
                    return _widthPixels = CurrentActivity.Resources.DisplayMetrics.WidthPixels;
                }
                catch
                {
                    return _widthPixels;
                }
            }
        }

        /// <summary>
        /// Same as CurrentScreenWidth but for the given context; it writes the same shared field,
        /// so the two overwrite each other's fallback value.
        /// </summary>
        public int ScreenWidth(Context context)
        {
            try
            {
                return _widthPixels = context.Resources.DisplayMetrics.WidthPixels;
            }
            catch
            {
                return _widthPixels;
            }
        }
        /// <summary>
        /// Same as CurrentScreenHeight but for the given context, sharing its fallback field.
        /// </summary>
        public int ScreenHeight(Context context)
        {
            try
            {
                return _heightPixels = context.Resources.DisplayMetrics.HeightPixels;
            }
            catch
            {
                return _heightPixels;
            }
        }
        /// <summary>
        /// Computed once from the platform's navigation bar dimension resource, with 0 cached on
        /// failure or when the resource is absent. A resource of 0 falls back to 50
        /// density-independent units, so a density of 2.0 gives 100 pixels.
        /// </summary>
        public int NavigationBarHeight
        {
            get
            {
                if (!_navigationBarHeight.HasValue)
                {
                    _navigationBarHeight = 0;
                    try
                    {
                        var resourceId = CurrentActivity.Resources.GetIdentifier("navigation_bar_height", "dimen", "android");
                        _navigationBarHeight = 0;
                        if (resourceId > 0)
                        {
                            _navigationBarHeight = CurrentActivity.Resources.GetDimensionPixelSize(resourceId);
                            if (_navigationBarHeight == 0)
                            {
                                _navigationBarHeight = (int)(DisplayDensity * 50);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        var reason = ex.StackTrace;
                        EventManager.AddLog?.Invoke(reason, LogsState.Error);
                    }
                }
                return _navigationBarHeight.Value;
            }
        }

        /// <summary>
        /// Cache for NavigationBarHeight; null means it has not been computed yet.
        /// </summary>
        int? _navigationBarHeight = null;
    }
}
