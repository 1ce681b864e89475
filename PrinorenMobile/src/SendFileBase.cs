/*
 * Runs a queue of file transfers (attachment uploads, attachment downloads and one registration
 * download) over a data session opened with CRLF-separated key=value text requests, and rebuilds
 * downloads from packets keyed by byte offset. AddData or AddDataContact queue work, and
 * NewTransaction sends each item in turn: it opens the session first, and once OpenedSession has
 * started the client and stored NewTransaction as EchoCallback, it sends the upload or download
 * request. Incoming packets go through AddDataPacket into the file or into BufferData,
 * FinishSession and LostData decide between completion and a repeat request, and finished or
 * failed items lead back to NewTransaction. Event handlers are held in static fields and swapped
 * on EventManager, so one set is attached at a time. Transport, timers, file access and threading
 * are virtual hooks that do nothing in this class.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using PortSIP;
using System.Threading.Tasks;

/// <summary>
/// Base class whose hooks (sending, timers, sockets, file stream, main-thread dispatch) are empty
/// or return failure values, so a subclass must override them before any request is actually sent
/// or any file written.
/// </summary>
public class SendFileBase
    {



    /// <summary>
    /// Fixed at 40 whatever the state of the object.
    /// </summary>
    public static int SendEchoCount
    {
        get
        {            
                return 40;
        }
    }


    /// <summary>
    /// State of the active session and transfer: session id and state, direction, attachment type,
    /// file path and length, and progress and lost-data offsets. Most methods read it and several
    /// reset parts of it.
    /// </summary>
    public SessionType CurrentProtocol = new SessionType();
    /// <summary>
    /// Header of each accepted packet keyed by its timestamp, which is the packet's byte offset.
    /// TimeSp holds the same keys so LostData can sort them. Both are touched under m_lock and
    /// emptied by ClearData.
    /// </summary>
    private Dictionary<long, RTPHeader> Data = new Dictionary<long, RTPHeader>();
    private List<long> TimeSp = new List<long>();
    /// <summary>
    /// Packets that could not be written straight to the file, and every packet of a registration
    /// download. WriteDataPacket(null, -1) writes and removes the head entry, and DataWriter
    /// assembles registration data from the whole list.
    /// </summary>
    public List<BufferPacket> BufferData = new List<BufferPacket>();

    /// <summary>
    /// Pending transfers keyed by attachment UUID, or by "register" for the registration download.
    /// SortedTransaction holds the order, and NewTransaction removes a key from both only after it
    /// has sent that item's request.
    /// </summary>
    protected Dictionary<string, AttachMessage> AttachmentsStack = new Dictionary<string, AttachMessage>();
    /// <summary>
    /// Ids returned by SendMessage. ClearSendingHistory uses them to remove the matching entries
    /// from AppData.MessageSendingState.
    /// </summary>
    private List<long> _sendingMesages = new List<long>();

    /// <summary>
    /// Raised on each opened session and on each upload or download request. AddDataPacket drops
    /// packets carrying a different ssrcId, so late packets from an earlier request are ignored.
    /// </summary>
    public int SSRC_ID = 1;

    /// <summary>
    /// Runs once until Inited is cleared again (by UnregisterService, ClosedSession or CloseAll).
    /// It resets the flags and receive buffers and attaches this instance's handlers. The setters
    /// are static, so the last instance to run Init owns the EventManager events. Upload, download
    /// and repeat handlers are cleared here and attached later, per request.
    /// </summary>
    protected void Init()
    {
        if (Inited)
            return;

        Inited = true;
        ConsoleString("Init sendFile");
        CurrentProtocol.SessionState = SessionState.Closed;
        _aborted = false;
        _canceled = false;
        _fileBlock = false;
        _insertBlock = false;
        ConsoleString("Init  _fileBlock = false");
        _waiteNext = false;
        _connectionProblem = false;
        CloseStream();
        ClearData();
        FinishSessionAction = FinishSession;
        CloseSessionAction = ClosedSession;
        OpendSessionAction = OpenedSession;
        CanceledSessionAction = CanceledSession;
        UploadSession = null;
        DownloadSession = null;
        RepeatSessionAction = null;
        // A reconnect drops every queued transfer through CloseAll.
        ReconnectEvent = CloseAll;
        ConnectionProblemAction = ConnectionProblem;
        ConnectionRestoredAction = ConnectionRestored;
    }


    /// <summary>
    /// Gate for AddDataPacket: NewTransaction and FinishAnswerDownload set it, and
    /// CancelTransaction clears it.
    /// </summary>
    public bool ReceiveData = false;
    public Action EchoCallback;
    public int SendEchoIndex;
    /// <summary>
    /// Sum of PackeSize over accepted packets. LostData compares it with the size the server
    /// reports.
    /// </summary>
    protected long ReceiveSize;

    /// <summary>
    /// Length of the echo packet buffer. PacketEcho copies the header to its start and leaves the
    /// rest zero.
    /// </summary>
    protected int MTUSizes = 1036;
    /// <summary>
    /// Kind of the last request passed to SendMessage. SendMessageFailure uses it to choose how to
    /// react.
    /// </summary>
    protected StateSendingFile _currentState = StateSendingFile.CloseSession;



    /// <summary>
    /// Registration is inserted at index 0 and attachments are appended, so registration always
    /// runs first.
    /// </summary>
    protected List<string> SortedTransaction = new List<string>();
    protected static Action<string, string> _canceledSession;

    /// <summary>
    /// Detaches the previous static handler before attaching the new one, so assigning the same
    /// handler again never subscribes it twice, and assigning null only detaches.
    /// </summary>
    protected static Action<string, string> CanceledSessionAction
    {
        set
        {
            if (_canceledSession != null)
                EventManager.CanceledSession -= _canceledSession;
            if (value != null)
                EventManager.CanceledSession += value;

            _canceledSession = value;
        }
    }

    protected static Action<string, List<LostDataType>, long> _finishSessionAction;

    /// <summary>
    /// Same detach-then-attach swap for EventManager.FinishSession. The handler gets the session
    /// id, the lost ranges and the total size.
    /// </summary>
    protected static Action<string, List<LostDataType>, long> FinishSessionAction
    {
        set
        {
            if (_finishSessionAction != null)
                EventManager.FinishSession -= _finishSessionAction;
            if (value != null)
                EventManager.FinishSession += value;

            _finishSessionAction = value;
        }
    }

    protected static Action<string> _closeSessionAction;

    /// <summary>
    /// Same swap for EventManager.CloseSession, whose handler gets only the session id.
    /// </summary>
    protected static Action<string> CloseSessionAction
    {
        set
        {
            if (_closeSessionAction != null)
                EventManager.CloseSession -= _closeSessionAction;
            if (value != null)
                EventManager.CloseSession += value;

            _closeSessionAction = value;
        }
    }

    protected static Action<string, string, string> _opendSessionAction;

    /// <summary>
    /// Same swap for EventManager.OpendSession. The handler gets the session id, the transport path
    /// and an options string.
    /// </summary>
    protected static Action<string, string, string> OpendSessionAction
    {
        set
        {
            if (_opendSessionAction != null)
                EventManager.OpendSession -= _opendSessionAction;
            if (value != null)
                EventManager.OpendSession += value;

            _opendSessionAction = value;
        }
    }

    protected static Action _connectionRestored;

    /// <summary>
    /// Same swap for EventManager.ConnectionRestored. Cleared only by UnregisterService.
    /// </summary>
    protected static Action ConnectionRestoredAction
    {
        set
        {
            if (_connectionRestored != null)
                EventManager.ConnectionRestored -= _connectionRestored;
            if (value != null)
                EventManager.ConnectionRestored += value;

            _connectionRestored = value;
        }
    }

    protected static Action _connectionProblemAction;

    /// <summary>
    /// Same swap for EventManager.ConnectionProblem.
    /// </summary>
    protected static Action ConnectionProblemAction
    {
        set
        {
            if (_connectionProblemAction != null)
                EventManager.ConnectionProblem -= _connectionProblemAction;
            if (value != null)
                EventManager.ConnectionProblem += value;

            _connectionProblemAction = value;
        }
    }

    protected static Action _reconnectEvent;

    /// <summary>
    /// Same swap for EventManager.ReconnectEvent, which Init binds to CloseAll.
    /// </summary>
    protected static Action ReconnectEvent
    {
        set
        {
            if (_reconnectEvent != null)
                EventManager.ReconnectEvent -= _reconnectEvent;
            if (value != null)
                EventManager.ReconnectEvent += value;

            _reconnectEvent = value;
        }
    }

    protected static Action<string> _uploadSession;

    /// <summary>
    /// Same swap for EventManager.UploadSession. NewTransaction sets it to SendFileUpload for each
    /// upload, and SendMessageUploadFinish clears it.
    /// </summary>
    protected static Action<string> UploadSession
    {
        set
        {
            if (_uploadSession != null)
                EventManager.UploadSession -= _uploadSession;
            if (value != null)
                EventManager.UploadSession += value;

            _uploadSession = value;
        }
    }

    /// <summary>
    /// _fileBlock and _insertBlock send incoming packets to BufferData instead of the file, and
    /// _insertBlock is held only during a single write. _fileCreated is set by DownloadFile once
    /// the target file exists.
    /// </summary>
    protected bool _canceled = false;
    protected bool _fileBlock = false;
    protected bool _insertBlock = false;
    /// <summary>
    /// Counts consecutive LostData calls that found nothing received. After more than 3, LostData
    /// returns null and the download fails.
    /// </summary>
    private int _countLostReceiveNull = 0;
    protected bool _fileCreated = false;

    /// <summary>
    /// Invoked by WriteDataPacket when it is called with -1 and BufferData is empty.
    /// </summary>
    protected Action FileCompletedEvent = null;
    /// <summary>
    /// True while a request is waiting for its answer. NewTransaction waits instead of starting
    /// another until it is cleared.
    /// </summary>
    protected bool _waiteNext = false;
    protected bool Inited = false;
    protected bool _connectionProblem = false;
    /// <summary>
    /// Set by every incoming packet and cleared by ResetTimerConnection, so it shows whether
    /// anything arrived since the last reset.
    /// </summary>
    public bool SessionLive = false;

    protected bool _aborted = false;
    /// <summary>
    /// Retries of a failed registration download in SendMessageFailure. It is reset when a
    /// non-registration item is dispatched and when the connection is restored.
    /// </summary>
    protected int _indexRepeatDownload = 0;



    /// <summary>
    /// Below protocol version 9, the contact data is marked as loaded without any download.
    /// Otherwise a single registration download is queued under "register", and nothing happens if
    /// one is already queued.
    /// </summary>
    public void AddDataContact()
    {
        if (MainControllersBase.CurrentProtocolVersion < 9)
        {
            AppData.SIPContact = true;
            return;
        }
        Init();
        if (AttachmentsStack.ContainsKey("register"))
            return;

        AddData(DataSessionType.Download, "", null, FileAttachmentType.registration);
    }



    /// <summary>
    /// A packet is accepted only when receiving is on, its ssrc matches SSRC_ID, its payload is not
    /// empty, its offset is at or after LostTimeStamp, and that offset has not been seen. A
    /// retransmitted packet at offset 2048 is therefore written and counted only once. Any packet,
    /// even a rejected one, marks the session as live.
    /// </summary>
    public void AddDataPacket(Byte[] buferData, RTPHeader header)
    {
        try
        {
            SessionLive = true;
            if (!ReceiveData)
                return;
            if (header != null)
            {
                if (SSRC_ID != header.ssrcId)
                    return;

                if (buferData == null || buferData.Length == 0)
                    return;

                if (header.timestamp >= CurrentProtocol.LostTimeStamp)
                {
                    if (!ReceiveData)
                        return;
                    lock (m_lock)
                    {
                        if (!TimeSp.Contains(header.timestamp))
                        {
                            try
                            {
                                // If either add throws, for example because Data still holds the
                                // timestamp, the packet is dropped silently and ReceiveSize is not
                                // increased.
                                TimeSp.Add(header.timestamp);
                                Data.Add(header.timestamp, header);

                                WriteDataPacket(buferData, header.timestamp);
                                ReceiveSize += header.PackeSize;
                            }
                            catch (Exception ex)
                            {

                            }
                        }
                    }
                }
                // Progress mirrors ReceiveSize and is refreshed for every packet with a header,
                // including rejected ones.
                CurrentProtocol.TimeStamp = ReceiveSize;
            }
        }
        catch (Exception ex)
        {
            string stack = ex.StackTrace;
            string message = ex.Message;
            string st = "message=" + message + "      StackTrace=" + stack;
            AddLog(st, LogsState.Error);
        }
    }



    /// <summary>
    /// Returns true when the packet was queued. Offsets of at least 0 are queued while a write is
    /// in progress or blocked, while the file or stream is not ready, and always during a
    /// registration download. The -1 flush marker is never queued.
    /// </summary>
    private bool AddToBuffer(Byte[] buferData, long timeStamp)
    {
        try
        {
            if (timeStamp > -1)
                if (_insertBlock || _fileBlock || !_fileCreated || !FileStreamState || CurrentProtocol.CurrentAttType == FileAttachmentType.registration)
                {
                    BufferData.Add(new BufferPacket { TimeStamp = timeStamp, Packet = buferData, PacketSize = buferData.Length });
                    return true;
                }
        }
        catch (Exception)
        {
        }
        return false;
    }
    /// <summary>
    /// Two modes: an offset of at least 0 writes that packet, and -1 is a flush step. With -1 and
    /// an empty buffer, FileCompletedEvent fires; with -1 and a non-empty buffer, only the head of
    /// BufferData is written and removed, one packet per call. The null and empty check applies
    /// only to real offsets, so a null buffer is allowed with -1.
    /// </summary>
    public void WriteDataPacket(Byte[] buferData, long timeStamp)
    {
        if (timeStamp > -1)
            if (buferData == null || buferData.Length == 0)
                return;
        if (timeStamp == -1 && BufferData.Count == 0)
        {
            if (FileCompletedEvent != null)
                FileCompletedEvent();
            return;
        }
        if (AddToBuffer(buferData, timeStamp))
            return;

        // With -1, the head of the buffer stays queued while writing is blocked or the file is not
        // ready.
        if (_insertBlock || _fileBlock || !_fileCreated || !FileStreamState)
            return;
        try
        {

            if (timeStamp > -1 || (BufferData.Count > 0 && timeStamp == -1))
            {
                // Held during the write, so a call arriving at the same time is sent to BufferData
                // instead of writing alongside this one.
                _insertBlock = true;

                long resultTimeStamp = 0;
                int datalength = -1;
                bool resize = false;
                if (timeStamp != -1)
                {
                    datalength = buferData.Length;
                    resize = false; ;
                    resultTimeStamp = timeStamp;
                }
                else
                {
                    try
                    {
                        // In flush mode the copy length comes from the buffered entry's
                        // PacketSize.
                        datalength = BufferData.ElementAt(0).PacketSize;
                    }
                    catch (Exception ex)
                    {
                    }
                    resize = true;
                    resultTimeStamp = BufferData.ElementAt(0).TimeStamp;
                }
                try
                {

                    // The bytes are copied into a fresh array before FileStreamWrite gets them,
                    // together with the packet's offset.
                    byte[] data = new byte[datalength];
                    Array.Copy((timeStamp != -1 ? buferData : BufferData.ElementAt(0).Packet), data, datalength);
                    FileStreamWrite(resultTimeStamp, data);
                    
                    // The buffered entry is removed only after it has been written, and only in
                    // flush mode.
                    if (resize && BufferData.Count > 0)              
                    {
                        BufferData.RemoveAt(0);
                    }
                }
                catch (Exception)
                {
                }
                _insertBlock = false;
            }
        }
        catch (Exception)
        {
            _insertBlock = false;
            ConsoleString("WriteDataPacket  Exception = false");
        }
    }

    /// <summary>
    /// Marks the connection as broken, so NewTransaction waits, and aborts the current transfer.
    /// </summary>
    protected virtual void ConnectionProblem()
    {
        _connectionProblem = true;
        AbortConnection();
    }

    /// <summary>
    /// Clears Inited so the next Init attaches handlers again, detaches every static handler,
    /// closes both TCP and UDP clients and stops the worker thread. The session is left marked
    /// Closed.
    /// </summary>
    protected void UnregisterService()
    {
        Inited = false;
        CancelTransaction();
        ClearSendingHistory();
        OpendSessionAction = null;
        CloseSessionAction = null;
        CanceledSessionAction = null;
        FinishSessionAction = null;
        UploadSession = null;
        DownloadSession = null;
        RepeatSessionAction = null;
        ConnectionProblemAction = null;
        CloseClient(ProtocolDataType.TCP);
        CloseClient(ProtocolDataType.UPD);
        ConnectionRestoredAction = null;
        ReconnectEvent = null;
        ConsoleString("UnregisterService");
        CurrentProtocol.SessionState = SessionState.Closed;
        StopThread();
    }

    /// <summary>
    /// Ignores other sessions and detaches itself after the first matching answer. The queue moves
    /// on only if the last repeat request had no lost ranges; otherwise it keeps waiting.
    /// </summary>
    protected void RepeatAnswer(string sessionId)
    {
        if (CurrentProtocol.SessionId != sessionId)
            return;
        RepeatSessionAction = null;
        ConsoleString("RepeatAnswer");
        if (CurrentProtocol.LostDataCount == 0)
        {
            _waiteNext = false;
            NewTransaction();
        }
    }


    /// <summary>
    /// After an outage, an aborted transfer leads to closing the session; otherwise the queue
    /// continues.
    /// </summary>
    protected void ConnectionRestored()
    {
        Init();
        _indexRepeatDownload = 0;
        _connectionProblem = false;
        if (_aborted)
        {
            CloseConnection();
            AddLog("Data session: CloseConnection (ConnectionRestored)", LogsState.Diagnostic);
        }
        else
        {
            NewTransaction();
            AddLog("Data session: NewTransaction (ConnectionRestored)", LogsState.Diagnostic);
        }
    }

    /// <summary>
    /// Sets the state to Opening, which holds NewTransaction back until OpenedSession arrives. It
    /// also drops the current transfer's file and handlers. Compression is requested only for a
    /// registration download at protocol version 10 or later.
    /// </summary>
    protected virtual void OpenSession(DataSessionType dataSessionType)
    {
        AddLog("Data session: Open Session", LogsState.Diagnostic);
        Init();

        ClearSendingHistory();
        CurrentProtocol.SessionState = SessionState.Opening;
        CurrentProtocol.CurrentSessionType = dataSessionType;
        CurrentProtocol.SessionId = string.Empty;
        CancelTransaction();
        FileCompletedEvent = null;
        EchoCallback = null;
        string mode = "extention=dataSession\r\nmode=open\r\n";
        if (CurrentProtocol.CurrentAttType == FileAttachmentType.registration && AppData.CurrentProtocolVersion >= 10)
            mode += "options=compression\r";
        SendMessage(mode, StateSendingFile.OpenSession);
    }

    /// <summary>
    /// Builds the fixed RTP-style header in field order version(2), padding(1), extension(1), CSRC
    /// count(4), marker(1), payload type(7), sequence(16), timestamp(32), SSRC(32), using the
    /// widths passed to IntToBinary. That is 96 bits, or 128 when the 32-bit zero payload word is
    /// added.
    /// </summary>
    protected byte[] CreatePacket(RTPHeader header, bool payloadUsed)
    {
        int[] version = ConvertData.IntToBinary((int)header.version, 2);
        int[] extension = ConvertData.IntToBinary((int)header.extension, 1);
        int[] marker = ConvertData.IntToBinary((int)header.marker, 1);
        int[] payloadType = ConvertData.IntToBinary((int)header.payloadType, 7);
        int[] sequenceNum = ConvertData.IntToBinary((int)header.sequenceNum, 16);
        int[] timestamp = ConvertData.IntToBinary((int)header.timestamp, 32);
        int[] ssrcId = ConvertData.IntToBinary((int)header.ssrcId, 32);
        int[] csrcCount = ConvertData.IntToBinary((int)header.csrcCount, 4);
        int[] padding = ConvertData.IntToBinary((int)header.padding, 1);
        int[] payload = ConvertData.IntToBinary((int)0, 32);

        List<int> temp = new List<int>();
        temp.AddRange(version);
        temp.AddRange(padding);
        temp.AddRange(extension);
        temp.AddRange(csrcCount);
        temp.AddRange(marker);
        temp.AddRange(payloadType);
        temp.AddRange(sequenceNum);
        temp.AddRange(timestamp);
        temp.AddRange(ssrcId);
        if (payloadUsed)
            temp.AddRange(payload);
        return ConvertData.ToByteArray(temp.ToArray());
    }

    /// <summary>
    /// A new echo packet on each read: marker 1, payload type 0x7F, sequence 1 and the current
    /// SSRC_ID, with the header at the front of a zeroed buffer of MTUSizes bytes (1036 unless
    /// changed).
    /// </summary>
    public byte[] PacketEcho
    {
        get
        {

            RTPHeader header = new RTPHeader() { marker = 1, payloadType = 0x7F, sequenceNum = 1, ssrcId = SSRC_ID };
            byte[] packet = new byte[MTUSizes];
            byte[] temp = CreatePacket(header, true);
            Array.Copy(temp, packet, temp.Length);
            return packet;
        }
    }

    private List<RTPHeader> PackSSize = new List<RTPHeader>();

    /// <summary>
    /// Does nothing while a write is in progress or blocked or buffered packets remain, so it can
    /// be called again once the buffer drains. Only attachments are reported as Downloaded;
    /// registration goes straight on to the next item.
    /// </summary>
    protected void FileCompleted()
    {
        ConsoleString("FileCompleted _fileBlock=" + _fileBlock);

        if (_insertBlock || _fileBlock || BufferData.Count > 0)
            return;

        CloseStream();
        if (CurrentProtocol.CurrentAttType == FileAttachmentType.attachment)
        {
            UploadDownloadEvent(CurrentProtocol.FilePath, CurrentProtocol.UUID, MessageState.Downloaded, "", false);
            UpdateMessage(CurrentProtocol.MessageID, CurrentProtocol.UUID, MessageState.Downloaded, "",true);
        }
        NewTransaction();
    }

    /// <summary>
    /// Guards TimeSp and Data between AddDataPacket and LostData.
    /// </summary>
    object m_lock = new object();

    /// <summary>
    /// Resets all receive bookkeeping for a new transfer. Any exception is swallowed.
    /// </summary>
    protected void ClearData()
    {
        try
        {
            ConsoleString("ClearData !!!!!!!!!!!!!!!!!");
            BufferData.Clear();
            Data.Clear();
            TimeSp.Clear();
            ReceiveSize = 0;
            PackSSize.Clear();
        }
        catch
        {

        }
    }

    protected void OpenedSession(string sessionId, string path, string options)
    {
        if (CurrentProtocol.SessionState != SessionState.Opening)
            return;

        AddLog("Data session: Opened Session", LogsState.Diagnostic);

        StopWaiteConnection();

        CurrentProtocol.SessionId = sessionId;
        CurrentProtocol.SessionState = SessionState.Opened;

        int indexTcp = -1;

        try
        {
            indexTcp = path.LastIndexOf(":");
        }
        catch
        {

        }
        // Compression is on only if the lowercased options contain "compression". Empty options
        // turn it off.
        if (options.Length > 0)
        {
            options = options.ToLower();
            CurrentProtocol.Compression = options.Contains("compression");
        }
        else
            CurrentProtocol.Compression = false;

        StopThread();
        ClearData();

        try
        {
            CurrentProtocol.DataType = (path.Substring(0, 3).ToLower() == "tcp" ? ProtocolDataType.TCP : ProtocolDataType.UPD);
        }
        catch
        {
            CurrentProtocol.DataType = ProtocolDataType.TCP;
        }
        try
        {
            CurrentProtocol.Address = path.Substring(6, indexTcp - 6);
        }
        catch
        {
            CurrentProtocol.Address = "";

        }
        try
        {
            CurrentProtocol.Port = Convert.ToInt32(path.Substring(indexTcp + 1, path.Length - (indexTcp + 1)));
        }
        catch
        {
            CurrentProtocol.Port = 0;
        }

        // The new SSRC separates this session's packets from earlier ones. NewTransaction is left
        // as EchoCallback so the pending item can be sent once the client answers.
        SSRC_ID++;
        EchoCallback = null;
        EchoCallback += NewTransaction;
        StartClient(CurrentProtocol.DataType);
    }

    /// <summary>
    /// Only the answer to a close request changes state: it completes Closing to Closed.
    /// </summary>
    public void SendMessageSuccess()
    {
        if (CurrentProtocol.SessionState == SessionState.Closing)
        {
            CurrentProtocol.SessionState = SessionState.Closed;
            ClearSendingHistory();
        }
    }

    /// <summary>
    /// Handles a failed request. Code -1 marks an internal failure and leaves the stored reason
    /// text empty. What happens next depends on _currentState and on the direction: upload failures
    /// mark the message as failed, registration downloads are retried, and attachment downloads are
    /// marked FailureDownload. Afterwards, unless the network is down or a connection problem is
    /// pending, an open session is closed; otherwise the queue moves on.
    /// </summary>
    public void SendMessageFailure(string reason, int code, string method = "", string error = "")
    {
        _canceled = true;
        _waiteNext = false;
        StopTimer();
        StopTimerConnection();

        try
        {
            AddLog("Data session: SendMessageFailure code=" + code + " method=" + method + " error=" + error, LogsState.Diagnostic);
            string messageResult = code + " " + reason;
            if (code == -1)
                messageResult = "";

            if (CurrentProtocol.SessionState == SessionState.Closing)
            {
                CurrentProtocol.SessionState = SessionState.Closed;
                ClearSendingHistory();
            }

            // A failed close ends the abort, so NewTransaction does not keep closing.
            if (_currentState == StateSendingFile.CloseSession)
                _aborted = false;

            switch (CurrentProtocol.CurrentSessionType)
            {
                case DataSessionType.Upload:
                    if (_currentState != StateSendingFile.CloseSession && !string.IsNullOrEmpty(CurrentProtocol.UUID))
                    {
                        UpdateMessage(CurrentProtocol.MessageID, CurrentProtocol.UUID, MessageState.Failure, messageResult, true);
                        UploadDownloadEvent(CurrentProtocol.FilePath, CurrentProtocol.UUID, MessageState.Failure, reason, true);
                    }
                    break;
                case DataSessionType.Download:
                    if (_currentState != StateSendingFile.CloseSession && _currentState != StateSendingFile.CancelSession)
                    {
                        if (CurrentProtocol.CurrentAttType == FileAttachmentType.registration)
                        {
                            // A registration download is retried up to 12 times by closing the
                            // connection. Because AppData.SIPContact is still false,
                            // NewTransaction queues a new registration download once the session
                            // is closed. After 12 retries the counter resets and Reconnect is
                            // called.
                            if (_indexRepeatDownload < 12)
                            {
                                CloseConnection();
                                AddLog("Data session: CloseConnection (SendMessageFailure CurrentAttType=registration)", LogsState.Diagnostic);
                                _indexRepeatDownload++;
                                // Returning here skips clearing MessageID and UUID and skips the
                                // final close or continue step.
                                return;
                            }
                            else
                            {
                                _indexRepeatDownload = 0;
                                Reconnect();
                            }
                        }
                        else
                        {
                            if (_currentState != StateSendingFile.CloseSession)
                            {
                                // A 404 answer is stored with an empty reason.
                                if (code == 404)//NotFound
                                    messageResult = "";
                                UpdateMessage(CurrentProtocol.MessageID, CurrentProtocol.UUID, MessageState.FailureDownload, messageResult, true);
                                ChechAttach(CurrentProtocol.UUID, CurrentProtocol.MessageID);
                                UploadDownloadEvent(CurrentProtocol.FilePath, CurrentProtocol.UUID, MessageState.Failure, reason, true);
                            }
                        }
                    }
                    break;
            }
        }
        catch (Exception ex)
        {
            string stack = ex.StackTrace;
            string message = ex.Message;
            string st = "message=" + message + "      StackTrace=" + stack;
            AddLog(st, LogsState.Error);
        }
        CurrentProtocol.MessageID = "";
        CurrentProtocol.UUID = "";

        if (!AppData.InternetConnection || _connectionProblem)
            return;

        if (CurrentProtocol.SessionState == SessionState.Opened)
        {
            CloseConnection();
            string message1 = "SendMessageFailure" + method + " error=" + error;
            ConsoleString(message1);
            AddLog("Data session: CloseConnection (Send Message Failure SessionState==Opened)", LogsState.Diagnostic);
        }
        else
            NewTransaction();
    }

    /// <summary>
    /// Records the attachment's state in AppData through AddMessageAttachState.
    /// </summary>
    protected virtual void ChechAttach(string attach, string messageID)
    {
        AppData.AddMessageAttachState(attach, messageID);
    }

    /// <summary>
    /// Empty hook called after 12 failed registration downloads.
    /// </summary>
    protected virtual void Reconnect()
    {
     
    }

    /// <summary>
    /// Runs its work through OnMainThread, which is empty here, so nothing changes unless a
    /// subclass runs the action. It searches the user's messages from the end for the UUID and
    /// updates only the first match. MessageAsk is raised once, and a second time when sendAction
    /// is true, before the message is saved.
    /// </summary>
    void UpdateMessage(string messageId, string UUID, MessageState state, string reason, bool sendAction, string filePath = "")
    {
        OnMainThread(() =>
       {
           try
           {
               if (!string.IsNullOrEmpty(messageId) && !string.IsNullOrEmpty(UUID))
                   if ((AppData.MessagesUsers.ContainsKey(messageId)))
                   {
                       var mesUser = AppData.MessagesUsers[messageId];

                       string dialogId = CustomizeData.GetMessageKeyByMessageId(messageId);

                       for (int i = mesUser.Messages.Count - 1; i >= 0; i--)
                       {
                           if (mesUser.Messages[i].UUID != UUID)
                               continue;

                           if (state == MessageState.Downloaded)
                           {
                               var ext = Path.GetExtension(mesUser.Messages[i].FileRealPath);
                               mesUser.Messages[i].CurrentFileType = GetTypeFile(ext);
                           }
                           if (!string.IsNullOrEmpty(filePath))
                               mesUser.Messages[i].FileRealPath = filePath;

                           mesUser.Messages[i].State = state;
                           mesUser.Messages[i].Reason = reason;

                           if (EventManager.MessageAsk != null)
                               EventManager.MessageAsk(mesUser.Messages[i].RequestId, i);

                           if (sendAction)
                               if (EventManager.MessageAsk != null)
                                   EventManager.MessageAsk(mesUser.Messages[i].RequestId, i);

                           if (EventManager.SaveMessage != null)
                               EventManager.SaveMessage(messageId, mesUser.Messages[i], i, true);
                           break;
                       }
                   }
           }
           catch (Exception ex)
           {
               string stack = ex.StackTrace;
               string message = ex.Message;
               string st = "message=" + message + "      StackTrace=" + stack;
               AddLog(st, LogsState.Error);
           }

       }
            );
    }

    /// <summary>
    /// Re-checks a download with timer false, so if data is still missing a repeat request is sent
    /// rather than another wait being started.
    /// </summary>
    protected void FinishAnswerElapsed(long size)
    {
        OnMainThread(() =>
        {
            try
            {
                ConsoleString("FinishAnswerElapsed=" + size);
                FinishAnswerDownload(false, size);
            }
            catch (Exception ex)
            {
                string stack = ex.StackTrace;
                string message = ex.Message;
                string st = "message=" + message + "      StackTrace=" + stack;
                AddLog(st, LogsState.Error);
            }
        }
            );
    }

    /// <summary>
    /// Setting _aborted makes SendMessageClose send even when the session is already Closed, and
    /// makes NewTransaction close instead of continuing.
    /// </summary>
    protected void AbortConnection()
    {
        _aborted = true;
        UpdateMessage(CurrentProtocol.MessageID, CurrentProtocol.UUID, MessageState.Aborted, "", true);
        UploadDownloadEvent(CurrentProtocol.FilePath, CurrentProtocol.UUID, MessageState.Aborted, "", true);
        StopTimerConnection();
        CloseConnection();
        AddLog("Data session: Close Connection (Abort Connection)", LogsState.Diagnostic);
        ConsoleString("AbortConnection");
    }

    /// <summary>
    /// Handles the server's answer to an attachment download, which carries the file size. The
    /// download handler is one-shot. If the file cannot be created, the transfer is reported as
    /// FailureCreateFile and cancelled with a cancel request to the server.
    /// </summary>
    protected void DownloadFile(string sessionId, string d, long size)
    {

        CurrentProtocol.FileLenght = size;
        // Flush step before _fileCreated is reset: it writes at most one leftover buffered packet
        // or fires FileCompletedEvent.
        WriteDataPacket(null, -1);
        StopTimer();
        StartTimer();
        DownloadSession = null;
        ResetTimerConnection();
        ConsoleString("DownloadFile");
        var fileFullPath = GetFilePath(CurrentProtocol.FilePath);
        _fileCreated = false;
        if (!string.IsNullOrEmpty(fileFullPath))
            _fileCreated = CreateFile(size, fileFullPath);

        if (_fileCreated)
        {
            CurrentProtocol.FilePath = fileFullPath;
            UploadDownloadEvent(CurrentProtocol.FilePath, CurrentProtocol.UUID, MessageState.Downloading, "", false);
            UpdateMessage(CurrentProtocol.MessageID, CurrentProtocol.UUID, MessageState.Downloading, "", true, fileFullPath);
        }
        else
        {
            UploadDownloadEvent(CurrentProtocol.FilePath, CurrentProtocol.UUID, MessageState.FailureCreateFile, "", true);
            UpdateMessage(CurrentProtocol.MessageID, CurrentProtocol.UUID, MessageState.FailureCreateFile, "", true, fileFullPath);
            ManualCancelUploadDownload(CurrentProtocol.UUID);
        }
    }

    /// <summary>
    /// Over TCP the frame starts with a 16-bit length of header plus payload, and over UDP nothing
    /// is added. A 12-byte header with 1024 bytes of payload gives a length of 1036 and a 1038-byte
    /// frame. After an exception the result may be empty or partly filled.
    /// </summary>
    protected byte[] CreateBytePacket(byte[] packetheader, byte[] packet)
    {

        byte[] packetLenght = new byte[0];
        byte[] bufferFull = new byte[0];
        try
        {
            if (CurrentProtocol.DataType == ProtocolDataType.TCP)
            {
                packetLenght = ConvertData.ToByteArray(ConvertData.IntToBinary((packet.Length + packetheader.Length), 16));
            };

            bufferFull = new byte[packetheader.Length + packet.Length + packetLenght.Length];

            if (packetLenght.Length != 0)
                Array.Copy(packetLenght, bufferFull, packetLenght.Length);
            Array.Copy(packetheader, 0, bufferFull, packetLenght.Length, packetheader.Length);
            Array.Copy(packet, 0, bufferFull, packetheader.Length + packetLenght.Length, packet.Length);

        }
        catch (Exception ex)
        {
            string stack = ex.StackTrace;
            string message = ex.Message;
            string st = "message=" + message + "      StackTrace=" + stack;
            AddLog(st, LogsState.Error);
        }
        return bufferFull;
    }

    /// <summary>
    /// Only updates progress: with FileLenght 10000 and lost ranges of 1500 and 500, TimeStamp
    /// becomes 8000. A subclass can override it to act on the lost ranges.
    /// </summary>
    protected async virtual void SendFileLosdData(string sessionId, List<LostDataType> lostDatas)
    {

        long lostDataSize = 0;
        for (int i = 0; i < lostDatas.Count; i++)
        {
            lostDataSize += lostDatas[i].Length;
        }

        CurrentProtocol.TimeStamp = CurrentProtocol.FileLenght - lostDataSize;
    }

    /// <summary>
    /// Removes every request id this object sent from AppData.MessageSendingState and forgets them.
    /// </summary>
    private void ClearSendingHistory()
    {
        ParseInfo.ActionTryCatch(() =>
        {
            foreach (var itemID in _sendingMesages)
            {
                if (AppData.MessageSendingState.ContainsKey(itemID))
                    AppData.MessageSendingState.Remove(itemID);
            }
            _sendingMesages.Clear();

        });
    }

    /// <summary>
    /// Sets _currentState before sending, so failure callbacks see the request kind. A negative id
    /// from SendMessageOutDialog (always -1 in this class) is returned without being tracked. With
    /// waite, the id is registered as TransferFile for uploads or ReceivingFile for downloads.
    /// Returns -1 on exception.
    /// </summary>
    protected long SendMessage(string message, StateSendingFile currentState, bool waite = true)
    {

        try
        {
            _currentState = currentState;
            long res = SendMessageOutDialog(message);
            if (res < 0)
                return res;

            if (waite)
                if (!AppData.MessageSendingState.ContainsKey(res))
                    AppData.MessageSendingState.Add(res, new MessageSendingStateType { RequestId = 0, CurrentTypeMessage = (CurrentProtocol.CurrentSessionType == DataSessionType.Upload) ? SendingType.TransferFile : SendingType.ReceivingFile });

            _sendingMesages.Add(res);
            return res;
        }
        catch (Exception ex)
        {
            string stack = ex.StackTrace;
            string message1 = ex.Message;
            string st = "message=" + message1 + "      StackTrace=" + stack;
            AddLog(st, LogsState.Error);
            return -1;
        }
    }

    /// <summary>
    /// Stops timers and receiving, clears all blocking flags and the current UUID, and marks the
    /// transfer as cancelled. For downloads the partial file is removed before the stream is closed
    /// and the path cleared.
    /// </summary>
    protected void CancelTransaction()
    {
        StopTimer();
        StopTimerConnection();
        ReceiveData = false;
        ConsoleString("CancelTransaction  Exception = false");
        _insertBlock = false;
        _waiteNext = false;
        _fileBlock = false;
        _canceled = true;
        CurrentProtocol.UUID = "";
        FileCompletedEvent = null;
        if (CurrentProtocol.CurrentSessionType == DataSessionType.Download)
            RemoveFile(CurrentProtocol.FilePath);

        CloseStream();
        _fileCreated = false;
        CurrentProtocol.FilePath = string.Empty;
    }

    /// <summary>
    /// The active transfer is aborted and a cancel request is sent. A queued transfer is only taken
    /// out of the queue, with no event. Errors are logged.
    /// </summary>
    public void ManualCancelUploadDownload(string uuid)
    {
        try
        {
            if (CurrentProtocol.UUID.Equals(uuid))
            {
                UploadDownloadEvent(CurrentProtocol.FilePath, CurrentProtocol.UUID, MessageState.Aborted, "", true);
                CancelTransaction();
                SendMessageCanceled();
            }
            else
            {
                if (SortedTransaction.Contains(uuid))
                    SortedTransaction.Remove(uuid);

                if (AttachmentsStack.ContainsKey(uuid))
                    AttachmentsStack.Remove(uuid);

            }
        }
        catch (Exception ex)
        {
            string stack = ex.StackTrace;
            string message = ex.Message;
            string st = "message=" + message + "      StackTrace=" + stack;
            AddLog(st, LogsState.Error);
        }
    }

    /// <summary>
    /// Queues transfers, then tries to start the next one. Registration is queued at most once, at
    /// the front. A known UUID has its entry replaced in place, keeping its position, unless it is
    /// the transfer in progress, which is skipped without a Waiting event. New UUIDs are appended,
    /// and every queued or replaced attachment is reported as Waiting.
    /// </summary>
    public void AddData(DataSessionType dataType, string messageId = "", List<OpenFileResultType> attachments = null, FileAttachmentType fileAttachmentType = FileAttachmentType.attachment)
    {
        Init();

        if (attachments == null)
            attachments = new List<OpenFileResultType>();

        if (fileAttachmentType == FileAttachmentType.registration)
        {
            if (!AttachmentsStack.ContainsKey("register"))
            {
                AttachmentsStack.Add("register", new AttachMessage { DataType = dataType, MessageId = messageId, CurrentFile = null, CurrentAttType = fileAttachmentType });
                SortedTransaction.Insert(0, "register");
            }
        }
        else
        {
            foreach (var item in attachments)
            {
                var attach = new AttachMessage { DataType = dataType, MessageId = messageId, CurrentFile = item, CurrentAttType = fileAttachmentType };
                if (AttachmentsStack.ContainsKey(item.UUID))
                {
                    if (CurrentProtocol.UUID == item.UUID)
                        continue;
                    AttachmentsStack[item.UUID] = attach;
                }
                else
                {
                    AttachmentsStack.Add(item.UUID, attach);
                    SortedTransaction.Add(item.UUID);
                }
                UploadDownloadEvent(item.Path, item.UUID, MessageState.Waiting, "", false);
            }
        }
        NewTransaction();
    }

    /// <summary>
    /// Only for the current session. Clearing Inited makes the next Init reset the flags and attach
    /// the handlers again. Then the queue continues.
    /// </summary>
    protected void ClosedSession(string sessionId)
    {
        ConsoleString("ClosedSession sessionId=" + sessionId);
        if (CurrentProtocol.SessionId == sessionId)
        {
            AddLog("Data session: Closed Session", LogsState.Diagnostic);
            CurrentProtocol.SessionState = SessionState.Closed;
            _aborted = false;
            _waiteNext = false;
            Inited = false;
            NewTransaction();
        }
    }

    protected void CanceledSession(string sessionId, string reason)
    {
        try
        {
            // Cleared before the session check, so a cancel for any session releases a waiting
            // NewTransaction.
            _waiteNext = false;
            if (sessionId.Equals(CurrentProtocol.SessionId))
            {
                AddLog("Data session: Canceled Session", LogsState.Diagnostic);
                if (!string.IsNullOrEmpty(CurrentProtocol.UUID))
                {
                    // Registration has no chat message, so only the upload/download event is
                    // raised for it.
                    if (CurrentProtocol.CurrentAttType != FileAttachmentType.registration)
                        UpdateMessage(CurrentProtocol.MessageID, CurrentProtocol.UUID, MessageState.Aborted, reason,true);
                    UploadDownloadEvent(CurrentProtocol.FilePath, CurrentProtocol.UUID, MessageState.Aborted, reason, true);
                    CurrentProtocol.UUID = "";
                }
                // A session that is still open is closed, and ClosedSession then resumes the
                // queue. An already closed one resumes directly.
                if (CurrentProtocol.SessionState != SessionState.Closed)
                {
                    ConsoleString("CanceledSession CurrentProtocol.SessionState != SessionState.Closed");
                    AddLog("Data session: CloseConnection (CanceledSession)", LogsState.Diagnostic);
                    CloseConnection();
                }            
                else
                    NewTransaction();
            }
        }
        catch (Exception ex)
        {
            string stack = ex.StackTrace;
            string message = ex.Message;
            string st = "message=" + message + "      StackTrace=" + stack;
            AddLog(st, LogsState.Error);
            SendMessageFailure("", -1, "CanceledSession", "");

        }
    }

    protected virtual void StopWaiteConnection()
    {
    }

    /// <summary>
    /// The close request is sent before CancelTransaction, while the session id is still set.
    /// MessageID is cleared in between, so the transfer is not treated as active afterwards.
    /// </summary>
    protected void CloseConnection()
    {
        AddLog("Data session: Close Connection", LogsState.Diagnostic);
        SendMessageClose();
        CurrentProtocol.MessageID = "";
        CancelTransaction();
        CloseClient(CurrentProtocol.DataType);
    }

    /// <summary>
    /// Compares received packets with the reported size and returns the missing byte ranges. It
    /// returns empty when ReceiveSize equals size, and null when size is 0, when nothing has
    /// arrived more than 3 times in a row, or when sizes differ but no gap was found. Example: size
    /// 4096 with packets at 0, 1024 and 3072, each 1024 bytes long, gives one range {2048, 1024}.
    /// LostTimeStamp becomes 2048, the tail check finds 4096-3072-1024=0, and nothing more is
    /// added.
    /// </summary>
    protected List<LostDataType> LostData(long size)
    {
        List<LostDataType> dataLost = new List<LostDataType>();
         
        if (ReceiveSize == size)
            return dataLost;
        ConsoleString("LostData start");
        if (size == 0)
            return null;

       
        // With nothing received, the whole file is requested again as one range from 0, for up to
        // 3 attempts.
        if (ReceiveSize == 0)
        {
            _countLostReceiveNull++;
            if (_countLostReceiveNull > 3)
                return null;
            var dataSplit = new List<LostDataType>();

            dataSplit.Add(new LostDataType { Timestamp = 0, Length = size });
            return dataSplit;

        }
        _countLostReceiveNull = 0;

        try
        {
            long value = 0;
            long? previousKey = null;
            long? startLostTimeSpan = null;
            long dataSize = 0;
            long dataSizeLost = 0;
            lock (m_lock)
            {
                long packSize = 0;
                TimeSp.Sort();
                if (TimeSp.Count > 0)
                {
                    value = TimeSp[0];
                    packSize = Data[value].PackeSize;

                    // If the first received offset is past LostTimeStamp, a leading range starting
                    // at LostTimeStamp, with length equal to that first offset, is added.
                    // startLostTimeSpan is set to -1 so TimeSp is not trimmed.
                    if (CurrentProtocol.LostTimeStamp < value)
                    {
                        dataLost.Add(new LostDataType { Timestamp = CurrentProtocol.LostTimeStamp, Length = value });
                        startLostTimeSpan = -1;
                    }


                    foreach (var item in TimeSp)
                    {
                        var data = Data[item];
                        // Gap between the end of the previous packet (value + packSize) and this
                        // packet's offset. On the first pass it equals -packSize, so no gap is
                        // found.
                        dataSizeLost = data.timestamp - value - packSize;
                        if (dataSizeLost > 0)
                        {
                            // A new gap flushes the pending range first, so adjacent gaps become
                            // separate entries.
                            if (previousKey != null)
                            {
                                dataLost.Add(new LostDataType { Timestamp = (int)previousKey, Length = dataSize });
                                previousKey = null;
                                dataSize = 0;
                            }
                            dataSize += dataSizeLost;
                            if (previousKey == null)
                            {
                                if (startLostTimeSpan == null)
                                    startLostTimeSpan = value;
                                previousKey = (value + packSize);
                                // LostTimeStamp only moves down here, to the earliest gap start
                                // seen.
                                if (previousKey < CurrentProtocol.LostTimeStamp)
                                    CurrentProtocol.LostTimeStamp = (int)previousKey;
                            }
                        }
                        else
                        {
                            if (previousKey != null)
                            {
                                dataLost.Add(new LostDataType { Timestamp = (int)previousKey, Length = dataSize });
                                previousKey = null;
                                dataSizeLost = 0;
                            }
                            dataSize = 0;
                        }
                        value = data.timestamp;
                        packSize = data.PackeSize;

                        // Stops after more than 50 ranges, which keeps the repeat request bounded.
                        // The tail range is then skipped as well.
                        if (dataLost.Count > 50)
                            break;
                    }
                }
                else
                {
                    dataLost.Add(new LostDataType { Timestamp = 0, Length = size });
                    return dataLost;
                }

                if (dataLost.Count < 50)
                {
                    if (dataSizeLost > 0 && previousKey != null)
                    {
                        dataLost.Add(new LostDataType { Timestamp = (int)previousKey, Length = (int)dataSizeLost });
                    }
                    // Anything after the last received packet, up to size, is a trailing gap.
                    dataSizeLost = size - value - packSize;
                    if (dataSizeLost > 0)
                    {
                        previousKey = (value + packSize);
                        dataLost.Add(new LostDataType { Timestamp = (int)previousKey, Length = (int)dataSizeLost });
                    }
                }

                if (dataLost.Count > 0)
                {
                    // Packets before the first gap are now ignored by AddDataPacket. TimeSp loses
                    // the entries before the packet that opened the first gap, while Data keeps
                    // them.
                    CurrentProtocol.LostTimeStamp = (int)dataLost[0].Timestamp;
                    if (startLostTimeSpan != null && startLostTimeSpan != -1)
                    {
                        int startIndex = TimeSp.IndexOf((long)startLostTimeSpan);
                        if (startIndex > 0)
                        {
                            TimeSp.RemoveRange(0, startIndex);
                        }
                    }
                }
            }
        }
        catch (Exception ex)
        {
            string stack = ex.StackTrace;
            string message = ex.Message;
            string st = "message=" + message + "      StackTrace=" + stack;
            AddLog(st, LogsState.Error);
        }
        if (ReceiveSize != size && dataLost.Count == 0)
            return null;
        ConsoleString("LostData end");
        return dataLost;
    }

    /// <summary>
    /// Empty debug-output hook.
    /// </summary>
    protected virtual void ConsoleString(string s)
    {
    }

    /// <summary>
    /// Called whenever NewTransaction must wait. Here it only stops a pending wait.
    /// </summary>
    protected virtual void WaiteConnection()
    {
        StopWaiteConnection();
    }

    protected static Action<string, string, long> _downloadSession;

    /// <summary>
    /// Same swap for EventManager.DownloadSession. NewTransaction sets it to DownloadFile for
    /// attachment downloads, and DownloadFile clears it.
    /// </summary>
    protected static Action<string, string, long> DownloadSession
    {
        set
        {
            if (_downloadSession != null)
                EventManager.DownloadSession -= _downloadSession;
            if (value != null)
                EventManager.DownloadSession += value;

            _downloadSession = value;
        }
    }

    /// <summary>
    /// Dispatcher called after each step that may free the session. Each call does at most one
    /// thing: wait, close, open a session, or send the request for the head of the queue. An item
    /// leaves the queue only once its request has been sent, so opening or closing a session first
    /// keeps it queued for the next call.
    /// </summary>
    protected void NewTransaction()
    {
        try
        {
            // Waits while offline, after a connection problem, while file writing is blocked or
            // while a request is still waiting for its answer.
            if (!AppData.InternetConnection || _connectionProblem || _fileBlock || _waiteNext)
            {
                WaiteConnection();
                return;
            }

            // An open or close request is pending. OpenedSession or ClosedSession will drive the
            // next step.
            if (CurrentProtocol.SessionState == SessionState.Opening || CurrentProtocol.SessionState == SessionState.Closing)
            {
                ConsoleString("NewTransaction  CurrentProtocol.SessionState == SessionState.Opening");
                return;
            }

            if (CurrentProtocol.CurrentAttType != FileAttachmentType.registration)
                _indexRepeatDownload = 0;


            if (!AppData.SIPContact)
            {
                bool contactQueued = AttachmentsStack.ContainsKey("register");
                AddDataContact();
                // A newly queued registration item has already been started by the nested call.
                if (!contactQueued && !AppData.SIPContact)
                    return;
            }

            FileCompletedEvent = null;
            StopTimerConnection();
            // An empty queue or an aborted transfer ends the session. If contact data is still
            // missing, registration is queued and dispatched again.
            if (AttachmentsStack.Count == 0 || _aborted)
            {
                CloseConnection();
                AddLog("Data session: CloseConnection (NewTransaction Attachments count==0)", LogsState.Diagnostic);
                ConsoleString("NewTransaction AttachmentsStack.Count == 0 || _aborted");

                if (!AppData.SIPContact)
                {
                    AddDataContact();
                    NewTransaction();
                }
                return;
            }

            ClearData();
            // The item is only read here. It is removed at the end, after its request has been
            // sent.
            string key = SortedTransaction[0];
            AttachMessage attach = AttachmentsStack[key];

            // An open session serves one direction. A different direction closes it first, and
            // ClosedSession then reopens it through this method.
            if (CurrentProtocol.SessionState == SessionState.Opened && CurrentProtocol.CurrentSessionType != attach.DataType)
            {
                ConsoleString("NewTransaction+ CloseConnection 1");
                CloseConnection();
                AddLog("Data session: CloseConnection (NewTransaction CurrentSessionType!=attach.DataType)", LogsState.Diagnostic);
                return;
            }

            CurrentProtocol.CurrentSessionType = attach.DataType;
            CurrentProtocol.MessageID = "";
            CurrentProtocol.UUID = "";
            CurrentProtocol.CurrentAttType = attach.CurrentAttType;

            // With no session, one is opened for this direction and the item stays queued.
            if (CurrentProtocol.SessionState == SessionState.Closed)
            {
                OpenSession(CurrentProtocol.CurrentSessionType);
                ConsoleString("NewTransactionC CurrentProtocol.SessionState == SessionState.Closed   OpenSession!!");
                return;
            }
            // Marks the request as in flight and starts accepting packets.
            _waiteNext = true;
            ReceiveData = true;
            CurrentProtocol.MessageID = attach.MessageId;
            if (attach.CurrentFile != null)
            {
                CurrentProtocol.FileLenght = attach.CurrentFile.Size;
                CurrentProtocol.FilePath = attach.CurrentFile.Path;
                CurrentProtocol.UUID = attach.CurrentFile.UUID;
            }
            switch (attach.DataType)
            {
                case DataSessionType.Upload:
                    // The upload answer is handled by SendFileUpload.
                    if (AttachmentsStack.Count == 0)
                        return;
                    UploadSession = SendFileUpload;
                    EchoCallback = null;
                    SendMessageUpload();
                    break;
                case DataSessionType.Download:
                    // Download offsets start at 0. Registration needs no file id, while an
                    // attachment sends its UUID as fileId and has its answer handled by
                    // DownloadFile.
                    CurrentProtocol.TimeStamp = 0;
                    CurrentProtocol.LostTimeStamp = 0;
                    DownloadSession = null;
                    string fileTypeStr = "fileType=";
                    string fileIDStr = "";
                    if (CurrentProtocol.CurrentAttType == FileAttachmentType.registration)//contactList
                    {
                        fileTypeStr += "registration";
                        AppData.IndexOverrideData = AppData.IndexOverrideData + 1;
                    }
                    else
                    {
                        DownloadSession = DownloadFile;
                        fileTypeStr += "attachment";
                        fileIDStr = "fileId=" + CurrentProtocol.UUID + "\r\n";
                    }
                    SendMessageDownload(fileTypeStr, fileIDStr);
                    break;
            }

            SortedTransaction.Remove(key);
            AttachmentsStack.Remove(key);
        }
        catch (Exception ex)
        {
            string stack = ex.StackTrace;
            string message = ex.Message;
            string st = "message=" + message + "      StackTrace=" + stack;
            AddLog(st, LogsState.Error);
            // Any exception is treated as an internal failure with code -1.
            SendMessageFailure("", -1, "NewTransaction Exception=", st);
        }
    }

    /// <summary>
    /// Handles the server's answer to an upload request: it restarts the timer, resets progress and
    /// reports Uploading. A subclass may extend it.
    /// </summary>
    protected virtual async void SendFileUpload(string sessionId)
    {
        StopTimer();
        StartTimer();
        CurrentProtocol.TimeStamp = 0;
        _canceled = false;

        UploadDownloadEvent(CurrentProtocol.FilePath, CurrentProtocol.UUID, MessageState.Uploading, "", false);
        UpdateMessage(CurrentProtocol.MessageID, CurrentProtocol.UUID, MessageState.Uploading, "", true);
    }

    /// <summary>
    /// Handles the server's finish notice for the current session only. An upload with no lost
    /// ranges completes and moves on, and one with losses goes to SendFileLosdData. A download
    /// first flushes one buffered packet, then checks completeness with the wait timer allowed.
    /// </summary>
    protected void FinishSession(string sessionId, List<LostDataType> lostData, long size)
    {
        try
        {
            ConsoleString("FinishSession sessionId=" + sessionId + "   CurrentProtocol.SessionId=" + CurrentProtocol.SessionId);
            if (!sessionId.Equals(CurrentProtocol.SessionId))
                return;
            if (CurrentProtocol.CurrentSessionType == DataSessionType.Upload)
                if (lostData.Count == 0)
                {
                    AddLog("Data session: Receive Finish Upload (lost=0)", LogsState.Diagnostic);
                    _waiteNext = false;
                    UploadDownloadEvent(CurrentProtocol.FilePath, CurrentProtocol.UUID, MessageState.Uploaded, "", false);
                    UpdateMessage(CurrentProtocol.MessageID, CurrentProtocol.UUID, MessageState.Uploaded, "", true);
                    NewTransaction();
                }
                else
                {
                    AddLog("Data session: Receive Finish Upload (lost count=" + lostData.Count + ")", LogsState.Diagnostic);
                    SendFileLosdData(CurrentProtocol.SessionId, lostData);
                }
            else
            {
                AddLog("Data session: Receive Finish Download", LogsState.Diagnostic);
                WriteDataPacket(null, -1);
                FinishAnswerDownload(true, size);
            }
        }
        catch (Exception ex)
        {
            string stack = ex.StackTrace;
            string message = ex.Message;
            string st = "message=" + message + "      StackTrace=" + stack;
            AddLog(st, LogsState.Error);
            SendMessageFailure("", -1, "FinishSession Exception", st);
        }
    }

    /// <summary>
    /// Completes a download or asks for missing data. A null result from LostData fails the
    /// transfer. An empty result completes it: registration data is first assembled by DataWriter,
    /// then FileCompleted runs. With gaps and timer true, a wait of 500 ms over UDP or 3000 ms over
    /// TCP is started so late packets can arrive. A later call with timer false, as
    /// FinishAnswerElapsed makes, sends the repeat request. The final MessageAnswerFinish is also
    /// reached after completion, with an empty list.
    /// </summary>
    protected async void FinishAnswerDownload(bool timer, long size)
    {
        ConsoleString("FinishAnswerDownload");
        try
        {
            ConsoleString("ReceiveSize ==" + ReceiveSize + "   size=" + size);
            List<LostDataType> lost = LostData(size);
            if (lost == null)
            {
                AddLog("Data session: Finish Download (lost == null)", LogsState.Diagnostic);
                ConsoleString("FinishAnswerDownload lost ==null");
                SendMessageFailure("", -1, "LostData");
            }
            else
            {
                CurrentProtocol.LostDataCount = lost.Count;
                if (lost != null && lost.Count == 0)
                {
                    StopTimerConnection();
                    if (CurrentProtocol.CurrentAttType == FileAttachmentType.registration)
                    {
                        ConsoleString("DataWriter start=" + DateTime.Now.ToString("hh:mm:ss.fff"));
                        bool resultCompleted = await DataWriter(size);
                        ConsoleString(" Time Changed start=" + DateTime.Now.ToString("hh:mm:ss.fff"));
                        ConsoleString(" Time Changed end=" + DateTime.Now.ToString("hh:mm:ss.fff"));
                        if (!resultCompleted)
                        {
                            AddLog("Data session: Finish Download (registration decompress problem)", LogsState.Diagnostic);
                            ConsoleString("FinishAnswerDownload  lost!=null && lost.Count == 0 !completed");
                            SendMessageFailure("", -1, "FinishAnswerDownload first");
                            return;
                        }
                        else
                        {
                            AddLog("Data session: Finish Download (registration decompress completed)", LogsState.Diagnostic);
                            // Registration bytes have been consumed, so the buffer is emptied and
                            // FileCompleted is no longer blocked by it.
                            BufferData.Clear();
                        }
                    }
                    else
                        AddLog("Data session: Finish Download (file receved)", LogsState.Diagnostic);

                    if (FileCompletedEvent == null)
                        FileCompletedEvent += FileCompleted;

                    ConsoleString("FinishAnswerDownload FileCompleted");
                    FileCompleted();
                    ReceiveData = true;
                }
                else
                {
                    ReceiveData = true;
                    if (timer)
                    {
                        int duration = (CurrentProtocol.DataType == ProtocolDataType.UPD) ? 500 : 3000;
                        StartWaiteFinishAnswer(duration, size);
                        return;
        }
                }
                MessageAnswerFinish(lost);
            }
        }
        catch (Exception ex)
        {
            string stack = ex.StackTrace;
            string message = ex.Message;
            string st = "message=" + message + "      StackTrace=" + stack;
            AddLog(st, LogsState.Error);
            SendMessageFailure("", -1, "FinishAnswerDownload second", ex.StackTrace);
        }
    }

    /// <summary>
    /// Rebuilds the registration payload from BufferData on a worker task. Each packet is written
    /// at its TimeStamp offset, and packets that are empty or would pass size are skipped. The
    /// result is used only if the bytes written add up exactly to size. The data is decompressed
    /// when compression was agreed, decoded as UTF-8, and every parsed entry after the first is
    /// applied. The task result is set before the await finishes, so reading Result does not block.
    /// </summary>
    protected async Task<bool> DataWriter(long size)
    {
        TaskCompletionSource<bool> tcs = new TaskCompletionSource<bool>();

        await Task.Run(() => {
            bool result = false;
            try
            {

                int totalSizeCreatedFile = 0;
                byte[] data = null;
                using (MemoryStream bufferDataStream = new MemoryStream())
                {

                    foreach (var item in BufferData)
                    {
                        if (item.Packet.Length != 0)
                        {
                            long position = item.TimeStamp;
                            if (position < 0 || position > size - item.Packet.Length)
                                continue;

                            bufferDataStream.Position = position;
                            bufferDataStream.Write(item.Packet, 0, item.Packet.Length);
                            totalSizeCreatedFile += item.Packet.Length;
                        }
                    }

                    bufferDataStream.Seek(0, SeekOrigin.Begin);
                    data = new byte[bufferDataStream.Length];
                    int readLength = bufferDataStream.Read(data, 0, data.Length);
                    // Reads any bytes left after the bulk Read one at a time, so data always holds
                    // the whole stream.
                    while (readLength < bufferDataStream.Length)
                    {
                        data[readLength++] = Convert.ToByte(bufferDataStream.ReadByte());
                    }
                }

                if (totalSizeCreatedFile == size)
                {
                    if (CurrentProtocol.Compression)
                        data = ZipUtil.Decompress(data);

                    if (CurrentProtocol.CurrentAttType == FileAttachmentType.registration)
                    {
                        // Set before parsing, so contact data counts as loaded even if parsing
                        // then throws.
                        AppData.SIPContact = true;
                        var registerMessage = ParseInfo.RegisterDataParse((Encoding.UTF8.GetString(data.ToArray(), 0, data.Length)));
                        registerMessage.RemoveAt(0);
                        ConsoleString("ParseInfo.RegisterListParse" + registerMessage.Count);
                        foreach (var regItem in registerMessage)
                        {
                            ParseInfo.RegisterListParse(regItem.Trim(), false);
                        }
                        ParseInfo.UpdateUsersInfo();
                        result = true;
                    }
                }
            }
            catch (Exception ex)
            {
                string stack = ex.StackTrace;
                string message = ex.Message;
                string st = "message=" + message + "      StackTrace=" + stack;
                AddLog(st, LogsState.Error);
                result = false;
            }
            finally
            {
                tcs.SetResult(result);
            }
        });
        return tcs.Task.Result;

    }

    /// <summary>
    /// Reconnect handler. It aborts the active transfer and reports every queued attachment as
    /// Aborted (registration entries are skipped), empties the queue, closes the session and
    /// detaches all handlers. Exceptions are swallowed.
    /// </summary>
    public void CloseAll()
    {
        try
        {
            _canceled = true;
            _aborted = false;
            StopTimer();
            StopTimerConnection();
            StopTimerFinishAnswer();
            UpdateMessage(CurrentProtocol.MessageID, CurrentProtocol.UUID, MessageState.Aborted, "",false);
            CurrentProtocol.MessageID = "";
            CurrentProtocol.UUID = "";
            ClearData();

            foreach (var item in AttachmentsStack.Values)
            {
                if (item.CurrentAttType != FileAttachmentType.registration)
                {
                    var curFile = item.CurrentFile;
                    if (curFile != null)
                    {
                        UploadDownloadEvent(curFile.Path, curFile.UUID, MessageState.Aborted, "", true);
                        UpdateMessage(item.MessageId, curFile.UUID, MessageState.Aborted, "",false);
                    }
                }
            }

            SortedTransaction.Clear();
            AttachmentsStack.Clear();
            ConsoleString("CloseAll!!!!!!!!!!!");
            AddLog("Data session: CloseConnection (Close All Connection)", LogsState.Diagnostic);
            CloseConnection();
            UnregisterService();
            Inited = false;
        }
        catch (Exception ex)
        {
        }
    }

    /// <summary>
    /// Needs an open session id. The new SSRC_ID is sent with the request so packets can be matched
    /// to this upload.
    /// </summary>
    protected void SendMessageUpload()
    {
        if (string.IsNullOrEmpty(CurrentProtocol.SessionId))
            return;
        SSRC_ID++;
        AddLog("Data session: Send (mode=upload)", LogsState.Diagnostic);
        string message = "extention=dataSession\r\nmode=upload\r\nsessionId=" + CurrentProtocol.SessionId + "\r\nfileType=attachment\r\nfileId=" + CurrentProtocol.UUID + "\r\nlength=" + CurrentProtocol.FileLenght + "\r\nssrc=" + SSRC_ID + "\r";
        SendMessage(message, StateSendingFile.UploadFile);
    }

    protected static Action<string> _repeatSessionAction;

    protected static Action<string> RepeatSessionAction
    {
        set
        {
            if (_repeatSessionAction != null)
                EventManager.RepeatSession -= _repeatSessionAction;
            if (value != null)
                EventManager.RepeatSession += value;

            _repeatSessionAction = value;
        }
    }

    /// <summary>
    /// Sends the lost ranges as "lostData=offset:length" lines and has RepeatAnswer wait for the
    /// reply. A range like "lostData=2048:1024\r\n" takes 20 characters, and lines stop before the
    /// message would exceed 800 characters. The length of the range that no longer fits is still
    /// counted in the logged total, and LostDataCount keeps the full list count.
    /// </summary>
    protected long MessageAnswerFinish(List<LostDataType> lostData)
    {
        if (CurrentProtocol.SessionState == SessionState.Closed || CurrentProtocol.SessionState == SessionState.Closing)
            return -1;
        RepeatSessionAction = RepeatAnswer;
        string message = "extention=dataSession\r\nmode=repeat\r\nsessionId=" + CurrentProtocol.SessionId + "\r\n";
        long dataSize = 0;
        foreach (var item in lostData)
        {
            string dataStr = "lostData=" + item.Timestamp + ":" + item.Length + "\r\n";
            dataSize += item.Length;
            if ((message.Length + dataStr.Length) > 800)
                break;
            message += dataStr;
        }
        // The data channel is restarted only when ranges are actually requested.
        if (lostData.Count > 0)
            ReceiveDataSession(CurrentProtocol.DataType);
        AddLog("Data session: Send (mode=repeat)  lostData=" + dataSize, LogsState.Diagnostic);
        CurrentProtocol.LostDataCount = lostData.Count;
        return SendMessage(message, StateSendingFile.FinishFile);
    }

    protected virtual void ReceiveDataSession(ProtocolDataType dataType)
    {
    }

    /// <summary>
    /// A file length of 0 aborts the transfer instead of sending finish.
    /// </summary>
    protected void SendMessageUploadFinish()
    {
        if (CurrentProtocol.SessionState == SessionState.Closed || CurrentProtocol.SessionState == SessionState.Closing)
            return;
        EchoCallback = null;
        UploadSession = null;
        AddLog("Data session: Send (mode=finish)", LogsState.Diagnostic);
        string message = "extention=dataSession\r\nmode=finish\r\nsessionId=" + CurrentProtocol.SessionId + "\r\nlength=" + CurrentProtocol.FileLenght + "\r\n";
        if (CurrentProtocol.FileLenght == 0)
        {
            AbortConnection();
            return;
        }
        SendMessage(message, StateSendingFile.FinishFile);
    }

    /// <summary>
    /// Skipped when the session is closed or closing. The repeat handler is detached, so a pending
    /// repeat answer is not processed after the cancel.
    /// </summary>
    protected void SendMessageCanceled()
    {
        if (CurrentProtocol.SessionState == SessionState.Closed || CurrentProtocol.SessionState == SessionState.Closing)
            return;
        RepeatSessionAction = null;

        AddLog("Data session: Send (mode=cancel)", LogsState.Diagnostic);
        string message = "extention=dataSession\r\nmode=cancel\r\nsessionId=" + CurrentProtocol.SessionId + "\r\n";
        SendMessage(message, StateSendingFile.CancelSession);
    }

    /// <summary>
    /// Needs an open session with an id. A fresh SSRC_ID makes AddDataPacket drop packets left over
    /// from the previous request. fileIDStr is either empty or already ends with CRLF.
    /// </summary>
    protected void SendMessageDownload(string fileTypeStr, string fileIDStr)
    {
        if (CurrentProtocol.SessionState == SessionState.Closed || CurrentProtocol.SessionState == SessionState.Closing || string.IsNullOrEmpty(CurrentProtocol.SessionId))
            return;
        AddLog("Data session: Send (mode=download)", LogsState.Diagnostic);
        ResetTimerConnection();
        SSRC_ID++;
        EchoCallback = null;
        string message = "extention=dataSession\r\nmode=download\r\nsessionId=" + CurrentProtocol.SessionId + "\r\n" + fileTypeStr + "\r\n" + fileIDStr + "ssrc=" + SSRC_ID + "\r";
        SendMessage(message, StateSendingFile.DownloadFile);
    }

    /// <summary>
    /// Skipped while already closing, and skipped when closed unless a transfer was aborted.
    /// Closing is set before sending, so SendMessageSuccess or SendMessageFailure can complete it
    /// to Closed.
    /// </summary>
    protected virtual void SendMessageClose()
    {
        if ((CurrentProtocol.SessionState == SessionState.Closed && !_aborted) || CurrentProtocol.SessionState == SessionState.Closing)
            return;
        CurrentProtocol.SessionState = SessionState.Closing;
        ClearSendingHistory();
        RepeatSessionAction = null;
        string message = "extention=dataSession\r\nmode=close\r\nsessionId=" + CurrentProtocol.SessionId + "\r\n";
        SendMessage(message, StateSendingFile.CloseSession);
    }

    /// <summary>
    /// Empty hook for progress and state notifications about a transfer.
    /// </summary>
    protected virtual void UploadDownloadEvent(string filePath, string uuid, MessageState state, string reason, bool music, bool registration = false)
    {
    }

    /// <summary>
    /// Returns -1 here, which SendMessage treats as failure, so no request id is tracked.
    /// </summary>
    protected virtual long SendMessageOutDialog(string message)
    {
        return (-1L);
    }

    protected virtual void StopTimerFinishAnswer()
    {
    }

    protected virtual void StopTimer()
    {

    }

    protected virtual void StartTimer()
    {

    }

    protected virtual void StopTimerConnection()
    {
    }

    protected virtual void CloseStream()
    {

    }

    protected virtual void AddLog(string message, LogsState state)
    {
    }

    protected virtual void CloseClient(ProtocolDataType dataType)
    {

    }

    /// <summary>
    /// Starts the client chosen by the path prefix parsed in OpenedSession. Other values start
    /// nothing.
    /// </summary>
    protected void StartClient(ProtocolDataType dataType)
    {
        switch (dataType)
        {
            case ProtocolDataType.UPD:
                AddLog("Data session: Start Udp Client", LogsState.Diagnostic);
                StartUdpClient();
                break;
            case ProtocolDataType.TCP:
                AddLog("Data session: Start Tcp Client", LogsState.Diagnostic);
                StartTcpClient();
                break;
        }
    }

    protected virtual void StartTcpClient()
    {

    }

    protected virtual void StartUdpClient()
    {

    }

    /// <summary>
    /// Empty here. CancelTransaction calls it for downloads before closing the stream.
    /// </summary>
    protected virtual void RemoveFile(string fileFullPath)
    {
        return;
    }

    /// <summary>
    /// Returning false here makes DownloadFile report FailureCreateFile and cancel.
    /// </summary>
    protected virtual bool CreateFile(long size, string fileFullPath)
    {
       return false;
    }

    /// <summary>
    /// Returns the path unchanged. DownloadFile uses an empty result to skip file creation.
    /// </summary>
    protected virtual string GetFilePath(string filePath)
    {
      return filePath;
    }

    protected virtual void StartWaiteFinishAnswer(int duration, long size)
    {
      
    }

    /// <summary>
    /// Empty here, so actions passed by UpdateMessage and FinishAnswerElapsed never run unless
    /// overridden.
    /// </summary>
    protected virtual void OnMainThread(Action action)
    {
     
    }

    /// <summary>
    /// Used by UpdateMessage to set the file type of a downloaded attachment from its extension. It
    /// returns None here.
    /// </summary>
    protected virtual OpenFileType GetTypeFile(string ext)
    {
        return OpenFileType.None;
    }

    public virtual void StopThread()
    {
        StopWaiteConnection();
    }

    /// <summary>
    /// Clears the activity flag that AddDataPacket sets.
    /// </summary>
    protected virtual void ResetTimerConnection()
    {
        SessionLive = false;
    }

    /// <summary>
    /// False here, so AddToBuffer queues every packet and nothing is written until a subclass
    /// reports an open stream.
    /// </summary>
    protected virtual bool FileStreamState
    {
        get
        {
            return false;
        }
    }

    protected virtual void FileStreamWrite(long position, byte[] buffer)
    {
    }

    /// <summary>
    /// A packet waiting to be written. TimeStamp is its byte offset, and PacketSize is the number
    /// of bytes the flush copies.
    /// </summary>
    public class BufferPacket
    {
        public long TimeStamp;
        public byte[] Packet;
        public int PacketSize;
    }



}
