/*
 * Builds a settings report string and keeps the state of an expandable settings table whose
 * sections open and close by header. GetSettingsValues reads the current switch values and typed
 * settings and appends one pair per setting through MainControllersBase.GetStr, in a fixed order.
 * The ios flag decides which keys are included. ActiveSettings holds the headers that are
 * expanded. UpdateTableValues toggles entries in it, and the element builders read it to decide
 * whether to return only a header row or the header with its child rows. ViewWillAppear subscribes
 * to events and rebuilds the table, and ViewDidDisappear unsubscribes, so the two are meant to be
 * called as a pair.
 */
using System;
using System.Collections.Generic;

public partial class AppSettingsBase
{
    #region Data

	#region Settings Values

	/// <summary>
	/// The result is built in one pass by repeated string concatenation, so the order of keys in
	/// the output matches the order of the statements below. Switch settings become Y or N through
	/// ValueSetting, and enum-typed settings are cast to int, so their numeric value is written
	/// rather than their name. When ios is true, every block guarded by !ios is skipped and the VQ
	/// pair is added. When ios is false, the reverse happens.
	/// </summary>
	public string GetSettingsValues(bool ios)
    {
        // The first pair always carries the ios flag itself as Y or N. Anything reading the string
        // can therefore tell which set of keys follows.
        string str = MainControllersBase.GetStr(SettingsValues.IOS, ios ? SettingsValues.Y : SettingsValues.N);
		// The cast to int writes the numeric value of the PTT mode enum. Reordering or renumbering
		// that enum changes what this pair reports.
		str += MainControllersBase.GetStr(SettingsValues.PTTAC, (int)GetSetPTTMode);

		// The volume, hardware and media button PTT switches are reported only when ios is false.
		if (!ios)
        {
            str += MainControllersBase.GetStr(SettingsValues.UVPTT, ValueSetting(SwitchElemetnName.HardweareVolume) ? SettingsValues.Y : SettingsValues.N);
            str += MainControllersBase.GetStr(SettingsValues.HEPTT, ValueSetting(SwitchElemetnName.HardweareButtonPTT) ? SettingsValues.Y : SettingsValues.N);
            str += MainControllersBase.GetStr(SettingsValues.UWHPTT, ValueSetting(SwitchElemetnName.MediaButtons) ? SettingsValues.Y : SettingsValues.N);
        }
        // The three record and playback settings are cast to int before being appended. The locals
        // add nothing beyond that cast.
        var recordSession = (int)GetSetRecordSession;
        str += MainControllersBase.GetStr(SettingsValues.VREC, recordSession);
        var playBack = (int)GetSetPlayBackRecord;
        str += MainControllersBase.GetStr(SettingsValues.PBREC, playBack);
        var playint = (int)GetSetPlayBackRecordInterval;
        str += MainControllersBase.GetStr(SettingsValues.PBRECIN, playint);

        str += MainControllersBase.GetStr(SettingsValues.AEC, ValueSetting(SwitchElemetnName.AudioFilterAcousticEchoCancellation_AEC) ? SettingsValues.Y : SettingsValues.N);
        str += MainControllersBase.GetStr(SettingsValues.VAD, ValueSetting(SwitchElemetnName.AudioFilterVoiceActivityDetection_VAD) ? SettingsValues.Y : SettingsValues.N);
        str += MainControllersBase.GetStr(SettingsValues.ANS, ValueSetting(SwitchElemetnName.AudioNoiseSuppression_ANS) ? SettingsValues.Y : SettingsValues.N);
        str += MainControllersBase.GetStr(SettingsValues.AGS, ValueSetting(SwitchElemetnName.AutomaticGainControl_AGC) ? SettingsValues.Y : SettingsValues.N);
        str += MainControllersBase.GetStr(SettingsValues.CNG, ValueSetting(SwitchElemetnName.ComfortNoiseGenerator_CNG) ? SettingsValues.Y : SettingsValues.N);

        // Qos, the talk permit tone and the hardware video codec switches are written for both
        // values of ios.
        str += MainControllersBase.GetStr(SettingsValues.QOS, ValueSetting(SwitchElemetnName.Qos) ? SettingsValues.Y : SettingsValues.N);
        str += MainControllersBase.GetStr(SettingsValues.TPT, ValueSetting(SwitchElemetnName.PTTTalk) ? SettingsValues.Y : SettingsValues.N);
        str += MainControllersBase.GetStr(SettingsValues.VHC, ValueSetting(SwitchElemetnName.VideoHarwareCodec) ? SettingsValues.Y : SettingsValues.N);

        // The incoming and outgoing talk tone switches are reported only when ios is false.
        if (!ios)
        {
            str += MainControllersBase.GetStr(SettingsValues.ITT, ValueSetting(SwitchElemetnName.InputTalkTone) ? SettingsValues.Y : SettingsValues.N);
            str += MainControllersBase.GetStr(SettingsValues.OTET, ValueSetting(SwitchElemetnName.CancelTalk) ? SettingsValues.Y : SettingsValues.N);
        }
        str += MainControllersBase.GetStr(SettingsValues.CLT, ValueSetting(SwitchElemetnName.ConnectionLostSound) ? SettingsValues.Y : SettingsValues.N);

        // Text-to-speech is reported only when ios is false. The headset switches after it are
        // written on both platforms.
        if (!ios)
        {
            str += MainControllersBase.GetStr(SettingsValues.TTS, ValueSetting(SwitchElemetnName.TTSSpeak) ? SettingsValues.Y : SettingsValues.N);
        }
        str += MainControllersBase.GetStr(SettingsValues.BHEAD, ValueSetting(SwitchElemetnName.BluetoothHeadset) ? SettingsValues.Y : SettingsValues.N);
        str += MainControllersBase.GetStr(SettingsValues.BUHEAD, ValueSetting(SwitchElemetnName.USBHeadset) ? SettingsValues.Y : SettingsValues.N);


        // Both push notification switches are reported only when ios is false.
        if (!ios)
        {
            str += MainControllersBase.GetStr(SettingsValues.SCP, ValueSetting(SwitchElemetnName.IPpushNotification) ? SettingsValues.Y : SettingsValues.N);
            str += MainControllersBase.GetStr(SettingsValues.SDB, ValueSetting(SwitchElemetnName.DisconnectPushNotification) ? SettingsValues.Y : SettingsValues.N);
        }
        str += MainControllersBase.GetStr(SettingsValues.FB, ValueSetting(SwitchElemetnName.Flashing) ? SettingsValues.Y : SettingsValues.N);
        str += MainControllersBase.GetStr(SettingsValues.VIB, ValueSetting(SwitchElemetnName.Vibrate) ? SettingsValues.Y : SettingsValues.N);
        str += MainControllersBase.GetStr(SettingsValues.SM, ValueSetting(SwitchElemetnName.SilentModeNotification) ? SettingsValues.Y : SettingsValues.N);
        str += MainControllersBase.GetStr(SettingsValues.JSC, ValueSetting(SwitchElemetnName.JobStatus) ? SettingsValues.Y : SettingsValues.N);
        str += MainControllersBase.GetStr(SettingsValues.INFOT, ValueSetting(SwitchElemetnName.ToastNotification) ? SettingsValues.Y : SettingsValues.N);

        // The map type, contacts mode and both auto-close PTT settings are written as int casts of
        // their enums.
        str += MainControllersBase.GetStr(SettingsValues.MT, (int)GetSetMapType);

        str += MainControllersBase.GetStr(SettingsValues.LPC, (int)GetSetContactsMode);
        str += MainControllersBase.GetStr(SettingsValues.APTTI, (int)GetSetAutoClosePTT);
        str += MainControllersBase.GetStr(SettingsValues.APTTC, (int)GetSetAutoClosePTTMode);

        if (!ios)
        {
            // nightMode starts as NONE. Any NightModeType value outside Light, Night and System
            // reaches the empty default branch, so the AT pair is written with NONE instead of
            // being left out.
            SettingsValues nightMode = SettingsValues.NONE;
            switch (GetNightModeType)
            {
                case NightModeType.Light:
                    nightMode = SettingsValues.LIG;
                    break;
                case NightModeType.Night:
                    nightMode = SettingsValues.NIG;
                    break;
                case NightModeType.System:
                    nightMode = SettingsValues.SYS;
                    break;
                default:
                    break;
            }
            str += MainControllersBase.GetStr(SettingsValues.AT, nightMode);
        }
        // The language value is whatever Localize.GetCurrent.ToString() returns at the moment of
        // the call.
        str += MainControllersBase.GetStr(SettingsValues.LANG, Localize.GetCurrent.ToString());

        str += MainControllersBase.GetStr(SettingsValues.KSO, ValueSetting(SwitchElemetnName.KeepScreen) ? SettingsValues.Y : SettingsValues.N);
        // The three screen and lock screen switches inside this block are reported only when ios
        // is false. KeepScreen just above it is written on both platforms.
        if (!ios)
        {
            str += MainControllersBase.GetStr(SettingsValues.WIPTT, ValueSetting(SwitchElemetnName.UnlockScreenPTT) ? SettingsValues.Y : SettingsValues.N);
            str += MainControllersBase.GetStr(SettingsValues.WOEC, ValueSetting(SwitchElemetnName.UnlockScreenAlarm) ? SettingsValues.Y : SettingsValues.N);
            str += MainControllersBase.GetStr(SettingsValues.SLS, ValueSetting(SwitchElemetnName.ShowAppOnLockScreen) ? SettingsValues.Y : SettingsValues.N);
        }
        str += MainControllersBase.GetStr(SettingsValues.HSN, ValueSetting(SwitchElemetnName.HideSystemNames) ? SettingsValues.Y : SettingsValues.N);

        str += MainControllersBase.GetStr(SettingsValues.PHAC, ValueSetting(SwitchElemetnName.SortedGroup) ? SettingsValues.Y : SettingsValues.N);

        str += MainControllersBase.GetStr(SettingsValues.DH, (int)GetSetMessageLeaveHistory);
        str += MainControllersBase.GetStr(SettingsValues.IQ, (int)GetSetMessagesImageQuality);
        // Here the guard is reversed: the video quality pair is written only when ios is true,
        // while the image quality above is written for both.
        if (ios)
        {
            str += MainControllersBase.GetStr(SettingsValues.VQ, (int)GetSetMessagesVideoQuality);
        }
        
        str += MainControllersBase.GetStr(SettingsValues.MAD, ValueSetting(SwitchElemetnName.AutoDownloadFile) ? SettingsValues.Y : SettingsValues.N);

        str += MainControllersBase.GetStr(SettingsValues.MDD, (int)GetSetInThePocketMode);

        str += MainControllersBase.GetStr(SettingsValues.SD, (int)GetSetShakeDetection);

        str += MainControllersBase.GetStr(SettingsValues.PAI, (int)GetSetPreAlarmTime);

        str += MainControllersBase.GetStr(SettingsValues.PAEV, ValueSetting(SwitchElemetnName.PreAlarmEffectVibrate) ? SettingsValues.Y : SettingsValues.N);
        str += MainControllersBase.GetStr(SettingsValues.PAES, ValueSetting(SwitchElemetnName.PreAlarmEffectSound) ? SettingsValues.Y : SettingsValues.N);
        str += MainControllersBase.GetStr(SettingsValues.PAEF, ValueSetting(SwitchElemetnName.PreAlarmEffectFlash) ? SettingsValues.Y : SettingsValues.N);

        str += MainControllersBase.GetStr(SettingsValues.MDAC, ValueSetting(SwitchElemetnName.AutoCloseMandown) ? SettingsValues.Y : SettingsValues.N);

        // Location mode and background mode are written as ints, and the brightness switch as Y or
        // N. All three appear only when ios is false.
        if (!ios)
        {
            str += MainControllersBase.GetStr(SettingsValues.PACC, (int)GetSetLocationModeType);
            str += MainControllersBase.GetStr(SettingsValues.BM, (int)GetSetBGModeType);
            str += MainControllersBase.GetStr(SettingsValues.SCB, ValueSetting(SwitchElemetnName.Brightness) ? SettingsValues.Y : SettingsValues.N);
        }
        str += MainControllersBase.GetStr(SettingsValues.IM, ValueSetting(SwitchElemetnName.LogRecvSignaling) ? SettingsValues.Y : SettingsValues.N);
        str += MainControllersBase.GetStr(SettingsValues.OM, ValueSetting(SwitchElemetnName.LogSendSignaling) ? SettingsValues.Y : SettingsValues.N);
        str += MainControllersBase.GetStr(SettingsValues.EM, ValueSetting(SwitchElemetnName.LogError) ? SettingsValues.Y : SettingsValues.N);
        str += MainControllersBase.GetStr(SettingsValues.SIM, ValueSetting(SwitchElemetnName.LogDiagnostic) ? SettingsValues.Y : SettingsValues.N);

        // The button mapping pairs come from the virtual properties declared below. The base class
        // returns string.Empty for each of them, so a subclass that does not override them still
        // emits all fourteen pairs, just with empty values.
        if (!ios)
        {
            str += MainControllersBase.GetStr(SettingsValues.B_PTT_U, B_PTT_U);
            str += MainControllersBase.GetStr(SettingsValues.B_PTT_D, B_PTT_D);
            str += MainControllersBase.GetStr(SettingsValues.B_EM, B_EM);
            str += MainControllersBase.GetStr(SettingsValues.B_CH_U, B_CH_U);
            str += MainControllersBase.GetStr(SettingsValues.B_CH_D, B_CH_D);
            str += MainControllersBase.GetStr(SettingsValues.B_RTT, B_RTT);
            str += MainControllersBase.GetStr(SettingsValues.B_PB, B_PB);
            str += MainControllersBase.GetStr(SettingsValues.CBA, BluetoothState ? SettingsValues.Y : SettingsValues.N);

            str += MainControllersBase.GetStr(SettingsValues.BLE_B_PTT_U, BLE_B_PTT_U);
            str += MainControllersBase.GetStr(SettingsValues.BLE_B_PTT_D, BLE_B_PTT_D);
            str += MainControllersBase.GetStr(SettingsValues.BLE_B_EM, BLE_B_EM);
            str += MainControllersBase.GetStr(SettingsValues.BLE_B_CH_U, BLE_B_CH_U);
            str += MainControllersBase.GetStr(SettingsValues.BLE_B_CH_D, BLE_B_CH_D);
            str += MainControllersBase.GetStr(SettingsValues.BLE_B_RTT, BLE_B_RTT);
            str += MainControllersBase.GetStr(SettingsValues.BLE_B_PB, BLE_B_PB);
        }
        // Height and width are written together or not at all. Both are written only when VSH is
        // not 176 and VSW is not 144. With the base values of 0 and 0, both pairs are written.
        if (VSH != 176 && VSW != 144)
        {
            str += MainControllersBase.GetStr(SettingsValues.VSH, VSH);
            str += MainControllersBase.GetStr(SettingsValues.VSW, VSW);
        }

        // The frame value is written only when it is not 30. The base value of 0 passes this test,
        // so the pair is written.
        if (VFP != 30)
        {
            str += MainControllersBase.GetStr(SettingsValues.VFP, VFP);
        }

        // The bit value is written only when it is not 2048. The base value of 0 is written.
        if (VBT != 2048)
        {
            str += MainControllersBase.GetStr(SettingsValues.VBT, VBT);
        }

        // VCP is skipped when it is null or empty. Otherwise every '=' in it becomes '#' before it
        // is appended, for example "a=b" is written as "a#b", so the written value never contains
        // '='.
        if (!string.IsNullOrEmpty(VCP))
        {
            var vcp = VCP.Replace("=", "#");
            str += MainControllersBase.GetStr(SettingsValues.VCP, vcp);
        }

        return str;
    }

