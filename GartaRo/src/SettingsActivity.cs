using Android.OS;
using Android.Views;

namespace GartaRo
{
    /// <summary>
    /// Settings window: one page holding TableSettingsList, filled by MainController.Settings.
    /// </summary>
    public class SettingsActivity : BaseFragmentTab
    {
        public static SettingsActivity Instance;

        public static SettingsActivity NewInstance()
        {
            if (Instance == null)
                Instance = new SettingsActivity();
            return Instance;
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                base.OnCreate(savedInstanceState);
                Instance = this;
                if (AppActivity.CurrentWindow != Class.SimpleName) return;
                ShowBotBar(true);
            });
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            return inflater.Inflate(Resource.Layout.fragment_home, container, false);
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                base.OnViewCreated(view, savedInstanceState);
                MainController.Instance.Settings.ViewDidLoad();
                if (AppActivity.CurrentWindow != Class.SimpleName) return;
                SetSettings();
                MainController.Instance.Settings.ViewWillAppear();
            });
        }

        protected override void SetSettings()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (AppActivity.CurrentWindow != Class.SimpleName) return;
                NavigationUi.Instance.AppActivityMain.OpenMenuEvent();
                SetDefaulNavigation();
                SetStateButtons();
                ShowBotBar(true);
            });
        }

        protected override void ShowFragment()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                base.ShowFragment();
                if (AppActivity.CurrentWindow != Class.SimpleName) return;
                MainController.Instance.Settings.ViewWillAppear();
            });
        }

        protected override void HideFragment()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                MainController.Instance.Settings.ViewDidDisappear();
                base.HideFragment();
            });
        }

        public override void UpdateTitles()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                _titles = new string[] { Localize.CurrentLanguage.Menu_Settings };
                if (_pagerAdapter == null) return;
                _pagerAdapter.UpdateTitles(_titles);
            });
        }

        public override void OnActivityCreated()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                _adapters = new AndroidX.Fragment.App.Fragment[] { TableSettingsList.NewInstance };
                _titles = new string[] { Localize.CurrentLanguage.Menu_Settings };
                CreateAdapters();
            });
        }
    }
}
