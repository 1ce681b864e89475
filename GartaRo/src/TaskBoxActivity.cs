/*
 * Fragment showing one task's details, taken from AppData.Tasks at AppData.TaskId and coloured for
 * day or night mode. OnCreateView inflates fragment_taskbox and stores its views in properties,
 * then SetTheme colours them; OnViewCreated and ReOpen report load and appearance to
 * MainController.Instance.TaskBoxElement. Those steps and SetSettings act only when
 * AppActivity.CurrentWindow equals this fragment's Java simple class name. ShowFragment and
 * HideFragment pair ViewWillAppear with ViewDidDisappear, and hiding also unloads the ChatJournal
 * image resources. Instance and MainLayout are static, so they are shared across every object of
 * this class.
 */
using Android.OS;
using Android.Text;
using Android.Text.Method;
using Android.Views;
using Android.Widget;
using AndroidBase;
using Debug = System.Diagnostics.Debug;

namespace GartaRo
{
    public class TaskBoxActivity : BaseFragment
    {
        public static TaskBoxActivity Instance;

        /// <summary>
        /// Lazy accessor: the first call creates the fragment, later calls return the cached one;
        /// unlike the page fragments, no arguments bundle is attached.
        /// </summary>
        public static TaskBoxActivity NewInstance()
        {
            if (Instance == null) Instance = new TaskBoxActivity();
            return Instance;
        }


