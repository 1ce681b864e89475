using Xunit;

namespace AppTests
{
    /// <summary>The mobile app's indoor jobs after login with the server's indoor grant: beacons ranged and NFC tags read.</summary>
    public class IndoorJobsTests : IClassFixture<IndoorJobsTests.LoggedIn>
    {
        const string Filter = "f7826da6-4fa2-4e98-8024-bc5b71e0893e";
        const string Other = "11111111-2222-3333-4444-555555555555";

        /// <summary>One session: log in, switch Bluetooth on from the Beacons screen's hint, a beacon of the filter's UUID and a nearer one of
        /// another UUID in range until the periodic indoor report, the server's location request, the Beacons screen, the NFC window, a tag with a beacon id
        /// and one without.</summary>
        public class LoggedIn
        {
            public readonly AppRun Run = AppRun.Start("GartaRo.dll",
            [
                .. AppRun.MobileLogin(), "tap menu_btn", "tap btn_beacon", "wait 300", "tap TextPermission", "wait 300", "beacon " + Filter + " 1 1 -60", "beacon " + Other + " 7 7 -50", "wait 12000",
                "server locreq 1001", "wait 1000",
                "tap menu_btn", "tap btn_beacon", "wait 500", "screen", "tap menu_btn", "tap btn_nfc", "wait 300",
                "nfc NSI#1:1", "wait 1000", "tap NFCOkBtn", "nfc hello", "wait 1000",
            ]);
        }

        readonly AppRun _run;

        public IndoorJobsTests(LoggedIn loggedIn) => _run = loggedIn.Run;

        [Fact]
        public void BeaconInRangeReachesTheServerAfterLogin()
        {
            Assert.Contains("#TextPermission \"Press to Enable Bluetooth\"", _run.Screens);
            Assert.DoesNotContain("* Dialog: Turn Bluetooth on", _run.Screens);
            Assert.Matches(@"LOCATION from 1001 reason=periodic; [^\n]*indoor=\$BEACON," + Filter + @",1,1,", _run.Server);
            // The nearer beacon of another UUID than the filter's is not reported.
            Assert.DoesNotContain(Other, _run.Server);
        }

        [Fact]
        public void LocationReportsCarryTheIndoorStateAndTheBeacon()
        {
            // The report at login, before Bluetooth is on, says why no beacon is known; the answer to the request carries it.
            Assert.Contains("LOCATION from 1001 reason=periodic; nmea=$ERROR,0x0F,No Data*57; indoor=$ERROR,0x02,Bluetooth Off", _run.Server);
            Assert.Matches(@"(?s)LOCATIONREQUEST sent to 1001.*LOCATION from 1001 reason=immediate; nmea=[^\n]*; indoor=\$BEACON," + Filter, _run.Server);
        }

        [Fact]
        public void BeaconsScreenShowsTheRangedBeaconByItsName()
        {
            var screen = _run.Screens.Substring(_run.Screens.LastIndexOf("> screen"));
            Assert.Contains("#CallDetail_fromName \"Entrance\"", screen);
            Assert.Contains("#CallDetail_desk_atributes \" -60\"", screen);
            Assert.DoesNotContain("\"    7\"", screen);
        }

        [Fact]
        public void NfcTagReachesTheServer()
        {
            var window = _run.Screens.Substring(_run.Screens.LastIndexOf("> tap btn_nfc"));
            Assert.Contains("#NFCInfoText \"Ready to Read\"", window);
            Assert.Matches(@"LOCATION from 1001 reason=immediate; [^\n]*indoor=\$BEACON,00000000-0000-0000-0000-000000000000,1,1,", _run.Server);
        }

        [Fact]
        public void NfcTagWithoutABeaconIdIsRefusedAndNotSent()
        {
            Assert.Contains("#NFCInfoText \"Error processing the NFC tag\"", _run.Screens.Substring(_run.Screens.LastIndexOf("> nfc hello")));
            Assert.Single(System.Text.RegularExpressions.Regex.Matches(_run.Server, "reason=immediate; indoor="));
        }
    }
}
