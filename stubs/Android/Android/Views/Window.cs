// Stand-in for the Android platform (Mono.Android): android.view.Window, WindowManager, Display and the screen's
// metrics. The window keeps its flags and colours; the display is the one AndroidHost.Display describes.
using System;
using Android.Content;
using Android.Graphics.Drawables;
using Android.Runtime;

namespace Android.Views
{
    [Flags]
    public enum WindowManagerFlags
    {
        AllowLockWhileScreenOn = 1,
        DimBehind = 2,
        NotFocusable = 8,
        NotTouchable = 16,
        KeepScreenOn = 128,
        LayoutInScreen = 256,
        Fullscreen = 1024,
        ForceNotFullscreen = 2048,
        Secure = 8192,
        ShowWhenLocked = 524288,
        TurnScreenOn = 2097152,
        DismissKeyguard = 4194304,
        TranslucentStatus = 67108864,
        TranslucentNavigation = 134217728,
        DrawsSystemBarBackgrounds = -2147483648,
    }

    public enum WindowManagerTypes
    {
        Application = 2,
        KeyguardDialog = 2009,
        ApplicationOverlay = 2038,
    }

    public enum SurfaceOrientation
    {
        Rotation0 = 0,
        Rotation90 = 1,
        Rotation180 = 2,
        Rotation270 = 3,
    }

    public enum WindowFeatures
    {
        NoTitle = 1,
    }

    public class Window : Java.Lang.Object
    {
        readonly Context _context;
        View _decor;

        public Window(Context context) { _context = context; }

        public Context Context => _context;

        public WindowManagerFlags Flags { get; private set; }

        public int StatusBarColor { get; private set; }

        public int NavigationBarColor { get; private set; }

        public SoftInput SoftInputMode { get; private set; }

        public Drawable BackgroundDrawable { get; private set; }

        public WindowManagerLayoutParams Attributes { get; set; } = new WindowManagerLayoutParams();

        /// <summary>The activity's top view (the content frame), or a plain one before SetContentView.</summary>
        public View DecorView
        {
            get => _decor ??= new Android.Widget.FrameLayout(_context);
            internal set => _decor = value;
        }

        public void AddFlags(WindowManagerFlags flags) => Flags |= flags;

        public void ClearFlags(WindowManagerFlags flags) => Flags &= ~flags;

        public void SetFlags(WindowManagerFlags flags, WindowManagerFlags mask) => Flags = (Flags & ~mask) | (flags & mask);

        public void SetStatusBarColor(Android.Graphics.Color color) => StatusBarColor = color.ToArgb();

        public void SetNavigationBarColor(Android.Graphics.Color color) => NavigationBarColor = color.ToArgb();

        public void SetSoftInputMode(SoftInput mode) => SoftInputMode = mode;

        public void SetBackgroundDrawable(Drawable drawable) => BackgroundDrawable = drawable;

        public void SetBackgroundDrawableResource(int resId) => BackgroundDrawable = new ColorDrawable();

        public void SetType(WindowManagerTypes type) => Attributes.Type = type;

        public void SetLayout(int width, int height) { }

        public void SetGravity(GravityFlags gravity) { }

        public bool RequestFeature(WindowFeatures featureId) => true;

        public View FindViewById(int id) => DecorView.FindViewById(id);

        public T FindViewById<T>(int id) where T : View => DecorView.FindViewById<T>(id);
    }

    public class WindowManagerLayoutParams : ViewGroup.LayoutParams
    {
        public WindowManagerLayoutParams() : base(MatchParent, MatchParent) { }

        public WindowManagerTypes Type { get; set; }
        public WindowManagerFlags Flags { get; set; }
        public float ScreenBrightness { get; set; } = -1;
        public GravityFlags Gravity { get; set; }
        public int X { get; set; }
        public int Y { get; set; }
    }

    public interface IWindowManager : IJavaObject
    {
        Display DefaultDisplay { get; }
    }

    internal sealed class WindowManagerImpl : Java.Lang.Object, IWindowManager
    {
        internal static readonly WindowManagerImpl Instance = new WindowManagerImpl();

        public Display DefaultDisplay => Display.Default;
    }

    public class Display : Java.Lang.Object
    {
        internal static readonly Display Default = new Display();

        public const int DefaultDisplay = 0;

        public SurfaceOrientation Rotation => AndroidHost.Display.Rotation;

        public int DisplayId => 0;

        public int Width => AndroidHost.Display.WidthPixels;

        public int Height => AndroidHost.Display.HeightPixels;

        public void GetMetrics(Android.Util.DisplayMetrics outMetrics) => outMetrics?.CopyFrom(AndroidHost.Display.Metrics());

        public void GetRealMetrics(Android.Util.DisplayMetrics outMetrics) => GetMetrics(outMetrics);

        public void GetSize(Android.Graphics.Point outSize)
        {
            if (outSize != null)
            {
                outSize.X = Width;
                outSize.Y = Height;
            }
        }

        public void GetRealSize(Android.Graphics.Point outSize) => GetSize(outSize);
    }
}

namespace Android.Util
{
    public enum ComplexUnitType
    {
        Px = 0,
        Dip = 1,
        Sp = 2,
        Pt = 3,
        In = 4,
        Mm = 5,
    }

    public class DisplayMetrics : Java.Lang.Object
    {
        public int WidthPixels { get; set; }
        public int HeightPixels { get; set; }
        public float Density { get; set; }
        public float ScaledDensity { get; set; }
        public int DensityDpi { get; set; }
        public float Xdpi { get; set; }
        public float Ydpi { get; set; }

        internal void CopyFrom(DisplayMetrics m)
        {
            WidthPixels = m.WidthPixels; HeightPixels = m.HeightPixels; Density = m.Density; ScaledDensity = m.ScaledDensity;
            DensityDpi = m.DensityDpi; Xdpi = m.Xdpi; Ydpi = m.Ydpi;
        }
    }

    public static class TypedValue
    {
        public static float ApplyDimension(ComplexUnitType unit, float value, DisplayMetrics metrics)
        {
            switch (unit)
            {
                case ComplexUnitType.Dip: return value * metrics.Density;
                case ComplexUnitType.Sp: return value * metrics.ScaledDensity;
                case ComplexUnitType.Pt: return value * metrics.Xdpi / 72f;
                case ComplexUnitType.In: return value * metrics.Xdpi;
                case ComplexUnitType.Mm: return value * metrics.Xdpi / 25.4f;
                default: return value;
            }
        }
    }
}

namespace AndroidHost
{
    /// <summary>The stand-in device's screen: a phone in portrait, 1080x2340 at density 2.75 unless a host sets other values.</summary>
    public static class Display
    {
        public static int WidthPixels { get; set; } = 1080;
        public static int HeightPixels { get; set; } = 2340;
        public static float Density { get; set; } = 2.75f;
        public static Android.Views.SurfaceOrientation Rotation { get; set; } = Android.Views.SurfaceOrientation.Rotation0;

        internal static Android.Util.DisplayMetrics Metrics() => new Android.Util.DisplayMetrics
        {
            WidthPixels = WidthPixels,
            HeightPixels = HeightPixels,
            Density = Density,
            ScaledDensity = Density,
            DensityDpi = (int)(Density * 160),
            Xdpi = Density * 160,
            Ydpi = Density * 160,
        };
    }
}
