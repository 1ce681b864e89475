/*
 * Shows the About tab with the app version and contact links, and restyles the shared activity
 * while the tab is on screen. One instance is reused through NewInstance. OnCreateView inflates a
 * layout that depends on orientation. OnViewCreated then binds the text views and click handlers
 * before calling SetSettings. SetSettings runs again from ShowFragment, but only when
 * AppActivity.CurrentWindow names this class, so a hidden tab never changes the activity's bars or
 * background.
 */
using Android.App;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

using AndroidX.Core.Content;

using System;

namespace GartaRo
{
    public class AboutActivity : BaseFragmentTab
    {
        TextView _versionName;

        /// <summary>
        /// `new` hides the base class's member of the same name, so the base type's Instance and
        /// this one are separate fields.
        /// </summary>
        public static new AboutActivity Instance = null;

        /// <summary>
        /// Creates the fragment lazily on the first call and returns that same object on every
        /// later call.
        /// </summary>
        public static new AboutActivity NewInstance()
        {
            if (Instance == null)
                Instance = new AboutActivity();

            return Instance;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // Portrait and ReversePortrait use the SettingsActivity layout; any other orientation
            // uses SettingsActivityLand.
            var view = AppActivity.Orientation == Android.Content.PM.ScreenOrientation.Portrait || AppActivity.Orientation == Android.Content.PM.ScreenOrientation.ReversePortrait ?
                        inflater.Inflate(Resource.Layout.SettingsActivity, container, false) :
                        inflater.Inflate(Resource.Layout.SettingsActivityLand, container, false);

            // The base result is discarded; the caller receives the view inflated above.
            base.OnCreateView(inflater, container, savedInstanceState);

            return view;
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                base.OnViewCreated(view, savedInstanceState);

                _versionName = view.FindViewById<TextView>(Resource.Id.VersionSettingsText);

                var mail = view.FindViewById<TextView>(Resource.Id.MailSettingsText);
                mail.Text = "info@vendor.example";

                var site = view.FindViewById<TextView>(Resource.Id.LinkSettingsText);
                site.Text = "http://vendor.example";

                // Taps are delegated outward: mail goes to the main activity's OpenMail and the
                // site goes to Login.OpenHomePage.
                mail.Click += (object sender, EventArgs e) => NavigationUi.Instance.AppActivityMain.OpenMail();

                site.Click += (object sender, EventArgs e) => MainController.Instance.Login.OpenHomePage();

                // Runs last because SetLanguage writes to _versionName, which is only assigned
                // above.
                SetSettings();
            });
        }

        protected override void ShowFragment()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                base.ShowFragment();

                if (AppActivity.CurrentWindow != this.Class.SimpleName)
                    return;

                SetSettings();
            });
        }

        protected override void SetSettings()
        {
            // Leaves everything unchanged unless this fragment is the current window.
            if (AppActivity.CurrentWindow != this.Class.SimpleName)
                return;

            TryCatchMethod.ActionTryCatch(() =>
            {

                NavigationUi.Instance.AppActivityMain.OpenMenuEvent();

                SetLanguage();
                SetStateButtons();
                SetDefaulNavigation();
                ShowBotBar(true);

                SetBgMainActivity(MainController.Instance.NightMode ? Resource.Drawable.flat_fon_3000dim : Resource.Drawable.flat_fon_3000);

                SetColorBar(Resource.Color.black_theme_dsbld);

                var bgColor = ContextCompat.GetColor(NavigationUi.Instance.CurrentContext, MainController.Instance.NightMode ? Resource.Color.mainColorDark : Resource.Color.mainColor);
                var bgLindColor = new Color(bgColor);

                SetStatusBarColor(bgLindColor);

                // The window status bar colour is set only on SDK 21 and later.
                if ((int)Android.OS.Build.VERSION.SdkInt >= 21)
                {
                    NavigationUi.Instance.CurrentActivity.Window.SetStatusBarColor(bgLindColor);
                }
            });
        }

        private void SetLanguage()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                // With a version of "1.2" the label reads "<About_Version> 1.2", and in debug mode
                // it becomes "<About_Version> 1.2 Debug".
                string debugText = Localize.CurrentLanguage.About_Version + " " + MainController.Instance.BundleVersion;

                if (AppData.DebugMode)
                {
                    debugText += " Debug";
                }

                _versionName.Text = debugText;
            });
        }
    }
}
