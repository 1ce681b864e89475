// Stand-in for the Android platform (Mono.Android): android.app.Application and the manifest attributes of receivers.
using System;
using System.Threading;
using Android.Content;
using Android.OS;

namespace Android.App
{
    public class Application : ContextWrapper
    {
        static Context _context;
        static readonly SynchronizationContext _sync = new MainSynchronizationContext();

        public Application() { }

        /// <summary>The application context; a host may set its own Application instance.</summary>
        public static Context Context
        {
            get => _context ??= new Application();
            set => _context = value;
        }

        /// <summary>Posts to the main thread's queue.</summary>
        public static SynchronizationContext SynchronizationContext => _sync;

        public override Context ApplicationContext => Context;

        public virtual void OnCreate() { }
    }


    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class IntentFilterAttribute : Attribute
    {
        public IntentFilterAttribute(string[] actions) { Actions = actions; }
        public string[] Actions { get; }
        public string[] Categories { get; set; }
        public string DataScheme { get; set; }
        public int Priority { get; set; }
    }
}

namespace Android.Content
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class BroadcastReceiverAttribute : Attribute
    {
        public bool Enabled { get; set; }
        public bool Exported { get; set; }
        public string Name { get; set; }
        public string Permission { get; set; }
        public string Label { get; set; }
    }
}
