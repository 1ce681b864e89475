// Stand-in for the Android platform (Mono.Android): smaller pieces the apps use: Log, SearchView, PopupMenu,
// AnimationDrawable, media sessions, media browser service, accessibility and quick-settings services,
// and app widgets. They keep what they are given; nothing of the device acts on them.
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;

namespace Android.Util
{
    /// <summary>android.util.Log: one line on the host's print.</summary>
    public static class Log
    {
        static int Write(string level, string tag, string msg)
        {
            AndroidHost.Device.Show(level + "/" + tag + ": " + msg);
            return 0;
        }

        public static int Debug(string tag, string msg) => Write("D", tag, msg);
        public static int Info(string tag, string msg) => Write("I", tag, msg);
        public static int Warn(string tag, string msg) => Write("W", tag, msg);
        public static int Error(string tag, string msg) => Write("E", tag, msg);
        public static int Verbose(string tag, string msg) => Write("V", tag, msg);
    }
}

namespace Android.Widget
{
    /// <summary>A search field: SetQuery changes the query (raising QueryTextChange), Close raises Close.</summary>
    public class SearchView : LinearLayout
    {
        public class QueryTextChangeEventArgs : EventArgs
        {
            public QueryTextChangeEventArgs(bool handled, string newText) { Handled = handled; NewText = newText; }
            public bool Handled { get; set; }
            public string NewText { get; }
        }

        public class QueryTextSubmitEventArgs : EventArgs
        {
            public QueryTextSubmitEventArgs(bool handled, string query) { Handled = handled; Query = query; }
            public bool Handled { get; set; }
            public string Query { get; }
        }

        public class CloseEventArgs : EventArgs
        {
            public CloseEventArgs(bool handled) { Handled = handled; }
            public bool Handled { get; set; }
        }

        string _query = "";
        readonly EditText _field;

        /// <summary>As the platform's: the query is typed into a text field inside (search_src_text); each change is the new query.</summary>
        public SearchView(Context context) : base(context)
        {
            _field = new EditText(context) { IdName = "search_src_text" };
            AddView(_field);
            _field.TextChanged += (s, e) => SetQuery(_field.Text, false);
        }

        public SearchView(Context context, Android.Util.IAttributeSet attrs) : this(context) { }

        public event EventHandler<QueryTextChangeEventArgs> QueryTextChange;

        public event EventHandler<QueryTextSubmitEventArgs> QueryTextSubmit;

        public event EventHandler<CloseEventArgs> Close;

        public string Query => _query;

        public string QueryHint { get; set; }

        public bool Iconified { get; set; } = true;

        public bool IsIconfiedByDefault { get; private set; } = true;

        public void SetQueryHint(string hint) => QueryHint = hint;

        public void SetIconifiedByDefault(bool iconified) => IsIconfiedByDefault = iconified;

        public void SetQuery(string query, bool submit)
        {
            query ??= "";
            if (query != _query)
            {
                _query = query;
                if (_field.Text != query)
                    _field.Text = query;
                QueryTextChange?.Invoke(this, new QueryTextChangeEventArgs(true, query));
            }
            if (submit)
                QueryTextSubmit?.Invoke(this, new QueryTextSubmitEventArgs(true, query));
        }

        /// <summary>The close (x) button: raises Close; unless handled the query is cleared and the view iconified.</summary>
        public void HostClose()
        {
            var args = new CloseEventArgs(false);
            Close?.Invoke(this, args);
            if (!args.Handled)
            {
                SetQuery("", false);
                Iconified = true;
            }
        }
    }

    public class PopupMenu : Java.Lang.Object
    {
        public PopupMenu(Context context, View anchor) { }
        public void Show() { }
        public void Dismiss() { }
    }
}

namespace Android.Views
{
    public enum ViewFocusability
    {
        NotFocusable = 0,
        Focusable = 1,
        FocusableAuto = 16,
    }
}

namespace Android.Graphics.Drawables
{
    public class AnimationDrawable : Drawable
    {
        public bool IsRunning { get; private set; }
        public bool OneShot { get; set; }
        public int NumberOfFrames => 0;
        public void Start() => IsRunning = true;
        public void Stop() => IsRunning = false;
        public void AddFrame(Drawable frame, int duration) { }
    }
}

namespace Android.Media.Session
{
    [Flags]
    public enum MediaSessionFlags
    {
        HandlesMediaButtons = 1,
        HandlesTransportControls = 2,
    }

    public enum PlaybackStateCode
    {
        None = 0,
        Stopped = 1,
        Paused = 2,
        Playing = 3,
    }

    public sealed class PlaybackState : Java.Lang.Object
    {
        public const long ActionStop = 1;
        public const long ActionPause = 2;
        public const long ActionPlay = 4;
        public const long ActionSkipToPrevious = 16;
        public const long ActionSkipToNext = 32;
        public const long ActionPlayPause = 512;

