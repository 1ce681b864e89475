/*
 * Converts between bit arrays, integers and bytes, and reads fields of an RTP fixed header by bit
 * position. Bits are counted from the most significant bit of the first byte.
 */
using System;
using System.Collections.Generic;

public class ConvertData
{
    /// <summary>
    /// Packs bits most significant first and rounds the byte count up; any value other than 1
    /// becomes a zero bit. Example: {1,0,1} gives one byte 10100000, which is 160.
    /// </summary>
    public static byte[] ToByteArray(int[] bits)
    {
        int size = bits.Length / 8;
        if (bits.Length % 8 != 0)
            size++;

        byte[] result = new byte[size];
        int resultIndex = 0;
        int shift = 0;

        for (int i = 0; i < bits.Length; ++i)
        {
            if (bits[i] == 1)
            {
                result[resultIndex] |= (byte)(1 << (7 - shift));
            }
            ++shift;
            if (shift == 8)
            {
                shift = 0;
                ++resultIndex;
            }
        }

        return result;
    }

    /// <summary>
    /// Negative numbers give 32 two's-complement digits, and PadLeft only widens, so a number
    /// longer than lenght is not cut. Example: 5 with lenght 4 gives {0,1,0,1}.
    /// </summary>
    public static int[] IntToBinary(int number, int lenght)
    {
        var bits = Convert.ToString(number, 2).PadLeft(lenght, '0');

        List<int> result = new List<int>();

        foreach (char c in bits)
        {
            result.Add(int.Parse(c.ToString())); // add it to the list
        }

        return result.ToArray();
    }

    public static RTPHeader GetRTPHeader(byte[] packet)
    {
        // A shorter packet yields a default header instead of failing on the reads below, which
        // reach bit 95 in byte 11.
        if (packet.Length < 12)
        {
            return new RTPHeader();
        }

        RTPHeader result = new RTPHeader();
        result.version = GetRTPHeaderValue(packet, 0, 1);
        result.padding = GetRTPHeaderValue(packet, 2, 2);
        result.extension = GetRTPHeaderValue(packet, 3, 3);
        result.csrcCount = GetRTPHeaderValue(packet, 4, 7);
        result.marker = GetRTPHeaderValue(packet, 8, 8);
        result.payloadType = GetRTPHeaderValue(packet, 9, 15);
        result.sequenceNum = GetRTPHeaderValue(packet, 16, 31);
        result.timestamp = GetRTPHeaderValue(packet, 32, 63);
        result.ssrcId = GetRTPHeaderValue(packet, 64, 95);

        return result;
    }

    /// <summary>
    /// Bit i gets weight 2 to the power (endBit minus i), so the first bit is the most significant.
    /// Example: a first byte of 0x80 read over bits 0 to 1 gives 2.
    /// </summary>
    public static long GetRTPHeaderValue(byte[] packet, long startBit, long endBit)
    {
        long result = 0;
        long num_bits = endBit - startBit + 1;
        for (long i = startBit; i <= endBit; i++)
        {
            long packets = i / 8;
            int shift = 7 - (int)(i % 8);
            result += ((packet[packets] >> shift) & 0x01) * (long)Math.Pow(2, num_bits - i + startBit - 1);
        }

        return result;
    }
}
