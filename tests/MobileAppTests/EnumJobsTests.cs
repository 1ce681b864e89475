using Xunit;

namespace AppTests
{
    /// <summary>The mobile app's settings, map, chats and SIP dialer call.</summary>
    public class EnumJobsTests
    {
        /// <summary>Settings > Change hardware button code: key 135 bound to the alarm sends the alarm, and a restart keeps the binding;
        /// key 131 bound to PTT talks in the home group while held (its first press opens the group's call, the second talks);
        /// the home group ticked stays so after the restart's register (a profile for this run's server, the first one's being gone).</summary>
        [Fact]
        public void HardwareKeyBoundToTheAlarmSendsItAndIsKept()
        {
            var root = System.IO.Directory.CreateTempSubdirectory("device-").FullName;
            var first = AppRun.StartIn(root, "GartaRo.dll", [.. AppRun.MobileLogin(), "tap btn_settings", "tap PRESS BUTTON ACTION",
                "tap CHANGE HARDWARE BUTTON CODE", "tap alarm", "key 135 down", "key 135 up", "tap ptt", "key 131 down", "key 131 up", "back", "back",
                "tap TALK GROUPS", "tap CheckHomeItem[0]", "key 131 down", "wait 2500", "key 131 up", "wait 1500", "key 131 down", "wait 1500", "key 131 up",
                "wait 1000", "key 135 down", "key 135 up", "wait 1500"]);
            var again = AppRun.StartIn(root, "GartaRo.dll", ["wait 3000", "tap OK", "tap menu_btn", "tap exit_text", "tap ServerName_", "longtap lblServerName", "tap OK",
                .. AppRun.MobileLogin()[2..], "tap TALK GROUPS", "tap btn_settings", "tap PRESS BUTTON ACTION", "tap CHANGE HARDWARE BUTTON CODE"]);

            Assert.Contains("ALARM from 1001 alarmType=alarm", first.Server);
            Assert.Matches("(?s)INVITE from 1001 to group:1:.*PTT from 1001 pttState=ON.*PTT from 1001 pttState=OFF", first.Server);
            Assert.Contains("#alarm_key \"135\"", again.Screens.Substring(again.Screens.LastIndexOf("> tap CHANGE")));
            // Only Talk Group 1 was ticked: the server's default target (the system dispatcher) is no group.
            Assert.Contains("CheckBox #CheckHomeItem \"\" [checked]", again.Screens.Substring(again.Screens.LastIndexOf("> tap TALK GROUPS")));
        }

        /// <summary>Settings > Position accuracy: High accuracy asks for GPS at high priority, Power saving (the third row of the section) at balanced priority.</summary>
        [Fact]
        public void PositionAccuracyAsksForItsProviderAndPriority()
        {
            var run = AppRun.Start("GartaRo.dll", [.. AppRun.MobileLogin(), "tap btn_settings", "tap POWER SAVING", "tap POSITION ACCURACY",
                "tap elementText[2]", "wait 1000"]);

            var high = run.Screens.Substring(0, run.Screens.IndexOf("> tap elementText[2]"));
            Assert.Contains("location updates from gps every", high);
            Assert.Contains("fused location updates, priority 100 every", high);
            Assert.Contains("fused location updates, priority 102 every", run.Screens.Substring(run.Screens.IndexOf("> tap elementText[2]")));
        }

        /// <summary>A radio's new position from the server moves its marker on the open map.</summary>
        [Fact]
        public void RadioMarkerFollowsItsPositionOnTheOpenMap()
        {
            var run = AppRun.Start("GartaRo.dll", [.. AppRun.MobileLogin(), "tap Maps", "wait 1000", "server loc 1002 47.39 8.55", "wait 1500"]);

            Assert.Contains("marker \"Radio 1002\" moved to lat/lng: (47.389", run.Screens);
        }

        /// <summary>Chats: a chat archived from its selection is found behind the archive button and unarchived there.</summary>
        [Fact]
        public void ArchiveButtonOpensTheArchivedChats()
        {
            var run = AppRun.Start("GartaRo.dll", [.. AppRun.MobileLogin(), "server msg 1001 first note", "wait 1000", "tap Messages", "wait 500",
                "longtap Operator", "tap btn_navigate_map", "wait 400", "tap btn_navigate_dial", "wait 500", "longtap Operator", "tap btn_navigate_map", "tap menu_btn", "wait 600"]);

            // Archived, the chat leaves the list and the archive button shows; the archive holds it; unarchived, it is back in the list.
            var archived = run.Screens.Split("> wait 400")[1].Split("> tap btn_navigate_dial")[0];
            Assert.Contains("View #btn_navigate_dial", archived);
            Assert.DoesNotContain("#tvName \"Operator\"", archived);
            Assert.Contains("#tvName \"Operator\"", run.Screens.Split("> wait 500")[2].Split("> longtap")[0]);
            var back = run.Screens.Split("> wait 600")[1];
            Assert.Contains("#tvName \"Operator\"", back);
            Assert.DoesNotContain("View #btn_navigate_dial", back);
        }

