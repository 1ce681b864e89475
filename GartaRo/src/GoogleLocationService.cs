using System;
using System.Threading.Tasks;
using Android.Gms.Common.Apis;
using Android.OS;
using Android.Gms.Location;
using System.Threading;
using Android.Content.PM;
using Android.Content;
using Java.Util;
using LocalizeBase;
using android = Android;
using AndroidX.Core.Content;
using Java.Lang;

namespace GartaRo
{
    public class GoogleLocationService : Java.Lang.Object, ILocationListener,
       Android.Gms.Common.Apis.GoogleApiClient.IConnectionCallbacks,
       Android.Gms.Common.Api.Internal.IConnectionCallbacks,
       Android.Gms.Common.Apis.GoogleApiClient.IOnConnectionFailedListener,
       Android.Gms.Common.Api.Internal.IOnConnectionFailedListener


    {

        #region INTERFACE CONNECTION
        public void OnConnectionSuspended(int cause)
        {
            System.Console.WriteLine("Connection suspended");
        }
        public void OnConnectionFailed(Android.Gms.Common.ConnectionResult result)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                string message = Localize.CurrentLanguage.GPS_ErrorMessage;
                string title = Localize.CurrentLanguage.GPS_ErrorTitle;
                MainController.Instance.ShowDialogOk(message, null, title, "");
            });
        }

        #endregion

        #region GET LOCATION
        public GoogleLocationService() { }

        private static GoogleLocationService _instance = null;

        public static GoogleLocationService Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new GoogleLocationService();
                }
                return _instance;
            }
        }

        Android.Gms.Common.Apis.GoogleApiClient mGoogleApiClient;
        LocationRequest mLocationRequest;
        LocationSettingsRequest mLocationSettingsRequest;
        bool mRequestingLocationUpdates;
        private Android.Gms.Common.Apis.Statuses _status = new Android.Gms.Common.Apis.Statuses(6);
        private const int REQUEST_CHECK_SETTINGS = 1;
        private const long UPDATE_INTERVAL_IN_MILLISECONDS = 10000;

        public bool StartResolutionForResultWindow;
        private const string KEY_REQUESTING_LOCATION_UPDATES = "requesting-location-updates";
        private const string KEY_LOCATION = "location";
        private const string KEY_LAST_UPDATED_TIME_STRING = "last-updated-time-string";

        public void BuildGoogleApiClient()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (TRBOnetMobileService.Instance == null) return;
                mGoogleApiClient = new Android.Gms.Common.Apis.GoogleApiClient.Builder(TRBOnetMobileService.Instance)
                .AddConnectionCallbacks(this)
                .AddOnConnectionFailedListener(this)
                .AddApi(Android.Gms.Location.LocationServices.API)
                .Build();
            });
        }

        AndroidBase.GnssStatusCallback _gnssCallBack;
        private AndroidBase.GnssStatusCallback GnssCallBack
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
        Android.Locations.LocationManager _lm;
        private Android.Locations.LocationManager LM
        {
            get
            {
                if (_lm == null)
                {
                    // The manager is taken from the context that is current on first use and is
                    // kept afterwards.
                    _lm = (Android.Locations.LocationManager)NavigationUi.Instance.CurrentContext.GetSystemService(Context.LocationService);
                }
                return _lm;
            }
        }

        public void OnLocationChanged(Android.Locations.Location location)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                System.Console.WriteLine("OnLocationChanged");
                if(location == null) return;
                // In service-free mode, fixes from this listener are ignored.
                if (MainController.Instance.Settings.GetSetLocationModeType != LocationModeType.Location_without_Services)
                {
                    GeoPosition position = new GeoPosition();
                    position.Latitude = location.Latitude;
                    position.Longitude = location.Longitude;
                    position.Speed = location.Speed;
                    position.AccuracyHor = null;
                    // Speed, horizontal and vertical accuracy are each read in their own try
                    // block. A failure leaves that field null and does not drop the fix.
                    try
                    {
                        if (location.HasSpeedAccuracy)
                        { if (location.HasSpeedAccuracy)
                                position.AccuracySpeed = location.SpeedAccuracyMetersPerSecond; }
                    }
                    catch { }
                    // Altitude and bearing are truncated to whole metres and degrees.
                    position.Altitude = (int)location.Altitude;
                    position.Direction = (int)location.Bearing;
                    position.AccuracyHor = null;
                    try
                    {
                        if (location.HasAccuracy)
                        { if (location.HasAccuracy)
                                position.AccuracyHor = location.Accuracy; }
                    }
                    catch { }
                    position.AccuracyVert = null;
                    try
                    {
                        if (location.HasVerticalAccuracy)
                        {
                            if (location.HasVerticalAccuracy)
                                position.AccuracyVert = location.VerticalAccuracyMeters;
                        }
                    }
                    catch { }
                    // -1 means the satellite count is unknown. It stays -1 if reading the count
                    // fails.
                    position.Satellites = -1;
                    try
                    {
                        // Below API 24 satellites are counted by iterating GpsStatus. From API 24
                        // on, the count comes from the GNSS callback registered in
                        // StartLocationUpdates.
                        if ((int)Build.VERSION.SdkInt < 24)
                        {
                            Android.Locations.GpsStatus gpsStatus = LM.GetGpsStatus(null);
                            if (gpsStatus != null)
                            {
                                Java.Lang.IIterable gpsSatelliteIIterable = gpsStatus.Satellites;
                                Java.Util.IIterator iterator = gpsSatelliteIIterable.Iterator();
                                string nameSensor = null;
                                int countSatelites = 0;
                                while (iterator.HasNext)
                                {
                                    countSatelites++;
                                    var valueGps = Java.Interop.JavaObjectExtensions.JavaCast<Android.Locations.GpsSatellite>(iterator.Next());
                                }
                                position.Satellites = countSatelites;
                            }                            
                        }
                        else
                        {
                            position.Satellites = GnssCallBack.Count;
                        }
                    }
                    catch { }
                    // Location.Time is in milliseconds since the Unix epoch in UTC, which matches
                    // the origin used in FromUnixTime.
                    var time = FromUnixTime(location.Time);
                    position.Timestamp = time;
                    position.NewLocation = true;
                    AppData.CurrentPosition = position;
                }
            });
        }
        DateTime FromUnixTime(long unixTime)
        {
            try
            {
                DateTime origin = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
                return origin.AddMilliseconds(unixTime);
            }
            catch (System.Exception ex)
            {
                EventManager.AddLog?.Invoke(ex.StackTrace, LogsState.Error);
                System.Console.WriteLine("FromUnixTime");
                // When AddMilliseconds leaves the DateTime range, the current app time is used
                // instead.
                return AppData.DataTimeNow;
            }
        }

        public async Task StartLocationUpdates()
        {
            try
            {
                if (Build.VERSION.SdkInt >= BuildVersionCodes.N)
                {
                    try
                    {
                        // The previous GNSS callback is unregistered first, so restarting updates
                        // never leaves it registered twice.
                        if (_gnssCallBack != null)
                        {
                            LM.UnregisterGnssStatusCallback(_gnssCallBack);
                        }
                        LM.RegisterGnssStatusCallback(GnssCallBack);
                    }
                    catch { }
                }
                await LocationServices.FusedLocationApi.RequestLocationUpdates(mGoogleApiClient, mLocationRequest, this);
                // The flag is set only after the request succeeds. A failure leaves it false, so
                // the next Success result tries again.
                mRequestingLocationUpdates = true;
            }
            catch (System.Exception ex)
            {
                EventManager.AddLog?.Invoke(ex.StackTrace, LogsState.Error);
            }            
        }
        LocationWithoutService locationWithoutService = new LocationWithoutService();

        void StopLocationWithout()
        {
            locationWithoutService.Stop();
        }
        public void InitLocation()
        {             
            // Removing the handler before adding it keeps repeated InitLocation calls from
            // subscribing it twice.
            MainController.Instance.Settings.NewLocationModeType -= ChechSettings;
            MainController.Instance.Settings.NewLocationModeType += ChechSettings;
            var locationMode = MainController.Instance.Settings.GetSetLocationModeType;
            // The service-free mode is started before Play Services are checked, so it runs in
            // every mode that passes its own interval and registration checks.
            LocationWithoutServise(locationMode);
            if (LoadingActivity.PlayServiceStatus != PlayServiceType.Success)
            {
                LocationWithoutServise(locationMode);
                return;
            }
            TryCatchMethod.ActionTryCatch(() =>
            {
                // Updates are marked as not running, so the first Success after connecting starts
                // them.
                mRequestingLocationUpdates = false;                
                BuildGoogleApiClient();
                CreateLocationRequest(locationMode);
                BuildLocationSettingsRequest();
                mGoogleApiClient.Connect();
            });
        }
        void LocationWithoutServise(LocationModeType locationMode)
        {
            StopLocationWithout();
            if (AppData.TimeLocation == 0 ||
                !AppData.CurrentRegisterService.Location)
                return;
            // The service-free interval is one second shorter than the configured one, with a
            // floor of 1000 ms. For example, 10000 becomes 9000, and 1500 becomes 1000.
            long time = AppData.AlarmActivated ? AppData.TimeEmergencyLocation - 1000 : AppData.TimeLocation - 1000;
            if (time < 1000)
            {
                time = 1000;
            }
            locationWithoutService.GetLocation(time, locationMode);
        }
        /// <summary>
        /// This runs whenever the location mode setting changes. Without Play Services, only the
        /// service-free mode is restarted.
        /// </summary>
        public async void ChechSettings(LocationModeType locationMode)
        {
            try
            {
                if (LoadingActivity.PlayServiceStatus != PlayServiceType.Success)
                {
                    LocationWithoutServise(locationMode);
                    return;
                }
                // Clearing the flag lets the Success branch request updates again with the new
                // interval and priority. Without it, the old request would stay in effect.
                mRequestingLocationUpdates = false;
                // The settings request is built from mLocationRequest, so the location request
                // must be created first.
                CreateLocationRequest(locationMode);
                BuildLocationSettingsRequest();
                await CheckLocationSettings(true);
            }
            catch (System.Exception ex)
            {
                EventManager.AddLog?.Invoke(ex.StackTrace, LogsState.Error);

            }
        }

        /// <summary>
        /// The first check after connecting passes request as true, so the user may be shown the
        /// settings dialog.
        /// </summary>
        public async void OnConnected(Bundle connectionHint)
        {
            await CheckLocationSettings(true);
        }
        /// <summary>
        /// This overload never shows the resolution dialog itself. When settings are unresolved it
        /// stops updates instead; with permission and location on, the check that follows may.
        /// </summary>
        public async void CheckLocationSettings()
        {
            await CheckLocationSettings(false);
        }
        async Task CheckLocationSettings(bool request)
        {
            try
            {
                System.Console.WriteLine("CheckLocationSettings");
                // The client is null when Play Services were unavailable at InitLocation or after
                // DisconnectLocation.
                if (mGoogleApiClient == null)
                {
                    System.Console.WriteLine("mGoogleApiClient == null");
                    return;
                }
                LocationSettingsResult result;
                // With no location interval, or with location not registered for the service, the
                // settings API is skipped. A synthetic Error result is passed on so HandleResult
                // stops updates.
                if (AppData.TimeLocation == 0 ||
                !AppData.CurrentRegisterService.Location)
                {
                    System.Console.WriteLine("CheckLocationSettings 1");
                    result = new LocationSettingsResult(new Statuses(CommonStatusCodes.Error), null);
                }
                else
                {
                    System.Console.WriteLine("CheckLocationSettings 2");
                    result = await LocationServices.SettingsApi.CheckLocationSettingsAsync(mGoogleApiClient, mLocationSettingsRequest);
                }
                await HandleResult(result, request);
            }
            catch (System.Exception ex)
            {
                EventManager.AddLog?.Invoke(ex.StackTrace, LogsState.Error);
            }
        }

        #endregion

        #region Locations settings
        static SemaphoreSlim semaphoreSlim = new SemaphoreSlim(1, 1);
        public async Task HandleResult(LocationSettingsResult locationSettingsResult, bool request)
        {

            // Settings results can arrive from OnConnected, ChechSettings and the re-check below
            // at once. The static semaphore runs them one at a time. Release sits after the catch
            // so a logged exception never leaves it held.
            await semaphoreSlim.WaitAsync();
            try
            {
                System.Console.WriteLine("HandleResult");
                _status = locationSettingsResult.Status;
                bool granted = false;
                // A missing fine-location permission is turned into Error, so the switch stops
                // updates instead of starting them. If the status is already Error, the permission
                // is not checked and granted stays false.
                if (_status.StatusCode != CommonStatusCodes.Error)
                {
                    granted = ContextCompat.CheckSelfPermission(NavigationUi.Instance.CurrentContext, Android.Manifest.Permission.AccessFineLocation) == Permission.Granted;
                    if (!granted)
                    {
                        _status = new Statuses(CommonStatusCodes.Error);
                    }
                }
                switch (_status.StatusCode)
                {

                    case CommonStatusCodes.Success:
                        {
                            System.Console.WriteLine("All location settings are satisfied.");
                            // No-power priority comes from Location_without_Services mode. Fused
                            // updates are stopped rather than started, and StopLocationUpdates
                            // also stops the service-free mode. When updates are already running,
                            // nothing is re-requested.
                            if (mLocationRequest.Priority == LocationRequest.PriorityNoPower)
                            {
                                await StopLocationUpdates();
                            }
                            else
                            if (!mRequestingLocationUpdates)
                            {
                                if ((int)Build.VERSION.SdkInt < 23 | granted)
                                {
                                    await StartLocationUpdates();
                                }
                                else
                                {
                                    await NavigationUi.Instance.GetLocationPermissionAsync();
                                }
                            }
                            break;
                        }
                    case CommonStatusCodes.ResolutionRequired:
                        {
                            System.Console.WriteLine("Location settings are not satisfied. Show the user a dialog to upgrade location settings ");
                            if (request)
                            {
                                try
                                {
                                    if (NavigationUi.Instance.CurrentActivity != null)
                                    {
                                        // The resolution dialog is shown at most once per
                                        // instance, because the flag below is set and never
                                        // cleared here. Later requests only check the permission
                                        // and hardware state.
                                        if (!StartResolutionForResultWindow)
                                        {
                                        
                                            // The request code is REQUEST_CHECK_SETTINGS, and the
                                            // activity receives the user's answer under that code.
                                            _status.StartResolutionForResult(NavigationUi.Instance.CurrentActivity, REQUEST_CHECK_SETTINGS);
                                        }
                                        else
                                        {
                                            bool locationPermission = NavigationUi.Instance.LocationPermissionBeacons;
                                            bool locationState = MainController.Instance.Settings.LocationHardwareState;
                                            if (locationPermission && locationState)
                                            {
                                                System.Console.WriteLine("Location settings are not satisfied. CheckLocationSettings");
                                            }
                                        }
                                        StartResolutionForResultWindow = true;
                                    }
                                }
                                catch (IntentSender.SendIntentException)
                                {
                                    System.Console.WriteLine("PendingIntent unable to execute request.");
                                }
                            }
                            else
                            {
                                await StopLocationUpdates();
                                bool locationPermission = NavigationUi.Instance.LocationPermissionBeacons;
                                bool locationState = MainController.Instance.Settings.LocationHardwareState;
                                if (locationPermission && locationState)
                                {
                                    System.Console.WriteLine("Location settings are not satisfied. CheckLocationSettings");
                                    // This call is not awaited and waits on the semaphore held by
                                    // the current call, so it runs only after this HandleResult
                                    // releases it. Awaiting the Task overload here instead would
                                    // deadlock.
                                    _ = CheckLocationSettings(true);
                                }
                            }


                            break;
                        }
                    case LocationSettingsStatusCodes.SettingsChangeUnavailable:
                        {
                            System.Console.WriteLine("Location settings are inadequate, and cannot be fixed here. Dialog not created.");
                            // When request is true, running updates are left untouched for this
                            // status.
                            if (!request)
                            {
                                await StopLocationUpdates();
                            }
                            break;
                        }
                    case CommonStatusCodes.Error:
                        {
                            await StopLocationUpdates();
                            break;
                        }

                }
            }
            catch (System.Exception ex)
            {
                EventManager.AddLog?.Invoke(ex.StackTrace, LogsState.Error);
            }
            semaphoreSlim.Release();
        }


        public void DisconnectLocation()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                StopLocationWithout();
                // Clearing the client and requests means a later InitLocation rebuilds them from
                // scratch.
                if (mGoogleApiClient != null)
                {
                    mGoogleApiClient.Disconnect();
                    mGoogleApiClient = null;
                    mLocationRequest = null;
                    mLocationSettingsRequest = null;
                    mRequestingLocationUpdates = false;
                }
            });
        }

        void GPSON()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (MainController.Instance.Settings.LocationHardwareState)
                {
                    string title = "TRBOnet Mobile";
                    string message = Localize.CurrentLanguage.GPSALert_WarningGPSOffMode;
                    string messageNo = Localize.CurrentLanguage.Cancel.ToUpper();
                    string messageYes = Localize.CurrentLanguage.Settings.ToUpper();
                    MainController.Instance.ShowDialogOkNo(message, OpenSettings, title, messageYes, messageNo);
                }

            });
        }

        void NoSavingMode()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (!MainController.Instance.Settings.SavingModeState && MainController.Instance.Settings.GpsProviderState)
                {
                    string title = "TRBOnet Mobile";
                    string message = Localize.CurrentLanguage.GPSALert_WarningSavingMode;
                    string messageNo = Localize.CurrentLanguage.Cancel.ToUpper();
                    string messageYes = Localize.CurrentLanguage.Settings.ToUpper();
                    MainController.Instance.ShowDialogOkNo(message, OpenSettings, title, messageYes, messageNo);
                }
            });
        }
        public void OpenSettings()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                Intent myIntent = new Intent(android.Provider.Settings.ActionLocationSourceSettings);
                NavigationUi.Instance.CurrentContext.StartActivity(myIntent);
            });
        }


        #endregion

        #region new code

        /// <summary>
        /// статус результата вызова диалогового окна на обновление гео параметров на устройстве, используем его что бы заново запрашивать процес обновления
        /// </summary>
        public bool SuccessLocationState
        {
            get
            {
                return _status.StatusCode == CommonStatusCodes.Success;
            }
        }

        LocationRequestService _locationRequest = new LocationRequestService();

        /// <summary>
        /// Отключает обновление локации от портала,
        /// это должно вызываться когда в методе соответствующей активности закрывается панель для работы с порталом.
        /// </summary>
        public void StopLocationRequest()
        {
            _locationRequest.StopLocationRequest();
        }
        /// <summary>
        /// снова включает обновление локации от портала,
        /// должно вызываться когда заново открывается панели для битовой работы
        /// </summary>
        public void GetLocationRequest()
        {
            // This always uses GPS_and_Services at a fixed 10000 ms, independent of
            // AppData.TimeLocation.
            _locationRequest.GetLocation(UPDATE_INTERVAL_IN_MILLISECONDS, LocationModeType.GPS_and_Services);
        }

        public async Task StopLocationUpdates()
        {
            try
            {
                StopLocationWithout();
                // With a null client this throws, and the exception is logged. The service-free
                // mode has already been stopped by then.
                await LocationServices.FusedLocationApi.RemoveLocationUpdates(mGoogleApiClient, this);
                mRequestingLocationUpdates = false;
            }
            catch (System.Exception ex)
            {
                EventManager.AddLog?.Invoke(ex.StackTrace, LogsState.Error);
            }

        }

        #endregion

        #region NEW CODE THE 2021.11.24 no more 80km/h

        void CreateLocationRequest(LocationModeType locationMode)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                // A fresh request is created before the early return. When the interval is zero it
                // keeps library defaults, and CheckLocationSettings then skips the settings API
                // anyway.
                mLocationRequest = new LocationRequest();
                if (AppData.TimeLocation == 0 ||
                 !AppData.CurrentRegisterService.Location)
                    return;
                // устанавливаем настройки локации на 10% меньше необходимого интервала, не знаю почему но через гугл клиент инетрвал обновения локации в 10 (именно 10, так должно быть по параметрам порталу) секунд происходило только один раз
                long time = AppData.AlarmActivated ? (long)(AppData.TimeEmergencyLocation * 0.9f) : (long)(AppData.TimeLocation * 0.9f);
                // With TimeLocation at 10000 ms the fused interval becomes 9000 ms. During an
                // alarm, TimeEmergencyLocation is scaled the same way.
                mLocationRequest.SetInterval(time);

                switch (locationMode)
                {

                    case LocationModeType.GPS_and_Services: { mLocationRequest.SetPriority(LocationRequest.PriorityHighAccuracy); break; }
                    case LocationModeType.Only_Services: { mLocationRequest.SetPriority(LocationRequest.PriorityBalancedPowerAccuracy); break; }
                    // метод для кнопок, не использует модули получения геолокации
                    case LocationModeType.Location_without_Services: { mLocationRequest.SetPriority(LocationRequest.PriorityNoPower); break; }
                }
            });
        }

        void BuildLocationSettingsRequest()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                LocationSettingsRequest.Builder builder = new LocationSettingsRequest.Builder();
                builder.AddLocationRequest(mLocationRequest);
                mLocationSettingsRequest = builder.Build();
            });
        }

        #endregion
    }

}
