// Stand-in for the Android platform (Mono.Android): android.content.Context and ContextWrapper.
// Broadcasts: RegisterReceiver keeps the receiver with its filter; SendBroadcast delivers a matching intent
// to each receiver's OnReceive on the main thread. System services are plain objects that report nothing
// unless fed. Files live under AndroidHost.Device.Root.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Android.OS;

namespace Android.Content
{
    public enum FileCreationMode
    {
        Private = 0,
        Append = 32768,
    }

    [Flags]
    public enum Bind
    {
        AutoCreate = 1,
    }

    public enum ReceiverFlags
    {
        Exported = 2,
    }

    public abstract class Context : Java.Lang.Object
    {
        public const string AudioService = "audio";
        public const string BluetoothService = "bluetooth";
        public const string CameraService = "camera";
        public const string ConnectivityService = "connectivity";
        public const string PowerService = "power";
        public const string TelephonyService = "phone";
        public const string WifiService = "wifi";
        public const string LocationService = "location";
        public const string NotificationService = "notification";
        public const string SensorService = "sensor";
        public const string VibratorService = "vibrator";
        public const string KeyguardService = "keyguard";
        public const string InputMethodService = "input_method";
        public const string LayoutInflaterService = "layout_inflater";
        public const string ActivityService = "activity";
        public const string AlarmService = "alarm";
        public const string ClipboardService = "clipboard";
        public const string NfcService = "nfc";
        public const string DisplayService = "display";
        public const string WindowService = "window";
        public const string UiModeService = "uimode";
        public const string StorageService = "storage";
        public const string VibratorManagerService = "vibrator_manager";

        sealed class Registration
        {
            public BroadcastReceiver Receiver;
            public IntentFilter Filter;
            public Context Context;
        }

        static readonly List<Registration> _receivers = new List<Registration>();
        static readonly Dictionary<string, object> _services = new Dictionary<string, object>();

        public virtual Context ApplicationContext => Android.App.Application.Context;

        public virtual string PackageName => AndroidHost.Device.PackageName;

        public virtual Android.Content.Res.Resources Resources => Android.Content.Res.Resources.System;

        public virtual Android.Content.Res.AssetManager Assets => Android.Content.Res.AssetManager.Instance;

        public virtual Android.Content.PM.PackageManager PackageManager => Android.Content.PM.PackageManager.Instance;

        public virtual ContentResolver ContentResolver => ContentResolver.Instance;

        public virtual Java.IO.File FilesDir => new Java.IO.File(AndroidHost.Device.Dir("data", "files"));

        public virtual Java.IO.File CacheDir => new Java.IO.File(AndroidHost.Device.Dir("data", "cache"));

        public virtual Java.IO.File GetExternalFilesDir(string type) => new Java.IO.File(AndroidHost.Device.Dir("sdcard", "Android", "data", PackageName, "files", type ?? ""));

        public virtual Java.IO.File[] GetExternalCacheDirs() => new[] { new Java.IO.File(AndroidHost.Device.Dir("sdcard", "Android", "data", PackageName, "cache")) };

        public virtual ISharedPreferences GetSharedPreferences(string name, FileCreationMode mode) => SharedPreferences.Get(name);

        public virtual bool DeleteSharedPreferences(string name) => SharedPreferences.Delete(name);

        /// <summary>The device's system services: plain objects that do nothing and report nothing unless fed.</summary>
        public virtual Java.Lang.Object GetSystemService(string name)
        {
            if (name == LayoutInflaterService)
                return Android.Views.LayoutInflater.From(this);
            lock (_services)
            {
                if (!_services.TryGetValue(name ?? "", out var service))
                {
                    service = CreateService(name);
                    _services[name ?? ""] = service;
                }
                return service as Java.Lang.Object;
            }
        }

