#pragma warning disable 1591

namespace GartaRo {
	
	
	public partial class Resource {
		
		public partial class Drawable
		{
			
			public const int abc_ab_share_pack_mtrl_alpha = 2131165303;
			
			public const int abc_action_bar_item_background_material = 2131165304;
			
			public const int abc_btn_borderless_material = 2131165305;
			
			public const int abc_btn_check_material = 2131165306;
			
			public const int abc_btn_check_material_anim = 2131165307;
			
			public const int abc_btn_check_to_on_mtrl_000 = 2131165308;
			
			public const int abc_btn_check_to_on_mtrl_015 = 2131165309;
			
			public const int abc_btn_colored_material = 2131165310;
			
			public const int abc_btn_default_mtrl_shape = 2131165311;
			
			public const int abc_btn_radio_material = 2131165312;
			
			public const int abc_btn_radio_material_anim = 2131165313;
			
			public const int abc_btn_radio_to_on_mtrl_000 = 2131165314;
			
			public const int abc_btn_radio_to_on_mtrl_015 = 2131165315;
			
			public const int abc_btn_switch_to_on_mtrl_00001 = 2131165316;
			
			public const int abc_btn_switch_to_on_mtrl_00012 = 2131165317;
			
			public const int abc_cab_background_internal_bg = 2131165318;
			
			public const int abc_cab_background_top_material = 2131165319;
			
			public const int abc_cab_background_top_mtrl_alpha = 2131165320;
			
			public const int abc_control_background_material = 2131165321;
			
			public const int abc_dialog_material_background = 2131165322;
			
			public const int abc_edit_text_material = 2131165323;
			
			public const int abc_ic_ab_back_material = 2131165324;
			
			public const int abc_ic_arrow_drop_right_black_24dp = 2131165325;
			
			public const int abc_ic_clear_material = 2131165326;
			
			public const int abc_ic_commit_search_api_mtrl_alpha = 2131165327;
			
			public const int abc_ic_go_search_api_material = 2131165328;
			
			public const int abc_ic_menu_copy_mtrl_am_alpha = 2131165329;
			
			public const int abc_ic_menu_cut_mtrl_alpha = 2131165330;
			
			public const int abc_ic_menu_overflow_material = 2131165331;
			
			public const int abc_ic_menu_paste_mtrl_am_alpha = 2131165332;
			
			public const int abc_ic_menu_selectall_mtrl_alpha = 2131165333;
			
			public const int abc_ic_menu_share_mtrl_alpha = 2131165334;
			
			public const int abc_ic_search_api_material = 2131165335;
			
			public const int abc_ic_voice_search_api_material = 2131165336;
			
			public const int abc_item_background_holo_dark = 2131165337;
			
			public const int abc_item_background_holo_light = 2131165338;
			
			public const int abc_list_divider_material = 2131165339;
			
			public const int abc_list_divider_mtrl_alpha = 2131165340;
			
			public const int abc_list_focused_holo = 2131165341;
			
			public const int abc_list_longpressed_holo = 2131165342;
			
			public const int abc_list_pressed_holo_dark = 2131165343;
			
			public const int abc_list_pressed_holo_light = 2131165344;
			
			public const int abc_list_selector_background_transition_holo_dark = 2131165345;
			
			public const int abc_list_selector_background_transition_holo_light = 2131165346;
			
			public const int abc_list_selector_disabled_holo_dark = 2131165347;
			
			public const int abc_list_selector_disabled_holo_light = 2131165348;
			
			public const int abc_list_selector_holo_dark = 2131165349;
			
			public const int abc_list_selector_holo_light = 2131165350;
			
			public const int abc_menu_hardkey_panel_mtrl_mult = 2131165351;
			
			public const int abc_popup_background_mtrl_mult = 2131165352;
			
			public const int abc_ratingbar_indicator_material = 2131165353;
			
			public const int abc_ratingbar_material = 2131165354;
			
			public const int abc_ratingbar_small_material = 2131165355;
			
			public const int abc_scrubber_control_off_mtrl_alpha = 2131165356;
			
			public const int abc_scrubber_control_to_pressed_mtrl_000 = 2131165357;
			
			public const int abc_scrubber_control_to_pressed_mtrl_005 = 2131165358;
			
			public const int abc_scrubber_primary_mtrl_alpha = 2131165359;
			
			public const int abc_scrubber_track_mtrl_alpha = 2131165360;
			
			public const int abc_seekbar_thumb_material = 2131165361;
			
			public const int abc_seekbar_tick_mark_material = 2131165362;
			
			public const int abc_seekbar_track_material = 2131165363;
			
			public const int abc_spinner_mtrl_am_alpha = 2131165364;
			
			public const int abc_spinner_textfield_background_material = 2131165365;
			
			public const int abc_star_black_48dp = 2131165366;
			
			public const int abc_star_half_black_48dp = 2131165367;
			
			public const int abc_switch_thumb_material = 2131165368;
			
			public const int abc_switch_track_mtrl_alpha = 2131165369;
			
			public const int abc_tab_indicator_material = 2131165370;
			
			public const int abc_tab_indicator_mtrl_alpha = 2131165371;
			
			public const int abc_textfield_activated_mtrl_alpha = 2131165376;
			
			public const int abc_textfield_default_mtrl_alpha = 2131165377;
			
			public const int abc_textfield_search_activated_mtrl_alpha = 2131165378;
			
			public const int abc_textfield_search_default_mtrl_alpha = 2131165379;
			
			public const int abc_textfield_search_material = 2131165380;
			
			public const int abc_text_cursor_material = 2131165372;
			
			public const int abc_text_select_handle_left_mtrl = 2131165373;
			
			public const int abc_text_select_handle_middle_mtrl = 2131165374;
			
			public const int abc_text_select_handle_right_mtrl = 2131165375;
			
			public const int abc_vector_test = 2131165381;
			
			public const int alarm = 2131165382;
			
			public const int alarmnight_alarm_bg_left = 2131165394;
			
			public const int alarmnight_alarm_bg_right = 2131165395;
			
			public const int alarmnight_alarm_button_green_1 = 2131165396;
			
			public const int alarmnight_alarm_button_green_2 = 2131165397;
			
			public const int alarmnight_alarm_button_green_disabled_1 = 2131165398;
			
			public const int alarmnight_alarm_button_green_lighting = 2131165399;
			
			public const int alarmnight_alarm_button_red_1 = 2131165400;
			
			public const int alarmnight_alarm_button_red_2 = 2131165401;
			
			public const int alarmnight_alarm_button_red_disabled_1 = 2131165402;
			
			public const int alarmnight_alarm_button_red_lighting = 2131165403;
			
			public const int alarm_alarm_bg_blue = 2131165383;
			
			public const int alarm_alarm_bg_left = 2131165384;
			
			public const int alarm_alarm_bg_right = 2131165385;
			
			public const int alarm_alarm_button_green_1 = 2131165386;
			
			public const int alarm_alarm_button_green_2 = 2131165387;
			
			public const int alarm_alarm_button_green_disabled_1 = 2131165388;
			
			public const int alarm_alarm_button_green_lighting = 2131165389;
			
			public const int alarm_alarm_button_red_1 = 2131165390;
			
			public const int alarm_alarm_button_red_2 = 2131165391;
			
			public const int alarm_alarm_button_red_disabled_1 = 2131165392;
			
			public const int alarm_alarm_button_red_lighting = 2131165393;
			
			public const int animate_subscribe = 2131165404;
			
			public const int animation_waiting_1 = 2131165405;
			
			public const int animation_waiting_2 = 2131165406;
			
			public const int animation_waiting_3 = 2131165407;
			
			public const int animation_waiting_4 = 2131165408;
			
			public const int animation_waiting_5 = 2131165409;
			
			public const int arrow = 2131165410;
			
			public const int arrow_down = 2131165411;
			
			public const int arrow_free = 2131165412;
			
			public const int arrow_free_expand = 2131165413;
			
			public const int arrow_free_expand_night = 2131165414;
			
			public const int arrow_free_night = 2131165415;
			
			public const int arrow_night = 2131165416;
			
			public const int arrow_night_down = 2131165417;
			
			public const int arrow_night_up = 2131165418;
			
