/*
 * Declares one mutable record of public string fields, each holding one named piece of text,
 * grouped by blank lines and by name prefixes such as Login_, Task_, PTT_ and SettingsList_. The
 * class has no constructor, methods or initializers. A new instance therefore holds null in every
 * field until code assigns it. The fields are read and written directly rather than through
 * properties, so reflection or serialization code that walks only properties will not see any of
 * them. Only the exact, case-sensitive field names matter; their order and grouping have no effect
 * on the compiler.
 */
namespace LocalizeBase
{
    /// <summary>
    /// Neither sealed nor static, so it can be instantiated many times, each instance with its own
    /// independent set of strings. It can also be derived from. A derived class inherits these
    /// fields but cannot override them, because fields are never virtual. As a reference type,
    /// every holder of the same instance sees any reassignment made through another reference.
    /// </summary>
    public class LanguageType
    {
        /// <summary>
        /// Every field holds text only. No value here carries a number, a format or a link to
        /// another field, so relationships suggested by names, such as LocationPermition next to
        /// Location, are not enforced by this class.
        /// </summary>
        public string LocationPermition;
        public string Location;
        public string DeleteMediaInChat;
        public string NoInternet;
        public string GroupSizeLimited;
        public string MB;

        /// <summary>
        /// Share, Print, None and Encrypt are plain fields like the rest. An object initializer may
        /// set any subset of them, and the ones it leaves out stay null.
        /// </summary>
        public string Share;
        public string Print;
        public string None;
        public string Encrypt;

        /// <summary>
        /// Emergency and FirstAID are declared here, separately from the Alarm_ and Dialog_ groups
        /// further down. Assigning one of these leaves similarly themed fields elsewhere untouched.
        /// </summary>
        public string Emergency;
        public string FirstAID;
        public string CheckInTimer;
        public string ReportIncident;
        
        public string Min;
        public string Start;
        /// <summary>
        /// Close here and CLOSE further down are two separate fields, because C# names are
        /// case-sensitive. Assigning one leaves the other null, so a caller must read the one that
        /// was filled.
        /// </summary>
        public string Close;
        public string ExitToLogin;
        public string MyLocation;

        public string Unknown;
        public string Police;
        public string Firefighters;

        /// <summary>
        /// On and Off are distinct from every other field with similar meaning. No boolean or state
        /// is stored beside them; they are labels only.
        /// </summary>
        public string AvailableDevices;
        public string On;
        public string Off;
        public string Server;
        public string RegisterType;
        public string CreateQR;
        public string ServerName;
        public string EventBLE;

        public string Saved;
        public string AddServerByQR;
        /// <summary>
        /// Sec, Seconds and SecAgo are three independent fields. Setting one does not fill the
        /// others, and none of them holds a numeric amount of time.
        /// </summary>
        public string Sec;
        /// <summary>
        /// ActivateAttempts2 is declared before ActivateAttempts1. Access by name is unaffected,
        /// and reflection calls such as Type.GetFields do not promise to return fields in
        /// declaration order, so no code should rely on position.
        /// </summary>
        public string ActivateAttempts2;
        public string ActivateAttempts1;
        public string ActivateRequest;
        public string AddServer;
        public string GetServers;
        public string GetServersError;
        public string QRServersError;
        public string ScanQR;
        public string ClientID;
        public string Download;
        public string Stop;
        public string BleServices;
        public string BleServicesMobile;

        public string Seconds;
        public string SettingsList_SetTimeinterval;

        /// <summary>
        /// The time-ago fields store only words. No elapsed-time value, unit conversion or plural
        /// rule lives in this class. Building a label from a count and, for example, MinAgo is left
        /// to whoever reads the field.
        /// </summary>
        public string SecAgo;
        public string MinAgo;
        public string HAgo;
        public string DAgo;
        public string NowAgo;

        public string University;
        public string Email;

