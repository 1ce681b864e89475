// Stand-in for the Android platform (Mono.Android): binders and parcels, in one process. Transact calls the
// binder's OnTransact directly; a Parcel is an ordered list of the values written to it.
using System;
using System.Collections.Generic;
using Android.Runtime;

namespace Android.OS
{
    [Flags]
    public enum TransactionFlags
    {
        None = 0,
        Oneway = 1,
    }

    public interface IBinder : IJavaObject
    {
        IInterface QueryLocalInterface(string descriptor);
        bool Transact(int code, Parcel data, Parcel reply, [GeneratedEnum] TransactionFlags flags);
        bool IsBinderAlive { get; }
    }

    public interface IInterface : IJavaObject
    {
        IBinder AsBinder();
    }

    public class Binder : Java.Lang.Object, IBinder
    {
        public const int InterfaceTransaction = 1598968902;
        public const int FirstCallTransaction = 1;
        public const int LastCallTransaction = 16777215;

        IInterface _owner;
        string _descriptor;

        public Binder() { }

        public void AttachInterface(IInterface owner, string descriptor)
        {
            _owner = owner;
            _descriptor = descriptor;
        }

        public IInterface QueryLocalInterface(string descriptor) => descriptor == _descriptor ? _owner : null;

        public bool IsBinderAlive => true;

        public bool Transact(int code, Parcel data, Parcel reply, [GeneratedEnum] TransactionFlags flags)
        {
            data?.Rewind();
            bool r = OnTransact(code, data, reply, flags);
            reply?.Rewind();
            return r;
        }

        protected virtual bool OnTransact(int code, Parcel data, Parcel reply, [GeneratedEnum] TransactionFlags flags) => false;

        public static int CallingUid => 10000;

        public static int CallingPid => Process.MyPid();
    }

    public sealed class Parcel : Java.Lang.Object
    {
        readonly List<object> _values = new List<object>();
        int _read;

        Parcel() { }

        public static Parcel Obtain() => new Parcel();

        public void Recycle()
        {
            _values.Clear();
            _read = 0;
        }

        internal void Rewind() => _read = 0;

        object Next() => _read < _values.Count ? _values[_read++] : null;

        public void WriteInterfaceToken(string interfaceName) => _values.Add(interfaceName);

        public void EnforceInterface(string interfaceName)
        {
            if (!Equals(Next(), interfaceName))
                throw new Java.Lang.SecurityException("Binder invocation to an incorrect interface");
        }

        public void WriteInt(int val) => _values.Add(val);

        public int ReadInt() => Next() is int i ? i : 0;

        public void WriteLong(long val) => _values.Add(val);

        public long ReadLong() => Next() is long l ? l : 0;

        public void WriteString(string val) => _values.Add(val);

        public string ReadString() => Next() as string;

        public void WriteStrongBinder(IBinder val) => _values.Add(val);

        public IBinder ReadStrongBinder() => Next() as IBinder;

        public void WriteNoException() => _values.Add(0);

        public void ReadException() => Next();

        public int DataSize() => _values.Count;
    }

    public static class Process
    {
        public static int MyPid() => System.Environment.ProcessId;

        public static int MyUid() => 10000;

        public static void KillProcess(int pid)
        {
            AndroidHost.Device.Show("Process.killProcess(" + pid + ")");
            if (pid == MyPid())
                System.Environment.Exit(0);
        }

        public static void SetThreadPriority(ThreadPriority priority) { }
    }

    public enum ThreadPriority
    {
        Default = 0,
        Background = 10,
        Audio = -16,
        UrgentAudio = -19,
        Display = -4,
        Foreground = -2,
        UrgentDisplay = -8,
    }
}
