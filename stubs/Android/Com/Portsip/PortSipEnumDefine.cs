// Stand-in for the Android platform: the SIP SDK's Android binding (Com.Portsip), the types 007's binding pieces name.
namespace Com.Portsip
{
    public class PortSipEnumDefine : Java.Lang.Object
    {
        /// <summary>A Java enum of the SDK: the audio route.</summary>
        public sealed class AudioDevice : Java.Lang.Enum
        {
            AudioDevice(string name, int ordinal) : base(name, ordinal) { }
        }
    }
}
