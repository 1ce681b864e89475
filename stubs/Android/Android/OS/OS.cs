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

    public interface IBinder : IJavaObject
    {
    }

    public interface IInterface : IJavaObject
    {
        IBinder AsBinder();
    }

    public class Binder : Java.Lang.Object, IBinder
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

        public class WakeLock : Java.Lang.Object
        {
            int _count;
            public bool IsHeld => _count > 0;
            public void Acquire() => _count++;
            public void Acquire(long timeout) => _count++;
            public void Release() => _count = Math.Max(0, _count - 1);
            public void Release(WakeLockFlags flags) => Release();
        }
    }
}
