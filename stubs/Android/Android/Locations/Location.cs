// Stand-in for the Android platform (Mono.Android): android.location (Location, LocationManager, listeners).
// There is no GPS: providers report enabled, but no fix comes unless a host feeds one through
// AndroidHost.Locations.Fix, which reaches every registered listener on the main thread.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.OS;
using Android.Runtime;

namespace Android.Locations
{
    public interface ILocationListener : IJavaObject
    {
        void OnLocationChanged(Location location);
        void OnProviderDisabled(string provider);
        void OnProviderEnabled(string provider);
        void OnStatusChanged(string provider, [GeneratedEnum] Availability status, Bundle extras);
    }

    public enum Availability
    {
        OutOfService = 0,
        TemporarilyUnavailable = 1,
        Available = 2,
    }

    public class Location : Java.Lang.Object, IParcelable
    {
        public Location(string provider) { Provider = provider; }

        public Location(Location l) : this(l?.Provider)
        {
            if (l == null)
                return;
            Latitude = l.Latitude; Longitude = l.Longitude; Altitude = l.Altitude; Speed = l.Speed; Bearing = l.Bearing;
            Accuracy = l.Accuracy; Time = l.Time;
        }

        public string Provider { get; set; }
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public double Altitude { get; set; }
        public float Speed { get; set; }
        public float Bearing { get; set; }
        public float Accuracy { get; set; }
        public float VerticalAccuracyMeters { get; set; }
        public float SpeedAccuracyMetersPerSecond { get; set; }
        public float BearingAccuracyDegrees { get; set; }
        public long Time { get; set; } = Java.Lang.JavaSystem.CurrentTimeMillis();
        public long ElapsedRealtimeNanos { get; set; }
        public bool HasAccuracy => Accuracy > 0;
        public bool HasAltitude => Altitude != 0;
        public bool HasSpeed => Speed > 0;
        public bool HasBearing => Bearing != 0;
        public bool HasVerticalAccuracy => VerticalAccuracyMeters > 0;
        public bool HasSpeedAccuracy => SpeedAccuracyMetersPerSecond > 0;
        public bool IsFromMockProvider => false;

        public float DistanceTo(Location dest)
        {
            var r = new float[1];
            DistanceBetween(Latitude, Longitude, dest.Latitude, dest.Longitude, r);
            return r[0];
        }

        public static void DistanceBetween(double startLatitude, double startLongitude, double endLatitude, double endLongitude, float[] results)
        {
            const double R = 6371008.8;
            double dLat = (endLatitude - startLatitude) * Math.PI / 180, dLon = (endLongitude - startLongitude) * Math.PI / 180;
            double a = Math.Sin(dLat / 2) * Math.Sin(dLat / 2) + Math.Cos(startLatitude * Math.PI / 180) * Math.Cos(endLatitude * Math.PI / 180) * Math.Sin(dLon / 2) * Math.Sin(dLon / 2);
            if (results != null && results.Length > 0)
                results[0] = (float)(R * 2 * Math.Atan2(Math.Sqrt(a), Math.Sqrt(1 - a)));
        }
    }

    public class Criteria : Java.Lang.Object
    {
        public Accuracy Accuracy { get; set; }
        public Power PowerRequirement { get; set; }
        public bool AltitudeRequired { get; set; }
        public bool BearingRequired { get; set; }
        public bool SpeedRequired { get; set; }
        public bool CostAllowed { get; set; }
    }

    public enum Accuracy
    {
        NoRequirement = 0,
        Fine = 1,
        Coarse = 2,
        Low = 1,
        Medium = 2,
        High = 3,
    }

    public enum Power
    {
        NoRequirement = 0,
        Low = 1,
        Medium = 2,
        High = 3,
    }

    public sealed class GpsSatellite : Java.Lang.Object
    {
        public int Prn { get; internal set; }
        public float Snr { get; internal set; }
        public bool UsedInFix() => true;
    }

    /// <summary>The old satellite status: no satellites unless fed.</summary>
    public sealed class GpsStatus : Java.Lang.Object
    {
        sealed class Iter : Java.Lang.Object, Java.Util.IIterator
        {
            public bool HasNext => false;
            public Java.Lang.Object Next() => throw new Java.Lang.IllegalStateException("no satellite");
            public void Remove() { }
        }

        sealed class Sats : Java.Lang.Object, Java.Lang.IIterable
        {
            public Java.Util.IIterator Iterator() => new Iter();
        }

        public Java.Lang.IIterable Satellites => new Sats();

        public int MaxSatellites => 255;

        public int TimeToFirstFix => 0;
    }

    public class LocationManager : Java.Lang.Object
    {
        public const string GpsProvider = "gps";
        public const string NetworkProvider = "network";
        public const string PassiveProvider = "passive";
        public const string FusedProvider = "fused";
        public const string ProvidersChangedAction = "android.location.PROVIDERS_CHANGED";
        public const string ModeChangedAction = "android.location.MODE_CHANGED";
        public const string KeyLocationChanged = "location";

        /// <summary>While the device's location is switched on (AndroidHost.Locations.Enabled): gps, network and fused; passive always.</summary>
        public bool IsProviderEnabled(string provider) => provider == PassiveProvider || AndroidHost.Locations.Enabled && (provider == GpsProvider || provider == NetworkProvider || provider == FusedProvider);

        public bool IsLocationEnabled => AndroidHost.Locations.Enabled;

        public IList<string> AllProviders => new List<string> { PassiveProvider, GpsProvider, NetworkProvider };

