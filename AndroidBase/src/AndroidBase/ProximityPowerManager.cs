/*
 * Keeps one lazily created proximity screen-off wake lock: enabling creates and acquires it,
 * disabling releases it, each inside TryCatchMethod.ActionTryCatch.
 */
using System;
using Android.Content;
using Android.OS;

namespace AndroidBase
{
	public class ProximityPowerManager
	{
		static string TAG = "ProximityPowerManager";
		PowerManager.WakeLock proximityWakeLock;


		public void EnableProximityWakeLock()
		{
			TryCatchMethod.ActionTryCatch(() =>
			{
				if (proximityWakeLock == null)
				{
					PowerManager powerManager = (PowerManager)BaseContextApp.AppContext.GetSystemService(Context.PowerService);

					proximityWakeLock = powerManager.NewWakeLock(WakeLockFlags.ProximityScreenOff, TAG);
				}


				// Acquiring only when the lock is not held keeps the reference-counted lock at a
				// single hold, so one release frees it.
				if (proximityWakeLock != null && !proximityWakeLock.IsHeld)
					proximityWakeLock.Acquire();
			});
		}

		public void DisableProximityWakeLock()
		{
			TryCatchMethod.ActionTryCatch(() =>
			{
				if (proximityWakeLock != null && proximityWakeLock.IsHeld)
					proximityWakeLock.Release(WakeLockFlags.ProximityScreenOff);
			});
		}
	}
}
