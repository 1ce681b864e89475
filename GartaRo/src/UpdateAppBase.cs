using System.Threading.Tasks;
using Android.Content;
using Android.Gms.Extensions;
using Xamarin.Google.Android.Play.Core.AppUpdate;

namespace GartaRo
{
    /// <summary>
    /// Decides when the "update available" dialog of UpdateApp is shown and what its Update and
    /// Skip buttons do. The dialog shows when NewVersion, the newest published version, differs
    /// from the installed one and was not skipped, and only where Google Play is available.
    /// </summary>
    public abstract class UpdateAppBase
    {
        protected string _packageName = string.Empty;
        protected string _currentVersion = string.Empty;
        private string _skipVersion = string.Empty;

        /// <summary>
        /// Newest published version of the app; empty while unknown.
        /// </summary>
        public string NewVersion = string.Empty;

        public abstract void CloseDialog();

        protected abstract bool GoogleAvailability(Context context);

        protected abstract void ShowAlert(Context context);

        /// <summary>
        /// Notes the app's package and its installed version, and asks Google Play for the newest
        /// published one; both are version codes, as the store gives them.
        /// </summary>
        public void ChechVersion(string packageName)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                _packageName = packageName;
                _currentVersion = Android.App.Application.Context.PackageManager.GetPackageInfo(packageName, 0).LongVersionCode.ToString();
                AppUpdateManagerFactory.Create(Android.App.Application.Context).AppUpdateInfo.AsAsync<AppUpdateInfo>()
                    .ContinueWith(info => NewVersion = info.Result.AvailableVersionCode().ToString(), TaskContinuationOptions.OnlyOnRanToCompletion);
            });
        }

        public void CheckUpdate(Context context)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (string.IsNullOrEmpty(NewVersion) || NewVersion == _currentVersion || NewVersion == _skipVersion) return;
                if (!GoogleAvailability(context)) return;
                ShowAlert(context);
            });
        }

        /// <summary>
        /// Opens the app's page in Google Play.
        /// </summary>
        protected void GetUpdate(Context context)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                CloseDialog();
                var intent = new Intent(Intent.ActionView, Android.Net.Uri.Parse("market://details?id=" + _packageName));
                intent.AddFlags(ActivityFlags.NewTask);
                context.StartActivity(intent);
            });
        }

        /// <summary>
        /// The skipped version is not offered again while the app runs.
        /// </summary>
        protected void SkipClick()
        {
            _skipVersion = NewVersion;
            CloseDialog();
        }
    }
}
