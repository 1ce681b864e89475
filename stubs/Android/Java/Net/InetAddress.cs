// Stand-in for the Android platform (Mono.Android): java.net.InetAddress.
namespace Java.Net
{
    public class InetAddress : Java.Lang.Object
    {
        public InetAddress(string hostAddress) { HostAddress = hostAddress; }
        public string HostAddress { get; }
    }
}
