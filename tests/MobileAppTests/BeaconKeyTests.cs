using Xunit;

namespace AppTests
{
    /// <summary>Beacons of one UUID are told apart by their major and minor.</summary>
    public class BeaconKeyTests
    {
        /// <summary>Major 1 with minor 23 and major 12 with minor 3 both reach the server.</summary>
        [Fact]
        public void BeaconsWhoseMajorAndMinorJoinAlikeAreBothReported()
        {
            const string Filter = "f7826da6-4fa2-4e98-8024-bc5b71e0893e";
            var run = AppRun.Start("GartaRo.dll", [.. AppRun.MobileLogin(), "tap menu_btn", "tap btn_beacon", "wait 300", "tap TextPermission", "wait 300",
                "beacon " + Filter + " 1 23 -60", "beacon " + Filter + " 12 3 -65", "wait 12000"]);

            Assert.Contains("indoor=$BEACON," + Filter + ",1,23,", run.Server);
            Assert.Contains("indoor=$BEACON," + Filter + ",12,3,", run.Server);
        }
    }
}
