// Stand-in for the Android platform (Mono.Android): android.graphics bitmaps and drawing.
// A bitmap knows its size and, when it came from an encoded image, those bytes: decoding reads the size
// from the PNG/JPEG header, scaling and rotating keep the source bytes, Compress writes them back.
// One made from colours (CreateBitmap(int[], ...)) keeps them, and GetPixels gives them back.
// Drawing on a canvas records nothing (there is no screen).
using System;
using System.IO;
using System.Threading.Tasks;

namespace Android.Graphics
{
    public sealed class Bitmap : Java.Lang.Object
    {
        public enum CompressFormat
        {
            Jpeg = 0,
            Png = 1,
        }

        public enum Config
        {
            Argb4444 = 4,
            Argb8888 = 5,
        }

        internal byte[] Encoded;

        internal int[] Pixels;

        internal Bitmap(int width, int height, byte[] encoded)
        {
            Width = width;
            Height = height;
            Encoded = encoded;
        }

        public int Width { get; }

        public int Height { get; }

        public void Recycle() { }




        public static Bitmap CreateBitmap(int width, int height, Config config) => new Bitmap(width, height, null);

        public static Bitmap CreateBitmap(int[] colors, int width, int height, Config config) => new Bitmap(width, height, null) { Pixels = (int[])colors.Clone() };

        public void GetPixels(int[] pixels, int offset, int stride, int x, int y, int width, int height)
        {
            for (int row = 0; row < height; row++)
                for (int col = 0; col < width; col++)
                    pixels[offset + row * stride + col] = Pixels?[(y + row) * Width + x + col] ?? 0;
        }

        public static Bitmap CreateBitmap(Bitmap src) => new Bitmap(src.Width, src.Height, src.Encoded) { Pixels = src.Pixels };

        public static Bitmap CreateBitmap(Bitmap source, int x, int y, int width, int height, Matrix m, bool filter)
        {
            bool swap = m != null && (((int)Math.Round(m.Rotation / 90.0)) & 1) != 0;
            return new Bitmap(swap ? height : width, swap ? width : height, source?.Encoded);
        }

        public static Bitmap CreateScaledBitmap(Bitmap src, int dstWidth, int dstHeight, bool filter) => new Bitmap(dstWidth, dstHeight, src?.Encoded);

        public bool Compress(CompressFormat format, int quality, Stream stream)
        {
            if (Encoded != null)
                stream.Write(Encoded, 0, Encoded.Length);
            return true;
        }

    }

    public static class BitmapFactory
    {
        public class Options : Java.Lang.Object
        {
            public bool InJustDecodeBounds;
            public int InSampleSize;
            public int OutWidth;
            public int OutHeight;
        }

        public static Bitmap DecodeByteArray(byte[] data, int offset, int length) => Decode(data, offset, length, null);

        public static Bitmap DecodeByteArray(byte[] data, int offset, int length, Options opts) => Decode(data, offset, length, opts);

        public static Bitmap DecodeFile(string pathName) => DecodeFile(pathName, null);

        public static Bitmap DecodeFile(string pathName, Options opts)
        {
            if (!File.Exists(pathName))
                return null;
            var data = File.ReadAllBytes(pathName);
            return Decode(data, 0, data.Length, opts);
        }

        public static Task<Bitmap> DecodeFileAsync(string pathName) => Task.Run(() => DecodeFile(pathName, null));

        public static Task<Bitmap> DecodeFileAsync(string pathName, Options opts) => Task.Run(() => DecodeFile(pathName, opts));

        public static Bitmap DecodeStream(Stream stream) => DecodeStream(stream, null, null);

        public static Bitmap DecodeStream(Stream stream, Rect outPadding, Options opts)
        {
            if (stream == null)
                return null;
            var ms = new MemoryStream();
            stream.CopyTo(ms);
            var data = ms.ToArray();
            return Decode(data, 0, data.Length, opts);
        }

        /// <summary>Resources have no image files here: a drawable decodes as an empty 48x48 bitmap.</summary>
        public static Bitmap DecodeResource(Android.Content.Res.Resources res, int id) => DecodeResource(res, id, null);

        public static Bitmap DecodeResource(Android.Content.Res.Resources res, int id, Options opts) => new Bitmap(48, 48, null);

