// Stand-in for the Android platform (Mono.Android): android.location GNSS status. No satellites report here unless fed.
namespace Android.Locations
{
    public sealed class GnssStatus : Java.Lang.Object
    {
        public GnssStatus(int satelliteCount) { SatelliteCount = satelliteCount; }

        public int SatelliteCount { get; }

        public abstract class Callback : Java.Lang.Object
        {
            public virtual void OnSatelliteStatusChanged(GnssStatus status) { }
        }
    }
}
