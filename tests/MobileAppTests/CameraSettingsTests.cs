using System.IO;
using System.Linq;
using Xunit;

namespace AppTests
{
    /// <summary>The mobile app's camera in a chat, the Appearance settings and the queue bar, from the app's start.</summary>
    public class CameraSettingsTests
    {
        static string LastScreen(AppRun run) => run.Screens.Substring(run.Screens.LastIndexOf("\n=== "));

        [Fact]
        public void PhotoTakenFromAChatIsTheAttachmentThatIsSent()
        {
            var root = Directory.CreateTempSubdirectory("device-").FullName;
            var run = AppRun.StartIn(root, "GartaRo.dll",
                [.. AppRun.MobileLogin(wait: 6000), "tap Radio 1002", "tap Message[0]", "wait 1000", "tap action_attach", "tap CameraLayout", "wait 1500",
                 "tap bRecord", "wait 1000", "tap tvRecordSend", "wait 1000", "tap button_chatbox_send", "wait 2000"]);

            // The camera's frame is the photo's file, and the chat holds it as the attachment it sends.
            var photo = Directory.GetFiles(Path.Combine(root, "data", "files", "Image"), "*.jpeg").Single();
            Assert.Equal(new byte[] { 0xFF, 0xD8 }, File.ReadAllBytes(photo).Take(2));
            Assert.Contains("=== CameraActivity", run.Screens);
            Assert.Contains("\"" + Path.GetFileName(photo) + "\"", run.Screens.Substring(run.Screens.LastIndexOf("> tap tvRecordSend")));
            // The file goes out in a data session with the text message to the chat.
            Assert.Contains("TEXT from 1001 to radio:1002", run.Server);
            Assert.Contains("DATASESSION from 1001 mode=open", run.Server);
        }

        [Fact]
        public void FastVideoFromTheRadiosListIsSentAtOnce()
        {
            var root = Directory.CreateTempSubdirectory("device-").FullName;
            var run = AppRun.StartIn(root, "GartaRo.dll",
                [.. AppRun.MobileLogin(wait: 6000), "tap Radio 1002", "tap FastVideo[0]", "wait 1500", "tap tvVideoMode", "wait 300", "tap bRecord", "wait 2000",
                 "tap bRecord", "wait 7000", "tap tvRecordSend", "wait 2000"]);

            // The recording is the video's file, sent whole with no draft step as soon as its chat opens.
            var video = new FileInfo(Directory.GetFiles(Path.Combine(root, "data", "files", "Video"), "*.mp4").Single());
            Assert.True(video.Length > 0);
            Assert.Contains("\"SEND\"", run.Screens);
            Assert.Contains("TEXT from 1001 to radio:1002", run.Server);
            Assert.Matches("DATASESSION from 1001 mode=upload; .*fileType=attachment; .*length=" + video.Length + ";", run.Server);
        }

        [Fact]
        public void AppearanceListsTheLanguageRowAndTheRowsPastIt()
        {
            var run = AppRun.Start("GartaRo.dll", [.. AppRun.MobileLogin(wait: 6000), "tap btn_settings", "tap APPEARANCE", "wait 500"]);

            var settings = LastScreen(run);
            Assert.Contains("\"THEME\"", settings);
            Assert.Contains("\"Language\"", settings);
            Assert.Contains("\"Pin home and active channels\"", settings);
        }

        [Fact]
        public void QueueLabelIsShownAndHiddenWithItsBar()
        {
            var run = AppRun.Start("GartaRo.dll", [.. AppRun.MobileLogin(wait: 6000), "tap DISPATCHERS", "wait 500", "tap Operator", "tap RTT[0]", "tap OK", "wait 1500"]);

            var beforeRequest = run.Screens.Substring(0, run.Screens.IndexOf("> tap DISPATCHERS"));
            Assert.Contains("=== AppActivity", beforeRequest);
            Assert.DoesNotContain("Queue #", beforeRequest);
            Assert.Contains("CALLALERT from 1001 to user:5:Operator queued #1", run.Server);
            Assert.Matches("#barQueued\\s+ImageView #icoQueued[^\\n]*\\s+TextView #textQueued \"Queue #1\"", LastScreen(run));
        }
    }
}
