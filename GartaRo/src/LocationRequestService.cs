/*
 * Runs a single location request with a timeout and a minimum duration. GetLocation marks a
 * request as pending, records the start time, arms a one-shot 25-second timer and then asks the
 * base class for a position. Each result, or the timer firing, goes through
 * OnLocationChangedEvent. That method stops the timer, and while a request is pending it holds the
 * result until at least 3 seconds after the start. It then sends the position, restarts location
 * and beacon scanning and clears the pending flag. Results that arrive with no request pending
 * only refresh the cached current position.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using System;
using AndroidBase;

namespace GartaRo
{
    public class LocationRequestService: LocationBase
    {
        private System.Timers.Timer _timerLocationRequest;
        private DateTime _requestLocationStart;
        /// <summary>
        /// This is the minimum time in milliseconds between the start of a request and its result
        /// being sent.
        /// </summary>
        private const int MinTime = 3000;
        /// <summary>
        /// If no position has arrived after this many milliseconds, the timer reports the cached
        /// position instead.
        /// </summary>
        private const int TimeOut = 25000;

        public void StopLocationRequest()
        {
            AppData.LocationRequest = false;
            StopTimer();
        }
        public void StopTimer()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (_timerLocationRequest != null)
                {
                    _timerLocationRequest.Stop();
                    _timerLocationRequest = null;
                }
            });
        }
        protected void StartTimer(double timeMs, GeoPosition position)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                StopTimer();
                // Because AutoReset is false, the timer fires only once, and StopTimer first
                // discards any previous timer.
                _timerLocationRequest = new System.Timers.Timer { AutoReset = false, Interval = timeMs };
                _timerLocationRequest.Elapsed += (sender, e) => MainThread.Work(() =>
                {
                    // The timeout path passes null here, so it falls back to the cached position,
                    // which may itself still be null.
                    var pos = position ?? AppData.CurrentPosition;
                    OnLocationChangedEvent(pos);
                });
                _timerLocationRequest.Start();
            });         
        }

        public override void GetLocation(long time, LocationModeType locationMode)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                _requestLocationStart = AppData.DataTimeNow;
                AppData.LocationRequest = true;

                StartTimer(TimeOut, null);

                base.GetLocation(time, locationMode);
            });
        }

        public override void OnLocationChangedEvent(GeoPosition pos)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                StopTimer();

                if (!AppData.LocationRequest)
                {
                    if (pos != null)
                    {
                        if (AppData.CurrentPosition != null)
                        {
                            // Only a strictly newer timestamp replaces the cached position, so
                            // equal or older fixes are ignored.
                            if ((pos.Timestamp - AppData.CurrentPosition.Timestamp).TotalMilliseconds > 0)
                            {
                                AppData.CurrentPosition = pos;
                            }
                        }
                        else AppData.CurrentPosition = pos;
                    }
                }
                else
                {
                    var timeNow = AppData.DataTimeNow;
                    var distance = (timeNow - _requestLocationStart).TotalMilliseconds;
                    // For example, a fix that arrives 1200 ms after the start re-arms the timer
                    // for 1800 ms with that same fix. When the timer fires, this method runs
                    // again, the distance is now at least 3000 and the fix is sent.
                    if (distance < MinTime)
                    {
                        StartTimer(MinTime - distance, pos);
                        return;
                    }

                    MainController.Instance.SendLocationRequest(pos);

                    GoogleLocationService.Instance.InitLocation();
                    MainController.Instance.Beacons.StartBeacon();

                    // The flag is cleared last, so later fixes only update the cached position
                    // until the next GetLocation call.
                    AppData.LocationRequest = false;
                }
            });
        }
    }

}
