/*
 * Turns app events (messages, tasks, alarms, calls, file transfers and connection state) into
 * system notifications and toasts, keeping per-category lists of recent lines newest first. Each
 * public action runs its body through ActionTryCatch, and display goes through SendNotify,
 * ShowToast and the sound hooks. All of these are empty here, so a body runs only if a subclass's
 * ActionTryCatch invokes the delegate. AppInBackground, ToastNotification and CurrentWindow decide
 * whether an event goes to the lists, to a toast, or both. File transfers also keep uuid-keyed
 * dictionaries and track one in-progress transfer.
 */
using System;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// Notification controller.
/// </summary>
public class NotificationControllerBase
{
    /// <summary>
    /// Read by UpdateConnectionState and ConnectionState; ResetConnectoionState sets it back to
    /// NoProblem.
    /// </summary>
    protected ProblemType _lastState;
    protected int _valProgress = 0;

    /// <summary>
    /// Static, so a single UploadUpdateNotification subscription is shared by all instances; the
    /// setter below replaces it.
    /// </summary>
    protected static Action<string> _uploadUpdateNotification;

    /// <summary>
    /// Each list gains new lines at index 0, so the first five returned by GetRangeItem are the
    /// newest.
    /// </summary>
    protected List<string> AlarmsList = new List<string>();
    protected List<string> CallsAlertList = new List<string>();
    protected List<string> TasksList = new List<string>();

    /// <summary>
    /// Maps a uuid to a timestamped status line for transfers in a final state; AttachmentsWaiting
    /// does the same for queued transfers. UploadDownloadEvent removes a uuid from both before
    /// adding it, so it sits in at most one of them.
    /// </summary>
    protected Dictionary<string, string> Attachments = new Dictionary<string, string>();
    protected Dictionary<string, string> AttachmentsWaiting = new Dictionary<string, string>();

    protected List<string> MessagesList = new List<string>();

    /// <summary>
    /// The uuid and display line of the transfer currently shown as in progress. The uuid is
    /// cleared once that transfer reports any other state.
    /// </summary>
    protected string _dowloadingUUID = string.Empty;
    protected string _dowloadingName = string.Empty;

    /// <summary>
    /// The base version does not run the delegate, so every wrapped body below stays idle until a
    /// subclass overrides this.
    /// </summary>
    public virtual void ActionTryCatch (Action action) {}

    public virtual void ClearAll() {
        ActionTryCatch(delegate {
            AlarmsList.Clear ();
            CallsAlertList.Clear ();
            TasksList.Clear ();
            Attachments.Clear ();
            AttachmentsWaiting.Clear ();
            MessagesList.Clear ();
        });
    }

    /// <summary>
    /// HideCallNotification asks ClearByType for Call, GroupCall and HomeGroup. The base switch has
    /// no list for these types, so nothing is cleared unless ClearByType is overridden.
    /// </summary>
    public void Reconnect() {
        HideCallNotification();
    }

    public virtual void ClearAlertAlarmCall() {
        ActionTryCatch(delegate {
            AlarmsList.Clear ();
            CallsAlertList.Clear ();
        });
    }

    /// <summary>
    /// With clearList false, nothing is cleared here. Types without a case, such as Downloading,
    /// also clear no list.
    /// </summary>
    public virtual void ClearByType(TypeNotify notifyType, bool clearList = true) {
        ActionTryCatch(delegate {
            if (!clearList) {
                return;
            }

            switch (notifyType) {
            case TypeNotify.Alarm:
                AlarmsList.Clear();
                break;
            case TypeNotify.CallAlert:
                CallsAlertList.Clear();
                break;
            case TypeNotify.Message:
                MessagesList.Clear();
                break;
            case TypeNotify.Job:
                TasksList.Clear();
                break;
            case TypeNotify.DownloadUpload:
                Attachments.Clear();
                break;
            case TypeNotify.Waiting:
                AttachmentsWaiting.Clear();
                break;
            default:
                break;
            }
        });
    }

    /// <summary>
    /// Returns the first five entries as a new list, or the same list object when it holds five or
    /// fewer. For seven entries it returns items 0 to 4.
    /// </summary>
    public List<string> GetRangeItem(List<string> list) {
        try {
            return list.Count > 5 ? list.GetRange(0, 5) :list;
        } catch (Exception e) {
            var details = e.StackTrace;
            AddLog(details, LogsState.Error);
            return list;
        }
    }

    public virtual void AddLog(string message, LogsState state) {}

