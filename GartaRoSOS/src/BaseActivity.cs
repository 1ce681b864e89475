/*
 * Base activity that keeps itself registered with NavigationUi as the current context and
 * activity, and applies the lock-screen and system-bar window flags each time it is created,
 * started, resumed or regains focus. OnResume also captures the original screen brightness and
 * turns on idle brightness saving. OnPause and OnDestroy turn it off again. OnResume then asks for
 * the draw-over-other-apps permission. The static fields are shared by every activity in the
 * process, so the brightness values and the answer to the overlay prompt carry over between
 * screens. PowerOn holds a screen wake lock, which OnDestroy releases.
 */
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.OS;
using Android.Provider;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Views.InputMethods;
using AndroidBase;
using AndroidX.Fragment.App;
using System;
using LocalizeBase;
using System.Linq;
using System.Timers;
using Android.Content.PM;
using Java.Lang;
using System.Collections.Generic;
using Android.Locations;
using Android.Media;
using Android.Net;
using System.Net.Http;
using Android.Text;

namespace GartaRo
{
    public class BaseActivity : FragmentActivity
    {       
        /// <summary>
        /// Static, so shared by all activities. It is filled from Settings.Brightness only while it
        /// is still null, so the value seen at the first resume is the one kept.
        /// </summary>
        public static int? ScreenBrightness;
        /// <summary>
        /// Filled on the first resume the same way as ScreenBrightness, from
        /// Settings.BrightnessMode.
        /// </summary>
        public static int? ScreenBrightnessMode;
        public bool PassHide;
        /// <summary>
        /// Invoked in OnCreate after this activity has been stored as NavigationUi's current
        /// activity, so subscribers already see the new screen.
        /// </summary>
        public static Action UpdateActivity;

        /// <summary>
        /// When true, the next OnPause skips turning off idle brightness saving. OnResume sets it
        /// back to false, so it only affects one pause.
        /// </summary>
        public bool DisableEndEvent;

        /// <summary>
        /// Set once the user answers the overlay prompt, after which ShowOverlay returns at once in
        /// every activity. In the Xiaomi branch the OK action does not set it, so the prompt comes
        /// back on later resumes until the permission is granted or Cancel is pressed.
        /// </summary>
        public static bool OverlayClick;
        /// <summary>
        /// The prompt that is currently shown, kept so a later resume can cancel it before showing
        /// a new one instead of stacking dialogs.
        /// </summary>
        private Dialog _showOverlayDialog;
        private PowerManager.WakeLock _wakeLock;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            TryCatchMethod.ActionTryCatch(() =>
            {
                // OnNewIntent repeats this registration because a reused activity gets OnNewIntent
                // instead of OnCreate.
                NavigationUi.Instance.CurrentContext = this;
                NavigationUi.Instance.CurrentActivity = this;

                UpdateActivity?.Invoke();
            }
            );

            SetWindow();
        }

