/*
 * Small byte-array helpers that return null or do nothing on null input and throw when a buffer is
 * too short.
 */
namespace NS.SIP.Crypto
{
    using System;

    internal static class Arrays
    {
        public static byte[] Clone(byte[] arr)
        {
            if (arr == null)
                return null;

            return (byte[])arr.Clone();
        }

        internal static void Fill(byte[] arr, byte value)
        {
            if (arr == null) return;
            for (int i = 0; i < arr.Length; i++)
                arr[i] = value;
        }

        internal static void CheckDataLength(byte[] arr, int offset, int length, string errText)
        {
            // Example: for a 10-byte array, offset 4 and length 8 need 12 bytes, so this throws
            // with errText.
            if (arr == null || (arr.Length < offset + length))
                throw new InvalidOperationException(errText);
        }
    }
}
