/*
 * An Android base activity that keeps the shared NavigationUi pointed at whichever activity is in
 * front. It reapplies the lock-screen and system-bar window flags on create, start, resume and
 * focus gain, because they follow a user setting. On resume it records the starting brightness
 * once into static fields and turns idle brightness saving on when the setting and the
 * write-settings permission allow; pause (unless DisableEndEvent is set) and destroy turn it off
 * again. Resume also offers a draw-over-other-apps permission dialog, and the static OverlayClick
 * flag suppresses that dialog for every activity once set. It also offers wake-lock and
 * soft-keyboard helpers for subclasses.
 */
using Android.Content;
using Android.OS;
using Android.Provider;
using Android.Views;
using Android.Views.InputMethods;
using AndroidBase;
using AndroidX.Fragment.App;
using System;
using static Android.Provider.Settings;

namespace GartaRo
{
    public class BaseActivity : FragmentActivity
    {
        /// <summary>
        /// Static, so the value is shared by every activity; null means nothing has been captured
        /// yet, and OnResume fills each field only while it is null, keeping the first value read.
        /// </summary>
        public static int? ScreenBrightness = null;
        public static int? ScreenBrightnessMode = null;

        /// <summary>
        /// Static hook raised from each OnCreate, after NavigationUi already points at the new
        /// activity.
        /// </summary>
        public static Action UpdateActivity;
        /// <summary>
        /// When true, the next OnPause skips turning off idle brightness saving; OnResume sets it
        /// back to false, so it covers a single pause only.
        /// </summary>
        public bool DisableEndEvent;

        /// <summary>
        /// Set by the Cancel button and by the non-Xiaomi OK button; once true, ShowOverlay returns
        /// at once in every activity.
        /// </summary>
        public static bool OverlayClick;
        /// <summary>
        /// Kept so a later ShowOverlay call can cancel the previous dialog before deciding whether
        /// a new one is needed.
        /// </summary>
        private Android.App.Dialog _showOverlayDialog;
        /// <summary>
        /// Holds the lock acquired by the latest PowerOn; it is released either by the next PowerOn
        /// or by OnDestroy.
        /// </summary>
        private PowerManager.WakeLock _wakeLock;
        private void ShowOverlayCancel()
        {
            OverlayClick = true;
        }