        public IList<string> GetProviders(bool enabledOnly) => enabledOnly && !AndroidHost.Locations.Enabled ? new List<string> { PassiveProvider } : AllProviders;

        public string GetBestProvider(Criteria criteria, bool enabledOnly) => GpsProvider;

        public Location GetLastKnownLocation(string provider) => AndroidHost.Locations.LastFix == null ? null : new Location(AndroidHost.Locations.LastFix) { Provider = provider };

        /// <summary>Shows the provider asked for; an unnamed provider is refused as Android does.</summary>
        public void RequestLocationUpdates(string provider, long minTimeMs, float minDistanceM, ILocationListener listener)
        {
            if (string.IsNullOrEmpty(provider))
                throw new Java.Lang.IllegalArgumentException("invalid provider: " + provider);
            AndroidHost.Device.Show("location updates from " + provider + " every " + minTimeMs + " ms");
            AndroidHost.Locations.Add(listener);
        }

        public void RequestLocationUpdates(string provider, long minTimeMs, float minDistanceM, ILocationListener listener, Looper looper) => RequestLocationUpdates(provider, minTimeMs, minDistanceM, listener);

        public void RequestSingleUpdate(string provider, ILocationListener listener, Looper looper) => AndroidHost.Locations.Add(listener, true);

        public void RemoveUpdates(ILocationListener listener) => AndroidHost.Locations.Remove(listener);

        public GpsStatus GetGpsStatus(GpsStatus status) => status ?? new GpsStatus();

        public bool RegisterGnssStatusCallback(GnssStatus.Callback callback) => true;

        public bool RegisterGnssStatusCallback(GnssStatus.Callback callback, Handler handler) => true;

        public void UnregisterGnssStatusCallback(GnssStatus.Callback callback) { }
    }
}

namespace AndroidHost
{
    /// <summary>Location fixes for the app: a host feeds one; every location listener and fused-location callback gets it.</summary>
    public static class Locations
    {
        static readonly List<(Android.Locations.ILocationListener listener, bool once)> _listeners = new List<(Android.Locations.ILocationListener, bool)>();
        static readonly List<Action<Android.Locations.Location>> _others = new List<Action<Android.Locations.Location>>();

        /// <summary>The last fix fed, or null.</summary>
        public static Android.Locations.Location LastFix { get; private set; }

        internal static void Add(Android.Locations.ILocationListener listener, bool once = false)
        {
            if (listener == null)
                return;
            lock (_listeners)
            {
                _listeners.RemoveAll(l => l.listener == listener);
                _listeners.Add((listener, once));
            }
        }

        internal static void Remove(Android.Locations.ILocationListener listener)
        {
            lock (_listeners)
                _listeners.RemoveAll(l => l.listener == listener);
        }

        /// <summary>A receiver of fixes other than a LocationManager listener (fused location), keyed by itself.</summary>
        internal static void AddOther(Action<Android.Locations.Location> deliver)
        {
            lock (_others)
                _others.Add(deliver);
        }

        internal static void RemoveOther(Action<Android.Locations.Location> deliver)
        {
            lock (_others)
                _others.Remove(deliver);
        }

        /// <summary>The device's location switch (on at start).</summary>
        public static bool Enabled { get; private set; } = true;

        /// <summary>The person switches location off or on: the listeners hear OnProviderDisabled/Enabled for gps and network,
        /// and PROVIDERS_CHANGED and MODE_CHANGED are broadcast, as the system does.</summary>
        public static void Switch(bool on)
        {
            if (Enabled == on)
                return;
            Enabled = on;
            List<(Android.Locations.ILocationListener listener, bool once)> listeners;
            lock (_listeners)
                listeners = _listeners.ToList();
            Android.OS.Looper.MainLooper.Enqueue(() =>
            {
                foreach (var provider in new[] { Android.Locations.LocationManager.GpsProvider, Android.Locations.LocationManager.NetworkProvider })
                    foreach (var l in listeners)
                    {
                        if (on)
                            l.listener.OnProviderEnabled(provider);
                        else
                            l.listener.OnProviderDisabled(provider);
                    }
                Android.App.Application.Context.SendBroadcast(new Android.Content.Intent(Android.Locations.LocationManager.ProvidersChangedAction));
                Android.App.Application.Context.SendBroadcast(new Android.Content.Intent(Android.Locations.LocationManager.ModeChangedAction));
            }, 0, null);
        }

        /// <summary>Delivers one fix to every registered listener and callback on the main thread, and keeps it as the last known
        /// location; with location switched off there is no fix.</summary>
        public static void Fix(double latitude, double longitude)
        {
            if (!Enabled)
                return;
            var fix = new Android.Locations.Location(Android.Locations.LocationManager.GpsProvider)
            {
                Latitude = latitude,
                Longitude = longitude,
                Accuracy = 5,
                Time = Java.Lang.JavaSystem.CurrentTimeMillis(),
            };
            LastFix = fix;
            List<(Android.Locations.ILocationListener listener, bool once)> listeners;
            List<Action<Android.Locations.Location>> others;
            lock (_listeners)
            {
                listeners = _listeners.ToList();
                _listeners.RemoveAll(l => l.once);
            }
            lock (_others)
                others = _others.ToList();
            Android.OS.Looper.MainLooper.Enqueue(() =>
            {
                foreach (var l in listeners)
                    l.listener.OnLocationChanged(new Android.Locations.Location(fix));
                foreach (var o in others)
                    o(new Android.Locations.Location(fix));
            }, 0, null);
        }
    }
}
