using Android.App;
using Android.Content;
using Android.OS;

namespace GartaRo
{
    /// <summary>
    /// Background companion of CameraActivity. Its static state tells the camera code whether the
    /// camera screen is shown, collapsed or gone, and whether a video is being recorded, so a new
    /// screen waits until a running recording ends.
    /// </summary>
    [Service]
    public class CameraAgent : Service
    {
        public static ActivityState ActivityState = ActivityState.Off;

        /// <summary>
        /// Set by CamerasManager while a video is being recorded.
        /// </summary>
        public static bool IsRecording;

        public override IBinder OnBind(Intent intent)
        {
            // Binding is not supported; the service only runs when started.
            return null;
        }

        public override StartCommandResult OnStartCommand(Intent intent, StartCommandFlags flags, int startId)
        {
            return StartCommandResult.NotSticky;
        }
    }
}
