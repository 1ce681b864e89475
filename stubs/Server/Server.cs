// Stand-in for the dispatch server: answers the client's SIP requests over UDP (REGISTER, OPTIONS,
// MESSAGE, INVITE, ACK, BYE) and sends it MESSAGE requests and BYE. Message bodies are the client's
// "extention=<event>" form: CRLF-separated name=value lines, content type
// application/mobile-extention. Every form here is the one the client's ParseInfo reads or its
// MainControllersBase writes. Accounts are checked with a digest challenge (RFC 2617); registrations
// expire; calls get RTP on the client's media port while they last, at the rate of its audio; a group call's talker
// holds its floor until the talk's end; message ids go on across restarts; the contact list goes out
// through a data session (SendFileBase) whose UDP data channel echoes the client's packets, and so do attachments
// (kept under the id the recipient gets) and the answer to a query of a message.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;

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
            public DateTime Until;     // the registration expires then
            public bool Alarm;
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
            public IPEndPoint Media;  // the client's RTP port from its SDP
            public bool Outgoing;     // our INVITE to the client
            public uint Sent;         // RTP packets sent
            public int LastDtmf = -1;
            public string Group;      // a group call's group (its source)
            public string Talker;     // a group call's talker (its source), who holds the floor until the talk's end
        }

        readonly UdpClient _udp;
        readonly UdpClient _rtp = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0));
        readonly UdpClient _dataChannel = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0));
        readonly HashSet<string> _nonces = new HashSet<string>();
        readonly Dictionary<string, int> _alertQueue = new Dictionary<string, int>();
        int _dataSession = 1;
        readonly int _port;
        readonly Data _data;
        readonly object _gate = new object();
        readonly Dictionary<string, User> _users = new Dictionary<string, User>();
        readonly List<Call> _calls = new List<Call>();
        readonly Dictionary<string, string> _answered = new Dictionary<string, string>();
        readonly Random _random = new Random();
        int _cseq = 1;
        readonly string _messageIds;
        int _callNumber = 1;

        /// <summary>The server on port, with the data file's entries; the last message id is kept in messageIds.</summary>
        public Server(int port, Data data, string messageIds)
        {
            _port = port;
            _data = data;
            _messageIds = messageIds;
            _udp = new UdpClient(new IPEndPoint(IPAddress.Loopback, port));
            new Thread(Media) { IsBackground = true }.Start();
            new Thread(RtpLoop) { IsBackground = true }.Start();
            new Thread(DataChannelLoop) { IsBackground = true }.Start();
        }

        /// <summary>
        /// The next message id. The last one is kept in a file (beside the data file), so the ids go on across the
        /// server's restarts as a server's message store does; the file is locked while it is read and written, as
        /// the servers on one data file share it.
        /// </summary>
        int NextMessageId()
        {
            while (true)
                try
                {
                    using var file = new System.IO.FileStream(_messageIds, System.IO.FileMode.OpenOrCreate, System.IO.FileAccess.ReadWrite, System.IO.FileShare.None);
                    var bytes = new byte[16];
                    int.TryParse(Encoding.ASCII.GetString(bytes, 0, file.Read(bytes, 0, bytes.Length)), out int last);
                    var next = Encoding.ASCII.GetBytes((last + 1).ToString());
                    file.SetLength(0);
                    file.Write(next, 0, next.Length);
                    return last + 1;
                }
                catch (System.IO.IOException)
                {
                    Thread.Sleep(10); // another server has it
                }
        }

        int RtpPort => ((IPEndPoint)_rtp.Client.LocalEndPoint).Port;

        /// <summary>Every 20 ms (kept to the clock, so a call's packets come at the rate their audio stands for):
        /// registrations past their expiry go, and each call gets an RTP packet of 20 ms (160 samples of PCMU
        /// silence), which keeps the client's call open.</summary>
        void Media()
        {
            var silence = Enumerable.Repeat((byte)0xFF, 160).ToArray();
            var clock = System.Diagnostics.Stopwatch.StartNew();
            for (long tick = 1; ; tick++)
            {
                Thread.Sleep((int)Math.Max(0, tick * 20 - clock.ElapsedMilliseconds));
                lock (_gate)
                try
                {
                    foreach (var u in _users.Values.Where(u => u.Until < DateTime.UtcNow).ToList())
                    {
                        _users.Remove(u.Id);
                        Print("EXPIRED " + u.Id);
                        Presence(u.Id);
                    }
                    foreach (var c in _calls.Where(c => c.Media != null))
                    {
                        uint seq = c.Sent++, stamp = seq * 160, ssrc = (uint)c.Number;
                        var header = new byte[] { 0x80, 0, (byte)(seq >> 8), (byte)seq, (byte)(stamp >> 24), (byte)(stamp >> 16), (byte)(stamp >> 8), (byte)stamp,
                            (byte)(ssrc >> 24), (byte)(ssrc >> 16), (byte)(ssrc >> 8), (byte)ssrc };
                        var packet = header.Concat(silence).ToArray();
                        try
                        {
                            _rtp.Send(packet, packet.Length, c.Media);
                        }
                        catch (SocketException)
                        {
                            // The client's media port is gone (a port-unreachable report): the call ends with its BYE.
                        }
                    }
                }
                catch (Exception e)
                {
                    Print("ERROR " + e.Message);
                }
            }
        }

        /// <summary>RTP from the clients: RFC 2833 telephone events (payload type 101) are printed as DTMF digits.</summary>
        void RtpLoop()
        {
            while (true)
            {
                var from = new IPEndPoint(IPAddress.Any, 0);
                byte[] p;
                try
                {
                    p = _rtp.Receive(ref from);
                }
                catch (SocketException)
                {
                    continue;
                }
                if (p.Length < 16 || (p[1] & 0x7F) != 101)
                    continue;
                lock (_gate)
                {
                    var call = _calls.FirstOrDefault(c => from.Equals(c.Media));
                    int stamp = (p[4] << 24) | (p[5] << 16) | (p[6] << 8) | p[7];
                    if (call == null || call.LastDtmf == stamp)
                        continue;
                    call.LastDtmf = stamp;
                    Print("DTMF from " + call.User + " call " + call.Number + ": " + "0123456789*#ABCD"[p[12] & 15]);
                }
            }
        }

        /// <summary>The data channel of the data sessions: the client's echo packet (payload type 127)
        /// comes back as it is, which tells the client the channel is open; a data packet (126) of an
        /// upload is kept at its offset (the RTP timestamp). Each SSRC's address is where a download goes.
        /// A packet is taken from the socket only under the gate (TakeDataPackets), so none is held
        /// half-taken while an upload's finish looks at what has come.</summary>
        void DataChannelLoop()
        {
            while (true)
            {
                _dataChannel.Client.Poll(-1, SelectMode.SelectRead);
                lock (_gate)
                    TakeDataPackets();
            }
        }

        /// <summary>Takes the packets waiting on the data channel (the caller holds the gate).</summary>
        void TakeDataPackets()
        {
            while (_dataChannel.Client.Poll(0, SelectMode.SelectRead))
            {
                var from = new IPEndPoint(IPAddress.Any, 0);
                try
                {
                    var p = _dataChannel.Receive(ref from);
                    if (p.Length < 12)
                        continue;
                    uint ssrc = (uint)((p[8] << 24) | (p[9] << 16) | (p[10] << 8) | p[11]);
                    _channels[ssrc] = from;
                    if ((p[1] & 0x7F) == 127 && _opened.Count > 0)
                    {
                        _userChannels[_opened[0]] = from;
                        _opened.RemoveAt(0);
                    }
                    var upload = _uploads.Values.FirstOrDefault(u => u.Ssrc == ssrc);
                    if ((p[1] & 0x7F) == 126 && upload != null)
                        upload.Parts[(p[4] << 24) | (p[5] << 16) | (p[6] << 8) | p[7]] = p.Skip(12).ToArray();
                    if ((p[1] & 0x7F) == 127)
                        _dataChannel.Send(p, p.Length, from);
                }
                catch (SocketException)
                {
                }
            }
        }

        /// <summary>An attachment being uploaded: its parts by offset.</summary>
        class Upload
        {
            public string FileId;
            public uint Ssrc;
            public long Length;
            public SortedDictionary<int, byte[]> Parts = new SortedDictionary<int, byte[]>();
        }

        readonly Dictionary<uint, IPEndPoint> _channels = new Dictionary<uint, IPEndPoint>();
        /// <summary>Each user's end of the data channel (one socket for all its sessions): the echo that follows its open.
        /// A download goes there when its SSRC (new for each request) has sent nothing yet.</summary>
        readonly Dictionary<string, IPEndPoint> _userChannels = new Dictionary<string, IPEndPoint>();
        readonly List<string> _opened = new List<string>();
        readonly Dictionary<string, Upload> _uploads = new Dictionary<string, Upload>();
        readonly Dictionary<string, byte[]> _files = new Dictionary<string, byte[]>();
        /// <summary>The attachments of texts passed on whose upload has not begun: the sender and the id they go by.</summary>
        readonly List<(string user, string fileId)> _unbound = new List<(string user, string fileId)>();
        /// <summary>The texts passed on, by message id: to whom, with the fields of its body (the query of a message reads them).</summary>
        readonly Dictionary<int, (string to, string source, string text, string subject, string target, string attach)> _texts =
            new Dictionary<int, (string to, string source, string text, string subject, string target, string attach)>();
        readonly Dictionary<string, (string fileId, uint ssrc)> _downloads = new Dictionary<string, (string fileId, uint ssrc)>();

        /// <summary>The ranges of an upload not received yet, as the client's lostData lines ("offset:length").</summary>
        static List<string> Lost(Upload upload)
        {
            var lost = new List<string>();
            long at = 0;
            foreach (var part in upload.Parts)
            {
                if (part.Key > at)
                    lost.Add(at + ":" + (part.Key - at));
                at = Math.Max(at, part.Key + part.Value.Length);
            }
            if (at < upload.Length)
                lost.Add(at + ":" + (upload.Length - at));
            return lost;
        }

        /// <summary>The data session CRC (CRC-32 polynomial 04C11DB7, MSB first, from 0; 0 is sent as 01010101).</summary>
        static uint Crc(byte[] data)
        {
            uint crc = 0;
            foreach (byte b in data)
            {
                uint t = (uint)b << 24;
                for (int i = 0; i < 8; i++, t <<= 1)
                    crc = ((crc ^ t) & 0x80000000) != 0 ? (crc << 1) ^ 0x04c11db7 : crc << 1;
            }
            return crc == 0 ? 0x01010101 : crc;
        }

        /// <summary>Sends a file's ranges (all of it without lostData lines) to the client's data
        /// channel as data packets (126) with its SSRC, the offset as timestamp, the marker on the last.</summary>
        void SendParts(byte[] file, uint ssrc, string user, List<string> ranges)
        {
            if (!_channels.TryGetValue(ssrc, out var to) && !_userChannels.TryGetValue(user, out to))
                return;
            if (ranges.Count == 0)
                ranges.Add("0:*");
            int seq = 0;
            foreach (var range in ranges)
            {
                int start = int.Parse(range.Split(':')[0]), end = range.EndsWith("*") ? file.Length : start + int.Parse(range.Split(':')[1]);
                for (int at = start; at < Math.Min(end, file.Length); at += 1024)
                {
                    int n = Math.Min(1024, Math.Min(end, file.Length) - at);
                    seq++;
                    var packet = new byte[] { 0x80, (byte)((at + n >= file.Length ? 0x80 : 0) | 126), (byte)(seq >> 8), (byte)seq,
                        (byte)(at >> 24), (byte)(at >> 16), (byte)(at >> 8), (byte)at, (byte)(ssrc >> 24), (byte)(ssrc >> 16), (byte)(ssrc >> 8), (byte)ssrc }
                        .Concat(file.Skip(at).Take(n)).ToArray();
                    _dataChannel.Send(packet, packet.Length, to);
                }
            }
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
                var invited = _calls.FirstOrDefault(c => c.Outgoing && c.CallId == m.Get("Call-ID"));
                if (invited != null && m.Get("CSeq").EndsWith("INVITE") && m.Status.StartsWith("2"))
                {
                    invited.Remote = m.Get("To");
                    invited.Media = SipMessage.Media(m.Body);
                    var ack = Request("ACK", invited.Contact, invited.Local, invited.Remote, invited.CallId, m.Get("CSeq").Split(' ')[0] + " ACK");
                    Send(ack, from);
                }
                else if (invited != null && m.Get("CSeq").EndsWith("INVITE") && int.TryParse(m.Status.Split(' ')[0], out int failed) && failed >= 300)
                {
                    _calls.Remove(invited);
                    Send(Request("ACK", invited.Contact, invited.Local, m.Get("To"), invited.CallId, m.Get("CSeq").Split(' ')[0] + " ACK"), from);
                }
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
                    response = OnRegister(m, from, response);
                    break;
                case "OPTIONS":
                    Print("OPTIONS from " + user);
                    break;
                case "INVITE":
                    OnInvite(m, from, response);
                    break;
                case "INFO":
                    Print("INFO from " + user + " " + m.Body.Replace("\r\n", " ").Trim());
                    break;
                case "BYE":
                    var call = _calls.FirstOrDefault(c => c.CallId == m.Get("Call-ID"));
                    _calls.Remove(call);
                    Print("BYE from " + user + (call != null ? " call " + call.Number : ""));
                    break;
                case "MESSAGE" when Value(Fields(m.Body), "pttState") == "ON" && _calls.FirstOrDefault(c => c.CallId == m.Get("Call-ID")) is { Talker: string talker } floor:
                    // The floor of a group call is held by its talker until the talk's end: another member's PTT ON
                    // does not take it (486). The talker is told in the call before it, while the ON is pending, and the
                    // client shows the talker on the 486 (a window the PTT key opened after the talk began knows none).
                    Print("PTT from " + user + " pttState=ON refused: " + talker + " talks");
                    Send(InCall(floor, "extention=voiceCall\r\npttState=ON\r\nsource=" + talker + "\r\n\r\n"), floor.Target);
                    response = m.Response("486 Busy Here", Tag());
                    break;
                case "MESSAGE" when !_users.ContainsKey(user) && (Value(Fields(m.Body), "extention") != "voiceCall" || !_calls.Any(c => c.CallId == m.Get("Call-ID"))):
                    // As a registrar does for a user it has no binding of (after a restart, or expired):
                    // a 403 to an out-of-dialog request, on which the client connects and registers again.
                    // Only a call's own MESSAGE (its PTT state) in a call the server has is the call's, registered or not:
                    // the client keeps the call's Call-ID on its later requests, which are not the call's.
                    Print("MESSAGE " + m.Body.Split('\r')[0] + " from " + user + " refused: not registered");
                    response = m.Response("403 Forbidden", Tag());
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
            if (_afterAnswer != null)
                Send(_afterAnswer, _afterAnswerTo);
            _afterAnswer = null;
            // The MESSAGE is acted on after its 200, so a reply it causes comes after the 200.
            if (method == "MESSAGE" && response.Status.StartsWith("200"))
                OnMessage(m, from, user);
        }

        /// <summary>
        /// A REGISTER of an account of the data file: a user with a password is challenged for it
        /// (401 with a digest nonce; a wrong answer gets the 401 again), a disabled one gets 608, an
        /// id with no account 404. A registration replaces any other from the same address.
        /// </summary>
        SipMessage OnRegister(SipMessage m, IPEndPoint from, SipMessage response)
        {
            string id = SipMessage.User(m.Get("To"));
            string contact = m.Get("Contact");
            string expiresText = SipMessage.Param(contact, "expires");
            if (expiresText == "")
                expiresText = m.Get("Expires");
            int expires = int.TryParse(expiresText, out int e) ? e : 3600;
            if (m.Get("registerRequest") != "")
                return SignUp(m, id);
            _data.Accounts.TryGetValue(id, out var account);
            if (account == null)
            {
                Print("REGISTER " + id + " refused: no such account");
                return m.Response("404 Not Found", Tag());
            }
            if (account.Password != "*" && !Authorized(m, account))
            {
                Print("REGISTER " + id + (m.Get("Authorization") == "" ? " challenged" : " refused: wrong password"));
                string nonce = Convert.ToHexString(RandomNumberGenerator.GetBytes(8)).ToLowerInvariant();
                _nonces.Add(nonce);
                return m.Response("401 Unauthorized", Tag()).Add("WWW-Authenticate", "Digest realm=\"dispatch\", nonce=\"" + nonce + "\", algorithm=MD5");
            }
            if (account.Disabled)
            {
                Print("REGISTER " + id + " refused: disabled");
                return m.Response("608 Rejected", Tag());
            }
            if (expires == 0 || contact == "*")
            {
                if (_users.Remove(id))
                    Presence(id);
                Print("UNREGISTER " + id);
                response.Add("Expires", "0");
                return response;
            }
            // The first registration with a sign-up's activation code activates the account: 202,
            // which the client's activation screen waits for; it registers again after it.
            if (_signUps.Remove(id))
            {
                Print("REGISTER " + id + " activated");
                return m.Response("202 Accepted", Tag()).Add("Expires", "0");
            }
            string uri = SipMessage.Uri(contact);
            var target = TargetOf(uri, from);
            foreach (var old in _users.Values.Where(u => u.Id != id && u.Target.Equals(target)).ToList())
            {
                _users.Remove(old.Id);
                Print("REPLACED " + old.Id + " at " + target);
                Presence(old.Id);
            }
            bool fresh = !_users.ContainsKey(id);
            var user = GetUser(id, from);
            user.Contact = uri;
            user.Target = target;
            user.Until = DateTime.UtcNow.AddSeconds(expires + 2);
            Print("REGISTER " + id + " contact " + uri + " expires " + expires);
            response.Add("Contact", "<" + uri + ">;expires=" + expires);
            response.Add("Expires", expires.ToString());
            if (fresh)
                Presence(id);
            return response;
        }

        /// <summary>
        /// The SOS sign-up: a REGISTER with a registerRequest ("TRBOSOS;EMAIL|SMS|AUDIO;address")
        /// makes the account, whose password is the activation code (printed here, as the server
        /// would mail it) followed by the code's own part; the 202 carries the register code the
        /// client reads that part from ("id;type;part", in RegisterCode's Base64 form).
        /// </summary>
        SipMessage SignUp(SipMessage m, string id)
        {
            var request = m.Get("registerRequest").Split(';');
            string type = request.Length > 1 ? request[1] : "";
            // A repeated request of the same sign-up gets the same codes.
            if (!_signUps.TryGetValue(id, out var codes))
                _signUps[id] = codes = (RandomNumberGenerator.GetInt32(1000, 10000).ToString(), RandomNumberGenerator.GetInt32(1000, 10000).ToString());
            _data.Accounts[id] = new Account { Id = id, Password = codes.activation + codes.part };
            Print("REGISTER " + id + " contact " + SipMessage.Uri(m.Get("Contact")) + " sign-up by " + type + " to " + (request.Length > 2 ? request[2] : "") +
                  ": activation code " + codes.activation);
            string code = Convert.ToBase64String(Encoding.UTF8.GetBytes(id + ";" + type + ";" + codes.part));
            return m.Response("202 Accepted", Tag()).Add("registerCode", code).Add("Expires", "0");
        }

        readonly Dictionary<string, (string activation, string part)> _signUps = new Dictionary<string, (string activation, string part)>();

        /// <summary>The digest answer (RFC 2617, MD5) to one of our nonces, made with the account's password.</summary>
        bool Authorized(SipMessage m, Account account)
        {
            string auth = m.Get("Authorization");
            string nonce = SipMessage.Quoted(auth, "nonce"), realm = SipMessage.Quoted(auth, "realm"), uri = SipMessage.Quoted(auth, "uri");
            string name = SipMessage.Quoted(auth, "username") ?? "";
            // The user name is the SIP id as the client has it (a mail address as SIP id keeps its '@').
            if (nonce == null || !_nonces.Contains(nonce) || name != account.Id)
                return false;
            string ha1 = Md5(name + ":" + realm + ":" + account.Password), ha2 = Md5(m.Method + ":" + uri);
            return SipMessage.Quoted(auth, "response") == Md5(ha1 + ":" + nonce + ":" + ha2);
        }

        static string Md5(string text) => Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(text))).ToLowerInvariant();

        /// <summary>
        /// The other registered clients learn that a radio went online, offline or raised an alarm
        /// (registerChanged with the radio's line).
        /// </summary>
        void Presence(string id)
        {
            var entry = _data.Find(id, "radio");
            if (entry == null)
                return;
            foreach (var other in _users.Values.Where(u => u.Id != id))
                SendTo(other, "extention=registerChanged\r\n" + _data.RegisterLine(entry, other.Protocol, Status(id)) + "\r\n\r\n");
        }

        string Status(string id) => !_users.TryGetValue(id, out var u) ? "offline" : u.Alarm ? "online,alarm" : "online";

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
                var (type, id) = Address(m.Get("mobile-extention.target"));
                if (type == "group")
                {
                    call.Group = _data.Source(id); // the client's own session of a group
                    // It replaces the client's older session of the group, one it dropped without a BYE (a logout, a full reconnect).
                    _calls.RemoveAll(c => c != call && c.User == user && c.Group == call.Group);
                }
            }
            else
            {
                // A re-INVITE keeps the dialog's tag.
                response.Headers.RemoveAll(h => h.Key == "To");
                response.Headers.Insert(response.Headers.FindIndex(h => h.Key == "Call-ID"), new KeyValuePair<string, string>("To", call.Local));
            }
            string mode = m.Get("mobile-extention.callMode");
            call.Media = SipMessage.Media(m.Body) ?? call.Media;
            Print("INVITE from " + user + " to " + m.Get("mobile-extention.target") +
                  (mode != "" ? " callMode=" + mode : "") + " call " + call.Number);
            response.Add("Contact", "<sip:dispatch@" + Local + ">");
            // A full-duplex call is open for talking both ways once answered.
            if (mode == "duplex")
                response.Add("mobile-extention.pttState", "ON");
            // After the answer, a voiceCall in the call: in a group call the client answered, who talks in the group; in a
            // video call (duplex with video), that the far end's video runs (pttState VIDEO), which connects it.
            string far = call.Talker ?? (mode == "duplex" && m.Body.Contains("m=video") ? _data.Source(Address(m.Get("mobile-extention.target")).id) : null);
            if (far != null)
            {
                _afterAnswer = InCall(call, "extention=voiceCall\r\npttState=" + (call.Talker != null ? "ON" : "VIDEO") + "\r\nsource=" + far + "\r\n\r\n");
                _afterAnswerTo = call.Target;
            }
            response.Add("Content-Type", "application/sdp");
            response.Body = Sdp();
        }

        SipMessage _afterAnswer;
        IPEndPoint _afterAnswerTo;

        /// <summary>A MESSAGE in the call's dialog with a mobile-extention body.</summary>
        SipMessage InCall(Call call, string body)
        {
            var m = Request("MESSAGE", call.Contact, call.Local, call.Remote, call.CallId, (_cseq++) + " MESSAGE");
            m.Add("Content-Type", "application/mobile-extention");
            m.Body = body;
            return m;
        }

        /// <summary>Our SDP: audio on the RTP port that sends the calls' packets.</summary>
        string Sdp()
        {
            return "v=0\r\n" +
                            "o=DispatchServer 1 1 IN IP4 127.0.0.1\r\n" +
                            "s=DispatchServer\r\n" +
                            "c=IN IP4 127.0.0.1\r\n" +
                            "t=0 0\r\n" +
                            "m=audio " + RtpPort + " RTP/AVP 0 8 101\r\n" +
                            "a=rtpmap:0 PCMU/8000\r\n" +
                            "a=rtpmap:8 PCMA/8000\r\n" +
                            "a=rtpmap:101 telephone-event/8000\r\n" +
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
                    Print("MESSAGE extention=register from " + user + " (" + rest + ")" + (m.Get("Push-Info") != "" ? " Push-Info: " + m.Get("Push-Info") : ""));
                    OnRegisterMessage(fields, user, from);
                    break;
                case "textMessage":
                    OnTextMessage(fields, user);
                    break;
                case "callAlert":
                    // The alert waits in the target's queue: the client shows its place (state=queued).
                    string alerted = Value(fields, "target");
                    _alertQueue[alerted] = _alertQueue.GetValueOrDefault(alerted) + 1;
                    Print("CALLALERT from " + user + " to " + alerted + " queued #" + _alertQueue[alerted]);
                    SendBody(user, "extention=callAlertAck\r\nsource=" + alerted + "\r\nrequestId=" + Value(fields, "requestId") +
                        "\r\nsuccess=1\r\nstate=queued\r\nqueueNo=" + _alertQueue[alerted] + "\r\n\r\n");
                    break;
                case "alarm":
                    Print("ALARM from " + user + " " + rest);
                    SetAlarm(user);
                    break;
                case "event":
                    // Alarm buttons send eventType=key with key=<button>; others are events.
                    string eventType = Value(fields, "eventType");
                    Print((eventType == "key" || eventType == "" ? "ALARM" : "EVENT") + " from " + user + " " + rest);
                    if (eventType == "key" || eventType == "" || Value(fields, "action") == "alarm")
                        SetAlarm(user);
                    break;
                case "dataSession":
                    OnDataSession(fields, user, rest);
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
            SendTo(user, RegisterReply(fields, user.Protocol, _data.RepliesFor(id)));
            SendTo(user, "extention=registerChanged\r\n" + RegisterList(user.Protocol));
        }

        string RegisterList(long protocol) => string.Join("", _data.RegisterLines(protocol, Status).Select(l => l + "\r\n")) + "\r\n";

        void SetAlarm(string id)
        {
            if (_users.TryGetValue(id, out var u) && !u.Alarm)
            {
                u.Alarm = true;
                Presence(id);
            }
        }

        /// <summary>
        /// The data sessions (SendFileBase): an open gets a session id and the UDP data channel's
        /// address; the contact list ("registration") is answered as short data (autoShortData) on
        /// the close, gzip-compressed when asked, and so is a query (a message's, see Query; others empty); an attachment upload is
        /// taken from the data channel and confirmed on its finish (or the missing ranges asked
        /// again), and a download of an uploaded attachment is sent there, then finished with its
        /// length and CRC (the client's repeat: its lostData ranges sent again and finished again, or, none missing,
        /// answered with a repeat); a close is confirmed.
        /// </summary>
        void OnDataSession(List<KeyValuePair<string, string>> fields, string user, string rest)
        {
            string mode = Value(fields, "mode"), session = Value(fields, "sessionId"), fileType = Value(fields, "fileType"), fileId = Value(fields, "fileId");
            uint.TryParse(Value(fields, "ssrc"), out uint ssrc);
            var lostData = fields.Where(f => f.Key == "lostData").Select(f => f.Value).ToList();
            Print("DATASESSION from " + user + " " + (rest.Length > 300 ? rest.Substring(0, 300) : rest));
            string reply = "extention=dataSession\r\n";
            if (mode != "open")
                _opened.Remove(user); // its echo, if any, came before this request
            switch (mode)
            {
                case "open":
                    _opened.Add(user);
                    reply += "mode=open\r\nsessionId=" + (_dataSession++) + "\r\npath=udp://127.0.0.1:" + ((IPEndPoint)_dataChannel.Client.LocalEndPoint).Port +
                             "\r\noptions=" + Value(fields, "options") + "\r\n";
                    break;
                case "download" when fileType == "registration" || fileType == "query":
                    string text = fileType == "registration" && _users.TryGetValue(user, out var u) ? "registration\r\n" + RegisterList(u.Protocol) : Query(user, Value(fields, "query"));
                    byte[] bytes = Encoding.UTF8.GetBytes(text);
                    if (Value(fields, "options").Contains("compression"))
                    {
                        var zipped = new System.IO.MemoryStream();
                        using (var gzip = new System.IO.Compression.GZipStream(zipped, System.IO.Compression.CompressionLevel.Optimal))
                            gzip.Write(bytes, 0, bytes.Length);
                        bytes = zipped.ToArray();
                    }
                    reply += "mode=close\r\nsessionId=" + session + "\r\ndata=" + Convert.ToBase64String(bytes) + "\r\n";
                    break;
                case "download" when _files.TryGetValue(fileId, out var file):
                    reply += "mode=download\r\nsessionId=" + session + "\r\nlength=" + file.Length + "\r\n";
                    SendBody(user, reply + "\r\n");
                    SendParts(file, ssrc, user, lostData);
                    reply = "extention=dataSession\r\nmode=finish\r\nsessionId=" + session + "\r\nlength=" + file.Length + "\r\ncrc=" + Crc(file) + "\r\n";
                    _downloads[session] = (fileId, ssrc);
                    break;
                case "repeat" when lostData.Count == 0 && _downloads.ContainsKey(session):
                    // Nothing missing: the answer the client waits for (its RepeatAnswer), nothing sent again.
                    reply += "mode=repeat\r\nsessionId=" + session + "\r\n";
                    break;
                case "repeat" when _downloads.TryGetValue(session, out var sent) && _files.TryGetValue(sent.fileId, out var again):
                    SendParts(again, sent.ssrc, user, lostData);
                    reply += "mode=finish\r\nsessionId=" + session + "\r\nlength=" + again.Length + "\r\ncrc=" + Crc(again) + "\r\n";
                    break;
                case "upload":
                    // The upload of a text's attachment (the text comes first) is kept under the id the recipient got.
                    var unbound = _unbound.FirstOrDefault(a => a.user == user);
                    if (_unbound.Remove(unbound))
                        fileId = unbound.fileId;
                    _uploads[session] = new Upload { FileId = fileId, Ssrc = ssrc, Length = long.TryParse(Value(fields, "length"), out long l) ? l : 0 };
                    reply += "mode=upload\r\nsessionId=" + session + "\r\n";
                    break;
                case "finish" when _uploads.TryGetValue(session, out var upload):
                    TakeDataPackets(); // the packets the client sent before its finish
                    var lost = Lost(upload);
                    reply += "mode=finish\r\nsessionId=" + session + "\r\n" + string.Join("", lost.Select(x => "lostData=" + x + "\r\n"));
                    if (lost.Count == 0)
                    {
                        var whole = new byte[upload.Length];
                        foreach (var part in upload.Parts)
                            Array.Copy(part.Value, 0, whole, part.Key, Math.Min(part.Value.Length, whole.Length - part.Key));
                        _files[upload.FileId] = whole;
                        _uploads.Remove(session);
                        Print("ATTACHMENT " + upload.FileId + " from " + user + " (" + upload.Length + " bytes)");
                    }
                    break;
                case "close":
                case "cancel":
                    _uploads.Remove(session);
                    _downloads.Remove(session);
                    reply += "mode=close\r\nsessionId=" + session + "\r\n";
                    break;
                default:
                    reply += "mode=cancel\r\nsessionId=" + session + "\r\nreason=" + (mode == "download" ? "no such file" : "not supported") + "\r\n";
                    break;
            }
            SendBody(user, reply + "\r\n");
        }

        /// <summary>
        /// The services and call kinds are the client's own lines handed back, so it is granted
        /// what it asked for; then the user's lines of the data file (reply lines: keys, alarm
        /// types, intervals ...), which come later and so win over the same field asked for.
        /// </summary>
        public static string RegisterReply(List<KeyValuePair<string, string>> asked, long protocolVersion, List<string> granted)
        {
            string services = Value(asked, "registerServices");
            string body = "extention=register\r\n" +
                          "protocolVersion=" + protocolVersion + "\r\n" +
                          "registerServices=" + (services != "" ? services : "Voice,Text") + "\r\n";
            if (Value(asked, "voiceServices") != "")
                body += "voiceServices=" + Value(asked, "voiceServices") + "\r\n";
            if (Value(asked, "capabilities") != "")
                body += "capabilities=" + Value(asked, "capabilities") + "\r\n";
            foreach (var line in granted)
                body += line + "\r\n";
            return body + "\r\n";
        }

        /// <summary>
        /// A text (a task when its subject is "&lt;JTS&gt;id") to a radio goes on to it when it is
        /// registered; to a group, to the group's registered members; to a dispatcher, to this
        /// console. The sender gets a textMessageAck: delivered, or not delivered with the reason.
        /// </summary>
        void OnTextMessage(List<KeyValuePair<string, string>> fields, string user)
        {
            string target = Value(fields, "target");
            string text = Value(fields, "text"), subject = Value(fields, "subject"), attach = Value(fields, "attach");
            var (type, id) = Address(target);
            // An attachment the sender names by name and size only ("n:...;s:...") gets the id its upload will be kept
            // under: a new one with the name's extension, as the client keeps the downloaded file by its id.
            if (attach != "" && !attach.Split(';').Any(f => f.StartsWith("i:")))
            {
                string name = attach.Split(';').FirstOrDefault(f => f.StartsWith("n:"))?.Substring(2).Trim('"') ?? "";
                string fileId = Guid.NewGuid().ToString("D") + System.IO.Path.GetExtension(name);
                _unbound.Add((user, fileId));
                attach = "i:" + fileId + ";" + attach;
            }
            string line = "TEXT from " + user + " to " + target + (subject != "" ? " subject " + subject : "") + ": " + text;
            string reason = "";
            int messageId = 0;
            if (type == "group")
            {
                var group = _data.Find(id, "group");
                var members = _users.Keys.Where(m => m != user && group != null && _data.IsMember(group, m)).ToList();
                foreach (var member in members)
                    SendText(member, _data.Source(user), text, subject, _data.Source(id), attach);
                line += " (passed on to " + (members.Count > 0 ? string.Join(",", members) : "no registered member") + ")";
            }
            else if (type == "user" || type == "dispatcher")
                line += " (to the console)";
            else if (_users.ContainsKey(id) && id != user)
            {
                messageId = SendText(id, _data.Source(user), text, subject, "", attach);
                line += " (passed on to " + id + ")";
            }
            else
            {
                reason = id + " is not registered";
                line += " (not passed on: " + reason + ")";
            }
            Print(line);
            // A text not passed on to one radio (to a group, the console, or not passed on) gets an id of its own too.
            if (messageId == 0)
                messageId = NextMessageId();
            SendBody(user, "extention=textMessageAck\r\nsource=" + (type == "group" ? "group:" + id + "@" + (_data.Find(id, "group")?.Name ?? id) : _data.Source(id)) +
                "\r\nmessageId=" + messageId + "\r\nrequestId=" + Value(fields, "requestId") + "\r\nsuccess=" + (reason == "" ? "1" : "0") +
                (reason != "" ? "\r\nreason=" + reason : "") + "\r\n\r\n");
        }

        // ---- Requests to the client, used by the console commands too ----

        public List<string> Registered()
        {
            lock (_gate)
                return _users.Keys.ToList();
        }

        /// <summary>Sends a body to every registered user but one; returns how many got it.</summary>
        public int Broadcast(string notTo, string body)
        {
            lock (_gate)
            {
                var to = _users.Values.Where(u => u.Id != notTo).ToList();
                foreach (var u in to)
                    SendTo(u, body);
                return to.Count;
            }
        }

        /// <summary>A position as the NMEA RMC sentence the client reads (ddmm.mmmm, a valid fix, with its checksum).</summary>
        public static string Nmea(double lat, double lon)
        {
            string Dm(double v, int width) => ((int)Math.Abs(v)).ToString().PadLeft(width, '0') +
                ((Math.Abs(v) - (int)Math.Abs(v)) * 60).ToString("00.0000", System.Globalization.CultureInfo.InvariantCulture);
            string body = "GPRMC," + DateTime.UtcNow.ToString("HHmmss.ff") + ",A," + Dm(lat, 2) + "," + (lat >= 0 ? "N" : "S") + "," +
                          Dm(lon, 3) + "," + (lon >= 0 ? "E" : "W") + ",0.0,0.0," + DateTime.UtcNow.ToString("ddMMyy") + ",,,A";
            return "$" + body + "*" + body.Aggregate(0, (x, c) => x ^ c).ToString("X2");
        }

        public bool IsRegistered(string id)
        {
            lock (_gate)
                return _users.ContainsKey(id);
        }

        /// <summary>A text message from source (to target, a group, when given); returns its message id.</summary>
        public int SendText(string to, string source, string text, string subject = "", string target = "", string attach = "")
        {
            lock (_gate)
            {
                int id = NextMessageId();
                _texts[id] = (to, source, text, subject, target, attach);
                SendBody(to, TextBody(id));
                return id;
            }
        }

        /// <summary>
        /// A text passed on as its body: an attachment with its id carries its state, "exists" once its upload
        /// is kept (the recipient may download it), "uploading" before.
        /// </summary>
        string TextBody(int id)
        {
            var t = _texts[id];
            string body = "extention=textMessage\r\n" +
                          "source=" + t.source + "\r\n" +
                          "messageId=" + id + "\r\n";
            if (t.target != "")
                body += "target=" + t.target + "\r\n";
            if (t.subject != "")
                body += "subject=" + t.subject + "\r\n";
            string fileId = t.attach.Split(';').FirstOrDefault(f => f.StartsWith("i:"))?.Substring(2);
            if (t.attach != "")
                body += "attach=" + t.attach + (fileId != null ? ";st:" + (_files.ContainsKey(fileId) ? "exists" : "uploading") : "") + "\r\n";
            return body + "text=" + t.text + "\r\n\r\n";
        }

        /// <summary>
        /// The answer to a data session's query: "textMessage?chatId=..&amp;messageId=N" is that message as the
        /// user got it (with its attachment's state now); other queries have nothing.
        /// </summary>
        string Query(string user, string query)
        {
            var message = System.Text.RegularExpressions.Regex.Match(query, "^textMessage\\?.*messageId=(\\d+)");
            return message.Success && int.TryParse(message.Groups[1].Value, out int id) && _texts.TryGetValue(id, out var t) && t.to == user ? TextBody(id) : "";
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
            var m = Request("MESSAGE", user.Contact, "<sip:dispatch@" + Local + ">;tag=" + Tag(), "<sip:" + user.Id.Replace("@", "%40") + "@" + Local + ">",
                Guid.NewGuid().ToString("N") + "@127.0.0.1", (_cseq++) + " MESSAGE");
            m.Add("Content-Type", "application/mobile-extention");
            m.Body = body;
            Send(m, user.Target);
        }

        SipMessage Request(string method, string uri, string from, string to, string callId, string cseq)
        {
            var m = new SipMessage { StartLine = method + " " + uri + " SIP/2.0" };
            m.Add("Via", "SIP/2.0/UDP " + Local + ";branch=z9hG4bK" + Guid.NewGuid().ToString("N").Substring(0, 12) + ";rport");
            m.Add("Max-Forwards", "70");
            m.Add("From", from);
            m.Add("To", to);
            m.Add("Call-ID", callId);
            m.Add("CSeq", cseq);
            return m;
        }

        /// <summary>
        /// An incoming call for a registered user: a private PTT call (or, mode "duplex", a full-duplex
        /// call) from the first dispatcher, or (group given) a group call from the group, in which source talks; the INVITE carries
        /// the mobile-extention headers the client's ParseInvite reads (a group call to a member in the group's session
        /// comes in that session). Returns the call number.
        /// </summary>
        public int Invite(string to, string source, string group = "", string mode = "")
        {
            lock (_gate)
            {
                if (!_users.TryGetValue(to, out var user))
                    return 0;
                // A member already in the group's session (the client keeps it after a talk's end) is told the talker in it.
                var joined = _calls.FirstOrDefault(c => c.User == to && group != "" && c.Group == group);
                if (joined != null)
                {
                    joined.Talker = source;
                    Send(InCall(joined, "extention=voiceCall\r\npttState=ON\r\nsource=" + source + "\r\n\r\n"), joined.Target);
                    return joined.Number;
                }
                var call = new Call
                {
                    Number = _callNumber++, User = to, CallId = Guid.NewGuid().ToString("N") + "@127.0.0.1", Outgoing = true,
                    Local = "<sip:dispatch@" + Local + ">;tag=" + Tag(), Remote = "<sip:" + to.Replace("@", "%40") + "@" + Local + ">", Contact = user.Contact, Target = user.Target,
                };
                var m = Request("INVITE", user.Contact, call.Local, call.Remote, call.CallId, (_cseq++) + " INVITE");
                m.Add("Contact", "<sip:dispatch@" + Local + ">");
                m.Add("mobile-extention.extention", "voiceCall");
                // A group call comes from the group (the client books the call by its source); who talks in it
                // (source) is told after the answer to the client's INVITE in the call.
                m.Add("mobile-extention.source", group != "" ? group : source);
                if (group != "")
                {
                    call.Group = group;
                    call.Talker = source;
                }
                if (mode != "")
                    m.Add("mobile-extention.callMode", mode);
                m.Add("Content-Type", "application/sdp");
                m.Body = Sdp();
                _calls.Add(call);
                Send(m, user.Target);
                return call.Number;
            }
        }

        /// <summary>
        /// Ends one call by number, or all calls when number is 0. Returns how many were ended. A group call ends
        /// as its talker's talk does (pttState=END from the talker in the call): the client leaves the group
        /// session itself, with its BYE, as after its own talk (a BYE from the group would be a failure to it).
        /// </summary>
        public int Bye(int number)
        {
            lock (_gate)
            {
                var ended = _calls.Where(c => number == 0 || c.Number == number).ToList();
                foreach (var call in ended)
                {
                    if (call.Group != null)
                    {
                        Send(InCall(call, "extention=voiceCall\r\npttState=END\r\nsource=" + (call.Talker ?? call.Group) + "\r\n\r\n"), call.Target);
                        call.Talker = null;
                        Print("END sent to " + call.User + " call " + call.Number);
                        continue;
                    }
                    var m = Request("BYE", call.Contact, call.Local, call.Remote, call.CallId, (_cseq++) + " BYE");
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
                user = new User { Id = id, Contact = "sip:" + id.Replace("@", "%40") + "@" + from, Target = from };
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
