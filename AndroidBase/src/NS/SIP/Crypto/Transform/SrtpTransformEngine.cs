namespace NS.SIP.Crypto.Transform
{
    /// <summary>
    /// SRTP转换引擎: holds the default crypto contexts built from the master key and salt, from
    /// which the transformer derives one context per SSRC.
    /// </summary>
    public class SrtpTransformEngine
    {
        /// <summary>
        /// 默认RTP上下文
        /// </summary>
        private SrtpCryptoContext defaultContext;

        /// <summary>
        /// 默认RTCP上下文
        /// </summary>
        private SrtcpCryptoContext defaultContextControl;

        public SrtpTransformEngine(byte[] masterKey, byte[] masterSalt, SrtpPolicy srtpPolicy, SrtpPolicy srtcpPolicy)
        {
            defaultContext = new SrtpCryptoContext(0, 0, 0, masterKey, masterSalt, srtpPolicy);
            defaultContextControl = new SrtcpCryptoContext(0, masterKey, masterSalt, srtcpPolicy);
        }

        /// <summary>
        /// A transformer that protects (Transform) and opens (ReverseTransform) RTP packets.
        /// </summary>
        public IPacketTransformer GetRTPTransformer()
        {
            return new SrtpTransformer(this);
        }

        public SrtpCryptoContext GetDefaultContext()
        {
            return defaultContext;
        }

        public SrtcpCryptoContext GetDefaultContextControl()
        {
            return defaultContextControl;
        }

        public void Close()
        {
            if (defaultContext != null)
            {
                defaultContext.Close();
                defaultContext = null;
            }
            if (defaultContextControl != null)
            {
                defaultContextControl.Close();
                defaultContextControl = null;
            }
        }
    }
}
