/*
 * Android side of the in-app update prompt. It reports whether Google Play services is available
 * and shows a non-cancelable update dialog. The dialog's buttons hand off to GetUpdate or
 * SkipClick from UpdateAppBase, and CloseDialog cancels the dialog that is showing.
 */
using Android.Content;
using Android.Gms.Common;
using AndroidBase;

namespace GartaRo
{
    public class UpdateApp : UpdateAppBase
    {
        /// <summary>
        /// Holds the most recently shown dialog; CloseDialog cancels it and clears the reference.
        /// </summary>
        private AndroidX.AppCompat.App.AlertDialog _alertDialog;

        public override void CloseDialog()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (_alertDialog is not null)
                {
                    _alertDialog.Cancel();
                    _alertDialog = null;
                }
            });
        }

        protected override bool GoogleAvailability(Context context)
        {
            // Starts true and becomes false only when Play services reports a result other than
            // Success.
            var val = true;

            TryCatchMethod.ActionTryCatch(() =>
            {
                var availability = GoogleApiAvailability.Instance;
                var iGooglePlayServices = availability.IsGooglePlayServicesAvailable(context);

                if (iGooglePlayServices != ConnectionResult.Success)
                {
                    val = false;
                }
            });

            return val;
        }

        protected override void ShowAlert(Context context)
        {
            // The dialog is built and shown through MainThread.Work, so callers on other threads
            // can use this method.
            MainThread.Work(() =>
            {
                TryCatchMethod.ActionTryCatch(() =>
                {
                    AndroidX.AppCompat.App.AlertDialog.Builder builder;

                    // Night mode uses the DarkDialog style; otherwise the default theme is used.
                    if (MainController.Instance.NightMode)
                        builder = new AndroidX.AppCompat.App.AlertDialog.Builder(context, Resource.Style.DarkDialog);
                    else
                        builder = new AndroidX.AppCompat.App.AlertDialog.Builder(context);
                    builder.SetTitle(Localize.CurrentLanguage.UpdateMessage_UpdateAvailable);
                    builder.SetMessage(Localize.CurrentLanguage.UpdateMessage_UpdateAvailableMessage);
                    builder.SetPositiveButton(Localize.CurrentLanguage.UpdateMessage_Update, (senderAlert, args) =>
                    {
                        GetUpdate(context);
                    });
                    builder.SetNegativeButton(Localize.CurrentLanguage.UpdateMessage_Skip, (senderAlert, args) =>
                    {
                        SkipClick();
                    });
                    // Back press and outside taps cannot dismiss it, so it closes only through a
                    // button or CloseDialog.
                    builder.SetCancelable(false);
                    _alertDialog = builder.Create();
                    _alertDialog.Show();
                });
            });
        }
    }
}