			public const int arrow_up = 2131165419;
			
			public const int avd_hide_password = 2131165420;
			
			public const int avd_show_password = 2131165421;
			
			public const int back2 = 2131165422;
			
			public const int background_selector = 2131165423;
			
			public const int bar_archive = 2131165424;
			
			public const int bar_archive_label = 2131165425;
			
			public const int bar_arrow_down = 2131165426;
			
			public const int bar_arrow_up = 2131165427;
			
			public const int bar_bubble = 2131165428;
			
			public const int bar_check_timer = 2131165429;
			
			public const int bar_close = 2131165430;
			
			public const int bar_copy = 2131165431;
			
			public const int bar_download = 2131165432;
			
			public const int bar_edit = 2131165433;
			
			public const int bar_ellipsis = 2131165434;
			
			public const int bar_forward = 2131165435;
			
			public const int bar_icons_delete = 2131165436;
			
			public const int bar_icons_filter = 2131165437;
			
			public const int bar_icons_filter_blue = 2131165438;
			
			public const int bar_icons_filter_edit = 2131165439;
			
			public const int bar_icons_filter_green = 2131165440;
			
			public const int bar_icons_mail = 2131165441;
			
			public const int bar_icons_plus = 2131165442;
			
			public const int bar_icons_ptt = 2131165443;
			
			public const int bar_icons_search = 2131165444;
			
			public const int bar_last = 2131165445;
			
			public const int bar_mute = 2131165446;
			
			public const int bar_phone = 2131165447;
			
			public const int bar_pin = 2131165448;
			
			public const int bar_radioloader2 = 2131165449;
			
			public const int bar_reply = 2131165450;
			
			public const int bar_sip = 2131165451;
			
			public const int bar_sip_keyboard = 2131165452;
			
			public const int bar_unarchive = 2131165453;
			
			public const int bar_unmute = 2131165454;
			
			public const int bar_unpin = 2131165455;
			
			public const int bar_video = 2131165456;
			
			public const int bar_video_off = 2131165457;
			
			public const int bell = 2131165458;
			
			public const int bgalarm_bar = 2131165459;
			
			public const int bgalarm_bar_night = 2131165460;
			
			public const int bgcallqueued_bar = 2131165461;
			
			public const int bgcallqueued_bar_night = 2131165462;
			
			public const int btn_checkbox_checked_mtrl = 2131165463;
			
			public const int btn_checkbox_checked_to_unchecked_mtrl_animation = 2131165464;
			
			public const int btn_checkbox_unchecked_mtrl = 2131165465;
			
			public const int btn_checkbox_unchecked_to_checked_mtrl_animation = 2131165466;
			
			public const int btn_radio_off_mtrl = 2131165467;
			
			public const int btn_radio_off_to_on_mtrl_animation = 2131165468;
			
			public const int btn_radio_on_mtrl = 2131165469;
			
			public const int btn_radio_on_to_off_mtrl_animation = 2131165470;
			
			public const int bubble_blue = 2131165471;
			
			public const int bubble_blue_night = 2131165472;
			
			public const int bubble_gray = 2131165473;
			
			public const int bubble_gray_night = 2131165474;
			
			public const int bubble_receive = 2131165475;
			
			public const int bubble_receive_night = 2131165476;
			
			public const int bubble_send = 2131165477;
			
			public const int bubble_send_night = 2131165478;
			
			public const int buttonCall = 2131165500;
			
			public const int buttonKeyb = 2131165501;
			
			public const int buttonKeyb_night = 2131165502;
			
			public const int buttonVideoCall = 2131165503;
			
			public const int button_backgroung_circle = 2131165479;
			
			public const int button_call_default = 2131165480;
			
			public const int button_call_pressed = 2131165481;
			
			public const int button_circle_gray = 2131165482;
			
			public const int button_circle_transparent = 2131165483;
			
			public const int button_green = 2131165484;
			
			public const int button_orange = 2131165485;
			
			public const int button_red = 2131165486;
			
			public const int button_redDark = 2131165487;
			
			public const int button_sea = 2131165488;
			
			public const int button_send = 2131165489;
			
			public const int button_send_disabled = 2131165490;
			
			public const int button_send_disabled_night = 2131165491;
			
			public const int button_settings = 2131165492;
			
			public const int button_video_default = 2131165493;
			
			public const int button_video_pressed = 2131165494;
			
			public const int button_voicerecording = 2131165495;
			
			public const int button_voicerecording_disabled = 2131165496;
			
			public const int button_voicerecording_disabled_night = 2131165497;
			
			public const int button_voicerecording_red = 2131165498;
			
			public const int button_whiteGray = 2131165499;
			
			public const int camera = 2131165504;
			
			public const int camera_mode_rectangle_gray = 2131165505;
			
			public const int camera_mode_rectangle_white = 2131165506;
			
			public const int camera_wt = 2131165507;
			
			public const int chatvideo_balance = 2131165549;
			
			public const int chatvideo_camera = 2131165550;
			
			public const int chatvideo_end_call = 2131165551;
			
			public const int chatvideo_flip = 2131165552;
			
			public const int chatvideo_flip_back = 2131165553;
			
			public const int chatvideo_hd = 2131165554;
			
			public const int chatvideo_ld = 2131165555;
			
			public const int chatvideo_maximize = 2131165556;
			
			public const int chatvideo_microphone = 2131165557;
			
			public const int chatvideo_microphone_off = 2131165558;
			
			public const int chatvideo_minimize = 2131165559;
			
			public const int chatvideo_rec = 2131165560;
			
			public const int chatvideo_rec_bg = 2131165561;
			
			public const int chatvideo_rec_iconstop = 2131165562;
			
			public const int chatvideo_rec_stop_1 = 2131165563;
			
			public const int chatvideo_sd = 2131165564;
			
			public const int chatvideo_speaker = 2131165565;
			
			public const int chatvideo_speaker_soft = 2131165566;
			
			public const int chatvideo_video = 2131165567;
			
			public const int chatvideo_video_mute = 2131165568;
			
			public const int chatvideo_video_off = 2131165569;
			
			public const int chat_archive = 2131165508;
			
			public const int chat_archive_night = 2131165509;
			
			public const int chat_attach = 2131165510;
			
			public const int chat_attach_light = 2131165511;
			
			public const int chat_cancel_download = 2131165512;
			
			public const int chat_checked_contact = 2131165513;
			
			public const int chat_checked_contact_ok = 2131165514;
			
			public const int chat_close = 2131165515;
			
			public const int chat_delete = 2131165516;
			
			public const int chat_delete_night = 2131165517;
			
			public const int chat_download = 2131165518;
			
			public const int chat_file = 2131165519;
			
			public const int chat_group = 2131165520;
			
			public const int chat_group_night = 2131165521;
			
			public const int chat_insert_video = 2131165522;
			
			public const int chat_insert_video_night = 2131165523;
			
			public const int chat_mute = 2131165524;
			
			public const int chat_mute_2 = 2131165525;
			
			public const int chat_mute_2_night = 2131165526;
			
			public const int chat_mute_night = 2131165527;
			
			public const int chat_newmessage = 2131165528;
			
			public const int chat_newmessage_small = 2131165529;
			
			public const int chat_nofile = 2131165530;
			
			public const int chat_pause = 2131165531;
			
			public const int chat_pin = 2131165532;
			
			public const int chat_pin_night = 2131165533;
			
			public const int chat_play = 2131165534;
			
			public const int chat_processing = 2131165535;
			
			public const int chat_ptt = 2131165536;
			
			public const int chat_reload = 2131165537;
			
			public const int chat_reply = 2131165538;
			
			public const int chat_reply_night = 2131165539;
			
			public const int chat_send_file = 2131165540;
			
			public const int chat_sip = 2131165541;
			
			public const int chat_sound = 2131165542;
			
			public const int chat_sound_night = 2131165543;
			
			public const int chat_stop = 2131165544;
			
			public const int chat_unarchive = 2131165545;
			
			public const int chat_unarchive_night = 2131165546;
			
			public const int chat_unpin = 2131165547;
			
			public const int chat_unpin_night = 2131165548;
			
			public const int check_delivered = 2131165570;
			
