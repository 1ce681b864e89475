/*
 * Applies a settings payload to this settings object. SetSettingsValues splits the content into
 * entries and turns each into a numeric key and a string value. It maps the key onto
 * SettingsValues and routes the value to one of three places: a typed enum property, a switch
 * toggle through ValueSetting, or a raw string property. An entry that fails to parse is dropped
 * by an empty catch, so one bad entry never stops the rest. A platform flag filters out some keys
 * before they are applied. After the loop, four numeric values get fallback numbers when their
 * keys were absent, and the virtual ReadButtons hook runs last so an override sees every stored
 * button string.
 */
using System;
using System.Collections.Generic;

public partial class AppSettingsBase
{
    /// <summary>
    /// Public delegate fields rather than events, so code outside the class can both invoke them
    /// and replace every handler at once with =. UpdateTable is the one that takes an argument, a
    /// SwitchElemetnHeader.
    /// </summary>
    public Action<SwitchElemetnHeader> UpdateTable;
    /// <summary>
    /// Parameterless notifications: a handler gets no value and has to read the new setting back
    /// from this object itself.
    /// </summary>
    public Action NewMapSettinsType;
    public Action NewMessageSettinsType;
    public Action NewContactMode;
    public Action NewAutoClosePTTInterval;
    public Action NewAutoClosePTTMode;
    public Action Records;
    public Action PlayBackRecords;
    public Action NewPttMode;
    public Action NewInThePockettMode;
    public Action PreAlarmTimeMode;
    public Action ShakeMode;
    public Action NewMessageImageSizeType;
    public Action NewMessageImageQualityType;
    public Action NewMessageVideoQualityType;
    public Action HardPTTButton;
    public Action NewPTTSettinsType;
    public Action NewQos;
    public Action NewVideoHarwareCodec;
    public Action NewStreamVideoQualityType;
    /// <summary>
    /// Unlike the parameterless callbacks above, this one hands the new LocationModeType straight
    /// to its handler.
    /// </summary>
    public Action<LocationModeType> NewLocationModeType;

    /// <summary>
    /// Static, so each of these delegates is one slot shared by every instance and every derived
    /// class, not one per settings object.
    /// </summary>
    protected static Action _openPttWindowEvent;
    protected static Action _updateNightmode;
    protected static Action _updateLanguage;
    protected bool _showAudioCodecs;
    /// <summary>
    /// Nullable backing flags: each can be true, false or hold no value, so an unset flag stays
    /// distinguishable from an explicit false.
    /// </summary>
    bool? _audioTalkTone;
    bool? _bluetoothHeadset;
    bool? _usbHeadset;
    bool? _connectionLostSound;
    bool? _tts;
    bool? _audioQos;
    bool? _videoHarwareCodec;

    bool? _audioIncomingTalkTone;
    bool? _incomingTransmissionTone;
    bool? _flashing;
    bool? _keepScreen;
    bool? _hideAlarmButton;
    protected bool? _brightnessMode;
    bool? _hardweareVolume;
    bool? _hardweareButtonPTT;
    bool? _manDown;
    bool? _shake;
    bool? _dontDist;
    bool? _logDiagnostic;
    bool? _alwaysCompression;
    bool? _autoDownloadFile;
    bool? _logRecvSignaling;
    bool? _logSendSignaling;
    bool? _autoCloseMandown;
    bool? _logSessionStatistics;
    bool? _logError;
    bool? _vibrate;
    bool? _jobStatus;
    bool? _groupPttNotification;
    bool? _sillensMode;
    bool? _audioFilterVoiceActivityDetection_VAD;
    bool? _audioFilterAcousticEchoCancellation_AEC;
    bool? _comfortNoiseGenerator_CNG;
    bool? _automaticGainControl_AGC;
    bool? _audioNoiseSuppression_ANS;
    bool? _mediaButton;
    bool? _PCMU;
    bool? _PCMA;
    bool? _IPpushNotification;
    bool? _NoMovements;
    bool? _ShowAppOnLockScreen;
    bool? _UnlockScreenPTT;
    bool? _UnlockScreenAlarm;
    bool? _DisconnectPushNotification;
    bool? _SPEEX;
    bool? _SPEEX_WB;
    bool? _OPUS;
    /// <summary>
    /// _speexInclude and _speexWBInclude are plain bools, so they start as false and can never be
    /// unset, unlike the nullable codec flags around them.
    /// </summary>
    bool _speexInclude;
    bool _speexWBInclude;
    bool? _G729;
    bool? _AMR;
    bool? _AMR_WB;
    bool? _hideSystemNames;
    bool? _nightMode;
    bool? _sortedGroup;
    bool? _preAlarmEffectsFlash;
    bool? _preAlarmEffectsVibrate;
    bool? _preAlarmEffectsSounds;

