using System.Collections.Generic;
using Android.OS;
using Android.Views;
using Android.Widget;

namespace GartaRo
{
    /// <summary>
    /// List of the beacons in range, shown by BeaconsActivity and filled by BeaconsController. A
    /// hint line above the list tells why no scan can run (Bluetooth off, no location permission,
    /// location off); while scanning works the hint is hidden and a scanning icon shows until the
    /// first beacon is found.
    /// </summary>
    public class TableBeacons : TableBase
    {
        const string ARG_PAGE = "ARG_TableBeaconsFragment";
        const int PageNumber = 1;

        private static TableBeacons Instance;
        public static TableBeacons NewInstance
        {
            get
            {
                if (Instance == null)
                {
                    Instance = new TableBeacons();
                    var args = new Bundle();
                    args.PutInt(ARG_PAGE, PageNumber);
                    Instance.Arguments = args;
                }
                return Instance;
            }
            set { Instance = value; }
        }

        /// <summary>
        /// Beacon key to row, so a beacon seen again replaces its row instead of adding one.
        /// </summary>
        protected Dictionary<string, BeaconType> _rangeList = new Dictionary<string, BeaconType>();
        private TextView _textPermission;
        private StateLocationText _state = StateLocationText.NoTest;
        private ImageView _animationIco;

        protected TableBeacons_Adapter adapter;
        protected TableBeacons_Adapter _adapter
        {
            get
            {
                if (adapter == null)
                {
                    adapter = new TableBeacons_Adapter(NavigationUi.Instance.CurrentActivity,
                        Resource.Layout.BeaconItem, new List<BeaconType>());
                    adapter.SetNotifyOnChange(false);
                }
                return adapter;
            }
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            Instance = this;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = inflater.Inflate(Resource.Layout.BeaconsList, container, false);
            _textPermission = view.FindViewById<TextView>(Resource.Id.TextPermission);
            _textPermission.Click += (sender, e) => PermissionClick();
            _animationIco = view.FindViewById<ImageView>(Resource.Id.AnimationIco);
            SetBgColor(view);
            InitEvent(view);
            return view;
        }

        public override int TableItemsCount { get { return _rangeList.Count; } }

        public override void InitAdapter()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (_listView != null) _listView.Adapter = _adapter;
            });
        }

        public void AddRange(List<KeyValuePair<string, BeaconType>> beacons)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                foreach (var beacon in beacons)
                {
                    if (_rangeList.ContainsKey(beacon.Key))
                        _adapter.Remove(_rangeList[beacon.Key]);
                    _rangeList[beacon.Key] = beacon.Value;
                    _adapter.Add(beacon.Value);
                }
                _adapter.NotifyDataSetChanged();
                if (_rangeList.Count > 0) TimerAnimationStop();
            });
        }

        public void RemoveRange(List<KeyValuePair<string, BeaconType>> beacons)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                foreach (var beacon in beacons)
                {
                    if (!_rangeList.ContainsKey(beacon.Key)) continue;
                    _adapter.Remove(_rangeList[beacon.Key]);
                    _rangeList.Remove(beacon.Key);
                }
                _adapter.NotifyDataSetChanged();
            });
        }

        public override void ClearRange(TypeSwich typeSwich)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                _rangeList.Clear();
                _adapter.Clear();
                _adapter.NotifyDataSetChanged();
                base.ClearRange(typeSwich);
            });
        }

        /// <summary>
        /// An empty text hides the hint; the scanning icon shows only while there is no hint and
        /// no beacon yet.
        /// </summary>
        public void SetTextPermission(string text, StateLocationText state)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (_textPermission == null) return;
                _state = state;
                _textPermission.Text = text;
                _textPermission.Visibility = string.IsNullOrEmpty(text) ? ViewStates.Gone : ViewStates.Visible;
                if (string.IsNullOrEmpty(text) && _rangeList.Count == 0)
                {
                    _animationIco.Visibility = ViewStates.Visible;
                    _animationIco.StartAnimation(Android.Views.Animations.AnimationUtils.LoadAnimation(NavigationUi.Instance.CurrentContext, Resource.Animation.rotate_corners));
                }
                else TimerAnimationStop();
            });
        }

        /// <summary>
        /// The hint reads "Press to ...": a press does what it names (Bluetooth on, the location
        /// permission, the location settings).
        /// </summary>
        private void PermissionClick()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                switch (_state)
                {
                    case StateLocationText.BluetoothDisable: TRBOnetMobileService.Instance?.BluetothEnable(true); break;
                    case StateLocationText.LocationPermissionDenied: NavigationUi.Instance.GetLocationPermission(true); break;
                    case StateLocationText.LocationDisable: NavigationUi.Instance.EnableGPS(); break;
                }
            });
        }

        public void TimerAnimationStop()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (_animationIco == null) return;
                _animationIco.ClearAnimation();
                _animationIco.Visibility = ViewStates.Gone;
            });
        }
    }
}
