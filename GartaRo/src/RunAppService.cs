/*
 * Keeps a broadcast receiver for one action registered for as long as this service exists. OnBind
 * returns null, so the service can be started but not bound. The static State flag is true between
 * OnCreate and OnDestroy.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Net;
using Android.OS;
using Android.Provider;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using AndroidX.Core.App;
using AndroidX.Core.Content;
using GartaRo;

namespace GartaRo
{
    [Service]
    public class RunAppService : Service
    {
        private CheckServiceReceiver _checkServiceReceiver;
        /// <summary>
        /// This flag is static, so it is shared by every instance and is readable without a
        /// reference to the service.
        /// </summary>
        public static bool State = false;
        public override IBinder OnBind(Intent intent)
        {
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
            // On API 33 and later a receiver must be registered with an explicit export flag, so
            // those versions go through ContextCompat with Exported.
            if ((int)Build.VERSION.SdkInt >= 33) AndroidX.Core.Content.ContextCompat.RegisterReceiver(Android.App.Application.Context, receiver, filter, (int)ReceiverFlags.Exported);
            else Android.App.Application.Context.RegisterReceiver(receiver, filter);
        }
        private void RegisterBroadcastReceiver()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                _checkServiceReceiver = new CheckServiceReceiver();
                IntentFilter checkServiceFilter = new IntentFilter();
                checkServiceFilter.AddAction("com.trbonet.android.CheckServiceString");
                AppRegisterReceiver(_checkServiceReceiver, checkServiceFilter);
            });
        }

        public void UnregisterChechService()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (_checkServiceReceiver != null)
                {
                    // The receiver was registered on the application context, so it must be
                    // unregistered from that same context.
                    Android.App.Application.Context.UnregisterReceiver(_checkServiceReceiver);
                }
                _checkServiceReceiver.CancelCheck(Android.App.Application.Context);
                _checkServiceReceiver = null;
            });

        }

    }
}
