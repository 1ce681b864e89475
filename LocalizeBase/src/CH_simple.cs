/// <summary>
/// Supplies Simplified Chinese display text by overriding string properties inherited from EN, each
/// with an expression-bodied getter that returns a fixed literal. The class declares no fields,
/// constructor or logic, so every instance returns identical text and holds no state. Code that
/// holds an EN reference to a CH_simple object reaches these literals through virtual dispatch, so
/// choosing this instance switches every overridden string at once. Any EN member not overridden
/// here keeps whatever EN returns. Because each member is an override, the C# compiler requires EN
/// to declare a virtual, abstract or override property with exactly the same name and type.
/// </summary>
public class CH_simple : EN
{
    #region Overrides of EN

    /// <summary>
    /// Every getter in this class runs on each read but only returns a constant literal, so reads
    /// are cheap and never fail. C# interns identical literals, so repeated reads give the same
    /// reference, and equal literals in different members share one instance.
    /// </summary>
    public override string Language => "语言";
    public override string DeviceInfo => "设备信息";
    public override string FileToMoviesCompleted => "文件已保存至影片文件夹";
    public override string Home => "首页";
    public override string SettingsList_VoiceRecordsItem => "语音录制大小限制";
    public override string PlayBackRecords => "播放记录";
    /// <summary>
    /// Headers and their subtitles come in pairs here: a short title such as
    /// SettingsList_PlayBackFull sits next to a matching ...Detail member with a longer
    /// explanation. When one text in a pair changes, the other usually needs to be reviewed so the
    /// title and its description still agree.
    /// </summary>
    public override string SettingsList_PlayBackFull => "完整播放记录";
    public override string SettingsList_PlayBackFullDetail => "按完整时间间隔播放历史语音记录";
    public override string SettingsList_PlayBackTrim => "按间隔剪切记录";
    public override string SettingsList_PlayBackTrimDetail => "按指定时间间隔剪切播放历史语音记录";
    /// <summary>
    /// The numeric suffix on these five names agrees with the span in each label. For example, 30
    /// pairs with a 30-second label, 60 with one minute, 120 with two minutes and 300 with five
    /// minutes. A new interval member should follow the same pattern so its name and text stay
    /// consistent.
    /// </summary>
    public override string SettingsList_PlayBackInterval30 => "最近30秒";
    public override string SettingsList_PlayBackInterval60 => "最近1分钟";
    public override string SettingsList_PlayBackInterval120 => "最近2分钟";
    public override string SettingsList_PlayBackInterval180 => "最近3分钟";
    public override string SettingsList_PlayBackInterval300 => "最近5分钟";
    /// <summary>
    /// The names in this block do not follow one pattern.
    /// SettingsList_PlayBackRecordsInterval_Detail has an underscore, while
    /// SettingsList_PlayBackRecordsIntervalItemDetail does not. Use the exact identifier when
    /// searching or overriding.
    /// </summary>
    public override string SettingsList_PlayBackRecordsInterval_Detail => "选择播放间隔";
    public override string SettingsList_PlayBackRecordsIntervalItem => "记录播放间隔";
    public override string SettingsList_PlayBackRecordsIntervalItemDetail => "播放历史语音记录的时间间隔设置";
    public override string SettingsList_PlayBackRecordsItem => "记录播放类型";
    /// <summary>
    /// This name orders its words as RecordsPlayback, while its header
    /// SettingsList_PlayBackRecordsItem uses PlayBackRecords. An override must match the EN
    /// spelling character for character, so the two cannot be aligned from this class alone.
    /// </summary>
    public override string SettingsList_RecordsPlaybackItemDetail => "选择历史语音记录的播放方式";
    public override string RingtoneChooseVideo => "视频通话铃声";
    public override string RingtoneChooseAudio => "语音通话铃声";
    /// <summary>
    /// RingtoneChooseRTT and SettingsList_RingtoneRTT are separate properties with different
    /// wording. Editing the text of one leaves the other unchanged.
    /// </summary>
    public override string RingtoneChooseRTT => "RTT铃声";
    public override string SettingsList_Ringtones => "铃声设置";
    public override string SettingsList_RingtonesText => "为双工通话和RTT选择铃声";
    public override string SettingsList_RingtoneDuplexAudio => "双工语音通话";
    public override string SettingsList_RingtoneDuplexVideo => "双工视频通话";
    public override string SettingsList_RingtoneRTT => "请求通话";
    public override string SettingsList_RingtoneDetail => "默认铃声";
    public override string LockProfile => "安全服务器数据";
    /// <summary>
    /// The literal puts corner brackets around the same term that LoneWorker returns. The two are
    /// independent literals, so changing the term in LoneWorker does not update this dialog text,
    /// and the reverse is also true.
    /// </summary>
    public override string Dialog_LWText => "签到未完成。您可以重新启动或停止「单独工作」计时以取消警报。";
    public override string DeviceLocation => "设备位置";
    public override string Sensitivity => "灵敏度";
    public override string State => "状态";
    public override string LoneWorker => "单独工作";
    public override string SetDefaultApp => "将此应用设为默认主应用";
    public override string SettingsList_VideoStreamDetail => "设置默认的视频通话质量";
    public override string SettingsList_VideoStream => "视频通话质量";
    /// <summary>
    /// The resolution figure in parentheses is part of the literal and is not computed or
    /// formatted. Changing a resolution means editing this text by hand in each of the three
    /// quality labels.
    /// </summary>
    public override string SettingsList_VideoStreamInfoLD => "低质量 (144p)";
    public override string SettingsList_VideoStreamInfoSD => "中等质量 (480p)";
    public override string SettingsList_VideoStreamInfoHD => "高质量 (720p)";
    public override string SettingsList_AUDIOVIDEO => "音频与视频";
    public override string Notification_EndCall => "通话已结束";
    public override string UserDisabled => "您的帐户已被禁用。";
    public override string Settings_SaveLogs => "保存日志";
    /// <summary>
    /// Several values, such as this one and VideoLimitedServer, hold two full sentences in one
    /// literal. Callers get the whole text as a single string, with no separator other than the
    /// sentence punctuation inside it.
    /// </summary>
    public override string VideoDontSupportUser => "您呼叫的联系人无法接收视频通话。您的通话将切换到仅音频模式。";
    public override string VideoLimitedServer => "目前正在进行的视频通话过多。请稍后再试或选择不同的通话类型。";
    public override string MissedVideoPrivateCall => "错过的私人视频通话";
    public override string VideoCallRejected => "视频通话已被拒绝";
    public override string IncomingVideoCall => "来电视频通话";
    public override string NoAnsweredPrivateVideoCall => "未接私人视频通话";
    public override string Notification_VideoGroupCall => "视频群组通话";
    public override string Notification_VideoPrivateCall => "视频私人通话";
    public override string SettingsList_EnableDisableAppVibrate => "启用/禁用按下通话按钮和其他事件的振动";
    public override string SettingsList_EnableDisableAllSound => "禁用所有内部声音";
    public override string EncryptConnection => "加密";
    /// <summary>
    /// EmptyText and EmptyRange have similar names but different, unrelated texts. Check the exact
    /// member before you reuse either one.
    /// </summary>
    public override string EmptyText => "空讯息";
    public override string SettingsList_Configuration => "配置";
    public override string Settings_ShowQRSettings => "生成带有设置的QR码";
    /// <summary>
    /// The literal ends with a space after the text, and so does Settings_ScanQrSettings. Any
    /// caller that compares, measures or concatenates the value includes that extra character.
    /// </summary>
    public override string Settings_LoadConfig => "载入配置文件 ";
    public override string Settings_LoadSettings => "从配置文件加载设置";
    public override string Settings_SaveSettings => "保存配置文件";
    public override string Settings_ScanQrSettings => "使用设置扫描二维码 ";
    public override string ScanQRSettings => "在另一台设备上扫描此二维码以加载设置.";
    public override string SettingsFileError => "错误的配置文件";
    public override string EmptyRange => "显示更多消息";
    public override string TaskStatus => "更改状态";
    public override string Original => "原始";
    public override string Expired => "过期";
    public override string SettingsList_AutoClosePTTModeAlwaysDetail => "在设备的任何状态下执行";
    public override string SettingsList_AutoClosePTTModeBGDetail => "在屏幕锁定或应用程序最小化时执行";
    public override string SettingsList_AutoClosePTTModeAlways => "总是";
    public override string SettingsList_AutoClosePTTModeBG => "在后台";
    public override string SettingsList_AutoClosePTTIntervalHeader => "自动关闭 PTT 框间隔";
    public override string SettingsList_AutoClosePTTIntervalDetaile => "选择关闭 PTT 框的时间间隔";
    public override string SettingsList_AutoClosePTTModeHeader => "自动关闭 PTT 框条件";
    public override string SettingsList_AutoClosePTTModeDetaile => "设置关闭 PTT 框的条件";
    /// <summary>
    /// The 300 KB figure is plain text inside the literal and is not derived from any value. It
    /// changes only when this string is edited.
    /// </summary>
    public override string AutoDownloadDetails => "小于300 KB的文件将自动下载。请注意，快速音频/视频消息始终会自动下载";
    public override string NoNewMessage => "这里还没有消息...";
    public override string ComressSave => "不再显示（记住选择）";
    public override string Retry => "重试";
    public override string AttachFile => "附件";
    public override string AlertTextMessage_DeleteChatMessage => "此聊天将被永久删除。";
    /// <summary>
    /// The identifier is spelled Tittle, as is ScreenOverlayTittle, and an override can only bind
    /// to a base member with exactly the same spelling. Renaming it here without renaming it in EN
    /// would stop the code from compiling, because override would find no matching member.
    /// </summary>
    public override string AlertTextMessage_DeleteChatTittle => "删除与";
    public override string RemoveChat => "删除";
    public override string FileToDownloadCompleted => "文件已保存到下载文件夹";
    public override string AutoDownload => "媒体自动下载";
    /// <summary>
    /// The four size-unit members return Latin unit letters unchanged. A separate MB member further
    /// down returns lowercase text, so SizeMB and MB are not interchangeable even though both name
    /// the same unit.
    /// </summary>
    public override string SizeGB => "GB";
    public override string SizeMB => "MB";
    public override string SizeKB => "KB";
    public override string SizeB => "B";
    public override string MessagesNotLoaded => "未加载的消息";
    public override string UnMute => "取消静音";
    public override string Chats => "聊天";
    public override string Favorites => "收藏";
    public override string Pin => "别针";
    public override string UnPin => "取消置顶";
    public override string Archive => "档案";
    public override string Unarchive => "取消归档";
    /// <summary>
    /// The C-like letter in this identifier, and in the value text, is not the Latin C. The
    /// override compiles only because EN declares the name with the same character. Typing the name
    /// with a Latin C creates a different identifier that overrides nothing.
    /// </summary>
    public override string ArchivedСhats => "存档的 Сhats";
    public override string NewGroupChat => "新建群聊";
    public override string NoResults => "没结果";
    public override string ResultsOf => "的";
    public override string Mute => "静音";
    public override string NewMessages => "未读信息";
    public override string Settings_RemapBleButtonsDetails => "选择要连接的蓝牙 SPP 或 LE 设备并根据需要重新映射按钮";
    public override string Settings_RemapBleButtons => "连接蓝牙配件";
    public override string ChangeButtonBle => "更改按钮映射";
    /// <summary>
    /// This name, like KeyСodeDialog, KeyСodeDialog2, Settings_KeyСodeButtonsDetails and
    /// Settings_KeyСodeButtons, contains the same non-Latin C-like letter. Copy the name from
    /// existing code rather than retyping it, or the override and every reference will fail to
    /// match.
    /// </summary>
    public override string KeyСodeDialogBle => "要重新映射按钮，请选择它，然后按下并释放要映射的设备按钮";
    public override string AvailableBleDevices => "可用设备";
    public override string BluetoothAccessory => "蓝牙配件";
    public override string PressNow => "现在按下";
    public override string UnknownAction => "未知操作";
    public override string BlePaired => "已配对";
    public override string BleConnecting => "正在连接...";
    public override string BleConnected => "连接的";
    public override string RemapButtonDefault => "手动重新映射按钮";
    public override string Unpair => "取消配对";
    public override string FollowTheStepsBelow => "请按照以下步骤操作：";
    /// <summary>
    /// The step numbers are part of each literal, so the order shown to the user is fixed by the
    /// text itself. Reordering these properties in source changes nothing about the numbering.
    /// </summary>
    public override string BleAccessoryText1 => "1. 将您的蓝牙配件连接到手机或开启您的蓝牙配件的广告模式.";
    public override string BleAccessoryText2 => "2. 从可用设备列表中选择您的蓝牙配件并将其连接到应用程序.";
    /// <summary>
    /// This step quotes PRESS NOW in Latin capitals, while the PressNow member returns a translated
    /// label. Because they are separate literals, the wording the step refers to is not tied to
    /// what PressNow shows.
    /// </summary>
    public override string BleAccessoryText3 => "3. 按下并释放所连接设备上的按钮，检查分配给它的操作。如果您在按下按钮时仍然看到 PRESS NOW，则您的设备不受支持.";
    /// <summary>
    /// Some values keep Latin product terms such as Push-to-talk, PTT, RTT or QoS inside the
    /// Chinese text. These are literal characters with no substitution applied.
    /// </summary>
    public override string SettingsPTTMain => "Push-to-talk 按钮";
    public override string SettingsMediaButtons => "使用有线耳机按钮作为 PTT";
    public override string SettingsMediaButtonsDetail => "按接听/结束键发射，再按一次停止发射。按前进/后退按钮更改归属频道";
    public override string SettingsOneClickMode => "Push-To-Talk 按钮操作";
    public override string SettingsOneClickModeDetail => "配置 PTT 按钮行为";
    /// <summary>
    /// Each toggle or press-and-hold option has a short label and a ...Detail description. Together
    /// with SettingsOneClickMode and its Detail, the block forms one header with two choices.
    /// </summary>
    public override string SettingsOneClickMode_One => "切换";
    public override string SettingsOneClickMode_OneDetail => "选择按一次通话，通话结束后再按一次";
    public override string SettingsOneClickMode_PressRelease => "长按按钮说话";
    public override string SettingsOneClickMode_PressReleaseDetail => "选择长按按钮直到你说完";
    public override string KeyСodeDialog => "要更改按钮键码，请选择它，然后按下并释放要映射的设备按钮";
    public override string KeyСodeDialog2 => "请注意，对于某些设备，应用程序必须在前台运行并且屏幕必须打开才能使重新映射的按钮起作用";
    public override string Settings_KeyСodeButtonsDetails => "重新映射 USB OTG、输入或移动设备按钮以执行操作";
    public override string Sent => "发送";
    public override string DTMF_Placeholder => "发送 DTMF";
    /// <summary>
    /// QueuePTT_1 and QueuePTT_2 are two separate sentences with numbered names. Whether they are
    /// shown together depends on the caller, so keep each one readable on its own.
    /// </summary>
    public override string QueuePTT_1 => "您的请求在等待处理的队列中";
    public override string QueuePTT_2 => "向其他收件人发送 RTT 将从该队列中删除您的请求.";
    public override string Queue => "队列:";
    public override string QueuedNumber => "队列号";
    public override string NotDelivered => "未送达";
    public override string PTT_Gain => "传入语音";
    /// <summary>
    /// The three quick-reply members each return one complete sentence. Each holds its own literal,
    /// so editing one reply never affects the others.
    /// </summary>
    public override string FastCanttalk => "现在不能说话。有事吗?";
    public override string FastLater => "我会打回给您.";
    public override string FastRightBack => "我会迟点打电话给您.";
    public override string CreateNew => "创建新的";
    public override string RespondWithText => "用文字回复";
    public override string NFCDisable => "按键启用 NFC";
    public override string EnableNFc => "开启 NFC";
    public override string Menu_NFC => "NFC 阅读器";
    public override string NFC_ErrorBackground => "请先把设备解锁!";
    public override string NFC_Error => "不支持的标签格式";
    public override string NFC_Succesfull => "检测到 TRBOnet 标签";
    public override string NFC_Read => "将您的设备靠近 NFC 标签";
    public override string NFC_ReadNote => "注意：当应用程序处于前台且屏幕打开时，自动扫描已启用并工作.";
    public override string SettingsList_AppthemeItem => "应用主题";
    public override string SettingsList_AppthemeDetail => "更改应用主题颜色";
    public override string SettingsList_AppthemeInfo => "选择应用主题";
    public override string SettingsList_AppthemeSystem => "系统默认";
    public override string SettingsList_AppthemeLight => "浅色";
    public override string SettingsList_AppthemeDark => "深色";
    public override string At => "在";
    public override string ConversationDetails => "对话详情";
    public override string SettingsList_RecordsItemDetail => "录音最高的记忆存储";
    public override string SettingsList_RecordSessionInfo => "设置最高的记忆存储";
    /// <summary>
    /// The suffix gives the size in megabytes, and the label turns it into text. For example, 500
    /// becomes 500 Mb, while 1000, 3000, 5000 and 10000 become 1, 3, 5 and 10 Gb. The label is
    /// plain text, so nothing converts or checks it against the suffix.
    /// </summary>
    public override string SettingsList_RecordSession500 => "500 Mb";
    public override string SettingsList_RecordSession1000 => "1 Gb";
    public override string SettingsList_RecordSession3000 => "3 Gb";
    public override string SettingsList_RecordSession5000 => "5 Gb";
    public override string SettingsList_RecordSession10000 => "10 Gb";
    public override string EnterNumber => "输入号码";
    public override string NoMatches => "不正确";
    public override string SIP_Dialer => "拨号器";
    public override string DuplexCall => "呼叫";
    public override string LoginName => "登录";
    public override string Settings_OpenSettings => "设置";
    public override string SelectContact => "选择联系人";
    public override string SettingsList_TTS => "从文字转语音的主频道名称";
    public override string SettingsList_TTSDetail => "启用/禁用 TTS 有关系统支持并有对应的语言包";
    public override string SettingsList_AutoCloseMandown => "Man Down 自动取消";
    public override string SettingsList_AutoCloseMandownDetails => "如果 Man Down 触发后设备返回正常位置； 警报将被取消.";
    public override string Menu_RecentCalls => "最近的";
    /// <summary>
    /// Only the first =&gt; on this line is C# syntax for the expression body. The arrows inside
    /// the quotes are ordinary characters in the returned path text, and TaskState_Rejected
    /// likewise ends with a literal arrow.
    /// </summary>
    public override string LocationPermitionPath => "权限 => 位置 => 允许";
    public override string AlarmButton => "紧急情况";
    public override string ChNextButton => "下个频道";
    public override string ChPrevButton => "上个频道";
    public override string PTTButton => "一键通";
    public override string Settings_KeyСodeButtons => "使用键码重新映射按钮";
    public override string SettingsList_ContactModeLongDetail => "选择一个长按动作";
    public override string IncomingCall => "来电";
    /// <summary>
    /// The notification and missed-call members in this block repeat the same terms for private and
    /// group calls. Each one is an independent literal, so changing a term means editing every
    /// member that uses it.
    /// </summary>
    public override string Notification_DuplexPrivateCall => "双程私人单呼";
    public override string Notification_DuplexGroupCall => "双程群呼";
    public override string MissedDuplexPrivateCall => "未接双程私人单呼";
    public override string NoAnsweredPrivateDuplexCall => "未应答双程私人单呼";
    public override string DuplexCallRejected => "双程单呼已被拒绝";
    public override string NoAnsweredPrivateCall => "未应答私人单呼";
    public override string DeleteRecentAllItems => "确定要永久删除这些项目吗？";
    public override string SettingsList_ContactModeLong => "长按联系方式";
    public override string SettingsList_ContactModeLongPTTDetail => "长按联系人将打开 PTT 框";
    public override string SettingsList_ContactModeLongMessagDetail => "长按联系人将打开一个消息框";
    public override string NoActioveServers => "没有服务器连接";
    public override string PrimaryServer => "主服务器";
    public override string AddProfile => "添加连接配置文件";
    public override string ServersProfile => "连接配置文件";
    public override string ProfileName => "连接配置文件名称";
    public override string UseDefaultCredentials => "使用默认凭据";
    public override string SettingsList_ConnectionLost => "连接丢失";
    public override string SettingsList_ConnectionLostDetail => "启用/禁用连接丢失";
    public override string ChangeServerPriority => "更改优先级";
    public override string AddRedundencyServer => "添加冗余服务器";
    public override string SettingsList_DisableTimeout => "禁用超时";
    public override string UnknownDuration => "持续时间未知";
    public override string Received_EmergencyCall => "已收到警报！";
    public override string Received_CallAlert => "已收到通话请求！";
    public override string Duration => "期间";
    public override string ShowDetails => "细节";
    public override string MissedPrivateCall => "未接私人单呼";
    public override string MissedRTT => "未接到通话请求";
    public override string DeleteRecentItem => "确定要永久删除此项目吗？";
    public override string AlarmRejected => "紧急呼叫已被拒绝！";
    public override string CallAlertRejected => "通话请求已被拒绝";
    public override string UserName => "用户名字";
    public override string AddServer => "增添服务器";
    public override string Location => "允许在后台访问此设备位置";
    /// <summary>
    /// This explanation runs to one long literal with commas inside it. It contains no placeholder,
    /// so the caller receives it exactly as written.
    /// </summary>
    public override string LocationPermition => "在紧急情况下, 当应用程序关闭或未使用时,我们的应用程序会继续收集位置数据以启用安全功能比如 Man Down, No Movement和位置跟踪";
    public override string SettingsList_Qos => "QoS";
    public override string SettingsList_QosDetail => "启用/禁用 QoS";
    public override string SettingsList_MessageLeave_Detail => "设置条件删除历史";
    public override string SettingsList_MessageLeave_After30days => "30天后";
    public override string SettingsList_MessageLeave_After7days => "7天后";
    /// <summary>
    /// The five history-retention choices share the SettingsList_MessageLeave_ prefix with their
    /// header and detail members. Only the labels live here, and no retention period is computed in
    /// this class.
    /// </summary>
    public override string SettingsList_MessageLeave_Never => "绝不";
    public override string SettingsList_MessageLeave_Oneday => "1天后";
    public override string SettingsList_MessageLeave_Unregister => "在应用程序关闭时";
    public override string SettingsList_MessageLeave_Header => "删除历史";
    public override string SettingsList_MessageLeave_HeaderDetail => "所有消息和附件都将从您的设备中永久删除";
    public override string SettingsList_SortedGroup => "固定主页和活动频道";
    public override string SettingsList_SortedGroupDetail => "首先显示主频道和活动频道";
    public override string NoInternet => "没有网络连接.";
    public override string GroupSizeLimited => "文件大小超过允许的限制";
    public override string MB => "mb";
    public override string ScreenOverlay => "对于正确的操作，这个应用程序需要权限来绘制其他应用程序。您可以在应用设置中授予它们.";
    public override string ScreenOverlayTittle => "需要许可";
    public override string Register_SighIn => "登入";
    public override string Register_NewUser => "新用户注册";
    public override string Register_Or => "或者";
    public override string Register_PhoneNumber => "电话号码";
    public override string SignInDifferent => "以其他用户身份登录";
    public override string AlertMessage_CouldNotResilveHost => "无法解析主机";
    public override string UpdateMessage_UpdateAvailable => "可用更新";
    public override string UpdateMessage_Skip => "跳过";
    public override string UpdateMessage_Update => "更新";
    public override string UpdateMessage_UpdateAvailableMessage => "应用程序有新版本，请点击下方更新至最新版本.";
    public override string Shake => "摇动";
    public override string ManDown => "受伤倒地";
    public override string SettingsList_VeryHigh => "很高";
    public override string SettingsList_VeryLow => "非常低";
    public override string SettingsList_ShakeDetect => "震动检测";
    public override string SettingsList_ShakeDetectDetail => "设置震动灵敏度以发送警报";
    public override string SettingsList_PreAlarmEffect => "预警效果";
    public override string SettingsList_PreAlarmEffectDetail => "选择声音和视觉预警效果";
    public override string SettingsList_PreAlarmTime => "预警时间间隔";
    public override string SettingsList_PreAlarmTimeDetail => "选择预警时间间隔";
    public override string SettingsList_Sound => "声音";
    public override string SettingsList_SoundDetail => "启用/禁用声音";
    public override string SettingsList_VibrateDetail => "启用/禁用振动";
    public override string SettingsList_FlashDetails => "启用/禁用闪光灯闪烁";
    public override string SettingsList_High => "高";
    public override string SettingsList_Medium => "中等";
    public override string SettingsList_Low => "低";
    public override string SettingsList_ShakeSensivityDetail => "设置抖动灵敏度";
    public override string Seconds => "秒";
    public override string SettingsList_SetTimeinterval => "设置时间间隔";
    public override string SettingsList_Safety => "安全";
    public override string Menu_Shake => "震动启用警报";
    public override string Dialog_ShakeText => "看起来你已经震动您的设备！如果没有，您可以取消警报";
    public override string AddServerByQR => "扫描二维码";
    public override string QRServersError => "错误的二维码";
    public override string Print => "打印";
    public override string ScanQR => "在其他设备上扫描此二维码以连接服务器.";
    public override string Dialog_NoMovementsText => "看起来你已经停止移动了！如果没有，您可以取消警报";
    public override string Dialog_ManDownText => "看来你摔倒了！如果没有，您可以取消警报";
    public override string Dialog_AlarmTitle => "之后会触发警报";
    public override string Menu_ManDown => "受伤倒地检测";
    public override string Menu_NoMovements => "没有移动";
    public override string SettingsList_InThePocketItem => "随身携带在口袋中";
    public override string SettingsList_InThePocketDetail => "该设备必须放在上身口袋中";
    public override string SettingsList_InThePocketHorizontalItem => "水平放置";
    public override string SettingsList_InThePocketHorizontalDetail => "该设备水平放置在口袋中";
    public override string SettingsList_InThePocketVerticalItem => "垂直放置";
    public override string SettingsList_InThePocketVerticalDetail => "该设备垂直放置在口袋中";
    public override string SettingsList_InThePocketHybridItem => "方向不重要";
    public override string SettingsList_InThePocketHybridDetail => "该装置可以在口袋中垂直或水平定向。这可能会导致灵敏度下降";
    public override string SettingsList_InThePocketNoneItem => "不曾用过";
    public override string SettingsList_InThePocketNoneDetail => "不用于跌倒检测。这可能会导致灵敏度下降";
    public override string SettingsList_NightMode => "夜间模式";
    public override string SettingsList_NightModeText => "使用深色配色方案";
    public override string EventBLE => "长按动作";
    /// <summary>
    /// The \n escape adds one line-feed character at the end of the text. For example, this value
    /// has five Han characters plus the line feed, so its Length is 6. FirstAID, ReportIncident,
    /// Police and Firefighters also end with \n, while Emergency does not.
    /// </summary>
    public override string CheckInTimer => "计时器签到\n";
    public override string Emergency => "紧急情况";
    public override string FirstAID => "急救\n";
    public override string ReportIncident => "事故报告\n";
    public override string Police => "警察\n";
    public override string Firefighters => "消防队\n";
    public override string Server => "服务器";
    public override string ServerName => "服务器名称";
    public override string GetServers => "获取服务器";
    public override string GetServersError => "错误的客户 ID";
    public override string ClientID => "客户 ID";
    /// <summary>
    /// On, Off, Yes, No and Ok return Latin text unchanged, so code that shows or compares them
    /// gets the same characters as plain ASCII words.
    /// </summary>
    public override string On => "On";
    public override string Off => "Off";
    public override string Stop => "停";
    public override string Min => "min";
    public override string TurnOnLocationServices => "在设置中打开定位服务以确定您当前的位置";
    public override string Unknown => "未知";
    public override string Hour => "小时";
    public override string Sec => "秒";
    public override string Email => "邮件";
    public override string Alert => "警报";
    public override string Call => "GSM 呼叫";
    public override string CLOSE => "关闭";
    public override string Back => "后退";
    public override string ADD => "添加";
    public override string Text_PleaseEnterText => "请输入文字";
    public override string QuickMessages => "快速消息";
    public override string Cancel => "取消";
    public override string Map_OpenPttMessage => "您确定要打开PTT对讲机窗口吗";
    public override string Map_Anotation_Radios => "对讲机:";
    /// <summary>
    /// Each \" escape puts one plain double-quote character into the string. The quoted option
    /// names stay in Latin text inside the Chinese sentence, and GPSALert_WarningSavingMode uses
    /// the same escaping.
    /// </summary>
    public override string GPSALert_WarningGPSOffMode => "在 POWER SAVING 应用设置中，如果选择了\"No location and GPS\"在定位模式 ；而 location（GPS）却已打开。请到设备设置更改.";
    public override string GPSALert_WarningSavingMode => "在 POWER SAVING 应用程序设置中，如果选择了\"Power saving\"在定位模式，而\"High accuracy\"却在定位模式的话。请到设备设置更改.";
    public override string MaximumNumberOfSimultaneousVoice => "已超过最大同时语音连接数";
    public override string MicOff => "麦克风 Off";
    public override string CamOff => "摄像机 Off";
    public override string TurnOnCamInSettings => "在设置中打开摄像设置以允许使用摄像机";
    public override string TurnOnMicrophoneInSettings => "在设置中打开麦克风设置以允许使用麦克风";
    public override string Settings => "设置";
    public override string LocationServicesOff => "定位服务关闭";
    public override string Notification_WaitingConnection => "等待连接";
    public override string iBeaconBluetoothDisable => "按启用蓝牙";
    public override string iBeaconLocationDisable => "按启用定位服务";
    public override string iBeaconLocationPermisiion => "按下以允许 TRBOnet Mobile 访问此设备的位置";
    public override string SearchBeacon => "搜索信标";
    public override string BeaconDefautName => "无名字";
    /// <summary>
    /// Notification_ConnectionProblem and Service_ConnectionProblem return identical text. Because
    /// they are separate members, changing one does not change the other.
    /// </summary>
    public override string Notification_ConnectionProblem => "连接问题";
    /// <summary>
    /// Notification_PrivateCall and PTT_PrivateCall return the same text, and so do
    /// Notification_GroupCall and PTT_GroupCall. Keep them in step by hand if the wording changes.
    /// </summary>
    public override string Notification_PrivateCall => "私人呼叫";
    public override string Notification_GroupCall => "群呼";
    public override string Notification_HomeGroup => "Home 组";
    public override string Notification_ChangedTask => "任务已更改";
    public override string Notification_YouHaveANewMessage => "你有新消息";
    public override string Notification_YouHaveANewTask => "你有新任务";
    /// <summary>
    /// Notify_CallAlert and Alarm_CallAlert return identical literals. C# interning makes them the
    /// same string instance at run time, but they are still edited separately in source.
    /// </summary>
    public override string Notify_CallAlert => "请求谈话";
    public override string Notification_ALARM => "警报";
    public override string Notification_Welcome => "欢迎!";
    public override string Notification_DownloadUpload => "文件传输";
    public override string Notification_LimitedFunctionality => "功能有限";
    public override string Service_ConnectionProblem => "连接问题";
    public override string PTT_FreeChannel => "免费频道";
    public override string PTT_PrivateCall => "私人呼叫";
    public override string PTT_GroupCall => "群呼";
    public override string PTT_Disabled => "已禁用";
    public override string PTT_PTT => "PTT";
    public override string PTT_Waiting => "等待...";
    public override string PTT_Talk => "讲话";
    public override string PTT_Connecting => "连接...";
    public override string PTT_Error => "错误";
    public override string PTT_Unknown => "未知";
    public override string PTT_SipPhone => "SIP 电话";
    public override string Text_InfoMessages => "信息消息";
    public override string SettingsList_LogDiagnostic => "系统信息消息";
    public override string SettingsList_LogDiagnosticDetaile => "在日志中启用/禁用系统信息消息";
    public override string SettingsList_LogMessageRecv => "传入消息";
    public override string SettingsList_LogMessageRecvDetaile => "在日志中启用/禁用传入消息";
    public override string SettingsList_LogMessageSend => "传出消息";
    public override string SettingsList_LogMessageSendDetaile => "在日志中启用/禁用传出消息";
    public override string SettingsList_LogError => "错误信息";
    public override string SettingsList_LogErrorDetaile => "在日志中启用/禁用收到的错误消息";
    public override string SettingsList_HardweareVolume => "使用音量按钮作为一键通";
    public override string SettingsList_HardweareVolumeDetaile => "笔记！多媒体音量将在 PTT 框中自动更改为固定值";
    public override string SettingsList_HardwearExternal => "处理外部 PTT 按钮";
    public override string SettingsList_HardwearExternalDetaile => "启用/禁用外部一键通按钮的处理";
    /// <summary>
    /// SettingsList_Language is a different member from Language at the top of the class. It
    /// returns its own short label for this language choice, so neither value is derived from the
    /// other.
    /// </summary>
    public override string SettingsList_Language => "简体";
    public override string SettingsList_LanguageText => "选择应用程序语言";
    public override string SettingsList_AUDIO => "语音";
    public override string SettingsList_TalkPermitTone => "通话许可音";
    public override string SettingsList_UseBluetoothHeadset => "蓝牙耳机";
    public override string SettingsList_EnableDisableBluetoothHeadset => "启用/禁用蓝牙耳机";
    public override string SettingsList_EnableDisabletalkPermitTone => "启用/禁用通话许可音";
    public override string SettingsList_IncomingTalkTone => "来电通话音";
    public override string SettingsList_EnableDisableIncomingTalkTone => "启用/禁用传入通话音";
    /// <summary>
    /// Part of this literal is English text placed directly in front of the Chinese, with no
    /// separator between them. It is returned as one string.
    /// </summary>
    public override string SettingsList_OutgoingTransmissionTone => "Outgoing Transmission End Tone传输结束音";
    public override string SettingsList_EnableDisableOutgoingTransmissionTone => "启用/禁用传输结束音";
    public override string SettingsList_NOTIFICATIONS => "通知";
    public override string SettingsList_LOCATIONMAPS => "位置和地图";
    public override string SettingsList_APPEARANCE => "外形";
    public override string SettingsList_FlashBlinking => "闪光灯闪烁";
    public override string SettingsList_EnableDisableFlashBlinking => "在警报和请求通话时启用/禁用闪光灯闪烁";
    public override string SettingsList_Vibrate => "振动";
    public override string SettingsList_SilentMode => "静音模式";
    public override string SettingsList_JobStatusConfirmation => "作业状态确认";
    public override string SettingsList_ShowJobStatusUpdateConfirmations => "显示作业状态更新确认";
    public override string SettingsList_MAPTYPE => "地图类型";
    public override string SettingsList_SetsTheTypeOfMapTilesToDisplay => "设置要显示地图图块类型";
    public override string SettingsList_Hybrid => "混合";
    public override string SettingsList_Terrain => "地形";
    public override string SettingsList_TerrainText => "根据地形信息显示物理地图";
    public override string SettingsList_NormalText => "显示默认的路线图视图";
    public override string SettingsList_Normal => "路线图";
    public override string SettingsList_GroupPTTNotification => "信息敬阅";
    public override string SettingsList_GroupPTTNotificationDetail => "在界面中启用/禁用信息敬阅";
    public override string SettingsList_Satellite => "卫星";
    public override string SettingsList_SatelliteTextGoogle => "显示 Google 地球卫星图像";
    public override string SettingsList_HybridTextGoogle => "显示普通视图和卫星视图的混合";
    public override string SettingsList_FILTERS => "过滤器";
    public override string SettingsList_FILTERSText => "选择要应用的音频过滤器";
    public override string SettingsList_AEC => "AEC";
    public override string SettingsList_AECText => "音频滤波器声学回声消除";
    public override string SettingsList_VAD => "VAD";
    public override string SettingsList_VADText => "音频过滤器语音活动检测";
    public override string SettingsList_ANS => "ANS";
    public override string SettingsList_ANSText => "音频噪声抑制";
    public override string SettingsList_AGC => "AGC";
    public override string SettingsList_AGCText => "自动增益控制";
    public override string SettingsList_CNG => "CNG";
    public override string SettingsList_CNGText => "舒适噪音发生器";
    public override string SettingsList_KeepScreenON => "保持屏幕开启";
    public override string SettingsList_KeepScreenONText => "防止屏幕入睡";
    public override string SettingsList_BrightnessSaving => "屏幕亮度";
    public override string SettingsList_BrightnessSavingDETAIL => "降低屏幕亮度以节省电量";
    public override string SettingsList_UnlockScreenPTT => "用 PTT 呼叫唤醒";
    public override string SettingsList_UnlockScreenPTTDETAIL => "在当 PTT 呼叫时, 可选择此选项打开屏幕";
    public override string SettingsList_UnlockScreenAlarm => "可紧急呼叫或请求通话來唤醒";
    public override string SettingsList_UnlockScreenAlarmDETAIL => "当在请求通话或紧急呼叫时, 可选择此选项打开屏幕";
    public override string SettingsList_ShowOnLockScreen => "在锁定屏幕上显示";
    public override string SettingsList_ShowOnLockScreenDETAIL => "选择此选项可让应用程序显示在锁定屏幕上";
    public override string SettingsList_HideSystemNames => "隐藏系统名称";
    public override string SettingsList_HideSystemNamesText => "在组列表中隐藏系统名称";
    /// <summary>
    /// CODECS, AEC, VAD, ANS, AGC and CNG return Latin abbreviations unchanged. Only their ...Text
    /// members carry Chinese descriptions.
    /// </summary>
    public override string SettingsList_CODECS => "CODECS";
    public override string SettingsList_CODECSText => "选择要支持的音频编解码器";
    public override string SettingsList_KbitSec => "kbit/s";
    public override string SettingsList_KHZ => "KHZ";
    public override string SettingsList_NOGPS => "没有位置和 GPS";
    public override string SettingsList_PowerSaving => "节省电量";
    public override string SettingsList_LOCATIONMODE => "定位精度";
    public override string SettingsList_LOCATIONMODEDETAIL => "定位模式";
    public override string SettingsList_HighAccuracy => "高准确率";
    public override string SettingsList_NoGPSDetail => "位置检测已禁用";
    public override string SettingsList_PowerSavingDetail => "使用 Wi-Fi 和移动网络来估计您的位置";
    public override string SettingsList_POWERSAVINGHeader => "节省电量";
    public override string SettingsList_HighAccuracyDetail => "使用 GPS、Wi-Fi 和移动网络来估计您的位置";
    public override string SettingsList_MessageHistory => "消息";
    public override string SettingsList_ContactModePTT => "PTT 对讲机框";
    public override string SettingsList_ContactModeMessage => "消息框";
    public override string SettingsList_ImageQualityInfo => "设置压缩图像质量";
    public override string SettingsList_VideoQualityInfo => "设置压缩的最大视频大小";
    public override string SettingsList_ImageSizeInfo => "设置压缩的最大图像尺寸";
    public override string SettingsList_MessageImageSize => "图片大小";
    public override string SettingsList_MessageImageSizeDetail => "附加图像的最大尺寸";
    public override string SettingsList_MessageImageQuality => "画面质量";
    public override string SettingsList_MessageImageQualityDetail => "附加图像的质量";
    public override string SettingsList_MessageVideoQuality => "视频尺寸";
    public override string SettingsList_MessageVideoQualityDetail => "附加视频的质量";
    public override string SettingsList_PushNotifyIPItem => "显示连接参数";
    public override string SettingsList_PushNotifyIPItemDetail => "显示 Sip ID、服务器 IP 和服务器端口";
    public override string SettingsList_AppSystemPushItem => "APP系统推送";
    public override string SettingsList_AppSystemPushItemDetail => "更改应用系统推送设置";
    /// <summary>
    /// SettingsList_PushNotifyDisconnectItem and its Detail member return the same literal, so the
    /// header and subtitle show identical text.
    /// </summary>
    public override string SettingsList_PushNotifyDisconnectItem => "显示断开连接按钮";
    public override string SettingsList_PushNotifyDisconnectItemDetail => "显示断开连接按钮";
    public override string SettingsList_BACKGROUNGMODE => "背景模式";
    public override string SettingsList_BACKGROUNGMODEDetail => "后台服务工作类型";
    public override string SettingsList_BGAlways => "全职工作";
    public override string SettingsList_BGAlwaysDetail => "该服务不断工作，直到您选择断开连接";
    /// <summary>
    /// The background-mode header members, such as BGDestroy and BGPause, hold full sentences,
    /// while their Detail members restate the behaviour. Both of each pair are plain literals.
    /// </summary>
    public override string SettingsList_BGDestroy => "当正在运行的应用程序被关闭时,该服务将停止";
    public override string SettingsList_BGDestroyDetail => "当运行的应用程序从列表中删除时，该服务将停止";
    public override string SettingsList_BGPause => "当最小化时,该将停止";
    public override string SettingsList_SettingsList_BGPauseDetail => "当应用程序最小化时,该服务将停止";
    public override string GPS_ErrorTitle => "GPS 警告!";
    public override string GPS_ErrorMessage => "找不到您的 GPS 位置。请检查您设备上的 Google Play 服务.";
    public override string Alarm_EmergencyCall => "紧急电话";
    public override string Alarm_CallAlert => "请求谈话";
    public override string Text_Me => "我";
    public override string Text_Today => "今天";
    public override string Text_WaitingUpload => "上传待处理...";
    public override string Text_WaitingDownload => "下载待定...";
    public override string Text_RegisterData => "注册资料";
    public override string Text_Uploaded => "已上传";
    public override string Text_Uploading => "上传...";
    public override string Text_ImageCompession => "是否要将附加图像压缩为 JPEG 格式?";
    public override string Text_NotExists => "不存在";
    public override string Text_Downloaded => "已下载";
    public override string Text_Downloading => "下载...";
    public override string Text_MessageAborted => "文件传输中止";
    public override string Text_Delivered => "已发送";
    public override string Text_MessageFailureCreateFile => "创建文件输出时出错";
    public override string Text_Send => "发送";
    public override string Text_MessageFailure => "失败";
    public override string Text_NewMessage => "新消息";
    public override string Text_NewMessageUnavailable => "无法获得答案";
    public override string MapFilters_RadioONGPSON => "对讲机：ON，GPS：ON";
    public override string MapFilters_RadioONGPSOFF => "对讲机: ON, GPS: OFF";
    public override string MapFilters_RadioOFF => "对讲机: OFF";
    public override string MapFilters_RadioALARM => "对讲机: 警报";
    public override string MapFilters_RadioBEACON => "对讲机: 信标";
    public override string MapFilters_BEACON => "信标";
    /// <summary>
    /// The returned text ends with an arrow made of ordinary characters, and the literal has no
    /// placeholder. Any value that follows it would have to be appended by the caller.
    /// </summary>
    public override string TaskState_Rejected => "被拒绝=>";
    public override string Task_Received => "已收到:";
    public override string Task_Deadline => "最后期限:";
    public override string Task_TextDeadline => "未指定";
    public override string Task_SorryThisActionIsUnavailable => "对不起;此操作不可用";
    public override string Task_PleaseTryLater => "请稍后再试.";
    public override string Task_PleaseContactYourTRBOnetAdministrator => "请联系您的 TRBOnet 管理员.";
    public override string Task_AreyouSureYouWantToUpdateTheJobStatus => "您确定要更新工作状态吗?";
    public override string Task_AreYouSureYouWantToDeleteTheJob => "您确定要删除作业吗?";
    public override string AlertMessage_CurrentMobileClientIsNotCompatibleWithThisTRBOnetServerVersion => "当前移动客户端与此 TRBOnet 服务器版本不兼容.";
    public override string AlertMessage_PleaseContactYourNetworkAdministrator => "请联系您的网络管理员.";
    public override string AlertMessage_PleaseCheckTRBOnetConf => "请检查 TRBOnet 配置.";
    public override string AlertMessage_YourPasswordIsIncorrect => "您的密码不正确.";
    public override string AlertMessage_ServiceUnavailable => "暂停服务.";
    public override string AlertMessage_PleaseCheckYouConnectionSettings => "请检查您的连接设置.";
    public override string AlertMessage_603 => "拒绝.";
    public override string AlertMessage_UnableToConnectToTheServer => "无法连接到服务器";
    public override string AlertMessage_PleaseEnterAPort => "请输入端口!";
    public override string AlertMessage_IncorrectPort => "端口不正确!";
    public override string AlertMessage_PleaseEnterYourSIPID => "请输入您的 SIP ID!";
    public override string AlertMessage_PleaseEnterYourEmail => "请输入您的电话号码或邮箱！";
    public override string AlertMessage_PleaseEnterAServerAddress => "请输入服务器地址!";
    public override string AlarmMessage_SendAlarmMessage => "发送报警信息!";
    public override string AlarmMessage_SendCallAlert => "发送请求交谈?";
    public override string AlarmMessage_OpenMessage => "您的传输将被终止!";
    public override string AlarmMessage_AreYouSure => "你确定吗?";
    public override string AlertMessage_Yes => "Yes";
    public override string AlertMessage_No => "No";
    public override string AlarmMessage_AlarmHasBeenDelivered => "已发出警报!";
    public override string AlarmMessage_NotBeingDelivered => "未发出警报!";
    public override string AlertMessage_MakeCallFailure => "拨打电话失败";
    public override string AlertMessage_MakeCallFailureIPV6ApiNo23 => "现在您已连接到 ipv6 网络。您的 Android 版本不支持语音通话";
    public override string AlarmMessage_CallAlertHasBeenDelivered => "通话请求已送达!";
    public override string AlarmMessage_CallAlertNotBeingDelivered => "通话请求未送达!";
    public override string PTTUnavailableAtTheMoment => "PTT Box 暂时不可用";
    public override string Text_ChooseContact => "选择收件人";
    public override string Text_TextMessage => "短信";
    public override string TextMessage_RadioIsTurnedOffOrUnobtainable => "对讲机已关闭或无法获得";
    public override string TextMessage_UnitNotFound => "未找到单位";
    public override string AlertTextMessage_TheSubscriberAlarm => "错过警报";
    public override string AlertTextMessage_AreYouSureYouWantToDeleteIps => "你确定要删除这个项目吗?";
    public override string AlertTextMessage_Delete => "删除";
    /// <summary>
    /// Service_Establishing and Login_EstablishingConn return identical text, and each ends with
    /// three ASCII dots rather than a single ellipsis character.
    /// </summary>
    public override string Service_Establishing => "建立连接...";
    public override string Service_ConnectedGPSOn => "与 GPS 连接";
    public override string Service_ConnectedBeaconOn => "与信标连接";
    public override string Service_ConnectedWithoutLocation => "无位置连接";
    /// <summary>
    /// EnabledBluetooth and EnableBluetooth have different names but return the same literal.
    /// </summary>
    public override string EnabledBluetooth => "启用蓝牙";
    public override string EnableBluetooth => "启用蓝牙";
    public override string GroupIncomingCall => "群呼:";
    public override string Login_IPaddresOrHost => "IP 地址或主机名";
    public override string Login_Version => "版本";
    public override string Login_Port => "端口";
    public override string Login_FirstVoIpPort => "第一个 VoIP 端口";
    public override string Login_Password => "密码";
    public override string Login_Connect => "连接";
    public override string Login_EstablishingConn => "建立连接...";
    public override string Login_DisconnectServer => "与服务器断开连接...";
    public override string TrboWarning => "为了正确操作； TRBOnet 服务器版本必须为 5.2.5 及更高版本.";
    public override string Login_CancelConn => "连接被取消...";
    /// <summary>
    /// Login_Cancel and Cancel return the same literal. Likewise, Settings, Menu_Settings and
    /// Settings_OpenSettings all return one shared word.
    /// </summary>
    public override string Login_Cancel => "取消";
    public override string Notify_Alarm => "紧急呼叫";
    public override string Notify_DisconnectApp => "断开";
    public override string Radio_Radios => "对讲机";
    public override string Radio_TalkGroups => "谈话小组";
    public override string Radio_Dispatchers => "调度员";
    public override string Ok => "Ok";
    public override string Reset => "重启";
    public override string Menu_Online => "在线";
    public override string Menu_Offline => "离线";
    public override string Menu_Radio => "联系";
    public override string Menu_Jobs => "工作";
    public override string Menu_Maps => "地图";
    public override string Menu_Text => "短信";
    public override string Menu_Logs => "日志";
    public override string Menu_Beacons => "信标";
    public override string BeaconsRange => "范围内的信标";
    public override string SettingsList_Logs => "日志";
    public override string Settings_SendLogs => "发送日志";
    public override string Menu_Settings => "设置";
    public override string Menu_About => "关于";
    public override string Menu_Disconnect => "断开";
    public override string Menu_DontDist => "请勿打扰";
    public override string Camera => "摄像机";
    public override string ChooseFiles => "文件";
    public override string ChoosePhoto => "图片";
    public override string ChooseGallery => "画廊";
    public override string ChooseVideo => "视频";
    public override string Jobs_CurrentJob => "目前的工作";
    public override string Jobs_JobsLob => "工作日志";
    public override string Maps_Filter => "筛选";
    public override string IPsLabelInfo => "连接管理器";
    public override string GoBack => "再次按下以最小化";
    /// <summary>
    /// The count of five appears only inside this text. Nothing in this class enforces or reads it,
    /// so changing the text does not change any limit.
    /// </summary>
    public override string ChooseFileLimited => "糟糕...您只能附加 5 个文件.";
    public override string Notify_More => "更多的";
    public override string About_Version => "版本";
    public override string Search => "搜索";
    /// <summary>
    /// The last override in the region. New members follow the same one-line expression-bodied
    /// pattern, and each still needs a matching virtual, abstract or override member on EN.
    /// </summary>
    public override string Setting_YouMustSelectAtLeastOneCodec => "您必须至少选择一种编解码器!";
    #endregion
}
