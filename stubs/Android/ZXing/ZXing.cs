// Stand-in for ZXing.Net's MonoAndroid build: its BarcodeWriter, which renders the code into an Android bitmap.
// The encoding (BarcodeFormat, EncodingOptions, the QR encoder) is ZXing.Net's own, from its NuGet package;
// the renderer draws the modules black on white, pixel for pixel, as the Android build's BitmapRenderer does.
// AndroidHost.Barcodes.Read reads a code back from a bitmap, as a phone's QR reader pointed at the screen.
using Android.Graphics;
using ZXing;
using ZXing.Common;
using ZXing.Rendering;

namespace ZXing
{
    public class BarcodeWriter : BarcodeWriter<Bitmap>
    {
        public BarcodeWriter()
        {
            Renderer = new BitmapRenderer();
        }
    }
}

namespace ZXing.Rendering
{
    public class BitmapRenderer : IBarcodeRenderer<Bitmap>
    {
        public Bitmap Render(BitMatrix matrix, BarcodeFormat format, string content) => Render(matrix, format, content, null);

        public Bitmap Render(BitMatrix matrix, BarcodeFormat format, string content, EncodingOptions options)
        {
            var pixels = new int[matrix.Width * matrix.Height];
            for (int y = 0; y < matrix.Height; y++)
                for (int x = 0; x < matrix.Width; x++)
                    pixels[y * matrix.Width + x] = matrix[x, y] ? Color.Black.ToArgb() : Color.White.ToArgb();
            return Bitmap.CreateBitmap(pixels, matrix.Width, matrix.Height, Bitmap.Config.Argb8888);
        }
    }
}

namespace AndroidHost
{
    public static partial class Barcodes
    {
        /// <summary>The text a QR reader reads from the bitmap, or null when it holds no code (a bitmap that was not drawn holds none).</summary>
        public static string Read(Bitmap bitmap)
        {
            if (bitmap?.Pixels == null)
                return null;
            var pixels = new int[bitmap.Width * bitmap.Height];
            bitmap.GetPixels(pixels, 0, bitmap.Width, 0, 0, bitmap.Width, bitmap.Height);
            var bytes = new byte[pixels.Length * 4];
            System.Buffer.BlockCopy(pixels, 0, bytes, 0, bytes.Length);
            var reader = new BarcodeReaderGeneric { Options = { PossibleFormats = new[] { BarcodeFormat.QR_CODE } } };
            return reader.Decode(bytes, bitmap.Width, bitmap.Height, RGBLuminanceSource.BitmapFormat.BGRA32)?.Text;
        }
    }
}
