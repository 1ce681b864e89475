
    /// <summary>
    /// Setting config app.
    /// </summary>
    public partial class AppSettingsBase
    {
        /// <summary>
        /// Getters and setters app settings.
        /// </summary>
        /// <param name="element">Element.</param>
        /// <param name="newValue">Bool.</param>
        /// <returns>True false.</returns>
        public bool ValueSetting(SwitchElemetnName element, bool? newValue = null)
        {
            // Stays false for any element the read switch does not handle, such as the ringtone
            // triggers or LogSend, and for the cases that only return early. So reading an
            // action-only element always yields false, even right after it was written.
            bool selected = false;
            // A null newValue makes this call a read. Any non-null value makes it a write: the
            // write branch changes state, raises events, persists the flag as an integer, and then
            // calls this method again with no value so the caller gets the value as read back.
            if (newValue == null)
            {
                // Most toggles are cached in nullable fields. A null field means the preference
                // has not been read yet, so the first read loads it through GetValuePrefs and
                // later reads use the field without touching storage. Radio-style options keep no
                // cache here; they compare the stored enum property with the option the element
                // stands for.
                switch (element)
                {
                    // Shake copies the loaded value into AppData.ShakeState only when the cache is
                    // first filled. Later reads return the cached field without refreshing
                    // AppData, which is updated again only by the write branch.
                    case SwitchElemetnName.Shake:
                        if (_shake == null)
                        {
                            _shake = GetValuePrefs(element, false);
                            AppData.ShakeState = _shake.Value;
                        }

                        selected = _shake.Value;
                        break;
                    // ManDown follows the same pattern as Shake. AppData.ManDownState is set from
                    // the preference on first load only, and the write branch keeps it in step
                    // afterwards.
                    case SwitchElemetnName.ManDown:
                        if (_manDown == null)
                        {
                            _manDown = GetValuePrefs(element, false);
                            AppData.ManDownState = _manDown.Value;
                        }

                        selected = _manDown.Value;
                        break;
                    // For DontDist the cache is filled from preferences, then overridden to false
                    // whenever the running app type is not MobileClient. Because the override is
                    // written into _dontDist itself, a stored true never survives in memory on
                    // other app types.
                    case SwitchElemetnName.DontDist:
                        if (_dontDist == null)
                        {
                            _dontDist = GetValuePrefs(element);
                        }

                        if (AppData.CurrentApp != AppType.MobileClient)
                        {
                            _dontDist = false;
                        }

                        // AppData.DontDist is refreshed on every read, not just the first. This
                        // read therefore also runs at the end of each DontDist write and can undo
                        // that write's AppData value, as the write case describes.
                        AppData.DontDist = _dontDist.Value;
                        selected = _dontDist.Value;
                        break;
                    case SwitchElemetnName.LogDiagnostic:
                        if (_logDiagnostic == null)
                        {
                            _logDiagnostic = GetValuePrefs(element);
                        }

                        selected = _logDiagnostic.Value;
                        break;
                    case SwitchElemetnName.LogRecvSignaling:
                        if (_logRecvSignaling == null)
                        {
                            _logRecvSignaling = GetValuePrefs(element);
                        }

                        selected = _logRecvSignaling.Value;
                        break;
                    case SwitchElemetnName.LogSendSignaling:
                        if (_logSendSignaling == null)
                        {
                            _logSendSignaling = GetValuePrefs(element);
                        }

                        selected = _logSendSignaling.Value;
                        break;
                    case SwitchElemetnName.AutoCloseMandown:
                        if (_autoCloseMandown == null)
                        {
                            _autoCloseMandown = GetValuePrefs(element);
                        }

                        selected = _autoCloseMandown.Value;
                        break;
                    case SwitchElemetnName.LogSessionStatistics:
                        if (_logSessionStatistics == null)
                        {
                            _logSessionStatistics = GetValuePrefs(element);
                        }

                        selected = _logSessionStatistics.Value;
                        break;
                    case SwitchElemetnName.LogError:
                        if (_logError == null)
                        {
                            _logError = GetValuePrefs(element);
                        }

                        selected = _logError.Value;
                        break;
                    // HardweareVolume is a plain cached flag with no side effects. Its write case
                    // only replaces the field.
                    case SwitchElemetnName.HardweareVolume:
                        if (_hardweareVolume == null)
                        {
                            _hardweareVolume = GetValuePrefs(element);
                        }

                        selected = _hardweareVolume.Value;
                        break;
                    // The cached field keeps the raw preference, but the result is masked. It is
                    // true only when AppData.SupportDevice is false and the preference is true.
                    // For example, with SupportDevice true and a stored true, this returns false
                    // and sets AppData.HardweareButtonPTTState to false.
                    case SwitchElemetnName.HardweareButtonPTT:
                        if (_hardweareButtonPTT == null)
                        {
                            _hardweareButtonPTT = GetValuePrefs(element);
                        }

                        selected = !AppData.SupportDevice && _hardweareButtonPTT.Value;
                        AppData.HardweareButtonPTTState = selected;
                        break;
                    // These two PTT-type entries have no cache of their own; both derive from
                    // GetSetPTTType. With the type set to Bluetooth, HardweareBluetoothVolume
                    // reads true and ScreenVolume reads false. Any other PTT type makes both read
                    // false.
                    case SwitchElemetnName.HardweareBluetoothVolume:
                        selected = GetSetPTTType == PTTTypes.Bluetooth;
                        break;
                    case SwitchElemetnName.ScreenVolume:
                        selected = GetSetPTTType == PTTTypes.ScreenOnlyPTT;
                        break;
                    // PTTTalk is backed by _audioTalkTone. The field name does not match the
                    // element, but persistence uses element.ToString(), so the stored key follows
                    // the element name.
                    case SwitchElemetnName.PTTTalk:
                        if (_audioTalkTone == null)
                        {
                            _audioTalkTone = GetValuePrefs(element, true);
                        }

                        selected = _audioTalkTone.Value;
                        break;
                    // Video.
                    case SwitchElemetnName.VideoHarwareCodec:
                        if (_videoHarwareCodec == null)
                        {
                            _videoHarwareCodec = GetValuePrefs(element);
                        }

                        selected = _videoHarwareCodec.Value;
                        break;
                    // Qos, BluetoothHeadset and USBHeadset pass true as the second argument to
                    // GetValuePrefs. USBHeadset additionally copies its value into
                    // AppData.USBHeadset on every read.
                    case SwitchElemetnName.Qos:
                        if (_audioQos == null)
                        {
                            _audioQos = GetValuePrefs(element, true);
                        }

                        selected = _audioQos.Value;
                        break;
                    case SwitchElemetnName.BluetoothHeadset:
                        if (_bluetoothHeadset == null)
                        {
                            _bluetoothHeadset = GetValuePrefs(element, true);
                        }

                        selected = _bluetoothHeadset.Value;
                        break;
                    case SwitchElemetnName.USBHeadset:
                        if (_usbHeadset == null)
                        {
                            _usbHeadset = GetValuePrefs(element, true);
                        }

                        AppData.USBHeadset = _usbHeadset.Value;

                        selected = _usbHeadset.Value;
                        break;
                    case SwitchElemetnName.ConnectionLostSound:
                        if (_connectionLostSound == null)
                        {
                            _connectionLostSound = GetValuePrefs(element, true);
                        }

                        selected = _connectionLostSound.Value;
                        break;
                    case SwitchElemetnName.TTSSpeak:
                        if (_tts == null)
                        {
                            _tts = GetValuePrefs(element, true);
                        }

                        selected = _tts.Value;
                        break;
                    // InputTalkTone is backed by _audioIncomingTalkTone and CancelTalk by
                    // _incomingTransmissionTone. Keep these pairings if either element or field is
                    // renamed.
                    case SwitchElemetnName.InputTalkTone:
                        if (_audioIncomingTalkTone == null)
                        {
                            _audioIncomingTalkTone = GetValuePrefs(element);
                        }

                        selected = _audioIncomingTalkTone.Value;
                        break;
                    case SwitchElemetnName.CancelTalk:
                        if (_incomingTransmissionTone == null)
                        {
                            _incomingTransmissionTone = GetValuePrefs(element);
                        }

                        selected = _incomingTransmissionTone.Value;
                        break;
                    // The five audio-filter cases apply their value through Enable* on every read,
                    // not only on first load. Reading one of these settings therefore also
                    // reconfigures the matching audio filter. The write cases rely on this: they
                    // only set the field, and the final read-back applies it.
                    case SwitchElemetnName.AudioFilterVoiceActivityDetection_VAD:
                        if (_audioFilterVoiceActivityDetection_VAD == null)
                        {
                            _audioFilterVoiceActivityDetection_VAD = GetValuePrefs(element);
                        }

                        selected = _audioFilterVoiceActivityDetection_VAD.Value;
                        EnableVAD(selected);
                        break;
                    case SwitchElemetnName.AudioFilterAcousticEchoCancellation_AEC:
                        if (_audioFilterAcousticEchoCancellation_AEC == null)
                        {
                            _audioFilterAcousticEchoCancellation_AEC = GetValuePrefs(element);
                        }

                        selected = _audioFilterAcousticEchoCancellation_AEC.Value;
                        EnableAEC(selected);
                        break;
                    case SwitchElemetnName.ComfortNoiseGenerator_CNG:
                        if (_comfortNoiseGenerator_CNG == null)
                        {
                            _comfortNoiseGenerator_CNG = GetValuePrefs(element);
                        }

                        selected = _comfortNoiseGenerator_CNG.Value;
                        EnableCNG(selected);
                        break;
                    case SwitchElemetnName.AutomaticGainControl_AGC:
                        if (_automaticGainControl_AGC == null)
                        {
                            _automaticGainControl_AGC = GetValuePrefs(element, true);
                        }

                        selected = _automaticGainControl_AGC.Value;
                        EnableAGC(selected);
                        break;
                    case SwitchElemetnName.AudioNoiseSuppression_ANS:
                        if (_audioNoiseSuppression_ANS == null)
                        {
                            _audioNoiseSuppression_ANS = GetValuePrefs(element);
                        }

                        selected = _audioNoiseSuppression_ANS.Value;
                        EnableANS(selected);
                        break;
                    case SwitchElemetnName.IPpushNotification:
                        if (_IPpushNotification == null)
                        {
                            _IPpushNotification = GetValuePrefs(element);
                        }

                        selected = _IPpushNotification.Value;
                        break;
                    // AppData.NoMovementsState is rewritten on every read, unlike Shake and
                    // ManDown, which copy the value only on first load.
                    case SwitchElemetnName.NoMovements:
                        if (_NoMovements == null)
                        {
                            _NoMovements = GetValuePrefs(element);
                        }

                        selected = _NoMovements.Value;
                        AppData.NoMovementsState = selected;
                        break;
                    case SwitchElemetnName.ShowAppOnLockScreen:
                        if (_ShowAppOnLockScreen == null)
                        {
                            _ShowAppOnLockScreen = GetValuePrefs(element, true);
                        }

                        selected = _ShowAppOnLockScreen.Value;
                        break;
                    case SwitchElemetnName.UnlockScreenPTT:
                        if (_UnlockScreenPTT == null)
                        {
                            _UnlockScreenPTT = GetValuePrefs(element, true);
                        }

                        selected = _UnlockScreenPTT.Value;
                        break;
                    case SwitchElemetnName.UnlockScreenAlarm:
                        if (_UnlockScreenAlarm == null)
                        {
                            _UnlockScreenAlarm = GetValuePrefs(element, true);
                        }

                        selected = _UnlockScreenAlarm.Value;
                        break;
                    case SwitchElemetnName.DisconnectPushNotification:
                        if (_DisconnectPushNotification == null)
                        {
                            _DisconnectPushNotification = GetValuePrefs(element, true);
                        }

                        selected = _DisconnectPushNotification.Value;
                        break;
                    // The AMR preference is loaded into _AMR so that it can be written back, but
                    // the value returned is forced to false regardless of what is stored.
                    case SwitchElemetnName.codecAMR:
                        if (_AMR == null)
                        {
                            _AMR = GetValuePrefs(element);
                        }

                        selected = _AMR.Value;

                        // Always false.
                        selected = false;

                        break;
                    // AMR_WB follows the same rule as AMR. The field is loaded, but the result is
                    // false for every stored value.
                    case SwitchElemetnName.codecAMR_WB:
                        if (_AMR_WB == null)
                        {
                            _AMR_WB = GetValuePrefs(element);
                        }

                        selected = _AMR_WB.Value;
                        selected = false;

                        break;
                    // When _showAudioCodecs is false, G729, PCMA and PCMU are forced to true in
                    // their cached fields, not just in the result. The stored preference is then
                    // ignored for the rest of the session until a write replaces the field.
                    case SwitchElemetnName.codec__g729:
                        if (_G729 == null)
                        {
                            _G729 = GetValuePrefs(element, true);
                        }

                        if (!_showAudioCodecs)
                        {
                            _G729 = true;
                        }

                        selected = _G729.Value;
                        break;
                    case SwitchElemetnName.codec_pcma:
                        if (_PCMA == null)
                        {
                            _PCMA = GetValuePrefs(element);
                        }

                        if (!_showAudioCodecs)
                        {
                            _PCMA = true;
                        }

                        selected = _PCMA.Value;
                        break;
                    case SwitchElemetnName.codec__pcmu:
                        if (_PCMU == null)
                        {
                            _PCMU = GetValuePrefs(element, true);
                        }

                        if (!_showAudioCodecs)
                        {
                            _PCMU = true;
                        }

                        selected = _PCMU.Value;
                        break;
                    // For SPEEX, selected takes the cached value before the _showAudioCodecs
                    // override. The _speexInclude check can only clear it, and the final
                    // assignment sets it to false anyway. The visible effects are that the field
                    // may be forced to true and that the result is false.
                    case SwitchElemetnName.codecSPEEX:
                        if (_SPEEX == null)
                        {
                            _SPEEX = GetValuePrefs(element);
                        }

                        selected = _SPEEX.Value;
                        if (!_showAudioCodecs)
                        {
                            _SPEEX = true;
                        }

                        if (!_speexInclude)
                        {
                            selected = false;
                        }

                        // Always false.
                        selected = false;
                        break;
                    // SPEEX_WB mirrors SPEEX, using _speexWBInclude. Its field may be forced to
                    // true when codecs are hidden, but the value returned is false in every case.
                    case SwitchElemetnName.codecSPEEX_WB:
                        if (_SPEEX_WB == null)
                        {
                            _SPEEX_WB = GetValuePrefs(element);
                        }

                        selected = _SPEEX_WB.Value;
                        if (!_showAudioCodecs)
                        {
                            _SPEEX_WB = true;
                        }

                        if (!_speexWBInclude)
                        {
                            selected = false;
                        }

                        // Always false.
                        selected = false;
                        break;
                    // OPUS loads and may force its cached field to true, but the value returned is
                    // unconditionally true, so a stored false still reads as enabled.
                    case SwitchElemetnName.codec__opus:
                        if (_OPUS == null)
                        {
                            _OPUS = GetValuePrefs(element, true);
                        }

                        selected = _OPUS.Value;

                        if (!_showAudioCodecs)
                        {
                            _OPUS = true;
                        }

                        selected = true;
                        break;
                    case SwitchElemetnName.MediaButtons:
                        if (_mediaButton == null)
                        {
                            _mediaButton = GetValuePrefs(element, true);
                        }

                        selected = _mediaButton.Value;
                        break;
                    // Each radio group maps several elements onto one enum property, so exactly
                    // one element of a group reads true for any stored value that matches one of
                    // them. For example, with GetSetMapType at Satellite, only Satellite returns
                    // true and Hybrid, Standard, Terrain and the others return false.
                    case SwitchElemetnName.PTTOne:
                        selected = GetSetPTTMode == PTTModeType.One;
                        break;
                    case SwitchElemetnName.PTTPressRelease:
                        selected = GetSetPTTMode == PTTModeType.PressRelease;
                        break;
                    case SwitchElemetnName.Hybrid:
                        selected = GetSetMapType == MapTypes.Hybrid;
                        break;
                    case SwitchElemetnName.HybridFlyover:
                        selected = GetSetMapType == MapTypes.HybridFlyover;
                        break;
                    case SwitchElemetnName.Standard:
                        selected = GetSetMapType == MapTypes.Standard;
                        break;
                    case SwitchElemetnName.Satellite:
                        selected = GetSetMapType == MapTypes.Satellite;
                        break;
                    case SwitchElemetnName.SatelliteFlyover:
                        selected = GetSetMapType == MapTypes.SatelliteFlyover;
                        break;
                    case SwitchElemetnName.Terrain:
                        selected = GetSetMapType == MapTypes.Terrain;
                        break;
                    case SwitchElemetnName.Normal:
                        selected = GetSetMapType == MapTypes.Normal;
                        break;
                    // LocationMobile corresponds to LocationModeType.NoGPS, not a value named
                    // Mobile. Searches by name will not find the link.
                    case SwitchElemetnName.LocationGPSWifiMobile:
                        selected = GetSetLocationModeType == LocationModeType.GPSWiFiMobile;
                        break;
                    case SwitchElemetnName.LocationWifiMobile:
                        selected = GetSetLocationModeType == LocationModeType.WiFiMobile;
                        break;
                    case SwitchElemetnName.LocationMobile:
                        selected = GetSetLocationModeType == LocationModeType.NoGPS;
                        break;
                    case SwitchElemetnName.BgModeAlways:
                        selected = GetSetBGModeType == BGModeType.Always;
                        break;
                    case SwitchElemetnName.BgModePause:
                        selected = GetSetBGModeType == BGModeType.Pause;
                        break;
                    case SwitchElemetnName.BgModeDestroy:
                        selected = GetSetBGModeType == BGModeType.Destroy;
                        break;
                    // MessagesLeaveHistory_1 maps to OneDay and _30 maps to Month. The numeric
                    // suffixes are element names only, not values passed anywhere.
                    case SwitchElemetnName.MessagesLeaveHistory_Never:
                        selected = GetSetMessageLeaveHistory == MessageLeaveType.Never;
                        break;
                    case SwitchElemetnName.MessagesLeaveHistory_1:
                        selected = GetSetMessageLeaveHistory == MessageLeaveType.OneDay;
                        break;
                    case SwitchElemetnName.MessagesLeaveHistory_Disconnect:
                        selected = GetSetMessageLeaveHistory == MessageLeaveType.Disconnect;
                        break;
                    case SwitchElemetnName.MessagesLeaveHistory_7:
                        selected = GetSetMessageLeaveHistory == MessageLeaveType.SevenDay;
                        break;
                    case SwitchElemetnName.MessagesLeaveHistory_30:
                        selected = GetSetMessageLeaveHistory == MessageLeaveType.Month;
                        break;
                    case SwitchElemetnName.SizeOriginal:
                        selected = GetSetMessagesImageSize == MessageImageSizeType.SizeOriginal;
                        break;
                    case SwitchElemetnName.Size2KUHD:
                        selected = GetSetMessagesImageSize == MessageImageSizeType.Size2KUHD;
                        break;
                    case SwitchElemetnName.SizeFullHD:
                        selected = GetSetMessagesImageSize == MessageImageSizeType.SizeFullHD;
                        break;
                    case SwitchElemetnName.SizeHD:
                        selected = GetSetMessagesImageSize == MessageImageSizeType.SizeHD;
                        break;
                    case SwitchElemetnName.SizeQHD:
                        selected = GetSetMessagesImageSize == MessageImageSizeType.SizeQHD;
                        break;
                    case SwitchElemetnName.ShowDialogCompressionImage:
                        if (_alwaysCompression == null)
                        {
                            _alwaysCompression = GetValuePrefs(element);
                        }

                        selected = _alwaysCompression.Value;
                        break;
                    case SwitchElemetnName.AutoDownloadFile:
                        if (_autoDownloadFile == null)
                        {
                            _autoDownloadFile = GetValuePrefs(element, true);
                        }

                        selected = _autoDownloadFile.Value;
                        break;
                    case SwitchElemetnName.Quality100:
                        selected = GetSetMessagesImageQuality == MessageImageQualityType.Quality100;
                        break;
                    case SwitchElemetnName.Quality90:
                        selected = GetSetMessagesImageQuality == MessageImageQualityType.Quality90;
                        break;
                    case SwitchElemetnName.Quality70:
                        selected = GetSetMessagesImageQuality == MessageImageQualityType.Quality70;
                        break;
                    case SwitchElemetnName.Quality50:
                        selected = GetSetMessagesImageQuality == MessageImageQualityType.Quality50;
                        break;
                    case SwitchElemetnName.Quality30:
                        selected = GetSetMessagesImageQuality == MessageImageQualityType.Quality30;
                        break;
                    case SwitchElemetnName.PlayBackFull:
                        selected = GetSetPlayBackRecord == PlayBackRecordType.Full;
                        break;
                    case SwitchElemetnName.PlayBackTrim:
                        selected = GetSetPlayBackRecord == PlayBackRecordType.Trim;
                        break;
                    case SwitchElemetnName.PlayBack_30:
                        selected = GetSetPlayBackRecordInterval == PlayBackRecordsIntervalType.Interval_30;
                        break;
                    case SwitchElemetnName.PlayBack_60:
                        selected = GetSetPlayBackRecordInterval == PlayBackRecordsIntervalType.Interval_60;
                        break;
                    case SwitchElemetnName.PlayBack_120:
                        selected = GetSetPlayBackRecordInterval == PlayBackRecordsIntervalType.Interval_120;
                        break;
                    case SwitchElemetnName.PlayBack_180:
                        selected = GetSetPlayBackRecordInterval == PlayBackRecordsIntervalType.Interval_180;
                        break;
                    case SwitchElemetnName.PlayBack_300:
                        selected = GetSetPlayBackRecordInterval == PlayBackRecordsIntervalType.Interval_300;
                        break;
                    // The record-session elements compare against enum members of matching names.
                    // No number from the names is used in this method.
                    case SwitchElemetnName.Record_500:
                        selected = GetSetRecordSession == RecordSessionType.Record_500;
                        break;
                    case SwitchElemetnName.Record_1000:
                        selected = GetSetRecordSession == RecordSessionType.Record_1000;
                        break;
                    case SwitchElemetnName.Record_3000:
                        selected = GetSetRecordSession == RecordSessionType.Record_3000;
                        break;
                    case SwitchElemetnName.Record_5000:
                        selected = GetSetRecordSession == RecordSessionType.Record_5000;
                        break;
                    case SwitchElemetnName.Record_10000:
                        selected = GetSetRecordSession == RecordSessionType.Record_10000;
                        break;
                    case SwitchElemetnName.VideoHight:
                        selected = GetSetMessagesVideoQuality == MessageVideoQualityType.Hight;
                        break;
                    case SwitchElemetnName.VideoMedium:
                        selected = GetSetMessagesVideoQuality == MessageVideoQualityType.Medium;
                        break;
                    case SwitchElemetnName.VideoLow:
                        selected = GetSetMessagesVideoQuality == MessageVideoQualityType.Low;
                        break;
                    case SwitchElemetnName.Video1280x720:
                        selected = GetSetMessagesVideoQuality == MessageVideoQualityType.At1280x720;
                        break;
                    case SwitchElemetnName.Video960x540:
                        selected = GetSetMessagesVideoQuality == MessageVideoQualityType.At960x540;
                        break;
                    case SwitchElemetnName.Video640x480:
                        selected = GetSetMessagesVideoQuality == MessageVideoQualityType.At640x480;
                        break;
                    case SwitchElemetnName.VideoStreamLD:
                        selected = GetSetStreamVideoQuality == StreamVideoQualityType.LD;
                        break;
                    case SwitchElemetnName.VideoStreamSD:
                        selected = GetSetStreamVideoQuality == StreamVideoQualityType.SD;
                        break;
                    case SwitchElemetnName.VideoStreamHD:
                        selected = GetSetStreamVideoQuality == StreamVideoQualityType.HD;
                        break;
                    case SwitchElemetnName.ContactsModePtt:
                        selected = GetSetContactsMode == ContactsModeType.PTT;
                        break;
                    case SwitchElemetnName.ContactsModeMessage:
                        selected = GetSetContactsMode == ContactsModeType.Messages;
                        break;
                    case SwitchElemetnName.AutoClosePtt_10:
                        selected = GetSetAutoClosePTT == AutoClosePTTType.AutoClose_10sec;
                        break;
                    case SwitchElemetnName.AutoClosePtt_30:
                        selected = GetSetAutoClosePTT == AutoClosePTTType.AutoClose_30sec;
                        break;
                    case SwitchElemetnName.AutoClosePtt_60:
                        selected = GetSetAutoClosePTT == AutoClosePTTType.AutoClose_60sec;
                        break;
                    case SwitchElemetnName.AutoClosePtt_Never:
                        selected = GetSetAutoClosePTT == AutoClosePTTType.AutoClose_Never;
                        break;
                    case SwitchElemetnName.AutoCloseBgOnly:
                        selected = GetSetAutoClosePTTMode == AutoClosePTTModeType.AutoClose_Bg;
                        break;
                    case SwitchElemetnName.AutoCloseAlways:
                        selected = GetSetAutoClosePTTMode == AutoClosePTTModeType.AutoClose_Always;
                        break;
                    case SwitchElemetnName.InThePocketVertical:
                        selected = GetSetInThePocketMode == InThePocketMode.Vertical;
                        break;
                    case SwitchElemetnName.InThePocketHorizontal:
                        selected = GetSetInThePocketMode == InThePocketMode.Horizontal;
                        break;
                    case SwitchElemetnName.InThePocketHybrid:
                        selected = GetSetInThePocketMode == InThePocketMode.Hybrid;
                        break;
                    case SwitchElemetnName.InThePocketNone:
                        selected = GetSetInThePocketMode == InThePocketMode.None;
                        break;
                    case SwitchElemetnName.Shake_High:
                        selected = GetSetShakeDetection == ShakeDetectionType.High;
                        break;
                    case SwitchElemetnName.Shake_Medium:
                        selected = GetSetShakeDetection == ShakeDetectionType.Medium;
                        break;
                    case SwitchElemetnName.Shake_Low:
                        selected = GetSetShakeDetection == ShakeDetectionType.Low;
                        break;
                    case SwitchElemetnName.Shake_VeryLow:
                        selected = GetSetShakeDetection == ShakeDetectionType.VeryLow;
                        break;
                    case SwitchElemetnName.Shake_VeryHigh:
                        selected = GetSetShakeDetection == ShakeDetectionType.VeryHigh;
                        break;
                    // The three theme radios report GetNightModeType directly. The NightMode
                    // toggle below interprets the same property differently when SystemNightMode
                    // is set.
                    case SwitchElemetnName.ThemeLight:
                        selected = GetNightModeType == NightModeType.Light;
                        break;
                    case SwitchElemetnName.ThemeNight:
                        selected = GetNightModeType == NightModeType.Night;
                        break;
                    case SwitchElemetnName.ThemeSystem:
                        selected = GetNightModeType == NightModeType.System;
                        break;
                    case SwitchElemetnName.PreAlarmTime_5:
                        selected = GetSetPreAlarmTime == PreAlarmTimeType.sec_5;
                        break;
                    case SwitchElemetnName.PreAlarmTime_10:
                        selected = GetSetPreAlarmTime == PreAlarmTimeType.sec_10;
                        break;
                    case SwitchElemetnName.PreAlarmTime_20:
                        selected = GetSetPreAlarmTime == PreAlarmTimeType.sec_20;
                        break;
                    case SwitchElemetnName.PreAlarmTime_30:
                        selected = GetSetPreAlarmTime == PreAlarmTimeType.sec_30;
                        break;
                    case SwitchElemetnName.PreAlarmEffectFlash:
                        if (_preAlarmEffectsFlash == null)
                        {
                            _preAlarmEffectsFlash = GetValuePrefs(element);
                        }

                        selected = _preAlarmEffectsFlash.Value;
                        break;
                    case SwitchElemetnName.PreAlarmEffectSound:
                        if (_preAlarmEffectsSounds == null)
                        {
                            _preAlarmEffectsSounds = GetValuePrefs(element);
                        }

                        selected = _preAlarmEffectsSounds.Value;
                        break;
                    case SwitchElemetnName.PreAlarmEffectVibrate:
                        if (_preAlarmEffectsVibrate == null)
                        {
                            _preAlarmEffectsVibrate = GetValuePrefs(element, true);
                        }

                        selected = _preAlarmEffectsVibrate.Value;
                        break;
                    case SwitchElemetnName.Flashing:
                        if (_flashing == null)
                        {
                            _flashing = GetValuePrefs(element, true);
                        }

                        selected = _flashing.Value;
                        break;
                    case SwitchElemetnName.Vibrate:
                        if (_vibrate == null)
                        {
                            _vibrate = GetValuePrefs(element, true);
                        }

                        selected = _vibrate.Value;
                        break;
                    // ToastNotification refreshes AppData.ToastNotification on every read, even
                    // though its backing field is named _groupPttNotification.
                    case SwitchElemetnName.ToastNotification:
                        if (_groupPttNotification == null)
                        {
                            _groupPttNotification = GetValuePrefs(element, true);
                        }

                        selected = _groupPttNotification.Value;
                        AppData.ToastNotification = selected;
                        break;
                    case SwitchElemetnName.SilentModeNotification:
                        if (_sillensMode == null)
                        {
                            _sillensMode = GetValuePrefs(element);
                        }

                        selected = _sillensMode.Value;
                        break;
                    case SwitchElemetnName.JobStatus:
                        if (_jobStatus == null)
                        {
                            _jobStatus = GetValuePrefs(element, true);
                        }

                        selected = _jobStatus.Value;
                        break;
                    // AppLog has no field of its own. It is the OR of the five log flags, each
                    // read through this method, so any of them not yet cached is loaded here. For
                    // example, with only LogError true it returns true; with all five false it
                    // returns false. Short-circuiting means flags after the first true one stay
                    // unloaded.
                    case SwitchElemetnName.AppLog:
                        selected = ValueSetting(SwitchElemetnName.LogError)
                                   || ValueSetting(SwitchElemetnName.LogSendSignaling)
                                   || ValueSetting(SwitchElemetnName.LogRecvSignaling)
                                   || ValueSetting(SwitchElemetnName.LogDiagnostic)
                                   || ValueSetting(SwitchElemetnName.LogSessionStatistics);
                        break;
                    // In SimplifiedMode the cached value is overwritten with false, so keep-screen
                    // is off regardless of preference. IdleTimerDisabled is set from the result on
                    // every read, so merely reading this setting changes the idle-timer property.
                    case SwitchElemetnName.KeepScreen:
                        if (_keepScreen == null)
                        {
                            _keepScreen = GetValuePrefs(element);
                        }

                        if (AppData.SimplifiedMode)
                        {
                            _keepScreen = false;
                        }

                        selected = _keepScreen.Value;
                        IdleTimerDisabled = selected;
                        break;
                    // The preference is loaded, then _hideAlarmButton is set to false before it is
                    // used. This element always reads false.
                    case SwitchElemetnName.HideAlarmButton:
                        if (_hideAlarmButton == null)
                        {
                            _hideAlarmButton = GetValuePrefs(element);
                        }

                        _hideAlarmButton = false;

                        selected = _hideAlarmButton.Value;
                        break;
                    // When WriteSettingState is false, the method returns false at once without
                    // loading or caching the brightness preference. A later read after
                    // WriteSettingState becomes true then performs the first load.
                    case SwitchElemetnName.Brightness:
                        if (!WriteSettingState)
                        {
                            return false;
                        }

                        if (_brightnessMode == null)
                        {
                            _brightnessMode = GetValuePrefs(element);
                        }

                        selected = _brightnessMode.Value;
                        break;
                    case SwitchElemetnName.HideSystemNames:
                        if (_hideSystemNames == null)
                        {
                            _hideSystemNames = GetValuePrefs(element);
                        }

                        selected = _hideSystemNames.Value;
                        break;
                    // With SystemNightMode set, the answer comes from GetNightModeType, not from
                    // the stored toggle. System asks the operating system, Light gives false, and
                    // Night gives true. A type outside these three falls through with selected
                    // still false. Only when SystemNightMode is false is the _nightMode preference
                    // used.
                    case SwitchElemetnName.NightMode:
                        if (SystemNightMode)
                        {
                            switch (GetNightModeType)
                            {
                                case NightModeType.System:
                                    return GetOperatingSystemThemeDark();
                                case NightModeType.Light:
                                    return false;
                                case NightModeType.Night:
                                    return true;
                            }
                        }
                        else
                        {
                            if (_nightMode == null)
                            {
                                _nightMode = GetValuePrefs(element);
                            }

                            selected = _nightMode.Value;
                        }

                        break;
                    // SortedGroup, like KeepScreen, is forced to false in the cache whenever
                    // AppData.SimplifiedMode is set, hiding any stored true.
                    case SwitchElemetnName.SortedGroup:
                        if (_sortedGroup == null)
                        {
                            _sortedGroup = GetValuePrefs(element);
                        }

                        if (AppData.SimplifiedMode)
                        {
                            _sortedGroup = false;
                        }

                        selected = _sortedGroup.Value;
                        break;
                    // Unlisted elements read as false with no side effects. Write-only action
                    // elements therefore report false after being triggered.
                    default:
                        break;
                }
            }
            else
            {
                // Each write case updates the in-memory field or enum property first and raises
                // any change events. Persistence of the flag happens only after the switch, so
                // event handlers run before SetInt and Synchronize for this element.
                switch (element)
                {
                    // The ringtone elements are triggers. A true value raises ChangeRingtone with
                    // the matching type, and false does nothing here. Either way the flag is still
                    // persisted below and the read-back returns false, since reads do not handle
                    // these elements.
                    case SwitchElemetnName.RingtoneDuplexAudio:
                        if (newValue.Value)
                        {
                            EventManager.ChangeRingtone?.Invoke(ChangeRingtoneType.DuplexAudio);
                        }

                        break;
                    case SwitchElemetnName.RingtoneDuplexVideo:
                        if (newValue.Value)
                        {
                            EventManager.ChangeRingtone?.Invoke(ChangeRingtoneType.DuplexVideo);
                        }

                        break;
                    case SwitchElemetnName.RingtoneAlarm:
                        if (newValue.Value)
                        {
                            EventManager.ChangeRingtone?.Invoke(ChangeRingtoneType.Alarm);
                        }

                        break;
                    case SwitchElemetnName.RingtoneRTT:
                        if (newValue.Value)
                        {
                            EventManager.ChangeRingtone?.Invoke(ChangeRingtoneType.RTT);
                        }

                        break;
                    // Writing PTTTalk only replaces the cache. No event is raised, so anything
                    // that captured the old tone setting must read it again.
                    case SwitchElemetnName.PTTTalk:
                        _audioTalkTone = newValue;
                        break;
                    // The field is replaced before NewQos runs, so handlers that read Qos through
                    // this method see the new value.
                    case SwitchElemetnName.Qos:
                        _audioQos = newValue;
                        NewQos?.Invoke();
                        break;
                    // Video.
                    case SwitchElemetnName.VideoHarwareCodec:
                        // NewVideoHarwareCodec fires after the cache changes, under the same
                        // ordering rule as Qos.
                        _videoHarwareCodec = newValue;
                        NewVideoHarwareCodec?.Invoke();
                        break;
                    // newValue is non-null on this branch, so .Value cannot throw here. The new
                    // Bluetooth state is passed directly to NewBluetoothState after the field is
                    // set.
                    case SwitchElemetnName.BluetoothHeadset:
                        _bluetoothHeadset = newValue;
                        NewBluetoothState(newValue.Value);
                        break;
                    // USBHeadset updates the field, the AppData mirror and the USB state, in that
                    // order, before persistence.
                    case SwitchElemetnName.USBHeadset:
                        _usbHeadset = newValue;
                        AppData.USBHeadset = _usbHeadset.Value;
                        NewUSBState(newValue.Value);
                        break;
                    case SwitchElemetnName.ConnectionLostSound:
                        _connectionLostSound = newValue;
                        break;
                    case SwitchElemetnName.TTSSpeak:
                        _tts = newValue;
                        break;
                    case SwitchElemetnName.HardweareVolume:
                        _hardweareVolume = newValue;
                        break;
                    // Only a true value changes the PTT type, to ScreenOnlyPTT, and raises
                    // NewPTTSettinsType. A false value leaves the type unchanged and only persists
                    // the flag, so the read-back still reflects the current type.
                    case SwitchElemetnName.ScreenVolume:
                        if (newValue.Value)
                        {
                            GetSetPTTType = PTTTypes.ScreenOnlyPTT;
                            NewPTTSettinsType?.Invoke();
                        }

                        break;
                    // Writing false switches the PTT type to ScreenOnlyPTT without raising
                    // NewPTTSettinsType. Writing true selects Bluetooth and raises the event.
                    // Listeners are therefore only told about the switch to Bluetooth through this
                    // element.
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
                    // The field and AppData.HardweareButtonPTTState take the raw new value, and
                    // HardPTTButton fires with that state. The read-back at the end then applies
                    // the SupportDevice mask and may overwrite AppData with false. For example,
                    // writing true with SupportDevice true fires the event while the state is
                    // true, then returns false and leaves AppData false.
                    case SwitchElemetnName.HardweareButtonPTT:
                        _hardweareButtonPTT = newValue;
                        AppData.HardweareButtonPTTState = newValue is true;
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
                    // Only the lock-screen display change raises an event. UnlockScreenPTT and
                    // UnlockScreenAlarm above just replace their fields.
                    case SwitchElemetnName.ShowAppOnLockScreen:
                        _ShowAppOnLockScreen = newValue;
                        EventManager.ShowAppOnLockScreenyChanged?.Invoke();
                        break;
                    case SwitchElemetnName.CancelTalk:
                        _incomingTransmissionTone = newValue;
                        break;
                    // Both push-notification toggles raise UpdateStateNotify after replacing their
                    // field, so handlers see the updated values.
                    case SwitchElemetnName.IPpushNotification:
                        _IPpushNotification = newValue;
                        EventManager.UpdateStateNotify?.Invoke();
                        break;
                    case SwitchElemetnName.DisconnectPushNotification:
                        _DisconnectPushNotification = newValue;
                        EventManager.UpdateStateNotify?.Invoke();
                        break;
                    // The filter writes only store the field. The matching Enable* call happens in
                    // the read-back at the end of this method, after the flag has been persisted.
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
                    // Each log flag is assigned before ValueSetting(AppLog, true) is called, so
                    // the AppLog aggregate computed there already includes the new value. The
                    // nested call also persists AppLog and runs Synchronize, so one log write
                    // synchronizes twice. AutoCloseMandown below is not part of the aggregate and
                    // skips this step.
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
                    case SwitchElemetnName.AutoCloseMandown:
                        _autoCloseMandown = newValue;
                        break;
                    case SwitchElemetnName.LogSessionStatistics:
                        _logSessionStatistics = newValue;
                        ValueSetting(SwitchElemetnName.AppLog, true);
                        break;
                    case SwitchElemetnName.LogError:
                        _logError = newValue;
                        ValueSetting(SwitchElemetnName.AppLog, true);
                        break;
                    // Each codec write replaces its field and then calls SetAudioCodecs. The flag
                    // itself is persisted only after that call returns. The read-back may still
                    // report the forced values from the read branch, such as true for OPUS or
                    // false for AMR.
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
                    // Inside the write branch newValue is never null, so this HasValue check
                    // always passes and the AppData mirror is updated.
                    case SwitchElemetnName.ToastNotification:
                        _groupPttNotification = newValue;
                        if (newValue.HasValue)
                        {
                            AppData.ToastNotification = newValue.Value;
                        }

                        break;
                    case SwitchElemetnName.Flashing:
                        _flashing = newValue;
                        break;
                    // Writing AppLog ignores the value passed in. It raises ShowLog with the
                    // aggregate of the five log flags computed from their current caches. For
                    // example, after LogError was just set to false and the others are false,
                    // ShowLog receives false, while 2 is still stored under the AppLog key.
                    case SwitchElemetnName.AppLog:
                        EventManager.ShowLog?.Invoke(ValueSetting(SwitchElemetnName.AppLog));
                        break;
                    // NoMovements, ManDown and Shake each replace the cache, update their AppData
                    // mirror, then raise their own state event. Handlers therefore see the new
                    // AppData value.
                    case SwitchElemetnName.NoMovements:
                        _NoMovements = newValue;
                        if (newValue.HasValue)
                        {
                            AppData.NoMovementsState = _NoMovements.Value;
                            EventManager.NoMovementsState?.Invoke();
                        }

                        break;
                    case SwitchElemetnName.ManDown:
                        _manDown = newValue;
                        if (newValue.HasValue)
                        {
                            AppData.ManDownState = newValue.Value;
                            EventManager.ManDownState?.Invoke();
                        }

                        break;
                    case SwitchElemetnName.Shake:
                        _shake = newValue;
                        if (newValue.HasValue)
                        {
                            AppData.ShakeState = newValue.Value;
                            EventManager.ShakeState?.Invoke();
                        }

                        break;
                    // AppData.DontDist takes the new value before the events. A PTT-call disable
                    // is then sent, silently when AppData.SilentMode is set, regardless of whether
                    // DND was turned on or off. The read-back afterwards forces false when the app
                    // is not MobileClient, overwriting AppData.DontDist after the handlers have
                    // already run.
                    case SwitchElemetnName.DontDist:
                        _dontDist = newValue;
                        if (newValue.HasValue)
                        {
                            AppData.DontDist = newValue.Value;

                            // Disable PTT calls.
                            EventManager.PhoneCallEvent?.Invoke(AppData.SilentMode
                                ? PhoneCall.DisableSilently
                                : PhoneCall.Disable);
                            EventManager.UpdateNavBar?.Invoke();
                            EventManager.DontDisturbState?.Invoke();
                        }

                        break;
                    // UpdateGroup runs right after the field changes, so a refresh that reads
                    // HideSystemNames through this method sees the new value.
                    case SwitchElemetnName.HideSystemNames:
                        _hideSystemNames = newValue;
                        UpdateGroup();
                        break;
                    // Writing NightMode changes only the _nightMode toggle. When SystemNightMode
                    // is set, the read-back ignores it and answers from the theme type, so the
                    // returned value can differ from the value written.
                    case SwitchElemetnName.NightMode:
                        _nightMode = newValue;
                        EventManager.UpdateNightMode?.Invoke();
                        break;
                    case SwitchElemetnName.SortedGroup:
                        _sortedGroup = newValue;
                        EventManager.UpdateSortedGroup?.Invoke();
                        break;
                    case SwitchElemetnName.PreAlarmEffectVibrate:
                        _preAlarmEffectsVibrate = newValue;
                        break;
                    case SwitchElemetnName.PreAlarmEffectSound:
                        _preAlarmEffectsSounds = newValue;
                        break;
                    case SwitchElemetnName.PreAlarmEffectFlash:
                        _preAlarmEffectsFlash = newValue;
                        break;
                    case SwitchElemetnName.SilentModeNotification:
                        _sillensMode = newValue;
                        break;
                    case SwitchElemetnName.JobStatus:
                        _jobStatus = newValue;
                        break;
                    // MediaSessionStateChanged receives the new state directly from the
                    // just-assigned field.
                    case SwitchElemetnName.MediaButtons:
                        _mediaButton = newValue;
                        EventManager.MediaSessionStateChanged?.Invoke(_mediaButton.Value);
                        break;
                    // PTTOne and PTTPressRelease raise NewPttMode even when the value is false,
                    // although the mode changes only on true. Listeners may therefore be notified
                    // with the mode unchanged.
                    case SwitchElemetnName.PTTOne:
                        if (newValue.Value)
                        {
                            GetSetPTTMode = PTTModeType.One;
                        }

                        NewPttMode?.Invoke();
                        break;
                    case SwitchElemetnName.PTTPressRelease:
                        if (newValue.Value)
                        {
                            GetSetPTTMode = PTTModeType.PressRelease;
                        }

                        NewPttMode?.Invoke();
                        break;
                    // The map entries behave the same way: NewMapSettinsType fires whether or not
                    // the map type changed, and a false value leaves the current type in place.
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
                    // The location and background-mode options set their enum on true and raise no
                    // event. Nothing else in this method learns of the change beyond the persisted
                    // flag.
                    case SwitchElemetnName.LocationGPSWifiMobile:
                        if (newValue.Value)
                        {
                            GetSetLocationModeType = LocationModeType.GPSWiFiMobile;
                        }

                        break;
                    case SwitchElemetnName.LocationWifiMobile:
                        if (newValue.Value)
                        {
                            GetSetLocationModeType = LocationModeType.WiFiMobile;
                        }

                        break;
                    case SwitchElemetnName.LocationMobile:
                        if (newValue.Value)
                        {
                            GetSetLocationModeType = LocationModeType.NoGPS;
                        }

                        break;
                    // IdleTimerDisabled is set from the raw value here. The read-back then
                    // recomputes it and turns it off again in SimplifiedMode, because the read
                    // case forces the cache to false.
                    case SwitchElemetnName.KeepScreen:
                        _keepScreen = newValue;
                        IdleTimerDisabled = newValue.Value;
                        break;
                    // Whatever is written, the field ends up false before UpdateAlarm runs.
                    // UpdateAlarm and the read-back therefore both see false.
                    case SwitchElemetnName.HideAlarmButton:
                        _hideAlarmButton = newValue;
                        _hideAlarmButton = false;
                        UpdateAlarm();
                        break;
                    // The brightness write does not check WriteSettingState. It updates the field
                    // and IdleBrightnessSavingNewValue, but when WriteSettingState is false the
                    // read-back still returns false.
                    case SwitchElemetnName.Brightness:
                        _brightnessMode = newValue;
                        IdleBrightnessSavingNewValue = newValue.Value;
                        break;
                    case SwitchElemetnName.BgModeAlways:
                        if (newValue.Value)
                        {
                            GetSetBGModeType = BGModeType.Always;
                        }

                        break;
                    case SwitchElemetnName.BgModePause:
                        if (newValue.Value)
                        {
                            GetSetBGModeType = BGModeType.Pause;
                        }

                        break;
                    case SwitchElemetnName.BgModeDestroy:
                        if (newValue.Value)
                        {
                            GetSetBGModeType = BGModeType.Destroy;
                        }

                        break;
                    // Every message-history option raises NewMessageSettinsType only when it
                    // becomes selected, that is, on true. False writes only persist the flag.
                    case SwitchElemetnName.MessagesLeaveHistory_Never:
                        if (newValue.Value)
                        {
                            GetSetMessageLeaveHistory = MessageLeaveType.Never;
                            NewMessageSettinsType?.Invoke();
                        }

                        break;
                    // LogSend, LogSave, LogDeviceInfo, the QR and settings actions and the
                    // key-remap entries are one-shot triggers. True raises the event, and both
                    // true and false still persist a flag under the element name. Reads of these
                    // elements return false.
                    case SwitchElemetnName.LogSend:
                        if (newValue.Value)
                        {
                            EventManager.SendLogs?.Invoke();
                        }

                        break;
                    case SwitchElemetnName.LogSave:
                        if (newValue.Value)
                        {
                            EventManager.SaveLog?.Invoke();
                        }

                        break;
                    case SwitchElemetnName.LogDeviceInfo:
                        if (newValue.Value)
                        {
                            EventManager.DeviceInfo?.Invoke();
                        }

                        break;
                    case SwitchElemetnName.ShowQRSettings:
                        if (newValue.Value)
                        {
                            EventManager.ShowQrSettings?.Invoke();
                        }

                        break;
                    case SwitchElemetnName.ScanQRSettings:
                        if (newValue.Value)
                        {
                            EventManager.ScanQRSettings?.Invoke();
                        }

                        break;
                    case SwitchElemetnName.LoadSettings:
                        if (newValue.Value)
                        {
                            EventManager.LoadSettings?.Invoke();
                        }

                        break;
                    // SaveSettings is the only trigger here that passes an argument, true, to its
                    // event.
                    case SwitchElemetnName.SaveSettings:
                        if (newValue.Value)
                        {
                            EventManager.SaveSettings?.Invoke(true);
                        }

                        break;
                    case SwitchElemetnName.OpenSettings:
                        if (newValue.Value)
                        {
                            EventManager.OpenSettings?.Invoke();
                        }

                        break;
                    case SwitchElemetnName.KeyCodeButtons:
                        if (newValue.Value)
                        {
                            EventManager.ChangeKeyCode?.Invoke();
                        }

                        break;
                    case SwitchElemetnName.RemapBleButtons:
                        if (newValue.Value)
                        {
                            EventManager.RemapBle?.Invoke();
                        }

                        break;
                    case SwitchElemetnName.MessagesLeaveHistory_1:
                        if (newValue.Value)
                        {
                            GetSetMessageLeaveHistory = MessageLeaveType.OneDay;
                            NewMessageSettinsType?.Invoke();
                        }

                        break;
                    case SwitchElemetnName.MessagesLeaveHistory_7:
                        if (newValue.Value)
                        {
                            GetSetMessageLeaveHistory = MessageLeaveType.SevenDay;
                            NewMessageSettinsType?.Invoke();
                        }

                        break;
                    case SwitchElemetnName.MessagesLeaveHistory_30:
                        if (newValue.Value)
                        {
                            GetSetMessageLeaveHistory = MessageLeaveType.Month;
                            NewMessageSettinsType?.Invoke();
                        }

                        break;
                    case SwitchElemetnName.MessagesLeaveHistory_Disconnect:
                        if (newValue.Value)
                        {
                            GetSetMessageLeaveHistory = MessageLeaveType.Disconnect;
                            NewMessageSettinsType?.Invoke();
                        }

                        break;
                    // Turning compression on is refused when images are already at SizeOriginal
                    // with Quality100. The nested call stores false, and newValue is reset to
                    // false, so the outer code also persists 1 and the read-back returns false.
                    // With any other size or quality, true is kept.
                    case SwitchElemetnName.ShowDialogCompressionImage:
                        _alwaysCompression = newValue;

                        if (newValue.Value)
                        {
                            var size = GetSetMessagesImageSize;
                            var quality = GetSetMessagesImageQuality;
                            if (size == MessageImageSizeType.SizeOriginal &&
                                quality == MessageImageQualityType.Quality100)
                            {
                                ValueSetting(SwitchElemetnName.ShowDialogCompressionImage, false);
                                newValue = false;
                            }
                        }

                        break;
                    case SwitchElemetnName.AutoDownloadFile:
                        _autoDownloadFile = newValue;
                        break;
                    // The image-size options raise NewMessageImageSizeType only when selected.
                    // This does not re-check ShowDialogCompressionImage, so switching to
                    // SizeOriginal leaves that flag as it was.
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
                    // Contacts mode, auto-close interval and auto-close mode each set their enum
                    // and raise their event on true only.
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
                    case SwitchElemetnName.AutoClosePtt_10:
                        if (newValue.Value)
                        {
                            GetSetAutoClosePTT = AutoClosePTTType.AutoClose_10sec;
                            NewAutoClosePTTInterval?.Invoke();
                        }

                        break;
                    case SwitchElemetnName.AutoClosePtt_30:
                        if (newValue.Value)
                        {
                            GetSetAutoClosePTT = AutoClosePTTType.AutoClose_30sec;
                            NewAutoClosePTTInterval?.Invoke();
                        }

                        break;
                    case SwitchElemetnName.AutoClosePtt_60:
                        if (newValue.Value)
                        {
                            GetSetAutoClosePTT = AutoClosePTTType.AutoClose_60sec;
                            NewAutoClosePTTInterval?.Invoke();
                        }

                        break;
                    case SwitchElemetnName.AutoClosePtt_Never:
                        if (newValue.Value)
                        {
                            GetSetAutoClosePTT = AutoClosePTTType.AutoClose_Never;
                            NewAutoClosePTTInterval?.Invoke();
                        }

                        break;
                    case SwitchElemetnName.AutoCloseAlways:
                        if (newValue.Value)
                        {
                            GetSetAutoClosePTTMode = AutoClosePTTModeType.AutoClose_Always;
                            NewAutoClosePTTMode?.Invoke();
                        }

                        break;
                    case SwitchElemetnName.AutoCloseBgOnly:
                        if (newValue.Value)
                        {
                            GetSetAutoClosePTTMode = AutoClosePTTModeType.AutoClose_Bg;
                            NewAutoClosePTTMode?.Invoke();
                        }

                        break;
                    // The in-the-pocket, pre-alarm and shake-sensitivity radios all follow the
                    // same rule: on true they store the enum and raise their change event, and on
                    // false they change nothing but the persisted flag.
                    case SwitchElemetnName.InThePocketVertical:
                        if (newValue.Value)
                        {
                            GetSetInThePocketMode = InThePocketMode.Vertical;
                            NewInThePockettMode?.Invoke();
                        }

                        break;
                    case SwitchElemetnName.InThePocketHorizontal:
                        if (newValue.Value)
                        {
                            GetSetInThePocketMode = InThePocketMode.Horizontal;
                            NewInThePockettMode?.Invoke();
                        }

                        break;
                    case SwitchElemetnName.InThePocketHybrid:
                        if (newValue.Value)
                        {
                            GetSetInThePocketMode = InThePocketMode.Hybrid;
                            NewInThePockettMode?.Invoke();
                        }

                        break;
                    case SwitchElemetnName.InThePocketNone:
                        if (newValue.Value)
                        {
                            GetSetInThePocketMode = InThePocketMode.None;
                            NewInThePockettMode?.Invoke();
                        }

                        break;
                    case SwitchElemetnName.PreAlarmTime_5:
                        if (newValue.Value)
                        {
                            GetSetPreAlarmTime = PreAlarmTimeType.sec_5;
                            PreAlarmTimeMode?.Invoke();
                        }

                        break;
                    case SwitchElemetnName.PreAlarmTime_10:
                        if (newValue.Value)
                        {
                            GetSetPreAlarmTime = PreAlarmTimeType.sec_10;
                            PreAlarmTimeMode?.Invoke();
                        }

                        break;
                    case SwitchElemetnName.PreAlarmTime_20:
                        if (newValue.Value)
                        {
                            GetSetPreAlarmTime = PreAlarmTimeType.sec_20;
                            PreAlarmTimeMode?.Invoke();
                        }

                        break;
                    case SwitchElemetnName.PreAlarmTime_30:
                        if (newValue.Value)
                        {
                            GetSetPreAlarmTime = PreAlarmTimeType.sec_30;
                            PreAlarmTimeMode?.Invoke();
                        }

                        break;
                    // Theme writes change GetNightModeType, which the NightMode read case uses
                    // when SystemNightMode is set. UpdateNightMode lets listeners re-read the
                    // effective mode.
                    case SwitchElemetnName.ThemeLight:
                        if (newValue.Value)
                        {
                            GetNightModeType = NightModeType.Light;
                            EventManager.UpdateNightMode?.Invoke();
                        }

                        break;
                    case SwitchElemetnName.ThemeNight:
                        if (newValue.Value)
                        {
                            GetNightModeType = NightModeType.Night;
                            EventManager.UpdateNightMode?.Invoke();
                        }

                        break;
                    case SwitchElemetnName.ThemeSystem:
                        if (newValue.Value)
                        {
                            GetNightModeType = NightModeType.System;
                            EventManager.UpdateNightMode?.Invoke();
                        }

                        break;
                    case SwitchElemetnName.Shake_High:
                        if (newValue.Value)
                        {
                            GetSetShakeDetection = ShakeDetectionType.High;
                            ShakeMode?.Invoke();
                        }

                        break;
                    case SwitchElemetnName.Shake_Medium:
                        if (newValue.Value)
                        {
                            GetSetShakeDetection = ShakeDetectionType.Medium;
                            ShakeMode?.Invoke();
                        }

                        break;
                    case SwitchElemetnName.Shake_Low:
                        if (newValue.Value)
                        {
                            GetSetShakeDetection = ShakeDetectionType.Low;
                            ShakeMode?.Invoke();
                        }

                        break;
                    case SwitchElemetnName.Shake_VeryHigh:
                        if (newValue.Value)
                        {
                            GetSetShakeDetection = ShakeDetectionType.VeryHigh;
                            ShakeMode?.Invoke();
                        }

                        break;
                    case SwitchElemetnName.Shake_VeryLow:
                        if (newValue.Value)
                        {
                            GetSetShakeDetection = ShakeDetectionType.VeryLow;
                            ShakeMode?.Invoke();
                        }

                        break;
                    // PlayBackFull and PlayBackTrim change GetSetPlayBackRecord without any
                    // follow-up call. The interval options below call UpdatePlaybackRecord after
                    // the enum changes.
                    case SwitchElemetnName.PlayBackFull:
                        if (newValue.Value)
                        {
                            GetSetPlayBackRecord = PlayBackRecordType.Full;
                        }

                        break;
                    case SwitchElemetnName.PlayBackTrim:
                        if (newValue.Value)
                        {
                            GetSetPlayBackRecord = PlayBackRecordType.Trim;
                        }

                        break;
                    case SwitchElemetnName.PlayBack_30:
                        if (newValue.Value)
                        {
                            GetSetPlayBackRecordInterval = PlayBackRecordsIntervalType.Interval_30;
                            UpdatePlaybackRecord();
                        }

                        break;
                    case SwitchElemetnName.PlayBack_60:
                        if (newValue.Value)
                        {
                            GetSetPlayBackRecordInterval =
                                PlayBackRecordsIntervalType.Interval_60;
                            UpdatePlaybackRecord();
                        }

                        break;
                    case SwitchElemetnName.PlayBack_120:
                        if (newValue.Value)
                        {
                            GetSetPlayBackRecordInterval =
                                PlayBackRecordsIntervalType.Interval_120;
                            UpdatePlaybackRecord();
                        }

                        break;
                    case SwitchElemetnName.PlayBack_180:
                        if (newValue.Value)
                        {
                            GetSetPlayBackRecordInterval =
                                PlayBackRecordsIntervalType.Interval_180;
                            UpdatePlaybackRecord();
                        }

                        break;
                    case SwitchElemetnName.PlayBack_300:
                        if (newValue.Value)
                        {
                            GetSetPlayBackRecordInterval =
                                PlayBackRecordsIntervalType.Interval_300;
                            UpdatePlaybackRecord();
                        }

                        break;
                    // The record-session options call UpdateRecord only after GetSetRecordSession
                    // holds the new value, so UpdateRecord sees the new setting.
                    case SwitchElemetnName.Record_10000:
                        if (newValue.Value)
                        {
                            GetSetRecordSession = RecordSessionType.Record_10000;
                            UpdateRecord();
                        }

                        break;
                    case SwitchElemetnName.Record_5000:
                        if (newValue.Value)
                        {
                            GetSetRecordSession = RecordSessionType.Record_5000;
                            UpdateRecord();
                        }

                        break;
                    case SwitchElemetnName.Record_3000:
                        if (newValue.Value)
                        {
                            GetSetRecordSession = RecordSessionType.Record_3000;
                            UpdateRecord();
                        }

                        break;
                    case SwitchElemetnName.Record_1000:
                        if (newValue.Value)
                        {
                            GetSetRecordSession = RecordSessionType.Record_1000;
                            UpdateRecord();
                        }

                        break;
                    case SwitchElemetnName.Record_500:
                        if (newValue.Value)
                        {
                            GetSetRecordSession = RecordSessionType.Record_500;
                            UpdateRecord();
                        }

                        break;
                    // Image-quality writes raise NewMessageImageQualityType on selection. As with
                    // size, the compression flag is not re-evaluated here.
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
                    // The message video-quality options cover both named levels and explicit
                    // resolutions in one enum property, so selecting any of them deselects all the
                    // others.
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
                    // Stream quality is applied through SetVideoSize before
                    // NewStreamVideoQualityType fires, so handlers observe the resized
                    // configuration.
                    case SwitchElemetnName.VideoStreamLD:
                        if (newValue.Value)
                        {
                            GetSetStreamVideoQuality = StreamVideoQualityType.LD;
                            SetVideoSize(StreamVideoQualityType.LD);
                            NewStreamVideoQualityType?.Invoke();
                        }

                        break;
                    case SwitchElemetnName.VideoStreamSD:
                        if (newValue.Value)
                        {
                            GetSetStreamVideoQuality = StreamVideoQualityType.SD;
                            SetVideoSize(StreamVideoQualityType.SD);
                            NewStreamVideoQualityType?.Invoke();
                        }

                        break;
                    case SwitchElemetnName.VideoStreamHD:
                        if (newValue.Value)
                        {
                            GetSetStreamVideoQuality = StreamVideoQualityType.HD;
                            SetVideoSize(StreamVideoQualityType.HD);
                            NewStreamVideoQualityType?.Invoke();
                        }

                        break;
                    // An element with no write case is still persisted below and then read back.
                    // It mostly returns false unless the read branch handles it, as it does for
                    // LogSessionStatistics-style flags.
                    default:
                        break;
                }

                // Flags are persisted as integers: 1 for false and 2 for true. For example,
                // writing true stores 2 and writing false stores 1. Note that newValue may have
                // been changed by the ShowDialogCompressionImage case before this point.
                int value = 1;
                if (newValue.Value)
                {
                    value = 2;
                }

                // The storage key is the enum member's name, so renaming a SwitchElemetnName
                // member changes where its value is stored.
                SetInt(value, element.ToString());
                // Synchronize runs after every write. Writes that recurse, such as the log flags
                // or the refused compression toggle, synchronize more than once.
                Synchronize();
                // The result is obtained by re-reading through the read branch. This applies
                // overrides such as SimplifiedMode, the SupportDevice mask, forced codec values
                // and the Enable* calls, and reruns read-side effects such as AppData mirroring.
                // It can therefore differ from the value written.
                return ValueSetting(element);
            }

            // Only the read branch reaches this return, apart from the early returns for
            // Brightness and NightMode.
            return selected;
        }
    }
