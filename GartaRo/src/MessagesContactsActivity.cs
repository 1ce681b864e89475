/*
 * Hosts a single-page tabbed pager whose only page is the contact chooser, and keeps one shared
 * static instance of itself. When the view is created it clears the main activity's header and
 * dialer click handlers. It then drives the shared MainController.Instance.MessagesList through
 * ViewDidLoad, SetType and ViewWillAppear, and configures the navigation bar. Showing the tab
 * repeats SetType and ViewWillAppear, while hiding or destroying the view calls ViewWillDisappear.
 * OnActivityCreated must fill the page and title arrays before CreateAdapters runs.
 */
using Android.App;
using Android.OS;
using Android.Views;
using AndroidBase;
using Java.Lang;

namespace GartaRo
{
    /// <summary>
    /// Страницы выбора конттакта
    /// </summary>
    public class MessagesContactsActivity : BaseFragmentTab
    {
        /// <summary>
        /// Единственный экземпляр. Для быстрого доступа между окнами.
        /// </summary>
        public static MessagesContactsActivity Instance;

        /// <summary>
        /// Получить инстанс окна в классе
        /// </summary>
        /// <returns></returns>
        public static MessagesContactsActivity NewInstance()
        {
            // Creates the shared instance on the first call; every later call returns that same
            // object.
            if (Instance == null)
                Instance = new MessagesContactsActivity();

            return Instance;
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            ShowBotBar(true);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            return inflater.Inflate(Resource.Layout.tabbed_pager, container, false);
        }


        protected override void Click(int position)
        {
            base.Click(position);
        }


        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            // Nulling these drops any actions assigned earlier, so these buttons do nothing until
            // something sets them again.
            NavigationUi.Instance.AppActivityMain.RightClick = null;
            NavigationUi.Instance.AppActivityMain.LeftClick = null;
            NavigationUi.Instance.AppActivityMain.SipDialerClick = null;

            // ViewDidLoad runs only here. The type is set before ViewWillAppear so the controller
            // appears in messages-list mode.
            MainController.Instance.MessagesList.ViewDidLoad();
            MainController.Instance.MessagesList.SetType(TypeWindow.MessagesList);
            MainController.Instance.MessagesList.ViewWillAppear();

            SetSettings();
        }


        protected override void SetSettings()
        {
            NavigationUi.Instance.AppActivityMain.BackClickEvent();
            SetStateButtons(addAndFilterType.none, addAndFilterType.none, addAndFilterType.none);
            SetMenuButtonIco(menuButtonType.back);
            // This title is a fixed string, unlike the tab title, which comes from Localize.
            NavigationUi.Instance.AppActivityMain.LabelNavigate.Text = "TRBOnet Mobile";
            NavigationUi.Instance.AppActivityMain.LabelNavigate.Gravity = GravityFlags.CenterVertical;

            ShowBotBar(true);

            SetColorBar();
        }

        protected override void HideFragment()
        {
            // The controller is told first, then the base hide runs, then the main image resources
            // are unloaded.
            MainController.Instance.MessagesList.ViewWillDisappear();
            base.HideFragment();

            DataImages.UnloadResources(ResType.ResMain);
        }


        protected override void ShowFragment()
        {
            // The type is set again on every show because MessagesList is a shared controller
            // instance.
            MainController.Instance.MessagesList.SetType(TypeWindow.MessagesList);
            MainController.Instance.MessagesList.ViewWillAppear();

            base.ShowFragment();
        }

        public override void OnDestroyView()
        {
            MainController.Instance.MessagesList.ViewWillDisappear();
            base.OnDestroyView();
        }


        public override void UpdateTitles()
        {
            // Returns until CreateAdapters has built the pager adapter. Rebuilding the title from
            // Localize picks up the current language.
            if (_pagerAdapter == null) return;
            _titles = new[] {Localize.CurrentLanguage.Text_ChooseContact};

            _pagerAdapter.UpdateTitles(_titles);
        }

        public override void OnActivityCreated(Bundle savedInstanceState)
        {
            // Defines one page with one matching title. Both arrays are set before CreateAdapters,
            // which runs before the base call.
            _adapters = new AndroidX.Fragment.App.Fragment[] {PageMessageContactsFragment.NewInstance};
            _titles = new[] {Localize.CurrentLanguage.Text_ChooseContact};

            CreateAdapters();
            base.OnActivityCreated(savedInstanceState);
        }
    }
}
