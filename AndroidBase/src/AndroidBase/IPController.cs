/*
 * Works out the device's active connection type, a DNS server address and the local IP family,
 * then uses them to turn a server address or host name into a string the caller can connect to.
 * GetAddress drives the flow: it calls GetMyIp, which calls CurrentInterfaceType and GetDnsAddres,
 * and stores the result in the shared AppData.IpInfo. It then either returns the input as is,
 * resolves it through DoGetHostEntry, or builds an IPv6 string from an IPv4 address with IpToHex.
 * On API level 23 and above the ConnectivityManager network and link-property APIs are used; below
 * it, the older ActiveNetworkInfo and System.Net interface enumeration are used instead.
 * Diagnostics are sent through EventManager.AddLog.
 */
using System;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using Android.OS;

namespace AndroidBase
{
    public class IpController
    {
        #region Singleton
        /// <summary>
        /// Created on the first read of Instance and reused afterwards, since the field is static.
        /// </summary>
        private static IpController _instance;

        public static IpController Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new IpController();
                }

                return _instance;
            }
        }

        #endregion
        /// <summary>
        /// The null-conditional invoke means the message is simply dropped when no handler is
        /// attached to EventManager.AddLog.
        /// </summary>
        void AddLog(string message, LogsState log)
        {
            EventManager.AddLog?.Invoke(message, log);
        }

        /// <summary>
        /// Reads only the Android SDK level: true for API 23 (Marshmallow) and higher, which
        /// selects the newer ConnectivityManager paths throughout the class.
        /// </summary>
        protected bool AndroidMarshmallowHeightOrIOS
        {
            get
            {
                return (int)Build.VERSION.SdkInt >= 23;
            }
        }

        /// <summary>
        /// Returns the first DNS server for the given connection type. From API 23 it delegates to
        /// the active network's link properties. Earlier levels scan interfaces, pairing Wifi with
        /// Wireless80211, Mobile with Ethernet and Bluetooth with Tunnel, and take the first DNS
        /// address of the first matching interface that has one. If nothing matches, any interface
        /// with a DNS address is used. Loopback is returned when no interfaces exist, and null when
        /// none reports a DNS address.
        /// </summary>
        public IPAddress GetDnsAddres(ConnectionInterface currentConnectivityType, Android.Content.Context context)
        {
            IPAddress dnsAdr = null;

            if ((AndroidMarshmallowHeightOrIOS))
            {
                dnsAdr = GetDnsAddressMarshmallowHeightOrIOS(currentConnectivityType, context);
            }
            else
            {
                TryCatchMethod.ActionTryCatch(() =>
                {
                    var networkInterfaces = NetworkInterface.GetAllNetworkInterfaces();
                    if (networkInterfaces == null
                        || networkInterfaces.Length < 1)
                    {
                        string message1 = "No network interfaces found";
                        AddLog(message1, LogsState.Debug);
                        // Loopback stands in for a DNS server so the result is non-null; GetMyIp
                        // then still builds connection info instead of reusing the old one.
                        dnsAdr = IPAddress.Parse("127.0.0.1");
                        return;
                    }
                    IPAddress ipAdr = null;
                    // Interface enumeration order decides which match wins, and the first hit
                    // returns out of the lambda, which skips the fallback loop below.
                    foreach (var networkInterface in networkInterfaces)
                    {
                        if (currentConnectivityType == ConnectionInterface.Wifi &&
                            networkInterface.NetworkInterfaceType == NetworkInterfaceType.Wireless80211)
                        {
                            var networkInterfaceIpProperties = networkInterface.GetIPProperties();
                            if (networkInterfaceIpProperties.DnsAddresses == null
                                || networkInterfaceIpProperties.DnsAddresses.Count <= 0)
                            {
                                continue;
                            }

                            var suffix = networkInterfaceIpProperties.DnsSuffix;
                            ipAdr = networkInterfaceIpProperties.DnsAddresses[0];
                            var list = networkInterfaceIpProperties.DnsAddresses;
                            dnsAdr = ipAdr;
                            return;
                        }
                        else if (currentConnectivityType == ConnectionInterface.Mobile &&
                                 networkInterface.NetworkInterfaceType == NetworkInterfaceType.Ethernet)
                        {
                            var networkInterfaceIpProperties = networkInterface.GetIPProperties();

                            if (networkInterfaceIpProperties.DnsAddresses.Count <= 0)
                            {
                                continue;
                            }

                            var suffix = networkInterfaceIpProperties.DnsSuffix;
                            var list = networkInterfaceIpProperties.DnsAddresses;
                            ipAdr = networkInterfaceIpProperties.DnsAddresses[0];

                            dnsAdr = ipAdr;
                            return;
                        }
                        else if (currentConnectivityType == ConnectionInterface.Bluetooth &&
                                 networkInterface.NetworkInterfaceType == NetworkInterfaceType.Tunnel)
                        {
                            var networkInterfaceIpProperties = networkInterface.GetIPProperties();

                            if (networkInterfaceIpProperties.DnsAddresses.Count <= 0)
                            {
                                continue;
                            }

                            var suffix = networkInterfaceIpProperties.DnsSuffix;
                            var list = networkInterfaceIpProperties.DnsAddresses;
                            ipAdr = networkInterfaceIpProperties.DnsAddresses[0];

                            dnsAdr = ipAdr;
                            return;
                        }
                    }
                    // Fallback pass: connection types the first pass never pairs, such as Ethernet
                    // or VPN, always end here and take the first interface of any type that
                    // reports a DNS address.
                    foreach (var networkInterface in networkInterfaces)
                    {
                        var networkInterfaceIpProperties = networkInterface.GetIPProperties();
                        if (networkInterfaceIpProperties.DnsAddresses == null
                            || networkInterfaceIpProperties.DnsAddresses.Count <= 0)
                        {
                            continue;
                        }

                        var suffix = networkInterfaceIpProperties.DnsSuffix;
                        dnsAdr = networkInterfaceIpProperties.DnsAddresses[0];
                        return;
                    }
                    // Reached only when no interface had a DNS address; ipAdr is only set on
                    // branches that return, so dnsAdr ends null here.
                    dnsAdr = ipAdr;
                });
            }
            return dnsAdr;
        }

        /// <summary>
        /// Parses the HostAddress of the first DNS server in the active network's link properties.
        /// A missing or empty server list gives loopback. Any exception logs the stack trace and
        /// returns null, which GetMyIp reads as "keep the previous AppData.IpInfo".
        /// </summary>
        protected IPAddress GetDnsAddressMarshmallowHeightOrIOS(
            ConnectionInterface currentConnectivityType,
            Android.Content.Context appContext)
        {
            try
            {
                var connectivityManager = (Android.Net.ConnectivityManager)appContext.GetSystemService(Android.Content.Context.ConnectivityService);

                var activeNetwork = connectivityManager.ActiveNetwork;


                var linkProp = connectivityManager.GetLinkProperties(activeNetwork);
                if (linkProp == null
                    || linkProp.DnsServers == null
                    || linkProp.DnsServers.Count < 1)
                {
                    string message1 = "No network interfaces found";
                    AddLog(message1, LogsState.Debug);
                    return IPAddress.Parse("127.0.0.1");
                }
                return IPAddress.Parse(linkProp.DnsServers[0].HostAddress);
            }
            catch (Exception e)
            {
                AddLog(e.StackTrace, LogsState.Debug);
                return null;
            }
        }

        /// <summary>
        /// Maps the active network to a ConnectionInterface. From API 23 the network's transports
        /// are tested in a fixed priority (cellular, Wi-Fi, Ethernet, Bluetooth, VPN) and the first
        /// present wins, so a network reporting both Wi-Fi and VPN transports comes back as Wifi.
        /// Below API 23 the legacy ActiveNetworkInfo type is used, and only Mobile, Wifi and Vpn
        /// are recognized. Any exception is swallowed and Disconnect is returned.
        /// </summary>
        public ConnectionInterface CurrentInterfaceType(Android.Content.Context appContext)
        {
            ConnectionInterface connectivityType = ConnectionInterface.Disconnect;
            try
            {
                var connectivityManager = (Android.Net.ConnectivityManager)appContext.GetSystemService(Android.Content.Context.ConnectivityService);
                if ((int)Build.VERSION.SdkInt >= (int)BuildVersionCodes.M)
                {
                    var activeNetwork = connectivityManager.ActiveNetwork;
                    var netInfo = connectivityManager.GetNetworkCapabilities(activeNetwork);
                    // Null capabilities, or a network with none of the listed transports, leave
                    // the Disconnect default.
                    if (netInfo != null)
                    {
                        if (netInfo.HasTransport(Android.Net.TransportType.Cellular))
                        {
                            connectivityType = ConnectionInterface.Mobile;
                            return connectivityType;
                        }
                        if (netInfo.HasTransport(Android.Net.TransportType.Wifi))
                        {
                            connectivityType = ConnectionInterface.Wifi;
                            return connectivityType;
                        }
                        if (netInfo.HasTransport(Android.Net.TransportType.Ethernet))
                        {
                            connectivityType = ConnectionInterface.Ethernet;
                            return connectivityType;
                        }
                        if (netInfo.HasTransport(Android.Net.TransportType.Bluetooth))
                        {
                            connectivityType = ConnectionInterface.Bluetooth;
                            return connectivityType;
                        }
                        if (netInfo.HasTransport(Android.Net.TransportType.Vpn))
                        {
                            connectivityType = ConnectionInterface.VPN;
                            return connectivityType;
                        }
                    }
                }
                else
                {
                    // Legacy path: a network that is present but not connected also stays
                    // Disconnect.
                    var netInfo = connectivityManager.ActiveNetworkInfo;
                    if (netInfo != null && netInfo.IsConnected)
                    {
                        if (netInfo.Type == Android.Net.ConnectivityType.Mobile)
                        {
                            connectivityType = ConnectionInterface.Mobile;
                        }
                        else if (netInfo.Type == Android.Net.ConnectivityType.Wifi)
                        {
                            connectivityType = ConnectionInterface.Wifi;
                        }
                        else if (netInfo.Type == Android.Net.ConnectivityType.Vpn)
                        {
                            connectivityType = ConnectionInterface.VPN;

                        }
                        else
                        {
                            // For example, a legacy Ethernet or Bluetooth connection type lands
                            // here and is reported as Disconnect.
                            connectivityType = ConnectionInterface.Disconnect;
                        }
                    }
                }
            }
            catch { }
            return connectivityType;
        }

        /// <summary>
        /// Returns a connectable server string for ipAdressValue, which may be an IP literal or a
        /// host name. It first refreshes AppData.IpInfo through GetMyIp. The result is "0" when
        /// there is no connection info or the local IP type is none, and also when a host name
        /// cannot be resolved. When addresValue is true, IPv6 results are wrapped in square
        /// brackets, the form used when a port follows the address.
        /// </summary>
        public string GetAddress(string ipAdressValue, Android.Content.Context context, bool addresValue = false)
        {
            string serverIp = "0";
            TryCatchMethod.ActionTryCatch(() =>
            {
                AppData.IpInfo = GetMyIp(context);

                IPAddress adr = null;
                // With no connection, GetMyIp yields null (or the previous info), and the method
                // returns "0" before touching the input.
                if (AppData.IpInfo == null
                    || AppData.IpInfo.MyIpType == IpType.none)
                {
                    serverIp = "0";
                    return;
                }
                IPAddress ip = null;
                // A parse failure means the input is treated as a host name: ip stays null and
                // selects the resolve branch below.
                try
                {
                    ip = IPAddress.Parse(ipAdressValue);
                }
                catch { }
                TryCatchMethod.ActionTryCatch(() =>
                {
                    if (ip != null)
                    {
                        // An IPv6 literal is kept only if the local side is also IPv6; otherwise
                        // an IPv4 address is looked up for it.
                        if (ip.AddressFamily == AddressFamily.InterNetworkV6)
                        {
                            if (AppData.IpInfo.MyIpType == IpType.Ipv6)
                            {
                                serverIp = addresValue ? $"[{ipAdressValue}]" : ipAdressValue;
                            }
                            else
                            {
                                adr = DoGetHostEntry(ipAdressValue, AddressFamily.InterNetwork);
                            }
                        }
                        else
                        {
                            // An IPv4 literal is resolved to IPv6 only when the local side is IPv6
                            // and the API is 23 or higher; in every other case the literal is
                            // returned unchanged.
                            if (AppData.IpInfo.MyIpType == IpType.Ipv6
                                && AndroidMarshmallowHeightOrIOS)
                            {
                                adr = DoGetHostEntry(ipAdressValue, AddressFamily.InterNetworkV6);
                            }
                            else
                            {
                                serverIp = ipAdressValue;
                            }
                        }
                    }
                    else
                    {
                        // Host names are resolved preferring the local IP family, but
                        // DoGetHostEntry can still return the other family.
                        adr =
                            AppData.IpInfo.MyIpType == IpType.IpV4
                            ? DoGetHostEntry(ipAdressValue, AddressFamily.InterNetwork)
                            : DoGetHostEntry(ipAdressValue, AddressFamily.InterNetworkV6);
                        if (adr == null)
                        {
                            serverIp = "1";
                        }
                    }
                });
                // Post-processing of a looked-up address. An IPv4 local side always takes the
                // address text; IPv6 local sides depend on the address family and API level.
                if (adr != null)
                {
                    if (AppData.IpInfo.MyIpType == IpType.IpV4)
                    {
                        serverIp = adr.ToString();
                    }
                    else if (adr.AddressFamily == AddressFamily.InterNetwork)
                    {
                        // Below API 23, an IPv4 result on an IPv6 local side is placed in the last
                        // two groups under the fixed prefix. For example, bytes 1,2,3,4 become
                        // "0102:0304", giving "2001:2:0:1baa::0102:0304".
                        if (!AndroidMarshmallowHeightOrIOS)
                        {
                            string conv = "2001:2:0:1baa::";
                            serverIp = conv + IpToHex(adr);
                            serverIp = addresValue ? $"[{serverIp}]" : serverIp;
                        }
                        else
                        {
                            serverIp = ipAdressValue;
                        }
                    }
                    else
                    {
                        serverIp = addresValue ? $"[{adr?.ToString()}]" : adr.ToString();
                    }
                }
                else if (ip == null)
                {
                    serverIp = "0";
                }
                // An empty result falls back to the caller's input unchanged.
                if (string.IsNullOrEmpty(serverIp))
                {
                    serverIp = ipAdressValue;
                }
            });
            return serverIp;
        }

        /// <summary>
        /// Because CurrentInterfaceType swallows errors and returns Disconnect, a failed lookup is
        /// reported as no connection.
        /// </summary>
        public bool AvailableConnection(Android.Content.Context context)
        {
            return CurrentInterfaceType(context) != ConnectionInterface.Disconnect;
        }
        /// <summary>
        /// Produces uppercase hex of the address bytes with the dashes removed and one colon
        /// inserted after the fourth digit. For example, bytes 1,2,3,4 give "01-02-03-04", then
        /// "01020304", then "0102:0304". A 16-byte address would give 32 digits with that single
        /// colon.
        /// </summary>
        string IpToHex(IPAddress ip)
        {
            string hexAddress = "";
            TryCatchMethod.ActionTryCatch(() =>
            {
                byte[] ipBytes = ip.GetAddressBytes();
                hexAddress = BitConverter.ToString(ipBytes);
                hexAddress = hexAddress.Replace("-", "");
                hexAddress = hexAddress.Insert(4, ":");
            });
            return hexAddress;
        }

        /// <summary>
        /// Resolves a trimmed name with Dns.GetHostEntry. It returns the first address of the
        /// requested family, otherwise the first address of any family, and null for an empty name
        /// or an empty address list.
        /// </summary>
        private IPAddress DoGetHostEntry(string strHostName, AddressFamily addressType = AddressFamily.InterNetworkV6)
        {
            IPAddress ipAdr = null;
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (string.IsNullOrEmpty(strHostName))
                {
                    ipAdr = null;
                    return;
                }
                strHostName = strHostName.Trim();
                var addresses = Dns.GetHostEntry(strHostName).AddressList;
                foreach (var ip in addresses)
                {
                    if (ip.AddressFamily == addressType)
                    {
                        ipAdr = ip;
                        return;
                    }
                }
                // This loop returns the first entry regardless of family, so callers must check
                // AddressFamily, as GetAddress does.
                foreach (var ip in addresses)
                {
                    ipAdr = ip;
                    return;
                }
                ipAdr = null;
            });
            return ipAdr;
        }

        /// <summary>
        /// Builds an IpConnectionType. MyIp is the first address from a lookup of the device's host
        /// name, or "" when that lookup returns nothing. CurrentInterface comes from
        /// CurrentInterfaceType. The result is null when disconnected. When the DNS lookup gives
        /// null, the current AppData.IpInfo is returned, and GetAddress writes it back unchanged.
        /// </summary>
        public IpConnectionType GetMyIp(Android.Content.Context appContext)
        {
            IpConnectionType info = null;
            TryCatchMethod.ActionTryCatch(() =>
            {
                var ipHostEntry = Dns.GetHostAddresses(Dns.GetHostName());
                string myIpv4 = "";
                if (ipHostEntry.Length != 0)
                {
                    myIpv4 = ipHostEntry[0].ToString();
                }
                ConnectionInterface type = CurrentInterfaceType(appContext);
                if (type == ConnectionInterface.Disconnect)
                {
                    info = null;
                }
                else
                {

                    var dns4 = GetDnsAddres(type, appContext);
                    if (dns4 == null)
                    {

                        info = AppData.IpInfo;
                    }
                    else
                    {
                        var type2 = IpType.IpV4;
                        if (myIpv4.Equals("127.0.0.1"))
                        {
                            type2 = dns4.AddressFamily == AddressFamily.InterNetwork ? IpType.IpV4 : IpType.Ipv6;
                        }
                        info = new IpConnectionType
                        {
                            CurrentInterface = type,
                            MyIp = myIpv4,
                            MyIpType = type2,
                        };
                    }
                }
            });
            return info;
        }
    }
}
