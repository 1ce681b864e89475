/*
 * Holds a large, flat set of named text values for the mobile app in one mutable object. Every
 * member is a public auto-implemented string property with a getter and setter, and there is no
 * constructor, method or validation. Whatever code creates an instance must assign each value it
 * later reads. Related entries are grouped only by a shared name prefix such as SettingsList_,
 * Text_, Task_ or PTT_. No nested type or collection groups them.
 */
namespace PrinorenMobile
{
	/// <summary>
	/// Because this is a class and not a struct, a new instance starts with every property null.
	/// Assigning the instance to a second variable shares it, so a value set through one reference
	/// is seen through the other. Nothing checks that all properties were filled, so a reader
	/// should expect null for any entry that was never assigned.
	/// </summary>
	public class LanguageType
	{
		/// <summary>
		/// Each property is independent storage: setting one never changes another, and the setter
		/// accepts any string, including null or an empty string.
		/// </summary>
		public string CheckInTimer { get; set; }
		public string Emergency { get; set; }
		public string FirstAID {get; set;}
		public string ReportIncident {get; set;}
		public string Police {get; set;}
		public string Firefighters {get; set;}


		/// <summary>
		/// On, Off, Stop, Start and Close have no prefix, unlike most later entries, so a search by
		/// prefix will not find them.
		/// </summary>
		public string On{get; set;}
		public string Off{get; set;}
		public string Stop{get; set;}
		public string AvailableDevices{get; set;}
		public string BleServices{get; set;}
		public string Start { get; set; }
		/// <summary>
		/// Close here and CLOSE further down are two separate properties, since C# names are case
		/// sensitive; each must be assigned on its own, and setting one leaves the other untouched.
		/// </summary>
		public string Close { get; set; }
		public string ExitToLogin { get; set; }
		/// <summary>
		/// Min is distinct from PTT_Min near the end of the class, so the two can hold different
		/// values and both need assigning.
		/// </summary>
		public string Min { get; set; }


		public string TurnOnLocationServices{get; set;}
		public string MyLocation{get; set;}
		/// <summary>
		/// Unknown and PTT_Unknown are separate properties; a caller reading one gets nothing from
		/// a value stored in the other.
		/// </summary>
		public string Unknown { get; set; }
		/// <summary>
		/// DAgo, HAgo, MinAgo, SecAgo and NowAgo are five plain strings; the class has no method
		/// that combines any of them with a number, so any composition happens in the code that
		/// reads them.
		/// </summary>
		public string DAgo { get; set; }
		public string HAgo { get; set; }
		public string MinAgo { get; set; }
		public string SecAgo { get; set; }
		public string NowAgo { get; set; }

		/// <summary>
		/// Email, Alert, University, the three Attach entries and Call form an unprefixed run;
		/// declaration order inside the class has no effect on how these are read by name.
		/// </summary>
		public string Email { get;  set; }
		public string Alert { get; set; }
		public string University { get; set; }
		public string AttachText { get;  set; }
		public string AttachDosntSent { get; set; }
		public string AttachSendAgain { get; set; }
		public string Call { get; set; }

		/// <summary>
		/// Distinct from Close above only by letter case; both exist side by side and keep separate
		/// values.
		/// </summary>
		public string CLOSE { get; set; }

		/// <summary>
		/// Service_ entries appear here and again further down (Service_ConnectionProblem and the
		/// Service_Establishing group), so all of them share the prefix but are not contiguous.
		/// </summary>
		public string Service_Started { get; set; }
		public string Service_Connected { get; set; }
		public string Notification_HomeGroup { get; set; }

		public string Back { get; set; }
		public string ADD { get; set; }
		public string Remove { get; set; }
		public string Text_PleaseEnterText { get; set; }
		public string Cancel { get; set; }
		/// <summary>
		/// Map_OpenPttMessage and the Map_ entries just below are separate from Map_MyLocation in
		/// the task block and from MyLocation above; each holds its own value.
		/// </summary>
		public string Map_OpenPttMessage { get; set; }

