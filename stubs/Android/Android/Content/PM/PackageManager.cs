// Stand-in for the Android platform (Mono.Android): android.content.pm. Every permission is granted;
// the device reports no camera and no telephony; no other app resolves an intent.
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
    }

    public class PackageManager : Java.Lang.Object
    {
        public const string FeatureCamera = "android.hardware.camera";
        public const string FeatureTelephony = "android.hardware.telephony";
        public const string FeatureBluetoothLe = "android.hardware.bluetooth_le";

        internal static readonly PackageManager Instance = new PackageManager();

        public bool HasSystemFeature(string name) => false;

        public ResolveInfo ResolveActivity(Intent intent, PackageInfoFlags flags) => null;
    }
}
