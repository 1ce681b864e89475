/*
 * Gathers Android UI helpers behind one lazily created shared instance: runtime permission checks
 * and requests, launches of system settings screens, the file picker, dialogs and cached display
 * metrics. Callers must set CurrentContext, CurrentActivity and AppActivityMain before use,
 * because most members read them without null checks. OpenFile and camera captures start
 * activities with the result codes declared here, and the hosting activity must pass its results
 * to OnActivityResult, which turns picked or captured files into OpenFileResultType lists raised
 * through EventManager. Permission helpers return true when already granted; otherwise they fire
 * an asynchronous request and return false.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Provider;
using Android.Widget;
using AndroidX.Core.App;
using AndroidX.Core.Content;
using AndroidBase;
using LocalizeBase;
using FragmentTransaction = AndroidX.Fragment.App.FragmentTransaction;

namespace GartaRo
{
    public class NavigationUi
    {
        /// <summary>
        /// Backing field for Instance, created on first read and replaceable through the setter.
        /// </summary>
        private static NavigationUi _instance;
        /// <summary>
        /// Request codes given to StartActivityForResult; OnActivityResult compares against the
        /// open-file and the two capture codes to decide how to read the returned data.
        /// </summary>
        public const int OPEN_FILE_ResultCode = 11111;
        public const int IMAGE_CAPTURE_ResultCode = 22222;
        public const int VIDEO_CAPTURE_ResultCode = 33333;
        public const int GALARY_File_ResultCode = 44444;
        public const int SoundDuplexAudio_ResultCode = 54400;
        public const int SoundDuplexVideo_ResultCode = 54401;
        public const int SoundAlarm_ResultCode = 54402;
        public const int SoundRTT_ResultCode = 54403;
        /// <summary>
        /// Used for permission checks, settings intents and resources; ShowPushNotification casts
        /// it to Activity, so it must be an Activity by then.
        /// </summary>
        public Context CurrentContext;
        /// <summary>
        /// Target of every permission request, of CloseAll and AllFilles, and the source of screen
        /// metrics and bar heights.
        /// </summary>
        public Activity CurrentActivity;
        public LoginActivity Login;
        /// <summary>
        /// Supplies the support fragment manager for the key code dialogs.
        /// </summary>
        public MainActivity AppActivityMain;
        private const int IcoSize = 50;
        private const int IcoSizeMap = 35;
        /// <summary>
        /// Pixel height for IcoSize at the display density, computed once by HeightIco.
        /// </summary>
        private int? _heightIco;
        /// <summary>
        /// Path of the pending camera capture; OnActivityResult checks that the file exists, then
        /// clears this and PhotoVideoURI after any capture result.
        /// </summary>
        public string PhotoPath;
        public Android.Net.Uri PhotoVideoURI;
        /// <summary>
        /// Dialog returned by ShowDialogOkNo, kept so that EnablelocationModule can hide a previous
        /// prompt before showing another.
        /// </summary>
        private Android.App.Dialog _dialogEnablelocationModule;
        /// <summary>
        /// Request code for the overlay settings screen opened by ShowTopOverlayPermission.
        /// </summary>
        private int REQUEST_CODE = 4422;
        /// <summary>
        /// Pending push text stored by SetPushNotification; ShowPushNotification needs both parts
        /// non-empty.
        /// </summary>
        private string _title = string.Empty;
        private string _body = string.Empty;
        private int? _heightIcoMap;
        /// <summary>
        /// Null means not read yet or the last read failed, so DisplayDensity tries again.
        /// </summary>
        private float? _displayDensity;
        private int? _statusBarHeight;
        /// <summary>
        /// Last screen sizes read successfully, returned when a later read throws; zero until the
        /// first success.
        /// </summary>
        private int _heightPixels = 0;
        private int _widthPixels = 0;
        /// <summary>
        /// A zero from a missing resource or a failed lookup is cached as well, so the lookup runs
        /// only once.
        /// </summary>
        private int? _navigationBarHeight;

        /// <summary>
        /// Lazily created shared instance; the setter lets callers replace it.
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
            set
            {
                _instance = value;
            }
        }

        public void ShowPushNotification()
        {
            // When the activity is finishing this returns before clearing, so the stored title and
            // body stay for a later call.
            if (((Activity)Instance.CurrentContext).IsFinishing)
            {
                return;
            }
            if (!string.IsNullOrEmpty(_title) && !string.IsNullOrEmpty(_body))
            {
                MainController.Instance.ShowDialogOk(_body, null, _title);
            }
            // Cleared after showing so that the same push is shown only once.
            _title = string.Empty;
            _body = string.Empty;
        }

        /// <summary>
        /// A third of the larger screen side, for example 1080 by 2340 gives 780; falls back to 4
        /// when both sizes read as zero or reading throws.
        /// </summary>
        public int SizePrev
        {
            get
            {
                try
                {
                    int screenMax = CurrentScreenHeight > CurrentScreenWidth ? CurrentScreenHeight : CurrentScreenWidth;
                    if (screenMax == 0)
                    {
                        screenMax = 4;
                    }
                    else
                    {
                        screenMax = screenMax / 3;

                    }
                    return screenMax;
                }
                catch
                {
                    return 4;
                }
            }
        }
        /// <summary>
        /// From API level M on, requests the notification permission with code 3002 when it is not
        /// granted; the answer arrives later through the activity's permission callback.
        /// </summary>
        public void GetNotificationPermission()
        {
            if (Build.VERSION.SdkInt >= BuildVersionCodes.M)
            {
                var checkSelfPermission = ContextCompat.CheckSelfPermission(CurrentContext, "android.permission.POST_NOTIFICATIONS");
                if (checkSelfPermission != Permission.Granted)
                {
                    RequestPermissions(Permissions.PermissionsNotification, 3002);
                }
            }
        }

        /// <summary>
        /// Every request goes through CurrentActivity, and the system reports the outcome to that
        /// activity's permission result callback with the given id, so callers never get the answer
        /// synchronously.
        /// </summary>
        private void RequestPermissions(string[] permissions, int id)
        {
            ActivityCompat.RequestPermissions(CurrentActivity, permissions, id);
        }

        /// <summary>
        /// Shows a chooser for picking files; the selection comes back to OnActivityResult under
        /// OPEN_FILE_ResultCode through the given activity.
        /// </summary>
        public void OpenFile(OpenFileType fileType, bool limited, Activity activity)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {

                // Without read permission this only starts the permission request and returns, so
                // the caller must call OpenFile again once it is granted.
                if (!GetReadPermission())
                {
                    return;
                }

                // Two intents are built, the standard one and intentSamsung with its own action;
                // both receive the same MIME filter and selection flag.
                Intent intent = new Intent();
                var intentSamsung = new Intent("com.sec.android.app.myfiles.PICK_DATA");
                // ACTION_OPEN_DOCUMENT only exists from KitKat on, so older versions use
                // ACTION_GET_CONTENT.
                if (Build.VERSION.SdkInt < BuildVersionCodes.Kitkat)
                {
                    intent.SetAction(Intent.ActionGetContent);  // Открываем файловый менеджер.
                    intent.AddCategory(Intent.CategoryOpenable);// Отображаем только тот контент, который в нашем аппарате можем открыть.
                }
                else
                {
                    intent.SetAction(Intent.ActionOpenDocument);  // Открываем файловый менеджер.
                    intent.AddCategory(Intent.CategoryOpenable);// Отображаем только тот контент, который в нашем аппарате можем открыть.                    
                }
                string type = "";
                // Every case sets the type to all files; the real filter is the MIME array extra,
                // which needs KitKat, so on older versions ImageVideo and TextFile list all files.
                // An unmatched enum value leaves the type empty.
                switch (fileType)
                {
                    case OpenFileType.ImageVideo:
                        type = "*/*"; // Открываем все файлы
                        if (Build.VERSION.SdkInt >= BuildVersionCodes.Kitkat)
                        {
                            string[] mimetypes = { "image/*", "video/*" };
                            intent.PutExtra(Intent.ExtraMimeTypes, mimetypes);
                            intentSamsung.PutExtra("CONTENT_TYPE", mimetypes);
                        }
                        break;
                    case OpenFileType.TextFile:
                        type = "*/*"; // Открываем все файлы
                        if (Build.VERSION.SdkInt >= BuildVersionCodes.Kitkat)
                        {
                            string[] mimetypes = { "text/*" };

                            intent.PutExtra(Intent.ExtraMimeTypes, mimetypes);
                            intentSamsung.PutExtra("CONTENT_TYPE", mimetypes);
                        }
                        break;
                    case OpenFileType.AllFiles:
                        type = "*/*"; // Открываем все файлы
                        break;
                }
                intent.SetType(type);
                if (Build.VERSION.SdkInt >= BuildVersionCodes.JellyBeanMr2)
                {
                    // limited true asks for a single selection; false allows several, which come
                    // back as ClipData.
                    intent.PutExtra(Intent.ExtraAllowMultiple, !limited);
                    intentSamsung.PutExtra(Intent.ExtraAllowMultiple, !limited);
                }

                intentSamsung.AddCategory(Intent.CategoryOpenable);

                Intent chooser;
                // When some app resolves intentSamsung, the chooser leads with it and offers the
                // standard intent as an extra choice; otherwise only the standard intent is
                // offered.
                if (CurrentContext.PackageManager.ResolveActivity(intentSamsung, 0) != null)
                {
                    chooser = Intent.CreateChooser(intentSamsung, "Open file");
                    chooser.PutExtra(Intent.ExtraInitialIntents, new IParcelable[] { intent });
                }
                else
                {
                    chooser = Intent.CreateChooser(intent, "Open file");
                }

                try
                {
                    chooser.AddFlags(ActivityFlags.GrantReadUriPermission);
                    chooser.AddFlags(ActivityFlags.GrantWriteUriPermission);
                    // Any failure to start the chooser is caught here and shown as a short toast
                    // instead of reaching ActionTryCatch.
                    activity.StartActivityForResult(chooser, OPEN_FILE_ResultCode);

                }
                catch
                {
                    Toast.MakeText(CurrentContext, "No suitable File Manager was found.", ToastLength.Short).Show();
                }
            });
        }

        /// <summary>
        /// Hides the stored dialog and drops the reference so a new one can be stored.
        /// </summary>
        private void HideEnablelocationModule()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (_dialogEnablelocationModule != null)
                {
                    _dialogEnablelocationModule.Hide();
                    _dialogEnablelocationModule = null;
                }
            });
        }

        /// <summary>
        /// Replaces any shown location prompt with an OK/No dialog whose OK action is
        /// OpenLocationOn; texts come from the current language, with both button labels
        /// upper-cased.
        /// </summary>
        public void EnablelocationModule()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                HideEnablelocationModule();
                _dialogEnablelocationModule = MainController.Instance.ShowDialogOkNo(
                    Localize.CurrentLanguage.TurnOnLocationServices,
                    OpenLocationOn,
                    Localize.CurrentLanguage.LocationServicesOff,
                    Localize.CurrentLanguage.Settings.ToUpper(), Localize.CurrentLanguage.Cancel.ToUpper());
            });
        }

        /// <summary>
        /// Opens the system location settings; unlike EnableLocation it has no null check and
        /// relies on ActionTryCatch for errors.
        /// </summary>
        public void OpenLocationOn()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                var intent = new Intent(Android.Provider.Settings.ActionLocationSourceSettings);
                CurrentContext.StartActivity(intent);
            });
        }

        /// <summary>
        /// The hosting activity must forward its results here. Capture codes report the single file
        /// at PhotoPath, an OK open-file result reads ClipData or Data, and any other cancelled
        /// result raises ActivityResultCancel. Collected files go out in a single ActivityResultOk
        /// call; any exception is swallowed and then no event is raised.
        /// </summary>
        public void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            try
            {
                Android.Net.Uri uri;
                bool limitedSize = false;
                List<OpenFileResultType> files = new List<OpenFileResultType>();
                OpenFileResultType file = null;
                long maxSize = 0;
                // For captures the cancel event is raised inside this branch, whatever the result
                // code.
                if (requestCode == VIDEO_CAPTURE_ResultCode || requestCode == IMAGE_CAPTURE_ResultCode)
                {
                    // Needs a stored path, an OK result and the file actually present on disk.
                    if (!string.IsNullOrEmpty(PhotoPath) && resultCode == Result.Ok && File.Exists(PhotoPath))
                    {
                        uri = PhotoVideoURI;
                        long size = 0;
                        try
                        {
                            // A failed size lookup counts as size zero.
                            size = AndroidFileManager.GetRealSizeFromURI(CurrentContext, uri, PhotoPath);
                        }
                        catch
                        {
                        }

                        // Zero size means nothing usable was written, so the cancel event fires
                        // and the empty file is deleted.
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
                            catch { }
                        }
                    }
                    else
                    {
                        EventManager.ActivityResultCancel?.Invoke();
                    }
                    // Reset after every capture result so a later result cannot reuse the old
                    // path.
                    PhotoPath = string.Empty;
                    PhotoVideoURI = null;
                }
                else if (requestCode == OPEN_FILE_ResultCode && resultCode == Result.Ok)
                {
                    // ClipData means a multiple selection; each item whose real path resolves is
                    // sized and checked against the chat limit, and items without a path are
                    // skipped.
                    if (data.ClipData != null)
                    {
                        var size = data.ClipData.ItemCount;
                        for (int i = 0; i < size; i++)
                        {
                            OpenFileResultType fileImage = new OpenFileResultType();
                            uri = data.ClipData.GetItemAt(i).Uri;
                            string path = AndroidFileManager.GetRealPathFromURI(CurrentContext, uri);
                            if (!string.IsNullOrEmpty(path))
                            {
                                fileImage.PathFile = path;
                                fileImage.Size = AndroidFileManager.GetRealSizeFromURI(CurrentContext, uri, path);
                                // The limit depends on whether the current chat is a group, and is
                                // read again for each item.
                                maxSize = AppData.ChatIsGroup(AppData.ChatControllerData.ChatId)
                                    ? AppData.CurrentRegisterService.MaxSizeGroup
                                    : AppData.CurrentRegisterService.MaxSizePrivate;
                                // Oversized items are dropped and flagged while the others still
                                // go through; with a limit of 10485760 bytes and items of 2 MB and
                                // 12 MB, only the 2 MB file is raised and then the limit dialog
                                // appears.
                                if (fileImage.Size > maxSize)
                                {
                                    limitedSize = true;
                                    fileImage = null;
                                }
                                if (fileImage != null)
                                {
                                    files.Add(fileImage);
                                }
                            }
                        }
                    }
                    else if (data.Data != null)
                    {
                        // A single selection is not checked against the size limit.
                        uri = data.Data;
                        string path = AndroidFileManager.GetRealPathFromURI(CurrentContext, uri);
                        if (!string.IsNullOrEmpty(path))
                        {
                            file = new OpenFileResultType();
                            file.PathFile = path;
                            file.Size = AndroidFileManager.GetRealSizeFromURI(CurrentContext, uri, path);
                        }
                    }
                }
                else if (resultCode == Result.Canceled)
                {
                    EventManager.ActivityResultCancel?.Invoke();
                }
                // The capture file, or a single selection, joins the list here so both paths raise
                // the same event.
                if (file != null)
                {
                    files.Add(file);
                }
                if (files.Count > 0)
                {
                    EventManager.ActivityResultOk?.Invoke(files);
                }
                if (limitedSize)
                {
                    // Bytes to megabytes with at most one decimal: 10485760 gives 10 and prints
                    // "10", 5767168 gives 5.5 and prints "5.5".
                    var countSize = Convert.ToDouble(maxSize) / 1024 / 1024;
                    var count = countSize.ToString("#.#");

                    // Shown after ActivityResultOk, so the accepted files have already been
                    // delivered.
                    MainController.Instance.ShowDialogOk(Localize.CurrentLanguage.GroupSizeLimited + " (" + count + Localize.CurrentLanguage.MB + ")", null, "TRBO.SOS");
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Stores the title and body extras only when both are non-empty, so a partial push keeps
        /// any earlier pending pair; show true displays it at once through ShowPushNotification.
        /// </summary>
        public void SetPushNotification(Intent intent, bool show = false)
        {
            if (intent.Extras != null)
            {
                var title = intent.Extras?.GetString("ExtraPushTitle") ?? string.Empty;
                var body = intent.Extras?.GetString("ExtraPushBody") ?? string.Empty;

                if (!string.IsNullOrEmpty(title) && !string.IsNullOrEmpty(body))
                {
                    _title = title;
                    _body = body;
                }

            }
            if (show)
            {
                ShowPushNotification();
            }

        }

        /// <summary>
        /// Finishes CurrentActivity together with the activities below it that share its affinity;
        /// errors are ignored.
        /// </summary>
        public void CloseAll()
        {
            try
            {
                CurrentActivity?.FinishAffinity();
            }
            catch { }
        }

        /// <summary>
        /// From API level M on checks the BLUETOOTH permission; earlier versions report true.
        /// </summary>
        public bool BluethoothPermissionState
        {
            get
            {
                if (Build.VERSION.SdkInt >= BuildVersionCodes.M)
                {
                    var checkSelfPermission = ContextCompat.CheckSelfPermission(CurrentContext, "android.permission.BLUETOOTH");
                    if (checkSelfPermission != Permission.Granted)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        /// <summary>
        /// From Q checks background location; on earlier versions, which have no separate
        /// background permission, falls back to the fine location check in
        /// LocationPermissionBeacons.
        /// </summary>
        public bool LocationPermissionBg
        {
            get
            {
                if (Build.VERSION.SdkInt >= BuildVersionCodes.Q)
                {
                    var grant = ContextCompat.CheckSelfPermission(CurrentContext, Android.Manifest.Permission.AccessBackgroundLocation) == Permission.Granted;
                    if (!grant)
                    {
                        return false;
                    }
                    return true;
                }
                else
                {
                    return LocationPermissionBeacons;
                }
            }
        }

        /// <summary>
        /// Removes any fragment tagged dialogKeyCodeBLE in its own committed transaction, then
        /// shows a new dialog on a fresh transaction added to the back stack, keeping it for
        /// StateKeyCodeBLEButtons.
        /// </summary>
        public void ShowKeyCodeBLEButtons()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                FragmentTransaction ft = AppActivityMain.SupportFragmentManager.BeginTransaction();
                var prev = AppActivityMain.SupportFragmentManager.FindFragmentByTag("dialogKeyCodeBLE");
                try
                {
                    if (prev != null)
                    {
                        // A committed transaction cannot be reused, which is why a new one is
                        // begun right after the commit.
                        ft.Remove(prev);
                        ft.Commit();
                        ft = AppActivityMain.SupportFragmentManager.BeginTransaction();
                    }
                }
                catch { }

                ft.AddToBackStack(null);

                this._keyCodeBLEActivity = KeyCodeBLEActivity.NewInstance(null);
                this._keyCodeBLEActivity.Show(ft, "dialogKeyCodeBLE");
            });
        }
        private KeyCodeBLEActivity _keyCodeBLEActivity;
        private KeyCodeActivity _keyCodeActivity;
        /// <summary>
        /// True only while the most recently shown BLE dialog reports IsShow; false before any has
        /// been shown.
        /// </summary>
        public bool StateKeyCodeBLEButtons
        {
            get
            {
                return _keyCodeBLEActivity != null && _keyCodeBLEActivity.IsShow;
            }
        }

        /// <summary>
        /// Same replace-and-show sequence as ShowKeyCodeBLEButtons, for the tag dialogKeyKode, with
        /// the dialog kept in _keyCodeActivity.
        /// </summary>
        public void ShowKeyCodeButtons()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                FragmentTransaction ft = AppActivityMain.SupportFragmentManager.BeginTransaction();
                var prev = AppActivityMain.SupportFragmentManager.FindFragmentByTag("dialogKeyKode");
                try
                {
                    if (prev != null)
                    {
                        ft.Remove(prev);
                        ft.Commit();
                        ft = AppActivityMain.SupportFragmentManager.BeginTransaction();
                    }
                }
                catch { }

                ft.AddToBackStack(null);

                this._keyCodeActivity = KeyCodeActivity.NewInstance(null);
                this._keyCodeActivity.Show(ft, "dialogKeyKode");
            });
        }

        /// <summary>
        /// Below M, WRITE_SETTINGS is checked like a normal permission; from M on it is granted
        /// from a settings screen, so Settings.System.CanWrite is asked instead.
        /// </summary>
        public bool WriteSettingsPermissionState
        {
            get
            {
                if (Build.VERSION.SdkInt < BuildVersionCodes.M)
                {

                    var grant = ContextCompat.CheckSelfPermission(CurrentContext,
                        Android.Manifest.Permission.WriteSettings) == Permission.Granted;
                    if (!grant)
                    {
                        return false;
                    }
                    return true;
                }
                else
                {
                    var settingsCanWrite = Settings.System.CanWrite(CurrentContext);
                    return settingsCanWrite;

                }
            }
        }

        /// <summary>
        /// When not granted, opens the write settings screen for this package and returns false, so
        /// the caller has to check again after the user returns; a null context gives false without
        /// opening anything.
        /// </summary>
        public bool GetWriteSettingsPermission()
        {
            if (!WriteSettingsPermissionState)
            {
                if (CurrentContext is null)
                {
                    return false;
                }
                string packageName = CurrentContext.PackageName;
                var intent = new Intent(Android.Provider.Settings.ActionManageWriteSettings);
                intent.SetData(Android.Net.Uri.Parse("package:" + packageName));
                CurrentContext.StartActivity(intent);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Opens the overlay permission screen for the activity's package with code 4422; if that
        /// result is forwarded to OnActivityResult, a cancelled result there raises
        /// ActivityResultCancel because no other branch matches the code.
        /// </summary>
        public void ShowTopOverlayPermission(Activity activity)
        {
            try
            {
                var intent = new Intent("android.settings.action.MANAGE_OVERLAY_PERMISSION", Android.Net.Uri.Parse("package:" + activity.PackageName));
                activity.StartActivityForResult(intent, REQUEST_CODE);
            }
            catch { }
        }
        /// <summary>
        /// Checks the camera permission and, when missing, requests PermissionsCamera with code
        /// 6000 and returns false.
        /// </summary>
        public bool GetCameraPermission()
        {
            if (Build.VERSION.SdkInt >= BuildVersionCodes.M)
            {
                var checkSelfPermission = ContextCompat.CheckSelfPermission(CurrentContext, Android.Manifest.Permission.Camera);
                if (checkSelfPermission != Permission.Granted)
                {
                    RequestPermissions(Permissions.PermissionsCamera, 6000);
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Collects each entry of PermissionsAll that is not granted and requests them together
        /// with code 9000; returns true only when all were granted beforehand.
        /// </summary>
        public bool GetALLPermission()
        {
            if (Build.VERSION.SdkInt >= BuildVersionCodes.M)
            {
                var granted = true;
                var permissionRequest = new List<string>();
                foreach (var item in Permissions.PermissionsAll)
                {
                    if (ContextCompat.CheckSelfPermission(CurrentContext, item) != Permission.Granted)
                    {
                        permissionRequest.Add(item);
                        granted = false;
                    }
                }
                if (!granted)
                {
                    // Code 9000 is shared with the API 33 branch of GetReadPermission.
                    RequestPermissions(permissionRequest.ToArray(), 9000);
                }
                return granted;
            }
            return true;
        }

        /// <summary>
        /// Разрешение на запись
        /// </summary>
        public bool GetWritePermission()
        {
            // From Tiramisu, when the app also targets Tiramisu or later, write access is reported
            // as granted without any check; otherwise WRITE_EXTERNAL_STORAGE is checked and
            // PermissionsWrite requested with code 1000.
            if (Build.VERSION.SdkInt >= BuildVersionCodes.M)
            {
                string permission = Android.Manifest.Permission.WriteExternalStorage;
                if (Build.VERSION.SdkInt >= BuildVersionCodes.Tiramisu
                    && CurrentContext.ApplicationInfo.TargetSdkVersion >= BuildVersionCodes.Tiramisu)
                {
                    return true;
                }

                var checkSelfPermission = ContextCompat.CheckSelfPermission(CurrentContext, permission);
                if (checkSelfPermission != Permission.Granted)
                {
                    RequestPermissions(Permissions.PermissionsWrite, 1000);
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// From R on, all-files access requires external storage manager status; earlier versions
        /// report true.
        /// </summary>
        public bool AllFillesState
        {
            get
            {
                if (Build.VERSION.SdkInt >= BuildVersionCodes.R)
                {
                    if (!Android.OS.Environment.IsExternalStorageManager)
                    {
                        return false;
                    }
                }
                return true;
            }
        }
        /// <summary>
        /// When access is missing, opens the all-files access page for this package and returns
        /// false; any exception also gives false.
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
            catch { return false; }
            return true;
        }

        /// <summary>
        /// Разрешение на чтение
        /// </summary>
        public bool GetReadPermission()
        {
            // From API 33 each entry of PermissionsReadApi33 is checked and the missing ones
            // requested with code 9000; from M to 32 READ_EXTERNAL_STORAGE is checked and
            // PermissionsRead requested with 7000; older versions report true.
            if (Build.VERSION.SdkInt >= BuildVersionCodes.Tiramisu)
            {
                var granted = true;
                var permissionRequest = new List<string>();
                foreach (var item in Permissions.PermissionsReadApi33)
                {
                    if (ContextCompat.CheckSelfPermission(CurrentContext, item) != Permission.Granted)
                    {
                        permissionRequest.Add(item);
                        granted = false;
                    }
                }
                if (!granted)
                {
                    RequestPermissions(permissionRequest.ToArray(), 9000);
                }
                return granted;
            }
            else if (Build.VERSION.SdkInt >= BuildVersionCodes.M)
            {
                var checkSelfPermission = ContextCompat.CheckSelfPermission(CurrentContext, Android.Manifest.Permission.ReadExternalStorage);
                if (checkSelfPermission != Permission.Granted)
                {
                    RequestPermissions(Permissions.PermissionsRead, 7000);
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// Разрешение на звонки
        /// </summary>
        public bool GetCallPermission()
        {
            // Checks READ_PHONE_STATE; when missing, requests PermissionsCall with code 3000 and
            // returns false.
            if (Build.VERSION.SdkInt >= BuildVersionCodes.M)
            {
                var checkSelfPermission = ContextCompat.CheckSelfPermission(CurrentContext, Android.Manifest.Permission.ReadPhoneState);
                if (checkSelfPermission != Permission.Granted)
                {
                    RequestPermissions(Permissions.PermissionsCall, 3000);
                    return false;
                }
            }
            return true;
        }

        public bool GetPhoneStatePermission()
        {
            // Checks MODIFY_AUDIO_SETTINGS; when missing, requests PermissionsPhoneState with code
            // 8000 and returns false.
            if (Build.VERSION.SdkInt >= BuildVersionCodes.M)
            {
                var checkSelfPermission = ContextCompat.CheckSelfPermission(CurrentContext, Android.Manifest.Permission.ModifyAudioSettings);
                if (checkSelfPermission != Permission.Granted)
                {
                    RequestPermissions(Permissions.PermissionsPhoneState, 8000);
                    return false;
                }
            }
            return true;
        }

        public bool GetPhoneCallPermission()
        {
            // Checks CALL_PHONE; when missing, requests PermissionsCallPhone with code 3001 and
            // returns false.
            if (Build.VERSION.SdkInt >= BuildVersionCodes.M)
            {
                var checkSelfPermission = ContextCompat.CheckSelfPermission(CurrentContext, Android.Manifest.Permission.CallPhone);
                if (checkSelfPermission != Permission.Granted)
                {
                    RequestPermissions(Permissions.PermissionsCallPhone, 3001);
                    return false;
                }
            }
            return true;
        }

        public bool GetAudioPermission()
        {
            // Checks RECORD_AUDIO; when missing, requests PermissionsAudio with code 4000 and
            // returns false.
            if (Build.VERSION.SdkInt >= BuildVersionCodes.M)
            {
                var checkSelfPermission = ContextCompat.CheckSelfPermission(CurrentContext, Android.Manifest.Permission.RecordAudio);
                if (checkSelfPermission != Permission.Granted)
                {
                    RequestPermissions(Permissions.PermissionsAudio, 4000);
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Set on the first call to Battery and cleared nowhere here, so the battery prompt is
        /// attempted at most once per instance.
        /// </summary>
        private bool _show;
        /// <summary>
        /// When the app is not exempt, opens the request to ignore battery optimizations for this
        /// package, adding NewTask because CurrentContext may not be an activity; the flag is set
        /// before the check, so even a failed attempt is not repeated, and errors are logged with
        /// their stack trace.
        /// </summary>
        public void Battery()
        {
            try
            {
                if (_show)
                {
                    return;
                }
                _show = true;
                if (Build.VERSION.SdkInt >= BuildVersionCodes.M)
                {
                    Intent intent = new Intent();
                    var packageName = CurrentContext.PackageName;
                    var pm = (PowerManager)CurrentContext.GetSystemService(Context.PowerService);
                    if (!pm.IsIgnoringBatteryOptimizations(packageName))
                    {
                        intent.SetAction(Android.Provider.Settings.ActionRequestIgnoreBatteryOptimizations);
                        intent.SetData(Android.Net.Uri.Parse("package:" + packageName));
                        intent.AddFlags(ActivityFlags.NewTask);
                        CurrentContext.StartActivity(intent);
                    }
                }
            }
            catch (Exception ex)
            {
                EventManager.AddLog?.Invoke(ex.StackTrace, LogsState.Error);
            }
        }

        /// <summary>
        /// Checks fine location; when missing, requests the background set or the plain set with
        /// code 2000 and returns false. An exception is swallowed and reported as true.
        /// </summary>
        public bool GetLocationPermission(bool background = true)
        {
            try
            {
                if (Build.VERSION.SdkInt >= BuildVersionCodes.M)
                {
                    var checkSelfPermission = ContextCompat.CheckSelfPermission(CurrentContext, Android.Manifest.Permission.AccessFineLocation);
                    if (checkSelfPermission != Permission.Granted)
                    {
                        RequestPermissions(background ? Permissions.PermissionsLocationBackground : Permissions.PermissionsLocation, 2000);
                        return false;
                    }
                }

            }
            catch { }
            return true;
        }

        /// <summary>
        /// From API level M on checks fine location without requesting it; earlier versions report
        /// true.
        /// </summary>
        public bool LocationPermissionBeacons
        {
            get
            {
                if (Build.VERSION.SdkInt >= BuildVersionCodes.M)
                {
                    var grant = ContextCompat.CheckSelfPermission(CurrentContext, Android.Manifest.Permission.AccessFineLocation) == Permission.Granted;
                    if (!grant)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        /// <summary>
        /// Включение модуля (местоположения)
        /// </summary>
        public void EnableLocation()
        {
            // Returns quietly when CurrentContext is null; errors from StartActivity are not
            // caught here.
            if (CurrentContext is null)
            {
                return;
            }
            Intent intent = new Intent(Android.Provider.Settings.ActionLocationSourceSettings);
            CurrentContext.StartActivity(intent);
        }

        /// <summary>
        /// Opens this app's details page in a new task that stays out of history and recents.
        /// </summary>
        public void ShowApplicationDetailsSettings()
        {
            Intent intent2 = new Intent();
            intent2.SetAction(Android.Provider.Settings.ActionApplicationDetailsSettings);
            intent2.AddCategory("android.intent.category.DEFAULT");
            intent2.SetData(Android.Net.Uri.Parse("package:" + CurrentContext.PackageName));
            intent2.AddFlags(ActivityFlags.NewTask);
            intent2.AddFlags(ActivityFlags.NoHistory);
            intent2.AddFlags(ActivityFlags.ExcludeFromRecents);
            CurrentContext.StartActivity(intent2);
        }

        /// <summary>
        /// Contains no await, so it runs synchronously, and the returned task completes before the
        /// user answers the request with code 2000.
        /// </summary>
        public async Task GetLocationPermissionAsync()
        {
            if (Build.VERSION.SdkInt >= BuildVersionCodes.M)
            {
                var checkSelfPermission = ContextCompat.CheckSelfPermission(CurrentContext, Android.Manifest.Permission.AccessFineLocation);
                if (checkSelfPermission != Permission.Granted)
                {
                    RequestPermissions(Permissions.PermissionsLocation, 2000);
                }
            }
        }

        /// <summary>
        /// Icon height in pixels, for example density 2.75 gives 50 × 2.75 = 137.5, truncated to
        /// 137; a zero from a failed density read is cached as 0 too.
        /// </summary>
        public int HeightIco
        {
            get
            {
                try
                {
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
        /// Same as HeightIco with 35 dp, for example density 2.75 gives 96.25, truncated to 96.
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
        /// Caches the display density; on failure logs the error and returns 0 without caching, so
        /// the next read tries again.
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
                    return _displayDensity.Value;
                }
                catch (Exception ex)
                {
                    EventManager.AddLog?.Invoke(ex.StackTrace, LogsState.Error);
                    _displayDensity = null;
                    return 0;
                }
            }
        }

        /// <summary>
        /// Looks up the system dimen status_bar_height; if the resource exists but yields 0, uses
        /// 25 dp, for example 75 px at density 3. The result, including 0 after a missing resource
        /// or an exception, is cached for the life of the instance.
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
                        int statusBarHeightId = CurrentActivity.Resources.GetIdentifier("status_bar_height", "dimen", "android");
                        _statusBarHeight = 0;
                        if (statusBarHeightId > 0)
                        {
                            _statusBarHeight = CurrentActivity.Resources.GetDimensionPixelSize(statusBarHeightId);
                            if (_statusBarHeight == 0)
                            {
                                _statusBarHeight = (int)(DisplayDensity * 25);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        EventManager.AddLog?.Invoke(ex.StackTrace, LogsState.Error);
                    }
                }
                return _statusBarHeight.Value;
            }
        }

        /// <summary>
        /// Read again on every call so rotation is reflected; on failure returns the last good
        /// value.
        /// </summary>
        public int CurrentScreenHeight
        {
            get
            {
                try
                {
                    _heightPixels = CurrentActivity.Resources.DisplayMetrics.HeightPixels;
                    return _heightPixels;
                }
                catch
                {
                    return _heightPixels;
                }
            }
        }
        public int CurrentScreenWidth
        {
            get
            {
                try
                {
                    _widthPixels = CurrentActivity.Resources.DisplayMetrics.WidthPixels;
                    return _widthPixels;
                }
                catch
                {
                    return _widthPixels;
                }
            }
        }


        /// <summary>
        /// Same lookup as StatusBarHeight for navigation_bar_height, with a 50 dp fallback when the
        /// resource yields 0, for example 150 px at density 3.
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
                        int statusBarHeightId = CurrentActivity.Resources.GetIdentifier("navigation_bar_height", "dimen", "android");
                        _navigationBarHeight = 0;
                        if (statusBarHeightId > 0)
                        {
                            _navigationBarHeight = CurrentActivity.Resources.GetDimensionPixelSize(statusBarHeightId);
                            if (_navigationBarHeight == 0)
                            {
                                _navigationBarHeight = (int)(DisplayDensity * 50);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        EventManager.AddLog?.Invoke(ex.StackTrace, LogsState.Error);
                    }
                }
                return _navigationBarHeight.Value;
            }
        }
    }
}
