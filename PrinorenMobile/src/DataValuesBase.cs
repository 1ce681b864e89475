/*
 * Holds user settings and counters behind a small key-value storage interface made of virtual
 * methods. Their base versions store nothing and read back empty or zero, so values persist only
 * through an override. Most properties load their stored value once into a nullable field and
 * serve that cache afterwards, while setters update the cache, write the value and call
 * Synchronize. Boolean filters store 1 for false and 2 for true, so an unset key, read as 0,
 * defaults to true. GetRequestID and TaskID hand out increasing ids and persist each new value as
 * it is read.
 */
using System;

public class DataValuesBase
{
    /// <summary>
    /// These two counters live only in memory and are never written to storage.
    /// </summary>
    private int _countNewMessage = 0;
    private int _countNewTask = 0;

    /// <summary>
    /// Last request id handed out; null until the first read loads it from storage.
    /// </summary>
    private long? _requestId;

    public int CountNewMessage
    {
        set
        {
            // Negative values clamp to 0, and every assignment raises both events even when the
            // value is unchanged.
            _countNewMessage = value > 0 ? value : 0;
            EventManager.NotificationNewEvent?.Invoke();
            EventManager.UpdateCounters?.Invoke();
        }
        get { return _countNewMessage; }
    }

    public int CountNewTask
    {
        set
        {
            _countNewTask = value > 0 ? value : 0;
            EventManager.NotificationNewEvent?.Invoke();
            EventManager.UpdateCounters?.Invoke();
        }
        get	{ return _countNewTask; }
    }

    /// <summary>
    /// Resets both counters without raising the events that the property setters raise.
    /// </summary>
    public void ClearValuesIndex ()
    {
        _countNewTask = 0;
        _countNewMessage = 0;
    }

    /// <summary>
    /// Last task id handed out, loaded lazily like _requestId.
    /// </summary>
    private int? _taskId;

    /// <summary>
    /// Filter caches, where null means the value has not yet been read from storage.
    /// </summary>
    private bool? _radioFilerONGPSON;
    private bool? _radioFilterBEACONON;
    private bool? _radioFilerONGPSOFF;
    private bool? _radioFilerOFF;
    private bool? _radioFilerAlarm;

    private bool? _mapFilerONGPSON;
    private bool? _mapFilerONGPSOFF;
    private bool? _mapFilerOFF;
    private bool? _mapFilterRadioBeacon;
    private bool? _mapFilterBeacon;
    private bool? _mapFilerAlarm;

    private bool? _autoConnect;

	/// <summary>
	/// Cached range limits; after loading, -1 means the limit is unset.
	/// </summary>
	private int? _minRadioFilterValue;
	private int? _maxRadioFilterValue;

    /// <summary>
    /// Storage hooks. An override may return null from StringForKey, which SipValue and
    /// PasswordValue turn into an empty string.
    /// </summary>
    public virtual string StringForKey (string key){return "";}
    public virtual int IntForKey (string key){return 0;}
    public virtual double DoubleForKey (string key){return 0.0;}
    public virtual float FloatForKey (string key){return 0.0f;}
    public virtual void Synchronize (){}
    public virtual void SetString (string values, string key){}
    public virtual void SetInt (int values, string key){}
    public virtual void SetFloat (float values, string key){}
    public virtual void SetDouble (double values, string key){}
    public virtual void RemoveKey (string key){}

    // get or set API url
    public string IpAdressValue
    {
        get
        {
            // An empty stored address falls back to a fixed host only in debug mode; otherwise it
            // stays empty.
            var loadKey = StringForKey ("IpAdressKey");
            if (string.IsNullOrEmpty (loadKey)) {
				if (MainControllersBase.DebugMode) {
					return "mobile.dispatch.example";
				} else {
					return "";
				}
            } else {
                return loadKey;
            }
        }
        set
        {
            SetString (value.ToString (), "IpAdressKey");
            // Synchronize follows every write in this class; the base version does nothing.
            Synchronize();
        }
    }

