/*
 * Drives the Android list screen for three tabs (radios, talk groups and dispatchers) by sending
 * each base-class request to the matching page fragment singleton, chosen by TypeSwich. Each
 * tab-click method first clears every toolbar icon and search handler, then attaches that tab's
 * own handlers. Data additions pass through a shared id buffer and a 5-second one-shot timer that
 * flushes the first batch at once and gathers later ids until the timer fires. Search typing is
 * debounced by a 500 ms timer that reloads the current tab. Both timers raise Elapsed off the UI
 * thread, so their work goes through MainThread.Work, and most bodies run inside
 * TryCatchMethod.ActionTryCatch.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using AndroidBase;
using MelriLix.Portable;
using Timer = System.Timers.Timer;

namespace GartaRo
{
    public class RadioController : RadioControllerBase
    {
        /// <summary>
        /// Pending ids for whichever tab is current; the radio, group and dispatcher overrides all
        /// share this one list. It is cleared after each flush, by CloseTimerAddDataRange, and when
        /// a null-id reload refills it.
        /// </summary>
        protected List<string> _addDataRadioIds = new List<string>();
        /// <summary>
        /// Debounce timer for search text. It is created on the first keystroke, reused after that,
        /// and never set back to null.
        /// </summary>
        private Timer _timerQuery;
        /// <summary>
        /// Non-null only while a 5-second throttle window is open; the Elapsed handler and
        /// CloseTimerAddDataRange reset it to null.
        /// </summary>
        private Timer _timerAddData;

        public override void MicState()
        {
            // Microphone state is forwarded first, then location services are turned off, in that
            // order.
            TryCatchMethod.ActionTryCatch(() =>
            {
                MainController.Instance.MicState();
                MainController.Instance.LocationServicesOff();
            });
        }

        public override void RegisterEvents(RegisterServerType registerServer)
        {
            // UpdateBar is overridden empty below, so in this class registration has no visible
            // effect.
            UpdateBar(registerServer);
        }

        public override void OpenPTT(long sessionId)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                // The session id is turned into a mode by GetMode before the push-to-talk request
                // reaches MainController.
                MainController.Instance.OpenPTT(GetMode(sessionId));
            });
        }

        public override void SetTimerLocation()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                // The ?. means nothing happens when the mobile service is not running.
                TRBOnetMobileService.Instance?.SetTimerLocation();
            });
        }

        public override void StopTimerLocation()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                TRBOnetMobileService.Instance?.StopTimerLocation();
            });
        }

        public override void WarningTrbo()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                MainController.Instance.ShowDialogOk(Localize.CurrentLanguage.TrboWarning, null, "TRBOnet Mobile", "");
            });
        }

        public override void RadioWindowClosed()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                // Both timers are stopped before the handlers are detached, so no pending debounce
                // or flush fires into a closed window.
                CloseTimerFilter();
                CloseTimerAddDataRange();

                // Handler cleanup runs only while the main activity exists; base.RadioWindowClosed
                // below runs after the wrapped block either way.
                if (NavigationUi.Instance != null && NavigationUi.Instance.AppActivityMain != null)
                {
                    HideFilter();
                    NavigationUi.Instance.AppActivityMain.QueryTextChange = null;
                }
            });
            base.RadioWindowClosed();
        }

        public override void ClearTableData(TypeSwich currentTypeSwitch)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                Console.WriteLine("ClearTableData currentTypeSwitch" + currentTypeSwitch);

                // Only the three tab values do anything; any other value leaves all tables
                // untouched, and a missing fragment is skipped by ?.
                switch (currentTypeSwitch)
                {
                    case TypeSwich.radios:
                        // The clear is scoped by TypeSwich.None, whatever tab was passed in.
                        PageRadioFragment.Instance?.ClearRange(TypeSwich.None);
                        break;
                    case TypeSwich.Group:
                        PageGroupFragment.Instance?.ClearRange(TypeSwich.None);
                        break;
                    case TypeSwich.Dispatchers:
                        PageDispatcherFragment.Instance?.ClearRange(TypeSwich.None);
                        break;
                }
            });
        }

        public override void Reconnect()
        {
            // Empties the group and dispatcher tables, then queues every confirmed radio for
            // reload. Example: A is confirmedRadio with IndexUpdate 3 and B is in another state,
            // so ids = [A], A.IndexUpdate becomes 4, A's state becomes Returns and B is left as it
            // is.
            TryCatchMethod.ActionTryCatch(() =>
            {
                ClearTableData(TypeSwich.Group);
                ClearTableData(TypeSwich.Dispatchers);
                var ids = new List<string>();
                foreach (var radioType in AppData.RadioList)
                {
                    if (radioType.Value.State == RadioState.confirmedRadio)
                    {
                        ids.Add(radioType.Key);
                        radioType.Value.IndexUpdate++;
                        radioType.Value.State = RadioState.Returns;
                    }
                }

                // Calls the base four-argument overload directly, so the tab check and 5-second
                // throttle of the override below do not apply.
                base.AddDataRadio(ids, false, true, false);
                // Beacons and the cached group, dispatcher and radio data are cleared only after
                // the radio ids have been collected and passed on.
                ParseInfo.ClearBeaconAndRefresh();
                AppData.ClearDataGroup(false);
                AppData.ClearDataDispatchers(false);
                AppData.ClearDataRadio(false);
            });
        }

        public void ClickEvent(int position)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                // Records the radio activity's class simple name as the current window before any
                // tab logic runs.
                if (RadioActivity.Instance != null)
                {
                    AppActivity.CurrentWindow = RadioActivity.Instance.Class.SimpleName;
                }

                // Position 0 is radios, 1 is talk groups and 2 is dispatchers; any other position
                // only updates the current-window name.
                switch (position)
                {
                    case 0:
                        // An empty table resets the tab's Inited flag, so the base click that
                        // follows loads the tab again from the start.
                        if (PageRadioFragment.Instance.TableItemsCount == 0)
                        {
                            AddDataRadioInited = false;
                        }

                        RadioClick();
                        break;
                    case 1:
                        if (PageGroupFragment.Instance.TableItemsCount == 0)
                        {
                            AddDataGroupInited = false;
                        }

                        TalkGroupClick();

                        break;
                    case 2:
                        if (PageDispatcherFragment.Instance.TableItemsCount == 0)
                        {
                            AddDataDispatchInited = false;
                        }

                        DispatchersClick();
                        break;
                }
            });
        }

        public override void RadioClick(bool filter = false)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                // Nothing is rewired when the radio activity is gone.
                if (RadioActivity.Instance == null) return;
                CloseTimerFilter();
                NavigationUi.Instance.AppActivityMain.HideSearchComponent();
                // All five icon handlers and the query handler are set to null before the +=
                // below, so switching tabs again and again never stacks duplicate subscriptions.
                NavigationUi.Instance.AppActivityMain.BarIco1Click = null;
                NavigationUi.Instance.AppActivityMain.BarIco2Click = null;
                NavigationUi.Instance.AppActivityMain.BarIco3Click = null;
                NavigationUi.Instance.AppActivityMain.BarIco4Click = null;
                NavigationUi.Instance.AppActivityMain.BarIco5Click = null;
                NavigationUi.Instance.AppActivityMain.QueryTextChange = null;
                RadioActivity.Instance.SetStateButtons(BaseFragment.addAndFilterType.filterButton,
                    BaseFragment.addAndFilterType.searchButton);

                // The filter button turns green when any radio filter is off. Example:
                // RadioFilterAlarm is false and the other four are true, so AllFilters is false
                // and filterButtonGreen is shown.
                if (AllFilters)
                {
                    RadioActivity.Instance.SetStateButtons(BaseFragment.addAndFilterType.filterButton,
                        BaseFragment.addAndFilterType.searchButton);
                }
                else
                {
                    RadioActivity.Instance.SetStateButtons(BaseFragment.addAndFilterType.filterButtonGreen,
                        BaseFragment.addAndFilterType.searchButton);
                }

                // On the radio tab, icon 2 opens search and icon 1 opens the filter dialog.
                NavigationUi.Instance.AppActivityMain.BarIco2Click += NavigationUi.Instance.AppActivityMain.ShowSearchComponent;
                NavigationUi.Instance.AppActivityMain.BarIco1Click += ShowFilter;
                NavigationUi.Instance.AppActivityMain.QueryTextChange += QueryTextChange;
                Console.WriteLine("RadioClick");
                base.RadioClick(filter);
            });
        }

        /// <summary>
        /// True only when all five radio filter flags are set, meaning no category is hidden.
        /// </summary>
        protected override bool AllFilters => DataValues.Instance.RadioFilterOFF &&
                                              DataValues.Instance.RadioFilterONGPSON &&
                                              DataValues.Instance.RadioFilterONGPSOFF &&
                                              DataValues.Instance.RadioFilterAlarm &&
                                              DataValues.Instance.RadioFilterBEACONON;

        public override void CloseTimerAddDataRange()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                // Pending ids are dropped, not flushed. Setting the timer to null means the next
                // AddDataRange call flushes at once and opens a new window.
                _addDataRadioIds.Clear();
                if (_timerAddData != null)
                {
                    _timerAddData.Stop();
                }

                _timerAddData = null;
            });
        }

        protected override void AddDataRadio(List<string> ids)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                // Requests for a tab that is not showing are ignored.
                if (СurrentTypeSwitch != TypeSwich.radios) return;
                // Null ids mean reload everything: the buffer is replaced with every key of
                // RadioList, and AddDataRange then has no extra ids to merge.
                if (ids == null)
                {
                    _addDataRadioIds.Clear();
                    _addDataRadioIds.AddRange(AppData.RadioList.Keys);
                }


                AddDataRange(a => base.AddDataRadio(a), ids);
            });
        }

        protected override void AddDataDispatch(List<string> ids)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                // Same rule as the radio override, but the shared buffer is filled from
                // DispatcherList keys.
                if (СurrentTypeSwitch != TypeSwich.Dispatchers) return;
                if (ids == null)
                {
                    _addDataRadioIds.Clear();
                    _addDataRadioIds.AddRange(AppData.DispatcherList.Keys);
                }

                AddDataRange(a => base.AddDataDispatch(a), ids);
            });
        }

        protected override void AddDataGroup(List<string> ids)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                // Same rule again, with the buffer filled from GroupList keys.
                if (СurrentTypeSwitch != TypeSwich.Group) return;
                if (ids == null)
                {
                    _addDataRadioIds.Clear();
                    _addDataRadioIds.AddRange(AppData.GroupList.Keys);
                }

                AddDataRange(a => base.AddDataGroup(a), ids);
            });
        }

        /// <summary>
        /// Throttles calls to act. Ids are merged into the buffer without duplicates. If no window
        /// is open, the buffer is flushed at once and a 5-second window starts; ids that arrive
        /// during it wait for the timer. Example: [a] at 0 s calls act([a]); [b] at 1 s and [a] at
        /// 2 s give [b, a], which is flushed at 5 s; a call at 7 s flushes at once again.
        /// </summary>
        protected void AddDataRange(Action<List<string>> act, List<string> ids)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (ids != null)
                {
                    foreach (var id in ids)
                    {
                        TryCatchMethod.ActionTryCatch(() =>
                        {
                            if (!_addDataRadioIds.Contains(id))
                            {
                                _addDataRadioIds.Add(id);
                            }
                        });
                    }
                }

                // While a window is open, new ids only build up in the buffer; the Elapsed handler
                // flushes them.
                if (_timerAddData == null)
                {
                    // With an empty buffer no window is opened and act is not called.
                    if (_addDataRadioIds.Count == 0) return;
                    _timerAddData = new Timer(5000) { AutoReset = false };
                    // act receives the live buffer, which is cleared right after, so the callee
                    // has to finish with the list before it returns.
                    act(_addDataRadioIds);
                    _addDataRadioIds.Clear();
                    if (_timerAddData != null)
                    {
                        // Elapsed runs on a pool thread, so the flush is handed to MainThread.Work
                        // before the buffer is touched.
                        _timerAddData.Elapsed += (sender, e) => MainThread.Work(() =>
                        {
                            TryCatchMethod.ActionTryCatch(() =>
                            {
                                // When no ids came in during the window, the timer just closes it
                                // without calling act.
                                if (_addDataRadioIds.Count > 0)
                                {
                                    act(_addDataRadioIds);
                                    _addDataRadioIds.Clear();
                                }

                                // Resetting to null closes the window, so the next AddDataRange
                                // call flushes at once.
                                _timerAddData = null;
                            });
                        });
                        _timerAddData.Start();
                    }
                }
            });
        }

        /// <summary>
        /// Saves the text in _findText and restarts a 500 ms countdown, so the reload runs once
        /// typing pauses. Example: keystrokes at 0, 200 and 400 ms lead to a single reload at about
        /// 900 ms that uses the last text.
        /// </summary>
        private void QueryTextChange(string text)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                _findText = text;

                if (_timerQuery == null)
                {
                    // AutoReset is false, so each restart fires at most once.
                    _timerQuery = new Timer(500) { AutoReset = false };
                    _timerQuery.Elapsed += (sender, e) => MainThread.Work(() =>
                    {
                        try
                        {
                            // Reloads the current tab with null ids and true flags, using the
                            // multi-argument overloads rather than the throttled one-argument
                            // overrides.
                            switch (СurrentTypeSwitch)
                            {
                                case TypeSwich.radios:
                                    base.AddDataRadio(null, true, false);
                                    break;
                                case TypeSwich.Group:
                                    AddDataGroup(null, true);
                                    break;
                                case TypeSwich.Dispatchers:
                                    base.AddDataDispatch(null, true);
                                    break;
                            }
                        }
                        catch (Exception ex)
                        {
                            // Exceptions raised in the timer callback are logged with their stack
                            // trace and not rethrown.
                            string st = ex.StackTrace;
                            EventManager.AddLog?.Invoke(st, LogsState.Error);
                        }
                    });
                }


                // Stop followed by Start resets the countdown on every keystroke.
                _timerQuery.Stop();
                _timerQuery.Start();
            });
        }

        private void ShowFilter()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                 // Opens the filter dialog on page 0, but only while the main activity exists.
                 if (NavigationUi.Instance != null && NavigationUi.Instance.AppActivityMain != null) FilterRadioActivity.Instance.OpenDialog(0);
            });
        }

        private void HideFilter()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                // Closes the filter dialog under the same main-activity check.
                if (NavigationUi.Instance != null && NavigationUi.Instance.AppActivityMain != null) FilterRadioActivity.Instance.CloseDialog();
            });
        }

        public override void DispatchersClick()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (RadioActivity.Instance == null) return;
                // Unlike the radio tab, this tab first closes the filter dialog and the throttle
                // window, so ids buffered for the previous tab are dropped and not flushed here.
                HideFilter();
                CloseTimerFilter();
                CloseTimerAddDataRange();
                NavigationUi.Instance.AppActivityMain.HideSearchComponent();
                NavigationUi.Instance.AppActivityMain.BarIco1Click = null;
                NavigationUi.Instance.AppActivityMain.BarIco2Click = null;
                NavigationUi.Instance.AppActivityMain.BarIco3Click = null;
                NavigationUi.Instance.AppActivityMain.BarIco4Click = null;
                NavigationUi.Instance.AppActivityMain.BarIco5Click = null;
                NavigationUi.Instance.AppActivityMain.QueryTextChange = null;
                NavigationUi.Instance.AppActivityMain.BarIco3Click = null;
                // The dispatcher tab shows only a search button, and icon 1 opens search instead
                // of the filter.
                RadioActivity.Instance.SetStateButtons(BaseFragment.addAndFilterType.searchButton);
                NavigationUi.Instance.AppActivityMain.BarIco1Click += NavigationUi.Instance.AppActivityMain.ShowSearchComponent;
                NavigationUi.Instance.AppActivityMain.QueryTextChange += QueryTextChange;
                Console.WriteLine("DispatchersClick");
                base.DispatchersClick();
            });
        }

        public override void TalkGroupClick()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (RadioActivity.Instance == null) return;
                // Same teardown as the dispatcher tab: the filter dialog, search debounce and
                // pending add window are all closed.
                HideFilter();
                CloseTimerFilter();
                CloseTimerAddDataRange();
                NavigationUi.Instance.AppActivityMain.HideSearchComponent();
                NavigationUi.Instance.AppActivityMain.BarIco1Click = null;
                NavigationUi.Instance.AppActivityMain.BarIco2Click = null;
                NavigationUi.Instance.AppActivityMain.BarIco3Click = null;
                NavigationUi.Instance.AppActivityMain.BarIco4Click = null;
                NavigationUi.Instance.AppActivityMain.BarIco5Click = null;
                NavigationUi.Instance.AppActivityMain.QueryTextChange = null;
                // On the group tab, icon 3 opens the SIP phone and icon 1 opens search.
                NavigationUi.Instance.AppActivityMain.BarIco3Click += NavigationUi.Instance.AppActivityMain.OpenSipPhone;
                RadioActivity.Instance.SetStateButtons(BaseFragment.addAndFilterType.searchButton);
                NavigationUi.Instance.AppActivityMain.BarIco1Click += NavigationUi.Instance.AppActivityMain.ShowSearchComponent;
                NavigationUi.Instance.AppActivityMain.QueryTextChange += QueryTextChange;
                Console.WriteLine("TalkGroupClick");
                base.TalkGroupClick();
            });
        }

        public override void OnDestroy()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                // After base teardown, all three Inited flags are reset, so the next load adds
                // every tab from scratch, and then the fragments are emptied.
                base.OnDestroy();
                AddDataGroupInited = false;
                AddDataRadioInited = false;
                AddDataDispatchInited = false;
                ClearList();
            });
        }

        public override void InitLoad()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                base.InitLoad();
                Init();
                // When a fragment's table is scrolled to its end, the next range for that tab is
                // loaded through the base AddRange.
                PageRadioFragment.NewInstance.TableEnded+= () => base.AddRange(TypeSwich.radios);
                PageDispatcherFragment.NewInstance.TableEnded += () => base.AddRange(TypeSwich.Dispatchers);
                PageGroupFragment.NewInstance.TableEnded += () => base.AddRange(TypeSwich.Group);
                // The shared update action always refreshes the group fragment.
                RadioControllerAction.UpdateTableAction = () => PageGroupFragment.Instance.Update();
            });
        }

        protected override void
            UpdateBar(RegisterServerType
                registerServerType)
        {
        }

        /// <summary>
        /// Only the fragment of the tab now showing is refreshed.
        /// </summary>
        protected override void UpdateTable()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                switch (СurrentTypeSwitch)
                {
                    case TypeSwich.radios:
                        PageRadioFragment.Instance?.Update();
                        break;
                    case TypeSwich.Group:
                        PageGroupFragment.Instance?.Update();
                        break;
                    case TypeSwich.Dispatchers:
                        PageDispatcherFragment.Instance?.Update();
                        break;
                }
            });
        }

        public override void HideSearch()
        {
            // Clears the search text so later loads are not filtered; the view side of search is
            // not changed here.
            _findText = "";
            Console.WriteLine("HideSearch");
        }

        public override void ShowAlarmWindow()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                base.ShowAlarmWindow();
                MainController.Instance.ShowAlarmWindow();
            });
        }

        public override void VerifyConnection()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                base.VerifyConnection();
                MainController.Instance.VerifyConnection();
            });
        }

        public override void ShowCallAlertWindow()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                base.ShowCallAlertWindow();
                MainController.Instance.ShowCallAlertWindow();
            });
        }

        public override void CloseTimerFilter()
        {
            // The timer is stopped but kept, so the next keystroke restarts it.
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (_timerQuery != null)
                {
                    _timerQuery.Stop();
                }
            });
        }
        public override void ViewDidLoad()
        {
            // InitLoad runs before base.ViewDidLoad, so the fragment events are hooked before the
            // base load starts.
            InitLoad();
            base.ViewDidLoad();
        }

        public override  async Task<bool> RemoveRange(TypeSwich currentTypeSwitch, List<TypeItem> list)
        {
            // Returns the fragment's own result. It returns true when the fragment is missing, the
            // tab is not one of the three, or an exception is caught and logged.
            try
            {
                Console.WriteLine("RemoveRange currentTypeSwitch=" + СurrentTypeSwitch);
                switch (currentTypeSwitch)
                {
                    case TypeSwich.radios:
                        if (PageRadioFragment.Instance != null) return await PageRadioFragment.Instance.RemoveRange(list, currentTypeSwitch);
                        break;
                    case TypeSwich.Group:
                        if (PageGroupFragment.Instance != null) return await PageGroupFragment.Instance.RemoveRange(list, currentTypeSwitch);
                        break;
                    case TypeSwich.Dispatchers:
                        if (PageDispatcherFragment.Instance != null) return await PageDispatcherFragment.Instance.RemoveRange(list, currentTypeSwitch);
                        break;
                }

                return true;
            }
            catch (Exception e)
            {
                string st = e.StackTrace;
                EventManager.AddLog?.Invoke(st, LogsState.Error);
                return true;
            }
        }

        /// <summary>
        /// These five properties hand the stored radio filter flags to the base class.
        /// </summary>
        public override bool BEACONON => DataValues.Instance.RadioFilterBEACONON;

        public override bool ONGPSON => DataValues.Instance.RadioFilterONGPSON;

        public override bool ONGPSOFF => DataValues.Instance.RadioFilterONGPSOFF;

        public override bool OFF => DataValues.Instance.RadioFilterOFF;

        public override bool ALARM => DataValues.Instance.RadioFilterAlarm;

        /// <summary>
        /// Being async void, this cannot be awaited by callers; exceptions are caught here and
        /// logged.
        /// </summary>
        public override async void AddRangeTable(TypeSwich currentTypeSwitch, List<TypeItem> list = null, bool dontReload = false, bool reloadOnlyAdded = false,
            List<TypeItem> tableItemsAddAlarm = null,
            List<TypeItem> tableItemsAddBeacons = null,
            List<TypeItem> tableItemsAddGPS = null,
            List<TypeItem> tableItemsAddNoGPS = null,
            List<TypeItem> tableItemsAddOffline = null)
        {
            try
            {
                switch (currentTypeSwitch)
                {
                    // Radios take the five category lists and ignore list; groups and dispatchers
                    // take only list.
                    case TypeSwich.radios:
                        await PageRadioFragment.Instance?.AddRangeRadio(tableItemsAddAlarm,
                            tableItemsAddGPS, tableItemsAddBeacons, tableItemsAddNoGPS, tableItemsAddOffline, dontReload,reloadOnlyAdded);
                        break;
                    case TypeSwich.Group:
                        await PageGroupFragment.Instance?.AddRange(list, dontReload, reloadOnlyAdded, TypeSwich.Group);
                        break;
                    case TypeSwich.Dispatchers:
                        await PageDispatcherFragment.Instance?.AddRange(list, dontReload, reloadOnlyAdded, TypeSwich.Dispatchers);
                        break;
                }
            }
            catch (Exception e)
            {
                string st = e.StackTrace;
                EventManager.AddLog?.Invoke(st, LogsState.Error);
            }
        }

        public override int GetCountRado()
        {
            // Gives the radio fragment's CountMore, or 0 if reading it throws.
            try
            {
                return PageRadioFragment.NewInstance.CountMore;
            }
            catch
            {
                return 0;
            }
        }

        /// <summary>
        /// On a night-mode change, every item on the visible tab is redrawn.
        /// </summary>
        private void NightModeAction()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                switch (СurrentTypeSwitch)
                {
                    case TypeSwich.radios:
                        PageRadioFragment.Instance?.UpdateAll();
                        break;
                    case TypeSwich.Group:
                        PageGroupFragment.Instance?.UpdateAll();
                        break;
                    case TypeSwich.Dispatchers:
                        PageDispatcherFragment.Instance?.UpdateAll();
                        break;
                }
            });
        }

        public override void ViewWillAppear()
        {
            // The night-mode hook is set only while the view is visible; ViewWillDisappear removes
            // it, so a hidden screen is not redrawn.
            UpdateNightModeAction = NightModeAction;
            
            base.ViewWillAppear();
        }

        public override void ViewWillDisappear()
        {
            UpdateNightModeAction = null;
                            
            base.ViewWillDisappear();
        }

        public override void SetButtonInterface(TypeSwich typeSwich)
        {
        }

        public override void ClearList()
        {
            // All three fragments are cleared, whatever tab is current.
            TryCatchMethod.ActionTryCatch(() =>
            {
                PageRadioFragment.Instance?.ClearAll();
                PageDispatcherFragment.Instance?.ClearAll();
                PageGroupFragment.Instance?.ClearAll();
            });
        }

        public override void ResetPosition(TypeSwich currentType)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                // Resets the scroll position of the given tab's fragment only; other values do
                // nothing.
                switch (currentType)
                {
                    case TypeSwich.radios:
                        PageRadioFragment.Instance?.ResetPosition();
                        break;
                    case TypeSwich.Group:
                        PageGroupFragment.Instance?.ResetPosition();
                        break;
                    case TypeSwich.Dispatchers:
                        PageDispatcherFragment.Instance?.ResetPosition();
                        break;
                }
            });
        }
    }
}
