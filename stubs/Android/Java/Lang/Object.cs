// Stand-in for the Android platform (Mono.Android): java.lang.Object, the base of every bound Java type.
// Each instance gets a handle in the JNI stand-in's table, so bindings can pass it around and find it again.
using System;
using Android.Runtime;

namespace Java.Lang
{
    [Register("java/lang/Object", DoNotGenerateAcw = true)]
    public class Object : IJavaObject, Java.Interop.IJavaPeerable, IDisposable
    {
        IntPtr _handle;
        // A boxed .NET value (string, int, ...) when this object wraps one, as Java.Lang.String/Integer do.
        internal object BoxedValue;

        public Object()
        {
            SetHandle(JNIEnv.NewHandle(), JniHandleOwnership.DoNotTransfer);
        }

        public Object(IntPtr handle, JniHandleOwnership transfer)
        {
            if (handle != IntPtr.Zero)
                SetHandle(handle, transfer);
        }

        internal Object(object boxed) : this()
        {
            BoxedValue = boxed;
        }

        public IntPtr Handle => _handle;

        protected void SetHandle(IntPtr value, JniHandleOwnership transfer)
        {
            _handle = value;
            JNIEnv.RegisterPeer(value, this);
        }

        protected virtual IntPtr ThresholdClass => JNIEnv.FindClass("java/lang/Object");

        protected virtual Type ThresholdType => typeof(Object);

        public static T GetObject<T>(IntPtr handle, JniHandleOwnership transfer) where T : class
        {
            var o = JNIEnv.Resolve(handle);
            if (transfer == JniHandleOwnership.TransferLocalRef)
                JNIEnv.DeleteLocalRef(handle);
            if (o is T t)
                return t;
            if (o != null && typeof(T) == typeof(Object))
                return new Object(o) as T;
            return null;
        }

        public static T GetObject<T>(IntPtr jnienv, IntPtr handle, JniHandleOwnership transfer) where T : class => GetObject<T>(handle, transfer);

        public T JavaCast<T>() where T : class => this as T;

        public Class Class => Class.FromType(GetType());


        public override string ToString() => BoxedValue != null ? Convert.ToString(BoxedValue, System.Globalization.CultureInfo.InvariantCulture) : GetType().FullName + "@" + GetHashCode().ToString("x");

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing) { }

        public static implicit operator Object(string value) => value == null ? null : new Object(value);
        public static implicit operator Object(int value) => new Object(value);
        public static implicit operator Object(long value) => new Object(value);
        public static implicit operator Object(bool value) => new Object(value);
        public static implicit operator Object(float value) => new Object(value);
        public static implicit operator Object(double value) => new Object(value);
        public static implicit operator Object(byte[] value) => value == null ? null : new Object(value);

        public static explicit operator string(Object value) => value?.ToString();
        public static explicit operator int(Object value) => Convert.ToInt32(value.BoxedValue);
        public static explicit operator long(Object value) => Convert.ToInt64(value.BoxedValue);
        public static explicit operator bool(Object value) => Convert.ToBoolean(value.BoxedValue);
        public static explicit operator float(Object value) => Convert.ToSingle(value.BoxedValue);
        public static explicit operator double(Object value) => Convert.ToDouble(value.BoxedValue);
        public static explicit operator byte[](Object value) => value?.BoxedValue as byte[];
        public static explicit operator Object[](Object value) => value?.BoxedValue as Object[];
    }
}
