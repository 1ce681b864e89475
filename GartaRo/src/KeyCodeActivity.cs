/*
 * Shows a dialog where the user binds hardware keys to app actions: PTT, alarm, channel up and
 * down, the row labelled with the call-alert text, and playback of records. Tapping a row makes it
 * CurrentButton, and SetSelected highlights it. The dialog's key listener then turns each hardware
 * key Down or Up into an EventClickType, and AddButton registers the key code with AppData, saves
 * it through DataValues and shows it on the row through KeyCodeEvent. The PTT row is captured in
 * two steps, with CurrentButton moving between HardButton0 and HardButton1 across one press and
 * release. Delete icons clear a row, and dismissing, cancelling or hiding the dialog resets the
 * selection and IsShow.
 */
using Android.App;
using AndroidX.Fragment.App;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Content;
using Android.Graphics;
using System;
using Android.Content.Res;
using Android.Graphics.Drawables;

namespace GartaRo
{
	/// <summary>
	/// Implements IDialogInterfaceOnKeyListener so hardware keys pressed while the dialog is shown
	/// reach OnKey.
	/// </summary>
	public class KeyCodeActivity : AndroidX.Fragment.App.DialogFragment, IDialogInterfaceOnKeyListener
	{
		/// <summary>
		/// Row that the next captured key is bound to. HardButtonNone means no row is selected, and
		/// SetSelected then highlights nothing. For PTT the value switches between HardButton0 and
		/// HardButton1 during capture.
		/// </summary>
		public ButtonType CurrentButton;
		public EventClickType PTTButton;
		EventClickType _eventClickType;

		/// <summary>
		/// Row containers that take the taps that select a binding; all are looked up in InitUI.
		/// </summary>
		protected Android.Widget.LinearLayout Main { get; set; }
		protected Android.Widget.LinearLayout Rtt { get; set; }
		protected Android.Widget.LinearLayout Ptt { get; set; }
		protected Android.Widget.LinearLayout Alarm { get; set; }
		protected Android.Widget.LinearLayout ChannelUp { get; set; }
		protected Android.Widget.LinearLayout ChannelDown { get; set; }
		protected Android.Widget.LinearLayout PlayBackRecords { get; set; }

		protected Android.Widget.TextView ButtonNo { get; set; }

		/// <summary>
		/// Per-row labels that show the bound key code, or "none" when nothing is bound.
		/// </summary>
		protected Android.Widget.TextView Ptt_KeyCode { get; set; }
		protected Android.Widget.TextView Alarm_KeyCode { get; set; }
		protected Android.Widget.TextView ChannelUp_KeyCode { get; set; }
		protected Android.Widget.TextView ChannelDown_KeyCode { get; set; }
		protected Android.Widget.TextView PlayBackRecords_KeyCode { get; set; }
		protected Android.Widget.TextView RTT_KeyCode { get; set; }

		protected Android.Widget.TextView TextDetail { get; set; }
		protected Android.Widget.TextView TextDetail2 { get; set; }
		protected Android.Widget.TextView Ptt_Text { get; set; }
		protected Android.Widget.TextView Alarm_Text { get; set; }
		protected Android.Widget.TextView ChannelUpText { get; set; }
		protected Android.Widget.TextView ChannelDownText { get; set; }
		protected Android.Widget.TextView RttText { get; set; }
		protected Android.Widget.TextView PlayBackRecordsText { get; set; }
		protected Android.Widget.TextView TextMain { get; set; }

		/// <summary>
		/// Row backgrounds that SetSelected paints with the highlight colour.
		/// </summary>
		protected Android.Widget.LinearLayout Ptt_Main { get; set; }
		protected Android.Widget.LinearLayout Alarm_Main { get; set; }
		protected Android.Widget.LinearLayout ChannelUp_Main { get; set; }
		protected Android.Widget.LinearLayout ChannelDown_Main { get; set; }
		protected Android.Widget.LinearLayout RTT_Main { get; set; }
		protected Android.Widget.LinearLayout PlayBackRecords_Main { get; set; }

