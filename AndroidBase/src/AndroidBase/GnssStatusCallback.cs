using Android.Locations;

namespace AndroidBase
{
    /// <summary>
    /// Keeps the number of satellites of the last GNSS status report (0 until one comes), read
    /// as the position's satellite count from API 24 on.
    /// </summary>
    public class GnssStatusCallback : GnssStatus.Callback
    {
        public int Count { get; private set; }

        public override void OnSatelliteStatusChanged(GnssStatus status)
        {
            Count = status?.SatelliteCount ?? 0;
        }
    }
}
