using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Text;

/// <summary>
/// Holds the transfer queue and the session state machine. Most public entry points end in
/// NewTransaction, which starts the next queued request only when no session handshake, CRC check
/// or outstanding request is in progress.
/// </summary>
public class SendFileBase
{
   public SendFileBase()
    {

    }

    /// <summary>
    /// Static, so every instance and every static helper such as MessageOpen and PacketEcho read
    /// and write the same session description: ids, state, file data, flags and the last Cseq.
    /// </summary>
    public static SessionType CurrentProtocol = new SessionType();
	protected int SleepTime = 1;
    protected int SleepTimeWaiteCRC = 1000;

    /// <summary>
    /// Running count of payload bytes received for the current file. AddDataPacket adds to it for
    /// non-attachment data and FileStreamWrite adds to it for attachments, so each packet is
    /// counted once. LostData compares it with the expected size.
    /// </summary>
    protected static long ReceiveSize = 0;
    /// <summary>
    /// Gate for incoming packets: AddDataPacket drops everything while it is false. NewTransaction
    /// sets it before a request, FinishAnswerDownload sets it again after a finish check, and
    /// CancelTransaction clears it.
    /// </summary>
    public static bool ReceiveData;

    /// <summary>
    /// 1024 * 1024 * 2 = 2,097,152 bytes.
    /// </summary>
    protected int SizeWaite = 1024 * 1024 * 2;

    /// <summary>
    /// Queued work keyed by attachment UUID, by query text, or by a fixed key such as "register" or
    /// "watchStat". SortedTransaction holds the same keys in processing order, and NewTransaction
    /// reads AttachmentsStack[SortedTransaction[0]], so every change must add or remove a key in
    /// both collections.
    /// </summary>
    protected Dictionary<string, AttachMessage> AttachmentsStack = new Dictionary<string, AttachMessage>();
    protected List<string> SortedTransaction = new List<string>();

    /// <summary>
    /// Set to true by every call to AddDataPacket and cleared by ResetTimerConnection. When the
    /// 10-second liveness timer fires and it is still false, no packet arrived in that window and
    /// the download is restarted.
    /// </summary>
    public bool SessionLive = false;
    /// <summary>
    /// Set once Init has bound the event hooks. UnregisterService, StopCurrent, CloseAll and
    /// ClosedSession clear it, so the next Init (for example from SendOpenSession) binds them
    /// again.
    /// </summary>
    protected bool Inited;

    protected bool _canceled;
    protected bool _fileBlock;
    /// <summary>
    /// True while FileCompletedAsync re-checks a downloaded file's CRC. NewTransaction returns at
    /// once during that time, and FileCompletedAsync calls it again when the check ends.
    /// </summary>
    protected bool _waiteCRC;
    protected bool _fileCreated;
    /// <summary>
    /// Invoked by NewTransaction when the queue is empty or the transfer was aborted and the idle
    /// session has just been closed.
    /// </summary>
    static Action Completed;
    /// <summary>
    /// NewTransaction, CancelTransaction and SendOpenSession clear it. FinishAnswerDownload
    /// subscribes FileCompleted only when it is null, which keeps a single subscription.
    /// </summary>
    protected static Action FileCompletedEvent;
    /// <summary>
    /// True while a request has been sent and its result is outstanding. NewTransaction will not
    /// start another request while it is set; finish, cancel, close and repeat handlers clear it.
    /// </summary>
    protected bool _waiteNext;
    protected bool _connectionProblem;
    /// <summary>
    /// Marks an upload that was given up (missing file or zero length). NewTransaction then closes
    /// the session instead of taking the next entry, and SendMessageClose sends a close even when
    /// the state is already Closed.
    /// </summary>
    protected bool _aborted;
    /// <summary>
    /// Counts close-and-retry rounds for failed non-attachment downloads in SendMessageFailure. At
    /// 12 it is reset and Reconnect is called; starting an attachment or restoring the connection
    /// also resets it.
    /// </summary>
    protected int _indexRepeatDownload;
    protected bool _busy;
    protected bool _busyLost;
    /// <summary>
    /// Last state passed to SendMessage. SendMessageFailure uses it to ignore failures of close or
    /// cancel messages.
    /// </summary>
    protected StateSendingFile _currentState = StateSendingFile.CloseSession;

    /// <summary>
    /// OpenedSession sets it to NewTransaction for non-simple sessions. Every request that starts
    /// its own data flow (upload, download, finish, open) clears it first.
    /// </summary>
    public static Action EchoCallback = null;
    public static Action<byte[], RTPHeader> AddDataPacketEvent;

    /// <summary>
    /// Receive bookkeeping per file id (see GetAttachFileId). An entry can outlive a request:
    /// ClearData keeps entries for other attachments from protocol 30 on, and MessageDownload uses
    /// a kept entry to resume with lostData ranges.
    /// </summary>
    protected Dictionary<string, DataSessionPacket> TimeSp = new Dictionary<string, DataSessionPacket>();

    protected string Inline = string.Empty;
    /// <summary>
    /// Backing fields for the static hook properties below. Each setter needs the delegate it
    /// subscribed earlier so that it can unsubscribe that delegate from EventManager before it
    /// subscribes a new one.
    /// </summary>
    protected static Action _reconnectToServerAction;
    protected static Action<string, string> _canceledSession;
    protected static Action<string> _repeatSessionAction;
    protected static Action<string, string, long, string, int> _downloadSession;
    protected static Action<string, List<LostDataType>, long, uint> _finishSessionAction;
    protected static Action<string, byte[]> _closeSessionAction;
    protected static Action<string> _messageTryingAction;
    protected static Action<string, string, string, string, int> _opendSessionAction;
    protected static Action _reachabilityChangedAction;
    protected static Action _connectionRestored;
    protected static Action _connectionProblemAction;
    protected static Action _reconnectEvent;
    protected static Action<string, List<LostDataType>> _uploadSession;
    public static Action<string, string> UploadUpdate;

    /// <summary>
    /// One-shot timers: open answer (10 s, StopCurrent if no reply), finish answer (500 ms on UPD
    /// or 3000 ms otherwise, then a second finish check), liveness (10 s) and retry (2 s,
    /// NewTransaction). _timerUpdate repeats every second to publish progress.
    /// </summary>
    System.Threading.Timer _timerOpenAnswer;
    System.Threading.Timer _timerWaiteFinishAnswer;
    System.Threading.Timer _timerUpdate;
    System.Threading.Timer _timerConnection;
    System.Threading.Timer _waiteConnection;

    /// <summary>
    /// m_lock covers TimeSp entry updates in AddDataPacket and LostData; write_lock serializes
    /// FileStreamWrite calls from WriteDataPacket.
    /// </summary>
    object m_lock = new object();
    object write_lock = new object();

    /// <summary>
    /// Counts successive LostData calls that found no bytes received at all. On the fourth such
    /// call LostData returns null, which FinishAnswerDownload turns into a failure and a restart.
    /// </summary>
    int _countLostReceiveNull;

    /// <summary>
    /// Session ids opened by OpenedSession and not yet confirmed closed. CloseAllSessions sends a
    /// close for each one before a new session is opened.
    /// </summary>
    List<string> _openedSessionList = new List<string>();

    /// <summary>
    /// Remembers chatId + file name pairs already used for a download path, so a repeat download of
    /// the same name in the same chat asks GetFilePath for a path without addNew.
    /// </summary>
    List<string> HistoryPath = new List<string>();

    /// <summary>
    /// Ids returned by SendMessage. ClearSendingHistory removes them from
    /// AppData.MessageSendingState in bulk.
    /// </summary>
    List<long> _sendingMesages = new List<long>();

    /// <summary>
    /// Identifies the current request's packet stream. AddDataPacket drops packets whose ssrcId
    /// differs, so raising this value cuts off packets still arriving for an older request.
    /// </summary>
    public static uint SSRC_ID = 1;

    /// <summary>
    /// PacketEcho pads the echo packet to this many bytes.
    /// </summary>
    protected static int MTUSizes = 1036;
    public static int SendEchoIndex = 0;
    public static int count = 0;

    /// <summary>
    /// GetMessages refuses to queue a query that is already in this list. RedundancyEvent,
    /// StopAutoDownload and CloseAll empty it.
    /// </summary>
    public static List<string> CompletedQueryList = new List<string>();

    /// <summary>
    /// Not random: each read increments SSRC_ID and returns the new value, so "SSRC_ID =
    /// GetRandomSSRC" just steps it by one (1 becomes 2). In C#'s default unchecked context it
    /// wraps from uint.MaxValue to 0.
    /// </summary>
    public virtual uint GetRandomSSRC
    {
        get
        {
            SSRC_ID++;
            return SSRC_ID;
        }
    }

    /// <summary>
    /// Runs only once until Inited is cleared. It resets the transfer flags, clears receive state
    /// and binds the long-lived hooks. Upload, download and repeat hooks are set to null here
    /// because NewTransaction and SendMessageAnswerFinish bind them for each request.
    /// </summary>
    protected void Init()
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            if (Inited == true)
            {
                return;
            }
            // Set before the rest of the work so that a nested call cannot run the reset a second
            // time.
            Inited = true;
            ConsoleString("Init sendFile");
            CurrentProtocol.SessionState = SessionState.Closed;
            _aborted = false;
            _canceled = false;
            _fileBlock = false;
            ConsoleString("Init  _fileBlock = false");
            _waiteNext = false;
            _connectionProblem = false;
            CloseStream();
            ClearData();