			public const int check_delivered_night = 2131165571;
			
			public const int check_read = 2131165572;
			
			public const int check_read_night = 2131165573;
			
			public const int check_send = 2131165574;
			
			public const int check_send_night = 2131165575;
			
			public const int check_timer_light = 2131165576;
			
			public const int check_timer_night = 2131165577;
			
			public const int circle = 2131165578;
			
			public const int close_receive = 2131165579;
			
			public const int close_send = 2131165580;
			
			public const int common_full_open_on_phone = 2131165581;
			
			public const int common_google_signin_btn_icon_dark = 2131165582;
			
			public const int common_google_signin_btn_icon_dark_focused = 2131165583;
			
			public const int common_google_signin_btn_icon_dark_normal = 2131165584;
			
			public const int common_google_signin_btn_icon_dark_normal_background = 2131165585;
			
			public const int common_google_signin_btn_icon_disabled = 2131165586;
			
			public const int common_google_signin_btn_icon_light = 2131165587;
			
			public const int common_google_signin_btn_icon_light_focused = 2131165588;
			
			public const int common_google_signin_btn_icon_light_normal = 2131165589;
			
			public const int common_google_signin_btn_icon_light_normal_background = 2131165590;
			
			public const int common_google_signin_btn_text_dark = 2131165591;
			
			public const int common_google_signin_btn_text_dark_focused = 2131165592;
			
			public const int common_google_signin_btn_text_dark_normal = 2131165593;
			
			public const int common_google_signin_btn_text_dark_normal_background = 2131165594;
			
			public const int common_google_signin_btn_text_disabled = 2131165595;
			
			public const int common_google_signin_btn_text_light = 2131165596;
			
			public const int common_google_signin_btn_text_light_focused = 2131165597;
			
			public const int common_google_signin_btn_text_light_normal = 2131165598;
			
			public const int common_google_signin_btn_text_light_normal_background = 2131165599;
			
			public const int delete2 = 2131165600;
			
			public const int delete3 = 2131165601;
			
			public const int delete3x = 2131165602;
			
			public const int delete_a = 2131165603;
			
			public const int delete_a_night = 2131165604;
			
			public const int delete_b = 2131165605;
			
			public const int delete_b_night = 2131165606;
			
			public const int design_fab_background = 2131165607;
			
			public const int design_ic_visibility = 2131165608;
			
			public const int design_ic_visibility_off = 2131165609;
			
			public const int design_password_eye = 2131165610;
			
			public const int design_snackbar_background = 2131165611;
			
			public const int dialogBg_rounded = 2131165612;
			
			public const int dialogBg_rounded_Light = 2131165613;
			
			public const int dialogDTMF = 2131165614;
			
			public const int dialogDTMFinput = 2131165616;
			
			public const int dialogDTMFinput_Light = 2131165617;
			
			public const int dialogDTMF_light = 2131165615;
			
			public const int dialogTop_light = 2131165618;
			
			public const int dialogTop_night = 2131165619;
			
			public const int dispatcher = 2131165620;
			
			public const int donotdisturb_selected = 2131165623;
			
			public const int down = 2131165624;
			
			public const int downloadCloud = 2131165626;
			
			public const int download_receive = 2131165625;
			
			public const int do_not_disturb = 2131165621;
			
			public const int do_not_disturb_night = 2131165622;
			
			public const int duplex = 2131165627;
			
			public const int duplex_wt = 2131165628;
			
			public const int edit = 2131165629;
			
			public const int edit_profile = 2131165630;
			
			public const int edit_profile_wt = 2131165631;
			
			public const int edit_warning = 2131165632;
			
			public const int edit_warning_wt = 2131165633;
			
			public const int edit_wt = 2131165634;
			
			public const int empty = 2131165635;
			
			public const int erase = 2131165636;
			
			public const int erase_light = 2131165637;
			
			public const int erase_night = 2131165638;
			
			public const int fastscroll_selector = 2131165639;
			
			public const int fastscroll_style = 2131165640;
			
			public const int fastscroll_thumb_material = 2131165641;
			
			public const int favourite = 2131165642;
			
			public const int favourites = 2131165644;
			
			public const int favourites_wt = 2131165645;
			
			public const int favourites_yellow = 2131165646;
			
			public const int favourite_wt = 2131165643;
			
			public const int file_close_gray = 2131165647;
			
			public const int file_close_red = 2131165648;
			
			public const int file_selected = 2131165649;
			
			public const int filter3x = 2131165650;
			
			public const int flash_auto_white = 2131165651;
			
			public const int flash_off_white = 2131165652;
			
			public const int flash_on_white = 2131165653;
			
			public const int focus_auto_black = 2131165654;
			
			public const int focus_auto_white = 2131165655;
			
			public const int focus_circle_transparent = 2131165656;
			
			public const int focus_circle_white = 2131165657;
			
			public const int focus_edof_black = 2131165658;
			
			public const int focus_edof_white = 2131165659;
			
			public const int focus_macro_black = 2131165660;
			
			public const int focus_macro_white = 2131165661;
			
			public const int googleg_disabled_color_18 = 2131165662;
			
			public const int googleg_standard_color_18 = 2131165663;
			
			public const int gradient_bg = 2131165664;
			
			public const int gradient_bg_night = 2131165665;
			
			public const int gradient_splash = 2131165666;
			
			public const int gradient_splash_night = 2131165667;
			
			public const int group = 2131165668;
			
			public const int group_1 = 2131165669;
			
			public const int home_activ = 2131165670;
			
			public const int home_connecting = 2131165671;
			
			public const int home_listen = 2131165672;
			
			public const int home_passiv = 2131165673;
			
			public const int home_rotate = 2131165674;
			
			public const int ibeacon_excellent = 2131165675;
			
			public const int ibeacon_fair = 2131165676;
			
			public const int ibeacon_good = 2131165677;
			
			public const int ibeacon_map = 2131165678;
			
			public const int ibeacon_map2 = 2131165679;
			
			public const int ibeacon_weak = 2131165680;
			
			public const int Icon = 2131165921;
			
			public const int icon_26def16488cd4488863aae85ebceaf11 = 2131165922;
			
			public const int icon_2765c4921a83443c82fa25268d59706a = 2131165923;
			
			public const int icon_27c8749a5cad48e0a738a235b42b1e5e = 2131165924;
			
			public const int icon_33f93f9d1cff4f41a253b182c9d72591 = 2131165925;
			
			public const int icon_40678c36dd0b4fa5a441761b1404ab50 = 2131165926;
			
			public const int icon_4c4a157bd2c248d7bc5249c4769c1f5c = 2131165927;
			
			public const int icon_516092a7e5e54ccc8e0906d12a679130 = 2131165928;
			
			public const int icon_5af3b181249c443291ab77a8079b67c2 = 2131165929;
			
			public const int icon_612583aeffdc499ab1993b1318f68185 = 2131165930;
			
			public const int icon_6944a14247a84481918cebc1c5896011 = 2131165931;
			
			public const int icon_6c159d5c9c9945d68e9a55b8717278bd = 2131165932;
			
			public const int icon_71ce7d3428df45cc846e8e6cbe328974 = 2131165933;
			
			public const int icon_7a8bcafa7f4b4bd7a74bf1e844b1a2f7 = 2131165934;
			
			public const int icon_7b497eedb298454fa9a5aee100788c8c = 2131165935;
			
			public const int icon_7faf3cf31aa240ff8d350a55a37dcdec = 2131165936;
			
			public const int icon_88aa0049b11a4e398b7b29c046349cb2 = 2131165937;
			
			public const int icon_89d4786393d14a4eb403bb93ee31017a = 2131165938;
			
			public const int icon_97f8f7e16e2a467b90a59d36cf909625 = 2131165939;
			
			public const int icon_9c6fa4cdea1d4ebfb6907625640afd65 = 2131165940;
			
			public const int icon_a16897d4f0284842804968cef5d1059a = 2131165941;
			
			public const int icon_a6126adba79f450086342579b2ddb57c = 2131165942;
			
			public const int icon_arrow_down_b_128 = 2131165943;
			
			public const int icon_b194680c227b432eb876538d4eaecbbd = 2131165944;
			
