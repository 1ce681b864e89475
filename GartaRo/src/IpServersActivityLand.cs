/*
 * Registers an Android activity that inherits all behaviour from IpServersActivity unchanged and
 * differs only in its manifest attributes: a fixed landscape orientation, a start theme and
 * single-task launching.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Util;
using Android.Widget;
using Xamarin.Essentials;

namespace GartaRo
{
    /// <summary>
    /// SingleTask means a new launch reuses the existing instance in its task rather than stacking
    /// another copy.
    /// </summary>
    [Activity(LaunchMode = Android.Content.PM.LaunchMode.SingleTask,
                          AllowTaskReparenting = true,
                          Icon = "@drawable/ico_android",
                          Theme = "@style/MyThemeStart",
                          ScreenOrientation = Android.Content.PM.ScreenOrientation.Landscape)]

    public class IpServersActivityLand : IpServersActivity
    {

    }
}