            UploadSession = null;
            DownloadSession = null;
            RepeatSessionAction = null;
            FinishSessionAction = FinishSession;
            CloseSessionAction = ClosedSession;
            OpendSessionAction = OpenedSession;
            MessageTryingAction = MessageTrying;
            CanceledSessionAction = CanceledSession;
            ReconnectEvent = ConnectionReconnect;
            ConnectionProblemAction = ConnectionProblem;
            ConnectionRestoredAction = ConnectionRestored;
            // Reachability changes and restored connections both go to ConnectionRestored.
            ReachabilityChangedAction = ConnectionRestored;
            ReconnectToServerAction = RedundancyEvent;
        });
    }

    /// <summary>
    /// Handles a provisional reply. It acts only for the Cseq of the message sent last and only
    /// while a session is not Closed, and it pushes the matching deadline further out.
    /// </summary>
    protected void MessageTrying(string cseq)
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            if (string.IsNullOrEmpty(cseq) || CurrentProtocol.SessionState == SessionState.Closed || !CurrentProtocol.Cseq.Equals(cseq))
            {
                return;
            }

            switch (CurrentProtocol.StateMessageFile)
            {
                case StateSendingFile.OpenSession:
                    // A reply to an open request restarts the 10-second open-answer timer, but
                    // only if that timer is still armed, so a late reply cannot bring back a timer
                    // that was already stopped.
                    if (_timerOpenAnswer != null)
                    {
                        StartWaiteOpenAnswer(10000);
                    }
                    break;
                case StateSendingFile.DownloadFile:
                    // During a download the liveness timer is restarted, which also clears
                    // SessionLive for the new window.
                    if (_timerConnection != null)
                    {
                        ResetTimerConnection();
                    }
                    break;
                case StateSendingFile.FinishFile:
                case StateSendingFile.CancelSession:
                case StateSendingFile.UploadFile:
                case StateSendingFile.CloseSession:
                case StateSendingFile.None:
                default:
                    break;
            }
        });
    }

    /// <summary>
    /// Emptying CompletedQueryList lets GetMessages queue ranges again after StopCurrent has
    /// dropped and requeued the current work.
    /// </summary>
    protected void RedundancyEvent()
    {
        CompletedQueryList.Clear();
        StopCurrent();
    }

    protected void ConnectionReconnect()
    {
        StopCurrent();
    }

    /// <summary>
    /// Undoes Init and tears down both transports. MessageTrying, ReachabilityChanged and
    /// ReconnectToServer stay bound here; CloseAll unbinds the last one. StopThread at the end
    /// cancels any pending retry timer.
    /// </summary>
    protected void UnregisterService()
    {
        TryCatchMethod.ActionTryCatch(() =>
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
            ConsoleString("Send File UnregisterService");
            CurrentProtocol.SessionState = SessionState.Closed;
            StopThread();
        });
    }

    /// <summary>
    /// Below protocol 30 all receive state is dropped. From 30 on, only the entries for the
    /// built-in types and the given fileId are removed, plus any entry flagged RemoveData, together
    /// with its file. Other attachments keep their entries so that a later download can resume.
    /// </summary>
    protected void ClearData(string fileId = "")
    {
        TryCatchMethod.ActionTryCatch(() =>
        {


            ConsoleString("ClearData !!!!!!!!!!!!!!!!!");
            ReceiveSize = 0;
            _countLostReceiveNull = 0;
            if (AppData.CurrentProtocolVersion < 30)
            {
                TimeSp.Clear();
                return;
            }

            var removeList = new List<string>();
            // These are the FileAttachmentType names that GetAttachFileId uses as TimeSp keys;
            // "attachment" is where previews are tracked, so previews never resume.
            removeList.Add(FileAttachmentType.query.ToString());
            removeList.Add(FileAttachmentType.registration.ToString());
            removeList.Add(FileAttachmentType.watchAlarm.ToString());
            removeList.Add(FileAttachmentType.watchLicens.ToString());
            removeList.Add(FileAttachmentType.watchSyst.ToString());
            removeList.Add(FileAttachmentType.watchStat.ToString());
            removeList.Add(FileAttachmentType.attachment.ToString());
            if(!string.IsNullOrEmpty(fileId))
            {
                removeList.Add(fileId);
            }
            foreach (var file in removeList)
            {
                if (TimeSp.ContainsKey(file))
                {
                    TimeSp.Remove(file);
                }
            }
            // Iterates over a snapshot because removing from a Dictionary while enumerating it
            // directly would throw.
            foreach (var item in TimeSp.ToList())
            {
                if (item.Value.RemoveData)
                {
                    RemoveFile(item.Value.PathFile);
                    TimeSp.Remove(item.Key);
                }
            }
        });
    }

    /// <summary>
    /// Lowercases the UUID to match the keys of AppData.MessagesAttachState, then registers the
    /// entry again with its own current chat, message and sender values.
    /// </summary>
    protected virtual void ChechAttach(string attUuid)
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            attUuid = attUuid.ToLowerInvariant();
            if (AppData.MessagesAttachState.ContainsKey(attUuid))
            {
                AppData.AddMessageAttachState(attUuid, AppData.MessagesAttachState[attUuid].ChatId, AppData.MessagesAttachState[attUuid].MessageUUID, AppData.MessagesAttachState[attUuid].ISender);
            }
        });
    }

    /// <summary>
    /// Moves a chat message's attachment to a new state, stores the path of a downloaded file,
    /// saves the message and raises UI events. It does nothing without a chat id or an attachment
    /// state entry for the lowercased UUID.
    /// </summary>
    private void UpdateMessage(string chatId, string attUUID, FileStateType state, string reason, string filePath = "", bool prew = true)
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            if (!string.IsNullOrEmpty(attUUID))
            {
                attUUID = attUUID.ToLowerInvariant();
            }
            if (string.IsNullOrEmpty(chatId) || string.IsNullOrEmpty(attUUID) || !AppData.MessagesAttachState.ContainsKey(attUUID))
            {
                return;
            }

            var messageUUID = AppData.MessagesAttachState[attUUID].MessageUUID;
            var user = AppData.GetChat(chatId);

            if (user != null && !string.IsNullOrEmpty(messageUUID))
            {
                var message = user.GetMessage(messageUUID);
                if (message == null)
                {
                    return;
                } 

                // A finished download ends the attachment's pending state, so its
                // MessagesAttachState entry is removed before the fields are updated.
                if (state == FileStateType.Downloaded)
                {
                    AppData.RemoveMessageAttachState(attUUID);
                    if (!string.IsNullOrEmpty(filePath) && message.Attachment != null)
                    {
                        // A finished preview is stored as PathPreviewFile and the state becomes
                        // NeedDownload, because the full file still has to be fetched. A finished
                        // full file is stored as PathFile and keeps Downloaded.
                        if (prew)
                        {
                            message.Attachment.State = FileStateType.NeedDownload;
                            state = FileStateType.NeedDownload;
                            message.Attachment.PathPreviewFile = filePath;
                        }
                        else
                        {
                            message.Attachment.PathFile = filePath;
                        }
                        message.Attachment.Preview = prew;
                        // Fills in a missing size from the file on disk through the virtual
                        // GetSize, which returns 0 unless it is overridden.
                        if (message.Attachment.Size == 0)
                        {
                            message.Attachment.Size = GetSize(filePath);
                        }
                    }
                }
                if (message.Attachment != null)
                {
                    if (message.Attachment.AutoDownload)
                    {
                        // A failed auto-download is not retried automatically: AutoDownload is
                        // turned off, the file is marked as missing on the server, and the state
                        // falls back to NeedDownload if a preview exists or NeedPrew if none does.
                        if (state == FileStateType.FailureDownload)
                        {
                            message.Attachment.AutoDownload = false;
                            message.Attachment.FileNotExistServer = true;
                            state = message.Attachment.Preview ? FileStateType.NeedDownload : FileStateType.NeedPrew;
                        }
                    }
                    // Fills in a path only where none is stored yet, so an earlier full or preview
                    // path is not overwritten.
                    if (!string.IsNullOrEmpty(filePath))
                    {
                        if (!message.Attachment.Preview && string.IsNullOrEmpty(message.Attachment.PathFile))
                        {
                            message.Attachment.PathFile = filePath;
                        }
                        if (message.Attachment.Preview && string.IsNullOrEmpty(message.Attachment.PathPreviewFile))
                        {
                            message.Attachment.PathPreviewFile = filePath;
                        }
                    }

                    if (state == FileStateType.Downloaded)
                    {
                        message.Attachment.ExistBigFile = true;
                    }


                    message.Attachment.State = state;

                }

                message.Reason = reason;
                message.ActualInfo = true;
                user.AddMessage(messageUUID, message, true, false, false, "");

                // Anything other than a finished full file raises FileAsk and SaveMessage now. A
                // finished full file first goes through SaveBigPreview, whose base version raises
                // the same two events.
                if ((state != FileStateType.Downloaded) || (state == FileStateType.Downloaded && prew == true))
                {
                    EventManager.FileAsk?.Invoke(chatId, messageUUID);
                    EventManager.SaveMessage?.Invoke(chatId, messageUUID);
                }
                else if (!prew)
                {
                    var pathPrev = PathFileBigPrev(message.Attachment.UUIDNameWithoutExt, message.Attachment.Ext);
                    SaveBigPreview(filePath, pathPrev, message.Attachment.CurrentFileType, chatId, messageUUID);
                }
            }
        });
    }

    /// <summary>
    /// Base returns an empty path; SaveBigPreview overrides decide where a large preview is
    /// written.
    /// </summary>
    public virtual string PathFileBigPrev(string name, string ext)
    {
        return string.Empty;
    }

    /// <summary>
    /// Base version makes no preview and only raises the notifications that UpdateMessage skipped
    /// for a finished full file.
    /// </summary>
    public virtual async void SaveBigPreview(string pathOrigin, string pathPrev, OpenFileType fileType, string chatId, string messageid, byte[] data = null)
    {
        EventManager.FileAsk?.Invoke(chatId, messageid);
        EventManager.SaveMessage?.Invoke(chatId, messageid);

    }

    /// <summary>
    /// Forgets the ids of every message sent through SendMessage so that later answers to them are
    /// no longer tracked in AppData.MessageSendingState.
    /// </summary>
    private void ClearSendingHistory()
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            foreach (var item in _sendingMesages)
            {
                if (AppData.MessageSendingState.ContainsKey(item))
                {
                    AppData.MessageSendingState.Remove(item);
                }
            }
            _sendingMesages.Clear();
        });
    }

    /// <summary>
    /// Stops the progress and liveness timers, stops accepting packets and closes the file stream.
    /// It leaves the queue and the session state alone; CloseConnection and SendOpenSession call it
    /// before changing those.
    /// </summary>
    protected void CancelTransaction()
    {      
        TryCatchMethod.ActionTryCatch(() =>
        {
            StopTimer();
            StopTimerConnection();
            ReceiveData = false;
            ConsoleString("CancelTransaction  Exception = false");
            _waiteNext = false;
            _fileBlock = false;
            _canceled = true;
            CurrentProtocol.AttUUID = "";
            // Below protocol 30 a partial download cannot resume, so its file is deleted.
            if (AppData.CurrentProtocolVersion < 30 && CurrentProtocol.CurrentSessionType == DataSessionType.Download)
            {
                RemoveFile(CurrentProtocol.FilePath);
            }
            FileCompletedEvent = null;
            CloseStream();
            _fileCreated = false;
            ReceiveSize = 0;
            CurrentProtocol.TimeStamp = 0;
        });
    }

    /// <summary>
    /// When uuid or chatId names the transfer in progress, that transfer is reported Aborted,
    /// cancelled locally and the server is sent mode=cancel. Otherwise matching queued entries are
    /// only flagged Canceled, and NewTransaction drops them before choosing the next head.
    /// </summary>
    public void ManualCancelUploadDownload(string uuid , string chatId = "")
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            if ((!string.IsNullOrEmpty(uuid) && CurrentProtocol.AttUUID.Equals(uuid)) || (!string.IsNullOrEmpty(chatId) && CurrentProtocol.ChatId.Equals(chatId)))
            {
                UploadDownloadEvent(CurrentProtocol.FilePath, CurrentProtocol.AttUUID, FileStateType.Aborted, "", true, false, CurrentProtocol.AutoDownload, DataSessionType.None, CurrentProtocol.FileName, CurrentProtocol.ChatId);
                CancelTransaction();
                SendMessageCanceled();
            }
            else
            {
                if (!string.IsNullOrEmpty(uuid) && AttachmentsStack.ContainsKey(uuid))
                {
                    AttachmentsStack[uuid].Canceled = true;
                }
                if (!string.IsNullOrEmpty(chatId))
                {
                    foreach (var attach in AttachmentsStack)
                    {
                        // Only a property of the stored object changes, so the dictionary is not
                        // modified while it is enumerated.
                        if (attach.Value.ChatId.Equals(chatId))
                        {
                            AttachmentsStack[attach.Key].Canceled = true;
                        }
                    }
                }
            }
        });
    }

    /// <summary>
    /// Picks where a new key goes in SortedTransaction. Registration goes to the front, attachments
    /// go to position AttachmentsStack.Count, and other types go after the leading run of
    /// registration, query and watch entries. Example: [register, q1, uuidA] plus a query gives
    /// index 2, so the list becomes [register, q1, q2, uuidA].
    /// </summary>
    private int FindIndexAttach(FileAttachmentType type)
    {
        int index = 0;
        switch (type)
        {
            case FileAttachmentType.registration:
                return 0;
            case FileAttachmentType.attachment:

                return AttachmentsStack.Count; 
            default:
                break;
        }

        for (var i = 0; i < SortedTransaction.Count; i++)
        {
            string j = SortedTransaction[i];
            var item = AttachmentsStack[j];
            var currType = item.CurrentAttType;
            if (currType == FileAttachmentType.registration || currType == FileAttachmentType.query 
                || currType == FileAttachmentType.watchAlarm
                || currType == FileAttachmentType.watchLicens
                || currType == FileAttachmentType.watchSyst
                || currType == FileAttachmentType.watchStat)
            {
                index++;
            }
            else
            {
                break;
            }
        }
        return index;
    }

    /// <summary>
    /// Removes queued auto-download attachments of one chat. The default "" matches only entries
    /// whose ChatId is "". Each removed entry's message goes back to NeedDownload and an Aborted
    /// event is raised. The transfer in progress is not touched.
    /// </summary>
    public void StopAutoDownload(string chatId = "")
    {
        TryCatchMethod.ActionTryCatch(() =>
        {

            var removeList = new List<string>();
            foreach (var item in AttachmentsStack)
            {
                if(item.Value.ChatId == chatId && item.Value.AutoDownload)
                {
                    removeList.Add(item.Key);
                }
            }
            // Keys are collected first because removing entries while enumerating AttachmentsStack
            // would throw.
            foreach (var key in removeList)
            {
                var attach = AttachmentsStack[key];
                UpdateMessage(chatId, attach.CurrentFile.AttachUUID, FileStateType.NeedDownload, "");
                UploadDownloadEvent(attach.CurrentFile.PathFile, attach.CurrentFile.AttachUUID, FileStateType.Aborted, "", false, false, true, DataSessionType.None, attach.CurrentFile.FileName, chatId);

                SortedTransaction.Remove(key);
                AttachmentsStack.Remove(key);
            }
            CompletedQueryList.Clear();
        });
    }

    /// <summary>
    /// Enqueues work and tries to start it at once. Control requests are deduplicated by a fixed
    /// key (queries by their text), so asking twice for a queued one has no effect. Attachments
    /// already queued are replaced in place and keep their position.
    /// </summary>
    public void AddData(DataSessionType dataType, string chatId = "", List<OpenFileResultType> attachments = null, FileAttachmentType fileAttachmentType = FileAttachmentType.attachment, string query = "", bool simple = false)
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            // Makes sure the reply hooks are bound before anything can be sent.
            Init();
            if (attachments == null)
            {
                attachments = new List<OpenFileResultType>();
            }
            // The index is computed before any duplicate check and is only used when a key is
            // actually inserted.
            int index = FindIndexAttach(fileAttachmentType);
            switch (fileAttachmentType)
            {
                case FileAttachmentType.registration:
                    // "register" is the same key that AddDataContact checks before queueing
                    // registration.
                    if (!AttachmentsStack.ContainsKey("register"))
                    {
                        AttachmentsStack.Add("register", new AttachMessage { DataType = dataType, ChatId = chatId, CurrentFile = null, CurrentAttType = fileAttachmentType });
                        SortedTransaction.Insert(index, "register");
                    }
                    break;
                case FileAttachmentType.query:
                    if (!AttachmentsStack.ContainsKey(query))
                    {
                        AttachmentsStack.Add(query, new AttachMessage { DataType = dataType, ChatId = chatId, CurrentFile = null, CurrentAttType = fileAttachmentType, Query = query, Simple = simple });
                        SortedTransaction.Insert(index, query);
                    }
                    break;
                case FileAttachmentType.watchStat:
                    if (!AttachmentsStack.ContainsKey("watchStat"))
                    {
                        AttachmentsStack.Add("watchStat", new AttachMessage { DataType = dataType, ChatId = chatId, CurrentFile = null, CurrentAttType = fileAttachmentType });
                        SortedTransaction.Insert(index, "watchStat");
                    }
                    break;
                case FileAttachmentType.watchLicens:
                    // The watch types use the keys "watchStat", "license", "watchSystems" and
                    // "watchDeviceAlarms"; three of these match the query strings that
                    // NewTransaction sends for them.
                    if (!AttachmentsStack.ContainsKey("license"))
                    {
                        AttachmentsStack.Add("license", new AttachMessage { DataType = dataType, ChatId = chatId, CurrentFile = null, CurrentAttType = fileAttachmentType });
                        SortedTransaction.Insert(index, "license");
                    }
                    break;
                case FileAttachmentType.watchSyst:
                    if (!AttachmentsStack.ContainsKey("watchSystems"))
                    {
                        AttachmentsStack.Add("watchSystems", new AttachMessage { DataType = dataType, ChatId = chatId, CurrentFile = null, CurrentAttType = fileAttachmentType });
                        SortedTransaction.Insert(index, "watchSystems");
                    }
                    break;
                case FileAttachmentType.watchAlarm:
                    if (!AttachmentsStack.ContainsKey("watchDeviceAlarms"))
                    {
                        AttachmentsStack.Add("watchDeviceAlarms", new AttachMessage { DataType = dataType, ChatId = chatId, CurrentFile = null, CurrentAttType = fileAttachmentType });
                        SortedTransaction.Insert(index, "watchDeviceAlarms");
                    }
                    break;
                case FileAttachmentType.attachment:
                    foreach (var item in attachments)
                    {
                        var attach = new AttachMessage { DataType = dataType, ChatId = chatId, CurrentFile = item, CurrentAttType = fileAttachmentType, Preview = item.Preview, AutoDownload = item.AutoDownload };
                        if (AttachmentsStack.ContainsKey(item.AttachUUID))
                        {
                            // The attachment that CurrentProtocol is transferring is skipped, so
                            // its queued entry stays as it is and no Waiting event is raised for
                            // it.
                            if (CurrentProtocol.AttUUID == item.AttachUUID)
                            {
                                continue;
                            }
                            AttachmentsStack[item.AttachUUID] = attach;
                        }
                        else
                        {
                            AttachmentsStack.Add(item.AttachUUID, attach);
                            SortedTransaction.Insert(index, item.AttachUUID);
                        }
                        // Every new or replaced attachment is announced as Waiting.
                        UploadDownloadEvent(item.PathFile, item.AttachUUID, FileStateType.Waiting, "", false, false, item.AutoDownload, dataType, item.FileName, chatId);
                    }
                    break;
            }

           

            

            // Starts the head of the queue if nothing blocks it; otherwise the retry timer or a
            // later handler does.
            NewTransaction();
        });
    }

    /// <summary>
    /// Aborts the current request and puts it back in the queue. The current query or attachment is
    /// captured first, the session is torn down, a 2-second retry is armed, and then a query is
    /// queued again or the attachment is queued again through AddData.
    /// </summary>
    public void StopCurrent()
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            if (AppData.CurrentProtocolVersion < 30 && CurrentProtocol.CurrentSessionType == DataSessionType.Download)
            {
                RemoveFile(CurrentProtocol.FilePath);
            }
            // Stepping the SSRC makes AddDataPacket reject packets that are still arriving for the
            // abandoned request.
            SSRC_ID = GetRandomSSRC;
            CloseStream();
            var _attUUID = CurrentProtocol.AttUUID;
            var _chatId = CurrentProtocol.ChatId;
            var _query = CurrentProtocol.Query;
            var _currentAttType = CurrentProtocol.CurrentAttType;
            var _simple = CurrentProtocol.Simple;
            // The snapshot keeps size, path, preview and auto-download flags, so the requeued
            // attachment is sent with the same parameters.
            var _openFileResult = new OpenFileResultType { Size = CurrentProtocol.FileLenght, PathFile = CurrentProtocol.FilePath, AttachUUID = CurrentProtocol.AttUUID, Preview = CurrentProtocol.Preview, AutoDownload = CurrentProtocol.AutoDownload };
            var _currentSessionType = CurrentProtocol.CurrentSessionType;
            _canceled = true;
            _aborted = false;
            StopTimer();
            StopTimerConnection();
            StopTimerFinishAnswer();
            StopTimerOpenAnswer();
            CurrentProtocol.ChatId = "";
            CurrentProtocol.AttUUID = "";
            CurrentProtocol.FilePath = string.Empty;
            ClearData();
            // Queued attachments are shown as Waiting again, since their session is being torn
            // down.
            StopAllMessages(FileStateType.Waiting);
            CloseConnection();
            UnregisterService();
            Inited = false;
            CurrentProtocol.SessionState = SessionState.Closed;
            // Armed after UnregisterService, whose StopThread would otherwise cancel it.
            WaiteConnection();
            if (_currentAttType == FileAttachmentType.query)
            {
                // An empty SessionId makes SendMessageDownload fall back to NewTransaction instead
                // of sending on the dead session.
                CurrentProtocol.SessionId = string.Empty;
                AddRepeatQuery(_chatId, _query, _simple);
                NewTransaction();
            }
            else if (!string.IsNullOrEmpty(_attUUID) && (_currentAttType == FileAttachmentType.attachment))
            {
                UpdateMessage(_chatId, _attUUID, FileStateType.Waiting, "", "" ,true);
                AddData(_currentSessionType, _chatId, new List<OpenFileResultType> { _openFileResult }, FileAttachmentType.attachment, "", false);
                UploadUpdate?.Invoke(_chatId, _attUUID);
                EventManager.UploadUpdateNotification?.Invoke(_attUUID);
            }
        });
    }

    /// <summary>
    /// Starts the next transfer if anything is queued, for example after the caller sees the
    /// network come back.
    /// </summary>
    public void UpdateConnection()
    {
        if (AttachmentsStack.Count > 0)
        {
            NewTransaction();
        }
    }

    /// <summary>
    /// Applies a state to queued attachments only; entries without a file, such as queries and
    /// registration, are skipped. The transfer in progress is not in AttachmentsStack, because
    /// NewTransaction removes an entry once its request is sent.
    /// </summary>
    protected void StopAllMessages(FileStateType state)
    {
        if (AttachmentsStack == null || AttachmentsStack.Count == 0)
        {
            return;
        }
        foreach (var value in AttachmentsStack.Values)
        {
            if (value.CurrentAttType == FileAttachmentType.attachment)
            {
                OpenFileResultType file = value.CurrentFile;
                if (file != null)
                {
                    UploadDownloadEvent(file.PathFile, file.AttachUUID, state, "", true, false, value.AutoDownload, DataSessionType.None, file.FileName, "");
                    UpdateMessage(value.ChatId, file.AttachUUID, state, "");
                }
            }

        }
    }

    /// <summary>
    /// Full shutdown: unlike StopCurrent nothing is requeued. The queue is emptied, queued and
    /// current attachments become Aborted, hooks are unbound (including ReconnectToServer), and
    /// CompletedQueryList is reset.
    /// </summary>
    public void CloseAll()
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            _canceled = true;
            _aborted = false;
            StopTimer();
            StopTimerConnection();
            StopTimerFinishAnswer();
            StopTimerOpenAnswer();
            UpdateMessage(CurrentProtocol.ChatId, CurrentProtocol.AttUUID, FileStateType.Aborted, "");
            CurrentProtocol.ChatId = "";
            CurrentProtocol.AttUUID = "";
            ClearData();
            StopAllMessages(FileStateType.Aborted);
            SortedTransaction.Clear();
            AttachmentsStack.Clear();
            ConsoleString("CloseAll!!!!!!!!!!!");
            AddLog($"Data session: CloseConnection (Close All Connection)", LogsState.Diagnostic);
            CloseConnection();
            UnregisterService();
            Inited = false;
            ReconnectToServerAction = null;
            CompletedQueryList.Clear();
        });
    }

    protected void AddLog(string message, LogsState state)
    {
        EventManager.AddLog?.Invoke(message, state);
    }

    /// <summary>
    /// Starts the transport chosen by OpenedSession from the session path; ProtocolDataType.UPD
    /// maps to StartUdpClient.
    /// </summary>
    protected void StartClient(ProtocolDataType dataType)
    {
        TryCatchMethod.ActionTryCatch(() =>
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
                default:
                    break;
            }
        });
    }

    /// <summary>
    /// Base version only cancels the pending retry timer.
    /// </summary>
    public virtual void StopThread()
    {
        StopWaiteConnection();
    }

    /// <summary>
    /// The virtual members from here to FileStreamState do nothing or return defaults in this
    /// class. Without overrides CreateFile is false, so attachment downloads report
    /// FailureCreateFile; FileExist is false, so every upload is aborted; and OnMainThread discards
    /// the timer callbacks.
    /// </summary>
    protected virtual void Reconnect()
    {
    }

    protected virtual void ReceiveDataSession(ProtocolDataType dataType)
    {
    }

    protected virtual void ConsoleString(string s)
    {

    }

    /// <summary>
    /// Base version forwards only the path and the state; the other arguments are for overrides.
    /// </summary>
    protected virtual void UploadDownloadEvent(string filePath, string uuid, FileStateType state, string reason, bool music, bool registration = false, bool autoDownload = false, DataSessionType dataSessionType = DataSessionType.None, string fileName = "", string chatId = "")
    {
        EventManager.UploadDownloadEvent?.Invoke(filePath, state);
    }

    /// <summary>
    /// Overrides send the message and return its id; a negative value means it was not sent, which
    /// SendMessage passes on to its callers.
    /// </summary>
    protected virtual long SendMessageOutDialog(string message, ref string extentionVal)
    {
        return -1;
    }

    protected virtual void CloseClient(ProtocolDataType dataType)
    {

    }

    protected virtual void CloseStream()
    {

    }

    protected virtual void StartTcpClient()
    {

    }

    protected virtual void StartUdpClient()
    {

    }

    public virtual void RemoveFile(string fileFullPath)
    {

    }

    protected virtual bool CreateFile(string fileFullPath)
    {
        return false;
    }

    protected virtual string GetFilePath(string filePath, bool time, bool addNew)
    {
        return filePath;
    }

    protected virtual void OnMainThread(Action action)
    {
    }

    /// <summary>
    /// True while a download file stream is still open; NewTransaction waits while it is.
    /// </summary>
    protected virtual bool FileStreamState
    {
        get
        {
            return false;
        }
    }

    /// <summary>
    /// Key into TimeSp for the current request. A full attachment download uses its UUID, so it can
    /// resume later. Previews and all other types use the type name, such as "attachment" or
    /// "registration", which ClearData removes.
    /// </summary>
    protected string GetAttachFileId
    {
        get
        {
            if (CurrentProtocol.CurrentAttType == FileAttachmentType.attachment &&  CurrentProtocol.AttUUID != string.Empty && !CurrentProtocol.Preview)
            {
                return CurrentProtocol.AttUUID;
            }
            return CurrentProtocol.CurrentAttType.ToString();
        }
    }

    /// <summary>
    /// Base version records the packet's offset and length in the TimeSp entry without writing to
    /// disk. A repeated offset returns false and is not added to ReceiveSize, so duplicates do not
    /// inflate the byte count.
    /// </summary>
    protected virtual bool FileStreamWrite(long position, byte[] buffer, string fileId)
    {
        if (!TimeSp.ContainsKey(fileId))
        {
            TimeSp.Add(fileId, new DataSessionPacket { PathFile = CurrentProtocol.FilePath });
        }
        if (TimeSp[fileId].ContainsTs(position))
        {
            return false;
        }
        TimeSp[fileId].AddPacket(position, buffer.Length);
        ReceiveSize += buffer.Length;
        return true;
    }

    /// <summary>
    /// Each hook property works the same way: set-only, it unsubscribes the delegate it stored
    /// earlier, subscribes the new one if it is not null, and stores it. Setting null just
    /// unsubscribes, and setting the same handler twice leaves a single subscription.
    /// </summary>
    protected static Action ReconnectToServerAction
    {
        set
        {
            if (_reconnectToServerAction != null)
            {
                EventManager.ReconnectToServerAction -= _reconnectToServerAction;
            }
            if (value != null)
            {
                EventManager.ReconnectToServerAction += value;
            }
            _reconnectToServerAction = value;
        }
    }

    protected static Action<string, string> CanceledSessionAction
    {
        set
        {
            if (_canceledSession != null)
            {
                EventManager.CanceledSession -= _canceledSession;
            }
            if (value != null)
            {
                EventManager.CanceledSession += value;
            }
            _canceledSession = value;
        }
    }

    protected static Action<string> RepeatSessionAction
    {
        set
        {
            if (_repeatSessionAction != null)
            {
                EventManager.RepeatSession -= _repeatSessionAction;
            }
            if (value != null)
            {
                EventManager.RepeatSession += value;
            }
            _repeatSessionAction = value;
        }
    }

    /// <summary>
    /// NewTransaction binds this to DownloadFile for attachment and simple downloads; DownloadFile
    /// unbinds it once the server has accepted the request.
    /// </summary>
    protected static Action<string, string, long, string, int> DownloadSession
    {
        set
        {
            if (_downloadSession != null)
            {
                EventManager.DownloadSession -= _downloadSession;
            }
            if (value != null)
            {
                EventManager.DownloadSession += value;
            }
            _downloadSession = value;
        }
    }

    /// <summary>
    /// Bound to FinishSession for the whole session; it receives lost ranges, size and CRC for both
    /// uploads and downloads.
    /// </summary>
    protected static Action<string, List<LostDataType>, long, uint> FinishSessionAction
    {
        set
        {
            if (_finishSessionAction != null)
            {
                EventManager.FinishSession -= _finishSessionAction;
            }
            if (value != null)
            {
                EventManager.FinishSession += value;
            }
            _finishSessionAction = value;
        }
    }

    protected static Action<string, byte[]> CloseSessionAction
    {
        set
        {
            if (_closeSessionAction != null)
            {
                EventManager.CloseSession -= _closeSessionAction;
            }
            if (value != null)
            {
                EventManager.CloseSession += value;
            }
            _closeSessionAction = value;
        }
    }

    protected static Action<string> MessageTryingAction
    {
        set
        {
            if (_messageTryingAction != null)
            {
                EventManager.MessageTrying -= _messageTryingAction;
            }
            if (value != null)
            {
                EventManager.MessageTrying += value;
            }
            _messageTryingAction = value;
        }
    }

    protected static Action<string, string, string, string, int> OpendSessionAction
    {
        set
        {
            if (_opendSessionAction != null)
            {
                EventManager.OpendSession -= _opendSessionAction;
            }
            if (value != null)
            {
                EventManager.OpendSession += value;
            }
            _opendSessionAction = value;
        }
    }

    protected static Action ReachabilityChangedAction
    {
        set
        {
            if (_reachabilityChangedAction != null)
            {
                EventManager.ReachabilityChanged -= _reachabilityChangedAction;
            }
            if (value != null)
            {
                EventManager.ReachabilityChanged += value;
            }
            _reachabilityChangedAction = value;
        }
    }

    protected static Action ConnectionRestoredAction
    {
        set
        {
            if (_connectionRestored != null)
            {
                EventManager.ConnectionRestored -= _connectionRestored;
            }
            if (value != null)
            {
                EventManager.ConnectionRestored += value;
            }
            _connectionRestored = value;
        }
    }

    protected static Action ConnectionProblemAction
    {
        set
        {
            if (_connectionProblemAction != null)
            {
                EventManager.ConnectionProblem -= _connectionProblemAction;
            }
            if (value != null)
            {
                EventManager.ConnectionProblem += value;
            }
            _connectionProblemAction = value;
        }
    }

    protected static Action ReconnectEvent
    {
        set
        {
            if (_reconnectEvent != null)
            {
                EventManager.ReconnectEvent -= _reconnectEvent;
            }
            if (value != null)
            {
                EventManager.ReconnectEvent += value;
            }
            _reconnectEvent = value;
        }
    }

    /// <summary>
    /// Bound to SendFileUpload just before an upload request and unbound once the upload finish is
    /// sent.
    /// </summary>
    protected static Action<string, List<LostDataType>> UploadSession
    {
        set
        {
            if (_uploadSession != null)
            {
                EventManager.UploadSession -= _uploadSession;
            }
            if (value != null)
            {
                EventManager.UploadSession += value;
            }
            _uploadSession = value;
        }
    }

    /// <summary>
    /// Arms a single 2-second retry of NewTransaction; a period of -1 means it does not repeat.
    /// Re-arming replaces a pending retry, so a burst of calls leads to a single retry 2 seconds
    /// after the last one.
    /// </summary>
    protected void WaiteConnection()
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            StopWaiteConnection();
            _waiteConnection = new System.Threading.Timer(TimerConnectionCall, null, 2000, -1);
        });
    }

    protected void StopWaiteConnection()
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            _waiteConnection?.Change(-1, -1);
            _waiteConnection?.Dispose();
        });
        // Cleared outside the try block, so the field is reset even if Change or Dispose throws.
        _waiteConnection = null;
    }

    /// <summary>
    /// Timer callbacks run on a thread-pool thread, so the work is passed to OnMainThread.
    /// </summary>
    void TimerConnectionCall(object obj)
    {
        OnMainThread(() =>
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                NewTransaction();
            });
        }
       );
    }

    /// <summary>
    /// Fires 10 seconds after the last reset. Uploads are not watched. A download that received no
    /// packet in that window is restarted through StopCurrent, and one that did receive packets
    /// gets a new 10-second window.
    /// </summary>
    protected void TimerConnectionElapsed()
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            if (CurrentProtocol.CurrentSessionType == DataSessionType.Upload)
            {
                StopTimerConnection();
                return;
            }
            if (!SessionLive)
            {
                StopTimerConnection();
                OnMainThread(StopCurrent);
            }
            else
            {
                OnMainThread(ResetTimerConnection);
            }
        });
    }

    protected void StopTimerConnection()
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            _timerConnection?.Change(-1, -1);
            _timerConnection?.Dispose();
        });
        _timerConnection = null;
    }

    protected void ResetTimerConnection()
    {
        // Cleared before the timer is armed so that only packets arriving after this call count as
        // signs of life.
        SessionLive = false;
        TryCatchMethod.ActionTryCatch(() =>
        {
            StopTimerConnection();
            _timerConnection = new System.Threading.Timer(TimerConnectionCal, null, 10000, -1);
        });
    }

    void TimerConnectionCal(object obj)
    {
        TimerConnectionElapsed();
    }

    protected void StopTimerFinishAnswer()
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            _timerWaiteFinishAnswer?.Change(-1, -1);
            _timerWaiteFinishAnswer?.Dispose();
            _timerWaiteFinishAnswer = null;
        });
    }

    protected virtual void StopTimer()
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            _timerUpdate?.Change(-1, -1);
            _timerUpdate?.Dispose();
        });
        _timerUpdate = null;
    }

    /// <summary>
    /// A due time of 0 and a period of 1000 ms publish progress at once and then every second.
    /// </summary>
    protected virtual void StartTimer()
    {
        StopTimer();
        _timerUpdate = new System.Threading.Timer(TimerUpdateCallBack, null, 0, 1000);
    }

    void TimerUpdateCallBack(object obj)
    {
        OnMainThread(() =>
        {

            TryCatchMethod.ActionTryCatch(() =>
            {
                UploadUpdate?.Invoke(CurrentProtocol.ChatId, CurrentProtocol.AttUUID);
                EventManager.UploadUpdateNotification?.Invoke(CurrentProtocol.AttUUID);
            });

        }
             );
    }

    /// <summary>
    /// The size is boxed as the timer state; FinishAnswerCallBack unboxes it as long, so the value
    /// passed in must stay a long.
    /// </summary>
    protected void StartWaiteFinishAnswer(int duration, long size)
    {
        StopTimerFinishAnswer();
        _timerWaiteFinishAnswer = new System.Threading.Timer(FinishAnswerCallBack, (object)size, duration, -1);
    }

    void FinishAnswerCallBack(object obj)
    {
        long size = (long)obj;
        FinishAnswerElapsed(size);
    }

    protected void StartWaiteOpenAnswer(int duration)
    {
        StopTimerOpenAnswer();
        _timerOpenAnswer = new System.Threading.Timer(OpenAnswerCallBack, null, duration, -1);
    }

    protected void StopTimerOpenAnswer()
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            _timerOpenAnswer?.Change(-1, -1);
            _timerOpenAnswer?.Dispose();
            _timerOpenAnswer = null;
        });
    }

    /// <summary>
    /// No answer to the open request within the timeout: the current work is requeued and the
    /// session reset.
    /// </summary>
    void OpenAnswerCallBack(object obj)
    {
        OnMainThread(StopCurrent);
    }

    /// <summary>
    /// Builds the crypto line of a request; a key "K1" gives "crypto=AES_CM_128_HMAC_SHA1_80
    /// inline:K1".
    /// </summary>
    protected string GetEncKey(string keyStr)
    {
        var modif = "AES_CM_128_HMAC_SHA1_80";
        return $"crypto={modif} inline:" + keyStr;
    }

    /// <summary>
    /// Open request. With TLS a new key is taken from GetKey on each read and saved as
    /// UploadInline. From protocol 10, non-attachment sessions add options; for a query at protocol
    /// 28 with compression and no TLS the result is
    /// "extention=dataSession\r\nmode=open\r\noptions=compression,autoShortData\r".
    /// </summary>
    protected string MessageOpen
    {
        get
        {
            var encStr = "extention=dataSession\r\n" + "mode=open\r\n";
            if (RedundancyConnection.TLSState)
            {
                CurrentProtocol.UploadInline = GetKey;
                encStr += GetEncKey(CurrentProtocol.UploadInline) + "\r\n";
            }
            if (CurrentProtocol.CurrentAttType != FileAttachmentType.attachment && AppData.CurrentProtocolVersion >= 10)
            {
                encStr += "options=";
                if (CurrentProtocol.Compression)
                {
                    encStr += "compression";
                }
                if (AppData.CurrentProtocolVersion >= 28)
                {
                    if (CurrentProtocol.Compression)
                    {
                        encStr += ",";
                    }
                    encStr += "autoShortData";
                }
                encStr += "\r";
            }

            return encStr;
        }
    }

    /// <summary>
    /// Upload request. A key is generated only when none is stored yet, so it reuses the key saved
    /// by MessageOpen. Example: session "7", file "u1", length 1000, SSRC 5 gives
    /// "...mode=upload\r\nsessionId=7\r\nfileType=attachment\r\nfileId=u1\r\nlength=1000\r\nssrc=5\r".
    /// </summary>
    protected string MessageUpload
    {
        get
        {
            var encStr = string.Empty;
                if (RedundancyConnection.TLSState && CurrentProtocol.Simple)
                {
                    if(string.IsNullOrEmpty(CurrentProtocol.UploadInline))
                    {
                        CurrentProtocol.UploadInline = GetKey;
                    }
                    encStr = GetEncKey(CurrentProtocol.UploadInline) + "\r\n";
                }
            return "extention=dataSession\r\n" + "mode=upload\r\n" + encStr + "sessionId=" + CurrentProtocol.SessionId + "\r\nfileType=attachment\r\nfileId=" + CurrentProtocol.AttUUID + "\r\nlength=" + CurrentProtocol.FileLenght.ToString()
                    + "\r\nssrc=" + SSRC_ID.ToString() + "\r";
        }
    }

    /// <summary>
    /// Repeat request listing missing ranges as "lostData=offset:length", with "*" for length 0,
    /// meaning from that offset to the end. Ranges are added until the text would exceed 800
    /// characters. Example: (0,500) and (1500,0) add "lostData=0:500\r\nlostData=1500:*\r\n".
    /// </summary>
    protected string MessageAnswerFinish(List<LostDataType> lostData)
    {
        var Finish = "extention=dataSession\r\n" +
                                "mode=repeat\r\n"
                                + "sessionId=" + CurrentProtocol.SessionId + "\r\n";
        long count = 0;
        foreach (var item in lostData)
        {
            var value = "lostData=" + item.Timestamp.ToString() + ":";
            value += item.Length != 0 ? item.Length.ToString() + "\r\n" : "*\r\n";
            count += item.Length;

            if (Finish.Length + value.Length > 800)
            {
                break;
            }

            Finish += value;
        }

        AddLog("Data session: Send (mode=repeat)  lostData=" + count.ToString(), LogsState.Diagnostic);
        return Finish;
    }

    /// <summary>
    /// Upload finish with the total length; from protocol 28 it also carries the CRC kept in
    /// CurrentProtocol.CRC.
    /// </summary>
    protected string MessageUploadFinish
    {
        get
        {
            string Finish = "";

            Finish = "extention=dataSession\r\n" +
                                    "mode=finish\r\n"
                                     + "sessionId=" + CurrentProtocol.SessionId + "\r\n"
                                     + "length=" + CurrentProtocol.FileLenght.ToString() + "\r\n";
            if (AppData.CurrentProtocolVersion >= 28)
            {
                Finish += "crc=" + CurrentProtocol.CRC.ToString() + "\r\n";
            }

            return Finish;
        }
    }

    protected string MessageCanceled
    {
        get
        {
            return "extention=dataSession\r\n" + "mode=cancel\r\n" + "sessionId=" + CurrentProtocol.SessionId + "\r\n";
        }
    }

    protected virtual string GetKey
    {
        get
        {
            return string.Empty;
        }
    }

    /// <summary>
    /// Download request. The lines go in the order type, crypto, sessionId, fileId, query/options,
    /// ssrc. From protocol 28, simple requests leave out sessionId, since that request is itself
    /// the open. Example: registration, session 9, SSRC 3, protocol 28 gives
    /// "...mode=download\r\nfileType=registration\r\nsessionId=9\r\noptions=compression,autoShortData\r\nssrc=3\r".
    /// </summary>
    protected string MessageDownload(DataSessionFileType fileTypeStr, string fileID, string query)
    {
        var fileStr = string.Empty;
        if (!string.IsNullOrEmpty(fileID))
        {
            fileStr = "fileId=" + fileID + "\r\n";
        }
        var queryStr = string.Empty;
        if (!string.IsNullOrEmpty(query))
        {
            queryStr = "query=" + query + "\r\n";
        }
        string type = string.Empty;
        string encStr = string.Empty;
        switch (fileTypeStr)
        {
            case DataSessionFileType.Attach:
                type = "fileType=attachment\r\n";
                break;
            case DataSessionFileType.Query:
                type = "fileType=query\r\n";
                break;
            case DataSessionFileType.Registration:
                type = "fileType=registration\r\n";
                break;
            case DataSessionFileType.Thumbnail:
                type = "fileType=thumbnail\r\n";
                break;
            case DataSessionFileType.WatchLicense:
                type = "fileType=license\r\n";
                break;
            default:
                break;
        }
        var sessionIdStr = "sessionId=" + CurrentProtocol.SessionId + "\r\n";
        // Options depend on the type. From 28, attachments and thumbnails ask for autoShortData
        // and queries and registration ask for compression,autoShortData; before 28 only queries
        // and registration ask for compression. Licenses get no options line.
        if (AppData.CurrentProtocolVersion >= 28)
        {
            if (SimpleDownload)
            {
                sessionIdStr = string.Empty;
            }
            switch (fileTypeStr)
            {
                case DataSessionFileType.Attach:
                    queryStr += "options=autoShortData\r\n";
                    break;
                case DataSessionFileType.Query:
                    queryStr += "options=compression,autoShortData\r\n";
                    break;
                case DataSessionFileType.Registration:
                    queryStr += "options=compression,autoShortData\r\n";
                    break;
                case DataSessionFileType.Thumbnail:
                    queryStr += "options=autoShortData\r\n";
                    break;
                default:
                    break;
            }
        }
        else
        {
            switch (fileTypeStr)
            {
                case DataSessionFileType.Attach:
                    break;
                case DataSessionFileType.Query:
                    queryStr += "options=compression\r\n";
                    break;
                case DataSessionFileType.Registration:
                    queryStr += "options=compression\r\n";
                    break;
                case DataSessionFileType.Thumbnail:
                    break;
                default:
                    break;
            }
        }
        var lostStr = string.Empty;
        if (RedundancyConnection.TLSState && CurrentProtocol.Simple)
        {
                if (string.IsNullOrEmpty(CurrentProtocol.UploadInline))
                {
                    CurrentProtocol.UploadInline = GetKey;
                }
                encStr = GetEncKey(CurrentProtocol.UploadInline) + "\r\n";
        }

        string vs = "extention=dataSession\r\n";
        vs += "mode=download\r\n";
        vs += type;
        vs += encStr;
        vs += sessionIdStr;
        vs += fileStr;
        vs += lostStr;
        vs += queryStr;
        vs += "ssrc=" + SSRC_ID.ToString() + "\r";

        // Resume: if this attachment already has a TimeSp entry, ReceiveSize is restored from it.
        // LostData with size -2 then lists the gaps plus an open-ended tail at the end.
        if (fileTypeStr == DataSessionFileType.Attach)
        {
            if (TimeSp.ContainsKey(fileID))
            {
                ReceiveSize = TimeSp[fileID].GetReceiveSize;

                var lostData = LostData(-2, fileID);
                if (lostData != null && lostData.Count > 0)
                {
                    int l = lostData.Count - 1;
                    // The open-ended tail is written first so that it is always sent; the inner
                    // gaps follow until the 800-character cap.
                    if (lostData[l].Length == 0)
                    {
                        var lString = "lostData=" + lostData[l].Timestamp.ToString() + ":" + "*";
                        vs += lString + "\r\n";
                        lostData.RemoveAt(l);
                    }

                    foreach (var item in lostData)
                    {
                        var value = "lostData=" + item.Timestamp.ToString() + ":";
                        value += item.Length != 0 ? item.Length.ToString() + "\r\n" : "*\r\n";

                        if (vs.Length + value.Length > 800)
                        {
                            break;
                        }

                        vs += value;
                    }
                }
            }
        }

        return vs;
    }

    protected string MessageClose(string sessionId)
    {
        return "extention=dataSession\r\n" + "mode=close\r\n" + "sessionId=" + sessionId + "\r\n";
    }

    /// <summary>
    /// Page size for GetMessages: 10 in debug mode, otherwise 100.
    /// </summary>
    public static int CountGetMessage
    {
        get
        {
            if (AppData.DebugMode)
            {
                return 10;
            }
            return 100;
        }
    }

    public static int SendEchoCount
    {
        get
        {
            return 40;
        }
    }

    /// <summary>
    /// Base version only computes how much of the file the server already holds. Ranges of length 0
    /// run from their offset to the end. Example: length 10000, lost (2000,500) and (8000,0) gives
    /// size 500 + 2000 = 2500, so TimeStamp becomes 7500.
    /// </summary>
    protected virtual async void SendFileLosdData(string sessionId, LostDataType[] lostDatas)
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            long size = 0;
            for (int i = 0; i < lostDatas.Length; i++)
            {
                if (lostDatas[i].Length == 0)
                {
                    size += CurrentProtocol.FileLenght - lostDatas[i].Timestamp;
                }
                else
                {
                    size += lostDatas[i].Length;
                }
            }
            CurrentProtocol.TimeStamp = CurrentProtocol.FileLenght - size;
        });
    }

    /// <summary>
    /// Base returns the packet unchanged; AddDataPacket treats a null or empty result from an
    /// override as a packet to drop.
    /// </summary>
    public virtual byte[] GetDataPacket(byte[] buferData, int typeEncr, string inline)
    {
        return buferData;
    }

    public virtual byte[] GetUploadDataPacket(byte[] sendPacket, string uploadInline)
    {
        return sendPacket;
    }

    /// <summary>
    /// Routes one payload. Non-attachment data is buffered in TimeSp by AddToBuffer. Attachment
    /// data goes to FileStreamWrite only when the file was created, is not blocked and its stream
    /// is open. A timeStamp of -1 allows null data, passes the earlier guards and returns before
    /// writing.
    /// </summary>
    public void WriteDataPacket(byte[] buferData, long timeStamp, string fileId = "")
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            if (timeStamp > -1)
            {
                if (buferData == null || buferData.Length == 0)
                {
                    return;
                }
            }

            // Checked first, so buffered types never need a file or stream.
            if (AddToBuffer(fileId, buferData, timeStamp))
            {
                return;
            }


            if (_fileBlock || !_fileCreated)
            {
                return;
            }

            if (!FileStreamState)
            {
                return;
            }

            if (timeStamp == -1)
            {
                return;
            }

            lock (write_lock)
            {
                FileStreamWrite(timeStamp, buferData, string.IsNullOrEmpty(fileId) ? GetAttachFileId : fileId);

            }

        });
    }

    /// <summary>
    /// Pulls the chatId value out of a query string. "textMessages?chatId=c1&amp;firstMessageId=0"
    /// gives "c1"; with no following "&amp;" the rest of the string is trimmed and returned;
    /// without "chatId=" the result is "".
    /// </summary>
    string FindChatId(string query)
    {
        string chatId = string.Empty;
        TryCatchMethod.ActionTryCatch(() =>
        {
            string idS = "chatId=";
            if (!query.Contains(idS))
            {
                return;
            }
            int indexId = query.IndexOf(idS);
            indexId += idS.Length;

            query = query.Substring(indexId, query.Length - indexId);
            indexId = query.IndexOf("&");

            if (indexId < 0)
            {
                chatId = query.Trim();
            }
            else
            {
                chatId = query.Substring(0, indexId);
            }
        });
        return chatId;
    }

    /// <summary>
    /// Decompresses if asked, then hands the bytes to the consumer for the type. A failed
    /// decompression is ignored and the raw bytes are used. Returns true when registration, query
    /// or watch data was handled; attachments and empty query answers return false.
    /// </summary>
    public bool ReadData(byte[] data, bool compression, FileAttachmentType type, string query)
    {
        bool result = false;
        try
        {
            if (compression)
            {
                data = ZipUtil.Decompress(data);
            }
        }
        catch
        {
        }
        string value = string.Empty;
        List<string> list = new List<string>();
        int count = 0;
        switch (type)
        {
            // An attachment delivered in one block is written at offset 0 and then goes through
            // the normal finish check with its own length as the expected size.
            case FileAttachmentType.attachment:
                WriteDataPacket(data, 0, CurrentProtocol.AttUUID);
                WriteDataPacket(null, -1);
                FinishAnswerDownload(true, data.Length);
                break;
            case FileAttachmentType.registration:
                AppData.SIPContact = true;
                value = Encoding.UTF8.GetString(data.ToArray(), 0, data.Length);
                list = ParseInfo.RegisterDataParse(value);
                // The first element returned by RegisterDataParse is dropped before the rest is
                // parsed.
                list.RemoveAt(0);
                AddLog("RegisterListParse start count=" + list.Count.ToString() + " compression=" + compression.ToString(), LogsState.Diagnostic);
                count = 0;
                foreach (var item in list)
                {
                    // Each entry is parsed in its own try block, so one bad entry does not stop
                    // the others; count then reports how many succeeded.
                    TryCatchMethod.ActionTryCatch(() =>
                    {
                        ParseInfo.RegisterListParse(item.Trim());
                        count++;
                    });
                }
                // Completion events and UI refresh are sent to the main thread.
                OnMainThread(() =>
                {
                    EventManager.RegisterDataCompleted?.Invoke();
                    ParseInfo.UpdateUsersInfo();
                    ParseInfo.ReadWaiteMessage();
                });
                AddLog("RegisterListParse completed count=" + count.ToString(), LogsState.Diagnostic);
                AddLog("Update UI", LogsState.Diagnostic);
                result = true;
                break;
            case FileAttachmentType.query:
                var activeTasks = false;
                TryCatchMethod.ActionTryCatch(() =>
                {
                    activeTasks = query.Equals("activeTasks", StringComparison.Ordinal);
                    if (activeTasks)
                    {
                        LoneWorker.StartOnServer = false;
                    }
                });
                value = Encoding.UTF8.GetString(data.ToArray(), 0, data.Length);
                var chatId = FindChatId(query);
                // An empty answer marks the chat as having no more messages in that range and
                // raises the range event without parsing.
                if (string.IsNullOrEmpty(value))
                {
                    var chatUser = AppData.GetChat(chatId);
                    if (!string.IsNullOrEmpty(chatId) && chatUser != null)
                    {
                        chatUser.Completed = true;
                        ParseInfo.SendEventMessageRange(query, chatId);
                    }
					if (activeTasks)
					{
						EventManager.CheckActiveTask?.Invoke();
					}
					return result;
                }
                list = ParseInfo.RegisterDataParse(value);
                list = ParseInfo.MessageStrParse(value);
                List<string> packet = new List<string>();
                ParseInfo.ClearMessageRange();
                // "order=desc" in the query, set by GetMessages when firstMessage is 0, tells
                // InputRequestQueue the order of the messages.
                bool desc = query.Contains("order=desc");
                // Items are grouped into packets; an item containing "\n" closes the current
                // packet, and any remainder is flushed after the loop.
                foreach (var item in list)
                {
                    packet.Add(item.ToString());
                    if (item.Contains("\n"))
                    {
                        ParseInfo.InputRequestQueue(packet, desc);
                        packet.Clear();
                    }
                }
                if (packet.Count > 0)
                {
                    ParseInfo.InputRequestQueue(packet, desc);
                    packet.Clear();
                }
                ParseInfo.SendEventMessageRange(query, chatId);
                AddLog("RegisterListParse query", LogsState.Diagnostic);
                result = true;
                if (activeTasks)
                {
                    EventManager.CheckActiveTask?.Invoke();
                }
                break;
            case FileAttachmentType.watchStat:
                int i = 0;
                // A leading UTF-8 byte order mark (EF BB BF) is skipped before decoding; the check
                // reads the first three bytes, so the body must have at least three.
                if (data[0] == 0xEF && data[1] == 0xBB && data[2] == 0xBF)
                {
                    i = 3;
                }
                value = Encoding.UTF8.GetString(data.ToArray(), i, data.Length - i);
                OnMainThread(() =>
                {
                    EventManager.OnWatchStatistics?.Invoke(value);
                });
                AddLog("RegisterListParse watchStat", LogsState.Diagnostic);
                result = true;
                break;
            case FileAttachmentType.watchSyst:
                i = 0;
                if (data[0] == 0xEF && data[1] == 0xBB && data[2] == 0xBF)
                {
                    i = 3;
                }
                value = Encoding.UTF8.GetString(data.ToArray(), i, data.Length - i);
                OnMainThread(() =>
                {
                    EventManager.OnWatchSystems?.Invoke(value);
                });
                AddLog("RegisterListParse watchSyst", LogsState.Diagnostic);
                result = true;
                break;
            case FileAttachmentType.watchAlarm:
                i = 0;
                if (data[0] == 0xEF && data[1] == 0xBB && data[2] == 0xBF)
                {
                    i = 3;
                }
                value = Encoding.UTF8.GetString(data.ToArray(), i, data.Length - i);
                OnMainThread(() =>
                {
                    EventManager.OnWatchAlarms?.Invoke(value);
                });
                AddLog("RegisterListParse watchAlarm", LogsState.Diagnostic);
                result = true;
                break;
            case FileAttachmentType.watchLicens:
                value = Encoding.UTF8.GetString(data.ToArray(), 0, data.Length);
                AddLog("RegisterListParse watchLicens", LogsState.Diagnostic);
                result = true;
                break;
            default:
                break;
        }
        return result;
    }

    /// <summary>
    /// Assembles the buffered packets of a non-attachment download and parses them on a thread-pool
    /// task. Each packet is written at its TimeStamp offset in a MemoryStream. ReadData runs only
    /// when the packet bytes add up to the expected size; for example 4 bytes at 0 and 4 at 4 give
    /// len 8, which matches size 8.
    /// </summary>
    protected async Task<bool> DataWriter(long size, string fileId)
    {
        TaskCompletionSource<bool> tcs = new TaskCompletionSource<bool>();
        await Task.Run(() =>
        {
            bool resp = false;
            try
            {
                // With no buffer entry the task returns early; the finally block still completes
                // tcs with false.
                if (!TimeSp.ContainsKey(fileId))
                {
                    return;
                }
                var tspData = TimeSp[fileId];
                var countBuffer = 0;
                if (TimeSp.ContainsKey(fileId))
                {
                    countBuffer = TimeSp[fileId].BufferData.Count;
                }
                ConsoleString("DataWriter BufferData.count=" + countBuffer.ToString());
                int len = 0;
                byte[] readBuffer = null;
                using (var bufferStream = new MemoryStream())
                {
                    foreach (var item in tspData.BufferData)
                    {
                        if (item.Packet.Length != 0)
                        {
                            var pos = item.TimeStamp;
                            bufferStream.Position = pos;
                            bufferStream.Write(item.Packet, 0, item.Packet.Length);
                            len += item.Packet.Length;
                        }
                    }

                    bufferStream.Seek(0, SeekOrigin.Begin);
                    readBuffer = new byte[bufferStream.Length];
                    int read = bufferStream.Read(readBuffer, 0, (int)size);
                    while (read < bufferStream.Length)
                    {
                        readBuffer[read++] = Convert.ToByte(bufferStream.ReadByte());
                    }
                }


                if (size == len)
                {
                    resp = ReadData(readBuffer, CurrentProtocol.Compression, CurrentProtocol.CurrentAttType, CurrentProtocol.Query);
                }
            }
            catch (Exception e)
            {
                var stack = e.StackTrace;
                var message = e.Message;
                var str = "message=" + message + "      StackTrace=" + stack;
                AddLog(str, LogsState.Error);
                resp = false;
               
            }
            finally
            {
                // Set in finally so the awaited result is available on every path, including
                // exceptions.
                tcs.SetResult(resp);
            }
        });
        return tcs.Task.Result;
    }

    /// <summary>
    /// Frames a packet for sending. TCP frames start with a length prefix built from the 16-bit
    /// binary form of header plus payload length (12 + 1000 gives 1012); UDP frames have no prefix.
    /// The payload is placed after the header and the prefix.
    /// </summary>
    protected byte[] CreateBytePacket(byte[] packetheader, byte[] packet)
    {
        byte[] packetSizeH = new byte[] { };
        byte[] sendPacket = new byte[] { };
        TryCatchMethod.ActionTryCatch(() =>
        {
            if (CurrentProtocol.DataType == ProtocolDataType.TCP)
            {
                packetSizeH = ConvertData.ToByteArray(ConvertData.IntToBinary(packet.Length + packetheader.Length, 16));
            }
            sendPacket = new byte[packetheader.Length + packet.Length + packetSizeH.Length];
            if (packetSizeH.Length != 0)
            {
                Array.Copy(packetSizeH, sendPacket, packetSizeH.Length);
            }
            Array.Copy(packetheader, 0, sendPacket, packetSizeH.Length, packetheader.Length);
            Array.Copy(packet, 0, sendPacket, packetheader.Length + packetSizeH.Length, packet.Length);
        });
        return sendPacket;
    }

    /// <summary>
    /// Echo packet: marker 1, payload type 127, sequence 1 and the current SSRC_ID. It is copied
    /// into a zeroed buffer of MTUSizes bytes.
    /// </summary>
    public static byte[] PacketEcho
    {
        get
        {
            var header = new RTPHeader();
            header.marker = 1;
            header.payloadType = 127;
            header.sequenceNum = 1;
            header.ssrcId = SSRC_ID;
            byte[] bufferEcho = new byte[MTUSizes];
            byte[] echo = CreatePacket(header, true);
            Array.Copy(echo, bufferEcho, echo.Length);
            return bufferEcho;
        }
    }

    /// <summary>
    /// Packs an RTP header most significant bit first: version 2 bits, padding 1, extension 1, CSRC
    /// count 4, marker 1, payload type 7, sequence 16, timestamp 32, SSRC 32. That is 96 bits, or
    /// 12 bytes, which AddDataPacket later strips. payloadUsed adds 32 zero bits.
    /// </summary>
    protected static byte[] CreatePacket(RTPHeader header, bool payloadUsed)
    {
        byte[] paket = new byte[] { };
        TryCatchMethod.ActionTryCatch(() =>
        {
            int[] vs = ConvertData.IntToBinary((int)header.version, 2);
            int[] xs = ConvertData.IntToBinary((int)header.extension, 1);
            int[] ms = ConvertData.IntToBinary((int)header.marker, 1);
            int[] pt = ConvertData.IntToBinary((int)header.payloadType, 7);
            int[] snb = ConvertData.IntToBinary((int)header.sequenceNum, 16);
            int[] trb = ConvertData.IntToBinary((int)header.timestamp, 32);
            int[] ssrcb = ConvertData.IntToBinary((int)header.ssrcId, 32);
            int[] ccb = ConvertData.IntToBinary((int)header.csrcCount, 4);
            int[] p = ConvertData.IntToBinary((int)header.padding, 1);
            int[] tss = ConvertData.IntToBinary(0, 32);
            List<int> inetBin = new List<int>();
            inetBin.AddRange(vs);
            inetBin.AddRange(p);
            inetBin.AddRange(xs);
            inetBin.AddRange(ccb);
            inetBin.AddRange(ms);
            inetBin.AddRange(pt);
            inetBin.AddRange(snb);
            inetBin.AddRange(trb);
            inetBin.AddRange(ssrcb);
            if (payloadUsed)
            {
                inetBin.AddRange(tss);
            }
            paket = ConvertData.ToByteArray(inetBin.ToArray());
        });
        return paket;
    }

    /// <summary>
    /// Returns true when the packet was taken into TimeSp[fileId].BufferData, which happens only
    /// for non-attachment types with a real timestamp. AddDataPacket creates the entry before
    /// calling, so the missing-entry exit does not apply there.
    /// </summary>
    bool AddToBuffer(string fileId, byte[] buferData, long timeStamp)
    {
        bool val = false;
        TryCatchMethod.ActionTryCatch(() =>
        {
            if (timeStamp > -1 && CurrentProtocol.CurrentAttType != FileAttachmentType.attachment)
            {
                if (string.IsNullOrEmpty(fileId) || !TimeSp.ContainsKey(fileId))
                {
                    return;
                }
                TimeSp[fileId].BufferData.Add(new BufferPacket
                {
                    TimeStamp = timeStamp,
                    Packet = buferData,
                    PacketSize = buferData.Length
                });
                val = true;
            }
        });
        return val;
    }

    /// <summary>
    /// Queues a query again after a cancel or a restart, unless it is already queued.
    /// </summary>
    public void AddRepeatQuery(string chatId, string query, bool simple)
    {
        Init();
        if (!AttachmentsStack.ContainsKey(query))
        {
            AddData(DataSessionType.Download, chatId, null, FileAttachmentType.query, query, simple);
        }
    }

    /// <summary>
    /// Queues one message, from protocol 28, as "textMessage?chatId=..&amp;messageId=..", adding
    /// "&amp;preview=y" when asked. Returns the query, or "" when messageId is 0 or the chat is
    /// unknown or has no messages.
    /// </summary>
    public string GetMessage(string chatId, int messageId = 0, bool preview = false)
    {
        var query = string.Empty;
        TryCatchMethod.ActionTryCatch(() =>
        {
            if (AppData.CurrentProtocolVersion < 28 || messageId == 0)
            {
                return;
            }
            var user = AppData.GetChat(chatId);
            if (user == null || (user.GetCount == 0 && string.IsNullOrEmpty(user.LastMessage)))
            {
                return;
            }
            query = "textMessage?chatId=" + chatId;
            query += ("&messageId=" + messageId.ToString());
            if (preview)
            {
                query += "&preview=y";
            }
            AddData(DataSessionType.Download, chatId, null, FileAttachmentType.query, query, true);
        });
        return query;
    }

    /// <summary>
    /// Queues a range query, for example chat c, 0..50, count 100:
    /// "textMessages?chatId=c&amp;firstMessageId=0&amp;lastMessageId=50&amp;sort=asc&amp;order=desc&amp;count=100".
    /// It returns "" without queueing when firstMessage is greater than lastMesage, lastMesage is
    /// 0, the chat is empty, or the same query is in CompletedQueryList.
    /// </summary>
    public string GetMessages(string chatId, int firstMessage = 0, int lastMesage = 0, bool preview = false)
    {                      
        var query = string.Empty;
        TryCatchMethod.ActionTryCatch(() =>
        {
            var count = CountGetMessage;
            if (AppData.CurrentProtocolVersion < 28 || firstMessage > lastMesage)
            {
                return;
            }
            if(lastMesage == 0)
            {
                return;
            }
            var user = AppData.GetChat(chatId);
            if (user == null || (user.GetCount == 0 && string.IsNullOrEmpty(user.LastMessage)))
            {
                return;
            }
            query = "textMessages?chatId=" + chatId;
            query += ("&firstMessageId=" + firstMessage.ToString());
            query += ("&lastMessageId=" + lastMesage.ToString());
            query += "&sort=asc";
            // A range that starts at 0 is asked for in descending order; any other start asks for
            // ascending order.
            query += firstMessage > 0 ? "&order=asc" : "&order=desc";
            if (preview)
            {
                query += "&preview=y";
            }
            if (count > 0)
            {
                query += ("&count=" + count.ToString());
            }
            if(CompletedQueryList.Contains(query))
            {
                query = string.Empty;
                return;
            }
            AddData(DataSessionType.Download, chatId, null, FileAttachmentType.query, query, false);
        });
        return query;
    }

    /// <summary>
    /// Makes sure contact data is requested. Watch clients are skipped, and protocols below 9 just
    /// mark contacts as loaded. Otherwise registration and the "activeTasks" query are queued.
    /// NewTransaction calls this while SIPContact is false, and the ContainsKey checks are what
    /// stop the calls between AddData and NewTransaction from repeating.
    /// </summary>
    public virtual void AddDataContact()
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            if (AppData.CurrentApp == AppType.WatchClient)
            {
                return;
            }
            if (AppData.CurrentProtocolVersion < 9)
            {
                AppData.SIPContact = true;
            }
            else
            {
                Init();
                if(CurrentProtocol.SessionState != SessionState.Opened || CurrentProtocol.SessionState != SessionState.Opening || CurrentProtocol.CurrentAttType != FileAttachmentType.registration)
                {
                    if (!AttachmentsStack.ContainsKey("register"))
                    {
                        AddData(DataSessionType.Download, "", null, FileAttachmentType.registration, "", false);
                    }
                }
                
                if(CurrentProtocol.SessionState != SessionState.Opened || CurrentProtocol.SessionState != SessionState.Opening || CurrentProtocol.CurrentAttType != FileAttachmentType.registration)
                {
                    if (!AttachmentsStack.ContainsKey("register"))
                    {
                        AddData(DataSessionType.Download, "", null, FileAttachmentType.registration, "", false);
                    }
                    if (!AttachmentsStack.ContainsKey("activeTasks"))
                    {
                        AddData(DataSessionType.Download, "", null, FileAttachmentType.query, "activeTasks", false);
                    }
                }
            }
        });
    }

    /// <summary>
    /// Returns the ranges still missing for fileId: an empty list when ReceiveSize equals size,
    /// null to signal failure, otherwise (offset, length) ranges where length 0 means to the end. A
    /// size of -2, used by MessageDownload, always adds an open tail.
    /// </summary>
    protected List<LostDataType> LostData(long size, string fileId)
    {
        List<LostDataType> lostData = new List<LostDataType>();
        TryCatchMethod.ActionTryCatch(() =>
        {
            if (ReceiveSize == size)
            {
                return;
            }
            ConsoleString("LostData start");
            if (size == 0 || !TimeSp.ContainsKey(fileId))
            {
                lostData = null;
                return;
            }
            // Nothing received yet with a known size: the whole range (0, size) is asked for, up
            // to three times in a row, and the fourth call returns null.
            if ((ReceiveSize == 0) && size != -2)
            {
                _countLostReceiveNull++;
                if (_countLostReceiveNull > 3)
                {
                    lostData = null;
                    return;
                }
                lostData = new List<LostDataType>()
                    {
                        new LostDataType { Timestamp = 0, Length = size }
                    };
                return;
            }
            _countLostReceiveNull = 0;
            TryCatchMethod.ActionTryCatch(() =>
            {
                long lastTimeStamp = 0;
                long? lastLostStamp = null;
                long? lastLostStampSt = null;
                long sizeData = 0;
                long lostSize = 0;
                long difference = 0;
              
                lock (m_lock)
                {
                    var tsp = TimeSp[fileId];                      
                    // Sorts TS, then compares each entry, from FirstTs on, with the end of the one
                    // before it (previous start + Data size). A positive difference is a gap; a
                    // gap is emitted when the next gap or a contiguous entry follows it, or after
                    // the loop.
                    tsp.TS.Sort();
                    if (TimeSp.Count > 0)
                    {
                        lastTimeStamp = tsp.TS[0];
                        sizeData = tsp.Data[lastTimeStamp];
                        foreach (var currTimeStamp in tsp.TS)
                        {
                            if (currTimeStamp < tsp.FirstTs)
                            {
                                continue;
                            }
                            var currSizeData = tsp.Data[currTimeStamp];
                            // Example with size 3000 and 1000-byte packets at 0 and 2000: the
                            // first entry compares with itself (difference -1000); at 2000 the
                            // difference is 2000 - 0 - 1000 = 1000, so a gap starts at 1000, is
                            // emitted after the loop as (1000,1000), and no tail is left.
                            difference = currTimeStamp - lastTimeStamp - sizeData;
                            if (difference > 0)
                            {
                                if (lastLostStamp != null)
                                {
                                    lostData.Add(new LostDataType { Timestamp = (int)lastLostStamp, Length = lostSize });
                                    lastLostStamp = null;
                                    lostSize = 0;
                                }
                                lostSize += difference;
                                if (lastLostStamp == null)
                                {
                                    if (lastLostStampSt == null)
                                    {
                                        lastLostStampSt = lastTimeStamp;
                                    }
                                    lastLostStamp = lastTimeStamp + sizeData;
                                    if (lastLostStamp < tsp.FirstLost)
                                    {
                                        tsp.FirstLost = (int)lastLostStamp;
                                    }
                                }
                            }
                            else
                            {
                                if (lastLostStamp != null)
                                {
                                    lostData.Add(new LostDataType { Timestamp = (int)lastLostStamp, Length = lostSize });
                                    lastLostStamp = null;
                                    difference = 0;
                                }
                                lostSize = 0;
                            }
                            lastTimeStamp = currTimeStamp;
                            sizeData = currSizeData;
                            // The walk stops once more than 50 ranges are found; the trailing gap
                            // and tail are then added only when fewer than 50 were found, except
                            // that -2 still gets its open tail.
                            if (lostData.Count > 50)
                            {
                                break;
                            }
                        }
                    }
                    else
                    {
                        lostData.Add(new LostDataType { Timestamp = tsp.FirstLost, Length = size - tsp.FirstLost });
                        return;
                    }
                    if (lostData.Count < 50)
                    {
                        if ((difference > 0) && lastLostStamp != null)
                        {
                            lostData.Add(new LostDataType { Timestamp = (int)lastLostStamp, Length = (int)difference });
                        }

                        if (size != -2)
                        {
                            difference = size - lastTimeStamp - sizeData;
                            if (difference > 0)
                            {
                                lastLostStamp = lastTimeStamp + sizeData;
                                lostData.Add(new LostDataType { Timestamp = (int)lastLostStamp, Length = (int)difference });
                            }
                        }
                        else
                        {
                            lastLostStamp = lastTimeStamp + sizeData;
                            lostData.Add(new LostDataType { Timestamp = (int)lastLostStamp, Length = 0 });
                        }
                    }
                    else if (size == -2)
                    {
                        lastLostStamp = lastTimeStamp + sizeData;
                        lostData.Add(new LostDataType { Timestamp = (int)lastLostStamp, Length = 0 });
                    }
                    // FirstLost is set to the first missing offset, so AddDataPacket ignores
                    // packets below it. Entries in TS before the packet that precedes the first
                    // gap are removed, and FirstTs moves there, so the next call starts near the
                    // hole.
                    if (lostData.Count > 0)
                    {
                        tsp.FirstLost = (int)lostData[0].Timestamp;
                        if ((lastLostStampSt != null) && lastLostStampSt != -1)
                        {
                            tsp.FirstTs = (long)lastLostStampSt;
                            int index = tsp.TS.IndexOf((long)lastLostStampSt);
                            if (index > 0)
                            {
                                tsp.TS.RemoveRange(0, index);
                            }
                        }
                    }
                }
            });
            // Sizes differ but no gap was found: null, which callers treat as failure.
            if (ReceiveSize != size && lostData.Count == 0)
            {
                lostData = null;
            }
            ConsoleString("LostData end");
        });
        return lostData;
    }

    /// <summary>
    /// Receives one RTP packet. It drops packets while not receiving, without a header, or with
    /// another request's SSRC, decrypts with TLS, strips the 12-byte header and records the payload
    /// under GetAttachFileId. TimeStamp is then updated for progress.
    /// </summary>
    public void AddDataPacket(byte[] fullBuferData, RTPHeader header)
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            // Any packet, even one dropped below, counts as a sign of life for the liveness timer.
            SessionLive = true;
            if (!ReceiveData)
            {
                return;
            }
            if (header == null)
            {
                return;
            }

            if (SSRC_ID != header.ssrcId)
            {
                return;
            }
            // Empty or undecryptable packets carry no data but still refresh the reported
            // progress.
            if (fullBuferData == null || fullBuferData.Length == 0)
            {
                CurrentProtocol.TimeStamp = ReceiveSize;
                return;
            }
            if (RedundancyConnection.TLSState && !string.IsNullOrEmpty(CurrentProtocol.Inline))
            {
                fullBuferData = GetDataPacket(fullBuferData, CurrentProtocol.TypeEncrypt, CurrentProtocol.Inline);
            }

            if (fullBuferData == null || fullBuferData.Length == 0)
            {
                CurrentProtocol.TimeStamp = ReceiveSize;
                return;
            }

            // Example: a 1036-byte packet carries 1024 payload bytes.
            header.PackeSize = fullBuferData.Length - 12;
            byte[] buferData = new byte[header.PackeSize];
            Array.Copy(fullBuferData, 12, buferData, 0, buferData.Length);
            

            // Checked again after decryption and copying, so a CancelTransaction that cleared
            // ReceiveData in the meantime still stops the packet.
            if (!ReceiveData)
            {
                return;
            }

           
            if (RedundancyConnection.TLSState)
            {
                header.PackeSize = buferData.Length;
            }
            DataSessionPacket tsp;
            lock (m_lock)
            {
                var fileId = GetAttachFileId;
                if (!TimeSp.ContainsKey(fileId))
                {
                    TimeSp.Add(fileId, new DataSessionPacket { PathFile = CurrentProtocol.FilePath });
                }
                tsp = TimeSp[fileId];

                // Packets below FirstLost belong to a part LostData has already passed, and a
                // timestamp already in TS is a duplicate; both are ignored.
                if (header.timestamp < tsp.FirstLost)
                {
                    return;
                }
                if (tsp.TS.Contains(header.timestamp))
                {
                    return;
                }

                TryCatchMethod.ActionTryCatch(() =>
                {
                    // Buffered types are indexed and counted here. Attachments are indexed and
                    // counted inside FileStreamWrite, which also refuses duplicate offsets.
                    if (CurrentProtocol.CurrentAttType != FileAttachmentType.attachment)
                    {
                        tsp.TS.Add(header.timestamp);
                        tsp.Data.Add(header.timestamp, header.PackeSize);
                        WriteDataPacket(buferData, header.timestamp, fileId);

                        ReceiveSize += header.PackeSize;
                    }
                    else
                    {
                        WriteDataPacket(buferData, header.timestamp, fileId);
                    }
                });
            }
            CurrentProtocol.TimeStamp = ReceiveSize;
        });
    }

    /// <summary>
    /// A close was confirmed, so the session is marked Closed and the tracked message ids are
    /// dropped.
    /// </summary>
    public void SendMessageSuccess()
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            if (CurrentProtocol.SessionState == SessionState.Closing)
            {
                CurrentProtocol.SessionState = SessionState.Closed;
                ClearSendingHistory();
            }
        });
    }

    /// <summary>
    /// Handles a failed request. Code -1 is used for internal failures and carries no reason text;
    /// other codes show as "code reason", for example "500 Server Error". The action depends on
    /// session type and state. Afterwards an open session is closed, so ClosedSession can move on,
    /// or the next transaction is started directly.
    /// </summary>
    public void SendMessageFailure(string reason, int code, string method = "", string error = "")
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            _canceled = true;
            _waiteNext = false;
            StopTimer();
            StopTimerConnection();
            TryCatchMethod.ActionTryCatch(() =>
            {
                AddLog("Data session: SendMessageFailure code=" + code.ToString() + " method=" + method + " error=" + error, LogsState.Diagnostic);
                var rs = code.ToString() + " " + reason;
                if (code == -1)
                {
                    rs = "";
                }
                if (CurrentProtocol.SessionState == SessionState.Closing)
                {
                    CurrentProtocol.SessionState = SessionState.Closed;
                    ClearSendingHistory();
                }
                // A failure while closing also clears the abort mark, so the next NewTransaction
                // does not loop on closing.
                if (_currentState == StateSendingFile.CloseSession)
                {
                    _aborted = false;
                }
                switch (CurrentProtocol.CurrentSessionType)
                {
                    case DataSessionType.Upload:
                        // Upload failures: an internal failure requeues through StopCurrent; a
                        // server code marks the message Failure.
                        if (_currentState != StateSendingFile.CloseSession && !string.IsNullOrEmpty(CurrentProtocol.AttUUID))
                        {
                            if (code == -1)
                            {
                                StopCurrent();
                            }
                            else
                            {
                                UpdateMessage(CurrentProtocol.ChatId, CurrentProtocol.AttUUID, FileStateType.Failure, rs);
                                UploadDownloadEvent(CurrentProtocol.FilePath, CurrentProtocol.AttUUID, FileStateType.Failure, reason, true, false, CurrentProtocol.AutoDownload, DataSessionType.None, CurrentProtocol.FileName, CurrentProtocol.ChatId);
                            }
                        }
                        break;
                    case DataSessionType.Download:
                        if (_currentState != StateSendingFile.CloseSession && _currentState != StateSendingFile.CancelSession)
                        {
                            if (CurrentProtocol.CurrentAttType != FileAttachmentType.attachment)
                            {
                                // Non-attachment downloads are retried by closing the session;
                                // twelve closes in a row end in a counter reset and a call to
                                // Reconnect.
                                if (_indexRepeatDownload < 12)
                                {
                                    CloseConnection();
                                    AddLog("Data session: CloseConnection (SendMessageFailure CurrentAttType=registration)", LogsState.Diagnostic);
                                    _indexRepeatDownload++;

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
                                    if (code == -1)
                                    {
                                        StopCurrent();
                                    }
                                    else
                                    {
                                        // 404 gives FailureDownload with no reason text;
                                        // UpdateMessage then decides on NeedDownload or NeedPrew
                                        // for auto-downloads.
                                        if (code == 404)
                                        {
                                            rs = "";
                                        }
                                        UpdateMessage(CurrentProtocol.ChatId, CurrentProtocol.AttUUID, FileStateType.FailureDownload, rs);
                                        ChechAttach(CurrentProtocol.AttUUID);
                                        UploadDownloadEvent(CurrentProtocol.FilePath, CurrentProtocol.AttUUID, FileStateType.Failure, reason, true, false, CurrentProtocol.AutoDownload, DataSessionType.None, CurrentProtocol.FileName, CurrentProtocol.ChatId);
                                    }
                                }
                            }
                        }
                        break;
                    default:
                        break;
                }
            });

            CurrentProtocol.ChatId = "";
            CurrentProtocol.AttUUID = "";
            // Offline or after a reported connection problem, nothing more is tried here;
            // ConnectionRestored resumes the queue.
            if (!AppData.InternetConnection || _connectionProblem)
            {
                return;
            }
            if (CurrentProtocol.SessionState == SessionState.Opened)
            {
                CloseConnection();
                var errorStr = "SendMessageFailure" + method + " error=" + error;
                ConsoleString(errorStr);
                AddLog("Data session: CloseConnection (Send Message Failure SessionState==Opened)", LogsState.Diagnostic);
            }
            else
            {
                NewTransaction();
            }
        });
    }

    /// <summary>
    /// Handles the server's open answer, and is also reached from DownloadFile in simple mode. It
    /// is ignored unless an open is pending. It records the session, reads the compression option,
    /// parses the transport path and starts the client.
    /// </summary>
    protected void OpenedSession(string sessionId, string path, string options, string inline, int typeEncrypt)
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            if (CurrentProtocol.SessionState != SessionState.Opening)
            {
                return;
            }
            StopTimerOpenAnswer();
            AddLog("Data session: Opened Session", LogsState.Diagnostic);
            StopWaiteConnection();
            AddSession(sessionId);
            CurrentProtocol.SessionId = sessionId;
            CurrentProtocol.SessionState = SessionState.Opened;
            CurrentProtocol.Inline = inline;
            CurrentProtocol.TypeEncrypt = typeEncrypt;
            int indexPort = -1;
            int indexProtocol = -1;
            TryCatchMethod.ActionTryCatch(() =>
            {
                indexPort = path.LastIndexOf(":");
                indexProtocol = path.IndexOf(":");
            });

            if (options.Length > 0)
            {
                options = options.ToLowerInvariant();
                CurrentProtocol.Compression = options.Contains("compression");
            }
            else
            {
                CurrentProtocol.Compression = false;
            }
            // Any pending retry is cancelled, because the opened session now drives the next step.
            StopThread();
            ClearData();
            try
            {
                CurrentProtocol.DataType = path.Substring(0, 3).ToLowerInvariant() == "tcp" ? ProtocolDataType.TCP : ProtocolDataType.UPD;
            }
            catch
            {
                CurrentProtocol.DataType = ProtocolDataType.TCP;
            }
            
            try
            {
                CurrentProtocol.Address = path.Substring(6, indexPort - 6);
            }
            catch
            {
                CurrentProtocol.Address = "";
            }
			
            try
            {
                CurrentProtocol.Port = Convert.ToInt32(path.Substring(indexPort + 1, path.Length - (indexPort + 1)));
            }
            catch
            {
                CurrentProtocol.Port = 0;
            }
            EchoCallback = null;

            // Non-simple sessions get a fresh SSRC and EchoCallback = NewTransaction; simple
            // sessions keep the SSRC of the request already sent.
            if (!SimpleDownload)
            {
                EchoCallback = NewTransaction;
                SSRC_ID = GetRandomSSRC;
            }
            StartClient(CurrentProtocol.DataType);
        });
    }

    /// <summary>
    /// Decides what to do once the expected size is known. timer is true on the first check, after
    /// the server's finish or an inline attachment, and false on the second check fired by the
    /// finish timer. Both LostData failure and a failed assembly end in SendMessageFailure with -1,
    /// which requeues the work.
    /// </summary>
    protected async void FinishAnswerDownload(bool timer, long size)
    {
        ConsoleString("FinishAnswerDownload");
        try
        {
            ConsoleString("ReceiveSize ==" + ReceiveSize.ToString() + "   size=" + size.ToString());
            var currentFileId = (CurrentProtocol.CurrentAttType == FileAttachmentType.attachment) ? CurrentProtocol.AttUUID : CurrentProtocol.CurrentAttType.ToString();
            var lost = LostData(size, currentFileId);
			if (lost == null)
            {
                AddLog("Data session: Finish Download (lost == null)", LogsState.Diagnostic);
                ConsoleString("FinishAnswerDownload lost ==null");
                SendMessageFailure("", -1, "LostData");
            }
            else
            {
                CurrentProtocol.LostDataCount = lost.Count;
                // All bytes are present: buffered types are assembled and parsed by DataWriter;
                // attachments are already on disk. FileCompleted then closes the stream, verifies
                // the file and moves the queue on.
                if (lost != null && lost.Count == 0 )
                {
                    StopTimerConnection();
                    if (CurrentProtocol.CurrentAttType != FileAttachmentType.attachment)
                    {
                        ConsoleString("DataWriter start=" + DateTime.Now.ToString("hh:mm:ss.fff"));
                        bool resp = await  DataWriter(size, CurrentProtocol.CurrentAttType.ToString());
                        ConsoleString(" Time Changed start=" + DateTime.Now.ToString("hh:mm:ss.fff"));
                        if (resp == false)
                        {
                            AddLog("Data session: Finish Download (registration decompress problem)", LogsState.Diagnostic);
                            ConsoleString("FinishAnswerDownload  lost!=null && lost.Count == 0 !completed");
                            SendMessageFailure("", -1, "FinishAnswerDownload first");
                            return;
                        }
                        AddLog("Data session: Finish Download (registration decompress completed)", LogsState.Diagnostic);
                    }
                    else
                    {
                        AddLog("Data session: Finish Download (file receved)", LogsState.Diagnostic);
                    }
                    if (FileCompletedEvent == null)
                    {
                        FileCompletedEvent += FileCompleted;
                    }
                    ConsoleString("FinishAnswerDownload FileCompleted");
                    FileCompleted();
                    ReceiveData = true;
                }
                else
                {
                    ReceiveData = true;
                    // Gaps on the first check: packets may still be arriving, so the check is
                    // repeated after 500 ms on UPD or 3000 ms otherwise. Gaps on the second check
                    // go to the repeat request.
                    if (timer)
                    {
                        int waitFinish = (CurrentProtocol.DataType == ProtocolDataType.UPD) ? 500 : 3000;
                        StartWaiteFinishAnswer(waitFinish, size);
                        return;
                    }
                }
                // Also reached with an empty list, which confirms completion to the server or, in
                // simple mode, goes straight to RepeatAnswer.
                SendMessageAnswerFinish(lost);
            }
        }
        catch (Exception e)
        {
            var stack = e.StackTrace;
            var message = e.Message;
            var str = "message=" + message + "      StackTrace=" + stack;
            AddLog(str, LogsState.Error);
            SendMessageFailure("", -1, "FinishAnswerDownload second", e.StackTrace);
        }
    }

    /// <summary>
    /// Adds lenght bytes to a CRC-32 in the crc argument, most significant bit first with
    /// polynomial 0x04C11DB7, no bit reflection and no final xor. It does nothing below protocol
    /// 28. Example: crc 0 and one byte 0x01 give 0x04C11DB7, because only the eighth shift brings
    /// the bit to the top.
    /// </summary>
    protected void CalcCRC(ref uint crc, byte[] data, int lenght)
    {
        if (AppData.CurrentProtocolVersion < 28)
        {
            return;
        }
        const uint CRCPOLYNOMIAL = 0x04c11db7;

        for (int j = 0; j < lenght; j++)
        {
            uint tcrc = ((uint)data[j]) << 24;
            for (int i = 8; i > 0; i--)
            {
                crc = ((crc ^ tcrc) & 0x80000000) > 0 ? (crc << 1) ^ CRCPOLYNOMIAL : crc << 1;
                tcrc <<= 1;
            }
        }
    }

    /// <summary>
    /// Base returns 0; FileCompletedAsync compares this with the server's CRC.
    /// </summary>
    protected virtual uint GetCRC(string path)
    {
        return 0;
    }

    protected int _sequenceNumVal;
    /// <summary>
    /// Values above 0x7FFF (32767) wrap to 1, so setting 32768 stores 1; 0 is stored as given,
    /// which SendFileUpload uses to reset.
    /// </summary>
    protected int SequenceNumVal
    {
        get
        {
            return _sequenceNumVal;
        }
        set
        {
            if (value > 0x7fff)
            {
                value = 1;
            }
            _sequenceNumVal = value;
        }
    }

    /// <summary>
    /// Time the last request was started; NewTransaction waits at least 1 second after it before
    /// the next one, and 3 seconds before closing an idle session.
    /// </summary>
    DateTime _lockTransaction;
    DateTime _lockTransactionFinish;

    /// <summary>
    /// Called through UploadSession when the server accepts an upload. Base version restarts
    /// progress reporting, resets position and sequence, answers a flagged cancel with mode=cancel,
    /// or marks the file Uploading; sending the data is left to overrides.
    /// </summary>
    protected virtual async void SendFileUpload(string sessionId, List<LostDataType> lostData)
    {

        StopTimer();
        StartTimer();
        CurrentProtocol.TimeStamp = 0;
        SequenceNumVal = 0;
        if (CurrentProtocol.Canceled)
        {
            SendMessageCanceled();
            return;
        }

            _canceled = false;
            UploadDownloadEvent(CurrentProtocol.FilePath, CurrentProtocol.AttUUID, FileStateType.Uploading, "", false, false, CurrentProtocol.AutoDownload, DataSessionType.None, CurrentProtocol.FileName, CurrentProtocol.ChatId);
            UpdateMessage(CurrentProtocol.ChatId, CurrentProtocol.AttUUID, FileStateType.Uploading, "", "");
    }

    /// <summary>
    /// Server finish for the current session. For uploads, no lost ranges means the file is done
    /// and the queue moves on; otherwise SendFileLosdData works out what remains. For downloads,
    /// the server's CRC is kept and the received bytes are checked against the announced size.
    /// </summary>
    protected void FinishSession(string sessionId, List<LostDataType> lostData, long size, uint crc)
    {
        try
        {
            ConsoleString("FinishSession sessionId=" + sessionId + "   CurrentProtocol.SessionId=" + CurrentProtocol.SessionId);
            if (!sessionId.Equals(CurrentProtocol.SessionId))
            {
                return;
            }
            var attUUID = CurrentProtocol.AttUUID;

            if (CurrentProtocol.CurrentSessionType == DataSessionType.Upload)
            {
                if (lostData.Count == 0)
                {
                    AddLog("Data session: Receive Finish Upload (lost=0)", LogsState.Diagnostic);
                    _waiteNext = false;
                    UploadDownloadEvent(CurrentProtocol.FilePath, attUUID, FileStateType.Uploaded, "", false, false, CurrentProtocol.AutoDownload, DataSessionType.None, CurrentProtocol.FileName, CurrentProtocol.ChatId);
                    UpdateMessage(CurrentProtocol.ChatId, attUUID, FileStateType.Uploaded, "", "");
                    NewTransaction();
                }
                else
                {
                    AddLog("Data session: Receive Finish Upload (lost count=" + lostData.Count.ToString() + ")", LogsState.Diagnostic);
                    SendFileLosdData(CurrentProtocol.SessionId, lostData.ToArray());
                }
            }
            else
            {
                AddLog("Data session: Receive Finish Download", LogsState.Diagnostic);
                WriteDataPacket(null, -1);
                CurrentProtocol.CRC = crc;
                FinishAnswerDownload(true, size);
            }
        }
        catch(Exception e)
        {
            var stack = e.StackTrace;
            var message = e.Message;
            var str = "message=" + message + "      StackTrace=" + stack;
            AddLog(str, LogsState.Error);
            SendMessageFailure("", -1, "FinishSession Exception", str);
        }
    }

    protected void RemoveSession(string sessionId)
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            if (_openedSessionList.Contains(sessionId))
            {
                _openedSessionList.Remove(sessionId);
            }
        });
    }

    /// <summary>
    /// Sends close for every session still in the list. With withMessage, only sessions whose close
    /// was handed over (id &gt;= 0) are forgotten; the others stay for a later attempt. Without it,
    /// every session is forgotten without a message.
    /// </summary>
    public void CloseAllSessions(bool withMessage)
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            if (_openedSessionList == null || _openedSessionList.Count == 0)
            {
                return;
            }
            var listSessionId = new List<string>();
            foreach (var ses in _openedSessionList)
            {
                TryCatchMethod.ActionTryCatch(() =>
                {
                    var sendMess = string.Empty;
                    if (!withMessage || SendMessage(MessageClose(ses), StateSendingFile.CloseSession, ref sendMess, false) >= 0)
                    {
                        listSessionId.Add(ses);
                    }
                });
            }
            
            // Removal happens after the loop because changing _openedSessionList while enumerating
            // it would throw.
            foreach (var ses in listSessionId)
            {
                RemoveSession(ses);
            }
        });
    }

    protected void AddSession(string sessionId)
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            if (!_openedSessionList.Contains(sessionId))
            {
                _openedSessionList.Add(sessionId);
            }        
        });
    }

    /// <summary>
    /// Handles a session close. A body sent with the close is parsed by ReadData as the current
    /// request's result. If the close is for the current session, or one was being closed, the
    /// state resets and the queue moves on; clearing Inited makes the next SendOpenSession bind the
    /// hooks again.
    /// </summary>
    protected void ClosedSession(string sessionId, byte[] bytes)
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            var query = CurrentProtocol.Query;
            if (bytes != null)
            {
                if (string.IsNullOrEmpty(sessionId))
                {
                    sessionId = "0";
                }
                ReadData(bytes, CurrentProtocol.Compression, CurrentProtocol.CurrentAttType, query);
            }
            RemoveSession(sessionId);
            ConsoleString("ClosedSession sessionId=" + sessionId);
            if (CurrentProtocol.SessionId == sessionId || CurrentProtocol.SessionState == SessionState.Closing)
            {
                AddLog("Data session: Closed Session", LogsState.Diagnostic);
                CurrentProtocol.SessionState = SessionState.Closed;
                _aborted = false;
                _waiteNext = false;
                Inited = false;
                NewTransaction();
            }
        });
    }

    /// <summary>
    /// From protocol 28, simple requests skip the separate open exchange: the download request
    /// opens the session itself, and DownloadFile treats its answer as the open answer.
    /// </summary>
    protected bool SimpleDownload
    {
        get
        {
            return (AppData.CurrentProtocolVersion >= 28) && CurrentProtocol.Simple;
        }
    }

    /// <summary>
    /// Central scheduler. It returns or arms a retry while anything blocks it. It drops cancelled
    /// entries, closes an idle or aborted session, opens a session when the state is Closed, and
    /// otherwise sends the request for the head entry and removes that entry from the queue.
    /// </summary>
    protected void NewTransaction()
    {
        try
        {
            if (_waiteCRC )
            {
                return;
            }
            if (_busy)
            {
                return;
            }
            // Blocking conditions that clear later get a 2-second retry; Opening and Closing
            // return without one, because the answer handlers call back.
            if (!AppData.InternetConnection || _connectionProblem || _fileBlock || _waiteNext)
            {
                WaiteConnection();
                return;
            }
            if (CurrentProtocol.SessionState == SessionState.Opening || CurrentProtocol.SessionState == SessionState.Closing)
            {
                ConsoleString("NewTransaction  CurrentProtocol.SessionState == SessionState.Opening");
                return;
            }
            var nowTime = DateTime.Now;
            if ((nowTime - _lockTransaction).TotalSeconds < 1)
            {
                WaiteConnection();
                return;
            }
            if (_busy || _busyLost)
            {
                WaiteConnection();
                return;
            }
            if (CurrentProtocol.CurrentAttType == FileAttachmentType.attachment)
            {
                _indexRepeatDownload = 0;
            }
            // Contact data is queued ahead of other work until it has been loaded.
            if(!AppData.SIPContact)
            {
                AddDataContact();
            }
            // A download stream still open means the previous file is not finished yet, so it
            // waits.
            if (FileStreamState)
            {
                WaiteConnection();
                WriteDataPacket(null, -1);
                return;
            }
            FileCompletedEvent = null;
            StopTimerConnection();
            if (AttachmentsStack.Count > 0)
            {
                foreach (var att in AttachmentsStack.ToList())
                {
                    if (att.Value.Canceled)
                    {
                        TryCatchMethod.ActionTryCatch(() =>
                        {
                            AttachmentsStack.Remove(att.Key);
                        });
                        TryCatchMethod.ActionTryCatch(() =>
                        {
                            SortedTransaction.Remove(att.Key);
                        });
                    }
                }
            }
            // With nothing left or after an abort, the session is kept for 3 seconds after the
            // last request, so work arriving soon can reuse it, and then closed.
            if (AttachmentsStack.Count == 0 || _aborted)
            {
                if ((nowTime - _lockTransaction).TotalSeconds < 3)
                {
                    WaiteConnection();
                }
                else
                {
                    CloseConnection();
                    AddLog("Data session: CloseConnection (NewTransaction Attachments count==0)", LogsState.Diagnostic);
                    ConsoleString("NewTransaction AttachmentsStack.Count == 0 || _aborted");
                    if (!AppData.SIPContact)
                    {
                        AddDataContact();
                        NewTransaction();
                    }
                    
                    Completed?.Invoke();
                }
                return;
            }
            var count = SortedTransaction[0];
            var attach = AttachmentsStack[count];
            // Queries and registration need compression. An open session whose transfer direction,
            // simple flag or compression differs is closed first, and ClosedSession then calls
            // back here to open a matching one.
            var cpmress = attach.CurrentAttType == FileAttachmentType.query || attach.CurrentAttType == FileAttachmentType.registration;
            if (CurrentProtocol.SessionState == SessionState.Opened)
            {
                if (CurrentProtocol.CurrentSessionType != attach.DataType || CurrentProtocol.Simple != attach.Simple 
                    || CurrentProtocol.Compression != cpmress)
                {
                    CloseConnection();
                    AddLog("Data session: CloseConnection (NewTransaction CurrentSessionType!=attach.DataType)", LogsState.Diagnostic);
                    return;
                }
            }
            if (CurrentProtocol.SessionState == SessionState.Opening)
            {
                return;
            }
            CurrentProtocol.Compression = cpmress;
            CurrentProtocol.CurrentSessionType = attach.DataType;
            CurrentProtocol.AttUUID = "";
            CurrentProtocol.FilePath = string.Empty;
            CurrentProtocol.CurrentAttType = attach.CurrentAttType;
            CurrentProtocol.Simple = attach.Simple;
            CurrentProtocol.Query = attach.Query;
            CurrentProtocol.ChatId = "";
            CurrentProtocol.Preview = attach.Preview;
            CurrentProtocol.AutoDownload = attach.AutoDownload;
            // A simple request moves to Opening with session id "0" and a 10-second open timer,
            // then falls through to the send branch below, because the state is no longer Closed.
            if (SimpleDownload)
            {
                ClearSendingHistory();
                CurrentProtocol.SessionState = SessionState.Opening;
                CurrentProtocol.SessionId = "0";
                CurrentProtocol.SessionIpAddress = GetMyIp;
                CurrentProtocol.CurrentSessionType = attach.DataType;
                FileCompletedEvent = null;
                StartWaiteOpenAnswer(10000);
            }
            // Opening a session leaves the head entry queued; it is sent by a later NewTransaction
            // after OpenedSession has run.
            if (CurrentProtocol.SessionState == SessionState.Closed)
            {
                ClearData();
                CloseAllSessions(true);
                SendOpenSession(CurrentProtocol.CurrentSessionType);
                ConsoleString("NewTransactionC CurrentProtocol.SessionState == SessionState.Closed OpenSession!!");
            }
            else if (!_waiteNext)
            {
                ClearData();
                _lockTransaction = DateTime.Now;
                _waiteNext = true;
                ReceiveData = true;
                CurrentProtocol.ChatId = attach.ChatId;
                if (attach.CurrentFile != null)
                {

                    // A size of 0 is filled in from disk through GetSize, which returns 0 unless
                    // it is overridden.
                    if (attach.CurrentFile.Size == 0)
                    {
                        attach.CurrentFile.Size = GetSize(attach.CurrentFile.PathFile);
                    }
                    CurrentProtocol.FileLenght = attach.CurrentFile.Size;
                    CurrentProtocol.FilePath = attach.CurrentFile.PathFile;
                    CurrentProtocol.FileName = attach.CurrentFile.FileName;
                    CurrentProtocol.AttUUID = attach.CurrentFile.AttachUUID;
                    CurrentProtocol.Preview = attach.Preview;
                }
                switch (attach.DataType)
                {
                    case DataSessionType.Upload:
                        if (AttachmentsStack.Count == 0)
                        {
                            return;
                        }
                        // A missing upload file is aborted. AbortConnection sets _aborted and
                        // closes the session, so the next NewTransaction closes instead of
                        // starting.
                        if (!FileExist(attach.CurrentFile.PathFile))
                        {
                            CurrentProtocol.FilePath = attach.CurrentFile.PathFile;
                            AbortConnection();
                        }
                        else
                        {

                            UploadSession = SendFileUpload;
                            EchoCallback = null;
                            SendMessageUpload();
                        }
                        break;
                    case DataSessionType.Download:
                        CurrentProtocol.TimeStamp = 0;
                        DownloadSession = null;
                        DataSessionFileType fileType = DataSessionFileType.None;
                        string fileID = "";
                        string query = "";
                        if (SimpleDownload)
                        {
                            DownloadSession = DownloadFile;
                        }
                        switch (CurrentProtocol.CurrentAttType)
                        {
                            // Each registration download increments AppData.IndexOverrideData.
                            case FileAttachmentType.registration:
                                fileType = DataSessionFileType.Registration;
                                AppData.IndexOverrideData++;
                                break;
                            case FileAttachmentType.watchStat:
                                fileType = DataSessionFileType.Query;
                                query = "watchStat";
                                break;
                            case FileAttachmentType.watchSyst:
                                fileType = DataSessionFileType.Query;
                                query = "watchSystems";
                                break;
                            case FileAttachmentType.watchAlarm:
                                fileType = DataSessionFileType.Query;
                                query = "watchDeviceAlarms";
                                // Alarm reports for one device append the chat id to the query
                                // text.
                                if(!string.IsNullOrEmpty(CurrentProtocol.ChatId))
                                {
                                    query += CurrentProtocol.ChatId;
                                }
                                break;
                            case FileAttachmentType.watchLicens:
                                fileType = DataSessionFileType.WatchLicense;
                                break;
                            case FileAttachmentType.query:                               
                                // Queries need protocol 24; below it the request is sent with
                                // DataSessionFileType.None and no query.
                                if(AppData.CurrentProtocolVersion >= 24)
                                {
                                    fileType = DataSessionFileType.Query;
                                    query = CurrentProtocol.Query;
                                }
                                break;
                            case FileAttachmentType.attachment:
                                // This branch runs for downloads, so the name is the attachment
                                // UUID, prefixed "prev_" for previews.
                                var name = CurrentProtocol.CurrentSessionType == DataSessionType.Download ? CurrentProtocol.AttUUID : CurrentProtocol.FilePath;
                                if (CurrentProtocol.Preview)
                                {
                                    name = "prev_" + name;
                                }
                                var path = GetFilePath(CurrentProtocol.ChatId, name);
                                 _fileCreated = CreateFile(path);
                                // If the first path cannot be created, a second path is requested
                                // with time and addNew set; _fileCreated decides later whether
                                // DownloadFile reports Downloading or FailureCreateFile.
                                if (!_fileCreated)
                                {
                                    path = GetFilePath(name, true, true);
                                    _fileCreated = CreateFile(path);
                                }
                                CurrentProtocol.FilePath = path;
                                DownloadSession = DownloadFile;
                                fileType = CurrentProtocol.Preview ? DataSessionFileType.Thumbnail : DataSessionFileType.Attach;
                                fileID = CurrentProtocol.AttUUID;
                                break;
                            default:
                                break;
                        }
                        SendMessageDownload(fileType, fileID, query);
                        break;
                    default:
                        break;
                }

                // The entry leaves the queue once its request has been sent; failure handlers put
                // it back through StopCurrent or AddRepeatQuery.
                SortedTransaction.Remove(count);
                AttachmentsStack.Remove(count);
            }
        }
        catch (Exception e)
        {
            var stack = e.StackTrace;
            var message = e.Message;
            var str = "message=" + message + "      StackTrace=" + stack;
            AddLog(str, LogsState.Error);
            SendMessageFailure("", -1, "NewTransaction Exception=", str);
        }
    }

    /// <summary>
    /// The first download of a name in a chat asks for a new path (addNew true); later ones reuse
    /// the path (addNew false).
    /// </summary>
    private string GetFilePath(string chatId, string name)
    {
        var nameArr = chatId + name;
        if (HistoryPath.Contains(nameArr))
        {
            return GetFilePath(name, false, false);
        }
        else
        {
            HistoryPath.Add(nameArr);
            return GetFilePath(name, false, true);
        }
    }

    protected virtual long GetSize(string path)
    {
        return 0;
    }    

    protected virtual bool FileExist(string filePath)
    {
        return false;
    }

    /// <summary>
    /// Server cancel for the current session. An attachment is reported Aborted. A query is queued
    /// again after its session is closed; other types close an open session, or go straight to the
    /// next transaction if it is already closed.
    /// </summary>
    protected void CanceledSession(string sessionId, string reason)
    {
        try
        {
            if (sessionId.Equals(CurrentProtocol.SessionId))
            {
                _waiteNext = false;
                AddLog("Data session: Canceled Session", LogsState.Diagnostic);
                if (!string.IsNullOrEmpty(CurrentProtocol.AttUUID))
                {
                    if (CurrentProtocol.CurrentAttType == FileAttachmentType.attachment)
                    {
                        UpdateMessage(CurrentProtocol.ChatId, CurrentProtocol.AttUUID, FileStateType.Aborted, reason, "");
                    }
                    UploadDownloadEvent(CurrentProtocol.FilePath, CurrentProtocol.AttUUID, FileStateType.Aborted, reason, true, false, CurrentProtocol.AutoDownload, DataSessionType.None, CurrentProtocol.FileName, CurrentProtocol.ChatId);
                    CurrentProtocol.AttUUID = "";
                }

                var chatId = CurrentProtocol.ChatId;
                var query = CurrentProtocol.Query;
                var simple = CurrentProtocol.Simple;
                if (CurrentProtocol.CurrentAttType == FileAttachmentType.query)
                {
                    CloseConnection();
                    AddRepeatQuery(chatId, query, simple);
                    NewTransaction();
                }
                else if (CurrentProtocol.SessionState != SessionState.Closed)
                {
                    ConsoleString("CanceledSession CurrentProtocol.SessionState != SessionState.Closed");
                    AddLog("Data session: CloseConnection (CanceledSession)", LogsState.Diagnostic);
                    CloseConnection();
                }
                else
                {
                    NewTransaction();
                }
            }
        }
        catch(Exception e)
        {
            var stack = e.StackTrace;
            var message = e.Message;
            var str = "message=" + message + "      StackTrace=" + stack;
            AddLog(str, LogsState.Error);
            SendMessageFailure("", -1, "CanceledSession");
        }
    }

    /// <summary>
    /// Server accepted a download. In simple mode this answer stands in for the open answer and
    /// passes "compression" as the options, so Compression becomes true. Otherwise it checks the
    /// session id, records the length, restarts the timers and reports Downloading, or
    /// FailureCreateFile followed by a manual cancel.
    /// </summary>
    protected void DownloadFile(string sessionId, string path, long size, string inline, int typeEncrypt)
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            if(SimpleDownload)
            {
                if(CurrentProtocol.SessionState == SessionState.Opening)
                {
                    CurrentProtocol.SessionId = sessionId;
                    CurrentProtocol.FileLenght = size;
                    StopTimer();
                    StartTimer();
                    DownloadSession = null;
                    ResetTimerConnection();
                    OpenedSession(sessionId, path, "compression", inline, typeEncrypt);

                }
                return;
            }
            

            if (CurrentProtocol.SessionId != sessionId)
            {
                return;
            }
            CurrentProtocol.FileLenght = size;
            WriteDataPacket(null, -1);
            StopTimer();
            StartTimer();
            DownloadSession = null;
            ResetTimerConnection();
            ConsoleString("DownloadFile");
            if (_fileCreated)
            {
                UploadDownloadEvent(CurrentProtocol.FilePath, CurrentProtocol.AttUUID, FileStateType.Downloading, "", false, false, CurrentProtocol.AutoDownload, DataSessionType.None, CurrentProtocol.FileName, CurrentProtocol.ChatId);
                UpdateMessage(CurrentProtocol.ChatId, CurrentProtocol.AttUUID, FileStateType.Downloading, "", CurrentProtocol.FilePath);
            }
            else
            {
                UploadDownloadEvent(CurrentProtocol.FilePath, CurrentProtocol.AttUUID, FileStateType.FailureCreateFile, "", true, false, CurrentProtocol.AutoDownload, DataSessionType.None, CurrentProtocol.FileName, CurrentProtocol.ChatId);
                UpdateMessage(CurrentProtocol.ChatId, CurrentProtocol.AttUUID, FileStateType.FailureCreateFile, "", CurrentProtocol.FilePath);
                ManualCancelUploadDownload(CurrentProtocol.AttUUID);
            }
        });
    }

    /// <summary>
    /// Second finish check, fired by the finish timer; timer is false, so remaining gaps are
    /// requested instead of waited on again.
    /// </summary>
    protected void FinishAnswerElapsed(long size)
    {
        OnMainThread(() =>
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                ConsoleString("FinishAnswerElapsed=" + size.ToString());
                FinishAnswerDownload(false, size);
            });
        }
             );
    }

    /// <summary>
    /// Sends the close (simple sessions are only marked Closed), then stops local receiving and the
    /// transport client.
    /// </summary>
    protected void CloseConnection()
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            AddLog("Data session: Close Connection", LogsState.Diagnostic);
            SendMessageClose();
            CurrentProtocol.ChatId = "";
            CancelTransaction();
            CloseClient(CurrentProtocol.DataType);
        });
    }

    /// <summary>
    /// Only sets the flag; NewTransaction keeps retrying every 2 seconds until ConnectionRestored
    /// clears it.
    /// </summary>
    protected virtual void ConnectionProblem()
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            _connectionProblem = true;
        });
    }

    /// <summary>
    /// Gives up the current attachment: it is reported Aborted and the session is closed. _aborted
    /// makes SendMessageClose send a close even when the state is already Closed.
    /// </summary>
    protected void AbortConnection()
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            if (string.IsNullOrEmpty(CurrentProtocol.AttUUID))
            {
                return;
            }
            _aborted = true;
            UpdateMessage(CurrentProtocol.ChatId, CurrentProtocol.AttUUID, FileStateType.Aborted, "", "");
            UploadDownloadEvent(CurrentProtocol.FilePath, CurrentProtocol.AttUUID, FileStateType.Aborted, "", true, false, CurrentProtocol.AutoDownload, DataSessionType.None, CurrentProtocol.FileName, CurrentProtocol.ChatId);
            StopTimerConnection();
            CloseConnection();
            AddLog("Data session: Close Connection (Abort Connection)", LogsState.Diagnostic);
            ConsoleString("AbortConnection");
        });
    }

    /// <summary>
    /// Closes the file stream, drops the file's TimeSp entry and starts verification. It does
    /// nothing while _fileBlock is set.
    /// </summary>
    protected void FileCompleted()
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
           int ct = 0;
            if(TimeSp.ContainsKey(CurrentProtocol.AttUUID))
            {
                ct = TimeSp[CurrentProtocol.AttUUID].BufferData.Count;
            }
            ConsoleString("FileCompleted _fileBlock=" + _fileBlock.ToString() + "    BufferData.Count" + ct.ToString());
            if (_fileBlock)
            {
                return;
            }
            CloseStream();

            var fileId = GetAttachFileId;
            if (TimeSp.ContainsKey(fileId))
            {
                TimeSp.Remove(fileId);
            }
                FileCompletedAsync(CurrentProtocol.FilePath, CurrentProtocol.CRC, CurrentProtocol.AttUUID, CurrentProtocol.AutoDownload, CurrentProtocol.Preview, CurrentProtocol.CurrentAttType, CurrentProtocol.ChatId, CurrentProtocol.FileName);
        });
    }



    /// <summary>
    /// For attachments the downloaded file's CRC is compared up to five times, one second apart,
    /// while _waiteCRC holds NewTransaction back. The crc argument only decides whether to check;
    /// the comparison reads CurrentProtocol.CRC. Five mismatches give FailureDownload. With the
    /// base GetCRC returning 0, any nonzero CRC fails.
    /// </summary>
    protected async void FileCompletedAsync(string path, uint crc, string AttUUID, bool autoDownload, bool preview, FileAttachmentType fileAttachmentType, string chatId, string fileName)
    {
        var repeatCount = 0;
        if (fileAttachmentType == FileAttachmentType.attachment)
        {
            while (repeatCount < 5)
            {
                _waiteCRC = true;
                if (crc > 0 && AppData.CurrentProtocolVersion >= 28 && GetCRC(path) != CurrentProtocol.CRC)
                {
                    await Task.Delay(1000);
                    repeatCount++;
                }
                else
                {
                    repeatCount = 0;
                    break;
                }
            }
            _waiteCRC = false;
            if (repeatCount == 0)
            {
                UploadDownloadEvent(path, AttUUID, FileStateType.Downloaded, "", false, false, autoDownload, DataSessionType.None, fileName, chatId);
                UpdateMessage(chatId, AttUUID, FileStateType.Downloaded, "", path, preview);
            }
            else
            {
                UploadDownloadEvent(path, AttUUID, FileStateType.FailureDownload, "", false, false, autoDownload, DataSessionType.None, fileName, chatId);
                UpdateMessage(chatId, AttUUID, FileStateType.FailureDownload, "", path, preview);
            }
        }
        // Receive counters and the path are reset before the queue moves on.
        ReceiveSize = 0;
        CurrentProtocol.TimeStamp = 0;
        CurrentProtocol.FilePath = string.Empty;
        NewTransaction();
    }

    /// <summary>
    /// Answer to a repeat request, matched by the current session id or "0" for simple sessions. It
    /// unbinds itself, and when no lost ranges remain the queue moves on.
    /// </summary>
    protected void RepeatAnswer(string sessionId)
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            if (!(CurrentProtocol.SessionId == "0" || CurrentProtocol.SessionId == sessionId))
            {
                return;
            }
            RepeatSessionAction = null;
            ConsoleString("RepeatAnswer");
            if (CurrentProtocol.LostDataCount == 0)
            {
                _waiteNext = false;
                NewTransaction();
            }
        });
    }

    /// <summary>
    /// Resumes after connectivity returns, but only while SIP is registered. A changed local
    /// address restarts the current work, except an upload when contacts are loaded. An aborted
    /// transfer is closed; otherwise the queue moves on.
    /// </summary>
    protected void ConnectionRestored()
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            if (!AppData.SIPRegistered)
            {
                return;
            }
            Init();
            _indexRepeatDownload = 0;

            _connectionProblem = false;
            var ip = GetMyIp;
            if (!string.IsNullOrEmpty(ip) && !string.IsNullOrEmpty(CurrentProtocol.SessionIpAddress) && !CurrentProtocol.SessionIpAddress.Equals(ip))
            {
                if (CurrentProtocol.CurrentSessionType == DataSessionType.Upload && AppData.SIPContact && AppData.SIPRegistered)
                {
                    return;
                }
                StopCurrent();
            }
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
        });
    }

    /// <summary>
    /// Sends through SendMessageOutDialog and records currentState. A non-negative id is kept for
    /// cleanup, and with waite it is also tracked in AppData.MessageSendingState with its
    /// direction. The extension value goes through the local exVal, because C# forbids using a ref
    /// parameter inside a lambda.
    /// </summary>
    protected long SendMessage(string message, StateSendingFile currentState, ref string extentionVal, bool waite = true)
    {
        long val = -1;
        string exVal = string.Empty;
        TryCatchMethod.ActionTryCatch(() =>
        {
            _currentState = currentState;
            val = SendMessageOutDialog(message, ref exVal);
            if (val < 0)
            {
                return;
            }
            if (waite && !AppData.MessageSendingState.ContainsKey(val))
            {
                AppData.MessageSendingState.Add(val, new MessageSendingStateType
                {
                    ExtensionValue = exVal,
                    RequestId = 0,
                    CurrentTypeMessage = CurrentProtocol.CurrentSessionType == DataSessionType.Upload ? SendingType.Upload : SendingType.Download
                });
            }
            _sendingMesages.Add(val);
        });
        extentionVal = exVal;
        return val;
    }

    /// <summary>
    /// Sends mode=cancel unless the session is already closed or closing, and unbinds the repeat
    /// handler so no repeat answer is handled for the cancelled transfer.
    /// </summary>
    protected void SendMessageCanceled()
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            if (CurrentProtocol.SessionState == SessionState.Closed || CurrentProtocol.SessionState == SessionState.Closing)
            {
                return;
            }
            RepeatSessionAction = null;
            AddLog("Data session: Send (mode=cancel)", LogsState.Diagnostic);
            string extentionVal = string.Empty;
            SendMessage(MessageCanceled, StateSendingFile.CancelSession, ref extentionVal, true);
            CurrentProtocol.Cseq = extentionVal;
            CurrentProtocol.StateMessageFile = StateSendingFile.CancelSession;
        });
    }

    /// <summary>
    /// Needs a session that is not closed or closing and has an id, otherwise it goes back to
    /// NewTransaction. Each request gets a fresh SSRC. If a simple request cannot be sent, the
    /// session is marked Closed and the queue is tried again.
    /// </summary>
    protected void SendMessageDownload(DataSessionFileType fileTypeStr, string fileIDStr, string query)
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            if (CurrentProtocol.SessionState == SessionState.Closed || CurrentProtocol.SessionState == SessionState.Closing || string.IsNullOrEmpty(CurrentProtocol.SessionId))
            {               
                NewTransaction();
                return;
            }
            AddLog("Data session: Send (mode=download)", LogsState.Diagnostic);
            ResetTimerConnection();
            SSRC_ID = GetRandomSSRC;
            EchoCallback = null;
            string extentionVal = string.Empty;
            var sendingMesageID = SendMessage(MessageDownload(fileTypeStr, fileIDStr, query), StateSendingFile.DownloadFile, ref extentionVal, true);
            if (sendingMesageID > 0)
            {
                CurrentProtocol.SendingMesageID = sendingMesageID;
                CurrentProtocol.Cseq = extentionVal;
                CurrentProtocol.StateMessageFile = StateSendingFile.DownloadFile;
            }
            else if (SimpleDownload)
            {
                CurrentProtocol.SessionState = SessionState.Closed;
                NewTransaction();
            }
        });
    }

    /// <summary>
    /// Base returns ""; the session's local address is compared with it to detect address changes.
    /// </summary>
    protected virtual string GetMyIp
    {

        get
        {
            return string.Empty;
        }

    }

    /// <summary>
    /// Starts a new session: the hooks are bound, the state moves to Opening and local receiving is
    /// cancelled before the open is sent. If sending fails the work is requeued through
    /// StopCurrent; otherwise a 10-second wait for the answer is armed.
    /// </summary>
    protected virtual void SendOpenSession(DataSessionType dataSessionType)
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            AddLog("Data session: Open Session", LogsState.Diagnostic);
            Init();
            SequenceNumVal = 0;
            
            ClearSendingHistory();
            CurrentProtocol.SessionIpAddress = GetMyIp;
            CurrentProtocol.SessionState = SessionState.Opening;
            CurrentProtocol.CurrentSessionType = dataSessionType;
            CurrentProtocol.SessionId = string.Empty;
            CancelTransaction();
            FileCompletedEvent = null;
            EchoCallback = null;
            string extentionVal = string.Empty;
            var sendingMesageID = SendMessage(MessageOpen, StateSendingFile.OpenSession, ref extentionVal, true);
            if (sendingMesageID < 0)
            {
                CurrentProtocol.SessionState = SessionState.Closed;
                StopCurrent();
            }
            else
            {
                StartWaiteOpenAnswer(10000);
                CurrentProtocol.SendingMesageID = sendingMesageID;
                CurrentProtocol.Cseq = extentionVal;
                CurrentProtocol.StateMessageFile = StateSendingFile.OpenSession;
            }
        });
    }

    /// <summary>
    /// Answers a finish. A changed local address restarts the work. Otherwise RepeatAnswer is
    /// bound, receiving restarts if ranges are missing, and mode=repeat is sent. A simple session
    /// with nothing missing sends nothing and calls RepeatAnswer directly. Returns the message id,
    /// or -1 when skipped.
    /// </summary>
    protected long SendMessageAnswerFinish(List<LostDataType> lostData)
    {
        if (CurrentProtocol.SessionState == SessionState.Closed || CurrentProtocol.SessionState == SessionState.Closing)
        {
            return -1;
        }
        if (CurrentProtocol.SessionIpAddress != GetMyIp)
        {
            StopCurrent();
            return -1;
        }
        RepeatSessionAction = RepeatAnswer;
        var repeat = MessageAnswerFinish(lostData);
        if (lostData.Count > 0)
        {
            ReceiveDataSession(CurrentProtocol.DataType);
        }
        long sendingMesageID = 0;
        CurrentProtocol.LostDataCount = lostData.Count;
        string extentionVal = string.Empty;
        if (lostData.Count > 0 || !SimpleDownload)
        {
            sendingMesageID = SendMessage(repeat, StateSendingFile.FinishFile, ref extentionVal, true);
        }
        if (SimpleDownload && lostData.Count == 0)
        {
            RepeatAnswer(CurrentProtocol.SessionId);
        }
        if (sendingMesageID > 0)
        {
            CurrentProtocol.SendingMesageID = sendingMesageID;
            CurrentProtocol.Cseq = extentionVal;
            CurrentProtocol.StateMessageFile = StateSendingFile.FinishFile;
        }
        return sendingMesageID;
    }

    /// <summary>
    /// Sends the upload finish unless the session is closed or closing. A zero-length file is
    /// aborted instead. Upload and echo hooks are unbound first, so no further data is pushed for
    /// this file.
    /// </summary>
    protected void SendMessageUploadFinish()
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            if (CurrentProtocol.SessionState == SessionState.Closed || CurrentProtocol.SessionState == SessionState.Closing)
            {
                return;
            }
            EchoCallback = null;
            UploadSession = null;
            AddLog("Data session: Send (mode=finish)", LogsState.Diagnostic);
            if (CurrentProtocol.FileLenght == 0)
            {
                AbortConnection();
                return;
            }
            string extentionVal = string.Empty;
            _lockTransactionFinish = DateTime.Now;
            var sendingMesageID = SendMessage(MessageUploadFinish, StateSendingFile.FinishFile, ref extentionVal, true);
            if (sendingMesageID > 0)
            {
                CurrentProtocol.SendingMesageID = sendingMesageID;
                CurrentProtocol.Cseq = extentionVal;
                CurrentProtocol.StateMessageFile = StateSendingFile.FinishFile;
            }
        });
    }

    /// <summary>
    /// Sends the upload request only when a session id exists, with a fresh SSRC for the data
    /// stream.
    /// </summary>
    protected void SendMessageUpload()
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            if (string.IsNullOrEmpty(CurrentProtocol.SessionId))
            {
                return;
            }
            SSRC_ID = GetRandomSSRC;
            string extentionVal = string.Empty;

            AddLog("Data session: Send (mode=upload)", LogsState.Diagnostic);
            var sendingMesageID = SendMessage(MessageUpload, StateSendingFile.UploadFile, ref extentionVal, true);
            if (sendingMesageID > 0)
            {
                CurrentProtocol.SendingMesageID = sendingMesageID;
                CurrentProtocol.Cseq = extentionVal;
                CurrentProtocol.StateMessageFile = StateSendingFile.UploadFile;
            }
        });
    }

    /// <summary>
    /// Closes the current session unless it is already Closing, or Closed without an abort. Simple
    /// sessions are only marked Closed. Otherwise the state goes to Closing until ClosedSession or
    /// SendMessageSuccess, and a failed send marks it Closed and moves on.
    /// </summary>
    protected virtual void SendMessageClose()
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            if ((CurrentProtocol.SessionState == SessionState.Closed && !_aborted) || CurrentProtocol.SessionState == SessionState.Closing)
            {
                return;
            }
            ClearSendingHistory();
            RepeatSessionAction = null;
            if (SimpleDownload)
            {
                CurrentProtocol.SessionState = SessionState.Closed;
            }
            else
            {
                CurrentProtocol.SessionState = SessionState.Closing;
                string extentionVal = string.Empty;
                var sendingMesageID = SendMessage(MessageClose(CurrentProtocol.SessionId), StateSendingFile.CloseSession, ref extentionVal, true);
                if (sendingMesageID > 0)
                {
                    CurrentProtocol.SendingMesageID = sendingMesageID;
                    CurrentProtocol.Cseq = extentionVal;
                    CurrentProtocol.StateMessageFile = StateSendingFile.CloseSession;
                }
                else
                {
                    CurrentProtocol.SessionState = SessionState.Closed;
                    NewTransaction();
                }
            }
        });
    }

    /// <summary>
    /// One buffered payload of a non-attachment download; DataWriter writes Packet at the byte
    /// offset in TimeStamp, and PacketSize is set to the packet's length.
    /// </summary>
    public class BufferPacket
    {
        public long TimeStamp;
        public byte[] Packet;
        public int PacketSize;
    }
}