		public string Map_Anotation_Radios { get; set; }
		public string Map_OpenPtt { get; set; }
		public string Map_OpenLocation { get; set; }
		public string Map_OpenMessage { get; set; }

		/// <summary>
		/// These four entries have no shared prefix; MicOff here is a different property from
		/// PTT_MicOFF in the PTT block.
		/// </summary>
		public string MaximumNumberOfSimultaneousVoice { get; set; }
		public string MicOff { get; set; }
		public string TurnOnMicrophoneInSettings { get; set; }
		/// <summary>
		/// Settings is separate from Menu_Settings and Setting_ApplicationSettings; assigning one
		/// does not fill the others.
		/// </summary>
		public string Settings { get; set; }

		public string LocationServicesOff { get; set; }


		/// <summary>
		/// These three entries begin with a lowercase letter, which C# allows; callers must use
		/// that exact casing.
		/// </summary>
		public string iBeaconLocationDisable { get; set; }
		public string iBeaconLocationPermisiion { get; set; }
		public string iBeaconBluetoothDisable { get; set; }

		public string SearchBeacon { get; set; }
		public string BeaconDefautName { get; set; }
		/// <summary>
		/// The four GPSALert_ entries belong together by prefix; the second one's name repeats
		/// GPSALert, and callers must use the name exactly as declared.
		/// </summary>
		public string GPSALert_SettingsTitle { get; set; }
		public string GPSALertGPSALert_SettingsMessage { get; set; }
		public string GPSALert_WarningGPSOffMode { get; set; }
		public string GPSALert_WarningSavingMode { get; set; }



		/// <summary>
		/// Notification_ entries are a different prefix from the Notify_ entries declared later, so
		/// a lookup by one prefix will miss the other group.
		/// </summary>
		public string Notification_ConnectionProblem{ get; set; }
		public string Notification_WaitingConnection{ get; set; }
		public string Notification_LimitedFunctionality{ get; set; }
		public string Notification_DownloadUpload{ get; set; }
		public string Service_ConnectionProblem{ get; set; }
		public string Notification_PrivateCall{ get; set; }
		public string Notification_GroupCall{ get; set; }
		public string Notification_YouHaveANewMessage{ get; set; }
		public string Notification_YouHaveANewTask{ get; set; }
		public string Notification_ChangedTask{ get; set; }
		public string Notify_CallAlert{ get; set; }
		public string Notification_ALARM{ get; set; }
		public string Notification_Welcome{ get; set; }

		/// <summary>
		/// SettingsList_ entries mostly come in pairs: a short entry and a companion whose suffix
		/// is written as Detaile, Detail, DETAIL or Text. Nothing links a pair, so each half must
		/// be assigned separately.
		/// </summary>
		public string SettingsList_AUDIO{ get; set; }
		public string HardweareButtons{ get; set; }
		public string SettingsList_HardweareVolume{ get; set; }
		public string SettingsList_HardweareVolumeDetaile{ get; set; }
		public string SettingsList_HardwearExternal{ get; set; }
		public string SettingsList_HardwearExternalDetaile{ get; set; }
		public string SettingsList_LogDiagnostic{ get; set; }
		public string SettingsList_LogDiagnosticDetaile{ get; set; }
		public string SettingsList_LogMessageRecv{ get; set; }
		public string SettingsList_LogMessageRecvDetaile{ get; set; }
		public string SettingsList_LogMessageSend{ get; set; }
		public string SettingsList_LogMessageSendDetaile{ get; set; }
		public string SettingsList_LogStatistics{ get; set; }
		public string SettingsList_LogStatisticsDetaile{ get; set; }
		public string SettingsList_LogError{ get; set; }
		public string SettingsList_LogErrorDetaile{ get; set; }


