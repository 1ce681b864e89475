// Stand-in for the Android platform (Mono.Android): java.util.UUID, parsed the lenient Java way
// (five hex fields split at '-', each read as a number), so short fields are accepted as Java accepts them.
using System;
using System.Globalization;

namespace Java.Util
{
    public sealed class UUID : Java.Lang.Object
    {
        readonly long _most;
        readonly long _least;

        public UUID(long mostSigBits, long leastSigBits)
        {
            _most = mostSigBits;
            _least = leastSigBits;
        }



        public static UUID FromString(string name)
        {
            var parts = name.Split('-');
            if (parts.Length != 5)
                throw new ArgumentException("Invalid UUID string: " + name);
            long p0 = long.Parse(parts[0], NumberStyles.HexNumber);
            long p1 = long.Parse(parts[1], NumberStyles.HexNumber);
            long p2 = long.Parse(parts[2], NumberStyles.HexNumber);
            long p3 = long.Parse(parts[3], NumberStyles.HexNumber);
            long p4 = long.Parse(parts[4], NumberStyles.HexNumber);
            long most = ((p0 & 0xffffffffL) << 32) | ((p1 & 0xffffL) << 16) | (p2 & 0xffffL);
            long least = ((p3 & 0xffffL) << 48) | (p4 & 0xffffffffffffL);
            return new UUID(most, least);
        }

        public static UUID RandomUUID()
        {
            var b = Guid.NewGuid().ToByteArray();
            return new UUID(BitConverter.ToInt64(b, 0), BitConverter.ToInt64(b, 8));
        }

        public override string ToString()
        {
            return ((_most >> 32) & 0xffffffffL).ToString("x8") + "-" + ((_most >> 16) & 0xffffL).ToString("x4") + "-" + (_most & 0xffffL).ToString("x4") + "-"
                + ((_least >> 48) & 0xffffL).ToString("x4") + "-" + (_least & 0xffffffffffffL).ToString("x12");
        }

        public override bool Equals(object obj) => obj is UUID u && u._most == _most && u._least == _least;

        public override int GetHashCode() => (_most ^ _least).GetHashCode();
    }
}
