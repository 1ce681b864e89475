/*
 * Fills in the Android-side hooks of MessageParserBase. Storage reads and writes go to
 * DataValues.Instance. Files are written through AndroidBase.AndroidFileManager, address text
 * passes through AlertAddBase and AndroidBase.RegisterCode, and main-thread work through
 * AndroidBase.MainThread. A single shared instance is created on first access of Instance, and
 * most write hooks print their debugInfoMethod label to the console before forwarding.
 */
using System;
using System.Collections.Generic;
using CryptoTRBOApp;
namespace GartaRo
{
    public class MessageParser : MessageParserBase
    {
        static MessageParser _instance;

        public static MessageParser Instance
        {
            get
            {
                if (_instance == null) _instance = new MessageParser();
                return _instance;
            }
        }


        protected override string ReplaceIp(string ip)
        {
            // ip is captured by the lambda, so the value returned is the last one assigned: the
            // input, the ReplaceIp result, or that result passed through isValidUrl.
            TryCatchMethod.ActionTryCatch(() =>
            {
                ip = AlertAddBase.ReplaceIp(ip);
                ip = AlertAddBase.isValidUrl(ip);
            });
            return ip;
        }

        /// <summary>
        /// Returns the path written, or an empty string if building the path or writing fails, so
        /// callers can test for empty.
        /// </summary>
        public override string SaveDataValue(byte[] bytes, string name, string ext, OpenFileType type)
        {
            try
            {
                string filename = AndroidBase.AndroidFileManager.GetFilePath(name, ext, type, false, true);

                using (var fs = System.IO.File.Create(filename))
                {
                    fs.Write(bytes, 0, bytes.Length);
                }
                return filename;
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

        protected override string DecodeIps(string content)
        {
            // Returns the RegisterCode.DecodeQR result for the content and the fixed argument 16
            // unchanged.
            return AndroidBase.RegisterCode.DecodeQR(content, 16);
        }

        /// <summary>
        /// Clears and deletes the whole store named mainKey, or "MyApp" when it is empty.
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
                Console.WriteLine("debugInfoMethod:s {0}, keys: {1}", debugInfoMethod, "List");
                DataValues.Instance.RemoveKey(uuids, mainKey);
            });
        }

        protected override void SetString(string values, string key, string mainKey, string debugInfoMethod)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                Console.WriteLine("debugInfoMethod:s {0}, keys: {1}", debugInfoMethod, key);
                DataValues.Instance.SetString(values, key, mainKey);
            });
        }

        protected override void SetString(List<string> values, List<string> key, string mainKey, string debugInfoMethod)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                Console.WriteLine("debugInfoMethod:s {0}, keys: {1}, values: {2} ", debugInfoMethod, key, values);
                DataValues.Instance.SetString(values, key, mainKey);
            });
        }

        public override string ProfileName
        {
            get
            {
                // Stays empty if the read of DataValues.ProfileName does not complete.
                string val = string.Empty;
                TryCatchMethod.ActionTryCatch(() =>
                {
                    val = DataValues.Instance.ProfileName;
                });
                return val;
            }
        }

        protected override void OnMainThread(System.Action method)
        {
            AndroidBase.MainThread.Work(method);
        }

        /// <summary>
        /// Store errors already read as an empty string inside DataValues.StringForKey.
        /// </summary>
        protected override string StringForKey(string key, string mainKey)
        {
            return DataValues.Instance.StringForKey(key, mainKey);
        }

        protected override int IntForKey(string key, string mainKey = "")
        {
            // The mainKey argument selects the store. An empty key always reads the default "MyApp"
            // store.
            return DataValues.Instance.IntForKey(key, mainKey);
        }

        /// <summary>
        /// DataValues.Synchronize has an empty body because its setters commit each edit, so this
        /// call has no further effect beyond reading Instance.
        /// </summary>
        protected override void SynchronizeDataValues()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                DataValues.Instance.Synchronize();
            });
        }
    }
}
