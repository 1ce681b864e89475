// Stand-in for the Android platform (Mono.Android): view animations (android.view.animation) and property
// animators (android.animation). Nothing moves on the stand-in screen: a started animation reports its start
// at once and its end after its offset and duration (never, when it repeats forever), on the main thread;
// an animator sets its end value and ends.
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Android.Content;
using Android.OS;
using Android.Runtime;

namespace Android.Views.Animations
{
    public enum Dimension
    {
        Absolute = 0,
        RelativeToSelf = 1,
        RelativeToParent = 2,
    }

    public enum RepeatMode
    {
        Restart = 1,
        Reverse = 2,
    }

    public interface IInterpolator : Android.Animation.ITimeInterpolator
    {
    }

    public class LinearInterpolator : Java.Lang.Object, IInterpolator
    {
        public float GetInterpolation(float input) => input;
    }

    public class AccelerateDecelerateInterpolator : Java.Lang.Object, IInterpolator
    {
        public float GetInterpolation(float input) => input;
    }

    public class Animation : Java.Lang.Object
    {
        public const int Infinite = -1;

        public interface IAnimationListener : IJavaObject
        {
            void OnAnimationEnd(Animation animation);
            void OnAnimationRepeat(Animation animation);
            void OnAnimationStart(Animation animation);
        }

        public class AnimationEndEventArgs : EventArgs
        {
            public AnimationEndEventArgs(Animation animation) { Animation = animation; }
            public Animation Animation { get; }
        }

        public class AnimationStartEventArgs : EventArgs
        {
            public AnimationStartEventArgs(Animation animation) { Animation = animation; }
            public Animation Animation { get; }
        }

        IAnimationListener _listener;
        object _run;

        public Animation() { }

        public long Duration { get; set; }

        public long StartOffset { get; set; }

        public bool FillAfter { get; set; }

        public bool FillBefore { get; set; } = true;

        public int RepeatCount { get; set; }

        public RepeatMode RepeatMode { get; set; } = RepeatMode.Restart;

        public IInterpolator Interpolator { get; set; }

        public bool HasStarted { get; private set; }

        public bool HasEnded { get; private set; }

        public event EventHandler<AnimationEndEventArgs> AnimationEnd;

        public event EventHandler<AnimationStartEventArgs> AnimationStart;

        public void SetAnimationListener(IAnimationListener listener) => _listener = listener;

        public void SetDuration(long durationMillis) => Duration = durationMillis;

        public void SetInterpolator(IInterpolator i) => Interpolator = i;

        public void Start() { }

        public void StartNow() { }

        public void Reset()
        {
            HasStarted = false;
            HasEnded = false;
        }

        public void Cancel()
        {
            if (_run != null)
                Looper.MainLooper.Remove(_run);
            _run = null;
            if (HasStarted && !HasEnded)
                End();
        }

        internal void Run(View view)
        {
            Cancel();
            HasStarted = false;
            HasEnded = false;
            var token = _run = new object();
            Looper.MainLooper.Enqueue(() =>
            {
                HasStarted = true;
                _listener?.OnAnimationStart(this);
                AnimationStart?.Invoke(view, new AnimationStartEventArgs(this));
            }, StartOffset, token);
            if (RepeatCount != Infinite)
                Looper.MainLooper.Enqueue(() =>
                {
                    _run = null;
                    End();
                }, Math.Max(FrameMillis, StartOffset + Duration * (RepeatCount + 1)), token);
        }

        /// <summary>An animation ends no sooner than the next frame, as on a screen (an empty one too).</summary>
        const long FrameMillis = 16;

        void End()
        {
            HasEnded = true;
            _listener?.OnAnimationEnd(this);
            AnimationEnd?.Invoke(this, new AnimationEndEventArgs(this));
        }
    }

    public class AlphaAnimation : Animation
    {
        public AlphaAnimation(float fromAlpha, float toAlpha) { }
    }

