using System.Collections.Generic;
using Xunit;

namespace CoreTests
{
    /// <summary>A text message's way out: its escaping for the server, and its wait for the connection.</summary>
    public class MessageTextTests
    {
        [Fact]
        public void TextWithABackslashBeforeAnNComesBackAsTyped()
        {
            AppData.CurrentProtocolVersion = AppData.MaxProtocolVersion;
            var text = "C:\\new\nfolder";

            Assert.Equal(text, CustomizeData.GetOriginalMessage(CustomizeData.CustomizeMessage(text)));
        }

        [Fact]
        public void TwoTextsQueuedOfflineAreBothSentOnReconnect()
        {
            var sent = new List<string>();
            var waiter = new WaitSenderBase();
            waiter.AddToWait(() => { sent.Add("first"); return true; }, SendingType.Message);
            waiter.AddToWait(() => { sent.Add("second"); return true; }, SendingType.Message);

            AppData.SIPRegistered = AppData.SIPInitialized = AppData.SIPRegisterData = true;
            waiter.ConnectionRestored();

            Assert.Equal(new[] { "first", "second" }, sent);
        }
    }
}
