/*
 * Wires the activity's views into fields and properties, switches between fragment windows, and
 * attaches handlers to EventManager's static events. Windows are tracked by name: CurrentWindow
 * holds the one shown and QueueNavigations holds the back history, and both are compared against
 * nameof(...) values. OpenWindow maps a name to an Open* method, which calls ShowWindow to record
 * the name, queue it and load the fragment. BackClick walks the queue backwards through
 * OpenWindow. The lone-worker part keeps timing and run state on LoneWorker. Each static property
 * setter below swaps the single handler subscribed to its EventManager event.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using AndroidX.DrawerLayout.Widget;

namespace GartaRo
{
	public partial class AppActivity : NFCReader, global::Java.Lang.Thread.IUncaughtExceptionHandler, global::Android.Runtime.IJavaObject, global::System.IDisposable, global::Java.Interop.IJavaPeerable, global::Android.Content.IDialogInterfaceOnKeyListener
	{
		/// <summary>
		/// Looks up every view from the inflated layout into its field or property, so it must run
		/// after the content view is set. Inside one ActionTryCatch, a failed lookup or cast skips
		/// all the lines after it.
		/// </summary>
		private void LoadElements()
		{
			TryCatchMethod.ActionTryCatch(() =>
			{
				//menu items
				LoadElementsTelo();
				// ListButtons is filled in this order: dial, call, messages, map, jobs.
				ListButtons.Add(FindViewById(Resource.Id.btn_navigate_dial));
				ListButtons.Add(FindViewById(Resource.Id.btn_navigate_call));
				ListButtons.Add(FindViewById(Resource.Id.btn_navigate_messages));
				ListButtons.Add(FindViewById(Resource.Id.btn_navigate_map));
				ListButtons.Add(FindViewById(Resource.Id.btn_navigate_jobs));
				ConnectionProblemLayout = FindViewById<Android.Widget.FrameLayout>(Resource.Id.connection_problem_layout);
				ConnectionProblemText = FindViewById<Android.Widget.TextView>(Resource.Id.connection_problem);
				SearchViewComponent = FindViewById<Android.Widget.SearchView>(Resource.Id.search);
				// Has its own try block, so a failure while restyling the search text does not
				// stop the lookups that follow.
				TryCatchMethod.ActionTryCatch(() =>
				{
					// Passing the fully qualified "android:id/..." name with null type and package
					// makes GetIdentifier resolve the framework id of the SearchView's inner text
					// field.
					int id = SearchViewComponent.Context.Resources.GetIdentifier("android:id/search_src_text", null, null);
					var textView = (Android.Widget.EditText)SearchViewComponent.FindViewById(id);
					textView.SetTypeface(null, Android.Graphics.TypefaceStyle.Normal);
				});
				SearchList = FindViewById<Android.Widget.ListView>(Resource.Id.searchList);
				NavigationBarPanelElement = FindViewById<Android.Widget.LinearLayout>(Resource.Id.panel_element);
				AudioPanel = FindViewById<Android.Widget.LinearLayout>(Resource.Id.audioPanel);
				// The audio panel starts hidden and takes no layout space.
				AudioPanel.Visibility = Android.Views.ViewStates.Gone;
				PlayPauseButton = FindViewById<Android.Widget.ImageView>(Resource.Id.play);
				NextButton = FindViewById<Android.Widget.ImageView>(Resource.Id.next);
				PrewButton = FindViewById<Android.Widget.ImageView>(Resource.Id.prew);
				StopButton = FindViewById<Android.Widget.ImageView>(Resource.Id.stop);
				TextPlayer = FindViewById<Android.Widget.TextView>(Resource.Id.textPlayer);
				ProgressPlayer = FindViewById<Android.Widget.ProgressBar>(Resource.Id.progressPlayer);
				TextSpeed = FindViewById<Android.Widget.TextView>(Resource.Id.textSpeed);
				// MenuButtonView and _menuButton (below) both come from menu_btn, so they refer to
				// the same view.
				MenuButtonView = FindViewById<Android.Views.View>(Resource.Id.menu_btn);
				LabelNavigate = FindViewById<Android.Widget.TextView>(Resource.Id.text_navigation);
				UserState = FindViewById<Android.Widget.ImageView>(Resource.Id.ico_navigate);
				AlarmButtonElement = FindViewById<Android.Widget.FrameLayout>(Resource.Id.alarm_element);
				AppBase = FindViewById<Android.Widget.RelativeLayout>(Resource.Id.appBase);
				//menu            
				_drawerLayout = FindViewById<AndroidX.DrawerLayout.Widget.DrawerLayout>(Resource.Id.drawer_layout);
				_textNFC = FindViewById<Android.Widget.TextView>(Resource.Id.textNFC);
				_textBeacon = FindViewById<Android.Widget.TextView>(Resource.Id.textBeacon);
				_aboutText = FindViewById<Android.Widget.TextView>(Resource.Id.about_text);
				_lwTextMenu = FindViewById<Android.Widget.TextView>(Resource.Id.lw_text_menu);
				_lwTextTimeMenu = FindViewById<Android.Widget.TextView>(Resource.Id.lw_text_time_menu);
				_lwTimeMenulayout = FindViewById<Android.Widget.LinearLayout>(Resource.Id.lw_time_menu_layout);
				_LWLeft = FindViewById<Android.Widget.ImageView>(Resource.Id.line_left);
				_LWRight = FindViewById<Android.Widget.ImageView>(Resource.Id.line_right);
				_LWIco = FindViewById<Android.Widget.ImageView>(Resource.Id.lw_ico);
				_lineSep1 = FindViewById(Resource.Id.line_sep1);
				_lineSep2 = FindViewById(Resource.Id.line_sep2);
				_lineSep4 = FindViewById(Resource.Id.line_sep4);
				_lineSep5 = FindViewById(Resource.Id.line_sep5);
				_settingsText = FindViewById<Android.Widget.TextView>(Resource.Id.settings_text);
				_textBle = FindViewById<Android.Widget.TextView>(Resource.Id.textBle);
				_exitText = FindViewById<Android.Widget.TextView>(Resource.Id.exit_text);
				_textUserName = FindViewById<Android.Widget.TextView>(Resource.Id.textUserName);
				_textServerName = FindViewById<Android.Widget.TextView>(Resource.Id.textServerName);
				_userStateIco = FindViewById<Android.Widget.ImageView>(Resource.Id.user_status_ico);
				_userIcoImg = FindViewById<Android.Widget.ImageView>(Resource.Id.user_ico);
				_tlsIco = FindViewById<Android.Widget.ImageView>(Resource.Id.tls_ico);
				_qrIco = FindViewById<Android.Widget.ImageView>(Resource.Id.qr_ico);
				_menu = FindViewById<Android.Widget.LinearLayout>(Resource.Id.menu);
				_batteryText = FindViewById<Android.Widget.TextView>(Resource.Id.battery_text);
				_imageBle = FindViewById<Android.Widget.ImageView>(Resource.Id.ico_ble);
				_imageBeacon = FindViewById<Android.Widget.ImageView>(Resource.Id.ico_beacon);
				_imageNFC = FindViewById<Android.Widget.ImageView>(Resource.Id.ico_nfc);
				_valrtButton = FindViewById(Resource.Id.btn_alarmCallAlert);
				_aboutButton = FindViewById(Resource.Id.btn_about);
				_nfcWarning = FindViewById<Android.Widget.ImageView>(Resource.Id.imgage_NFC_warning);
				_beaconWarning = FindViewById<Android.Widget.ImageView>(Resource.Id.imgage_beacon_warning);
				_bleWarning = FindViewById<Android.Widget.ImageView>(Resource.Id.imgage_ble_warning);
				_beaconButton = FindViewById(Resource.Id.btn_beacon);
				_nfcButton = FindViewById(Resource.Id.btn_nfc);
				_settingsButton = FindViewById(Resource.Id.btn_settings);
				_exitButton = FindViewById(Resource.Id.btn_exit);
				_menuButton = FindViewById(Resource.Id.menu_btn);

				_alarmProgress = FindViewById<Android.Widget.ProgressBar>(Resource.Id.progress_text);

				_manDownButton = FindViewById(Resource.Id.btn_ManDown);
				_NoMovementsButton = FindViewById(Resource.Id.btn_NoMovements);
				_shakeButton = FindViewById(Resource.Id.btn_Shake);
				_DNDButton = FindViewById(Resource.Id.btn_DND);
				_LWButton = FindViewById(Resource.Id.btn_LW);

				_manDown = FindViewById<Android.Widget.ImageView>(Resource.Id.image_ManDown);
				_shake = FindViewById<Android.Widget.ImageView>(Resource.Id.image_Shake);
				_noMovements = FindViewById<Android.Widget.ImageView>(Resource.Id.image_NoMovements);
				_dontDist = FindViewById<Android.Widget.ImageView>(Resource.Id.image_DND);

				_manDownLock = FindViewById<Android.Widget.ImageView>(Resource.Id.image_ManDown_lock);
				_shakeLock = FindViewById<Android.Widget.ImageView>(Resource.Id.image_Shake_lock);
				_noMovementsLock = FindViewById<Android.Widget.ImageView>(Resource.Id.image_NoMovements_lock);
				_dontDistLock = FindViewById<Android.Widget.ImageView>(Resource.Id.image_DND_lock);

				_manDownText = FindViewById<Android.Widget.TextView>(Resource.Id.text_ManDown);
				_shakeText = FindViewById<Android.Widget.TextView>(Resource.Id.text_Shake);
				_noMovementsText = FindViewById<Android.Widget.TextView>(Resource.Id.text_NoMovements);
				_dontDistText = FindViewById<Android.Widget.TextView>(Resource.Id.text_DND);

				// LoadBar and ShowDisplay run last, after every field above has been assigned.
				LoadBar();

				ShowDisplay();
			});
		}

		public Android.Widget.FrameLayout ConnectionProblemLayout
		{
			get { return _connectionProblemLayout; }
			set { _connectionProblemLayout = value; }
		}

		public Android.Widget.TextView ConnectionProblemText
		{
			get { return _connectionProblemText; }
			set { _connectionProblemText = value; }
		}

		public Android.Widget.LinearLayout NavigationBarPanelElement
		{
			get { return _navigationBarPanelElement; }
			set { _navigationBarPanelElement = value; }
		}

		public Android.Widget.LinearLayout AudioPanel
		{
			get { return _audioPanel; }
			set { _audioPanel = value; }
		}

		public Android.Widget.TextView TextSpeed
		{
			get { return _textSpeed; }
			set { _textSpeed = value; }
		}

		public Android.Widget.ProgressBar ProgressPlayer
		{
			get { return _progressPlayer; }
			set { _progressPlayer = value; }
		}

		public Android.Widget.TextView TextPlayer
		{
			get { return _textPlayer; }
			set { _textPlayer = value; }
		}

		public Android.Widget.ImageView NextButton
		{
			get { return _nextButton; }
			set { _nextButton = value; }
		}

		public Android.Widget.ImageView PrewButton
		{
			get { return _prewButton; }
			set { _prewButton = value; }
		}

		public Android.Widget.ImageView PlayPauseButton
		{
			get { return _playPauseButton; }
			set { _playPauseButton = value; }
		}

		public Android.Widget.ImageView StopButton
		{
			get { return _stopButton; }
			set { _stopButton = value; }
		}

		public Android.Widget.ListView SearchList
		{
			get { return _searchList; }
			set { _searchList = value; }
		}

		public Android.Widget.SearchView SearchViewComponent
		{
			get { return _searchViewComponent; }
			set { _searchViewComponent = value; }
		}

		public Android.Views.View MenuButtonView
		{
			get { return _menuButtonView; }
			set { _menuButtonView = value; }
		}

		public Android.Widget.TextView LabelNavigate
		{
			get { return _labelNavigate; }
			set { _labelNavigate = value; }
		}

		public Android.Widget.ImageView UserState
		{
			get { return _userState; }
			set { _userState = value; }
		}

		public Android.Widget.RelativeLayout AppBase
		{
			get { return _appBase; }
			set { _appBase = value; }
		}

		/// <summary> NotificationController anchors its banners here (the SOS app's header names). </summary>
		public Android.Widget.LinearLayout LayoutHeader => NavigationBarPanelElement;
		/// <summary>
		/// A second alias for the same navigation bar panel, so both names resolve to one view.
		/// </summary>
		public Android.Widget.LinearLayout TopLayoutPanel => NavigationBarPanelElement;

		private void MenuButtonClick()
		{
			TryCatchMethod.ActionTryCatch(() =>
			{
				// Does nothing when no handler is subscribed to MenuButtonClickEvent.
				MenuButtonClickEvent?.Invoke();
			});
		}

		#region Windows

		/// <summary>
		/// Passes the chat key and the fast flag to the camera screen through static CamerasManager
		/// state, not intent extras, so they must be set before StartActivity.
		/// </summary>
		private void ShowRecords(bool fast, MessageKeyType messageKey)
		{
			TryCatchMethod.ActionTryCatch(() =>
			{
				CamerasManager.ChatInfo = messageKey;
				CamerasManager.FastSend = fast;
				Intent addIntent = new Intent(this, typeof(CameraActivity));
				addIntent.SetFlags(ActivityFlags.ClearWhenTaskReset);
				StartActivity(addIntent);
				// Called right after StartActivity so that the fade animations apply to this
				// transition.
				OverridePendingTransition(Resource.Animation.fade_in, Resource.Animation.fade_out);
			});
		}

		/// <summary>
		/// Opens the camera screen only when read permission is present; without it the call
		/// returns silently.
		/// </summary>
		public void OpenRecords(bool fast, MessageKeyType messageKey)
		{
			if (!NavigationUi.Instance.GetReadPermission())
				return;
			if (!NavigationUi.Instance.GetCameraPermission())
			{
				// Without camera permission, stores a one-shot callback that clears itself first
				// and then opens the screen only if state reports the permission as granted.
				CamPermision = (state) =>
				{
					CamPermision = null;
					if (state)
						ShowRecords(fast, messageKey);
				};
			}
			else
				ShowRecords(fast, messageKey);
		}

		/// <summary>
		/// Static entry point that turns a window name into the matching Open* call on the main
		/// activity. Names that match no case do nothing.
		/// </summary>
		public static void OpenWindow(string windowName, bool openApp = true, bool updateInfo = false)
		{
			TryCatchMethod.ActionTryCatch(() =>
			{
				// An empty or null name reopens the current window. For example, with
				// CurrentWindow "MapsActivity" the call reaches OpenMap, which sees the same name
				// and only closes the menu.
				if (string.IsNullOrEmpty(windowName))
				{
					windowName = CurrentWindow;
				}

				AppActivity appActivity = NavigationUi.Instance.AppActivityMain;
				// With no main activity yet, the name is only remembered in CurrentWindow and
				// nothing is opened.
				if (appActivity == null)
				{
					CurrentWindow = windowName;
					return;
				}
				// The login screen is the only target that skips OpenApp.
				if (openApp && windowName != nameof(LoginActivity))
				{
					appActivity.OpenApp();
				}
				switch (windowName)
				{
					case nameof(RecentCallsActivity):
						appActivity.OpenRecentCall();
						return;
					case nameof(RadioActivity):
						appActivity.OpenRadio();
						return;
					case nameof(JobsActivity):
						appActivity.OpenJobList(updateInfo);
						return;
					case nameof(MapsActivity):
						appActivity.OpenMap();
						return;
					case nameof(MessagesActivity):
						appActivity.OpenMessage();
						return;
					case nameof(SettingsActivity):
						appActivity.OpenSetting();
						return;
					case nameof(LogsActivity):
						appActivity.OpenLogs();
						return;
					case nameof(AboutActivity):
						appActivity.OpenAbout();
						return;
					case nameof(SipPhoneActivity):
						appActivity.OpenSipPhone();
						return;
					// The only case that uses break rather than return; both leave the switch, and
					// nothing runs after it.
					case nameof(LoginActivity):
						appActivity.ExitToLogin();
						break;
					case nameof(PTTActivity):
						appActivity.OpenPTT();
						return;
					case nameof(TaskBoxActivity):
						appActivity.OpenTaskBox(updateInfo);
						return;
					case nameof(AlarmCallAlertActivity):
						appActivity.OpenAlarmCallAlert();
						return;
					case nameof(MessagesUsersActivity):
						appActivity.OpenListUsers();
						return;
					case nameof(MessageBoxActivity):
						appActivity.OpenMessageBox(updateInfo);
						return;
					case nameof(BeaconsActivity):
						appActivity.OpenBeacons();
						return;
					default:
						break;
				}
			});
		}

		/// <summary>
		/// Back navigation. In driver state it only closes the menu. Otherwise it pops the
		/// navigation queue and reopens the previous window, falling back to the radio window or
		/// hiding the app.
		/// </summary>
		public void BackClick(bool openApp = true)
		{
			TryCatchMethod.ActionTryCatch(() =>
			{
				if (_driverState)
				{
					CloseMenu();
					return;
				}

				string windowName = "";

				// Taken from the alarm window, which is never queued (see OpenAlarmCallAlert), or
				// when at most one entry is queued and the current window is not radio. Example:
				// queue ["MapsActivity"] with current Maps empties the queue, and the radio window
				// opens.
				if (CurrentWindow == nameof(AlarmCallAlertActivity) ||
					(QueueNavigations.Count <= 1 && CurrentWindow != nameof(RadioActivity)))
				{
					RemoveFromQueue(CurrentWindow);
					CurrentWindow = null;
					// CurrentWindow and _loadFragment are cleared before reopening so the target's
					// Open* method does not mistake it for the window already shown and return
					// early.
					_loadFragment = null;
					if (QueueNavigations.Count == 0)
						windowName = nameof(RadioActivity);
					else
						windowName = QueueNavigations.Last();
					OpenWindow(windowName, openApp, false);
				}
				else if (!(QueueNavigations.Count > 1))
				{
					// Reached with one or no queued entries while the radio window is current: the
					// app is hidden instead of navigating.
					HideApp();
				}
				else
				{

					// More than one entry is queued: drop the current window and go back to the
					// entry now last.
					RemoveFromQueue(CurrentWindow);
					windowName = QueueNavigations.Last();
					// The user list is never a back target. It is dropped too, and the messages
					// window opens instead.
					if (windowName == nameof(MessagesUsersActivity))
					{
						RemoveFromQueue(nameof(MessagesUsersActivity));
						CurrentWindow = null;
						_loadFragment = null;
						OpenWindow(nameof(MessagesActivity), openApp, false);
					}
					else
					{
						CurrentWindow = null;
						_loadFragment = null;
						OpenWindow(windowName, openApp, false);
					}
				}
			});
		}

		/// <summary>
		/// Makes fragment the current window. The name comes from the Java class's simple name, so
		/// it must equal the C# type name for the nameof comparisons elsewhere to match.
		/// </summary>
		private void ShowWindow(AndroidX.Fragment.App.Fragment fragment, bool clear = false, bool addToQueue = true)
		{
			TryCatchMethod.ActionTryCatch(() =>
			{
				_loadFragment = null;
				string fragmentName = fragment.Class.SimpleName;
				CurrentWindow = fragmentName;
				HideToastBack();
				if (addToQueue)
				{
					// clear is passed straight to AddToQueue. Most windows pass true; PTT, task
					// box and message box pass false.
					AddToQueue(fragmentName, clear);
				}

				SetButtonsMenu(fragmentName);

				// In driver state the fragment is not loaded now but parked in _loadFragment, and
				// the menu is closed.
				if (_driverState)
				{
					_loadFragment = fragment;
					CloseMenu();
				}
				else
				{
					LoadFragment(fragment);
				}
				// Unlocks the drawer for every window; OpenAlarmCallAlert locks it again after
				// this returns.
				_drawerLayout.SetDrawerLockMode(DrawerLayout.LockModeUnlocked);
			});
		}

		/// <summary>
		/// Leaves the main screen for login. It starts LoginActivity, then unregisters and clears
		/// the controllers, empties the queue, unloads fragments, detaches handlers and finishes
		/// this activity.
		/// </summary>
		private void LoadLogin()
		{
			TryCatchMethod.ActionTryCatch(() =>
			{
				CurrentWindow = WindowScreenType.LoginActivity.ToString();
				TryCatchMethod.ActionTryCatch(() =>
				{
					Intent addIntent = new Intent(ApplicationContext, typeof(LoginActivity));
					addIntent.SetFlags(ActivityFlags.ClearWhenTaskReset);
					StartActivity(addIntent);
					OverridePendingTransition(Resource.Animation.fade_in, Resource.Animation.fade_out);
				});
				// Each teardown group sits in its own try block, so a failure in one does not skip
				// the ones that follow.
				TryCatchMethod.ActionTryCatch(() =>
				{
					MainController.Instance.Unregister(true);
					MainController.Instance.PTT.ClearAll();
					MainController.Instance.AlarmCallAlert.ClearAll();
					MainController.Instance.Maps.ClearAll();

					AlarmTimer.Unregister();
				});

				ClearQueue("");

				// The login name is assigned again after ClearQueue, right before the fragments
				// are unloaded.
				CurrentWindow = WindowScreenType.LoginActivity.ToString();

				UnloadFragments();

				TryCatchMethod.ActionTryCatch(() =>
				{
					// Detaches DrawerClosed and the SOS hard-button handler before Finish, and
					// marks the state Destroy.
					_drawerLayout.DrawerClosed -= DrawerClosed;
					AppState = AppStateType.Destroy;
					EventManager.SOSHardButtonEvent = null;
					Finish();
				});
			});
		}

		/// <summary>
		/// Shows the alarm window without adding it to the navigation queue (addToQueue false), and
		/// locks the drawer closed while it is shown.
		/// </summary>
		private void OpenAlarmCallAlert()
		{
			TryCatchMethod.ActionTryCatch(() =>
			{
				// Powers on only when the AutoTransmitAlarm setting compares equal to true.
				if (MainController.Instance.Settings.ValueSetting(SwitchElemetnName.AutoTransmitAlarm) == true)
				{
					NavigationUi.Instance.AppActivityMain.PowerOn();
				}
				// If the alarm window is already shown, it is not recreated: the menu closes and
				// the alarm controller is reinitialised.
				if (CurrentWindow == nameof(WindowScreenType.AlarmCallAlertActivity))
				{
					CloseMenu();
					MainController.Instance.AlarmCallAlert.ReInit();
				}
				else
				{
					ShowWindow(AlarmCallAlertActivity.NewInstance(), false, false);
				}
				_drawerLayout.SetDrawerLockMode(DrawerLayout.LockModeLockedClosed);
			});
		}

		private void OpenPTT()
		{
			TryCatchMethod.ActionTryCatch(() =>
			{
				// Same power-on rule as the alarm window, using the AutoTransmit setting.
				if (MainController.Instance.Settings.ValueSetting(SwitchElemetnName.AutoTransmit) == true)
				{
					NavigationUi.Instance.AppActivityMain.PowerOn();
				}
				if (CurrentWindow == nameof(WindowScreenType.PTTActivity))
				{
					CloseMenu();
					return;
				}

				// Uses ShowWindow's defaults: clear false and queued.
				ShowWindow(PTTActivity.NewInstance());
			});
		}

		/// <summary>
		/// The same pattern is used by the radio, recent calls, jobs, map, users, messages,
		/// settings, beacons, logs, SIP phone and about openers: an already current window only
		/// closes the menu; otherwise a new fragment is shown with clear true.
		/// </summary>
		private void OpenRadio()
		{
			TryCatchMethod.ActionTryCatch(() =>
			{
				if (CurrentWindow == nameof(RadioActivity))
				{
					CloseMenu();
					return;
				}

				ShowWindow(RadioActivity.NewInstance(), true);
			});
		}

		private void OpenRecentCall()
		{
			TryCatchMethod.ActionTryCatch(() =>
			{
				if (CurrentWindow == nameof(RecentCallsActivity))
				{
					CloseMenu();
					return;
				}

				ShowWindow(RecentCallsActivity.NewInstance(), true);
			});
		}

		private void OpenTaskBox(bool updateInfo)
		{
			TryCatchMethod.ActionTryCatch(() =>
			{
				// The task notifications for the current task id are cleared before the check, so
				// they are cleared even when the task box is already open.
				NotificationController.Instance.ClearByType(TypeNotify.SendTaskUpdate, true, AppData.TaskId);
				if (CurrentWindow == nameof(TaskBoxActivity))
				{
					CloseMenu();
					// An already open task box reloads only when updateInfo is set.
					if (updateInfo)
						TaskBoxActivity.Instance.ReOpen();
					return;
				}

				ShowWindow(TaskBoxActivity.NewInstance(), false);
			});
		}

		public void OpenJobList(bool updateInfo)
		{
			TryCatchMethod.ActionTryCatch(() =>
			{
				if (CurrentWindow == nameof(JobsActivity))
				{
					CloseMenu();
					// An already open job list reloads only when updateInfo is set.
					if (updateInfo)
						JobsActivity.Instance.ReOpen();
					return;
				}

				ShowWindow(JobsActivity.NewInstance(), true);
			});
		}

		private void OpenMap()
		{
			TryCatchMethod.ActionTryCatch(() =>
			{
				if (CurrentWindow == nameof(MapsActivity))
				{
					CloseMenu();
					return;
				}

				ShowWindow(MapsActivity.NewInstance(), true);
			});
		}

		private void OpenListUsers()
		{
			TryCatchMethod.ActionTryCatch(() =>
			{
				if (CurrentWindow == nameof(MessagesUsersActivity))
				{
					CloseMenu();
					return;
				}

				ShowWindow(MessagesUsersActivity.NewInstance(), true);
			});
		}

		private void OpenMessage()
		{
			TryCatchMethod.ActionTryCatch(() =>
			{
				if (CurrentWindow == nameof(MessagesActivity))
				{
					CloseMenu();
					return;
				}
				ShowWindow(MessagesActivity.NewInstance(), true);
			});
		}

		private void OpenMessageBox(bool updateInfo)
		{
			TryCatchMethod.ActionTryCatch(() =>
			{
				// Clears new-message notifications for the current chat id before the check, so
				// they are cleared even when the message box is already open.
				NotificationController.Instance.ClearByType(TypeNotify.NewMessage, true, AppData.ChatControllerData.ChatId);
				if (CurrentWindow == nameof(MessageBoxActivity))
				{
					CloseMenu();
					if (updateInfo)
						MessageBoxActivity.Instance.ReOpen();
					return;
				}
				// Reuses the existing MessageBoxActivity.Instance rather than creating a fragment,
				// with clear false.
				ShowWindow(MessageBoxActivity.Instance);
			});
		}

		private void OpenSetting()
		{
			TryCatchMethod.ActionTryCatch(() =>
			{
				if (CurrentWindow == nameof(SettingsActivity))
				{
					CloseMenu();
					return;
				}

				ShowWindow(SettingsActivity.NewInstance(), true);
			});
		}

		#endregion
		#region NFC and Beacon

		protected void ShowEnableNFC()
		{
			TryCatchMethod.ActionTryCatch(() =>
			{
				// Intent action that opens the system NFC settings screen.
				Intent intent = new Intent("android.settings.NFC_SETTINGS");
				StartActivity(intent);
			});
		}

		/// <summary>
		/// Closes the menu first. If NFC is disabled it offers a dialog whose OK action is
		/// ShowEnableNFC; otherwise it opens the NFC flow of the given type.
		/// </summary>
		public void NFCButtonClick(NFCDialogType nFC)
		{
			TryCatchMethod.ActionTryCatch(() =>
			{
				CloseMenu();
				if (!IsEnabledNFC)
				{
					MainController.Instance.ShowDialogOkNo(Localize.CurrentLanguage.NFCDisable, ShowEnableNFC, okString: Localize.CurrentLanguage.EnableNFc, noString: Localize.CurrentLanguage.AlertMessage_Yes);
					return;
				}
				OpenNFC(nFC);
			});
		}

		private void OpenBeacons()
		{
			TryCatchMethod.ActionTryCatch(() =>
			{
				if (CurrentWindow == nameof(BeaconsActivity))
				{
					CloseMenu();
					return;
				}

				ShowWindow(BeaconsActivity.NewInstance(), true);
			});
		}

		#endregion

		private void OpenLogs()
		{
			TryCatchMethod.ActionTryCatch(() =>
			{
				if (CurrentWindow == nameof(LogsActivity))
				{
					CloseMenu();
					return;
				}

				ShowWindow(LogsActivity.NewInstance(), true);
			});
		}

		public void OpenSipPhone()
		{
			TryCatchMethod.ActionTryCatch(() =>
			{
				if (CurrentWindow == nameof(SipPhoneActivity))
				{
					CloseMenu();
					return;
				}

				ShowWindow(SipPhoneActivity.NewInstance(), true);
			});
		}

		#region LoneWorker

		/// <summary>
		/// Applies a lone-worker state change. A positive durationSec sets the period in
		/// milliseconds and restarts the remaining time; zero or less keeps the current values.
		/// Example: 300 gives LWMS and LWLeft of 300000. Unlike its neighbours, this method is not
		/// wrapped in ActionTryCatch.
		/// </summary>
		public void OpenLW(int durationSec, LWStateType lWState)
		{
			SourseConnect sourse = new SourseConnect()
			{
				CurrentMode = CallMode.LoneWorkerWindow,
				CurrentWindow = TypeWindow.LW
			};

			switch (lWState)
			{
				case LWStateType.Start:
					if (durationSec > 0)
					{
						LoneWorker.LWMS = durationSec * 1000;
						LoneWorker.LWLeft = LoneWorker.LWMS;
						LoneWorker.LWState = LWStateType.Start;
					}
					MainController.Instance.LW.StartTimerLW();
					MainController.Instance.ShowLWWindow(sourse);
					break;
				// Reset marks the state Start only when a duration is given, then resets the timer
				// with false.
				case LWStateType.Reset:
					if (durationSec > 0)
					{
						LoneWorker.LWMS = durationSec * 1000;
						LoneWorker.LWLeft = LoneWorker.LWMS;
						LoneWorker.LWState = LWStateType.Start;
					}
					MainController.Instance.LW.ResetLW(false);
					break;
				case LWStateType.ServerRun:
					if (durationSec > 0)
					{
						LoneWorker.LWMS = durationSec * 1000;
						LoneWorker.LWLeft = LoneWorker.LWMS;
						LoneWorker.LWState = LWStateType.ServerRun;
					}
					// The window is shown only when InitLW succeeds; on failure the state becomes
					// Stop.
					var bl = MainController.Instance.LW.InitLW();
					if (bl)
						MainController.Instance.ShowLWWindow(sourse);
					else
						LoneWorker.LWState = LWStateType.Stop;
					break;
				case LWStateType.Stop:
					// Stop acts only on a locally started session. For example, a ServerRun state
					// returns here without stopping anything.
					if (LoneWorker.LWState != LWStateType.Start)
						return;
					MainController.Instance.LW.StopLW(false);
					LoneWorker.LWState = LWStateType.Stop;
					break;
				default:
					break;
			}
		}

		/// <summary>
		/// Fills the lone-worker menu text and time in minutes. The time arrows are enabled at full
		/// opacity only when no local session is running and the session is not server-driven;
		/// otherwise they are disabled and dimmed to half opacity.
		/// </summary>
		private void SetTextLW()
		{
			TryCatchMethod.ActionTryCatch(() =>
			{
				_lwTextMenu.Text = Localize.CurrentLanguage.LoneWorker;
				_lwTextTimeMenu.Text = LoneWorker.LWMin.ToString() + " " + Localize.CurrentLanguage.Min;
				if (LoneWorker.LWState != LWStateType.Start && !LoneWorker.ServerLW)
				{
					_lwTimeMenulayout.Alpha = 1.0f;
					_LWLeft.Enabled = true;
					_LWRight.Enabled = true;
					_lwTextTimeMenu.Enabled = true;
				}
				else
				{
					_lwTimeMenulayout.Alpha = 0.5f;
					_LWLeft.Enabled = false;
					_LWRight.Enabled = false;
					_lwTextTimeMenu.Enabled = false;
				}
			});
		}
		#endregion
		private void OpenAbout()
		{
			TryCatchMethod.ActionTryCatch(() =>
			{
				if (CurrentWindow == nameof(AboutActivity))
				{
					CloseMenu();
					return;
				}

				ShowWindow(AboutActivity.NewInstance(), true);
			});
		}
		private void RegisterEvent()
		{
			TryCatchMethod.ActionTryCatch(() =>
			{
				// Always detaches the previous handlers first, then attaches new ones only in
				// simplified mode.
				UnRegisterEvent();

				if (!AppData.SimplifiedMode) return;

				// Each assignment goes through a setter that drops the previous delegate before
				// subscribing this one, so repeated registration never stacks duplicate handlers.
				TalkStateAction = DrawPTT;
				HomeNotificationEvent = DrawHomeGroup;
				PTTInfoEvent = DrawPTTUser;
				WriteUserInfo = DrawGroupUser;
				AlarmInfoEvent = DrawAlarm;

				PTTBOXOpenedAction = PTTBOXOpened;
				AlarmClosedAction = AlarmClosed;
				UpdateHomeGroupAction = UpdateHomeGroup;
				BatteryLevel = DrawBattery;
				SignalTypeAction = DrawGps;
				WifiSignalAction = DrawWifi;
				OpenSettingsAction = OpenSettings;
				ReconnectEvent = Reconnect;
				ConnectionRestoredAction = ConnectionRestored;
				AddGroupActionList = AddGroupAction;
			});
		}

		/// <summary>
		/// Resets the reconnect flag and detaches nine handlers. The battery, GSM, Wi-Fi,
		/// open-settings and group-list handlers are not changed here.
		/// </summary>
		public void UnRegisterEvent()
		{
			TryCatchMethod.ActionTryCatch(() =>
			{
				_reconnectState = false;

				PTTBOXOpenedAction = null;
				TalkStateAction = null;
				HomeNotificationEvent = null;
				PTTInfoEvent = null;
				WriteUserInfo = null;
				AlarmInfoEvent = null;
				ReconnectEvent = null;
				ConnectionRestoredAction = null;
				UpdateHomeGroupAction = null;

			});
		}

		/// <summary>
		/// Write-only static setter. It unsubscribes the stored delegate, subscribes the new value
		/// (null only detaches) and stores it. Because the backing field is static, it is shared by
		/// every AppActivity instance, and the last assignment owns the subscription. The setters
		/// below follow the same pattern for their own events.
		/// </summary>
		protected static Action<List<string>> AddGroupActionList
		{
			set
			{
				if (_addGroupActionList != null)
					EventManager.AddGroupActionList -= _addGroupActionList;
				if (value != null)
					EventManager.AddGroupActionList += value;
				_addGroupActionList = value;
			}
		}

		protected static Action OpenSettingsAction
		{
			set
			{
				if (_openSettings != null)
					EventManager.OpenSettings -= _openSettings;
				if (value != null)
					EventManager.OpenSettings += value;
				_openSettings = value;
			}
		}

		protected static Action<SignalType> WifiSignalAction
		{
			set
			{
				if (_wifiSignalAction != null)
					EventManager.WifiSignal -= _wifiSignalAction;
				if (value != null)
					EventManager.WifiSignal += value;
				_wifiSignalAction = value;
			}
		}

		protected static Action<SignalType, GsmType> SignalTypeAction
		{
			set
			{
				if (_signalTypeAction != null)
					EventManager.GsmSignal -= _signalTypeAction;
				if (value != null)
					EventManager.GsmSignal += value;
				_signalTypeAction = value;
			}
		}

		protected static Action<int> BatteryLevel
		{
			set
			{
				if (_battery != null)
					EventManager.BatteryLevel -= _battery;
				if (value != null)
					EventManager.BatteryLevel += value;
				_battery = value;
			}
		}

		protected static Action<string, string, string> WriteUserInfo
		{
			set
			{
				if (_writeUserInfo != null)
					EventManager.WriteUserInfo -= _writeUserInfo;
				if (value != null)
					EventManager.WriteUserInfo += value;
				_writeUserInfo = value;
			}
		}

		protected static Action<string, string> PTTInfoEvent
		{
			set
			{
				if (_pTTInfoEvent != null)
					EventManager.PTTInfoEvent -= _pTTInfoEvent;
				if (value != null)
					EventManager.PTTInfoEvent += value;
				_pTTInfoEvent = value;
			}
		}

		protected static Action<string, string> HomeNotificationEvent
		{
			set
			{
				if (_homeNotificationEvent != null)
					EventManager.HomeNotificationInfoEvent -= _homeNotificationEvent;
				if (value != null)
					EventManager.HomeNotificationInfoEvent += value;
				_homeNotificationEvent = value;
			}
		}

		protected static Action<string> TalkStateAction
		{
			set
			{
				if (_talkStateAction != null)
					EventManager.TalkStateEvent -= _talkStateAction;
				if (value != null)
					EventManager.TalkStateEvent += value;
				_talkStateAction = value;
			}
		}

		protected static Action ConnectionRestoredAction
		{
			set
			{
				if (_connectionRestored != null)
					EventManager.ConnectionRestored -= _connectionRestored;
				if (value != null)
					EventManager.ConnectionRestored += value;
				_connectionRestored = value;
			}
		}

		protected static Action UpdateHomeGroupAction
		{
			set
			{
				if (_updateHomeGroup != null)
					EventManager.UpdateHomeGroup -= _updateHomeGroup;
				if (value != null)
					EventManager.UpdateHomeGroup += value;
				_updateHomeGroup = value;
			}
		}

		protected static Action ReconnectEvent
		{
			set
			{
				if (_reconnectEvent != null)
					EventManager.ReconnectEvent -= _reconnectEvent;
				if (value != null)
					EventManager.ReconnectEvent += value;
				_reconnectEvent = value;
			}
		}

		protected static Action<string, string, string> AlarmInfoEvent
		{
			set
			{
				if (_alarmInfoEvent != null)
					EventManager.AlarmInfoEvent -= _alarmInfoEvent;
				if (value != null)
					EventManager.AlarmInfoEvent += value;
				_alarmInfoEvent = value;
			}
		}

		protected static Action AlarmClosedAction
		{
			set
			{
				if (_alarmClosed != null)
					EventManager.AlarmClosed -= _alarmClosed;
				if (value != null)
					EventManager.AlarmClosed += value;
				_alarmClosed = value;
			}
		}

		protected static Action<bool> PTTBOXOpenedAction
		{
			set
			{
				if (_pTTBOXOpenedAction != null)
					EventManager.PTTBOXOpened -= _pTTBOXOpenedAction;
				if (value != null)
					EventManager.PTTBOXOpened += value;
				_pTTBOXOpenedAction = value;
			}
		}

		/// <summary>
		/// Stops the GSM timer if one exists and drops the reference, so calling it again with no
		/// timer is harmless.
		/// </summary>
		protected void StopTimerGSM()
		{
			TryCatchMethod.ActionTryCatch(() =>
			{
				if (_timerGSM != null)
				{
					_timerGSM.Stop();
				}

				_timerGSM = null;
			});
		}
	}
}
