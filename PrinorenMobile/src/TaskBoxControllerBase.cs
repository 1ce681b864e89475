/*
 * Drives a single job's detail screen: it shows the job's current state and offers OK/No buttons
 * that move it through the state lists held in AppData.TaskStatusList. Button clicks call
 * SendMessage, which sends a text request and records it in AppData.MessageSendingState; the send
 * result comes back through EventManager.OnSendJobEvent into WaiteJobState, which advances the
 * stored state, may end the task through CurrentTaskEnd and RewriteID, and redraws through
 * InitMain. AppData.TaskInfo is the displayed task and is refreshed from AppData.Tasks on each
 * redraw. The virtual members at the end do nothing here, so a platform subclass must override
 * them to get any visible or sent output.
 */
using System;
using System.Linq;
using Xamarin;


public class TaskBoxControllerBase
{
	/// <summary>
	/// Static, so one handler per event is shared by every instance; each property setter below
	/// unsubscribes the stored handler before subscribing the new one, which keeps a handler from
	/// being added twice.
	/// </summary>
	protected static Action<string, string> _newTaskAction;
	protected static Action<string, string> _changedTaskAction;
	protected static Action _newJobStatus;
	protected static Action<TaskType, bool, JobStateType> _onSendJobEvent;
	/// <summary>
	/// Set while a send is pending so that a second click cannot send again; cleared by
	/// WaiteJobState, by a failed send and by ViewWillAppear.
	/// </summary>
	bool _lockSend;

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

	protected static Action NewJobStatus
	{
		set
		{
			if (_newJobStatus != null)
			{
				EventManager.NewJobStatus -= _newJobStatus;
			}
			if (value != null)
				EventManager.NewJobStatus += value;
			_newJobStatus = value;
		}
	}


	/// <summary>
	/// Subscribes both the new-task and changed-task events to NewTask and then fills the labels;
	/// any exception is swallowed, so a failure leaves the screen partly filled.
	/// </summary>
	public virtual void ViewWillAppear()
	{

		try
		{
			_lockSend = false;
			NewJobStatus = InitValues;
			NewTaskAction = NewTask;
			ChangedTaskAction = NewTask;
			UpdateWindow();
		}
		catch
		{

		}

	}

	/// <summary>
	/// Only these three handlers are cleared; OnSendJobEvent, set in ViewDidLoad, stays subscribed,
	/// so WaiteJobState still runs after the view is gone.
	/// </summary>
	public virtual void ViewDidDisappear()
	{
		NewJobStatus = null;
		NewTaskAction = null;
		ChangedTaskAction = null;
		return;
	}

	/// <summary>
	/// Events for other tasks are ignored; for the shown task it may finish the task and then
	/// reloads its state.
	/// </summary>
	public void NewTask(string taskId, string textMessage)
	{
		if (taskId != AppData.TaskInfo.TaskId)
		{
			return;
		}
		if (AppData.Tasks[taskId] != null)
		{
			CurrentTaskEnd(AppData.TaskInfo);
			InitValues();
		}
	}


	protected static Action<TaskType, bool, JobStateType> OnSendJobEvent
	{
		set
		{
			if (_onSendJobEvent != null)
			{
				EventManager.OnSendJobEvent -= _onSendJobEvent;
			}
			if (value != null)
				EventManager.OnSendJobEvent += value;
			_onSendJobEvent = value;
		}
	}

	public virtual void ViewDidLoad()
	{

		OnSendJobEvent = WaiteJobState;

	}

	#region Color Methods



	/// <summary>
	/// Returns a six-digit hex color string without a leading '#'; states not listed here, such as
	/// RejectedAccepted, give an empty string.
	/// </summary>
	protected string GetColorByStateString(JobStateType stateColor)
	{
		string color = "";

		switch (stateColor)
		{
			case JobStateType.Assigned:
				color = "FFBB33";
				break;
			case JobStateType.New:
				color = "FFBB33";
				break;
			case JobStateType.Cancelled:
				color = "F44336";
				break;
			case JobStateType.Completed:
				color = "99CC00";
				break;
			case JobStateType.InProgress:
				color = "9286CB";
				break;
			case JobStateType.Rejected:
				color = "F44336";
				break;
			case JobStateType.Removed:
				color = "F44336";
				break;
			case JobStateType.Unassigned:
				color = "F44336";
				break;
			case JobStateType.Accepted:
				color = "4385F5";
				break;
		}

		return color;
	}
	#endregion


