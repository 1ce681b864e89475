// Stand-in for the Android platform (Mono.Android): android.net. The stand-in device is on one network,
// reported as Wi-Fi (the host's own network is what the app really uses).
using System;
using System.Collections.Generic;
using Android.OS;

namespace Android.Net
{
    public enum ConnectivityType
    {
        Mobile = 0,
        Wifi = 1,
        Vpn = 17,
    }

    public enum TransportType
    {
        Cellular = 0,
        Wifi = 1,
        Bluetooth = 2,
        Ethernet = 3,
        Vpn = 4,
    }

    public class Uri : Java.Lang.Object, IParcelable
    {
        readonly System.Uri _uri;
        readonly string _text;

        Uri(string text)
        {
            _text = text;
            System.Uri.TryCreate(text, UriKind.Absolute, out _uri);
        }

        public static Uri Parse(string uriString) => new Uri(uriString);

        public static Uri FromFile(Java.IO.File file) => new Uri("file://" + file.AbsolutePath);

        public string Scheme => _uri?.Scheme;

        public string Authority => _uri == null || string.IsNullOrEmpty(_uri.Authority) ? null : _uri.Authority;

        public string Path => _uri == null ? _text : System.Uri.UnescapeDataString(_uri.AbsolutePath);


        public string LastPathSegment
        {
            get
            {
                var p = Path?.TrimEnd('/');
                return string.IsNullOrEmpty(p) ? null : p.Substring(p.LastIndexOf('/') + 1);
            }
        }

        public override string ToString() => _text;
    }

    public sealed class Network : Java.Lang.Object
    {
    }

    public sealed class NetworkInfo : Java.Lang.Object, IParcelable
    {
        public NetworkInfo(ConnectivityType type, bool connected) { Type = type; IsConnected = connected; }
        public ConnectivityType Type { get; }
        public bool IsConnected { get; }
    }

    public sealed class NetworkCapabilities : Java.Lang.Object
    {
        readonly TransportType _transport;
        internal NetworkCapabilities(TransportType transport) { _transport = transport; }
        public bool HasTransport(TransportType transportType) => transportType == _transport;
    }

    public sealed class LinkProperties : Java.Lang.Object
    {
        /// <summary>The stand-in network names no DNS servers.</summary>
        public IList<Java.Net.InetAddress> DnsServers { get; } = new List<Java.Net.InetAddress>();
    }

    public class ConnectivityManager : Java.Lang.Object
    {

        readonly Network _network = new Network();

        public Network ActiveNetwork => _network;

        public NetworkInfo ActiveNetworkInfo => new NetworkInfo(ConnectivityType.Wifi, true);

        public NetworkCapabilities GetNetworkCapabilities(Network network) => network == null ? null : new NetworkCapabilities(TransportType.Wifi);

        public LinkProperties GetLinkProperties(Network network) => network == null ? null : new LinkProperties();
    }
}

namespace Android.Net.Wifi
{
    public sealed class WifiInfo : Java.Lang.Object
    {
        public int Rssi => -50;
    }

    public class WifiManager : Java.Lang.Object
    {
        public const string ExtraWifiInfo = "wifiInfo";
        public const string ExtraNetworkInfo = "networkInfo";

        public WifiInfo ConnectionInfo => new WifiInfo();

    }
}

