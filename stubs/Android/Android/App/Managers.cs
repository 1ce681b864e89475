// Stand-in for the Android platform (Mono.Android): system managers of android.app (ActivityManager,
// KeyguardManager, UiModeManager). The app's own process is the only one running; the screen is not locked.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.OS;
using Android.Runtime;

namespace Android.App
{
    public enum Importance
    {
        Foreground = 100,
        ForegroundService = 125,
        Visible = 200,
        Service = 300,
        Cached = 400,
        Gone = 1000,
    }

    public class ActivityManager : Java.Lang.Object
    {
        public class RunningAppProcessInfo : Java.Lang.Object
        {
            public string ProcessName { get; set; }
            public int Pid { get; set; }
            public Importance Importance { get; set; }
        }

        public class RunningServiceInfo : Java.Lang.Object
        {
            public ComponentName Service { get; set; }
            public bool Foreground { get; set; }
            public bool Started { get; set; } = true;
            public int Pid { get; set; }
        }

        public class RunningTaskInfo : Java.Lang.Object
        {
            public ComponentName TopActivity { get; set; }
            public ComponentName BaseActivity { get; set; }
            public int NumActivities { get; set; }
        }

        public class MemoryInfo : Java.Lang.Object
        {
            public long AvailMem { get; set; } = 2L << 30;
            public long TotalMem { get; set; } = 4L << 30;
            public bool LowMemory { get; set; }
        }

        /// <summary>The app's process: foreground when an activity is shown.</summary>
        public IList<RunningAppProcessInfo> RunningAppProcesses => new List<RunningAppProcessInfo>
        {
            new RunningAppProcessInfo
            {
                ProcessName = AndroidHost.Device.PackageName,
                Pid = Process.MyPid(),
                Importance = AndroidHost.Activities.Current != null ? Importance.Foreground : Importance.Service,
            },
        };

        /// <summary>The app's running services.</summary>
        public IList<RunningServiceInfo> GetRunningServices(int maxNum) => AndroidHost.Services.Running
            .Select(s => new RunningServiceInfo { Service = new ComponentName(s, s.GetType()), Foreground = s.ForegroundId != 0, Pid = Process.MyPid() })
            .Take(maxNum).ToList();

        /// <summary>The app's one task (its activity stack).</summary>
        public IList<RunningTaskInfo> GetRunningTasks(int maxNum)
        {
            var stack = AndroidHost.Activities.Stack;
            if (stack.Count == 0)
                return new List<RunningTaskInfo>();
            return new List<RunningTaskInfo>
            {
                new RunningTaskInfo
                {
                    TopActivity = new ComponentName(stack[stack.Count - 1], stack[stack.Count - 1].GetType()),
                    BaseActivity = new ComponentName(stack[0], stack[0].GetType()),
                    NumActivities = stack.Count,
                },
            };
        }

        public class AppTask : Java.Lang.Object
        {
            public void FinishAndRemoveTask()
            {
                var stack = AndroidHost.Activities.Stack;
                if (stack.Count > 0)
                    stack[stack.Count - 1].FinishAndRemoveTask();
            }

            public void MoveToFront() { }
        }

        /// <summary>The app's one task while it has activities.</summary>
        public IList<AppTask> AppTasks => !AndroidHost.Activities.HasTask ? new List<AppTask>() : new List<AppTask> { new AppTask() };

        public void KillBackgroundProcesses(string packageName) { }

        public void MoveTaskToFront(int taskId, MoveTaskFlags flags) { }

        public void GetMemoryInfo(MemoryInfo outInfo) { }

        public bool IsLowRamDevice => false;

        public int MemoryClass => 256;
    }

    [Flags]
    public enum MoveTaskFlags
    {
        WithHome = 1,
        NoUserAction = 2,
    }

    public class KeyguardManager : Java.Lang.Object
    {
        public abstract class KeyguardDismissCallback : Java.Lang.Object
        {
            public virtual void OnDismissCancelled() { }
            public virtual void OnDismissError() { }
            public virtual void OnDismissSucceeded() { }
        }

