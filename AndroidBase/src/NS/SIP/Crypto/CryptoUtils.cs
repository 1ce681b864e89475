/*
 * Random helpers, where each thread draws from its own seeded Random instance.
 */
namespace NS.SIP.Crypto
{
    using System;
    using System.Security.Cryptography;
    using System.Text;
    using System.Threading;

    public class CryptoUtils
    {
        private static int seed = Environment.TickCount;
        /// <summary>
        /// Each thread gets its own Random, seeded by incrementing a shared tick-count seed, so
        /// threads starting at the same moment still get different seeds.
        /// </summary>
        private static readonly ThreadLocal<Random> random = new ThreadLocal<Random>(() => new Random(Interlocked.Increment(ref seed)));

        private static RNGCryptoServiceProvider m_randomProvider = new RNGCryptoServiceProvider();

        public static int Rand(int maxValue)
        {
            return random.Value.Next(maxValue);
        }

        public static string GetRandomString(int length)
        {
            const string AlphaNumericString = "ABCDEFGHIJKLMNOPQRSTUVWXYZ";
            var sb = new StringBuilder(length);
            for (int i = 0; i < length; ++i)
            {
                // Rand(26) returns 0 to 25, which is always a valid index; a length of 0 yields an
                // empty string.
                sb.Append(AlphaNumericString[Rand(AlphaNumericString.Length)]);
            }
            return sb.ToString();
        }
    }
}
