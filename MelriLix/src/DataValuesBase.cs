/*
 * Persists app settings behind a set of virtual key/value accessors: Bluetooth and man-down flags,
 * wired and BLE button key codes, radio and map filters, server service flags, subscriptions,
 * video parameters and ringtones. In this class the accessors return empty or zero and ignore
 * writes, so a subclass supplies the real store. Most properties keep a cache field that is loaded
 * from storage on first read; on write they update the cache, write storage and then call
 * Synchronize. Read registers the stored button codes with AppData and then copies the service
 * flags and subscriptions into AppData.CurrentRegisterService; SaveServerData and SaveSubscribe
 * copy them back. The two man-down getters also push their value into AppData each time they are
 * read.
 */
using System;
using System.Collections.Generic;

public class DataValuesBase
{
	/// <summary>
	/// Nullable caches such as this one use null to mean "not loaded yet", so the getter reads
	/// storage only on first access and afterwards serves the field.
	/// </summary>
	bool? _bluetoothState; 
	bool? _highManDownState; 
	bool? _manDownState; 
	/// <summary>
	/// String caches start empty, and their getters treat empty as "not loaded", so a key whose
	/// stored value is empty is read from storage again on every access.
	/// </summary>
	string _pttKeyCodeDown = string.Empty;
	string _pttKeyCodeDownBLE = string.Empty;
	string _pttKeyCodeUpBle = string.Empty;
	string _pttKeyCodeUp = string.Empty;
	string _alarmKeyCodeBle = string.Empty;
	string _alarmKeyCode = string.Empty;
	string _chUpKeyCodeBle = string.Empty;
	string _chUpKeyCode = string.Empty;
	string _playBackRecordsBle = string.Empty;
	string _rttKeyBle = string.Empty;
	string _rttKey = string.Empty;
	string _playBackRecord = string.Empty;
	string _chDownKeyCodeBle = string.Empty;
	string _chDownKeyCode = string.Empty;
	/// <summary>
	/// Protected, so a subclass can read or reset the cached token directly without going through
	/// the storage calls in TokenValue.
	/// </summary>
	protected string _tokenValue;
	long? _requestId;
	bool? _autoStart;
	bool? _autoConnect;
	/// <summary>
	/// The enum's default, none, doubles as the "not loaded" marker for ServerVideoQuality.
	/// </summary>
	StreamVideoQualityType _serverVideoQuality;
	int? _taskId;
	bool? _radioFilterBEACONON;
	bool? _radioFilerONGPSON;
	bool? _radioFilerONGPSOFF;
	bool? _radioFilerOFF;
	bool? _radioFilerAlarm;
	bool? _mapFilerONGPSON;
	bool? _mapFilerONGPSOFF;
	bool? _mapFilerOFF;
	bool? _mapFilterRadioBeacon;
	bool? _mapFilterBeacon;
	bool? _mapFilerAlarm;
	int? _minRadioFilterValue;
	int? _maxRadioFilterValue;
	int? _dnd;
	string _serverSubscribe1;
	string _serverHomeGroup;
	int? _map;
	int? _indoor;
	int? _job;
	int? _text;
	int? _voice;
	int? _location;
	int? _changeSafetyActivation;
	int? _changeMonitorGroup;
	int? _changeHomeGroup;
	int? _noMovementsDetect;
	int? _manDownDetect;
	int? _LW;
	int? _shakeDetect;
	int? _lowBattery;
	int? _videoBit;
	string _videoCodecParam;
	int? _videoFrame;
	int? _videoSizeHeight;
	int? _videoSizeWidth;
	string _ringtone_DuplexAudio = string.Empty;
	string _ringtone_DuplexVideo = string.Empty;
	string _ringtone_RTT = string.Empty;
	string _ringtone_Alarm = string.Empty;


	/// <summary>
	/// Button codes are registered first, then the server flags and subscriptions are copied into
	/// AppData.CurrentRegisterService.
	/// </summary>
	public void Read()
	{
		ReadButton ();
		ReadServerData ();
	}

	/// <summary>
	/// Routes through the ProfileName setter, so the name is written under ProfileNameKey and
	/// Synchronize runs.
	/// </summary>
	protected void NewProfileName(string profileName) 
	{
		ProfileName = profileName;
	}

	public bool BluetoothState
	{
		get
		{
			// First read only: a stored -1 is taken as "never set", so the setter writes 0 and
			// caches false before val is reset to 0; any value other than 1 yields false.
			if (_bluetoothState == null) 
			{
				int val = this.IntForKey("BluetoothStateValue");

			    if (val == -1)
			    {
			      this.BluetoothState = false;
			      val = 0;
			    }

				try
				{
					_bluetoothState = (val == 1);
				}
                catch
                {
					_bluetoothState = false;
				}
			}

			return _bluetoothState.Value;
		}
		set
		{
			_bluetoothState = value;
			// Stored as an int, 1 for true and 0 for false, matching the getter's val == 1 test.
			this.SetInt(value?1:0, "BluetoothStateValue");
			this.Synchronize ();
		}
	}

	public bool BLEHighManDownState
	{
		get
		{
			if (_highManDownState == null) 
			{
				// Same first-load scheme as BluetoothState: a stored -1 writes and caches false,
				// and only 1 counts as true.
				int val = this.IntForKey("BLEHighManDownStateKey");

			    if (val == -1)
			    {
			      this.BLEHighManDownState = false;
			      val = 0;
			    }

				try
				{
					_highManDownState = (val == 1);
				}
                catch
                {
					_highManDownState = false;
				}
			}
			// Runs on every read, not just the first, so AppData.BLEHighManDownState follows the
			// cached value whenever this property is read.
			AppData.BLEHighManDownState = _highManDownState.Value;

			return _highManDownState.Value;
		}
		set
		{
			_highManDownState = value;
			// AppData is updated before storage is written, so it reflects the new value even if
			// the write or Synchronize does nothing.
			AppData.BLEHighManDownState = _highManDownState.Value;
			this.SetInt(value?1:0, "BLEHighManDownStateKey");
			this.Synchronize ();
		}
	}

