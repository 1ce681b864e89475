// Stand-in for the Android platform (Mono.Android): more of java.lang (String, CharSequence, Class, Thread,
// Math), java.util (Calendar, TimeZone, iterators, Semaphore) and java.nio.ByteBuffer, as Xamarin binds them.
using System;
using System.Collections;
using System.Collections.Generic;
using Android.Runtime;

namespace Java.Lang
{
    public interface ICharSequence : IJavaObject
    {
        int Length();
        char CharAt(int index);
        string ToString();
    }

    public sealed class String : Object, ICharSequence, IEnumerable<char>
    {
        readonly string _value;

        public String(string value) : base((object)(value ?? "")) { _value = value ?? ""; }

        public int Length() => _value.Length;

        public char CharAt(int index) => _value[index];

        public IEnumerator<char> GetEnumerator() => _value.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => _value.GetEnumerator();

        public override string ToString() => _value;
    }


    public sealed class Class : Object
    {
        readonly Type _type;

        Class(Type type) { _type = type; }

        public static Class FromType(Type type) => new Class(type);

        /// <summary>The Java name as Xamarin makes it for a managed type: the lower-cased namespace and the type name.</summary>
        public string Name => (_type.Namespace ?? "").ToLowerInvariant() + "." + _type.Name;

        public string SimpleName => _type.Name;

        public string CanonicalName => Name;

        public Reflect.Method GetDeclaredMethod(string name, params Class[] parameterTypes) =>
            throw new NoSuchMethodException(name);

        /// <summary>A public method without parameters, by its Java name: "getX" is the bound property X, "name" the method Name.</summary>
        public Reflect.Method GetMethod(string name, params Class[] parameterTypes)
        {
            var property = name.StartsWith("get") && name.Length > 3 ? _type.GetProperty(name.Substring(3)) : null;
            if (property != null && property.GetIndexParameters().Length == 0)
                return new Reflect.Method(o => property.GetValue(o));
            var method = _type.GetMethod(char.ToUpperInvariant(name[0]) + name.Substring(1), Type.EmptyTypes);
            if (method != null)
                return new Reflect.Method(o => method.Invoke(o, null));
            throw new NoSuchMethodException(name);
        }

        public static Class ForName(string className) => throw new ClassNotFoundException(className);

        public override string ToString() => "class " + Name;
    }

    public class NoSuchMethodException : ReflectiveOperationException
    {
        public NoSuchMethodException() { }
        public NoSuchMethodException(string message) : base(message) { }
    }

    public class ClassNotFoundException : ReflectiveOperationException
    {
        public ClassNotFoundException() { }
        public ClassNotFoundException(string message) : base(message) { }
    }

    public class ReflectiveOperationException : Exception
    {
        public ReflectiveOperationException() { }
        public ReflectiveOperationException(string message) : base(message) { }
    }

    public class InterruptedException : Exception
    {
        public InterruptedException() { }
        public InterruptedException(string message) : base(message) { }
    }

    public class SecurityException : RuntimeException
    {
        public SecurityException() { }
        public SecurityException(string message) : base(message) { }
    }

    public class NullPointerException : RuntimeException
    {
        public NullPointerException() { }
        public NullPointerException(string message) : base(message) { }
    }

    public class Thread : Object, IRunnable
    {
        public interface IUncaughtExceptionHandler : IJavaObject
        {
            void UncaughtException(Thread t, Throwable e);
        }

        readonly Action _run;
        System.Threading.Thread _thread;

        public Thread() { }

        public Thread(Action runHandler) { _run = runHandler; }

        public Thread(IRunnable runnable) { _run = runnable.Run; }

        public static IUncaughtExceptionHandler DefaultUncaughtExceptionHandler { get; set; }

        public IUncaughtExceptionHandler UncaughtExceptionHandler { get; set; }

        public string Name { get; set; }

        public bool IsAlive => _thread?.IsAlive ?? false;

        public static Thread CurrentThread() => new Thread { Name = System.Threading.Thread.CurrentThread.Name };

        public static void Sleep(long millis) => System.Threading.Thread.Sleep((int)millis);

        public virtual void Run() => _run?.Invoke();

        public void Start()
        {
            _thread = new System.Threading.Thread(Run) { IsBackground = true, Name = Name };
            _thread.Start();
        }

        public void Interrupt() => _thread?.Interrupt();

        public void Join() => _thread?.Join();
    }