		/// <summary>
		/// Per-row delete icons, visible only while their row shows a code.
		/// </summary>
		protected Android.Widget.ImageView Ptt_Delete { get; set; }
		protected Android.Widget.ImageView Alarm_Delete { get; set; }
		protected Android.Widget.ImageView ChannelUp_Delete { get; set; }
		protected Android.Widget.ImageView ChannelDown_Delete { get; set; }
		protected Android.Widget.ImageView RTT_Delete { get; set; }
		protected Android.Widget.ImageView PlayBackRecords_Delete { get; set; }

		/// <summary>
		/// Builds the dialog with no title bar and the key-code dialog theme, and keeps the bundle
		/// as its Arguments.
		/// </summary>
		public static KeyCodeActivity NewInstance(Bundle bundle)
		{
			KeyCodeActivity keyboardDialog = new KeyCodeActivity();
			keyboardDialog.SetStyle(StyleNoTitle, Resource.Style.AppTheme_Dialog_KeyCode);
			keyboardDialog.Arguments = bundle;
			return keyboardDialog;
		}
		/// <summary>
		/// Set true when the view is created and set false again by Close and CancelClick.
		/// </summary>
		public bool IsShow = false;

		public override Android.Views.View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			IsShow = true;
			CurrentButton = ButtonType.HardButtonNone;
			// InitUI must run first, because SetTexts, InitButtons, InitEvent and SetSelected all
			// dereference the views it looks up.
			View view = InitUI(inflater, container, Resource.Layout.keycode_layout);

			SetTexts();
			InitButtons();

			InitEvent();
			SetSelected();
			// Routes hardware key events to OnKey. It is set last, once every view OnKey may
			// update exists.
			Dialog.SetOnKeyListener(this);
			return view;
		}

