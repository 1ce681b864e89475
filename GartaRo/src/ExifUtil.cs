/*
 * Reads the EXIF orientation tag of an image file and uses it in one of two ways: to produce an
 * upright copy of an already decoded bitmap, or to report whether the stored image is turned on
 * its side. Both public methods read the tag on their own and fall back to orientation 1 (normal)
 * when the file cannot be read.
 */
using System.IO;
using Android.Graphics;
using Android.Media;


namespace GartaRo
{
    public class ExifUtil
    {
        /// <summary>
        /// Returns a bitmap that matches the EXIF orientation of src. When a new bitmap is made,
        /// the input bitmap is recycled and the caller must not use it again.
        /// </summary>
        public static Bitmap RotateBitmap(string src, Bitmap bitmap)
        {
            try
            {
                int orientation = GetExifOrientation(src);

                if (orientation == 1)
                {
                    return bitmap;
                }

                Matrix matrix = new Matrix();
                // Values 2 to 8 follow the EXIF orientation scheme. For example, 6 rotates by 90
                // degrees, and 5 rotates by 90 degrees and then mirrors horizontally, because
                // PostScale(-1, 1) is applied after the rotation.
                switch (orientation)
                {
                    case 2:
                        matrix.SetScale(-1, 1);
                        break;
                    case 3:
                        matrix.SetRotate(180);
                        break;
                    case 4:
                        matrix.SetRotate(180);
                        matrix.PostScale(-1, 1);
                        break;
                    case 5:
                        matrix.SetRotate(90);
                        matrix.PostScale(-1, 1);
                        break;
                    case 6:
                        matrix.SetRotate(90);
                        break;
                    case 7:
                        matrix.SetRotate(-90);
                        matrix.PostScale(-1, 1);
                        break;
                    case 8:
                        matrix.SetRotate(-90);
                        break;
                    // Values outside 1 to 8 leave the bitmap untouched.
                    default:
                        return bitmap;
                }

                try
                {
                    Bitmap oriented = Bitmap.CreateBitmap(
                                    bitmap, 0, 0, bitmap.Width,
                                    bitmap.Height, matrix, true);
                    bitmap.Recycle();
                    return oriented;
                }
                catch (Java.Lang.OutOfMemoryError)
                {
                    // If memory runs out while copying, the original bitmap is returned without
                    // being recycled.
                    return bitmap;
                }
            }
            catch (System.IO.IOException)
            { }
            return bitmap;
        }

        /// <summary>
        /// Returns true only for orientations 5 to 8, which turn the image by 90 degrees and so
        /// swap its width and height. Any failure to read the file yields false.
        /// </summary>
        public static bool RotatedImage(string src)
        {
            int orientation = 1;
            try
            {
                ExifInterface exif = new ExifInterface(src);
                orientation = exif.GetAttributeInt(ExifInterface.TagOrientation, 1);

                if ((orientation == 5) || (orientation == 6) || (orientation == 7) || (orientation == 8))
                    return true;
            }
            catch { }
            return false;
        }

        private static int GetExifOrientation(string src)
        {
            int orientation = 1;

            try
            {
                ExifInterface exif = new ExifInterface(src);
                orientation = exif.GetAttributeInt(ExifInterface.TagOrientation, 1);
            }
            catch { }

            return orientation;
        }
    }
}
