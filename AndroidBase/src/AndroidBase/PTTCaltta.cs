/*
 * Turns this device family's push-to-talk, SOS and rotary-knob broadcasts into calls on the shared
 * PttButtonReceiver, after letting PTTBase try each intent first. The constructor also starts a
 * connection through ConnectClass. Failed attempts are retried every 10 seconds on a main-looper
 * Handler until one succeeds or ten attempts pass. Unregister cancels any pending retry so nothing
 * reconnects after the receiver is removed.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Application = Android.App.Application;

namespace AndroidBase
{
	public class PTTCaltta : PTTBase
	{
		/// <summary>
		/// Attempt counter for Connect; it is reset to 0 on success or after the tenth failed
		/// attempt.
		/// </summary>
		private int _indexConnect;
		private ConnectClass CS;
		/// <summary>
		/// The pending retry callback, kept so StopHandler can remove exactly the callback that was
		/// posted.
		/// </summary>
		private Action _myRunnable;
		private readonly Handler mHandler = new Handler(Looper.MainLooper);
		public PTTCaltta(PttButtonReceiver receiver) : base(receiver)
		{
			_indexConnect = 0;
			Connect();
		}
		public override void Unregister()
		{
			base.Unregister();

			StopHandler();
		}
		/// <summary>
		/// Exceptions from removing the callback are absorbed by TryCatchMethod, so Unregister and
		/// Connect are never interrupted by it.
		/// </summary>
		private void StopHandler()
		{
            TryCatchMethod.ActionTryCatch(() =>
            {
				if (_myRunnable != null)
					mHandler.RemoveCallbacks(_myRunnable);
			});
		}
		void Connect()
		{
			try
			{
				// Cancels any queued retry first so at most one delayed Connect is pending.
				StopHandler();
				_indexConnect++;
				// The counter runs 1 to 10 across attempts; the 11th call resets it to 0 and stops
				// retrying, so ten connection attempts are made at most.
				if (_indexConnect > 10)
				{
					_indexConnect = 0;
					return;
				}
				CS = new ConnectClass();
				bool connect = false;
				if (CS != null)
					connect = CS.Connect(BaseContextApp.AppContext);
				if (!connect)
				{
					// Posts a retry on the main looper 10000 ms later; each retry re-enters
					// Connect and increments the counter again.
					_myRunnable = () => { Connect(); };
					mHandler.PostDelayed(_myRunnable, 10000);
				}
				else
				{
					_indexConnect = 0;
				}
			}
			catch
			{
				Connect();
			}
		}
		/// <summary>
		/// Actions are added before delegating to base.GetFilters, which returns the filter.
		/// Several registered actions (rotary up/down/long, KeyUp, the sos.long variants) have no
		/// case in OnReceive and fall through to return false.
		/// </summary>
		public override IntentFilter GetFilters()
		{
			AddAction("com.igota.ptt.up");
			AddAction("com.igota.ptt.down");

			AddAction("com.igota.ptt.SosUp");
			AddAction("com.igota.ptt.SosDown");
			AddAction("com.igota.ptt.SosLong");

			AddAction("com.igota.ptt.KeyLong");
			AddAction("com.igota.ptt.KeyUp");
			AddAction("com.igota.ptt.KeyDown");

			AddAction("alk.hotkey.rotary.right");
			AddAction("alk.hotkey.rotary.left");

			AddAction("alk.hotkey.rotary.down");
			AddAction("alk.hotkey.rotary.up");
			AddAction("alk.hotkey.rotary.long");

			AddAction("alk.hotkey.ptt.down");
			AddAction("alk.hotkey.ptt.up");
			AddAction("com.caltta.echat.hotkey.sos.down");
			AddAction("com.caltta.echat.hotkey.sos.up");
			AddAction("com.caltta.echat.hotkey.sos.long");

			AddAction("com.caltta.echat.hotkey.ptt.down");
			AddAction("com.caltta.echat.hotkey.ptt.up");
			AddAction("alk.hotkey.sos.up");
			AddAction("alk.hotkey.sos.down");
			AddAction("alk.hotkey.sos.long");

			return base.GetFilters();
		}

		public override bool OnReceive(Context context, string action, Intent intent)
		{
			if(base.OnReceive(context, action, intent))
			{
				return true;
			}
			try
			{
				// keyCode stays 0 when the extra is missing, which makes the KeyDown case below do
				// nothing.
				int keyCode = 0;
				if (intent.HasExtra("keyCode"))
				{
					keyCode = intent.GetIntExtra("keyCode", 0);
				}
				switch (action)
				{
					case "com.caltta.echat.hotkey.ptt.up":
						_receiver.PttUp();
						return true;
					case "com.caltta.echat.hotkey.ptt.down":
						_receiver.PttDown();
						return true;
					case "alk.hotkey.ptt.up":
						_receiver.PttUp();
						return true;
					case "alk.hotkey.ptt.down":
						_receiver.PttDown();
						return true;

					case "com.igota.ptt.up":
						_receiver.PttUp();
						return true;
					case "com.igota.ptt.down":
						_receiver.PttDown();
						return true;

					// Consumed without any receiver call, so it reports as handled.
					case "com.igota.ptt.SosLong":
						return true;
					case "com.igota.ptt.SosUp":
						_receiver.SosUp();
						return true;
					case "com.igota.ptt.SosDown":
						_receiver.SosDown();
						return true;

					case "com.caltta.echat.hotkey.sos.up":
						_receiver.SosUp();
						return true;
					case "com.caltta.echat.hotkey.sos.down":
						_receiver.SosDown();
						return true;

					case "alk.hotkey.sos.up":
						_receiver.SosUp();
						return true;
					case "alk.hotkey.sos.down":
						_receiver.SosDown();
						return true;

					case "com.igota.ptt.KeyDown":
						// Only a KeyDown carrying keyCode 283 changes channel; any other code is
						// still reported as handled.
						if (keyCode == 283)
							_receiver.ChannelUp(action);
						return true;

					// Left rotation maps to ChannelUp and right to ChannelDown, with the action
					// string passed through.
					case "alk.hotkey.rotary.left":
						_receiver.ChannelUp(action);
						return true;
					case "alk.hotkey.rotary.right":
						_receiver.ChannelDown(action);
						return true;

					case "com.igota.ptt.KeyLong":
						return true;

				}
			}
			catch (Exception ex)
			{
				string Stack2 = ex.StackTrace;
				EventManager.AddLog?.Invoke(Stack2, LogsState.ErorrState);
			}
			// Reached for unmatched actions and after a logged exception.
			return false;
		}
	}
}
