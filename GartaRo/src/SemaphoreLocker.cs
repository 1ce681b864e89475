/*
 * Runs async work one delegate at a time through one shared static semaphore; callers wait their
 * turn, and waits observe a static cancellation token.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

public static class SemaphoreLocker
{
    public static bool Dispossed = false;

    public static Task CurrentTask = null;
    /// <summary>
    /// Initial and maximum count are both 1, so only one caller holds it at a time.
    /// </summary>
    private static SemaphoreSlim _semaphore = new SemaphoreSlim(1, 1);
    private static CancellationTokenSource SourceTsk = new CancellationTokenSource();

    public static async Task LockAsync(Func<Task> work)
    {
        Console.WriteLine("LockAsync _semaphore.count=" + _semaphore.CurrentCount);
        try
        {
            var token = SourceTsk.Token;

            var wait = _semaphore.WaitAsync(token);

            await wait;

            if (!wait.IsCanceled)
            {
                Console.WriteLine("LockAsync start");
                await work();
            }
        }
        finally
        {
            _semaphore.Release();
        }
    }
}
