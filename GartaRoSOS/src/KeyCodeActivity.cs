/*
 * Runs a dialog where the user binds hardware key codes to the PTT, alarm, channel up, channel
 * down and RTT actions. OnCreateView builds the view and shows the stored bindings from
 * AppData.HardButtons. Tapping a row sets CurrentButton, and SetSelected highlights that row.
 * While the dialog is open, OnKey receives each key event and passes its numeric code to
 * AddButton. AddButton saves the code for the selected action and shows it through KeyCodeEvent.
 * PTT records a key-down and a key-up code as a pair, and each delete icon clears its row's saved
 * code.
 */
using System;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.Core.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using AndroidX.Fragment.App;
using GartaRo;
using Android.Bluetooth;
using Java.IO;

namespace GartaRo
{
    /// <summary>
    /// Implements the dialog key listener so that key events reach OnKey before the dialog handles
    /// them itself.
    /// </summary>
    public class KeyCodeActivity : AndroidX.Fragment.App.DialogFragment, Android.Content.IDialogInterfaceOnKeyListener
    {

        /// <summary>
        /// Names the row that is waiting for a key; None means key events bind nothing.
        /// OnCreateView resets it to None, so the initial Button value never reaches the user.
        /// </summary>
        public ButtonType CurrentButton = ButtonType.Button;

        protected LinearLayout Main { get; set; }

        protected LinearLayout Rtt { get; set; }

        protected LinearLayout Ptt { get; set; }

        protected LinearLayout Alarm { get; set; }

        protected LinearLayout ChannelUp { get; set; }

        protected LinearLayout ChannelDown { get; set; }

        protected TextView ButtonNo { get; set; }

        protected TextView Ptt_KeyCode { get; set; }

        protected TextView Alarm_KeyCode { get; set; }

        protected TextView ChannelUp_KeyCode { get; set; }

        protected TextView ChannelDown_KeyCode { get; set; }

        protected TextView RTT_KeyCode { get; set; }

        protected TextView TextDetail { get; set; }

        protected TextView TextDetail2 { get; set; }

        protected TextView Ptt_Text { get; set; }

        protected TextView Alarm_Text { get; set; }

        protected TextView ChannelUpText { get; set; }

        protected TextView ChannelDownText { get; set; }

        protected TextView RttText { get; set; }

        protected TextView TextMain { get; set; }

        protected LinearLayout Ptt_Main { get; set; }

        protected LinearLayout Alarm_Main { get; set; }

        protected LinearLayout ChannelUp_Main { get; set; }

        protected LinearLayout ChannelDown_Main { get; set; }

        protected LinearLayout RTT_Main { get; set; }

        protected ImageView Ptt_Delete { get; set; }

        protected ImageView Alarm_Delete { get; set; }

        protected ImageView ChannelUp_Delete { get; set; }

        protected ImageView ChannelDown_Delete { get; set; }

        protected ImageView RTT_Delete { get; set; }

        public EventClickType PTTButton = EventClickType.None;

        /// <summary>
        /// Builds the fragment with no title bar and the DialogTheme style, and passes the bundle
        /// through as Arguments.
        /// </summary>
        public static KeyCodeActivity NewInstance(Bundle bundle)
        {
            KeyCodeActivity fragment = new KeyCodeActivity();
            fragment.SetStyle(StyleNoTitle, Resource.Style.DialogTheme);
            fragment.Arguments = bundle;
            return fragment;
        }

        /// <summary>
        /// True from OnCreateView until Close or CancelClick runs, so other code can tell whether
        /// the dialog is up.
        /// </summary>
        public bool IsShow = false;
        /// <summary>
        /// Holds the code from a PTT key-down until the matching key-up arrives. AddButton then
        /// saves both codes together.
        /// </summary>
        private string PttDown = string.Empty;


        private EventClickType _eventClickType;

        /// <summary>
        /// The order matters: InitUI must find the views before SetTexts, InitButtons, InitEvent
        /// and SetSelected use them. With CurrentButton at None, SetSelected leaves every row
        /// unhighlighted.
        /// </summary>
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            IsShow = true;
            CurrentButton = ButtonType.None;
            View root = InitUI(inflater, container, Resource.Layout.KeyCodeActivityLayout);
            SetTexts();
            InitButtons();
            InitEvent();
            SetSelected();

