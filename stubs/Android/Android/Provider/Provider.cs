// Stand-in for the Android platform (Mono.Android): android.provider (Settings, MediaStore, DocumentsContract).
// No content provider runs here: content: URIs resolve to nothing.
using Android.Content;

namespace Android.Provider
{
    public static class Settings
    {
        public const string ActionSettings = "android.settings.SETTINGS";
        public const string ActionHomeSettings = "android.settings.HOME_SETTINGS";
        public const string ActionLocationSourceSettings = "android.settings.LOCATION_SOURCE_SETTINGS";
        public const string ActionApplicationDetailsSettings = "android.settings.APPLICATION_DETAILS_SETTINGS";
        public const string ActionManageOverlayPermission = "android.settings.action.MANAGE_OVERLAY_PERMISSION";
        public const string ActionManageWriteSettings = "android.settings.action.MANAGE_WRITE_SETTINGS";
        public const string ActionManageAppAllFilesAccessPermission = "android.settings.MANAGE_APP_ALL_FILES_ACCESS_PERMISSION";
        public const string ActionRequestIgnoreBatteryOptimizations = "android.settings.REQUEST_IGNORE_BATTERY_OPTIMIZATIONS";

        /// <summary>The stand-in device allows drawing over other apps.</summary>
        public static bool CanDrawOverlays(Context context) => true;

        public class SettingNotFoundException : Android.Util.AndroidException
        {
            public SettingNotFoundException(string msg) : base(msg) { }
        }

        /// <summary>System settings: kept in memory; the app may write them; brightness starts as on a fresh device.</summary>
        public static class System
        {
            public const string ScreenBrightness = "screen_brightness";
            public const string ScreenBrightnessMode = "screen_brightness_mode";

            static readonly global::System.Collections.Generic.Dictionary<string, int> _values = new global::System.Collections.Generic.Dictionary<string, int>
            {
                { ScreenBrightness, 128 },
                { ScreenBrightnessMode, 0 },
            };

            public static bool CanWrite(Context context) => true;

            public static bool PutInt(ContentResolver cr, string name, int value)
            {
                lock (_values)
                    _values[name] = value;
                return true;
            }

            public static int GetInt(ContentResolver cr, string name)
            {
                lock (_values)
                    return _values.TryGetValue(name, out var v) ? v : throw new SettingNotFoundException(name);
            }

            public static int GetInt(ContentResolver cr, string name, int def)
            {
                lock (_values)
                    return _values.TryGetValue(name, out var v) ? v : def;
            }
        }
    }

    public static class MediaStore
    {
        public const string ActionImageCapture = "android.media.action.IMAGE_CAPTURE";
        public const string ActionVideoCapture = "android.media.action.VIDEO_CAPTURE";
        public const string ExtraOutput = "output";
        public const string ExtraDurationLimit = "android.intent.extra.durationLimit";

        public static class MediaColumns
        {
            public const string DisplayName = "_display_name";
            public const string Data = "_data";
            public const string Size = "_size";
        }

        public static class Images
        {
            public static class Media
            {
                public static Android.Net.Uri ExternalContentUri => Android.Net.Uri.Parse("content://media/external/images/media");
            }
        }

        public static class Video
        {
            public static class Media
            {
                public static Android.Net.Uri ExternalContentUri => Android.Net.Uri.Parse("content://media/external/video/media");
            }
        }

        public static class Audio
        {
            public static class Media
            {
                public static Android.Net.Uri ExternalContentUri => Android.Net.Uri.Parse("content://media/external/audio/media");
            }
        }
    }

    public static class DocumentsContract
    {
        /// <summary>A document URI is content://AUTHORITY/document/ID.</summary>
        public static bool IsDocumentUri(Context context, Android.Net.Uri uri) => uri?.Scheme == "content" && (uri.Path ?? "").StartsWith("/document/");

        public static string GetDocumentId(Android.Net.Uri documentUri)
        {
            var path = documentUri?.Path ?? "";
            if (!path.StartsWith("/document/"))
                throw new Java.Lang.IllegalArgumentException("Invalid URI: " + documentUri);
            return path.Substring("/document/".Length);
        }
    }

    public enum ThumbnailKind
    {
        MiniKind = 1,
        FullScreenKind = 2,
        MicroKind = 3,
    }
}
