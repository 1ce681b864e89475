// Stand-in for the Android platform (Mono.Android): android.view.View and ViewGroup. Views keep their id,
// visibility, enabled state, tag, background, layout parameters and listeners; a click listener (or Click handler)
// makes a view clickable; PerformClick fires the click listeners (a row of a list with no listener of its own
// reports an item click to its list). A view that takes the focus takes it from the one that had it in its window.
// Nothing is drawn or measured: a host prints the visible views instead. Animations end at once
// (their listeners get start and end on the main thread).
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Views.Animations;

namespace Android.Views
{
    public enum ViewStates
    {
        Visible = 0,
        Invisible = 4,
        Gone = 8,
    }

    [Flags]
    public enum SystemUiFlags
    {
        Visible = 0,
        LowProfile = 1,
        HideNavigation = 2,
        Fullscreen = 4,
        LightNavigationBar = 16,
        LayoutStable = 256,
        LayoutHideNavigation = 512,
        LayoutFullscreen = 1024,
        Immersive = 2048,
        ImmersiveSticky = 4096,
        LightStatusBar = 8192,
    }

    [Flags]
    public enum StatusBarVisibility
    {
        Visible = 0,
        Hidden = 1,
    }

    public enum LayerType
    {
        None = 0,
        Software = 1,
        Hardware = 2,
    }

    public enum ScrollbarStyles
    {
        InsideOverlay = 0,
    }

    public class View : Java.Lang.Object
    {
        public const int NoId = -1;

        public interface IOnClickListener : IJavaObject
        {
            void OnClick(View v);
        }

        public interface IOnLongClickListener : IJavaObject
        {
            bool OnLongClick(View v);
        }

        public interface IOnTouchListener : IJavaObject
        {
            bool OnTouch(View v, MotionEvent e);
        }

        public interface IOnFocusChangeListener : IJavaObject
        {
            void OnFocusChange(View v, bool hasFocus);
        }

        public interface IOnKeyListener : IJavaObject
        {
            bool OnKey(View v, [GeneratedEnum] Keycode keyCode, KeyEvent e);
        }

        public class LongClickEventArgs : EventArgs
        {
            public LongClickEventArgs(bool handled) { Handled = handled; }
            public bool Handled { get; set; }
        }

        public class TouchEventArgs : EventArgs
        {
            public TouchEventArgs(bool handled, MotionEvent e) { Handled = handled; Event = e; }
            public bool Handled { get; set; }
            public MotionEvent Event { get; }
        }

        public class FocusChangeEventArgs : EventArgs
        {
            public FocusChangeEventArgs(bool hasFocus) { HasFocus = hasFocus; }
            public bool HasFocus { get; }
        }

        public class KeyEventArgs : EventArgs
        {
            public KeyEventArgs(bool handled, Keycode keyCode, KeyEvent e) { Handled = handled; KeyCode = keyCode; Event = e; }
            public bool Handled { get; set; }
            public Keycode KeyCode { get; }
            public KeyEvent Event { get; }
        }

        public class LayoutChangeEventArgs : EventArgs
        {
            public int Left { get; set; }
            public int Top { get; set; }
            public int Right { get; set; }
            public int Bottom { get; set; }
        }

        IOnClickListener _clickListener;
        EventHandler _click;
        IOnLongClickListener _longClickListener;
        IOnTouchListener _touchListener;
        IOnFocusChangeListener _focusListener;
        ViewTreeObserver _observer;
        bool _focused;

        public View(Context context) { Context = context; }

        public View(Context context, Android.Util.IAttributeSet attrs) : this(context) { }

        public View(Context context, Android.Util.IAttributeSet attrs, int defStyleAttr) : this(context) { }

