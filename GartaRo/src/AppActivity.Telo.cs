/*
 * Implements the small-screen part of the activity: a three-button icon dialog, per-device
 * hardware key mappings that turn key events into the activity's click handlers, and carousel
 * screens for log settings, language and the top menu. Each key handler first checks an AppData
 * device flag, then sets the ref supportDevice flag, writes a diagnostic log line and dispatches
 * on the key code, returning true or false per key. The screens keep their position in shared
 * fields (_teloSelectLogs, _teloMenu, GetTeloWindow). Arrow handlers step that position in a cycle
 * and then redraw. The Open methods set GetTeloWindow first and only then draw.
 */
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.Graphics;
using Android.Hardware;
using Android.Net;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidBase;
using AndroidX.Core.App;
using AndroidX.Core.Content;
using Java.Lang;
using Java.Util;

namespace GartaRo
{
	public partial class AppActivity : NFCReader, Java.Lang.Thread.IUncaughtExceptionHandler, Android.Content.IDialogInterfaceOnKeyListener
	{

		#region Dialogs

		/// <summary>
		/// Stores the three callbacks and shows the dialog, then picks icons for up to three
		/// buttons. With a neutral label: the second left slot gets a close icon when no is
		/// present, the right slot gets the cancel icon, and the left slot gets the refresh icon
		/// when ok is present. Without one: the second left slot is hidden, the right slot gets the
		/// close icon and the left slot gets the ok icon. Example: ok "OK", no null, netral "Retry"
		/// gives a hidden second left slot, cancel on the right and refresh on the left.
		/// </summary>
		public void DrawDialog(string tittle, string text, string ok, string no, string netral, System.Action actionOk, System.Action actionNo, System.Action actionNetral)
		{
			// The callbacks are kept in fields so the button handlers can run them later; each
			// call to this method overwrites the callbacks of any earlier dialog.
			ActionDialogOk = actionOk;
			ActionDialogNo = actionNo;
			ActionDialogNetral = actionNetral;
			ShowDialogWindow = true;

			TeloDialogTittle.Text = tittle;
			TeloDialogText.Text = text;

			// All three paths start as the folder prefix; only the branch taken appends a file
			// name, so a path that is not extended is never shown because its slot is set
			// invisible.
			var path_left = "Telo/";
			var path_right = "Telo/";
			var path_left2 = "Telo/";

			if (!string.IsNullOrEmpty(netral))
			{
				path_left += "telo_cancel.png";
				path_right += "telo_refresh.png";
				// The display flag chooses between the two close-icon variants.
				path_left2 += AppData.DisplayEnable_160_120 ? "telo_closed.png" : "telo_closed_1.png";

				// The literal text "null" counts as absent here, just like an empty or null
				// string.
				if (string.IsNullOrEmpty(no) || no.Equals("null"))
					SetStateLeftDialog2(false, string.Empty);
				else
					SetStateLeftDialog2(true, path_left2);

				if (string.IsNullOrEmpty(netral))
					SetStateRightDialog(false, string.Empty);
				else
					SetStateRightDialog(true, path_left);

				if (string.IsNullOrEmpty(ok) || ok.Equals("null"))
					SetStateLeftDialog(false, string.Empty);
				else
					SetStateLeftDialog(true, path_right);

			}
			else
			{
				path_right += "telo_ok.png";
				path_left += AppData.DisplayEnable_160_120 ? "telo_closed.png" : "telo_closed_1.png";

				SetStateLeftDialog2(false, string.Empty);

				// In this branch only a null or empty no hides the right slot; the text "null"
				// does not.
				if (string.IsNullOrEmpty(no))
					SetStateRightDialog(false, string.Empty);
				else
					SetStateRightDialog(true, path_left);

				// The ok label hides the left slot on null, empty or the text "null" in both
				// branches.
				if (string.IsNullOrEmpty(ok) || ok.Equals("null"))
					SetStateLeftDialog(false, string.Empty);
				else
					SetStateLeftDialog(true, path_right);
			}

			// Runs after all three slot states are set, so it sees the final visibility of every
			// button.
			Dialog_SetRightLeftIco();
		}

		/// <summary>
		/// Loads the icon from a raw resource path and makes the slot visible, or marks it Gone so
		/// it takes no layout space. The early return keeps the visible case from falling through
		/// to Gone. SetStateLeftDialog and SetStateRightDialog follow the same pattern for their
		/// own views.
		/// </summary>
		private void SetStateLeftDialog2(bool stateLeft, string pathLeft)
		{
			if (stateLeft)
			{
				TeloDialogLeft2.SetImageDrawable(DataImages.GetIcoDrawable(pathLeft, ResType.Raw, null));
				TeloDialogLeft2.Visibility = ViewStates.Visible;
				return;
			}
			TeloDialogLeft2.Visibility = ViewStates.Gone;
		}

