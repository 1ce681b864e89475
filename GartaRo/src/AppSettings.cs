/*
 * Adapts a shared settings base class to Android, backing its values with the DataValues store and
 * pushing audio and video settings into the PortSIP SDK reached through TRBOnetMobileService.
 * CreateTable gathers the item lists built by the section methods and hands them to
 * TableSettingsList, so each section decides for itself whether to show only its header or its
 * full set of rows, based on ActiveSettings. Location mode is cached in _curentLocationMode and
 * saved with SetInt followed by Synchronize. When the device's location providers are off, the
 * setter stores a pending action in _actionWaite, and OnResume runs it on return to finish or drop
 * the change. Screen brightness saving writes fixed system settings only with write-settings
 * permission, and keeps the previous values on BaseActivity so they can be restored.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Locations;
using Android.OS;
using Android.Provider;
using Android.Views;
using PortSIP;
using System.IO;
using Xamarin.Essentials;

namespace GartaRo
{
    public class AppSettings : AppSettingsBase
    {
      
        #region Методы

        #region Переопределение методов
        /// <summary>
        /// Cache of the location mode; null until the getter first reads the stored integer, and
        /// later changed directly by the commit methods.
        /// </summary>
        LocationModeType? _curentLocationMode = null;
        /// <summary>
        /// Storage key for the location mode integer, shared by the getter and every method that
        /// commits a new mode.
        /// </summary>
        const string CurentLocationModeKey = "CurentLocationModeKey";
        /// <summary>
        /// Runs the base setup first, then Init, so the settings titles are refreshed only after
        /// the base has done its own loading.
        /// </summary>
        public override void ViewDidLoad()
        {
            base.ViewDidLoad();

            Init();
        }
        #endregion
        /// <summary>
        /// Pending completion for a location mode change that needs the user to enable location
        /// providers first; OnResume invokes it with true, and every commit path resets it to null
        /// so it runs at most once.
        /// </summary>
        Action<bool> _actionWaite;

        /// <summary>
        /// Reads BLE support from the main activity at each access, so the PTT section shows the
        /// BLE remap row only when that activity reports support.
        /// </summary>
        protected override bool SupportBle
        {
            get{ return NavigationUi.Instance.AppActivityMain.SupportBLE; }
        }

        #region Установить качество видео

        /// <summary>
        /// Maps a quality level to a resolution and bitrate and applies them, together with a fixed
        /// frame rate, to the SIP SDK; none means use the stored quality from
        /// GetSetStreamVideoQuality.
        /// </summary>
        public override void SetVideoSize(StreamVideoQualityType streamVideo)
        {
            if (streamVideo == StreamVideoQualityType.none)
                streamVideo = GetSetStreamVideoQuality;

            TryCatchMethod.ActionTryCatch(() =>
            {
                // Starting bitrate; every switch branch overwrites it, so the value actually sent
                // always comes from the chosen case.
                int bitrateKbps = 1200;
                const int videoFps = 15;

                int iWidth = 0, iHeight = 0;

                // HD gives 1280x720 at 1800 kbps, SD gives 640x480 at 1000 kbps, and LD or any
                // other value falls back to 176x144 at 350 kbps; for example, SD is sent as
                // setVideoResolution(640, 480).
                switch (streamVideo)
                {
                    case StreamVideoQualityType.HD:
                        iWidth = 1280; iHeight = 720;
                        bitrateKbps = 1800;
                        break;
                    case StreamVideoQualityType.SD:
                        iWidth = 640; iHeight = 480;
                        bitrateKbps = 1000;
                        break;
                    case StreamVideoQualityType.LD:
                    default:
                        iWidth = 176; iHeight = 144;
                        bitrateKbps = 350;
                        break;
                }
                              

                // Always passes the larger dimension as the first argument, so the resolution is
                // given in landscape order whatever the case table holds.
                if (iWidth < iHeight)
                    TRBOnetMobileService.Instance.Sip.PortSIPSDK.setVideoResolution(iHeight, iWidth);
                else
                    TRBOnetMobileService.Instance.Sip.PortSIPSDK.setVideoResolution(iWidth, iHeight);


                // Bitrate and frame rate are both sent with -1 as the first argument; their return
                // codes are kept in locals and not checked.
                int retVal = TRBOnetMobileService.Instance.Sip.PortSIPSDK.setVideoBitrate(-1, bitrateKbps);

                int ret = TRBOnetMobileService.Instance.Sip.PortSIPSDK.setVideoFrameRate(-1, videoFps);
            });
        }
        #endregion

        #region Свойства

        #region Bluetooth

        /// <summary>
        /// The Bluetooth section's properties are plain pass-throughs to the DataValues singleton,
        /// so reads and writes go straight to that shared store with no caching here.
        /// </summary>
        protected override bool BluetoothState
        {
            get => DataValues.Instance.BluetoothState;
            set => DataValues.Instance.BluetoothState = value;
        }

        /// <summary>
        /// Each B_ property holds the configured key for one hardware button action (PTT down and
        /// up, alarm, channel up and down, RTT, playback), stored as a string in DataValues.
        /// </summary>
        protected override string B_PTT_D
        {
            get => DataValues.Instance.PTTDown;
            set => DataValues.Instance.PTTDown = value;
        }

        protected override string B_PTT_U
        {
            get => DataValues.Instance.PTTUp;
            set => DataValues.Instance.PTTUp = value;
        }

        protected override string B_EM
        {
            get => DataValues.Instance.AlarmKey;
            set => DataValues.Instance.AlarmKey = value;
        }

        protected override string B_CH_U
        {
            get => DataValues.Instance.ChUp;
            set => DataValues.Instance.ChUp = value;
        }

        protected override string B_CH_D
        {
            get => DataValues.Instance.ChDown;
            set => DataValues.Instance.ChDown = value;
        }

        protected override string B_RTT
        {
            get => DataValues.Instance.RTTKey;
            set => DataValues.Instance.RTTKey = value;
        }

        protected override string B_PB
        {
            get => DataValues.Instance.PlayBackRecords;
            set => DataValues.Instance.PlayBackRecords = value;
        }

        #region ble
        /// <summary>
        /// BLE_ counterparts of the button keys, kept in separate DataValues fields so a BLE
        /// accessory can use its own mapping next to the wired or built-in buttons.
        /// </summary>
        protected override string BLE_B_PB
        {
            get => DataValues.Instance.PlayBackRecordsBle;
            set => DataValues.Instance.PlayBackRecordsBle = value;
        }

        protected override string BLE_B_PTT_D
        {
            get => DataValues.Instance.PTTDownBLE;
            set => DataValues.Instance.PTTDownBLE = value;
        }

        protected override string BLE_B_PTT_U
        {
            get => DataValues.Instance.PTTUpBLE;
            set => DataValues.Instance.PTTUpBLE = value;
        }

        protected override string BLE_B_EM
        {
            get => DataValues.Instance.AlarmBLE;
            set => DataValues.Instance.AlarmBLE = value;
        }

        protected override string BLE_B_CH_U
        {
            get => DataValues.Instance.ChUpBLE;
            set => DataValues.Instance.ChUpBLE = value;
        }

        protected override string BLE_B_CH_D
        {
            get => DataValues.Instance.ChDownBLE;
            set => DataValues.Instance.ChDownBLE = value;
        }

        protected override string BLE_B_RTT
        {
            get => DataValues.Instance.RTTKeyBLE;
            set => DataValues.Instance.RTTKeyBLE = value;
        }
        #endregion
        #endregion

        #region Video
        /// <summary>
        /// Video parameters (bitrate, codec parameter, frame rate, height, width) are stored in
        /// DataValues and exposed here as the base class's short-named overrides.
        /// </summary>
        protected override int VBT
        {
            get => DataValues.Instance.VideoBit;
            set => DataValues.Instance.VideoBit = value;
        }

        protected override string VCP
        {
            get => DataValues.Instance.VideoCodecParam;
            set => DataValues.Instance.VideoCodecParam = value;
        }

        protected override int VFP
        {
            get => DataValues.Instance.VideoFrame;
            set => DataValues.Instance.VideoFrame = value;
        }

        protected override int VSH
        {
            get => DataValues.Instance.VideoSizeHeight;
            set => DataValues.Instance.VideoSizeHeight = value;
        }

        protected override int VSW
        {
            get => DataValues.Instance.VideoSizeWidth;
            set => DataValues.Instance.VideoSizeWidth = value;
        }
        #endregion
        #endregion

        /// <summary>
        /// Always reports true on Android, whatever the device's theme; GetOperatingSystemThemeDark
        /// gives the actual system theme.
        /// </summary>
        protected override bool SystemNightMode => true;
        /// <summary>
        /// Clears the recent-calls list held by MainController.
        /// </summary>
        protected override void UpdateRecord()
        {
            TryCatchMethod.ActionTryCatch(() => { MainController.Instance.RecentCalls.ClearRecords(); });
        }
        /// <summary>
        /// Shows the bottom bar of the settings screen.
        /// </summary>
        protected override void UpdateAlarm()
        {
            TryCatchMethod.ActionTryCatch(()=>{ SettingsActivity.Instance.ShowBotBar(true); });
        }
        /// <summary>
        /// True only for AppTheme.Dark; Light and Unspecified both give false.
        /// </summary>
        public override bool GetOperatingSystemThemeDark()
        {
            var currentTheme = AppInfo.RequestedTheme;

            if (currentTheme == AppTheme.Dark)
            {
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// Removes all seven button types from both the BLE and the regular button maps before
        /// DataValues reads the configuration again, so the reload starts from empty maps and no
        /// stale mapping survives.
        /// </summary>
        protected override void ReadButtons()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                AppData.RemoveBLEButton(ButtonType.PTT);
                AppData.RemoveBLEButton(ButtonType.Playback);
                AppData.RemoveBLEButton(ButtonType.RTT);
                AppData.RemoveBLEButton(ButtonType.ChUp);
                AppData.RemoveBLEButton(ButtonType.ChDown);
                AppData.RemoveBLEButton(ButtonType.Alarm);
                AppData.RemoveBLEButton(ButtonType.PhoneCall);


                AppData.RemoveButton(ButtonType.PTT);
                AppData.RemoveButton(ButtonType.Playback);
                AppData.RemoveButton(ButtonType.RTT);
                AppData.RemoveButton(ButtonType.ChUp);
                AppData.RemoveButton(ButtonType.ChDown);
                AppData.RemoveButton(ButtonType.Alarm);
                AppData.RemoveButton(ButtonType.PhoneCall);


                // Runs after every removal, so each button that exists afterward comes from this
                // read.
                DataValues.Instance.ReadButton();
            });
        }

        /// <summary>
        /// Updates the controller's language string and switches the Localize tables before calling
        /// the base, so whatever the base does afterward already sees the new language.
        /// </summary>
        protected override void SetCurrentLanguage(string localize)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                MainController.Instance.CurrentLanguageString = localize;
                Localize.SetCurrentLanguage(Localize.CurrentLanguageEnums(localize));
                base.SetCurrentLanguage(localize);
            });
        }

        /// <summary>
        /// Asks the group page fragment to refresh all of its content.
        /// </summary>
        protected override void UpdateGroup()
        {
            TryCatchMethod.ActionTryCatch(() => { PageGroupFragment.NewInstance.UpdateAll(); });
        }

        /// <summary>
        /// Builds the Configuration section: one header row, then the action rows only when the
        /// section is in ActiveSettings, giving from one to five items.
        /// </summary>
        public override List<TypeElementSettingsInfo> ConfigsElements()
        {
            List<TypeElementSettingsInfo> items = new List<TypeElementSettingsInfo>()
            {
                new TypeElementSettingsInfo{Header = true, Description = false ,HeaderType = SwitchElemetnHeader.Configuration,ElementText = Localize.CurrentLanguage.SettingsList_Configuration.ToUpper(), DetailText = "",CurrentOpenWindow = TypeWindowSettings.AudioRingtone, CurrentSwitchElemetn = SwitchElemetnName.None}
            };

            // Section not active: return just the header, so the table shows a collapsed entry.
            if (!ActiveSettings.Contains(SwitchElemetnHeader.Configuration))
                return items;

            items.Add(new TypeElementSettingsInfo { CurrentOpenWindow = TypeWindowSettings.Configuration, CurrentElement = TypeElementInput.Button, HeaderType = SwitchElemetnHeader.Configuration, CurrentSwitchElemetn = SwitchElemetnName.ShowQRSettings, ElementText = Localize.CurrentLanguage.Settings_ShowQRSettings.ToUpper(), DetailText = "", OffsetItem = OffsetLevelType.Level_2 });

            // The scan-QR row appears only when the device has a camera and LoadingActivity
            // reported PlayServiceType.Success; without either, the section has show, save and
            // load only.
            if (AppData.HasCamera && LoadingActivity.PlayServiceStatus == PlayServiceType.Success)
                items.Add(new TypeElementSettingsInfo { CurrentOpenWindow = TypeWindowSettings.Configuration, CurrentElement = TypeElementInput.Button, HeaderType = SwitchElemetnHeader.Configuration, CurrentSwitchElemetn = SwitchElemetnName.ScanQRSettings, ElementText = Localize.CurrentLanguage.Settings_ScanQrSettings.ToUpper(), DetailText = "", OffsetItem = OffsetLevelType.Level_2 });


            items.Add(new TypeElementSettingsInfo { CurrentOpenWindow = TypeWindowSettings.Configuration, CurrentElement = TypeElementInput.Button, HeaderType = SwitchElemetnHeader.Configuration, CurrentSwitchElemetn = SwitchElemetnName.SaveSettings, ElementText = Localize.CurrentLanguage.Settings_SaveSettings.ToUpper(), DetailText = "", OffsetItem = OffsetLevelType.Level_2 });
            items.Add(new TypeElementSettingsInfo { CurrentOpenWindow = TypeWindowSettings.Configuration, CurrentElement = TypeElementInput.Button, HeaderType = SwitchElemetnHeader.Configuration, CurrentSwitchElemetn = SwitchElemetnName.LoadSettings, ElementText = Localize.CurrentLanguage.Settings_LoadSettings.ToUpper(), DetailText = "", OffsetItem = OffsetLevelType.Level_2 });

            return items;
        }

      
        /// <summary>
        /// Read-only pass-through of the BLE man-down flag from DataValues.
        /// </summary>
        public override bool GetBLEMandown
        {
            get
            {
                return DataValues.Instance.BLEManDownState;
            }

        }
        /// <summary>
        /// Read-only pass-through of the high BLE man-down flag from DataValues.
        /// </summary>
        public override bool GetHighBLEMandown
        {
            get
            {
                return DataValues.Instance.BLEHighManDownState;
            }
        }

        #region State Bluetooth
        /// <summary>
        /// Routes the voice session's output to Bluetooth when a Bluetooth device is connected and
        /// back to the speaker when it is not, passing false as the second argument in both cases.
        /// </summary>
        public override void NewBluetoothState(bool state)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (state)
                {
                    MainController.Instance.SessionVoice.SetLoudspeakerStatus(AudioDeviceType.Bluetooth, false);
                }
                else
                {
                    MainController.Instance.SessionVoice.SetLoudspeakerStatus(AudioDeviceType.Speaker, false);
                }
            });
        }

        #endregion


        #region Качество видео
        /// <summary>
        /// Returns an empty list, so this platform adds no video quality rows.
        /// </summary>
        protected override List<TypeElementSettingsInfo> MessagesVideoQuality()
        {
            List<TypeElementSettingsInfo> items = new List<TypeElementSettingsInfo>();

            return items;

        }

        #endregion

        #region Звуки
        /// <summary>
        /// Builds the ringtone section: a description row, then, only when the section is active,
        /// three buttons whose detail text is the chosen ringtone's name.
        /// </summary>
        protected override List<TypeElementSettingsInfo> AudioRingtone()
        {
            List<TypeElementSettingsInfo> items = new List<TypeElementSettingsInfo>()
            {
                new TypeElementSettingsInfo() { CurrentElement = TypeElementInput.None, HeaderType = SwitchElemetnHeader.AudioRingtone,Header = false, Description = true,CurrentOpenWindow = TypeWindowSettings.AudioRingtone, CurrentSwitchElemetn = SwitchElemetnName.None, ElementText = Localize.CurrentLanguage.SettingsList_Ringtones, DetailText = Localize.CurrentLanguage.SettingsList_RingtonesText }
            };

            if (!ActiveSettings.Contains(SwitchElemetnHeader.AudioRingtone))
                return items;

            // Each label starts as the generic ringtone detail text and is replaced below only
            // when a ringtone path is stored.
            var ringtoneAlarmName = Localize.CurrentLanguage.SettingsList_RingtoneDetail;
            var ringtoneRTTName = Localize.CurrentLanguage.SettingsList_RingtoneDetail;
            var ringtoneDuplexAudioName = Localize.CurrentLanguage.SettingsList_RingtoneDetail;
            var ringtoneDuplexVideoName = Localize.CurrentLanguage.SettingsList_RingtoneDetail;

            // GetFileNameWithoutExtension turns a stored path such as "tones/beep.mp3" into
            // "beep", so only the bare file name is displayed.
            if (!string.IsNullOrEmpty(DataValues.Instance.Ringtone_Alarm))
                ringtoneAlarmName = System.IO.Path.GetFileNameWithoutExtension(DataValues.Instance.Ringtone_Alarm);
            if (!string.IsNullOrEmpty(DataValues.Instance.Ringtone_RTT))
                ringtoneRTTName = System.IO.Path.GetFileNameWithoutExtension(DataValues.Instance.Ringtone_RTT);
            if (!string.IsNullOrEmpty(DataValues.Instance.Ringtone_DuplexAudio))
                ringtoneDuplexAudioName = System.IO.Path.GetFileNameWithoutExtension(DataValues.Instance.Ringtone_DuplexAudio);
            if (!string.IsNullOrEmpty(DataValues.Instance.Ringtone_DuplexVideo))
                ringtoneDuplexVideoName = System.IO.Path.GetFileNameWithoutExtension(DataValues.Instance.Ringtone_DuplexVideo);

            // Rows are added in the order duplex audio, duplex video, RTT.
            items.Add(new TypeElementSettingsInfo { CurrentElement = TypeElementInput.Button, HeaderType = SwitchElemetnHeader.AudioRingtone, OffsetItem = OffsetLevelType.Level_2, CurrentSwitchElemetn = SwitchElemetnName.RingtoneDuplexAudio, ElementText = Localize.CurrentLanguage.SettingsList_RingtoneDuplexAudio, DetailText = ringtoneDuplexAudioName });
            items.Add(new TypeElementSettingsInfo { CurrentElement = TypeElementInput.Button, HeaderType = SwitchElemetnHeader.AudioRingtone, OffsetItem = OffsetLevelType.Level_2, CurrentSwitchElemetn = SwitchElemetnName.RingtoneDuplexVideo, ElementText = Localize.CurrentLanguage.SettingsList_RingtoneDuplexVideo, DetailText = ringtoneDuplexVideoName });
            items.Add(new TypeElementSettingsInfo { CurrentElement = TypeElementInput.Button, HeaderType = SwitchElemetnHeader.AudioRingtone, OffsetItem = OffsetLevelType.Level_2, CurrentSwitchElemetn = SwitchElemetnName.RingtoneRTT, ElementText = Localize.CurrentLanguage.SettingsList_RingtoneRTT, DetailText = ringtoneRTTName });
            return items;
        }
        #endregion

        #region Блокировка экрана
        /// <summary>
        /// Lock screen rows do not check ActiveSettings, so all three switches (unlock on PTT,
        /// unlock on alarm, show on lock screen) are returned every time.
        /// </summary>
        protected override List<TypeElementSettingsInfo> LockScreenSettings()
        {
            List<TypeElementSettingsInfo> items = new List<TypeElementSettingsInfo>();

            items.Add(new TypeElementSettingsInfo { CurrentElement = TypeElementInput.Switch, HeaderType = SwitchElemetnHeader.LockScreen, OffsetItem = OffsetLevelType.Level_2, CurrentSwitchElemetn = SwitchElemetnName.UnlockScreenPTT, ElementText = Localize.CurrentLanguage.SettingsList_UnlockScreenPTT, DetailText = Localize.CurrentLanguage.SettingsList_UnlockScreenPTTDETAIL });
            items.Add(new TypeElementSettingsInfo { CurrentElement = TypeElementInput.Switch, HeaderType = SwitchElemetnHeader.LockScreen, OffsetItem = OffsetLevelType.Level_2, CurrentSwitchElemetn = SwitchElemetnName.UnlockScreenAlarm, ElementText = Localize.CurrentLanguage.SettingsList_UnlockScreenAlarm, DetailText = Localize.CurrentLanguage.SettingsList_UnlockScreenAlarmDETAIL });
            items.Add(new TypeElementSettingsInfo { CurrentElement = TypeElementInput.Switch, HeaderType = SwitchElemetnHeader.LockScreen, OffsetItem = OffsetLevelType.Level_2, CurrentSwitchElemetn = SwitchElemetnName.ShowAppOnLockScreen, ElementText = Localize.CurrentLanguage.SettingsList_ShowOnLockScreen, DetailText = Localize.CurrentLanguage.SettingsList_ShowOnLockScreenDETAIL });
            return items;
        }

        #endregion

        
        /// <summary>
        /// Refreshes the titles in the settings activity and the main activity, then lets the base
        /// apply its own title changes.
        /// </summary>
        protected override void SetLanguageTittle()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                SettingsActivity.NewInstance().UpdateTitles();
                NavigationUi.Instance.AppActivityMain.UpdateTitles();
                base.SetLanguageTittle();
            });

        }

        #region Уведомления
        /// <summary>
        /// Builds the push notification section: a description row, then the IP push switch, plus a
        /// disconnect-push switch on newer systems.
        /// </summary>
        protected override List<TypeElementSettingsInfo> PushNotification()
        {
            List<TypeElementSettingsInfo> items = new List<TypeElementSettingsInfo>();

            try
            {
                items.Add(new TypeElementSettingsInfo() { CurrentElement = TypeElementInput.None, HeaderType = SwitchElemetnHeader.PushNotification, Header = false, Description = true, CurrentOpenWindow = TypeWindowSettings.Push, CurrentSwitchElemetn = SwitchElemetnName.None, ElementText = Localize.CurrentLanguage.SettingsList_AppSystemPushItem, DetailText = Localize.CurrentLanguage.SettingsList_AppSystemPushItemDetail });

                // Inactive section: only the description row is returned.
                if (!ActiveSettings.Contains(SwitchElemetnHeader.PushNotification))
                    return items;

                items.Add(new TypeElementSettingsInfo { CurrentElement = TypeElementInput.Switch, HeaderType = SwitchElemetnHeader.PushNotification, CurrentSwitchElemetn = SwitchElemetnName.IPpushNotification, ElementText = Localize.CurrentLanguage.SettingsList_PushNotifyIPItem, IsCodec = false, DetailText = Localize.CurrentLanguage.SettingsList_PushNotifyIPItemDetail });

                // The disconnect notification switch is added only when the SDK level is 20 or
                // higher.
                if ((int)Android.OS.Build.VERSION.SdkInt >= 20)
                    items.Add(new TypeElementSettingsInfo { CurrentElement = TypeElementInput.Switch, HeaderType = SwitchElemetnHeader.PushNotification, CurrentSwitchElemetn = SwitchElemetnName.DisconnectPushNotification, ElementText = Localize.CurrentLanguage.SettingsList_PushNotifyDisconnectItem, IsCodec = false, DetailText = Localize.CurrentLanguage.SettingsList_PushNotifyDisconnectItemDetail });

                return items;
            }
            catch (Exception exp)
            {
                var e = exp.StackTrace;

                EventManager.AddLog?.Invoke(e, LogsState.Error);
                return items;
            }
            
        }

        #endregion

        #region Работа в фоновом режиме
        /// <summary>
        /// Builds the background-work section: a description row, then three check boxes for the
        /// always, on-destroy and on-pause modes when the section is active.
        /// </summary>
        protected override List<TypeElementSettingsInfo> WorkOnBackgroundMode()
        {
            List<TypeElementSettingsInfo> items = new List<TypeElementSettingsInfo>()
            {
                new TypeElementSettingsInfo() { CurrentElement = TypeElementInput.None, HeaderType = SwitchElemetnHeader.WorkOnBackground,Header = false, Description = true,CurrentOpenWindow = TypeWindowSettings.BackgroundType, CurrentSwitchElemetn = SwitchElemetnName.None, ElementText = Localize.CurrentLanguage.SettingsList_BACKGROUNGMODE, DetailText = Localize.CurrentLanguage.SettingsList_BACKGROUNGMODEDetail }
            };
            try
            {
                
                if (!ActiveSettings.Contains(SwitchElemetnHeader.WorkOnBackground))
                    return items;

                items.Add(new TypeElementSettingsInfo { CurrentElement = TypeElementInput.ChekBox, HeaderType = SwitchElemetnHeader.WorkOnBackground, CurrentSwitchElemetn = SwitchElemetnName.BgModeAlways, CurrentOpenWindow = TypeWindowSettings.BackgroundType, ElementText = Localize.CurrentLanguage.SettingsList_BGAlways, DetailText = Localize.CurrentLanguage.SettingsList_BGAlwaysDetail });
                items.Add(new TypeElementSettingsInfo { CurrentElement = TypeElementInput.ChekBox, HeaderType = SwitchElemetnHeader.WorkOnBackground, CurrentSwitchElemetn = SwitchElemetnName.BgModeDestroy, CurrentOpenWindow = TypeWindowSettings.BackgroundType, ElementText = Localize.CurrentLanguage.SettingsList_BGDestroy, DetailText = Localize.CurrentLanguage.SettingsList_BGDestroyDetail });
                items.Add(new TypeElementSettingsInfo { CurrentElement = TypeElementInput.ChekBox, HeaderType = SwitchElemetnHeader.WorkOnBackground, CurrentSwitchElemetn = SwitchElemetnName.BgModePause, CurrentOpenWindow = TypeWindowSettings.BackgroundType, ElementText = Localize.CurrentLanguage.SettingsList_BGPause, DetailText = Localize.CurrentLanguage.SettingsList_SettingsList_BGPauseDetail });

                return items;
            }
            catch (Exception exp)
            {
                var b = exp.StackTrace;

                EventManager.AddLog?.Invoke(b, LogsState.Error);
                return items;
            }

        }

        #endregion

        #region Init
        /// <summary>
        /// Refreshes the settings screen titles, but only when SettingsActivity.NewInstance()
        /// returns an instance.
        /// </summary>
        public void Init()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (SettingsActivity.NewInstance() == null)
                    return;

                SettingsActivity.NewInstance().UpdateTitles();
            });
        }
        #endregion

        #region CurrentLocationMode
        /// <summary>
        /// Lazily loads and caches the location mode, then applies the service's rule on whether
        /// location may be turned off.
        /// </summary>
        public override LocationModeType GetSetLocationModeType
        {
            get
            {
                int retVal = 0;
                // Stored value 1 maps to GPS, 2 to SavingModeType and 3 to OffMode; any other
                // number, such as a missing key read as some other value, falls back to GPS.
                if (!_curentLocationMode.HasValue)
                {
                    retVal = IntForKey(CurentLocationModeKey);
                    switch (retVal)
                    {
                        case 1:
                            _curentLocationMode = LocationModeType.GPS;
                            break;
                        case 2:
                            _curentLocationMode = LocationModeType.SavingModeType;
                            break;
                        case 3:
                            _curentLocationMode = LocationModeType.OffMode;
                            break;
                        default:
                            _curentLocationMode = LocationModeType.GPS;
                            break;
                    }

                }

                // When the registered service does not allow disabling location, a cached OffMode
                // is shown as SavingModeType; only the cache changes, and nothing new is saved.
                if (!AppData.CurrentRegisterService.AllowDisableLocation && _curentLocationMode == LocationModeType.OffMode)
                {
                    _curentLocationMode = LocationModeType.SavingModeType;
                }

                return _curentLocationMode.Value;
            }
            // Switches on the enum's integer value using the same 1, 2 and 3 cases as the getter,
            // and drops any earlier pending action first.
            set
            {
                var retValue = (int)value;

                _actionWaite = null;

                switch (retValue)
                {
                    // GPS: if any of the gps, network or fused providers is on, the mode is
                    // committed at once; otherwise GPSWiFiMobileEvent is kept as the pending
                    // action and NewLocationModeType(GPS) is raised, and the commit waits for
                    // OnResume.
                    case 1:
                        if (GPSWiFiMobileState)
                        {
                            GPSWiFiMobileEvent(false);
                        }
                        else
                        {
                            _actionWaite = GPSWiFiMobileEvent;
                            NewLocationModeType?.Invoke(LocationModeType.GPS);
                        }
                        break;
                    // Saving mode: commits at once if the network or gps provider is on, or else
                    // defers to OpenSettingsSavingModeEvent through _actionWaite, in the same way
                    // as the GPS case.
                    case 2:
                        if (LocationHardwareState)
                        {
                            OpenSettingsSavingModeEvent(false);
                        }
                        else
                        {
                            _actionWaite = OpenSettingsSavingModeEvent;
                            NewLocationModeType?.Invoke(LocationModeType.SavingModeType);
                        }
                        break;
                    // Off mode never waits for the device; it is committed and saved immediately.
                    case 3:
                        OpenSettingsTurnOffEvent(false);
                        break;
                    // Unknown values reset to GPS, which is saved and announced without checking
                    // the providers.
                    default:
                        _curentLocationMode = LocationModeType.GPS;
                        SetInt((int)_curentLocationMode, CurentLocationModeKey);
                        Synchronize();

                        NewLocationModeType?.Invoke(LocationModeType.GPS);
                        break;
                }

            }
        }

        /// <summary>
        /// True when either the network or the gps provider is enabled.
        /// </summary>
        public bool LocationHardwareState
        {
            get
            {
                var context = NavigationUi.Instance.CurrentContext;
                var gpsManager = (LocationManager)context.GetSystemService(Android.Content.Context.LocationService);

                var mode = (gpsManager.IsProviderEnabled("network") || gpsManager.IsProviderEnabled("gps"));

                return mode;
            }
        }

        /// <summary>
        /// True when any of the gps, network or fused providers is enabled; with no current context
        /// it reports true, so a mode change then commits without waiting.
        /// </summary>
        public bool GPSWiFiMobileState
        {
            get
            {
                var context = NavigationUi.Instance.CurrentContext;

                if (context == null)
                    return true;

                var gpsManager = (LocationManager)context.GetSystemService(Android.Content.Context.LocationService);

                var mode = gpsManager.IsProviderEnabled("gps") || gpsManager.IsProviderEnabled("network") || gpsManager.IsProviderEnabled("fused");

                return mode;
            }
        }

        /// <summary>
        /// Reports only the gps provider; true when there is no current context.
        /// </summary>
        public bool GpsProviderState
        {
            get
            {
                var context = NavigationUi.Instance.CurrentContext;

                if (context == null)
                    return true;

                var gpsManager = (LocationManager)context.GetSystemService(Android.Content.Context.LocationService);

                return gpsManager.IsProviderEnabled("gps");
            }
        }

        /// <summary>
        /// True when gps is off but network is on; also true when there is no current context.
        /// </summary>
        public bool SavingModeState
        {
            get
            {
                var context = NavigationUi.Instance.CurrentContext;

                if (context == null)
                    return true;

                var gpsManager = (LocationManager)context.GetSystemService(Android.Content.Context.LocationService);

                return !gpsManager.IsProviderEnabled("gps") && gpsManager.IsProviderEnabled("network");
            }
        }

        /// <summary>
        /// Rebuilds the whole settings table after a location mode change.
        /// </summary>
        void UpdateTableGPS()
        {
            CreateTable();
        }

        /// <summary>
        /// Called when the screen comes back: completes any pending location change with
        /// openSettings set to true, then rebuilds the table so the rows match the current state.
        /// </summary>
        public void OnResume()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                _actionWaite?.Invoke(true);
                CreateTable();
            });
        }


        /// <summary>
        /// Commits GPS mode unless it was reached from OnResume (openSettings true) and the
        /// providers are still all off; in that case the mode stays unchanged and only the table is
        /// refreshed.
        /// </summary>
        void GPSWiFiMobileEvent(bool openSettings)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                // Cleared first so that the pending action cannot run again on a later resume.
                _actionWaite = null;

                if (openSettings && !GPSWiFiMobileState)
                {
                    UpdateTableGPS();
                }
                else
                {
                    // Commit order: cache, save the integer, flush with Synchronize, notify
                    // listeners, then rebuild the table.
                    _curentLocationMode = LocationModeType.GPS;
                    SetInt((int)_curentLocationMode, CurentLocationModeKey);
                    Synchronize();

                    NewLocationModeType?.Invoke(_curentLocationMode.Value);
                    UpdateTableGPS();

                }
            });
        }


        /// <summary>
        /// Commits OffMode without any provider check; the openSettings argument is not used.
        /// </summary>
        void OpenSettingsTurnOffEvent(bool openSettings)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                _actionWaite = null;

                _curentLocationMode = LocationModeType.OffMode;
                SetInt((int)_curentLocationMode, CurentLocationModeKey);
                Synchronize();

                NewLocationModeType?.Invoke(_curentLocationMode.Value);
                UpdateTableGPS();
            });
        }


        /// <summary>
        /// Commits saving mode unless it came from OnResume and neither the network nor the gps
        /// provider has been turned on.
        /// </summary>
        void OpenSettingsSavingModeEvent(bool openSettings)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                _actionWaite = null;

                if (openSettings && !LocationHardwareState)
                {
                    UpdateTableGPS();
                }
                else
                {

                    _curentLocationMode = LocationModeType.SavingModeType;
                    SetInt((int)_curentLocationMode, CurentLocationModeKey);
                    Synchronize();

                    NewLocationModeType?.Invoke(_curentLocationMode.Value);
                    UpdateTableGPS();
                }
            });
        }

        #endregion



        #region Внтуренние классы

        /// <summary>
        /// Hands the assembled rows to the TableSettingsList instance in one AddRange call, passing
        /// false as its second argument.
        /// </summary>
        protected override void InsertInTable(List<TypeElementSettingsInfo> tableItems)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                TableSettingsList.NewInstance.AddRange(tableItems, false);
            });
        }
        #endregion


        #region hasFlash, hasVibrate
        /// <summary>
        /// Flash availability comes straight from MainController's flash component.
        /// </summary>
        public override bool HasFlash
        {
            get
            {
                return MainController.Instance.Flash.FlashAvailable;
            }
        }

        /// <summary>
        /// Queries the vibrator service once and caches the answer in _hasVibrate, so later reads
        /// skip the system service.
        /// </summary>
        public override bool HasVibrate
        {
            get
            {
                if (!_hasVibrate.HasValue)
                {
                    Vibrator _vibrator = (Vibrator)NavigationUi.Instance.CurrentContext.GetSystemService(Context.VibratorService);
                    _hasVibrate = _vibrator.HasVibrator;
                }

                return _hasVibrate.Value;
            }
        }


        #endregion

        #region TypePageSettings
        /// <summary>
        /// Map section with two nested gates: the LocationMaps header always appears, the map-type
        /// description only when LocationMaps is active, and the four map check boxes only when
        /// MapType is active too.
        /// </summary>
        protected override List<TypeElementSettingsInfo> MapType()
        {
            List<TypeElementSettingsInfo> items = new List<TypeElementSettingsInfo>()
            {
                new TypeElementSettingsInfo() { Header = true, HeaderType = SwitchElemetnHeader.LocationMaps, Description = false,ElementText = Localize.CurrentLanguage.SettingsList_LOCATIONMAPS, DetailText = "" }
            };

            if (!ActiveSettings.Contains(SwitchElemetnHeader.LocationMaps))
                return items;

            items.Add(new TypeElementSettingsInfo() { CurrentElement = TypeElementInput.None, HeaderType = SwitchElemetnHeader.MapType, Header = false, Description = true, CurrentOpenWindow = TypeWindowSettings.AudioRingtone, CurrentSwitchElemetn = SwitchElemetnName.None, ElementText = Localize.CurrentLanguage.SettingsList_MAPTYPE, DetailText = Localize.CurrentLanguage.SettingsList_SetsTheTypeOfMapTilesToDisplay });

            if (!ActiveSettings.Contains(SwitchElemetnHeader.MapType))
                return items;

            items.Add(new TypeElementSettingsInfo { CurrentElement = TypeElementInput.ChekBox, HeaderType = SwitchElemetnHeader.MapType, CurrentSwitchElemetn = SwitchElemetnName.Hybrid, CurrentOpenWindow = TypeWindowSettings.MapType, ElementText = Localize.CurrentLanguage.SettingsList_Hybrid, DetailText = Localize.CurrentLanguage.SettingsList_HybridTextGoogle });
            items.Add(new TypeElementSettingsInfo { CurrentElement = TypeElementInput.ChekBox, HeaderType = SwitchElemetnHeader.MapType, CurrentSwitchElemetn = SwitchElemetnName.Satellite, CurrentOpenWindow = TypeWindowSettings.MapType, ElementText = Localize.CurrentLanguage.SettingsList_Satellite, DetailText = Localize.CurrentLanguage.SettingsList_SatelliteTextGoogle });
            items.Add(new TypeElementSettingsInfo { CurrentElement = TypeElementInput.ChekBox, HeaderType = SwitchElemetnHeader.MapType, CurrentSwitchElemetn = SwitchElemetnName.Terrain, CurrentOpenWindow = TypeWindowSettings.MapType, ElementText = Localize.CurrentLanguage.SettingsList_Terrain, DetailText = Localize.CurrentLanguage.SettingsList_TerrainText });
            items.Add(new TypeElementSettingsInfo { CurrentElement = TypeElementInput.ChekBox, HeaderType = SwitchElemetnHeader.MapType, CurrentSwitchElemetn = SwitchElemetnName.Normal, CurrentOpenWindow = TypeWindowSettings.MapType, ElementText = Localize.CurrentLanguage.SettingsList_Normal, DetailText = Localize.CurrentLanguage.SettingsList_NormalText });

            return items;
        }
        /// <summary>
        /// Тип карты
        /// </summary>
        public override MapTypes GetSetMapType
        {
            // On first read, maps the stored integer: 1 or 2 to Hybrid, 4 or 5 to Satellite, 6 to
            // Terrain, and 7 or anything else (3 included) to Normal; each case caches and returns
            // at once.
            get
            {
                int retVal = 0;
                if (!_curentMap.HasValue)
                {
                    retVal = IntForKey("CurentMapKey");
                    switch (retVal)
                    {
                        case 1:
                        case 2:
                            _curentMap = MapTypes.Hybrid;
                            return MapTypes.Hybrid;
                        case 4:
                        case 5:
                            _curentMap = MapTypes.Satellite;
                            return MapTypes.Satellite;
                        case 6:
                            _curentMap = MapTypes.Terrain;
                            return MapTypes.Terrain;
                        case 7:
                        default:
                            _curentMap = MapTypes.Normal;
                            return MapTypes.Normal;
                    }

                }

                return _curentMap.Value;
            }
            // Writes go to the base implementation; this override only changes how the value is
            // read.
            set => base.GetSetMapType = value;
        }
        #endregion

        /// <summary>
        /// Turns brightness saving off when the app may write system settings and saving is active,
        /// which restores the saved values; it then clears the saved brightness on BaseActivity in
        /// all cases.
        /// </summary>
        public void IdleBrightnessSavingDisable()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                // Without write permission nothing is restored; only the base's cached
                // _brightnessMode is cleared.
                if (NavigationUi.Instance.WriteSettingsPermissionState)
                {
                    if (_idleBrightnessSaving && MainController.Instance != null)
                    {
                        IdleBrightnessSaving = false;
                    }
                }
                else
                    _brightnessMode = null;

                // Cleared after the restore above, because the IdleBrightnessSaving setter reads
                // these values to restore them.
                BaseActivity.ScreenBrightnessMode = null;
                BaseActivity.ScreenBrightness = null;
            });
        }

        /// <summary>
        /// Requests or checks write-settings permission first; if it is denied, the flag is set to
        /// false directly and the system settings are not touched.
        /// </summary>
        public override bool IdleBrightnessSavingNewValue
        {
            set
            {
                var permission = NavigationUi.Instance.GetWriteSettingsPermission();

                if (!permission)
                {
                    _idleBrightnessSaving = false;
                }
                else
                    IdleBrightnessSaving = value;
            }
        }

        /// <summary>
        /// Cache for HasVibrate; null means the vibrator service has not been queried yet.
        /// </summary>
        bool? _hasVibrate = null;

        /// <summary>
        /// Live read of the write-settings permission from NavigationUi.
        /// </summary>
        public override bool WriteSettingState
        {
            get
            {
                return NavigationUi.Instance.WriteSettingsPermissionState;
            }
        }

        /// <summary>
        /// Whether the low brightness is currently applied; set and reset by the
        /// IdleBrightnessSaving setter.
        /// </summary>
        bool _idleBrightnessSaving = false;

        /// <summary>
        /// Turning saving on stores the current brightness mode and level on BaseActivity, then
        /// writes mode 0 and level 30; turning it off writes the stored values back.
        /// </summary>
        public override bool IdleBrightnessSaving
        {
            set
            {
                
                // Turning on twice is ignored, so the second call cannot overwrite the saved
                // values with the already-lowered ones.
                if (value && _idleBrightnessSaving == value)
                    return;
                _idleBrightnessSaving = value;

                // Without permission the flag is forced back to false, so it never claims a state
                // that was not applied.
                if (!WriteSettingState)
                {
                    _idleBrightnessSaving = false;
                    return;
                }

                // With no current activity there is no ContentResolver to use, so only the flag
                // changes.
                if (NavigationUi.Instance.CurrentActivity != null)
                {

                    if (value)
                    {
                        BaseActivity.ScreenBrightnessMode = BrightnessMode;
                        BaseActivity.ScreenBrightness = Brightness;

                        Settings.System.PutInt(NavigationUi.Instance.CurrentActivity.ContentResolver, Settings.System.ScreenBrightnessMode, 0);
                        Settings.System.PutInt(NavigationUi.Instance.CurrentActivity.ContentResolver, Settings.System.ScreenBrightness, 30);
                    }
                    else
                    {
                        // Restores only when both the mode and the level were saved, so a disable
                        // without an earlier enable writes nothing.
                        if(BaseActivity.ScreenBrightnessMode.HasValue && BaseActivity.ScreenBrightness.HasValue) {
                            Settings.System.PutInt(NavigationUi.Instance.CurrentActivity.ContentResolver, Settings.System.ScreenBrightnessMode, BaseActivity.ScreenBrightnessMode.Value);
                            Settings.System.PutInt(NavigationUi.Instance.CurrentActivity.ContentResolver, Settings.System.ScreenBrightness, BaseActivity.ScreenBrightness.Value);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reads the system brightness level through the current activity's ContentResolver; it
        /// needs a current activity.
        /// </summary>
        public int Brightness
        {
            get
            {
                return Settings.System.GetInt(NavigationUi.Instance.CurrentActivity.ContentResolver, Settings.System.ScreenBrightness);
            }
        }

        /// <summary>
        /// Reads the system brightness mode in the same way; IdleBrightnessSaving saves it before
        /// overwriting it.
        /// </summary>
        public int BrightnessMode
        {
            get
            {
                return Settings.System.GetInt(NavigationUi.Instance.CurrentActivity.ContentResolver, Settings.System.ScreenBrightnessMode);

            }
        }

        /// <summary>
        /// True sets both KeepScreenOn and TurnScreenOn on the current window (each is cleared
        /// before it is added); false clears both. It does nothing when there is no current
        /// activity.
        /// </summary>
        public override bool IdleTimerDisabled
        {
            set
            {
                if (NavigationUi.Instance.CurrentActivity != null)
                {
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
        /// <summary>
        /// Extends the base PTT rows, when the section is active, with device-dependent rows: the
        /// external hardware switch, key codes, an optional BLE remap, hardware volume and media
        /// buttons.
        /// </summary>
        protected override List<TypeElementSettingsInfo> PttButtons()
        {
            List<TypeElementSettingsInfo> items = new List<TypeElementSettingsInfo>();
            items.AddRange(base.PttButtons());

            if (!ActiveSettings.Contains(SwitchElemetnHeader.PttButtons))
                return items;

            // The external hardware switch appears only when AppData.SupportDevice is false.
            if (!AppData.SupportDevice)
                items.Add(new TypeElementSettingsInfo { CurrentOpenWindow = TypeWindowSettings.Ptt, CurrentElement = TypeElementInput.Switch, HeaderType = SwitchElemetnHeader.PttButtons, CurrentSwitchElemetn = SwitchElemetnName.HardwearExternal, ElementText = Localize.CurrentLanguage.SettingsList_HardwearExternal, DetailText = Localize.CurrentLanguage.SettingsList_HardwearExternalDetaile, OffsetItem = OffsetLevelType.Level_2 });
            items.Add(new TypeElementSettingsInfo { CurrentOpenWindow = TypeWindowSettings.Ptt, CurrentElement = TypeElementInput.Button, HeaderType = SwitchElemetnHeader.PttButtons, CurrentSwitchElemetn = SwitchElemetnName.KeyCodeButtons, ElementText = Localize.CurrentLanguage.Settings_KeyСodeButtons.ToUpper(), DetailText = Localize.CurrentLanguage.Settings_KeyСodeButtonsDetails, OffsetItem = OffsetLevelType.Level_2 });
            if (SupportBle)
                items.Add(new TypeElementSettingsInfo { CurrentOpenWindow = TypeWindowSettings.Ptt, CurrentElement = TypeElementInput.Button, HeaderType = SwitchElemetnHeader.PttButtons, CurrentSwitchElemetn = SwitchElemetnName.RemapBleButtons, ElementText = Localize.CurrentLanguage.Settings_RemapBleButtons.ToUpper(), DetailText = Localize.CurrentLanguage.Settings_RemapBleButtonsDetails, OffsetItem = OffsetLevelType.Level_2 });

            items.Add(new TypeElementSettingsInfo { CurrentOpenWindow = TypeWindowSettings.Ptt, CurrentElement = TypeElementInput.Switch, HeaderType = SwitchElemetnHeader.PttButtons, CurrentSwitchElemetn = SwitchElemetnName.HardweareVolume, ElementText = Localize.CurrentLanguage.SettingsList_HardweareVolume, DetailText = Localize.CurrentLanguage.SettingsList_HardweareVolumeDetaile, OffsetItem = OffsetLevelType.Level_2 });
            // Shown in the PTT window but tagged with the CommonButtons header type rather than
            // PttButtons.
            items.Add(new TypeElementSettingsInfo { CurrentOpenWindow = TypeWindowSettings.Ptt, CurrentElement = TypeElementInput.Switch, HeaderType = SwitchElemetnHeader.CommonButtons, CurrentSwitchElemetn = SwitchElemetnName.MediaButtons, ElementText = Localize.CurrentLanguage.SettingsMediaButtons, DetailText = Localize.CurrentLanguage.SettingsMediaButtonsDetail, OffsetItem = OffsetLevelType.Level_2 });
            return items;
        }

        #region Таблица

        /// <summary>
        /// Rebuilds the full settings list: sets the table parameters, joins the sections in a
        /// fixed order from PTT buttons down to logs, and inserts the result in one call.
        /// </summary>
        protected override void CreateTable()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                // Table parameters are set before any rows are built or inserted.
                SetTableParam();

                List<TypeElementSettingsInfo> elements = new List<TypeElementSettingsInfo>();

                elements.AddRange(PttButtons());
                elements.AddRange(AudioElements());
                elements.AddRange(NotificationsElements());
                elements.AddRange(MapType());
                elements.AddRange(Appearance());
                elements.AddRange(MessagesElements());
                elements.AddRange(Safety());
                elements.AddRange(BatterySavingElements());
                elements.AddRange(ConfigsElements());
                elements.AddRange(LogsElements());

                InsertInTable(elements);
            });
        }

        #endregion

        #region VideoCodec

        /// <summary>
        /// Adds a video codec through the SDK; if the SDK reference is null, the null-conditional
        /// call does nothing.
        /// </summary>
        protected override void AddVideoCodec(VIDEOCODEC_TYPE codec)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                var n = TRBOnetMobileService.Instance.Sip.PortSIPSDK?.addVideoCodec(codec);
            });
        }

        /// <summary>
        /// Asks the SDK whether its video codec list is empty; if the call inside the wrapper does
        /// not complete, val keeps its false default.
        /// </summary>
        protected override bool EmptyVideoCodec
        {
            get
            {
                bool val = false;

                TryCatchMethod.ActionTryCatch(() =>
                {
                    val = TRBOnetMobileService.Instance.Sip.PortSIPSDK.isVideoCodecEmpty();
                });

                return val;
            }
        }

        /// <summary>
        /// Clears the SDK's video codec list; nothing happens when the SDK reference is null.
        /// </summary>
        public override void ClearVideoCodec()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                TRBOnetMobileService.Instance.Sip.PortSIPSDK?.clearVideoCodec();
            });
        }

        #endregion

        #region AudioCodec
        /// <summary>
        /// Adds an audio codec, then adjusts per-codec parameters: Speex wideband gets payload type
        /// 112, Speex gets 111, and Opus gets a bitrate value of 32 with 0 as the session argument.
        /// </summary>
        protected override void AddAudioCodec(AUDIOCODEC_TYPE codec)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                TRBOnetMobileService.Instance.Sip.PortSIPSDK?.addAudioCodec(codec);

                if (codec == AUDIOCODEC_TYPE.AUDIOCODEC_SPEEXWB)
                {
                    var e = TRBOnetMobileService.Instance.Sip.PortSIPSDK?.setAudioCodecPayloadType(AUDIOCODEC_TYPE.AUDIOCODEC_SPEEXWB, 112);
                }

                if (codec == AUDIOCODEC_TYPE.AUDIOCODEC_SPEEX)
                {
                    var j = TRBOnetMobileService.Instance.Sip.PortSIPSDK?.setAudioCodecPayloadType(AUDIOCODEC_TYPE.AUDIOCODEC_SPEEX, 111);
                }

                if (codec == AUDIOCODEC_TYPE.AUDIOCODEC_OPUS)
                {
                    TRBOnetMobileService.Instance.Sip.PortSIPSDK?.setAudioBitrate(0, codec, 32);
                }
            });
        }

        /// <summary>
        /// Simply calls the base implementation.
        /// </summary>
        public override void SetAudioBitrate(long sessionId)
        {
            base.SetAudioBitrate(sessionId);
        }

        /// <summary>
        /// Returns the SDK's result code, or -1 when the service, SIP object or SDK is null or the
        /// call throws; an exception is logged before -1 is returned.
        /// </summary>
        protected override int SetAudioCodecBitrate(long sessionId, AUDIOCODEC_TYPE codec, int bitrate)
        {
            try
            {
                var ret = TRBOnetMobileService.Instance?.Sip?.PortSIPSDK?.setAudioBitrate(sessionId, codec, bitrate);

                if (ret == null)
                    return -1;

                return (int)ret;
            }
            catch (Exception exp)
            {
                var e = exp.StackTrace;
                EventManager.AddLog?.Invoke(e, LogsState.Error);
                return -1;
            }
        }

        /// <summary>
        /// Clears the audio codec list; every link in the chain is null-checked, so a missing
        /// service or SDK skips the call.
        /// </summary>
        protected override void ClearAudioCodec()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                TRBOnetMobileService.Instance?.Sip?.PortSIPSDK?.clearAudioCodec();
            });
        }
        #endregion

        #region SetGet Values

        #region Set
        /// <summary>
        /// Each setter writes into DataValues; callers follow a write with Synchronize, as the
        /// location mode code does, to persist it.
        /// </summary>
        protected override void SetInt(int values, string key)
        {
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

        /// <summary>
        /// Flushes pending DataValues writes; the location mode commits call it right after SetInt.
        /// </summary>
        protected override void Synchronize()
        {
            DataValues.Instance.Synchronize();
        }
        #endregion

        #region Get
        /// <summary>
        /// The getters read straight from DataValues with no caching here; the callers cache the
        /// results themselves, as in GetSetLocationModeType and GetSetMapType.
        /// </summary>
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

        #endregion

        #endregion


        #region Эхоподавление
        /// <summary>
        /// Enable VAD.
        /// VAD - Voice Activity Detection. if VAD is enabled, when there is no voice (silence), the sdk will not not sent any audio data to the other party.
        /// This will reduce the usage of the bandwidth.
        /// </summary>
        /// <param name="outputValue"> true VAD Enabled.
        /// false Not VAD (default)</param>
        protected override void EnableVAD(bool outputValue)
        {
            // The null-conditional chain skips the call when the service, SIP object or SDK is not
            // available yet.
            TryCatchMethod.ActionTryCatch(() =>
            {
                TRBOnetMobileService.Instance?.Sip?.PortSIPSDK?.enableVAD(outputValue);
            });
        }


        /// <summary>
        /// Enable echo cancellation. (AEC)
        /// </summary>
        /// <param name="state">
        /// true AEC is enabled.
        /// false AEC is disabled
        /// </param>
        protected override void EnableAEC(bool state)
        {
            // As with VAD, the setting is sent only when the SDK instance exists; otherwise it is
            // silently skipped.
            TryCatchMethod.ActionTryCatch(() =>
            {
                TRBOnetMobileService.Instance?.Sip?.PortSIPSDK?.enableAEC(state);
            });
        }


        /// <summary>
        /// Enable the Comfort Noise Generator (CNG).
        /// </summary>
        /// <param name="outputValue">
        /// true CNG Enabled.
        /// false CNG Disabled (default)
        /// </param>
        protected override void EnableCNG(bool outputValue)
        {
            // Same null-tolerant forwarding as the other audio processing switches.
            TryCatchMethod.ActionTryCatch(() =>
            {
                TRBOnetMobileService.Instance?.Sip?.PortSIPSDK?.enableCNG(outputValue);
            });
        }


        /// <summary>
        /// Enable Automatic Noise Suppression (ANS)
        /// </summary>
        /// <param name="state">
        /// true Enable ANS.
        /// false Disable ANS (default).
        /// </param>
        protected override void EnableANS(bool state)
        {
            // Forwards the noise suppression flag to the SDK when it is available.
            TryCatchMethod.ActionTryCatch(() =>
            {
                TRBOnetMobileService.Instance?.Sip?.PortSIPSDK?.enableANS(state);
            });
        }

        /// <summary>
        /// Enable Automatic Gain Control (AGC) on the recorded audio device.
        /// AGC is to control the recording volume automatically.
        /// </summary>
        /// <param name="state">
        /// True AGC Enabled.
        /// false AGC Disabled.
        /// </param>
        protected override void EnableAGC(bool state)
        {
            // Forwards the gain control flag to the SDK when it is available.
            TryCatchMethod.ActionTryCatch(() =>
            {
                TRBOnetMobileService.Instance?.Sip?.PortSIPSDK?.enableAGC(state);
            });
        }

        #endregion

        #endregion
    }
}
