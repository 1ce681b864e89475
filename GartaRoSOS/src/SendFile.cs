/*
 * Android side of a file-transfer engine built on SendFileBase. It sends files as RTP-style
 * packets over UDP or TCP, writes received data into a file stream at given offsets, and makes
 * previews, checksums and connection threads. An upload reads the file in chunks, stamps each
 * packet with its byte offset, optionally encrypts it with an SRTP transformer keyed from a base64
 * inline key, and hands it to SendData, which retries while the connection recovers. Resend
 * requests arrive as lost byte ranges and are served by SendFileLosdData, which uses the same
 * packet layout. The file stream, connection thread, transformers and instance are static and
 * shared by every caller.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Android.Graphics;
using Android.Media;
using Android.Provider;
using AndroidBase;
using NS.SIP.Crypto.Transform;
using PortSip;
using Action = System.Action;

namespace GartaRo
{
    /// <summary>
    /// распределение файлов
    /// </summary>
    public class SendFile : SendFileBase
    {
        #region Parameter

        /// <summary>
        /// Поток с записываемым файлом
        /// </summary>
        private static FileStream _fileStream;

        /// <summary>
        /// Поток подключения
        /// </summary>
        private static Thread _threadConnection;

        /// <summary>
        /// Single shared instance, created on first access to Instance.
        /// </summary>
        private static SendFile _instance;

        /// <summary>
        /// Receive-side SRTP transformer, rebuilt by GetDataPacket each time the inline key it is
        /// given differs from the stored Inline.
        /// </summary>
        private static IPacketTransformer DecoderTLS;

        /// <summary>
        /// The upload side's own transformer and key, so an upload never closes or rekeys the
        /// receive side's DecoderTLS, nor the receive side the upload's.
        /// </summary>
        private static IPacketTransformer EncoderTLS;

        /// <summary>
        /// Upload key that EncoderTLS was last built from; it stays empty until the first encrypted
        /// upload packet, so the first non-empty key always builds a transformer.
        /// </summary>
        private static string UploadInline = string.Empty;

        #endregion

        #region Property

        /// <summary>
        /// Lazily creates the instance and, only on that first creation, subscribes its
        /// AddDataPacket to AddDataPacketEvent, so the handler is attached once and not on every
        /// access.
        /// </summary>
        public static SendFile Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new SendFile();
                    AddDataPacketEvent += _instance.AddDataPacket;
                }

                return _instance;
            }
        }

        protected override string GetKey => KeySession.GetKey();

        /// <summary>
        /// True while attachments are queued or being sent.
        /// </summary>
        public bool State => AttachmentsStack.Count > 0;

        #endregion

        #region Public

        public override uint GetRandomSSRC => SSRC.RandomSSRC;

        /// <summary>
        /// Writes the whole byte array to path, replacing any existing file, because File.Create
        /// truncates. An empty path, null data or zero-length data writes nothing, and any I/O
        /// error is swallowed, so callers get no signal of failure.
        /// </summary>
        public void SaveDataValue(byte[] bytes, string path)
        {
            try
            {
                if (string.IsNullOrEmpty(path) || bytes == null || bytes.Length == 0)
                {
                    return;
                }

                using var file = System.IO.File.Create(path);
                file.Write(bytes, 0, bytes.Length);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Decrypts one received packet. The transformer is rebuilt only when the inline key
        /// changes, and it is never rebuilt per packet, because SRTP keeps per-stream state between
        /// packets.
        /// </summary>
        public override byte[] GetDataPacket(byte[] buferData, int typeEncr, string inline)
        {
            if (!Inline.Equals(inline))
            {
                try
                {
                    // The old transformer is closed before it is replaced. A failing Close is
                    // ignored so the new key can still be installed.
                    DecoderTLS?.Close();
                }
                catch
                {
                }

                System.Console.WriteLine("Create TLS decoder");
                Inline = inline;
                // The decoded key material is split into a 16-byte master key followed by a
                // 14-byte master salt, so the base64 string must decode to at least 30 bytes or
                // BlockCopy throws.
                byte[] tmpKeySalt = Convert.FromBase64String(inline);
                byte[] masterKey = new byte[16];
                byte[] masterSalt = new byte[14];
                Buffer.BlockCopy(tmpKeySalt, 0, masterKey, 0, masterKey.Length);
                Buffer.BlockCopy(tmpKeySalt, masterKey.Length, masterSalt, 0, masterSalt.Length);
                // Unlike the upload side, the receive side takes its SRTP profile from typeEncr.
                SrtpParameters srtpParams = SrtpParameters.GetSrtpParametersForProfile(typeEncr);
                DecoderTLS = new SrtpTransformEngine(masterKey, masterSalt, srtpParams.GetSrtpPolicy(), srtpParams.GetSrtcpPolicy()).GetRTPTransformer();
            }

            // ReverseTransform decrypts and checks the packet with whichever transformer is
            // current, which may have just been built above.
            return DecoderTLS.ReverseTransform(buferData);
        }

        /// <summary>
        /// Builds the preview file path from the name and extension through AndroidFileManager,
        /// always passing the PDF file type.
        /// </summary>
        public override string PathFileBigPrev(string name, string ext)
        {
            return AndroidFileManager.GetFilePath(name, ext, OpenFileType.PDF, false, true);
        }

        /// <summary>
        /// Builds and saves a large preview, then marks the chat message as no longer awaiting one.
        /// If data is supplied it is saved as is. Otherwise an image is recompressed to JPEG at
        /// quality 50, and a video gets a thumbnail that is compressed the same way. Other file
        /// types, or a missing original, produce no data.
        /// </summary>
        public override async void SaveBigPreview(string pathOrigin, string pathPrev, OpenFileType fileType, string chatId, string messageid, byte[] data = null)
        {
            try
            {
                if (data == null && System.IO.File.Exists(pathOrigin))
                {
                    switch (fileType)
                    {
                        case OpenFileType.Image:
                            data = await DataImages.ImageCompressor(pathOrigin, NavigationUi.Instance.SizePrev, 50,
                                Bitmap.CompressFormat.Jpeg);
                            break;

                        case OpenFileType.Video:
                            var bitmap = await ThumbnailUtils.CreateVideoThumbnailAsync(pathOrigin, ThumbnailKind.MiniKind);
                            data = await DataImages.ImageCompressor(pathOrigin, NavigationUi.Instance.SizePrev, 50,
                                Bitmap.CompressFormat.Jpeg, bitmap);
                            break;
                    }
                }
                // With no preview data the path is cleared, so SaveDataValue writes nothing and
                // the message keeps its previous preview path.
                if (data == null)
                {
                    pathPrev = "";
                }

                SaveDataValue(data, pathPrev);
            }
            catch
            {
            }

            // This runs even when preview creation failed inside the try, so the message's Preview
            // flag is still cleared and the base class is still notified.
            if (!string.IsNullOrEmpty(chatId) && !string.IsNullOrEmpty(messageid))
            {
               var data1 = AppData.GetChat(chatId);
                MessageType message = data1.GetMessage(messageid);
                message.Attachment.Preview = false;
                if (!string.IsNullOrEmpty(pathPrev))
                {
                    message.Attachment.PathPreviewFile = pathPrev;
                }

                // The changed message is stored back under the same id, so the chat holds the
                // updated attachment.
                data1.AddMessage(messageid, message);
                base.SaveBigPreview(pathOrigin, pathPrev, fileType, chatId, messageid);
            }
           
        }

        #endregion

        #region Protect

        protected override long GetSize(string path) => AndroidFileManager.GetRealSizeFromPath(path);

        /// <summary>
        /// Flush and Close are guarded separately, so a failing flush still lets the stream close.
        /// Clearing the field makes FileStreamState report false afterwards.
        /// </summary>
        protected override void CloseStream()
        {
            TryCatchMethod.ActionTryCatch(() => _fileStream?.Flush());
            TryCatchMethod.ActionTryCatch(() => _fileStream?.Close());
            _fileStream = null;
        }

        /// <summary>
        /// Writes a received chunk at its absolute byte offset. Chunks that arrive out of order
        /// still land in the right place, and resent ranges overwrite the same bytes. The base
        /// check runs first and can refuse the write before the stream is touched.
        /// </summary>
        protected override bool FileStreamWrite(long position, byte[] buffer, string fileId)
        {
            if (!base.FileStreamWrite(position, buffer, fileId)) return false;
            // _fileBlock is set while seeking and writing. If Seek or Write throws, the flag is
            // cleared and the method returns false.
            try
            {
                _fileBlock = true;
                _fileStream.Seek(position, System.IO.SeekOrigin.Begin);
                _fileStream.Write(buffer, 0, buffer.Length);
                _fileBlock = false;
            }
            catch
            {
                _fileBlock = false;
                return false;
            }
            return true;
        }

        protected override bool FileStreamState => _fileStream != null;

        /// <summary>
        /// Completes an asynchronous write. An error from EndWrite is swallowed so that _fileBlock
        /// is still cleared and the base WriteDataPacket is still called with null, -1 and an empty
        /// string.
        /// </summary>
        protected void EndWriteCallback(IAsyncResult asyncResult)
        {
            try
            {
                _fileStream.EndWrite(asyncResult);
            }
            catch
            {
            }

            _fileBlock = false;
            base.WriteDataPacket(null, -1, "");
        }

        /// <summary>
        /// Reconnection is queued on the main thread rather than run on the calling transfer
        /// thread.
        /// </summary>
        protected override void Reconnect() => AndroidBase.MainThread.Work(() =>
            MainController.Instance.Reconnect(true));

        /// <summary>
        /// After the base handling, asks MainController for the state of this single attachment.
        /// Any exception is caught by the wrapper.
        /// </summary>
        protected override void ChechAttach(string attach) => TryCatchMethod.ActionTryCatch(() =>
        {
            base.ChechAttach(attach);
            MainController.Instance.GetAttachState(new List<string> { attach });
        });

        /// <summary>
        /// Stops notification updates before the base timer stops. A failure there does not keep
        /// the base timer running.
        /// </summary>
        protected override void StopTimer()
        {
            TryCatchMethod.ActionTryCatch(() => NotificationController.Instance.StopUpdate());
            base.StopTimer();
        }

        /// <summary>
        /// Each upload or download state change is first shown through NotificationController and
        /// then passed to the base class with the same arguments. Both calls share one guard, so if
        /// the notification throws, the base call is skipped.
        /// </summary>
        protected override void UploadDownloadEvent(string filePath, string uuid, FileStateType state, string reason, bool music,
            bool registration = false, bool autoDownload = false, DataSessionType dataSessionType = DataSessionType.Audio, string fileName = "",
            string chatId = "") => TryCatchMethod.ActionTryCatch(() =>
            {
                NotificationController.Instance.UploadDownloadEvent(filePath, uuid, state, reason, music,
                    registration, autoDownload, dataSessionType, fileName, chatId);
                base.UploadDownloadEvent(filePath, uuid, state, reason, music, registration, autoDownload, dataSessionType, fileName, chatId);
            });

        /// <summary>
        /// For UDP, receiving starts on the UDP client. For TCP, only the ReceiveData flag is set.
        /// Other protocol types do nothing.
        /// </summary>
        protected override void ReceiveDataSession(ProtocolDataType dataType) =>
            TryCatchMethod.ActionTryCatch(() =>
            {
                switch (dataType)
                {
                    case ProtocolDataType.UPD:
                        UDPClient.Instance.ReceiveData();
                        break;

                    case ProtocolDataType.TCP:
                        ReceiveData = true;
                        break;
                }
            });

        protected override long SendMessageOutDialog(string message, ref string extentionVal) =>
            MainController.Instance.SendMessageOutDialog(message, ref extentionVal, true);

        /// <summary>
        /// The base thread stops first, then the connection thread started by StartUdpClient or
        /// StartTcpClient is aborted and forgotten. Errors from Abort are ignored, but if it
        /// throws, the field is not cleared.
        /// </summary>
        public override void StopThread()
        {
            base.StopThread();
            TryCatchMethod.ActionTryCatch(() =>
            {
                _threadConnection?.Abort();
                _threadConnection = null;
            });
        }

        /// <summary>
        /// Returns an empty string when no address is found, when the address is null, or when
        /// MainController reports no available connection, so callers never get null.
        /// </summary>
        protected override string GetMyIp
        {
            get
            {
                var result = AndroidBase.IpController.Instance.GetMyIp(NavigationUi.Instance.CurrentContext);

                if (result == null
                    || result.MyIp == null || !MainController.Instance.AvailableConnection)
                {
                    return string.Empty;
                }

                return result.MyIp;
            }
        }

        /// <summary>
        /// Each byte becomes two uppercase hex digits, high nibble first. For example, 171 (0xAB)
        /// gives index 10 then 11, which is "AB".
        /// </summary>
        public static string ByteArrayToHexString(byte[] Bytes)
        {
            var Result = new StringBuilder(Bytes.Length * 2);
            const string HexAlphabet = "0123456789ABCDEF";

            foreach (var B in Bytes)
            {
                Result.Append(HexAlphabet[(int)(B >> 4)]);
                Result.Append(HexAlphabet[(int)(B & 0xF)]);
            }

            return Result.ToString();
        }

        /// <summary>
        /// Parses pairs of hex digits into bytes. Each character is upper-cased and offset from
        /// '0', so '0'..'9' map to indexes 0..9 and 'A'..'F' map to 17..22. The seven zeros in
        /// between cover the characters between '9' and 'A'. For example, "1F" gives (1 &lt;&lt; 4)
        /// | 15 = 31.
        /// </summary>
        public static byte[] HexStringToByteArray(string Hex)
        {
            var Bytes = new byte[Hex.Length / 2];
            int[] HexValue = { 0x00, 0x01, 0x02, 0x03, 0x04, 0x05, 0x06, 0x07, 0x08, 0x09,
            0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00,
            0x0A, 0x0B, 0x0C, 0x0D, 0x0E, 0x0F };

            for (int x = 0, i = 0; i < Hex.Length; i += 2, x += 1)
            {
                Bytes[x] = (byte)((HexValue[Char.ToUpper(Hex[i + 0]) - '0'] << 4)
                                  | HexValue[Char.ToUpper(Hex[i + 1]) - '0']);
            }

            return Bytes;
        }

        /// <summary>
        /// Computes a checksum of the whole file in 1024-byte blocks with the base class's CalcCRC.
        /// For protocol versions below 28, or on any read error, it returns 0.
        /// </summary>
        protected override uint GetCRC(string path)
        {
            var crc = 0u;

            TryCatchMethod.ActionTryCatch(() =>
            {
                if (AppData.CurrentProtocolVersion < 28)
                {
                    return;
                }

                using FileStream fs = System.IO.File.OpenRead(path);
                var packet = new byte[1024];
                while (true)
                {
                    var num = fs.Read(packet, 0, packet.Length);
                    if (num <= 0) break;

                    CalcCRC(ref crc, packet, num);
                }

                // A computed checksum of 0 is replaced by 0x01010101, so 0 is left free.
                // SendFileUpload tests for 0 before recomputing the checksum.
                if (crc == 0)
                {
                    crc = 0x01010101;
                }
            });

            return crc;
        }

        /// <summary>
        /// Sends the file currently in CurrentProtocol, or only its lost ranges. The _busy test
        /// sits outside the try, so an overlapping call returns without reaching the finally, and
        /// it cannot clear the flag of the send still running.
        /// </summary>
        protected override async void SendFileUpload(string sessionId, List<LostDataType> lostData)
        {
            if (_busy)
            {
                return;
            }

            try
            {
                base.SendFileUpload(sessionId, lostData);
                // With lost ranges, the checksum is recomputed only if one was already set, and
                // the ranges are sent by SendFileLosdData. This path returns before _busy is set.
                if (lostData.Count > 0)
                {
                    if (CurrentProtocol.CRC != 0)
                    {
                        CurrentProtocol.CRC = GetCRC(CurrentProtocol.FilePath);
                    }

                    SendFileLosdData(sessionId, lostData.ToArray());
                    return;
                }

                _busy = true;

                // UDP payload chunks are MTUSizes minus 12 bytes; TCP chunks are 4096 bytes.
                int size = MTUSizes - 12;
                if (CurrentProtocol.DataType == ProtocolDataType.TCP)
                {
                    size = 4096;
                }

                try
                {
                    var filePath = CurrentProtocol.FilePath;
                    using (FileStream fs = System.IO.File.OpenRead(filePath))
                    {
                        SequenceNumVal = 0;
                        var markerValue = 0;
                        // A file smaller than one chunk goes as a single packet of exactly its
                        // length, with the marker already set. An empty file gives a zero-length
                        // buffer, so the loop ends at once, and it still reports a finished upload
                        // with the substituted checksum.
                        if (fs.Length < size)
                        {
                            size = (int)fs.Length;
                            markerValue = 1;
                        }

                        var packet = new byte[size];
                        var crc = 0u;
                        CurrentProtocol.CRC = 0;
                        // The SSRC is read once, so every packet of this upload carries the same
                        // stream id even if SSRC_ID changes meanwhile.
                        uint ssrcId = SSRC_ID;
                        while (true)
                        {
                            if (_canceled)
                            {
                                return;
                            }

                            // Worked example over TCP with a 10000-byte file: chunks of 4096, 4096
                            // and 1808 bytes are sent at offsets 0, 4096 and 8192. Only the last
                            // chunk has the marker set.
                            var lenght = fs.Read(packet, 0, packet.Length);
                            if (lenght <= 0)
                            {
                                break;
                            }

                            CalcCRC(ref crc, packet, lenght);
                            // The packet timestamp is the chunk's starting byte offset in the
                            // file, not a time. The receiver uses it to place the chunk.
                            long tmpPos = fs.Position - packet.Length;
                            if (tmpPos < 0)
                            {
                                tmpPos = 0;
                            }

                            try
                            {
                                // If incrementing the sequence number throws, the counter restarts
                                // at 1 instead of ending the upload.
                                SequenceNumVal = SequenceNumVal + 1;
                            }
                            catch
                            {
                                SequenceNumVal = 1;
                            }

                            var rtpHeader = new RTPHeader
                            {
                                marker = markerValue,
                                payloadType = 126,
                                sequenceNum = SequenceNumVal,
                                ssrcId = ssrcId,
                                timestamp = tmpPos
                            };

                            byte[] headerPack = CreatePacket(rtpHeader, false);

                            var sendPacket = CreateBytePacket(headerPack, packet);

                            // Encryption wraps the complete header-plus-payload packet. It is
                            // applied only when TLS is on and an upload key exists; otherwise the
                            // packet goes out in clear.
                            if (RedundancyConnection.TLSState && !string.IsNullOrEmpty(CurrentProtocol.UploadInline))
                            {
                                sendPacket = GetUploadDataPacket(sendPacket, CurrentProtocol.UploadInline);
                            }

                            // A send that fails after SendData's retries ends the upload with a
                            // failure message. The checksum is left at 0, as set before the loop.
                            if (!await SendData(sendPacket))
                            {
                                base.SendMessageFailure("", -1, nameof(SendFileUpload) + @" first");
                                return;
                            }

                            // TimeStamp records how many bytes of the file have been sent so far.
                            CurrentProtocol.TimeStamp = fs.Position;
                            if (markerValue == 1)
                            {
                                break;
                            }

                            // When the next full chunk would reach or pass the end, the marker is
                            // set and the buffer is shrunk to the bytes left. For an exact
                            // multiple, such as 8192 bytes in 4096-byte chunks, the size stays the
                            // same and the second chunk is the last.
                            if (fs.Position + size >= fs.Length)
                            {
                                markerValue = 1;
                                var newSize = fs.Length - fs.Position;
                                if (newSize > 0)
                                {
                                    packet = new byte[newSize];
                                }
                            }
                        }

                        if (crc == 0)
                        {
                            crc = 0x01010101;
                        }

                        // The checksum is stored only after every chunk has been read and sent, so
                        // SendMessageUploadFinish sees the value for the whole file.
                        CurrentProtocol.CRC = crc;
                    }

                    AddLog(nameof(SendMessageUploadFinish) + @"_1", LogsState.uploadImportant);
                    SendMessageUploadFinish();
                }
                catch (Exception e1)
                {
                    var err = e1.StackTrace;
                    AddLog(err, LogsState.Error);
                    base.SendMessageFailure("", -1, nameof(SendFileUpload) + " second", e1.StackTrace);
                }
            }
            catch
            {
                // Errors outside the inner handler are swallowed. The finally still clears _busy.
                return;
            }
            finally
            {
                _busy = false;
            }
        }

        public override byte[] GetUploadDataPacket(byte[] sendPacket, string uploadInline)
        {
            // The transformer is rebuilt only when the upload key changes. The upload side always
            // uses SRTP profile 1, whatever the profile used on receive.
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
                // The same 16-byte key and 14-byte salt split as on the receive side, taken from
                // the upload key.
                byte[] tmpKeySalt = Convert.FromBase64String(uploadInline);
                byte[] masterKey = new byte[16];
                byte[] masterSalt = new byte[14];
                Buffer.BlockCopy(tmpKeySalt, 0, masterKey, 0, masterKey.Length);
                Buffer.BlockCopy(tmpKeySalt, masterKey.Length, masterSalt, 0, masterSalt.Length);
                SrtpParameters srtpParams = SrtpParameters.GetSrtpParametersForProfile(1);
                EncoderTLS = new SrtpTransformEngine(masterKey, masterSalt, srtpParams.GetSrtpPolicy(), srtpParams.GetSrtcpPolicy()).GetRTPTransformer();
            }
            // Transform encrypts with the upload-side state only, which stays separate from
            // DecoderTLS.
            return EncoderTLS.Transform(sendPacket);
        }

        /// <summary>
        /// Identifier of the last lost-range request seen. It is used with StartLostData to detect
        /// a request that repeats unchanged.
        /// </summary>
        private string LastLostDataString = string.Empty;
        /// <summary>
        /// Создаёт строку идентификатор из массива lostDatas
        /// </summary>
        protected string LostDataString(LostDataType[] lostDatas, string sessionId, string path)
        {
            string result = string.Empty;
            if (lostDatas.Length == 0)
            {
                return result;
            }

            foreach (var x in lostDatas)
            {
                result += (x.Timestamp + x.Length).ToString();
            }

            return sessionId + result + path;
        }

        /// <summary>
        /// Time when the current lost-range identifier was first seen.
        /// </summary>
        private DateTime StartLostData;

        /// <summary>
        /// Resends the requested byte ranges of the current file as packets, just like the first
        /// send. The _busyLost test is outside the try, so a second caller returns without clearing
        /// the flag of the running one.
        /// </summary>
        protected override async void SendFileLosdData(string sessionId, LostDataType[] lostDatas)
        {
            if (_busyLost)
            {
                return;
            }

            System.Console.WriteLine(nameof(SendFileLosdData));
            try
            {
                _busyLost = true;
                var openFile = false;
                base.SendFileLosdData(sessionId, lostDatas);
                var filePath = CurrentProtocol.FilePath;
                var lostString = LostDataString(lostDatas, sessionId, filePath);
                DateTime endLostDataTime = DateTime.Now;
                if (!string.IsNullOrEmpty(lostString))
                {
                    // If the same set of ranges keeps being requested for more than 60 seconds
                    // after it was first seen, the transfer is failed with a timeout instead of
                    // resending again. A different set restarts the clock.
                    if (LastLostDataString.Equals(lostString))
                    {
                        if ((endLostDataTime - StartLostData).TotalSeconds > 60)
                        {
                            SendMessageFailure("", -1, nameof(SendFileLosdData) + @" Count", "timeout");
                            return;
                        }
                    }
                    else
                    {
                        StartLostData = endLostDataTime;
                        LastLostDataString = lostString;
                    }
                }

                using (FileStream fs = System.IO.File.OpenRead(filePath))
                {
                    openFile = true;
                    var markerValue = 0;
                    for (var k = 0; k < lostDatas.Length; k++)
                    {
                        var startPosition = lostDatas[k].Timestamp;
                        // A range length of 0 means up to the end of the file. For example, in a
                        // 10000-byte file a range at 8000 becomes 2000 bytes long.
                        if (lostDatas[k].Length == 0)
                        {
                            lostDatas[k].Length = fs.Length - startPosition;
                        }

                        // A range that still has length 0 starts at the end of the file and has
                        // nothing to send. For files larger than SizeWaite the thread waits
                        // SleepTimeWaiteCRC before moving to the next range.
                        if (lostDatas[k].Length == 0)
                        {
                            if (fs.Length > SizeWaite)
                            {
                                Thread.Sleep(SleepTimeWaiteCRC);
                            }

                            continue;
                        }

                        fs.Seek(startPosition, SeekOrigin.Begin);
                        // Once set to 1, for a file smaller than one chunk or on the last range,
                        // markerValue is never reset for later ranges.
                        int size = MTUSizes - 12;
                        if (fs.Length < size)
                        {
                            size = (int)fs.Length;
                            markerValue = 1;
                        }

                        // A range that starts in the file's last, shorter chunk is read into just
                        // the bytes left, as the first send does, so it carries no zeros and is
                        // stamped with its own offset.
                        var dataLeft = fs.Length - startPosition;
                        if (dataLeft <= size && dataLeft > 0)
                        {
                            size = (int)dataLeft;
                        }

                        var packet = new byte[size];
                        try
                        {
                            uint ssrcId = SSRC_ID;
                            // Each pass sends one chunk stamped with its own start offset
                            // (position after the read minus the buffer length). The loop stops at
                            // end of file, at cancellation, on a failed send, or once the range's
                            // length has been covered.
                            while (fs.Read(packet, 0, packet.Length) > 0)
                            {
                                if (_canceled)
                                {
                                    return;
                                }

                                // The marker is set only on the last requested range, once its end
                                // has been reached, so the receiver sees the end of the resend.
                                if (k == lostDatas.Length - 1 && fs.Position - lostDatas[k].Timestamp >= lostDatas[k].Length)
                                {
                                    markerValue = 1;
                                }

                                try
                                {
                                    SequenceNumVal = SequenceNumVal + 1;
                                }
                                catch
                                {
                                    SequenceNumVal = 1;
                                }

                                var rtpHeader = new RTPHeader
                                {
                                    marker = markerValue,
                                    payloadType = 126,
                                    sequenceNum = SequenceNumVal,
                                    ssrcId = ssrcId,
                                    timestamp = fs.Position - packet.Length
                                };

                                byte[] headerPack = CreatePacket(rtpHeader, false);

                                var sendPacket = CreateBytePacket(headerPack, packet);

                                if (RedundancyConnection.TLSState && !string.IsNullOrEmpty(CurrentProtocol.UploadInline))
                                {
                                    sendPacket = GetUploadDataPacket(sendPacket, CurrentProtocol.UploadInline);
                                }

                                if (!await SendData(sendPacket))
                                {
                                    base.SendMessageFailure("", -1, nameof(SendFileLosdData) + @" first");
                                    return;
                                }

                                // Here TimeStamp grows by the bytes resent, while the full upload
                                // sets it to the absolute file position.
                                CurrentProtocol.TimeStamp += packet.Length;

                                var data = fs.Length - fs.Position;
                                if (data <= 0)
                                {
                                    break;
                                }

                                // проверить все передано или срезать по размеру оставшихся данных
                                if (data <= size && data > 0)
                                {
                                    packet = new byte[data];
                                }

                                if (fs.Position - lostDatas[k].Timestamp >= lostDatas[k].Length)
                                {
                                    break;
                                }

                                // Pauses between packets of the same range to pace the resend.
                                Thread.Sleep(SleepTime);
                            }
                        }
                        catch (Exception e)
                        {
                            var err = e.StackTrace;
                            AddLog(err, LogsState.Error);
                            base.SendMessageFailure("", -1, nameof(SendFileLosdData) + @" file", e.StackTrace);
                        }
                    }
                }

                if (!openFile)
                {
                    base.SendMessageFailure("", -1, nameof(SendFileLosdData) + @" File", "Open file failure");
                    return;
                }

                AddLog(nameof(SendMessageUploadFinish) + @"_1", LogsState.uploadImportant);
                SendMessageUploadFinish();
            }
            catch (Exception e)
            {
                var err = e.StackTrace;
                AddLog(err, LogsState.Error);
                base.SendMessageFailure("", -1, nameof(SendFileLosdData) + " second", e.StackTrace);
            }
            finally
            {
                _busyLost = false;
            }
        }

        /// <summary>
        /// Sends one packet on a pool thread and reports whether it went out. Each pass first waits
        /// SleepTime and gives up if the session is closed or stopped. The count test comes after a
        /// failed pass, so there are at most six passes, with 1500 ms more between them.
        /// </summary>
        public async Task<bool> SendData(byte[] packet)
        {
            return await Task<bool>.Run((async () =>
            {
                var count = 0;
                while (true)
                {
                    Thread.Sleep(SleepTime);
                    if (CurrentProtocol.SessionState == SessionState.close || CurrentProtocol.SessionState == SessionState.stoped)
                    {
                        return false;
                    }

                    switch (AppData.ConnectionState)
                    {
                        // With a healthy connection the packet is sent over the protocol in use. A
                        // UDP client with LocalPort -1 uses its connected send; otherwise the
                        // packet goes to RemoteIpEndPoint. TCP sends synchronously on the socket.
                        case ProblemType.OK:
                            try
                            {
                                switch (CurrentProtocol.DataType)
                                {
                                    case ProtocolDataType.UPD:
                                        if (UDPClient.Instance.LocalPort == -1)
                                        {
                                            _ = await UDPClient.Instance.Client.SendAsync(packet, packet.Length);
                                        }
                                        else
                                        {
                                            _ = await UDPClient.Instance.Client.SendAsync(packet, packet.Length, UDPClient.Instance.RemoteIpEndPoint);
                                        }

                                        break;

                                    case ProtocolDataType.TCP:
                                        _ = TCPClient.Instance.Client.Send(packet, packet.Length, System.Net.Sockets.SocketFlags.None);
                                        break;

                                    default:
                                        return false;
                                }

                                return true;
                            }
                            catch (System.Net.Sockets.SocketException)
                            {
                                // A socket error only leaves the switch, so the outer loop counts
                                // it and retries. Any other exception is logged and ends the send.
                                break;
                            }
                            catch (Exception exception)
                            {
                                var err = exception.StackTrace;
                                EventManager.AddLog?.Invoke(err, LogsState.Error);
                                return false;
                            }

                        // An error state fails at once. Any other connection state falls through
                        // to the retry counter, which waits for the connection to come back.
                        case ProblemType.Error:
                            return false;
                    }

                    if (count == 5)
                    {
                        return false;
                    }

                    count++;
                    Thread.Sleep(1500);
                }
            }));
        }

        /// <summary>
        /// Queues the action on the Android main thread. Errors raised while queuing are caught by
        /// the wrapper.
        /// </summary>
        protected override void OnMainThread(Action action) => TryCatchMethod.ActionTryCatch(() =>
        {
            AndroidBase.MainThread.Work(action);
        });

        /// <summary>
        /// Deletes the file only if FileExist finds it, so an empty path or a missing file is a
        /// no-op.
        /// </summary>
        public override void RemoveFile(string fileFullPath) => TryCatchMethod.ActionTryCatch(() =>
        {
            if (FileExist(fileFullPath))
            {
                System.IO.File.Delete(fileFullPath);
            }
        });

        protected override bool FileExist(string filePath)
        {
            if (!string.IsNullOrEmpty(filePath) && System.IO.File.Exists(filePath))
            {
                return true;
            }

            return false;
        }

        protected override string GetFilePath(string filePath, bool time, bool addNew) =>
            AndroidFileManager.GetFilePath(filePath, time, addNew);

        /// <summary>
        /// Opens the target for reading and writing with no sharing, so no other handle can open
        /// the file while it is received. OpenOrCreate keeps existing bytes, which lets chunks be
        /// written at their offsets. Returns false if opening fails.
        /// </summary>
        protected override bool CreateFile(string fileFullPath)
        {
            var result = false;

            try
            {
                _fileStream = new FileStream(fileFullPath, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.None);
                result = true;
            }
            catch (Exception)
            {
                result = false;
            }

            return result;
        }

        protected override void ConsoleString(string s) => Console.WriteLine(s);

        /// <summary>
        /// Closes only the client of the given protocol. Other values are ignored.
        /// </summary>
        protected override void CloseClient(ProtocolDataType dataType) => TryCatchMethod.ActionTryCatch(() =>
        {
            switch (dataType)
            {
                case ProtocolDataType.UPD:
                    UDPClient.Instance.CloseConnection();
                    break;

                case ProtocolDataType.TCP:
                    TCPClient.Instance.CloseConnection();
                    break;
            }
        });

        /// <summary>
        /// Runs the UDP listener on its own thread. It stores that thread in the same field
        /// StopThread aborts, so a later start replaces the reference.
        /// </summary>
        protected override void StartUdpClient() => TryCatchMethod.ActionTryCatch(() =>
        {
            _threadConnection = new Thread(() => UDPClient.Instance.StartListener(CurrentProtocol.Address, CurrentProtocol.Port, true));
            _threadConnection.Start();
        });

        /// <summary>
        /// Runs the TCP client start on a new thread with the current protocol's address and port.
        /// It shares the thread field with the UDP start.
        /// </summary>
        protected override void StartTcpClient() => TryCatchMethod.ActionTryCatch(() =>
        {
            _threadConnection = new Thread(() => TCPClient.Instance.StartClientAsync(CurrentProtocol.Address, CurrentProtocol.Port));
            _threadConnection.Start();
        });

        /// <summary>
        /// Sets the global SIPContact flag in AppData.
        /// </summary>
        public override void AddDataContact() => AppData.SIPContact = true;

        #endregion
    }
}
