/*
 * Groups the Android permissions the app requests at runtime into ready-made string arrays, plus a
 * check for the overlay permission, which is granted through a separate setting. The property
 * getters build a new array on every read and choose entries by the running API level, so their
 * contents differ between releases. The static fields hold fixed arrays.
 */
using System.Collections.Generic;
using System.Linq;

namespace AndroidBase
{
	public class Permissions
    {
		/// <summary>
		/// Before API 23, overlay access is granted at install time, so only API 23 and later
		/// consult the system setting.
		/// </summary>
		public static bool CheckDrawOverlayPermission(Android.Content.Context context)
		{
			if ((int)Android.OS.Build.VERSION.SdkInt < 23)
			{
				return true;
			}
			if (!Android.Provider.Settings.CanDrawOverlays(context))
			{
				return false;
			}
			return true;
		}

		public static string[] PermissionsLocationBackground
		{
			get
			{
				List<string> perList = new List<string>();
				// Background location is a separate runtime permission only from API 29.
				// From API 30 it must be requested on its own, after foreground location.
				if ((int)Android.OS.Build.VERSION.SdkInt == 29)
					perList.Add(Android.Manifest.Permission.AccessBackgroundLocation);
				// Foreground location and Bluetooth admin are included on every release.
				perList.Add(Android.Manifest.Permission.AccessFineLocation);
				perList.Add(Android.Manifest.Permission.AccessCoarseLocation);
				perList.Add(Android.Manifest.Permission.BluetoothAdmin);
				return perList.ToArray();

			}
		}
		public static string[] PermissionsLocation { get {
				List<string> perList = new List<string>();
			
				perList.Add(Android.Manifest.Permission.AccessFineLocation);
				perList.Add(Android.Manifest.Permission.AccessCoarseLocation);
				perList.Add(Android.Manifest.Permission.BluetoothAdmin);
				return perList.ToArray();
			}
		}
		/// <summary>
		/// The granular media read permissions introduced in API 33, given as literal names.
		/// </summary>
		public static string[] PermissionsReadApi33 { 
			get {
				List<string> perList = new List<string>();
				perList.Add("android.permission.READ_MEDIA_AUDIO");
				perList.Add("android.permission.READ_MEDIA_IMAGES");
				perList.Add("android.permission.READ_MEDIA_VIDEO");
				return perList.ToArray();

				
			} 
		}
		public static string[] PermissionsAll { get {

				List<string> perList = new List<string>();
				perList.Add(Android.Manifest.Permission.ReadPhoneState);
				perList.Add(Android.Manifest.Permission.RecordAudio);
				perList.Add(Android.Manifest.Permission.WriteExternalStorage);

				perList.Add(Android.Manifest.Permission.BluetoothAdmin);
				perList.Add(Android.Manifest.Permission.ReadExternalStorage);
				perList.Add(Android.Manifest.Permission.Camera);
            // Bluetooth scan and connect became runtime permissions in API 31, and media reads and
            // notification posting in API 33, so each group is listed only from its release on.
            if ((int)Android.OS.Build.VERSION.SdkInt >= 31)
            {
                perList.Add("android.permission.BLUETOOTH_SCAN");
                perList.Add("android.permission.BLUETOOTH_CONNECT");

            }
            if ((int)Android.OS.Build.VERSION.SdkInt >= 33)
            {
                perList.Add("android.permission.READ_MEDIA_IMAGES");
                perList.Add("android.permission.READ_MEDIA_VIDEO");
                perList.Add("android.permission.READ_MEDIA_AUDIO");
                perList.Add("android.permission.POST_NOTIFICATIONS");

            }
            return perList.ToArray(); } }
		/// <summary>
		/// Single-purpose arrays for requesting one capability at a time.
		/// </summary>
		public static string[] PermissionsPhoneState = { Android.Manifest.Permission.ModifyAudioSettings};
		public static string[] PermissionsAudio = { Android.Manifest.Permission.RecordAudio };
		public static string[] PermissionsCallPhone = { Android.Manifest.Permission.CallPhone };
		public static string[] PermissionsCall = { Android.Manifest.Permission.ReadPhoneState };
		public static string[] PermissionsWrite = { Android.Manifest.Permission.WriteExternalStorage };
		public static string[] PermissionsRead = { Android.Manifest.Permission.ReadExternalStorage };
		public static string[] PermissionsNotification = { "android.permission.POST_NOTIFICATIONS" };
		public static string[] PermissionsCamera = {  Android.Manifest.Permission.Camera};
		public static string[] PermissionsBattery = { Android.Manifest.Permission.RequestIgnoreBatteryOptimizations };
	}
}
