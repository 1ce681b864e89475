/*
 * Resolves Android files and content URIs to readable filesystem paths, builds URIs and view
 * intents for files, and picks the folders where the app stores its files. GetRealPathFromURI
 * tries document-provider, plain content and file URI routes in turn. If none yields a readable
 * path, it copies the content into the app's Files folder using GetFilePath and Copy. OpenFile
 * maps the file type returned by AppData.GetTypeFile to a MIME type and an intent action, then
 * gets a URI through GetUriByPath and GetUriForFile. The directory properties create missing
 * folders on demand and return null when creation fails, and DataDir and CashDir cache the
 * context's folder paths after the first read.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Android.Database;
using Android.Content;
using Android.Net;
using Android.Provider;
using Android.OS;
using Android.Text;
using Android.Widget;
using File = Java.IO.File;
using Uri = Android.Net.Uri;
using Environment = Android.OS.Environment;
using AndroidX.Core.Content;
namespace AndroidBase
{
    public class AndroidFileManager
	{
		#region utili File
		public static Uri GetUriForFile (Context context, File androidfile)
		{
			if ((int) Build.VERSION.SdkInt <= 19)
				return Uri.FromFile (new File (androidfile.Path));

			return AndroidX.Core.Content.FileProvider.GetUriForFile (BaseContextApp.AppContext, FileProviderString, androidfile);
		}
		#endregion

		#region URI функции
		public static Uri GetUriByPath (Context context, string path)
		{
			if (string.IsNullOrEmpty (path))
				return null;

			Uri uri = null;
			TryCatchMethod.ActionTryCatch (() => {
				File androidfile = new File (path);
				try {
					uri = GetUriForFile (BaseContextApp.AppContext, androidfile);
				} catch {
					try {
						uri = Uri.FromFile (androidfile);
					} catch {
						uri = null;
					}
				}
			});
			return uri;
		}

		public static void OpenFile (Context context, string path)
		{
			OpenFileType fileType = AppData.GetTypeFile (Path.GetExtension (path));

			Uri uri = GetUriByPath (BaseContextApp.AppContext, path);
			if (uri == null)
				return;

			// Defaults are a wildcard MIME type and ActionView. contentType stays null unless the
			// Office case fills it.
			String mimeType = "*/*";
			string[] contentType = null;
			String intentType = Intent.ActionView;

			switch (fileType) {
			case OpenFileType.AppAudio:
				mimeType = "audio/*";
				break;
			case OpenFileType.Records:
				mimeType = "audio/*";
				break;
			case OpenFileType.Audio:
				mimeType = "audio/*";
				break;
			case OpenFileType.Video:
				mimeType = "video/*";
				break;
			case OpenFileType.Image:
				mimeType = "image/*";
				break;
			case OpenFileType.Txt:
				mimeType = "text/*";
				break;
			case OpenFileType.Docs:
				mimeType = "text/*";
				break;
			case OpenFileType.Office:
				mimeType = "*/*";
				contentType = new string [] {
					"application/vnd.openxmlformats-officedocument.wordprocessingml.document",
					"application/msword",
					"application/vnd.openxmlformats-officedocument.spreadsheetml.sheet",
				};
				break;
			case OpenFileType.Doc:
				mimeType = "application/pdf";
				break;
			case OpenFileType.ZIP:
				mimeType = "application/zip";
				break;
			case OpenFileType.GZIP:
				mimeType = "application/gzip";
				break;
			case OpenFileType.Json:
				intentType = Intent.ActionOpenDocument;
				mimeType = "application/json";
				break;
			case OpenFileType.Script:
				intentType = Intent.ActionOpenDocument;
				mimeType = "application/javascript";
				break;
			case OpenFileType.XML:
				intentType = Intent.ActionOpenDocument;
				mimeType = "application/xml";
				break;
			default:
				mimeType = "*/*";
				break;
			}

			// создаем интент
			Intent intent = new Intent ();
			// костанта что собираемся просматривать
			intent.SetAction (intentType);
			intent.AddFlags (ActivityFlags.GrantReadUriPermission);
			intent.SetDataAndType (uri, mimeType);
			try {
				// StartActivity throws when no activity can handle this action and type, which
				// sends control to the chooser fallback.
				context.StartActivity (intent);
			} catch {
				// The fallback builds an intent for a specific file-manager action and passes the
				// MIME list as CONTENT_TYPE. Wrapping contentType in an array keeps the extra's
				// type the same whether or not the Office list was set.
				Intent intentShare = new Intent ("com.sec.android.app.myfiles.PICK_DATA");
				intentShare.SetAction (Intent.ActionView);
				if (contentType == null) {
					contentType = new string [] { mimeType };
				}
				intentShare.PutExtra ("CONTENT_TYPE", contentType);
				Intent chooserIntent;
				// If that file manager resolves, the chooser targets it and lists the original
				// view intent as an extra initial choice. Otherwise the chooser wraps only the
				// original intent. An exception from this second StartActivity is not caught here.
				if (BaseContextApp.AppContext.PackageManager.ResolveActivity (intentShare, 0) != null) {
					chooserIntent = Intent.CreateChooser (intentShare, "View File");
					chooserIntent.PutExtra (Intent.ExtraInitialIntents, new IParcelable [] { intent });
				} else {
					chooserIntent = Intent.CreateChooser (intent, "View File");
				}
				context.StartActivity (chooserIntent);
			}
		}

		/// <summary>
		/// Creates or truncates outputFilePath and copies the resolver's input stream into it in 1
		/// MiB chunks.
		/// </summary>
		public static void Copy (Context context, Uri uri, string outputFilePath)
		{
			int bufferSize = 1024 * 1024;
			using (FileStream outStream = System.IO.File.Create (outputFilePath)) {
				Stream regIn = context.ContentResolver.OpenInputStream (uri);
				// Presizes the output to the source length when the source is seekable. The loop
				// then writes every byte and stops when Read returns 0.
				if (regIn.CanSeek)
					outStream.SetLength (regIn.Length);
				int readed = -1;
				byte [] bufferIn = new byte [bufferSize];
				while ((readed = regIn.Read (bufferIn, 0, bufferSize)) > 0) {
					outStream.Write (bufferIn, 0, readed);
				}
			}
		}
		public static string GetRealPathFromURI (Context context, Uri uri)
		{
			// above19 gates the DocumentsContract checks, since document URIs are only examined on
			// API level 19 and up.
			bool above19 = (int) Build.VERSION.SdkInt >= 19;
			string realPath = "";

			try {
				if (above19 && DocumentsContract.IsDocumentUri (context, uri)) {
					if (isExternalStorageDocument (uri)) {
						String docId = DocumentsContract.GetDocumentId (uri);
						// An external-storage document id has the form volume:relative path. For
						// example, "primary:Download/a.txt" gives split[1] "Download/a.txt", which
						// resolves to ExternalStorageDirectory plus "/Download/a.txt".
						String[] split = docId.Split (':');
						String type = split [0];

						if ("primary".Equals (type, StringComparison.OrdinalIgnoreCase)) {
							realPath = Environment.ExternalStorageDirectory?.ToString () + "/" + split [1];
						} else {
							// The search starts at index 1 so the volume label before the first
							// colon is kept. For "4BF8-3107:Docs/b.pdf", id becomes "4BF8-3107"
							// and realPath becomes "Docs/b.pdf". If the id has no colon, Substring
							// throws and the outer catch leaves realPath empty.
							int delim = docId.IndexOf (':', 1);
							String id = docId.Substring (0, delim); // might be of the form: '4BF8-3107:'
							realPath = docId.Substring (delim + 1);
							String sdCardPath = getPathToNonPrimaryVolume (context, id);

							// If the volume root is found but the joined file is unreadable,
							// control falls through with realPath holding only the relative part.
							// That part then fails the existence check below and is used only for
							// its name in the copy step.
							if (sdCardPath != null) {
								// Add path to the external SD card
								// Not sure if all SD cards will unmount to this path, perhaps it could be something like /mnt/ext_sdcard
								// but this gives us an idea where to look at
								string extSDPath = sdCardPath + "/" + realPath;

								File externalSDRoot = new File (extSDPath);
								if (externalSDRoot.Exists () && externalSDRoot.CanRead ()) {
									return extSDPath;
								}
							} else {
								// Если путь не получен, то обрабатываем типовые случаи
								string storgaePat = Environment.DirectoryDocuments + "/" + split [1];
								string extStoragePath = Environment.ExternalStorageDirectory?.ToString () + "/" + storgaePat;
								File extStorageRoot = new File (extStoragePath);
								if (extStorageRoot.Exists () && extStorageRoot.CanRead ()) {
									return extStoragePath;
								}
								extStoragePath = Environment.ExternalStorageDirectory?.ToString () + "/" + split [1];
								extStorageRoot = new File (extStoragePath);
								if (extStorageRoot.Exists () && extStorageRoot.CanRead ()) {
									return extStoragePath;
								}
								// Путь еще не определен, тогда пытаемся получить просто перебором
								List<string> variants = new List<string> ();
								variants.Add ("external_SD");
								variants.Add ("ext_sd");
								variants.Add ("external");
								variants.Add ("extSdCard");
								foreach (string var in variants) {
									extStoragePath = "/storage/" + var + "/" + storgaePat;
									extStorageRoot = new File (extStoragePath);
									if (extStorageRoot.Exists () && extStorageRoot.CanRead ()) {
										return extStoragePath;
									}
								}
								foreach (string var in variants) {
									extStoragePath = "/storage/" + var + "/" + split [1];
									extStorageRoot = new File (extStoragePath);
									if (extStorageRoot.Exists () && extStorageRoot.CanRead ()) {
										return extStoragePath;
									}
								}
							}
						}
					} else if (isDownloadsDocument (uri)) {
						try {
							// Any failure here leaves realPath empty, which sends the method to
							// the copy fallback.
							realPath = getDownloadFilePath (context, uri);
						} catch (System.Exception) {
						}
					} else if (isMediaDocument (uri)) {
						// A media document id such as "image:42" names the MediaStore table and
						// the row _id. The row's _data column is then looked up. For a type other
						// than image, video or audio, contentUri stays null and getDataColumn
						// returns null after catching the failure.
						string[] split = DocumentsContract.GetDocumentId (uri).Split (':');
						string type = split [0];
						Uri contentUri = null;

						try {
							type = type.ToLowerInvariant ();
							switch (type) {
							case "image":
								contentUri = MediaStore.Images.Media.ExternalContentUri;
								break;
							case "video":
								contentUri = MediaStore.Video.Media.ExternalContentUri;
								break;
							case "audio":
								contentUri = MediaStore.Audio.Media.ExternalContentUri;
								break;
							}
						} catch (System.Exception) {
						}
						string selection = "_id=?";
						string[] selectionArgs = new string [] { split [1] };

						realPath = getDataColumn (context, contentUri, selection, selectionArgs);
					}
				} else if ("content".Equals (uri.Scheme, StringComparison.OrdinalIgnoreCase)) {
					// Other content URIs ask the provider directly for the _data column. file URIs
					// use their path as it is.
					realPath = getDataColumn (context, uri, null, null);
				} else if ("file".Equals (uri.Scheme, StringComparison.OrdinalIgnoreCase)) {
					realPath = uri.Path;
				}
			} catch (System.Exception) {
			}
			// A candidate is accepted only if it exists and is readable. An empty or null realPath
			// either fails this check or throws into the empty catch.
			try {
				File file = new File (realPath);
				if (file.Exists () && file.CanRead ()) {
					return realPath;
				}
			} catch {
			}

			// В некоторых версиях андроид путь достать не получается, поэтому копируем во внутренний каталог
			// получаем имя
			try {
				// This step handles providers that expose no real path. The name comes from
				// realPath, or from the provider's display name, and the content is copied to
				// AppDir/Files with no time suffix and no numbering. For example, "report.pdf"
				// becomes DataDir/Files/report.pdf, overwriting any earlier copy with that name.
				if (string.IsNullOrEmpty (realPath)) {
					realPath = getFileName (context, uri);
				}
				if (!string.IsNullOrEmpty (realPath)) {

					string fileName = Path.GetFileNameWithoutExtension (realPath);
					string fileExt = Path.GetExtension (realPath);
					string filePath = GetFilePath (fileName, fileExt, OpenFileType.Files, false, false);
					Copy(context, uri, filePath);
					if (new File (filePath).Exists ())
						return filePath;
				}
			} catch {
			}

			// Если всё равно не получилось то пытаемся читать просто по URI
			try {
				// As a last resort, the URI's path component itself is checked as a file path.
				realPath = uri.Path;
				File file = new File (realPath);
				if (file.Exists () && file.CanRead ()) {
					return realPath;
				}
			} catch {
			}

			try {
				realPath = uri.Path;
				File file = new File (realPath);
				if (file.Exists () && file.CanRead ()) {
					return realPath;
				}
			} catch {
			}

			// Null means no route produced a readable path or a successful copy.
			return null;
		}

		/// <summary>
		/// For the content scheme, the name is the first row's _display_name. Otherwise, or when
		/// that yields nothing, it is the last segment of uri.Path, so "/x/y/photo.jpg" gives
		/// "photo.jpg". The scheme test here is case-sensitive, unlike the checks in
		/// GetRealPathFromURI.
		/// </summary>
		public static string getFileName (Context context, Uri uri)
		{
			string result = null;
			if (uri.Scheme.Equals ("content")) {
				ICursor cursor = context.ContentResolver.Query (uri, null, null, null, null);
				try {
					if (cursor != null && cursor.MoveToFirst ()) {
						result = cursor.GetString (cursor.GetColumnIndex ("_display_name"));
					}
				} finally {
					cursor.Close ();
				}
			}
			if (result == null) {
				result = uri.Path;
				int cut = result.LastIndexOf ('/');
				if (cut != -1) {
					result = result.Substring (cut + 1);
				}
			}
			return result;
		}

		public static string getDownloadFilePath (Context context, Uri uri)
		{
			ICursor cursor = null;
			String[] projection = {
				MediaStore.MediaColumns.DisplayName
			};
			try {
				cursor = context.ContentResolver.Query (uri, projection, null, null, null);
				if (cursor != null && cursor.MoveToFirst ()) {
					String fileName = cursor.GetString (0);
					String path = Environment.ExternalStorageDirectory + "/Download/" + fileName;
					if (!TextUtils.IsEmpty (path)) {
						return path;
					}
				}
			} finally {
				cursor.Close ();
			}
			String id = DocumentsContract.GetDocumentId (uri);
			if (id.StartsWith ("raw:")) {
				return id.Replace ("raw:", "");
			}
			Uri contentUri = ContentUris.WithAppendedId (
				Uri.Parse ("content://downloads"), long.Parse (id));
			return getDataColumn (context, contentUri, null, null);
		}

		/// <summary>
		/// Only the _data column is requested, with an optional selection. The method returns the
		/// first row's value, or null when there is no row or anything throws. A cursor that was
		/// opened is closed in every case.
		/// </summary>
		public static string getDataColumn (Context context, Uri uri, string selection,
		                                    string[] selectionArgs)
		{
			ICursor cursor = null;
			string column = "_data";
			string[] projection = {
				column
			};
			try {
				cursor = context.ContentResolver.Query (uri, projection, selection, selectionArgs, null);
				if (cursor != null && cursor.MoveToFirst ()) {
					int column_index = cursor.GetColumnIndexOrThrow (column);
					return cursor.GetString (column_index);
				}
			} catch {
			} finally {
				if (cursor != null)
					cursor.Close ();
			}
			return null;
		}

		/// <summary>
		/// Scans the per-volume external cache folders for the tag and cuts each path just after
		/// it. For example, "/storage/4BF8-3107/Android/data/x/cache" with tag "4BF8-3107" gives
		/// "/storage/4BF8-3107". The first matching volume wins.
		/// </summary>
		public static string getPathToNonPrimaryVolume (Context context, string tag)
		{
			File [] volumes = context.GetExternalCacheDirs ();
			if (volumes == null)
				return null;
			foreach (File volume in volumes) {
				if (volume != null) {
					string path = volume.AbsolutePath;
					if (path != null) {
						int index = path.IndexOf (tag);
						if (index != -1)
							return path.Substring (0, index) + tag;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// These three authority tests compare case-insensitively and decide which branch
		/// GetRealPathFromURI takes for a document URI.
		/// </summary>
		public static bool isExternalStorageDocument (Uri uri)
		{
			return "com.android.externalstorage.documents".Equals (uri.Authority, StringComparison.OrdinalIgnoreCase);
		}

		public static bool isDownloadsDocument (Uri uri)
		{
			return "com.android.providers.downloads.documents".Equals (uri.Authority, StringComparison.OrdinalIgnoreCase);
		}

		public static bool isMediaDocument (Uri uri)
		{
			return "com.android.providers.media.documents".Equals (uri.Authority, StringComparison.OrdinalIgnoreCase);
		}
		#endregion

		#region размерность файлов
		private static readonly DateTime Jan1st1970 = new DateTime (1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

		public static long CurrentTimeMillis ()
		{
			// Gives milliseconds since the Unix epoch in UTC. GetFilePath uses this number as the
			// file name when none is given.
			return (long) (DateTime.UtcNow - Jan1st1970).TotalMilliseconds;
		}

		public static string TimeNow
		{
			get {
				// Local time as six digits, so 14:05:09 becomes "140509". GetFilePath appends it
				// when addTime is set.
				return DateTime.Now.ToString("HHmmss");
			}
		}
		public static string DateNow {
			get {
				// Gives a two-digit year, month and day joined by dots. It names the date
				// subfolder used for log files.
				return DateTime.Now.ToString ("yy.MM.dd");
			}
		}

		/// <summary>
		/// Tries .NET FileInfo first and falls back to java.io.File when that throws or reports
		/// zero. The result is 0 when both fail.
		/// </summary>
		public static long GetRealSizeFromPath (string path)
		{
			long fileSize = 0;
			try {
				fileSize = new FileInfo (path).Length;
			} catch {
			}
			if (fileSize <= 0) {
				try {
					fileSize = new File (path).Length ();
				} catch {
				}
			}
			return fileSize;
		}

		/// <summary>
		/// Reads the provider's _size column from the first row. Any exception, such as a null
		/// cursor, no row or a missing column, falls back to the size of the path argument.
		/// </summary>
		public static long GetRealSizeFromURI (Context context, Uri contentURI, string path)
		{
			long fileSize = 0;
			try {
				ICursor cursor = context.ContentResolver.Query (contentURI, null, null, null, null);
				cursor.MoveToFirst ();
				fileSize = cursor.GetLong (cursor.GetColumnIndex ("_size"));
				cursor.Close ();
			} catch {
				fileSize = GetRealSizeFromPath (path);
			}
			return fileSize;
		}

		public static File GetFileUri (OpenFileType fileType)
		{
			// An empty name makes GetFilePath use the current milliseconds, so addTime has no
			// effect here. The extension is the type's default.
			return new File (GetFilePath (string.Empty, string.Empty, fileType, true, false));
		}

		/// <summary>
		/// Splits the full name into name and extension and derives the type from the extension. An
		/// empty input returns an empty string without touching any folder.
		/// </summary>
		public static string GetFilePath (string fileNameFull, bool addData, bool addNew)
		{
			string newPath = string.Empty;
			if (string.IsNullOrEmpty (fileNameFull))
				return newPath;

			string fileName = Path.GetFileNameWithoutExtension (fileNameFull);
			string fileExt = Path.GetExtension (fileNameFull);
			OpenFileType fileType = AppData.GetTypeFile (fileExt);
			return GetFilePath (fileName, fileExt, fileType, addData, addNew);
		}
		#endregion

		#region Dir Path
		/// <summary>
		/// Android path directory save
		/// </summary>
		/// <value>The ralrenex dir record.</value>
		public static string APP_TAG = "RalreNexMobile";
		/// <summary>
		/// This must equal the authority the FileProvider is registered under, or GetUriForFile
		/// throws.
		/// </summary>
		public static string FileProviderString = "com.ralrenex.android.fileProvider";

		public static string RalrenexDirRecord {
			get {
				return AppDir.Path;
			}
		}

		public static File RalrenexDirRecordsSave {
			get {
				// Uses the public Movies folder and creates it if missing. It returns null if
				// creation fails.
				File dir = new File (Environment.GetExternalStoragePublicDirectory (Environment.DirectoryMovies).Path);
				if (!dir.Exists ()) if (!dir.Mkdir ()) return null;
				return dir;
			}
		}

		public static File RalrenexDirLogSave {
			get {
				// Builds MainDir/APP_TAG/Logs, creating one level at a time. It returns null as
				// soon as any level cannot be made.
				File dir = new File (MainDir, APP_TAG);
				if (!dir.Exists ()) if (!dir.Mkdir ()) return null;
				dir = new File (dir, "Logs");
				if (!dir.Exists ()) if (!dir.Mkdir ()) return null;
				return dir;
			}
		}

		public static File RalrenexDirLogSend {
			get {
				File dir = new File (AppCashDir, "Logs");
				if (!dir.Exists ()) if (!dir.Mkdir ()) return null;
				return dir;
			}
		}

		public static string RalrenexDirLog {
			get {
				try {
					// When RalrenexDirLogSend is null, reading Path throws, and the catch turns
					// that into an empty string.
					return RalrenexDirLogSend.Path;
				} catch {
					return string.Empty;
				}
			}
		}

		public static string RalrenexDirLogOld {
			get {
				// Each pair of getters returns a path under the internal AppDir and an older one
				// under MainDirOld. These getters do not create the named subfolder.
				return new File (MainDirOld, "Logs").Path;
			}
		}

		public static string RalrenexDirAudio {
			get {
				return new File (AppDir, "Audio").Path;
			}
		}

		public static string RalrenexDirAudioOld {
			get {
				return new File (MainDirOld, "Audio").Path;
			}
		}

		public static string RalrenexDirFiles {
			get {
				return new File (AppDir, "Files").Path;
			}
		}

		public static string RalrenexDirFilesOld {
			get {
				return new File (MainDirOld, "Files").Path;
			}
		}

		public static string RalrenexDirDocs {
			get {
				return new File (AppDir, "Docs").Path;
			}
		}

		public static string RalrenexDirDocsOld {
			get {
				return new File (MainDirOld, "Docs").Path;
			}
		}

		public static string RalrenexDirImage {
			get {
				return new File (AppDir, "Image").Path;
			}
		}

		public static string RalrenexDirImageOld {
			get {
				return new File (MainDirOld, "Image").Path;
			}
		}

		public static string RalrenexDirVideo {
			get {
				return new File (AppDir, "Video").Path;
			}
		}

		public static string RalrenexDirVideoOld {
			get {
				return new File (MainDirOld, "Video").Path;
			}
		}

		#region old path

		public static File MainDirOld {
			get {
				File dir = null;
				// Points at APP_TAG directly under the external storage root. MainDir uses it on
				// API levels below 30.
				dir = new File (Environment.ExternalStorageDirectory, APP_TAG);
				if (!dir.Exists ()) if (!dir.Mkdir ()) return null;
				return dir;
			}
		}
		#endregion

		/// <summary>
		/// These cache the context's files and cache folder paths on first read.
		/// BaseContextApp.AppContext must therefore be set before any path getter runs.
		/// </summary>
		static string _dataDir;
		static string _cashDir;
		public static string DataDir {
			get {
				if (string.IsNullOrEmpty (_dataDir))
					_dataDir = BaseContextApp.AppContext.FilesDir.ToString ();
				return _dataDir;
			}
		}

		public static string CashDir {
			get {
				if (string.IsNullOrEmpty (_cashDir))
					_cashDir = BaseContextApp.AppContext.CacheDir.ToString ();
				return _cashDir;
			}
		}

		public static File AppCashDir {
			get {
				File dir = null;
				dir = new File (CashDir);
				// Mkdir creates only the last folder level. A null result means the folder was
				// missing and could not be made.
				if (!dir.Exists ()) if (!dir.Mkdir ()) return null;
				return dir;
			}
		}

		public static File AppDir {
			get {
				File dir = null;
				dir = new File (DataDir);
				if (!dir.Exists ()) if (!dir.Mkdir ()) return null;
				return dir;
			}
		}

		public static File MainDir {
			get {
				File dir = null;
				// On API level 30 and up, the public Downloads folder is used instead of the
				// folder at the external storage root.
				if ((int) Build.VERSION.SdkInt >= 30) {
					dir = MainPath;
					if (!dir.Exists ()) if (!dir.Mkdir ()) return null;
				} else {
					dir = MainDirOld;
				}
				return dir;
			}
		}

		public static File MainPath {
			get {
				File dir = new File (Environment.GetExternalStoragePublicDirectory (Environment.DirectoryDownloads).Path);
				if (!dir.Exists ()) if (!dir.Mkdir ()) return null;
				return dir;
			}
		}

		#endregion

		#region Utlii File
		/// <summary>
		/// The type picks the folder and a default extension, and a non-empty ext overrides that
		/// extension. For example, ("notes", "", Docs, true, true) at 10:15:30, with
		/// notes_101530.txt already present, gives AppDir/Docs/notes_101530-1.txt.
		/// </summary>
		public static string GetFilePath (string fileName, string ext, OpenFileType fileType, bool addTime, bool addNew)
		{
			bool addSubDir = false;
			string fileExt = "";
			string dirName = "";
			File mainDir = AppDir;
			switch (fileType) {
			case OpenFileType.AppAssert:
				// With an empty dirName, the file goes straight into MainDir with the .files
				// extension.
				fileExt = ".files";
				mainDir = MainDir;
				break;
			case OpenFileType.Preview:
				dirName = "Preview";
				fileExt = ".jpeg";
				mainDir = AppDir;
				break;
			case OpenFileType.PreviewBig:
				dirName = "PreviewBig";
				fileExt = ".jpeg";
				mainDir = AppDir;
				break;
			case OpenFileType.Audio:
				dirName = "Audio";
				fileExt = ".mp3";
				break;
			case OpenFileType.Video:
				dirName = "Video";
				fileExt = ".mp4";
				break;
			case OpenFileType.Image:
				dirName = "Image";
				fileExt = ".jpeg";
				mainDir = AppDir;
				break;
			case OpenFileType.Docs:
				dirName = "Docs";
				fileExt = ".txt";
				break;
			case OpenFileType.Logs:
				dirName = "Logs";
				fileExt = ".zip";
				mainDir = AppCashDir;
				// Logs go to the cache folder inside a subfolder named by DateNow.
				addSubDir = true;
				break;
			case OpenFileType.Record:
				dirName = "Records";
				fileExt = ".aac";
				mainDir = AppDir;
				break;
			case OpenFileType.Records:
			case OpenFileType.AppAudio:
				dirName = "Audio";
				fileExt = ".aac";
				mainDir = AppDir;
				break;
			default:
				dirName = "Files";
				fileExt = ".files";
				break;
			}
			if (!string.IsNullOrEmpty (ext))
				fileExt = ext;
			if (string.IsNullOrEmpty (fileName)) {
				fileName = CurrentTimeMillis ().ToString ();
			} else {
				if (addTime)
					fileName = fileName + "_" + TimeNow;
			}

			// Mkdir creates one level only and its result is ignored. This relies on the
			// base-folder properties having made the parent.
			File saveDir = string.IsNullOrEmpty (dirName) ? mainDir : new File (mainDir, dirName);
			if (!saveDir.Exists ())
				saveDir.Mkdir ();

            string path = saveDir.Path + File.Separator + fileName + fileExt;
			string targetDirPath = saveDir.Path;
			if (addSubDir) {
                File subdir = new File (saveDir, DateNow);
				if (!subdir.Exists ())
					subdir.Mkdir ();
                path = subdir.Path + File.Separator + fileName + fileExt;
				targetDirPath = subdir.Path;
            }

			// With addNew, -1, -2 and so on are appended before the extension until
			// System.IO.File.Exists reports no file at that path. The numbering stays in the date
			// subfolder when one is used.
			if (addNew) {
				int count = 0;
				while (System.IO.File.Exists (path)) {
					count++;
                    path = targetDirPath + File.Separator + fileName + "-" + count.ToString () + fileExt;
				}
			}
			return path;
		}
		#endregion
	}
}