        public long Actions { get; private set; }

        public PlaybackStateCode State { get; private set; }

        public sealed class Builder : Java.Lang.Object
        {
            readonly PlaybackState _s = new PlaybackState();
            public Builder SetActions(long actions) { _s.Actions = actions; return this; }
            public Builder SetState([GeneratedEnum] PlaybackStateCode state, long position, float playbackSpeed) { _s.State = state; return this; }
            public PlaybackState Build() => _s;
        }
    }

    /// <summary>A media session: media-button intents given to it (by a host) reach its callback.</summary>
    public sealed class MediaSession : Java.Lang.Object
    {
        public abstract class Callback : Java.Lang.Object
        {
            public virtual bool OnMediaButtonEvent(Intent mediaButtonIntent) => false;
            public virtual void OnPlay() { }
            public virtual void OnPause() { }
            public virtual void OnStop() { }
            public virtual void OnSkipToNext() { }
            public virtual void OnSkipToPrevious() { }
        }

        public sealed class Token : Java.Lang.Object, IParcelable
        {
        }

        Callback _callback;

        public MediaSession(Context context, string tag) { }

        public bool Active { get; set; }

        public Token SessionToken { get; } = new Token();

        public PlaybackState PlaybackState { get; private set; }

        public void SetCallback(Callback callback) => _callback = callback;

        public void SetCallback(Callback callback, Handler handler) => _callback = callback;

        public void SetFlags([GeneratedEnum] MediaSessionFlags flags) { }

        public void SetPlaybackState(PlaybackState state) => PlaybackState = state;

        public void Release() => Active = false;

        /// <summary>A media button press for the session (host): the callback's OnMediaButtonEvent.</summary>
        public bool HostMediaButton(Intent intent) => _callback?.OnMediaButtonEvent(intent) ?? false;
    }
}

namespace Android.Media.Browse
{
    public class MediaBrowser : Java.Lang.Object
    {
        public class MediaItem : Java.Lang.Object, IParcelable
        {
        }
    }
}

namespace Android.Service.Media
{
    public abstract class MediaBrowserService : Android.App.Service
    {
        public const string ServiceInterface = "android.media.browse.MediaBrowserService";

        public sealed class BrowserRoot : Java.Lang.Object
        {
            public BrowserRoot(string rootId, Bundle extras) { RootId = rootId; Extras = extras; }
            public string RootId { get; }
            public Bundle Extras { get; }
        }

        public class Result : Java.Lang.Object
        {
            public void SendResult(Java.Lang.Object result) { }
            public void SendResult<T>(T[] result) where T : Java.Lang.Object { }
            public void Detach() { }
        }

        public Android.Media.Session.MediaSession.Token SessionToken { get; set; }

        public override IBinder OnBind(Intent intent) => null;

        public abstract BrowserRoot OnGetRoot(string clientPackageName, int clientUid, Bundle rootHints);

        public abstract void OnLoadChildren(string parentId, Result result);
    }
}

namespace Android.Support.V4.Media.Session
{
    public class MediaSessionCompat : Java.Lang.Object
    {
        public const int FlagHandlesMediaButtons = 1;
        public const int FlagHandlesTransportControls = 2;

        public abstract class Callback : Java.Lang.Object
        {
            public virtual bool OnMediaButtonEvent(Intent mediaButtonEvent) => false;
            public virtual void OnPlay() { }
            public virtual void OnPause() { }
            public virtual void OnStop() { }
            public virtual void OnSkipToNext() { }
            public virtual void OnSkipToPrevious() { }
        }

        Callback _callback;

        public MediaSessionCompat(Context context, string tag) { }

        public bool Active { get; set; }

        public void SetCallback(Callback callback) => _callback = callback;

        public void SetFlags(int flags) { }

        public void SetPlaybackState(PlaybackStateCompat state) { }

        public void Release() => Active = false;
    }

    public class PlaybackStateCompat : Java.Lang.Object
    {
        public const long ActionPlay = 4;
        public const long ActionPause = 2;
        public const long ActionPlayPause = 512;

        public class Builder : Java.Lang.Object
        {
            public Builder SetActions(long capabilities) => this;
            public Builder SetState(int state, long position, float playbackSpeed) => this;
            public PlaybackStateCompat Build() => new PlaybackStateCompat();
        }
    }
}

namespace Android.Views.Accessibility
{
    public enum EventTypes
    {
        ViewClicked = 1,
        WindowStateChanged = 32,
    }

    public class AccessibilityEvent : Java.Lang.Object, IParcelable
    {
        public EventTypes EventType { get; set; }
        public string PackageName { get; set; }
        public string ClassName { get; set; }
    }
}

