// Stand-in for the SIP SDK (PortSIP VoIP SDK), which no package registry serves: the SIP engine
// behind PortSipLib. One UDP socket; one thread receives and answers, and
// between packets resends unanswered requests (RFC 3261 timers, 32 s limit = local 408) and
// refreshes the registration (answering a digest challenge, RFC 2617). Each call has a UDP socket of its
// own, its audio port, which takes its far end's RTP. State changes under one lock; sends run after it on the
// same thread, and the callbacks, queued in the order raised, on the engine's event thread (as the SDK's).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace PortSIP
{
    public partial class PortSipLib
    {
        const int Failed = -1;
        const int T1 = 500, T2 = 4000, TransactionTimeout = 32000;
        /// <summary>A real network never answers within the instant: the callers store the id a send
        /// returns right after it returns, so an answer's callbacks wait this long after the send and after
        /// the app's last call returned.</summary>
        const int MinAnswerMs = 50;

        readonly IPortSIPEvents _events;
        readonly object _lock = new object();
        Socket _socket;
        Thread _receiver;
        Queue<Action> _queue; // the callbacks raised and not yet run, for the event thread of the open engine
        int _sending; // calls (and received packets, ticks) whose sends are still going out
        DateTime _returned; // when a call of the app (not of the receive thread) last returned
        volatile bool _running;
        volatile bool _signalingSending, _signalingReceived;
        string _localIP = "127.0.0.1", _agent = "PortSIP stand-in";
        int _localPort;
        // Ids go on across restarts of the engine, as the app keeps its table of sent messages.
        static long _lastId;

        string _user, _displayName, _domain, _authName, _password;
        string _challenge; // the server's last WWW-Authenticate to a REGISTER
        IPEndPoint _server;

        string _regCallId, _regTag;
        int _regCSeq, _regExpires, _regRetries, _regRetriesLeft;
        DateTime? _regRefreshAt;

        readonly List<AddedHeader> _added = new List<AddedHeader>();
        readonly Dictionary<string, ClientTx> _clientTxs = new Dictionary<string, ClientTx>();
        readonly Dictionary<string, ServerTx> _serverTxs = new Dictionary<string, ServerTx>();
        readonly Dictionary<long, Session> _sessions = new Dictionary<long, Session>();
        readonly List<AUDIOCODEC_TYPE> _audioCodecs = new List<AUDIOCODEC_TYPE>();
        readonly List<VIDEOCODEC_TYPE> _videoCodecs = new List<VIDEOCODEC_TYPE>();
        readonly Dictionary<AUDIOCODEC_TYPE, int> _payloadTypes = new Dictionary<AUDIOCODEC_TYPE, int>();
        int _rtpPort = 10000;

        class AddedHeader { public long Id, SessionId; public string Method, Name, Value; public int MsgType; }

        /// <summary>A request sent by us, waiting for its final response (key: branch + method).</summary>
        class ClientTx
        {
            public SipMessage Sent;
            public IPEndPoint Target;
            public long SessionId, MessageId;
            public Session Session;
            public bool Initial, Unregister, Provisional;
            public DateTime SentAt, NextResend;
            public int Interval = T1;
        }

        /// <summary>A request received: its last response is sent again when the request comes again.</summary>
        class ServerTx { public string Response; public IPEndPoint To; public DateTime At; }

        class Session
        {
            public long Id;
            public bool Incoming, Answered, Established, Video;
            public string CallId, LocalTag, RemoteTag, LocalUri, LocalName, RemoteUri, RemoteName, RemoteTarget, LastAck;
            public IPEndPoint Peer, RemoteMedia;
            public Socket Rtp; // the call's media port: RTP from its far end raises onReceivedRTPPacket
            public int LocalSeq;
            public SipMessage Invite;
            public ClientTx InviteTx;
        }

        #region Runs under the lock, sends after it, callbacks on the event thread

        long Do(Func<List<Action>, long> action)
        {
            var work = new List<Action>();
            long result;
            lock (_lock)
            {
                result = _socket == null ? Failed : action(work);
                _sending++;
            }
            Run(work);
            lock (_lock)
            {
                _sending--;
                if (Thread.CurrentThread != _receiver)
                    _returned = DateTime.UtcNow;
                Monitor.PulseAll(_lock);
            }
            return result;
        }

        /// <summary>Runs the queued callbacks one at a time, in order, each once no call is sending: a call has
        /// returned its id before an event about what it sent comes. Ends when the engine is closed.</summary>
        void EventLoop(Queue<Action> queue)
        {
            while (true)
            {
                Action callback;
                lock (_lock)
                {
                    while (queue == _queue && (queue.Count == 0 || _sending > 0))
                        Monitor.Wait(_lock);
                    if (queue != _queue)
                        return;
                    callback = queue.Dequeue();
                }
                Run(new List<Action> { callback });
            }
        }

        static void Run(List<Action> work)
        {
            foreach (var item in work)
            {
                try
                {
                    item();
                }
                catch (Exception ex)
                {
                    Console.Error.WriteLine("PortSipLib: " + ex);
                }
            }
        }

        void Send(string text, IPEndPoint to, long sessionId, List<Action> work, bool report = true)
        {
            var socket = _socket;
            work.Add(() => socket.SendTo(Encoding.UTF8.GetBytes(text), to));
            if (report)
                Raise(() => { if (_signalingSending) _events.onSendingSignaling(sessionId, text); });
        }

        void Raise(Action callback)
        {
            _queue?.Enqueue(callback);
        }

        long NextId() => Interlocked.Increment(ref _lastId);

        #endregion

        #region Socket and receive thread

        int Open(string localIP, int localPort, string agent)
        {
            if (_socket != null)
                return Failed;
            IPAddress ip = IPAddress.Any;
            if (!string.IsNullOrEmpty(localIP) && !IPAddress.TryParse(localIP, out ip))
                return Failed;
            var socket = new Socket(ip.AddressFamily, SocketType.Dgram, ProtocolType.Udp);
            try
            {
                socket.Bind(new IPEndPoint(ip, localPort));
            }
            catch (SocketException)
            {
                socket.Dispose();
                return Failed;
            }
            socket.ReceiveTimeout = 200;
            _socket = socket;
            _localPort = ((IPEndPoint)socket.LocalEndPoint).Port;
            _localIP = ip.Equals(IPAddress.Any) ? "127.0.0.1" : ip.ToString();
            if (!string.IsNullOrEmpty(agent))
                _agent = agent;
            _running = true;
            _receiver = new Thread(ReceiveLoop) { IsBackground = true, Name = "PortSipLib " + _localPort };
            _receiver.Start();
            var queue = _queue = new Queue<Action>();
            new Thread(() => EventLoop(queue)) { IsBackground = true, Name = "PortSipLib events " + _localPort }.Start();
            return 0;
        }

        void Close()
        {
            Thread receiver;
            lock (_lock)
            {
                _running = false;
                _socket?.Close();
                _socket = null;
                _queue = null; // what is queued is dropped
                Monitor.PulseAll(_lock);
                foreach (var s in _sessions.Values)
                    s.Rtp?.Close();
                receiver = _receiver;
                _receiver = null;
                _clientTxs.Clear();
                _serverTxs.Clear();
                _sessions.Clear();
                _regCallId = null;
                _regRefreshAt = null;
            }
            if (receiver != null && receiver != Thread.CurrentThread)
                receiver.Join(1000);
        }

        void ReceiveLoop()
        {
            var socket = _socket;
            var buffer = new byte[65535];
            while (_running && socket == _socket)
            {
                try
                {
                    EndPoint from = new IPEndPoint(IPAddress.Any, 0);
                    int length = socket.ReceiveFrom(buffer, ref from);
                    var message = SipMessage.Parse(Encoding.UTF8.GetString(buffer, 0, length));
                    if (message != null && message.IsResponse)
                        HandleResponse(message, (IPEndPoint)from);
                    else if (message != null)
                        HandleRequest(message, (IPEndPoint)from);
                }
                catch (SocketException ex) when (ex.SocketErrorCode == SocketError.TimedOut || ex.SocketErrorCode == SocketError.ConnectionReset)
                {
                }
                catch (Exception ex)
                {
                    if (_running)
                        Console.Error.WriteLine("PortSipLib: " + ex);
                }
                if (_running)
                    Tick();
            }
        }

        /// <summary>Resends and times out our requests, forgets old answers, refreshes the registration.</summary>
        void Tick()
        {
            Do(work =>
            {
                var now = DateTime.UtcNow;
                foreach (var pair in _clientTxs.ToList())
                {
                    var tx = pair.Value;
                    if (tx.Provisional)
                        continue; // an INVITE that rings: waits for the far end
                    if ((now - tx.SentAt).TotalMilliseconds >= TransactionTimeout)
                    {
                        _clientTxs.Remove(pair.Key);
                        OnFinal(tx, 408, "Request Timeout", null, null, work);
                    }
                    else if (now >= tx.NextResend)
                    {
                        Send(tx.Sent.Text, tx.Target, tx.SessionId, work, false);
                        tx.Interval = tx.Sent.Method == "INVITE" ? tx.Interval * 2 : Math.Min(tx.Interval * 2, T2);
                        tx.NextResend = now.AddMilliseconds(tx.Interval);
                    }
                }
                foreach (var pair in _serverTxs.Where(p => (now - p.Value.At).TotalMilliseconds > 2 * TransactionTimeout).ToList())
                    _serverTxs.Remove(pair.Key);
                if (_regRefreshAt != null && now >= _regRefreshAt)
                {
                    _regRefreshAt = null;
                    SendRegister(_regExpires, work);
                }
                return 0;
            });
        }

        #endregion

        #region Building messages

        string OurUri => "sip:" + (string.IsNullOrEmpty(_user) ? "" : _user + "@") + (_domain ?? _localIP + ":" + _localPort);
        string Contact => "<sip:" + (string.IsNullOrEmpty(_user) ? "" : _user + "@") + _localIP + ":" + _localPort + ">";
        static string NewToken() => Guid.NewGuid().ToString("N").Substring(0, 12);
        static string NameAddr(string name, string uri, string tag) =>
            (string.IsNullOrEmpty(name) ? "" : "\"" + name + "\" ") + "<" + uri + ">" + (string.IsNullOrEmpty(tag) ? "" : ";tag=" + tag);

        /// <summary>"sip:..." as is; "user@host" and "user" (at our domain) made into a sip: URI.</summary>
        string FullUri(string to)
        {
            to = (to ?? "").Trim();
            if (to.StartsWith("sip:", StringComparison.OrdinalIgnoreCase) || to.StartsWith("sips:", StringComparison.OrdinalIgnoreCase))
                return to;
            return "sip:" + to + (to.Contains('@') ? "" : "@" + _domain);
        }

        string Request(string method, string uri, string from, string to, string callId, int cseq, string branch,
            long sessionId, string contentType, string body, bool applyAdded, params string[] extra)
        {
            var headers = new List<string[]>
            {
                new[] { "Via", "SIP/2.0/UDP " + _localIP + ":" + _localPort + ";branch=" + branch + ";rport" },
                new[] { "Max-Forwards", "70" },
                new[] { "From", from },
                new[] { "To", to },
                new[] { "Call-ID", callId },
                new[] { "CSeq", cseq + " " + method },
            };
            if (method != "ACK" && method != "CANCEL")
                headers.Add(new[] { "Contact", Contact });
            headers.Add(new[] { "User-Agent", _agent });
            for (int i = 0; i + 1 < extra.Length; i += 2)
                headers.Add(new[] { extra[i], extra[i + 1] });
            if (contentType != null)
                headers.Add(new[] { "Content-Type", contentType });
            return Text(method + " " + uri + " SIP/2.0", headers, body, sessionId, method, true, applyAdded);
        }

        string Response(SipMessage request, int code, string reason, string toTag, long sessionId, string contentType = null, string body = "")
        {
            var headers = request.Headers.Where(h => h[0] == "Via").ToList();
            string to = request["To"];
            if (code > 100 && !string.IsNullOrEmpty(toTag) && SipMessage.Param(to, "tag") == null)
                to += ";tag=" + toTag;
            headers.Add(new[] { "From", request["From"] });
            headers.Add(new[] { "To", to });
            headers.Add(new[] { "Call-ID", request["Call-ID"] });
            headers.Add(new[] { "CSeq", request["CSeq"] });
            if (code >= 200 && code < 300 && (request.Method == "INVITE" || request.Method == "OPTIONS"))
                headers.Add(new[] { "Contact", Contact });
            if (request.Method == "OPTIONS" || code == 405)
                headers.Add(new[] { "Allow", "INVITE, ACK, CANCEL, BYE, OPTIONS, MESSAGE, INFO, NOTIFY" });
            headers.Add(new[] { "User-Agent", _agent });
            if (contentType != null)
                headers.Add(new[] { "Content-Type", contentType });
            return Text("SIP/2.0 " + code + " " + reason, headers, body, sessionId, request.Method, false, true);
        }

        /// <summary>The message text: the headers added by the app (a header of the same name gets the
        /// added value, but a call's Call-ID stays), then Content-Length and the body.</summary>
        string Text(string startLine, List<string[]> headers, string body, long sessionId, string method, bool request, bool applyAdded)
        {
            if (applyAdded)
            {
                foreach (var added in _added.Where(h => (h.SessionId == -1 || h.SessionId == sessionId)
                    && (string.Equals(h.Method, "ALL", StringComparison.OrdinalIgnoreCase) || string.Equals(h.Method, method, StringComparison.OrdinalIgnoreCase))
                    && (request ? h.MsgType != 2 : h.MsgType != 1)))
                {
                    var same = headers.FirstOrDefault(h => string.Equals(h[0], added.Name, StringComparison.OrdinalIgnoreCase));
                    if (same == null)
                        headers.Add(new[] { added.Name, added.Value });
                    else if (sessionId == 0 || !string.Equals(same[0], "Call-ID", StringComparison.OrdinalIgnoreCase))
                        same[1] = added.Value;
                }
            }
            var text = new StringBuilder(startLine + "\r\n");
            foreach (var h in headers)
                text.Append(h[0] + ": " + h[1] + "\r\n");
            body = body ?? "";
            text.Append("Content-Length: " + Encoding.UTF8.GetByteCount(body) + "\r\n\r\n" + body);
            return text.ToString();
        }

        AddedHeader FindAdded(long sessionId, string method, int msgType, string name) =>
            _added.FirstOrDefault(h => h.SessionId == sessionId && h.MsgType == msgType
                && string.Equals(h.Method, method, StringComparison.OrdinalIgnoreCase) && string.Equals(h.Name, name, StringComparison.OrdinalIgnoreCase));

        /// <summary>Sends a request as a client transaction, which resends it until it is answered.</summary>
        ClientTx Start(string text, IPEndPoint target, long sessionId, List<Action> work)
        {
            var now = DateTime.UtcNow;
            var tx = new ClientTx { Sent = SipMessage.Parse(text), Target = target, SessionId = sessionId, SentAt = now, NextResend = now.AddMilliseconds(T1) };
            _clientTxs[tx.Sent.Branch + " " + tx.Sent.Method] = tx;
            Send(text, target, sessionId, work);
            return tx;
        }

        string Sdp(bool audio, bool video, string direction, Session s)
        {
            var sdp = new StringBuilder("v=0\r\no=- " + _localPort + " " + NextId() + " IN IP4 " + _localIP + "\r\ns=-\r\nc=IN IP4 " + _localIP + "\r\nt=0 0\r\n");
            if (audio)
            {
                var codecs = _audioCodecs.Count > 0 ? _audioCodecs : new List<AUDIOCODEC_TYPE> { AUDIOCODEC_TYPE.AUDIOCODEC_PCMU };
                var types = codecs.Select(c => _payloadTypes.TryGetValue(c, out var pt) ? pt : (int)c).ToList();
                sdp.Append("m=audio " + OpenRtp(s) + " RTP/AVP " + string.Join(" ", types) + "\r\n");
                for (int i = 0; i < codecs.Count; i++)
                    sdp.Append("a=rtpmap:" + types[i] + " " + CodecName(codecs[i]) + "\r\n");
                sdp.Append("a=" + direction + "\r\n");
            }
            if (video)
            {
                var codecs = _videoCodecs.Count > 0 ? _videoCodecs : new List<VIDEOCODEC_TYPE> { VIDEOCODEC_TYPE.VIDEOCODEC_H264 };
                sdp.Append("m=video " + (OpenRtp(s) + 2) + " RTP/AVP " + string.Join(" ", codecs.Select(c => (int)c)) + "\r\n");
                foreach (var c in codecs)
                    sdp.Append("a=rtpmap:" + (int)c + (c == VIDEOCODEC_TYPE.VIDEOCODEC_VP8 ? " VP8/90000" : " H264/90000") + "\r\n");
                sdp.Append("a=" + direction + "\r\n");
            }
            return sdp.ToString();
        }

        /// <summary>Binds the call's media port (the first free one from the RTP range; its video's is the next but one) and starts its receive thread.</summary>
        int OpenRtp(Session s)
        {
            for (int port = _rtpPort; s.Rtp == null && port < _rtpPort + 200; port += 4)
            {
                var socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
                try
                {
                    socket.Bind(new IPEndPoint(IPAddress.Any, port));
                    socket.ReceiveTimeout = 200;
                    s.Rtp = socket;
                    new Thread(() => RtpLoop(socket, s)) { IsBackground = true, Name = "PortSipLib RTP " + port }.Start();
                }
                catch (SocketException)
                {
                    socket.Dispose();
                }
            }
            return s.Rtp != null ? ((IPEndPoint)s.Rtp.LocalEndPoint).Port : _rtpPort;
        }

        /// <summary>The calls being recorded: the file, whether the far end's audio goes in, and since when the microphone's (outgoing only).</summary>
        readonly Dictionary<long, (System.IO.FileStream file, bool incoming, DateTime? outgoingSince)> _records = new Dictionary<long, (System.IO.FileStream file, bool incoming, DateTime? outgoingSince)>();

        /// <summary>A recording of a call: a WAV file (PCM, 16 bit, 8 kHz, mono) whose sizes stopRecord writes. The far end's
        /// audio goes in as it comes; this device's microphone is silent, so an outgoing-only one holds silence for the time it records.</summary>
        int StartRecord(long sessionId, string folder, string name, RECORDING_FILEFORMAT format, RECORD_MODE mode)
        {
            lock (_lock)
            {
                if (!_sessions.ContainsKey(sessionId) || _records.ContainsKey(sessionId) || string.IsNullOrEmpty(folder) || string.IsNullOrEmpty(name))
                    return Failed;
                string ext = format == RECORDING_FILEFORMAT.RECORDING_FILEFORMAT_MP3 ? ".mp3" : format == RECORDING_FILEFORMAT.RECORDING_FILEFORMAT_AMR ? ".amr" :
                    format == RECORDING_FILEFORMAT.FILEFORMAT_WMV ? ".wmv" : format == RECORDING_FILEFORMAT.FILEFORMAT_MP4 ? ".mp4" : ".wav";
                try
                {
                    System.IO.Directory.CreateDirectory(folder);
                    var file = new System.IO.FileStream(System.IO.Path.Combine(folder, name + ext), System.IO.FileMode.Create);
                    var header = new byte[44];
                    Encoding.ASCII.GetBytes("RIFF").CopyTo(header, 0);
                    Encoding.ASCII.GetBytes("WAVEfmt ").CopyTo(header, 8);
                    BitConverter.GetBytes(16).CopyTo(header, 16);
                    BitConverter.GetBytes((short)1).CopyTo(header, 20);
                    BitConverter.GetBytes((short)1).CopyTo(header, 22);
                    BitConverter.GetBytes(8000).CopyTo(header, 24);
                    BitConverter.GetBytes(16000).CopyTo(header, 28);
                    BitConverter.GetBytes((short)2).CopyTo(header, 32);
                    BitConverter.GetBytes((short)16).CopyTo(header, 34);
                    Encoding.ASCII.GetBytes("data").CopyTo(header, 36);
                    file.Write(header, 0, header.Length);
                    _records[sessionId] = (file, mode == RECORD_MODE.RECORD_MODE_IN_ONLY || mode == RECORD_MODE.RECORD_MODE_MIXED,
                        mode == RECORD_MODE.RECORD_MODE_OUT_ONLY ? DateTime.UtcNow : null);
                    return 0;
                }
                catch (Exception)
                {
                    return Failed;
                }
            }
        }

        int StopRecord(long sessionId)
        {
            lock (_lock)
            {
                if (!_records.Remove(sessionId, out var record))
                    return Failed;
                if (record.outgoingSince is DateTime since)
                {
                    // The microphone's silence: 16-bit samples, 8000 a second, for the time it was recorded.
                    var silence = new byte[16 * (int)(DateTime.UtcNow - since).TotalMilliseconds];
                    record.file.Write(silence, 0, silence.Length);
                }
                long length = record.file.Length;
                record.file.Seek(4, System.IO.SeekOrigin.Begin);
                record.file.Write(BitConverter.GetBytes((int)(length - 8)), 0, 4);
                record.file.Seek(40, System.IO.SeekOrigin.Begin);
                record.file.Write(BitConverter.GetBytes((int)(length - 44)), 0, 4);
                record.file.Dispose();
                return 0;
            }
        }

        /// <summary>A G.711 RTP packet's samples (PCMU payload type 0, PCMA 8) as 16-bit PCM; null for other payloads.</summary>
        static byte[] Pcm(byte[] packet, int length)
        {
            int type = packet[1] & 0x7F, start = 12 + 4 * (packet[0] & 0x0F);
            if ((type != 0 && type != 8) || length <= start)
                return null;
            var pcm = new byte[(length - start) * 2];
            for (int i = start; i < length; i++)
            {
                int sample;
                if (type == 0)
                {
                    int u = ~packet[i] & 0xFF, t = ((u & 0x0F) << 3) + 0x84;
                    t <<= (u & 0x70) >> 4;
                    sample = (u & 0x80) != 0 ? 0x84 - t : t - 0x84;
                }
                else
                {
                    int a = packet[i] ^ 0x55, seg = (a & 0x70) >> 4, t = (a & 0x0F) << 4;
                    t = seg == 0 ? t + 8 : seg == 1 ? t + 0x108 : (t + 0x108) << (seg - 1);
                    sample = (a & 0x80) != 0 ? t : -t;
                }
                pcm[(i - start) * 2] = (byte)sample;
                pcm[(i - start) * 2 + 1] = (byte)(sample >> 8);
            }
            return pcm;
        }

        /// <summary>RTP from a call's far end to the call's media port raises onReceivedRTPPacket for that call (and goes into its
        /// recording); the port closes when the call is gone.</summary>
        void RtpLoop(Socket socket, Session s)
        {
            var buffer = new byte[2048];
            while (true)
            {
                lock (_lock)
                {
                    if (!_running || !_sessions.ContainsKey(s.Id))
                    {
                        socket.Close();
                        return;
                    }
                }
                try
                {
                    EndPoint from = new IPEndPoint(IPAddress.Any, 0);
                    int length = socket.ReceiveFrom(buffer, ref from);
                    var packet = buffer.Take(length).ToArray();
                    bool heard;
                    lock (_lock)
                    {
                        heard = s.Established && from.Equals(s.RemoteMedia);
                        if (heard && _records.TryGetValue(s.Id, out var record) && record.incoming && Pcm(packet, length) is byte[] pcm)
                            record.file.Write(pcm, 0, pcm.Length);
                    }
                    if (heard)
                        Run(new List<Action> { () => _events.onReceivedRTPPacket(s.Id, true, packet, length) });
                }
                catch (Exception)
                {
                    // No packet within the wait (or the port closed): the loop looks whether the call is still there.
                }
            }
        }

        long SendDtmf(long sessionId, DTMF_METHOD method, int code, int duration, List<Action> work)
        {
            if (!InDialog(sessionId, out var s) || code < 0 || code > 15)
                return Failed;
            if (method == DTMF_METHOD.DTMF_INFO)
            {
                SendInDialog(s, "INFO", "application/dtmf-relay", "Signal=" + "0123456789*#ABCD"[code] + "\r\nDuration=" + duration + "\r\n", work);
                return 0;
            }
            if (s.RemoteMedia == null || s.Rtp == null)
                return Failed;
            // RFC 2833 telephone-event (payload type 101): the start, then the end sent three times.
            var rtp = s.Rtp;
            var to = s.RemoteMedia;
            uint ssrc = (uint)s.Id, stamp = (uint)Environment.TickCount;
            for (int i = 0; i < 4; i++)
            {
                int units = (i == 0 ? 1 : duration) * 8;
                byte[] p = { 0x80, (byte)((i == 0 ? 0x80 : 0) | 101), 0, (byte)i, (byte)(stamp >> 24), (byte)(stamp >> 16), (byte)(stamp >> 8), (byte)stamp,
                    (byte)(ssrc >> 24), (byte)(ssrc >> 16), (byte)(ssrc >> 8), (byte)ssrc, (byte)code, (byte)((i == 0 ? 0 : 0x80) | 10), (byte)(units >> 8), (byte)units };
                work.Add(() => rtp.SendTo(p, to));
            }
            return 0;
        }

        static string CodecName(AUDIOCODEC_TYPE codec) => codec switch
        {
            AUDIOCODEC_TYPE.AUDIOCODEC_PCMA => "PCMA/8000",
            AUDIOCODEC_TYPE.AUDIOCODEC_G729 => "G729/8000",
            AUDIOCODEC_TYPE.AUDIOCODEC_AMR => "AMR/8000",
            AUDIOCODEC_TYPE.AUDIOCODEC_AMRWB => "AMR-WB/16000",
            AUDIOCODEC_TYPE.AUDIOCODEC_SPEEX => "speex/8000",
            AUDIOCODEC_TYPE.AUDIOCODEC_SPEEXWB => "speex/16000",
            AUDIOCODEC_TYPE.AUDIOCODEC_OPUS => "opus/48000/2",
            AUDIOCODEC_TYPE.AUDIOCODEC_G7221 => "G7221/16000",
            _ => "PCMU/8000",
        };

        static string Reason(int code) => code switch
        {
            100 => "Trying",
            180 => "Ringing",
            200 => "OK",
            404 => "Not Found",
            405 => "Method Not Allowed",
            406 => "Not Acceptable",
            408 => "Request Timeout",
            480 => "Temporarily Unavailable",
            481 => "Call/Transaction Does Not Exist",
            486 => "Busy Here",
            487 => "Request Terminated",
            488 => "Not Acceptable Here",
            603 => "Decline",
            _ => "Rejected",
        };

        #endregion

        #region Our requests

        int SetUser(string userName, string displayName, string userDomain, string sipServer, int sipServerPort, string outboundServer, int outboundServerPort)
        {
            if (_socket == null || string.IsNullOrEmpty(userName) || string.IsNullOrEmpty(sipServer))
                return Failed;
            int port = sipServerPort > 0 ? sipServerPort : 5060;
            var server = string.IsNullOrEmpty(outboundServer)
                ? Resolve(sipServer, port)
                : Resolve(outboundServer, outboundServerPort > 0 ? outboundServerPort : 5060);
            if (server == null)
                return Failed;
            // RFC 3261: an '@' in the user part (a mail address as SIP id) is escaped.
            _user = userName.Replace("@", "%40");
            _displayName = displayName;
            _domain = !string.IsNullOrEmpty(userDomain) ? userDomain : port == 5060 ? sipServer : sipServer + ":" + port;
            _server = server;
            if (_socket.LocalEndPoint is IPEndPoint local && local.Address.Equals(IPAddress.Any))
                _localIP = LocalAddressFor(server);
            return 0;
        }

        static IPEndPoint Resolve(string host, int port)
        {
            try
            {
                if (!IPAddress.TryParse(host, out var ip))
                    ip = Dns.GetHostAddresses(host).FirstOrDefault(a => a.AddressFamily == AddressFamily.InterNetwork);
                return ip == null ? null : new IPEndPoint(ip, port);
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>The address of this machine that the server is reached from (what goes in Via and Contact).</summary>
        static string LocalAddressFor(IPEndPoint server)
        {
            try
            {
                using var probe = new Socket(server.AddressFamily, SocketType.Dgram, ProtocolType.Udp);
                probe.Connect(server);
                return ((IPEndPoint)probe.LocalEndPoint).Address.ToString();
            }
            catch (SocketException)
            {
                return "127.0.0.1";
            }
        }

        long Register(int expires, int retryTimes, List<Action> work)
        {
            if (_server == null)
                return Failed;
            _regExpires = expires;
            _regRetries = _regRetriesLeft = retryTimes;
            _regRefreshAt = null;
            SendRegister(expires, work);
            return 0;
        }

        long Unregister(List<Action> work)
        {
            _regRefreshAt = null;
            _regRetriesLeft = 0;
            if (_regCallId == null || _server == null)
                return 0;
            SendRegister(0, work).Unregister = true;
            _regCallId = null;
            return 0;
        }

        ClientTx SendRegister(int expires, List<Action> work)
        {
            if (_regCallId == null)
            {
                _regCallId = NewToken() + "@" + _localIP;
                _regTag = NewToken();
            }
            string aor = "sip:" + _user + "@" + _domain;
            var extra = new List<string> { "Expires", expires.ToString() };
            if (_challenge != null)
                extra.AddRange(new[] { "Authorization", Authorization("REGISTER", "sip:" + _domain) });
            string text = Request("REGISTER", "sip:" + _domain, NameAddr(_displayName, aor, _regTag), NameAddr(null, aor, null),
                _regCallId, ++_regCSeq, "z9hG4bK" + NewToken(), 0, null, "", true, extra.ToArray());
            return Start(text, _server, 0, work);
        }

        /// <summary>The digest answer (RFC 2617, MD5, no qop) to the server's last challenge.</summary>
        string Authorization(string method, string uri)
        {
            string realm = SipMessage.Quoted(_challenge, "realm"), nonce = SipMessage.Quoted(_challenge, "nonce");
            string ha1 = Md5(_authName + ":" + realm + ":" + _password), ha2 = Md5(method + ":" + uri);
            return "Digest username=\"" + _authName + "\", realm=\"" + realm + "\", nonce=\"" + nonce + "\", uri=\"" + uri +
                "\", response=\"" + Md5(ha1 + ":" + nonce + ":" + ha2) + "\", algorithm=MD5";
        }

        static string Md5(string text) =>
            Convert.ToHexString(System.Security.Cryptography.MD5.HashData(Encoding.UTF8.GetBytes(text))).ToLowerInvariant();

        long SendOutOfDialogMessage(string to, string contentType, string body, List<Action> work)
        {
            if (_server == null)
                return Failed;
            string uri = FullUri(to);
            string text = Request("MESSAGE", uri, NameAddr(_displayName, OurUri, NewToken()), NameAddr(null, uri, null),
                NewToken() + "@" + _localIP, 1, "z9hG4bK" + NewToken(), 0, contentType, body, true);
            var tx = Start(text, _server, 0, work);
            return tx.MessageId = NextId();
        }

        long SendOptions(string to, string sdp, List<Action> work)
        {
            string uri = FullUri(to);
            var target = Resolve(SipMessage.Host(uri, out int port), port);
            if (target == null)
                return Failed;
            string text = Request("OPTIONS", uri, NameAddr(_displayName, OurUri, NewToken()), NameAddr(null, uri, null),
                NewToken() + "@" + _localIP, 1, "z9hG4bK" + NewToken(), 0, string.IsNullOrEmpty(sdp) ? null : "application/sdp", sdp, true);
            Start(text, target, 0, work);
            return 0;
        }

        long Call(string callee, bool sendSdp, bool videoCall, List<Action> work)
        {
            if (_server == null)
                return Failed;
            var s = new Session
            {
                Id = NextId(), LocalTag = NewToken(), LocalUri = OurUri, LocalName = _displayName, RemoteUri = FullUri(callee),
                Video = videoCall, Peer = _server, LocalSeq = 1,
            };
            s.RemoteTarget = s.RemoteUri;
            string text = Request("INVITE", s.RemoteUri, NameAddr(s.LocalName, s.LocalUri, s.LocalTag), NameAddr(null, s.RemoteUri, null),
                NewToken() + "@" + _localIP, s.LocalSeq, "z9hG4bK" + NewToken(), s.Id,
                sendSdp ? "application/sdp" : null, sendSdp ? Sdp(true, videoCall, "sendrecv", s) : "", true);
            var tx = Start(text, _server, s.Id, work);
            tx.Session = s;
            tx.Initial = true;
            s.InviteTx = tx;
            s.CallId = tx.Sent["Call-ID"];
            s.LocalSeq = tx.Sent.CSeqNumber;
            _sessions[s.Id] = s;
            return s.Id;
        }

        /// <summary>A request inside the call's dialog, to the far end's contact.</summary>
        ClientTx SendInDialog(Session s, string method, string contentType, string body, List<Action> work)
        {
            string text = Request(method, s.RemoteTarget, NameAddr(s.LocalName, s.LocalUri, s.LocalTag), NameAddr(null, s.RemoteUri, s.RemoteTag),
                s.CallId, ++s.LocalSeq, "z9hG4bK" + NewToken(), s.Id, contentType, body, true);
            var tx = Start(text, s.Peer, s.Id, work);
            tx.Session = s;
            return tx;
        }

        bool InDialog(long sessionId, out Session s) => _sessions.TryGetValue(sessionId, out s) && (s.Established || s.Answered);

        long SendDialogMessage(long sessionId, string contentType, string body, List<Action> work)
        {
            if (!InDialog(sessionId, out var s))
                return Failed;
            return SendInDialog(s, "MESSAGE", contentType, body, work).MessageId = NextId();
        }

        long ReInvite(long sessionId, bool audio, bool? video, string direction, List<Action> work)
        {
            if (!InDialog(sessionId, out var s))
                return Failed;
            s.Video = video ?? s.Video;
            SendInDialog(s, "INVITE", "application/sdp", Sdp(audio, s.Video, direction, s), work);
            return 0;
        }

        long Answer(long sessionId, bool videoCall, List<Action> work)
        {
            if (!_sessions.TryGetValue(sessionId, out var s) || !s.Incoming || s.Answered)
                return Failed;
            s.Answered = true;
            s.Video = videoCall && s.Video;
            Respond(s.Invite, 200, s, work, "application/sdp", Sdp(true, s.Video, "sendrecv", s));
            return 0;
        }

        long Reject(long sessionId, int code, List<Action> work)
        {
            if (!_sessions.TryGetValue(sessionId, out var s) || !s.Incoming || s.Answered)
                return Failed;
            _sessions.Remove(sessionId);
            Respond(s.Invite, code, s, work);
            return 0;
        }

        long HangUp(long sessionId, List<Action> work)
        {
            if (!_sessions.Remove(sessionId, out var s))
                return Failed;
            if (s.Established || s.Answered)
                SendInDialog(s, "BYE", null, "", work);
            else if (s.Incoming)
                Respond(s.Invite, 603, s, work);
            else
            {
                var invite = s.InviteTx.Sent;
                string text = Request("CANCEL", invite.Uri, invite["From"], invite["To"], invite["Call-ID"], invite.CSeqNumber,
                    invite.Branch, s.Id, null, "", false);
                Start(text, s.Peer, s.Id, work);
            }
            return 0;
        }

        #endregion

        #region Responses to our requests

        void HandleResponse(SipMessage msg, IPEndPoint from)
        {
            ClientTx tx;
            DateTime returned;
            lock (_lock)
            {
                _clientTxs.TryGetValue(msg.Branch + " " + msg.CSeqMethod, out tx);
                returned = _returned;
            }
            if (tx != null)
            {
                int wait = MinAnswerMs - (int)(DateTime.UtcNow - (tx.SentAt > returned ? tx.SentAt : returned)).TotalMilliseconds;
                if (wait > 0)
                    Thread.Sleep(wait);
            }
            Do(work =>
            {
                if (tx == null || !_clientTxs.ContainsKey(msg.Branch + " " + msg.CSeqMethod))
                {
                    // A 2xx to an INVITE sent again by the far end wants the ACK again.
                    var s = _sessions.Values.FirstOrDefault(x => x.CallId == msg["Call-ID"]);
                    if (msg.CSeqMethod == "INVITE" && msg.Code >= 200 && msg.Code < 300 && s?.LastAck != null)
                        Send(s.LastAck, s.Peer, s.Id, work, false);
                }
                else
                {
                    long sessionId = tx.SessionId;
                    Raise(() => { if (_signalingReceived) _events.onReceivedSignaling(sessionId, msg.Text); });
                    if (msg.Code < 200)
                        OnProvisional(tx, msg);
                    else
                    {
                        _clientTxs.Remove(msg.Branch + " " + msg.CSeqMethod);
                        OnFinal(tx, msg.Code, msg.Reason, msg, from, work);
                    }
                }
                return 0;
            });
        }

        void OnProvisional(ClientTx tx, SipMessage msg)
        {
            if (tx.Sent.Method != "INVITE")
                return;
            tx.Provisional = true;
            var s = tx.Session;
            if (!tx.Initial || !_sessions.ContainsKey(s.Id))
                return;
            long id = s.Id;
            if (msg.Code == 100)
                Raise(() => _events.onInviteTrying(id));
            else if (msg.Code == 183)
                Raise(() => _events.onInviteSessionProgress(id, SipMessage.Codecs(msg.Body, "audio"), SipMessage.Codecs(msg.Body, "video"),
                    msg.Body.Contains("m="), msg.Body.Contains("m=audio"), msg.Body.Contains("m=video"), msg.Text));
            else
                Raise(() => _events.onInviteRinging(id, msg.Reason, msg.Code));
        }

        /// <summary>The final answer to one of our requests (msg null: no answer in 32 s).</summary>
        void OnFinal(ClientTx tx, int code, string reason, SipMessage msg, IPEndPoint from, List<Action> work)
        {
            bool ok = code < 300;
            string text = msg?.Text ?? "";
            string toUri = SipMessage.UriOf(tx.Sent["To"]), ourName = _displayName, ourUri = OurUri;
            long id = tx.MessageId, sessionId = tx.SessionId;
            switch (tx.Sent.Method)
            {
                case "REGISTER":
                    if (tx.Unregister)
                        break;
                    // A challenge is answered once with the password; a second one for the same
                    // answer is a failure.
                    string challenge = msg?["WWW-Authenticate"];
                    if ((code == 401 || code == 407) && challenge != null && (tx.Sent["Authorization"] == null || SipMessage.Quoted(challenge, "stale") == "true"))
                    {
                        _challenge = challenge;
                        SendRegister(_regExpires, work);
                    }
                    else if (ok)
                    {
                        int expires = int.TryParse(msg["Expires"] ?? SipMessage.Param(msg["Contact"], "expires"), out var e) ? e : _regExpires;
                        _regRefreshAt = expires > 0 ? DateTime.UtcNow.AddSeconds(Math.Max(1, expires * 0.9)) : (DateTime?)null;
                        _regRetriesLeft = _regRetries;
                        Raise(() => _events.onRegisterSuccess(reason, code, text));
                    }
                    else if (_regRetriesLeft-- > 0 && _regCallId != null)
                        SendRegister(_regExpires, work);
                    else
                        Raise(() => _events.onRegisterFailure(reason, code, text));
                    break;

                case "MESSAGE" when sessionId == 0:
                    if (ok)
                        Raise(() => _events.onSendOutOfDialogMessageSuccess(id, ourName, ourUri, "", toUri, text));
                    else
                        Raise(() => _events.onSendOutOfDialogMessageFailure(id, ourName, ourUri, "", toUri, reason, code, text));
                    break;

                case "MESSAGE":
                    if (ok)
                        Raise(() => _events.onSendMessageSuccess(sessionId, id, text));
                    else
                        Raise(() => _events.onSendMessageFailure(sessionId, id, reason, code, text));
                    break;

                case "INVITE":
                    OnInviteFinal(tx, code, reason, msg, from, work);
                    break;
            }
        }

        void OnInviteFinal(ClientTx tx, int code, string reason, SipMessage msg, IPEndPoint from, List<Action> work)
        {
            var s = tx.Session;
            bool open = _sessions.ContainsKey(s.Id);
            string text = msg?.Text ?? "";
            if (code >= 300)
            {
                if (msg != null)
                {
                    // ACK to a failure: same branch as the INVITE.
                    var invite = tx.Sent;
                    Send(Request("ACK", invite.Uri, invite["From"], msg["To"], invite["Call-ID"], invite.CSeqNumber, invite.Branch, s.Id, null, "", false),
                        tx.Target, s.Id, work);
                }
                if (tx.Initial && open)
                {
                    _sessions.Remove(s.Id);
                    Raise(() => _events.onInviteFailure(s.Id, s.LocalName, s.LocalUri, "", s.RemoteUri, reason, code, text));
                }
                return;
            }
            if (tx.Initial)
            {
                s.RemoteTag = SipMessage.Param(msg["To"], "tag");
                s.RemoteName = SipMessage.NameOf(msg["To"]);
                s.RemoteTarget = SipMessage.UriOf(msg["Contact"]) ?? s.RemoteUri;
                s.Peer = from;
                s.RemoteMedia = SipMessage.Media(msg.Body);
            }
            s.LastAck = Request("ACK", s.RemoteTarget, NameAddr(s.LocalName, s.LocalUri, s.LocalTag), NameAddr(null, s.RemoteUri, s.RemoteTag),
                s.CallId, tx.Sent.CSeqNumber, "z9hG4bK" + NewToken(), s.Id, null, "", false);
            Send(s.LastAck, s.Peer, s.Id, work);
            if (!tx.Initial)
                return;
            if (!open)
            {
                // Hung up while the far end answered: end it.
                SendInDialog(s, "BYE", null, "", work);
                return;
            }
            s.Established = true;
            Raise(() => _events.onInviteAnswered(s.Id, s.LocalName, s.LocalUri, s.RemoteName, s.RemoteUri,
                SipMessage.Codecs(msg.Body, "audio"), SipMessage.Codecs(msg.Body, "video"), msg.Body.Contains("m=audio"), msg.Body.Contains("m=video"), text));
            Raise(() => _events.onInviteConnected(s.Id));
        }

        #endregion

        #region Requests from the far end

        /// <summary>Answers a request; the answer is kept and sent again if the request comes again.</summary>
        void Respond(SipMessage request, int code, Session s, List<Action> work, string contentType = null, string body = "")
        {
            string text = Response(request, code, Reason(code), s?.LocalTag ?? NewToken(), s?.Id ?? 0, contentType, body);
            _serverTxs[ServerKey(request)] = new ServerTx { Response = text, To = request.Source, At = DateTime.UtcNow };
            Send(text, request.Source, s?.Id ?? 0, work);
        }

        /// <summary>A request and its repeats (branch, Call-ID and CSeq, so that a far end without branches works too).</summary>
        static string ServerKey(SipMessage request) => request.Branch + " " + request["Call-ID"] + " " + request["CSeq"];

        void HandleRequest(SipMessage msg, IPEndPoint from)
        {
            msg.Source = from;
            Do(work =>
            {
                if (_serverTxs.TryGetValue(ServerKey(msg), out var answered) && msg.Method != "ACK")
                {
                    Send(answered.Response, answered.To, 0, work, false);
                }
                else
                {
                    var s = _sessions.Values.FirstOrDefault(x => x.CallId == msg["Call-ID"]);
                    if (msg.Method == "INVITE" && s == null)
                        s = NewIncoming(msg, from);
                    long sessionId = s?.Id ?? 0;
                    Raise(() => { if (_signalingReceived) _events.onReceivedSignaling(sessionId, msg.Text); });
                    OnRequest(msg, s, work);
                }
                return 0;
            });
        }

        Session NewIncoming(SipMessage msg, IPEndPoint from)
        {
            var s = new Session
            {
                Id = NextId(), Incoming = true, CallId = msg["Call-ID"], Invite = msg, Peer = from, LocalTag = NewToken(),
                RemoteTag = SipMessage.Param(msg["From"], "tag"), RemoteUri = SipMessage.UriOf(msg["From"]), RemoteName = SipMessage.NameOf(msg["From"]),
                LocalUri = SipMessage.UriOf(msg["To"]), LocalName = SipMessage.NameOf(msg["To"]), Video = msg.Body.Contains("m=video"),
            };
            s.RemoteTarget = SipMessage.UriOf(msg["Contact"]) ?? s.RemoteUri;
            s.RemoteMedia = SipMessage.Media(msg.Body);
            _sessions[s.Id] = s;
            return s;
        }

        void OnRequest(SipMessage msg, Session s, List<Action> work)
        {
            string text = msg.Text;
            long id = s?.Id ?? 0;
            switch (msg.Method)
            {
                case "INVITE" when s.Invite == msg:
                    Respond(msg, 100, s, work);
                    Respond(msg, 180, s, work);
                    Raise(() => _events.onInviteIncoming(id, s.RemoteName, s.RemoteUri, s.LocalName, s.LocalUri,
                        SipMessage.Codecs(msg.Body, "audio"), SipMessage.Codecs(msg.Body, "video"), msg.Body.Contains("m=audio"), s.Video, text));
                    break;

                case "INVITE": // re-INVITE: hold, unhold, media change
                    bool held = msg.Body.Contains("a=sendonly") || msg.Body.Contains("a=inactive");
                    s.RemoteTarget = SipMessage.UriOf(msg["Contact"]) ?? s.RemoteTarget;
                    Respond(msg, 200, s, work, "application/sdp", Sdp(true, msg.Body.Contains("m=video"), held ? "recvonly" : "sendrecv", s));
                    if (held)
                        Raise(() => _events.onRemoteHold(id));
                    else
                        Raise(() => _events.onRemoteUnHold(id, SipMessage.Codecs(msg.Body, "audio"), SipMessage.Codecs(msg.Body, "video"),
                            msg.Body.Contains("m=audio"), msg.Body.Contains("m=video")));
                    break;

                case "ACK":
                    if (s != null && s.Answered && !s.Established)
                    {
                        s.Established = true;
                        Raise(() => _events.onInviteConnected(id));
                    }
                    break;

                case "BYE":
                    Respond(msg, s == null ? 481 : 200, s, work);
                    if (s != null && _sessions.Remove(id))
                        Raise(() => _events.onInviteClosed(id, text));
                    break;

                case "CANCEL":
                    var ringing = _sessions.Values.FirstOrDefault(x => x.Incoming && !x.Answered && x.CallId == msg["Call-ID"] && x.Invite.CSeqNumber == msg.CSeqNumber);
                    Respond(msg, ringing == null ? 481 : 200, ringing, work);
                    if (ringing != null)
                    {
                        _sessions.Remove(ringing.Id);
                        Respond(ringing.Invite, 487, ringing, work);
                        Raise(() => _events.onInviteClosed(ringing.Id, text));
                    }
                    break;

                case "MESSAGE":
                    Respond(msg, 200, s, work);
                    string mime = SipMessage.MimeType(msg["Content-Type"], out string subMime);
                    byte[] data = Encoding.UTF8.GetBytes(msg.Body);
                    if (s != null && SipMessage.Param(msg["To"], "tag") != null)
                        Raise(() => _events.onRecvMessage(id, mime, subMime, data, data.Length));
                    else
                        Raise(() => _events.onRecvOutOfDialogMessage(SipMessage.NameOf(msg["From"]), SipMessage.UriOf(msg["From"]),
                            SipMessage.NameOf(msg["To"]), SipMessage.UriOf(msg["To"]), mime, subMime, data, data.Length, text));
                    break;

                case "OPTIONS":
                    Respond(msg, 200, s, work);
                    Raise(() => _events.onRecvOptions(text));
                    break;

                case "INFO":
                    Respond(msg, 200, s, work);
                    Raise(() => _events.onRecvInfo(text));
                    break;

                case "NOTIFY":
                    Respond(msg, 200, s, work);
                    break;

                default:
                    Respond(msg, 405, s, work);
                    break;
            }
        }

        #endregion
    }
}
