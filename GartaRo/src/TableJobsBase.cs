/*
 * Keeps tasks in three stores that must stay in step: TableItemsDict maps task id to task,
 * SortedItems maps a timestamp-plus-id sort key to task id, and the adapter holds one row per task
 * in reverse sort order, so the last sort key is row 0. AddRange and RemoveRange change all three
 * together. The adapter does not refresh itself, so a change shows only after
 * NotifyDataSetChanged, called by the method or its caller. A tap opens a task, and a long press
 * changes its status or deletes it after confirmation.
 */
using System;
using System.Collections.Generic;

using Android.Views;
using Android.Widget;
using Android.OS;

using static GartaRo.AppActivity;
using static AppData;
using static GartaRo.TableBase;

namespace GartaRo {
    public class TableJobsBase : TableBase {
        protected TableJob_Adapter adapter;

        /// <summary>
        /// Task id to task, holding every task that currently has a row.
        /// </summary>
        protected Dictionary<string, TaskType> TableItemsDict = new Dictionary<string, TaskType>();

        public override View OnCreateView (LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate (Resource.Layout.TableJobs, container, false);

            InitEvent (view);

            SetBgColor (view);

            return view;
        }

        public void UpdateAll () {
            TryCatchMethod.ActionTryCatch (() => {
                _adapter.NotifyDataSetChanged ();
            });
        }
        protected override void LongClickItem (int position) {
            TryCatchMethod.ActionTryCatch (() => {
                // Position is a display row, so it is mapped back to a sorted index by counting
                // from the end; with 5 items, row 0 is sorted index 4.
                var key = SortedItems.Values[SortedItems.Count - 1 - position];
                var jobType = TableItemsDict[key];

                var task = Tasks[jobType.TaskId];

                // Open tasks go to the status editor; completed ones can only be removed, and only
                // after the dialog is confirmed.
                if (!task.Completed) {
                    MainController.Instance.ChangeTaskStatus.Open (task.State, task.Name, jobType.TaskId);
                }
                else {
                    Action action = () => {
                        MainController.Instance.TaskBoxElement.RemoveTaskFromDisk (jobType.TaskId);
                        // Runs only after the user confirms, so the row is looked up by id when the
                        // dialog closes, not when it opened.
                        RemoveRange (new List<string> { key });
                        _adapter.NotifyDataSetChanged ();
                    };

                    string message = Localize.CurrentLanguage.Task_AreyouSureYouWantToUpdateTheJobStatus;

                    // Completed or cancelled tasks get the delete wording; any other state keeps
                    // the update wording.
                    if (task.State == JobStateType.Completed || task.State == JobStateType.Cancelled) {
                        message = Localize.CurrentLanguage.Task_AreYouSureYouWantToDeleteTheJob;
                    }

                    MainController.Instance.ShowDialogOkNo (message, action: action);
                }
            });
        }
        protected override void OpenItem (int position) {

            var key = SortedItems.Values[SortedItems.Count - 1 - position];

            var value = TableItemsDict[key];

            // The chosen task id reaches the task window through AppData.TaskId, so it is set
            // before the window opens.
            AppData.TaskId = value.TaskId;

            AppActivity.OpenWindow (typeof (TaskBoxActivity).Name);
        }

        public override int TableItemsCount { get { return TableItemsDict.Count; } }

        public override void InitAdapter () {
            // Does nothing while the list view is null.
            if (_listView != null) {
                _listView.Adapter = _adapter;
            }
        }
        public override void ResetPosition () {
            if (_listView != null) {
                _listView.Adapter = _adapter;
            }
        }

        public void RemoveRange (List<string> keys) {
            // Ids absent from TableItemsDict are skipped. Sort keys and adapter rows are all
            // gathered first and removed afterwards, because each removal from SortedItems would
            // shift the indexes that the row positions are computed from. No redraw happens here.
            if (keys.Count == 0)
                return;

            List<string> sortKeys = new List<string>();
            List<string> idKeys = new List<string>();
            List<JobAdapterType> listAdapter = new List<JobAdapterType>();

            foreach (var str in keys) {
                if (TableItemsDict.ContainsKey(str)) {
                    var index = SortedItems.IndexOfValue(str);
                    var keySorted = SortedItems.Keys[index];

                    sortKeys.Add(keySorted);
                    idKeys.Add(str);

                    int position = SortedItems.Count - 1 - index;
                    listAdapter.Add(_adapter.GetItem(position));
                }
            }

            foreach (var key in sortKeys) {
                SortedItems.Remove(key);
            }

            foreach (var key in idKeys) {
                TableItemsDict.Remove(key);
            }

            foreach (var item in listAdapter) {
                _adapter.Remove(item);
            }
        }

        /// <summary>
        /// Reduces the tasks to their ids and defers to the string overload.
        /// </summary>
        public void RemoveRange (List<TaskType> range) {
            if (range.Count == 0)
                return;

            List<string> keys = new List<string>();

            foreach (var item in range) {
                keys.Add(item.TaskId);
            }

            RemoveRange(keys);
        }

