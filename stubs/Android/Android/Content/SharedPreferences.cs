// Stand-in for the Android platform (Mono.Android): shared preferences, one per name, kept as Android keeps them:
// a file data/shared_prefs/NAME.xml under AndroidHost.Device.Root, read at first use and written at each commit,
// so a second start on the same storage root sees them.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;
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
        readonly string _file;

        SharedPreferences(string file)
        {
            _file = file;
            if (!File.Exists(file))
                return;
            foreach (var e in XDocument.Load(file).Root.Elements())
            {
                var key = (string)e.Attribute("name");
                var value = (string)e.Attribute("value");
                _values[key] = e.Name.LocalName switch
                {
                    "int" => int.Parse(value, CultureInfo.InvariantCulture),
                    "long" => long.Parse(value, CultureInfo.InvariantCulture),
                    "float" => float.Parse(value, CultureInfo.InvariantCulture),
                    "boolean" => bool.Parse(value),
                    "set" => e.Elements().Select(x => x.Value).ToList(),
                    _ => e.Value,
                };
            }
        }

        static string FileOf(string name) => Path.Combine(AndroidHost.Device.Dir("data", "shared_prefs"), (name ?? "") + ".xml");

        internal static SharedPreferences Get(string name)
        {
            lock (_byName)
            {
                if (!_byName.TryGetValue(name ?? "", out var p))
                    _byName[name ?? ""] = p = new SharedPreferences(FileOf(name));
                return p;
            }
        }

        internal static bool Delete(string name)
        {
            lock (_byName)
            {
                File.Delete(FileOf(name));
                return _byName.Remove(name ?? "");
            }
        }

        // Written as Android writes it: <map> with one element a value, named by its type.
        void Save()
        {
            var map = new XElement("map");
            foreach (var kv in _values)
            {
                var name = new XAttribute("name", kv.Key);
                map.Add(kv.Value switch
                {
                    string s => new XElement("string", name, s),
                    int i => new XElement("int", name, new XAttribute("value", i.ToString(CultureInfo.InvariantCulture))),
                    long l => new XElement("long", name, new XAttribute("value", l.ToString(CultureInfo.InvariantCulture))),
                    float f => new XElement("float", name, new XAttribute("value", f.ToString("R", CultureInfo.InvariantCulture))),
                    bool b => new XElement("boolean", name, new XAttribute("value", b ? "true" : "false")),
                    _ => new XElement("set", name, ((IEnumerable<string>)kv.Value).Select(x => new XElement("string", x))),
                });
            }
            // Written beside and moved in place, so that a reader never sees half a file.
            var part = _file + "." + Environment.ProcessId + ".tmp";
            new XDocument(map).Save(part);
            File.Move(part, _file, true);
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
                    _prefs.Save();
                }
                return true;
            }

            public void Apply() => Commit();
        }
    }
}