			public const int icon_b2e20e0199de49c8a3231b2e45b28671 = 2131165945;
			
			public const int icon_bfe0813d212e4e8fa599f7d47689946c = 2131165946;
			
			public const int icon_db586d405d724d1bab5bedf982c51e40 = 2131165947;
			
			public const int ico_android = 2131165900;
			
			public const int ico_battery1 = 2131165901;
			
			public const int ico_battery2 = 2131165902;
			
			public const int ico_battery3 = 2131165903;
			
			public const int ico_battery4 = 2131165904;
			
			public const int ico_battery5 = 2131165905;
			
			public const int ico_ble_off = 2131165906;
			
			public const int ico_ble_off_night = 2131165907;
			
			public const int ico_ble_on = 2131165908;
			
			public const int ico_ble_on_night = 2131165909;
			
			public const int ico_ble_search = 2131165910;
			
			public const int ico_ble_search_night = 2131165911;
			
			public const int ico_gps = 2131165912;
			
			public const int ico_gps_off = 2131165913;
			
			public const int ico_mandownlist_offline = 2131165920;
			
			public const int ico_mandown_off = 2131165914;
			
			public const int ico_mandown_off_night = 2131165915;
			
			public const int ico_mandown_on = 2131165916;
			
			public const int ico_mandown_on_night = 2131165917;
			
			public const int ico_mandown_search = 2131165918;
			
			public const int ico_mandown_search_night = 2131165919;
			
			public const int ic_action_attach = 2131165681;
			
			public const int ic_action_refresh = 2131165682;
			
			public const int ic_add = 2131165683;
			
			public const int ic_add_problem = 2131165684;
			
			public const int ic_add_wt = 2131165685;
			
			public const int ic_arrow_back_black_24 = 2131165686;
			
			public const int ic_arrow_down_24dp = 2131165687;
			
			public const int ic_audiotrack_dark = 2131165688;
			
			public const int ic_audiotrack_light = 2131165689;
			
			public const int ic_call_answer = 2131165690;
			
			public const int ic_call_answer_low = 2131165691;
			
			public const int ic_call_answer_video = 2131165692;
			
			public const int ic_call_answer_video_low = 2131165693;
			
			public const int ic_call_decline = 2131165694;
			
			public const int ic_call_decline_low = 2131165695;
			
			public const int ic_checked_checkbox = 2131165696;
			
			public const int ic_clear_black_24 = 2131165697;
			
			public const int ic_clock_black_24dp = 2131165698;
			
			public const int ic_devices_black_24dp = 2131165699;
			
			public const int ic_dialog_close_dark = 2131165700;
			
			public const int ic_dialog_close_light = 2131165701;
			
			public const int ic_down_arrow = 2131165702;
			
			public const int ic_down_arrow_wt = 2131165703;
			
			public const int ic_group_collapse_00 = 2131165704;
			
			public const int ic_group_collapse_01 = 2131165705;
			
			public const int ic_group_collapse_02 = 2131165706;
			
			public const int ic_group_collapse_03 = 2131165707;
			
			public const int ic_group_collapse_04 = 2131165708;
			
			public const int ic_group_collapse_05 = 2131165709;
			
			public const int ic_group_collapse_06 = 2131165710;
			
			public const int ic_group_collapse_07 = 2131165711;
			
			public const int ic_group_collapse_08 = 2131165712;
			
			public const int ic_group_collapse_09 = 2131165713;
			
			public const int ic_group_collapse_10 = 2131165714;
			
			public const int ic_group_collapse_11 = 2131165715;
			
			public const int ic_group_collapse_12 = 2131165716;
			
			public const int ic_group_collapse_13 = 2131165717;
			
			public const int ic_group_collapse_14 = 2131165718;
			
			public const int ic_group_collapse_15 = 2131165719;
			
			public const int ic_group_expand_00 = 2131165720;
			
			public const int ic_group_expand_01 = 2131165721;
			
			public const int ic_group_expand_02 = 2131165722;
			
			public const int ic_group_expand_03 = 2131165723;
			
			public const int ic_group_expand_04 = 2131165724;
			
			public const int ic_group_expand_05 = 2131165725;
			
			public const int ic_group_expand_06 = 2131165726;
			
			public const int ic_group_expand_07 = 2131165727;
			
			public const int ic_group_expand_08 = 2131165728;
			
			public const int ic_group_expand_09 = 2131165729;
			
			public const int ic_group_expand_10 = 2131165730;
			
			public const int ic_group_expand_11 = 2131165731;
			
			public const int ic_group_expand_12 = 2131165732;
			
			public const int ic_group_expand_13 = 2131165733;
			
			public const int ic_group_expand_14 = 2131165734;
			
			public const int ic_group_expand_15 = 2131165735;
			
			public const int ic_home_black_24dp = 2131165736;
			
			public const int ic_keyboard_black_24dp = 2131165737;
			
			public const int ic_m3_chip_check = 2131165738;
			
			public const int ic_m3_chip_checked_circle = 2131165739;
			
			public const int ic_m3_chip_close = 2131165740;
			
			public const int ic_media_pause_dark = 2131165741;
			
			public const int ic_media_pause_light = 2131165742;
			
			public const int ic_media_play_dark = 2131165743;
			
			public const int ic_media_play_light = 2131165744;
			
			public const int ic_media_stop_dark = 2131165745;
			
			public const int ic_media_stop_light = 2131165746;
			
			public const int ic_mr_button_connected_00_dark = 2131165747;
			
			public const int ic_mr_button_connected_00_light = 2131165748;
			
			public const int ic_mr_button_connected_01_dark = 2131165749;
			
			public const int ic_mr_button_connected_01_light = 2131165750;
			
			public const int ic_mr_button_connected_02_dark = 2131165751;
			
			public const int ic_mr_button_connected_02_light = 2131165752;
			
			public const int ic_mr_button_connected_03_dark = 2131165753;
			
			public const int ic_mr_button_connected_03_light = 2131165754;
			
			public const int ic_mr_button_connected_04_dark = 2131165755;
			
			public const int ic_mr_button_connected_04_light = 2131165756;
			
			public const int ic_mr_button_connected_05_dark = 2131165757;
			
			public const int ic_mr_button_connected_05_light = 2131165758;
			
			public const int ic_mr_button_connected_06_dark = 2131165759;
			
			public const int ic_mr_button_connected_06_light = 2131165760;
			
			public const int ic_mr_button_connected_07_dark = 2131165761;
			
			public const int ic_mr_button_connected_07_light = 2131165762;
			
			public const int ic_mr_button_connected_08_dark = 2131165763;
			
			public const int ic_mr_button_connected_08_light = 2131165764;
			
			public const int ic_mr_button_connected_09_dark = 2131165765;
			
			public const int ic_mr_button_connected_09_light = 2131165766;
			
			public const int ic_mr_button_connected_10_dark = 2131165767;
			
			public const int ic_mr_button_connected_10_light = 2131165768;
			
			public const int ic_mr_button_connected_11_dark = 2131165769;
			
			public const int ic_mr_button_connected_11_light = 2131165770;
			
			public const int ic_mr_button_connected_12_dark = 2131165771;
			
			public const int ic_mr_button_connected_12_light = 2131165772;
			
			public const int ic_mr_button_connected_13_dark = 2131165773;
			
			public const int ic_mr_button_connected_13_light = 2131165774;
			
			public const int ic_mr_button_connected_14_dark = 2131165775;
			
			public const int ic_mr_button_connected_14_light = 2131165776;
			
			public const int ic_mr_button_connected_15_dark = 2131165777;
			
			public const int ic_mr_button_connected_15_light = 2131165778;
			
			public const int ic_mr_button_connected_16_dark = 2131165779;
			
			public const int ic_mr_button_connected_16_light = 2131165780;
			
			public const int ic_mr_button_connected_17_dark = 2131165781;
			
			public const int ic_mr_button_connected_17_light = 2131165782;
			
			public const int ic_mr_button_connected_18_dark = 2131165783;
			
			public const int ic_mr_button_connected_18_light = 2131165784;
			
			public const int ic_mr_button_connected_19_dark = 2131165785;
			