        /// <summary>
        /// The Service_ entries are a set of status texts. The class keeps no current status, so it
        /// cannot tell which of them applies at any moment.
        /// </summary>
        public string Alert;
        public string GPS_ErrorTitle;
        public string GPS_ErrorMessage;
        public string Service_Establishing;
        public string Service_Started;
        public string Service_Connected;
        public string Service_ConnectedGPSOn;
        public string Service_ConnectedBeaconOn;
        public string Service_ConnectedWithoutLocation;
        public string Service_ConnectionProblem;

        /// <summary>
        /// Login_Cancel here and Cancel just below are separate fields. Reading one never falls
        /// back to the other when it is null.
        /// </summary>
        public string Login_IPaddresOrHost;
        public string Login_Version;
        public string Login_Port;
        public string Login_FirstVoIpPort;
        public string Login_SIPId;
        public string Login_CaseSensitive;
        public string Login_Password;
        public string Login_Connect;
        public string Login_Cancel;
        public string Cancel;
        public string Flash;
        public string TrboWarning;

        public string ScreenOverlay;
        public string ScreenOverlayTittle;

        public string Login_EstablishingConn;
        public string Login_CancelConn;
        public string Login_DisconnectServer;

        /// <summary>
        /// The TaskState_ names are split across two blocks, with Unassigned and Accepted declared
        /// after Remove, ADD and QuickMessages. The split is only visual. No enum or ordering in
        /// this class links these names to task states.
        /// </summary>
        public string TaskState_Assigned;
        public string TaskState_Cancelled;
        public string TaskState_Completed;
        public string TaskState_InProgress;
        public string TaskState_New;
        public string TaskState_Rejected;
        public string TaskState_Removed;
        public string Remove;
        public string ADD;
        public string QuickMessages;

        public string TaskState_Unassigned;
        public string TaskState_Accepted;

        public string Map_MyLocation;

        public string Task_Received;
        public string Task_Deadline;
        public string Task_TextDeadline;
        public string Task_Accept;
        public string Task_Reject;
        public string Task_InProgress;
        public string Task_Complete;
        public string Task_RemoveFromLog;

        public string Notify_Task;
        public string Notify_Message;
        public string Notify_Alarm;
        public string Notify_CallAlert;
        public string Notify_DisconnectApp;
        public string CLOSE;
        public string Notify_TerminateApp;

        public string Radio_Radios;
        public string Radio_TalkGroups;
        public string Radio_Dispatchers;
        public string Radio_CancelAlarmState;
        public string Radio_AreYouSureYouWantToCancelTheAlarmStatel;
        /// <summary>
        /// Ok is a single field. It is unrelated to AlertMessage_Yes, AlertMessage_No or any other
        /// confirmation text, and each must be assigned on its own.
        /// </summary>
        public string Ok;

        public string RadioFilter_Update;
        public string Reset;
        public string RadioFilter_RadioRange;
        public string RadioFilter_YouCanDefine;

        public string Map_Anotation_Radios;
        public string Map_OpenPttMessage;
        public string Map_OpenPtt;
        public string Map_OpenMessage;
        public string Map_OpenLocation;

        public string MaximumNumberOfSimultaneousVoice;

        public string MicOff;
        public string TurnOnMicrophoneInSettings;

        public string CamOff;
        public string TurnOnCamInSettings;
        public string Settings;

        public string LocationServicesOff;
        public string TurnOnLocationServices;

        public string iBeaconLocationPermisiionSOS;
        public string iBeaconLocationPermisiion;
        public string iBeaconLocationDisable;
        public string iBeaconBluetoothDisable;
        public string SearchBeacon;
        public string BeaconDefautName;

        public string RTTNoAnswer;

