namespace NS.SIP.Crypto.Transform
{
    using System;

    /// <summary>
    /// An RTP packet in a byte buffer: a 12-byte fixed header, CSRC list, optional header
    /// extension, then the payload (RFC 3550 5.1).
    /// </summary>
    public class RawPacket
    {
        public const int FIXED_HEADER_SIZE = 12;

        private byte[] buffer;

        private int offset;

        private int length;

        public RawPacket()
        {
        }

        public RawPacket(byte[] data, int offset, int length)
        {
            Wrap(data, offset, length);
        }

        /// <summary>
        /// Copies the packet bytes into this packet's own buffer, so the caller's array is not
        /// changed by encryption or decryption.
        /// </summary>
        public void Wrap(byte[] data, int offset, int length)
        {
            this.buffer = new byte[length + 64];
            Buffer.BlockCopy(data, offset, this.buffer, 0, length);
            this.offset = 0;
            this.length = length;
        }

        public byte[] GetBuffer()
        {
            return buffer;
        }

        public int GetOffset()
        {
            return offset;
        }

        public int GetLength()
        {
            return length;
        }

        /// <summary>
        /// A copy of the packet as it is now.
        /// </summary>
        public byte[] GetData()
        {
            byte[] data = new byte[length];
            Buffer.BlockCopy(buffer, offset, data, 0, length);
            return data;
        }

        public int GetCsrcCount()
        {
            return buffer[offset] & 0x0f;
        }

        public bool GetExtensionBit()
        {
            return (buffer[offset] & 0x10) != 0;
        }

        /// <summary>
        /// Extension length in bytes, without its 4-byte header.
        /// </summary>
        public int GetExtensionLength()
        {
            if (!GetExtensionBit())
                return 0;
            int extLenIndex = offset + FIXED_HEADER_SIZE + GetCsrcCount() * 4 + 2;
            return ((buffer[extLenIndex] << 8) | buffer[extLenIndex + 1]) * 4;
        }

        public int GetHeaderLength()
        {
            if (GetExtensionBit())
                return FIXED_HEADER_SIZE + GetCsrcCount() * 4 + 4 + GetExtensionLength();
            return FIXED_HEADER_SIZE + GetCsrcCount() * 4;
        }

        public int GetPayloadLength()
        {
            return length - GetHeaderLength();
        }

        public int GetSequenceNumber()
        {
            return (buffer[offset + 2] << 8) | buffer[offset + 3];
        }

        /// <summary>
        /// The SSRC as an unsigned 32-bit value.
        /// </summary>
        public long GetSSRC()
        {
            return ReadUnsignedInt(8);
        }

        public long ReadUnsignedInt(int off)
        {
            int i = offset + off;
            return ((long)buffer[i] << 24) | ((long)buffer[i + 1] << 16) | ((long)buffer[i + 2] << 8) | buffer[i + 3];
        }

        /// <summary>
        /// Adds bytes at the end (the authentication tag), growing the buffer if needed.
        /// </summary>
        public void Append(byte[] data, int len)
        {
            if (data == null || len == 0)
                return;
            if (offset + length + len > buffer.Length)
            {
                byte[] newBuffer = new byte[length + len];
                Buffer.BlockCopy(buffer, offset, newBuffer, 0, length);
                buffer = newBuffer;
                offset = 0;
            }
            Buffer.BlockCopy(data, 0, buffer, offset + length, len);
            length += len;
        }

        /// <summary>
        /// Drops len bytes from the end (the authentication tag).
        /// </summary>
        public void Shrink(int len)
        {
            if (len <= 0)
                return;
            length -= len;
            if (length < 0)
                length = 0;
        }

        /// <summary>
        /// Copies len bytes from off (relative to the packet start) into outBuff at outOff.
        /// </summary>
        public void ReadRegionToBuff(int off, int len, byte[] outBuff, int outOff)
        {
            Buffer.BlockCopy(buffer, offset + off, outBuff, outOff, len);
        }
    }
}