        protected View(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public Context Context { get; }

        public virtual int Id { get; set; } = NoId;

        public virtual ViewStates Visibility { get; set; } = ViewStates.Visible;

        public virtual bool Enabled { get; set; } = true;

        public bool Clickable { get; set; }

        public bool LongClickable { get; set; }

        public virtual bool Selected { get; set; }

        public bool Activated { get; set; }

        public bool Pressed { get; set; }

        public bool Focusable { get; set; }

        public bool FocusableInTouchMode { get; set; }

        public bool KeepScreenOn { get; set; }

        public bool SoundEffectsEnabled { get; set; } = true;

        public bool HapticFeedbackEnabled { get; set; } = true;

        public Java.Lang.Object Tag { get; set; }

        public virtual Drawable Background { get; set; }

        public Android.Content.Res.ColorStateList BackgroundTintList { get; set; }

        public string ContentDescription { get; set; }

        public ViewGroup Parent { get; internal set; }

        public ViewGroup.LayoutParams LayoutParameters { get; set; }

        public float Alpha { get; set; } = 1;

        public float Rotation { get; set; }

        public float RotationX { get; set; }

        public float RotationY { get; set; }

        public float ScaleX { get; set; } = 1;

        public float ScaleY { get; set; } = 1;

        public float TranslationX { get; set; }

        public float TranslationY { get; set; }

        public float TranslationZ { get; set; }

        public float Elevation { get; set; }

        public float PivotX { get; set; }

        public float PivotY { get; set; }

        public float GetX() => Left + TranslationX;

        public float GetY() => Top + TranslationY;

        public void SetX(float x) => TranslationX = x - Left;

        public void SetY(float y) => TranslationY = y - Top;

        public int Left { get; set; }

        public int Top { get; set; }

        public int Right { get; set; }

        public int Bottom { get; set; }

        public int Width => Right - Left;

        public int Height => Bottom - Top;

        public int MeasuredWidth => Width;

        public int MeasuredHeight => Height;

        public int PaddingLeft { get; private set; }

        public int PaddingTop { get; private set; }

        public int PaddingRight { get; private set; }

        public int PaddingBottom { get; private set; }

        public int ScrollX { get; set; }

        public int ScrollY { get; set; }

        public int MinimumHeight { get; set; }

        public int MinimumWidth { get; set; }

        public SystemUiFlags SystemUiFlags { get; set; }

        public StatusBarVisibility SystemUiVisibility { get; set; }

        public bool IsFocused => _focused;

        public virtual bool HasFocus => _focused;

        public bool IsShown => Visibility == ViewStates.Visible && (Parent == null || Parent.IsShown);

        public bool IsAttachedToWindow => RootView is Android.Widget.FrameLayout f && f.Id == Android.Resource.Id.Content;

        public bool IsLaidOut => true;

        public bool IsInEditMode => false;

        public View RootView
        {
            get
            {
                View v = this;
                while (v.Parent != null)
                    v = v.Parent;
                return v;
            }
        }

        public Handler Handler => new Handler(Looper.MainLooper);

        public Android.Views.Animations.Animation Animation { get; private set; }

        public ViewTreeObserver ViewTreeObserver => _observer ??= new ViewTreeObserver(this);

        public Android.Content.Res.Resources Resources => Context?.Resources;

        /// <summary>The layout name and id name this view came from (for a host's printout).</summary>
        public string IdName { get; set; }

        /// <summary>As Xamarin's Click (it sets the click listener), a handler makes the view clickable.</summary>
        public event EventHandler Click
        {
            add { _click += value; Clickable = true; }
            remove => _click -= value;
        }

        public event EventHandler<LongClickEventArgs> LongClick;

        public event EventHandler<TouchEventArgs> Touch;

        public event EventHandler<FocusChangeEventArgs> FocusChange;

        public event EventHandler<KeyEventArgs> KeyPress;

        public event EventHandler<LayoutChangeEventArgs> LayoutChange;

        public void SetOnClickListener(IOnClickListener l)
        {
            _clickListener = l;
            Clickable = true;
        }

        public void SetOnLongClickListener(IOnLongClickListener l)
        {
            _longClickListener = l;
            LongClickable = true;
        }

        public void SetOnTouchListener(IOnTouchListener l) => _touchListener = l;

        public void SetOnFocusChangeListener(IOnFocusChangeListener l) => _focusListener = l;

        public IOnFocusChangeListener OnFocusChangeListener
        {
            get => _focusListener;
            set => _focusListener = value;
        }

        public void SetBackgroundColor(Android.Graphics.Color color) => Background = new ColorDrawable(color);

        public void SetBackgroundResource(int resid) => Background = AndroidHost.Layouts.NameOf("Drawable", resid) is string name ? AndroidHost.Layouts.Drawable("@drawable/" + name)
            : new ColorDrawable(AndroidHost.Layouts.NameOf("Color", resid) is string color ? Android.Graphics.Color.ParseColor(AndroidHost.Layouts.Value("color", color) ?? "#00000000") : default);

        public void SetBackgroundDrawable(Drawable d) => Background = d;

        public void SetPadding(int left, int top, int right, int bottom)
        {
            PaddingLeft = left; PaddingTop = top; PaddingRight = right; PaddingBottom = bottom;
        }

        public void SetPaddingRelative(int start, int top, int end, int bottom) => SetPadding(start, top, end, bottom);

        public void SetMinimumHeight(int minHeight) => MinimumHeight = minHeight;

        public void SetMinimumWidth(int minWidth) => MinimumWidth = minWidth;

        public void SetLayerType(LayerType layerType, Android.Graphics.Paint paint) { }

        public void SetFocusable(bool focusable) => Focusable = focusable;

        public void SetFocusable(ViewFocusability focusable) => Focusable = focusable != ViewFocusability.NotFocusable;

        public bool FocusedByDefault { get; set; }

        public bool NestedScrollingEnabled { get; set; } = true;

        public TextAlignment TextAlignment { get; set; } = TextAlignment.Gravity;

        /// <summary>The window's token (one per activity window here), for the keyboard manager.</summary>
        public Android.OS.IBinder WindowToken => IsAttachedToWindow ? _token : null;

        static readonly Android.OS.Binder _token = new Android.OS.Binder();

        public void OffsetTopAndBottom(int offset)
        {
            Top += offset;
            Bottom += offset;
        }

        public void OffsetLeftAndRight(int offset)
        {
            Left += offset;
            Right += offset;
        }

        public virtual void OnCancelPendingInputEvents() { }

        public void SetZOrderOnTop(bool onTop) { }

        public virtual void Invalidate() { }

        public void PostInvalidate() { }

        public virtual void RequestLayout() { }

        public void ForceLayout() { }

        public void BringToFront() { }

        public void Measure(int widthMeasureSpec, int heightMeasureSpec) { }

        public void Layout(int l, int t, int r, int b)
        {
            Left = l; Top = t; Right = r; Bottom = b;
        }

        public bool PerformHapticFeedback(FeedbackConstants feedbackConstant) => true;

        /// <summary>The view's top left on the screen: its own and its ancestors' positions added up.</summary>
        public void GetLocationOnScreen(int[] outLocation)
        {
            if (outLocation != null && outLocation.Length >= 2)
            {
                int x = 0, y = 0;
                for (View v = this; v != null; v = v.Parent)
                {
                    x += v.Left - v.ScrollX;
                    y += v.Top - v.ScrollY;
                }
                outLocation[0] = x;
                outLocation[1] = y;
            }
        }

        public void GetLocationInWindow(int[] outLocation) => GetLocationOnScreen(outLocation);

        public void GetHitRect(Android.Graphics.Rect outRect) => outRect?.Set(Left, Top, Right, Bottom);

        public bool GetGlobalVisibleRect(Android.Graphics.Rect r)
        {
            r?.Set(Left, Top, Right, Bottom);
            return IsShown;
        }

        public void GetWindowVisibleDisplayFrame(Android.Graphics.Rect outRect) => outRect?.Set(0, 0, AndroidHost.Display.WidthPixels, AndroidHost.Display.HeightPixels);

        /// <summary>As in a window, one view has the focus: the one that had it in this view's tree loses it first.
        /// (A dialog's views stay as they are when it closes: Android moves no focus then.)</summary>
        public bool RequestFocus()
        {
            if (!_focused)
            {
                View root = this;
                while (root.Parent != null)
                    root = root.Parent;
                FocusedIn(root)?.ClearFocus();
                _focused = true;
                RaiseFocus(true);
            }
            return true;
        }

        public bool RequestFocusFromTouch() => RequestFocus();

        public virtual void ClearFocus()
        {
            if (_focused)
            {
                _focused = false;
                RaiseFocus(false);
            }
        }

        static View FocusedIn(View v)
        {
            if (v._focused)
                return v;
            if (v is ViewGroup g)
                for (int i = 0; i < g.ChildCount; i++)
                    if (FocusedIn(g.GetChildAt(i)) is View f)
                        return f;
            return null;
        }

        void RaiseFocus(bool hasFocus)
        {
            _focusListener?.OnFocusChange(this, hasFocus);
            FocusChange?.Invoke(this, new FocusChangeEventArgs(hasFocus));
        }

        public bool Post(Action action) => Handler.Post(action);

        public bool Post(Java.Lang.IRunnable action) => Handler.Post(action);

        public bool PostDelayed(Action action, long delayMillis) => Handler.PostDelayed(action, delayMillis);

        public bool PostDelayed(Java.Lang.IRunnable action, long delayMillis) => Handler.PostDelayed(action, delayMillis);

        public bool RemoveCallbacks(Java.Lang.IRunnable action)
        {
            Handler.RemoveCallbacks(action);
            return true;
        }

        /// <summary>The animation does not play: its listener gets start now and end after its duration, on the main thread.</summary>
        public void StartAnimation(Android.Views.Animations.Animation animation)
        {
            Animation = animation;
            animation?.Run(this);
        }

        public void ClearAnimation()
        {
            Animation?.Cancel();
            Animation = null;
        }

        public ViewPropertyAnimator Animate() => new ViewPropertyAnimator(this);

        protected virtual void OnDraw(Android.Graphics.Canvas canvas) { }

        public virtual void Draw(Android.Graphics.Canvas canvas) => OnDraw(canvas);

        protected virtual void OnMeasure(int widthMeasureSpec, int heightMeasureSpec) { }

        protected virtual void OnLayout(bool changed, int left, int top, int right, int bottom) { }

        protected virtual void OnSizeChanged(int w, int h, int oldw, int oldh) { }

        protected virtual void OnAttachedToWindow() { }

        protected virtual void OnDetachedFromWindow() { }

        protected void SetMeasuredDimension(int measuredWidth, int measuredHeight) { }

        /// <summary>A touch from the host: the touch listener and Touch handlers, then OnTouchEvent.</summary>
        public virtual bool DispatchTouchEvent(MotionEvent e)
        {
            if (_touchListener != null && Enabled && _touchListener.OnTouch(this, e))
                return true;
            if (Touch != null)
            {
                var args = new TouchEventArgs(true, e);
                Touch(this, args);
                if (args.Handled)
                    return true;
            }
            return OnTouchEvent(e);
        }

        public virtual bool OnTouchEvent(MotionEvent e) => false;

        public virtual bool OnKeyDown([GeneratedEnum] Keycode keyCode, KeyEvent e) => false;

        public virtual bool OnKeyUp([GeneratedEnum] Keycode keyCode, KeyEvent e) => false;

        /// <summary>Fires the click listeners; true when one was there. A list row without its own listener
        /// reports an item click to its list.</summary>
        public virtual bool PerformClick()
        {
            bool handled = false;
            if (_clickListener != null)
            {
                _clickListener.OnClick(this);
                handled = true;
            }
            if (_click != null)
            {
                _click(this, EventArgs.Empty);
                handled = true;
            }
            if (!handled && Parent is Android.Widget.IItemClickHost host)
                handled = host.ItemClicked(this);
            return handled;
        }

        public virtual bool PerformLongClick()
        {
            bool handled = false;
            if (_longClickListener != null)
                handled = _longClickListener.OnLongClick(this);
            if (LongClick != null)
            {
                var args = new LongClickEventArgs(true);
                LongClick(this, args);
                handled |= args.Handled;
            }
            if (!handled && Parent is Android.Widget.IItemClickHost host)
                handled = host.ItemLongClicked(this);
            return handled;
        }

        public T FindViewById<T>(int id) where T : View => FindViewTraversal(id) as T;

        public View FindViewById(int id) => FindViewTraversal(id);

        public View FindViewWithTag(Java.Lang.Object tag) => FindViewWithTagTraversal(tag);

        internal virtual View FindViewTraversal(int id) => id == Id ? this : null;

        internal virtual View FindViewWithTagTraversal(Java.Lang.Object tag) => Tag != null && Equals(Tag?.ToString(), tag?.ToString()) ? this : null;

        public static int GenerateViewId() => System.Threading.Interlocked.Increment(ref _nextId);

        static int _nextId = 0x10000000;

        public static View Inflate(Context context, int resource, ViewGroup root) => LayoutInflater.From(context).Inflate(resource, root);

        public class MeasureSpec
        {
            public static int MakeMeasureSpec(int size, MeasureSpecMode mode) => size;
            public static int GetSize(int measureSpec) => measureSpec;
        }
    }

