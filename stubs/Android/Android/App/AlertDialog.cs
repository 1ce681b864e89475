// Stand-in for the Android platform (Mono.Android): android.app.AlertDialog.
namespace Android.App
{
    public class AlertDialog : Java.Lang.Object
    {
    }
}
