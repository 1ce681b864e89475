/*
 * Passes picture bytes and the camera that took them, from the legacy Camera API, to PictureTaken.
 */
using Android.Hardware;
using Java.Lang;
using System;

namespace GartaRo
{
    [System.Obsolete]
    public class PictureCallback : Java.Lang.Object, Camera.IPictureCallback
    {
        public Action<byte[],Camera > PictureTaken;
        public void OnPictureTaken(byte[] data, Camera camera)
        {
            PictureTaken?.Invoke(data, camera);
        }
    }
}
