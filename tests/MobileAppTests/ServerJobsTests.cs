using System;
using System.Collections.Generic;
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
            var run = AppRun.Start("GartaRo.dll", [.. Login("1001", "1001"), "tap OK", "server call 1001", "wait 10000", "server list", "server bye", "wait 1000"]);

            Assert.Contains("RESPONSE 200 OK for 3 INVITE from 1001", run.Server);
            Assert.Contains("call 1 with 1001", run.Server);
            Assert.DoesNotContain("\nBYE from 1001", run.Server);
            Assert.Contains("BYE sent to 1001 call 1", run.Server);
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
                    Send("REGISTER sip:127.0.0.1 SIP/2.0\r\nVia: SIP/2.0/UDP 127.0.0.1:" + Port + ";branch=z9hG4bK" + Guid.NewGuid().ToString("N") +
                         "\r\nFrom: <sip:" + user + "@127.0.0.1>;tag=1\r\nTo: <sip:" + user + "@127.0.0.1>\r\nCall-ID: reg" + Port + "\r\nCSeq: " + (++_cseq) +
                         " REGISTER\r\nContact: <sip:" + user + "@127.0.0.1:" + Port + ">\r\nExpires: " + expires + "\r\n" + (auth != null ? "Authorization: " + auth + "\r\n" : "") +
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

            void Send(string text) => Udp.Send(Encoding.UTF8.GetBytes(text), text.Length, _server);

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

            Assert.Equal("SIP/2.0 200 OK", second.Register("1002", "1002"));
            Assert.Contains("registerRadio=i:1002;n:Radio 1002;s:online", first.Receive(m => m.Contains("registerChanged")));
            Assert.Equal("SIP/2.0 200 OK", second.Register("1002", "1002", 0));
            Assert.Contains("registerRadio=i:1002;n:Radio 1002;s:offline", first.Receive(m => m.Contains("registerChanged")));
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
    }
}
