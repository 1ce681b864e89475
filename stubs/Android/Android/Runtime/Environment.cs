// Stand-in for the Android platform (Mono.Android): Android.Runtime.AndroidEnvironment (unhandled-exception
// event) and ResourceIdManager (the generated Resource class calls it; ids are already final here).
using System;

namespace Android.Runtime
{
    public class RaiseThrowableEventArgs : EventArgs
    {
        public RaiseThrowableEventArgs(Exception e) { Exception = e; }
        public bool Handled { get; set; }
        public Exception Exception { get; }
    }

    public static class AndroidEnvironment
    {
        /// <summary>Raised for an exception that no code caught (the host raises it through Raise).</summary>
        public static event EventHandler<RaiseThrowableEventArgs> UnhandledExceptionRaiser;

        internal static bool Raise(Exception e)
        {
            var args = new RaiseThrowableEventArgs(e);
            UnhandledExceptionRaiser?.Invoke(null, args);
            return args.Handled;
        }
    }

    public static class ResourceIdManager
    {
        public static void UpdateIdValues() { }
    }
}
