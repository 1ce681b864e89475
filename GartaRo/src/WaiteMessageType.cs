namespace GartaRo
{
    /// <summary>
    /// One message waiting in the send queue of MessageBoxController: its text, chat, reply target
    /// and at most one attachment.
    /// </summary>
    public class WaiteMessageType
    {
        public OpenFileResultType Attach;
        public string Text;
        public string ChatId;
        public bool Sended;
        public string ReplyId;
    }
}
