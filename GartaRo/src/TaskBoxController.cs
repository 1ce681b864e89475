/*
 * Drives the task detail screen: it wires the status button, pushes task fields into
 * TaskBoxActivity views through property setters, and forwards requests, IDs and storage to shared
 * services. The button removes a completed task, after an optional confirmation, or opens the
 * status-change dialog when a connection and a status list are available. ViewWillAppear clears
 * the five bar icon handlers and registers the night-mode refresh, and ViewDidDisappear removes
 * that refresh again. Most view setters skip their work when TaskBoxActivity.NewInstance() is
 * null, and all of them log exceptions instead of throwing.
 */
using System;

namespace GartaRo
{
    public class TaskBoxController : TaskBoxControllerBase
    {
        public override void ViewDidLoad()
        {
            base.ViewDidLoad();
            // base.ViewDidLoad runs first; nothing is wired when TaskBoxActivity.NewInstance()
            // returns null.
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (TaskBoxActivity.NewInstance() == null) return;
                TaskBoxActivity.NewInstance().StatusButton.Click += (sender, e) =>
                {
                    // The task is looked up when the button is clicked, not when the handler is
                    // attached, so the current AppData.TaskId is used.
                    var type = AppData.Tasks[AppData.TaskId];
                    if (type.Completed)
                    {
                        RemoveTaskAction(AppData.TaskId);
                    }
                    else
                    {
                        // A connection problem or an empty status list shows a try-later dialog
                        // instead of the status dialog.
                        if (AppData.ConnectionState != ProblemType.NoProblem || AppData.TaskStatusList.Count == 0)
                            MainController.Instance.ShowDialogOk(Localize.CurrentLanguage.Task_PleaseTryLater, null, Localize.CurrentLanguage.Task_SorryThisActionIsUnavailable);
                        else
                            MainController.Instance.ChangeTaskStatus.Open(type.State, type.Name, AppData.TaskId);
                    }                                        
                };
            });            
        }
        #region --Events--

        /// <summary>
        /// Deletes the task and goes back. When the DialogRemoveChekedState setting is on, the same
        /// action is handed to a yes/no dialog instead of running at once.
        /// </summary>
        protected void RemoveTaskAction(string taskId)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                Action action = () =>
                {
                    RemoveJob();
                    OpenMenuWindow();
                };
                if (MainController.Instance.Settings.ValueSetting(SwitchElemetnName.DialogRemoveChekedState))
                {
                    var type = AppData.Tasks[taskId];
                    // With confirmation on, an incomplete task returns here and nothing is
                    // removed; without confirmation the action runs whatever the task's state.
                    if (!type.Completed) return;

                    var value = Localize.CurrentLanguage.Task_AreyouSureYouWantToUpdateTheJobStatus;
                    // Closed tasks, completed or incomplete, get the delete wording; other states
                    // keep the update-status wording.
                    if (type.State == JobStateType.ClosedCompleted || type.State == JobStateType.ClosedIncomplete)
                    {
                        value = Localize.CurrentLanguage.Task_AreYouSureYouWantToDeleteTheJob;
                    }
                    MainController.Instance.ShowDialogOkNo(value,
                       action, "TRBOnet Mobile");
                }
                else                    
                    action();
            });
        }
        #endregion
       
        public override void ViewWillAppear()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                // The five bar icon click handlers are cleared before the base method runs, so no
                // handler from a previous screen stays active here.
                NavigationUi.Instance.AppActivityMain.BarIco1Click = null;
                NavigationUi.Instance.AppActivityMain.BarIco2Click = null;
                NavigationUi.Instance.AppActivityMain.BarIco3Click = null;
                NavigationUi.Instance.AppActivityMain.BarIco4Click = null;
                NavigationUi.Instance.AppActivityMain.BarIco5Click = null;
                UpdateNightModeAction = NightModeAction;
                // Any status dialog still open is closed each time the screen appears.
                MainController.Instance.ChangeTaskStatus.CloseAllDialogs();
            });
            base.ViewWillAppear();
        }
        protected override void SetTheme()
        {
            TaskBoxActivity.NewInstance().SetTheme();
        }

        

       
        /// <summary>
        /// Reapplies the theme through TaskBoxActivity when the night-mode callback fires; the
        /// callback is registered only between ViewWillAppear and ViewDidDisappear.
        /// </summary>
        void NightModeAction()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                SetTheme();
            });
        }
        public override void ViewDidDisappear()
        {
            base.ViewDidDisappear();
            UpdateNightModeAction = null;
        }
        /// <summary>
        /// Back goes through the main activity's BackClick(true) and does nothing if that activity
        /// is not set.
        /// </summary>
        protected override void ButtonBackClick()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (NavigationUi.Instance.AppActivityMain == null) return;
                NavigationUi.Instance.AppActivityMain.BackClick(true);
            });
        }

        public override void ShowAlert(string message)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                MainController.Instance.ShowDialogOk(message, null, Localize.CurrentLanguage.Task_SorryThisActionIsUnavailable);
            });
        }

        protected override string GetJobIco(JobStateType state)
        {
            return DataImageBase.GetJobIco(state);
        }

        /// <summary>
        /// Forwards to the main controller with its third argument fixed to false; extentionVal is
        /// passed by ref, so the callee can change it.
        /// </summary>
        protected override long SendMessageOutDialog(string message, ref string extentionVal)
        {
            return MainController.Instance.SendMessageOutDialog(message, ref extentionVal, false);
        }

        /// <summary>
        /// Request IDs and the task ID are kept in DataValues.Instance rather than in this
        /// controller.
        /// </summary>
        protected override long GetRequestID
        {
            get { return DataValues.Instance.GetRequestID; }
        }

        protected override string CurrentLanguageString
        {
            get
            {
                return MainController.Instance.CurrentLanguageString;
            }
            set
            {
                MainController.Instance.CurrentLanguageString = value;
            }
        }

        /// <summary>
        /// Leaving to the menu is a back navigation; nothing happens if the main activity is not
        /// set.
        /// </summary>
        protected override void OpenMenuWindow()
        {
            if (NavigationUi.Instance.AppActivityMain != null)
                NavigationUi.Instance.AppActivityMain.BackClick(true);
        }

        /// <summary>
        /// Adding, removing and saving tasks are forwarded to MessageParser.Instance; the save
        /// passes an empty string as its second argument.
        /// </summary>
        protected override void AddTask(string taskId)
        {
            MessageParser.Instance.AddTask(taskId);
        }
        public override void RemoveTaskFromDisk(string taskId)
        {
            MessageParser.Instance.RemoveTask(taskId);
        }

        protected override void SaveDataTask(string taskId)
        {
            MessageParser.Instance.SaveDataTask(taskId, "");
        }

        protected override int TaskID
        {
            get { return DataValues.Instance.TaskID; }
            set { DataValues.Instance.TaskID = value; }
        }

        /// <summary>
        /// Write-only: passes the value and the state icon's current background to
        /// AndroidBase.DataImages.SetBg.
        /// </summary>
        protected override string IcoStateBg
        {
            set
            {
                try
                {
                    if (TaskBoxActivity.NewInstance() != null)
                    {
                        var IcoBg = TaskBoxActivity.NewInstance().IcoStateBG;
                        AndroidBase.DataImages.SetBg(value, IcoBg.Background);
                    }                   
                }
                catch (Exception ex)
                {
                    var stackTraceMethod = ex.StackTrace;
                    EventManager.AddLog?.Invoke(stackTraceMethod, LogsState.Error);
                }
            }
        }

        protected override string IcoStateImage
        {
            set
            {
                try
                {
                    if (TaskBoxActivity.NewInstance() != null)
                    {
                        var IcoStateImage = TaskBoxActivity.NewInstance().IcoStateImageElement;
                        // The value is mapped to a drawable resource id by
                        // AndroidBase.DataImages.GetIcoId.
                        IcoStateImage.SetImageResource(AndroidBase.DataImages.GetIcoId(value));
                    }                   
                }
                catch (Exception ex)
                {
                    var stackTraceMethod = ex.StackTrace;
                    EventManager.AddLog?.Invoke(stackTraceMethod, LogsState.Error);
                }
            }
        }

        protected override string LabelStateText
        {
            set
            {
                try
                {
                    if (TaskBoxActivity.NewInstance() != null)
                    {
                        TaskBoxActivity.NewInstance().LabelStateElement.Text = value;
                        // Setting Selected after the text is what lets a TextView with marquee
                        // ellipsizing scroll its text.
                        TaskBoxActivity.NewInstance().LabelStateElement.Selected = true;
                    }
                }
                catch (Exception ex)
                {
                    var stackTraceMethod = ex.StackTrace;
                    EventManager.AddLog?.Invoke(stackTraceMethod, LogsState.Error);
                }
            }
        }

        protected override string TextLabelText
        {
            set
            {
                try
                {
                    if (TaskBoxActivity.NewInstance() != null)
                        TaskBoxActivity.NewInstance().TextTaskInfo.Text = value;                   
                }
                catch (Exception ex)
                {
                    var stackTraceMethod = ex.StackTrace;
                    EventManager.AddLog?.Invoke(stackTraceMethod, LogsState.Error);
                }
            }
        }

        protected override string TaskNameLabelText
        {
            set
            {
                try
                {
                    // Writes to the main activity's navigation bar label rather than to
                    // TaskBoxActivity; a missing activity ends up in the catch and is logged.
                    NavigationUi.Instance.AppActivityMain.LabelNavigate.Text = value;
                }
                catch (Exception ex)
                {
                    var stackTraceMethod = ex.StackTrace;
                    EventManager.AddLog?.Invoke(stackTraceMethod, LogsState.Error);
                }
            }
        }

        protected override string StartLabelText
        {
            set
            {
                try
                {
                    if (TaskBoxActivity.NewInstance() != null)
                        TaskBoxActivity.NewInstance().StartLabelElement.Text = value;                   
                }
                catch (Exception ex)
                {
                    var stackTraceMethod = ex.StackTrace;
                    EventManager.AddLog?.Invoke(stackTraceMethod, LogsState.Error);
                }
            }
        }

        protected override string DeadlineLabelText
        {
            set
            {
                try
                {
                    if (TaskBoxActivity.NewInstance() != null)
                        TaskBoxActivity.NewInstance().DeadlineLabelElement.Text = value;
                }
                catch (Exception ex)
                {
                    var stackTraceMethod = ex.StackTrace;
                    EventManager.AddLog?.Invoke(stackTraceMethod, LogsState.Error);
                }
            }
        }
    }
}
