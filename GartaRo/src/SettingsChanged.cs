/*
 * Responds to a time-zone or locale change broadcast by scheduling a full reconnect through
 * RestartApp, passing 10, and then ending the process. Other actions are ignored.
 */
using System;
using Android.Content;
using Java.Lang;

namespace GartaRo
{
	public class SettingsChanged: BroadcastReceiver
    {
		public override void OnReceive(Context context, Intent intent)
		{             
			TryCatchMethod.ActionTryCatch(() =>
			{
				switch (intent.Action)
                {
					case Android.Content.Intent.ActionTimezoneChanged:
						RestartApp.ReconnectFull(10, context);
						// Exit(0) ends the whole process at once, so ReconnectFull must schedule
						// its work beforehand.
						Java.Lang.JavaSystem.Exit(0);
						break;
					case Android.Content.Intent.ActionLocaleChanged:
						RestartApp.ReconnectFull(10, context);
						Java.Lang.JavaSystem.Exit(0);
						break;
				}
            });
		}
	}
}
