// Stand-in for the Android platform (Mono.Android): notifications (Notification, its Builder and styles,
// NotificationManager, channels), PendingIntent and AlarmManager. A posted notification prints one line (its title,
// text and an inbox style's lines, as the expanded notification shows them) and
// is kept in AndroidHost.Notifications (Last is the newest); PendingIntent.Send does what the intent was made
// for (start the activity, send the broadcast, start the service); an alarm sends its PendingIntent when due.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.OS;
using Android.Runtime;

namespace Android.App
{
    public enum NotificationImportance
    {
        Unspecified = -1000,
        None = 0,
        Min = 1,
        Low = 2,
        Default = 3,
        High = 4,
        Max = 5,
    }

    public enum NotificationVisibility
    {
        Secret = -1,
        Private = 0,
        Public = 1,
    }

    public enum NotificationPriority
    {
        Min = -2,
        Low = -1,
        Default = 0,
        High = 1,
        Max = 2,
    }

    [Flags]
    public enum NotificationDefaults
    {
        All = -1,
        Sound = 1,
        Vibrate = 2,
        Lights = 4,
    }

    [Flags]
    public enum NotificationFlags
    {
        ShowLights = 1,
        OngoingEvent = 2,
        Insistent = 4,
        OnlyAlertOnce = 8,
        AutoCancel = 16,
        NoClear = 32,
        ForegroundService = 64,
    }

    [Flags]
    public enum PendingIntentFlags
    {
        Mutable = 33554432,
        Immutable = 67108864,
        UpdateCurrent = 134217728,
        CancelCurrent = 268435456,
        NoCreate = 536870912,
        OneShot = 1073741824,
    }

    public enum InterruptionFilter
    {
        Unknown = 0,
        All = 1,
        Priority = 2,
        None = 3,
        Alarms = 4,
    }

    public class Notification : Java.Lang.Object, IParcelable
    {
        public string ChannelId { get; internal set; }
        public string ContentTitle { get; internal set; }
        public string ContentText { get; internal set; }
        public PendingIntent ContentIntent { get; set; }
        public PendingIntent DeleteIntent { get; set; }
        public PendingIntent FullScreenIntent { get; set; }
        public NotificationFlags Flags { get; set; }
        public NotificationDefaults Defaults { get; set; }
        public long[] Vibrate { get; set; }
        public int Icon { get; internal set; }
        public long When { get; internal set; } = Java.Lang.JavaSystem.CurrentTimeMillis();
        public Android.Net.Uri Sound { get; internal set; }
        public Bundle Extras { get; } = new Bundle();
        public Action[] Actions { get; internal set; } = new Action[0];
        internal Style NotificationStyle;

        public override string ToString() => "Notification: " + ContentTitle + (string.IsNullOrEmpty(ContentText) ? "" : ": " + ContentText)
            + (NotificationStyle is InboxStyle inbox ? " (expanded: " + string.Join(" | ", inbox.Lines) + ")" : "");

        public class Action : Java.Lang.Object
        {
            public Action(int icon, string title, PendingIntent intent) { Icon = icon; Title = title; ActionIntent = intent; }
            public Action(int icon, Java.Lang.ICharSequence title, PendingIntent intent) : this(icon, title?.ToString(), intent) { }
            public int Icon { get; }
            public string Title { get; }
            public PendingIntent ActionIntent { get; }

            public class Builder : Java.Lang.Object
            {
                readonly Action _a;
                public Builder(int icon, string title, PendingIntent intent) { _a = new Action(icon, title, intent); }
                public Action Build() => _a;
            }
        }

        public abstract class Style : Java.Lang.Object
        {
            internal string Summary;
            internal string BigTitle;
        }

        public class BigTextStyle : Style
        {
            public BigTextStyle BigText(string cs) { BigTitle ??= null; Text = cs; return this; }
            internal string Text;
            public BigTextStyle SetBigContentTitle(string title) { BigTitle = title; return this; }
            public BigTextStyle SetSummaryText(string cs) { Summary = cs; return this; }
        }