        /// <summary>
        /// Menu_ fields and their look-alikes are distinct storage slots, for example Menu_Settings
        /// next to Settings, or Menu_ManDown next to ManDown. Filling the plain name leaves the
        /// prefixed one null.
        /// </summary>
        public string Menu_Online;
        public string Menu_Offline;
        public string Menu_Jobs;
        public string Menu_Maps;
        public string Menu_Text;
        public string Menu_Settings;
        public string Menu_Logs;
        public string Menu_Beacons;
        public string BeaconsRange;
        public string Menu_About;
        public string Menu_Disconnect;
        public string Menu_DontDist;
        public string Menu_Radio;

        public string Jobs_CurrentJob;
        public string Jobs_JobsLob;

        public string Maps_Filter;
        public string MapFilters_RadioONGPSON;
        public string MapFilters_RadioONGPSOFF;
        public string MapFilters_RadioOFF;
        public string MapFilters_RadioALARM;
        public string MapFilters_RadioBEACON;
        public string MapFilters_BEACON;

        public string Text_TextMessage;
        public string PTTUnavailableAtTheMoment;
        public string Text_ChooseContact;
        public string Text_Me;

        public string Text_Today;

        public string Text_ResendMessage;
        public string Text_DoYouWantToResendThisMessage;

        /// <summary>
        /// The Text_ status strings from TryingToSend through Delivered are not tied to any status
        /// value here. This class holds no mapping from a message state to one of them.
        /// </summary>
        public string Text_TryingToSend;
        public string Text_WaitingUpload;
        public string Text_WaitingDownload;
        public string Text_Uploaded;
        public string Text_RegisterData;
        public string Text_ImageCompession;
        public string Text_NotExists;
        public string Text_Uploading;
        public string Text_Downloaded;
        public string Text_Downloading;
        public string Text_FileCreateFailure;
        public string Text_Delivered;

        public string Text_MessageNotSent;
        public string Text_MessageAborted;
        public string Text_MessageFailureCreateFile;
        public string Text_MessageFailure;
        public string Text_MessageDownloadFailure;
        public string Text_MessageNeedDownload;

        public string Text_Processing;

        public string Text_Send;

        public string AttachText;
        public string AttachDosntSent;
        public string AttachSendAgain;
        public string Text_NewMessage;
        public string Text_NewMessageUnavailable;

        public string Search;

        public string About_Version;

        public string Attachments;
        public string Notify_More;

        public string GoBack;
        public string Back;
        public string ChooseFileLimited;

        public string Camera;
        public string ChoosePhoto;
        public string ChooseVideo;
        public string ChooseFiles;
        public string ChooseGallery;

        public string IPsLabelInfo;

        public string Setting_ApplicationSettings;

        public string Setting_YouMustSelectAtLeastOneCodec;

        /// <summary>
        /// An unassigned field in this group is null. C# string concatenation treats null as empty,
        /// so "Port " + AlertMessage_Or yields "Port ". Calling a member on it, as in
        /// AlertMessage_Or.Length, throws NullReferenceException.
        /// </summary>
        public string AlertMessage_CurrentMobileClientIsNotCompatibleWithThisTRBOnetServerVersion;
        public string AlertMessage_PleaseContactYourNetworkAdministrator;
        public string AlertMessage_TheUserDoesNotExist;
        public string AlertMessage_PleaseCheckTRBOnetConf;
        public string AlertMessage_YourPasswordIsIncorrect;
        public string RegisterActivatedIsIncorrect;
        public string AlertMessage_CouldNotResilveHost;
        public string AlertMessage_ServiceUnavailable;
        public string AlertMessage_PleaseCheckYouConnectionSettings;
        public string AlertMessage_603;
        public string AlertMessage_UnableToConnectToTheServer;
        public string AlertMessage_Information;
        public string AlertMessage_YouAlreadyRegisteredOfflineFirst;
        public string AlertMessage_PleaseEnterAPort;
        public string AlertMessage_VoipPort;
        public string AlertMessage_Or;
        public string AlertMessage_IncorrectPort;