        static Bitmap Decode(byte[] data, int offset, int length, Options opts)
        {
            if (!ReadSize(data, offset, length, out int w, out int h))
                return null;
            if (opts != null)
            {
                opts.OutWidth = w;
                opts.OutHeight = h;
                if (opts.InJustDecodeBounds)
                    return null;
            }
            var bytes = new byte[length];
            Array.Copy(data, offset, bytes, 0, length);
            return new Bitmap(w, h, bytes);
        }

        static bool ReadSize(byte[] d, int o, int n, out int w, out int h)
        {
            w = h = 0;
            if (n >= 24 && d[o] == 0x89 && d[o + 1] == 'P' && d[o + 2] == 'N' && d[o + 3] == 'G')
            {
                w = (d[o + 16] << 24) | (d[o + 17] << 16) | (d[o + 18] << 8) | d[o + 19];
                h = (d[o + 20] << 24) | (d[o + 21] << 16) | (d[o + 22] << 8) | d[o + 23];
                return true;
            }
            if (n >= 4 && d[o] == 0xFF && d[o + 1] == 0xD8)
            {
                int i = o + 2;
                while (i + 9 < o + n)
                {
                    if (d[i] != 0xFF) { i++; continue; }
                    byte marker = d[i + 1];
                    int len = (d[i + 2] << 8) | d[i + 3];
                    if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
                    {
                        h = (d[i + 5] << 8) | d[i + 6];
                        w = (d[i + 7] << 8) | d[i + 8];
                        return true;
                    }
                    i += 2 + len;
                }
            }
            return false;
        }
    }

    public class Matrix : Java.Lang.Object
    {
        internal float Rotation;

        public bool PostRotate(float degrees)
        {
            Rotation += degrees;
            return true;
        }

        public void SetRotate(float degrees) => Rotation = degrees;

        public void SetScale(float sx, float sy) { }

        public bool PostScale(float sx, float sy) => true;
    }

    public class Rect : Java.Lang.Object
    {
        public int Left, Top, Right, Bottom;
        public Rect() { }
        public Rect(int left, int top, int right, int bottom) { Left = left; Top = top; Right = right; Bottom = bottom; }
        public int Width() => Right - Left;
        public int Height() => Bottom - Top;
        public void Set(int left, int top, int right, int bottom) { Left = left; Top = top; Right = right; Bottom = bottom; }
        public bool Contains(int x, int y) => x >= Left && x < Right && y >= Top && y < Bottom;
        public int CenterX() => (Left + Right) / 2;
        public int CenterY() => (Top + Bottom) / 2;
    }

    public class Point : Java.Lang.Object
    {
        public int X, Y;
        public Point() { }
        public Point(int x, int y) { X = x; Y = y; }
    }

    public enum TypefaceStyle
    {
        Normal = 0,
        Bold = 1,
        Italic = 2,
        BoldItalic = 3,
    }

    [System.Flags]
    public enum PaintFlags
    {
        AntiAlias = 1,
        UnderlineText = 8,
        StrikeThruText = 16,
    }

    /// <summary>A font by name and style; no glyphs are loaded.</summary>
    public class Typeface : Java.Lang.Object
    {
        Typeface(string family, TypefaceStyle style) { Family = family; Style = style; }
        internal string Family { get; }
        public TypefaceStyle Style { get; }
        public bool IsBold => (Style & TypefaceStyle.Bold) != 0;
        public static readonly Typeface Default = new Typeface("sans-serif", TypefaceStyle.Normal);
        public static readonly Typeface DefaultBold = new Typeface("sans-serif", TypefaceStyle.Bold);
        public static readonly Typeface Monospace = new Typeface("monospace", TypefaceStyle.Normal);
        public static readonly Typeface SansSerif = new Typeface("sans-serif", TypefaceStyle.Normal);
        public static readonly Typeface Serif = new Typeface("serif", TypefaceStyle.Normal);
        public static Typeface Create(Typeface family, TypefaceStyle style) => new Typeface(family?.Family ?? "sans-serif", style);
        public static Typeface Create(string familyName, TypefaceStyle style) => new Typeface(familyName, style);
        public static Typeface CreateFromAsset(Android.Content.Res.AssetManager mgr, string path) => new Typeface(path, TypefaceStyle.Normal);
    }

