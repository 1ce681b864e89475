using System;
using System.Linq;
using NS.SIP.Crypto.Transform;
using Xunit;

namespace LibraryTests
{
    public class SrtpTests
    {
        static IPacketTransformer Transformer(int profile)
        {
            var key = Enumerable.Range(1, 16).Select(i => (byte)i).ToArray();
            var salt = Enumerable.Range(100, 14).Select(i => (byte)i).ToArray();
            var parameters = SrtpParameters.GetSrtpParametersForProfile(profile);
            return new SrtpTransformEngine(key, salt, parameters.GetSrtpPolicy(), parameters.GetSrtcpPolicy()).GetRTPTransformer();
        }

        static byte[] RtpPacket(ushort sequence, byte[] payload)
        {
            var header = new byte[] { 0x80, 0x00, (byte)(sequence >> 8), (byte)sequence, 0, 0, 0, 160, 0x12, 0x34, 0x56, 0x78 };
            return header.Concat(payload).ToArray();
        }

        [Theory]
        [InlineData(SrtpParameters.SRTP_AES128_CM_HMAC_SHA1_80, 10)]
        [InlineData(SrtpParameters.SRTP_AES128_CM_HMAC_SHA1_32, 4)]
        public void ProtectedPacketIsEncryptedAuthenticatedAndRestored(int profile, int tagLength)
        {
            var payload = Enumerable.Range(0, 40).Select(i => (byte)(i * 7)).ToArray();
            var rtp = RtpPacket(1, payload);

            var srtp = Transformer(profile).Transform((byte[])rtp.Clone());

            Assert.Equal(rtp.Length + tagLength, srtp.Length);
            Assert.Equal(rtp.Take(12), srtp.Take(12));
            Assert.NotEqual(payload, srtp.Skip(12).Take(payload.Length));
            Assert.Equal(rtp, Transformer(profile).ReverseTransform(srtp));
        }

        [Fact]
        public void TamperedOrReplayedPacketIsRefused()
        {
            var sender = Transformer(SrtpParameters.SRTP_AES128_CM_HMAC_SHA1_80);
            var receiver = Transformer(SrtpParameters.SRTP_AES128_CM_HMAC_SHA1_80);
            var first = sender.Transform(RtpPacket(1, new byte[] { 1, 2, 3, 4 }));
            var tampered = sender.Transform(RtpPacket(2, new byte[] { 1, 2, 3, 4 }));
            tampered[13] ^= 0x01;

            Assert.Null(receiver.ReverseTransform(tampered));
            Assert.NotNull(receiver.ReverseTransform((byte[])first.Clone()));
            Assert.Null(receiver.ReverseTransform((byte[])first.Clone()));
        }
    }
}