        private void ShowOverlayOk()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                NavigationUi.Instance.ShowTopOverlayPermission(this);
                // Set only after ShowTopOverlayPermission returns, so the dialog can come back if
                // that call throws first.
                OverlayClick = true;
            });
        }

        private void ShowOverlay()
        {
            if (OverlayClick)
                return;

            TryCatchMethod.ActionTryCatch(() =>
            {
                TryCatchMethod.ActionTryCatch(() =>
                {
                    // Any earlier dialog is closed before the permission check, so no stale dialog
                    // stays on screen once permission is granted.
                    if (_showOverlayDialog is not null)
                    {
                        _showOverlayDialog.Cancel();
                        _showOverlayDialog = null;
                    }
                });

                // No prompt appears for the device profiles flagged in AppData, or when the
                // draw-overlay permission is already granted.
                if (!AppData.TeloDisplayEnable 
                    && !AppData.KirisunEnable 
                    && !AppData.RuggearRG190 
                    && !AppData.DisplayEnable_160_120 
                    && !AndroidBase.Permissions.CheckDrawOverlayPermission(NavigationUi.Instance.CurrentContext))
                {
                    string manufacturer = Build.Manufacturer.ToLower();
                    // On Xiaomi devices OK opens MIUI's per-app permission editor for this
                    // package, and it does not set OverlayClick. The prompt can therefore reappear
                    // on a later resume while the permission is still missing.
                    if (!string.IsNullOrEmpty(manufacturer) && manufacturer.Contains("xiaomi"))
                    {
                        Intent intent = new Intent("miui.intent.action.APP_PERM_EDITOR");
                        intent.SetClassName("com.miui.securitycenter", "com.miui.permcenter.permissions.PermissionsEditorActivity");
                        intent.PutExtra("extra_pkgname", PackageName);
                        _showOverlayDialog = MainController.Instance.ShowDialogOkNo(Localize.CurrentLanguage.ScreenOverlay, () => StartActivity(intent), Localize.CurrentLanguage.ScreenOverlayTittle, Localize.CurrentLanguage.Settings.ToUpper(), Localize.CurrentLanguage.Cancel.ToUpper(), ShowOverlayCancel);
                    }
                    else
                    {
                        _showOverlayDialog = MainController.Instance.ShowDialogOkNo(Localize.CurrentLanguage.ScreenOverlay, () => ShowOverlayOk(), Localize.CurrentLanguage.ScreenOverlayTittle, Localize.CurrentLanguage.Settings.ToUpper(), Localize.CurrentLanguage.Cancel.ToUpper(), ShowOverlayCancel);
                    }
                }
            });
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            TryCatchMethod.ActionTryCatch(() =>
            {
                // Set before UpdateActivity runs, so its handlers see this activity as current.
                NavigationUi.Instance.CurrentContext = this;
                NavigationUi.Instance.CurrentActivity = this;

                UpdateActivity?.Invoke();
            });

            SetWindow();
        }

        protected override void OnStart()
        {
            base.OnStart();
            // Reapplied here as well as in OnCreate and OnResume, because ShowWhenLocked follows a
            // setting that may change while the activity is stopped.
            SetWindow();

            TryCatchMethod.ActionTryCatch(() =>
            {
                NavigationUi.Instance.CurrentContext = this;
                NavigationUi.Instance.CurrentActivity = this;
            });
        }

        protected override void OnDestroy()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                // Released only while held, since releasing an Android wake lock that is not held
                // throws.
                if (_wakeLock != null && _wakeLock.IsHeld)
                {
                    _wakeLock.Release();
                }
                _wakeLock = null;
                // Null-checked because the controller or its settings may not exist yet, or may
                // already be gone.
                if (MainController.Instance is not null && MainController.Instance.Settings is not null)
                {
                    MainController.Instance.Settings.IdleBrightnessSavingDisable();
                }
            });

            base.OnDestroy();
        }

        protected override void OnNewIntent(Intent intent)
        {
            base.OnNewIntent(intent);

            // An existing instance that receives a new intent becomes the current context and
            // activity again; this step is not wrapped in TryCatchMethod.
            if (NavigationUi.Instance != null)
            {
                NavigationUi.Instance.CurrentContext = this;
                NavigationUi.Instance.CurrentActivity = this;
            }
        }

        protected override void OnPause()
        {
            base.OnPause();

            TryCatchMethod.ActionTryCatch(() =>
            {
                if (DisableEndEvent)
                    return;

                // Turns idle brightness saving off while the activity is in the background;
                // OnResume can turn it back on.
                if (MainController.Instance is not null && MainController.Instance.Settings is not null)
                {
                    MainController.Instance.Settings.IdleBrightnessSavingDisable();
                }
            });
        }

        protected override void OnResume()
        {
            base.OnResume();
            TryCatchMethod.ActionTryCatch(() =>
            {
                DisableEndEvent = false;

                GoogleLocationService.Instance.StartResolutionForResultWindow = false;

                if (MainController.Instance is not null && MainController.Instance.Settings is not null)
                {
                    // Captured only the first time any activity resumes; later resumes keep the
                    // stored values even if the settings change.
                    if (ScreenBrightnessMode is null)
                    {
                        ScreenBrightnessMode = MainController.Instance.Settings.BrightnessMode;
                    }
                    if (ScreenBrightness is null)
                    {
                        ScreenBrightness = MainController.Instance.Settings.Brightness;
                    }

                    var idleBrightnessSaving = MainController.Instance.Settings.ValueSetting(SwitchElemetnName.BrightnessSaving);

                    // Turned on only when both the switch and the write-settings permission allow
                    // it; otherwise it stays off, as OnPause left it.
                    if (idleBrightnessSaving)
                    {
                        if (NavigationUi.Instance.WriteSettingsPermissionState)
                        {
                            MainController.Instance.Settings.IdleBrightnessSaving = true;
                        }
                    }
                }

                SetWindow();
                // Runs after SetWindow on each resume, so the overlay prompt is checked again
                // every time an activity comes forward.
                ShowOverlay();
            });
        }

        public override void OnWindowFocusChanged(bool hasFocus)
        {
            base.OnWindowFocusChanged(hasFocus);

            if (hasFocus)
            {
                SetWindow();
            }
        }

        /// <summary>
        /// Falls back to the window of NavigationUi's current activity when this activity's own
        /// Window is null.
        /// </summary>
        protected Android.Views.Window CurrentWindows
        {
            get
            {
                if (Window is not null)
                {
                    return Window;
                }
                return NavigationUi.Instance.CurrentActivity.Window;
            }
        }

        public void PowerOn()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                var powerManager = (PowerManager)ApplicationContext.GetSystemService(Context.PowerService);

                // The wake lock is kept so it can be released when the screen is destroyed.
                var lockInstance = powerManager.NewWakeLock(WakeLockFlags.Full | Android.OS.WakeLockFlags.AcquireCausesWakeup, "TAG");
                // The new lock is acquired before the old one is released, so a held lock exists
                // throughout; the field then keeps only the newest lock. AcquireCausesWakeup turns
                // the screen on as the lock is taken.
                lockInstance.Acquire();
                if (_wakeLock != null && _wakeLock.IsHeld)
                {
                    _wakeLock.Release();
                }
                _wakeLock = lockInstance;
            });
        }

        protected virtual void SetWindow()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                // ShowWhenLocked is added or cleared on each call to match the ShowAppOnLockScreen
                // setting.
                var showWhenLocked = MainController.Instance.Settings.ValueSetting(SwitchElemetnName.ShowAppOnLockScreen);
                if (showWhenLocked)
                {
                    CurrentWindows.AddFlags(WindowManagerFlags.ShowWhenLocked);
                }
                else
                {
                    CurrentWindows.ClearFlags(WindowManagerFlags.ShowWhenLocked);
                }

                // Adds these flags on this activity's Window itself, not on the CurrentWindows
                // fallback.
                Window.AddFlags(WindowManagerFlags.DismissKeyguard | WindowManagerFlags.TurnScreenOn | WindowManagerFlags.AllowLockWhileScreenOn);
                CurrentWindows.AddFlags(WindowManagerFlags.DrawsSystemBarBackgrounds);
                CurrentWindows.ClearFlags(WindowManagerFlags.Fullscreen);
                CurrentWindows.ClearFlags(WindowManagerFlags.TranslucentStatus);

                // RequestDismissKeyguard needs API 26; the two screens named here never request
                // dismissal, so the keyguard stays up behind them.
                if (Build.VERSION.SdkInt >= BuildVersionCodes.O)
                {
                    if (AppActivity.CurrentWindow != "AlarmCallAlertActivity" && AppActivity.CurrentWindow != "PTTActivity")
                    {
                        // If the system service is not a KeyguardManager, the lambda returns and
                        // no dismissal is requested.
                        if (GetSystemService(Context.KeyguardService) is not Android.App.KeyguardManager keyguardManager)
                            return;
                        else keyguardManager.RequestDismissKeyguard(this, null);
                    }
                }
            });
        }

        public void HideInput(View pView)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                InputMethodManager imm = (InputMethodManager)GetSystemService(Context.InputMethodService);
                // NotAlways leaves the keyboard up if the user opened it explicitly.
                imm.HideSoftInputFromWindow(pView.WindowToken, HideSoftInputFlags.NotAlways);
            });
        }

        public bool KeyboardShown()
        {
            // Stays false unless the comparison below runs and succeeds.
            var val = false;
            TryCatchMethod.ActionTryCatch(() =>
            {
                View activityRoot = NavigationUi.Instance.CurrentActivity.Window.DecorView;

                int defaultKeyboardHeightDP = 100;
                Android.Graphics.Rect r = new Android.Graphics.Rect();
                activityRoot.GetWindowVisibleDisplayFrame(r);
                // The gap between the decor view's bottom and the visible frame's bottom counts as
                // keyboard height. With density 2.0 the threshold is 200 px, so bottoms of 1920
                // and 1100 give 820 > 200, which means the keyboard is shown.
                int heightDiff = activityRoot.Bottom - r.Bottom;

                val = heightDiff > defaultKeyboardHeightDP * NavigationUi.Instance.DisplayDensity;
            });
            return val;
        }

        public void ShowKeyboard(View pView)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                InputMethodManager imm = (InputMethodManager)GetSystemService(Context.InputMethodService);
                // Forced asks the input method to show the keyboard even when it otherwise would
                // not.
                imm.ShowSoftInput(pView, ShowFlags.Forced);
            });
        }
    }
}
