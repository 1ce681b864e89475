using Xunit;

namespace AppTests
{
    /// <summary>The SOS app, started the README's way and driven by typed commands.</summary>
    public class SosAppTests
    {
        static readonly string[] Login =
        {
            "wait 2000", "tap ManualButton", "tap registerManualRegisteredButton", "tap ServerName", "tap text_connectionMngTitle",
            "type nameProfile Local", "type name Local", "type server 127.0.0.1", "type port PORT", "type user 1001",
            "tap OK", "tap text_connectionMngName", "tap ConnectButButton", "wait 8000",
        };

        [Fact]
        public void StartOpensTheSignUp()
        {
            var run = AppRun.Start("GartaRoSOS.dll", "wait 1000");

            Assert.Contains("=== RegisterStart", run.Screens);
        }

        [Fact]
        public void LoginReachesTheMainScreenAndEmergencyAlarmReachesTheServer()
        {
            var run = AppRun.Start("GartaRoSOS.dll", [.. Login, "press BtnEmergency", "wait 3000", "release BtnEmergency", "wait 1000"]);

            Assert.Contains("MESSAGE extention=register from 1001", run.Server);
            Assert.Contains("=== MainActivity", run.Screens);
            Assert.Matches("ALARM from 1001 .*t:ALARM_EMG", run.Server);
        }
    }
}
