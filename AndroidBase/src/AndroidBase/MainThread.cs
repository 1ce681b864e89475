/*
 * Posts an action to the application's synchronization context so that it runs asynchronously
 * there.
 */
using System;

using Android.OS;

namespace AndroidBase
{
    public static class MainThread
    {
        public static void Work(Action action)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                Android.App.Application.SynchronizationContext.Post(_ =>
                {
                    // The outer guard only covers posting; this one covers the later run.
                    TryCatchMethod.ActionTryCatch(() =>
                    {
                        action?.Invoke();
                    });
                }, null);
            });
        }
    }
}
