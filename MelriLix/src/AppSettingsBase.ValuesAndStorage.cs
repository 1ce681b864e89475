/*
 * Keeps app settings as typed enum values in integer key-value storage and builds the audio and
 * video codec lists from on/off switches. Each enum property caches its value in a nullable field.
 * On the first get it reads the stored integer with IntForKey, keeps it only when EnumDefine
 * accepts it for that enum, and otherwise uses a fixed default. Each setter updates the cache,
 * writes the number with SetInt and then calls Synchronize. Several properties also copy their
 * value into AppData on every read and write. The storage and codec primitives here are virtual
 * with empty or fixed-result bodies, so overrides decide what is stored and applied.
 */
using System.Collections.Generic;
using System.IO;
using PortSIP;

public partial class AppSettingsBase
{
    /// <summary>
    /// The base always reports a light theme; only an override can report the system's dark mode.
    /// </summary>
    public virtual bool GetOperatingSystemThemeDark()
    {
        return false;
    }

    /// <summary>
    /// These idle-related setters have empty bodies here, so assigning them has no effect unless a
    /// subclass overrides them.
    /// </summary>
    public virtual bool IdleTimerDisabled
    {
        set
        {
        }
    }

    public virtual bool IdleBrightnessSaving
    {
        set
        {
        }
    }

    public virtual bool IdleBrightnessSavingNewValue
    {
        set
        {
        }
    }

    /// <summary>
    /// The base reports no write-settings state, and reports that a flash and a vibrator are
    /// present; overrides can change any of these answers.
    /// </summary>
    public virtual bool WriteSettingState
    {
        get
        {
            return false;
        }
    }

    public virtual bool HasFlash
    {
        get { return true; }
    }

    public virtual bool HasVibrate
    {
        get { return true; }
    }

    /// <summary>
    /// Empty hook; the base does nothing when a group update is requested.
    /// </summary>
    protected virtual void UpdateGroup()
    {
    }

    #region PTT

    /// <summary>
    /// A null cache means the value has not been loaded yet. Once the setter has run, later gets
    /// return the cached value and never read storage again in this instance. Its key is
    /// "CurentPTTModeKey", which is separate from the "CurentPTTKey" used by GetSetPTTType.
    /// </summary>
    public PTTModeType GetSetPTTMode
    {
        get
        {
            if (_curentPTTmode == null)
            {
                int _curentMode = IntForKey($"CurentPTTModeKey");
                _curentPTTmode = EnumDefine(typeof(PTTModeType), _curentMode) ? (PTTModeType)_curentMode : PTTModeType.RightBottom;
            }
            return (PTTModeType)_curentPTTmode;
        }
        set
        {
            _curentPTTmode = value;
            SetInt((int)_curentPTTmode, $"CurentPTTModeKey");
            Synchronize();
        }
    }
    #endregion

    #region Location

    /// <summary>
    /// The getter returns Standard without consulting _curentMap or storage. The setter still
    /// updates _curentMap and persists the number under "CurentMapKey".
    /// </summary>
    public virtual MapTypes GetSetMapType
    {
        get
        {
            return MapTypes.Standard;
        }
        set
        {
            _curentMap = value;
            SetInt((int)_curentMap, $"CurentMapKey");
            Synchronize();
        }
    }
    #endregion

    #region indoor
    /// <summary>
    /// When the stored number is rejected by EnumDefine, night mode starts as Disabled.
    /// </summary>
    public virtual NightModeType GetNightModeType
    {
        get
        {
            if (_nightModeType == null)
            {
                int _curentMode = IntForKey($"NightModeType");
                _nightModeType = EnumDefine(typeof(NightModeType), _curentMode) ? (NightModeType)_curentMode : NightModeType.Disabled;
            }
            return (NightModeType)_nightModeType;
        }
        set
        {
            _nightModeType = value;
            SetInt((int)_nightModeType, $"NightModeType");
            Synchronize();
        }
    }

    #endregion

    #region Chat & LiveRadio

