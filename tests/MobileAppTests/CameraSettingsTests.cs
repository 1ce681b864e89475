using Xunit;

namespace AppTests
{
    /// <summary>The mobile app's camera in a chat, the Appearance settings and the queue bar, from the app's start.</summary>
    public class CameraSettingsTests
    {
        static readonly string[] Login =
        [
            "wait 2000", "tap ServerName_", "tap lblServerHeaderName[0]", "type input_profile_name Local", "type server_name Local",
            "type server_ip 127.0.0.1", "type server_port PORT", "type userInput 1001", "type passwordInput 1001", "tap OK",
            "tap lblServerName", "tap ConnectButButton", "wait 6000", "tap OK",
        ];

        static string LastScreen(AppRun run) => run.Screens.Substring(run.Screens.LastIndexOf("\n=== "));

        [Fact]
        public void AppearanceListsTheLanguageRowAndTheRowsPastIt()
        {
            var run = AppRun.Start("GartaRo.dll", [.. Login, "tap btn_settings", "tap APPEARANCE", "wait 500"]);

            var settings = LastScreen(run);
            Assert.Contains("\"THEME\"", settings);
            Assert.Contains("\"Language\"", settings);
            Assert.Contains("\"Pin home and active channels\"", settings);
        }

        [Fact]
        public void QueueLabelIsHiddenWithItsBar()
        {
            var run = AppRun.Start("GartaRo.dll", Login);

            Assert.Contains("=== AppActivity", run.Screens);
            Assert.DoesNotContain("Queue #", run.Screens);
        }
    }
}