	#region Parameters
	/// <summary>
	/// Platform hook for the Bluetooth state. The base returns false and its setter discards the
	/// assigned value, so assignments have no effect unless a subclass overrides the property.
	/// </summary>
	protected virtual bool BluetoothState {	get {return false;} set { } }
	#region PTT
	/// <summary>
	/// The wired and BLE button mapping properties below all return string.Empty in the base class
	/// and ignore assignment. They exist so that GetSettingsValues can read overridden values.
	/// </summary>
	protected virtual string B_PTT_U { get { return string.Empty; } set { } }
	protected virtual string B_PTT_D { get { return string.Empty; } set { } }
	protected virtual string B_EM { get { return string.Empty; } set { } }
	protected virtual string B_CH_U { get { return string.Empty; } set { } }
	protected virtual string B_CH_D { get { return string.Empty; } set { } }
	protected virtual string B_RTT { get { return string.Empty; } set { } }
	protected virtual string BLE_B_PTT_U { get { return string.Empty; } set { } }
	protected virtual string BLE_B_PTT_D { get { return string.Empty; } set { } }
	protected virtual string BLE_B_EM { get { return string.Empty; } set { } }
	protected virtual string BLE_B_CH_U { get { return string.Empty; } set { } }
	protected virtual string BLE_B_CH_D { get { return string.Empty; } set { } }
	protected virtual string BLE_B_RTT { get { return string.Empty; } set { } }
	protected virtual string BLE_B_PB { get { return string.Empty; } set { } }
	protected virtual string B_PB { get { return string.Empty; } set { } }
	#endregion