	#region Methods Job
	/// <summary>
	/// A state counts as available if it has an entry in TaskStatusList; Assigned also counts when
	/// New is configured.
	/// </summary>
	protected bool GetJobContains(JobStateType state)
	{

		if (AppData.TaskStatusList.ContainsKey(state))
			return true;
		if (state == JobStateType.Assigned && AppData.TaskStatusList.ContainsKey(JobStateType.New))
			return true;
		return false;


	}

	/// <summary>
	/// Indexes past the end are clamped to the last name, so with three names an index of 5 returns
	/// the third; returns null if the state has no entry or an empty list.
	/// </summary>
	protected string GetNextJobStateName(JobStateType state, int index)
	{

		if (AppData.TaskStatusList.ContainsKey(state) && AppData.TaskStatusList[state].Count > 0)
		{
			if (index >= AppData.TaskStatusList[state].Count)
			{
				return AppData.TaskStatusList[state].Last();
			}

			return AppData.TaskStatusList[state][index];
		}
		return null;
	}

	/// <summary>
	/// A state that has its own name list is returned as is, with indexState untouched. Otherwise
	/// it skips to the next configured stage and resets indexState to 0: InProgress goes to
	/// Completed, and Accepted goes to InProgress if configured, else Completed. Any other state
	/// comes back unchanged.
	/// </summary>
	protected JobStateType GetNextState(JobStateType state, ref int indexState)
	{

		JobStateType result = state;
		if (AppData.TaskStatusList.ContainsKey(state))
			return state;
		switch (state)
		{

			case JobStateType.InProgress:

				indexState = 0;
				result = JobStateType.Completed;
				break;

			case JobStateType.Accepted:
				indexState = 0;
				if (AppData.TaskStatusList.ContainsKey(JobStateType.InProgress))
				{
					result = JobStateType.InProgress;

				}
				else
				{
					result = JobStateType.Completed;
				}
				break;
		}

		return result;
	}

	/// <summary>
	/// True when the state's list has a name after job.Index: with 3 names, index 1 gives 3 &gt; 2,
	/// true; index 2 gives false.
	/// </summary>
	protected bool GetMoreTask(JobTypeByIndexType job)
	{
		if (AppData.TaskStatusList.ContainsKey(job.CurrentState) && AppData.TaskStatusList[job.CurrentState].Count > job.Index + 1)
		{
			return true;
		}
		return false;
	}

	#endregion
	#region Initial Buttons Methods

	/// <summary>
	/// When Rejected is configured both buttons are shown (accept and reject); otherwise only the
	/// accept action.
	/// </summary>
	void NewState()
	{
		if (GetJobContains(JobStateType.Rejected))
		{
			SetImages(JobStateType.RejectedAccepted);
		}
		else
		{
			SetImages(JobStateType.Accepted);
		}
	}


	/// <summary>
	/// Stays on Accepted while another Accepted sub-step remains, e.g. index 0 of 2 names; at the
	/// last one the button offers the InProgress stage.
	/// </summary>
	void AcceptedState()
	{

		if (AppData.TaskStatusList.ContainsKey(JobStateType.Accepted) && AppData.TaskInfo.State.Index + 1 < AppData.TaskStatusList[JobStateType.Accepted].Count)
		{

			SetImages(JobStateType.Accepted);
		}
		else
		{
			SetImages(JobStateType.InProgress);
		}
	}

	void InProgresState()
	{
		if (AppData.TaskStatusList.ContainsKey(JobStateType.InProgress) && AppData.TaskInfo.State.Index + 1 < AppData.TaskStatusList[JobStateType.InProgress].Count)
		{
			SetImages(JobStateType.InProgress);
		}
		else
		{
			SetImages(JobStateType.Completed);
		}
	}

