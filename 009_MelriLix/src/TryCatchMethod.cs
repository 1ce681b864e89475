using System;

/// <summary>
/// Runs an action and logs the stack trace of any exception instead of rethrowing, so callers
/// continue after a failure.
/// </summary>
public class TryCatchMethod
{
    public static void ActionTryCatch(Action action)
    {
        try
        {
            action();
        }
        catch (Exception e)
        {
            var log = e.StackTrace;
            EventManager.AddLog?.Invoke(log, LogsState.Error);
        }
    }
}