			public const int ic_mr_button_connected_19_light = 2131165786;
			
			public const int ic_mr_button_connected_20_dark = 2131165787;
			
			public const int ic_mr_button_connected_20_light = 2131165788;
			
			public const int ic_mr_button_connected_21_dark = 2131165789;
			
			public const int ic_mr_button_connected_21_light = 2131165790;
			
			public const int ic_mr_button_connected_22_dark = 2131165791;
			
			public const int ic_mr_button_connected_22_light = 2131165792;
			
			public const int ic_mr_button_connected_23_dark = 2131165793;
			
			public const int ic_mr_button_connected_23_light = 2131165794;
			
			public const int ic_mr_button_connected_24_dark = 2131165795;
			
			public const int ic_mr_button_connected_24_light = 2131165796;
			
			public const int ic_mr_button_connected_25_dark = 2131165797;
			
			public const int ic_mr_button_connected_25_light = 2131165798;
			
			public const int ic_mr_button_connected_26_dark = 2131165799;
			
			public const int ic_mr_button_connected_26_light = 2131165800;
			
			public const int ic_mr_button_connected_27_dark = 2131165801;
			
			public const int ic_mr_button_connected_27_light = 2131165802;
			
			public const int ic_mr_button_connected_28_dark = 2131165803;
			
			public const int ic_mr_button_connected_28_light = 2131165804;
			
			public const int ic_mr_button_connected_29_dark = 2131165805;
			
			public const int ic_mr_button_connected_29_light = 2131165806;
			
			public const int ic_mr_button_connected_30_dark = 2131165807;
			
			public const int ic_mr_button_connected_30_light = 2131165808;
			
			public const int ic_mr_button_connecting_00_dark = 2131165809;
			
			public const int ic_mr_button_connecting_00_light = 2131165810;
			
			public const int ic_mr_button_connecting_01_dark = 2131165811;
			
			public const int ic_mr_button_connecting_01_light = 2131165812;
			
			public const int ic_mr_button_connecting_02_dark = 2131165813;
			
			public const int ic_mr_button_connecting_02_light = 2131165814;
			
			public const int ic_mr_button_connecting_03_dark = 2131165815;
			
			public const int ic_mr_button_connecting_03_light = 2131165816;
			
			public const int ic_mr_button_connecting_04_dark = 2131165817;
			
			public const int ic_mr_button_connecting_04_light = 2131165818;
			
			public const int ic_mr_button_connecting_05_dark = 2131165819;
			
			public const int ic_mr_button_connecting_05_light = 2131165820;
			
			public const int ic_mr_button_connecting_06_dark = 2131165821;
			
			public const int ic_mr_button_connecting_06_light = 2131165822;
			
			public const int ic_mr_button_connecting_07_dark = 2131165823;
			
			public const int ic_mr_button_connecting_07_light = 2131165824;
			
			public const int ic_mr_button_connecting_08_dark = 2131165825;
			
			public const int ic_mr_button_connecting_08_light = 2131165826;
			
			public const int ic_mr_button_connecting_09_dark = 2131165827;
			
			public const int ic_mr_button_connecting_09_light = 2131165828;
			
			public const int ic_mr_button_connecting_10_dark = 2131165829;
			
			public const int ic_mr_button_connecting_10_light = 2131165830;
			
			public const int ic_mr_button_connecting_11_dark = 2131165831;
			
			public const int ic_mr_button_connecting_11_light = 2131165832;
			
			public const int ic_mr_button_connecting_12_dark = 2131165833;
			
			public const int ic_mr_button_connecting_12_light = 2131165834;
			
			public const int ic_mr_button_connecting_13_dark = 2131165835;
			
			public const int ic_mr_button_connecting_13_light = 2131165836;
			
			public const int ic_mr_button_connecting_14_dark = 2131165837;
			
			public const int ic_mr_button_connecting_14_light = 2131165838;
			
			public const int ic_mr_button_connecting_15_dark = 2131165839;
			
			public const int ic_mr_button_connecting_15_light = 2131165840;
			
			public const int ic_mr_button_connecting_16_dark = 2131165841;
			
			public const int ic_mr_button_connecting_16_light = 2131165842;
			
			public const int ic_mr_button_connecting_17_dark = 2131165843;
			
			public const int ic_mr_button_connecting_17_light = 2131165844;
			
			public const int ic_mr_button_connecting_18_dark = 2131165845;
			
			public const int ic_mr_button_connecting_18_light = 2131165846;
			
			public const int ic_mr_button_connecting_19_dark = 2131165847;
			
			public const int ic_mr_button_connecting_19_light = 2131165848;
			
			public const int ic_mr_button_connecting_20_dark = 2131165849;
			
			public const int ic_mr_button_connecting_20_light = 2131165850;
			
			public const int ic_mr_button_connecting_21_dark = 2131165851;
			
			public const int ic_mr_button_connecting_21_light = 2131165852;
			
			public const int ic_mr_button_connecting_22_dark = 2131165853;
			
			public const int ic_mr_button_connecting_22_light = 2131165854;
			
			public const int ic_mr_button_connecting_23_dark = 2131165855;
			
			public const int ic_mr_button_connecting_23_light = 2131165856;
			
			public const int ic_mr_button_connecting_24_dark = 2131165857;
			
			public const int ic_mr_button_connecting_24_light = 2131165858;
			
			public const int ic_mr_button_connecting_25_dark = 2131165859;
			
			public const int ic_mr_button_connecting_25_light = 2131165860;
			
			public const int ic_mr_button_connecting_26_dark = 2131165861;
			
			public const int ic_mr_button_connecting_26_light = 2131165862;
			
			public const int ic_mr_button_connecting_27_dark = 2131165863;
			
			public const int ic_mr_button_connecting_27_light = 2131165864;
			
			public const int ic_mr_button_connecting_28_dark = 2131165865;
			
			public const int ic_mr_button_connecting_28_light = 2131165866;
			
			public const int ic_mr_button_connecting_29_dark = 2131165867;
			
			public const int ic_mr_button_connecting_29_light = 2131165868;
			
			public const int ic_mr_button_connecting_30_dark = 2131165869;
			
			public const int ic_mr_button_connecting_30_light = 2131165870;
			
			public const int ic_mr_button_disabled_dark = 2131165871;
			
			public const int ic_mr_button_disabled_light = 2131165872;
			
			public const int ic_mr_button_disconnected_dark = 2131165873;
			
			public const int ic_mr_button_disconnected_light = 2131165874;
			
			public const int ic_mr_button_grey = 2131165875;
			
			public const int ic_mr_wifi_icon_dark = 2131165876;
			
			public const int ic_mr_wifi_icon_light = 2131165877;
			
			public const int ic_mtrl_checked_circle = 2131165878;
			
			public const int ic_mtrl_chip_checked_black = 2131165879;
			
			public const int ic_mtrl_chip_checked_circle = 2131165880;
			
			public const int ic_mtrl_chip_close_circle = 2131165881;
			
			public const int ic_qr = 2131165882;
			
			public const int ic_qr_create = 2131165883;
			
			public const int ic_qr_create_wt = 2131165884;
			
			public const int ic_qr_wt = 2131165885;
			
			public const int ic_question_answer_black_24dp = 2131165886;
			
			public const int ic_search_black_24 = 2131165887;
			
			public const int ic_supervisor_account_black_24dp = 2131165888;
			
			public const int ic_unchecked_checkbox = 2131165889;
			
			public const int ic_up_arrow = 2131165890;
			
			public const int ic_up_arrow_wt = 2131165891;
			
			public const int ic_vol_mute = 2131165892;
			
			public const int ic_vol_type_speaker_dark = 2131165893;
			
			public const int ic_vol_type_speaker_group_dark = 2131165894;
			
			public const int ic_vol_type_speaker_group_light = 2131165895;
			
			public const int ic_vol_type_speaker_light = 2131165896;
			
			public const int ic_vol_type_tv_dark = 2131165897;
			
			public const int ic_vol_type_tv_light = 2131165898;
			
			public const int ic_vol_unmute = 2131165899;
			
			public const int incoming_call_discard = 2131165948;
			
			public const int incoming_call_duplex = 2131165949;
			
			public const int incoming_call_exit = 2131165950;
			
