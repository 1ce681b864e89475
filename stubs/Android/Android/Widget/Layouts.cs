// Stand-in for the Android platform (Mono.Android): layout view groups (LinearLayout, FrameLayout,
// RelativeLayout, ScrollView ...) and their layout parameters. They hold children and parameters;
// nothing is measured or placed.
using System;
using Android.Content;
using Android.Runtime;
using Android.Views;

namespace Android.Widget
{
    public enum Orientation
    {
        Horizontal = 0,
        Vertical = 1,
    }

    public enum LayoutRules
    {
        LeftOf = 0,
        RightOf = 1,
        Above = 2,
        Below = 3,
        AlignBaseline = 4,
        AlignLeft = 5,
        AlignTop = 6,
        AlignRight = 7,
        AlignBottom = 8,
        AlignParentLeft = 9,
        AlignParentTop = 10,
        AlignParentRight = 11,
        AlignParentBottom = 12,
        CenterInParent = 13,
        CenterHorizontal = 14,
        CenterVertical = 15,
        StartOf = 16,
        EndOf = 17,
        AlignStart = 18,
        AlignEnd = 19,
        AlignParentStart = 20,
        AlignParentEnd = 21,
    }

    public class LinearLayout : ViewGroup
    {
        public LinearLayout(Context context) : base(context) { }

        public LinearLayout(Context context, Android.Util.IAttributeSet attrs) : this(context, attrs, 0) { }

        /// <summary>android:orientation from the layout ("vertical"; horizontal otherwise).</summary>
        public LinearLayout(Context context, Android.Util.IAttributeSet attrs, int defStyleAttr) : base(context)
        {
            if (attrs?.GetAttributeValue("http://schemas.android.com/apk/res/android", "orientation") == "vertical")
                Orientation = Orientation.Vertical;
        }

        protected LinearLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public Orientation Orientation { get; set; }

        public float WeightSum { get; set; }

        public void SetGravity(GravityFlags gravity) { }

        public void SetHorizontalGravity(GravityFlags gravity) { }

        public void SetVerticalGravity(GravityFlags gravity) { }

        internal override ViewGroup.LayoutParams OwnParams(ViewGroup.LayoutParams p) =>
            p as LayoutParams ?? (p == null ? new LayoutParams(Orientation == Orientation.Vertical ? ViewGroup.LayoutParams.MatchParent : ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent) : new LayoutParams(p));

        public new class LayoutParams : MarginLayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height) { }
            public LayoutParams(int width, int height, float weight) : base(width, height) { Weight = weight; }
            public LayoutParams(ViewGroup.LayoutParams p) : base(p) { }
            public LayoutParams(MarginLayoutParams source) : base(source) { }

