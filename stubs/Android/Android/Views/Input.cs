// Stand-in for the Android platform (Mono.Android): touch input (MotionEvent, GestureDetector,
// ScaleGestureDetector) and gravity flags. Nothing touches the stand-in screen unless a host builds a
// MotionEvent and dispatches it; the detectors pass what they are given to their listener.
using System;
using Android.Content;
using Android.Runtime;

namespace Android.Views
{
    [Flags]
    public enum GravityFlags
    {
        NoGravity = 0,
        CenterHorizontal = 1,
        Left = 3,
        Right = 5,
        FillHorizontal = 7,
        CenterVertical = 16,
        Center = 17,
        Top = 48,
        Bottom = 80,
        FillVertical = 112,
        Fill = 119,
        Start = 8388611,
        End = 8388613,
    }

    public enum MotionEventActions
    {
        Down = 0,
        Up = 1,
        Move = 2,
        Cancel = 3,
        Outside = 4,
        PointerDown = 5,
        PointerUp = 6,
        HoverMove = 7,
        Scroll = 8,
        HoverEnter = 9,
        HoverExit = 10,
        Mask = 255,
    }

    public sealed class MotionEvent : InputEvent
    {
        readonly float _x, _y, _rawX, _rawY;

        MotionEvent(long downTime, long eventTime, MotionEventActions action, float x, float y, float rawX, float rawY)
        {
            DownTime = downTime;
            EventTime = eventTime;
            Action = action;
            _x = x;
            _y = y;
            _rawX = rawX;
            _rawY = rawY;
        }

        public static MotionEvent Obtain(long downTime, long eventTime, [GeneratedEnum] MotionEventActions action, float x, float y, int metaState) => new MotionEvent(downTime, eventTime, action, x, y, x, y);

        /// <summary>A host's touch: X/Y in the view, RawX/RawY on the screen.</summary>
        internal static MotionEvent Obtain(long downTime, long eventTime, MotionEventActions action, float x, float y, float rawX, float rawY) => new MotionEvent(downTime, eventTime, action, x, y, rawX, rawY);

        public MotionEventActions Action { get; }

        public MotionEventActions ActionMasked => Action & MotionEventActions.Mask;

        public long DownTime { get; }

        public long EventTime { get; }

        public float RawX => _rawX;

        public float RawY => _rawY;

        public float GetX() => _x;

        public float GetY() => _y;

        public float GetX(int pointerIndex) => _x;

        public float GetY(int pointerIndex) => _y;

        public int PointerCount => 1;

        public void Recycle() { }
    }

    public class GestureDetector : Java.Lang.Object
    {
        public interface IOnGestureListener : IJavaObject
        {
            bool OnDown(MotionEvent e);
            bool OnFling(MotionEvent e1, MotionEvent e2, float velocityX, float velocityY);
            void OnLongPress(MotionEvent e);
            bool OnScroll(MotionEvent e1, MotionEvent e2, float distanceX, float distanceY);
            void OnShowPress(MotionEvent e);
            bool OnSingleTapUp(MotionEvent e);
        }

        public interface IOnDoubleTapListener : IJavaObject
        {
            bool OnDoubleTap(MotionEvent e);
            bool OnDoubleTapEvent(MotionEvent e);
            bool OnSingleTapConfirmed(MotionEvent e);
        }

        public class SimpleOnGestureListener : Java.Lang.Object, IOnGestureListener, IOnDoubleTapListener
        {
            public virtual bool OnDown(MotionEvent e) => false;
            public virtual bool OnFling(MotionEvent e1, MotionEvent e2, float velocityX, float velocityY) => false;
            public virtual void OnLongPress(MotionEvent e) { }
            public virtual bool OnScroll(MotionEvent e1, MotionEvent e2, float distanceX, float distanceY) => false;
            public virtual void OnShowPress(MotionEvent e) { }
            public virtual bool OnSingleTapUp(MotionEvent e) => false;
            public virtual bool OnDoubleTap(MotionEvent e) => false;
            public virtual bool OnDoubleTapEvent(MotionEvent e) => false;
            public virtual bool OnSingleTapConfirmed(MotionEvent e) => false;
        }

        readonly IOnGestureListener _listener;
        MotionEvent _down;

        public GestureDetector(IOnGestureListener listener) { _listener = listener; }

        public GestureDetector(Context context, IOnGestureListener listener) { _listener = listener; }

        public bool IsLongpressEnabled { get; set; } = true;

        /// <summary>Down reports OnDown; an up close to its down is a single tap, a far one a fling.</summary>
        public bool OnTouchEvent(MotionEvent ev)
        {
            if (ev == null || _listener == null)
                return false;
            switch (ev.ActionMasked)
            {
                case MotionEventActions.Down:
                    _down = ev;
                    return _listener.OnDown(ev);
                case MotionEventActions.Up:
                    var down = _down;
                    _down = null;
                    if (down == null)
                        return false;
                    float dx = ev.RawX - down.RawX, dy = ev.RawY - down.RawY;
                    if (Math.Abs(dx) < 20 && Math.Abs(dy) < 20)
                    {
                        bool r = _listener.OnSingleTapUp(ev);
                        if (_listener is IOnDoubleTapListener d)
                            r |= d.OnSingleTapConfirmed(ev);
                        return r;
                    }
                    long ms = Math.Max(1, ev.EventTime - down.EventTime);
                    return _listener.OnFling(down, ev, dx * 1000f / ms, dy * 1000f / ms);
                case MotionEventActions.Move:
                    return _down != null && _listener.OnScroll(_down, ev, 0, 0);
            }
            return false;
        }
    }

    public class ScaleGestureDetector : Java.Lang.Object
    {
        public interface IOnScaleGestureListener : IJavaObject
        {
            bool OnScale(ScaleGestureDetector detector);
            bool OnScaleBegin(ScaleGestureDetector detector);
            void OnScaleEnd(ScaleGestureDetector detector);
        }

        public class SimpleOnScaleGestureListener : Java.Lang.Object, IOnScaleGestureListener
        {
            public virtual bool OnScale(ScaleGestureDetector detector) => false;
            public virtual bool OnScaleBegin(ScaleGestureDetector detector) => true;
            public virtual void OnScaleEnd(ScaleGestureDetector detector) { }
        }

        readonly IOnScaleGestureListener _listener;

        public ScaleGestureDetector(Context context, IOnScaleGestureListener listener) { _listener = listener; }

        public float ScaleFactor => 1f;

        public float FocusX => 0f;

        public float FocusY => 0f;

        public bool IsInProgress => false;

        /// <summary>One finger only on the stand-in screen: never a scale gesture.</summary>
        public bool OnTouchEvent(MotionEvent e) => false;
    }
}
