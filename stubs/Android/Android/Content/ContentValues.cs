// Stand-in for the Android platform (Mono.Android): android.content.ContentValues (a row's column values) and
// IntentSender (only its exception is used).
using System.Collections.Generic;

namespace Android.Content
{
    public sealed class ContentValues : Java.Lang.Object
    {
        readonly Dictionary<string, object> _values = new Dictionary<string, object>();

        public ContentValues() { }

        public void Put(string key, string value) => _values[key] = value;
        public void Put(string key, int value) => _values[key] = value;
        public void Put(string key, long value) => _values[key] = value;
        public void Put(string key, bool value) => _values[key] = value;
        public void Put(string key, double value) => _values[key] = value;
        public void Put(string key, float value) => _values[key] = value;
        public void Put(string key, byte[] value) => _values[key] = value;

        public string GetAsString(string key) => _values.TryGetValue(key, out var v) ? System.Convert.ToString(v, System.Globalization.CultureInfo.InvariantCulture) : null;

        public bool ContainsKey(string key) => _values.ContainsKey(key);

        public int Size() => _values.Count;
    }

    public class IntentSender : Java.Lang.Object
    {
        public class SendIntentException : Android.Util.AndroidException
        {
            public SendIntentException() { }
            public SendIntentException(string message) : base(message) { }
        }
    }
}
