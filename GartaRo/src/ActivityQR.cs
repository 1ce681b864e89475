/*
 * Runs a camera screen that reads a QR code and hands its text to MainController.ReadValuesQR.
 * OnCreateView reads intent extras to learn which screen to return to and an optional profile
 * name. OnCreate builds a QR-only barcode detector and a back-camera source, then registers this
 * activity as both the surface callback and the detector's processor. The camera starts only once
 * the preview surface exists, and it stops on pause, on surface loss and when going back. The
 * first detection is handled on the main thread: success saves addresses and returns to the
 * previous screen, while failure shows a dialog whose OK button re-arms scanning.
 */
using System;
using AndroidX.AppCompat.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using Android.Gms.Vision;
using Android.Gms.Vision.Barcodes;
using Android.Util;
using Android.Graphics;
using Android.Content.PM;
using Android.Content;
using XamarinEssentials = Xamarin.Essentials;
using AndroidX.Core.Content;
using Android.App;
using Android.Runtime;

namespace GartaRo
{
    [Activity(ScreenOrientation = ScreenOrientation.User,
        LaunchMode = LaunchMode.SingleTask,
        Theme = "@style/MyThemeStart",
        Icon = "@drawable/ico_android",
        AllowTaskReparenting = true
        )]
    public class ActivityQR : BaseActivity, ISurfaceHolderCallback, Detector.IProcessor
    {
        /// <summary>
        /// Preview surface; its holder is what the camera source draws into once SurfaceCreated has
        /// fired.
        /// </summary>
        SurfaceView surfaceView;
        /// <summary>
        /// Limited to QR codes in OnCreate; this activity is its processor, so results arrive in
        /// ReceiveDetections.
        /// </summary>
        BarcodeDetector barcodeDetector;
        /// <summary>
        /// Feeds back-camera frames to barcodeDetector; started by CameraStarted and by the error
        /// dialog, stopped by Stop.
        /// </summary>
        CameraSource cameraSource;

        #region try to wait camera
        /// <summary>
        /// Intent extra key whose value is a simple class name; OnCreateView recognises only
        /// LoginActivity and AppActivity.
        /// </summary>
        public const string PrewWindowStr = "PrewWindow";
        /// <summary>
        /// Intent extra key for a profile name that is read here and passed on again when going
        /// back.
        /// </summary>
        public const string ProfileNameStr = "ProfileName";
        /// <summary>
        /// Activity type that Back returns to; OnCreateView sets it to IpServersActivity unless the
        /// intent names another known screen.
        /// </summary>
        private System.Type PrewWindow;
        /// <summary>
        /// Empty unless the intent supplied a name; a non-empty value with IpServersActivity as
        /// target turns off redundancy mode in ReceiveDetections.
        /// </summary>
        private string CustomProfilename;

        /// <summary>
        /// True only between SurfaceCreated and SurfaceDestroyed, so a call from OnResume cannot
        /// start the camera before the holder is ready.
        /// </summary>
        bool _surfaceCreated;
        /// <summary>
        /// Latched by the first handled detection so that later queued results are ignored; only
        /// the error dialog's OK button clears it.
        /// </summary>
        bool _codeHandled;
        #endregion

