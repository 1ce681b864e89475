#pragma warning disable 1591

namespace GartaRo
{
	public partial class Resource
	{
		public partial class Animation
		{
			public const int RotateCornerAnimation = 0x7f01001b;
			public const int animslide_in_left = 0x7f01001c;
			public const int animslide_out_right = 0x7f01001d;
			public const int fadein = 0x7f01001e;
			public const int fadeout = 0x7f01001f;
			public const int image_fadein = 0x7f010020;
			public const int image_fadeout = 0x7f010021;
			public const int rotate = 0x7f010022;
			public const int slide_fade_in = 0x7f010023;
			public const int slide_fade_out = 0x7f010024;
			public const int slide_up_anim = 0x7f010025;
			public const int slide_up_anim_from = 0x7f010026;
			public const int trans_left_in = 0x7f010027;
			public const int trans_left_out = 0x7f010028;
			public const int zoom_back_in = 0x7f010029;
			public const int zoom_back_out = 0x7f01002a;
		}

		public partial class Color
		{
			public const int PrinorenAlarm = 0x7f050056;
			public const int PrinorenInformation = 0x7f050057;
			public const int PrinorenWarning = 0x7f050058;
			public const int alarm_Color = 0x7f050059;
			public const int blackColor = 0x7f05005a;
			public const int colorForColoization1 = 0x7f05005b;
			public const int colorForColoration4 = 0x7f05005c;
			public const int colorGreenCircle = 0x7f05005d;
			public const int colorLightSelectTabsMenu = 0x7f05005e;
			public const int colorTabBackground = 0x7f05005f;
			public const int colorTabBackground2 = 0x7f050060;
			public const int coloryellowB = 0x7f050061;
			public const int darkBlue = 0x7f050062;
			public const int defaulttab_text_2_holo_light = 0x7f050063;
			public const int defaulttab_text_holo_light = 0x7f050064;
			public const int gray_3 = 0x7f050065;
			public const int text1 = 0x7f050066;
			public const int toolBarBack = 0x7f050067;
		}

		public partial class Drawable
		{
			public const int Location = 0x7f07061f;
			public const int LocationOff = 0x7f070620;
			public const int UserPasswordDisable = 0x7f070621;
			public const int UserPasswordEnable = 0x7f070622;
			public const int bt_connecting = 0x7f070623;
			public const int bt_off = 0x7f070624;
			public const int bt_on = 0x7f070625;
			public const int btn_trans_color_red = 0x7f070626;
			public const int btn_trans_white = 0x7f070627;
			public const int circle_dark_green = 0x7f070628;
			public const int circle_gray = 0x7f070629;
			public const int circle_hard = 0x7f07062a;
			public const int circle_orange = 0x7f07062b;
			public const int circle_red = 0x7f07062c;
			public const int connected = 0x7f07062d;
			public const int connected_night = 0x7f07062e;
			public const int connecting = 0x7f07062f;
			public const int connecting_night = 0x7f070630;
			public const int disconnected = 0x7f070631;
			public const int disconnected_night = 0x7f070632;
			public const int edit_connect_dark = 0x7f070633;
			public const int edit_connect_light = 0x7f070634;
			public const int edit_control = 0x7f070635;
			public const int edit_control_night = 0x7f070636;
			public const int eye_hide = 0x7f070637;
			public const int ico_mandown_red = 0x7f070638;
			public const int ico_mandown_white = 0x7f070639;
			public const int ico_no_movements_red = 0x7f07063a;
			public const int ico_no_movements_white = 0x7f07063b;
			public const int ico_password_hide = 0x7f07063c;
			public const int ico_password_show = 0x7f07063d;
			public const int ico_qra = 0x7f07063e;
			public const int ico_shake_red = 0x7f07063f;
			public const int ico_shake_white = 0x7f070640;
			public const int imageButton_WP_Replace = 0x7f070641;
			public const int imagebutton_block = 0x7f070642;
			public const int imagebutton_chat_2 = 0x7f070643;
			public const int imagebutton_exit2 = 0x7f070644;
			public const int imagebutton_fx = 0x7f070645;
			public const int imagebutton_missed = 0x7f070646;
			public const int imagebutton_options = 0x7f070647;
			public const int imagebutton_start = 0x7f070648;
			public const int imap = 0x7f070649;
			public const int new_redudancy_action_dark = 0x7f07064a;
			public const int new_redudancy_action_light = 0x7f07064b;
			public const int new_redudancy_dark = 0x7f07064c;
			public const int new_redudancy_light = 0x7f07064d;
			public const int rounded_solid_dialog = 0x7f07064e;
			public const int rounded_solid_dialog_night = 0x7f07064f;
			public const int share_qr_dark = 0x7f070650;
			public const int share_qr_light = 0x7f070651;
		}

