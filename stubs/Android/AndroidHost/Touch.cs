// Stand-in for the Android platform: the host's side of a finger on the screen. Before a touch the window
// holding the view is laid out, plainly: the window fills the display; a child's size is its layout width and
// height (match_parent: the parent's size less padding and margins; a size: that size; wrap_content: its
// children's extent, a view without children 48dp square, also where that runs past the parent, as in a scroll);
// a vertical LinearLayout stacks its children downwards, a horizontal one sideways, any other group puts them
// at its top left. The touch lands in the middle of the view: the event's
// X/Y are in the view's own coordinates, RawX/RawY on the screen, as on Android.
using System;
using Android.Views;
using Android.Widget;

namespace AndroidHost
{
    public static class Touch
    {
        static long _downTime;

        /// <summary>A touch down (Down), lift (Up) or move on the middle of the view, through its DispatchTouchEvent.</summary>
        public static bool On(View view, MotionEventActions action)
        {
            View root = view;
            while (root.Parent != null)
                root = root.Parent;
            Layout(root);
            var at = new int[2];
            view.GetLocationOnScreen(at);
            long now = Java.Lang.JavaSystem.CurrentTimeMillis();
            if (action == MotionEventActions.Down)
                _downTime = now;
            float x = view.Width / 2f, y = view.Height / 2f;
            return view.DispatchTouchEvent(MotionEvent.Obtain(_downTime, now, action, x, y, at[0] + x, at[1] + y));
        }

        /// <summary>Lays out a window's views within the display.</summary>
        public static void Layout(View root) => Place(root, 0, 0, Display.WidthPixels, Display.HeightPixels);

        static int Dp(int dp) => (int)Math.Round(dp * Display.Density);

        static void Place(View view, int left, int top, int width, int height)
        {
            view.Layout(left, top, left + width, top + height);
            if (view is not ViewGroup group)
                return;
            bool vertical = group is LinearLayout ll && ll.Orientation == Orientation.Vertical;
            bool horizontal = group is LinearLayout && !vertical;
            int x = group.PaddingLeft, y = group.PaddingTop;
            for (int i = 0; i < group.ChildCount; i++)
            {
                var child = group.GetChildAt(i);
                if (child.Visibility == ViewStates.Gone)
                {
                    child.Layout(x, y, x, y);
                    continue;
                }
                var m = child.LayoutParameters as ViewGroup.MarginLayoutParams;
                int roomW = width - group.PaddingLeft - group.PaddingRight - (m?.LeftMargin ?? 0) - (m?.RightMargin ?? 0);
                int roomH = height - group.PaddingTop - group.PaddingBottom - (m?.TopMargin ?? 0) - (m?.BottomMargin ?? 0);
                var (w, h) = Size(child, Math.Max(0, roomW), Math.Max(0, roomH));
                int cx = x + (m?.LeftMargin ?? 0), cy = y + (m?.TopMargin ?? 0);
                Place(child, cx, cy, w, h);
                if (vertical)
                    y = cy + h + (m?.BottomMargin ?? 0);
                else if (horizontal)
                    x = cx + w + (m?.RightMargin ?? 0);
            }
        }

        static (int w, int h) Size(View view, int roomW, int roomH)
        {
            var p = view.LayoutParameters;
            var wrap = (p == null || p.Width == ViewGroup.LayoutParams.WrapContent || p.Height == ViewGroup.LayoutParams.WrapContent) ? Wrap(view) : (0, 0);
            int W(int spec, int room, int wrapped) => spec == ViewGroup.LayoutParams.MatchParent ? room : spec >= 0 ? spec : wrapped;
            return (W(p?.Width ?? ViewGroup.LayoutParams.WrapContent, roomW, wrap.Item1), W(p?.Height ?? ViewGroup.LayoutParams.WrapContent, roomH, wrap.Item2));
        }

        // The extent a view wraps: its children's (stacked along a LinearLayout), else 48dp square.
        static (int, int) Wrap(View view)
        {
            if (view is not ViewGroup group || group.ChildCount == 0)
                return (Dp(48), Dp(48));
            bool vertical = group is LinearLayout ll && ll.Orientation == Orientation.Vertical;
            bool horizontal = group is LinearLayout && !vertical;
            int w = 0, h = 0;
            for (int i = 0; i < group.ChildCount; i++)
            {
                var child = group.GetChildAt(i);
                if (child.Visibility == ViewStates.Gone)
                    continue;
                var p = child.LayoutParameters;
                var (cw, ch) = Wrap(child);
                if (p != null && p.Width >= 0) cw = p.Width;
                if (p != null && p.Height >= 0) ch = p.Height;
                w = horizontal ? w + cw : Math.Max(w, cw);
                h = vertical ? h + ch : Math.Max(h, ch);
            }
            return (w + group.PaddingLeft + group.PaddingRight, h + group.PaddingTop + group.PaddingBottom);
        }
    }
}