	#region Video settings values
	/// <summary>
	/// The video parameters default to 0, or to an empty string for VCP, and ignore assignment. The
	/// comparisons in GetSettingsValues therefore treat the base class as non-default for VSH, VSW,
	/// VFP and VBT.
	/// </summary>
	protected virtual int VSH { get { return 0; } set { } }
	protected virtual int VSW { get { return 0; } set { } }
	protected virtual int VFP { get { return 0; } set { } }
	protected virtual int VBT { get { return 0; } set { } }
	protected virtual string VCP { get { return string.Empty; } set { } }
	#endregion

	/// <summary>
	/// Read-only hook with no setter. It returns false in the base class.
	/// </summary>
	protected virtual bool SystemNightMode { get { return false; } }
	#endregion

	#endregion
	#endregion

	/// <summary>
	/// Holds the headers that are currently expanded. It is cleared in ViewWillAppear and toggled
	/// by UpdateTableValues, and the element builders check it with Contains. The list itself
	/// allows duplicates, but UpdateTableValues only adds a header when it is absent.
	/// </summary>
	public List<SwitchElemetnHeader> ActiveSettings = new List<SwitchElemetnHeader>();
    public AppSettingsBase()
    {
    }

    public virtual void ViewDidLoad()
    {
    }

    protected virtual void UpdateAlarm()
    {
    }

