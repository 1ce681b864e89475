using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace GartaRo
{
    /// <summary>
    /// Photo preview of the camera screen. Two fingers zoom it (1 to 4 times), one finger drags a
    /// zoomed photo, and swipes on an unzoomed photo go to the activity as camera gestures.
    /// </summary>
    public class TouchImageView : ImageView
    {
        const float ScaleMin = 1f;
        const float ScaleMax = 4f;

        private GestureDetector _gestureDetector;
        private ScaleGestureDetector _scaleDetector;
        private TouchState _state = TouchState.None;
        private float _scale = ScaleMin;
        private float _lastX;
        private float _lastY;

        public TouchImageView(Context context) : base(context) { }

        public TouchImageView(Context context, IAttributeSet attrs) : base(context, attrs) { }

        protected TouchImageView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public void InitGesture(CameraActivity activity)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                var gestureListener = new GestureListener();
                gestureListener.SwipeEvent = (swipe) =>
                {
                    if (_scale == ScaleMin) activity.ActionSwipe(swipe);
                };
                _gestureDetector = new GestureDetector(activity, gestureListener);

                var scaleListener = new ScaleGestureListener();
                scaleListener.ScaleBegin = (detector) => _state = TouchState.Zoom;
                scaleListener.Scale = (detector) =>
                {
                    _scale = Math.Max(ScaleMin, Math.Min(ScaleMax, _scale * detector.ScaleFactor));
                    ScaleX = _scale;
                    ScaleY = _scale;
                };
                _scaleDetector = new ScaleGestureDetector(activity, scaleListener);

                var touchListener = new TouchListener();
                touchListener.Touch = OnTouchView;
                SetOnTouchListener(touchListener);
            });
        }

        private void OnTouchView(View view, MotionEvent e)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                _scaleDetector.OnTouchEvent(e);
                _gestureDetector.OnTouchEvent(e);
                switch (e.Action)
                {
                    case MotionEventActions.Down:
                        _lastX = e.RawX;
                        _lastY = e.RawY;
                        _state = TouchState.Drag;
                        break;
                    case MotionEventActions.Move:
                        // A zoomed photo follows the finger.
                        if (_state == TouchState.Drag && _scale > ScaleMin)
                        {
                            TranslationX += e.RawX - _lastX;
                            TranslationY += e.RawY - _lastY;
                        }
                        _lastX = e.RawX;
                        _lastY = e.RawY;
                        break;
                    case MotionEventActions.Up:
                    case MotionEventActions.Cancel:
                        _state = TouchState.None;
                        break;
                }
            });
        }

        /// <summary>
        /// Back to the whole photo, unzoomed and centred.
        /// </summary>
        public void ReturnScale()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                _scale = ScaleMin;
                ScaleX = ScaleMin;
                ScaleY = ScaleMin;
                TranslationX = 0;
                TranslationY = 0;
                _state = TouchState.None;
            });
        }
    }
}
