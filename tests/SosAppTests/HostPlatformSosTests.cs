using System.IO;
using System.Text.RegularExpressions;
using Xunit;

namespace AppTests
{
    /// <summary>The SOS app's jobs that rest on the device's platform behaviour (stored settings, activity order).</summary>
    public class HostPlatformSosTests
    {
        [Fact]
        public void LaterStartOnTheSameStorageConnectsWithoutTheSignUp()
        {
            var root = Directory.CreateTempSubdirectory("device-").FullName;
            var first = AppRun.StartIn(root, "GartaRoSOS.dll", AppRun.SosLogin);
            // The stored profile names the first run's server port: what the later start sends there is read here.
            using var server = AppRun.Listen(int.Parse(Regex.Match(first.Screens, "> type port (\\d+)").Groups[1].Value));

            var later = AppRun.StartIn(root, "GartaRoSOS.dll", "wait 6000");

            Assert.DoesNotContain("=== RegisterStart", later.Screens);
            Assert.Contains("=== MainActivity", later.Screens);
            Assert.StartsWith("REGISTER sip:", AppRun.Received(server));
        }
    }
}
