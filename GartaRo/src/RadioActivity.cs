/*
 * Hosts the radio screen as a tab with one talk-group page in simplified mode, or with radio,
 * talk-group and dispatcher pages otherwise. Lifecycle events and page clicks are passed to
 * MainController.Instance.Radio. OnActivityCreated builds the page array and titles, creates the
 * adapters, and then selects the page that matches the radio controller's current switch type,
 * once directly and once more after a 500 ms delay posted to the pager. Showing and hiding the tab
 * tell the radio controller that its window appeared or closed, and hiding also unloads radio
 * images. The static Instance is set in OnCreate and cleared in OnDestroyView.
 */
using System.Linq;
using Android.OS;
using Android.Runtime;
using Android.Views;
using AndroidBase;
using static Localize;

namespace GartaRo
{
    public class RadioActivity : BaseFragmentTab
    {
        /// <summary>
        /// Because OnDestroyView resets this to null, NewInstance creates a fresh object after the
        /// view has been torn down.
        /// </summary>
        public static RadioActivity Instance;
        protected static CustomPagerAdapter pagerAdapter;

        public static RadioActivity NewInstance()
        {
            if (Instance == null)
                Instance = new RadioActivity();

            return Instance;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View rootView = inflater.Inflate(Resource.Layout.controls_fragment, container, false);

            // The radio view is told it appears and SCO audio is stopped while the view is
            // inflated; the ?. skips the stop when there is no voice session, and errors are
            // caught so rootView is still returned.
            TryCatchMethod.ActionTryCatch(() =>
            {
                MainController.Instance.Radio.ViewWillAppear();
                MainController.Instance.SessionVoice?.StopSCO();
            });

            base.OnCreateView(inflater, container, savedInstanceState);

            return rootView;
        }

        protected override void Click(int position)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                // Base handling runs first, then the radio controller receives the same page
                // position.
                base.Click(position);
                MainController.Instance.Radio.ClickEvent(position);
            });
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            Instance = this;
            ShowBotBar(true);
        }

        public override void OnDestroy()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                base.OnDestroy();
                MainController.Instance.Radio.OnDestroy();
            });
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                base.OnViewCreated(view, savedInstanceState);

                if (AppActivity.CurrentWindow != Class.SimpleName) return;

                SetSettings();
                // The location permission request and the load window open only when this tab is
                // the current window.
                NavigationUi.Instance.GetLocationPermission(true);
                NavigationUi.Instance.AppActivityMain.OpenLoadWindow();
            });
        }

        protected override void SetSettings()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (AppActivity.CurrentWindow != Class.SimpleName) return;

                NavigationUi.Instance.AppActivityMain.OpenMenuEvent();
                SetDefaulNavigation();
                ShowBotBar(true);
            });
        }

        protected override void HideFragment()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                base.HideFragment();
                MainController.Instance.Radio.RadioWindowClosed();
                DataImages.UnloadResources(ResType.RadioImagesType);
            });
        }

        protected override void ShowFragment()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                base.ShowFragment();

                if (AppActivity.CurrentWindow != Class.SimpleName) return;

                SetSettings();
                MainController.Instance.Radio.ViewWillAppear();
            });
        }

        private void SetTitles()
        {
            // The title order must match the page order built in OnActivityCreated, because
            // UpdatePosition selects pages by index.
            if (AppData.SimplifiedMode)
            {
                _titles = new[]
                {
                    CurrentLanguage.Radio_TalkGroups
                };
            }
            else
            {
                _titles = new[]
                {
                    CurrentLanguage.Radio_Radios,
                    CurrentLanguage.Radio_TalkGroups,
                    CurrentLanguage.Radio_Dispatchers
                };
            }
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

        public override void OnDestroyView()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                base.OnDestroyView();

                // Both references are checked here because teardown can happen when the controller
                // or its radio part is absent.
                if (MainController.Instance != null && MainController.Instance.Radio != null)
                {
                    MainController.Instance.Radio.RadioWindowClosed();
                }

                // Clearing the singleton makes the next NewInstance build a new fragment rather
                // than reuse one whose view is gone.
                Instance = null;
            });
        }

        private void UpdatePosition()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (AppData.SimplifiedMode)
                {
                    // Simplified mode has only the talk-group page, so index 0 is the only valid
                    // choice.
                    SetItem(0);
                    return;
                }

                // Radio maps to page 0, TalkGroup to 1 and Dispatcher to 2, and any other value
                // falls back to page 0.
                switch (MainController.Instance.Radio.СurrentTypeSwitch)
                {
                    case TypeSwich.Radio:
                        {
                            SetItem(0);
                            break;
                        }
                    case TypeSwich.TalkGroup:
                        {
                            SetItem(1);
                            break;
                        }
                    case TypeSwich.Dispatcher:
                        {
                            SetItem(2);
                            break;
                        }
                    default:
                        {
                            SetItem(0);
                            break;
                        }
                }
            });
        }

        public override void OnActivityCreated()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (AppData.SimplifiedMode)
                {
                    // The page array is rebuilt when it is missing or was built for the other mode.
                    if (_adapters == null || _adapters.Count() != 1)
                        _adapters = new[]
                        {
                            PageGroupFragment.NewInstance
                        };
                }
                else
                {
                    // A count other than three means the array is missing or was built for
                    // simplified mode, so it is rebuilt with all three pages.
                    if (_adapters == null || _adapters.Count() != 3)
                        _adapters = new AndroidX.Fragment.App.Fragment[]
                        {
                            PageRadioFragment.NewInstance,
                            PageGroupFragment.NewInstance,
                            PageDispatcherFragment.NewInstance
                        };
                }

                SetTitles();
                CreateAdapters();
                // The page is selected again 500 ms later through the pager's queue, in addition
                // to the direct UpdatePosition call at the end of this method.
                _pager.PostDelayed(UpdatePosition, 500);
            });

            // This line is outside the try/catch wrapper, so an exception from ViewDidLoad reaches
            // the caller, and it also runs when the block above failed.
            MainController.Instance.Radio.ViewDidLoad();
            UpdatePosition();
        }
    }
}
