using System.Text.RegularExpressions;
using Xunit;

namespace AppTests
{
    /// <summary>The mobile app's lone worker, recipient chooser, received alarm and jobs, each through the app as a person drives it.</summary>
    public class MobileJobs2Tests
    {
        static string After(AppRun run, string command) => run.Screens.Substring(run.Screens.LastIndexOf("> " + command));

        /// <summary>
        /// The menu's lone worker starts the timer at the server with its interval and opens its window, whose
        /// buttons reset and stop it (the stop hides the status bar's time); the console's start reaches the app's window with its own interval.
        /// </summary>
        [Fact]
        public void LoneWorkerStartFromTheMenuReachesTheServerWithItsInterval()
        {
            var run = AppRun.Start("GartaRo.dll",
                [.. AppRun.MobileLogin(), "tap lw_ico", "wait 1200", "press button_image_left", "release button_image_left", "wait 300",
                 "press button_image_right", "release button_image_right", "wait 500", "server lw 1001 start 120", "wait 800", "screen"]);

            Assert.Contains("EVENT from 1001 eventType=loneworker; interval=60; action=start", run.Server);
            Assert.Contains("#label_ico_text \"00:59\"", After(run, "wait 1200"));
            Assert.Contains("#textLW \"00:59\"", After(run, "wait 1200"));
            Assert.DoesNotContain("#textLW", After(run, "wait 500").Split("> screen")[0]);
            Assert.Contains("EVENT from 1001 eventType=loneworker; action=reset", run.Server);
            Assert.Contains("EVENT from 1001 eventType=loneworker; action=stop", run.Server);
            Assert.Matches("#label_ico_text \"(02:00|01:59)\"", After(run, "screen"));
        }

        /// <summary>
        /// The Messages tab's add button opens the recipient chooser; after a section is folded and opened again (its rows'
        /// holders now bound to other rows), a radio's and a group's chat send to them.
        /// </summary>
        [Fact]
        public void ChooserChatSendsToTheChosenRadioAndGroup()
        {
            var run = AppRun.Start("GartaRo.dll",
                [.. AppRun.MobileLogin(), "tap Messages", "tap btn_navigate_messages", "wait 500", "tap DISPATCHERS", "tap DISPATCHERS", "tap Radio 1002", "wait 800",
                 "type edittext_chatbox hi radio", "tap button_chatbox_send", "wait 1000",
                 "tap Messages", "tap btn_navigate_messages", "wait 500", "tap DISPATCHERS", "tap DISPATCHERS", "tap Talk Group 2", "wait 800",
                 "type edittext_chatbox hi group", "tap button_chatbox_send", "wait 1000"]);

            Assert.Contains("TextView \"CHOOSE A RECIPIENT\"", run.Screens);
            Assert.Contains("TEXT from 1001 to radio:1002:Radio 1002: hi radio", run.Server);
            Assert.Contains("TEXT from 1001 to group:2:Talk Group 2: hi group", run.Server);
        }

        /// <summary>A received row names its sender in a group's chat only: a radio's chat opened after it shows no name.</summary>
        [Fact]
        public void ReceivedRowsNameTheSenderInAGroupChatOnly()
        {
            var run = AppRun.Start("GartaRo.dll",
                [.. AppRun.MobileLogin(), "server msg 1 1001 group hello", "server msg 1002 1001 radio hello", "wait 1000", "tap Messages", "wait 800",
                 "tap Talk Group 1", "wait 1500", "back", "wait 800", "tap Radio 1002", "wait 1501"]);

            Assert.Contains("#text_message_name \"Talk Group 1\"", After(run, "wait 1500").Split("> back")[0]);
            var radio = After(run, "wait 1501");
            Assert.Contains("#text_message_body \"radio hello\"", radio);
            Assert.DoesNotContain("#text_message_name", radio);
        }

