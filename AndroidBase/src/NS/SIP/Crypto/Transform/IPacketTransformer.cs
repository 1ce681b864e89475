namespace NS.SIP.Crypto.Transform
{
    /// <summary>
    /// 包转换器: Transform protects an outgoing packet, ReverseTransform checks and opens an
    /// incoming one (null when it is refused).
    /// </summary>
    public interface IPacketTransformer
    {
        byte[] Transform(byte[] pkt);

        byte[] Transform(byte[] pkt, int offset, int length);

        byte[] ReverseTransform(byte[] pkt);

        byte[] ReverseTransform(byte[] pkt, int offset, int length);

        void Close();
    }
}