        static object CreateService(string name)
        {
            switch (name)
            {
                case AudioService: return new Android.Media.AudioManager();
                case BluetoothService: return new Android.Bluetooth.BluetoothManager();
                case CameraService: return new Android.Hardware.Camera2.CameraManager();
                case ConnectivityService: return new Android.Net.ConnectivityManager();
                case PowerService: return new PowerManager();
                case TelephonyService: return new Android.Telephony.TelephonyManager();
                case WifiService: return new Android.Net.Wifi.WifiManager();
                case NotificationService: return new Android.App.NotificationManager();
                case AlarmService: return new Android.App.AlarmManager();
                case ActivityService: return new Android.App.ActivityManager();
                case KeyguardService: return new Android.App.KeyguardManager();
                case VibratorService: return new Vibrator();
                case LocationService: return new Android.Locations.LocationManager();
                case SensorService: return new Android.Hardware.SensorManager();
                case InputMethodService: return new Android.Views.InputMethods.InputMethodManager();
                case ClipboardService: return new ClipboardManager();
                case NfcService: return new Android.Nfc.NfcManager();
                case DisplayService: return new Android.Hardware.Display.DisplayManager();
                case WindowService: return Android.Views.WindowManagerImpl.Instance;
                case UiModeService: return new Android.App.UiModeManager();
                case StorageService: return new Android.OS.Storage.StorageManager();
                case VibratorManagerService: return new VibratorManager();
                case "sublcd": return Android.OS.Sublcd.Service();
                default: return null;
            }
        }

        public virtual void StartActivity(Intent intent) => AndroidHost.Activities.Start(this, intent);

        public virtual void StartActivity(Type type) => StartActivity(new Intent(this, type));

        public virtual void StartActivity(Intent intent, Bundle options) => StartActivity(intent);

        /// <summary>Starts the service the intent names (created once, then OnStartCommand), on the main thread.</summary>
        public virtual ComponentName StartService(Intent service) => AndroidHost.Services.Start(this, service);

        public virtual ComponentName StartForegroundService(Intent service) => AndroidHost.Services.Start(this, service);

        public virtual bool StopService(Intent name) => AndroidHost.Services.Stop(name);

        public virtual bool BindService(Intent service, IServiceConnection conn, [Android.Runtime.GeneratedEnum] Bind flags) => AndroidHost.Services.Bind(this, service, conn);

        public virtual void UnbindService(IServiceConnection conn) => AndroidHost.Services.Unbind(conn);

        public string GetString(int resId) => Resources.GetString(resId);

        public string GetString(int resId, params Java.Lang.Object[] formatArgs) => string.Format(Resources.GetString(resId) ?? "", formatArgs);

        public Android.Graphics.Drawables.Drawable GetDrawable(int id) => Resources.GetDrawable(id);

        public Android.Graphics.Color GetColor(int id) => Resources.GetColor(id, Theme);

        public virtual Android.Content.Res.Resources.Theme Theme => null;

        public virtual void SetTheme(int resid) { }

        public virtual Android.Content.PM.ApplicationInfo ApplicationInfo => new Android.Content.PM.ApplicationInfo { PackageName = PackageName };

        public virtual Java.IO.File GetDir(string name, FileCreationMode mode) => new Java.IO.File(AndroidHost.Device.Dir("data", "app_" + name));

        public virtual Java.IO.File DataDir => new Java.IO.File(AndroidHost.Device.Dir("data"));

        public virtual Java.IO.File ExternalCacheDir => GetExternalCacheDirs()[0];

        public virtual Java.IO.File[] GetExternalFilesDirs(string type) => new[] { GetExternalFilesDir(type) };

        public virtual Java.IO.File GetFileStreamPath(string name) => new Java.IO.File(Path.Combine(FilesDir.AbsolutePath, name));

        public virtual bool DeleteFile(string name)
        {
            var f = GetFileStreamPath(name);
            return f.Exists() && f.Delete();
        }

        public virtual Stream OpenFileOutput(string name, FileCreationMode mode) =>
            new FileStream(GetFileStreamPath(name).AbsolutePath, mode == FileCreationMode.Append ? FileMode.Append : FileMode.Create);

        public virtual Stream OpenFileInput(string name)
        {
            var f = GetFileStreamPath(name);
            if (!f.Exists())
                throw new Java.IO.FileNotFoundException(name);
            return File.OpenRead(f.AbsolutePath);
        }

        /// <summary>Every permission is granted on the stand-in device.</summary>
        public virtual Android.Content.PM.Permission CheckSelfPermission(string permission) => Android.Content.PM.Permission.Granted;

        public virtual Android.Content.PM.Permission CheckCallingOrSelfPermission(string permission) => Android.Content.PM.Permission.Granted;

        public Android.Content.Res.TypedArray ObtainStyledAttributes(Android.Util.IAttributeSet set, int[] attrs) => new Android.Content.Res.TypedArray();

        public Android.Content.Res.TypedArray ObtainStyledAttributes(Android.Util.IAttributeSet set, int[] attrs, int defStyleAttr, int defStyleRes) => new Android.Content.Res.TypedArray();

