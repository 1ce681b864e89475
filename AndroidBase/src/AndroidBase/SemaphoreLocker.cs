/*
 * Runs async work one caller at a time through a shared single-slot semaphore, so work passed by
 * different callers never overlaps.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace AndroidBase
{
    public static class SemaphoreLocker
    {
        /// <summary>
        /// Initial and maximum count are both 1, so the logged count reads 1 when free and 0 while
        /// work runs.
        /// </summary>
        static SemaphoreSlim _semaphore = new SemaphoreSlim(1, 1);
        static CancellationTokenSource SourceTsk = new CancellationTokenSource();

        public static async Task LockAsync(Func<Task> work)
        {
            Console.WriteLine("LockAsync _semaphore.count=" + _semaphore.CurrentCount);
            try
            {
                var wait = _semaphore.WaitAsync(SourceTsk.Token);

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
}
