/*
 * Drives the login screen. OnCreate registers the activity with NavigationUi, stops any running
 * TRBO service, inflates the layout, wires the buttons and hands setup to
 * MainController.Instance.Login, which also gets lifecycle calls from OnResume, OnNewIntent and
 * OpenRadio. Every view property looks its view up by id on each access, so views are only found
 * after SetContentView has run in OnCreate. Runtime permissions are requested one group at a time,
 * write then call then audio then the battery step: GetPermission starts the chain and
 * OnRequestPermissionsResult continues it after each answer. The camera answer reaches the QR
 * button through the shared EventManager.CamPermision callback.
 */
using System;
using System.Linq;
using System.Text;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Views;
using Android.Views.Animations;
using Android.Views.InputMethods;
using Android.Widget;
using AndroidBase;
using AndroidX.Core.Content;
using PortSIP;

namespace GartaRo
{
    /// <summary>
    /// SingleTask means that relaunching while an instance exists delivers the intent to
    /// OnNewIntent instead of running OnCreate again. Exported = false keeps other apps from
    /// starting it.
    /// </summary>
    [Activity(LaunchMode = LaunchMode.SingleTask, ScreenOrientation = ScreenOrientation.User, Exported = false, Theme = "@style/MyThemeStart", Icon = "@drawable/ico_android", AllowTaskReparenting = true)]
    public class LoginActivity : BaseActivity, TextView.IOnEditorActionListener
    {
        /// <summary>
        /// Push notification title and body read from the launch extras. ShowNotification consumes
        /// them and resets both to empty.
        /// </summary>
        private string _title;
        private string _body;
        /// <summary>
        /// Bound to the main looper, so the delayed scroll posted from OnCreate runs on the UI
        /// thread.
        /// </summary>
        private Handler mHandler = new Handler(Looper.MainLooper);

