// Stand-in for the Android platform: the host's side of what another app answers for StartActivityForResult
// (a file chooser, the gallery, the camera app) and of the system's Bluetooth prompt. An intent that names
// no activity of the app is printed; when it was started for a result it waits for the host's answer
// (Answer: a file the person picked or photographed, or none). The Bluetooth enable prompt is answered at once
// as a person who allows it: the radio goes on and the result is Ok.
using System.IO;
using Android.App;
using Android.Content;

namespace AndroidHost
{
    public static class Results
    {
        static Activity _from;
        static Intent _intent;
        static int _requestCode;

        internal static void Started(Context from, Intent intent, int requestCode)
        {
            Device.Show("StartActivity: " + intent);
            if (intent?.Action == Android.Bluetooth.BluetoothAdapter.ActionRequestEnable)
            {
                Android.Bluetooth.BluetoothAdapter.DefaultAdapter.Switch(true);
                if (requestCode >= 0 && from is Activity a)
                    Android.OS.Looper.MainLooper.Enqueue(() => a.PerformActivityResult(requestCode, Result.Ok, null), 0, null);
                return;
            }
            if (requestCode >= 0 && from is Activity activity)
                (_from, _intent, _requestCode) = (activity, intent, requestCode);
        }

        /// <summary>The intent waiting for an answer, or null.</summary>
        public static Intent Pending => _intent;

        /// <summary>Answers the pending request on the main thread: a capture intent gets the file written to its
        /// EXTRA_OUTPUT and Ok; a chooser, gallery or document request gets Ok with the file's URI; a null path cancels.
        /// False when nothing is pending.</summary>
        public static bool Answer(string path)
        {
            var (from, intent, code) = (_from, _intent, _requestCode);
            if (intent == null)
                return false;
            _from = null;
            _intent = null;
            Intent data = null;
            var result = path == null ? Result.Canceled : Result.Ok;
            if (path != null && (intent.Action == Android.Provider.MediaStore.ActionImageCapture || intent.Action == Android.Provider.MediaStore.ActionVideoCapture))
            {
                var output = intent.GetParcelableExtra(Android.Provider.MediaStore.ExtraOutput) as Android.Net.Uri;
                var target = output == null ? null : output.Scheme == "content" && output.Path.StartsWith("/files/") ? output.Path.Substring(6) : output.Path;
                if (target != null)
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(target));
                    File.Copy(path, target, true);
                }
                else
                    data = new Intent().SetData(Android.Net.Uri.FromFile(new Java.IO.File(path)));
            }
            else if (path != null)
                data = new Intent().SetData(Android.Net.Uri.FromFile(new Java.IO.File(Path.GetFullPath(path))));
            Android.OS.Looper.MainLooper.Enqueue(() => from.PerformActivityResult(code, result, data), 0, null);
            return true;
        }
    }
}
