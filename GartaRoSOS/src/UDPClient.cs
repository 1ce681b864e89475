/*
 * Keeps one UDP socket that receives RTP packets for a file transfer session and, if asked, sends
 * echo probes until the peer answers. StartListener binds a local port just above the server port
 * and starts a chain of BeginReceive calls through ReceiveCallback. ReceiveCallback parses each
 * datagram's RTP header, keeps only the session's SSRC, passes payload type 126 to
 * SendFile.Instance.AddDataPacket, and ends the echo wait when this stream sends a nonzero payload
 * type. State is shared through static SendFileBase fields and the _waite and _waiteCoppy flags,
 * and failures close the socket so a later StartListener rebuilds it.
 */
using Android.Util;
using AndroidBase;
using LocalizeBase;
using System;
using System.Net;
using System.Net.Sockets;
namespace GartaRo
{
    public class UDPClient
    {
        /// <summary>
        /// Null means no socket exists; StartListener creates one only while this is null, and
        /// CloseConnection sets it back to null.
        /// </summary>
        public UdpClient Client;
        /// <summary>
        /// Set from the server address in StartListener; each EndReceive overwrites it by ref with
        /// the sender of that datagram.
        /// </summary>
        public IPEndPoint RemoteIpEndPoint;

        static UDPClient _instance;
        public static UDPClient Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new UDPClient();
                }
                return _instance;
            }
        }

        /// <summary>
        /// The handler is checked again inside the queued work because it may be cleared before
        /// MainThread runs it.
        /// </summary>
        void EchoCallback()
        {
            if (SendFileBase.EchoCallback != null)
            {
                Console.WriteLine($"EchoCallback");
                MainThread.Work(() =>
                {
                    SendFileBase.EchoCallback?.Invoke();
                });
            }
        }

        void ReceiveCallback(IAsyncResult res)
        {
            try
            {
                // Returning here skips BeginReceive, so the receive chain stops until
                // StartListener arms it again.
                if (SendFileBase.CurrentProtocol.SessionState != SessionState.Ready)
                    return;

                // Set while a packet is being handed to AddDataPacket; a callback arriving then
                // returns without EndReceive or re-arming.
                if (_waiteCoppy)
                    return;

                // The socket was closed while receiving is still wanted, so a fresh socket is
                // built without echo probes.
                if (Client == null)
                {
                    Console.WriteLine($"ReceiveCallback Client == null");
                    if (SendFileBase.ReceiveData)
                    {
                        CloseConnection();
                        StartListener(SendFileBase.CurrentProtocol.Address, SendFileBase.CurrentProtocol.Port, false);
                    }
                    return;
                }

                byte[] recvBytes = null;

                // With receiving switched off, the datagram is completed and dropped, but a new
                // receive is armed so the socket keeps draining.
                if (!SendFileBase.ReceiveData)
                {
                    if (_waiteCoppy)
                        return;

                    Console.WriteLine($"ReceiveCallback !SendFile.Instance.ReceiveData");
                    Client.EndReceive(res, ref RemoteIpEndPoint);
                    Client.BeginReceive(new AsyncCallback(ReceiveCallback), null);
                    return;
                }

                recvBytes = Client.EndReceive(res, ref RemoteIpEndPoint);

                var rtp = ConvertData.GetRTPHeader(recvBytes);

                // Datagrams from another SSRC are ignored, but the chain is still re-armed at the
                // end.
                if (SendFileBase.SSRC_ID == (ulong)rtp.ssrcId)
                {
                    // Any nonzero payload type from this stream counts as the peer answering,
                    // which also ends SendEcho's loop.
                    if (_waite && rtp.payloadType != 0)
                    {
                        _waite = false;
                        EchoCallback();
                    }

                    // In a TCP session this returns without re-arming, which ends the UDP receive
                    // chain.
                    if (SendFileBase.CurrentProtocol.CurrentSessionType == DataSessionType.tcp)
                        return;

                    switch (rtp.payloadType)
                    {
                        case 126:
                            {
                                if (rtp.version == 2)
                                {
                                    try
                                    {
                                        // Payload length is the datagram minus the 12-byte fixed
                                        // RTP header, so a 1412-byte datagram gives 1400, and a
                                        // bare 12-byte header is skipped.
                                        var len = recvBytes.Length - 12;

                                        if (len > 0)
                                        {
                                            _waiteCoppy = true;
                                            rtp.PackeSize = len;
                                            AddDataPacket(recvBytes, rtp);
                                            _waiteCoppy = false;
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        Console.WriteLine($"RecvPacked Exception={ex.StackTrace}");
                                    }
                                }
                            }
                            break;

                        case 127:
                            {
                                if (_waite)
                                {
                                    _waite = false;
                                    EchoCallback();
                                }

                                if (SendFileBase.CurrentProtocol.CurrentSessionType == DataSessionType.tcp)
                                    return;

                            }
                            break;
                    }
                }
                // Re-arms the receive; each path that returns earlier leaves the socket without a
                // pending receive.
                Client.BeginReceive(new AsyncCallback(ReceiveCallback), null);
            }
            catch (ObjectDisposedException ex)
            {
                // The socket was disposed under a pending receive, so Client is reset to null and
                // two failure messages are sent.
                ConnectionFailure();
                SendFile.Instance.SendMessageFailure("", -1, $"UDP ReceiveCallback ObjectDisposedException", $"{ex.StackTrace}{ex.Message}");
            }
            catch (Exception ex)
            {
                // Other errors are reported, but no new receive is armed.
                SendFile.Instance.SendMessageFailure("", -1, $"UDP ReceiveCallback Exception", $"{ex.StackTrace}{ex.Message}");
                Console.WriteLine($"RecvPacked Exception={ex.StackTrace}{ex.Message}");
            }
        }

        /// <summary>
        /// Exceptions are swallowed so ReceiveCallback always reaches the line that clears
        /// _waiteCoppy after this call.
        /// </summary>
        protected void AddDataPacket(byte[] packet, RTPHeader header)
        {
            try
            {
                SendFile.Instance.AddDataPacket(packet, header);
            }
            catch { }
        }

        void ConnectionFailure()
        {
            SendFile.Instance.SendMessageFailure("", -1, $"UDP ConnectionFailure", "");
            CloseConnection();
        }

        public void CloseConnection()
        {
            try
            {
                Client?.Close();
                Client = null;
            }
            catch (Exception ex)
            {
                var message = ex.StackTrace;
                EventManager.AddLog?.Invoke(message, LogsState.Error);
            }
        }

        /// <summary>
        /// Clears any echo wait and starts listening without probes.
        /// </summary>
        public void ReceiveData()
        {
            EventManager.AddLog?.Invoke($"ReceiveData", LogsState.Information);
            _waite = false;
            SendFileBase.ReceiveData = true;
            StartListener(SendFileBase.CurrentProtocol.Address, SendFileBase.CurrentProtocol.Port, false);
        }

        /// <summary>
        /// True while echo probes run and the peer has not answered; ReceiveCallback and
        /// ReceiveData clear it.
        /// </summary>
        bool _waite = false;
        bool _waiteCoppy = false;

        /// <summary>
        /// Sends PacketEcho about every 100 ms until _waite or ReceiveData goes false, or
        /// SendEchoCount sends have been made. With a count of 50, the 50th send sets the index to
        /// 50 and reports a failure. Thread.Sleep blocks the calling thread up to the first await,
        /// and the flags are checked again after each pause so a reply that arrives meanwhile ends
        /// the loop without a report.
        /// </summary>
        async void SendEcho()
        {
            try
            {
                SendFileBase.SendEchoIndex = 0;
                while (_waite && SendFileBase.ReceiveData)
                {
                    EventManager.AddLog?.Invoke($"SendEcho packet", LogsState.Information);
                    System.Threading.Thread.Sleep(100);
                    if (!_waite || !SendFileBase.ReceiveData)
                        return;
                    try
                    {
                        if (Client != null)
                        {
                            await SendFile.Instance.SendData(SendFileBase.PacketEcho);
                        }
                        else
                        {
                            // With no socket it waits a second and reports a failure only if the
                            // echo wait is still active.
                            System.Threading.Thread.Sleep(1000);
                            if (!_waite || !SendFileBase.ReceiveData)
                                return;
                            SendFile.Instance.SendMessageFailure("", -1, $"UDP SendEcho", "Client == null");
                            return;
                        }
                    }
                    catch (Exception ex)
                    {
                        System.Threading.Thread.Sleep(1000);
                        SendFile.Instance.SendMessageFailure("", -1, $"UDP SendEcho", $"{ex.Message} {ex.StackTrace}");
                        return;
                    }
                    if (!_waite || !SendFileBase.ReceiveData)
                        return;

                    SendFileBase.SendEchoIndex++;

                    if (SendFileBase.SendEchoIndex >= SendFileBase.SendEchoCount)
                    {
                        SendFile.Instance.SendMessageFailure("", -1, $"UDP SendEcho", $"canceled by count");
                        return;
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// -1 means no local port chosen; after a successful bind it keeps that port, so later
        /// calls try it first.
        /// </summary>
        public int LocalPort = -1;
        public void StartListener(string addresServer, int port, bool sendEcho)
        {
            EventManager.AddLog?.Invoke($"StartListener:{addresServer}:{port}", LogsState.Information);
            SendFileBase.ReceiveData = true;
            try
            {
                if (Client == null)
                {
                    // An address that cannot be parsed throws here and ends in ConnectionFailure.
                    var ip = IPAddress.Parse(addresServer);
                    RemoteIpEndPoint = new IPEndPoint(ip, port);
                    // Up to 100 binds are tried, starting at server port + 1: port 5000 tries 5001
                    // to 5100. If LocalPort was already 6000 and that bind fails, the next tries
                    // are 5002 onward.
                    int BeginPort = port + 1;
                    int Count = 100;
                    while (Count > 0)
                    {
                        Count--;
                        try
                        {
                            if (LocalPort == -1)
                            {
                                LocalPort = BeginPort;
                            }
                            Client = new UdpClient(LocalPort, RemoteIpEndPoint.AddressFamily);
                            break;
                        }
                        catch
                        {
                            Client = null;
                            LocalPort = -1;
                            BeginPort++;
                        }
                    }
                    if (Client == null)
                    {
                        // Fallback: a socket connected to the server with a system-assigned local
                        // port.
                        Client = new UdpClient(addresServer, port);
                    }
                    Client.BeginReceive(new AsyncCallback(ReceiveCallback), null);
                }
                else
                {
                    try
                    {
                        // A socket already exists, so only another receive is armed.
                        Client.BeginReceive(new AsyncCallback(ReceiveCallback), null);
                    }
                    catch (Exception ex)
                    {
                        EventManager.AddLog?.Invoke($"StartListener BeginReceive Error={ex.StackTrace}", LogsState.Information);
                        ConnectionFailure();
                        return;
                    }
                }
            }
            catch (ObjectDisposedException ex)
            {
                EventManager.AddLog?.Invoke($"StartListener  ObjectDisposedException Error={ex.StackTrace}", LogsState.Information);
                ConnectionFailure();
                return;
            }
            catch (Exception ex)
            {
                EventManager.AddLog?.Invoke($"StartListener Exception Error={ex.StackTrace}", LogsState.Information);
                ConnectionFailure();
                return;
            }

            // Echo probes start only after the socket is set up, because every failure path above
            // has already returned.
            if (sendEcho)
            {
                _waite = true;
                SendEcho();
            }
        }
    }
}