		/// <summary>
		/// The Bluetooth entries pair a short name with a longer companion, either Detaile or an
		/// EnableDisable form; as elsewhere, the two halves are unrelated storage.
		/// </summary>
		public string SettingsList_HardweareBluetoothVolume{ get; set; }
		public string SettingsList_HardweareBluetoothVolumeDetaile{ get; set; }
		public string SettingsList_UseBluetoothHeadset{ get; set; }
		public string SettingsList_EnableDisableBluetoothHeadset{ get; set; }
		/// <summary>
		/// EnableDisabletalkPermitTone uses a lowercase t partway through, unlike the other
		/// EnableDisable names; references must match that casing exactly.
		/// </summary>
		public string SettingsList_TalkPermitTone{ get; set; }
		public string SettingsList_EnableDisabletalkPermitTone{ get; set; }
		public string SettingsList_IncomingTalkTone{ get; set; }
		public string SettingsList_EnableDisableIncomingTalkTone{ get; set; }
		public string SettingsList_OutgoingTransmissionTone{ get; set; }
		public string SettingsList_EnableDisableOutgoingTransmissionTone{ get; set; }
		public string SettingsList_NOTIFICATIONS{ get; set; }
		public string SettingsList_LOCATIONMAPS{ get; set; }
		public string SettingsList_APPEARANCE{ get; set; }
		public string SettingsList_UpdateInterval{ get; set; }
		public string SettingsList_EditServerDataUpdateInterval{ get; set; }
		public string SettingsList_FlashBlinking{ get; set; }
		public string SettingsList_EnableDisableFlashBlinking{ get; set; }
		public string SettingsList_Vibrate{ get; set; }
		public string SettingsList_EnableDisableVibrate{ get; set; }
		public string SettingsList_SilentMode{ get; set; }
		public string SettingsList_EnableDisableAllSoundNotifications{ get; set; }
		public string SettingsList_JobStatusConfirmation{ get; set; }
		public string SettingsList_ShowJobStatusUpdateConfirmations{ get; set; }
		/// <summary>
		/// MAPTYPE and its companion are followed by per-option entries (Terrain, Normal, Hybrid,
		/// Satellite, Standard and their Flyover variants), each with its own Text companion.
		/// </summary>
		public string SettingsList_MAPTYPE{ get; set; }
		public string SettingsList_SetsTheTypeOfMapTilesToDisplay{ get; set; }
		public string SettingsList_Terrain{ get; set; }
		public string SettingsList_TerrainText{ get; set; }
		public string SettingsList_NormalText{ get; set; }
		public string SettingsList_Normal{ get; set; }
		public string SettingsList_GroupPTTNotification{ get; set; }
		public string SettingsList_GroupPTTNotificationDetail{ get; set; }
		public string SettingsList_Hybrid{ get; set; }
		public string SettingsList_HybridText{ get; set; }
		public string SettingsList_HybridFlyover{ get; set; }
		public string SettingsList_HybridFlyoverText{ get; set; }
		public string SettingsList_Satellite{ get; set; }
		public string SettingsList_SatelliteText{ get; set; }
		/// <summary>
		/// The two Google-suffixed entries sit beside SatelliteText and HybridText as separate
		/// properties; one does not fall back to the other.
		/// </summary>
		public string SettingsList_SatelliteTextGoogle{ get; set; }
		public string SettingsList_HybridTextGoogle{ get; set; }
		public string SettingsList_SatelliteFlyover{ get; set; }
		public string SettingsList_SatelliteFlyoverText{ get; set; }
		public string SettingsList_Standard{ get; set; }
		public string SettingsList_StandardText{ get; set; }
		public string SettingsList_FILTERS{ get; set; }
		public string SettingsList_FILTERSText{ get; set; }
		/// <summary>
		/// AEC, VAD, ANS, AGC and CNG are five short-named entries, each paired with a Text
		/// companion under the same SettingsList_ prefix.
		/// </summary>
		public string SettingsList_AEC{ get; set; }
		public string SettingsList_AECText{ get; set; }
		public string SettingsList_VAD{ get; set; }
		public string SettingsList_VADText{ get; set; }
		public string SettingsList_ANS{ get; set; }
		public string SettingsList_ANSText{ get; set; }
		public string SettingsList_AGC{ get; set; }
		public string SettingsList_AGCText{ get; set; }
		public string SettingsList_CNG{ get; set; }
		public string SettingsList_CNGText{ get; set; }
		public string SettingsList_KeepScreenON{ get; set; }
		public string SettingsList_KeepScreenONText{ get; set; }
		public string SettingsList_AlarmButton{ get; set; }
		public string SettingsList_AlarmButtonText{ get; set; }
		public string SettingsList_BrightnessSaving{ get; set; }
		public string SettingsList_BrightnessSavingDETAIL{ get; set; }
		public string SettingsList_ShowOnLockScreen{ get; set; }
		public string SettingsList_ShowOnLockScreenDETAIL{ get; set; }
		public string SettingsList_UnlockScreenAlarm{ get; set; }
		public string SettingsList_UnlockScreenAlarmDETAIL{ get; set; }
		public string SettingsList_UnlockScreenPTT{ get; set; }
		public string SettingsList_UnlockScreenPTTDETAIL{ get; set; }
		public string SettingsList_HideSystemNames{ get; set; }
		public string SettingsList_HideSystemNamesText{ get; set; }
		public string SettingsList_CODECS{ get; set; }
		public string SettingsList_CODECSText{ get; set; }
		/// <summary>
		/// KbitSec and KHZ are single entries with no companion, unlike most of their neighbours.
		/// </summary>
		public string SettingsList_KbitSec{ get; set; }
		public string SettingsList_KHZ{ get; set; }
		/// <summary>
		/// The location-mode entries do not pair by matching spelling: NOGPS pairs in name with
		/// NoGPSDetail, and POWERSAVINGHeader has no short partner, so pairing must go by the exact
		/// names.
		/// </summary>
		public string SettingsList_NOGPS{ get; set; }
		public string SettingsList_PowerSaving{ get; set; }
		public string SettingsList_LOCATIONMODE{ get; set; }
		public string SettingsList_LOCATIONMODEDETAIL{ get; set; }
		public string SettingsList_HighAccuracy{ get; set; }
		public string SettingsList_NoGPSDetail{ get; set; }
		public string SettingsList_PowerSavingDetail{ get; set; }
		public string SettingsList_POWERSAVINGHeader{ get; set; }
		public string SettingsList_HighAccuracyDetail{ get; set; }
		/// <summary>
		/// Message history, amount and media-quality entries follow; several Detail companions
		/// differ from their partner only by suffix, and ContactModeMessagDetail is spelled as it
		/// stands.
		/// </summary>
		public string SettingsList_MessageAmountItem{ get; set; }
		public string SettingsList_MessageAmountItemDetail{ get; set; }
		public string SettingsList_MessageHistory{ get; set; }
		public string SettingsList_MessageAmount{ get; set; }
		public string SettingsList_MessageAmountDetail{ get; set; }
		public string SettingsList_ImageQualityInfo{ get; set; }
		public string SettingsList_ImageSizeInfo{ get; set; }
		public string SettingsList_VideoQualityInfo{ get; set; }
		public string SettingsList_ContactMode{ get; set; }
		public string SettingsList_ContactModeDetail{ get; set; }
		public string SettingsList_ContactModePTT{ get; set; }
		public string SettingsList_ContactModePTTDetail{ get; set; }
		public string SettingsList_ContactModeMessage{ get; set; }
		public string SettingsList_ContactModeMessagDetail{ get; set; }
		public string SettingsList_MessageImageSize{ get; set; }
		public string SettingsList_MessageImageSizeDetail{ get; set; }
		public string SettingsList_MessageVideoQuality{ get; set; }
		public string SettingsList_MessageVideoQualityDetail{ get; set; }
		public string SettingsList_MessageImageQuality{ get; set; }
		public string SettingsList_MessageImageQualityDetail{ get; set; }
		public string SettingsList_LockScreen{ get; set; }
		public string SettingsList_AlwaysCompression{ get; set; }
		public string SettingsList_AlwaysCompressionDetail{ get; set; }
		/// <summary>
		/// BACKGROUNGMODE is spelled as declared. The BGPause companion is named
		/// SettingsList_SettingsList_BGPauseDetail, with the prefix twice, and any reference must
		/// use that full name.
		/// </summary>
		public string SettingsList_BACKGROUNGMODE{ get; set; }
		public string SettingsList_BACKGROUNGMODEDetail{ get; set; }
		public string SettingsList_BGAlways{ get; set; }
		public string SettingsList_BGAlwaysDetail{ get; set; }
		public string SettingsList_BGDestroy{ get; set; }
		public string SettingsList_BGDestroyDetail{ get; set; }
		public string SettingsList_BGPause{ get; set; }
		public string SettingsList_SettingsList_BGPauseDetail{ get; set; }
		/// <summary>
		/// The push entries keep the same short-plus-Detail pattern; every half is still
		/// independent storage.
		/// </summary>
		public string SettingsList_PushNotifyIPItem{ get; set; }
		public string SettingsList_PushNotifyIPItemDetail{ get; set; }
		public string SettingsList_PushNotifyDisconnectItem{ get; set; }
		public string SettingsList_PushNotifyDisconnectItemDetail{ get; set; }
		public string SettingsList_AppSystemPushItem{ get; set; }
		public string SettingsList_AppSystemPushItemDetail { get; set; }

