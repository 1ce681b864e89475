// Stand-in for the Android platform (Mono.Android): android.hardware sensors. The device has an accelerometer,
// a light and a proximity sensor that report nothing unless a host feeds AndroidHost.SensorEvents.Feed.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Runtime;

namespace Android.Hardware
{
    public enum SensorType
    {
        All = -1,
        Accelerometer = 1,
        MagneticField = 2,
        Orientation = 3,
        Gyroscope = 4,
        Light = 5,
        Pressure = 6,
        Proximity = 8,
        Gravity = 9,
        LinearAcceleration = 10,
        RotationVector = 11,
        StepCounter = 19,
    }

    public enum SensorDelay
    {
        Fastest = 0,
        Game = 1,
        Ui = 2,
        Normal = 3,
    }

    public enum SensorStatus
    {
        NoContact = -1,
        Unreliable = 0,
        AccuracyLow = 1,
        AccuracyMedium = 2,
        AccuracyHigh = 3,
    }

    public sealed class Sensor : Java.Lang.Object
    {
        internal Sensor(SensorType type, string name, float maximumRange) { Type = type; Name = name; MaximumRange = maximumRange; }
        public SensorType Type { get; }
        public string Name { get; }
        public string Vendor => "stand-in";
        public float MaximumRange { get; }
        public float Resolution => 0.01f;
        public float Power => 0.1f;
    }

    public class SensorEvent : Java.Lang.Object
    {
        internal SensorEvent(Sensor sensor, float[] values)
        {
            Sensor = sensor;
            Values = values;
            Timestamp = Java.Lang.JavaSystem.NanoTime();
        }
        public Sensor Sensor { get; }
        public IList<float> Values { get; }
        public long Timestamp { get; }
        public SensorStatus Accuracy => SensorStatus.AccuracyHigh;
    }

    public interface ISensorEventListener : IJavaObject
    {
        void OnAccuracyChanged(Sensor sensor, [GeneratedEnum] SensorStatus accuracy);
        void OnSensorChanged(SensorEvent e);
    }

    public class SensorManager : Java.Lang.Object
    {
        public const float GravityEarth = 9.80665f;

        internal static readonly Sensor[] All =
        {
            new Sensor(SensorType.Accelerometer, "Accelerometer", 78.4532f),
            new Sensor(SensorType.Light, "Light", 40000f),
            new Sensor(SensorType.Proximity, "Proximity", 5f),
        };

        public Sensor GetDefaultSensor([GeneratedEnum] SensorType type) => All.FirstOrDefault(s => s.Type == type);

        public IList<Sensor> GetSensorList([GeneratedEnum] SensorType type) => All.Where(s => type == SensorType.All || s.Type == type).ToList();

        public bool RegisterListener(ISensorEventListener listener, Sensor sensor, [GeneratedEnum] SensorDelay samplingPeriodUs)
        {
            if (listener == null || sensor == null)
                return false;
            AndroidHost.SensorEvents.Add(listener, sensor);
            return true;
        }

        public void UnregisterListener(ISensorEventListener listener) => AndroidHost.SensorEvents.Remove(listener, null);

        public void UnregisterListener(ISensorEventListener listener, Sensor sensor) => AndroidHost.SensorEvents.Remove(listener, sensor);
    }
}

namespace Android.Hardware.Display
{
    public class DisplayManager : Java.Lang.Object
    {
        public Android.Views.Display[] GetDisplays() => new[] { Android.Views.Display.Default };
        public Android.Views.Display GetDisplay(int displayId) => displayId == 0 ? Android.Views.Display.Default : null;
    }
}

namespace AndroidHost
{
    /// <summary>Readings of the platform sensors (accelerometer, light, proximity) fed by a host to the registered listeners.</summary>
    public static class SensorEvents
    {
        static readonly List<(Android.Hardware.ISensorEventListener listener, Android.Hardware.Sensor sensor)> _listeners = new List<(Android.Hardware.ISensorEventListener, Android.Hardware.Sensor)>();

        internal static void Add(Android.Hardware.ISensorEventListener l, Android.Hardware.Sensor s)
        {
            lock (_listeners)
                _listeners.Add((l, s));
        }

        internal static void Remove(Android.Hardware.ISensorEventListener l, Android.Hardware.Sensor s)
        {
            lock (_listeners)
                _listeners.RemoveAll(x => x.listener == l && (s == null || x.sensor == s));
        }

        /// <summary>One reading of a sensor type to its listeners, on the main thread.</summary>
        public static void Feed(Android.Hardware.SensorType type, params float[] values)
        {
            List<(Android.Hardware.ISensorEventListener listener, Android.Hardware.Sensor sensor)> targets;
            lock (_listeners)
                targets = _listeners.Where(x => x.sensor.Type == type).ToList();
            Android.OS.Looper.MainLooper.Enqueue(() =>
            {
                foreach (var t in targets)
                    t.listener.OnSensorChanged(new Android.Hardware.SensorEvent(t.sensor, values));
            }, 0, null);
        }
    }
}
