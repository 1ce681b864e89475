using System.IO;
using Xunit;

namespace AppTests
{
    /// <summary>The mobile app's jobs that rest on the device's hardware: the touch screen, the search box, the file chooser.</summary>
    public class HostHardwareTests
    {
        static readonly string[] LoggedIn =
        [
            "wait 2000", "tap ServerName_", "tap lblServerHeaderName[0]", "type input_profile_name Local", "type server_name Local",
            "type server_ip 127.0.0.1", "type server_port PORT", "type userInput 1001", "type passwordInput 1001", "tap OK",
            "tap lblServerName", "tap ConnectButButton", "wait 5000", "tap OK",
        ];

        [Fact]
        public void OnScreenButtonReleasedInsideHangsUpTheDuplexCall()
        {
            var run = AppRun.Start("GartaRo.dll", [.. LoggedIn, "tap Radio 1002", "tap Duplex[1]", "wait 500", "press PttButton", "release PttButton", "wait 1500"]);

            Assert.Contains("INVITE from 1001 to radio:1002", run.Server);
            Assert.Contains("BYE from 1001", run.Server);
        }

        [Fact]
        public void SearchFiltersTheRadios()
        {
            var run = AppRun.Start("GartaRo.dll", [.. LoggedIn, "tap btn_navigate_call", "type search 1003", "wait 1000", "screen"]);

            var last = run.Screens.Substring(run.Screens.LastIndexOf("> screen"));
            Assert.Contains("\"Radio 1003\"", last);
            Assert.DoesNotContain("\"Radio 1002\"", last);
        }

        [Fact]
        public void PickedFileIsAttachedAndSent()
        {
            var file = Path.Combine(Directory.CreateTempSubdirectory("pick-").FullName, "note.txt");
            File.WriteAllText(file, "hello");

            var run = AppRun.Start("GartaRo.dll", [.. LoggedIn, "tap Radio 1002", "tap Message[1]", "tap action_attach", "tap FileLayout", "file " + file, "tap button_chatbox_send", "wait 1500"]);

            Assert.Contains("StartActivity: Intent { act=android.intent.action.CHOOSER }", run.Screens);
            Assert.Contains("TextView \"note.txt\"", run.Screens.Substring(run.Screens.IndexOf("> file")));
            // The file goes in a data session; what the server does with it is the server stand-in's part.
            Assert.Contains("MESSAGE extention=dataSession from 1001 mode=open", run.Server);
        }
    }
}
