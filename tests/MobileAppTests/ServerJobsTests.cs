using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using DispatchServer;
using Xunit;

namespace AppTests
{
    /// <summary>What the mobile app's jobs ask of the dispatch server stand-in, as a person does them.</summary>
    public class ServerJobsTests
    {
        static string[] Login(string user, string password) =>
        [
            "wait 2000", "tap ServerName_", "tap lblServerHeaderName[0]", "type input_profile_name Local", "type server_name Local",
            "type server_ip 127.0.0.1", "type server_port PORT", "type userInput " + user, "type passwordInput " + password, "tap OK",
            "tap lblServerName", "tap ConnectButButton", "wait 6000",
        ];

        [Fact]
        public void ThePasswordIsCheckedAndADisabledUserRefused()
        {
            var wrong = AppRun.Start("GartaRo.dll", Login("1002", "999"));
            var right = AppRun.Start("GartaRo.dll", Login("1002", "1002"));
            var disabled = AppRun.Start("GartaRo.dll", Login("1003", "1003"));

            Assert.Contains("REGISTER 1002 refused: wrong password", wrong.Server);
            Assert.Contains("\"401 - Unauthorized\"", wrong.Screens);
            Assert.DoesNotContain("=== AppActivity", wrong.Screens);
            Assert.Contains("REGISTER 1002 contact", right.Server);
            Assert.Contains("=== AppActivity", right.Screens);
            Assert.Contains("REGISTER 1003 refused: disabled", disabled.Server);
            Assert.DoesNotContain("=== AppActivity", disabled.Screens);
        }

        [Fact]
        public void AnIncomingCallStaysOpenOnTheServersRtp()
        {
            // Under load the login's messages may still be going out: the call waits for them (and its INVITE's CSeq is any).
            var run = AppRun.Start("GartaRo.dll", [.. Login("1001", "1001"), "tap OK", "wait 2000", "server call 1001", "wait 10000", "server list", "server bye", "wait 1000"]);

            Assert.Matches("RESPONSE 200 OK for \\d+ INVITE from 1001", run.Server);
            Assert.Contains("call 1 with 1001", run.Server);
            Assert.DoesNotContain("\nBYE from 1001", run.Server);
            Assert.Contains("BYE sent to 1001 call 1", run.Server);
        }

        [Fact]
        public void AConsoleTextReachesTheChatAndTheReplyReachesTheServer()
        {
            var run = AppRun.Start("GartaRo.dll", [.. Login("1001", "1001"), "tap OK", "wait 3000", "server msg 1002 1001 subject=Hi hello from a radio", "wait 3000",
                "tap Messages", "wait 1500", "tap Radio 1002", "wait 1500", "type edittext_chatbox on my way", "tap button_chatbox_send", "wait 2000"]);

            Assert.Contains("DATASESSION from 1001 mode=download; fileType=registration", run.Server);
            Assert.Contains("TEXT sent to 1001 from radio:1002@Radio 1002", run.Server);
            Assert.Contains("#text_message_body \"hello from a radio\"", run.Screens);
            Assert.Contains("TEXT from 1001 to radio:1002:Radio 1002: on my way (not passed on: 1002 is not registered)", run.Server);
        }

        [Fact]
        public void AConsoleTaskAndLoneWorkerStartReachTheApp()
        {
            var run = AppRun.Start("GartaRo.dll", [.. Login("1001", "1001"), "tap OK", "wait 2000", "server task 1001 12 Fix the pump 2612151200",
                "wait 1500", "server lw 1001 start 3", "wait 4500", "tap Jobs", "wait 1000"]);

            Assert.Contains("#textLW \"ALARM\"", run.Screens);
            Assert.Contains("EVENT from 1001 eventType=loneworker; action=alarm", run.Server);
            Assert.Contains("#TextMessage \"Fix the pump \"", run.Screens);
        }

