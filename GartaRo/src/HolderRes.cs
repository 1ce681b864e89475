using Android.Views;
using Android.Widget;

namespace GartaRo
{
    /// <summary>
    /// Views of one ChatItemLayout row: the date line, the "new messages" line, the empty-range
    /// line, the loading row and the two bubbles, one for sent and one for received messages.
    /// </summary>
    public class HolderRes : ViewHolderSendRecv
    {
        /// <summary>
        /// The row view itself; it is the item view of the InitHolderRes that owns this holder.
        /// </summary>
        public View ItemView { get { return ConvertView; } }

        public HolderRes(View view)
        {
            ConvertView = view;
            DataLayout = view.FindViewById<LinearLayout>(Resource.Id.text_message_DataLayout);
            DataText = view.FindViewById<TextView>(Resource.Id.text_message_Data);
            ViewLeft = view.FindViewById(Resource.Id.ViewLeft);
            ViewRight = view.FindViewById(Resource.Id.ViewRight);
            Loading = view.FindViewById<LinearLayout>(Resource.Id.Loading);
            NewMessageLayout = view.FindViewById<FrameLayout>(Resource.Id.layout_newmessage);
            NewMessageText = view.FindViewById<TextView>(Resource.Id.text_newMessage);
            LoadEmptyLayout = view.FindViewById<FrameLayout>(Resource.Id.layout_empty);
            LoadEmptyText = view.FindViewById<TextView>(Resource.Id.text_empty);
            // Both bubbles hold the same child ids; each holder looks them up inside its own
            // container.
            SendHolder = new MyViewHolder(view.FindViewById(Resource.Id.LayoutSend), this);
            ReceiveHolder = new MyViewHolder(view.FindViewById(Resource.Id.LayoutReceive), this);
        }
    }
}
