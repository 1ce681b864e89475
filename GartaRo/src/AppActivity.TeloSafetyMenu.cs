/*
 * Runs the "Telo" safety submenu. It picks one of four safety features (lone worker, man down,
 * shake, no movements), shows its title, its on/off state and its position among the enabled ones,
 * and maps button presses to toggling the feature or opening its screen. The registered-service
 * flags in AppData.CurrentRegisterService decide which features exist. _teloSelectSafety holds the
 * current choice and is shared by every handler. OpenTeloSelectSafety must run first to switch the
 * window and pick an initial feature. After that, the arrow and second-left handlers change the
 * selection or a setting and redraw through DrawSelectSafety.
 */
using System;
using System.Collections.Generic;
using System.Timers;
using System.Threading;
using AndroidX.DrawerLayout.Widget;
using Android.App;
using Android.Views;
using Android.Widget;
using Android.Content.PM;
using LocalizeBase;
using Android.OS;
using Android.Util;
using Android.Provider;
using Android.Content;
using Android.Graphics.Drawables;
using AndroidX.AppCompat.App;
using AndroidX.AppCompat.Widget;
using Android.Text.Method;
using Java.Lang;
using Android.Runtime;
using Android.Graphics;
using Android.Content.Res;
using Android.Text;
using PortSip;
using Android.Net.Wifi;
using Android.Media;
using Android.Nfc;
using Android.Nfc.Tech;
using Android.Locations;
using Android.Views.InputMethods;
using Android.Net;
using Android.Views.Animations;
using ZXing;
using AndroidX.Core.Content;
using Android.Bluetooth;
using Exception = System.Exception;

namespace GartaRo
{
	public partial class AppActivity : NFCReader, Java.Lang.Thread.IUncaughtExceptionHandler, Android.Content.IDialogInterfaceOnKeyListener
    {
		/// <summary>
		/// Static, so all activity instances read and write one value; it starts as Destroy.
		/// </summary>
		public static AppStateType AppState = AppStateType.Destroy;


		#region ALARM

		public static string ExtraParam = "ExtraParam";
		public static string ExtraId = "ExtraId";
		public static string ExtraMessageId = "ExtraMessageId";

		private static bool _showMandown = false;

		private bool _barState = false;
		private Handler _mHandler = new Handler(Android.OS.Looper.MainLooper);
		private string _window = string.Empty;
		private ButtonFill AlarmTimer = new ButtonFill(1500, 500, 64, 2, 3);

		protected List<BotBarType> LeftBars = new List<BotBarType>();
		protected List<BotBarType> RightBars = new List<BotBarType>();
		protected List<BotBarItems> Elements = new List<BotBarItems>();

		private Dictionary<BotBarItems, BotBarType> ActiveElement = new Dictionary<BotBarItems, BotBarType>();

		private string _curentFragmentName = string.Empty;
		internal static List<string> QueueNavigations = new List<string>();

		#endregion


		#region telo

		public List<Android.Views.ViewStates?> ListStates = new List<Android.Views.ViewStates?>();
		public List<Android.Views.View> ListButtons = new List<Android.Views.View>();
		private string _textInputSourse = "";
		int _lockTime = 100;
		/// <summary>
		/// Both timestamps start at the AppData clock value read when this activity instance is
		/// constructed.
		/// </summary>
		DateTime _timeLeftArr = AppData.DataTimeNow;
		DateTime _timeRightArr = AppData.DataTimeNow;

		TypeTeloWindow _typeTeloWindow = TypeTeloWindow.Main;

		private string _dispatcherInput = string.Empty;
		/// <summary>
		/// Вызов
		/// </summary>
		SortedList<int, RadioType> Dispatchers = new SortedList<int, RadioType>() { };
		int _indexDispatcher = 0;

		private string _groupInput = string.Empty;
		/// <summary>
		/// Группа
		/// </summary>
		SortedList<int, RadioType> Groups = new SortedList<int, RadioType>() { };
		int _indexGroup = 0;

		private string _radioInput = string.Empty;
		/// <summary>
		/// Радио
		/// </summary>
		SortedList<int, RadioType> Radios = new SortedList<int, RadioType>() { };
		int _index = 0;