		private void SetStateLeftDialog(bool stateLeft, string pathLeft)
		{
			if (stateLeft)
			{
				TeloDialogLeft.SetImageDrawable(DataImages.GetIcoDrawable(pathLeft, ResType.Raw, null));
				TeloDialogLeft.Visibility = ViewStates.Visible;
				return;
			}
			TeloDialogLeft.Visibility = ViewStates.Gone;
		}

		private void SetStateRightDialog(bool stateRight, string pathRight)
		{
			if (stateRight)
			{
				TeloDialogRight.SetImageDrawable(DataImages.GetIcoDrawable(pathRight, ResType.Raw, null));
				TeloDialogRight.Visibility = ViewStates.Visible;
				return;
			}
			TeloDialogRight.Visibility = ViewStates.Gone;
		}
		#endregion

		#region Estalky
		/// <summary>
		/// Runs only when both the Estalky flag and simplified mode are on; otherwise it returns
		/// false and leaves supportDevice untouched. Down and right move to the next item, up and
		/// left move to the previous one. DownLeft, Search and F2 trigger the second left action,
		/// Back triggers the right button and Center the left button. Digits, # and * are forwarded
		/// to ClickButton as one-character strings. Every mapped key returns true, and any other
		/// key returns false.
		/// </summary>
		private bool EstalkyOnKeyUp(Keycode keyCode, ref bool supportDevice)
		{
			try
			{
				if (!AppData.EstalkyEnable)
					return false;

				if (!AppData.SimplifiedMode)
					return false;

				// supportDevice is set before the switch, so it is true even for keys this mapping
				// does not handle.
				supportDevice = true;
				EventManager.AddLog?.Invoke($"Esyalky OnKeyUp={keyCode} code=" + (int)keyCode, LogsState.Diagnostic);

				switch (keyCode)
				{
					case Keycode.DpadDown:
						RightArrClick();
						return true;

					case Keycode.DpadRight:
						RightArrClick();
						return true;

					case Keycode.DpadUp:
						LeftArrClick();
						return true;

					case Keycode.DpadLeft:
						LeftArrClick();
						return true;

					case Keycode.DpadDownLeft:
						LeftButtonSecondClick();
						return true;

					case Keycode.Back:
						RightButtonClick();
						return true;

					case Keycode.DpadCenter:
						LeftButtonClick();
						return true;

					case Keycode.Search:
						LeftButtonSecondClick();
						return true;

					case Keycode.F2:
						LeftButtonSecondClick();
						return true;

					case Keycode.Num1:
						ClickButton("1");
						return true;
					case Keycode.Num2:
						ClickButton("2");
						return true;
					case Keycode.Num3:
						ClickButton("3");
						return true;
					case Keycode.Num4:
						ClickButton("4");
						return true;
					case Keycode.Num5:
						ClickButton("5");
						return true;
					case Keycode.Num6:
						ClickButton("6");
						return true;
					case Keycode.Num7:
						ClickButton("7");
						return true;
					case Keycode.Num8:
						ClickButton("8");
						return true;
					case Keycode.Num9:
						ClickButton("9");
						return true;
					case Keycode.Num0:
						ClickButton("0");
						return true;

					case Keycode.Pound:
						ClickButton("#");
						return true;
					case Keycode.Star:
						ClickButton("*");
						return true;

					default:
						return false;
				}
			}
			catch
			{
				return false;
			}
		}
		/// <summary>
		/// Uses the same gates as the key-up handler and returns true for the keys that handler
		/// maps, except DownLeft, which is absent here. There is no try/catch, because only logging
		/// happens before the switch.
		/// </summary>
		private bool EstalkyOnKeyDown(Keycode keyCode, ref bool supportDevice)
		{
			if (!AppData.EstalkyEnable)
				return false;

			if (!AppData.SimplifiedMode)
				return false;

			supportDevice = true;

			EventManager.AddLog?.Invoke($"Estalky OnKeyDown={keyCode} code=" + (int)keyCode, LogsState.Diagnostic);

			switch (keyCode)
			{
				case Keycode.DpadDown:
				case Keycode.DpadUp:
				case Keycode.DpadLeft:
				case Keycode.DpadRight:
				case Keycode.Back:
				case Keycode.DpadCenter:
				case Keycode.Search:
				case Keycode.F2:
				case Keycode.Num1:
				case Keycode.Num2:
				case Keycode.Num3:
				case Keycode.Num4:
				case Keycode.Num5:
				case Keycode.Num6:
				case Keycode.Num7:
				case Keycode.Num8:
				case Keycode.Num9:
				case Keycode.Num0:
				case Keycode.Pound:
				case Keycode.Star:
					return true;

				default:
					return false;
			}
		}