    public enum TextAlignment
    {
        Inherit = 0,
        Gravity = 1,
        TextStart = 2,
        TextEnd = 3,
        Center = 4,
        ViewStart = 5,
        ViewEnd = 6,
    }

    public enum MeasureSpecMode
    {
        Unspecified = 0,
        Exactly = 1073741824,
        AtMost = -2147483648,
    }

    public enum FeedbackConstants
    {
        LongPress = 0,
        VirtualKey = 1,
        KeyboardTap = 3,
    }

    public class ViewGroup : View
    {
        readonly List<View> _children = new List<View>();

        public ViewGroup(Context context) : base(context) { }

        public ViewGroup(Context context, Android.Util.IAttributeSet attrs) : base(context) { }

        public ViewGroup(Context context, Android.Util.IAttributeSet attrs, int defStyleAttr) : base(context) { }

        protected ViewGroup(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public int ChildCount => _children.Count;

        public bool ClipChildren { get; set; }

        public bool ClipToPadding { get; set; }

        public DescendantFocusability DescendantFocusability { get; set; }

        public View GetChildAt(int index) => index >= 0 && index < _children.Count ? _children[index] : null;

        public int IndexOfChild(View child) => _children.IndexOf(child);

        public virtual void AddView(View child) => AddView(child, -1);

        public virtual void AddView(View child, int index)
        {
            if (child == null)
                return;
            child.Parent?.RemoveView(child);
            child.LayoutParameters = OwnParams(child.LayoutParameters);
            if (index < 0 || index > _children.Count)
                _children.Add(child);
            else
                _children.Insert(index, child);
            child.Parent = this;
        }

        public virtual void AddView(View child, LayoutParams @params)
        {
            if (child != null)
                child.LayoutParameters = @params;
            AddView(child, -1);
        }

        public virtual void AddView(View child, int index, LayoutParams @params)
        {
            if (child != null)
                child.LayoutParameters = @params;
            AddView(child, index);
        }

        public virtual void AddView(View child, int width, int height) => AddView(child, new LayoutParams(width, height));

        /// <summary>Layout parameters of this group's own kind for a child (Android's generateLayoutParams /
        /// generateDefaultLayoutParams): the child's own when already of that kind.</summary>
        internal virtual LayoutParams OwnParams(LayoutParams p) => p ?? new LayoutParams(LayoutParams.WrapContent, LayoutParams.WrapContent);

        public virtual void RemoveView(View view)
        {
            if (_children.Remove(view))
                view.Parent = null;
        }

        public virtual void RemoveViewAt(int index) => RemoveView(GetChildAt(index));

        public virtual void RemoveAllViews()
        {
            foreach (var c in _children)
                c.Parent = null;
            _children.Clear();
        }

        public void RemoveAllViewsInLayout() => RemoveAllViews();

        internal override View FindViewTraversal(int id)
        {
            if (id == Id)
                return this;
            foreach (var c in _children.ToArray())
            {
                var v = c.FindViewTraversal(id);
                if (v != null)
                    return v;
            }
            return null;
        }

        internal override View FindViewWithTagTraversal(Java.Lang.Object tag)
        {
            var self = base.FindViewWithTagTraversal(tag);
            if (self != null)
                return self;
            foreach (var c in _children.ToArray())
            {
                var v = c.FindViewWithTagTraversal(tag);
                if (v != null)
                    return v;
            }
            return null;
        }

        public class LayoutParams : Java.Lang.Object
        {
            public const int MatchParent = -1;
            public const int FillParent = -1;
            public const int WrapContent = -2;

            public LayoutParams(int width, int height) { Width = width; Height = height; }
            public LayoutParams(LayoutParams source) : this(source?.Width ?? WrapContent, source?.Height ?? WrapContent) { }
            public LayoutParams(Context c, Android.Util.IAttributeSet attrs) : this(WrapContent, WrapContent) { }

            public int Width { get; set; }
            public int Height { get; set; }
        }

        public class MarginLayoutParams : LayoutParams
        {
            public MarginLayoutParams(int width, int height) : base(width, height) { }
            public MarginLayoutParams(LayoutParams source) : base(source) { }

            public int LeftMargin { get; set; }
            public int TopMargin { get; set; }
            public int RightMargin { get; set; }
            public int BottomMargin { get; set; }
            public int MarginStart { get => LeftMargin; set => LeftMargin = value; }
            public int MarginEnd { get => RightMargin; set => RightMargin = value; }

            public void SetMargins(int left, int top, int right, int bottom)
            {
                LeftMargin = left; TopMargin = top; RightMargin = right; BottomMargin = bottom;
            }
        }
    }