		TypeTeloSelectContact _teloSelectContact = TypeTeloSelectContact.Radio;

		int _selectorIndex = 0;

		protected int _displayRotation = 0;

		TypeTeloSelectSettings _teloSelectSettings = TypeTeloSelectSettings.Language;

		int _indexLW = 0;

		protected bool ShowDialogWindow = false;

		TypeTeloSelectLogs _teloSelectLogs = TypeTeloSelectLogs.IncomingMessages;

		#endregion



		#region TELO


		/// <summary>
		/// The top-level Telo menu starts on the Safety entry.
		/// </summary>
		TypeTeloMenu _teloMenu = TypeTeloMenu.Safety;

		/// <summary>
		/// Starts on lone worker. OpenTeloSelectSafety overwrites it whenever at least one feature
		/// is enabled.
		/// </summary>
		TypeTeloSelectSafety _teloSelectSafety = TypeTeloSelectSafety.LW;

		/// <summary>
		/// With only two entries, left toggles between them. Settings returns to Safety only when
		/// GetSafetyCount is above zero, otherwise it stays on Settings. The menu is redrawn even
		/// when nothing changed.
		/// </summary>
		void SelectMenu_LeftArr()
		{
			switch (_teloMenu)
			{
				case TypeTeloMenu.Safety:
					_teloMenu = TypeTeloMenu.Settings;
					break;
				case TypeTeloMenu.Settings:
					if (GetSafetyCount > 0)
						_teloMenu = TypeTeloMenu.Safety;
					break;
			}
			DrawMenu();
		}

		/// <summary>
		/// Identical to SelectMenu_LeftArr, so both arrows act the same on this two-entry menu.
		/// </summary>
		void SelectMenu_RightArr()
		{
			switch (_teloMenu)
			{
				case TypeTeloMenu.Safety:
					_teloMenu = TypeTeloMenu.Settings;
					break;
				case TypeTeloMenu.Settings:
					if (GetSafetyCount > 0)
						_teloMenu = TypeTeloMenu.Safety;
					break;
			}
			DrawMenu();
		}

		/// <summary>
		/// Reads the localized label on each access, so a language change shows without caching.
		/// </summary>
		string Safety_TopText
		{
			get
			{
				return Localize.CurrentLanguage.SettingsList_Safety;
			}
		}

		/// <summary>
		/// Prepares and draws the safety submenu. The if-chain gives the initial selection the
		/// priority LW, then ManDown, then Shake, then NoMovements. If none is enabled, the
		/// previous _teloSelectSafety is kept. The window type is set and animation stopped before
		/// the top and body are drawn.
		/// </summary>
		void OpenTeloSelectSafety()
		{

			TryCatchMethod.ActionTryCatch(() => {
				
				GetTeloWindow = TypeTeloWindow.SelectSafety;
				StopAnimation();


				if ((AppData.CurrentRegisterService.LW && AppData.CurrentRegisterService.LWStart) || LoneWorker.LWState == LWStateType.Alarm)
					_teloSelectSafety = TypeTeloSelectSafety.LW;
				else if (AppData.CurrentRegisterService.ManDown)
					_teloSelectSafety = TypeTeloSelectSafety.Mandown;
				else if (AppData.CurrentRegisterService.Shake)
					_teloSelectSafety = TypeTeloSelectSafety.Shake;
				else if (AppData.CurrentRegisterService.NoMovements)
					_teloSelectSafety = TypeTeloSelectSafety.NoMovements;

				DrawTelloTop();
				DrawSelectSafety();
			});
		}
		/// <summary>
		/// Sets the side icons from fixed asset paths under "Telo/": telo_ok.png on the left and
		/// telo_closed.png on the right. The second-left state gets false with the bare folder
		/// path. None of the values depend on the current selection.
		/// </summary>
		void SelectSafety_SetRightLeftIco()
		{
			TryCatchMethod.ActionTryCatch(() =>
			{
				var selectLeft = string.Format("Telo/");
				var notSelectLeft = string.Format("Telo/");

				selectLeft += "telo_closed.png";
				notSelectLeft += "telo_ok.png";

				var isLeft = true;
				var isLeft1 = true;
				var isLeft2 = true;
				DrawNextPrew(isLeft1);

				var curLWState = "Telo/";
				var state1 = false;
				SetStateLeft2(state1, curLWState);


				SetStateLeft(isLeft, notSelectLeft);
				SetStateRight(isLeft2, selectLeft);

			});
		}

