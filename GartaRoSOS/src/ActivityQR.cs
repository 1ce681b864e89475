/*
 * Scans a QR code with the back camera, hands its text to MainController.ReadValuesQR, and then
 * returns to the screen it was opened from. The calling screen and an optional profile name arrive
 * as intent extras, which OnCreateView reads. OnCreate builds a QR-only BarcodeDetector and a
 * CameraSource, and registers this activity both as the surface callback and as the detector's
 * processor. The camera starts only once the surface exists, from SurfaceCreated or OnResume. It
 * is stopped on pause, on surface loss, on leaving, and as soon as a code is seen. _codeHandled
 * lets one detection through at a time; the error dialog clears it and restarts scanning.
 */
using System;
using Android.Views;
using AndroidX.AppCompat.App;
using Android.Content.Res;
using Android.Util;
using Android.Content;
using Android.App;
using Android.Gms.Vision.Barcodes;
using Android.Gms.Vision;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Widget;
using AndroidBase;

namespace GartaRo
{
    /// <summary>
    /// QR аккаунта
    /// </summary>
    [Activity(LaunchMode = Android.Content.PM.LaunchMode.SingleInstance, ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait, Theme = "@style/MyThemeStart", Icon = "@drawable/icoapp_sos", AllowTaskReparenting = true)]

    public class ActivityQR : BaseActivity, ISurfaceHolderCallback, Android.Gms.Vision.Detector.IProcessor
    {

