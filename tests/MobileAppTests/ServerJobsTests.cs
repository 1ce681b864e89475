using System.IO;
using Xunit;

namespace AppTests
{
    /// <summary>What the mobile app's jobs ask of the dispatch server stand-in, as a person does them.</summary>
    public class ServerJobsTests
    {
        /// <summary>The keypad of a duplex call sends the pressed key on the call as DTMF.</summary>
        [Fact]
        public void DuplexCallKeypadSendsTheKeyAsDtmf()
        {
            var run = AppRun.Start("GartaRo.dll", [.. AppRun.MobileLogin(wait: 6000), "tap Radio 1002", "tap Duplex[0]", "wait 1500", "tap CANCEL",
                "tap btn_navigate_dial", "wait 500", "tap Button_5", "wait 1000"]);

            Assert.Contains("INVITE from 1001 to radio:1002:Radio 1002 callMode=duplex call 1", run.Server);
            Assert.Contains("#text_Input \"5\"", run.Screens.Substring(run.Screens.LastIndexOf("> tap Button_5")));
            Assert.Contains("DTMF from 1001 call 1: 5", run.Server);
        }

        [Fact]
        public void AConsoleTextReachesTheChatAndTheReplyReachesTheServer()
        {
            var run = AppRun.Start("GartaRo.dll", [.. AppRun.MobileLogin(wait: 6000), "wait 3000", "server msg 1002 1001 subject=Hi hello from a radio", "wait 3000",
                "tap Messages", "wait 1500", "tap Radio 1002", "wait 1500", "type edittext_chatbox on my way", "tap button_chatbox_send", "wait 2000",
                "type edittext_chatbox and back", "tap button_chatbox_send", "wait 2000",
                "back", "server msg 1002 1001 after you left", "wait 2000"]);

            Assert.Contains("DATASESSION from 1001 mode=download; fileType=registration", run.Server);
            Assert.Contains("TEXT sent to 1001 from radio:1002@Radio 1002", run.Server);
            Assert.Contains("#text_message_body \"hello from a radio\"", run.Screens);
            Assert.Contains("TEXT from 1001 to radio:1002:Radio 1002: on my way (not passed on: 1002 is not registered)", run.Server);
            // Each text not passed on has an answer of its own: both show the not-delivered mark.
            var chat = run.Screens.Substring(0, run.Screens.LastIndexOf("> back"));
            Assert.Equal(2, System.Text.RegularExpressions.Regex.Matches(chat.Substring(chat.LastIndexOf("> wait 2000")), "adb_state_nodelivered").Count);
            // The chat left, its next text notifies and stays unread: only the first text was read.
            Assert.Matches("\\* Notification: Messages: [^\\n]*: after you left", run.Screens.Substring(run.Screens.LastIndexOf("> back")));
            Assert.Single(System.Text.RegularExpressions.Regex.Matches(run.Server, "state=Readed"));
        }

