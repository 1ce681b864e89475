/*
 * Adds the lazily built adapter, its binding to the list view, the shared cancel flag and the
 * record type for queued row changes.
 */
using System.Collections.Generic;
using Android.Widget;

namespace GartaRo
{
    public partial class TableContactasBase : TableBase
    {
        /// <summary>
        /// Static, so one flag cancels adds, removes and replays for every instance.
        /// </summary>
        public static bool CancelAdd = false;

        protected virtual TableContacts_Adapter _adapter
        {
            get
            {
                if (adapter == null)
                {
                    adapter = new TableContacts_Adapter(NavigationUi.Instance.CurrentActivity, Resource.Layout.TableContactRow, new List<ContactsAdapterType>());
                    // Notify-on-change is off, so each batch of changes must be followed by an
                    // explicit NotifyDataSetChanged.
                    adapter.SetNotifyOnChange(false);
                }
                return adapter;
            }
        }


        public override void InitAdapter()
        {
            if (_listView != null)
            {
                // Unlike ResetPosition, binding here also clears the shared selection.
                Selected = new MessageKeyType();
                _listView.Adapter = _adapter;
                _listView.TranscriptMode = TranscriptMode.Disabled;
                _listView.NestedScrollingEnabled = false;
            }

        }

        public override void ResetPosition()
        {
            if (_listView != null)
            {
                _listView.Adapter = _adapter;
                _listView.TranscriptMode = TranscriptMode.Disabled;
                _listView.NestedScrollingEnabled = false;
            }

        }

        /// <summary>
        /// One queued adapter change; when Added is false, InsertIndexKey is the row to remove and
        /// DataItem stays null.
        /// </summary>
        public class TypeSortedItem
        {
            public bool Added = false;
            public int InsertIndexKey = 0;
            public ContactsAdapterType DataItem = null;
        }

        
    }
}