        /// <summary>
        /// The AlertMessage_PleaseEnter fields are four separate prompts. Nothing here chooses
        /// among them or checks any input; they only hold the wording.
        /// </summary>
        public string AlertMessage_PleaseEnterYourSIPID;
        public string AlertMessage_PleaseEnterYourEmail;
        public string AlertMessage_PleaseEnterAPassword;
        public string AlertMessage_PleaseEnterAServerAddress;

        public string AlertTextMessage_TheSubscriberIsOnACallAtTheMoment;
        public string AlertTextMessage_TheSubscriberAlarm;
        public string AlertTextMessage_AreYouSureYouWantToDeleteAllTextMessages;
        public string AlertTextMessage_AreYouSureYouWantToDeleteIps;
        public string AlertTextMessage_Delete;
        public string AlertTextMessage_Messages;

        public string GroupIncomingCall;

        public string EnabledBluetooth;
        public string EnableBluetooth;
        public string BeaconFilterNull;

        public string UpdateMessage_Skip;
        public string UpdateMessage_Update;
        public string UpdateMessage_UpdateAvailable;
        public string UpdateMessage_UpdateAvailableMessage;

        /// <summary>
        /// AlertMessage_Yes, AlertMessage_No and the two MakeCallFailure fields sit inside the
        /// AlarmMessage_ block, but their AlertMessage_ prefix is what callers must write. Their
        /// position in the block changes nothing.
        /// </summary>
        public string AlarmMessage_SendAlarmMessage;
        public string AlarmMessage_SendCallAlert;
        public string AlarmMessage_OpenMessage;
        public string AlarmMessage_AreYouSure;
        public string AlertMessage_Yes;
        public string AlertMessage_No;
        public string AlarmMessage_AlarmHasBeenDelivered;
        public string AlarmMessage_NotBeingDelivered;
        public string AlarmMessage_CallAlertHasBeenDelivered;
        public string AlarmMessage_CallAlertNotBeingDelivered;
        public string AlertMessage_MakeCallFailure;
        public string AlertMessage_MakeCallFailureIPV6ApiNo23;

        public string TextMessage_RadioIsTurnedOffOrUnobtainable;
        public string TextMessage_UnitNotFound;
        public string TextMessage_CallMissed;

        public string Alarm_EmergencyCall;
        public string Alarm_CallAlert;
        public string Call;
        public string Alarm_OpenPTT;
        public string Alarm_Dismiss;

        public string Task_SorryThisActionIsUnavailable;
        public string Task_PleaseTryLater;
        public string Task_PleaseContactYourTRBOnetAdministrator;
        public string Task_AreyouSureYouWantToUpdateTheJobStatus;
        public string Task_AreYouSureYouWantToDeleteTheJob;

