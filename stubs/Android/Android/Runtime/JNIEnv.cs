// Stand-in for the Android platform (Mono.Android): the JNI layer that generated bindings call.
// There is no Java VM here: handles are keys of a table of managed objects, strings and arrays;
// classes, methods and fields get stable ids; static fields keep what is stored in them; calls into
// Java methods do nothing and return the type's default, except on a Java object that the platform itself
// serves (a JavaSide, as the Telo's sub-display): those reach its Call with the arguments the signature names.
using System;
using System.Collections.Concurrent;
using System.Threading;

namespace Android.Runtime
{
    public enum JniHandleOwnership
    {
        DoNotTransfer = 0,
        TransferLocalRef = 1,
    }

    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Explicit)]
    public struct JValue
    {
        [System.Runtime.InteropServices.FieldOffset(0)] bool z;
        [System.Runtime.InteropServices.FieldOffset(0)] sbyte b;
        [System.Runtime.InteropServices.FieldOffset(0)] char c;
        [System.Runtime.InteropServices.FieldOffset(0)] short s;
        [System.Runtime.InteropServices.FieldOffset(0)] int i;
        [System.Runtime.InteropServices.FieldOffset(0)] long j;
        [System.Runtime.InteropServices.FieldOffset(0)] float f;
        [System.Runtime.InteropServices.FieldOffset(0)] double d;
        [System.Runtime.InteropServices.FieldOffset(0)] IntPtr l;

        public JValue(bool value) : this() { z = value; }
        public JValue(sbyte value) : this() { b = value; }
        public JValue(char value) : this() { c = value; }
        public JValue(short value) : this() { s = value; }
        public JValue(int value) : this() { i = value; }
        public JValue(long value) : this() { j = value; }
        public JValue(float value) : this() { f = value; }
        public JValue(double value) : this() { d = value; }
        public JValue(IntPtr value) : this() { l = value; }
        public JValue(IJavaObject value) : this() { l = value == null ? IntPtr.Zero : value.Handle; }

        internal object As(char type) => type switch { 'Z' => z, 'B' => b, 'C' => c, 'S' => s, 'I' => i, 'J' => j, 'F' => f, 'D' => d, _ => JNIEnv.Resolve(l) };
    }

    /// <summary>A Java object that the platform serves (no binding of it in the app): JNI calls on its handle run Call.</summary>
    internal abstract class JavaSide
    {
        internal abstract object Call(string method, object[] args);
    }

    /// <summary>java.util.Set views of managed collections.</summary>
    public static class JavaSet<T>
    {
        public static IntPtr ToLocalJniHandle(System.Collections.Generic.ICollection<T> items) => items == null ? IntPtr.Zero : JNIEnv.NewLocalObject(new System.Collections.Generic.HashSet<T>(items));
    }

    public static class JNINativeWrapper
    {
        public static Delegate CreateDelegate(Delegate dlg) => dlg;
    }

    public static class JNIEnv
    {
        static long _next = 0x1000;
        static readonly ConcurrentDictionary<IntPtr, object> _locals = new ConcurrentDictionary<IntPtr, object>();
        static readonly ConcurrentDictionary<IntPtr, WeakReference<object>> _peers = new ConcurrentDictionary<IntPtr, WeakReference<object>>();
        static readonly ConcurrentDictionary<string, IntPtr> _ids = new ConcurrentDictionary<string, IntPtr>();
        static readonly ConcurrentDictionary<(IntPtr, IntPtr), object> _staticFields = new ConcurrentDictionary<(IntPtr, IntPtr), object>();
        static readonly ConcurrentDictionary<IntPtr, string> _methods = new ConcurrentDictionary<IntPtr, string>();
        static readonly ConcurrentDictionary<IntPtr, JavaSide> _served = new ConcurrentDictionary<IntPtr, JavaSide>();

        internal static IntPtr NewHandle() => new IntPtr(Interlocked.Increment(ref _next));

        static IntPtr Id(string key) => _ids.GetOrAdd(key, _ => NewHandle());

        internal static void RegisterPeer(IntPtr handle, object peer)
        {
            if (handle != IntPtr.Zero)
                _peers[handle] = new WeakReference<object>(peer);
        }

        internal static object Resolve(IntPtr handle)
        {
            if (handle == IntPtr.Zero)
                return null;
            if (_locals.TryGetValue(handle, out var local))
                return local;
            if (_peers.TryGetValue(handle, out var weak) && weak.TryGetTarget(out var peer))
                return peer;
            return null;
        }

        internal static IntPtr NewLocalObject(object value) => NewLocal(value);

        static IntPtr NewLocal(object value)
        {
            if (value == null)
                return IntPtr.Zero;
            var h = NewHandle();
            _locals[h] = value;
            return h;
        }

        public static IntPtr FindClass(string classname) => Id("class:" + classname);

        public static IntPtr FindClass(string classname, ref IntPtr cachedJniClassHandle)
        {
            if (cachedJniClassHandle == IntPtr.Zero)
                cachedJniClassHandle = FindClass(classname);
            return cachedJniClassHandle;
        }

        public static IntPtr GetMethodID(IntPtr kls, string name, string signature)
        {
            var id = Id("method:" + kls + ":" + name + signature);
            _methods.TryAdd(id, name + signature);
            return id;
        }

        /// <summary>The managed peer of a Java object that the platform serves, of the type whose [Register] names its Java
        /// class (as the binding's type map finds it), or null when no loaded assembly binds that class.</summary>
        internal static Java.Lang.Object Serve(JavaSide java, string javaClass)
        {
            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] types;
                try { types = assembly.GetTypes(); }
                catch (System.Reflection.ReflectionTypeLoadException e) { types = e.Types; }
                foreach (var type in types)
                    if (type != null && !type.IsInterface && typeof(Java.Lang.Object).IsAssignableFrom(type) && System.Reflection.CustomAttributeExtensions.GetCustomAttribute<RegisterAttribute>(type, false)?.Name == javaClass)
                    {
                        var handle = NewHandle();
                        _served[handle] = java;
                        return (Java.Lang.Object)Activator.CreateInstance(type, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic, null, new object[] { handle, JniHandleOwnership.DoNotTransfer }, null);
                    }
            }
            return null;
        }

        /// <summary>A call on a served Java object: its arguments read by the method's signature; null on any other object.</summary>
        static unsafe object Call(IntPtr jobject, IntPtr jmethod, JValue* parms)
        {
            if (!_served.TryGetValue(jobject, out var java) || !_methods.TryGetValue(jmethod, out var method))
                return null;
            var args = new System.Collections.Generic.List<object>();
            for (int k = method.IndexOf('(') + 1; method[k] != ')'; k++)
            {
                char type = method[k];
                while (method[k] == '[')
                    k++;
                if (method[k] == 'L')
                    k = method.IndexOf(';', k);
                args.Add(parms[args.Count].As(type));
            }
            return java.Call(method.Substring(0, method.IndexOf('(')), args.ToArray());
        }

        public static IntPtr GetStaticFieldID(IntPtr jclass, string name, string sig) => Id("sfield:" + jclass + ":" + name + sig);

        public static IntPtr GetStaticObjectField(IntPtr jclass, IntPtr jfieldID)
        {
            _staticFields.TryGetValue((jclass, jfieldID), out var value);
            return NewLocal(value);
        }

        public static void SetStaticField(IntPtr jclass, IntPtr jfieldID, IntPtr val) => _staticFields[(jclass, jfieldID)] = Resolve(val);

        public static IntPtr GetObjectClass(IntPtr jobject)
        {
            var o = Resolve(jobject);
            return FindClass(o == null ? "java/lang/Object" : o.GetType().FullName);
        }

        public static string GetClassNameFromInstance(IntPtr jobject) => Resolve(jobject)?.GetType().FullName ?? "null";

        public static bool IsInstanceOf(IntPtr obj, IntPtr clazz) => obj != IntPtr.Zero;

        public static IntPtr NewGlobalRef(IntPtr jobject) => jobject;

        public static void DeleteGlobalRef(IntPtr jobject) { }

        public static void DeleteLocalRef(IntPtr jobject) => _locals.TryRemove(jobject, out _);

        public static IntPtr NewString(string text) => NewLocal(text);

        public static string GetString(IntPtr value, JniHandleOwnership transfer)
        {
            var o = Resolve(value);
            if (transfer == JniHandleOwnership.TransferLocalRef)
                DeleteLocalRef(value);
            return o?.ToString();
        }

        public static IntPtr NewArray<T>(T[] array) => NewLocal(array == null ? null : (T[])array.Clone());

        public static Array GetArray(IntPtr array_ptr, JniHandleOwnership transfer, Type element_type)
        {
            var a = Resolve(array_ptr) as Array;
            if (transfer == JniHandleOwnership.TransferLocalRef)
                DeleteLocalRef(array_ptr);
            return (Array)a?.Clone();
        }

        public static void CopyArray<T>(T[] src, IntPtr dest)
        {
            if (src != null && Resolve(dest) is T[] d)
                Array.Copy(src, d, Math.Min(src.Length, d.Length));
        }

        public static void CopyArray<T>(IntPtr src, T[] dest)
        {
            if (dest != null && Resolve(src) is T[] s)
                Array.Copy(s, dest, Math.Min(s.Length, dest.Length));
        }

        public static IntPtr ToLocalJniHandle(IJavaObject value) => value == null ? IntPtr.Zero : value.Handle;

        public static IntPtr StartCreateInstance(Type type, string jniCtorSignature, params JValue[] constructorParameters) => NewHandle();

        public static unsafe IntPtr StartCreateInstance(Type type, string jniCtorSignature, JValue* constructorParameters) => NewHandle();

        public static IntPtr StartCreateInstance(IntPtr jclass, IntPtr constructorId, params JValue[] constructorParameters) => NewHandle();

        public static unsafe IntPtr StartCreateInstance(IntPtr jclass, IntPtr constructorId, JValue* constructorParameters) => NewHandle();

        public static void FinishCreateInstance(IntPtr instance, string jniCtorSignature, params JValue[] constructorParameters) { }

        public static unsafe void FinishCreateInstance(IntPtr instance, string jniCtorSignature, JValue* constructorParameters) { }

        public static void FinishCreateInstance(IntPtr instance, IntPtr jclass, IntPtr constructorId, params JValue[] constructorParameters) { }

        public static unsafe void FinishCreateInstance(IntPtr instance, IntPtr jclass, IntPtr constructorId, JValue* constructorParameters) { }

        // Calls into Java: a served Java object answers; on any other nothing is there to answer, so they return the default value.
        public static unsafe void CallVoidMethod(IntPtr jobject, IntPtr jmethod) { }
        public static void CallVoidMethod(IntPtr jobject, IntPtr jmethod, params JValue[] parms) { }
        public static unsafe void CallVoidMethod(IntPtr jobject, IntPtr jmethod, JValue* parms) => Call(jobject, jmethod, parms);
        public static unsafe void CallNonvirtualVoidMethod(IntPtr jobject, IntPtr jclass, IntPtr jmethod) { }
        public static unsafe void CallNonvirtualVoidMethod(IntPtr jobject, IntPtr jclass, IntPtr jmethod, JValue* parms) { }
        public static unsafe bool CallBooleanMethod(IntPtr jobject, IntPtr jmethod) => Call(jobject, jmethod, null) is true;
        public static unsafe bool CallBooleanMethod(IntPtr jobject, IntPtr jmethod, JValue* parms) => Call(jobject, jmethod, parms) is true;
        public static unsafe bool CallNonvirtualBooleanMethod(IntPtr jobject, IntPtr jclass, IntPtr jmethod) => false;
        public static unsafe bool CallNonvirtualBooleanMethod(IntPtr jobject, IntPtr jclass, IntPtr jmethod, JValue* parms) => false;
        public static unsafe int CallIntMethod(IntPtr jobject, IntPtr jmethod) => Call(jobject, jmethod, null) is int n ? n : 0;
        public static unsafe int CallIntMethod(IntPtr jobject, IntPtr jmethod, JValue* parms) => Call(jobject, jmethod, parms) is int n ? n : 0;
        public static unsafe int CallNonvirtualIntMethod(IntPtr jobject, IntPtr jclass, IntPtr jmethod) => 0;
        public static unsafe int CallNonvirtualIntMethod(IntPtr jobject, IntPtr jclass, IntPtr jmethod, JValue* parms) => 0;
        public static unsafe long CallLongMethod(IntPtr jobject, IntPtr jmethod) => 0;
        public static unsafe long CallLongMethod(IntPtr jobject, IntPtr jmethod, JValue* parms) => 0;
        public static unsafe IntPtr CallObjectMethod(IntPtr jobject, IntPtr jmethod) => IntPtr.Zero;
        public static unsafe IntPtr CallObjectMethod(IntPtr jobject, IntPtr jmethod, JValue* parms) => IntPtr.Zero;
    }
}

namespace Java.Interop
{
    public static class TypeManager
    {
        static readonly ConcurrentDictionary<string, Converter<string, Type>> _packages = new ConcurrentDictionary<string, Converter<string, Type>>();

        public static void RegisterPackages(string[] packages, Converter<string, Type>[] lookups)
        {
            for (int i = 0; i < packages.Length && i < lookups.Length; i++)
                _packages[packages[i]] = lookups[i];
        }

        public static string LookupTypeMapping(string[] mappings, string javaType)
        {
            if (mappings == null)
                return null;
            foreach (var m in mappings)
            {
                int colon = m.IndexOf(':');
                if (colon > 0 && string.CompareOrdinal(m, 0, javaType, 0, Math.Max(colon, javaType.Length)) == 0 && javaType.Length == colon)
                    return m.Substring(colon + 1);
            }
            return null;
        }
    }
}