		protected virtual View InitUI(LayoutInflater inflater, ViewGroup container, int id)
		{
			// Night mode is read once here and picks the day or night drawables below.
			bool night = MainController.Instance.NightMode;

			View view = inflater.Inflate(id, container, false);
			Rtt = view.FindViewById<LinearLayout>(Resource.Id.rtt);
			Ptt = view.FindViewById<LinearLayout>(Resource.Id.ptt);
			Alarm = view.FindViewById<LinearLayout>(Resource.Id.alarm);
			ChannelUp = view.FindViewById<LinearLayout>(Resource.Id.channelUp);
			ChannelDown = view.FindViewById<LinearLayout>(Resource.Id.channelDown);
			PlayBackRecords = view.FindViewById<LinearLayout>(Resource.Id.playback);

			Ptt_Delete = view.FindViewById<ImageView>(Resource.Id.ptt_delete);
			Alarm_Delete = view.FindViewById<ImageView>(Resource.Id.alarm_delete);
			ChannelUp_Delete = view.FindViewById<ImageView>(Resource.Id.chan_up_delete);
			ChannelDown_Delete = view.FindViewById<ImageView>(Resource.Id.chan_down_delete);
			RTT_Delete = view.FindViewById<ImageView>(Resource.Id.rtt_delete);
			PlayBackRecords_Delete = view.FindViewById<ImageView>(Resource.Id.playback_delete);

			Ptt_Main = view.FindViewById<LinearLayout>(Resource.Id.ptt_main);
			Alarm_Main = view.FindViewById<LinearLayout>(Resource.Id.alarm_main);
			ChannelUp_Main = view.FindViewById<LinearLayout>(Resource.Id.chan_up_main);
			ChannelDown_Main = view.FindViewById<LinearLayout>(Resource.Id.chan_down_main);
			RTT_Main = view.FindViewById<LinearLayout>(Resource.Id.rtt_main);
			PlayBackRecords_Main = view.FindViewById<LinearLayout>(Resource.Id.playback_main);

			Ptt_Text = view.FindViewById<TextView>(Resource.Id.ptt_text);
			Alarm_Text = view.FindViewById<TextView>(Resource.Id.alarm_text);
			ChannelUpText = view.FindViewById<TextView>(Resource.Id.ch_up_text);
			ChannelDownText = view.FindViewById<TextView>(Resource.Id.ch_down_text);
			RttText = view.FindViewById<TextView>(Resource.Id.rtt_text);
			TextMain = view.FindViewById<TextView>(Resource.Id.Text1);
			PlayBackRecordsText = view.FindViewById<TextView>(Resource.Id.playback_text);

			Ptt_KeyCode = view.FindViewById<TextView>(Resource.Id.ptt_key);
			ChannelUp_KeyCode = view.FindViewById<TextView>(Resource.Id.chan_up_key);
			ChannelDown_KeyCode = view.FindViewById<TextView>(Resource.Id.chan_down_key);
			Alarm_KeyCode = view.FindViewById<TextView>(Resource.Id.alarm_key);
			RTT_KeyCode = view.FindViewById<TextView>(Resource.Id.rtt_key);
			PlayBackRecords_KeyCode = view.FindViewById<TextView>(Resource.Id.playback_key);

			TextDetail = view.FindViewById<TextView>(Resource.Id.text_details);
			TextDetail2 = view.FindViewById<TextView>(Resource.Id.textView2);

			ButtonNo = view.FindViewById<TextView>(Resource.Id.ButtonNo);
			Main = view.FindViewById<LinearLayout>(Resource.Id.LayoutMain);

			// All delete icons start hidden; InitButtons shows them again for rows that already
			// have a stored code.
			Ptt_Delete.Visibility = ViewStates.Invisible;
			Alarm_Delete.Visibility = ViewStates.Invisible;
			ChannelUp_Delete.Visibility = ViewStates.Invisible;
			ChannelDown_Delete.Visibility = ViewStates.Invisible;
			RTT_Delete.Visibility = ViewStates.Invisible;
			PlayBackRecords_Delete.Visibility = ViewStates.Invisible;

			view.SetBackgroundColor(Android.Graphics.Color.Transparent);
			Dialog.Window.SetBackgroundDrawable(new ColorDrawable(Android.Graphics.Color.Transparent));
			// The dialog width is 90% of the screen width in portrait or reverse portrait and 50%
			// otherwise. For example, a width of 1080 gives 972 in portrait, and a width of 2400
			// gives 1200 in landscape.
			var currentWidth = (AppActivity.Orientation == Android.Content.PM.ScreenOrientation.Portrait || AppActivity.Orientation == Android.Content.PM.ScreenOrientation.ReversePortrait) ? NavigationUi.Instance.CurrentScreenWidth * 0.9 : NavigationUi.Instance.CurrentScreenWidth * 0.5;
			Dialog.Window.SetBackgroundDrawable(new ColorDrawable(Android.Graphics.Color.Transparent));
			// The fragment itself listens for cancel and dismiss, so OnCancel and OnDismiss run
			// Close.
			Dialog.SetOnCancelListener(this);
			Dialog.SetOnDismissListener(this);
			Main.SetBackgroundColor(Android.Graphics.Color.Transparent);
			Main.LayoutParameters.Width = (int)currentWidth;
			Main.SetBackgroundResource(night ? Resource.Drawable.rrect_gray_night : Resource.Drawable.rrect_gray);
			var top = view.FindViewById<LinearLayout>(Resource.Id.LinearLayout);
			// The header layout is optional and is restyled only when the inflated layout contains
			// it.
			if (top != null)
				top.SetBackgroundResource(night ? Resource.Drawable.rrect_rectangle_top_night : Resource.Drawable.rrect_rectangle_top);

			TextMain?.SetTextColor(TittleColor);
			TextDetail?.SetTextColor(TextItems);
			TextDetail2?.SetTextColor(TextItems);
			ButtonNo?.SetTextColor(ButtonColor);
			return view;
		}

		/// <summary>
		/// Any change of hidden state, to shown or to hidden, dismisses the dialog.
		/// </summary>
		public override void OnHiddenChanged(bool hidden)
		{
			base.OnHiddenChanged(hidden);
			Dismiss();
		}

		public override void OnDestroy()
		{
			base.OnDestroy();
		}

