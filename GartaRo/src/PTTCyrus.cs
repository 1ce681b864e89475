/*
 * Adapts a device whose PTT key arrives as one broadcast action that carries the press direction
 * in an extra. GetFilters adds that action and an SOS action to the base filter. OnReceive skips
 * everything when hard buttons are disabled, runs the base handler, decodes the direction and
 * forwards it through PTT. Dispatch errors are logged as stack traces.
 */
using System;
using Android.Content;
using Android.OS;
using Android.Telephony;
using Android.Views;
using Android.Text;

namespace GartaRo
{
	public class PTTCyrus : PTTBase
	{
		public PTTCyrus(PttButtonReceiver receiver) : base(receiver)
		{
		}

		public override IntentFilter GetFilters()
		{
			IntentFilter filter = base.GetFilters();

			filter.AddAction("com.cyrus.intent.action.PTT_BUTTON");
			filter.AddAction("android.intent.action.SOS");

			return filter;
		}

		public override void OnReceive(Context context, string action, Intent intent)
		{
			try
			{
				// A failure reading this setting is swallowed, and handling continues as if
				// buttons were enabled.
				if (MainController.Instance.Settings.ValueSetting<bool>(SwitchElemetnName.DisableHardButtonsSwitch))
				{
					return;
				}
			}
			catch
			{
				
			}

			base.OnReceive(context, action, intent);
			try
			{
				KeyEventActions? ev = null;
				switch (action)
				{
					case "com.cyrus.intent.action.PTT_BUTTON":
						// The KeyEvent extra is preferred. Otherwise a string under the same key
						// must equal an enum name exactly: "Down" gives PttDown, while "down"
						// leaves ev null, so ev.Value throws and the catch logs it.
						KeyEvent event2 = (KeyEvent)intent.GetParcelableExtra(Intent.ExtraKeyEvent);
						if (event2 != null)
						{
							ev = event2.Action;
						}

						if (ev == null)
						{
							string strEvent = (String) intent.GetStringExtra(Intent.ExtraKeyEvent);
							if(string.IsNullOrEmpty(strEvent))
							{
								return;
							}

							if (TextUtils.Equals(strEvent, KeyEventActions.Down.ToString()))
							{
								ev = KeyEventActions.Down;
							}
							else if (TextUtils.Equals(strEvent, KeyEventActions.Up.ToString()))
							{
								ev = KeyEventActions.Up;
							}
						}
						PTT(ev.Value);
						break;
					case "android.intent.action.SOS":
						_receiver.SosClicked();
						break;
				}
			}
			catch (Exception ex)
			{
                string msg = ex.StackTrace;
                MainController.Instance.AddLog(msg);
            }
		}

		/// <summary>
		/// Down calls PttDown, and every other action, including Multiple, calls PttUp.
		/// </summary>
		private void PTT(KeyEventActions action)
		{
			try
			{
				if (action == KeyEventActions.Down)
				{
					_receiver.PttDown();
				}
				else
				{
					_receiver.PttUp();
				}
			}
			catch(Exception ex)
			{
                String msg = ex.StackTrace;
                MainController.Instance.AddLog(msg);
            }
		}
	}
}