    public void HideCallNotification() {
        ActionTryCatch(delegate {
            ClearByType(TypeNotify.Call);
            ClearByType(TypeNotify.GroupCall);
            ClearByType(TypeNotify.HomeGroup);
        });
    }

    public void ResetConnectoionState() {
        _lastState = ProblemType.NoProblem;
    }

    /// <summary>
    /// Any state other than NoProblem shows the connection problem.
    /// </summary>
    public void UpdateConnectionState() {
        if (_lastState == ProblemType.NoProblem) {
            InternetProblemHide();
        } else {
            InternetProblemShow();
        }
    }

    public virtual void PlayError() {}

    /// <summary>
    /// With these defaults, no toast is shown, no background-only branch runs, and no window check
    /// matches.
    /// </summary>
    public virtual bool ToastNotification {
        get {
            return false;
        }
    }

    public virtual bool AppInBackground {
        get {
            return false;
        }
    }

    public virtual string CurrentWindow {
        get {
            return string.Empty;
        }
    }

    public virtual void OnMainThread(Action action) {}

    public virtual string GetFileName(string filePath) {
        return Path.GetFileName(filePath);
    }

    /// <summary>
    /// Detaches the previous handler before attaching the new one, so repeated progress events do
    /// not stack subscriptions.
    /// </summary>
    protected static Action<string> UploadUpdateNotification {
        set {
            if (_uploadUpdateNotification != null) {
                EventManager.UploadUpdateNotification -= _uploadUpdateNotification;
            }

            if (value != null) {
                EventManager.UploadUpdateNotification += value;
            }

            _uploadUpdateNotification = value;
        }
    }

    /// <summary>
    /// Uploads the download event.
    /// </summary>
    /// <param name="filePath">File path.</param>
    /// <param name="uuid">Uuid.</param>
    /// <param name="state">State.</param>
    /// <param name="reason">Reason.</param>
    /// <param name="music">If set to <c>true</c> music.</param>
    public void UploadDownloadEvent(string filePath, string uuid, MessageState state, string reason, bool music, bool registration = false) {
        // The whole update runs through OnMainThread, which is empty in this class.
        OnMainThread(delegate {
            ActionTryCatch(delegate {
                var stateString = string.Empty;
                var fileName = string.Empty;

                if (!registration) {
                    // Wrapped separately, so a failure leaves fileName empty and the check below
                    // ends the event quietly.
                    ActionTryCatch (delegate {
                        fileName = GetFileName(filePath);
                    });
                } else {
                    // Registration events all share the fixed uuid "registration", so a newer one
                    // replaces the older entry.
                    fileName = Localize.CurrentLanguage.Text_RegisterData;;
                    uuid = "registration";
                }

                if (string.IsNullOrEmpty(fileName)) {
                    return;
                }

                // Any non-progress state for the in-progress uuid ends that transfer: the uuid is
                // cleared and ClearByType is asked to clear the Downloading category.
                if (_dowloadingUUID == uuid && (state != MessageState.Uploading && state != MessageState.Downloading)) {
                    _dowloadingUUID = string.Empty;
                    ClearByType(TypeNotify.Downloading);
                }

                // States without a case leave stateString empty, so the message then starts with
                // the two spaces before the quoted name.
                switch (state) {
                case MessageState.Waiting:
                    stateString = Localize.CurrentLanguage.Text_WaitingUpload;
                    break;
                case MessageState.Aborted:
                    stateString = Localize.CurrentLanguage.Text_MessageAborted;
                    break;
                case MessageState.Uploaded:
                    stateString = Localize.CurrentLanguage.Text_Uploaded;
                    break;
                case MessageState.Failure:
                    stateString = Localize.CurrentLanguage.Text_MessageFailure;
                    break;
                case MessageState.Uploading:
                    stateString = Localize.CurrentLanguage.Text_Uploading;
                    break;
                case MessageState.Downloaded:
                    stateString = Localize.CurrentLanguage.Text_Downloaded;
                    break;
                case MessageState.Downloading:
                    stateString = Localize.CurrentLanguage.Text_Downloading;
                    break;
                case MessageState.FailureCreateFile:
                    stateString = Localize.CurrentLanguage.Text_Downloading;
                    break;
                default:
                    break;
                }

                if (music) {
                    PlayError();
                }

                // If the state text is X and the file name is a.pdf, the message is X, two spaces,
                // then a.pdf in double quotes.
                var message = stateString + "  \"" + fileName + "\"";
                var toastTitle = Localize.CurrentLanguage.Notification_DownloadUpload;

                if (ToastNotification) {
                    ShowToast(toastTitle, message);
                }

                // Removing the uuid from both dictionaries first keeps the Add below from throwing
                // on a repeated uuid, and leaves only its newest status.
                if (Attachments.ContainsKey(uuid)) {
                    Attachments.Remove(uuid);
                }

                if (AttachmentsWaiting.ContainsKey(uuid)) {
                    AttachmentsWaiting.Remove(uuid);
                }

                List<string> attachments = new List<string>();

                // Progress states attach UpdateAttachments to
                // EventManager.UploadUpdateNotification and replace the in-progress line, so only
                // the latest transfer is shown as running.
                if (state == MessageState.Downloading || state == MessageState.Uploading) {
                    UploadUpdateNotification = UpdateAttachments;

                    _dowloadingName = TimeNowStr + " \"" + fileName + "\"";
                    _dowloadingUUID = uuid;

                    // The in-progress notice is sent once, whatever Attachments holds.
                    foreach (var item in Attachments) {
                        if (item.Key != uuid) {
                            attachments.Insert(0, item.Value);
                        }
                    }

                    // Sent as a single line with count 1 and showInForeground set to true.
                    SendNotify(GetRangeItem(new List<string>() {_dowloadingName}), 1, TypeNotify.Downloading, true, false, true);
                } else if (state == MessageState.Waiting) {
                    var time = TimeNowStr + " " + message;
                    AttachmentsWaiting.Add(uuid, time);

                    // Inserting at index 0 reverses the enumeration order, so entries enumerated
                    // as A, B, C are listed as C, B, A. The count passed is the full total, even
                    // when GetRangeItem trims the lines to five.
                    foreach (var item in AttachmentsWaiting) {
                        attachments.Insert(0, item.Value);
                    }

                    if (attachments.Count > 0) {
                        SendNotify(GetRangeItem(attachments), attachments.Count, TypeNotify.Waiting, true, false, true);
                    }

                } else {
                    // Every other state, including Aborted, Failure and the finished states, is
                    // stored in Attachments as a final entry.
                    var time = TimeNowStr + " " + message;

                    Attachments.Add(uuid, time);

                    foreach (var item in Attachments) {
                        attachments.Insert(0, item.Value);
                    }

                    if (attachments.Count > 0) {
                        SendNotify(GetRangeItem(attachments), attachments.Count, TypeNotify.DownloadUpload, true, false, true);
                    }
                }

                // Clears the Waiting category once no uuid is queued, for example after a queued
                // upload reported Uploading and was removed above.
                if (AttachmentsWaiting.Count == 0) {
                    ClearByType(TypeNotify.Waiting);
                }
            });
        });
    }

