using System.Text;

/// <summary>
/// Stable hash of a text (the push token's hash sent in the Push-Info header). The same text gives
/// the same value on every run and device: 32-bit FNV-1a over the UTF-8 bytes, kept to the
/// unsigned range of an int (0 .. int.MaxValue), since a negative HashValue means an error.
/// </summary>
public static class GetHash
{
    public static int StringToUint(string text)
    {
        uint hash = 2166136261;
        foreach (byte b in Encoding.UTF8.GetBytes(text ?? string.Empty))
        {
            hash ^= b;
            hash *= 16777619;
        }
        return (int)(hash & 0x7FFFFFFF);
    }
}
