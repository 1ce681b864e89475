// Stand-in for the Android platform (Mono.Android): android.provider (Settings, MediaStore, DocumentsContract).
// No content provider runs here: content: URIs resolve to nothing.
using Android.Content;

namespace Android.Provider
{
    public static class Settings
    {
        /// <summary>The stand-in device allows drawing over other apps.</summary>
        public static bool CanDrawOverlays(Context context) => true;
    }

    public static class MediaStore
    {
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
}