	public bool BLEManDownState
	{
		get
		{
			if (_manDownState == null) 
			{
				int val = this.IntForKey("BLEManDownStateKey");

			    if (val == -1)
			    {
			      this.BLEManDownState = false;
			      val = 0;
			    }

				try
				{
					_manDownState = (val == 1);
				}
                catch
                {
					_manDownState = false;
				}
			}
			// Mirrored into AppData on every read, as with BLEHighManDownState.
			AppData.BLEManDownState = _manDownState.Value;
			return _manDownState.Value;
		}
		set
		{
			_manDownState = value;
			AppData.BLEManDownState = _manDownState.Value;

			// Turning man-down off also turns high man-down off through its own setter, which
			// stores 0 and runs Synchronize; turning it on leaves high man-down unchanged.
			if (!AppData.BLEManDownState) {
				BLEHighManDownState = false;
			}

			this.SetInt(value?1:0, "BLEManDownStateKey");
			this.Synchronize ();
		}
	}

	public bool BluetoothClasic
	{
		get
		{
			// No cache: storage is read on every access, and only the exact string "1" means true,
			// so null, "0" or "true" all give false.
			string val = this.StringForKey("BluetoothClassicKey");

		    if (val == null)
		      return false;

			return val == "1";
		}
		set
		{
			this.SetString(value?"1":"0", "BluetoothClassicKey");
			this.Synchronize ();
		}
	}

	public string BluetoothAddress
	{
		get
		{
			// Read on every access with no cache; a missing value comes back as an empty string
			// rather than null.
			string val = this.StringForKey("BluetoothAddresKey");

			if (val == null)
				return String.Empty ;

			return val;
		}
		set
		{
			this.SetString(value, "BluetoothAddresKey");
			this.Synchronize ();
		}
	}
	public string ProfileName
	{
		get
		{
			string val = this.StringForKey("ProfileNameKey");

			if (val == null)
				return String.Empty;

			return val;
		}
		set
		{
			this.SetString(value, "ProfileNameKey");
			this.Synchronize ();
		}
	}

	public string BluetoothName
	{
		get
		{
			string val = this.StringForKey("BluetoothNameKey");

			if (val == null)
				return String.Empty;

			return val;
		}
		set
		{
			this.SetString(value, "BluetoothNameKey");
			this.Synchronize ();
		}
	}

	//Default
	public virtual string StringForKey(string key, string mainKey = "")
	{
		return "";
	}

	public virtual int IntForKey(string key, string mainKey = "")
	{
		return 0;
	}

	public virtual double DoubleForKey(string key, string mainKey = "")
	{
		return 0;
	}

	public virtual float FloatForKey(string key, string mainKey = "")
	{
		return 0;
	}

	public virtual void Synchronize()
	{

	}

	public virtual  void SetString(string values, string key, string mainKey = "")
	{

	}

	public virtual void SetString(List<string> values, List<string> key, string mainKey = "")
	{

	}

	public virtual void SetInt(int values, string key, string mainKey = "")
	{

	}

	public virtual void SetFloat(float values, string key, string mainKey = "")
	{

	}

	public virtual void SetDouble(double values, string key, string mainKey = "")
	{

	}

	public virtual void RemoveKey(List<string> key, string mainKey = "")
	{

	}

	public virtual void RemoveKey(string key, string mainKey = "")
	{

	}

	public string TokenValue
	{
		get
		{
			// Reloads from storage whenever the cache is null or empty, and maps a null result to
			// "" so callers never get null.
			if (String.IsNullOrEmpty (_tokenValue)) 
			{
				_tokenValue = this.StringForKey("TokenKey");
			}
			if (_tokenValue == null) 
			{
				return "";
			}
			return _tokenValue;
		}
		set
		{
			// Storage is written before the cache is updated, then Synchronize runs.
			this.SetString(value, "TokenKey");
			_tokenValue = value;
			this.Synchronize ();
		}
	}

	public long GetRequestID
	{
		get
		{
			// Each read hands out the next number and writes it back through the setter. Example:
			// stored "41" loads 41, the increment gives 42, "42" is stored and 42 is returned. An
			// empty stored string makes Convert.ToInt32 throw, so the counter starts from 0 and
			// the first id is 1.
			if (_requestId == null) 
			{
				var val = this.StringForKey("RequestIdKey");

				try 
				{
					_requestId = Convert.ToInt32(val);

				} catch {
					_requestId = 0;
				}
			}

			_requestId++;

			this.GetRequestID = _requestId.Value;

			return _requestId.Value;
		}
		set
		{
			this.SetString(value.ToString(), "RequestIdKey");
			this.Synchronize ();
		}
	}

	/// <summary>
	/// Write-only: it stores 1 or 0 under AutoStartKey and fills the cache, but this class has no
	/// getter for it.
	/// </summary>
	public bool AutoStart
	{
		set
		{
			_autoStart = value;
			this.SetInt(value?1:0, "AutoStartKey");
			this.Synchronize ();
		}
	}

	public bool AutoConnect
	{
		get
		{
			if (_autoConnect == null) 
			{
				int val = this.IntForKey("AutoConnectKey");

				try
				{
					// Only a stored 1 enables auto-connect; any other value, including the base
					// default 0, gives false.
					_autoConnect = (Convert.ToInt32(val) == 1);
				}
                catch
                {
					_autoConnect = false;
				}
			}

		    // Even with the stored flag on, the result is false unless
		    // RedundancyConnection.GetEnabledServers is above zero; only the flag is cached, the
		    // server count is checked on every read.
		    return _autoConnect.Value && RedundancyConnection.GetEnabledServers > 0;
		}
		set
		{
			_autoConnect = value;
			this.SetInt(value?1:0, "AutoConnectKey");
			this.Synchronize ();
		}
	}

	public StreamVideoQualityType ServerVideoQuality
	{
		get
		{
			// Storage is read while the cache equals none, so a stored value that converts to
			// none, or a failed conversion, is read again on the next access.
			if (_serverVideoQuality == StreamVideoQualityType.none) 
			{
				string val = this.StringForKey("ServerVideoQualityKey");

				try
				{
					_serverVideoQuality = (StreamVideoQualityType)Convert.ToInt32(val);
				}
                catch
                {
					_serverVideoQuality = StreamVideoQualityType.none;
				}
			}
			return _serverVideoQuality;
		}
		set
		{
			// Stored as the enum's integer value in string form, which the getter converts back
			// with Convert.ToInt32.
			this.SetString(((int)value).ToString(), "ServerVideoQualityKey");
			_serverVideoQuality = value;
			this.Synchronize ();
		}
	}

