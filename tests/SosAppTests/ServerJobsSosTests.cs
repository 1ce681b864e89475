using Xunit;

namespace AppTests
{
    /// <summary>What the SOS app's jobs ask of the dispatch server stand-in, as a person does them.</summary>
    public class ServerJobsSosTests
    {
        static readonly string[] Login =
        {
            "wait 2000", "tap ManualButton", "tap registerManualRegisteredButton", "tap ServerName", "tap text_connectionMngTitle",
            "type nameProfile Local", "type name Local", "type server 127.0.0.1", "type port PORT", "type user 1001",
            "tap OK", "tap text_connectionMngName", "tap ConnectButButton", "wait 6000",
        };

        [Fact]
        public void TheGrantedButtonsAndSafetyServicesShowAndEachKeyReachesTheServer()
        {
            var run = AppRun.Start("GartaRoSOS.dll", [.. Login, "screen", "press BtnFire", "wait 3000", "release BtnFire", "wait 5000",
                "press BtnPolice", "wait 3000", "release BtnPolice", "wait 5000", "press BtnFirstAid", "wait 3000", "release BtnFirstAid", "wait 1000"]);

            var main = run.Screens.Substring(run.Screens.IndexOf("=== MainActivity"));
            Assert.Contains("#FireLabel \"Fire\\n\"", main);
            Assert.Contains("#PoliceLabel \"Police\\n\"", main);
            Assert.Contains("#TextMandown \"Mandown\"", main);
            Assert.Contains("#TextShake \"Shake\"", main);
            Assert.Contains("#TextNoMovements \"No Movement\"", main);
            Assert.Contains("#CheckInTimerLabel \"Lone worker\"", main);
            Assert.Contains("ALARM from 1001 eventType=key; key=i:3;t:ALARM_FIRE", run.Server);
            Assert.Contains("ALARM from 1001 eventType=key; key=i:4;t:ALARM_POLICE", run.Server);
            Assert.Contains("ALARM from 1001 eventType=key; key=i:1;t:ALARM_AID", run.Server);
        }
    
        /// <summary>An incident report's text and photo go to the default target that the register reply names (the system dispatcher).</summary>
        [Fact]
        public void AReportGoesToTheDefaultTarget()
        {
            var photo = System.IO.Path.Combine(System.IO.Directory.CreateTempSubdirectory("photo-").FullName, "photo.png");
            System.IO.File.WriteAllBytes(photo, [0x89, (byte)'P', (byte)'N', (byte)'G', 13, 10, 26, 10, 0, 0, 0, 13, (byte)'I', (byte)'H', (byte)'D', (byte)'R', 0, 0, 2, 128, 0, 0, 1, 224]);

            var run = AppRun.Start("GartaRoSOS.dll", [.. AppRun.SosLogin, "tap Ok", "tap BtnReport", "file " + photo, "wait 1000", "type editText1 Gas leak", "tap Send", "wait 2500"]);

            Assert.Matches("TEXT from 1001 to user:9:\\w+: Gas leak \\(to the console\\)", run.Server);
            Assert.Matches("ATTACHMENT \\S+ from 1001 \\(24 bytes\\)", run.Server);
        }

        [Fact]
        public void ASignUpGetsTheActivationScreenAndAWrongCodeIsRefused()
        {
            var run = AppRun.Start("GartaRoSOS.dll",
                "wait 2000", "tap ManualButton", "tap registerManualServerName", "tap text_connectionMngTitle", "type nameProfile Local",
                "type name Local", "type server 127.0.0.1", "type port PORT", "type user 1001", "tap OK", "tap text_connectionMngName",
                "tap registerManualEmailButton", "type inputEditTextField someone@example.com", "tap NextButton", "wait 4000",
                "type activateInputField 0000", "tap registerActivateActivateButton", "wait 5000");

            // The mail address is the SIP id: its '@' travels escaped and is the server's user again.
            Assert.Contains("REGISTER someone@example.com contact sip:someone%40example.com@", run.Server);
            Assert.Contains("sign-up by EMAIL to someone@example.com: activation code", run.Server);
            Assert.Contains("=== RegisterActivate", run.Screens);
            Assert.Contains("REGISTER someone@example.com refused: wrong password", run.Server);
            Assert.Contains("\"401 - Incorrect Activation Code\"", run.Screens);
        }
    }
}
