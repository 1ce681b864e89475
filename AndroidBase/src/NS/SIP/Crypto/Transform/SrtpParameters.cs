namespace NS.SIP.Crypto.Transform
{
    using System;

    /// <summary>
    /// SRTP参数: the SRTP and SRTCP policies of a protection profile. The profile numbers are the
    /// ones the SDP crypto suites map to (1 = AES_CM_128_HMAC_SHA1_80, 2 = AES_CM_128_HMAC_SHA1_32,
    /// as in RFC 5764 4.1.2).
    /// </summary>
    public class SrtpParameters
    {
        public const int SRTP_AES128_CM_HMAC_SHA1_80 = 0x0001;
        public const int SRTP_AES128_CM_HMAC_SHA1_32 = 0x0002;
        public const int SRTP_NULL_HMAC_SHA1_80 = 0x0005;
        public const int SRTP_NULL_HMAC_SHA1_32 = 0x0006;

        private readonly int profile;

        private readonly SrtpPolicy srtpPolicy;

        private readonly SrtpPolicy srtcpPolicy;

        public SrtpParameters(int profile, SrtpPolicy srtpPolicy, SrtpPolicy srtcpPolicy)
        {
            this.profile = profile;
            this.srtpPolicy = srtpPolicy;
            this.srtcpPolicy = srtcpPolicy;
        }

        public static SrtpParameters GetSrtpParametersForProfile(int profileValue)
        {
            switch (profileValue)
            {
                case SRTP_AES128_CM_HMAC_SHA1_80:
                    return new SrtpParameters(profileValue,
                        new SrtpPolicy(SrtpPolicy.AESCM_ENCRYPTION, 16, SrtpPolicy.HMACSHA1_AUTHENTICATION, 20, 10, 14),
                        new SrtpPolicy(SrtpPolicy.AESCM_ENCRYPTION, 16, SrtpPolicy.HMACSHA1_AUTHENTICATION, 20, 10, 14));
                case SRTP_AES128_CM_HMAC_SHA1_32:
                    // The 32-bit tag is for SRTP only; SRTCP keeps the 80-bit tag.
                    return new SrtpParameters(profileValue,
                        new SrtpPolicy(SrtpPolicy.AESCM_ENCRYPTION, 16, SrtpPolicy.HMACSHA1_AUTHENTICATION, 20, 4, 14),
                        new SrtpPolicy(SrtpPolicy.AESCM_ENCRYPTION, 16, SrtpPolicy.HMACSHA1_AUTHENTICATION, 20, 10, 14));
                case SRTP_NULL_HMAC_SHA1_80:
                    return new SrtpParameters(profileValue,
                        new SrtpPolicy(SrtpPolicy.NULL_ENCRYPTION, 0, SrtpPolicy.HMACSHA1_AUTHENTICATION, 20, 10, 0),
                        new SrtpPolicy(SrtpPolicy.NULL_ENCRYPTION, 0, SrtpPolicy.HMACSHA1_AUTHENTICATION, 20, 10, 0));
                case SRTP_NULL_HMAC_SHA1_32:
                    return new SrtpParameters(profileValue,
                        new SrtpPolicy(SrtpPolicy.NULL_ENCRYPTION, 0, SrtpPolicy.HMACSHA1_AUTHENTICATION, 20, 4, 0),
                        new SrtpPolicy(SrtpPolicy.NULL_ENCRYPTION, 0, SrtpPolicy.HMACSHA1_AUTHENTICATION, 20, 10, 0));
                default:
                    throw new ArgumentException("Unsupported SRTP protection profile: " + profileValue);
            }
        }

        public int GetProfile()
        {
            return profile;
        }

        public SrtpPolicy GetSrtpPolicy()
        {
            return srtpPolicy;
        }

        public SrtpPolicy GetSrtcpPolicy()
        {
            return srtcpPolicy;
        }
    }
}
