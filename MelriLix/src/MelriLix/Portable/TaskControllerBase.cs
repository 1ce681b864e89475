/*
 * Loads tasks from AppData into a job table, either the open jobs or the completed log, and
 * narrows them by a search text. Views drive it through lifecycle hooks: ViewWillAppear subscribes
 * to the task-changed and new-task events and fills the table, and ViewWillDisappear or an
 * OpenPttWindowEvent raise detaches them again. Data flows from AppData.Tasks through AddDataJob
 * into _tableItems, then through FilterJobs into SetTableJobData and TableJobReload, which
 * subclasses override to draw the table. Event slots use the same replace-on-assign setters as the
 * radio controllers, static except for night mode.
 */
using System;
using System.Collections.Generic;

namespace MelriLix.Portable
{
    public class TaskControllerBase
    {
        /// <summary>
        /// Static, so every task controller shares one ChangedTask handler and the last subscriber
        /// replaces the rest.
        /// </summary>
        protected static Action<string, string> _changedTaskAction;
        protected Action _updateNightMode;
        protected static Action _openPttWindowEvent;
        /// <summary>
        /// True while the completed-job log is shown and false for open jobs; ViewWillAppear reads
        /// it to reopen the same view.
        /// </summary>
        public bool LogWindow;

        protected static Action<string, string> ChangedTaskAction
        {
            set
            {
                if (_changedTaskAction != null)
                {
                    EventManager.ChangedTask -= _changedTaskAction;
                }

                if (value != null)
                {
                    EventManager.ChangedTask += value;
                }

                _changedTaskAction = value;
            }
        }

        protected Action UpdateNightModeAction
        {
            set
            {
                if (_updateNightMode != null)
                {
                    EventManager.UpdateNightMode -= _updateNightMode;
                }

                if (value != null)
                {
                    EventManager.UpdateNightMode += value;
                }

                _updateNightMode = value;
            }
        }

        protected static Action OpenPttWindowEvent
        {
            set
            {
                if (_openPttWindowEvent != null)
                {
                    EventManager.OpenPttWindowEvent -= _openPttWindowEvent;
                }

                if (value != null)
                {
                    EventManager.OpenPttWindowEvent += value;
                }

                _openPttWindowEvent = value;
            }
        }

        protected static Action<string, string> _newTaskAction;
        /// <summary>
        /// Search text; FilterJobs trims it in place, and an empty or all-space value shows every
        /// row.
        /// </summary>
        protected string _findText = "";
        /// <summary>
        /// Rebuilt from AppData.Tasks by each AddDataJob call, and FilterJobs only reads it.
        /// </summary>
        protected List<TaskType> _tableItems = new List<TaskType>();

        protected static Action<string, string> NewTaskAction
        {
            set
            {
                if (_newTaskAction != null)
                {
                    EventManager.NewTask -= _newTaskAction;
                }

                if (value != null)
                {
                    EventManager.NewTask += value;
                }

                _newTaskAction = value;
            }
        }

        /// <summary>
        /// Hooks OpenPttWindowEvent so opening the PTT window detaches this controller's task
        /// handlers.
        /// </summary>
        public virtual void ViewDidLoad()
        {
            OpenPttWindowEvent = UnSubscribeEvent;
        }

        public virtual void ViewDidDisappear()
        {
        }

        /// <summary>
        /// Detaches before the view goes away so task events stop refreshing a hidden table.
        /// </summary>
        public virtual void ViewWillDisappear()
        {
            UnSubscribeEvent();
        }

        public virtual void ViewWillAppear()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                SetLanguage();
                // Both events go to NewTask; because the setters replace rather than add, calling
                // ViewWillAppear repeatedly still leaves one subscription each.
                ChangedTaskAction = NewTask;
                NewTaskAction = NewTask;
                // Restores whichever view was last selected, loading completed tasks when
                // LogWindow is true.
                if (LogWindow)
                {
                    JobLogClick();
                }
                else
                {
                    CurrentJobClick();
                }
            });
        }

        /// <summary>
        /// Also clears OpenPttWindowEvent, and only ViewDidLoad assigns it again.
        /// </summary>
        protected void UnSubscribeEvent()
        {
            NewTaskAction = null;
            ChangedTaskAction = null;
            OpenPttWindowEvent = null;
        }

        protected void NewTask(string taskId, string textMessage)
        {
            // The log view lists only completed tasks, so a new or changed task does not refresh
            // it here.
            if (LogWindow)
            {
                return;
            }

            // LogWindow is false at this point, so this reloads the open jobs.
            AddDataJob(LogWindow);
        }

        protected virtual void CurrentJobClick()
        {
            LogWindow = false;
            AddDataJob();
        }

        protected virtual void JobLogClick()
        {
            LogWindow = true;
            AddDataJob(true);
        }

        protected void FilterJobs()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                // Trimming here means a search of "  " counts as empty and shows all rows.
                _findText = _findText.Trim();
                if (_findText.Length < 1)
                {
                    SetTableJobData(_tableItems, true);
                }
                else
                {
                    List<TaskType> items = new List<TaskType>();

                    foreach (var row in _tableItems)
                    {
                        // Each row is matched on its id, state and message joined with no
                        // separator, e.g. TaskId "7", State Running and Message "go" give
                        // "7Runninggo".
                        if (FindElement.ContainsWord(row.TaskId + row.State.ToString() + row.Message, _findText))
                        {
                            items.Add(row);
                        }
                    }

                    SetTableJobData(items, true);
                }

                // Runs after either branch, so the table redraws even when no filter is set.
                TableJobReload();
            });
        }

        public void AddDataJob(bool log = false)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                _tableItems?.Clear();
                foreach (var task in AppData.Tasks)
                {
                    // Keeps a task only when its Completed flag equals log: log true keeps
                    // completed tasks, log false keeps unfinished ones.
                    if ((log && task.Value.Completed) || (!log && !task.Value.Completed))
                    {
                        TryCatchMethod.ActionTryCatch(() => { _tableItems.Add(task.Value); });
                    }
                }

                // Reapplies the current search text, so a refresh keeps the user's filter.
                FilterJobs();
            });
        }

        protected virtual List<TaskType> SortedJobs(List<TaskType> list)
        {
            // Returns null in this base class.
            return null;
        }

        /// <summary>
        /// Does nothing in this base class; FilterJobs always passes removeAnother as true.
        /// </summary>
        protected virtual void SetTableJobData(List<TaskType> list, bool removeAnother = false)
        {
        }

        protected virtual void TableJobReload()
        {
        }

        public virtual void OnDestroy()
        {
        }

        protected virtual void SetLanguage()
        {
        }
    }
}