    /// <summary>
    /// Nullable enum selections; the ones marked protected are also reachable from derived classes.
    /// </summary>
    protected PTTModeType? _curentPTTmode;
    protected MapTypes? _curentMap;
    NightModeType? _nightModeType;
    MessageLeaveType? _messageLeaveHistory;
    MessageImageSizeType? _messagesImageSize;
    AutoClosePTTType? _autoClosePTTKey;
    AutoClosePTTModeType? _autoClosePTTModeKey;
    ContactsModeType? _contactsModeOriginal;
    InThePocketMode? _inThePocketMode;
    ShakeDetectionType? _shakeDetection;
    PreAlarmTimeType? _preAlarmTime;
    /// <summary>
    /// _streamVideoQuality is not nullable, so it always holds a value, starting at the enum's
    /// default like any field.
    /// </summary>
    StreamVideoQualityType _streamVideoQuality;
    MessageVideoQualityType? _messagesVideoQuality;
    PlayBackRecordType? _playBackRecord;
    PlayBackRecordsIntervalType? _playBackRecordInterval;
    RecordSessionType? _recordSession;
    MessageImageQualityType? _messagesImageQuality;
    LocationModeType? _curentLocationMode;
    protected BGModeType? _curentBGMode;

    PTTTypes? _curentPTT;

    /// <summary>
    /// Hook called at the very end of SetSettingsValues, after every button string has been stored;
    /// the base version does nothing, so only an override gives it an effect.
    /// </summary>
    protected virtual void ReadButtons()
    {
    }

