/*
 * Maps push-to-talk, emergency and channel-key broadcasts from many rugged-device vendors onto one
 * PttButtonReceiver. The action strings are declared as constants, GetFilters builds the
 * IntentFilter used to register for them, and OnReceive sends each incoming action to
 * PttDown/PttUp, SosDown/SosUp/SosClicked, ChannelUp/ChannelDown or StopTimerAlarm. Most actions
 * map directly by name. A few carry the press direction in an extra and are decoded before the
 * private PTT helper is called. Dispatch runs in one try block, so any failure is logged as a
 * stack trace through MainController and the broadcast is dropped.
 */
using System;
using Android.Views;
using Android.App;
using Android.Content;
using Android.Media;
using Android.Runtime;
using Android.Text;
using Android.OS;
using Java.Lang;
using Environment = Android.OS.Environment;
using Exception = System.Exception;
using String = System.String;

namespace GartaRo
{
	/// <summary>
	/// Unlike PTTAlps, PTTCyrus and PTTVPhoto, this class derives directly from BroadcastReceiver,
	/// builds its filter from scratch and does not read the disable-hard-buttons setting.
	/// </summary>
	public class PTTHardButton : BroadcastReceiver
	{
		/// <summary>
		/// Generic press/release pair: the press goes to PttDown and the release to PttUp.
		/// </summary>
		public const string INTENT_PTT_DOWN = "android.intent.action.ACTION_PTT_BUTTON_DOWN";
		public const string INTENT_PTT_UP = "android.intent.action.ACTION_PTT_BUTTON_UP";

		/// <summary>
		/// These SOS strings and the PTT.down/up pair below are the same literals that PTTAlps and
		/// PTTVPhoto register and handle.
		/// </summary>
		public const string INTENT_SOS_DOWN = "android.intent.action.SOS.down";
		public const string INTENT_SOS_UP = "android.intent.action.SOS.up";

		public const string INTENT_PTT_DOWN_2 = "android.intent.action.PTT.down";
		public const string INTENT_PTT_UP_2 = "android.intent.action.PTT.up";

		/// <summary>
		/// Each Telo pair feeds ChannelDown/ChannelUp. The 580 values end in .up even though they
		/// are channel moves, and the 390 pair uses key-code style actions, with FORWARD_NEW
		/// meaning down and BACKWARD meaning up.
		/// </summary>
		public const string INTENT_Telo590_Channel_DOWN = "android.intent.action.CHANNELDOWN";
		public const string INTENT_Telo590_Channel_UP = "android.intent.action.CHANNELUP";

		public const string INTENT_Telo580_Channel_DOWN = "android.intent.action.CHANNELDOWN.up";
		public const string INTENT_Telo580_Channel_UP = "android.intent.action.CHANNELUP.up";

		public const string INTENT_Telo390_Channel_DOWN = "com.android.action.KEYCODE_FORWARD_NEW";
		public const string INTENT_Telo390_Channel_UP = "com.android.action.KEYCODE_BACKWARD";

		/// <summary>
		/// Both numbered PTT pairs drive the same PttDown/PttUp calls, so either vendor key acts as
		/// the talk button. The EMERG pair maps to SosDown/SosUp.
		/// </summary>
		public const string INTENT_ainawireless_PTT_DOWN_2 = "com.ainawireless.intent.action.PTT2_DOWN";
		public const string INTENT_ainawirelessPTT_UP_2 = "com.ainawireless.intent.action.PTT2_UP";

		public const string INTENT_ainawireless_PTT_DOWN = "com.ainawireless.intent.action.PTT1_DOWN";
		public const string INTENT_ainawireless_PTT_UP = "com.ainawireless.intent.action.PTT1_UP";

		public const string INTENT_ainawireless_SOS_DOWN = "com.ainawireless.intent.action.EMERG_DOWN";
		public const string INTENT_ainawireless_SOS_UP = "com.ainawireless.intent.action.EMERG_UP";

		/// <summary>
		/// Media-button action: the KeyEvent extra, not the action name, decides press or release
		/// in OnReceive.
		/// </summary>
		public const string INTENT_MEDIA = "android.intent.action.MEDIA_BUTTON";

