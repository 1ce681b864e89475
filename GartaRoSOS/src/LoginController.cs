/*
 * Runs the Android login screen. It wires the login activity's buttons, focus and text events,
 * reached through NavigationUi.Instance.Login, and overrides LoginControllerBaseSOS hooks to start
 * the background service, connect to the server and react to the result. ConnectionClick prepares
 * MainController and then defers to the base class. StartService and ConnectToServer drive the
 * service and MainController, ConnectOk opens the radio screen, and ConnectFailure tears down the
 * SIP registration. The real password is kept in PasswordLabel while the text field shows only a
 * mask, and the _focusable flag decides whether typed text is captured. Most steps run inside
 * TryCatchMethod.ActionTryCatch.
 */
namespace GartaRo
{
    using Android;
    using Android.Content;
    using Android.Graphics;
    using Android.Graphics.Drawables;
    using Android.Net;
    using Android.OS;
    using Android.Runtime;
    using Android.Text;
    using Android.Views;
    using Android.Views.Animations;
    using AndroidBase;
    using AndroidX.Core.Content;
    using System;

    public class LoginController : LoginControllerBaseSOS
    {
        /// <summary>
        /// Set by AnimationImageTimer and stays null until it runs; TimerAnimationStop checks it so
        /// that stopping before any animation has started does nothing.
        /// </summary>
        protected AnimationDrawable _animationLogo;
        /// <summary>
        /// True only while the password field has focus after PasswordEventFocusChange. It gates
        /// PasswordTextChanged, so text that the code writes into the field (blanking it or showing
        /// the mask) is not mistaken for user input.
        /// </summary>
        private bool _focusable;
        /// <summary>
        /// Backing store for PasswordLabel, which holds the actual password while the field
        /// displays GetPassLabel.
        /// </summary>
        protected string _pv;

        public override void DidAppear()
        {
            // The base runs first, so the steps below see whatever state it sets up.
            base.DidAppear();
            TryCatchMethod.ActionTryCatch(() =>
            {
                SetLanguage();
                ReadKeys();
                ClearAllNotifivation();
                SetBlackBg(_blackState);
                // Logging is stopped when the screen appears; Unregister sends the same
                // stop_logging parameter when the session ends.
                MainController.Instance.ServiceConnect.StartServiceParam(ServiceConnectionParamType.stop_logging);
                MainController.Instance.DispatcherNoAnswerCancel();
                // AutoConnect is cleared by CancelClick, so after the user cancels, returning to
                // this screen does not reconnect on its own.
                if (DataValues.Instance.AutoConnect)
                {
                    ConnectionClick();
                }
            });
        }

        protected override void Check()
        {
            base.Check();
            // The base check runs first, and then a connect attempt starts exactly as if the
            // connect button had been pressed.
            ConnectionClick();
        }

