using System.Reflection;
using System.Runtime.CompilerServices;
using Xunit;

namespace AppTests
{
    /// <summary>The mobile app's SIP dialer call, the map's filter and a message notification's tap.</summary>
    public class EnumJobsTests
    {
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
        /// The map's filter for a radio with a reliable GPS fix, under the location priority that the
        /// register reply sets (Location for "locationpriority=location", the core's default).
        /// </summary>
        [Fact]
        public void MapFilterPassesARadioWithAGpsFix()
        {
            var filter = typeof(GartaRo.MapController).GetMethod("ValueInFilter", BindingFlags.NonPublic | BindingFlags.Instance);
            var map = RuntimeHelpers.GetUninitializedObject(typeof(GartaRo.MapController));
            var radio = new RadioType { SipId = "1002", UserName = "Radio 1002", State = RadioState.Active, MapInfo = "$GPRMC,123519,A,4807.038,N,01131.000,E,022.4,084.4,230394,003.1,W*6A" };
            AppData.CurrentLocationType = LocationTypePriority.Location;

            Assert.True((bool)filter.Invoke(map, new object[] { radio }));
            radio.MapInfo = "";
            Assert.False((bool)filter.Invoke(map, new object[] { radio }));
        }
    
        /// <summary>
        /// Tapping a message notification: the core posts it as TypeNotify.Message with the chat id;
        /// the app's intent handler takes it to the chats.
        /// </summary>
        [Fact]
        public void MessageNotificationOpensTheChats()
        {
            var activity = (GartaRo.AppActivity)RuntimeHelpers.GetUninitializedObject(typeof(GartaRo.AppActivity));
            var window = typeof(GartaRo.AppActivity).GetField("_window", BindingFlags.NonPublic | BindingFlags.Instance);
            window.SetValue(activity, "");
            var intent = new Android.Content.Intent();
            intent.PutExtra(GartaRo.AppActivity.ExtraParam, (int)TypeNotify.Message);
            intent.PutExtra(GartaRo.AppActivity.ExtraId, "chat1");

            Assert.True(activity.OpenByIntent(intent, false));
            Assert.Equal("MessagesActivity", window.GetValue(activity));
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
