/*
 * Receives RTP-style UDP datagrams for the current session and passes their payloads to SendFile
 * through a single shared instance. StartListener binds a UdpClient and starts an asynchronous
 * receive; ReceiveCallback handles each datagram and starts the next receive itself. When asked,
 * StartListener also starts an echo loop that sends SendFileBase.PacketEcho until a matching reply
 * arrives or a count runs out. The static SendFileBase flags ReceiveData, SSRC_ID and
 * CurrentProtocol decide whether packets are read, kept or dropped. Failures are reported through
 * SendFile.Instance.SendMessageFailure, and the client is then closed.
 */
using AndroidBase;
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace GartaRo
{
    public class UDPClient
    {
        #region VAR
        /// <summary>
        /// Null until StartListener creates it and again after CloseConnection; ReceiveCallback
        /// treats null as a reason to restart the listener.
        /// </summary>
        public UdpClient Client;
        /// <summary>
        /// Set from the server address and port in StartListener, then overwritten with the sender
        /// of each datagram, because EndReceive takes it by ref.
        /// </summary>
        public IPEndPoint RemoteIpEndPoint;
        /// <summary>
        /// -1 means no local port has been chosen yet; otherwise it holds the port the last bind
        /// tried or used.
        /// </summary>
        public int LocalPort = -1;
        #endregion

        #region INSTANCE
        static private UDPClient _instance;
        /// <summary>
        /// Created on the first read and reused after that.
        /// </summary>
        static public UDPClient Instance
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
        #endregion

        #region LISTENER
        /// <summary>
        /// The handler is checked before queuing and read again when the queued work runs on the
        /// main thread, so clearing it in between is tolerated.
        /// </summary>
        private void EchoCallback()
        {
            if (SendFileBase.EchoCallback!=null)
            {
                Console.WriteLine("EchoCallback");
                MainThread.Work(() =>
                {
                    SendFileBase.EchoCallback?.Invoke();
                });
            }
        }
        
        /// <summary>
        /// True while SendEcho is looping; the first matching datagram with a non-zero payload type
        /// clears it, which ends the loop and fires EchoCallback once.
        /// </summary>
        private bool _waite = false;
        /// <summary>
        /// Set only while a payload-126 packet is being handed to AddDataPacket; callbacks that see
        /// it set return immediately.
        /// </summary>
        private bool _waiteCoppy = false;
        private void ReceiveCallback(IAsyncResult res)
        {
            try
            {
                // Once the session is no longer Opened, the callback returns before calling
                // BeginReceive, so the receive chain ends here.
                if (SendFileBase.CurrentProtocol.SessionState != SessionState.Opened) return;
                if (_waiteCoppy) return;

                // With no client but receiving still wanted, a fresh listener is built without
                // echo.
                if (Client == null)
                {
                    Console.WriteLine("ReceiveCallback Client == null");
                    if (SendFileBase.ReceiveData)
                    {
                        CloseConnection();
                        StartListener(SendFileBase.CurrentProtocol.Address, SendFileBase.CurrentProtocol.Port, false);
                    }
                    return;
                }
                byte[] packet = null;
                // While ReceiveData is false, each datagram is read and thrown away, but a new
                // receive is still started so the socket keeps listening.
                if (!SendFileBase.ReceiveData)
                {
                    if (_waiteCoppy) return;
                    Console.WriteLine("ReceiveCallback !SendFile.Instance.ReceiveData");
                    Client.EndReceive(res, ref RemoteIpEndPoint);
                    Client.BeginReceive(new AsyncCallback(ReceiveCallback), null);
                    return;
                }
                packet = Client.EndReceive(res, ref RemoteIpEndPoint);
                // Only datagrams whose ssrcId equals SSRC_ID are examined; any other datagram goes
                // straight on to the next BeginReceive.
                RTPHeader rtpHeader = ConvertData.GetRTPHeader(packet);
                if (SendFileBase.SSRC_ID == rtpHeader.ssrcId)
                {
                    Boolean addPacket = true;
                    // Any non-zero payload type from the matching source counts as the echo reply.
                    if(_waite&&rtpHeader.payloadType!=0)
                    {
                        _waite = false;
                        EchoCallback();
                    }
                    // Audio sessions return here after the echo check, before the payload switch
                    // and the BeginReceive at the end.
                    if (SendFileBase.CurrentProtocol.CurrentSessionType == DataSessionType.UDP_Audio)return;
                    switch (rtpHeader.payloadType)
                    {
                        case 126:
                            {
                                if (rtpHeader.version == 2)
                                {
                                    addPacket = false;
                                    try
                                    {
                                        // 12 bytes is the fixed RTP header, so a 1412-byte
                                        // datagram gives PackeSize 1400; a datagram that is only a
                                        // header is not forwarded.
                                        int controlSize = packet.Length - 12;
                                        if(controlSize>0)
                                        { 
                                            _waiteCoppy = true;
                                            rtpHeader.PackeSize = controlSize;
                                            AddDataPacket(packet, rtpHeader);
                                            _waiteCoppy = false;
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        Console.WriteLine("RecvPacked Exception=" + ex.StackTrace);
                                    }
                                }
                                  
                            }
                            break;
                        // Payload 127 only ends the echo wait; its data is not forwarded.
                        case 127:
                            {
                                if (_waite)
                                {
                                    _waite = false;
                                    EchoCallback();
                                }
                                if (SendFileBase.CurrentProtocol.CurrentSessionType == DataSessionType.UDP_Audio) return;
                            }
                            break;
                    }
                    
                }
                // Starts the receive for the next datagram; each handled datagram that reaches
                // this line keeps the chain going.
                Client.BeginReceive(new AsyncCallback(ReceiveCallback), null);
            }
            catch (ObjectDisposedException ex)
            {
                // A disposed client means the socket was closed underneath the receive, so the
                // failure is reported and Client is cleared.
                ConnectionFailure();
                SendFile.Instance.SendMessageFailure("", -1, "UDP ReceiveCallback ObjectDisposedException",ex.StackTrace+ ex.Message);
            }
            catch (Exception ex)
            {
                SendFile.Instance.SendMessageFailure("", -1, "UDP ReceiveCallback Exception", ex.StackTrace + ex.Message);
                System.Console.WriteLine("RecvPacked Exception=" + ex.StackTrace + ex.Message);
            }
        }

        /// <summary>
        /// Exceptions from SendFile.Instance.AddDataPacket are swallowed, which lets
        /// ReceiveCallback go on to reset _waiteCoppy.
        /// </summary>
        protected void AddDataPacket(byte[] packet, RTPHeader header)
        {
            try
            {
                SendFile.Instance.AddDataPacket(packet, header);
            }
            catch
            {

            }
        }
        /// <summary>
        /// Reports the failure first, then leaves Client null so a later StartListener builds a new
        /// socket.
        /// </summary>
        private void ConnectionFailure()
        {
            SendFile.Instance.SendMessageFailure("", -1, "UDP ConnectionFailure", "");
            CloseConnection();
        }
        public void CloseConnection()
        {
            try
            {   
                if (Client != null)
                    Client.Close();
                // Clearing the field is what makes StartListener and ReceiveCallback create a new
                // client next time.
                Client = null;
            }
            catch (Exception ex)
            {
                string s = ex.StackTrace;
                EventManager.AddLog?.Invoke(s, LogsState.Error);
            }
        }
        #endregion

        #region SENDVIDEODATA
        /// <summary>
        /// Clears any echo wait and restarts listening on the current protocol's address and port
        /// without sending echoes.
        /// </summary>
        public void ReceiveData()
        {
            EventManager.AddLog?.Invoke("ReceiveData", LogsState.Request);
            _waite = false;
            SendFileBase.ReceiveData = true;
            StartListener(SendFileBase.CurrentProtocol.Address, SendFileBase.CurrentProtocol.Port, false);
        }

        /// <summary>
        /// Sends an echo roughly every 100 ms while both _waite and ReceiveData hold. It stops on a
        /// null client, on an exception, or after SendEchoCount sends; a count of 50, for example,
        /// gives at least about 5 seconds of tries.
        /// </summary>
        async void SendEcho()
        {
            try
            {
                SendFileBase.SendEchoIndex = 0;
                while (_waite && SendFileBase.ReceiveData)
                {
                    EventManager.AddLog?.Invoke("SendEcho packet", LogsState.Request);
                    Thread.Sleep(100);
                    Boolean send = true;
                    // Checked again after the sleep, because the reply may have arrived during it.
                    if (!_waite || !SendFileBase.ReceiveData) break;
                    try
                    {
                        if (Client != null)
                        {
                            send = await SendFile.Instance.SendData(SendFileBase.PacketEcho);
                        }
                        else
                        {
                            Thread.Sleep(1000);
                            if (!_waite || !SendFileBase.ReceiveData) break;
                            SendFile.Instance.SendMessageFailure("", -1, "UDP SendEcho", "Client == null");
                            break;
                        }
                    }
                    catch (Exception ex)
                    {
                        Thread.Sleep(1000);
                        SendFile.Instance.SendMessageFailure("", -1, "UDP SendEcho", ex.Message + " " + ex.StackTrace);
                        break;
                    }
                    if (!_waite || !SendFileBase.ReceiveData) break;
                    SendFileBase.SendEchoIndex++;
                    // Each completed send counts toward SendEchoCount; reaching it is reported as
                    // a failure.
                    if (SendFileBase.SendEchoIndex >= SendFileBase.SendEchoCount)
                    {
                        SendFile.Instance.SendMessageFailure("", -1, "UDP SendEcho", "canceled by count");
                        break;
                    }
                }
            }
            catch
            {
            }
        }
        #endregion

        #region CLASS LIFE CYCLE
        /// <summary>
        /// Reuses an existing client by only starting another receive; otherwise it binds a new one
        /// first. The echo loop starts only if setup did not fail.
        /// </summary>
        public void StartListener(string addresServer,int port,Boolean sendEcho)
        {
            EventManager.AddLog?.Invoke("StartListener:" + addresServer + ":" + port, LogsState.Request);
            // Set before binding, so the first callback does not treat its datagram as unwanted.
            SendFileBase.ReceiveData = true;
            try
            {
                if (Client == null)
                {
                    var serverAddr = IPAddress.Parse(addresServer);
                    RemoteIpEndPoint = new IPEndPoint(serverAddr, port);
                    // Local ports are tried upward from port+1, up to 100 times; port 5000 tries
                    // 5001 through 5100. A LocalPort kept from before is tried first.
                    int p = port + 1;
                    int count = 100;
                    while (count > 0)
                    {
                        count--;
                        try
                        {
                            if (LocalPort == -1)
                            {
                                LocalPort = p;
                            }
                            Client = new UdpClient(LocalPort, RemoteIpEndPoint.AddressFamily);
                            break;
                        }
                        catch
                        {
                            Client = null;
                            // A failed bind resets LocalPort so the next pass takes the next
                            // candidate p.
                            LocalPort = -1;
                            p++;
                        }
                    }
                    if (Client == null)
                    {
                        // If no local port could be bound, this constructor connects to the server
                        // and lets the system choose the local port.
                        Client = new UdpClient(addresServer, port);
                    }
                    Client.BeginReceive(new AsyncCallback(ReceiveCallback), null);
                }
                else
                {
                    try
                    {
                        Client.BeginReceive(new AsyncCallback(ReceiveCallback), null);
                    }
                    catch (Exception ex)
                    {
                        EventManager.AddLog?.Invoke("StartListener BeginReceive Error=" + ex.StackTrace, LogsState.Request);
                        ConnectionFailure();
                        return;
                    }
                }
            }
            catch (ObjectDisposedException ex)
            {
                EventManager.AddLog?.Invoke("StartListener  ObjectDisposedException Error=" + ex.StackTrace, LogsState.Request);
                ConnectionFailure();
                return;
            }
            catch (Exception ex)
            {
                EventManager.AddLog?.Invoke("StartListener Exception Error=" + ex.StackTrace, LogsState.Request);
                ConnectionFailure();
                return;
            }
            // Reached only when the listener started, since every failure path above returns.
            if (sendEcho)
            {
                _waite = true;
                SendEcho();
            }
        }

        #endregion
    }
}
