// Stand-in for the Android platform (Mono.Android): android.app.Service. StartService/StartForegroundService
// with an intent naming a Service type create that service once (OnCreate) and deliver OnStartCommand, on the
// main thread; StopService/StopSelf run OnDestroy; BindService creates it when needed and gives the
// connection OnBind's binder (OnServiceConnected). StartForeground posts the notification.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.OS;
using Android.Runtime;

namespace Android.App
{
    public enum StartCommandResult
    {
        StickyCompatibility = 0,
        Sticky = 1,
        NotSticky = 2,
        RedeliverIntent = 3,
    }

    [Flags]
    public enum StartCommandFlags
    {
        Redelivery = 1,
        Retry = 2,
    }

    [Flags]
    public enum StopForegroundFlags
    {
        Remove = 1,
        Detach = 2,
    }

    public abstract class Service : ContextWrapper
    {
        protected Service() : base(Application.Context) { }

        protected Service(IntPtr javaReference, JniHandleOwnership transfer) : this() { }

        public Application Application => Application.Context as Application;

        public override Context ApplicationContext => Application.Context;

        internal int ForegroundId;

        public virtual void OnCreate() { }

        public virtual StartCommandResult OnStartCommand(Intent intent, [GeneratedEnum] StartCommandFlags flags, int startId) => StartCommandResult.Sticky;

        public abstract IBinder OnBind(Intent intent);

        public virtual bool OnUnbind(Intent intent) => false;

        public virtual void OnRebind(Intent intent) { }

        public virtual void OnDestroy() { }

        public virtual void OnTaskRemoved(Intent rootIntent) { }

        public virtual void OnConfigurationChanged(Android.Content.Res.Configuration newConfig) { }

        public virtual void OnLowMemory() { }

        public virtual void OnTrimMemory([GeneratedEnum] TrimMemory level) { }

        /// <summary>Posts the notification as the service's ongoing one.</summary>
        public void StartForeground(int id, Notification notification)
        {
            ForegroundId = id;
            AndroidHost.Notifications.Post(id, null, notification);
        }

        public void StartForeground(int id, Notification notification, [GeneratedEnum] Android.Content.PM.ForegroundService foregroundServiceType) => StartForeground(id, notification);

        public void StopForeground(bool removeNotification)
        {
            if (removeNotification && ForegroundId != 0)
                AndroidHost.Notifications.Cancel(ForegroundId, null);
            ForegroundId = 0;
        }

        public void StopForeground([GeneratedEnum] StopForegroundFlags flags) => StopForeground((flags & StopForegroundFlags.Remove) != 0);

        public void StopSelf() => AndroidHost.Services.Stop(GetType());

        public void StopSelf(int startId) => StopSelf();

        public bool StopSelfResult(int startId)
        {
            StopSelf();
            return true;
        }
    }

    public enum TrimMemory
    {
        Complete = 80,
        Moderate = 60,
        Background = 40,
        UiHidden = 20,
        RunningCritical = 15,
        RunningLow = 10,
        RunningModerate = 5,
    }
}

namespace AndroidHost
{
    /// <summary>The running services (one instance per Service type), and their start/stop/bind on the main thread.</summary>
    public static class Services
    {
        static readonly Dictionary<Type, Android.App.Service> _running = new Dictionary<Type, Android.App.Service>();
        static readonly List<(IServiceConnection conn, Type type)> _bound = new List<(IServiceConnection, Type)>();
        static int _startId;

        /// <summary>The services that are running now.</summary>
        public static IReadOnlyList<Android.App.Service> Running
        {
            get { lock (_running) return _running.Values.ToList(); }
        }

        public static Android.App.Service Get(Type type)
        {
            lock (_running)
                return _running.TryGetValue(type, out var s) ? s : null;
        }

        static Type TypeOf(Intent intent)
        {
            var t = intent?.Component?.ManagedType;
            return t != null && typeof(Android.App.Service).IsAssignableFrom(t) && !t.IsAbstract ? t : null;
        }

        static Android.App.Service Create(Type type)
        {
            lock (_running)
                if (_running.TryGetValue(type, out var s))
                    return s;
            var service = (Android.App.Service)Activator.CreateInstance(type, true);
            lock (_running)
                _running[type] = service;
            service.OnCreate();
            return service;
        }

        internal static ComponentName Start(Context from, Intent intent)
        {
            var type = TypeOf(intent);
            if (type == null)
            {
                Device.Show("StartService: " + intent);
                return null;
            }
            Looper.MainLooper.Enqueue(() =>
            {
                var service = Create(type);
                service.OnStartCommand(intent, 0, System.Threading.Interlocked.Increment(ref _startId));
            }, 0, null);
            return intent.Component;
        }

        internal static bool Stop(Intent intent)
        {
            var type = TypeOf(intent);
            if (type == null)
                return false;
            bool running;
            lock (_running)
                running = _running.ContainsKey(type);
            Stop(type);
            return running;
        }

        internal static void Stop(Type type)
        {
            Looper.MainLooper.Enqueue(() =>
            {
                Android.App.Service service;
                lock (_running)
                {
                    if (!_running.TryGetValue(type, out service))
                        return;
                    _running.Remove(type);
                }
                if (service.ForegroundId != 0)
                    Notifications.Cancel(service.ForegroundId, null);
                service.OnDestroy();
            }, 0, null);
        }

        internal static bool Bind(Context from, Intent intent, IServiceConnection conn)
        {
            var type = TypeOf(intent);
            if (type == null || conn == null)
                return false;
            lock (_bound)
                _bound.Add((conn, type));
            Looper.MainLooper.Enqueue(() =>
            {
                var service = Create(type);
                var binder = service.OnBind(intent);
                conn.OnServiceConnected(intent.Component, binder);
            }, 0, null);
            return true;
        }

        internal static void Unbind(IServiceConnection conn)
        {
            lock (_bound)
            {
                if (_bound.RemoveAll(b => b.conn == conn) == 0)
                    throw new Java.Lang.IllegalArgumentException("Service not registered: " + conn);
            }
        }
    }
}