	/// <summary>
	/// A finished task only offers removal from the log.
	/// </summary>
	protected void CompletedState()
	{
		if (!AppData.TaskInfo.Completed)
		{

			SetImages(JobStateType.Completed);
		}
		else
		{
			SetImages(JobStateType.Removed);
		}
	}

	protected void RejectState()
	{
		if (!AppData.TaskInfo.Completed)
		{

			SetImages(JobStateType.Rejected);
		}
		else
		{
			SetImages(JobStateType.Removed);
		}
	}

	protected void CanceledState()
	{
		SetImages(JobStateType.Removed);
	}

	#endregion

	#region Buttons
	/// <summary>
	/// Sends the next step for the current state. Only the request is sent here; the stored state
	/// changes later in WaiteJobState, so InitMain at the end redraws the state as it was before
	/// the send. Paths that show the administrator alert return early and skip InitMain.
	/// </summary>
	protected void ButtonOkClick()
	{
		int indexState = 0;
		JobStateType state = JobStateType.Accepted;
		switch (AppData.TaskInfo.State.CurrentState)
		{
			case JobStateType.Assigned:
				indexState = 0;
				// From Assigned the first step is Accepted if configured, else a later stage,
				// always at the current index.
				state = GetNextState(JobStateType.Accepted, ref indexState);

				if (GetJobContains(state))
					SendMessage(state, AppData.TaskInfo.State.Index);
				else
				{
					ShowAlert(Localize.CurrentLanguage.Task_PleaseContactYourTRBOnetAdministrator);
					return;
				}
				break;

			case JobStateType.Accepted:
				// Another sub-step of the same state is sent with the next index; otherwise the
				// next stage starts at index 0.
				if (GetMoreTask(AppData.Tasks[AppData.TaskInfo.TaskId].State))
				{
					SendMessage(JobStateType.Accepted, AppData.TaskInfo.State.Index + 1);
				}
				else
				{
					indexState = 0;
					state = GetNextState(JobStateType.InProgress, ref indexState);

					if (GetJobContains(state))
						SendMessage(state, 0);
					else
					{
						ShowAlert(Localize.CurrentLanguage.Task_PleaseContactYourTRBOnetAdministrator);
						return;
					}

				}
				break;

			case JobStateType.InProgress:

				if (GetMoreTask(AppData.Tasks[AppData.TaskInfo.TaskId].State))
				{
					SendMessage(JobStateType.InProgress, AppData.TaskInfo.State.Index + 1);
				}
				else
				{
					if (GetJobContains(JobStateType.Completed))
					{
						SendMessage(JobStateType.Completed, 0);
					}
					else
					{
						ShowAlert(Localize.CurrentLanguage.Task_PleaseContactYourTRBOnetAdministrator);
						return;
					}

				}
				break;
			case JobStateType.Completed:
				// An unfinished Completed or Rejected task sends its next sub-step; a finished one
				// is removed from the list instead.
				if (!AppData.TaskInfo.Completed)
				{

					if (!GetJobContains(JobStateType.Completed))
					{
						ShowAlert(Localize.CurrentLanguage.Task_PleaseContactYourTRBOnetAdministrator);
						return;
					}
					else
						SendMessage(JobStateType.Completed, AppData.TaskInfo.State.Index + 1);
				}
				else
				{
					RemoveJob();
				}
				break;

			case JobStateType.Rejected:
				if (!AppData.TaskInfo.Completed)
				{

					if (!GetJobContains(JobStateType.Rejected))
					{
						ShowAlert(Localize.CurrentLanguage.Task_PleaseContactYourTRBOnetAdministrator);
						return;
					}
					else
						SendMessage(JobStateType.Rejected, AppData.TaskInfo.State.Index + 1);
				}
				else
				{
					RemoveJob();
				}
				break;

			case JobStateType.Cancelled:
				RemoveJob();
				break;
		}
		InitMain();




	}


