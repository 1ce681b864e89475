/*
 * Stores app settings in Android SharedPreferences and deletes, prunes or archives files under the
 * app directory. DataValues is a lazily created singleton. Every typed getter and setter finds its
 * preference set through GetPlayerPrefsKey, which caches one ISharedPreferences per set name and
 * maps an empty name to "MyApp". Setters open an editor, write, and Commit, and TryCatchMethod
 * swallows any failure. Most file helpers are static, and several do nothing unless NavigationUi
 * reports write permission; SaveLog drains the in-memory log list and writes it compressed on a
 * background task.
 */
using Android.Content;
using Android.OS;
using AndroidBase;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading.Tasks;
using static Android.OS.Environment;

namespace GartaRo
{
    public class DataValues : DataValuesBase
    {
        /// <summary>
        /// Created on the first read of Instance; building it also runs the constructor's event
        /// hookup.
        /// </summary>
        private static DataValues _instance;

        public static DataValues Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new DataValues();
                }
                return _instance;
            }
        }

        /// <summary>
        /// Cache of open preference sets keyed by set name, filled by GetPlayerPrefsKey and pruned
        /// by Remove so that a removed set is opened anew on next use.
        /// </summary>
        Dictionary<string, ISharedPreferences> PlayerPrefs;

        /// <summary> The SendingType that the BLE accessory's button sends (KeyCodeBLEActivity); -1 until chosen. </summary>
        public int BleService
        {
            // IntForKey returns -1 for an absent key, which is where the unchosen value of -1
            // comes from.
            get { return this.IntForKey("BleServiceKey"); }
            set { this.SetInt(value, "BleServiceKey"); }
        }

        public DataValues()
        {
            PlayerPrefs = new Dictionary<string, ISharedPreferences>();
            // Assignment with = replaces any handler set earlier on ProfileNameChanged rather than
            // adding to it.
            EventManager.ProfileNameChanged = NewProfileName;
        }

        /// <summary>
        /// Empties a preference set, drops it from the cache and, on API level 24 and above,
        /// deletes its backing file; an empty name means "MyApp".
        /// </summary>
        public void Remove(string mainKey = "")
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (string.IsNullOrEmpty(mainKey))
                    mainKey = "MyApp";

                // The inner wrapper lets a failed clear still reach the cache removal and file
                // deletion below.
                TryCatchMethod.ActionTryCatch(() =>
                {
                    var prefsEditor = GetPlayerPrefsKey(mainKey).Edit();
                    prefsEditor.Clear();
                    prefsEditor.Commit();
                });

                if (PlayerPrefs.ContainsKey(mainKey))
                    PlayerPrefs.Remove(mainKey);

                var context = Android.App.Application.Context;


                // Falls back to the service instance when no application context is available; if
                // both are null, the block below returns before deleting.
                if (context == null)
                    context = TRBOnetMobileService.Instance;
                   
                

                // DeleteSharedPreferences exists from API 24, hence the > 23 test; on older
                // versions the set is left as an empty file after Clear.
                if ((int)Build.VERSION.SdkInt > 23)
                {
                    if (context == null)
                        return;
                    context.DeleteSharedPreferences(mainKey);
                }
            });
        }


        /// <summary>
        /// Wipes the preference set first, then the whole app directory, which only goes if write
        /// permission is granted.
        /// </summary>
        public void RemoveAll(string mainKey = "")
        {
            Remove(mainKey);
            DeleteAll();
        }

        public static void DeleteAll()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (!NavigationUi.Instance.GetWritePermission())
                    return;

                TryCatchMethod.ActionTryCatch(() =>
                {
                    if (Directory.Exists(AndroidFileManager.AppDir.Path))
                    {
                        Directory.Delete(AndroidFileManager.AppDir.Path, true);
                    }
                });
            });
        }

        /// <summary>
        /// Deletes only when the path contains the app directory path as a substring, so paths
        /// elsewhere are ignored; null or empty paths return at once.
        /// </summary>
        public static void DeleteFile(string path)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (string.IsNullOrEmpty(path))
                    return;

                var sPath = AndroidFileManager.AppDir.ToString();

                if (path.Contains(sPath))
                {
                    if (File.Exists(path))
                    {
                        File.Delete(path);
                    }
                }
            });
        }

        /// <summary>
        /// Recursive delete with no permission check; a missing folder is a no-op and errors are
        /// swallowed.
        /// </summary>
        public static void DeleteDirectory(string sInDir)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (Directory.Exists(sInDir))
                {
                    Directory.Delete(sInDir, true);
                }
            });
        }

        /// <summary>
        /// Keeps the newest files up to sizeDeleteMb megabytes in total and deletes the file that
        /// crosses that total and every older one. Example with a 1 MB limit (1024 KB) and files of
        /// 600, 300, 200 and 100 KB from newest to oldest: totals reach 600, 900, then 1100 KB, so
        /// the 200 KB and 100 KB files are deleted.
        /// </summary>
        public static void DeleteFilesBySize(string sInDir, int sizeDeleteMb)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (!NavigationUi.Instance.GetWritePermission())
                    return;

                var size = sizeDeleteMb * 1024 * 1024;

                if (Directory.Exists(sInDir))
                {
                    long mb = 0;
                    string[] sFileDir = Directory.GetFiles(sInDir, "*.*", SearchOption.AllDirectories);

                    var sorted = new SortedList<double, string>();

                    var dtNow = AppData.DataTimeNow;

                    foreach (var f in sFileDir)
                    {
                        var file = new FileInfo(f);
                        var creationTime = file.LastWriteTimeUtc;
                        // The sort key is the age in milliseconds since last write, so smaller
                        // keys are newer files.
                        var timeHistory = (dtNow - creationTime).TotalMilliseconds;

                        // SortedList rejects duplicate keys, so equal ages are nudged by 1 ms
                        // until unique; two files both 5000 ms old get keys 5000 and 5001.
                        while (true)
                        {
                            if (!sorted.ContainsKey(timeHistory))
                                break;
                            else
                                timeHistory++;
                        }

                        sorted.Add(timeHistory, f);
                    }


                    // SortedList iterates in ascending key order, which here is newest first.
                    foreach (var sD in sorted)
                    {
                        // Once mb reaches size it stops growing, so every file after that point is
                        // deleted.
                        if (mb < size)
                        {
                            var file = new FileInfo(sD.Value);
                            mb += file.Length;
                        }

                        if (mb >= size)
                        {
                            // A file that cannot be deleted is skipped and the loop goes on.
                            try
                            {
                                File.Delete(sD.Value);
                            }
                            catch {
                            }
                        }
                    }
                }
            });
        }


        /// <summary>
        /// Prunes nested folders, then files, whose last write makes AppData.NeedRemoveMessage
        /// return true for historyDays. Folder delete errors are ignored per folder, but an error
        /// from File.Delete leaves the loop and is caught by the outer wrapper, ending the pass.
        /// </summary>
        public static void DeleteDirectory(string sInDir, int historyDays)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (!NavigationUi.Instance.GetWritePermission())
                    return;

                if (Directory.Exists(sInDir))
                {
                    // AllDirectories lists nested folders too, so a child may already be gone
                    // after its parent's recursive delete; that throw is caught below.
                    var sDir = Directory.GetDirectories(sInDir, "*.*", SearchOption.AllDirectories);

                    var now = DateTime.UtcNow;

                    foreach (var s in sDir)
                    {
                        var dir = new DirectoryInfo(s);
                        var creationTime = dir.LastWriteTimeUtc;
                        var timeHistory = (now - creationTime);

                        if (AppData.NeedRemoveMessage(timeHistory, historyDays))
                        {
                            try
                            {
                                Directory.Delete(s, true);
                            }
                            catch { 
                            }
                        }
                    }

                    // Files are listed only after the folder pass, so files inside deleted folders
                    // are not visited.
                    var sFileDir = Directory.GetFiles(sInDir, "*.*", SearchOption.AllDirectories);

                    foreach (var f in sFileDir)
                    {
                        var file = new FileInfo(f);
                        var creationTime = file.LastWriteTimeUtc;
                        var timeHistory = (now - creationTime);

                        if (AppData.NeedRemoveMessage(timeHistory, historyDays))
                        {
                            File.Delete(f);
                        }
                    }
                }
            });
        }

        /// <summary>
        /// Returns an empty string when the key is absent or the read throws.
        /// </summary>
        public override string StringForKey(string key, string mainKey = "")
        {
            var value = string.Empty;
            try
            {
                var prefs = GetPlayerPrefsKey(mainKey);
                value = prefs.GetString(key, "");
            }
            catch
            {
            }
            return value;
        }

        /// <summary>
        /// Unlike StringForKey, errors here are not caught and reach the caller.
        /// </summary>
        public override int IntForKey(string key, string mainKey = "")
        {
            var prefs = GetPlayerPrefsKey(mainKey);

            var value = prefs.GetInt(key, -1);

            return value;
        }

        public override double DoubleForKey(string key, string mainKey = "")
        {
            var prefs = GetPlayerPrefsKey(mainKey);

            // SetDouble stores the double's bits as a long, so keys read here must be written by SetDouble.
            var value = BitConverter.Int64BitsToDouble(prefs.GetLong(key, 0));

            return value;
        }

        /// <summary>
        /// Returns 0 for an absent key.
        /// </summary>
        public override float FloatForKey(string key, string mainKey = "")
        {
            var prefs = GetPlayerPrefsKey(mainKey);

            var value = prefs.GetFloat(key, 0);

            return value;
        }

        /// <summary>
        /// For each nested folder of sInDir created less than 5 days ago, writes one archive named
        /// after the folder and AndroidFileManager.TimeNow into the sOutFile folder and returns
        /// those paths. Older folders go to a non-recursive Directory.Delete, which removes only
        /// empty ones; a non-empty one throws and the wrapper ignores it.
        /// </summary>
        public static List<string> CompressDirectory(string sInDir, string sOutFile)
        {
            List<string> sFileDirName = new List<string>();

            if (Directory.Exists(sInDir))
            {
                var sDirs = Directory.GetDirectories(sInDir, "*.*", SearchOption.AllDirectories);
                var now = DateTime.UtcNow;

                foreach (var sDir in sDirs)
                {
                    TryCatchMethod.ActionTryCatch(() =>
                    {
                        var dirI = new DirectoryInfo(sDir);
                        var creationTime = dirI.CreationTimeUtc;
                        var timeHistory = (now - creationTime).TotalDays;

                        if (timeHistory < 5)
                        {
                            var sFiles = Directory.GetFiles(sDir, "*.*", SearchOption.AllDirectories);

                            // The path is added before writing, so it is in the returned list even
                            // if writing fails later.
                            var file = Path.Combine(sOutFile, dirI.Name + "_" + AndroidFileManager.TimeNow + ".zip");
                            sFileDirName.Add(file);

                            // Length of the prefix to strip, separator included: for "/a/logs" (7
                            // chars) it is 8, so "/a/logs/sub/y.txt" becomes "sub/y.txt".
                            int files = sDir[sDir.Length - 1] == Path.DirectorySeparatorChar ? sDir.Length : sDir.Length + 1;

                            // All files of the folder go through one GZip stream into one file,
                            // each passed to ZipUtil.CompressFile with its relative name.
                            using (FileStream outFile = new FileStream(file, FileMode.Create, FileAccess.Write, FileShare.None))
                            using (var gzipStream = new System.IO.Compression.GZipStream(outFile, System.IO.Compression.CompressionMode.Compress))
                            {
                                foreach (var s in sFiles)
                                {
                                    bool isZip = false;
                                    var f = s.Substring(files);
                                    // The extension test is case-sensitive, so ".ZIP" is not
                                    // flagged.
                                    if (Path.GetExtension(f).Equals(".zip"))
                                    {
                                        isZip = true;
                                    }

                                    var values = File.ReadAllBytes(Path.Combine(sDir, f));
                                    
                                    ZipUtil.CompressFile(values, f, gzipStream, isZip);
                                }
                            }
                        }
                        else
                        {
                            Directory.Delete(sDir);
                        }

                    });
                }
            }
            return sFileDirName;
        }


        /// <summary>
        /// Snapshots and clears AppData.LogsInfo, so entries added later go to the next call. Each
        /// entry becomes "Date Message" plus a blank line; the text is UTF-8 encoded, compressed
        /// with ZipUtil and written to a log path in Documents. The task is not awaited, so SaveLog
        /// returns before the file exists.
        /// </summary>
        public void SaveLog()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                TryCatchMethod.ActionTryCatch(() =>
                {
                    if (!NavigationUi.Instance.GetWritePermission())
                    {
                    }
                });

                List<LogsType> logs = new List<LogsType>();

                if (AppData.LogsInfo.Count == 0)
                    return;

                // Copying before Clear gives the background task its own list, unaffected by later
                // changes to LogsInfo.
                logs.AddRange(AppData.LogsInfo.ToArray());
                AppData.LogsInfo.Clear();

               
            
                Task taskMethod = Task.Factory.StartNew(() =>
                {
                    TryCatchMethod.ActionTryCatch(() =>
                    {
                        string info = string.Empty;
                        foreach (var d in logs)
                        {
                            info += d.Date + " " + d.Message + "\n\n";
                        }
                        
                        var path = AndroidFileManager.GetFilePath("log", ".zip", OpenFileType.Documents, true, true);
                        byte[] inputBytes = Encoding.UTF8.GetBytes(info);

                        byte[] compressed = ZipUtil.Compress(inputBytes);

                        using (FileStream outFile = File.Create(path))
                        {
                            outFile.Write(compressed, 0, compressed.Length);
                        }
                    });
                });
            });
        }

        /// <summary>
        /// Commit writes synchronously, so the value is on disk when the call returns.
        /// </summary>
        public override void SetInt(int values, string key, string mainKey = "")
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                ISharedPreferencesEditor editor = GetPlayerPrefsKey(mainKey).Edit();
                editor.PutInt(key, values);
                editor.Commit();
            });
        }

        public override void SetFloat(float values, string key, string mainKey = "")
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                ISharedPreferencesEditor editor = GetPlayerPrefsKey(mainKey).Edit();
                editor.PutFloat(key, values);
                editor.Commit();
            });
        }

        /// <summary>
        /// Keys and values pair by index and the loop runs over values.Count, so key needs at least
        /// that many entries; all pairs land in one commit.
        /// </summary>
        public override void SetString(List<string> values, List<string> key, string mainKey = "")
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                ISharedPreferencesEditor editor = GetPlayerPrefsKey(mainKey).Edit();
                for (int i = 0; i < values.Count; i++)
                {
                    editor.PutString(key[i], values[i]);
                }
                editor.Commit();
            });
        }

        public override void SetString(string values, string key, string mainKey = "")
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                ISharedPreferencesEditor editor = GetPlayerPrefsKey(mainKey).Edit();
                editor.PutString(key, values);
                editor.Commit();
            });
        }

        /// <summary>
        /// All keys are removed in one commit.
        /// </summary>
        public override void RemoveKey(List<string> uuids, string mainKey = "")
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                ISharedPreferencesEditor editor = GetPlayerPrefsKey(mainKey).Edit();
                foreach (string uuid in uuids)
                {
                    editor.Remove(uuid);
                }
                editor.Commit();
            });
        }

        public override void RemoveKey(string uuid, string mainKey = "")
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                ISharedPreferencesEditor editor = GetPlayerPrefsKey(mainKey).Edit();
                editor.Remove(uuid);
                editor.Commit();
            });
        }

        public override void SetDouble(double values, string key, string mainKey = "")
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                ISharedPreferencesEditor editor = GetPlayerPrefsKey(mainKey).Edit();
                // Stored as the double's bits in a long; see DoubleForKey.
                editor.PutLong(key, BitConverter.DoubleToInt64Bits(values));
                editor.Commit();
            });
        }

        /// <summary>
        /// Left empty because every setter already commits its own write.
        /// </summary>
        public override void Synchronize()
        {
        }

        /// <summary>
        /// Returns the cached set for the name, opening it in private mode and caching it on first
        /// use; an empty name maps to "MyApp".
        /// </summary>
        public ISharedPreferences GetPlayerPrefsKey(string key)
        {
            ISharedPreferences playerPrefs = null;
            Context context = Android.App.Application.Context;

            if (context == null)
                context = TRBOnetMobileService.Instance;
            
            if (string.IsNullOrEmpty(key))
            {
                key = "MyApp";
            }
            if (PlayerPrefs.ContainsKey(key))
            {
                playerPrefs = PlayerPrefs[key];
            }
            if (playerPrefs == null)
            {
                playerPrefs = context.GetSharedPreferences(key, FileCreationMode.Private);
                PlayerPrefs.Add(key, playerPrefs);
            }
            return playerPrefs;
        }
    }
}