        /// <summary>
        /// Preview target; the camera draws into its holder, and the holder reports surface
        /// creation and destruction back to this activity.
        /// </summary>
        private SurfaceView surfaceView;
        /// <summary>
        /// Restricted to QR codes in OnCreate; delivers its results to ReceiveDetections through
        /// SetProcessor(this).
        /// </summary>
        private BarcodeDetector barcodeDetector;
        /// <summary>
        /// Feeds back-camera frames into barcodeDetector. It is started and stopped from several
        /// lifecycle points, and most uses are null-conditional in case OnCreate's setup did not
        /// complete.
        /// </summary>
        private CameraSource cameraSource;
        /// <summary>
        /// Applies the navigation bar color on Lollipop and later, where
        /// Window.SetNavigationBarColor exists, then sets MyTheme on this activity.
        /// </summary>
        public void SetNavigationBarColor()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (Build.VERSION.SdkInt >= BuildVersionCodes.Lollipop)
                {
                    Color color = MainController.Instance.NightMode ? ColorInfo.AppBasedarkRed : ColorInfo.AppBasedarkRed;
                    Window.SetNavigationBarColor(color);
                }
                SetTheme(MainController.Instance.NightMode ? Resource.Style.MyTheme : Resource.Style.MyTheme);
            });
        }
        /// <summary>
        /// Colors the in-layout NavigationBarPanel when it is found, and the status bar of
        /// NavigationUi.Instance.CurrentActivity's window rather than this activity's own Window;
        /// SetNavigationBarColor then runs outside the wrapped block.
        /// </summary>
        public void SetStatusBarColor()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                Color color = MainController.Instance.NightMode ? ColorInfo.AppBasedarkRed : ColorInfo.AppBasedarkRed;
                NavigationBarPanel?.SetBackgroundColor(color);
                Color backcolor = MainController.Instance.NightMode ? ColorInfo.NightGrey : ColorInfo.WhiteGrey;

                if (Build.VERSION.SdkInt >= BuildVersionCodes.Lollipop)
                {
                    NavigationUi.Instance.CurrentActivity.Window.SetStatusBarColor(color);
                }
            });
            SetNavigationBarColor();
        }
        /// <summary>
        /// Intent extra keys: PrewWindowStr carries the simple type name of the screen to return
        /// to, and ProfileNameStr carries a profile name that is passed through and sent back.
        /// </summary>
        public const string PrewWindowStr = "PrewWindow";
        public const string ProfileNameStr = "ProfileName";
        /// <summary>
        /// Screen that Back returns to; set in OnCreateView and compared by type name in Back and
        /// ReceiveDetections.
        /// </summary>
        Type PrewWindow;
        /// <summary>
        /// Profile name from the intent, or empty; it decides which profile SaveAllIps receives
        /// after a scan.
        /// </summary>
        string CustomProfilename;


        /// <summary>
        /// Stops the camera before leaving. For any previous screen other than MainActivity, it
        /// starts that activity with NewDocument, passes the profile name back when there is one,
        /// and plays a left slide. For MainActivity nothing is started. Finish runs in both cases.
        /// </summary>
        void Back()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                Stop();
                if (typeof(MainActivity).Name != PrewWindow.Name)
                {
                    Intent intent = new Intent(ApplicationContext, PrewWindow);
                    intent.SetFlags(ActivityFlags.NewDocument);
                    if (!String.IsNullOrEmpty(CustomProfilename))
                    {
                        intent.PutExtra(ProfileNameStr, CustomProfilename);
                    }
                    StartActivity(intent);
                    OverridePendingTransition(Resource.Animation.animslide_in_left, Resource.Animation.animslide_out_right);
                }
                Finish();
            });

        }

        public override Android.Views.View OnCreateView(string name, Context context, IAttributeSet attrs)
        {
            // Defaults are set before the extras are read. Without extras, or with an unrecognized
            // PrewWindow name, Back returns to IpServersActivity with no profile name.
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
                        // Matched against simple type names: for example, the value
                        // "LoginActivity" selects typeof(LoginActivity), while a name matching
                        // none of the listed screens keeps the default.
                        var prewName = Intent.GetStringExtra(PrewWindowStr);
                        if (prewName == typeof(LoginActivity).Name)
                        {
                            PrewWindow = typeof(LoginActivity);
                        }
                        else if (prewName == typeof(RegisterActivate).Name)
                        {
                            PrewWindow = typeof(RegisterActivate);
                        }
                        else if (prewName == typeof(RegisterStart).Name)
                        {
                            PrewWindow = typeof(RegisterStart);
                        }
                        else if (prewName == typeof(RegisterManual).Name)
                        {
                            PrewWindow = typeof(RegisterManual);
                        }
                        else if (prewName == typeof(RegisterPhoneMail).Name)
                        {
                            PrewWindow = typeof(RegisterPhoneMail);
                        }
                        if (prewName == typeof(MainActivity).Name)
                        {
                            PrewWindow = typeof(MainActivity);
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
        /// Looked up on every access. If FindViewById throws, the stack trace is logged and null is
        /// returned, so callers can receive null.
        /// </summary>
        public ImageView BackButton
        {
            get
            {
                try
                {
                    return FindViewById<ImageView>(Resource.Id.BackImageView);
                }
                catch (Exception ex)
                {
                    string mes = ex.StackTrace;
                    EventManager.AddLog?.Invoke(mes, LogsState.Message);
                    return null;
                }
            }
        }
        /// <summary>
        /// Same lookup-and-log pattern as BackButton; SetStatusBarColor tolerates a null result
        /// through ?.
        /// </summary>
        public LinearLayout NavigationBarPanel
        {
            get
            {
                try
                {
                    return FindViewById<LinearLayout>(Resource.Id.NavigationBarPanel);
                }
                catch (Exception ex)
                {
                    string mes = ex.StackTrace;
                    EventManager.AddLog?.Invoke(mes, LogsState.Message);
                    return null;
                }
            }
        }
        /// <summary>
        /// Current screen width from NavigationUi, or 600 if reading it throws; used as one of the
        /// requested camera preview dimensions.
        /// </summary>
        public int Width
        {
            get
            {
                try
                {
                    return NavigationUi.Instance.CurrentScreenWidth;
                }
                catch
                {
                    return 600;
                }
            }
        }
        public int Height
        {
            get
            {
                try
                {
                    // Screen height minus the navigation bar, the status bar and 50 dp converted
                    // to pixels. For example, 2000 - 120 - 60 - 50 * 2.0 = 1720 at density 2.0;
                    // any exception gives 600 instead.
                    return (int)(NavigationUi.Instance.CurrentScreenHeight - NavigationUi.Instance.NavigationBarHeight - NavigationUi.Instance.StatusBarHeight - (50.0f * NavigationUi.Instance.DisplayDensity));
                }
                catch
                {
                    return 600;
                }
            }
        }
        protected override void OnCreate(Android.OS.Bundle savedInstanceState)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                Window.SetSoftInputMode(SoftInput.StateAlwaysHidden);
            });
            // The layout is set before SetStatusBarColor because that method looks up
            // NavigationBarPanel inside it.
            SetContentView(Resource.Layout.qrscanner);
            SetStatusBarColor();
            base.OnCreate(savedInstanceState);
            TryCatchMethod.ActionTryCatch(() =>
            {                
                TextQR.Text = Localize.CurrentLanguage.AddServerByQR;
                surfaceView = FindViewById<SurfaceView>(Resource.Id.right_edge_pic);
                BackButton.Click += (object obj, EventArgs e) =>
                {                    
                    MainThread.Work(Back);
                };
                // Only QR codes are decoded; other barcode formats produce no detections.
                barcodeDetector = new BarcodeDetector.Builder(this)
                    .SetBarcodeFormats(BarcodeFormat.QrCode)
                    .Build();

                Bitmap myBitmap = BitmapFactory.DecodeResource(ApplicationContext.Resources, Resource.Drawable.qrcode);

                new Frame.Builder().SetBitmap(myBitmap).Build();

                // Back camera, 10 requested frames per second, autofocus; the preview size is
                // requested from the Height and Width properties above.
                cameraSource = new CameraSource.Builder(this, barcodeDetector)
                    .SetFacing(CameraFacing.Back)
                    .SetRequestedFps(10)
                    .SetRequestedPreviewSize(Height, Width)
                    .SetAutoFocusEnabled(true)
                    .Build();

                // Registering the holder callback is what later triggers SurfaceCreated, and so
                // the first camera start. SetProcessor routes each processed frame's results to
                // ReceiveDetections.
                surfaceView.Holder.AddCallback(this);
                barcodeDetector.SetProcessor(this);
            });
        }

        public void SurfaceChanged(ISurfaceHolder holder, [GeneratedEnum] Format format, int width, int height)
        {

        }

        public TextView TextQR
        {
            get
            {
                try
                {
                    return FindViewById<TextView>(Resource.Id.textView12);
                }
                catch (Exception ex)
                {
                    string mes = ex.StackTrace;
                    EventManager.AddLog?.Invoke(mes, LogsState.Message);
                    return null;
                }
            }
        }


        /// <summary>
        /// True between SurfaceCreated and SurfaceDestroyed; it gates CameraStarted, because
        /// OnResume can run while no surface exists.
        /// </summary>
        bool _surfaceCreated;
        /// <summary>
        /// Set by the first detection that gets handled and cleared only by the error dialog's OK
        /// button, so detections queued after a success or during the dialog are ignored.
        /// </summary>
        bool _codeHandled;
        public void SurfaceCreated(ISurfaceHolder holder)
        { 
            _surfaceCreated = true;
            CameraStarted();
        }

        /// <summary>
        /// Called from both SurfaceCreated and OnResume. On first launch, OnResume comes before the
        /// surface exists and returns here early, so the SurfaceCreated call does the start. After
        /// a pause in which the surface is kept, OnResume restarts the camera.
        /// </summary>
        private void CameraStarted() 
        {
            if (!_surfaceCreated)
            {
                return;
            }
          
            TryCatchMethod.ActionTryCatch(() =>
            {
              cameraSource?.Start(surfaceView.Holder);
            });
        }

        /// <summary>
        /// Stops the camera as the surface goes away, and clears the flag so a later OnResume will
        /// not start it without a surface.
        /// </summary>
        public void SurfaceDestroyed(ISurfaceHolder holder)
        {
            _surfaceCreated = false;
            Stop();
        }

        /// <summary>
        /// Releases the camera whenever the activity leaves the foreground; OnResume starts it
        /// again if the surface still exists.
        /// </summary>
        protected override void OnPause()
        {
            base.OnPause();
            Stop();
        }

        /// <summary>
        /// Non-cancelable error dialog, shown on NavigationUi's current context after ReadValuesQR
        /// fails. Its OK button is the only way out: it clears _codeHandled and calls
        /// cameraSource.Start directly so scanning resumes.
        /// </summary>
        public void ShowDialogError()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                string titleStr = Localize.CurrentLanguage.PTT_Error;
                string OkBtn = Localize.CurrentLanguage.Ok.ToUpper();
                Action action = () =>
                {
                    _codeHandled = false;
                    cameraSource.Start(surfaceView.Holder);
                };
                string message = Localize.CurrentLanguage.QRServersError;
                AndroidX.AppCompat.App.AlertDialog.Builder builder = new AndroidX.AppCompat.App.AlertDialog.Builder(NavigationUi.Instance.CurrentContext, Resource.Style.AlertDialogTheme);
                builder.SetTitle(titleStr);
                builder.SetMessage(message);
                builder.SetPositiveButton(OkBtn, new EventHandler<DialogClickEventArgs>((senderAlert, args) =>
                {
                    action?.Invoke();
                }));
                builder.SetCancelable(false);
                builder.Create().Show();
            });
        }

        /// <summary>
        /// Reapplies the bar colors and restarts scanning after a pause.
        /// </summary>
        protected override void OnResume()
        {
            base.OnResume();
            SetStatusBarColor();
            CameraStarted();
        }

        /// <summary>
        /// Shared by Back, OnPause, SurfaceDestroyed and ReceiveDetections; cameraSource may be
        /// null if OnCreate's setup did not complete.
        /// </summary>
        private void Stop()
        {

            TryCatchMethod.ActionTryCatch(() =>
            {
                cameraSource?.Stop();
            });
        }

        /// <summary>
        /// Invoked by barcodeDetector with processed frame results. Empty results are ignored;
        /// otherwise the work is posted through MainThread.Work, where the camera is stopped and
        /// _codeHandled admits only the first posted batch. Several frames seen before the stop
        /// therefore produce a single ReadValuesQR call, and only the first detected code
        /// (ValueAt(0)) is read.
        /// </summary>
        public void ReceiveDetections(Android.Gms.Vision.Detector.Detections detections)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (detections == null || detections.DetectedItems == null)
                {
                    return;
                }

                var qrcodes = detections.DetectedItems;
                if (qrcodes.Size() != 0)
                {
                    AndroidBase.MainThread.Work(() =>
                   {
                       Stop();
                       if (_codeHandled) return;
                       _codeHandled = true;
                       // saveActive is false only when the screen was opened from
                       // IpServersActivity with a profile name. Example: PrewWindow =
                       // IpServersActivity and CustomProfilename = "A" give saveActive false and
                       // SaveAllIps("A"). Any other previous screen, or an empty name, saves under
                       // RedundancyConnection.ActiveProfileName.
                       bool saveActive = PrewWindow.Name != typeof(IpServersActivity).Name || String.IsNullOrEmpty(CustomProfilename);
                       bool fromMain = typeof(MainActivity).Name == PrewWindow.Name;
                       if (MainController.Instance.ReadValuesQR(((Barcode)qrcodes.ValueAt(0)).RawValue, out RegisterActivatedType registerType, CustomProfilename,
                             saveActive, fromMain))
                       {
                           // Coming from MainActivity skips SaveAllIps; on every success, Back
                           // then returns to the previous screen.
                           if (!fromMain)
                           {
                               MessageParser.Instance.SaveAllIps(saveActive ? RedundancyConnection.ActiveProfileName : CustomProfilename);
                           }
                           Back();
                       }
                       else
                       {
                           ShowDialogError();//В случае ошибки запускаем чтение штриход-кода снова.
                       }
                   });
                }
            });
        }

        public void Release()
        {
        }
    }
}
