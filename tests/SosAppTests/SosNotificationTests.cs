using Xunit;

namespace AppTests
{
    /// <summary>The SOS app's notices after the user leaves.</summary>
    public class SosNotificationTests
    {
        /// <summary>A call alert's notice, shown while the app was in the background, is gone once the user quits to the login.</summary>
        [Fact]
        public void QuitClearsTheCallAlertNotice()
        {
            var run = AppRun.Start("GartaRoSOS.dll", [.. AppRun.SosLogin, "tap Ok", "home", "wait 1000", "server callalert 1001", "wait 2000",
                "notification", "wait 2000", "tap BtnExit", "tap Ok", "wait 3000", "notification 9"]);

            Assert.Contains("Notification: Request to Talk", run.Screens);
            Assert.Contains("! no notification 9 (1 shown)", run.Screens.Substring(run.Screens.LastIndexOf("> notification 9")));
        }
    }
}