    public static class Math
    {
        public static double ToDegrees(double angrad) => angrad * 180.0 / System.Math.PI;

        public static double ToRadians(double angdeg) => angdeg * System.Math.PI / 180.0;
    }
}

namespace Java.Lang.Reflect
{
    public sealed class Method : Java.Lang.Object
    {
        readonly System.Func<object, object> _call;

        internal Method(System.Func<object, object> call) { _call = call; }

        public Java.Lang.Object Invoke(Java.Lang.Object receiver, params Java.Lang.Object[] args)
        {
            var value = _call?.Invoke(receiver);
            return value as Java.Lang.Object ?? (value is string s ? new Java.Lang.String(s) : value == null ? null : new Java.Lang.Object(value));
        }

        public bool Accessible { get; set; }
    }
}

namespace Java.Lang
{
    public interface IIterable : IJavaObject
    {
        Java.Util.IIterator Iterator();
    }
}

namespace Java.Util
{
    public interface IIterator : IJavaObject
    {
        bool HasNext { get; }
        Java.Lang.Object Next();
        void Remove();
    }

    public class TimeZone : Java.Lang.Object
    {
        readonly System.TimeZoneInfo _zone;

        TimeZone(System.TimeZoneInfo zone) { _zone = zone; }

        public static TimeZone Default => new TimeZone(System.TimeZoneInfo.Local);

        public string ID => _zone.Id;

        public int RawOffset => (int)_zone.BaseUtcOffset.TotalMilliseconds;

        public int GetOffset(long date) => (int)_zone.GetUtcOffset(DateTimeOffset.FromUnixTimeMilliseconds(date)).TotalMilliseconds;
    }

    public enum CalendarField
    {
        Era = 0,
        Year = 1,
        Month = 2,
        WeekOfYear = 3,
        DayOfMonth = 5,
        Date = 5,
        DayOfYear = 6,
        DayOfWeek = 7,
        AmPm = 9,
        Hour = 10,
        HourOfDay = 11,
        Minute = 12,
        Second = 13,
        Millisecond = 14,
    }

    /// <summary>A point in time in a time zone; fields are read and moved as java.util.Calendar does.</summary>
    public class Calendar : Java.Lang.Object
    {
        public const int Year = 1, Month = 2, Date = 5, DayOfMonth = 5, DayOfYear = 6, DayOfWeek = 7, Hour = 10, HourOfDay = 11, Minute = 12, Second = 13, Millisecond = 14;

        readonly System.TimeZoneInfo _zone;
        DateTimeOffset _time;

        Calendar(System.TimeZoneInfo zone)
        {
            _zone = zone;
            _time = System.TimeZoneInfo.ConvertTime(DateTimeOffset.UtcNow, zone);
        }

        public static Calendar Instance => new Calendar(System.TimeZoneInfo.Local);

        public static Calendar GetInstance(TimeZone zone) => new Calendar(System.TimeZoneInfo.Local);

        public long TimeInMillis
        {
            get => _time.ToUnixTimeMilliseconds();
            set => _time = System.TimeZoneInfo.ConvertTime(DateTimeOffset.FromUnixTimeMilliseconds(value), _zone);
        }

        public Date Time
        {
            get => new Date(TimeInMillis);
            set => TimeInMillis = value.Time;
        }

        public int Get(int field) => Get((CalendarField)field);

        public int Get(CalendarField field)
        {
            switch (field)
            {
                case CalendarField.Year: return _time.Year;
                case CalendarField.Month: return _time.Month - 1;
                case CalendarField.DayOfMonth: return _time.Day;
                case CalendarField.DayOfYear: return _time.DayOfYear;
                case CalendarField.DayOfWeek: return (int)_time.DayOfWeek + 1;
                case CalendarField.Hour: return _time.Hour % 12;
                case CalendarField.HourOfDay: return _time.Hour;
                case CalendarField.Minute: return _time.Minute;
                case CalendarField.Second: return _time.Second;
                case CalendarField.Millisecond: return _time.Millisecond;
                default: return 0;
            }
        }