    /// <summary>
    /// Reading the property also copies the value into AppData.MessageLeaveHistory, so a single get
    /// refreshes the shared copy. The default is SevenDay.
    /// </summary>
    public MessageLeaveType GetSetMessageLeaveHistory
    {
        get
        {
            if (_messageLeaveHistory == null)
            {
                int _messageLeaveHistoryI = IntForKey($"MessageLeaveHistory");
                _messageLeaveHistory = EnumDefine(typeof(MessageLeaveType), _messageLeaveHistoryI) ? (MessageLeaveType)_messageLeaveHistoryI : MessageLeaveType.SevenDay;
            }
            AppData.MessageLeaveHistory = (MessageLeaveType)_messageLeaveHistory;
            return (MessageLeaveType)_messageLeaveHistory;
        }
        set
        {
            _messageLeaveHistory = value;
            AppData.MessageLeaveHistory = value;
            SetInt((int)_messageLeaveHistory, $"MessageLeaveHistory");
            Synchronize();
        }
    }

    /// <summary>
    /// The setter mirrors the new size into AppData.ImageSize and passes true to ValueSetting for
    /// ShowDialogCompressionImage before persisting the size. The getter falls back to _1024x768.
    /// </summary>
    public MessageImageSizeType GetSetMessagesImageSize
    {
        get
        {
            if (_messagesImageSize == null)
            {
                int _messagesImageSizeI = IntForKey($"MessagesImageSizeKey");
                _messagesImageSize = EnumDefine(typeof(MessageImageSizeType), _messagesImageSizeI) ? (MessageImageSizeType)_messagesImageSizeI : MessageImageSizeType._1024x768;
            }
            AppData.ImageSize = (MessageImageSizeType)_messagesImageSize;
            return (MessageImageSizeType)_messagesImageSize;
        }
        set
        {
            _messagesImageSize = value;
            AppData.ImageSize = (MessageImageSizeType)_messagesImageSize;
            ValueSetting(SwitchElemetnName.ShowDialogCompressionImage, true);
            SetInt((int)_messagesImageSize, $"MessagesImageSizeKey");
            Synchronize();
        }
    }
    #endregion

    #region Personal

    /// <summary>
    /// The default is AutoClose_Never. The value sits under its own key, separate from the
    /// auto-close mode below.
    /// </summary>
    public AutoClosePTTType GetSetAutoClosePTT //Personal-PTT timeout
    {
        get
        {
            if (_autoClosePTTKey == null)
            {
                int _autoClosePTTKeyI = IntForKey($"AutoClosePTTKey");
                _autoClosePTTKey = EnumDefine(typeof(AutoClosePTTType), _autoClosePTTKeyI) ? (AutoClosePTTType)_autoClosePTTKeyI : AutoClosePTTType.AutoClose_Never;
            }
            return (AutoClosePTTType)_autoClosePTTKey;
        }
        set
        {
            _autoClosePTTKey = value;
            SetInt((int)_autoClosePTTKey, $"AutoClosePTTKey");
            Synchronize();
        }
    }

    /// <summary>
    /// When nothing valid is stored, the auto-close mode defaults to Silent.
    /// </summary>
    public AutoClosePTTModeType GetSetAutoClosePTTMode // Personal-PTT timeout
    {
        get
        {
            if (_autoClosePTTModeKey == null)
            {
                int _autoClosePTTModeKeyI = IntForKey($"AutoClosePTTModeKey");
                _autoClosePTTModeKey = EnumDefine(typeof(AutoClosePTTModeType), _autoClosePTTModeKeyI) ? (AutoClosePTTModeType)_autoClosePTTModeKeyI : AutoClosePTTModeType.Silent;
            }
            return (AutoClosePTTModeType)_autoClosePTTModeKey;
        }
        set
        {
            _autoClosePTTModeKey = value;
            SetInt((int)_autoClosePTTModeKey, $"AutoClosePTTModeKey");
            Synchronize();
        }
    }

    /// <summary>
    /// When nothing valid is stored, the contacts mode defaults to All.
    /// </summary>
    public ContactsModeType GetSetContactsMode //Personal-Contacts
    {
        get
        {
            if (_contactsModeOriginal == null)
            {
                int _contactsModeOriginalI = IntForKey($"ContactsModeKey");
                _contactsModeOriginal = EnumDefine(typeof(ContactsModeType), _contactsModeOriginalI) ? (ContactsModeType)_contactsModeOriginalI : ContactsModeType.All;
            }
            return (ContactsModeType)_contactsModeOriginal;
        }
        set
        {
            _contactsModeOriginal = value;
            SetInt((int)_contactsModeOriginal, $"ContactsModeKey");
            Synchronize();
        }
    }

