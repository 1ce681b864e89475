// Stand-in for the Android platform: what the stand-in camera sees, a plain mid-grey picture. Jpeg gives it
// as a baseline JPEG file of the asked size (one grey channel: every 8x8 block holds only the level-shifted
// value 0, so each block is the two one-bit Huffman codes "DC difference 0" and "end of block").
using System.Collections.Generic;

namespace AndroidHost
{
    public static class Frames
    {
        /// <summary>n bytes of mid-grey (128): a grey plane of a YUV frame.</summary>
        public static byte[] Grey(int n)
        {
            var b = new byte[System.Math.Max(0, n)];
            System.Array.Fill(b, (byte)128);
            return b;
        }

        /// <summary>A width x height mid-grey JPEG.</summary>
        public static byte[] Jpeg(int width, int height)
        {
            var j = new List<byte> { 0xFF, 0xD8 };
            void Segment(byte marker, params byte[] body)
            {
                j.Add(0xFF);
                j.Add(marker);
                j.Add((byte)((body.Length + 2) >> 8));
                j.Add((byte)(body.Length + 2));
                j.AddRange(body);
            }
            var dqt = new byte[65];
            for (int i = 1; i < 65; i++)
                dqt[i] = 1;
            Segment(0xDB, dqt);
            Segment(0xC0, 8, (byte)(height >> 8), (byte)height, (byte)(width >> 8), (byte)width, 1, 1, 0x11, 0);
            var dht = new byte[17 + 1];
            dht[1] = 1; // one code of length 1: DC difference category 0
            Segment(0xC4, dht);
            dht = new byte[17 + 1];
            dht[0] = 0x10;
            dht[1] = 1; // one code of length 1: end of block
            Segment(0xC4, dht);
            Segment(0xDA, 1, 1, 0x00, 0, 63, 0);
            long blocks = (long)((width + 7) / 8) * ((height + 7) / 8);
            long bits = blocks * 2;
            for (long i = 0; i < bits / 8; i++)
                j.Add(0);
            if (bits % 8 != 0)
                j.Add((byte)(0xFF >> (int)(bits % 8)));
            j.Add(0xFF);
            j.Add(0xD9);
            return j.ToArray();
        }
    }
}