		/// <summary>
		/// Alarm_ entries are a separate prefix from the AlarmMessage_ entries in the alert block,
		/// and Alarm_CallAlert is separate from Notify_CallAlert.
		/// </summary>
		public string Alarm_EmergencyCall { get; set; }
		public string Alarm_CallAlert { get; set; }
		public string Alarm_OpenPTT { get; set; }
		public string Alarm_Dismiss { get; set; }

		/// <summary>
		/// The Text_ entries here are the largest run of that prefix. Others, such as
		/// Text_PleaseEnterText, Text_ChooseContact and Text_InfoMessages, are declared elsewhere.
		/// </summary>
		public string Text_Me { get; set; }
		public string Text_Today { get; set; }
		public string Text_ResendMessage { get; set; }
		public string Text_DoYouWantToResendThisMessage { get; set; }
		public string Text_WaitingUpload { get; set; }
		public string Text_WaitingDownload { get; set; }
		public string Text_TryingToSend { get; set; }
		public string Text_Delivered { get; set; }
		public string Text_Uploaded { get; set; }
		public string Text_Uploading { get; set; }
		public string Text_NotExists { get; set; }
		public string Text_ImageCompession { get; set; }
		public string Text_RegisterData { get; set; }
		public string Text_Downloaded { get; set; }
		public string Text_Downloading { get; set; }
		public string Text_FileCreateFailure { get; set; }
		public string Text_MessageNotSent { get; set; }
		public string Text_MessageAborted { get; set; }
		public string Text_MessageFailure { get; set; }
		public string Text_MessageFailureCreateFile { get; set; }
		public string Text_Processing { get; set; }
		public string Text_MessageNeedDownload { get; set; }
		public string Text_MessageDownloadFailure { get; set; }
		public string Text_Send { get; set; }
		public string Text_NewMessage { get; set; }
		public string Text_NewMessageUnavailable { get; set; }