        /// <summary>
        /// Most settings entries come in pairs: a title field and one whose name adds Detaile,
        /// Detail, DETAIL or Text. Nothing links the two, so a new setting needs both fields
        /// declared and both assigned, or the missing one stays null.
        /// </summary>
        public string SettingsList_Language;
        public string SettingsList_LanguageText;
        public string SettingsList_HardweareVolume;
        public string SettingsList_HardweareVolumeDetaile;
        public string SettingsList_HardwearExternal;
        public string SettingsList_HardwearExternalDetaile;
        public string SettingsList_LogStatistics;
        public string SettingsList_LogStatisticsDetaile;
        public string SettingsList_LogError;
        public string SettingsList_LogErrorDetaile;
        public string SettingsList_LogMessageSend;
        public string SettingsList_LogMessageSendDetaile;
        public string SettingsList_LogMessageRecv;
        public string SettingsList_LogMessageRecvDetaile;
        public string SettingsList_LogDiagnostic;
        public string SettingsList_LogDiagnosticDetaile;
        public string SettingsList_HardweareBluetoothVolume;
        public string SettingsList_HardweareBluetoothVolumeDetaile;
        public string SettingsList_Logs;
        public string SettingsList_AUDIO;
        public string HardweareButtons;
        public string SettingsList_Qos;
        public string SettingsList_QosDetail;
        public string SettingsList_TalkPermitTone;
        public string SettingsList_UseBluetoothHeadset;
        public string SettingsList_EnableDisableBluetoothHeadset;
        public string SettingsList_EnableDisabletalkPermitTone;
        public string SettingsList_IncomingTalkTone;
        public string SettingsList_EnableDisableIncomingTalkTone;
        public string SettingsList_OutgoingTransmissionTone;
        public string SettingsList_EnableDisableOutgoingTransmissionTone;
        public string SettingsList_NOTIFICATIONS;
        public string SettingsList_LOCATIONMAPS;
        public string SettingsList_APPEARANCE;
        public string SettingsList_UpdateInterval;
        public string SettingsList_EditServerDataUpdateInterval;
        public string SettingsList_FlashBlinking;
        public string SettingsList_EnableDisableFlashBlinking;
        public string SettingsList_Vibrate;
        public string SettingsList_EnableDisableVibrate;
        public string SettingsList_SilentMode;
        public string SettingsList_EnableDisableAllSoundNotifications;
        public string SettingsList_JobStatusConfirmation;
        public string SettingsList_GroupPTTNotification;
        public string SettingsList_GroupPTTNotificationDetail;
        public string SettingsList_ShowJobStatusUpdateConfirmations;
        public string SettingsList_MAPTYPE;
        public string SettingsList_SetsTheTypeOfMapTilesToDisplay;
        public string SettingsList_Hybrid;
        public string SettingsList_HybridText;
        public string SettingsList_HybridFlyover;
        public string SettingsList_HybridFlyoverText;
        public string SettingsList_Satellite;
        public string SettingsList_SatelliteText;
        public string SettingsList_SatelliteFlyover;
        public string SettingsList_SatelliteFlyoverText;
        public string SettingsList_Standard;
        public string SettingsList_StandardText;
        public string SettingsList_Normal;
        public string SettingsList_NormalText;
        public string SettingsList_Terrain;
        public string SettingsList_TerrainText;
        public string SettingsList_SatelliteTextGoogle;
        public string SettingsList_HybridTextGoogle;
        public string SettingsList_FILTERS;
        public string SettingsList_FILTERSText;
        public string SettingsList_AEC;
        public string SettingsList_AECText;
        public string SettingsList_VAD;
        public string SettingsList_VADText;
        public string SettingsList_ANS;
        public string SettingsList_ANSText;
        public string SettingsList_AGC;
        public string SettingsList_AGCText;
        public string SettingsList_CNG;
        public string SettingsList_CNGText;
        public string SettingsList_KeepScreenON;
        public string SettingsList_KeepScreenONText;
        public string SettingsList_AlarmButton;
        public string SettingsList_AlarmButtonText;
        public string SettingsList_BrightnessSaving;
        public string SettingsList_BrightnessSavingDETAIL;
        public string SettingsList_UnlockScreenAlarm;
        public string SettingsList_UnlockScreenAlarmDETAIL;
        public string SettingsList_UnlockScreenPTT;
        public string SettingsList_UnlockScreenPTTDETAIL;
        public string SettingsList_ShowOnLockScreen;
        public string SettingsList_ShowOnLockScreenDETAIL;
        public string SettingsList_NightMode;
        public string SettingsList_NightModeText;
        public string SettingsList_SortedGroup;
        public string SettingsList_SortedGroupDetail;
        public string SettingsList_HideSystemNames;
        public string SettingsList_HideSystemNamesText;
        public string SettingsList_CODECS;
        public string SettingsList_CODECSText;
        /// <summary>
        /// SettingsList_KbitSec and SettingsList_KHZ are unit labels only. No bitrate or
        /// sample-rate number is stored with them.
        /// </summary>
        public string SettingsList_KbitSec;
        public string SettingsList_KHZ;
        public string Dialog_ShakeText;
        public string Dialog_NoMovementsText;
        public string Dialog_AlarmTitle;
        public string Dialog_ManDownText;
        public string SettingsList_POWERSAVINGHeader;
        public string SettingsList_LOCATIONMODE;
        public string SettingsList_LOCATIONMODEDETAIL;
        public string SettingsList_ShakeSensivityDetail;
        public string SettingsList_High;
        public string SettingsList_Medium;
        public string SettingsList_Low;
        public string SettingsList_VeryLow;
        public string SettingsList_VeryHigh;
        public string SettingsList_FlashDetails;
        public string SettingsList_Sound;
        public string SettingsList_SoundDetail;
        public string SettingsList_VibrateDetail;

