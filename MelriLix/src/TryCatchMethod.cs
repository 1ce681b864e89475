/*
 * Runs an action and, if it throws, logs only the exception's stack trace as an error through
 * EventManager.AddLog and swallows the exception.
 */
using System;

public static class TryCatchMethod
{
    /// <summary>
    /// A call with just a lambda binds to this overload, because C# prefers the candidate that
    /// needs no default argument.
    /// </summary>
    public static void ActionTryCatch(this Action action)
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

    /// <summary>
    /// As ActionTryCatch(action); actionError, when given, also gets the exception.
    /// </summary>
    public static void ActionTryCatch(Action action, Action<Exception> actionError = null)
    {
        try
        {
            action();
        }
        catch (Exception e)
        {
            var log = e.StackTrace;
            EventManager.AddLog?.Invoke(log, LogsState.Error);
            actionError?.Invoke(e);
        }
    }
}
