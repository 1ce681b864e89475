using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Beacon controller base.
/// </summary>
public class BeaconControllerBase
{
    /// <summary>
    /// The beacons scan.
    /// </summary>
    public static Dictionary<string, BeaconType> BeaconsScan = new Dictionary<string, BeaconType>();

    /// <summary>
    /// The beacons added I.
    /// </summary>
    public static List<string> BeaconsAddedID = new List<string>();

    /// <summary>
    /// The beacon service connected.
    /// </summary>
    protected bool _beaconServiceConnected;

    /// <summary>
    /// The show activity.
    /// </summary>
    protected bool _showActivity;

    /// <summary>
    /// The _prev send beacons.
    /// </summary>
    protected List<string> _prevSendBeacons = new List<string>();

    /// <summary>
    /// The start beacon.
    /// </summary>
    protected bool _startBeacon = false;

    /// <summary>
    /// The scan time.
    /// </summary>
    protected double _scanTime = 5000;

    /// <summary>
    /// The beacon state.
    /// </summary>
    public bool BeaconState;

    /// <summary>
    /// The _beacon UID event.
    /// </summary>
    protected static Action<string, bool> _beaconUIDEvent;

    /// <summary>
    /// The _beacon state.
    /// </summary>
    protected static Action<BeaconHardware, bool> _beaconState;

    /// <summary>
    /// The _beacon service connect.
    /// </summary>
    protected static Action _beaconServiceConnect;

    /// <summary>
    /// Initialize the controller.
    /// </summary>
    public void InitController()
    {
        // The setters below remove the previous static handler before adding the new one. Calling
        // this again, or from another instance, therefore replaces the subscription instead of
        // stacking it. Only the most recently initialized instance receives events.
        BeaconStateAction = this.StateEvent;
        BeaconUIDEvent = this.AddBeacon;
        BeaconServiceConnect = this.OnBeaconServiceConnect;
        BeaconState = false;
    }

    /// <summary>
    /// Gets the location.
    /// </summary>
    /// <value>The location.</value>
    virtual protected string GetLocation
    {
        get
        {
            return string.Empty;
        }
    }

    /// <summary>
    /// Following methods must be called in the place where inherited
    /// </summary>
    virtual public void ViewDidLoad()
    {
        this.Init();
    }

    /// <summary>
    /// Adds all beacons.
    /// </summary>
    virtual protected void AddAllBeacons()
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            // If Beacons plugin not connected
            if (!_beaconServiceConnected ||
                AppData.BeaconsRegisterUUIDList == null)
            {
                return;
            }

            // Works on a copy, so AddBeacon can change the registered UUID list without breaking
            // the loop.
            List<string> beaconsAdded = new List<string>();
            beaconsAdded.AddRange(AppData.BeaconsRegisterUUIDList);

