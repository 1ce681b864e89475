/*
 * Runs the user-list page of the messages screen. While the page is visible it hooks the main
 * activity's search and toolbar events to its own handlers, and it passes data, night-mode and
 * reconnect updates to the shared TableUserList fragment it gets from TableUserList.NewInstance.
 * Search typing is debounced by a one-shot 500 ms timer, whose callback sets SearchText on the
 * main thread and refreshes every table item. ViewWillAppear clears and rewires the handlers;
 * ViewWillDisappear stops any pending timer and drops the night-mode callback. Each method runs
 * its body inside ActionTryCatch.
 */
using System.Timers;
using Android.Content;
using AndroidX.AppCompat.Widget;
using Google.Android.Material.Snackbar;
using Android.Text;
using Android.Views;
using Android.Widget;
using AndroidBase;
using MelriLix;
using static TryCatchMethod;
using Timer = System.Timers.Timer;
using Point = Android.Graphics.Point;

namespace GartaRo
{
    public class MessagesListUser : MessagesUserListBase
    {
        /// <summary>
        /// Current search filter: set to empty when search opens or closes, and to the typed text
        /// when the debounce timer fires.
        /// </summary>
        public string SearchText;
        /// <summary>
        /// Pending debounce timer, or null when none is waiting; only QueryTextChange creates it
        /// and only StopTimer clears it.
        /// </summary>
        private Timer _timerQuery;

        /// <summary>
        /// Read from the settings on every access, so a changed switch takes effect at the next
        /// read.
        /// </summary>
        protected override bool HideSystemNames => MainController.Instance.Settings.ValueSetting(SwitchElemetnName.HideSystemNames);

        public override void ViewWillAppear()
        {
            ActionTryCatch(() =>
            {
                TableUserList.NewInstance.ViewWillAppear();

                SetNavButtons();

                // Setting both delegates to null before adding drops handlers left by an earlier
                // appearance, so each event reaches this page's handler once rather than once per
                // visit.
                NavigationUi.Instance.AppActivityMain.QueryTextChange = null;
                NavigationUi.Instance.AppActivityMain.SearchClose = null;

                NavigationUi.Instance.AppActivityMain.QueryTextChange += QueryTextChange;
                NavigationUi.Instance.AppActivityMain.SearchClose += SearchClose;

                // Assigned here and cleared in ViewWillDisappear, so night-mode updates reach the
                // table only while this page is shown.
                UpdateNightModeAction = UpdateNightMode;

                base.ViewWillAppear();
            });
        }

        public override void SetNavButtons()
        {
            ActionTryCatch(() =>
            {
                // All five toolbar icon handlers are cleared so no action from a previous page
                // stays attached; only the first icon gets a handler, which opens search.
                NavigationUi.Instance.AppActivityMain.BarIco1Click = null;
                NavigationUi.Instance.AppActivityMain.BarIco2Click = null;
                NavigationUi.Instance.AppActivityMain.BarIco3Click = null;
                NavigationUi.Instance.AppActivityMain.BarIco4Click = null;
                NavigationUi.Instance.AppActivityMain.BarIco5Click = null;

                NavigationUi.Instance.AppActivityMain.BarIco1Click += SeachClick;

                MessagesActivity.Instance.SetButtons();
            });
        }

        public override void ViewWillDisappear()
        {
            ActionTryCatch(() =>
            {
                TableUserList.NewInstance.ViewWillDisappear();

                // Stops a pending debounce so no search refresh is queued after the page has gone.
                StopTimer();

                UpdateNightModeAction = null;

                base.ViewWillDisappear();
            });
        }

        protected void UpdateNightMode()
        {
            ActionTryCatch(() =>
            {
                TableUserList.NewInstance.UpdateNightMode();
            });
        }

        protected override void AddData(MessageKeyType mkt)
        {
            ActionTryCatch(() =>
            {
                // A key with no user name gets one looked up from AppData before the table updates
                // its row.
                if (string.IsNullOrEmpty(mkt.UserName))
                    mkt.UserName = AppData.GetExistUserName(mkt);

                TableUserList.NewInstance.UpdateItem(mkt);
            });
        }

        public override void OnDestroyView()
        {
            ActionTryCatch(() =>
            {
                TableUserList.NewInstance.ClearRange();
            });
        }

        public override void AllData()
        {
            ActionTryCatch(() =>
            {
                base.AllData();
                MessagesUsersActivity.Instance.Update();
            });
        }

        public override void AddToTable(TupleList<string, MessageUserItem> list, MessageUserItemType type)
        {
            ActionTryCatch(() =>
            {
                // The base class handles the list first, then the same list and type are passed to
                // the table's adapter.
                base.AddToTable(list, type);

                TableUserList.NewInstance.AddRange(list, type);
            });
        }

        public void OnBackClick()
        {
            ActionTryCatch(() =>
            {
                MainController.Instance.OpenMessageListWindow();
            });
        }



        private void StopTimer()
        {
            ActionTryCatch(() =>
            {
                // Does nothing when no timer is pending, so callers can invoke it without checking
                // first.
                if (_timerQuery != null)
                {
                    _timerQuery.Stop();
                    _timerQuery = null;
                }
            });
        }

        private void QueryTextChange(string text)
        {
            ActionTryCatch(() =>
            {
                // Each text change discards the previous timer and starts a new one-shot 500 ms
                // timer (AutoReset false). For example, typing "a" then "ab" within 500 ms ends in
                // a single SetResultsText call with "ab".
                StopTimer();
                _timerQuery = new Timer(500) { AutoReset = false };
                // System.Timers.Timer raises Elapsed on a thread-pool thread, so the update is
                // posted through MainThread.Work before it touches the table.
                _timerQuery.Elapsed += (sender, e) => MainThread.Work(() =>
                {
                    SetResultsText(text);
                });
                _timerQuery.Stop();
                _timerQuery.Start();
            });
        }

        public void SetResultsText(string text)
        {
            ActionTryCatch(() =>
            {
                SearchText = text;
                TableUserList.NewInstance.UpdateAll();
            });
        }

        public void SeachClick()
        {
            ActionTryCatch(() =>
            {
                // Resets the filter before the search box is shown; the table is not refreshed
                // here.
                SearchText = string.Empty;

                NavigationUi.Instance.AppActivityMain.ShowSearchComponent();
            });
        }

        private void SearchClose()
        {
            ActionTryCatch(() =>
            {
                // Closing search clears the filter, refreshes every item and drops any pending
                // timer, so a late debounce cannot reapply the old text.
                SearchText = string.Empty;

                TableUserList.NewInstance.UpdateAll();

                StopTimer();
            });
        }

        protected override void Reconnect()
        {
            ActionTryCatch(() =>
            {
                TableUserList.NewInstance.UpdateAll();
            });
        }
    }
}
