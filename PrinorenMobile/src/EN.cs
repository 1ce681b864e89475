/*
 * Supplies the English text for the app's interface as one shared LanguageType object held in a
 * static field. The object is built once, through an object initializer, the first time the field
 * is read, and every caller that reads EN.GetTranslate gets that same instance. Each assignment
 * pairs a LanguageType member with the English string to show for it. The comments between the
 * assignments group the strings by screen or feature, such as PTT status, settings rows, task
 * states, login and alerts. Nothing else in the class runs; the work is done entirely by field
 * initialization.
 */
using System;
using System.Linq;


/// <summary>
/// Has no instance members, so creating an EN object gives access to nothing; code reads the shared
/// texts only through the static GetTranslate field. To add a string, add the member to
/// LanguageType and assign it in this initializer; a member named twice in one initializer does not
/// compile. Any LanguageType member left out here keeps whatever value LanguageType's own
/// construction gives it. Strings that carry layout must keep it: "\n" forces a line break, as in
/// ReportIncident ("REPORT" over "INCIDENT"), and FirstAID ends with a trailing "\n".
/// </summary>
public class EN
{
    /// <summary>
    /// Being readonly stops the field from being pointed at another object, but it does not freeze
    /// the object itself; any member that LanguageType lets callers set can still be changed, and
    /// every reader of GetTranslate would see that change. The object initializer runs the
    /// LanguageType constructor first and then assigns each listed member in the order written.
    /// Several values are fragments that other text is placed around: GroupIncomingCall ends with
    /// ": " followed by a space, Map_Anotation_Radios, Task_Received, Task_Deadline and Text_Me end
    /// with a colon, and AlertMessage_VoipPort ends in "range:" beside the separate
    /// AlertMessage_Or, so trimming that punctuation changes the joined result. The quotes inside
    /// the two GPSALert warning texts are escaped as \" so they show as literal quote marks.
    /// </summary>
    public static readonly LanguageType GetTranslate = new LanguageType() {

        CheckInTimer = "Check-In Timer",
        Emergency = "EMERGENCY",
        FirstAID = "FIRST AID\n",
        ReportIncident = "REPORT\nINCIDENT",
        Police = "POLICE",
        Firefighters = "FIREFIGHTERS",

        AvailableDevices = "Available V.ALRT Buttons",
        BleServices = "Enable fall detection?\nTRBOSOS will be notified when a fall event is detected.",

        On = "On",
        Off = "Off",
        Stop = "Stop",
        Start = "Start",
        Close = "Close",

        ExitToLogin = "Are you sure you want to quit?",
        Min = "min",


        TurnOnLocationServices = "Turn on Location Services in Settings to determine your current location",
        MyLocation = "My location",

        Unknown = "unknown",
        DAgo = "d. ago",
        HAgo = "h. ago",
        MinAgo = "min ago",
        SecAgo = "sec ago",
        NowAgo = "just now",

        Email = "Email",
        Alert = "ALARM",
        University = "University",

        AttachText = "Describe the incident",
        AttachDosntSent = "Message not sent",
        AttachSendAgain = "Send message again?",

        //ANDROID
        Call = "GSM Call",

        CLOSE = "CLOSE",
        Service_Connected = "Connected",
        Service_Started = "Started",
        Back = "Back",
        Remove = "Remove",
        ADD = "Add",
        Text_PleaseEnterText = "Please enter a text",
        QuickMessages = "Quick messages",
        Cancel = "Cancel",

        //MapViewPage

        Map_OpenPttMessage = "Are you sure you want to open PTT window",
        Map_Anotation_Radios = "Radios:",
        Map_OpenPtt = "Open PTT",
        Map_OpenLocation = "View on Apple maps",
        Map_OpenMessage = "Open messages",


        // message alert
        GPSALert_SettingsTitle = "Change location settings?",
        GPSALertGPSALert_SettingsMessage = "To change location mode, your device settings need to be updated",
        GPSALert_WarningGPSOffMode = "In the POWER SAVING app settings, you are selected \"No location and GPS\" location mode, but in the device settings the location (GPS) is now switched on. Please change your device settings.",
        GPSALert_WarningSavingMode = "In the POWER SAVING app settings, you are selected \"Power saving\" location mode, but in the device settings the location mode is now \"High accuracy\". Please change your device settings.",

        MaximumNumberOfSimultaneousVoice = "Maximum number of simultaneous voice connections has been exceeded",
        MicOff = "Microphone Off",
        TurnOnMicrophoneInSettings = "Turn on Microphone in Settings to allow microphone access",
        Settings = "Settings",
        LocationServicesOff = "Location Services Off",
        Notification_WaitingConnection = "Waiting for connection",

        // iBeacon state text
        iBeaconBluetoothDisable = "Press to Enable Bluetooth",
        iBeaconLocationDisable = "Press to Enable Location Services",
        iBeaconLocationPermisiion = "Press to allow TRBOnet Mobile to access this device's location",

        // search beacon
        SearchBeacon = "Searching for beacons",
        BeaconDefautName = "No name",
        Notification_ConnectionProblem = "Connection problem",

        Notification_PrivateCall = "Private call",
        Notification_GroupCall = "Group call",
        Notification_HomeGroup = "Home group",

        Notification_ChangedTask = "Task was changed",
        Notification_YouHaveANewMessage = "You have a new message",
        Notification_YouHaveANewTask = "You have a new task",

        Notify_CallAlert = "Request to Talk",
        Notification_ALARM = "ALARM",

        Notification_Welcome = "Welcome!",
        Notification_DownloadUpload = "File transfer",
        Notification_LimitedFunctionality = "Limited functionality",

        Service_ConnectionProblem = "Connection problem",

        // search bar
        SearchBar_Search = "Search...",

        // ptt status
        PTT_FreeChannel = "FREE CHANNEL",
        PTT_PrivateCall = "PRIVATE CALL",
        PTT_GroupCall = "GROUP CALL",
        PTT_Disabled = "DISABLED",

        PTT_PTT = "PTT",
        PTT_Waiting = "Waiting...",
        PTT_MicOFF = "Microphone off",
        PTT_Talk = "Talk",
        PTT_Connecting = "Connecting...",
        PTT_Error = "Error",
        PTT_Unknown = "Unknown",
        PTT_SipPhone = "SIP Phone",
        PTT_Messages = "Messages",
        Text_InfoMessages = "Info Messages",
        PTT_Min = "min",
        PTT_Max = "max",
        PTT_Volume = "volume",

        // settings page
        SettingsList_LogDiagnostic = "System info messages",
        SettingsList_LogDiagnosticDetaile = "Enable/Disable system info messages in log",

        SettingsList_LogMessageRecv = "Incoming messages",
        SettingsList_LogMessageRecvDetaile = "Enable/Disable incoming messages in log",

        SettingsList_LogMessageSend = "Outgoing messages",
        SettingsList_LogMessageSendDetaile = "Enable/Disable outgoing messages in log",

        SettingsList_LogStatistics = "Voice session statistics",
        SettingsList_LogStatisticsDetaile = "Enable/Disable voice session statistics in log",

        SettingsList_LogError = "Error messages",
        SettingsList_LogErrorDetaile = "Enable/Disable received error messages in log",

        SettingsList_HardweareVolume = "Use Volume Buttons as Push-To-Talk",
        SettingsList_HardweareVolumeDetaile = "Note! The multimedia volume will be automatically changed in the PTT box to fixed value",

        SettingsList_HardwearExternal = "Handling External PTT Buttons",
        SettingsList_HardwearExternalDetaile = "Enable/Disable handling of external Push-To-Talk buttons",

        SettingsList_HardweareBluetoothVolume = "External Bluetooth Button",
        SettingsList_HardweareBluetoothVolumeDetaile = "Click a Bluetooth button (volume or camera) to use as toggle (on/off PTT)",

        SettingsList_Language = "Language",
        SettingsList_LanguageText = "Choose the application language",

        // section 2
        SettingsList_AUDIO = "AUDIO",

        HardweareButtons = "HARDWARE PTT BUTTONS",

        SettingsList_TalkPermitTone = "Talk Permit Tone",
        SettingsList_UseBluetoothHeadset = "Bluetooth Headset",
        SettingsList_EnableDisableBluetoothHeadset = "Enable/Disable use of the Bluetooth headset",
        SettingsList_EnableDisabletalkPermitTone = "Enable/Disable talk permit tone",

        SettingsList_IncomingTalkTone = "Incoming Talk Tone",
        SettingsList_EnableDisableIncomingTalkTone = "Enable/Disable incoming talk tone",

        SettingsList_OutgoingTransmissionTone = "Outgoing Transmission End Tone",
        SettingsList_EnableDisableOutgoingTransmissionTone = "Enable/Disable outgoing transmission end tone",

        SettingsList_NOTIFICATIONS = "NOTIFICATIONS",
        SettingsList_LOCATIONMAPS = "LOCATION & MAPS",
        SettingsList_APPEARANCE = "APPEARANCE",

        SettingsList_UpdateInterval = "Update Interval",
        SettingsList_EditServerDataUpdateInterval = "Edit server data update interval (sec)",

        SettingsList_FlashBlinking = "Flash Blinking",
        SettingsList_EnableDisableFlashBlinking = "Enable/Disable flash blinking on Alarm and Request to Talk",

        SettingsList_Vibrate = "Vibrate",
        SettingsList_EnableDisableVibrate = "Enable/Disable vibration for PTT button & other notifications",

        SettingsList_SilentMode = "Silent Mode",
        SettingsList_EnableDisableAllSoundNotifications = "Disable all sound notifications",

        SettingsList_JobStatusConfirmation = "Job Status Confirmation",
        SettingsList_ShowJobStatusUpdateConfirmations = "Show job status update confirmations",

        // section 3
        SettingsList_MAPTYPE = "MAP TYPE",
        SettingsList_SetsTheTypeOfMapTilesToDisplay = "Sets the type of map tiles to display",
        SettingsList_Hybrid = "Hybrid",
        SettingsList_Terrain = "Terrain",
        SettingsList_TerrainText = "Displays a physical map based on terrain information",

        // maptype
        SettingsList_NormalText = "Displays the default road map view",
        SettingsList_Normal = "Roadmap",
        SettingsList_GroupPTTNotification = "Information Toasts",
        SettingsList_GroupPTTNotificationDetail = "Enable/Disable information toasts in the interface",

        SettingsList_HybridText = "A combination of satellite and cartographic imagery",
        SettingsList_HybridFlyover = "Hybrid Flyover",
        SettingsList_HybridFlyoverText = "A flyover that combines satellite and cartographic imagery",
        SettingsList_Satellite = "Satellite",
        SettingsList_SatelliteText = "Photos taken from space",
        SettingsList_SatelliteFlyover = "Satellite Flyover",
        SettingsList_SatelliteFlyoverText = "A flyover using satellite images",

        // google maps
        SettingsList_Standard = "Standard",
        SettingsList_StandardText = "Standard cartographic imagery",
        SettingsList_SatelliteTextGoogle = "Displays Google Earth satellite images",
        SettingsList_HybridTextGoogle = "Displays a mixture of normal and satellite views",

        //section 4
        SettingsList_FILTERS = "FILTERS",
        SettingsList_FILTERSText = "Select audio filters to be applied",
        SettingsList_AEC = "AEC",
        SettingsList_AECText = "Audio Filter Acoustic Echo Cancellation",
        SettingsList_VAD = "VAD",
        SettingsList_VADText = "Audio Filter Voice Activity Detection",
        SettingsList_ANS = "ANS",
        SettingsList_ANSText = "Audio Noise Suppression",
        SettingsList_AGC = "AGC",
        SettingsList_AGCText = "Automatic Gain Control",
        SettingsList_CNG = "CNG",
        SettingsList_CNGText = "Comfort Noise Generator",
        SettingsList_KeepScreenON = "Keep Screen ON",
        SettingsList_KeepScreenONText = "Prevent the screen from falling asleep",
        SettingsList_AlarmButton = "Hide Alarm Button",
        SettingsList_AlarmButtonText = "Hide alarm button in the interface",
        SettingsList_BrightnessSaving = "Screen brightness",
        SettingsList_BrightnessSavingDETAIL = "Decrease the screen brightness to save power",
        SettingsList_UnlockScreenPTT = "Wake on Incoming PTT Call",
        SettingsList_UnlockScreenPTTDETAIL = "Select this option to turn the screen on when a PTT call arrives",
        SettingsList_UnlockScreenAlarm = "Wake on Emergency Call or Request to Talk",
        SettingsList_UnlockScreenAlarmDETAIL = "Select this option to turn the screen on when a Request to Talk or Emergency Call arrives",
        SettingsList_ShowOnLockScreen = "Show on Lock Screen",
        SettingsList_ShowOnLockScreenDETAIL = "Select this option to show the app on the lock screen",
        SettingsList_HideSystemNames = "Hide System Names",
        SettingsList_HideSystemNamesText = "Hide system name in the group list",

        //section 5
        SettingsList_CODECS = "CODECS",
        SettingsList_CODECSText = "Select audio codecs to be supported",

        SettingsList_KbitSec = "kbit/s",
        SettingsList_KHZ = "KHZ",

        // section 6
        SettingsList_NOGPS = "No location and GPS",
        SettingsList_PowerSaving = "Power saving",
        SettingsList_LOCATIONMODE = "POSITION ACCURACY",
        SettingsList_LOCATIONMODEDETAIL = "Location mode",
        SettingsList_HighAccuracy = "High accuracy",

        SettingsList_NoGPSDetail = "Location detection is disabled",
        SettingsList_PowerSavingDetail = "Uses Wi-Fi and mobile networks to estimate your location",
        SettingsList_POWERSAVINGHeader = "POWER SAVING",

        SettingsList_HighAccuracyDetail = "Uses GPS, Wi-Fi, and mobile networks to estimate your location",

        // History items
        SettingsList_MessageAmountItem = "messages",
        SettingsList_MessageAmountItemDetail = "Set the maximum amount",

        // History settings
        SettingsList_MessageHistory = "MESSAGES",
        SettingsList_MessageAmount = "MAXIMUM AMOUNT",
        SettingsList_MessageAmountDetail = "The amount of messages stored for each contact",

        // iphone app lock screen
        SettingsList_LockScreen = "Lock Screen",

        // Tapping contact action
        SettingsList_ContactMode = "CLICK ON CONTACT",
        SettingsList_ContactModeDetail = "Select a click action",
        SettingsList_ContactModePTT = "PTT Box",
        SettingsList_ContactModePTTDetail = "Clicking on the contact will open the PTT box",
        SettingsList_ContactModeMessage = "Message Box",
        SettingsList_ContactModeMessagDetail = "Clicking on the contact will open a message box",

        // Compression
        SettingsList_ImageQualityInfo = "Set image quality for compression",
        SettingsList_VideoQualityInfo = "Set the maximum video size for compression",
        SettingsList_ImageSizeInfo = "Set the maximum image size for compression",

        // Settings image size
        SettingsList_MessageImageSize = "IMAGE SIZE",
        SettingsList_MessageImageSizeDetail = "The maximum size of attached images",

        // Settings image quality
        SettingsList_MessageImageQuality = "IMAGE QUALITY",
        SettingsList_MessageImageQualityDetail = "The quality of the attached images",

        // Settings video quality
        SettingsList_MessageVideoQuality = "VIDEO SIZE",
        SettingsList_MessageVideoQualityDetail = "The quality of the attached videos",

        // push notify
        SettingsList_PushNotifyIPItem = "Show connection parameters",
        SettingsList_PushNotifyIPItemDetail = "Show the Sip ID, server IP and server port",
        SettingsList_AppSystemPushItem = "APP SYSTEM PUSH",
        SettingsList_AppSystemPushItemDetail = "Change the app system push settings",
        SettingsList_PushNotifyDisconnectItem = "Show disconnect button",
        SettingsList_PushNotifyDisconnectItemDetail = "Show the quick button with disconnect action",

        // background
        SettingsList_BACKGROUNGMODE = "BACKGROUND MODE",
        SettingsList_BACKGROUNGMODEDetail = "Type of service work in the background",
        SettingsList_BGAlways = "Full-time work",
        SettingsList_BGAlwaysDetail = "The service works constantly, until you choose the  disconnect",
        SettingsList_BGDestroy = "Stops when closed in running apps list",
        SettingsList_BGDestroyDetail = "The service stops when you remove the app from list of running apps",
        SettingsList_BGPause = "Stops when minimized",
        SettingsList_SettingsList_BGPauseDetail = "The service stops when you minimize the app",

        // AlwaysCompression
        SettingsList_AlwaysCompression = "Optimization confirmation dialog",
        SettingsList_AlwaysCompressionDetail = "Always use image compression and size reduction",

        GPS_ErrorTitle = "GPS Warning!",
        GPS_ErrorMessage = "Your GPS location can't be found. Please check Google Play Services on your device.",

        // Android Notification
        Alarm_EmergencyCall = "Emergency Call",
        Alarm_CallAlert = "Request to Talk",
        Alarm_OpenPTT = "Open PTT",
        Alarm_Dismiss = "Dismiss",

        // Android Text Message

        Text_Me = "Me:",
        Text_Today = "Today",
        Text_ResendMessage = "Resend message.",
        Text_DoYouWantToResendThisMessage = "Do you want to resend this message?",

        Text_WaitingUpload = "Upload pending...",
        Text_WaitingDownload = "Download pending...",

        Text_RegisterData = "Registration data",

        Text_Uploaded = "Uploaded",
        Text_Uploading = "Uploading...",

        Text_ImageCompession = "Do you want to compress attached images to JPEG format?",

        Text_NotExists = "Not Exists",

        Text_Downloaded = "Downloaded",
        Text_Downloading = "Downloading...",

        Text_FileCreateFailure = "File create error",
        Text_TryingToSend = "Trying to send",

        Text_MessageAborted = "File transfer aborted",
        Text_Delivered = "Delivered",
        Text_MessageNotSent = "Message not sent",
        Text_MessageDownloadFailure = "Not available, try again later",
        Text_MessageNeedDownload = "Needs to be downloaded",
        Text_Processing = "Processing...",
        Text_MessageFailureCreateFile = "Error creating file output",
        Text_Send = "Send",
        Text_MessageFailure = "Failure",

        Text_NewMessage = "New Message",
        Text_NewMessageUnavailable = "Unavailable To Answers",

        // Maps filters
        MapFilters_RadioONGPSON = "Radio: ON, GPS: ON",
        MapFilters_RadioONGPSOFF = "Radio: ON, GPS: OFF",
        MapFilters_RadioOFF = "Radio: OFF",

        MapFilters_RadioALARM = "Radio: ALARM",
        MapFilters_RadioBEACON = "Radio: BEACON",
        MapFilters_BEACON = "BEACON",

        // task state
        TaskState_Assigned = "Assigned",
        TaskState_Cancelled = "Cancelled",
        TaskState_Completed = "Completed",
        TaskState_InProgress = "In Progress",
        TaskState_New = "New",
        TaskState_Rejected = "Rejected",
        TaskState_Removed = "Removed",
        TaskState_Unassigned = "Unassigned",
        TaskState_Accepted = "Accepted",

        //MapPage

        Map_MyLocation = "My Location",

        // tasks menu details
        Task_Received = "Received:",
        Task_Deadline = "Deadline:",
        Task_TextDeadline = "not specified",
        Task_Accept = "Accept",
        Task_Reject = "Reject",
        Task_InProgress = "In Progress",
        Task_Complete = "Complete",
        Task_RemoveFromLog = "Remove from log",

        Task_SorryThisActionIsUnavailable = "Sorry this action is unavailable",
        Task_PleaseTryLater = "Please try later.",
        Task_PleaseContactYourTRBOnetAdministrator = "Please contact your TRBOnet administrator.",
        Task_AreyouSureYouWantToUpdateTheJobStatus = "Are you sure you want to update the job status?",
        Task_AreYouSureYouWantToDeleteTheJob = "Are you sure you want to delete the job?",

        // alert message

        AlertMessage_CurrentMobileClientIsNotCompatibleWithThisTRBOnetServerVersion = "Current mobile client is not compatible with this TRBOnet server version.",
        AlertMessage_PleaseContactYourNetworkAdministrator = "Please contact your network administrator.",
        AlertMessage_TheUserDoesNotExist = "The user does not exist.",
        AlertMessage_PleaseCheckTRBOnetConf = "Please check TRBOnet configuration.",
        AlertMessage_YourPasswordIsIncorrect = "Your password is incorrect.",
        AlertMessage_ServiceUnavailable = "Service Unavailable.",
        AlertMessage_PleaseCheckYouConnectionSettings = "Please check your connection settings.",
        AlertMessage_603 = "Declined.",

        AlertMessage_UnableToConnectToTheServer = "Unable to connect to the server",
        AlertMessage_Information = "Information",
        AlertMessage_VoipPort = "Incorrect first VoIP port! Valid port range:",
        AlertMessage_Or = "or",
        AlertMessage_YouAlreadyRegisteredOfflineFirst = "You already registered, Offline first!",
        AlertMessage_PleaseEnterAPort = "Please enter a Port!",
        AlertMessage_IncorrectPort = "Incorrect Port!",
        AlertMessage_PleaseEnterYourSIPID = "Please enter your SIP ID!",
        AlertMessage_PleaseEnterAPassword = "Please enter a Password!",
        AlertMessage_PleaseEnterAServerAddress = "Please enter a Server Address!",

        AlarmMessage_SendAlarmMessage = "Send alarm message!",
        AlarmMessage_SendCallAlert = "Send request to talk?",
        AlarmMessage_OpenMessage = "Your transmission will be terminated!",
        AlarmMessage_AreYouSure = "Are you sure?",

        AlertMessage_Yes = "Yes",
        AlertMessage_No = "No",

        AlarmMessage_AlarmHasBeenDelivered = "Alarm has been delivered!",
        AlarmMessage_NotBeingDelivered = "Alarm not being delivered!",

        AlertMessage_MakeCallFailure = "Make call failure",
        AlertMessage_MakeCallFailureIPV6ApiNo23 = "Now you are connected to the ipv6 network. Voice calls are not supported in your Android version",

        AlarmMessage_CallAlertHasBeenDelivered = "Request to Talk has been delivered!",
        AlarmMessage_CallAlertNotBeingDelivered = "Request to Talk not being delivered!",

        PTTUnavailableAtTheMoment = "The PTT Box is unavailable at the moment",

        // create message scene
        Text_ChooseContact = "CHOOSE A RECIPIENT",
        Text_TextMessage = "TEXT MESSAGES",
        TextMessage_RadioIsTurnedOffOrUnobtainable = "Radio is turned off or unobtainable",
        TextMessage_UnitNotFound = "Unit not found",
        TextMessage_CallMissed = "Call Missed",

        AlertTextMessage_TheSubscriberIsOnACallAtTheMoment = "Missed call",
        AlertTextMessage_TheSubscriberAlarm = "Missed alarm",
        AlertTextMessage_AreYouSureYouWantToDeleteAllTextMessages = "Are you sure you want to delete all text messages?",
        AlertTextMessage_AreYouSureYouWantToDeleteIps = "Are you sure you want to delete this item?",
        AlertTextMessage_Delete = "Delete",
        AlertTextMessage_Messages = "messages",

        // Notification Message
        Service_Establishing = "Establishing Connection...",
        Service_ConnectedGPSOn = "Connected with GPS",
        Service_ConnectedBeaconOn = "Connected with beacons",
        Service_ConnectedWithoutLocation = "Connected without location",
        EnabledBluetooth = "Bluetooth enabled",
        EnableBluetooth = "Turn bluetooth on",
        BeaconFilterNull = "iBeacons filter value not specified. Please contact your TRBOnet administrator.",
        GroupIncomingCall = "Group call: ",
        Login_IPaddresOrHost = "IP Address or Host Name",
        Login_Version = "Version",
        Login_Port = "Port",
        Login_FirstVoIpPort = "First VoIP port",
        Login_CaseSensitive = "case sensitive",
        Login_SIPId = "SIP ID",
        Login_Password = "Password",
        Login_Connect = "CONNECT",
        Login_EstablishingConn = "Establishing connection...",
        Login_DisconnectServer = "Disconnection from the server...",
        TrboWarning = "To work correctly, the required TRBOnet server version: 5.2.5 and above.",
        Login_CancelConn = "Connection was canceled...",
        Login_Cancel = "CANCEL",

        // Notification status bar
        Notify_Alarm = "Emergency calls",
        Notify_Message = "Messages",
        Notify_Task = "Tasks",
        Notify_DisconnectApp = "DISCONNECT",
        Notify_TerminateApp = "Disconnected! Tap to connect.",

        // address book
        Radio_Radios = "RADIOS",
        Radio_TalkGroups = "TALK GROUPS",
        Radio_Dispatchers = "DISPATCHERS",
        Radio_CancelAlarmState = "Cancel alarm state",
        Radio_AreYouSureYouWantToCancelTheAlarmStatel = "Are you sure you want to cancel the alarm state for",
        Ok = "Ok",
        Reset = "Reset",
        RadioFilter_Update = "Update",
        RadioFilter_RadioRange = "Radio Range",
        RadioFilter_YouCanDefine = "You can define a range of radios specifying their minimum and maximum ID",

        // Footer menu
        Menu_Online = "Online",
        Menu_Offline = "Offline",
        Menu_Radio = "Contacts",
        Menu_Jobs = "Jobs",
        Menu_Maps = "Maps",
        Menu_Text = "Messages",
        Menu_Logs = "Logs",
        Menu_Beacons = "Beacons",
        BeaconsRange = "BEACONS IN RANGE",
        SettingsList_Logs = "LOGS",
        Menu_Settings = "Settings",
        Menu_About = "About",
        Menu_Disconnect = "Disconnect",
        Menu_DontDist = "Do Not Disturb",
        Camera = "Camera",
        ChooseFiles = "Files",
        ChoosePhoto = "Photo",
        ChooseGallery = "Gallery",
        ChooseVideo = "Video",
        Jobs_CurrentJob = "CURRENT JOBS",
        Jobs_JobsLob = "JOBS LOG",
        Maps_Filter = "Filter",
        IPsLabelInfo = "Connection manager",

        // info notify
        GoBack = "Press back again to minimize",
        ChooseFileLimited = "Oops ... You can attach only 5 files.",
        Notify_More = "MORE",

        Attachments = "Attachments",

        About_Version = "Version",

        Search = "Search",

        Setting_ApplicationSettings = "APPLICATION SETTINGS",
        Setting_YouMustSelectAtLeastOneCodec = "You must select at least one codec!",
    };
}
