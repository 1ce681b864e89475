/*
 * Stores app settings in Android SharedPreferences and manages files under the app directory.
 * Every read and write goes through GetPlayerPrefsKey, which maps a store name to a cached
 * ISharedPreferences, with an empty name meaning "MyApp". Each setter opens an editor, puts the
 * value and commits it, so Synchronize has nothing left to do. The typed properties wrap fixed
 * keys in the default store and turn a missing int (-1) into a default. The static helpers delete
 * the app directory, prune folders by age or size, archive recent folders and write collected logs
 * to a compressed file.
 */
using System;
using System.Collections.Generic;
using System.IO.Compression;

namespace GartaRo
{
    public class DataValues : DataValuesBase
    {
        /// <summary>
        /// Created on first read of Instance and reused after that. The constructor is public, so
        /// other instances can still be made, each with its own store cache.
        /// </summary>
        static DataValues _instance;
        /// <summary>
        /// Cache of open stores keyed by store name. GetPlayerPrefsKey fills it, and Remove drops
        /// an entry so the next access asks the context again.
        /// </summary>
        Dictionary<string, Android.Content.ISharedPreferences> PlayerPrefs;

        public static DataValues Instance
        {
            get
            {
                if (_instance == null) _instance = new DataValues();
                return _instance;
            }
        }

        public DataValues() : base()
        {
            PlayerPrefs = new Dictionary<string, Android.Content.ISharedPreferences>();
            // Points EventManager.ProfileNameChanged at this instance's NewProfileName.
            // Constructing another DataValues reassigns it.
            EventManager.ProfileNameChanged = NewProfileName;
        }

        /// <summary>
        /// Index into ButtonControllBase.Timers of the chosen safety-check period; 0 until one is saved.
        /// </summary>
        public int IndexTimer
        {
            get { int val = IntForKey("IndexTimerKey"); return val < 0 ? 0 : val; }
            set { SetInt(value, "IndexTimerKey"); Synchronize(); }
        }

        /// <summary>
        /// The SendingType (as int) that the BLE button sends; Empty (the first registered service)
        /// until one is saved.
        /// </summary>
        public int BleService
        {
            get { int val = IntForKey("BleServiceKey"); return val < 0 ? (int)SendingType.Empty : val; }
            set { SetInt(value, "BleServiceKey"); Synchronize(); }
        }

        /// <summary>
        /// The four string settings below live in the default "MyApp" store. They read back as an
        /// empty string when never set or when the read throws.
        /// </summary>
        public string ServerName
        {
            get { return StringForKey("ServerNameKey"); }
            set { SetString(value, "ServerNameKey"); Synchronize(); }
        }

        public string IpAdressValue
        {
            get { return StringForKey("IpAdressValueKey"); }
            set { SetString(value, "IpAdressValueKey"); Synchronize(); }
        }

        public string SipValue
        {
            get { return StringForKey("SipValueKey"); }
            set { SetString(value, "SipValueKey"); Synchronize(); }
        }

        public string PasswordValue
        {
            get { return StringForKey("PasswordValueKey"); }
            set { SetString(value, "PasswordValueKey"); Synchronize(); }
        }

        /// <summary>
        /// Empties one store and forgets it. The editor clear drops every key, and removing the
        /// cache entry makes the next GetPlayerPrefsKey open the store again. On Android N (API 24)
        /// and later the backing file is also deleted, because DeleteSharedPreferences exists only
        /// from that level.
        /// </summary>
        public void Remove(string mainKey = "")
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (string.IsNullOrEmpty(mainKey)) mainKey = "MyApp";

                TryCatchMethod.ActionTryCatch(() =>
                {
                    var editor = GetPlayerPrefsKey(mainKey).Edit();
                    editor.Clear();
                    editor.Commit();
                });

                if (PlayerPrefs.ContainsKey(mainKey)) PlayerPrefs.Remove(mainKey);

