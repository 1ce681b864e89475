using System.Collections.Generic;
using Android.OS;
using Android.Views;

namespace GartaRo
{
    /// <summary>
    /// The settings list shown by SettingsActivity. Rows come from AppSettings; a tap on a header
    /// opens or closes its section, a tap on a switch or check box flips it, a tap on a radio
    /// or button row selects it, and a tap on the language row steps to the next language.
    /// </summary>
    public class TableSettingsList : TableBase
    {
        const string ARG_PAGE = "ARG_TableSettingsListFragment";
        const int PageNumber = 1;

        private static TableSettingsList Instance;
        public static TableSettingsList NewInstance
        {
            get
            {
                if (Instance == null)
                {
                    Instance = new TableSettingsList();
                    var args = new Bundle();
                    args.PutInt(ARG_PAGE, PageNumber);
                    Instance.Arguments = args;
                }
                return Instance;
            }
            set { Instance = value; }
        }

        protected List<TypeElementSettingsInfo> _rangeList = new List<TypeElementSettingsInfo>();
        protected TableSettings_Adapter adapter;
        protected TableSettings_Adapter _adapter
        {
            get
            {
                if (adapter == null)
                {
                    adapter = new TableSettings_Adapter(NavigationUi.Instance.CurrentActivity,
                        Resource.Layout.SettingsItem, new List<TypeElementSettingsInfo>());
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
            View view = inflater.Inflate(Resource.Layout.tableView, container, false);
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

        /// <summary>
        /// Replaces the rows; dontReload is not used, as in the SOS app's settings list.
        /// </summary>
        public void AddRange(List<TypeElementSettingsInfo> rangeList, bool dontReload)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                _rangeList = rangeList;
                _adapter.Clear();
                _adapter.AddAll(rangeList);
                _adapter.NotifyDataSetChanged();
            });
        }

        protected override void OpenItem(int position)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (position < 0 || position >= _rangeList.Count) return;
                var item = _rangeList[position];
                // Header and description rows open or close their section; the table is then
                // rebuilt through AppSettings.InsertInTable.
                if (item.Description | item.Header)
                {
                    MainController.Instance.Settings.UpdateTableValues(item.HeaderType);
                    return;
                }
                switch (item.CurrentElement)
                {
                    case TypeElementInput.Switch:
                        bool value = MainController.Instance.Settings.ValueSetting(item.CurrentSwitchElemetn);
                        MainController.Instance.Settings.ValueSetting(item.CurrentSwitchElemetn, !value);
                        break;
                    case TypeElementInput.Radio:
                    case TypeElementInput.Button:
                        MainController.Instance.Settings.ValueSetting(item.CurrentSwitchElemetn, true);
                        break;
                    case TypeElementInput.ImageLanguage:
                        // The next language of Localize's list, as the SOS app's settings list does;
                        // the table is rebuilt in it through EventManager.UpdateLanguage.
                        Localize.GetNextLanguage(out string language, MainController.Instance.CurrentLanguageString);
                        MainController.Instance.CurrentLanguageString = language;
                        Localize.SetCurrentLanguage(Localize.CurrentLanguageEnums(language));
                        EventManager.UpdateLanguage?.Invoke();
                        break;
                }
                _adapter.NotifyDataSetChanged();
            });
        }
    }
}
