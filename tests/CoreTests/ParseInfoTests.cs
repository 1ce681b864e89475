using System.Collections.Generic;
using Xunit;

namespace CoreTests
{
    /// <summary>Server sections as ParseInfo.InputMessage takes them from the SIP layer.</summary>
    public class ParseInfoTests
    {
        static void Receive(string body)
        {
            AppData.CurrentProtocolVersion = AppData.MaxProtocolVersion;
            ParseInfo.InputMessage(body, 1, new List<string> { "MESSAGE" });
        }

        [Fact]
        public void RegisterReplyWithoutLocationIntervalUsesThirtySeconds()
        {
            AppData.SIPRegisterData = false;
            var controller = new CapturingController();
            controller.MessageRegister();
            controller.StopWaiteServerAnswer();

            Receive("extention=register\r\nprotocolVersion=30\r\nregisterServices=Voice,Text,Location\r\nlocationEmergencyInterval=10\r\n\r\n");

            Assert.Equal(30000, AppData.TimeLocation);
        }

        [Fact]
        public void TwoSectionsInOneBodyAreEachHandledOnce()
        {
            int requests = 0;
            EventManager.LocationRequest = () => requests++;
            try
            {
                Receive("extention=locationRequest\r\n\r\nextention=registerChanged\r\nregisterRadio=i:7101;n:Radio 7101;s:online\r\n\r\n");
            }
            finally
            {
                EventManager.LocationRequest = null;
            }

            Assert.Equal(1, requests);
            Assert.True(AppData.RadioList.ContainsKey("7101"));
        }

        [Fact]
        public void DeliveryNoticeByRequestIdMarksTheMessageDelivered()
        {
            var mkt = new MessageKeyType { TypeUser = TypeSwich.Radio, UniqueKey = "7201", UserName = "Radio 7201" };
            var chat = AppData.GetChat(AppData.FindChatId(mkt, true));
            chat.AddMessage("local-1", new MessageType { UUID = "local-1", RequestId = 71, MessageText = "hi", Date = AppData.DataTimeNow.ToString(AppData.Culture) });

            Receive("extention=textMessageNotify\r\nsource=radio:7201@Radio 7201\r\nrequestId=71\r\nnotify=messageDelivered\r\n\r\n");

            Assert.Equal(MessageState.Delivered, chat.GetMessage("local-1").MessageState);
        }

        [Fact]
        public void JobStatusSectionAddsTheStatus()
        {
            Receive("extention=registerJobStatus\r\nregisterJobStatus=i:71;n:Parked;s:accepted\r\n\r\n");

            Assert.Contains(AppData.TaskStatusList.Values, names => names.Contains("Parked"));
        }

        [Fact]
        public void IndoorLineDoesNotGiveItsBeaconToTheNextRadio()
        {
            Receive("extention=registerChanged\r\nregisterRadio=i:7301;n:Radio 7301;s:online\r\nregisterRadio=i:7302;n:Radio 7302;s:online\r\n\r\n");

            Receive("extention=locationChanged\r\nindoor=7301 \"$BEACON,f7826da6-4fa2-4e98-8024-bc5b71e0893e,1,1,140326,120000.00,0,134,134\"\r\n" +
                    "nmea=7302 \"$GPRMC,120000.00,A,4722.6140,N,00832.5020,E,0.0,0.0,140326,,,A*51\"\r\n\r\n");

            Assert.Equal("1.1", AppData.RadioList["7301"].BeaconId);
            Assert.True(string.IsNullOrEmpty(AppData.RadioList["7302"].BeaconId));
        }

        [Fact]
        public void ChatWithAnEmptyLastMessageTextIsRegistered()
        {
            Receive("extention=registerChanged\r\nregisterChat=i:7401;n:Crew;t:radio:7401@Radio 7401;lmt:\r\n\r\n");

            Assert.NotNull(AppData.GetChat("7401"));
        }
    }
}