	/// <summary>
	/// Handles the No button: from Assigned it sends Rejected at the current index without checking
	/// that Rejected is configured; for finished Rejected or Completed tasks it returns to the
	/// menu.
	/// </summary>
	protected void ButtonNoClick()
	{

		switch (AppData.TaskInfo.State.CurrentState)
		{
			case JobStateType.Assigned:

				SendMessage(JobStateType.Rejected, AppData.TaskInfo.State.Index);
				break;
			case JobStateType.Rejected:
				if (!AppData.TaskInfo.Completed)
				{

					if (!GetJobContains(JobStateType.Rejected))
					{
						ShowAlert(Localize.CurrentLanguage.Task_PleaseContactYourTRBOnetAdministrator);
						return;
					}
					else
						SendMessage(JobStateType.Rejected, AppData.TaskInfo.State.Index);
				}
				else
				{
					OpenMenuWindow();
				}
				break;
			case JobStateType.Completed:
				if (!AppData.TaskInfo.Completed)
				{

					if (!GetJobContains(JobStateType.Completed))
					{
						ShowAlert(Localize.CurrentLanguage.Task_PleaseContactYourTRBOnetAdministrator);
						return;
					}
					else
						SendMessage(JobStateType.Completed, AppData.TaskInfo.State.Index);
				}
				else
				{
					OpenMenuWindow();
				}
				break;

		}
		InitMain();



	}
	#endregion

	#region JobEvents
	/// <summary>
	/// Ends the task only when its state has no further sub-step: marks it completed in both
	/// AppData.Tasks and TaskInfo, stores the final state name for the log, and re-keys it through
	/// RewriteID.
	/// </summary>
	void CurrentTaskEnd(TaskType task)
	{


		if (GetMoreTask(AppData.Tasks[task.TaskId].State))
		{
		}
		else
		{


			AppData.Tasks[task.TaskId].Completed = true;
			AppData.TaskInfo.Completed = true;

			AppData.Tasks[task.TaskId].StatusNameLog = AppData.GetJobStateName(
				AppData.Tasks[task.TaskId].State.CurrentState,
			   AppData.Tasks[task.TaskId].State.Index);
			AppData.TaskInfo.StatusNameLog = AppData.Tasks[task.TaskId].StatusNameLog;

			RewriteID(task);



		}

	}


	/// <summary>
	/// Result handler for a sent job message. On failure it only alerts, and only if the task is
	/// still the one shown. On success it advances the stored state from the state the task had
	/// when sent; where the next stage has no names configured it rewrites task.State to the
	/// following stage and calls itself again with the same arguments, so one result can skip
	/// several stages. Branches that recurse return before AddTask and InitMain, which the
	/// innermost call runs.
	/// </summary>
	void WaiteJobState(TaskType task, bool success, JobStateType state)
	{

		_lockSend = false;
		int indexState = 0;
		JobStateType state1 = JobStateType.Accepted;

		if (!success)
		{
			if (task.TaskId == AppData.TaskInfo.TaskId)
				ShowAlert(Localize.CurrentLanguage.Task_PleaseTryLater);
			return;
		}


		switch (task.State.CurrentState)
		{
			case JobStateType.Assigned:
				// A rejection restarts the stored state at Rejected index 0, then CurrentTaskEnd
				// ends the task unless Rejected has more than one name.
				if (state == JobStateType.Rejected)
				{
					AppData.Tasks[task.TaskId].State = new JobTypeByIndexType() { CurrentState = JobStateType.Rejected, Index = 0 };
					CurrentTaskEnd(task);
				}
				else
				{


					// indexState starts at 0, so with Accepted configured this returns Accepted
					// and only CurrentState is changed below.
					state1 = GetNextState(JobStateType.Accepted, ref indexState);


					if (state1 == JobStateType.InProgress)
					{
						task.State.CurrentState = JobStateType.Accepted;
						task.State.Index = indexState;
						WaiteJobState(task, success, state);
						return;
					}
					else if (state1 == JobStateType.Completed)
					{
						task.State.CurrentState = JobStateType.InProgress;
						task.State.Index = indexState;
						WaiteJobState(task, success, state);
						return;
					}
					else
					{
						AppData.Tasks[task.TaskId].State.CurrentState = JobStateType.Accepted;
					}
				}
				break;

			case JobStateType.Accepted:
				if (GetMoreTask(AppData.Tasks[task.TaskId].State))
				{
					AppData.Tasks[task.TaskId].State.Index += 1;
				}
				else
				{
					indexState = 0;
					state1 = GetNextState(JobStateType.InProgress, ref indexState);

					if (state1 == JobStateType.Completed)
					{
						task.State.CurrentState = JobStateType.InProgress;
						task.State.Index = indexState;
						WaiteJobState(task, success, state);
						return;
					}
					AppData.Tasks[task.TaskId].State = new JobTypeByIndexType() { CurrentState = JobStateType.InProgress, Index = 0 };

				}
				break;

			case JobStateType.InProgress:
				if (GetMoreTask(AppData.Tasks[task.TaskId].State))
				{
					AppData.Tasks[task.TaskId].State.Index += 1;
				}
				else
				{
					// Completed starts at index 0; CurrentTaskEnd keeps the task open if Completed
					// has further names, which later results advance in the Completed case.
					AppData.Tasks[task.TaskId].State = new JobTypeByIndexType() { CurrentState = JobStateType.Completed, Index = 0 };
					CurrentTaskEnd(task);
				}
				break;
			case JobStateType.Completed:
				AppData.Tasks[task.TaskId].State.Index += 1;
				CurrentTaskEnd(task);

				break;

			case JobStateType.Rejected:
				AppData.Tasks[task.TaskId].State.Index += 1;
				CurrentTaskEnd(task);
				break;
		}

		AddTask(task.TaskId);


		InitMain();
	}



