// Stand-in for the Android platform (Mono.Android): android.util.AndroidException.
namespace Android.Util
{
    public class AndroidException : Java.Lang.Exception
    {
        public AndroidException() { }
        public AndroidException(string message) : base(message) { }
    }
}
