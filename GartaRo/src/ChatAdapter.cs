/*
 * Binds the current chat's message list to a RecyclerView. Rows live in _list as (timestamp key,
 * message) pairs that are re-sorted after every insert, so adapter positions follow time order.
 * One row can be a message bubble, a date separator, a new-messages label, a gap marker or a
 * loading row. Binding the first or last row starts a history request through SendFile. Each
 * request is tracked in QueryList with a loading row until StopQuery removes it. Message rows are
 * re-read from the chat store on every bind, and attachment clicks move the stored attachment
 * state through download, cancel, resend and info requests, with decoded pictures cached in
 * BitmapsCash and row indices cached in LastPos.
 */
using Android.Animation;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Media;
using Android.OS;
using Android.Provider;
using Android.Renderscripts;
using Android.Text;
using Android.Text.Style;
using Android.Views;
using Android.Widget;
using AndroidBase;
using AndroidX.Core.Graphics.Drawable;
using AndroidX.RecyclerView.Widget;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using MelriLix;
using AProgressBar = Android.Widget.ProgressBar;
using Color = Android.Graphics.Color;
using Path = System.IO.Path;

namespace GartaRo
{
    /// <summary>
    /// The adapter is its own click and long-click listener. Both handlers read the message UUID
    /// from the clicked view's Tag, which SetTag writes, so the Tag has to be rewritten whenever a
    /// message's UUID changes.
    /// </summary>
    public class ChatAdapter : RecyclerView.Adapter, View.IOnLongClickListener, View.IOnClickListener
    {
        #region class BitmapType
        /// <summary>
        /// Holds a decoded picture together with the decode options and the source path. Bounds
        /// carries OutWidth and OutHeight when the picture was decoded from a file. SetPicture
        /// later checks Path for rotation metadata.
        /// </summary>
        public class BitmapType
        {
            public Bitmap Image;
            public BitmapFactory.Options Bounds;
            public string Path;
        }
        #endregion

        #region Prop
        /// <summary>
        /// The byte limit below which attachments are auto-downloaded in full. 307200 is 300 *
        /// 1024, which is 300 KiB.
        /// </summary>
        public const int AutoDownloadSize = 307200;
        /// <summary>
        /// Rows are keyed by a millisecond timestamp combined with a numeric id, and the list is
        /// sorted after inserts. For Message rows the stored MessageType mainly serves as a key:
        /// GetItem re-reads the current message from the chat store by its UUID.
        /// </summary>
        protected TupleList<long, MessageType> _list = new TupleList<long, MessageType>();
        /// <summary>
        /// In the shown code this is used only to inflate row layouts in OnCreateViewHolder.
        /// </summary>
        protected Activity _context;
        /// <summary>
        /// Decoded bitmaps keyed by GetName(id, preview), which is the id followed by "True" or
        /// "False". Nothing limits the size; entries go only through RemoveBitmap or ClearBitmaps.
        /// </summary>
        protected Dictionary<string, BitmapType> BitmapsCash = new Dictionary<string, BitmapType>();
        /// <summary>
        /// Maps a message UUID or attachment UUID to the row index where it was last found.
        /// GetPositionByUUID checks each entry against the current row and drops it when the row no
        /// longer matches.
        /// </summary>
        protected Dictionary<string, int> LastPos = new Dictionary<string, int>();
        /// <summary>
        /// Maps a local message UUID to the server UUID it received later. UpdateUUID fills it, and
        /// the callbacks wired at bind time read it when they still hold the old UUID.
        /// </summary>
        Dictionary<string, string> OldNewUUID = new Dictionary<string, string>();
        /// <summary>
        /// Time of the last accepted attachment click, used by the 500 ms debounce in ButtonClick.
        /// </summary>
        DateTime _lastClick = DateTime.Now;
        /// <summary>
        /// History queries still pending, keyed by query string, with the readAll flag as value.
        /// AddLoading adds an entry, StopQuery removes it, and Clear empties the whole map.
        /// </summary>
        public Dictionary<string, bool> QueryList = new Dictionary<string, bool>();
        /// <summary>
        /// Invoked by ResendClick after the row and the stored message are removed. It receives the
        /// text, the attachment and the Sended flag so the owner can send them again.
        /// </summary>
        public Action<string, OpenFileResultType, bool> ResendMessage;
        /// <summary>
        /// Set in OnAttachedToRecyclerView. Holder lookups and delayed posts in this class go
        /// through it.
        /// </summary>
        public RecyclerView Recycler;
        /// <summary>
        /// Caches the write permission only once it has been granted; until then every access asks
        /// NavigationUi again.
        /// </summary>
        bool _writePermission;
        /// <summary>
        /// UUID of the long-pressed message; an empty string means nothing is selected.
        /// </summary>
        public string SelectedItemUUID = string.Empty;
        /// <summary>
        /// UUID whose highlight animation waits for its row to be bound. AnimatiomHideStart clears
        /// it once the animation plays.
        /// </summary>
        string HightlightAnimate = string.Empty;
        /// <summary>
        /// Radius passed to the RenderScript blur in BlurImage. ScriptIntrinsicBlur accepts radii
        /// greater than 0 and up to 25.
        /// </summary>
        float BLUR_RADIUS = 7.5f;
        #endregion

        #region Methods
        /// <summary>
        /// Stores the activity only. The list starts empty, and Recycler stays null until the
        /// adapter is attached.
        /// </summary>
        public ChatAdapter(Activity context) : base()
        {
            _context = context;
        }