    public enum DescendantFocusability
    {
        BeforeDescendants = 131072,
        AfterDescendants = 262144,
        BlockDescendants = 393216,
    }

    /// <summary>Layout callbacks on the main thread: a global-layout listener runs once after it is added (the views are
    /// "laid out" at once); a pre-draw listener runs before the next frame, again each frame while it cancels it.</summary>
    public sealed class ViewTreeObserver : Java.Lang.Object
    {
        public interface IOnPreDrawListener : IJavaObject
        {
            bool OnPreDraw();
        }

        public interface IOnGlobalLayoutListener : IJavaObject
        {
            void OnGlobalLayout();
        }

        readonly View _view;
        readonly List<IOnPreDrawListener> _preDraw = new List<IOnPreDrawListener>();
        readonly List<IOnGlobalLayoutListener> _global = new List<IOnGlobalLayoutListener>();
        EventHandler _globalLayout;

        internal ViewTreeObserver(View view) { _view = view; }

        public bool IsAlive => true;

        /// <summary>The listener is asked before the next frame; while it answers false (frame cancelled) and stays
        /// added, it is asked again a frame (16 ms) later.</summary>
        public void AddOnPreDrawListener(IOnPreDrawListener listener)
        {
            _preDraw.Add(listener);
            PreDraw(listener, 0);
        }