		/// <summary>
		/// Counts the enabled features, from 0 to 4. Lone worker counts when it is both enabled and
		/// started, or whenever LoneWorker is in Alarm regardless of the flags. Example: LW enabled
		/// but not started and no alarm, ManDown and Shake enabled, gives 2.
		/// </summary>
		int GetSafetyCount
		{
			get
			{
				int count = 0;
				if ((AppData.CurrentRegisterService.LW && AppData.CurrentRegisterService.LWStart) || LoneWorker.LWState == LWStateType.Alarm)
					count++;
				if (AppData.CurrentRegisterService.ManDown)
					count++;
				if (AppData.CurrentRegisterService.Shake)
					count++;
				if (AppData.CurrentRegisterService.NoMovements)
					count++;

				return count;
			}
		}

		/// <summary>
		/// Draws the selected feature. Each enabled feature gets a 1-based position in the fixed
		/// order LW, ManDown, Shake, NoMovements; a disabled feature keeps position 1. Example:
		/// only ManDown and NoMovements enabled with NoMovements selected gives isNMIndex 2 and
		/// count 2, drawn as "2/2".
		/// </summary>
		void DrawSelectSafety()
		{
			TryCatchMethod.ActionTryCatch(() =>
			{
				string titleText = string.Empty;
				string infoText = string.Empty;
				int count = 0;

				int isLWIndex = 1;
				int isMDIndex = 1;
				int isShIndex = 1;
				int isNMIndex = 1;

				// Same lone-worker test as GetSafetyCount, so the total shown here matches the
				// count used by the arrow handlers.
				if ((AppData.CurrentRegisterService.LW && AppData.CurrentRegisterService.LWStart) || LoneWorker.LWState == LWStateType.Alarm)
				{
					count++;
					isLWIndex = count;
				}
				if (AppData.CurrentRegisterService.ManDown)
				{
					count++;
					isMDIndex = count;
				}
				if (AppData.CurrentRegisterService.Shake)
				{
					count++;
					isShIndex = count;
				}
				if (AppData.CurrentRegisterService.NoMovements)
				{
					count++;
					isNMIndex = count;
				}

                string activitityText = string.Empty;
				bool activity = false;

				// For lone worker, the On/Off text reflects the alarm state; the other three read
				// their stored switch settings. An unmatched selection leaves all three strings
				// empty.
				switch (_teloSelectSafety)
				{
					case TypeTeloSelectSafety.LW:
						{
							titleText = Localize.CurrentLanguage.LoneWorker.ToUpper();
							infoText = string.Format("{0}/{1}", isLWIndex.ToString(), count.ToString());
							activity = (LoneWorker.LWState == LWStateType.Alarm);
							activitityText = activity ? Localize.CurrentLanguage.On : Localize.CurrentLanguage.Off;
						}
						break;
					case TypeTeloSelectSafety.Shake:
						{
							titleText = Localize.CurrentLanguage.Shake.ToUpper();
							infoText = string.Format("{0}/{1}", isShIndex.ToString(), count.ToString());
							activity = MainController.Instance.Settings.ValueSetting(SwitchElemetnName.Shake);
							activitityText = activity ? Localize.CurrentLanguage.On : Localize.CurrentLanguage.Off;
						}
						break;
					case TypeTeloSelectSafety.Mandown:
						{
							titleText = Localize.CurrentLanguage.ManDown.ToUpper();
							infoText = string.Format("{0}/{1}", isMDIndex.ToString(), count.ToString());
							activity = MainController.Instance.Settings.ValueSetting(SwitchElemetnName.ManDown);
							activitityText = activity ? Localize.CurrentLanguage.On : Localize.CurrentLanguage.Off;
						}
						break;
					case TypeTeloSelectSafety.NoMovements:
						{
							titleText = Localize.CurrentLanguage.Menu_NoMovements.ToUpper();
							activity = MainController.Instance.Settings.ValueSetting(SwitchElemetnName.NoMovements);
							activitityText = activity ? Localize.CurrentLanguage.On : Localize.CurrentLanguage.Off;
							infoText = string.Format("{0}/{1}", isNMIndex.ToString(), count.ToString());
						}
						break;
				}

				// Title goes to the first center line, On/Off to the second, and the position such
				// as "1/3" to the bottom line.
				DrawTelloCenter(titleText);
				DrawTelloCenter2(activitityText);
				DrawTelloBot(infoText);
			});
		}

