/// <summary>
/// Holds the chat window's friend, which defaults to a fixed placeholder User.
/// </summary>
public class ChatControllerWindowData
{
    public User FriendInfo = new User(){UniqueKey = "BADB229", DisplayName = "User"};
}
