using Android.Locations;
using Android.OS;
using Android.Runtime;
using Java.Lang;
using System;

namespace GartaRo
{
    public class LocationBase : Java.Lang.Object, ILocationListener
    {
        protected LocationManager _locationManager;

        protected Android.Content.Context _context;
        protected AndroidBase.GnssStatusCallback _gnssCallBack;
        /// <summary>
        /// Created lazily from the context; Stop sets it to null so the next access fetches it
        /// again.
        /// </summary>
        protected LocationManager GetLocationManager { 
            get {
                if(_locationManager is null)
                {
                    _locationManager = (LocationManager)ContextApp.GetSystemService(Android.Content.Context.LocationService);
                }

                return _locationManager;
            } 
            set
            {
                 _locationManager = value;
            } 
        }
        protected Android.Content.Context ContextApp
        {
            get
            {
                // Falls back to the service's application context when no UI context is available.
                if (_context is null)
                {
                    _context = NavigationUi.Instance.CurrentContext;
                }
                if(_context is null && TRBOnetMobileService.Instance != null)
                { _context = TRBOnetMobileService.Instance.ApplicationContext; }

                return _context;
            }
            set
            {
                _context = value;
            }
        }
        public void OnLocationChanged(Android.Locations.Location location)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (location == null) return;

                GeoPosition pos = new GeoPosition();
                pos.Latitude = location.Latitude;
                pos.Longitude = location.Longitude;
                // Altitude, speed and bearing are truncated to whole numbers, e.g. a speed of 3.9
                // m/s becomes 3.
                pos.Altitude = (int)location.Altitude;
                pos.Speed = (int)location.Speed;
                pos.Direction = (int)location.Bearing;
                // Each accuracy stays null unless the fix reports it, so a missing value is not
                // confused with zero.
                pos.AccuracyHor = null;
                TryCatchMethod.ActionTryCatch(() =>
                {
                    if (location.HasAccuracy)
                    {
                        pos.AccuracyHor = (double)location.Accuracy;
                    }
                });

                pos.AccuracyVert = null;
                TryCatchMethod.ActionTryCatch(() =>
                {
                    // Vertical and speed accuracy exist only from Android 8.0 (API 26).
                    if (Build.VERSION.SdkInt >= BuildVersionCodes.O)
                    {
                        if (location.HasVerticalAccuracy)
                        {
                            pos.AccuracyVert = (double)location.VerticalAccuracyMeters;
                        }
                    }
                });

                pos.AccuracySpeed = null;
                TryCatchMethod.ActionTryCatch(() =>
                {
                    if (Build.VERSION.SdkInt >= BuildVersionCodes.O)
                    {
                        if (location.HasSpeedAccuracy)
                        {
                            pos.AccuracySpeed = (double)location.SpeedAccuracyMetersPerSecond;
                        }
                    }
                });

                DateTime dt = FromUnixTime(location.Time);
                pos.Timestamp = dt;
                pos.NewLocation = true;
                // Minus one marks an unknown satellite count if the lookup below fails.
                pos.Satellites = -1;
                TryCatchMethod.ActionTryCatch(() =>
                {
                    // Below API 24 satellites are counted from the GPS status; from API 24 on, the
                    // count comes from the GNSS status callback.
                    if ((int)Build.VERSION.SdkInt < 24)
                    {
                        // Uses the field, not the lazy property, so after Stop it is null and the
                        // count stays at -1.
                        var status = _locationManager.GetGpsStatus(null);
                        if (status != null)
                        {
                            var s = status.Satellites;
                            var iter = s.Iterator();
                            int i = 0;
                            while (iter.HasNext)
                            {
                                i++;
                                GpsSatellite satellite = iter.Next().JavaCast<GpsSatellite>();
                            }
                            pos.Satellites = i;
                        }
                    }
                    else
                    {
                        pos.Satellites = GnssCallBack.Count;
                    }
                });



                OnLocationChangedEvent(pos);
            });
        }
        public virtual void OnLocationChangedEvent(GeoPosition pos) { }
        public virtual void GetLocation(long time, LocationModeType locationMode)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {

                string locationProvider = string.Empty;
                // If we choose connecteed with saterlite then choose this 'provider' if we chose connect with network then choose this:
                switch (locationMode)
                {
                    case LocationModeType.passive:
                        // An unrecognised mode leaves the provider as an empty string.
                        locationProvider = LocationManager.PassiveProvider;
                        break;
                    case LocationModeType.network:
                        locationProvider = LocationManager.NetworkProvider;
                        break;
                    case LocationModeType.gps:
                        locationProvider = LocationManager.GpsProvider;
                        break;
                }
                if ((int)Build.VERSION.SdkInt >= 24)/// Register callBack when we get sats count
                {
                    TryCatchMethod.ActionTryCatch(() =>
                    {
                        // The previous callback is unregistered first so calling this again does
                        // not register it twice.
                        if (_gnssCallBack != null)
                        {
                            GetLocationManager?.UnregisterGnssStatusCallback(_gnssCallBack);
                        }
                        GetLocationManager?.RegisterGnssStatusCallback(GnssCallBack);
                    });
                }
                // Updates are requested every time milliseconds with a minimum distance of zero,
                // so any movement is reported.
                GetLocationManager?.RequestLocationUpdates(locationProvider, time, 0, this);


            });


        }
        public void Stop()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (GetLocationManager != null)
                {
                    // Clearing the manager makes a later GetLocation fetch a fresh one.
                    GetLocationManager.RemoveUpdates(this);
                    GetLocationManager = null;
                }
            });

        }
        protected AndroidBase.GnssStatusCallback GnssCallBack
        {
            get
            {
                if (_gnssCallBack == null)
                {
                    _gnssCallBack = new AndroidBase.GnssStatusCallback();
                }
                return _gnssCallBack;
            }
        }
        /// <summary>
        /// Converts Android milliseconds since the Unix epoch to a UTC DateTime, e.g. 1000 becomes
        /// 1970-01-01 00:00:01; on failure the current time is returned.
        /// </summary>
        protected DateTime FromUnixTime(long unixTime)
        {
            DateTime dT = AppData.DataTimeNow;
            TryCatchMethod.ActionTryCatch(() =>
            {
                DateTime epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
                dT = epoch.AddMilliseconds(unixTime);
            });

            return dT;

        }
        public void OnProviderDisabled(string provider)
        {

        }

        public void OnProviderEnabled(string provider)
        {

        }

        public void OnStatusChanged(string provider, [GeneratedEnum] Availability status, Bundle extras)
        {

        }
    }
}
