/*
 * GZip helpers. Compress and Decompress convert whole byte arrays in memory. CompressFile writes
 * one record to a GZipStream the caller owns: the path as a character count and UTF-16 characters,
 * then the data length and the data. Input flagged as compressed is first unpacked with
 * Decompress, so the record always holds the raw bytes.
 */
using System;
using System.IO;
using System.IO.Compression;

public class ZipUtil
{
    public static byte[] Compress(byte[] raw)
    {
        using MemoryStream memory = new MemoryStream();
        // leaveOpen is true, so the memory stream stays usable after the gzip stream is disposed.
        // Disposing it writes the gzip footer, which is why ToArray runs after the inner using
        // block.
        using (GZipStream gZipStream = new GZipStream(memory, CompressionMode.Compress, true))
        {
            gZipStream.Write(raw, 0, raw.Length);
        }
        return memory.ToArray();
    }

    public static void CompressFile(byte[] bytes, string sRelativePath, GZipStream zipStream, bool compressed)
    {
        char[] chars = sRelativePath.ToCharArray();
        // Lengths are 4-byte Int32 values and each char takes 2 bytes, in machine byte order. For
        // example, the path "a/b" is written as 4 + 6 bytes before the data length.
        zipStream.Write(BitConverter.GetBytes(chars.Length), 0, 4);
        foreach (char c in chars)
        {
            zipStream.Write(BitConverter.GetBytes(c), 0, 2);
        }
        if (compressed==true)
        {
            var bdec = Decompress(bytes);
            zipStream.Write(BitConverter.GetBytes(bdec.Length), 0, 4);
            zipStream.Write(bdec, 0, bdec.Length);
        }
        else
        {
            zipStream.Write(BitConverter.GetBytes(bytes.Length), 0, 4);
            zipStream.Write(bytes, 0, bytes.Length);
        }
    }

    public static byte[] Decompress(byte[] gzip)
    {
        using (GZipStream gZipStream = new GZipStream(new MemoryStream(gzip), CompressionMode.Decompress))
        {
            byte[] buffer = new byte[4096];
            using MemoryStream memory = new MemoryStream();
            int count;
            do
            {
                // Reads in 4096-byte chunks until Read returns 0.
                count = gZipStream.Read(buffer, 0, 4096);
                if (count > 0)
                {
                    memory.Write(buffer, 0, count);
                }
            }
            while (count > 0);
            return memory.ToArray();
        }
    }
}
