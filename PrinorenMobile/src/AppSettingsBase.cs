/*
 * Models the app's settings screen and the persisted on/off and multiple-choice values behind it,
 * while storage, the audio engine and device features are left to overriding members. The view
 * lifecycle subscribes handlers and clears the list of expanded headers. Header toggles add or
 * remove entries in ActiveSettings and rebuild the table through CreateTable, and the section
 * builders emit more or fewer rows depending on which headers are expanded. ValueSetting is the
 * single read/write entry point: a read lazily loads a nullable cache from an integer preference
 * (1 false, 2 true), and a write updates the cache, raises change events, persists the value and
 * reads it back. The GetSet properties do the same for the multiple-choice settings.
 */
using PortSip;
using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Most virtual members here are empty or return fixed values: storage accessors, table building,
/// device capabilities and audio-engine calls. With these base members IntForKey reports -1 for
/// every key, so every setting falls back to its default, and SetInt stores nothing.
/// </summary>
public class AppSettingsBase
{
    /// <summary>
    /// These numbers are the integers persisted under "CurentPTTKey". GetSetPTTType maps 1, 2 and 3
    /// straight back to these members and treats any other stored value as ScreenOnlyPTT.
    /// </summary>
    public enum PTTTypes { ScreenOnlyPTT = 1, Bluetooth = 2, Hardware = 3 };
    /// <summary>
    /// The numeric value is what GetSetContactsMode persists under "ContactsModeKey". A missing
    /// value (-1) is read as 0, which is PTT.
    /// </summary>
    public enum ContactsModeType { PTT = 0, Messages = 1 };
    /// <summary>
    /// The numeric value is what GetSetScreenMode persists under "ScreenModeKey". A missing value
    /// (-1) is read as 1, which is Portraite.
    /// </summary>
    public enum ScreeneModeType { Landcape = 0, Portraite = 1 };

    /// <summary>
    /// Backing fields for the two static setter-only properties below. Because they are static, one
    /// handler is shared by every instance of this class and its subclasses, and whichever instance
    /// assigned last owns the EventManager subscription.
    /// </summary>
    protected static System.Action _openPttWindowEvent, _updateLanguage;
    /// <summary>
    /// Invoking this with a header toggles that header's expansion through UpdateTableValues. The
    /// handler is attached only between Subscribe and UnScribe, so invoking it while the screen is
    /// not subscribed changes nothing here.
    /// </summary>
    public Action<SwitchElemetnHeader> UpdateTable;
    /// <summary>
    /// Raised by ValueSetting writes after a choice changes, always through ?.Invoke, so having no
    /// subscriber is allowed. NewMapSettinsType fires for a map radio whether it was switched on or
    /// off. HardPTTButton fires on every write of the hardware button switch. The others fire only
    /// when a choice is switched on.
    /// </summary>
    public Action NewMapSettinsType, NewMessageSettinsType, NewContactMode,
        NewScreenMode, NewMessageImageSizeType,
        NewMessageImageQualityType, NewMessageVideoQualityType,
        HardPTTButton, NewPTTSettinsType;
    public Action<LocationModeType> NewLocationModeType;

    /// <summary>
    /// Cache for the brightness-saving switch. A read loads it only when WriteSettingState is true,
    /// so with the base property it is filled only by writes.
    /// </summary>
    protected bool? _brightnessMode;
    /// <summary>
    /// Lazy caches for the boolean switches. Null means not loaded yet: the first ValueSetting read
    /// fills the field through GetValuePrefs, and after that the field is never reread from
    /// storage. Writes replace it directly, so a value changed in storage by other code is not seen
    /// by an instance that has already loaded it.
    /// </summary>
    private bool?
        _audioTalkTone, _bluetoothHeadset,
        _audioIncomingTalkTone, _incomingTransmissionTone,
        _flashing, _keepScreen, _hideAlarmButton,
        _hardweareVolume, _hardweareButtonPTT,
        _dontDist, _logDiagnostic, _alwaysCompression,
        _logRecvSignaling, _logSendSignaling, _logSessionStatistics, _logError,
        _vibrate, _jobStatus, _groupPttNotification, _sillensMode,
        _audioFilterVoiceActivityDetection_VAD, _audioFilterAcousticEchoCancellation_AEC,
        _comfortNoiseGenerator_CNG, _automaticGainControl_AGC, _audioNoiseSuppression_ANS, _PCMU, _PCMA,
        _IPpushNotification, _ShowAppOnLockScreen, _UnlockScreenPTT,
        _UnlockScreenAlarm, _DisconnectPushNotification,
        _SPEEX, _SPEEX_WB, _OPUS;
    /// <summary>
    /// These flags control which codecs are offered. A false flag both hides the codec's row in
    /// AudioCodecs and forces its ValueSetting read to false, which keeps it out of SetAudioCodecs
    /// and the count. As initialised here, only OPUS is included.
    /// </summary>
    bool _opusInclude = true, _speexInclude, _speexWBInclude;
    /// <summary>
    /// Caches for the remaining codec switches and the hide-system-names switch. They follow the
    /// same null-means-unloaded rule as the fields above.
    /// </summary>
    private bool? _G729, _AMR, _AMR_WB, _hideSystemNames;
    /// <summary>
    /// Written only by the GetSetMapType setter. The base getter ignores it.
    /// </summary>
    protected MapTypes? _curentMap;
    /// <summary>
    /// Headers currently expanded in the table. Every section builder checks membership here to
    /// decide how many rows to emit. The list is cleared on each ViewWillAppear, so every
    /// appearance starts fully collapsed.
    /// </summary>
    public List<SwitchElemetnHeader> ActiveSettings = new List<SwitchElemetnHeader>();
    /// <summary>
    /// Lazy caches behind the GetSet properties. Each stays null until its property is first read
    /// or set, and is then kept in memory for the life of the instance.
    /// </summary>
    MessagesAmountType? _messagesAmoint;
    MessageImageSizeType? _messagesImageSize;
    ContactsModeType? _contactsMode;
    protected ScreeneModeType? _screenMode;
    MessageVideoQualityType? _messagesVideoQuality;
    MessageImageQualityType? _messagesImageQuality;
    LocationModeType? _curentLocationMode;
    BGModeType? _curentBGMode;
    PTTTypes? _curentPTT;

    public AppSettingsBase()
    {


    }

    public virtual void ViewDidLoad()
    {

    }

    /// <summary>
    /// Subscribes first, then clears the expanded headers, then calls SetLanguageTittle, which
    /// rebuilds the table. The table built on appearance therefore has every section collapsed.
    /// Overrides should call this so that the subscription stays paired with the UnScribe in
    /// ViewDidDisappear.
    /// </summary>
    public virtual void ViewWillAppear()
    {
        Subscribe();
        ActiveSettings.Clear();
        SetLanguageTittle();
    }

    /// <summary>
    /// Undoes Subscribe. Without this call, the UpdateTable handler stays attached and the static
    /// EventManager handlers keep pointing at this instance.
    /// </summary>
    public virtual void ViewDidDisappear()
    {
        UnScribe();
    }

    #region work in viewController

    /// <summary>
    /// True when the header is in ActiveSettings, meaning its section is expanded. This is a linear
    /// search of a short list.
    /// </summary>
    public bool GetIcoState(SwitchElemetnHeader headerValue)
    {
        return ActiveSettings.Contains(headerValue);
    }

    /// <summary>
    /// Toggles one header and rebuilds the table. Collapsing a parent also collapses its
    /// subsections. For example, with Audio, Codecs and Filters all expanded, toggling Audio
    /// removes Codecs, Filters and then Audio, so reopening Audio shows both subsections closed.
    /// Expanding only appends the header; a subsection header can be added while its parent is
    /// collapsed, but the parent's builder emits nothing until the parent is expanded too.
    /// </summary>
    void UpdateTableValues(SwitchElemetnHeader headerValue)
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
                    break;
                // The maps section owns the map-type subsection, so collapsing it closes that
                // subsection too.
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

