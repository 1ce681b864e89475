/*
 * Shows an alarm call alert screen as a map fragment, with green and red buttons sized from the
 * screen height. OnCreateView picks a portrait or landscape layout, binds its views to the
 * properties at the end, and applies the day or night theme. OnViewCreated sizes the buttons and
 * calls ViewDidLoad on MainController.Instance.AlarmCallAlert. It calls ViewWillAppear and loads
 * the images only when this fragment is the app's current window. ShowFragment and HideFragment
 * load and unload the alarm images in pairs and notify the controller, and OnDestroyView tells the
 * controller to clear everything. A static Instance holds the fragment that was created last.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Telephony;
using Android.Graphics;
using Android.Content.PM;
using Android.Graphics.Drawables;
using AndroidX.Core.Content;
using AndroidBase;

namespace GartaRo
{
    public class AlarmCallAlertActivity : MapFragment
    {
        /// <summary>
        /// Shared fragment reference. NewInstance creates it lazily, and OnCreate overwrites it
        /// with whichever fragment the system actually creates, so it tracks recreated fragments.
        /// </summary>
        static AlarmCallAlertActivity Instance;

        /// <summary>
        /// Returns the cached fragment when one exists, so repeated navigation reuses the same
        /// object and its bound view properties.
        /// </summary>
        public static AlarmCallAlertActivity NewInstance()
        {
            if (Instance == null) Instance = new();
            return Instance;
        }

        #region Windows        
        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            Instance = this;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view;
            // Both portrait orientations use the _port layout. Landscape and any other orientation
            // fall through to the default layout.
            if(AppActivity.Orientation == ScreenOrientation.Portrait || AppActivity.Orientation == ScreenOrientation.ReversePortrait)
            {
                view = inflater.Inflate(Resource.Layout.alarm_call_alert_activity_port, container, false);
            }
            else
            {
                view = inflater.Inflate(Resource.Layout.alarm_call_alert_activity, container, false);
            }

            // The map is hosted in the same map_view container that MapLayout is bound to below.
            InitMapFragment(Resource.Id.map_view);

            AlarmRelativeButtons = view.FindViewById<RelativeLayout>(Resource.Id.relative_buttons);
            MapLayout        = view.FindViewById<FrameLayout>(Resource.Id.map_view);
            GreenElement     = view.FindViewById<ImageView>(Resource.Id.alarm_button_green);
            RedElement       = view.FindViewById<ImageView>(Resource.Id.alarm_button_red);
            ButtonImageRightElement     = view.FindViewById<ImageView>(Resource.Id.button_image_right);
            ButtonImageLeftElement      = view.FindViewById<ImageView>(Resource.Id.button_image_left);
            BgRightElement              = view.FindViewById<ImageView>(Resource.Id.alarm_bg_right);
            BgLeftElement               = view.FindViewById<ImageView>(Resource.Id.alarm_bg_left);
            MainLayout                  = view.FindViewById<FrameLayout>(Resource.Id.main_layout);
            ImageFast                   = view.FindViewById<ImageView>(Resource.Id.image_fast);
            LabelFast                   = view.FindViewById<TextView>(Resource.Id.label_fast);
            LWTextElement               = view.FindViewById<TextView>(Resource.Id.label_fast);
            Fast                        = view.FindViewById<LinearLayout>(Resource.Id.fast);
            UserNameLayout              = view.FindViewById<RelativeLayout>(Resource.Id.user_name_layout);
            UserIcoElement              = view.FindViewById<ImageView>(Resource.Id.user_ico);
            LabelIcoText                = view.FindViewById<TextView>(Resource.Id.label_ico_text);
            UserIcoBgElement            = view.FindViewById<ImageView>(Resource.Id.user_ico_bg);
            IcoOpenPttElement           = view.FindViewById<ImageView>(Resource.Id.ico_open_stt);
            IcoCancelElement            = view.FindViewById<ImageView>(Resource.Id.ico_cancel);
            LabelNameElement            = view.FindViewById<TextView>(Resource.Id.label_name);
            LabelIdElement              = view.FindViewById<TextView>(Resource.Id.label_id);
            TopImageElement             = view.FindViewById<View>(Resource.Id.top_image);

            // SetTheme reads MainLayout, ImageFast and LabelFast, so it must come after the
            // lookups above. It does nothing while MainLayout is still null.
            SetTheme();

            // On screens with density 0.75 or lower in portrait, the name and id labels shrink to
            // 14sp and 12sp. Other screens keep the sizes set in the layout.
            if (NavigationUi.Instance.DisplayDensity <= .75 && (AppActivity.Orientation == ScreenOrientation.Portrait || AppActivity.Orientation == ScreenOrientation.ReversePortrait))
            {
                LabelNameElement.SetTextSize(Android.Util.ComplexUnitType.Sp, 14);
                LabelIdElement.SetTextSize(Android.Util.ComplexUnitType.Sp, 12);
            }

            return view;
        }

        protected override void ShowFragment()
        {
            base.ShowFragment();

            // Compares the app's current window name with this fragment's Java class simple name.
            // A fragment shown while another window is active therefore skips retheming, the
            // controller's ViewWillAppear and image loading.
            void ShowFragmentBridge()
            {
                if (AppActivity.CurrentWindow != Class.SimpleName) return;

                SetTheme();
                InitMapFragment(Resource.Id.map_view);
                MainController.Instance.AlarmCallAlert.ViewWillAppear();
                LoadDataImages();
            }

            TryCatchMethod.ActionTryCatch(ShowFragmentBridge);
        }

        /// <summary>
        /// Static, so every instance shares the main layout from the most recently inflated view.
        /// </summary>
        public static FrameLayout MainLayout { get; set; }
        /// <summary>
        /// Picks the background colour, the fast-reply icon and the label colour from
        /// MainController.Instance.NightMode. Calling it again after a mode change rethemes the
        /// already inflated views.
        /// </summary>
        void SetTheme()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (MainLayout == null) return;

                Color backgraundColor   = (MainController.Instance.NightMode) ? ColorInfo.NightGrey       : ColorInfo.WhiteGrey;
                MainLayout.SetBackgroundColor(backgraundColor);

                int imageFastId   = (MainController.Instance.NightMode) ? Resource.Drawable.fast_white : Resource.Drawable.fast_black;
                ImageFast.SetImageResource(imageFastId);

                Color colorLabel = new(ContextCompat.GetColor(NavigationUi.Instance.CurrentContext, (MainController.Instance.NightMode) ? Resource.Color.light_grey : Resource.Color.black));
                LabelFast.SetTextColor(colorLabel);
            });
        }

        /// <summary>
        /// Base hiding runs first, then the controller is told the view is going away and the Alarm
        /// image resources are unloaded. LoadDataImages sets them again on the next show.
        /// </summary>
        protected override void HideFragment()
        {
            base.HideFragment();
            void HideFragmentBridge()
            {
                MainController.Instance.AlarmCallAlert.ViewWillDisappear();
                DataImages.UnloadResources(ResType.Alarm);
            }

            TryCatchMethod.ActionTryCatch(HideFragmentBridge);
        }

        public override void OnDestroyView()
        {
            base.OnDestroyView();
            void OnDestroyViewBridge()
            {
                MainController.Instance.AlarmCallAlert.ClearAll();
            }

            TryCatchMethod.ActionTryCatch(OnDestroyViewBridge);
        }

        /// <summary>
        /// base.OnViewCreated runs inside the bridge, so it goes through
        /// TryCatchMethod.ActionTryCatch together with the sizing code.
        /// </summary>
        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            void OnViewCreatedBridge()
            {
                base.OnViewCreated(view, savedInstanceState);

                // The side of each square button is AlarmHeight, capped at half the screen width
                // less 10 dp so that two buttons fit side by side. For example, a width of 1080 px
                // at density 3 gives 1050, and an AlarmHeight of 600 doubles to 1200, which is
                // over 1050, so the side becomes 525.
                float btnwidth = NavigationUi.Instance.CurrentScreenWidth - 10 * NavigationUi.Instance.DisplayDensity;
                int btnheight = AlarmHeight;
                if (btnheight * 2 > btnwidth)
                {
                    btnheight = (int)(btnwidth / 2);
                }

                void ViewBridge()
                {
                    // Every button, background and icon image gets the same square side, keeping
                    // the stacked left and right layers aligned.
                    GreenElement.LayoutParameters.Width                 = btnheight;
                    GreenElement.LayoutParameters.Height                = btnheight;
                    RedElement.LayoutParameters.Width                   = btnheight;
                    RedElement.LayoutParameters.Height                  = btnheight;
                    ButtonImageRightElement.LayoutParameters.Width      = btnheight;
                    ButtonImageRightElement.LayoutParameters.Height     = btnheight;
                    ButtonImageLeftElement.LayoutParameters.Width       = btnheight;
                    ButtonImageLeftElement.LayoutParameters.Height      = btnheight;
                    BgRightElement.LayoutParameters.Width               = btnheight;
                    BgRightElement.LayoutParameters.Height              = btnheight;
                    BgLeftElement.LayoutParameters.Width                = btnheight;
                    BgLeftElement.LayoutParameters.Height               = btnheight;
                    IcoOpenPttElement.LayoutParameters.Width            = btnheight;
                    IcoOpenPttElement.LayoutParameters.Height           = btnheight;
                    IcoCancelElement.LayoutParameters.Width             = btnheight;
                    IcoCancelElement.LayoutParameters.Height            = btnheight;

                    // Lets these images keep their aspect ratio inside the square bounds.
                    BgLeftElement.SetAdjustViewBounds(true);
                    BgRightElement.SetAdjustViewBounds(true);

                    IcoCancelElement.SetAdjustViewBounds(true);
                    IcoOpenPttElement.SetAdjustViewBounds(true);
                }

                TryCatchMethod.ActionTryCatch(ViewBridge);

                // ViewDidLoad is called whatever the current window is. The appearance steps below
                // run only when this fragment is the current window, as in ShowFragment.
                MainController.Instance.AlarmCallAlert.ViewDidLoad();

                if (AppActivity.CurrentWindow != this.Class.SimpleName) return;

                MainController.Instance.AlarmCallAlert.ViewWillAppear();
                LoadDataImages();
            }

            TryCatchMethod.ActionTryCatch(OnViewCreatedBridge);
        }

        void LoadDataImages()
        {
            int btnheight = AlarmHeight;
            void ActionParrent()
            {
                // The prefix selects the night or day file set. In night mode, for example, the
                // green button resolves "alarmnight_alarm_button_green_lighting.png" through
                // DataImages.GetIcoId.
                string addName = (MainController.Instance.NightMode) ? "alarmnight_" : "alarm_";

                int greenButton = DataImages.GetIcoId(addName + "alarm_button_green_lighting.png");
                GreenElement.SetImageResource(greenButton);

                int redButton = DataImages.GetIcoId(addName + "alarm_button_red_lighting.png");
                RedElement.SetImageResource(redButton);

                int rBg = DataImages.GetIcoId(addName + "alarm_bg_right.png");
                BgRightElement.SetImageResource(rBg);

                int lBg = DataImages.GetIcoId(addName + "alarm_bg_left.png");
                BgLeftElement.SetImageResource(lBg);
            }

            TryCatchMethod.ActionTryCatch(ActionParrent);
        }

        /// <summary>
        /// Public entry point so other code can reapply the menu, buttons and texts. It only
        /// delegates to SetSettings.
        /// </summary>
        public void UpdateSettigs()
        {
            SetSettings();
        }

        protected override void SetSettings()
        {
            void SetSettingsBridge()
            {
                if (AppActivity.CurrentWindow != Class.SimpleName) return;

                // Clearing the delegate before the optional subscription leaves exactly one
                // BackClick handler, or none, however many times settings are reapplied.
                NavigationUi.Instance.AppActivityMain.MenuButtonClickEvent = null;

                // Only the BackFromEndCall source window gets a back icon wired to the
                // controller's BackClick. Every other window shows no menu icon and has no
                // handler.
                if(AppData.AlarmSourse.CurrentWindow == TypeWindow.BackFromEndCall)
                {
                    SetMenuButtonIco(menuButtonType.back);
                    NavigationUi.Instance.AppActivityMain.MenuButtonClickEvent += MainController.Instance.AlarmCallAlert.BackClick;
                }
                else
                {
                    SetMenuButtonIco(menuButtonType.none);
                }

                SetStateButtons();
                ShowBotBar(false);

                SetBgMainActivity(Resource.Color.main_back);

                // The fast-reply label takes its text from the current language, so a language
                // switch appears after the next SetSettings.
                LabelFast.Text = Localize.CurrentLanguage.RespondWithText;
            }

            TryCatchMethod.ActionTryCatch(SetSettingsBridge);
        }

        /// <summary>
        /// Screen height minus the navigation and status bar heights, multiplied by the layout
        /// weight of the buttons container. For example, (2400 - 120 - 80) * 0.3 gives 660. Any
        /// exception, such as the container not being bound yet or its layout parameters not being
        /// LinearLayout.LayoutParams, returns 0, which makes the buttons zero-sized.
        /// </summary>
        public int AlarmHeight
        {
            get
            {
                try
                {
                    int actionBarHeight = NavigationUi.Instance.CurrentScreenHeight - NavigationUi.Instance.NavigationBarHeight - NavigationUi.Instance.StatusBarHeight;
                    return (int)(actionBarHeight * ((LinearLayout.LayoutParams)AlarmRelativeButtons.LayoutParameters).Weight);
                }
                catch { return 0; }
            }
        }
        #endregion

        /// <summary>
        /// View references are bound in OnCreateView and stay null until then, so they are accessed
        /// only from lifecycle callbacks after inflation.
        /// </summary>
        public RelativeLayout AlarmRelativeButtons { get; set; }
        public FrameLayout MapLayout { get; set; }
        public ImageView GreenElement { get; set; }
        public ImageView RedElement { get; set; }
        public ImageView ButtonImageRightElement { get; set; }
        public ImageView ButtonImageLeftElement { get; set; }
        public ImageView BgRightElement { get; set; }
        public ImageView BgLeftElement { get; set; }
        public ImageView UserIcoElement { get; set; }
        public TextView LabelIcoText { get; set; }
        public TextView LWTextElement { get; set; }
        public ImageView UserIcoBgElement { get; set; }
        public LinearLayout Fast { get; set; }
        public RelativeLayout UserNameLayout { get; set; }
        public TextView LabelFast { get; set; }
        public ImageView ImageFast { get; set; }
        public ImageView IcoOpenPttElement { get; set; }
        public ImageView IcoCancelElement { get; set; }
        public TextView LabelNameElement { get; set; }
        public TextView LabelIdElement { get; set; }
        public View TopImageElement { get; set; }
    }
}