    public int PortValue
    {
        get
        {
            // The port is stored as text. An empty value gives 5080 in debug mode or 0 otherwise,
            // and non-numeric text gives 0.
            var loadKey = StringForKey ("PortKey");
            if (string.IsNullOrEmpty (loadKey)) {
				if (MainControllersBase.DebugMode) {
					return 5080;
				} else {
					return 0;
				}
            } else {
                try{
                    return Convert.ToInt32 (loadKey);
                }catch{
                    return 0;
                }
            }
        }
        set
        {
            SetString (value.ToString (), "PortKey");
            Synchronize();
        }
    }

    public string SipValue
    {
        get {
            var value = StringForKey ("SipKey");
            return (value == null) ? "" : value;
        }
        set
        {
            SetString (value.ToString (), "SipKey");
            Synchronize();
        }
    }

    public string PasswordValue
    {
        get {
            var value = StringForKey ("PasswordKey");
            return (value == null) ? String.Empty : value;
        }
        set
        {
            SetString (value.ToString (), "PasswordKey");
            Synchronize();
        }
    }

    public long GetRequestID
    {
        get
        {
            // The first read loads the stored id; text that Convert.ToInt32 cannot parse, such as
            // an empty string, starts the counter at 0, so the first id is 1.
            if (_requestId == null) {
                var eventIdStr = StringForKey ("RequestIdKey");
                try{
                    _requestId = Convert.ToInt32(eventIdStr);
                }catch {
                    _requestId = 0;
                }
            }

            // Every read advances the id, so reading the property twice returns two different ids.
            _requestId += 1;

            // Assigning to the property runs its own setter, which persists the new id. For
            // example, stored "41" makes this read return 42 and store "42".
            GetRequestID = (long)_requestId;               

            return (long)_requestId;
        }

        set
        {
            SetString (value.ToString (), "RequestIdKey");
            Synchronize();
        }
    }

    public  bool RadioFilterONGPSON
    {
        get
        {
            // Stored 1 means false and 2 means true; anything else, including the 0 of a missing
            // key, means true.
            if (_radioFilerONGPSON == null) {
                int radioFilerONGPSON = IntForKey ("RadioFilerONGPSON_Key");

                switch (radioFilerONGPSON) {
                case 1:
                    _radioFilerONGPSON = false;
                    break;
                case 2:
                    _radioFilerONGPSON = true;
                    break;
                default:
                    _radioFilerONGPSON = true;
                    break;
                }
            }
            return (bool)_radioFilerONGPSON;
        }   
        set
        {
            // The cache is updated here, so later reads skip storage.
            _radioFilerONGPSON = value;
            var val = value ? 2 : 1;
            SetInt (val, "RadioFilerONGPSON_Key");
            Synchronize();
        }
    }

    public  bool RadioFilterBEACONON
    {
        get
        {
            // Same 1/2 encoding and default of true as RadioFilterONGPSON, under its own key.
            if (_radioFilterBEACONON == null) {
                int radioFilerBEACONON = IntForKey ("RadioFilerBEACONON_Key");

                switch (radioFilerBEACONON) {
                case 1:
                    _radioFilterBEACONON = false;
                    break;
                case 2:
                    _radioFilterBEACONON = true;
                    break;
                default:
                    _radioFilterBEACONON = true;
                    break;
                }
            }
            return (bool)_radioFilterBEACONON;
        }   
        set
        {
            _radioFilterBEACONON = value;
            var val = value ? 2 : 1;
            SetInt (val, "RadioFilerBEACONON_Key");
            Synchronize();
        }
    }

    public  bool RadioFilterONGPSOFF
    {
        get
        {
            if (_radioFilerONGPSOFF == null) {
                int radioFilerONGPSOFF = IntForKey ("RadioFilerONGPSOFF_Key");

                switch (radioFilerONGPSOFF) {
                case 1:
                    _radioFilerONGPSOFF = false;
                    break;
                case 2:
                    _radioFilerONGPSOFF = true;
                    break;
                default:
                    _radioFilerONGPSOFF = true;
                    break;
                }
            }
            return (bool)_radioFilerONGPSOFF;
        }   
        set
        {
            // Writes 2 for true and 1 for false, keeping 0 free to mean never set.
            _radioFilerONGPSOFF = value;
            var val = value ? 2 : 1;
            SetInt (val, "RadioFilerONGPSOFF_Key");
            Synchronize();
        }
    }

