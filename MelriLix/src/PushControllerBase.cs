/*
 * Tracks notification state and routes it to overridable hooks. Each Show or New method formats a
 * time-stamped line and inserts it at the front of a per-type list: alarms, call alerts, tasks by
 * name or messages by chat. It then passes the newest five lines plus the total count to
 * SendNotify, and often calls ShowToast too. SendNotify, ShowToast, OnMainThread, AddLog and the
 * other virtual hooks do nothing here, so a subclass supplies the actual display. ClearByType and
 * its callers empty those lists, and GetNotifyId hands out stable numeric ids per type and key.
 */
using System;
using System.Linq.Expressions;
using System.Collections.Generic;
using System.IO;

public class PushControllerBase
{
    protected int _valProgress;

    /// <summary>
    /// Download, upload and waiting states collapse to DownloadUpload, so all three share one
    /// notification channel per item.
    /// </summary>
    protected TypeNotify GetNotifyType(TypeNotify typeNotify)
    {
        if (typeNotify == TypeNotify.DownloadUpload || typeNotify == TypeNotify.Downloading || typeNotify == TypeNotify.Waiting)
            typeNotify = TypeNotify.DownloadUpload;
        return typeNotify;
    }
    /// <summary>
    /// Returns the id stored for the type plus infoId. When the key is absent it allocates the next
    /// id from 10001 upward if create is true, or returns -1 if create is false. For example, the
    /// first new key gets 10001, and Downloading and Waiting for the same infoId both map to the
    /// DownloadUpload key and share one id.
    /// </summary>
    protected int GetNotifyId(TypeNotify typeNotify, string infoId, bool create = true)
    {
        typeNotify = GetNotifyType(typeNotify);
        // The key is the type name with infoId appended, so an empty infoId gives one key per
        // type.
        string key = typeNotify.ToString() + infoId;
        if (ChannelID.ContainsKey(key))
            return ChannelID[key];

        if (create)
        {
            _channelId++;
            ChannelID.Add(key, _channelId);
            return _channelId;
        }
        return -1;
    }

    protected List<string> AlarmsList = new List<string>();
    protected List<string> CallsAlertList = new List<string>();
    /// <summary>
    /// Task lines are keyed by task name; new lines go to index 0, so each list runs newest first.
    /// </summary>
    protected Dictionary<string, List<string>> TasksList = new Dictionary<string, List<string>>();
    /// <summary>
    /// Holds item uuids from upload and download events, one added per event.
    /// </summary>
    protected List<string> Attachments = new List<string>();

    protected Dictionary<string, int> ChannelID = new Dictionary<string, int>();
    /// <summary>
    /// Incremented before each use, so ids start at 10001. ClearAll resets neither this nor the
    /// ChannelID map, so ids stay stable for the object's life.
    /// </summary>
    protected int _channelId = 10000;

    /// <summary>
    /// Message lines keyed by chat id, newest first.
    /// </summary>
    protected Dictionary<string, List<string>> MessagesList = new Dictionary<string, List<string>>();

    /// <summary>
    /// Empties every line list but leaves channel ids and the transfer tracking fields untouched.
    /// </summary>
    public virtual void ClearAll()
    {

        TryCatchMethod.ActionTryCatch(() =>
            {
                
                AlarmsList.Clear();
                CallsAlertList.Clear();
                TasksList.Clear();
                Attachments.Clear();
                MessagesList.Clear();
            });
    }

    public void Reconnect()
    {
        HideCallNotification();
    }