        /// <summary>
        /// Register_Or and AlertMessage_Or are distinct fields despite their similar endings. Each
        /// must be assigned on its own.
        /// </summary>
        public string Register_RegisterManualy;
        public string Register_RegisteredUser;
        public string Register_WithPhone;
        public string Register_WithEmail;
        public string Register_Registration;
        public string Register_SighIn;
        public string Register_Next;
        public string Register_Activate;
        public string Register_ResendSMS;
        public string Register_ResendCallMe;
        public string Register_ResendEmail;
        public string Register_NewUser;
        public string Register_Or;
        public string Register_VerificationPhone;
        public string Register_VerificationPhoneInfo;
        public string Register_VerificationEmail;
        public string Register_VerificationEmailInfo;
        public string Register_Activation;
        public string Register_ActivatePhoneInfo;
        public string Register_ActivateEmailInfo;
        public string Register_PhoneNumber;
        public string Register_ActivatedCode;
        public string SignInDifferent;

        public string SettingsList_ShakeDetect;
        public string SettingsList_ShakeDetectDetail;
        public string SettingsList_PreAlarmTime;
        public string SettingsList_PreAlarmTimeDetail;
        public string SettingsList_PreAlarmEffect;
        public string SettingsList_PreAlarmEffectDetail;
        public string ManDown;
        public string Shake;
        public string LowBattery;

        public string Menu_ManDown;
        public string Menu_Shake;
        public string Menu_NoMovements;

        public string SettingsList_Safety;
        public string SettingsList_InThePocketItem;
        public string SettingsList_InThePocketDetail;

        public string SettingsList_InThePocketVerticalItem;
        public string SettingsList_InThePocketVerticalDetail;

        public string SettingsList_InThePocketHorizontalItem;
        public string SettingsList_InThePocketHorizontalDetail;

        public string SettingsList_InThePocketHybridItem;
        public string SettingsList_InThePocketHybridDetail;

        public string SettingsList_InThePocketNoneItem;
        public string SettingsList_InThePocketNoneDetail;

        /// <summary>
        /// The push-notification settings follow the same title and detail pairing, here marked by
        /// Item and ItemDetail. Each half is still an independent field.
        /// </summary>
        public string SettingsList_AppSystemPushItem;
        public string SettingsList_AppSystemPushItemDetail;
        public string SettingsList_PushNotifyIPItem;
        public string SettingsList_PushNotifyIPItemDetail;
        public string SettingsList_PushNotifyDisconnectItem;
        public string SettingsList_PushNotifyDisconnectItemDetail;

        public string SettingsList_BACKGROUNGMODE;
        public string SettingsList_BACKGROUNGMODEDetail;

        public string SettingsList_HighAccuracy;
        public string SettingsList_PowerSaving;
        public string SettingsList_NOGPS;
        public string SettingsList_HighAccuracyDetail;
        public string SettingsList_PowerSavingDetail;
        public string SettingsList_NoGPSDetail;

        public string SettingsList_ImageSizeInfo;
        public string SettingsList_ImageQualityInfo;
        public string SettingsList_VideoQualityInfo;