		#endregion


		#region Ruggear
		/// <summary>
		/// Gated only on the Ruggear flag. It returns true only for Back, Center, DownLeft and Del.
		/// Arrows, Menu, digits, # , * and F1 run their action but still return false. F1 raises
		/// the SOS hardware-button event when it has a subscriber.
		/// </summary>
		private bool RuggearOnKeyUp(Keycode keyCode, ref bool supportDevice)
		{
			try
			{
				if (!AppData.Ruggear)
					return false;

				supportDevice = true;
				EventManager.AddLog?.Invoke($"Ruggear OnKeyUp={keyCode} code=" + (int)keyCode, LogsState.Diagnostic);


				switch (keyCode)
				{
					case Keycode.DpadDown:
						RightArrClick();
						return false;

					case Keycode.DpadUp:
						LeftArrClick();
						return false;

					case Keycode.Back:
						RightButtonClick();
						return true;

					case Keycode.DpadCenter:
						LeftButtonClick();
						return true;

					// Menu runs the same left-button action as Center but returns false instead of
					// true.
					case Keycode.Menu:
						LeftButtonClick();
						return false;

					// long press leva strana
					case Keycode.DpadDownLeft:
						LeftButtonSecondClick();
						return true;

					// ukonceni hovoru
					case Keycode.Del:
						BackButtonClick();
						return true;

					case Keycode.Num1:
						ClickButton("1");
						return false;
					case Keycode.Num2:
						ClickButton("2");
						return false;
					case Keycode.Num3:
						ClickButton("3");
						return false;
					case Keycode.Num4:
						ClickButton("4");
						return false;
					case Keycode.Num5:
						ClickButton("5");
						return false;
					case Keycode.Num6:
						ClickButton("6");
						return false;
					case Keycode.Num7:
						ClickButton("7");
						return false;
					case Keycode.Num8:
						ClickButton("8");
						return false;
					case Keycode.Num9:
						ClickButton("9");
						return false;
					case Keycode.Num0:
						ClickButton("0");
						return false;

					case Keycode.Pound:
						ClickButton("#");
						return false;
					case Keycode.Star:
						ClickButton("*");
						return false;
					case Keycode.F1:
						EventManager.SOSHardButtonEvent?.Invoke();
						return false;
					default:
						return false;
				}
			}
			catch
			{
				return false;
			}
		}

		/// <summary>
		/// Center triggers the second left action; every path returns false, including the one for
		/// Center.
		/// </summary>
		private bool RuggearOnKeyLongPress(Keycode keyCode, ref bool supportDevice)
		{
			try
			{
				if (!AppData.Ruggear)
					return false;
				supportDevice = true;
				switch (keyCode)
				{
					// long press leva strana
					case Keycode.DpadCenter:
						LeftButtonSecondClick();
						break;
				}
				return false;
			}
			catch
			{
				return false;
			}
		}

		/// <summary>
		/// Returns true for arrows up and down, Back, Center, digits, # and *. Menu, DownLeft, Del
		/// and F1, which the key-up handler acts on, return false here.
		/// </summary>
		private bool RuggearOnKeyDown(Keycode keyCode, ref bool supportDevice)
		{
			if (!AppData.Ruggear)
				return false;

			supportDevice = true;

			EventManager.AddLog?.Invoke($"Ruggear OnKeyDown={keyCode} code=" + (int)keyCode, LogsState.Diagnostic);

			switch (keyCode)
			{
				case Keycode.DpadDown:
				case Keycode.DpadUp:
				case Keycode.Back:
				case Keycode.DpadCenter:
				case Keycode.Num1:
				case Keycode.Num2:
				case Keycode.Num3:
				case Keycode.Num4:
				case Keycode.Num5:
				case Keycode.Num6:
				case Keycode.Num7:
				case Keycode.Num8:
				case Keycode.Num9:
				case Keycode.Num0:
				case Keycode.Pound:
				case Keycode.Star:
					return true;

				default:
					return false;
			}
		}
		#endregion

