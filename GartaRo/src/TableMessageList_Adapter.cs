using System.Collections.Generic;
using Android.App;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;

namespace GartaRo
{
    /// <summary>
    /// Rows of the chat list, one per chat id, in the order the messages controller gives. A tap
    /// opens the chat; a long press selects it, which switches the bar to the chat's actions.
    /// </summary>
    public class TableMessageList_Adapter : RecyclerView.Adapter, View.IOnClickListener, View.IOnLongClickListener
    {
        protected readonly Activity _context;
        protected List<string> _list = new List<string>();
        public string SelectedItemUUID = string.Empty;

        public TableMessageList_Adapter(Activity context)
        {
            _context = context;
        }

        public override int ItemCount => _list.Count;

        public int GetPositionSelected
        {
            get { return string.IsNullOrEmpty(SelectedItemUUID) ? -1 : _list.IndexOf(SelectedItemUUID); }
        }

        public string GetMessageId(int position)
        {
            if (position < 0 || position >= _list.Count) return string.Empty;
            return _list[position];
        }

        public void SetItems(List<string> ids)
        {
            _list = new List<string>(ids);
            if (!_list.Contains(SelectedItemUUID)) SelectedItemUUID = string.Empty;
            NotifyDataSetChanged();
        }

        public void UpdateItem(string chatId)
        {
            var pos = _list.IndexOf(chatId);
            if (pos >= 0) NotifyItemChanged(pos);
        }

        public void Remove(string chatId)
        {
            var pos = _list.IndexOf(chatId);
            if (pos < 0) return;
            _list.RemoveAt(pos);
            if (SelectedItemUUID == chatId) SelectedItemUUID = string.Empty;
            NotifyItemRemoved(pos);
        }

        /// <summary>
        /// Clears the selection and gives the bar back to the list actions.
        /// </summary>
        public void Unselected()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                var pos = GetPositionSelected;
                SelectedItemUUID = string.Empty;
                if (pos >= 0) NotifyItemChanged(pos);
                MainController.Instance.MessagesList.SetNavButtons();
            });
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            var view = _context.LayoutInflater.Inflate(Resource.Layout.ListItem_MessageUser, parent, false);
            view.SetOnClickListener(this);
            view.SetOnLongClickListener(this);
            return new ChatListHolder(view);
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder viewHolder, int position)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                var holder = viewHolder as ChatListHolder;
                var chatId = _list[position];
                var chat = AppData.GetChat(chatId);
                holder.ItemView.Tag = chatId;
                if (chat == null) return;
                bool night = MainController.Instance.NightMode;
                holder.TextName.Text = chat.GetName;
                holder.TextName.SetTextColor(night ? Android.Graphics.Color.White : ColorInfo.ChatText);
                var last = chat.GetLastMessage;
                holder.TextMessage.Text = last == null ? chat.LastMessage : string.IsNullOrEmpty(last.MessageText) && last.Attachment != null ? last.Attachment.FileName : last.MessageText;
                // The badge shows the unread count and is hidden when there is none.
                holder.TextCount.Text = chat.CountNewMessage.ToString();
                holder.TextCount.Visibility = chat.CountNewMessage > 0 ? ViewStates.Visible : ViewStates.Gone;
                holder.IcoSelect.Visibility = chatId == SelectedItemUUID ? ViewStates.Visible : ViewStates.Gone;
                string color = string.Empty;
                var iconKey = AndroidBase.DataImages.GetIcoVerify(chat.Mkt.UniqueKey, chat.Mkt.TypeUser, ref color);
                holder.ImgIco.SetImageResource(AndroidBase.DataImages.GetIcoId(iconKey));
            });
        }

        public void OnClick(View v)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                var chatId = (string)v.Tag;
                // While a chat is selected, a tap only drops the selection.
                if (!string.IsNullOrEmpty(SelectedItemUUID))
                {
                    Unselected();
                    return;
                }
                AppData.ChatControllerData.ChatId = chatId;
                AppActivity.OpenWindow(nameof(MessageBoxActivity), true, false);
            });
        }

        public bool OnLongClick(View v)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                var old = GetPositionSelected;
                SelectedItemUUID = (string)v.Tag;
                if (old >= 0) NotifyItemChanged(old);
                NotifyItemChanged(GetPositionSelected);
                MainController.Instance.MessagesList.SetNavButtons();
            });
            return true;
        }

        class ChatListHolder : RecyclerView.ViewHolder
        {
            public ChatListHolder(View view) : base(view)
            {
                TextName = view.FindViewById<TextView>(Resource.Id.tvName);
                TextMessage = view.FindViewById<TextView>(Resource.Id.tvMessage);
                TextCount = view.FindViewById<TextView>(Resource.Id.img_title);
                ImgIco = view.FindViewById<ImageView>(Resource.Id.imgIco);
                IcoSelect = view.FindViewById<ImageView>(Resource.Id.icoSelect);
            }

            public TextView TextName { get; set; }
            public TextView TextMessage { get; set; }
            public TextView TextCount { get; set; }
            public ImageView ImgIco { get; set; }
            public ImageView IcoSelect { get; set; }
        }
    }
}
