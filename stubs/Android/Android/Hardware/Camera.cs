// Stand-in for the Android platform (Mono.Android): android.hardware cameras (the old Camera API and Camera2).
// The old API finds no camera. Camera2 lists one back camera, id "0" (flash, sensor turned 90 degrees, 1920x1080,
// 1280x720 and 640x480 outputs): it opens, a capture session is configured, and each capture (10 a second
// while a repeating request runs) gives every ImageReader target a plain mid-grey frame of its size and format
// and the capture callbacks (an encoder's input surface is such a reader: its encoder takes the frame); frames to
// other surfaces (a preview) are not drawn.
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

    public enum LensFacing
    {
        Front = 0,
        Back = 1,
        External = 2,
    }

    public class CameraAccessException : Android.Util.AndroidException
    {
        public CameraAccessException() { }
        public CameraAccessException(string message) : base(message) { }
    }

    public class CameraManager : Java.Lang.Object
    {
        /// <summary>The one camera of the stand-in device.</summary>
        internal const string BackCamera = "0";

        public string[] GetCameraIdList() => new[] { BackCamera };

        public CameraCharacteristics GetCameraCharacteristics(string cameraId) => cameraId == BackCamera ? new CameraCharacteristics() : throw new Java.Lang.IllegalArgumentException("No camera " + cameraId);

        /// <summary>Opens the camera: OnOpened comes on the handler's thread (the main thread without one).</summary>
        public void OpenCamera(string cameraId, CameraDevice.StateCallback callback, Handler handler)
        {
            if (cameraId != BackCamera)
                throw new Java.Lang.IllegalArgumentException("No camera " + cameraId);
            var device = new HostCameraDevice(cameraId, callback, handler);
            HostCameraDevice.Post(handler, () => callback.OnOpened(device));
        }

        public void SetTorchMode(string cameraId, bool enabled)
        {
            if (cameraId != BackCamera)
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
        public static readonly Key LensInfoMinimumFocusDistance = new Key("android.lens.info.minimumFocusDistance");

        internal CameraCharacteristics() { }

        public Java.Lang.Object Get(Key key)
        {
            if (key == FlashInfoAvailable)
                return true;
            if (key == LensFacing)
                return new Java.Lang.Integer((int)Camera2.LensFacing.Back);
            if (key == SensorOrientation)
                return new Java.Lang.Integer(90);
            if (key == ScalerStreamConfigurationMap)
                return new Params.StreamConfigurationMap();
            return null;
        }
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
            public virtual void OnCaptureStarted(CameraCaptureSession session, CaptureRequest request, long timestamp, long frameNumber) { }
            public virtual void OnCaptureProgressed(CameraCaptureSession session, CaptureRequest request, CaptureResult partialResult) { }
            public virtual void OnCaptureCompleted(CameraCaptureSession session, CaptureRequest request, TotalCaptureResult result) { }
            public virtual void OnCaptureFailed(CameraCaptureSession session, CaptureRequest request, CaptureFailure failure) { }
            public virtual void OnCaptureSequenceCompleted(CameraCaptureSession session, int sequenceId, long frameNumber) { }
        }

        public abstract CameraDevice Device { get; }
        public abstract void Close();
        public abstract int SetRepeatingRequest(CaptureRequest request, CaptureCallback listener, Handler handler);
        public abstract int Capture(CaptureRequest request, CaptureCallback listener, Handler handler);
        public abstract void StopRepeating();
        public abstract void AbortCaptures();
    }

    public class CaptureResult : Java.Lang.Object
    {
        readonly CaptureRequest _request;
        internal CaptureResult(CaptureRequest request, long frameNumber) { _request = request; FrameNumber = frameNumber; }
        public long FrameNumber { get; }
        public CaptureRequest Request => _request;
        /// <summary>A result reports the values its request set.</summary>
        public Java.Lang.Object Get(CaptureRequest.Key key) => _request.Get(key);
    }

    public sealed class TotalCaptureResult : CaptureResult
    {
        internal TotalCaptureResult(CaptureRequest request, long frameNumber) : base(request, frameNumber) { }
    }

    public sealed class CaptureFailure : Java.Lang.Object
    {
    }

    public sealed class CaptureRequest : Java.Lang.Object
    {
        public sealed class Key : Java.Lang.Object
        {
            internal Key(string name) { Name = name; }
            public string Name { get; }
        }

        public static readonly Key ControlMode = new Key("android.control.mode");
        public static readonly Key ControlAfMode = new Key("android.control.afMode");
        public static readonly Key ControlAeMode = new Key("android.control.aeMode");
        public static readonly Key ControlAfTrigger = new Key("android.control.afTrigger");
        public static readonly Key FlashMode = new Key("android.flash.mode");
        public static readonly Key JpegOrientation = new Key("android.jpeg.orientation");

        readonly Dictionary<Key, Java.Lang.Object> _values;
        internal readonly List<Surface> Targets;

        CaptureRequest(Dictionary<Key, Java.Lang.Object> values, List<Surface> targets) { _values = values; Targets = targets; }

        public Java.Lang.Object Get(Key key) => _values.TryGetValue(key, out var v) ? v : null;

        public sealed class Builder : Java.Lang.Object
        {
            readonly Dictionary<Key, Java.Lang.Object> _values = new Dictionary<Key, Java.Lang.Object>();
            readonly List<Surface> _targets = new List<Surface>();
            public void AddTarget(Surface outputTarget) => _targets.Add(outputTarget);
            public void RemoveTarget(Surface outputTarget) => _targets.Remove(outputTarget);
            public void Set(Key key, Java.Lang.Object value) => _values[key] = value;
            public Java.Lang.Object Get(Key key) => _values.TryGetValue(key, out var v) ? v : null;
            public CaptureRequest Build() => new CaptureRequest(new Dictionary<Key, Java.Lang.Object>(_values), new List<Surface>(_targets));
        }
    }

    sealed class HostCameraDevice : CameraDevice
    {
        readonly CameraDevice.StateCallback _callback;
        readonly Handler _handler;
        HostCaptureSession _session;
        bool _closed;

        internal HostCameraDevice(string id, CameraDevice.StateCallback callback, Handler handler) { Id = id; _callback = callback; _handler = handler; }

        internal static void Post(Handler handler, System.Action action)
        {
            if (handler != null)
                handler.Post(action);
            else
                Looper.MainLooper.Enqueue(action, 0, null);
        }

        public override string Id { get; }

        public override void Close()
        {
            if (_closed)
                return;
            _closed = true;
            _session?.Close();
            Post(_handler, () => _callback.OnClosed(this));
        }

        public override CaptureRequest.Builder CreateCaptureRequest([GeneratedEnum] CameraTemplate templateType)
        {
            if (_closed)
                throw new Java.Lang.IllegalStateException("CameraDevice was already closed");
            return new CaptureRequest.Builder();
        }

        /// <summary>A new session closes the one before; OnConfigured comes on the handler's thread.</summary>
        public override void CreateCaptureSession(IList<Surface> outputs, CameraCaptureSession.StateCallback callback, Handler handler)
        {
            if (_closed)
                throw new Java.Lang.IllegalStateException("CameraDevice was already closed");
            _session?.Close();
            var session = _session = new HostCaptureSession(this, new List<Surface>(outputs ?? new List<Surface>()), callback, handler);
            Post(handler, () => callback.OnConfigured(session));
        }
    }

    sealed class HostCaptureSession : CameraCaptureSession
    {
        readonly HostCameraDevice _device;
        readonly List<Surface> _outputs;
        readonly CameraCaptureSession.StateCallback _callback;
        readonly Handler _handler;
        System.Threading.Timer _repeating;
        long _frame;
        int _sequence;
        bool _closed;

        internal HostCaptureSession(HostCameraDevice device, List<Surface> outputs, CameraCaptureSession.StateCallback callback, Handler handler)
        {
            _device = device;
            _outputs = outputs;
            _callback = callback;
            _handler = handler;
        }

        public override CameraDevice Device => _device;

        public override void Close()
        {
            if (_closed)
                return;
            StopRepeating();
            _closed = true;
            HostCameraDevice.Post(_handler, () => _callback.OnClosed(this));
        }

        public override int SetRepeatingRequest(CaptureRequest request, CaptureCallback listener, Handler handler)
        {
            Check(request);
            StopRepeating();
            var timer = _repeating = new System.Threading.Timer(_ => Shoot(request, listener, handler), null, 0, 100);
            return ++_sequence;
        }

        public override int Capture(CaptureRequest request, CaptureCallback listener, Handler handler)
        {
            Check(request);
            Shoot(request, listener, handler);
            return ++_sequence;
        }

        public override void StopRepeating()
        {
            _repeating?.Dispose();
            _repeating = null;
        }

        public override void AbortCaptures() => StopRepeating();

        void Check(CaptureRequest request)
        {
            if (_closed)
                throw new Java.Lang.IllegalStateException("Session has been closed");
            foreach (var target in request.Targets)
                if (!_outputs.Contains(target))
                    throw new Java.Lang.IllegalArgumentException("CaptureRequest contains unconfigured Input/Output Surface!");
        }

        // One frame: each ImageReader target gets an image, then the listener hears of the capture.
        void Shoot(CaptureRequest request, CaptureCallback listener, Handler handler)
        {
            if (_closed)
                return;
            long frame = System.Threading.Interlocked.Increment(ref _frame);
            long timestamp = System.Diagnostics.Stopwatch.GetTimestamp();
            foreach (var target in request.Targets)
                target.Reader?.Frame(timestamp);
            if (listener != null)
                HostCameraDevice.Post(handler, () =>
                {
                    listener.OnCaptureStarted(this, request, timestamp, frame);
                    listener.OnCaptureCompleted(this, request, new TotalCaptureResult(request, frame));
                });
        }
    }
}

namespace Android.Hardware.Camera2.Params
{
    /// <summary>The back camera's output sizes, the same for every format.</summary>
    public sealed class StreamConfigurationMap : Java.Lang.Object
    {
        internal StreamConfigurationMap() { }

        public Android.Util.Size[] GetOutputSizes(int format) => new[] { new Android.Util.Size(1920, 1080), new Android.Util.Size(1280, 720), new Android.Util.Size(640, 480) };

        public Android.Util.Size[] GetOutputSizes(Java.Lang.Class klass) => GetOutputSizes(0);
    }
}

namespace Android.Util
{
    public sealed class Size : Java.Lang.Object
    {
        public Size(int width, int height) { Width = width; Height = height; }
        public int Width { get; }
        public int Height { get; }
        public override string ToString() => Width + "x" + Height;
    }
}
