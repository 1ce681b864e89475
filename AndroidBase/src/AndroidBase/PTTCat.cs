/*
 * Maps PTT and SOS broadcasts from several handset vendors onto PttButtonReceiver calls, after
 * PTTBase gets the first chance to handle each intent. Four of the actions carry the press
 * direction in a KeyEvent extra. OnReceive decodes that extra and routes it through PTT. The
 * remaining actions encode down or up in the action name itself and call the receiver directly.
 */
using System;
using Android.Content;

namespace AndroidBase
{
	public class PTTCat : PTTBase
	{
		public PTTCat(PttButtonReceiver receiver) : base(receiver) { }
		public override IntentFilter GetFilters()
		{
			// Registered for the filter but has no case in this class's OnReceive.
			AddAction("android.intent.LAUNCH_PRIVILEGED_APP");

			AddAction("com.kodiak.intent.action.PTT_BUTTON");
			AddAction("com.kyocera.DMDM.android.intent.action.PTT_BUTTON");
			AddAction("com.kyocera.android.intent.action.PHONE_PTT_KEY");
			AddAction("com.kyocera.android.intent.action.PTT_BUTTON");

			AddAction("com.zello.ptt.down");
			AddAction("com.zello.ptt.up");
			AddAction("com.zello.intent.buttonSOS.down");
			AddAction("com.zello.intent.buttonSOS.up");

			return base.GetFilters();
		}

		public override bool OnReceive(Context context, string action, Intent intent)
		{
            if (base.OnReceive(context, action, intent))
            {
                return true;
            }
            try
			{
				// These four actions share one decoding path; the switch below only confirms the
				// action before dispatching.
				if (action == "com.kodiak.intent.action.PTT_BUTTON" ||
					action == "com.kyocera.DMDM.android.intent.action.PTT_BUTTON" ||
					action == "com.kyocera.android.intent.action.PHONE_PTT_KEY" ||
					action == "com.kyocera.android.intent.action.PTT_BUTTON")
				{
					Android.Views.KeyEventActions? keyAction = null;
					// A parcelable KeyEvent is preferred; its Action gives the press direction
					// directly.
					Android.Views.KeyEvent keyEvent = (Android.Views.KeyEvent)intent.GetParcelableExtra(Android.Content.Intent.ExtraKeyEvent);
					if (keyEvent != null)
						keyAction = keyEvent.Action;
					if (!keyAction.HasValue)
					{
						// Fallback for senders that put the key event as a string: it must equal
						// the enum name, e.g. "Down" or "Up". A null or empty string makes the
						// intent unhandled.
						string keyEventString = intent.GetStringExtra(Android.Content.Intent.ExtraKeyEvent);
						if (string.IsNullOrEmpty(keyEventString))
							return false;
						if (Android.Text.TextUtils.Equals(keyEventString, Android.Views.KeyEventActions.Down.ToString()))
							keyAction = Android.Views.KeyEventActions.Down;
						else if (Android.Text.TextUtils.Equals(keyEventString, Android.Views.KeyEventActions.Up.ToString()))
							keyAction = Android.Views.KeyEventActions.Up;
					}
					switch (action)
					{
						case "com.kodiak.intent.action.PTT_BUTTON":
							PTT((Android.Views.KeyEventActions)keyAction);
							return true;
						case "com.kyocera.android.intent.action.PTT_BUTTON":
							PTT((Android.Views.KeyEventActions)keyAction);
							return true;
						case "com.kyocera.DMDM.android.intent.action.PTT_BUTTON":
							PTT((Android.Views.KeyEventActions)keyAction);
							return true;
						case "com.kyocera.android.intent.action.PHONE_PTT_KEY":
							PTT((Android.Views.KeyEventActions)keyAction);
							return true;
					}
				}
				// These actions need no extra: direction is part of the action string, and any
				// exception is logged and yields false.
				switch (action)
				{
					case "com.zello.ptt.down":
						_receiver.PttDown();
						return true;
					case "com.zello.ptt.up":
						_receiver.PttUp();
						return true;

					case "com.zello.intent.buttonSOS.up":
						_receiver.SosUp();
						return true;
					case "com.zello.intent.buttonSOS.down":
						_receiver.SosDown();
						return true;

				}
			}
			catch (Exception ex)
			{
				string Stack2 = ex.StackTrace;
				EventManager.AddLog?.Invoke(Stack2, LogsState.ErorrState);
			}
			return false;
		}

		/// <summary>
		/// Down starts talking; every other action value, Up included, ends it. Receiver exceptions
		/// are logged here rather than reaching OnReceive.
		/// </summary>
		private void PTT(Android.Views.KeyEventActions action)
		{
			try
			{
				if (action == Android.Views.KeyEventActions.Down)
				{
					_receiver.PttDown();
				}
				else
				{
					_receiver.PttUp();
				}
			}
			catch (Exception ex)
			{
				string Stack2 = ex.StackTrace;
				EventManager.AddLog?.Invoke(Stack2, LogsState.ErorrState);
			}
		}
	}
}