    /// <summary>
    /// The getter defaults to No_Sound. Both the getter and the setter mirror the value into
    /// AppData.InThePocketState.
    /// </summary>
    public InThePocketMode GetSetInThePocketMode //Personal-In the Pocket
    {
        get
        {
            if (_inThePocketMode == null)
            {
                int _inThePocketModeI = IntForKey($"InThePocketModeKey");
                _inThePocketMode = EnumDefine(typeof(InThePocketMode), _inThePocketModeI) ? (InThePocketMode)_inThePocketModeI : InThePocketMode.No_Sound;
            }
            AppData.InThePocketState = (InThePocketMode)_inThePocketMode;
            return (InThePocketMode)_inThePocketMode;
        }
        set
        {
            _inThePocketMode = value;
            AppData.InThePocketState = value;
            SetInt((int)_inThePocketMode, $"InThePocketModeKey");
            Synchronize();
        }
    }

    /// <summary>
    /// The default depends on AppData.SilentMode at the moment of first load: Silent when silent
    /// mode is on, otherwise Silent_And_Vibrate. Once cached, later changes to SilentMode do not
    /// change the value until the setter runs.
    /// </summary>
    public ShakeDetectionType GetSetShakeDetection
    {
        get
        {
            if (_shakeDetection == null)
            {
                int _shakeDetectionI = IntForKey($"ShakeDetectionKey");
                _shakeDetection = EnumDefine(typeof(ShakeDetectionType), _shakeDetectionI) ? (ShakeDetectionType)_shakeDetectionI : AppData.SilentMode ? ShakeDetectionType.Silent : ShakeDetectionType.Silent_And_Vibrate;
            }
            AppData.ShakeDetectState = (ShakeDetectionType)_shakeDetection;
            return (ShakeDetectionType)_shakeDetection;
        }
        set
        {
            _shakeDetection = value;
            AppData.ShakeDetectState = value;
            SetInt((int)_shakeDetection, $"ShakeDetectionKey");
            Synchronize();
        }
    }

    /// <summary>
    /// The default is No. Both accessors mirror the value into AppData.PreAlarmTime.
    /// </summary>
    public PreAlarmTimeType GetSetPreAlarmTime //Personal-Pre-Alarm
    {
        get
        {
            if (_preAlarmTime == null)
            {
                int _preAlarmTimeI = IntForKey($"PreAlarmTimeKey");
                _preAlarmTime = EnumDefine(typeof(PreAlarmTimeType), _preAlarmTimeI) ? (PreAlarmTimeType)_preAlarmTimeI : PreAlarmTimeType.No;
            }
            AppData.PreAlarmTime = (PreAlarmTimeType)_preAlarmTime;
            return (PreAlarmTimeType)_preAlarmTime;
        }
        set
        {
            _preAlarmTime = value;
            AppData.PreAlarmTime = value;
            SetInt((int)_preAlarmTime, $"PreAlarmTimeKey");
            Synchronize();
        }
    }

    #endregion
    #region Video

    /// <summary>
    /// Unlike the other properties, the cache is a plain enum field and 0 marks it as not loaded.
    /// When the resolved value is itself 0, every get repeats the storage read. The default is
    /// _360p_VGA.
    /// </summary>
    public StreamVideoQualityType GetSetStreamVideoQuality  //Personal-Video-Stream
    {
        get
        {
            if (_streamVideoQuality == 0)
            {
                int _streamVideoQualityI = IntForKey($"StreamVideoQualityTypeKey");
                _streamVideoQuality = EnumDefine(typeof(StreamVideoQualityType), _streamVideoQualityI) ? (StreamVideoQualityType)_streamVideoQualityI : StreamVideoQualityType._360p_VGA;
            }
            return _streamVideoQuality;
        }
        set
        {
            _streamVideoQuality = value;
            SetInt((int)_streamVideoQuality, $"StreamVideoQualityTypeKey");
            Synchronize();
        }
    }

    /// <summary>
    /// When nothing valid is stored, message video quality defaults to _360p.
    /// </summary>
    public MessageVideoQualityType GetSetMessagesVideoQuality  //Personal-Video-Message quality
    {
        get
        {
            if (_messagesVideoQuality == null)
            {
                int _messagesVideoQualityI = IntForKey($"MessagesVideoQualityKey");
                _messagesVideoQuality = EnumDefine(typeof(MessageVideoQualityType), _messagesVideoQualityI) ? (MessageVideoQualityType)_messagesVideoQualityI : MessageVideoQualityType._360p;
            }
            return (MessageVideoQualityType)_messagesVideoQuality;
        }
        set
        {
            _messagesVideoQuality = value;
            SetInt((int)_messagesVideoQuality, $"MessagesVideoQualityKey");
            Synchronize();
        }
    }

