using Xunit;

namespace AppTests
{
    /// <summary>The SOS app's PTT button and the file events of its uploads, from the app's start.</summary>
    public class SosPttTests
    {
        /// <summary>
        /// A short tap on the PTT button (the key in the "ptt" role) calls no one; a hold calls the register
        /// reply's default target, the system dispatcher; the release sends the talk's end and the session is
        /// hung up after the hang time.
        /// </summary>
        [Fact]
        public void PttHoldTalksToTheDefaultTargetAndEndsAfterTheRelease()
        {
            var run = AppRun.Start("GartaRoSOS.dll", [.. AppRun.SosLogin, "tap Ok", "press BtnLWCloseText", "wait 200", "release BtnLWCloseText", "wait 500",
                "press BtnLWCloseText", "wait 1500", "release BtnLWCloseText", "wait 11000"]);

            Assert.Contains("INVITE from 1001 to user:9:system call 1", run.Server);
            Assert.Single(System.Text.RegularExpressions.Regex.Matches(run.Server, "INVITE from 1001 to user"));
            Assert.Contains("PTT from 1001 pttState=OFF", run.Server);
            Assert.Contains("BYE from 1001 call 1", run.Server);
        }

        /// <summary>After a server restart the app did not notice, the talk's messages inside the call it opens are the call's, not refused.</summary>
        [Fact]
        public void PttHoldAfterAServerRestartTalks()
        {
            var run = AppRun.Start("GartaRoSOS.dll", [.. AppRun.SosLogin, "tap Ok", "server restart", "press BtnLWCloseText", "wait 2500", "release BtnLWCloseText", "wait 1500"]);

            var restarted = run.Server.Substring(run.Server.LastIndexOf("DispatchServer listening"));
            Assert.Contains("INVITE from 1001 to user:9:system call 1", restarted);
            Assert.Contains("PTT from 1001 pttState=OFF", restarted);
        }
    }
}