        /// <summary>A file that one radio sends another in a chat: the recipient downloads it (the query of its state, then the file with its CRC) and opens it.</summary>
        [Fact]
        public void AnAttachmentReachesTheOtherAppAndOpens()
        {
            var file = Path.Combine(Directory.CreateTempSubdirectory("attach-").FullName, "note.txt");
            File.WriteAllText(file, "hello");

            var run = AppRun.Start("GartaRo.dll", [.. AppRun.MobileLogin(), .. AppRun.MobileLogin("1002", "1002").Select(c => "2 " + c),
                "2 tap Radio 1001", "2 tap Message[2]", "2 tap action_attach", "2 tap FileLayout", "2 file " + file, "2 tap button_chatbox_send", "2 wait 4000",
                "tap Messages", "wait 1500", "tap Radio 1002", "wait 1500", "tap image_message", "wait 3000", "tap image_message", "wait 3000", "tap image_message", "wait 1500"]);

            var id = System.Text.RegularExpressions.Regex.Match(run.Server, "ATTACHMENT (\\S+\\.txt) from 1002 \\(5 bytes\\)").Groups[1].Value;
            Assert.NotEqual("", id);
            Assert.Contains("DATASESSION from 1001 mode=download; fileType=attachment; sessionId=", run.Server);
            Assert.Matches("StartActivity: Intent \\{ act=android.intent.action.VIEW dat=\\S+/Files/" + id.Replace(".", "\\.") + " \\}", run.Screens);
        }

        /// <summary>A group call from the console shows as the group's call with its talker; the app's INVITE in it stays that call, which the console's bye ends.</summary>
        [Fact]
        public void AGroupCallShowsTheGroupAndItsTalker()
        {
            var run = AppRun.Start("GartaRo.dll", [.. AppRun.MobileLogin(), "wait 2000", "server groupcall 1 1001", "wait 4000", "server bye", "wait 1500"]);

            var call = run.Screens.Substring(run.Screens.IndexOf("> wait 4000"));
            Assert.Contains("#UserNameCenterLabel \"Talk Group 1\"", call);
            Assert.Contains("#SenderLabel \"Operator\"", call);
            Assert.Contains("INVITE from 1001 to  call 1", run.Server);
            Assert.DoesNotContain("call 2", run.Server);
            Assert.Matches("RESPONSE 200 OK for \\d+ BYE from 1001", run.Server);
        }

        /// <summary>A group call heard is recorded (the far end's audio), and Recent Calls' Playback plays the recording.</summary>
        [Fact]
        public void AHeardCallIsRecordedAndPlayedBack()
        {
            var run = AppRun.Start("GartaRo.dll", [.. AppRun.MobileLogin(), "wait 2000", "server groupcall 1 1001", "wait 4000", "server bye", "wait 1500",
                "tap OK", "tap Recent Calls", "wait 1500", "tap btn_navigate_dial", "wait 1500"]);

            var played = System.Text.RegularExpressions.Regex.Match(run.Screens.Substring(run.Screens.LastIndexOf("> tap btn_navigate_dial")), "\\* sound: (\\S+\\.mp3)");
            Assert.True(played.Success);
            // After the 44-byte header, the 16-bit samples of the server's RTP (160 each 200 ms): more than a second's packets.
            Assert.True(new FileInfo(played.Groups[1].Value).Length > 44 + 1600);
        }

        /// <summary>A video call to a radio connects once the server answers: its time runs instead of WAITING.</summary>
        [Fact]
        public void AVideoCallConnects()
        {
            var run = AppRun.Start("GartaRo.dll", [.. AppRun.MobileLogin(), "tap Radio 1002", "tap ImgVideoCall[0]", "wait 1000", "press PttButton", "wait 300",
                "release PttButton", "wait 2500"]);

            Assert.Contains("INVITE from 1001 to radio:1002:Radio 1002 callMode=duplex", run.Server);
            Assert.Matches("#SenderLabel \"00:0\\d\"", run.Screens.Substring(run.Screens.LastIndexOf("> wait 2500")));
        }