    /// <summary>
    /// Attached to EventManager.UploadUpdateNotification whenever a transfer reports progress.
    /// </summary>
    protected virtual void UpdateAttachments(string uuid) {}

    public void ShowHomeNotification(string message) {
        ActionTryCatch(delegate {
            // The system notification is added only in the background, but the toast is shown in
            // both cases and ignores ToastNotification.
            if (AppInBackground) {
                SendNotify(new List<string>() {message}, 1, TypeNotify.HomeGroup, true, false);
            }

            var notification = Localize.CurrentLanguage.Notification_HomeGroup;
            ShowToast(notification, message);
        });
    }

    public void ShowMessageNotification(MessageKeyType userKey, MessageType message, string userName) {
        ActionTryCatch(delegate {
            string messageString = TimeNowStr + " " + userName + ": " + message.MessageText;

            // In the background, plays the sound, prepends the line and sends up to five lines
            // with the full count.
            if (AppInBackground) {
                PlayInputMessage();

                MessagesList.Insert(0, messageString);
                SendNotify(GetRangeItem(MessagesList), MessagesList.Count, TypeNotify.Message, true, false);
            }

            // The toast is skipped while MessageBoxActivity is open on a chat whose friend matches
            // this sender's user type and unique key.
            if (ToastNotification && 
                !(CurrentWindow == "MessageBoxActivity" && AppData.ChatControllerData.FriendInfo.UserType == userKey.TypeUser && AppData.ChatControllerData.FriendInfo.UniqueKey == userKey.UniqueKey)) {
                var notification = Localize.CurrentLanguage.Notification_YouHaveANewMessage;
                ShowToast(notification, messageString);

                // Sound plays here only in the foreground, because the background branch above has
                // already played it.
                if (!AppInBackground) {
                    PlayInputMessage();
                }
            }
        });
    }