		/// <summary>
		/// For shake, man down and no movements, flips the stored switch and then redraws so the
		/// On/Off text updates. For lone worker it acts only during an alarm. In that case it opens
		/// the started lone-worker screen and then the alarm screen, and returns without redrawing
		/// this menu. Outside an alarm, lone worker only gets a redraw.
		/// </summary>
		void SelectSafety_LeftSecond()
		{
			TryCatchMethod.ActionTryCatch(() =>
			{
				bool activity = false;
				switch (_teloSelectSafety)
				{
					case TypeTeloSelectSafety.Shake:
						{
							activity = MainController.Instance.Settings.ValueSetting(SwitchElemetnName.Shake);
							MainController.Instance.Settings.ValueSetting(SwitchElemetnName.Shake, !activity);
						}break;
					case TypeTeloSelectSafety.Mandown:
						{
							activity = MainController.Instance.Settings.ValueSetting(SwitchElemetnName.ManDown);
							MainController.Instance.Settings.ValueSetting(SwitchElemetnName.ManDown, !activity);
						}break;
					case TypeTeloSelectSafety.NoMovements:
						{
							activity = MainController.Instance.Settings.ValueSetting(SwitchElemetnName.NoMovements);
							MainController.Instance.Settings.ValueSetting(SwitchElemetnName.NoMovements, !activity);
						}break;
					case TypeTeloSelectSafety.LW:
						{
							activity = (LoneWorker.LWState == LWStateType.Alarm);
							if (activity)
							{
								OpenStartedLW();
								OpenTeloLWAlarm();
								return;
							}
							
						}break;
				}
				DrawSelectSafety();
			});
		}

		/// <summary>
		/// Resets the selection to lone worker before going back to the Telo menu.
		/// </summary>
		void SelectSafety_Red()
		{
			TryCatchMethod.ActionTryCatch(() =>
			{
				_teloSelectSafety = TypeTeloSelectSafety.LW;
				OpenTeloMenu();
			});
		}
		/// <summary>
		/// Opens the detail screen of the selected feature. Lone worker goes to the alarm screen
		/// while LoneWorker is in Alarm, and to the normal lone-worker screen otherwise.
		/// </summary>
		void SelectSafety_Green()
		{
			switch (_teloSelectSafety)
			{
				case TypeTeloSelectSafety.LW:
					{
						if (LoneWorker.LWState == LWStateType.Alarm)
							OpenTeloLWAlarm();
						else OpenTeloLW();
					}
					break;
				case TypeTeloSelectSafety.Shake:
					{
						OpenTeloShake();
					}
					break;
				case TypeTeloSelectSafety.Mandown:
					{
						OpenTeloMD();
					}
					break;
				case TypeTeloSelectSafety.NoMovements:
					{
						OpenTeloNM();
					}
					break;
			}
		}

