using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;

namespace GartaRo
{
    /// <summary>
    /// Push-to-talk and call window: the talk button, the call-alert and message buttons, the
    /// volume slider, the caller's name and icon, a small map of the caller and, in video calls,
    /// the two video views with their buttons. MainController.PTT drives every element, so the
    /// elements are static, bound each time the view is inflated.
    /// </summary>
    public class PTTActivity : MapFragment
    {
        public static PTTActivity Instance;

        public static PTTActivity NewInstance()
        {
            if (Instance == null)
                Instance = new PTTActivity();
            return Instance;
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            Instance = this;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = AppActivity.Orientation == ScreenOrientation.Portrait || AppActivity.Orientation == ScreenOrientation.ReversePortrait ?
                inflater.Inflate(Resource.Layout.ptt_activity_port, container, false) :
                inflater.Inflate(Resource.Layout.ptt_activity, container, false);

            PTTLayout = view.FindViewById(Resource.Id.relativeLayoutPTT);
            PttButtonElement = view.FindViewById<ImageView>(Resource.Id.PttButton);
            ButtonSelectElement = view.FindViewById<ImageView>(Resource.Id.ButtonSelect);
            CallAlertButtonElement = view.FindViewById(Resource.Id.CallAlertButton);
            CallAlertButtonIco = view.FindViewById<ImageView>(Resource.Id.CallAlertImage);
            OpenMessageButtonElement = view.FindViewById(Resource.Id.OpenMessageButton);
            OpenMessageButtonIco = view.FindViewById<ImageView>(Resource.Id.OpenMessageImage);
            VolumeSliderElement = view.FindViewById<SeekBar>(Resource.Id.VolumeSlider);
            VolumeLabelElement = view.FindViewById<TextView>(Resource.Id.VolumeLabel);
            MinLabelElement = view.FindViewById<TextView>(Resource.Id.MinLabel);
            MaxLabelElement = view.FindViewById<TextView>(Resource.Id.MaxLabel);
            LabelQueuedElement = view.FindViewById<TextView>(Resource.Id.textQueuedPTT);
            UserIdCenterLabelElement = view.FindViewById<TextView>(Resource.Id.UserIdCenterLabel);
            UserNameCenterLabelElement = view.FindViewById<TextView>(Resource.Id.UserNameCenterLabel);
            SenderLabelElement = view.FindViewById<TextView>(Resource.Id.SenderLabel);
            LabelIcoElement = view.FindViewById<TextView>(Resource.Id.LabelIco);
            IcoMainElement = view.FindViewById<ImageView>(Resource.Id.IcoMain);
            UserIcoElement = view.FindViewById<ImageView>(Resource.Id.UserIco);
            TopImageElement = view.FindViewById(Resource.Id.top_image);
            MapLayout = view.FindViewById<FrameLayout>(Resource.Id.mapPtt);

            VideoLayout = view.FindViewById(Resource.Id.VideoLayout);
            VideoLayoutButtons = view.FindViewById<LinearLayout>(Resource.Id.relativeLayoutButtons);
            VideoLayoutSize = view.FindViewById(Resource.Id.LayoutSize);
            ViewLocalVideo = view.FindViewById<Com.Portsip.PortSIPVideoRenderer>(Resource.Id.LocalVideo);
            ViewRemoteVideo = view.FindViewById<Com.Portsip.PortSIPVideoRenderer>(Resource.Id.RemoteVideo);
            ChangeCamera = view.FindViewById(Resource.Id.ChangeCamera);
            ChangeCameraIco = view.FindViewById<ImageView>(Resource.Id.IconChangeCamera);
            ChangeSize = view.FindViewById(Resource.Id.ChangeSize);
            ChangeSizeIco = view.FindViewById<ImageView>(Resource.Id.IconChangeSize);
            DiscardCall = view.FindViewById(Resource.Id.DiscardCall);
            DiscardCallIco = view.FindViewById<ImageView>(Resource.Id.IconDiscardCall);
            MuteMic = view.FindViewById(Resource.Id.MuteSound);
            MuteMicIco = view.FindViewById<ImageView>(Resource.Id.IconMuteSound);
            MuteCamera = view.FindViewById(Resource.Id.MuteVideo);
            MuteCameraIco = view.FindViewById<ImageView>(Resource.Id.IconMuteVideo);
            ChangeVoice = view.FindViewById(Resource.Id.ChangeVoice);
            ChangeVoiceIco = view.FindViewById<ImageView>(Resource.Id.IconSoundMode);
            RecordCam = view.FindViewById(Resource.Id.RecordCam);
            RecIcoBg = view.FindViewById<ImageView>(Resource.Id.IconRecordCam);
            RecIcoState = view.FindViewById<ImageView>(Resource.Id.IconRecordCamState);
            SizeVideoStream = view.FindViewById(Resource.Id.SizeCam);
            VideoStreamIco = view.FindViewById<ImageView>(Resource.Id.IconSizeCam);

            InitMapFragment(Resource.Id.mapPtt);
            return view;
        }

