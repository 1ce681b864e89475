using Android.OS;
using Android.Views;

namespace GartaRo
{
    /// <summary>
    /// Jobs window: two pages, current jobs (TableJobs) and the job log (TableJobLogs), filled by
    /// MainController.Jobs; the page chosen tells the controller which list to load.
    /// </summary>
    public class JobsActivity : BaseFragmentTab
    {
        public static JobsActivity Instance;

        public static JobsActivity NewInstance()
        {
            if (Instance == null)
                Instance = new JobsActivity();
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
            return inflater.Inflate(Resource.Layout.FragmentTab, container, false);
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                base.OnViewCreated(view, savedInstanceState);
                MainController.Instance.Jobs.ViewDidLoad();
                if (AppActivity.CurrentWindow != Class.SimpleName) return;
                SetSettings();
                MainController.Instance.Jobs.ViewWillAppear();
            });
        }

        /// <summary>
        /// Reloads the list shown, for example after a job notification was opened.
        /// </summary>
        public void ReOpen()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (AppActivity.CurrentWindow != Class.SimpleName) return;
                MainController.Instance.Jobs.ViewWillAppear();
                SetSettings();
            });
        }

        protected override void Click(int position)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                base.Click(position);
                MainController.Instance.Jobs.ClickEvent(position);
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
                MainController.Instance.Jobs.ViewWillAppear();
            });
        }

        protected override void HideFragment()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                MainController.Instance.Jobs.ViewWillDisappear();
                base.HideFragment();
                MainController.Instance.Jobs.ViewDidDisappear();
            });
        }

        private void SetTitles()
        {
            _titles = new string[] { Localize.CurrentLanguage.Jobs_CurrentJob, Localize.CurrentLanguage.Jobs_JobsLob };
        }

        public override void UpdateTitles()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (_pagerAdapter == null) return;
                SetTitles();
                _pagerAdapter.UpdateTitles(_titles);
            });
        }

        public override void OnActivityCreated()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                _adapters = new AndroidX.Fragment.App.Fragment[]
                {
                    TableJobs.NewInstance,
                    TableJobLogs.NewInstance
                };
                SetTitles();
                CreateAdapters();
                SetItem(MainController.Instance.Jobs.LogWindow ? 1 : 0);
            });
        }
    }
}
