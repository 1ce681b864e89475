/*
 * A SIP dialer tab: a keypad edits a number in a text field at its cursor or selection, and the
 * call button opens a SIP call to that number once camera permission is granted. OnCreateView
 * picks a portrait or landscape layout. OnViewCreated binds the views and click handlers and then
 * runs SetSettings, which styles the screen, sizes the main layout and starts listening for global
 * layout changes. In portrait, that listener and ShowKeyboard/HideKeyboard swap the keypad with
 * the system keyboard through the _show flag. CurrentMode (SimpleCall or SimpleSip) decides the
 * top-bar buttons, the call button image and the flag passed to OpenCall.
 */
using System;
using Android.OS;
using Android.Views;
using Android.Widget;

namespace GartaRo
{
    public class SipPhoneActivity : BaseFragmentTab
    {
        /// <summary>
        /// Shared instance, created by the first NewInstance call and returned again on every later
        /// call.
        /// </summary>
        public static SipPhoneActivity Instance;
        private EditText _text_Input;
        private TextView _text1;
        private TextView _text2;
        private TextView _text3;
        private TextView _text4;
        private TextView _text5;
        private TextView _text6;
        private TextView _text7;
        private TextView _text8;
        private TextView _text9;
        private TextView _text0;
        private TextView _text_zv;
        private TextView _text_resh;
        private TextView _text_Tab;
        private TextView _text_pl;
        private LinearLayout InputBg = null;
        private LinearLayout MainLayout = null;
        private LinearLayout Numbers = null;
        private ImageButton _Button1;
        private ImageButton _Button2;
        private ImageButton _Button3;
        private ImageButton _Button4;
        private ImageButton _Button5;
        private ImageButton _Button6;
        private ImageButton _Button7;
        private ImageButton _Button8;
        private ImageButton _Button9;
        private ImageButton _Button0;
        private ImageButton _ButtonPL;
        private ImageButton _Button_zv;
        private ImageButton _Button_resh;
        private ImageButton _Button_backspace;
        private ImageButton _Button_keyb;
        private ImageView _button_call;
        private ImageView _img_backspace;
        private ImageView _img_keyb;
        /// <summary>
        /// Lazily creates the shared fragment, so repeated calls return the same object and the
        /// same view state.
        /// </summary>
        public static SipPhoneActivity NewInstance()
        {
            if (Instance == null)
                Instance = new SipPhoneActivity();
            return Instance;
        }

        /// <summary>
        /// Changed only through SetModeClick in this class; SetBarIco, SetTheme and VoiceCall all
        /// read it.
        /// </summary>
        public CallMode CurrentMode = CallMode.SimpleCall;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // Both layouts must define every id that OnViewCreated and SetTheme look up, because
            // those lookups and later calls on the results run without null checks.
            View view = AppActivity.Orientation == Android.Content.PM.ScreenOrientation.Portrait || AppActivity.Orientation == Android.Content.PM.ScreenOrientation.ReversePortrait  ?
                inflater.Inflate(Resource.Layout.SipPhone, container, false) :
                inflater.Inflate(Resource.Layout.SipPhoneLand, container, false);

            return view;
        }