	public int TaskID
	{
		get
		{
			// Same counter scheme as GetRequestID: each read increments, stores and returns the
			// next task id, starting from 1 when the stored value cannot be converted.
			if (_taskId == null) 
			{
				var val = this.StringForKey("TaskIdKey");

				try 
				{
					_taskId = Convert.ToInt32(val);

				} catch {
					_taskId = 0;
				}
			}

			_taskId++;

			this.TaskID = _taskId.Value;

			return _taskId.Value;
		}
		set
		{
			this.SetString(value.ToString(), "TaskIdKey");
			this.Synchronize ();
		}
	}

	public string PTTDown
	{
		get
		{
			// Loaded from storage only while the cache is empty, so once a non-empty code is read
			// it is served from the field until the setter replaces it.
			if (String.IsNullOrEmpty (_pttKeyCodeDown)) 
			{
				_pttKeyCodeDown = this.StringForKey("PTTKeyCodeDown");

			}
			return _pttKeyCodeDown;
		}
		set
		{
			_pttKeyCodeDown = value;
			this.SetString(value, "PTTKeyCodeDown");
			this.Synchronize ();
		}
	}

	public string PTTDownBLE
	{
		get
		{
			if (String.IsNullOrEmpty (_pttKeyCodeDownBLE)) 
			{
				_pttKeyCodeDownBLE = this.StringForKey("PTTKeyCodeDown_Ble ");

			}
			return _pttKeyCodeDownBLE;
		}
		set
		{
			_pttKeyCodeDownBLE = value;
			this.SetString(value, "PTTKeyCodeDown_Ble ");
			this.Synchronize ();
		}
	}

	public string PTTUpBLE
	{
		get
		{
			if (String.IsNullOrEmpty (_pttKeyCodeUpBle)) 
			{
				_pttKeyCodeUpBle = this.StringForKey("PTTKeyCodeUp_Ble ");

			}
			return _pttKeyCodeUpBle;
		}
		set
		{
			_pttKeyCodeUpBle = value;
			this.SetString(value, "PTTKeyCodeUp_Ble ");
			this.Synchronize ();
		}
	}

	public string PTTUp
	{
		get
		{
			if (String.IsNullOrEmpty (_pttKeyCodeUp)) 
			{
				_pttKeyCodeUp = this.StringForKey("PTTKeyCodeUp");

			}
			return _pttKeyCodeUp;
		}
		set
		{
			_pttKeyCodeUp = value;
			this.SetString(value, "PTTKeyCodeUp");
			this.Synchronize ();
		}
	}

	public string AlarmBLE
	{
		get
		{
			if (String.IsNullOrEmpty (_alarmKeyCodeBle)) 
			{
				_alarmKeyCodeBle = this.StringForKey("AlarmKeyCode_Ble ");

			}
			return _alarmKeyCodeBle;
		}
		set
		{
			_alarmKeyCodeBle = value;
			this.SetString(value, "AlarmKeyCode_Ble ");
			this.Synchronize ();
		}
	}

	public string AlarmKey
	{
		get
		{
			// Unlike the other key codes, the cache is cleared first, so every read goes to
			// storage and a value set through the setter is re-read rather than served from the
			// field.
			_alarmKeyCode = string.Empty;

			try
			{
				if (String.IsNullOrEmpty (_alarmKeyCode)) 
				{
					_alarmKeyCode = this.StringForKey("AlarmKeyCodes");

				}
			}
			catch{
			}


			return _alarmKeyCode;
		}
		set
		{
			_alarmKeyCode = value;
			this.SetString(value, "AlarmKeyCodes");
			this.Synchronize ();
		}
	}

	public string ChUpBLE
	{
		get
		{
			// The load is wrapped so a throwing StringForKey leaves the cached value unchanged
			// instead of propagating.
			try
			{
				if (String.IsNullOrEmpty (_chUpKeyCodeBle)) 
				{
					_chUpKeyCodeBle = this.StringForKey("ChUpKeyCode_Ble ");

				}
			}
			catch{
			}
			return _chUpKeyCodeBle;
		}
		set
		{
			_chUpKeyCodeBle = value;
			this.SetString(value, "ChUpKeyCode_Ble ");
			this.Synchronize ();
		}
	}

	public string ChUp
	{
		get
		{
			try
			{
				if (String.IsNullOrEmpty (_chUpKeyCode)) 
				{
					_chUpKeyCode = this.StringForKey("ChUpKeyCode");

				}
			}
			catch{
			}
			return _chUpKeyCode;
		}
		set
		{
			_chUpKeyCode = value;
			this.SetString(value, "ChUpKeyCode");
			this.Synchronize ();
		}
	}

	public string PlayBackRecordsBle
	{
		get
		{
			try
			{
				if (String.IsNullOrEmpty (_playBackRecordsBle)) 
				{
					_playBackRecordsBle = this.StringForKey("PlayBackRecordsKeyCode_Ble ");

				}
			}
			catch{
			}
			return _playBackRecordsBle;
		}
		set
		{
			_playBackRecordsBle = value;
			this.SetString(value, "PlayBackRecordsKeyCode_Ble ");
			this.Synchronize ();
		}
	}

	public string RTTKeyBLE
	{
		get
		{
			try
			{
				if (String.IsNullOrEmpty (_rttKeyBle)) 
				{
					_rttKeyBle = this.StringForKey("RTTKeyCode_Ble ");

				}
			}
			catch{
			}
			return _rttKeyBle;
		}
		set
		{
			_rttKeyBle = value;
			this.SetString(value, "RTTKeyCode_Ble ");
			this.Synchronize ();
		}
	}

