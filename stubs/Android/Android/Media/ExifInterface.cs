// Stand-in for the Android platform (Mono.Android): android.media.ExifInterface. No EXIF is read here:
// every attribute is absent, so callers get their defaults.
namespace Android.Media
{
    public class ExifInterface : Java.Lang.Object
    {
        public const string TagOrientation = "Orientation";
        public const string TagGpsLatitude = "GPSLatitude";
        public const string TagGpsLatitudeRef = "GPSLatitudeRef";
        public const string TagGpsLongitude = "GPSLongitude";
        public const string TagGpsLongitudeRef = "GPSLongitudeRef";
        public const int OrientationNormal = 1;
        public const int OrientationTransposed = 5;
        public const int OrientationRotate90 = 6;
        public const int OrientationTransverse = 7;
        public const int OrientationRotate270 = 8;

        public ExifInterface(string filename)
        {
            if (!System.IO.File.Exists(filename))
                throw new Java.IO.IOException(filename);
        }

        public string GetAttribute(string tag) => null;

        public int GetAttributeInt(string tag, int defaultValue) => defaultValue;

        public void SetAttribute(string tag, string value) { }

        public void SaveAttributes() { }
    }
}
