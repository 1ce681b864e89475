// Stand-in for the Android platform (Mono.Android): the main thread's message queue (Looper, Handler).
// One "main" thread runs the queue: Handler.Post/PostDelayed, Activity.RunOnUiThread and
// Application.SynchronizationContext all put work on it, in order of due time. An exception that escapes a
// work item is printed and raised to AndroidEnvironment.UnhandledExceptionRaiser; the queue goes on.
using System;
using System.Collections.Generic;
using System.Threading;
using Java.Lang;

namespace Android.OS
{
    public sealed class Looper : Java.Lang.Object
    {
        sealed class Item
        {
            public long Due;
            public long Seq;
            public Action Work;
            public object Token;
        }

        static readonly Looper _main = new Looper();
        readonly List<Item> _items = new List<Item>();
        long _seq;
        bool _busy;
        System.Threading.Thread _thread;

        Looper() { }

        public static Looper MainLooper
        {
            get
            {
                _main.EnsureStarted();
                return _main;
            }
        }

        public static Looper MyLooper() => _main._thread != null && System.Threading.Thread.CurrentThread == _main._thread ? _main : null;

        public System.Threading.Thread Thread
        {
            get
            {
                EnsureStarted();
                return _thread;
            }
        }

        internal bool IsCurrentThread => _thread != null && System.Threading.Thread.CurrentThread == _thread;

        void EnsureStarted()
        {
            if (_thread != null)
                return;
            lock (_items)
            {
                if (_thread != null)
                    return;
                var t = new System.Threading.Thread(Loop) { IsBackground = true, Name = "main" };
                t.Start();
                _thread = t;
            }
        }

        static long Now => System.Environment.TickCount64;

        internal void Enqueue(Action work, long delayMillis, object token)
        {
            EnsureStarted();
            lock (_items)
            {
                var item = new Item { Due = Now + System.Math.Max(0, delayMillis), Seq = ++_seq, Work = work, Token = token };
                int i = _items.Count;
                while (i > 0 && _items[i - 1].Due > item.Due)
                    i--;
                _items.Insert(i, item);
                Monitor.PulseAll(_items);
            }
        }

        /// <summary>True when nothing runs and nothing is due now (later delayed items do not count).</summary>
        internal bool IsIdle
        {
            get
            {
                lock (_items)
                    return !_busy && (_items.Count == 0 || _items[0].Due > Now);
            }
        }

        /// <summary>True when an item is due now (the one running does not count).</summary>
        internal bool HasDue
        {
            get
            {
                lock (_items)
                    return _items.Count > 0 && _items[0].Due <= Now;
            }
        }

        internal void Remove(object token)
        {
            lock (_items)
            {
                _items.RemoveAll(x => token == null || Equals(x.Token, token));
            }
        }

        void Loop()
        {
            while (true)
            {
                Item next = null;
                lock (_items)
                {
                    while (next == null)
                    {
                        if (_items.Count == 0)
                        {
                            Monitor.Wait(_items);
                            continue;
                        }
                        var wait = _items[0].Due - Now;
                        if (wait > 0)
                        {
                            Monitor.Wait(_items, (int)System.Math.Min(wait, int.MaxValue));
                            continue;
                        }
                        next = _items[0];
                        _items.RemoveAt(0);
                    }
                    _busy = true;
                }
                try
                {
                    next.Work();
                }
                catch (System.Exception ex)
                {
                    // An exception nothing caught: printed, then given to the app's
                    // AndroidEnvironment.UnhandledExceptionRaiser handlers (as Xamarin does).
                    AndroidHost.Device.Show("main thread: " + ex);
                    try { Android.Runtime.AndroidEnvironment.Raise(ex); }
                    catch (System.Exception inner) { AndroidHost.Device.Show("main thread: " + inner); }
                }
                lock (_items)
                    _busy = false;
            }
        }
    }

    public class Handler : Java.Lang.Object
    {
        readonly Looper _looper;

        public Handler() : this(Looper.MainLooper) { }

        public Handler(Looper looper)
        {
            _looper = looper ?? Looper.MainLooper;
        }

        public Looper Looper => _looper;

        public bool Post(Action action)
        {
            _looper.Enqueue(action, 0, (this, action));
            return true;
        }

        public bool Post(IRunnable r)
        {
            _looper.Enqueue(r.Run, 0, (this, r));
            return true;
        }

        public bool PostDelayed(Action action, long delayMillis)
        {
            _looper.Enqueue(action, delayMillis, (this, action));
            return true;
        }

        public bool PostDelayed(IRunnable r, long delayMillis)
        {
            _looper.Enqueue(r.Run, delayMillis, (this, r));
            return true;
        }

        public void RemoveCallbacks(IRunnable r) => _looper.Remove((this, r));

        public void RemoveCallbacks(Action action) => _looper.Remove((this, action));
    }

    /// <summary>The main thread's queue as a SynchronizationContext (Application.SynchronizationContext).</summary>
    internal sealed class MainSynchronizationContext : SynchronizationContext
    {
        public override void Post(SendOrPostCallback d, object state) => Looper.MainLooper.Enqueue(() => d(state), 0, null);

        public override void Send(SendOrPostCallback d, object state)
        {
            if (Looper.MainLooper.IsCurrentThread)
            {
                d(state);
                return;
            }
            using (var done = new ManualResetEventSlim())
            {
                System.Exception error = null;
                Looper.MainLooper.Enqueue(() =>
                {
                    try { d(state); }
                    catch (System.Exception ex) { error = ex; }
                    finally { done.Set(); }
                }, 0, null);
                done.Wait();
                if (error != null)
                    throw error;
            }
        }

        public override SynchronizationContext CreateCopy() => this;
    }
}
