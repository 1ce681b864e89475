/*
 * Controls the job list screen, switching between current jobs and the job log by the LogWindow
 * flag, and sorts jobs by start time with the latest first.
 */
using System;
using System.Collections.Generic;
using MelriLix.Portable;

namespace GartaRo
{
    public class TaskController : TaskControllerBase
    {
        /// <summary>
        /// Position 0 opens current jobs and position 1 the job log; other positions do nothing.
        /// </summary>
        public void ClickEvent(int position)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                switch (position)
                {
                    case 0:
                        CurrentJobClick();
                        break;
                    case 1:
                        JobLogClick();
                        break;
                }
            });                        
        }


        public override void ViewWillAppear()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                base.ViewWillAppear();
                UpdateNightModeAction = NightModeAction;

            });
        }
        /// <summary>
        /// Refreshes only the table that LogWindow points to when night mode changes.
        /// </summary>
        void NightModeAction()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (LogWindow)
                {
                    TableJobLogs.NewInstance.UpdateAll();
                }
                else
                {
                    TableJobs.NewInstance.UpdateAll();
                }
                
            });
        }
        public override void ViewDidDisappear()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                base.ViewDidDisappear();
                UpdateNightModeAction = null;
            });
        }


        /// <summary>
        /// Sends the list to the log table or the job table chosen by LogWindow, passing
        /// removeAnother as AddRange's third argument.
        /// </summary>
        protected override void SetTableJobData(List<TaskType> list, bool removeAnother = false)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (LogWindow)
                {
                    TableJobLogs.NewInstance.AddRange(list, false, removeAnother);
                }
                else
                {
                    TableJobs.NewInstance.AddRange(list, false, removeAnother);
                }
            });
        }

        /// <summary>
        /// Sorts with the latest first: each key is the start-time timestamp followed by TaskId, so
        /// tasks with the same start stay distinct, and reading the sorted keys from last to first
        /// reverses their order. Keys "100A" and "250B" come back as B, then A.
        /// </summary>
        protected override List<TaskType> SortedJobs(List<TaskType> list)
        {
            SortedList<string, TaskType> sortedDictionary = new SortedList<string, TaskType>();
            try
            {
                foreach (var item in list)
                {
                    // A TimeStart that fails to parse with AppData.Culture, or two items with the
                    // same time and TaskId (a duplicate key in Add), ends in the catch, which logs
                    // and returns the input list unsorted.
                    var dateTime = DateTime.Parse(item.TimeStart, AppData.Culture);
                    var timeValue = AppData.ConvertToTimestamp(dateTime).ToString();

                    var key = timeValue + item.TaskId;
                    sortedDictionary.Add(key, item);
                }

                List<TaskType> sortedList = new List<TaskType>();
                for (int i = sortedDictionary.Count - 1; i >= 0; i--)
                {
                    sortedList.Add(sortedDictionary.Values[i]);
                }
                return sortedList;
            }
            catch (Exception ex)
            {
                var stackTraceMethod = ex.StackTrace;
                EventManager.AddLog?.Invoke(stackTraceMethod, LogsState.Error);
                return list;
            }
        }

        
    }    
}
