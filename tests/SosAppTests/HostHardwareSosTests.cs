using Xunit;

namespace AppTests
{
    /// <summary>The SOS app's jobs that rest on the device's hardware: the camera's QR scan, the location switch.</summary>
    public class HostHardwareSosTests
    {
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
        public void LocationSwitchedOffIsAskedForAndOnSendsTheFix()
        {
            var run = AppRun.Start("GartaRoSOS.dll", [.. AppRun.SosLogin, "tap Ok", "gps off", "location 47.37 8.54", "tap BtnLocation", "wait 1000",
                "gps on", "location 47.38 8.55", "tap BtnLocation", "wait 1500"]);

            Assert.Contains("Location Services Off", run.Screens.Substring(run.Screens.IndexOf("> gps off")).Split("> gps on")[0]);
            Assert.DoesNotContain("47.370000", run.Server);
            Assert.Contains("47.380000,8.550000", run.Server);
        }
    }
}
