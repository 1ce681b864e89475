namespace MelriLix
{
    /// <summary>
    /// One row of the chat-user list: the kind of row (CurrentItemType), the section it is listed
    /// under (TittleItem), and the key of the radio, group or dispatcher in AppData's lists.
    /// </summary>
    public class MessageUserItem
    {
        public MessageUserItemType CurrentItemType;
        public MessageUserItemType TittleItem;
        public string Key = string.Empty;
    }
}
