// Stand-in for the Android platform: Xamarin.Essentials sensors (accelerometer, compass, gyroscope,
// magnetometer, orientation). Start/Stop keep the monitoring state; readings come only when a host feeds
// them (AndroidHost.Sensors).
using System;
using System.Numerics;

namespace Xamarin.Essentials
{
    public enum SensorSpeed
    {
        Default = 0,
        UI = 1,
        Game = 2,
        Fastest = 3,
    }

    public readonly struct AccelerometerData
    {
        public AccelerometerData(double x, double y, double z) { Acceleration = new Vector3((float)x, (float)y, (float)z); }
        public Vector3 Acceleration { get; }
    }

    public class AccelerometerChangedEventArgs : EventArgs
    {
        public AccelerometerChangedEventArgs(AccelerometerData reading) { Reading = reading; }
        public AccelerometerData Reading { get; }
    }

    public readonly struct CompassData
    {
        public CompassData(double headingMagneticNorth) { HeadingMagneticNorth = headingMagneticNorth; }
        public double HeadingMagneticNorth { get; }
    }

    public class CompassChangedEventArgs : EventArgs
    {
        public CompassChangedEventArgs(CompassData reading) { Reading = reading; }
        public CompassData Reading { get; }
    }

    public readonly struct GyroscopeData
    {
        public GyroscopeData(double x, double y, double z) { AngularVelocity = new Vector3((float)x, (float)y, (float)z); }
        public Vector3 AngularVelocity { get; }
    }

    public class GyroscopeChangedEventArgs : EventArgs
    {
        public GyroscopeChangedEventArgs(GyroscopeData reading) { Reading = reading; }
        public GyroscopeData Reading { get; }
    }

    public readonly struct MagnetometerData
    {
        public MagnetometerData(double x, double y, double z) { MagneticField = new Vector3((float)x, (float)y, (float)z); }
        public Vector3 MagneticField { get; }
    }

    public class MagnetometerChangedEventArgs : EventArgs
    {
        public MagnetometerChangedEventArgs(MagnetometerData reading) { Reading = reading; }
        public MagnetometerData Reading { get; }
    }

    public readonly struct OrientationSensorData
    {
        public OrientationSensorData(double x, double y, double z, double w) { Orientation = new Quaternion((float)x, (float)y, (float)z, (float)w); }
        public Quaternion Orientation { get; }
    }

    public class OrientationSensorChangedEventArgs : EventArgs
    {
        public OrientationSensorChangedEventArgs(OrientationSensorData reading) { Reading = reading; }
        public OrientationSensorData Reading { get; }
    }

    public static class Accelerometer
    {
        public static event EventHandler<AccelerometerChangedEventArgs> ReadingChanged;
        public static event EventHandler ShakeDetected;
        public static bool IsMonitoring { get; private set; }
        public static void Start(SensorSpeed sensorSpeed) => IsMonitoring = true;
        public static void Stop() => IsMonitoring = false;

        // Shake detection as Essentials does it: a reading over 13 m/s² is "accelerating"; when the readings of
        // the last 0.5 s span at least 0.25 s and three quarters of them accelerate, that is a shake (then the window starts anew).
        static readonly System.Collections.Generic.List<(long time, bool accelerating)> _window = new System.Collections.Generic.List<(long, bool)>();

        internal static void Feed(AccelerometerData reading)
        {
            if (!IsMonitoring)
                return;
            ReadingChanged?.Invoke(null, new AccelerometerChangedEventArgs(reading));
            var a = reading.Acceleration * 9.81f;
            long now = Environment.TickCount64;
            _window.Add((now, a.LengthSquared() > 169));
            _window.RemoveAll(x => now - x.time > 500);
            int count = _window.Count, accelerating = _window.FindAll(x => x.accelerating).Count;
            if (now - _window[0].time >= 250 && accelerating >= (count >> 1) + (count >> 2))
            {
                _window.Clear();
                ShakeDetected?.Invoke(null, EventArgs.Empty);
            }
        }
    }

    public static class Compass
    {
        public static event EventHandler<CompassChangedEventArgs> ReadingChanged;
        public static bool IsMonitoring { get; private set; }
        public static void Start(SensorSpeed sensorSpeed) => IsMonitoring = true;
        public static void Stop() => IsMonitoring = false;

        internal static void Feed(CompassData reading)
        {
            if (IsMonitoring)
                ReadingChanged?.Invoke(null, new CompassChangedEventArgs(reading));
        }
    }

    public static class Gyroscope
    {
        public static event EventHandler<GyroscopeChangedEventArgs> ReadingChanged;
        public static bool IsMonitoring { get; private set; }
        public static void Start(SensorSpeed sensorSpeed) => IsMonitoring = true;
        public static void Stop() => IsMonitoring = false;
    }

    public static class Magnetometer
    {
        public static event EventHandler<MagnetometerChangedEventArgs> ReadingChanged;
        public static bool IsMonitoring { get; private set; }
        public static void Start(SensorSpeed sensorSpeed) => IsMonitoring = true;
        public static void Stop() => IsMonitoring = false;
    }

    public static class OrientationSensor
    {
        public static event EventHandler<OrientationSensorChangedEventArgs> ReadingChanged;
        public static bool IsMonitoring { get; private set; }
        public static void Start(SensorSpeed sensorSpeed) => IsMonitoring = true;
        public static void Stop() => IsMonitoring = false;
    }
}

namespace Xamarin.Essentials
{
    public class FeatureNotSupportedException : NotSupportedException
    {
        public FeatureNotSupportedException() { }
        public FeatureNotSupportedException(string message) : base(message) { }
    }
}
