// Stand-in for the Android platform: the host's side of the motion sensors. A run or test feeds readings here;
// they reach the app only while it monitors that sensor: the platform accelerometer's listeners (in m/s²) and
// Xamarin.Essentials' Accelerometer (in g, with its own shake detection), on the main thread.
using System.Threading;
using Xamarin.Essentials;

namespace AndroidHost
{
    public static class Sensors
    {
        const float G = 9.81f;

        /// <summary>One accelerometer reading in m/s² (a phone lying still on its back reads 0 0 9.81).</summary>
        public static void Acceleration(float x, float y, float z)
        {
            SensorEvents.Feed(Android.Hardware.SensorType.Accelerometer, x, y, z);
            Android.OS.Looper.MainLooper.Enqueue(() => Accelerometer.Feed(new AccelerometerData(x / G, y / G, z / G)), 0, null);
        }

        /// <summary>The phone shaken hard from side to side for 2 s (a reading every 20 ms, ±20 m/s²), then held still.</summary>
        public static void Shake()
        {
            for (int i = 0; i < 100; i++)
            {
                Acceleration(i % 2 == 0 ? 20 : -20, 0, G);
                Thread.Sleep(20);
            }
            Acceleration(0, 0, G);
        }

        public static void Heading(double headingMagneticNorth) => Compass.Feed(new CompassData(headingMagneticNorth));
    }
}