        /// <summary>
        /// Chooses both colour and theme from night mode: night gives NightDarkGrey with
        /// MyThemeStart, day gives AppMainBlue with MyTheme; the bar colour is applied only from
        /// API 21, where the window call exists.
        /// </summary>
        public void SetNavigationBarColor()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if ((int)Android.OS.Build.VERSION.SdkInt >= 21)
                {
                    Android.Graphics.Color navigationBarColor = (MainController.Instance.NightMode) ? ColorInfo.NightDarkGrey : ColorInfo.AppMainBlue;
                    Window.SetNavigationBarColor(navigationBarColor);
                }
                SetTheme((MainController.Instance.NightMode) ? Resource.Style.MyThemeStart : Resource.Style.MyTheme);
            });

        }

        public void SetStatusBarColor()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                int resAccentDistinationColor = (MainController.Instance.NightMode) ? Resource.Color.NightStatusBarColor : Resource.Color.StatusBarColor;
                // The colour is resolved through NavigationUi's current context and applied to its
                // current activity's window, not through this activity's own Window.
                int colorAccent = AndroidX.Core.Content.ContextCompat.GetColor(NavigationUi.Instance.CurrentContext, resAccentDistinationColor);
                Android.Graphics.Color colorBack = new Android.Graphics.Color(colorAccent);
                // Null-conditional, so a layout without this panel only skips the tint.
                NavigationBarPanel?.SetBackgroundColor(colorBack);

                Android.Graphics.Color navigationBarColor = (MainController.Instance.NightMode) ? ColorInfo.NightGrey : ColorInfo.WhiteGrey;
                if ((int)Android.OS.Build.VERSION.SdkInt >= 21)
                {
                    NavigationUi.Instance.CurrentActivity.Window.SetStatusBarColor(colorBack);
                }
            });
            // Runs after the guarded block as a separate call.
            SetNavigationBarColor();
        }

        /// <summary>
        /// Stops the camera, then either opens PrewWindow (passing the profile name on if one was
        /// given) or, when the target is AppActivity, starts nothing; this activity finishes in
        /// both cases.
        /// </summary>
        private void Back()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                Stop();
                if (typeof(AppActivity).Name != PrewWindow.Name)
                {
                    Intent intent = new Intent(ApplicationContext, PrewWindow);
                    intent.SetFlags(ActivityFlags.ClearWhenTaskReset); ;
                    if (!string.IsNullOrEmpty(CustomProfilename))
                    {
                        intent.PutExtra(ProfileNameStr, CustomProfilename);
                    }
                    StartActivity(intent);
                    OverridePendingTransition(Resource.Animation.selft_app_show_anim, Resource.Animation.selft_app_hide_anim);
                }
                Finish();
            });
        }

        /// <summary>
        /// Used to read the intent: each call resets the two fields to their defaults and re-reads
        /// the extras, so repeated calls give the same result. For example, an extra of
        /// "LoginActivity" selects LoginActivity, while an unknown name keeps IpServersActivity.
        /// </summary>
        public override View OnCreateView(string name, Android.Content.Context context, Android.Util.IAttributeSet attrs)
        {
            CustomProfilename = string.Empty;
            PrewWindow = typeof(IpServersActivity);
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (Intent.Extras != null)
                {
                    if (Intent.HasExtra(ProfileNameStr))
                    {
                        CustomProfilename = Intent.GetStringExtra(ProfileNameStr);
                    }
                    if (Intent.HasExtra(PrewWindowStr))
                    {
                        string prewWindowName = Intent.GetStringExtra(PrewWindowStr);
                        if (prewWindowName == typeof(LoginActivity).Name)
                        {
                            PrewWindow = typeof(LoginActivity);
                        }
                        else if (prewWindowName == typeof(AppActivity).Name)
                        {
                            PrewWindow = typeof(AppActivity);
                        }
                    }
                }
            });
            return base.OnCreateView(name, context, attrs);
        }

        public override void OnBackPressed()
        {
            Back();
        }

        /// <summary>
        /// Looks the view up again on every access; on an exception it logs the stack trace and
        /// returns null.
        /// </summary>
        public ImageView BackButton
        {
            get
            {
                try
                {
                    return FindViewById<ImageView>(Resource.Id.left_button);
                }
                catch (Exception ex)
                {
                    string message = ex.StackTrace;
                    EventManager.AddLog?.Invoke(message, LogsState.System); return null;
                }
            }
        }

        public LinearLayout NavigationBarPanel
        {
            get
            {
                try
                {
                    return FindViewById<LinearLayout>(Resource.Id.navigation_bar_panel);
                }
                catch (Exception ex) { string message = ex.StackTrace; EventManager.AddLog?.Invoke(message, LogsState.System); return null; }
            }
        }

        #region Размер камеры
        /// <summary>
        /// Portrait gives the screen width; other orientations give the screen height minus the
        /// navigation bar. For example, a landscape screen of 1080 with a 120 bar gives 960. Any
        /// exception yields 600.
        /// </summary>
        public int Width
        {
            get
            {
                try
                {
                    if ((AppActivity.Orientation == ScreenOrientation.Portrait) ||
                        (AppActivity.Orientation == ScreenOrientation.ReversePortrait))
                    {
                        return NavigationUi.Instance.CurrentScreenWidth;
                    }
                    else
                    {
                        int i = NavigationUi.Instance.CurrentScreenHeight - NavigationUi.Instance.NavigationBarHeight;
                        return i;
                    }
                }
                catch
                {
                    return 600;
                }
            }
        }
        /// <summary>
        /// Portrait gives screen height minus navigation bar, status bar and 50 scaled by
        /// DisplayDensity. For example, 2000 − 100 − 60 − 50×2.5 = 1715. Other orientations use the
        /// screen width minus the status bar and the same 50 term; any exception yields 600.
        /// </summary>
        public int Height
        {
            get
            {
                try
                {
                    if ((AppActivity.Orientation == ScreenOrientation.Portrait) ||
                        (AppActivity.Orientation == ScreenOrientation.ReversePortrait))
                    {
                        float i = NavigationUi.Instance.CurrentScreenHeight - NavigationUi.Instance.NavigationBarHeight
                            - NavigationUi.Instance.StatusBarHeight - 50 * NavigationUi.Instance.DisplayDensity;

                        return (int)i;


                    }
                    else
                    {
                        float i = NavigationUi.Instance.CurrentScreenWidth - NavigationUi.Instance.StatusBarHeight
                            - 50 * NavigationUi.Instance.DisplayDensity;

                        return (int)i;

                    }
                }
                catch
                {
                    return 600;
                }
            }
        }

        #endregion
        protected override void OnCreate(Bundle savedInstanceState)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                Window.SetSoftInputMode(SoftInput.StateAlwaysHidden);
            });
            // The layout must be set before SetStatusBarColor, because that looks up
            // NavigationBarPanel inside it.
            SetContentView(Resource.Layout.qrcode);
            SetStatusBarColor();
            base.OnCreate(savedInstanceState);


            TryCatchMethod.ActionTryCatch(() =>
            {
                TextQR.Text = Localize.CurrentLanguage.AddServerByQR;

                surfaceView = FindViewById<SurfaceView>(Resource.Id.surface);
                // Back is routed through the main thread helper rather than run straight from the
                // click.
                BackButton.Click += (obj, e) => { AndroidBase.MainThread.Work((() => { Back(); })); };


                barcodeDetector = new BarcodeDetector.Builder(this)
                    .SetBarcodeFormats(BarcodeFormat.QrCode)
                    .Build();

                var bmp = BitmapFactory.DecodeResource(ApplicationContext.Resources, Resource.Drawable.bg_qrcode);

                Frame frame = new Frame.Builder().SetBitmap(bmp).Build();

                cameraSource = new CameraSource.Builder(this, barcodeDetector)
                    .SetFacing(CameraFacing.Back)
                    .SetRequestedFps(10f)
                    .SetRequestedPreviewSize(Height, Width)
    .SetAutoFocusEnabled(true)
                    .Build();

                // Only registration happens here; the camera itself starts later, from
                // SurfaceCreated or OnResume.
                surfaceView.Holder.AddCallback(this);
                barcodeDetector.SetProcessor(this);
            });
        }

        /// <summary>
        /// Size changes are ignored; the preview size was fixed when cameraSource was built.
        /// </summary>
        public void SurfaceChanged(ISurfaceHolder holder, [GeneratedEnum] Format format, int width, int height)
        {

        }

        public TextView TextQR
        {
            get
            {
                try
                {
                    return FindViewById<TextView>(Resource.Id.info_view);
                }
                catch (Exception ex) { string message = ex.StackTrace; EventManager.AddLog?.Invoke(message, LogsState.System); return null; }
            }
        }

        public void SurfaceCreated(ISurfaceHolder holder)
        {
            _surfaceCreated = true;
            CameraStarted();
        }

        /// <summary>
        /// Shared by SurfaceCreated and OnResume; whichever comes second after the surface exists
        /// actually starts the camera.
        /// </summary>
        private void CameraStarted()
        {
            if (!_surfaceCreated) return;

            TryCatchMethod.ActionTryCatch(() =>
            {
                cameraSource?.Start(surfaceView.Holder);
            });
        }


        /// <summary>
        /// The flag is cleared first, so an OnResume arriving without a surface does not restart
        /// the camera.
        /// </summary>
        public void SurfaceDestroyed(ISurfaceHolder holder)
        {
            _surfaceCreated = false;
            Stop();
        }

        protected override void OnPause()
        {
            base.OnPause();
            Stop();
        }

        /// <summary>
        /// The dialog cannot be cancelled, so scanning resumes only when OK clears _codeHandled and
        /// restarts the camera on the same surface.
        /// </summary>
        public void ShowDialogError()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                string mandownTitle = Localize.CurrentLanguage.PTT_Error;
                string mandownYes = Localize.CurrentLanguage.Ok.ToUpper();

                Action actionSendCancel = () => { _codeHandled = false; cameraSource.Start(surfaceView.Holder); };
                string text = Localize.CurrentLanguage.QRServersError;

                AndroidX.AppCompat.App.AlertDialog.Builder Mandown = new AndroidX.AppCompat.App.AlertDialog.Builder(NavigationUi.Instance.CurrentContext, Resource.Style.MyThemeStart);
                Mandown.SetTitle(mandownTitle);
                Mandown.SetMessage(text);
                Mandown.SetPositiveButton(mandownYes, (senderAlert, args) => { actionSendCancel?.Invoke(); });
                Mandown.SetCancelable(false);
                var mandownWindow = Mandown.Create();
                mandownWindow.Show();
            });
        }

        protected override void OnResume()
        {
            base.OnResume();
            SetStatusBarColor();
            CameraStarted();
        }

        /// <summary>
        /// The null-conditional call covers the case where OnCreate failed before cameraSource was
        /// built.
        /// </summary>
        private void Stop()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                cameraSource?.Stop();
            });
        }

        /// <summary>
        /// Called by the detector for each processed frame; empty results return at once, and real
        /// handling is queued to the main thread.
        /// </summary>
        public void ReceiveDetections(Detector.Detections detections)
        {

            TryCatchMethod.ActionTryCatch(() =>
            {
                if (detections == null ||
                    detections.DetectedItems == null)
                    return;

                var qrcodes = detections.DetectedItems;

                if (qrcodes.Size() != 0)
                {
                    AndroidBase.MainThread.Work(() =>
                    {
                        // Stop comes before the _codeHandled check, so even a duplicate queued
                        // result leaves the camera stopped.
                        Stop();
                        if (_codeHandled) return;
                        _codeHandled = true;
                        RegisterActivatedType registerActivatedType;
                        // Redundancy stays on unless a profile name was given and the target is
                        // IpServersActivity. For example, a return to LoginActivity with a profile
                        // name still gives true.
                        bool isRedudancy = true;
                        if (!string.IsNullOrEmpty(CustomProfilename) && PrewWindow.Name == typeof(IpServersActivity).Name)
                            isRedudancy = false;
                        bool isAppActivity = typeof(AppActivity).Name == PrewWindow.Name;
                        // Only the first detected code, ValueAt(0), is read; any other codes in
                        // the same frame are ignored.
                        bool checkRead = MainController.Instance.ReadValuesQR(
                            ((Barcode)qrcodes.ValueAt(0)).RawValue, out registerActivatedType,
                            CustomProfilename, isRedudancy, isAppActivity);
                        if (checkRead)
                        {
                            // Skipped when returning to AppActivity; otherwise the profile saved
                            // is the active redundancy profile or CustomProfilename, depending on
                            // isRedudancy.
                            if (!isAppActivity)
                                MessageParser.Instance.SaveAllIps((isRedudancy) ? RedundancyConnection.ActiveProfileName : CustomProfilename);
                            Back();
                        }
                        else
                        {
                            ShowDialogError();
                        }
                    });
                }
            });
        }

        /// <summary>
        /// Part of Detector.IProcessor; there are no resources here to free.
        /// </summary>
        public void Release()
        {
        }
    }
}