    public class RectF : Java.Lang.Object
    {
        public float Left, Top, Right, Bottom;
        public RectF() { }
        public RectF(float left, float top, float right, float bottom) { Left = left; Top = top; Right = right; Bottom = bottom; }
        public RectF(Rect r) : this(r.Left, r.Top, r.Right, r.Bottom) { }
        public float Width() => Right - Left;
        public float Height() => Bottom - Top;
        public float CenterX() => (Left + Right) / 2;
        public float CenterY() => (Top + Bottom) / 2;
        public bool Contains(float x, float y) => x >= Left && x < Right && y >= Top && y < Bottom;
        public void Set(float left, float top, float right, float bottom) { Left = left; Top = top; Right = right; Bottom = bottom; }
    }

    public class Path : Java.Lang.Object
    {
        public void Reset() { }
        public void MoveTo(float x, float y) { }
        public void LineTo(float x, float y) { }
        public void Close() { }
    }

    public class PorterDuff : Java.Lang.Object
    {
        public enum Mode
        {
            SrcIn = 5,
        }
    }

    public class Xfermode : Java.Lang.Object
    {
    }

    public class PorterDuffXfermode : Xfermode
    {
        public PorterDuffXfermode(PorterDuff.Mode mode) { Mode = mode; }
        internal PorterDuff.Mode Mode { get; }
    }

    public class Paint : Java.Lang.Object
    {
        public enum Style
        {
            Fill = 0,
            Stroke = 1,
            FillAndStroke = 2,
        }

        public enum Align
        {
            Left = 0,
            Center = 1,
            Right = 2,
        }

        public Paint() { }

        public Paint(PaintFlags flags) { AntiAlias = (flags & PaintFlags.AntiAlias) != 0; }

        public float TextSize { get; set; } = 12;

        public Align TextAlign { get; set; }

        public Typeface Typeface { get; set; }

        public int Alpha { get; set; } = 255;

        public Xfermode SetXfermode(Xfermode xfermode) => xfermode;

        public Typeface SetTypeface(Typeface typeface) => Typeface = typeface;

        public void SetARGB(int a, int r, int g, int b) => Color = new Color(r, g, b, a);

        /// <summary>No font is loaded: ascent and descent are fixed parts of the text size.</summary>
        public float Ascent() => -0.93f * TextSize;

        public float Descent() => 0.24f * TextSize;

        /// <summary>No font is loaded: each character is taken as half the text size wide.</summary>
        public float MeasureText(string text) => (text ?? "").Length * TextSize / 2;

        public void GetTextBounds(string text, int start, int end, Rect bounds) => bounds?.Set(0, -(int)TextSize, (int)((end - start) * TextSize / 2), 0);

        Style _style;

        public Color Color { get; set; }

        public bool AntiAlias { get; set; }

        public float StrokeWidth { get; set; }

        public void SetStyle(Style style) => _style = style;
    }

    public class Canvas : Java.Lang.Object
    {
        public Canvas() { }

        public Canvas(Bitmap bitmap) { }

        public void SetBitmap(Bitmap bitmap) { }

        public void DrawPath(Path path, Paint paint) { }

        public void DrawCircle(float cx, float cy, float radius, Paint paint) { }

        public void DrawBitmap(Bitmap bitmap, float left, float top, Paint paint) { }

        public void DrawBitmap(Bitmap bitmap, Rect src, Rect dst, Paint paint) { }

        public void DrawBitmap(Bitmap bitmap, Rect src, RectF dst, Paint paint) { }

        public void DrawBitmap(Bitmap bitmap, Matrix matrix, Paint paint) { }

        public void DrawARGB(int a, int r, int g, int b) { }

        public void DrawColor(Color color) { }

        public void DrawRect(RectF rect, Paint paint) { }

        public void DrawRect(Rect r, Paint paint) { }

        public void DrawRect(float left, float top, float right, float bottom, Paint paint) { }

        public void DrawRoundRect(RectF rect, float rx, float ry, Paint paint) { }

        public void DrawText(string text, float x, float y, Paint paint) { }

        public void DrawLine(float startX, float startY, float stopX, float stopY, Paint paint) { }

        public int Save() => 1;

        public void Restore() { }

        public void Translate(float dx, float dy) { }

        public void Rotate(float degrees) { }

        public void ClipRect(RectF rect) { }

    }
}