        public virtual Context CreateConfigurationContext(Android.Content.Res.Configuration overrideConfiguration) => this;

        public virtual Intent RegisterReceiver(BroadcastReceiver receiver, IntentFilter filter)
        {
            if (receiver == null)
                return null;
            lock (_receivers)
                _receivers.Add(new Registration { Receiver = receiver, Filter = filter, Context = this });
            return null;
        }

        public virtual Intent RegisterReceiver(BroadcastReceiver receiver, IntentFilter filter, ReceiverFlags flags) => RegisterReceiver(receiver, filter);

        public virtual void UnregisterReceiver(BroadcastReceiver receiver)
        {
            lock (_receivers)
            {
                if (_receivers.RemoveAll(r => r.Receiver == receiver) == 0)
                    throw new Java.Lang.IllegalArgumentException("Receiver not registered: " + receiver);
            }
        }

        /// <summary>Delivers the intent to every registered receiver whose filter has its action, on the main thread.</summary>
        public virtual void SendBroadcast(Intent intent)
        {
            var explicitType = intent?.Component?.ManagedType;
            if (explicitType != null && typeof(BroadcastReceiver).IsAssignableFrom(explicitType) && !explicitType.IsAbstract)
            {
                // A receiver named by the intent (declared in the manifest): a new instance gets it.
                var ctx = this;
                Looper.MainLooper.Enqueue(() => ((BroadcastReceiver)Activator.CreateInstance(explicitType, true)).OnReceive(ctx, intent), 0, null);
                return;
            }
            List<Registration> targets;
            lock (_receivers)
                targets = _receivers.Where(r => r.Filter != null && r.Filter.Matches(intent)).ToList();
            foreach (var r in targets)
            {
                var reg = r;
                Looper.MainLooper.Enqueue(() => reg.Receiver.OnReceive(reg.Context, intent), 0, null);
            }
        }
    }

    public class ContextWrapper : Context
    {
        Context _base;

        public ContextWrapper() { }

        public ContextWrapper(Context @base) { _base = @base; }

        protected ContextWrapper(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) { }

        public Context BaseContext => _base ?? this;


        protected void AttachBaseContext(Context @base) { _base = @base; }
    }

    public abstract class BroadcastReceiver : Java.Lang.Object
    {
        public abstract void OnReceive(Context context, Intent intent);

        public bool IsOrderedBroadcast => false;

        public void AbortBroadcast() { }

        public PendingResult GoAsync() => new PendingResult();

        public int ResultCode { get; set; }

        public sealed class PendingResult : Java.Lang.Object
        {
            public void Finish() { }
        }
    }

    public interface IServiceConnection : Android.Runtime.IJavaObject
    {
        void OnServiceConnected(ComponentName name, IBinder service);
        void OnServiceDisconnected(ComponentName name);
    }

    public class ContentResolver : Java.Lang.Object
    {
        internal static readonly ContentResolver Instance = new ContentResolver();

        /// <summary>file: URIs and plain paths open the file; content: URIs have no provider here.</summary>
        public Stream OpenInputStream(Android.Net.Uri uri)
        {
            var path = uri?.Path;
            if (uri?.Scheme == "content" || string.IsNullOrEmpty(path) || !File.Exists(path))
                throw new Java.IO.FileNotFoundException(uri?.ToString());
            return File.OpenRead(path);
        }

        /// <summary>Inserting into a media store: the row is a file under the device's external storage (named by
        /// its "_display_name"); the returned content URI opens that file for writing.</summary>
        public Android.Net.Uri Insert(Android.Net.Uri url, ContentValues values)
        {
            var name = values?.GetAsString("_display_name") ?? ("item" + DateTime.Now.Ticks);
            var dir = AndroidHost.Device.Dir("sdcard", "MediaStore");
            return Android.Net.Uri.FromFile(new Java.IO.File(Path.Combine(dir, name)));
        }

        public Stream OpenOutputStream(Android.Net.Uri uri)
        {
            var path = uri?.Path;
            if (uri?.Scheme == "content" || string.IsNullOrEmpty(path))
                throw new Java.IO.FileNotFoundException(uri?.ToString());
            return File.Create(path);
        }

        public int Delete(Android.Net.Uri url, string where, string[] selectionArgs) => 0;

        /// <summary>No content provider answers here: queries find nothing.</summary>
        public Android.Database.ICursor Query(Android.Net.Uri uri, string[] projection, string selection, string[] selectionArgs, string sortOrder) => null;
    }
}