        public override void StopWaiteServerAnswer()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                // Both the base class and MainController hold their own wait-for-answer state, so
                // both must be told to stop.
                base.StopWaiteServerAnswer();
                MainController.Instance.StopWaiteServerAnswer();
            });
        }

        public void ClearFocus()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                // Cleared before the keyboard is hidden so that no later change to the password
                // field is copied into PasswordLabel.
                _focusable = false;
                EndEditing();
            });
        }

        public void PasswordEventFocusChange(object sender, View.FocusChangeEventArgs e)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                LoginActivity login = NavigationUi.Instance.Login;
                // Focus gained: PasswordLabel and the field are emptied before _focusable is set.
                // Blanking the text therefore raises TextChanged while capture is still off, and
                // the user starts from an empty field.
                if (e.HasFocus)
                {
                    PasswordLabel = string.Empty;
                    TextChanged = false;
                    login.PasswordTextField.Text = "";
                    _focusable = true;
                    login.SetPassState(login.PassHide);
                }
                else
                {
                    // Focus lost: capture is switched off first, so writing the mask into the
                    // field below does not overwrite PasswordLabel. For example, focusing and
                    // typing "abc" leaves PasswordLabel as "abc". Focusing and leaving without
                    // typing leaves it empty, so it is refilled from
                    // RedundancyConnection.PasswordValue, and the field then shows the mask only
                    // if that value is non-empty.
                    _focusable = false;
                    if (string.IsNullOrEmpty(PasswordLabel))
                    {
                        PasswordLabel = RedundancyConnection.PasswordValue;
                    }
                    login.PasswordTextField.Text = GetPassLabel;
                    login.SetPassState(true);
                }
                // The shared focus styling in EventFocusChange is skipped when
                // AppData.DisplayEnable_160_120 is set.
                if (!AppData.DisplayEnable_160_120)
                {
                    NavigationUi.Instance.Login.EventFocusChange(sender, e, NavigationUi.Instance.Login.PasswordTextField);
                }
            });
        }

        public override void ViewWillAppear()
        {
            base.ViewWillAppear();
            TryCatchMethod.ActionTryCatch(() =>
            {
                // A non-empty StatusText carries a registration failure into this screen, and it
                // is shown as an alert with its code and server name before focus is cleared.
                if (!string.IsNullOrEmpty(StatusText))
                {
                    RegisterFailureAlert(StatusText, StatusCode, ServerName);
                }
                Focus();
            });
        }

        private void PasswordTextChanged(object sender, TextChangedEventArgs e)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                // Only user typing counts. While _focusable is false, text written by the code is
                // ignored, and an empty field makes TextChanged false.
                if (_focusable)
                {
                    PasswordLabel = NavigationUi.Instance.Login.PasswordTextField.Text;
                    TextChanged = !string.IsNullOrEmpty(PasswordLabel);
                    NavigationUi.Instance.Login.SetPassState(NavigationUi.Instance.Login.PassHide);
                }
            });
        }

        protected string GetPassLabel
        {
            get
            {
                // The field never displays the stored password: it shows a fixed string whenever
                // one is stored and an empty string otherwise.
                if (!string.IsNullOrEmpty(PasswordLabel))
                {
                    return "*12345678*";
                }
                return "";
            }
        }

        protected override void AddIp(string profileName)
        {
            TryCatchMethod.ActionTryCatch(() => MessageParser.Instance.SaveAllIps(profileName));
        }

        protected override void ConnectionFailure()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                // Stops the register wait and drops the ServiceConnected callback, so a service
                // bind that completes later cannot start ConnectionServer after the failure.
                MainController.Instance.StopWaiteMessageRegister();
                MainController.Instance.ServiceConnect.ServiceConnected = null;
                StopLoading();
                base.ConnectionFailure();
            });
        }

        protected override void ReadKeys()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                // With no active profile, the server label shows the localized AddServer prompt
                // instead of a name.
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

        private void StopService()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                // Tears down in three steps, stop, kill the service, then kill the process, each
                // through ServiceConnect.
                MainController.Instance.ServiceConnect.StopServiceTRBO(null);
                MainController.Instance.ServiceConnect.KillServiceTRBO();
                MainController.Instance.ServiceConnect.KillProcessTRBO();
            });
        }

        protected override void StartService()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                InvokeOnMainThreadStart(() =>
                {
                    // A running service lets ConnectionServer start at once. Otherwise the service
                    // is registered and ConnectionServer waits for the ServiceConnected callback.
                    // In both cases connect_to_server is sent afterwards.
                    if (MainController.Instance.ServiceConnect.IsServiceRunning(NavigationUi.Instance.CurrentContext))
                    {
                        TryCatchMethod.ActionTryCatch(() =>
                        {
                            Console.WriteLine("ConnectionServer");
                            ConnectionServer();
                        });
                    }
                    else
                    {
                        // RegisterService has its own wrapper, so if it throws, the callback below
                        // is still attached.
                        TryCatchMethod.ActionTryCatch(() =>
                        {
                            Console.WriteLine("RegisterService");
                            MainController.Instance.ServiceConnect.RegisterService(NavigationUi.Instance.CurrentContext);
                        });
                        // Resetting to null before adding means only one ConnectionServer handler
                        // is attached, however many times StartService runs.
                        MainController.Instance.ServiceConnect.ServiceConnected = null;
                        MainController.Instance.ServiceConnect.ServiceConnected += new Action(this.ConnectionServer);
                    }
                    MainController.Instance.ServiceConnect.StartServiceParam(ServiceConnectionParamType.connect_to_server);
                });
            });
        }

        protected override void SetStateSipPassword()
        {
            base.SetStateSipPassword();
            TryCatchMethod.ActionTryCatch(() =>
            {
                // Defaults to editable. With no enabled servers it stays true, and if the server
                // lookup throws, the inner wrapper leaves it true as well.
                bool state = true;
                TryCatchMethod.ActionTryCatch(() =>
                {
                    if (RedundancyConnection.GetEnabledServers > 0)
                    {
                        // A server already marked Register locks the SIP and password fields
                        // (state false) and shows the NewSignIn button in their place.
                        state = !RedundancyConnection.GetServerInfoByName(RedundancyConnection.ServerName, RedundancyConnection.ActiveProfileName).Register;
                    }
                });
                NavigationUi.Instance.Login.SipTextField.Enabled = state;
                NavigationUi.Instance.Login.PasswordTextField.Enabled = state;
                int resid = state ? Resource.Drawable.UserPasswordEnable : Resource.Drawable.UserPasswordDisable;
                NavigationUi.Instance.Login.SipTextField.SetBackgroundResource(resid);
                NavigationUi.Instance.Login.PassLayout.SetBackgroundResource(resid);
                NavigationUi.Instance.Login.NewSignIn.Visibility = !state ? ViewStates.Visible : ViewStates.Invisible;
                NavigationUi.Instance.Login.NewSignIn.Enabled = !state;
                NavigationUi.Instance.Login.PasswordTextField.Text = GetPassLabel;
                // The field is refilled with the mask through the setter. Capture is off unless
                // the field has focus, so PasswordLabel keeps its value.
                NavigationUi.Instance.Login.SetPassState(true);
            });
        }

        public override void ConnectOk()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                // Re-enables the sidebar, lets MainController run its auto-connect logic, and then
                // moves on to the radio screen.
                SetSidebarControllerDisableState(false);
                MainController.Instance.AutoConnect();
                OpenRadio();
            });
        }

        public override void ConnectFailure()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                base.ConnectFailure();
                // The SIP registration is torn down before the disconnect text and the protocol
                // error are shown.
                Unregister();
                TimerAnimationStop();
                MainController.Instance.StopWaiteMessageRegister();
                EstablishingConnection = Localize.CurrentLanguage.Login_DisconnectServer;
                ShowProtocolError();
            });
        }

        public override void UserDisabled()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                // Stops the animation, then follows the normal ConnectionFailure path.
                TimerAnimationStop();
                ConnectionFailure();
            });
        }

        protected override void ReconnectConnectType(bool tls)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                // Saves the chosen transport for the active profile at the current server index
                // before reconnecting, so the reconnect uses it.
                MainController.Instance.SaveProfileType(tls, RedundancyConnection.ActiveProfileName, RedundancyConnection.IndexServer);
                MainController.Instance.Reconnect(true);
                base.ReconnectConnectType(tls);
            });
        }

        protected override void Unregister()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                // Runs through MainThread.Work because it changes views. Hiding the cancel button
                // and resetting the status bar color undo the connecting-state UI before SIP is
                // unregistered and logging stops.
                MainThread.Work(() =>
                {
                    try
                    {
                        SetCancelButtonAlpha(0.0f);
                        NavigationUi.Instance.Login.SetStatusBarColor(false);
                        TRBOSOSService.Instance.Sip.UnregisterSIP();
                        MainController.Instance.ServiceConnect.StartServiceParam(ServiceConnectionParamType.stop_logging);
                    }
                    catch
                    {
                    }
                });
            });
        }

        public override void FirstInit()
        {
            // Adds nothing to the base initialisation.
            base.FirstInit();
        }

        public override void OpenHomePage()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                // Opens the web page in whatever app handles a standard VIEW intent, starting from
                // the current context.
                Intent intent = new Intent("android.intent.action.VIEW", Android.Net.Uri.Parse("http://vendor-home.example"));
                NavigationUi.Instance.CurrentContext.StartActivity(intent);
            });
        }

        protected override void ConnectionClick()
        {
            // Focus and call-state setup run in a separate wrapper from the connect steps, so a
            // failure here does not stop the connect.
            TryCatchMethod.ActionTryCatch(() =>
            {
                ClearFocus();
                ReceiverController.Instance.SetCallState(NavigationUi.Instance.CurrentContext);
            });
            TryCatchMethod.ActionTryCatch(() =>
            {
                Focus();
                // Clears pending AppData actions and reinitialises MainController before it starts
                // waiting for a server answer. The base ConnectionClick runs last, once that state
                // is fresh.
                AppData.RemoveAllAction();
                MainController.Instance.Init(true);
                MainController.Instance.StartWaiteServerAnswer();
                Console.WriteLine("ConnectionClick");
                base.ConnectionClick();
            });
        }

        protected override void CancelClick(object sender, EventArgs e)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                // Turning off both flags stops the next DidAppear from reconnecting automatically.
                DataValues.Instance.AutoConnect = false;
                DataValues.Instance.AutoStart = false;
                Focus();
                base.CancelClick(sender, e);
            });
        }

        /// <summary>
        /// The sign-up button leaves the login screen for the first sign-up screen.
        /// </summary>
        void NewSignIn(object sender, EventArgs e)
        {
            // Finishing the login activity after starting RegisterStart removes it from the back
            // stack, and ClearWhenTaskReset applies to the new screen's task entry.
            TryCatchMethod.ActionTryCatch(() =>
            {
                var nextScreen = new Intent(Android.App.Application.Context, typeof(RegisterStart));
                nextScreen.SetFlags(ActivityFlags.ClearWhenTaskReset);
                NavigationUi.Instance.Login.StartActivity(nextScreen);
                NavigationUi.Instance.Login.Finish();
            });
        }

        protected override void InitEvent()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                // The logo calls OpenHomePage through MainController.Instance.Login rather than on
                // this instance directly.
                NavigationUi.Instance.Login.PrinorenLogoImageView.ContentDescription = "Prinoren Software";
                NavigationUi.Instance.Login.PrinorenLogoImageView.Click += delegate (object sender, EventArgs e)
                {
                    MainController.Instance.Login.OpenHomePage();
                };
                NavigationUi.Instance.Login.ConnectButButton.Click += delegate (object sender, EventArgs e)
                {
                    ConnectionClick();
                };
                NavigationUi.Instance.Login.CancelButtonButton.Click += new EventHandler(this.CancelClick);
                NavigationUi.Instance.Login.NewSignIn.Click += new EventHandler(this.NewSignIn);

                Console.WriteLine("InitEvent");
                NavigationUi.Instance.Login.SipTextField.FocusChange += delegate (object sender, View.FocusChangeEventArgs e)
                {
                    NavigationUi.Instance.Login.EventFocusChange(sender, e, NavigationUi.Instance.Login.SipTextField);
                };
                // The password focus and text handlers together maintain PasswordLabel and
                // _focusable, as described at PasswordEventFocusChange.
                NavigationUi.Instance.Login.PasswordTextField.FocusChange += new EventHandler<View.FocusChangeEventArgs>(PasswordEventFocusChange);
                NavigationUi.Instance.Login.PasswordTextField.TextChanged += new EventHandler<TextChangedEventArgs>(PasswordTextChanged);
            });
        }

        private void Focus()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                // Despite its name, this method removes focus from the password field. If the
                // field held focus, PasswordEventFocusChange then runs with focus lost and shows
                // the mask again.
                NavigationUi.Instance.Login.PasswordTextField.ClearFocus();
            });
        }

        protected override void TimerAnimationStop()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                // The register wait is stopped even when no animation has been started.
                MainController.Instance.StopWaiteMessageRegister();
                if (_animationLogo != null)
                {
                    _animationLogo.Stop();
                    NavigationUi.Instance.Login.AnimationIcoImageView.ClearAnimation();
                }
            });
        }

        protected override void InvokeOnMainThreadStart(Action method)
        {
            // Every InvokeOnMainThreadStart call, including the one in StartService, is routed
            // through MainThread.Work.
            MainThread.Work(method);
        }

        protected override void ConnectToServer(string serverIp)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                // Battery data is cleared and both SIP flags are reset before connecting, so
                // nothing from an earlier session is read as current.
                BatteryStateInfo.Clear();
                MainController.Instance.ServiceConnect.StartServiceParam(ServiceConnectionParamType.register_service);
                AppData.SIPRegistered = false;
                AppData.SIPInitialized = false;
                MainController.Instance.ConnectToServer(serverIp);
            });
        }

        protected override void EndEditing()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                // Hides the keyboard for both input fields.
                NavigationUi.Instance.Login.HideInput(NavigationUi.Instance.Login.PasswordTextField);
                NavigationUi.Instance.Login.HideInput(NavigationUi.Instance.Login.SipTextField);
            });
        }

        protected override void AnimationImageTimer()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                // The image view's drawable must be an AnimationDrawable; any other type makes the
                // cast throw inside the wrapper, and no animation starts.
                _animationLogo = (AnimationDrawable)NavigationUi.Instance.Login.AnimationIcoImageView.Drawable;
                _animationLogo.Start();
                // The frame animation always starts; the extra rotation is added only when the SDK
                // level check passes.
                if ((int)Build.VERSION.SdkInt >= 0x17)
                {
                    NavigationUi.Instance.Login.AnimationIcoImageView.StartAnimation(NavigationUi.Instance.Login.RotateCornerAnimation);
                }
            });
        }

        protected override void OpenRadio()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                // Sends the event log through the service before the activity switches to the
                // radio screen.
                MainController.Instance.ServiceConnect.StartServiceParam(ServiceConnectionParamType.send_event_log);
                NavigationUi.Instance.Login.OpenRadio();
            });
        }

        public bool GetStateConnecting()
        {
            // True while waiting for the register message or while the base connection flag is
            // set.
            return _waiteMessageRegister || _connectionState;
        }

        protected override bool AvailableConnection()
        {
            // Whether a network is available is decided by IpController for the current context.
            return AndroidBase.IpController.Instance.AvailableConnection(NavigationUi.Instance.CurrentContext);
        }

        public override void onRegisterFailure(string statusText, int statusCode, string sipMessage)
        {
            // Adds nothing to the base handling.
            base.onRegisterFailure(statusText, statusCode, sipMessage);
        }

        protected override void SetEncryptView(bool enable)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                base.SetEncryptView(enable);
                // Visibility follows the flag: visible when true, invisible when false.
                NavigationUi.Instance.Login.EncryptConnectionView.Visibility = enable ? ViewStates.Visible : ViewStates.Invisible;
            });
        }

        protected override string EncryptConnection
        {
            get
            {
                // Like the other view-backed properties below, a failure to reach the label logs
                // the stack trace through EventManager.AddLog, if a handler is set, and the getter
                // returns an empty string.
                try
                {
                    return NavigationUi.Instance.Login.EncryptConnectionLabel.Text;
                }
                catch (Exception ex)
                {
                    string str2 = ex.StackTrace;
                    EventManager.AddLog?.Invoke(str2, LogsState.Error);
                    return "";
                }
            }
            set
            {
                try
                {
                    NavigationUi.Instance.Login.EncryptConnectionLabel.Text = value;
                }
                catch (Exception ex)
                {
                    string str2 = ex.StackTrace;
                    EventManager.AddLog?.Invoke(str2, LogsState.Error);
                }
            }
        }

        protected override void ShowAlert(string textMessage, string serverName)
        {
            // Shows a one-button dialog, passing null and an empty string for the two arguments it
            // does not use.
            MainController.Instance.ShowDialogOk(textMessage, null, serverName, "");
        }

        protected override string BundleVersion
        {
            get
            {
                // Reads the version from MainController instead of keeping a copy here.
                return MainController.Instance.BundleVersion;
            }
        }

        protected override void ClearAllNotifivation()
        {
            // Called from DidAppear, so notifications are cleared whenever the login screen
            // appears.
            NotificationController.Instance.ClearAll();
        }

        protected override void SetBlackBg(bool enable)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                // The base records the state first. Enabled gives a 0.9 alpha visible overlay;
                // disabled gives alpha 0, invisible and disabled.
                base.SetBlackBg(enable);
                float num = 0f;
                ViewStates visible = ViewStates.Invisible;
                if (enable)
                {
                    num = 0.9f;
                    visible = ViewStates.Visible;
                }
                NavigationUi.Instance.Login.BlackBgView.Enabled = enable;
                NavigationUi.Instance.Login.BlackBgView.Alpha = num;
                NavigationUi.Instance.Login.BlackBgView.Visibility = visible;
            });
        }

        protected override void StatusBarBlack(bool black)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                NavigationUi.Instance.Login.SetStatusBarColor(true);
            });
        }

        protected override void SetCancelButtonAlpha(float alpha)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                // Unregister passes 0 to hide the cancel button after a session ends.
                NavigationUi.Instance.Login.CancelButtonButton.Alpha = alpha;
            });
        }

        protected override void SetConnectBtn()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                // The content description gets the same localized text, so accessibility tools
                // read the button label.
                NavigationUi.Instance.Login.ConnectButButton.Text = Localize.CurrentLanguage.Login_Connect;
                NavigationUi.Instance.Login.ConnectButButton.ContentDescription = Localize.CurrentLanguage.Login_Connect;
            });
        }

        protected override void SetCancelBtn()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                // Only the text is localized here; the content description is left unchanged.
                NavigationUi.Instance.Login.CancelButtonButton.Text = Localize.CurrentLanguage.Login_Cancel;
            });
        }

        /// <summary>
        /// Backed by _pv rather than a view, so it keeps the real password while the field shows
        /// GetPassLabel.
        /// </summary>
        protected override string PasswordLabel
        {
            get
            {
                try
                {
                    return _pv;
                }
                catch (Exception ex)
                {
                    string str2 = ex.StackTrace;
                    EventManager.AddLog?.Invoke(str2, LogsState.Error);
                    return "";
                }
            }
            set
            {
                try
                {
                    _pv = value;
                }
                catch (Exception ex)
                {
                    string str2 = ex.StackTrace;
                    EventManager.AddLog?.Invoke(str2, LogsState.Error);
                }
            }
        }

        protected override string VersionID
        {
            get
            {
                try
                {
                    // Reads and writes the version label directly, with the same logging fallback
                    // as the other properties.
                    return NavigationUi.Instance.Login.VersionIDLabel.Text;
                }
                catch (Exception ex)
                {
                    string str2 = ex.StackTrace;
                    EventManager.AddLog?.Invoke(str2, LogsState.Error);
                    return "";
                }
            }
            set
            {
                try
                {
                    NavigationUi.Instance.Login.VersionIDLabel.Text = value;
                }
                catch (Exception ex)
                {
                    string str2 = ex.StackTrace;
                    EventManager.AddLog?.Invoke(str2, LogsState.Error);
                }
            }
        }

        protected override string SipLabel
        {
            get
            {
                try
                {
                    // The SIP id is read from and written to the input field itself, unlike the
                    // password.
                    return NavigationUi.Instance.Login.SipTextField.Text;
                }
                catch (Exception ex)
                {
                    string str2 = ex.StackTrace;
                    EventManager.AddLog?.Invoke(str2, LogsState.Error);
                    return "";
                }
            }
            set
            {
                try
                {
                    NavigationUi.Instance.Login.SipTextField.Text = value;
                }
                catch (Exception ex)
                {
                    string str2 = ex.StackTrace;
                    EventManager.AddLog?.Invoke(str2, LogsState.Error);
                }
            }
        }

        protected override string Login_IPaddresOrHost
        {
            get
            {
                try
                {
                    // Backed by the host label, with the same logging fallback as the other
                    // properties.
                    return NavigationUi.Instance.Login.Login_IPaddresOrHostLabel.Text;
                }
                catch (Exception ex)
                {
                    string str2 = ex.StackTrace;
                    EventManager.AddLog?.Invoke(str2, LogsState.Error);
                    return "";
                }
            }
            set
            {
                try
                {
                    NavigationUi.Instance.Login.Login_IPaddresOrHostLabel.Text = value;
                }
                catch (Exception ex)
                {
                    string str2 = ex.StackTrace;
                    EventManager.AddLog?.Invoke(str2, LogsState.Error);
                }
            }
        }

        protected override string Login_SignIn
        {
            set
            {
                // These setters write straight to their views, with no wrapper.
                NavigationUi.Instance.Login.Login_SignIn.Text = value;
            }
        }

        protected override string Login_NewUser
        {
            set
            {
                NavigationUi.Instance.Login.NewUserButton.Text = value;
            }
        }
        protected override string Login_NewSignIn
        {
            set
            {
                NavigationUi.Instance.Login.NewSignIn.Text = value;
            }
        }
        protected override string Login_OR
        {
            set
            {
                NavigationUi.Instance.Login.Login_OR.Text = value;
            }
        }

        protected override string Login_SIPId
        {
            get
            {
                try
                {
                    return NavigationUi.Instance.Login.Login_SIPIdLabel.Text;
                }
                catch (Exception ex)
                {
                    string str2 = ex.StackTrace;
                    EventManager.AddLog?.Invoke(str2, LogsState.Error);
                    return "";
                }
            }
            set
            {
                try
                {
                    // The text is also copied into the SIP field's content description, so
                    // accessibility tools read the label with the field.
                    NavigationUi.Instance.Login.Login_SIPIdLabel.Text = value;
                    NavigationUi.Instance.Login.SipTextField.ContentDescription = value;
                }
                catch (Exception ex)
                {
                    string str2 = ex.StackTrace;
                    EventManager.AddLog?.Invoke(str2, LogsState.Error);
                }
            }
        }

        protected override string Login_Password
        {
            get
            {
                try
                {
                    return NavigationUi.Instance.Login.Login_PasswordLabel.Text;
                }
                catch (Exception ex)
                {
                    string str2 = ex.StackTrace;
                    EventManager.AddLog?.Invoke(str2, LogsState.Error);
                    return "";
                }
            }
            set
            {
                try
                {
                    // Mirrored into the password field's content description, as for the SIP id.
                    NavigationUi.Instance.Login.Login_PasswordLabel.Text = value;
                    NavigationUi.Instance.Login.PasswordTextField.ContentDescription = value;
                }
                catch (Exception ex)
                {
                    string str2 = ex.StackTrace;
                    EventManager.AddLog?.Invoke(str2, LogsState.Error);
                }
            }
        }

        protected override string EstablishingConnection
        {
            get
            {
                try
                {
                    // ConnectFailure writes the localized disconnect message through this
                    // property.
                    return NavigationUi.Instance.Login.EstablishingConnectionLabel.Text;
                }
                catch (Exception ex)
                {
                    string str2 = ex.StackTrace;
                    EventManager.AddLog?.Invoke(str2, LogsState.Error);
                    return "";
                }
            }
            set
            {
                try
                {
                    NavigationUi.Instance.Login.EstablishingConnectionLabel.Text = value;
                }
                catch (Exception ex)
                {
                    string str2 = ex.StackTrace;
                    EventManager.AddLog?.Invoke(str2, LogsState.Error);
                }
            }
        }
    }
}