        public override void ClearRange (TypeSwich typeSwich = TypeSwich.All) {
            // Empties the dictionary and adapter and redraws before passing typeSwich on to the
            // base class.
            TableItemsDict.Clear();

            _adapter.Clear();
            _adapter.NotifyDataSetChanged();

            base.ClearRange(typeSwich);
        }
        /// <summary>
        /// The key is the start time as a timestamp followed by the task id, so two tasks starting
        /// at the same moment still get distinct keys. If TimeStart cannot be parsed, the stack
        /// trace is logged and an empty key is returned.
        /// </summary>
        protected string GetKeySortedItem (TaskType item) {
            try {
                string sortKey = null;

                DateTime dateTime = DateTime.Parse(item.TimeStart, Culture);

                sortKey = ConvertToTimestamp(dateTime).ToString() + item.TaskId;

                return sortKey;
            }
            catch (Exception error) {
                var message = error.StackTrace;
                EventManager.AddLog?.Invoke(message, LogsState.Info);

                return "";
            }
        }
        public void AddRange (List<TaskType> rangeList, bool dontReload = false, bool removeAnother = false) {
            // With removeAnother, held tasks missing from rangeList are removed first, and a null
            // or empty list clears the whole table.
            if (removeAnother) {
                if (rangeList == null || rangeList.Count == 0) {
                    ClearRange();
                    return;
                }

                List<string> removeKeys = new List<string>();

                // Each held id is compared against every incoming TaskId.
                foreach (var dictKey in TableItemsDict.Keys) {
                    bool exist = false;
                    foreach (var item in rangeList) {
                        if (dictKey.Equals(item.TaskId)) {
                            exist = true;
                        }
                    }

                    if (!exist) {
                        removeKeys.Add(dictKey);
                    }
                }

                this.RemoveRange(removeKeys);
            }

            if (rangeList == null || rangeList.Count == 0)
                return;

            foreach (var item in rangeList) {
                var id = item.TaskId;
                var sortKey = GetKeySortedItem(item);

                // For a task already shown, its old sort entry is replaced by one built from the
                // new data, and its row moves to match.
                if (TableItemsDict.ContainsKey(id)) {
                    // dontReload - very important!!! (not update page, when title and other)
                    if (dontReload) continue;

                    var previousSortIndex = SortedItems.IndexOfValue(id);
                    SortedItems.RemoveAt(previousSortIndex);

                    TableItemsDict.Remove(id);
                    TableItemsDict.Add(id, item);

                    SortedItems.Add(sortKey, id);

                    var newIndex = 0;
                    newIndex = SortedItems.IndexOfKey(sortKey);

                    // Here itemPrevious is the new row and itemNew the old row. SortedItems has
                    // the same count as before, so with 3 items a task moving from sorted index 0
                    // to 2 is removed at row 2 and inserted at row 0.
                    var itemPrevious = SortedItems.Count - 1 - newIndex;
                    var itemNew = SortedItems.Count - 1 - previousSortIndex;

                    _adapter.Remove(_adapter.GetItem(itemNew));

                    _adapter.Insert(GetItem(newIndex), itemPrevious);
                }
                else {
                    SortedItems.Add(sortKey, id);

                    var index = SortedItems.IndexOfKey(sortKey);

                    // A new task at sorted index 3 of 4 lands at row 0, the top.
                    var itemNew = SortedItems.Count - 1 - index;

                    // Once the table exceeds CountMore, a new task that sorts first, which would
                    // be the bottom row, is taken out again and never shown.
                    if (SortedItems.Count > CountMore && index == 0) {
                        SortedItems.Remove(sortKey);
                    }
                    else {
                        TableItemsDict.Add(id, item);

                        _adapter.Insert(GetItem(index), itemNew);
                    }
                }
            }

            // One redraw covers every insert and removal made above.
            _adapter.NotifyDataSetChanged();
        }

        /// <summary>
        /// Takes a sorted index, not a display row, and builds the row model, converting the UTC
        /// start time to local time.
        /// </summary>
        protected JobAdapterType GetItem (int indexPath) {
            var key = SortedItems.Values[indexPath];
            var value = TableItemsDict[key];

            var textId = value.TaskId;
            var textStatus = value.Name;
            var textMessage = value.Message;
            var imageJob = DataImageBase.GetJobIco(value.State);
            var stateBg = TaskBoxControllerBase.GetColorByStateString(value.State);
            var textDate = GetLocalDataTimeFromUTC(value.TimeStart);
            var newtask = value.New;
            var expired = value.Expired;
            var hasDeadline = value.HasDeadline;

            JobAdapterType jobType = new JobAdapterType() {
                TextId = textId,
                TextStatus = textStatus,
                TextMessage = textMessage,
                ImgJob = imageJob,
                StateBg = stateBg,
                TextDate = textDate,
                New = newtask,
                Expired = expired,
                Deadline = hasDeadline
            };

            return jobType;
        }

        /// <summary>
        /// Created on first use with the current activity as context. Change notification is
        /// switched off so that batched inserts and removals redraw only on an explicit
        /// NotifyDataSetChanged.
        /// </summary>
        protected virtual TableJob_Adapter _adapter {
            get {
                if (adapter == null) {
                    adapter = new TableJob_Adapter(NavigationUi.Instance.CurrentActivity, Resource.Layout.TableJobAdapter, new List<JobAdapterType>());
                    adapter.SetNotifyOnChange(false);
                }

                return adapter;
            }
        }
    }
}
