/*
 * Encrypts and decrypts SRTP packets. It keeps one crypto context per SSRC, derived on first use
 * from an engine's default context and stored in a shared dictionary. An uncontended call reuses a
 * single RawPacket wrapper, and a concurrent call wraps its packet in a fresh one.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;

namespace NS.SIP.Crypto.Transform
{
    /// <summary>
    /// SRTP防护包转换器 (加密和解密)
    /// </summary>
    public class SrtpTransformer : IPacketTransformer
    {
        /**
        * Whether locking of the RawPacket processing is enabled.
        */
        private int _isLocked;
        /// <summary>
        /// 防护包
        /// </summary>
        private RawPacket rawPacket;

        /// <summary>
        /// 正向
        /// </summary>
        private SrtpTransformEngine forwardEngine;

        /// <summary>
        /// 逆向
        /// </summary>
        private SrtpTransformEngine reverseEngine;
        /// <summary>
        /// Context cache keyed by SSRC, shared by Transform and ReverseTransform; whichever
        /// direction sees an SSRC first creates its entry.
        /// </summary>
        private ConcurrentDictionary<long, SrtpCryptoContext> contexts;

        /// <summary>
        /// Uses one engine for both directions; Close then closes it only once.
        /// </summary>
        public SrtpTransformer(SrtpTransformEngine engine) : this(engine, engine)
        { }

        /// <summary>
        /// 初始化SRTP转换器
        /// </summary>
        public SrtpTransformer(SrtpTransformEngine forwardEngine, SrtpTransformEngine reverseEngine)
        {
            this.forwardEngine = forwardEngine;
            this.reverseEngine = reverseEngine;
            contexts = new ConcurrentDictionary<long, SrtpCryptoContext>();
            rawPacket = new RawPacket();
        }

        /// <summary>
        /// 加密
        /// </summary>
        public byte[] Transform(byte[] pkt)
        {
            return Transform(pkt, 0, pkt.Length);
        }

        /// <summary>
        /// 加密
        /// </summary>
        public byte[] Transform(byte[] pkt, int offset, int length)
        {
            // CompareExchange sets the flag from 0 to 1 only if it was 0. If another call already
            // holds it, locked is true and this call uses its own RawPacket so it does not
            // overwrite the shared wrapper.
            var locked = Interlocked.CompareExchange(ref _isLocked, 1, 0) != 0;
            try
            {
                var p = !locked ? rawPacket : new RawPacket();
                p.Wrap(pkt, offset, length);
                /* Encrypt the packet using the default SRTP context */
                long ssrc = p.GetSSRC();
                SrtpCryptoContext context = null;
                contexts.TryGetValue(ssrc, out context);

                if (context == null)
                {
                    // The outgoing context is derived for this SSRC with zero indexes, and its
                    // session keys are derived at index 0.
                    context = forwardEngine.GetDefaultContext().deriveContext(ssrc, 0, 0);

                    //Key derivation (normally kdr=0)
                    context.DeriveSrtpKeys(0);
                    // If another thread added a context for the same SSRC in the meantime, the one
                    // created here replaces it.
                    contexts.AddOrUpdate(ssrc, context, (a, b) => context);
                }
                context.TransformPacket(p);
                return p.GetData();
            }
            finally
            {
                // Only the call that took the flag clears it, so a contended call never releases
                // another call's hold.
                if (!locked)
                    Interlocked.CompareExchange(ref _isLocked, 0, 1);
            }
        }

        /// <summary>
        /// 解密
        /// </summary>
        public byte[] ReverseTransform(byte[] pkt)
        {
            return ReverseTransform(pkt, 0, pkt.Length);
        }

        /// <summary>
        /// 逆向操作
        /// </summary>
        public byte[] ReverseTransform(byte[] pkt, int offset, int length)
        {
            var locked = Interlocked.CompareExchange(ref _isLocked, 1, 0) != 0;
            try
            {
                var p = !locked ? rawPacket : new RawPacket();
                p.Wrap(pkt, offset, length);
                /* Decrypt the packet using the appropriate SRTP context */
                long ssrc = p.GetSSRC();
                SrtpCryptoContext context = null;
                contexts.TryGetValue(ssrc, out context);
                if (context == null)
                {
                    context = reverseEngine.GetDefaultContext().deriveContext(ssrc, 0, 0);
                    //Key derivation (normally kdr=0)
                    context.DeriveSrtpKeys(p.GetSequenceNumber());
                    contexts.AddOrUpdate(ssrc, context, (a, b) => context);
                }

                byte[] result = null;
                // Returns null when ReverseTransformPacket reports failure, so callers must treat
                // null as a rejected packet.
                if (context.ReverseTransformPacket(p))
                {
                    /* Write the decrypted packet to the array */
                    result = p.GetData();
                }

                return result;
            }
            finally
            {
                if (!locked)
                    Interlocked.CompareExchange(ref _isLocked, 0, 1);
            }
        }

        /// <summary>
        /// 关闭
        /// </summary>
        public void Close()
        {
            forwardEngine.Close();
            if (forwardEngine != reverseEngine)
            {
                reverseEngine.Close();
            }
            // Takes a snapshot of the keys, then removes each entry and closes its context.
            foreach (var item in new List<long>(contexts.Keys))
            {
                contexts.TryRemove(item, out var context);
                context?.Close();
            }
        }
    }
}