		public override void OnDismiss(IDialogInterface dialog)
		{
			base.OnDismiss(dialog);
			Close();
		}

		/// <summary>
		/// Shared reset for the dismiss and cancel paths. It clears the selection so that no later
		/// key gets bound, and it clears IsShow. It can run more than once for a single closing,
		/// because Dismiss calls it after base.Dismiss, which can also trigger OnDismiss. Running
		/// it again changes nothing, since it only assigns fixed values.
		/// </summary>
		void Close()
		{
			TryCatchMethod.ActionTryCatch(() =>
			{
				CurrentButton = ButtonType.HardButtonNone;
				IsShow = false;
			});
		}

		public override void OnCancel(IDialogInterface dialog)
		{
			base.OnCancel(dialog);
			Close();
		}

		/// <summary>
		/// Title colour: ColorInfo.TitleText at night, white by day.
		/// </summary>
		protected Color TittleColor
		{
			get
			{
				return MainController.Instance.NightMode ? ColorInfo.TitleText : Android.Graphics.Color.White;
			}
		}
		/// <summary>
		/// Colour for row text and details: the night text colour at night, black by day.
		/// </summary>
		protected Color TextItems
		{
			get
			{
				return MainController.Instance.NightMode ? ColorInfo.TextSelectedNight : Android.Graphics.Color.Black;
			}
		}

		/// <summary>
		/// Colour for the OK-labelled button: AppBlue at night, AppBlueLight by day.
		/// </summary>
		protected Color ButtonColor
		{
			get
			{
				return MainController.Instance.NightMode ? ColorInfo.AppBlue : ColorInfo.AppBlueLight;
			}
		}



		/// <summary>
		/// Every row is first reset to "none" with its delete icon hidden, so rows with no stored
		/// code still show a value. Each stored entry in AppData.HardButtons is then shown with
		/// LongClick, which KeyCodeEvent treats like any event other than None: it shows the code
		/// and the delete icon. HardButton0 and HardButton1 both write to the PTT row, so the one
		/// enumerated later decides which code is shown.
		/// </summary>
		protected virtual void InitButtons()
		{
			TryCatchMethod.ActionTryCatch(() =>
			{
				KeyCodeEvent(string.Empty, EventClickType.None, ButtonType.HardButton1);
				KeyCodeEvent(string.Empty, EventClickType.None, ButtonType.HardButtonAlarm);
				KeyCodeEvent(string.Empty, EventClickType.None, ButtonType.HardButtonChannelDown);
				KeyCodeEvent(string.Empty, EventClickType.None, ButtonType.HardButtonChannelUp);
				KeyCodeEvent(string.Empty, EventClickType.None, ButtonType.HardButtonRtt);
				KeyCodeEvent(string.Empty, EventClickType.None, ButtonType.HardButtonPlayBack);

				var keyCodes = AppData.HardButtons;
				foreach (var item in keyCodes)
				{
					KeyCodeEvent(item.Value, EventClickType.LongClick, item.Key);
				}
			});
		}
		protected virtual void InitEvent()
		{
			// Tapping the dialog's main layout clears the selection without closing the dialog.
			Main.Click += delegate
			{
				CancelClick();
			};

			// ButtonNo carries the OK text and closes the dialog.
			ButtonNo.Click += ButtonCancelClick;

			Ptt.Click += delegate
			{
				AssignPTT();
			};
			Alarm.Click += delegate
			{
				AssignAlarm();
			};
			ChannelUp.Click += delegate
			{
				AssignChannelUp();
			};
			ChannelDown.Click += delegate
			{
				AssignChannelDown();
			};
			Rtt.Click += delegate
			{
				AssignRTT();
			};

			PlayBackRecords.Click += delegate
			{
				AssignPlayBackRecords();
			};



			// Delete icons clear both the row's label and the value stored for that row.
			Ptt_Delete.Click += delegate
			{
				DeletePTT();
			};
			Alarm_Delete.Click += delegate
			{
				DeleteAlarm();
			};
			ChannelUp_Delete.Click += delegate
			{
				DeleteChannelUp();
			};
			ChannelDown_Delete.Click += delegate
			{
				DeleteChannelDown();
			};
			RTT_Delete.Click += delegate
			{
				DeleteRTT();
			};
			PlayBackRecords_Delete.Click += delegate
			{
				DeletePlayBackRecords();
			};
		}

