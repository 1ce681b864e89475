/*
 * Reads the EXIF orientation and GPS tags of an image file through Android's ExifInterface, and
 * uses the orientation to turn a decoded bitmap upright. RotateBitmap gets the tag from
 * GetExifOrientation, builds a Matrix for EXIF orientation values 2 to 8 and returns a transformed
 * copy. RotatedImage tells whether the orientation swaps width and height. Each method swallows
 * read failures and falls back to leaving the image or the caller's values unchanged.
 */
using Android.Graphics;
using Android.Media;

namespace AndroidBase
{
    /// <summary>
    /// EXIF read
    /// </summary>
    public class ExifUtil
    {
        // Static members
        public static Bitmap RotateBitmap(string src, Bitmap bitmap)
        {
            try
            {
                int orientation = GetExifOrientation(src);

                // Value 1 is the normal orientation, so no copy is made.
                if (orientation == 1)
                {
                    return bitmap;
                }

                Matrix matrix = new Matrix();
                switch (orientation)
                {
                    case 2:
                        matrix.SetScale(-1, 1);
                        break;
                    case 3:
                        matrix.SetRotate(180);
                        break;
                    case 4:
                        // SetRotate replaces the matrix and PostScale applies the mirror after the
                        // rotation, so case 4 is a 180 degree turn followed by a horizontal flip.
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
                    default:
                        return bitmap;
                }
                try
                {
                    // For case 6 a 4000x3000 source yields a 3000x4000 bitmap, because the copy
                    // takes the bounds of the rotated image.
                    Bitmap oriented = Bitmap.CreateBitmap(bitmap, 0, 0, bitmap.Width, bitmap.Height, matrix, true);
                    bitmap.Recycle();
                    return oriented;
                }
                catch (Java.Lang.OutOfMemoryError)
                {
                    // If the copy cannot be allocated, the original is returned unrecycled and
                    // unrotated.
                    return bitmap;
                }
            }
            catch
            {
            }
            return bitmap;
        }

        public static bool RotatedImage(string src)
        {
            int orientation = ExifInterface.OrientationNormal;
            try
            {
                ExifInterface ei = new ExifInterface(src);
                orientation = ei.GetAttributeInt(ExifInterface.TagOrientation, ExifInterface.OrientationNormal);
                // These four orientations put the image on its side, so its displayed width and
                // height are swapped.
                if ( (orientation==ExifInterface.OrientationRotate90) ||
                     (orientation == ExifInterface.OrientationTransposed) ||
                     (orientation == ExifInterface.OrientationRotate270) ||
                     (orientation == ExifInterface.OrientationTransverse))
                {
                    return true;
                }
            }
            catch { }
            return false;
        }

        private static int GetExifOrientation(string src)
        {
            // A missing tag and an unreadable file both yield OrientationNormal, which makes
            // RotateBitmap return its input.
            int orientation = ExifInterface.OrientationNormal;
            try
            {
                ExifInterface ei = new ExifInterface(src);
                orientation = ei.GetAttributeInt(ExifInterface.TagOrientation, ExifInterface.OrientationNormal);
            }
            catch { }
            return orientation;
        }

        public static void GetTagLocation(string src, ref string TagGpsLatitude, ref string TagGpsLongitude, ref string TagGpsLatitudeRef, ref string TagGpsLongitudeRef)
        {
            try
            {
                ExifInterface ei = new ExifInterface(src);
                // Each tag is read in its own try so one failure still lets the others be read; a
                // ref value changes only when its read succeeds, and none change if the file
                // cannot be opened.
                try
                {
                    TagGpsLatitude = ei.GetAttribute(ExifInterface.TagGpsLatitude);
                }
                catch { }
                try
                {
                    TagGpsLongitude = ei.GetAttribute(ExifInterface.TagGpsLongitude);
                }
                catch { }
                try
                {
                    TagGpsLatitudeRef = ei.GetAttribute(ExifInterface.TagGpsLatitudeRef);
                }
                catch { }
                try
                {
                    TagGpsLongitudeRef = ei.GetAttribute(ExifInterface.TagGpsLongitudeRef);
                }
                catch { }
            }
            catch { }
        }
    }
}
