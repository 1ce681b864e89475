using Xunit;

namespace AppTests
{
    /// <summary>Recent Calls while a call is still open.</summary>
    public class RecentCallsTests
    {
        /// <summary>A call alert that comes during the home group's call, deleted in Recent Calls (its details' delete all) before
        /// the group's talk ends: the group call's row still gets its duration when the call closes.</summary>
        [Fact]
        public void DeletingALaterRowKeepsTheOpenCallsRow()
        {
            var run = AppRun.Start("GartaRo.dll",
                [.. AppRun.MobileLogin(), "tap TALK GROUPS", "tap CheckHomeItem[0]", "wait 3000", "server groupcall 1", "wait 2000", "server callalert 1001", "wait 2000",
                 "tap Recent Calls", "wait 500", "tap typeText[0]", "tap info[0]", "tap btn_navigate_dial", "tap OK", "wait 500", "server bye", "wait 12000",
                 "tap typeText[0]", "tap info[0]"]);

            var details = run.Screens.Substring(run.Screens.LastIndexOf("> tap info[0]"));
            Assert.Contains("#typeText \"Operator\"", details);
            Assert.Contains("#textmessage \"Duration: ", details);
        }
    }
}
