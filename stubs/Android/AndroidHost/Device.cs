// Stand-in for the Android platform: the host's side of the device. Nothing here is Android API; it is what a
// launcher or a test uses to set the device up (storage folder, model) and to see what the platform printed.
using System;
using System.IO;

namespace AndroidHost
{
    public static class Device
    {
        static string _root;

        /// <summary>The folder that stands for the device's storage (internal data under data/, external under sdcard/).
        /// Default: ANDROID_STANDIN_ROOT, else a folder under the temp directory.</summary>
        public static string Root
        {
            get
            {
                if (_root == null)
                {
                    var env = System.Environment.GetEnvironmentVariable("ANDROID_STANDIN_ROOT");
                    _root = string.IsNullOrEmpty(env) ? Path.Combine(Path.GetTempPath(), "android-standin") : env;
                }
                return _root;
            }
            set { _root = value; }
        }

        /// <summary>The application's package name.</summary>
        public static string PackageName { get; set; } = "com.standin.app";

        internal static string Dir(params string[] parts)
        {
            var p = Path.Combine(Root, Path.Combine(parts));
            Directory.CreateDirectory(p);
            return p;
        }

        /// <summary>One line for what the platform shows or does (toasts, dialogs, notifications, started intents).</summary>
        public static Action<string> Print = line => Console.WriteLine(line);

        internal static void Show(string line) => Print?.Invoke(line);
    }
}