		/// <summary>
		/// MapFilters_RadioBEACON and MapFilters_BEACON are two distinct properties despite the
		/// overlap in name.
		/// </summary>
		public string MapFilters_RadioONGPSON { get; set; }
		public string MapFilters_RadioONGPSOFF { get; set; }
		public string MapFilters_RadioOFF { get; set; }
		public string MapFilters_RadioALARM { get; set; }
		public string MapFilters_RadioBEACON { get; set; }
		public string MapFilters_BEACON { get; set; }

		/// <summary>
		/// Task_ and TaskState_ are different prefixes: Task_InProgress and TaskState_InProgress
		/// are separate properties, and the TaskState_ run has nine entries.
		/// </summary>
		public string Task_Received{ get; set; }
		public string Map_MyLocation{ get; set; }
		public string Task_Deadline{ get; set; }
		public string Task_TextDeadline{ get; set; }
		public string Task_Accept{ get; set; }
		public string Task_Reject{ get; set; }
		public string Task_InProgress{ get; set; }
		public string Task_Complete{ get; set; }
		public string TaskState_Assigned{ get; set; }
		public string TaskState_Cancelled{ get; set; }
		public string TaskState_Completed{ get; set; }
		public string TaskState_InProgress{ get; set; }
		public string TaskState_New{ get; set; }
		public string TaskState_Rejected{ get; set; }
		public string TaskState_Removed{ get; set; }
		public string TaskState_Unassigned{ get; set; }
		public string TaskState_Accepted{ get; set; }
		public string QuickMessages{ get; set; }
		public string Task_RemoveFromLog{ get; set; }
		public string Task_SorryThisActionIsUnavailable{ get; set; }
		public string Task_PleaseTryLater{ get; set; }
		public string Task_PleaseContactYourTRBOnetAdministrator{ get; set; }
		public string Task_AreyouSureYouWantToUpdateTheJobStatus{ get; set; }
		public string Task_AreYouSureYouWantToDeleteTheJob{ get; set; }
		/// <summary>
		/// AlertMessage_ entries, some with long names, continue through the No entry below;
		/// AlarmMessage_ entries are interleaved with them under their own prefix.
		/// </summary>
		public string AlertMessage_CurrentMobileClientIsNotCompatibleWithThisTRBOnetServerVersion{ get; set; }

