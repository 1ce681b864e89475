/*
 * Runs the login screen: a SIP id field and a password field with a show/hide toggle, a server
 * picker, a QR entry point, a new-user button and a long-press on the logo that copies a token.
 * Lifecycle callbacks forward to MainController.Instance.Login and register this activity with
 * NavigationUi. Nearly every body runs inside TryCatchMethod.ActionTryCatch. Runtime permissions
 * are requested as a chain (write, then call, then audio, then Battery), which
 * OnRequestPermissionsResult resumes as each answer arrives. The camera answer reaches
 * QRButtonClick through the one-shot EventManager.CamPermision callback. Views are never cached:
 * each view property looks the view up again on every read.
 */
using System;
using Android.App;
using Android.OS;
using Android.Content;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using System.Timers;
using Android.Views.Animations;

using Android.Runtime;
using Android.Content.PM;
using Android.Text;
using Android.Content.Res;
using Xamarin.Essentials;
using System.Linq;
using AndroidBase;

namespace GartaRo
{
    /// <summary>
    /// With SingleTask, a relaunch of an existing instance arrives through OnNewIntent rather than
    /// OnCreate. Exported = false keeps the activity from being started by other apps. The screen
    /// is locked to portrait.
    /// </summary>
    [Activity(Icon = "@drawable/icoapp_sos", AllowTaskReparenting = true, ScreenOrientation = ScreenOrientation.Portrait, LaunchMode = LaunchMode.SingleTask, Theme = "@style/MyThemeStart", Exported = false)]
    public class LoginActivity : BaseActivity, TextView.IOnEditorActionListener
    {
        /// <summary>
        /// Masks the password again on every resume, so a password revealed before leaving the
        /// screen is hidden when the user returns.
        /// </summary>
        protected override void OnResume()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                // base.OnResume runs first, before the controller is told the view will appear.
                base.OnResume();
                MainController.Instance.Login.ViewWillAppear();
                // SetPassState assigns PassHide itself as well, so this line only matters if
                // SetPassState throws before its own assignment.
                PassHide = true;
                SetStatusBarColor();
                SetPassState(PassHide);
            });
        }
        /// <summary>
        /// The login controller's GetStateConnecting is called each time the screen stops being
        /// visible, after the base class has handled the stop.
        /// </summary>
        protected override void OnStop()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                base.OnStop();
                MainController.Instance.Login.GetStateConnecting();
            });
        }
        /// <summary>
        /// Switches the password field between masked and plain text without losing the caret
        /// position. The icon shows the action a tap would perform: while hidden it shows
        /// ico_password_show. The toggle button is visible only while the password field has focus
        /// and the controller's TextChanged is true. Example: with "abc" typed, length is 3, and
        /// after the type change the caret is put back at index 3.
        /// </summary>
        public void SetPassState(bool passHide)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                // The length is read before the input type changes, so the caret can be restored
                // to the end of the existing text afterwards.
                int length = PasswordTextField.Text.Length;
                PassHide = passHide;
                InputTypes type = 0;
                if (PassHide)
                {
                    // ClassText is needed alongside TextVariationPassword for masking to apply;
                    // the visible branch keeps ClassText with NoSuggestions, so the revealed text
                    // is never offered to the suggestion strip.
                    type = InputTypes.TextVariationPassword | InputTypes.TextFlagNoSuggestions | InputTypes.ClassText;
                    ShowPasswordIco.SetImageResource(Resource.Drawable.ico_password_show);
                }
                else
                {
                    type = InputTypes.TextFlagNoSuggestions | InputTypes.ClassText;
                    ShowPasswordIco.SetImageResource(Resource.Drawable.ico_password_hide);
                }
                ShowPasswordButton.Visibility = PasswordTextField.IsFocused && MainController.Instance.Login.TextChanged ? ViewStates.Visible : ViewStates.Gone;
                // The InputType is assigned only when it differs, which avoids reapplying the same
                // type on every resume.
                if (PasswordTextField.InputType != type)
                {
                    PasswordTextField.InputType = type;
                }
                if (length >= 0)
                {
                    // Keeps the caret after the last character once the input type has been
                    // changed.
                    PasswordTextField.SetSelection(length);
                }
            });
        }
        /// <summary>
        /// The controller's ViewDidDisappear runs on every destroy. The service is stopped only
        /// when AppTasksCount is 0 at that moment.
        /// </summary>
        protected override void OnDestroy()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                base.OnDestroy();
                MainController.Instance.Login.ViewDidDisappear();
                if (AppTasksCount == 0)
                {
                    MainController.Instance.StopService();
                }
            });
        }
        /// <summary>
        /// The order of steps matters. The push-notification intent and the NavigationUi.Login
        /// registration happen first. SetContentView must come before any view property is read,
        /// because the properties call FindViewById and would return null before the layout exists.
        /// Click handlers are then wired, servers are read, and the controller is initialised
        /// before permissions are requested.
        /// </summary>
        protected override void OnCreate(Bundle savedInstanceState)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                base.OnCreate(savedInstanceState);
                NavigationUi.Instance.SetPushNotification(this.Intent, true);
                // Keeps the soft keyboard closed when the screen first opens, even though a text
                // field may receive focus.
                Window.SetSoftInputMode(SoftInput.StateAlwaysHidden);
                NavigationUi.Instance.Login = this;
                SetContentView(Resource.Layout.Login);
                // On devices without a camera the QR icon is swapped for ico_qra, and
                // QRButtonClick then opens the server list instead of the scanner.
                if (!AppData.HasCamera)
                {
                    QRIco.SetImageResource(Resource.Drawable.ico_qra);
                }
                // Tapping the server name first clears focus in the controller, then posts
                // OpenIpServers to the main thread. The error wrapper covers only the focus step.
                ServerName.Click += (object obj, EventArgs e) =>
                {
                    TryCatchMethod.ActionTryCatch(() => { MainController.Instance.Login.ClearFocus(); });
                    AndroidBase.MainThread.Work(OpenIpServers);
                };
                QRButton.Click += (object obj, EventArgs e) =>
                {
                    QRButtonClick();
                };
                TopLogo.LongClick += (object e, Android.Views.View.LongClickEventArgs s) =>
                {
                    TopLogoLongClick();
                };
                ShowPasswordButton.Click += (object sender, EventArgs e) =>
                {
                    SetPassState(!PassHide);
                };
                NewUserButton.Click += (object e, EventArgs s) =>
                {
                    NewUserClick();
                };
                // The server list is read before the controller's FirstInit and DidAppear calls
                // run.
                MessageParser.Instance.ReadAllServers();
                MainController.Instance.Login.FirstInit();
                MainController.Instance.Login.DidAppear();
                NotificationController.Instance.ClearAll();
                SetStatusBarColor();
                // Starts the permission chain last, once the layout and the controller are ready.
                GetPermission();
            });
        }
        /// <summary>
        /// Opens RegisterManual with ExtraEmailPhone set to false and finishes this activity, so
        /// the login screen is not left underneath in the back stack.
        /// </summary>
        private void NewUserClick()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                var nextScreen = new Intent(Application.Context, typeof(RegisterManual));
                nextScreen.SetFlags(ActivityFlags.ClearWhenTaskReset);
                nextScreen.PutExtra("ExtraEmailPhone", false);
                this.StartActivity(nextScreen);
                OverridePendingTransition(Resource.Animation.fadein, Resource.Animation.fadeout);
                this.Finish();
            });
        }
        /// <summary>
        /// There are three outcomes. With no camera, the server list opens. With camera permission
        /// already granted, the scanner opens at once. Otherwise a callback waits for the
        /// permission result, and the scanner opens only if permission is granted.
        /// </summary>
        private void QRButtonClick()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (!AppData.HasCamera)
                {
                    OpenIpServers();
                    return;
                }
                // Any earlier subscriber is dropped first, so repeated taps never stack handlers.
                // The handler also clears the event itself, so it runs at most once per request.
                EventManager.CamPermision = null;
                if (!NavigationUi.Instance.GetCameraPermission())
                {
                    EventManager.CamPermision += (state) =>
                    {
                        EventManager.CamPermision = null;
                        if (state)
                        {
                            AndroidBase.MainThread.Work(OpenQR);
                        }
                    };
                    return;
                }
                // This is reached only when GetCameraPermission returned true.
                AndroidBase.MainThread.Work(OpenQR);
            });
        }
        /// <summary>
        /// Copies DataValues.Instance.TokenValue to the clipboard. The task returned by
        /// SetTextAsync is not awaited, so the handler returns at once.
        /// </summary>
        private void TopLogoLongClick()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                Clipboard.SetTextAsync(DataValues.Instance.TokenValue);
            });
        }
        /// <summary>
        /// Colors the status bar of NavigationUi.Instance.CurrentActivity, which need not be this
        /// activity, and the navigation bar of this window. The black flag picks MainBackground,
        /// and the default picks AppBasedarkRed. It also reattaches this activity as the
        /// editor-action listener on both text fields. Because it is called from OnCreate, OnResume
        /// and OnNewIntent, each call replaces the previous listener.
        /// </summary>
        public void SetStatusBarColor(bool black = false)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                // The bar-color API exists from SDK level 21, so older devices keep their default
                // colors.
                if ((int)Android.OS.Build.VERSION.SdkInt >= 21)
                {
                    NavigationUi.Instance.CurrentActivity.Window.SetStatusBarColor(black ? ColorInfo.MainBackground : ColorInfo.AppBasedarkRed);
                }
                SipTextField.SetOnEditorActionListener(this);
                PasswordTextField.SetOnEditorActionListener(this);
                SetNavigationBarColor(black);
            });
        }
        public void SetNavigationBarColor(bool black)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if ((int)Android.OS.Build.VERSION.SdkInt >= 21)
                {
                    this.Window.SetNavigationBarColor(black ? ColorInfo.MainBackground : ColorInfo.AppBasedarkRed);
                }
            });
        }
        /// <summary>
        /// Each Get...Permission check returns early when it reports false, so later steps wait
        /// until OnRequestPermissionsResult continues the chain. Battery is reached here only when
        /// write, call and audio all return true.
        /// </summary>
        private void GetPermission()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (!NavigationUi.Instance.GetWritePermission())
                {
                    return;
                }
                if (!NavigationUi.Instance.GetCallPermission())
                {
                    return;
                }
                if (!NavigationUi.Instance.GetAudioPermission())
                {
                    return;
                }
                NavigationUi.Instance.Battery();
            });
        }
        /// <summary>
        /// Continues the chain started by GetPermission and routes the camera result to the
        /// CamPermision callback. Each group is matched by checking whether any of its permission
        /// names appear in the answered request.
        /// </summary>
        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                // The base handler is called only on SDK level 23 and above, the level at which
                // runtime permission requests exist.
                if ((int)Android.OS.Build.VERSION.SdkInt >= 23)
                {
                    base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
                }
                // An interrupted request can arrive with empty arrays. Nothing is done in that
                // case, and the chain stays where it stopped.
                if (permissions.Count() == 0 || grantResults.Count() == 0)
                {
                    return;
                }
                // Each group runs in its own error wrapper, so an exception in the write check
                // does not skip the call check.
                TryCatchMethod.ActionTryCatch(() =>
                {
                    foreach (string item in AndroidBase.Permissions.PermissionsWrite)
                    {
                        if (permissions.Contains(item))
                        {
                            // The && evaluates left to right, so GetAudioPermission runs only when
                            // GetCallPermission returned true. Battery follows only when both
                            // return true.
                            if (NavigationUi.Instance.GetCallPermission()
                             && NavigationUi.Instance.GetAudioPermission())
                            {
                                NavigationUi.Instance.Battery();
                            }
                            // The loop stops at the first matching name, so one answer triggers
                            // the step at most once per group.
                            break;
                        }
                    }
                });
                TryCatchMethod.ActionTryCatch(() =>
                {
                    foreach (string item in AndroidBase.Permissions.PermissionsCall)
                    {
                        if (permissions.Contains(item))
                        {
                            if (NavigationUi.Instance.GetAudioPermission())
                            {
                                NavigationUi.Instance.Battery();
                            }
                            break;
                        }
                    }
                });

                // Battery is called whenever an audio permission was part of the request, whatever
                // the grant result was. The method then returns before the camera check.
                foreach (string item in AndroidBase.Permissions.PermissionsAudio)
                {
                    if (permissions.Contains(item))
                    {
                        NavigationUi.Instance.Battery();
                        return;
                    }
                }
                // Only grantResults[0] is read, so the camera outcome is taken from the first
                // permission in the request. The null-conditional call does nothing when no QR
                // request is waiting.
                foreach (string item in AndroidBase.Permissions.PermissionsCamera)
                {
                    if (permissions.Contains(item))
                    {
                        EventManager.CamPermision?.Invoke(grantResults[0] == Permission.Granted);
                        return;
                    }
                }
            });
        }
        /// <summary>
        /// Because the launch mode is SingleTask, a relaunch lands here. The controller is
        /// refreshed and the IP list is reread without recreating the views.
        /// </summary>
        protected override void OnNewIntent(Intent intent)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                base.OnNewIntent(intent);
                MainController.Instance.Login.DidAppear();
                MainController.Instance.Login.ReadIps();
                SetStatusBarColor();
            });
        }
        /// <summary>
        /// Starts ActivityQR with the name "LoginActivity" in the PrewWindow extra. This activity
        /// is not finished, so it stays in the back stack.
        /// </summary>
        public void OpenQR()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                var nextScreen = new Intent(Application.Context, typeof(ActivityQR));
                nextScreen.SetFlags(ActivityFlags.ClearWhenTaskReset);
                nextScreen.PutExtra("PrewWindow", typeof(LoginActivity).Name);
                this.StartActivity(nextScreen);
                OverridePendingTransition(Resource.Animation.fadein, Resource.Animation.fadeout);
            });
        }
        /// <summary>
        /// The typed login and password are saved before leaving, so values entered so far are
        /// stored before the server list opens.
        /// </summary>
        public void OpenIpServers()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                MainController.Instance.Login.SaveLoginPassword();
                var nextScreen = new Intent(Application.Context, typeof(IpServersActivity));
                nextScreen.SetFlags(ActivityFlags.ClearWhenTaskReset);
                this.StartActivity(nextScreen);
                OverridePendingTransition(Resource.Animation.fadein, Resource.Animation.fadeout);
            });
        }
        /// <summary>
        /// Moves to MainActivity with NewTask and ClearTop. DisableEndEvent is set before the
        /// controller's ViewDidDisappear call and before Finish, so it is already in effect during
        /// this activity's shutdown callbacks.
        /// </summary>
        public void OpenRadio()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                var nextScreen = new Intent(Application.Context, typeof(MainActivity));
                nextScreen.AddFlags(ActivityFlags.NewTask | ActivityFlags.ClearTop | ActivityFlags.ClearWhenTaskReset);
                DisableEndEvent = true;
                MainController.Instance.Login.ViewDidDisappear();
                this.StartActivity(nextScreen);
                OverridePendingTransition(Resource.Animation.fadein, Resource.Animation.fadeout);
                this.Finish();
            });
        }
        /// <summary>
        /// Opens the keyboard for pView when it gains focus and hides it when focus is lost. It is
        /// a handler with an extra view argument and is not subscribed within this class.
        /// </summary>
        public void EventFocusChange(object sender, Android.Views.View.FocusChangeEventArgs e, Android.Views.View pView)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (e.HasFocus)
                {
                    ShowKeyboard(pView);
                }
                else
                {
                    HideInput(pView);
                }
            });
        }

        /// <summary>
        /// From SDK level 16, FinishAffinity closes this activity and the activities beneath it in
        /// the task that share its affinity. Older devices only finish this activity.
        /// </summary>
        public override void OnBackPressed()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if ((int)Android.OS.Build.VERSION.SdkInt >= 16)
                {
                    this.FinishAffinity();
                    return;
                }
                this.Finish();
            });
        }
        /// <summary>
        /// On Done, Next or Go from either field, the login and password are saved. Focus is
        /// cleared only when the event came from the password field, matched by view Id. Returning
        /// false lets the system still apply its default handling for the action, such as moving
        /// focus on Next.
        /// </summary>
        public bool OnEditorAction(TextView v, [GeneratedEnum] Android.Views.InputMethods.ImeAction actionId, Android.Views.KeyEvent e)
        {
            if (actionId == Android.Views.InputMethods.ImeAction.Done
                || actionId == Android.Views.InputMethods.ImeAction.Next
                || actionId == Android.Views.InputMethods.ImeAction.Go)
            {
                MainController.Instance.Login.SaveLoginPassword();
                if (this.PasswordTextField.Id == v.Id)
                {
                    this.PasswordTextField.ClearFocus();
                }
            }
            return false;
        }

        #region Views
        /// <summary>
        /// Each view property calls FindViewById on every read and caches nothing. It returns null
        /// before SetContentView or when the lookup throws, and in that case logs only the stack
        /// trace through EventManager.AddLog.
        /// </summary>
        public Android.Widget.Button ConnectButButton
        {
            get
            {
                try
                {
                    return FindViewById<Android.Widget.Button>(Resource.Id.ConnectButButton);
                }
                catch (Exception ex)
                {
                    var exc = ex.StackTrace;
                    EventManager.AddLog?.Invoke(exc, LogsState.Error);
                    return null;
                }
            }
        }

        public Android.Widget.TextView VersionIDLabel
        {
            get
            {
                try
                {
                    return FindViewById<Android.Widget.TextView>(Resource.Id.VersionIDLabel);
                }
                catch (Exception ex)
                {
                    var exc = ex.StackTrace;
                    EventManager.AddLog?.Invoke(exc, LogsState.Error);
                    return null;
                }
            }
        }

        public Android.Views.View PrinorenLogoImageView
        {
            get
            {
                try
                {
                    return FindViewById<Android.Views.View>(Resource.Id.PrinorenLogoImageView);
                }
                catch (Exception ex)
                {
                    var exc = ex.StackTrace;
                    EventManager.AddLog?.Invoke(exc, LogsState.Error);
                    return null;
                }
            }
        }

        public Android.Widget.Button CancelButtonButton
        {
            get
            {
                try
                {
                    return FindViewById<Android.Widget.Button>(Resource.Id.CancelButtonButton);
                }
                catch (Exception ex)
                {
                    var exc = ex.StackTrace;
                    EventManager.AddLog?.Invoke(exc, LogsState.Error);
                    return null;
                }
            }
        }

        /// <summary>
        /// Every read loads a new Animation instance from the rotate resource, so callers that need
        /// the same instance must keep the returned value.
        /// </summary>
        public Animation RotateCornerAnimation
        {
            get
            {
                try
                {
                    return AnimationUtils.LoadAnimation(this, Resource.Animation.rotate);
                }
                catch (Exception ex)
                {
                    var exc = ex.StackTrace;
                    EventManager.AddLog?.Invoke(exc, LogsState.Error);
                    return null;
                }
            }
        }

        public Android.Widget.ImageView AnimationIcoImageView
        {
            get
            {
                try
                {
                    return FindViewById<Android.Widget.ImageView>(Resource.Id.AnimationIcoImageView);
                }
                catch (Exception ex)
                {
                    var exc = ex.StackTrace;
                    EventManager.AddLog?.Invoke(exc, LogsState.Error);
                    return null;
                }
            }
        }

        public Android.Widget.FrameLayout BlackBgView
        {
            get
            {
                try
                {
                    return FindViewById<Android.Widget.FrameLayout>(Resource.Id.BlackBgView);
                }
                catch (Exception ex)
                {
                    var exc = ex.StackTrace;
                    EventManager.AddLog?.Invoke(exc, LogsState.Error);
                    return null;
                }
            }
        }

        public Android.Widget.ImageView LoadingView
        {
            get
            {
                try
                {
                    return FindViewById<Android.Widget.ImageView>(Resource.Id.LoadingView);
                }
                catch (Exception ex)
                {
                    var exc = ex.StackTrace;
                    EventManager.AddLog?.Invoke(exc, LogsState.Error);
                    return null;
                }
            }
        }

        public Android.Widget.TextView EstablishingConnectionLabel
        {
            get
            {
                try
                {
                    return FindViewById<Android.Widget.TextView>(Resource.Id.EstablishingConnectionLabel);
                }
                catch (Exception ex)
                {
                    var exc = ex.StackTrace;
                    EventManager.AddLog?.Invoke(exc, LogsState.Error);
                    return null;
                }
            }
        }

        public Android.Widget.TextView Login_IPaddresOrHostLabel
        {
            get
            {
                try
                {
                    return FindViewById<Android.Widget.TextView>(Resource.Id.Login_IPaddresOrHostLabel);
                }
                catch (Exception ex)
                {
                    var exc = ex.StackTrace;
                    EventManager.AddLog?.Invoke(exc, LogsState.Error);
                    return null;
                }
            }
        }

        public Android.Widget.ImageView QRIco
        {
            get
            {
                try
                {
                    return FindViewById<Android.Widget.ImageView>(Resource.Id.QRIco);
                }
                catch (Exception ex)
                {
                    var exc = ex.StackTrace;
                    EventManager.AddLog?.Invoke(exc, LogsState.Error);
                    return null;
                }
            }
        }

        public Android.Widget.LinearLayout QRButton
        {
            get
            {
                try
                {
                    return FindViewById<Android.Widget.LinearLayout>(Resource.Id.QRButton);
                }
                catch (Exception ex)
                {
                    var exc = ex.StackTrace;
                    EventManager.AddLog?.Invoke(exc, LogsState.Error);
                    return null;
                }
            }
        }

        public Android.Widget.RelativeLayout ServerNameButton
        {
            get
            {
                try
                {
                    return FindViewById<Android.Widget.RelativeLayout>(Resource.Id.ServerNameButton);
                }
                catch (Exception ex)
                {
                    var exc = ex.StackTrace;
                    EventManager.AddLog?.Invoke(exc, LogsState.Error);
                    return null;
                }
            }
        }

        public Android.Widget.TextView ServerName
        {
            get
            {
                try
                {
                    return FindViewById<Android.Widget.TextView>(Resource.Id.ServerName);
                }
                catch (Exception ex)
                {
                    var exc = ex.StackTrace;
                    EventManager.AddLog?.Invoke(exc, LogsState.Error);
                    return null;
                }
            }
        }

        public Android.Widget.Button NewSignIn
        {
            get
            {
                try
                {
                    return FindViewById<Android.Widget.Button>(Resource.Id.NewSignIn);
                }
                catch (Exception ex)
                {
                    var exc = ex.StackTrace;
                    EventManager.AddLog?.Invoke(exc, LogsState.Error);
                    return null;
                }
            }
        }

        public Android.Widget.RelativeLayout PassLayout
        {
            get
            {
                try
                {
                    return FindViewById<Android.Widget.RelativeLayout>(Resource.Id.PassLayout);
                }
                catch (Exception ex)
                {
                    var exc = ex.StackTrace;
                    EventManager.AddLog?.Invoke(exc, LogsState.Error);
                    return null;
                }
            }
        }

        public Android.Widget.LinearLayout ShowPasswordButton
        {
            get
            {
                try
                {
                    return FindViewById<Android.Widget.LinearLayout>(Resource.Id.ShowPasswordButton);
                }
                catch (Exception ex)
                {
                    var exc = ex.StackTrace;
                    EventManager.AddLog?.Invoke(exc, LogsState.Error);
                    return null;
                }
            }
        }

        public Android.Widget.Button NewUserButton
        {
            get
            {
                try
                {
                    return FindViewById<Android.Widget.Button>(Resource.Id.NewUserButton);
                }
                catch (Exception ex)
                {
                    var exc = ex.StackTrace;
                    EventManager.AddLog?.Invoke(exc, LogsState.Error);
                    return null;
                }
            }
        }

        public Android.Widget.ImageView TopLogo
        {
            get
            {
                try
                {
                    return FindViewById<Android.Widget.ImageView>(Resource.Id.TopLogo);
                }
                catch (Exception ex)
                {
                    var exc = ex.StackTrace;
                    EventManager.AddLog?.Invoke(exc, LogsState.Error);
                    return null;
                }
            }
        }

        public Android.Widget.TextView Login_OR
        {
            get
            {
                try
                {
                    return FindViewById<Android.Widget.TextView>(Resource.Id.Login_OR);
                }
                catch (Exception ex)
                {
                    var exc = ex.StackTrace;
                    EventManager.AddLog?.Invoke(exc, LogsState.Error);
                    return null;
                }
            }
        }

        public Android.Widget.TextView Login_SignIn
        {
            get
            {
                try
                {
                    return FindViewById<Android.Widget.TextView>(Resource.Id.Login_SignIn);
                }
                catch (Exception ex)
                {
                    var exc = ex.StackTrace;
                    EventManager.AddLog?.Invoke(exc, LogsState.Error);
                    return null;
                }
            }
        }

        public Android.Widget.TextView Login_SIPIdLabel
        {
            get
            {
                try
                {
                    return FindViewById<Android.Widget.TextView>(Resource.Id.Login_SIPIdLabel);
                }
                catch (Exception ex)
                {
                    var exc = ex.StackTrace;
                    EventManager.AddLog?.Invoke(exc, LogsState.Error);
                    return null;
                }
            }
        }

        public Android.Widget.TextView Login_PasswordLabel
        {
            get
            {
                try
                {
                    return FindViewById<Android.Widget.TextView>(Resource.Id.Login_PasswordLabel);
                }
                catch (Exception ex)
                {
                    var exc = ex.StackTrace;
                    EventManager.AddLog?.Invoke(exc, LogsState.Error);
                    return null;
                }
            }
        }

        public Google.Android.Material.TextField.TextInputEditText SipTextField
        {
            get
            {
                try
                {
                    return FindViewById<Google.Android.Material.TextField.TextInputEditText>(Resource.Id.SipTextField);
                }
                catch (Exception ex)
                {
                    var exc = ex.StackTrace;
                    EventManager.AddLog?.Invoke(exc, LogsState.Error);
                    return null;
                }
            }
        }

        /// <summary>
        /// This is an untyped lookup, returned as a plain View.
        /// </summary>
        public Android.Views.View Focus
        {
            get
            {
                try
                {
                    return FindViewById(Resource.Id.Focus);
                }
                catch (Exception ex)
                {
                    var exc = ex.StackTrace;
                    EventManager.AddLog?.Invoke(exc, LogsState.Error);
                    return null;
                }
            }
        }

        public Android.Widget.ImageView ShowPasswordIco
        {
            get
            {
                try
                {
                    return FindViewById<Android.Widget.ImageView>(Resource.Id.ShowPasswordIco);
                }
                catch (Exception ex)
                {
                    var exc = ex.StackTrace;
                    EventManager.AddLog?.Invoke(exc, LogsState.Error);
                    return null;
                }
            }
        }

        /// <summary>
        /// SetPassState reads this property several times, and each read is a separate lookup.
        /// </summary>
        public Google.Android.Material.TextField.TextInputEditText PasswordTextField
        {
            get
            {
                try
                {
                    return FindViewById<Google.Android.Material.TextField.TextInputEditText>(Resource.Id.PasswordTextField);
                }
                catch (Exception ex)
                {
                    var exc = ex.StackTrace;
                    EventManager.AddLog?.Invoke(exc, LogsState.Error);
                    return null;
                }
            }
        }

        public Android.Widget.ImageView EncryptConnectionIco
        {
            get
            {
                try
                {
                    return FindViewById<Android.Widget.ImageView>(Resource.Id.EncryptConnectionIco);
                }
                catch (Exception ex)
                {
                    var exc = ex.StackTrace;
                    EventManager.AddLog?.Invoke(exc, LogsState.Error);
                    return null;
                }
            }
        }

        public Android.Views.View EncryptConnectionView
        {
            get
            {
                try
                {
                    return FindViewById<Android.Views.View>(Resource.Id.EncryptConnectionView);
                }
                catch (Exception ex)
                {
                    var exc = ex.StackTrace;
                    EventManager.AddLog?.Invoke(exc, LogsState.Error);
                    return null;
                }
            }
        }

        /// <summary>
        /// Like the other view properties, this returns null if the lookup throws, and the stack
        /// trace is logged as an error.
        /// </summary>
        public Android.Widget.TextView EncryptConnectionLabel
        {
            get
            {
                try
                {
                    return FindViewById<Android.Widget.TextView>(Resource.Id.EncryptConnectionLabel);
                }
                catch (Exception ex)
                {
                    var exc = ex.StackTrace;
                    EventManager.AddLog?.Invoke(exc, LogsState.Error);
                    return null;
                }
            }
        }
        #endregion
    }
}