        public void Add(CalendarField field, int amount)
        {
            switch (field)
            {
                case CalendarField.Year: _time = _time.AddYears(amount); break;
                case CalendarField.Month: _time = _time.AddMonths(amount); break;
                case CalendarField.DayOfMonth:
                case CalendarField.DayOfYear:
                case CalendarField.DayOfWeek: _time = _time.AddDays(amount); break;
                case CalendarField.Hour:
                case CalendarField.HourOfDay: _time = _time.AddHours(amount); break;
                case CalendarField.Minute: _time = _time.AddMinutes(amount); break;
                case CalendarField.Second: _time = _time.AddSeconds(amount); break;
                case CalendarField.Millisecond: _time = _time.AddMilliseconds(amount); break;
            }
        }

        public void Add(int field, int amount) => Add((CalendarField)field, amount);

        public void Set(CalendarField field, int value) => Add(field, value - Get(field));

        public void Set(int field, int value) => Set((CalendarField)field, value);
    }

    public class Date : Java.Lang.Object
    {
        public Date() : this(DateTimeOffset.UtcNow.ToUnixTimeMilliseconds()) { }
        public Date(long date) { Time = date; }
        public long Time { get; set; }
    }
}

namespace Java.Util.Concurrent
{
    public enum TimeUnit
    {
        Nanoseconds, Microseconds, Milliseconds, Seconds, Minutes, Hours, Days,
    }

    /// <summary>java.util.concurrent.Semaphore over a .NET SemaphoreSlim.</summary>
    public class Semaphore : Java.Lang.Object
    {
        readonly System.Threading.SemaphoreSlim _s;

        public Semaphore(int permits) { _s = new System.Threading.SemaphoreSlim(permits); }

        public void Acquire() => _s.Wait();

        public bool TryAcquire() => _s.Wait(0);

        public bool TryAcquire(long timeout, TimeUnit unit)
        {
            long ms = unit == TimeUnit.Seconds ? timeout * 1000 : unit == TimeUnit.Minutes ? timeout * 60000 : unit == TimeUnit.Microseconds || unit == TimeUnit.Nanoseconds ? 0 : timeout;
            return _s.Wait(TimeSpan.FromMilliseconds(ms));
        }

        public void Release() => _s.Release();

        public int AvailablePermits() => _s.CurrentCount;
    }
}

namespace Java.Nio
{
    /// <summary>A byte buffer over an array, with position, limit and capacity.</summary>
    public class ByteBuffer : Java.Lang.Object
    {
        readonly byte[] _data;

        ByteBuffer(byte[] data)
        {
            _data = data;
            Limit_ = data.Length;
        }

        int Limit_;

        public static ByteBuffer Allocate(int capacity) => new ByteBuffer(new byte[capacity]);

        public static ByteBuffer AllocateDirect(int capacity) => Allocate(capacity);

        public static ByteBuffer Wrap(byte[] array) => new ByteBuffer(array);

        public int Position() => Pos;

        internal int Pos;

        public ByteBuffer Position(int newPosition)
        {
            Pos = newPosition;
            return this;
        }

        public int Limit() => Limit_;

        public ByteBuffer Limit(int newLimit)
        {
            Limit_ = newLimit;
            return this;
        }

        public int Capacity() => _data.Length;

        public int Remaining() => Limit_ - Pos;

        public bool HasRemaining => Pos < Limit_;

        public ByteBuffer Clear()
        {
            Pos = 0;
            Limit_ = _data.Length;
            return this;
        }

        public ByteBuffer Flip()
        {
            Limit_ = Pos;
            Pos = 0;
            return this;
        }

        public ByteBuffer Rewind()
        {
            Pos = 0;
            return this;
        }

        public ByteBuffer Put(byte[] src) => Put(src, 0, src.Length);

        public ByteBuffer Put(byte[] src, int offset, int length)
        {
            Array.Copy(src, offset, _data, Pos, length);
            Pos += length;
            return this;
        }

        public ByteBuffer Get(byte[] dst) => Get(dst, 0, dst.Length);

        public ByteBuffer Get(byte[] dst, int offset, int length)
        {
            Array.Copy(_data, Pos, dst, offset, length);
            Pos += length;
            return this;
        }

        public byte[] ToArray() => (byte[])_data.Clone();
    }
}

namespace Android.Runtime
{
    public static class CharSequence
    {
        public static Java.Lang.ICharSequence[] ArrayFromStringArray(string[] val) => val == null ? null : System.Array.ConvertAll(val, s => (Java.Lang.ICharSequence)(s == null ? null : new Java.Lang.String(s)));

        public static string[] ArrayToStringArray(Java.Lang.ICharSequence[] val) => val == null ? null : System.Array.ConvertAll(val, s => s?.ToString());
    }
}