        /// <summary>
        /// Deletes the selection, or the one character before the caret when nothing is selected,
        /// then puts the caret where the deletion happened. Example: text "12345" with caret at 3
        /// gives start 2 and length 1, so the result is "1245" with caret 2. Selecting 1..3 removes
        /// "23" to give "145" with caret 1.
        /// </summary>
        private void ClickBackspace()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                string text = _text_Input.Text;
                int start = _text_Input.SelectionStart;
                int end = _text_Input.SelectionEnd;
                if (!string.IsNullOrEmpty(text))
                {
                    int length = end - start;
                    if (length == 0)
                    {
                        // No selection, so step back one position and delete the single character
                        // there.
                        start--;
                        length = 1;
                    }

                    // A caret at position 0 makes start -1, which would make Remove throw, so that
                    // case goes to the branch below.
                    if (start >= 0)
                    {
                        text = text.Remove(start, length);
                        end = start;
                    }
                    else
                    {
                        // With the caret at the very start, the last character is removed instead,
                        // and the caret moves to the new end. Example: "1234" with caret 0 becomes
                        // "123" with caret 3.
                        text = text.Substring(0, text.Length - 1);
                        end = text.Length;
                    }
                }
                _text_Input.Text = text;
                _text_Input.SetSelection(end);
                _text_Input.RequestFocus();
            });
        }
        /// <summary>
        /// Replaces the current selection with the given text and places the caret just after it.
        /// Example: "123" with 1..2 selected and "9" pressed: "2" is removed to give "13", "9" is
        /// inserted at 1 to give "193", and the caret moves to 2. An empty argument rewrites the
        /// same text and caret, which only refocuses the field.
        /// </summary>
        private void ClickButton(string text)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                // Returns without doing anything when the field is not bound yet. ShowFragment
                // calls this method, and it can run before OnViewCreated.
                if (_text_Input == null) return;
                string text_number = _text_Input.Text;
                int start = _text_Input.SelectionStart;
                int end = _text_Input.SelectionEnd;
                if (!string.IsNullOrEmpty(text_number))
                {
                     int length = end - start;

                    if (length > 0)
                        text_number = text_number.Remove(start, length);

                    text_number = text_number.Insert(start, text);
                }
                else
                {
                    // An empty field has no valid insert position to work from, so the text is
                    // simply appended.
                    text_number += text;
                }
                // The caret advances by the inserted length. With empty text it stays at the old
                // selection start.
                if (!string.IsNullOrEmpty(text))
                    start += text.Length;

                _text_Input.Text = text_number;
                _text_Input.SetSelection(start);
                _text_Input.RequestFocus();
            });
        }

        /// <summary>
        /// Binds every view, wires the keys, then applies settings. SetSettings must come last
        /// because SetTheme uses the views found here.
        /// </summary>
        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                base.OnViewCreated(view, savedInstanceState);
                MainLayout = view.FindViewById<LinearLayout>(Resource.Id.MainLayout);
                Numbers = view.FindViewById<LinearLayout>(Resource.Id.Numbers);
                InputBg = view.FindViewById<LinearLayout>(Resource.Id.InputBg);
                _text_Input = view.FindViewById<EditText>(Resource.Id._text_Input);

                _text1 = view.FindViewById<TextView>(Resource.Id._text1);
                _text2 = view.FindViewById<TextView>(Resource.Id._text2);
                _text3 = view.FindViewById<TextView>(Resource.Id._text3);
                _text4 = view.FindViewById<TextView>(Resource.Id._text4);
                _text5 = view.FindViewById<TextView>(Resource.Id._text5);
                _text6 = view.FindViewById<TextView>(Resource.Id._text6);
                _text7 = view.FindViewById<TextView>(Resource.Id._text7);
                _text8 = view.FindViewById<TextView>(Resource.Id._text8);
                _text9 = view.FindViewById<TextView>(Resource.Id._text9);
                _text0 = view.FindViewById<TextView>(Resource.Id._text0);
                _text_zv = view.FindViewById<TextView>(Resource.Id._text_zv);
                _text_resh = view.FindViewById<TextView>(Resource.Id._text_resh);
                _text_pl = view.FindViewById<TextView>(Resource.Id._text_pl);

                _Button1 = view.FindViewById<ImageButton>(Resource.Id._Button1);
                _Button2 = view.FindViewById<ImageButton>(Resource.Id._Button2);
                _Button3 = view.FindViewById<ImageButton>(Resource.Id._Button3);
                _Button4 = view.FindViewById<ImageButton>(Resource.Id._Button4);
                _Button5 = view.FindViewById<ImageButton>(Resource.Id._Button5);
                _Button6 = view.FindViewById<ImageButton>(Resource.Id._Button6);
                _Button7 = view.FindViewById<ImageButton>(Resource.Id._Button7);
                _Button8 = view.FindViewById<ImageButton>(Resource.Id._Button8);
                _Button9 = view.FindViewById<ImageButton>(Resource.Id._Button9);
                _Button0 = view.FindViewById<ImageButton>(Resource.Id._Button0);
                _Button_zv = view.FindViewById<ImageButton>(Resource.Id._Button_zv);
                _Button_resh = view.FindViewById<ImageButton>(Resource.Id._Button_resh);
                _ButtonPL = view.FindViewById<ImageButton>(Resource.Id._ButtonPL);
                _Button_keyb = view.FindViewById<ImageButton>(Resource.Id._Button_keyb);
                _button_call = view.FindViewById<ImageView>(Resource.Id._button_call);
                _Button_backspace = view.FindViewById<ImageButton>(Resource.Id._Button_backspace);
                _img_backspace = view.FindViewById<ImageView>(Resource.Id._img_backspace);
                _img_keyb = view.FindViewById<ImageView>(Resource.Id._img_keyb);

                // Each key inserts its character at the cursor through ClickButton. The star, hash
                // and plus keys work the same way.
                _Button1.Click += (object e, EventArgs o) => ClickButton("1");
                _Button2.Click += (object e, EventArgs o) => ClickButton("2");
                _Button3.Click += (object e, EventArgs o) => ClickButton("3");
                _Button4.Click += (object e, EventArgs o) => ClickButton("4");
                _Button5.Click += (object e, EventArgs o) => ClickButton("5");
                _Button6.Click += (object e, EventArgs o) => ClickButton("6");
                _Button7.Click += (object e, EventArgs o) => ClickButton("7");
                _Button8.Click += (object e, EventArgs o) => ClickButton("8");
                _Button9.Click += (object e, EventArgs o) => ClickButton("9");
                _Button0.Click += (object e, EventArgs o) => ClickButton("0");
                _Button_zv.Click += (object e, EventArgs o) => ClickButton("*");
                _Button_resh.Click += (object e, EventArgs o) => ClickButton("#");
                _ButtonPL.Click += (object e, EventArgs o) => ClickButton("+");

                _Button_keyb.Click += (object e, EventArgs o) => ShowKeyboard();
                _button_call.Click += (object e, EventArgs o) => VoiceCall();

                _Button_backspace.Click += (object e, EventArgs o) => ClickBackspace();

                // Focusing the field shows the caret but not the system keyboard, so the on-screen
                // keypad is the normal input. The keyboard button opens the system keyboard
                // explicitly.
                _text_Input.ShowSoftInputOnFocus = false;
                _text_Input.Text = string.Empty;
                _text_Input.SetCursorVisible(true);
                _text_Input.RequestFocus();

                _text_Input.ImeOptions = Android.Views.InputMethods.ImeAction.Done;
                _text_Input.ImeOptions = Android.Views.InputMethods.ImeAction.Done;

                // SetTheme styles this tab label, so it must be found before SetSettings runs.
                _text_Tab = view.FindViewById<TextView>(Resource.Id._text_Tab);

                SetSettings();
            });
        }

        /// <summary>
        /// Set when the soft keyboard has been seen open, so that its later closing can be told
        /// apart from it never having opened.
        /// </summary>
        private bool _show = false;
        /// <summary>
        /// Runs on every global layout pass. In portrait, the first pass with the keyboard visible
        /// sets _show. The first pass after it disappears calls HideKeyboard, which brings the
        /// keypad back and clears _show. Landscape is ignored because ShowKeyboard leaves the
        /// keypad visible there.
        /// </summary>
        public void OnGlobalLayout(Object sender, EventArgs args)
        {
            if (AppActivity.Orientation != Android.Content.PM.ScreenOrientation.Portrait && AppActivity.Orientation != Android.Content.PM.ScreenOrientation.ReversePortrait) return;

            if (!_show && NavigationUi.Instance.AppActivityMain.KeyboardShown())
            {
                _show = true;
            }
            else if (_show && !NavigationUi.Instance.AppActivityMain.KeyboardShown())
            {
                HideKeyboard();
            }
        }
        void SubscribeEvents()
        {
            // Removing the handler first keeps repeated SetSettings calls from attaching
            // OnGlobalLayout more than once.
            UnsubscribeEvents();
            TryCatchMethod.ActionTryCatch(() =>
            {
                NavigationUi.Instance.CurrentActivity.Window.DecorView.ViewTreeObserver.GlobalLayout += OnGlobalLayout;
            });
        }

        void UnsubscribeEvents()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                NavigationUi.Instance.CurrentActivity.Window.DecorView.ViewTreeObserver.GlobalLayout -= OnGlobalLayout;

            });
        }
        /// <summary>
        /// Opens the system keyboard on the number field. In portrait it also hides the keypad;
        /// Invisible keeps the keypad's space in the layout. OnGlobalLayout restores the keypad
        /// when the keyboard closes.
        /// </summary>
        protected void ShowKeyboard()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {              
                NavigationUi.Instance.AppActivityMain.ShowKeyboard(_text_Input);

                if (AppActivity.Orientation != Android.Content.PM.ScreenOrientation.Portrait && AppActivity.Orientation != Android.Content.PM.ScreenOrientation.ReversePortrait)
                    return;
                Numbers.Visibility = ViewStates.Invisible;
            });
        }

        /// <summary>
        /// Without camera permission, stores a one-shot callback for the permission result instead
        /// of calling. The callback clears itself before acting, so it runs at most once. On a
        /// grant it retries VoiceCall; on a denial it shows a dialog whose action opens the app's
        /// settings page.
        /// </summary>
        protected void VoiceCall()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (!NavigationUi.Instance.GetCameraPermission())
                {
                    EventManager.CamPermision = (state) => {
                        EventManager.CamPermision = null;
                        if (state)
                            VoiceCall();
                        else
                        {
                            string okText = Localize.CurrentLanguage.Cancel.ToUpper();
                            string noText = Localize.CurrentLanguage.Settings.ToUpper();

                            MainController.Instance.ShowDialogOkNo(Localize.CurrentLanguage.TurnOnCamInSettings, () =>
                            NavigationUi.Instance.ShowApplicationDetailsSettings(),
                            Localize.CurrentLanguage.CamOff,
                            noText,
                            okText,
                            null);
                        }
                    };
                }
                else
                {
                    // Surrounding spaces are trimmed; an empty or all-space entry places no call.
                    string call = _text_Input.Text;
                    call = call.Trim();
                    if (call.Length <= 0)
                        return;

                    // The dialed string serves as both the user name and the unique key of the SIP
                    // contact.
                    MessageKeyType key = new MessageKeyType() { TypeUser = TypeSwich.Sip, UserName = call, UniqueKey = call };

                    // AutoCall is set before OpenCall. The second argument is true only in
                    // SimpleSip mode.
                    AppData.PTTData.AutoCall = true;
                    MainController.Instance.OpenCall(key, CurrentMode == CallMode.SimpleSip);
                }
            });
        }


        /// <summary>
        /// Works only when this fragment is the current window. It reapplies settings, restores the
        /// keypad, and refocuses the field while keeping the typed number and caret.
        /// </summary>
        protected override void ShowFragment()
        {
            TryCatchMethod.ActionTryCatch(() => {
                base.ShowFragment();

                if (AppActivity.CurrentWindow != Class.SimpleName)
                    return;

                SetSettings();
                HideKeyboard();
                ClickButton("");

            });

        }
        protected void HideKeyboard()
        {
            // _show is cleared even when the view is not built yet, so a stale keyboard state
            // cannot carry over.
            _show = false;
            if (Numbers == null)
                return;
            TryCatchMethod.ActionTryCatch(() =>
            {
                Numbers.Visibility = ViewStates.Visible;
                NavigationUi.Instance.AppActivityMain.HideInput(_text_Input);
            });

        }
        /// <summary>
        /// Detaches the layout listener added by SetSettings and shows the player again, which
        /// SetSettings hid.
        /// </summary>
        protected override void HideFragment()
        {
            base.HideFragment();
            UnsubscribeEvents();
            SetPlayerVisible(true);
        }

        /// <summary>
        /// Applies day or night colours and drawables to every key, label, icon and background. It
        /// assumes all views are bound and is called from SetSettings and SetModeClick.
        /// </summary>
        private void SetTheme()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                bool nightMode = MainController.Instance.NightMode;
                int ResId = nightMode ? Resource.Drawable.dialpad_key_back_dark : Resource.Drawable.dialpad_key_back;

                _text_Tab.SetTextColor(nightMode ? ColorInfo.TextSelectedNight : Android.Graphics.Color.White);
                _text_Tab.SetBackgroundResource(ResId);

                // Low-density screens (1.5 or below) get a 9sp tab label; denser screens get 10sp.
                if (NavigationUi.Instance.DisplayDensity <= 1.5f)
                {
                    _text_Tab.SetTextSize(Android.Util.ComplexUnitType.Sp, 9);
                }
                else
                {
                    _text_Tab.SetTextSize(Android.Util.ComplexUnitType.Sp, 10);
                }

                _text_Tab.Text = Localize.CurrentLanguage.SIP_Dialer.ToUpper() ;

                Android.Graphics.Color textColor = nightMode ? Android.Graphics.Color.White : ColorInfo.ChatText;
                int resId = nightMode ? Resource.Drawable.rounded_softkey_bg_dark : Resource.Drawable.rounded_softkey_bg;


                _Button1.SetImageResource(resId);
                _Button2.SetImageResource(resId);
                _Button3.SetImageResource(resId);
                _Button4.SetImageResource(resId);
                _Button5.SetImageResource(resId);
                _Button6.SetImageResource(resId);
                _Button7.SetImageResource(resId);
                _Button8.SetImageResource(resId);
                _Button9.SetImageResource(resId);
                _Button0.SetImageResource(resId);
                _Button_zv.SetImageResource(resId);
                _Button_resh.SetImageResource(resId);
                _ButtonPL.SetImageResource(resId);
                _Button_backspace.SetImageResource(resId);
                _Button_keyb.SetImageResource(resId);

                // The call button image follows the mode, so switching modes changes it
                // immediately.
                _button_call.SetImageResource(CurrentMode == CallMode.SimpleSip ? Resource.Drawable.dialpad_send_dark : Resource.Drawable.dialpad_send);


                _text_Input.SetTextColor(textColor);
                _text0.SetTextColor(textColor);
                _text1.SetTextColor(textColor);
                _text2.SetTextColor(textColor);
                _text3.SetTextColor(textColor);
                _text4.SetTextColor(textColor);
                _text5.SetTextColor(textColor);
                _text6.SetTextColor(textColor);
                _text7.SetTextColor(textColor);
                _text8.SetTextColor(textColor);
                _text9.SetTextColor(textColor);
                _text_resh.SetTextColor(textColor);
                _text_zv.SetTextColor(textColor);
                _text_pl.SetTextColor(textColor);


                _img_keyb.SetImageResource(nightMode ? Resource.Drawable.ping_key_dark : Resource.Drawable.ping_key);
                _img_backspace.SetImageResource(nightMode ? Resource.Drawable.back_dark : Resource.Drawable.back);

                MainLayout.SetBackgroundColor(nightMode ? ColorInfo.NightGrey :  Android.Graphics.Color.White);
                // The input strip background is parsed from a hex string for each mode.
                string HexInputBG = nightMode ? "#ff465060" : "#e3e3e3";
                InputBg.SetBackgroundColor(Android.Graphics.Color.ParseColor(HexInputBG));

                
            });
        }

        /// <summary>
        /// Called from the two top-bar buttons; it stores the mode and refreshes both the bar
        /// buttons and the theme.
        /// </summary>
        public void SetModeClick(CallMode callMode)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                CurrentMode = callMode;
                SetBarIco();
                SetTheme();
            });
       
        }

        /// <summary>
        /// Works only when this fragment is the current window. It resets each bar handler to null
        /// before adding one, so only one handler is ever attached. Audio and video availability
        /// come from the registered service and are then narrowed by mode. Example: with
        /// InitializeCall, PhoneCalls and PrivateVideoCall all true, SimpleSip leaves audio duplex
        /// and video none, while SimpleCall leaves audio none and video videoCall. If
        /// InitializeCall is false, both stay none.
        /// </summary>
        public void SetBarIco()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (AppActivity.CurrentWindow != nameof(SipPhoneActivity))
                    return;

                NavigationUi.Instance.AppActivityMain.BarIco1Click = null;
                NavigationUi.Instance.AppActivityMain.BarIco1Click += () => SetModeClick(CallMode.SimpleCall);

                NavigationUi.Instance.AppActivityMain.BarIco2Click = null;
                NavigationUi.Instance.AppActivityMain.BarIco2Click += () => SetModeClick(CallMode.SimpleSip);

                BaseFragment.addAndFilterType TypeAudio = BaseFragment.addAndFilterType.none;
                BaseFragment.addAndFilterType TypeVideo = BaseFragment.addAndFilterType.none;

                if (AppData.CurrentRegisterService.InitializeCall)
                {
                    if (AppData.CurrentRegisterService.PhoneCalls)
                        TypeAudio = BaseFragment.addAndFilterType.duplex;

                    if (AppData.CurrentRegisterService.PrivateVideoCall)
                        TypeVideo = BaseFragment.addAndFilterType.videoCall;
                }

                switch (CurrentMode)
                {
                    case CallMode.SimpleSip:
                        TypeVideo = BaseFragment.addAndFilterType.none;
                        break;

                    case CallMode.SimpleCall:
                        TypeAudio = BaseFragment.addAndFilterType.none;
                        break;
                }

                SetStateButtons(TypeAudio, TypeVideo);
            });
        }
    
    /// <summary>
    /// Works only when this fragment is the current window. It sets up the navigation, bottom bar,
    /// bar buttons, menu icon and theme, hides the player, then sizes the layout and subscribes to
    /// layout changes.
    /// </summary>
    protected override void SetSettings()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (AppActivity.CurrentWindow != Class.SimpleName)
                    return;


                NavigationUi.Instance.AppActivityMain.OpenMenuEvent();
                SetDefaulNavigation();
                ShowBotBar(true);
                SetBarIco();
                SetMenuButtonIco(menuButtonType.menu);
                SetTheme();

                SetPlayerVisible(false);

                if (MainLayout != null)
                {
                    var par = MainLayout.LayoutParameters;
                    // Height is the screen height minus 96 density-scaled units. Example: a
                    // 1920-pixel screen at density 2.0 gives 1920 - 192 = 1728.
                    par.Height = (int)(NavigationUi.Instance.CurrentScreenHeight - NavigationUi.Instance.DisplayDensity * 96);
                    MainLayout.LayoutParameters = par;

                    // The keyboard listener is attached only once the layout exists, so calls made
                    // before the view is built subscribe nothing.
                    SubscribeEvents();
                }
            });

            
        }

    }
}
