/*
 * Fits the shared message parser to this app by routing its storage, file, thread and settings
 * hooks to local helpers. Preference reads and writes forward to DataValues.Instance; writes print
 * the calling method's name to the console and run under TryCatchMethod, so failures are
 * swallowed. Files go through AndroidFileManager, main-thread work through MainThread.Work, and
 * the history setting and recent calls through MainController.Instance. The parser itself is a
 * lazily created singleton.
 */
using AndroidBase;
using System;
using System.Collections.Generic;
using System.IO;
using CryptoTRBOApp;

namespace GartaRo
{
    public class MessageParser : MessageParserBase
    {
        private static MessageParser _instance;

        public static MessageParser Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new MessageParser();
                }
                return _instance;
            }
        }

        /// <summary>
        /// Runs the address through AlertAddBase.ReplaceIp, then isValidUrl; if either throws, ip
        /// keeps the value it held at that point, such as the first step's result when the second
        /// fails.
        /// </summary>
        protected override string ReplaceIp(string ip)
        {
             TryCatchMethod.ActionTryCatch(() =>
             {
                 ip = AlertAddBase.ReplaceIp(ip);
                 ip = AlertAddBase.isValidUrl(ip);
             });

            return ip;
        }

        /// <summary>
        /// Returns the written file's path, or an empty string when creating or writing fails.
        /// </summary>
        public override string SaveDataValue(byte[] bytes, string name, string ext, OpenFileType type)
        {
            try
            {
                var path = AndroidFileManager.GetFilePath(name, ext, type, false, true);
                using (FileStream outFile = File.Create(path))
                {
                    outFile.Write(bytes, 0, bytes.Length);
                }

                return path;
            }
            catch
            {
                return string.Empty;
            }
        }

        protected override void SetInt(int values, string key, string mainKey, string debugInfoMethod)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                Console.WriteLine("debugInfoMethod:s {0}, keys: {1}, values: {2} ", debugInfoMethod, key, values);

                DataValues.Instance.SetInt(values, key, mainKey);
            });
        }

        /// <summary>
        /// Decoding is handed to RegisterCode.DecodeQR.
        /// </summary>
        protected override string DecodeIps(string content)
        {
            return RegisterCode.DecodeQR(content, 16);
        }

        /// <summary>
        /// Empties the whole preference set rather than single keys; an empty mainKey means
        /// "MyApp".
        /// </summary>
        protected override void RemovePrefs(string mainKey, string debugInfoMethod)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                DataValues.Instance.Remove(mainKey);
            });
        }

        protected override void RemoveKey(List<string> uuids, string mainKey, string debugInfoMethod)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                // Only the word "List" is logged in place of the keys.
                Console.WriteLine("debugInfoMethod:s {0}, keys: {1}", debugInfoMethod, "List");

                DataValues.Instance.RemoveKey(uuids, mainKey);
            });
        }

        protected override void SetString(string values, string key, string mainKey, string debugInfoMethod)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                Console.WriteLine("debugInfoMethod:s {0}, keys: {1}, values: {2} ", debugInfoMethod, key, values);

                DataValues.Instance.SetString(values, key, mainKey);
            });
        }

        protected override void SetString(List<string> values, List<string> key, string mainKey, string debugInfoMethod)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                // Prints the List objects themselves, so the console shows their type names, not
                // their contents.
                Console.WriteLine("debugInfoMethod:s {0}, keys: {1}, values: {2} ", debugInfoMethod, key, values);

                DataValues.Instance.SetString(values, key, mainKey);
            });
        }

        /// <summary>
        /// Returns an empty string when reading the stored profile name throws.
        /// </summary>
        public override string ProfileName
        {
            get
            {
                var val = string.Empty;
                TryCatchMethod.ActionTryCatch(() =>
                {
                    val =  DataValues.Instance.ProfileName;
                });

                return val;
            }
        }

        protected override void OnMainThread(Action method)
        {
            MainThread.Work(method);
        }

        public override MessageLeaveType MesageHistory
        {
            get
            {
                return MainController.Instance.Settings.GetSetMessageLeaveHistory;
            }
        }

        protected override string StringForKey(string key, string mainKey)
        {
            return DataValues.Instance.StringForKey(key, mainKey);
        }

        /// <summary>
        /// Reads the value from the preference set named by mainKey.
        /// </summary>
        protected override int IntForKey(string key , string mainKey = "") => DataValues.Instance.IntForKey(key, mainKey);

        /// <summary>
        /// DataValues.Synchronize does nothing, since each write there is committed at once.
        /// </summary>
        protected override void SynchronizeDataValues()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                DataValues.Instance.Synchronize();
            });
        }

        /// <summary>
        /// A non-empty result from the base read is added to MainController.Instance.RecentCalls as
        /// root items; the method returns null in every case, so callers see the entries only
        /// through RecentCalls.
        /// </summary>
        protected override List<RecentCallsType> ReadRecentRoot()
        {
            var recents = base.ReadRecentRoot();

            TryCatchMethod.ActionTryCatch(() =>
            {
                if (recents == null || recents.Count == 0)
                {
                    recents = null;
                }
                else
                    MainController.Instance.RecentCalls.AddRangeItemRoot(recents);
            });

            return null;
        }
    }
}