		public string AlertMessage_PleaseContactYourNetworkAdministrator{ get; set; }
		public string AlertMessage_TheUserDoesNotExist{ get; set; }
		public string AlertMessage_PleaseCheckTRBOnetConf{ get; set; }
		public string AlertMessage_YourPasswordIsIncorrect{ get; set; }
		public string AlertMessage_ServiceUnavailable{ get; set; }
		public string AlertMessage_PleaseCheckYouConnectionSettings{ get; set; }
		public string AlertMessage_603{ get; set; }
		public string AlertMessage_UnableToConnectToTheServer{ get; set; }
		public string AlertMessage_Information{ get; set; }
		public string AlertMessage_YouAlreadyRegisteredOfflineFirst{ get; set; }
		public string AlertMessage_PleaseEnterAPort{ get; set; }
		public string AlertMessage_VoipPort{ get; set; }
		public string AlertMessage_Or{ get; set; }
		public string AlertMessage_IncorrectPort{ get; set; }
		public string AlertMessage_PleaseEnterYourSIPID{ get; set; }
		public string AlertMessage_PleaseEnterAPassword{ get; set; }
		public string AlertMessage_PleaseEnterAServerAddress{ get; set; }
		public string AlarmMessage_SendAlarmMessage{ get; set; }
		public string AlarmMessage_SendCallAlert{ get; set; }
		public string AlarmMessage_OpenMessage{ get; set; }
		public string AlarmMessage_AreYouSure{ get; set; }
		/// <summary>
		/// AlertMessage_Yes and AlertMessage_No are separate from the unprefixed Ok, Cancel and
		/// Login_Cancel elsewhere.
		/// </summary>
		public string AlertMessage_Yes{ get; set; }
		public string AlertMessage_No{ get; set; }


