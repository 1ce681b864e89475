// Stand-in for the Android platform: the host's side of the motion sensors. A run or test feeds readings here;
// they reach the app only while it monitors that sensor.
using Xamarin.Essentials;

namespace AndroidHost
{
    public static class Sensors
    {
        public static void Acceleration(double x, double y, double z) => Accelerometer.Feed(new AccelerometerData(x, y, z));

        public static void Shake() => Accelerometer.FeedShake();

        public static void Heading(double headingMagneticNorth) => Compass.Feed(new CompassData(headingMagneticNorth));
    }
}