            // Add all register UUID
            for (int i = 0; i < beaconsAdded.Count; i++)
            {
                this.AddBeacon(beaconsAdded[i], true);
            }
        });
    }

    /// <summary>
    /// Raises the view will appear event.
    /// </summary>
    virtual public void ViewWillAppear()
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            _showActivity = true;

            // The hardware state is refreshed before the active beacons are shown, so the view
            // opens with current status.
            StateEvent(BeaconHardware.Update, true);

            List<KeyValuePair<string, BeaconType>> beaconsEnabled =
                new List<KeyValuePair<string, BeaconType>>();

            foreach (KeyValuePair<string, BeaconType> el in BeaconsScan)
            {
                // Add Pager Beacon
                if (el.Value.State)
                {
                    beaconsEnabled.Add(new KeyValuePair<string, BeaconType>(el.Key, el.Value));
                }
            }

            // Add if find Pagers
            if (beaconsEnabled.Count > 0)
            {
                this.AddItems(beaconsEnabled);
            }
        });
    }

    /// <summary>
    /// Sets the beacon on.
    /// </summary>
    virtual protected void SetBeaconON()
    {
        AppData.BeaconOn = true;
    }

    /// <summary>
    /// Sets the beacon off.
    /// </summary>
    virtual protected void SetBeaconOFF()
    {
        AppData.BeaconOn = false;
    }


    /// <summary>
    /// Gets the online.
    /// </summary>
    /// <returns>The online.</returns>
    public string GetOnline()
    {
        string message = string.Empty;

        try
        {
            //No need indoor info if indoor off
            if (!AppData.CurrentRegisterService.Indoor)
            {
                return string.Empty;
            }

            Dictionary<string, BeaconType> onlineBeacons = new Dictionary<string, BeaconType>();

            // Only the State flag decides which beacons are reported. Beacons that are present but
            // not active are sorted in here too, but they are skipped below and never count toward
            // the limit.
            List<KeyValuePair<string, BeaconType>> beaconsOrderedByDistance = BeaconsScan
                .OrderBy(b => b.Value.Distance).ToList();

            if (beaconsOrderedByDistance.Count > 0)
            {
                int count = AppData.CountBeacon;
                if(count <= 0 && AppData.LocationRequest)
                {
                    // During a location request with no configured count, the 5 nearest active
                    // beacons are used.
                    count = 5;
                }

                // Caps the limit at the number of scanned beacons. For example, with CountBeacon 3
                // and 7 scanned, up to the 3 nearest active beacons are sent; with 2 scanned, the
                // limit becomes 2.
                count = beaconsOrderedByDistance.Count < count ? beaconsOrderedByDistance.Count : count;

                // A limit of zero means CountBeacon is zero or less and no location request is
                // pending. The beacon flag is then turned off and nothing is reported.
                if(count == 0){
                    SetBeaconOFF();
                    return string.Empty;
                }

                for (int i = 0; i < beaconsOrderedByDistance.Count; i++)
                {
                    try
                    {
                        // Nearest online beacons
                        if (beaconsOrderedByDistance[i].Value.State)
                        {
                            // The limit is reduced only when an active beacon is taken, so
                            // inactive beacons between them do not use up the quota.
                            count--;

                            onlineBeacons.Add(beaconsOrderedByDistance[i].Key, beaconsOrderedByDistance[i].Value);
                        }

                        if (count <= 0)
                        {
                            break;
                        }
                    }
                    catch (Exception)
                    {
                    }
                }

                foreach(var beacon in onlineBeacons){
                    TryCatchMethod.ActionTryCatch(() =>
                    {
                        message = message + "indoor=" + LocationConvertor.CreateBeacon(beacon.Value) + "\r\n";

                        string key = beacon.Key;
                        // Remembering each reported key lets the next GetOffline report this
                        // beacon once it goes inactive. GetOffline clears the list, so a beacon
                        // has to be reported again to stay tracked.
                        _prevSendBeacons.Add(key);
                        ParseInfo.UpdateBeaconsRadios("", string.Empty, beacon.Value.Major + "." + beacon.Value.Minor);
                    });
                }
            }
        }
        catch
        {
        }
        return message;
    }


    /// <summary>
    /// Gets a value indicating whether this <see cref="BeaconControllerBase"/> location in bg permit denie.
    /// </summary>
    /// <value><c>true</c> if location in bg permit denie; otherwise, <c>false</c>.</value>
    protected virtual bool LocationInBgPermitDenie
    {
        get
        {
            return false;
        }
    }

    /// <summary>
    /// Gets a value indicating whether this <see cref="BeaconControllerBase"/> location permit denie.
    /// </summary>
    /// <value><c>true</c> if location permit denie; otherwise, <c>false</c>.</value>
    protected virtual bool LocationPermitDenie
    {
        get
        {
            return true;
        }
    }

    /// <summary>
    /// Gets a value indicating whether this <see cref="BeaconControllerBase"/> location enabled.
    /// </summary>
    /// <value><c>true</c> if location enabled; otherwise, <c>false</c>.</value>
    protected virtual bool LocationEnabled
    {
        get
        {
            return true;
        }
    }

    /// <summary>
    /// Gets a value indicating whether this <see cref="BeaconControllerBase"/> bluetooth state beacon.
    /// </summary>
    /// <value><c>true</c> if bluetooth state beacon; otherwise, <c>false</c>.</value>
    protected virtual bool BluetoothStateBeacon
    {
        get
        {
            return true;
        }
    }

    /// <summary>
    /// Gets a value indicating whether this <see cref="BeaconControllerBase"/> beacon UUI.
    /// </summary>
    /// <value><c>true</c> if beacon UUID; otherwise, <c>false</c>.</value>
    protected virtual bool BeaconUUID
    {
        get
        {
            return true;
        }
    }

    /// <summary>
    /// Gets the get beacon error message.
    /// </summary>
    /// <value>The get beacon error message.</value>
    public string GetBeaconErrorMessage
    {
        get
        {
            string beaconError = string.Empty;

            // Checks run in priority order and only the first failing cause is reported. If none
            // applies, the code falls back to the generic "No Data" entry below.
            if(!BeaconUUID)
            {
                beaconError = LocationConvertor.ParseError("0x02", "Ibeacon filter UUIDs not set");
            }
            else if (!BluetoothStateBeacon)
            {
                beaconError = LocationConvertor.ParseError("0x02", "Bluetooth Off");
            }
            else if (LocationPermitDenie && !BeaconState)
            {
                beaconError = LocationConvertor.ParseError("0x02", "Permission Denie: Location");
            }
            else if (LocationInBgPermitDenie)
            {
                beaconError = LocationConvertor.ParseError("0x02", "Permission Denie: Location in Backgroung");
            }
            else if (!LocationEnabled)
            {
                beaconError = LocationConvertor.ParseError("0x02", "Location Off");
            }

            if(string.IsNullOrEmpty(beaconError))
            {
                beaconError = LocationConvertor.ParseError("0x0F", "No Data");
            }

            return "indoor=" + beaconError + "\r\n";
        }
    }

    /// <summary>
    /// Gets the get full beacon.
    /// </summary>
    /// <value>The get full beacon.</value>
    public string GetFullBeacon
    {
        get
        {
            string offList = string.Empty;

            try
            {
                // GetOffline has to run before GetOnline. It reads and then clears the keys sent
                // last time, and GetOnline then fills the list with the keys sent now. If the
                // order were swapped, the new keys would be wiped out and no off events would ever
                // be produced.
                string messageOffline = GetOffline();
                string messageOnline = GetOnline();

                offList += messageOffline;
                offList += messageOnline;

                // The beacon flag follows whether any active beacon was reported this time.
                // Off-only events leave it off.
                if (!string.IsNullOrEmpty(messageOnline))
                {
                    SetBeaconON();
                }
                else
                {
                    SetBeaconOFF();
                }
            }
            catch
            {
            }

            // Beacons could not found, show Beacon Error
            if (AppData.CurrentRegisterService.Indoor && string.IsNullOrEmpty(offList))
            {
                offList = GetBeaconErrorMessage;
            }

            return offList;
        }
    }

    /// <summary>
    /// Resets the timer.
    /// </summary>
    virtual protected void ResetTimer()
    {
    }

    /// <summary>
    /// Sends the N F C beacons.
    /// </summary>
    /// <returns><c>true</c>, if N F C beacons was sent, <c>false</c> otherwise.</returns>
    /// <param name="beacon">Beacon.</param>
    public bool SendNFCBeacons(BeaconType beacon)
    {
        bool isSent = false;
        TryCatchMethod.ActionTryCatch(() =>
        {
            long tmCurr = AppData.CurrentTimeMillis;
            string locationMessage = string.Empty;
            // Location is resent once 90% of its interval has passed, so a timer that fires a
            // little early still includes it. For example, with TimeLocation 60000 ms, location is
            // due after 54000 ms.
            float minTime = AppData.AlarmActivated ? AppData.TimeEmergencyLocation * 0.9f : AppData.TimeLocation * 0.9f;

            // --------
            // Location
            // --------
            if (tmCurr - AppData.TimeSendLocation >= minTime)
            {
                locationMessage = GetLocation;
            }

            string indoorMessage = "indoor=" + LocationConvertor.CreateBeacon(beacon) + "\r\n";
            indoorMessage += locationMessage;

            if(!string.IsNullOrEmpty(locationMessage))
            {
                // The send time is moved forward only when a location was actually added. An empty
                // GetLocation therefore keeps retrying on every call.
                AppData.TimeSendLocation = tmCurr;
            }

            string reason = "immediate";
            if (!string.IsNullOrEmpty(indoorMessage)
                    && !string.IsNullOrEmpty(indoorMessage))
            {
                indoorMessage = "extention=locationInfo\r\nreason=" + reason + "\r\n" + indoorMessage;
            }

            if (!string.IsNullOrEmpty(indoorMessage))
            {
                isSent = SendMessage(indoorMessage);

                // After an immediate send the periodic timer is restarted, which avoids a
                // duplicate periodic report right after it.
                this.ResetTimer();
            }
        });

        return isSent;
    }

    /// <summary>
    /// Sends the beacons.
    /// </summary>
    protected void SendBeacons()
    {
        bool isSent = false;
        TryCatchMethod.ActionTryCatch(()=>{
            // Periodic reports are suppressed while a location request is pending.
            if(AppData.LocationRequest)
            {
                return;
            }

            long timeIndoor = AppData.AlarmActivated ? AppData.TimeIndoorEmergency : AppData.TimeIndoor;
            long tmCurr = AppData.CurrentTimeMillis;
            // A report goes out only when both the last beacon send and the last location send are
            // at least the indoor interval old. There is 1000 ms of slack for timer jitter. For
            // example, with TimeIndoor 30000, 29500 ms since the last send is enough.
            if (((tmCurr - AppData.TimeSendBeacon) + 1000 < timeIndoor)
                || ((tmCurr - AppData.TimeSendLocation) + 1000 < timeIndoor))
            {
                return;
            }
            
            // This call has side effects. It clears and refills _prevSendBeacons and switches the
            // beacon flag on or off, even if the message ends up empty.
            string offListMessage = GetFullBeacon;

            string locationMessage = string.Empty;
            float minTime = AppData.AlarmActivated ? AppData.TimeEmergencyLocation * 0.9f : AppData.TimeLocation * 0.9f;

            // --------
            // Location
            // --------
            if (tmCurr - AppData.TimeSendLocation >= minTime)
            {
                locationMessage = GetLocation;
            }

            string message = offListMessage;
            message += locationMessage;
            
            if(!string.IsNullOrEmpty(locationMessage))
            {
                AppData.TimeSendLocation = tmCurr;
            }

            string reason = "periodic";
            if (!string.IsNullOrEmpty(message))
            {
                if (!string.IsNullOrEmpty(message))
                {
                    message = "extention=locationInfo\r\nreason=" + reason + "\r\n" + message;
                }

                // The periodic clock is reset only when there is something to send. Whether
                // SendMessage succeeds does not affect it.
                AppData.TimeSendBeacon = tmCurr;
            }

            if (!string.IsNullOrEmpty(message))
            {
                isSent = SendMessage(message);
            }
        });
    }

    /// <summary>
    /// Gets the offline or OFF beacon events. Also send messages when OFF
    /// </summary>
    /// <returns>The offline.</returns>
    protected string GetOffline()
    {
        string messageOffline = string.Empty;
        TryCatchMethod.ActionTryCatch(()=>{
            Dictionary<string, BeaconType> offBeacons = new Dictionary<string, BeaconType>();

            foreach (KeyValuePair<string, BeaconType> el in BeaconsScan)
            {
                // Beacons that are still scanned but no longer active are treated as gone.
                if (!el.Value.State)
                {
                    offBeacons.Add(el.Key, el.Value);
                }
            }

            // Send OFF events
            foreach (string el in _prevSendBeacons)
            {
                // An off event is produced only for beacons that were reported last time. This way
                // each disappearance is reported once, and beacons that were never reported
                // produce nothing.
                if (offBeacons.ContainsKey(el))
                {
                    BeaconType beaconOffline = BeaconsScan[el];
                    ParseInfo.UpdateBeaconsRadios("", beaconOffline.Major + "." + beaconOffline.Minor, string.Empty);
                    messageOffline +=
                        "indoor=" + LocationConvertor.CreateBeacon(beaconOffline) + "\r\n";
                }
            }

            // No Beacons
            if (BeaconsScan.Count <= 0)
            {
                if (EventManager.BeaconState != null)
                {
                    EventManager.BeaconState(BeaconHardware.Update, true);
                }
            }
            _prevSendBeacons.Clear();
        });

        return messageOffline;
    }

    

    /// <summary>
    /// Unregisters the controller.
    /// </summary>
    public void UnregisterController()
    {
        // Assigning null removes the current handlers from EventManager. Because the handlers are
        // static, this also detaches any other instance that registered last.
        BeaconServiceConnect = null;
        BeaconStateAction = null;
        BeaconUIDEvent = null;
    }


    /// <summary>
    /// Stops the beacon.
    /// </summary>
    virtual public void StopBeacon()
    {
        this.SetBeaconOFF();
    }

    /// <summary>
    /// Raises the view did disappear event.
    /// </summary>
    virtual public void ViewDidDisappear()
    {
    }

    #region Functions

    /// <summary>
    /// Sets the scan period.
    /// </summary>
    virtual protected void SetScanPeriod()
    {
    }

    /// <summary>
    /// Removes the items.
    /// </summary>
    /// <param name="beacons">Beacons.</param>
    virtual protected void RemoveItems(List<KeyValuePair<string, BeaconType>> beacons)
    {
    }

    /// <summary>
    /// Add one or many pager to UI
    /// </summary>
    /// <param name="beacons"></param>
    virtual protected void AddItems(List<KeyValuePair<string, BeaconType>> beacons)
    {
    }

    /// <summary>
    /// Stops the beacon timer.
    /// </summary>
    virtual protected void StopTimers()
    {
    }

    /// <summary>
    /// Starts the location timer.
    /// </summary>
    virtual protected void StartTimerBeacon()
    {
    }

    /// <summary>
    /// Init beacon interface
    /// </summary>
    virtual protected void Init()
    {
    }

    /// <summary>
    /// Sends the message.
    /// </summary>
    /// <returns><c>true</c>, if message was sent, <c>false</c> otherwise.</returns>
    /// <param name="message">Message.</param>
    virtual protected bool SendMessage(string message)
    {
        return false;
    }

    /// <summary>
    /// States the event.
    /// </summary>
    /// <param name="harware">Harware.</param>
    /// <param name="stateValue">If set to <c>true</c> state value.</param>
    virtual protected void StateEvent(BeaconHardware harware, bool stateValue)
    {
    }

    /// <summary>
    /// Ons the connect.
    /// </summary>
    virtual protected void OnBeaconServiceConnect()
    {
    }

    /// <summary>
    /// Add a beacon by id
    /// </summary>
    /// <param name="id">Identifier.</param>
    virtual protected void AddBeacon(string id, bool state)
    {
    }
    #endregion

    #region Events

    /// <summary>
    /// The beacon UI event.
    /// </summary>
    protected static Action<string, bool> BeaconUIDEvent
    {
        set
        {
            // Removes the old handler first so the EventManager event never holds more than one
            // handler from this class.
            if(_beaconUIDEvent != null){
                EventManager.BeaconUIDEvent -= _beaconUIDEvent;
            }

            if(value != null){
                EventManager.BeaconUIDEvent += value;
            }

            _beaconUIDEvent = value;
        }
    }

    /// <summary>
    /// The beacon state action.
    /// </summary>
    protected static Action<BeaconHardware, bool> BeaconStateAction
    {
        set
        {
            if(_beaconState != null){
                EventManager.BeaconState -= _beaconState;
            }

            if(value != null){
                EventManager.BeaconState += value;
            }

            _beaconState = value;
        }
    }

    /// <summary>
    /// The beacon service connect.
    /// </summary>
    protected static Action BeaconServiceConnect
    {
        set
        {
            if(_beaconServiceConnect != null)
            {
                EventManager.BeaconServiceConnect -= _beaconServiceConnect;
            }
            if(value != null)
            {
                EventManager.BeaconServiceConnect += value;
            }

            _beaconServiceConnect = value;
        }
    }
    #endregion
}