    public virtual void ClearAlertAlarmCall()
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            AlarmsList.Clear();
            CallsAlertList.Clear();
        });
    }
    /// <summary>
    /// Uuid and label of the transfer currently in progress, set by UploadDownloadEvent while a
    /// download or upload runs.
    /// </summary>
    protected string _dowloadingUUID = string.Empty;
    protected string _dowloadingName = string.Empty;
    /// <summary>
    /// With clearList false nothing is cleared. For Message and Job, a non-empty infoId empties
    /// only that key's list and keeps the key, while an empty infoId drops all keys. For transfer
    /// types, a non-empty infoId removes one occurrence of that uuid. Types not listed in the
    /// switch are ignored here.
    /// </summary>
    public virtual void ClearByType(TypeNotify notifyType, bool clearList = true, string infoId = "")
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            if (clearList)
            {

                switch (notifyType)
                {
                    case TypeNotify.Alarm:
                        AlarmsList?.Clear();
                        break;
                    case TypeNotify.CallAlert:
                        CallsAlertList?.Clear();
                        break;
                    case TypeNotify.Message:
                        if (!string.IsNullOrEmpty(infoId))
                        {
                            if (MessagesList.ContainsKey(infoId))
                                MessagesList[infoId].Clear();
                        }
                        else
                            MessagesList?.Clear();
                        break;
                    case TypeNotify.Job:
                        if (!string.IsNullOrEmpty(infoId))
                        {
                            if (TasksList.ContainsKey(infoId))
                                TasksList[infoId].Clear();
                        }
                        else
                            TasksList?.Clear();
                        break;

                    case TypeNotify.DownloadUpload:
                    case TypeNotify.Downloading:
                    case TypeNotify.Waiting:
                        if (!string.IsNullOrEmpty(infoId))
                        {
                            if (Attachments.Contains(infoId))
                                Attachments.Remove(infoId);
                        }
                        else
                            Attachments?.Clear();
                        break;
                }
            }
        });
    }
    /// <summary>
    /// Returns at most the first five items, which are the five newest because callers insert at
    /// index 0; e.g. a list of eight yields items 0 to 4.
    /// </summary>
    public string[] GetRangeItem(List<string> list)
    {
        try
        {
            if (list.Count > 5)
                return list.GetRange(0, 5).ToArray();
            return list.ToArray();
        }
        catch (Exception e)
        {
            var error = e.StackTrace;
            // Failures are passed to the AddLog hook with the stack trace, and the whole list is
            // returned.
            AddLog(error, LogsState.Error);
            return list.ToArray();
        }
    }
    public virtual void AddLog(string message, LogsState state)
    {
    }
    /// <summary>
    /// In this class's switch those five types match no case, so any effect comes from an override
    /// of ClearByType.
    /// </summary>
    public void HideCallNotification()
    {
        TryCatchMethod.ActionTryCatch(() =>
            {
                ClearByType(TypeNotify.Call);
                ClearByType(TypeNotify.EndCall);
                ClearByType(TypeNotify.GroupCall);
                ClearByType(TypeNotify.HomeGroup);
                ClearByType(TypeNotify.Error);
            });
    }
    public void ResetConnectoionState()
    {
        AppData.ConnectionState = ProblemType.NoProblem;
    }
    /// <summary>
    /// Shows the internet-problem hook for any ConnectionState other than NoProblem and hides it
    /// otherwise.
    /// </summary>
    public void UpdateConnectionState()
    {
        if (AppData.ConnectionState == ProblemType.NoProblem)
        {
            InternetProblemHide();

        }
        else
        {
            InternetProblemShow();
        }
    }
    public virtual void PlayError()
    {
    }
    public virtual bool ToastNotification { get { return false; } }
    public virtual string CurrentWindow { get { return string.Empty; } }
    public virtual void OnMainThread(Action action) { }

    #region Download UploadService

    public virtual string GetFileName(string filePath)
    {
        return Path.GetFileName(filePath);
    }

    /// <summary>
    /// Static, so all instances share one progress handler subscription.
    /// </summary>
    protected static Action<string> _uploadUpdateNotification;
    /// <summary>
    /// Detaches the previous handler from EventManager.UploadUpdateNotification before attaching
    /// the new one, keeping at most one subscribed; assigning null only detaches.
    /// </summary>
    protected static Action<string> UploadUpdateNotification
    {
        set
        {
            if (_uploadUpdateNotification != null)
                EventManager.UploadUpdateNotification -= _uploadUpdateNotification;
            if (value != null)
                EventManager.UploadUpdateNotification += value;
            _uploadUpdateNotification = value;
        }
    }

    public void StopUpdate()
    {
        UploadUpdateNotification = null;
    }

    /// <summary>
    /// Turns a transfer state change into a notification line. The body runs through OnMainThread,
    /// which does nothing in this class, so it takes effect only where an override invokes the
    /// action.
    /// </summary>
    public void UploadDownloadEvent(string filePath, string uuid, FileStateType state, string reason, bool music, bool registration, bool autoDownload, DataSessionType dataSessionType, string fileName, string chatId)
    {
        // Automatic downloads produce no notification at all.
        if (autoDownload)
            return;
        OnMainThread(() =>
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                string messageText = "";
                // Registration uploads use a localized label and the fixed uuid "registration", so
                // they share one entry.
                if (registration)
                {
                    fileName = Localize.CurrentLanguage.Text_RegisterData;
                    uuid = "registration";
                }
                else
                {
                    TryCatchMethod.ActionTryCatch(() =>
                    {
                        if (string.IsNullOrEmpty(fileName))
                            fileName = GetFileName(filePath);
                    });
                }
                // Without a name there is nothing to show, so the event is dropped.
                if (string.IsNullOrEmpty(fileName))
                    return;
                // Removes one earlier Attachments entry for this uuid before one is added again
                // below, so repeated events for an item don't pile up entries.
                ClearByType(TypeNotify.Waiting, infoId: uuid);
                // The in-progress marker is cleared once the tracked item reaches any state other
                // than uploading or downloading.
                if (_dowloadingUUID == uuid && state != FileStateType.Uploading && state != FileStateType.Downloading)
                    _dowloadingUUID = string.Empty;

                switch (state)
                {
                    case FileStateType.Waiting:
                        messageText = dataSessionType == DataSessionType.Upload ? Localize.CurrentLanguage.Text_WaitingUpload : Localize.CurrentLanguage.Text_WaitingDownload;
                        break;
                    case FileStateType.Aborted:
                        messageText = Localize.CurrentLanguage.Text_MessageAborted;
                        break;
                    case FileStateType.Uploaded:
                        messageText = Localize.CurrentLanguage.Text_Uploaded;
                        break;
                    case FileStateType.Failure:
                        messageText = Localize.CurrentLanguage.Text_MessageFailure;
                        break;
                    case FileStateType.Uploading:
                        // An in-progress state without a uuid is dropped before anything is shown.
                        if (string.IsNullOrEmpty(uuid))
                            return;
                        messageText = Localize.CurrentLanguage.Text_Uploading;
                        break;
                    case FileStateType.Downloaded:
                        messageText = Localize.CurrentLanguage.Text_Downloaded;
                        break;
                    case FileStateType.Downloading:
                        if (string.IsNullOrEmpty(uuid))
                            return;
                        messageText = Localize.CurrentLanguage.Text_Downloading;
                        break;
                    case FileStateType.FailureCreateFile:
                        messageText = Localize.CurrentLanguage.Text_MessageFailureCreateFile;
                        break;
                }

                if (music && !autoDownload)
                    PlayError();

                // The line is the state text in quotes, two spaces, then the file name, e.g.
                // "Uploaded"  photo.jpg.
                string fileText = $"\"{messageText}\"  " + fileName;
                if (!autoDownload && ToastNotification)
                {

                    string title = Localize.CurrentLanguage.Notification_DownloadUpload;

                    ShowToast(title, fileText);
                }
                Attachments.Add(uuid);
                string messageTime = TimeNowStr + " " + fileText;
                List<string> list = new List<string>();
                list.Add(messageTime);
                var messages = GetRangeItem(list);

                var type = TypeNotify.DownloadUpload;

                switch (state)
                {
                    case FileStateType.Waiting:
                        type = TypeNotify.Waiting;
                        break;
                    case FileStateType.Downloading:
                    case FileStateType.Uploading:
                        // In-progress transfers subscribe UpdateAttachments for progress updates
                        // and record the item as the current transfer; uploads also use the
                        // Downloading type.
                        UploadUpdateNotification = UpdateAttachments;
                        _dowloadingName = TimeNowStr + " \"" + fileName + "\"";
                        _dowloadingUUID = uuid;
                        type = TypeNotify.Downloading;
                        break;
                }

                // Clickable, silent and shown in the foreground, tagged with the chat id and uuid.
                SendNotify(messages, 1, type, true, false, true, infoId: chatId, uuid: uuid);
            });
        });
    }

    #endregion

    #region Alarm

    /// <summary>
    /// Maps the sending type to its alarm notification type, and any type not listed falls back to
    /// the generic Alarm. The single line is sent clickable and silent.
    /// </summary>
    public void ShowAlarmNotification(string message, SendingType type)
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            TypeNotify notyType = TypeNotify.Alarm;
            switch (type)
            {
                case SendingType.Emergency:
                    notyType = TypeNotify.AlarmEmg;
                    break;
                case SendingType.Police:
                    notyType = TypeNotify.AlarmPolice;
                    break;
                case SendingType.Firefighters:
                    notyType = TypeNotify.AlarmFire;
                    break;
                case SendingType.ChekInTimer:
                    notyType = TypeNotify.AlarmLW;
                    break;
                case SendingType.FirstAid:
                    notyType = TypeNotify.AlarmFAid;
                    break;
                case SendingType.LowBattery:
                    notyType = TypeNotify.AlarmLowBattery;
                    break;
                case SendingType.Shake:
                    notyType = TypeNotify.AlarmShake;
                    break;
                case SendingType.Mandown:
                    notyType = TypeNotify.AlarmManDown;
                    break;
                case SendingType.NoMovements:
                    notyType = TypeNotify.AlarmNoMovements;
                    break;
            }
            SendNotify(new string[] { message }, 1, notyType, true, false);
        });
    }

    #endregion

    protected virtual void UpdateAttachments(string uuid)
    {
    }

    #region CheckInTimer
    public void HideCheckInTimerNotification()
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            ClearByType(TypeNotify.CheckinTimer);
        });
    }

    public void ShowCheckInTimerNotification(string message)
    {
        TryCatchMethod.ActionTryCatch(() =>
       {
           SendNotify(new string[] { message }, 1, TypeNotify.CheckinTimer, true, false);
       });
    }
    #endregion

    #region ERROR
    /// <summary>
    /// The system notification is sent only while the app is in the background, but the toast is
    /// shown in either case.
    /// </summary>
    public void ShowErrorNotification(string message)
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            if (AppData.AppInBackground)
                SendNotify(new string[] { message }, 1, TypeNotify.Error, true, false);
            string title = Localize.CurrentLanguage.PTT_Error;
            ShowToast(title, message);

        });
    }
    #endregion
    /// <summary>
    /// Same background-only notification and always-shown toast as ShowErrorNotification, under the
    /// home-group type and title.
    /// </summary>
    public void ShowHomeNotification(string message)
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            if (AppData.AppInBackground)
                SendNotify(new string[] { message }, 1, TypeNotify.HomeGroup, true, false);

            string title = Localize.CurrentLanguage.Notification_HomeGroup;
            ShowToast(title, message);
        });
    }

    #region Recent
    public virtual bool MessageWindow { get { return true; } }
    /// <summary>
    /// Each call sends only its own line with a count of 1, since recent items are not kept in a
    /// list. The toast has an empty title and the RecentCalls type.
    /// </summary>
    public void ShowRecentNotification(MessageKeyType userName, string message, TypeNotify typeNotify)
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            string messageTime = (TimeNowStr) + " " + userName.UserName + ": " + message;

            SendNotify(GetRangeItem(new List<string> { messageTime }), 1, typeNotify, true, true, true);
            if (ToastNotification)
            {
                string title = Localize.CurrentLanguage.Notification_YouHaveANewMessage;
                ShowToast("", messageTime, TypeNotify.RecentCalls);
            }
        });
    }
    #endregion

    #region Messages
    /// <summary>
    /// Skips the notification when the target chat is already open. With toasts off or
    /// MessageWindow set, protocol 28 and above compares chatId with the open chat. Older protocols
    /// derive the chat id from the sender, ignore the user's own messages, and compare the chat's
    /// MktID. Being in the background always counts as not visible.
    /// </summary>
    public void ShowMessageNotification(MessageKeyType userKey, string chatId, MessageType message, string userName)
    {
        TryCatchMethod.ActionTryCatch(() =>
       {
           bool isVisible = false;
           string chatName = string.Empty;
           MesagesUserType chat = null;
           if (!ToastNotification || MessageWindow)
           {
               if (AppData.CurrentProtocolVersion >= 28)
               {
                   if (chatId.Equals(AppData.ChatControllerData.ChatId))
                       isVisible = true;
               }
               else
               {
                   if (!AppData.MySelf(userKey))
                   {

                       // On older protocols chatId is replaced here, so the derived id is also
                       // used as the list key and infoId below.
                       chatId = CustomizeData.GetMessageId(userKey);
                       chat = AppData.GetChat(chatId);
                       if (chat != null && chat.MktID.Equals(AppData.ChatControllerData.ChatId))
                           isVisible = true;
                   }
               }
           }
           if (AppData.AppInBackground)
               isVisible = false;
           if (isVisible)
               return;
           if (chat == null)
               chat = AppData.GetChat(chatId);
           if (chat != null)
               chatName = chat.ChatName;

           string notyContainer = TimeNowStr;
           // Group chats add the sender's name after the time, and the text falls back to the
           // attachment's file name when empty.
           if (chat != null && chat.Mkt.TypeUser == TypeSwich.Group)
               notyContainer += " " + userName;

           notyContainer += ": ";
           if (!string.IsNullOrEmpty(message.MessageText))
               notyContainer += message.MessageText;
           else if (message.Attachment != null) notyContainer += message.Attachment.FileName;

           // A null chat id falls back to the fixed key defaultChat, so its lines still have a
           // list.
           var messageKey = chatId ?? "defaultChat";
           if (!MessagesList.ContainsKey(messageKey))
               MessagesList.Add(messageKey, new List<string>());
           MessagesList[messageKey].Insert(0, notyContainer);

           // Sends the newest five lines with the chat's full line count and the chat name as
           // title; the toast below is not gated on ToastNotification.
           SendNotify(GetRangeItem(MessagesList[messageKey]), MessagesList[messageKey].Count, TypeNotify.Message, true, !isVisible, true, chatName, infoId: chatId);

           string title = Localize.CurrentLanguage.Notification_YouHaveANewMessage;
           ShowToast(title, notyContainer, TypeNotify.Message, chatId);

       });
    }
    #endregion

    #region Tasks
    /// <summary>
    /// Inserts a time-stamped status line at the front of the task's own list and notifies with its
    /// newest five lines. The toast is skipped while the jobs window is current or toasts are off.
    /// NewTask does the same with a different toast title.
    /// </summary>
    public virtual void ChangedTask(string taskName, string taskStatus)
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            string notyJobContainer = taskName + ": " + taskStatus;
            if (!TasksList.ContainsKey(taskName))
                TasksList.Add(taskName, new List<string>());
            TasksList[taskName].Insert(0, TimeNowStr + " " + notyJobContainer);



            SendNotify(GetRangeItem(TasksList[taskName]), TasksList[taskName].Count, TypeNotify.Job, true, true, true, taskName, infoId: taskName);

            if (CurrentWindow != "JobsActivity" && ToastNotification)
            {
                string title = Localize.CurrentLanguage.Notification_ChangedTask;
                ShowToast(title, notyJobContainer, TypeNotify.Job, taskName);
            }
        });
    }
    public virtual void NewTask(string taskName, string taskMessage)
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            string notyJobContainer = taskName + ": " + taskMessage;
            if (!TasksList.ContainsKey(taskName))
                TasksList.Add(taskName, new List<string>());
            TasksList[taskName].Insert(0, TimeNowStr + " " + notyJobContainer);

            SendNotify(GetRangeItem(TasksList[taskName]), TasksList[taskName].Count, TypeNotify.Job, true, true, true, taskName, infoId: taskName);

            if (CurrentWindow != "JobsActivity" && ToastNotification)
            {
                string title = Localize.CurrentLanguage.Notification_YouHaveANewTask;
                ShowToast(title, notyJobContainer, TypeNotify.Job, taskName);
            }
        });
    }
    #endregion


    public string CurrentLanguage
    {
        get
        {
            return AppData.CurrentLanguage;
        }
    }

    /// <summary>
    /// Formats the app's current time with the format and culture chosen for the current language.
    /// timeString starts empty and is only replaced when the formatting call completes.
    /// </summary>
    public string TimeNowStr
    {
        get
        {
            string timeString = String.Empty;
            TryCatchMethod.ActionTryCatch(() =>
            {
                timeString = AppData.DataTimeNow.ToString(AppData.TimeString(Localize.CurrentLanguageEnums(CurrentLanguage)), AppData.CultureScreen(Localize.CurrentLanguageEnums(CurrentLanguage)));
            });
            return timeString;
        }
    }

    /// <summary>
    /// Alarm lines are only added and sent while the app is in the background; in the foreground
    /// the call returns before touching AlarmsList.
    /// </summary>
    public void ShowAlarmNotification(MessageKeyType userKey, string userName)
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            if (!AppData.AppInBackground)
                return;
            string notyJobContainer = Localize.CurrentLanguage.Notification_ALARM;

            notyJobContainer += ": " + userName;

            AlarmsList.Insert(0, TimeNowStr + " " + notyJobContainer);
            SendNotify(GetRangeItem(AlarmsList), AlarmsList.Count, TypeNotify.Alarm, true, false);
        });
    }

    #region CallAlert 
    /// <summary>
    /// Unlike ShowCallAlertNotification, this always shows a toast and records the line whether or
    /// not the app is in the background, and the notification is shown in the foreground too.
    /// </summary>
    public void ShowCallAlertStateNotification(MessageKeyType userKey, string textTitle)
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            string title = userKey.UserName;
            string title1 = Localize.CurrentLanguage.Notify_CallAlert + ": " + textTitle;

            ShowToast(title1, title);
            CallsAlertList.Insert(0, TimeNowStr + " " + title + ": " + textTitle);
            SendNotify(GetRangeItem(CallsAlertList), CallsAlertList.Count, TypeNotify.CallAlert, true, false, true);
        });
    }

    public void ShowCallAlertNotification(MessageKeyType userKey, string userName)
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            if (!AppData.AppInBackground)
                return;
            string notyJobContainer = Localize.CurrentLanguage.Notify_CallAlert;

            notyJobContainer += ": " + userName;
            CallsAlertList.Insert(0, TimeNowStr + " " + notyJobContainer);
            SendNotify(GetRangeItem(CallsAlertList), CallsAlertList.Count, TypeNotify.CallAlert, true, false);
        });
    }
    #endregion

    #region  Notification
    /// <summary>
    /// Existing call notifications are cleared first, even in the foreground. A new one is sent
    /// only in the background, as Call for private calls and GroupCall otherwise.
    /// </summary>
    public void ShowCallNotification(string userName, bool privateCall)
    {
        TryCatchMethod.ActionTryCatch(() =>
        {

            HideCallNotification();
            if (!AppData.AppInBackground)
                return;
            string title = TimeNowStr + " " + userName;
            if (privateCall)
                SendNotify(new string[] { title }, 1, TypeNotify.Call, true, false);
            else
                SendNotify(new string[] { title }, 1, TypeNotify.GroupCall, true, false);
        });
    }
    #endregion

    public virtual void InternetProblemShow(bool reconnect = false)
    {

    }
    public virtual void InternetProblemHide(bool ok200messageReceive = false)
    {
    }
    /// <summary>
    /// Hook that displays a notification; callers pass up to the five newest lines plus the full
    /// count, and it is empty in this class.
    /// </summary>
    public virtual void SendNotify(string[] messages, int countList, TypeNotify notifyType, bool clickable, bool soundEnable, bool showInForeground = false, string title = "", string sound = "", string infoId = "", string uuid = "")
    {


    }
    public virtual void ShowToast(string textTitle, string textMessage, TypeNotify type = TypeNotify.None, string info = "")
    {


    }
}
