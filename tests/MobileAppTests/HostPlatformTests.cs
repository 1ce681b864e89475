using System.IO;
using System.Text.RegularExpressions;
using Xunit;

namespace AppTests
{
    /// <summary>The mobile app's jobs that rest on the device's platform behaviour (stored settings, lists, device events).</summary>
    public class HostPlatformTests
    {
        [Fact]
        public void RestartOnTheSameStorageConnectsByItself()
        {
            var root = Directory.CreateTempSubdirectory("device-").FullName;
            var first = AppRun.StartIn(root, "GartaRo.dll", AppRun.MobileLogin(wait: 5000));
            // The stored profile names the first run's server port: the restart's server is started there, and
            // sends a text once the app has registered.
            var port = int.Parse(Regex.Match(first.Screens, "> type server_port (\\d+)").Groups[1].Value);
            var restart = AppRun.StartIn(root, port, "GartaRo.dll", "wait 4000", "wait 4000", "server msg 1001 hello again", "wait 4000");

            Assert.DoesNotContain("=== LoginActivity", restart.Screens);
            Assert.Contains("=== AppActivity", restart.Screens);
            Assert.Contains("REGISTER 1001 contact", restart.Server);
            // The accepted register ends the wait for the connection as after a login: the contact list is fetched
            // in the data session, and the server's text is shown.
            Assert.Contains("fileType=registration", restart.Server);
            Assert.Contains("TEXT sent to 1001", restart.Server);
            Assert.Matches("\\* Notification: Messages: .*hello again", restart.Screens);
        }

        [Fact]
        public void ShowConnectionParametersPutsTheAddressInTheServiceNotification()
        {
            var run = AppRun.Start("GartaRo.dll", [.. AppRun.MobileLogin(wait: 5000), "tap btn_settings", "tap NOTIFICATIONS",
                "tap APP SYSTEM PUSH", "tap checkItem[0]", "wait 500", "tap checkItem[0]", "wait 500"]);

            var on = run.Screens.Substring(run.Screens.IndexOf("> tap checkItem[0]"));
            Assert.Matches("\\* Notification: [^\\n]*\\| 1001@127\\.0\\.0\\.1:\\d+\\)", on.Substring(0, on.IndexOf("> wait 500")));
            var off = run.Screens.Substring(run.Screens.LastIndexOf("> tap checkItem[0]"));
            Assert.Matches("\\* Notification: [^\\n|]*\\)", off);
        }

        [Fact]
        public void LongPressDeletesAServerProfile()
        {
            var run = AppRun.Start("GartaRo.dll", [.. AppRun.MobileProfile(port: "5060"), "longtap lblServerName", "tap OK"]);

            Assert.Contains("[dialog] \"Delete \"Local\"\"", run.Screens);
            var after = run.Screens.Substring(run.Screens.LastIndexOf("> tap OK"));
            Assert.DoesNotContain("#lblServerName \"Local\"", after);
            Assert.Contains("#lblServerHeaderName \"Preloaded servers profile\"", after);
        }

        [Fact]
        public void HoldingTheHardwareKeyOnASelectedProfileAsksToDeleteIt()
        {
            var held = AppRun.Start("GartaRo.dll", [.. AppRun.MobileProfile(port: "5060"), "key DpadUp up", "key DpadDownLeft down", "wait 600", "key DpadDownLeft down"]);
            Assert.Contains("[dialog] \"Delete \"Local\"\"", held.Screens);
        }

        [Fact]
        public void SosKeyPressAndReleaseSendTheAlarm()
        {
            var run = AppRun.Start("GartaRo.dll", [.. AppRun.MobileLogin(wait: 5000), "key sos down", "key sos up", "wait 1500"]);

            Assert.Contains("ALARM from 1001 alarmType=alarm", run.Server);
        }

        [Fact]
        public void AMessageWhileAtHomeIsNotifiedAndItsNotificationOpensTheChat()
        {
            // In front, a message shows the top banner, and a tap on it puts it away.
            var run = AppRun.Start("GartaRo.dll", [.. AppRun.MobileLogin(wait: 5000), "wait 2000", "server msg 1002 1001 hi", "wait 1000", "press snackbar_text", "release snackbar_text",
                "home", "server msg 1002 1001 subject=Hi hello from a radio", "wait 2000", "notification 9", "notification",
                "server msg 1003 1001 hello from three", "wait 1000", "notification"]);

            var inFront = run.Screens.Substring(0, run.Screens.IndexOf("> release snackbar_text"));
            Assert.Contains("TextView #snackbar_text \"You have a new message\\n", inFront.Substring(inFront.LastIndexOf("> wait 1000")));
            Assert.DoesNotContain("#snackbar_text", run.Screens.Substring(run.Screens.IndexOf("> release snackbar_text")).Split("> home")[0]);
            Assert.Matches("> home\\r?\\n=== \\(home screen\\)", run.Screens);
            Assert.Contains("* Notification: Messages: ", run.Screens);
            Assert.Contains("! no notification 9", run.Screens);
            var opened = run.Screens.Split("> notification");
            Assert.Contains("=== AppActivity", opened[2]);
            Assert.Contains("#text_message_body \"hello from a radio\"", opened[2]);
            // Another chat's notification, tapped while this chat is open, shows that chat.
            Assert.Contains("#text_navigation \"Radio 1003 (#1003)\"", opened[3]);
            Assert.Contains("#text_message_body \"hello from three\"", opened[3]);
            Assert.DoesNotContain("hello from a radio\"", opened[3]);
        }