		#region Abell
		/// <summary>
		/// Same mapping and return values as the Ruggear key-up handler, but gated on the Abell
		/// flag.
		/// </summary>
		private bool AbellOnKeyUp(Keycode keyCode, ref bool supportDevice)
		{
			try
			{

				if (!AppData.Abell)
					return false;
				supportDevice = true;
				EventManager.AddLog?.Invoke($"Abell OnKeyUp={keyCode} code=" + (int)keyCode, LogsState.Diagnostic);


				switch (keyCode)
				{
					case Keycode.DpadDown:
						RightArrClick();
						return false;

					case Keycode.DpadUp:
						LeftArrClick();
						return false;

					case Keycode.Back:
						RightButtonClick();
						return true;

					case Keycode.DpadCenter:
						LeftButtonClick();
						return true;

					case Keycode.Menu:
						LeftButtonClick();
						return false;

					// long press leva strana
					case Keycode.DpadDownLeft:
						LeftButtonSecondClick();
						return true;

					// ukonceni hovoru
					case Keycode.Del:
						BackButtonClick();
						return true;

					case Keycode.Num1:
						ClickButton("1");
						return false;
					case Keycode.Num2:
						ClickButton("2");
						return false;
					case Keycode.Num3:
						ClickButton("3");
						return false;
					case Keycode.Num4:
						ClickButton("4");
						return false;
					case Keycode.Num5:
						ClickButton("5");
						return false;
					case Keycode.Num6:
						ClickButton("6");
						return false;
					case Keycode.Num7:
						ClickButton("7");
						return false;
					case Keycode.Num8:
						ClickButton("8");
						return false;
					case Keycode.Num9:
						ClickButton("9");
						return false;
					case Keycode.Num0:
						ClickButton("0");
						return false;

					case Keycode.Pound:
						ClickButton("#");
						return false;
					case Keycode.Star:
						ClickButton("*");
						return false;
					case Keycode.F1:
						EventManager.SOSHardButtonEvent?.Invoke();
						return false;
					default:
						return false;
				}
			}
			catch
			{
				return false;
			}
		}

		/// <summary>
		/// Same as the Ruggear long-press handler, gated on the Abell flag.
		/// </summary>
		private bool AbellOnKeyLongPress(Keycode keyCode, ref bool supportDevice)
		{
			try
			{
				if (!AppData.Abell)
					return false;
				supportDevice = true;
				switch (keyCode)
				{
					// long press leva strana
					case Keycode.DpadCenter:
						LeftButtonSecondClick();
						break;
				}
				return false;
			}
			catch
			{
				return false;
			}
		}

		/// <summary>
		/// Same key set as the Ruggear key-down handler, gated on the Abell flag.
		/// </summary>
		private bool AbellOnKeyDown(Keycode keyCode, ref bool supportDevice)
		{
			if (!AppData.Abell)
				return false;

			supportDevice = true;

			EventManager.AddLog?.Invoke($"Abell OnKeyDown={keyCode} code=" + (int)keyCode, LogsState.Diagnostic);

			switch (keyCode)
			{
				case Keycode.DpadDown:
				case Keycode.DpadUp:
				case Keycode.Back:
				case Keycode.DpadCenter:
				case Keycode.Num1:
				case Keycode.Num2:
				case Keycode.Num3:
				case Keycode.Num4:
				case Keycode.Num5:
				case Keycode.Num6:
				case Keycode.Num7:
				case Keycode.Num8:
				case Keycode.Num9:
				case Keycode.Num0:
				case Keycode.Pound:
				case Keycode.Star:
					return true;

				default:
					return false;
			}
		}
		#endregion

		#region SelectLogs

		/// <summary>
		/// Switches the window state to the log screen before drawing, so later key dispatch and
		/// the top bar treat it as the current screen.
		/// </summary>
		void OpenTeloSelectLogs()
		{
			TryCatchMethod.ActionTryCatch(() =>
			{
				GetTeloWindow = TypeTeloWindow.SelectLogs;
				StopAnimation();
				DrawTelloTop();
				DrawSelectLogs();
			});
		}

		/// <summary>
		/// Shows the next/previous arrows, the ok icon on the left and the cancel icon on the
		/// right, and hides the second left slot. The path passed with false is never loaded.
		/// </summary>
		void SelectLogs_SetRightLeftIco()
		{
			TryCatchMethod.ActionTryCatch(() =>
			{
				var path_left = "Telo/";
				var path_right = "Telo/";
				var path_left2 = "Telo/";
				path_left2 += "telo_ok.png";
				path_right += "telo_cancel.png";

				bool state_left = true;
				bool stateNextPrew = true;
				bool state_right = true;

				DrawNextPrew(stateNextPrew);
				SetStateLeft2(false, path_left);
				SetStateLeft(state_left, path_left2);
				SetStateRight(state_right, path_right);
			});
		}

