namespace GartaRo
{
    /// <summary>
    /// The check-in timer panel of the main screen: Start shows the GO button, Started the running
    /// timer with its Reset and Close buttons, Completed a timer that ran out (only Close left).
    /// </summary>
    public enum LWUserStateType
    {
        Start,
        Started,
        Completed
    }
}