        /// <summary>After a server restart the app's next request is refused as from an unregistered user, and the app registers again.</summary>
        [Fact]
        public void AfterAServerRestartTheAppRegistersAgain()
        {
            var run = AppRun.Start("GartaRo.dll", [.. AppRun.MobileLogin(), "wait 2000", "server restart", "wait 1000",
                "tap Radio 1002", "tap Message[0]", "type edittext_chatbox hello", "tap button_chatbox_send", "wait 8000"]);

            var restarted = run.Server.Substring(run.Server.LastIndexOf("DispatchServer listening"));
            Assert.Contains("MESSAGE extention=textMessage from 1001 refused: not registered", restarted);
            Assert.Matches("refused: not registered[\\s\\S]*REGISTER 1001 contact", restarted);
        }

        // ---- The server's rules, with plain SIP clients ----

        sealed class Client : IDisposable
        {
            public readonly UdpClient Udp;
            readonly IPEndPoint _server;
            int _cseq;
            public Client(int serverPort, int port = 0)
            {
                Udp = new UdpClient(new IPEndPoint(IPAddress.Loopback, port));
                Udp.Client.ReceiveTimeout = 2000;
                _server = new IPEndPoint(IPAddress.Loopback, serverPort);
            }
            public int Port => ((IPEndPoint)Udp.Client.LocalEndPoint).Port;
            public void Dispose() => Udp.Dispose();

            /// <summary>REGISTER as user (answering a digest challenge with the password); the final status line.</summary>
            public string Register(string user, string password, int expires = 180)
            {
                string auth = null;
                for (int i = 0; i < 2; i++)
                {
                    string uri = user.Replace("@", "%40") + "@127.0.0.1";
                    Send("REGISTER sip:127.0.0.1 SIP/2.0\r\nVia: SIP/2.0/UDP 127.0.0.1:" + Port + ";branch=z9hG4bK" + Guid.NewGuid().ToString("N") +
                         "\r\nFrom: <sip:" + uri + ">;tag=1\r\nTo: <sip:" + uri + ">\r\nCall-ID: reg" + Port + "\r\nCSeq: " + (++_cseq) +
                         " REGISTER\r\nContact: <sip:" + uri + ":" + Port + ">\r\nExpires: " + expires + "\r\n" + (auth != null ? "Authorization: " + auth + "\r\n" : "") +
                         "Content-Length: 0\r\n\r\n");
                    var answer = Receive(m => m.Contains(" REGISTER\r\n") && m.StartsWith("SIP/2.0"));
                    if (!answer.StartsWith("SIP/2.0 401"))
                        return answer.Split("\r\n")[0];
                    string nonce = answer.Split("nonce=\"")[1].Split('"')[0];
                    string Md5(string s) => Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(s))).ToLowerInvariant();
                    auth = "Digest username=\"" + user + "\", realm=\"dispatch\", nonce=\"" + nonce + "\", uri=\"sip:127.0.0.1\", response=\"" +
                           Md5(Md5(user + ":dispatch:" + password) + ":" + nonce + ":" + Md5("REGISTER:sip:127.0.0.1")) + "\"";
                }
                return "SIP/2.0 401";
            }

            public void Send(string text) => Udp.Send(Encoding.UTF8.GetBytes(text), Encoding.UTF8.GetByteCount(text), _server);

            /// <summary>An extention body as the client's out-of-dialog MESSAGE.</summary>
            public void Message(string user, string body) =>
                Send("MESSAGE sip:127.0.0.1 SIP/2.0\r\nVia: SIP/2.0/UDP 127.0.0.1:" + Port + ";branch=z9hG4bK" + Guid.NewGuid().ToString("N") +
                     "\r\nFrom: <sip:" + user + "@127.0.0.1>;tag=2\r\nTo: <sip:127.0.0.1>\r\nCall-ID: " + Guid.NewGuid().ToString("N") + "\r\nCSeq: " + (++_cseq) +
                     " MESSAGE\r\nContent-Type: application/mobile-extention\r\nContent-Length: " + Encoding.UTF8.GetByteCount(body) + "\r\n\r\n" + body);

