/*
 * Contact list page for choosing a chat partner. Tapping a row copies that contact into the shared
 * AppData.ChatControllerData.FriendInfo and opens the message box window. A lazily created static
 * instance carries the page number in its arguments, and OnCreate replaces it with the fragment
 * actually being created. The list adapter is built once, with an empty list.
 */
using System;
using System.Collections.Generic;
using Android.OS;
using Android.Views;
using AndroidBase;

namespace GartaRo
{
    public class PageMessageContactsFragment : TableContactasBase
    {
        /// <summary>
        /// The bundle key under which the page number 2 is stored in Arguments.
        /// </summary>
        private const string ARG_PAGE = "ARG_PageRadioFragment";

        private const int PageNumber = 2;
        private static PageMessageContactsFragment Instance;

        public static PageMessageContactsFragment NewInstance
        {
            get
            {
                if (Instance == null)
                {
                    Instance = new PageMessageContactsFragment();
                    var args = new Bundle();
                    args.PutInt(ARG_PAGE, PageNumber);
                    Instance.Arguments = args;
                }

                return Instance;
            }
            // Setting null makes the next get build a fresh instance with new arguments.
            set { Instance = value; }
        }

        protected override void OpenItem(int position)
        {
            try
            {
                // The position picks a key from SortedItems.Values, for example 0 for the first
                // sorted value. The key then finds the item in TableItemsDict. A bad position or a
                // missing key throws, and no window opens.
                string key = SortedItems.Values[position];
                var item = TableItemsDict[key];

                // This edits the shared FriendInfo object in place, before OpenWindow is called.
                var user = AppData.ChatControllerData.FriendInfo;
                user.DisplayName = item.UserName;
                user.UniqueKey = item.UniqueKey;
                user.UserID = item.ID.ToString();
                user.UserType = item.CurrentTypeCell;
                user.TargetSystem = item.TargetSystem;
                user.ServerName = item.ServerName;

                AppActivity.OpenWindow(typeof(MessageBoxActivity).Name, true);
            }
            catch (Exception ex)
            {
                // Only the stack trace is logged, at Info level. The exception message is not.
                var str = ex.StackTrace;
                EventManager.AddLog?.Invoke(str, LogsState.Info);
            }
        }

        #region Adapter
        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            Instance = this;
        }

        /// <summary>
        /// Окно контактов
        /// </summary>
        protected override TableContacts_Adapter _adapter
        {
            get
            {
                if (adapter == null)
                {
                    adapter = new TableContacts_Adapter(NavigationUi.Instance.CurrentActivity,
                                                       Resource.Layout.item_table, new List<ContactsAdapterType>());
                    // Automatic change notification is switched off for this adapter.
                    adapter.SetNotifyOnChange(false);
                }

                return adapter;
            }
        }
        #endregion
    }
}