		/// <summary>
		/// Repaints every row in its normal colours, then highlights only the row for
		/// CurrentButton. HardButton0 and HardButton1 both map to the PTT row, so it stays
		/// highlighted through both capture steps. HardButtonNone matches no case, so no row is
		/// highlighted.
		/// </summary>
		protected void SetSelected()
		{
			TryCatchMethod.ActionTryCatch(() =>
			{

				bool night = MainController.Instance.NightMode;
				Color selectedtColor = ColorInfo.SelectedItem;
				// Text on the selected row uses the title colour at night and black by day.
				Color selectedtColorTextId = night ? ColorInfo.TitleText : Color.Black;

				Ptt_KeyCode?.SetTextColor(TextItems);
				Alarm_KeyCode?.SetTextColor(TextItems);
				ChannelUp_KeyCode?.SetTextColor(TextItems);
				ChannelDown_KeyCode?.SetTextColor(TextItems);
				RTT_KeyCode?.SetTextColor(TextItems);
				PlayBackRecords_KeyCode?.SetTextColor(TextItems);

				Ptt_Text?.SetTextColor(TextItems);
				Alarm_Text?.SetTextColor(TextItems);
				ChannelUpText?.SetTextColor(TextItems);
				ChannelDownText?.SetTextColor(TextItems);
				RttText?.SetTextColor(TextItems);
				PlayBackRecordsText.SetTextColor(TextItems);

				Ptt_Main.SetBackgroundColor(Color.Transparent);
				Alarm_Main.SetBackgroundColor(Color.Transparent);
				ChannelUp_Main.SetBackgroundColor(Color.Transparent);
				ChannelDown_Main.SetBackgroundColor(Color.Transparent);
				RTT_Main.SetBackgroundColor(Color.Transparent);
				PlayBackRecords_Main.SetBackgroundColor(Color.Transparent);


				switch (CurrentButton)
				{
					case ButtonType.HardButton1:
						Ptt_Text?.SetTextColor(selectedtColorTextId);
						Ptt_KeyCode?.SetTextColor(selectedtColorTextId);
						Ptt_Main.SetBackgroundColor(selectedtColor);
						break;
					case ButtonType.HardButton0:
						Ptt_Text?.SetTextColor(selectedtColorTextId);
						Ptt_KeyCode?.SetTextColor(selectedtColorTextId);
						Ptt_Main.SetBackgroundColor(selectedtColor);
						break;
					case ButtonType.HardButtonAlarm:
						Alarm_Text?.SetTextColor(selectedtColorTextId);
						Alarm_KeyCode?.SetTextColor(selectedtColorTextId);
						Alarm_Main.SetBackgroundColor(selectedtColor);
						break;
					case ButtonType.HardButtonChannelUp:
						ChannelUpText?.SetTextColor(selectedtColorTextId);
						ChannelUp_KeyCode?.SetTextColor(selectedtColorTextId);
						ChannelUp_Main.SetBackgroundColor(selectedtColor);
						break;
					case ButtonType.HardButtonChannelDown:
						ChannelDown_Main.SetBackgroundColor(selectedtColor);
						ChannelDownText?.SetTextColor(selectedtColorTextId);
						ChannelDown_KeyCode.SetTextColor(selectedtColorTextId);
						break;
					case ButtonType.HardButtonRtt:
						RTT_Main.SetBackgroundColor(selectedtColor);
						RttText?.SetTextColor(selectedtColorTextId);
						RTT_KeyCode.SetTextColor(selectedtColorTextId);
						break;
					case ButtonType.HardButtonPlayBack:
						PlayBackRecords_Main.SetBackgroundColor(selectedtColor);
						PlayBackRecordsText?.SetTextColor(selectedtColorTextId);
						PlayBackRecords_KeyCode.SetTextColor(selectedtColorTextId);
						break;
				}
			});
		}