        public class InboxStyle : Style
        {
            internal readonly List<string> Lines = new List<string>();
            public InboxStyle() { }
            public InboxStyle(Builder builder) { }
            public InboxStyle AddLine(string cs) { Lines.Add(cs); return this; }
            public InboxStyle SetBigContentTitle(string title) { BigTitle = title; return this; }
            public InboxStyle SetSummaryText(string cs) { Summary = cs; return this; }
        }

        public class Builder : Java.Lang.Object
        {
            readonly Notification _n = new Notification();

            public Builder(Context context) { }

            public Builder(Context context, string channelId) { _n.ChannelId = channelId; }

            public Builder SetSmallIcon(int icon) { _n.Icon = icon; return this; }
            public Builder SetSmallIcon(int icon, int level) { _n.Icon = icon; return this; }
            public Builder SetLargeIcon(Android.Graphics.Bitmap b) => this;
            public Builder SetContentTitle(string title) { _n.ContentTitle = title; return this; }
            public Builder SetContentText(string text) { _n.ContentText = text; return this; }
            public Builder SetSubText(string text) => this;
            public Builder SetTicker(string tickerText) => this;
            public Builder SetContentIntent(PendingIntent intent) { _n.ContentIntent = intent; return this; }
            public Builder SetDeleteIntent(PendingIntent intent) { _n.DeleteIntent = intent; return this; }
            public Builder SetFullScreenIntent(PendingIntent intent, bool highPriority) { _n.FullScreenIntent = intent; return this; }
            public Builder SetAutoCancel(bool autoCancel) { Flag(NotificationFlags.AutoCancel, autoCancel); return this; }
            public Builder SetOngoing(bool ongoing) { Flag(NotificationFlags.OngoingEvent, ongoing); return this; }
            public Builder SetOnlyAlertOnce(bool onlyAlertOnce) { Flag(NotificationFlags.OnlyAlertOnce, onlyAlertOnce); return this; }
            public Builder SetWhen(long when) { _n.When = when; return this; }
            public Builder SetShowWhen(bool show) => this;
            public Builder SetUsesChronometer(bool b) => this;
            public Builder SetPriority(int pri) => this;
            public Builder SetCategory(string category) => this;
            public Builder SetVisibility([GeneratedEnum] NotificationVisibility visibility) => this;
            public Builder SetColor(int argb) => this;
            public Builder SetColorized(bool colorize) => this;
            public Builder SetChannelId(string channelId) { _n.ChannelId = channelId; return this; }
            public Builder SetSound(Android.Net.Uri sound) { _n.Sound = sound; return this; }
            public Builder SetSound(Android.Net.Uri sound, Android.Media.AudioAttributes audioAttributes) { _n.Sound = sound; return this; }
            public Builder SetSound(Android.Net.Uri sound, Android.Media.Stream streamType) { _n.Sound = sound; return this; }
            public Builder SetDefaults([GeneratedEnum] NotificationDefaults defaults) { _n.Defaults = defaults; return this; }
            public Builder SetVibrate(long[] pattern) { _n.Vibrate = pattern; return this; }
            public Builder SetLights(int argb, int onMs, int offMs) => this;
            public Builder SetNumber(int number) => this;
            public Builder SetGroup(string groupKey) => this;
            public Builder SetGroupSummary(bool isGroupSummary) => this;
            public Builder SetProgress(int max, int progress, bool indeterminate) => this;
            public Builder SetStyle(Style style) { _n.NotificationStyle = style; return this; }
            public Builder SetExtras(Bundle extras) => this;
            public Builder SetCustomContentView(Android.Widget.RemoteViews contentView) => this;
            public Builder SetContent(Android.Widget.RemoteViews views) => this;
            public Builder SetTimeoutAfter(long durationMs) => this;
            public Builder AddAction(Action action) { _n.Actions = _n.Actions.Concat(new[] { action }).ToArray(); return this; }
            public Builder AddAction(int icon, string title, PendingIntent intent) => AddAction(new Action(icon, title, intent));
            public Notification Build() => _n;
            public Notification Notification => _n;

