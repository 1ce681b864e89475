// Stand-in for Google Play Services location (Android.Gms.Location): location settings are satisfied while the
// device's location is on (or every request is of no-power priority); else the check answers resolution required;
// fused location updates come only from fixes a host feeds (AndroidHost.Locations.Fix), to every listener
// and LocationCallback registered here, on the main thread.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Android.Content;
using Android.Gms.Common.Apis;
using Android.OS;
using Android.Runtime;

namespace Android.Gms.Common.Apis
{
    /// <summary>The result of an old-API call; awaiting it gives its status.</summary>
    public class PendingResult : Java.Lang.Object, IPendingResult
    {
        readonly Statuses _status;

        internal PendingResult(Statuses status) { _status = status; }

        public TaskAwaiter<Statuses> GetAwaiter() => System.Threading.Tasks.Task.FromResult(_status).GetAwaiter();

        public Statuses Await() => _status;
    }
}

namespace Android.Gms.Location
{
    public interface ILocationListener : IJavaObject
    {
        void OnLocationChanged(Android.Locations.Location location);
    }

    public static class LocationSettingsStatusCodes
    {
        public const int SettingsChangeUnavailable = 8502;
    }

    public class LocationRequest : Java.Lang.Object
    {
        public const int PriorityHighAccuracy = 100;
        public const int PriorityBalancedPowerAccuracy = 102;
        public const int PriorityLowPower = 104;
        public const int PriorityNoPower = 105;

        public LocationRequest() { }

        public static LocationRequest Create() => new LocationRequest();

        public int Priority { get; set; } = PriorityBalancedPowerAccuracy;

        public long Interval { get; set; } = 3600000;

        public long FastestInterval { get; set; } = 600000;

        public float SmallestDisplacement { get; set; }

        public LocationRequest SetPriority(int priority) { Priority = priority; return this; }

        public LocationRequest SetInterval(long millis) { Interval = millis; return this; }

        public LocationRequest SetFastestInterval(long millis) { FastestInterval = millis; return this; }

        public LocationRequest SetSmallestDisplacement(float meters) { SmallestDisplacement = meters; return this; }

        public LocationRequest SetMaxWaitTime(long millis) => this;

        public LocationRequest SetNumUpdates(int numUpdates) => this;
    }

    public sealed class LocationSettingsRequest : Java.Lang.Object
    {
        internal readonly List<LocationRequest> Requests = new List<LocationRequest>();

        /// <summary>Satisfied while the device's location is on, or when no request needs a provider (no-power priority).</summary>
        internal bool Satisfied => AndroidHost.Locations.Enabled || Requests.TrueForAll(r => r.Priority == LocationRequest.PriorityNoPower);

        public sealed class Builder : Java.Lang.Object
        {
            readonly LocationSettingsRequest _request = new LocationSettingsRequest();
            public Builder AddLocationRequest(LocationRequest request) { _request.Requests.Add(request); return this; }
            public Builder AddAllLocationRequests(ICollection<LocationRequest> requests) { _request.Requests.AddRange(requests); return this; }
            public Builder SetAlwaysShow(bool show) => this;
            public LocationSettingsRequest Build() => _request;
        }
    }

    public sealed class LocationSettingsStates : Java.Lang.Object
    {
        public bool IsGpsUsable => AndroidHost.Locations.Enabled;
        public bool IsLocationUsable => AndroidHost.Locations.Enabled;
        public bool IsNetworkLocationUsable => AndroidHost.Locations.Enabled;
    }

    public sealed class LocationSettingsResult : Java.Lang.Object, IResult
    {
        public LocationSettingsResult(Statuses status, LocationSettingsStates states)
        {
            Status = status;
            LocationSettingsStates = states;
        }

        public Statuses Status { get; }

        public LocationSettingsStates LocationSettingsStates { get; }
    }

    public sealed class LocationResult : Java.Lang.Object
    {
        internal LocationResult(IList<Android.Locations.Location> locations) { Locations = locations; }
        public IList<Android.Locations.Location> Locations { get; }
        public Android.Locations.Location LastLocation => Locations.Count == 0 ? null : Locations[Locations.Count - 1];
    }

    public sealed class LocationAvailability : Java.Lang.Object
    {
        public bool IsLocationAvailable => AndroidHost.Locations.LastFix != null;
    }

    public class LocationCallback : Java.Lang.Object
    {
        public virtual void OnLocationResult(LocationResult result) { }
        public virtual void OnLocationAvailability(LocationAvailability locationAvailability) { }
    }