	/// <summary>
	/// Raises PlayBackRecords when it has a handler. When it is null, the call does nothing.
	/// </summary>
	protected virtual void UpdatePlaybackRecord()
	{
		PlayBackRecords?.Invoke();
	}

	/// <summary>
	/// Raises Records when it has a handler. When it is null, the call does nothing.
	/// </summary>
	protected virtual void UpdateRecord()
	{
		Records?.Invoke();
	}

    /// <summary>
    /// Subscribing comes first, then ActiveSettings is cleared before SetLanguageTittle. In the
    /// base class SetLanguageTittle calls CreateTable, so each appearance rebuilds the table with
    /// every section collapsed.
    /// </summary>
    public virtual void ViewWillAppear()
    {
        Subscribe();
        
        ActiveSettings.Clear();
        SetLanguageTittle();
    }

    /// <summary>
    /// This detaches everything that Subscribe attached. Skipping it leaves the static event
    /// handlers pointing at this instance.
    /// </summary>
    public virtual void ViewDidDisappear()
    {
        UnScribe();
    }

    /// <summary>
    /// Returns true while the header is expanded. This lets a caller pick the icon for a section
    /// from the same list that the builders use.
    /// </summary>
    public bool GetIcoState(SwitchElemetnHeader headerValue)
    {
        return ActiveSettings.Contains(headerValue);
    }

