/*
 * Supplies the Android side of UpdateAppBase: a Google Play Services availability check and an
 * update-available dialog. The dialog's buttons call back into the base class, GetUpdate for
 * Update and SkipClick for Skip. The open dialog is kept in _alertDialog so that CloseDialog can
 * dismiss it later.
 */
using Android.Content;
using AndroidBase;
using AndroidX.AppCompat.App;
using static Localize;

namespace GartaRo
{
    public class UpdateApp : UpdateAppBase
    {
        AlertDialog? _alertDialog = null;

        public override void CloseDialog()
        {
            try
            {
                if (_alertDialog != null)
                {
                    _alertDialog.Cancel();
                    // Clearing the field makes a second CloseDialog call do nothing.
                    _alertDialog = null;
                }
            }
            catch
            {

            }

        }

        protected override bool GoogleAvailability(Context context)
        {
            // val starts true, so only a result other than Success reports Play Services as
            // unavailable.
            bool val = true;
            TryCatchMethod.ActionTryCatch(() =>
            {
                var isAvailable = Android.Gms.Common.GoogleApiAvailability.Instance.IsGooglePlayServicesAvailable(context);

                if (isAvailable != Android.Gms.Common.ConnectionResult.Success)
                {
                    val = false;
                    return;
                }


            });
            return val;
        }

        protected override void ShowAlert(Context context)
        {
            // Dialog creation goes through MainThread.Work because Android views must be built on
            // the UI thread.
            MainThread.Work(() =>
            {
                var alertDialog = new AlertDialog.Builder(context, Resource.Style.MaterialDialogTheme);

                alertDialog.SetTitle(CurrentLanguage.UpdateMessage_UpdateAvailable);

                alertDialog.SetMessage(CurrentLanguage.UpdateMessage_UpdateAvailableMessage);


                alertDialog.SetPositiveButton(CurrentLanguage.UpdateMessage_Update, (senderAlert, args) =>
                {
                    this.GetUpdate(context);
                });

                alertDialog.SetNegativeButton(CurrentLanguage.UpdateMessage_Skip, (senderAlert, args) =>
                {
                    this.SkipClick();
                });

                // The dialog can't be dismissed with back or an outside tap. It closes only
                // through Update, Skip or CloseDialog.
                alertDialog.SetCancelable(false);

                _alertDialog = alertDialog.Create();

                _alertDialog.Show();
            });
        }
    }
}