	public string RTTKey
	{
		get
		{
			if (String.IsNullOrEmpty (_rttKey)) 
			{
				_rttKey = this.StringForKey("RTTKeyCode");

			}
			return _rttKey;
		}
		set
		{
			_rttKey = value;
			this.SetString(value, "RTTKeyCode");
			this.Synchronize ();
		}
	}

	public string PlayBackRecords
	{
		get
		{
			if (String.IsNullOrEmpty (_playBackRecord)) 
			{
				_playBackRecord = this.StringForKey("PlayBackKeyCode");

			}
			return _playBackRecord;
		}
		set
		{
			_playBackRecord = value;
			this.SetString(value, "PlayBackKeyCode");
			this.Synchronize ();
		}
	}

	public string ChDownBLE
	{
		get
		{
			if (String.IsNullOrEmpty (_chDownKeyCodeBle)) 
			{
				_chDownKeyCodeBle = this.StringForKey("ChDownKeyCode_Ble ");

			}
			return _chDownKeyCodeBle;
		}
		set
		{
			_chDownKeyCodeBle = value;
			this.SetString(value, "ChDownKeyCode_Ble ");
			this.Synchronize ();
		}
	}

	public string ChDown
	{
		get
		{
			if (String.IsNullOrEmpty (_chDownKeyCode)) 
			{
				_chDownKeyCode = this.StringForKey("ChDownKeyCode");
			}
			return _chDownKeyCode;
		}
		set
		{
			_chDownKeyCode = value;
			this.SetString(value, "ChDownKeyCode");
			this.Synchronize ();
		}
	}

	public void ReadButton()
	{
		// Every getter here may load its code from storage on first use; the seven BLE codes are
		// registered with AppData before the seven wired-key codes, each paired with its
		// ButtonType.
		TryCatchMethod.ActionTryCatch( () => 
			{
				AppData.AddBLEButton(PTTDownBLE, ButtonType.PTTDown);
				AppData.AddBLEButton(PTTUpBLE, ButtonType.PTTUp);
				AppData.AddBLEButton(AlarmBLE, ButtonType.Alarm);
				AppData.AddBLEButton(ChUpBLE, ButtonType.ChannelUp);
				AppData.AddBLEButton(ChDownBLE, ButtonType.ChannelDown);
				AppData.AddBLEButton(RTTKeyBLE, ButtonType.RTT);
				AppData.AddBLEButton(PlayBackRecordsBle, ButtonType.PlayBackRecords);

				AppData.AddButton(PTTDown, ButtonType.PTTDown);
				AppData.AddButton(PTTUp, ButtonType.PTTUp);
				AppData.AddButton(AlarmKey, ButtonType.Alarm);
				AppData.AddButton(ChUp, ButtonType.ChannelUp);
				AppData.AddButton(ChDown, ButtonType.ChannelDown);
				AppData.AddButton(RTTKey, ButtonType.RTT);
				AppData.AddButton(PlayBackRecords, ButtonType.PlayBackRecords);
			});
	}

	/// <summary>
	/// With remove true, the old BLE mapping for this button is dropped from AppData first, even if
	/// the switch below has no case for the button. The new code goes only to the matching
	/// property's cache and storage; AppData is not given it here, so it appears there on a later
	/// ReadButton.
	/// </summary>
	public void SaveButtonBLE(ButtonType button , string code, bool remove = true)
	{
		if (remove)
			AppData.RemoveBLEButton (button);

		TryCatchMethod.ActionTryCatch( () =>
			{
				switch (button) {
				// An unlisted ButtonType stores nothing.
				default: 
					break;
				case ButtonType.PTTDown: 
					{
						this.PTTDownBLE = code;
						break;
					}
				case ButtonType.PTTUp: 
					{
						this.PTTUpBLE = code;
						break;
					}
				case ButtonType.Alarm: 
					{
						this.AlarmBLE = code;
						break;
					}
				case ButtonType.ChannelUp: 
					{
						this.ChUpBLE = code;
						break;
					}
				case ButtonType.ChannelDown: 
					{
						this.ChDownBLE = code;
						break;
					}
				case ButtonType.RTT: 
					{
						this.RTTKeyBLE = code;
						break;
					}
				case ButtonType.PlayBackRecords: 
					{
						this.PlayBackRecordsBle = code;
						break;
					}
				}
			} );
	}

	/// <summary>
	/// The wired-key counterpart of SaveButtonBLE: optional removal from AppData, then the code is
	/// written through the matching property.
	/// </summary>
	public void SaveButton(ButtonType button , string code, bool remove = true)
	{
		if (remove)
			AppData.RemoveButton (button);

		TryCatchMethod.ActionTryCatch( () =>
			{
				switch (button) {
				default: 
					break;
				case ButtonType.PTTDown: 
					{
						this.PTTDown = code;
						break;
					}
				case ButtonType.PTTUp: 
					{
						this.PTTUp = code;
						break;
					}
				case ButtonType.Alarm: 
					{
						this.AlarmKey = code;
						break;
					}
				case ButtonType.ChannelUp: 
					{
						this.ChUp = code;
						break;
					}
				case ButtonType.ChannelDown: 
					{
						this.ChDown = code;
						break;
					}
				case ButtonType.RTT: 
					{
						this.RTTKey = code;
						break;
					}
				case ButtonType.PlayBackRecords: 
					{
						this.PlayBackRecords = code;
						break;
					}
				}
			} );
	}

	//Radio Filter
	public bool RadioFilterBEACONON
	{
		get
		{
			// Filter flags are stored as 2 for true and 1 for false, so an unset key that reads as
			// 0 falls to the default case and the filter starts as true. Example: stored 1 gives
			// false, stored 2 or 0 gives true.
			if (_radioFilterBEACONON == null) 
			{
				switch(this.IntForKey("RadioFilerBEACONON_Key"))
				{
				case 1:
					_radioFilterBEACONON = false; break;

				case 2:
					_radioFilterBEACONON = true; break;

				default:
					_radioFilterBEACONON = true; break;

				}
			}

			return _radioFilterBEACONON.Value;
		}
		set
		{
			_radioFilterBEACONON = value;
			// Writes 2 or 1, never 0, so a saved value can be told apart from an unset key.
			var val = value?2:1;
			this.SetInt(val, "RadioFilerBEACONON_Key");
			this.Synchronize ();
		}
	}