    /// <summary>
    /// Thin wrapper over Enum.IsDefined. It throws, as that method does, when type is not an enum
    /// type or when value is null.
    /// </summary>
    public static bool EnumDefine(Type type, Object value)
    {
        return Enum.IsDefined(type, value);
    }

    /// <summary>
    /// Toggles a section. Collapsing Audio also collapses its Codecs, Filters and RecordsItems
    /// subsections, and collapsing MapsElements also collapses MapsTypes. For example, with {Audio,
    /// Filters}, calling this with Audio leaves the list empty. Calling it again with Audio gives
    /// {Audio}, and Filters stays collapsed until it is toggled again.
    /// </summary>
    public void UpdateTableValues(SwitchElemetnHeader headerValue)
    {
        if (ActiveSettings.Contains(headerValue))
        {
            switch (headerValue)
            {
                case SwitchElemetnHeader.Audio:

                    if (ActiveSettings.Contains(SwitchElemetnHeader.Codecs))
                    {
                        ActiveSettings.Remove(SwitchElemetnHeader.Codecs);
                    }

                    if (ActiveSettings.Contains(SwitchElemetnHeader.Filters))
                    {
                        ActiveSettings.Remove(SwitchElemetnHeader.Filters);
                    }

                    if (ActiveSettings.Contains(SwitchElemetnHeader.RecordsItems))
                    {
                        ActiveSettings.Remove(SwitchElemetnHeader.RecordsItems);
                    }
                    break;

                case SwitchElemetnHeader.MapsElements:

                    if (ActiveSettings.Contains(SwitchElemetnHeader.MapsTypes))
                    {
                        ActiveSettings.Remove(SwitchElemetnHeader.MapsTypes);
                    }
                    break;
                case SwitchElemetnHeader.BatterySaving:

                    if (ActiveSettings.Contains(SwitchElemetnHeader.BatterySaving))
                    {
                        ActiveSettings.Remove(SwitchElemetnHeader.BatterySaving);
                    }
                    break;
            }

            // The header itself is removed after any of its subsections. Other headers have no
            // case in the switch, so only the header is removed for them.
            ActiveSettings.Remove(headerValue);
        }
        else
        {
            // A header that is not yet expanded is added once, so repeated toggles alternate
            // between expanded and collapsed.
            ActiveSettings.Add(headerValue);
        }

        // The table is rebuilt on both branches, so the view always reflects the new
        // ActiveSettings.
        CreateTable();
    }

    /// <summary>
    /// Setter-only static property that keeps at most one handler from this class on
    /// EventManager.OpenPttWindowEvent. It removes the previously stored handler, adds the new one,
    /// then stores it. Because the property is static, assigning it from one instance replaces the
    /// handler of any other instance. Assigning null only detaches.
    /// </summary>
    protected static System.Action OpenPttWindowEvent
    {
        set
        {
            if (_openPttWindowEvent != null)
                EventManager.OpenPttWindowEvent -= _openPttWindowEvent;
            if (value != null)
                EventManager.OpenPttWindowEvent += value;

            _openPttWindowEvent = value;
        }
    }

    /// <summary>
    /// Three of the four hookups go through the replacing static setters. UpdateTable uses +=
    /// instead, and only the -= in UnScribe balances it.
    /// </summary>
    protected virtual void Subscribe()
    {
        // When the PTT window event fires, this screen detaches all its handlers through UnScribe.
        OpenPttWindowEvent = UnScribe;
        UpdateTable += UpdateTableValues;
        // Language changes rebuild the table through SetLanguageTittle.
        UpdateLanguage = SetLanguageTittle;
        UpdateNightmode = NightmodeChanged;
    }

    /// <summary>
    /// A night mode change rebuilds the table through SetLanguageTittle before calling UpdateAlarm.
    /// </summary>
    protected virtual void NightmodeChanged()
    {
        SetLanguageTittle();
        UpdateAlarm();
    }

    /// <summary>
    /// Same replace-then-store pattern as OpenPttWindowEvent, applied to
    /// EventManager.UpdateNightMode. One static handler is shared by all instances.
    /// </summary>
    protected static System.Action UpdateNightmode
    {
        set
        {
            if (_updateNightmode != null)
                EventManager.UpdateNightMode -= _updateNightmode;
            if (value != null)
                EventManager.UpdateNightMode += value;

            _updateNightmode = value;
        }
    }

    /// <summary>
    /// Same replace-then-store pattern, applied to EventManager.UpdateLanguage.
    /// </summary>
    protected static System.Action UpdateLanguage
    {
        set
        {
            if (_updateLanguage != null)
                EventManager.UpdateLanguage -= _updateLanguage;
            if (value != null)
                EventManager.UpdateLanguage += value;

            _updateLanguage = value;
        }
    }

