// Stand-in for the Android platform: the host's activity stack. StartActivity(intent) comes here: an intent
// naming an Activity type creates it and runs OnCreate/OnStart/OnResume on the main thread, after pausing and
// stopping the one shown before; Finish runs OnPause/OnStop/OnDestroy and brings back the previous one.
// Any other intent (a chooser, a URL, another app) is printed as one line.
using System;
using System.Collections.Generic;
using System.Threading;
using Android.App;
using Android.Content;
using Android.OS;

namespace AndroidHost
{
    public static class Activities
    {
        static readonly List<Activity> _stack = new List<Activity>();

        /// <summary>The activity on top (the one on screen), or null.</summary>
        public static Activity Current
        {
            get { lock (_stack) return _stack.Count == 0 ? null : _stack[_stack.Count - 1]; }
        }

        /// <summary>Runs an action on the main thread and waits for it.</summary>
        public static void OnMain(Action action) => Application.SynchronizationContext.Send(_ => action(), null);

        /// <summary>Waits until the main thread is idle (nothing running, nothing due); false if still busy after the timeout.</summary>
        public static bool WaitIdle(int timeoutMillis)
        {
            var looper = Looper.MainLooper;
            var clock = System.Diagnostics.Stopwatch.StartNew();
            while (!looper.IsIdle)
            {
                if (clock.ElapsedMilliseconds >= timeoutMillis)
                    return false;
                Thread.Sleep(5);
            }
            return true;
        }

        internal static void Start(Context from, Intent intent)
        {
            var type = intent?.Component?.ManagedType;
            if (type == null || !typeof(Activity).IsAssignableFrom(type))
            {
                Device.Show("StartActivity: " + intent);
                return;
            }
            Looper.MainLooper.Enqueue(() => Launch(type, intent), 0, null);
        }

        /// <summary>Creates and shows an activity of this type (as the launcher does for the MAIN one).</summary>
        public static Activity Launch(Type type, Intent intent = null)
        {
            var activity = (Activity)Activator.CreateInstance(type);
            activity.Intent = intent ?? new Intent(Application.Context, type);
            var previous = Current;
            if (previous != null)
                previous.PerformPause();
            lock (_stack)
                _stack.Add(activity);
            activity.PerformCreate(null);
            activity.PerformStart();
            activity.PerformResume();
            previous?.PerformStop();
            return activity;
        }

        internal static void Finish(Activity activity)
        {
            if (activity.IsFinishing)
                return;
            activity.IsFinishing = true;
            Looper.MainLooper.Enqueue(() =>
            {
                bool wasTop = Current == activity;
                if (wasTop)
                    activity.PerformPause();
                lock (_stack)
                    _stack.Remove(activity);
                var next = wasTop ? Current : null;
                if (next != null)
                {
                    next.PerformRestart();
                    next.PerformStart();
                    next.PerformResume();
                }
                activity.PerformStop();
                activity.PerformDestroy();
                activity.IsDestroyed = true;
            }, 0, null);
        }

        /// <summary>The back key: the current activity's OnBackPressed.</summary>
        public static void Back()
        {
            var current = Current;
            if (current != null)
                OnMain(current.OnBackPressed);
        }
    }
}