        /// <summary>
        /// The controller binds its handlers to the elements once per inflated view; appearing
        /// happens only when this window is current, otherwise ShowFragment does it later.
        /// </summary>
        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                base.OnViewCreated(view, savedInstanceState);
                MainController.Instance.PTT.ViewDidLoad();
                if (AppActivity.CurrentWindow != Class.SimpleName) return;
                Appear();
            });
        }

        protected override void ShowFragment()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                base.ShowFragment();
                if (AppActivity.CurrentWindow != Class.SimpleName) return;
                InitMapFragment(Resource.Id.mapPtt);
                Appear();
            });
        }

        private void Appear()
        {
            SetSettings();
            MainController.Instance.PTT.ViewWillAppear();
            MainController.Instance.PTT.ViewDidAppear();
        }

        protected override void HideFragment()
        {
            base.HideFragment();
            TryCatchMethod.ActionTryCatch(() =>
            {
                MainController.Instance.PTT.ViewWillDisappear();
                MainController.Instance.PTT.ViewDidDisappear();
            });
        }

        public override void OnResume()
        {
            base.OnResume();
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (AppActivity.CurrentWindow != Class.SimpleName) return;
                MainController.Instance.PTT.OnResume();
            });
        }

        public override void OnPause()
        {
            base.OnPause();
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (AppActivity.CurrentWindow != Class.SimpleName) return;
                MainController.Instance.PTT.OnPause();
            });
        }

        /// <summary>
        /// The menu button is a back button here; the controller sets its handler.
        /// </summary>
        protected override void SetSettings()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (AppActivity.CurrentWindow != Class.SimpleName) return;
                SetDefaulNavigation();
                SetMenuButtonIco(menuButtonType.back);
                ShowBotBar(false);
                SetBarIco();
            });
        }

        /// <summary>
        /// Bar icons 1 to 4 are DTMF, PTT, duplex call and video call (the controller binds them
        /// in that order); each shows only when the server and the callee allow it, and DTMF only
        /// in a duplex call.
        /// </summary>
        public void SetBarIco()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (AppActivity.CurrentWindow != nameof(PTTActivity)) return;
                var mkt = AppData.GetPttMKT;
                var service = AppData.CurrentRegisterService;
                var mode = AppData.PTTData.CurrentMode;
                SetStateButtons(new addAndFilterType[]
                {
                    mode == CallMode.duplex ? addAndFilterType.dtmf : addAndFilterType.none,
                    service.PrivateHalfDuplexCalls && AppData.HasPtt(mkt) ? addAndFilterType.ptt : addAndFilterType.none,
                    service.PrivateFullDuplexCalls && AppData.HasCall(mkt) ? addAndFilterType.duplex : addAndFilterType.none,
                    service.PrivateVideoCall && AppData.HasVideoCall(mkt) ? addAndFilterType.videoCall : addAndFilterType.none
                });
            });
        }

        /// <summary>
        /// Height of the talk-button area: the screen height without the status and navigation
        /// bars, times the weight of that area in the layout; 0 before the view exists.
        /// </summary>
        public int PTTHeight
        {
            get
            {
                try
                {
                    int height = NavigationUi.Instance.CurrentScreenHeight - NavigationUi.Instance.NavigationBarHeight - NavigationUi.Instance.StatusBarHeight;
                    return (int)(height * ((LinearLayout.LayoutParams)PTTLayout.LayoutParameters).Weight);
                }
                catch { return 0; }
            }
        }

        public static View PTTLayout { get; set; }
        public static ImageView PttButtonElement { get; set; }
        public static ImageView ButtonSelectElement { get; set; }
        public static View CallAlertButtonElement { get; set; }
        public static ImageView CallAlertButtonIco { get; set; }
        public static View OpenMessageButtonElement { get; set; }
        public static ImageView OpenMessageButtonIco { get; set; }
        public static SeekBar VolumeSliderElement { get; set; }
        public static TextView VolumeLabelElement { get; set; }
        public static TextView MinLabelElement { get; set; }
        public static TextView MaxLabelElement { get; set; }
        public static TextView LabelQueuedElement { get; set; }
        public static TextView UserIdCenterLabelElement { get; set; }
        public static TextView UserNameCenterLabelElement { get; set; }
        public static TextView SenderLabelElement { get; set; }
        public static TextView LabelIcoElement { get; set; }
        public static ImageView IcoMainElement { get; set; }
        public static ImageView UserIcoElement { get; set; }
        public static View TopImageElement { get; set; }
        public static FrameLayout MapLayout { get; set; }
        public static View VideoLayout { get; set; }
        public static LinearLayout VideoLayoutButtons { get; set; }
        public static View VideoLayoutSize { get; set; }
        public static Com.Portsip.PortSIPVideoRenderer ViewLocalVideo { get; set; }
        public static Com.Portsip.PortSIPVideoRenderer ViewRemoteVideo { get; set; }
        public static View ChangeCamera { get; set; }
        public static ImageView ChangeCameraIco { get; set; }
        public static View ChangeSize { get; set; }
        public static ImageView ChangeSizeIco { get; set; }
        public static View DiscardCall { get; set; }
        public static ImageView DiscardCallIco { get; set; }
        public static View MuteMic { get; set; }
        public static ImageView MuteMicIco { get; set; }
        public static View MuteCamera { get; set; }
        public static ImageView MuteCameraIco { get; set; }
        public static View ChangeVoice { get; set; }
        public static ImageView ChangeVoiceIco { get; set; }
        public static View RecordCam { get; set; }
        public static ImageView RecIcoBg { get; set; }
        public static ImageView RecIcoState { get; set; }
        public static View SizeVideoStream { get; set; }
        public static ImageView VideoStreamIco { get; set; }
    }
}
