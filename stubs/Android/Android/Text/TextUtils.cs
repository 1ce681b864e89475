// Stand-in for the Android platform (Mono.Android): android.text.TextUtils.
namespace Android.Text
{
    public static class TextUtils
    {
        public static bool Equals(string a, string b) => a == b;

        public static bool IsEmpty(string str) => string.IsNullOrEmpty(str);
    }
}
