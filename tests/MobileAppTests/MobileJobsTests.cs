using Xunit;

namespace AppTests
{
    /// <summary>The mobile app's jobs after login, each through the app as a person drives it.</summary>
    public class MobileJobsTests : IClassFixture<MobileJobsTests.LoggedIn>
    {
        /// <summary>One session: log in, a location fix and the server's location request, two texts from the dispatcher, the chat list.</summary>
        public class LoggedIn
        {
            public readonly AppRun Run = AppRun.Start("GartaRo.dll",
            [
                .. AppRun.MobileLogin(), "location 55.75 37.61", "server locreq 1001", "wait 3000",
                "server msg 1001 first note", "server msg 1001 second note", "wait 1000", "tap Messages", "wait 500",
            ]);
        }

        readonly AppRun _run;

        public MobileJobsTests(LoggedIn loggedIn) => _run = loggedIn.Run;

        [Fact]
        public void LocationFixAfterLoginReachesTheServer()
        {
            // Before any fix the register message says so; the fix then answers the server's request.
            Assert.Contains("nmea=$ERROR,0x0F,No Data", _run.Server);
            Assert.Matches(@"LOCATION from 1001 reason=immediate; nmea=\$TRBOGPS,[^\n]*55\.750000,37\.610000", _run.Server);
        }

        [Fact]
        public void ContactListDownloadStartsAfterLogin()
        {
            Assert.Contains("DATASESSION from 1001 mode=download; fileType=registration", _run.Server);
        }

        [Fact]
        public void ServiceNotificationShowsTheMobileAppsName()
        {
            Assert.Matches(@"\* Notification: \S+ Mobile: ", _run.Screens);
            Assert.DoesNotContain(".SOS: ", _run.Screens);
        }

        [Fact]
        public void ChatListShowsTheChatsLastMessage()
        {
            var chats = _run.Screens.Substring(_run.Screens.LastIndexOf("> tap Messages"));
            Assert.Contains("#tvName \"Operator\"", chats);
            Assert.Contains("#tvMessage \"second note\"", chats);
        }
    }

    /// <summary>Calls that the server places to the mobile app.</summary>
    public class MobileIncomingCallTests
    {
        /// <summary>With the home group's call open beside it, the call's recordings (the far end's 4 s, then the user's talk) hold
        /// only its own audio: their playback from the call's details ends within its time, not twice that.</summary>
        [Fact]
        public void AnsweredIncomingPrivateCallIsRecordedAsAPrivateCall()
        {
            var run = AppRun.Start("GartaRo.dll",
                [.. AppRun.MobileLogin(), "tap TALK GROUPS", "tap CheckHomeItem[0]", "wait 3000", "server call 1001", "wait 4000", "press PttButton", "wait 800", "release PttButton", "wait 500",
                 "server bye", "wait 1000", "tap Recent Calls", "wait 500", "tap typeText[0]", "tap info[0]", "tap recordview_layout[0]", "wait 7000"]);

            Assert.Contains("INVITE from 1001 to group:1:Talk Group 1", run.Server);
            Assert.Contains("PTT from 1001 pttState=ON", run.Server);
            var recent = run.Screens.Substring(run.Screens.LastIndexOf("> tap Recent Calls"));
            Assert.Contains("#typeText \"Operator\"", recent);
            Assert.Contains("#textmessage \"Private call\"", recent);
            Assert.DoesNotContain("No answered Private Call", run.Screens);
            Assert.Contains("#play [image pause]", run.Screens.Substring(run.Screens.LastIndexOf("> tap recordview_layout[0]")).Split("> wait")[0]);
            Assert.Contains("#play [image play]", run.Screens.Substring(run.Screens.LastIndexOf("> wait 7000")));
        }

        /// <summary>An answered incoming duplex call that the far end ends, then a duplex call from its window that the app hangs up:
        /// each has its row in Recent Calls with its duration.</summary>
        [Fact]
        public void AnsweredIncomingDuplexCallIsListedInRecentCalls()
        {
            var run = AppRun.Start("GartaRo.dll",
                [.. AppRun.MobileLogin(), "wait 2000", "server call 1001 duplex", "wait 3000", "press button_image_left", "release button_image_left", "wait 1500",
                 "server bye", "wait 1000", "press PttButton", "release PttButton", "wait 2500", "press PttButton", "release PttButton", "wait 1000",
                 "tap Recent Calls", "wait 500", "tap typeText[0]", "tap info[0]"]);

            Assert.Contains("#label_name \"Operator\"", run.Screens.Substring(run.Screens.IndexOf("> wait 3000")).Split("> press")[0]);
            var recent = run.Screens.Substring(run.Screens.LastIndexOf("> tap Recent Calls"));
            Assert.Contains("#typeText \"Operator\"", recent);
            Assert.Contains("#textmessage \"Private duplex call\"", recent);
            Assert.Contains("BYE from 1001 call 2", run.Server);
            Assert.Equal(2, System.Text.RegularExpressions.Regex.Matches(run.Screens.Substring(run.Screens.LastIndexOf("> tap info[0]")), "#textmessage \"Duration: ").Count);
        }
    }

    /// <summary>A login's registration: one REGISTER, kept by its refresh.</summary>
    public class RegisterRefreshTests
    {
        [Fact]
        public void LoginWithAPasswordRegistersOnce()
        {
            var run = AppRun.Start("GartaRo.dll", [.. AppRun.MobileLogin("1002", "1002"), "wait 8000"]);

            Assert.Contains("=== AppActivity", run.Screens);
            Assert.Single(System.Text.RegularExpressions.Regex.Matches(run.Server, "REGISTER 1002 contact"));
            Assert.DoesNotContain("UNREGISTER 1002", run.Server);
        }
    }
}
