/*
 * Contacts-table page fragment kept as one static instance, tagged as page 3 in its arguments
 * bundle and drawn with the contactsunitmain row layout. NewInstance builds and caches the
 * fragment on first use, and OnCreate points Instance at whichever object the framework actually
 * created. A long press turns a row position into a MessageKeyType for OpenItemClick.
 */
using Android.OS;
using Android.Widget;

namespace GartaRo
{
    public class PageDispatcherFragment : TableContactasBase
    {
        private const string ARG_PAGE = "ARG_PageDispatcherFragment";
        private const int PageNumber = 3;

        public static PageDispatcherFragment Instance;

        public static PageDispatcherFragment NewInstance
        {
            get
            {
                if (Instance == null)
                {
                    Instance = new PageDispatcherFragment();

                    Bundle bundle = new Bundle();
                    bundle.PutInt(ARG_PAGE, PageNumber);

                    Instance.Arguments = bundle;
                }
                return Instance;
            }
            // Assigning null makes the next get build a fresh fragment with a new bundle.
            set
            {
                Instance = value;
            }
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            Instance = this;
        }

        /// <summary>
        /// The position indexes SortedItems.Values, whose entry is the key into TableItemsDict;
        /// position 0 therefore opens the first sorted item, passing its unique key, user name and
        /// cell type.
        /// </summary>
        protected override void LongClickItem(int position)
        {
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
        protected override TableContacts_Adapter _adapter
        {
            get
            {
                // Created once, bound to the activity current at first access and starting from an
                // empty list, with automatic change notification switched off.
                if (adapter == null)
                {
                    adapter = new TableContacts_Adapter(NavigationUi.Instance.CurrentActivity, Resource.Layout.contactsunitmain, new System.Collections.Generic.List<ContactsAdapterType>());
                    adapter.SetNotifyOnChange(false);
                }
                return adapter;
            }
        }
    }
}
