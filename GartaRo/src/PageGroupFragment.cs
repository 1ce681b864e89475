/*
 * Group page of the contacts table, held as a static instance marked as page 2 and using the
 * contactsunitgroup row layout. The lazy NewInstance getter creates it with its arguments bundle,
 * and OnCreate reassigns Instance to the live object. Long-pressing a row resolves the sorted
 * entry to its table item and opens it through OpenItemClick.
 */
using Android.OS;

namespace GartaRo
{
    public class PageGroupFragment : TableContactasBase
    {
        private const string ARG_PAGE = "ARG_PageGroupFragment";
        private const int PageNumber = 2;

        public static PageGroupFragment Instance;

        public static PageGroupFragment NewInstance
        {
            get
            {
                if (Instance == null)
                {
                    Instance = new PageGroupFragment();

                    Bundle bundle = new Bundle();
                    bundle.PutInt(ARG_PAGE, PageNumber);

                    Instance.Arguments = bundle;
                }
                return Instance;
            }
            // Setting this replaces the cached fragment; setting null forces a rebuild on next
            // read.
            set
            {
                Instance = value;
            }
        }

        protected override void LongClickItem(int position)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                // SortedItems gives display order and TableItemsDict the item data, so a long
                // press on the third row looks up Values[2] and builds the key from that item.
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
        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // Keeps Instance on the object Android created, even one not made through NewInstance.
            Instance = this;
        }

        protected override TableContacts_Adapter _adapter
        {
            get
            {
                if (adapter == null)
                {
                    // The adapter is made lazily with an empty list and does not notify on change
                    // by itself.
                    adapter = new TableContacts_Adapter(NavigationUi.Instance.CurrentActivity, Resource.Layout.contactsunitgroup, new System.Collections.Generic.List<ContactsAdapterType>());
                    adapter.SetNotifyOnChange(false);
                }
                return adapter;
            }
        }
    }
}
