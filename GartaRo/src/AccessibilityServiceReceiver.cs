using Android.App;
using Android.Runtime;
using Android.Content;
using Android.OS;
using Android.Views.Accessibility;
using Android.Widget;
using System;
using Android.AccessibilityServices;
using Android.Util;
using Android.Views;
using static Android.Views.ViewGroup;

namespace GartaRo
{
    /// <summary>
    /// Registered as an accessibility service so hardware key presses reach the app even when its
    /// own activity is not in the foreground.
    /// </summary>
    [Service(Exported = true, Name ="com.ralrenex.android.AccessibilityServiceReceiver")]
    [IntentFilter(new[] { "android.accessibilityservice.AccessibilityService" })]
    [MetaData("android.accessibilityservice", Resource = "@xml/accessibilityservice_config")]
    public class AccessibilityServiceReceiver : AccessibilityService
    {
        public AccessibilityServiceReceiver() { }

        public override void OnInterrupt() { }
        public override void OnAccessibilityEvent(AccessibilityEvent e)
        {
        }
        protected override bool OnKeyEvent(KeyEvent e)
        { 
            bool? result = default;
            // While the app is in the foreground the activity receives keys itself, so the event
            // is left to the default handling.
            if (!AppData.AppInBackground) return base.OnKeyEvent(e);
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (NavigationUi.Instance != null && NavigationUi.Instance.AppActivityMain != null)
                {
                    // Only Down and Up are forwarded; any other action leaves result null and
                    // falls through to the base handler.
                    if (e.Action == KeyEventActions.Down)
                    {
                        result = ((Activity)NavigationUi.Instance.AppActivityMain).OnKeyDown(e.KeyCode, e);
                    }

                    if (e.Action == KeyEventActions.Up)
                    {
                        result = ((Activity)NavigationUi.Instance.AppActivityMain).OnKeyUp(e.KeyCode, e);
                    }
                }
            });
            // A null result means no activity was available or the forwarding threw, so the system
            // decides whether the key is consumed.
            if (result != null) return (bool)result;

            return base.OnKeyEvent(e);
        }
    }
}