    /// <summary>
    /// Applies the entries of content in their order, so when a key appears twice the later entry
    /// wins. When ios is true, the twenty-three keys in the first switch below are ignored;
    /// otherwise only VQ is ignored. Nothing is cleared beforehand, so settings that are not
    /// mentioned keep their current values.
    /// </summary>
    public void SetSettingsValues(string content, bool ios)
    {
        // Splits the raw content into one string per setting; each string is then split into key
        // and value by ParceSettings inside the loop.
        List<string> test = ParseInfo.MessageStrParse(content);
        // Presence flags for VSH, VSW, VBT and VFP, used after the loop to fill in defaults. Note
        // that exsist3 belongs to VBT and exsist4 to VFP.
        bool exsist = false;
        bool exsist2 = false;
        bool exsist3 = false;
        bool exsist4 = false;
        // Each entry is handled on its own; no state carries from one entry to the next except the
        // four presence flags.
        foreach (string val in test)
        {
            // Per-entry try: any exception loses only the current entry, because the empty catch
            // swallows it and the loop moves on. Examples are a non-numeric key or value, or a
            // value that names no SettingsValues member.
            try
            {
                MainControllersBase.ParceSettings(val, out var key, out var value);
                // Entries with an empty key or value are skipped before any conversion, so value
                // is never empty below this point.
                if (String.IsNullOrEmpty(key) || String.IsNullOrEmpty(value))
                    continue;
                // The key must be a number: "12" becomes 12 and is kept only if 12 is a defined
                // SettingsValues member. A key like "abc" throws here and is dropped by the catch.
                int v = Convert.ToInt32(key);
                if (!EnumDefine(typeof(SettingsValues), v))
                    continue;
                SettingsValues st = (SettingsValues)v;
                // NONE is also the sentinel for "no decoded value" further down, so it is never
                // treated as a real setting.
                if (st == SettingsValues.NONE)
                    continue;
                // On iOS these keys are dropped before decoding. Elsewhere only VQ is dropped, so
                // the VQ case further down can only run when ios is true.
                if (ios)
                {
                    switch (st)
                    {
                        case SettingsValues.HEPTT:
                        case SettingsValues.UVPTT:
                        case SettingsValues.UWHPTT:
                        case SettingsValues.B_PTT_U:
                        case SettingsValues.B_PTT_D:
                        case SettingsValues.B_EM:
                        case SettingsValues.B_CH_U:
                        case SettingsValues.B_CH_D:
                        case SettingsValues.B_RTT:
                        case SettingsValues.CBA:
                        case SettingsValues.BLE_B_PTT_U:
                        case SettingsValues.BLE_B_PTT_D:
                        case SettingsValues.BLE_B_EM:
                        case SettingsValues.BLE_B_CH_U:
                        case SettingsValues.BLE_B_CH_D:
                        case SettingsValues.BLE_B_RTT:
                        case SettingsValues.TTS:
                        case SettingsValues.SCP:
                        case SettingsValues.SDB:
                        case SettingsValues.AT:
                        case SettingsValues.ITT:
                        case SettingsValues.OTET:
                        case SettingsValues.VCP:
                            continue;
                    }
                }
                else if (st == SettingsValues.VQ)
                    continue;
                // The first switch decodes the value by key group. Numeric keys fill i, and yes/no
                // or named keys fill b. Keys in neither group leave i at 0 and b at NONE and keep
                // the raw value string.
                int i = 0;
                SettingsValues b = SettingsValues.NONE;
                switch (st)
                {
                    case SettingsValues.PTTAC:
                    case SettingsValues.VREC:
                    case SettingsValues.MT:
                    case SettingsValues.LPC:
                    case SettingsValues.APTTI:
                    case SettingsValues.APTTC:
                    case SettingsValues.DH:
                    case SettingsValues.IQ:
                    case SettingsValues.MDD:
                    case SettingsValues.SD:
                    case SettingsValues.PAI:
                    case SettingsValues.PACC:
                    case SettingsValues.BM:
                    case SettingsValues.VQ:
                    case SettingsValues.VSH:
                    case SettingsValues.VSW:
                    case SettingsValues.VFP:
                    case SettingsValues.VBT:
                    case SettingsValues.PBREC:
                    case SettingsValues.PBRECIN:
                        // Numeric settings: value "3" gives i = 3. A non-numeric value throws and
                        // the entry is skipped; for VSH, VSW, VFP and VBT that also leaves the
                        // presence flag unset, so the default applies.
                        i = Convert.ToInt32(value);
                        break;
                    case SettingsValues.B_PTT_U:
                    case SettingsValues.B_PTT_D:
                    case SettingsValues.B_EM:
                    case SettingsValues.B_CH_U:
                    case SettingsValues.B_CH_D:
                    case SettingsValues.B_RTT:
                    case SettingsValues.B_PB:
                    case SettingsValues.BLE_B_PTT_U:
                    case SettingsValues.BLE_B_PTT_D:
                    case SettingsValues.BLE_B_EM:
                    case SettingsValues.BLE_B_CH_U:
                    case SettingsValues.BLE_B_CH_D:
                    case SettingsValues.BLE_B_RTT:
                    case SettingsValues.BLE_B_PB:
                    case SettingsValues.LANG:
                    case SettingsValues.VCP:
                        // Button codes, language and VCP are taken as raw strings, so no parsing
                        // happens for them here.
                        break;
                    default:
                        // Every other key expects the name of a SettingsValues member, upper-cased
                        // first so "y" becomes "Y" and parses to SettingsValues.Y. An unknown name
                        // makes Enum.Parse throw, and the catch drops the entry.
                        b = (SettingsValues)Enum.Parse(typeof(SettingsValues), value.ToUpper());
                        // A value that decodes to NONE counts as absent, and the setting is left
                        // as it was.
                        if (b == SettingsValues.NONE)
                            continue;
                        break;

                }
                // The second switch applies the decoded value. A key that reached this point but
                // has no case here passes through without any change.
                switch (st)
                {
                    case SettingsValues.PTTAC:
                        // Enum-backed settings are assigned only when i is a defined member of the
                        // target enum. An out-of-range number therefore keeps the current
                        // selection and never stores an undefined enum value.
                        if (EnumDefine(typeof(PTTModeType), i))
                            GetSetPTTMode = (PTTModeType)i;
                        break;
                    case SettingsValues.UVPTT:
                        // A switch turns on only when the value decoded to SettingsValues.Y; any
                        // other valid member name turns it off.
                        ValueSetting(SwitchElemetnName.HardweareVolume, b == SettingsValues.Y);
                        break;
                    case SettingsValues.HEPTT:
                        ValueSetting(SwitchElemetnName.HardweareButtonPTT, b == SettingsValues.Y);
                        break;
                    case SettingsValues.UWHPTT:
                        ValueSetting(SwitchElemetnName.MediaButtons, b == SettingsValues.Y);
                        break;
                    case SettingsValues.VREC:
                        if (EnumDefine(typeof(RecordSessionType), i))
                            GetSetRecordSession = (RecordSessionType)i;
                        break;
                    case SettingsValues.PBREC:
                        if (EnumDefine(typeof(PlayBackRecordType), i))
                            GetSetPlayBackRecord = (PlayBackRecordType)i;
                        break;
                    case SettingsValues.PBRECIN:
                        if (EnumDefine(typeof(PlayBackRecordsIntervalType), i))
                            GetSetPlayBackRecordInterval = (PlayBackRecordsIntervalType)i;
                        break;
                    case SettingsValues.AEC:
                        ValueSetting(SwitchElemetnName.AudioFilterAcousticEchoCancellation_AEC, b == SettingsValues.Y);
                        break;
                    case SettingsValues.VAD:
                        ValueSetting(SwitchElemetnName.AudioFilterVoiceActivityDetection_VAD, b == SettingsValues.Y);
                        break;
                    case SettingsValues.ANS:
                        ValueSetting(SwitchElemetnName.AudioNoiseSuppression_ANS, b == SettingsValues.Y);
                        break;
                    case SettingsValues.AGS:
                        ValueSetting(SwitchElemetnName.AutomaticGainControl_AGC, b == SettingsValues.Y);
                        break;
                    case SettingsValues.CNG:
                        ValueSetting(SwitchElemetnName.ComfortNoiseGenerator_CNG, b == SettingsValues.Y);
                        break;
                    case SettingsValues.QOS:
                        ValueSetting(SwitchElemetnName.Qos, b == SettingsValues.Y);
                        break;
                    case SettingsValues.VHC:
                        ValueSetting(SwitchElemetnName.VideoHarwareCodec, b == SettingsValues.Y);
                        break;
                    case SettingsValues.TPT:
                        ValueSetting(SwitchElemetnName.PTTTalk, b == SettingsValues.Y);
                        break;
                    case SettingsValues.ITT:
                        ValueSetting(SwitchElemetnName.InputTalkTone, b == SettingsValues.Y);
                        break;
                    case SettingsValues.OTET:
                        ValueSetting(SwitchElemetnName.CancelTalk, b == SettingsValues.Y);
                        break;
                    case SettingsValues.CLT:
                        ValueSetting(SwitchElemetnName.ConnectionLostSound, b == SettingsValues.Y);
                        break;
                    case SettingsValues.TTS:
                        ValueSetting(SwitchElemetnName.TTSSpeak, b == SettingsValues.Y);
                        break;
                    case SettingsValues.BHEAD:
                        ValueSetting(SwitchElemetnName.BluetoothHeadset, b == SettingsValues.Y);
                        break;
                    case SettingsValues.BUHEAD:
                        ValueSetting(SwitchElemetnName.USBHeadset, b == SettingsValues.Y);
                        break;
                    case SettingsValues.SCP:
                        ValueSetting(SwitchElemetnName.IPpushNotification, b == SettingsValues.Y);
                        break;
                    case SettingsValues.SDB:
                        ValueSetting(SwitchElemetnName.DisconnectPushNotification, b == SettingsValues.Y);
                        break;
                    case SettingsValues.FB:
                        ValueSetting(SwitchElemetnName.Flashing, b == SettingsValues.Y);
                        break;
                    case SettingsValues.VIB:
                        ValueSetting(SwitchElemetnName.Vibrate, b == SettingsValues.Y);
                        break;
                    case SettingsValues.SM:
                        ValueSetting(SwitchElemetnName.SilentModeNotification, b == SettingsValues.Y);
                        break;
                    case SettingsValues.JSC:
                        ValueSetting(SwitchElemetnName.JobStatus, b == SettingsValues.Y);
                        break;
                    case SettingsValues.INFOT:
                        ValueSetting(SwitchElemetnName.ToastNotification, b == SettingsValues.Y);
                        break;
                    // Same guarded pattern as PTTAC: cast and assign only if the number is defined
                    // in MapTypes.
                    case SettingsValues.MT:
                        if (EnumDefine(typeof(MapTypes), i))
                            GetSetMapType = (MapTypes)i;
                        break;
                    case SettingsValues.LPC:
                        if (EnumDefine(typeof(ContactsModeType), i))
                            GetSetContactsMode = (ContactsModeType)i;
                        break;
                    case SettingsValues.APTTI:
                        if (EnumDefine(typeof(AutoClosePTTType), i))
                            GetSetAutoClosePTT = (AutoClosePTTType)i;
                        break;
                    case SettingsValues.APTTC:
                        if (EnumDefine(typeof(AutoClosePTTModeType), i))
                            GetSetAutoClosePTTMode = (AutoClosePTTModeType)i;
                        break;
                    case SettingsValues.AT:
                        // AT only ever switches a theme on. A value other than LIG, NIG or SYS
                        // changes nothing, and none of the theme switches is turned off here.
                        switch (b)
                        {
                            case SettingsValues.LIG:
                                ValueSetting(SwitchElemetnName.ThemeLight, true);
                                break;
                            case SettingsValues.NIG: ValueSetting(SwitchElemetnName.ThemeNight, true); break;
                            case SettingsValues.SYS: ValueSetting(SwitchElemetnName.ThemeSystem, true); break;
                        }
                        break;
                    case SettingsValues.LANG:
                        // Receives the raw value string, since LANG was excluded from decoding
                        // above.
                        SetCurrentLanguage(value);
                        break;
                    case SettingsValues.KSO:
                        ValueSetting(SwitchElemetnName.KeepScreen, b == SettingsValues.Y);
                        break;
                    case SettingsValues.WIPTT:
                        ValueSetting(SwitchElemetnName.UnlockScreenPTT, b == SettingsValues.Y);
                        break;
                    case SettingsValues.WOEC:
                        ValueSetting(SwitchElemetnName.UnlockScreenAlarm, b == SettingsValues.Y);
                        break;
                    case SettingsValues.SLS:
                        ValueSetting(SwitchElemetnName.ShowAppOnLockScreen, b == SettingsValues.Y);
                        break;
                    case SettingsValues.HSN:
                        ValueSetting(SwitchElemetnName.HideSystemNames, b == SettingsValues.Y);
                        break;
                    case SettingsValues.PHAC:
                        ValueSetting(SwitchElemetnName.SortedGroup, b == SettingsValues.Y);
                        break;
                    case SettingsValues.DH:
                        if (EnumDefine(typeof(MessageLeaveType), i))
                            GetSetMessageLeaveHistory = (MessageLeaveType)i;
                        break;
                    case SettingsValues.IQ:
                        if (EnumDefine(typeof(MessageImageQualityType), i))
                            GetSetMessagesImageQuality = (MessageImageQualityType)i;
                        break;
                    // Reachable only when ios is true, because on other platforms VQ was skipped
                    // before decoding.
                    case SettingsValues.VQ:
                        if (EnumDefine(typeof(MessageVideoQualityType), i))
                            GetSetMessagesVideoQuality = (MessageVideoQualityType)i;
                        break;
                    case SettingsValues.MAD:
                        ValueSetting(SwitchElemetnName.AutoDownloadFile, b == SettingsValues.Y);
                        break;
                    case SettingsValues.MDD:
                        if (EnumDefine(typeof(InThePocketMode), i))
                            GetSetInThePocketMode = (InThePocketMode)i;
                        break;
                    case SettingsValues.SD:
                        if (EnumDefine(typeof(ShakeDetectionType), i))
                            GetSetShakeDetection = (ShakeDetectionType)i;
                        break;
                    case SettingsValues.PAI:
                        if (EnumDefine(typeof(PreAlarmTimeType), i))
                            GetSetPreAlarmTime = (PreAlarmTimeType)i;
                        break;
                    case SettingsValues.PAEV:
                        ValueSetting(SwitchElemetnName.PreAlarmEffectVibrate, b == SettingsValues.Y);
                        break;
                    case SettingsValues.PAES:
                        ValueSetting(SwitchElemetnName.PreAlarmEffectSound, b == SettingsValues.Y);
                        break;
                    case SettingsValues.PAEF:
                        ValueSetting(SwitchElemetnName.PreAlarmEffectFlash, b == SettingsValues.Y);
                        break;
                    case SettingsValues.MDAC:
                        ValueSetting(SwitchElemetnName.AutoCloseMandown, b == SettingsValues.Y);
                        break;
                    case SettingsValues.PACC:
                        if (EnumDefine(typeof(LocationModeType), i))
                            GetSetLocationModeType = (LocationModeType)i;
                        break;
                    // BM follows the same guarded pattern, writing through GetSetBGModeType only
                    // for a defined BGModeType.
                    case SettingsValues.BM:
                        if (EnumDefine(typeof(BGModeType), i))
                            GetSetBGModeType = (BGModeType)i;
                        break;
                    case SettingsValues.SCB:
                        {
                            // Brightness is written only when the requested state differs from the
                            // current one, which is read back through the single-argument
                            // ValueSetting. An unchanged value therefore causes no write.
                            var sw = b == SettingsValues.Y;
                            if (ValueSetting(SwitchElemetnName.Brightness) != sw)
                                ValueSetting(SwitchElemetnName.Brightness, sw);
                        }
                        break;
                    case SettingsValues.IM:
                        ValueSetting(SwitchElemetnName.LogRecvSignaling, b == SettingsValues.Y);
                        break;
                    case SettingsValues.OM:
                        ValueSetting(SwitchElemetnName.LogSendSignaling, b == SettingsValues.Y);
                        break;
                    case SettingsValues.EM:
                        ValueSetting(SwitchElemetnName.LogError, b == SettingsValues.Y);
                        break;
                    case SettingsValues.SIM:
                        ValueSetting(SwitchElemetnName.LogDiagnostic, b == SettingsValues.Y);
                        break;
                    case SettingsValues.B_PTT_D:
                        // Button codes are stored exactly as received; ReadButtons, called after
                        // the loop, can act on them.
                        B_PTT_D = value;
                        break;
                    case SettingsValues.B_PTT_U:
                        B_PTT_U = value;
                        break;
                    case SettingsValues.B_EM:
                        B_EM = value;
                        break;
                    case SettingsValues.B_CH_U:
                        B_CH_U = value;
                        break;
                    case SettingsValues.B_CH_D:
                        B_CH_D = value;
                        break;
                    case SettingsValues.B_RTT:
                        B_RTT = value;
                        break;
                    case SettingsValues.B_PB:
                        B_PB = value;
                        break;
                    case SettingsValues.CBA:
                        // CBA sets BluetoothState directly rather than through ValueSetting, using
                        // the same Y test as the switches.
                        BluetoothState = b == SettingsValues.Y;
                        break;
                    case SettingsValues.BLE_B_PTT_U:
                        BLE_B_PTT_U = value;
                        break;
                    case SettingsValues.BLE_B_PTT_D:
                        BLE_B_PTT_D = value;
                        break;
                    case SettingsValues.BLE_B_EM:
                        BLE_B_EM = value;
                        break;
                    case SettingsValues.BLE_B_CH_U:
                        BLE_B_CH_U = value;
                        break;
                    case SettingsValues.BLE_B_CH_D:
                        BLE_B_CH_D = value;
                        break;
                    case SettingsValues.BLE_B_RTT:
                        BLE_B_RTT = value;
                        break;
                    case SettingsValues.BLE_B_PB:
                        BLE_B_PB = value;
                        break;
                    case SettingsValues.VSH:
                        // The flag is set together with the value, so the fallback after the loop
                        // leaves a received VSH alone.
                        exsist = true;
                        VSH = i;
                        break;
                    case SettingsValues.VSW:
                        // Same as VSH: the flag only becomes true when the numeric conversion of
                        // the value succeeded.
                        exsist2 = true;
                        VSW = i;
                        break;
                    case SettingsValues.VFP:
                        exsist4 = true;
                        VFP = i;
                        break;
                    case SettingsValues.VBT:
                        exsist3 = true;
                        VBT = i;
                        break;
                    case SettingsValues.VCP:
                        // Every '#' in the value becomes '=' before it is stored; for example
                        // "ab#" is stored as "ab=".
                        if (!string.IsNullOrEmpty(value))
                            value = value.Replace("#", "=");
                        VCP = value;
                        // The literal "N" clears VCP to an empty string instead of being kept as
                        // text.
                        if (value == "N")
                            VCP = string.Empty;
                        break;
                }
            }
            catch
            {
            }
        }
        // Fallbacks for numeric values whose keys were missing, skipped or failed to parse: VSH
        // 176, VSW 144, VBT 2048 and VFP 30. They run after all entries and only when the matching
        // flag is false, so a received value is never overwritten.
        if (!exsist)
            VSH = 176;
        if (!exsist2)
            VSW = 144;
        if (!exsist3)
            VBT = 2048;
        if (!exsist4)
            VFP = 30;
        // Runs last so an override sees every button string and BluetoothState from this content
        // already applied.
        ReadButtons();
    }

    /// <summary>
    /// Virtual so a derived class can act on localize. The base version ignores it and only
    /// notifies listeners through EventManager.UpdateLanguage; the null-conditional call does
    /// nothing when no handler is attached.
    /// </summary>
    protected virtual void SetCurrentLanguage(string localize)
    {
        EventManager.UpdateLanguage?.Invoke();
    }
}
