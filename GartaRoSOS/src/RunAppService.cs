/*
 * Runs a started-only service whose lifetime brackets a CheckServiceReceiver listening for one
 * broadcast action. The static State flag reports whether the service is alive. OnCreate registers
 * the receiver and sets State true. OnDestroy unregisters it, calls CancelCheck on it and sets
 * State false. Both steps run inside TryCatchMethod.ActionTryCatch.
 */
using Android.App;
using Android.Content;
using Android.OS;
using AndroidX.Core.App;
using AndroidX.Core.Content;

namespace GartaRo
{
    [Service]
    public class RunAppService : Service
    {
        private CheckServiceReceiver _checkServiceReceiver;

        /// <summary>
        /// Static and shared process-wide; it is true only between OnCreate and OnDestroy of this
        /// service.
        /// </summary>
        public static bool State;

        public override IBinder OnBind(Intent intent)
        {
            // Returning null refuses binding, so this service can only be started, never bound.
            return null;
        }

        public override void OnCreate()
        {
            RegisterBroadcastReceiver();

            State = true;
        }

        public override void OnDestroy()
        {
            UnregisterChechService();

            State = false;
        }

        private void AppRegisterReceiver(BroadcastReceiver receiver, IntentFilter filter)
        {
            // From API 33 a runtime-registered receiver must declare whether it is exported, which
            // ContextCompat supplies; older versions use the plain overload. Both register on the
            // application context, not the service's own.
            if (Build.VERSION.SdkInt >= BuildVersionCodes.Tiramisu)
                ContextCompat.RegisterReceiver(Application.Context, receiver, filter, ContextCompat.ReceiverExported);
            else
                Android.App.Application.Context.RegisterReceiver(receiver, filter);
        }

        private void RegisterBroadcastReceiver()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                _checkServiceReceiver = new CheckServiceReceiver();

                var filter = new IntentFilter();
                filter.AddAction("com.trbonet.trbosos.CheckServiceString");

                AppRegisterReceiver(_checkServiceReceiver, filter);
            });
        }

        public void UnregisterChechService()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (_checkServiceReceiver != null)
                {
                    Application.Context.UnregisterReceiver(_checkServiceReceiver);
                }

                _checkServiceReceiver.CancelCheck(Application.Context);

                _checkServiceReceiver = null;
            });
        }
    }
}
