/*
 * Static helpers that sort file extensions into media categories, open a file in another app
 * through a view intent, turn content and document URIs back into readable file-system paths, read
 * file sizes and build unique save paths under the app's folder on external storage. OpenFile uses
 * GetTypeFile to pick the MIME family and GetUriForFile to build the URI. GetFilePath also calls
 * GetTypeFile, and it names files and date folders with CurrentTimeMillis, TimeNow and DateNow.
 * GetRealPathFromURI picks a branch by URI authority or scheme, calls getDataColumn and
 * getPathToNonPrimaryVolume, and keeps a candidate path only if it exists and is readable. No
 * mutable state is held.
 */
using Android.Content;
using Android.Database;
using Android.Media;
using Android.OS;
using Android.Provider;
using Android.Support.V4.Content;
using Java.IO;
using System;
using System.Collections.Generic;

namespace GartaRo
{
    public class AndroidFileManager
    {
        /// <summary>
        /// Folder name created directly under the external storage root; the save paths from
        /// GetFilePath and the log folder path sit below it.
        /// </summary>
        public const string APP_TAG = "TRBOnetMobile";
        /// <summary>
        /// Authority handed to FileProvider; it has to match a provider declared for the app,
        /// otherwise FileProvider throws and OpenFile falls back to a file URI.
        /// </summary>
        public const string FileProviderString = "com.trbonet.mobile.fileProvider";

        public static Android.Net.Uri GetUriForFile(Context context, File androidfile)
        {
            // On API level 19 and below a plain file URI is returned. Above that, a content URI
            // comes from FileProvider, and other apps can read it only with a granted permission,
            // which OpenFile adds.
            if ((int)Android.OS.Build.VERSION.SdkInt <= 19)
            {
                return Android.Net.Uri.FromFile(new File(androidfile.Path));
            }
            else
            {
                return FileProvider.GetUriForFile(NavigationUi.Instance.CurrentContext, FileProviderString, androidfile);
            }
        }

        /// <summary>
        /// Case-insensitive lookup of a dot-prefixed extension: ".jpg" becomes ".JPG" and yields
        /// Images. Any unlisted value, including an extension without the dot or an empty string,
        /// keeps the MessageInfo default.
        /// </summary>
        public static OpenFileType GetTypeFile(string extension)
        {
            ParseInfo.ClearSymbols(extension);
            var type = OpenFileType.MessageInfo;
            extension = extension.ToUpper();
            switch (extension)
            {
                case ".JPEG": type = OpenFileType.Images; break;
                case ".JPG": type = OpenFileType.Images; break;
                case ".GIF": type = OpenFileType.Images; break;
                case ".PNG": type = OpenFileType.Images; break;
                case ".BMP": type = OpenFileType.Images; break;
                case ".WEBP": type = OpenFileType.Images; break;
                case ".3GP": type = OpenFileType.Videos; break;
                case ".MP4": type = OpenFileType.Videos; break;
                case ".MOV": type = OpenFileType.Videos; break;
                case ".TS": type = OpenFileType.Videos; break;
                case ".WEBM": type = OpenFileType.Videos; break;
                case ".MPEG": type = OpenFileType.Videos; break;
                case ".FLAC": type = OpenFileType.Audio; break;
                case ".MP3": type = OpenFileType.Audio; break;
                case ".WAV": type = OpenFileType.Audio; break;
                case ".AAC": type = OpenFileType.Audio; break;
                case ".AMR": type = OpenFileType.Audio; break;
                case ".TXT": type = OpenFileType.Txt; break;
                case ".PDF": type = OpenFileType.Txt; break;
            }
            return type;
        }

