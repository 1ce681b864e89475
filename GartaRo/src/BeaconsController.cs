/*
 * Drives Bluetooth beacon detection on Android: it binds a beacon manager to the mobile service,
 * ranges over a region that matches any beacon, filters the results against the set of added UUIDs
 * and shows them in a table while the page is visible. StartBeacon binds, and
 * OnBeaconServiceConnect finishes setup once the service connects; until _beaconServiceConnected
 * is set, scan-period changes and AddBeacon calls do nothing. Each sighted beacon gets a one-shot
 * timer that marks it gone after three scan cycles without a sighting, while a repeating send
 * timer calls SendBeacons at the indoor interval. StopDetect halts ranging but keeps the binding;
 * StopBeacon also unbinds and resets all state.
 */
using Android.Content;
using Android.OS;
using AndroidBase;
using AltBeaconOrg.BoundBeacon;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Timers;

namespace GartaRo
{
    public class BeaconsController : BeaconControllerBase
    {
        protected override string GetLocation => MainController.Instance.GetGPSMessage;

        private static BeaconManager _beaconManager;
        /// <summary>
        /// All three identifiers are null, so ranging on this region reports every beacon in range;
        /// filtering by UUID happens later in RangingBeaconsInRegion.
        /// </summary>
        private Region _emptyRegion = new Region("com.trbonet.android.beacon", null, null, null);
        /// <summary>
        /// Static, so the notifiers outlive one controller instance; StartBeacon replaces them on
        /// each first start, and StopBeacon nulls the range notifier.
        /// </summary>
        private static RangeNotifier _rangeNotifier;
        private static MonitorNotifier _monitorNotifier;
        /// <summary>
        /// Repeating timer whose interval is the indoor send interval; each tick queues SendBeacons
        /// on the main thread.
        /// </summary>
        private Timer _beaconTimerSend;
        /// <summary>
        /// One-shot expiry timer per beacon, keyed by the same "uuid:major:minor" string as
        /// BeaconsScan.
        /// </summary>
        public Dictionary<string, Timer> BeaconTimers = new Dictionary<string, Timer>();