		/// <summary>
		/// Row titles are upper-cased localized strings. The RTT row shows the call-alert text, and
		/// ButtonNo shows the OK text.
		/// </summary>
		protected virtual void SetTexts()
		{
			Ptt_Text.Text = Localize.CurrentLanguage.PTTButton.ToUpper();
			Alarm_Text.Text = Localize.CurrentLanguage.AlarmButton.ToUpper();
			ChannelDownText.Text = Localize.CurrentLanguage.ChPrevButton.ToUpper();
			ChannelUpText.Text = Localize.CurrentLanguage.ChNextButton.ToUpper();
			RttText.Text = Localize.CurrentLanguage.Alarm_CallAlert.ToUpper();
			TextMain.Text = Localize.CurrentLanguage.Settings_KeyСodeButtons;
			TextDetail.Text = Localize.CurrentLanguage.KeyСodeDialog;
			TextDetail2.Text = Localize.CurrentLanguage.KeyСodeDialog2;
			PlayBackRecordsText.Text = Localize.CurrentLanguage.PlayBackRecords.ToUpper();
			ButtonNo.Text = Localize.CurrentLanguage.Ok.ToUpper();
		}

		public override void Dismiss()
		{
			base.Dismiss();
			Close();
		}

		/// <summary>
		/// Clears the selection and repaints the rows without closing the dialog. OnKey's Back
		/// handling also uses it.
		/// </summary>
		protected void CancelClick()
		{
			CurrentButton = ButtonType.HardButtonNone;
			IsShow = false;
			SetSelected();
		}

		protected void ButtonCancelClick(object sender, EventArgs e)
		{
			Dismiss();
		}

		/// <summary>
		/// PTT is stored under two ButtonTypes, so both HardButton0 and HardButton1 are saved empty
		/// while the single PTT row is reset.
		/// </summary>
		protected void DeletePTT()
		{
			TryCatchMethod.ActionTryCatch(() =>
			{
				KeyCodeEvent(string.Empty, EventClickType.None, ButtonType.HardButton1);
				DataValues.Instance.SaveButton(ButtonType.HardButton0, string.Empty, true);
				DataValues.Instance.SaveButton(ButtonType.HardButton1, string.Empty, true);
			});
		}

		protected void DeleteAlarm()
		{
			TryCatchMethod.ActionTryCatch(() =>
			{
				KeyCodeEvent(string.Empty, EventClickType.None, ButtonType.HardButtonAlarm);
				DataValues.Instance.SaveButton(ButtonType.HardButtonAlarm, string.Empty, true);
			});
		}

		protected void DeletePlayBackRecords()
		{
			TryCatchMethod.ActionTryCatch(() =>
			{
				KeyCodeEvent(string.Empty, EventClickType.None, ButtonType.HardButtonPlayBack);
				DataValues.Instance.SaveButton(ButtonType.HardButtonPlayBack, string.Empty, true);
			});
		}

		protected void DeleteChannelUp()
		{
			TryCatchMethod.ActionTryCatch(() =>
			{
				KeyCodeEvent(string.Empty, EventClickType.None, ButtonType.HardButtonChannelUp);
				DataValues.Instance.SaveButton(ButtonType.HardButtonChannelUp, string.Empty, true);
			});
		}

		protected void DeleteRTT()
		{
			TryCatchMethod.ActionTryCatch(() =>
			{
				KeyCodeEvent(string.Empty, EventClickType.None, ButtonType.HardButtonRtt);
				DataValues.Instance.SaveButton(ButtonType.HardButtonRtt, string.Empty, true);
			});
		}

		protected void DeleteChannelDown()
		{
			TryCatchMethod.ActionTryCatch(() =>
			{
				KeyCodeEvent(string.Empty, EventClickType.None, ButtonType.HardButtonChannelDown);
				DataValues.Instance.SaveButton(ButtonType.HardButtonChannelDown, string.Empty, true);
			});
		}