        public static void OpenFile(Context context, string path)
        {
            // Without read permission the method returns silently and opens nothing.
            var ok = NavigationUi.Instance.GetReadPermission();
            if (!ok)
                return;
            var type = AndroidFileManager.GetTypeFile(System.IO.Path.GetExtension(path));
            var f = new Java.IO.File(path);
            Android.Net.Uri url;
            // If FileProvider cannot map the file, the code retries with a plain file URI and
            // gives up quietly if that also throws.
            try
            {
                url = AndroidFileManager.GetUriForFile(NavigationUi.Instance.CurrentContext, f);
            }
            catch
            {
                try
                {
                    url = Android.Net.Uri.FromFile(f);
                }
                catch
                {
                    return;
                }
            }
            string MimeTypeS = "*/*";
            switch (type)
            {
                case OpenFileType.Audio:
                    MimeTypeS = "audio/*";
                    break;
                case OpenFileType.Videos:
                    MimeTypeS = "video/*";
                    break;
                case OpenFileType.Images:
                    MimeTypeS = "image/*";
                    break;
                case OpenFileType.Txt:
                    MimeTypeS = "text/plain";
                    break;
                default:
                    MimeTypeS = "*/*";
                    break;
            }
            Intent intent = new Intent();
            intent.SetAction(Android.Content.Intent.ActionView);
            // The read grant lets the receiving app open a FileProvider content URI that it has no
            // permission of its own to read.
            intent.AddFlags(Android.Content.ActivityFlags.GrantReadUriPermission);
            intent.SetDataAndType(url, MimeTypeS);
            // When no app handles the view intent, StartActivity throws and the catch offers a
            // chooser instead.
            try
            {
                context.StartActivity(intent);
            }
            catch
            {
                // A second, picker-style intent that carries the MIME type in a CONTENT_TYPE
                // extra; it is used as the chooser target only if some activity resolves it.
                Intent intent_2 = new Intent("com.sec.android.app.myfiles.PICK_DATA");
                intent_2.SetAction(Android.Content.Intent.ActionView);
                string[] stringArrayExtra = new string[] { MimeTypeS };
                intent_2.PutExtra("CONTENT_TYPE", stringArrayExtra);
                Intent chooserIntent;
                if (NavigationUi.Instance.CurrentContext.PackageManager.ResolveActivity(intent_2, 0) != null)
                {
                    chooserIntent = Intent.CreateChooser(intent_2, "View File");
                    // The original view intent is added as an extra initial choice next to the
                    // picker's targets.
                    chooserIntent.PutExtra("android.intent.extra.INITIAL_INTENTS", new IParcelable[] { intent });
                }
                else
                {
                    chooserIntent = Intent.CreateChooser(intent, "View File");
                }
                
                // This call sits outside any catch, so a failure here reaches the caller.
                context.StartActivity(chooserIntent);
            }
        }

