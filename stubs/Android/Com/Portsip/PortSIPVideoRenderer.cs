// Stand-in for the SIP SDK's Android binding (Com.Portsip): the video view the SDK renders calls into.
// Here it is a surface view that shows nothing (there is no media); it keeps its scaling type.
using Android.Content;

namespace Com.Portsip
{
    public class PortSIPVideoRenderer : Android.Views.SurfaceView
    {
        public sealed class ScalingType : Java.Lang.Enum
        {
            ScalingType(string name, int ordinal) : base(name, ordinal) { }
            public static readonly ScalingType ScaleAspectFit = new ScalingType("SCALE_ASPECT_FIT", 0);
            public static readonly ScalingType ScaleAspectFill = new ScalingType("SCALE_ASPECT_FILL", 1);
            public static readonly ScalingType ScaleAspectBalanced = new ScalingType("SCALE_ASPECT_BALANCED", 2);
        }

        public PortSIPVideoRenderer(Context context) : base(context) { }

        public PortSIPVideoRenderer(Context context, Android.Util.IAttributeSet attrs) : base(context) { }

        public ScalingType Scaling { get; private set; } = ScalingType.ScaleAspectBalanced;

        public void SetScalingType(ScalingType scalingType) => Scaling = scalingType;

        public void SetMirror(bool mirror) { }

        public void SetVideoRotation(int rotation) { }

        public void SetEnableHardwareScaler(bool enabled) { }

        public void Release() { }
    }
}
