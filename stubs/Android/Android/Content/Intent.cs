// Stand-in for the Android platform (Mono.Android): android.content.Intent, IntentFilter, ComponentName.
using System;
using System.Collections.Generic;
using Android.OS;

namespace Android.Content
{
    [Flags]
    public enum ActivityFlags
    {
        ClearTop = 67108864,
        NewTask = 268435456,
        SingleTop = 536870912,
        NoHistory = 1073741824,
        ReorderToFront = 131072,
        ClearTask = 32768,
        ExcludeFromRecents = 8388608,
        BroughtToFront = 4194304,
        ResetTaskIfNeeded = 2097152,
        ClearWhenTaskReset = 524288,
        NewDocument = 524288,
        MultipleTask = 134217728,
        FromBackground = 4,
        IncludeStoppedPackages = 32,
        ReceiverForeground = 268435456,
        NoAnimation = 65536,
        GrantReadUriPermission = 1,
        GrantWriteUriPermission = 2,
    }

    public class ComponentName : Java.Lang.Object
    {
        public ComponentName(string pkg, string cls) { PackageName = pkg; ClassName = cls; }
        public ComponentName(Context pkg, Type cls) { PackageName = pkg?.PackageName; ClassName = cls.FullName; ManagedType = cls; }
        public ComponentName(Context pkg, string cls) { PackageName = pkg?.PackageName; ClassName = cls; }
        public string PackageName { get; }
        public string ClassName { get; }
        internal Type ManagedType { get; }
    }

    public class Intent : Java.Lang.Object, IParcelable
    {
        public const string ActionMain = "android.intent.action.MAIN";
        public const string ActionView = "android.intent.action.VIEW";
        public const string ActionSend = "android.intent.action.SEND";
        public const string ActionDial = "android.intent.action.DIAL";
        public const string ActionOpenDocument = "android.intent.action.OPEN_DOCUMENT";
        public const string ActionGetContent = "android.intent.action.GET_CONTENT";
        public const string ActionUninstallPackage = "android.intent.action.UNINSTALL_PACKAGE";
        public const string ActionShutdown = "android.intent.action.ACTION_SHUTDOWN";
        public const string ActionReboot = "android.intent.action.REBOOT";
        public const string ActionBootCompleted = "android.intent.action.BOOT_COMPLETED";
        public const string ActionPackageRemoved = "android.intent.action.PACKAGE_REMOVED";
        public const string ActionPackageFullyRemoved = "android.intent.action.PACKAGE_FULLY_REMOVED";
        public const string ActionHeadsetPlug = "android.intent.action.HEADSET_PLUG";
        public const string ActionMediaButton = "android.intent.action.MEDIA_BUTTON";
        public const string ActionCallButton = "android.intent.action.CALL_BUTTON";
        public const string ActionVoiceCommand = "android.intent.action.VOICE_COMMAND";
        public const string ActionSearchLongPress = "android.intent.action.SEARCH_LONG_PRESS";
        public const string ActionAssist = "android.intent.action.ASSIST";
        public const string ActionCall = "android.intent.action.CALL";
        public const string ActionSendto = "android.intent.action.SENDTO";
        public const string ActionPick = "android.intent.action.PICK";
        public const string ActionScreenOn = "android.intent.action.SCREEN_ON";
        public const string ActionScreenOff = "android.intent.action.SCREEN_OFF";
        public const string ActionUserPresent = "android.intent.action.USER_PRESENT";
        public const string ActionBatteryChanged = "android.intent.action.BATTERY_CHANGED";
        public const string ActionLocaleChanged = "android.intent.action.LOCALE_CHANGED";
        public const string ActionTimezoneChanged = "android.intent.action.TIMEZONE_CHANGED";
        public const string ActionTimeChanged = "android.intent.action.TIME_SET";
        public const string ActionAirplaneModeChanged = "android.intent.action.AIRPLANE_MODE";
        public const string ActionMyPackageReplaced = "android.intent.action.MY_PACKAGE_REPLACED";
        public const string ActionCloseSystemDialogs = "android.intent.action.CLOSE_SYSTEM_DIALOGS";
        public const string ExtraAssistContext = "android.intent.extra.ASSIST_CONTEXT";
        public const string ExtraText = "android.intent.extra.TEXT";
        public const string ExtraStream = "android.intent.extra.STREAM";
        public const string ExtraSubject = "android.intent.extra.SUBJECT";
        public const string ExtraEmail = "android.intent.extra.EMAIL";
        public const string ExtraMimeTypes = "android.intent.extra.MIME_TYPES";
        public const string ExtraAllowMultiple = "android.intent.extra.ALLOW_MULTIPLE";
        public const string ExtraLocalOnly = "android.intent.extra.LOCAL_ONLY";
        public const string CategoryHome = "android.intent.category.HOME";
        public const string CategoryDefault = "android.intent.category.DEFAULT";
        public const string CategoryLauncher = "android.intent.category.LAUNCHER";
        public const string CategoryOpenable = "android.intent.category.OPENABLE";
        public const string ExtraKeyEvent = "android.intent.extra.KEY_EVENT";
        public const string ExtraInitialIntents = "android.intent.extra.INITIAL_INTENTS";
        public const string ExtraIntent = "android.intent.extra.INTENT";
        public const string ExtraTitle = "android.intent.extra.TITLE";

