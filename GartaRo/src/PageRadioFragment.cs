/*
 * Radio page of the contacts table, a cached static fragment labelled page 1 and drawn with the
 * contactsunitradio row layout. Besides the shared long-press handling, it loads radio contacts in
 * five groups through AddRangeRadio, which holds _lock set while the groups are added. NewInstance
 * and OnCreate keep the static Instance pointing at the live fragment.
 */
using Android.OS;
using Android.Widget;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace GartaRo
{
    public class PageRadioFragment : TableContactasBase
    {
        private const string ARG_PAGE = "ARG_PageRadioFragment";
        private const int PageNumber = 1;

        public static PageRadioFragment Instance;

        public static PageRadioFragment NewInstance
        {
            get
            {
                if (Instance == null)
                {
                    Instance = new PageRadioFragment();

                    Bundle bundle = new Bundle();
                    bundle.PutInt(ARG_PAGE, PageNumber);

                    Instance.Arguments = bundle;
                }
                return Instance;
            }
            set
            {
                // Null here makes the next read create a new fragment with its page bundle.
                Instance = value;
            }
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            Instance = this;
        }

        protected override void LongClickItem(int position)
        {
            // Maps the row position through SortedItems.Values to a TableItemsDict key, then opens
            // that item by its unique key, user name and cell type.
            TryCatchMethod.ActionTryCatch(() =>
            {
                var uName = SortedItems.Values[position];
                var correctTItem = TableItemsDict[uName];


                var newKey = new MessageKeyType()
                {
                    UniqueKey = correctTItem.UniqueKey,
                    UserName = correctTItem.UserName,
                    TypeUser = correctTItem.CurrentTypeCell
                };

                OpenItemClick(newKey);
            });
        }
        /// <summary>
        /// Each group is awaited before the next starts, so items go in as alarm, beacons, GPS,
        /// no-GPS, then offline; dontReload and reloadOnlyAdded are passed unchanged to every call,
        /// all tagged TypeSwich.Radio.
        /// </summary>
        public async Task AddRangeRadio(List<TypeItem> rangeListAlarm, List<TypeItem> rangeListBeacons, List<TypeItem> rangeListGPS, List<TypeItem> rangeListNoGPS,
            List<TypeItem> rangeListOffline, bool dontReload = false, bool reloadOnlyAdded = false)
        {
            // _lock stays true across all five awaited adds and is cleared only after the offline
            // group finishes.
            _lock = true;
            await AddRange(rangeListAlarm, dontReload, reloadOnlyAdded, TypeSwich.Radio);
            await AddRange(rangeListBeacons, dontReload, reloadOnlyAdded, TypeSwich.Radio);
            await AddRange(rangeListGPS, dontReload, reloadOnlyAdded, TypeSwich.Radio);
            await AddRange(rangeListNoGPS, dontReload, reloadOnlyAdded, TypeSwich.Radio);
            await AddRange(rangeListOffline, dontReload, reloadOnlyAdded, TypeSwich.Radio);
            _lock = false;
        }

        protected override TableContacts_Adapter _adapter
        {
            get
            {
                if (adapter == null)
                {
                    // Bound once to the activity current when first read; the list starts empty
                    // and automatic notification is off.
                    adapter = new TableContacts_Adapter(NavigationUi.Instance.CurrentActivity, Resource.Layout.contactsunitradio, new System.Collections.Generic.List<ContactsAdapterType>());
                    adapter.SetNotifyOnChange(false);
                }
                return adapter;
            }
        }
    }
}
