using Xunit;

namespace AppTests
{
    /// <summary>The SOS app's sign-up, incoming events, push token, widget and tile, from its start.</summary>
    public class SosJobsTests
    {
        // A server profile for the stand-in as AppRun.SosLogin adds it, but from the sign-up screen (its user field takes the address
        // to sign up); the device is then on RegisterManual.
        static string[] SignUpServer(string user) =>
            [.. AppRun.SosLogin[..2], "tap registerManualServerName", .. AppRun.SosLogin[4..9], "type user " + user, .. AppRun.SosLogin[10..12]];

        static string After(string screens, string command) => screens.Substring(screens.LastIndexOf("> " + command));

        [Fact]
        public void EmailSignUpSendsItsRequestAndOpensTheActivation()
        {
            var run = AppRun.Start("GartaRoSOS.dll", [.. SignUpServer("a@b.com"), "tap registerManualEmailButton",
                "type inputEditTextField a@b..c", "type inputEditTextField a@b.com", "tap NextButton", "wait 4000"]);

            // The e-mail rules of RegisterPhoneMail hold NEXT for an address they refuse.
            Assert.Contains("Button #NextButton \"NEXT\" [disabled]", After(run.Screens, "type inputEditTextField a@b..c").Split("\n>")[0]);
            Assert.Contains("by EMAIL to a@b.com", run.Server);
            Assert.Contains("=== RegisterActivate", run.Screens);
            Assert.Contains("Email:a@b.com", After(run.Screens, "wait 4000"));
        }

        [Fact]
        public void PhoneSignUpSendsTheNumberAsAnSmsRequestAndChecksTheCode()
        {
            var run = AppRun.Start("GartaRoSOS.dll", [.. SignUpServer("491234567"), "tap registerManualPhoneButton",
                "type inputEditTextField 49 12a3-4567", "tap NextButton", "wait 4000",
                "type activateInputField 0000", "tap registerActivateActivateButton", "wait 5000"]);

            // Letters and separators are dropped and the number starts with '+'.
            Assert.Contains("by SMS to +491234567", run.Server);
            Assert.Contains("Phone Number:+491234567", After(run.Screens, "wait 4000"));
            // The password made from the server's code and a wrong activation code is refused.
            Assert.Contains("Incorrect Activation Code", After(run.Screens, "wait 5000"));
        }

        [Fact]
        public void AlarmFromTheServerShowsTheAlarmPushAndSoundsIt()
        {
            var run = AppRun.Start("GartaRoSOS.dll", [.. AppRun.SosLogin, "server alarm 1001", "wait 1500", "tap Ok", "tap BtnSettings",
                "tap PRE-ALARM EFFECTS", "tap Vibrate", "tap PRE-ALARM TIME INTERVAL", "tap 10 Seconds", "tap OK", "tap BtnShake", "wait 2500", "shake", "wait 3000"]);

            Assert.Contains("Notification: ALARM: Radio 1002", After(run.Screens, "screen"));
            // The alarm tone is the app's asset (Sounds/alarm.mp3); without it nothing plays.
            Assert.Contains("* sound:", After(run.Screens, "screen"));
            // Each play lasts the tone's length (about a second, 11 plays): while they go on, the alarm vibrates and flashes every 1.4 s.
            var playing = After(run.Screens, "wait 1500").Split("> tap BtnShake")[0];
            Assert.Contains("* sound:", playing);
            Assert.Contains("* torch on", playing);
            // The pre-alarm after it, all its effects off, does not repeat the alarm's flash in its countdown.
            Assert.Contains("Alarm will be triggered after 10 sec.", After(run.Screens, "shake"));
            Assert.DoesNotContain("* torch on", After(run.Screens, "wait 3000"));
        }

        [Fact]
        public void PoliceHoldAfterTwoAlarmsStopsEveryReplay()
        {
            // The second alarm comes in the first one's 30 s pause (its 11 plays last about 11 s) and is stopped after its own plays.
            var run = AppRun.Start("GartaRoSOS.dll", [.. AppRun.SosLogin, "server alarm 1001 1003", "wait 12000", "server alarm 1001 5", "wait 12000",
                "press BtnPolice", "wait 3000", "release BtnPolice", "wait 29000"]);

            Assert.Contains("Notification: ALARM: Operator", run.Screens);
            Assert.Contains("ALARM from 1001 eventType=key; key=i:4;t:ALARM_POLICE", run.Server);
            // The police alarm's answer stops the alarm: neither alarm's 30 s replay sounds again.
            Assert.DoesNotContain("* sound:", After(run.Screens, "release BtnPolice"));
        }

        /// <summary>After a server restart the app did not notice, the refused alarm waits for the register again and then goes out once.</summary>
        [Fact]
        public void AnAlarmAfterAServerRestartGoesOutOnceAfterTheRegister()
        {
            var run = AppRun.Start("GartaRoSOS.dll", [.. AppRun.SosLogin, "tap Ok", "server restart", "press BtnPolice", "wait 2600", "release BtnPolice", "wait 8000"]);

            var restarted = run.Server.Substring(run.Server.LastIndexOf("DispatchServer listening"));
            Assert.Matches("refused: not registered[\\s\\S]*REGISTER 1001 contact[\\s\\S]*ALARM from 1001 eventType=key; key=i:4;t:ALARM_POLICE", restarted);
            Assert.Single(System.Text.RegularExpressions.Regex.Matches(restarted, "ALARM_POLICE"));
            Assert.True(System.Text.RegularExpressions.Regex.Matches(restarted, "refused: not registered").Count < 3, restarted);
        }

        [Fact]
        public void TextMessageFromTheServerShowsANotification()
        {
            var run = AppRun.Start("GartaRoSOS.dll", [.. AppRun.SosLogin, "server msg 1001 hello from dispatch", "wait 1500"]);

            Assert.Contains("hello from dispatch", After(run.Screens, "screen"));
        }

        [Fact]
        public void CallAlertInTheBackgroundShowsANotification()
        {
            // Only the mobile app takes the screen for a call alert; the SOS app notifies while in the background.
            var run = AppRun.Start("GartaRoSOS.dll", [.. AppRun.SosLogin, "home", "server callalert 1001", "wait 1500"]);

            Assert.Contains("Notification: Request to Talk", After(run.Screens, "screen"));
        }

        [Fact]
        public void PushTokenReachesTheServer()
        {
            var root = System.IO.Directory.CreateTempSubdirectory("device-").FullName;
            var run = AppRun.StartIn(root, "GartaRoSOS.dll", AppRun.SosLogin);

            // The token the push service gave this device at the app's start.
            var token = System.IO.File.ReadAllText(System.IO.Path.Combine(root, "data", "firebase", "token"));
            Assert.Contains(token, run.Server);
        }

        [Fact]
        public void WidgetTapReachesTheAppAndTheTileShowsItsState()
        {
            var run = AppRun.Start("GartaRoSOS.dll", [.. AppRun.SosLogin, "widget", "widget imageViewManDownOn", "widget imageViewShake", "wait 2500", "shake", "wait 1500", "tile"]);

            // The tap goes through ControllButtons (man down toggled) and back as the widget's update.
            Assert.Contains("Widget: label_status_1 \"Man Down\"; taps: imageViewManDownOn", After(run.Screens, "widget imageViewManDownOn").Split("> tile")[0]);
            // The Shake button switches shake detection on: a shake sends the shake alarm.
            Assert.Contains("ALARM from 1001 alarmType=shake", run.Server);
            Assert.Contains("Tile: Active", After(run.Screens, "tile"));
        }
    }
}
