// Stand-in for the Android platform: WebRTC's org.webrtc.VideoFrame (no video here).
namespace Org.Webrtc
{
    public class VideoFrame : Java.Lang.Object
    {
    }
}
