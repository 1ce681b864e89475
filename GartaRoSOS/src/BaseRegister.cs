/*
 * Holds the shared behaviour of the sign-in screens: a dimmed "establishing connection" overlay, a
 * 60-second resend countdown, QR or manual server setup, and alert dialogs for failed
 * registrations. ConnectionClick resets call state and pending actions, initialises the
 * controller, starts waiting for a server answer, and then calls ConnecttoServer. ConnecttoServer
 * checks the network and the configured server address and reports each failure through
 * RegisterFailureAlert and ConnectionFailure. StartAnimationWait and StopLoading switch the
 * overlay, the status bar colour and _connectionState together. The static handler setters keep at
 * most one success handler and one failure handler attached to EventManager, shared across all
 * sign-in screens. The camera permission result reaches the pending QR request through
 * EventManager.CamPermision, which OnRequestPermissionsResult invokes.
 */
using System;
using System.Linq;
using System.Timers;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Views;
using Android.Views.Animations;
using Android.Widget;

using AndroidBase;

using Java.Interop;

namespace GartaRo
{
    /// <summary>
    /// Shared base for the sign-in screens: connection progress overlay, resend countdown, QR or
    /// manual server setup, and SIP failure dialogs.
    /// </summary>
    public class BaseRegister : BaseActivity
    {
        /// <summary>
        /// Intent extra keys shared by the sign-in screens.
        /// </summary>
        public const string ExtraPushType = "ExtraPushType";
        /// <summary>
        /// OpenWindow writes the previous-window extra under the literal key "PrewWindow", not
        /// under this constant.
        /// </summary>
        public const string ExtraPrewType = "ExtraPrew";
        public const string PrewPrewWindowStr = "ExtraPrewPrew";
        public const string ExtraResend = "ExtraResend";
        /// <summary>
        /// OpenWindow uses this key to carry the boolean register flag.
        /// </summary>
        public const string RegisterStr = "ExtraEmailPhone";

        /// <summary>
        /// True from StartAnimationWait until StopLoading, while the overlay is shown.
        /// </summary>
        protected bool _connectionState;
        protected string _prewWindow;
        protected string _prewPrewWindow;
        /// <summary>
        /// Stays null while no countdown runs; StartTimerButton creates it and StopTimerButton
        /// clears it.
        /// </summary>
        protected Timer _timerButton;

        /// <summary>
        /// Static, so the handler attached by one sign-in screen is the one the next screen's
        /// setter detaches from EventManager.
        /// </summary>
        protected static Action<string> _registerUserSuccess;
        protected static Action<string, int, string> _onRegisterFailure;

        /// <summary>
        /// Holds the frame animation that AnimationImageTimer starts on the connection icon.
        /// </summary>
        protected AnimationDrawable _animationLogo;

        /// <summary>
        /// SetLanguage and SetButtons find views by id after base.OnCreate, so they need the layout
        /// to be in place by then. Both are virtual, so subclasses can extend them.
        /// </summary>
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetLanguage();

            SetButtons();

            SetWindow();

            // Marks that a sign-in screen is shown.
            AppData.LoginActive = true;
        }