	/// <summary>
	/// Picks the button layout for the current state; states without a case leave the buttons
	/// unchanged.
	/// </summary>
	void InitButton()
	{
		switch (AppData.TaskInfo.State.CurrentState)
		{
			case JobStateType.Assigned:

				NewState();

				break;

			case JobStateType.Accepted:

				AcceptedState();

				break;

			case JobStateType.InProgress:

				InProgresState();

				break;

			case JobStateType.Completed:

				CompletedState();

				break;

			case JobStateType.Rejected:

				RejectState();

				break;

			case JobStateType.Cancelled:

				CanceledState();

				break;

		}
	}

	void InitValues()
	{
		if (AppData.Tasks.ContainsKey(AppData.TaskInfo.TaskId))
		{
			AppData.TaskInfo.State = AppData.Tasks[AppData.TaskInfo.TaskId].State;
		}
		InitMain();

	}

	/// <summary>
	/// Removes the task under its old key and adds it again, keeping TaskInfo.TaskId in step.
	/// Rejected tasks get the key from TaskID; other tasks keep their key, so Remove and Add just
	/// put the same entry back. RemoveTask runs before the dictionary change and AddTask after it,
	/// so the subclass sees the old id and then the new one.
	/// </summary>
	void RewriteID(TaskType task)
	{
		var taskT = AppData.Tasks[task.TaskId];
		string id = task.TaskId;
		if (taskT.State.CurrentState == JobStateType.Rejected)
		{
			id = TaskID.ToString();

		}
		RemoveTask(task.TaskId);
		AppData.Tasks.Remove(task.TaskId);
		AppData.Tasks.Add(id, taskT);
		AppData.TaskInfo.TaskId = id;
		AddTask(id);



	}

	/// <summary>
	/// Redraws from AppData.Tasks; if the shown task is no longer there it opens the menu instead.
	/// A task still flagged New is cleared, saved and re-keyed once, and the new-task count drops
	/// by one.
	/// </summary>
	void InitMain()
	{
		if (!AppData.Tasks.ContainsKey(AppData.TaskInfo.TaskId))
		{
			OpenMenuWindow();
			return;
		}

		AppData.TaskInfo.State = AppData.Tasks[AppData.TaskInfo.TaskId].State;
		if (AppData.TaskInfo.State.New)
		{
			AppData.Tasks[AppData.TaskInfo.TaskId].State.New = false;
			AppData.TaskInfo.State.New = false;

			SaveDataTask(AppData.TaskInfo.TaskId);

			RewriteID(AppData.TaskInfo);
			CountNewTask = CountNewTask - 1;


		}

		InitButton();
		SetIcoState();

		SetLabelState();
	}

