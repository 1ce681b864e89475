using System.IO;
using System.Linq;
using Xunit;

namespace AppTests
{
    /// <summary>The SOS app's safety jobs: the report photo, the man down, shake and no movement countdowns, the accessory's alarm button.</summary>
    public class SafetyJobsTests
    {
        static readonly string[] Fall =
            ["tap BtnManDown", "wait 2500", "accel 0 0 0", "wait 450", "accel 0 0 0", "wait 450", "accel 0 0 0", "wait 450", "accel 0 0 0", "wait 450"];

        [Fact]
        public void ReportPhotoIsUploadedToTheServer()
        {
            // A picture file as the camera gives it, wider than the default image size (HD) that the report shrinks it to: the PNG header names its size (2000x100).
            var photo = Path.Combine(Directory.CreateTempSubdirectory("photo-").FullName, "photo.png");
            File.WriteAllBytes(photo, [0x89, (byte)'P', (byte)'N', (byte)'G', 13, 10, 26, 10, 0, 0, 0, 13, (byte)'I', (byte)'H', (byte)'D', (byte)'R', 0, 0, 7, 208, 0, 0, 0, 100]);

            var run = AppRun.Start("GartaRoSOS.dll", [.. AppRun.SosLogin, "tap Ok", "tap BtnReport", "file " + photo, "wait 1000", "type editText1 Gas leak", "tap Send", "wait 2500"]);

            Assert.Contains("ImageView #photoView [image 2000x100]", run.Screens);
            // The report's text goes to the default target of the register reply (the system dispatcher).
            Assert.Matches("TEXT from 1001 to user:9:\\w+: Gas leak \\(to the console\\)", run.Server);
            Assert.Matches("DATASESSION from 1001 mode=upload; .*fileType=attachment;", run.Server);
            Assert.Matches("ATTACHMENT \\S+ from 1001", run.Server);
        }

        [Fact]
        public void FallCountdownEndsInTheManDownAlarm()
        {
            var run = AppRun.Start("GartaRoSOS.dll", [.. AppRun.SosLogin, "tap Ok", .. Fall, "wait 2000"]);

            Assert.Contains("taken a fall", run.Screens);
            Assert.Contains("ALARM from 1001 alarmType=mandown", run.Server);
            Assert.DoesNotContain("after -", run.Screens);
        }

        [Fact]
        public void CancelledCountdownSendsNoAlarm()
        {
            var run = AppRun.Start("GartaRoSOS.dll", [.. AppRun.SosLogin, "tap Ok", .. Fall, "tap Cancel", "wait 2000"]);

            Assert.Contains("taken a fall", run.Screens);
            Assert.DoesNotContain("taken a fall", run.Screens.Substring(run.Screens.LastIndexOf("> tap Cancel")));
            Assert.DoesNotContain("ALARM from 1001", run.Server);
        }

        [Fact]
        public void ShakeCountdownEndsInTheShakeAlarm()
        {
            var run = AppRun.Start("GartaRoSOS.dll", [.. AppRun.SosLogin, "tap Ok", "tap BtnShake", "wait 2500", "shake", "wait 1500"]);

            Assert.Contains("ALARM from 1001 alarmType=shake", run.Server);
        }

        [Fact]
        public void AccessoryAlarmButtonSendsTheAlarmOnceTheDialogIsClosed()
        {
            var run = AppRun.Start("GartaRoSOS.dll", [.. AppRun.SosLogin, "tap Ok", "ble APTT Voice", "tap BtnBluetooth", "tap enableButton", "wait 2500",
                "tap APTT Voice", "wait 2500", "blebutton APTT Voice 2", "blebutton APTT Voice 0", "wait 500", "server list", "tap OK",
                "blebutton APTT Voice 2", "blebutton APTT Voice 0", "wait 1500"]);

            // Inside the dialog the button is only named; closed, it sends the first registered service's alarm.
            int ok = run.Server.IndexOf("registered 1001 at");
            Assert.Contains("TextView #textClick \"ALARM BUTTON\"", run.Screens);
            Assert.DoesNotContain("ALARM from 1001", run.Server.Substring(0, ok));
            Assert.Matches("ALARM from 1001 eventType=key; key=i:2;t:ALARM_EMG", run.Server.Substring(ok));
        }

        [Fact]
        public void StillPhoneEndsInTheNoMovementAlarm()
        {
            // Picked up once (detection starts on a movement), then lying still for the 25 s the detector waits.
            var still = Enumerable.Range(0, 66).SelectMany(_ => new[] { "accel 0 0 9.81", "wait 400" });
            var run = AppRun.Start("GartaRoSOS.dll", [.. AppRun.SosLogin, "tap Ok", "tap BtnNoMovements", "wait 2500", "accel 0 0 15", "wait 450", .. still, "wait 1500"]);

            Assert.Contains("stopped moving", run.Screens);
            Assert.Contains("ALARM from 1001 alarmType=nomovement", run.Server);
        }
    }
}