		/// <summary>
		/// Delivered and not-delivered entries come in two pairs, for alarm and call alert; each of
		/// the four is set on its own.
		/// </summary>
		public string AlarmMessage_AlarmHasBeenDelivered{ get; set; }
		public string AlarmMessage_NotBeingDelivered{ get; set; }
		public string AlarmMessage_CallAlertHasBeenDelivered{ get; set; }
		public string AlarmMessage_CallAlertNotBeingDelivered{ get; set; }

		public string AlertMessage_MakeCallFailure{ get; set; }
		public string AlertMessage_MakeCallFailureIPV6ApiNo23{ get; set; }

		public string Text_ChooseContact{ get; set; }
		public string Text_TextMessage{ get; set; }
		public string TextMessage_RadioIsTurnedOffOrUnobtainable{ get; set; }
		public string TextMessage_UnitNotFound{ get; set; }

		/// <summary>
		/// TextMessage_ and AlertTextMessage_ are distinct prefixes even though the names overlap.
		/// </summary>
		public string TextMessage_CallMissed{ get; set; }
		public string AlertTextMessage_TheSubscriberIsOnACallAtTheMoment{ get; set; }
		public string AlertTextMessage_TheSubscriberAlarm{ get; set; }

		public string PTTUnavailableAtTheMoment{ get; set; }
		public string AlertTextMessage_AreYouSureYouWantToDeleteAllTextMessages{ get; set; }
		public string AlertTextMessage_AreYouSureYouWantToDeleteIps{ get; set; }

		public string AlertTextMessage_Delete{ get; set; }
		public string AlertTextMessage_Messages{ get; set; }
		/// <summary>
		/// EnabledBluetooth and EnableBluetooth differ by one letter and are two separate
		/// properties.
		/// </summary>
		public string GroupIncomingCall{ get; set; }
		public string EnabledBluetooth{ get; set; }
		public string EnableBluetooth{ get; set; }


		public string BeaconFilterNull{ get; set; }
		public string GPS_ErrorTitle { get; set; }
		public string GPS_ErrorMessage { get; set; }

		/// <summary>
		/// These four Service_ entries extend the earlier Service_ ones; they are declared apart
		/// but share the prefix.
		/// </summary>
		public string Service_Establishing{ get; set; }
		public string Service_ConnectedGPSOn{ get; set; }
		public string Service_ConnectedBeaconOn{ get; set; }
		public string Service_ConnectedWithoutLocation{ get; set; }

		/// <summary>
		/// The Login_ entries run through Login_DisconnectServer; TrboWarning, which follows, has
		/// no prefix.
		/// </summary>
		public string Login_IPaddresOrHost { get; set; }
		public string Login_Version { get; set; }
		public string Login_Port { get; set; }
		public string Login_FirstVoIpPort { get; set; }
		public string Login_SIPId { get; set; }
		public string Login_CaseSensitive { get; set; }
		public string Login_Password { get; set; }
		public string Login_Connect { get; set; }
		public string Login_EstablishingConn { get; set; }
		public string Login_Cancel { get; set; }
		public string Login_CancelConn { get; set; }
		public string Login_DisconnectServer { get; set; }
		public string TrboWarning { get; set; }

		/// <summary>
		/// Radio_ entries, including the long final name, must be referenced exactly as declared.
		/// </summary>
		public string Radio_Radios{ get; set; }
		public string Radio_TalkGroups{ get; set; }
		public string Radio_Dispatchers{ get; set; }
		public string Radio_CancelAlarmState{ get; set; }
		public string Radio_AreYouSureYouWantToCancelTheAlarmStatel { get; set; }

		/// <summary>
		/// Notify_ entries continue here, apart from Notify_CallAlert above and Notify_More further
		/// down.
		/// </summary>
		public string Notify_Alarm { get; set; }
		public string Notify_Message { get; set; }
		public string Notify_Task { get; set; }
		public string Notify_DisconnectApp { get; set; } 
		public string Notify_TerminateApp { get; set; } 


