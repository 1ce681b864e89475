// Stand-in for the Android platform (Mono.Android): binding attributes and the Java object interface.
using System;

namespace Android.Runtime
{
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface | AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Constructor | AttributeTargets.Field, AllowMultiple = false)]
    public sealed class RegisterAttribute : Attribute
    {
        public RegisterAttribute(string name) { Name = name; }
        public RegisterAttribute(string name, string signature, string connector) { Name = name; Signature = signature; Connector = connector; }
        public string Name { get; }
        public string Signature { get; set; }
        public string Connector { get; set; }
        public bool DoNotGenerateAcw { get; set; }
    }

    [AttributeUsage(AttributeTargets.All)]
    public sealed class PreserveAttribute : Attribute
    {
        public bool AllMembers;
    }

    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue)]
    public sealed class GeneratedEnumAttribute : Attribute { }

    public interface IJavaObject : IDisposable
    {
        IntPtr Handle { get; }
    }
}

namespace Java.Interop
{
    public interface IJavaPeerable : IDisposable
    {
    }

    public static class JavaObjectExtensions
    {
        /// <summary>The object as T when it is one (managed objects are their own Java peers here), else null.</summary>
        public static T JavaCast<T>(this Android.Runtime.IJavaObject instance) where T : class, Android.Runtime.IJavaObject => instance as T;
    }
}