            public float Weight { get; set; }
            public GravityFlags Gravity { get; set; } = (GravityFlags)(-1);
        }
    }

    public class FrameLayout : ViewGroup
    {
        public FrameLayout(Context context) : base(context) { }

        public FrameLayout(Context context, Android.Util.IAttributeSet attrs) : base(context) { }

        public FrameLayout(Context context, Android.Util.IAttributeSet attrs, int defStyleAttr) : base(context) { }

        protected FrameLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public Android.Graphics.Drawables.Drawable Foreground { get; set; }

        internal override ViewGroup.LayoutParams OwnParams(ViewGroup.LayoutParams p) =>
            p as LayoutParams ?? (p == null ? new LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent) : new LayoutParams(p));

        public new class LayoutParams : MarginLayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height) { }
            public LayoutParams(int width, int height, GravityFlags gravity) : base(width, height) { Gravity = gravity; }
            public LayoutParams(ViewGroup.LayoutParams source) : base(source) { }

            public GravityFlags Gravity { get; set; } = (GravityFlags)(-1);
        }
    }

    public class RelativeLayout : ViewGroup
    {
        public RelativeLayout(Context context) : base(context) { }

        public RelativeLayout(Context context, Android.Util.IAttributeSet attrs) : base(context) { }

        public RelativeLayout(Context context, Android.Util.IAttributeSet attrs, int defStyleAttr) : base(context) { }

        public void SetGravity(GravityFlags gravity) { }

        internal override ViewGroup.LayoutParams OwnParams(ViewGroup.LayoutParams p) =>
            p as LayoutParams ?? (p == null ? new LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent) : new LayoutParams(p));

        public new class LayoutParams : MarginLayoutParams
        {
            readonly int[] _rules = new int[22];

            public LayoutParams(int width, int height) : base(width, height) { }
            public LayoutParams(ViewGroup.LayoutParams source) : base(source) { }

            public void AddRule(LayoutRules verb) => _rules[(int)verb] = -1;
            public void AddRule(LayoutRules verb, int subject) => _rules[(int)verb] = subject;
            public void RemoveRule(LayoutRules verb) => _rules[(int)verb] = 0;
            public int[] GetRules() => (int[])_rules.Clone();
        }
    }

    public class TableLayout : LinearLayout
    {
        public TableLayout(Context context) : base(context) { }
        public TableLayout(Context context, Android.Util.IAttributeSet attrs) : base(context) { }
    }

    public class TableRow : LinearLayout
    {
        public TableRow(Context context) : base(context) { }
        public TableRow(Context context, Android.Util.IAttributeSet attrs) : base(context) { }
    }

    public class GridLayout : ViewGroup
    {
        public GridLayout(Context context) : base(context) { }
        public GridLayout(Context context, Android.Util.IAttributeSet attrs) : base(context) { }
        public int ColumnCount { get; set; }
        public int RowCount { get; set; }
    }

    public class ScrollView : FrameLayout
    {
        public ScrollView(Context context) : base(context) { }
        public ScrollView(Context context, Android.Util.IAttributeSet attrs) : base(context) { }
        public ScrollView(Context context, Android.Util.IAttributeSet attrs, int defStyleAttr) : base(context) { }

        public bool FillViewport { get; set; }

        public bool SmoothScrollingEnabled { get; set; } = true;

        public void ScrollTo(int x, int y)
        {
            ScrollX = x;
            ScrollY = y;
        }

        public void SmoothScrollTo(int x, int y) => ScrollTo(x, y);

        public bool FullScroll(FocusSearchDirection direction) => true;
    }

    public class HorizontalScrollView : FrameLayout
    {
        public HorizontalScrollView(Context context) : base(context) { }
        public HorizontalScrollView(Context context, Android.Util.IAttributeSet attrs) : base(context) { }

        public void ScrollTo(int x, int y)
        {
            ScrollX = x;
            ScrollY = y;
        }

        public void SmoothScrollTo(int x, int y) => ScrollTo(x, y);

        public bool FullScroll(FocusSearchDirection direction) => true;
    }
}

namespace Android.Views
{
    public enum FocusSearchDirection
    {
        Backward = 1,
        Forward = 2,
        Left = 17,
        Up = 33,
        Right = 66,
        Down = 130,
    }

    public interface ISurfaceHolderCallback : IJavaObject
    {
        void SurfaceChanged(ISurfaceHolder holder, [GeneratedEnum] Android.Graphics.Format format, int width, int height);
        void SurfaceCreated(ISurfaceHolder holder);
        void SurfaceDestroyed(ISurfaceHolder holder);
    }

    public interface ISurfaceHolder : IJavaObject
    {
        Surface Surface { get; }
        void AddCallback(ISurfaceHolderCallback callback);
        void RemoveCallback(ISurfaceHolderCallback callback);
        void SetFixedSize(int width, int height);
        void SetType(SurfaceType type);
    }

    public enum SurfaceType
    {
        Normal = 0,
        PushBuffers = 3,
    }