            void Flag(NotificationFlags f, bool on) => _n.Flags = on ? _n.Flags | f : _n.Flags & ~f;
        }
    }

    public class NotificationChannel : Java.Lang.Object, IParcelable
    {
        public NotificationChannel(string id, string name, [GeneratedEnum] NotificationImportance importance) { Id = id; Name = name; Importance = importance; }
        public NotificationChannel(string id, Java.Lang.ICharSequence name, [GeneratedEnum] NotificationImportance importance) : this(id, name?.ToString(), importance) { }

        public string Id { get; }
        public string Name { get; set; }
        public NotificationImportance Importance { get; set; }
        public string Description { get; set; }
        public NotificationVisibility LockscreenVisibility { get; set; }
        public Android.Net.Uri Sound { get; private set; }
        public bool ShouldVibrate() => _vibrate;
        bool _vibrate;

        public void SetSound(Android.Net.Uri sound, Android.Media.AudioAttributes audioAttributes) => Sound = sound;
        public void EnableVibration(bool vibration) => _vibrate = vibration;
        public void EnableLights(bool lights) { }
        public void SetVibrationPattern(long[] pattern) { }
        public void SetShowBadge(bool showBadge) { }
        public void SetBypassDnd(bool bypassDnd) { }
        public int LightColor { get; set; }
    }

    public class StatusBarNotification : Java.Lang.Object
    {
        internal StatusBarNotification(int id, string tag, Notification n) { Id = id; Tag = tag; Notification = n; }
        public int Id { get; }
        public string Tag { get; }
        public Notification Notification { get; }
        public string PackageName => AndroidHost.Device.PackageName;
    }

    public class NotificationManager : Java.Lang.Object
    {
        public const string ActionInterruptionFilterChanged = "android.app.action.INTERRUPTION_FILTER_CHANGED";
        public const string ActionNotificationPolicyAccessGrantedChanged = "android.app.action.NOTIFICATION_POLICY_ACCESS_GRANTED_CHANGED";

        readonly Dictionary<string, NotificationChannel> _channels = new Dictionary<string, NotificationChannel>();

        public static NotificationManager FromContext(Context context) => (NotificationManager)context.GetSystemService(Context.NotificationService);

        public void Notify(int id, Notification notification) => AndroidHost.Notifications.Post(id, null, notification);

        public void Notify(string tag, int id, Notification notification) => AndroidHost.Notifications.Post(id, tag, notification);

        public void Cancel(int id) => AndroidHost.Notifications.Cancel(id, null);

        public void Cancel(string tag, int id) => AndroidHost.Notifications.Cancel(id, tag);

        public void CancelAll() => AndroidHost.Notifications.CancelAll();

        public StatusBarNotification[] GetActiveNotifications() => AndroidHost.Notifications.Active.ToArray();

        public void CreateNotificationChannel(NotificationChannel channel)
        {
            lock (_channels)
                _channels[channel.Id] = channel;
        }

        public NotificationChannel GetNotificationChannel(string channelId)
        {
            lock (_channels)
                return channelId != null && _channels.TryGetValue(channelId, out var c) ? c : null;
        }

        public NotificationChannel GetNotificationChannel(string channelId, string conversationId) => GetNotificationChannel(channelId);

        public void DeleteNotificationChannel(string channelId)
        {
            lock (_channels)
                _channels.Remove(channelId ?? "");
        }

        public IList<NotificationChannel> NotificationChannels
        {
            get { lock (_channels) return _channels.Values.ToList(); }
        }

        public bool AreNotificationsEnabled() => true;

        public bool IsNotificationPolicyAccessGranted => true;

        public InterruptionFilter CurrentInterruptionFilter { get; private set; } = InterruptionFilter.All;