        Bundle _extras;
        readonly List<string> _categories = new List<string>();

        public Intent() { }
        public Intent(string action) { Action = action; }
        public Intent(string action, Android.Net.Uri uri) { Action = action; Data = uri; }
        public Intent(Context packageContext, Type type) { Component = new ComponentName(packageContext, type); }
        public Intent(Intent o)
        {
            if (o == null) return;
            Action = o.Action; Data = o.Data; Type = o.Type; Component = o.Component; Flags = o.Flags;
            _categories.AddRange(o._categories);
            if (o._extras != null) _extras = new Bundle(o._extras);
        }

        public string Action { get; set; }
        public Android.Net.Uri Data { get; set; }
        public string Type { get; set; }
        public ComponentName Component { get; set; }
        public ActivityFlags Flags { get; set; }
        public ICollection<string> Categories => _categories;

        /// <summary>The extras, or null when none were put (as on Android).</summary>
        public Bundle Extras => _extras == null || _extras.IsEmpty ? null : new Bundle(_extras);

        Bundle E => _extras ??= new Bundle();

        public Intent SetAction(string action) { Action = action; return this; }
        public Intent SetData(Android.Net.Uri data) { Data = data; return this; }
        public Intent SetType(string type) { Type = type; return this; }
        public Intent SetDataAndType(Android.Net.Uri data, string type) { Data = data; Type = type; return this; }
        public Intent SetClass(Context packageContext, Type cls) { Component = new ComponentName(packageContext, cls); return this; }
        public Intent SetComponent(ComponentName component) { Component = component; return this; }
        public Intent SetFlags(ActivityFlags flags) { Flags = flags; return this; }
        public Intent AddFlags(ActivityFlags flags) { Flags |= flags; return this; }
        public Intent AddCategory(string category) { if (!_categories.Contains(category)) _categories.Add(category); return this; }