        private void ShowOverlayOk()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                NavigationUi.Instance.ShowTopOverlayPermission(this);
                OverlayClick = true;
            }
            );
        }

        private void ShowOverlayCancel()
        {
            OverlayClick = true;
        }

        private void ShowOverlay()
        {
            // The overlay prompt is skipped for the rest of the process once either button has set
            // OverlayClick.
            if(OverlayClick)
            {
                return;
            }

            TryCatchMethod.ActionTryCatch(() =>
            {
                TryCatchMethod.ActionTryCatch(() =>
                {
                    if(_showOverlayDialog != null)
                    {
                        _showOverlayDialog.Cancel();
                        _showOverlayDialog = null;
                    }
                }
                );

                // No prompt appears when TeloDisplayEnable or KirisunEnable is set, or when the
                // overlay permission is already granted.
                if(!AppData.TeloDisplayEnable && !AppData.KirisunEnable && !Permissions.CheckDrawOverlayPermission(NavigationUi.Instance.CurrentContext))
                {
                    string val = Build.Manufacturer.ToLower();
                    // On a device whose lowercased manufacturer contains "xiaomi", OK opens the
                    // MIUI permission editor activity for this package. Other devices go through
                    // NavigationUi.ShowTopOverlayPermission.
                    if (!string.IsNullOrEmpty(val) && val.Contains("xiaomi"))
                    {
                        Intent intent = new Intent("miui.intent.action.APP_PERM_EDITOR");
                        intent.SetClassName("com.miui.securitycenter", "com.miui.permcenter.permissions.PermissionsEditorActivity");
                        intent.PutExtra("extra_pkgname", PackageName);

                        _showOverlayDialog = MainController.Instance.ShowDialogOkNo(Localize.CurrentLanguage.ScreenOverlay,
                        () =>
                        {
                            StartActivity(intent);
                        },                        
                        Localize.CurrentLanguage.ScreenOverlayTittle, Localize.CurrentLanguage.Settings.ToUpper(), Localize.CurrentLanguage.Cancel.ToUpper(),
                        ShowOverlayCancel
                        );
                    }
                    else
                    {
                        _showOverlayDialog = MainController.Instance.ShowDialogOkNo(Localize.CurrentLanguage.ScreenOverlay,
                        ShowOverlayOk,
                        Localize.CurrentLanguage.ScreenOverlayTittle, Localize.CurrentLanguage.Settings.ToUpper(), Localize.CurrentLanguage.Cancel.ToUpper(),
                        ShowOverlayCancel
                        );
                    }
                }
            }
            );
        }        

        protected override void OnStart()
        {
            base.OnStart();

            SetWindow();
        }

        /// <summary>
        /// GetRunningTasks(1) returns at most one entry, so this count is 0 or 1.
        /// </summary>
        protected int GetProcessOld
        {
            get
            {
                ActivityManager activeManager = (ActivityManager)GetSystemService(ActivityService);
                IList<ActivityManager.RunningTaskInfo> runningTasks = activeManager.GetRunningTasks(1);
                return runningTasks.Count;
            }
        }

        protected int AppTasksCount
        {
            get
            {
                try
                {
                    // From Lollipop on it counts this app's own tasks. Any exception in either
                    // branch makes the result 0.
                    if ((int)Build.VERSION.SdkInt >= (int)BuildVersionCodes.Lollipop)
                    {
                        ActivityManager activeManager = (ActivityManager)GetSystemService(ActivityService);
                        return activeManager.AppTasks.Count;
                    }
                    else
                    {
                        return GetProcessOld;
                    }
                }
                catch (System.Exception )
                {

                }
                return 0;
            }
        }

        protected override void OnDestroy()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                // Release is only called on a held lock. The field is then cleared so PowerOn
                // starts from nothing if called again.
                if (_wakeLock != null && _wakeLock.IsHeld)
                {
                    _wakeLock.Release();
                }
                _wakeLock = null;
                // Settings is checked for null because the controller may have no settings at this
                // point.
                if((MainController.Instance != null) && (MainController.Instance.Settings != null))
                {
                    MainController.Instance.Settings.IdleBrightnessSavingDisable();
                }
            }
            );
            base.OnDestroy();
        }

        protected override void OnNewIntent(Intent intent)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                base.OnNewIntent(intent);
                NavigationUi.Instance.CurrentContext = this;
                NavigationUi.Instance.CurrentActivity = this;
            }
            );
        }

        protected override void OnPause()
        {
            base.OnPause();
            TryCatchMethod.ActionTryCatch(() =>
            {
                // DisableEndEvent lets a caller keep idle brightness saving on across a single
                // pause.
                if (DisableEndEvent)
                {
                    return;
                }
                if ((MainController.Instance != null) && (MainController.Instance.Settings != null))
                {
                    MainController.Instance.Settings.IdleBrightnessSavingDisable();
                }
            }
            );
        }

        protected override void OnResume()
        {
            base.OnResume();
            TryCatchMethod.ActionTryCatch(() =>
            {
                DisableEndEvent = false;
                if ((MainController.Instance != null) && (MainController.Instance.Settings != null))
                {
                    // Captured only when null, so values already changed by brightness saving are
                    // not taken as the originals.
                    if(!ScreenBrightnessMode.HasValue)
                    {
                        ScreenBrightnessMode = MainController.Instance.Settings.BrightnessMode;
                    }
                    if (!ScreenBrightness.HasValue)
                    {
                        ScreenBrightness = MainController.Instance.Settings.Brightness;
                    }
                   
                    // Idle brightness saving is switched on only if the BrightnessSaving setting
                    // is on and write-settings permission has been granted.
                    if(MainController.Instance.Settings.ValueSetting(SwitchElemetnName.BrightnessSaving, null))
                    {
                        if(NavigationUi.Instance.WriteSettingsPermissionState)
                        {
                            MainController.Instance.Settings.IdleBrightnessSaving = true;
                        }
                    }                   
                }
                // Window flags are set again before the overlay prompt, because another activity
                // may have changed them while this one was paused.
                SetWindow();
                ShowOverlay();
            }
            );
        }

        public override void OnWindowFocusChanged(bool hasFocus)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                base.OnWindowFocusChanged(hasFocus);
                // Flags are only reapplied when focus is gained, not when it is lost.
                if (hasFocus)
                {
                    SetWindow();
                }
            }
            );
        }

        /// <summary>
        /// Falls back to the window of NavigationUi's current activity when this activity has no
        /// window yet.
        /// </summary>
        protected Window CurrentWindow
        {
            get
            {
                if (Window != null)
                {
                    return Window;
                }
                return NavigationUi.Instance.CurrentActivity.Window;
            }
        }

        public void ShowKeyboard(View pView)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                InputMethodManager inputMeth = (InputMethodManager)GetSystemService(InputMethodService);
                inputMeth.ShowSoftInput(pView, ShowFlags.Forced);
            }
            );
        }

        public bool KeyboardShown()
        {
            bool val = false;
            TryCatchMethod.ActionTryCatch(() =>
            {
                var rootView = NavigationUi.Instance.CurrentActivity.Window.DecorView;
                // The threshold is 100 dp, converted to pixels with DisplayDensity. For example,
                // at density 2.75 the threshold is 275 px; a decor bottom of 2400 and a visible
                // bottom of 1500 give a difference of 900, so the keyboard counts as shown.
                var keyboardHeightInPx = 100;
                var visibleBounds = new Rect();
                rootView.GetWindowVisibleDisplayFrame(visibleBounds);

                var heightDiff = rootView.Bottom - visibleBounds.Bottom;
                val = heightDiff > keyboardHeightInPx * NavigationUi.Instance.DisplayDensity;
            }
            );
            // val starts false, so if the block does not reach the assignment the method reports
            // no keyboard.
            return val;
        }

        public void PowerOn()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                PowerManager power = (PowerManager)ApplicationContext.GetSystemService(Context.PowerService);
                // The wake lock is acquired with no timeout; it is kept so it can be released when
                // the screen is destroyed.
                PowerManager.WakeLock wakeLock = power.NewWakeLock(WakeLockFlags.Full | WakeLockFlags.AcquireCausesWakeup, "TAG");
                // The new lock is acquired before the old one is released, so the screen is never
                // left without a held lock.
                wakeLock.Acquire();
                if (_wakeLock != null && _wakeLock.IsHeld)
                {
                    _wakeLock.Release();
                }
                _wakeLock = wakeLock;
            }
            );
        }

        protected Window CurrentWindows
        {
            get
            {
                if (Window != null)
                {
                    return Window;
                }
                return NavigationUi.Instance.CurrentActivity.Window;
            }
        }

        protected virtual void SetWindow()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                // ShowWhenLocked is added when the ScreenOn setting is on, when MonitorSessionId
                // is 0 or more, or when it equals -2. In every other case the flag is cleared.
                if(MainController.Instance.Settings.ValueSetting(SwitchElemetnName.ScreenOn, null) || (AppData.MonitorSessionId >= 0) ||
                    (AppData.MonitorSessionId == -2))
                {
                    CurrentWindow.AddFlags(WindowManagerFlags.ShowWhenLocked);
                }
                else
                {
                    CurrentWindow.ClearFlags(WindowManagerFlags.ShowWhenLocked);
                }
                // These flags are added on every call, whatever the lock-screen setting is.
                Window.AddFlags(WindowManagerFlags.AllowLockWhileScreenOn | WindowManagerFlags.TurnScreenOn | WindowManagerFlags.DismissKeyguard);
                CurrentWindows.AddFlags(WindowManagerFlags.DrawsSystemBarBackgrounds);
                CurrentWindows.ClearFlags(WindowManagerFlags.Fullscreen);
                CurrentWindows.ClearFlags(WindowManagerFlags.TranslucentStatus);

                // From API 26 the keyguard is also dismissed through
                // KeyguardManager.RequestDismissKeyguard.
                if ((int)Build.VERSION.SdkInt >= 26)
                {
                    KeyguardManager keyguardManager = GetSystemService(Context.KeyguardService) as KeyguardManager;
                    keyguardManager?.RequestDismissKeyguard(this, null);
                }                
            }
            );
        }

        public void HideInput(View pView)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                InputMethodManager inputMeth = (InputMethodManager)GetSystemService(InputMethodService);
                inputMeth.HideSoftInputFromWindow(pView.WindowToken, HideSoftInputFlags.NotAlways);
            }
            );
        }
    }
}
