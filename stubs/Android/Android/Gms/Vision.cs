// Stand-in for Google Play Services vision (Android.Gms.Vision): a barcode detector with a camera source.
// There is no camera: nothing is detected unless a host shows a code (AndroidHost.Barcodes.Show), which
// reaches every running detector's processor.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Runtime;

namespace Android.Gms.Vision
{
    public abstract class Detector : Java.Lang.Object
    {
        public interface IProcessor : IJavaObject
        {
            void ReceiveDetections(Detections detections);
            void Release();
        }

        public class Detections : Java.Lang.Object
        {
            internal Detections(Android.Util.SparseArray items) { DetectedItems = items; }
            public Android.Util.SparseArray DetectedItems { get; }
            public bool DetectorIsOperational() => true;
        }

        internal IProcessor Processor;

        public bool IsOperational => true;

        public void SetProcessor(IProcessor processor) => Processor = processor;

        public virtual void Release() => Processor = null;
    }

    public sealed class Frame : Java.Lang.Object
    {
        public sealed class Builder : Java.Lang.Object
        {
            public Builder SetBitmap(Android.Graphics.Bitmap image) => this;
            public Frame Build() => new Frame();
        }
    }

    public enum CameraFacing
    {
        Back = 0,
        Front = 1,
    }

    public sealed class CameraSource : Java.Lang.Object
    {
        public const int CameraFacingBack = 0;
        public const int CameraFacingFront = 1;

        readonly Detector _detector;

        CameraSource(Detector detector) { _detector = detector; }

        public sealed class Builder : Java.Lang.Object
        {
            readonly Detector _detector;
            public Builder(Context context, Detector detector) { _detector = detector; }
            public Builder SetFacing([GeneratedEnum] CameraFacing facing) => this;
            public Builder SetFacing(int facing) => this;
            public Builder SetRequestedFps(float fps) => this;
            public Builder SetRequestedPreviewSize(int width, int height) => this;
            public Builder SetAutoFocusEnabled(bool autoFocusEnabled) => this;
            public CameraSource Build() => new CameraSource(_detector);
        }

        /// <summary>The source "runs": its detector receives what a host shows.</summary>
        public CameraSource Start(Android.Views.ISurfaceHolder surfaceHolder)
        {
            AndroidHost.Barcodes.Running(_detector, true);
            return this;
        }

        public CameraSource Start() => Start(null);

        public void Stop() => AndroidHost.Barcodes.Running(_detector, false);

        public void Release() => Stop();
    }
}

namespace Android.Gms.Vision.Barcodes
{
    [Flags]
    public enum BarcodeFormat
    {
        AllFormats = 0,
        Code128 = 1,
        DataMatrix = 16,
        Ean13 = 32,
        QrCode = 256,
    }

    public sealed class Barcode : Java.Lang.Object
    {
        internal Barcode(string rawValue) { RawValue = rawValue; DisplayValue = rawValue; }
        public string RawValue { get; }
        public string DisplayValue { get; }
        public BarcodeFormat Format => BarcodeFormat.QrCode;
    }

    public sealed class BarcodeDetector : Detector
    {
        public sealed class Builder : Java.Lang.Object
        {
            public Builder(Context context) { }
            public Builder SetBarcodeFormats(BarcodeFormat format) => this;
            public BarcodeDetector Build() => new BarcodeDetector();
        }
    }
}

namespace Android.Util
{
    public class SparseArray : Java.Lang.Object
    {
        readonly SortedDictionary<int, Java.Lang.Object> _items = new SortedDictionary<int, Java.Lang.Object>();

        public SparseArray() { }

        public SparseArray(int initialCapacity) { }

        public int Size() => _items.Count;

        public void Put(int key, Java.Lang.Object value) => _items[key] = value;

        public Java.Lang.Object Get(int key) => _items.TryGetValue(key, out var v) ? v : null;

        public Java.Lang.Object ValueAt(int index) => new List<Java.Lang.Object>(_items.Values)[index];

        public int KeyAt(int index) => new List<int>(_items.Keys)[index];

        public void Clear() => _items.Clear();
    }
}

namespace AndroidHost
{
    /// <summary>What the camera sees, for barcode detectors: a host shows a code's text.</summary>
    public static partial class Barcodes
    {
        static readonly List<Android.Gms.Vision.Detector> _running = new List<Android.Gms.Vision.Detector>();

        internal static void Running(Android.Gms.Vision.Detector detector, bool on)
        {
            lock (_running)
            {
                _running.Remove(detector);
                if (on && detector != null)
                    _running.Add(detector);
            }
        }

        /// <summary>A QR code with this text in front of the camera: each running detector's processor receives it (on a worker thread, as from the camera).</summary>
        public static void Show(string rawValue)
        {
            List<Android.Gms.Vision.Detector> running;
            lock (_running)
                running = new List<Android.Gms.Vision.Detector>(_running);
            foreach (var d in running)
            {
                var items = new Android.Util.SparseArray();
                items.Put(0, new Android.Gms.Vision.Barcodes.Barcode(rawValue));
                d.Processor?.ReceiveDetections(new Android.Gms.Vision.Detector.Detections(items));
            }
        }
    }
}
