using Android.App;
using Android.Content;
using Android.Content.PM;

namespace GartaRo
{
    /// <summary>
    /// Second loading screen, registered as a home screen. It starts disabled; LoadingActivity
    /// enables it on small-display devices and hands over to it, so the app is the device's
    /// launcher there. It behaves as LoadingActivity in every other way.
    /// </summary>
    [Activity(Enabled = false, Exported = true, ShowWhenLocked = true, TurnScreenOn = true, LaunchMode = LaunchMode.SingleTask, Theme = "@style/MyThemeLoading", Icon = "@drawable/ico_android", ScreenOrientation = ScreenOrientation.User)]
    [IntentFilter(new[] { Intent.ActionMain }, Categories = new[] { Intent.CategoryHome, Intent.CategoryDefault })]
    public class LoadingActivityL : LoadingActivity
    {
    }
}
