// Stand-in for the Android platform: AndroidX.Core (ContextCompat, FileProvider, DrawableCompat).
using Android.Content;
using Android.Content.PM;

namespace AndroidX.Core.Content
{
    public class ContextCompat : Java.Lang.Object
    {
        /// <summary>Every permission is granted on the stand-in device.</summary>
        public static Permission CheckSelfPermission(Context context, string permission) => Permission.Granted;
    }

    public class FileProvider : Java.Lang.Object
    {
        /// <summary>content://AUTHORITY/files/PATH, as a file provider names a shared file.</summary>
        public static Android.Net.Uri GetUriForFile(Context context, string authority, Java.IO.File file) => Android.Net.Uri.Parse("content://" + authority + "/files" + file.AbsolutePath);
    }
}

namespace AndroidX.Core.Graphics.Drawable
{
    public static class DrawableCompat
    {
        public static Android.Graphics.Drawables.Drawable Wrap(Android.Graphics.Drawables.Drawable drawable) => drawable;

        public static void SetTint(Android.Graphics.Drawables.Drawable drawable, int tint) => drawable.SetTint(tint);

        public static void SetTintMode(Android.Graphics.Drawables.Drawable drawable, Android.Graphics.PorterDuff.Mode mode) => drawable.SetTintMode(mode);
    }
}
