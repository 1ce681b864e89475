/*
 * Maps push-to-talk, PTV, SOS and channel-step broadcasts to PttButtonReceiver calls. After
 * base.OnReceive declines an intent, the switch treats the PTV actions exactly like the PTT ones
 * and accepts both capitalisations of the SOS actions. Exceptions are swallowed, leaving the
 * method to return false.
 */
using Android.Content;

namespace AndroidBase
{
	public class PTTIsafe : PTTBase
	{
		public PTTIsafe(PttButtonReceiver receiver)
			: base(receiver)
		{ }

		public override IntentFilter GetFilters()
		{

			AddAction("android.intent.action.PTT.down");
			AddAction("android.intent.action.PTT.up");

			AddAction("android.intent.action.SOS.up");
			AddAction("android.intent.action.SOS.down");
			AddAction("android.intent.action.sos.down");
			AddAction("android.intent.action.sos.up");

			AddAction("com.isafemobile.intent.action.PTT_CHANNEL_NEXT");
			AddAction("com.isafemobile.intent.action.PTT_CHANNEL_PREVIOUS");

			AddAction("com.isafemobile.intent.action.PTV.down");
			AddAction("com.isafemobile.intent.action.PTV.up");

			return base.GetFilters();
		}

		public override bool OnReceive(Context context, string action, Intent intent)
		{
			if (base.OnReceive(context, action, intent)) return true;
			try
			{
				switch (action)
				{
					// NEXT is paired with ChannelDown and PREVIOUS with ChannelUp, and the action
					// string is passed to the receiver unchanged.
					case "com.isafemobile.intent.action.PTT_CHANNEL_NEXT":
						_receiver.ChannelDown(action);
						return true;

					case "com.isafemobile.intent.action.PTT_CHANNEL_PREVIOUS":
						_receiver.ChannelUp(action);
						return true;

					// PTV down and up call the same PttDown and PttUp as the PTT actions below, so
					// either pair of actions has the same effect.
					case "com.isafemobile.intent.action.PTV.down":
						_receiver.PttDown();
						return true;

					case "com.isafemobile.intent.action.PTV.up":
						_receiver.PttUp();
						return true;

					case "android.intent.action.PTT.down":
						_receiver.PttDown();
						return true;

					case "android.intent.action.PTT.up":
						_receiver.PttUp();
						return true;

					case "android.intent.action.SOS.up":
						_receiver.SosUp();
						return true;
					case "android.intent.action.SOS.down":
						_receiver.SosDown();
						return true;
					case "android.intent.action.sos.up":
						_receiver.SosUp();
						return true;
					case "android.intent.action.sos.down":
						_receiver.SosDown();
						return true;
				}
			}
			catch
			{ }

			return false;
		}

	}
}