		/// <summary>
		/// Maps a ButtonType to its row's code label and delete icon. It returns early without
		/// touching any view for ButtonTypes that have no row.
		/// </summary>
		protected void KeyCodeEvent(string keycode, EventClickType ev, ButtonType button)
		{
			TryCatchMethod.ActionTryCatch(() =>
			{
				TextView keyCode = null;
				ImageView delete = null;
				switch (button)
				{
					case ButtonType.HardButton1:
						if (ev == EventClickType.ButtonPress2) // если после двойного нажатия добавляется записеь на ту же кнопку - этого не позволяем на X-Line
							return;
						keyCode = Ptt_KeyCode;
						delete = Ptt_Delete;
						break;
					case ButtonType.HardButton0:
						if (ev == EventClickType.ButtonPress2) // если после двойного нажатия добавляется записеь на ту же кнопку - этого не позволяем на X-Line
							return;
						keyCode = Ptt_KeyCode;
						delete = Ptt_Delete;
						break;
					case ButtonType.HardButtonAlarm:
						keyCode = Alarm_KeyCode;
						delete = Alarm_Delete;
						break;
					case ButtonType.HardButtonChannelUp:
						keyCode = ChannelUp_KeyCode;
						delete = ChannelUp_Delete;
						break;
					case ButtonType.HardButtonChannelDown:
						keyCode = ChannelDown_KeyCode;
						delete = ChannelDown_Delete;
						break;
					case ButtonType.HardButtonRtt:
						keyCode = RTT_KeyCode;
						delete = RTT_Delete;
						break;
					case ButtonType.HardButtonPlayBack:
						keyCode = PlayBackRecords_KeyCode;
						delete = PlayBackRecords_Delete;
						break;
					default:
						return;
				}

				// EventClickType.None shows "none" and hides the delete icon. Any other event
				// shows the given code and the icon.
				if (ev == EventClickType.None)
				{
					keyCode.Text = "none";
					delete.Visibility = ViewStates.Invisible;
				}

				else
				{
					delete.Visibility = ViewStates.Visible;
					keyCode.Text = keycode;
				}
			});
		}

		/// <summary>
		/// Starts PTT capture in its first step, HardButton0, in which AddButton stores the pressed
		/// key's Down code until the key is released.
		/// </summary>
		protected void AssignPTT()
		{
			_eventClickType = EventClickType.None;
			CurrentButton = ButtonType.HardButton0;
			SetSelected();
		}

		protected void AssignPlayBackRecords()
		{
			CurrentButton = ButtonType.HardButtonPlayBack;
			SetSelected();
		}

		protected void AssignRTT()
		{
			CurrentButton = ButtonType.HardButtonRtt;
			SetSelected();
		}

		protected void AssignAlarm()
		{
			CurrentButton = ButtonType.HardButtonAlarm;
			SetSelected();
		}

		protected void AssignChannelUp()
		{
			CurrentButton = ButtonType.HardButtonChannelUp;
			SetSelected();
		}

		protected void AssignChannelDown()
		{
			CurrentButton = ButtonType.HardButtonChannelDown;
			SetSelected();
		}

		protected void ButtonOkClick(object sender, EventArgs e)
		{
			Close();
		}


