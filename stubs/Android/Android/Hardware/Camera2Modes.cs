// Stand-in for the Android platform (Mono.Android): the Camera2 auto-exposure, auto-focus and flash modes that
// a capture request sets (CameraMetadata's values).
namespace Android.Hardware.Camera2
{
    public enum ControlAEMode
    {
        Off = 0,
        On = 1,
        OnAutoFlash = 2,
        OnAlwaysFlash = 3,
        OnAutoFlashRedeye = 4,
    }

    public enum ControlAFMode
    {
        Off = 0,
        Auto = 1,
        Macro = 2,
        ContinuousVideo = 3,
        ContinuousPicture = 4,
        Edof = 5,
    }

    public enum FlashMode
    {
        Off = 0,
        Single = 1,
        Torch = 2,
    }
}
