// Stand-in for the dispatch server: answers the client's SIP requests over UDP (REGISTER, OPTIONS,
// MESSAGE, INVITE, ACK, BYE) and sends it MESSAGE requests and BYE. Message bodies are the client's
// "extention=<event>" form: CRLF-separated name=value lines, content type
// application/mobile-extention. Every form here is the one the client's ParseInfo reads or its
// MainControllersBase writes.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace DispatchServer
{
    public class Server
    {
        /// <summary>
        /// The highest protocol version this stand-in answers with (the client's own maximum).
        /// </summary>
        const long ServerProtocolVersion = 32;

        class User
        {
            public string Id;
            public string Contact;     // the contact URI from REGISTER
            public IPEndPoint Target;  // where requests to the user go
            public long Protocol = ServerProtocolVersion;
        }

        class Call
        {
            public int Number;
            public string User;
            public string CallId;
            public string Local;   // our side (the INVITE's To, with our tag)
            public string Remote;  // the client's side (the INVITE's From)
            public string Contact; // the client's contact URI
            public IPEndPoint Target;
        }

        readonly UdpClient _udp;
        readonly int _port;
        readonly Data _data;
        readonly object _gate = new object();
        readonly Dictionary<string, User> _users = new Dictionary<string, User>();
        readonly List<Call> _calls = new List<Call>();
        readonly Dictionary<string, string> _answered = new Dictionary<string, string>();
        readonly Random _random = new Random();
        int _cseq = 1;
        int _messageId = 1;
        int _callNumber = 1;

        public Server(int port, Data data)
        {
            _port = port;
            _data = data;
            _udp = new UdpClient(new IPEndPoint(IPAddress.Loopback, port));
        }

        string Local => "127.0.0.1:" + _port;
        string Tag() => _random.Next(100000, 999999).ToString();

        public void ReceiveLoop()
        {
            while (true)
            {
                var from = new IPEndPoint(IPAddress.Any, 0);
                byte[] bytes;
                try
                {
                    bytes = _udp.Receive(ref from);
                }
                catch (SocketException)
                {
                    // A port-unreachable report from an earlier send: keep listening.
                    continue;
                }
                string text = Encoding.UTF8.GetString(bytes);
                if (text.Trim().Length == 0)
                    continue; // keep-alive
                try
                {
                    lock (_gate)
                        Handle(SipMessage.Parse(text), from);
                }
                catch (Exception e)
                {
                    Print("ERROR " + e.Message);
                }
            }
        }

        static void Print(string line) => Console.WriteLine(line);

        void Send(SipMessage message, IPEndPoint to)
        {
            var bytes = Encoding.UTF8.GetBytes(message.ToString());
            _udp.Send(bytes, bytes.Length, to);
        }

        void Handle(SipMessage m, IPEndPoint from)
        {
            if (m.IsResponse)
            {
                Print("RESPONSE " + m.Status + " for " + m.Get("CSeq") + " from " + SipMessage.User(m.Get("To")));
                return;
            }
            string method = m.Method;
            string user = SipMessage.User(m.Get("From"));
            if (method == "ACK")
            {
                Print("ACK from " + user);
                return;
            }
            // A retransmitted request gets the same answer again and nothing else.
            string key = m.Get("Call-ID") + "|" + m.Get("CSeq") + "|" + SipMessage.Param(m.Get("Via"), "branch");
            if (_answered.TryGetValue(key, out var again))
            {
                var bytes = Encoding.UTF8.GetBytes(again);
                _udp.Send(bytes, bytes.Length, from);
                return;
            }
            var response = m.Response("200 OK", Tag());
            switch (method)
            {
                case "REGISTER":
                    OnRegister(m, from, response);
                    break;
                case "OPTIONS":
                    Print("OPTIONS from " + user);
                    break;
                case "INVITE":
                    OnInvite(m, from, response);
                    break;
                case "BYE":
                    var call = _calls.FirstOrDefault(c => c.CallId == m.Get("Call-ID"));
                    _calls.Remove(call);
                    Print("BYE from " + user + (call != null ? " call " + call.Number : ""));
                    break;
                case "MESSAGE":
                    break;
                default:
                    Print(method + " from " + user);
                    break;
            }
            if (_answered.Count > 500)
                _answered.Clear();
            _answered[key] = response.ToString();
            Send(response, from);
            // The MESSAGE is acted on after its 200, so a reply it causes comes after the 200.
            if (method == "MESSAGE")
                OnMessage(m, from, user);
        }

        void OnRegister(SipMessage m, IPEndPoint from, SipMessage response)
        {
            string id = SipMessage.User(m.Get("To"));
            string contact = m.Get("Contact");
            string expiresText = SipMessage.Param(contact, "expires");
            if (expiresText == "")
                expiresText = m.Get("Expires");
            int expires = int.TryParse(expiresText, out int e) ? e : 3600;
            if (expires == 0 || contact == "*")
            {
                _users.Remove(id);
                Print("UNREGISTER " + id);
                response.Add("Expires", "0");
                return;
            }
            string uri = SipMessage.Uri(contact);
            var user = GetUser(id, from);
            user.Contact = uri;
            user.Target = TargetOf(uri, from);
            Print("REGISTER " + id + " contact " + uri + " expires " + expires);
            response.Add("Contact", "<" + uri + ">;expires=" + expires);
            response.Add("Expires", expires.ToString());
        }

        void OnInvite(SipMessage m, IPEndPoint from, SipMessage response)
        {
            string user = SipMessage.User(m.Get("From"));
            var call = _calls.FirstOrDefault(c => c.CallId == m.Get("Call-ID"));
            if (call == null)
            {
                string contact = SipMessage.Uri(m.Get("Contact"));
                call = new Call
                {
                    Number = _callNumber++, User = user, CallId = m.Get("Call-ID"),
                    Local = response.Get("To"), Remote = m.Get("From"), Contact = contact,
                    Target = TargetOf(contact, from),
                };
                _calls.Add(call);
            }
            else
            {
                // A re-INVITE keeps the dialog's tag.
                response.Headers.RemoveAll(h => h.Key == "To");
                response.Headers.Insert(response.Headers.FindIndex(h => h.Key == "Call-ID"), new KeyValuePair<string, string>("To", call.Local));
            }
            string mode = m.Get("mobile-extention.callMode");
            Print("INVITE from " + user + " to " + m.Get("mobile-extention.target") +
                  (mode != "" ? " callMode=" + mode : "") + " call " + call.Number);
            response.Add("Contact", "<sip:dispatch@" + Local + ">");
            response.Add("Content-Type", "application/sdp");
            response.Body = "v=0\r\n" +
                            "o=DispatchServer 1 1 IN IP4 127.0.0.1\r\n" +
                            "s=DispatchServer\r\n" +
                            "c=IN IP4 127.0.0.1\r\n" +
                            "t=0 0\r\n" +
                            "m=audio 40000 RTP/AVP 0 8\r\n" +
                            "a=rtpmap:0 PCMU/8000\r\n" +
                            "a=rtpmap:8 PCMA/8000\r\n" +
                            "a=sendrecv\r\n";
        }

        void OnMessage(SipMessage m, IPEndPoint from, string user)
        {
            var fields = Fields(m.Body);
            string ext = Value(fields, "extention");
            string rest = string.Join("; ", fields.Where(f => f.Key != "extention").Select(f => f.Key + "=" + f.Value));
            switch (ext)
            {
                case "register":
                    Print("MESSAGE extention=register from " + user + " (" + rest + ")");
                    OnRegisterMessage(fields, user, from);
                    break;
                case "textMessage":
                    OnTextMessage(fields, user);
                    break;
                case "callAlert":
                    Print("CALLALERT from " + user + " to " + Value(fields, "target"));
                    break;
                case "alarm":
                    Print("ALARM from " + user + " " + rest);
                    break;
                case "event":
                    // Alarm buttons send eventType=key with key=<button>; others are events.
                    string eventType = Value(fields, "eventType");
                    Print((eventType == "key" || eventType == "" ? "ALARM" : "EVENT") + " from " + user + " " + rest);
                    break;
                case "locationInfo":
                    Print("LOCATION from " + user + " " + rest);
                    break;
                case "voiceCall":
                    Print("PTT from " + user + " " + rest);
                    break;
                default:
                    Print("MESSAGE extention=" + ext + " from " + user + " " + rest);
                    break;
            }
        }

        /// <summary>
        /// Answers the client's register body with the register reply (ParseInfo.ParseRegisterInfo
        /// form), then pushes the radios, groups and dispatchers as a registerChanged event
        /// (ParseInfo.Changed, RegisterListParse). The client asks for no list: it only waits.
        /// </summary>
        void OnRegisterMessage(List<KeyValuePair<string, string>> fields, string id, IPEndPoint from)
        {
            var user = GetUser(id, from);
            long asked = long.TryParse(Value(fields, "protocolVersion"), out long v) ? v : ServerProtocolVersion;
            user.Protocol = Math.Min(asked, ServerProtocolVersion);
            SendTo(user, RegisterReply(fields, user.Protocol));
            SendTo(user, "extention=registerChanged\r\n" + string.Join("", _data.RegisterLines(user.Protocol).Select(l => l + "\r\n")) + "\r\n");
        }

        /// <summary>
        /// The services and call kinds are the client's own lines handed back, so it is granted
        /// what it asked for. locationInterval (seconds) turns its location service on, alarmType
        /// its alarm button, and the key line the emergency button (button type 2).
        /// </summary>
        public static string RegisterReply(List<KeyValuePair<string, string>> asked, long protocolVersion)
        {
            string services = Value(asked, "registerServices");
            string body = "extention=register\r\n" +
                          "protocolVersion=" + protocolVersion + "\r\n" +
                          "registerServices=" + (services != "" ? services : "Voice,Text") + "\r\n";
            if (Value(asked, "voiceServices") != "")
                body += "voiceServices=" + Value(asked, "voiceServices") + "\r\n";
            if (Value(asked, "capabilities") != "")
                body += "capabilities=" + Value(asked, "capabilities") + "\r\n";
            body += "locationInterval=30\r\n";
            body += "alarmType=Alarm\r\n";
            body += (protocolVersion >= 30 ? "key=i:2;n:Emergency" : "key=2 alarm Emergency") + "\r\n";
            return body + "\r\n";
        }

        void OnTextMessage(List<KeyValuePair<string, string>> fields, string user)
        {
            string target = Value(fields, "target");
            string text = Value(fields, "text");
            var (type, id) = Address(target);
            string line = "TEXT from " + user + " to " + target + ": " + text;
            if (type != "group" && _users.ContainsKey(id) && id != user)
            {
                SendText(id, _data.Source(user), text, Value(fields, "subject"));
                line += " (passed on to " + id + ")";
            }
            else
            {
                line += " (not passed on: " + (type == "group" ? "group target" : id + " not registered") + ")";
            }
            Print(line);
        }

        // ---- Requests to the client, used by the console commands too ----

        public bool IsRegistered(string id)
        {
            lock (_gate)
                return _users.ContainsKey(id);
        }

        public void SendText(string to, string source, string text, string subject = "")
        {
            lock (_gate)
            {
                string body = "extention=textMessage\r\n" +
                              "source=" + source + "\r\n" +
                              "messageId=" + (_messageId++) + "\r\n";
                if (subject != "")
                    body += "subject=" + subject + "\r\n";
                body += "text=" + text + "\r\n\r\n";
                SendBody(to, body);
            }
        }

        /// <summary>
        /// Sends a body to a registered user; false when the user is not registered.
        /// </summary>
        public bool SendBody(string to, string body)
        {
            lock (_gate)
            {
                if (!_users.TryGetValue(to, out var user))
                    return false;
                SendTo(user, body);
                return true;
            }
        }

        void SendTo(User user, string body)
        {
            var m = new SipMessage { StartLine = "MESSAGE " + user.Contact + " SIP/2.0" };
            m.Add("Via", "SIP/2.0/UDP " + Local + ";branch=z9hG4bK" + Guid.NewGuid().ToString("N").Substring(0, 12) + ";rport");
            m.Add("Max-Forwards", "70");
            m.Add("From", "<sip:dispatch@" + Local + ">;tag=" + Tag());
            m.Add("To", "<sip:" + user.Id + "@" + Local + ">");
            m.Add("Call-ID", Guid.NewGuid().ToString("N") + "@127.0.0.1");
            m.Add("CSeq", (_cseq++) + " MESSAGE");
            m.Add("Content-Type", "application/mobile-extention");
            m.Body = body;
            Send(m, user.Target);
        }

        /// <summary>
        /// Ends one call by number, or all calls when number is 0. Returns how many were ended.
        /// </summary>
        public int Bye(int number)
        {
            lock (_gate)
            {
                var ended = _calls.Where(c => number == 0 || c.Number == number).ToList();
                foreach (var call in ended)
                {
                    var m = new SipMessage { StartLine = "BYE " + call.Contact + " SIP/2.0" };
                    m.Add("Via", "SIP/2.0/UDP " + Local + ";branch=z9hG4bK" + Guid.NewGuid().ToString("N").Substring(0, 12) + ";rport");
                    m.Add("Max-Forwards", "70");
                    m.Add("From", call.Local);
                    m.Add("To", call.Remote);
                    m.Add("Call-ID", call.CallId);
                    m.Add("CSeq", (_cseq++) + " BYE");
                    Send(m, call.Target);
                    _calls.Remove(call);
                    Print("BYE sent to " + call.User + " call " + call.Number);
                }
                return ended.Count;
            }
        }

        public void List()
        {
            lock (_gate)
            {
                foreach (var u in _users.Values)
                    Print("registered " + u.Id + " at " + u.Target + " protocolVersion " + u.Protocol);
                foreach (var c in _calls)
                    Print("call " + c.Number + " with " + c.User);
            }
        }

        // ---- Helpers ----

        User GetUser(string id, IPEndPoint from)
        {
            if (!_users.TryGetValue(id, out var user))
            {
                user = new User { Id = id, Contact = "sip:" + id + "@" + from, Target = from };
                _users[id] = user;
            }
            return user;
        }

        /// <summary>
        /// The contact's address when it is a usable IP address, otherwise where the request came
        /// from.
        /// </summary>
        static IPEndPoint TargetOf(string uri, IPEndPoint from)
        {
            var (host, port) = SipMessage.HostPort(uri);
            if (IPAddress.TryParse(host, out var ip) && !ip.Equals(IPAddress.Any))
                return new IPEndPoint(ip, port);
            return from;
        }

        /// <summary>
        /// The body's name=value lines, in order, split at the first '=' with the name trimmed.
        /// </summary>
        public static List<KeyValuePair<string, string>> Fields(string body)
        {
            var fields = new List<KeyValuePair<string, string>>();
            foreach (var raw in body.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries))
            {
                int eq = raw.IndexOf('=');
                if (eq > 0)
                    fields.Add(new KeyValuePair<string, string>(raw.Substring(0, eq).Trim(), raw.Substring(eq + 1).Trim()));
            }
            return fields;
        }

        static string Value(List<KeyValuePair<string, string>> fields, string name)
        {
            foreach (var f in fields)
                if (f.Key.Equals(name, StringComparison.OrdinalIgnoreCase))
                    return f.Value;
            return "";
        }

        /// <summary>
        /// The type and id of a client target such as "radio:1002:Radio 1002" or "user:5:Operator".
        /// </summary>
        static (string type, string id) Address(string target)
        {
            int colon = target.IndexOf(':');
            if (colon < 0)
                return ("", target);
            string rest = target.Substring(colon + 1);
            int end = rest.IndexOfAny(new[] { ':', '@' });
            return (target.Substring(0, colon), end >= 0 ? rest.Substring(0, end) : rest);
        }
    }
}