		/// <summary>
		/// Key code caught on the PTT key's Down event and kept until the release completes the
		/// pair. It is cleared once the pair is saved.
		/// </summary>
		string PttDown = string.Empty;
		/// <summary>
		/// Records a captured key for the selected row. For PTT, a Down arrives as LongClick while
		/// CurrentButton is HardButton0, so the code goes into PttDown. The Up then arrives as
		/// ButtonPress1, which moves CurrentButton to HardButton1, and both codes are registered
		/// and saved, with the release code shown on the row. For example, pressing and releasing a
		/// key whose code is 5 saves "5" under HardButton0 and "5" under HardButton1. A later Down
		/// while CurrentButton is HardButton1 moves back to HardButton0 and starts a new pair.
		/// </summary>
		void AddButton(string keyCodeStr, EventClickType clickType)
		{
			switch (CurrentButton)
			{
				case ButtonType.HardButton0:
					if (clickType == EventClickType.ButtonPress1)
						CurrentButton = ButtonType.HardButton1;
					break;
				case ButtonType.HardButton1:
					if (clickType == EventClickType.LongClick)
						CurrentButton = ButtonType.HardButton0;
					break;
			}


			if (CurrentButton == ButtonType.HardButton0) // записываем первую кнопку модифакатора
			{
				PttDown = keyCodeStr;
				return;
			}

			else if (CurrentButton == ButtonType.HardButton1) // записываем вторую кнопку модифакатора и кнопку лонг клика
			{
				// Nothing is saved unless both registrations succeed. The && stops at the first
				// failure, so the release code is not registered when the down code is rejected;
				// the error sound and vibration play instead.
				if (AppData.AddButton(PttDown, ButtonType.HardButton0) && AppData.AddButton(keyCodeStr, CurrentButton))
				{
					DataValues.Instance.SaveButton(ButtonType.HardButton0, PttDown, false);
					DataValues.Instance.SaveButton(CurrentButton, keyCodeStr, false);
					KeyCodeEvent(keyCodeStr, clickType, CurrentButton);

					PttDown = string.Empty;
				}
				else
				{
					MainController.Instance.SoundControl.PlayErrorPTT();
					MainController.Instance.SoundControl.Vibrate(100, SwitchElemetnName.VibAllways);
				}
				return;
			}

			// Rows other than PTT register on both the Down (LongClick) and the Up (ButtonPress1),
			// so one press reaches AppData twice. Only a failing release plays the error sound and
			// vibration, so a rejected key signals once.
			if (AppData.AddButton(keyCodeStr, CurrentButton))
			{
				DataValues.Instance.SaveButton(CurrentButton, keyCodeStr, false);
				KeyCodeEvent(keyCodeStr, clickType, CurrentButton);
			}
			else if (clickType == EventClickType.ButtonPress1)
			{
				MainController.Instance.SoundControl.PlayErrorPTT();
				MainController.Instance.SoundControl.Vibrate(100, SwitchElemetnName.VibAllways);
			}
		}

		/// <summary>
		/// Consumes keys while the dialog is open. Home or Menu closes it. Back clears the
		/// selection through CancelClick, which leaves CurrentButton at HardButtonNone, so the
		/// dialog then closes as well.
		/// </summary>
		public bool OnKey(IDialogInterface dialog, [GeneratedEnum] Keycode keyCode, KeyEvent e)
		{
			bool result = false;
			TryCatchMethod.ActionTryCatch(() =>
			{
				if (keyCode == Keycode.Home || keyCode == Keycode.Menu)
				{
					Dismiss();
					result = true;
				}
				else if (keyCode == Keycode.Back)
				{
					CancelClick();
					if (CurrentButton == ButtonType.HardButtonNone)
						Dismiss();
					result = true;
				}
				else
				{
					EventClickType EventClickType = EventClickType.ButtonDown;
					// With the volume-key setting on, volume keys are swallowed and never bound.
					// The return leaves only the lambda, with result already set to true.
					if (MainController.Instance.Settings.ValueSetting(SwitchElemetnName.UseVolueKey) && (keyCode == Keycode.VolumeDown || keyCode == Keycode.VolumeUp))
					{
						result = true;
						return;
					}

					// Down becomes LongClick and Up becomes ButtonPress1, the two events AddButton
					// needs for the PTT pair. Any other action stays ButtonDown.
					switch (e.Action)
					{
						case KeyEventActions.Down:
							{
								EventClickType = EventClickType.LongClick;
								break;
							}
						case KeyEventActions.Up:
							{
								EventClickType = EventClickType.ButtonPress1;
								break;
							}
					}
					// The key is stored as its decimal Keycode number; for example, a code of 7 is
					// stored as "7".
					var kc = ((int)keyCode).ToString();

					AddButton(kc, EventClickType);
					result = true;
				}
			});
			return result;
		}
	}
}
