// Stand-in for the Android platform (Mono.Android): android.hardware cameras. The stand-in device has none.
namespace Android.Hardware
{
    public class Camera : Java.Lang.Object
    {
        public static int NumberOfCameras => 0;
    }
}

namespace Android.Hardware.Camera2
{
    public class CameraAccessException : Android.Util.AndroidException
    {
    }

    public class CameraManager : Java.Lang.Object
    {
        public string[] GetCameraIdList() => new string[0];
    }
}
