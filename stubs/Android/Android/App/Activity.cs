// Stand-in for the Android platform (Mono.Android): android.app.Activity. The host (AndroidHost.Activities)
// creates activities and calls their lifecycle on the main thread; StartActivity starts the named activity,
// Finish ends the current one and brings back the one below it. StartActivityForResult gets OnActivityResult
// when the started activity finishes; RequestPermissions answers "granted" on the main thread.
// The content view sits in a frame with the platform id android.R.id.content.
using System;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;

namespace Android.App
{
    public enum Result
    {
        Canceled = 0,
        Ok = -1,
        FirstUser = 1,
    }

    public class Activity : Android.Views.ContextThemeWrapper
    {
        Android.Views.Window _window;
        Android.Widget.FrameLayout _content;

        public Activity() : base(Application.Context) { }

        protected Activity(IntPtr javaReference, JniHandleOwnership transfer) : this() { }

        public virtual Intent Intent { get; set; }

        public bool IsFinishing { get; internal set; }

        public bool IsDestroyed { get; internal set; }

        public override Context ApplicationContext => Application.Context;

        public virtual Application Application => Application.Context as Application;

        /// <summary>The lifecycle state the host has brought this activity to (0 none/destroyed, 1 created, 2 started, 3 resumed).</summary>
        internal int HostState { get; private set; }

        internal Activity ResultTo;
        internal int ResultRequestCode = -1;
        internal Result ResultCodeValue = Result.Canceled;
        internal Intent ResultDataValue;

        internal virtual void HostStateChanged(int state) => HostState = state;

        internal void PerformCreate(Bundle savedInstanceState)
        {
            OnCreate(savedInstanceState);
            HostStateChanged(1);
            OnPostCreate(savedInstanceState);
        }
        internal void PerformStart() { OnStart(); HostStateChanged(2); }
        internal void PerformRestart() => OnRestart();
        internal void PerformResume() { OnResume(); HostStateChanged(3); OnPostResume(); }
        internal void PerformPause() { HostStateChanged(2); OnPause(); }
        internal void PerformStop() { HostStateChanged(1); OnStop(); }
        internal void PerformDestroy() { HostStateChanged(0); OnDestroy(); }
        internal void PerformNewIntent(Intent intent) => OnNewIntent(intent);
        internal void PerformActivityResult(int requestCode, Result resultCode, Intent data) => OnActivityResult(requestCode, resultCode, data);

        protected virtual void OnCreate(Bundle savedInstanceState) { }
        protected virtual void OnPostCreate(Bundle savedInstanceState) { }
        protected virtual void OnStart() { }
        protected virtual void OnRestart() { }
        protected virtual void OnResume() { }
        protected virtual void OnPostResume() { }
        protected virtual void OnPause() { }
        protected virtual void OnStop() { }
        protected virtual void OnDestroy() { }
        protected virtual void OnNewIntent(Intent intent) { }
        protected virtual void OnSaveInstanceState(Bundle outState) { }
        protected virtual void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data) { }
        protected virtual void OnUserLeaveHint() { }

