/*
 * Holds the key material and cipher and MAC objects for one SRTCP stream. The constructor copies
 * the master key and salt into buffers sized by the policy. It then allocates interim keys and
 * engines according to the policy's EncType and AuthType values. Close zero-fills the master key
 * and salt.
 */
namespace NS.SIP.Crypto.Transform
{
    using System;
    using Org.BouncyCastle.Crypto;
    using Org.BouncyCastle.Crypto.Digests;
    using Org.BouncyCastle.Crypto.Engines;
    using Org.BouncyCastle.Crypto.Macs;
    /// <summary>
    /// SRTCP加密上下文
    /// </summary>
    public class SrtcpCryptoContext
    {
        /// <summary>
        /// 流ID
        /// </summary>
        private long ssrcCtx;

        private byte[] mki;          /* Master Key Identifier */

        private byte[] masterKey;    /* Master key */

        private byte[] masterSalt;   /* Master salt */

        private byte[] encKey;       /* Interim Encryption key */

        private byte[] authKey;      /* Interim Authentication key */

        private byte[] saltKey;      /* Interim Salt key */

        private SrtpPolicy policy;   /* SRTP strategy */

        private IMac mac;            /* used for calculation of authentication tags */

        private IBlockCipher cipher;    /* Symmetric encoder */

        private IBlockCipher cipherF8;  /* F8 Symmetric encoder */

        private SrtpCipherCTR cipherCtr = new SrtpCipherCTR();

        private byte[] tagStore;                    //Temp store for auth tag calculation.
        /// <summary>
        /// 16 bytes, the block size of both AES and Twofish.
        /// </summary>
        private byte[] ivStore = new byte[16];     //Temp store for IV.
        private byte[] rbStore = new byte[4];
        private byte[] tempStore = new byte[100];
        private byte[] tempBuffer = new byte[8192];   /* Temp store*/

        /// <summary>
        /// 初始化
        /// </summary>
        public SrtcpCryptoContext(long ssrcIn, byte[] masterK, byte[] masterS, SrtpPolicy policyIn)
        {
            ssrcCtx = ssrcIn;
            mki = null;
            this.policy = policyIn;
            // The buffer is sized by the policy and masterK.Length bytes are copied into it. A
            // shorter key leaves trailing zeros, and a longer one makes Array.Copy throw.
            masterKey = new byte[policy.EncKeyLength];
            Array.Copy(masterK, 0, masterKey, 0, masterK.Length);

            masterSalt = new byte[policy.SaltKeyLength];
            Array.Copy(masterS, 0, masterSalt, 0, masterS.Length);

            // EncType 0 and any value not listed leave cipher, encKey and saltKey without engines
            // or buffers; the listed non-zero cases allocate key and salt buffers from the policy
            // lengths.
            switch (policy.EncType)
            {
                case 0:
                    this.encKey = null;
                    this.saltKey = null;
                    break;

                // Cases 2 and 4 also create a second engine of the same kind for cipherF8.
                case 2:
                    this.cipherF8 = new AesEngine();  // encryption only
                    this.cipher = new AesEngine();    // encryption only
                    this.encKey = new byte[policy.EncKeyLength];
                    this.saltKey = new byte[policy.SaltKeyLength];
                    break;

                case 1:
                    this.cipher = new AesEngine();    // encryption only
                    this.encKey = new byte[policy.EncKeyLength];
                    this.saltKey = new byte[policy.SaltKeyLength];
                    break;

                case 4:
                    this.cipherF8 = new TwofishEngine();
                    this.cipher = new TwofishEngine();
                    this.encKey = new byte[policy.EncKeyLength];
                    this.saltKey = new byte[policy.SaltKeyLength];
                    break;

                case 3:
                    this.cipher = new TwofishEngine();
                    this.encKey = new byte[policy.EncKeyLength];
                    this.saltKey = new byte[policy.SaltKeyLength];
                    break;
            }

            switch (policy.AuthType)
            {
                case 0:
                    this.authKey = null;
                    tagStore = null;
                    break;

                // HMAC-SHA1, so tagStore is sized to the MAC output of 20 bytes.
                case 1:
                    var digest = new Sha1Digest();
                    this.mac = new HMac(digest);
                    this.authKey = new byte[policy.AuthKeyLength];
                    tagStore = new byte[this.mac.GetMacSize()];
                    break;

                // Allocates authKey and tagStore from the policy lengths but creates no mac
                // object.
                case 2:
                    this.authKey = new byte[policy.AuthKeyLength];
                    tagStore = new byte[policy.AuthTagLength];
                    break;

                // Any other AuthType leaves authKey and mac null.
                default:
                    tagStore = null;
                    break;
            }
        }

        /// <summary>
        /// Arrays.Fill returns without effect on a null array.
        /// </summary>
        public void Close()
        {
            /* clean memory */
            Arrays.Fill(masterKey, (byte)0);
            Arrays.Fill(masterSalt, (byte)0);
        }
    }
}