        public void SetInterruptionFilter(InterruptionFilter interruptionFilter) => CurrentInterruptionFilter = interruptionFilter;

        public NotificationImportance Importance => NotificationImportance.Default;
    }

    /// <summary>An intent to be sent later: Send starts the activity, sends the broadcast or starts the service.</summary>
    public sealed class PendingIntent : Java.Lang.Object, IParcelable
    {
        enum Kind { Activity, Broadcast, Service, ForegroundService }

        readonly Kind _kind;
        readonly Context _context;
        internal readonly int RequestCode;
        internal readonly Intent Intent;

        PendingIntent(Kind kind, Context context, int requestCode, Intent intent)
        {
            _kind = kind;
            _context = context ?? Application.Context;
            RequestCode = requestCode;
            Intent = intent;
        }

        public static PendingIntent GetActivity(Context context, int requestCode, Intent intent, [GeneratedEnum] PendingIntentFlags flags) => new PendingIntent(Kind.Activity, context, requestCode, intent);

        public static PendingIntent GetActivity(Context context, int requestCode, Intent intent, [GeneratedEnum] PendingIntentFlags flags, Bundle options) => GetActivity(context, requestCode, intent, flags);

        public static PendingIntent GetBroadcast(Context context, int requestCode, Intent intent, [GeneratedEnum] PendingIntentFlags flags) => new PendingIntent(Kind.Broadcast, context, requestCode, intent);

        public static PendingIntent GetService(Context context, int requestCode, Intent intent, [GeneratedEnum] PendingIntentFlags flags) => new PendingIntent(Kind.Service, context, requestCode, intent);

        public static PendingIntent GetForegroundService(Context context, int requestCode, Intent intent, [GeneratedEnum] PendingIntentFlags flags) => new PendingIntent(Kind.ForegroundService, context, requestCode, intent);

        public string CreatorPackage => AndroidHost.Device.PackageName;

        public void Send()
        {
            switch (_kind)
            {
                case Kind.Activity: _context.StartActivity(Intent); break;
                case Kind.Broadcast: _context.SendBroadcast(Intent); break;
                default: _context.StartService(Intent); break;
            }
        }

        public void Send(int code) => Send();

        public void Cancel() { }

        /// <summary>Two pending intents are the same when their kind, request code and intent target/action are.</summary>
        internal bool SameAs(PendingIntent o) => o != null && o._kind == _kind && o.RequestCode == RequestCode &&
            o.Intent?.Action == Intent?.Action && o.Intent?.Component?.ClassName == Intent?.Component?.ClassName;

        public override string ToString() => "PendingIntent{" + _kind + " " + Intent + "}";
    }

    public enum AlarmType
    {
        RtcWakeup = 0,
        Rtc = 1,
        ElapsedRealtimeWakeup = 2,
        ElapsedRealtime = 3,
    }

    /// <summary>Alarms: when due (wall clock for Rtc types, SystemClock.ElapsedRealtime for the others) the PendingIntent is sent on the main thread.</summary>
    public class AlarmManager : Java.Lang.Object
    {
        public const string ActionNextAlarmClockChanged = "android.app.action.NEXT_ALARM_CLOCK_CHANGED";
        public const string ActionScheduleExactAlarmPermissionStateChanged = "android.app.action.SCHEDULE_EXACT_ALARM_PERMISSION_STATE_CHANGED";
        public const long IntervalFifteenMinutes = 900000;
        public const long IntervalHalfHour = 1800000;
        public const long IntervalHour = 3600000;
        public const long IntervalDay = 86400000;

        readonly List<PendingIntent> _set = new List<PendingIntent>();

        static long Delay(AlarmType type, long triggerAtMillis) =>
            type == AlarmType.Rtc || type == AlarmType.RtcWakeup ? triggerAtMillis - Java.Lang.JavaSystem.CurrentTimeMillis() : triggerAtMillis - SystemClock.ElapsedRealtime();

