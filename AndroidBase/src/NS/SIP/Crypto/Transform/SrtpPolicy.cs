namespace NS.SIP.Crypto.Transform
{
    /// <summary>
    /// SRTP策略: which cipher and authentication a crypto context uses and the key, salt and tag
    /// lengths in bytes (RFC 3711 8.2).
    /// </summary>
    public class SrtpPolicy
    {
        public const int NULL_ENCRYPTION = 0;
        public const int AESCM_ENCRYPTION = 1;
        public const int AESF8_ENCRYPTION = 2;
        public const int TWOFISH_ENCRYPTION = 3;
        public const int TWOFISHF8_ENCRYPTION = 4;

        public const int NULL_AUTHENTICATION = 0;
        public const int HMACSHA1_AUTHENTICATION = 1;
        public const int SKEIN_AUTHENTICATION = 2;

        public SrtpPolicy(int encType, int encKeyLength, int authType, int authKeyLength, int authTagLength, int saltKeyLength)
        {
            EncType = encType;
            EncKeyLength = encKeyLength;
            AuthType = authType;
            AuthKeyLength = authKeyLength;
            AuthTagLength = authTagLength;
            SaltKeyLength = saltKeyLength;
        }

        public int EncType { get; set; }

        public int EncKeyLength { get; set; }

        public int AuthType { get; set; }

        public int AuthKeyLength { get; set; }

        public int AuthTagLength { get; set; }

        public int SaltKeyLength { get; set; }
    }
}
