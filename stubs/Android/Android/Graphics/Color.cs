// Stand-in for the Android platform (Mono.Android): android.graphics.Color (an ARGB value, as Xamarin binds it).
using System;
using System.Globalization;

namespace Android.Graphics
{
    public struct Color : IEquatable<Color>
    {
        readonly int _argb;

        public Color(int argb) { _argb = argb; }

        public Color(byte r, byte g, byte b) : this(r, g, b, (byte)255) { }

        public Color(byte r, byte g, byte b, byte a) { _argb = (a << 24) | (r << 16) | (g << 8) | b; }

        public Color(int r, int g, int b) : this(r, g, b, 255) { }

        public Color(int r, int g, int b, int a) { _argb = ((a & 0xff) << 24) | ((r & 0xff) << 16) | ((g & 0xff) << 8) | (b & 0xff); }

        public byte A => (byte)(_argb >> 24);
        public byte R => (byte)(_argb >> 16);
        public byte G => (byte)(_argb >> 8);
        public byte B => (byte)_argb;

        public int ToArgb() => _argb;

        public static Color Argb(int alpha, int red, int green, int blue) => new Color(red, green, blue, alpha);

        public static Color Rgb(int red, int green, int blue) => new Color(red, green, blue);




        /// <summary>"#RRGGBB", "#AARRGGBB" or a colour name, as android.graphics.Color.parseColor reads them.</summary>
        public static Color ParseColor(string colorString)
        {
            if (string.IsNullOrEmpty(colorString))
                throw new Java.Lang.IllegalArgumentException("Unknown color");
            if (colorString[0] == '#')
            {
                long v = long.Parse(colorString.Substring(1), NumberStyles.HexNumber);
                if (colorString.Length == 7)
                    v |= 0xff000000L;
                else if (colorString.Length != 9)
                    throw new Java.Lang.IllegalArgumentException("Unknown color");
                return new Color((int)v);
            }
            switch (colorString.ToLowerInvariant())
            {
                case "black": return Black;
                case "darkgray": return new Color(unchecked((int)0xFF444444));
                case "gray": return Gray;
                case "lightgray": return new Color(unchecked((int)0xFFCCCCCC));
                case "white": return White;
                case "red": return Red;
                case "green": return Green;
                case "blue": return Blue;
                case "yellow": return Yellow;
                case "cyan": return new Color(unchecked((int)0xFF00FFFF));
                case "magenta": return new Color(unchecked((int)0xFFFF00FF));
                case "transparent": return Transparent;
                default: throw new Java.Lang.IllegalArgumentException("Unknown color");
            }
        }

        public static Color Black => new Color(unchecked((int)0xFF000000));
        public static Color White => new Color(unchecked((int)0xFFFFFFFF));
        public static Color Gray => new Color(unchecked((int)0xFF888888));
        public static Color Red => new Color(unchecked((int)0xFFFF0000));
        public static Color Green => new Color(unchecked((int)0xFF00FF00));
        public static Color Blue => new Color(unchecked((int)0xFF0000FF));
        public static Color Yellow => new Color(unchecked((int)0xFFFFFF00));
        public static Color Transparent => new Color(0);
        public static Color WhiteSmoke => new Color(unchecked((int)0xFFF5F5F5));
        public static Color Purple => new Color(unchecked((int)0xFF800080));
        public static Color Orange => new Color(unchecked((int)0xFFFFA500));
        public static Color DarkGray => new Color(unchecked((int)0xFFA9A9A9));
        public static Color LightGray => new Color(unchecked((int)0xFFD3D3D3));

        public static implicit operator int(Color c) => c._argb;

        public static bool operator ==(Color a, Color b) => a._argb == b._argb;

        public static bool operator !=(Color a, Color b) => a._argb != b._argb;

        public bool Equals(Color other) => _argb == other._argb;

        public override bool Equals(object obj) => obj is Color c && c._argb == _argb;

        public override int GetHashCode() => _argb;

        public override string ToString() => "#" + ((uint)_argb).ToString("X8");
    }
}