	/// <summary>
	/// Drops the current task from both the dictionary and the subclass list; TaskInfo is left as
	/// is, so the following InitMain finds no entry and opens the menu.
	/// </summary>
	void RemoveJob()
	{
		AppData.Tasks.Remove(AppData.TaskInfo.TaskId);
		RemoveTask(AppData.TaskInfo.TaskId);
	}

	#endregion

	#region View Init
	public virtual void UpdateWindow()
	{


		try
		{

			TaskNameLabelText = AppData.TaskInfo.TaskName;
			// Times are stored as "G" format text in AppData.Culture and shown again as "G" in the
			// culture of the current UI language.
			var dateReceivedStart = DateTime.ParseExact(AppData.TaskInfo.TimeStart, "G", AppData.Culture);

			var str2 = dateReceivedStart.ToString("G", AppData.CultureScreen(Localize.CurrentLanguageEnums(CurrentLanguageString)));

			StartLabelText = Localize.CurrentLanguage.Task_Received + " " + str2;
			string strDeadline = Localize.CurrentLanguage.Task_Deadline + " ";
			// An empty deadline shows the localized placeholder text instead of a date.
			if (String.IsNullOrEmpty(AppData.TaskInfo.TimeEnd))
			{
				strDeadline += Localize.CurrentLanguage.Task_TextDeadline;
			}
			else
			{
				var time = DateTime.ParseExact(AppData.TaskInfo.TimeEnd, "G", AppData.Culture);
				var str = time.ToString("G", AppData.CultureScreen(Localize.CurrentLanguageEnums(CurrentLanguageString)));
				strDeadline += str;
			}
			DeadlineLabelText = strDeadline;
			TextLabelText = AppData.TaskInfo.Message;
			InitMain();
		}
		catch
		{

		}


	}
	#endregion

	#region Send Message
	/// <summary>
	/// Builds the request as key=value lines ended by CRLF, with an empty line after the text. The
	/// target is the lower-cased user type, a colon and the user id; the subject is the task name
	/// with a "&lt;JTS&gt;" prefix; the text is the name of the requested state at the given index.
	/// </summary>
	void SendMessage(JobStateType state, int index)
	{
		// Only one send may be pending; later clicks are dropped until the lock is released.
		if (_lockSend)
		{
			return;
		}
		_lockSend = true;

		long requestId = GetRequestID;


		var stateN = AppData.GetJobStateName(state, index);



		string request = "extention=textMessage\r\n";
		request += "target=" + AppData.TaskInfo.UserType.ToString().ToLower() + ":" + AppData.TaskInfo.UserId + "\r\n";
		request += "requestId=" + requestId + "\r\n";
		request += "subject=<JTS>" + AppData.TaskInfo.TaskName + "\r\n";
		request += "text=" + stateN + "\r\n" + "\r\n";


		var mesId = SendMessageOutDialog(request);

		// A negative message id means the send failed, so the lock is released here because no
		// result event will do it.
		if (mesId < 0)
		{
			ShowAlert(Localize.CurrentLanguage.Task_PleaseTryLater);
			_lockSend = false;
			return;
		}

		// Records the send under its message id so the result can be matched to this task and
		// requested state; an id already present keeps its earlier record.
		if (!AppData.MessageSendingState.ContainsKey(mesId))
			AppData.MessageSendingState.Add(mesId,
				new MessageSendingStateType()
				{
					CurrentTypeMessage = SendingType.Job,
					MessageKeyId = new MessageKeyType(),
					RequestId = requestId,
					Task = AppData.TaskInfo,
					SendingState = state,

				});



	}
	#endregion

	#region Labels Initial Methods