    public class ScaleAnimation : Animation
    {
        public ScaleAnimation(float fromX, float toX, float fromY, float toY) { }
        public ScaleAnimation(float fromX, float toX, float fromY, float toY, float pivotX, float pivotY) { }
        public ScaleAnimation(float fromX, float toX, float fromY, float toY, Dimension pivotXType, float pivotXValue, Dimension pivotYType, float pivotYValue) { }
    }

    public class RotateAnimation : Animation
    {
        public RotateAnimation(float fromDegrees, float toDegrees) { }
        public RotateAnimation(float fromDegrees, float toDegrees, float pivotX, float pivotY) { }
        public RotateAnimation(float fromDegrees, float toDegrees, Dimension pivotXType, float pivotXValue, Dimension pivotYType, float pivotYValue) { }
    }

    public class TranslateAnimation : Animation
    {
        public TranslateAnimation(float fromXDelta, float toXDelta, float fromYDelta, float toYDelta) { }
        public TranslateAnimation(Dimension fromXType, float fromXValue, Dimension toXType, float toXValue, Dimension fromYType, float fromYValue, Dimension toYType, float toYValue) { }
    }

    public class AnimationSet : Animation
    {
        public AnimationSet(bool shareInterpolator) { }
        public void AddAnimation(Animation a) => Duration = Math.Max(Duration, a.StartOffset + a.Duration);
    }

    public static class AnimationUtils
    {
        /// <summary>An animation from the app's anim/NAME.xml: its longest offset+duration and its repeat count are kept.</summary>
        public static Animation LoadAnimation(Context context, int id)
        {
            var anim = new Animation();
            var name = AndroidHost.Layouts.NameOf("Animation", id);
            var path = name == null ? null : Path.Combine(AndroidHost.Layouts.Folder, "anim", name + ".xml");
            if (path != null && File.Exists(path))
            {
                XNamespace a = "http://schemas.android.com/apk/res/android";
                foreach (var e in XDocument.Load(path).Root.DescendantsAndSelf())
                {
                    long.TryParse((string)e.Attribute(a + "duration"), out var d);
                    long.TryParse((string)e.Attribute(a + "startOffset"), out var o);
                    anim.Duration = Math.Max(anim.Duration, d + o);
                    var repeat = (string)e.Attribute(a + "repeatCount");
                    if (repeat == "infinite" || repeat == "-1")
                        anim.RepeatCount = Animation.Infinite;
                }
            }
            return anim;
        }
    }
}

namespace Android.Animation
{
    public interface ITimeInterpolator : IJavaObject
    {
        float GetInterpolation(float input);
    }

    public interface ITypeEvaluator : IJavaObject
    {
        Java.Lang.Object Evaluate(float fraction, Java.Lang.Object startValue, Java.Lang.Object endValue);
    }

    public class ArgbEvaluator : Java.Lang.Object, ITypeEvaluator
    {
        public Java.Lang.Object Evaluate(float fraction, Java.Lang.Object startValue, Java.Lang.Object endValue) => fraction < 1 ? startValue : endValue;
    }

    public abstract class Animator : Java.Lang.Object
    {
        public abstract long Duration { get; set; }
        public virtual void Start() { }
        public virtual void Cancel() { }
        public virtual void End() { }
    }

    public class ValueAnimator : Animator
    {
        public override long Duration { get; set; } = 300;
        public int RepeatCount { get; set; }
        public int RepeatMode { get; set; }
        public ValueAnimator SetDuration(long duration)
        {
            Duration = duration;
            return this;
        }
    }

    /// <summary>Sets the property's end value on Start ("backgroundColor", "alpha", "rotation" ...), at once.</summary>
    public sealed class ObjectAnimator : ValueAnimator
    {
        object _target;
        string _property;
        Java.Lang.Object _end;

        public static ObjectAnimator OfObject(Java.Lang.Object target, string propertyName, ITypeEvaluator evaluator, params Java.Lang.Object[] values) =>
            new ObjectAnimator { _target = target, _property = propertyName, _end = values?.LastOrDefault() };

        public override void Start()
        {
            if (_target is Android.Views.View v && _end != null && _property == "backgroundColor")
                v.SetBackgroundColor(new Android.Graphics.Color((int)_end));
        }
    }
}