		public const string INTENT_elektrobit_PTT_DOWN_BITTIUM = "com.elektrobit.pttbutton.PTTBUTTON_DOWN";
		public const string INTENT_elektrobit_PTT_UP_BITTIUM = "com.elektrobit.pttbutton.PTTBUTTON_UP";

		/// <summary>
		/// The com.android and com.zello PTT pairs both map to PttDown/PttUp, and the buttonSOS
		/// pair to SosDown/SosUp.
		/// </summary>
		public const string INTENT_Cat_PTT_DOWN = "com.android.ptt.down";
		public const string INTENT_Cat_PTT_UP = "com.android.ptt.up";
		public const string INTENT_Cat_PTT_DOWN_2 = "com.zello.ptt.down";
		public const string INTENT_Cat_PTT_UP_2 = "com.zello.ptt.up";
		public const string INTENT_Cat_SOS_DOWN = "com.zello.intent.buttonSOS.down";
		public const string INTENT_Cat_SOS_UP = "com.zello.intent.buttonSOS.up";

		/// <summary>
		/// The Cyrus PTT action carries its direction in an extra instead of in its name. The SOS
		/// action is treated as a single click.
		/// </summary>
		public const string INTENT_Cyrus_PTT = "com.cyrus.intent.action.PTT_BUTTON";
		public const string INTENT_Cyrus_Alarm = "android.intent.action.SOS";

		/// <summary>
		/// SosLong maps to SosClicked, while SosUp/SosDown map to the matching receiver calls.
		/// </summary>
		public const string INTENT_IGota_PTT_DOWN = "com.igota.ptt.down";
		public const string INTENT_IGota_PTT_UP = "com.igota.ptt.up";
		public const string INTENT_IGota_SOSUp = "com.igota.ptt.SosUp";
		public const string INTENT_IGota_SOSDown = "com.igota.ptt.SosDown";
		public const string INTENT_IGota_SOSLong = "com.igota.ptt.SosLong";
		public const string INTENT_IGota_KeyUp = "com.igota.ptt.KeyUp";
		public const string INTENT_IGota_KeyDown = "com.igota.ptt.KeyDown";
		public const string INTENT_IGota_KeyLong = "com.igota.ptt.KeyLong";
		public const string INTENT_IGota_KeyCode = "keyCode";

		/// <summary>
		/// All four Kyocera/Kodiak PTT actions share one direction-decoding path after the main
		/// switch. The Kodiak NEXT/PREVIOUS buttons map to ChannelDown/ChannelUp through ordinary
		/// cases.
		/// </summary>
		public const string INTENT_Kyocera_PTT_BRIGADIER = "com.kodiak.intent.action.PTT_BUTTON";
		public const string INTENT_Kyocera_PTT = "com.kyocera.android.intent.action.PTT_BUTTON";
		public const string INTENT_Kyocera_PTT_MDM = "com.kyocera.DMDM.android.intent.action.PTT_BUTTON";
		public const string INTENT_Kyocera_PTT_TORQUE = "com.kyocera.android.intent.action.PHONE_PTT_KEY";
		public const string INTENT_Kyocera_Channel_DOWN = "com.kodiak.intent.action.ACTION_BUTTON_NEXT";
		public const string INTENT_Kyocera_Channel_UP = "com.kodiak.intent.action.ACTION_BUTTON_PREVIOUS";

		public const string INTENT_motorola_PTT_DOWN = "com.motorolasolutions.intent.action.ACTION_PTT_BUTTON_DOWN";
		public const string INTENT_motorola_PTT_UP = "com.motorolasolutions.intent.action.ACTION_PTT_BUTTON_UP";

		/// <summary>
		/// Emergency clear calls StopTimerAlarm, while the alert and both SOS button actions call
		/// SosClicked.
		/// </summary>
		public const string INTENT_motorola_AlarmDismiss =
			"com.motorolasolutions.intent.action.ACTION_EMERGENCY_CLEAR";

		public const string INTENT_motorola_Alarm = "com.motorolasolutions.intent.action.ACTION_EMERGENCY_ALERT";
		public const string INTENT_motorola_AlarmSOS_BUTTON = "android.intent.action.SOS_BUTTON";

