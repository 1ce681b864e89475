// Stand-in for the SIP SDK (PortSIP VoIP SDK), which no package registry serves: one SIP message
// as read from the wire (RFC 3261 text), and the few header helpers the engine needs.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;

namespace PortSIP
{
    class SipMessage
    {
        static readonly string[] Names = { "Via", "From", "To", "Call-ID", "CSeq", "Contact", "Content-Type", "Content-Length", "Expires", "Max-Forwards" };
        static readonly Dictionary<string, string> Compact = new Dictionary<string, string>
        {
            ["v"] = "Via", ["f"] = "From", ["t"] = "To", ["i"] = "Call-ID", ["m"] = "Contact", ["c"] = "Content-Type", ["l"] = "Content-Length",
        };

        public string Text, Method, Uri, Reason, Body = "";
        public int Code;
        /// <summary>Name and value of each header line, in order (known names in their usual spelling).</summary>
        public List<string[]> Headers = new List<string[]>();
        /// <summary>Where a request came from: its responses go back there.</summary>
        public IPEndPoint Source;

        public bool IsResponse => Code > 0;
        public string this[string name] => Headers.FirstOrDefault(h => string.Equals(h[0], name, StringComparison.OrdinalIgnoreCase))?[1];
        public string CSeqMethod => (this["CSeq"] ?? "").Trim().Split(' ').Last().ToUpperInvariant();
        public int CSeqNumber => int.TryParse((this["CSeq"] ?? "").Trim().Split(' ')[0], out var n) ? n : 0;
        public string Branch => Param(this["Via"], "branch");

        /// <summary>Null for what is not a SIP message (keep-alive CRLFs and the like).</summary>
        public static SipMessage Parse(string text)
        {
            int end = text.IndexOf("\r\n\r\n", StringComparison.Ordinal);
            var msg = new SipMessage { Text = text, Body = end < 0 ? "" : text.Substring(end + 4) };
            var lines = (end < 0 ? text : text.Substring(0, end)).Split(new[] { "\r\n" }, StringSplitOptions.None);
            var first = lines[0].Split(new[] { ' ' }, 3);
            if (first[0].StartsWith("SIP/", StringComparison.Ordinal))
            {
                if (first.Length < 2 || !int.TryParse(first[1], out msg.Code))
                    return null;
                msg.Reason = first.Length > 2 ? first[2] : "";
            }
            else if (first.Length == 3 && first[2].StartsWith("SIP/", StringComparison.Ordinal))
            {
                msg.Method = first[0].ToUpperInvariant();
                msg.Uri = first[1];
            }
            else
                return null;
            foreach (var line in lines.Skip(1))
            {
                int colon = line.IndexOf(':');
                if ((line.StartsWith(" ") || line.StartsWith("\t")) && msg.Headers.Count > 0)
                    msg.Headers[msg.Headers.Count - 1][1] += " " + line.Trim();
                else if (colon > 0)
                {
                    string name = line.Substring(0, colon).Trim();
                    name = Compact.TryGetValue(name.ToLowerInvariant(), out var full) ? full
                        : Names.FirstOrDefault(n => string.Equals(n, name, StringComparison.OrdinalIgnoreCase)) ?? name;
                    msg.Headers.Add(new[] { name, line.Substring(colon + 1).Trim() });
                }
            }
            return msg;
        }

        /// <summary>The value of ";name=value" in a header (tag, branch, expires), or null.</summary>
        public static string Param(string header, string name)
        {
            if (header == null)
                return null;
            int start = header.IndexOf(";" + name + "=", StringComparison.OrdinalIgnoreCase);
            if (start < 0)
                return null;
            start += name.Length + 2;
            int end = header.IndexOfAny(new[] { ';', ',', '>', ' ' }, start);
            return end < 0 ? header.Substring(start) : header.Substring(start, end - start);
        }

        /// <summary>A parameter of an auth header: realm="x" or stale=true gives x or true.</summary>
        public static string Quoted(string header, string name)
        {
            var m = System.Text.RegularExpressions.Regex.Match(header ?? "", "[ ,]" + name + "=(\"([^\"]*)\"|[^ ,]*)", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
            return !m.Success ? null : m.Groups[2].Success ? m.Groups[2].Value : m.Groups[1].Value;
        }

        /// <summary>The URI of a name-addr: "Bob" &lt;sip:b@h&gt;;tag=1 gives sip:b@h.</summary>
        public static string UriOf(string nameAddr)
        {
            if (string.IsNullOrEmpty(nameAddr))
                return null;
            int open = nameAddr.IndexOf('<'), close = nameAddr.IndexOf('>');
            if (open >= 0 && close > open)
                return nameAddr.Substring(open + 1, close - open - 1);
            return nameAddr.Split(';')[0].Trim();
        }

        /// <summary>The display name of a name-addr, without quotes ("" when there is none).</summary>
        public static string NameOf(string nameAddr)
        {
            int open = nameAddr?.IndexOf('<') ?? -1;
            return open > 0 ? nameAddr.Substring(0, open).Trim().Trim('"') : "";
        }

        /// <summary>Host and port (5060 when not given) of a sip: URI.</summary>
        public static string Host(string uri, out int port)
        {
            string hostPort = uri.Substring(uri.IndexOf(':') + 1).Split(';', '?')[0];
            hostPort = hostPort.Substring(hostPort.IndexOf('@') + 1);
            int colon = hostPort.LastIndexOf(':');
            port = colon > 0 && int.TryParse(hostPort.Substring(colon + 1), out var p) ? p : 5060;
            return colon > 0 ? hostPort.Substring(0, colon) : hostPort;
        }

        /// <summary>"application/mobile-extention; charset=utf-8" gives "application" and "mobile-extention".</summary>
        public static string MimeType(string contentType, out string subMimeType)
        {
            var parts = (contentType ?? "").Split(';')[0].Trim().Split('/');
            subMimeType = parts.Length > 1 ? parts[1] : "";
            return parts[0];
        }

        /// <summary>The codec names of one media section of an SDP, "#" between them (e.g. "PCMU#PCMA").</summary>
        public static string Codecs(string sdp, string media)
        {
            var names = new List<string>();
            bool inside = false;
            foreach (var line in (sdp ?? "").Split(new[] { "\r\n", "\n" }, StringSplitOptions.RemoveEmptyEntries))
            {
                if (line.StartsWith("m="))
                    inside = line.StartsWith("m=" + media);
                else if (inside && line.StartsWith("a=rtpmap:"))
                    names.Add(line.Split(' ').Last().Split('/')[0]);
            }
            return string.Join("#", names);
        }
    
        /// <summary>Where an SDP's audio goes: its c= address and m=audio port (null without them).</summary>
        public static System.Net.IPEndPoint Media(string sdp)
        {
            System.Net.IPAddress ip = null;
            int port = 0;
            foreach (var line in (sdp ?? "").Split(new[] { "\r\n", "\n" }, StringSplitOptions.RemoveEmptyEntries))
            {
                if (line.StartsWith("c=IN IP4 "))
                    System.Net.IPAddress.TryParse(line.Substring(9).Trim(), out ip);
                else if (line.StartsWith("m=audio "))
                    int.TryParse(line.Split(' ')[1], out port);
            }
            return ip != null && port > 0 ? new System.Net.IPEndPoint(ip, port) : null;
        }
    }
}