        void PreDraw(IOnPreDrawListener listener, long delay) => Looper.MainLooper.Enqueue(() =>
        {
            if (_preDraw.Contains(listener) && !listener.OnPreDraw() && _preDraw.Contains(listener))
                PreDraw(listener, 16);
        }, delay, null);

        public void RemoveOnPreDrawListener(IOnPreDrawListener listener) => _preDraw.Remove(listener);

        public void AddOnGlobalLayoutListener(IOnGlobalLayoutListener listener)
        {
            _global.Add(listener);
            Looper.MainLooper.Enqueue(() =>
            {
                if (_global.Contains(listener))
                    listener.OnGlobalLayout();
            }, 0, null);
        }

        public void RemoveOnGlobalLayoutListener(IOnGlobalLayoutListener listener) => _global.Remove(listener);

        public void RemoveGlobalOnLayoutListener(IOnGlobalLayoutListener listener) => _global.Remove(listener);

        public event EventHandler GlobalLayout
        {
            add
            {
                _globalLayout += value;
                Looper.MainLooper.Enqueue(() => _globalLayout?.Invoke(_view, EventArgs.Empty), 0, null);
            }
            remove => _globalLayout -= value;
        }
    }

    /// <summary>View.Animate(): the end values are set at once; Start runs the end action.</summary>
    public sealed class ViewPropertyAnimator : Java.Lang.Object
    {
        readonly View _view;
        readonly List<Action> _set = new List<Action>();
        Action _end;

