/*
 * Tracks nearby beacons in a static map shared by every instance and reports the nearest active
 * ones as location text. InitController attaches three EventManager events to this instance's
 * virtual handlers, and UnregisterController detaches them. Because the stored delegates are
 * static, only the most recently initialized controller stays subscribed. SendBeacons first calls
 * SendPrev to report beacons from the previous send that have since gone inactive. It then picks
 * the nearest active beacons, sends them, records their ids and sets AppData.BeaconOn.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class BeaconControllerBase
{
    protected bool _beaconServiceConnected = false;
    protected bool _showActivity = false;
    protected bool _startBeacon = false;
    public bool BeaconState = false;
    /// <summary>
    /// Ids reported by the last SendBeacons call. SendPrev reads this list and then empties it, so
    /// each id is checked for going inactive only once.
    /// </summary>
    protected List<string> _prevSendBeacons = new List<string>();

    /// <summary>
    /// Maps a beacon id to its latest scan data: State marks the beacon as active, and Distance
    /// sets the order in which beacons are sent.
    /// </summary>
    public static Dictionary<string, BeaconType> BeaconsScan = 
        new Dictionary<string, BeaconType>();

    public static List<string> BeaconsAddedID = 
        new List<string>();

    /// <summary>
    /// These hold the delegates currently attached to EventManager, so the setters below can detach
    /// them before attaching a new one.
    /// </summary>
    protected static Action<string, bool> _beaconUIDEvent;
    protected static Action<BeaconHardware, bool> _beaconState;
    protected static Action _beaconServiceConnect;

    /// <summary>
    /// Each setter detaches the previous handler before attaching the new one, so calling this
    /// twice does not subscribe twice.
    /// </summary>
    public void InitController() {
        BeaconStateAction = StateEvent;
        BeaconUIDEvent = AddBeacon;
        BeaconServiceConnect = OnBeaconServiceConnect;
        BeaconState = false;
    }

    /// <summary>
    /// Setting null only detaches the current handler, which UnregisterController relies on.
    /// </summary>
    protected static Action<string, bool> BeaconUIDEvent {
        set {
            if (_beaconUIDEvent != null) {
                EventManager.BeaconUIDEvent -= _beaconUIDEvent;
            }

            if (value != null) {
                EventManager.BeaconUIDEvent += value;
            }

            _beaconUIDEvent = value;
        }
    }

    protected static Action<BeaconHardware, bool> BeaconStateAction {
        set {
            if (_beaconState != null) {
                EventManager.BeaconState -= _beaconState;
            }

            if (value != null) {
                EventManager.BeaconState += value;
            }

            _beaconState = value;
        }
    }

    /// <summary>
    /// Views the did load.
    /// </summary>
    public void ViewDidLoad() {
        Init();
    }

    protected virtual void AddAllBeacons() {
        try {
            // Does nothing until the service has connected, or while no UUID list is registered.
            if (!_beaconServiceConnected || AppData.BeaconsRegisterUUIDList == null) {
                return;
            }

            // Works on a copy, so changes that AddBeacon makes to the registered list cannot
            // disturb this loop.
            var iBeaconUUIDs = new List<String>();
            iBeaconUUIDs.AddRange(AppData.BeaconsRegisterUUIDList);

            for (int i = 0; i < iBeaconUUIDs.Count; i++) {
                AddBeacon(iBeaconUUIDs[i], true);
            }
        } catch (Exception error) {
            var details = error.StackTrace;
            AddLog(details, LogsState.Error);
        }
    }

    /// <summary>
    /// Views the will appear.
    /// </summary>
    public virtual void ViewWillAppear() {
        try {
            _showActivity = true;
            // Called directly rather than through EventManager, so only this instance's handler
            // runs.
            StateEvent(BeaconHardware.Update, true);

            var addBeacons = new List<KeyValuePair<string, BeaconType>>();

            // Only active beacons go to AddItems, and AddItems is skipped entirely when none are
            // active.
            foreach (var beacon in BeaconsScan) {
                if (beacon.Value.State) {
                    addBeacons.Add(new KeyValuePair<string, BeaconType>(beacon.Key, beacon.Value));
                }
            }

            if (addBeacons.Count > 0) {
                AddItems(addBeacons);
            }
        } catch (Exception error) {
            var details = error.StackTrace;
            AddLog(details, LogsState.Error);
        }
    }

    /// <summary>
    /// Sets the beacon ON.
    /// </summary>
    protected virtual void SetBeaconON() {
        AppData.BeaconOn = true;
    }

    /// <summary>
    /// Sets the beacon OFF.
    /// </summary>
    protected virtual void SetBeaconOFF() {
        AppData.BeaconOn = false;
    }

    /// <summary>
    /// Sends the beacons.
    /// </summary>
    protected void SendBeacons() {
        try {
            var sendBeacons = new Dictionary<string, BeaconType>();
            var message = string.Empty;

            // Runs before the new selection. Beacons that dropped out since the last send are
            // announced, and _prevSendBeacons is emptied before it is refilled below.
            SendPrev();

            // Nearest first: distances 3, 1, 2 come out as 1, 2, 3.
            var beaconsScan = BeaconsScan.OrderBy(b => b.Value.Distance).ToList();

            // An empty map skips both selection and sending, and AppData.BeaconOn keeps its
            // current value.
            if (beaconsScan.Count > 0) {
                // The smaller of the number of beacons scanned and AppData.CountBeacon. Zero means
                // no beacon may be sent, so beacon mode is turned off.
                var count = beaconsScan.Count < AppData.CountBeacon ? beaconsScan.Count : AppData.CountBeacon;

                if (count == 0) {
                    SetBeaconOFF();
                    return;
                }

                // Inactive beacons are skipped without using up the count. With count 2 and states
                // false, true, false, true, true, the second and fourth nearest are chosen and the
                // loop stops.
                for (int i = 0; i < beaconsScan.Count; i++) {
                    if (beaconsScan[i].Value.State) {
                        count--;
                        sendBeacons.Add(beaconsScan[i].Key, beaconsScan[i].Value);
                    }

                    if (count <= 0) {
                        break;
                    }
                }

                // The header line is written once, before the first beacon line, and is followed
                // by one indoor line per chosen beacon.
                foreach (var beacon in sendBeacons) {
                    if (string.IsNullOrEmpty(message)) {
                        message = "extention=locationInfo\r\n";
                    }

                    message += "indoor=" + LocationConvertor.CreateBeacon(beacon.Value) + "\r\n";

                    // The recorded key is the plain id. SendPrev looks these entries up by plain
                    // id in the beacon map.
                    var item = beacon.Key;

                    // A newly sent beacon's major.minor goes in the third argument. SendPrev puts
                    // it in the second argument for a beacon that went inactive.
                    ParseInfo.UpdateBeaconsRadios(0, string.Empty, beacon.Value.Major + "." + beacon.Value.Minor);

                    _prevSendBeacons.Add(item);
                }

                // If no active beacon was chosen, the message stays empty, so beacon mode goes off
                // and nothing is sent.
                if (!string.IsNullOrEmpty(message)) {
                    SetBeaconON();
                    SendMessage(message);
                } else {
                    SetBeaconOFF();
                }
            }
        } catch (Exception error) {
            var details = error.StackTrace;
            AddLog(details, LogsState.Error);
        }
    }

    protected virtual string UserKey { 
        get {
            return string.Empty;
        }
    }

    protected void SendPrev() {
        try {
            var clearBeacons = new Dictionary<string, BeaconType>();
            var message = string.Empty;

            foreach (var item in BeaconsScan) {
                if (!item.Value.State) {
                    clearBeacons.Add(item.Key, item.Value);
                }
            }

            // Ids sent last time that are no longer in BeaconsScan are skipped silently, because
            // clearBeacons holds only current entries.
            foreach (var item in _prevSendBeacons) {
                if (clearBeacons.ContainsKey(item)) {
                    var beacon = BeaconsScan[item];

                    if (string.IsNullOrEmpty(message)) {
                        message = "extention=locationInfo\r\n";
                    }

                    ParseInfo.UpdateBeaconsRadios(0, beacon.Major + "." + beacon.Minor, string.Empty);

                    message += "indoor=" + LocationConvertor.CreateBeacon(beacon) + "\r\n";
                }
            }

            // When no beacons are known at all, the state update goes out through EventManager to
            // whichever handler is subscribed, if any.
            if (BeaconsScan.Count <= 0) {
                EventManager.BeaconState?.Invoke(BeaconHardware.Update, true);
            }

            if (!string.IsNullOrEmpty(message)) {
                SendMessage(message);
            }

            // Reached only if nothing above threw; otherwise the ids stay and are checked again on
            // the next call.
            _prevSendBeacons.Clear();
        } catch (Exception error) {
            var details = error.StackTrace;
            AddLog(details, LogsState.Error);
        }
    }

    protected static Action BeaconServiceConnect {
        set {
            if (_beaconServiceConnect != null) {
                EventManager.BeaconServiceConnect -= _beaconServiceConnect;
            }

            if (value != null) {
                EventManager.BeaconServiceConnect += value;
            }

            _beaconServiceConnect = value;
        }
    }

    public void UnregisterController() {
        BeaconServiceConnect = null;
        BeaconStateAction = null;
        BeaconUIDEvent = null;
    }

    public virtual void ViewDidDisappear() {}

    protected virtual void SetScanPeriod() {}

    protected virtual void RemoveItems(List<KeyValuePair<string, BeaconType>> beacons) {}

    protected virtual void AddItems(List<KeyValuePair<string, BeaconType>> beacons) {}

    protected virtual void StopTimers() {}

    protected virtual void StopBeacon() {
        SetBeaconOFF();
    }

    protected virtual void StartTimerBeacon() {}

    protected virtual void AddLog(string message, LogsState error) {}

    protected virtual void Init() {}

    /// <summary>
    /// SendBeacons and SendPrev pass their assembled text here; the base version discards it.
    /// </summary>
    protected virtual void SendMessage(string message) {}

    /// <summary>
    /// InitController attaches this to EventManager.BeaconState, and ViewWillAppear also calls it
    /// directly.
    /// </summary>
    protected virtual void StateEvent(BeaconHardware harware, bool stateValue) {}

    protected virtual void OnBeaconServiceConnect() {}

    /// <summary>
    /// InitController attaches this to EventManager.BeaconUIDEvent, and AddAllBeacons calls it with
    /// state true for each registered UUID.
    /// </summary>
    protected virtual void AddBeacon(string id, bool state) {}
}
