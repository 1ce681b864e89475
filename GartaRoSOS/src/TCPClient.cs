/*
 * A lazily created single instance opens a TCP connection asynchronously and cuts the incoming
 * byte stream into length-prefixed frames. ConnectCallback finishes the connect, invokes
 * SendFileBase.EchoCallback and starts the receive loop. ReceiveCallback appends each read to
 * _workPacket, reads a two-byte length prefix into _lastSize, and passes each complete frame whose
 * RTP header shows version 2 and payload type 126 to SendFile.Instance.AddDataPacket.
 * SendFileBase.ReceiveData gates the loop, and connect or receive errors go through
 * ConnectionFailure, which closes the socket and reports the failure.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;

namespace GartaRo
{
    public class TCPClient
    {
        /// <summary>
        /// Reused by every BeginReceive, so each read is copied out before the next receive is
        /// started.
        /// </summary>
        private byte[] _bufer = new byte[1024];
        /// <summary>
        /// Bytes not yet consumed, kept across reads because a frame can span several reads.
        /// </summary>
        private List<byte> _workPacket = new List<byte>();
        public Socket Client;
        /// <summary>
        /// Length of the frame being collected once its prefix has been read; null means the next
        /// two buffered bytes are a prefix.
        /// </summary>
        private long? _lastSize;

        private static TCPClient _instance;

        /// <summary>
        /// Created on first access and reused afterwards.
        /// </summary>
        public static TCPClient Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new TCPClient();
                }
                return _instance;
            }
        }
        /// <summary>
        /// A failed Shutdown is only logged and Close is still tried; Client is set to null in
        /// every case, so a second call returns early.
        /// </summary>
        public void CloseConnection()
        {
            try
            {
                if (Client == null) return;
                try
                {
                    Client.Shutdown(SocketShutdown.Both);
                }
                catch (Exception ex)
                {
                    EventManager.AddLog?.Invoke(ex.StackTrace, LogsState.Info);
                }

                Client.Close();
            }
            catch (Exception ex)
            {
                EventManager.AddLog?.Invoke(ex.StackTrace, LogsState.Info);
            }
            Client = null;
        }

        private void ReceiveCallback(IAsyncResult ar)
        {
            try
            {
                // With receiving switched off, any partial frame is discarded and the receive is
                // not started again, which ends the loop.
                if (!SendFileBase.ReceiveData)
                {
                    _lastSize = null;
                    _workPacket.Clear();
                    return;
                }
                // In a UDP session it returns without EndReceive and without starting another
                // receive.
                if (SendFileBase.CurrentProtocol.CurrentSessionType == DataSessionType.UDP)
                    return;

                int byteCount = Client.EndReceive(ar);

                if (byteCount > 0)
                {
                    byte[] buf = new byte[byteCount];

                    Array.Copy(_bufer, buf, byteCount);
                    _workPacket.AddRange(buf);

                    while (true)
                    {
                        if (_lastSize == null)
                        {
                            // With fewer than two bytes buffered, tmp stays zero, so val is 0 and
                            // the loop exits to wait for more data.
                            byte[] tmp = new byte[2];
                            if (_workPacket.Count >= 2)
                                Array.Copy(_workPacket.ToArray(), tmp, 2);

                            var val = ConvertData.GetRTPHeaderValue(tmp, 0, 15);
                            _lastSize = val;

                            if (val == 0)
                            {
                                _lastSize = null;
                                break;
                            }

                            // The prefix is removed only once it is non-zero, so the buffer now
                            // starts with the frame body.
                            _workPacket.RemoveRange(0, 2);
                        }

                        if (_lastSize == null) break;

                        // Example: prefix 20 with 15 bytes buffered waits; with 30 buffered, a
                        // 20-byte frame is handled and 10 bytes remain for the next prefix.
                        if (_workPacket.Count >= _lastSize)
                        {
                            // A frame shorter than 12 bytes cannot hold an RTP header; it is
                            // skipped but still consumed.
                            if (_lastSize >= 12)
                            {
                                byte[] headerPacket = new byte[12];
                                Array.Copy(_workPacket.ToArray(), headerPacket, 12);

                                RTPHeader header = ConvertData.GetRTPHeader(headerPacket);
                                if (header.payloadType == 126 && header.version == 2)
                                {
                                    // Example: a 172-byte frame gives PackeSize 160.
                                    var packet = _workPacket.GetRange(0, (int)_lastSize).ToArray();
                                    header.PackeSize = packet.Length - 12; //Длина без RTP header
                                    SendFile.Instance.AddDataPacket(packet, header);
                                }
                            }

                            // A buffer consumed exactly is cleared and the loop stops.
                            if (_workPacket.Count == _lastSize)
                            {
                                _lastSize = null;
                                _workPacket.Clear();
                                break;
                            }

                            _workPacket.RemoveRange(0, (int)_lastSize);
                            _lastSize = null;
                        }
                        else
                        {
                            break;
                        }
                    }
                    // Re-armed only after a non-empty read; a zero-byte read is the server closing.
                    Client.BeginReceive(_bufer, 0, _bufer.Length, SocketFlags.None, ReceiveCallback, null);
                }
                else
                {
                    // A zero-byte read closes the socket and reports the failure.
                    ConnectionFailure();
                }
            }
            catch (ObjectDisposedException ex)
            {
                ConnectionFailure();
                SendFile.Instance.SendMessageFailure("", -1, "TCP ReceiveCallback ObjectDisposedException", ex.StackTrace);
            }
            catch (Exception ex)
            {
                SendFile.Instance.SendMessageFailure("", -1, "TCP ReceiveCallback Exception", ex.StackTrace);
            }
        }

        public void StartClientAsync(string addressServer, int port)
        {
            try
            {
                // Set before connecting so the first receive is not discarded.
                SendFileBase.ReceiveData = true;
                // Parse needs an IP literal; an invalid string throws and lands in the catch
                // below.
                var ipAddress = IPAddress.Parse(addressServer);
                IPEndPoint remoteEP = new IPEndPoint(ipAddress, port);

                Client = new Socket(ipAddress.AddressFamily, SocketType.Stream, ProtocolType.Tcp);

                // Start the new connection without a pending length prefix or buffered bytes.
                _lastSize = null;
                _workPacket.Clear();

                Client.BeginConnect(remoteEP, ConnectCallback, Client);
            }
            catch (Exception ex)
            {
                ConnectionFailure();
                Console.WriteLine(ex);
            }
        }

        private void ConnectionFailure()
        {
            CloseConnection();
            SendFile.Instance.SendMessageFailure("", -1, "TCP ConnectionFailure", "");
        }

        private void ConnectCallback(IAsyncResult ar)
        {
            try
            {
                // The socket passed to BeginConnect as state.
                Socket client = (Socket)ar.AsyncState;
                client.EndConnect(ar);

                SendFileBase.EchoCallback?.Invoke();

                // The state is null; ReceiveCallback works on the Client field.
                client.BeginReceive(_bufer, 0, _bufer.Length, SocketFlags.None, ReceiveCallback, null);
            }
            catch (Exception)
            {
                ConnectionFailure();
            }
        }
    }
}