        internal ViewPropertyAnimator(View view) { _view = view; }

        public ViewPropertyAnimator Rotation(float value) { _set.Add(() => _view.Rotation = value); return this; }
        public ViewPropertyAnimator Alpha(float value) { _set.Add(() => _view.Alpha = value); return this; }
        public ViewPropertyAnimator TranslationX(float value) { _set.Add(() => _view.TranslationX = value); return this; }
        public ViewPropertyAnimator TranslationY(float value) { _set.Add(() => _view.TranslationY = value); return this; }
        public ViewPropertyAnimator ScaleX(float value) { _set.Add(() => _view.ScaleX = value); return this; }
        public ViewPropertyAnimator ScaleY(float value) { _set.Add(() => _view.ScaleY = value); return this; }
        public ViewPropertyAnimator X(float value) { _set.Add(() => _view.SetX(value)); return this; }
        public ViewPropertyAnimator Y(float value) { _set.Add(() => _view.SetY(value)); return this; }
        public ViewPropertyAnimator SetDuration(long duration) => this;
        public ViewPropertyAnimator SetStartDelay(long delay) => this;
        public ViewPropertyAnimator SetInterpolator(Android.Animation.ITimeInterpolator interpolator) => this;
        public ViewPropertyAnimator WithEndAction(Action action) { _end = action; return this; }
        public ViewPropertyAnimator WithEndAction(Java.Lang.IRunnable action) { _end = action.Run; return this; }
        public void Cancel() => _set.Clear();

        public void Start()
        {
            foreach (var s in _set)
                s();
            _set.Clear();
            if (_end != null)
                Looper.MainLooper.Enqueue(_end, 0, null);
        }
    }
}
