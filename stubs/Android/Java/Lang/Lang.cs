// Stand-in for the Android platform (Mono.Android): java.lang types (Runnable, exceptions, JavaSystem).
using System;
using Android.Runtime;

namespace Java.Lang
{
    public interface IRunnable : IJavaObject
    {
        void Run();
    }

    /// <summary>java.lang.Runnable around an Action, as Xamarin binds it.</summary>
    public class Runnable : Object, IRunnable
    {
        readonly Action _handler;
        public Runnable() { }
        public Runnable(Action handler) { _handler = handler; }
        public virtual void Run() => _handler?.Invoke();
    }

    /// <summary>Java throwables are .NET exceptions in Xamarin, so they can be thrown and caught.</summary>
    public class Throwable : System.Exception, IJavaObject, Java.Interop.IJavaPeerable
    {
        readonly IntPtr _handle = JNIEnv.NewHandle();
        public Throwable() { }
        public Throwable(string message) : base(message) { }
        public Throwable(string message, System.Exception cause) : base(message, cause) { }
        public IntPtr Handle => _handle;
        public void Dispose() { }
    }

    public class Exception : Throwable
    {
        public Exception() { }
        public Exception(string message) : base(message) { }
    }

    public class RuntimeException : Exception
    {
        public RuntimeException() { }
        public RuntimeException(string message) : base(message) { }
    }

    public class IllegalArgumentException : RuntimeException
    {
        public IllegalArgumentException() { }
        public IllegalArgumentException(string message) : base(message) { }
    }

    public class IllegalStateException : RuntimeException
    {
        public IllegalStateException() { }
        public IllegalStateException(string message) : base(message) { }
    }

    public class Error : Throwable
    {
        public Error() { }
        public Error(string message) : base(message) { }
    }

    public class OutOfMemoryError : Error
    {
        public OutOfMemoryError() { }
        public OutOfMemoryError(string message) : base(message) { }
    }

    public static class JavaSystem
    {
        public static string GetProperty(string name)
        {
            switch (name)
            {
                case "os.arch":
                    return System.Runtime.InteropServices.RuntimeInformation.OSArchitecture.ToString().ToLowerInvariant();
                case "line.separator":
                    return "\n";
                default:
                    return null;
            }
        }

        public static long CurrentTimeMillis() => DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();

        public static long NanoTime() => (long)(System.Diagnostics.Stopwatch.GetTimestamp() * (1e9 / System.Diagnostics.Stopwatch.Frequency));

        /// <summary>Ends the app's process (here: the process the app runs in).</summary>
        public static void Exit(int status)
        {
            AndroidHost.Device.Show("System.exit(" + status + ")");
            System.Environment.Exit(status);
        }
    }
}
