using Xunit;

namespace CoreTests
{
    /// <summary>A chat that the server numbered while it held local messages.</summary>
    public class ChatRenameTests
    {
        [Fact]
        public void ChatInfoForARenamedChatKeepsItsMessages()
        {
            AppData.CurrentProtocolVersion = AppData.MaxProtocolVersion;
            var mkt = new MessageKeyType { TypeUser = TypeSwich.Dispatcher, UniqueKey = "5", UserName = "Operator" };
            var contactKey = AppData.FindChatId(mkt, true);
            AppData.GetChat(contactKey).AddMessage("m1", new MessageType { UUID = "m1", MessageText = "hi", Date = AppData.DataTimeNow.ToString(AppData.Culture) });
            AppData.OverrideChatId(contactKey, "7", null);

            AppData.CreateChatIfNeed(new ChatInfoType { ChatId = 7, Mkt = mkt });

            Assert.Equal(1, AppData.GetChat("7").GetCount);
        }
    }
}
