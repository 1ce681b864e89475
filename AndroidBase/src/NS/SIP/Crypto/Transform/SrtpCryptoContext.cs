namespace NS.SIP.Crypto.Transform
{
    using System;
    using Org.BouncyCastle.Crypto;
    using Org.BouncyCastle.Crypto.Digests;
    using Org.BouncyCastle.Crypto.Engines;
    using Org.BouncyCastle.Crypto.Macs;
    using Org.BouncyCastle.Crypto.Parameters;

    /// <summary>
    /// SRTP加密上下文 (RFC 3711): the keys and counters of one RTP stream (one SSRC). Session keys
    /// are derived from the master key and salt with the AES-CM PRF (4.3); payloads are encrypted
    /// in counter mode (4.1.1); the authentication tag is HMAC-SHA1 over the packet and the
    /// rollover counter, cut to the policy's tag length (4.2); received packets go through the
    /// index estimate of Appendix A and a 64-packet replay window (3.3.2).
    /// </summary>
    public class SrtpCryptoContext
    {
        private const int REPLAY_WINDOW_SIZE = 64;

        private const byte LABEL_RTP_ENCRYPTION = 0x00;
        private const byte LABEL_RTP_MSG_AUTH = 0x01;
        private const byte LABEL_RTP_SALT = 0x02;

        /// <summary>
        /// 流ID
        /// </summary>
        private long ssrcCtx;

        private int roc;             /* Roll-Over-Counter */

        private int guessedROC;      /* ROC estimated for the packet being checked */

        private int seqNum;          /* Highest sequence number received (s_l) */

        private bool seqNumSet;

        private long replayWindow;   /* Bit i set: index (highest - i) was received */

        private long keyDerivationRate;

        private byte[] masterKey;    /* Master key */

        private byte[] masterSalt;   /* Master salt */

        private byte[] encKey;       /* Session encryption key */

        private byte[] authKey;      /* Session authentication key */

        private byte[] saltKey;      /* Session salt key */

        private SrtpPolicy policy;   /* SRTP strategy */

        private IMac mac;            /* used for calculation of authentication tags */

        private IBlockCipher cipher;    /* Symmetric encoder */

        private SrtpCipherCTR cipherCtr = new SrtpCipherCTR();

        private byte[] tagStore;                    //Temp store for auth tag calculation.

        private byte[] ivStore = new byte[16];     //Temp store for IV.

        private byte[] rbStore = new byte[4];      //Temp store for the ROC bytes.

        /// <summary>
        /// 初始化
        /// </summary>
        public SrtpCryptoContext(long ssrcIn, int rocIn, long kdr, byte[] masterK, byte[] masterS, SrtpPolicy policyIn)
        {
            ssrcCtx = ssrcIn;
            roc = rocIn;
            keyDerivationRate = kdr;
            policy = policyIn;

            masterKey = new byte[policy.EncKeyLength];
            Array.Copy(masterK, 0, masterKey, 0, Math.Min(masterK.Length, masterKey.Length));

            masterSalt = new byte[policy.SaltKeyLength];
            Array.Copy(masterS, 0, masterSalt, 0, Math.Min(masterS.Length, masterSalt.Length));

            switch (policy.EncType)
            {
                case SrtpPolicy.NULL_ENCRYPTION:
                    encKey = null;
                    saltKey = null;
                    break;

                case SrtpPolicy.AESCM_ENCRYPTION:
                    cipher = new AesEngine();
                    encKey = new byte[policy.EncKeyLength];
                    saltKey = new byte[policy.SaltKeyLength];
                    break;

                case SrtpPolicy.TWOFISH_ENCRYPTION:
                    cipher = new TwofishEngine();
                    encKey = new byte[policy.EncKeyLength];
                    saltKey = new byte[policy.SaltKeyLength];
                    break;

                default:
                    throw new NotSupportedException("SRTP encryption type " + policy.EncType);
            }

            switch (policy.AuthType)
            {
                case SrtpPolicy.NULL_AUTHENTICATION:
                    authKey = null;
                    tagStore = null;
                    break;

                case SrtpPolicy.HMACSHA1_AUTHENTICATION:
                    mac = new HMac(new Sha1Digest());
                    authKey = new byte[policy.AuthKeyLength];
                    tagStore = new byte[mac.GetMacSize()];
                    break;

                default:
                    throw new NotSupportedException("SRTP authentication type " + policy.AuthType);
            }
        }

        public long GetSSRC()
        {
            return ssrcCtx;
        }

        public int GetROC()
        {
            return roc;
        }

        public void SetROC(int rocIn)
        {
            roc = rocIn;
        }

        public int GetAuthTagLength()
        {
            return policy.AuthTagLength;
        }

        /// <summary>
        /// A context for another stream with the same master key, salt and policy.
        /// </summary>
        public SrtpCryptoContext deriveContext(long ssrc, int roc, long deriveRate)
        {
            return new SrtpCryptoContext(ssrc, roc, deriveRate, masterKey, masterSalt, policy);
        }

        /// <summary>
        /// Derives the session keys for the packet index (RFC 3711 4.3.1). With a key derivation
        /// rate of 0 the keys are the same for every index.
        /// </summary>
        public void DeriveSrtpKeys(long index)
        {
            long keyId = keyDerivationRate == 0 ? 0 : index / keyDerivationRate;

            if (cipher != null)
            {
                var prf = new AesEngine();
                prf.Init(true, new KeyParameter(masterKey));

                ComputeIv(LABEL_RTP_ENCRYPTION, keyId);
                cipherCtr.GetCipherStream(prf, encKey, policy.EncKeyLength, ivStore);

                if (authKey != null)
                {
                    ComputeIv(LABEL_RTP_MSG_AUTH, keyId);
                    cipherCtr.GetCipherStream(prf, authKey, policy.AuthKeyLength, ivStore);
                }

                ComputeIv(LABEL_RTP_SALT, keyId);
                cipherCtr.GetCipherStream(prf, saltKey, policy.SaltKeyLength, ivStore);

                cipher.Init(true, new KeyParameter(encKey));
            }
            else if (authKey != null)
            {
                // Without encryption the master key still keys the PRF for the auth key.
                var prf = new AesEngine();
                prf.Init(true, new KeyParameter(masterKey.Length == 0 ? new byte[16] : masterKey));
                ComputeIv(LABEL_RTP_MSG_AUTH, keyId);
                cipherCtr.GetCipherStream(prf, authKey, policy.AuthKeyLength, ivStore);
            }

            if (mac != null)
                mac.Init(new KeyParameter(authKey));
        }

        /// <summary>
        /// x = (label || r) XOR master salt, with the 56-bit key id right-aligned to the 112-bit
        /// salt; the IV is x * 2^16.
        /// </summary>
        private void ComputeIv(byte label, long keyId)
        {
            for (int i = 0; i < 14; i++)
                ivStore[i] = i < masterSalt.Length ? masterSalt[i] : (byte)0;
            ivStore[7] ^= label;
            for (int i = 0; i < 6; i++)
                ivStore[8 + i] ^= (byte)(keyId >> (8 * (5 - i)));
            ivStore[14] = 0;
            ivStore[15] = 0;
        }

        /// <summary>
        /// 加密: encrypts the payload, appends the tag and moves the ROC on after sequence number
        /// 65535.
        /// </summary>
        public void TransformPacket(RawPacket pkt)
        {
            int seqNo = pkt.GetSequenceNumber();
            long index = ((long)roc << 16) | (long)seqNo;

            ProcessPacketAESCM(pkt, index);

            if (policy.AuthType != SrtpPolicy.NULL_AUTHENTICATION)
            {
                AuthenticatePacket(pkt, roc);
                pkt.Append(tagStore, policy.AuthTagLength);
            }

            if (seqNo == 0xFFFF)
                roc++;
        }

        /// <summary>
        /// 解密: false when the packet is a replay, too old, or its tag does not match; otherwise
        /// the tag is removed, the payload decrypted and the replay state updated.
        /// </summary>
        public bool ReverseTransformPacket(RawPacket pkt)
        {
            int tagLength = policy.AuthType != SrtpPolicy.NULL_AUTHENTICATION ? policy.AuthTagLength : 0;
            if (pkt.GetLength() < RawPacket.FIXED_HEADER_SIZE + tagLength)
                return false;

            int seqNo = pkt.GetSequenceNumber();

            if (!seqNumSet)
            {
                seqNumSet = true;
                seqNum = seqNo;
            }

            long guessedIndex = GuessIndex(seqNo);

            if (!CheckReplay(seqNo, guessedIndex))
                return false;

            if (tagLength > 0)
            {
                byte[] tagReceived = new byte[tagLength];
                pkt.ReadRegionToBuff(pkt.GetLength() - tagLength, tagLength, tagReceived, 0);
                pkt.Shrink(tagLength);

                AuthenticatePacket(pkt, guessedROC);

                int diff = 0;
                for (int i = 0; i < tagLength; i++)
                    diff |= tagStore[i] ^ tagReceived[i];
                if (diff != 0)
                    return false;
            }

            ProcessPacketAESCM(pkt, guessedIndex);

            Update(seqNo, guessedIndex);
            return true;
        }

        /// <summary>
        /// IV = (k_s * 2^16) XOR (SSRC * 2^64) XOR (index * 2^16); the payload after the RTP
        /// header is XORed with the keystream.
        /// </summary>
        private void ProcessPacketAESCM(RawPacket pkt, long index)
        {
            if (cipher == null)
                return;

            long ssrc = pkt.GetSSRC();

            for (int i = 0; i < 14; i++)
                ivStore[i] = saltKey[i];
            ivStore[14] = 0;
            ivStore[15] = 0;

            ivStore[4] ^= (byte)(ssrc >> 24);
            ivStore[5] ^= (byte)(ssrc >> 16);
            ivStore[6] ^= (byte)(ssrc >> 8);
            ivStore[7] ^= (byte)ssrc;

            for (int i = 0; i < 6; i++)
                ivStore[8 + i] ^= (byte)(index >> (8 * (5 - i)));

            int payloadOffset = pkt.GetHeaderLength();
            int payloadLength = pkt.GetLength() - payloadOffset;
            if (payloadLength <= 0)
                return;
            cipherCtr.Process(cipher, pkt.GetBuffer(), pkt.GetOffset() + payloadOffset, payloadLength, ivStore);
        }

        /// <summary>
        /// HMAC over the whole packet (header and encrypted payload) followed by the 32-bit ROC.
        /// </summary>
        private void AuthenticatePacket(RawPacket pkt, int rocIn)
        {
            mac.BlockUpdate(pkt.GetBuffer(), pkt.GetOffset(), pkt.GetLength());
            rbStore[0] = (byte)(rocIn >> 24);
            rbStore[1] = (byte)(rocIn >> 16);
            rbStore[2] = (byte)(rocIn >> 8);
            rbStore[3] = (byte)rocIn;
            mac.BlockUpdate(rbStore, 0, rbStore.Length);
            mac.DoFinal(tagStore, 0);
        }

        /// <summary>
        /// Estimates the packet's ROC from the highest sequence number seen (RFC 3711 Appendix A).
        /// </summary>
        private long GuessIndex(int seqNo)
        {
            if (seqNum < 32768)
            {
                if (seqNo - seqNum > 32768)
                    guessedROC = roc - 1;
                else
                    guessedROC = roc;
            }
            else
            {
                if (seqNum - 32768 > seqNo)
                    guessedROC = roc + 1;
                else
                    guessedROC = roc;
            }

            return ((long)guessedROC << 16) | (long)seqNo;
        }

        /// <summary>
        /// A packet ahead of the highest index passes; one behind it passes only if it lies in
        /// the window and was not received yet.
        /// </summary>
        private bool CheckReplay(int seqNo, long guessedIndex)
        {
            long localIndex = ((long)roc << 16) | (long)seqNum;
            long delta = guessedIndex - localIndex;

            if (delta > 0)
                return true;
            if (-delta >= REPLAY_WINDOW_SIZE)
                return false;
            return ((replayWindow >> (int)(-delta)) & 0x1) == 0;
        }

        private void Update(int seqNo, long guessedIndex)
        {
            long delta = guessedIndex - (((long)roc << 16) | (long)seqNum);

            if (delta > 0)
            {
                replayWindow = delta < REPLAY_WINDOW_SIZE ? replayWindow << (int)delta : 0;
                replayWindow |= 1;
            }
            else
            {
                replayWindow |= 1L << (int)(-delta);
            }

            if (guessedROC == roc)
            {
                if (seqNo > seqNum)
                    seqNum = seqNo & 0xffff;
            }
            else if (guessedROC == roc + 1)
            {
                seqNum = seqNo & 0xffff;
                roc = guessedROC;
            }
        }

        public void Close()
        {
            /* clean memory */
            Arrays.Fill(masterKey, (byte)0);
            Arrays.Fill(masterSalt, (byte)0);
        }
    }
}
