using Xunit;

namespace AppTests
{
    /// <summary>The SOS app's accessory PTT, profile check, check-in timer and settings.</summary>
    public class EnumJobsSosTests
    {
        /// <summary>The Bluetooth accessory's PTT: the press talks, the release ends the talk.</summary>
        [Fact]
        public void AccessoryPttReleaseEndsTheTalk()
        {
            var run = AppRun.Start("GartaRoSOS.dll", [.. AppRun.SosLogin, "ble APTT Voice", "tap BtnBluetooth", "tap enableButton", "wait 2500",
                "tap APTT Voice", "wait 2500", "tap OK", "blebutton APTT Voice 1", "wait 3500", "blebutton APTT Voice 0", "wait 2500"]);

            Assert.Contains("PTT from 1001 pttState=OFF", run.Server);
            Assert.Contains("#PTTLabel \"PTT\"", run.Screens.Substring(run.Screens.LastIndexOf("> wait 2500")));
        }

        /// <summary>A server profile without a phone number or e-mail is refused before connecting.</summary>
        [Fact]
        public void ProfileWithoutALoginIsRefusedBeforeConnecting()
        {
            var run = AppRun.Start("GartaRoSOS.dll", [.. AppRun.SosLogin[..9], "tap OK", "wait 500"]);

            Assert.Contains("\"Please enter your Phone Number or Email!\"", run.Screens);
            Assert.DoesNotContain("REGISTER", run.Server);
        }

        /// <summary>The check-in timer's GO reaches the server as the lone-worker start.</summary>
        [Fact]
        public void CheckInTimerStartReachesTheServerAsLoneWorkerEvent()
        {
            var run = AppRun.Start("GartaRoSOS.dll", [.. AppRun.SosLogin, "tap Ok", "tap BtnLWGoText", "wait 1500"]);

            Assert.Matches("EVENT from 1001 eventType=loneworker; .*interval=\\d+; action=start", run.Server);
        }

        /// <summary>
        /// Settings: the client info row shows the device's info, the pre-alarm time (a radio row) and the pre-alarm flash and log (check box rows)
        /// act (the outgoing one by a tap on its box), the shake pre-alarm then blinks the torch, the saved log holds the incoming text but no system info (off), and the
        /// log choice comes back after a restart (the safety rows need the server's grant, which the restart has not got).
        /// </summary>
        [Fact]
        public void SettingsRowsActAndAreKeptAfterARestart()
        {
            var root = System.IO.Directory.CreateTempSubdirectory("device-").FullName;
            var first = AppRun.StartIn(root, "GartaRoSOS.dll", [.. AppRun.SosLogin, "tap Ok", "tap BtnSettings", "tap CLIENT INFO", "tap OK", "tap Incoming messages",
                "tap checkBoxItem[2]", "tap PRE-ALARM EFFECTS", "tap Flash Blinking", "tap PRE-ALARM TIME INTERVAL", "tap 10 Seconds", "tap OK",
                "server msg 1001 logged text", "wait 1000", "tap BtnSettings", "tap SAVE LOG FILES TO A FOLDER", "tap OK",
                "tap BtnShake", "wait 2500", "shake", "wait 3000"]);

            var restart = AppRun.StartIn(root, "GartaRoSOS.dll", "wait 4000", "tap Ok", "tap BtnSettings", "wait 300");

            Assert.Contains("* Dialog: Client info | App version:", first.Screens);
            Assert.Contains("Alarm will be triggered after 10 sec.", first.Screens);
            Assert.Contains("* torch on", first.Screens.Substring(first.Screens.LastIndexOf("> shake")));
            var log = System.IO.File.ReadAllText(System.IO.Directory.GetFiles(System.IO.Path.Combine(root, "sdcard", "Download"))[0]);
            Assert.Contains("text=logged text", log);
            Assert.DoesNotContain("Server ip address", log);
            Assert.Matches("\"Incoming messages\"(\\n.*){2}\\n\\s*CheckBox #checkBoxItem \"\" \\[checked\\]", restart.Screens.Substring(restart.Screens.LastIndexOf("\n=== ")));
            Assert.Matches("\"Outgoing messages\"(\\n.*){2}\\n\\s*CheckBox #checkBoxItem \"\" \\[checked\\]", restart.Screens.Substring(restart.Screens.LastIndexOf("\n=== ")));
        }
    }
}
