/*
 * Sends and receives files over RTP-framed packets on Android. An upload reads the file in
 * fixed-size chunks, puts an RTP header (payload type 126) on each one, optionally SRTP-encrypts
 * it, and pushes it through the UDP or TCP client singleton while adding up a CRC of the same
 * bytes. Resend requests replay only the listed byte ranges, and a request that keeps repeating
 * for over a minute ends in failure. On the receiving side, incoming packets are SRTP-decrypted
 * and written by offset into one static FileStream, which CreateFile opens and CloseStream
 * releases. Preview images, IP lookup, notifications and reconnects are handed to the app's
 * controllers.
 */
using Android.Graphics;
using Android.Media;
using Android.Provider;
using Android.Runtime;
using AndroidBase;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace GartaRo
{
    /// <summary>
    /// Supplies the Android-specific overrides of SendFileBase: file I/O, socket sending, SRTP
    /// transforms and calls into the app's controllers.
    /// </summary>
    public class SendFile : SendFileBase
    {
        #region Static

        /// <summary>
        /// Static, so every instance shares it. CreateFile replaces it, FileStreamWrite seeks and
        /// writes into it, and CloseStream flushes, closes and sets it back to null.
        /// </summary>
        static FileStream _fileStream; //Create a variable as a FileStream for accessing the file
        /// <summary>
        /// Holds the thread most recently started by StartUdpClient or StartTcpClient so that
        /// StopThread can abort it. Each start overwrites the reference.
        /// </summary>
        static Thread _threadConnection = null;
        static SendFile _instance;

        public static SendFile Instance
        {
            get
            {
                // The handler is subscribed to AddDataPacketEvent only when the instance is first
                // created, so later reads of Instance do not add AddDataPacket again.
                if (_instance == null)
                {
                    _instance = new SendFile();
                    SendFileBase.AddDataPacketEvent += _instance.AddDataPacket;
                }
                return _instance;
            }
        }

        /// <summary>
        /// Each direction has its own transformer and key: GetDataPacket rebuilds DecoderTLS when
        /// Inline changes, GetUploadDataPacket rebuilds EncoderTLS when UploadInline changes, so
        /// neither closes or rekeys the other's.
        /// </summary>
        static NS.SIP.Crypto.Transform.IPacketTransformer DecoderTLS;
        static NS.SIP.Crypto.Transform.IPacketTransformer EncoderTLS;
        /// <summary>
        /// Key string EncoderTLS was last built from. It starts empty, so the first non-empty
        /// upload key builds an encoder; both callers pass only non-empty keys.
        /// </summary>
        static string UploadInline = string.Empty;
        #endregion

        #region Properties

        protected override string GetKey
        {
            get
            {
                // Read from AndroidBase.KeySession on every access; nothing is cached here.
                return AndroidBase.KeySession.GetKey();
            }
        }
        #endregion

        #region Propertis

        // -------  Get Random SSRC  ------
        public override uint GetRandomSSRC
        {
            get
            {
                // Delegates to AndroidBase.SSRC on every read.
                return AndroidBase.SSRC.RandomSSRC;
            }
        }

        // -------  Save Image  ------
        public void SaveDataValue(Byte[] bytes, string path)
        {
            try
            {
                // Nothing is written when the path is empty or the bytes are null or empty.
                // File.Create truncates any existing file, and any I/O exception is swallowed, so
                // the caller gets no failure signal.
                if (!string.IsNullOrEmpty(path) && bytes != null && bytes.Length > 0)
                {
                    using (FileStream SourceStream = File.Create(path))
                    {
                        SourceStream.Write(bytes, 0, bytes.Length);
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// Signature of the last resend request and the time it first appeared; SendFileLosdData
        /// fails the transfer when the same signature is still arriving more than 60 seconds later.
        /// </summary>
        string LastLostDataString = string.Empty;
        DateTime StartLostData;
        //Decrypted data from TLS
        //Расшифровать данные из TLS
        public override byte[] GetDataPacket(byte[] buferData, int typeEncr, string inline)
        {
            // The decoder is rebuilt only when the key string changes; the same inline reuses
            // DecoderTLS and keeps its SRTP state across packets.
            if (!Inline.Equals(inline))
            {
                try
                {
                    // The old decoder is closed first, and errors from closing are ignored.
                    DecoderTLS?.Close();
                }
                catch
                {
                }
                Console.WriteLine("Create TLS decoder");
                Inline = inline;
                // The base64 value must decode to at least 30 bytes: the first 16 become the
                // master key and the next 14 the salt. With fewer bytes, BlockCopy throws, and
                // nothing in this method catches it.
                Byte[] key_salt = Convert.FromBase64String(inline);
                Byte[] key = new Byte[16];
                Byte[] salt = new Byte[14];
                Buffer.BlockCopy(key_salt, 0, key, 0, key.Length);
                Buffer.BlockCopy(key_salt, key.Length, salt, 0, salt.Length);

                // typeEncr picks the SRTP profile here, while the upload side always uses profile
                // 1.
                NS.SIP.Crypto.Transform.SrtpParameters srtpParameters = NS.SIP.Crypto.Transform.SrtpParameters.GetSrtpParametersForProfile(typeEncr);
                NS.SIP.Crypto.Transform.SrtpTransformEngine engine = new NS.SIP.Crypto.Transform.SrtpTransformEngine(key, salt, srtpParameters.GetSrtpPolicy(), srtpParameters.GetSrtcpPolicy());
                // Only the RTP transformer is kept; the SRTCP policy goes to the engine but no
                // RTCP transformer is taken from it.
                DecoderTLS = engine.GetRTPTransformer();
            }
            // Reverses the SRTP protection on the packet with the current decoder.
            return DecoderTLS.ReverseTransform(buferData);
        }

        #endregion

        #region Overreide

        public override string PathFileBigPrev(string name, string ext)
        {
            // Preview paths are built under the SendFile file type by AndroidFileManager.
            return AndroidFileManager.GetFilePath(name, ext, OpenFileType.SendFile, true, true);
        }

        /// <summary>
        /// Declared async void, so callers cannot await it. Exceptions from preview generation and
        /// saving are swallowed, and the message update below still runs.
        /// </summary>
        public async override void SaveBigPreview(string pathOrigin, string pathPrev, OpenFileType fileType, string chatId, string messageid, Byte[] data = null)
        {
            try
            {
                // When the caller supplies preview bytes, generation is skipped and those bytes
                // are saved as they are.
                if (data == null)
                {
                    if (File.Exists(pathOrigin))
                    {
                        switch (fileType)
                        {
                            case OpenFileType.Picture:
                                // Pictures are compressed to JPEG at quality 50, at the size
                                // NavigationUi gives.
                                data = await AndroidBase.DataImages.ImageCompressor(pathOrigin, NavigationUi.Instance.SizePrev, 50, Android.Graphics.Bitmap.CompressFormat.Jpeg);
                                break;
                            case OpenFileType.Video:
                                // Videos first get a MiniKind thumbnail bitmap, which is passed to
                                // the same JPEG compressor.
                                var bitmap = await ThumbnailUtils.CreateVideoThumbnailAsync(pathOrigin, ThumbnailKind.MiniKind);
                                data = await AndroidBase.DataImages.ImageCompressor(pathOrigin, NavigationUi.Instance.SizePrev, 50, Android.Graphics.Bitmap.CompressFormat.Jpeg, bitmap);
                                break;
                        }
                    }
                }
                // Other file types or a missing source leave data null. Clearing pathPrev makes
                // SaveDataValue write nothing and keeps the message's old preview path below.
                if (data == null)
                    pathPrev = string.Empty;
                SaveDataValue(data, pathPrev);
            }
            catch
            {
            }

            // The stored message is updated only when both ids are given. Its Preview flag is
            // cleared even when no preview was produced.
            if (!string.IsNullOrEmpty(chatId) && !string.IsNullOrEmpty(messageid))
            {
                var chat = AppData.GetChat(chatId);

                var message = chat.GetMessage(messageid);
                message.Attachment.Preview = false;
                if (!string.IsNullOrEmpty(pathPrev))
                    message.Attachment.PathPreviewFile = pathPrev;
                chat.AddMessage(messageid, message, true, false, false);
                // The base receives the paths but not the preview bytes.
                base.SaveBigPreview(pathOrigin, pathPrev, fileType, chatId, messageid);
            }
        }


        #region File
        protected override long GetSize(string path)
        {
            // The size comes from AndroidFileManager, not from a FileInfo on the path.
            return AndroidBase.AndroidFileManager.GetRealSizeFromPath(path);
        }

        /// <summary>
        /// Close Stream
        /// </summary>
        protected override void CloseStream()
        {
            // Flush and close are guarded separately, so a failing flush still lets close run. The
            // field is nulled either way, so FileStreamState reads false afterwards.
            TryCatchMethod.ActionTryCatch(() =>
            {
                _fileStream?.Flush();
            });

            TryCatchMethod.ActionTryCatch(() =>
            {
                _fileStream?.Close();
            });

            _fileStream = null;
        }

        protected override bool FileStreamWrite(long position, byte[] buffer, string fileId)
        {
            // The base check runs first; when it rejects the write, nothing is written and
            // _fileBlock is left alone.
            if (!base.FileStreamWrite(position, buffer, fileId))
                return false;

            // If the seek or write throws, _fileBlock is still cleared and false is returned.
            bool written = false;
            TryCatchMethod.ActionTryCatch(() =>
            {
                // _fileBlock stays true for the whole seek and write and is cleared below on both
                // success and failure.
                _fileBlock = true;
                // Absolute seeks let blocks arrive out of order. Writing at an offset past the
                // current end extends the file.
                _fileStream.Seek(position, SeekOrigin.Begin);
                _fileStream.Write(buffer, 0, buffer.Length);
                written = true;
            });
            _fileBlock = false;
            // True only when both the seek and the write finished without throwing.
            return written;
        }


        protected override bool FileStreamState
        {
            get
            {
                // True from a successful CreateFile until CloseStream runs.
                return _fileStream != null;
            }
        }

        /// <summary>
        /// EndWrite to file
        /// </summary>
        /// <param name="asyncResult"></param>
        protected void EndWriteCallback(IAsyncResult asyncResult)
        {
            try
            {
                // Completes an earlier BeginWrite; any error is ignored, and _fileBlock is still
                // cleared afterwards.
                _fileStream.EndWrite(asyncResult);
            }
            catch { }
            _fileBlock = false;
            WriteDataPacket(null, -1, string.Empty);
        }
        #endregion

        protected override void Reconnect()
        {
            //---------------------------- Настроить конект ----------
            AndroidBase.MainThread.Work(() =>
            {
                // The reconnect is pushed to the main thread with the flag set to true.
                MainController.Instance.Reconnect(true);
            });
        }

        protected override void ChechAttach(string attach)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                // The base runs first, then the controller is asked for the state of this one
                // attachment. Exceptions from either are swallowed.
                base.ChechAttach(attach);
                MainController.Instance.GetAttachState(new List<string> { attach });
            });
        }

        protected override void StopTimer()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                // Notification updates are stopped under their own guard, so a failure there does
                // not skip base.StopTimer.
                NotificationController.Instance.StopUpdate();
            });
            base.StopTimer();
        }

        protected override void UploadDownloadEvent(string filePath, string uuid, FileStateType state, string reason, bool music, bool registration = false, bool autoDownload = false, DataSessionType dataSessionType = DataSessionType.Picture, string fileName = "", string chatId = "")
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                // Every argument is forwarded unchanged to NotificationController, and exceptions
                // are swallowed.
                NotificationController.Instance.UploadDownloadEvent(filePath, uuid, state, reason, music, registration, autoDownload, dataSessionType, fileName, chatId);
            });
        }

        protected override void ReceiveDataSession(ProtocolDataType dataType)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                // For TCP only the ReceiveData flag is set; for UDP the client is told to read.
                // Any other data type does nothing.
                switch (dataType)
                {
                    case ProtocolDataType.TCP:
                        ReceiveData = true;
                        break;
                    case ProtocolDataType.UPD:
                        UDPClient.Instance.ReceiveData();
                        break;
                }
            });
        }

        protected override long SendMessageOutDialog(string message, ref string extentionVal)
        {
            // Delegates to MainController with the extra flag set to true; extentionVal is passed
            // through by reference.
            return MainController.Instance.SendMessageOutDialog(message, ref extentionVal, true);
        }

        public override void StopThread()
        {
            // The base stops first, then the connection thread is aborted and its reference
            // cleared.
            base.StopThread();
            //--------------------------------------------
            TryCatchMethod.ActionTryCatch(() =>
            {
                _threadConnection?.Abort();
                _threadConnection = null;
            });
        }


        // ------- GetValue  my IP  ------
        protected override string GetMyIp
        {
            get
            {
                // Returns an empty string when no address is known or MainController reports no
                // available connection.
                var myIp = IpController.Instance.GetMyIp(NavigationUi.Instance.CurrentContext);
                if (myIp == null || myIp.MyIp == null || !MainController.Instance.AvailableConnection)
                {
                    return string.Empty;
                }
                return myIp.MyIp;
            }
        }


        /// <summary>
        /// Writes two uppercase hex digits per byte, high nibble first. For example, 0x3C gives
        /// 0x3C &gt;&gt; 4 = 3 → '3' and 0x3C &amp; 0xF = 12 → 'C', so "3C".
        /// </summary>
        public static String ByteArrayToHexString(Byte[] Bytes)
        {
            StringBuilder stringBuilder = new StringBuilder(Bytes.Length * 2);
            String alphabet = "0123456789ABCDEF";
            foreach (Byte b in Bytes)
            {
                stringBuilder.Append(alphabet[b >> 4]);
                stringBuilder.Append(alphabet[b & 0xF]);
            }
            return stringBuilder.ToString();
        }

        /// <summary>
        /// Indexes Values by character minus '0'. Digits '0'–'9' land on 0–9, the seven zero
        /// entries cover ':' to '@', and 'A' (index 17) to 'F' (index 22) map to 10–15. ToUpper
        /// also accepts lowercase. For "3C": 3 &lt;&lt; 4 = 48, 'C' gives index 19 → 12, and 48 |
        /// 12 = 60 = 0x3C. The input must hold an even count of hex digits.
        /// </summary>
        public static Byte[] HexStringToByteArray(String Hex)
        {
            Byte[] Bytes = new Byte[Hex.Length / 2];
            int[] Values = { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 0, 0, 0, 0, 0, 0, 0, 10, 11, 12, 13, 14, 15 };
            for (int x = 0, i = 0; i < Hex.Length; i += 2, x += 1)
            {
                Bytes[x] = (Byte)(Values[Char.ToUpper(Hex[i + 0]) - '0'] << 4 | Values[Char.ToUpper(Hex[i + 1]) - '0']);
            }
            return Bytes;
        }

        #endregion

        #region SEND
        protected override uint GetCRC(string path)
        {
            // Stays 0 for protocol versions below 28 or when the file cannot be opened; callers
            // treat 0 as "no CRC".
            uint crc = 0;
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (AppData.CurrentProtocolVersion < 28)
                    return;
                // The file is read in 1024-byte blocks, and each one is folded into the running
                // crc by CalcCRC.
                using (FileStream SourceStream = File.OpenRead(path))
                {
                    var size = 1024;
                    var buffer = new byte[size];
                    while (true)
                    {
                        var count = SourceStream.Read(buffer, 0, buffer.Length);
                        if (count <= 0)
                            break;
                        CalcCRC(ref crc, buffer, count);
                    }

                    // A computed zero becomes 0x01010101, so a real checksum never looks like the
                    // 0 that means no CRC.
                    if (crc == 0)
                        crc = 0x01010101;
                }
            });
            return crc;
        }

        protected async override void SendFileUpload(string sessionId, List<LostDataType> lostData)
        {
            // While a full send is running, further calls return at once; the finally at the end
            // clears _busy.
            if (_busy)
                return;
            try
            {
                base.SendFileUpload(sessionId, lostData);

                // A non-empty lostData list turns this call into a resend of those ranges only.
                // The CRC is recomputed only when one was already set.
                if (lostData.Count > 0)
                {
                    if (CurrentProtocol.CRC != 0)
                        CurrentProtocol.CRC = GetCRC(CurrentProtocol.FilePath);

                    SendFileLosdData(sessionId, lostData.ToArray());
                }
                else
                {
                    _busy = true;
                    // Over UDP a chunk is MTUSizes minus the 12-byte fixed RTP header; over TCP it
                    // is 4096 bytes.
                    int size = MTUSizes - 12;
                    if (CurrentProtocol.DataType == ProtocolDataType.TCP)
                    {
                        size = 4096;
                    }

                    {
                        try
                        {
                            var path = CurrentProtocol.FilePath;
                            using (FileStream SourceStream = File.OpenRead(path))
                            {
                                SequenceNumVal = 0;
                                int markerValue = 0;
                                // A file shorter than one chunk goes as a single packet with
                                // marker 1. For example, 500 bytes with a 1388-byte chunk gives
                                // one 500-byte packet. An empty file gives a zero-length buffer,
                                // the first Read returns 0, and the upload finishes without
                                // sending anything.
                                if (SourceStream.Length < size)
                                {
                                    size = (int)SourceStream.Length;
                                    markerValue = 1;
                                }

                                byte[] packet = new byte[size];

                                // The CRC is built from the same chunks as they are sent, so the
                                // file is read only once.
                                uint crc = 0;
                                CurrentProtocol.CRC = 0;
                                uint ssrcId = SSRC_ID;
                                while (true)
                                {
                                    // Cancelling returns without sending a finish or failure
                                    // message.
                                    if (_canceled)
                                        return;
                                    int count = SourceStream.Read(packet, 0, packet.Length);
                                    if (count <= 0)
                                    {
                                        break;
                                    }
                                    CalcCRC(ref crc, packet, count);

                                    // The size of each piece is chosen heuristically according to how big the UDP packet can be in the network given the MTU size etc. In a loop, you read a piece, send a rtp package and update the timestamp accordingly etc.IPP
                                    long timestampValue = SourceStream.Position - packet.Length;
                                    // The timestamp is the chunk's start offset. For a 2500-byte
                                    // file with 1000-byte chunks, the packets carry 0, 1000 and
                                    // 2000; the last buffer is shrunk to 500 so Position minus its
                                    // length is still its start.
                                    if (timestampValue < 0)
                                    {
                                        timestampValue = 0;
                                    }

                                    // Sequence numbers restart from 1 for each full upload because
                                    // SequenceNumVal was reset to 0 and is pre-incremented.
                                    RTPHeader header = new RTPHeader()
                                    {
                                        marker = markerValue,
                                        payloadType = 126,
                                        sequenceNum = ++SequenceNumVal,
                                        ssrcId = ssrcId,
                                        timestamp = timestampValue
                                    };

                                    byte[] packetheader = CreatePacket(header, false);
                                    byte[] sendPacket = CreateBytePacket(packetheader, packet);
                                    // Packets are encrypted only when the TLS state is on and an
                                    // upload key exists; otherwise the plain RTP packet is sent.
                                    if (RedundancyConnection.TLSState && !string.IsNullOrEmpty(CurrentProtocol.UploadInline))
                                        sendPacket = GetUploadDataPacket(sendPacket, CurrentProtocol.UploadInline);
                                    // One failed send reports a failure and stops the upload, and
                                    // no finish message follows.
                                    if (!await SendData(sendPacket))
                                    {
                                        SendMessageFailure("", -1, "SendFileUpload first");
                                        return;
                                    }

                                    // Records how many bytes of the file have been sent so far.
                                    CurrentProtocol.TimeStamp = SourceStream.Position;

                                    if (markerValue == 1) // Last Marker
                                    {
                                        break;
                                    }

                                    // When what is left fits in one chunk, the next packet is the
                                    // last one. The buffer is shrunk to that size and marked, so
                                    // the final packet carries no stale bytes.
                                    long sizeL = SourceStream.Length - SourceStream.Position;
                                    if (sizeL <= size && sizeL > 0)
                                    {
                                        markerValue = 1;
                                        packet = new byte[sizeL];
                                    }
                                }
                                if (crc == 0)
                                    crc = 0x01010101;
                                // The finished checksum is stored only after the whole file has
                                // gone out.
                                CurrentProtocol.CRC = crc;
                            }
                            AddLog("SendMessageUploadFinish_1", LogsState.Info);
                            SendMessageUploadFinish();
                        }
                        catch (System.Exception fg)
                        {
                            // Errors inside the upload are logged and reported with their stack
                            // trace.
                            string messageEr = fg.StackTrace;
                            AddLog(messageEr, LogsState.Error);
                            SendMessageFailure("", -1, "SendFileUpload second", fg.StackTrace);
                        }
                    }
                }
            }
            catch { }
            finally
            {
                // Runs after every return path, including cancellation and send failure.
                _busy = false;
            }
        }

        public override byte[] GetUploadDataPacket(byte[] sendPacket, string uploadInline)
        {
            // The encoder is rebuilt only when the upload key changes, with the same 16-byte key
            // and 14-byte salt split as the decoder.
            if (!UploadInline.Equals(uploadInline))
            {
                try
                {
                    EncoderTLS?.Close();
                }
                catch
                {
                }
                UploadInline = uploadInline;
                Byte[] key_salt = Convert.FromBase64String(uploadInline);
                Byte[] key = new Byte[16];
                Byte[] salt = new Byte[14];
                Buffer.BlockCopy(key_salt, 0, key, 0, key.Length);
                Buffer.BlockCopy(key_salt, key.Length, salt, 0, salt.Length);

                // Profile 1 is fixed for uploads, whatever profile the download side uses.
                NS.SIP.Crypto.Transform.SrtpParameters srtpParameters = NS.SIP.Crypto.Transform.SrtpParameters.GetSrtpParametersForProfile(1);
                NS.SIP.Crypto.Transform.SrtpTransformEngine engine = new NS.SIP.Crypto.Transform.SrtpTransformEngine(key, salt, srtpParameters.GetSrtpPolicy(), srtpParameters.GetSrtcpPolicy());
                EncoderTLS = engine.GetRTPTransformer();
            }

            // Applies SRTP protection to the whole RTP packet.
            return EncoderTLS.Transform(sendPacket);
        }

        /// <summary>
        /// Builds the signature used to spot repeated resend requests. Each range adds the decimal
        /// text of Timestamp plus Length, so ranges (1000, 500) and (2000, 0) give "1500" and
        /// "2000". An empty list gives an empty string, which turns off the repeat check.
        /// </summary>
        protected string LostDataString(LostDataType[] lostDatas, string sessionId, string path)
        {
            string val = string.Empty;
            if (lostDatas.Length == 0)
                return val;

            foreach (var lostData in lostDatas)
            {
                val += (lostData.Timestamp + lostData.Length).ToString();
            }

            return sessionId + val + path;
        }

        protected async override void SendFileLosdData(string sessionId, LostDataType[] lostDatas)
        {
            // A second resend request is ignored while one is still running.
            if (_busyLost) return;
            Console.WriteLine("SendFileLosdData");
            try
            {
                _busyLost = true;
                bool openFile = false;
                base.SendFileLosdData(sessionId, lostDatas);
                string path = CurrentProtocol.FilePath;

                var lostString = LostDataString(lostDatas, sessionId, path);

                var s = DateTime.Now;
                if (!string.IsNullOrEmpty(lostString))
                {
                    // A request identical to the last one that is still arriving more than 60
                    // seconds after it first appeared fails the transfer. A different request
                    // resets the clock.
                    if (LastLostDataString.Equals(lostString))
                    {
                        if ((s - StartLostData).TotalSeconds > 60)
                        {
                            SendMessageFailure("", -1, "SendFileLosdData Count", "timeout");
                            return;
                        }
                    }
                    else
                    {
                        StartLostData = s;
                        LastLostDataString = lostString;
                    }
                }
                using (FileStream SourceStream = File.OpenRead(path))
                {
                    openFile = true;
                    int markerValue = 0;
                    for (int i = 0; i < lostDatas.Length; ++i)
                    {
                        var time = lostDatas[i].Timestamp;
                        // A length of 0 means "to the end of the file". For example, a 5000-byte
                        // file with Timestamp 3000 gives a length of 2000.
                        if (lostDatas[i].Length == 0)
                            lostDatas[i].Length = SourceStream.Length - time;
                        // When the range starts at the end of the file, nothing is sent. Only a
                        // file larger than SizeWaite causes a pause of SleepTimeWaiteCRC.
                        if (lostDatas[i].Length == 0)
                        {
                            if (SourceStream.Length > SizeWaite)
                                System.Threading.Thread.Sleep(SleepTimeWaiteCRC);
                        }
                        else
                        {
                            SourceStream.Seek(time, System.IO.SeekOrigin.Begin);
                            // markerValue is not reset between ranges; apart from the tiny-file
                            // case, it is set only on the chunk that completes the last range.
                            int size = MTUSizes - 12;
                            if (SourceStream.Length < size)
                            {
                                size = (int)SourceStream.Length;
                                markerValue = 1;
                            }
                            // A range that starts in the file's last, shorter chunk is read into
                            // just the bytes left, as the first send does, so it carries no zeros
                            // and is stamped with its own offset.
                            long sizeLeft = SourceStream.Length - time;
                            if (sizeLeft <= size && sizeLeft > 0)
                                size = (int)sizeLeft;
                            byte[] packet = new byte[size];
                            try
                            {
                                uint ssrcId = SSRC_ID;
                                // Each range is sent in whole chunks starting at its offset, so a
                                // range shorter than a chunk still goes out as one full chunk.
                                while (SourceStream.Read(packet, 0, packet.Length) > 0)
                                {
                                    if (_canceled)
                                        return;
                                    // The marker goes on the packet that reaches the end of the
                                    // final range in the request.
                                    if (i == lostDatas.Length - 1 && SourceStream.Position - lostDatas[i].Timestamp >= lostDatas[i].Length)
                                    {
                                        markerValue = 1;
                                    }
                                    // As in the first send, the timestamp is the chunk's start
                                    // offset in the file, and sequence numbers carry on from the
                                    // current SequenceNumVal.
                                    RTPHeader header = new RTPHeader()
                                    {
                                        marker = markerValue,
                                        payloadType = 126,
                                        sequenceNum = ++SequenceNumVal,
                                        ssrcId = ssrcId,
                                        timestamp = SourceStream.Position - packet.Length
                                    };

                                    byte[] packetheader = CreatePacket(header, false);
                                    byte[] sendPacket = CreateBytePacket(packetheader, packet);
                                    if (RedundancyConnection.TLSState && !string.IsNullOrEmpty(CurrentProtocol.UploadInline))
                                        sendPacket = GetUploadDataPacket(sendPacket, CurrentProtocol.UploadInline);
                                    if (!await SendData(sendPacket))
                                    {
                                        SendMessageFailure("", -1, "SendFileLosdData first");
                                        return;
                                    }

                                    // Here TimeStamp is advanced by the chunk length, while the
                                    // first send sets it to the absolute position.
                                    CurrentProtocol.TimeStamp += packet.Length;
                                    var sizeL = SourceStream.Length - SourceStream.Position;
                                    if (sizeL <= 0)
                                        break;
                                    // Near the end of the file the buffer is shrunk so the last
                                    // packet carries only the bytes that are left.
                                    if (sizeL <= size && sizeL > 0)
                                    {
                                        packet = new byte[sizeL];
                                    }
                                    // Stops once the bytes read since the range's start reach its
                                    // length. With a 300-byte range at offset 1000 and 1388-byte
                                    // chunks, one packet covers it.
                                    if (SourceStream.Position - lostDatas[i].Timestamp >= lostDatas[i].Length)
                                        break;
                                    // Paces the packets with SleepTime between sends within a
                                    // range.
                                    System.Threading.Thread.Sleep(SleepTime);
                                }
                            }
                            catch (System.Exception me)
                            {
                                // An error in one range is logged and reported, and the loop moves
                                // on to the next range; the finish message is still sent at the
                                // end.
                                string messageEr = me.StackTrace;
                                AddLog(messageEr, LogsState.Error);
                                SendMessageFailure("", -1, "SendFileLosdData file", me.StackTrace);
                            }
                        }
                    }
                }
                if (!openFile)
                {
                    SendMessageFailure("", -1, "SendFileLosdData File", "Open file failure");
                    return;
                }
                AddLog("SendMessageUploadFinish_1", LogsState.Info);
                SendMessageUploadFinish();
            }
            catch (System.Exception m)
            {
                string messageEr = m.StackTrace;
                AddLog(messageEr, LogsState.Error);
                SendMessageFailure("", -1, "SendFileLosdData second", m.StackTrace);
            }
            finally
            {
                _busyLost = false;
            }
        }


        public async Task<bool> SendData(byte[] packet)
        {
            // Runs the send loop on the thread pool so the blocking sleeps do not hold the
            // caller's thread.
            return await Task.Run(async () =>
            {
                //----------------------------- Send ----------------------
                int count = 0;
                int result = -1;
                while (true)
                {
                    // Sleeps SleepTime before every attempt, the first included. The send is
                    // abandoned at once when the session is in the Transfer or TransferPicture
                    // state.
                    Thread.Sleep(SleepTime);
                    //----------------------------------------
                    if (CurrentProtocol.SessionState == SessionState.Transfer ||
                    CurrentProtocol.SessionState == SessionState.TransferPicture)
                        return false;
                    //--------------------------------
                    switch (AppData.ConnectionState)
                    {
                        case ProblemType.NoProblem:
                            try
                            {
                                switch (CurrentProtocol.DataType)
                                {
                                    case ProtocolDataType.UPD:
                                        // With LocalPort -1 the UDP client sends without an
                                        // endpoint; otherwise it sends to RemoteIpEndPoint.
                                        if (UDPClient.Instance.LocalPort == -1)
                                        {
                                            result = await UDPClient.Instance.Client.SendAsync(packet, packet.Length);
                                        }
                                        else
                                        {
                                            result = await UDPClient.Instance.Client.SendAsync(packet, packet.Length, UDPClient.Instance.RemoteIpEndPoint);
                                        }
                                        break;
                                    case ProtocolDataType.TCP:
                                        result = TCPClient.Instance.Client.Send(packet, packet.Length, SocketFlags.None);
                                        break;
                                    default:
                                        return false;
                                }
                                // Success is reported as soon as the send call returns without
                                // throwing.
                                return true;
                            }
                            catch (SocketException)
                            {
                                // A SocketException only leaves the switch, which leads to the
                                // retry below; other exceptions are logged and end the send.
                                break;
                            }
                            catch (System.Exception fg)
                            {
                                string messageEr = fg.StackTrace;
                                EventManager.AddLog?.Invoke(messageEr, LogsState.Error);
                                return false;
                            }
                        // A Red connection state fails at once; any other state that is not
                        // NoProblem falls through to the retry.
                        case ProblemType.Red:
                            return false;
                    }
                    // Allows six attempts in all, one for each count from 0 to 5, with 1.5 seconds
                    // plus SleepTime between them.
                    if (count == 5)
                    {
                        return false;
                    }
                    count++;
                    Thread.Sleep(1500);
                }
            });
        }
        #endregion

        #region OVER
        protected override void OnMainThread(Action action)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                // The action runs on the main thread, and exceptions thrown while scheduling it
                // are swallowed.
                AndroidBase.MainThread.Work(action);
            });
        }

        public override void RemoveFile(string fileFullPath)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                // Empty paths and missing files are ignored, and delete errors are swallowed.
                if (FileExist(fileFullPath))
                {
                    File.Delete(fileFullPath);
                }
            });
        }

        protected override bool FileExist(string filePath)
        {
            // False for null or empty paths without touching the file system.
            if (!string.IsNullOrEmpty(filePath) && System.IO.File.Exists(filePath))
            {
                return true;
            }
            return false;
        }

        protected override string GetFilePath(string filePath, bool time, bool addNew)
        {
            // Delegates to AndroidFileManager with the same flags.
            return AndroidBase.AndroidFileManager.GetFilePath(filePath, time, addNew);
        }
        protected override bool CreateFile(string fileFullPath)
        {
            bool val = false;
            try
            {
                // OpenOrCreate keeps an existing file's content, so blocks written by offset
                // overwrite old bytes in place. FileShare.None keeps other opens out while the
                // stream is held.
                _fileStream = new FileStream(fileFullPath, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.None);
                val = true;
            }
            catch (System.Exception)
            {
                val = false;
            }
            return val;
        }

        protected override void ConsoleString(string s)
        {
            // Writes the text to the console.
            System.Console.WriteLine(s);
        }

        protected override void CloseClient(ProtocolDataType dataType)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                // Closes only the client for the given data type; other types do nothing.
                switch (dataType)
                {
                    case ProtocolDataType.TCP:
                        TCPClient.Instance.CloseConnection();
                        break;
                    case ProtocolDataType.UPD:
                        UDPClient.Instance.CloseConnection();
                        break;
                }
            });
        }

        // ------ Start UDP Client -------
        protected override void StartUdpClient()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                // The lambda reads CurrentProtocol's address and port when the thread runs, not
                // when it is created.
                _threadConnection = new Thread(() => UDPClient.Instance.StartListener(CurrentProtocol.Address, CurrentProtocol.Port, true));
                _threadConnection.Start();
            });
        }

        // ------ Start TCP Client -------
        protected override void StartTcpClient()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                // Same pattern as the UDP start, with the TCP client connecting to
                // CurrentProtocol's address and port.
                _threadConnection = new Thread(() => TCPClient.Instance.StartClientAsync(CurrentProtocol.Address, CurrentProtocol.Port));
                _threadConnection.Start();
            });
        }

        #endregion

    }
}
