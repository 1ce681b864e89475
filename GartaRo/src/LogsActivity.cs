/*
 * Hosts the logs screen as a single-tab fragment whose page is TableLogs, and forwards its
 * lifecycle to MainController.Instance.Logs. Most lifecycle steps return early unless
 * AppActivity.CurrentWindow names this class, so a fragment that is not the current window does
 * not drive the logs controller. A static Instance is shared: NewInstance reuses it, and OnCreate
 * replaces it with the instance being created.
 */
using Android.Views;
using AndroidX.RecyclerView.Widget;

namespace GartaRo
    {
    public class LogsActivity : BaseFragmentTab
        {
        public static LogsActivity Instance;

        /// <summary>
        /// Returns the existing Instance when there is one, so repeated calls give the same
        /// fragment.
        /// </summary>
        public static LogsActivity NewInstance()
            {
            if (Instance == null) Instance = new LogsActivity();
            return Instance;
            }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Android.OS.Bundle savedInstanceState)
            {
            return inflater.Inflate(Resource.Layout.fragment_home, container, false);
            }

        public override void OnCreate(Android.OS.Bundle savedInstanceState)
            {
            TryCatchMethod.ActionTryCatch(() => {
                base.OnCreate(savedInstanceState);
                Instance = this;
                if (AppActivity.CurrentWindow != this.Class.SimpleName) return;
                ShowBotBar(true);
            });
            }

        /// <summary>
        /// When this is the current window, settings are applied first; then the logs controller
        /// loads before it is told it appears.
        /// </summary>
        public override void OnViewCreated(View view, Android.OS.Bundle savedInstanceState)
            {
            TryCatchMethod.ActionTryCatch(() => {
                base.OnViewCreated(view, savedInstanceState);

                if (AppActivity.CurrentWindow != this.Class.SimpleName)
                    {
                    return;
                    }

                SetSettings();

                MainController.Instance.Logs.ViewDidLoad();
                MainController.Instance.Logs.ViewWillAppear();
            });
            }

        protected override void SetSettings()
            {
            TryCatchMethod.ActionTryCatch(() => {
                if (AppActivity.CurrentWindow != Class.SimpleName) return;
                NavigationUi.Instance.AppActivityMain.OpenMenuEvent();
                SetDefaulNavigation();
                SetStateButtons(addAndFilterType.logButton);
                ShowBotBar(true);
            });
            }

        /// <summary>
        /// Tells the logs controller it disappeared and stops its timers. This runs even when the
        /// fragment is not the current window.
        /// </summary>
        protected override void HideFragment()
            {
            TryCatchMethod.ActionTryCatch(() => {
                base.HideFragment();
                MainController.Instance.Logs.ViewDidDisappear();

                MainController.Instance.Logs.StopTimers();
            });
            }

        protected override void ShowFragment()
            {
            TryCatchMethod.ActionTryCatch(() => {
                base.ShowFragment();

                if (AppActivity.CurrentWindow != this.Class.SimpleName) return;

                MainController.Instance.Logs.ViewWillAppear();

            });
            }

        /// <summary>
        /// While _pagerAdapter is still null, the new titles are only kept in _titles.
        /// </summary>
        public override void UpdateTitles()
            {
            TryCatchMethod.ActionTryCatch(() => {
                _titles = new string[] { Localize.CurrentLanguage.Menu_Logs };
                if (_pagerAdapter == null) return;
                _pagerAdapter.UpdateTitles(_titles);
            });
            }

        /// <summary>
        /// Builds a single page, TableLogs, with the logs title before CreateAdapters, then calls
        /// PositionToEnd on the logs controller.
        /// </summary>
        public override void OnActivityCreated()
            {
            TryCatchMethod.ActionTryCatch(() => {
                _adapters = new AndroidX.Fragment.App.Fragment[]
                {
                    TableLogs.NewInstance
                };

                _titles = new string[]
                {
                    Localize.CurrentLanguage.Menu_Logs
                };
                CreateAdapters();

                MainController.Instance.Logs.PositionToEnd();
            });
            }
        }
    }
