/*
 * Drives the Android login screen. It wires the screen's widgets to handlers, starts and stops the
 * background service, and runs the connect, cancel, failure and reconnect paths through
 * MainController. The protected overrides supply the widget and service work for members of
 * LoginControllerBaseSOS. DataValues.AutoConnect and AutoStart are shared state: ConnectOk sets
 * them, CancelClick clears them, and DidAppear reads AutoConnect to decide whether to connect at
 * once. The typed password is kept in _pv, apart from the field text, which shows a fixed mask
 * whenever the field is not being edited. Almost every body runs inside
 * TryCatchMethod.ActionTryCatch or a local try/catch that logs the stack trace through
 * EventManager.AddLog.
 */
using System;
using System.Collections.Generic;
using Android.Views;

namespace GartaRo
    {
    public class LoginController : LoginControllerBaseSOS
        {
        /// <summary>
        /// Frame animation started by AnimationImageTimer. It stays null until then, which is why
        /// TimerAnimationStop checks it before stopping.
        /// </summary>
        protected Android.Graphics.Drawables.AnimationDrawable _animationLogo = null;
        /// <summary>
        /// Backing store for PasswordLabel: the password as typed or as restored from the saved
        /// profile. It is kept apart from the field, whose text shows only a mask while the field
        /// is not focused.
        /// </summary>
        protected string _pv = null;
        #region Events

        /// <summary>
        /// Runs each time the login screen appears. The service is stopped first, then language and
        /// saved keys load before the background and the file-result handler are set. In debug mode
        /// it stops there. Otherwise AutoConnect (set by ConnectOk, cleared by CancelClick) starts
        /// a connection at once, and with zero enabled servers the configuration downloads are
        /// loaded instead.
        /// </summary>
        public override void DidAppear()
            {
            TryCatchMethod.ActionTryCatch(() => {
                StopService();
                base.DidAppear();
                SetLanguage();
                ReadKeys();

                ClearAllNotifivation();

                SetBlackBg(_blackState);
                ActivityResultOk = (ResultOk);

                if (AppData.DebugMode) return;

                if (DataValues.Instance.AutoConnect)
                    {
                    ConnectionClick();
                    }
                else if (RedundancyConnection.GetEnabledServers == 0)
                    {
                    LoadConfigDownloads();
                    }
            });
            }

        /// <summary>
        /// Delegates to MainController. DidAppear calls it when RedundancyConnection reports no
        /// enabled servers.
        /// </summary>
        public void LoadConfigDownloads()
            {
            TryCatchMethod.ActionTryCatch(() => {
                MainController.Instance.LoadConfigDownloads();
            });
            }

        /// <summary>
        /// Receives the file list handed to ActivityResultOk and passes the full text of each
        /// readable file to MainController.ReadValuesQR.
        /// </summary>
        public void ResultOk(List<OpenFileResultType> files)
            {
            TryCatchMethod.ActionTryCatch(() => {
                bool result = false;

                foreach (var file in files)
                    {
                    // Each file has its own try wrapper, so one failing read does not stop the
                    // remaining files.
                    TryCatchMethod.ActionTryCatch(() => {

                        // Entries with an empty path, or with a path that does not exist, are
                        // skipped.
                        if (!string.IsNullOrEmpty(file.PathFile) && System.IO.File.Exists(file.PathFile))
                            {
                            using (System.IO.StreamReader sr = System.IO.File.OpenText(file.PathFile))
                                {
                                string text = sr.ReadToEnd();
                                result = MainController.Instance.ReadValuesQR(text, out RegisterActivatedType type);
                                }
                            }
                    });
                    }
            });
            }

        /// <summary>
        /// Runs the base check, then starts a connection attempt the same way the connect button
        /// does.
        /// </summary>
        protected override void Check()
            {
            base.Check();
            ConnectionClick();
            }

        public override void StopWaiteServerAnswer()
            {
            TryCatchMethod.ActionTryCatch(() => {
                base.StopWaiteServerAnswer();
                MainController.Instance.StopWaiteServerAnswer();
            });
            }

        /// <summary>
        /// Detaches the handler that DidAppear attached to ActivityResultOk.
        /// </summary>
        public override void ViewDidDisappear()
            {
            base.ViewDidDisappear();
            TryCatchMethod.ActionTryCatch(() => {
                ActivityResultOk = null;
            });
            }

        /// <summary>
        /// A non-empty StatusText is shown as a failure alert, with its code and the server name,
        /// before the password field loses focus.
        /// </summary>
        public override void ViewWillAppear()
            {
            TryCatchMethod.ActionTryCatch(() => {
                base.ViewWillAppear();
                if (!string.IsNullOrEmpty(StatusText))
                    {
                    RegisterFailureAlert(StatusText, StatusCode, ServerName);
                    }
                Focus();
            });
            }

        protected override void AddIp(string profileName)
            {
            TryCatchMethod.ActionTryCatch(() => {
                MessageParser.Instance.SaveAllIps(profileName);
            });
            }

        /// <summary>
        /// Stops waiting for the register message and drops the ServiceConnected handler, so a
        /// later service connection no longer calls ConnectionServer. It then stops the loading
        /// view before the base failure handling runs.
        /// </summary>
        protected override void ConnectionFailure()
            {
            TryCatchMethod.ActionTryCatch(() => {
            MainController.Instance.StopWaiteMessageRegister();
            MainController.Instance.ServiceConnect.ServiceConnected = null;
            StopLoading();
            base.ConnectionFailure();
            });
            }

        /// <summary>
        /// Called first in DidAppear, so any running service and its process are stopped before the
        /// screen is used.
        /// </summary>
        void StopService()
            {
            TryCatchMethod.ActionTryCatch(() => {
                MainController.Instance.ServiceConnect.StopServiceTRBO();
                MainController.Instance.ServiceConnect.KillProcessTRBO();
            });
            }

        /// <summary>
        /// Runs on the main thread. If the service is already running, ConnectionServer is called
        /// at once. Otherwise the service is registered and ConnectionServer is subscribed to
        /// ServiceConnected. In both cases StartServiceParam runs afterwards.
        /// </summary>
        protected override void StartService()
            {
            TryCatchMethod.ActionTryCatch(() => {
                InvokeOnMainThreadStart(() => {
                    if (MainController.Instance.ServiceConnect.IsServiceRunning(NavigationUi.Instance.CurrentContext))
                        {
                        TryCatchMethod.ActionTryCatch(() => {
                            System.Console.WriteLine("ConnectionServer");
                            ConnectionServer();
                        });
                        }
                    else
                        {
                        TryCatchMethod.ActionTryCatch(() => {
                            System.Console.WriteLine("RegisterService");
                            MainController.Instance.ServiceConnect.RegisterService(NavigationUi.Instance.CurrentContext);
                        });

                        // Clearing before subscribing leaves exactly one ConnectionServer handler,
                        // even when StartService runs several times.
                        MainController.Instance.ServiceConnect.ServiceConnected = null;
                        MainController.Instance.ServiceConnect.ServiceConnected += ConnectionServer;

                        }
                    MainController.Instance.ServiceConnect.StartServiceParam(ServiceConnectionParamType.ConnectAlertAndTRBO);
                });
            });
            }

        /// <summary>
        /// Before base.ReadKeys runs, the server name field shows the active profile name, or the
        /// localized add-server text when no profile is active.
        /// </summary>
        protected override void ReadKeys()
            {
            TryCatchMethod.ActionTryCatch(() => {
                if (!string.IsNullOrEmpty(RedundancyConnection.ActiveProfileName))
                    {
                   NavigationUi.Instance.Login.ServerName.Text = RedundancyConnection.ActiveProfileName;
                    }
                else
                    {
                   NavigationUi.Instance.Login.ServerName.Text = Localize.CurrentLanguage.AddServer;
                    }
                base.ReadKeys();
            });
            }

        /// <summary>
        /// Enables the sidebar and opens the radio view, then marks the session for automatic
        /// connection. With AutoConnect true, the next DidAppear calls ConnectionClick straight
        /// away.
        /// </summary>
        public override void ConnectOk()
            {
            TryCatchMethod.ActionTryCatch(() => {
                SetSidebarControllerDisableState(false);
                OpenRadio();
                DataValues.Instance.AutoConnect = true;
                DataValues.Instance.AutoStart = true;
            });
            }

        /// <summary>
        /// Stops the animation, then takes the same path as a failed connection.
        /// </summary>
        public override void UserDisabled()
            {
            TryCatchMethod.ActionTryCatch(() => {
                TimerAnimationStop();
                ConnectionFailure();
            });
            }

        /// <summary>
        /// Unlike ConnectionFailure, this unregisters and writes the disconnect text into the
        /// status label before the protocol error is shown.
        /// </summary>
        public override void ConnectFailure()
            {
            TryCatchMethod.ActionTryCatch(() => {
                Unregister();
                TimerAnimationStop();
            MainController.Instance.StopWaiteMessageRegister();
                EstablishingConnection = Localize.CurrentLanguage.Login_DisconnectServer;
                ShowProtocolError();
            });
            }

        /// <summary>
        /// Saves the tls choice for the active profile at the current server index, then reconnects
        /// through MainController before the base handling runs.
        /// </summary>
        protected override void ReconnectConnectType(bool tls)
            {
            TryCatchMethod.ActionTryCatch(() => {
                MainController.Instance.SaveProfileType(tls,RedundancyConnection.ActiveProfileName,RedundancyConnection.IndexServer);
                MainController.Instance.Reconnect(true);
                base.ReconnectConnectType(tls);
            });
            }

        /// <summary>
        /// Posted to the main thread. There it hides the cancel button, unregisters, and clears the
        /// map only if one exists.
        /// </summary>
        protected override void Unregister()
            {
            TryCatchMethod.ActionTryCatch(() => {
                AndroidBase.MainThread.Work(() => {
                    TryCatchMethod.ActionTryCatch(() => {
                        SetCancelButtonAlpha(0);
                        MainController.Instance.Unregister(true);
                        if (MainController.Instance.Maps != null)
                            {
                            MainController.Instance.Maps.ClearAll();
                            }
                    });
                });
            });
            }

        public override void FirstInit()
            {
            base.FirstInit();
            }

        /// <summary>
        /// Opens the fixed home page address with an ActionView intent, started from the current
        /// context.
        /// </summary>
        public override void OpenHomePage()
            {
            TryCatchMethod.ActionTryCatch(() => {
                var uri = Android.Net.Uri.Parse("http://vendor-home.example");
                var intent = new Android.Content.Intent(Android.Content.Intent.ActionView, uri);
                NavigationUi.Instance.CurrentContext.StartActivity(intent);
            });
            }

        /// <summary>
        /// True only while the password field holds focus. PasswordTextChanged ignores edits while
        /// it is false, so the mask text set in code never overwrites PasswordLabel.
        /// </summary>
        private bool _focusable = false;
        /// <summary>
        /// Also called at the start of ConnectionClick, so typed text stops being recorded and both
        /// keyboards are hidden before a connect attempt.
        /// </summary>
        public void ClearFocus()
            {
            TryCatchMethod.ActionTryCatch(() => {
                _focusable = false;
                EndEditing();
            });
            }

        /// <summary>
        /// The call-state step has its own try wrapper, so a failure there still lets the connect
        /// steps run. Those steps reset pending actions, initialise the main controller, start
        /// waiting for the server answer and lock the orientation before the base connect logic
        /// runs.
        /// </summary>
        protected override void ConnectionClick()
            {
            ClearFocus();
            TryCatchMethod.ActionTryCatch(() => {
                ReceiverController.Instance.SetCallState(NavigationUi.Instance.CurrentContext);
            });

            TryCatchMethod.ActionTryCatch(() => {
                Focus();
                AppData.RemoveAllAction();
                MainController.Instance.Init(true);
                MainController.Instance.StartWaiteServerAnswer();
                System.Console.WriteLine("ConnectionClick");

                NavigationUi.Instance.Login.OrientationFixed();

                base.ConnectionClick();
            });
            }

        /// <summary>
        /// Clears AutoConnect and AutoStart so the next DidAppear does not connect by itself. It
        /// also unlocks the orientation that ConnectionClick fixed.
        /// </summary>
        protected override void CancelClick(object sender, System.EventArgs e)
            {
            TryCatchMethod.ActionTryCatch(() => {
                DataValues.Instance.AutoConnect = false;
                DataValues.Instance.AutoStart = false;

                NavigationUi.Instance.Login.OrientationUnlock();

                Focus();
                base.CancelClick(sender,e);
            });
            }

        /// <summary>
        /// Subscribes with +=, so each extra call adds another copy of every handler and a click
        /// then runs it more than once. On the small-display layout the three server views get
        /// highlight handling; otherwise only the SIP field gets the shared focus handling.
        /// </summary>
        protected override void InitEvent()
            {
            TryCatchMethod.ActionTryCatch(() => {
                var login = NavigationUi.Instance.Login;

                login.PrinorenLogoImageView.Click += (sender, e) => MainController.Instance.Login.OpenHomePage();
                login.ConnectButButton.Click += (sender, e) => ConnectionClick();
                login.SettingsButton.Click += (sender, e) => NavigationUi.Instance.OpenSettings();

                login.CancelButtonButton.Click += CancelClick;

                Console.WriteLine("InitEvent");
                if (AppData.DisplayEnable_160_120)
                {
                    login.ServerName.FocusChange += ServerEventFocusChange;
                    login.ServerNameButton.FocusChange += ServerEventFocusChange;
                    login.Login_IPaddresOrHostLabel.FocusChange += ServerEventFocusChange;
                }
            else
                login.SipTextField.FocusChange += (sender, e) => NavigationUi.Instance.Login.EventFocusChange(sender,e, NavigationUi.Instance.Login.SipTextField);
                // This line lies outside the unbraced else above, so the password handlers are
                // attached on both layouts.
                login.PasswordTextField.FocusChange += PasswordEventFocusChange;

                login.PasswordTextField.TextChanged += PasswordTextChanged;
            });
            }

        /// <summary>
        /// Never exposes the stored password. It yields a fixed mask text when PasswordLabel holds
        /// anything, and an empty string otherwise.
        /// </summary>
        protected string GetPassLabel
            {
            get {
                return string.IsNullOrEmpty(PasswordLabel) ? "" : "*12345678*";
                }
            }

        /// <summary>
        /// Puts the mask, or nothing, into the password field and calls SetPassState(true), the
        /// same call made when the field loses focus.
        /// </summary>
        protected override void SetStateSipPassword()
            {
            TryCatchMethod.ActionTryCatch(() => {
                ((Android.Widget.TextView)NavigationUi.Instance.Login.PasswordTextField).Text = GetPassLabel;
                NavigationUi.Instance.Login.SetPassState(true);
            });
            }

        /// <summary>
        /// On focus gain the stored password and the field are both cleared, so editing always
        /// starts empty. _focusable is set only after the clear. On focus loss, an empty
        /// PasswordLabel falls back to RedundancyConnection.PasswordValue and the mask returns.
        /// Example: focus, type nothing, leave; PasswordLabel is empty, so it takes the saved
        /// password and the field shows the mask.
        /// </summary>
        public void PasswordEventFocusChange(object sender, Android.Views.View.FocusChangeEventArgs e)
            {
                var login = NavigationUi.Instance.Login;

            TryCatchMethod.ActionTryCatch(() => {
                if (e.HasFocus)
                {
                    PasswordLabel = string.Empty;
                    TextChanged = false;
                    ((Android.Widget.TextView)login.PasswordTextField).Text = "";
                    _focusable = true;
                    login.SetPassState(login.PassHide);
                }
                else
                {
                    _focusable = false;
                    if (string.IsNullOrEmpty(PasswordLabel)) PasswordLabel = RedundancyConnection.PasswordValue;
                    ((Android.Widget.TextView)login.PasswordTextField).Text = GetPassLabel;
                    login.SetPassState(true);
                }


                // The shared focus handling runs only on the normal layout.
                if(!AppData.DisplayEnable_160_120)
                login.EventFocusChange(sender, e, NavigationUi.Instance.Login.PasswordTextField);

            });
            }

        /// <summary>
        /// Copies the field text into PasswordLabel only while the field is focused. TextChanged
        /// becomes true only when the typed text is non-empty.
        /// </summary>
        public void PasswordTextChanged(object sender, Android.Text.TextChangedEventArgs e)
            {
            TryCatchMethod.ActionTryCatch(() => {
                if (!_focusable) return;

                PasswordLabel = ((Android.Widget.TextView)NavigationUi.Instance.Login.PasswordTextField).Text;
                TextChanged = !string.IsNullOrEmpty(PasswordLabel);
                NavigationUi.Instance.Login.SetPassState(NavigationUi.Instance.Login.PassHide);
            });
            }
        /// <summary>
        /// Colours the server name with the night or day focus colour while focused, and black when
        /// focus leaves. On the small layout it is attached to three views.
        /// </summary>
        public void ServerEventFocusChange(object sender, Android.Views.View.FocusChangeEventArgs e)
            {
            TryCatchMethod.ActionTryCatch(() => {

                var login = NavigationUi.Instance.Login;
                if (e.HasFocus)
                    {
                    login.ServerName.SetTextColor(MainController.Instance.NightMode ? ColorInfo.FocusColorNight : ColorInfo.FocusColor);
                    }
                else
                    {
                    login.ServerName.SetTextColor(Android.Graphics.Color.Black);
                    }
            });
            }
        #endregion

        #region Support

        /// <summary>
        /// Also stops waiting for the register message. The frame animation is stopped only if
        /// AnimationImageTimer has already created it.
        /// </summary>
        protected override void TimerAnimationStop()
            {
            TryCatchMethod.ActionTryCatch(() => {
                MainController.Instance.StopWaiteMessageRegister();
                if (_animationLogo != null)
                    {
                    _animationLogo.Stop();
                   NavigationUi.Instance.Login.AnimationIcoImageView.ClearAnimation();
                    }
            });
            }

        /// <summary>
        /// Hands the action to AndroidBase.MainThread.Work; StartService runs its service checks
        /// through this.
        /// </summary>
        protected override void InvokeOnMainThreadStart(System.Action method)
            {
            AndroidBase.MainThread.Work(method);
            }

        /// <summary>
        /// Clears battery state, sends the Connect parameter to the service and marks SIP as not
        /// registered. Home and data groups are read before MainController.ConnectToServer receives
        /// the address.
        /// </summary>
        protected override void ConnectToServer(string serverIp)
            {
            TryCatchMethod.ActionTryCatch(() => {
                BatteryStateInfo.Clear();

                MainController.Instance.ServiceConnect.StartServiceParam(ServiceConnectionParamType.Connect);
                AppData.SIPRegistered = false;
                MessageParser.Instance.ReadHomeGroup();
                MessageParser.Instance.ReadDataGroups();
                MainController.Instance.ConnectToServer(serverIp);
            });
            }

        /// <summary>
        /// Hides the keyboard for both the password field and the SIP field.
        /// </summary>
        protected override void EndEditing()
            {
            TryCatchMethod.ActionTryCatch(() => {
               NavigationUi.Instance.Login.HideInput(NavigationUi.Instance.Login.PasswordTextField);
               NavigationUi.Instance.Login.HideInput(NavigationUi.Instance.Login.SipTextField);
            });
            }

        /// <summary>
        /// Picks the night or day frame animation, keeps it in _animationLogo for
        /// TimerAnimationStop, and starts it. The quarter-turn rotation chain is added only on API
        /// level M or newer.
        /// </summary>
        protected override void AnimationImageTimer()
            {
            TryCatchMethod.ActionTryCatch(() => {
                NavigationUi.Instance.Login.AnimationIcoImageView.SetImageResource(MainController.Instance.NightMode ? Resource.Animation.connectionAnimation_black : Resource.Animation.connectionAnimation);
                // The cast holds only when the drawable set above is an AnimationDrawable.
                _animationLogo = (Android.Graphics.Drawables.AnimationDrawable)NavigationUi.Instance.Login.AnimationIcoImageView.Drawable;
                _animationLogo.Start();

                if (
                #pragma warning disable CS0618 // Type or member is obsolete
                (int)Android.OS.Build.VERSION.SdkInt >= (int)Android.OS.BuildVersionCodes.M
                #pragma warning restore CS0618 // Type or member is obsolete
                )
                {
                    NavigationUi.Instance.Login.AnimationIcoImageView.StartAnimation(Rotate_90(0));

                }
            });
            }

        /// <summary>
        /// Loads the night animation resource on every read. A load failure is logged and yields
        /// null.
        /// </summary>
        public Android.Views.Animations.Animation DrawableAnimation
            {
            get {
                try
                    {
                    return Android.Views.Animations.AnimationUtils.LoadAnimation(NavigationUi.Instance.CurrentContext, Resource.Animation.connectionAnimation_black);
                    }
                catch (Exception e)
                    {
                    string stackTrace = e.StackTrace;
                    EventManager.AddLog?.Invoke(stackTrace, LogsState.Error);
                    return null;
                    }
                }
            }

        /// <summary>
        /// Builds one 90-degree turn around the view's centre: it waits 600 ms, turns linearly for
        /// 400 ms, and keeps its end angle. When the turn ends, the callback starts the next turn,
        /// so the rotation keeps repeating.
        /// </summary>
        public Android.Views.Animations.Animation Rotate_90(float from)
            {
            Android.Views.Animations.Animation animation = new Android.Views.Animations.RotateAnimation(from, from + 90f, Android.Views.Animations.Dimension.RelativeToSelf, 0.5f, Android.Views.Animations.Dimension.RelativeToSelf, 0.5f);
            animation.StartOffset = 600;
            animation.Duration = 400;
            animation.Interpolator = new Android.Views.Animations.LinearInterpolator();
            animation.FillAfter = true;
            animation.SetAnimationListener(new AnimationListenerEndCallback(
                delegate (Android.Views.Animations.Animation ended)
                {
                    TryCatchMethod.ActionTryCatch(() => {
                        // Wraps the start angle after the turn that ends at 360. Trace: 0 to 90,
                        // then 90 to 180, then 180 to 270, then 270 to 360; at that point num is
                        // 360, which is over 270, so the next turn starts again at 0.
                        float num = from + 90f;
                        if (num > 270)
                            num = 0f;

                        NavigationUi.Instance.Login.AnimationIcoImageView.StartAnimation(Rotate_90(num));
                        });
                    }));
            return animation;
            }

        /// <summary>
        /// Sends the Register parameter to the service, marks the login as no longer active, and
        /// switches to the radio view.
        /// </summary>
        protected override void OpenRadio()
            {
            TryCatchMethod.ActionTryCatch(() => {
                MainController.Instance.ServiceConnect.StartServiceParam(ServiceConnectionParamType.Register);
                AppData.LoginActive = false;
                NavigationUi.Instance.Login.OpenRadio();
            });
            }

        /// <summary>
        /// True while a register reply is awaited or a connection is in progress.
        /// </summary>
        public bool GetStateConnecting()
            {
            return _waiteMessageRegister || _connectionState;
            }

        protected override bool AvailableConnection()
            {
            return AndroidBase.IpController.Instance.AvailableConnection(NavigationUi.Instance.CurrentContext);
            }

        /// <summary>
        /// Shows the message through MainController.ShowDialogOk, with the server name and no extra
        /// callback.
        /// </summary>
        protected override void ShowAlert(string textMessage, string serverName)
            {
            MainController.Instance.ShowDialogOk(textMessage, null, serverName, "");
            }

        protected override string BundleVersion
            {
            get {
                return MainController.Instance.BundleVersion;
                }
            }

        /// <summary>
        /// Only clears focus from the password field. If that field had focus,
        /// PasswordEventFocusChange runs and puts the mask back.
        /// </summary>
        void Focus()
            {
            TryCatchMethod.ActionTryCatch(() => {
                var login = NavigationUi.Instance.Login;

                login.PasswordTextField.ClearFocus();
            });
            }

        protected override void ClearAllNotifivation()
            {
            NotificationController.Instance.ClearAll();
            }

        /// <summary>
        /// When enabled, the black layer is shown at alpha 0.9. When disabled, it becomes fully
        /// transparent and Invisible. The view's Enabled flag follows the same value.
        /// </summary>
        protected override void SetBlackBg(bool enable)
            {
            TryCatchMethod.ActionTryCatch(() => {
                base.SetBlackBg(enable);
                float alpha = 0;
                ViewStates state = ViewStates.Invisible;

                if (enable)
                    {
                    alpha = 0.9f;
                    state = ViewStates.Visible;
                    }

                NavigationUi.Instance.Login.BlackBgView.Enabled = enable;
                NavigationUi.Instance.Login.BlackBgView.Alpha = alpha;
                NavigationUi.Instance.Login.BlackBgView.Visibility = state;
            });
            }

        /// <summary>
        /// Shows or hides the encryption indicator after the base handling.
        /// </summary>
        protected override void SetEncryptView(bool enable)
            {
            TryCatchMethod.ActionTryCatch(() => {
                base.SetEncryptView(enable);

                NavigationUi.Instance.Login.EncryptConnectionView.Visibility = enable ? ViewStates.Visible : ViewStates.Invisible;


            });
            }

        /// <summary>
        /// Errors while recolouring the status bar are logged, not thrown.
        /// </summary>
        protected override void StatusBarBlack(bool black)
            {
            try
                {
               NavigationUi.Instance.Login.SetStatusBarColor(black);
                }
            catch (Exception e)
                {
                string stackTrace = e.StackTrace;
                EventManager.AddLog?.Invoke(stackTrace, LogsState.Error);
                }
            }

        /// <summary>
        /// On the small-display layout the cancel button stays at alpha 0, whatever value is passed
        /// in.
        /// </summary>
        protected override void SetCancelButtonAlpha(float alpha)
            {
            try
                {
                if (AppData.DisplayEnable_160_120) alpha = 0;
                NavigationUi.Instance.Login.CancelButtonButton.Alpha = alpha;
                }
            catch (Exception e)
                {
                string stackTrace = e.StackTrace;
                EventManager.AddLog?.Invoke(stackTrace, LogsState.Error);
                }
            }

        /// <summary>
        /// Sets the connect button text and its accessibility description. The settings buttons are
        /// shown with upper-case text when either AppData flag is set; otherwise they are Gone and
        /// take no layout space.
        /// </summary>
        protected override void SetConnectBtn()
            {
            try
                {
               NavigationUi.Instance.Login.ConnectButButton.Text = Localize.CurrentLanguage.Login_Connect;
               NavigationUi.Instance.Login.ConnectButButton.ContentDescription = Localize.CurrentLanguage.Login_Connect;

                if (AppData.DisplayEnable_160_120 || AppData.KirisunEnable)
                    {
                   NavigationUi.Instance.Login.SettingsEmptyButton.Visibility = ViewStates.Visible;
                   NavigationUi.Instance.Login.SettingsButton.Visibility = ViewStates.Visible;
                   NavigationUi.Instance.Login.SettingsButton.Text = Localize.CurrentLanguage.Settings.ToUpper();
                   NavigationUi.Instance.Login.SettingsButton.ContentDescription = Localize.CurrentLanguage.Settings.ToUpper();
                    }
                else
                    {
                   NavigationUi.Instance.Login.SettingsEmptyButton.Visibility = ViewStates.Gone;
                   NavigationUi.Instance.Login.SettingsButton.Visibility = ViewStates.Gone;
                    }
                }
            catch (Exception e)
                {
                string stackTrace = e.StackTrace;
                EventManager.AddLog?.Invoke(stackTrace, LogsState.Error);
                }
            }

        protected override void SetCancelBtn()
            {
            try
                {
               NavigationUi.Instance.Login.CancelButtonButton.Text = Localize.CurrentLanguage.Login_Cancel;

                }
            catch (Exception e)
                {
                string stackTrace = e.StackTrace;
                EventManager.AddLog?.Invoke(stackTrace, LogsState.Error);
                }
            }

        /// <summary>
        /// Write-only: enables or disables the SIP field, the password layout and the password
        /// field together.
        /// </summary>
        protected override bool SetPassSipState
            {
            set {
               NavigationUi.Instance.Login.SipTextField.Enabled = value;
               NavigationUi.Instance.Login.PassLayout.Enabled = value;
               NavigationUi.Instance.Login.PasswordTextField.Enabled = value;
                }
            }

        /// <summary>
        /// Reads and writes only _pv, never the field text, so the real password survives while the
        /// field shows the mask.
        /// </summary>
        protected override string PasswordLabel
            {
            get {
                try{ return _pv; }
                catch (Exception e)
                    {
                    string stackTrace = e.StackTrace;
                    EventManager.AddLog?.Invoke(stackTrace, LogsState.Error);
                    return "";
                    }
                }
            set {
                try{ _pv = value; }
                catch (Exception e)
                    {
                    string stackTrace = e.StackTrace;
                    EventManager.AddLog?.Invoke(stackTrace, LogsState.Error);
                    }
                }
            }

        /// <summary>
        /// This and the text properties below each read or write one label of the login view. A
        /// getter that throws is logged and returns an empty string; a setter that throws is
        /// logged.
        /// </summary>
        protected override string VersionID
            {
            get {
                try
                    {
                    return NavigationUi.Instance.Login.VersionIDLabel.Text;
                    }
                catch (Exception e)
                    {
                    string stackTrace = e.StackTrace;
                    EventManager.AddLog?.Invoke(stackTrace, LogsState.Error);
                    return "";
                    }
                }
            set {
                try
                    {
                   NavigationUi.Instance.Login.VersionIDLabel.Text = value;
                    }
                catch (Exception e)
                    {
                    string stackTrace = e.StackTrace;
                    EventManager.AddLog?.Invoke(stackTrace, LogsState.Error);
                    }
                }
            }

        protected override string SipLabel
            {
            get {
                try
                    {
                    return NavigationUi.Instance.Login.SipTextField.Text;
                    }
                catch (Exception e)
                    {
                    string stackTrace = e.StackTrace;
                    EventManager.AddLog?.Invoke(stackTrace, LogsState.Error);
                    return "";
                    }
                }
            set {
                try
                    {
                   NavigationUi.Instance.Login.SipTextField.Text = value;
                    }
                catch (Exception e)
                    {
                    string stackTrace = e.StackTrace;
                    EventManager.AddLog?.Invoke(stackTrace, LogsState.Error);
                    }
                }
            }

        protected override string Login_IPaddresOrHost
            {
            get {
                try
                    {
                    return NavigationUi.Instance.Login.Login_IPaddresOrHostLabel.Text;
                    }
                catch (Exception e)
                    {
                    string stackTrace = e.StackTrace;
                    EventManager.AddLog?.Invoke(stackTrace, LogsState.Error);
                    return "";
                    }
                }
            set {
                try
                    {
                    NavigationUi.Instance.Login.Login_IPaddresOrHostLabel.Text = value;
                    }
                catch (Exception e)
                    {
                    string stackTrace = e.StackTrace;
                    EventManager.AddLog?.Invoke(stackTrace, LogsState.Error);
                    }
                }
            }

        protected override string Login_SIPId
            {
            get {
                try
                    {
                    return NavigationUi.Instance.Login.Login_SIPIdLabel.Text;
                    }
                catch (Exception e)
                    {
                    string stackTrace = e.StackTrace;
                    EventManager.AddLog?.Invoke(stackTrace, LogsState.Error);
                    return "";
                    }
                }
            // Also sets the SIP field's content description, so accessibility services read the
            // label text for the field.
            set {
                try
                    {
                   NavigationUi.Instance.Login.Login_SIPIdLabel.Text = value;
                   NavigationUi.Instance.Login.SipTextField.ContentDescription = value;
                    }
                catch (Exception e)
                    {
                    string stackTrace = e.StackTrace;
                    EventManager.AddLog?.Invoke(stackTrace, LogsState.Error);
                    }
                }
            }

        protected override string Login_Password
            {
            get {
                try
                    {
                    return NavigationUi.Instance.Login.Login_PasswordLabel.Text;
                    }
                catch (Exception e)
                    {
                    string stackTrace = e.StackTrace;
                    EventManager.AddLog?.Invoke(stackTrace, LogsState.Error);
                    return "";
                    }
                }
            // Pairs the password label with the password field's content description in the same
            // way.
            set {
                try
                    {
                   NavigationUi.Instance.Login.Login_PasswordLabel.Text = value;
                   NavigationUi.Instance.Login.PasswordTextField.ContentDescription = value;
                    }
                catch (Exception e)
                    {
                    string stackTrace = e.StackTrace;
                    EventManager.AddLog?.Invoke(stackTrace, LogsState.Error);
                    }
                }
            }

        protected override string EncryptConnection
            {
            get {
                try
                    {
                    return NavigationUi.Instance.Login.EncryptConnectionLabel.Text;
                    }
                catch (Exception e)
                    {
                    string stackTrace = e.StackTrace;
                    EventManager.AddLog?.Invoke(stackTrace, LogsState.Error);
                    return "";
                    }
                }
            set {
                try
                    {
                   NavigationUi.Instance.Login.EncryptConnectionLabel.Text = value;
                    }
                catch (Exception e)
                    {
                    string stackTrace = e.StackTrace;
                    EventManager.AddLog?.Invoke(stackTrace, LogsState.Error);
                    }
                }
            }

        protected override string EstablishingConnection
            {
            get {
                try
                    {
                    return NavigationUi.Instance.Login.EstablishingConnectionLabel.Text;
                    }
                catch (Exception e)
                    {
                    string stackTrace = e.StackTrace;
                    EventManager.AddLog?.Invoke(stackTrace, LogsState.Error);
                    return "";
                    }
                }
            set {
                try
                    {
                   NavigationUi.Instance.Login.EstablishingConnectionLabel.Text = value;
                    }
                catch (Exception e)
                    {
                    string stackTrace = e.StackTrace;
                    EventManager.AddLog?.Invoke(stackTrace, LogsState.Error);
                    }
                }
            }
        #endregion
        }
    }
