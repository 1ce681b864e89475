// Stand-in for ZXing.Net (its MonoAndroid build): the barcode writer returns a blank bitmap of the asked size;
// nothing is encoded (there is no screen to show it and no camera to read it back).
using System.Collections.Generic;

namespace ZXing
{
    public enum BarcodeFormat
    {
        AZTEC = 1,
        CODABAR = 2,
        CODE_39 = 4,
        CODE_93 = 8,
        CODE_128 = 16,
        DATA_MATRIX = 32,
        EAN_8 = 64,
        EAN_13 = 128,
        ITF = 256,
        MAXICODE = 512,
        PDF_417 = 1024,
        QR_CODE = 2048,
        RSS_14 = 4096,
        RSS_EXPANDED = 8192,
        UPC_A = 16384,
        UPC_E = 32768,
    }

    public enum EncodeHintType
    {
        WIDTH,
        HEIGHT,
        PURE_BARCODE,
        ERROR_CORRECTION,
        CHARACTER_SET,
        MARGIN,
    }

    public class BarcodeWriter
    {
        public BarcodeFormat Format { get; set; }

        public ZXing.Common.EncodingOptions Options { get; set; } = new ZXing.Common.EncodingOptions();

        public Android.Graphics.Bitmap Write(string contents)
        {
            int w = Options?.Width > 0 ? Options.Width : 100, h = Options?.Height > 0 ? Options.Height : 100;
            return Android.Graphics.Bitmap.CreateBitmap(w, h, Android.Graphics.Bitmap.Config.Argb8888);
        }
    }
}

namespace ZXing.Common
{
    public class EncodingOptions
    {
        public IDictionary<ZXing.EncodeHintType, object> Hints { get; } = new Dictionary<ZXing.EncodeHintType, object>();

        public int Width { get; set; }

        public int Height { get; set; }

        public int Margin { get; set; }

        public bool PureBarcode { get; set; }
    }
}
