/*
 * Builds and drives the small "Telo" text display inside the activity: it finds and sizes the
 * views, keeps the network, battery and animation indicators current, and sends hardware-key
 * presses to the handler of the window that is active. LoadElementsTelo must run first, because
 * every Draw and click method uses the view fields it assigns. The rest of the top-bar and dialog
 * views are assigned only when AppData.SimplifiedMode is set. Nearly every handler switches on
 * GetTeloWindow, and a dialog takes precedence when ShowDialogWindow is true. Key handlers
 * debounce on stored timestamps, and the Sip input box uses _textInputSourse to tell its own text
 * changes apart from the user's typing.
 */
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidBase;
using Xamarin.Essentials;
using MainThread = AndroidBase.MainThread;

namespace GartaRo
{
    public partial class AppActivity : NFCReader, Java.Lang.Thread.IUncaughtExceptionHandler
    {
        /// <summary>
        /// Arms a one-shot GSM signal poll five seconds from now. Any previous timer is stopped
        /// first, so repeated calls leave only one pending poll.
        /// </summary>
        protected void StartTimerGSM()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                StopTimerGSM();
                // With AutoReset false the timer fires once and does not repeat by itself.
                _timerGSM = new System.Timers.Timer(5000);
                // Elapsed runs on a thread-pool thread, so the signal read is marshalled to the
                // main thread. It is skipped while WIFI is true, so only one of the GSM and Wi-Fi
                // readers updates the display at a time.
                _timerGSM.Elapsed += (sender, e) => MainThread.Work(() => { if (!WIFI) MyPhoneStateListener.GetSignal(this); });
                _timerGSM.AutoReset = false;
                _timerGSM.Start();
            });
        }

        /// <summary>
        /// Stops the Wi-Fi poll timer and drops the reference, so the next StartTimerWifi builds a
        /// new timer. It does nothing when no timer exists.
        /// </summary>
        protected void StopTimerWifi() { TryCatchMethod.ActionTryCatch(() => { if (_timerWifi != null) _timerWifi.Stop(); _timerWifi = null; }); }
        /// <summary>
        /// Arms a one-shot Wi-Fi signal poll five seconds from now, after stopping any earlier
        /// timer, in the same way as StartTimerGSM.
        /// </summary>
        protected void StartTimerWifi()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                StopTimerWifi();
                _timerWifi = new System.Timers.Timer(5000);
                _timerWifi.Elapsed += (sender, e) => MainThread.Work(() => { if (WIFI) WiFiSignal.GetWiFIsignal(this); });
                _timerWifi.Elapsed += (sender, e) => MainThread.Work(() =>WiFiSignal.GetWiFIsignal(this));
                _timerWifi.AutoReset = false;
                _timerWifi.Start();
            });
        }

        /// <summary>
        /// Binds the display views, sizes them for the device's screen class and paints the first
        /// "waiting for connection" state. In SimplifiedMode it also starts the first signal,
        /// battery and connection readings.
        /// </summary>
        private void LoadElementsTelo()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                // The root and dialog views are looked up in every mode. Everything after the
                // SimplifiedMode check is assigned only in that mode, so in other modes those
                // fields are not set by this method.
                TeloDisplayLayout = FindViewById<LinearLayout>(Resource.Id.Telo);
                TeloDialogLayout = FindViewById<LinearLayout>(Resource.Id.Telo_Dialog);
                TeloDialogTittle = FindViewById<TextView>(Resource.Id.Telo_DialogTittle);
                TeloDialogText = FindViewById<TextView>(Resource.Id.Telo_DialogText);
                TeloDialogLeft = FindViewById<ImageView>(Resource.Id.Telo_DialogLeft);
                TeloDialogRight = FindViewById<ImageView>(Resource.Id.Telo_DialogRight);
                TeloDialogLeft2 = FindViewById<ImageView>(Resource.Id.Telo_DialogLeft2);
                LayoutCenterDialog = FindViewById<LinearLayout>(Resource.Id.Telo_LayoutCenter_Dialog);
                ScrollViewDialog = FindViewById<ScrollView>(Resource.Id.Telo_ScrollView_Dialog);

                if (!AppData.SimplifiedMode) return;

                // A bold Tahoma face goes to the main centre line; the regular face loaded below
                // goes to every other text view.
                Android.Graphics.Typeface tahoma = Android.Graphics.Typeface.CreateFromAsset(this.Assets, "fonts/TAHOMABD.TTF");
                LayoutCenter = FindViewById<LinearLayout>(Resource.Id.Telo_LayoutCenter);
                LayoutCenterTop = FindViewById<FrameLayout>(Resource.Id.Telo_LayoutCenter_Top);
                LayoutCenterBig = FindViewById<LinearLayout>(Resource.Id.Telo_LayoutCenter_Big);

                Android.Graphics.Typeface tahoma2 = Android.Graphics.Typeface.CreateFromAsset(this.Assets, "fonts/TAHOMA.TTF");
                TeloInputText = FindViewById<EditText>(Resource.Id.Telo_TextInput);
                TeloTextTop = FindViewById<TextView>(Resource.Id.Telo_TextTop);
                TeloTextCenter = FindViewById<TextView>(Resource.Id.Telo_TextCenter);
                TeloTextCenter2 = FindViewById<TextView>(Resource.Id.Telo_TextCenter2);
                TeloTextCenterBig = FindViewById<TextView>(Resource.Id.Telo_TextCenter2_big);
                TeloTextBot = FindViewById<TextView>(Resource.Id.Telo_TextBot);
                TeloInputText.SetTypeface(tahoma2, Android.Graphics.TypefaceStyle.Normal);
                TeloTextTop.SetTypeface(tahoma2, Android.Graphics.TypefaceStyle.Normal);
                TeloTextCenter.SetTypeface(tahoma, Android.Graphics.TypefaceStyle.Normal);
                TeloTextCenter2.SetTypeface(tahoma2, Android.Graphics.TypefaceStyle.Normal);
                TeloTextCenterBig.SetTypeface(tahoma2, Android.Graphics.TypefaceStyle.Normal);
                TeloTextBot.SetTypeface(tahoma2, Android.Graphics.TypefaceStyle.Normal);

                TeloNext = FindViewById<ImageView>(Resource.Id.Telo_Right);
                TeloPrew = FindViewById<ImageView>(Resource.Id.Telo_Left);
                TeloTopNetwCont = FindViewById<FrameLayout>(Resource.Id.Telo_Top_Netw_Cont);
                TeloNetwType = FindViewById<ImageView>(Resource.Id.Telo_Netw_Type);
                TeloWifi = FindViewById<ImageView>(Resource.Id.Telo_Wifi);
                TeloNetw = FindViewById<ImageView>(Resource.Id.Telo_Netw);
                TeloAnim = FindViewById<ImageView>(Resource.Id.Telo_Anim);
                TeloSearch = FindViewById<ImageView>(Resource.Id.Telo_Search);
                TeloBatt = FindViewById<ImageView>(Resource.Id.Telo_Batt);
                TeloConnPr = FindViewById<ImageView>(Resource.Id.Telo_ConnPr);
                TeloClose = FindViewById<ImageView>(Resource.Id.Telo_Close);
                TeloAccept = FindViewById<ImageView>(Resource.Id.Telo_Accept);
                TeloAccept2 = FindViewById<ImageView>(Resource.Id.Telo_Accept2);

                // On 160x120 screens the display fills the area below the status bar. Otherwise it
                // uses a fixed 128x64 pixel layout with the network container and battery shown.
                if (AppData.DisplayEnable_160_120)
                {
                    // Available height is 129 minus the status bar height. If reading that height
                    // fails, stBar keeps its default of 20. For example, a 20 px bar gives height
                    // 109, a dialog centre of 93 and a scroll view of 73.
                    int height = 129;
                    int stBar = 20;
                    TryCatchMethod.ActionTryCatch(() => { stBar = NavigationUi.Instance.StatusBarHeight; });
                    height -= stBar;

                    LayoutCenterBig.LayoutParameters.Height = 77;
                    LayoutCenter.LayoutParameters.Height = 77;
                    LayoutCenterTop.LayoutParameters.Height = 43;

                    TeloTextCenter.LayoutParameters.Height = 28;
                    TeloInputText.LayoutParameters.Height = 32;
                    TeloTextCenter2.LayoutParameters.Height = 19;
                    TeloTextCenterBig.LayoutParameters.Height = 77;

                    TeloDisplayLayout.LayoutParameters.Width = 160;
                    TeloDisplayLayout.LayoutParameters.Height = height;
                    TeloDialogLayout.LayoutParameters.Width = 160;
                    TeloDialogLayout.LayoutParameters.Height = height;
                    // The dialog centre gives up 16 px and the scroll view a further 20 px from
                    // the available height, leaving room for the dialog title and arrow row.
                    LayoutCenterDialog.LayoutParameters.Height = height - 16;
                    ScrollViewDialog.LayoutParameters.Height = height - 16 - 20;

                    // There is no room for the network container and battery icon at this size, so
                    // they are hidden.
                    TeloTopNetwCont.Visibility = ViewStates.Gone;
                    TeloBatt.Visibility = ViewStates.Gone;

                    // Text sizes are given in raw pixels so they match the fixed pixel heights set
                    // above.
                    TeloInputText.SetTextSize(Android.Util.ComplexUnitType.Px, 30);
                    TeloTextCenter2.SetTextSize(Android.Util.ComplexUnitType.Px, 18);
                }
                else
                {
                    // Fixed pixel geometry for the 128x64 display. The centre area uses 32 px,
                    // with a 20 px top bar and a 12 px second line.
                    TeloDisplayLayout.LayoutParameters.Width = 128;
                    TeloDisplayLayout.LayoutParameters.Height = 64;
                    TeloDialogLayout.LayoutParameters.Width = 128;
                    TeloDialogLayout.LayoutParameters.Height = 64;
                    LayoutCenterDialog.LayoutParameters.Height = 48;
                    ScrollViewDialog.LayoutParameters.Height = 28;

                    LayoutCenter.LayoutParameters.Height = 32;
                    LayoutCenterBig.LayoutParameters.Height = 32;
                    TeloTextCenter2.LayoutParameters.Height = 12;
                    LayoutCenterTop.LayoutParameters.Height = 20;
                    TeloTextCenter.LayoutParameters.Height = 16;
                    TeloInputText.LayoutParameters.Height = 19;
                    TeloTextCenterBig.LayoutParameters.Height = 32;

                    TeloInputText.SetTextSize(Android.Util.ComplexUnitType.Px, 16);
                    TeloTextCenter2.SetTextSize(Android.Util.ComplexUnitType.Px, 11);

                    TeloTopNetwCont.Visibility = ViewStates.Visible;
                    TeloBatt.Visibility = ViewStates.Visible;
                }
                // Subscribes after sizing, so typing in the Sip input is routed to TextChanged.
                TeloInputText.TextChanged += TextChanged;

                // Shows "no signal" and an empty battery first, then asks the readers for real
                // values, which are expected to redraw these icons.
                DrawGps(SignalType.nosignal, GsmType.NoSignal);
                DrawWifi(SignalType.nosignal);
                WiFiSignal.GetWiFIsignal(this);
                MyPhoneStateListener.GetSignal(this);
                DrawBattery(0);
                MainController.Instance.BatteryController.GetInfo();
                // Starts in the connection-problem state until a connection is reported.
                DrawConnectionProblem(true);

                SetRightLeftIco();
                // Window-dependent redraw of the centre text. The bottom line is cleared and the
                // search indicator and previous-window state are set.
                DrawTelloCenter(Localize.CurrentLanguage.Notification_WaitingConnection);
                DrawTelloCenter2("");
                DrawTelloBot(string.Empty);
                DrawSearch();
                OpenPrev();
            });
        }

        /// <summary>
        /// Reacts to user typing in the Sip input field only.
        /// </summary>
        private void TextChanged(object sender, Android.Text.TextChangedEventArgs e)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (GetTeloWindow != TypeTeloWindow.Sip) return;
                // Equality with _textInputSourse marks a change that DrawTelloCenter made itself.
                // Returning here stops a redraw loop, because DrawTelloCenter writes the same text
                // back into the box.
                if (_textInputSourse == TeloInputText.Text) return;

                // Redrawing stores the typed text as the new source, so the TextChanged event
                // fired by that write is ignored by the check above.
                DrawTelloCenter(TeloInputText.Text);
                // Moves the Sip selector on by one for each accepted edit, then refreshes the
                // arrow and button icons.
                SelectorIndex = SelectorIndex + 1;
                Sip_SetRightLeftIco();
            });
        }

        /// <summary>
        /// Shows the display root if any supported-device flag or DebugMode is set; otherwise it
        /// hides the root. The dialog arrow icons are then refreshed.
        /// </summary>
        void ShowDisplay()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                TeloDisplayLayout.Visibility = (AppData.TeloDisplayEnable || AppData.KirisunEnable || AppData.RuggearRG190 || AppData.AbellAp100 || AppData.AllDevice160_120 || AppData.DisplayEnable_160_120 || AppData.DebugMode) ? ViewStates.Visible : ViewStates.Gone;
                Dialog_SetRightLeftIco();

                var startIntent = new Intent("com.android.action.START_PTT");
            });
        }

        /// <summary>
        /// Hides the activity indicator and stops its frame animation if one was started. It is
        /// safe to call before StartAnimation because of the null-conditional.
        /// </summary>
        protected void StopAnimation()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                TeloAnim.Visibility = ViewStates.Gone;
                _animation?.Stop();
            });
        }

        /// <summary>
        /// Runs the activity animation only on the Main window while a home group is set and its
        /// state is anything other than NotActive. In every other case the indicator is stopped.
        /// </summary>
        protected void StartAnimation()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (GetTeloWindow == TypeTeloWindow.Main && !string.IsNullOrEmpty(AppData.HomeGroup) && AppData.GroupState(AppData.HomeGroup) != GroupConnectionState.NotActive) MainThread.Work(() =>
                {
                    // Setting the animation resource creates a fresh AnimationDrawable. It is read
                    // back and kept in _animation so that StopAnimation can halt it later.
                    TeloAnim.SetImageResource(Resource.Animation.telo_anim);
                    TeloAnim.Visibility = ViewStates.Visible;
                    _animation = (Android.Graphics.Drawables.AnimationDrawable)TeloAnim.Drawable;
                    TeloAnim.SetImageDrawable(_animation);
                    _animation.Start();
                });
                else StopAnimation();
            });
        }

        /// <summary>
        /// Shows or hides both navigation arrows and reloads their icons. It returns at once
        /// outside SimplifiedMode, because only that mode assigns TeloPrew and TeloNext.
        /// </summary>
        void DrawNextPrew(bool state)
        {
            if (!AppData.SimplifiedMode) return;

            TryCatchMethod.ActionTryCatch(() =>
            {
                string path = "Telo/";
                TeloPrew.Visibility = state ? ViewStates.Visible : ViewStates.Gone;
                TeloNext.Visibility = state ? ViewStates.Visible : ViewStates.Gone;

                TeloPrew.SetImageDrawable(DataImages.GetIcoDrawable(path + "telo_back.png", ResType.Telo, null));
                TeloNext.SetImageDrawable(DataImages.GetIcoDrawable(path + "telo_next.png", ResType.Telo, null));
            });
        }

        /// <summary>
        /// Sets the top-bar caption from the active window's caption property. Unknown windows fall
        /// back to the product name.
        /// </summary>
        public void DrawTelloTop()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                switch (GetTeloWindow)
                {
                    case TypeTeloWindow.Sip: TeloSearch.Visibility = ViewStates.Gone; TeloTextTop.Text = Sip_TopText; break;
                    case TypeTeloWindow.SelectContact: TeloSearch.Visibility = ViewStates.Gone; TeloTextTop.Text = SelectContact_TopText; break;
                    case TypeTeloWindow.SelectSettings: TeloSearch.Visibility = ViewStates.Gone; TeloTextTop.Text = Settings_TopText; break;
                    case TypeTeloWindow.SelectSafety: TeloSearch.Visibility = ViewStates.Gone; TeloTextTop.Text = Safety_TopText; break;
                    case TypeTeloWindow.SelectMenu: TeloSearch.Visibility = ViewStates.Gone; TeloTextTop.Text = ""; break;
                    case TypeTeloWindow.SelectLogs: TeloSearch.Visibility = ViewStates.Gone; TeloTextTop.Text = ""; break;
                    // Radio, Group and Dispatcher call their own find routines instead of hiding
                    // the search indicator. Every other case hides it.
                    case TypeTeloWindow.Radio: TeloRadioFind(); TeloTextTop.Text = Radios_TopText; break;
                    case TypeTeloWindow.Group: TeloGroupFind(); TeloTextTop.Text = Groups_TopText; break;
                    case TypeTeloWindow.Dispatcher: TeloDispatcherFind(); TeloTextTop.Text = Dispatchers_TopText; break;
                    case TypeTeloWindow.PTT: TeloSearch.Visibility = ViewStates.Gone; TeloTextTop.Text = PTT_TopText; break;
                    case TypeTeloWindow.AlarmWindows: TeloSearch.Visibility = ViewStates.Gone; TeloTextTop.Text = Alarm_TopText; break;
                    case TypeTeloWindow.Main: TeloSearch.Visibility = ViewStates.Gone; TeloTextTop.Text = Main_TopText; break;
                    case TypeTeloWindow.LW: TeloSearch.Visibility = ViewStates.Gone; TeloTextTop.Text = LW_TopText; break;
                    case TypeTeloWindow.Shake: TeloSearch.Visibility = ViewStates.Gone; TeloTextTop.Text = Shake_TopText; break;
                    case TypeTeloWindow.ShakeSettings: TeloSearch.Visibility = ViewStates.Gone; TeloTextTop.Text = Shake_TopText; break;
                    case TypeTeloWindow.Mandown: TeloSearch.Visibility = ViewStates.Gone; TeloTextTop.Text = MD_TopText; break;
                    case TypeTeloWindow.Language: TeloSearch.Visibility = ViewStates.Gone; TeloTextTop.Text = Language_TopText; break;
                    case TypeTeloWindow.MandownSettings: TeloSearch.Visibility = ViewStates.Gone; TeloTextTop.Text = MD_TopText; break;
                    case TypeTeloWindow.NoMovements: TeloSearch.Visibility = ViewStates.Gone; TeloTextTop.Text = NM_TopText; break;
                    case TypeTeloWindow.LWAlarm: TeloSearch.Visibility = ViewStates.Gone; TeloTextTop.Text = LWAlarm_TopText; break;
                    default: TeloSearch.Visibility = ViewStates.Gone; TeloTextTop.Text = "TRBOnet Mobile"; break;
                }
            });
        }

        /// <summary>
        /// Writes the bottom line. Non-empty text is cut to 14 characters plus "..." and wrapped in
        /// parentheses. For example, a 16-letter name "ABCDEFGHIJKLMNOP" becomes
        /// "(ABCDEFGHIJKLMN...)", and "Bob" becomes "(Bob)". Empty or null text is written
        /// unchanged.
        /// </summary>
        void DrawTelloBot(string text)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (!string.IsNullOrEmpty(text))
                {
                    if (text.Length > 14)
                    {
                        text = text.Substring(0, 14);
                        text += "...";
                    }

                    text = "(" + text + ")";
                }

                TeloTextBot.Text = text;
                // The arrow and button icons are refreshed after every bottom-line change.
                SetRightLeftIco();
            });
        }

        /// <summary>
        /// Renders the centre text in one of three ways, depending on the window. Sip uses the
        /// editable input box, LWAlarm uses the large auto-sized view, and every other window uses
        /// the plain centre label.
        /// </summary>
        void DrawTelloCenter(string text)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                switch (GetTeloWindow)
                {
                    case TypeTeloWindow.Sip:
                        // The source must be stored before the box's text is set. Otherwise the
                        // TextChanged event from that write would look like user input and
                        // re-enter this method.
                        _textInputSourse = text;
                        TeloInputText.Text = text;
                        TeloTextCenter.Text = string.Empty;
                        TeloInputText.SetCursorVisible(true);
                        TeloTextCenter.Visibility = ViewStates.Gone;
                        TeloInputText.Visibility = ViewStates.Visible;
                        LayoutCenter.Visibility = ViewStates.Visible;
                        LayoutCenterBig.Visibility = ViewStates.Gone;
                        break;
                    // LWAlarm swaps to the big centre layout and clears the input state. The text
                    // goes to both labels, so switching layouts keeps it.
                    case TypeTeloWindow.LWAlarm:
                        LayoutCenter.Visibility = ViewStates.Gone;
                        LayoutCenterBig.Visibility = ViewStates.Visible;
                        SelectorIndex = 0;
                        _textInputSourse = string.Empty;
                        TeloInputText.Text = string.Empty;
                        TeloInputText.SetCursorVisible(false);
                        TeloTextCenter.Visibility = ViewStates.Visible;
                        TeloInputText.Visibility = ViewStates.Gone;

                        TeloTextCenter.Text = text;
                        TeloTextCenterBig.Text = text;

                        // Uniform auto-sizing shrinks the alarm text to fit the fixed big-layout
                        // height set in LoadElementsTelo.
                        AndroidX.Core.Widget.TextViewCompat.SetAutoSizeTextTypeWithDefaults(TeloTextCenterBig, AndroidX.Core.Widget.TextViewCompat.AutoSizeTextTypeUniform);
                        TeloTextCenterBig.TextAlignment = TextAlignment.Center;
                        break;
                    // Leaving Sip resets SelectorIndex and clears the input source. A later return
                    // to Sip therefore starts from an empty input.
                    default:
                        LayoutCenter.Visibility = ViewStates.Visible;
                        LayoutCenterBig.Visibility = ViewStates.Gone;
                        SelectorIndex = 0;
                        _textInputSourse = string.Empty;
                        TeloInputText.Text = string.Empty;
                        TeloInputText.SetCursorVisible(false);
                        TeloTextCenter.Visibility = ViewStates.Visible;
                        TeloInputText.Visibility = ViewStates.Gone;

                        TeloTextCenter.Text = text;
                        break;
                }
            });
        }

        /// <summary>
        /// Sets the second centre line directly, with no truncation and no window check.
        /// </summary>
        void DrawTelloCenter2(string text)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                TeloTextCenter2.Text = text;
            });
        }

        /// <summary>
        /// Handles the left arrow key. Presses less than _lockTime ms after the last left press are
        /// ignored. The right arrow keeps its own timestamp, so the two arrows do not block each
        /// other.
        /// </summary>
        void LeftArrClick()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if ((AppData.DataTimeNow - _timeLeftArr).TotalMilliseconds < _lockTime) return;
                _timeLeftArr = AppData.DataTimeNow;

                // An open dialog takes the key, and the active window is not notified.
                if (ShowDialogWindow) { Dialog_LeftArr(); return; }

                // Windows without a case here, such as AlarmWindows and LWAlarm, ignore the left
                // arrow.
                switch (GetTeloWindow)
                {
                    case TypeTeloWindow.Sip: Sip_LeftArr(); break;
                    case TypeTeloWindow.Radio: Radios_LeftArr(); break;
                    case TypeTeloWindow.Group: Groups_LeftArr(); break;
                    case TypeTeloWindow.Dispatcher: Dispatchers_LeftArr(); break;
                    case TypeTeloWindow.Main: MAIN_LeftArr(); break;
                    case TypeTeloWindow.SelectContact: SelectContact_LeftArr(); break;
                    case TypeTeloWindow.SelectSettings: SelectSetings_LeftArr(); break;
                    case TypeTeloWindow.SelectSafety: SelectSafety_LeftArr(); break;
                    case TypeTeloWindow.SelectMenu: SelectMenu_LeftArr(); break;
                    case TypeTeloWindow.SelectLogs: SelectLogs_LeftArr(); break;
                    case TypeTeloWindow.PTT: PTT_LeftArr(); break;
                    case TypeTeloWindow.LW: LW_LeftArr(); break;
                    case TypeTeloWindow.Shake: Shake_LeftArr(); break;
                    case TypeTeloWindow.ShakeSettings: ShakeSettings_LeftArr(); break;
                    case TypeTeloWindow.MandownSettings: MDSettings_LeftArr(); break;
                    case TypeTeloWindow.Mandown: MD_LeftArr(); break;
                    case TypeTeloWindow.Language: Language_LeftArr(); break;
                    case TypeTeloWindow.NoMovements: NM_LeftArr(); break;
                }
            });
        }

        /// <summary>
        /// Right-arrow counterpart of LeftArrClick, with its own _timeRightArr debounce and the
        /// same dialog-first rule.
        /// </summary>
        void RightArrClick()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if ((AppData.DataTimeNow - _timeRightArr).TotalMilliseconds < _lockTime) return;
                _timeRightArr = AppData.DataTimeNow;

                if (ShowDialogWindow) { Dialog_RightArr(); return; }

                // AlarmWindows and LWAlarm have no case here either, so the right arrow does
                // nothing in them.
                switch (GetTeloWindow)
                {
                    case TypeTeloWindow.Sip: Sip_RightArr(); break;
                    case TypeTeloWindow.Radio: Radios_RightArr(); break;
                    case TypeTeloWindow.Group: Groups_RightArr(); break;
                    case TypeTeloWindow.Dispatcher: Dispatchers_RightArr(); break;
                    case TypeTeloWindow.Main: MAIN_RightArr(); break;
                    case TypeTeloWindow.SelectContact: SelectContact_RightArr(); break;
                    case TypeTeloWindow.SelectSettings: SelectSettings_RightArr(); break;
                    case TypeTeloWindow.SelectSafety: SelectSafety_RightArr(); break;
                    case TypeTeloWindow.SelectMenu: SelectMenu_RightArr(); break;
                    case TypeTeloWindow.SelectLogs: SelectLogs_RightArr(); break;
                    case TypeTeloWindow.PTT: PTT_RightArr(); break;
                    case TypeTeloWindow.LW: LW_RightArr(); break;
                    case TypeTeloWindow.Shake: Shake_RightArr(); break;
                    case TypeTeloWindow.Mandown: MD_RightArr(); break;
                    case TypeTeloWindow.Language: Language_RightArr(); break;
                    case TypeTeloWindow.ShakeSettings: ShakeSettings_RightArr(); break;
                    case TypeTeloWindow.MandownSettings: MDSettings_RightArr(); break;
                    case TypeTeloWindow.NoMovements: NM_RightArr(); break;
                }
            });
        }

        /// <summary>
        /// Handles a button press that carries text. Radio, Group and Dispatcher receive the text,
        /// and Main is treated as a secondary left-button press. Other windows ignore it.
        /// </summary>
        void ClickButton(string text)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                switch (GetTeloWindow)
                {
                    case TypeTeloWindow.Sip:
                        // In Sip the argument is only logged. The centre is redrawn from the
                        // stored input source and the selector is moved on by one.
                        string textInp = _textInputSourse;
                        EventManager.AddLog.Invoke("ClickButton text=" + text + "  textInp=" + textInp, LogsState.Debug);
                        DrawTelloCenter(textInp);
                        SetRightLeftIco();
                        SelectorIndex++;
                        break;

                    case TypeTeloWindow.Radio: ClickButtonRadios(text); break;
                    case TypeTeloWindow.Group: ClickButtonGroup(text); break;
                    case TypeTeloWindow.Dispatcher: ClickButtonDispatcher(text); break;
                    case TypeTeloWindow.Main: LeftButtonSecondClick(); break;
                }
            });
        }

        /// <summary>
        /// Handles the secondary left button. It shares _clickTime with LeftButtonClick and
        /// BackButtonClick, so any of the three keys within 1000 ms of another is dropped.
        /// </summary>
        void LeftButtonSecondClick()
        {
            var nowDT = AppData.DataTimeNow;

            if ((nowDT - _clickTime).TotalMilliseconds < 1000) return;
            _clickTime = nowDT;

            // A dialog takes this key and returns before the icon refresh at the end.
            if (ShowDialogWindow) { Dialog_LeftSecond(); return; }
            switch (GetTeloWindow)
            {
                case TypeTeloWindow.Sip: Sip_Left2(); break;
                // These windows have no secondary action, but they still reach the icon refresh
                // below.
                case TypeTeloWindow.Radio: break;
                case TypeTeloWindow.Dispatcher: break;
                case TypeTeloWindow.Group: break;
                case TypeTeloWindow.Main: Main_LeftSecond(); break;
                case TypeTeloWindow.SelectSettings: SelectSettings_LeftSecond(); break;
                case TypeTeloWindow.SelectContact: break;
                case TypeTeloWindow.SelectSafety: SelectSafety_LeftSecond(); break;
                case TypeTeloWindow.SelectMenu: Menu_LeftSecond(); break;
                case TypeTeloWindow.SelectLogs: SelectLogs_LeftSecond(); break;
                case TypeTeloWindow.PTT: break;
                case TypeTeloWindow.AlarmWindows: break;
                case TypeTeloWindow.LWAlarm: LWAlarm_LeftSecond(); break;
            }

            SetRightLeftIco();
        }

        /// <summary>
        /// Back only hides the app from the Main window. It uses the shared one-second debounce, so
        /// it is ignored right after a left-button press.
        /// </summary>
        void BackButtonClick()
        {
            var nowDT = AppData.DataTimeNow;

            if ((nowDT - _clickTime).TotalMilliseconds < 1000) return;
            _clickTime = nowDT;

            switch (GetTeloWindow) { case TypeTeloWindow.Main: HideApp(); break; }
        }

        /// <summary>
        /// Handles the main left (green) button, with the same one-second debounce shared with the
        /// other buttons.
        /// </summary>
        void LeftButtonClick()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                var nowDT = AppData.DataTimeNow;

                if ((nowDT - _clickTime).TotalMilliseconds < 1000) return;
                _clickTime = nowDT;

                // An open dialog gets the green action and returns, so the icon refresh below runs
                // only for window handlers.
                if (ShowDialogWindow) { Dialog_Green(); return; }
                switch (GetTeloWindow)
                {
                    case TypeTeloWindow.Sip: Sip_Green(); break;
                    case TypeTeloWindow.Radio: Radios_Green(); break;
                    case TypeTeloWindow.Dispatcher: Dispatcher_Green(); break;
                    case TypeTeloWindow.Group: Group_Green(); break;
                    case TypeTeloWindow.Main: Main_Green(); break;
                    case TypeTeloWindow.SelectSettings: SelectSettings_Green(); break;
                    case TypeTeloWindow.SelectContact: SelectContact_Green(); break;
                    case TypeTeloWindow.SelectSafety: SelectSafety_Green(); break;
                    case TypeTeloWindow.SelectMenu: SelectMenu_Green(); break;
                    case TypeTeloWindow.SelectLogs: SelectLogs_Green(); break;
                    case TypeTeloWindow.PTT: PTT_Green(); break;
                    case TypeTeloWindow.AlarmWindows: Alarm_Green(); break;
                    case TypeTeloWindow.LW: LW_Green(); break;
                    case TypeTeloWindow.LWAlarm: LWAlarm_Green(); break;
                    case TypeTeloWindow.Shake: Shake_Green(); break;
                    case TypeTeloWindow.Mandown: MD_Green(); break;
                    case TypeTeloWindow.Language: Language_Green(); break;
                    case TypeTeloWindow.NoMovements: NM_Green(); break;
                    case TypeTeloWindow.ShakeSettings: ShakeSettings_Green(); break;
                    case TypeTeloWindow.MandownSettings: MDSettings_Green(); break;
                }
                // The icons are refreshed after the window handler, because the handler may have
                // changed the window or the selection.
                SetRightLeftIco();
            });
        }
    }
}