	public bool RadioFilterONGPSON
	{
		get
		{
			if (_radioFilerONGPSON == null) 
			{
				switch(this.IntForKey("RadioFilerONGPSON_Key"))
				{
				case 1:
					_radioFilerONGPSON = false; break;

				case 2:
					_radioFilerONGPSON = true; break;

				default:
					_radioFilerONGPSON = true; break;

				}
			}

			return _radioFilerONGPSON.Value;
		}
		set
		{
			_radioFilerONGPSON = value;
			var val = value?2:1;
			this.SetInt(val, "RadioFilerONGPSON_Key");
			this.Synchronize ();
		}
	}

	public bool RadioFilterONGPSOFF
	{
		get
		{
			if (_radioFilerONGPSOFF == null) 
			{
				switch(this.IntForKey("RadioFilerONGPSOFF_Key"))
				{
				case 1:
					_radioFilerONGPSOFF = false; break;

				case 2:
					_radioFilerONGPSOFF = true; break;

				default:
					_radioFilerONGPSOFF = true; break;

				}
			}

			return _radioFilerONGPSOFF.Value;
		}
		set
		{
			_radioFilerONGPSOFF = value;
			var val = value?2:1;
			this.SetInt(val, "RadioFilerONGPSOFF_Key");
			this.Synchronize ();
		}
	}

	public bool RadioFilterOFF
	{
		get
		{
			if (_radioFilerOFF == null) 
			{
				switch(this.IntForKey("RadioFilerOFF_Key"))
				{
				case 1:
					_radioFilerOFF = false; break;

				case 2:
					_radioFilerOFF = true; break;

				default:
					_radioFilerOFF = true; break;

				}
			}

			return _radioFilerOFF.Value;
		}
		set
		{
			_radioFilerOFF = value;
			var val = value?2:1;
			this.SetInt(val, "RadioFilerOFF_Key");
			this.Synchronize ();
		}
	}

	public bool RadioFilterAlarm
	{
		get
		{
			if (_radioFilerAlarm == null) 
			{
				switch(this.IntForKey("RadioFilerAlarm_Key"))
				{
				case 1:
					_radioFilerAlarm = false; break;

				case 2:
					_radioFilerAlarm = true; break;

				default:
					_radioFilerAlarm = true; break;

				}
			}

			return _radioFilerAlarm.Value;
		}
		set
		{
			_radioFilerAlarm = value;
			var val = value?2:1;
			this.SetInt(val, "RadioFilerAlarm_Key");
			this.Synchronize ();
		}
	}

	//Map Filter
	public bool MapFilterONGPSON
	{
		get
		{
			// Same 2 = true, 1 = false, anything else = true encoding as the radio filters.
			if (_mapFilerONGPSON == null) 
			{
				switch(this.IntForKey("MapFilerONGPSON_Key"))
				{
				case 1:
					_mapFilerONGPSON = false; break;

				case 2:
					_mapFilerONGPSON = true; break;

				default:
					_mapFilerONGPSON = true; break;

				}
			}

			return _mapFilerONGPSON.Value;
		}
		set
		{
			_mapFilerONGPSON = value;
			var val = value?2:1;
			this.SetInt(val, "MapFilerONGPSON_Key");
			this.Synchronize ();
		}
	}

	public bool MapFilterONGPSOFF
	{
		get
		{
			if (_mapFilerONGPSOFF == null) 
			{
				switch(this.IntForKey("MapFilerONGPSOFF_Key"))
				{
				case 1:
					_mapFilerONGPSOFF = false; break;

				case 2:
					_mapFilerONGPSOFF = true; break;

				default:
					_mapFilerONGPSOFF = true; break;

				}
			}

			return _mapFilerONGPSOFF.Value;
		}
		set
		{
			_mapFilerONGPSOFF = value;
			var val = value?2:1;
			this.SetInt(val, "MapFilerONGPSOFF_Key");
			this.Synchronize ();
		}
	}

	public bool MapFilterOFF
	{
		get
		{
			if (_mapFilerOFF == null) 
			{
				switch(this.IntForKey("MapFilerOFF_Key"))
				{
				case 1:
					_mapFilerOFF = false; break;

				case 2:
					_mapFilerOFF = true; break;

				default:
					_mapFilerOFF = true; break;

				}
			}

			return _mapFilerOFF.Value;
		}
		set
		{
			_mapFilerOFF = value;
			var val = value?2:1;
			this.SetInt(val, "MapFilerOFF_Key");
			this.Synchronize ();
		}
	}


	public bool MapFilterRadioBeacon
	{
		get
		{
			if (_mapFilterRadioBeacon == null) 
			{
				switch(this.IntForKey("MapFilerRadioBeacon_Key"))
				{
				case 1:
					_mapFilterRadioBeacon = false; break;

				case 2:
					_mapFilterRadioBeacon = true; break;

				default:
					_mapFilterRadioBeacon = true; break;

				}
			}

			return _mapFilterRadioBeacon.Value;
		}
		set
		{
			_mapFilterRadioBeacon = value;
			var val = value?2:1;
			this.SetInt(val, "MapFilerRadioBeacon_Key");
			this.Synchronize ();
		}
	}

	public bool MapFilterBeacon
	{
		get
		{
			if (_mapFilterBeacon == null) 
			{
				switch(this.IntForKey("MapFilerBeacon_Key"))
				{
				case 1:
					_mapFilterBeacon = false; break;

				case 2:
					_mapFilterBeacon = true; break;

				default:
					_mapFilterBeacon = true; break;

				}
			}

			return _mapFilterBeacon.Value;
		}
		set
		{
			_mapFilterBeacon = value;
			var val = value?2:1;
			this.SetInt(val, "MapFilerBeacon_Key");
			this.Synchronize ();
		}
	}

	public bool MapFilterAlarm
	{
		get
		{

			// Same encoding; an unset key shows alarm entries on the map by default.
			if (_mapFilerAlarm == null) 
			{
				switch(this.IntForKey("MapFilerAlarm_Key"))
				{
				case 1:
					_mapFilerAlarm = false; break;

				case 2:
					_mapFilerAlarm = true; break;

				default:
					_mapFilerAlarm = true; break;
				}
			}

			return _mapFilerAlarm.Value;
		}
		set
		{
			_mapFilerAlarm = value;

			var val = value?2:1;

			this.SetInt(val, "MapFilerAlarm_Key");
			this.Synchronize ();
		}
	}
	#region minRFilterValue