    /// <summary>
    /// The default is Disabled. The storage key is "PlayBackRecord", with no "Key" suffix.
    /// </summary>
    public PlayBackRecordType GetSetPlayBackRecord //Personal-Video-Play back records
    {
        get
        {
            if (_playBackRecord == null)
            {
                int _playBackRecordI = IntForKey($"PlayBackRecord");
                _playBackRecord = EnumDefine(typeof(PlayBackRecordType), _playBackRecordI) ? (PlayBackRecordType)_playBackRecordI : PlayBackRecordType.Disabled;
            }
            return (PlayBackRecordType)_playBackRecord;
        }
        set
        {
            _playBackRecord = value;
            SetInt((int)_playBackRecord, $"PlayBackRecord");
            Synchronize();
        }
    }

    /// <summary>
    /// When nothing valid is stored, the playback-records interval defaults to Interval_60.
    /// </summary>
    public PlayBackRecordsIntervalType GetSetPlayBackRecordInterval //Personal-Video-Play back records interval
    {
        get
        {
            if (_playBackRecordInterval == null)
            {
                int _playBackRecordIntervalI = IntForKey($"PlayBackRecordIntervalKey");
                _playBackRecordInterval = EnumDefine(typeof(PlayBackRecordsIntervalType), _playBackRecordIntervalI) ? (PlayBackRecordsIntervalType)_playBackRecordIntervalI : PlayBackRecordsIntervalType.Interval_60;
            }
            return (PlayBackRecordsIntervalType)_playBackRecordInterval;
        }
        set
        {
            _playBackRecordInterval = value;
            SetInt((int)_playBackRecordInterval, $"PlayBackRecordIntervalKey");
            Synchronize();
        }
    }

    /// <summary>
    /// When nothing valid is stored, the record session defaults to _5_min.
    /// </summary>
    public RecordSessionType GetSetRecordSession //Personal-Video-Record session
    {
        get
        {
            if (_recordSession == null)
            {
                int _recordSessionI = IntForKey($"RecordSessionKey");
                _recordSession = EnumDefine(typeof(RecordSessionType), _recordSessionI) ? (RecordSessionType)_recordSessionI : RecordSessionType._5_min;
            }
            return (RecordSessionType)_recordSession;
        }
        set
        {
            _recordSession = value;
            SetInt((int)_recordSession, $"RecordSessionKey");
            Synchronize();
        }
    }

    /// <summary>
    /// Empty in the base; applying a stream size is left to overrides.
    /// </summary>
    public virtual void SetVideoSize(StreamVideoQualityType streamVideo)
    {
    }

    /// <summary>
    /// The setter calls ValueSetting for ShowDialogCompressionImage first, then updates the cache
    /// and AppData.ImageQuality. The default is Quality70, and every read re-mirrors it into
    /// AppData.
    /// </summary>
    public MessageImageQualityType GetSetMessagesImageQuality //Personal-Video-Images quality
    {
        get
        {
            if (_messagesImageQuality == null)
            {
                int _messagesImageQualityI = IntForKey($"MessagesImageQualityKey");
                _messagesImageQuality = EnumDefine(typeof(MessageImageQualityType), _messagesImageQualityI) ? (MessageImageQualityType)_messagesImageQualityI : MessageImageQualityType.Quality70;
            }
            AppData.ImageQuality = (MessageImageQualityType)_messagesImageQuality;
            return (MessageImageQualityType)_messagesImageQuality;
        }
        set
        {
            ValueSetting(SwitchElemetnName.ShowDialogCompressionImage, true);
            _messagesImageQuality = value;
            AppData.ImageQuality = (MessageImageQualityType)_messagesImageQuality;
            SetInt((int)_messagesImageQuality, $"MessagesImageQualityKey");
            Synchronize();
        }
    }
    #endregion 

    #region LW

