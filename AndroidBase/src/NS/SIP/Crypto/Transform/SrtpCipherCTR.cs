namespace NS.SIP.Crypto.Transform
{
    using System;
    using Org.BouncyCastle.Crypto;

    /// <summary>
    /// SRTP计数器模式 (RFC 3711 4.1.1): the keystream is E(k, IV + j) for block j = 0, 1, ...,
    /// the block counter taking the last 16 bits of the 128-bit IV. The cipher must already be
    /// initialised for encryption with the session key.
    /// </summary>
    public class SrtpCipherCTR
    {
        private const int BLKLEN = 16;

        private const int MAX_BUFFER_LENGTH = 10 * 1024;

        private byte[] cipherInBlock = new byte[BLKLEN];

        private byte[] tmpCipherBlock = new byte[BLKLEN];

        private byte[] streamBuf = new byte[1024];

        public SrtpCipherCTR()
        {
        }

        /// <summary>
        /// XORs len bytes of data at off with the keystream for this IV.
        /// </summary>
        public void Process(IBlockCipher cipher, byte[] data, int off, int len, byte[] iv)
        {
            if (off + len > data.Length)
                return;

            byte[] cipherStream;
            // Large packets get a buffer of their own; the shared one covers the usual sizes.
            if (len > streamBuf.Length)
            {
                cipherStream = new byte[len];
                if (cipherStream.Length <= MAX_BUFFER_LENGTH)
                    streamBuf = cipherStream;
            }
            else
            {
                cipherStream = streamBuf;
            }

            GetCipherStream(cipher, cipherStream, len, iv);
            for (int i = 0; i < len; i++)
                data[i + off] ^= cipherStream[i];
        }

        /// <summary>
        /// Writes length bytes of keystream for this IV into output.
        /// </summary>
        public void GetCipherStream(IBlockCipher aesCipher, byte[] output, int length, byte[] iv)
        {
            Buffer.BlockCopy(iv, 0, cipherInBlock, 0, 14);

            int ctr;
            for (ctr = 0; ctr < length / BLKLEN; ctr++)
            {
                cipherInBlock[14] = (byte)((ctr & 0xFF00) >> 8);
                cipherInBlock[15] = (byte)(ctr & 0x00FF);
                aesCipher.ProcessBlock(cipherInBlock, 0, output, ctr * BLKLEN);
            }

            // The last, partial block.
            cipherInBlock[14] = (byte)((ctr & 0xFF00) >> 8);
            cipherInBlock[15] = (byte)(ctr & 0x00FF);
            aesCipher.ProcessBlock(cipherInBlock, 0, tmpCipherBlock, 0);
            Buffer.BlockCopy(tmpCipherBlock, 0, output, ctr * BLKLEN, length % BLKLEN);
        }
    }
}
