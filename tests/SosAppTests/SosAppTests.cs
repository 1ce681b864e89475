using Xunit;

namespace AppTests
{
    /// <summary>The SOS app, started the README's way and driven by typed commands.</summary>
    public class SosAppTests
    {
        [Fact]
        public void LoginReachesTheMainScreenAndEmergencyAlarmReachesTheServer()
        {
            var run = AppRun.Start("GartaRoSOS.dll", [.. AppRun.SosLogin, "press BtnEmergency", "wait 3000", "release BtnEmergency", "wait 1000"]);

            Assert.Contains("MESSAGE extention=register from 1001", run.Server);
            var main = run.Screens.Substring(run.Screens.IndexOf("=== MainActivity"));
            Assert.Contains("#FireLabel \"Fire\\n\"", main);
            Assert.Contains("#TextMandown \"Mandown\"", main);
            Assert.Matches("ALARM from 1001 .*t:ALARM_EMG", run.Server);
        }
    }
}
