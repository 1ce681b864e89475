using System;
using System.Collections.Generic;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace CoreTests
{
    /// <summary>
    /// The core's controller as an app joins it: the app's controller subclasses MainControllersBase and
    /// sends through the SIP SDK; here the send is captured.
    /// </summary>
    class CapturingController : MainControllersBase
    {
        public readonly List<string> Sent = new List<string>();
        public readonly List<string> Targets = new List<string>();
        public override string SipValue => "1001";
        public override string GetAddress(string ipAdressValue, bool addresValue = false) => "127.0.0.1";
        public override void OnMainThread(Action action) => action();
        public override long SendMessageOutDialog(string to, string mimeType, string subMimeType, string message, ref string extensionValue, bool forceSend = false)
        {
            Targets.Add(to + " " + mimeType + "/" + subMimeType);
            Sent.Add(message);
            return Sent.Count;
        }
    }

    public class RegisterTests
    {
        static CapturingController StartRegister()
        {
            AppData.CurrentProtocolVersion = AppData.MaxProtocolVersion;
            AppData.SIPRegisterData = false;
            var controller = new CapturingController();
            controller.MessageRegister();
            controller.StopWaiteServerAnswer();
            return controller;
        }

        [Fact]
        public void RegisterMessageNamesTheUserProtocolAndServices()
        {
            var controller = StartRegister();

            Assert.Equal("sip:1001@127.0.0.1:5060 application/mobile-extention", Assert.Single(controller.Targets));
            var lines = controller.Sent[0].Split("\r\n");
            Assert.Equal("extention=register", lines[0]);
            Assert.Equal("protocolVersion=" + AppData.MaxProtocolVersion, lines[1]);
            Assert.Contains("registerServices=Voice,Text,Location,Job,Indoor", lines);
            Assert.Contains("endpoint=127.0.0.1:5060", lines);
            Assert.EndsWith("\r\n\r\n", controller.Sent[0]);
        }

        [Fact]
        public void ServerRegisterReplyCompletesTheRegistration()
        {
            StartRegister();

            ParseInfo.InputMessage("extention=register\r\nprotocolVersion=30\r\nregisterServices=Voice,Text,Location\r\nvoiceServices=GroupCalls\r\nlocationInterval=15\r\n\r\n", 1, new List<string> { "MESSAGE" });

            Assert.True(AppData.SIPRegisterData);
            Assert.Equal(30, AppData.CurrentProtocolVersion);
            Assert.Equal(15000, AppData.TimeLocation);
            Assert.True(AppData.CurrentRegisterService.Text);
            Assert.True(AppData.CurrentRegisterService.Location);
            Assert.False(AppData.CurrentRegisterService.Job);
        }

        [Fact]
        public void ReplyWithoutAProtocolVersionIsRefused()
        {
            StartRegister();

            ParseInfo.InputMessage("extention=register\r\nprotocolVersion=none\r\nregisterServices=Voice\r\n\r\n", 1, new List<string> { "MESSAGE" });

            Assert.False(AppData.SIPRegisterData);
            Assert.Null(ParseInfo.ParseRegisterInfo(new List<string> { "protocolVersion=0", "registerServices=voice" }));
        }
    }
}