        [Fact]
        public void TheAssistGestureBringsTheAppBackFromHome()
        {
            var run = AppRun.Start("GartaRo.dll", [.. AppRun.MobileLogin(wait: 5000), "home", "assist"]);

            Assert.Matches("> assist\\r?\\n=== AppActivity", run.Screens);
        }

        [Fact]
        public void BootStartsTheAppOnlyAfterALogin()
        {
            var fresh = AppRun.Start("GartaRo.dll", "wait 2000", "home", "broadcast android.intent.action.BOOT_COMPLETED", "wait 500");
            Assert.Matches("> wait 500\\r?\\n=== \\(home screen\\)", fresh.Screens);

            var run = AppRun.Start("GartaRo.dll", [.. AppRun.MobileLogin(wait: 5000), "home", "broadcast android.intent.action.BOOT_COMPLETED", "wait 500"]);
            Assert.Matches("> broadcast android.intent.action.BOOT_COMPLETED\\r?\\n=== LoadingActivity", run.Screens);
        }

        [Fact]
        public void MapShowsTheOwnPositionAfterAFix()
        {
            var run = AppRun.Start("GartaRo.dll", [.. AppRun.MobileLogin(wait: 5000), "tap Maps", "location 48.1 11.5"]);

            Assert.Contains("* map: own position lat/lng: (48.1,11.5)", run.Screens);
        }

        [Fact]
        public void PowerSavingChosenWithLocationOffAsksToTurnLocationOn()
        {
            // No thanks keeps High accuracy and a second try (a tap on the row's radio button itself) asks again; OK carries out Power saving, and a restart keeps it.
            var root = Directory.CreateTempSubdirectory("device-").FullName;
            var run = AppRun.StartIn(root, "GartaRo.dll", [.. AppRun.MobileLogin(), "gps off", "tap btn_settings", "tap POWER SAVING", "tap POSITION ACCURACY",
                "tap elementText[2]", "tap No thanks", "tap radioItem[1]", "tap OK"]);
            var restart = AppRun.StartIn(root, "GartaRo.dll", "wait 3000", "tap OK", "tap btn_settings", "tap POWER SAVING", "tap POSITION ACCURACY");

            var tries = run.Screens.Split(["> tap elementText[2]", "> tap radioItem[1]"], System.StringSplitOptions.None);
            Assert.Contains("[dialog] \"Turn on device location\"", tries[1]);
            Assert.Matches("\"High accuracy\"[^\\[]*\\[checked\\]", tries[1].Substring(tries[1].IndexOf("> tap No thanks")));
            Assert.Contains("[dialog] \"Turn on device location\"", tries[2]);
            Assert.Matches("\"Power saving\"[^\\[]*\\[checked\\]", tries[2].Substring(tries[2].IndexOf("> tap OK")));
            Assert.Contains("fused location updates, priority 102 every", tries[2]);
            Assert.Matches("\"Power saving\"[^\\[]*\\[checked\\]", restart.Screens.Substring(restart.Screens.LastIndexOf("> tap POSITION ACCURACY")));
        }

        [Fact]
        public void ANewerVersionInTheStoreIsOfferedUpdateOpensTheStoreAndSkipHoldsItBack()
        {
            // Google Play publishes version code 2; the app asks the store as it starts again.
            var root = Directory.CreateTempSubdirectory("device-").FullName;
            AppRun.StartIn(root, "GartaRo.dll", "store 2");
            var run = AppRun.StartIn(root, "GartaRo.dll", [.. AppRun.MobileLogin(), "tap Update", "home", "assist", "tap Skip", "home", "assist"]);

            var updated = run.Screens.Substring(run.Screens.IndexOf("> tap Update"));
            Assert.Contains("StartActivity: Intent { act=android.intent.action.VIEW dat=market://details?id=", updated);
            var offeredAgain = updated.Substring(updated.IndexOf("> assist"));
            Assert.Contains("[dialog] \"Update Available\"", offeredAgain.Substring(0, offeredAgain.IndexOf("> tap Skip")));
            Assert.DoesNotContain("[dialog] \"Update Available\"", offeredAgain.Substring(offeredAgain.LastIndexOf("> assist")));
        }

        [Fact]
        public void AProfileSavedAfterAMissingAddressIsFixedKeepsItsPassword()
        {
            // The README's login as 1002, with the address typed only after OK has asked for it.
            var login = AppRun.MobileLogin("1002", "1002");
            var run = AppRun.Start("GartaRo.dll", [.. login[..5], .. login[6..10], "tap OK", login[5], .. login[9..]]);

            Assert.Contains("Please enter a Server Address!", run.Screens);
            Assert.Contains("MESSAGE extention=register from 1002", run.Server);
        }

        [Fact]
        public void ASmallDisplayModelOpensTheSmallLoadingScreen()
        {
            Assert.Contains("=== LoadingActivityL", AppRun.StartOn("e120", "GartaRo.dll", "wait 1000").Screens);
            Assert.DoesNotContain("=== LoadingActivityL", AppRun.StartOn("Pixel 7", "GartaRo.dll", "wait 1000").Screens);
        }
    }
}
