/*
 * Passes each image-ready notice from an ImageReader to ImageAvailabled, with the reader, so the
 * handler can acquire the image.
 */
using Android.Media;
using Java.Lang;
using System;

namespace GartaRo
{
    public class ImageAvailableListener : Java.Lang.Object, ImageReader.IOnImageAvailableListener
    {
        public Action<ImageReader> ImageAvailabled;

        public void OnImageAvailable(ImageReader reader)
        {
            ImageAvailabled?.Invoke(reader);
        }
    }
}