        public virtual void OnBackPressed() => Finish();
        public virtual void OnAttachedToWindow() { }
        public virtual void OnDetachedFromWindow() { }
        public virtual void OnWindowFocusChanged(bool hasFocus) { }
        public virtual void OnConfigurationChanged(Android.Content.Res.Configuration newConfig) { }
        public virtual void OnLowMemory() { }
        public virtual void OnPictureInPictureModeChanged(bool isInPictureInPictureMode, Android.Content.Res.Configuration newConfig) { }
        public virtual void OnMultiWindowModeChanged(bool isInMultiWindowMode, Android.Content.Res.Configuration newConfig) { }
        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults) { }
        public virtual View OnCreateView(string name, Context context, Android.Util.IAttributeSet attrs) => null;
        /// <summary>The activity as its inflater's view factory (LayoutInflater asks it for each tag first): the 3-argument form, except for a fragment tag.</summary>
        public virtual View OnCreateView(View parent, string name, Context context, Android.Util.IAttributeSet attrs) => name == "fragment" ? null : OnCreateView(name, context, attrs);

        public virtual bool OnKeyDown([GeneratedEnum] Keycode keyCode, KeyEvent e)
        {
            if (keyCode == Keycode.Back)
            {
                OnBackPressed();
                return true;
            }
            return false;
        }
        public virtual bool OnKeyUp([GeneratedEnum] Keycode keyCode, KeyEvent e) => false;
        public virtual bool OnKeyLongPress([GeneratedEnum] Keycode keyCode, KeyEvent e) => false;

        /// <summary>A key from the device: OnKeyDown or OnKeyUp by its action.</summary>
        public virtual bool DispatchKeyEvent(KeyEvent e)
        {
            if (e == null)
                return false;
            return e.Action == KeyEventActions.Down ? OnKeyDown(e.KeyCode, e) : e.Action == KeyEventActions.Up && OnKeyUp(e.KeyCode, e);
        }

        public virtual bool DispatchTouchEvent(MotionEvent ev) => false;

        /// <summary>The views shown by this activity (null before SetContentView): the content frame, with the content view and
        /// what is shown over it there (a Snackbar).</summary>
        public Android.Views.View ContentView => _contentView == null ? null : Content;

        Android.Views.View _contentView;

        public Android.Views.LayoutInflater LayoutInflater => Android.Views.LayoutInflater.From(this);

        public Android.Views.Window Window
        {
            get
            {
                if (_window == null)
                {
                    _window = new Android.Views.Window(this);
                    _window.DecorView = Content;
                }
                return _window;
            }
        }

        public IWindowManager WindowManager => Android.Views.WindowManagerImpl.Instance;

        public ActionBar ActionBar => null;

        public string Title { get; set; }

        public ScreenOrientation RequestedOrientation { get; set; } = ScreenOrientation.Unspecified;

        public virtual bool IsTaskRoot => AndroidHost.Activities.IsBottom(this);

        public ComponentName CallingActivity => ResultTo == null ? null : new ComponentName(this, ResultTo.GetType());

        public int TaskId => 1;

        public bool IsInPictureInPictureMode => false;

        public bool IsInMultiWindowMode => false;

        public virtual void SetContentView(int layoutResID) => SetContentView(Android.Views.LayoutInflater.From(this).Inflate(layoutResID, Content, false));

        // The content frame (android.R.id.content) exists from the start, as on Android.
        Android.Widget.FrameLayout Content
        {
            get
            {
                if (_content == null)
                {
                    _content = new Android.Widget.FrameLayout(this) { Id = Android.Resource.Id.Content };
                    Window.DecorView = _content;
                }
                return _content;
            }
        }

        public virtual void SetContentView(Android.Views.View view)
        {
            if (_contentView != null)
                Content.RemoveView(_contentView);
            _contentView = view;
            if (view != null)
                Content.AddView(view);
        }

        public virtual void SetContentView(Android.Views.View view, ViewGroup.LayoutParams @params)
        {
            SetContentView(view);
            if (view != null)
                view.LayoutParameters = @params;
        }

        public T FindViewById<T>(int id) where T : Android.Views.View => Content.FindViewById<T>(id);

        public Android.Views.View FindViewById(int id) => Content.FindViewById(id);

        public virtual void Finish() => AndroidHost.Activities.Finish(this);

        public void FinishAffinity() => AndroidHost.Activities.FinishAll(this);

        public void FinishAndRemoveTask() => AndroidHost.Activities.FinishAll(this);

        public virtual bool MoveTaskToBack(bool nonRoot)
        {
            AndroidHost.Device.Show("MoveTaskToBack: " + GetType().Name);
            return true;
        }

        public void Recreate() { }

        public void SetResult([GeneratedEnum] Result resultCode) => SetResult(resultCode, null);

        public void SetResult([GeneratedEnum] Result resultCode, Intent data)
        {
            ResultCodeValue = resultCode;
            ResultDataValue = data;
        }

        public virtual void StartActivityForResult(Intent intent, int requestCode) => AndroidHost.Activities.Start(this, intent, requestCode);

        public virtual void StartActivityForResult(Type activityType, int requestCode) => StartActivityForResult(new Intent(this, activityType), requestCode);

        public override void StartActivity(Type type) => StartActivity(new Intent(this, type));

        /// <summary>Every permission is granted on the stand-in device: the answer comes on the main thread.</summary>
        public void RequestPermissions(string[] permissions, int requestCode)
        {
            var results = new Permission[permissions?.Length ?? 0];
            Looper.MainLooper.Enqueue(() => OnRequestPermissionsResult(requestCode, permissions ?? new string[0], results), 0, null);
        }

        public virtual bool ShouldShowRequestPermissionRationale(string permission) => false;

        public void OverridePendingTransition(int enterAnim, int exitAnim) { }

        public void SetShowWhenLocked(bool showWhenLocked) { }

        public void SetTurnScreenOn(bool turnScreenOn) { }

        public void SetTheme(int resid) { }

        public void EnterPictureInPictureMode() { }

        public bool EnterPictureInPictureMode(PictureInPictureParams @params) => false;

        /// <summary>Runs now when on the main thread, else posts to its queue.</summary>
        public void RunOnUiThread(Action action)
        {
            if (Looper.MainLooper.IsCurrentThread)
                action();
            else
                Looper.MainLooper.Enqueue(action, 0, null);
        }

        public void RunOnUiThread(Java.Lang.IRunnable action) => RunOnUiThread(action.Run);
    }

    public class ActionBar : Java.Lang.Object
    {
        public void Hide() { }
        public void Show() { }
    }

    public sealed class PictureInPictureParams : Java.Lang.Object
    {
        public sealed class Builder : Java.Lang.Object
        {
            public Builder SetAspectRatio(Android.Util.Rational aspectRatio) => this;
            public PictureInPictureParams Build() => new PictureInPictureParams();
        }
    }
}

namespace Android.Util
{
    public sealed class Rational : Java.Lang.Object
    {
        public Rational(int numerator, int denominator) { Numerator = numerator; Denominator = denominator; }
        public int Numerator { get; }
        public int Denominator { get; }
    }
}

namespace Android.Views
{
    public class ContextThemeWrapper : ContextWrapper
    {
        public ContextThemeWrapper() { }
        public ContextThemeWrapper(Context @base) : base(@base) { }
        public ContextThemeWrapper(Context @base, int themeResId) : base(@base) { }
    }
}

namespace Android
{
    /// <summary>android.R: the platform's own resource ids.</summary>
    public sealed partial class Resource
    {
        public sealed partial class Id
        {
            public const int Content = 16908290;
            public const int Text1 = 16908308;
            public const int Text2 = 16908309;
            public const int Home = 16908332;
        }

        public sealed partial class Layout
        {
            public const int SimpleListItem1 = 17367043;
            public const int SimpleSpinnerItem = 17367048;
            public const int SimpleSpinnerDropDownItem = 17367049;
            public const int SimpleDropDownItem1Line = 17367050;
            public const int SelectDialogSingleChoice = 17367058;
        }
    }
}
