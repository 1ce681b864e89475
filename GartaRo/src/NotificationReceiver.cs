/*
 * Handles taps on notifications posted by FireBaseNotification. When no UI context exists, it
 * launches the loading activity and forwards the title and body. If the mobile service is also
 * down, a command containing "extention=check" first switches on auto-connect and auto-start. When
 * a UI context exists, it asks the running service to open the app, or brings the loading activity
 * forward, and then shows the title and body in an OK dialog.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Content.PM;
using System;

namespace GartaRo
{
    /// <summary>
    /// Not exported, so only intents from this app, such as the PendingIntent built in
    /// SendNotification, reach it.
    /// </summary>
    [BroadcastReceiver(Enabled = true, Exported = false,
          Permission = "android.permission.RECEIVE_BOOT_COMPLETED")]
    [IntentFilter(new[] { "com.trbonet.android.NotificationReceiver" }
        , Categories = new[] { Android.Content.Intent.CategoryDefault }
        , Priority = 9999)]
    public class NotificationReceiver : BroadcastReceiver
    {
        public override void OnReceive(Context context, Intent intent)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                string notifyTitle = string.Empty;
                string notifyBody = string.Empty;
                // Missing keys leave null, which the IsNullOrEmpty checks below treat as empty.
                if (intent.Extras != null)
                {
                    notifyTitle = intent.Extras.GetString(FireBaseNotification.ExtraPushTitle);
                    notifyBody = intent.Extras.GetString(FireBaseNotification.ExtraPushBody);
                }
                if (NavigationUi.Instance == null || NavigationUi.Instance.CurrentContext == null)
                {
                    TryCatchMethod.ActionTryCatch(() =>
                    {
                        if (TRBOnetMobileService.Instance == null)
                        {
                            // A command is present only when SendNotification was called with
                            // startApp true.
                            if (intent.HasExtra(FireBaseNotification.ExtraPushCommand))
                            {
                                var command = intent.GetStringExtra(FireBaseNotification.ExtraPushCommand);
                                // A null command throws here inside the inner try, and launching
                                // still continues.
                                if (command.Contains("extention=check"))
                                {
                                    DataValues.Instance.AutoConnect = true;
                                    DataValues.Instance.AutoStart = true;
                                }
                            }
                        }
                    });
                    Intent newIntent = LoadingActivity.GetLoadingIntent(context);

                    // Both title and body are required before they are forwarded.
                    if (!string.IsNullOrEmpty(notifyTitle)
                        && !string.IsNullOrEmpty(notifyBody))
                    {
                        Bundle extra = new Bundle();
                        extra.PutString(FireBaseNotification.ExtraPushTitle, notifyTitle);
                        extra.PutString(FireBaseNotification.ExtraPushBody, notifyBody);

                        newIntent.PutExtras(extra);
                    }


                    // The flags open the loading activity in its own task, or bring the existing
                    // task to the front.
                    newIntent.SetFlags(ActivityFlags.NewTask | ActivityFlags.ReorderToFront
                            | ActivityFlags.ResetTaskIfNeeded);
                    newIntent.AddCategory(Android.Content.Intent.CategoryLauncher);
                    context.StartActivity(newIntent);


                }
                else
                {
                    if (TRBOnetMobileService.Instance != null)
                    {
                        // The service gets the title and body itself to open the app.
                        TRBOnetMobileService.Instance.OpenApp(notifyTitle, notifyBody);
                    }
                    else
                    {
                        Intent newIntent = LoadingActivity.GetLoadingIntent(NavigationUi.Instance.CurrentContext);
                        newIntent.AddFlags(ActivityFlags.BroughtToFront);
                        NavigationUi.Instance.CurrentContext.StartActivity(newIntent);

                    }

                    if (!string.IsNullOrEmpty(notifyTitle)
                    && !string.IsNullOrEmpty(notifyBody))
                    {
                        // Shown in both cases, after the app is opened or brought forward.
                        MainController.Instance.ShowDialogOk(notifyBody, null, notifyTitle, "");
                    }
                }

            });
        }
    }
}
