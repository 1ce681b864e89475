/*
 * Converts between bit arrays and bytes, and reads fixed RTP header fields from a packet.
 * ToByteArray and IntToBinary convert between one-int-per-bit arrays and bytes. GetRTPHeader reads
 * each header field through GetRTPHeaderValue, which turns a most-significant-bit-first bit range
 * into a number.
 */
using System.Linq;

using System;
using System.Collections.Generic;

/// <summary>
///  Классы для работы с сообщениями
/// </summary>
public class ConvertData
{
    /// <summary>
    /// Get int[] bits and return byte[]
    /// </summary>
    /// <param name="bits"></param>
    /// <returns></returns>
    public static byte[] ToByteArray(int[] bits)
    {
        // Rounds up so a partial last byte still gets room: 10 bits give 10 / 8 = 1, plus 1 for
        // the remainder, so 2 bytes.
        int bytesCount = bits.Length / 8;
        if (bits.Length % 8 != 0)
        {
            bytesCount += 1;
        }

        byte[] bytes = new byte[bytesCount];
        int bytesCounter = 0;
        int byteBitCounter = 0;

        for (int i = 0; i < bits.Length; i++)
        {
            // Only the value 1 sets a bit, and unused low bits of a partial last byte stay 0.
            if (bits[i] == 1)
            {
                // Fills each byte from its top bit down: a byte's first bit shifts by 7 and its
                // eighth by 0.
                bytes[bytesCounter] |= (byte)(1 << 7 - byteBitCounter);
            }

            byteBitCounter++;

            if (byteBitCounter == 8)
            {
                byteBitCounter = 0;
                bytesCounter++;
            }
        }

        return bytes;
    }

    /// <summary>
    /// Get int int[] Bit Array
    /// </summary>
    /// <param name="number"></param>
    /// <param name="lenght"></param>
    /// <returns></returns>
    public static int[] IntToBinary(int number, int lenght)
    {
        // Padding never truncates, so a value longer than lenght keeps all its digits; 5 with
        // lenght 8 gives 00000101, then 0,0,0,0,0,1,0,1.
        string binaryStr = Convert.ToString(number, 2).PadLeft(lenght, '0');
        List<int> res = new List<int>();

        foreach (var ch in binaryStr)
        {
            res.Add(int.Parse(ch.ToString()));
        }

        return res.ToArray();
    }

    /// <summary>
    /// get rtp header
    /// </summary>
    /// <param name="packet"></param>
    /// <returns></returns>
    public static RTPHeader GetRTPHeader(byte[] packet)
    {
        // Shorter packets cannot hold the fixed header, so a default header is returned instead of
        // reading past the end.
        if (packet.Length < 12)
            return new RTPHeader();

        return new RTPHeader
        {
            version = GetRTPHeaderValue(packet, 0, 1),
            padding = GetRTPHeaderValue(packet, 2, 2),
            extension = GetRTPHeaderValue(packet, 3, 3),
            csrcCount = GetRTPHeaderValue(packet, 4, 7),
            marker = GetRTPHeaderValue(packet, 8, 8),
            payloadType = GetRTPHeaderValue(packet, 9, 15),
            sequenceNum = GetRTPHeaderValue(packet, 16, 31),
            timestamp = GetRTPHeaderValue(packet, 32, 63),
            ssrcId = GetRTPHeaderValue(packet, 64, 95),
        };
    }

    public static long GetRTPHeaderValue(byte[] packet, long startBit, long endBit)
    {
        long ret = 0;
        var lenght = endBit - startBit + 1;
        for (long bit = startBit; bit <= endBit; bit++)
        {
            var byteNum = bit / 8;
            var offset = 7 - (int)(bit % 8);

            // The first bit of the range is most significant, because its power runs from lenght -
            // 1 down to 0. For range 0..1 on a first byte of 0x80, bit 0 adds 2 and bit 1 adds 0,
            // giving 2.
            ret += ((packet[byteNum] >> offset) & 0x1) * (long)Math.Pow(2, lenght - bit + startBit - 1);
        }

        return ret;
    }
}
