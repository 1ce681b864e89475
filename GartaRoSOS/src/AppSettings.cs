/*
 * Android side of the shared settings logic. It forwards codec, bitrate and audio-processing calls
 * to the PortSIP SDK held by TRBOSOSService, keeps choices through DataValues, and reads device
 * state: location providers, vibrator, flash and screen brightness. The mode getters for
 * background, location and map load a stored integer once and cache it in a nullable field, so
 * storage is read again only after a setter replaces the cache. A location mode that needs
 * providers which are off is not saved at once; the setter parks a callback in _actionWaite, and
 * OnResume runs it so the providers are checked again before the mode is saved.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Views;
using Android.Runtime;
using Android.Media;
using Android.Widget;
using Android.Content;
using GartaRo;
using PortSIP;
using Android.Provider;
using Android.Locations;
using Android.Hardware.Camera2;
using Android.Net;
using AndroidX.AppCompat.App;
using Android;
using AndroidX.Core.Content;
using AndroidX.Core.App;
namespace GartaRo
{
    public class AppSettings : AppSettingsBase
    {
        /// <summary>
        /// Cached location mode; null means not yet loaded, so the next getter call reads
        /// CurentLocationModeKey from storage.
        /// </summary>
        private LocationModeType? _curentLocationMode { get; set; } = null;
        private const string CurentLocationModeKey = "CurentLocationModeKey";
        /// <summary>
        /// Parked location-mode apply, set only when the requested mode needs providers that are
        /// currently off; OnResume invokes it with true, and each apply method clears it first so
        /// it runs at most once.
        /// </summary>
        private Action<bool> _actionWaite;
        /// <summary>
        /// Whether dimmed idle brightness is on; set back to false whenever writing system settings
        /// is not allowed.
        /// </summary>
        private bool _idleBrightnessSaving;



        public override void ViewDidLoad()
        {
            base.ViewDidLoad();
            
        }

        protected override bool EmptyVideoCodec
        {
            get
            {
                bool value = false;
                // value stays false unless the SDK call completes and reports an empty codec list.
                TryCatchMethod.ActionTryCatch(() =>
                {
                    value = TRBOSOSService.Instance.Sip.PortSIPSDK.isVideoCodecEmpty();
                });
                return value;
            }
        }
        protected override void AddVideoCodec(VIDEOCODEC_TYPE codec)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                // The null-conditional call skips the request when there is no SDK object.
                TRBOSOSService.Instance.Sip.PortSIPSDK?.addVideoCodec(codec);
            });
        }
        public override void ClearVideoCodec()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                TRBOSOSService.Instance.Sip.PortSIPSDK?.clearVideoCodec();
            });
        }

        public override void SetVideoSize(StreamVideoQualityType streamVideo)
        {
            // Null means the quality already stored in GetSetStreamVideoQuality is used.
            if (streamVideo == StreamVideoQualityType.Null)
                streamVideo = GetSetStreamVideoQuality;
            TryCatchMethod.ActionTryCatch(() =>
            {
                // Frame rate is 15 for every quality; only size and bitrate vary. Example:
                // MedQuality gives 640x480 at 1000, and LowQuality or any unlisted value gives
                // 176x144 at 350.
                int bitrate = 1200;
                int frameRate = 15;
                int width = 0;
                int height = 0;
                switch (streamVideo)
                {
                    case StreamVideoQualityType.GreatQuality:
                        width = 1280;
                        height = 720;
                        bitrate = 1800;
                        break;
                    case StreamVideoQualityType.MedQuality:
                        width = 640;
                        height = 480;
                        bitrate = 1000;
                        break;
                    case StreamVideoQualityType.LowQuality:
                    default:
                        width = 176;
                        height = 144;
                        bitrate = 350;
                        break;
                }
                // Passes the larger dimension first, so the SDK always receives the resolution in
                // landscape order.
                if (width < height)
                {
                    TRBOSOSService.Instance.Sip.PortSIPSDK.setVideoResolution(height, width);
                }
                else
                {
                    TRBOSOSService.Instance.Sip.PortSIPSDK.setVideoResolution(width, height);
                }

                TRBOSOSService.Instance.Sip.PortSIPSDK.setVideoBitrate(-1, bitrate);
                TRBOSOSService.Instance.Sip.PortSIPSDK.setVideoFrameRate(-1, frameRate);
            });
        }
        public override BGModeType GetSetBGModeType
        {
            get
            {
                int temp = 0;
                // Stored 1, 2, 3 map to SmartMode, BgMode and OffMode; any other stored value
                // falls back to SmartMode. The result is cached, so storage is read only on the
                // first call.
                if (_curentBGMode == null)
                {
                    temp = IntForKey("BGModeTypeModeKey");
                    switch (temp)
                    {
                        case 1:
                            this._curentBGMode = BGModeType.SmartMode;
                            break;
                        case 2:
                            this._curentBGMode = BGModeType.BgMode;
                            break;
                        case 3:
                            this._curentBGMode = BGModeType.OffMode;
                            break;
                        default:
                            _curentBGMode = BGModeType.SmartMode;
                            break;
                    }
                }
                return _curentBGMode.Value;
            }
            set
            {
                // The cache is updated first so the getter and storage agree; the enum's integer
                // value is saved, followed by Synchronize, as in the other setters here.
                this._curentBGMode = value;
                SetInt((int)_curentBGMode.Value, "BGModeTypeModeKey");
                Synchronize();
            }
        }
        public override LocationModeType GetSetLocationModeType
        {
            get
            {
                int temp = 0;
                if (_curentLocationMode == null)
                {
                    // Stored 1, 2, 3 map to HighAccuracy, SavingModeType and OffMode; any other
                    // value falls back to HighAccuracy. Each case caches and returns in the same
                    // step.
                    temp = IntForKey(CurentLocationModeKey);
                    switch (temp)
                    {
                        case 1:
                            this._curentLocationMode = LocationModeType.HighAccuracy;
                            return LocationModeType.HighAccuracy;
                        case 2:
                            this._curentLocationMode = LocationModeType.SavingModeType;
                            return LocationModeType.SavingModeType;
                        case 3:
                            _curentLocationMode = LocationModeType.OffMode;
                            return LocationModeType.OffMode;
                        default:
                            _curentLocationMode = LocationModeType.HighAccuracy;
                            return LocationModeType.HighAccuracy;
                    }
                }
                else
                    return _curentLocationMode.Value;
            }
            set
            {
                // Switches on the enum's integer value, matching the 1, 2, 3 numbering the getter
                // reads. Clearing _actionWaite first drops any callback left over from an earlier
                // unfinished request.
                int val = (int)value;
                _actionWaite = null;
                switch (val)
                {
                    case 1:
                        // HighAccuracy needs both the network and GPS providers. If both are on,
                        // the mode is saved at once. Otherwise the apply is parked and
                        // NewLocationModeType is raised with the requested mode, while the stored
                        // mode stays as it was until OnResume checks again.
                        if (GPSWiFiMobileState)
                        {
                            GPSWiFiMobileEvent(false);
                        }
                        else
                        {
                            _actionWaite = this.GPSWiFiMobileEvent;
                            NewLocationModeType?.Invoke(LocationModeType.HighAccuracy);
                        }
                        break;
                    case 2:
                        // SavingModeType needs only one enabled provider (LocationHardwareState);
                        // when none is on, it takes the same park-and-recheck path as
                        // HighAccuracy.
                        if (LocationHardwareState)
                        {
                            OpenSettingsSavingModeEvent(false);
                        }
                        else
                        {
                            _actionWaite = this.OpenSettingsSavingModeEvent;
                            NewLocationModeType?.Invoke(LocationModeType.SavingModeType);
                        }
                        break;
                    case 3:
                        // Turning location off needs no provider check, so it is saved
                        // immediately.
                        OpenSettingsTurnOffEvent(false);
                        break;
                    default:
                        // Any other value resets the mode to HighAccuracy and saves it without
                        // checking providers or rebuilding the table.
                        _curentLocationMode = LocationModeType.HighAccuracy;
                        SetInt((int)_curentLocationMode.Value, CurentLocationModeKey);
                        Synchronize();
                        NewLocationModeType?.Invoke(LocationModeType.HighAccuracy);
                        break;
                }
            }
        }
        public bool LocationHardwareState
        {
            get
            {
                LocationManager locationManager = NavigationUi.Instance.CurrentContext.GetSystemService(Context.LocationService) as LocationManager;
                // True when either provider is on; this is the requirement for SavingModeType.
                return (locationManager.IsProviderEnabled(LocationManager.NetworkProvider)) || (locationManager.IsProviderEnabled(LocationManager.GpsProvider));
            }
        }
        public bool GPSWiFiMobileState
        {
            get
            {
                var context = NavigationUi.Instance.CurrentContext;
                // With no current context this reports true, so the requested mode is applied
                // without waiting. The result is true only when both network and GPS are on.
                if (context == null) return true;
                LocationManager locationManager = context.GetSystemService(Context.LocationService) as LocationManager;
                return (locationManager.IsProviderEnabled(LocationManager.NetworkProvider)) && (locationManager.IsProviderEnabled(LocationManager.GpsProvider));
            }
        }
        public bool GpsProviderState
        {
            get
            {
                var context = NavigationUi.Instance.CurrentContext;
                if (context == null) return true;
                LocationManager locationManager = context.GetSystemService(Context.LocationService) as LocationManager;
                return (locationManager.IsProviderEnabled(LocationManager.GpsProvider));
            }
        }
        public bool SavingModeState
        {
            get
            {
                var context = NavigationUi.Instance.CurrentContext;
                if (context == null) return true;
                LocationManager locationManager = context.GetSystemService(Context.LocationService) as LocationManager;
                // True only in the network-only state: GPS off and network on.
                return !(locationManager.IsProviderEnabled(LocationManager.GpsProvider)) && (locationManager.IsProviderEnabled(LocationManager.NetworkProvider));
            }
        }
        private void UpdateTableGPS()
        {
            CreateTable();
        }

        public void OnResume()
        {
            // Runs a parked location-mode apply with openSettings true, so it checks the providers
            // again instead of trusting the earlier request; the table is rebuilt in both cases.
            _actionWaite?.Invoke(true);
            CreateTable();
        }

        private void GPSWiFiMobileEvent(bool openSettings)
        {
            _actionWaite = null;
            // When reached from OnResume while the providers are still not both on, the mode is
            // left unchanged and only the table refreshes. Called with false from the setter, it
            // saves directly because the setter already checked.
            if (openSettings && !GPSWiFiMobileState)
            {
                UpdateTableGPS();
                return;
            }
            _curentLocationMode = LocationModeType.HighAccuracy;
            SetInt((int)_curentLocationMode.Value, CurentLocationModeKey);
            Synchronize();
            NewLocationModeType?.Invoke(_curentLocationMode.Value);
            UpdateTableGPS();
        }

        protected override void Subscribe()
        {

        }

        private void OpenSettingsTurnOffEvent(bool openSettings)
        {
            _actionWaite = null;
            _curentLocationMode = LocationModeType.OffMode;
            SetInt((int)_curentLocationMode.Value, CurentLocationModeKey);
            Synchronize();
            NewLocationModeType?.Invoke(_curentLocationMode.Value);
            UpdateTableGPS();
        }

        private void OpenSettingsSavingModeEvent(bool openSettings)
        {
            _actionWaite = null;
            // Same recheck as GPSWiFiMobileEvent, but against LocationHardwareState, so one
            // enabled provider is enough to save SavingModeType.
            if (openSettings && !LocationHardwareState)
            {
                UpdateTableGPS();
                return;
            }
            _curentLocationMode = LocationModeType.SavingModeType;
            SetInt((int)_curentLocationMode.Value, CurentLocationModeKey);
            Synchronize();
            NewLocationModeType?.Invoke(_curentLocationMode.Value);
            UpdateTableGPS();
        }


        protected override void InsertInTable(List<TypeElementSettingsInfo> tableItems)
        {
        }
        public override bool HasFlash
        {
            get
            {
                return MainController.Instance.Flash.FlashAvailable;
            }
        }
        private bool? _hasVibrate = null;
        public override bool HasVibrate
        {
            get
            {
                // Vibrator presence is looked up from the current context on the first read and
                // cached for later reads.
                if (_hasVibrate == null)
                {
                    var currentContext = NavigationUi.Instance.CurrentContext;
                    Vibrator vibrator = currentContext.GetSystemService(Context.VibratorService) as Vibrator;
                    _hasVibrate = vibrator.HasVibrator;
                }
                return _hasVibrate.Value;
            }
        }

        protected override List<TypeElementSettingsInfo> MapType()
        {
            List<TypeElementSettingsInfo> outList = new List<TypeElementSettingsInfo>();
            // The header row appears only when HeaderMaps is active, and the four map choices
            // follow only when MapTypes is also active. The list therefore has 0, 1 or 5 rows.
            if (!ActiveSettings.Contains(SwitchElemetnHeader.HeaderMaps))
                return outList;
            // Description row tagged with MapTypes; when it is tapped, SettingsController passes
            // this header to UpdateTableValues and rebuilds the list.
            outList.Add(new TypeElementSettingsInfo()
            {
                CurrentElement = TypeElementInput.DescriptionButton,
                HeaderType = SwitchElemetnHeader.MapTypes,
                Header = false,
                Description = true,
                CurrentOpenWindow = TypeWindowSettings.WinList,
                CurrentSwitchElemetn = SwitchElemetnName.NULL,
                ElementText = Localize.CurrentLanguage.SettingsList_MAPTYPE,
                DetailText = Localize.CurrentLanguage.SettingsList_SetsTheTypeOfMapTilesToDisplay
            });

            if (!ActiveSettings.Contains(SwitchElemetnHeader.MapTypes))
                return outList;

            // Each choice is a BoxButton keyed by its SwitchElemetnName, which SettingsController
            // reads and toggles through ValueSetting.
            outList.Add(new TypeElementSettingsInfo()
            {
                CurrentElement = TypeElementInput.BoxButton,
                HeaderType = SwitchElemetnHeader.MapTypes,
                CurrentSwitchElemetn = SwitchElemetnName.Hybrid,
                CurrentOpenWindow = TypeWindowSettings.AlarmWindow,
                ElementText = Localize.CurrentLanguage.SettingsList_Hybrid,
                DetailText = Localize.CurrentLanguage.SettingsList_HybridTextGoogle
            });

            outList.Add(new TypeElementSettingsInfo()
            {
                CurrentElement = TypeElementInput.BoxButton,
                HeaderType = SwitchElemetnHeader.MapTypes,
                CurrentSwitchElemetn = SwitchElemetnName.Satellite,
                CurrentOpenWindow = TypeWindowSettings.AlarmWindow,
                ElementText = Localize.CurrentLanguage.SettingsList_Satellite,
                DetailText = Localize.CurrentLanguage.SettingsList_SatelliteTextGoogle
            });
            outList.Add(new TypeElementSettingsInfo()
            {
                CurrentElement = TypeElementInput.BoxButton,
                HeaderType = SwitchElemetnHeader.MapTypes,
                CurrentSwitchElemetn = SwitchElemetnName.Terrain,
                CurrentOpenWindow = TypeWindowSettings.AlarmWindow,
                ElementText = Localize.CurrentLanguage.SettingsList_Terrain,
                DetailText = Localize.CurrentLanguage.SettingsList_TerrainText
            });
            outList.Add(new TypeElementSettingsInfo()
            {
                CurrentElement = TypeElementInput.BoxButton,
                HeaderType = SwitchElemetnHeader.MapTypes,
                CurrentSwitchElemetn = SwitchElemetnName.Normal,
                CurrentOpenWindow = TypeWindowSettings.AlarmWindow,
                ElementText = Localize.CurrentLanguage.SettingsList_Normal,
                DetailText = Localize.CurrentLanguage.SettingsList_NormalText

            });
            return outList;
        }
        public override MapTypes GetSetMapType
        {
            get
            {
                int temp = 0;
                if (!_curentMap.HasValue)
                {
                    // Stored 1, 4, 6, 7 map to Satellite, Hybrid, Normal and Terrain; any other
                    // value, such as 0, falls back to Terrain. The result is cached after the
                    // first read.
                    temp = IntForKey("CurentMapKey");
                    switch (temp)
                    {
                        case 1:
                            this._curentMap = MapTypes.Satellite;
                            return MapTypes.Satellite;
                        case 4:
                            this._curentMap = MapTypes.Hybrid;
                            return MapTypes.Hybrid;
                        case 6:
                            _curentMap = MapTypes.Normal;
                            return MapTypes.Normal;
                        case 7:
                            _curentMap = MapTypes.Terrain;
                            return MapTypes.Terrain;
                        default:
                            _curentMap = MapTypes.Terrain;
                            return MapTypes.Terrain;
                    }
                }
                else
                    return _curentMap.Value;
            }
            set
            {
                // Saving is left to the base setter; this override only changes how the stored
                // number is read back.
                base.GetSetMapType = value;
            }
        }
        public void IdleBrightnessSavingDisable()
        {
            // With permission, switching the saving off goes through the IdleBrightnessSaving
            // setter, which restores the saved brightness. Without permission, the _brightnessMode
            // cache is cleared instead.
            if (NavigationUi.Instance.WriteSettingsPermissionState)
            {
                if (_idleBrightnessSaving && MainController.Instance != null)
                {
                    IdleBrightnessSaving = false;
                }

            }
            else
            {
                _brightnessMode = null;

            }
            // Cleared last, after any restore, so a later disable cannot write these values back
            // again.
            BaseActivity.ScreenBrightnessMode = null;
            BaseActivity.ScreenBrightness = null;
        }

        public override bool IdleBrightnessSavingNewValue
        {
            set
            {
                // When GetWriteSettingsPermission reports no permission, the saving is recorded as
                // off and no system setting is written.
                if (!NavigationUi.Instance.GetWriteSettingsPermission())
                {
                    _idleBrightnessSaving = false;
                    return;
                }
                IdleBrightnessSaving = value;
            }
        }
        public override bool WriteSettingState
        {
            get
            {
                return NavigationUi.Instance.WriteSettingsPermissionState;
            }
        }
        public override bool IdleBrightnessSaving
        {
            set
            {

                // Enabling twice returns early, so the second call cannot overwrite the saved
                // original brightness with the dimmed value. Disabling always runs, so a restore
                // can be repeated.
                if (value && _idleBrightnessSaving == value)
                {
                    return;
                }
                _idleBrightnessSaving = value;
                // The field is set before the permission check, then forced back to false when
                // writing system settings is not allowed.
                if (!WriteSettingState)
                {
                    _idleBrightnessSaving = false;
                    return;
                }
                if (NavigationUi.Instance.CurrentActivity != null)
                {
                    if (value)
                    {
                        // Saves the user's brightness mode and level before overwriting them. Mode
                        // 0 is Android's manual mode, which the fixed level 30 on the 0–255 scale
                        // needs in order to take effect.
                        BaseActivity.ScreenBrightnessMode = this.BrightnessMode;
                        BaseActivity.ScreenBrightness = this.Brightness;
                        Settings.System.PutInt(NavigationUi.Instance.CurrentActivity.ContentResolver, Settings.System.ScreenBrightnessMode, 0);
                        Settings.System.PutInt(NavigationUi.Instance.CurrentActivity.ContentResolver, Settings.System.ScreenBrightness, 30);
                    }
                    else
                    {
                        // Restores only when both saved values exist, as after an earlier enable;
                        // otherwise the system settings are left as they are.
                        if (BaseActivity.ScreenBrightnessMode != null && BaseActivity.ScreenBrightness != null)
                        {
                            Settings.System.PutInt(NavigationUi.Instance.CurrentActivity.ContentResolver, Settings.System.ScreenBrightnessMode, BaseActivity.ScreenBrightnessMode.Value);
                            Settings.System.PutInt(NavigationUi.Instance.CurrentActivity.ContentResolver, Settings.System.ScreenBrightness, BaseActivity.ScreenBrightness.Value);
                        }
                    }
                }
            }
        }
        public override bool IdleTimerDisabled
        {
            set
            {
                if (NavigationUi.Instance.CurrentActivity != null)
                {
                    // True sets KeepScreenOn and TurnScreenOn on the current window, clearing each
                    // flag before adding it; false clears both. Nothing changes when no activity
                    // is current.
                    if (value)
                    {
                        NavigationUi.Instance.CurrentActivity.Window.ClearFlags(WindowManagerFlags.KeepScreenOn);
                        NavigationUi.Instance.CurrentActivity.Window.AddFlags(WindowManagerFlags.KeepScreenOn);
                        NavigationUi.Instance.CurrentActivity.Window.ClearFlags(WindowManagerFlags.TurnScreenOn);
                        NavigationUi.Instance.CurrentActivity.Window.AddFlags(WindowManagerFlags.TurnScreenOn);
                    }
                    else
                    {
                        NavigationUi.Instance.CurrentActivity.Window.ClearFlags(WindowManagerFlags.KeepScreenOn);
                        NavigationUi.Instance.CurrentActivity.Window.ClearFlags(WindowManagerFlags.TurnScreenOn);
                    }
                }
            }
        }
        public override bool GetBLEMandown
        {
            get
            {
                return DataValues.Instance.BLEManDownState;
            }
        }

        /// <summary>
        /// The SOS settings dialog has no section headers to tap open: the safety and logs
        /// sections are opened before it is built.
        /// </summary>
        public void GetSafetyLogsConfig()
        {
            // The Contains checks keep a header from being added twice, so repeated calls leave
            // ActiveSettings unchanged.
            if (!ActiveSettings.Contains(SwitchElemetnHeader.Safety))
            {
                ActiveSettings.Add(SwitchElemetnHeader.Safety);
            }
            if (!ActiveSettings.Contains(SwitchElemetnHeader.Logs))
            {
                ActiveSettings.Add(SwitchElemetnHeader.Logs);
            }
        }

        protected override void CreateTable()
        {
            // Rows are collected in this order, which is the order they are handed to
            // InsertInTable; each section builder returns only the rows its active headers allow.
            SetTableParam();
            List<TypeElementSettingsInfo> firstList = new List<TypeElementSettingsInfo>();
            firstList.AddRange(PttButtons());
            firstList.AddRange(AudioElements());
            firstList.AddRange(NotificationsElements());
            firstList.AddRange(MapType());
            firstList.AddRange(Appearance());
            firstList.AddRange(MessagesElements());
            firstList.AddRange(BatterySavingElements());
            firstList.AddRange(LogsElements());
            firstList.AddRange(Safety());
            InsertInTable(firstList);
        }

        public override List<TypeElementSettingsInfo> Appearance()
        {
            // A single Language row; tapping it in SettingsController moves to the next language,
            // because the row is a LanguageButton with SwitchElemetnName.Language.
            List<TypeElementSettingsInfo> outList = new List<TypeElementSettingsInfo>();
            outList.Add(new TypeElementSettingsInfo()
            {
                Header = false,
                Description = false,
                HeaderType = SwitchElemetnHeader.Appearance, //Appearance
                ElementText = Localize.CurrentLanguage.SettingsList_Language,
                DetailText = Localize.CurrentLanguage.SettingsList_LanguageText,
                OffsetItem = OffsetLevelType.Item,
                CurrentOpenWindow = TypeWindowSettings.WinList,
                CurrentSwitchElemetn = SwitchElemetnName.Language, //Language
                CurrentElement = TypeElementInput.LanguageButton
            });
            return outList;
        }
        #region AudioCodecs
        protected override void AddAudioCodec(PortSIP.AUDIOCODEC_TYPE codec)
        {
            try
            {
                // After a codec is added, G.722.1 gets RTP payload type 112 and Opus gets 111,
                // both from the dynamic range 96–127.
                TRBOSOSService.Instance.Sip.PortSIPSDK.addAudioCodec(codec);
                if (codec == AUDIOCODEC_TYPE.AUDIOCODEC_G7221)
                    TRBOSOSService.Instance.Sip.PortSIPSDK.setAudioCodecPayloadType(AUDIOCODEC_TYPE.AUDIOCODEC_G7221, 112);
                if (codec == AUDIOCODEC_TYPE.AUDIOCODEC_OPUS)
                    TRBOSOSService.Instance.Sip.PortSIPSDK.setAudioCodecPayloadType(AUDIOCODEC_TYPE.AUDIOCODEC_OPUS, 111);
            }
            catch (Exception ex)
            {
                // Failures are logged as the stack trace through EventManager.AddLog and are not
                // rethrown; the other SDK wrappers below follow the same pattern.
                string test = ex.StackTrace;
                EventManager.AddLog?.Invoke(test, LogsState.All);
            }
        }
        public override void SetAudioBitrate(long sessionId)
        {
            base.SetAudioBitrate(sessionId);
        }
        protected override int SetAudioCodecBitrate(long sessionId, PortSIP.AUDIOCODEC_TYPE codec, int bitrate)
        {
            try
            {
                // Returns the SDK's result, or -1 when the call throws.
                return TRBOSOSService.Instance.Sip.PortSIPSDK.setAudioBitrate(sessionId, codec, bitrate);
            }
            catch (Exception ex)
            {
                string test = ex.StackTrace;
                EventManager.AddLog?.Invoke(test, LogsState.All);
                return -1;
            }
        }
        protected override void ClearAudioCodec()
        {
            try
            {
                TRBOSOSService.Instance.Sip.PortSIPSDK.clearAudioCodec();
            }
            catch (Exception ex)
            {
                string test = ex.StackTrace;
                EventManager.AddLog?.Invoke(test, LogsState.All);
            }
        }
        #endregion

        protected override void SetInt(int values, string key)
        {
            // Every storage read and write in this class goes through DataValues.Instance.
            DataValues.Instance.SetInt(values, key);
        }

        protected override void SetString(string values, string key)
        {
            DataValues.Instance.SetString(values, key);
        }

        protected override void SetDouble(double values, string key)
        {
            DataValues.Instance.SetDouble(values, key);
        }

        protected override void SetFloat(float values, string key)
        {
            DataValues.Instance.SetFloat(values, key);
        }

        protected override void Synchronize()
        {
            DataValues.Instance.Synchronize();
        }

        protected override float FloatForKey(string key)
        {
            return DataValues.Instance.FloatForKey(key);
        }

        protected override int IntForKey(string key)
        {
            return DataValues.Instance.IntForKey(key);
        }

        protected override double DoubleForKey(string key)
        {
            return DataValues.Instance.DoubleForKey(key);
        }

        public int Brightness
        {
            get
            {
                // Reads the current system brightness level through the current activity's
                // resolver; the value is saved before the screen is dimmed.
                return Settings.System.GetInt(NavigationUi.Instance.CurrentActivity.ContentResolver, Settings.System.ScreenBrightness);
            }
        }

        public int BrightnessMode
        {
            get
            {
                return Settings.System.GetInt(NavigationUi.Instance.CurrentActivity.ContentResolver, Settings.System.ScreenBrightnessMode);
            }
        }
        protected override void EnableVAD(bool outputValue)
        {
            try
            {
                TRBOSOSService.Instance.Sip.PortSIPSDK.enableVAD(outputValue);
            }
            catch (Exception ex)
            {
                string test = ex.StackTrace;
                EventManager.AddLog?.Invoke(test, LogsState.All);
            }
        }
        protected override void EnableAEC(bool state)
        {
            try
            {
                TRBOSOSService.Instance.Sip.PortSIPSDK.enableAEC(state);
            }
            catch (Exception ex)
            {
                string test = ex.StackTrace;
                EventManager.AddLog?.Invoke(test, LogsState.All);
            }
        }
        protected override void EnableCNG(bool outputValue)
        {
            try
            {
                TRBOSOSService.Instance.Sip.PortSIPSDK.enableCNG(outputValue);
            }
            catch (Exception ex)
            {
                string test = ex.StackTrace;
                EventManager.AddLog?.Invoke(test, LogsState.All);
            }
        }
        protected override void EnableANS(bool state)
        {
            try
            {
                TRBOSOSService.Instance.Sip.PortSIPSDK.enableANS(state);
            }
            catch (Exception ex)
            {
                string test = ex.StackTrace;
                EventManager.AddLog?.Invoke(test, LogsState.All);
            }
        }
        protected override void EnableAGC(bool state)
        {
            try
            {
                TRBOSOSService.Instance.Sip.PortSIPSDK.enableAGC(state);
            }
            catch (Exception ex)
            {
                string test = ex.StackTrace;
                EventManager.AddLog?.Invoke(test, LogsState.All);
            }
        }
        protected override void SetCurrentLanguage(string localize)
        {
            // Sets the language string on MainController inside the try/catch wrapper.
            TryCatchMethod.ActionTryCatch(() => MainController.Instance.CurrentLanguageString = localize);
        }
    }
}
