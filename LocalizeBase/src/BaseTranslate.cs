/*
 * Supplies the English text for the app's user interface as a flat catalog of read-only virtual
 * string properties on a single class. Every getter but one returns a fixed literal, and the class
 * holds no fields, constructor or other state, so reading a property has no side effects and the
 * order of reads never matters. A derived class can override any single property to change that
 * text; virtual dispatch then gives the override to every caller holding a BaseTranslate
 * reference, while each property it leaves alone keeps the English default. The #region blocks
 * only group entries for navigation and have no effect on the compiled code; one region name
 * repeats and some regions nest.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

/// <summary>
/// The class is concrete, not abstract, so an instance can be used directly as the English catalog.
/// Equal string literals are interned, so properties with identical text return the same string
/// instance. Tell entries apart by which property was read, never by comparing the returned value
/// or reference.
/// </summary>
public class BaseTranslate
{
    #region Chat

    /// <summary>
    /// The app name is written into this literal rather than inserted from elsewhere. An override
    /// therefore has to supply the whole sentence, and renaming the app means editing every literal
    /// that contains the name.
    /// </summary>
    public virtual string SetDefaultApp { get { return "Set TelviRo SOS as your default messaging app"; } }
    public virtual string EmptyText {get { return "Empty Text"; }}
    public virtual string State { get { return "State"; } }
    public virtual string Sensitivity { get { return "Sensitivity"; } }
    public virtual string DeviceLocation { get { return "Device Location"; } }
    /// <summary>
    /// The literal ends with a trailing space. It is part of the returned value, so anything
    /// appended directly after it is already separated.
    /// </summary>
    public virtual string EmptyRange { get { return "You should select more messages "; } }
    /// <summary>
    /// The name reads Original but the text is "More", the same text as Notify_More. The two are
    /// separate properties, so overriding one leaves the other unchanged.
    /// </summary>
    public virtual string Original { get { return "More"; } }
    public virtual string NoNewMessage { get { return "You did not have any new messages"; } }
    public virtual string Retry { get { return "Retry"; } }
    public virtual string AttachFile {get{return "Attach File";} }
    public virtual string ComressSave {get{return "Compression and save";} }
    /// <summary>
    /// The text stops at "with", with no trailing space or question mark. A chat name appended to
    /// it needs its own separator, for example this text + " " + name.
    /// </summary>
    public virtual string AlertTextMessage_DeleteChatTittle {get {return "Are you sure you want to delete chat with";} }
    public virtual string AlertTextMessage_DeleteChatMessage { get { return "Deleting process might take some time. Please stay on the page and wait until it is completed"; } }
    /// <summary>
    /// The single quotes around 'Download' are characters in the returned text, not C# syntax, so
    /// an override must write any quoting it wants itself.
    /// </summary>
    public virtual string FileToDownloadCompleted { get { return "The File was downloaded into 'Download' folder on your device"; } }
    public virtual string RemoveChat { get { return "Remove chat"; } }
    public virtual string AutoDownload { get { return "Auto Download"; } }
    /// <summary>
    /// One long literal with no line breaks. Any wrapping depends entirely on where the text is
    /// displayed.
    /// </summary>
    public virtual string AutoDownloadDetails { get { return "Media that is automatically downloaded using net will be stored on your phone and will appear in your device's photo gallery"; } }
    public virtual string MessagesNotLoaded { get { return "Messages weren't downloaded. Waiting for messages..."; } }
    public virtual string Pin { get { return "Pin"; } }
    public virtual string UnPin { get { return "Unpin"; } }
    public virtual string Chats { get { return "Chats"; } }
    public virtual string Favorites { get { return "Favorites"; } }
    public virtual string Mute { get { return "Mute"; } }
    public virtual string UnMute { get { return "Unmute"; } }
    public virtual string Archive {get{return "Archive";} }
    public virtual string Unarchive { get { return "Unarchive"; } }
    /// <summary>
    /// The "С" in ArchivedСhats is the Cyrillic letter, not the Latin C. A reference typed with a
    /// Latin C will not resolve to this property.
    /// </summary>
    public virtual string ArchivedСhats {get{return "Archived chats";} }
    public virtual string NewGroupChat {get{return "New Group";} }

    public virtual string NoResults { get { return "No Results"; } }
    /// <summary>
    /// Unlike EmptyRange, this text has no trailing space, so anything joined after it must bring
    /// its own separator.
    /// </summary>
    public virtual string ResultsOf { get { return "Results of"; } }

    public virtual string NewMessages { get { return "New Messages"; } }

    #endregion
    
    #region STRINGS
    
    // Strings for BLE accessory Pairing
    public virtual string AvailableBleDevices { get { return "Available BLE Devices"; } }
    /// <summary>
    /// The property name and its text differ ("PressNow" versus "Hardware button"). Callers bind to
    /// the name, so the text can change without touching any caller.
    /// </summary>
    public virtual string PressNow { get { return "Hardware button"; } }
    public virtual string UnknownAction { get { return "Unknown action"; } }
    public virtual string BluetoothAccessory { get { return "Bluetooth Accessory"; } }
    /// <summary>
    /// These three connection-state labels are uppercase in the literals themselves. No case
    /// conversion happens here, so an override decides its own casing.
    /// </summary>
    public virtual string BleConnected { get { return "CONNECTED"; } }
    public virtual string BlePaired { get { return "PAIRED"; } }
    public virtual string BleConnecting { get { return "CONNECTING..."; } }
    
    /// <summary>
    /// BleAccessoryText1 to BleAccessoryText3 are three separate sentences. Each one is overridden
    /// on its own, so a translation has to keep the three in step with each other.
    /// </summary>
    public virtual string BleAccessoryText1 { get { return "In order to use the hardware button to trigger PTT and to answer and end PTT calls you will need to connect the accessory."; } }
    public virtual string BleAccessoryText2 { get { return "Your accessory should already be paired to this device. If you need to, please pair it again in your device settings for Bluetooth Devices."; } }
    /// <summary>
    /// The reference to "step 3" is a fixed number inside the literal. Nothing here computes it, so
    /// it stays correct only while the steps are numbered the same way where they are shown.
    /// </summary>
    public virtual string BleAccessoryText3 { get { return "Power up your device and accessory. Your accessory should find and connect to your device automatically. You may have to repeat step 3 a few times until you are connected."; } }
    public virtual string FollowTheStepsBelow { get { return "Follow the steps below to connect your accessory to the device and assign actions to the buttons on your accessory"; } }
    public virtual string Settings_RemapBleButtons { get { return "Remap Accessory Buttons"; } }
    public virtual string RemapButtonDefault { get { return "Remap"; } }
    public virtual string SelectAlarmType { get { return "Select alarm type"; } }
    public virtual string Unpair { get { return "Unpair"; } }
    public virtual string SettingsPTTMain { get { return "Press Button Action"; } }
    public virtual string SettingsMediaButtons { get { return "Volume Button Actions"; } }
    public virtual string SettingsMediaButtonsDetail { get { return "Select action to complete when volume button is pushed on the application screen."; } }

    /// <summary>
    /// The next six entries form three label/detail pairs: the two mouse modes with their
    /// explanations, and the setting's own title and description.
    /// </summary>
    public virtual string SettingsOneClickMode_One {get { return "Press (Simple)"; } }
    public virtual string SettingsOneClickMode_PressRelease {get { return "Press/Release (Advanced)"; } }
    public virtual string SettingsOneClickMode_OneDetail {get { return "PTT will activate on the first push"; } }
    public virtual string SettingsOneClickMode_PressReleaseDetail {get { return "The left mouse button is responsible for PTT push and the right mouse button is responsible for PTT release"; } }
    public virtual string SettingsOneClickMode { get { return "Mouse button mapping"; } }
    public virtual string SettingsOneClickModeDetail {get { return "Select how the mouse buttons Left and Right should activate and deactivate PTT action"; } }
    
    public virtual string DTMF_Placeholder {get { return "DTMF codes"; } }
    
    /// <summary>
    /// QueuePTT_1 and QueuePTT_2 are separate strings rather than one sentence, so they can be
    /// shown or overridden independently.
    /// </summary>
    public virtual string QueuePTT_1 {get{ return "You have a PTT in the queue and will not be able to talk";}}
    /// <summary>
    /// The trailing space lets a number be appended directly. For example, appending 3 gives "The
    /// length of your queue is 3".
    /// </summary>
    public virtual string QueuePTT_2 {get{ return "The length of your queue is ";}}
    public virtual string Queue {get{ return "Queue";}}
    public virtual string NotDelivered {get{ return "Not Delivered";}}
    /// <summary>
    /// Ends with a colon and no space, so a value appended straight after it would touch the colon
    /// unless a separator is added.
    /// </summary>
    public virtual string QueuedNumber {get{ return "Queued Number:";}}
    /// <summary>
    /// The three quick-reply texts FastCanttalk, FastRightBack and FastLater are plain literals
    /// with no numbering or ordering attached. Any list order comes from wherever they are used.
    /// </summary>
    public virtual string FastCanttalk {get{ return "Can't talk";}}
    public virtual string FastRightBack {get{ return "Will be right back";}}
    public virtual string FastLater {get{ return "Later";}}
    public virtual string RespondWithText {get{ return "Tap to add more";}}
    public virtual string CreateNew {get{ return "Create New";}}
    /// <summary>
    /// The mixed casing "NFc" is inside the literal and is shown exactly as written. It is
    /// unrelated to the casing of the property name.
    /// </summary>
    public virtual string EnableNFc {get{ return "To use NFC, please enable NFc in setting";}}

    public virtual string NFCDisable {get{ return "NFc Disabled";}}
    public virtual string NFC_ErrorBackground {get{ return "This device doesn't support background mode";}}
    public virtual string NFC_Error {get{ return "Error processing the NFC tag";}}
    /// <summary>
    /// The NFC_ entries are separate literals for each state: disabled, unsupported background,
    /// error, success, ready and prompt. Overriding one does not affect the others.
    /// </summary>
    public virtual string NFC_Succesfull {get{ return "NFC tag write successfully";}}
    public virtual string NFC_Read {get{ return "Ready to Read";}}
    public virtual string NFC_ReadNote {get{ return "Place device over an NFC Tag to activate";}}

    //app themes
    public virtual string SettingsList_AppthemeItem {get{ return "Theme";}}
    /// <summary>
    /// The literal ends with a space that is returned along with the text.
    /// </summary>
    public virtual string SettingsList_AppthemeDetail {get{ return "Display mode for application "; }}
    public virtual string SettingsList_AppthemeInfo {get{ return "You can change the system application theme using Display settings"; }}

    /// <summary>
    /// The three theme option labels System, Light and Dark carry no value or index; any mapping to
    /// a theme setting lives outside this class.
    /// </summary>
    public virtual string SettingsList_AppthemeSystem {get{ return "Same as System";}}
    public virtual string SettingsList_AppthemeLight {get{ return "Light";}}
    public virtual string SettingsList_AppthemeDark {get{ return "Dark";}}


    //PlayBackRecords
    public virtual string SettingsList_PlayBackRecordsItem {get{ return "Playback Voice Records";}}
    /// <summary>
    /// SettingsList_RecordsPlaybackItemDetail and SettingsList_RecordsItemDetail are distinct
    /// properties with different texts. Despite the similar names, neither is derived from the
    /// other.
    /// </summary>
    public virtual string SettingsList_RecordsPlaybackItemDetail {get{ return "Set which audio records you want to hear during ongoing call";}}
    public virtual string SettingsList_RecordsItemDetail {get{ return "Will not save audio records of incoming voice calls";}}

    public virtual string SettingsList_PlayBackRecordsIntervalItem {get{ return "Records Playback Interval";}}
    public virtual string SettingsList_PlayBackRecordsIntervalItemDetail {get{ return "Set how long audio records should be saved for";}}

    /// <summary>
    /// A stand-alone explanatory sentence. It has no link to the interval entries below other than
    /// appearing near them.
    /// </summary>
    public virtual string SettingsList_PlayBackRecordsInterval_Detail {get{ return "This setting only changes the duration of audio records that are saved from now on"; }}
    

    /// <summary>
    /// In the RecordSession entries the name suffix divided by 1000 gives the number in the text.
    /// For example, 500 gives "0.5 Mb" and 10000 gives "10 Mb". The text is fixed and not computed,
    /// so changing a suffix does not change the label.
    /// </summary>
    public virtual string SettingsList_RecordSessionInfo {get{ return "Recording per session";}}
    public virtual string SettingsList_RecordSession500 {get{ return "0.5 Mb";}}
    public virtual string SettingsList_RecordSession1000 {get{ return "1 Mb";}}
    public virtual string SettingsList_RecordSession3000 {get{ return "3 Mb";}}
    public virtual string SettingsList_RecordSession5000 {get{ return "5 Mb";}}
    public virtual string SettingsList_RecordSession10000 {get{ return "10 Mb";}}

    /// <summary>
    /// There are two playback modes, Full and Trim, each with a label and a detail sentence. The
    /// labels and details are separate properties, so a translation must override all four to stay
    /// consistent.
    /// </summary>
    public virtual string SettingsList_PlayBackFull {get{ return "Play Records Before and After Reception";}}
    public virtual string SettingsList_PlayBackFullDetail {get{ return "Play back all audio records before and after each call"; }}
    public virtual string SettingsList_PlayBackTrim {get{ return "Play Records After Reception";}}
    public virtual string SettingsList_PlayBackTrimDetail {get{ return "Play back only audio records after incoming call"; }}

    public virtual string SettingsList_VoiceRecordsItem { get { return "Voice Records Disk Space"; } }

    /// <summary>
    /// In the PlayBackInterval entries the name suffix is a count of seconds and the text is
    /// written by hand. For example, 30 gives "30 Sec", while 120 divided by 60 gives "2 Min" and
    /// 300 gives "5 Min". Nothing converts units here.
    /// </summary>
    public virtual string SettingsList_PlayBackInterval30 {get{ return "30 Sec";}}
    public virtual string SettingsList_PlayBackInterval60 {get{ return "1 Min";}}
    public virtual string SettingsList_PlayBackInterval120 {get{ return "2 Min";}}
    public virtual string SettingsList_PlayBackInterval180 {get{ return "3 Min";}}
    public virtual string SettingsList_PlayBackInterval300 {get{ return "5 Min";}}

    //hidden
    public virtual string SIP_Dialer {get{ return "SIP Dialer";}}
    /// <summary>
    /// SIP_Dialer through NoMatches are ordinary literals; their grouping under a comment has no
    /// effect on the code.
    /// </summary>
    public virtual string SelectContact {get{ return "Select Contact";}}
    public virtual string EnterNumber {get{ return "How to enter the number";}}
    public virtual string NoMatches {get{ return "No matches";}}
    
    //AutoClose
    public virtual string SettingsList_AutoCloseMandown {get { return "When Man Down detected, in"; } }
    /// <summary>
    /// Pairs with SettingsList_AutoCloseMandown, which ends with "in" and no trailing space, so a
    /// value appended to that label needs its own leading space.
    /// </summary>
    public virtual string SettingsList_AutoCloseMandownDetails {get { return "End ongoing call when Man Down alert is detected and there was no action taken from the dispatch"; } }

    /// <summary>
    /// Has the same text as SettingsList_PlayBackRecordsItem. The two are overridden independently.
    /// </summary>
    public virtual string PlayBackRecords { get { return "Playback Voice Records"; } }
    
    

    #region REMAP

    /// <summary>
    /// The four remap button labels are plain names, with no key codes or indexes attached in this
    /// class.
    /// </summary>
    public virtual string PTTButton { get { return "PTT Button"; } }
    public virtual string AlarmButton { get { return "Alarm button"; } }
    public virtual string ChPrevButton { get { return "Previous Channel"; } }
    public virtual string ChNextButton { get { return "Next Channel"; } }
    
    #endregion
    
    #region CallList
    public virtual string IncomingCall { get {return "Incoming Call";} }
    
    /// <summary>
    /// The property name spells "Actioove" as written. Callers must use that exact spelling.
    /// </summary>
    public virtual string NoActioveServers { get {return "No active servers";} }
    #endregion

    #region Call Fragment

    public virtual string ServersProfile { get {return "Servers profile";} }
    public virtual string ProfileName { get {return "Profile name";} }
    public virtual string PrimaryServer { get {return "Primary Server";} }
    public virtual string UnknownDuration {get { return "Unknown duration"; } }
    public virtual string UserName { get {return "User name";} }
    /// <summary>
    /// The "...Rejected" and "Missed..." call-result texts in this region are complete sentences.
    /// No caller value is inserted into them.
    /// </summary>
    public virtual string CallAlertRejected { get { return "Call Alert was rejected"; } }
    public virtual string DuplexCallRejected { get { return "Duplex call was rejected"; } }
    public virtual string AlarmRejected { get { return "Alarm was rejected"; } }
    public virtual string MissedRTT {get {return "RTT was missed";} }
    #endregion

    #region Recent Call Fragment

    public virtual string Duration { get { return "Duration";} }
    public virtual string Menu_RecentCalls { get {return "Recent Calls";} }

    #endregion

    #region PTT Activity

    public virtual string LocationPermition { get {return "Location Permition";} }
    /// <summary>
    /// The curly quotes “ ” are non-ASCII characters stored in the literal. The source file's
    /// encoding has to keep them intact, or they will come out garbled.
    /// </summary>
    public virtual string LocationPermitionPath { get {return "Please, enable location permission in the device “Settings” for the application “TelviRo SOS”.";} }
    public virtual string Location { get {return "Location";} }
    /// <summary>
    /// A complete sentence with its own final period. It is used as-is rather than built from
    /// parts.
    /// </summary>
    public virtual string NoInternet { get {return "You are offline, please check your internet connection."; }}
    
    #region Attach files

    /// <summary>
    /// The trailing space lets a size be appended. For example, appending "25 " plus SizeMB gives
    /// "Maximum group message size is 25 MB".
    /// </summary>
    public virtual string GroupSizeLimited {get {return "Maximum group message size is ";}}

    /// <summary>
    /// SizeB, SizeKB, SizeMB and SizeGB are bare unit suffixes with no number and no leading space.
    /// Any space between number and unit has to come from the code that joins them.
    /// </summary>
    public virtual string SizeMB {get {return "MB";}}
    public virtual string SizeGB { get { return "GB"; } }
    public virtual string SizeKB { get { return "KB"; } }
    public virtual string SizeB { get { return "B"; } }

    /// <summary>
    /// MB has the same text as SizeMB but is a separate virtual property, so overriding one does
    /// not change the other.
    /// </summary>
    public virtual string MB {get {return "MB";}}

    #endregion

    public virtual string Print {get {return "Print";}}

    /// <summary>
    /// Emergency, FirstAID, Police and Firefighters are plain labels; "AID" is uppercase inside the
    /// literal itself.
    /// </summary>
    public virtual string Emergency { get {return "Emergency";}}
    public virtual string FirstAID { get {return "First AID";}}

    public virtual string CheckInTimer { get {return "Checkin time";}}
    public virtual string ReportIncident{ get {return "Report an Incident";}}

    /// <summary>
    /// Min, Hour and Sec are unit words with no number or surrounding space. Seconds, further down,
    /// is a separate, longer form.
    /// </summary>
    public virtual string Min { get {return "Min";}}
    public virtual string Hour{ get {return "Hour";}}
    public virtual string Unknown{ get {return "Unknown";}}

    public virtual string Police{ get {return "Police";}}
    public virtual string Firefighters { get {return "Firefighters";}}

    /// <summary>
    /// On and Off are display labels only. They hold no boolean meaning here.
    /// </summary>
    public virtual string On { get {return "On";}}
    public virtual string Off { get {return "Off";}}

    public virtual string Server { get {return "Server";}}
    public virtual string ServerName { get {return "Server Name";}}
    public virtual string EventBLE { get {return "Event";}}
    public virtual string AddServerByQR { get {return "Add a server by QR";}}
    public virtual string Sec { get {return "Sec";}}

    /// <summary>
    /// The four server-setup entries AddServer to GetServers are fixed sentences. Nothing in them
    /// is filled in at run time.
    /// </summary>
    public virtual string AddServer { get {return "Add server manually";} }
    public virtual string AddRedundencyServer { get {return "Add the server with a redundancy rule";}}
    public virtual string AddProfile { get {return "Preloaded servers profile";}}
    public virtual string GetServers { get {return "Download the profile";}}

    public virtual string GetServersError { get {return "Could not load the list of servers";}}
    /// <summary>
    /// Both QR error texts are complete sentences. QRServersError and the later compatibility alert
    /// say similar things in different literals.
    /// </summary>
    public virtual string QRServersError { get {return "Your security protocol may have been updated. Please scan a new QR code";}}
    public virtual string ScanQR { get {return "Please scan the QR code";}}
    public virtual string ScanQRSettings { get {return "Please scan the application settings QR code";}}

    /// <summary>
    /// The error text for an invalid settings file stands alone and contains no file name.
    /// </summary>
    public virtual string SettingsFileError { get {return "The settings file is not valid";}}

    /// <summary>
    /// ClientID, Stop and Seconds are short labels. Seconds differs from the shorter Sec above.
    /// </summary>
    public virtual string ClientID { get {return "Client ID";}}
    public virtual string Stop { get {return "Stop";}}

    public virtual string Seconds {get {return "Seconds";}}

    #endregion

    #region Service Connect

    public virtual string Email { get {return "Email";}}
    public virtual string Alert { get {return "Alert";}}

    public virtual string GPS_ErrorTitle { get {return "GPS Error";}}
    /// <summary>
    /// The 120 seconds is literal text. Nothing here reads it from a setting, so if the interval
    /// changes elsewhere this sentence must be edited by hand.
    /// </summary>
    public virtual string GPS_ErrorMessage { get {return "You have GPS Logging In Background enabled - location will only be logged to server once every 120 seconds.";}}
    public virtual string Service_Establishing { get {return "Establishing connection";}}
    /// <summary>
    /// The Service_ connection states each have their own literal. Service_ConnectionProblem has
    /// the same text as Notification_ConnectionProblem but is overridden separately.
    /// </summary>
    public virtual string Service_ConnectedGPSOn { get {return "Connected, GPS On";}}
    public virtual string Service_ConnectedBeaconOn { get {return "Connected, iBeacon On";}}
    public virtual string Service_ConnectedWithoutLocation { get {return "Connected, without location";}}
    public virtual string Service_ConnectionProblem { get {return "Connection Problem";}}

    #endregion

    #region LogIn

    /// <summary>
    /// The Login_ field labels are plain words. Login_Version has no colon, while About_Version
    /// ends with one.
    /// </summary>
    public virtual string Login_IPaddresOrHost { get {return "IP address or hostname";}}
    public virtual string Login_Version { get {return "Version";}}
    public virtual string Login_Port { get {return "Web server port";}}
    public virtual string Login_FirstVoIpPort { get {return "VoIP first port";}}
    public virtual string LoginName { get {return "Username";}}
    public virtual string Login_Password { get {return "Password";}}
    public virtual string Login_Connect { get {return "Connect";}}
    public virtual string Login_Cancel { get {return "Cancel";}}
    /// <summary>
    /// Cancel and Login_Cancel return the same text through separate properties, so each can be
    /// translated on its own.
    /// </summary>
    public virtual string Cancel { get {return "Cancel";}}

    /// <summary>
    /// One long literal with no line breaks, naming another app inside the text. It contains
    /// several sentences that an override must replace as a whole.
    /// </summary>
    public virtual string TrboWarning { get {return "We have noticed that 'Ralrenex Mobile' app is also installed on your device. Please remove it to successfully migrate to the new application. All archived text history will continue to be available and any Recent PTT, Jobs, Favorite contacts (please reselect) will be maintained in the new application. All user and system level logs will be lost."; }}
    /// <summary>
    /// The "Settings &gt; Apps &gt; ..." path is plain text. The "&gt;" characters are only
    /// separators in the message.
    /// </summary>
    public virtual string ScreenOverlay {get {return "You can enable screen overlay by going to Settings > Apps > TelviRo SOS (allow). Please note that hovering can be blocked by various system restrictions on the phone."; }}
    public virtual string ScreenOverlayTittle {get {return "Screen overlay";} }

    /// <summary>
    /// Ends with an ellipsis written as three periods, not a single ellipsis character.
    /// </summary>
    public virtual string Login_EstablishingConn { get {return "Establishing a remote connection...";} }

    public virtual string SettingsList_EnableDisableAppVibrate { get {return "Enable/Disable app vibrate";} }
    public virtual string EncryptConnection { get {return "Encrypt the connection to the server";} }
    public virtual string Login_CancelConn { get {return "Cancel the connection";} }
    public virtual string Login_DisconnectServer { get {return "Disconnect from the server";} }
    #endregion

    #region Task adapter

    public virtual string TaskState_Rejected { get {return "Rejected";} }

    /// <summary>
    /// ADD is uppercase in both the property name and the literal.
    /// </summary>
    public virtual string ADD {get {return "ADD";} }

    #endregion

    #region Phone number selection

    public virtual string QuickMessages { get {return "Quick Messages";} }
    #endregion

    #region Task Details

    public virtual string TaskStatus { get {return "Job status";} }
    public virtual string Task_Received { get {return "Received";} }
    public virtual string Task_Deadline{ get {return "Deadline";} }
    /// <summary>
    /// "Text + Deadline" contains a literal plus sign; it is not an expression.
    /// </summary>
    public virtual string Task_TextDeadline{ get {return "Text + Deadline";} }

    #endregion

    #region Notifications

    /// <summary>
    /// Notify_Alarm and CLOSE are uppercase inside the literals. Notify_CallAlert ends with three
    /// periods.
    /// </summary>
    public virtual string Notify_Alarm { get {return "ALARM";} }
    public virtual string Notify_CallAlert { get {return "Call Alert...";} }

    /// <summary>
    /// Names another application inside the text, so a translation has to carry those names over as
    /// written.
    /// </summary>
    public virtual string Notify_DisconnectApp { get {return "Please disconnect from BMA application before using RalreNex";} }

    public virtual string CLOSE{ get {return "CLOSE";} }

    #endregion

    #region Switch buttons

    /// <summary>
    /// Radio_Radios has the same text as Map_Anotation_Radios; overriding one leaves the other in
    /// English.
    /// </summary>
    public virtual string Radio_Radios { get {return "Radios";}}
    public virtual string Radio_TalkGroups { get {return "Talk Groups";}}
    public virtual string Radio_Dispatchers{ get {return "Dispatchers";}}

    /// <summary>
    /// Ok returns "OK" in capitals, regardless of the property's casing.
    /// </summary>
    public virtual string Ok { get {return "OK";}}
    public virtual string Reset { get {return "Reset";}}

    #endregion
    
    public virtual string Map_Anotation_Radios { get { return "Radios"; } }

    public virtual string Map_OpenPttMessage { get { return "Send PTT Message"; } }
    
    /// <summary>
    /// The "\n " sequence is a newline followed by a space, so the second displayed line starts
    /// with a space. This literal does not go through the Environment.NewLine replacement used
    /// further down.
    /// </summary>
    public virtual string MaximumNumberOfSimultaneousVoice {get { return "You have reached the Maximum number of simultaneous voice streams.\n Please disconnect other services before starting this call"; }}

    #region Normal Call Fragment

    /// <summary>
    /// MicOff/TurnOnMicrophoneInSettings and CamOff/TurnOnCamInSettings are title/instruction pairs
    /// kept as separate literals.
    /// </summary>
    public virtual string MicOff { get {return "Your Microphone is Disabled";}}

    public virtual string TurnOnMicrophoneInSettings { get {return "Please turn on your Microphone in Settings"; }}

    public virtual string CamOff { get {return "Your Camera is Disabled";}}

    public virtual string TurnOnCamInSettings { get {return "Please turn on your Camera in Settings"; }}

    /// <summary>
    /// Settings and Menu_Settings both return "Settings" but are independent overrides.
    /// </summary>
    public virtual string Settings { get {return "Settings";} }


    
    #endregion
    #region Location & Beacon

    public virtual string LocationServicesOff{ get {return "Location Services are OFF"; }}

    public virtual string TurnOnLocationServices{ get {return "Please turn on Location Services in Settings"; }}
    
    /// <summary>
    /// The iBeacon texts are complete sentences; "iBeacon" is spelled with a lowercase i inside
    /// each literal.
    /// </summary>
    public virtual string iBeaconLocationPermisiion { get {return "Allow iBeacon to search for location"; }}
    public virtual string iBeaconLocationDisable { get {return "Device Location Services are disable"; }}
    public virtual string iBeaconBluetoothDisable { get {return "Bluetooth is disable in device settings"; }}
    public virtual string SearchBeacon { get {return "Search for iBeacon in a Range"; }}
    /// <summary>
    /// A default display name for beacons. It is returned as a plain label, with no identifier
    /// attached.
    /// </summary>
    public virtual string BeaconDefautName { get {return "Working machine beacons"; }}

    #endregion Location & Beacon
    #region Task manage

    /// <summary>
    /// The Menu_ labels are single words or short phrases. Sent, at the end of this block, is not
    /// prefixed but belongs to the same group only by its position.
    /// </summary>
    public virtual string Menu_Online { get {return "Online";} }
    public virtual string Menu_Offline { get {return "Offline";} }
    public virtual string Menu_Jobs { get {return "Jobs";} }
    public virtual string Menu_Maps { get {return "Maps";} }
    public virtual string Menu_Text { get {return "Text";} }
    public virtual string Menu_Settings { get {return "Settings";} }
    public virtual string Menu_Logs { get {return "Logs";} }
    public virtual string Menu_Beacons { get {return "Beacons";} }
    public virtual string Menu_NFC { get {return "NFC";} }
    public virtual string Sent  { get {return "Sent";} }


    #endregion
    #region Notification for IBeacon

    /// <summary>
    /// A short notification sentence with no count inserted.
    /// </summary>
    public virtual string BeaconsRange  { get {return "iBeacons are in range";} }

    #endregion
    #region Logs

    /// <summary>
    /// Settings_SendLogs and Settings_SaveLogs have the same texts as SettingsList_LogMessageSend
    /// and SettingsList_LogMessageRecv; each property is overridden separately.
    /// </summary>
    public virtual string Settings_SendLogs { get {return "Send log files to an Email";} }
    public virtual string Settings_SaveLogs { get {return "Save log files to a folder";} }
    public virtual string Settings_ShowQRSettings { get {return "Show QR with application settings";} }
    public virtual string Settings_SaveSettings { get {return "Save log files to a folder";} }
    public virtual string Settings_LoadSettings { get {return "Load settings from a file";} }
    public virtual string Settings_LoadConfig { get {return "Change Server Configuration";} }
    public virtual string Settings_ScanQrSettings { get {return "Scan settings using QR";} }
    public virtual string Settings_OpenSettings { get {return "Show menu";} }

    /// <summary>
    /// The "С" in the names KeyСodeDialog, KeyСodeDialogBle, Settings_KeyСodeButtons,
    /// Settings_KeyСodeButtonsDetails and KeyСodeDialog2 is Cyrillic. References must use that same
    /// character to compile.
    /// </summary>
    public virtual string KeyСodeDialog { get {return "To change codes, press any hardware button";} }
    public virtual string KeyСodeDialogBle { get { return "To change codes, press any BLE hardware button"; } }
    public virtual string Settings_KeyСodeButtons { get {return "Change Hardware button code";} }
    public virtual string Settings_KeyСodeButtonsDetails { get {return "Select device HW button for corresponding action";} }
    public virtual string Settings_RemapBleButtonsDetails { get { return "Select BLE Accessory button for corresponding action"; } }
    /// <summary>
    /// The only getter here that does work on each call. Every "\n" is replaced with
    /// Environment.NewLine, so on Windows each of the three breaks becomes "\r\n", and where
    /// NewLine is "\n" the text comes out unchanged. An override that skips the Replace keeps raw
    /// "\n".
    /// </summary>
    public virtual string KeyСodeDialog2 { get {return "This button can't be selected.\nFollow the rule:\nLast PTT Button can't be the same with First ANI ALARM".Replace("\n", Environment.NewLine);} }
    /// <summary>
    /// Its "\n" breaks are returned raw, without the Environment.NewLine replacement used by
    /// KeyСodeDialog2.
    /// </summary>
    public virtual string ChangeButtonBle { get { return "This button cant be selected\nfollow the rule:\nlast PTT button can't be same with first ALARM"; } }
    
    /// <summary>
    /// The name is Call but the text is "Voice Call"; callers depend on the name, not on the text.
    /// </summary>
    public virtual string Call { get { return "Voice Call"; }}
    #endregion
    #region Left Menu Actions

    public virtual string Menu_About { get {return "About";} }
    public virtual string Menu_Disconnect { get {return "Disconnect";} }
    /// <summary>
    /// Ends with a colon and no space. A value shown after it needs its own separator.
    /// </summary>
    public virtual string Menu_DontDist { get {return "Do Not Disturb:";} }

    #endregion
    #region Title For Fragment/Activity

    public virtual string Menu_Radio { get {return "Radio";} }
    #endregion
    #region Task

    public virtual string Jobs_CurrentJob { get {return "Current Job";} }
    /// <summary>
    /// The name reads JobsLob while the text reads "Jobs Log". Use the name exactly as declared.
    /// </summary>
    public virtual string Jobs_JobsLob { get {return "Jobs Log";} }

    #endregion
    #region Map Filters

    public virtual string Maps_Filter { get {return "Filter";} }
    /// <summary>
    /// The MapFilters_ labels pair radio states with location states. MapFilters_RadioBEACON is
    /// plural and MapFilters_BEACON singular; both are separate literals.
    /// </summary>
    public virtual string MapFilters_RadioONGPSON { get {return "On, Location Services On";} }
    public virtual string MapFilters_RadioONGPSOFF { get {return "On, Location Services Off";}}
    public virtual string MapFilters_RadioOFF { get {return "Off";}}
    public virtual string MapFilters_RadioALARM { get {return "Alarms";}}
    public virtual string MapFilters_RadioBEACON { get {return "iBeacons";}}
    public virtual string MapFilters_BEACON { get {return "Beacon";}}


    #endregion
    #region Text

    public virtual string Text_TextMessage { get {return "Text Message";} }

    /// <summary>
    /// Has the same text as Text_NewMessageUnavailable. The two are separate properties with
    /// independent overrides.
    /// </summary>
    public virtual string PTTUnavailableAtTheMoment { get {return "Unavailable at the moment, Open Message?";} }

    public virtual string Text_ChooseContact { get {return "Choose users from contacts list";} }
    public virtual string Text_Me { get {return "Me";} }
    public virtual string Text_Today { get {return "Today";} }
    /// <summary>
    /// The Text_ transfer states are one literal each. Three different failure states, Aborted,
    /// FailureCreateFile and Failure, all show "Failed", so the displayed text cannot tell them
    /// apart.
    /// </summary>
    public virtual string Text_WaitingUpload { get {return "Waiting upload";} }
    public virtual string Text_WaitingDownload { get {return "Waiting download";} }
    public virtual string Text_Uploaded { get {return "Uploaded";} }
    public virtual string Text_RegisterData { get {return "Register Data";} }
    /// <summary>
    /// The property name spells "Compession" as written. Callers must match it exactly.
    /// </summary>
    public virtual string Text_ImageCompession { get {return "Image compression...";} }
    public virtual string Text_NotExists { get {return "Not saved";} }
    public virtual string Text_Uploading { get {return "Uploading";} }
    public virtual string Text_Downloaded { get {return "Downloaded";} }
    public virtual string Text_Downloading { get {return "Downloading";} }
    public virtual string Text_Delivered { get {return "Delivered";} }
    public virtual string Text_MessageAborted { get {return "Failed";} }
    public virtual string Text_MessageFailureCreateFile { get {return "Failed";} }
    public virtual string Text_MessageFailure { get {return "Failed";} }
    public virtual string Text_Send { get {return "Send";} }
    public virtual string Text_NewMessage { get {return "Text Message";} }
    public virtual string Text_NewMessageUnavailable { get {return "Unavailable at the moment, Open Message?";} }
    public virtual string Search { get { return "Search"; } }
    /// <summary>
    /// The name is Expired but the text is "Not Delivered", the same as NotDelivered.
    /// </summary>
    public virtual string Expired { get { return "Not Delivered"; } }

    #endregion
    #region About

    /// <summary>
    /// Ends with a colon and no space, so an appended version number needs a separator.
    /// </summary>
    public virtual string About_Version { get {return "Version:";} }
    #endregion
    #region Notification TopBanner

    public virtual string Notify_More { get {return "More";} }

    /// <summary>
    /// GoBack, Back and Home are short navigation labels with no link to each other in code.
    /// </summary>
    public virtual string GoBack { get {return "Go Back";} }

    public virtual string Back { get {return "Back";} }

    public virtual string Home { get {return "Home";} }

    #endregion
    #region TextMessageV2Fragment

    /// <summary>
    /// The curly apostrophe ’ is a non-ASCII character in the literal, and the source encoding has
    /// to keep it.
    /// </summary>
    public virtual string FileToMoviesCompleted { get { return "The File was downloaded into the device’s library of videos"; } }
    
    #endregion

    #region AttachFilesDialog

    /// <summary>
    /// Has no trailing space, unlike GroupSizeLimited. A size appended here needs its own leading
    /// space.
    /// </summary>
    public virtual string ChooseFileLimited { get { return "File size limited by"; } }

    /// <summary>
    /// The attach-source labels Camera, ChoosePhoto, ChooseVideo, ChooseFiles and ChooseGallery
    /// carry no ordering; ChooseFiles reads "Other files".
    /// </summary>
    public virtual string Camera { get { return "Camera"; } }
    public virtual string ChoosePhoto { get { return "Choose Photo"; } }
    public virtual string ChooseVideo { get { return "Choose Video"; } }
    public virtual string ChooseFiles { get { return "Other files"; } }
    public virtual string ChooseGallery { get { return "Gallery"; } }

    #endregion

    #region Login Activity
    #region Available-IPs-Label
    /// <summary>
    /// Nested inside the Login Activity region. Nesting affects only editor folding.
    /// </summary>
    public virtual string IPsLabelInfo { get {return "Tap for IPs list";} }
    #endregion
    #region ChangeServerPriority

    public virtual string ChangeServerPriority { get { return "Change priority"; } }

    #endregion
    #region Setting_YouMustSelectAtLeastOneCodec

    public virtual string Setting_YouMustSelectAtLeastOneCodec { get {return "You must select at least one codec";} }

    #endregion
    #region AlertMessage_CurrentMobileClientIsNotCompatibleWithThisRalreNexServerVersion

    /// <summary>
    /// The long property name describes a compatibility case while the text talks about a security
    /// protocol and a QR code. Callers see only the text.
    /// </summary>
    public virtual string AlertMessage_CurrentMobileClientIsNotCompatibleWithThisRalreNexServerVersion { get {return "This server is using a different security protocol. Please scan a new qr code";} }
    #endregion
    #region AlertMessage_PleaseContactYourNetworkAdministrator

    public virtual string AlertMessage_PleaseContactYourNetworkAdministrator { get {return "Please contact your network administrator";} }
    #endregion
    #region AlertMessage_PleaseCheckRalreNexConf

    public virtual string AlertMessage_PleaseCheckRalreNexConf { get {return "Please check your connection settings";} }
    #endregion
    #region AlertMessage_YourPasswordIsIncorrect

    public virtual string AlertMessage_YourPasswordIsIncorrect { get {return "Your password is incorrect";} }
    #endregion
    #region AlertMessage_CouldNotResilveHost

    /// <summary>
    /// The name spells "Resilve" as written; the text talks about connecting, not resolving.
    /// </summary>
    public virtual string AlertMessage_CouldNotResilveHost { get {return "Could not connect to host";} }
    #endregion

    #region AlertMessage_ServiceUnavailable
    public virtual string AlertMessage_ServiceUnavailable { get {return "Service unavailable, please check your connection";} }
    #endregion
    #region AlertMessage_PleaseCheckYouConnectionSettings

    /// <summary>
    /// This has the same default text as AlertMessage_PleaseCheckRalreNexConf, and the two can be
    /// overridden independently.
    /// </summary>
    public virtual string AlertMessage_PleaseCheckYouConnectionSettings { get {return "Please check your connection settings";} }
    #endregion
    #region AlertMessage_603
    /// <summary>
    /// The number is literal text. This class attaches no further meaning to it.
    /// </summary>
    public virtual string AlertMessage_603 { get {return "Error 603";} }
    #endregion
    #region AlertMessage_UnableToConnectToTheServer

    public virtual string AlertMessage_UnableToConnectToTheServer { get {return "Unable to connect to server";} }
    #endregion

    #region DeviceInfo
    /// <summary>
    /// The name is DeviceInfo but the text reads "Client info".
    /// </summary>
    public virtual string DeviceInfo { get { return "Client info"; } }
    #endregion


    #region AlertMessage_PleaseEnterAPort

    public virtual string AlertMessage_PleaseEnterAPort { get {return "Please enter port";} }
    #endregion

    #region AlertMessage_IncorrectPort

    public virtual string AlertMessage_IncorrectPort { get {return "Incorrect port";} }
    #endregion


    #region AlertMessage_PleaseEnterYourSIPID

    /// <summary>
    /// The name mentions SIPID while the text asks for a Device ID. Only the text is shown to
    /// users.
    /// </summary>
    public virtual string AlertMessage_PleaseEnterYourSIPID { get {return "Please enter Device ID";} }
    #endregion
    #region AlertMessage_PleaseEnterYourEmail

    public virtual string AlertMessage_PleaseEnterYourEmail { get {return "Please enter your email";} }
    #endregion
    #region AlertMessage_PleaseEnterAServerAddress

    public virtual string AlertMessage_PleaseEnterAServerAddress { get {return "Please enter a server address";} }
    #endregion
    #region UseDefaultCredentials

    public virtual string UseDefaultCredentials { get {return "Use default credentials";} }
    #endregion
    #region LockProfile

    /// <summary>
    /// Two sentences in one literal. An override replaces both at once.
    /// </summary>
    public virtual string LockProfile { get {return "The profile has been locked. Server address and port is not editable";} }
    #endregion

    #endregion
    #region BaseCallFragment

    /// <summary>
    /// The Missed/NoAnswered entries cover the private, duplex and video call variants, one literal
    /// each, with no pattern that derives one from another.
    /// </summary>
    public virtual string MissedPrivateCall { get {return "Missed Private Call";} }
    public virtual string MissedDuplexPrivateCall { get {return "Missed Duplex Private Call";} }
    public virtual string NoAnsweredPrivateCall { get {return "No answered Private Call";} }
    public virtual string NoAnsweredPrivateDuplexCall { get {return "No answered Private Duplex Call";} }
    public virtual string NoAnsweredPrivateVideoCall { get {return "No answered Private Video Call";} }
    public virtual string MissedVideoPrivateCall { get {return "Missed Video Private Call";} }
    public virtual string VideoCallRejected { get {return "Video call was rejected";} }
    public virtual string IncomingVideoCall { get { return "Incoming Video Call"; } }
    public virtual string LoneWorker { get { return "Lone Worker"; } }
    public virtual string VideoDontSupportUser { get { return "User does not support video calls"; } }
    /// <summary>
    /// A complete instruction sentence. It carries no limit value.
    /// </summary>
    public virtual string VideoLimitedServer { get { return "Video call limit exceeded, try again later or contact your administrator"; } }
    #endregion Base Call Fragment
    #region TextMessageFragment

    /// <summary>
    /// AlarmMessage_AlarmHasBeenDelivered, further down, has nearly the same wording but is a
    /// separate property.
    /// </summary>
    public virtual string AlertTextMessage_TheSubscriberAlarm { get {return "The alarm has been delivered successfully";} }

    #endregion

    #region Javascript

    /// <summary>
    /// The delete labels and the confirmation question are separate literals, so a dialog built
    /// from them can be translated piece by piece.
    /// </summary>
    public virtual string DeleteRecentItem { get { return "Delete item";} }
    public virtual string DeleteRecentAllItems { get { return "Delete All Items";} }
    public virtual string AlertTextMessage_AreYouSureYouWantToDeleteIps { get { return "Are you sure you want to delete this item?";} }
    public virtual string AlertTextMessage_Delete { get { return "Delete";} }

    public virtual string GroupIncomingCall { get { return "Group incoming call";} }


    #endregion

    #region BaseActivityHelper

    public virtual string EnabledBluetooth { get { return "Bluetooth has been enabled";} }
    /// <summary>
    /// EnabledBluetooth reports a finished state and EnableBluetooth asks for an action; the names
    /// differ by one letter.
    /// </summary>
    public virtual string EnableBluetooth { get { return "Need enable Bluetooth";} }


    #endregion

    #region Updater

    /// <summary>
    /// The four Updater texts are button and title labels kept separate.
    /// </summary>
    public virtual string UpdateMessage_Skip { get { return "Skip";} }
    public virtual string UpdateMessage_Update { get { return "Update";} }
    public virtual string UpdateMessage_UpdateAvailable { get { return "Update available";} }
    public virtual string UpdateMessage_UpdateAvailableMessage { get { return "Review changes";} }
    #endregion Updater

    #region Alarm Message

    /// <summary>
    /// The question mark is part of the literal. These alarm prompts end in "?" while the
    /// delivered/not-delivered results are statements.
    /// </summary>
    public virtual string AlarmMessage_SendAlarmMessage { get {return "Send ALARM's message?";} }
    public virtual string AlarmMessage_SendCallAlert { get {return "Send call alert"; } }


    public virtual string AlarmMessage_OpenMessage { get {return "Open Message?";} }
    public virtual string AlarmMessage_AreYouSure { get {return "Are you sure?";} }
    /// <summary>
    /// AlertMessage_Yes and AlertMessage_No are generic answers. Despite their region they are not
    /// limited to alarms.
    /// </summary>
    public virtual string AlertMessage_Yes { get {return "Yes";} }
    public virtual string AlertMessage_No { get {return "No";} }

    public virtual string AlarmMessage_AlarmHasBeenDelivered { get {return "Alarm has been delivered successfully";} }
    public virtual string AlarmMessage_NotBeingDelivered { get {return "Alarm cannot be delivered";} }
    public virtual string AlarmMessage_CallAlertHasBeenDelivered { get {return "CallAlert was successfully delivered";} }
    public virtual string AlarmMessage_CallAlertNotBeingDelivered { get {return "CallAlert cannot be delivered";} }
    #endregion

    #region AlertMessage

    public virtual string AlertMessage_MakeCallFailure { get {return "Can't initialize Auxiliary Call"; } }
    /// <summary>
    /// The "\n" is returned raw, splitting the text into two lines wherever the display honours it.
    /// </summary>
    public virtual string AlertMessage_MakeCallFailureIPV6ApiNo23 { get {return "Can't initialize Auxiliary Call,\napi do not support IPV6"; } }

    #endregion

    #region An error occurred while sending a message

    public virtual string TextMessage_RadioIsTurnedOffOrUnobtainable { get {return "Radio is turned off or unobtainable";} }
    public virtual string TextMessage_UnitNotFound { get {return "Unit not found";} }

    #endregion

    #region Notification ALARM is switched to On

    /// <summary>
    /// Alarm_EmergencyCall and Alarm_CallAlert are short titles. The Received_ entries are full
    /// instructions.
    /// </summary>
    public virtual string Alarm_EmergencyCall { get {return "Emergency call";} }
    public virtual string Alarm_CallAlert { get { return "Call Alert"; } }
    public virtual string Received_CallAlert { get {return "CallAlert, please call the dispatcher"; }}
    public virtual string Received_EmergencyCall { get {return "Emergency is activated, please call the dispatcher"; }}
    #endregion

    #region Notification when DuplexCall service

    public virtual string DuplexCall { get {return "Duplex Call";} }
    #endregion

    #region Cannot change task status

    /// <summary>
    /// Task_SorryThisActionIsUnavailable and Task_PleaseTryLater are separate strings, so they can
    /// be shown together or alone.
    /// </summary>
    public virtual string Task_SorryThisActionIsUnavailable { get {return "Sorry, this action is unavailable";} }
    public virtual string Task_PleaseTryLater { get {return "Please try later";} }
    #endregion

    #region Cannot change task status

    /// <summary>
    /// Its region name repeats the one above. Regions with the same name are independent and do not
    /// merge anything.
    /// </summary>
    public virtual string UserDisabled { get { return "User Disabled"; } }
    public virtual string Task_PleaseContactYourRalreNexAdministrator { get {return "Please Contact Your TelviRo SOS Administrator";} }
    #endregion

    #region Changed Task Status

    public virtual string Task_AreyouSureYouWantToUpdateTheJobStatus { get {return "Are you sure you want to update the job status?";} }
    #endregion
    #region AlertTextMessage_DeleteTask
    /// <summary>
    /// A confirmation question with its own question mark.
    /// </summary>
    public virtual string Task_AreYouSureYouWantToDeleteTheJob { get {return "Are you sure you want to delete the job?";} }
    #endregion

    #region AddressInfoActivity
    public virtual string ShowDetails { get {return "Show Details";} }

    #endregion
    #region Conversation Details

    public virtual string ConversationDetails { get {return "Conversation Details";} }
    /// <summary>
    /// Lowercase "at" with no surrounding spaces. Any text joined on either side must supply the
    /// spaces.
    /// </summary>
    public virtual string At { get {return "at";} }
    #endregion

    #region Register activity

    /// <summary>
    /// The name spells "SighIn" while the text reads "Sign In"; callers use the name as declared.
    /// </summary>
    public virtual string Register_SighIn { get {return "Sign In";} }
    public virtual string Register_NewUser { get {return "New User";} }
    public virtual string Register_Or { get {return "OR";} }
    public virtual string Register_PhoneNumber { get {return "Phone Number";} }
    public virtual string SignInDifferent { get {return "Sign In as a different user";} }
    #endregion

    #endregion

    #region settings

    /// <summary>
    /// ManDown and Menu_ManDown, and Shake and Menu_Shake, return identical texts through separate
    /// properties.
    /// </summary>
    public virtual string ManDown { get {return "Man Down";} }
    public virtual string Shake { get {return "Shake";} }
    public virtual string Menu_ManDown { get {return "Man Down";} }
    public virtual string Menu_Shake { get {return "Shake";} }
    public virtual string Menu_NoMovements { get {return "No Movement";} }
    public virtual string SettingsList_SetTimeinterval { get {return "Set Time interval";} }
    public virtual string SettingsList_ConnectionLost { get {return "Connection Lost Timeout";} }
    /// <summary>
    /// The curly quotes ‘ ’ are non-ASCII characters in the literal, and the quoted state name
    /// appears inside them.
    /// </summary>
    public virtual string SettingsList_ConnectionLostDetail { get {return "The connection state becomes ‘Fenrotec Offline’ in case of connection loss if no actions performed by the user within a given time period.";} }
    public virtual string SettingsList_Language { get {return "Set language";} }
    public virtual string Language { get {return "Language";} }
    /// <summary>
    /// The text includes a space before the closing curly quote. It is returned exactly as written.
    /// </summary>
    public virtual string SettingsList_LanguageText { get {return "You can change language on the “Device ” Settings";} }
    public virtual string SettingsList_HardweareVolume { get {return "Hardware Volume Button";} }
    /// <summary>
    /// The literal ends with a trailing space, which is returned with the text.
    /// </summary>
    public virtual string SettingsList_HardweareVolumeDetaile { get {return "PTT button will be controlled by hardware volume button when the phone or tablet screen is off ";} }
    public virtual string SettingsList_DisableTimeout { get {return "Set sleep mode";} }
    public virtual string SettingsList_HardwearExternal { get {return "External Hardware Buttons";} }
    public virtual string SettingsList_HardwearExternalDetaile { get {return "External hardware buttons control. Capability of remapping functionality of hardware buttons, pairing accessory and managing device capabilities ";} }
    public virtual string SettingsList_LogError { get {return "Save time for uploading log file";} }
    public virtual string SettingsList_LogErrorDetaile { get {return "Save the log file in case of problems and send it to the administrator.";} }
  
    /// <summary>
    /// The AutoClosePTT entries are header/detail pairs for the interval, the mode, and the two
    /// mode choices, BG and Always.
    /// </summary>
    public virtual string SettingsList_AutoClosePTTIntervalHeader { get {return "Set Auto-Close PTT Interval";} }
    public virtual string SettingsList_AutoClosePTTIntervalDetaile { get {return "This feature prevents or limits long PTTs.";} }
    
    public virtual string SettingsList_AutoClosePTTModeHeader { get {return "Long PTT Auto-Close Mode";} }
    public virtual string SettingsList_AutoClosePTTModeDetaile { get {return "This feature will terminate PTT sessions that exceed the time limit";} }
    public virtual string SettingsList_AutoClosePTTModeBG { get {return "Only In Background";} }
    public virtual string SettingsList_AutoClosePTTModeBGDetail { get {return "This feature will terminate PTT sessions that exceed the time limit but only in background or while the screen is locked";} }
    public virtual string SettingsList_AutoClosePTTModeAlways { get {return "Always";} }
    public virtual string SettingsList_AutoClosePTTModeAlwaysDetail { get {return "This feature will always terminate PTT sessions that exceed the standard time limit";} }

    public virtual string SettingsList_LogMessageSend { get {return "Send log files to an Email";} }
    public virtual string SettingsList_LogMessageSendDetaile { get {return "Send log files to Administration center";} }
    public virtual string SettingsList_LogMessageRecv { get {return "Save log files to a folder";} }
    public virtual string SettingsList_LogMessageRecvDetaile { get {return "Save log files to device folder";} }

    public virtual string SettingsList_LogDiagnostic { get {return "Diagnostic";} }
    /// <summary>
    /// The text ends with two spaces, and both are returned with it.
    /// </summary>
    public virtual string SettingsList_LogDiagnosticDetaile { get {return "Select the diagnostic items that are displayed on the screen console  ";} }

    public virtual string SettingsList_Logs { get {return "Logs";} }
    public virtual string SettingsList_Configuration { get {return "Configuration";} }


    /// <summary>
    /// SettingsList_AUDIOVIDEO and SettingsList_AUDIO are uppercase section headers. The "&amp;" is
    /// a plain character.
    /// </summary>
    public virtual string SettingsList_AUDIOVIDEO {get { return "AUDIO & VIDEO"; } }

    public virtual string SettingsList_AUDIO { get {return "AUDIO";} }

    public virtual string SettingsList_Qos { get {return "Change Voice Quality";} }
    public virtual string SettingsList_QosDetail { get {return "Ability to change QOS vocoder quality settings";} }
    /// <summary>
    /// The semicolon at the end is part of the returned text.
    /// </summary>
    public virtual string SettingsList_TTS { get {return "Text to speech;";} }
    public virtual string SettingsList_TTSDetail { get {return "Mode to read incoming message";} }

    /// <summary>
    /// The ringtone labels for RTT, duplex audio and video are separate from the RingtoneChoose...
    /// prompts, and each is overridden alone.
    /// </summary>
    public virtual string SettingsList_RingtoneRTT {get{ return "RTT Ringtone";}}
    public virtual string SettingsList_RingtoneDuplexAudio {get{ return "VoIP Call Ringtone";}}

    public virtual string SettingsList_RingtoneDetail { get {return "Select ringtone sound for the duplex private phone call, RTT call and video call";} }
    public virtual string SettingsList_RingtoneDuplexVideo {get { return "SIP Video Ringtone";} }

    public virtual string RingtoneChooseVideo { get {return "Select Video Call ringtone";} }
    
    public virtual string RingtoneChooseAudio { get {return "Select Duplex call ringtone";} }
    public virtual string RingtoneChooseRTT {get{ return "Select RTT ringtone";}}
    
    /// <summary>
    /// The parenthesised expansion is part of the literal shown to users.
    /// </summary>
    public virtual string SettingsList_TalkPermitTone { get {return "TPT (talk permit tone)";} }

    public virtual string SettingsList_UseBluetoothHeadset { get {return "Use Bluetooth headset";} }
    public virtual string SettingsList_EnableDisableBluetoothHeadset { get {return "Enable/Disable to use a bluetooth headset";} }

    public virtual string SettingsList_EnableDisabletalkPermitTone { get {return "Enable/Disable to play sound talkPermit tone";} }

    public virtual string SettingsList_IncomingTalkTone { get {return "Incoming Talk Tone";} }
    public virtual string SettingsList_EnableDisableIncomingTalkTone { get {return "Enable/Disable to play sound incoming talk tone";} }

    public virtual string SettingsList_OutgoingTransmissionTone { get {return "Outgoing Transmission Tone";} }
    public virtual string SettingsList_EnableDisableOutgoingTransmissionTone { get {return "Enable/Disable to play sound outgoing transmission tone";} }

    /// <summary>
    /// SettingsList_NOTIFICATIONS, SettingsList_LOCATIONMAPS and SettingsList_APPEARANCE are
    /// uppercase section headers stored in uppercase.
    /// </summary>
    public virtual string SettingsList_NOTIFICATIONS { get {return "NOTIFICATIONS";} }

    public virtual string SettingsList_LOCATIONMAPS { get {return "LOCATION & MAPS";} }

    public virtual string SettingsList_APPEARANCE { get {return "APPEARANCE";} }

    public virtual string SettingsList_FlashBlinking { get {return "Flash Blinking";} }
    public virtual string SettingsList_EnableDisableFlashBlinking { get {return "Enable/Disable to use the flashlight as a notification";} }


    public virtual string SettingsList_Vibrate { get {return "Vibrate";} }
    public virtual string SettingsList_SilentMode { get {return "Silent mode";} }
    public virtual string SettingsList_EnableDisableAllSound { get {return "Enable/Disable all sound";} }

    public virtual string SettingsList_JobStatusConfirmation { get {return "Job Status Confirmation";} }
    public virtual string SettingsList_GroupPTTNotification { get {return "Group PTT notification";} }
    public virtual string SettingsList_GroupPTTNotificationDetail { get {return "Show PTT group notifications of active call";} }
        
    public virtual string SettingsList_ShowJobStatusUpdateConfirmations { get {return "Show job status update confirmations";} }

    public virtual string SettingsList_MAPTYPE { get {return "MAP TYPE";} }

    /// <summary>
    /// A full explanatory sentence for the map-type section. The tile types follow as
    /// label/description pairs.
    /// </summary>
    public virtual string SettingsList_SetsTheTypeOfMapTilesToDisplay { get {return "This setting will set the type of map tiles to display while using Google maps only.";} }
    
    
    /// <summary>
    /// SettingsList_Hybrid and SettingsList_Satellite are declared apart from their ...TextGoogle
    /// descriptions. Matching a label to its description relies on the names, not on declaration
    /// order.
    /// </summary>
    public virtual string SettingsList_Hybrid { get {return "Hybrid";} }
    public virtual string SettingsList_Satellite { get {return "Satellite";} }

    public virtual string SettingsList_Normal { get {return "Normal";} }
    public virtual string SettingsList_NormalText { get {return "A basic road map (street-only), default for Google maps";} }

    public virtual string SettingsList_Terrain { get {return "Terrain";} }
    public virtual string SettingsList_TerrainText { get {return "A terrain update of the Normal maps";} }
    public virtual string SettingsList_SatelliteTextGoogle { get {return "Satellite without road or labels";} }

    public virtual string SettingsList_HybridTextGoogle { get {return "Displays a transparent layer of major streets on satellite";} }


    public virtual string SettingsList_FILTERS { get {return "Filters";} }
    public virtual string SettingsList_FILTERSText { get {return "Change the map display to filter out the types of location information you want hidden or visible while the map is displayed.";} }

    public virtual string SettingsList_Ringtones { get {return "Ringtones";} }
    public virtual string SettingsList_RingtonesText { get {return "You can choice tone for incoming call";} }

    /// <summary>
    /// Each acronym label here is paired with a ...Text property that describes it, for AEC, VAD,
    /// ANS, AGC and CNG. The label and its description are separate strings.
    /// </summary>
    public virtual string SettingsList_AEC { get {return "AEC";} }
    public virtual string SettingsList_AECText { get {return "Echo suppression device.";} }
    public virtual string SettingsList_VAD { get {return "VAD";} }
    public virtual string SettingsList_VADText { get {return "Voice detection support";} }

    public virtual string SettingsList_ANS { get {return "ANS";} }
    public virtual string SettingsList_ANSText { get {return "Noise suppression device";} }

    public virtual string SettingsList_AGC { get {return "AGC";} }
    public virtual string SettingsList_AGCText { get {return "Automatic adjustment of the gain level";} }

    public virtual string SettingsList_CNG { get {return "CNG";} }
    public virtual string SettingsList_CNGText { get {return "Packets white noise when no sound during packet transmission";} }

    public virtual string SettingsList_KeepScreenON { get {return "Keep Screen ON";} }
    /// <summary>
    /// The literal contains two consecutive spaces and a trailing space, and all of them are
    /// returned.
    /// </summary>
    public virtual string SettingsList_KeepScreenONText { get {return "Keeps screen ON while user app in forefround  device awake ";} }

    public virtual string SettingsList_BrightnessSaving { get {return "Brightness Saving";} }
    public virtual string SettingsList_BrightnessSavingDETAIL { get {return "Switch off display turn off screen brightness if forefround  device awake";} }

    public virtual string SettingsList_UnlockScreenAlarm { get {return "Unlock screen by ALARM";} }
    public virtual string SettingsList_UnlockScreenAlarmDETAIL { get {return "Automatically turns on the phone when receiving an alarm signal";} }

    public virtual string SettingsList_UnlockScreenPTT { get {return "Unlock screen on incoming PTT";} }
    public virtual string SettingsList_UnlockScreenPTTDETAIL { get {return "Automatically turns off the phone when receiving a PTT signal";} }

    public virtual string SettingsList_ShowOnLockScreen { get {return "Show over lock screen";} }
    /// <summary>
    /// Names the app's board screen inside the text; an override must keep any such name itself.
    /// </summary>
    public virtual string SettingsList_ShowOnLockScreenDETAIL { get {return "Show SOSBoard when lock screen is ON";} }

    public virtual string SettingsList_NightMode { get {return "Night Mode";} }
    public virtual string SettingsList_NightModeText { get {return "Change settings to make comfortable using the application in the dark";} }

    public virtual string SettingsList_SortedGroup { get {return "Sort Groups";} }
    /// <summary>
    /// Starts with a leading space, which is returned as part of the text.
    /// SettingsList_HideSystemNamesText does the same.
    /// </summary>
    public virtual string SettingsList_SortedGroupDetail {get{ return " Sets the order of groups in the list";}}
    public virtual string SettingsList_HideSystemNames {get{ return "Hide System Names";}}
    public virtual string SettingsList_HideSystemNamesText {get{ return " Ability to hide the system name from the call screen";}}
    public virtual string SettingsList_CODECS { get {return "CODECS";} }
    public virtual string SettingsList_CODECSText { get {return "Select one or more audio codecs, if you have multiple codecs, they will be sorted by priority";} }

    /// <summary>
    /// SettingsList_KbitSec and SettingsList_KHZ are bare unit suffixes with no number or leading
    /// space.
    /// </summary>
    public virtual string SettingsList_KbitSec { get {return "kbit/s";} }
    public virtual string SettingsList_KHZ { get {return "kHz";} }


    public virtual string SettingsList_POWERSAVINGHeader { get {return "POWER SAVING";} }

    public virtual string SettingsList_LOCATIONMODE { get {return "LOCATION MODE";} }
    public virtual string SettingsList_LOCATIONMODEDETAIL { get {return "Select the desired location mode";} }

    public virtual string SettingsList_ShakeSensivityDetail { get {return "Select the level of sensibility to identify a position change. The higher the sensibility, the easier the shake detect.";} }
    /// <summary>
    /// The five sensitivity levels are declared as High, Medium, Low, VeryLow, VeryHigh, which is
    /// not their natural order. Any list that shows them in order must set the order itself.
    /// </summary>
    public virtual string SettingsList_High { get {return "High";} }
    public virtual string SettingsList_Medium { get {return "Medium";} }
    public virtual string SettingsList_Low { get {return "Low";} }
    public virtual string SettingsList_VeryLow { get {return "Very Low";} }
    public virtual string SettingsList_VeryHigh { get {return "Very High";} }


    public virtual string SettingsList_FlashDetails { get {return "Enable or disable the flashlight as an incoming message notification ";} }

    public virtual string SettingsList_Sound { get {return "Sound";} }
    public virtual string SettingsList_SoundDetail { get {return "Choose the notification mode when incoming message received";} }

    public virtual string SettingsList_VibrateDetail { get {return "Touch the screen if incoming message received";} }

    public virtual string SettingsList_ShakeDetect { get {return "Shake Detect";} }
    public virtual string SettingsList_ShakeDetectDetail { get {return "Detect position change";} }

    /// <summary>
    /// SettingsList_PreAlarmTime and SettingsList_PreAlarmEffect each have a detail sentence, kept
    /// as separate literals.
    /// </summary>
    public virtual string SettingsList_PreAlarmTime { get {return "Pre-Alarm Time";} }
    public virtual string SettingsList_PreAlarmTimeDetail { get {return "Set length of time before an ALARM is triggered";} }

    public virtual string SettingsList_PreAlarmEffect { get {return "Touch screen interactive";} }
    public virtual string SettingsList_PreAlarmEffectDetail { get {return "Enable an alert on the application screen to signal the start of an ALARM counter. Touching the screen will cancel the ALARM.";} }

    public virtual string SettingsList_Safety { get {return "Safety";} }

    /// <summary>
    /// The five InThePocket options, None, Vertical, Horizontal, Hybrid and the default, are
    /// item/detail pairs. Nothing here ties them to a setting value.
    /// </summary>
    public virtual string SettingsList_InThePocketItem { get {return "In the pocket";} }
    public virtual string SettingsList_InThePocketDetail { get {return "No shake detection";} }

    public virtual string SettingsList_InThePocketVerticalItem { get {return "In the pocket - Vertical";} }
    public virtual string SettingsList_InThePocketVerticalDetail { get {return "Shake detected only in vertical position";} }

    public virtual string SettingsList_InThePocketHorizontalItem { get {return "In the pocket - Horizontal";} }
    public virtual string SettingsList_InThePocketHorizontalDetail { get {return "Shake detected only in horizontal position";} }

    public virtual string SettingsList_InThePocketHybridItem { get {return "In the pocket - Hybrid";} }
    public virtual string SettingsList_InThePocketHybridDetail { get {return "Shake detected in both vertical and horizontal position";} }

    public virtual string SettingsList_InThePocketNoneItem { get {return "None";} }
    public virtual string SettingsList_InThePocketNoneDetail { get {return "Shake function turned-OFF";} }

    /// <summary>
    /// The push-notification entries are item/detail pairs, one literal each.
    /// </summary>
    public virtual string SettingsList_AppSystemPushItem { get {return "Application system push notification";} }
    public virtual string SettingsList_AppSystemPushItemDetail { get {return "Show notification panel with option to return to the application if the app is in background";} }

    public virtual string SettingsList_PushNotifyIPItem { get {return "Push notification IP conflict";} }
    public virtual string SettingsList_PushNotifyIPItemDetail { get {return "Duplicated IP address when the connection state is Fenrotec Offline";} }

    public virtual string SettingsList_PushNotifyDisconnectItem { get {return "Push notification disconnect";} }
    public virtual string SettingsList_PushNotifyDisconnectItemDetail { get {return "Push notification when logout occurs";} }

    /// <summary>
    /// "BACKGROUNG" is spelled that way both in the name and in the text, and callers must match
    /// the name.
    /// </summary>
    public virtual string SettingsList_BACKGROUNGMODE { get {return "BACKGROUNG MODE";} }
    /// <summary>
    /// "\\" yields a single backslash in the returned text, and "\n" a line break, so the text
    /// shows "HOME \BACK" and then continues on a new line.
    /// </summary>
    public virtual string SettingsList_BACKGROUNGMODEDetail { get {return "Select the device action after pressing the HOME \\BACK button\nApplication in Background is active, GPS provider is “Shake Detect” settings, push notification settings is defined by the system";} }
    public virtual string SettingsList_HighAccuracy { get {return "High Accuracy";} }
    public virtual string SettingsList_PowerSaving { get {return "Power Saving";} }
    public virtual string SettingsList_NOGPS { get {return "NO GPS";} }
    /// <summary>
    /// Has the same text as SettingsList_BGDestroyDetail, but the two are overridden independently.
    /// </summary>
    public virtual string SettingsList_HighAccuracyDetail { get {return "Close the application that is currently open.";} }
    public virtual string SettingsList_PowerSavingDetail { get {return "Minimize the application and go to the home app, the phone does not go to sleep";} }
    public virtual string SettingsList_NoGPSDetail { get {return "Minimize the application and go to the home app, the phone will go to sleep only upon an ALARM or group or private call";} }


    public virtual string SettingsList_ImageSizeInfo { get {return "Select the changing images size before sending.";} }
    public virtual string SettingsList_ImageQualityInfo { get {return "Select the changing images quality before sending.";} }
    public virtual string SettingsList_VideoQualityInfo { get {return "Select the changing recorded video quality before sending";} }

    public virtual string SettingsList_VideoStream { get {return "Video Stream";} }
    public virtual string SettingsList_VideoStreamDetail { get {return "Bandwidth selection in the message ";} }
    /// <summary>
    /// The LD, SD and HD info texts describe three bandwidth choices. They are separate literals
    /// with no value attached.
    /// </summary>
    public virtual string SettingsList_VideoStreamInfoLD { get {return "This option is recommended when connecting via a Mobile Broadband network with limited bandwidth";} }
    public virtual string SettingsList_VideoStreamInfoSD { get {return "This option is recommended for normal video calls";} }
    public virtual string SettingsList_VideoStreamInfoHD { get {return "This option maximizes the quality of the call, use when connected to a Wi-Fi network";} }
    public virtual string SettingsList_ContactModeLong { get {return "Contact Mode";} }
    public virtual string SettingsList_ContactModeLongDetail { get {return "Select contact mode";} }
    /// <summary>
    /// The ContactMode entries: the Long header and detail, then the PTT and Message choices, each
    /// with its own detail text.
    /// </summary>
    public virtual string SettingsList_ContactModePTT { get {return "Single Touch";} }
    public virtual string SettingsList_ContactModeMessage { get {return "Messages";} }
    public virtual string SettingsList_ContactModeLongPTTDetail { get {return "One-touch private/group PTT calls (Private Call is initiated by touching and holding the contact name)";} }
    public virtual string SettingsList_ContactModeLongMessagDetail { get {return "Initiate message to the contact";} }
    public virtual string SettingsList_MessageImageSize { get {return "Images Size";} }
    public virtual string SettingsList_MessageImageSizeDetail { get {return "Changing images size when sending a message";} }
    public virtual string SettingsList_MessageImageQuality { get {return "Images Quality";} }
    public virtual string SettingsList_MessageImageQualityDetail { get {return "Changing images quality when sending a message";} }
    public virtual string SettingsList_MessageVideoQuality { get {return "Videos Quality";} }
    public virtual string SettingsList_MessageVideoQualityDetail { get {return "Changing recorded video quality when sending a message";} }
    public virtual string SettingsList_MessageHistory {get{ return "PTT History";}}

    public virtual string SettingsList_BGAlways {get{ return "Always stay in application";}}
    public virtual string SettingsList_BGAlwaysDetail {get{ return "Minimize the application and go to the home app, the app  stays in background and user still online";}}
    public virtual string SettingsList_BGDestroy {get{ return "Completely close application";}}
    public virtual string SettingsList_BGDestroyDetail {get{ return "Close the application that is currently open.";}}
    public virtual string SettingsList_BGPause {get{ return "Save battery in stand-by";}}
    /// <summary>
    /// "\'" is a valid escape that yields a plain apostrophe, the same as writing ' directly. The
    /// doubled "SettingsList_" prefix is part of the name.
    /// </summary>
    public virtual string SettingsList_SettingsList_BGPauseDetail {get{ return "Minimize the application and go to the home app, the phone doesn\'t go to sleep, user is offline";}}

    /// <summary>
    /// The MessageLeave options from one day to device logout carry no durations in code. Any
    /// matching number of days lives outside this class.
    /// </summary>
    public virtual string SettingsList_MessageLeave_Oneday {get{ return "On the next day";}}
    public virtual string SettingsList_MessageLeave_After7days {get{ return "After 7 days";}}
    public virtual string SettingsList_MessageLeave_After30days {get{ return "After 30 days";}}
    public virtual string SettingsList_MessageLeave_Never {get { return "Don't delete";}}
    public virtual string SettingsList_MessageLeave_Unregister {get{ return "Device logout";}}
    public virtual string SettingsList_MessageLeave_Detail {get{ return "This period remains until an application has been completely uninstalled and can not be changed";}}
    /// <summary>
    /// "$product$" is a literal token in the text. It is not replaced here, so whatever shows this
    /// string has to substitute it, and an override should keep the token unchanged.
    /// </summary>
    public virtual string SettingsList_MessageLeave_Header {get{ return "Giving $product$ permission";}}
    /// <summary>
    /// Spreading the getter over several lines does not change it; it still returns one fixed
    /// literal.
    /// </summary>
    public virtual string SettingsList_MessageLeave_HeaderDetail {
        get { return "Assign full access to voice and text by granting the application all permissions"; }
     }

    #endregion
    #region dialog

    public virtual string Dialog_ShakeText { get { return "If the app is in background, GPS provider is “Shake Detect”"; } }
    public virtual string Dialog_LWText {get{ return "if the user subscribes to lone worker mode, the dispatch will see the value of the timer and the most recent coordinates, the server will send a check-in at the end of the timer";} }
    public virtual string Dialog_NoMovementsText { get { return "if the user is not show any movement and there is no reaction the ALARM would be sent automatically";} }
    /// <summary>
    /// The tokens _CH_, _CM_ and _CS_ stay literally in the returned text. Nothing here substitutes
    /// them, so an override has to keep them exactly as written for any later replacement to find
    /// them.
    /// </summary>
    public virtual string Dialog_AlarmTitle {get{ return "ALARM schedule to start in _CH_:_CM_ _CS_sec ...";} }
    /// <summary>
    /// Begins with a lowercase "if", as does Dialog_LWText and Dialog_NoMovementsText, exactly as
    /// stored.
    /// </summary>
    public virtual string Dialog_ManDownText {get{return "if the user in an upright position shakes the smartphone for a few seconds to cancel the motion alert";} }

    #endregion 

    #region PTT

    /// <summary>
    /// The PTT_ state labels are separate literals. Three of them, Talk, Connecting and Waiting,
    /// end with three periods.
    /// </summary>
    public virtual string PTT_FreeChannel { get {return "Free channel";} }
    public virtual string PTT_PrivateCall { get {return "Private Call";} }
    public virtual string PTT_GroupCall { get {return "Group Call";} }
    public virtual string PTT_Disabled { get {return "Disabled";} }
    public virtual string PTT_PTT { get {return "PTT";} }
    public virtual string PTT_Talk { get {return "Talk...";} }
    public virtual string PTT_Connecting { get {return "Connecting...";} }
    public virtual string PTT_Waiting { get {return "Waiting...";} }
    public virtual string PTT_Error { get {return "Error";} }

    public virtual string PTT_SipPhone { get {return "SIP Phone";} }
    /// <summary>
    /// PTT_Unknown has the same text as Unknown but is a separate property.
    /// </summary>
    public virtual string PTT_Unknown { get {return "Unknown";} }


    /// <summary>
    /// Text_InfoMessages and Text_PleaseEnterText sit in the PTT region only for grouping; regions
    /// have no effect on the code.
    /// </summary>
    public virtual string Text_InfoMessages { get {return "Info Messages";} }

    public virtual string Text_PleaseEnterText { get {return "Please enter text";} }

    //Volume

    public virtual string PTT_Gain { get { return "Volume"; } }
    #endregion
    #region Notification

    /// <summary>
    /// Each Notification_ text is a fixed label or sentence with no caller name or count inserted.
    /// Notification_PrivateCall has the same text as PTT_PrivateCall but is overridden separately.
    /// </summary>
    public virtual string Notification_DuplexPrivateCall { get {return "Private duplex call";} }
    public virtual string Notification_DuplexGroupCall { get {return "Duplex Group Call";} }
    public virtual string Notification_VideoPrivateCall { get {return "Video Call";} }
    public virtual string Notification_VideoGroupCall { get {return "Group Video Call";} }
    public virtual string Notification_PrivateCall { get {return "Private Call";} }
    public virtual string Notification_EndCall { get {return "Call ended";} }
    public virtual string Notification_GroupCall { get {return "Group Call";} }
    public virtual string Notification_HomeGroup { get {return "Home Group";} }
    public virtual string Notification_YouHaveANewMessage { get {return "You have a new message";} }
    public virtual string Notification_YouHaveANewTask { get {return "You have a new job";} }
    public virtual string Notification_ChangedTask { get {return "Job status changed";} }
    public virtual string Notification_ALARM { get {return "ALARM activated";} }
    public virtual string Notification_ConnectionProblem { get {return "Connection Problem";} }
    public virtual string Notification_WaitingConnection { get {return "Waiting Connection";} }
    /// <summary>
    /// Two sentences in one literal, separated by an exclamation mark, and replaced together by any
    /// override.
    /// </summary>
    public virtual string Notification_Welcome { get {return "Welcome! You are online";} }
    public virtual string Notification_LimitedFunctionality { get {return "Limited functionality";} }
    public virtual string Notification_DownloadUpload { get { return "Download Upload"; } }

    #endregion 
    #region GPSALert

    /// <summary>
    /// The "\n" splits the text into two lines and is returned raw, not converted to
    /// Environment.NewLine.
    /// </summary>
    public virtual string GPSALert_WarningSavingMode { get {return "TelviRo SOS has GPS set-up in POWER-SAVING MODE in Settings.\nGPS application process may be affected by android device's power settings.";} }

    /// <summary>
    /// "\n " is a newline followed by a space, so the second line starts with a space. The app name
    /// is written into the literal twice.
    /// </summary>
    public virtual string GPSALert_WarningGPSOffMode { get {return "TelviRo SOS has GPS Location Services turned OFF in Settings. \n TelviRo SOS cannot deliver location.";} }

    #endregion GPSALert

}