        /// <summary>
        /// Tries to turn a URI into an existing, readable path and returns null when no candidate
        /// passes. Document URIs are handled by authority, other content URIs are queried for their
        /// _data column, and file URIs use their path. Any exception in that stage is swallowed;
        /// the last value of result is checked next, then the raw uri.Path.
        /// </summary>
        public static string GetRealPathFromURI(Context context, Android.Net.Uri uri)
        {
            // Document URIs exist from API 19 on, so the document branch is only tried from that
            // level.
            var isKitKat = (int)Android.OS.Build.VERSION.SdkInt >= 19;
            string result = "";
            try
            { 
                //DocumentProvider
                if (isKitKat && DocumentsContract.IsDocumentUri(context, uri))
                {
                    // ExternalStorageProvider
                    if (isExternalStorageDocument(uri))
                    {
                        // Example: "primary:Download/a.txt" splits into "primary" and
                        // "Download/a.txt", giving <external root>/Download/a.txt. An id with no
                        // colon makes split[1] throw into the outer catch.
                        string docId = DocumentsContract.GetDocumentId(uri);
                        string[] split = docId.Split(':');
                        string type = split[0];

                        if ("primary".Equals(type, StringComparison.InvariantCultureIgnoreCase))
                        {
                            result = Android.OS.Environment.ExternalStorageDirectory + "/" + split[1];
                        }
                        else
                        {
                            // A non-primary id names its volume before the colon: for
                            // "1A2B-3C4D:DCIM/x.jpg", shortPath is "1A2B-3C4D" and result is
                            // "DCIM/x.jpg". With no colon, Substring throws into the outer catch.
                            int separator = docId.IndexOf(':', 1);
                            var shortPath = docId.Substring(0, separator);
                            result = docId.Substring(separator + 1);
                            // The volume root comes from the app's external cache dirs. A readable
                            // hit returns at once; otherwise result keeps the relative part and
                            // the final checks below decide.
                            var storage_path = getPathToNonPrimaryVolume(context, shortPath);
                            if (storage_path != null)
                            {
                                string extpath = storage_path + "/" + result;
                                File test = new File(extpath);
                                if (test.Exists() && test.CanRead())
                                    return extpath;
                            }
                            else
                            {
                                // With no volume root, candidates are tried in order: a Documents
                                // folder on primary storage, then the primary root, then several
                                // removable-storage mount names under /storage, first with the
                                // Documents prefix and then without. The first existing readable
                                // path wins.
                                string s_path = Android.OS.Environment.DirectoryDocuments + "/" + split[1];
                                string test_path = Android.OS.Environment.ExternalStorageDirectory + "/" + s_path;
                                File test2 = new File(test_path);
                                if (test2.Exists() && test2.CanRead())
                                    return test_path;
                                test_path = Android.OS.Environment.ExternalStorageDirectory + "/" + split[1];
                                test2 = new File(test_path);
                                if (test2.Exists() && test2.CanRead())
                                    return test_path;

                                var replacePaths = new List<string>
                                {
                                    "external_SD",
                                    "ext_sd",
                                    "external",
                                    "extSdCard",
                                };
                                foreach (var rep in replacePaths)
                                {
                                    test_path = $"/storage/{rep}/" + s_path;
                                    test2 = new File(test_path);
                                    if (test2.Exists() && test2.CanRead())
                                        return test_path;
                                }
                                foreach (var rep in replacePaths)
                                {
                                    test_path = $"/storage/{rep}/" + split[1];
                                    test2 = new File(test_path);
                                    if (test2.Exists() && test2.CanRead())
                                        return test_path;
                                }
                            }
                        }
                    }
                    // DownloadsProvider
                    else if (isDownloadsDocument(uri))
                    {

                        // A numeric id is appended to the public downloads content URI and
                        // resolved through its _data column.
                        string id = DocumentsContract.GetDocumentId(uri);
                        try
                        {
                            Android.Net.Uri contentUri = ContentUris.WithAppendedId(
                                    Android.Net.Uri.Parse("content://downloads/public_downloads"), Convert.ToInt64(id));
                            result = getDataColumn(context, contentUri, null, null);
                        }
                        catch
                        {
                            // If the id is not a number, Convert.ToInt64 throws and the text after
                            // the first colon is used, e.g. "raw:/x/a.pdf" gives "/x/a.pdf"; an id
                            // without a colon throws into the outer catch.
                            result = id.Split(':')[1];
                        }
                    }
                    // MediaProvider
                    else if (isMediaDocument(uri))
                    {
                        // An id like "image:42" selects the media table from its prefix and passes
                        // 42 as the _id selection argument.
                        string docId = DocumentsContract.GetDocumentId(uri);
                        string[] split = docId.Split(':');
                        string type = split[0];

                        Android.Net.Uri contentUri = null;
                        try
                        {
                            switch (type.ToLower())
                            {
                                case "image":
                                    contentUri = MediaStore.Images.Media.ExternalContentUri;
                                    break;

                                case "video":
                                    contentUri = MediaStore.Video.Media.ExternalContentUri;
                                    break;

                                case "audio":
                                    contentUri = MediaStore.Audio.Media.ExternalContentUri;
                                    break;

                                // An unknown prefix leaves contentUri null for the query below.
                                default:
                                    break;
                            }
                        }
                        catch
                        {
                        }

                        string selection = "_id=?";
                        string[] selectionArgs = new string[] { split[1] };
                        result = getDataColumn(context, contentUri, selection, selectionArgs);
                    }
                }
                else if ("content".Equals(uri.Scheme, StringComparison.InvariantCultureIgnoreCase))
                {
                    // Plain content URIs are asked for their _data column directly; a null answer
                    // throws in the existence check below and is caught there.
                    result = getDataColumn(context, uri, null, null);
                }
                else if ("file".Equals(uri.Scheme, StringComparison.InvariantCultureIgnoreCase))
                {
                    result = uri.Path;
                }
            }
            catch (System.Exception)
            {

            }
            // Whichever branch ran, its result is returned only if it names an existing readable
            // file.
            try
            {
                File a = new File(result);
                if (a.Exists() && a.CanRead())
                    return result;
            }
            catch
            {
            }

            try
            {
                // Last resort: the URI's own path component, accepted under the same
                // exists-and-readable test.
                result = uri.Path;
                File a = new File(result);
                if (a.Exists() && a.CanRead())
                    return result;
            }
            catch
            {
            }

            return null;
        }