            // Registers this fragment for key events, so OnKey runs for keys pressed while the
            // dialog has focus.
            Dialog.SetOnKeyListener(this);
            return root;
        }

        /// <summary>
        /// Finds every row, label, key-code text and delete icon by resource id and stores them in
        /// the properties. It then styles the dialog.
        /// </summary>
        protected virtual View InitUI(LayoutInflater inflater, ViewGroup container, int id)
        {
            // Fixed to true, so the night background drawables are always chosen here. The text
            // colours below still follow MainController's NightMode.
            var nightMode = true;
            View root = inflater.Inflate(id, container, false);
            Rtt = root.FindViewById<LinearLayout>(Resource.Id.Rtt);
            Ptt = root.FindViewById<LinearLayout>(Resource.Id.Ptt);
            Alarm = root.FindViewById<LinearLayout>(Resource.Id.Alarm);
            ChannelUp = root.FindViewById<LinearLayout>(Resource.Id.ChannelUp);
            ChannelDown = root.FindViewById<LinearLayout>(Resource.Id.ChannelDown);
            Ptt_Delete = root.FindViewById<ImageView>(Resource.Id.Ptt_Delete);
            Alarm_Delete = root.FindViewById<ImageView>(Resource.Id.Alarm_Delete);
            ChannelUp_Delete = root.FindViewById<ImageView>(Resource.Id.ChannelUp_Delete);
            ChannelDown_Delete = root.FindViewById<ImageView>(Resource.Id.ChannelDown_Delete);
            RTT_Delete = root.FindViewById<ImageView>(Resource.Id.RTT_Delete);
            Ptt_Main = root.FindViewById<LinearLayout>(Resource.Id.Ptt_Main);
            Alarm_Main = root.FindViewById<LinearLayout>(Resource.Id.Alarm_Main);
            ChannelUp_Main = root.FindViewById<LinearLayout>(Resource.Id.ChannelUp_Main);
            ChannelDown_Main = root.FindViewById<LinearLayout>(Resource.Id.ChannelDown_Main);
            RTT_Main = root.FindViewById<LinearLayout>(Resource.Id.RTT_Main);
            Ptt_Text = root.FindViewById<TextView>(Resource.Id.Ptt_Text);
            Alarm_Text = root.FindViewById<TextView>(Resource.Id.Alarm_Text);
            ChannelUpText = root.FindViewById<TextView>(Resource.Id.ChannelUpText);
            ChannelDownText = root.FindViewById<TextView>(Resource.Id.ChannelDownText);
            RttText = root.FindViewById<TextView>(Resource.Id.RttText);
            TextMain = root.FindViewById<TextView>(Resource.Id.TextMain);
            Ptt_KeyCode = root.FindViewById<TextView>(Resource.Id.Ptt_KeyCode);
            ChannelUp_KeyCode = root.FindViewById<TextView>(Resource.Id.ChannelUp_KeyCode);
            ChannelDown_KeyCode = root.FindViewById<TextView>(Resource.Id.ChannelDown_KeyCode);
            Alarm_KeyCode = root.FindViewById<TextView>(Resource.Id.Alarm_KeyCode);
            RTT_KeyCode = root.FindViewById<TextView>(Resource.Id.RTT_KeyCode);
            TextDetail = root.FindViewById<TextView>(Resource.Id.TextDetail);
            TextDetail2 = root.FindViewById<TextView>(Resource.Id.TextDetail2);
            ButtonNo = root.FindViewById<TextView>(Resource.Id.ButtonNo);

            Main = root.FindViewById<LinearLayout>(Resource.Id.Main);
            // Delete icons start hidden; InitButtons shows the icon for each action that already
            // has a saved code.
            Ptt_Delete.Visibility = ViewStates.Invisible;
            Alarm_Delete.Visibility = ViewStates.Invisible;
            ChannelUp_Delete.Visibility = ViewStates.Invisible;
            ChannelDown_Delete.Visibility = ViewStates.Invisible;
            RTT_Delete.Visibility = ViewStates.Invisible;

            root.SetBackgroundColor(Color.Transparent);
            Dialog.Window.SetBackgroundDrawable(new ColorDrawable(Color.Transparent));
            // Sets the dialog to 90% of the screen width; for example, a 1080-pixel screen gives a
            // 972-pixel-wide Main layout.
            var widthDialog = NavigationUi.Instance.CurrentScreenWidth * 0.9;
            Dialog.Window.SetBackgroundDrawable(new ColorDrawable(Color.Transparent));

            // Routes cancel and dismiss to this fragment's OnCancel and OnDismiss, which both call
            // Close.
            Dialog.SetOnCancelListener(this);
            Dialog.SetOnDismissListener(this);

            Main.SetBackgroundColor(Color.Transparent);
            Main.LayoutParameters.Width = (int)widthDialog;
            Main.SetBackgroundResource(
                           nightMode
                                   ? Resource.Drawable.edit_control_night
                                   : Resource.Drawable.edit_control);
            var mainDetail = root.FindViewById<LinearLayout>(Resource.Id.MainDetail);
            mainDetail?.SetBackgroundResource(
                nightMode ? Resource.Drawable.rounded_solid_dialog_night : Resource.Drawable.rounded_solid_dialog);
            // Null-conditional calls let a layout without these views still open.
            TextMain?.SetTextColor(TittleColor);
            TextDetail?.SetTextColor(TextItems);
            TextDetail2?.SetTextColor(TextItems);
            ButtonNo?.SetTextColor(ButtonColor);
            return root;
        }

