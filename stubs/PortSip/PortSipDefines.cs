// Stand-in for the SIP SDK (PortSIP VoIP SDK), which no package registry serves: its enums and
// constants, only the members that the apps name. Codec values are the RTP payload types the
// stand-in writes in its SDP.
namespace PortSIP
{
    public enum TRANSPORT_TYPE
    {
        TRANSPORT_UDP = 0,
        TRANSPORT_TLS = 1,
        TRANSPORT_TCP = 2,
    }

    public enum PORTSIP_LOG_LEVEL
    {
        PORTSIP_LOG_NONE = -1,
        PORTSIP_LOG_ERROR = 1,
        PORTSIP_LOG_WARNING = 2,
        PORTSIP_LOG_INFO = 3,
        PORTSIP_LOG_DEBUG = 4,
    }

    public enum SRTP_POLICY
    {
        SRTP_POLICY_NONE = 0,
        SRTP_POLICY_FORCE = 1,
        SRTP_POLICY_PREFER = 2,
    }

    public enum AUDIOCODEC_TYPE
    {
        AUDIOCODEC_PCMU = 0,
        AUDIOCODEC_PCMA = 8,
        AUDIOCODEC_G729 = 18,
        AUDIOCODEC_AMR = 98,
        AUDIOCODEC_AMRWB = 99,
        AUDIOCODEC_SPEEX = 100,
        AUDIOCODEC_SPEEXWB = 102,
        AUDIOCODEC_OPUS = 105,
        AUDIOCODEC_G7221 = 121,
    }

    public enum VIDEOCODEC_TYPE
    {
        VIDEOCODEC_VP8 = 120,
        VIDEOCODEC_H264 = 125,
        VIDEO_CODEC_H264 = VIDEOCODEC_H264,
    }

    public enum DIRECTION_MODE
    {
        DIRECTION_NONE = 0,
        DIRECTION_SEND_RECV = 1,
        DIRECTION_SEND = 2,
        DIRECTION_RECV = 3,
        DIRECTION_INACTIVE = 4,
    }

    public enum AUDIO_DEVICE
    {
        NONE = 0,
        SPEAKER_PHONE = 1,
        EARPIECE = 2,
        WIRED_HEADSET = 3,
        BLUETOOTH = 4,
    }

    public enum DTMF_METHOD
    {
        DTMF_RFC2833 = 0,
        DTMF_INFO = 1,
    }

    public enum RECORDING_FILEFORMAT
    {
        RECORDING_FILEFORMAT_WAV = 1,
        RECORDING_FILEFORMAT_AMR = 2,
        RECORDING_FILEFORMAT_MP3 = 3,
        FILEFORMAT_WMV = 4,
        FILEFORMAT_MP4 = 5,
    }

    public enum RECORD_MODE
    {
        RECORD_MODE_NONE = 0,
        RECORD_MODE_IN_ONLY = 1,
        RECORD_MODE_OUT_ONLY = 2,
        RECORD_MODE_MIXED = 3,
        RECORD_INCOMING = RECORD_MODE_IN_ONLY,
        RECORD_BOTH = RECORD_MODE_MIXED,
    }

    public static class ERROR_CODES
    {
        /// <summary>setLicenseKey's answer to a key it does not accept (SipBase.SetLicense shows it).</summary>
        public const int ECoreWrongLicenseKey = -60086;
    }
}

namespace PortSip
{
    /// <summary>
    /// The message kind argument (msgType) of addSipMessageHeader / modifySipMessageHeader:
    /// 1 = requests (the mobile app passes the literal 1 in the same call), 2 = responses.
    /// </summary>
    public enum MethodType
    {
        INVITE = 1,
    }
}
