/*
 * Handles one handset's PTT button and SOS broadcasts after PTTBase declines them. The PTT
 * direction is read from a KeyEvent extra, either as a parcelable or as a string, and PTT turns it
 * into PttDown or PttUp. SOS is reported as a single click rather than down/up.
 */
using System;
using Android.Content;

namespace AndroidBase
{
	public class PTTCyrus : PTTBase
	{
		public PTTCyrus(PttButtonReceiver receiver): base(receiver) {  }

		public override IntentFilter GetFilters()
		{
			AddAction("com.cyrus.intent.action.PTT_BUTTON");
			AddAction("android.intent.action.SOS");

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
				Android.Views.KeyEventActions? keyAction = null;
				switch (action)
				{
                    case "com.cyrus.intent.action.PTT_BUTTON":
						// The parcelable KeyEvent is tried first; if it is absent, the string
						// extra must name the action, e.g. "Down".
						Android.Views.KeyEvent keyEvent = (Android.Views.KeyEvent)intent.GetParcelableExtra(Android.Content.Intent.ExtraKeyEvent);
						if (keyEvent != null)
							keyAction = keyEvent.Action;
						if (!keyAction.HasValue)
						{
							string keyEventString = intent.GetStringExtra(Android.Content.Intent.ExtraKeyEvent);
							// With neither a KeyEvent nor a string, the intent is left unhandled
							// so other handlers may take it.
							if (string.IsNullOrEmpty(keyEventString))
								return false;
							if (Android.Text.TextUtils.Equals(keyEventString, Android.Views.KeyEventActions.Down.ToString()))
								keyAction = Android.Views.KeyEventActions.Down;
							else if (Android.Text.TextUtils.Equals(keyEventString, Android.Views.KeyEventActions.Up.ToString()))
								keyAction = Android.Views.KeyEventActions.Up;
						}
						PTT((Android.Views.KeyEventActions)keyAction);
						return true;

                    // Raised as one SosClicked, since this broadcast carries no press or release.
                    case "android.intent.action.SOS":
						_receiver.SosClicked();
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
		/// Down maps to PttDown; any other value maps to PttUp, and exceptions are logged.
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
