// Stand-in for Google Play's in-app update API (Play Core, Xamarin.Google.Android.Play.Core.AppUpdate): the app asks
// the Play Store app on the device for the newest version of itself that the store has published. That version
// (its version code) is what the host published (AndroidHost.Store, the device's `store CODE`), kept under the device
// root as the Play Store app keeps it; until then the store has the installed version (code 1), none newer.
using System.IO;
using Android.Content;

namespace Xamarin.Google.Android.Play.Core.AppUpdate
{
    public interface IAppUpdateManager : global::Android.Runtime.IJavaObject
    {
        /// <summary>Completes with the AppUpdateInfo of the app.</summary>
        global::Android.Gms.Tasks.Task AppUpdateInfo { get; }
    }

    public static class AppUpdateManagerFactory
    {
        public static IAppUpdateManager Create(Context context) => new Manager();

        sealed class Manager : Java.Lang.Object, IAppUpdateManager
        {
            public global::Android.Gms.Tasks.Task AppUpdateInfo => global::Android.Gms.Tasks.Task.FromResult(new AppUpdateInfo(AndroidHost.Store.VersionCode));
        }
    }

    public class AppUpdateInfo : Java.Lang.Object
    {
        readonly int _availableVersionCode;

        internal AppUpdateInfo(int availableVersionCode) { _availableVersionCode = availableVersionCode; }

        public int AvailableVersionCode() => _availableVersionCode;
    }
}

namespace AndroidHost
{
    /// <summary>Google Play, as the device's Play Store app knows it: the newest version code published of the app.</summary>
    public static class Store
    {
        static string File => Path.Combine(Device.Dir("store"), Device.PackageName);

        public static int VersionCode
        {
            get => System.IO.File.Exists(File) && int.TryParse(System.IO.File.ReadAllText(File), out var code) ? code : 1;
            set => System.IO.File.WriteAllText(File, value.ToString());
        }
    }
}