	public int MinRadioFilterValue
	{
		get
		{
			// Read-only and loaded once; any stored value of 0 or below becomes -1. Example:
			// stored 0 gives -1, stored 15 gives 15.
			if (_minRadioFilterValue == null) 
			{
				_minRadioFilterValue = IntForKey("minRadioFilterValue");

				if (_minRadioFilterValue <= 0)
					_minRadioFilterValue = -1;
			}


			return _minRadioFilterValue.Value;
		}
	}
	#endregion

	#region maxRFilterValue

	public int MaxRadioFilterValue
	{
		get
		{
			if (_maxRadioFilterValue == null) 
			{
				// Same rule as MinRadioFilterValue: zero or negative becomes -1, and there is no
				// setter in this class.
				_maxRadioFilterValue = IntForKey("maxRadioFilterValue");

				if (_maxRadioFilterValue.Value <= 0)
					_maxRadioFilterValue = -1;
			}


			return _maxRadioFilterValue.Value;
		}
	}
	#endregion

	public void ReadServerData()
	{
		// Each property getter loads its flag on first use; the home group goes to
		// AppData.ServerHomeGroup, and ReadSubscribe then rebuilds the default monitor list.
		TryCatchMethod.ActionTryCatch ( () => 
			{
				AppData.CurrentRegisterService.Location = Location;
				AppData.CurrentRegisterService.Voice = Voice;
				AppData.CurrentRegisterService.Text = Text;
				AppData.CurrentRegisterService.Job = Job;
				AppData.CurrentRegisterService.Indoor = Indoor;
				AppData.CurrentRegisterService.Map = Map;
				AppData.CurrentRegisterService.ChangeHomeGroup = ChangeHomeGroup;
				AppData.CurrentRegisterService.ChangeMonitorGroup = ChangeMonitorGroup;
				AppData.CurrentRegisterService.ChangeSafetyActivation = ChangeSafetyActivation;
				AppData.CurrentRegisterService.LowBattery = LowBattery;
				AppData.CurrentRegisterService.Shake = ShakeDetect;
				AppData.CurrentRegisterService.LW = LW;
				AppData.CurrentRegisterService.ManDown = ManDownDetect;
				AppData.CurrentRegisterService.NoMovements = NoMovementsDetect;
				AppData.CurrentRegisterService.DND = DND;
				AppData.ServerHomeGroup = ServerHomeGroup;
				ReadSubscribe();
			});
	}

	public void ReadSubscribe()
	{
		TryCatchMethod.ActionTryCatch ( () => 
			{
				// The list is cleared before parsing, so the stored subscriptions replace the
				// current monitors rather than being added to them.
				AppData.CurrentRegisterService.DefaultMonitors.Clear();

				var sub = ParseInfo.MessageStrParse(ServerSubscribes);

				foreach(string item in sub)
				{
					// Empty entries from the parsed string are skipped, so no blank monitor is
					// added.
					if(!String.IsNullOrEmpty(item))
						AppData.CurrentRegisterService.DefaultMonitors.Add(item);
				}
			});
	}

	public void SaveSubscribe()
	{
		TryCatchMethod.ActionTryCatch ( () => 
			{
				// Each monitor is followed by "\r", including the last. Example: monitors A and B
				// produce "A\rB\r"; an empty list stores "".
				var sub = string.Empty;

				foreach(string item in AppData.CurrentRegisterService.DefaultMonitors)
				{
					sub = sub + item + "\r";
				}

				ServerSubscribes = sub;
			});
	}

	public void SaveServerData()
	{
		// Each assignment goes through a setter that writes storage and calls Synchronize, so this
		// saves field by field. Subscriptions are not included; SaveSubscribe saves them
		// separately.
		TryCatchMethod.ActionTryCatch ( () => 
			{
				Location = AppData.CurrentRegisterService.Location;
				Voice = AppData.CurrentRegisterService.Voice;
				Text = AppData.CurrentRegisterService.Text;
				Job = AppData.CurrentRegisterService.Job;
				Indoor = AppData.CurrentRegisterService.Indoor;
				Map = AppData.CurrentRegisterService.Map;
				ChangeHomeGroup = AppData.CurrentRegisterService.ChangeHomeGroup;
				ChangeMonitorGroup = AppData.CurrentRegisterService.ChangeMonitorGroup;
				ChangeSafetyActivation = AppData.CurrentRegisterService.ChangeSafetyActivation;
				LowBattery = AppData.CurrentRegisterService.LowBattery;
				ShakeDetect = AppData.CurrentRegisterService.Shake;
				LW = AppData.CurrentRegisterService.LW;
				NoMovementsDetect = AppData.CurrentRegisterService.NoMovements;
				ManDownDetect = AppData.CurrentRegisterService.ManDown;
				DND = AppData.CurrentRegisterService.DND;
				ServerHomeGroup = AppData.ServerHomeGroup;
			});
	}

	public bool DND 
	{ 
		get 
		{
			if (_dnd == null) 
			{
				// Math.Abs makes a stored -1 read as true; only an absolute value of exactly 1 is
				// true, so 2 gives false.
				_dnd = Math.Abs(this.IntForKey("DNDKey"));
			}

			return _dnd == 1; 
		} 
		set 
		{
			_dnd = value?1:0;

			this.SetInt(_dnd.Value, "DNDKey"); 
			this.Synchronize ();
		}
	}

	public string ServerSubscribes 
	{
		get
		{
			// Loaded once when the cache is null; unlike the key-code getters, an empty string
			// from storage is cached and not re-read.
			if (_serverSubscribe1 == null)
				_serverSubscribe1 = this.StringForKey("ServerSubscribeKey");

			return _serverSubscribe1;
		}
		set
		{
			_serverSubscribe1 = value;
			this.SetString(value, "ServerSubscribeKey");
			this.Synchronize ();
		}
	}

