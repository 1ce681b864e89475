/*
 * Handles hardware-key broadcasts for one device family. GetFilters extends the base intent filter
 * with PTT, SOS, channel, navigation-key and shutdown actions. OnReceive first checks the
 * disable-hard-buttons setting, then runs the base handler, then turns matching actions into calls
 * on the shared PttButtonReceiver. Any exception thrown during that dispatch is logged as a stack
 * trace instead of propagating.
 */
using Android.Content;
using Android.OS;
using Android.Telephony;
using Android.Views;
using Java.Lang;

namespace GartaRo
{
	public class PTTAlps : PTTBase
	{
		public static SublcdManager mSublcdManager;

		public PTTAlps(PttButtonReceiver receiver) : base(receiver)
		{
		}

		public override IntentFilter GetFilters()
		{

			IntentFilter filter = base.GetFilters();

			// The instance is not stored, so only its constructor's effects matter, and it is
			// built again each time filters are requested.
			new TeloDisplay();

			filter.AddAction("android.intent.action.PTT.down");
			filter.AddAction("android.intent.action.PTT.up");
			filter.AddAction("android.intent.action.SOS.up");
			filter.AddAction("android.intent.action.SOS.down");
			filter.AddAction("android.intent.action.CHANNELUP");
			filter.AddAction("android.intent.action.CHANNELDOWN");
			filter.AddAction("android.intent.action.CHANNELUP.up");
			filter.AddAction("android.intent.action.CHANNELDOWN.up");
			filter.AddAction("com.android.action.KEYCODE_BACKWARD");
			filter.AddAction("com.android.action.KEYCODE_FORWARD_NEW");
			filter.AddAction("com.android.action.KEYCODE_SURE");
			filter.AddAction("android.intent.action.ACTION_SHUTDOWN");

			return filter;
		}



		public override void OnReceive(Context context, string action, Intent intent)
		{
			// If reading the setting throws, the empty catch lets the broadcast be handled as if
			// hard buttons were enabled.
			try
			{
				if (MainController.Instance.Settings.ValueSetting<bool>(SwitchElemetnName.DisableHardButtonsSwitch))
				{
					return;
				}
			}
			catch
			{
			}

			// The base handler runs only after the disable check, so turning hard buttons off also
			// skips it.
			base.OnReceive(context, action, intent);
			try
			{
				switch (action)
				{
					case "android.intent.action.PTT.down":

						_receiver.PttDown();
						break;

					case "android.intent.action.PTT.up":

						_receiver.PttUp();
						break;

					// Only the press is dispatched, and it raises a single SosClicked rather than
					// a down/up pair.
					case "android.intent.action.SOS.down":

						_receiver.SosClicked();
						break;

					case "android.intent.action.CHANNELUP":

						_receiver.ChannelUp();
						break;

					case "android.intent.action.CHANNELDOWN":

						_receiver.ChannelDown();
						break;

					// The .up variants move the channel the same way as the plain presses;
					// KEYCODE_BACKWARD below likewise means up and KEYCODE_FORWARD_NEW means down.
					case "android.intent.action.CHANNELUP.up":

						_receiver.ChannelUp();
						break;

					case "android.intent.action.CHANNELDOWN.up":

						_receiver.ChannelDown();
						break;

					case "com.android.action.KEYCODE_BACKWARD":

						_receiver.ChannelUp();
						break;

					case "com.android.action.KEYCODE_FORWARD_NEW":

						_receiver.ChannelDown();
						break;

					case "com.android.action.KEYCODE_SURE":

						// With no handler attached to KeycodeSure, the key press does nothing.
						if (EventManager.KeycodeSure != null)
							EventManager.KeycodeSure();
						break;
				}
			}
			catch (System.Exception ex)
			{
                string msg = ex.StackTrace;
                MainController.Instance.AddLog(msg);
            }
		}
	}
}