        /// <summary>
        /// Queries only the _data column and returns its value from the first row, or null for a
        /// null or empty cursor. The cursor is closed in finally even on return. Query exceptions
        /// and a missing column are not caught here and reach the caller.
        /// </summary>
        public static string getDataColumn(Context context, Android.Net.Uri uri, string selection,
        string[] selectionArgs)
        {

            Android.Database.ICursor cursor = null;
            var column = "_data";
            string[] projection = { column };

            try
            {
                cursor = context.ContentResolver.Query(uri, projection, selection, selectionArgs,
                        null);
                if (cursor != null && cursor.MoveToFirst())
                {
                    int index = cursor.GetColumnIndexOrThrow(column);
                    return cursor.GetString(index);
                }
            }
            finally
            {
                if (cursor != null)
                    cursor.Close();
            }
            return null;
        }

        /// <summary>
        /// Scans the app's external cache dirs for a path containing tag and cuts it just after the
        /// first match: "/storage/1A2B-3C4D/Android/data/pkg/cache" with tag "1A2B-3C4D" gives
        /// "/storage/1A2B-3C4D". Null entries are skipped, and null is returned when nothing
        /// matches.
        /// </summary>
        public static string getPathToNonPrimaryVolume(Context context, string tag)
        {
            File[] volumes = context.GetExternalCacheDirs();
            if (volumes != null)
            {
                foreach (File volume in volumes)
                {
                    if (volume != null)
                    {
                        string path = volume.AbsolutePath;
                        if (path != null)
                        {
                            int index = path.IndexOf(tag);
                            if (index != -1)
                            {
                                return path.Substring(0, index) + tag;
                            }
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Authority checks for the three system document providers, compared case-insensitively.
        /// </summary>
        public static bool isExternalStorageDocument(Android.Net.Uri uri)
        {
            return "com.android.externalstorage.documents".Equals(uri.Authority, StringComparison.InvariantCultureIgnoreCase);
        }

        public static bool isDownloadsDocument(Android.Net.Uri uri)
        {
            return "com.android.providers.downloads.documents".Equals(uri.Authority, StringComparison.InvariantCultureIgnoreCase);
        }

        public static bool isMediaDocument(Android.Net.Uri uri)
        { 
            return "com.android.providers.media.documents".Equals(uri.Authority, StringComparison.InvariantCultureIgnoreCase);
        }

        /// <summary>
        /// Unix epoch in UTC; CurrentTimeMillis counts milliseconds since it, and GetFilePath uses
        /// that count as the default file name.
        /// </summary>
        static readonly DateTime Jan1st1970 = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        public static long CurrentTimeMillis()
        {
            return (long)(DateTime.UtcNow - Jan1st1970).TotalMilliseconds;
        }

        /// <summary>
        /// Local-time stamps used in save paths: a name suffix such as "143005" and a date folder
        /// in yy.MM.dd form.
        /// </summary>
        public static string TimeNow => DateTime.Now.ToString("HHmmss");
        public static string DateNow => DateTime.Now.ToString("yy.MM.dd");

        /// <summary>
        /// Length of the file at path; Java reports 0 for a missing file, and any exception also
        /// yields 0.
        /// </summary>
        public static long GetRealSizeFromPath(string path)
        {
            long len = 0;
            try
            {
                len = new Java.IO.File(path).Length();
            }
            catch
            {
            }
            return len;
        }

        /// <summary>
        /// Reads the _size column from the first row the provider returns. Any exception, such as
        /// one from a null or empty cursor, falls back to the length of the file at path.
        /// </summary>
        public static long GetRealSizeFromURI(Context context, Android.Net.Uri contentURI, string path)
        {
            var len = 0L;
            try
            {
                ICursor returnCursor = context.ContentResolver.Query(contentURI, null, null, null, null);
                returnCursor.MoveToFirst();
                len = returnCursor.GetLong(returnCursor.GetColumnIndex("_size"));
                returnCursor.Close();
            }
            catch
            {
                len = GetRealSizeFromPath(path);
            }
            return len;
        }

        /// <summary>
        /// Empty name and extension make GetFilePath use a millisecond timestamp and the category's
        /// default extension, so Images gives .../Image/&lt;date&gt;/&lt;millis&gt;.jpeg. The
        /// folders are created on the way.
        /// </summary>
        public static File GetFileUri(OpenFileType fileType)
        {
            return new File(GetFilePath(string.Empty, string.Empty, fileType));
        }

        /// <summary>
        /// Splits a full name and infers the category from its extension: "report.pdf" gives
        /// "report", ".pdf" and Txt, which GetFilePath places under Files while keeping .pdf. Null
        /// or empty input returns an empty string without touching storage.
        /// </summary>
        public static string GetFilePath(string fileNameFull)
        {
            if (string.IsNullOrEmpty(fileNameFull))
                return string.Empty;
            var fileName = System.IO.Path.GetFileNameWithoutExtension(fileNameFull);
            var ext = System.IO.Path.GetExtension(fileNameFull);
            var type = AndroidFileManager.GetTypeFile(ext);
            return GetFilePath(fileName, ext, type);
        }

        /// <summary>
        /// Log folder path under the app folder; unlike GetFilePath, this getter does not create
        /// the directory.
        /// </summary>
        public static string TrbonetDirLog
        {
            get
            {
                var f = new File(new File(Android.OS.Environment.ExternalStorageDirectory, APP_TAG), "Logs");
                return f.Path;
            }
        }

        /// <summary>
        /// Builds a path &lt;external
        /// root&gt;/APP_TAG/&lt;subDir&gt;/&lt;yy.MM.dd&gt;/&lt;name&gt;&lt;ext&gt; that does not
        /// exist yet. Each Mkdir creates one level only, so the app folder, the category folder and
        /// the date folder must be made in that order.
        /// </summary>
        public static string GetFilePath(string fileName, string ext, OpenFileType fileType)
        {
            var f = new File(Android.OS.Environment.ExternalStorageDirectory, APP_TAG);
            if (!f.Exists())
                f.Mkdir();
            string ext_file;
            string subDir;
            switch (fileType)
            {
                case OpenFileType.Audio:
                    subDir = "Audio";
                    ext_file = ".mp3";
                    break;
                case OpenFileType.Videos:
                    subDir = "Video";
                    ext_file = ".mp4";
                    break;
                case OpenFileType.Images:
                    subDir = "Image";
                    ext_file = ".jpeg";
                    break;
                case OpenFileType.Docs:
                    subDir = "Docs";
                    ext_file = ".txt";
                    break;
                case OpenFileType.Logs:
                    subDir = "Logs";
                    ext_file = ".zip";
                    break;
                default:
                    subDir = "Files";
                    ext_file = ".files";
                    break;
            }
            // An extension from the caller overrides the category default.
            if (!string.IsNullOrEmpty(ext))
                ext_file = ext;
            // Named files get a time suffix, so "report" becomes "report_143005"; unnamed ones use
            // the epoch milliseconds.
            if (string.IsNullOrEmpty(fileName))
                fileName = CurrentTimeMillis().ToString();
            else
                fileName = fileName + "_" + TimeNow;
            var newDir = new File(f, subDir);
            if (!newDir.Exists())
                newDir.Mkdir();
            var newDir2 = new File(newDir, DateNow);
            if (!newDir2.Exists())
                newDir2.Mkdir();

            string filePath = newDir2.Path + Java.IO.File.Separator + fileName + ext_file;
            int count = 0;
            // Collisions get a counter before the extension: report_143005.pdf, then
            // report_143005-1.pdf, report_143005-2.pdf, until a free name is found. The file
            // itself is not created here.
            while (System.IO.File.Exists(filePath))
            {
                count++;
                filePath = newDir2.Path + File.Separator + fileName + "-" + count.ToString() + ext_file;
            }

            return filePath;
        }
        
    }
}