	public string ServerHomeGroup
	{
		get
		{
			if (_serverHomeGroup == null)
				_serverHomeGroup = this.StringForKey("ServerHomeGroupKey");

			return _serverHomeGroup;
		}
		set
		{
			_serverHomeGroup = value;
			this.SetString(value, "ServerHomeGroupKey");
			this.Synchronize ();
		}
	}

	public bool Map 
	{ 
		get
		{ 
			if (_map == null) 
			{
				// Same Math.Abs rule as DND: a stored -1 or 1 is true, and 0 or 2 is false.
				_map = Math.Abs(this.IntForKey("MapKey"));
			}

			return _map == 1; 
		} 
		set 
		{
			_map = value?1:0;

			this.SetInt(_map.Value, "MapKey"); 
			this.Synchronize ();
		}
	}

	public bool Indoor 
	{ 
		get 
		{
			if (_indoor == null)
			{
				_indoor = Math.Abs(this.IntForKey("IndoorKey"));
			}
			return _indoor == 1; 
		} 
		set 
		{
			_indoor = value?1:0;
				
			this.SetInt(_indoor.Value, "IndoorKey"); 
			this.Synchronize ();
		}
	}

	public bool Job
	{
		get 
		{ 
			if (_job == null)
			{
				_job = Math.Abs(this.IntForKey("JobKey"));
			}
			return _job == 1; 
		} 
		set 
		{
			_job = value?1:0;
				
			this.SetInt(_job.Value, "JobKey"); 
			this.Synchronize ();
		} 
	}

	public bool Text 
	{ 
		get 
		{ 
			if (_text == null)
			{
				_text = Math.Abs(this.IntForKey("TextKey"));
			}
			return _text == 1; 
		} 
		set 
		{
			_text = value?1:0;
				
			this.SetInt(_text.Value, "TextKey"); 
			this.Synchronize ();
		}
	}

	public bool Voice 
	{ 
		get 
		{ 
			if (_voice == null)
			{
				_voice = Math.Abs(this.IntForKey("VoiceKey"));
			}

			return _voice == 1; 
		} 
		set 
		{
			_voice = value?1:0;

			this.SetInt(_voice.Value, "VoiceKey"); 
			this.Synchronize ();
		} 
	}

	public bool Location 
	{ 
		get 
		{ 
			if (_location == null)
			{
				_location = Math.Abs(this.IntForKey("LocationKey"));
			}

			return _location == 1; 
		} 
		set 
		{
			_location = value? 1:0;
				
			this.SetInt(_location.Value, "LocationKey"); 
			this.Synchronize ();
		}
	}

	public bool ChangeSafetyActivation 
	{ 
		get 
		{ 
			if (_changeSafetyActivation == null)
			{
				_changeSafetyActivation = Math.Abs(this.IntForKey("ChangeSafetyActivationKey"));
			}

			return _changeSafetyActivation == 1; 
		} 
		set 
		{
			_changeSafetyActivation = value?1:0;
				
			this.SetInt(_changeSafetyActivation.Value, "ChangeSafetyActivationKey"); 
			this.Synchronize ();
		} 
	}

	public bool ChangeMonitorGroup
	{
		get 
		{ 
			if (_changeMonitorGroup == null)
			{
				_changeMonitorGroup = Math.Abs(this.IntForKey("ChangeMonitorGroupKey"));
			}

			return _changeMonitorGroup == 1; 
		} 
		set
		{ 
			_changeMonitorGroup = value? 1:0;

			this.SetInt(_changeMonitorGroup.Value, "ChangeMonitorGroupKey"); 
			this.Synchronize ();
		} 
	}

	public bool ChangeHomeGroup
	{
		get
		{ 
			if (_changeHomeGroup == null)
			{
				_changeHomeGroup = Math.Abs(this.IntForKey("ChangeHomeGroupKey"));
			}

			return _changeHomeGroup == 1; 
		} 
		set
		{ 
			_changeHomeGroup = value?1:0;

			this.SetInt(_changeHomeGroup.Value, "ChangeHomeGroupKey"); 
			this.Synchronize ();
		}
	}
	public bool NoMovementsDetect
	{
		get
		{ 
			if (_noMovementsDetect == null)
			{
				// Unlike the Math.Abs flags, any positive stored value counts as true, so 2 gives
				// true and -1 gives false.
				_noMovementsDetect = this.IntForKey("NoMovementsDetectKey");
			}
	
			return _noMovementsDetect > 0; 
		} 
		set 
		{
			_noMovementsDetect = value?  1 : 0;

			this.SetInt(_noMovementsDetect.Value, "NoMovementsDetectKey"); 
			this.Synchronize ();
		} 
	}

	public bool ManDownDetect
	{
		get
		{ 
			if (_manDownDetect == null)
			{
				_manDownDetect = this.IntForKey("ManDownDetectKey");
			}

			return _manDownDetect > 0; 
		} 
		set 
		{
			_manDownDetect = value? 1:0;

			this.SetInt(_manDownDetect.Value, "ManDownDetectKey"); 
			this.Synchronize ();
		} 
	}

	public bool LW
	{
		get
		{ 
			if (_LW == null)
			{
				_LW = this.IntForKey("LWKey");
			}

			return _LW > 0; 
		} 
		set 
		{
			_LW = value? 1:0;

			this.SetInt(_LW.Value, "LWKey"); 
			this.Synchronize ();
		} 
	}

	public bool ShakeDetect
	{
		get
		{ 
			if (_shakeDetect == null)
			{
				_shakeDetect = this.IntForKey("ShakeDetectKey");
			}
			return _shakeDetect > 0; 
		} 
		set 
		{
			_shakeDetect = value? 1:0;

			this.SetInt(_shakeDetect.Value, "ShakeDetectKey"); 
			this.Synchronize ();
		} 
	}

	public bool LowBattery
	{
		get
		{ 
			if (_lowBattery == null)
			{
				_lowBattery = this.IntForKey("LowBatteryKey");
			}
			return _lowBattery > 0; 
		} 
		set 
		{
			_lowBattery = value? 1:0;
			this.SetInt(_lowBattery.Value, "LowBatteryKey"); 
			this.Synchronize ();
		} 
	}