        void Schedule(PendingIntent operation, long delay, long interval)
        {
            if (operation == null)
                return;
            Cancel(operation);
            lock (_set)
                _set.Add(operation);
            Looper.MainLooper.Enqueue(() => Fire(operation, interval), Math.Max(0, delay), (this, operation));
        }

        void Fire(PendingIntent operation, long interval)
        {
            lock (_set)
                if (!_set.Contains(operation))
                    return;
            if (interval > 0)
                Looper.MainLooper.Enqueue(() => Fire(operation, interval), interval, (this, operation));
            else
                lock (_set)
                    _set.Remove(operation);
            operation.Send();
        }

        public void Set([GeneratedEnum] AlarmType type, long triggerAtMillis, PendingIntent operation) => Schedule(operation, Delay(type, triggerAtMillis), 0);

        public void SetExact([GeneratedEnum] AlarmType type, long triggerAtMillis, PendingIntent operation) => Schedule(operation, Delay(type, triggerAtMillis), 0);

        public void SetExactAndAllowWhileIdle([GeneratedEnum] AlarmType type, long triggerAtMillis, PendingIntent operation) => Schedule(operation, Delay(type, triggerAtMillis), 0);

        public void SetAndAllowWhileIdle([GeneratedEnum] AlarmType type, long triggerAtMillis, PendingIntent operation) => Schedule(operation, Delay(type, triggerAtMillis), 0);

        public void SetRepeating([GeneratedEnum] AlarmType type, long triggerAtMillis, long intervalMillis, PendingIntent operation) => Schedule(operation, Delay(type, triggerAtMillis), intervalMillis);

        public void SetInexactRepeating([GeneratedEnum] AlarmType type, long triggerAtMillis, long intervalMillis, PendingIntent operation) => Schedule(operation, Delay(type, triggerAtMillis), intervalMillis);

        public void SetAlarmClock(AlarmClockInfo info, PendingIntent operation) => Schedule(operation, info.TriggerTime - Java.Lang.JavaSystem.CurrentTimeMillis(), 0);

        public bool CanScheduleExactAlarms() => true;

        public void Cancel(PendingIntent operation)
        {
            List<PendingIntent> gone;
            lock (_set)
            {
                gone = _set.Where(p => p.SameAs(operation)).ToList();
                _set.RemoveAll(p => p.SameAs(operation));
            }
            foreach (var p in gone)
                Looper.MainLooper.Remove((this, p));
        }

        public class AlarmClockInfo : Java.Lang.Object
        {
            public AlarmClockInfo(long triggerTime, PendingIntent showIntent) { TriggerTime = triggerTime; ShowIntent = showIntent; }
            public long TriggerTime { get; }
            public PendingIntent ShowIntent { get; }
        }
    }
}

namespace AndroidHost
{
    /// <summary>The notifications posted and not cancelled; each post prints one line.</summary>
    public static class Notifications
    {
        static readonly List<Android.App.StatusBarNotification> _active = new List<Android.App.StatusBarNotification>();

        /// <summary>The last notification posted (NotificationManager.Notify or Service.StartForeground), or null.</summary>
        public static Android.App.Notification Last { get; private set; }

        public static IReadOnlyList<Android.App.StatusBarNotification> Active
        {
            get { lock (_active) return _active.ToList(); }
        }

        internal static void Post(int id, string tag, Android.App.Notification n)
        {
            if (n == null)
                return;
            lock (_active)
            {
                _active.RemoveAll(s => s.Id == id && s.Tag == tag);
                _active.Add(new Android.App.StatusBarNotification(id, tag, n));
            }
            Last = n;
            Device.Show(n.ToString());
        }

        internal static void Cancel(int id, string tag)
        {
            lock (_active)
                _active.RemoveAll(s => s.Id == id && s.Tag == tag);
        }

        internal static void CancelAll()
        {
            lock (_active)
                _active.Clear();
        }
    }
}