			public const int incoming_call_exit_disabled = 2131165951;
			
			public const int incoming_call_lock = 2131165952;
			
			public const int incoming_call_lock_left = 2131165953;
			
			public const int incoming_call_lock_right = 2131165954;
			
			public const int incoming_call_ptt = 2131165955;
			
			public const int incoming_call_reset = 2131165956;
			
			public const int incoming_call_reset_disabled = 2131165957;
			
			public const int incoming_call_video = 2131165958;
			
			public const int info = 2131165959;
			
			public const int info2 = 2131165960;
			
			public const int info_bl = 2131165961;
			
			public const int info_wt = 2131165962;
			
			public const int Inheriting = 2131165963;
			
			public const int inputColor = 2131165969;
			
			public const int input_field = 2131165964;
			
			public const int input_field_circle = 2131165965;
			
			public const int input_field_night = 2131165966;
			
			public const int input_field_replay = 2131165967;
			
			public const int input_field_replay_night = 2131165968;
			
			public const int insert = 2131165970;
			
			public const int insert_close = 2131165971;
			
			public const int insert_night = 2131165972;
			
			public const int insert_quicktext = 2131165973;
			
			public const int insert_quicktext_night = 2131165974;
			
			public const int insert_video = 2131165975;
			
			public const int invisible_dark = 2131165976;
			
			public const int invisible_light = 2131165977;
			
			public const int jobs_accepted = 2131165980;
			
			public const int jobs_arrow_right = 2131165981;
			
			public const int jobs_arrow_right_night = 2131165982;
			
			public const int jobs_assigned = 2131165983;
			
			public const int jobs_bubble = 2131165984;
			
			public const int jobs_completed = 2131165985;
			
			public const int jobs_delete = 2131165986;
			
			public const int jobs_delete_night = 2131165987;
			
			public const int jobs_ellipsis = 2131165988;
			
			public const int jobs_progress = 2131165989;
			
			public const int jobs_rejected = 2131165990;
			
			public const int job_deadline = 2131165978;
			
			public const int job_deadline_expired = 2131165979;
			
			public const int keyboard_light = 2131165991;
			
			public const int keyboard_night = 2131165992;
			
			public const int label_buttons = 2131165993;
			
			public const int letter = 2131165994;
			
			public const int list_selector = 2131165995;
			
			public const int Lock = 2131165996;
			
			public const int lockBlack = 2131166001;
			
			public const int Lock_night = 2131165997;
			
			public const int lock_open = 2131165998;
			
			public const int lock_open_night = 2131165999;
			
			public const int lock_red = 2131166000;
			
			public const int LoginLock = 2131166002;
			
			public const int logo = 2131166003;
			
			public const int logo_bottom = 2131166004;
			
			public const int lone_worker = 2131166005;
			
			public const int lone_worker_add = 2131166006;
			
			public const int lone_worker_night = 2131166007;
			
			public const int lone_worker_remove = 2131166008;
			
			public const int lone_worker_selected = 2131166009;
			
			public const int m3_appbar_background = 2131166010;
			
			public const int m3_avd_hide_password = 2131166011;
			
			public const int m3_avd_show_password = 2131166012;
			
			public const int m3_password_eye = 2131166013;
			
			public const int m3_popupmenu_background_overlay = 2131166014;
			
			public const int m3_radiobutton_ripple = 2131166015;
			
			public const int m3_selection_control_ripple = 2131166016;
			
			public const int m3_tabs_background = 2131166017;
			
			public const int m3_tabs_line_indicator = 2131166018;
			
			public const int m3_tabs_rounded_line_indicator = 2131166019;
			
			public const int m3_tabs_transparent_background = 2131166020;
			
			public const int mandown = 2131166021;
			
			public const int mandown_night = 2131166022;
			
			public const int mandown_selected = 2131166023;
			
			public const int material_cursor_drawable = 2131166024;
			
			public const int material_ic_calendar_black_24dp = 2131166025;
			
			public const int material_ic_clear_black_24dp = 2131166026;
			
			public const int material_ic_edit_black_24dp = 2131166027;
			
			public const int material_ic_keyboard_arrow_left_black_24dp = 2131166028;
			
			public const int material_ic_keyboard_arrow_next_black_24dp = 2131166029;
			
			public const int material_ic_keyboard_arrow_previous_black_24dp = 2131166030;
			
			public const int material_ic_keyboard_arrow_right_black_24dp = 2131166031;
			
			public const int material_ic_menu_arrow_down_black_24dp = 2131166032;
			
			public const int material_ic_menu_arrow_up_black_24dp = 2131166033;
			
			public const int me = 2131166034;
			
			public const int media_close = 2131166035;
			
			public const int media_pause = 2131166036;
			
			public const int media_play = 2131166037;
			
			public const int menu_job = 2131166038;
			
			public const int menu_job_selected = 2131166039;
			
			public const int menu_map = 2131166040;
			
			public const int menu_map_selected = 2131166041;
			
			public const int menu_position = 2131166042;
			
			public const int menu_position_selected = 2131166043;
			
			public const int menu_radios = 2131166044;
			
			public const int menu_radios_selected = 2131166045;
			
			public const int menu_recentcalls = 2131166046;
			
			public const int menu_recentcalls_selected = 2131166047;
			
			public const int menu_separator = 2131166048;
			
			public const int menu_text = 2131166049;
			
			public const int menu_text_selected = 2131166050;
			
			public const int message = 2131166051;
			
			public const int message_wt = 2131166052;
			
			public const int messenger_icon_close = 2131166053;
			
			public const int messenger_icon_notification = 2131166054;
			
			public const int mic = 2131166055;
			
			public const int MobilClient_avd_bg_1sec = 2131166056;
			
			public const int mr_button_connected_dark = 2131166057;
			
			public const int mr_button_connected_light = 2131166058;
			
			public const int mr_button_connecting_dark = 2131166059;
			
			public const int mr_button_connecting_light = 2131166060;
			
			public const int mr_button_dark = 2131166061;
			
			public const int mr_button_dark_static = 2131166062;
			
			public const int mr_button_light = 2131166063;
			
			public const int mr_button_light_static = 2131166064;
			
			public const int mr_cast_checkbox = 2131166065;
			
			public const int mr_cast_group_seekbar_track = 2131166066;
			
			public const int mr_cast_mute_button = 2131166067;
			
			public const int mr_cast_route_seekbar_track = 2131166068;
			
			public const int mr_cast_stop = 2131166069;
			
			public const int mr_cast_thumb = 2131166070;
			
			public const int mr_dialog_close_dark = 2131166071;
			
			public const int mr_dialog_close_light = 2131166072;
			
			public const int mr_dialog_material_background_dark = 2131166073;
			
			public const int mr_dialog_material_background_light = 2131166074;
			
			public const int mr_group_collapse = 2131166075;
			
			public const int mr_group_expand = 2131166076;
			
			public const int mr_media_pause_dark = 2131166077;
			
			public const int mr_media_pause_light = 2131166078;
			
			public const int mr_media_play_dark = 2131166079;
			
			public const int mr_media_play_light = 2131166080;
			
			public const int mr_media_stop_dark = 2131166081;
			
			public const int mr_media_stop_light = 2131166082;
			
			public const int mr_vol_type_audiotrack_dark = 2131166083;
			
			public const int mr_vol_type_audiotrack_light = 2131166084;
			
			public const int mr_wifi_icon_dark = 2131166085;
			
			public const int mr_wifi_icon_light = 2131166086;
			
			public const int mtrl_bottomsheet_drag_handle = 2131166087;
			
			public const int mtrl_checkbox_button = 2131166088;
			
			public const int mtrl_checkbox_button_checked_unchecked = 2131166089;
			
			public const int mtrl_checkbox_button_icon = 2131166090;
			
			public const int mtrl_checkbox_button_icon_checked_indeterminate = 2131166091;
			
			public const int mtrl_checkbox_button_icon_checked_unchecked = 2131166092;
			
			public const int mtrl_checkbox_button_icon_indeterminate_checked = 2131166093;
			
			public const int mtrl_checkbox_button_icon_indeterminate_unchecked = 2131166094;
			