        /// <summary>
        /// The base hide runs first, then the controller is told the view disappeared, then
        /// chat-journal images are released.
        /// </summary>
        protected override void HideFragment()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                base.HideFragment();
                MainController.Instance.TaskBoxElement.ViewDidDisappear();
                DataImages.UnloadResources(ResType.ChatJournal);
            });
        }

        /// <summary>
        /// Does nothing unless this fragment is the current window; otherwise it repeats the
        /// appearance steps without reloading the view.
        /// </summary>
        public void ReOpen()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (AppActivity.CurrentWindow != Class.SimpleName) return;
                MainController.Instance.TaskBoxElement.ViewWillAppear();
                SetSettings();
            });
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // Instance is repointed at the object the framework created.
            Instance = this;
        }
        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                // ViewDidLoad runs on every view creation, while ViewWillAppear and SetSettings
                // run only when this fragment is the current window.
                MainController.Instance.TaskBoxElement.ViewDidLoad();
                if (AppActivity.CurrentWindow != Class.SimpleName) return;
                MainController.Instance.TaskBoxElement.ViewWillAppear();
                SetSettings();
            });
        }

        public override View OnCreateView(Android.Views.LayoutInflater inflater, Android.Views.ViewGroup container,
            Android.OS.Bundle savedInstanceState)
        {
            // attachToRoot is false because the fragment machinery adds the returned view to the
            // container itself.
            var view = inflater.Inflate(Resource.Layout.fragment_taskbox, container, false);
            TryCatchMethod.ActionTryCatch(() =>
            {
                LabelStateElement = view.FindViewById<TextView>(Resource.Id.LabelStateElement);
                TextTaskInfo = view.FindViewById<TextView>(Resource.Id.TextTaskInfo);
                StartLabelElement = view.FindViewById<TextView>(Resource.Id.StartLabelElement);
                DeadlineLabelElement = view.FindViewById<TextView>(Resource.Id.DeadlineLabelElement);
                StatusButton = view.FindViewById<LinearLayout>(Resource.Id.StatusButton);
                PriorityLabelElement = view.FindViewById<TextView>(Resource.Id.PriorityLabelElement);
                IcoStateImageElement = view.FindViewById<ImageView>(Resource.Id.IcoStateImageElement);
                IcoStateBG = view.FindViewById<ImageView>(Resource.Id.IcoStateBG);
                ButtonChangeState = view.FindViewById<ImageView>(Resource.Id.ButtonChangeState);
                MainLayout = view.FindViewById<LinearLayout>(Resource.Id.MainLayout);
                SetTheme();
            });

            // The inflated view is returned even if the lookups or theming inside ActionTryCatch
            // did not complete.
            return view;
        }

        /// <summary>
        /// Static, so the most recently created view's layout is shared by all instances; SetTheme
        /// uses it as its readiness check.
        /// </summary>
        static LinearLayout _mainLayout;
        public static LinearLayout MainLayout
        {
            get
            {
                return _mainLayout;
            }

            set
            {
                _mainLayout = value;
            }
        }

        public void SetTheme()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                // Before OnCreateView has set MainLayout, theming is skipped.
                if (MainLayout == null) return;

                var txtColor = MainController.Instance.NightMode ? ColorInfo.TextSelectedNight : Android.Graphics.Color.Black;

                // The task is read from AppData.Tasks by AppData.TaskId.
                var correctTask = AppData.Tasks[AppData.TaskId];
                TextTaskInfo?.SetTextColor(txtColor);
                LabelStateElement?.SetTextColor(txtColor);
                StartLabelElement?.SetTextColor(txtColor);
                // Deadline colour: no deadline uses the normal text colour; with a deadline, an
                // expired task is dark red and an unexpired one green.
                DeadlineLabelElement?.SetTextColor(correctTask.HasDeadline ? correctTask.Expired ? ColorInfo.AppBasedarkRed : ColorInfo.TextGreen : txtColor);
                PriorityLabelElement?.SetTextColor(txtColor);
                PriorityLabelElement.Visibility = ViewStates.Gone;

                var colorST = MainController.Instance.NightMode ? ColorInfo.NightGrey : ColorInfo.ChatGray;
                StatusButton.SetBackgroundColor(colorST);

                // Four images: completed with night gives backgroundcompletetaskoff, completed by
                // day backgroundcompletetask, and not completed gives backgroundnotcompletetaskoff
                // at night or backgroundnotcompletetask by day.
                ButtonChangeState.SetImageResource(correctTask.Completed ? MainController.Instance.NightMode ? Resource.Drawable.backgroundcompletetaskoff : Resource.Drawable.backgroundcompletetask : MainController.Instance.NightMode ? Resource.Drawable.backgroundnotcompletetaskoff : Resource.Drawable.backgroundnotcompletetask);

                var color = MainController.Instance.NightMode ? ColorInfo.NightGrey : ColorInfo.WhiteGrey;
                MainLayout.SetBackgroundColor(color);
            });
        }

        protected override void ShowFragment()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                // Controller state and colours are refreshed before the base class shows the
                // fragment.
                MainController.Instance.TaskBoxElement.ViewWillAppear();
                SetTheme();
                base.ShowFragment();
            });
        }

        protected override void SetSettings()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                // Skipped when another window is current, so navigation and bars are not changed
                // for a hidden fragment.
                if (AppActivity.CurrentWindow != Class.SimpleName) return;

                NavigationUi.Instance.AppActivityMain.BackClickEvent();

                SetStateButtons();

                // The menu button shows the back icon and the bottom bar is hidden while this
                // fragment is on screen.
                SetMenuButtonIco(menuButtonType.back);
                ShowBotBar(false);
            });
        }

        

        /// <summary>
        /// Holds the TextTaskInfo view; note the field name differs from the property.
        /// </summary>
        TextView _textLabelElement;
        public TextView TextTaskInfo
        {
            get
            {
                return _textLabelElement;
            }

            set
            {
                _textLabelElement = value;
            }
        }

        TextView _startLabelElement;
        public TextView StartLabelElement
        {
            get
            {
                return _startLabelElement;
            }

            set
            {
                _startLabelElement = value;
            }
        }

        LinearLayout _statusButton;
        /// <summary>
        /// Only its background colour is set here, night grey or chat gray.
        /// </summary>
        public LinearLayout StatusButton
        {
            get
            {
                return _statusButton;
            }

            set
            {
                _statusButton = value;
            }
        }

        TextView _priorityLabelElement;
        /// <summary>
        /// Coloured by SetTheme but then always hidden.
        /// </summary>
        public TextView PriorityLabelElement
        {
            get
            {
                return _priorityLabelElement;
            }

            set
            {
                _priorityLabelElement = value;
            }
        }

        TextView _deadlineLabelElement;
        public TextView DeadlineLabelElement
        {
            get
            {
                return _deadlineLabelElement;
            }

            set
            {
                _deadlineLabelElement = value;
            }
        }

        TextView _labelStateElement;
        public TextView LabelStateElement
        {
            get
            {
                return _labelStateElement;
            }

            set
            {
                _labelStateElement = value;
            }
        }

        ImageView _icoStateBg;
        public ImageView IcoStateBG
        {
            get
            {
                return _icoStateBg;
            }

            set
            {
                _icoStateBg = value;
            }
        }

        ImageView _icoStateElement;
        public ImageView IcoStateImageElement
        {
            get
            {
                return _icoStateElement;
            }

            set
            {
                _icoStateElement = value;
            }
        }

        ImageView _buttonChangeState;
        /// <summary>
        /// Shows the completion image chosen in SetTheme from the task's Completed flag and night
        /// mode.
        /// </summary>
        public ImageView ButtonChangeState
        {
            get
            {
                return _buttonChangeState;
            }

            set
            {
                _buttonChangeState = value;
            }
        }
    }
}