	void SetLabelState()
	{

		// A finished task shows the state name saved when it ended instead of computing one.
		LabelStateText = AppData.TaskInfo.Completed ? AppData.TaskInfo.StatusNameLog : AppData.GetJobStateName(AppData.TaskInfo.State.CurrentState, AppData.TaskInfo.State.Index);
		LabelStateTextColor = GetColorByStateString(AppData.TaskInfo.State.CurrentState);

	}

	/// <summary>
	/// Fills the OK/No labels, colors and icons for the action offered from the given stage. The
	/// index is the current index plus one only when the task already is in that stage, otherwise
	/// 0: a task at Accepted index 0 asking for Accepted uses index 1, while one at Assigned uses
	/// 0.
	/// </summary>
	void SetImages(JobStateType state)
	{
		string textOk = "";
		string textNo = "";
		int index = 0;


		string ico = "";
		string ico1 = "";
		switch (state)
		{
			case JobStateType.Rejected:
				if (AppData.TaskInfo.State.CurrentState == JobStateType.Rejected)
				{
					index = AppData.TaskInfo.State.Index + 1;

				}

				SetLabel(GetNextJobStateName(JobStateType.Rejected, index));

				LabelOkTextColor = GetColorByStateString(JobStateType.Rejected);

				ico = GetJobIco(JobStateType.Rejected);

				IcoOkImage = ico;

				break;
			case JobStateType.RejectedAccepted:

				// The OK side shows the first step from Accepted (or a later stage if Accepted has
				// no names), and the No side the first Rejected name.
				JobStateType state1 = GetNextState(JobStateType.Accepted, ref index);
				textOk = GetNextJobStateName(state1, index);
				textNo = GetNextJobStateName(JobStateType.Rejected, 0);



				SetLabel(textOk, textNo);
				LabelNoTextColor = GetColorByStateString(JobStateType.Rejected);

				ico1 = GetJobIco(JobStateType.Rejected);

				IcoNoImage = ico1;

				LabelOkTextColor = GetColorByStateString(state1);

				ico = GetJobIco(state1);

				IcoOkImage = ico;

				break;


			case JobStateType.Accepted:

				if (AppData.TaskInfo.State.CurrentState == JobStateType.Accepted)
				{
					index = AppData.TaskInfo.State.Index + 1;

				}

				JobStateType state2 = GetNextState(JobStateType.Accepted, ref index);

				textOk = GetNextJobStateName(state2, index);
				SetLabel(textOk);



				LabelOkTextColor = GetColorByStateString(state2);

				ico = GetJobIco(state2);

				IcoOkImage = ico;

				break;
			case JobStateType.InProgress:

				if (AppData.TaskInfo.State.CurrentState == JobStateType.InProgress)
				{
					index = AppData.TaskInfo.State.Index + 1;

				}
				JobStateType state4 = GetNextState(JobStateType.InProgress, ref index);
				textOk = GetNextJobStateName(state4, index);


				SetLabel(textOk);
				LabelOkTextColor = GetColorByStateString(state4);

				ico = GetJobIco(state4);

				IcoOkImage = ico;
				break;
			case JobStateType.Completed:

				if (AppData.TaskInfo.State.CurrentState == JobStateType.Completed)
				{
					index = AppData.TaskInfo.State.Index + 1;

				}

				textOk = GetNextJobStateName(JobStateType.Completed, index);


				SetLabel(textOk);
				LabelOkTextColor = GetColorByStateString(JobStateType.Completed);

				ico = GetJobIco(JobStateType.Completed);

				IcoOkImage = ico;
				break;
			case JobStateType.Removed:

				SetLabel(Localize.CurrentLanguage.Task_RemoveFromLog);
				LabelOkTextColor = GetColorByStateString(JobStateType.Removed);

				ico = GetJobIco(JobStateType.Removed);
				IcoOkImage = ico;
				break;
			    
		}

	}

	#endregion

	#region Custom Methods

	/// <summary>
	/// The members from here on do nothing or return placeholders in this class and are meant to be
	/// overridden by the platform view.
	/// </summary>
	protected virtual void OpenMenuWindow()
	{

	}


