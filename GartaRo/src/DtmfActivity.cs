/*
 * Shows a DTMF keypad as an Android alert dialog and sends each pressed digit, star or hash as an
 * RFC 2833 tone into the current PTT SIP session. OpenDTMF inflates the layout, stores its views
 * in fields, wires each button to ClickButton with its own character, colours everything through
 * SetTheme, then creates and shows the dialog. ClickButton reads the session id from AppData,
 * sends the tone and appends the character to the input field, or closes the dialog when there is
 * no session. One shared instance is reached through Instance, so its fields hold the views of the
 * last dialog it opened. Each method body runs inside TryCatchMethod.ActionTryCatch.
 */
using Android.App;
using Android.Views;
using Android.Widget;

namespace GartaRo {
	public class DtmfActivity {

		/// <summary>
		/// Holds the dialog built by OpenDTMF; CloseDialogDTMF sets it back to null, so a second
		/// close finds nothing to cancel.
		/// </summary>
		private Android.App.AlertDialog _dtmfDialog;

		private Android.Widget.TextView _text_Input;

		private Android.Widget.TextView _text1;
		private Android.Widget.TextView _text2;
		private Android.Widget.TextView _text3;
		private Android.Widget.TextView _text4;
		private Android.Widget.TextView _text5;
		private Android.Widget.TextView _text6;
		private Android.Widget.TextView _text7;
		private Android.Widget.TextView _text8;
		private Android.Widget.TextView _text9;
		private Android.Widget.TextView _text0;
		private Android.Widget.TextView _text_zv;
		private Android.Widget.TextView _text_resh;
		private Android.Widget.TextView _text_close;

		private Android.Widget.LinearLayout InputBg;
		private Android.Widget.LinearLayout MainLayout;

		/// <summary>
		/// Filled by OpenDTMF from the inflated layout; SetTheme reads these, so it only works
		/// after OpenDTMF has found them.
		/// </summary>
		private Android.Widget.ImageButton? _Button1;
		private Android.Widget.ImageButton? _Button2;
		private Android.Widget.ImageButton? _Button3;
		private Android.Widget.ImageButton? _Button4;
		private Android.Widget.ImageButton? _Button5;
		private Android.Widget.ImageButton? _Button6;
		private Android.Widget.ImageButton? _Button7;
		private Android.Widget.ImageButton? _Button8;
		private Android.Widget.ImageButton? _Button9;
		private Android.Widget.ImageButton? _Button0;
		private Android.Widget.ImageButton? _Button_zv;
		private Android.Widget.ImageButton? _Button_resh;

		private static DtmfActivity _instance;
		/// <summary>
		/// Creates the shared instance on first read; assigning null through the setter makes the
		/// next read create a fresh one.
		/// </summary>
		public static DtmfActivity Instance {
			get {
				if (_instance == null) {
					_instance = new DtmfActivity();
				}
				return _instance;
			}
			set { _instance = value; }
		}
		/// <summary>
		/// Sends one key and echoes it. For example, with field text "12" and an active session,
		/// pressing the 5 button maps "5" through AppData.GetDTMFCode, sends that code with the
		/// fixed arguments shown, and the field becomes "125".
		/// </summary>
		private void ClickButton(string number) =>
			TryCatchMethod.ActionTryCatch(() => {
				// Before OpenDTMF has run there is no input field, so the click does nothing.
				if (_text_Input == null) return;
				string inputText = _text_Input.Text;

				long sessionId = AppData.PTTData.PTTSessionId;
				// A session id of -1 means no PTT session is active.
				if (sessionId != -1) {

					int keyCode = AppData.GetDTMFCode(number);
					// A negative code means the character has no DTMF mapping, so nothing is sent
					// and the text stays as it was.
					if (keyCode >= 0) {
						TRBOnetMobileService.Instance.Sip.PortSIPSDK!.sendDtmf(sessionId, PortSIP.DTMF_METHOD.DTMF_RFC2833, keyCode, 80, true);
						inputText += number;
					}
				}
				else {
					// With no session the keypad closes; the text below is still written back
					// unchanged.
					CloseDialogDTMF();
				}

				_text_Input.Text = inputText;
			});

