using Android.Views;
using Android.Widget;

namespace GartaRo
{
    /// <summary>
    /// Views of one chat bubble (sent or received) inside a ChatItemLayout row. Views that the
    /// bubble's layout does not have stay null; the received bubble alone has the sender name, the
    /// sender state and the call button.
    /// </summary>
    public class MyViewHolder : Java.Lang.Object
    {
        public HolderRes MainHolder;
        /// <summary>
        /// The row holder; its ItemView carries the message id as Tag.
        /// </summary>
        public HolderRes InitHolder { get { return MainHolder; } }

        public string Date;
        public string UUID = string.Empty;
        public long RequestId;
        /// <summary>
        /// Name of the picture shown in ImgPicture, so a rebind of the same picture keeps it.
        /// </summary>
        public string ImgName;

        public View ContainerLayout;
        public LinearLayout BubbleLayout;
        public View BubbleMainImg;
        public TextView TimeText;
        public TextView SenderText;
        public TextView MessageText;
        public ImageView ImgPicture;
        public View ImgPictureLayout;
        public View LayoutReply;
        public ImageView ImgReply;
        public TextView MessageReply;
        public TextView SenderReply;
        public View ViewReply;
        public ImageView ResendButton;
        public ImageView CallButton;
        public TextView FileText;
        public TextView FileExt;
        public TextView FileSize;
        public View FileLayoutText;
        public ImageView ImgFileState;
        public ImageView ImgMessageState;
        public TextView ImageInfo;
        public View LayoutState;
        public ProgressBar LoadingProgress;
        public View UserState;
        public View UserStateLayout;
        public View Empty0;
        public View Empty1;
        public View Empty2;

        public MyViewHolder(View container, HolderRes mainHolder)
        {
            MainHolder = mainHolder;
            ContainerLayout = container;
            BubbleLayout = container.FindViewById<LinearLayout>(Resource.Id.BubbleLayout);
            BubbleMainImg = container.FindViewById(Resource.Id.BubbleMain);
            TimeText = container.FindViewById<TextView>(Resource.Id.text_message_time);
            SenderText = container.FindViewById<TextView>(Resource.Id.text_message_name);
            MessageText = container.FindViewById<TextView>(Resource.Id.text_message_body);
            ImgPicture = container.FindViewById<ImageView>(Resource.Id.image_message);
            ImgPictureLayout = container.FindViewById(Resource.Id.image_message_layout);
            LayoutReply = container.FindViewById(Resource.Id.LayoutReply);
            ImgReply = container.FindViewById<ImageView>(Resource.Id.image_reply);
            MessageReply = container.FindViewById<TextView>(Resource.Id.text_reply_message);
            SenderReply = container.FindViewById<TextView>(Resource.Id.text_reply_name);
            ViewReply = container.FindViewById(Resource.Id.view_reply_bg);
            ResendButton = container.FindViewById<ImageView>(Resource.Id.resendButton);
            CallButton = container.FindViewById<ImageView>(Resource.Id.callButton);
            FileText = container.FindViewById<TextView>(Resource.Id.text_Filename);
            FileExt = container.FindViewById<TextView>(Resource.Id.text_ext);
            FileSize = container.FindViewById<TextView>(Resource.Id.text_size);
            FileLayoutText = container.FindViewById(Resource.Id.LayoutTextFile);
            ImgFileState = container.FindViewById<ImageView>(Resource.Id.imageFile);
            ImgMessageState = container.FindViewById<ImageView>(Resource.Id.IconState);
            ImageInfo = container.FindViewById<TextView>(Resource.Id.Imageinfo);
            LayoutState = container.FindViewById(Resource.Id.LayoutState);
            LoadingProgress = container.FindViewById<ProgressBar>(Resource.Id.mediaProgress);
            UserState = container.FindViewById(Resource.Id.UserState);
            UserStateLayout = container.FindViewById(Resource.Id.UserStateLayout);
            Empty0 = container.FindViewById(Resource.Id.Empty);
            Empty1 = container.FindViewById(Resource.Id.Empty1);
            Empty2 = container.FindViewById(Resource.Id.Empty2);
        }
    }
}