        /// <summary>
        /// Clears only the selection and any pending highlight. Rows, caches and pending queries
        /// stay until Clear is called.
        /// </summary>
        public void Destroy()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                SelectedItemUUID = string.Empty;
                HightlightAnimate = string.Empty;
            });
        }

        /// <summary>
        /// The count covers every row kind, so date separators, loaders and markers are included
        /// alongside messages.
        /// </summary>
        public override int ItemCount => _list.Count;

        /// <summary>
        /// Marks the whole current chat read. When the unread backlog is large it also swaps the
        /// unread stretch for a gap marker and reloads the newest range.
        /// </summary>
        public void ReadAll()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                System.Console.WriteLine("ReadAll");
                // No gap is inserted while any history query is in flight.
                if (QueryList.Count > 0) return;
                // The chat is taken from AppData's current chat id, the same id GetChatId returns.
                var chId = AppData.ChatControllerData.ChatId;
                var ch = AppData.GetChat(chId);
                // When many messages are unread, a gap marker is inserted and everything is marked
                // read. The newest range is then fetched with readAll set. Smaller backlogs only
                // reset the counter.
                if (!ch.EndChat && ch.CountNewMessage >= SendFileBase.CountGetMessage)
                {
                    // AddEmptyRange returns the marker message or null. On null the lambda returns
                    // here, so CountNewMessage is not reset either.
                    MessageType messageS = ch.AddEmptyRange();
                    if (messageS == null) return;
                    // The marker is saved through EventManager before it is displayed, so it is
                    // stored with the chat's other messages.
                    EventManager.SaveMessage?.Invoke(chId, messageS.UUID);
                    var messages = new List<MessageType>();
                    messages.Add(messageS);
                    // The marker goes through the normal AddRange path and is placed by its own
                    // timestamp key.
                    AddRange(messages);
                    MainController.Instance.ReadAll(chId);
                    // Passes -1 for the upper id (meaning the chat's last id) and -1 for the
                    // position (the end of the list), with readAll set. While this query is
                    // pending, WaiteReadEnd blocks further newest-range requests.
                    GetLastMessages(ch.LastMessageId, -1, true);
                }
                // Reached for small backlogs and after a successful gap insert.
                ch.CountNewMessage = 0;
            });
        }

        /// <summary>
        /// Returns true unless this is an unread incoming message. In that case it sends a read
        /// receipt and returns false.
        /// </summary>
        public bool ReadMessage(string chatId, string messageID)
        {
            // Defaults to true, so a missing chat, a missing message or an exception inside the
            // wrapper all count as read.
            bool state = true;
            TryCatchMethod.ActionTryCatch(() =>
            {
                var ch = AppData.GetChat(chatId);
                if (ch == null) return;
                var item = ch.GetMessage(messageID);
                if (item == null) return;
                if (!item.ISender && item.MessageState != MessageState.Read)
                {
                    state = false;
                    // The receipt covers this one message. SetItemState uses the false result to
                    // draw the text bold for this bind.
                    MainController.Instance.SendMessageState(chatId, new List<string>() { messageID });
                }
            });
            return state;
        }

        /// <summary>
        /// Removes a row from the bitmap cache, the chat store and the adapter, in that order. An
        /// out-of-range position throws on the first line inside the wrapper, so nothing is
        /// removed. LastPos indices after this row go stale, and GetPositionByUUID rejects them
        /// through its checks.
        /// </summary>
        public void RemoveByPosition(string chatId, int position)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                var item = _list[position].Item2;
                RemoveBitmap(item.Attachment);
                var ch = AppData.GetChat(chatId);
                ch.RemoveMessage(item.UUID);
                _list.RemoveAt(position);
                NotifyItemRemoved(position);
            });
        }

        /// <summary>
        /// Removes the loading row for a completed query. It is matched through Reason, which holds
        /// the query string.
        /// </summary>
        public void StopQuery(string query)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                // An unknown query means its loader was never added or was already removed, so
                // nothing happens.
                if (string.IsNullOrEmpty(query) || !QueryList.ContainsKey(query)) return;
                try
                {
                    // The query is forgotten even when no loader row is found. This also releases
                    // WaiteReadEnd when the query was a readAll fetch.
                    QueryList.Remove(query);
                    if (_list.Count == 0) return;
                    // Loaders are matched through Reason. Only the last row carrying this query is
                    // removed.
                    var posRemove = _list.FindLastIndex(t => t.Item2 != null && t.Item2.Reason == query);
                    if (posRemove < 0) return;
                    _list.RemoveAt(posRemove);
                    NotifyItemRemoved(posRemove);
                }
                catch (System.Exception) { }
            });
        }

        /// <summary>
        /// Removes a row without touching the chat store or the bitmap cache, unlike
        /// RemoveByPosition. GetPositionByUUID finds only rows of type Message, so other row kinds
        /// are never removed here.
        /// </summary>
        public void RemoveEmpty(string uuid)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (string.IsNullOrEmpty(uuid)) return;
                try
                {
                    if (_list.Count == 0) return;

                    var posRemove = GetPositionByUUID(uuid, string.Empty);
                    if (posRemove < 0) return;
                    _list.RemoveAt(posRemove);
                    NotifyItemRemoved(posRemove);
                }
                catch (System.Exception) { }
            });
        }
        /// <summary>
        /// Rows within one item of the visible range count as visible. While nothing is laid out,
        /// FirstVisible is -1 and every row counts.
        /// </summary>
        private bool VisibleItems(int pos)
        {
            try
            {
                if (pos < 0) return false;
                // Example: with FirstVisible 10 and LastVisible 20, positions 9 through 21 count
                // as visible. A negative position always counts as not visible.
                var first = TableChat.NewInstance.FirstVisible - 1;
                var last = TableChat.NewInstance.LastVisible + 1;
                return TableChat.NewInstance.FirstVisible == -1 || (first <= pos && last >= pos);
            }
            catch
            {
                // An exception while reading TableChat's range counts as not visible, so callers
                // skip the refresh.
                return false;
            }
        }

        /// <summary>
        /// Refreshes one message row after its stored data changed. Updates for a chat other than
        /// the current one are ignored. Rows away from the screen are skipped; with the view cache
        /// set to 0 they rebind from the store when scrolled in.
        /// </summary>
        public void UpdateItem(string chatId, string messageId)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (chatId != GetChatId) return;
                var pos = GetPositionByUUID(messageId, string.Empty);
                if (VisibleItems(pos))
                {
                    // RecyclerView notifications are made on the UI thread, so the change is
                    // posted through OnMainThread.
                    MainController.Instance.OnMainThread(() =>
                    {
                        NotifyItemChanged(pos);
                    });
                }
            });
        }

        /// <summary>
        /// Inserts new messages keyed by timestamp plus numeric id. Messages already present are
        /// refreshed instead. Undecryptable messages are kept only if they carry a ReplyUUID,
        /// because they then act as gap markers.
        /// </summary>
        public void AddRange(List<MessageType> messages)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                Console.WriteLine("AddRange chat");
                // True for a single new message going into a list with at most one row. In that
                // case TableChat.PositionToStart(false) runs at the end.
                var oneItem = messages.Count == 1 && _list.Count <= 1;
                var pos = 0;
                var countAdd = 0;
                // Row count before this batch. It caps the position used for the insert
                // notification.
                var countMess = _list.Count;
                var messagesAdd = new List<MessageType>();
                foreach (var mes in messages)
                {
                    if (mes == null) continue;
                    if (_list.Count > 0)
                    {
                        // A message already in the list is only refreshed, never added twice. This
                        // makes re-delivered batches harmless.
                        pos = GetPositionByUUID(mes.UUID, string.Empty);
                        if (pos >= 0)
                        {
                            TryCatchMethod.ActionTryCatch(() =>
                            {
                                if (VisibleItems(pos))
                                {
                                    NotifyItemChanged(pos);
                                }
                            });
                            continue;
                        }
                    }

                    // The date is parsed with AppData.Culture. A string that fails to parse
                    // throws, which ends the whole batch at that message inside the wrapper.
                    var dateTimeFull = DateTime.Parse(mes.Date, AppData.Culture);
                    var ts = AppData.ConvertToTimestampMSWithId(dateTimeFull, mes.IntUUID);

                    if (mes.CurrentType == MessageItemType.UnDecrypt && string.IsNullOrEmpty(mes.ReplyUUID))
                    {
                        continue;
                    }
                    // Add appends at the end. Time order is restored by a single Sort after the
                    // loop.
                    _list.Add(ts, mes);
                    messagesAdd.Add(mes);
                    countAdd++;
                }
                if (countAdd > 0)
                {
                    TryCatchMethod.ActionTryCatch(() =>
                    {
                        // Sorting after adding may place the new rows anywhere. The notify start
                        // is clamped to the old count so it never lies past the end of the
                        // previous range.
                        _list.Sort();
                        var dateTimeFull = DateTime.Parse(messagesAdd[0].Date, AppData.Culture);
                        var ts = AppData.ConvertToTimestampMSWithId(dateTimeFull, messagesAdd[0].IntUUID);
                        // The first added message's new index marks where the notification starts,
                        // and the batch is reported as one contiguous range. Example: old count
                        // 10, first new row sorted to index 3, two rows added; rows 3 and 4 are
                        // reported as inserted.
                        pos = GetPositionByUUID(messagesAdd[0].UUID, String.Empty);
                        if (pos > countMess) pos = countMess;
                        NotifyItemRangeInserted(pos, messagesAdd.Count);
                    });
                }

                // Date separators are added after the messages, because they are looked up by
                // timestamp in the sorted list.
                AddDate(messages);
                // SetScrolled(0) is called after every batch, whether or not any row was added.
                TableChat.NewInstance.SetScrolled(0);
                if (oneItem) TableChat.NewInstance.PositionToStart(false);
            });
        }

        /// <summary>
        /// Scrolls to the first row under the last new-messages label. Without such a label nothing
        /// happens.
        /// </summary>
        public void PositionToNewItems()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                var pos = _list.FindLastIndex(t => t.Item2 != null && t.Item2.CurrentType == MessageItemType.NewMessage);
                if (pos >= 0)
                {
                    // Moving one row down targets the first message below the label rather than
                    // the label itself.
                    pos++;
                    TableChat.NewInstance.PositionTo(pos);
                }
            });
        }
        /// <summary>
        /// Adds one date row per distinct day string. The Dates set blocks duplicates until Clear.
        /// The row is keyed at midnight with id 1, so it sorts before that day's messages.
        /// </summary>
        void AddDate(List<MessageType> messages)
        {
            var pos = 0;
            long ts;
            foreach (var item in messages)
            {
                // Loading rows never create a separator.
                if (item.CurrentType == MessageItemType.Loading) continue;
                var time = "";
                var date = "";
                // The out parameters are passed as (time, date) here, so EnableData is keyed by
                // the day string.
                GetCurrentTime(item.Date, out time, out date);
                var dateTimeFull = DateTime.Parse(item.Date, AppData.Culture);
                if (EnableData(time))
                {
                    //add separate time
                    var timeItem = new MessageType() { CurrentType = MessageItemType.Date, Date = item.Date };
                    // The separator keeps the message's full Date string for its label. Only its
                    // sort key is moved to midnight of the parsed date.
                    var dateLine = new DateTime(dateTimeFull.Year, dateTimeFull.Month, dateTimeFull.Day);
                    ts = AppData.ConvertToTimestampMSWithId(dateLine, 1);
                    _list.Add(ts, timeItem);
                    // Sorting after each separator keeps the FindLastIndex below accurate for this
                    // separator's notification.
                    _list.Sort();
                    TryCatchMethod.ActionTryCatch(() =>
                    {
                        // Matched by both key and row type, because a message row could share the
                        // same key.
                        pos = _list.FindLastIndex(t => t.Item1 == ts && t.Item2.CurrentType == timeItem.CurrentType);
                        if (pos >= 0) NotifyItemInserted(pos);
                    });
                }
            }
        }

        /// <summary>
        /// Resets the adapter for another chat: date keys, queries, rows and bitmaps are dropped,
        /// and one full refresh is posted. LastPos is not cleared; its old entries fail the
        /// validation in GetPositionByUUID.
        /// </summary>
        public void Clear()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                Dates.Clear();
                QueryList.Clear();
                _list.Clear();
                ClearBitmaps();
                NotifyDataSetChanged();
                OldNewUUID.Clear();
            });
        }

        /// <summary>
        /// Records a local-to-server UUID change so pending callbacks and the selection follow the
        /// message.
        /// </summary>
        public void UpdateUUID(string oldUuid, string newUUID)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (!OldNewUUID.ContainsKey(oldUuid)) OldNewUUID.Add(oldUuid, newUUID);
                else OldNewUUID[oldUuid] = newUUID;
                var pos = GetPositionByUUID(oldUuid, "");
                // The row keeps its position and sort key; only the stored UUID changes, so later
                // lookups by the new UUID find it.
                if (pos > 0) _list[pos].Item2.UUID = newUUID;
                if (SelectedItemUUID == oldUuid) SelectedItemUUID = newUUID;
            });
        }

        /// <summary>
        /// Finds a message row, using the LastPos cache first. Cached positions are checked against
        /// the row's type and UUID and dropped when stale, because inserts shift indices.
        /// </summary>
        public int GetPositionByUUID(string uuid, string attUUID)
        {
            // Starts at -1, which is returned when nothing matches or when both arguments are
            // empty.
            int pos = -1;
            TryCatchMethod.ActionTryCatch(() =>
            {
                // The cache key is the message UUID, or the attachment UUID when no message UUID
                // is given.
                var exp = string.IsNullOrEmpty(uuid) ? attUUID : uuid;
                if (LastPos.ContainsKey(exp))
                {
                    pos = LastPos[exp];
                    // Only Message rows are cached or matched, so dates, loaders and markers are
                    // never returned.
                    if (_list.Count > pos && _list[pos].Item2 != null
                        && _list[pos].Item2.CurrentType == MessageItemType.Message
                        && _list[pos].Item2.UUID == exp)
                    {
                        pos = LastPos[exp];
                        return;
                    }
                    else LastPos.Remove(exp);
                }

                if (!string.IsNullOrEmpty(uuid))
                {
                    // Searches from the end, so the later row wins if the same UUID appears twice.
                    pos = _list.FindLastIndex(t => t.Item2 != null && t.Item2.CurrentType == MessageItemType.Message
                        && !string.IsNullOrEmpty(t.Item2.UUID) && t.Item2.UUID == uuid);
                    if (pos >= 0)
                    {
                        // A stale entry for this key was removed above, and an absent one was
                        // never there, so Add does not hit an existing key.
                        LastPos.Add(uuid, pos);
                        return;
                    }
                }

                if (!string.IsNullOrEmpty(attUUID))
                {
                    var posAtt = _list.FindLastIndex(t => t.Item2 != null && t.Item2.CurrentType == MessageItemType.Message
                    && t.Item2.Attachment != null && (t.Item2.Attachment.AttachUUID == attUUID || t.Item2.Attachment.EmptyAttachUUID == attUUID));
                    // A match found through the attachment UUID is cached but not returned; pos
                    // stays at the UUID lookup result.
                    if (posAtt >= 0) LastPos.Add(attUUID, posAtt);
                }
            });
            return pos;
        }
        /// <summary>
        /// Opens the attachment, using the preview file when the full file is missing. Music and
        /// voice play inside the app with the sender name as the caption; other types go to the
        /// system file opener. Nothing is opened when GetReadPermission returns false.
        /// </summary>
        void OpenItem(MessageType item)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                var path = item.Attachment.PathFile;
                if (!File.Exists(path)) path = item.Attachment.PathPreviewFile;
                if (string.IsNullOrEmpty(path)) return;
                if (File.Exists(path))
                {
                    if (!NavigationUi.Instance.GetReadPermission()) return;
                    if (item.Attachment.CurrentFileType == OpenFileType.Music
                        || item.Attachment.CurrentFileType == OpenFileType.Voice)
                    {

                        MainController.Instance.SoundControl.StartPausePlayer(path,
                            item.ISender ? Localize.CurrentLanguage.Text_Me + ":" : item.UserRadioName + ":",
                            item.Attachment.FileName, 0, 0);
                    }
                    else AndroidBase.AndroidFileManager.OpenFile(NavigationUi.Instance.CurrentContext, path);
                }
            });
        }

        /// <summary>
        /// Every row kind uses the same ChatItemLayout, and OnBindViewHolder shows only the parts a
        /// row needs; viewType is not used. An inflate failure is swallowed, and null is returned.
        /// </summary>
        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            RecyclerView.ViewHolder holder = null;
            try
            {
                View view = _context.LayoutInflater.Inflate(Resource.Layout.ChatItemLayout, parent, false);
                var chatHolder = new InitHolderRes(view);
                holder = chatHolder;
            }
            catch (System.Exception) { }
            return holder;
        }
        #endregion

        #region GetItem
        /// <summary>
        /// Reads the UUID from the key copy in _list, without going to the chat store.
        /// </summary>
        public string GetItemUUID(int position)
        {
            if (position < 0 || _list.Count <= position) return string.Empty;
            return _list[position].Item2.UUID;
        }
        /// <summary>
        /// For Message rows the chat store copy is returned, so it reflects current state but is
        /// null once the store no longer holds the message. Other row kinds return the list entry
        /// itself.
        /// </summary>
        public MessageType GetItem(int position)
        {
            if (position < 0 || _list.Count <= position) return null;
            if (_list[position].Item2.CurrentType == MessageItemType.Message)
            {
                var ch = AppData.GetChat(GetChatId);
                var mes = ch.GetMessage(_list[position].Item2.UUID);
                return mes;
            }
            return _list[position].Item2;
        }
        /// <summary>
        /// Precondition: the UUID belongs to a Message row currently in the list. The store lookup
        /// is the same as in GetItem(int).
        /// </summary>
        public MessageType GetItem(string uuid)
        {
            var pos = GetPositionByUUID(uuid, string.Empty);
            if (_list[pos].Item2.CurrentType == MessageItemType.Message)
            {
                var ch = AppData.GetChat(GetChatId);
                var mes = ch.GetMessage(_list[pos].Item2.UUID);
                return mes;
            }
            return _list[pos].Item2;
        }
        #endregion

        #region Attach
        public override void OnViewDetachedFromWindow(Java.Lang.Object holder)
        {
            base.OnViewDetachedFromWindow(holder);
        }
        public override void OnAttachedToRecyclerView(RecyclerView recyclerView)
        {
            Recycler = recyclerView;
            // The item view cache is turned off, so off-screen rows always rebind and pick up
            // state changes.
            Recycler.SetItemViewCacheSize(0);
            base.OnAttachedToRecyclerView(recyclerView);
        }
        /// <summary>
        /// Tells whether the row at this position was sent by this user. Out-of-range positions
        /// give false.
        /// </summary>
        public bool Sender(int position)
        {
            if (position < 0 || _list.Count <= position) return false;
            var item = GetItem(position);
            return item.ISender;
        }
        /// <summary>
        /// Each holder has send and receive halves plus date, new-message, loading and gap layouts.
        /// Binding shows only the part that fits the row type. Binding also starts paging and gap
        /// loads and replays deferred highlights, so a bind can send network requests.
        /// </summary>
        public override void OnBindViewHolder(RecyclerView.ViewHolder viewHolder, int position)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                var holderSendRecv = viewHolder as InitHolderRes;

                #region Base Visibility
                // Undoes what an earlier bind or selection may have left on this reused holder:
                // the selection tint, the bubble alpha of 153 and any visible special layout.
                holderSendRecv.Holder.ConvertView.SetBackgroundColor(ColorInfo.SelectedChatLightTrans);
                holderSendRecv.Holder.SendHolder.BubbleLayout.Background.Alpha = 255;
                holderSendRecv.Holder.ReceiveHolder.BubbleLayout.Background.Alpha = 255;
                holderSendRecv.Holder.DataLayout.Visibility = ViewStates.Gone;
                holderSendRecv.Holder.NewMessageLayout.Visibility = ViewStates.Gone;
                holderSendRecv.Holder.Loading.Visibility = ViewStates.Gone;
                holderSendRecv.Holder.LoadEmptyLayout.Visibility = ViewStates.Gone;
                #endregion

                var item = GetItem(position);
                if (item == null)
                {
                    holderSendRecv.Holder.ReceiveHolder.ContainerLayout.Visibility = ViewStates.Gone;
                    holderSendRecv.Holder.SendHolder.ContainerLayout.Visibility = ViewStates.Gone;
                    holderSendRecv.Holder.DataLayout.Visibility = ViewStates.Gone;
                    holderSendRecv.Holder.Loading.Visibility = ViewStates.Gone;
                    return;
                }
                // Binding the first or last row triggers paging in that direction.
                if (position == 0) GetFirstMessages(position);
                else if (position == _list.Count - 1)
                {
                    GetLastMessages();
                }
                if (item.CurrentType == MessageItemType.Loading)
                {
                    holderSendRecv.Holder.ReceiveHolder.ContainerLayout.Visibility = ViewStates.Gone;
                    holderSendRecv.Holder.SendHolder.ContainerLayout.Visibility = ViewStates.Gone;
                    holderSendRecv.Holder.DataLayout.Visibility = ViewStates.Gone;
                    holderSendRecv.Holder.Loading.Visibility = ViewStates.Visible;
                    return;
                }
                bool isSender = item.ISender;
                MyViewHolder holder = isSender ? holderSendRecv.Holder.SendHolder : holderSendRecv.Holder.ReceiveHolder;
                holder.Date = item.Date;
                // The UUID is cleared here and set again only in the message branch below. A
                // reused holder therefore never keeps another message's id on a non-message row.
                holder.UUID = string.Empty;

                // Captured by the FileAskAction closure and rewritten there once the message has a
                // server UUID.
                var uuid = item.UUID;
                // An IntUUID above -1 means the message already has a numeric server id, so no
                // remapping through OldNewUUID is needed.
                var isIntUUID = item.IntUUID > -1;
                // FileAskAction compares against the current UUID because a row's UUID may change
                // after send.
                holder.MainHolder.FileAskAction = (chatId, messageId) =>
                {
                    if (GetChatId != chatId) return;
                    if (!isIntUUID)
                    {
                        if (uuid != messageId && OldNewUUID.ContainsKey(uuid))
                        {
                            uuid = OldNewUUID[uuid];
                            if (uuid == messageId) SetTag(holder, messageId);
                        }
                    }
                    if (uuid != messageId) return;
                    // The index is looked up again by linear search, since rows may have shifted
                    // since this bind.
                    position = GetPosition(messageId);
                    if (position < 0) return;
                    MainController.Instance.OnMainThread(() => NotifyItemChanged(position));
                };

                //set visibility of holders
                if (item.CurrentType == MessageItemType.UnDecrypt)
                {
                    // The chat is needed for EmptyContains below.
                    var ch = AppData.GetChat(GetChatId);
                    SetTag(holder, item.UUID);
                    holderSendRecv.Holder.ReceiveHolder.ContainerLayout.Visibility = ViewStates.Gone;
                    holderSendRecv.Holder.SendHolder.ContainerLayout.Visibility = ViewStates.Gone;
                    holderSendRecv.Holder.NewMessageLayout.Visibility = ViewStates.Gone;
                    // A gap row is shown and its load started only while the chat has empty
                    // ranges.
                    if (ch.EmptyContains && !string.IsNullOrEmpty(item.ReplyUUID))
                    {
                        holderSendRecv.Holder.LoadEmptyLayout.Visibility = ViewStates.Visible;
                        SetEmptyRangeRes(holder);
                        // Binding a gap marker starts loading the missing range, so scrolling a
                        // gap into view fills it.
                        LoadEmptyRange(position);
                    }
                    else holderSendRecv.Holder.LoadEmptyLayout.Visibility = ViewStates.Gone;
                }
                else if (item.CurrentType == MessageItemType.Date)
                {
                    holderSendRecv.Holder.ReceiveHolder.ContainerLayout.Visibility = ViewStates.Gone;
                    holderSendRecv.Holder.SendHolder.ContainerLayout.Visibility = ViewStates.Gone;
                    holderSendRecv.Holder.DataLayout.Visibility = ViewStates.Visible;
                    // The date row shows the localized day label; SetDataRes then applies the
                    // theme colors.
                    SetDate(holder, item);
                    SetDataRes(holder);
                }
                else if (item.CurrentType == MessageItemType.NewMessage)
                {
                    holderSendRecv.Holder.ReceiveHolder.ContainerLayout.Visibility = ViewStates.Gone;
                    holderSendRecv.Holder.SendHolder.ContainerLayout.Visibility = ViewStates.Gone;
                    holderSendRecv.Holder.NewMessageLayout.Visibility = ViewStates.Visible;
                    holderSendRecv.Holder.LoadEmptyLayout.Visibility = ViewStates.Gone;
                    SetNewMessageRes(holder);
                }
                else
                {
                    #region ViewState
                    // Message rows only. The bubble time is set first, then the matching half is
                    // shown.
                    SetTime(holder, position, item);

                    holderSendRecv.Holder.ReceiveHolder.ContainerLayout.Visibility = isSender ? ViewStates.Gone : ViewStates.Visible;
                    holderSendRecv.Holder.SendHolder.ContainerLayout.Visibility = isSender ? ViewStates.Visible : ViewStates.Gone;

                    holderSendRecv.Holder.RequestId = item.RequestId;
                    holder.RequestId = item.RequestId;
                    holder.UUID = item.UUID;
                    holderSendRecv.Holder.UUID = item.UUID;
                    // These listeners read ItemView's Tag, which SetEvent writes through SetTag
                    // inside SetItemState below.
                    viewHolder.ItemView.SetOnLongClickListener(this);
                    viewHolder.ItemView.SetOnClickListener(this);
                    // Draws text, status, attachment and reply, and wires the per-row callbacks
                    // for this message.
                    SetItemState(holder, position);

                    // A highlight deferred by SetBgHighlight plays on the first bind of that row.
                    if (!string.IsNullOrEmpty(HightlightAnimate) && item.UUID.Equals(HightlightAnimate))
                        AnimatiomHideStart(holderSendRecv.Holder.ConvertView);
                    // Rows other than the selected one get the neutral look. The null holder makes
                    // SetBgUnSelectedState look this row up through Recycler.
                    if (!item.UUID.Equals(SelectedItemUUID)) SetBgUnSelectedState(item.UUID, null);
                    SetBgSelectedState(item.UUID, viewHolder);
                    Console.WriteLine("ReadMessage=" + position);
                    #endregion
                }
            });
        }
        /// <summary>
        /// Refills the gap behind a gap marker. ReplyUUID names the message at the gap edge, and
        /// the chat's FindNextForEmpty result becomes the upper id of the request.
        /// </summary>
        private void LoadEmptyRange(int position)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                var item = GetItem(position);
                var id = item.ReplyUUID;
                var mes = GetPositionByUUID(id, string.Empty) >= 0 ? GetItem(id) : null;
                var chatId = GetChatId;
                var chat = AppData.GetChat(chatId);
                var lastID = chat.FindNextForEmpty(id);

                // position + 1 is passed as the loader slot. AddLoading subtracts one and keys the
                // loader 1 ms after the marker, so it sorts right below it.
                GetLastMessages(lastID, position + 1, false);
            });
        }
        /// <summary>
        /// Only the time part is shown on the bubble; the day goes to the separator rows.
        /// </summary>
        void SetTime(MyViewHolder holder, int position, MessageType item)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                var time = "";
                var date = "";
                // The parameter order is (date, time) here; unlike AddDate.
                GetCurrentTime(item.Date, out date, out time);
                holder.TimeText.Text = time;
            });
        }
        void SetDate(MyViewHolder holder, MessageType item)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                var time = "";
                var date = "";
                GetCurrentTime(item.Date, out date, out time);
                holder.MainHolder.DataLayout.LayoutParameters.Height = ViewGroup.LayoutParams.WrapContent;
                // GetDataValue compares the day key with today's and otherwise formats the full
                // stored date string for the current language.
                holder.MainHolder.DataText.Text = GetDataValue(date, item.Date);
            });
        }
        /// <summary>
        /// Jumps to a search hit. After 200 ms it re-renders the row text with the term highlighted
        /// and flashes the background. If the row is not laid out by then, the next bind draws the
        /// highlighted text, and SetBgHighlight defers the flash.
        /// </summary>
        public void SearchText(string uuid)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                var position = GetPositionByUUID(uuid, string.Empty);
                if (position >= 0)
                {
                    TableChat.NewInstance.PositionTo(position);
                    Recycler.PostDelayed(() =>
                    {
                        var viewHolder = Recycler.FindViewHolderForAdapterPosition(position);
                        if (viewHolder == null) return;
                        var holderSendRecv = viewHolder as InitHolderRes;
                        var item = GetItem(uuid);
                        SetTextMessage(item.ISender ? holderSendRecv.Holder.SendHolder : holderSendRecv.Holder.ReceiveHolder, item.MessageText);
                        SetBgHighlight(uuid);
                    }, 200);
                }
            });
        }
        /// <summary>
        /// Scrolls to the replied-to message and flashes it. A reply to a message that is not in
        /// the list does nothing.
        /// </summary>
        public void ReplyClick(string uuid)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                var position = GetPositionByUUID(uuid, string.Empty);
                if (position >= 0)
                {
                    TableChat.NewInstance.PositionTo(position);
                    Recycler.PostDelayed(() =>
                    {
                        SetBgHighlight(uuid);
                    }, 200);
                }
            });
        }
        /// <summary>
        /// All four views get the same Tag, because any of them can be the long-click target, and
        /// OnLongClick reads the UUID from the Tag.
        /// </summary>
        void SetTag(MyViewHolder holder, string messageId)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                holder.ImgPicture.Tag = messageId;
                holder.LayoutReply.Tag = messageId;
                holder.MessageText.Tag = messageId;
                holder.InitHolder.ItemView.Tag = messageId;
            });
        }
        /// <summary>
        /// New listeners are created on every bind, so the closures capture this bind's item,
        /// holder and chat id.
        /// </summary>
        void SetEvent(MyViewHolder holder, MessageType item, string chatId)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                holder.ImgFileState.SetOnClickListener(new ClickEvent());
                holder.ImgPicture.SetOnLongClickListener(this);
                holder.LayoutReply.SetOnLongClickListener(this);
                holder.MessageText.SetOnLongClickListener(this);
                SetTag(holder, item.UUID);

                ClickEvent replyClick = new ClickEvent
                {
                    Act = () => { ReplyClick(item.ReplyUUID); },
                };
                ClickEvent onClick = new ClickEvent
                {
                    Act = () => { ButtonClick(chatId, holder, item.UUID); },
                };

                ClickEvent resendClick = new ClickEvent
                {
                    Act = () => { ResendClick(chatId, item.UUID); },
                };

                // Reads holder.UUID when clicked rather than the item's UUID captured at bind
                // time.
                ClickEvent callClick = new ClickEvent
                {
                    Act = () => { CallClick(holder.UUID); },
                };

                holder.ImgFileState?.SetOnClickListener(onClick);
                holder.ImgPicture?.SetOnClickListener(onClick);
                holder.LayoutReply?.SetOnClickListener(replyClick);
                holder.ResendButton?.SetOnClickListener(resendClick);
                holder.CallButton?.SetOnClickListener(callClick);
            });
        }
        /// <summary>
        /// Starts a private call with the message's sender: a full-duplex call when allowed,
        /// otherwise push-to-talk when half duplex is allowed, and nothing if neither is allowed.
        /// </summary>
        void CallClick(string uuid)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                var pos = GetPositionByUUID(uuid, string.Empty);
                var item = GetItem(uuid);
                var mKey = new MessageKeyType() { TypeUser = item.UserRadioType, UniqueKey = item.UserRadioID, UserName = item.UserRadioName };

                if (AppData.CurrentRegisterService.PrivateFullDuplexCalls)
                {
                    // AutoCall is set before OpenCall, so the call screen opens with it already
                    // set.
                    AppData.PTTData.AutoCall = true;
                    MainController.Instance.OpenCall(mKey, false);
                }
                else if (AppData.CurrentRegisterService.PrivateHalfDuplexCalls)
                {
                    MainController.Instance.OpenPTT(mKey);
                }
            });
        }
        void ButtonClick(string idKey, MyViewHolder holder, string uuid)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                // Clicks within 500 ms of the previous one are dropped, so a double tap does not
                // start and then cancel a transfer.
                var now = DateTime.Now;
                if ((now - _lastClick).TotalMilliseconds < 500) return;
                _lastClick = now;

                // The row is found by UUID and read through GetItem, so the switch sees the stored
                // attachment state rather than the copy bound earlier.
                var pos = GetPositionByUUID(uuid, string.Empty);
                var item = GetItem(pos);
                if (item.Attachment == null) return;
                OpenFileResultType file = item.Attachment;
                // Ready states open the file or fetch it, in-flight states cancel, and info or
                // error states re-query the server.
                switch (file.State)
                {
                    case FileStateType.CloudReady:
                        DownloadCloud(idKey, item.UUID, holder, false, false);
                        break;
                    case FileStateType.PreviewReady:
                        // A ready full attachment opens directly. When only a preview is ready,
                        // the full file is fetched instead.
                        if (!file.Preview) OpenItem(item);
                        else DownloadCloud(idKey, item.UUID, holder, false, false);
                        break;
                    case FileStateType.BigFileReady:
                        OpenItem(item);
                        break;
                    case FileStateType.Download:
                        CancelLoading(file.AttachUUID, item.UUID, idKey, holder);
                        break;
                    case FileStateType.PreviewDownload:
                        CancelLoading(file.AttachUUID, item.UUID, idKey, holder);
                        break;
                    case FileStateType.Uploaded:
                        CancelLoading(file.AttachUUID, item.UUID, idKey, holder);
                        break;
                    case FileStateType.GetInfo:
                        GetAttachState(idKey, item.UUID, holder);
                        break;
                    case FileStateType.ErrorUpload:
                        GetAttachState(idKey, item.UUID, holder);
                        break;
                    case FileStateType.ResendUpload:
                        holder.LoadingProgress.Visibility = ViewStates.Invisible;
                        // A sender whose local file still exists re-uploads it; anyone else
                        // fetches the file from the cloud.
                        if (item.ISender && VerifyExistFile(ref item)) RefreshClick(idKey, item.UUID, holder);
                        else DownloadCloud(idKey, item.UUID, holder, false, false);
                        break;
                    default:
                        // For other states the same rule applies, except that a sender's
                        // preview-only attachment is downloaded instead of re-uploaded.
                        if (item.ISender && !item.Attachment.Preview && VerifyExistFile(ref item)) RefreshClick(idKey, item.UUID, holder);
                        else
                        {
                            holder.LoadingProgress.Visibility = ViewStates.Invisible;
                            DownloadCloud(idKey, item.UUID, holder, false, false);
                        }
                        break;
                }
            });
        }

        /// <summary>
        /// Stores the size a picture was drawn at, so the next bind can reserve that size before
        /// decoding. It saves only when the width or height changed. The message must have an
        /// attachment.
        /// </summary>
        private void UpdateSize(string uuid, int height, int width)
        {
            var chatId = GetChatId;
            var chat = AppData.GetChat(chatId);
            var item = chat.GetMessage(uuid);
            if (item != null && (item.Attachment.Width != width || item.Attachment.Height != height))
            {
                item.Attachment.Width = width;
                item.Attachment.Height = height;
                chat.AddMessage(uuid, item);
                EventManager.SaveMessage?.Invoke(chatId, item.UUID);
            }
        }


        /// <summary>
        /// Shows the quoted message above the text when ReplyUUID is found in the chat store, and
        /// hides the quote otherwise. For an attachment without text, the file name is shown as the
        /// quote.
        /// </summary>
        void SetReply(MyViewHolder holder, MessageType item, string chatId)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                var chat = AppData.GetChat(chatId);
                var reply = chat.GetMessage(item.ReplyUUID);
                if (reply == null)
                {
                    holder.LayoutReply.Visibility = ViewStates.Gone;
                    return;
                }
                holder.LayoutReply.Visibility = ViewStates.Visible;
                holder.SenderReply.Text = reply.UserRadioName;
                string message = reply.MessageText;
                if (reply.Attachment == null) holder.ImgReply.Visibility = ViewStates.Gone;
                else
                {
                    holder.ImgReply.Visibility = ViewStates.Visible;
                    if (string.IsNullOrEmpty(message))
                    {
                        message = reply.Attachment.FileName;
                    }
                    SetReplyIco(holder.ImgReply, reply);
                }

                holder.MessageReply.Text = message;

            });
        }
        /// <summary>
        /// Checks which local copies exist and updates the stored message with the result. The full
        /// file counts only for non-preview attachments. Otherwise embedded data, the preview file
        /// or a file at the derived default path is accepted, and Preview is set to true.
        /// </summary>
        bool VerifyExistFile(ref MessageType item)
        {
            var chat = AppData.GetChat(GetChatId);
            var mes = chat.GetMessage(item.UUID);
            bool exist = false;
            var name = item.Attachment.UUIDNameWithoutExt;
            // For a preview attachment, exist stays false here, so ExistBigFile is cleared.
            if (!mes.Attachment.Preview) exist = !string.IsNullOrEmpty(mes.Attachment.PathFile) && File.Exists(mes.Attachment.PathFile);
            item.Attachment.ExistBigFile = exist;
            // The stored message is saved only when the ExistBigFile flag actually changed, to
            // avoid a write on every bind.
            if (mes.Attachment.ExistBigFile != item.Attachment.ExistBigFile)
            {
                mes.Attachment.ExistBigFile = item.Attachment.ExistBigFile;
                chat.AddMessage(item.UUID, mes);
                EventManager.SaveMessage?.Invoke(GetChatId, item.UUID);
            }

            if (!exist)
            {
                exist = !string.IsNullOrEmpty(mes.Attachment.DataValue) || (!string.IsNullOrEmpty(mes.Attachment.PathPreviewFile) && File.Exists(mes.Attachment.PathPreviewFile));
                // These Preview and PathFile changes are made on the stored message in memory.
                // Only the ExistBigFile branch above also saves it.
                if (exist) mes.Attachment.Preview = true;
                else
                {
                    // This is the last resort: the default download path is built from the
                    // attachment's name and extension.
                    string path = AndroidFileManager.GetFilePath(name, item.Attachment.Ext, OpenFileType.File, false, false);
                    if (File.Exists(path))
                    {
                        mes.Attachment.PathFile = path;
                        exist = true;
                        mes.Attachment.Preview = true;
                    }
                }
            }
            return exist;
        }
        /// <summary>
        /// Fills the file caption with the name, the upper-cased extension without dots, and the
        /// size. ImageInfo gets the text shown under pictures; for example, size 1536 and ext
        /// ".jpg" give "1.5 KB, JPG • " with the localized unit.
        /// </summary>
        void SetNameExt(MyViewHolder holder, string fileName, string ext, long size)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                holder.FileSize.Visibility = ViewStates.Gone;
                if (string.IsNullOrEmpty(fileName))
                {
                    // A missing name shows the not-exists text together with a size of 0 in the
                    // localized byte unit.
                    fileName = Localize.CurrentLanguage.Text_NotExists;
                    holder.FileSize.Visibility = ViewStates.Visible;
                    holder.FileSize.Text = GetSize(0);
                }
                try
                {
                    // A null extension throws here. The catch leaves ext unchanged, and the lines
                    // below use it as is.
                    ext = ext.Replace(".", "");
                    ext = ext.ToUpper();
                }
                catch { }

                holder.FileExt.Text = ext;
                holder.FileText.Text = fileName;
                holder.ImageInfo.Text = String.Empty;
                if (size > 0)
                {
                    holder.FileSize.Visibility = ViewStates.Visible;
                    var sizeText = GetSize(size) + ", ";
                    holder.FileSize.Text = sizeText;
                    holder.ImageInfo.Text = sizeText + ext + " • ";
                }
                else if (!string.IsNullOrEmpty(ext))
                {
                    holder.ImageInfo.Text = ext + " • ";
                }
                holder.FileLayoutText.Visibility = ViewStates.Visible;

            });
        }
        /// <summary>
        /// Formats a byte count with 1024-based units. For example, 1536 gives "1.5 KB" and
        /// 5,242,880 gives "5 MB". The "#" format prints no digits for fractional parts that are
        /// zero.
        /// </summary>
        string GetSize(long inputSize)
        {
            var kByte = 1024;
            double size = inputSize;
            // Zero is handled separately, because "#" would format 0 as an empty string.
            if (size == 0) return "0 " + Localize.CurrentLanguage.SizeB;
            else if (size < kByte) return size.ToString("#") + " " + Localize.CurrentLanguage.SizeB;
            else
            {
                size /= kByte;
                // Example: 1,572,864 bytes gives 1536 at this step, which is not below 1024, so
                // the next step prints "1.5" MB.
                if (size < kByte) return size.ToString("#.#") + " " + Localize.CurrentLanguage.SizeKB;
                else
                {
                    size /= kByte;
                    if (size < kByte) return size.ToString("#.##") + " " + Localize.CurrentLanguage.SizeMB;
                    else
                    {
                        size /= kByte;
                        return size.ToString("#.##") + " " + Localize.CurrentLanguage.SizeGB;
                    }
                }
            }
        }
        /// <summary>
        /// Picks how the attachment is shown from its file type. Any attachment without a local
        /// copy is forced to Undefined and gets the missing-file icon, whatever its type. Pictures
        /// and video center the state overlay; files align it left next to a caption.
        /// </summary>
        void SetTypeData(MyViewHolder holder, MessageType item, int position)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                OpenFileType type = OpenFileType.None;
                holder.LayoutState.Visibility = ViewStates.Gone;
                if (item.Attachment == null) holder.ImgPictureLayout.Visibility = ViewStates.Gone;
                else
                {
                    type = item.Attachment.CurrentFileType;
                    // VerifyExistFile can also change the stored message's Preview, PathFile and
                    // ExistBigFile fields.
                    if (!VerifyExistFile(ref item)) type = OpenFileType.Undefined;
                    SetNameExt(holder, item.Attachment.FileName, item.Attachment.Ext, item.Attachment.Size);
                    holder.FileLayoutText.Visibility = ViewStates.Visible;
                    holder.LayoutState.Visibility = ViewStates.Gone;
                    var paramLayout = (FrameLayout.LayoutParams)holder.LayoutState.LayoutParameters;
                    paramLayout.Gravity = GravityFlags.Left | GravityFlags.CenterVertical;
                    var paramBubble = (LinearLayout.LayoutParams)holder.BubbleMainImg.LayoutParameters;
                    paramBubble.Gravity = GravityFlags.Left | GravityFlags.CenterVertical;

                    switch (type)
                    {
                        case OpenFileType.Document:
                            if (item.Attachment.Preview)
                            {
                                holder.ImgPictureLayout.Visibility = ViewStates.Visible;
                                paramLayout.Gravity = GravityFlags.Center;
                                paramBubble.Gravity = GravityFlags.Center;
                                holder.FileLayoutText.Visibility = ViewStates.Gone;
                                SetPicture(holder, item, position);
                            }
                            else
                            {
                                holder.ImgPictureLayout.Visibility = ViewStates.Gone;
                                holder.ImgFileState.SetImageResource(Resource.Drawable.file_attach);
                                holder.LayoutState.Visibility = ViewStates.Visible;
                            }
                            break;
                        case OpenFileType.Image:
                            holder.ImgPictureLayout.Visibility = ViewStates.Visible;
                            paramLayout.Gravity = GravityFlags.Center;
                            paramBubble.Gravity = GravityFlags.Center;
                            holder.FileLayoutText.Visibility = ViewStates.Gone;
                            SetPicture(holder, item, position);
                            break;
                        case OpenFileType.Video:
                            holder.ImgPictureLayout.Visibility = ViewStates.Visible;
                            holder.LayoutState.Visibility = ViewStates.Visible;
                            paramLayout.Gravity = GravityFlags.Center;
                            paramBubble.Gravity = GravityFlags.Center;
                            holder.ImgFileState.SetImageResource(Resource.Drawable.file_play);
                            holder.FileLayoutText.Visibility = ViewStates.Gone;
                            // A downloaded preview is drawn as a picture. Otherwise a thumbnail
                            // frame is made from the video file.
                            if (item.Attachment.Preview) SetPicture(holder, item, position);
                            else SetVideoPreview(holder, item, position);
                            break;
                        case OpenFileType.Audio:
                            holder.ImgPictureLayout.Visibility = ViewStates.Gone;
                            holder.ImgFileState.SetImageResource(Resource.Drawable.file_attach);
                            holder.LayoutState.Visibility = ViewStates.Visible;
                            break;
                        case OpenFileType.Archive:
                            holder.ImgPictureLayout.Visibility = ViewStates.Gone;
                            holder.ImgFileState.SetImageResource(Resource.Drawable.file_attach);
                            holder.LayoutState.Visibility = ViewStates.Visible;
                            break;
                        case OpenFileType.Music:
                            holder.ImgPictureLayout.Visibility = ViewStates.Gone;
                            SetPlayState(item, holder);
                            holder.LayoutState.Visibility = ViewStates.Visible;
                            break;
                        case OpenFileType.Voice:
                            holder.ImgPictureLayout.Visibility = ViewStates.Gone;
                            SetPlayState(item, holder);
                            holder.LayoutState.Visibility = ViewStates.Visible;
                            break;
                        case OpenFileType.Undefined:
                            holder.ImgPictureLayout.Visibility = ViewStates.Gone;
                            holder.ImgFileState.SetImageResource(Resource.Drawable.file_not_exist_sender);
                            // Cached bitmaps for a missing file are dropped, so a later download
                            // is decoded again.
                            RemoveBitmap(item.Attachment);
                            holder.LayoutState.Visibility = ViewStates.Visible;
                            break;
                        default:
                            holder.ImgPictureLayout.Visibility = ViewStates.Gone;
                            holder.ImgFileState.SetImageResource(Resource.Drawable.file_attach);
                            holder.LayoutState.Visibility = ViewStates.Visible;
                            break;
                    }
                    // The modified layout parameters are assigned back, so the gravity changes
                    // take effect.
                    holder.LayoutState.LayoutParameters = paramLayout;
                }
            });
        }

        /// <summary>
        /// Shows pause when the player's current file is this attachment, and play otherwise. With
        /// a null holder the bound holder is found through Recycler, so a visible row can be
        /// updated from outside a bind. Rows off screen get the icon on their next bind.
        /// </summary>
        public void SetPlayState(MessageType item, MyViewHolder holder)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (item.Attachment == null) return;
                var pos = GetPositionByUUID(item.UUID, string.Empty);
                if (pos < 0) return;
                if (holder == null)
                {
                    var viewHolder = Recycler.FindViewHolderForAdapterPosition(pos);
                    if (viewHolder == null) return;
                    var holderSendRecv = viewHolder as InitHolderRes;
                    holder = item.ISender ? holderSendRecv.Holder.SendHolder : holderSendRecv.Holder.ReceiveHolder;
                }

                holder.ImgFileState.SetImageResource(item.Attachment.PathFile.Equals(MainController.Instance.SoundControl.GetCurrentFile)
                    ? Resource.Drawable.file_pause : Resource.Drawable.file_play);
            });
        }
        /// <summary>
        /// Only received messages in group chats show the sender name and a presence dot.
        /// StateInfoByID picks which of two colors the dot gets.
        /// </summary>
        public void SetUserMessage(MyViewHolder holder, MessageType item)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (item.ISender) return;
                if (holder.SenderText == null) return;
                if (AppData.GetChactMKT.TypeUser == TypeSwich.Group)
                {
                    if (holder.SenderText != null)
                    {
                        holder.SenderText.Text = item.UserRadioName;
                    }
                    holder.UserStateLayout.Visibility = ViewStates.Visible;

                    AndroidBase.DataImages.SetBg(
                        AppData.StateInfoByID(item.UserRadioType, item.UserRadioID) ?
                        "ff63dd13" : "ff999999", holder.UserState.Background);
                }
                else
                {
                    holder.UserStateLayout.Visibility = ViewStates.Gone;
                }
            });
        }
        /// <summary>
        /// Highlights the first case-insensitive occurrence of the current search term. Example:
        /// the search "ell" in "Hello" gives index 1 and an end of 4, so characters 1 to 3 are
        /// colored.
        /// </summary>
        void SetTextMessage(MyViewHolder holder, string textMessage)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                var search = MainController.Instance.MessageBox.SearchText;
                int index = -1;
                if (!string.IsNullOrEmpty(search))
                {
                    index = textMessage.IndexOf(search, StringComparison.InvariantCultureIgnoreCase);
                }

                if (index >= 0)
                {
                    var spanTxt = new SpannableString(textMessage);
                    var indexLast = search.Length + index;

                    var textHl = new BackgroundColorSpan(MainController.Instance.NightMode ? ColorInfo.SearchChatNight : ColorInfo.SearchChat);

                    spanTxt.SetSpan(textHl, index, indexLast, SpanTypes.ExclusiveExclusive);
                    holder.MessageText.TextFormatted = spanTxt;
                }
                else
                {
                    holder.MessageText.Text = textMessage;
                }
                // Empty text hides the view. SetItemState substitutes placeholder text only when
                // there is also no attachment.
                holder.MessageText.Visibility = string.IsNullOrEmpty(textMessage) ? ViewStates.Gone : ViewStates.Visible;
            });
        }
        /// <summary>
        /// Requests messages newer than the newest local one, up to lastMessId. A value of -1 means
        /// the chat's last id. Passing an id means a gap refill at the given position, and that
        /// path ignores EmptyContains.
        /// </summary>
        public void GetLastMessages(int lastMessId = -1, int position = -1, bool readAll = false)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                var chId = GetChatId;
                var chat = AppData.GetChat(GetChatId);
                // Chats that do not exist on the server never send history queries.
                if (!chat.ExistInServer) return;
                // Only one read-all query may run at a time. WaiteReadEnd is true while any query
                // flagged readAll is pending.
                if (WaiteReadEnd) return;
                var resend = lastMessId > -1;
                // Normal newest-range paging pauses while the chat has gaps; gap markers fetch
                // their own ranges through LoadEmptyRange.
                if (!resend && chat.EmptyContains) return;

                int firstId = 0;
                if (lastMessId == -1) lastMessId = chat.LastMessageId;
                // An empty chat starts from its first unread id.
                if (chat.GetCount == 0)
                {
                    firstId = chat.FirstUnreadMessageId;
                }
                else
                {
                    var itemOld = chat.GetLastMessageInt;
                    if (!resend)
                    {
                        // Nothing is fetched when the newest local message already is the last id.
                        if (itemOld == null || lastMessId == itemOld.IntUUID) return;
                        try
                        {
                            firstId = Convert.ToInt32(itemOld.UUID);
                            if (lastMessId == firstId) return;
                            // Starts one past the newest numeric id. A non-numeric UUID leaves
                            // firstId at 0.
                            firstId++;
                        }
                        catch { }
                    }
                }
                // Stops when the target id was deleted, to avoid refetching a removed message
                // forever.
                if (lastMessId == chat.LastRemoveId) return;

                // The returned query string is the QueryList key and the loader's Reason, and
                // StopQuery later matches on it.
                string query = SendFile.Instance.GetMessages(chId, firstId, lastMessId, true);
                // The default loader slot is the end of the list.
                if (position == -1) position = _list.Count;
                AddLoading(position, query, readAll);
            });
        }

        bool WaiteReadEnd
        {
            get
            {
                foreach (var item in QueryList) if (item.Value) return true;
                return false;
            }
        }

        /// <summary>
        /// Tells a response handler whether a query was a read-all fetch. Unknown or finished
        /// queries give false.
        /// </summary>
        public bool ReadAllQuery(string query)
        {
            if (string.IsNullOrEmpty(query)) return false;
            else if (QueryList.ContainsKey(query)) return QueryList[query];
            return false;
        }
        /// <summary>
        /// Inserts a loading row for a query on the UI thread, once per query. The row sits 1 ms
        /// after or before the item at pos - 1, so sorting places it next to that item.
        /// </summary>
        void AddLoading(int pos, string query, bool readAll)
        {
            // The list change and the notification are posted to the main thread. The list may
            // therefore change between the call and the run.
            MainController.Instance.OnMainThread(() =>
            {
                if (Recycler == null) return;
                // A query that is already pending does not get a second loader.
                if (string.IsNullOrEmpty(query) || QueryList.ContainsKey(query)) return;
                TryCatchMethod.ActionTryCatch(() =>
                {
                    // The query is recorded before the checks that follow. So even when the
                    // adjacent-loader check returns, it still blocks duplicates and counts toward
                    // WaiteReadEnd.
                    QueryList.Add(query, readAll);

                    // pos is the slot the loader should take, and the row at pos - 1 supplies its
                    // date. Example: appending to 10 rows uses row 9's time plus 1 ms; a slot of 0
                    // uses row 0's time minus 1 ms.
                    pos--;
                    if (pos < 0) pos = 0;
                    long ts = 0;
                    // A loader is never put directly next to another loader.
                    if (_list.Count > 0 && _list[pos].Item2.CurrentType == MessageItemType.Loading) return;

                    var item = new MessageType() { Reason = query, CurrentType = MessageItemType.Loading };
                    if (pos >= 0 && _list.Count > 0)
                    {
                        var dateTimeFull = DateTime.Parse(_list[pos].Item2.Date, AppData.Culture);
                        TimeSpan step = new TimeSpan(0, 0, 0, 0, 1);
                        // At position 0 the step is subtracted, so the loader sorts above the
                        // first item.
                        dateTimeFull = pos > 0 ? dateTimeFull + step : dateTimeFull - step;
                        ts = AppData.ConvertToTimestampMSWithId(dateTimeFull, 0);
                        item.Date = AppData.DataTimeToString(dateTimeFull);
                    }
                    // With an empty list the key stays 0, so the loader is the only row.
                    _list.Add(ts, item);
                    _list.Sort();
                    // After sorting, the loader is found by its key to report the exact insert
                    // index.
                    pos = _list.FindIndex(t => t.Item1 == ts);
                    NotifyItemInserted(pos);
                });
            });
        }
        /// <summary>
        /// Walks down from the top to the first loader, date or new-label row and takes the id just
        /// below it. An id of 0 means the history start was reached, and the chat is marked
        /// Completed.
        /// </summary>
        public void GetFirstMessages(int position)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                var chat = AppData.GetChat(GetChatId);
                if (!chat.ExistInServer) return;
                var chId = GetChatId;
                int pos = 0;
                var item = GetItem(pos);
                // A leading date separator is skipped, so the scan starts with a message row.
                if (item != null && item.CurrentType == MessageItemType.Date && _list.Count > 1) item = GetItem(++pos);
                int lastID = 0;
                while (pos < _list.Count &&
                    ((item.CurrentType != MessageItemType.Loading && item.CurrentType != MessageItemType.Date && item.CurrentType != MessageItemType.NewMessage) || lastID < 0))
                {
                    item = GetItem(pos);
                    try
                    {
                        // A non-numeric UUID, such as a local one, throws here and leaves lastID
                        // at its previous value.
                        lastID = Convert.ToInt32(item.UUID);
                        lastID--;
                    }
                    catch { }
                    pos++;
                }
                if (lastID == 0)
                {
                    chat.Completed = true;
                    return;
                }
                else if (lastID == chat.LastRemoveId) return;
                // The request is sent with a lower bound of 0 and lastID as the upper bound.
                string query = SendFile.Instance.GetMessages(chId, 0, lastID, true);
                // From OnBindViewHolder, position is 0, so AddLoading keys the loader 1 ms before
                // the first row.
                AddLoading(position, query, false);
            });
        }
        /// <summary>
        /// The adapter follows whichever chat AppData currently marks as open. Callbacks carrying
        /// another chat id are filtered by comparing with this value.
        /// </summary>
        string GetChatId
        {
            get
            {
                return AppData.ChatControllerData.ChatId;
            }
        }
        /// <summary>
        /// Computes the id window around messageId from the chat. The query result is not used
        /// here.
        /// </summary>
        void Updateinfo(int messageId)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                int firstId = -1;
                int lastId = -1;
                if (AppData.CurrentProtocolVersion < 28) return;
                if (messageId < 0) return;
                var chId = GetChatId;
                var first = 0;
                var last = 0;
                var ch = AppData.GetChat(GetChatId);
                ch.GetMessageForUpdate(messageId.ToString(), ref first, ref last);
                if (firstId == -1 || first <= firstId) firstId = first;
                if (lastId == -1 || last >= lastId) lastId = last;
                if (messageId < firstId || messageId > lastId) return;
                string query = SendFile.Instance.GetMessages(chId, 0, lastId, false);
            });
        }

        /// <summary>
        /// The user's media auto-download switch. It gates every AutoDownloadItem case except
        /// voice.
        /// </summary>
        private bool AutoDownload
        {
            get
            {
                return MainController.Instance.Settings.ValueSetting(SwitchElemetnName.SwitchElementMediaAutDowload);
            }
        }

        /// <summary>
        /// Writes only the in-memory store through AddMessage. It does not invoke SaveMessage.
        /// </summary>
        void UpdateAttachState(string uuid, FileStateType newState)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                var chat = AppData.GetChat(GetChatId);
                var item = chat.GetMessage(uuid);
                item.Attachment.State = newState;
                chat.AddMessage(uuid, item);
            });
        }
        /// <summary>
        /// In portrait this is the screen width minus 120 dp. In landscape it is a quarter of the
        /// sum of both sides. For example, 1920x1080 gives 750.
        /// </summary>
        protected float MaxWidth
        {
            get
            {
                // 120 is multiplied by DisplayDensity, so it is in dp. At density 3 it takes off
                // 360 px.
                var maxWidth = NavigationUi.Instance.CurrentScreenWidth - 120 * NavigationUi.Instance.DisplayDensity;
                if (NavigationUi.Instance.CurrentScreenWidth > NavigationUi.Instance.CurrentScreenHeight)
                    maxWidth = (NavigationUi.Instance.CurrentScreenWidth + NavigationUi.Instance.CurrentScreenHeight) / 4;
                return maxWidth;
            }
        }
        /// <summary>
        /// Full redraw of a message bubble: every optional part is hidden, then each setter shows
        /// what this message needs. It also rewires the holder callbacks. DownloadCloud,
        /// GetAttachState, CancelLoading and RefreshClick call it again to redraw the row after
        /// changing attachment state.
        /// </summary>
        public void SetItemState(MyViewHolder holder, int position)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (holder.ResendButton != null) holder.ResendButton.Visibility = ViewStates.Gone;
                if (holder.CallButton != null) holder.CallButton.Visibility = ViewStates.Gone;
                if (holder.LoadingProgress != null) holder.LoadingProgress.Visibility = ViewStates.Gone;
                if (holder.ImageInfo != null) holder.ImageInfo.Visibility = ViewStates.Gone;
                if (holder.ImgMessageState != null) holder.ImgMessageState.Visibility = ViewStates.Gone;
                if (holder.LayoutReply != null) holder.LayoutReply.Visibility = ViewStates.Gone;
                if (holder.FileLayoutText != null) holder.FileLayoutText.Visibility = ViewStates.Gone;
                if (holder.Empty0 != null) holder.Empty0.Visibility = ViewStates.Gone;
                if (holder.Empty1 != null) holder.Empty1.Visibility = ViewStates.Gone;
                if (holder.Empty2 != null) holder.Empty2.Visibility = ViewStates.Gone;
                // The store copy, so the attachment state and read state used below are current.
                var item = GetItem(position);
                // Messages not marked ActualInfo ask for a refresh. Updateinfo returns early below
                // protocol 28.
                if (!item.ActualInfo)
                {
                    Updateinfo(item.IntUUID);
                }
                string chatId = GetChatId;
                string uuid = item.UUID;
                var isIntUUID = item.IntUUID > -1;
                // Status callbacks follow a local UUID that was later replaced, through
                // OldNewUUID, so late server acks still reach this row.
                holder.MainHolder.MessageAskAction = (chatId, messageId) =>
                {
                    if (GetChatId != chatId) return;
                    if (!isIntUUID)
                    {
                        if (uuid != messageId && OldNewUUID.ContainsKey(uuid)) uuid = OldNewUUID[uuid];
                    }
                    if (uuid != messageId) return;
                    position = GetPosition(messageId);
                    if (position < 0) return;
                    var item = GetItem(position);
                    if (item == null) return;
                    var ch = AppData.GetChat(chatId);
                    var mes = ch.GetMessage(messageId);
                    // The tags are refreshed to the new id, so a long press still selects the
                    // right message.
                    SetTag(holder, messageId);

                    MainController.Instance.OnMainThread(() =>
                                      SetMessageStatus(mes.MessageState, holder, item.ISender));
                };
                // Progress is drawn only while the row is near the screen and still shows the same
                // attachment.
                holder.MainHolder.UploadUpdateAction = (chatId, attUuid) =>
                {
                    // position is the index captured at bind time. If rows shift, the AttachUUID
                    // check below rejects a different message now at that index.
                    if (GetChatId != chatId || !VisibleItems(position)) return;
                    var item = GetItem(position);
                    if (item != null && item.Attachment != null && item.Attachment.AttachUUID == attUuid)
                    {
                        MainController.Instance.OnMainThread(() =>
                        {
                            UpdatLoadingProgress(holder);
                        });
                    }
                };
                if (item.Attachment != null)
                {
                    // A missing file demotes ready states to Undefined, both in storage and on the
                    // local copy, so this bind already draws the missing-file icon.
                    bool exist = VerifyExistFile(ref item);
                    switch (item.Attachment.State)
                    {
                        case FileStateType.PreviewReady:
                            if (!exist)
                            {
                                UpdateAttachState(item.UUID, FileStateType.Undefined);
                                item.Attachment.State = FileStateType.Undefined;
                            }
                            else
                            {
                                // A preview-only attachment that is ready may pull the full file
                                // automatically.
                                if (item.Attachment.Preview) AutoDownloadItem(item, chatId, holder, exist);
                            }
                            break;
                        case FileStateType.ErrorUpload:
                            // A failed upload whose source file is gone can no longer be retried,
                            // so it becomes ErrorDownload.
                            if (item.ISender && !exist)
                            {
                                UpdateAttachState(item.UUID, FileStateType.ErrorDownload);
                                item.Attachment.State = FileStateType.ErrorDownload;
                            }
                            break;
                        case FileStateType.BigFileReady:
                            if (!exist)
                            {
                                UpdateAttachState(item.UUID, FileStateType.Undefined);
                                item.Attachment.State = FileStateType.Undefined;
                            }
                            break;
                        case FileStateType.GetInfo:
                            break;
                        case FileStateType.CloudReady:
                            // Cloud-only attachments go to AutoDownloadItem, which decides from
                            // type, size and settings.
                            AutoDownloadItem(item, chatId, holder, exist);
                            break;
                        case FileStateType.Download:
                            break;
                    }
                }

                // Set when the placeholder text is used. It switches the text to the error color
                // in SetItemRes.
                bool emptyText = false;
                string textMessage = item.MessageText;
                if (string.IsNullOrEmpty(textMessage) && item.Attachment == null)
                {
                    textMessage = Localize.CurrentLanguage.EmptyText;
                    emptyText = true;
                }
                SetMessageStatus(item.MessageState, holder, item.ISender);
                SetTextMessage(holder, textMessage);
                SetUserMessage(holder, item);


                // ReadMessage returns false when a received message was still unread; it also
                // sends the read state. The text is then drawn bold for this bind.
                bool isRead = ReadMessage(chatId, item.UUID);
                holder.MessageText.SetTypeface(null, isRead ? TypefaceStyle.Normal : TypefaceStyle.Bold);
                SetTypeData(holder, item, position);
                SetFileStatus(item.Attachment, holder, item.ISender);
                SetEvent(holder, item, chatId);
                SetReply(holder, item, chatId);
                // Sent messages that failed or stayed encrypted get the error text color, like the
                // empty-text placeholder.
                var showImageAnaluz = item.ISender && (item.MessageState == MessageState.Failure || item.MessageState == MessageState.Encrypted);

                SetItemRes(holder, item.ISender, emptyText || showImageAnaluz);
                var maxWidth = MaxWidth;
                // File and reply captions are 50 dp narrower than the bubble text; at density 3
                // that is 150 px less.
                var maxWidthFile = maxWidth - 50 * NavigationUi.Instance.DisplayDensity;
                holder.SenderText?.SetMaxWidth((int)(maxWidth));
                holder.MessageText.SetMaxWidth((int)(maxWidth));
                holder.FileText.SetMaxWidth((int)(maxWidthFile));
                holder.SenderReply.SetMaxWidth((int)maxWidthFile);
                holder.MessageReply.SetMaxWidth((int)maxWidthFile);

                // A bubble counts as picture-only when the image is shown and no file caption is.
                // Its spacer views are then hidden so the image fills the bubble edge to edge.
                var existPicture = holder.ImgPictureLayout.Visibility == ViewStates.Visible && holder.FileLayoutText.Visibility != ViewStates.Visible;
                bool existEmptyContainerBubble = !(existPicture && holder.LayoutReply.Visibility != ViewStates.Visible)
                    || (holder.UserStateLayout != null && holder.UserStateLayout.Visibility == ViewStates.Visible);
                holder.Empty0.Visibility = existEmptyContainerBubble ? ViewStates.Visible : ViewStates.Gone;

                // Empty1 is managed only for received group messages, and it is hidden when the
                // bubble is picture-only.
                if (!item.ISender && AppData.GetChactMKT.TypeUser == TypeSwich.Group)
                {
                    var existEmpty1 = !existPicture;
                    holder.Empty1.Visibility = existEmpty1 ? ViewStates.Visible : ViewStates.Gone;
                }

                // Empty2 is shown only when text is visible together with an attachment or a
                // picture.
                var existEmpty2 = holder.MessageText.Visibility == ViewStates.Visible
                    && (item.Attachment != null || existPicture);
                holder.Empty2.Visibility = existEmpty2 ? ViewStates.Visible : ViewStates.Gone;

            });
        }
        public void AutoDownloadItem(MessageType item, string chId, MyViewHolder holder, bool exist)
        {
            // Nothing is requested for attachments the server has reported as absent.
            if (item.Attachment.FileNotExistServer) return;
            // Despite its name, up30 means "small enough or a quick capture" and is what allows a
            // full download. A size of 0 counts as unknown, not small.
            bool up30 = item.Attachment.Size > 0 && item.Attachment.Size < AutoDownloadSize;
            if (!up30) up30 = item.Attachment.FileName.Contains("QuickPhoto") || item.Attachment.FileName.Contains("QuickVideo");
            switch (item.Attachment.CurrentFileType)
            {
                // Voice notes are fetched whenever they are missing, regardless of the
                // auto-download setting or protocol version.
                case OpenFileType.Voice:
                    if (!exist) DownloadCloud(chId, item.UUID, holder, false, true);
                    break;
                case OpenFileType.Image:
                    if (AppData.CurrentProtocolVersion >= 28 && AutoDownload)
                    {
                        // Large images without a local copy fetch only a preview (preview = true).
                        // Small ones fetch the full file even when a preview exists.
                        if (up30) DownloadCloud(chId, item.UUID, holder, false, true);
                        else if (!exist) DownloadCloud(chId, item.UUID, holder, true, true);
                    }
                    break;
                case OpenFileType.Video:
                    if (AppData.CurrentProtocolVersion >= 28 && AutoDownload)
                    {
                        if (up30) DownloadCloud(chId, item.UUID, holder, false, true);
                    }
                    break;
                default:
                    // Other types download in full only when they are small or quick captures and
                    // no local copy exists.
                    if (AppData.CurrentProtocolVersion >= 28 && AutoDownload && up30 && !exist) DownloadCloud(chId, item.UUID, holder, false, true);
                    break;
            }
        }
        /// <summary>
        /// Picks the delivery icon for the theme. Sending, Encrypted, NotSent and Failure also show
        /// the resend button. States not listed keep the sending icon. Received messages hide the
        /// icon, but the resend button is still shown when the state calls for it.
        /// </summary>
        public void SetMessageStatus(MessageState state, MyViewHolder holder, bool isender)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                bool nightMode = MainController.Instance.NightMode;
                int imgState = nightMode ? Resource.Drawable.adb_state_sending_dark : Resource.Drawable.adb_state_sending;
                int imgResend = Resource.Drawable.file_resend;
                holder.ImgMessageState.Visibility = ViewStates.Visible;
                ViewStates showResend = ViewStates.Gone;
                switch (state)
                {
                    case MessageState.Read:
                        imgState = nightMode ? Resource.Drawable.adb_state_see_dark : Resource.Drawable.adb_state_see;
                        break;
                    case MessageState.Sended:
                        imgState = nightMode ? Resource.Drawable.adb_state_sending_dark : Resource.Drawable.adb_state_sending;
                        break;
                    case MessageState.Delivered:
                        imgState = nightMode ? Resource.Drawable.adb_state_delivered_dark : Resource.Drawable.adb_state_delivered;
                        break;
                    case MessageState.Sending:
                        showResend = ViewStates.Visible;
                        imgState = nightMode ? Resource.Drawable.adb_state_nodelivered_dark : Resource.Drawable.adb_state_nodelivered;
                        break;
                    case MessageState.Encrypted:
                        showResend = ViewStates.Visible;
                        imgState = nightMode ? Resource.Drawable.adb_state_nodelivered_dark : Resource.Drawable.adb_state_nodelivered;
                        break;
                    case MessageState.NotSent:
                    case MessageState.Failure:
                        showResend = ViewStates.Visible;
                        imgState = nightMode ? Resource.Drawable.adb_state_nodelivered_dark : Resource.Drawable.adb_state_nodelivered;
                        break;
                }

                holder.ImgMessageState.SetImageResource(imgState);
                if (holder.ResendButton != null && showResend == ViewStates.Visible)
                {
                    holder.ResendButton.Visibility = ViewStates.Visible;
                    holder.ResendButton?.SetImageResource(imgResend);
                }
                if (!isender)
                {
                    holder.ImgMessageState.Visibility = ViewStates.Gone;
                }
            });
        }
        /// <summary>
        /// Draws the attachment's overlay icon and progress for its state. Uploaded and GetInfo
        /// show an indeterminate spinner. Download and PreviewDownload show a determinate bar that
        /// UpdatLoadingProgress advances.
        /// </summary>
        void SetFileStatus(OpenFileResultType attach, MyViewHolder holder, bool isender)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (attach == null) return;
                bool nightMode = MainController.Instance.NightMode;
                switch (attach.State)
                {
                    case FileStateType.Uploaded:
                        holder.LoadingProgress.Progress = 0;
                        holder.LoadingProgress.Indeterminate = true;
                        holder.LoadingProgress.Visibility = ViewStates.Visible;
                        holder.ImgFileState.SetImageResource(Resource.Drawable.notification_error_ico);
                        holder.LayoutState.Visibility = ViewStates.Visible;
                        break;
                    case FileStateType.PreviewDownload:
                        holder.LoadingProgress.Indeterminate = false;
                        holder.LoadingProgress.Visibility = ViewStates.Visible;
                        holder.LayoutState.Visibility = ViewStates.Visible;
                        holder.ImgFileState.SetImageResource(Resource.Drawable.notification_error_ico);
                        break;
                    case FileStateType.Download:
                        holder.LoadingProgress.Indeterminate = false;
                        holder.LoadingProgress.Visibility = ViewStates.Visible;
                        holder.LayoutState.Visibility = ViewStates.Visible;
                        holder.ImgFileState.SetImageResource(Resource.Drawable.notification_error_ico);
                        break;
                    case FileStateType.BigFileReady:
                        holder.LoadingProgress.Visibility = ViewStates.Invisible;
                        // A preview-only attachment shows the cloud icon, which tells the user
                        // that a tap fetches the full file.
                        if (attach.Preview)
                        {
                            holder.LayoutState.Visibility = ViewStates.Visible;
                            holder.ImgFileState.SetImageResource(Resource.Drawable.cloud);
                        }
                        break;
                    case FileStateType.PreviewReady:
                        holder.LoadingProgress.Visibility = ViewStates.Invisible;
                        if (attach.Preview)
                        {
                            holder.LayoutState.Visibility = ViewStates.Visible;
                            holder.ImgFileState.SetImageResource(Resource.Drawable.cloud);
                        }
                        break;
                    case FileStateType.ErrorDownload:
                        holder.LoadingProgress.Visibility = ViewStates.Invisible;
                        holder.ImgFileState.SetImageResource(Resource.Drawable.file_not_exist_sender);
                        holder.LayoutState.Visibility = ViewStates.Visible;
                        break;
                    case FileStateType.CloudReady:
                        holder.LoadingProgress.Visibility = ViewStates.Invisible;
                        holder.ImgFileState.SetImageResource(Resource.Drawable.cloud);
                        holder.LayoutState.Visibility = ViewStates.Visible;
                        break;
                    case FileStateType.ErrorUpload:
                        holder.LoadingProgress.Visibility = ViewStates.Invisible;
                        holder.LayoutState.Visibility = ViewStates.Visible;
                        holder.ImgFileState.SetImageResource(Resource.Drawable.file_question);
                        break;
                    case FileStateType.GetInfo:
                        holder.LoadingProgress.Progress = 0;
                        holder.LoadingProgress.Indeterminate = true;
                        holder.LoadingProgress.Visibility = ViewStates.Visible;
                        holder.ImgFileState.SetImageResource(Resource.Drawable.file_resend);
                        holder.LayoutState.Visibility = ViewStates.Visible;
                        break;
                    default:
                        holder.LoadingProgress.Visibility = ViewStates.Invisible;
                        holder.LayoutState.Visibility = ViewStates.Visible;
                        holder.ImgFileState.SetImageResource(Resource.Drawable.file_resend);
                        break;
                }
            });
        }
        /// <summary>
        /// A linear search over all row kinds that does not use the LastPos cache. It is used where
        /// an index must reflect the list right now.
        /// </summary>
        private int GetPosition(string uuid)
        {
            if (string.IsNullOrEmpty(uuid)) return -1;
            for (int i = 0; i < _list.Count; i++)
            {
                if (_list[i].Item2.UUID == uuid) return i;
            }
            return -1;
        }
        private bool WritePermission
        {
            get
            {
                if (!_writePermission)
                {
                    _writePermission = NavigationUi.Instance.GetWritePermission();
                }
                return _writePermission;
            }
        }
        void DownloadCloud(string chatId, string uuid, MyViewHolder holder, bool preview, bool autoDownload)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                // A row must exist for the message; otherwise nothing is requested.
                int pos = GetPosition(uuid);
                if (pos < 0) return;
                var item = GetItem(uuid);
                var ch = AppData.GetChat(chatId);
                var mes = ch.GetMessage(uuid);
                string attUUID = mes.Attachment.AttachUUID;
                // AddMessageAttachState is called with the attachment id, chat, message and sender
                // flag before the request is sent.
                AppData.AddMessageAttachState(attUUID, chatId, uuid, item.ISender);
                // The download starts when the state is CloudReady or AttachCheck is off, or when
                // only a preview is ready. Otherwise the server is asked for the attachment state
                // first.
                if (!(item.Attachment.State != FileStateType.CloudReady && AppData.AttachCheck) ||
                    (item.Attachment.State == FileStateType.PreviewReady && item.Attachment.Preview))
                {
                    // Without storage write permission the download is silently skipped.
                    if (!WritePermission) return;
                    holder.LoadingProgress.Progress = 0;
                    holder.LoadingProgress.Indeterminate = true;
                    holder.LoadingProgress.Visibility = ViewStates.Visible;
                    List<OpenFileResultType> list = new List<OpenFileResultType>();
                    // A fresh request id ties the holder, the stored message and the outgoing
                    // request together. Progress callbacks are matched by it.
                    var id = DataValues.Instance.GetRequestID;
                    list.Add(new OpenFileResultType
                    {
                        PathFile = item.Attachment.PathFile,
                        FileName = item.Attachment.FileName,
                        Preview = preview,
                        RequetId = id,
                        Size = item.Attachment.Size,
                        AttachUUID = item.Attachment.AttachUUID,
                        AutoDownload = autoDownload
                    });
                    holder.RequestId = id;
                    mes.RequestId = id;
                    mes.Attachment.AutoDownload = autoDownload;
                    // Uploaded is used here as the in-progress marker. SetFileStatus shows an
                    // indeterminate spinner for it.
                    mes.Attachment.State = FileStateType.Uploaded;
                    mes.Reason = string.Empty;
                    ch.AddMessage(uuid, mes);
                    // Redraws right away, so the spinner appears before the request is queued.
                    SetItemState(holder, pos);

                    // A Read session with the FileAsk type. The message is saved after it is
                    // queued.
                    SendFile.Instance.AddData(DataSessionType.Read, chatId, list, FileAttachmentType.FileAsk);
                    EventManager.SaveMessage?.Invoke(chatId, mes.UUID);
                }
                else
                {
                    GetAttachState(chatId, uuid, holder);
                }
            });
        }
        /// <summary>
        /// Does nothing when AttachCheck is off. From protocol 28 it asks for the message again.
        /// Older servers take an attach-state request, which is only sent for received messages.
        /// </summary>
        void GetAttachState(string chatId, string uuid, MyViewHolder holder)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (!AppData.AttachCheck) return;
                int pos = GetPosition(uuid);
                if (pos < 0) return;
                var item = GetItem(uuid);
                var ch = AppData.GetChat(chatId);
                var mes = ch.GetMessage(uuid);
                // GetInfo makes SetFileStatus show a spinner and the resend icon while the answer
                // is pending.
                mes.Attachment.State = FileStateType.GetInfo;
                mes.Reason = string.Empty;
                SetItemState(holder, pos);
                if (AppData.CurrentProtocolVersion >= 28)
                {
                    // Convert.ToInt32 throws for non-numeric (local) UUIDs. The surrounding
                    // try/catch then swallows it.
                    int oldID = Convert.ToInt32(uuid);
                    string query = SendFile.Instance.GetMessage(chatId, oldID, true);
                }
                else
                {
                    string attUuid = mes.Attachment.AttachUUID;
                    if (!item.ISender) MainController.Instance.GetAttachState(new List<string> { attUuid });
                }
            });
        }
        /// <summary>
        /// Replaces the message rather than retrying it: the row and the stored message are
        /// removed, and ResendMessage receives the content to send as a new message.
        /// </summary>
        void ResendClick(string chatId, string uuid)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                int pos = GetPosition(uuid);
                if (pos < 0) return;
                var item = GetItem(uuid);
                RemoveByPosition(chatId, pos);
                ResendMessage?.Invoke(item.MessageText, item.Attachment, item.Sended);
            });
        }
        void RefreshClick(string chatId, string uuid, MyViewHolder holder)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                int pos = GetPosition(uuid);
                if (pos < 0) return;
                var ch = AppData.GetChat(chatId);
                var mes = ch.GetMessage(uuid);
                var att = mes.Attachment;
                var item = GetItem(uuid);
                // Messages older than a day are re-sent through ResendOldAttach as a fast info
                // request. Newer ones are re-uploaded directly with a Write session.
                if (GetOldData(item.Date))
                {
                    var file = AndroidFileManager.GetRealSizeFromPath(item.Attachment.PathFile);
                    // The re-send is skipped when the file on disk no longer has the recorded
                    // size, because the local file has changed.
                    if (file != item.Attachment.Size) return;
                    var info = new OpenFileResultType()
                    {
                        AttachUUID = item.Attachment.AttachUUID,
                        Height = item.Attachment.Height,
                        Width = item.Attachment.Width,
                        RequetId = DataValues.Instance.GetRequestID,
                        Size = item.Attachment.Size,
                        State = FileStateType.GetInfo,
                        PathFile = item.Attachment.PathFile,
                        FileName = item.Attachment.FileName,
                        Preview = item.Attachment.Preview,
                        Fast = true
                    };
                    string uuidAtta = mes.Attachment.FileName;
                    // PathFile is set to the file name and the state to ErrorDownload until the
                    // resend result updates the message.
                    mes.Attachment.PathFile = uuidAtta;
                    mes.Attachment.State = FileStateType.ErrorDownload;
                    ch.AddMessage(uuid, mes);
                    SetItemState(holder, pos);
                    MainController.Instance.MessageBox.ResendOldAttach(info, item.UUID);
                    EventManager.SaveMessage?.Invoke(chatId, mes.UUID);
                }
                else
                {
                    var file = AndroidFileManager.GetRealSizeFromPath(att.PathFile);
                    // Same size check for the direct re-upload path.
                    if (file != item.Attachment.Size) return;

                    var attachments = new List<OpenFileResultType>();
                    var id = DataValues.Instance.GetRequestID;
                    holder.RequestId = id;
                    attachments.Add(new OpenFileResultType()
                    {
                        PathFile = att.PathFile,
                        FileName = att.FileName,
                        RequetId = id,
                        Size = att.Size,
                        AttachUUID = att.AttachUUID,
                    });
                    // Registered before the upload, like DownloadCloud does for downloads.
                    AppData.AddMessageAttachState(att.AttachUUID, chatId, uuid, item.ISender);
                    mes.Attachment.RequetId = id;
                    mes.Attachment.State = FileStateType.GetInfo;
                    ch.AddMessage(uuid, mes);
                    SetItemState(holder, pos);
                    EventManager.SaveMessage?.Invoke(chatId, mes.UUID);
                    SendFile.Instance.AddData(DataSessionType.Write, chatId, attachments, FileAttachmentType.FileAsk);
                }
            });
        }
        public void UpdatLoadingProgress(MyViewHolder holder)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                // The percentage is TimeStamp / FileLenght * 100 from the shared protocol state.
                // For example, 512 of 2048 gives 25.
                double dprogress = ((double)SendFileBase.CurrentProtocol.TimeStamp / (double)SendFileBase.CurrentProtocol.FileLenght) * 100;
                holder.LoadingProgress.Indeterminate = false;
                holder.LoadingProgress.Progress = (int)dprogress;
            });
        }
        private void CancelLoading(string attUuid, string uuid, string chatId, MyViewHolder holder)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                int pos = GetPosition(uuid);
                if (pos < 0) return;
                // The transfer is cancelled before the state is rewritten, so a late progress
                // update cannot overwrite the new state.
                SendFile.Instance.ManualCancelUploadDownload(attUuid);
                var ch = AppData.GetChat(chatId);
                var mes = ch.GetMessage(uuid);
                // On cancel, a full download goes back to CloudReady and a preview download to
                // ResendUpload. Other states depend on whether the big file is still on disk.
                switch (mes.Attachment.State)
                {
                    case FileStateType.Download:
                        mes.Attachment.State = FileStateType.CloudReady;
                        break;
                    case FileStateType.PreviewDownload:
                        mes.Attachment.State = FileStateType.ResendUpload;
                        break;
                    default:
                        mes.Attachment.State = mes.Attachment.ExistBigFile ? FileStateType.ResendUpload : FileStateType.CloudReady;
                        break;
                }
                SetItemState(holder, pos);
            });
        }
        /// <summary>
        /// Clears the selection, restores the old row's look, and refreshes the message box
        /// buttons.
        /// </summary>
        public void Unselected()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                SetBgUnSelectedState(SelectedItemUUID, null);
                SelectedItemUUID = string.Empty;
                MainController.Instance.MessageBox.SetNavButtons();
            });
        }
        /// <summary>
        /// Restores the neutral look that SetBgSelectedState changed: transparent background,
        /// opaque bubbles and a hidden call button. With a null holder the row is looked up, and
        /// rows off screen are skipped.
        /// </summary>
        private void SetBgUnSelectedState(string uuid, InitHolderRes holderSendRecv)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (string.IsNullOrEmpty(uuid)) return;
                if (holderSendRecv == null)
                {
                    int pos = GetPositionByUUID(uuid, string.Empty);
                    if (pos < 0) return;
                    var viewHolder = Recycler.FindViewHolderForAdapterPosition(pos);
                    if (viewHolder == null) return;
                    holderSendRecv = viewHolder as InitHolderRes;
                }

                holderSendRecv.Holder.ConvertView.SetBackgroundColor(ColorInfo.SelectedChatLightTrans);
                holderSendRecv.Holder.SendHolder.BubbleLayout.Background.Alpha = 255;
                holderSendRecv.Holder.ReceiveHolder.BubbleLayout.Background.Alpha = 255;
                if (holderSendRecv.Holder.ReceiveHolder.CallButton != null)
                    holderSendRecv.Holder.ReceiveHolder.CallButton.Visibility = ViewStates.Gone;
            });
        }
        // подсветка сообщения при навигации по поиску
        protected void AnimatiomHideStart(View view)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                int colorStart = MainController.Instance.NightMode ? ColorInfo.SelectedChatNight : ColorInfo.SelectedChatLight;
                int colorEnd = MainController.Instance.NightMode ? ColorInfo.SelectedChatNightTrans : ColorInfo.SelectedChatLightTrans;
                ObjectAnimator objectAnimator = ObjectAnimator.OfObject(view, "backgroundColor", new ArgbEvaluator(), (new Java.Lang.Object[] { (Java.Lang.Object)colorStart, (Java.Lang.Object)colorEnd }));
                objectAnimator.SetDuration(500);
                objectAnimator.Start();
                HightlightAnimate = string.Empty;
            });
        }
        /// <summary>
        /// When the row is not laid out yet, the highlight is deferred. OnBindViewHolder plays it
        /// once the row appears.
        /// </summary>
        private void SetBgHighlight(string uuid)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (string.IsNullOrEmpty(uuid)) return;
                int pos = GetPositionByUUID(uuid, string.Empty);
                if (pos < 0) return;
                var viewHolder = Recycler.FindViewHolderForAdapterPosition(pos);
                if (viewHolder == null)
                {
                    HightlightAnimate = uuid;
                }
                else
                {
                    HightlightAnimate = string.Empty;
                    var holderSendRecv = viewHolder as InitHolderRes;

                    holderSendRecv.Holder.ConvertView.SetBackgroundColor(MainController.Instance.NightMode ? ColorInfo.SelectedChatNight : ColorInfo.SelectedChatLight);
                    AnimatiomHideStart(holderSendRecv.Holder.ConvertView);
                }
            });
        }
        /// <summary>
        /// Only message rows can be selected. The call button is shown only when both half- and
        /// full-duplex calls are allowed.
        /// </summary>
        private void SetBgSelectedState(string uuid, RecyclerView.ViewHolder holder)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (SelectedItemUUID != uuid) return;
                int pos = GetPositionByUUID(uuid, string.Empty);
                var item = GetItem(pos);
                if (item.CurrentType != MessageItemType.Message) return;
                if (holder == null) holder = Recycler.FindViewHolderForAdapterPosition(pos);
                if (holder == null) return;
                var holderSendRecv = holder as InitHolderRes;

                holderSendRecv.Holder.ConvertView.SetBackgroundColor(MainController.Instance.NightMode ? ColorInfo.SelectedChatNight : ColorInfo.SelectedChatLight);
                // An alpha of 153 is 60% of 255, which dims both bubble halves of the selected
                // row.
                holderSendRecv.Holder.SendHolder.BubbleLayout.Background.Alpha = 153;
                holderSendRecv.Holder.ReceiveHolder.BubbleLayout.Background.Alpha = 153;
                if (holderSendRecv.Holder.ReceiveHolder.CallButton != null && AppData.CurrentRegisterService.PrivateHalfDuplexCalls
                    && AppData.CurrentRegisterService.PrivateFullDuplexCalls)
                {
                    holderSendRecv.Holder.ReceiveHolder.CallButton.SetImageResource(AppData.CurrentRegisterService.PrivateFullDuplexCalls ? Resource.Drawable.full_duplex_call : Resource.Drawable.half_duplex_call);
                    holderSendRecv.Holder.ReceiveHolder.CallButton.Visibility = ViewStates.Visible;
                }
            });
        }

        /// <summary>
        /// Moves the selection to the tagged message. The old selection is cleared first, then the
        /// new one is drawn and the buttons are refreshed. Returning true consumes the press, so no
        /// click follows.
        /// </summary>
        public bool OnLongClick(View v)
        {
            try
            {
                var uuid = (string)v.Tag;
                Unselected();
                SelectedItemUUID = uuid;
                SetBgSelectedState(uuid, null);
                MainController.Instance.MessageBox.SetNavButtons();
            }
            catch { }
            return true;
        }
        /// <summary>
        /// A tap on a gap marker loads its range, and any tap clears the selection. Errors, such as
        /// a view without a Tag, are swallowed.
        /// </summary>
        public void OnClick(View v)
        {
            try
            {
                var pos = GetPositionByUUID((string)v.Tag, string.Empty);
                var item = GetItem(pos);
                if (item.CurrentType == MessageItemType.UnDecrypt) LoadEmptyRange(pos);
                Unselected();
            }
            catch { }
        }

        /// <summary>
        /// Cache key; for example, id "a1" with preview true gives "a1True".
        /// </summary>
        string GetName(string uuid, bool prev)
        {
            return uuid + prev.ToString();
        }

        /// <summary>
        /// Drops both the preview and the full entry stored under EmptyAttachUUID. Entries stored
        /// under another name are not touched.
        /// </summary>
        void RemoveBitmap(OpenFileResultType attach)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (attach == null) return;
                var name = GetName(attach.EmptyAttachUUID, true);
                if (BitmapsCash.ContainsKey(name)) BitmapsCash.Remove(name);
                var name1 = GetName(attach.EmptyAttachUUID, false);
                if (BitmapsCash.ContainsKey(name1)) BitmapsCash.Remove(name1);
            });
        }
        BitmapType GetBitmap(string name)
        {
            if (BitmapsCash.ContainsKey(name)) return BitmapsCash[name];
            return null;
        }

        /// <summary>
        /// The first entry for a name is kept; a later bitmap with the same name is not stored.
        /// </summary>
        void AddBitmap(string name, BitmapType data)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (!BitmapsCash.ContainsKey(name)) BitmapsCash.Add(name, data);
            });
        }

        void ClearBitmaps()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                BitmapsCash.Clear();
            });
        }
        /// <summary>
        /// Fits a picture into the bubble. The width is capped at MaxWidth and the height at four
        /// thirds of it. Ratio is height over width. For example, with maxWidth 600 and ratio 2,
        /// the height is 800 and the width is 400. With ratio 0.5 the width is 600 and the height
        /// is 300.
        /// </summary>
        void GetSize(ref int width, ref int height, double ratio, int textMeasuredWidth)
        {
            try
            {
                var maxWidth = MaxWidth;
                var maxHeight = maxWidth * 4 / 3;
                width = 0;
                height = 0;
                while (true)
                {
                    // A tall image is sized by height first. It falls back to full width only when
                    // the derived width would overflow.
                    if (ratio > 1)
                    {
                        height = (int)maxHeight;
                        width = (int)(height / ratio);
                        if (width <= maxWidth)
                        {
                            break;
                        }
                    }
                    width = (int)maxWidth;
                    height = (int)(width * ratio);
                    break;
                }

                // Text wider than the image widens the picture so both line up. Both sides are
                // clamped again afterwards, so the aspect ratio may be lost here.
                if (textMeasuredWidth > width)
                {
                    width = textMeasuredWidth;
                    height = (int)(width * ratio);
                    if (width > maxWidth) width = (int)maxWidth;
                    if (height > maxHeight) height = (int)maxHeight;
                }
            }
            catch { }
        }
        /// <summary>
        /// Reserves the stored size, then loads a thumbnail asynchronously and sizes the view to
        /// its ratio. When no bitmap can be made, the row falls back to a file icon with a caption.
        /// </summary>
        async void SetVideoPreview(MyViewHolder holder, MessageType item, int position)
        {
            try
            {
                var param = holder.ImgPicture.LayoutParameters;
                var height = item.Attachment.Height;
                var width = item.Attachment.Width;
                param.Height = height;
                param.Width = width;
                holder.ImgPicture.LayoutParameters = param;
                var name = GetName(item.Attachment.EmptyAttachUUID, item.Attachment.Preview);
                // The old bitmap is cleared only when the holder showed a different picture, so
                // rebinding the same row does not blank it.
                if (holder.ImgName != name) holder.ImgPicture.SetImageBitmap(null);
                var chId = GetChatId;
                var uuid = item.UUID;

                var bitmap = await GetBitmap(item, OpenFileType.Video);
                if (bitmap.Image != null && bitmap.Image.Height > 0 && bitmap.Image.Width > 0)
                {
                    double ratio = ((double)bitmap.Image.Height / (double)bitmap.Image.Width);
                    GetSize(ref width, ref height, ratio, holder.MessageText.MeasuredWidth);
                    param.Width = width;
                    param.Height = height;
                    holder.ImageInfo.Visibility = ViewStates.Visible;
                    holder.ImgPicture.Visibility = ViewStates.Visible;
                    holder.ImgPicture.LayoutParameters = param;
                    holder.ImgPicture.SetImageBitmap(bitmap.Image);
                    holder.LayoutState.Visibility = ViewStates.Visible;
                    holder.ImgName = name;
                    UpdateSize(item.UUID, height, width);
                }
                else
                {
                    SetFileIco(holder, item);
                    SetFileStatus(item.Attachment, holder, item.ISender);
                }
            }
            catch { }
        }
        /// <summary>
        /// Image and video replies show a bitmap of the quoted attachment. Voice and music get a
        /// play icon, and other types an attach icon. Views are updated on the main thread after
        /// the await.
        /// </summary>
        public async void SetReplyIco(ImageView image, MessageType item)
        {
            if (item.Attachment == null) return;

            OpenFileType type = item.Attachment.CurrentFileType;
            if (type == OpenFileType.Image || type == OpenFileType.Video)
            {
                string uriPath = item.Attachment.Preview ? item.Attachment.PathPreviewFile : item.Attachment.PathFile;
                var bitmap = await GetBitmap(item, OpenFileType.Image);

                if (bitmap.Image != null && bitmap.Image.Height > 0 && bitmap.Image.Width > 0)
                {
                    MainController.Instance.OnMainThread(() => image.SetImageBitmap(bitmap.Image));
                    return;
                }
            }
            MainController.Instance.OnMainThread(() =>
            {
                switch (type)
                {
                    case OpenFileType.Voice:
                        image.SetImageResource(Resource.Drawable.file_play);
                        break;
                    case OpenFileType.Music:
                        image.SetImageResource(Resource.Drawable.file_play);
                        break;
                    default:
                        image.SetImageResource(Resource.Drawable.file_attach);
                        break;
                }
            });
        }

        async void SetPicture(MyViewHolder holder, MessageType item, int position)
        {
            try
            {
                // The stored size is applied first, so the bubble has its expected size while
                // decoding.
                var param = holder.ImgPicture.LayoutParameters;
                var height = item.Attachment.Height;
                var width = item.Attachment.Width;
                param.Height = height;
                param.Width = width;
                holder.ImgPicture.LayoutParameters = param;
                var name = GetName(item.Attachment.EmptyAttachUUID, item.Attachment.Preview);
                if (holder.ImgName != name) holder.ImgPicture.SetImageBitmap(null);
                BitmapType bitmap = await GetBitmap(item, OpenFileType.Image);
                // When the full image cannot be decoded, the preview is tried instead.
                if ((bitmap == null || bitmap.Image == null) && !item.Attachment.Preview)
                {
                    item.Attachment.Preview = true;
                    bitmap = await GetBitmap(item, OpenFileType.Image);
                }
                int inSampleSize = 0;
                if (bitmap != null && bitmap.Image != null && ((bitmap.Image.Height > 0 && bitmap.Image.Width > 0) || (bitmap.Bounds.OutHeight > 0 && bitmap.Bounds.OutWidth > 0)))
                {
                    double w = 1, h = 1, ratio = 1;
                    if (bitmap.Bounds.OutHeight > 0)
                    {
                        w = bitmap.Bounds.OutWidth;
                        h = bitmap.Bounds.OutHeight;
                    }
                    else
                    {
                        w = (double)bitmap.Image.Width;
                        h = (double)bitmap.Image.Height;
                    }

                    // Width over height is used when the file's metadata marks it as rotated,
                    // since decoded bounds then have swapped sides; otherwise the ratio is height
                    // over width.
                    ratio = !string.IsNullOrEmpty(bitmap.Path) && ExifUtil.RotatedImage(bitmap.Path)
                        ? w / h : h / w;

                    GetSize(ref width, ref height, ratio, holder.MessageText.MeasuredWidth);
                    // The layout parameters are replaced only when both width and height differ
                    // from the current values.
                    if (param.Height != height && param.Width != width)
                    {
                        param.Height = height;
                        param.Width = width;
                        inSampleSize = (int)(w / width);
                        holder.ImgPicture.LayoutParameters = param;
                    }

                    // The sample size is the source width over the shown width; for example, a
                    // 4000 px source shown at 800 px gives 5.
                    inSampleSize = (int)(w / width);
                    bitmap.Bounds.InSampleSize = inSampleSize;
                    bitmap.Bounds.InJustDecodeBounds = false;
                    holder.ImageInfo.Visibility = ViewStates.Visible;

                    holder.ImgPicture.Visibility = ViewStates.Visible;
                    holder.ImgPicture.SetImageBitmap(bitmap.Image);
                    UpdateSize(item.UUID, height, width);
                    return;
                }
                else
                {
                    holder.ImgFileState.SetImageResource(Resource.Drawable.file_not_exist_sender);
                    holder.ImgPicture.Visibility = ViewStates.Gone;
                    holder.ImgPictureLayout.Visibility = ViewStates.Gone;
                    holder.LayoutState.Visibility = ViewStates.Visible;
                }

            }
            catch { }

            // Runs only when no picture was shown or an exception occurred. The preview path is
            // then cleared and the state set to Undefined.
            var chat = AppData.GetChat(GetChatId);
            var mes = chat.GetMessage(item.UUID);
            mes.Attachment.PathPreviewFile = string.Empty;
            mes.Attachment.State = FileStateType.Undefined;
            chat.AddMessage(item.UUID, mes);
        }

        /// <summary>
        /// Decodes in memory and blurs the result when it is used as a preview.
        /// </summary>
        Bitmap GetBitmap(byte[] data, bool blur)
        {
            Bitmap bitmap = BitmapFactory.DecodeByteArray(data, 0, data.Length);
            if (blur) bitmap = BlurImage(bitmap);
            return bitmap;
        }

        /// <summary>
        /// Builds a JPEG preview at quality 50. Videos first get a thumbnail frame.
        /// </summary>
        async Task<byte[]> GetPrevImage(OpenFileResultType file, OpenFileType type, string chatId, string messageId)
        {
            Bitmap bitmap = null;
            if (type == OpenFileType.Video)
            {
                bitmap = await ThumbnailUtils.CreateVideoThumbnailAsync(file.PathFile, ThumbnailKind.MiniKind);
            }
            string oldPrew = file.PathPreviewFile;
            // The new preview path uses the PreviewBig file type. GetBitmap later checks for
            // "PreviewBig" in PreviewPathFile to tell that a big preview exists.
            string pathPrev = AndroidFileManager.GetFilePath(file.UUIDNameWithoutExt, file.Ext, OpenFileType.PreviewBig, false, true);
            file.PathPreviewFile = pathPrev;
            // Compressed to NavigationUi.SizePrev at quality 50. For videos the thumbnail frame is
            // the source.
            byte[] bufferPrev = await DataImages.ImageCompressor(file.PathFile, NavigationUi.Instance.SizePrev, 50,
                  Bitmap.CompressFormat.Jpeg, bitmap, 1024);
            SendFile.Instance.SaveBigPreview(file.PathFile, pathPrev, type, chatId, messageId, bufferPrev);
            // The old small preview is deleted unless it is the full file itself.
            RemoveSmallPreview(oldPrew, file.PathFile);
            return bufferPrev;
        }

        /// <summary>
        /// Never deletes when the preview path equals the full file path, or when it is empty.
        /// </summary>
        private void RemoveSmallPreview(string prewPath, string path)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (string.IsNullOrEmpty(prewPath) || (!string.IsNullOrEmpty(prewPath) && prewPath.Equals(path))) return;
                if (File.Exists(prewPath)) File.Delete(prewPath);
            });
        }

        /// <summary>
        /// The preview bitmap is looked up by EmptyAttachUUID. A new entry is stored under
        /// AttachUUID, so the cache name can differ from the lookup name.
        /// </summary>
        async Task<BitmapType> GetBitmap(MessageType item, OpenFileType type)
        {
            OpenFileResultType attach = item.Attachment;
            string chatId = GetChatId;
            string messageId = item.UUID;

            Bitmap bitmap = null;
            BitmapType bt = new BitmapType();
            BitmapFactory.Options bounds = new BitmapFactory.Options();
            try
            {
                bool prev = attach.Preview;
                string name = GetName(attach.AttachUUID, prev);
                string oldName = GetName(attach.EmptyAttachUUID, prev);
                string path = string.Empty;
                // A cached bitmap is returned at once, without checking the files.
                bt = GetBitmap(oldName);
                if (bt != null) return bt; else bt = new BitmapType();
                path = attach.PathPreviewFile;
                byte[] dataPrev = attach.GetDataByte;
                // Embedded preview bytes take priority over files on disk.
                if (prev && dataPrev != null)
                {
                    bitmap = GetBitmap(dataPrev, true);
                }
                else if (File.Exists(path))
                {
                    // A full file without a separate big preview gets one generated and saved. The
                    // old small preview file is deleted.
                    if (!prev && (attach.PathFile == attach.PathPreviewFile || !attach.PathPreviewFile.Contains("PreviewBig")))
                    {
                        dataPrev = await GetPrevImage(attach, type, chatId, messageId);
                        bitmap = GetBitmap(dataPrev, false);
                    }
                    else
                    {
                        // DecodeFileAsync fills bounds with the source size. SetPicture prefers
                        // those values over the bitmap's own size to compute the ratio.
                        bitmap = await BitmapFactory.DecodeFileAsync(path, bounds);
                    }
                }
                if (bitmap != null)
                {
                    // Previews are blurred. A full image evicts the cached blurred previews.
                    if (prev) bitmap = BlurImage(bitmap);
                    else RemoveBitmap(attach);
                    bt.Image = bitmap;
                    bt.Bounds = bounds;
                    bt.Path = path;
                    AddBitmap(name, bt);
                    return bt;
                }
            }
            catch (System.Exception) { }
            return bt;
        }

        /// <summary>
        /// Applies a Gaussian blur of radius 7.5 through RenderScript. On failure the input bitmap
        /// is returned unblurred.
        /// </summary>
        public Bitmap BlurImage(Bitmap inputBitmap)
        {
            try
            {
                Bitmap outputBitmap = Bitmap.CreateBitmap(inputBitmap);
                RenderScript renderScript = RenderScript.Create(NavigationUi.Instance.CurrentContext);

                ScriptIntrinsicBlur theIntrinsic = ScriptIntrinsicBlur.Create(renderScript, Element.U8_4(renderScript));
                Allocation tmpIn = Allocation.CreateFromBitmap(renderScript, inputBitmap);
                Allocation tmpOut = Allocation.CreateFromBitmap(renderScript, outputBitmap);
                theIntrinsic.SetRadius(BLUR_RADIUS);
                theIntrinsic.SetInput(tmpIn);
                theIntrinsic.ForEach(tmpOut);
                tmpOut.CopyTo(outputBitmap);

                return outputBitmap;
            }
            catch
            {
                return inputBitmap;
            }
        }

        private RoundedBitmapDrawable GetRoundedBitmap(Bitmap bitmap, int round)
        {
            if (bitmap == null) return null;

            RoundedBitmapDrawable bitmapDr = RoundedBitmapDrawableFactory.Create(Android.App.Application.Context.Resources, bitmap);
            bitmapDr.CornerRadius = round;
            return bitmapDr;
        }

        /// <summary>
        /// Turns a failed picture into a plain file row: picture hidden, attach icon aligned left
        /// and caption shown.
        /// </summary>
        private void SetFileIco(MyViewHolder holder, MessageType item)
        {
            holder.ImageInfo.Visibility = ViewStates.Gone;
            holder.ImgPicture.Visibility = ViewStates.Gone;
            holder.ImgFileState.SetImageResource(Resource.Drawable.file_attach);
            holder.LayoutState.Visibility = ViewStates.Visible;
            var paramLayout = (FrameLayout.LayoutParams)holder.LayoutState.LayoutParameters;
            paramLayout.Gravity = GravityFlags.Left | GravityFlags.CenterVertical;
            SetNameExt(holder, item.Attachment.FileName, item.Attachment.Ext, item.Attachment.Size);
            holder.FileLayoutText.Visibility = ViewStates.Visible;
        }

        /// <summary>
        /// Draws the bitmap into a new w by h ARGB bitmap clipped to a rounded rectangle with
        /// corner radius pixels. The SrcIn mode keeps bitmap pixels only where the rounded
        /// rectangle was painted.
        /// </summary>
        public static Bitmap GetRoundedCornerBitmap(Bitmap bitmap, int pixels, int w, int h)
        {
            Bitmap output = Bitmap.CreateBitmap(w, h, Bitmap.Config.Argb8888);
            Canvas canvas = new Canvas(output);

            Paint paint = new Paint();
            Rect rect = new Rect(0, 0, w, h);
            RectF rectF = new RectF(rect);
            float roundPx = pixels;

            paint.AntiAlias = true;
            canvas.DrawARGB(0, 0, 0, 0);
            canvas.DrawRoundRect(rectF, roundPx, roundPx, paint);

            paint.SetXfermode(new PorterDuffXfermode(PorterDuff.Mode.SrcIn));
            canvas.DrawBitmap(bitmap, rect, rect, paint);
            return output;
        }
        /// <summary>
        /// Day keys in dd.MM.yy form that already have a separator row. Clear empties the list.
        /// </summary>
        public List<string> Dates = new List<string>();
        bool EnableData(string dateCurrent)
        {
            if (!Dates.Contains(dateCurrent))
            {
                Dates.Add(dateCurrent);
                return true;
            }
            else return false;
        }
        /// <summary>
        /// Today's date shows the localized "Today" label; other days show the full localized date.
        /// </summary>
        string GetDataValue(string dateValue, string dataTimeFull)
        {
            string dateTime = "";
            TryCatchMethod.ActionTryCatch(() =>
            {
                var dateCurr = AppData.DataTimeNow;
                // Compared as dd.MM.yy strings, the same form GetCurrentTime produces for its day
                // key.
                string dateToday = dateCurr.ToString("dd.MM.yy", AppData.Culture);
                if (dateValue.Equals(dateToday)) { dateTime = Localize.CurrentLanguage.Text_Today; }
                else
                {
                    var dateTimeDt = AppData.GetLocalDataTimeFromUTC(dataTimeFull);
                    dateTime = dateTimeDt.ToString(AppData.DateFull(Localize.CurrentLanguageEnums(MainController.Instance.CurrentLanguageString)), AppData.CultureScreen(Localize.CurrentLanguageEnums(MainController.Instance.CurrentLanguageString)));
                }
            });
            return dateTime;
        }
        /// <summary>
        /// Converts the stored UTC string to local time and formats two strings: a localized time,
        /// and a day key in the fixed dd.MM.yy form. On failure both stay empty and the stack trace
        /// is logged.
        /// </summary>
        void GetCurrentTime(string dateSting, out string dataValue, out string timeValue)
        {
            dataValue = "";
            timeValue = "";
            try
            {
                var dateTimeDt = AppData.GetLocalDataTimeFromUTC(dateSting);
                timeValue = dateTimeDt.ToString(AppData.TimeString(Localize.CurrentLanguageEnums(MainController.Instance.CurrentLanguageString)), AppData.CultureScreen(Localize.CurrentLanguageEnums(MainController.Instance.CurrentLanguageString)));
                dataValue = dateTimeDt.ToString("dd.MM.yy", AppData.Culture);
            }
            catch (System.Exception ex1)
            {
                string exeption = ex1.StackTrace;
                EventManager.AddLog?.Invoke(exeption, LogsState.Exception);
            }
        }
        /// <summary>
        /// True when the message is older than 1439 minutes, just under one day. A date that cannot
        /// be parsed also counts as old.
        /// </summary>
        public bool GetOldData(string dateSting)
        {
            try
            {
                var dateTimeDt = AppData.GetLocalDataTimeFromUTC(dateSting);
                var diff = AppData.DataTimeNow - dateTimeDt;
                return diff.TotalMinutes > 1439;
            }
            catch (System.Exception)
            {
                return true;
            }
        }


        string GetDate(string dateSting)
        {
            string dateTimeStr = string.Empty;
            TryCatchMethod.ActionTryCatch(() =>
            {
                var dateTimeDt = AppData.GetLocalDataTimeFromUTC(dateSting);
                dateTimeStr = AppData.GetDate(dateTimeDt);
            });
            return dateTimeStr;
        }

        /// <summary>
        /// Themes the date separator's text and both side lines with one color.
        /// </summary>
        void SetDataRes(MyViewHolder holder)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                Color color = MainController.Instance.NightMode ? ColorInfo.ChatDateNight : ColorInfo.ChatDate;
                holder.MainHolder.DataText.SetTextColor(color);
                holder.MainHolder.ViewLeft.SetBackgroundColor(color);
                holder.MainHolder.ViewRight.SetBackgroundColor(color);
            });
        }
        /// <summary>
        /// The gap marker always uses white text on orange, whatever the theme.
        /// </summary>
        void SetEmptyRangeRes(MyViewHolder holder)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                var colorText = Color.White;
                holder.MainHolder.LoadEmptyLayout.SetBackgroundColor(ColorInfo.OrangeChat);
                holder.MainHolder.LoadEmptyText.SetTextColor(colorText);
                holder.MainHolder.LoadEmptyText.Text = Localize.CurrentLanguage.EmptyRange.ToUpper();
            });
        }
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }


        public override void OnDetachedFromRecyclerView(RecyclerView recyclerView)
        {
            base.OnDetachedFromRecyclerView(recyclerView);
        }

        void SetNewMessageRes(MyViewHolder holder)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                var color = MainController.Instance.NightMode ? ColorInfo.ChatTextNight : ColorInfo.ChatText;
                holder.MainHolder.NewMessageLayout.SetBackgroundColor(MainController.Instance.NightMode ? ColorInfo.NewMessageBubble : Color.White);
                holder.MainHolder.NewMessageText.SetTextColor(color);
                holder.MainHolder.NewMessageText.Text = Localize.CurrentLanguage.NewMessages.ToUpper();
            });
        }
        /// <summary>
        /// Applies theme colors to a bubble. The error flag changes only the message text color.
        /// </summary>
        void SetItemRes(MyViewHolder holder, bool iSender, bool error)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                int resBSend = MainController.Instance.NightMode ? Resource.Drawable.cube_borders_send_night : Resource.Drawable.cube_borders_send_white;
                int resBRec = MainController.Instance.NightMode ? Resource.Drawable.cube_borders_rec_night : Resource.Drawable.cube_borders_rec_white;
                Color colorSender = MainController.Instance.NightMode ? ColorInfo.ChatSenderNight : ColorInfo.ChatSenderLight;
                Color colorText = MainController.Instance.NightMode ? ColorInfo.ChatTextNight : ColorInfo.ChatText;
                Color colorError = MainController.Instance.NightMode ? ColorInfo.ChatErrorMessageNight : ColorInfo.ChatErrorMessageLight;
                Color colorTime = MainController.Instance.NightMode ? ColorInfo.ChatTimeNight : ColorInfo.ChatTime;

                holder.BubbleLayout.SetBackgroundResource(iSender ? resBSend : resBRec);

                holder.TimeText?.SetTextColor(colorTime);
                holder.TimeText?.SetPadding(0,0,0,0);

                holder.MessageText?.SetTextColor(error ? colorError : colorText);
                holder.FileText?.SetTextColor(colorText);
                holder.MessageReply?.SetTextColor(colorText);
                holder.SenderReply?.SetTextColor(colorSender);
                holder.SenderText?.SetTextColor(colorSender);
                holder.SenderText?.SetPadding(0,0,0,0);
                holder.ViewReply?.SetBackgroundColor(colorSender);

                holder.FileExt?.SetTextColor(colorText);
                holder.FileSize?.SetTextColor(colorText);
                holder.ImageInfo?.SetTextColor(colorText);
            });
        }
        #endregion
    }
    /// <summary>
    /// Wraps the HolderRes built from the row view. Adapter code reaches its send and receive
    /// halves through Holder.
    /// </summary>
    public class InitHolderRes : RecyclerView.ViewHolder
    {

        #region Prop
        public HolderRes Holder;
        #endregion

        #region Methods

        public InitHolderRes(View view) : base(view)
        {
            Holder = new HolderRes(view);
        }
        #endregion

    }
}