        /// <summary>A file sent from one app's chat shows in the recipient's chat, is downloaded there (a tap on its state icon asks its state, the next fetches it with its CRC)
        /// and opens; a picture after it too, in the open chat's waits: once fetched it shows in its row, and a tap on it opens it.</summary>
        [Fact]
        public void AReceivedFileIsDownloadedAndOpens()
        {
            var file = Path.Combine(Directory.CreateTempSubdirectory("attach-").FullName, "note.txt");
            // 2,800 bytes: two 1024-byte chunks and a short last one.
            var note = "";
            for (int i = 0; i < 100; i++)
                note += "hello, line " + i.ToString("D3") + " of the note\n";
            File.WriteAllText(file, note);
            // A picture (an 8x8 PNG).
            var photo = Path.Combine(Path.GetDirectoryName(file), "photo.png");
            File.WriteAllBytes(photo, System.Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAgAAAAICAIAAABLbSncAAAAEUlEQVR42mNocFDAihiGlgQA+gM4AbcBROQAAAAASUVORK5CYII="));

            var runs = AppRun.StartTwo("GartaRo.dll",
                [.. AppRun.MobileLogin(), "tap CANCEL", "tap Messages", "tap btn_navigate_messages", "wait 500", "tap Radio 1004", "wait 20000",
                 "tap imageFile[0]", "wait 3000", "tap imageFile[0]", "wait 3000", "tap imageFile[0]", "wait 1500",
                 "tap imageFile[1]", "wait 3000", "tap image_message", "wait 3000"],
                ["wait 4000", .. AppRun.MobileLogin("1004", "1004"), "tap CANCEL", "tap Messages", "tap btn_navigate_messages", "wait 500", "tap Radio 1001",
                 "wait 800", "tap action_attach", "tap FileLayout", "file " + file, "tap button_chatbox_send", "wait 1000",
                 "tap action_attach", "tap FileLayout", "file " + photo, "tap button_chatbox_send", "wait 3000"]);

            var id = System.Text.RegularExpressions.Regex.Match(runs[0].Server, "ATTACHMENT (\\S+\\.txt) from 1004 \\(" + new FileInfo(file).Length + " bytes\\)").Groups[1].Value;
            Assert.NotEqual("", id);
            Assert.Contains("TEXT from 1004 to radio:1001:Radio 1001:  (passed on to 1001)", runs[0].Server);
            Assert.Contains("#text_Filename \"note.txt\"", runs[0].Screens.Substring(runs[0].Screens.LastIndexOf("> tap Radio 1004")));
            Assert.Contains("DATASESSION from 1001 mode=download; fileType=attachment; sessionId=", runs[0].Server);
            var opened = System.Text.RegularExpressions.Regex.Match(runs[0].Screens, "StartActivity: Intent \\{ act=android.intent.action.VIEW dat=content://[^/]+/files(\\S+/Files/" + id.Replace(".", "\\.") + ") \\}");
            Assert.True(opened.Success);
            // Each uploaded and downloaded once (its finish answered, nothing asked again), the text equal to the bytes sent; the app did not stall.
            Assert.Equal(2, System.Text.RegularExpressions.Regex.Matches(runs[0].Server, "DATASESSION from 1001 mode=download; fileType=attachment").Count);
            Assert.Matches("act=android.intent.action.VIEW dat=\\S+/Image/\\S+\\.png", runs[0].Screens);
            Assert.Contains("#image_message [image 8x8]", runs[0].Screens.Substring(runs[0].Screens.LastIndexOf("> wait 3000")));
            Assert.DoesNotContain("did not answer", runs[0].Screens);
            Assert.DoesNotContain("lostData", runs[0].Server);
            Assert.Equal(2, System.Text.RegularExpressions.Regex.Matches(runs[0].Server, "DATASESSION from 1004 mode=finish").Count);
            Assert.Equal(File.ReadAllBytes(file), File.ReadAllBytes(opened.Groups[1].Value));
        }

        /// <summary>A group call from the console shows as the group's call with its talker, who keeps the floor against the app's PTT; the app's
        /// INVITE in it stays that call, which the console's bye ends as the talk's end (no failure, no redial); a second group call comes in it.</summary>
        [Fact]
        public void AGroupCallShowsTheGroupAndItsTalker()
        {
            var run = AppRun.Start("GartaRo.dll", [.. AppRun.MobileLogin(), "wait 2000", "server groupcall 1 1001", "wait 4000", "press PttButton", "wait 1000",
                "release PttButton", "server bye", "wait 1500", "server groupcall 1 1001", "wait 1500"]);

            var call = run.Screens.Substring(run.Screens.IndexOf("> wait 4000"));
            Assert.Contains("#UserNameCenterLabel \"Talk Group 1\"", call);
            Assert.Contains("#SenderLabel \"Operator\"", call.Substring(0, call.IndexOf("> press PttButton")));
            Assert.Contains("#SenderLabel \"Operator\"", call.Substring(call.IndexOf("> wait 1000"), call.IndexOf("> release PttButton") - call.IndexOf("> wait 1000")));
            Assert.Contains("INVITE from 1001 to  call 1", run.Server);
            Assert.DoesNotContain("call 2", run.Server);
            Assert.DoesNotContain("Request Timeout", call);
            Assert.Contains("#SenderLabel \"Operator\"", call.Substring(call.LastIndexOf("> wait 1500")));
        }

        /// <summary>The PTT key pressed while the console talks in the home group (its session open before the talk, so the window the key opens
        /// knows no talker): the refused press shows the talker, and its release opens no second session to the group.</summary>
        [Fact]
        public void APttPressWhileTheConsoleTalksShowsTheTalker()
        {
            var run = AppRun.Start("GartaRo.dll", [.. AppRun.MobileLogin(), "tap TALK GROUPS", "tap CheckHomeItem[0]", "wait 3000", "server groupcall 1 1001", "wait 1500",
                "ptt down", "wait 1500", "ptt up", "wait 1500"]);

            Assert.Contains("PTT from 1001 pttState=ON refused: user:5@Operator talks", run.Server);
            Assert.Contains("#SenderLabel \"Operator\"", run.Screens.Substring(run.Screens.LastIndexOf("> ptt up")));
            Assert.DoesNotContain("call 2", run.Server);
        }

        /// <summary>A group call heard is recorded (the far end's audio), and so is an own PTT talk in its window after it (the microphone's
        /// silence, for the time talked); Recent Calls' Playback plays the recordings one after the other, and the call's records (its details' row)
        /// list each record with its own length.</summary>
        [Fact]
        public void AHeardCallIsRecordedAndPlayedBack()
        {
            var run = AppRun.Start("GartaRo.dll", [.. AppRun.MobileLogin(), "wait 2000", "server groupcall 1 1001", "wait 4000", "server bye", "wait 1500",
                "press PttButton", "wait 2000", "release PttButton", "wait 500", "tap Recent Calls", "wait 1500", "tap btn_navigate_dial", "wait 5500",
                "tap typeText[0]", "wait 500", "tap info[0]", "wait 1000", "tap typeText[0]", "wait 1000"]);

            var played = System.Text.RegularExpressions.Regex.Matches(run.Screens.Substring(run.Screens.LastIndexOf("> tap btn_navigate_dial")), "\\* sound: (\\S+\\.mp3)");
            Assert.Equal(2, played.Count);
            // After the 44-byte header, the 16-bit samples (8000 a second) of the 4 s heard: more than 3 s of them.
            Assert.True(new FileInfo(played[0].Groups[1].Value).Length > 44 + 2 * 8000 * 3);
            // The 2 s talked: more than 1.5 s of samples.
            Assert.True(new FileInfo(played[1].Groups[1].Value).Length > 44 + 2 * 8000 * 1.5);
            // Each record's row shows its length, the whole seconds of its samples: the heard one the operator's, the talked one the user's.
            var records = run.Screens.Substring(run.Screens.LastIndexOf("> tap typeText[0]")).Split("(row ");
            Assert.Contains("TextView \"CONVERSATION DETAILS\"", records[0]);
            Assert.Contains("#textday \"" + (new FileInfo(played[0].Groups[1].Value).Length - 44) / 16000 + " sec.\"", System.Array.Find(records, r => r.Contains("#typeText \"Operator\"")));
            Assert.Contains("#textday \"" + (new FileInfo(played[1].Groups[1].Value).Length - 44) / 16000 + " sec.\"", System.Array.Find(records, r => r.Contains("#typeText \"Me:\"")));
        }

        /// <summary>A contact row's video icon opens a video call to the radio, which connects once the server answers: its time runs instead of WAITING.</summary>
        [Fact]
        public void AVideoCallConnects()
        {
            var run = AppRun.Start("GartaRo.dll", [.. AppRun.MobileLogin(), "tap Radio 1002", "tap ImgVideoCall[0]", "wait 1000", "press PttButton", "wait 300",
                "release PttButton", "wait 2500"]);

            Assert.Contains("INVITE from 1001 to radio:1002:Radio 1002 callMode=duplex", run.Server);
            Assert.Contains("#PttButton [image ptt_button_video_green]", run.Screens.Substring(run.Screens.LastIndexOf("> tap ImgVideoCall[0]")));
            Assert.Matches("#SenderLabel \"00:0\\d\"", run.Screens.Substring(run.Screens.LastIndexOf("> wait 2500")));
        }

        /// <summary>After a server restart the app's next request (the opened chat's history query) is refused as from an unregistered user: the chat shows the text not delivered with the resend button, and the app registers again.</summary>
        [Fact]
        public void AfterAServerRestartTheAppRegistersAgain()
        {
            var run = AppRun.Start("GartaRo.dll", [.. AppRun.MobileLogin(), "wait 2000", "server msg 1002 1001 before it", "wait 1000", "server restart", "wait 1000",
                "tap Radio 1002", "tap Message[0]", "type edittext_chatbox hello", "tap button_chatbox_send", "wait 8000", "server msg 1002 1001 after it", "wait 1500"]);

            var restarted = run.Server.Substring(run.Server.LastIndexOf("DispatchServer listening"));
            Assert.Contains("MESSAGE extention=dataSession from 1001 refused: not registered", restarted);
            Assert.Matches("refused: not registered[\\s\\S]*REGISTER 1001 contact", restarted);
            var sent = run.Screens.Substring(run.Screens.LastIndexOf("> wait 8000"));
            Assert.Contains("ImageView #IconState [image adb_state_nodelivered]", sent);
            Assert.Contains("ImageView #resendButton [image file_resend]", sent);
            // The restarted server's ids go on: the chat keeps the text from before it with the one after.
            var chat = run.Screens.Substring(run.Screens.LastIndexOf("> wait 1500"));
            Assert.Contains("#text_message_body \"before it\"", chat);
            Assert.Contains("#text_message_body \"after it\"", chat);
        }

        /// <summary>After a server restart the app did not notice, its register again joins the home group again: the PTT talks in it.</summary>
        [Fact]
        public void AfterAServerRestartTheHomeGroupTalksAgain()
        {
            var run = AppRun.Start("GartaRo.dll", [.. AppRun.MobileLogin(), "tap TALK GROUPS", "tap CheckHomeItem[0]", "wait 3000", "server restart", "wait 1000",
                "tap RADIOS", "tap Radio 1002", "tap Message[0]", "type edittext_chatbox hello", "tap button_chatbox_send", "wait 12000",
                "ptt down", "wait 2500", "ptt up", "wait 1500"]);

            var registered = run.Server.Substring(run.Server.LastIndexOf("REGISTER 1001 contact"));
            Assert.Contains("INVITE from 1001 to group:1:Talk Group 1", registered);
            Assert.Contains("PTT from 1001 pttState=ON", registered);
        }

        /// <summary>After a server restart the app did not notice, a PTT press first still talks (a new call), and the app's next own
        /// message, which carries that call's Call-ID, is refused: the app registers again and a text reaches it.</summary>
        [Fact]
        public void APttFirstAfterAServerRestartStillLeadsToTheRegister()
        {
            var run = AppRun.Start("GartaRo.dll", [.. AppRun.MobileLogin(), "server restart", "tap TALK GROUPS", "tap Talk Group 2", "tap PTT", "wait 1500",
                "press PttButton", "wait 2500", "release PttButton", "wait 40000", "server msg 1002 1001 after it", "wait 1500"]);

            var restarted = run.Server.Substring(run.Server.LastIndexOf("DispatchServer listening"));
            Assert.Matches("INVITE from 1001 to group:2:Talk Group 2[\\s\\S]*PTT from 1001 pttState=OFF[\\s\\S]*refused: not registered[\\s\\S]*REGISTER 1001 contact", restarted);
            Assert.Contains("TEXT sent to 1001", restarted);
            Assert.Matches("\\* Notification: Messages: .*after it", run.Screens);
        }

        /// <summary>After a logout and a new login the home group is joined again and its PTT talks; a group call to the user comes in the new session.</summary>
        [Fact]
        public void AfterALogoutAndLoginTheHomeGroupTalks()
        {
            var run = AppRun.Start("GartaRo.dll", [.. AppRun.MobileLogin(), "tap TALK GROUPS", "tap CheckHomeItem[1]", "wait 3000", "tap menu_btn", "tap btn_exit", "wait 2000",
                "tap ServerName_", "tap lblServerName", "tap ConnectButButton", "wait 8000", "tap OK", "wait 6000", "ptt down", "wait 2500", "ptt up", "wait 1500",
                "server groupcall 2 1001", "wait 2500"]);

            var registered = run.Server.Substring(run.Server.LastIndexOf("REGISTER 1001 contact"));
            Assert.Contains("INVITE from 1001 to group:2:Talk Group 2", registered);
            Assert.Contains("PTT from 1001 pttState=ON", registered);
            Assert.Contains("#SenderLabel \"Operator\"", run.Screens.Substring(run.Screens.LastIndexOf("> ptt up")));
        }
    }
}
