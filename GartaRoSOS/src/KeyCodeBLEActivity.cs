/*
 * Shows a dialog for binding hardware buttons from a BLE device (integer codes) or an SPP link
 * (strings) to the PTT, alarm, channel up, channel down and RTT rows. OnCreateView inflates the
 * layout and then fills the service spinner, the labels and the saved bindings from
 * AppData.BLEButtons. It also subscribes the static key handlers and paints the selection. Tapping
 * a row sets CurrentButton, and OnKeyBle and OnKeySPP pass incoming key events on the main thread
 * to AddButton, which stores a press code and commits on release through AppData and DataValues.
 * Close resets CurrentButton and IsShow and unsubscribes the handlers; it runs from Dismiss,
 * OnDismiss and OnDestroy.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Android.OS;
using Android.Content;
using Android.Views;
using Android.Widget;

using GartaRo;
using Android.Graphics.Drawables;
using AndroidX.Fragment.App;
using Android.Bluetooth;
using Xamarin.Essentials;
using static Android.App.ActivityManager;
using Android.Graphics;
using AndroidX.Core.Content;
using Android.Content.PM;
using static Xamarin.Essentials.Permissions;
using AndroidX.AppCompat.Widget;


namespace GartaRo
{
    public class KeyCodeBLEActivity : DialogFragment
    {
        #region CreateInstance ---------------------------------------------------------------

        /// <summary>
        /// Set to true in OnCreateView and back to false in Close, so it tells whether the dialog
        /// is currently built and listening for keys.
        /// </summary>
        public bool IsShow = false;

        /// <summary>
        /// Builds the fragment with no title bar and the PauseContactTimeDialogTheme style, and
        /// attaches the given bundle as its arguments.
        /// </summary>
        public static KeyCodeBLEActivity NewInstance(Bundle bundle)
        {
            KeyCodeBLEActivity fragment = new KeyCodeBLEActivity();
            fragment.SetStyle(DialogFragment.StyleNoTitle, Resource.Style.PauseContactTimeDialogTheme);
            fragment.Arguments = bundle;
            return fragment;
        }

        /// <summary>
        /// Close runs here as well as from Dismiss and OnDismiss, so it can run more than once. A
        /// repeat only reassigns null to the handler properties, which unsubscribes nothing
        /// further.
        /// </summary>
        public override void OnDestroy()
        {
            base.OnDestroy();
            Close();
        }

        /// <summary>
        /// Dismisses the dialog whenever the hidden state changes, whichever way it changes,
        /// because the argument is not checked.
        /// </summary>
        public override void OnHiddenChanged(bool hidden)
        {
            base.OnHiddenChanged(hidden);
            Dismiss();
        }

        public override void OnDismiss(IDialogInterface dialog)
        {
            base.OnDismiss(dialog);
            Close();
        }

        /// <summary>
        /// Only forwards to the base class. Dialog.SetOnCancelListener in InitEvent routes cancel
        /// events here.
        /// </summary>
        public override void OnCancel(IDialogInterface dialog)
        {
            base.OnCancel(dialog);
        }

        /// <summary>
        /// The order matters. InitUI assigns every view reference that SetTexts, InitButtons,
        /// InitEvent and SetSelected use, and SetSelected runs last so that the colours it sets are
        /// the final ones. CurrentButton starts as None, so no row is highlighted and key events
        /// cannot yet bind a row.
        /// </summary>
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            IsShow = true;
            CurrentButton = ButtonType.None;
            View view = InitUI(inflater, container, Resource.Layout.keycode_ble_layout);
            CreateSpiner(view);
            SetTexts();
            InitButtons();
            InitEvent();
            SetSelected();
            return view;
        }

        #endregion

        #region Attributes -------------------------------------------------------------------

        /// <summary>
        /// Main (root) layout of KeyCode dialog 
        /// </summary>
        protected LinearLayout Main { get; set; }

        /// <summary>
        /// Row container for RTT. A tap on it selects RTT through AssignRTT.
        /// </summary>
        protected LinearLayout Rtt { get; set; }
        /// <summary>
        /// PTT layout of KeyCode dialog (assign one)
        /// </summary>
        protected LinearLayout Ptt { get; set; }

        /// <summary>
        /// Alarm layout of KeyCode dialog (assign one)
        /// </summary>
        protected LinearLayout Alarm { get; set; }

        /// <summary>
        /// Channel Up layout of KeyCode dialog (assign one)
        /// </summary>
        protected LinearLayout ChannelUp { get; set; }

        /// <summary>
        /// Channel Down layout of KeyCode dialog (assign one)
        /// </summary>
        protected LinearLayout ChannelDown { get; set; }

        /// <summary>
        /// Cancel button
        /// </summary>
        protected TextView ButtonNo { get; set; }

        /// <summary>
        /// Ptt code
        /// </summary>
        protected TextView Ptt_KeyCode { get; set; }


        /// <summary>
        /// Text that shows the code bound to Alarm, or "none".
        /// </summary>
        protected TextView Alarm_KeyCode { get; set; }
        /// <summary>
        /// Channel Up code
        /// </summary>
        protected TextView ChannelUp_KeyCode { get; set; }

        /// <summary>
        /// Channel Down code
        /// </summary>
        protected TextView ChannelDown_KeyCode { get; set; }

        /// <summary>
        /// Text that shows the code bound to RTT, or "none".
        /// </summary>
        protected TextView RTT_KeyCode { get; set; }
        /// <summary>
        /// Details description
        /// </summary>
        protected TextView TextDetail { get; set; }

        /// <summary>
        /// Second detail text. SetTexts hides it with Gone, so it takes no space.
        /// </summary>
        protected TextView TextDetail2 { get; set; }
        /// <summary>
        /// Ptt text
        /// </summary>
        protected TextView Ptt_Text { get; set; }

        /// <summary>
        /// Label of the Alarm row.
        /// </summary>
        protected TextView Alarm_Text { get; set; }
        /// <summary>
        /// Channel Up text
        /// </summary>
        protected TextView ChannelUpText { get; set; }

        /// <summary>
        /// Channel Down text
        /// </summary>
        protected TextView ChannelDownText { get; set; }

        /// <summary>
        /// Label of the RTT row. SetTexts fills it from Alarm_CallAlert.
        /// </summary>
        protected TextView RttText { get; set; }

        /// <summary>
        /// Title text
        /// </summary>
        protected TextView TextMain { get; set; }

        /// <summary>
        /// Action desciption
        /// </summary>
        protected TextView BleRemapText { get; set; }

        /// <summary>
        /// Ptt layout current color
        /// </summary>
        protected LinearLayout Ptt_Main { get; set; }

        /// <summary>
        /// Alarm row background. SetSelected fills it with the highlight colour while Alarm is the
        /// selected row.
        /// </summary>
        protected LinearLayout Alarm_Main { get; set; }
        /// <summary>
        /// Channel Up layout current color
        /// </summary>
        protected LinearLayout ChannelUp_Main { get; set; }

        /// <summary>
        /// Channel Down layout current color
        /// </summary>
        protected LinearLayout ChannelDown_Main { get; set; }

        /// <summary>
        /// RTT row background. SetSelected fills it with the highlight colour while RTT is the
        /// selected row.
        /// </summary>
        protected LinearLayout RTT_Main { get; set; }
        /// <summary>
        /// Ptt delete ico
        /// </summary>
        protected ImageView Ptt_Delete { get; set; }

        /// <summary>
        /// Delete icon for the Alarm binding. It is visible only while a code is shown.
        /// </summary>
        protected ImageView Alarm_Delete { get; set; }
        /// <summary>
        /// Channel Up delete ico
        /// </summary>
        protected ImageView ChannelUp_Delete { get; set; }

        /// <summary>
        /// Channel Down delete ico
        /// </summary>
        protected ImageView ChannelDown_Delete { get; set; }

        /// <summary>
        /// Delete icon for the RTT binding. It is visible only while a code is shown.
        /// </summary>
        protected ImageView RTT_Delete { get; set; }

        /// <summary>
        /// Current button
        /// </summary>
        public ButtonType CurrentButton;

        public EventClickType PTTButton;

        /// <summary>
        /// Press or release state for SPP input, used when a string carries no "=P" or "=R" marker.
        /// SetSelected resets it to ButtonNone each time the selection changes.
        /// </summary>
        private EventClickType _eventClickType;
        #endregion

        #region Events --------------------------------------------------------------------
        /// <summary>
        /// These are static, so every instance shares them. The property setters use the stored
        /// delegate to unsubscribe the previous handler before subscribing a new one, so a newer
        /// dialog's handlers replace an older one's.
        /// </summary>
        protected static Action<int, int> _bleButtonClickAct;
        protected static Action<string> _sppButtonClickAct;

        #endregion

        #region Internal and Implementation -----------------------------------------------

        #region Init Ui and all ---------------------------------------------------------
        /// <summary>
        /// Inflates the layout, keeps references to every row, label and icon, then sizes and
        /// themes the container. The work runs in a lambda passed to TryCatchMethod.ActionTryCatch.
        /// currentView is captured and returned after that call, so it stays null if inflation did
        /// not complete.
        /// </summary>
        protected virtual View InitUI(LayoutInflater inflater, ViewGroup container, int id)
        {
            View currentView = null;
            TryCatchMethod.ActionTryCatch(() =>
            {
                // tw is the night-mode flag. It selects the night or day drawables below.
                bool tw = MainController.Instance.NightMode;
                currentView = inflater.Inflate(id, container, false);

                Rtt = currentView.FindViewById<LinearLayout>(Resource.Id.rtt);

                Ptt = currentView.FindViewById<LinearLayout>(Resource.Id.ptt);

                Alarm = currentView.FindViewById<LinearLayout>(Resource.Id.alarm);

                ChannelUp = currentView.FindViewById<LinearLayout>(Resource.Id.channelUp);

                ChannelDown = currentView.FindViewById<LinearLayout>(Resource.Id.channelDown);

                Ptt_Delete = currentView.FindViewById<ImageView>(Resource.Id.ptt_delete);

                Alarm_Delete = currentView.FindViewById<ImageView>(Resource.Id.alarm_delete);

                ChannelUp_Delete = currentView.FindViewById<ImageView>(Resource.Id.channelUp_delete);

                ChannelDown_Delete = currentView.FindViewById<ImageView>(Resource.Id.channelDown_delete);

                RTT_Delete = currentView.FindViewById<ImageView>(Resource.Id.rtt_delete);

                Ptt_Main = currentView.FindViewById<LinearLayout>(Resource.Id.ptt_main);

                Alarm_Main = currentView.FindViewById<LinearLayout>(Resource.Id.alarm_main);

                ChannelUp_Main = currentView.FindViewById<LinearLayout>(Resource.Id.channelUp_main);

                ChannelDown_Main = currentView.FindViewById<LinearLayout>(Resource.Id.channelDown_main);

                RTT_Main = currentView.FindViewById<LinearLayout>(Resource.Id.rtt_main);


                Ptt_Text = currentView.FindViewById<TextView>(Resource.Id.ptt_text);

                Alarm_Text = currentView.FindViewById<TextView>(Resource.Id.alarm_text);

                ChannelUpText = currentView.FindViewById<TextView>(Resource.Id.channelUp_text);

                ChannelDownText = currentView.FindViewById<TextView>(Resource.Id.channelDown_text);

                RttText = currentView.FindViewById<TextView>(Resource.Id.rtt_text);

                TextMain = currentView.FindViewById<TextView>(Resource.Id.title);

                BleRemapText = currentView.FindViewById<TextView>(Resource.Id.bleAction);

                Ptt_KeyCode = currentView.FindViewById<TextView>(Resource.Id.ptt_keycode);

                ChannelUp_KeyCode = currentView.FindViewById<TextView>(Resource.Id.channelUp_keycode);

                ChannelDown_KeyCode = currentView.FindViewById<TextView>(Resource.Id.channelDown_keycode);

                Alarm_KeyCode = currentView.FindViewById<TextView>(Resource.Id.alarm_keycode);

                RTT_KeyCode = currentView.FindViewById<TextView>(Resource.Id.rtt_keycode);

                TextDetail = currentView.FindViewById<TextView>(Resource.Id.keyCodeText);

                TextDetail2 = currentView.FindViewById<TextView>(Resource.Id.keyCodeText2);


                ButtonNo = currentView.FindViewById<TextView>(Resource.Id.buttonNo);

                Main = currentView.FindViewById<LinearLayout>(Resource.Id.container);

                // All delete icons start hidden. KeyCodeEvent shows them only for rows that have a
                // code. Invisible keeps their space, so the rows do not shift.
                Ptt_Delete.Visibility = ViewStates.Invisible;
                Alarm_Delete.Visibility = ViewStates.Invisible;
                ChannelUp_Delete.Visibility = ViewStates.Invisible;
                ChannelDown_Delete.Visibility = ViewStates.Invisible;
                RTT_Delete.Visibility = ViewStates.Invisible;

                currentView.SetBackgroundColor(Android.Graphics.Color.Transparent);
                Dialog.Window.SetBackgroundDrawable(new ColorDrawable(Android.Graphics.Color.Transparent));
                // The dialog takes 90% of the screen width; for example, a width of 1080 gives
                // 972. The value is truncated to int when it is applied to Main.
                double width = NavigationUi.Instance.CurrentScreenWidth * 0.9;

                Dialog.Window.SetBackgroundDrawable(new ColorDrawable(Android.Graphics.Color.Transparent));
                Main.SetBackgroundColor(Android.Graphics.Color.Transparent);
                Main.LayoutParameters.Width = (int)width;
                // This call comes after SetBackgroundColor, so the rounded drawable replaces the
                // transparent colour as Main's background.
                Main.SetBackgroundResource(tw ? Resource.Drawable.rounded_background_activity_default_night : Resource.Drawable.rounded_background_activity_default);

                var buttonLine = currentView.FindViewById<LinearLayout>(Resource.Id.buttons);
                buttonLine?.SetBackgroundResource(tw ? Resource.Drawable.rounded_background_buttons_night : Resource.Drawable.rounded_background_buttons);
                TextMain?.SetTextColor(TittleColor);
                TextDetail?.SetTextColor(TextItems);
                TextDetail2?.SetTextColor(TextItems);
                ButtonNo?.SetTextColor(ButtonColor);

            });

            return currentView;
        }
        #endregion

        /// <summary>
        /// Title colour: white in day mode, ColorInfo.TitleText in night mode.
        /// </summary>
        protected Android.Graphics.Color TittleColor
        {
            get
            {
                if (!MainController.Instance.NightMode)
                {
                    return Android.Graphics.Color.White;
                }
                return ColorInfo.TitleText;
            }
        }

        /// <summary>
        /// Text colour of the rows and details: black in day mode, ColorInfo.TextSelectedNight in
        /// night mode. SetSelected also uses it to reset every row.
        /// </summary>
        protected Android.Graphics.Color TextItems
        {
            get
            {
                if (!MainController.Instance.NightMode)
                {
                    return Android.Graphics.Color.Black;
                }
                return ColorInfo.TextSelectedNight;
            }
        }

        /// <summary>
        /// Colour of the bottom button text: AppBlueLight in day mode, AppBlue in night mode.
        /// </summary>
        protected Android.Graphics.Color ButtonColor
        {
            get
            {
                if (!MainController.Instance.NightMode)
                {
                    return ColorInfo.AppBlueLight;
                }
                return ColorInfo.AppBlue;
            }
        }

        #region Buttons and remaping ----------------------------------------------------
        /// <summary>
        /// First shows "none" and hides the delete icon on all six bindings. Then it shows each
        /// saved code from AppData.BLEButtons with its delete icon. PTTUp is skipped in the loop
        /// because it shares the Ptt row, so that row shows the saved press code and not the
        /// release code.
        /// </summary>
        protected virtual void InitButtons()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                KeyCodeEvent(String.Empty, EventClickType.ButtonNone, ButtonType.PTTUp);
                KeyCodeEvent(String.Empty, EventClickType.ButtonNone, ButtonType.Ptt);
                KeyCodeEvent(String.Empty, EventClickType.ButtonNone, ButtonType.Alarm);
                KeyCodeEvent(String.Empty, EventClickType.ButtonNone, ButtonType.ChannelDown);
                KeyCodeEvent(String.Empty, EventClickType.ButtonNone, ButtonType.ChannelUp);
                KeyCodeEvent(String.Empty, EventClickType.ButtonNone, ButtonType.RTT);

                foreach (var button in AppData.BLEButtons)
                {
                    if (button.Key != ButtonType.PTTUp)
                    {
                        KeyCodeEvent(button.Value, EventClickType.ButtonDown, button.Key);
                    }
                }
            });
        }

        #endregion

        /// <summary>
        /// Handler for SPP key strings. When there is no marker, successive calls step the state
        /// None to Down, then Down to Up, and it stays Up after that until SetSelected resets it. A
        /// marker overrides the step, case-insensitively: "K=P" gives Down and "k=r" gives Up.
        /// </summary>
        public void OnKeySPP(string keyCodeStr)
        {
            switch (_eventClickType)
            {
                case EventClickType.ButtonNone:
                    _eventClickType = EventClickType.ButtonDown;
                    break;
                case EventClickType.ButtonDown:
                    _eventClickType = EventClickType.ButtonUp;
                    break;
            }
            if (keyCodeStr.Contains("=P", StringComparison.InvariantCultureIgnoreCase))
            {
                _eventClickType = EventClickType.ButtonDown;
            }
            else if (keyCodeStr.Contains("=R", StringComparison.InvariantCultureIgnoreCase))
            {
                _eventClickType = EventClickType.ButtonUp;
            }


            // A press is forwarded only while the PTT row is selected, because AddButton needs the
            // press code only for PTT. Every other state reaching here is a release, which
            // AddButton commits to the selected row.
            MainController.Instance.OnMainThread(() =>
            {
                if (_eventClickType == EventClickType.ButtonDown)
                {
                    if (CurrentButton == ButtonType.Ptt || CurrentButton == ButtonType.PTTUp)
                    {
                        AddButton(keyCodeStr, _eventClickType);
                    }
                }
                else
                {
                    AddButton(keyCodeStr, _eventClickType);
                }
            });

        }

        /// <summary>
        /// Write-only. It removes the previously stored handler from EventManager.BleButtonClick,
        /// adds the new one if it is not null, and stores it. Assigning null therefore just
        /// unsubscribes.
        /// </summary>
        protected static Action<int, int> BleButtonClickAct
        {
            set
            {
                if (_bleButtonClickAct != null)
                    EventManager.BleButtonClick -= _bleButtonClickAct;
                if (value != null)
                    EventManager.BleButtonClick += value;
                _bleButtonClickAct = value;
            }
        }

        /// <summary>
        /// Same pattern as BleButtonClickAct, for EventManager.SPPButtonClick.
        /// </summary>
        protected static Action<string> SPPButtonClickAct
        {
            set
            {
                if (_sppButtonClickAct != null)
                    EventManager.SPPButtonClick -= _sppButtonClickAct;
                if (value != null)
                    EventManager.SPPButtonClick += value;
                _sppButtonClickAct = value;
            }
        }

        /// <summary>
        /// Subscribes this instance's key handlers, which replaces those of any earlier instance,
        /// and wires all clicks. A tap on the container that no row handles clears the selection.
        /// The bottom button dismisses the dialog. Row taps select a binding and delete icons clear
        /// one.
        /// </summary>
        protected virtual void InitEvent()
        {

            TryCatchMethod.ActionTryCatch(() =>
            {
                BleButtonClickAct = new Action<int, int>(OnKeyBle);
                SPPButtonClickAct = new Action<string>(OnKeySPP);

                Main.Click += delegate
                {

                    CancelClick();
                };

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

                // DialogFragment acts as the listener, so cancel and dismiss reach the OnCancel
                // and OnDismiss overrides, and OnDismiss runs Close.
                Dialog.SetOnCancelListener(this);

                Dialog.SetOnDismissListener(this);
            });
        }

        /// <summary>
        /// Repaints all five rows: each one is first reset to the normal text colour with a
        /// transparent background, then only the row of CurrentButton is highlighted. It also
        /// restarts the SPP press and release sequence by resetting _eventClickType.
        /// </summary>
        protected void SetSelected()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                _eventClickType = EventClickType.ButtonNone;
                bool tw = MainController.Instance.NightMode;

                // The highlight background comes from the DarkRedIco colour resource, resolved
                // through the current context.
                int c = tw ? Resource.Color.DarkRedIco : Resource.Color.DarkRedIco;
                int col = ContextCompat.GetColor(NavigationUi.Instance.CurrentContext, c);
                Android.Graphics.Color color_sel = new Android.Graphics.Color(col);
                // Highlighted text uses TitleText in night mode and black in day mode.
                Android.Graphics.Color color_selText = (tw) ? ColorInfo.TitleText : Android.Graphics.Color.Black;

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

                Ptt_Main.SetBackgroundColor(Android.Graphics.Color.Transparent);
                Alarm_Main.SetBackgroundColor(Android.Graphics.Color.Transparent);
                ChannelUp_Main.SetBackgroundColor(Android.Graphics.Color.Transparent);
                ChannelDown_Main.SetBackgroundColor(Android.Graphics.Color.Transparent);
                RTT_Main.SetBackgroundColor(Android.Graphics.Color.Transparent);

                switch (CurrentButton)
                {
                    case ButtonType.Ptt:
                        Ptt_Text?.SetTextColor(color_selText);
                        Ptt_KeyCode?.SetTextColor(color_selText);
                        Ptt_Main.SetBackgroundColor(color_sel);
                        break;
                    // PTTUp has no row of its own, so it highlights the Ptt row just as Ptt does.
                    case ButtonType.PTTUp:
                        Ptt_Text?.SetTextColor(color_selText);
                        Ptt_KeyCode?.SetTextColor(color_selText);
                        Ptt_Main.SetBackgroundColor(color_sel);
                        break;
                    case ButtonType.Alarm:
                        Alarm_Text?.SetTextColor(color_selText);
                        Alarm_KeyCode?.SetTextColor(color_selText);
                        Alarm_Main.SetBackgroundColor(color_sel);
                        break;
                    case ButtonType.ChannelUp:
                        ChannelUpText?.SetTextColor(color_selText);
                        ChannelUp_KeyCode?.SetTextColor(color_selText);
                        ChannelUp_Main.SetBackgroundColor(color_sel);
                        break;
                    case ButtonType.ChannelDown:
                        ChannelDown_Main.SetBackgroundColor(color_sel);
                        ChannelDownText?.SetTextColor(color_selText);
                        ChannelDown_KeyCode.SetTextColor(color_selText);
                        break;
                    case ButtonType.RTT:
                        RTT_Main.SetBackgroundColor(color_sel);
                        RttText?.SetTextColor(color_selText);
                        RTT_KeyCode.SetTextColor(color_selText);
                        break;
                }

            });
        }

        /// <summary>
        /// Fills the labels from the current language, with row labels in upper case. The RTT row
        /// uses the Alarm_CallAlert text. The bottom button shows the Ok text in upper case.
        /// </summary>
        protected virtual void SetTexts()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                Ptt_Text.Text = Localize.CurrentLanguage.PTTButton.ToUpper();
                Alarm_Text.Text = Localize.CurrentLanguage.AlarmButton.ToUpper();
                ChannelDownText.Text = Localize.CurrentLanguage.ChPrevButton.ToUpper();
                ChannelUpText.Text = Localize.CurrentLanguage.ChNextButton.ToUpper();
                RttText.Text = Localize.CurrentLanguage.Alarm_CallAlert.ToUpper();
                TextMain.Text = Localize.CurrentLanguage.ChangeButtonBle;
                BleRemapText.Text = Localize.CurrentLanguage.SelectAlarmType;
                TextDetail.Text = Localize.CurrentLanguage.KeyСodeDialogBle;
                TextDetail2.Visibility = ViewStates.Gone;
                ButtonNo.Text = Localize.CurrentLanguage.Ok.ToUpper();
            });
        }

        #region Actions --------------------------------------------------------------

        /// <summary>
        /// Dismisses the base dialog and then runs Close. OnDismiss also runs Close, so this path
        /// resets the state twice, which leaves the same result.
        /// </summary>
        public override void Dismiss()
        {
            base.Dismiss();
            Close();
        }

        /// <summary>
        /// Clears the selection and IsShow. Setting both handler properties to null unsubscribes
        /// them from EventManager, so keys pressed after closing are no longer handled by this
        /// dialog.
        /// </summary>
        private void Close()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                CurrentButton = ButtonType.None;
                IsShow = false;
                SPPButtonClickAct = null;
                BleButtonClickAct = null;
            });
        }

        /// <summary>
        /// Clears the selection, so later key presses are not recorded and a release reaches
        /// AddButton with CurrentButton None.
        /// </summary>
        protected void CancelClick()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                CurrentButton = ButtonType.None;
                SetSelected();
            });
        }

        protected void ButtonCancelClick(object sender, EventArgs e)
        {
            Dismiss();
        }

        /// <summary>
        /// PTT is stored as two bindings, a press under Ptt and a release under PTTUp, so both are
        /// cleared on screen and saved as empty. The third argument is true here, as it is in
        /// AddButton whenever the code saved is empty.
        /// </summary>
        protected void DeletePTT()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                KeyCodeEvent(String.Empty, EventClickType.ButtonNone, ButtonType.PTTUp);
                KeyCodeEvent(String.Empty, EventClickType.ButtonNone, ButtonType.Ptt);

                DataValues.Instance.SaveButtonBLE(ButtonType.PTTUp, String.Empty, true);
                DataValues.Instance.SaveButtonBLE(ButtonType.Ptt, String.Empty, true);

            });
        }

        /// <summary>
        /// Shows "none" for Alarm and saves an empty code for it.
        /// </summary>
        protected void DeleteAlarm()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                KeyCodeEvent(String.Empty, EventClickType.ButtonNone, ButtonType.Alarm);

                DataValues.Instance.SaveButtonBLE(ButtonType.Alarm, String.Empty, true);
            });
        }

        /// <summary>
        /// Shows "none" for Channel Up and saves an empty code for it.
        /// </summary>
        protected void DeleteChannelUp()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                KeyCodeEvent(String.Empty, EventClickType.ButtonNone, ButtonType.ChannelUp);

                DataValues.Instance.SaveButtonBLE(ButtonType.ChannelUp, String.Empty, true);
            });
        }

        /// <summary>
        /// Shows "none" for RTT and saves an empty code for it.
        /// </summary>
        protected void DeleteRTT()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                KeyCodeEvent(String.Empty, EventClickType.ButtonNone, ButtonType.RTT);

                DataValues.Instance.SaveButtonBLE(ButtonType.RTT, String.Empty, true);
            });
        }

        /// <summary>
        /// Shows "none" for Channel Down and saves an empty code for it.
        /// </summary>
        protected void DeleteChannelDown()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                KeyCodeEvent(String.Empty, EventClickType.ButtonNone, ButtonType.ChannelDown);

                DataValues.Instance.SaveButtonBLE(ButtonType.ChannelDown, String.Empty, true);
            });
        }

        /// <summary>
        /// Maps a binding to its code text and delete icon and updates both. ButtonNone shows
        /// "none" and hides the icon; any other event shows the code and the icon. For example,
        /// ("25", ButtonUp, Alarm) sets Alarm_KeyCode to "25" and makes Alarm_Delete visible.
        /// ButtonClick is ignored for the two PTT types, and any type without a row, such as None,
        /// returns with no change.
        /// </summary>
        protected void KeyCodeEvent(string keycode, EventClickType ev, ButtonType button)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                TextView text = null;
                ImageView image = null;
                switch (button)
                {
                    case ButtonType.Ptt:
                        if (ev == EventClickType.ButtonClick)
                        {
                            return;
                        }
                        text = Ptt_KeyCode;
                        image = Ptt_Delete;
                        break;
                    case ButtonType.PTTUp:
                        if (ev == EventClickType.ButtonClick)
                        {
                            return;
                        }

                        text = Ptt_KeyCode;
                        image = Ptt_Delete;
                        break;
                    case ButtonType.Alarm:
                        text = Alarm_KeyCode;
                        image = Alarm_Delete;
                        break;
                    case ButtonType.ChannelUp:
                        text = ChannelUp_KeyCode;
                        image = ChannelUp_Delete;
                        break;
                    case ButtonType.ChannelDown:
                        text = ChannelDown_KeyCode;
                        image = ChannelDown_Delete;
                        break;
                    case ButtonType.RTT:
                        text = RTT_KeyCode;
                        image = RTT_Delete;
                        break;
                    default:
                        return;
                }
                if (ev == EventClickType.ButtonNone)
                {
                    text.Text = "none";
                    image.Visibility = ViewStates.Invisible;
                }
                else
                {
                    image.Visibility = ViewStates.Visible;
                    text.Text = keycode;
                }
            });
        }

        /// <summary>
        /// Selects the PTT row. The next press is stored and the following release commits both PTT
        /// codes in AddButton.
        /// </summary>
        protected void AssignPTT()
        {
            CurrentButton = ButtonType.Ptt;
            SetSelected();

        }


        /// <summary>
        /// Selects the RTT row, so the next release forwarded to AddButton is bound to RTT.
        /// </summary>
        protected void AssignRTT()
        {
            CurrentButton = ButtonType.RTT;
            SetSelected();
        }

        /// <summary>
        /// Selects the Alarm row, so the next release forwarded to AddButton is bound to Alarm.
        /// </summary>
        protected void AssignAlarm()
        {
            CurrentButton = ButtonType.Alarm;
            SetSelected();
        }

        /// <summary>
        /// Selects the Channel Up row, so the next release forwarded to AddButton is bound to
        /// Channel Up.
        /// </summary>
        protected void AssignChannelUp()
        {
            CurrentButton = ButtonType.ChannelUp;
            SetSelected();
        }

        /// <summary>
        /// Selects the Channel Down row, so the next release forwarded to AddButton is bound to
        /// Channel Down.
        /// </summary>
        protected void AssignChannelDown()
        {
            CurrentButton = ButtonType.ChannelDown;
            SetSelected();
        }

        /// <summary>
        /// Runs Close only. That resets the state and unsubscribes the key handlers but leaves the
        /// dialog on screen.
        /// </summary>
        protected void ButtonOkClick(object sender, EventArgs e)
        {
            Close();
        }

        #endregion

        /// <summary>
        /// Handler for BLE keys. The code is cast to ButtonGattType and also kept as decimal text;
        /// for example, 17 becomes "17". keyAction is not read. Mapping a code to press or release
        /// happens on the main thread inside the lambda.
        /// </summary>
        public void OnKeyBle(int keyCode, int keyAction)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                var button = (ButtonGattType)keyCode;
                string keyCodeStr = keyCode.ToString();

                EventClickType eventClick = EventClickType.ButtonNone;

                MainController.Instance.OnMainThread(() =>
                    {
                        switch (button)
                        {
                            case ButtonGattType.PttButton1:
                                eventClick = EventClickType.ButtonDown;
                                break;
                            case ButtonGattType.PttButton1Up:
                                eventClick = EventClickType.ButtonUp;
                                break;
                            case ButtonGattType.Alarm3S:
                                eventClick = EventClickType.ButtonDown;
                                break;
                            case ButtonGattType.Alarm3SUp:
                                eventClick = EventClickType.ButtonUp;
                                break;
                            case ButtonGattType.Alarm:
                                eventClick = EventClickType.ButtonDown;
                                break;
                            case ButtonGattType.AlarmUp:
                                eventClick = EventClickType.ButtonUp;
                                break;
                            case ButtonGattType.ChannelUp3S:
                                eventClick = EventClickType.ButtonDown;
                                break;
                            case ButtonGattType.ChannelUp3SUp:
                                eventClick = EventClickType.ButtonUp;
                                break;
                            case ButtonGattType.ChannelUp:
                                eventClick = EventClickType.ButtonDown;
                                break;
                            case ButtonGattType.ChannelUpUp:
                                eventClick = EventClickType.ButtonUp;
                                break;
                            case ButtonGattType.ChannelDown:
                                eventClick = EventClickType.ButtonDown;
                                break;
                            case ButtonGattType.ChannelDownUp:
                                eventClick = EventClickType.ButtonUp;
                                break;
                        }
                        // A code not listed in the switch keeps ButtonNone and so takes the else
                        // branch. AddButton then does nothing, because it acts only on ButtonDown
                        // and ButtonUp.
                        if (eventClick == EventClickType.ButtonDown)
                        {
                            if (CurrentButton == ButtonType.Ptt || CurrentButton == ButtonType.PTTUp)
                            {
                                AddButton(keyCodeStr, eventClick);
                            }
                        }
                        else
                        {
                            AddButton(keyCodeStr, eventClick);
                        }
                    });
            });
        }
        /// <summary>
        /// Press code held between a press and its release. Every release clears it, whether or not
        /// the assignment succeeded.
        /// </summary>
        private string downCode = string.Empty;
        /// <summary>
        /// Only a release commits an assignment; a press only records downCode. When PTT is
        /// assigned, the press code is kept and saved under Ptt and the release code under PttUp,
        /// as the wired keys are. If AppData.AddBLEButton rejects the release code, an error sound
        /// and a 100 ms vibration are played and nothing is saved.
        /// </summary>
        private void AddButton(string keyCodeStr, EventClickType clickType)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (clickType == EventClickType.ButtonDown)
                {
                    downCode = keyCodeStr;
                }
                if (clickType == EventClickType.ButtonUp)
                {
                    // With PTT selected, the release code is checked and stored under PTTUp. For
                    // example, SPP "P1=P" then "P1=R" sets downCode to "P1=P". If "P1=R" is
                    // accepted, "P1=P" is added under Ptt, both codes are saved, and the Ptt row
                    // then shows "P1=R".
                    if (!AppData.AddBLEButton(keyCodeStr, CurrentButton == ButtonType.Ptt ? ButtonType.PTTUp : CurrentButton))
                    {
                        MainController.Instance.SoundControl.PlayErrorPTT();
                        MainController.Instance.SoundControl.Vibrate(100);
                    }
                    else
                    {

                        if (CurrentButton == ButtonType.Ptt)
                        {
                            // If no press code was recorded, for example a release that arrived
                            // without an earlier press, the Ptt binding is removed and saved as
                            // empty, while the release is still kept under PTTUp.
                            if (string.IsNullOrEmpty(downCode))
                                AppData.RemoveBLEButton(ButtonType.Ptt);
                            else
                                AppData.AddBLEButton(downCode, ButtonType.Ptt);
                            DataValues.Instance.SaveButtonBLE(ButtonType.Ptt, downCode, string.IsNullOrEmpty(downCode));
                            DataValues.Instance.SaveButtonBLE(ButtonType.PTTUp, keyCodeStr, false);
                        }
                        else
                        {
                            DataValues.Instance.SaveButtonBLE(CurrentButton, keyCodeStr, false);
                        }
                        // Updates the selected row with the code just committed. For PTT this is
                        // the release code.
                        KeyCodeEvent(keyCodeStr, clickType, CurrentButton);
                    }
                    downCode = string.Empty;
                }
            });
        }


        /// <summary>
        /// Sending types in spinner order. Index i corresponds to items[i], and
        /// Spinner_ItemSelected maps positions back through this list.
        /// </summary>
        public List<SendingType> _spinnerItems = new List<SendingType>();

        /// <summary>
        /// Fills the service spinner from AppData.RegisterEventService, or with None alone if that
        /// is empty, and selects the saved DataValues.BleService. If the saved type is None or not
        /// in the list, the first entry is selected and saved. For example, with [A, B] and B
        /// saved, position 1 is selected; with None saved, position 0 is selected and BleService
        /// becomes A.
        /// </summary>
        private void CreateSpiner(View view)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                var spinner = view.FindViewById<Spinner>(Resource.Id.sensivitySpinner);

                spinner.Focusable = true;
                spinner.RequestFocus();
                spinner.Visibility = ViewStates.Visible;
                spinner.OffsetTopAndBottom(0);
                spinner.OffsetLeftAndRight(0);
                spinner.SetPadding(0, 0, 0, 0);

                _spinnerItems.Clear();
                _spinnerItems.AddRange(AppData.RegisterEventService);
                if(_spinnerItems.Count == 0)
                {
                    _spinnerItems.Add(SendingType.None);
                }
                string[] items = new string[_spinnerItems.Count];

                for (int i = 0; i < items.Length; i++)
                {
                    items[i] = AppData.GetNameByTypeBLE(_spinnerItems[i]);
                }

                // Items are display names from AppData.GetNameByTypeBLE, in the same order as
                // _spinnerItems.
                var adapter = new BleSpinnerAdapter(Activity, Resource.Layout.sensivity_layout, items);
                spinner.Adapter = adapter;

                var serviceType = (SendingType)DataValues.Instance.BleService;
                int positionSetter = -1;

                if (serviceType != SendingType.None)
                {
                    for (int i = 0; i < _spinnerItems.Count; i++)
                    {
                        if (_spinnerItems[i] == serviceType)
                        {
                            positionSetter = i;
                            break;
                        }
                    }
                }

                if (positionSetter == -1)
                {
                    positionSetter = 0;
                    DataValues.Instance.BleService = (int)_spinnerItems[0];
                }

                spinner.SetSelection(positionSetter, true);
                // The handler is attached after the initial SetSelection call.
                spinner.ItemSelected += Spinner_ItemSelected;
            });
        }
        /// <summary>
        /// Saves the chosen sending type as its int value. Positions outside the list are ignored.
        /// </summary>
        private void Spinner_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            var spinner = (Spinner)sender;

            TryCatchMethod.ActionTryCatch(() =>
            {
                int position = e.Position;
                if (position < 0 || position >= _spinnerItems.Count)
                    return;

                DataValues.Instance.BleService = (int)_spinnerItems[position];
            });
        }
        #endregion
    }
}