		/// <summary>
		/// Renders the current log item as a title, an On/Off value and an "n/6" position. The
		/// count of 6 matches the six values the arrow handlers cycle through. Example:
		/// ErrorMessages with LogError enabled shows the upper-cased error-log label, the On text
		/// and "4/6". SaveLogs and DeviceInfo are actions, so their centre line is empty.
		/// </summary>
		void DrawSelectLogs()
		{
			TryCatchMethod.ActionTryCatch(() =>
			{
				string tittle = string.Empty;
				string bot = string.Empty;
				int count = 6;
				string center_text = string.Empty;

				bool state = false;

				switch (_teloSelectLogs)
				{
					case TypeTeloSelectLogs.IncomingMessages:
						tittle = Localize.CurrentLanguage.SettingsList_LogMessageRecv.ToUpper();
						bot = "1/" + count;

						state = MainController.Instance.Settings.ValueSetting(SwitchElemetnName.LogMessageRecv);
						center_text = state ? Localize.CurrentLanguage.On : Localize.CurrentLanguage.Off;
						break;
					case TypeTeloSelectLogs.OutgoingMessages:
						tittle = Localize.CurrentLanguage.SettingsList_LogMessageSend.ToUpper();
						bot = "2/" + count;

						state = MainController.Instance.Settings.ValueSetting(SwitchElemetnName.LogMessageSend);
						center_text = state ? Localize.CurrentLanguage.On : Localize.CurrentLanguage.Off;
						break;
					case TypeTeloSelectLogs.InfoMessages:
						tittle = Localize.CurrentLanguage.SettingsList_LogDiagnostic.ToUpper();
						bot = "3/" + count;

						state = MainController.Instance.Settings.ValueSetting(SwitchElemetnName.LogDiagnostic);
						center_text = state ? Localize.CurrentLanguage.On : Localize.CurrentLanguage.Off;
						break;
					case TypeTeloSelectLogs.ErrorMessages:
						tittle = Localize.CurrentLanguage.SettingsList_LogError.ToUpper();
						bot = "4/" + count;

						state = MainController.Instance.Settings.ValueSetting(SwitchElemetnName.LogError);
						center_text = state ? Localize.CurrentLanguage.On : Localize.CurrentLanguage.Off;

						break;
					case TypeTeloSelectLogs.SaveLogs:
						tittle = Localize.CurrentLanguage.Settings_SaveLogs.ToUpper();
						bot = "5/" + count;
						center_text = "";
						break;
					case TypeTeloSelectLogs.DeviceInfo:
						tittle = Localize.CurrentLanguage.DeviceInfo.ToUpper();
						bot = "6/" + count;
						center_text = "";
						break;
				}
				DrawTelloCenter(tittle);
				DrawTelloCenter2(center_text);
				DrawTelloBot(bot);
			});
		}

		/// <summary>
		/// For the four log items it reads the stored switch and writes back its negation. SaveLogs
		/// and DeviceInfo run their action instead. The redraw at the end makes the On/Off text
		/// show the new value.
		/// </summary>
		void SelectLogs_LeftSecond()
		{
			TryCatchMethod.ActionTryCatch(() =>
			{
				bool state = false;
				switch (_teloSelectLogs)
				{
					case TypeTeloSelectLogs.IncomingMessages:
						state = MainController.Instance.Settings.ValueSetting(SwitchElemetnName.LogMessageRecv);
						MainController.Instance.Settings.ValueSetting(SwitchElemetnName.LogMessageRecv, !state);
						break;
					case TypeTeloSelectLogs.OutgoingMessages:
						state = MainController.Instance.Settings.ValueSetting(SwitchElemetnName.LogMessageSend);
						MainController.Instance.Settings.ValueSetting(SwitchElemetnName.LogMessageSend, !state);
						break;
					case TypeTeloSelectLogs.InfoMessages:
						state = MainController.Instance.Settings.ValueSetting(SwitchElemetnName.LogDiagnostic);
						MainController.Instance.Settings.ValueSetting(SwitchElemetnName.LogDiagnostic, !state);
						break;
					case TypeTeloSelectLogs.ErrorMessages:
						state = MainController.Instance.Settings.ValueSetting(SwitchElemetnName.LogError);
						MainController.Instance.Settings.ValueSetting(SwitchElemetnName.LogError, !state);
						break;

					case TypeTeloSelectLogs.SaveLogs:
						SaveLogs();
						break;

					case TypeTeloSelectLogs.DeviceInfo:
						MainController.Instance.ShowDeviceInfo();
						break;
				}
				DrawSelectLogs();
			});
		}

		/// <summary>
		/// The bool result of saving to the download folder selects the success or failure text
		/// shown in an OK dialog.
		/// </summary>
		void SaveLogs()
		{
			TryCatchMethod.ActionTryCatch(() =>
			{
				var message = MainController.Instance.SaveLogsToDownload() ? Localize.CurrentLanguage.FileToDownloadCompleted : Localize.CurrentLanguage.Text_MessageFailureCreateFile;

				MainController.Instance.ShowDialogOk(message);
			});
		}

