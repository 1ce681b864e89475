using System.Collections.Generic;
using Xunit;

namespace CoreTests
{
    /// <summary>What the core does for the apps: the lone-worker event, the location priority, the attachment queue, the target address.</summary>
    public class EnumJoinTests
    {
        class LoneWorkerController : CapturingController
        {
            protected override double GetLWTimeLeft => -1;
        }

        class QueueingSendFile : SendFileBase
        {
            public readonly List<string> Queued = new List<string>();
            protected override void UploadDownloadEvent(string filePath, string uuid, FileStateType state, string reason, bool music, bool registration = false, bool autoDownload = false, DataSessionType dataSessionType = DataSessionType.None, string fileName = "", string chatId = "")
            {
                Queued.Add(uuid + " " + state + " " + dataSessionType);
            }
        }

        static T Register<T>(T controller, string lines) where T : CapturingController
        {
            AppData.CurrentProtocolVersion = AppData.MaxProtocolVersion;
            AppData.SIPRegisterData = false;
            controller.MessageRegister();
            controller.StopWaiteServerAnswer();
            controller.Sent.Clear();
            ParseInfo.InputMessage("extention=register\r\nprotocolVersion=30\r\nregisterServices=Voice,Text,Location\r\n" + lines + "\r\n", 1, new List<string> { "MESSAGE" });
            return controller;
        }

        /// <summary>
        /// The lone-worker start as both apps send it (SendingType.LoneWorkerStart in the mobile app,
        /// TimeWarningLocation in the SOS app), with the check-in key granted in the register reply.
        /// </summary>
        [Fact]
        public void LoneWorkerStartReachesTheServerWithItsInterval()
        {
            var controller = Register(new LoneWorkerController(), "key=i:6;n:Check-In;p:\"t:5;a:start,stop,reset\"\r\n");

            Assert.True(controller.SendTypeAlarm(SendingType.LoneWorkerStart, "start", 5));
            Assert.True(controller.SendTypeAlarm(SendingType.TimeWarningLocation, "stop"));

            var start = controller.Sent[0].Split("\r\n");
            Assert.Equal("extention=event", start[0]);
            Assert.Contains("eventType=loneworker", start);
            Assert.Contains("interval=300", start);
            Assert.Contains("action=start", start);
            Assert.Contains("eventType=loneworker", controller.Sent[1].Split("\r\n"));
            Assert.Contains("action=stop", controller.Sent[1].Split("\r\n"));
        }

        /// <summary>The register reply's location priority, as the mobile app's map filter reads it.</summary>
        [Fact]
        public void RegisterLocationPriorityIsTheOneTheMapFilterReads()
        {
            Register(new CapturingController(), "locationpriority=indoor\r\n");
            Assert.Equal(LocationTypePriority.RADIO_PRIORITY, AppData.CurrentLocationType);

            Register(new CapturingController(), "locationpriority=location\r\n");
            Assert.Equal(LocationTypePriority.PHONE_PRIORITY, AppData.CurrentLocationType);
        }

        /// <summary>
        /// A chat attachment queued the way the apps queue it (FileAttachmentType.FileAsk with
        /// DataSessionType.Read in the mobile chat, FileAttachmentType.Message in the SOS voice note).
        /// </summary>
        [Fact]
        public void ChatAttachmentIsQueuedForTransfer()
        {
            var sendFile = new QueueingSendFile();

            sendFile.AddData(DataSessionType.Read, "chat1", new List<OpenFileResultType> { new OpenFileResultType { AttachUUID = "a1", PathFile = "/tmp/a1", FileName = "a1.jpg" } }, FileAttachmentType.FileAsk);
            sendFile.AddData(DataSessionType.Write, "chat1", new List<OpenFileResultType> { new OpenFileResultType { AttachUUID = "a2", PathFile = "/tmp/a2", FileName = "a2.amr" } }, FileAttachmentType.Message);

            Assert.Contains("a1 Waiting Download", sendFile.Queued);
            Assert.Contains("a2 Waiting Upload", sendFile.Queued);
        }

        /// <summary>The server address names the target's kind: radio:, group:, dispatcher:, phone:.</summary>
        [Fact]
        public void TargetAddressNamesTheKindTheServerKnows()
        {
            string Target(TypeSwich type, string id) => AppData.GetAddress(new MessageKeyType { TypeUser = type, UniqueKey = id, UserName = "N" }).Split("\r\n")[0];
            AppData.CurrentApp = AppType.SOS;
            AppData.CurrentProtocolVersion = 18;
            try
            {
                Assert.Equal("target=radio:1002:N", Target(TypeSwich.Radio, "1002"));
                Assert.Equal("target=group:2:N", Target(TypeSwich.Group, "2"));
                Assert.StartsWith("target=dispatcher:", Target(TypeSwich.Dispatcher, "5"));
                Assert.Equal("target=phone:555", Target(TypeSwich.Sip, "555"));
            }
            finally
            {
                AppData.CurrentApp = AppType.MobileClient;
                AppData.CurrentProtocolVersion = AppData.MaxProtocolVersion;
            }
        }
    }
}
