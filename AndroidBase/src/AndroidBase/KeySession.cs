/*
 * Builds a key string from 16 and 14 random characters: their ASCII bytes are joined into 30 bytes
 * and Base64-encoded, giving a 40-character result.
 */
using System;
using NS.SIP.Crypto;
using System.Text;

namespace AndroidBase
{
    public class KeySession
    {
        public static string GetKey()
        {
            byte[] salt = Encoding.ASCII.GetBytes(CryptoUtils.GetRandomString(16));
            byte[] iv = Encoding.ASCII.GetBytes(CryptoUtils.GetRandomString(14));
             
            byte[] temp = new byte[salt.Length + iv.Length];
            Buffer.BlockCopy(salt, 0, temp, 0, salt.Length);
            Buffer.BlockCopy(iv, 0, temp, salt.Length, iv.Length);

            return Convert.ToBase64String(temp);
        }
    }
}
