/*
 * Shows one job, the one whose id is in AppData.TaskId, and sends its status changes to a
 * dispatcher. ViewWillAppear subscribes the new, changed and status handlers and draws the task;
 * ViewDidDisappear drops them and clears the open id. Incoming events for the open task and send
 * replies in WaiteJobState update AppData.Tasks and finish tasks that reached a final state. They
 * then redraw through InitMain, which opens the menu when the open id is not stored. Subscriptions
 * live in static fields, so the most recent instance's handler replaces an earlier one's.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

public class TaskBoxControllerBase
{

	protected System.Action _updateNightMode;
	protected static Action<string,string> _newTaskAction;
	protected static Action<string,string> _changedTaskAction;
	protected static Action<TaskType,bool> _onSendJobEvent;
	protected static System.Action _newJobStatus;

	public TaskBoxControllerBase()
	{
		// Also set in ViewDidLoad; the setter removes the previous handler first, so it is never
		// attached twice.
		OnSendJobEvent=WaiteJobState;
	}
    public virtual void ViewWillAppear()
    {
		try
		{
			// Any exception stops the remaining subscriptions and the redraw without notice.
			NewJobStatus=InitValues;
			NewTaskAction=NewTask;
			ChangedTaskAction=ChangedTask;
			UpdateWindow();
		}
		catch
		{}
	}

    /// <summary>
    /// Returns a six-digit hex color string per state. Assigned and New share one; Cancelled,
    /// Rejected, Removed and Unassigned share another; any other state gives an empty string.
    /// </summary>
    public static string GetColorByStateString(JobStateType stateColor)
    {
        string result = "";
        switch (stateColor)
        {
            case JobStateType.Assigned:
                result = "FFBB33";
                break;
            case JobStateType.New:
                result = "FFBB33";
                break;
            case JobStateType.Cancelled:
                result = "F44336";
                break;
            case JobStateType.Completed:
                result = "99CC00";
                break;
            case JobStateType.InProgress:
                result = "9286CB";
                break;
            case JobStateType.Rejected:
                result = "F44336";
                break;
            case JobStateType.Removed:
                result = "F44336";
                break;
            case JobStateType.Unassigned:
                result = "F44336";
                break;
            case JobStateType.Accepted:
                result = "4385F5";
                break;
            default:
                break;
        }
        return result;
    }

    public virtual void ViewDidDisappear()
    {
        NewJobStatus = null;
        NewTaskAction = null;
        ChangedTaskAction = null;
        
        // With the open id cleared, NewTask and ChangedTask ignore later events for non-empty task
        // ids.
        AppData.TaskId = string.Empty;

    }

    public void NewTask(string taskId, string textMessage)
    {
        // Only the open task matters; if it is stored, a final state is recorded before the
        // redraw.
        if(taskId != AppData.TaskId)
            return;
        if (AppData.Tasks.ContainsKey(taskId)){
					
            CurrentTaskEnd(AppData.TaskId);
            InitValues();
        }
    }



    public void ChangedTask(string taskId, string textMessage)

    {
        // A change to the open task only redraws it.
        if(taskId != AppData.TaskId)
            return;
        if (AppData.Tasks.ContainsKey(taskId))
            InitValues();
    }

    public virtual void ViewDidLoad()
    {
        OnSendJobEvent = WaiteJobState;
    }

    /// <summary>
    /// Completed, Rejected and Cancelled mark the task Completed and re-add it through RewriteID;
    /// other states leave it untouched.
    /// </summary>
    private void CurrentTaskEnd(string taskId)
    {
        // Throws KeyNotFoundException if taskId is missing; callers check ContainsKey first.
        var taskState = AppData.Tasks[taskId].State;
        switch (taskState)
        {
            case JobStateType.Completed:
            case JobStateType.Rejected:
            case JobStateType.Cancelled:
                AppData.Tasks[taskId].Completed = true;
                RewriteID(taskId);
                break;
            default:
                break;
        }
    }

    private void WaiteJobState(TaskType task, bool success)
    {
        // A failed send shows the try-later alert and leaves the stored task unchanged.
        if(!success) {
            ShowAlert(Localize.CurrentLanguage.Task_PleaseTryLater);
            return;
        }

        // A reply for a task that is no longer stored is ignored.
        if (!AppData.Tasks.ContainsKey(task.TaskId))
            return;
        // The reply's name and state overwrite the stored ones before the final-state check.
        AppData.Tasks[task.TaskId].Name=task.Name;
        AppData.Tasks[task.TaskId].State=task.State;
        CurrentTaskEnd(task.TaskId);
        
        // The open task is saved and redrawn here. For any other task the ChangedTask event is
        // raised, and this class's own ChangedTask handler ignores it because the id differs.
        if(task.TaskId==AppData.TaskId)
        {
            SaveDataTask(task.TaskId);
            InitMain();
        }else
        {
            EventManager.ChangedTask?.Invoke(task.TaskId,task.Name);

        }
    }

    /// <summary>
    /// Clears the open id when the task no longer exists, so InitMain opens the menu; otherwise
    /// this task is redrawn.
    /// </summary>
    private void InitValues()
    {
        if (!AppData.Tasks.ContainsKey(AppData.TaskId))
            AppData.TaskId = string.Empty;
        InitMain();
    }

    /// <summary>
    /// Removes the task from disk and from Tasks, then adds the same object back under the same id
    /// and calls AddTask; taskId must be present in Tasks.
    /// </summary>
    private void RewriteID(string taskId)
    {
        var task = AppData.Tasks[taskId];

        RemoveTaskFromDisk(taskId);
        AppData.Tasks.Remove(taskId);

        AppData.Tasks.Add(taskId, task);
        AddTask(taskId);
    }

    private void InitMain()
    {
        // A missing open task, including an empty id, opens the menu instead of drawing.
        if(!AppData.Tasks.ContainsKey(AppData.TaskId)){
            OpenMenuWindow();
            return;
        }
        // The first time a new task is shown, its New flag is cleared, saved and re-added, and the
        // task counters are told to update.
        if (AppData.Tasks[AppData.TaskId].New)
        {
            AppData.Tasks[AppData.TaskId].New = false;
            SaveDataTask(AppData.TaskId);
            RewriteID(AppData.TaskId);
            EventManager.UpdateCountersTask?.Invoke();
        }
        SetIcoState();
        SetLabelState();

        SetTheme();
    }

    protected virtual void SetTheme()
    {
        
    }

    protected void RemoveJob()
    {
        // Removes the open task from memory and from disk; AppData.TaskId itself is not changed.
        AppData.Tasks.Remove(AppData.TaskId);
        RemoveTaskFromDisk(AppData.TaskId);
    }

    public virtual void UpdateWindow()
    {
        try
        {
            // A missing open id or any other exception ends the update early and skips InitMain.
            var task = AppData.Tasks[AppData.TaskId];
            
            TaskNameLabelText = task.TaskId;
            // Both times go through GetLocalDataTimeFromUTC and are formatted with the general "G"
            // pattern in the culture of the current language.
            var localdt = AppData.GetLocalDataTimeFromUTC(task.TimeStart);
            string dtFormat = localdt.ToString("G", AppData.CultureScreen(Localize.CurrentLanguageEnums(CurrentLanguageString)));
             
             StartLabelText=Localize.CurrentLanguage.Task_Received+" "+dtFormat;
             string deadLineVal=Localize.CurrentLanguage.Task_Deadline+" ";
             // An empty end time shows the no-deadline text. Otherwise the local end time follows,
             // with the expired note in parentheses when the task is expired.
             if(string.IsNullOrEmpty(task.TimeEnd))
             {
               deadLineVal+=Localize.CurrentLanguage.Task_TextDeadline;
             }
             else
             {
                localdt = AppData.GetLocalDataTimeFromUTC(task.TimeEnd);
                string dt = localdt.ToString("G", AppData.CultureScreen(Localize.CurrentLanguageEnums(CurrentLanguageString)));
                 deadLineVal+=dt;
                 if(task.Expired)
                 {
                     deadLineVal+=" ("+Localize.CurrentLanguage.Expired+")";
                 }
            }
             DeadlineLabelText=deadLineVal;
            
            TextLabelText = task.Message;               
            InitMain();
        }
        catch { }
    }

    public void SendMessage(ChangeStatusType taskInfo, string taskId)
    {

        // taskId must be in AppData.Tasks. The id from GetRequestID goes into the message, while
        // the id returned by SendMessageOutDialog keys the pending-send record.
        long reqId = GetRequestID;

        var task = AppData.Tasks[taskId];
        string message = "extention=textMessage\r\n";
        message += "subject=<JTS>" + taskId + "\r\n";
        message += "requestId=" + reqId.ToString() + "\r\n";
        
        // The target depends on the protocol version. Below 19 it is the dispatcher found from the
        // task's user id; from 19 to 29 it is "target=user:0"; from 30 up it is the first
        // dispatcher as "user:key:name", or "user:0" when there is none. For example, version 25
        // gives "target=user:0".
        if (AppData.CurrentProtocolVersion >= 19L)
        {
            if (AppData.CurrentProtocolVersion >= 30L)
            {
                var firstDispatcher = AppData.GetFirstDispatcher;
                if(firstDispatcher!=null)
                    message += "target=user:" + firstDispatcher.UniqueKey + ":" + firstDispatcher.UserName + "\r\n";
                else
                    message += "target=user:0\r\n";
            }
            else
            {
                message += "target=user:0\r\n";
            }
        }
        else
        {
            string userId = AppData.FindDispatcherByUserId(task.UserId);
            message += "target=" + TypeSwich.Dispatcher.ToString().ToLowerInvariant() + ":" + userId + "\r\n";
        }

        message += "text=" + taskInfo.StatusName + "\r\n\r\n";

        string extensionValue = string.Empty;
        long requestId = SendMessageOutDialog(message, ref extensionValue);

        // A negative id means the send failed, and the base SendMessageOutDialog always returns
        // -1. Otherwise a record holding the new state and status name is added, but only if that
        // id is not already tracked.
        if (requestId < 0)
        {
            ShowAlert(Localize.CurrentLanguage.Task_PleaseTryLater);
            return;
        }
        else if (!AppData.MessageSendingState.ContainsKey(requestId))
            AppData.MessageSendingState.Add(requestId, new MessageSendingStateType()
            {
                ExtensionValue = extensionValue,
                CurrentTypeMessage = SendingType.Job,
                MessageKeyId = new MessageKeyType(),
                RequestId = reqId,
                Task = new TaskType()
                {                   
                    State = taskInfo.State,
                    Name = taskInfo.StatusName,
                    TaskId = taskId
                }
            });
    }

    /// <summary>
    /// Shows the stored task Name, which WaiteJobState overwrites with the status name from a
    /// reply.
    /// </summary>
    private void SetLabelState()
    {
        if (AppData.Tasks.ContainsKey(AppData.TaskId))
            LabelStateText = AppData.Tasks[AppData.TaskId].Name;
    }

    protected virtual void OpenMenuWindow()
    {   
        
    }

    protected virtual void AddTask(string taskId)
    {   
        
    }

    public virtual void RemoveTaskFromDisk(string taskId)
    {   
        
    }

    protected virtual void SaveDataTask(string taskId)
    {   
        
    }

    protected virtual void ButtonBackClick()
    {

    }


    protected virtual int TaskID
    {
        get
        {
            return -1;
        }
        set
        {
            
        }
    }

    protected virtual long GetRequestID
    {
        get
        {
            return -1;
        }
    }

    protected virtual string CurrentLanguageString
    {
        get
        {
            return "";
        }
        set
        {

        }
    }
    
    protected virtual string TaskNameLabelText
    {
        set
        {
            
        }
    }

    protected virtual string StartLabelText
    {
        set
        {            
            
        }
    }

    protected virtual string TextLabelText
    {
        set
        {            
            
        }
    }

    protected virtual string DeadlineLabelText
    {
        set
        {            
            
        }
    }
    
    public virtual void ShowAlert(string message)
    {
        
    }

    protected virtual long SendMessageOutDialog(string message, ref string extentionVal)
    {
        // The base send clears the extension value and reports failure with -1.
        extentionVal=string.Empty;
        return -1;
        
    }

    protected virtual string GetJobIco(JobStateType state)
    {
        return "";
    }
    
    protected virtual string LabelStateText
    {
        set
        {
            
        }
    }


    protected virtual string IcoStateImage
    {
        set
        {
            
        }
    }

    protected virtual string IcoStateBg
    {
        set
        {
            
        }
    }

    /// <summary>
    /// The icon and its background are set only when GetJobIco returns a non-empty name; the base
    /// returns empty, so nothing changes without an override.
    /// </summary>
    private void SetIcoState()
    {
        var task = AppData.Tasks[AppData.TaskId];
        var image = GetJobIco(task.State);
        var bgColor = GetColorByStateString(task.State);
        if (!string.IsNullOrEmpty(image))
        {
            IcoStateImage = image;
            IcoStateBg = bgColor;
        }
    }

    protected System.Action UpdateNightModeAction {
    set {
        if (_updateNightMode != null)
            EventManager.UpdateNightMode -= _updateNightMode;
        if (value != null)
            EventManager.UpdateNightMode += value;
        
        _updateNightMode = value;
    } 
    }

        /// <summary>
        /// As with the other setters, assigning replaces the previous static handler, and null
        /// unsubscribes.
        /// </summary>
        protected static System.Action<string,string> NewTaskAction {
    set {
        if (_newTaskAction != null)
            EventManager.NewTask -= _newTaskAction;
        if (value != null)
            EventManager.NewTask += value;
        
        _newTaskAction = value;
    } 
    }

    protected static System.Action<string,string> ChangedTaskAction {
    set {
        if (_changedTaskAction != null)
            EventManager.ChangedTask -= _changedTaskAction;
        if (value != null)
            EventManager.ChangedTask += value;
        
        _changedTaskAction = value;
    } 
    }

    protected static System.Action<TaskType,bool> OnSendJobEvent {
    set {
        if (_onSendJobEvent != null)
            EventManager.OnSendJobEvent -= _onSendJobEvent;
        if (value != null)
            EventManager.OnSendJobEvent += value;
        
        _onSendJobEvent = value;
    } 
    }

    protected static System.Action NewJobStatus {
    set {
        if (_newJobStatus != null)
            EventManager.NewJobStatus -= _newJobStatus;
        if (value != null)
            EventManager.NewJobStatus += value;
        
        _newJobStatus = value;
    } 
    }
    }