		public partial class Id
		{
			public const int Alarm_Delete = 0x7f080808;
			public const int Alarm_Main = 0x7f080809;
			public const int AnimationIcoImageView = 0x7f08080a;
			public const int AnimationIconImageView = 0x7f08080b;
			public const int BackImageView = 0x7f08080c;
			public const int BlackBgView = 0x7f08080d;
			public const int BtnBluetooth = 0x7f08080e;
			public const int BtnBluetoothImage = 0x7f08080f;
			public const int BtnEmergency = 0x7f080810;
			public const int BtnExit = 0x7f080811;
			public const int BtnFire = 0x7f080812;
			public const int BtnFirstAid = 0x7f080813;
			public const int BtnLWClose = 0x7f080814;
			public const int BtnLWCloseText = 0x7f080815;
			public const int BtnLWGoText = 0x7f080816;
			public const int BtnLWReset = 0x7f080817;
			public const int BtnLocation = 0x7f080818;
			public const int BtnManDown = 0x7f080819;
			public const int BtnNoMovements = 0x7f08081a;
			public const int BtnPolice = 0x7f08081b;
			public const int BtnReport = 0x7f08081c;
			public const int BtnSettings = 0x7f08081d;
			public const int BtnShake = 0x7f08081e;
			public const int CancelButton = 0x7f08081f;
			public const int Center_1 = 0x7f080820;
			public const int Center_2 = 0x7f080821;
			public const int ChannelDown = 0x7f080822;
			public const int ChannelDownText = 0x7f080823;
			public const int ChannelDown_Delete = 0x7f080824;
			public const int ChannelDown_KeyCode = 0x7f080825;
			public const int ChannelDown_Main = 0x7f080826;
			public const int ChannelUp = 0x7f080827;
			public const int ChannelUpText = 0x7f080828;
			public const int ChannelUp_Delete = 0x7f080829;
			public const int ChannelUp_KeyCode = 0x7f08082a;
			public const int ChannelUp_Main = 0x7f08082b;
			public const int CheckInTimerLabel = 0x7f08082c;
			public const int CloseLabel = 0x7f08082d;
			public const int Controlls = 0x7f08082e;
			public const int Emergancy = 0x7f08082f;
			public const int EmergancyLabel = 0x7f080830;
			public const int EmergencyProgressBar = 0x7f080831;
			public const int Empty_Center_1_Layout = 0x7f080832;
			public const int Empty_Center_2_Layout = 0x7f080833;
			public const int Empty_NoMovements = 0x7f080834;
			public const int Empty_Shake = 0x7f080835;
			public const int EncryptConnectionIco = 0x7f080836;
			public const int EncryptConnectionLabel = 0x7f080837;
			public const int EncryptConnectionView = 0x7f080838;
			public const int EstablishingConnectionLabel = 0x7f080839;
			public const int EstablishingConnectionTextView = 0x7f08083a;
			public const int FireLabel = 0x7f08083b;
			public const int FirefightersProgressBar = 0x7f08083c;
			public const int FirstAidLabel = 0x7f08083d;
			public const int FirstAidProgressBar = 0x7f08083e;
			public const int FrameLW = 0x7f08083f;
			public const int IcoMandown = 0x7f080840;
			public const int IcoNoMovements = 0x7f080841;
			public const int IcoShake = 0x7f080842;
			public const int Info_Checkbox = 0x7f080843;
			public const int LW_CloseReset = 0x7f080844;
			public const int LW_GO = 0x7f080845;
			public const int LabelLW = 0x7f080846;
			public const int LabelTimer = 0x7f080847;
			public const int LayoutHeader = 0x7f080848;
			public const int LayoutLocation = 0x7f080849;
			public const int LoadingEmergancy = 0x7f08084a;
			public const int LoadingFire = 0x7f08084b;
			public const int LoadingFirstAid = 0x7f08084c;
			public const int LoadingLW = 0x7f08084d;
			public const int LoadingPTT = 0x7f08084e;
			public const int LoadingPolice = 0x7f08084f;
			public const int LoadingReport = 0x7f080850;
			public const int LoadingView = 0x7f080851;
			public const int LocationImage = 0x7f080852;
			public const int LocationLabel = 0x7f080853;
			public const int Login_OR = 0x7f080854;
			public const int Login_SignIn = 0x7f080855;
			public const int MainDetail = 0x7f080856;
			public const int ManualButton = 0x7f080857;
			public const int NewSignIn = 0x7f080858;
			public const int NewUserButton = 0x7f080859;
			public const int NextLW = 0x7f08085a;
			public const int PTTLabel = 0x7f08085b;
			public const int PTTProgressBar = 0x7f08085c;
			public const int PoliceLabel = 0x7f08085d;
			public const int PoliceProgressBar = 0x7f08085e;
			public const int PrewLW = 0x7f08085f;
			public const int Ptt = 0x7f080860;
			public const int Ptt_Delete = 0x7f080861;
			public const int Ptt_KeyCode = 0x7f080862;
			public const int Ptt_Main = 0x7f080863;
			public const int Ptt_Text = 0x7f080864;
			public const int QRButton = 0x7f080865;
			public const int QRIco = 0x7f080866;
			public const int RTT_Delete = 0x7f080867;
			public const int RTT_Main = 0x7f080868;
			public const int ReportLabel = 0x7f080869;
			public const int ResetLabel = 0x7f08086a;
			public const int Rtt = 0x7f08086b;
			public const int RttText = 0x7f08086c;
			public const int ScanQRButton = 0x7f08086d;
			public const int SipTextField = 0x7f08086e;
			public const int StartLabel = 0x7f08086f;
			public const int TextMain = 0x7f080870;
			public const int TextMandown = 0x7f080871;
			public const int TextNoMovements = 0x7f080872;
			public const int TextSettings = 0x7f080873;
			public const int TextShake = 0x7f080874;
			public const int TopLayoutPanel = 0x7f080875;
			public const int VersionTextView = 0x7f080876;
			public const int activateInputField = 0x7f080877;
			public const int activateInputHint = 0x7f080878;
			public const int backImageView = 0x7f080879;
			public const int battery = 0x7f08087a;
			public const int battery_value = 0x7f08087b;
			public const int btnOk = 0x7f08087c;
			public const int checkBoxItem = 0x7f08087d;
			public const int content2 = 0x7f08087e;
			public const int downButton = 0x7f08087f;
			public const int editButton = 0x7f080880;
			public const int editText1 = 0x7f080881;
			public const int frameLayoutItem = 0x7f080882;
			public const int hidePass = 0x7f080883;
			public const int hidePassIco = 0x7f080884;
			public const int imageViewItemHeader = 0x7f080885;
			public const int imageViewLanguageItem = 0x7f080886;
			public const int imageViewManDownOff = 0x7f080887;
			public const int imageViewManDownOn = 0x7f080888;
			public const int imageViewSettingslItem = 0x7f080889;
			public const int imageViewShake = 0x7f08088a;
			public const int inputEditTextField = 0x7f08088b;
			public const int itemBlackBgFrameLayout = 0x7f08088c;
			public const int iv_barcode = 0x7f08088d;
			public const int labelAccount = 0x7f08088e;
			public const int labelIp = 0x7f08088f;
			public const int labelIpOrHost = 0x7f080890;
			public const int labelProfileName = 0x7f080891;
			public const int labelServer = 0x7f080892;
			public const int labelServerName = 0x7f080893;
			public const int labelSipId = 0x7f080894;
			public const int labelSipOrIp = 0x7f080895;
			public const int label_Password = 0x7f080896;
			public const int label_profileName = 0x7f080897;
			public const int label_status_1 = 0x7f080898;
			public const int labelpassword = 0x7f080899;
			public const int layout_connectionMng_actieve = 0x7f08089a;
			public const int layout_port = 0x7f08089b;
			public const int listElements = 0x7f08089c;
			public const int listView = 0x7f08089d;
			public const int logoin = 0x7f08089e;
			public const int name = 0x7f08089f;
			public const int nameProfile = 0x7f0808a0;
			public const int opneProfileQR = 0x7f0808a1;
			public const int panelLayout = 0x7f0808a2;
			public const int password = 0x7f0808a3;
			public const int photoView = 0x7f0808a4;
			public const int port = 0x7f0808a5;
			public const int port_ico = 0x7f0808a6;
			public const int priorityButon = 0x7f0808a7;
			public const int profileIp = 0x7f0808a8;
			public const int qrImageView = 0x7f0808a9;
			public const int radioButtonElement = 0x7f0808aa;
			public const int redudancyImageView = 0x7f0808ab;
			public const int registerActivateActivateButton = 0x7f0808ac;
			public const int registerActivateBackButton = 0x7f0808ad;
			public const int registerActivateButtonPanel2 = 0x7f0808ae;
			public const int registerActivateCall = 0x7f0808af;
			public const int registerActivateResend = 0x7f0808b0;
			public const int registerActivateTextActivated = 0x7f0808b1;
			public const int registerActivateTextActivatedInfo = 0x7f0808b2;
			public const int registerManualEmailButton = 0x7f0808b3;
			public const int registerManualPhoneButton = 0x7f0808b4;
			public const int registerManualQRButton = 0x7f0808b5;
			public const int registerManualQRIco = 0x7f0808b6;
			public const int registerManualRegisteredButton = 0x7f0808b7;
			public const int registerManualScanQRButton = 0x7f0808b8;
			public const int registerManualServerName = 0x7f0808b9;
			public const int registerSignInText = 0x7f0808ba;
			public const int registerTextRegistration = 0x7f0808bb;
			public const int right_edge_pic = 0x7f0808bc;
			public const int searchIpTextView = 0x7f0808bd;
			public const int server = 0x7f0808be;
			public const int signInIpOrHostAddress = 0x7f0808bf;
			public const int spinnerButtonDelete = 0x7f0808c0;
			public const int spinnerButtonQr = 0x7f0808c1;
			public const int spinnerItemName = 0x7f0808c2;
			public const int spinnerTextItem = 0x7f0808c3;
			public const int textView12 = 0x7f0808c4;
			public const int textViewDetail = 0x7f0808c5;
			public const int textViewElement = 0x7f0808c6;
			public const int textViewLabelHeader = 0x7f0808c7;
			public const int text_connectionMngAddress = 0x7f0808c8;
			public const int text_connectionMngName = 0x7f0808c9;
			public const int text_connectionMngTitle = 0x7f0808ca;
			public const int textinput = 0x7f0808cb;
			public const int textor = 0x7f0808cc;
			public const int textverification = 0x7f0808cd;
			public const int textverificationinfo = 0x7f0808ce;
			public const int tv_barcode = 0x7f0808cf;
			public const int tv_content = 0x7f0808d0;
			public const int upButton = 0x7f0808d1;
			public const int user = 0x7f0808d2;
			public const int viewColorFgSetting = 0x7f0808d3;
		}

