// Stand-in for the Android platform (Mono.Android): android.content.pm. Every permission is granted;
// the device reports no camera and no telephony; no other app resolves an intent. The app's components are
// enabled unless it disables them.
using Android.Content;

namespace Android.Content.PM
{
    public enum Permission
    {
        Denied = -1,
        Granted = 0,
    }

    [System.Flags]
    public enum PackageInfoFlags
    {
        MatchDefaultOnly = 65536,
    }

    public class ResolveInfo : Java.Lang.Object
    {
        public ActivityInfo ActivityInfo { get; set; }
    }

    public class ActivityInfo : PackageItemInfo
    {
    }

    public class PackageInfo : Java.Lang.Object
    {
        public string PackageName { get; set; }
        public string VersionName { get; set; }
        public int VersionCode { get; set; }
        public long LongVersionCode { get; set; }
        public ApplicationInfo ApplicationInfo { get; set; }
    }

    public enum ComponentEnabledState
    {
        Default = 0,
        Enabled = 1,
        Disabled = 2,
        DisabledUser = 3,
        DisabledUntilUsed = 4,
    }

    [System.Flags]
    public enum ComponentEnableOption
    {
        None = 0,
        DontKillApp = 1,
    }

    public class NameNotFoundException : Android.Util.AndroidException
    {
        public NameNotFoundException() { }
        public NameNotFoundException(string name) : base(name) { }
    }

    public class PackageItemInfo : Java.Lang.Object
    {
        public string PackageName { get; set; }
        public string Name { get; set; }
    }

    public class ApplicationInfo : PackageItemInfo
    {
        public string DataDir => AndroidHost.Device.Root;
        public string SourceDir => System.AppContext.BaseDirectory;
        public Android.OS.BuildVersionCodes TargetSdkVersion => Android.OS.BuildVersionCodes.Tiramisu;
    }

    public class PackageManager : Java.Lang.Object
    {
        public const string FeatureCamera = "android.hardware.camera";
        public const string FeatureTelephony = "android.hardware.telephony";
        public const string FeatureBluetoothLe = "android.hardware.bluetooth_le";
        public const string FeatureCameraFlash = "android.hardware.camera.flash";
        public const string FeatureSensorProximity = "android.hardware.sensor.proximity";
        public const string FeatureSensorAccelerometer = "android.hardware.sensor.accelerometer";
        public const string FeatureNfc = "android.hardware.nfc";
        public const string FeatureLocationGps = "android.hardware.location.gps";

        /// <summary>The app's own version (a host may set it).</summary>
        public static string VersionName { get; set; } = "1.0";

        static readonly System.Collections.Generic.Dictionary<string, ComponentEnabledState> _components = new System.Collections.Generic.Dictionary<string, ComponentEnabledState>();

        internal static readonly PackageManager Instance = new PackageManager();

        /// <summary>The stand-in device's features: an accelerometer, a proximity sensor, NFC, GPS, a camera (Android.Hardware.Camera2) and Bluetooth LE; no telephony.</summary>
        public bool HasSystemFeature(string name) => name == FeatureSensorProximity || name == FeatureSensorAccelerometer || name == FeatureNfc || name == FeatureLocationGps || name == FeatureCamera || name == FeatureBluetoothLe;

        /// <summary>The app's own package only.</summary>
        public PackageInfo GetPackageInfo(string packageName, PackageInfoFlags flags)
        {
            if (packageName != AndroidHost.Device.PackageName)
                throw new NameNotFoundException(packageName);
            return new PackageInfo { PackageName = packageName, VersionName = VersionName, VersionCode = 1, LongVersionCode = 1, ApplicationInfo = new ApplicationInfo { PackageName = packageName } };
        }

        public PackageInfo GetPackageInfo(string packageName, int flags) => GetPackageInfo(packageName, (PackageInfoFlags)flags);

        /// <summary>Installed by hand (no store): null, as for a side-loaded app.</summary>
        public string GetInstallerPackageName(string packageName) => null;

        public ComponentEnabledState GetComponentEnabledSetting(ComponentName componentName)
        {
            lock (_components)
                return _components.TryGetValue(componentName?.ClassName ?? "", out var s) ? s : ComponentEnabledState.Default;
        }

        public void SetComponentEnabledSetting(ComponentName componentName, ComponentEnabledState newState, ComponentEnableOption flags)
        {
            lock (_components)
                _components[componentName?.ClassName ?? ""] = newState;
        }

        public Intent GetLaunchIntentForPackage(string packageName) => null;

        public ResolveInfo ResolveActivity(Intent intent, PackageInfoFlags flags) => null;

        public ResolveInfo ResolveActivity(Intent intent, int flags) => null;

        public System.Collections.Generic.IList<ResolveInfo> QueryIntentActivities(Intent intent, PackageInfoFlags flags) => new System.Collections.Generic.List<ResolveInfo>();
    }
}