			public const int mtrl_checkbox_button_icon_unchecked_checked = 2131166095;
			
			public const int mtrl_checkbox_button_icon_unchecked_indeterminate = 2131166096;
			
			public const int mtrl_checkbox_button_unchecked_checked = 2131166097;
			
			public const int mtrl_dialog_background = 2131166098;
			
			public const int mtrl_dropdown_arrow = 2131166099;
			
			public const int mtrl_ic_arrow_drop_down = 2131166100;
			
			public const int mtrl_ic_arrow_drop_up = 2131166101;
			
			public const int mtrl_ic_cancel = 2131166102;
			
			public const int mtrl_ic_checkbox_checked = 2131166104;
			
			public const int mtrl_ic_checkbox_unchecked = 2131166105;
			
			public const int mtrl_ic_check_mark = 2131166103;
			
			public const int mtrl_ic_error = 2131166106;
			
			public const int mtrl_ic_indeterminate = 2131166107;
			
			public const int mtrl_navigation_bar_item_background = 2131166108;
			
			public const int mtrl_popupmenu_background = 2131166109;
			
			public const int mtrl_popupmenu_background_overlay = 2131166110;
			
			public const int mtrl_switch_thumb = 2131166111;
			
			public const int mtrl_switch_thumb_checked = 2131166112;
			
			public const int mtrl_switch_thumb_checked_pressed = 2131166113;
			
			public const int mtrl_switch_thumb_checked_unchecked = 2131166114;
			
			public const int mtrl_switch_thumb_pressed = 2131166115;
			
			public const int mtrl_switch_thumb_pressed_checked = 2131166116;
			
			public const int mtrl_switch_thumb_pressed_unchecked = 2131166117;
			
			public const int mtrl_switch_thumb_unchecked = 2131166118;
			
			public const int mtrl_switch_thumb_unchecked_checked = 2131166119;
			
			public const int mtrl_switch_thumb_unchecked_pressed = 2131166120;
			
			public const int mtrl_switch_track = 2131166121;
			
			public const int mtrl_switch_track_decoration = 2131166122;
			
			public const int mtrl_tabs_default_indicator = 2131166123;
			
			public const int multimedia_camera = 2131166124;
			
			public const int multimedia_files = 2131166125;
			
			public const int multimedia_gallery = 2131166126;
			
			public const int mute = 2131166127;
			
			public const int mute_on = 2131166128;
			
			public const int mute_wt = 2131166129;
			
			public const int my_location = 2131166130;
			
			public const int navigation_empty_icon = 2131166131;
			
			public const int newchat = 2131166132;
			
			public const int next = 2131166133;
			
			public const int nfc = 2131166134;
			
			public const int nfc_ok = 2131166135;
			
			public const int nfc_ok_night = 2131166136;
			
			public const int nfc_scan = 2131166137;
			
			public const int nfc_scan_night = 2131166138;
			
			public const int nfc_unsupported = 2131166139;
			
			public const int noanswered = 2131166143;
			
			public const int noanswered_night = 2131166144;
			
			public const int notification_action_background = 2131166147;
			
			public const int notification_bg = 2131166148;
			
			public const int notification_bg_low = 2131166149;
			
			public const int notification_bg_low_normal = 2131166150;
			
			public const int notification_bg_low_pressed = 2131166151;
			
			public const int notification_bg_normal = 2131166152;
			
			public const int notification_bg_normal_pressed = 2131166153;
			
			public const int notification_data = 2131166154;
			
			public const int notification_icons_alarm = 2131166156;
			
			public const int notification_icons_calls = 2131166157;
			
			public const int notification_icons_file_upload = 2131166158;
			
			public const int notification_icons_jobs = 2131166159;
			
			public const int notification_icons_message = 2131166160;
			
			public const int notification_icon_background = 2131166155;
			
			public const int notification_oversize_large_icon_bg = 2131166161;
			
			public const int notification_template_icon_bg = 2131166162;
			
			public const int notification_template_icon_low_bg = 2131166163;
			
			public const int notification_tile_bg = 2131166164;
			
			public const int notify_panel_notification_icon_bg = 2131166165;
			
			public const int not_send = 2131166145;
			
			public const int not_send_night = 2131166146;
			
			public const int no_movements = 2131166140;
			
			public const int no_movements_night = 2131166141;
			
			public const int no_movements_selected = 2131166142;
			
			public const int number_pressed = 2131166166;
			
			public const int number_pressed_night = 2131166167;
			
			public const int pause = 2131166168;
			
			public const int pause_night = 2131166169;
			
			public const int phone = 2131166170;
			
			public const int phone_white = 2131166171;
			
			public const int playback_video_pause = 2131166175;
			
			public const int playback_video_start = 2131166176;
			
			public const int player_back = 2131166177;
			
			public const int player_bgspeed = 2131166178;
			
			public const int player_bgspeed_night = 2131166179;
			
			public const int player_closed = 2131166180;
			
			public const int player_next = 2131166181;
			
			public const int player_pause = 2131166182;
			
			public const int player_play = 2131166183;
			
			public const int play_receive = 2131166172;
			
			public const int play_send = 2131166173;
			
			public const int play_video = 2131166174;
			
			public const int preference_list_divider_material = 2131166184;
			
			public const int preloader01 = 2131166185;
			
			public const int preloader01_night = 2131166186;
			
			public const int preloader02 = 2131166187;
			
			public const int preloader02_night = 2131166188;
			
			public const int preloader03 = 2131166189;
			
			public const int preloader03_night = 2131166190;
			
			public const int preloader04 = 2131166191;
			
			public const int preloader04_night = 2131166192;
			
			public const int preloader05 = 2131166193;
			
			public const int preloader05_night = 2131166194;
			
			public const int priority = 2131166195;
			
			public const int priority_orange = 2131166196;
			
			public const int priority_red = 2131166197;
			
			public const int progess_alarm = 2131166198;
			
			public const int progress_circle = 2131166199;
			
			public const int progress_circle_indeterminate = 2131166200;
			
			public const int ptt = 2131166201;
			
			public const int pttnight_buttonbg = 2131166249;
			
			public const int pttnight_buttonbg_blue = 2131166250;
			
			public const int pttnight_buttonbg_green = 2131166251;
			
			public const int pttnight_buttonbg_red = 2131166252;
			
			public const int pttnight_buttonbg_yellow = 2131166253;
			
			public const int pttnight_buttonselected_endcall = 2131166254;
			
			public const int pttnight_buttonselected_error = 2131166255;
			
			public const int pttnight_buttonselected_phone = 2131166256;
			
			public const int pttnight_buttonselected_phonecall = 2131166257;
			
			public const int pttnight_buttonselected_ptt = 2131166258;
			
			public const int pttnight_buttonselected_ptt_green = 2131166259;
			
			public const int pttnight_buttonselected_ptt_red = 2131166260;
			
			public const int pttnight_buttonselected_rtt = 2131166261;
			
			public const int pttnight_buttonselected_rtt_green = 2131166262;
			
			public const int pttnight_buttonselected_speaker = 2131166263;
			
			public const int pttnight_buttonselected_video = 2131166264;
			
			public const int pttnight_buttonselected_video_green = 2131166265;
			
			public const int pttnight_button_endcall = 2131166236;
			
			public const int pttnight_button_error = 2131166237;
			
			public const int pttnight_button_phone = 2131166238;
			
			public const int pttnight_button_phonecall = 2131166239;
			
			public const int pttnight_button_ptt = 2131166240;
			
			public const int pttnight_button_ptt_green = 2131166241;
			
			public const int pttnight_button_ptt_red = 2131166242;
			
			public const int pttnight_button_rtt = 2131166243;
			
			public const int pttnight_button_rtt_green = 2131166244;
			
			public const int pttnight_button_speaker = 2131166245;
			
			public const int pttnight_button_speaker_lock = 2131166246;
			
			public const int pttnight_button_video = 2131166247;
			
			public const int pttnight_button_video_green = 2131166248;
			
			public const int ptt_buttonbg = 2131166215;
			
			public const int ptt_buttonbg_blue = 2131166216;
			
			public const int ptt_buttonbg_green = 2131166217;
			
			public const int ptt_buttonbg_red = 2131166218;
			
