/*
 * Rotates 32-bit ints. C# masks int shift counts to five bits, so shifting by -distance acts as
 * shifting by 32 - distance.
 */
namespace NS.SIP.Crypto
{
    public static class Integers
    {
        public static int RotateLeft(int i, int distance)
        {
            return (i << distance) | (int)((uint)i >> -distance);
        }

        public static int RotateRight(int i, int distance)
        {
            return (int)((uint)i >> distance) | (i << -distance);
        }
    }
}