        /// <summary>A text to a radio that is not registered (1002, on the air only) shows the not-delivered mark once the server's ack says so.</summary>
        [Fact]
        public void TextToAnUnregisteredRadioShowsNotDelivered()
        {
            var run = AppRun.Start("GartaRo.dll", [.. AppRun.MobileLogin(), "tap Radio 1002", "tap Message[0]", "wait 1000",
                "type edittext_chatbox hi radio", "tap button_chatbox_send", "wait 1500"]);

            Assert.Contains("ImageView #IconState [image adb_state_nodelivered]", run.Screens.Substring(run.Screens.LastIndexOf("> wait 1500")));
        }

        /// <summary>Selecting the System dispatcher row shows its buttons.</summary>
        [Fact]
        public void SystemDispatcherRowShowsItsButtons()
        {
            var run = AppRun.Start("GartaRo.dll", [.. AppRun.MobileLogin(), "tap Contacts", "tap DISPATCHERS", "tap System", "wait 500"]);

            Assert.Contains("LinearLayout #LayoutButtons", run.Screens.Substring(run.Screens.LastIndexOf("> tap System")));
        }

        /// <summary>
        /// A number called from the SIP dialer is a phone call (TypeSwich.Sip, which the core's call
        /// rules and the address know); an empty number calls nothing.
        /// </summary>
        [Fact]
        public void DialerCallReachesTheServerAsAPhoneCall()
        {
            var run = AppRun.Start("GartaRo.dll",
                [.. AppRun.MobileLogin(wait: 6000), "tap SIP Dialer", "tap _button_call", "wait 300", "type _text_Input 555", "tap _button_call", "wait 1500"]);

            Assert.Single(System.Text.RegularExpressions.Regex.Matches(run.Server, "INVITE from 1001 to phone:"));
            Assert.Contains("INVITE from 1001 to phone:555", run.Server);
            Assert.DoesNotContain("Sorry, this action is unavailable", run.Screens);
        }

        /// <summary>
        /// Settings switch rows show their check box, flip on a tap, and come back so after a restart
        /// on the same storage: QoS and Talk Permit Tone (on by default) off, Keep Screen ON and Hide
        /// System Names on.
        /// </summary>
        [Fact]
        public void SettingsSwitchesFlipAndAreKeptAfterARestart()
        {
            var root = System.IO.Directory.CreateTempSubdirectory("device-").FullName;
            AppRun.StartIn(root, "GartaRo.dll", [.. AppRun.MobileLogin(), "tap btn_settings", "tap AUDIO & VIDEO", "tap QoS",
                "tap Talk Permit Tone", "tap APPEARANCE", "tap Keep Screen ON", "tap Hide System Names"]);

            var restart = AppRun.StartIn(root, "GartaRo.dll", "wait 3000", "tap OK", "tap btn_settings", "tap AUDIO", "tap APPEARANCE", "wait 300");

            var settings = restart.Screens.Substring(restart.Screens.LastIndexOf("\n=== "));
            foreach (var (row, state) in new[] { ("QoS", "unchecked"), ("Talk Permit Tone", "unchecked"), ("Keep Screen ON", "checked"), ("Hide System Names", "checked") })
                Assert.Matches($"\"{row}\"\\n.*\\n\\s*CheckBox #checkItem \"\" \\[{state}\\]", settings);
        }

        /// <summary>Settings > Appearance > Language steps to the next language: Russian, then French.</summary>
        [Fact]
        public void LanguageRowPicksTheNextLanguage()
        {
            var run = AppRun.Start("GartaRo.dll", [.. AppRun.MobileLogin(), "tap btn_settings", "tap APPEARANCE", "tap Language", "tap Язык", "wait 300"]);

            Assert.Contains("\"Langage\"", run.Screens.Substring(run.Screens.LastIndexOf("\n=== ")));
        }
    }
}