        /// <summary>
        /// Closes the dialog whenever its hidden state changes, whether it is being hidden or
        /// shown.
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

        /// <summary>
        /// Dismissal by any route ends here and resets the selection state through Close.
        /// </summary>
        public override void OnDismiss(IDialogInterface dialog)
        {
            base.OnDismiss(dialog);
            Close();
        }

        /// <summary>
        /// Only resets CurrentButton and IsShow, so running it several times during one dismissal
        /// has the same effect as running it once.
        /// </summary>
        private void Close()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                CurrentButton = ButtonType.None;
                IsShow = false;
            });
        }

        public override void OnCancel(IDialogInterface dialog)
        {
            base.OnCancel(dialog);
            Close();
        }

        /// <summary>
        /// Title colour: ColorInfo.TitleText in night mode, white otherwise.
        /// </summary>
        protected Color TittleColor
        {
            get
            {
                if(MainController.Instance.NightMode)
                {
                    return ColorInfo.TitleText;
                }
                return Color.White;
            }
        }

        protected Color TextItems
        {
            get
            {
                if (MainController.Instance.NightMode)
                {
                    return ColorInfo.TextSelectedNight;
                }
                return Color.Black;
            }
        }

        protected Color ButtonColor
        {
            get
            {
                if (MainController.Instance.NightMode)
                {
                    return ColorInfo.AppBlue;
                }
                return ColorInfo.AppBlueLight;
            }
        }

        /// <summary>
        /// Clears all five rows to "none" first, so any action without a saved code stays blank. It
        /// then writes each saved code into its row.
        /// </summary>
        protected virtual void InitButtons()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                KeyCodeEvent("", EventClickType.None, ButtonType.Pressed);
                KeyCodeEvent("", EventClickType.None, ButtonType.Alarm);
                KeyCodeEvent("", EventClickType.None, ButtonType.ChannelDown);
                KeyCodeEvent("", EventClickType.None, ButtonType.ChannelUp);
                KeyCodeEvent("", EventClickType.None, ButtonType.RTT);

                // Each entry maps a ButtonType to its code string. Both PTT types, Button and
                // Pressed, write into the same PTT row, so whichever is enumerated last is the one
                // shown.
                foreach (var button in AppData.HardButtons)
                {
                    KeyCodeEvent(button.Value, EventClickType.Down, button.Key);
                }
            });
        }

        /// <summary>
        /// Tapping a row selects it for binding, and tapping its delete icon clears it. Tapping the
        /// Main background only clears the selection, and the OK button dismisses.
        /// </summary>
        protected virtual void InitEvent()
        {
            Main.Click += (object o, EventArgs e) =>
            {
                CancelClick();
            };
            ButtonNo.Click += ButtonCancelClick;

            Ptt.Click += (object o, EventArgs e) =>
            {
                AssignPTT();
            };

            Alarm.Click += (object o, EventArgs e) =>
            {
                AssignAlarm();
            };
            ChannelUp.Click += (object o, EventArgs e) =>
            {
                AssignChannelUp();
            };
            ChannelDown.Click += (object o, EventArgs e) =>
            {
                AssignChannelDown();
            };
             Rtt.Click += (object o, EventArgs e) =>
            {
                AssignRTT();
            };

            Ptt_Delete.Click += (object o, EventArgs e) =>
            {
                 DeletePTT();
            };

            Alarm_Delete.Click += (object o, EventArgs e) =>
            {
                DeleteAlarm();
            };
            ChannelUp_Delete.Click += (object o, EventArgs e) =>
            {
                DeleteChannelUp();
            };
            ChannelDown_Delete.Click += (object o, EventArgs e) =>
            {
                DeleteChannelDown();
            };
            RTT_Delete.Click += (object o, EventArgs e) =>
           {
               DeleteRTT();
           };
        }

        /// <summary>
        /// Repaints every row to the plain style, then highlights only the row that matches
        /// CurrentButton. With None, or any type not handled below, no row is highlighted.
        /// </summary>
        protected void SetSelected()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                var nightMode = MainController.Instance.NightMode;
                var colorSelected = ColorInfo.SelectedItem;
                // Selected text is TitleText in night mode and black otherwise, drawn on the
                // ColorInfo.SelectedItem background.
                var textColorSelected = nightMode ? ColorInfo.TitleText : Color.Black;
                Ptt_KeyCode?.SetTextColor(TextItems);
                Alarm_KeyCode?.SetTextColor(TextItems);
                ChannelUp_KeyCode?.SetTextColor(TextItems);
                ChannelDown_KeyCode?.SetTextColor(TextItems);
                RTT_KeyCode?.SetTextColor(TextItems);
                Ptt_Text?.SetTextColor(TextItems);

                Alarm_Text?.SetTextColor(TextItems);
                ChannelUpText?.SetTextColor(TextItems);
                ChannelDownText?.SetTextColor(TextItems);
                RttText?.SetTextColor(TextItems);
                Ptt_Main.SetBackgroundColor(Color.Transparent);
                Alarm_Main.SetBackgroundColor(Color.Transparent);
                ChannelUp_Main.SetBackgroundColor(Color.Transparent); 
                ChannelDown_Main.SetBackgroundColor(Color.Transparent); 
                RTT_Main.SetBackgroundColor(Color.Transparent);
                switch (CurrentButton)
                {
                    // Pressed and Button both highlight the PTT row, because PTT alternates
                    // between these two types while its pair of codes is being captured.
                    case ButtonType.Pressed:
                        Ptt_Text?.SetTextColor(textColorSelected);
                        Ptt_KeyCode?.SetTextColor(textColorSelected);
                        Ptt_Main.SetBackgroundColor(colorSelected);
                        break;
                    case ButtonType.Button:
                        Ptt_Text?.SetTextColor(textColorSelected);
                        Ptt_KeyCode?.SetTextColor(textColorSelected);
                        Ptt_Main.SetBackgroundColor(colorSelected);
                        break;
                    case ButtonType.Alarm:
                        Alarm_Text?.SetTextColor(textColorSelected);
                        Alarm_KeyCode?.SetTextColor(textColorSelected);
                        Alarm_Main.SetBackgroundColor(colorSelected);
                        break;
                    case ButtonType.ChannelUp:
                        ChannelUpText?.SetTextColor(textColorSelected);
                        ChannelUp_KeyCode?.SetTextColor(textColorSelected);
                        ChannelUp_Main.SetBackgroundColor(colorSelected);
                        break;
                    case ButtonType.ChannelDown:
                        ChannelDown_Main.SetBackgroundColor(colorSelected);
                        ChannelDownText?.SetTextColor(textColorSelected);
                        ChannelDown_KeyCode.SetTextColor(textColorSelected);
                        break;
                    case ButtonType.RTT:
                        RTT_Main.SetBackgroundColor(colorSelected);
                        RttText?.SetTextColor(textColorSelected);
                        RTT_KeyCode.SetTextColor(textColorSelected);
                        break;
                }
            });
        }

        /// <summary>
        /// Fills the labels from the current language, uppercasing the row and button captions. The
        /// RTT row uses the Alarm_CallAlert text.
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
            ButtonNo.Text = Localize.CurrentLanguage.Ok.ToUpper();
        }

        public override void Dismiss()
        {
            base.Dismiss();

            Close();
        }

        /// <summary>
        /// Clears the selection without closing the dialog, so further key presses are ignored
        /// until another row is tapped.
        /// </summary>
        protected void CancelClick()
        {
            CurrentButton = ButtonType.None;
            IsShow = false;
            SetSelected();
        }

        protected void ButtonCancelClick(object sender, System.EventArgs e)
        {
            Dismiss();
        }

        /// <summary>
        /// PTT is stored as two codes, one under Button and one under Pressed, so both are cleared.
        /// The row text returns to "none".
        /// </summary>
        protected void DeletePTT()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                KeyCodeEvent("", EventClickType.None, ButtonType.Pressed);
                DataValues.Instance.SaveButton(ButtonType.Button, "", true);
                DataValues.Instance.SaveButton(ButtonType.Pressed, "", true);
            });
        }
        protected void DeleteAlarm()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                KeyCodeEvent("", EventClickType.None, ButtonType.Alarm);
                DataValues.Instance.SaveButton(ButtonType.Alarm, "", true);
            });
        }
        protected void DeleteChannelUp()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                KeyCodeEvent("", EventClickType.None, ButtonType.ChannelUp); 
                DataValues.Instance.SaveButton(ButtonType.ChannelUp, "", true);
            });
        }
        protected void DeleteRTT()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                KeyCodeEvent("", EventClickType.None, ButtonType.RTT);
                DataValues.Instance.SaveButton(ButtonType.RTT, "", true);
            });
        }
        protected void DeleteChannelDown()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                KeyCodeEvent("", EventClickType.None, ButtonType.ChannelDown);
                DataValues.Instance.SaveButton(ButtonType.ChannelDown, "", true);
            });
        }

        /// <summary>
        /// Shows the binding state of one action. It picks the text view and delete icon for the
        /// button type. EventClickType.None writes "none" and hides the icon; any other event shows
        /// the code and the icon. Types without a row, such as None, are ignored.
        /// </summary>
        protected void KeyCodeEvent(string keycode, EventClickType ev, ButtonType button)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                TextView textView = null;
                ImageView imageView = null;
                switch (button)
                {
                    // A Pressed event is ignored for the PTT types, leaving the row unchanged.
                    case ButtonType.Pressed:
                        if (ev == EventClickType.Pressed)
                        {
                            return;
                        }
                        textView = Ptt_KeyCode;
                        imageView = Ptt_Delete;
                        break;
                    case ButtonType.Button:
                        if (ev == EventClickType.Pressed)
                        {
                            return;
                        }
                        textView = Ptt_KeyCode;
                        imageView = Ptt_Delete;
                        break;
                    case ButtonType.Alarm:
                        textView = Alarm_KeyCode;
                        imageView = Alarm_Delete;
                        break;
                    case ButtonType.ChannelUp:
                        textView = ChannelUp_KeyCode;
                        imageView = ChannelUp_Delete;
                        break;
                    case ButtonType.ChannelDown:
                        textView = ChannelDown_KeyCode;
                        imageView = ChannelDown_Delete;
                        break;
                    case ButtonType.RTT:
                        textView = RTT_KeyCode;
                        imageView = RTT_Delete;
                        break;
                    default:
                        return;
                }

                if (ev == EventClickType.None)
                {
                    textView.Text = "none";
                    imageView.Visibility = ViewStates.Invisible;
                    return;
                }

                imageView.Visibility = ViewStates.Visible;
                textView.Text = keycode;
            });
        }

        /// <summary>
        /// Selects PTT in its Button phase, so the next key-down is kept as the first code of the
        /// pair.
        /// </summary>
        protected void AssignPTT()
        {
            _eventClickType = EventClickType.None;
            CurrentButton = ButtonType.Button;
            SetSelected();
        }

        protected void AssignRTT()
        {
            CurrentButton = ButtonType.RTT;
            SetSelected();
        }
        protected void AssignAlarm()
        {
            CurrentButton = ButtonType.Alarm;
            SetSelected();
        }
        protected void AssignChannelUp()
        {
            CurrentButton = ButtonType.ChannelUp;
            SetSelected();
        }
        protected void AssignChannelDown()
        {
            CurrentButton = ButtonType.ChannelDown;
            SetSelected();
        }

        protected void ButtonOkClick(object sender, EventArgs e)
        {
            Close();
        }
        
        /// <summary>
        /// Binds a key code to the selected action. For PTT, a key-down in the Button phase stores
        /// the code in PttDown. The next key-up switches to Pressed and saves both codes. For
        /// example, pressing and releasing key 24 saves "24" under Button and "24" under Pressed. A
        /// new key-down in the Pressed phase returns to Button, which starts a fresh pair.
        /// </summary>
        private void AddButton(string keyCodeStr, EventClickType clickType)
        {
            switch (CurrentButton)
            {
                case ButtonType.Button:
                    if(clickType == EventClickType.Up)
                    {
                        CurrentButton = ButtonType.Pressed;
                    }
                    break;
                case ButtonType.Pressed:
                    if (clickType == EventClickType.Down)
                    {
                        CurrentButton = ButtonType.Button;
                    }
                    break;
            }

            // Still waiting for the key-up half of the PTT pair; this key-down code is only
            // remembered, not saved.
            if(CurrentButton == ButtonType.Button)
            {
                PttDown = keyCodeStr;
                return;
            }
            if (CurrentButton == ButtonType.Pressed)
            {
                // Both codes must be accepted by AppData.AddButton before either is saved. Because
                // of the short-circuit, the key-up code is not offered if the key-down code is
                // refused.
                if (AppData.AddButton(PttDown, ButtonType.Button) && AppData.AddButton(keyCodeStr, CurrentButton))
                {
                    DataValues.Instance.SaveButton(ButtonType.Button, PttDown);
                    DataValues.Instance.SaveButton(CurrentButton, keyCodeStr);
                    KeyCodeEvent(keyCodeStr, clickType, CurrentButton);
                    PttDown = string.Empty;
                }
                else
                {
                    // A refused PTT pair gives an error sound and a 100 ms vibration. PttDown is
                    // not cleared in this case.
                    MainController.Instance.SoundControl.PlayErrorPTT();
                    MainController.Instance.SoundControl.Vibrate(100, SwitchElemetnName.KeyboardVibration);
                }
                return;
            }

            // Other actions try to bind on both key-down and key-up, so the code is saved as soon
            // as the key goes down.
            var isAddKeyCode = AppData.AddButton(keyCodeStr, CurrentButton);
            if (!isAddKeyCode)
            {
                // A refusal is signalled only on key-up, so one press that is refused gives one
                // error sound instead of two.
                if (clickType == EventClickType.Up)
                {
                    MainController.Instance.SoundControl.PlayErrorPTT();
                    MainController.Instance.SoundControl.Vibrate(100, SwitchElemetnName.KeyboardVibration);
                    return;
                }
            }
            else
            {
                DataValues.Instance.SaveButton(CurrentButton, keyCodeStr);
                KeyCodeEvent(keyCodeStr, clickType, CurrentButton);
            }
        }

        /// <summary>
        /// Returns true for every key it handles, which stops the dialog from acting on that key
        /// itself. val is set inside the lambda and read after it returns.
        /// </summary>
        public bool OnKey(IDialogInterface dialog, [GeneratedEnum] Keycode keyCode, KeyEvent e)
        {
            bool val = false;
            TryCatchMethod.ActionTryCatch(() =>
            {
                // Home and Menu close the dialog instead of being bound.
                if (keyCode == Keycode.Home || keyCode == Keycode.Menu)
                {
                    Dismiss();
                    val = true;
                    return;
                }

                // CancelClick sets CurrentButton to None, so the check below holds and Back always
                // dismisses the dialog.
                if (keyCode == Keycode.Back)
                {
                    CancelClick();
                    if (CurrentButton == ButtonType.None)
                    {
                        Dismiss();
                    }
                    val = true;
                    return;
                }

                // Key actions other than Down and Up keep NotDefine. AddButton then changes no PTT
                // phase and gives no error sound for them.
                EventClickType eventType = EventClickType.NotDefine;

                // When the SpeakerButtonArea setting is on, volume keys are consumed without
                // binding, so they cannot be assigned.
                var isAreaSpeakerButtonMode = MainController.Instance.Settings.ValueSetting(SwitchElemetnName.SpeakerButtonArea, null);
                if (isAreaSpeakerButtonMode)
                {
                    if (keyCode == Keycode.VolumeUp || keyCode == Keycode.VolumeDown)
                    {
                        val = true;
                        return;
                    }
                }

                switch (e.Action)
                {
                    case KeyEventActions.Down:
                        eventType = EventClickType.Down;
                        break;
                    case KeyEventActions.Up:
                        eventType = EventClickType.Up;
                        break;
                }

                // The binding is the decimal Android key code; for example, Keycode.VolumeUp
                // becomes "24".
                var keyCodeStr = ((int)keyCode).ToString();
                AddButton(keyCodeStr, eventType);
                val = true;
            });
            return val;
        }
    }
}
