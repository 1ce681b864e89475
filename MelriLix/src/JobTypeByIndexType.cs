/// <summary>
/// Plain record of a job's state, whether it is new, and its index.
/// </summary>
public class JobTypeByIndexType
{
#region ======  Public  ==================================================

	public JobStateType CurrentState;
	public bool New;
	public int Index;

#endregion
}
