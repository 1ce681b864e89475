// Stand-in for the Telo TE300K's sub-display: its system service "sublcd" (the Java class android.os.SublcdManager,
// which the app binds in 002). A Java object that the platform serves: drawText puts a text in its rectangle (over
// what was there), clearArea and clearContentArea wipe; AndroidHost.SubDisplay gives what it shows, top to bottom.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Android.OS
{
    internal sealed class Sublcd : Android.Runtime.JavaSide
    {
        internal static Sublcd Shown;

        internal readonly List<(int X, int Y, int W, int H, string Text)> Texts = new List<(int, int, int, int, string)>();

        internal static Java.Lang.Object Service() =>
            Build.Model?.IndexOf("te300k", StringComparison.OrdinalIgnoreCase) >= 0 ? Android.Runtime.JNIEnv.Serve(Shown = new Sublcd(), "android/os/SublcdManager") : null;

        internal override object Call(string method, object[] args)
        {
            lock (Texts)
                switch (method)
                {
                    case "drawText":
                        Clear((int)args[1], (int)args[2], (int)args[3], (int)args[4]);
                        Texts.Add(((int)args[1], (int)args[2], (int)args[3], (int)args[4], args[6] as string ?? ""));
                        return 0;
                    case "clearArea":
                        Clear((int)args[1], (int)args[2], (int)args[3], (int)args[4]);
                        return 0;
                    case "clearContentArea":
                        Texts.Clear();
                        return 0;
                    case "registerEvent":
                    case "unregisterEvent":
                    case "hideStatus":
                        return true;
                    default:
                        return 0;
                }
        }

        void Clear(int x, int y, int w, int h) => Texts.RemoveAll(t => t.X < x + w && x < t.X + t.W && t.Y < y + h && y < t.Y + t.H);
    }
}

namespace AndroidHost
{
    /// <summary>The device's sub-display (a Telo's), once the app has asked for it.</summary>
    public static class SubDisplay
    {
        /// <summary>The texts it shows, top to bottom; null on a device without one or before the app asked for it.</summary>
        public static IReadOnlyList<string> Texts
        {
            get
            {
                var shown = Android.OS.Sublcd.Shown;
                if (shown == null)
                    return null;
                lock (shown.Texts)
                    return shown.Texts.OrderBy(t => t.Y).ThenBy(t => t.X).Select(t => t.Text).ToList();
            }
        }
    }
}