		/// <summary>
		/// Resets the position to the first item, so the next visit to this screen starts at 1/6,
		/// and then returns to the settings screen.
		/// </summary>
		void SelectLogs_Red()
		{
			TryCatchMethod.ActionTryCatch(() =>
			{
				_teloSelectLogs = TypeTeloSelectLogs.IncomingMessages;
				OpenTeloSelectSettings();
			});
		}

		void SelectLogs_Green()
		{
			SelectLogs_LeftSecond();
		}

		/// <summary>
		/// Steps forward through the six items, wrapping from DeviceInfo to IncomingMessages;
		/// SelectLogs_LeftArr does the reverse and wraps the other way. A value not listed in the
		/// switch is left unchanged. Both handlers redraw afterwards.
		/// </summary>
		void SelectLogs_RightArr()
		{
			switch (_teloSelectLogs)
			{
				case TypeTeloSelectLogs.IncomingMessages:
					_teloSelectLogs = TypeTeloSelectLogs.OutgoingMessages;
					break;
				case TypeTeloSelectLogs.OutgoingMessages:
					_teloSelectLogs = TypeTeloSelectLogs.InfoMessages;
					break;
				case TypeTeloSelectLogs.InfoMessages:
					_teloSelectLogs = TypeTeloSelectLogs.ErrorMessages;
					break;
				case TypeTeloSelectLogs.ErrorMessages:
					_teloSelectLogs = TypeTeloSelectLogs.SaveLogs;
					break;
				case TypeTeloSelectLogs.SaveLogs:
					_teloSelectLogs = TypeTeloSelectLogs.DeviceInfo;
					break;
				case TypeTeloSelectLogs.DeviceInfo:
					_teloSelectLogs = TypeTeloSelectLogs.IncomingMessages;
					break;
			}
			DrawSelectLogs();
		}

		void SelectLogs_LeftArr()
		{
			switch (_teloSelectLogs)
			{
				case TypeTeloSelectLogs.IncomingMessages:
					_teloSelectLogs = TypeTeloSelectLogs.DeviceInfo;
					break;
				case TypeTeloSelectLogs.OutgoingMessages:
					_teloSelectLogs = TypeTeloSelectLogs.IncomingMessages;
					break;
				case TypeTeloSelectLogs.InfoMessages:
					_teloSelectLogs = TypeTeloSelectLogs.OutgoingMessages;
					break;
				case TypeTeloSelectLogs.ErrorMessages:
					_teloSelectLogs = TypeTeloSelectLogs.InfoMessages;
					break;
				case TypeTeloSelectLogs.SaveLogs:
					_teloSelectLogs = TypeTeloSelectLogs.ErrorMessages;
					break;
				case TypeTeloSelectLogs.DeviceInfo:
					_teloSelectLogs = TypeTeloSelectLogs.SaveLogs;
					break;
			}
			DrawSelectLogs();
		}

		#endregion

		#region AllDevice
		/// <summary>
		/// Fallback mapping for 160x120 devices. It applies only when none of the specific device
		/// flags is set, which also excludes the Kirisun, Novatel and Tello flags. There is no
		/// supportDevice parameter. The mapping and return values match the Ruggear handler, except
		/// that F1 does nothing.
		/// </summary>
		private bool AllOnKeyUp(Keycode keyCode)
		{
			try
			{
				if (AppData.Abell || AppData.EstalkyEnable || AppData.KirisunEnable || AppData.NovatelEnable || AppData.Ruggear || AppData.TelloDevice)
					return false;

				if (!AppData.AllDevice160_120)
					return false;

				EventManager.AddLog?.Invoke($"AllDevice160_120 OnKeyUp={keyCode} code=" + (int)keyCode, LogsState.Diagnostic);

				switch (keyCode)
				{
					case Keycode.DpadDown:
						RightArrClick();
						return false;

					case Keycode.DpadUp:
						LeftArrClick();
						return false;

					case Keycode.Back:
						RightButtonClick();
						return true;

					case Keycode.DpadCenter:
						LeftButtonClick();
						return true;

					case Keycode.Menu:
						LeftButtonClick();
						return false;

					// long press leva strana
					case Keycode.DpadDownLeft:
						LeftButtonSecondClick();
						return true;

					// ukonceni hovoru
					case Keycode.Del:
						BackButtonClick();
						return true;

					case Keycode.Num1:
						ClickButton("1");
						return false;
					case Keycode.Num2:
						ClickButton("2");
						return false;
					case Keycode.Num3:
						ClickButton("3");
						return false;
					case Keycode.Num4:
						ClickButton("4");
						return false;
					case Keycode.Num5:
						ClickButton("5");
						return false;
					case Keycode.Num6:
						ClickButton("6");
						return false;
					case Keycode.Num7:
						ClickButton("7");
						return false;
					case Keycode.Num8:
						ClickButton("8");
						return false;
					case Keycode.Num9:
						ClickButton("9");
						return false;
					case Keycode.Num0:
						ClickButton("0");
						return false;

					case Keycode.Pound:
						ClickButton("#");
						return false;
					case Keycode.Star:
						ClickButton("*");
						return false;
					case Keycode.F1:
						return false;
					default:
						return false;
				}
			}
			catch
			{
				return false;
			}
		}

