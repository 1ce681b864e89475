// Stand-in for the Android platform (Mono.Android): shared preferences, kept in memory per name for the process.
using System;
using System.Collections.Generic;
using Android.Runtime;

namespace Android.Content
{
    public interface ISharedPreferences : IJavaObject
    {
        IDictionary<string, object> All { get; }
        bool Contains(string key);
        string GetString(string key, string defValue);
        int GetInt(string key, int defValue);
        long GetLong(string key, long defValue);
        float GetFloat(string key, float defValue);
        bool GetBoolean(string key, bool defValue);
        ICollection<string> GetStringSet(string key, ICollection<string> defValues);
        ISharedPreferencesEditor Edit();
    }

    public interface ISharedPreferencesEditor : IJavaObject
    {
        ISharedPreferencesEditor PutString(string key, string value);
        ISharedPreferencesEditor PutInt(string key, int value);
        ISharedPreferencesEditor PutLong(string key, long value);
        ISharedPreferencesEditor PutFloat(string key, float value);
        ISharedPreferencesEditor PutBoolean(string key, bool value);
        ISharedPreferencesEditor PutStringSet(string key, ICollection<string> values);
        ISharedPreferencesEditor Remove(string key);
        ISharedPreferencesEditor Clear();
        bool Commit();
        void Apply();
    }

    internal sealed class SharedPreferences : Java.Lang.Object, ISharedPreferences
    {
        static readonly Dictionary<string, SharedPreferences> _byName = new Dictionary<string, SharedPreferences>();
        readonly Dictionary<string, object> _values = new Dictionary<string, object>();

        internal static SharedPreferences Get(string name)
        {
            lock (_byName)
            {
                if (!_byName.TryGetValue(name ?? "", out var p))
                    _byName[name ?? ""] = p = new SharedPreferences();
                return p;
            }
        }

        internal static bool Delete(string name)
        {
            lock (_byName)
                return _byName.Remove(name ?? "");
        }

        public IDictionary<string, object> All
        {
            get { lock (_values) return new Dictionary<string, object>(_values); }
        }

        public bool Contains(string key)
        {
            lock (_values) return _values.ContainsKey(key);
        }

        T Read<T>(string key, T defValue)
        {
            lock (_values)
            {
                if (!_values.TryGetValue(key, out var v))
                    return defValue;
                if (v is T t)
                    return t;
                throw new InvalidCastException(v?.GetType().Name + " cannot be cast to " + typeof(T).Name);
            }
        }

        public string GetString(string key, string defValue) => Read(key, defValue);
        public int GetInt(string key, int defValue) => Read(key, defValue);
        public long GetLong(string key, long defValue) => Read(key, defValue);
        public float GetFloat(string key, float defValue) => Read(key, defValue);
        public bool GetBoolean(string key, bool defValue) => Read(key, defValue);
        public ICollection<string> GetStringSet(string key, ICollection<string> defValues) => Read(key, defValues);

        public ISharedPreferencesEditor Edit() => new Editor(this);

        sealed class Editor : Java.Lang.Object, ISharedPreferencesEditor
        {
            readonly SharedPreferences _prefs;
            readonly Dictionary<string, object> _changes = new Dictionary<string, object>();
            readonly List<string> _removed = new List<string>();
            bool _clear;

            public Editor(SharedPreferences prefs) { _prefs = prefs; }

            ISharedPreferencesEditor Put(string key, object value)
            {
                _changes[key] = value;
                return this;
            }

            public ISharedPreferencesEditor PutString(string key, string value) => value == null ? Remove(key) : Put(key, value);
            public ISharedPreferencesEditor PutInt(string key, int value) => Put(key, value);
            public ISharedPreferencesEditor PutLong(string key, long value) => Put(key, value);
            public ISharedPreferencesEditor PutFloat(string key, float value) => Put(key, value);
            public ISharedPreferencesEditor PutBoolean(string key, bool value) => Put(key, value);
            public ISharedPreferencesEditor PutStringSet(string key, ICollection<string> values) => values == null ? Remove(key) : Put(key, new List<string>(values));

            public ISharedPreferencesEditor Remove(string key)
            {
                _changes.Remove(key);
                _removed.Add(key);
                return this;
            }

            public ISharedPreferencesEditor Clear()
            {
                _clear = true;
                return this;
            }

            public bool Commit()
            {
                lock (_prefs._values)
                {
                    if (_clear)
                        _prefs._values.Clear();
                    foreach (var k in _removed)
                        _prefs._values.Remove(k);
                    foreach (var kv in _changes)
                        _prefs._values[kv.Key] = kv.Value;
                }
                return true;
            }

            public void Apply() => Commit();
        }
    }
}