    public  bool RadioFilterOFF
    {
        get
        {
            // A missing key shows the OFF radios by default.
            if (_radioFilerOFF == null) {
                int radioFilerOFF = IntForKey ("RadioFilerOFF_Key");

                switch (radioFilerOFF) {
                case 1:
                    _radioFilerOFF = false;
                    break;
                case 2:
                    _radioFilerOFF = true;
                    break;
                default:
                    _radioFilerOFF = true;
                    break;
                }
            }
            return (bool)_radioFilerOFF;
        }   
        set
        {
            _radioFilerOFF = value;
            var val = value ? 2 : 1;
            SetInt (val, "RadioFilerOFF_Key");
            Synchronize();
        }
    }

    public  bool RadioFilterAlarm
    {
        get
        {
            // Alarm radios are also shown by default until a stored 1 hides them.
            if (_radioFilerAlarm == null) {
                int radioFilerAlarm = IntForKey ("RadioFilerAlarm_Key");

                switch (radioFilerAlarm) {
                case 1:
                    _radioFilerAlarm = false;
                    break;
                case 2:
                    _radioFilerAlarm = true;
                    break;
                default:
                    _radioFilerAlarm = true;
                    break;
                }
            }
            return (bool)_radioFilerAlarm;
        }   
        set
        {
            _radioFilerAlarm = value;
            var val = value ? 2 : 1;
            SetInt (val, "RadioFilerAlarm_Key");
            Synchronize();
        }
    }

    public  bool MapFilterONGPSON
    {
        get
        {
            // The map filters use separate keys from the radio filters, so the two views are set
            // independently.
            if (_mapFilerONGPSON == null) {
                int mapFilerONGPSON = IntForKey ("MapFilerONGPSON_Key");

                switch (mapFilerONGPSON) {
                case 1:
                    _mapFilerONGPSON = false;
                    break;
                case 2:
                    _mapFilerONGPSON = true;
                    break;
                default:
                    _mapFilerONGPSON = true;
                    break;
                }
            }
            return (bool)_mapFilerONGPSON;
        }   
        set
        {
            _mapFilerONGPSON = value;
            var val = value ? 2 : 1;
            SetInt (val, "MapFilerONGPSON_Key");
            Synchronize();
        }
    }

    public  bool MapFilterONGPSOFF
    {
        get
        {
            if (_mapFilerONGPSOFF == null) {
                int mapFilerONGPSOFF = IntForKey ("MapFilerONGPSOFF_Key");

                switch (mapFilerONGPSOFF) {
                case 1:
                    _mapFilerONGPSOFF = false;
                    break;
                case 2:
                    _mapFilerONGPSOFF = true;
                    break;
                default:
                    _mapFilerONGPSOFF = true;
                    break;
                }
            }
            return (bool)_mapFilerONGPSOFF;
        }   
        set
        {
            _mapFilerONGPSOFF = value;
            var val = value ? 2 : 1;
            SetInt (val, "MapFilerONGPSOFF_Key");
            Synchronize();
        }
    }

    public  bool MapFilterOFF
    {
        get
        {
            if (_mapFilerOFF == null) {
                int mapFilerOFF = IntForKey ("MapFilerOFF_Key");

                switch (mapFilerOFF) {
                case 1:
                    _mapFilerOFF = false;
                    break;
                case 2:
                    _mapFilerOFF = true;
                    break;
                default:
                    _mapFilerOFF = true;
                    break;
                }
            }
            return (bool)_mapFilerOFF;
        }   
        set
        {
            _mapFilerOFF = value;
            var val = value ? 2 : 1;
            SetInt (val, "MapFilerOFF_Key");
            Synchronize();
        }
    }