    public interface IFusedLocationProviderApi : IJavaObject
    {
        PendingResult RequestLocationUpdates(GoogleApiClient client, LocationRequest request, ILocationListener listener);
        PendingResult RemoveLocationUpdates(GoogleApiClient client, ILocationListener listener);
        Android.Locations.Location GetLastLocation(GoogleApiClient client);
    }

    public interface ISettingsApi : IJavaObject
    {
        System.Threading.Tasks.Task<LocationSettingsResult> CheckLocationSettingsAsync(GoogleApiClient client, LocationSettingsRequest locationSettingsRequest);
    }

    public static class LocationServices
    {
        public static readonly Api API = new Api("LocationServices.API");

        public static IFusedLocationProviderApi FusedLocationApi { get; } = new FusedApi();

        public static ISettingsApi SettingsApi { get; } = new Settings();

        public static FusedLocationProviderClient GetFusedLocationProviderClient(Context context) => new FusedLocationProviderClient(context);

        public static SettingsClient GetSettingsClient(Context context) => new SettingsClient();

        static readonly Dictionary<object, Action<Android.Locations.Location>> _delivery = new Dictionary<object, Action<Android.Locations.Location>>();

        internal static void Add(object key, Action<Android.Locations.Location> deliver)
        {
            lock (_delivery)
            {
                if (_delivery.TryGetValue(key, out var old))
                    AndroidHost.Locations.RemoveOther(old);
                _delivery[key] = deliver;
            }
            AndroidHost.Locations.AddOther(deliver);
        }

        internal static void Remove(object key)
        {
            lock (_delivery)
            {
                if (_delivery.TryGetValue(key, out var old))
                {
                    AndroidHost.Locations.RemoveOther(old);
                    _delivery.Remove(key);
                }
            }
        }

        sealed class FusedApi : Java.Lang.Object, IFusedLocationProviderApi
        {
            public PendingResult RequestLocationUpdates(GoogleApiClient client, LocationRequest request, ILocationListener listener)
            {
                Add(listener, listener.OnLocationChanged);
                return new PendingResult(new Statuses(CommonStatusCodes.Success));
            }

            public PendingResult RemoveLocationUpdates(GoogleApiClient client, ILocationListener listener)
            {
                Remove(listener);
                return new PendingResult(new Statuses(CommonStatusCodes.Success));
            }

            public Android.Locations.Location GetLastLocation(GoogleApiClient client) => AndroidHost.Locations.LastFix;
        }

        sealed class Settings : Java.Lang.Object, ISettingsApi
        {
            public System.Threading.Tasks.Task<LocationSettingsResult> CheckLocationSettingsAsync(GoogleApiClient client, LocationSettingsRequest locationSettingsRequest) =>
                System.Threading.Tasks.Task.FromResult(new LocationSettingsResult(new Statuses(locationSettingsRequest?.Satisfied != false ? CommonStatusCodes.Success : CommonStatusCodes.ResolutionRequired), new LocationSettingsStates()));
        }
    }

    public class SettingsClient : Java.Lang.Object
    {
        public Android.Gms.Tasks.Task CheckLocationSettings(LocationSettingsRequest locationSettingsRequest) => Android.Gms.Tasks.Task.FromResult(new LocationSettingsResponse());
    }

    public class LocationSettingsResponse : Java.Lang.Object
    {
        public LocationSettingsStates LocationSettingsStates { get; } = new LocationSettingsStates();
    }

    public class FusedLocationProviderClient : Java.Lang.Object
    {
        internal FusedLocationProviderClient(Context context) { }

        public Android.Gms.Tasks.Task RequestLocationUpdates(LocationRequest request, LocationCallback callback, Looper looper)
        {
            LocationServices.Add(callback, l => callback.OnLocationResult(new LocationResult(new List<Android.Locations.Location> { l })));
            return Android.Gms.Tasks.Task.FromResult(null);
        }

        public Android.Gms.Tasks.Task RemoveLocationUpdates(LocationCallback callback)
        {
            LocationServices.Remove(callback);
            return Android.Gms.Tasks.Task.FromResult(null);
        }

        public Android.Gms.Tasks.Task LastLocation => Android.Gms.Tasks.Task.FromResult(AndroidHost.Locations.LastFix);

        public Android.Gms.Tasks.Task GetLastLocation() => LastLocation;
    }
}
