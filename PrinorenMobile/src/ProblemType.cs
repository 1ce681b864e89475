/// <summary>
/// Connection problem states; NoProblem is the zero default value.
/// </summary>
public enum ProblemType
{
    NoProblem = 0,
    ConnectionProblem,
    WaitingForConnection
}