		public const string INTENT_motorola_AlarmKodiakSOS_BUTTON = "com.kodiak.intent.action.KEYCODE_SOS";

		public const string INTENT_motorola_Channel_DOWN = "android.intent.action.PTT.CHANNEL.next";
		public const string INTENT_motorola_Channel_UP = "android.intent.action.PTT.CHANNEL.prev";

		/// <summary>
		/// The Zebra actions have no case label. They are matched case-insensitively after the main
		/// switch and the Kyocera block.
		/// </summary>
		public const string INTENT_Zebra_PTT = "com.symbol.button.L2";
		public const string INTENT_Zebra_PTT2 = "com.motorolasolutions.button.L2";

		/// <summary>
		/// The Sonim, VPhoto and runbo pairs each map press to PttDown or SosDown and release to
		/// PttUp or SosUp.
		/// </summary>
		public const string INTENT_Sonim_PTT_DOWN = "com.sonim.intent.action.PTT_KEY_DOWN";
		public const string INTENT_Sonim_PTT_UP = "com.sonim.intent.action.PTT_KEY_UP";
		public const string INTENT_Sonim_SOS_DOWN = "com.sonim.intent.action.SOS_KEY_DOWN";
		public const string INTENT_Sonim_SOS_UP = "com.sonim.intent.action.SOS_KEY_UP";
		public const string INTENT_VPhoto_PTT_DOWN = "com.dfl.a9.camdown";
		public const string INTENT_VPhoto_PTT_Up = "com.dfl.a9.camup";
		public const string INTENT_runbo_PTT_DOWN = "com.runbo.ptt.key.down";
		public const string INTENT_runbo_PTT_Up = "com.runbo.ptt.key.up";

		/// <summary>
		/// Target of every dispatch; OnReceive does nothing while it is null.
		/// </summary>
		protected PttButtonReceiver _receiver;

		/// <summary>
		/// Returns a new filter on each call. An action reaches OnReceive only if the receiver was
		/// registered with it, so supporting another vendor needs both an AddAction here and
		/// handling in OnReceive.
		/// </summary>
		public IntentFilter GetFilters()
		{
			IntentFilter filter = new IntentFilter();
			
			filter.AddAction(INTENT_runbo_PTT_DOWN);
            filter.AddAction(INTENT_runbo_PTT_Up);


            filter.AddAction(INTENT_PTT_DOWN);
			filter.AddAction(INTENT_PTT_UP);
			filter.AddAction(INTENT_ainawirelessPTT_UP_2);
			filter.AddAction(INTENT_ainawireless_PTT_DOWN_2);
			filter.AddAction(INTENT_ainawireless_PTT_DOWN);
			filter.AddAction(INTENT_ainawireless_PTT_UP);
			filter.AddAction(INTENT_ainawireless_SOS_UP);
			filter.AddAction(INTENT_ainawireless_SOS_DOWN);
			
			filter.AddAction(INTENT_elektrobit_PTT_DOWN_BITTIUM);
			filter.AddAction(INTENT_elektrobit_PTT_UP_BITTIUM);
			
			filter.AddAction(INTENT_Cat_PTT_DOWN);
			filter.AddAction(INTENT_Cat_PTT_UP);
			filter.AddAction(INTENT_Cat_PTT_DOWN_2);
			filter.AddAction(INTENT_Cat_PTT_UP_2);
			filter.AddAction(INTENT_Cat_SOS_DOWN);
			filter.AddAction(INTENT_Cat_SOS_UP);

			filter.AddAction(INTENT_Cyrus_PTT);
			filter.AddAction(INTENT_Cyrus_Alarm);

			filter.AddAction(INTENT_Kyocera_PTT_BRIGADIER);
			filter.AddAction(INTENT_Kyocera_PTT_MDM);
			filter.AddAction(INTENT_Kyocera_PTT_TORQUE);
			filter.AddAction(INTENT_motorola_Channel_UP);
			filter.AddAction(INTENT_motorola_Channel_DOWN);
			filter.AddAction(INTENT_Kyocera_Channel_UP);
			filter.AddAction(INTENT_Kyocera_Channel_DOWN);
			filter.AddAction(INTENT_Telo590_Channel_UP);
			filter.AddAction(INTENT_Telo590_Channel_DOWN);
			filter.AddAction(INTENT_Telo580_Channel_UP);
			filter.AddAction(INTENT_Telo580_Channel_DOWN);
			filter.AddAction(INTENT_Telo390_Channel_UP);
			filter.AddAction(INTENT_Telo390_Channel_DOWN);
			filter.AddAction(INTENT_motorola_PTT_DOWN);
			filter.AddAction(INTENT_motorola_PTT_UP);
			filter.AddAction(INTENT_motorola_Alarm);
			filter.AddAction(INTENT_motorola_AlarmSOS_BUTTON);
			filter.AddAction(INTENT_motorola_AlarmKodiakSOS_BUTTON);
			filter.AddAction(INTENT_motorola_AlarmDismiss);

			filter.AddAction(INTENT_Sonim_SOS_UP);
			filter.AddAction(INTENT_Sonim_SOS_DOWN);
			filter.AddAction(INTENT_Sonim_PTT_DOWN);
			filter.AddAction(INTENT_Sonim_PTT_UP);
			filter.AddAction(INTENT_VPhoto_PTT_DOWN);
			filter.AddAction(INTENT_VPhoto_PTT_Up);
			filter.AddAction(INTENT_PTT_DOWN_2);
			filter.AddAction(INTENT_PTT_UP_2);
			filter.AddAction(INTENT_SOS_UP);
			filter.AddAction(INTENT_SOS_DOWN);

			filter.AddAction(INTENT_Zebra_PTT);
			filter.AddAction(INTENT_Zebra_PTT2);

			return filter;
		}