        /// <summary>
        /// Back sends the app to the home screen instead of closing the sign-in screen.
        /// </summary>
        public override void OnBackPressed()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                var startMain = new Intent(Intent.ActionMain);
                startMain.AddCategory(Intent.CategoryHome);
                // The launcher opens in its own task and this activity is not finished, so
                // returning to the app shows the same screen again.
                startMain.SetFlags(ActivityFlags.NewTask);
                StartActivity(startMain);
            });
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            // The service is stopped only when no app task is left, so leaving one screen for
            // another keeps the connection.
            if (AppTasksCount == 0)
                MainController.Instance.StopService();
        }

        /// <summary>
        /// Each call adds another click handler to the logo, so this is called once, from OnCreate.
        /// </summary>
        protected virtual void SetButtons()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                PrinorenLogoImageView.Click += (sender, e) =>
                {
                    MainController.Instance.Login.OpenHomePage();
                };
            });
        }


        /// <summary>
        /// Undoes StartAnimationWait by clearing the flag and hiding the overlay. The logo
        /// animation itself is not stopped here; it is only hidden with the overlay.
        /// </summary>
        protected virtual void StopLoading()
        {
            _connectionState = false;
            SetBlackBg(false);
        }



        /// <summary>
        /// Subclasses override this to show the remaining seconds. TimerTick calls it on the main
        /// thread with 60 down to 1 while counting and with 0 at the end.
        /// </summary>
        protected virtual void SetTimer(int time)
        {

        }

        protected void TimerTick()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                // Seconds since the last connect; for example a connect 15 s ago shows 45.
                // Negative values, from a clock moved back, count as expired like 60 or more.
                var sec = DateTime.UtcNow - AppData.RegisterInfo.LastConnect;

                // The cast truncates, so 14.9 s since the last connect counts as 14 and shows 46.
                int time = (int)sec.TotalSeconds;

                // The timer fires on a thread-pool thread, so views are updated on the main
                // thread.
                MainThread.Work(() =>
                {
                    // Ages 0 to 59 show 60 down to 1. At age 60 the value 0 is shown and the timer
                    // stops.
                    if (time < 60 && time >= 0)
                    {
                        SetTimer(60 - time);
                    }
                    else
                    {
                        SetTimer(0);
                        // This runs inside the posted main-thread work, so the stop happens after
                        // the last SetTimer(0).
                        StopTimerButton();
                    }
                });
            });
        }

        /// <summary>
        /// All work is posted to the main thread, and failures there end in the inner empty catch.
        /// The outer catch only sees exceptions thrown while posting, and it logs their stack
        /// trace.
        /// </summary>
        protected void Unregister()
        {
            try
            {
                MainThread.Work(() =>
                {
                    try
                    {
                        // The order is: stop waiting for a server answer, send the disconnect
                        // command, then unregister SIP.
                        MainController.Instance.StopWaiteServerAnswer();
                        // Sends the disconnect command only if the service connector is not
                        // already in the Disconnect state.
                        MainController.Instance.ServiceConnect.StartServiceParam(ServiceConnectionParamType.Disconnect);

                        // Throws when the service instance is null; the inner catch swallows it.
                        TRBOSOSService.Instance.Sip.UnregisterSIP();
                    }
                    catch { }
                });
            }
            catch (Exception ex)
            {
                String error = ex.StackTrace;
                EventManager.AddLog?.Invoke(error, LogsState.Error);
            }
        }


        /// <summary>
        /// When a timer already exists it is reused rather than replaced.
        /// </summary>
        protected void StartTimerButton()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                // Shows the current value at once instead of after the first one-second tick.
                TimerTick();

                if (_timerButton == null)
                {
                    // AutoReset true makes the timer fire every 1000 ms until StopTimerButton
                    // runs.
                    _timerButton = new Timer(1000);
                    _timerButton.Elapsed += (sender, e) =>
                    {
                        TimerTick();
                    };
                    _timerButton.AutoReset = true;
                }

                // Stop before Start restarts the one-second period when the countdown is started
                // again.
                _timerButton.Stop();
                _timerButton.Start();
            });
        }

        /// <summary>
        /// With no timer running, this only sets the field to null again.
        /// </summary>
        protected void StopTimerButton()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (_timerButton != null)
                    _timerButton.Stop();

                // A later start builds a new timer with a fresh handler.
                _timerButton = null;
            });
        }

        /// <summary>
        /// Sets the overlay text before showing the overlay and the animation; StopLoading is the
        /// counterpart.
        /// </summary>
        protected void StartAnimationWait()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                _connectionState = true;

                EstablishingConnection.Text = Localize.CurrentLanguage.Login_EstablishingConn;

                SetBlackBg(true);
                AnimationImageTimer();
            });
        }

        /// <summary>
        /// Unregister and AutoConnect = false always run. Only the cancel text and StopLoading are
        /// skipped once SIP is registered.
        /// </summary>
        protected void CancelClick(object sender, EventArgs e)
        {
            TryCatchMethod.ActionTryCatch(() =>
           {
               Unregister();

               DataValues.Instance.AutoConnect = false;

               // Once SIP has registered, the overlay stays and the cancel text is not shown.
               if (AppData.SIPRegistered) return;

               EstablishingConnection.Text = Localize.CurrentLanguage.Login_CancelConn;

               StopLoading();
           });
        }

        /// <summary>
        /// From API 23 (M) the icon also gets a rotation on top of its frame animation. Each read
        /// of RotateCornerAnimation loads a new Animation.
        /// </summary>
        protected void AnimationImageTimer()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                // The cast assumes the image's drawable is an AnimationDrawable; otherwise it
                // throws and the animation is skipped.
                _animationLogo = (AnimationDrawable)AnimationIcoImageView.Drawable;

                _animationLogo.Start();

                if (Build.VERSION.SdkInt >= BuildVersionCodes.M)
                {
                    AnimationIcoImageView.StartAnimation(RotateCornerAnimation);
                }
            });
        }

        /// <summary>
        /// true gives an enabled, visible overlay at alpha 0.9; false gives a disabled, invisible
        /// overlay at alpha 0.
        /// </summary>
        protected void SetBlackBg(bool enable)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                float alp = 0f;
                ViewStates visi = ViewStates.Invisible;

                if (enable)
                {
                    alp = 0.9f;
                    visi = ViewStates.Visible;
                }

                if (BlackBgView != null)
                {
                    BlackBgView.Enabled = enable;
                    BlackBgView.Alpha = alp;
                    BlackBgView.Visibility = visi;
                }
                else enable = false;

                // Receives false whenever BlackBgView is missing, so the status bar keeps the
                // colour of the undimmed screen.
                SetStatusBarColor(enable);
            });
        }

        /// <summary>
        /// type becomes the "PrewWindow" extra of the next screen. Without a camera, the manual
        /// server screen opens and the register flag is not passed on, so it defaults to false.
        /// </summary>
        protected void ScanQRClick(string type, bool register)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (AppData.HasCamera == false)
                {
                    OpenWindow(typeof(IpServersActivity), type);
                    Finish();
                }
                else
                {
                    // Drops any handler from an earlier scan request so only this one reacts to
                    // the result.
                    EventManager.CamPermision = null;

                    // Without permission the screen waits for the permission callback and opens
                    // the scanner only if it is granted; a denial leaves this screen open.
                    if (NavigationUi.Instance.GetCameraPermission() == false)
                    {
                        // The handler clears the event before anything else, so it reacts to one
                        // permission result at most.
                        EventManager.CamPermision += (state) =>
                        {
                            EventManager.CamPermision = null;

                            if (state == true)
                            {
                                MainThread.Work(() =>
                                {
                                    OpenWindow(typeof(ActivityQR), type, register);
                                });
                                // Finish runs before the posted OpenWindow, so the scanner is
                                // started from an activity already finishing.
                                Finish();
                            }
                        };
                    }
                    else
                    {
                        MainThread.Work(() =>
                        {
                            OpenWindow(typeof(ActivityQR), type, register);
                        });
                        Finish();
                    }
                }
            });
        }

        /// <summary>
        /// The base call happens only from API 23, where runtime permissions exist.
        /// </summary>
        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults)
        {
            if (Build.VERSION.SdkInt >= BuildVersionCodes.M)
            {
                base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
            }

            // An empty result comes from a cancelled request and is ignored.
            if (permissions.Count() == 0 || grantResults.Count() == 0)
                return;

            // Forwards the result only when one of the camera permissions is part of this request;
            // other requests are ignored.
            foreach (string ss in Permissions.PermissionsCamera)
            {
                if (permissions.Contains(ss))
                {
                    // Only grantResults[0] is read, so in a request for several permissions the
                    // first result decides.
                    if (EventManager.CamPermision != null)
                        EventManager.CamPermision(grantResults[0] == Permission.Granted);
                    return;
                }
            }
        }




        /// <summary>
        /// Set-only: the previous handler is removed from EventManager before the new one is added,
        /// so at most one stays subscribed; null just unsubscribes.
        /// </summary>
        protected static Action<string> RegisterUserSuccess
        {
            set
            {
                if (_registerUserSuccess != null)
                    EventManager.RegisterUserSuccess -= _registerUserSuccess;

                if (value != null)
                    EventManager.RegisterUserSuccess += value;

                _registerUserSuccess = value;
            }
        }

        /// <summary>
        /// Replaces the failure handler with the same rule as RegisterUserSuccess. The signature
        /// matches RegisterFailureAlert, so that method can be assigned directly.
        /// </summary>
        protected static Action<string, int, string> OnRegisterFailureAction
        {
            set
            {
                if (_onRegisterFailure != null)
                    EventManager.OnRegisterFailure -= _onRegisterFailure;

                if (value != null)
                    EventManager.OnRegisterFailure += value;

                _onRegisterFailure = value;
            }
        }



        /// <summary>
        /// A null statusText throws at Trim, and ActionTryCatch then skips the dialog, StopLoading
        /// and Unregister.
        /// </summary>
        protected void RegisterFailureAlert(string statusText, int statusCode, string sipMessage = "")
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                String strError = "";

                statusText = statusText.Trim();

                // Code 1 means the host could not be resolved; other codes follow SIP status
                // values. Where a server status text exists it is shown as, for example, "404 -
                // Not Found".
                switch (statusCode)
                {
                    case 1:
                        strError = Localize.CurrentLanguage.AlertMessage_UnableToConnectToTheServer + " (" + Localize.CurrentLanguage.AlertMessage_CouldNotResilveHost + ").\n" + Localize.CurrentLanguage.AlertMessage_PleaseCheckYouConnectionSettings;
                        break;
                    case 401:
                        // For example, 401 with empty text shows the incorrect-password message,
                        // and 401 with "Unauthorized" shows "401 - Unauthorized".
                        strError = (String.IsNullOrEmpty(statusText)) ? Localize.CurrentLanguage.AlertMessage_YourPasswordIsIncorrect : statusCode.ToString() + " - " + statusText;
                        break;
                    case 404:
                        // 404 always uses the status text, so empty text gives "404 - ".
                        strError = statusCode.ToString() + " - " + statusText;
                        break;
                    case 503:
                        strError = (String.IsNullOrEmpty(statusText)) ? Localize.CurrentLanguage.AlertMessage_ServiceUnavailable + "\n" + Localize.CurrentLanguage.AlertMessage_PleaseCheckYouConnectionSettings : statusCode.ToString() + " - " + statusText;
                        break;
                    case 604:
                        // 604 ignores the status text and always shows the localized connection
                        // message with the Call text.
                        strError = Localize.CurrentLanguage.AlertMessage_UnableToConnectToTheServer + " (" + Localize.CurrentLanguage.Call + ").\n";
                        break;
                    case 603:
                        strError = String.IsNullOrEmpty(statusText) ? statusCode.ToString() + " - " + Localize.CurrentLanguage.AlertMessage_603 : statusCode.ToString() + " - " + statusText;
                        break;
                    case 408:
                        strError = (String.IsNullOrEmpty(statusText)) ? Localize.CurrentLanguage.AlertMessage_UnableToConnectToTheServer + ".\n" + Localize.CurrentLanguage.AlertMessage_PleaseCheckTRBOnetConf : statusCode.ToString() + " - " + statusText;
                        break;
                    default:
                        // An unlisted code such as 500 with empty text shows the unable-to-connect
                        // message with "(500)", then the configuration hint.
                        strError = (String.IsNullOrEmpty(statusText)) ? Localize.CurrentLanguage.AlertMessage_UnableToConnectToTheServer + " (" + statusCode.ToString() + ").\n" + Localize.CurrentLanguage.AlertMessage_PleaseCheckTRBOnetConf : statusCode.ToString() + " - " + statusText;
                        break;
                }

                // The dialog is shown before the loading overlay is cleared and SIP is
                // unregistered.
                MainController.Instance.ShowDialogOk(strError, null, "TRBO.SOS");

                StopLoading();
                Unregister();
            });
        }

        /// <summary>
        /// Starts the login screen as a new document with the fade transition, then finishes this
        /// one.
        /// </summary>
        protected void OpenLogin()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                // Clears the success handler so a late registration result does not act on a
                // closing screen.
                RegisterUserSuccess = null;
                Intent myActivity = new Intent();
                myActivity.SetClass(ApplicationContext, typeof(LoginActivity));
                myActivity.SetFlags(ActivityFlags.NewDocument);
                StartActivity(myActivity);
                OverridePendingTransition(Resource.Animation.image_fadein, Resource.Animation.image_fadeout);
                Finish();
            });
        }

        /// <summary>
        /// Does not finish the current screen; each caller decides whether to call Finish.
        /// </summary>
        protected void OpenWindow(Type window, string typePrew, bool register = false)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                var intent = new Intent(ApplicationContext, window);
                intent.SetFlags(ActivityFlags.NewDocument);
                intent.PutExtra("PrewWindow", typePrew);
                intent.PutExtra(RegisterStr, register);
                StartActivity(intent);
                OverridePendingTransition(Resource.Animation.image_fadein, Resource.Animation.image_fadeout);
            });
        }


        /// <summary>
        /// ConnecttoServer calls this right after RegisterFailureAlert, so StopLoading runs a
        /// second time there and only sets the same values again.
        /// </summary>
        protected void ConnectionFailure()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                DataValues.Instance.AutoConnect = false;

                MainController.Instance.StopWaiteMessageRegister();
                StopLoading();
            });
        }

        public void StopWaiteServerAnswer()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                MainController.Instance.StopWaiteServerAnswer();
            });
        }

        /// <summary>
        /// Order matters. Call state reset (its failures are ignored), cleared actions, Init(true)
        /// and the server-answer wait all come before ConnecttoServer, whose failure paths stop
        /// that wait again.
        /// </summary>
        protected void ConnectionClick()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                try { ReceiverController.Instance.SetCallState(NavigationUi.Instance.CurrentContext); }
                catch { }

                AppData.RemoveAllAction();

                MainController.Instance.Init(true);
                MainController.Instance.StartWaiteServerAnswer();

                ConnecttoServer();
            });
        }

        /// <summary>
        /// Not wrapped in ActionTryCatch, so exceptions from the controllers reach the caller; from
        /// ConnectionClick they end in that method's wrapper.
        /// </summary>
        public void ConnecttoServer()
        {
            if (IpController.Instance.AvailableConnection(this) == false)
            {
                StopWaiteServerAnswer();

                // No network is reported as 503 with no status text, giving the
                // service-unavailable message.
                RegisterFailureAlert("", 503, "");
                ConnectionFailure();
                return;
            }

            // Set only after the availability check passes; the failure path above leaves it
            // unchanged.
            AppData.InternetConnection = true;

            String connection = RedundancyConnection.IpAdressValue;

            // "0" counts as no server address configured and is reported as a 408 timeout.
            if (String.IsNullOrEmpty(connection) || connection.Equals("0"))
            {
                StopWaiteServerAnswer();

                RegisterFailureAlert("", 408, "");
                ConnectionFailure();
                return;
            }

            connection = connection.Trim();

            // The untrimmed value is passed, so the trimmed copy is not what is used.
            MainController.Instance.ConnectToServer(RedundancyConnection.IpAdressValue);
        }

        protected virtual void TextChanged()
        {

        }

        protected virtual void BackClick()
        {

        }

        /// <summary>
        /// true sets MainBackground, which matches the dimmed overlay; false sets AppBasedarkRed.
        /// </summary>
        protected void SetStatusBarColor(bool black = false)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (black)
                {
                    // Status bar colours can only be set from API 21; the non-black branch calls
                    // it without that check.
                    if ((int)Build.VERSION.SdkInt >= 21)
                        Window.SetStatusBarColor(ColorInfo.MainBackground);
                }
                else
                {
                    Window.SetStatusBarColor(ColorInfo.AppBasedarkRed);
                }
            });
        }

        /// <summary>
        /// The cancel button is null-checked, but VersionText is not. A layout without the version
        /// view throws in SetVersionText, and the wrapper then skips the cancel text as well.
        /// </summary>
        protected virtual void SetLanguage()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                SetVersionText = GetVersion;

                if (CancelButtonButton != null) CancelButtonButton.Text = Localize.CurrentLanguage.Login_Cancel;
            });
        }

        /// <summary>
        /// Set-only; a missing VersionTextView throws here.
        /// </summary>
        protected String SetVersionText
        {
            set
            {
                VersionText.Text = value;
            }
        }

        /// <summary>
        /// Builds "&lt;Login_Version text&gt; &lt;BundleVersion&gt;", for example with " Debug"
        /// added at the end in debug mode.
        /// </summary>
        protected String GetVersion
        {
            get
            {
                string str = Localize.CurrentLanguage.Login_Version + " " + MainController.Instance.BundleVersion;
                // Adds " Debug" to the version text in debug mode.
                if (AppData.DebugMode == true) str += " Debug";
                return str;
            }
        }



        /// <summary>
        /// These view getters look the view up again on every read. They return null when the id is
        /// absent or when the lookup throws, and in the second case they log the stack trace.
        /// </summary>
        public FrameLayout BlackBgView
        {
            get
            {
                try
                {
                    return FindViewById<FrameLayout>(Resource.Id.itemBlackBgFrameLayout);
                }
                catch (Exception ex)
                {
                    String error = ex.StackTrace;
                    EventManager.AddLog?.Invoke(error, LogsState.Error);
                    return null;
                }
            }
        }

        public Button CancelButtonButton
        {
            get
            {
                try
                {
                    return FindViewById<Button>(Resource.Id.CancelButton);
                }
                catch (Exception ex)
                {
                    String error = ex.StackTrace;
                    EventManager.AddLog?.Invoke(error, LogsState.Error);
                    return null;
                }
            }
        }

        public View PrinorenLogoImageView
        {
            get
            {
                try
                {
                    return FindViewById<View>(Resource.Id.PrinorenLogoImageView);
                }
                catch (Exception ex)
                {
                    String error = ex.StackTrace;
                    EventManager.AddLog?.Invoke(error, LogsState.Error);
                    return null;
                }
            }
        }

        /// <summary>
        /// Each read loads a new Animation instance from the resources.
        /// </summary>
        protected Animation RotateCornerAnimation
        {
            get
            {
                try
                {
                    return AnimationUtils.LoadAnimation(this, Resource.Animation.RotateCornerAnimation);
                }
                catch (Exception ex)
                {
                    String error = ex.StackTrace;
                    EventManager.AddLog?.Invoke(error, LogsState.Error);
                    return null;
                }
            }
        }

        protected ImageView AnimationIcoImageView
        {
            get
            {
                try
                {
                    return FindViewById<ImageView>(Resource.Id.AnimationIconImageView);
                }
                catch (Exception ex)
                {
                    String error = ex.StackTrace;
                    EventManager.AddLog?.Invoke(error, LogsState.Error);
                    return null;
                }
            }
        }

        public TextView VersionText
        {
            get
            {
                try
                {
                    return FindViewById<TextView>(Resource.Id.VersionTextView);
                }
                catch (Exception ex)
                {
                    String error = ex.StackTrace;
                    EventManager.AddLog?.Invoke(error, LogsState.Error);
                    return null;
                }
            }
        }

        public TextView EstablishingConnection
        {
            get
            {
                try
                {
                    return FindViewById<TextView>(Resource.Id.EstablishingConnectionTextView);
                }
                catch (Exception ex)
                {
                    String error = ex.StackTrace;
                    EventManager.AddLog?.Invoke(error, LogsState.Error);
                    return null;
                }
            }
        }
    }
}
