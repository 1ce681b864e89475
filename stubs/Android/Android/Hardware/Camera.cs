// Stand-in for the Android platform (Mono.Android): android.hardware cameras (the old Camera API and Camera2).
// The stand-in device has none: no camera ids, and opening one fails as it does on a device without a camera.
using System;
using System.Collections.Generic;
using Android.OS;
using Android.Runtime;
using Android.Views;

namespace Android.Hardware
{
    public enum CameraFacing
    {
        Back = 0,
        Front = 1,
    }

    public class Camera : Java.Lang.Object
    {
        public interface IPictureCallback : IJavaObject
        {
            void OnPictureTaken(byte[] data, Camera camera);
        }

        public interface IShutterCallback : IJavaObject
        {
            void OnShutter();
        }

        public class CameraInfo : Java.Lang.Object
        {
            public CameraFacing Facing { get; set; }
            public int Orientation { get; set; }
        }

        public class Parameters : Java.Lang.Object
        {
            public const string FlashModeOff = "off";
            public const string FlashModeOn = "on";
            public const string FlashModeTorch = "torch";
            public const string FlashModeAuto = "auto";

            public string FlashMode { get; set; } = FlashModeOff;
        }

        Camera() { }

        public static int NumberOfCameras => 0;

        public static void GetCameraInfo(int cameraId, CameraInfo cameraInfo) => throw new Java.Lang.RuntimeException("Unknown camera ID");

        public static Camera Open() => null;

        public static Camera Open(int cameraId) => throw new Java.Lang.RuntimeException("Fail to connect to camera service");

        public Parameters GetParameters() => new Parameters();

        public void SetParameters(Parameters @params) { }

        public void StartPreview() { }

        public void StopPreview() { }

        public void Release() { }

        public void TakePicture(IShutterCallback shutter, IPictureCallback raw, IPictureCallback jpeg) { }
    }
}

namespace Android.Hardware.Camera2
{
    public enum CameraError
    {
        CameraInUse = 1,
        MaxCamerasInUse = 2,
        CameraDisabled = 3,
        CameraDevice = 4,
        CameraService = 5,
    }

    public enum CameraTemplate
    {
        Preview = 1,
        StillCapture = 2,
        Record = 3,
        VideoSnapshot = 4,
        ZeroShutterLag = 5,
        Manual = 6,
    }

    public class CameraAccessException : Android.Util.AndroidException
    {
        public CameraAccessException() { }
        public CameraAccessException(string message) : base(message) { }
    }

    public class CameraManager : Java.Lang.Object
    {
        public string[] GetCameraIdList() => new string[0];

        public CameraCharacteristics GetCameraCharacteristics(string cameraId) => throw new Java.Lang.IllegalArgumentException("No camera " + cameraId);

        public void OpenCamera(string cameraId, CameraDevice.StateCallback callback, Handler handler) => throw new CameraAccessException("No camera " + cameraId);

        public void SetTorchMode(string cameraId, bool enabled)
        {
            if (System.Array.IndexOf(GetCameraIdList(), cameraId) < 0)
                throw new CameraAccessException("No camera " + cameraId);
            AndroidHost.Device.Show("torch " + (enabled ? "on" : "off"));
        }
    }

    public sealed class CameraCharacteristics : Java.Lang.Object
    {
        public sealed class Key : Java.Lang.Object
        {
            internal Key(string name) { Name = name; }
            public string Name { get; }
        }

        public static readonly Key FlashInfoAvailable = new Key("android.flash.info.available");
        public static readonly Key LensFacing = new Key("android.lens.facing");
        public static readonly Key SensorOrientation = new Key("android.sensor.orientation");
        public static readonly Key ScalerStreamConfigurationMap = new Key("android.scaler.streamConfigurationMap");

        public Java.Lang.Object Get(Key key) => null;
    }

    public abstract class CameraDevice : Java.Lang.Object
    {
        public abstract class StateCallback : Java.Lang.Object
        {
            public virtual void OnClosed(CameraDevice camera) { }
            public abstract void OnDisconnected(CameraDevice camera);
            public abstract void OnError(CameraDevice camera, [GeneratedEnum] CameraError error);
            public abstract void OnOpened(CameraDevice camera);
        }

        public abstract string Id { get; }
        public abstract void Close();
        public abstract CaptureRequest.Builder CreateCaptureRequest([GeneratedEnum] CameraTemplate templateType);
        public abstract void CreateCaptureSession(IList<Surface> outputs, CameraCaptureSession.StateCallback callback, Handler handler);
    }

    public abstract class CameraCaptureSession : Java.Lang.Object
    {
        public abstract class StateCallback : Java.Lang.Object
        {
            public virtual void OnActive(CameraCaptureSession session) { }
            public virtual void OnClosed(CameraCaptureSession session) { }
            public abstract void OnConfigured(CameraCaptureSession session);
            public abstract void OnConfigureFailed(CameraCaptureSession session);
            public virtual void OnReady(CameraCaptureSession session) { }
        }

        public abstract class CaptureCallback : Java.Lang.Object
        {
        }

        public abstract CameraDevice Device { get; }
        public abstract void Close();
        public abstract int SetRepeatingRequest(CaptureRequest request, CaptureCallback listener, Handler handler);
        public abstract int Capture(CaptureRequest request, CaptureCallback listener, Handler handler);
        public abstract void StopRepeating();
    }

    public sealed class CaptureRequest : Java.Lang.Object
    {
        public sealed class Builder : Java.Lang.Object
        {
            public void AddTarget(Surface outputTarget) { }
            public CaptureRequest Build() => new CaptureRequest();
        }
    }
}