    /// <summary>
    /// Assigning null to the static setters detaches whichever handler was stored last, even if
    /// another instance stored it.
    /// </summary>
    private void UnScribe()
    {
        OpenPttWindowEvent = null;
        UpdateTable -= UpdateTableValues;
        UpdateLanguage = null;
        UpdateNightmode = null;
    }

    /// <summary>
    /// In the base class this only rebuilds the table. Subclasses that override it and still want
    /// the table rebuilt need to call CreateTable.
    /// </summary>
    protected virtual void SetLanguageTittle()
    {
        CreateTable();
    }

    /// <summary>
    /// Empty hook in the base class.
    /// </summary>
    protected virtual void SetTableParam()
    {
    }

    /// <summary>
    /// Empty in the base class. UpdateTableValues, SetLanguageTittle and therefore ViewWillAppear
    /// all rely on an override here to redraw anything.
    /// </summary>
    protected virtual void CreateTable()
    {

    }

    /// <summary>
    /// The base class contributes no rows, so BatterySavingElements shows no background-mode rows
    /// unless a subclass overrides this.
    /// </summary>
    protected virtual List<TypeElementSettingsInfo> WorkOnBackgroundMode()
    {
        return new List<TypeElementSettingsInfo>();
    }

    /// <summary>
    /// Always returns the description row, which has Header false, Description true and upper-cased
    /// text. The two radio rows follow only when AutoClosePttMode is expanded, so the result has
    /// one or three items.
    /// </summary>
    protected List<TypeElementSettingsInfo> AutoCloseMode()
    {
        // The description row uses TypeWindowSettings.None and SwitchElemetnName.None, so it is
        // not tied to any selectable value.
        List<TypeElementSettingsInfo> typeElementSettingsInfo = new List<TypeElementSettingsInfo>() { new TypeElementSettingsInfo() { CurrentElement = TypeElementInput.None, HeaderType = SwitchElemetnHeader.AutoClosePttMode, Header = false, Description = true, CurrentOpenWindow = TypeWindowSettings.None, CurrentSwitchElemetn = SwitchElemetnName.None, ElementText = Localize.CurrentLanguage.SettingsList_AutoClosePTTModeHeader.ToUpper(), DetailText = Localize.CurrentLanguage.SettingsList_AutoClosePTTModeDetaile } };

        if (!ActiveSettings.Contains(SwitchElemetnHeader.AutoClosePttMode))
            return typeElementSettingsInfo;

        // Both radio rows share TypeWindowSettings.AutoCloseMode and differ only in
        // CurrentSwitchElemetn.
        typeElementSettingsInfo.Add(new TypeElementSettingsInfo() { CurrentElement = TypeElementInput.Radio, HeaderType = SwitchElemetnHeader.AutoClosePttMode, CurrentOpenWindow = TypeWindowSettings.AutoCloseMode, CurrentSwitchElemetn = SwitchElemetnName.AutoCloseAlways, ElementText = Localize.CurrentLanguage.SettingsList_AutoClosePTTModeAlways, DetailText = Localize.CurrentLanguage.SettingsList_AutoClosePTTModeAlwaysDetail });
        typeElementSettingsInfo.Add(new TypeElementSettingsInfo() { CurrentElement = TypeElementInput.Radio, HeaderType = SwitchElemetnHeader.AutoClosePttMode, CurrentOpenWindow = TypeWindowSettings.AutoCloseMode, CurrentSwitchElemetn = SwitchElemetnName.AutoCloseBgOnly, ElementText = Localize.CurrentLanguage.SettingsList_AutoClosePTTModeBG, DetailText = Localize.CurrentLanguage.SettingsList_AutoClosePTTModeBGDetail });

        return typeElementSettingsInfo;
    }

