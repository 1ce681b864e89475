using Android.OS;
using Android.Views;

namespace GartaRo
{
    /// <summary>
    /// Map window: the Google map (from MapFragment) with the radios and beacons that
    /// MainController.Maps draws on it, a filter button and a search button.
    /// </summary>
    public class MapsActivity : MapFragment
    {
        public static MapsActivity Instance;

        public static MapsActivity NewInstance()
        {
            if (Instance == null)
                Instance = new MapsActivity();
            return Instance;
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            Instance = this;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            return inflater.Inflate(Resource.Layout.MapsActivity, container, false);
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                base.OnViewCreated(view, savedInstanceState);
                if (AppActivity.CurrentWindow != Class.SimpleName) return;
                ShowMap();
            });
        }

        protected override void ShowFragment()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                base.ShowFragment();
                if (AppActivity.CurrentWindow != Class.SimpleName) return;
                ShowMap();
            });
        }

        /// <summary>
        /// The controller subscribes to MapReadyAction before the map is requested, so the
        /// markers are drawn as soon as the map is ready.
        /// </summary>
        private void ShowMap()
        {
            SetSettings();
            MainController.Instance.Maps.ViewDidAppear();
            InitMapFragment(Resource.Id.map);
            MainController.Instance.Maps.ViewWillAppear();
        }

        protected override void HideFragment()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                MainController.Instance.Maps.ViewDidDisappear();
            });
            base.HideFragment();
        }

        public override void OnDestroyView()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                MainController.Instance.Maps.DestroyView();
            });
            base.OnDestroyView();
        }

        protected override void SetSettings()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (AppActivity.CurrentWindow != Class.SimpleName) return;
                NavigationUi.Instance.AppActivityMain.OpenMenuEvent();
                SetDefaulNavigation();
                // Bar icon 1 opens the filter and icon 2 the search; MapController binds both.
                SetStateButtons(new addAndFilterType[] { addAndFilterType.filterButton, addAndFilterType.searchButton });
                ShowBotBar(true);
            });
        }

        /// <summary>
        /// Called after the map filter changed: the markers are drawn again with the new filter.
        /// </summary>
        public void UpdateWindow()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                MainController.Instance.Maps.ClearMarkers();
                MainController.Instance.Maps.MapShowAnnotations();
            });
        }
    }
}