                var context = Android.App.Application.Context ?? TRBOSOSService.Instance;
                if (Android.OS.Build.VERSION.SdkInt > Android.OS.BuildVersionCodes.M && context != null)
                {
                    context.DeleteSharedPreferences(mainKey);
                }

            });
        }

        /// <summary>
        /// Clears the given store (default "MyApp") and then the whole app directory. The directory
        /// step does nothing without write permission.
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
                // Without write permission nothing is deleted. Otherwise the app directory is
                // removed recursively with everything in it.
                if (!NavigationUi.Instance.GetWritePermission()) return;

                TryCatchMethod.ActionTryCatch(() =>
                {
                    if (System.IO.Directory.Exists(AndroidBase.AndroidFileManager.AppDir.Path))
                    {
                        System.IO.Directory.Delete(AndroidBase.AndroidFileManager.AppDir.Path, true);
                    }
                });
            });
        }

        public static void DeleteFile(string path)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                // An empty or null path deletes nothing. Other paths are deleted only when their
                // text contains the app directory path, a plain substring match on the path text.
                if (string.IsNullOrEmpty(path)) return;
                var appPath = AndroidBase.AndroidFileManager.AppDir.ToString();
                if (path.Contains(appPath) && System.IO.File.Exists(path))
                {
                    System.IO.File.Delete(path);
                }
            });
        }

        /// <summary>
        /// Removes sInDir and everything below it if it exists. Unlike the other delete helpers, it
        /// does not check write permission.
        /// </summary>
        public static void DeleteDirectory(string sInDir)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (System.IO.Directory.Exists(sInDir))
                {
                    System.IO.Directory.Delete(sInDir, true);
                }
            });
        }

        /// <summary>
        /// Keeps the newest files under sInDir, at all depths, whose sizes add up to less than
        /// sizeDeleteMb megabytes, and deletes the rest.
        /// </summary>
        public static void DeleteFilesBySize(string sInDir, int sizeDeleteMb)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (!NavigationUi.Instance.GetWritePermission()) return;

                // Limit in bytes, for example 5 MB gives 5 * 1024 * 1024 = 5242880.
                var removeValues = sizeDeleteMb * 1024 * 1024;
                if (System.IO.Directory.Exists(sInDir))
                {
                    // Process the list of files found in the directory. 
                    long size = 0;
                    string[] fileEntries = System.IO.Directory.GetFiles(sInDir, "*.*", System.IO.SearchOption.AllDirectories);
                    // Keyed by age in milliseconds, so iteration runs from the newest file to the
                    // oldest.
                    var sortFiles = new SortedList<double, string>();
                    var dateNow = AppData.DataTimeNow;
                    foreach (string fileName in fileEntries)
                    {
                        var dateFile = (new System.IO.FileInfo(fileName)).LastWriteTimeUtc;
                        var date = (dateNow - dateFile).TotalMilliseconds;
                        // SortedList rejects duplicate keys, so a file with the same age as an
                        // earlier one has its key raised by 1 ms until the key is free.
                        while (true)
                        {
                            if (!sortFiles.ContainsKey(date)) break;
                            date++;
                        }
                        sortFiles.Add(date, fileName);
                    }


                    // Sizes are added until the total reaches the limit, and from then on every
                    // file is deleted, including the one that crossed it. Example with a 1 MB
                    // limit (1048576) and newest files of 409600, 512000, 307200 and 204800 bytes:
                    // 409600 and 921600 are kept, 1228800 crosses so the third file is deleted,
                    // and the fourth is deleted without being measured.
                    foreach (var file in sortFiles)
                    {
                        if (size < removeValues)
                        {
                            var fil = new System.IO.FileInfo(file.Value);
                            size += fil.Length;
                        }

                        if (size >= removeValues)
                        {
                            // A file that cannot be deleted is skipped, so the remaining files are
                            // still processed.
                            try
                            {
                                System.IO.File.Delete(file.Value);
                            }
                            catch { }
                        }

                    }
                }
            });
        }

        /// <summary>
        /// Deletes the directories and files under sInDir that AppData.NeedRemoveMessage rates as
        /// too old for historyDays. sInDir itself is kept.
        /// </summary>
        public static void DeleteDirectory(string sInDir, int historyDays)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (!NavigationUi.Instance.GetWritePermission()) return;

                if (System.IO.Directory.Exists(sInDir))
                {
                    // Lists directories at all depths, so a nested directory may already be gone
                    // with its deleted parent. The per-directory catch lets the loop carry on.
                    string[] sDirs = System.IO.Directory.GetDirectories(sInDir, "*.*", System.IO.SearchOption.AllDirectories);

                    // One timestamp for the whole pass, so every entry is aged against the same
                    // instant.
                    var now = DateTime.UtcNow;


                    foreach (var dir in sDirs)
                    {
                        var dir1 = new System.IO.DirectoryInfo(dir);
                        var date = dir1.LastWriteTimeUtc;
                        var timeSpan = now - date;
                        var needRemove = AppData.NeedRemoveMessage(timeSpan, historyDays);
                        if (needRemove)
                        {
                            try
                            {
                                System.IO.Directory.Delete(dir, true);
                            }
                            catch { }
                        }
                    }


                    // Files are listed after the directory pass, so files inside removed
                    // directories are not seen. Old files in kept directories, and directly in
                    // sInDir, are deleted here.
                    var fileEntries = System.IO.Directory.GetFiles(sInDir, "*.*", System.IO.SearchOption.AllDirectories);

                    foreach (string fileName in fileEntries)
                    {
                        var fil = new System.IO.FileInfo(fileName);
                        var date = fil.LastWriteTimeUtc;
                        var timeSpan = now - date;
                        var needRemove = AppData.NeedRemoveMessage(timeSpan, historyDays);
                        if (needRemove)
                        {
                            System.IO.File.Delete(fileName);
                        }
                    }
                }
            });
        }

        //===================

        public override string StringForKey(string key, string mainKey = "")
        {
            // Any exception from the store reads as an empty string, the same value a missing key
            // gives.
            var result = string.Empty;
            try
            {
                result = GetPlayerPrefsKey(mainKey).GetString(key, "");
            }
            catch { }
            return result;
        }

        public override int IntForKey(string key, string mainKey = "")
        {
            // A missing key gives -1, which the IndexTimer and BleService getters treat as unset.
            return GetPlayerPrefsKey(mainKey).GetInt(key, -1);
        }

        public override double DoubleForKey(string key, string mainKey = "")
        {
            return BitConverter.Int64BitsToDouble(GetPlayerPrefsKey(mainKey).GetLong(key, 0));
        }

        public override float FloatForKey(string key, string mainKey = "")
        {
            // A missing key reads as 0.
            return GetPlayerPrefsKey(mainKey).GetFloat(key, 0);
        }



        /// <summary>
        /// Writes one archive per recently created subdirectory of sInDir into the folder sOutFile
        /// and returns the archive paths. Older subdirectories are deleted instead.
        /// </summary>
        public static System.Collections.Generic.List<string> CompressDirectory(string sInDir, string sOutFile)
        {
            var sFileDirName = new System.Collections.Generic.List<string>();
            if (System.IO.Directory.Exists(sInDir))
            {

                string[] sDirs = System.IO.Directory.GetDirectories(sInDir, "*.*", System.IO.SearchOption.AllDirectories);

                // Taken once, so every directory is aged against the same instant.
                var now = DateTime.UtcNow;
                foreach (var sDir in sDirs)
                {
                    TryCatchMethod.ActionTryCatch(() =>
                    {
                        var dir = new System.IO.DirectoryInfo(sDir);
                        var date = dir.CreationTimeUtc;
                        // Directories created within the last 5 days are archived. Older ones go
                        // to the non-recursive Directory.Delete, which throws for a non-empty
                        // directory, so only empty ones are removed.
                        if ((now - date).TotalDays < 5)
                        {
                            string[] fileList = System.IO.Directory.GetFiles(sDir, "*.*", System.IO.SearchOption.AllDirectories);
                            var fileName = System.IO.Path.Combine(sOutFile, dir.Name + "_" + AndroidBase.AndroidFileManager.TimeNow + ".zip");
                            // The name enters the list before the archive is written, so it is
                            // returned even if writing then fails.
                            sFileDirName.Add(fileName);
                            // Start of the relative entry name, skipping the separator after sDir.
                            // Example: sDir "/a/b" (length 4) gives 5, so "/a/b/c.txt" becomes
                            // "c.txt". "/a/b/" (ending in a separator) gives 5 as well.
                            int ind = (sDir[sDir.Length - 1] == System.IO.Path.DirectorySeparatorChar) ? sDir.Length : sDir.Length + 1;
                            using (System.IO.FileStream outFile = new System.IO.FileStream(fileName, System.IO.FileMode.Create, System.IO.FileAccess.Write, System.IO.FileShare.None))
                            {
                                // ZipUtil.CompressFile writes each entry through this GZipStream.
                                // The nested using blocks dispose the stream before the file, so
                                // compressed data is flushed before the file closes.
                                using (var Str = new GZipStream(outFile, CompressionMode.Compress))
                                {
                                    foreach (string filePath in fileList)
                                    {
                                        var remove = false;
                                        var entryName = filePath.Substring(ind);
                                        // Equals is case-sensitive, so only a lowercase ".zip"
                                        // extension sets remove.
                                        if (System.IO.Path.GetExtension(entryName).Equals(".zip"))
                                        {
                                            remove = true;
                                        }
                                        // Path.Combine(sDir, entryName) rebuilds filePath from the
                                        // relative name. Files in nested directories are included
                                        // here, and those directories also get an archive of their
                                        // own.
                                        ZipUtil.CompressFile(System.IO.File.ReadAllBytes(System.IO.Path.Combine(sDir, entryName)), entryName, Str, remove);
                                    }
                                }
                            }
                        }
                        else
                        {
                            System.IO.Directory.Delete(sDir);
                        }

                    });
                }
            }

            return sFileDirName;
        }

        public void SaveLog()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                TryCatchMethod.ActionTryCatch(() =>
                {
                    // The permission result is not checked, so the save goes ahead either way.
                    NavigationUi.Instance.GetWritePermission();
                });
                var logs = new List<LogsType>();
                // Nothing is written when there are no logs.
                if (AppData.LogsInfo.Count == 0) return;

                // Snapshot, then clear, so logs added after this point wait for the next save.
                logs.AddRange(AppData.LogsInfo.ToArray());
                AppData.LogsInfo.Clear();
                // Formatting, compressing and writing run on a background task, so SaveLog returns
                // before the file exists.
                System.Threading.Tasks.Task.Factory.StartNew(() =>
                {
                    TryCatchMethod.ActionTryCatch(() =>
                    {
                        string str = string.Empty;
                        foreach (var log in logs)
                        {
                            // Each entry becomes the date, a space, the message and a blank line.
                            str += log.Date + " " + log.Message + "\n\n";
                        }
                        var filePath = AndroidBase.AndroidFileManager.GetFilePath("log", ".zip", OpenFileType.AppDirectory, true, true);
                        var str1 = ZipUtil.Compress(System.Text.Encoding.UTF8.GetBytes(str));
                        using (var fs = System.IO.File.Create(filePath))
                        {
                            fs.Write(str1, 0, str1.Length);
                        }
                    });
                });

            });
        }

        /// <summary>
        /// Each setter opens an editor on the chosen store (an empty name means "MyApp") and calls
        /// Commit, which writes synchronously, so the value is stored when the call returns.
        /// </summary>
        public override void SetInt(int values, string key, string mainKey = "")
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                var editor = GetPlayerPrefsKey(mainKey).Edit();
                editor.PutInt(key, values);
                editor.Commit();

            });

        }

        public override void SetFloat(float values, string key, string mainKey = "")
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                var editor = GetPlayerPrefsKey(mainKey).Edit();
                editor.PutFloat(key, values);
                editor.Commit();

            });

        }

        /// <summary>
        /// Pairs values[i] with key[i], so key must hold at least values.Count entries. All pairs
        /// land in one commit.
        /// </summary>
        public override void SetString(List<string> values, List<string> key, string mainKey = "")
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                var editor = GetPlayerPrefsKey(mainKey).Edit();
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
                var editor = GetPlayerPrefsKey(mainKey).Edit();

                editor.PutString(key, values);
                editor.Commit();

            });

        }

        /// <summary>
        /// Every key in the list is removed in one commit, and a key that is absent is ignored by
        /// the editor.
        /// </summary>
        public override void RemoveKey(List<string> uuids, string mainKey = "")
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                var editor = GetPlayerPrefsKey(mainKey).Edit();
                foreach (var uuid in uuids)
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
                var editor = GetPlayerPrefsKey(mainKey).Edit();
                editor.Remove(uuid);
                editor.Commit();

            });
        }

        public override void SetDouble(double values, string key, string mainKey = "")
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                var editor = GetPlayerPrefsKey(mainKey).Edit();
                // Doubles are stored as the long holding their bits, so DoubleForKey returns the
                // same value, or 0 when the key is missing.
                editor.PutLong(key, BitConverter.DoubleToInt64Bits(values));
                editor.Commit();
            });

        }

        /// <summary>
        /// Empty because every setter already commits its own edit. The property setters call it
        /// anyway.
        /// </summary>
        public override void Synchronize()
        {
        }

        /// <summary>
        /// Returns the cached store for key, opening it in private mode on first use. The context
        /// comes from Application.Context, falling back to TRBOSOSService.Instance.
        /// </summary>
        public Android.Content.ISharedPreferences GetPlayerPrefsKey(string key)
        {
            Android.Content.ISharedPreferences pref = null;
            var context = Android.App.Application.Context ?? TRBOSOSService.Instance;
            if (string.IsNullOrEmpty(key)) key = "MyApp";

            if (PlayerPrefs.ContainsKey(key))
            {
                pref = PlayerPrefs[key];
            }

            // Opened once per name, then reused from PlayerPrefs.
            if (pref == null)
            {
                pref = context.GetSharedPreferences(key, Android.Content.FileCreationMode.Private);
                PlayerPrefs.Add(key, pref);
            }

            return pref;
        }

    }
}