            /// <summary>The next message that matches (requests get their 200); "" after 2 s without one.</summary>
            public string Receive(Func<string, bool> wanted)
            {
                var until = DateTime.UtcNow.AddSeconds(2);
                while (DateTime.UtcNow < until)
                {
                    var from = new IPEndPoint(IPAddress.Any, 0);
                    string text;
                    try { text = Encoding.UTF8.GetString(Udp.Receive(ref from)); }
                    catch (SocketException) { return ""; }
                    if (!text.StartsWith("SIP/2.0"))
                    {
                        var head = text.Substring(0, text.IndexOf("\r\n\r\n"));
                        var lines = new List<string> { "SIP/2.0 200 OK" };
                        foreach (var l in head.Split("\r\n"))
                            if (l.StartsWith("Via:") || l.StartsWith("From:") || l.StartsWith("To:") || l.StartsWith("Call-ID:") || l.StartsWith("CSeq:"))
                                lines.Add(l);
                        Send(string.Join("\r\n", lines) + "\r\nContent-Length: 0\r\n\r\n");
                    }
                    if (wanted(text))
                        return text;
                }
                return "";
            }
        }

        static Server StartServer(out int port)
        {
            using (var probe = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0)))
                port = ((IPEndPoint)probe.Client.LocalEndPoint).Port;
            var server = new Server(port, Data.Load(Path.Combine(AppContext.BaseDirectory, "data.txt")));
            new Thread(server.ReceiveLoop) { IsBackground = true }.Start();
            return server;
        }

        [Fact]
        public void OtherClientsSeeARadioGoOnlineAndOffline()
        {
            StartServer(out int port);
            using var first = new Client(port);
            using var second = new Client(port);
            Assert.Equal("SIP/2.0 200 OK", first.Register("1001", "any"));

            Assert.Equal("SIP/2.0 200 OK", second.Register("1004", "1004"));
            Assert.Contains("registerRadio=i:1004;n:Radio 1004;s:online", first.Receive(m => m.Contains("registerChanged")));
            Assert.Equal("SIP/2.0 200 OK", second.Register("1004", "1004", 0));
            Assert.Contains("registerRadio=i:1004;n:Radio 1004;s:offline", first.Receive(m => m.Contains("registerChanged")));
        }

        [Fact]
        public void ARegistrationEndsWithItsExpiryOrANewClientAtItsAddress()
        {
            var server = StartServer(out int port);
            using (var quitting = new Client(port))
                quitting.Register("1001", "any", 1);
            var reusing = new Client(port);
            reusing.Register("1002", "1002");
            int reusedPort = reusing.Port;
            reusing.Dispose();
            using var next = new Client(port, reusedPort);
            next.Register("1001", "any", 60);

            Assert.False(server.IsRegistered("1002"));
            Thread.Sleep(3500);
            Assert.True(server.IsRegistered("1001"));
            using var late = new Client(port);
            late.Register("1002", "1002", 1);
            Thread.Sleep(3500);
            Assert.False(server.IsRegistered("1002"));
        }
    
        static string Field(string message, string name) => message.Split("\r\n" + name + "=")[1].Split("\r\n")[0];

        [Fact]
        public void TheContactListComesThroughADataSession()
        {
            StartServer(out int port);
            using var client = new Client(port);
            client.Register("1001", "any");
            client.Message("1001", "extention=register\r\nprotocolVersion=32\r\nregisterServices=Voice,Text\r\n\r\n");

            client.Message("1001", "extention=dataSession\r\nmode=open\r\noptions=compression,autoShortData\r\n");
            var open = client.Receive(m => m.Contains("mode=open"));
            var path = Field(open, "path");
            Assert.StartsWith("udp://127.0.0.1:", path);
            using var channel = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0));
            channel.Client.ReceiveTimeout = 2000;
            var echo = new byte[] { 0x80, 0x80 | 127, 0, 1, 0, 0, 0, 0, 0, 0, 0, 42 };
            channel.Send(echo, echo.Length, new IPEndPoint(IPAddress.Loopback, int.Parse(path.Split(':')[2])));
            var from = new IPEndPoint(IPAddress.Any, 0);
            Assert.Equal(echo, channel.Receive(ref from));
            client.Message("1001", "extention=dataSession\r\nmode=download\r\nfileType=registration\r\nsessionId=" + Field(open, "sessionId") +
                "\r\noptions=compression,autoShortData\r\nssrc=42\r\n");
            var close = client.Receive(m => m.Contains("mode=close"));
            using var gzip = new System.IO.Compression.GZipStream(new MemoryStream(Convert.FromBase64String(Field(close, "data"))), System.IO.Compression.CompressionMode.Decompress);
            var list = new StreamReader(gzip).ReadToEnd();

            Assert.Equal(Field(open, "sessionId"), Field(close, "sessionId"));
            Assert.Contains("\r\nregisterRadio=i:1001;n:Radio 1001;s:online", list);
            Assert.Contains("\r\nregisterGroup=i:2;n:Talk Group 2", list);
            Assert.Contains("\r\nregisterJobStatus=i:1;n:Accepted;s:accepted", list);
        }

        [Fact]
        public void ASignUpGetsItsRegisterCodeAndTheActivationCodeMakesThePasswordAndActivates()
        {
            var output = new StringWriter();
            Console.SetOut(output);
            StartServer(out int port);
            using var client = new Client(port);
            // A mail address as SIP id, its '@' escaped in the user part.
            client.Send("REGISTER sip:127.0.0.1 SIP/2.0\r\nVia: SIP/2.0/UDP 127.0.0.1:" + client.Port + ";branch=z9hG4bKsignup\r\nFrom: <sip:a%40b.com@127.0.0.1>;tag=1\r\n" +
                "To: <sip:a%40b.com@127.0.0.1>\r\nCall-ID: signup\r\nCSeq: 1 REGISTER\r\nContact: <sip:a%40b.com@127.0.0.1:" + client.Port + ">\r\n" +
                "registerRequest: TRBOSOS;EMAIL;someone@example.org\r\nContent-Length: 0\r\n\r\n");
            var accepted = client.Receive(m => m.StartsWith("SIP/2.0"));
            var code = Encoding.UTF8.GetString(Convert.FromBase64String(accepted.Split("registerCode: ")[1].Split("\r\n")[0])).Split(';');
            var activation = output.ToString().Split("activation code ")[1].Trim();

            Assert.StartsWith("SIP/2.0 202", accepted);
            Assert.Equal(new[] { "a@b.com", "EMAIL" }, code[..2]);
            Assert.Equal("SIP/2.0 401", client.Register("a@b.com", code[2] + activation));
            // The first registration with the right code is the activation (202), the next a login.
            Assert.Equal("SIP/2.0 202 Accepted", client.Register("a@b.com", activation + code[2]));
            Assert.Equal("SIP/2.0 200 OK", client.Register("a@b.com", activation + code[2]));
        }
    
        [Fact]
        public void TextsGoToTheRadioOrTheGroupsMembersAndTheSenderGetsItsAck()
        {
            StartServer(out int port);
            using var first = new Client(port);
            using var second = new Client(port);
            first.Register("1001", "any");
            second.Register("1002", "1002");

            first.Message("1001", "extention=textMessage\r\ntarget=radio:1002:Radio 1002\r\nrequestId=7\r\nsubject=<JTS>12\r\ntext=do it\r\n");
            var passed = second.Receive(m => m.Contains("extention=textMessage"));
            var delivered = first.Receive(m => m.Contains("extention=textMessageAck"));
            first.Message("1001", "extention=textMessage\r\ntarget=radio:1003:Radio 1003\r\nrequestId=8\r\ntext=hello\r\n");
            var notDelivered = first.Receive(m => m.Contains("extention=textMessageAck"));
            second.Message("1002", "extention=textMessage\r\ntarget=group:2:Talk Group 2\r\nrequestId=9\r\ntext=all\r\n");
            var toGroup = first.Receive(m => m.Contains("extention=textMessage\r\n"));

            Assert.Contains("\r\nsource=radio:1001@Radio 1001\r\n", passed);
            Assert.Contains("\r\nsubject=<JTS>12\r\n", passed);
            Assert.Contains("\r\ntext=do it\r\n", passed);
            Assert.Contains("\r\nsource=radio:1002@Radio 1002\r\n", delivered);
            Assert.Equal(Field(passed, "messageId"), Field(delivered, "messageId"));
            Assert.Equal("7", Field(delivered, "requestId"));
            Assert.Equal("1", Field(delivered, "success"));
            Assert.Equal("8", Field(notDelivered, "requestId"));
            Assert.Equal("0", Field(notDelivered, "success"));
            Assert.Equal("1003 is not registered", Field(notDelivered, "reason"));
            Assert.Contains("\r\ntarget=group:2@Talk Group 2\r\n", toGroup);
            Assert.Contains("\r\nsource=radio:1002@Radio 1002\r\n", toGroup);
        }

        [Fact]
        public void ACallAlertGetsItsPlaceInTheQueue()
        {
            StartServer(out int port);
            using var client = new Client(port);
            client.Register("1001", "any");

            client.Message("1001", "extention=callAlert\r\ntarget=user:5:Operator\r\nrequestId=3\r\n");
            var first = client.Receive(m => m.Contains("extention=callAlertAck"));
            client.Message("1001", "extention=callAlert\r\ntarget=user:5:Operator\r\nrequestId=4\r\n");
            var second = client.Receive(m => m.Contains("extention=callAlertAck"));

            Assert.Equal("queued", Field(first, "state"));
            Assert.Equal("3", Field(first, "requestId"));
            Assert.Equal("1", Field(first, "queueNo"));
            Assert.Equal("2", Field(second, "queueNo"));
        }

        [Fact]
        public void ADuplexCallIsAnsweredOpenGetsRtpAndItsDtmfIsRead()
        {
            var output = new StringWriter();
            Console.SetOut(output);
            StartServer(out int port);
            using var client = new Client(port);
            client.Register("1001", "any");
            using var media = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0));
            media.Client.ReceiveTimeout = 2000;
            int mediaPort = ((IPEndPoint)media.Client.LocalEndPoint).Port;
            string sdp = "v=0\r\no=- 1 1 IN IP4 127.0.0.1\r\ns=-\r\nc=IN IP4 127.0.0.1\r\nt=0 0\r\nm=audio " + mediaPort + " RTP/AVP 0\r\n";
            client.Send("INVITE sip:1002@127.0.0.1 SIP/2.0\r\nVia: SIP/2.0/UDP 127.0.0.1:" + client.Port + ";branch=z9hG4bKcall\r\nFrom: <sip:1001@127.0.0.1>;tag=3\r\n" +
                "To: <sip:1002@127.0.0.1>\r\nCall-ID: call1\r\nCSeq: 1 INVITE\r\nContact: <sip:1001@127.0.0.1:" + client.Port + ">\r\n" +
                "mobile-extention.target: radio:1002:Radio 1002\r\nmobile-extention.callMode: duplex\r\nContent-Type: application/sdp\r\nContent-Length: " + sdp.Length + "\r\n\r\n" + sdp);
            var ok = client.Receive(m => m.StartsWith("SIP/2.0 200"));
            var from = new IPEndPoint(IPAddress.Any, 0);
            var rtp = media.Receive(ref from);
            Assert.Contains("\r\nmobile-extention.pttState: ON\r\n", ok);
            Assert.Equal(0x80, rtp[0]);
            Assert.Equal(int.Parse(ok.Split("m=audio ")[1].Split(' ')[0]), from.Port);

            var dtmf = new byte[] { 0x80, 101, 0, 1, 0, 0, 0, 9, 0, 0, 0, 1, 5, 10, 0, 160 };
            media.Send(dtmf, dtmf.Length, from);
            media.Send(dtmf, dtmf.Length, from);
            Thread.Sleep(500);
            Assert.Equal(2, output.ToString().Split("DTMF from 1001 call 1: 5").Length);
        }
    
        /// <summary>Opens a data session and its channel (the echo comes back); the session id.</summary>
        static string OpenSession(Client client, string user, UdpClient channel, uint ssrc, out IPEndPoint path)
        {
            client.Message(user, "extention=dataSession\r\nmode=open\r\n");
            var open = client.Receive(m => m.Contains("mode=open"));
            path = new IPEndPoint(IPAddress.Loopback, int.Parse(Field(open, "path").Split(':')[2]));
            channel.Client.ReceiveTimeout = 2000;
            var echo = Packet(127, 0, ssrc, new byte[0]);
            channel.Send(echo, echo.Length, path);
            var from = new IPEndPoint(IPAddress.Any, 0);
            channel.Receive(ref from);
            return Field(open, "sessionId");
        }

        static byte[] Packet(int type, int offset, uint ssrc, byte[] payload) =>
            new byte[] { 0x80, (byte)type, 0, 1, (byte)(offset >> 24), (byte)(offset >> 16), (byte)(offset >> 8), (byte)offset,
                (byte)(ssrc >> 24), (byte)(ssrc >> 16), (byte)(ssrc >> 8), (byte)ssrc }.Concat(payload).ToArray();

        [Fact]
        public void AnAttachmentUploadedByOneClientReachesAnother()
        {
            StartServer(out int port);
            using var sender = new Client(port);
            using var receiver = new Client(port);
            sender.Register("1001", "any");
            receiver.Register("1002", "1002");
            var file = Enumerable.Range(0, 2500).Select(i => (byte)(i * 7)).ToArray();
            using var up = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0));
            string session = OpenSession(sender, "1001", up, 11, out var path);

            sender.Message("1001", "extention=dataSession\r\nmode=upload\r\nsessionId=" + session + "\r\nfileType=attachment\r\nfileId=f1\r\nlength=2500\r\nssrc=11\r\n");
            Assert.Contains("mode=upload", sender.Receive(m => m.Contains("extention=dataSession")));
            foreach (int at in new[] { 0, 2048 })
                up.Send(Packet(126, at, 11, file.Skip(at).Take(1024).ToArray()), 12 + Math.Min(1024, 2500 - at), path);
            Thread.Sleep(200);
            sender.Message("1001", "extention=dataSession\r\nmode=finish\r\nsessionId=" + session + "\r\nlength=2500\r\n");
            Assert.Equal("1024:1024", Field(sender.Receive(m => m.Contains("mode=finish")), "lostData"));
            up.Send(Packet(126, 1024, 11, file.Skip(1024).Take(1024).ToArray()), 12 + 1024, path);
            Thread.Sleep(200);
            sender.Message("1001", "extention=dataSession\r\nmode=finish\r\nsessionId=" + session + "\r\nlength=2500\r\n");
            Assert.DoesNotContain("lostData", sender.Receive(m => m.Contains("mode=finish")));
            sender.Message("1001", "extention=textMessage\r\ntarget=radio:1002:Radio 1002\r\nrequestId=1\r\nattach=i:f1;n:photo.png;s:2500\r\ntext=\r\n");
            Assert.Equal("i:f1;n:photo.png;s:2500", Field(receiver.Receive(m => m.Contains("extention=textMessage")), "attach"));

            using var down = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0));
            string downSession = OpenSession(receiver, "1002", down, 22, out _);
            receiver.Message("1002", "extention=dataSession\r\nmode=download\r\nfileType=attachment\r\nsessionId=" + downSession + "\r\nfileId=f1\r\nssrc=22\r\n");
            Assert.Equal("2500", Field(receiver.Receive(m => m.Contains("mode=download")), "length"));
            var got = new byte[2500];
            for (int n = 0; n < 3; n++)
            {
                var from = new IPEndPoint(IPAddress.Any, 0);
                var p = down.Receive(ref from);
                Assert.Equal(126, p[1] & 0x7F);
                Assert.Equal(22, p[11]);
                Array.Copy(p, 12, got, (p[4] << 24) | (p[5] << 16) | (p[6] << 8) | p[7], p.Length - 12);
            }
            var finish = receiver.Receive(m => m.Contains("mode=finish"));

            Assert.Equal(file, got);
            Assert.Equal("2500", Field(finish, "length"));
            uint crc = 0;
            foreach (byte b in file)
                for (uint i = 0, t = (uint)b << 24; i < 8; i++, t <<= 1)
                    crc = ((crc ^ t) & 0x80000000) != 0 ? (crc << 1) ^ 0x04c11db7 : crc << 1;
            Assert.Equal(crc.ToString(), Field(finish, "crc"));
        }
    }
}