        /// <summary>A send with nothing typed and nothing attached sends nothing; the typed text then goes once.</summary>
        [Fact]
        public void EmptyChatSendSendsNothing()
        {
            var run = AppRun.Start("GartaRo.dll",
                [.. AppRun.MobileLogin(), "tap Messages", "tap btn_navigate_messages", "wait 500", "tap Radio 1003", "wait 800",
                 "tap button_chatbox_send", "wait 800", "type edittext_chatbox now", "tap button_chatbox_send", "wait 1000"]);

            Assert.Single(Regex.Matches(run.Server, "TEXT from 1001 to radio:1003"));
            Assert.Contains("TEXT from 1001 to radio:1003:Radio 1003: now", run.Server);
        }

        /// <summary>
        /// A radio's alarm opens the alarm window and Accept opens the PTT window to that radio; a call alert
        /// then opens its window and Accept opens the PTT window to the dispatcher.
        /// </summary>
        [Fact]
        public void AlarmAndCallAlertOpenTheirWindowAndAcceptOpensPtt()
        {
            var run = AppRun.Start("GartaRo.dll",
                [.. AppRun.MobileLogin(), "server alarm 1001 1002", "wait 3000", "press button_image_left", "release button_image_left",
                 "server callalert 1001", "wait 3001", "press button_image_left", "release button_image_left"]);

            var alarm = After(run, "wait 3000");
            Assert.Contains("#label_name \"Radio 1002\"", alarm);
            Assert.Contains("#alarm_button_green", alarm);
            Assert.Contains("#UserNameCenterLabel \"Radio 1002\"", run.Screens.Substring(run.Screens.IndexOf("> release button_image_left")));
            Assert.Contains("#label_name \"Operator\"", After(run, "wait 3001"));
            Assert.Contains("#UserNameCenterLabel \"Operator\"", After(run, "release button_image_left"));
        }

        /// <summary>A phone call that ends (the phone back to idle) while the alarm window is open leaves the alarm sounding.</summary>
        [Fact]
        public void AlarmKeepsSoundingAfterAPhoneCallEnds()
        {
            var run = AppRun.Start("GartaRo.dll",
                [.. AppRun.MobileLogin(), "server alarm 1001 1002", "wait 2000", "broadcast android.intent.action.PHONE_STATE", "wait 3000"]);

            Assert.Contains("* sound: media", After(run, "wait 3000"));
        }

        /// <summary>A console task shows in the jobs; a status chosen from the register reply's list reaches the server as the job's text.</summary>
        [Fact]
        public void ConsoleTaskShowsInJobsAndItsStatusReachesTheServer()
        {
            var run = AppRun.Start("GartaRo.dll",
                [.. AppRun.MobileLogin(), "server task 1001 7 Check the gate", "wait 1000", "tap Jobs", "wait 801", "tap Check the gate", "wait 800",
                 "tap StatusButton", "wait 300", "tap In progress", "tap send", "wait 1200"]);

            Assert.Contains("#TaskId \"7\"", After(run, "wait 801"));
            Assert.Contains("#title \"Job status (7)\"", After(run, "tap StatusButton"));
            Assert.Matches("TEXT from 1001 to user:[^\n]* subject <JTS>7: In progress", run.Server);
            Assert.Contains("#LabelStateElement \"In progress\"", After(run, "wait 1200"));
        }

        /// <summary>
        /// After a logout a login with another user's profile shows the main screen with that user's name and
        /// contact list, as a first login does.
        /// </summary>
        [Fact]
        public void LoginAsAnotherUserAfterALogoutShowsTheMainScreen()
        {
            var run = AppRun.Start("GartaRo.dll",
                [.. AppRun.MobileLogin(), "tap menu_btn", "tap btn_exit", "wait 2000", "tap ServerName_", "tap lblServerHeaderName[0]",
                 "type input_profile_name Other", "type server_name Other", "type server_ip 127.0.0.1", "type server_port PORT",
                 "type userInput 1002", "type passwordInput 1002", "tap OK", "tap lblServerName[1]", "tap ConnectButButton", "wait 8000", "tap OK", "screen"]);

            Assert.Contains("REGISTER 1002 contact", run.Server);
            var main = After(run, "screen");
            Assert.Contains("#textUserName \"1002\"", main);
            Assert.Contains("#TextTitle \"Radio 1003\"", main);
        }
    }
}
