/*
 * Handles taps on the notifications that FireBaseNotification posts, reading back the title, body
 * or command from the tap intent. With no active UI context it launches LoadingActivity, passing
 * the title and body only when both are present. Before that, when the service is not running and
 * the command contains "extention=check", it sets the auto-connect and auto-start flags. With a UI
 * context, it opens the app through the service or starts LoadingActivity, then shows the message
 * in an OK dialog. All of this runs inside TryCatchMethod.ActionTryCatch.
 */
using System;
using System.Linq;
using System.Text;
using Android.App;
using Android.Content;
using AndroidBase;

namespace GartaRo
{
    /// <summary>
    /// Приема данных о нажатии из уведомления от NotificationManager
    /// </summary>
    [BroadcastReceiver(Enabled = true, Exported = false, Permission = "android.permission.RECEIVE_BOOT_COMPLETED")]
    [IntentFilter(new string[] { "com.ralrenex.trbosos.NotificationReceiver" }, Categories = new[] { "android.intent.category.DEFAULT" }, Priority = 9999)]
    public class NotificationReceiver : BroadcastReceiver
    {
        public override void OnReceive(Context context, Intent intent)
        {
            TryCatchMethod.ActionTryCatch(
            () =>
            {
                var title = string.Empty;
                var body = string.Empty;
                if (intent.Extras != null)
                {
                    title = intent.Extras.GetString(FireBaseNotification.ExtraPushTitle);
                    body = intent.Extras.GetString(FireBaseNotification.ExtraPushBody);
                }
                // No navigation instance or current context means no screen of the app is showing,
                // so the launch below uses the receiver context.
                if (NavigationUi.Instance == null || NavigationUi.Instance.CurrentContext == null)
                {
                    TryCatchMethod.ActionTryCatch(
                        () =>
                        {
                            // The command is checked only on this path. When the UI is already
                            // showing, a command on the tap intent is ignored.
                            if (TRBOSOSService.Instance == null && intent.HasExtra(FireBaseNotification.ExtraPushCommand) && intent.GetStringExtra(FireBaseNotification.ExtraPushCommand).Contains("extention=check"))
                            {                                
                                DataValues.Instance.AutoConnect = true;
                                DataValues.Instance.AutoStart = true;
                            }
                        }
                    );


                    #region Старт при закрытом приложении

                    Intent hsintent = new Intent(context, typeof(LoadingActivity));
                    // Title and body are forwarded only as a pair. If either is empty,
                    // LoadingActivity is started with neither.
                    if (!string.IsNullOrEmpty(title) && !string.IsNullOrEmpty(body))
                    {
                        hsintent.PutExtra(FireBaseNotification.ExtraPushTitle, title);
                        hsintent.PutExtra(FireBaseNotification.ExtraPushBody, body);
                    }

                    // NewTask is required when starting from a receiver. ResetTaskIfNeeded and
                    // ReorderToFront bring an existing task forward instead of stacking another
                    // copy.
                    hsintent.SetFlags(ActivityFlags.NewTask | ActivityFlags.ResetTaskIfNeeded | ActivityFlags.ReorderToFront);
                    hsintent.AddCategory(Android.Content.Intent.CategoryLauncher);
                    context.StartActivity(hsintent);
                    #endregion
                }
                else
                {
                    if (TRBOSOSService.Instance != null)
                    {
                        // The empty arguments are passed exactly as written.
                        TRBOSOSService.Instance.OpenApp("","");
                    }
                    else
                    {
                        Intent hsintent = new Intent(NavigationUi.Instance.CurrentContext, typeof(LoadingActivity));
                        hsintent.AddFlags(ActivityFlags.BroughtToFront);
                        NavigationUi.Instance.CurrentContext.StartActivity(hsintent);

                    }

                    // The dialog needs both parts. A tap that carried only a command shows nothing
                    // here.
                    if (!string.IsNullOrEmpty(title) && !string.IsNullOrEmpty(body))
                    {
                        MainController.Instance.ShowDialogOk(body, null, title, "");
                    }
                }
            }
            );
        }
    }
}