        /// <summary>
        /// Maps the active send interval (the emergency one while an alarm is on) to scan timing,
        /// and stores the cycle length in _scanTime, which later sets per-beacon expiry. Example:
        /// an interval of 5000 ms fails the first test and passes the second, giving _scanTime 3000
        /// with 1000 ms scans and 2000 ms gaps.
        /// </summary>
        protected override void SetScanPeriod()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                // Returns early before the service connects; OnBeaconServiceConnect calls this
                // again once it does.
                if (!_beaconServiceConnected) return;
                long val = AppData.AlarmActivated ? AppData.TimeIndoorEmergency : AppData.TimeIndoor;
                if (val < 3 * 1000)
                {
                    _scanTime = 1000;
                    _beaconManager.ForegroundBetweenScanPeriod = 500;
                    _beaconManager.BackgroundBetweenScanPeriod = 500;
                    _beaconManager.ForegroundScanPeriod = 500;
                    _beaconManager.BackgroundScanPeriod = 500;
                }
                else if (val < 10 * 1000)
                {
                    _scanTime = 3000;
                    _beaconManager.ForegroundBetweenScanPeriod = 2000;
                    _beaconManager.BackgroundBetweenScanPeriod = 2000;
                    _beaconManager.ForegroundScanPeriod = 1000;
                    _beaconManager.BackgroundScanPeriod = 1000;
                }
                else
                {
                    _scanTime = 5000;
                    _beaconManager.ForegroundBetweenScanPeriod = 4000;
                    _beaconManager.BackgroundBetweenScanPeriod = 4000;
                    _beaconManager.ForegroundScanPeriod = 1000;
                    _beaconManager.BackgroundScanPeriod = 1000;
                }
                _beaconManager.SetMaxTrackingAge(15);
                // The period properties above only take effect once this applies them to the
                // running scan.
                _beaconManager.UpdateScanPeriods();
            });
        }

        /// <summary>
        /// Runs when the binding completes. The flag is set first because SetScanPeriod and
        /// AddBeacon return early without it.
        /// </summary>
        protected override void OnBeaconServiceConnect()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                _beaconServiceConnected = true;
                SetScanPeriod();
                _beaconManager.AddRangeNotifier(_rangeNotifier);
                AddAllBeacons();
            });
        }

        /// <summary>
        /// Passes false for each registered UUID, so AddBeacon drops it from the added set and
        /// stops ranging once the set is empty.
        /// </summary>
        private void RemoveAllBeacons()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (!_beaconServiceConnected) return;
                foreach (string id in AppData.BeaconsRegisterUUIDList)
                {
                    AddBeacon(id, false);
                }
            });
        }

        private DateTime _last = AppData.DataTimeNow;

        /// <summary>
        /// Does nothing when there is no interval or no beacon count, unless a location request is
        /// pending, and also when the service is missing, Bluetooth is off or beacon location
        /// permission is absent.
        /// </summary>
        public void StartBeacon()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                long val = AppData.AlarmActivated ? AppData.TimeIndoorEmergency : AppData.TimeIndoor;
                if ((val <= 0 || AppData.CountBeacon <= 0) && !AppData.LocationRequest) return;
                if (TRBOnetMobileService.Instance == null
                    || !TRBOnetMobileService.Instance.BluetothState
                    || !NavigationUi.Instance.LocationPermissionBeacons) return;
                // The send timer restarts on every call; on a first start SetScanPeriod still
                // returns early, because the service is not yet connected.
                StartTimerBeacon();
                SetScanPeriod();
                // Already bound: only re-adds beacons and the range notifier, which StopDetect may
                // have removed, and restarts the send timer.
                if (_startBeacon)
                {
                    AddAllBeacons();
                    _beaconManager.AddRangeNotifier(_rangeNotifier);
                    StartTimerBeacon();
                    return;
                }
                // First start: resets the added set, creates fresh notifiers, registers two beacon
                // layouts and binds to the service.
                BeaconsAddedID.Clear();
                _startBeacon = true;
                _monitorNotifier = new MonitorNotifier();
                _rangeNotifier = new RangeNotifier();
                _monitorNotifier.EnterRegionComplete += MonitorNotifier_EnterRegionComplete;
                _monitorNotifier.ExitRegionComplete += MonitorNotifier_ExitRegionComplete;
                _rangeNotifier.DidRangeBeaconsInRegionComplete += RangingBeaconsInRegion;

                _beaconManager = BeaconManager.GetInstanceForApplication(TRBOnetMobileService.Instance);
                BeaconParser beaconParser1 = new BeaconParser();
                beaconParser1.SetBeaconLayout("m:2-3=0215,i:4-19,i:20-21,i:22-23,p:24-24");
                BeaconParser beaconParser2 = new BeaconParser("m:2-3=beac,i:4-19,i:20-21,i:22-23,p:24-24,d:25-25");
                _beaconManager.BeaconParsers.Add(beaconParser1);
                _beaconManager.BeaconParsers.Add(beaconParser2);
                IInternalBeaconConsumer context = TRBOnetMobileService.Instance;
                _beaconManager.BindInternal(context);
                // Below Android R the connected flag is set right after binding instead of waiting
                // for the connect callback.
                if (Build.VERSION.SdkInt < BuildVersionCodes.R) _beaconServiceConnected = true;
            });
        }

        /// <summary>
        /// Stops detection without unbinding: removes the added beacons, stops expiry timers, marks
        /// every scanned beacon inactive and clears the indoor rows. StartBeacon can resume from
        /// this state.
        /// </summary>
        public void StopDetect()
        {
            TryCatchMethod.ActionTryCatch(() =>
                {
                    RemoveAllBeacons();
                    StopBeaconTimers();
                    foreach (var value in BeaconsScan.Values)
                    {
                        value.State = false;
                    }
                    _beaconManager?.RemoveAllRangeNotifiers();
            TableBeacons.NewInstance.ClearRange(TypeSwich.BeaconIndoor);
        });
        }

        /// <summary>
        /// Full teardown. Because the flag is cleared before StopDetect, RemoveAllBeacons does
        /// nothing here; the added set is cleared directly further down.
        /// </summary>
        public override void StopBeacon()
        {
            base.StopBeacon();
            _beaconServiceConnected = false;
            StopDetect();
            // Each block has its own try wrapper, so a failure while unbinding does not skip the
            // flag resets or the clearing of scan data.
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (_beaconManager != null)
                {
                    _beaconManager.BeaconParsers.Clear();
                    if (_beaconManager != null && _beaconManager.IsAnyConsumerBound)
                    {
                        IInternalBeaconConsumer context = TRBOnetMobileService.Instance;
                        System.Console.WriteLine($"Unbind IInternalBeaconConsumer={context != null}");
                        _beaconManager.UnbindInternal(context);
                    }
                    _beaconManager = null;
                }
            });
            TryCatchMethod.ActionTryCatch(() =>
            {
                _startBeacon = false;
                _rangeNotifier = null;
                _beaconServiceConnected = false;
            });
            TryCatchMethod.ActionTryCatch(() =>
            {
                BeaconsAddedID.Clear();
                GetOffline();
                BeaconsScan.Clear();
                TableBeacons.NewInstance.ClearRange(TypeSwich.BeaconIndoor);
            });
            StopTimers();
        }

        /// <summary>
        /// Restarting the send timer pushes its next tick a full interval away; the service's
        /// location timer is reset as well.
        /// </summary>
        protected override void ResetTimer()
        {
            TryCatchMethod.ActionTryCatch(() =>
                {
                    if (_beaconTimerSend != null)
                    {
                        _beaconTimerSend.Stop();
                        _beaconTimerSend.Start();
                    }
                    TRBOnetMobileService.Instance.ResetTimerLocation();
                }
            );
        }

        /// <summary>
        /// StopTimers also stops every per-beacon expiry timer, so a restart drops all pending
        /// expiries along with the old send timer.
        /// </summary>
        protected override void StartTimerBeacon()
        {
            TryCatchMethod.ActionTryCatch(() =>
                {
                    StopTimers();
                    long val = AppData.AlarmActivated ? AppData.TimeIndoorEmergency : AppData.TimeIndoor;
       _beaconTimerSend = new Timer
                        {
                            AutoReset = true,
                            Interval = val
                        };

                    _beaconTimerSend.Elapsed += (_, _) => MainThread.Work(SendBeacons);
                    _beaconTimerSend.Start();
                }
            );
        }

        /// <summary>
        /// Each Stop is wrapped separately, so one failing timer is logged and the remaining timers
        /// still stop before the dictionary is cleared.
        /// </summary>
        protected void StopBeaconTimers()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                foreach (KeyValuePair<string, Timer> pair in BeaconTimers)
                {
                    try
                    {
                        pair.Value.Stop();
                    }
                    catch (Exception e)
                    {
                        EventManager.AddLog?.Invoke(e.StackTrace, LogsState.Error);
                    }
                }
                BeaconTimers.Clear();
            });
        }

        protected override void StopTimers()
        {
            TryCatchMethod.ActionTryCatch(() =>
                {
                    if (_beaconTimerSend != null)
                    {
                        _beaconTimerSend.Stop();
                        _beaconTimerSend.Dispose();
                        _beaconTimerSend = null;
                    }
                }
            );
            StopBeaconTimers();
        }

        /// <summary>
        /// Keeps BeaconsAddedID, stored lower-case, in step with a single ranging session over
        /// _emptyRegion: ranging starts when the first ID is added and stops when the last one is
        /// removed. Example: adding A then B starts ranging once; removing A changes nothing;
        /// removing B stops it. Duplicate adds and removals of absent IDs are ignored.
        /// </summary>
        protected override void AddBeacon(string id, bool state)
        {
            TryCatchMethod.ActionTryCatch(() =>
                {

                    if (!_beaconServiceConnected) return;
                    // The ID leaves the registration list whether it is being added or removed.
                    if (AppData.BeaconsRegisterUUIDList.Contains(id))
                    {
                        AppData.BeaconsRegisterUUIDList.Remove(id);
                    }

                    Region region = new Region("com.trbonet.android.beacon", Identifier.Parse(id), null, null);

                    if (!BeaconsAddedID.Contains(id.ToLower()))
                    {
                        if (state)
                        {
                            if (BeaconsAddedID.Count == 0)
                            {
                                _beaconManager.StartRangingBeacons(_emptyRegion);
                            }
                            BeaconsAddedID.Add(id.ToLower());
                        }
                    }
                    else if (!state)
                    {
                        BeaconsAddedID.Remove(id.ToLower());

                        if (BeaconsAddedID.Count == 0)
                        {
                            _beaconManager.StopRangingBeacons(_emptyRegion);
                        }
                    }
                }
            );
        }

        /// <summary>
        /// resultSendMessage stays at -1 if the call throws, so a failure reports false; any
        /// non-negative result counts as sent. The SIP error text is discarded.
        /// </summary>
        protected override bool SendMessage(string message)
        {
            long resultSendMessage = -1;
            TryCatchMethod.ActionTryCatch(() =>
            {
                string sipError = string.Empty;
                resultSendMessage = MainController.Instance.SendMessageOutDialog(message, ref sipError, false);
            });
            return resultSendMessage >= 0;
        }

        protected override bool LocationPermitDenie => !NavigationUi.Instance.LocationPermissionBeacons;

        protected override bool LocationEnabled => MainController.Instance.Settings.LocationHardwareState;
        protected override bool BluetoothStateBeacon => TRBOnetMobileService.Instance.BluetothState;
        /// <summary>
        /// Reacts to a hardware or session change, then recomputes the status shown on the beacon
        /// page. AppClose and Logout return before the status step; the other cases record the
        /// state that changed.
        /// </summary>
        protected override void StateEvent(BeaconHardware harware, bool stateValue)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                bool? bluetoothState = default;
                bool? locationPermit = default;
                bool? locationEnabled = default;
                switch (harware)
                {
                    case BeaconHardware.AppClose:
                        TableBeacons.NewInstance.ClearRange(TypeSwich.BeaconIndoor);
                        StopBeacon();
                        UnregisterController();
                        return;
                    case BeaconHardware.Logout:
                        // Logout stops detection and timers but keeps the binding; login restarts
                        // through StartBeacon.
                        if (!stateValue)
                        {
                            StopDetect();
                            StopTimers();
                        }
                        else StartBeacon();
                        return;
                    case BeaconHardware.Bluetooth:
                        bluetoothState = stateValue;
                        if (!stateValue) StopDetect();
                        else StartBeacon();
                        break;
                    case BeaconHardware.State:
                        locationPermit = stateValue;
                        if (stateValue && _startBeacon == false) StartBeacon();
                        break;
                    case BeaconHardware.GPS:
                        if (!stateValue) BeaconState = false;
                        break;
                    case BeaconHardware.StartBeacon:
                        if (!_startBeacon) StartBeacon();
                        break;
                }

                StateLocationText currentStatus = StateLocationText.NoTest;
                string showMessage = "";
                // States that were not part of this event are read live. Location counts as
                // enabled while BeaconState is true.
                if (!bluetoothState.HasValue) bluetoothState =  TRBOnetMobileService.Instance.BluetothState;
                if (!locationPermit.HasValue) locationPermit = NavigationUi.Instance.LocationPermissionBeacons;
                if (!locationEnabled.HasValue) locationEnabled = BeaconState
                    ? true
                    : MainController.Instance.Settings.LocationHardwareState;

                currentStatus = StateLocationText.NoTest;
                // Runs once and works as a priority chain: Bluetooth first, then, on Android M and
                // later, permission and then location. Example: on API 23, with Bluetooth on,
                // permission granted, location off and BeaconState false, the status is
                // LocationDisable. Below M only Bluetooth is checked.
                while (true)
                {
                    if (!bluetoothState.Value) { currentStatus = StateLocationText.BluetoothDisable; break; }
                    if (Build.VERSION.SdkInt >= BuildVersionCodes.M)
                    {
                        if (!locationPermit.Value) { currentStatus = StateLocationText.LocationPermissionDenied; break; }

                        if (!locationEnabled.Value) { currentStatus = StateLocationText.LocationDisable; break; }
                    }
                    break;
                }

                switch (currentStatus)
                {
                    case StateLocationText.BluetoothDisable: showMessage = Localize.CurrentLanguage.iBeaconBluetoothDisable; break;
                    case StateLocationText.LocationPermissionDenied: showMessage = Localize.CurrentLanguage.iBeaconLocationPermisiion; break;
                    case StateLocationText.LocationDisable: showMessage = Localize.CurrentLanguage.iBeaconLocationDisable; break;
                }

                // The table is touched only while the page is visible, and on the main thread;
                // beacon rows are cleared whenever a problem is shown.
                if (_showActivity)
                {
                    MainThread.Work(() =>
                    {
                        TryCatchMethod.ActionTryCatch(() =>
                        {
                            TableBeacons.NewInstance.SetTextPermission(showMessage, currentStatus);
                            if (currentStatus != StateLocationText.NoTest)
                            {
                                TableBeacons.NewInstance.ClearRange(TypeSwich.BeaconIndoor);
                            }
                        });
                    });
                }
            });
        }
        /// <summary>
        /// After the base switch, the service recalculates its location type, so beacon and GPS
        /// sources stay consistent.
        /// </summary>
        protected override void SetBeaconON()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                base.SetBeaconON();
                TRBOnetMobileService.Instance?.SetLocatinType();
            });
        }
        protected override void SetBeaconOFF()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                base.SetBeaconOFF();
                TRBOnetMobileService.Instance?.SetLocatinType();
            });
        }
        protected override void RemoveItems(List<KeyValuePair<string, BeaconType>> beacons)
        {
            // While the page is hidden the base removal is skipped as well, not only the table
            // update.
            if (!_showActivity) return;
            base.RemoveItems(beacons);
            TryCatchMethod.ActionTryCatch(
                () => MainThread.Work(
                    () =>
                    {
                        try
                        {
                            TableBeacons.NewInstance.RemoveRange(beacons);
                        }
                        catch (Exception e)
                        {
                            EventManager.AddLog?.Invoke(e.StackTrace, LogsState.Error);
                        }
                    })
            );
        }

        protected override void AddItems(List<KeyValuePair<string, BeaconType>> beacons)
        {
            if (!_showActivity) return;
            MainThread.Work(
                () => TryCatchMethod.ActionTryCatch(
                    () => TableBeacons.NewInstance.AddRange(beacons)
                )
            );
        }

        protected override void Init()
        {
            TryCatchMethod.ActionTryCatch(() => { BeaconsActivity.NewInstance().UpdateTitles(); });
        }

        private void MonitorNotifier_EnterRegionComplete(object sender, MonitorEventArgs e)
        {
        }

        private void MonitorNotifier_ExitRegionComplete(object sender, MonitorEventArgs e)
        {
        }

        /// <summary>
        /// Builds a BeaconType for each accepted beacon, upserts it into BeaconsScan, refreshes its
        /// expiry timer and sends the batch to the table.
        /// </summary>
        private void RangingBeaconsInRegion(RangeEventArgs e)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (e.Beacons.Count <= 0) return;
                List<KeyValuePair<string, BeaconType>> beacons = new List<KeyValuePair<string, BeaconType>>();

                foreach (Beacon beacon in e.Beacons)
                {
                    string key = beacon.Id1.ToString() + ":" + beacon.Id2 + ":" + beacon.Id3;
                    // A beacon whose lower-cased UUID is not in BeaconsAddedID is skipped, unless
                    // the string of Guid.Empty is in the set, which lets every beacon through.
                    if (!BeaconsAddedID.Contains(Guid.Empty.ToString()) &&
                        !BeaconsAddedID.Contains(beacon.Id1.ToString().ToLower())) continue;
                    BeaconQuality quality = BeaconQuality.Bad;
                    // Thresholds are strict: -65 dBm gives Good, while exactly -80 dBm gives Bad.
                    if (beacon.Rssi > -60) quality = BeaconQuality.Excellent;
                    else if (beacon.Rssi > -70) quality = BeaconQuality.Good;
                    else if (beacon.Rssi > -80) quality = BeaconQuality.Fair;
                    else quality = BeaconQuality.Bad;

                    BeaconType bt = new BeaconType
                    {
                        Distance = beacon.Distance,
                        Identifier = beacon.Identifiers.ToString(),
                        Major = beacon.Id2.ToString(),
                        Minor = beacon.Id3.ToString(),
                        UUID = beacon.Id1.ToString(),

                        RSSI = beacon.Rssi,
                        TX = beacon.TxPower,
                        DataUtc = DateTime.UtcNow,
                        TimeStamp = AppData.GetTimeStamp,
                        State = true,
                        Quality = quality
                    };

                    if (BeaconsScan.ContainsKey(key)) BeaconsScan[key] = bt;
                    else BeaconsScan.Add(key, bt);


                    // Expiry spans three scan cycles: a _scanTime of 3000 gives 9000 ms. If the
                    // scan period has changed, the old timer is dropped and one with the new
                    // interval is created.
                    double newTime = _scanTime * 3;
                    if (BeaconTimers.ContainsKey(key) && newTime != BeaconTimers[key].Interval)
                    {
                        BeaconTimers[key].Stop();
                        BeaconTimers.Remove(key);
                    }
                    if(BeaconTimers.ContainsKey(key))
                    {
                        // Restarting on each sighting means the timer fires only after the full
                        // window passes without this beacon.
                        BeaconTimers[key].Stop();
                        BeaconTimers[key].Start();
                    }
                    else
                    {
                        Timer timer = new Timer(newTime);
                        // Runs on a timer thread; any exception, for example after BeaconsScan was
                        // cleared, is swallowed.
                        timer.Elapsed += (sender, el) =>
                        {
                            try
                            {
                                System.Console.WriteLine($"timerElapsed key={key}");
                                BeaconsScan[key].State = false;
                                RemoveItems(new List<KeyValuePair<string, BeaconType>> { new(key, BeaconsScan[key]) });
                            }
                            catch { }
                        };
                        timer.AutoReset = false;
                        timer.Start();
                        BeaconTimers.Add(key, timer);
                    }
                    beacons.Add(new KeyValuePair<string, BeaconType>(key, bt));
                }

                TryCatchMethod.ActionTryCatch(() =>
                {
                    // The first result seen while beacon mode is off and location hardware is off
                    // turns beacon mode on and raises a StartBeacon event, which re-enters
                    // StateEvent on the main thread.
                    if (!BeaconState && !MainController.Instance.Settings.LocationHardwareState)
                    {
                        BeaconState = true;
                        MainThread.Work(() => { EventManager.BeaconState?.Invoke(BeaconHardware.StartBeacon, true); });
                    }

                    AddItems(beacons);
                });
            });
        }


        /// <summary>
        /// Marks the page visible, which enables the table updates in AddItems, RemoveItems and
        /// StateEvent, asks for location permission and clears the bar icon handlers.
        /// </summary>
        public override void ViewWillAppear()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                _showActivity = true;
                NavigationUi.Instance.GetLocationPermission(true);

                NavigationUi.Instance.AppActivityMain.BarIco1Click = null;
                NavigationUi.Instance.AppActivityMain.BarIco2Click = null;
                NavigationUi.Instance.AppActivityMain.BarIco3Click = null;
                NavigationUi.Instance.AppActivityMain.BarIco4Click = null;
                NavigationUi.Instance.AppActivityMain.BarIco5Click = null;
                base.ViewWillAppear();
            });
        }

        public override void ViewDidDisappear()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                _showActivity = false;
                TableBeacons.NewInstance.ClearRange(TypeSwich.BeaconIndoor);
                TableBeacons.NewInstance.TimerAnimationStop();
            });
        }

        public void OnPause()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                // Switches to background scan periods only while a consumer is bound.
                if (_beaconServiceConnected && _beaconManager.IsAnyConsumerBound)
                {
                    _beaconManager.SetBackgroundModeInternal(true);
                }
            });
        }

        public void OnResume()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (TRBOnetMobileService.Instance != null && _beaconServiceConnected && _beaconManager.IsAnyConsumerBound)
                {
                    _beaconManager.SetBackgroundModeInternal(false);
                }
                // Raising StartBeacon refreshes the status text and starts detection if it is not
                // running.
                if (_showActivity)
                {
                    EventManager.BeaconState?.Invoke(BeaconHardware.StartBeacon, true);
                }
            });
        }
    }
}
