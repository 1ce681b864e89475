using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace AppTests
{
    /// <summary>The mobile app's jobs that rest on the device's hardware: the touch screen, the search box, the file chooser, the microphone,
    /// the camera that reads a QR code off another device's screen, a Telo's sub-display.</summary>
    public class HostHardwareTests
    {
        [Fact]
        public void OnScreenButtonReleasedInsideHangsUpTheDuplexCall()
        {
            var run = AppRun.Start("GartaRo.dll", [.. AppRun.MobileLogin(), "tap Radio 1002", "tap Duplex[0]", "wait 500", "press PttButton", "release PttButton", "wait 1500"]);

            Assert.Contains("INVITE from 1001 to radio:1002", run.Server);
            Assert.Contains("BYE from 1001", run.Server);
        }

        [Fact]
        public void TeloHomePanelNamesTheHomeGroupAndTheChannelKeyChangesIt()
        {
            var run = AppRun.StartOn("TELO_TE300K", "GartaRo.dll", [.. AppRun.MobileLogin(), "tap CheckHomeItem[0]", "wait 3000", "server groupcall 1 1001", "wait 2500", "server bye", "wait 1500",
                "broadcast android.intent.action.CHANNELUP.down", "wait 3000",
                "ptt down", "wait 1000", "ptt up", "wait 1500", "broadcast android.intent.action.CHANNELDOWN.down", "wait 2000"]);

            Assert.Contains("#Telo_TextCenter \"Talk Group 1\"", run.Screens.Substring(run.Screens.IndexOf("> tap CheckHomeItem[0]")));
            // The home group's talk, with no window open, is heard: the panel and the sub-display name its talker.
            Assert.Contains("#Telo_TextBot \"(Operator)\"", run.Screens.Substring(run.Screens.IndexOf("> wait 2500")));
            Assert.Contains("[sub-display] \"Talk Group 1\" \"Operator\"", run.Screens.Substring(run.Screens.IndexOf("> wait 2500")));
            Assert.Contains("#Telo_TextCenter \"Talk Group 2\"", run.Screens.Substring(run.Screens.LastIndexOf("> wait 3000")));
            Assert.Matches("(?s)INVITE from 1001 to group:1:.*BYE from 1001.*INVITE from 1001 to group:2:", run.Server);
            // After a talk in group 2's PTT window (whose call stays), group 1 is called in a call of its own.
            Assert.Matches("(?s)PTT from 1001 pttState=OFF.*INVITE from 1001 to group:1:Talk Group 1 call 3", run.Server);
        }

        /// <summary>A talk on the hardware PTT key in the home group is recorded (the microphone's silence) for the time the key is held, and a
        /// talker heard in that group after it until the talk's END; Recent Calls' Playback plays the two one after the other.</summary>
        [Fact]
        public void OwnTalkInTheHomeGroupIsRecordedForTheTimeHeld()
        {
            var run = AppRun.Start("GartaRo.dll", [.. AppRun.MobileLogin(), "tap TALK GROUPS", "tap CheckHomeItem[0]", "wait 3000", "ptt down", "wait 3000", "ptt up", "wait 1000",
                "server groupcall 1 1001", "wait 2000", "server bye", "wait 3000", "tap Recent Calls", "wait 1500", "tap btn_navigate_dial", "wait 7000"]);

            var played = Regex.Matches(run.Screens.Substring(run.Screens.LastIndexOf("> tap btn_navigate_dial")), "\\* sound: (\\S+\\.mp3)");
            Assert.Equal(2, played.Count);
            // After the 44-byte header, the 16-bit samples (8000 a second): more than 2.5 s of the 3 s held, and no more than the hold.
            Assert.InRange(new FileInfo(played[0].Groups[1].Value).Length, 44 + 2 * 8000 * 2.5, 44 + 2 * 8000 * 3.5);
            // The 2 s heard: it ends at the talk's END, not 3 s later.
            Assert.InRange(new FileInfo(played[1].Groups[1].Value).Length, 44 + 2 * 8000 * 1.5, 44 + 2 * 8000 * 3.5);
        }

        [Fact]
        public void SearchFiltersTheTalkGroups()
        {
            var run = AppRun.Start("GartaRo.dll", [.. AppRun.MobileLogin(), "tap TALK GROUPS", "wait 500", "tap btn_navigate_dial", "type search 2", "wait 1000", "screen"]);

            var last = run.Screens.Substring(run.Screens.LastIndexOf("> screen"));
            Assert.Contains("\"Talk Group 2\"", last);
            Assert.DoesNotContain("\"Talk Group 1\"", last);
        }

        [Fact]
        public void PickedFileIsAttachedAndSent()
        {
            var file = Path.Combine(Directory.CreateTempSubdirectory("pick-").FullName, "note.txt");
            File.WriteAllText(file, "hello");

            var run = AppRun.Start("GartaRo.dll", [.. AppRun.MobileLogin(), "tap Radio 1002", "tap Message[0]", "tap action_attach", "tap FileLayout", "file " + file, "tap button_chatbox_send", "wait 5000"]);

            Assert.Contains("StartActivity: Intent { act=android.intent.action.CHOOSER }", run.Screens);
            Assert.Contains("TextView \"note.txt\"", run.Screens.Substring(run.Screens.IndexOf("> file")));
            Assert.Matches("DATASESSION from 1001 mode=upload; .*fileType=attachment; .*length=5;", run.Server);
        }

        [Fact]
        public void VoiceNoteHeldOnTheSendButtonIsRecordedAndSent()
        {
            var root = Directory.CreateTempSubdirectory("device-").FullName;
            var run = AppRun.StartIn(root, "GartaRo.dll", [.. AppRun.MobileLogin(), "tap Radio 1002", "tap Message[0]", "wait 1000", "press button_chatbox_send", "wait 3000", "release button_chatbox_send", "wait 5000"]);

            // The microphone is recorded while the button is held, and the note goes out whole.
            var note = new FileInfo(Directory.GetFiles(Path.Combine(root, "data", "files", "Audio"), "VoiceMessage*.aac").Single());
            Assert.True(note.Length > 0);
            Assert.Matches("DATASESSION from 1001 mode=upload; .*fileType=attachment; .*length=" + note.Length + ";", run.Server);
            Assert.Contains("DATASESSION from 1001 mode=finish", run.Server);
        }

        [Fact]
        public void AProfileSharedAsAQrIsScannedOnAnotherDevice()
        {
            var shown = AppRun.Start("GartaRo.dll", [.. AppRun.MobileLogin()[..10], "tap icoShare"]);
            var code = Regex.Match(shown.Screens, "#imageViewQr \\[image 600x600\\] \\[qr \"(.+)\"\\]").Groups[1].Value;
            Assert.NotEmpty(code);

            var scanned = AppRun.Start("GartaRo.dll", "wait 2000", "tap ServerName_", "tap Scan QR code", "wait 300", "qr " + code, "wait 1000");
            Assert.Contains("#lblProfileName \"Local\"", scanned.Screens.Substring(scanned.Screens.LastIndexOf("> wait 1000")));
        }

        [Fact]
        public void ATeloShowsTheAppOnItsSubDisplay()
        {
            var run = AppRun.StartOn("TELO_TE300K", "GartaRo.dll", AppRun.MobileLogin());

            Assert.Matches("\\[sub-display\\] \".+\" \"Welcome!\"", run.Screens);
        }
    }
}
