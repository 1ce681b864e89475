// Stand-in for the Android platform: the host's activity stack. StartActivity(intent) comes here: an intent
// naming an Activity type creates it and runs OnCreate/OnStart/OnResume on the main thread, after pausing and
// stopping the one shown before; Finish runs OnPause and brings back the previous one (with OnActivityResult
// first when it was started for a result); as on Android, a finishing activity gets OnStop/OnDestroy only once
// the activity now shown has appeared (the main thread has nothing more due, at most 10 s later), and until
// then its task still counts. Launch modes: an activity marked SingleTask/
// SingleInstance that is already in the stack comes back to the top (the ones above it finish) and gets
// OnNewIntent; SingleTop (mode or intent flag) on top gets OnNewIntent; ClearTask|NewTask clears the stack.
// Home (the home key, or an intent for the HOME category) pauses and stops the activity on top and shows the
// home screen: then no activity is current, until one is started or brought back by an intent.
// Any other intent (a chooser, a URL, another app) is printed as one line.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;

namespace AndroidHost
{
    public static class Activities
    {
        static readonly List<Activity> _stack = new List<Activity>();
        static readonly List<Activity> _finishing = new List<Activity>();
        static bool _home;

        /// <summary>The activity on top (the one on screen), or null (also while the home screen is shown).</summary>
        public static Activity Current
        {
            get { lock (_stack) return _stack.Count == 0 || _home ? null : _stack[_stack.Count - 1]; }
        }

        /// <summary>True while the home screen is shown (the app's task is in the background).</summary>
        public static bool AtHome => _home;

        /// <summary>The home key: the activity on top is paused and stopped, the home screen is shown.</summary>
        public static void Home()
        {
            var top = Current;
            if (top == null)
                return;
            _home = true;
            top.PerformPause();
            top.PerformStop();
            Device.Show("home screen");
        }

        /// <summary>All activities, bottom first.</summary>
        public static IReadOnlyList<Activity> Stack
        {
            get { lock (_stack) return _stack.ToList(); }
        }

        /// <summary>True while the app's task has an activity, shown or finishing.</summary>
        internal static bool HasTask
        {
            get { lock (_stack) return _stack.Count > 0 || _finishing.Count > 0; }
        }

        internal static bool IsBottom(Activity a)
        {
            lock (_stack) return _stack.Count > 0 && _stack[0] == a;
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

        /// <summary>Delivers a new intent to an activity (OnNewIntent) on the main thread, as for an NFC tag.</summary>
        public static void NewIntent(Activity activity, Intent intent)
        {
            if (activity != null)
                OnMain(() => activity.PerformNewIntent(intent));
        }

        internal static void Start(Context from, Intent intent, int requestCode = -1)
        {
            var type = intent?.Component?.ManagedType;
            if (intent?.Action == Intent.ActionMain && intent.Categories.Contains(Intent.CategoryHome))
            {
                Looper.MainLooper.Enqueue(Home, 0, null);
                return;
            }
            if (type == null || !typeof(Activity).IsAssignableFrom(type))
            {
                Results.Started(from, intent, requestCode);
                return;
            }
            Looper.MainLooper.Enqueue(() => Launch(type, intent, requestCode >= 0 ? from as Activity : null, requestCode), 0, null);
        }

        static LaunchMode ModeOf(Type type) => type.GetCustomAttribute<ActivityAttribute>()?.LaunchMode ?? LaunchMode.Multiple;

        /// <summary>Creates and shows an activity of this type (as the launcher does for the MAIN one).</summary>
        public static Activity Launch(Type type, Intent intent = null) => Launch(type, intent, null, -1);

        static Activity Launch(Type type, Intent intent, Activity resultTo, int requestCode)
        {
            intent ??= new Intent(Application.Context, type);
            // From the home screen the activity on top is stopped already: nothing is paused for the new one.
            bool fromHome = _home;
            _home = false;
            var mode = ModeOf(type);
            var flags = intent.Flags;
            var previous = fromHome ? null : Current;
            if ((flags & ActivityFlags.ClearTask) != 0 && (flags & ActivityFlags.NewTask) != 0)
            {
                foreach (var a in Stack)
                    Close(a);
            }
            else
            {
                Activity existing;
                lock (_stack)
                    existing = _stack.LastOrDefault(a => a.GetType() == type && !a.IsFinishing);
                bool singleTop = mode == LaunchMode.SingleTop || (flags & ActivityFlags.SingleTop) != 0;
                if (existing != null && (mode == LaunchMode.SingleTask || mode == LaunchMode.SingleInstance || (flags & ActivityFlags.ClearTop) != 0 || (singleTop && existing == previous)))
                {
                    if (existing == previous)
                    {
                        existing.PerformPause();
                        existing.PerformNewIntent(intent);
                        existing.PerformResume();
                        return existing;
                    }
                    previous?.PerformPause();
                    foreach (var above in Stack.SkipWhile(a => a != existing).Skip(1))
                        Close(above, above == previous);
                    existing.PerformNewIntent(intent);
                    existing.PerformRestart();
                    existing.PerformStart();
                    existing.PerformResume();
                    return existing;
                }
            }
            previous = fromHome ? null : Current;
            var activity = (Activity)Activator.CreateInstance(type, true);
            activity.Intent = intent;
            activity.ResultTo = resultTo;
            activity.ResultRequestCode = requestCode;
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

        // Ends an activity that is not on screen (or was paused already).
        static void Close(Activity a, bool paused = false)
        {
            a.IsFinishing = true;
            lock (_stack)
                _stack.Remove(a);
            if (!paused && a.HostState >= 3)
                a.PerformPause();
            if (a.HostState >= 2)
                a.PerformStop();
            a.PerformDestroy();
            a.IsDestroyed = true;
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
                {
                    _stack.Remove(activity);
                    _finishing.Add(activity);
                }
                var next = wasTop ? Current : null;
                if (activity.ResultTo != null && activity.ResultRequestCode >= 0)
                    activity.ResultTo.PerformActivityResult(activity.ResultRequestCode, activity.ResultCodeValue, activity.ResultDataValue);
                if (next != null)
                {
                    next.PerformRestart();
                    next.PerformStart();
                    next.PerformResume();
                }
                WhenIdle(() =>
                {
                    lock (_stack)
                        _finishing.Remove(activity);
                    if (activity.HostState >= 2)
                        activity.PerformStop();
                    activity.PerformDestroy();
                    activity.IsDestroyed = true;
                }, System.Environment.TickCount64);
            }, 0, null);
        }

        // Runs the action once the main thread has nothing else due (what was started meanwhile has appeared), at most 10 s on.
        static void WhenIdle(Action action, long since)
        {
            Looper.MainLooper.Enqueue(() =>
            {
                if (Looper.MainLooper.HasDue && System.Environment.TickCount64 - since < 10000)
                    WhenIdle(action, since);
                else
                    action();
            }, 0, null);
        }

        /// <summary>FinishAffinity: this activity and every one below it finish.</summary>
        internal static void FinishAll(Activity activity)
        {
            var all = Stack.ToList();
            int index = all.IndexOf(activity);
            for (int i = index; i >= 0; i--)
                Finish(all[i]);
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