        public bool IsKeyguardLocked => false;

        public bool IsDeviceLocked => false;

        public bool IsKeyguardSecure => false;

        public bool InKeyguardRestrictedInputMode() => false;

        /// <summary>The screen is not locked: the callback hears "succeeded" on the main thread.</summary>
        public void RequestDismissKeyguard(Activity activity, KeyguardDismissCallback callback)
        {
            if (callback != null)
                Looper.MainLooper.Enqueue(callback.OnDismissSucceeded, 0, null);
        }
    }

    public enum UiNightMode
    {
        Auto = 0,
        No = 1,
        Yes = 2,
        Custom = 3,
    }

    public class UiModeManager : Java.Lang.Object
    {
        public UiNightMode NightMode { get; set; } = UiNightMode.No;

        public Android.Content.Res.UiMode CurrentModeType => (Android.Content.Res.UiMode)1;
    }
}

namespace Android.OS
{
    public sealed class VibrationEffect : Java.Lang.Object
    {
        public const int DefaultAmplitude = -1;

        VibrationEffect(long millis) { Millis = millis; }

        internal long Millis { get; }

        public static VibrationEffect CreateOneShot(long milliseconds, int amplitude) => new VibrationEffect(milliseconds);

        public static VibrationEffect CreateWaveform(long[] timings, int repeat) => new VibrationEffect(timings == null ? 0 : System.Linq.Enumerable.Sum(timings));

        public static VibrationEffect CreatePredefined(int effectId) => new VibrationEffect(30);
    }

    /// <summary>The vibrator: there is one; a vibration prints one line.</summary>
    public class Vibrator : Java.Lang.Object
    {
        public bool HasVibrator => true;

        public bool HasAmplitudeControl => true;

        public void Vibrate(long milliseconds) => AndroidHost.Device.Show("vibration: " + milliseconds + " ms");

        public void Vibrate(long[] pattern, int repeat) => Vibrate(pattern == null ? 0 : System.Linq.Enumerable.Sum(pattern));

        public void Vibrate(VibrationEffect vibe) => Vibrate(vibe?.Millis ?? 0);

        public void Vibrate(VibrationEffect vibe, Android.Media.AudioAttributes attributes) => Vibrate(vibe);

        public void Cancel() { }
    }

    public class VibratorManager : Java.Lang.Object
    {
        public Vibrator DefaultVibrator { get; } = new Vibrator();
    }
}

namespace Android.OS.Storage
{
    public class StorageManager : Java.Lang.Object
    {
        public IList<StorageVolume> StorageVolumes => new List<StorageVolume> { new StorageVolume() };

        public StorageVolume PrimaryStorageVolume => new StorageVolume();
    }

    public class StorageVolume : Java.Lang.Object
    {
        public bool IsPrimary => true;

        public bool IsRemovable => false;

        public string State => "mounted";

        public Java.IO.File Directory => Android.OS.Environment.ExternalStorageDirectory;
    }
}

namespace Android.Content
{
    public class ClipData : Java.Lang.Object
    {
        readonly List<Item> _items = new List<Item>();

        public ClipData(string label, string[] mimeTypes, Item item)
        {
            Label = label;
            _items.Add(item);
        }

        public string Label { get; }

        public int ItemCount => _items.Count;

        public Item GetItemAt(int index) => _items[index];

        public static ClipData NewPlainText(string label, string text) => new ClipData(label, new[] { "text/plain" }, new Item(text));

        public class Item : Java.Lang.Object
        {
            public Item(string text) { Text = text; }
            public string Text { get; }
            public Android.Net.Uri Uri => null;
            public string CoerceToText(Context context) => Text;
        }
    }

    /// <summary>The clipboard keeps the last clip set.</summary>
    public class ClipboardManager : Java.Lang.Object
    {
        public ClipData PrimaryClip { get; set; }

        public bool HasPrimaryClip => PrimaryClip != null;

        public void SetPrimaryClip(ClipData clip) => PrimaryClip = clip;

        public void ClearPrimaryClip() => PrimaryClip = null;
    }
}