    /// <summary>
    /// When nothing valid is stored, the location mode defaults to Dynamic.
    /// </summary>
    public virtual LocationModeType GetSetLocationModeType
    {
        get
        {
            if (_curentLocationMode == null)
            {
                int _curentLocationModeKeyI = IntForKey($"CurentLocationModeKey");
                _curentLocationMode = EnumDefine(typeof(LocationModeType), _curentLocationModeKeyI) ? (LocationModeType)_curentLocationModeKeyI : LocationModeType.Dynamic;
            }
            return (LocationModeType)_curentLocationMode;
        }
        set
        {
            _curentLocationMode = value;
            SetInt((int)_curentLocationMode, $"CurentLocationModeKey");
            Synchronize();
        }
    }
    #endregion 

    #region BackGround
    /// <summary>
    /// When nothing valid is stored, the background mode defaults to Dynamic; the storage key is
    /// "BGModeTypeModeKey".
    /// </summary>
    public virtual BGModeType GetSetBGModeType
    {
        get
        {
            if (_curentBGMode == null)
            {
                int _curentBGModeI = IntForKey($"BGModeTypeModeKey");
                _curentBGMode = EnumDefine(typeof(BGModeType), _curentBGModeI) ? (BGModeType)_curentBGModeI : BGModeType.Dynamic;
            }
            return (BGModeType)_curentBGMode;
        }
        set
        {
            _curentBGMode = value;
            SetInt((int)_curentBGMode, $"BGModeTypeModeKey");
            Synchronize();
        }
    }

    /// <summary>
    /// The default is TRBO, stored under "CurentPTTKey".
    /// </summary>
    public PTTTypes GetSetPTTType
    {
        get
        {
            if (_curentPTT == null)
            {
                int _curentPTTKeyI = IntForKey($"CurentPTTKey");
                _curentPTT = EnumDefine(typeof(PTTTypes), _curentPTTKeyI) ? (PTTTypes)_curentPTTKeyI : PTTTypes.TRBO;
            }
            return (PTTTypes)_curentPTT;
        }
        set
        {
            _curentPTT = value;
            SetInt((int)_curentPTT, $"CurentPTTKey");
            Synchronize();
        }
    }
    #endregion 

    #region Codec

    /// <summary>
    /// A sessionId of -1 means there is no session, so nothing is changed. Fixed bitrates are set
    /// only for G.729 (8), Speex wideband (16) and Speex (8), and each only when its switch is on.
    /// Only these three codecs receive a bitrate here.
    /// </summary>
    public virtual void SetAudioBitrate(long sessionId)
    {
        if (sessionId == -1)
            return;
        if (ValueSetting(SwitchElemetnName.codec__g729))
            SetAudioCodecBitrate(sessionId, AUDIOCODEC_TYPE.AUDIOCODEC_G729, 8);
        ValueSetting(SwitchElemetnName.codec__opus);
        ValueSetting(SwitchElemetnName.codec__pcmu);
        ValueSetting(SwitchElemetnName.codec_pcma);
        ValueSetting(SwitchElemetnName.codecAMR);
        ValueSetting(SwitchElemetnName.codecAMR_WB);
        if (ValueSetting(SwitchElemetnName.codecSPEEX_WB))
            SetAudioCodecBitrate(sessionId, AUDIOCODEC_TYPE.AUDIOCODEC_SPEEXWB, 16);
        if (ValueSetting(SwitchElemetnName.codecSPEEX))
            SetAudioCodecBitrate(sessionId, AUDIOCODEC_TYPE.AUDIOCODEC_SPEEX, 8);
    }

    /// <summary>
    /// Because the base returns false, SetVideoCodecs adds no codecs unless an override reports an
    /// empty list.
    /// </summary>
    protected virtual bool EmptyVideoCodec
    {
        get
        {
            return false;
        }
    }

    /// <summary>
    /// Video codecs are used only when the registered service allows private video or the call is a
    /// video monitor. In that case H264 and then VP8 are added, but only while EmptyVideoCodec says
    /// the list is empty, so repeated calls do not add duplicates. Any other call mode clears the
    /// video codec list.
    /// </summary>
    public virtual void SetVideoCodecs(CallMode callMode)
    {
        if (AppData.CurrentRegisterService.PrivateVideoCall || callMode == CallMode.videoMonitor)
        {
            if (EmptyVideoCodec)
            {
                AddVideoCodec(VIDEOCODEC_TYPE.VIDEOCODEC_H264);
                AddVideoCodec(VIDEOCODEC_TYPE.VIDEOCODEC_VP8);
            }
        }
        else
        {
            ClearVideoCodec();
        }
    }

