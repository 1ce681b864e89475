/*
 * Drives the job list screen, which shows either current jobs or the log of completed jobs,
 * depending on LogWindow. AddDataJob rebuilds _tableItems from AppData.Tasks, and FilterJobs
 * narrows them by the search text before handing them to the table. NewTask and ChangedTask events
 * refresh the current list while it is visible. Opening the PTT window unsubscribes these events,
 * and ViewWillAppear subscribes them again.
 */
using System;
using System.Collections.Generic;
using Xamarin;


public class TaskControllerBase
{
	/// <summary>
	/// Static handler fields are shared by all instances and are separate from those in
	/// TaskBoxControllerBase; each setter removes the previous handler before adding the new one.
	/// </summary>
	protected static Action _openPttWindowEvent;
	protected static Action<string, string> _changedTaskAction;
	protected static Action<string, string> _newTaskAction;

	protected string _findText = "";
	public bool LogWindow = false;

	protected List<TaskType> _tableItems = new List<TaskType>();

	public virtual void ViewDidLoad()
	{
		// When the PTT window opens, all of this screen's event handlers are removed.
		OpenPttWindowEvent = UnSubscribeEvent;
	}

	public virtual void ViewDidDisappear()
	{
	}
	public virtual void ViewWillDisappear()
	{
		UnSubscribeEvent();
	}

	#region EventCallbacks

	protected static Action OpenPttWindowEvent
	{
		set
		{
			if (_openPttWindowEvent != null)
			{
				EventManager.OpenPttWindowEvent -= _openPttWindowEvent;
			}
			if (value != null)
				EventManager.OpenPttWindowEvent += value;
			_openPttWindowEvent = value;
		}
	}
	#endregion
	public virtual void ViewWillAppear()
	{
		SetLanguage();
		ChangedTaskAction = NewTask;
		NewTaskAction = NewTask;

		if (LogWindow)
		{
			JobLogClick();
		}
		else
		{
			CurrentJobClick();
		}

	}


	protected static Action<string, string> ChangedTaskAction
	{
		set
		{
			if (_changedTaskAction != null)
			{
				EventManager.ChangedTask -= _changedTaskAction;
			}
			if (value != null)
				EventManager.ChangedTask += value;
			_changedTaskAction = value;
		}
	}
	protected static Action<string, string> NewTaskAction
	{
		set
		{
			if (_newTaskAction != null)
			{
				EventManager.NewTask -= _newTaskAction;
			}
			if (value != null)
				EventManager.NewTask += value;
			_newTaskAction = value;
		}
	}

	protected void UnSubscribeEvent()
	{
		NewTaskAction = null;
		ChangedTaskAction = null;
		OpenPttWindowEvent = null;

	}

	/// <summary>
	/// Updates from the event are ignored while the log is shown; the current list is rebuilt in
	/// full.
	/// </summary>
	protected void NewTask(string taskId, string textMessage)
	{
		if (LogWindow)
		{
			return;
		}

		AddDataJob(LogWindow);

	}

	#region Clicks
	protected virtual void CurrentJobClick()
	{
		LogWindow = false;
		AddDataJob(LogWindow);
	}

	protected virtual void JobLogClick()
	{
		LogWindow = true;
		AddDataJob(LogWindow);
	}
	#endregion

	#region Filtered
	/// <summary>
	/// An empty or blank search shows all items; otherwise an item matches when its id, state text
	/// and message, joined with no separator, contain the search text.
	/// </summary>
	protected void FilterJobs()
	{
		_findText = _findText.Trim();

		if (_findText.Length < 1)
		{
			SetTableJobData(_tableItems, true);

		}
		else
		{
			List<TaskType> findList = new List<TaskType>();

			foreach (var t in _tableItems)
			{
				if (FindElement.ContainsWord(t.TaskId + t.State.ToString() + t.Message, _findText))
				{
					findList.Add(t);
				}
			}

			SetTableJobData(findList, true);
		}
		TableJobReload();
	}
	#endregion
	#region Add New Jobs
	/// <summary>
	/// The log shows only completed tasks and the current view only unfinished ones; an empty task
	/// store also resets the new-task count to 0.
	/// </summary>
	public void AddDataJob(bool log = false)
	{

		_tableItems.Clear();
		if (AppData.Tasks.Count == 0)
		{
			CountNewTask = 0;
		}
		foreach (var t in AppData.Tasks)
		{
			if (log)
			{
				if (!t.Value.Completed)
					continue;
			}
			else
			{
				if (t.Value.Completed)
					continue;
			}
			_tableItems.Add(t.Value);
		}
		FilterJobs();
	}
	#endregion
	#region Methods Custom
	public virtual int CountNewTask { get { return 0; } set { } }

	protected virtual List<TaskType> SortedJobs(List<TaskType> list)
	{
		return null;
	}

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
	#endregion
}