        protected override void OnResume()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                base.OnResume();
                // Lets the login controller refresh its state each time the screen comes back to
                // the foreground.
                MainController.Instance.Login.ViewWillAppear();
                // Each resume starts with the password masked, whatever state it was left in.
                PassHide = true;
                SetStatusBarColor();
                SetPassState(PassHide);
                Window.SetBackgroundDrawableResource(MainController.Instance.NightMode ? Resource.Drawable.login_bg : Resource.Drawable.login_bg_light);
            });
        }
     
   
        /// <summary>
        /// The Back key is always reported as handled, so base.OnKeyUp never sees it. In simplified
        /// mode Back therefore does nothing at all; otherwise it goes through OnBackPressed.
        /// </summary>
        public override bool OnKeyUp(Keycode keyCode, KeyEvent e)
        {
            bool res = false;
            TryCatchMethod.ActionTryCatch(() =>
            {
                switch (keyCode)
                {
                    case Keycode.Back:
                        if (!AppData.SimplifiedMode)
                            OnBackPressed();

                        res = true;
                        
                        break;

                }
            });

            // res is set inside the lambda. If the lambda stops before setting it, the key falls
            // through to the base handling.
            if (res) return true;

            return base.OnKeyUp(keyCode, e);
        }


        /// <summary>
        /// The dialog appears only when both title and body are non-empty. Both are cleared
        /// afterwards, so a second call shows nothing.
        /// </summary>
        void ShowNotification()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if(!string.IsNullOrEmpty(_title) && !string.IsNullOrEmpty(_body))
                {
                    MainController.Instance.ShowDialogOk(_body, null, _title);
                }

                
                _title = string.Empty;
                _body = string.Empty;
            });
        }

        /// <summary>
        /// Nothing is stopped while the login controller reports it is connecting. Otherwise, if
        /// the login screen is still NavigationUi's current activity, the TRBO service is stopped
        /// when it is running or in the Connection state. Leaving for another activity changes the
        /// current activity and skips the stop.
        /// </summary>
        protected override void OnStop()
        {

            TryCatchMethod.ActionTryCatch(() =>
            {
                base.OnStop();

                if (MainController.Instance.Login.GetStateConnecting())
                    return;

                if (NavigationUi.Instance.CurrentActivity.GetType().Equals(typeof(LoginActivity)))
                {
                    
                    if (MainController.Instance.ServiceConnect.IsServiceRunning(NavigationUi.Instance.CurrentContext) || MainController.Instance.ServiceConnect.ServiceState == ServiceStateType.Connection)
                    {
                        MainController.Instance.ServiceConnect.StopServiceTRBO();
                    }
                }
            });
        }

        public void ReadInput()
        {
         
        }

        

        /// <summary>
        /// The orientation change is posted through MainThread.Work.
        /// </summary>
        public void OrientationUnlock()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                MainThread.Work(() => RequestedOrientation = ScreenOrientation.User);
            });
        }

        /// <summary>
        /// Locks the screen to the orientation held in AppActivity.Orientation.
        /// </summary>
        public void OrientationFixed()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                MainThread.Work(() => RequestedOrientation = AppActivity.Orientation);
            });
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
        }

        /// <summary>
        /// Current masking state. OnResume resets it to true, and ShowPasswordButton flips it
        /// through SetPassState.
        /// </summary>
        public bool PassHide = true;
        public void SetPassState(bool passHide)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                // The text length is captured first so the cursor can be put back at the end after
                // the input type changes. For example, with "abc" typed cP is 3, and
                // SetSelection(3) places the cursor after the "c".
                int cP = PasswordTextField.Text.Length;
                PassHide = passHide;
                InputTypes state;


                if (PassHide)
                {
                    // Hidden mode needs ClassText together with TextVariationPassword for the
                    // characters to be masked. Visible mode keeps ClassText with NoSuggestions.
                    state = InputTypes.ClassText | InputTypes.TextVariationPassword | InputTypes.TextFlagNoSuggestions;
                    ShowPasswordIco.SetImageResource(Resource.Drawable.pass_hide);
                    
                }
                else
                {
                    state = InputTypes.ClassText | InputTypes.TextFlagNoSuggestions;
                    PasswordTextField.InputType = state;
                    ShowPasswordIco.SetImageResource(Resource.Drawable.pass_show);
                }

                // The field is assigned only when the type differs, so a call that keeps the same
                // state leaves the field untouched.
                if (PasswordTextField.InputType != state)
                    PasswordTextField.InputType = state;


                // The eye button is visible only while the password field has focus and the
                // controller reports that the text changed. Otherwise it is removed from layout.
                ShowPasswordButton.Visibility = PasswordTextField.IsFocused && MainController.Instance.Login.TextChanged ? ViewStates.Visible : ViewStates.Gone;

                if (cP >= 0)
                    PasswordTextField.SetSelection(cP);
            });
        }


        protected override void OnCreate(Bundle savedInstanceState)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                base.OnCreate(savedInstanceState);
                // Extras are present when the activity was launched from a push. The title and
                // body are shown through MainController's dialog before the layout is inflated.
                if (Intent.Extras != null)
                {
                    _title = Intent.Extras.GetString("ExtraPushTitle");
                    _body = Intent.Extras.GetString("ExtraPushBody");

                    ShowNotification();
                }

                Window?.SetSoftInputMode(SoftInput.StateAlwaysHidden);

                // Stores this instance in NavigationUi.Instance.Login, then stops and kills the
                // TRBO service process so login begins without a running connection.
                NavigationUi.Instance.Login = this;
                MainController.Instance.ServiceConnect.StopServiceTRBO();
                MainController.Instance.ServiceConnect.KillProcessTRBO();



                // Every view property depends on this layout, so nothing below may run before it.
                SetContentView(Resource.Layout.login_activity);

                TryCatchMethod.ActionTryCatch(() =>
                {
                    // FocusedByDefault exists only from API 26 (O), hence the version check.
                    if (Build.VERSION.SdkInt >= BuildVersionCodes.O)
                        Login_IPaddresOrHostLabel.FocusedByDefault = true;
                });

                // Tapping the server name clears the login controller's focus before the server
                // list opens on the main thread.
                ServerName.Click += (object? obj, EventArgs e) =>
                {
                    TryCatchMethod.ActionTryCatch(() =>
                    {
                        MainController.Instance.Login.ClearFocus();
                    });

                    MainThread.Work(OpenIpServers);
                };


                // The QR icon is shown only when the device has a camera and Play services
                // reported Success. Otherwise the next arrow is shown, and QRButton opens the
                // server list instead, using the same test at click time.
                if (!AppData.HasCamera || LoadingActivity.PlayServiceStatus != PlayServiceType.Success)
                {
                    QRIco.Visibility = ViewStates.Gone;
                    NextIco.Visibility = ViewStates.Visible;
                }
                else
                {
                    NextIco.Visibility = ViewStates.Gone;
                    QRIco.Visibility = ViewStates.Visible;

                }

         

                ShowPasswordButton.Click += (sender, e) =>
                {
                    SetPassState(!PassHide);
                };


                QRButton.Click += (object? obj, EventArgs e) =>
                {
                    if (!AppData.HasCamera || LoadingActivity.PlayServiceStatus != PlayServiceType.Success)
                    {
                        OpenIpServers();
                    }
                    else
                    {
                        // The callback is reset before any subscription, so repeated taps leave at
                        // most one handler. That handler clears itself on its first call and opens
                        // the scanner only when the permission was granted. When the permission is
                        // already held, the scanner opens at once.
                        EventManager.CamPermision = null;
                        if (!NavigationUi.Instance.GetCameraPermission())
                        {
                            EventManager.CamPermision += (state) =>
                            {
                                EventManager.CamPermision = null;
                                if (state)
                                {
                                    MainThread.Work(OpenQR);
                                }

                            };
                        }
                        else
                            MainThread.Work(OpenQR);
                    }
                };

                PttButtonReceiver.SetDeviceInfo(NavigationUi.Instance.ScreenWidth(this), NavigationUi.Instance.ScreenHeight(this));

                // The saved servers are read before FirstInit, and FirstInit runs before ReadIps
                // and DidAppear.
                MessageParser.Instance.ReadAllServers();
                MainController.Instance.Login.FirstInit();
                

                MainController.Instance.Login.ReadIps();
                MainController.Instance.Login.DidAppear();
                NotificationController.Instance.ClearAll();
                SetStatusBarColor();

                // Starts the permission chain, which OnRequestPermissionsResult continues.
                GetPermission();
                AppActivity.CurrentWindow = null;

                // A long press on the top logo copies DataValues.Instance.TokenValue to the
                // clipboard. The returned task is not awaited.
                TopLogo.LongClick += (sender, e) =>
                {

                    Xamarin.Essentials.Clipboard.SetTextAsync(DataValues.Instance.TokenValue);

                };

                // Waits one second before scrolling, giving the layout time to be measured first.
                mHandler.PostDelayed(ScrollToServelLabel, 1000);

                ReadInput();
            });
        }

     
        /// <summary>
        /// Only in landscape or reverse landscape, scrolls so the bottom edge of VersionIDLabel
        /// sits at the top of the visible area. Other orientations leave the scroll position alone.
        /// </summary>
        private void ScrollToServelLabel()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (AppActivity.Orientation == ScreenOrientation.Landscape || AppActivity.Orientation == ScreenOrientation.ReverseLandscape)
                {
                    Scroll.ScrollTo(0, VersionIDLabel.Bottom);
                }
            });
        }




        /// <summary>
        /// Uses black when asked, otherwise the context colour for the current night mode. It also
        /// re-attaches this activity as the editor action listener of both text fields, so every
        /// caller (OnCreate, OnResume, OnNewIntent) re-registers them. The navigation bar is
        /// updated afterwards, outside the wrapped block.
        /// </summary>
        public void SetStatusBarColor(bool black = false)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                Android.Graphics.Color color;

                if (black)
                {
                    color = Android.Graphics.Color.Black;
                }
                else
                {
                    var contextColor = ContextCompat.GetColor(this, MainController.Instance.NightMode ? Resource.Color.bp_context_color_dark : Resource.Color.bp_context_color);
                    color = new Android.Graphics.Color(contextColor);
                }

                // Window.SetStatusBarColor is available from API 21 (Lollipop).
                if (Build.VERSION.SdkInt >= BuildVersionCodes.Lollipop)
                {
                    Window?.SetStatusBarColor(color);
                }

                SipTextField.SetOnEditorActionListener(this);
                PasswordTextField.SetOnEditorActionListener(this);


            });

            SetNavigationBarColor(black);
        }

        /// <summary>
        /// Colours the navigation bar black or with ColorInfo.NavBarLogin, then applies the day or
        /// night theme that matches MainController's night mode.
        /// </summary>
        public void SetNavigationBarColor(bool black)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (Build.VERSION.SdkInt >= BuildVersionCodes.Lollipop)
                {
                    Window?.SetNavigationBarColor(black ? Android.Graphics.Color.Black : ColorInfo.NavBarLogin);
                }

                this.SetTheme(MainController.Instance.NightMode ? Resource.Style.MyThemeStart_Night : Resource.Style.MyThemeStart_Day);
            });
        }


        /// <summary>
        /// Stops at the first Get*Permission call that returns false, leaving the next step to
        /// OnRequestPermissionsResult. The battery step runs here only when all three calls return
        /// true.
        /// </summary>
        private void GetPermission()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                bool isw = NavigationUi.Instance.GetWritePermission();
                if (!isw)
                    return;

                bool iscall = NavigationUi.Instance.GetCallPermission();
                if (!iscall)
                    return;

                bool isa = NavigationUi.Instance.GetAudioPermission();
                if (!isa)
                    return;

                NavigationUi.Instance.Battery();

            });
        }

        /// <summary>
        /// Any exception from the lookup is logged with its stack trace, and null is returned
        /// instead, so callers of the view properties get null rather than a throw.
        /// </summary>
        private T FindView<T>(int id) where T : View
        {
            try
            {
                return FindViewById<T>(id);
            }
            catch (Exception ex)
            {
                EventManager.AddLog?.Invoke(ex.StackTrace, LogsState.Error);
                return null;
            }
        }

        public ScrollView Scroll => FindView<ScrollView>(Resource.Id.Scroll);

        /// <summary>
        /// Works out which request was answered from the returned permission names, checking the
        /// write, call, audio and camera groups in that order. A write answer moves on to call,
        /// then audio, then battery. A call answer moves on to audio, then battery. An audio answer
        /// goes straight to battery. The first matching group ends the method.
        /// </summary>
        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                base.OnRequestPermissionsResult(requestCode, permissions, grantResults);

                // Android returns empty arrays when a permission request is interrupted, so there
                // is nothing to continue.
                if (permissions.Count() == 0 || grantResults.Count() == 0)
                    return;

                foreach (var item in Permissions.PermissionsWrite)
                {
                    if (permissions.Contains(item))
                    {
                        bool iscall = NavigationUi.Instance.GetCallPermission();
                        if (iscall)
                        {
                            bool isa = NavigationUi.Instance.GetAudioPermission();
                            if (isa)
                            {
                                NavigationUi.Instance.Battery();
                            }
                        }
                        return;
                    }

                }

                foreach (var item in Permissions.PermissionsCall)
                {
                    if (permissions.Contains(item))
                    {
                        bool isa = NavigationUi.Instance.GetAudioPermission();
                        if (isa)
                        {
                            NavigationUi.Instance.Battery();
                        }
                        return;
                    }
                }

                foreach (var item in Permissions.PermissionsAudio)
                {
                    if (permissions.Contains(item))
                    {
                        NavigationUi.Instance.Battery();

                       
                        return;
                    }
                }

                foreach (var item in Permissions.PermissionsCamera)
                {
                    if (permissions.Contains(item))
                    {
                        // Only the first grant result is passed on, as a bool, to the QR button's
                        // pending callback.
                        EventManager.CamPermision?.Invoke(grantResults[0] == Permission.Granted);


                        break;
                    }
                }

            });
        }

        /// <summary>
        /// With SingleTask, reopening the screen arrives here instead of OnCreate. The controller
        /// and bar colours are refreshed, but the push extras are not read again.
        /// </summary>
        protected override void OnNewIntent(Intent intent)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                base.OnNewIntent(intent);
                MainController.Instance.Login.DidAppear();
                MainController.Instance.Login.ReadIps();

                SetStatusBarColor();
                AppActivity.CurrentWindow = null;
            });
        }

        public ImageView AnimationIcoImageView => FindView<ImageView>(Resource.Id.animation_icoImageView);
        public FrameLayout BlackBgView => FindView<FrameLayout>(Resource.Id.black_bg_view);
        public ImageView LoadingView => FindView<ImageView>(Resource.Id.loading_view);



        public ImageView EncryptConnectionIco => FindView<ImageView>(Resource.Id.encrypt_connection_ico);
        public View EncryptConnectionView => FindView<View>(Resource.Id.encrypt_connection_view);
        public TextView EncryptConnectionLabel => FindView<TextView>(Resource.Id.encrypt_connection_label);
        public TextView EstablishingConnectionLabel => FindView<TextView>(Resource.Id.establishing_connection_label);



        /// <summary>
        /// Opens the QR scanner as a new document and passes "LoginActivity" as the PrewWindow
        /// extra. The new screen slides in from the right while this one holds.
        /// </summary>
        public void OpenQR()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                Intent i = new Intent(this.ApplicationContext, typeof(ActivityQR));
                i.SetFlags(ActivityFlags.NewDocument);

                i.PutExtra("PrewWindow", typeof(LoginActivity).Name);

                this.StartActivity(i);
                this.OverridePendingTransition(Resource.Animation.pull_in_right, Resource.Animation.hold);
            });
        }
        /// <summary>
        /// The entered login and password are saved before leaving, so they are not lost when the
        /// server list opens.
        /// </summary>
        public void OpenIpServers()
        {


            TryCatchMethod.ActionTryCatch(() =>
            {
                MainController.Instance.Login.SaveLoginPassword();

                Intent i = new Intent(this.ApplicationContext, typeof(IpServersActivity));
                i.SetFlags(ActivityFlags.NewDocument);
                this.StartActivity(i);
                this.OverridePendingTransition(Resource.Animation.pull_in_right, Resource.Animation.hold);
            });
        }


        /// <summary>
        /// Clears AppActivity.CurrentWindow, sets DisableEndEvent and notifies the controller
        /// before starting the main screen. It then finishes this activity, so Back from the main
        /// screen does not return to the login form.
        /// </summary>
        public void OpenRadio()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                AppActivity.CurrentWindow = null;
                Intent i = new Intent(this.ApplicationContext, typeof(AppActivity));
                i.SetFlags(ActivityFlags.NewDocument);
                DisableEndEvent = true;
                MainController.Instance.Login.ViewDidDisappear();

                this.StartActivity(i);
                this.OverridePendingTransition(Resource.Animation.pull_in_right, Resource.Animation.hold);
                this.Finish();
            });
        }




        public ImageView NextIco => FindView<ImageView>(Resource.Id.next_ico);

        public RelativeLayout PassLayout => FindView<RelativeLayout>(Resource.Id.pass_layout);
        public ImageView QRIco => FindView<ImageView>(Resource.Id.QR_ico);


        public ImageView ShowPasswordIco => FindView<ImageView>(Resource.Id.ShowPasswordIco);

        public Button ConnectButButton => FindView<Button>(Resource.Id.ConnectButButton);


        public RelativeLayout SettingsEmptyButton => FindView<RelativeLayout>(Resource.Id.settingsEmptyButton);
        public View Focus => FindView<View>(Resource.Id.Focus);

        public Button SettingsButton => FindView<Button>(Resource.Id.settingsButton);
        public TextView VersionIDLabel => FindView<TextView>(Resource.Id.VersionIDLabel);
        public Google.Android.Material.TextField.TextInputEditText PasswordTextField => FindView<Google.Android.Material.TextField.TextInputEditText>(Resource.Id.PasswordTextField);
        public View PrinorenLogoImageView => FindView<View>(Resource.Id.PrinorenLogoImageView);
        public TextView Login_IPaddresOrHostLabel => FindView<TextView>(Resource.Id.Login_IPaddresOrHostLabel);
        public Button CancelButtonButton => FindView<Button>(Resource.Id.CancelButtonButton);

        public LinearLayout QRButton => FindView<LinearLayout>(Resource.Id.QR_Button);

        public LinearLayout ShowPasswordButton => FindView<LinearLayout>(Resource.Id.ShowPasswordButton);
        
        public RelativeLayout ServerNameButton => FindView<RelativeLayout>(Resource.Id.ServerName_Button);
        public TextView ServerName => FindView<TextView>(Resource.Id.ServerName_);
        public ImageView TopLogo => FindView<ImageView>(Resource.Id.TopLogo);
        public TextView Login_SIPIdLabel => FindView<TextView>(Resource.Id.Login_SIPIdLabel);
        public TextView Login_PasswordLabel => FindView<TextView>(Resource.Id.Login_PasswordLabel);

        public Google.Android.Material.TextField.TextInputEditText SipTextField => FindView<Google.Android.Material.TextField.TextInputEditText>(Resource.Id.IpAddress_Radio);




        /// <summary>
        /// Next, Done and Go all save the login and password, and the password field also drops its
        /// focus. Returning false leaves the event unconsumed, so the system still performs its
        /// default action.
        /// </summary>
        public bool OnEditorAction(TextView v, [GeneratedEnum] ImeAction actionId, KeyEvent e)
        {
           
            if (actionId == ImeAction.Next || actionId == ImeAction.Done || actionId == ImeAction.Go)
            {

                MainController.Instance.Login.SaveLoginPassword();

                if (PasswordTextField.Id == v.Id)
                {
                    PasswordTextField.ClearFocus();
                }

            }

            return false;
        }


        /// <summary>
        /// Shows the soft keyboard for pView when it gains focus, and hides it when focus is lost.
        /// </summary>
        public void EventFocusChange(object sender, View.FocusChangeEventArgs e, View pView)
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
        /// From API 16 (JellyBean), FinishAffinity closes this activity and the activities below it
        /// in the task that share its affinity. Older versions finish only this activity.
        /// </summary>
        public override void OnBackPressed()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (Build.VERSION.SdkInt >= BuildVersionCodes.JellyBean)
                {
                    this.FinishAffinity();
                }
                else
                {
                    this.Finish();
                }
            });
        }

        protected override void OnStart()
        {
            base.OnStart();

        }
    
    }




}