		/// <summary>
		/// Moves the selection forward, skipping disabled features, then redraws.
		/// </summary>
		void SelectSafety_RightArr()
		{

			// With no feature enabled there is nothing to select. The user goes to the main screen
			// when GetCountMenu is 1, otherwise back to the Telo menu. This guard also ends the
			// recursion below: with at least one feature enabled and the flags unchanged, the
			// cycle reaches it within four steps. Example: LW selected and only Shake enabled goes
			// LW to Mandown (off, recurse) to Shake, then draws.
			if (GetSafetyCount == 0)
			{
				if (GetCountMenu == 1)
				{
					OpenTeloMain();
				}
				else
				{
					OpenTeloMenu();
				}
				return;
			}
			// Steps forward in the fixed cycle LW → ManDown → Shake → NoMovements → LW, and
			// recurses past every feature whose service flag is off. Here the LW step uses the
			// same test as GetSafetyCount, which requires LWStart or an active alarm.
			switch (_teloSelectSafety)
			{
				case TypeTeloSelectSafety.LW:
					{
						_teloSelectSafety = TypeTeloSelectSafety.Mandown;
						if (!AppData.CurrentRegisterService.ManDown)
						{
							SelectSafety_RightArr();
							return;
						}
					}
					break;
				case TypeTeloSelectSafety.Mandown:
					{
						_teloSelectSafety = TypeTeloSelectSafety.Shake;
						if (!AppData.CurrentRegisterService.Shake)
						{
							SelectSafety_RightArr();
							return;
						}
					}
					break;
				case TypeTeloSelectSafety.Shake:
					{
						_teloSelectSafety = TypeTeloSelectSafety.NoMovements;
						if (!AppData.CurrentRegisterService.NoMovements)
						{
							SelectSafety_RightArr();
							return;
						}
					}
					break;
				case TypeTeloSelectSafety.NoMovements:
					{
						_teloSelectSafety = TypeTeloSelectSafety.LW;
						if (!((AppData.CurrentRegisterService.LW && AppData.CurrentRegisterService.LWStart) || LoneWorker.LWState == LWStateType.Alarm))
						{
							SelectSafety_RightArr();
							return;
						}
					}
					break;
			}
			DrawSelectSafety();
		}

		/// <summary>
		/// Mirror of SelectSafety_RightArr, cycling backward LW, NoMovements, Shake, Mandown, LW
		/// and recursing past disabled features. It relies on the same zero-count guard to stop.
		/// Example: Mandown selected and only NoMovements enabled goes Mandown to LW (off, recurse)
		/// to NoMovements, then draws.
		/// </summary>
		void SelectSafety_LeftArr()
		{


			if (GetSafetyCount == 0)
			{
				if (GetCountMenu == 1)
				{
					OpenTeloMain();
				}
				else
				{
					OpenTeloMenu();
				}
				return;
			}

			switch (_teloSelectSafety)
			{
				case TypeTeloSelectSafety.LW:
					{
						_teloSelectSafety = TypeTeloSelectSafety.NoMovements;
						if (!AppData.CurrentRegisterService.NoMovements)
						{
							SelectSafety_LeftArr();
							return;
						}
					}
					break;
				case TypeTeloSelectSafety.Mandown:
					{
						_teloSelectSafety = TypeTeloSelectSafety.LW;
						if (!((AppData.CurrentRegisterService.LW && AppData.CurrentRegisterService.LWStart) || LoneWorker.LWState == LWStateType.Alarm))
						{
							SelectSafety_LeftArr();
							return;
						}
					}
					break;
				case TypeTeloSelectSafety.Shake:
					{
						_teloSelectSafety = TypeTeloSelectSafety.Mandown;
						if (!AppData.CurrentRegisterService.ManDown)
						{
							SelectSafety_LeftArr();
							return;
						}
					}
					break;
				case TypeTeloSelectSafety.NoMovements:
					{
						_teloSelectSafety = TypeTeloSelectSafety.Shake;
						if (!AppData.CurrentRegisterService.Shake)
						{
							SelectSafety_LeftArr();
							return;
						}
					}
					break;
			}
			DrawSelectSafety();
		}

		#endregion

		/// <summary>
		/// Holder for the views of one bottom-bar item: a frame, two image views, a container and a
		/// text view. All fields are public and stay null until assigned.
		/// </summary>
		public class BotBarType
		{
			public Android.Widget.FrameLayout Frame;
			public Android.Widget.ImageView ImageSrc;
			public Android.Widget.ImageView ImageInfo;
			public Android.Views.View Container;
			public Android.Widget.TextView Text;
		}
	}
}