			public const int ptt_buttonbg_yellow = 2131166219;
			
			public const int ptt_buttonselected_endcall = 2131166220;
			
			public const int ptt_buttonselected_error = 2131166221;
			
			public const int ptt_buttonselected_phone = 2131166222;
			
			public const int ptt_buttonselected_phonecall = 2131166223;
			
			public const int ptt_buttonselected_ptt = 2131166224;
			
			public const int ptt_buttonselected_ptt_green = 2131166225;
			
			public const int ptt_buttonselected_ptt_red = 2131166226;
			
			public const int ptt_buttonselected_rtt = 2131166227;
			
			public const int ptt_buttonselected_rtt_green = 2131166228;
			
			public const int ptt_buttonselected_speaker = 2131166229;
			
			public const int ptt_buttonselected_video = 2131166230;
			
			public const int ptt_buttonselected_video_green = 2131166231;
			
			public const int ptt_button_endcall = 2131166202;
			
			public const int ptt_button_error = 2131166203;
			
			public const int ptt_button_phone = 2131166204;
			
			public const int ptt_button_phonecall = 2131166205;
			
			public const int ptt_button_ptt = 2131166206;
			
			public const int ptt_button_ptt_green = 2131166207;
			
			public const int ptt_button_ptt_red = 2131166208;
			
			public const int ptt_button_rtt = 2131166209;
			
			public const int ptt_button_rtt_green = 2131166210;
			
			public const int ptt_button_speaker = 2131166211;
			
			public const int ptt_button_speaker_lock = 2131166212;
			
			public const int ptt_button_video = 2131166213;
			
			public const int ptt_button_video_green = 2131166214;
			
			public const int ptt_speaker = 2131166232;
			
			public const int ptt_speaker_on = 2131166233;
			
			public const int ptt_speaker_wt = 2131166234;
			
			public const int ptt_wt = 2131166235;
			
			public const int qrcode = 2131166273;
			
			public const int qr_menu = 2131166272;
			
			public const int queue_light = 2131166274;
			
			public const int queue_night = 2131166275;
			
			public const int quicktext = 2131166278;
			
			public const int quicktext_night = 2131166279;
			
			public const int quicktext_nightW = 2131166280;
			
			public const int quick_video = 2131166276;
			
			public const int quick_video_wt = 2131166277;
			
			public const int q_jobs_accepted = 2131166266;
			
			public const int q_jobs_assigned = 2131166267;
			
			public const int q_jobs_completed = 2131166268;
			
			public const int q_jobs_delete = 2131166269;
			
			public const int q_jobs_progress = 2131166270;
			
			public const int q_jobs_rejected = 2131166271;
			
			public const int rec = 2131166281;
			
			public const int recent_incoming = 2131166282;
			
			public const int recent_incoming_night = 2131166283;
			
			public const int recent_missed_in = 2131166284;
			
			public const int recent_missed_in_night = 2131166285;
			
			public const int recent_outgoing = 2131166286;
			
			public const int recent_outgoing_night = 2131166287;
			
			public const int recent_rejected = 2131166288;
			
			public const int recent_rejected_night = 2131166289;
			
			public const int @record = 2131166290;
			
			public const int record_2 = 2131166291;
			
			public const int record_3 = 2131166292;
			
			public const int record_3_night = 2131166293;
			
			public const int record_circle_red = 2131166294;
			
			public const int record_circle_white = 2131166295;
			
			public const int record_night = 2131166296;
			
			public const int record_rectangle_white = 2131166297;
			
			public const int record_round_border_white = 2131166298;
			
			public const int refresh_receive = 2131166299;
			
			public const int refresh_send = 2131166300;
			
			public const int rename3x = 2131166301;
			
			public const int reveal_icon = 2131166302;
			
			public const int rotate_center = 2131166303;
			
			public const int RoundedChatNoMess = 2131166312;
			
			public const int RoundedChatNoMessNight = 2131166313;
			
			public const int rounded_buttons = 2131166304;
			
			public const int rounded_buttons_settings = 2131166305;
			
			public const int rounded_corner = 2131166306;
			
			public const int rounded_lw = 2131166307;
			
			public const int rounded_queued = 2131166308;
			
			public const int rounded_queued_night = 2131166309;
			
			public const int rounded_rectangle_green = 2131166310;
			
			public const int rounded_rectangle_orange = 2131166311;
			
			public const int roundLayout = 2131166314;
			
			public const int rtt = 2131166315;
			
			public const int rtt_que = 2131166316;
			
			public const int rtt_wt = 2131166317;
			
			public const int search = 2131166318;
			
			public const int server = 2131166319;
			
			public const int settings3x = 2131166320;
			
			public const int SettingsAudio = 2131166321;
			
			public const int SettingsConfiguration = 2131166322;
			
			public const int SettingsLocation = 2131166323;
			
			public const int SettingsLogs = 2131166324;
			
			public const int SettingsMessages = 2131166325;
			
			public const int SettingsNotification = 2131166326;
			
			public const int SettingsPhone = 2131166327;
			
			public const int SettingsPower = 2131166328;
			
			public const int SettingsPtt = 2131166329;
			
			public const int SettingsSecurity = 2131166330;
			
			public const int shadow = 2131166331;
			
			public const int shadow2 = 2131166332;
			
			public const int shake = 2131166333;
			
			public const int shake_night = 2131166334;
			
			public const int shake_selected = 2131166335;
			
			public const int shapeEmpty = 2131166336;
			
			public const int sip_diler = 2131166337;
			
			public const int sip_diler_night = 2131166338;
			
			public const int small_close = 2131166339;
			
			public const int small_location = 2131166340;
			
			public const int small_search = 2131166341;
			
			public const int sorted3x = 2131166342;
			
			public const int sorted3xBlue = 2131166343;
			
			public const int speaker = 2131166344;
			
			public const int speaker_activ = 2131166345;
			
			public const int speaker_connecting = 2131166346;
			
			public const int speaker_listen = 2131166347;
			
			public const int speaker_listen1 = 2131166348;
			
			public const int speaker_listen2 = 2131166349;
			
			public const int speaker_listen3 = 2131166350;
			
			public const int speaker_notfound = 2131166351;
			
			public const int speaker_passiv = 2131166352;
			
			public const int spinnerrounded = 2131166353;
			
			public const int splashScreenColored = 2131166354;
			
			public const int swap_camera_white = 2131166355;
			
			public const int switchGroup = 2131166361;
			
			public const int switch_mandown_off = 2131166356;
			
			public const int switch_mandown_on = 2131166357;
			
			public const int switch_off = 2131166358;
			
			public const int switch_off_night = 2131166359;
			
			public const int switch_on = 2131166360;
			
			public const int tab_color_selector = 2131166362;
			
			public const int tab_color_selector_night = 2131166363;
			
			public const int tb_0 = 2131166364;
			
			public const int tb_0_night = 2131166365;
			
			public const int tb_Bluetooth = 2131166366;
			
			public const int tb_job = 2131166367;
			
			public const int tb_map = 2131166368;
			
			public const int tb_position = 2131166369;
			
			public const int tb_radios = 2131166370;
			
			public const int tb_recentcalls = 2131166371;
			
			public const int tb_settings = 2131166372;
			
			public const int tb_sip = 2131166373;
			
			public const int tb_text = 2131166374;
			
			public const int tb_war = 2131166375;
			
			public const int tb_war_night = 2131166376;
			
			public const int test_level_drawable = 2131166377;
			
			public const int thumb_select = 2131166378;
			
			public const int thumb_unselect = 2131166379;
			
			public const int tooltip_frame_dark = 2131166380;
			
			public const int tooltip_frame_light = 2131166381;
			
			public const int up = 2131166382;
			
			public const int user_noVideo = 2131166383;
			
			public const int videochat = 2131166384;
			
			public const int videochat_wt = 2131166385;
			
			public const int visible_dark = 2131166386;
			
			public const int visible_light = 2131166387;
			
			public const int warning = 2131166388;
			
			public const int white = 2131166389;
			
			public const int window_chat = 2131166390;
			
			public const int window_chat_night = 2131166391;
		}
	}
}
#pragma warning restore 1591
