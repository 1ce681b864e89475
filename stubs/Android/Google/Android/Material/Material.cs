// Stand-in for the Android platform: Material components the apps use (Snackbar, TextInputEditText/Layout,
// AppBarLayout's drag callback). A shown Snackbar prints one line and sits at the bottom of the screen's root
// view (so a screen print shows it) until its duration ends or it is dismissed; its callbacks run.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace Google.Android.Material.Snackbar
{
    public abstract class BaseTransientBottomBar : Java.Lang.Object
    {
        public const int AnimationModeFade = 1;
        public const int AnimationModeSlide = 0;
        public const int LengthIndefinite = -2;
        public const int LengthShort = -1;
        public const int LengthLong = 0;

        public abstract class BaseCallback : Java.Lang.Object
        {
            public const int DismissEventSwipe = 0;
            public const int DismissEventAction = 1;
            public const int DismissEventTimeout = 2;
            public const int DismissEventManual = 3;
            public const int DismissEventConsecutive = 4;
        }
    }

    public class Snackbar : BaseTransientBottomBar
    {
        public class Callback : BaseCallback
        {
            public virtual void OnDismissed(Snackbar transientBottomBar, int @event) { }
            public virtual void OnShown(Snackbar sb) { }
        }

        readonly ViewGroup _root;
        readonly LinearLayout _view;
        readonly TextView _text;
        readonly Button _action;
        readonly List<Callback> _callbacks = new List<Callback>();
        Callback _callback;
        object _timer;
        bool _shown;

        Snackbar(View anchor, string text, int duration)
        {
            var context = anchor.Context;
            View root = anchor;
            while (root.Parent != null)
                root = root.Parent;
            _root = root as ViewGroup;
            _view = new LinearLayout(context);
            _text = new TextView(context) { Text = text ?? "", Id = context.Resources.GetIdentifier("snackbar_text", "id", context.PackageName) };
            _action = new Button(context) { Visibility = ViewStates.Gone, Id = context.Resources.GetIdentifier("snackbar_action", "id", context.PackageName) };
            _view.AddView(_text);
            _view.AddView(_action);
            // As Android inflates the bar into its parent (the content frame): that parent's layout parameters, at its bottom.
            _view.LayoutParameters = _root?.OwnParams(new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent));
            if (_view.LayoutParameters is FrameLayout.LayoutParams frame)
                frame.Gravity = GravityFlags.Bottom;
            Duration = duration;
        }

        public static Snackbar Make(View view, string text, int duration) => new Snackbar(view, text, duration);

        public static Snackbar Make(View view, int resId, int duration) => new Snackbar(view, view.Context.Resources.GetString(resId), duration);

        public View View => _view;

        public int Duration { get; set; }

        public int AnimationMode { get; set; }

        public bool IsShown => _shown;

        public Snackbar SetDuration(int duration)
        {
            Duration = duration;
            return this;
        }

        public Snackbar SetText(string message)
        {
            _text.Text = message ?? "";
            return this;
        }

        public Snackbar SetAction(string text, Action<View> clickHandler)
        {
            _action.Text = text ?? "";
            _action.Visibility = ViewStates.Visible;
            _action.Click += (s, e) =>
            {
                clickHandler?.Invoke(_action);
                Dismissed(BaseCallback.DismissEventAction);
            };
            return this;
        }

        public Snackbar SetActionTextColor(global::Android.Graphics.Color color) => this;

        public Snackbar SetTextColor(global::Android.Graphics.Color color) => this;

        public Snackbar SetBackgroundTint(int color) => this;

        public Snackbar SetAnimationMode(int animationMode)
        {
            AnimationMode = animationMode;
            return this;
        }

        public Snackbar SetAnchorView(View anchorView) => this;

        public Snackbar SetCallback(Callback callback)
        {
            _callback = callback;
            return this;
        }

        public Snackbar AddCallback(Callback callback)
        {
            if (callback != null && !_callbacks.Contains(callback))
                _callbacks.Add(callback);
            return this;
        }

        public Snackbar RemoveCallback(Callback callback)
        {
            _callbacks.Remove(callback);
            return this;
        }

        /// <summary>Shows the bar (one printed line) on the main thread; it ends after its duration (never for LengthIndefinite).</summary>
        public void Show()
        {
            Looper.MainLooper.Enqueue(() =>
            {
                if (_shown)
                    return;
                _shown = true;
                if (_root != null && _view.Parent == null)
                    _root.AddView(_view);
                AndroidHost.Device.Show("Snackbar: " + _text.Text);
                foreach (var c in Callbacks())
                    c.OnShown(this);
                long ms = Duration == LengthShort ? 1500 : Duration == LengthLong ? 2750 : Duration;
                if (Duration != LengthIndefinite && ms > 0)
                {
                    var token = _timer = new object();
                    Looper.MainLooper.Enqueue(() => Dismissed(BaseCallback.DismissEventTimeout), ms, token);
                }
            }, 0, null);
        }

        public void Dismiss() => Looper.MainLooper.Enqueue(() => Dismissed(BaseCallback.DismissEventManual), 0, null);

        IEnumerable<Callback> Callbacks()
        {
            var all = new List<Callback>();
            if (_callback != null)
                all.Add(_callback);
            all.AddRange(_callbacks);
            return all;
        }

        void Dismissed(int @event)
        {
            if (!_shown)
                return;
            _shown = false;
            if (_timer != null)
                Looper.MainLooper.Remove(_timer);
            _timer = null;
            _view.Parent?.RemoveView(_view);
            foreach (var c in Callbacks())
                c.OnDismissed(this, @event);
        }
    }
}

namespace Google.Android.Material.TextField
{
    public class TextInputEditText : EditText
    {
        public TextInputEditText(Context context) : base(context) { }
        public TextInputEditText(Context context, global::Android.Util.IAttributeSet attrs) : base(context) { }
        public TextInputEditText(Context context, global::Android.Util.IAttributeSet attrs, int defStyleAttr) : base(context) { }
    }

    public class TextInputLayout : LinearLayout
    {
        public TextInputLayout(Context context) : base(context) { }
        public TextInputLayout(Context context, global::Android.Util.IAttributeSet attrs) : base(context) { }
        public string Error { get; set; }
        public bool ErrorEnabled { get; set; }
        public bool PasswordVisibilityToggleEnabled { get; set; }
    }
}

namespace Google.Android.Material.AppBar
{
    public class AppBarLayout : LinearLayout
    {
        public AppBarLayout(Context context) : base(context) { }
        public AppBarLayout(Context context, global::Android.Util.IAttributeSet attrs) : base(context) { }

        public void SetExpanded(bool expanded) { }

        public class Behavior : AndroidX.CoordinatorLayout.Widget.CoordinatorLayout.Behavior
        {
            public void SetDragCallback(DragCallback callback) { }

            public abstract class DragCallback : Java.Lang.Object
            {
                public abstract bool CanDrag(Java.Lang.Object appBarLayout);
            }
        }
    }
}