    /// <summary>
    /// The list is cleared first, so repeated calls rebuild it rather than append to it. Opus is
    /// checked before the protocol test, and at protocol version 31 or above the method returns
    /// right after. For example, on version 31 with PCMU and Opus both enabled, only Opus is added.
    /// </summary>
    public void SetAudioCodecs()
    {
        ClearAudioCodec();
        if (ValueSetting(SwitchElemetnName.codec__opus))
            AddAudioCodec(AUDIOCODEC_TYPE.AUDIOCODEC_OPUS);
        if (AppData.CurrentProtocolVersion >= 31)
            return;
        if (ValueSetting(SwitchElemetnName.codec__pcmu))
            AddAudioCodec(AUDIOCODEC_TYPE.AUDIOCODEC_PCMU);
        if (ValueSetting(SwitchElemetnName.codec_pcma))
            AddAudioCodec(AUDIOCODEC_TYPE.AUDIOCODEC_PCMA);
        if (ValueSetting(SwitchElemetnName.codec__g729))
            AddAudioCodec(AUDIOCODEC_TYPE.AUDIOCODEC_G729);
        if (ValueSetting(SwitchElemetnName.codecSPEEX_WB))
            AddAudioCodec(AUDIOCODEC_TYPE.AUDIOCODEC_SPEEXWB);
        if (ValueSetting(SwitchElemetnName.codecSPEEX))
            AddAudioCodec(AUDIOCODEC_TYPE.AUDIOCODEC_SPEEX);
        if (ValueSetting(SwitchElemetnName.codecAMR))
            AddAudioCodec(AUDIOCODEC_TYPE.AUDIOCODEC_AMR);
        if (ValueSetting(SwitchElemetnName.codecAMR_WB))
            AddAudioCodec(AUDIOCODEC_TYPE.AUDIOCODEC_AMRWB);
    }

    /// <summary>
    /// Counts six switches (G.729, PCMU, PCMA, Speex, Speex wideband and Opus), so the result runs
    /// from 0 to 6. The AMR switches and the protocol version are not considered.
    /// </summary>
    public int GetCountAudioCodecs()
    {
        int count = 0;
        if (ValueSetting(SwitchElemetnName.codec__g729))
            count += 1;
        if (ValueSetting(SwitchElemetnName.codec__pcmu))
            count += 1;
        if (ValueSetting(SwitchElemetnName.codec_pcma))
            count += 1;
        if (ValueSetting(SwitchElemetnName.codecSPEEX))
            count += 1;
        if (ValueSetting(SwitchElemetnName.codecSPEEX_WB))
            count += 1;
        if (ValueSetting(SwitchElemetnName.codec__opus))
            count += 1;

        return count;
    }
    #endregion

    #region OutputAudio
    /// <summary>
    /// Empty hooks for changes in USB and Bluetooth audio output.
    /// </summary>
    public virtual void NewUSBState(bool state)
    {
    }

    public virtual void NewBluetoothState(bool state)
    {
    }
    #endregion

    #region BLEMandown
    /// <summary>
    /// The base always reports both BLE man-down options as off; overrides supply real values.
    /// </summary>
    public virtual bool GetHighBLEMandown
    {
        get
        {
            return false;
        }
    }

    public virtual bool GetBLEMandown
    {
        get
        {
            return false;
        }
    }
    #endregion