		/// <summary>
		/// Ok and Reset are unprefixed; the three RadioFilter_ entries follow them.
		/// </summary>
		public string Ok{ get; set; }
		public string Reset{ get; set; }
		public string RadioFilter_Update { get; set; }
		public string RadioFilter_RadioRange { get; set; }
		public string RadioFilter_YouCanDefine { get; set; }

		/// <summary>
		/// The Menu_ entries are interrupted by BeaconsRange and SettingsList_Logs; declaration
		/// position does not change the prefix each name carries.
		/// </summary>
		public string Menu_Online { get; set; }
		public string Menu_Radio { get; set; }
		public string Menu_Offline { get; set; }
		public string Menu_Jobs { get; set; }
		public string Menu_Maps { get; set; }
		public string Menu_Text { get; set; }
		public string Menu_Settings { get; set; }
		public string Menu_Logs { get; set; }
		public string Menu_Beacons { get; set; }
		public string BeaconsRange { get; set; }

		public string SettingsList_Logs { get; set; }

		public string Menu_About { get; set; }
		public string Menu_Disconnect { get; set; }


		/// <summary>
		/// Menu_DontDist is the last Menu_ entry and is declared after About and Disconnect.
		/// </summary>
		public string Menu_DontDist{ get; set; }
		public string Jobs_CurrentJob { get; set; }
		public string Jobs_JobsLob { get; set; }

		public string Maps_Filter { get; set; }

		public string IPsLabelInfo { get; set; }
		public string About_Version { get; set; }


		/// <summary>
		/// Attachments, Search, GoBack and the Choose entries are unprefixed; Search is separate
		/// from SearchBar_Search at the end.
		/// </summary>
		public string Attachments { get; set; }
		public string Search { get; set; }

		public string GoBack { get; set; }
		public string ChooseFileLimited { get; set; }
		public string Camera { get; set; }

		public string ChooseFiles { get; set; }
		public string ChoosePhoto { get; set; }
		public string ChooseGallery { get; set; }
		public string ChooseVideo { get; set; }
		public string Notify_More { get; set; }

		/// <summary>
		/// Setting_ is a singular prefix, different from SettingsList_, so prefix-based grouping
		/// treats these two entries as their own set.
		/// </summary>
		public string Setting_ApplicationSettings { get; set; }
		public string Setting_YouMustSelectAtLeastOneCodec { get; set; }
		public string SettingsList_Language { get; set; }
		public string SettingsList_LanguageText { get; set; }

		/// <summary>
		/// PTT_ entries here and just below are separate from similar unprefixed names such as
		/// MicOff and Unknown.
		/// </summary>
		public string PTT_FreeChannel { get; set; }
		public string PTT_PrivateCall { get; set; }
		public string PTT_GroupCall { get; set; }
		public string PTT_Disabled { get; set; }
		public string PTT_PTT { get; set; }
		public string PTT_MicOFF { get; set; }
		public string PTT_Talk { get; set; }
		public string PTT_Connecting { get; set; }
		public string PTT_Waiting { get; set; }
		public string PTT_Error { get; set; }
		public string PTT_Messages { get; set; }
		public string PTT_SipPhone { get; set; }
		public string Text_InfoMessages { get; set; }

		/// <summary>
		/// PTT_Min, PTT_Max, PTT_Volume and PTT_Unknown each hold their own value, independent of
		/// Min and Unknown above.
		/// </summary>
		public string PTT_Min { get; set; }
		public string PTT_Max { get; set; }
		public string PTT_Volume { get; set; }
		public string PTT_Unknown { get; set; }

		/// <summary>
		/// SearchBar_Search is the last property; like every other one it stays null until
		/// assigned.
		/// </summary>
		public string SearchBar_Search { get; set; }
	}


}
