/*
 * Consumes key events whose code equals KEYCODE_BIXBY so they go no further, and hands every other
 * key to the base accessibility handler. RegisterService starts the service and then binds this
 * same instance to it as the connection callback. Any failure there is logged instead of thrown.
 * The accessibility-event, interrupt and connection callbacks do nothing.
 */
using System;

using Android.App;
using Android.AccessibilityServices;
using Android.Content;
using Android.Runtime;
using Android.OS;


using Android.Views.Accessibility;
using Android.Views;
using Android.Content.PM;
using Android.Media;

using Java.Lang;

namespace GartaRo
{
    public class BixbyInterceptService : AccessibilityService, IServiceConnection
    {
        /// <summary>
        /// Key code compared in OnKeyEvent; it is cast to Keycode there because the value is held
        /// as a plain int.
        /// </summary>
        private static int KEYCODE_BIXBY = 1082;
        public void RegisterService(Context context)
        {
            try
            {
                Intent intentBixbyService = new Intent(context, typeof(BixbyInterceptService));
                // The service never calls StartForeground, so it is started as a plain service on
                // every version; from Android O on a background start throws and is caught below.
                if (Build.VERSION.SdkInt >= BuildVersionCodes.O)
                {
                    context.StartService(intentBixbyService);
                }
                else
                {
                    context.StartService(intentBixbyService);
                }
                // AutoCreate creates the service if it is not already running; this instance
                // receives the connection callbacks, which are empty below.
                context.BindService(intentBixbyService, this, Bind.AutoCreate);
            }
            catch (System.Exception ex)
            {
                // Only the stack trace is logged, not the exception message.
                EventManager.AddLog?.Invoke($"{ex.StackTrace}", LogsState.Error);
            }
        }

        protected override bool OnKeyEvent(KeyEvent e)
        {

             // Only the key code is checked, not the action, so both the press and the release of
             // this key are swallowed; returning true stops delivery to the rest of the system.
             if (e.KeyCode == (Keycode)BixbyInterceptService.KEYCODE_BIXBY )
             {
                return true;
             }

            return base.OnKeyEvent(e);
        }

        public override void OnAccessibilityEvent(AccessibilityEvent e)
        {
        }

        public override void OnInterrupt()
        {
        }

        protected override void OnServiceConnected()
        {
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

        public void OnServiceConnected(ComponentName? name, IBinder service)
        {
        }

        public void OnServiceDisconnected(ComponentName? name)
        {
        }
    }

}