		/// <summary>
		/// Checks the same two conditions as the key-up handler, in the opposite order, which gives
		/// the same result. Center triggers the second left action, and the method always returns
		/// false.
		/// </summary>
		private bool AllOnKeyLongPress(Keycode keyCode)
		{
			try
			{
				if (!AppData.AllDevice160_120)
					return false;

				if (AppData.Abell || AppData.EstalkyEnable || AppData.KirisunEnable || AppData.NovatelEnable || AppData.Ruggear || AppData.TelloDevice)
					return false;
				switch (keyCode)
				{
					// long press leva strana
					case Keycode.DpadCenter:
						LeftButtonSecondClick();
						break;
				}
				return false;
			}
			catch
			{
				return false;
			}
		}

		/// <summary>
		/// Same key set and return values as the Ruggear key-down handler, under the fallback
		/// conditions.
		/// </summary>
		private bool AllOnKeyDown(Keycode keyCode)
		{
			if (!AppData.AllDevice160_120)
				return false;

			if (AppData.Abell || AppData.EstalkyEnable || AppData.KirisunEnable || AppData.NovatelEnable || AppData.Ruggear || AppData.TelloDevice)
				return false;

			EventManager.AddLog?.Invoke($"AllDevice160_120 OnKeyDown={keyCode} code=" + (int)keyCode, LogsState.Diagnostic);

			switch (keyCode)
			{
				case Keycode.DpadDown:
				case Keycode.DpadUp:
				case Keycode.Back:
				case Keycode.DpadCenter:
				case Keycode.Num1:
				case Keycode.Num2:
				case Keycode.Num3:
				case Keycode.Num4:
				case Keycode.Num5:
				case Keycode.Num6:
				case Keycode.Num7:
				case Keycode.Num8:
				case Keycode.Num9:
				case Keycode.Num0:
				case Keycode.Pound:
				case Keycode.Star:
					return true;

				default:
					return false;
			}
		}
		#endregion

		#region Language

		/// <summary>
		/// Hides the second left slot and shows the arrows. The left slot is made visible with an
		/// empty path, and the right slot gets the close icon.
		/// </summary>
		void Language_SetRightLeftIco()
		{
			TryCatchMethod.ActionTryCatch(() =>
			{
				var path_left = "Telo/";
				var path_right = "Telo/";
				var path_left2 = "Telo/";
				path_left2 += "telo_closed.png";

				bool state_left = true;
				bool stateNextPrew = true;
				bool state_right = true;

				SetStateLeft2(false, path_left);
				DrawNextPrew(stateNextPrew);
				SetStateLeft(state_left, string.Empty);
				SetStateRight(state_right, path_left2);
			});
		}

		/// <summary>
		/// Sets the window state first, because SetRightLeftIco and DrawTelloTop draw for the
		/// current window.
		/// </summary>
		void OpenTeloLanguage()
		{
			TryCatchMethod.ActionTryCatch(() =>
			{
				GetTeloWindow = TypeTeloWindow.Language;
				StopAnimation();
				DrawTelloTop();
				SetLanguageInfo();
				SetRightLeftIco();
			});
		}

		string Language_TopText => Localize.CurrentLanguage.Language;

		void SetLanguageInfo()
		{
			TryCatchMethod.ActionTryCatch(() =>
			{
				DrawTelloCenter(Localize.CurrentLanguage.SettingsList_LanguageText);
				DrawTelloCenter2(Localize.CurrentLanguage.SettingsList_Language);

				// Finds the 1-based position of the current language in the language list. step =
				// ++i stores i + 1 before the loop exits. Example: a match at index 2 of 5
				// languages shows "3/5". With no match, step stays 0 and the text reads "0/5".
				var step = 0;
				var allstep = Localize._languages.Count;
				for (int i = 0; i < Localize._languages.Count; i++)
				{
					LocalizeType Type = Localize.CurrentLanguageEnums(Localize._languages[i]);
					if (Type == Localize.GetCurrent)
					{
						step = ++i;
						break;
					}
				}
				var steps = $"{step}/{allstep}";
				DrawTelloBot(steps);
				SetRightLeftIco();
			});
		}