	protected virtual void AddTask(string taskId)
	{

	}

	protected virtual void RemoveTask(string taskId)
	{

	}


	protected virtual void SaveDataTask(string taskId)
	{

	}

	protected virtual void ButtonBackClick()
	{

	}


	protected virtual int TaskID{ get { return -1; } 
		set { }
	}

	protected virtual int CountNewTask
	{
		get
		{
			return -1;
		}
		set
		{

		}
	}

	/// <summary>
	/// The base returns -1, which SendMessage puts into the request as its requestId.
	/// </summary>
	protected virtual long GetRequestID { get { return -1; } }
	protected virtual string CurrentLanguageString { get { return ""; } set { } }

	protected virtual string TaskNameLabelText { set { } }
	protected virtual string StartLabelText { set { } }
	protected virtual string TextLabelText { set { } }
	protected virtual string DeadlineLabelText { set { } }

	protected virtual void ShowAlert(string message)
	{

	}

	/// <summary>
	/// The base returns -1, which SendMessage treats as a failed send.
	/// </summary>
	protected virtual long SendMessageOutDialog(string message)
	{
		return -1;
	}


	protected virtual string GetJobIco(JobStateType state)
	{
		return "";
	}

	protected virtual float IcoOkAlpha { set { } }
	protected virtual float IcoNoAlpha { set { } }

	protected virtual float LabelNoAlpha { set { } }

	protected virtual float LabelOkAlpha { set { } }



	protected virtual string LabelOkText { set { } }
	protected virtual string LabelNoText { set { } }


	protected virtual string LabelStateText { set { } }


	protected virtual string LabelStateTextColor { set { } }

	protected virtual string LabelOkTextColor { set { } }

	protected virtual string LabelNoTextColor { set { } }


	protected virtual string IcoOkImage { set { } }
	protected virtual string IcoNoImage { set { } }
	protected virtual string IcoStateImage { set { } }




	protected virtual void ButtonNoState(bool state)
	{

	}

	protected virtual void ButtonOkState(bool state)
	{

	}

	protected virtual void EmptyNo(string textOk)
	{

	}

	protected virtual void EmptyOk(string textNo)
	{

	}

	protected virtual void SetSize()
	{

	}

	protected virtual void CalculateSize(string textOk, string textNo)
	{

	}

	/// <summary>
	/// Hides both buttons first and then shows what the texts allow. Texts get a leading space and
	/// are upper-cased. With only an OK text, EmptyNo takes over; with only a No text, EmptyOk;
	/// only when both are present does this method size and show both buttons itself.
	/// </summary>
	protected virtual void SetLabel(string textOk, string textNo = "")
	{

		IcoOkAlpha = 0;
		IcoNoAlpha = 0;



		LabelOkAlpha = 0;
		LabelNoAlpha = 0;
		ButtonNoState(false);
		ButtonOkState(false);
		if (!String.IsNullOrEmpty(textOk) || !String.IsNullOrEmpty(textNo))
		{

			if (String.IsNullOrEmpty(textNo))
			{
				textOk = " " + textOk;
				textOk = textOk.ToUpper();
				LabelOkText = textOk;
				EmptyNo(textOk);

				return;
			}
			textNo = " " + textNo;
			textNo = textNo.ToUpper();


			LabelNoText = textNo;
			if (String.IsNullOrEmpty(textOk))
			{
				EmptyOk(textNo);
				return;

			}

			textOk = " " + textOk;
			textOk = textOk.ToUpper();

			LabelOkText = textOk;

			CalculateSize(textOk, textNo);

			SetSize();

			IcoNoAlpha = 1;
			LabelNoAlpha = 1;
			ButtonNoState(true);

			IcoOkAlpha = 1;
			LabelOkAlpha = 1;
			ButtonOkState(true);

		}
	}

	void SetIcoState()
	{
		var ico = GetJobIco(AppData.TaskInfo.State.CurrentState);

		// An empty icon name leaves the previous state image in place.
		if (!String.IsNullOrEmpty(ico))
		{
			IcoStateImage = ico;
		}

	}
	#endregion
}
