// Stand-in for the dispatch server: one SIP message in plain RFC 3261 text form (start line,
// headers, blank line, body), parsed from and written to a UDP datagram.
using System;
using System.Collections.Generic;
using System.Text;

namespace DispatchServer
{
    public class SipMessage
    {
        public string StartLine = "";
        public List<KeyValuePair<string, string>> Headers = new List<KeyValuePair<string, string>>();
        public string Body = "";

        // Compact header names (RFC 3261 section 7.3.3).
        static readonly Dictionary<string, string> Compact = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            ["i"] = "Call-ID", ["f"] = "From", ["t"] = "To", ["v"] = "Via", ["m"] = "Contact",
            ["l"] = "Content-Length", ["c"] = "Content-Type",
        };

        public bool IsResponse => StartLine.StartsWith("SIP/2.0", StringComparison.Ordinal);
        public string Method => IsResponse ? "" : StartLine.Split(' ')[0];
        public string Status => IsResponse ? StartLine.Substring(8) : "";

        public static SipMessage Parse(string text)
        {
            var m = new SipMessage();
            text = text.Replace("\r\n", "\n");
            int blank = text.IndexOf("\n\n", StringComparison.Ordinal);
            string head = blank < 0 ? text : text.Substring(0, blank);
            m.Body = blank < 0 ? "" : text.Substring(blank + 2).Replace("\n", "\r\n");
            var lines = head.Split('\n');
            m.StartLine = lines[0].Trim();
            for (int i = 1; i < lines.Length; i++)
            {
                string line = lines[i];
                // A line starting with white space continues the header above it.
                if ((line.StartsWith(" ") || line.StartsWith("\t")) && m.Headers.Count > 0)
                {
                    var last = m.Headers[m.Headers.Count - 1];
                    m.Headers[m.Headers.Count - 1] = new KeyValuePair<string, string>(last.Key, last.Value + " " + line.Trim());
                    continue;
                }
                int colon = line.IndexOf(':');
                if (colon <= 0)
                    continue;
                string name = line.Substring(0, colon).Trim();
                if (Compact.TryGetValue(name, out var full))
                    name = full;
                m.Headers.Add(new KeyValuePair<string, string>(name, line.Substring(colon + 1).Trim()));
            }
            return m;
        }

        public string Get(string name)
        {
            foreach (var h in Headers)
                if (h.Key.Equals(name, StringComparison.OrdinalIgnoreCase))
                    return h.Value;
            return "";
        }

        public List<string> GetAll(string name)
        {
            var all = new List<string>();
            foreach (var h in Headers)
                if (h.Key.Equals(name, StringComparison.OrdinalIgnoreCase))
                    all.Add(h.Value);
            return all;
        }

        public SipMessage Add(string name, string value)
        {
            Headers.Add(new KeyValuePair<string, string>(name, value));
            return this;
        }

        /// <summary>
        /// A response to this request: the Via, From, To, Call-ID and CSeq are copied, and the To
        /// gets toTag when it has no tag yet.
        /// </summary>
        public SipMessage Response(string status, string toTag)
        {
            var r = new SipMessage { StartLine = "SIP/2.0 " + status };
            foreach (var via in GetAll("Via"))
                r.Add("Via", via);
            r.Add("From", Get("From"));
            string to = Get("To");
            if (Param(to, "tag") == "")
                to += ";tag=" + toTag;
            r.Add("To", to);
            r.Add("Call-ID", Get("Call-ID"));
            r.Add("CSeq", Get("CSeq"));
            return r;
        }

        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append(StartLine).Append("\r\n");
            foreach (var h in Headers)
                if (!h.Key.Equals("Content-Length", StringComparison.OrdinalIgnoreCase))
                    sb.Append(h.Key).Append(": ").Append(h.Value).Append("\r\n");
            sb.Append("Content-Length: ").Append(Encoding.UTF8.GetByteCount(Body)).Append("\r\n\r\n");
            sb.Append(Body);
            return sb.ToString();
        }

        /// <summary>
        /// The URI of a From, To or Contact value: "Name" &lt;sip:1001@127.0.0.1:5070&gt;;tag=1
        /// gives sip:1001@127.0.0.1:5070.
        /// </summary>
        public static string Uri(string value)
        {
            int lt = value.IndexOf('<');
            if (lt >= 0)
            {
                int gt = value.IndexOf('>', lt);
                return gt > lt ? value.Substring(lt + 1, gt - lt - 1) : value.Substring(lt + 1);
            }
            int semi = value.IndexOf(';');
            return (semi >= 0 ? value.Substring(0, semi) : value).Trim();
        }

        /// <summary>
        /// The user part of a From, To or Contact value, for example 1001, unescaped (a%40b.com is
        /// the mail address a@b.com).
        /// </summary>
        public static string User(string value)
        {
            string uri = Uri(value);
            int colon = uri.IndexOf(':');
            int at = uri.IndexOf('@');
            if (at < 0)
                return "";
            return System.Uri.UnescapeDataString(uri.Substring(colon + 1, at - colon - 1));
        }

        /// <summary>
        /// The host and port of a URI, for example 127.0.0.1:5070; the port is 5060 when none is
        /// given.
        /// </summary>
        public static (string host, int port) HostPort(string uri)
        {
            int at = uri.IndexOf('@');
            string rest = at >= 0 ? uri.Substring(at + 1) : uri.Substring(uri.IndexOf(':') + 1);
            int semi = rest.IndexOf(';');
            if (semi >= 0)
                rest = rest.Substring(0, semi);
            int colon = rest.LastIndexOf(':');
            if (colon > 0 && int.TryParse(rest.Substring(colon + 1), out int port))
                return (rest.Substring(0, colon), port);
            return (rest, 5060);
        }

        /// <summary>A parameter of an auth header: nonce="x" gives x (null when missing).</summary>
        public static string Quoted(string header, string name)
        {
            var m = System.Text.RegularExpressions.Regex.Match(header ?? "", "[ ,]" + name + "=(\"([^\"]*)\"|[^ ,]*)", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
            return !m.Success ? null : m.Groups[2].Success ? m.Groups[2].Value : m.Groups[1].Value;
        }

        /// <summary>Where an SDP's audio goes: its c= address and m=audio port (null without them).</summary>
        public static System.Net.IPEndPoint Media(string sdp)
        {
            System.Net.IPAddress ip = null;
            int port = 0;
            foreach (var line in sdp.Split(new[] { "\r\n", "\n" }, StringSplitOptions.RemoveEmptyEntries))
            {
                if (line.StartsWith("c=IN IP4 "))
                    System.Net.IPAddress.TryParse(line.Substring(9).Trim(), out ip);
                else if (line.StartsWith("m=audio "))
                    int.TryParse(line.Split(' ')[1], out port);
            }
            return ip != null && port > 0 ? new System.Net.IPEndPoint(ip, port) : null;
        }

        /// <summary>
        /// A ";name=value" parameter of a header value after its URI, or "" when it is missing.
        /// </summary>
        public static string Param(string value, string name)
        {
            int gt = value.IndexOf('>');
            string tail = gt >= 0 ? value.Substring(gt + 1) : value;
            foreach (var part in tail.Split(';'))
            {
                var kv = part.Split(new[] { '=' }, 2);
                if (kv[0].Trim().Equals(name, StringComparison.OrdinalIgnoreCase))
                    return kv.Length > 1 ? kv[1].Trim() : name;
            }
            return "";
        }
    }
}