		public partial class Layout
		{
			public const int BlueToothDeviceItem = 0x7f0b003f;
			public const int ConnectionManagerItem = 0x7f0b0040;
			public const int IpServersLayout = 0x7f0b0041;
			public const int KeyCodeActivityLayout = 0x7f0b0042;
			public const int Login = 0x7f0b0043;
			public const int MainLayout = 0x7f0b0044;
			public const int ManDownWidget = 0x7f0b0045;
			public const int SpinnerItemTextView = 0x7f0b0046;
			public const int activity_load_old = 0x7f0b0047;
			public const int alert_add_profiles = 0x7f0b0048;
			public const int alert_add_server = 0x7f0b0049;
			public const int alert_get_address = 0x7f0b004a;
			public const int alertqrcode_layout = 0x7f0b004b;
			public const int qrscanner = 0x7f0b004c;
			public const int register_activate = 0x7f0b004d;
			public const int register_manual = 0x7f0b004e;
			public const int registerphonemail = 0x7f0b004f;
			public const int registerstart = 0x7f0b0050;
			public const int send_report = 0x7f0b0051;
			public const int view_alert_addprofile = 0x7f0b0052;
			public const int winSettings = 0x7f0b0053;
			public const int winSettingsCell = 0x7f0b0054;
		}

		public partial class Mipmap
		{
			public const int ic_notification_app = 0x7f0d0011;
		}

		public partial class Style
		{
			public const int AlarmDialogTheme = 0x7f110017;
			public const int AlertDialogCustom = 0x7f110018;
			public const int AlertDialogTheme = 0x7f110019;
			public const int AlertDialogThemeLightFull = 0x7f11001a;
			public const int DialogTheme = 0x7f11001b;
			public const int MaterialDialogTheme = 0x7f11001c;
			public const int MyThemeLoading = 0x7f11001d;
			public const int dialogRedStyle = 0x7f11001e;
		}
	}
}
#pragma warning restore 1591
