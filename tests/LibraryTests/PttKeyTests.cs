using System.Collections.Generic;
using Android.App;
using Android.Content;
using AndroidBase;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace LibraryTests
{
    /// <summary>The hardware PTT key: a vendor's key broadcast becomes a press or a release.</summary>
    public class PttKeyTests
    {
        static List<bool> Presses(string manufacturer, params string[] actions)
        {
            var presses = new List<bool>();
            EventManager.AddLog = (text, state) => { };
            EventManager.PTTHardButtonEvent = (down, mode) => presses.Add(down);
            Android.OS.Build.Manufacturer = manufacturer;
            var receiver = new PttButtonReceiver();
            foreach (var action in actions)
                receiver.OnReceive(Application.Context, new Intent(action));
            return presses;
        }

        [Fact]
        public void DefaultKeyIntentsPressAndRelease()
        {
            Assert.Equal(new[] { true, false }, Presses("Google", "com.android.ptt.down", "com.android.ptt.up"));
        }

        [Fact]
        public void VendorKeyIntentsGoThroughTheVendorHandler()
        {
            Assert.Equal(new[] { true, false }, Presses("Sonimtech", "com.sonim.intent.action.PTT_KEY_DOWN", "com.sonim.intent.action.PTT_KEY_UP"));
        }
    }
}
