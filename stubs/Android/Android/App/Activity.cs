// Stand-in for the Android platform (Mono.Android): android.app.Activity. The host (AndroidHost.Activities)
// creates activities and calls their lifecycle on the main thread; StartActivity starts the named activity,
// Finish ends the current one and brings back the one below it.
using System;
using Android.Content;
using Android.OS;

namespace Android.App
{
    public class Activity : Android.Views.ContextThemeWrapper
    {
        public Activity() : base(Application.Context) { }

        public virtual Intent Intent { get; set; }

        public bool IsFinishing { get; internal set; }

        public bool IsDestroyed { get; internal set; }

        public override Context ApplicationContext => Application.Context;

        internal void PerformCreate(Bundle savedInstanceState) => OnCreate(savedInstanceState);
        internal void PerformStart() => OnStart();
        internal void PerformRestart() => OnRestart();
        internal void PerformResume() => OnResume();
        internal void PerformPause() => OnPause();
        internal void PerformStop() => OnStop();
        internal void PerformDestroy() => OnDestroy();

        protected virtual void OnCreate(Bundle savedInstanceState) { }
        protected virtual void OnStart() { }
        protected virtual void OnRestart() { }
        protected virtual void OnResume() { }
        protected virtual void OnPause() { }
        protected virtual void OnStop() { }
        protected virtual void OnDestroy() { }

        public virtual void OnBackPressed() => Finish();

        /// <summary>The views shown by this activity (null before SetContentView).</summary>
        public Android.Views.View ContentView { get; private set; }

        public Android.Views.LayoutInflater LayoutInflater => Android.Views.LayoutInflater.From(this);

        public virtual void SetContentView(int layoutResID) => ContentView = Android.Views.LayoutInflater.From(this).Inflate(layoutResID, null, false);

        public virtual void SetContentView(Android.Views.View view) => ContentView = view;

        public T FindViewById<T>(int id) where T : Android.Views.View => ContentView?.FindViewById<T>(id);

        public Android.Views.View FindViewById(int id) => ContentView?.FindViewById(id);

        public virtual void Finish() => AndroidHost.Activities.Finish(this);

        /// <summary>Runs now when on the main thread, else posts to its queue.</summary>
        public void RunOnUiThread(Action action)
        {
            if (Looper.MainLooper.IsCurrentThread)
                action();
            else
                Looper.MainLooper.Enqueue(action, 0, null);
        }
    }
}

namespace Android.Views
{
    public class ContextThemeWrapper : ContextWrapper
    {
        public ContextThemeWrapper() { }
        public ContextThemeWrapper(Context @base) : base(@base) { }
    }
}