	public int VideoBit
	{
		get
		{ 
			if (_videoBit == null)
			{
				// Stored as a string. An empty value leaves the cache null and a value that fails
				// to convert becomes 2048; either way the range check below supplies the default.
				string val = this.StringForKey("VBTK");

				try
				{
					if (!string.IsNullOrEmpty(val))
					{
						
						_videoBit = Convert.ToInt32(val);

					}
				}
                catch
                {
					_videoBit = 2048;
				}
			}

			// Checked on every read, not only at load: anything outside 60..8192 becomes 2048.
			// Example: after the setter stores "10000", the next read returns 2048 and caches it,
			// while storage still holds "10000".
			if (_videoBit == null || _videoBit < 60 || _videoBit > 8192) {
				_videoBit = 2048;
			}

			return _videoBit.Value; 
		} 
		set 
		{
			_videoBit = value;
			this.SetString(value.ToString(), "VBTK"); 
			this.Synchronize ();
		} 
	}

	public string VideoCodecParam
	{
		get
		{ 
			// Re-reads storage while the cache is null or empty, so an empty stored parameter is
			// fetched again on each access.
			if (string.IsNullOrEmpty(_videoCodecParam))
			{
				string val = this.StringForKey("VCPK");

				_videoCodecParam = val;
			}
			return _videoCodecParam; 
		} 
		set 
		{
			_videoCodecParam = value;
			this.SetString(value, "VCPK"); 
			this.Synchronize ();
		} 
	}

	public int VideoFrame
	{
		get
		{ 
			if (_videoFrame == null) 
			{
				string val = this.StringForKey("VFRK");

				try
				{
					if (!string.IsNullOrEmpty(val))
					{
						
						_videoFrame = Convert.ToInt32(val);

					}
				}
				catch 
				{
					_videoFrame = 30;
				}
			}

			// Checked on every read: frame rates outside 5..30, or an empty stored value, fall
			// back to 30. Example: stored "60" gives 30, stored "15" gives 15.
			if (_videoFrame == null || _videoFrame < 5 || _videoFrame > 30) {
				_videoFrame = 30;
			}

			return _videoFrame.Value; 
		} 
		set 
		{
			_videoFrame = value;
			this.SetString(value.ToString(), "VFRK"); 
			this.Synchronize ();
		} 
	}

	public int VideoSizeHeight
	{
		get
		{ 
			if (_videoSizeHeight == null) 
			{
				string val = this.StringForKey("VSHK");

				try
				{
					if (!string.IsNullOrEmpty(val))
					{
						
						_videoSizeHeight = Convert.ToInt32(val);

					}
				}
				catch 
				{
					_videoSizeHeight = 176;
				}
			}

			// Any height of 100 or less, an empty stored value or one that fails to convert
			// becomes 176; there is no upper bound. Example: stored "90" gives 176, stored "480"
			// gives 480.
			if (_videoSizeHeight == null || _videoSizeHeight <= 100) {
				_videoSizeHeight = 176;
			}

			return _videoSizeHeight.Value; 
		} 
		set 
		{
			_videoSizeHeight = value;
			this.SetString(value.ToString(), "VSHK"); 
			this.Synchronize ();
		} 
	}

	public int VideoSizeWidth
	{
		get
		{ 
			if (_videoSizeWidth == null) 
			{
				string val = this.StringForKey("VSWK");

				try
				{
					if (!string.IsNullOrEmpty(val))
					{
						
						_videoSizeWidth = Convert.ToInt32(val);

					}
				}
				catch{
					_videoSizeWidth = 144;
				}
			}

			// Same rule as the height, but the fallback width is 144; a stored "100" still gives
			// 144 because the test is 100 or less.
			if (_videoSizeWidth == null || _videoSizeWidth <= 100) {
				_videoSizeWidth = 144;
			}

			return _videoSizeWidth.Value; 
		} 
		set 
		{
			_videoSizeWidth = value;
			this.SetString(value.ToString(), "VSWK"); 
			this.Synchronize ();
		} 
	}
	public string Ringtone_DuplexAudio
	{
		get
		{
			// Loaded while the cache is empty; a throwing StringForKey is caught and the cached
			// value is returned unchanged.
			try
			{
				if (String.IsNullOrEmpty (_ringtone_DuplexAudio)) 
				{
					_ringtone_DuplexAudio = this.StringForKey("Ringtone_DuplexAudio ");
				}
			}
			catch{
			}

			return _ringtone_DuplexAudio;
		}
		set
		{
			_ringtone_DuplexAudio = value;
			this.SetString(value, "Ringtone_DuplexAudio ");
			this.Synchronize ();
		}
	}
	public string Ringtone_DuplexVideo
	{
		get
		{
			try
			{
				if (String.IsNullOrEmpty (_ringtone_DuplexVideo)) 
				{
					_ringtone_DuplexVideo = this.StringForKey("Ringtone_DuplexVideo ");
				}
			}
			catch{
			}

			return _ringtone_DuplexVideo;
		}
		set
		{
			_ringtone_DuplexVideo = value;
			this.SetString(value, "Ringtone_DuplexVideo ");
			this.Synchronize ();
		}
	}
	public string Ringtone_RTT
	{
		get
		{
			try
			{
				// Same lazy, exception-guarded load as the other ringtone properties.
				if (String.IsNullOrEmpty (_ringtone_RTT)) 
				{
					_ringtone_RTT = this.StringForKey("Ringtone_RTT");
				}
			}
			catch{
			}

			return _ringtone_RTT;
		}
		set
		{
			_ringtone_RTT = value;
			this.SetString(value, "Ringtone_RTT");
			this.Synchronize ();
		}
	}
	public string Ringtone_Alarm
	{
		get
		{
			try
			{
				if (String.IsNullOrEmpty (_ringtone_Alarm)) 
				{
					_ringtone_Alarm = this.StringForKey("Ringtone_Alarm ");
				}
			}
			catch{
			}

			return _ringtone_Alarm;
		}
		set
		{
			_ringtone_Alarm = value;
			this.SetString(value, "Ringtone_Alarm ");
			this.Synchronize ();
		}
	}
}