            // The parent is removed after its dependents have been cleared in the switch above.
            ActiveSettings.Remove(headerValue);
        }
        else
        {
            ActiveSettings.Add(headerValue);
        }

        // Every toggle rebuilds the whole table. CreateTable is empty here, so a subclass must
        // override it for a toggle to show.
        CreateTable();
    }

    /// <summary>
    /// Removes the previously stored handler from EventManager before adding the new one, so at
    /// most one handler set through this property is attached at a time. Assigning null only
    /// detaches.
    /// </summary>
    protected static System.Action OpenPttWindowEvent
    {
        set
        {
            if (_openPttWindowEvent != null) EventManager.OpenPttWindowEvent -= _openPttWindowEvent;
            if (value != null) EventManager.OpenPttWindowEvent += value;
            _openPttWindowEvent = value;
        }
    }



    /// <summary>
    /// When EventManager raises OpenPttWindowEvent, UnScribe runs and this instance drops all three
    /// subscriptions. UpdateTable uses +=, so calling Subscribe twice without UnScribe attaches
    /// UpdateTableValues twice. A single UpdateTable invocation would then toggle the header twice
    /// and leave it unchanged.
    /// </summary>
    void Subscribe()
    {
        OpenPttWindowEvent = UnScribe;
        UpdateTable += UpdateTableValues;
        // A language change rebuilds the table, so row texts are read again from
        // Localize.CurrentLanguage.
        UpdateLanguage = SetLanguageTittle;
    }

    /// <summary>
    /// Same replace-then-store pattern as OpenPttWindowEvent, for EventManager.UpdateLanguage.
    /// </summary>
    protected static System.Action UpdateLanguage
    {
        set
        {
            if (_updateLanguage != null)
                EventManager.UpdateLanguage -= _updateLanguage;
            if (value != null) EventManager.UpdateLanguage += value;
            _updateLanguage = value;
        }
    }

    /// <summary>
    /// Because the two properties are static, setting them to null removes whichever handler is
    /// currently stored, even one assigned later by another instance.
    /// </summary>
    void UnScribe()
    {
        OpenPttWindowEvent = null;
        UpdateTable -= UpdateTableValues;
        UpdateLanguage = null;
    }


    /// <summary>
    /// The base version only rebuilds the table. Every builder reads its texts from
    /// Localize.CurrentLanguage at build time, so a rebuild is enough to show a new language.
    /// </summary>
    protected virtual void SetLanguageTittle()
    {
        CreateTable();
    }



    protected virtual void SetTableParam()
    {

    }


    /// <summary>
    /// Rebuild point called after every header toggle and language change. The base version does
    /// nothing; a subclass assembles its rows from the section builders below.
    /// </summary>
    protected virtual void CreateTable()
    {

    }

    #endregion

    #region settings table

    /// <summary>
    /// Background-mode rows for the battery section. The base version returns none.
    /// </summary>
    protected virtual List<TypeElementSettingsInfo> WorkOnBackgroundMode()
    {
        return new List<TypeElementSettingsInfo>();
    }

    /// <summary>
    /// Emits nothing while Audio is collapsed. When Audio is expanded, it emits the codec
    /// subsection, then the filter subsection, then three tone switches at Level_2 indentation, in
    /// that fixed order.
    /// </summary>
    protected virtual List<TypeElementSettingsInfo> AudioElements()
    {
        List<TypeElementSettingsInfo> result = new List<TypeElementSettingsInfo>();
        if (!ActiveSettings.Contains(SwitchElemetnHeader.Audio)) return result;

        result.AddRange(AudioCodecs());
        result.AddRange(AudioFilters());

        // Each row's CurrentSwitchElemetn names the ValueSetting case that holds the switch's
        // state. HeaderType ties the row to the section it belongs to.
        result.Add(new TypeElementSettingsInfo()
        {
            CurrentElement = TypeElementInput.Switch,
            HeaderType = SwitchElemetnHeader.Audio,
            OffsetItem = OffsetLevelType.Level_2,
            CurrentSwitchElemetn = SwitchElemetnName.AudioTalkTone,
            ElementText = Localize.CurrentLanguage.SettingsList_TalkPermitTone,
            DetailText = Localize.CurrentLanguage.SettingsList_EnableDisabletalkPermitTone
        });

        result.Add(new TypeElementSettingsInfo()
        {
            CurrentElement = TypeElementInput.Switch,
            HeaderType = SwitchElemetnHeader.Audio,
            OffsetItem = OffsetLevelType.Level_2,
            CurrentSwitchElemetn = SwitchElemetnName.InputTalkTone,
            ElementText = Localize.CurrentLanguage.SettingsList_IncomingTalkTone,
            DetailText = Localize.CurrentLanguage.SettingsList_EnableDisableIncomingTalkTone
        });

        result.Add(new TypeElementSettingsInfo()
        {
            CurrentElement = TypeElementInput.Switch,
            HeaderType = SwitchElemetnHeader.Audio,
            OffsetItem = OffsetLevelType.Level_2,
            CurrentSwitchElemetn = SwitchElemetnName.OutgoingTransmissionTone,
            ElementText = Localize.CurrentLanguage.SettingsList_OutgoingTransmissionTone,
            DetailText = Localize.CurrentLanguage.SettingsList_EnableDisableOutgoingTransmissionTone
        });

        return result;
    }

    /// <summary>
    /// Emits nothing while BatterySaving is collapsed. When it is expanded, it emits the
    /// location-mode rows, the background-mode rows, then a brightness switch. The brightness
    /// switch reads as off whenever WriteSettingState is false.
    /// </summary>
    protected List<TypeElementSettingsInfo> BatterySavingElements()
    {
        List<TypeElementSettingsInfo> result = new List<TypeElementSettingsInfo>();
        if (!ActiveSettings.Contains(SwitchElemetnHeader.BatterySaving)) return result;

        result.AddRange(LocationMode());
        result.AddRange(WorkOnBackgroundMode());

        result.Add(new TypeElementSettingsInfo()
        {
            CurrentElement = TypeElementInput.Switch,
            HeaderType = SwitchElemetnHeader.BatterySaving,
            OffsetItem = OffsetLevelType.Level_2,
            CurrentSwitchElemetn = SwitchElemetnName.Brightness,
            ElementText = Localize.CurrentLanguage.SettingsList_BrightnessSaving,
            DetailText = Localize.CurrentLanguage.SettingsList_BrightnessSavingDETAIL
        });

        return result;
    }

    /// <summary>
    /// Emits nothing while Messages is collapsed. When it is expanded, it emits four subsections in
    /// this order: amount, image quality, image size and video quality. Each subsection always
    /// contributes its description row and adds its radios only when expanded. The compression
    /// switch comes last.
    /// </summary>
    protected List<TypeElementSettingsInfo> MessagesElements()
    {
        List<TypeElementSettingsInfo> result = new List<TypeElementSettingsInfo>();
        if (!ActiveSettings.Contains(SwitchElemetnHeader.Messages)) return result;


        result.AddRange(MessagesAmount());
        result.AddRange(MessagesImageQuality());
        result.AddRange(MessagesImageSize());
        result.AddRange(MessagesVideoQuality());

        result.Add(new TypeElementSettingsInfo()
        {
            CurrentElement = TypeElementInput.Switch,
            HeaderType = SwitchElemetnHeader.Messages,
            CurrentSwitchElemetn = SwitchElemetnName.AlwaysCompression,
            CurrentOpenWindow = TypeWindowSettings.None,
            OffsetItem = OffsetLevelType.Level_2,
            ElementText = Localize.CurrentLanguage.SettingsList_AlwaysCompression,
            DetailText = Localize.CurrentLanguage.SettingsList_AlwaysCompressionDetail
        });

        return result;
    }

    /// <summary>
    /// Screen-orientation rows. The base version returns none.
    /// </summary>
    protected virtual List<TypeElementSettingsInfo> ScreenMode()
    {
        return new List<TypeElementSettingsInfo>();
    }

    /// <summary>
    /// Always emits one description row, so the subsection title stays visible while it is
    /// collapsed. The two radios follow only when ContactsMode is expanded. Which radio is on comes
    /// from ValueSetting comparing GetSetContactsMode with PTT or Messages.
    /// </summary>
    protected virtual List<TypeElementSettingsInfo> ContactMode()
    {

        List<TypeElementSettingsInfo> result = new List<TypeElementSettingsInfo>();

        result.Add(new TypeElementSettingsInfo()
        {
            CurrentElement = TypeElementInput.None,
            HeaderType = SwitchElemetnHeader.ContactsMode,
            Header = false,
            Description = true,
            CurrentOpenWindow = TypeWindowSettings.None,
            CurrentSwitchElemetn = SwitchElemetnName.None,
            ElementText = Localize.CurrentLanguage.SettingsList_ContactMode,
            DetailText = Localize.CurrentLanguage.SettingsList_ContactModeDetail
        });

        // The early return comes after the description row, so a collapsed subsection still shows
        // its title.
        if (!ActiveSettings.Contains(SwitchElemetnHeader.ContactsMode)) return result;

        result.Add(new TypeElementSettingsInfo()
        {
            CurrentElement = TypeElementInput.Radio,
            HeaderType = SwitchElemetnHeader.ContactsMode,
            CurrentSwitchElemetn = SwitchElemetnName.ContactsModePtt,
            CurrentOpenWindow = TypeWindowSettings.ContactModeType,
            ElementText = Localize.CurrentLanguage.SettingsList_ContactModePTT,
            DetailText = Localize.CurrentLanguage.SettingsList_ContactModePTTDetail
        });
        result.Add(new TypeElementSettingsInfo()
        {
            CurrentElement = TypeElementInput.Radio,
            HeaderType = SwitchElemetnHeader.ContactsMode,
            CurrentSwitchElemetn = SwitchElemetnName.ContactsModeMessage,
            CurrentOpenWindow = TypeWindowSettings.ContactModeType,
            ElementText = Localize.CurrentLanguage.SettingsList_ContactModeMessage,
            DetailText = Localize.CurrentLanguage.SettingsList_ContactModeMessagDetail
        });

        return result;
    }

    /// <summary>
    /// A description row plus, when the subsection is expanded, five radios with literal percentage
    /// labels that share one localized detail text. Only one radio reads as on, because each one
    /// compares against the single GetSetMessagesImageQuality value.
    /// </summary>
    protected List<TypeElementSettingsInfo> MessagesImageQuality()
    {
        List<TypeElementSettingsInfo> result = new List<TypeElementSettingsInfo>();

        result.Add(new TypeElementSettingsInfo()
        {
            CurrentElement = TypeElementInput.None,
            HeaderType = SwitchElemetnHeader.MessagesImageQuality,
            Header = false,
            Description = true,
            CurrentOpenWindow = TypeWindowSettings.None,
            CurrentSwitchElemetn = SwitchElemetnName.None,
            ElementText = Localize.CurrentLanguage.SettingsList_MessageImageQuality,
            DetailText = Localize.CurrentLanguage.SettingsList_MessageImageQualityDetail
        });

        if (!ActiveSettings.Contains(SwitchElemetnHeader.MessagesImageQuality)) return result;


        result.Add(new TypeElementSettingsInfo()
        {
            CurrentElement = TypeElementInput.Radio,
            HeaderType = SwitchElemetnHeader.MessagesImageQuality,
            CurrentSwitchElemetn = SwitchElemetnName.Quality100,
            CurrentOpenWindow = TypeWindowSettings.MessagesImageQuality,
            ElementText = "100%",
            DetailText = Localize.CurrentLanguage.SettingsList_ImageQualityInfo
        });
        result.Add(new TypeElementSettingsInfo()
        {
            CurrentElement = TypeElementInput.Radio,
            HeaderType = SwitchElemetnHeader.MessagesImageQuality,
            CurrentSwitchElemetn = SwitchElemetnName.Quality90,
            CurrentOpenWindow = TypeWindowSettings.MessagesImageQuality,
            ElementText = "90%",
            DetailText = Localize.CurrentLanguage.SettingsList_ImageQualityInfo
        });
        result.Add(new TypeElementSettingsInfo()
        {
            CurrentElement = TypeElementInput.Radio,
            HeaderType = SwitchElemetnHeader.MessagesImageQuality,
            CurrentSwitchElemetn = SwitchElemetnName.Quality70,
            CurrentOpenWindow = TypeWindowSettings.MessagesImageQuality,
            ElementText = "70%",
            DetailText = Localize.CurrentLanguage.SettingsList_ImageQualityInfo
        });

        result.Add(new TypeElementSettingsInfo()
        {
            CurrentElement = TypeElementInput.Radio,
            HeaderType = SwitchElemetnHeader.MessagesImageQuality,
            CurrentSwitchElemetn = SwitchElemetnName.Quality50,
            CurrentOpenWindow = TypeWindowSettings.MessagesImageQuality,
            ElementText = "50%",
            DetailText = Localize.CurrentLanguage.SettingsList_ImageQualityInfo
        });

        result.Add(new TypeElementSettingsInfo()
        {
            CurrentElement = TypeElementInput.Radio,
            HeaderType = SwitchElemetnHeader.MessagesImageQuality,
            CurrentSwitchElemetn = SwitchElemetnName.Quality30,
            CurrentOpenWindow = TypeWindowSettings.MessagesImageQuality,
            ElementText = "30%",
            DetailText = Localize.CurrentLanguage.SettingsList_ImageQualityInfo
        });


        return result;
    }

    /// <summary>
    /// Six mutually exclusive radios: three named levels and three resolutions. All of them compare
    /// against the one GetSetMessagesVideoQuality value, whose getter falls back to the integer 2
    /// when nothing is stored.
    /// </summary>
    protected virtual List<TypeElementSettingsInfo> MessagesVideoQuality()
    {
        List<TypeElementSettingsInfo> result = new List<TypeElementSettingsInfo>();
        result.Add(new TypeElementSettingsInfo()
        {
            CurrentElement = TypeElementInput.None,
            HeaderType = SwitchElemetnHeader.MessagesVideoQuality,
            Header = false,
            Description = true,
            CurrentOpenWindow = TypeWindowSettings.None,
            CurrentSwitchElemetn = SwitchElemetnName.None,
            ElementText = Localize.CurrentLanguage.SettingsList_MessageVideoQuality,
            DetailText = Localize.CurrentLanguage.SettingsList_MessageVideoQualityDetail
        });
        if (!ActiveSettings.Contains(SwitchElemetnHeader.MessagesVideoQuality)) return result;

        result.Add(new TypeElementSettingsInfo()
        {
            CurrentElement = TypeElementInput.Radio,
            HeaderType = SwitchElemetnHeader.MessagesVideoQuality,
            CurrentSwitchElemetn = SwitchElemetnName.VideoHight,
            CurrentOpenWindow = TypeWindowSettings.MessagesVideoQuality,
            ElementText = "High",
            DetailText = Localize.CurrentLanguage.SettingsList_VideoQualityInfo
        });
        result.Add(new TypeElementSettingsInfo()
        {
            CurrentElement = TypeElementInput.Radio,
            HeaderType = SwitchElemetnHeader.MessagesVideoQuality,
            CurrentSwitchElemetn = SwitchElemetnName.VideoMedium,
            CurrentOpenWindow = TypeWindowSettings.MessagesVideoQuality,
            ElementText = "Medium",
            DetailText = Localize.CurrentLanguage.SettingsList_VideoQualityInfo
        });
        result.Add(new TypeElementSettingsInfo()
        {
            CurrentElement = TypeElementInput.Radio,
            HeaderType = SwitchElemetnHeader.MessagesVideoQuality,
            CurrentSwitchElemetn = SwitchElemetnName.VideoLow,
            CurrentOpenWindow = TypeWindowSettings.MessagesVideoQuality,
            ElementText = "Low",
            DetailText = Localize.CurrentLanguage.SettingsList_VideoQualityInfo
        });

        result.Add(new TypeElementSettingsInfo()
        {
            CurrentElement = TypeElementInput.Radio,
            HeaderType = SwitchElemetnHeader.MessagesVideoQuality,
            CurrentSwitchElemetn = SwitchElemetnName.Video1280x720,
            CurrentOpenWindow = TypeWindowSettings.MessagesVideoQuality,
            ElementText = "1280x720",
            DetailText = Localize.CurrentLanguage.SettingsList_VideoQualityInfo
        });
        result.Add(new TypeElementSettingsInfo()
        {
            CurrentElement = TypeElementInput.Radio,
            HeaderType = SwitchElemetnHeader.MessagesVideoQuality,
            CurrentSwitchElemetn = SwitchElemetnName.Video960x540,
            CurrentOpenWindow = TypeWindowSettings.MessagesVideoQuality,
            ElementText = "960x540",
            DetailText = Localize.CurrentLanguage.SettingsList_VideoQualityInfo
        });
        result.Add(new TypeElementSettingsInfo()
        {
            CurrentElement = TypeElementInput.Radio,
            HeaderType = SwitchElemetnHeader.MessagesVideoQuality,
            CurrentSwitchElemetn = SwitchElemetnName.Video640x480,
            CurrentOpenWindow = TypeWindowSettings.MessagesVideoQuality,
            ElementText = "640x480",
            DetailText = Localize.CurrentLanguage.SettingsList_VideoQualityInfo
        });

        return result;
    }

    /// <summary>
    /// Five image-size radios follow the description row when the subsection is expanded. The
    /// selection is whatever GetSetMessagesImageSize holds, which is the integer 3 when storage has
    /// no value or holds 0.
    /// </summary>
    protected List<TypeElementSettingsInfo> MessagesImageSize()
    {
        List<TypeElementSettingsInfo> result = new List<TypeElementSettingsInfo>();
        result.Add(new TypeElementSettingsInfo()
        {
            CurrentElement = TypeElementInput.None,
            HeaderType = SwitchElemetnHeader.MessagesImageSize,
            Header = false,
            Description = true,
            CurrentOpenWindow = TypeWindowSettings.None,
            CurrentSwitchElemetn = SwitchElemetnName.None,
            ElementText = Localize.CurrentLanguage.SettingsList_MessageImageSize,
            DetailText = Localize.CurrentLanguage.SettingsList_MessageImageSizeDetail
        });
        if (!ActiveSettings.Contains(SwitchElemetnHeader.MessagesImageSize)) return result;

        result.Add(new TypeElementSettingsInfo()
        {
            CurrentElement = TypeElementInput.Radio,
            HeaderType = SwitchElemetnHeader.MessagesImageSize,
            CurrentSwitchElemetn = SwitchElemetnName.SizeOriginal,
            CurrentOpenWindow = TypeWindowSettings.MessagesImageSize,
            ElementText = "Original",
            DetailText = Localize.CurrentLanguage.SettingsList_ImageSizeInfo
        });
        result.Add(new TypeElementSettingsInfo()
        {
            CurrentElement = TypeElementInput.Radio,
            HeaderType = SwitchElemetnHeader.MessagesImageSize,
            CurrentSwitchElemetn = SwitchElemetnName.Size2KUHD,
            CurrentOpenWindow = TypeWindowSettings.MessagesImageSize,
            ElementText = "2K UHD",
            DetailText = Localize.CurrentLanguage.SettingsList_ImageSizeInfo
        });

        result.Add(new TypeElementSettingsInfo()
        {
            CurrentElement = TypeElementInput.Radio,
            HeaderType = SwitchElemetnHeader.MessagesImageSize,
            CurrentSwitchElemetn = SwitchElemetnName.SizeFullHD,
            CurrentOpenWindow = TypeWindowSettings.MessagesImageSize,
            ElementText = "Full HD",
            DetailText = Localize.CurrentLanguage.SettingsList_ImageSizeInfo
        });
        result.Add(new TypeElementSettingsInfo()
        {
            CurrentElement = TypeElementInput.Radio,
            HeaderType = SwitchElemetnHeader.MessagesImageSize,
            CurrentSwitchElemetn = SwitchElemetnName.SizeHD,
            CurrentOpenWindow = TypeWindowSettings.MessagesImageSize,
            ElementText = "HD",
            DetailText = Localize.CurrentLanguage.SettingsList_ImageSizeInfo
        });
        result.Add(new TypeElementSettingsInfo()
        {
            CurrentElement = TypeElementInput.Radio,
            HeaderType = SwitchElemetnHeader.MessagesImageSize,
            CurrentSwitchElemetn = SwitchElemetnName.SizeQHD,
            CurrentOpenWindow = TypeWindowSettings.MessagesImageSize,
            ElementText = "QHD",
            DetailText = Localize.CurrentLanguage.SettingsList_ImageSizeInfo
        });

        return result;
    }

    /// <summary>
    /// Labels are the count plus a localized unit, for example "300 " followed by the item text.
    /// The count in the label is independent of the enum member attached to the row.
    /// </summary>
    private List<TypeElementSettingsInfo> MessagesAmount()
    {
        List<TypeElementSettingsInfo> result = new List<TypeElementSettingsInfo>();

        result.Add(new TypeElementSettingsInfo()
        {
            CurrentElement = TypeElementInput.None,
            HeaderType = SwitchElemetnHeader.MessagesAmount,
            Header = false,
            Description = true,
            CurrentOpenWindow = TypeWindowSettings.MessagesType,
            CurrentSwitchElemetn = SwitchElemetnName.None,
            ElementText = Localize.CurrentLanguage.SettingsList_MessageAmount,
            DetailText = Localize.CurrentLanguage.SettingsList_MessageAmountDetail
        });
        if (!ActiveSettings.Contains(SwitchElemetnHeader.MessagesAmount)) return result;

        result.Add(new TypeElementSettingsInfo()
        {
            CurrentElement = TypeElementInput.Radio,
            HeaderType = SwitchElemetnHeader.MessagesAmount,
            CurrentSwitchElemetn = SwitchElemetnName.MessagesAmount_50,
            CurrentOpenWindow = TypeWindowSettings.MessagesType,
            ElementText = "50 " + Localize.CurrentLanguage.SettingsList_MessageAmountItem,
            DetailText = Localize.CurrentLanguage.SettingsList_MessageAmountItemDetail
        });
        result.Add(new TypeElementSettingsInfo()
        {
            CurrentElement = TypeElementInput.Radio,
            HeaderType = SwitchElemetnHeader.MessagesAmount,
            CurrentSwitchElemetn = SwitchElemetnName.MessagesAmount_100,
            CurrentOpenWindow = TypeWindowSettings.MessagesType,
            ElementText = "100 " + Localize.CurrentLanguage.SettingsList_MessageAmountItem,
            DetailText = Localize.CurrentLanguage.SettingsList_MessageAmountItemDetail
        });
        result.Add(new TypeElementSettingsInfo()
        {
            CurrentElement = TypeElementInput.Radio,
            HeaderType = SwitchElemetnHeader.MessagesAmount,
            CurrentSwitchElemetn = SwitchElemetnName.MessagesAmount_300,
            CurrentOpenWindow = TypeWindowSettings.MessagesType,
            ElementText = "300 " + Localize.CurrentLanguage.SettingsList_MessageAmountItem,
            DetailText = Localize.CurrentLanguage.SettingsList_MessageAmountItemDetail
        });

        result.Add(new TypeElementSettingsInfo()
        {
            CurrentElement = TypeElementInput.Radio,
            HeaderType = SwitchElemetnHeader.MessagesAmount,
            CurrentSwitchElemetn = SwitchElemetnName.MessagesAmount_500,
            CurrentOpenWindow = TypeWindowSettings.MessagesType,
            ElementText = "500 " + Localize.CurrentLanguage.SettingsList_MessageAmountItem,
            DetailText = Localize.CurrentLanguage.SettingsList_MessageAmountItemDetail
        });
        result.Add(new TypeElementSettingsInfo()
        {
            CurrentElement = TypeElementInput.Radio,
            HeaderType = SwitchElemetnHeader.MessagesAmount,
            CurrentSwitchElemetn = SwitchElemetnName.MessagesAmount_1000,
            CurrentOpenWindow = TypeWindowSettings.MessagesType,
            ElementText = "1000 " + Localize.CurrentLanguage.SettingsList_MessageAmountItem,
            DetailText = Localize.CurrentLanguage.SettingsList_MessageAmountItemDetail
        });

        return result;
    }

    /// <summary>
    /// A description row plus three radios when expanded. These radios write GetSetLocationModeType
    /// directly and raise no change event.
    /// </summary>
    List<TypeElementSettingsInfo> LocationMode()
    {
        List<TypeElementSettingsInfo> result = new List<TypeElementSettingsInfo>();

        result.Add(new TypeElementSettingsInfo()
        {
            CurrentElement = TypeElementInput.None,
            HeaderType = SwitchElemetnHeader.LocationMode,
            Header = false,
            Description = true,
            CurrentOpenWindow = TypeWindowSettings.LocationType,
            CurrentSwitchElemetn = SwitchElemetnName.None,
            ElementText = Localize.CurrentLanguage.SettingsList_LOCATIONMODE,
            DetailText = Localize.CurrentLanguage.SettingsList_LOCATIONMODEDETAIL
        });
        if (!ActiveSettings.Contains(SwitchElemetnHeader.LocationMode)) return result;

        result.Add(new TypeElementSettingsInfo()
        {
            CurrentElement = TypeElementInput.Radio,
            HeaderType = SwitchElemetnHeader.LocationMode,
            CurrentSwitchElemetn = SwitchElemetnName.LocationGPSWifiMobile,
            CurrentOpenWindow = TypeWindowSettings.LocationType,
            ElementText = Localize.CurrentLanguage.SettingsList_HighAccuracy,
            DetailText = Localize.CurrentLanguage.SettingsList_HighAccuracyDetail
        });
        result.Add(new TypeElementSettingsInfo()
        {
            CurrentElement = TypeElementInput.Radio,
            HeaderType = SwitchElemetnHeader.LocationMode,
            CurrentSwitchElemetn = SwitchElemetnName.LocationWifiMobile,
            CurrentOpenWindow = TypeWindowSettings.LocationType,
            ElementText = Localize.CurrentLanguage.SettingsList_PowerSaving,
            DetailText = Localize.CurrentLanguage.SettingsList_PowerSavingDetail
        });
        result.Add(new TypeElementSettingsInfo()
        {
            CurrentElement = TypeElementInput.Radio,
            HeaderType = SwitchElemetnHeader.LocationMode,
            CurrentSwitchElemetn = SwitchElemetnName.LocationMobile,
            CurrentOpenWindow = TypeWindowSettings.LocationType,
            ElementText = Localize.CurrentLanguage.SettingsList_NOGPS,
            DetailText = Localize.CurrentLanguage.SettingsList_NoGPSDetail
        });

        return result;
    }

    /// <summary>
    /// Always emits a real header row (Header true, empty detail). The four log switches follow
    /// only when Logs is expanded.
    /// </summary>
    protected List<TypeElementSettingsInfo> LogsElements()
    {
        List<TypeElementSettingsInfo> result = new List<TypeElementSettingsInfo>();

        result.Add(new TypeElementSettingsInfo()
        {
            Header = true,
            Description = false,
            HeaderType = SwitchElemetnHeader.Logs,
            ElementText = Localize.CurrentLanguage.SettingsList_Logs,
            DetailText = "",
            CurrentOpenWindow = TypeWindowSettings.None,
            CurrentSwitchElemetn = SwitchElemetnName.None
        });

        if (!ActiveSettings.Contains(SwitchElemetnHeader.Logs)) return result;

        result.Add(new TypeElementSettingsInfo()
        {
            CurrentOpenWindow = TypeWindowSettings.Logs,
            CurrentElement = TypeElementInput.Switch,
            HeaderType = SwitchElemetnHeader.Logs,
            CurrentSwitchElemetn = SwitchElemetnName.LogRecvSignaling,
            ElementText = Localize.CurrentLanguage.SettingsList_LogMessageRecv,
            DetailText = Localize.CurrentLanguage.SettingsList_LogMessageRecvDetaile
        });
        result.Add(new TypeElementSettingsInfo()
        {
            CurrentOpenWindow = TypeWindowSettings.Logs,
            CurrentElement = TypeElementInput.Switch,
            HeaderType = SwitchElemetnHeader.Logs,
            CurrentSwitchElemetn = SwitchElemetnName.LogSendSignaling,
            ElementText = Localize.CurrentLanguage.SettingsList_LogMessageSend,
            DetailText = Localize.CurrentLanguage.SettingsList_LogMessageSendDetaile
        });

        result.Add(new TypeElementSettingsInfo()
        {
            CurrentOpenWindow = TypeWindowSettings.Logs,
            CurrentElement = TypeElementInput.Switch,
            HeaderType = SwitchElemetnHeader.Logs,
            CurrentSwitchElemetn = SwitchElemetnName.LogDiagnostic,
            ElementText = Localize.CurrentLanguage.SettingsList_LogDiagnostic,
            DetailText = Localize.CurrentLanguage.SettingsList_LogDiagnosticDetaile
        });
        result.Add(new TypeElementSettingsInfo()
        {
            CurrentOpenWindow = TypeWindowSettings.Logs,
            CurrentElement = TypeElementInput.Switch,
            HeaderType = SwitchElemetnHeader.Logs,
            CurrentSwitchElemetn = SwitchElemetnName.LogError,
            ElementText = Localize.CurrentLanguage.SettingsList_LogError,
            DetailText = Localize.CurrentLanguage.SettingsList_LogErrorDetaile
        });

        return result;
    }


    /// <summary>
    /// Always emits the header row, then delegates the switches to PttButtons when expanded.
    /// </summary>
    protected List<TypeElementSettingsInfo> PttElements()
    {
        List<TypeElementSettingsInfo> result = new List<TypeElementSettingsInfo>();

        result.Add(new TypeElementSettingsInfo()
        {
            Header = true,
            Description = false,
            HeaderType = SwitchElemetnHeader.PttButtons,
            ElementText = Localize.CurrentLanguage.HardweareButtons,
            DetailText = "",
            CurrentOpenWindow = TypeWindowSettings.None,
            CurrentSwitchElemetn = SwitchElemetnName.None
        });

        if (!ActiveSettings.Contains(SwitchElemetnHeader.PttButtons)) return result;

        result.AddRange(PttButtons());

        return result;
    }

    /// <summary>
    /// Checks the expansion itself as well, so it can be called on its own and still return nothing
    /// while the section is collapsed.
    /// </summary>
    protected List<TypeElementSettingsInfo> PttButtons()
    {
        List<TypeElementSettingsInfo> result = new List<TypeElementSettingsInfo>();

        if (!ActiveSettings.Contains(SwitchElemetnHeader.PttButtons)) return result;

        result.Add(new TypeElementSettingsInfo()
        {
            CurrentOpenWindow = TypeWindowSettings.Ptt,
            CurrentElement = TypeElementInput.Switch,
            HeaderType = SwitchElemetnHeader.PttButtons,
            CurrentSwitchElemetn = SwitchElemetnName.HardweareVolume,
            ElementText = Localize.CurrentLanguage.SettingsList_HardweareVolume,
            DetailText = Localize.CurrentLanguage.SettingsList_HardweareVolumeDetaile
        });
        result.Add(new TypeElementSettingsInfo()
        {
            CurrentOpenWindow = TypeWindowSettings.Ptt,
            CurrentElement = TypeElementInput.Switch,
            HeaderType = SwitchElemetnHeader.PttButtons,
            CurrentSwitchElemetn = SwitchElemetnName.HardweareButtonPTT,
            ElementText = Localize.CurrentLanguage.SettingsList_HardwearExternal,
            DetailText = Localize.CurrentLanguage.SettingsList_HardwearExternalDetaile
        });


        return result;
    }

    /// <summary>
    /// Emits nothing while Notifications is collapsed. When it is expanded, it starts with the
    /// push-notification rows and then adds switches. Flash and vibrate rows appear only if the
    /// device reports the capability; the base properties report both as present.
    /// </summary>
    protected List<TypeElementSettingsInfo> NotificationsElements()
    {
        List<TypeElementSettingsInfo> result = new List<TypeElementSettingsInfo>();
        if (!ActiveSettings.Contains(SwitchElemetnHeader.Notifications)) return result;

        result.AddRange(PushNotification());

        if (HasFlash)
        {
            result.Add(new TypeElementSettingsInfo()
            {
                CurrentElement = TypeElementInput.Switch,
                HeaderType = SwitchElemetnHeader.Notifications,
                OffsetItem = OffsetLevelType.Level_2,
                CurrentSwitchElemetn = SwitchElemetnName.Flashing,
                ElementText = Localize.CurrentLanguage.SettingsList_FlashBlinking,
                DetailText = Localize.CurrentLanguage.SettingsList_EnableDisableFlashBlinking
            });
        }


        if (HasVibrate)
        {
            result.Add(new TypeElementSettingsInfo()
            {
                CurrentElement = TypeElementInput.Switch,
                HeaderType = SwitchElemetnHeader.Notifications,
                CurrentSwitchElemetn = SwitchElemetnName.Vibrate,
                OffsetItem = OffsetLevelType.Level_2,
                ElementText = Localize.CurrentLanguage.SettingsList_Vibrate,
                DetailText = Localize.CurrentLanguage.SettingsList_EnableDisableVibrate
            });
        }

        result.Add(new TypeElementSettingsInfo()
        {
            CurrentElement = TypeElementInput.Switch,
            HeaderType = SwitchElemetnHeader.Notifications,
            CurrentSwitchElemetn = SwitchElemetnName.SilentModeNotification,
            OffsetItem = OffsetLevelType.Level_2,
            ElementText = Localize.CurrentLanguage.SettingsList_SilentMode,
            DetailText = Localize.CurrentLanguage.SettingsList_EnableDisableAllSoundNotifications
        });

        result.Add(new TypeElementSettingsInfo()
        {
            CurrentElement = TypeElementInput.Switch,
            HeaderType = SwitchElemetnHeader.Notifications,
            CurrentSwitchElemetn = SwitchElemetnName.JobStatus,
            OffsetItem = OffsetLevelType.Level_2,
            ElementText = Localize.CurrentLanguage.SettingsList_JobStatusConfirmation,
            DetailText = Localize.CurrentLanguage.SettingsList_ShowJobStatusUpdateConfirmations
        });

        result.Add(new TypeElementSettingsInfo()
        {
            CurrentElement = TypeElementInput.Switch,
            HeaderType = SwitchElemetnHeader.Notifications,
            CurrentSwitchElemetn = SwitchElemetnName.ToastNotification,
            OffsetItem = OffsetLevelType.Level_2,
            ElementText = Localize.CurrentLanguage.SettingsList_GroupPTTNotification,
            DetailText = Localize.CurrentLanguage.SettingsList_GroupPTTNotificationDetail
        });

        return result;
    }

    /// <summary>
    /// The base version always returns an empty list, whatever the expansion state.
    /// </summary>
    protected virtual List<TypeElementSettingsInfo> MapType()
    {
        List<TypeElementSettingsInfo> result = new List<TypeElementSettingsInfo>();
        ActiveSettings.Contains(SwitchElemetnHeader.MapsElements);

        return result;
    }

    /// <summary>
    /// Always emits the filter description row. The five filter switches follow only when Filters
    /// is expanded.
    /// </summary>
    List<TypeElementSettingsInfo> AudioFilters()
    {
        List<TypeElementSettingsInfo> result = new List<TypeElementSettingsInfo>();
        result.Add(new TypeElementSettingsInfo()
        {
            CurrentElement = TypeElementInput.None,
            HeaderType = SwitchElemetnHeader.Filters,
            Header = false,
            Description = true,
            CurrentOpenWindow = TypeWindowSettings.None,
            CurrentSwitchElemetn = SwitchElemetnName.None,
            ElementText = Localize.CurrentLanguage.SettingsList_FILTERS,
            DetailText = Localize.CurrentLanguage.SettingsList_FILTERSText
        });
        if (!ActiveSettings.Contains(SwitchElemetnHeader.Filters)) return result;

        result.Add(new TypeElementSettingsInfo()
        {
            CurrentElement = TypeElementInput.Switch,
            HeaderType = SwitchElemetnHeader.Filters,
            CurrentSwitchElemetn = SwitchElemetnName.AudioFilterAcousticEchoCancellation_AEC,
            ElementText = Localize.CurrentLanguage.SettingsList_AEC,
            DetailText = Localize.CurrentLanguage.SettingsList_AECText
        });
        result.Add(new TypeElementSettingsInfo()
        {
            CurrentElement = TypeElementInput.Switch,
            HeaderType = SwitchElemetnHeader.Filters,
            CurrentSwitchElemetn = SwitchElemetnName.AudioFilterVoiceActivityDetection_VAD,
            ElementText = Localize.CurrentLanguage.SettingsList_VAD,
            DetailText = Localize.CurrentLanguage.SettingsList_VADText
        });
        result.Add(new TypeElementSettingsInfo()
        {
            CurrentElement = TypeElementInput.Switch,
            HeaderType = SwitchElemetnHeader.Filters,
            CurrentSwitchElemetn = SwitchElemetnName.AudioNoiseSuppression_ANS,
            ElementText = Localize.CurrentLanguage.SettingsList_ANS,
            DetailText = Localize.CurrentLanguage.SettingsList_ANSText
        });
        result.Add(new TypeElementSettingsInfo()
        {
            CurrentElement = TypeElementInput.Switch,
            HeaderType = SwitchElemetnHeader.Filters,
            CurrentSwitchElemetn = SwitchElemetnName.AutomaticGainControl_AGC,
            ElementText = Localize.CurrentLanguage.SettingsList_AGC,
            DetailText = Localize.CurrentLanguage.SettingsList_AGCText
        });
        result.Add(new TypeElementSettingsInfo()
        {
            CurrentElement = TypeElementInput.Switch,
            HeaderType = SwitchElemetnHeader.Filters,
            CurrentSwitchElemetn = SwitchElemetnName.ComfortNoiseGenerator_CNG,
            ElementText = Localize.CurrentLanguage.SettingsList_CNG,
            DetailText = Localize.CurrentLanguage.SettingsList_CNGText
        });


        return result;
    }

    /// <summary>
    /// Push-notification rows for the notifications section. The base version returns none.
    /// </summary>
    protected virtual List<TypeElementSettingsInfo> PushNotification()
    {
        return new List<TypeElementSettingsInfo>();
    }

    /// <summary>
    /// Emits nothing while Appearance is collapsed. When it is expanded, it emits the contact-mode
    /// subsection, a language row of type ImageLanguage, three switches, and finally any
    /// lock-screen rows a subclass supplies.
    /// </summary>
    protected List<TypeElementSettingsInfo> Appearance()
    {
        List<TypeElementSettingsInfo> result = new List<TypeElementSettingsInfo>();
        if (!ActiveSettings.Contains(SwitchElemetnHeader.Appearance)) return result;

        result.AddRange(ContactMode());

        result.Add(new TypeElementSettingsInfo()
        {
            Header = false,
            Description = false,
            HeaderType = SwitchElemetnHeader.Appearance,
            ElementText = Localize.CurrentLanguage.SettingsList_Language,
            DetailText = Localize.CurrentLanguage.SettingsList_LanguageText,
            OffsetItem = OffsetLevelType.Level_2,
            CurrentOpenWindow = TypeWindowSettings.None,
            CurrentSwitchElemetn = SwitchElemetnName.Language,
            CurrentElement = TypeElementInput.ImageLanguage
        });

        result.Add(new TypeElementSettingsInfo()
        {
            CurrentElement = TypeElementInput.Switch,
            HeaderType = SwitchElemetnHeader.Appearance,
            OffsetItem = OffsetLevelType.Level_2,
            CurrentSwitchElemetn = SwitchElemetnName.HideSystemNames,
            ElementText = Localize.CurrentLanguage.SettingsList_HideSystemNames,
            DetailText = Localize.CurrentLanguage.SettingsList_HideSystemNamesText
        });
        result.Add(new TypeElementSettingsInfo()
        {
            CurrentElement = TypeElementInput.Switch,
            HeaderType = SwitchElemetnHeader.Appearance,
            OffsetItem = OffsetLevelType.Level_2,
            CurrentSwitchElemetn = SwitchElemetnName.KeepScreen,
            ElementText = Localize.CurrentLanguage.SettingsList_KeepScreenON,
            DetailText = Localize.CurrentLanguage.SettingsList_KeepScreenONText
        });
        result.Add(new TypeElementSettingsInfo()
        {
            CurrentElement = TypeElementInput.Switch,
            HeaderType = SwitchElemetnHeader.Appearance,
            OffsetItem = OffsetLevelType.Level_2,
            CurrentSwitchElemetn = SwitchElemetnName.HideAlarmButton,
            ElementText = Localize.CurrentLanguage.SettingsList_AlarmButton,
            DetailText = Localize.CurrentLanguage.SettingsList_AlarmButtonText
        });

        List<TypeElementSettingsInfo> lockScrInfo = LockScreenSettings();
        if (lockScrInfo.Count > 0)
        {
            result.AddRange(lockScrInfo);
        }

        return result;
    }

    /// <summary>
    /// Lock-screen rows appended at the end of Appearance. The base version returns none, so
    /// nothing is appended.
    /// </summary>
    protected virtual List<TypeElementSettingsInfo> LockScreenSettings()
    {
        return new List<TypeElementSettingsInfo>();
    }

    /// <summary>
    /// Always emits the codecs description row. When the subsection is expanded, it adds PCMU, PCMA
    /// and G729 unconditionally, then SPEEX_WB, SPEEX and OPUS only when their include flags are
    /// set. Every codec row is marked IsCodec.
    /// </summary>
    protected List<TypeElementSettingsInfo> AudioCodecs()
    {
        List<TypeElementSettingsInfo> result = new List<TypeElementSettingsInfo>();
        result.Add(new TypeElementSettingsInfo()
        {
            CurrentElement = TypeElementInput.None,
            HeaderType = SwitchElemetnHeader.Codecs,
            Header = false,
            Description = true,
            CurrentOpenWindow = TypeWindowSettings.Codecs,
            CurrentSwitchElemetn = SwitchElemetnName.None,
            ElementText = Localize.CurrentLanguage.SettingsList_CODECS,
            DetailText = Localize.CurrentLanguage.SettingsList_CODECSText
        });
        if (!ActiveSettings.Contains(SwitchElemetnHeader.Codecs)) return result;

        // The detail text joins the sample-rate figure, the localized kHz unit, the bitrate figure
        // and the localized kbit/s unit. For example, "8", unit, "  64", unit.
        result.Add(new TypeElementSettingsInfo()
        {
            CurrentElement = TypeElementInput.Switch,
            HeaderType = SwitchElemetnHeader.Codecs,
            CurrentSwitchElemetn = SwitchElemetnName.codec__pcmu,
            ElementText = "PCMU(G.711 μ-Law)",
            IsCodec = true,
            DetailText = "8" + Localize.CurrentLanguage.SettingsList_KHZ + "  64" + Localize.CurrentLanguage.SettingsList_KbitSec
        });

        result.Add(new TypeElementSettingsInfo()
        {
            CurrentElement = TypeElementInput.Switch,
            HeaderType = SwitchElemetnHeader.Codecs,
            CurrentSwitchElemetn = SwitchElemetnName.codec_pcma,
            ElementText = "PCMA(G.711 A-Law)",
            IsCodec = true,
            DetailText = "8" + Localize.CurrentLanguage.SettingsList_KHZ + "  64" + Localize.CurrentLanguage.SettingsList_KbitSec
        });

        result.Add(new TypeElementSettingsInfo()
        {
            CurrentElement = TypeElementInput.Switch,
            HeaderType = SwitchElemetnHeader.Codecs,
            CurrentSwitchElemetn = SwitchElemetnName.codec__g729,
            ElementText = "G729",
            IsCodec = true,
            DetailText = "8" + Localize.CurrentLanguage.SettingsList_KHZ + " 8" + Localize.CurrentLanguage.SettingsList_KbitSec
        });

        // The include flags gate the rows here the same way they gate the ValueSetting reads
        // further down.
        if (_speexWBInclude)
        {
            result.Add(new TypeElementSettingsInfo()
            {
                CurrentElement = TypeElementInput.Switch,
                HeaderType = SwitchElemetnHeader.Codecs,
                CurrentSwitchElemetn = SwitchElemetnName.codecSPEEX_WB,
                ElementText = "SPEEX_WB",
                IsCodec = true,
                DetailText = "8" + Localize.CurrentLanguage.SettingsList_KHZ + "  16" + Localize.CurrentLanguage.SettingsList_KbitSec
            });
        }

        if (_speexInclude)
        {
            result.Add(new TypeElementSettingsInfo()
            {
                CurrentElement = TypeElementInput.Switch,
                HeaderType = SwitchElemetnHeader.Codecs,
                CurrentSwitchElemetn = SwitchElemetnName.codecSPEEX,
                ElementText = "SPEEX",
                IsCodec = true,
                DetailText = "8" + Localize.CurrentLanguage.SettingsList_KHZ + "  8" + Localize.CurrentLanguage.SettingsList_KbitSec
            });
        }

        if (_opusInclude)
        {
            result.Add(new TypeElementSettingsInfo()
            {
                CurrentElement = TypeElementInput.Switch,
                HeaderType = SwitchElemetnHeader.Codecs,
                CurrentSwitchElemetn = SwitchElemetnName.codec__opus,
                ElementText = "OPUS",
                IsCodec = true,
                DetailText = "48" + Localize.CurrentLanguage.SettingsList_KHZ + "  32" + Localize.CurrentLanguage.SettingsList_KbitSec
            });
        }

        return result;
    }

    #endregion

    /// <summary>
    /// Reads a setting when newValue is null. When newValue is given, it writes the setting,
    /// persists it and then returns a fresh read. Side effects happen on reads too: several cases
    /// push their value to AppData, the idle timer or the audio engine on every read.
    /// </summary>
    public bool ValueSetting(SwitchElemetnName element, bool? newValue = null)
    {
        bool result;
        if (newValue == null)
        {
            // Names with no case below, such as Language, read as false.
            result = false;
            switch (element)
            {
                // Every read also copies the value into AppData.DontDist, so the global flag
                // follows the cache even when nothing was written.
                case SwitchElemetnName.DontDist:

                    if (!_dontDist.HasValue) _dontDist = GetValuePrefs(element, defaultValue: false);
                    AppData.DontDist = _dontDist.Value;
                    result = _dontDist.Value;
                    break;

                case SwitchElemetnName.LogDiagnostic:
                    if (!_logDiagnostic.HasValue) _logDiagnostic = GetValuePrefs(element, defaultValue: false);
                    result = _logDiagnostic.Value;
                    break;
                case SwitchElemetnName.LogRecvSignaling:
                    if (!_logRecvSignaling.HasValue) _logRecvSignaling = GetValuePrefs(element, defaultValue: false);
                    result = _logRecvSignaling.Value;
                    break;
                case SwitchElemetnName.LogSendSignaling:
                    if (!_logSendSignaling.HasValue) _logSendSignaling = GetValuePrefs(element, defaultValue: false);
                    result = _logSendSignaling.Value;
                    break;
                case SwitchElemetnName.LogSessionStatistics:
                    if (!_logSessionStatistics.HasValue) _logSessionStatistics = GetValuePrefs(element, defaultValue: false);
                    result = _logSessionStatistics.Value;
                    break;
                case SwitchElemetnName.LogError:
                    if (!_logError.HasValue) _logError = GetValuePrefs(element, defaultValue: false);
                    result = _logError.Value;
                    break;

                case SwitchElemetnName.HardweareVolume:
                    if (!_hardweareVolume.HasValue) _hardweareVolume = GetValuePrefs(element, defaultValue: false);
                    result = _hardweareVolume.Value;
                    break;
                case SwitchElemetnName.HardweareButtonPTT:
                    if (!_hardweareButtonPTT.HasValue) _hardweareButtonPTT = GetValuePrefs(element, defaultValue: false);
                    result = _hardweareButtonPTT.Value;
                    break;

                // The PTT radios have no caches of their own and derive their state from
                // GetSetPTTType. When the type is Hardware, neither of these two reads as on.
                case SwitchElemetnName.HardweareBluetoothVolume:
                    result = GetSetPTTType == PTTTypes.Bluetooth;
                    break;
                case SwitchElemetnName.ScreenVolume:
                    result = GetSetPTTType == PTTTypes.ScreenOnlyPTT;
                    break;
                case SwitchElemetnName.AudioTalkTone:
                    if (!_audioTalkTone.HasValue) _audioTalkTone = GetValuePrefs(element, defaultValue: false);
                    result = _audioTalkTone.Value;
                    break;
                case SwitchElemetnName.BluetoothHeadset:
                    // Unlike most switches, the Bluetooth headset switch defaults to on when
                    // nothing is stored.
                    if (!_bluetoothHeadset.HasValue) _bluetoothHeadset = GetValuePrefs(element, defaultValue: true);
                    result = _bluetoothHeadset.Value;
                    break;

                case SwitchElemetnName.InputTalkTone:
                    if (!_audioIncomingTalkTone.HasValue) _audioIncomingTalkTone = GetValuePrefs(element, defaultValue: false);
                    result = _audioIncomingTalkTone.Value;
                    break;

                case SwitchElemetnName.OutgoingTransmissionTone:
                    if (!_incomingTransmissionTone.HasValue) _incomingTransmissionTone = GetValuePrefs(element, defaultValue: false);
                    result = _incomingTransmissionTone.Value;
                    break;



                // Each filter case passes its value to the engine through Enable* on every read.
                // GetSettings uses this to apply all five filters at startup, and the write path
                // relies on its final read-back to apply a new filter value.
                case SwitchElemetnName.AudioFilterVoiceActivityDetection_VAD:
                    if (!_audioFilterVoiceActivityDetection_VAD.HasValue) _audioFilterVoiceActivityDetection_VAD = GetValuePrefs(element, defaultValue: false);
                    result = _audioFilterVoiceActivityDetection_VAD.Value;
                    EnableVAD(result);
                    break;
                case SwitchElemetnName.AudioFilterAcousticEchoCancellation_AEC:
                    if (!_audioFilterAcousticEchoCancellation_AEC.HasValue) _audioFilterAcousticEchoCancellation_AEC = GetValuePrefs(element, defaultValue: false);
                    result = _audioFilterAcousticEchoCancellation_AEC.Value;
                    EnableAEC(result);
                    break;
                case SwitchElemetnName.ComfortNoiseGenerator_CNG:
                    if (!_comfortNoiseGenerator_CNG.HasValue) _comfortNoiseGenerator_CNG = GetValuePrefs(element, defaultValue: false);
                    result = _comfortNoiseGenerator_CNG.Value;
                    EnableCNG(result);
                    break;
                case SwitchElemetnName.AutomaticGainControl_AGC:
                    // AGC is the only filter that defaults to on.
                    if (!_automaticGainControl_AGC.HasValue) _automaticGainControl_AGC = GetValuePrefs(element, defaultValue: true);
                    result = _automaticGainControl_AGC.Value;
                    EnableAGC(result);
                    break;
                case SwitchElemetnName.AudioNoiseSuppression_ANS:
                    if (!_audioNoiseSuppression_ANS.HasValue) _audioNoiseSuppression_ANS = GetValuePrefs(element, defaultValue: false);
                    result = _audioNoiseSuppression_ANS.Value;
                    EnableANS(result);
                    break;

                // The push-notification switch defaults to off. The three lock-screen switches and
                // the disconnect notification default to on.
                case SwitchElemetnName.IPpushNotification:
                    if (!_IPpushNotification.HasValue) _IPpushNotification = GetValuePrefs(element, defaultValue: false);
                    result = _IPpushNotification.Value;
                    break;
                case SwitchElemetnName.ShowAppOnLockScreen:
                    if (!_ShowAppOnLockScreen.HasValue) _ShowAppOnLockScreen = GetValuePrefs(element, defaultValue: true);
                    result = _ShowAppOnLockScreen.Value;
                    break;
                case SwitchElemetnName.UnlockScreenPTT:
                    if (!_UnlockScreenPTT.HasValue) _UnlockScreenPTT = GetValuePrefs(element, defaultValue: true);
                    result = _UnlockScreenPTT.Value;
                    break;
                case SwitchElemetnName.UnlockScreenAlarm:
                    if (!_UnlockScreenAlarm.HasValue) _UnlockScreenAlarm = GetValuePrefs(element, defaultValue: true);
                    result = _UnlockScreenAlarm.Value;
                    break;
                case SwitchElemetnName.DisconnectPushNotification:
                    if (!_DisconnectPushNotification.HasValue) _DisconnectPushNotification = GetValuePrefs(element, defaultValue: true);
                    result = _DisconnectPushNotification.Value;
                    break;

                // The stored AMR preference is loaded, and a default of 1 is written if none
                // exists. The reported result is then set to false whatever was stored, so
                // SetAudioCodecs never adds AMR or AMR-WB.
                case SwitchElemetnName.codecAMR:
                    if (!_AMR.HasValue) _AMR = GetValuePrefs(element, defaultValue: false);
                    result = _AMR.Value;

                    result = false;
                    break;
                case SwitchElemetnName.codecAMR_WB:
                    if (!_AMR_WB.HasValue) _AMR_WB = GetValuePrefs(element, defaultValue: false);
                    result = _AMR_WB.Value;

                    result = false;
                    break;
                // G729, PCMA, PCMU and OPUS call GetValuePrefs with its default of true, so on a
                // fresh install they read as enabled and 2 is written for each.
                case SwitchElemetnName.codec__g729:
                    if (!_G729.HasValue) _G729 = GetValuePrefs(element);
                    result = _G729.Value;

                    break;
                case SwitchElemetnName.codec_pcma:
                    if (!_PCMA.HasValue) _PCMA = GetValuePrefs(element);
                    result = _PCMA.Value;
                    break;
                case SwitchElemetnName.codec__pcmu:
                    if (!_PCMU.HasValue) _PCMU = GetValuePrefs(element);
                    result = _PCMU.Value;
                    break;
                // The stored SPEEX choice is kept in the cache, but the include flag overrides it.
                // With the flag false, the read is false even if 2 is stored.
                case SwitchElemetnName.codecSPEEX:
                    if (!_SPEEX.HasValue) _SPEEX = GetValuePrefs(element, defaultValue: false);
                    result = _SPEEX.Value;

                    if (!_speexInclude)
                        result = false;
                    break;
                case SwitchElemetnName.codecSPEEX_WB:
                    if (!_SPEEX_WB.HasValue) _SPEEX_WB = GetValuePrefs(element, defaultValue: false);
                    result = _SPEEX_WB.Value;

                    if (!_speexWBInclude)
                        result = false;
                    break;
                case SwitchElemetnName.codec__opus:
                    if (!_OPUS.HasValue) _OPUS = GetValuePrefs(element);
                    result = _OPUS.Value;

                    if (!_opusInclude)
                        result = false;
                    break;


                // The map radios compare against GetSetMapType. With the base getter fixed at
                // Standard, only the Standard radio reads as on.
                case SwitchElemetnName.Hybrid:
                    result = GetSetMapType == MapTypes.Hybrid;
                    break;
                case SwitchElemetnName.HybridFlyover:
                    result = GetSetMapType == MapTypes.HybridFlyover;
                    break;
                case SwitchElemetnName.Standard:
                    result = GetSetMapType == MapTypes.Standard;
                    break;
                case SwitchElemetnName.Satellite:
                    result = GetSetMapType == MapTypes.Satellite;
                    break;
                case SwitchElemetnName.SatelliteFlyover:
                    result = GetSetMapType == MapTypes.SatelliteFlyover;
                    break;
                case SwitchElemetnName.Terrain:
                    result = GetSetMapType == MapTypes.Terrain;
                    break;
                case SwitchElemetnName.Normal:
                    result = GetSetMapType == MapTypes.Normal;
                    break;




                // Exactly one location radio reads as on. Nothing stored means GPSWiFiMobile.
                case SwitchElemetnName.LocationGPSWifiMobile:
                    result = GetSetLocationModeType == LocationModeType.GPSWiFiMobile;
                    break;
                case SwitchElemetnName.LocationWifiMobile:
                    result = GetSetLocationModeType == LocationModeType.WiFiMobile;
                    break;
                case SwitchElemetnName.LocationMobile:
                    result = GetSetLocationModeType == LocationModeType.NoGPS;
                    break;

                // Exactly one background-mode radio reads as on. Nothing stored means Always.
                case SwitchElemetnName.BgModeAlways:
                    result = GetSetBGModeType == BGModeType.Always;
                    break;
                case SwitchElemetnName.BgModePause:
                    result = GetSetBGModeType == BGModeType.Pause;
                    break;
                case SwitchElemetnName.BgModeDestroy:
                    result = GetSetBGModeType == BGModeType.Destroy;
                    break;

                // Amount radios compare against GetSetMessagesAmoint, which falls back to
                // Amount_100 when the stored number is not one of the five counts.
                case SwitchElemetnName.MessagesAmount_50:
                    result = GetSetMessagesAmoint == MessagesAmountType.Amount_50;
                    break;
                case SwitchElemetnName.MessagesAmount_100:
                    result = GetSetMessagesAmoint == MessagesAmountType.Amount_100;
                    break;
                case SwitchElemetnName.MessagesAmount_300:
                    result = GetSetMessagesAmoint == MessagesAmountType.Amount_300;
                    break;
                case SwitchElemetnName.MessagesAmount_500:
                    result = GetSetMessagesAmoint == MessagesAmountType.Amount_500;
                    break;
                case SwitchElemetnName.MessagesAmount_1000:
                    result = GetSetMessagesAmoint == MessagesAmountType.Amount_1000;
                    break;

                // Image-size radios compare against GetSetMessagesImageSize. A stored integer
                // outside the enum's members makes all five read as off.
                case SwitchElemetnName.SizeOriginal:
                    result = GetSetMessagesImageSize == MessageImageSizeType.SizeOriginal;
                    break;
                case SwitchElemetnName.Size2KUHD:
                    result = GetSetMessagesImageSize == MessageImageSizeType.Size2KUHD;
                    break;
                case SwitchElemetnName.SizeFullHD:
                    result = GetSetMessagesImageSize == MessageImageSizeType.SizeFullHD;
                    break;
                case SwitchElemetnName.SizeHD:
                    result = GetSetMessagesImageSize == MessageImageSizeType.SizeHD;
                    break;
                case SwitchElemetnName.SizeQHD:
                    result = GetSetMessagesImageSize == MessageImageSizeType.SizeQHD;
                    break;

                // The compression switch defaults to off.
                case SwitchElemetnName.AlwaysCompression:
                    if (!_alwaysCompression.HasValue) _alwaysCompression = GetValuePrefs(element, defaultValue: false);
                    result = _alwaysCompression.Value;
                    break;
                // Image-quality radios compare against GetSetMessagesImageQuality, which falls
                // back to the integer 70 when nothing is stored.
                case SwitchElemetnName.Quality100:
                    result = GetSetMessagesImageQuality == MessageImageQualityType.Quality100;
                    break;
                case SwitchElemetnName.Quality90:
                    result = GetSetMessagesImageQuality == MessageImageQualityType.Quality90;
                    break;
                case SwitchElemetnName.Quality70:
                    result = GetSetMessagesImageQuality == MessageImageQualityType.Quality70;
                    break;
                case SwitchElemetnName.Quality50:
                    result = GetSetMessagesImageQuality == MessageImageQualityType.Quality50;
                    break;
                case SwitchElemetnName.Quality30:
                    result = GetSetMessagesImageQuality == MessageImageQualityType.Quality30;
                    break;

                // The six video radios compare against the single GetSetMessagesVideoQuality
                // value, so at most one reads as on.
                case SwitchElemetnName.VideoHight:
                    result = GetSetMessagesVideoQuality == MessageVideoQualityType.Hight;
                    break;
                case SwitchElemetnName.VideoMedium:
                    result = GetSetMessagesVideoQuality == MessageVideoQualityType.Medium;
                    break;
                case SwitchElemetnName.VideoLow:
                    result = GetSetMessagesVideoQuality == MessageVideoQualityType.Low;
                    break;
                case SwitchElemetnName.Video1280x720:
                    result = GetSetMessagesVideoQuality == MessageVideoQualityType.At1280x720;
                    break;
                case SwitchElemetnName.Video960x540:
                    result = GetSetMessagesVideoQuality == MessageVideoQualityType.At960x540;
                    break;
                case SwitchElemetnName.Video640x480:
                    result = GetSetMessagesVideoQuality == MessageVideoQualityType.At640x480;
                    break;


                // Orientation radios compare against GetSetScreenMode, which reads as Portraite
                // when nothing is stored.
                case SwitchElemetnName.Landscape:
                    result = GetSetScreenMode == ScreeneModeType.Landcape;
                    break;
                case SwitchElemetnName.Portrait:
                    result = GetSetScreenMode == ScreeneModeType.Portraite;
                    break;



                // Contact-mode radios compare against GetSetContactsMode, which reads as PTT when
                // nothing is stored.
                case SwitchElemetnName.ContactsModePtt:
                    result = GetSetContactsMode == ContactsModeType.PTT;
                    break;
                case SwitchElemetnName.ContactsModeMessage:
                    result = GetSetContactsMode == ContactsModeType.Messages;
                    break;


                // Flashing, Vibrate, ToastNotification and JobStatus default to on, while the
                // silent-mode switch below defaults to off.
                case SwitchElemetnName.Flashing:
                    if (!_flashing.HasValue) _flashing = GetValuePrefs(element, defaultValue: true);
                    result = _flashing.Value;
                    break;
                case SwitchElemetnName.Vibrate:
                    if (!_vibrate.HasValue) _vibrate = GetValuePrefs(element, defaultValue: true);
                    result = _vibrate.Value;
                    break;
                // ToastNotification is backed by the _groupPttNotification cache.
                case SwitchElemetnName.ToastNotification:
                    if (!_groupPttNotification.HasValue) _groupPttNotification = GetValuePrefs(element, defaultValue: true);
                    result = _groupPttNotification.Value;
                    break;
                case SwitchElemetnName.SilentModeNotification:
                    if (!_sillensMode.HasValue) _sillensMode = GetValuePrefs(element, defaultValue: false);
                    result = _sillensMode.Value;
                    break;

                case SwitchElemetnName.JobStatus:
                    if (!_jobStatus.HasValue) _jobStatus = GetValuePrefs(element, defaultValue: true);
                    result = _jobStatus.Value;
                    break;

                // The combined log state is on if any single log flag is on. The || operator stops
                // at the first true, so the flags after it are not loaded on that call. For
                // example, with LogRecvSignaling on, the remaining four are never read here.
                case SwitchElemetnName.AppLog:
                    result = (ValueSetting(SwitchElemetnName.LogRecvSignaling)
                        || ValueSetting(SwitchElemetnName.LogSendSignaling)
                        || ValueSetting(SwitchElemetnName.LogSessionStatistics)
                        || ValueSetting(SwitchElemetnName.LogDiagnostic)
                        || ValueSetting(SwitchElemetnName.LogError));
                    break;
                // Every read reapplies the idle-timer setting, so reading this switch also keeps
                // the screen-on state in force.
                case SwitchElemetnName.KeepScreen:
                    if (!_keepScreen.HasValue) _keepScreen = GetValuePrefs(element, false);
                    result = _keepScreen.Value;
                    IdleTimerDisabled = result;
                    break;
                case SwitchElemetnName.HideAlarmButton:
                    if (!_hideAlarmButton.HasValue) _hideAlarmButton = GetValuePrefs(element, false);
                    result = _hideAlarmButton.Value;
                    break;
                // Returns false before touching the cache when WriteSettingState is false. With
                // the base property this switch always reads as off.
                case SwitchElemetnName.Brightness:
                    if (!WriteSettingState) return false;
                    if (!_brightnessMode.HasValue) _brightnessMode = GetValuePrefs(element, false);
                    result = _brightnessMode.Value;
                    break;
                case SwitchElemetnName.HideSystemNames:
                    if (!_hideSystemNames.HasValue) _hideSystemNames = GetValuePrefs(element, false);
                    result = _hideSystemNames.Value;
                    break;
            }
            return result;
        }

        #region new value parse

        // Write path. newValue is non-null here because the null case returned above. Most boolean
        // cases just replace their cache; the cases that need it also raise events or call into
        // the engine. All of them fall through to the shared persistence at the end.
        switch (element)
        {
            case SwitchElemetnName.AudioTalkTone:
                _audioTalkTone = newValue;
                break;

            // A change of the headset switch is also passed to NewBluetoothState, which is empty
            // in the base.
            case SwitchElemetnName.BluetoothHeadset:
                _bluetoothHeadset = newValue;
                NewBluetoothState(newValue.Value);
                break;

            case SwitchElemetnName.HardweareVolume:
                _hardweareVolume = newValue;
                break;

            // Only switching this radio on selects ScreenOnlyPTT and raises NewPTTSettinsType.
            // Switching it off changes no PTT state.
            case SwitchElemetnName.ScreenVolume:
                if (newValue.Value)
                {
                    GetSetPTTType = PTTTypes.ScreenOnlyPTT;
                    NewPTTSettinsType?.Invoke();
                }
                break;
            // Switching Bluetooth off falls back to ScreenOnlyPTT without raising
            // NewPTTSettinsType. Switching it on selects Bluetooth and raises the event.
            case SwitchElemetnName.HardweareBluetoothVolume:
                if (!newValue.Value)
                {
                    GetSetPTTType = PTTTypes.ScreenOnlyPTT;
                }
                else
                {
                    GetSetPTTType = PTTTypes.Bluetooth;
                    NewPTTSettinsType?.Invoke();
                }
                break;
            case SwitchElemetnName.HardweareButtonPTT:
                _hardweareButtonPTT = newValue;
                HardPTTButton?.Invoke();
                break;

            case SwitchElemetnName.InputTalkTone:
                _audioIncomingTalkTone = newValue;
                break;
            case SwitchElemetnName.UnlockScreenPTT:
                _UnlockScreenPTT = newValue;
                break;
            case SwitchElemetnName.UnlockScreenAlarm:
                _UnlockScreenAlarm = newValue;
                break;
            // After the cache changes, EventManager.ShowAppOnLockScreenyChanged is raised so other
            // code can react to the new value.
            case SwitchElemetnName.ShowAppOnLockScreen:
                _ShowAppOnLockScreen = newValue;
                EventManager.ShowAppOnLockScreenyChanged?.Invoke();
                break;

            case SwitchElemetnName.OutgoingTransmissionTone:
                _incomingTransmissionTone = newValue;
                break;

            // Both notification switches raise EventManager.UpdateStateNotify after their cache
            // changes.
            case SwitchElemetnName.IPpushNotification:
                _IPpushNotification = newValue;
                EventManager.UpdateStateNotify?.Invoke();
                break;

            case SwitchElemetnName.DisconnectPushNotification:
                _DisconnectPushNotification = newValue;
                EventManager.UpdateStateNotify?.Invoke();
                break;

            // Filter writes only set the cache here. The read-back at the end of the method calls
            // the matching Enable* with the new value.
            case SwitchElemetnName.AudioFilterVoiceActivityDetection_VAD:
                _audioFilterVoiceActivityDetection_VAD = newValue;
                break;
            case SwitchElemetnName.AudioFilterAcousticEchoCancellation_AEC:
                _audioFilterAcousticEchoCancellation_AEC = newValue;
                break;
            case SwitchElemetnName.ComfortNoiseGenerator_CNG:
                _comfortNoiseGenerator_CNG = newValue;
                break;
            case SwitchElemetnName.AutomaticGainControl_AGC:
                _automaticGainControl_AGC = newValue;
                break;
            case SwitchElemetnName.AudioNoiseSuppression_ANS:
                _audioNoiseSuppression_ANS = newValue;
                break;

            // Each log write also writes AppLog, which raises EventManager.ShowLog with the
            // combined state. For example, turning LogError on while all others are off raises
            // ShowLog(true), and turning the last active flag off raises ShowLog(false).
            case SwitchElemetnName.LogDiagnostic:
                _logDiagnostic = newValue;
                ValueSetting(SwitchElemetnName.AppLog, true);
                break;
            case SwitchElemetnName.LogRecvSignaling:
                _logRecvSignaling = newValue;
                ValueSetting(SwitchElemetnName.AppLog, true);
                break;
            case SwitchElemetnName.LogSendSignaling:
                _logSendSignaling = newValue;
                ValueSetting(SwitchElemetnName.AppLog, true);
                break;
            case SwitchElemetnName.LogSessionStatistics:
                _logSessionStatistics = newValue;
                ValueSetting(SwitchElemetnName.AppLog, true);
                break;
            case SwitchElemetnName.LogError:
                _logError = newValue;
                ValueSetting(SwitchElemetnName.AppLog, true);
                break;


            // Each codec write updates its cache first and then calls SetAudioCodecs. That method
            // clears the engine list and rebuilds it from all codec reads, so the new value is
            // included.
            case SwitchElemetnName.codecAMR:
                _AMR = newValue;
                SetAudioCodecs();
                break;
            case SwitchElemetnName.codecAMR_WB:
                _AMR_WB = newValue;
                SetAudioCodecs();
                break;
            case SwitchElemetnName.codec__g729:
                _G729 = newValue;
                SetAudioCodecs();
                break;
            case SwitchElemetnName.codec_pcma:
                _PCMA = newValue;
                SetAudioCodecs();
                break;
            case SwitchElemetnName.codec__pcmu:
                _PCMU = newValue;
                SetAudioCodecs();
                break;

            case SwitchElemetnName.codecSPEEX:
                _SPEEX = newValue;
                SetAudioCodecs();
                break;
            case SwitchElemetnName.codecSPEEX_WB:
                _SPEEX_WB = newValue;
                SetAudioCodecs();
                break;
            case SwitchElemetnName.codec__opus:
                _OPUS = newValue;
                SetAudioCodecs();
                break;

            case SwitchElemetnName.Vibrate:
                _vibrate = newValue;
                break;
            case SwitchElemetnName.ToastNotification:
                _groupPttNotification = newValue;
                break;
            case SwitchElemetnName.Flashing:
                _flashing = newValue;
                break;

            // The value passed in is ignored. ShowLog receives the combined state of the five log
            // flags.
            case SwitchElemetnName.AppLog:
                EventManager.ShowLog?.Invoke(ValueSetting(SwitchElemetnName.AppLog));
                break;
            // The write updates AppData.DontDist. It then raises PhoneCallEvent with Offhook when
            // AppData.SilentMode is set and Idle otherwise, and then raises the nav-bar and
            // do-not-disturb events in that order.
            case SwitchElemetnName.DontDist:
                _dontDist = newValue;

                if (newValue.HasValue)
                {
                    AppData.DontDist = newValue.Value;
                    EventManager.PhoneCallEvent?.Invoke(AppData.SilentMode ? PhoneCall.Offhook : PhoneCall.Idle);
                    EventManager.UpdateNavBar?.Invoke();
                    EventManager.DontDisturmState?.Invoke();
                }
                break;
            // A change here is passed to UpdateGroup, which is empty in the base.
            case SwitchElemetnName.HideSystemNames:
                _hideSystemNames = newValue;
                UpdateGroup();
                break;


            case SwitchElemetnName.SilentModeNotification:
                _sillensMode = newValue;
                break;

            case SwitchElemetnName.JobStatus:
                _jobStatus = newValue;
                break;

            // The map type changes only when a radio is switched on, but NewMapSettinsType is
            // raised in both cases.
            case SwitchElemetnName.Hybrid:
                if (newValue.Value)
                {
                    GetSetMapType = MapTypes.Hybrid;
                }
                NewMapSettinsType?.Invoke();
                break;
            case SwitchElemetnName.HybridFlyover:
                if (newValue.Value)
                {
                    GetSetMapType = MapTypes.HybridFlyover;
                }
                NewMapSettinsType?.Invoke();
                break;
            case SwitchElemetnName.Standard:
                if (newValue.Value)
                {
                    GetSetMapType = MapTypes.Standard;
                }
                NewMapSettinsType?.Invoke();
                break;
            case SwitchElemetnName.Satellite:
                if (newValue.Value)
                {
                    GetSetMapType = MapTypes.Satellite;
                }
                NewMapSettinsType?.Invoke();
                break;
            case SwitchElemetnName.SatelliteFlyover:
                if (newValue.Value)
                {
                    GetSetMapType = MapTypes.SatelliteFlyover;
                }
                NewMapSettinsType?.Invoke();
                break;
            case SwitchElemetnName.Terrain:
                if (newValue.Value)
                {
                    GetSetMapType = MapTypes.Terrain;
                }
                NewMapSettinsType?.Invoke();
                break;
            case SwitchElemetnName.Normal:
                if (newValue.Value)
                {
                    GetSetMapType = MapTypes.Normal;
                }
                NewMapSettinsType?.Invoke();
                break;
            // The location radios persist the new mode through GetSetLocationModeType and raise no
            // event.
            case SwitchElemetnName.LocationGPSWifiMobile:
                if (newValue.Value) GetSetLocationModeType = LocationModeType.GPSWiFiMobile;
                break;
            case SwitchElemetnName.LocationWifiMobile:
                if (newValue.Value) GetSetLocationModeType = LocationModeType.WiFiMobile;
                break;
            case SwitchElemetnName.LocationMobile:
                if (newValue.Value) GetSetLocationModeType = LocationModeType.NoGPS;
                break;
            // The idle timer is applied immediately, and again by the read-back at the end of the
            // method.
            case SwitchElemetnName.KeepScreen:
                _keepScreen = newValue;
                IdleTimerDisabled = newValue.Value;
                break;
            case SwitchElemetnName.HideAlarmButton:
                _hideAlarmButton = newValue;
                break;
            // The new value is pushed to IdleBrightnessSavingNewValue. The returned read still
            // reports false while WriteSettingState is false.
            case SwitchElemetnName.Brightness:
                _brightnessMode = newValue;
                IdleBrightnessSavingNewValue = newValue.Value;
                break;

            // Background-mode radios change the mode only when switched on and raise no event.
            case SwitchElemetnName.BgModeAlways:
                if (newValue.Value)
                    GetSetBGModeType = BGModeType.Always;
                break;
            case SwitchElemetnName.BgModePause:
                if (newValue.Value)
                    GetSetBGModeType = BGModeType.Pause;
                break;
            case SwitchElemetnName.BgModeDestroy:
                if (newValue.Value)
                    GetSetBGModeType = BGModeType.Destroy;
                break;

            // Each amount radio, when switched on, stores its type and raises
            // NewMessageSettinsType. Switching one off leaves the current amount unchanged.
            case SwitchElemetnName.MessagesAmount_50:

                if (newValue.Value)
                {
                    GetSetMessagesAmoint = MessagesAmountType.Amount_50;
                    NewMessageSettinsType?.Invoke();
                }
                break;
            case SwitchElemetnName.MessagesAmount_100:
                if (newValue.Value)
                {
                    GetSetMessagesAmoint = MessagesAmountType.Amount_100;
                    NewMessageSettinsType?.Invoke();
                }
                break;
            case SwitchElemetnName.MessagesAmount_300:
                if (newValue.Value)
                {
                    GetSetMessagesAmoint = MessagesAmountType.Amount_300;
                    NewMessageSettinsType?.Invoke();
                }
                break;
            case SwitchElemetnName.MessagesAmount_500:
                if (newValue.Value)
                {
                    GetSetMessagesAmoint = MessagesAmountType.Amount_500;
                    NewMessageSettinsType?.Invoke();
                }
                break;
            case SwitchElemetnName.MessagesAmount_1000:
                if (newValue.Value)
                {
                    GetSetMessagesAmoint = MessagesAmountType.Amount_1000;
                    NewMessageSettinsType?.Invoke();
                }
                break;

            case SwitchElemetnName.AlwaysCompression:
                _alwaysCompression = newValue;
                break;

            // Each size radio, when switched on, stores its type and raises
            // NewMessageImageSizeType.
            case SwitchElemetnName.SizeOriginal:
                if (newValue.Value)
                {
                    GetSetMessagesImageSize = MessageImageSizeType.SizeOriginal;
                    NewMessageImageSizeType?.Invoke();
                }

                break;
            case SwitchElemetnName.Size2KUHD:
                if (newValue.Value)
                {
                    GetSetMessagesImageSize = MessageImageSizeType.Size2KUHD;
                    NewMessageImageSizeType?.Invoke();
                }
                break;
            case SwitchElemetnName.SizeFullHD:
                if (newValue.Value)
                {
                    GetSetMessagesImageSize = MessageImageSizeType.SizeFullHD;
                    NewMessageImageSizeType?.Invoke();
                }
                break;
            case SwitchElemetnName.SizeHD:
                if (newValue.Value)
                {
                    GetSetMessagesImageSize = MessageImageSizeType.SizeHD;
                    NewMessageImageSizeType?.Invoke();
                }
                break;
            case SwitchElemetnName.SizeQHD:
                if (newValue.Value)
                {
                    GetSetMessagesImageSize = MessageImageSizeType.SizeQHD;
                    NewMessageImageSizeType?.Invoke();
                }
                break;


            // Each orientation radio, when switched on, stores its mode and raises NewScreenMode.
            case SwitchElemetnName.Landscape:
                if (newValue.Value)
                {
                    GetSetScreenMode = ScreeneModeType.Landcape;
                    NewScreenMode?.Invoke();
                }
                break;
            case SwitchElemetnName.Portrait:
                if (newValue.Value)
                {
                    GetSetScreenMode = ScreeneModeType.Portraite;
                    NewScreenMode?.Invoke();
                }
                break;


            // Each contact-mode radio, when switched on, stores its mode and raises
            // NewContactMode.
            case SwitchElemetnName.ContactsModePtt:
                if (newValue.Value)
                {
                    GetSetContactsMode = ContactsModeType.PTT;
                    NewContactMode?.Invoke();
                }
                break;
            case SwitchElemetnName.ContactsModeMessage:
                if (newValue.Value)
                {
                    GetSetContactsMode = ContactsModeType.Messages;
                    NewContactMode?.Invoke();
                }
                break;

            // Each quality radio, when switched on, stores its level and raises
            // NewMessageImageQualityType.
            case SwitchElemetnName.Quality100:
                if (newValue.Value)
                {
                    GetSetMessagesImageQuality = MessageImageQualityType.Quality100;
                    NewMessageImageQualityType?.Invoke();
                }

                break;
            case SwitchElemetnName.Quality90:
                if (newValue.Value)
                {
                    GetSetMessagesImageQuality = MessageImageQualityType.Quality90;
                    NewMessageImageQualityType?.Invoke();
                }
                break;
            case SwitchElemetnName.Quality70:
                if (newValue.Value)
                {
                    GetSetMessagesImageQuality = MessageImageQualityType.Quality70;
                    NewMessageImageQualityType?.Invoke();
                }
                break;
            case SwitchElemetnName.Quality50:
                if (newValue.Value)
                {
                    GetSetMessagesImageQuality = MessageImageQualityType.Quality50;
                    NewMessageImageQualityType?.Invoke();
                }
                break;
            case SwitchElemetnName.Quality30:
                if (newValue.Value)
                {
                    GetSetMessagesImageQuality = MessageImageQualityType.Quality30;
                    NewMessageImageQualityType?.Invoke();
                }
                break;

            // Each video radio, when switched on, stores its level and raises
            // NewMessageVideoQualityType.
            case SwitchElemetnName.VideoHight:
                if (newValue.Value)
                {
                    GetSetMessagesVideoQuality = MessageVideoQualityType.Hight;
                    NewMessageVideoQualityType?.Invoke();
                }
                break;
            case SwitchElemetnName.VideoMedium:
                if (newValue.Value)
                {
                    GetSetMessagesVideoQuality = MessageVideoQualityType.Medium;
                    NewMessageVideoQualityType?.Invoke();
                }
                break;
            case SwitchElemetnName.VideoLow:
                if (newValue.Value)
                {
                    GetSetMessagesVideoQuality = MessageVideoQualityType.Low;
                    NewMessageVideoQualityType?.Invoke();
                }
                break;
            case SwitchElemetnName.Video1280x720:
                if (newValue.Value)
                {
                    GetSetMessagesVideoQuality = MessageVideoQualityType.At1280x720;
                    NewMessageVideoQualityType?.Invoke();
                }
                break;
            case SwitchElemetnName.Video960x540:
                if (newValue.Value)
                {
                    GetSetMessagesVideoQuality = MessageVideoQualityType.At960x540;
                    NewMessageVideoQualityType?.Invoke();
                }
                break;
            case SwitchElemetnName.Video640x480:
                if (newValue.Value)
                {
                    GetSetMessagesVideoQuality = MessageVideoQualityType.At640x480;
                    NewMessageVideoQualityType?.Invoke();
                }
                break;
        }

        #endregion
        // Every write is persisted, whichever case matched or none, as 1 for false and 2 for true.
        // The key is the enum member's name, which is the encoding GetValuePrefs reads back.
        // Renaming a SwitchElemetnName member therefore changes its storage key and loses the
        // saved value.
        int value = 1;
        if (newValue.Value) value = 2;
        SetInt(value, element.ToString());
        // Storage is synchronized after each write, in addition to any Synchronize already done by
        // a GetSet setter in the case above.
        Synchronize();

        // The return value is a fresh read, so it reports the effective state rather than the
        // requested one. For example, writing Brightness true with WriteSettingState false returns
        // false. Writing a radio false returns whether that radio is still selected.
        return ValueSetting(element);
    }

    #region prefs

    /// <summary>
    /// Set-only hook for keeping the screen awake, driven by the KeepScreen switch. The base setter
    /// does nothing.
    /// </summary>
    public virtual bool IdleTimerDisabled
    {
        set { }
    }

    public virtual bool IdleBrightnessSaving
    {
        set { }
    }

    /// <summary>
    /// Receives each new brightness-saving value written through ValueSetting. The base setter does
    /// nothing.
    /// </summary>
    public virtual bool IdleBrightnessSavingNewValue
    {
        set { }
    }

    /// <summary>
    /// Gates the brightness switch. With the base value of false, the brightness switch always
    /// reads as off.
    /// </summary>
    public virtual bool WriteSettingState
    {
        get { return false; }
    }
    /// <summary>
    /// Device capability checks that decide whether the flash and vibrate rows are shown. The base
    /// properties report both as present.
    /// </summary>
    public virtual bool HasFlash
    {
        get { return true; }
    }

    public virtual bool HasVibrate
    {
        get { return true; }
    }

    /// <summary>
    /// Called after the hide-system-names switch changes. The base version does nothing.
    /// </summary>
    protected virtual void UpdateGroup()
    {

    }


    /// <summary>
    /// The base getter always returns Standard and ignores both _curentMap and storage. The setter
    /// still caches the value and persists it as an integer under "CurentMapKey".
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
            SetInt((int)_curentMap.Value, "CurentMapKey");
            Synchronize();
        }
    }

    /// <summary>
    /// The stored number is loaded once and matched against 50, 100, 300, 500 and 1000. Anything
    /// else, including a missing -1, becomes Amount_100 in the cache without being written back.
    /// The setter stores the enum's integer value, so a saved choice survives a reload only if
    /// those enum numbers are the counts themselves.
    /// </summary>
    public MessagesAmountType GetSetMessagesAmoint
    {
        get
        {
            int value = 0;
            if (_messagesAmoint == null)
            {
                value = IntForKey("MessagesAmointKey");
                switch (value)
                {
                    case 50:
                        _messagesAmoint = MessagesAmountType.Amount_50;
                        return MessagesAmountType.Amount_50;
                    case 100:
                        _messagesAmoint = MessagesAmountType.Amount_100;
                        return MessagesAmountType.Amount_100;
                    case 300:
                        _messagesAmoint = MessagesAmountType.Amount_300;
                        return MessagesAmountType.Amount_300;
                    case 500:
                        _messagesAmoint = MessagesAmountType.Amount_500;
                        return MessagesAmountType.Amount_500;
                    case 1000:
                        _messagesAmoint = MessagesAmountType.Amount_1000;
                        return MessagesAmountType.Amount_1000;
                    default:

                        _messagesAmoint = MessagesAmountType.Amount_100;
                        return MessagesAmountType.Amount_100;

                }
            }

            return _messagesAmoint.Value;

        }
        set
        {
            _messagesAmoint = value;
            SetInt((int)_messagesAmoint.Value, "MessagesAmointKey");
            Synchronize();
        }
    }
    /// <summary>
    /// When storage has no value (-1) or holds 0, 3 is used instead. Any other stored integer is
    /// cast to the enum unchecked.
    /// </summary>
    public MessageImageSizeType GetSetMessagesImageSize
    {
        get
        {
            int value = 0;
            if (_messagesImageSize == null)
            {
                value = IntForKey("MessagesImageSizeKey");
                if (value == -1 || value == 0) value = 3;
                _messagesImageSize = (MessageImageSizeType)value;
            }

            return _messagesImageSize.Value;

        }
        set
        {
            _messagesImageSize = value;
            SetInt((int)_messagesImageSize.Value, "MessagesImageSizeKey");
            Synchronize();
        }
    }

    /// <summary>
    /// Only a missing value (-1) is replaced, by 0, which is PTT. A stored 0 or 1 maps directly
    /// through the enum values declared above.
    /// </summary>
    public ContactsModeType GetSetContactsMode
    {
        get
        {
            int value = 0;
            if (_contactsMode == null)
            {
                value = IntForKey("ContactsModeKey");
                if (value == -1) value = 0;
                _contactsMode = (ContactsModeType)value;
            }

            return _contactsMode.Value;

        }
        set
        {
            _contactsMode = value;
            SetInt((int)_contactsMode.Value, "ContactsModeKey");
            Synchronize();
        }
    }

    /// <summary>
    /// A missing value (-1) becomes 1, which is Portraite. The property is virtual, so a subclass
    /// can replace both the lookup and the default.
    /// </summary>
    public virtual ScreeneModeType GetSetScreenMode
    {
        get
        {
            int value = 0;
            if (_screenMode == null)
            {
                value = IntForKey("ScreenModeKey");
                if (value == -1) value = 1;
                _screenMode = (ScreeneModeType)value;
            }

            return _screenMode.Value;

        }
        set
        {
            _screenMode = value;
            SetInt((int)_screenMode.Value, "ScreenModeKey");
            Synchronize();
        }
    }

    /// <summary>
    /// When storage has no value or holds 0, 2 is used, and the result is cast without a range
    /// check.
    /// </summary>
    public MessageVideoQualityType GetSetMessagesVideoQuality
    {
        get
        {
            int value = 0;
            if (_messagesVideoQuality == null)
            {
                value = IntForKey("MessagesVideoQualityKey");
                if (value == -1 || value == 0) value = 2;
                _messagesVideoQuality = (MessageVideoQualityType)value;
            }

            return _messagesVideoQuality.Value;

        }
        set
        {
            _messagesVideoQuality = value;
            SetInt((int)_messagesVideoQuality.Value, "MessagesVideoQualityKey");
            Synchronize();
        }
    }

    /// <summary>
    /// When storage has no value or holds 0, 70 is used, and the result is cast without a range
    /// check.
    /// </summary>
    public MessageImageQualityType GetSetMessagesImageQuality
    {
        get
        {
            int value = 0;
            if (_messagesImageQuality == null)
            {
                value = IntForKey("MessagesImageQualityKey");
                if (value == -1 || value == 0) value = 70;
                _messagesImageQuality = (MessageImageQualityType)value;
            }

            return _messagesImageQuality.Value;

        }
        set
        {
            _messagesImageQuality = value;
            SetInt((int)_messagesImageQuality.Value, "MessagesImageQualityKey");
            Synchronize();
        }
    }

    /// <summary>
    /// Maps stored 1, 2 and 3 to the three modes and any other value to GPSWiFiMobile. The fallback
    /// is cached in memory only; storage gets a value the first time the setter runs.
    /// </summary>
    public virtual LocationModeType GetSetLocationModeType
    {
        get
        {
            int value = 0;
            if (_curentLocationMode == null)
            {
                value = IntForKey("CurentLocationModeKey");
                switch (value)
                {
                    case 1:
                        _curentLocationMode = LocationModeType.GPSWiFiMobile;
                        return LocationModeType.GPSWiFiMobile;
                    case 2:
                        _curentLocationMode = LocationModeType.WiFiMobile;
                        return LocationModeType.WiFiMobile;
                    case 3:
                        _curentLocationMode = LocationModeType.NoGPS;
                        return LocationModeType.NoGPS;
                    default:
                        _curentLocationMode = LocationModeType.GPSWiFiMobile;
                        return LocationModeType.GPSWiFiMobile;

                }
            }

            return _curentLocationMode.Value;

        }
        set
        {
            _curentLocationMode = value;
            SetInt((int)_curentLocationMode.Value, "CurentLocationModeKey");
            Synchronize();
        }
    }

    /// <summary>
    /// Maps stored 1, 2 and 3 to Always, Pause and Destroy, and any other value to Always. Like the
    /// other getters, it loads storage only once per instance.
    /// </summary>
    public virtual BGModeType GetSetBGModeType
    {
        get
        {
            int value = 0;
            if (_curentBGMode == null)
            {
                value = IntForKey("BGModeTypeModeKey");
                switch (value)
                {
                    case 1:
                        _curentBGMode = BGModeType.Always;
                        return BGModeType.Always;
                    case 2:
                        _curentBGMode = BGModeType.Pause;
                        return BGModeType.Pause;
                    case 3:
                        _curentBGMode = BGModeType.Destroy;
                        return BGModeType.Destroy;
                    default:
                        _curentBGMode = BGModeType.Always;
                        return BGModeType.Always;

                }
            }

            return _curentBGMode.Value;

        }
        set
        {
            _curentBGMode = value;
            SetInt((int)_curentBGMode.Value, "BGModeTypeModeKey");
            Synchronize();
        }
    }


    /// <summary>
    /// Stored 1 to 3 match the PTTTypes numbers, so the setter's (int) write reads back as the same
    /// type. Any other value, including a missing -1, gives ScreenOnlyPTT.
    /// </summary>
    public PTTTypes GetSetPTTType
    {
        get
        {
            int value = 3;
            if (_curentPTT == null)
            {
                value = IntForKey("CurentPTTKey");
                switch (value)
                {
                    case 1:
                        _curentPTT = PTTTypes.ScreenOnlyPTT;
                        return PTTTypes.ScreenOnlyPTT;
                    case 2:
                        _curentPTT = PTTTypes.Bluetooth;
                        return PTTTypes.Bluetooth;
                    case 3:
                        _curentPTT = PTTTypes.Hardware;
                        return PTTTypes.Hardware;
                    default:
                        _curentPTT = PTTTypes.ScreenOnlyPTT;
                        return PTTTypes.ScreenOnlyPTT;
                }
            }

            return _curentPTT.Value;
        }
        set
        {
            _curentPTT = value;
            SetInt((int)_curentPTT.Value, "CurentPTTKey");
            Synchronize();
        }
    }

    /// <summary>
    /// Does nothing for session id -1. Otherwise it sets a bitrate for each enabled codec: G729 8,
    /// OPUS 16, SPEEX_WB 16, SPEEX 8. The status returned by SetAudioCodecBitrate is not checked.
    /// </summary>
    public virtual void SetAudioBitrate(long sessionId)
    {
        if (sessionId == -1) return;

        if(ValueSetting(SwitchElemetnName.codec__g729))
            SetAudioCodecBitrate(sessionId, PortSIP.AUDIOCODEC_TYPE.AUDIOCODEC_G729, 8);


        if (ValueSetting(SwitchElemetnName.codec__opus))
            SetAudioCodecBitrate(sessionId, PortSIP.AUDIOCODEC_TYPE.AUDIOCODEC_OPUS, 16);



        // These reads set no bitrate. Their only effect is to load the caches and write defaults
        // for keys that are missing.
        ValueSetting(SwitchElemetnName.codec__pcmu); 
        ValueSetting(SwitchElemetnName.codec_pcma);
        ValueSetting(SwitchElemetnName.codecAMR);
        ValueSetting(SwitchElemetnName.codecAMR_WB);

        if (ValueSetting(SwitchElemetnName.codecSPEEX_WB))
            SetAudioCodecBitrate(sessionId, PortSIP.AUDIOCODEC_TYPE.AUDIOCODEC_SPEEX_WB, 16);


        if (ValueSetting(SwitchElemetnName.codecSPEEX))
            SetAudioCodecBitrate(sessionId, PortSIP.AUDIOCODEC_TYPE.AUDIOCODEC_SPEEX, 8);
    }

    /// <summary>
    /// Clears the engine's codec list first, so the result matches the current switches exactly.
    /// Codecs are then added in a fixed order: PCMU, PCMA, G729, SPEEX_WB, SPEEX, OPUS, AMR,
    /// AMR-WB.
    /// </summary>
    public void SetAudioCodecs()
    {
        ClearAudioCodec();
        if (ValueSetting(SwitchElemetnName.codec__pcmu))
            AddAudioCodec(PortSIP.AUDIOCODEC_TYPE.AUDIOCODEC_PCMU);


        if (ValueSetting(SwitchElemetnName.codec_pcma))
            AddAudioCodec(PortSIP.AUDIOCODEC_TYPE.AUDIOCODEC_PCMA);

        if (ValueSetting(SwitchElemetnName.codec__g729))
            AddAudioCodec(PortSIP.AUDIOCODEC_TYPE.AUDIOCODEC_G729);

        if (ValueSetting(SwitchElemetnName.codecSPEEX_WB))
            AddAudioCodec(PortSIP.AUDIOCODEC_TYPE.AUDIOCODEC_SPEEX_WB);

        if (ValueSetting(SwitchElemetnName.codecSPEEX))
            AddAudioCodec(PortSIP.AUDIOCODEC_TYPE.AUDIOCODEC_SPEEX);

        if (ValueSetting(SwitchElemetnName.codec__opus))
            AddAudioCodec(PortSIP.AUDIOCODEC_TYPE.AUDIOCODEC_OPUS);

        // The AMR reads always return false, so these two adds never run.
        if (ValueSetting(SwitchElemetnName.codecAMR))
            AddAudioCodec(PortSIP.AUDIOCODEC_TYPE.AUDIOCODEC_AMR);

        if (ValueSetting(SwitchElemetnName.codecAMR_WB))
            AddAudioCodec(PortSIP.AUDIOCODEC_TYPE.AUDIOCODEC_AMRWB);


    }

    /// <summary>
    /// Counts the six codecs whose reads can be true; AMR is left out. With nothing stored and the
    /// base members, G729, PCMU, PCMA and OPUS read as true and SPEEX is excluded, so the count is
    /// 4.
    /// </summary>
    public int GetCountAudioCodecs()
    {
        int result = 0;

        if (ValueSetting(SwitchElemetnName.codec__g729))
        {
            result++;
        }

        if (ValueSetting(SwitchElemetnName.codec__pcmu))
        {
            result++;
        }

        if (ValueSetting(SwitchElemetnName.codec_pcma))
        {
            result++;
        }

        if (ValueSetting(SwitchElemetnName.codecSPEEX))
        {
            result++;
        }

        if (ValueSetting(SwitchElemetnName.codecSPEEX_WB))
        {
            result++;
        }

        if (ValueSetting(SwitchElemetnName.codec__opus))
        {
            result++;
        }

        return result;
    }

    /// <summary>
    /// Receives each new Bluetooth headset switch value. The base version does nothing.
    /// </summary>
    public virtual void NewBluetoothState(bool state)
    {

    }



    /// <summary>
    /// Get all list state settings
    /// </summary>
    public void GetSettings()
    {
        // Builds the engine codec list, then loads or applies the remaining settings. The
        // ScreenVolume write forces the PTT type to ScreenOnlyPTT, persists it and raises
        // NewPTTSettinsType on every call, replacing a stored Bluetooth choice.
        SetAudioCodecs();
        ValueSetting(SwitchElemetnName.ScreenVolume, true);
        // These reads push the stored filter choices to the engine through the Enable* calls in
        // ValueSetting.
        ValueSetting(SwitchElemetnName.ComfortNoiseGenerator_CNG);
        ValueSetting(SwitchElemetnName.AudioFilterAcousticEchoCancellation_AEC);
        ValueSetting(SwitchElemetnName.AudioFilterVoiceActivityDetection_VAD);
        ValueSetting(SwitchElemetnName.AudioNoiseSuppression_ANS);
        ValueSetting(SwitchElemetnName.AutomaticGainControl_AGC);
        ValueSetting(SwitchElemetnName.Vibrate);
        ValueSetting(SwitchElemetnName.Flashing);
        ValueSetting(SwitchElemetnName.AudioTalkTone);
        ValueSetting(SwitchElemetnName.BluetoothHeadset);
        // Reading KeepScreen applies the idle timer, and reading DontDist copies the stored value
        // into AppData.DontDist before the phone-call event below.
        ValueSetting(SwitchElemetnName.KeepScreen);
        ValueSetting(SwitchElemetnName.HideSystemNames);
        ValueSetting(SwitchElemetnName.AlwaysCompression);
        ValueSetting(SwitchElemetnName.DontDist);

        // Raised last, after the do-not-disturb state has been loaded: Offhook when
        // AppData.SilentMode is set, Idle otherwise.
        EventManager.PhoneCallEvent?.Invoke(AppData.SilentMode ? PhoneCall.Offhook : PhoneCall.Idle);
    }

    /// <summary>
    /// Decodes a stored switch: 1 is false and 2 is true. Any other value counts as missing: the
    /// default is written back as 1 or 2, synchronized and returned. For example, a key that was
    /// never stored reads -1 from the base IntForKey; with defaultValue false, 1 is written and
    /// false returned, and the next load reads 1.
    /// </summary>
    private bool GetValuePrefs(SwitchElemetnName element, bool defaultValue = true)
    {
        int value = IntForKey(element.ToString());

        if (value == 1)
            return false;
        if (value == 2)
            return true;

        if (defaultValue)
        {
            SetInt(2, element.ToString());
        }
        else
        {
            SetInt(1, element.ToString());
        }
        Synchronize();
        return defaultValue;
    }

    #endregion

    #region Static settings
    /// <summary>
    /// Flushes pending storage writes. It is called after every persisted change, and the base
    /// version does nothing.
    /// </summary>
    protected virtual void Synchronize()
    {

    }


    protected virtual void SetString(string values, string key)
    {

    }


    /// <summary>
    /// Integer storage writer used for every persisted setting, both the 1/2 switch encoding and
    /// the GetSet property values. The base version stores nothing.
    /// </summary>
    protected virtual void SetInt(int values, string key)
    {

    }


    protected virtual void SetFloat(float values, string key)
    {

    }


    protected virtual void SetDouble(double values, string key)
    {

    }

    /// <summary>
    /// Adds one codec to the engine's list. SetAudioCodecs calls it only after ClearAudioCodec.
    /// </summary>
    protected virtual void AddAudioCodec(PortSIP.AUDIOCODEC_TYPE codec)
    {

    }

    /// <summary>
    /// Sets the bitrate of one codec for a session. The base version returns -1, and the only
    /// caller ignores the result.
    /// </summary>
    protected virtual int SetAudioCodecBitrate(long sessionId, PortSIP.AUDIOCODEC_TYPE codec, int bitrate)
    {
        return -1;
    }

    protected virtual float FloatForKey(string key)
    {
        return 0;
    }

    /// <summary>
    /// Must return -1, or any value other than 1 or 2, for a missing key. GetValuePrefs and the
    /// GetSet getters treat -1 as absent and fall back to their defaults. The base version reports
    /// every key as missing.
    /// </summary>
    protected virtual int IntForKey(string key)
    {
        return -1;
    }

    protected virtual double DoubleForKey(string key)
    {
        return 0;
    }

    /// <summary>
    /// Empties the engine's codec list before SetAudioCodecs adds the enabled codecs again.
    /// </summary>
    protected virtual void ClearAudioCodec()
    {

    }

    /// <summary>
    /// Engine hooks for the audio filters, called with the current value on every ValueSetting read
    /// of the matching filter. The base versions do nothing.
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

    protected virtual void InsertInTable(List<TypeElementSettingsInfo> tableItems)
    {

    }
    #endregion
}