		/// <summary>
		/// Removing the dismiss listener first stops OnDismissListener from running for this close,
		/// because Cancel on an Android dialog also dismisses it.
		/// </summary>
		public void CloseWithoutEvent() =>
			TryCatchMethod.ActionTryCatch(() => {
				_dtmfDialog?.SetOnDismissListener(null!);
				CloseDialogDTMF();
			});
		/// <summary>
		/// Cancel fires any dismiss listener still attached; clearing the field lets callers invoke
		/// this repeatedly without error.
		/// </summary>
		protected void CloseDialogDTMF() =>
			TryCatchMethod.ActionTryCatch(() => {
				_dtmfDialog?.Cancel();
				_dtmfDialog = null;
			});

		public void OpenDTMF() =>
			TryCatchMethod.ActionTryCatch(() => {
				// Closes any keypad still open, so only one is shown and the fields refer to the
				// newest one.
				CloseDialogDTMF();
				bool isNightMode = MainController.Instance.NightMode;
				LayoutInflater inflater = LayoutInflater.From(NavigationUi.Instance.AppActivityMain);
				View dialogView = inflater.Inflate(Resource.Layout.dtmf_view, null);

				AlertDialog.Builder dialogBuilder = new AlertDialog.Builder(NavigationUi.Instance.AppActivityMain);
				dialogBuilder.SetView(dialogView);

				MainLayout = dialogView.FindViewById<LinearLayout>(Resource.Id.MainLayout);
				InputBg = dialogView.FindViewById<LinearLayout>(Resource.Id.InputBg);

				_text_Input = dialogView.FindViewById<TextView>(Resource.Id.text_Input);

				_text1 = dialogView.FindViewById<TextView>(Resource.Id.text_1);
				_text2 = dialogView.FindViewById<TextView>(Resource.Id.text_2);
				_text3 = dialogView.FindViewById<TextView>(Resource.Id.text_3);
				_text4 = dialogView.FindViewById<TextView>(Resource.Id.text_4);
				_text5 = dialogView.FindViewById<TextView>(Resource.Id.text_5);
				_text6 = dialogView.FindViewById<TextView>(Resource.Id.text_6);
				_text7 = dialogView.FindViewById<TextView>(Resource.Id.text_7);
				_text8 = dialogView.FindViewById<TextView>(Resource.Id.text_8);
				_text9 = dialogView.FindViewById<TextView>(Resource.Id.text_9);
				_text0 = dialogView.FindViewById<TextView>(Resource.Id.text_0);
				_text_zv = dialogView.FindViewById<TextView>(Resource.Id.text_zv);
				_text_resh = dialogView.FindViewById<TextView>(Resource.Id.text_resh);
				_text_close = dialogView.FindViewById<TextView>(Resource.Id.text_close);

				_Button1 = dialogView.FindViewById<ImageButton>(Resource.Id.Button_1);
				// Each button sends its own character; Button_zv sends "*" and Button_resh sends
				// "#".
				_Button1!.Click += (e, o) => ClickButton("1");
				_Button2 = dialogView.FindViewById<ImageButton>(Resource.Id.Button_2);
				_Button2!.Click += (e, o) => ClickButton("2");
				_Button3 = dialogView.FindViewById<ImageButton>(Resource.Id.Button_3);
				_Button3!.Click += (e, o) => ClickButton("3");
				_Button4 = dialogView.FindViewById<ImageButton>(Resource.Id.Button_4);
				_Button4!.Click += (e, o) => ClickButton("4");
				_Button5 = dialogView.FindViewById<ImageButton>(Resource.Id.Button_5);
				_Button5!.Click += (e, o) => ClickButton("5");
				_Button6 = dialogView.FindViewById<ImageButton>(Resource.Id.Button_6);
				_Button6!.Click += (e, o) => ClickButton("6");
				_Button7 = dialogView.FindViewById<ImageButton>(Resource.Id.Button_7);
				_Button7!.Click += (e, o) => ClickButton("7");
				_Button8 = dialogView.FindViewById<ImageButton>(Resource.Id.Button_8);
				_Button8!.Click += (e, o) => ClickButton("8");
				_Button9 = dialogView.FindViewById<ImageButton>(Resource.Id.Button_9);
				_Button9!.Click += (e, o) => ClickButton("9");
				_Button0 = dialogView.FindViewById<ImageButton>(Resource.Id.Button_0);
				_Button0!.Click += (e, o) => ClickButton("0");
				_Button_zv = dialogView.FindViewById<ImageButton>(Resource.Id.Button_zv);
				_Button_zv!.Click += (e, o) => ClickButton("*");
				_Button_resh = dialogView.FindViewById<ImageButton>(Resource.Id.Button_resh);
				_Button_resh!.Click += (e, o) => ClickButton("#");

				// Keeps the soft keyboard from appearing, so text only enters through the keypad
				// buttons.
				_text_Input.ShowSoftInputOnFocus = false;
				_text_Input.Text = string.Empty;
				_text_Input.ImeOptions = Android.Views.InputMethods.ImeAction.Done;
				_text_Input.Hint = Localize.CurrentLanguage.DTMF_Placeholder;

				_text_close.Click += (a, c) => {
					CloseDialogDTMF();
				};

				MainLayout.SetBackgroundResource(isNightMode ? Resource.Drawable.card_style_dark_mode : Resource.Drawable.card_style_light_mode);
				// Must follow the lookups above, since SetTheme touches every button, label and
				// layout field.
				SetTheme();

				_dtmfDialog = dialogBuilder.Create();
				// A touch outside the dialog cancels it, which also dismisses it and so reaches
				// the listener attached after Show.
				_dtmfDialog.SetCanceledOnTouchOutside(true);
				// A transparent window lets only MainLayout's card drawable show as the dialog's
				// background.
				_dtmfDialog.Window.SetBackgroundDrawable(new Android.Graphics.Drawables.ColorDrawable(Android.Graphics.Color.Transparent));

				_dtmfDialog.Show();
				_dtmfDialog.SetOnDismissListener(new OnDismissListener());
			});

