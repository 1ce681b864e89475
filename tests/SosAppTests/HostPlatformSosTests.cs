using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using Xunit;

namespace AppTests
{
    /// <summary>The SOS app's jobs that rest on the device's platform behaviour (stored settings, activity order).</summary>
    public class HostPlatformSosTests
    {
        static readonly string[] Login =
        {
            "wait 2000", "tap ManualButton", "tap registerManualRegisteredButton", "tap ServerName", "tap text_connectionMngTitle",
            "type nameProfile Local", "type name Local", "type server 127.0.0.1", "type port PORT", "type user 1001",
            "tap OK", "tap text_connectionMngName", "tap ConnectButButton", "wait 5000",
        };

        [Fact]
        public void LaterStartOnTheSameStorageConnectsWithoutTheSignUp()
        {
            var root = Directory.CreateTempSubdirectory("device-").FullName;
            var first = AppRun.StartIn(root, "GartaRoSOS.dll", Login);
            // The stored profile names the first run's server port: what the later start sends there is read here.
            using var server = AppRun.Listen(int.Parse(Regex.Match(first.Screens, "> type port (\\d+)").Groups[1].Value));

            var later = AppRun.StartIn(root, "GartaRoSOS.dll", "wait 4000");

            Assert.DoesNotContain("=== RegisterStart", later.Screens);
            Assert.Contains("=== MainActivity", later.Screens);
            Assert.StartsWith("REGISTER sip:", AppRun.Received(server));
        }

        [Fact]
        public void SignUpNextSendsItsRegister()
        {
            // The server list is opened while the sign-up screen finishes: the sign-up must not stop the service it then uses.
            var run = AppRun.Start("GartaRoSOS.dll",
                "wait 2000", "tap ManualButton", "tap registerManualServerName", "tap text_connectionMngTitle", "type nameProfile Local",
                "type name Local", "type server 127.0.0.1", "type port PORT", "type user 1001", "tap OK", "tap text_connectionMngName",
                "tap registerManualEmailButton", "type inputEditTextField user@example.com", "tap NextButton", "wait 3000");

            Assert.Matches("REGISTER user@example.com .*by EMAIL to user@example.com", run.Server);
            Assert.Contains("=== RegisterActivate", run.Screens);
        }
    }
}
