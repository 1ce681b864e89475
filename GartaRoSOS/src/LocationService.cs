using System;
using Android.Content;
using Android.Locations;
using Android.OS;
using Android.Runtime;

namespace GartaRo
{
    /// <summary>
    /// The device position for the SOS app. Updates come from the provider that the location mode
    /// setting picks (GPS for high accuracy, network for saving mode, none when off), at the
    /// report interval that AlarmTimer sets. Each fix becomes AppData.CurrentPosition, raises
    /// LocationChanged and is offered to MainController.SendLocation, which keeps to the server's
    /// intervals.
    /// </summary>
    public class LocationService : Java.Lang.Object, ILocationListener
    {
        static LocationService _instance;
        public static LocationService Instance
        {
            get
            {
                if (_instance == null) _instance = new LocationService();
                return _instance;
            }
        }

        public event Action LocationChanged;

        LocationManager _locationManager;
        // Report interval in ms; -1 until AlarmTimer has set one.
        long _interval = -1;
        bool _requested;

        LocationManager Manager
        {
            get
            {
                if (_locationManager == null)
                {
                    var context = NavigationUi.Instance.CurrentContext ?? Android.App.Application.Context;
                    _locationManager = (LocationManager)context.GetSystemService(Context.LocationService);
                }
                return _locationManager;
            }
        }

        /// <summary>
        /// True when the GPS or the network provider is switched on.
        /// </summary>
        public bool LocationEnable
        {
            get
            {
                bool result = false;
                TryCatchMethod.ActionTryCatch(() =>
                {
                    result = Manager.IsProviderEnabled(LocationManager.GpsProvider) || Manager.IsProviderEnabled(LocationManager.NetworkProvider);
                });
                return result;
            }
        }

        static string GetProvider(LocationModeType mode)
        {
            switch (mode)
            {
                case LocationModeType.OffMode:
                    return null;
                case LocationModeType.SavingModeType:
                    return LocationManager.NetworkProvider;
                default:
                    return LocationManager.GpsProvider;
            }
        }

        public void InitLocation()
        {
            ChechSettings(MainController.Instance.Settings.GetSetLocationModeType);
        }

        /// <summary>
        /// Restarts the updates for the given mode. Nothing is requested without the location
        /// permission, in OffMode, or before a report interval is known.
        /// </summary>
        public void ChechSettings(LocationModeType mode)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                Stop();
                var provider = GetProvider(mode);
                if (provider == null || _interval < 0 || !NavigationUi.Instance.LocationPermissionBeacons)
                {
                    return;
                }
                // Intervals under a second are raised to one second.
                Manager.RequestLocationUpdates(provider, Math.Max(_interval, 1000), 0, this);
                _requested = true;
            });
        }

        /// <summary>
        /// Sets the report interval (ms) and restarts the updates with it.
        /// </summary>
        public void GetLocationAlarm(long interval)
        {
            _interval = interval;
            ChechSettings(MainController.Instance.Settings.GetSetLocationModeType);
        }

        /// <summary>
        /// A fix asked for now (the location button): updates run with the interval in force, or
        /// with the server's location interval when none was set yet.
        /// </summary>
        public void GetLocationAlarm()
        {
            GetLocationAlarm(_interval < 0 ? AppData.TimeLocation : _interval);
        }

        public void Stop()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (_requested)
                {
                    Manager.RemoveUpdates(this);
                }
                _requested = false;
            });
        }

        /// <summary>
        /// Ends the updates and forgets the interval, so nothing restarts until AlarmTimer sets a
        /// new one.
        /// </summary>
        public void DisconnectLocation()
        {
            Stop();
            _interval = -1;
            AppData.GPSON = false;
        }

        public void OpenSettings()
        {
            TryCatchMethod.ActionTryCatch(() => NavigationUi.Instance.EnableLocation());
        }

        /// <summary>
        /// Asks the user to switch location on when both providers are off.
        /// </summary>
        public void LocationServicesOffShow()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (!LocationEnable)
                {
                    NavigationUi.Instance.EnablelocationModule();
                }
            });
        }

        public void OnLocationChanged(Location location)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (location == null) return;
                var pos = new GeoPosition
                {
                    Latitude = location.Latitude,
                    Longitude = location.Longitude,
                    Altitude = (int)location.Altitude,
                    Speed = location.Speed,
                    Direction = (int)location.Bearing,
                    AccuracyHor = location.HasAccuracy ? (double?)location.Accuracy : null,
                    // Location.Time is in ms since 1970 (UTC).
                    Timestamp = AppData.Jan1st1970.AddMilliseconds(location.Time),
                    NewLocation = true
                };
                AppData.CurrentPosition = pos;
                AppData.GPSON = true;
                LocationChanged?.Invoke();
                MainController.Instance.SendLocation();
            });
        }

        public void OnProviderDisabled(string provider)
        {
            EventManager.GPSAction?.Invoke();
        }

        public void OnProviderEnabled(string provider)
        {
            EventManager.GPSAction?.Invoke();
        }

        public void OnStatusChanged(string provider, [GeneratedEnum] Availability status, Bundle extras)
        {
        }
    }
}