		/// <summary>
		/// Reads NightMode each time, so calling it again re-colours an open keypad. At night the
		/// text is white and the dark button and field drawables are used; otherwise the text is
		/// dark grey with the light drawables. The close label is left out of the shared text
		/// colour and gets a red colour resource chosen by the same mode.
		/// </summary>
		private void SetTheme() =>
			TryCatchMethod.ActionTryCatch(() => {
				bool isNightMode = MainController.Instance.NightMode;
				Android.Graphics.Color colorText = Android.Graphics.Color.ParseColor(isNightMode ? "#ffffffff" : "#ff404040");
				int ButtonImage = isNightMode ? Resource.Drawable.Button_RoundDtmf_Dark_Black : Resource.Drawable.Button_RoundDtmf_Light;
				_Button1.SetImageResource(ButtonImage);
				_Button2.SetImageResource(ButtonImage);
				_Button3.SetImageResource(ButtonImage);
				_Button4.SetImageResource(ButtonImage);
				_Button5.SetImageResource(ButtonImage);
				_Button6.SetImageResource(ButtonImage);
				_Button7.SetImageResource(ButtonImage);
				_Button8.SetImageResource(ButtonImage);
				_Button9.SetImageResource(ButtonImage);
				_Button0.SetImageResource(ButtonImage);
				_Button_zv.SetImageResource(ButtonImage);
				_Button_resh.SetImageResource(ButtonImage);
				_text_Input.SetTextColor(colorText);
				_text0.SetTextColor(colorText);
				_text1.SetTextColor(colorText);
				_text2.SetTextColor(colorText);
				_text3.SetTextColor(colorText);
				_text4.SetTextColor(colorText);
				_text5.SetTextColor(colorText);
				_text6.SetTextColor(colorText);
				_text7.SetTextColor(colorText);
				_text8.SetTextColor(colorText);
				_text9.SetTextColor(colorText);
				_text_resh.SetTextColor(colorText);
				_text_zv.SetTextColor(colorText);
				MainLayout.SetBackgroundResource(isNightMode ? Resource.Drawable.card_style_dark_mode : Resource.Drawable.card_style_light_mode);
				InputBg.SetBackgroundResource(isNightMode ? Resource.Drawable.text_style_dark_mode : Resource.Drawable.text_style_light_mode);
				Android.Graphics.Color RedColor = new Android.Graphics.Color(AndroidX.Core.Content.ContextCompat.GetColor(NavigationUi.Instance.CurrentContext, isNightMode ? Resource.Color.RedText : Resource.Color.itemRedText));
				_text_close.SetTextColor(RedColor);
			});
	}
}
