/// <summary>
/// Job states; values run 1 to 9, except RejectedAccepted, set to 11.
/// </summary>
public enum JobStateType
{
    New = 1,
    Cancelled,
    Assigned,
    Completed,
    InProgress,
    Rejected,
    RejectedAccepted = 11,
    Unassigned = 7,
    Accepted,
    Removed
}