		/// <summary>
		/// Stores the receiver without checking it; a null receiver makes every OnReceive call
		/// return early.
		/// </summary>
		public PTTHardButton(PttButtonReceiver receiver)
		{
			this._receiver = receiver;
		}

		

		public void OnAudioFocusChange([GeneratedEnum] AudioFocus focusChange)
		{
			switch (focusChange)
			{
				case AudioFocus.LossTransientCanDuck:
					break;
				case AudioFocus.LossTransient:
					break;
				case AudioFocus.Loss:
					break;
				case AudioFocus.None:
					break;
				case AudioFocus.Gain:
					break;
			}
		}


		/// <summary>
		/// Reads the action and returns if the receiver is null or the action is empty, then runs
		/// the switch. An action with no case falls through to the Kyocera check and then the Zebra
		/// check. The Kyocera path returns, so at most one of the three paths acts on a given
		/// action.
		/// </summary>
		public override void OnReceive(Context context, Intent intent)
		{
			try
			{
				var action = intent.Action;
				// Every action is written to the console before any filtering, including actions
				// that are later ignored.
				Console.WriteLine("action=" + action);

				if (_receiver == null)
				{
					return;
				}

				if(String.IsNullOrEmpty(action))
					return;
				
				// Shared by the switch and the later blocks. ev stays null unless a
				// direction-decoding path assigns it.
				KeyEvent event2 = null;
				KeyEventActions? ev = null;
				switch (action)
				{
					case INTENT_runbo_PTT_Up:
						_receiver.PttUp();
						break;
					case INTENT_runbo_PTT_DOWN:
						_receiver.PttDown();
						break;
					case INTENT_ainawireless_PTT_DOWN:
						_receiver.PttDown();
						break;
					case INTENT_ainawireless_PTT_UP:
						_receiver.PttUp();
						break;
					case INTENT_ainawireless_PTT_DOWN_2:
						_receiver.PttDown();
						break;
					case INTENT_ainawirelessPTT_UP_2:
						_receiver.PttUp();
						break;
					case INTENT_ainawireless_SOS_UP:
						_receiver.SosUp();
						break;
					case  INTENT_ainawireless_SOS_DOWN:
						_receiver.SosDown();
						break;

					// Only Up and Down key actions are forwarded; other KeyEvent actions and a
					// missing extra produce no call.
					case INTENT_MEDIA:
						event2 = (KeyEvent) intent.GetParcelableExtra(Intent.ExtraKeyEvent);

						if (event2 != null)
						{
							if (event2.Action == KeyEventActions.Up)
							{
								_receiver.PttUp();
							}

							if (event2.Action == KeyEventActions.Down)
							{
								_receiver.PttDown();
							}
						}
						break;
					case INTENT_PTT_DOWN:
						_receiver.PttDown();
						break;
					case INTENT_PTT_UP:
						_receiver.PttUp();
						break;

					//channel up down
					case INTENT_Kyocera_Channel_UP:
						_receiver.ChannelUp();
						break;
					case INTENT_motorola_Channel_UP:
						_receiver.ChannelUp();
						break;
					case INTENT_Kyocera_Channel_DOWN:
						_receiver.ChannelDown();
						break;
					case INTENT_motorola_Channel_DOWN:
						_receiver.ChannelDown();
						break;
					case INTENT_Telo590_Channel_UP:
						_receiver.ChannelUp();
						break;
					case INTENT_Telo590_Channel_DOWN:
						_receiver.ChannelDown();
						break;
					case INTENT_Telo580_Channel_DOWN:
						_receiver.ChannelDown();
						break;
					case INTENT_Telo580_Channel_UP:
						_receiver.ChannelUp();
						break;
					case INTENT_Telo390_Channel_DOWN:
						_receiver.ChannelDown();
						break;
					case INTENT_Telo390_Channel_UP:
						_receiver.ChannelUp();
						break;

					case INTENT_elektrobit_PTT_DOWN_BITTIUM:
						_receiver.PttDown();
						break;
					case INTENT_elektrobit_PTT_UP_BITTIUM:
						_receiver.PttUp();
						break;

					case INTENT_Cat_PTT_DOWN:
						_receiver.PttDown();
						break;
					case INTENT_Cat_PTT_UP:
						_receiver.PttUp();
						break;
					case INTENT_Cat_PTT_DOWN_2:
						_receiver.PttDown();
						break;
					case INTENT_Cat_PTT_UP_2:
						_receiver.PttUp();
						break;
					case INTENT_Cat_SOS_UP:
						_receiver.SosUp();
						break;
					case INTENT_Cat_SOS_DOWN:
						_receiver.SosDown();
						break;

					// The KeyEvent extra is preferred. Otherwise a string under the same key must
					// equal an enum name exactly: "Up" gives PttUp, while "up" leaves ev null, so
					// ev.Value throws and the outer catch logs it.
					case INTENT_Cyrus_PTT:
						event2 = (KeyEvent)intent.GetParcelableExtra(Intent.ExtraKeyEvent);
						if (event2 != null)
						{
							ev = event2.Action;
						}

						if (ev == null)
						{
							string strEvent = (String) intent.GetStringExtra(Intent.ExtraKeyEvent);
							if(String.IsNullOrEmpty(strEvent))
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

					// A single broadcast raises SosClicked; there is no separate release.
					case INTENT_Cyrus_Alarm:
						_receiver.SosClicked();
						break;

					case INTENT_motorola_PTT_DOWN:
						_receiver.PttDown();
						break;
					case INTENT_motorola_PTT_UP:
						_receiver.PttUp();
						break;
					case INTENT_motorola_Alarm:
						_receiver.SosClicked();
						break;
					case INTENT_motorola_AlarmSOS_BUTTON:
						_receiver.SosClicked();
						break;
					case INTENT_motorola_AlarmKodiakSOS_BUTTON:
						_receiver.SosClicked();
						break;
					case INTENT_motorola_AlarmDismiss:
						_receiver.StopTimerAlarm();
						break;

					case INTENT_Sonim_PTT_DOWN:
						_receiver.PttDown();
						break;
					case INTENT_Sonim_PTT_UP:
						_receiver.PttUp();
						break;
					case INTENT_Sonim_SOS_UP:
						_receiver.SosUp();
						break;
					case INTENT_Sonim_SOS_DOWN:
						_receiver.SosDown();
						break;
					case INTENT_VPhoto_PTT_DOWN:
						_receiver.PttDown();
						break;
					case INTENT_VPhoto_PTT_Up:
						_receiver.PttUp();
						break;
					case INTENT_PTT_DOWN_2:
						_receiver.PttDown();
						break;
					case INTENT_PTT_UP_2:
						_receiver.PttUp();
						break;
					case INTENT_SOS_UP:
						_receiver.SosUp();
						break;
					case INTENT_SOS_DOWN:
						_receiver.SosDown();
						break;
					case INTENT_IGota_PTT_UP:
						_receiver.PttUp();
						break;
					case INTENT_IGota_PTT_DOWN:
						_receiver.PttDown();
						break;
					// A long SOS press raises a single click rather than a down/up pair.
					case INTENT_IGota_SOSLong:
						_receiver.SosClicked();
						break;
					case INTENT_IGota_SOSUp:
						_receiver.SosUp();
						break;
					case INTENT_IGota_SOSDown:
						_receiver.SosDown();
						break;
				}

				// These actions have no switch case, so ev is still null on entry and is decoded
				// here the same way as for Cyrus. An empty or missing string extra returns without
				// a call.
				if (action == INTENT_Kyocera_PTT_BRIGADIER ||
				    action == INTENT_Kyocera_PTT_MDM || 
				    action == INTENT_Kyocera_PTT_TORQUE || 
				    action == INTENT_Kyocera_PTT)
				{
					event2 = (KeyEvent)intent.GetParcelableExtra(Intent.ExtraKeyEvent);
					if (event2 != null)
					{
						ev = event2.Action;
					}

					if (ev == null)
					{
						string strEvent = (String) intent.GetStringExtra(Intent.ExtraKeyEvent);
						if (String.IsNullOrEmpty(strEvent))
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

					// Every branch calls PTT with the decoded direction, so this switch only
					// selects among identical calls. The return that follows skips the Zebra
					// check.
					switch (action)
					{
						case INTENT_Kyocera_PTT_BRIGADIER:
						{
							PTT(ev.Value);
							break;
						}
						case INTENT_Kyocera_PTT:
						{
							PTT(ev.Value);
							break;
						}
						case INTENT_Kyocera_PTT_MDM:
						{
							PTT(ev.Value);
							break;
						}
						case INTENT_Kyocera_PTT_TORQUE:
						{
							PTT(ev.Value);
							break;
						}
					}
					return;
				}

				// InvariantCultureIgnoreCase lets a differently cased variant of either Zebra
				// action match as well.
				if (action.Equals(INTENT_Zebra_PTT, StringComparison.InvariantCultureIgnoreCase) ||
				    action.Equals(INTENT_Zebra_PTT2, StringComparison.InvariantCultureIgnoreCase))
				{
					// Unlike the Cyrus and Kyocera paths, this one never reads ev. A KeyEvent with
					// another action, a null extra with no Extras bundle, or an unmatched string
					// simply ends without any receiver call.
					event2 = (KeyEvent) intent.GetParcelableExtra(Intent.ExtraKeyEvent);
					if (event2 != null)
					{
						if (event2.Action == KeyEventActions.Down)
						{
							_receiver.PttDown();
							return;
						}
						if (event2.Action == KeyEventActions.Up)
						{
							_receiver.PttUp();
							return;
						}
					}
					else if (intent.Extras != null)
					{
						String strEvent = (String) intent.GetStringExtra(Intent.ExtraKeyEvent);
						if (String.IsNullOrEmpty(strEvent))
						{
							return;
						}

						if (TextUtils.Equals(strEvent, KeyEventActions.Down.ToString()))
						{
							_receiver.PttDown();
							return;
						}
						if (TextUtils.Equals(strEvent, KeyEventActions.Up.ToString()))
						{
							_receiver.PttUp();
							return;
						}
					}
				}
			}
			catch (Exception ex)
			{
                // Only the stack trace is logged; neither the exception message nor the action is
                // recorded.
                String msg = ex.StackTrace;
                MainController.Instance.AddLog(msg);
            }
		}

		/// <summary>
		/// Down calls PttDown and any other action calls PttUp. Receiver exceptions are caught and
		/// logged here, so they never reach OnReceive's catch.
		/// </summary>
		private void PTT (KeyEventActions action)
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
			catch (Exception ex)
			{
                String msg = ex.StackTrace;
                MainController.Instance.AddLog(msg);
            }
		}
	}
}