    /// <summary>
    /// Returns the description row alone while AutoClosePttInterval is collapsed, and five rows
    /// when it is expanded: the description plus options for 10, 30 and 60 seconds and Never.
    /// </summary>
    protected List<TypeElementSettingsInfo> AutoCloseInterval()
    {
        List<TypeElementSettingsInfo> typeElementSettingsInfo = new List<TypeElementSettingsInfo>() { new TypeElementSettingsInfo() { CurrentElement = TypeElementInput.None, HeaderType = SwitchElemetnHeader.AutoClosePttInterval, Header = false, Description = true, CurrentOpenWindow = TypeWindowSettings.None, CurrentSwitchElemetn = SwitchElemetnName.None, ElementText = Localize.CurrentLanguage.SettingsList_AutoClosePTTIntervalHeader.ToUpper(), DetailText = Localize.CurrentLanguage.SettingsList_AutoClosePTTIntervalDetaile } };

        if (!ActiveSettings.Contains(SwitchElemetnHeader.AutoClosePttInterval))
            return typeElementSettingsInfo;

        // The interval options build their labels as the number followed by a space and the
        // localized Sec text, for example "10 " + Sec.
        typeElementSettingsInfo.Add(new TypeElementSettingsInfo() { CurrentElement = TypeElementInput.Radio, HeaderType = SwitchElemetnHeader.AutoClosePttInterval, CurrentOpenWindow = TypeWindowSettings.AutoCloseInterval, CurrentSwitchElemetn = SwitchElemetnName.AutoClosePtt_10, ElementText = "10 " + Localize.CurrentLanguage.Sec, DetailText = Localize.CurrentLanguage.SettingsList_SetTimeinterval });
        typeElementSettingsInfo.Add(new TypeElementSettingsInfo() { CurrentElement = TypeElementInput.Radio, HeaderType = SwitchElemetnHeader.AutoClosePttInterval, CurrentOpenWindow = TypeWindowSettings.AutoCloseInterval, CurrentSwitchElemetn = SwitchElemetnName.AutoClosePtt_30, ElementText = "30 " + Localize.CurrentLanguage.Sec, DetailText = Localize.CurrentLanguage.SettingsList_SetTimeinterval });
        typeElementSettingsInfo.Add(new TypeElementSettingsInfo() { CurrentElement = TypeElementInput.Radio, HeaderType = SwitchElemetnHeader.AutoClosePtt, CurrentOpenWindow = TypeWindowSettings.AutoCloseInterval, CurrentSwitchElemetn = SwitchElemetnName.AutoClosePtt_60, ElementText = "60 " + Localize.CurrentLanguage.Sec, DetailText = Localize.CurrentLanguage.SettingsList_SetTimeinterval });
        typeElementSettingsInfo.Add(new TypeElementSettingsInfo() { CurrentElement = TypeElementInput.Radio, HeaderType = SwitchElemetnHeader.AutoClosePtt, CurrentOpenWindow = TypeWindowSettings.AutoCloseInterval, CurrentSwitchElemetn = SwitchElemetnName.AutoClosePtt_Never, ElementText = Localize.CurrentLanguage.SettingsList_MessageLeave_Never, DetailText = Localize.CurrentLanguage.SettingsList_DisableTimeout });

        return typeElementSettingsInfo;
    }

    /// <summary>
    /// The interval block comes before the mode block. With both collapsed this returns two
    /// description rows, and with both expanded it returns eight rows.
    /// </summary>
    protected virtual List<TypeElementSettingsInfo> AutoClosePTT()
    {
        List<TypeElementSettingsInfo> list = new List<TypeElementSettingsInfo>();

        list.AddRange(AutoCloseInterval());
        list.AddRange(AutoCloseMode());
        return list;
    }

    /// <summary>
    /// The base class contributes no ringtone rows to AudioElements.
    /// </summary>
    protected virtual List<TypeElementSettingsInfo> AudioRingtone()
    {
        return new List<TypeElementSettingsInfo>();
    }

    /// <summary>
    /// Returns seven switch rows at Level_2 under the Audio header without checking ActiveSettings.
    /// The check happens in AudioElements, which calls this only when Audio is expanded.
    /// </summary>
    protected virtual List<TypeElementSettingsInfo> AudioEffects()
    {
        List<TypeElementSettingsInfo> list = new List<TypeElementSettingsInfo>();
        list.Add(new TypeElementSettingsInfo() {CurrentElement = TypeElementInput.Switch, HeaderType = SwitchElemetnHeader.Audio, OffsetItem = OffsetLevelType.Level_2, CurrentSwitchElemetn = SwitchElemetnName.Qos, ElementText = Localize.CurrentLanguage.SettingsList_Qos, DetailText = Localize.CurrentLanguage.SettingsList_QosDetail });
        list.Add(new TypeElementSettingsInfo() {CurrentElement = TypeElementInput.Switch, HeaderType = SwitchElemetnHeader.Audio, OffsetItem = OffsetLevelType.Level_2, CurrentSwitchElemetn = SwitchElemetnName.PTTTalk, ElementText = Localize.CurrentLanguage.SettingsList_TalkPermitTone, DetailText = Localize.CurrentLanguage.SettingsList_EnableDisabletalkPermitTone });
        list.Add(new TypeElementSettingsInfo() {CurrentElement = TypeElementInput.Switch, HeaderType = SwitchElemetnHeader.Audio, OffsetItem = OffsetLevelType.Level_2, CurrentSwitchElemetn = SwitchElemetnName.InputTalkTone, ElementText = Localize.CurrentLanguage.SettingsList_IncomingTalkTone, DetailText = Localize.CurrentLanguage.SettingsList_EnableDisableIncomingTalkTone });
        list.Add(new TypeElementSettingsInfo() {CurrentElement = TypeElementInput.Switch, HeaderType = SwitchElemetnHeader.Audio, OffsetItem = OffsetLevelType.Level_2, CurrentSwitchElemetn = SwitchElemetnName.CancelTalk, ElementText = Localize.CurrentLanguage.SettingsList_OutgoingTransmissionTone, DetailText = Localize.CurrentLanguage.SettingsList_EnableDisableOutgoingTransmissionTone });
        list.Add(new TypeElementSettingsInfo() {CurrentElement = TypeElementInput.Switch, HeaderType = SwitchElemetnHeader.Audio, OffsetItem = OffsetLevelType.Level_2, CurrentSwitchElemetn = SwitchElemetnName.ConnectionLostSound, ElementText = Localize.CurrentLanguage.SettingsList_ConnectionLost, DetailText = Localize.CurrentLanguage.SettingsList_ConnectionLostDetail });
        list.Add(new TypeElementSettingsInfo() {CurrentElement = TypeElementInput.Switch, HeaderType = SwitchElemetnHeader.Audio, OffsetItem = OffsetLevelType.Level_2, CurrentSwitchElemetn = SwitchElemetnName.TTSSpeak, ElementText = Localize.CurrentLanguage.SettingsList_TTS, DetailText = Localize.CurrentLanguage.SettingsList_TTSDetail });
        list.Add(new TypeElementSettingsInfo() {CurrentElement = TypeElementInput.Switch, HeaderType = SwitchElemetnHeader.Audio, OffsetItem = OffsetLevelType.Level_2, CurrentSwitchElemetn = SwitchElemetnName.BluetoothHeadset, ElementText = Localize.CurrentLanguage.SettingsList_UseBluetoothHeadset, DetailText = Localize.CurrentLanguage.SettingsList_EnableDisableBluetoothHeadset });

        return list;
    }

