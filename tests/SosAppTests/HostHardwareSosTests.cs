using Xunit;

namespace AppTests
{
    /// <summary>The SOS app's jobs that rest on the device's hardware: the camera's QR scan, the motion sensors, a Bluetooth accessory.</summary>
    public class HostHardwareSosTests
    {
        static readonly string[] LoggedIn =
        [
            "wait 2000", "tap ManualButton", "tap registerManualRegisteredButton", "tap ServerName", "tap text_connectionMngTitle",
            "type nameProfile Local", "type name Local", "type server 127.0.0.1", "type port PORT", "type user 1001", "tap OK",
            "tap text_connectionMngName", "tap ConnectButButton", "wait 4000", "tap Ok",
        ];

        [Fact]
        public void ScannedQrCodeAddsAServerProfileThatConnects()
        {
            var run = AppRun.Start("GartaRoSOS.dll",
                "wait 2000", "tap ManualButton", "tap registerManualRegisteredButton", "tap QRButton", "wait 300",
                "qr TRBOSOS\\nprofilename=Scanned\\nHQ 127.0.0.1:PORT login=1001 password=1001", "tap ConnectButButton", "wait 4000");

            Assert.Contains("TextView #ServerName \"Scanned\"", run.Screens);
            Assert.Contains("REGISTER 1001", run.Server);
        }

        [Fact]
        public void CodeThatIsNoServerProfileIsRefused()
        {
            var run = AppRun.Start("GartaRoSOS.dll", "wait 2000", "tap ManualButton", "tap registerManualRegisteredButton", "tap QRButton", "wait 300", "qr hello");

            Assert.Contains("Wrong QR", run.Screens);
            Assert.Contains("=== ActivityQR", run.Screens.Substring(run.Screens.LastIndexOf("> qr")));
        }
    
        [Fact]
        public void ShakingThePhoneAsksBeforeTheAlarm()
        {
            var run = AppRun.Start("GartaRoSOS.dll", [.. LoggedIn, "tap BtnShake", "wait 2500", "shake"]);

            Assert.Contains("you've shaken your device", run.Screens.Substring(run.Screens.LastIndexOf("> shake")));
        }

        [Fact]
        public void FallIsTakenForManDown()
        {
            var run = AppRun.Start("GartaRoSOS.dll", [.. LoggedIn, "tap BtnManDown", "wait 2500",
                "accel 0 0 0", "wait 450", "accel 0 0 0", "wait 450", "accel 0 0 0", "wait 450", "accel 0 0 0", "wait 450"]);

            Assert.Contains("taken a fall", run.Screens);
        }

        [Fact]
        public void BluetoothAccessoryConnectsAndItsAlarmButtonIsRecognised()
        {
            var run = AppRun.Start("GartaRoSOS.dll", [.. LoggedIn, "ble APTT Voice", "tap BtnBluetooth", "tap enableButton", "wait 2500",
                "tap APTT Voice", "wait 2500", "blebutton APTT Voice 2", "blebutton APTT Voice 0"]);

            Assert.Contains("\"APTT Voice (CONNECTED)\"", run.Screens);
            Assert.Contains("TextView #textClick \"ALARM BUTTON\"", run.Screens.Substring(run.Screens.LastIndexOf("> blebutton")));
        }
    
        [Fact]
        public void LocationSwitchedOffIsAskedForAndOnSendsTheFix()
        {
            var run = AppRun.Start("GartaRoSOS.dll", [.. LoggedIn, "gps off", "location 47.37 8.54", "tap BtnLocation", "wait 1000",
                "gps on", "location 47.38 8.55", "tap BtnLocation", "wait 1500"]);

            Assert.Contains("Location Services Off", run.Screens.Substring(run.Screens.IndexOf("> gps off")).Split("> gps on")[0]);
            Assert.DoesNotContain("47.370000", run.Server);
            Assert.Contains("47.380000,8.550000", run.Server);
        }
    }
}
