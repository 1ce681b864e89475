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
                default: return null;
            }
        }

        public virtual void StartActivity(Intent intent) => AndroidHost.Activities.Start(this, intent);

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


        protected void AttachBaseContext(Context @base) { _base = @base; }
    }

    public abstract class BroadcastReceiver : Java.Lang.Object
    {
        public abstract void OnReceive(Context context, Intent intent);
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

        /// <summary>No content provider answers here: queries find nothing.</summary>
        public Android.Database.ICursor Query(Android.Net.Uri uri, string[] projection, string selection, string[] selectionArgs, string sortOrder) => null;
    }
}
