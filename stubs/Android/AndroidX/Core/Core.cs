// Stand-in for the Android platform: AndroidX.Core (ContextCompat, ActivityCompat, FileProvider, DrawableCompat,
// RoundedBitmapDrawable, TextViewCompat, GravityCompat, ViewCompat). They forward to the platform stand-in.
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Runtime;

namespace AndroidX.Core.Content
{
    public class ContextCompat : Java.Lang.Object
    {
        public const int ReceiverExported = 2;
        public const int ReceiverNotExported = 4;
        public const int ReceiverVisibleToInstantApps = 1;

        /// <summary>Every permission is granted on the stand-in device.</summary>
        public static Permission CheckSelfPermission(Context context, string permission) => Permission.Granted;

        public static Android.Graphics.Color GetColor(Context context, int id) => (context ?? Application.Context).Resources.GetColor(id);

        public static Android.Graphics.Drawables.Drawable GetDrawable(Context context, int id) => (context ?? Application.Context).Resources.GetDrawable(id);

        public static Android.Content.Res.ColorStateList GetColorStateList(Context context, int id) => (context ?? Application.Context).Resources.GetColorStateList(id);

        public static Intent RegisterReceiver(Context context, BroadcastReceiver receiver, IntentFilter filter, int flags) => context.RegisterReceiver(receiver, filter);

        public static void StartForegroundService(Context context, Intent intent) => context.StartForegroundService(intent);

        public static Java.IO.File[] GetExternalFilesDirs(Context context, string type) => context.GetExternalFilesDirs(type);

        public static Java.Lang.Object GetSystemService(Context context, Java.Lang.Class serviceClass) => null;
    }

    public class FileProvider : Java.Lang.Object
    {
        /// <summary>content://AUTHORITY/files/PATH, as a file provider names a shared file.</summary>
        public static Android.Net.Uri GetUriForFile(Context context, string authority, Java.IO.File file) => Android.Net.Uri.Parse("content://" + authority + "/files" + file.AbsolutePath);
    }
}

namespace AndroidX.Core.App
{
    public class ActivityCompat : AndroidX.Core.Content.ContextCompat
    {
        /// <summary>Every permission is granted: the activity gets OnRequestPermissionsResult with all granted.</summary>
        public static void RequestPermissions(Android.App.Activity activity, string[] permissions, int requestCode) => activity.RequestPermissions(permissions, requestCode);

        public static bool ShouldShowRequestPermissionRationale(Android.App.Activity activity, string permission) => false;

        public static void FinishAffinity(Android.App.Activity activity) => activity.FinishAffinity();

        public static void StartActivityForResult(Android.App.Activity activity, Intent intent, int requestCode, Android.OS.Bundle options) => activity.StartActivityForResult(intent, requestCode);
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

    public abstract class RoundedBitmapDrawable : Android.Graphics.Drawables.Drawable
    {
        internal RoundedBitmapDrawable(Android.Graphics.Bitmap bitmap) { Bitmap = bitmap; }

        public Android.Graphics.Bitmap Bitmap { get; }

        public float CornerRadius { get; set; }

        public bool Circular { get; set; }

        public bool AntiAlias { get; set; }
    }

    sealed class RoundedBitmapDrawable21 : RoundedBitmapDrawable
    {
        internal RoundedBitmapDrawable21(Android.Graphics.Bitmap bitmap) : base(bitmap) { }
    }

    public static class RoundedBitmapDrawableFactory
    {
        public static RoundedBitmapDrawable Create(Android.Content.Res.Resources res, Android.Graphics.Bitmap bitmap) => new RoundedBitmapDrawable21(bitmap);
    }
}

namespace AndroidX.Core.Widget
{
    public static class TextViewCompat
    {
        public const int AutoSizeTextTypeNone = 0;
        public const int AutoSizeTextTypeUniform = 1;

        public static void SetAutoSizeTextTypeWithDefaults(Android.Widget.TextView textView, int autoSizeTextType) =>
            textView.SetAutoSizeTextTypeWithDefaults((Android.Widget.AutoSizeTextType)autoSizeTextType);
    }
}

namespace AndroidX.Core.View
{
    public static class GravityCompat
    {
        public const int Start = 8388611;
        public const int End = 8388613;
        public const int RelativeLayoutDirection = 8388608;
    }

    public static class ViewCompat
    {
        public static void SetElevation(Android.Views.View view, float elevation) => view.Elevation = elevation;

        public static void SetBackgroundTintList(Android.Views.View view, Android.Content.Res.ColorStateList tint) => view.BackgroundTintList = tint;
    }
}
