/*
 * Holds a session's ID, state flag and threading timer.
 */
using System.Threading;

public class SessionStateType
{
    public bool State;
    public Timer TimeState;
    public long ID;

}