    /// <summary>
    /// Goes through every switch with ValueSetting; only the ManDown and Shake results are kept,
    /// and they go into AppData. The sensor and compression getters are read so that their lazy
    /// loads run and push the stored values into AppData.
    /// </summary>
    public virtual void GetSettings()
    {
        ValueSetting(SwitchElemetnName.ScreenVolume);
        ValueSetting(SwitchElemetnName.ComfortNoiseGenerator_CNG);
        ValueSetting(SwitchElemetnName.AudioFilterAcousticEchoCancellation_AEC);
        ValueSetting(SwitchElemetnName.AudioFilterVoiceActivityDetection_VAD);
        ValueSetting(SwitchElemetnName.AudioNoiseSuppression_ANS);
        ValueSetting(SwitchElemetnName.AutomaticGainControl_AGC);
        ValueSetting(SwitchElemetnName.Vibrate);
        ValueSetting(SwitchElemetnName.Flashing);
        ValueSetting(SwitchElemetnName.PTTTalk);
        ValueSetting(SwitchElemetnName.BluetoothHeadset);
        ValueSetting(SwitchElemetnName.KeepScreen);
        ValueSetting(SwitchElemetnName.HideSystemNames);
        ValueSetting(SwitchElemetnName.ShowDialogCompressionImage);
        ValueSetting(SwitchElemetnName.AutoDownloadFile);
        ValueSetting(SwitchElemetnName.DontDist);
        ValueSetting(SwitchElemetnName.HardweareButtonPTT);
        ValueSetting(SwitchElemetnName.USBHeadset);

        #region Sensors
        ValueSetting(SwitchElemetnName.NoMovements);
        // These locals are never read. Fetching them is what triggers the load and the AppData
        // mirroring inside each getter.
        InThePocketMode inThePocketMode = GetSetInThePocketMode;
        ShakeDetectionType shakeDetection = GetSetShakeDetection;
        PreAlarmTimeType preAlarmTimeType = GetSetPreAlarmTime;
        #endregion 

        #region ManDown
        AppData.ManDownState = ValueSetting(SwitchElemetnName.ManDown);
        AppData.ShakeState = ValueSetting(SwitchElemetnName.Shake);
        AppData.BLEManDownState = GetBLEMandown;
        AppData.BLEHighManDownState = GetHighBLEMandown;
        #endregion

        #region Compression
        AppData.ImageQuality = GetSetMessagesImageQuality;
        AppData.ImageSize = GetSetMessagesImageSize;
        #endregion
        ValueSetting(SwitchElemetnName.ToastNotification);
    }

    /// <summary>
    /// Maps the stored integer to a bool: SwitchElement.Off gives false and SwitchElement.On gives
    /// true. Any other number, such as the base IntForKey's -1, writes the default back as On or
    /// Off, synchronizes, and returns that default.
    /// </summary>
    private bool GetValuePrefs(SwitchElemetnName element, bool defaultValue = false)
    {
        int mode = IntForKey(element.ToString());
        if (mode == (int)SwitchElement.Off)
            return false;
        else if (mode == (int)SwitchElement.On)
            return true;
        else if (defaultValue)
            SetInt((int)SwitchElement.On, element.ToString());
        else
            SetInt((int)SwitchElement.Off, element.ToString());
        Synchronize();
        return defaultValue;
    }

    /// <summary>
    /// Called after every SetInt in this file; the base body is empty.
    /// </summary>
    protected virtual void Synchronize()
    {
    }

    protected virtual void SetString(string values, string key)
    {
    }

    protected virtual void SetInt(int values, string key)
    {
    }

    protected virtual void SetFloat(float values, string key)
    {
    }

    protected virtual void SetDouble(double values, string key)
    {
    }

    protected virtual void AddAudioCodec(AUDIOCODEC_TYPE codec)
    {
    }

    protected virtual void AddVideoCodec(VIDEOCODEC_TYPE codec)
    {
    }

    /// <summary>
    /// The base does nothing and returns -1; SetAudioBitrate does not check the result.
    /// </summary>
    protected virtual int SetAudioCodecBitrate(long sessionId, AUDIOCODEC_TYPE codec, int bitrate)
    {
        return -1;
    }

    protected virtual float FloatForKey(string key)
    {
        return 0;
    }

    /// <summary>
    /// With the base returning -1 for every key, each enum getter resolves to whatever EnumDefine
    /// decides for -1, and GetValuePrefs treats the key as unset.
    /// </summary>
    protected virtual int IntForKey(string key)
    {
        return -1;
    }

    protected virtual double DoubleForKey(string key)
    {
        return 0;
    }

    protected virtual void ClearAudioCodec()
    {
    }

    public virtual void ClearVideoCodec()
    {
    }

    /// <summary>
    /// Empty hooks for turning the audio filters on or off (VAD, CNG, AEC, AGC and ANS).
    /// </summary>
    protected virtual void EnableVAD(bool outputValue)
    {
    }

    protected virtual void EnableCNG(bool outputValue)
    {
    }

    protected virtual void EnableAEC(bool state)
    {
    }

    protected virtual void EnableAGC(bool state)
    {
    }

    protected virtual void EnableANS(bool state)
    {
    }

    /// <summary>
    /// Empty in the base; filling the settings table is left to overrides.
    /// </summary>
    protected virtual void InsertInTable(List<TypeElementSettingsInfo> tableItems)
	{
	}
}
