/// <summary>
/// One status a task can be moved to: the job state and the status name shown for it (one row of
/// the task status list; TaskBoxControllerBase.SendMessage sends the name as the new status).
/// </summary>
public class ChangeStatusType
{
    public string StatusName = string.Empty;
    public JobStateType State;
}