    /// <summary>
    /// The header text switches to the audio-and-video title when the registered service reports
    /// PrivateVideoCall. The header row is always returned. Child blocks follow only when Audio is
    /// expanded, in this order: codecs if the _showAudioCodecs flag is set, record session,
    /// playback, playback interval, stream video quality if PrivateVideoCall, filters, ringtone and
    /// effects.
    /// </summary>
    protected List<TypeElementSettingsInfo> AudioElements()
    {
        List<TypeElementSettingsInfo> typeElementSettingsInfo = new List<TypeElementSettingsInfo>() { new TypeElementSettingsInfo() {Header = true, Description = false, HeaderType = SwitchElemetnHeader.Audio, ElementText = AppData.CurrentRegisterService.PrivateVideoCall ? Localize.CurrentLanguage.SettingsList_AUDIOVIDEO : Localize.CurrentLanguage.SettingsList_AUDIO, DetailText = "", CurrentOpenWindow = TypeWindowSettings.None, CurrentSwitchElemetn = SwitchElemetnName.None } };

        if (!ActiveSettings.Contains(SwitchElemetnHeader.Audio))
            return typeElementSettingsInfo;

        if(_showAudioCodecs)
		{
			typeElementSettingsInfo.AddRange(AudioCodecs());
		}

        typeElementSettingsInfo.AddRange(RecordSessionItems());
		typeElementSettingsInfo.AddRange(PlayBackRecordsItems());
		typeElementSettingsInfo.AddRange(PlayBackRecordsIntervalItems());
		// The same PrivateVideoCall check that picks the header title also decides whether the
		// video quality rows are included.
		if (AppData.CurrentRegisterService.PrivateVideoCall)
        {
			typeElementSettingsInfo.AddRange(StreamVideoQuality());
        }

        typeElementSettingsInfo.AddRange(AudioFilters());

        typeElementSettingsInfo.AddRange(AudioRingtone());
        typeElementSettingsInfo.AddRange(AudioEffects());

        return typeElementSettingsInfo;
    }

    /// <summary>
    /// Returns the header row alone while BatterySaving is collapsed. When it is expanded, the
    /// location mode rows, the background mode rows and the brightness switch follow, in that
    /// order.
    /// </summary>
    protected List<TypeElementSettingsInfo> BatterySavingElements()
    {
        List<TypeElementSettingsInfo> typeElementSettingsInfo = new List<TypeElementSettingsInfo>() { new TypeElementSettingsInfo() {Header = true, HeaderType = SwitchElemetnHeader.BatterySaving, Description = false, ElementText = Localize.CurrentLanguage.SettingsList_POWERSAVINGHeader, DetailText = "" } };
        if(!ActiveSettings.Contains(SwitchElemetnHeader.BatterySaving))
            return typeElementSettingsInfo;

        typeElementSettingsInfo.AddRange(LocationMode());
        typeElementSettingsInfo.AddRange(WorkOnBackgroundMode());
        // The brightness switch is added directly here rather than through a helper, so it always
        // comes last in the expanded section.
        typeElementSettingsInfo.Add(new TypeElementSettingsInfo() {CurrentElement = TypeElementInput.Switch, HeaderType = SwitchElemetnHeader.BatterySaving, OffsetItem = OffsetLevelType.Level_2, CurrentSwitchElemetn = SwitchElemetnName.Brightness, ElementText = Localize.CurrentLanguage.SettingsList_BrightnessSaving, DetailText = Localize.CurrentLanguage.SettingsList_BrightnessSavingDETAIL });

        return typeElementSettingsInfo;
    }
}