		/// <summary>
		/// Asks Localize for the language before the current string, stores it as the current
		/// language, then redraws the info and the top bar. Language_RightArr does the same with
		/// the next language.
		/// </summary>
		private void Language_LeftArr()
		{
			TryCatchMethod.ActionTryCatch(() =>
			{
				string Language;
				Localize.GetPreviousLanguage(out Language, MainController.Instance.CurrentLanguageString);
				MainController.Instance.CurrentLanguageString = Language;
				SetLanguageInfo();
				DrawTelloTop();
			});
		}

		private void Language_RightArr()
		{
			TryCatchMethod.ActionTryCatch(() =>
			{
				string Language;
				Localize.GetNextLanguage(out Language, MainController.Instance.CurrentLanguageString);
				MainController.Instance.CurrentLanguageString = Language;
				SetLanguageInfo();
				DrawTelloTop();
			});
		}

		void Language_Green()
		{

		}

		/// <summary>
		/// Leaves the language screen for settings; the selected language is already stored by the
		/// arrow handlers.
		/// </summary>
		void Language_Red()
		{
			TryCatchMethod.ActionTryCatch(() =>
			{
				OpenTeloSelectSettings();
			});
		}
		#endregion

		#region Menu

		/// <summary>
		/// The menu has only the settings entry when the safety count is 0; otherwise it has two
		/// entries, safety and settings.
		/// </summary>
		int GetCountMenu
		{
			get
			{
				if (GetSafetyCount == 0)
					return 1;
				return 2;
			}
		}
		void OpenTeloMenu()
		{
			GetTeloWindow = TypeTeloWindow.SelectMenu;
			DrawTelloTop();
			DrawMenu();
		}

		/// <summary>
		/// When there is only one entry, the position is forced to Settings so a stale Safety value
		/// cannot be shown. Example: a safety count of 0 gives the settings title and "1/1".
		/// Otherwise Safety shows "1/2" and Settings "2/2".
		/// </summary>
		void DrawMenu()
		{
			TryCatchMethod.ActionTryCatch(() =>
			{
				string tittle = string.Empty;
				string bot = string.Empty;
				string center_text = string.Empty;
				if (GetCountMenu == 1)
					_teloMenu = TypeTeloMenu.Settings;
				switch (_teloMenu)
				{
					case TypeTeloMenu.Safety:
						tittle = Localize.CurrentLanguage.SettingsList_Safety.ToUpper();
						bot = "1/2";
						break;
					case TypeTeloMenu.Settings:
						tittle = Localize.CurrentLanguage.Menu_Settings.ToUpper();
						bot = "2/2";

						if (GetCountMenu == 1)
							bot = "1/1";
						break;
				}
				DrawTelloCenter(tittle);
				DrawTelloCenter2(center_text);
				DrawTelloBot(bot);
			});
		}

		/// <summary>
		/// Shows the arrows, the ok icon on the left and the close icon on the right, and hides the
		/// second left slot.
		/// </summary>
		void Menu_SetRightLeftIco()
		{
			TryCatchMethod.ActionTryCatch(() =>
			{
				var path_left = "Telo/";
				var path_right = "Telo/";
				var path_left2 = "Telo/";
				path_left2 += "telo_closed.png";
				path_right += "telo_ok.png";
				bool state_left = true;
				bool stateNextPrew = true;
				bool state_right = true;

				DrawNextPrew(stateNextPrew);
				SetStateLeft2(false, path_left);
				SetStateLeft(state_left, path_right);
				SetStateRight(state_right, path_left2);
			});
		}
		/// <summary>
		/// Resets the position to Safety before returning to the main screen. If safety has no
		/// entries, DrawMenu overrides this to Settings.
		/// </summary>
		void SelectMenu_Red()
		{
			TryCatchMethod.ActionTryCatch(() =>
			{
				_teloMenu = TypeTeloMenu.Safety;
				OpenTeloMain();
			});
		}

		void Menu_LeftSecond()
		{

		}

		/// <summary>
		/// Opens the sub-screen for the current entry, which is Safety or Settings.
		/// </summary>
		void SelectMenu_Green()
		{
			switch (_teloMenu)
			{
				case TypeTeloMenu.Safety:
					OpenTeloSelectSafety();
					break;

				case TypeTeloMenu.Settings:
					OpenTeloSelectSettings();
					break;
			}
		}
		#endregion
	}
}