    /// <summary>A drawing surface: nothing is shown on it.</summary>
    public class Surface : Java.Lang.Object
    {
        public Surface() { }
        public Surface(Android.Graphics.SurfaceTexture surfaceTexture) { }
        /// <summary>The image reader that this surface feeds, if any (a camera's frames go to it).</summary>
        internal Android.Media.ImageReader Reader;
        public bool IsValid => true;
        public void Release() { }
    }

    /// <summary>A surface view: its holder reports its surface to a callback once the screen is drawn (SurfaceCreated, then
    /// SurfaceChanged with the view's size, on the main thread after the current work); nothing is shown on it.</summary>
    public class SurfaceView : View
    {
        sealed class SurfaceHolderImpl : Java.Lang.Object, ISurfaceHolder
        {
            readonly SurfaceView _view;
            public SurfaceHolderImpl(SurfaceView view) { _view = view; }
            public Surface Surface { get; } = new Surface();
            public void AddCallback(ISurfaceHolderCallback callback)
            {
                Android.OS.Looper.MainLooper.Enqueue(() =>
                {
                    callback.SurfaceCreated(this);
                    callback.SurfaceChanged(this, Android.Graphics.Format.Rgba8888, _view.Width > 0 ? _view.Width : AndroidHost.Display.WidthPixels, _view.Height > 0 ? _view.Height : AndroidHost.Display.HeightPixels);
                }, 0, null);
            }
            public void RemoveCallback(ISurfaceHolderCallback callback) { }
            public void SetFixedSize(int width, int height) { }
            public void SetType(SurfaceType type) { }
        }

        readonly SurfaceHolderImpl _holder;

        public SurfaceView(Context context) : base(context) { _holder = new SurfaceHolderImpl(this); }
        public SurfaceView(Context context, Android.Util.IAttributeSet attrs) : base(context) { _holder = new SurfaceHolderImpl(this); }
        public SurfaceView(Context context, Android.Util.IAttributeSet attrs, int defStyleAttr) : base(context) { _holder = new SurfaceHolderImpl(this); }
        protected SurfaceView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { _holder = new SurfaceHolderImpl(this); }

        public ISurfaceHolder Holder => _holder;

        public new void SetZOrderOnTop(bool onTop) { }

        public void SetZOrderMediaOverlay(bool isMediaOverlay) { }
    }

    /// <summary>A texture view: never available (no surface is made on the stand-in screen).</summary>
    public class TextureView : View
    {
        public interface ISurfaceTextureListener : IJavaObject
        {
            void OnSurfaceTextureAvailable(Android.Graphics.SurfaceTexture surface, int width, int height);
            bool OnSurfaceTextureDestroyed(Android.Graphics.SurfaceTexture surface);
            void OnSurfaceTextureSizeChanged(Android.Graphics.SurfaceTexture surface, int width, int height);
            void OnSurfaceTextureUpdated(Android.Graphics.SurfaceTexture surface);
        }

        public TextureView(Context context) : base(context) { }
        public TextureView(Context context, Android.Util.IAttributeSet attrs) : base(context) { }
        public TextureView(Context context, Android.Util.IAttributeSet attrs, int defStyleAttr) : base(context) { }
        protected TextureView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public bool IsAvailable => false;

        public Android.Graphics.SurfaceTexture SurfaceTexture => null;

        public ISurfaceTextureListener SurfaceTextureListener { get; set; }

        public Android.Graphics.Bitmap Bitmap => null;

        public Android.Graphics.Bitmap GetBitmap(int width, int height) => null;

        public void SetTransform(Android.Graphics.Matrix transform) { }

        public Android.Graphics.Matrix GetTransform(Android.Graphics.Matrix transform) => transform ?? new Android.Graphics.Matrix();
    }
}

namespace Android.Graphics
{
    public enum Format
    {
        Unknown = 0,
        Translucent = -3,
        Transparent = -2,
        Opaque = -1,
        Rgba8888 = 1,
    }

    public class SurfaceTexture : Java.Lang.Object
    {
        public SurfaceTexture(int texName) { }
        public void SetDefaultBufferSize(int width, int height) { }
        public void Release() { }
    }
}
