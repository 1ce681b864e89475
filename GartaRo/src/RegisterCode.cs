using System;
using System.Text;

namespace AndroidBase
{
    /// <summary>
    /// Packs the server-profile data of a QR code into one line and back. A QR text whose header
    /// holds "Encode" carries such lines. The line is the Base64 form of the UTF-8 text, so any
    /// line break or separator in the data survives the QR code.
    /// </summary>
    public static class RegisterCode
    {
        public static string EncodeQR(string data)
        {
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(data));
        }

        /// <summary>
        /// The second argument is the one the callers pass (16); the Base64 form needs no more.
        /// A line that is not Base64 throws, and the caller then keeps it as it is.
        /// </summary>
        public static string DecodeQR(string content, int size)
        {
            return Encoding.UTF8.GetString(Convert.FromBase64String(content.Trim()));
        }

        /// <summary>
        /// The SOS sign-up: the server's register code is read like a QR line, in this plain form;
        /// the SIP id is not part of it.
        /// </summary>
        public static string Decode(string sipId, string code)
        {
            return DecodeQR(code, 16);
        }

        /// <summary>
        /// The account password: the activation code the user typed, then the code's own part.
        /// </summary>
        public static string CalcPass(string activateCode, string code)
        {
            return activateCode + code;
        }
    }
}
