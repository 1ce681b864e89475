/*
 * Receives package removal broadcasts and offers helpers for deleting app files and opening
 * preferences. The attributes declare a non-exported receiver for four package actions with the
 * package data scheme. GetIntentFilter builds a filter for the three removal actions with the same
 * scheme. OnReceive sends each removal action to RemoveAll. The deletion helpers swallow their own
 * errors.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;

namespace AndroidBase
{
    [BroadcastReceiverAttribute(Enabled = true, Exported = false, Name = "com.ralrenex.android.RemoveApp", Permission = "android.permission.BROADCAST_PACKAGE_REMOVED")]
    [IntentFilterAttribute(new string[] { "android.intent.action.PACKAGE_ADDED", "android.intent.action.PACKAGE_FULLY_REMOVED", "android.intent.action.PACKAGE_REMOVED", "android.intent.action.UNINSTALL_PACKAGE" }, DataScheme = "package")]
    public class RemoveApp : BroadcastReceiver
    {
        public RemoveApp()
        {

        }

        public IntentFilter GetIntentFilter
        {
            get
            {
                var res = new IntentFilter();
                try
                {
                    // Package broadcasts carry a package URI as their data, so without the data
                    // scheme added below they would not match this filter.
                    res.AddAction(Intent.ActionPackageFullyRemoved);
                    res.AddAction(Intent.ActionPackageRemoved);
                    res.AddAction(Intent.ActionUninstallPackage);
                    res.AddDataScheme("package");
                }
                catch { }
                return res;
            }
        }

        public override void OnReceive(Context context, Intent intent)
        {
            try
            {

                // The three removal actions share the same handling; PACKAGE_ADDED and any other
                // action match no case and do nothing.
                switch (intent.Action)
                {
                    case Intent.ActionPackageRemoved:
                        {
                            RemoveAll(context);
                            break;
                        }
                    case Intent.ActionPackageFullyRemoved:
                        {
                            RemoveAll(context);
                            break;
                        }
                    case Intent.ActionUninstallPackage:
                        {
                            RemoveAll(context);
                            break;
                        }
                }
            }
            catch (Exception ex)
            {
                var b = ex.StackTrace;
                EventManager.AddLog?.Invoke(b, LogsState.Error);
            }
        }

        public bool GetWritePermission(Context context)
        {
            try
            {
                // Below API 23, permissions are granted at install, so only newer versions need
                // the runtime check, and a null context returns false only on that path.
                if (Build.VERSION.SdkInt >= BuildVersionCodes.M)
                {
                    if (context == null)
                        return false;
                    if (AndroidX.Core.Content.ContextCompat.CheckSelfPermission(context, Android.Manifest.Permission.WriteExternalStorage) != Android.Content.PM.Permission.Granted)
                    {
                        return false;
                    }
                }
                return true;
            }
            catch
            {
                // An exception during the check counts as not granted.
                return false;
            }
        }

        public void DeleteAll(Context context)
        {
            try
            {

                if (!GetWritePermission(context))
                    return;

                // The app-specific external files directory is deleted with all its contents; a
                // null result or any IO failure ends in the empty catch.
                var path = context.GetExternalFilesDir(null).AbsolutePath;
                if (System.IO.Directory.Exists(path))
                {
                    System.IO.Directory.Delete(path, true);
                }
            }
            catch { }
        }

        // Recursively deletes the given directory: a missing path does nothing, and errors are
        // swallowed.
        public static void DeleteDirectory(string sInDir)
        {
            try
            {
                if (System.IO.Directory.Exists(sInDir))
                {
                    System.IO.Directory.Delete(sInDir, true);
                }
            }
            catch { }
        }


        public void RemoveAll(Context context)
        {
        }

        public ISharedPreferences GetPlayerPrefs
        {
            get
            {
                // Opens the private preferences file named MyApp from the application context, not
                // from a context passed in by the caller.
                return global::Android.App.Application.Context.GetSharedPreferences("MyApp", FileCreationMode.Private);
            }
        }

    }
}
