// Stand-in for the Android platform: AndroidX layout widgets (DrawerLayout, CardView, CoordinatorLayout) and
// PrintHelper. The drawer keeps its open/closed state and raises its events; printing prints one line.
using System;
using Android.Content;
using Android.Runtime;
using Android.Views;

namespace AndroidX.DrawerLayout.Widget
{
    public class DrawerLayout : ViewGroup
    {
        public const int LockModeUnlocked = 0;
        public const int LockModeLockedClosed = 1;
        public const int LockModeLockedOpen = 2;
        public const int LockModeUndefined = 3;

        public class DrawerOpenedEventArgs : EventArgs
        {
            public DrawerOpenedEventArgs(View drawerView) { DrawerView = drawerView; }
            public View DrawerView { get; }
        }

        public class DrawerClosedEventArgs : EventArgs
        {
            public DrawerClosedEventArgs(View drawerView) { DrawerView = drawerView; }
            public View DrawerView { get; }
        }

        bool _open;

        public DrawerLayout(Context context) : base(context) { }

        public DrawerLayout(Context context, Android.Util.IAttributeSet attrs) : base(context) { }

        public event EventHandler<DrawerOpenedEventArgs> DrawerOpened;

        public event EventHandler<DrawerClosedEventArgs> DrawerClosed;

        public int DrawerLockMode { get; private set; }

        public void SetDrawerLockMode(int lockMode)
        {
            DrawerLockMode = lockMode;
            if (lockMode == LockModeLockedClosed && _open)
                CloseDrawers();
        }

        public bool IsDrawerOpen(int drawerGravity) => _open;

        public bool IsDrawerOpen(View drawer) => _open;

        public void OpenDrawer(int gravity)
        {
            if (_open)
                return;
            _open = true;
            DrawerOpened?.Invoke(this, new DrawerOpenedEventArgs(GetChildAt(1)));
        }

        public void OpenDrawer(View drawerView) => OpenDrawer(0);

        public void CloseDrawer(int gravity) => CloseDrawers();

        public void CloseDrawer(View drawerView) => CloseDrawers();

        public void CloseDrawers()
        {
            if (!_open)
                return;
            _open = false;
            DrawerClosed?.Invoke(this, new DrawerClosedEventArgs(GetChildAt(1)));
        }
    }
}

namespace AndroidX.CardView.Widget
{
    public class CardView : Android.Widget.FrameLayout
    {
        public CardView(Context context) : base(context) { }
        public CardView(Context context, Android.Util.IAttributeSet attrs) : base(context) { }
        public float Radius { get; set; }
        public float CardElevation { get; set; }
        public void SetCardBackgroundColor(Android.Graphics.Color color) => SetBackgroundColor(color);
    }
}

namespace AndroidX.CoordinatorLayout.Widget
{
    public class CoordinatorLayout : ViewGroup
    {
        public CoordinatorLayout(Context context) : base(context) { }
        public CoordinatorLayout(Context context, Android.Util.IAttributeSet attrs) : base(context) { }

        public abstract class Behavior : Java.Lang.Object
        {
        }

        internal override ViewGroup.LayoutParams OwnParams(ViewGroup.LayoutParams p) =>
            p as LayoutParams ?? (p == null ? new LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent) : new LayoutParams(p.Width, p.Height));

        public new class LayoutParams : MarginLayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height) { }
            public Behavior Behavior { get; set; }
        }
    }
}

namespace AndroidX.Print
{
    /// <summary>Printing: there is no printer; PrintBitmap prints one line.</summary>
    public class PrintHelper : Java.Lang.Object
    {
        public const int ScaleModeFit = 1;
        public const int ScaleModeFill = 2;
        public const int ColorModeMonochrome = 1;
        public const int ColorModeColor = 2;
        public const int OrientationLandscape = 1;
        public const int OrientationPortrait = 2;

        public PrintHelper(Context context) { }

        public int ScaleMode { get; set; } = ScaleModeFill;

        public int ColorMode { get; set; } = ColorModeColor;

        public int Orientation { get; set; } = OrientationLandscape;

        public static bool SystemSupportsPrint() => false;

        public void PrintBitmap(string jobName, Android.Graphics.Bitmap bitmap) => AndroidHost.Device.Show("Print: " + jobName);
    }
}