    /// <summary>
    /// Follows the same pattern as messages: the list entry carries the time but the toast text
    /// does not, and toasts are skipped while JobsActivity is open.
    /// </summary>
    public virtual void ChangedTask(string taskName, string taskStatus) {
        ActionTryCatch(delegate {
            string message = taskName + ": " + taskStatus;

            if (AppInBackground) {
                PlayInputMessage();

                TasksList.Insert(0, TimeNowStr + " " + message);
                SendNotify(GetRangeItem(TasksList), TasksList.Count, TypeNotify.Job, true, false);
            }

            if (CurrentWindow != "JobsActivity" && ToastNotification) {
                var notification = Localize.CurrentLanguage.Notification_ChangedTask;
                ShowToast(notification, message);

                if (!AppInBackground) {
                    PlayInputMessage();
                }
            }
        });
    }

    public virtual void NewTask(string taskName, string taskMessage) {
        ActionTryCatch(delegate {
            string message = taskName + ": " + taskMessage;

            if (AppInBackground) {
                PlayInputMessage();

                TasksList.Insert(0, TimeNowStr + " " + message);
                SendNotify(GetRangeItem(TasksList), TasksList.Count, TypeNotify.Job, true, false);
            }

            if (CurrentWindow != "JobsActivity" && ToastNotification) {
                var notification = Localize.CurrentLanguage.Notification_YouHaveANewTask;
                ShowToast(notification, message);

                if (!AppInBackground) {
                    PlayInputMessage();
                }
            }
        });
    }

    public virtual string CurrentLanguage {
        get {
            return string.Empty;
        }
    }

    /// <summary>
    /// The date format and culture both come from CurrentLanguage. The result is empty when the
    /// wrapped body does not run or fails.
    /// </summary>
    public string TimeNowStr {
        get {
            var timeString = string.Empty;
            ActionTryCatch(delegate {
                timeString = ParseInfo.DataTimeNow.ToString(AppData.
                    TimeString(Localize.CurrentLanguageEnums(CurrentLanguage)), AppData.
                    CultureScreen(Localize.CurrentLanguageEnums(CurrentLanguage)));
            });

            return timeString;
        }
    }

    /// <summary>
    /// Text longer than 30 characters becomes its first 30 characters plus an ellipsis, so a
    /// 40-character text comes back as 33 characters.
    /// </summary>
    public string GetTextToast(string text) {
        ActionTryCatch(delegate {
            if (text.Length > 30) {
                text = text.Substring(0, 30) + "...";
            }
        });

        return text;
    }

    /// <summary>
    /// Alarms and call alerts only add to the background lists; neither shows a toast.
    /// </summary>
    public void ShowAlarmNotification(MessageKeyType userKey, string userName) {
        ActionTryCatch(delegate {
            if (AppInBackground) {
                var message = Localize.CurrentLanguage.Notification_ALARM;
                var userInfo = userName;
                AlarmsList.Insert(0, TimeNowStr + " " + message + ": " + userInfo);
                SendNotify(GetRangeItem(AlarmsList), AlarmsList.Count, TypeNotify.Alarm, true, false);
            }
        });
    }

    public void ShowCallAlertNotification(MessageKeyType userKey, string userName) {
        ActionTryCatch(delegate {
            if (AppInBackground) {
                var message = Localize.CurrentLanguage.Notify_CallAlert;
                var userInfo = userName;
                CallsAlertList.Insert(0, TimeNowStr + " " + message + ": " + userInfo);
                SendNotify(GetRangeItem(CallsAlertList), CallsAlertList.Count, TypeNotify.CallAlert, true, false);
            }
        });
    }

    public void ShowCallNotification(string userName, bool privateCall) {
        ActionTryCatch(delegate {
            // Hides earlier call notices first, then sends a single line typed Call or GroupCall
            // according to privateCall.
            HideCallNotification();

            if (AppInBackground) {
                var message = TimeNowStr + " " + userName;

                if (privateCall) {
                    SendNotify(new List<string>() {message}, 1, TypeNotify.Call, true, false);
                } else {
                    SendNotify(new List<string>() {message}, 1, TypeNotify.GroupCall, true, false);
                }
            }
        });
    }

    public ProblemType ConnectionState {
        get {
            return _lastState;
        }
    }

    public virtual void InternetProblemShow(bool reconnect = false) {}

    public virtual void InternetProblemHide(bool ok200messageReceive = false) {}

    /// <summary>
    /// messages holds the lines to show, at most five wherever GetRangeItem is used, and countList
    /// holds the full total for the category.
    /// </summary>
    public virtual void SendNotify(List<string> messages, int countList, TypeNotify notifyType, bool clickable, bool soundEnable, bool showInForeground = false) {}

    public virtual void ShowToast(string textTitle, string textMessage) {}

    public virtual void PlayInputMessage() {}
}
