// Stand-in for the Android platform (Mono.Android): android.os basics (Build, Bundle, Environment, binders, power).
using System;
using System.Collections.Generic;
using Android.Runtime;

namespace Android.OS
{
    public enum BuildVersionCodes
    {
        Base = 1, Cupcake = 3, Donut = 4, Eclair = 5, Froyo = 8, Gingerbread = 9, Honeycomb = 11, IceCreamSandwich = 14,
        JellyBean = 16, JellyBeanMr1 = 17, JellyBeanMr2 = 18, Kitkat = 19, KitkatWatch = 20, Lollipop = 21, LollipopMr1 = 22,
        M = 23, N = 24, NMr1 = 25, O = 26, OMr1 = 27, P = 28, Q = 29, R = 30, S = 31, SV2 = 32, Tiramisu = 33,
    }

    /// <summary>The device's identity; a host or a test may set Manufacturer and Model to be another device.</summary>
    public static class Build
    {
        public static string Manufacturer { get; set; } = "Google";
        public static string Model { get; set; } = "sdk_gphone64_x86_64";
        public static string Device { get; set; } = "emulator64_x86_64";
        public static string[] SupportedAbis { get; set; } = { "x86_64" };

        public static class VERSION
        {
            public static BuildVersionCodes SdkInt { get; set; } = BuildVersionCodes.Tiramisu;
            public static string Release { get; set; } = "13";
        }
    }

    public static class SystemClock
    {

        public static long ElapsedRealtime() => System.Environment.TickCount64;
    }

    public interface IParcelable : IJavaObject
    {
    }


    /// <summary>Key/value extras. Values keep their .NET type; Get wraps them as Java objects.</summary>
    public sealed class Bundle : Java.Lang.Object, IParcelable
    {
        readonly Dictionary<string, object> _values = new Dictionary<string, object>();

        public Bundle() { }

        public Bundle(Bundle b)
        {
            if (b != null)
                foreach (var kv in b._values)
                    _values[kv.Key] = kv.Value;
        }

        public ICollection<string> KeySet() => _values.Keys;

        public bool IsEmpty => _values.Count == 0;


        public bool ContainsKey(string key) => key != null && _values.ContainsKey(key);

        public void Remove(string key) => _values.Remove(key);

        internal object Raw(string key) => key != null && _values.TryGetValue(key, out var v) ? v : null;

        internal void PutRaw(string key, object value) => _values[key] = value;

        public string GetString(string key) => Raw(key) as string;
        public string GetString(string key, string defaultValue) => Raw(key) as string ?? defaultValue;
        public int GetInt(string key) => Raw(key) is int i ? i : 0;
        public int GetInt(string key, int defaultValue) => Raw(key) is int i ? i : defaultValue;
        public long GetLong(string key) => Raw(key) is long l ? l : 0;
        public long GetLong(string key, long defaultValue) => Raw(key) is long l ? l : defaultValue;
        public bool GetBoolean(string key) => Raw(key) is bool b && b;
        public bool GetBoolean(string key, bool defaultValue) => Raw(key) is bool b ? b : defaultValue;
        public double GetDouble(string key) => Raw(key) is double d ? d : 0;
        public float GetFloat(string key) => Raw(key) is float f ? f : 0;
        public byte[] GetByteArray(string key) => Raw(key) as byte[];
        public string[] GetStringArray(string key) => Raw(key) as string[];
        public Bundle GetBundle(string key) => Raw(key) as Bundle;
        public Java.Lang.Object GetParcelable(string key) => Raw(key) as Java.Lang.Object;
        public void PutString(string key, string value) => PutRaw(key, value);
        public void PutInt(string key, int value) => PutRaw(key, value);
        public void PutLong(string key, long value) => PutRaw(key, value);
        public void PutBoolean(string key, bool value) => PutRaw(key, value);
        public void PutDouble(string key, double value) => PutRaw(key, value);
        public void PutFloat(string key, float value) => PutRaw(key, value);
        public void PutByteArray(string key, byte[] value) => PutRaw(key, value);
        public void PutStringArray(string key, string[] value) => PutRaw(key, value);
        public void PutBundle(string key, Bundle value) => PutRaw(key, value);
        public void PutParcelable(string key, IParcelable value) => PutRaw(key, value);
        public void PutAll(Bundle bundle) { if (bundle != null) foreach (var k in bundle.KeySet()) PutRaw(k, bundle.Raw(k)); }
        public void Clear() => _values.Clear();
        public int Size() => _values.Count;

        public Java.Lang.Object Get(string key)
        {
            var v = Raw(key);
            switch (v)
            {
                case null: return null;
                case Java.Lang.Object o: return o;
                case Java.Lang.Object[] arr: return new Java.Lang.Object(arr);
                default: return new Java.Lang.Object(v);
            }
        }


    }

    /// <summary>Storage folders of the device, under AndroidHost.Device.Root.</summary>
    public static class Environment
    {
        public const string DirectoryDownloads = "Download";
        public const string DirectoryDocuments = "Documents";
        public const string DirectoryMovies = "Movies";

        public static Java.IO.File ExternalStorageDirectory => new Java.IO.File(AndroidHost.Device.Dir("sdcard"));


        /// <summary>The app may manage all files on the stand-in device.</summary>
        public static bool IsExternalStorageManager => true;

        public const string MediaMounted = "mounted";

        public static string ExternalStorageState => MediaMounted;

        public static Java.IO.File DataDirectory => new Java.IO.File(AndroidHost.Device.Dir("data"));

        public static Java.IO.File GetExternalStoragePublicDirectory(string type) => new Java.IO.File(AndroidHost.Device.Dir("sdcard", type ?? ""));
    }

    [Flags]
    public enum WakeLockFlags
    {
        Partial = 1,
        Full = 26,
        ProximityScreenOff = 32,
        AcquireCausesWakeup = 268435456,
    }

    public class PowerManager : Java.Lang.Object
    {


        public WakeLock NewWakeLock(WakeLockFlags levelAndFlags, string tag) => new WakeLock();

        public static PowerManager FromContext(Android.Content.Context context) => (PowerManager)context.GetSystemService(Android.Content.Context.PowerService);

        /// <summary>The app is not held back by battery optimisation here.</summary>
        public bool IsIgnoringBatteryOptimizations(string packageName) => true;

        public bool IsInteractive => true;

        public bool IsScreenOn => true;

        public bool IsPowerSaveMode => false;

        public bool IsDeviceIdleMode => false;

        public class WakeLock : Java.Lang.Object
        {
            int _count;
            public bool IsHeld => _count > 0;
            public void Acquire() => _count++;
            public void Acquire(long timeout) => _count++;
            public void Release() => _count = Math.Max(0, _count - 1);
            public void Release(WakeLockFlags flags) => Release();
            public void SetReferenceCounted(bool value) { }
        }
    }
}