        public Intent PutExtra(string name, string value) { E.PutRaw(name, value); return this; }
        public Intent PutExtra(string name, int value) { E.PutRaw(name, value); return this; }
        public Intent PutExtra(string name, long value) { E.PutRaw(name, value); return this; }
        public Intent PutExtra(string name, bool value) { E.PutRaw(name, value); return this; }
        public Intent PutExtra(string name, double value) { E.PutRaw(name, value); return this; }
        public Intent PutExtra(string name, float value) { E.PutRaw(name, value); return this; }
        public Intent PutExtra(string name, byte[] value) { E.PutRaw(name, value); return this; }
        public Intent PutExtra(string name, string[] value) { E.PutRaw(name, value); return this; }
        public Intent PutExtra(string name, int[] value) { E.PutRaw(name, value); return this; }
        public Intent PutExtra(string name, Bundle value) { E.PutRaw(name, value); return this; }
        public Intent PutExtra(string name, IParcelable value) { E.PutRaw(name, value); return this; }
        public Intent PutExtra(string name, IParcelable[] value) { E.PutRaw(name, value); return this; }
        public Intent PutExtra(string name, Java.Lang.Object[] value) { E.PutRaw(name, value); return this; }
        public Intent PutExtras(Bundle extras) { if (extras != null) foreach (var k in extras.KeySet()) E.PutRaw(k, extras.Raw(k)); return this; }

        public bool HasExtra(string name) => _extras != null && _extras.ContainsKey(name);
        public string GetStringExtra(string name) => _extras?.Raw(name) as string;
        public int GetIntExtra(string name, int defaultValue) => _extras?.Raw(name) is int i ? i : defaultValue;
        public bool GetBooleanExtra(string name, bool defaultValue) => _extras?.Raw(name) is bool b ? b : defaultValue;
        public Java.Lang.Object GetParcelableExtra(string name) => _extras?.Raw(name) as Java.Lang.Object;
        public IParcelable[] GetParcelableArrayExtra(string name) => _extras?.Raw(name) as IParcelable[];
        public long GetLongExtra(string name, long defaultValue) => _extras?.Raw(name) is long l ? l : defaultValue;
        public double GetDoubleExtra(string name, double defaultValue) => _extras?.Raw(name) is double d ? d : defaultValue;
        public float GetFloatExtra(string name, float defaultValue) => _extras?.Raw(name) is float f ? f : defaultValue;
        public byte[] GetByteArrayExtra(string name) => _extras?.Raw(name) as byte[];
        public int[] GetIntArrayExtra(string name) => _extras?.Raw(name) as int[];
        public string[] GetStringArrayExtra(string name) => _extras?.Raw(name) as string[];
        public Bundle GetBundleExtra(string name) => _extras?.Raw(name) as Bundle;
        public void RemoveExtra(string name) => _extras?.Remove(name);
        public Intent SetPackage(string packageName) { Package = packageName; return this; }
        public Intent SetClassName(Context packageContext, string className) { Component = new ComponentName(packageContext, className); return this; }
        public Intent SetClassName(string packageName, string className) { Component = new ComponentName(packageName, className); return this; }
        public string Package { get; set; }
        public string Scheme => Data?.Scheme;
        public ClipData ClipData { get; set; }

        public static Intent CreateChooser(Intent target, string title)
        {
            var i = new Intent("android.intent.action.CHOOSER");
            i.PutExtra(ExtraIntent, target);
            i.PutExtra(ExtraTitle, title);
            return i;
        }

        public override string ToString() => "Intent { act=" + Action + (Component != null ? " cmp=" + Component.ClassName : "") + (Data != null ? " dat=" + Data : "") + " }";
    }

    public class IntentFilter : Java.Lang.Object
    {
        readonly List<string> _actions = new List<string>();
        readonly List<string> _categories = new List<string>();
        readonly List<string> _schemes = new List<string>();

        public IntentFilter() { }
        public IntentFilter(string action) { AddAction(action); }

        public int Priority { get; set; }

        public void AddAction(string action) { if (!_actions.Contains(action)) _actions.Add(action); }
        public void AddCategory(string category) { if (!_categories.Contains(category)) _categories.Add(category); }
        public void AddDataScheme(string scheme) { if (!_schemes.Contains(scheme)) _schemes.Add(scheme); }

        internal bool Matches(Intent intent) => intent?.Action != null && _actions.Contains(intent.Action)
            && (_schemes.Count == 0 || _schemes.Contains(intent.Data?.Scheme));
    }
}