namespace Android.AccessibilityServices
{
    /// <summary>An accessibility service: the system binds it only when the user turns it on; here nobody does.</summary>
    public abstract class AccessibilityService : Android.App.Service
    {
        public abstract void OnAccessibilityEvent(Android.Views.Accessibility.AccessibilityEvent e);

        public abstract void OnInterrupt();

        protected virtual bool OnKeyEvent(KeyEvent e) => false;

        protected virtual void OnServiceConnected() { }

        public override IBinder OnBind(Intent intent) => null;

        public AccessibilityServiceInfo ServiceInfo { get; set; }
    }

    public class AccessibilityServiceInfo : Java.Lang.Object
    {
        public const int FlagRequestFilterKeyEvents = 32;
        public int Flags { get; set; }
        public int EventTypes { get; set; }
        public int FeedbackType { get; set; }
    }
}

namespace Android.Service.QuickSettings
{
    public enum TileState
    {
        Unavailable = 0,
        Inactive = 1,
        Active = 2,
    }

    public sealed class Tile : Java.Lang.Object
    {
        public TileState State { get; set; }
        public string Label { get; set; }
        /// <summary>The quick-settings panel shows the tile: one line.</summary>
        public void UpdateTile() => AndroidHost.Device.Show("Tile: " + (string.IsNullOrEmpty(Label) ? "" : Label + " ") + State);
    }

    /// <summary>A quick-settings tile service: the host's panel (AndroidHost.Widgets.ClickTile) binds it and taps the tile.</summary>
    public abstract class TileService : Android.App.Service
    {
        public const string ActionQsTile = "android.service.quicksettings.action.QS_TILE";

        public Tile QsTile { get; } = new Tile();

        public virtual void OnTileAdded() { }
        public virtual void OnTileRemoved() { }
        public virtual void OnStartListening() { }
        public virtual void OnStopListening() { }
        public virtual void OnClick() { }

        public override IBinder OnBind(Intent intent) => null;

        public void StartActivityAndCollapse(Intent intent) => StartActivity(intent);
    }
}

namespace Android.Appwidget
{
    /// <summary>Home-screen widgets: the host's home screen (AndroidHost.Widgets) holds the app's one widget once placed; an update shows it.</summary>
    public class AppWidgetManager : Java.Lang.Object
    {
        public const string ActionAppwidgetUpdate = "android.appwidget.action.APPWIDGET_UPDATE";
        public const string ActionAppwidgetEnabled = "android.appwidget.action.APPWIDGET_ENABLED";
        public const string ActionAppwidgetDisabled = "android.appwidget.action.APPWIDGET_DISABLED";
        public const string ActionAppwidgetDeleted = "android.appwidget.action.APPWIDGET_DELETED";
        public const string ExtraAppwidgetIds = "appWidgetIds";
        public const string ExtraAppwidgetId = "appWidgetId";

        static readonly AppWidgetManager _instance = new AppWidgetManager();

        public static AppWidgetManager GetInstance(Context context) => _instance;

        public int[] GetAppWidgetIds(ComponentName provider) => AndroidHost.Widgets.Placed;

        public void UpdateAppWidget(int[] appWidgetIds, Android.Widget.RemoteViews views) => AndroidHost.Widgets.Show(views);

        public void UpdateAppWidget(int appWidgetId, Android.Widget.RemoteViews views) => AndroidHost.Widgets.Show(views);

        public void UpdateAppWidget(ComponentName provider, Android.Widget.RemoteViews views) => AndroidHost.Widgets.Show(views);
    }

    public class AppWidgetProvider : BroadcastReceiver
    {
        /// <summary>Widget broadcasts go to OnUpdate/OnEnabled/OnDisabled/OnDeleted by action.</summary>
        public override void OnReceive(Context context, Intent intent)
        {
            switch (intent?.Action)
            {
                case AppWidgetManager.ActionAppwidgetUpdate:
                    var ids = intent.Extras?.Raw(AppWidgetManager.ExtraAppwidgetIds) as int[];
                    if (ids != null && ids.Length > 0)
                        OnUpdate(context, AppWidgetManager.GetInstance(context), ids);
                    break;
                case AppWidgetManager.ActionAppwidgetEnabled:
                    OnEnabled(context);
                    break;
                case AppWidgetManager.ActionAppwidgetDisabled:
                    OnDisabled(context);
                    break;
            }
        }

        public virtual void OnUpdate(Context context, AppWidgetManager appWidgetManager, int[] appWidgetIds) { }
        public virtual void OnEnabled(Context context) { }
        public virtual void OnDisabled(Context context) { }
        public virtual void OnDeleted(Context context, int[] appWidgetIds) { }
    }
}