    public bool MapFilterRadioBeacon
    {
        get
        {
            // The field is spelled Filter but the key is spelled Filer; both must stay as they
            // are, or values already stored would no longer be found.
            if (_mapFilterRadioBeacon == null) {
                int mapFilerRadioBeacon = IntForKey ("MapFilerRadioBeacon_Key");

                switch (mapFilerRadioBeacon) {
                    case 1:
                        _mapFilterRadioBeacon = false;
                        break;
                    case 2:
                        _mapFilterRadioBeacon = true;
                        break;
                    default:
                        _mapFilterRadioBeacon = true;
                        break;
                }
            }
            return (bool)_mapFilterRadioBeacon;
        }   
        set
        {
            _mapFilterRadioBeacon = value;
            var val = value ? 2 : 1;
            SetInt (val, "MapFilerRadioBeacon_Key");
            Synchronize();
        }
    }

    public  bool MapFilterBeacon
    {
        get
        {
            if (_mapFilterBeacon == null) {
                int mapFilerBeacon = IntForKey ("MapFilerBeacon_Key");

                switch (mapFilerBeacon) {
                case 1:
                    _mapFilterBeacon = false;
                    break;
                case 2:
                    _mapFilterBeacon = true;
                    break;
                default:
                    _mapFilterBeacon = true;
                    break;
                }
            }
            return (bool)_mapFilterBeacon;
        }   
        set
        {
            _mapFilterBeacon = value;
            var val = value ? 2 : 1;
            SetInt (val, "MapFilerBeacon_Key");
            Synchronize();
        }
    }

    public  bool MapFilterAlarm
    {
        get
        {
            // Same lazy load and default of true as the other map filters.
            if (_mapFilerAlarm == null) {
                int mapFilerAlarm = IntForKey ("MapFilerAlarm_Key");

                switch (mapFilerAlarm) {
                case 1:
                    _mapFilerAlarm = false;
                    break;
                case 2:
                    _mapFilerAlarm = true;
                    break;
                default:
                    _mapFilerAlarm = true;
                    break;
                }
            }
            return (bool)_mapFilerAlarm;
        }   
        set
        {
            _mapFilerAlarm = value;
            var val = value ? 2 : 1;
            SetInt (val, "MapFilerAlarm_Key");
            Synchronize();
        }
    }

    public bool AutoConnect
    {
        get
        {
            if (_autoConnect == null) {
                // AutoConnect uses its own encoding: only 1 means true, so a missing key defaults
                // to false.
                int autoConnect = IntForKey ("AutoConnectKey");

                try{
                    _autoConnect = Convert.ToInt32(autoConnect) == 1;
                }catch {
                    _autoConnect = false;
                }
            }
            return (bool)_autoConnect;
        }   
        set
        {
            _autoConnect = value;
            // Stored as 1 or 0, unlike the filters' 2 and 1.
            var val = value ? 1 : 0;
            SetInt (val, "AutoConnectKey");
            Synchronize();
        }
    }

    public int TaskID
    {
        get
        {
            // Same lazy load, increment and self-persisting steps as GetRequestID, with an int
            // counter.
            if (_taskId == null) {
                var taskIdStr = StringForKey ("TaskIdKey");
                try{
                    _taskId = Convert.ToInt32(taskIdStr);
                }catch {
                    _taskId = 0;
                }
            }

            _taskId += 1;

            // The setter writes only to storage; _taskId already holds the new value.
            TaskID = (int)_taskId;               

            return (int)_taskId;
        }
        set
        {
            SetString (value.ToString (), "TaskIdKey");
            Synchronize();
        }
    }

	/// <summary>
	/// Read-only and loaded once, so a change made in storage after the first read is not seen.
	/// </summary>
	public int MinRadioFilterValue
	{
		get
		{
			if (_minRadioFilterValue == null) {
				_minRadioFilterValue = IntForKey ("minRadioFilterValue");
				// A missing key reads as 0, and zero or negative becomes -1; stored 5 returns 5,
				// while stored 0 returns -1.
				if (_minRadioFilterValue <= 0) {
					_minRadioFilterValue = -1;
				}
			}
			return (int)_minRadioFilterValue;
		}
	}

	public int MaxRadioFilterValue
	{
		get
		{
			if (_maxRadioFilterValue == null) {
				_maxRadioFilterValue = IntForKey ("maxRadioFilterValue");
				// Same rule as the minimum: zero or negative stored values become -1.
				if (_maxRadioFilterValue <= 0) {
					_maxRadioFilterValue = -1;
				}
			}
			return (int)_maxRadioFilterValue;
		}
	}
}
