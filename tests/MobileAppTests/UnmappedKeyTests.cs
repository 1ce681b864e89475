using Xunit;

namespace AppTests
{
    /// <summary>A hardware key that no button mapping names talks in the home group while held.</summary>
    public class UnmappedKeyTests
    {
        /// <summary>Its release ends the talk that its press started.</summary>
        [Fact]
        public void UnmappedKeyReleaseEndsTheTalk()
        {
            var run = AppRun.Start("GartaRo.dll", [.. AppRun.MobileLogin(), "tap TALK GROUPS", "tap CheckHomeItem[0]", "wait 3000",
                "key 132 down", "wait 2500", "key 132 up", "wait 1500"]);

            Assert.Matches("(?s)PTT from 1001 pttState=ON.*PTT from 1001 pttState=OFF", run.Server);
        }
    }
}