        public string SettingsList_ContactMode;
        public string SettingsList_ContactModeDetail;
        public string SettingsList_ContactModePTT;
        public string SettingsList_AlwaysCompression;
        public string SettingsList_AlwaysCompressionDetail;
        public string SettingsList_ContactModePTTDetail;
        public string SettingsList_ContactModeMessage;
        public string SettingsList_ContactModeMessagDetail;
        public string SettingsList_MessageImageSize;
        public string SettingsList_MessageImageSizeDetail;
        public string SettingsList_MessageImageQuality;
        public string SettingsList_MessageImageQualityDetail;
        public string SettingsList_MessageVideoQuality;
        public string SettingsList_MessageVideoQualityDetail;

        public string SettingsList_MessageHistory;

        public string SettingsList_MessageAmount;
        public string SettingsList_MessageAmountDetail;

        public string SettingsList_LockScreen;
        public string SettingsList_MessageAmountItem;
        public string SettingsList_MessageAmountItemDetail;

        public string SettingsList_BGAlways;
        public string SettingsList_BGAlwaysDetail;
        public string SettingsList_BGDestroy;
        public string SettingsList_BGDestroyDetail;
        public string SettingsList_BGPause;
        public string SettingsList_SettingsList_BGPauseDetail;

        /// <summary>
        /// The MessageLeave_ fields hold retention choices as text. The periods in their names are
        /// not backed by any TimeSpan or count in this class, so editing the words changes no
        /// behaviour here.
        /// </summary>
        public string SettingsList_MessageLeave_Oneday;
        public string SettingsList_MessageLeave_After7days;
        public string SettingsList_MessageLeave_After30days;
        public string SettingsList_MessageLeave_After1year;
        public string SettingsList_MessageLeave_Never;
        public string SettingsList_MessageLeave_Unregister;
        public string SettingsList_MessageLeave_Detail;

        public string SettingsList_MessageLeave_Header;
        public string SettingsList_MessageLeave_HeaderDetail;

        public string PTT_FreeChannel;
        public string PTT_PrivateCall;
        public string PTT_GroupCall;
        public string PTT_Disabled;
        public string PTT_PTT;
        public string PTT_MicOFF;
        public string PTT_Talk;

        public string PTT_Connecting;
        public string PTT_Waiting;
        public string PTT_Error;
        public string PTT_Messages;
        public string PTT_SipPhone;

        /// <summary>
        /// PTT_Unknown is separate from the Unknown field declared near the top. Filling one does
        /// not populate the other.
        /// </summary>
        public string PTT_Unknown;
        public string Text_InfoMessages;
        public string Text_PleaseEnterText;

        public string SearchBar_Search;

        /// <summary>
        /// PTT_Min, PTT_Max and PTT_Volume are labels, not a volume range. No numeric bounds are
        /// held in this class.
        /// </summary>
        public string PTT_Min;
        public string PTT_Max;
        public string PTT_Volume;

        /// <summary>
        /// The Notification_ fields are separate from the Notify_ fields declared earlier. Both
        /// prefixes exist side by side, and neither falls back to the other.
        /// </summary>
        public string Notification_PrivateCall;
        public string Notification_GroupCall;
        public string Notification_HomeGroup;
        public string Notification_YouHaveANewMessage;
        public string Notification_YouHaveANewTask;
        public string Notification_ChangedTask;
        public string Notification_ALARM;
        public string Notification_ConnectionProblem;
        public string Notification_WaitingConnection;
        public string Notification_Welcome;
        public string Notification_LimitedFunctionality;
        public string Notification_DownloadUpload;

        /// <summary>
        /// The GPSALert_ fields form their own group, apart from GPS_ErrorTitle and
        /// GPS_ErrorMessage. Like every field here they are public and writable, so reassigning one
        /// at run time changes the text that every holder of the same instance reads next.
        /// </summary>
        public string GPSALert_WarningSavingMode;
        public string GPSALert_WarningGPSOffMode;
        public string GPSALert_SettingsTitle;
        public string GPSALertGPSALert_SettingsMessage;
    }
}
