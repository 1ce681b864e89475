using Xunit;

namespace AppTests
{
    /// <summary>The mobile app, started the README's way and driven by typed commands.</summary>
    public class MobileAppTests
    {
        /// <summary>Login shows the server's lists; the menu's Disconnect unregisters and goes back to the login screen.</summary>
        [Fact]
        public void LoginShowsTheServersRadiosGroupsAndDispatchers()
        {
            var run = AppRun.Start("GartaRo.dll",
                [.. AppRun.MobileLogin(), "tap TALK GROUPS", "wait 1000", "tap DISPATCHERS", "wait 1000", "tap menu_btn", "tap Disconnect", "wait 1500"]);

            Assert.Contains("REGISTER 1001", run.Server);
            Assert.Contains("MESSAGE extention=register from 1001", run.Server);
            var main = run.Screens.Substring(run.Screens.IndexOf("=== AppActivity"));
            Assert.Contains("\"Radio 1003\"", main);
            Assert.Contains("\"Talk Group 2\"", main);
            Assert.Contains("\"Operator\"", main);
            Assert.Contains("UNREGISTER 1001", run.Server);
            Assert.StartsWith("=== LoginActivity", run.Screens.Substring(run.Screens.LastIndexOf("\n=== ") + 1));
        }

        [Fact]
        public void DisabledUserIsToldSoAtLogin()
        {
            var run = AppRun.Start("GartaRo.dll", AppRun.MobileLogin("1003", "1003", closeWarning: false));

            Assert.Contains("REGISTER 1003 refused: disabled", run.Server);
            Assert.Contains("* Dialog: Local | User Disabled", run.Screens);
        }

        [Fact]
        public void MissingOrUnansweringServerGivesTheAppsOwnMessage()
        {
            var empty = AppRun.Start("GartaRo.dll", AppRun.MobileProfile("", "5060"));
            Assert.Contains("Please enter a Server Address!", empty.Screens);

            var silent = AppRun.Start("GartaRo.dll", [.. AppRun.MobileProfile(port: "5999"), "tap lblServerName", "tap ConnectButButton", "wait 30000"]);
            Assert.Contains("Unable to connect to the server.", silent.Screens);
            Assert.DoesNotContain("=== AppActivity", silent.Screens);
        }
    }
}
