/// <summary>
/// One chat as the server describes it in a "registerChat" line ("id:..;name:..;target:..;...").
/// ParseInfo.ParseChatInfo fills it, and AppData.CreateChatIfNeed / OverrideChatId copy it into
/// the chat's MesagesUserType. ChatId 0 means the server has not assigned an id yet.
/// </summary>
public class ChatInfoType
{
    public int ChatId = 0;
    public string ChatName = string.Empty;
    public MessageKeyType Mkt = new MessageKeyType();
    public bool Mute = false;
    public bool Archive = false;
    public int Pin = 0;
    public int UnreadMes = 0;
    public int LastMesId = 0;
    public int FirstMesId = 0;
    public int LastRemoveMesId = 0;
    /// <summary>
    /// Date of the last message as UTC text (AppData.DataTimeToString); empty when not given.
    /// </summary>
    public string Date = string.Empty;
    public string LastMessage = string.Empty;
}
