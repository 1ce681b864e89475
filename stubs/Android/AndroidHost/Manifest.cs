// Stand-in for the Android platform: what the app's manifest declares, as the build writes it from the
// [BroadcastReceiver]/[Activity] classes and their [IntentFilter] attributes. A broadcast from the system
// (SystemBroadcast: boot, a headset button, a vendor key ...) reaches the receivers registered at run time and,
// as a new instance each, the declared receivers whose filter names its action; an implicit activity intent
// (the assist gesture) starts the declared activity whose filter names its action.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Android.App;
using Android.Content;
using Android.OS;

namespace AndroidHost
{
    public static class Manifest
    {
        static IEnumerable<Type> Declared<TAttribute>(Type kind, string action) where TAttribute : Attribute =>
            AppDomain.CurrentDomain.GetAssemblies().Where(a => a != typeof(Manifest).Assembly).SelectMany(a =>
            {
                try { return a.GetTypes(); }
                catch (ReflectionTypeLoadException ex) { return ex.Types.Where(t => t != null); }
            }).Where(t => !t.IsAbstract && kind.IsAssignableFrom(t) && t.GetCustomAttribute<TAttribute>(false) != null
                && t.GetCustomAttributes<IntentFilterAttribute>(false).Any(f => f.Actions != null && f.Actions.Contains(action)));

        /// <summary>The declared receiver classes whose intent filter names the action.</summary>
        public static IEnumerable<Type> Receivers(string action) => Declared<BroadcastReceiverAttribute>(typeof(BroadcastReceiver), action);

        /// <summary>The declared activity class whose intent filter names the action, or null.</summary>
        public static Type Activity(string action) => Declared<ActivityAttribute>(typeof(Activity), action).FirstOrDefault();

        /// <summary>A broadcast that the system sends: to the registered receivers that match, and to a new instance of each declared one.</summary>
        public static void SystemBroadcast(Intent intent)
        {
            var context = Application.Context;
            context.SendBroadcast(intent);
            foreach (var type in Receivers(intent.Action).ToList())
                Looper.MainLooper.Enqueue(() => ((BroadcastReceiver)Activator.CreateInstance(type, true)).OnReceive(context, intent), 0, null);
        }
    }
}
