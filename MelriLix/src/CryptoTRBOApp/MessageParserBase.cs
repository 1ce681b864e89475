/*
 * Saves and restores the app's state through a key–value settings store that subclasses supply:
 * server profiles and their servers, tasks, chats and their messages, favourites, groups, the home
 * group, quick replies, recent calls, attachment states and delivery info. Each section is turned
 * into hand-built JSON text by the CreateJSON* helpers and read back with JSONObject into a
 * dictionary where the first occurrence of each name wins. Most keys start with the current
 * SipValue, so each account keeps its own data. Read loads every section, while the Save, Add and
 * Remove methods each write one section and most of them then call SynchronizeDataValues. Chat
 * message id lists are not written at once: they are queued in SaveUserMessageValues and written
 * by a one-shot timer flush ten seconds later.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
namespace CryptoTRBOApp
{
    /// <summary>
    /// Base for the settings-backed store of server profiles, chats, messages, tasks, favourites,
    /// groups, quick replies, recents and delivery info. Values are JSON text built by hand and
    /// read back with JSONObject. The storage primitives (SetString, StringForKey, RemoveKey and
    /// the rest) are empty virtuals here, so this class writes and reads nothing unless a subclass
    /// overrides them.
    /// </summary>
    public class MessageParserBase
    {
        /// <summary>
        /// Upper bound on recent-call entries, public so other classes can read or change it;
        /// nothing in this class checks it.
        /// </summary>
        public static int MaxCountRecent = 1000;
        /// <summary>
        /// Prefix of the per-profile server list key; the profile name is appended, so profile "A"
        /// is stored under "IDlistServersKeyA".
        /// </summary>
        protected static string IDlistServersKey = "IDlistServersKey";
        /// <summary>
        /// The key text differs from the field name. Renaming either would orphan the profile lists
        /// already saved on devices.
        /// </summary>
        protected static string IDServerProfileKeys = "IDServerGroupKeys";
        /// <summary>
        /// Pending one-shot flush of SaveUserMessageValues. It is null when no flush is scheduled,
        /// which lets StartSaveMessageKeys tell whether one is pending.
        /// </summary>
        protected System.Threading.Timer _timerWaiteSave;
        /// <summary>
        /// Scratch copy of the pin value. The PinIndex getter reloads it from storage on every
        /// read, so this field only holds the last value read or written and is never the source of
        /// truth.
        /// </summary>
        private int _pinIndex;
        /// <summary>
        /// Task id mapped to the settings key that holds that task's JSON, in the form SipValue +
        /// "TaskId=" + id.
        /// </summary>
        protected System.Collections.Generic.Dictionary<string, string> _taskKeys = new System.Collections.Generic.Dictionary<string, string>();
        /// <summary>
        /// Chat id mapped to the settings key that holds that chat's message id list, in the form
        /// SipValue + "MessageUserId=" + id.
        /// </summary>
        protected System.Collections.Generic.Dictionary<string, string> _chatKeys = new System.Collections.Generic.Dictionary<string, string>();

        protected static string ReplaceToText(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return "";
            }

            // The catch returns "" instead of passing the exception on, so a caller gets the same
            // result for a failure as for empty input.
            try
            {
                text = text.Replace("\\u0022", "\"");
                text = text.Replace("\\u005B", "[");
                text = text.Replace("\\u005D", "]");
                text = text.Replace("\\u007B", "{");
                text = text.Replace("\\u007D", "}");
                return text;
            }
            catch
            {
                return "";
            }
        }

        protected string ReplaceToJSON(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return "";
            }

            try
            {
                // The quote must be escaped before the others only because each later replacement
                // adds no quote; the order matters only if more characters are added here.
                text = text.Replace("\"", "\\u0022");
                text = text.Replace("[", "\\u005B");
                text = text.Replace("]", "\\u005D");
                text = text.Replace("{", "\\u007B");
                text = text.Replace("}", "\\u007D");
                return text;
            }
            catch
            {
                return "";
            }
        }

        /// <summary>
        /// Reads the string array under "keys" from an object such as {"keys":["a","b"]}. Any parse
        /// failure is swallowed, and the items gathered so far are returned.
        /// </summary>
        protected System.Collections.Generic.List<string> ParseJsonDictKeys(string jsonString)
        {
            // The list is created before the wrapper runs, so the method returns a list, possibly
            // empty, even when the JSON cannot be parsed or has no "keys" entry.
            System.Collections.Generic.List<string> result=new System.Collections.Generic.List<string>();
            TryCatchMethod.ActionTryCatch(() => {
                // json.keys and json.list are parallel: keys[i] is the name of the value held in
                // list[i]. Every reader in this class walks them this way to build its lookup
                // dictionary.
                JSONObject json = new JSONObject(jsonString);
                System.Collections.Generic.SortedDictionary<string, JSONObject> dictValue = new System.Collections.Generic.SortedDictionary<string, JSONObject>();
                // Only the first occurrence of a repeated key is kept, so a later duplicate cannot
                // overwrite it or make Add throw.
                for (int i = 0; i < json.list.Count; i++)
                {
                    if (!dictValue.ContainsKey(json.keys[i]))
                        dictValue.Add(json.keys[i], json.list[i]);
                }
                // Indexing the dictionary throws KeyNotFoundException when "keys" is absent. That
                // ends the wrapped block, and the empty result list is returned.
                JSONObject channelJson = dictValue["keys"];
                for (int i = 0; i < channelJson.list.Count; i++)
                {
                    // channelJson[i] is the i-th element of the stored array, and .str is its
                    // string text. Each item becomes one entry of the result in stored order.
                    result.Add(channelJson[i].str);
                }
            });
            return result;
        }
        /// <summary>
        /// Loads every stored section for the current SipValue. Each reader catches its own errors,
        /// so one broken section does not stop the rest from loading.
        /// </summary>
        public void Read()
        {
            ReadTasks();
            // Runs before ReadMessages. This is the only ordering the shown code makes visible;
            // the shown readers do not use each other's results.
            ReadRemoveMessages();
            ReadMessages();
            ReadFavorites();
            ReadDataGroups();
            ReadHomeGroup();
            ReadFastMessages();
            ReadAttaches();
            ReadRecentRoot();
            ReadRttInfo();
        }

        /// <summary>
        /// Clears tasks and chats in memory and the key maps only. Nothing is written to settings.
        /// </summary>
        public void ClearAll()
        {
            ClearAllTask();
            ClearAllMessage();
        }
        /// <summary>
        /// Builds a JSON array of objects, optionally prefixed by "key":, for example
        /// "UserMessages":[{...},{...}]. Values are inserted raw, so each must already be valid
        /// JSON text, such as a quoted string or an array.
        /// </summary>
        protected string CreateJSONMessagesString(string key, List<Dictionary<string, string>> values)
        {
            try
            {
                // The pieces are collected in a list and joined once at the end with string.Join,
                // rather than built by repeated string concatenation inside the nested loops.
                List<string> builder = new List<string>();
                bool firstDictionary = true;
                foreach (var dict in values)
                {
                    // A comma goes between objects only, never before the first one, so an empty
                    // list gives "[]".
                    if (!firstDictionary) builder.Add(",");
                    // Each dictionary becomes one object. Its values are copied as they are, so
                    // callers must pass JSON text, which is why SaveMessage wraps every value in
                    // CreateStringObject first.
                    builder.Add("{");
                    firstDictionary = false;
                    bool first = true;
                    foreach (var val in dict)
                    {
                        if (!first) builder.Add(",");
                        first = false;
                        // Keys are written between quotes with no escaping, so a key must not
                        // contain a quote. Every caller in this class passes fixed field names.
                        builder.Add("\"" + val.Key + "\":");
                        builder.Add(val.Value);
                    }
                    builder.Add("}");
                }

                string result = "";
                if (!string.IsNullOrEmpty(key))
                {
                    // With a key the result is a property fragment rather than a full document.
                    // The caller wraps it in braces.
                    result += "\"" + key + "\":";
                }
                // Example: key "UserMessages" and one dictionary whose "a" value is the quoted
                // text "1" give "UserMessages":[{"a":"1"}]. With an empty key the same input gives
                // [{"a":"1"}].
                result += "[";
                result += string.Join(string.Empty, builder);
                result += "]";
                return result;
            }
            catch
            {
                // A failure gives "". The caller gets no sign of the error and goes on to use the
                // empty text as the value.
                return "";
            }
        }

        /// <summary>
        /// Writes the values as quoted, escaped strings between braces: {"a","b"}. This is not a
        /// JSON object. ParseJsonServerListKeys(string) reads it back through JSONObject's list,
        /// and any change to this format must keep the two matching.
        /// </summary>
        protected string CreateJSONString(List<string> values)
        {
            try
            {
                List<string> builder = new List<string>();
                builder.Add("{");
                foreach (var val in values)
                {
                    // Each value is first escaped with ReplaceToJSON and then quoted by
                    // CreateStringObject. Brackets or braces inside a value therefore cannot end
                    // the surrounding structure when this text is stored as one cell of another
                    // list, as SaveRecent does with speaker and recording lists.
                    builder.Add(JSONObject.CreateStringObject(ReplaceToJSON(val)).ToString());
                    builder.Add(",");
                }
                // Drops the trailing comma. With no values the output is "{}".
                if (values.Count > 0)
                    builder.RemoveAt(builder.Count - 1);
                builder.Add("}");
                var result = string.Join(string.Empty, builder);
                return result;
            }
            catch
            {
                return "";
            }
        }

        /// <summary>
        /// Makes the comma-separated body of a JSON string array, without the brackets.
        /// </summary>
        protected string ValueList(List<string> values)
        {
            // The builder is declared outside the wrapper, so any items added before an exception
            // are still joined and returned.
            List<string> builder = new List<string>();
            TryCatchMethod.ActionTryCatch(() => {
                foreach (var val in values)
                {
                    // The same escaping as the brace-wrapped list writer. Readers undo it with
                    // ReplaceToText on each item they take out of the array.
                    builder.Add(JSONObject.CreateStringObject(ReplaceToJSON(val)).ToString());
                    builder.Add(",");
                }
                // The trailing comma is removed only when there are two or more values. A single
                // value therefore keeps its comma, giving "x",; the writers and readers of these
                // arrays both depend on this output.
                if (values.Count > 1)
                    builder.RemoveAt(builder.Count - 1);
            });
            // Example: ["a","b"] gives "a","b", and an empty list gives "". The caller adds the
            // square brackets around the result.
            return string.Join(string.Empty, builder);
        }
        /// <summary>
        /// Writes "key":"value" pairs. Values are quoted by CreateStringObject but are not passed
        /// through ReplaceToJSON. Keys are written raw.
        /// </summary>
        protected string CreateJSONString(Dictionary<string, string> values)
        {
            try
            {
                List<string> builder = new List<string>();
                builder.Add("{");
                foreach (var val in values)
                {
                    builder.Add("\"" + val.Key + "\":");
                    // Values go through CreateStringObject only. Their readers (ParseJsonIP,
                    // ReadChatInfo) still call ReplaceToText, which changes a value only if it
                    // happens to contain one of the five escape texts.
                    builder.Add(JSONObject.CreateStringObject(val.Value).ToString());
                    builder.Add(",");
                }
                // As in ValueList, a dictionary with exactly one entry keeps its trailing comma,
                // so the output is {"k":"v",}.
                if (values.Count > 1)
                    builder.RemoveAt(builder.Count - 1);
                builder.Add("}");
                var result = string.Join(string.Empty, builder);
                return result;
            }
            catch
            {
                return "";
            }
        }
        /// <summary>
        /// Writes each entry as "key": [ ... ] using ValueList. This is the format all the
        /// "keys"/"i"/"lm"/"id" lists are saved in.
        /// </summary>
        protected string CreateJSONString(Dictionary<string, List<string>> values)
        {
            try
            {
                List<string> builder = new List<string>();
                builder.Add("{");
                foreach (var val in values)
                {
                    // Each entry is written as a named array whose body comes from ValueList.
                    // Example with two entries: i = ["1","2"] and lm = ["5","6"] give {"i":
                    // ["1","2"],"lm": ["5","6"]}.
                    builder.Add("\"" + val.Key + "\": [");
                    builder.Add(ValueList(val.Value));
                    builder.Add("]");
                    builder.Add(",");
                }
                // The trailing comma is kept for a single entry here as well, for example {"keys":
                // ["t1",],}. The saved data of single-key writers such as SaveTaskKeys has this
                // shape.
                if (values.Count > 1)
                    builder.RemoveAt(builder.Count - 1);
                builder.Add("}");
                var result = string.Join(string.Empty, builder);
                return result;
            }
            catch
            {
                return "";
            }
        }

        /// <summary>
        /// Hook for running work on the UI thread. The timer flush in StartSaveMessageKeys goes
        /// through it, so if a subclass leaves it empty the pending message keys are never flushed.
        /// </summary>
        protected virtual void OnMainThread(Action method)
        { 
        }

        /// <summary>
        /// Called after every write. Subclasses use it to commit the settings store.
        /// </summary>
        protected virtual void SynchronizeDataValues()
        {
        }

        /// <summary>
        /// Overloads without mainKey pass string.Empty, which selects the top-level store.
        /// </summary>
        protected void SetInt(int values, string key, string debugInfoMethod)
        {
            SetInt(values, key, string.Empty, debugInfoMethod);
        }

        protected void SetString(string values, string key, string debugInfoMethod)
        {
            SetString(values, key, string.Empty, debugInfoMethod);
        }

        /// <summary>
        /// An empty mainKey selects the top-level store. What that means for storage is decided by
        /// the subclass's override of the two-argument version.
        /// </summary>
        protected string StringForKey(string key)
        {
            return StringForKey(key, string.Empty);
        }
        protected int IntForKey(string key)
        {
            return IntForKey(key, string.Empty);
        }


        /// <summary>
        /// mainKey names a sub-store, such as a chat's "IDChat" key under which message entries
        /// live; empty means the top-level store.
        /// </summary>
        protected virtual void SetInt(int values, string key, string mainKey, string debugInfoMethod)
        {
        }
        /// <summary>
        /// Writes one string under key inside the mainKey sub-store. The base does nothing, so
        /// without an override no string is stored.
        /// </summary>
        protected virtual void SetString(string values, string key, string mainKey, string debugInfoMethod)
        {
        }
        /// <summary>
        /// Parallel lists: values[i] is written under key[i] inside mainKey. SaveMessage depends on
        /// this pairing.
        /// </summary>
        protected virtual void SetString(List<string> values, List<string> key, string mainKey, string debugInfoMethod)
        {
        }
        /// <summary>
        /// The base returns "". Readers that check for empty text stop at that check, so nothing is
        /// loaded.
        /// </summary>
        protected virtual string StringForKey(string key, string mainKey)
        {
            return "";
        }
        /// <summary>
        /// The base returns 0. PinIndex reads this as pin 0, and AlreadyFast reads it as false, so
        /// with the base class the default quick replies are inserted on every read.
        /// </summary>
        protected virtual int IntForKey(string key, string mainKey)
        {
            return 0;
        }

        /// <summary>
        /// Deletes each key in uuids from the mainKey sub-store. RemoveMessage uses it to delete
        /// message records stored under a chat's IDChat key.
        /// </summary>
        protected virtual void RemoveKey(List<string> uuids, string mainKey, string debugInfoMethod)
        {
        }

        /// <summary>
        /// Deletes the whole sub-store named by mainKey. RemoveChat passes the chat's IDChat key,
        /// which holds both the chat header written by SaveChatInfo and the chat's message records
        /// written by SaveMessage.
        /// </summary>
        protected virtual void RemovePrefs(string mainKey, string debugInfoMethod)
        {
        }

        /// <summary>
        /// Turns one encrypted line of an imported server list into plain text. The base returns
        /// "", which gives no entries.
        /// </summary>
        protected virtual string DecodeIps(string content)
        {
            return string.Empty;
        }

        /// <summary>
        /// Parses an imported server list. The first line is a header, and every following
        /// "profilename=" line starts a profile whose later lines are servers. Anything shorter
        /// than two lines gives an empty list.
        /// </summary>
        public List<AllConnectionType> ParseDataIPS(string data)
        {
            // The result is built in place, so profiles that were closed before an exception are
            // still returned.
            List<AllConnectionType> listAllConnection = new List<AllConnectionType>();
            // The text is split into its lines in order. Index 0 is checked below as the header.
            List<string> list = ParseInfo.MessageStrParse(data);
            if (list.Count < 2)
            {
                return listAllConnection;
            }
                TryCatchMethod.ActionTryCatch(() => {
                string topLabelValue = string.Empty;
                string downLabelValue = string.Empty;
                AppType type = AppData.CurrentApp;
                // The header words accepted depend on the running app flavour. SOS also accepts a
                // second spelling.
                switch (type)
                {
                    case AppType.MobileClient:
                        topLabelValue = "TRBOnet Mobile";
                        break;
                    case AppType.SOS:
                        topLabelValue = "TRBO.SOS";
                        downLabelValue = "TRBOSOS";
                        break;
                    case AppType.WatchClient:
                        topLabelValue = "TRBOnet Watch Mobile";
                        break;
                }

                // For an app type not listed in the switch, topLabelValue stays "". Contains("")
                // is always true, so in that case the first line is treated as a recognised header
                // and removed.
                bool topOk = list[0].Contains(topLabelValue);
                if (!topOk && !string.IsNullOrEmpty(downLabelValue))
                {
                    topOk = list[0].Contains(downLabelValue);
                }
                // The "Encode" test runs on the first line before it is removed, so it is decided
                // separately from whether the header was recognised.
                bool byEnc = list[0].Contains("Encode");
                // The header is removed only when it is recognised. Otherwise the first line is
                // still tried as data.
                if (topOk)
                {
                    list.RemoveAt(0);
                }

                // When the header contains "Encode", each line is decoded into several lines. Only
                // the lines that decoded without throwing are replaced, and the decoded lines are
                // appended at the end.
                if (byEnc)
                {
                    TryCatchMethod.ActionTryCatch(() => {
                        List<string> listEnc = new List<string>();
                        List<int> listIndex = new List<int>();
                        for (int i = 0; i < list.Count; i++)
                        {
                            TryCatchMethod.ActionTryCatch(() =>
                            {
                                // DecodeIps gets the raw line. A line counts as decoded once both
                                // calls return, even if the decoded text yields no lines, so that
                                // line is removed afterwards.
                                string dec = DecodeIps(list[i]);
                                listEnc.AddRange(ParseInfo.MessageStrParse(dec));
                                // The index is recorded only after decoding and splitting both
                                // succeed. A line whose decoding throws stays in the list and is
                                // then parsed as plain text.
                                listIndex.Add(i);
                            });
                        }
                        // Lines are removed from the highest index down so the indexes still to be
                        // removed stay valid.
                        for (int i = listIndex.Count - 1; i >= 0; i--)
                        {
                            list.RemoveAt(listIndex[i]);
                        }
                        list.AddRange(listEnc);
                    });
                }
                // Marker that starts a profile. Every other line is parsed as a server of the
                // profile opened last.
                string profileNameStr = "profilename=";

                // The profile being filled. It stays null until the first marker line, and it is
                // added to the result when the next marker is found or after the loop ends.
                AllConnectionType connectionTypeProfile = null;
                //Добавление серверов из списка
                for (int i = 0; i < list.Count; i++)
                {
                    TryCatchMethod.ActionTryCatch(() =>
                    {
                        // The match ignores case, so "ProfileName=" also counts; the text after
                        // the marker is taken as typed.
                        int getComplete = list[i].ToLowerInvariant().IndexOf(profileNameStr);
                        if (getComplete > -1)
                        {
                            // A new profile line closes the previous profile. Server lines that
                            // come before any profile line are skipped.
                            if (connectionTypeProfile != null)
                            {
                                listAllConnection.Add(connectionTypeProfile);
                            }

                            connectionTypeProfile = new AllConnectionType
                            {
                                Servers = new List<IpsType>()
                            };

                            // Example: for "ProfileName=Main" the lower-cased search finds the
                            // marker at index 0, so start is 12 and the name taken from the
                            // original text is "Main", keeping its case.
                            int start = getComplete + profileNameStr.Length;
                            string profile = list[i].Substring(
                                start, list[i].Length - start);

                            profile = ParseInfo.ClearSymbols(profile);

                            // A profile name that is empty after cleaning is replaced by
                            // RedundancyConnection's default name.
                            connectionTypeProfile.ProfileName = string.IsNullOrEmpty(profile) ? RedundancyConnection.GetProfileName(string.Empty) : profile;
                        }
                        else
                        {
                            if (connectionTypeProfile != null)
                            {
                                // A line that ParseServer rejects returns null and is skipped. The
                                // current profile stays open for the lines that follow.
                                IpsType ipt = ParseServer(list[i]);
                                if (ipt != null)
                                {
                                    connectionTypeProfile.Servers.Add(ipt);
                                }
                            }
                        }
                    });
                }
                // The last open profile is added here because no later profile line closes it.
                if (connectionTypeProfile != null)
                {
                    listAllConnection.Add(connectionTypeProfile);
                }
            });
            return listAllConnection;
        }

        /// <summary>
        /// Parses one imported server line: a name, then ip:port, then optional login=, password=,
        /// pos=, used= and typeregister= fields in any order. It returns null when there are fewer
        /// than two fields, on a bad address, or when the port is outside 1024–65535.
        /// </summary>
        protected IpsType ParseServer(string mess)
        {
            string loginValue = "login=";
            string passwordValue = "password=";
            string typeRegisterValue = "typeregister=";
            string posValue = "pos="; 
            string usedValue = "used=";
            // Defaults used when a field is absent: no register type, empty password and login,
            // position -1, and used set to true.
            RegisterActivatedType typeRegister = RegisterActivatedType.None;
            string password = "";
            string sipId = "";
            int pos = -1;
            bool used = true;
            // The line is split into fields. The first field is the server name, the second is
            // host:port, and any further fields are the optional key=value fields.
            List<string> r = ParseInfo.ParseMesageInfo(mess);
            if (r.Count >= 2)
            {
                try
                {
                    string name = r[0];
                    r.RemoveAt(0);
                    // Example: "host:5060" splits into ip "host" and port text "5060". The port
                    // text is trimmed before conversion, so " 5060" also parses.
                    string[] ipPort = r[0].Split(':');
                    r.RemoveAt(0);
                    string ip = ipPort[0];
                    // Throws when there is no ':' or the port is not a number. The outer catch
                    // turns that into null.
                    int port = Convert.ToInt32(ipPort[1].Trim());
                    while (r.Count != 0)
                    {
                        try
                        {
                            // Each field is matched anywhere in the text without regard to case,
                            // and the checks run in a fixed order. A field such as "mylogin=x"
                            // therefore also counts as login.
                            int getPassProfile = r[0].ToLowerInvariant().IndexOf(loginValue);
                            if (getPassProfile > -1)
                            {
                                // Example: "Login= 42 " matches at index 0, so start is 6, and the
                                // login becomes "42" after Trim. The password field below is kept
                                // without trimming.
                                int start = getPassProfile + loginValue.Length;
                                sipId = r[0].Substring(
                                    start, r[0].Length - start);
                                sipId = sipId.Trim();
                                r.RemoveAt(0);
                                continue;
                            }
                            int getPassProfile2 = r[0].ToLowerInvariant().IndexOf(passwordValue);
                            if (getPassProfile2 > -1)
                            {
                                int start = getPassProfile2 + passwordValue.Length;
                                password = r[0].Substring(
                                    start, r[0].Length - start);
                                r.RemoveAt(0);
                                continue;
                            }
                            int getPosProfile3 = r[0].ToLowerInvariant().IndexOf(posValue);
                            if (getPosProfile3 > -1)
                            {
                                int start = getPosProfile3 + posValue.Length;
                                // A pos value that is not a number throws here. The catch drops
                                // the field, and pos stays -1.
                                pos = Convert.ToInt32(r[0].Substring(
                                    start, r[0].Length - start));
                                r.RemoveAt(0);
                                continue;
                            }
                            int getUsedProfile4 = r[0].ToLowerInvariant().IndexOf(usedValue);
                            if (getUsedProfile4 > -1)
                            {
                                int start = getUsedProfile4 + usedValue.Length;
                                // Only the exact text "1" means used. Anything else, including "
                                // 1", gives false; the default when the field is missing is true.
                                used = r[0].Substring(
                                    start, r[0].Length - start) == "1" ? true : false;
                                 
                                r.RemoveAt(0);
                                continue;
                            }

                            int getRegiserType2 = r[0].ToLowerInvariant().IndexOf(typeRegisterValue);
                            if (getRegiserType2 > -1)
                            {
                                int start = getRegiserType2 + typeRegisterValue.Length;
                                string tr = r[0].Substring(start, r[0].Length - start);
                                r.RemoveAt(0);
                                // Example: "TypeRegister= Email " is lower-cased and trimmed to
                                // "email", which gives EMail. Any text other than phone or email
                                // resets the type to None, even if an earlier typeregister field
                                // set it.
                                switch (tr.ToLowerInvariant().Trim())
                                {
                                    case "phone":
                                        typeRegister = RegisterActivatedType.Phone;
                                        break;
                                    case "email":
                                        typeRegister = RegisterActivatedType.EMail;
                                        break;
                                    default:
                                        typeRegister = RegisterActivatedType.None;
                                        break;
                                }
                                continue;
                            }
                            // Unknown fields are dropped one by one, and a field that fails to
                            // parse is dropped by the catch, so the loop always ends.
                            r.RemoveAt(0);
                        }
                        catch
                        {
                            r.RemoveAt(0);
                        }
                    }
                    // The range check runs after all fields are read, so a bad port discards the
                    // whole line. For example, port 80 returns null and port 5060 passes.
                    if (port > 65535 || port < 1024)
                        return null;

                    // Default credentials are used only when no login was given.
                    bool usePass = string.IsNullOrEmpty(sipId);
                    // Every server built from an imported line is marked ByQr. Its Register flag
                    // is left at the IpsType default.
                    var ips = new IpsType
                    {
                        ByQr = true,
                        IP = ip,
                        Port = port,
                        Name = name,
                        Password = password,
                        SipId = sipId,
                        TypeRegister = typeRegister,
                        Position = pos,
                        Used = used,
                        UseDefaultCredentials = usePass
                    };

                    return ips;
                }
                catch
                {
                }
            }
            // Reached when the line has fewer than two fields, or when any step inside the try
            // throws (a missing colon, a non-numeric port and so on).
            return null;
        }

        /// <summary>
        /// Hook that can rewrite a stored address before it is used. The base returns it unchanged.
        /// ParseJsonIP drops the entry when the result is shorter than three characters.
        /// </summary>
        protected virtual string ReplaceIp(string ip)
        {
            return ip;
        }

        /// <summary>
        /// Restores one saved server entry from the flat JSON written by GetDataIps and adds or
        /// updates it in the named profile. Each field is read on its own, so a missing or bad
        /// field leaves its default.
        /// </summary>
        protected void ParseJsonIP(string jsonStr, string profileName)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                JSONObject json = new JSONObject(jsonStr);
                System.Collections.Generic.SortedDictionary<string, string> dictValue = new System.Collections.Generic.SortedDictionary<string, string>();
                for (int i = 0; i < json.list.Count; i++)
                {
                    TryCatchMethod.ActionTryCatch(() =>
                    {
                        // A repeated key keeps its first value.
                        if (!dictValue.ContainsKey(json.keys[i]))
                        {
                            JSONObject jsonSub = json.list[i];
                            // .str is the text of a string value. GetDataIps stores every field,
                            // including port and flags, as a quoted string, so every field is read
                            // as text here.
                            dictValue.Add(json.keys[i], jsonSub.str);
                        }
                    });
                }

                // Defaults for fields that are missing or fail to convert. A server without "used"
                // or "credentials" is treated as used and on default credentials.
                int port = 0;
                string ipAddress = string.Empty;
                string name = string.Empty;
                bool register = false;
                bool qr = false;
                bool used = true;
                bool useDefault = true;
                int activateType = 0;
                string serverUUID = "";
                bool tls = false;
                string password = "";
                string sipId = "";

                TryCatchMethod.ActionTryCatch(() =>
                {
                    if (dictValue.ContainsKey("activateType"))
                    {
                        // The stored number is cast back to RegisterActivatedType below. Text that
                        // is not a number leaves 0.
                        activateType = Convert.ToInt32(dictValue["activateType"]);
                    }
                });

                TryCatchMethod.ActionTryCatch(() =>
                {
                    if (dictValue.ContainsKey("byqr"))
                    {
                        // Flags are stored as "1" or "0". Only "1" means true, and a missing flag
                        // keeps its default; used and credentials default to true.
                        qr = ReplaceToText(dictValue["byqr"]) ==  "1";
                    }
                });
                TryCatchMethod.ActionTryCatch(() =>
                {
                    if (dictValue.ContainsKey("used"))
                    {
                        used = ReplaceToText(dictValue["used"]) == "1";
                    }
                });

                TryCatchMethod.ActionTryCatch(() =>
                {
                    if (dictValue.ContainsKey("credentials"))
                    {
                        useDefault = ReplaceToText(dictValue["credentials"]) == "1";
                    }
                });

                TryCatchMethod.ActionTryCatch(() =>
                {
                    if (dictValue.ContainsKey("register"))
                    {
                        register = ReplaceToText(dictValue["register"]) == "1";
                    }
                });


                TryCatchMethod.ActionTryCatch(() =>
                {
                    // There is no ContainsKey check on name. A missing name throws inside the
                    // wrapper and name stays empty, which leads to the ip:port fallback below.
                    name = ReplaceToText(dictValue["name"]);
                });

                TryCatchMethod.ActionTryCatch(() =>
                {
                    if (dictValue.ContainsKey("ct"))
                    {
                        // Connection type "tls" turns TLS on. "udp" and anything else leave it
                        // off.
                        tls = ReplaceToText(dictValue["ct"]).Equals("tls");

                    }
                });

                TryCatchMethod.ActionTryCatch(() =>
                {
                    if (dictValue.ContainsKey("ServerUuid"))
                    {
                        serverUUID = ReplaceToText(dictValue["ServerUuid"]);
                    }
                });
                TryCatchMethod.ActionTryCatch(() =>
                {
                    // ip, port, sipId and password are each read in their own wrapper. A missing
                    // key leaves that field's default without affecting the others.
                    ipAddress = ReplaceToText(dictValue["ip"]);
                });
                TryCatchMethod.ActionTryCatch(() =>
                {
                    // Port text that is not a number leaves port at 0. The entry is still added if
                    // its address is long enough.
                    port = Convert.ToInt32(dictValue["port"]);
                });

                TryCatchMethod.ActionTryCatch(() =>
                {
                    sipId = ReplaceToText(dictValue["sipId"]);
                });
                TryCatchMethod.ActionTryCatch(() =>
                {
                    password = ReplaceToText(dictValue["password"]);
                });

                if (string.IsNullOrEmpty(name))
                {
                    // Example: no name, address "host" and port 5060 give the name "host:5060".
                    // The fallback uses the address as stored, before ReplaceIp runs.
                    name = ipAddress + ":" + port.ToString();
                }

                // Without a SIP id the stored credentials are ignored and the profile defaults are
                // used.
                if (string.IsNullOrEmpty(sipId))
                {
                    useDefault = true;
                }

                ipAddress = ReplaceIp(ipAddress);

                // Addresses shorter than three characters after ReplaceIp are dropped, and the
                // entry is not added.
                if (ipAddress.Length < 3)
                {
                    return;
                }

                // The restored server goes into the named profile through RedundancyConnection.
                // TypeRegister casts the stored number back, and Register comes from its own
                // "1"/"0" flag.
                RedundancyConnection.AddOrUpdate(new IpsType
                {
                    TLS = tls,
                    ServerUUID = serverUUID,
                    ByQr = qr,
                    Port = port,
                    SipId = sipId,
                    Password = password,
                    IP = ipAddress,
                    Name = name,
                    Register = register,
                    TypeRegister = (RegisterActivatedType)activateType,
                    Used = used,
                    UseDefaultCredentials = useDefault
                }, profileName);
            });
        }


        /// <summary>
        /// Serialises one server of a profile to the flat JSON read by ParseJsonIP. It returns ""
        /// when the name is empty or the server is not found.
        /// </summary>
        private string GetDataIps(string serverName, string profileName)
        {
            // Stays "" on each early return and when anything throws. SaveAllIps still adds that
            // empty text to its list, and on load ParseJsonIP cannot parse it, so nothing is
            // restored for that entry.
            string result = string.Empty;
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (string.IsNullOrEmpty(serverName))
                {
                    return;
                }

                var val = RedundancyConnection.GetServerInfoByName(serverName, profileName);
                if (val == null)
                {
                    return;
                }
                int port = val.Port;
                // The SIP id is stored under the "sipId" field. The local pass holds val.SipId,
                // and password holds val.Password.
                string pass = val.SipId;
                string password = val.Password;
                string serverUUID = val.ServerUUID;
                // Connection type is written as "tls" or "udp". ParseJsonIP checks only for "tls",
                // so any other stored text loads as TLS off.
                string ct = val.TLS ? "tls" : "udp";
                string ipAddress = val.IP;
                string name = val.Name;
                string isRegister = val.Register ? "1" : "0";
                string byqr = val.ByQr ? "1" : "0";
                string used = val.Used ? "1" : "0";
                string useDefList = val.UseDefaultCredentials ? "1" : "0";
                int typeRegist = (int)val.TypeRegister;

                // These field names must match those ParseJsonIP looks up. If a name is changed on
                // only one side, that field falls back to its default on the next load.
                Dictionary<string, string> dictValue = new Dictionary<string, string>
                {
                    { "ServerUuid", serverUUID },
                    { "ct", ct },
                    { "ip", ipAddress },
                    { "port", port.ToString() },
                    { "sipId", pass },
                    { "password", password },
                    { "name", name },
                    { "register", isRegister },
                    { "byqr", byqr },
                    { "used", used },
                    { "activateType", typeRegist.ToString() },
                    { "credentials", useDefList },
                };

                // Every value is written as a quoted string, so port, flags and activateType are
                // text too, and ParseJsonIP converts them back with Convert.ToInt32 or a
                // comparison with "1".
                result = CreateJSONString(dictValue);
            });
            return result;
        }

        /// <summary>
        /// Saves the profile list and then the named profile's servers, user and password under
        /// IDlistServersKey + profileName.
        /// </summary>
        public void SaveAllIps(string profileName)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                // The profile name list is saved before the servers, and it is saved even when
                // this profile turns out to have no servers.
                SaveServerProfileKeys();
                TryCatchMethod.ActionTryCatch(() =>
                {
                    System.Collections.Generic.List<string> listIPData = new System.Collections.Generic.List<string>();
                    // GetDataIps is called once for each server name in the profile, so the stored
                    // array has one entry per server in the order RedundancyConnection lists them.
                    foreach (var cS in RedundancyConnection.GetAllServersName(profileName))
                    {
                        listIPData.Add(GetDataIps(cS, profileName));
                    }
                    // The profile's user and password are stored as one-item arrays.
                    // ParseJsonServerListKeys reads list[0] of each.
                    string user = RedundancyConnection.UserProfile(profileName);
                    string pass = RedundancyConnection.PasswordProfile(profileName);

                    // A profile without servers leaves the previously stored value in place.
                    if (listIPData.Count > 0)
                    {
                        Dictionary<string, List<string>> dict = new Dictionary<string, List<string>>
                        {
                            { "ip", listIPData },
                            { "sipId", new List<string>() { user } },
                            { "password", new List<string>() { pass } }
                        };

                        // Each server JSON is escaped by ReplaceToJSON inside ValueList, so its
                        // quotes and braces are stored as escape text and the outer record stays
                        // parseable. Shape: {"ip": [...],"sipId": ["user",],"password": ["pw",]}.
                        string result = CreateJSONString(dict);



                        SetString(result, IDlistServersKey + profileName, "SaveIpKeys");
                        SynchronizeDataValues();
                    }
                });    
            });
        }

        /// <summary>
        /// Reads the brace-wrapped string list written by CreateJSONString(List&lt;string&gt;) and
        /// reverses the escaping on each item.
        /// </summary>
        protected System.Collections.Generic.List<string> ParseJsonServerListKeys(string jsonString)
        {
            // Parses text such as {"A","B"}. json.list then holds the quoted items, which are
            // returned as A and B.
            JSONObject json = new JSONObject(jsonString);
            var listIps = new List<string>();
            foreach (var item in json.list)
            {
                // Each item is added in its own wrapper, so one bad item does not stop the rest
                // from being read.
                TryCatchMethod.ActionTryCatch(() => { listIps.Add(ReplaceToText(item.str)); });
            }
            return listIps;
        }

        /// <summary>
        /// Reads a profile record. "ip" holds the server JSON strings, and "sipId"/"password" are
        /// single-item arrays; missing credentials give "".
        /// </summary>
        protected System.Collections.Generic.List<string> ParseJsonServerListKeys(string jsonString, out string sipId, out string password)
        {
            JSONObject json = new JSONObject(jsonString);

            System.Collections.Generic.SortedDictionary<string, JSONObject> dictValue = new System.Collections.Generic.SortedDictionary<string, JSONObject>();
            for (int i = 0; i < json.list.Count; i++)
            {
                TryCatchMethod.ActionTryCatch(() =>
                {
                    if (!dictValue.ContainsKey(json.keys[i]))
                        dictValue.Add(json.keys[i], json.list[i]);
                });
            }
            sipId = string.Empty;
            password= string.Empty;
            try
            {
                // list[0] is the single value written by SaveAllIps. An absent key or an empty
                // array throws, and the catch leaves "".
                sipId = dictValue["sipId"].list[0].str;
            }
            catch
            {
            }
            try
            {
                password = dictValue["password"].list[0].str;
            }
            catch
            {
            }
            // A record without "ip" throws out of this method, and the caller's catch then skips
            // the whole profile.
            JSONObject listIPs = dictValue["ip"];

            var listIps = new List<string>();
            foreach (var item in listIPs.list)
            {
                // Each item is one server's JSON. ReplaceToText restores its quotes and braces
                // before ParseJsonIP parses it.
                TryCatchMethod.ActionTryCatch(() => { listIps.Add(ReplaceToText(item.str)); });
            }
            return listIps;
        }

        /// <summary>
        /// Saves the list of profile names, then lets RedundancyConnection fix the active server.
        /// An empty list writes nothing.
        /// </summary>
        public void SaveServerProfileKeys()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                // The profile names in the order RedundancyConnection gives them. ReadAllServers
                // later reads the profiles back in the same order.
                var list = RedundancyConnection.GetAllServersProfile();
                if (list.Count>0)
                {
                    string result = CreateJSONString(list);

                    SetString(result, IDServerProfileKeys, "ServerProfileKeys");
                    SynchronizeDataValues();
                }
                // Runs whether or not anything was written, so the active server is checked again
                // after each call.
                RedundancyConnection.ValidateActiveServer();
            });
        }

        /// <summary>
        /// Profile to make active after loading; the base returns "".
        /// </summary>
        public virtual string ProfileName {
            get
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Returns true only if the connection type changed, in which case the profile is saved
        /// again.
        /// </summary>
        public bool SetServerConnectionType(string profileName, string serverName, bool tls)
        {
            bool res = false;
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (RedundancyConnection.SetConnectionType(profileName, serverName, tls))
                {
                    // Saving rewrites the JSON of every server in the profile, not only the one
                    // whose connection type changed.
                    SaveAllIps(profileName);
                    res = true;

                }
            });
            return res;
        }

        public void RemoveServer(string serverName, string profileName)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                RedundancyConnection.RemoveServer(serverName, profileName);
                SaveAllIps(profileName);
            });
        }

        /// <summary>
        /// Removes the profile, clears its server list key, then saves the remaining profile names.
        /// </summary>
        public void RemoveProvile(string profileName)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                // The profile is removed in memory first, so the SaveServerProfileKeys call below
                // no longer lists it.
                RedundancyConnection.RemoveProfile(profileName);
                // The profile's server list key is overwritten with an empty string.
                // ReadServerList stops at its empty check if this key is ever read again.
                SetString("", IDlistServersKey + profileName, 
                    "RemoveProvile" );
                SaveServerProfileKeys();
                RedundancyConnection.ValidateActiveServer();
            });
        }

        /// <summary>
        /// The old single-list format is migrated before the per-profile lists are read. The old
        /// list is only used when no servers exist yet.
        /// </summary>
        public void ReadAllServers()
        {
            //тут мы еще добавляем данные новых серверов из старого ключа ReadAllServersOld
            ReadAllServersOld();
            // Runs after the old-format import, so servers imported from the old keys are already
            // in RedundancyConnection when the new lists are read.
            TryCatchMethod.ActionTryCatch(() => { 
                string prefsKeyActiveTask = IDServerProfileKeys;
                string prefsValue = StringForKey(prefsKeyActiveTask); 
                // The null-conditional Trim covers a subclass whose StringForKey returns null.
                prefsValue = prefsValue?.Trim();
                if (string.IsNullOrEmpty(prefsValue))
                {
                    return;
                }

                // The profile list uses the brace-wrapped string format, so the one-argument
                // ParseJsonServerListKeys reads it.
                var listProfiles = ParseJsonServerListKeys(prefsValue);
                foreach (var profile in listProfiles)
                {
                    // Each profile is loaded on its own. ReadServerList wraps its work, so one
                    // broken profile does not stop the others.
                    ReadServerList(profile);
                }
                // ProfileName comes from the subclass. The base gives "", and the choice is then
                // passed to ValidateActiveServer.
                RedundancyConnection.ActiveProfileName = ProfileName;
                RedundancyConnection.ValidateActiveServer();

            });
        }

        /// <summary>
        /// Loads one profile's servers, then applies its stored user and password by renaming the
        /// profile to itself.
        /// </summary>
        private void ReadServerList(string profileName)
        {
            TryCatchMethod.ActionTryCatch(() => {
                if (string.IsNullOrEmpty(profileName))
                {
                    return;
                }
                // Example: profile "Main" is read from "IDlistServersKeyMain", the same key
                // SaveAllIps writes.
                string prefsKeyActiveTask = IDlistServersKey + profileName;
                string prefsValue = StringForKey(prefsKeyActiveTask);


                if (string.IsNullOrEmpty(prefsValue))
                {
                    return;
                }
                var listData = ParseJsonServerListKeys(prefsValue, out string sipId, out string password);
                foreach (string prefsValueIp in listData)
                {
                    TryCatchMethod.ActionTryCatch(() =>
                        {
                            // profileName is passed on, so each server is restored into the
                            // profile it was saved under.
                            ParseJsonIP(prefsValueIp, profileName);
                        });
                }
                RedundancyConnection.RenameProfileName(profileName,
                    profileName, sipId, password);

            });
        }

        /// <summary>
        /// One-time wipe of the stored task list. A version marker is stored under SipValue +
        /// "IDlistClear", and once it matches the wipe is skipped.
        /// </summary>
        protected void ClearTasks(string prefsKey)
        {
            TryCatchMethod.ActionTryCatch(() => {
               
                // The marker key starts with SipValue, so each account is wiped once on its own.
                string idCode = SipValue + "IDlistClear";
                string clearValue = StringForKey(idCode);
                TryCatchMethod.ActionTryCatch(() => {
                    clearValue = clearValue?.Trim();
                });
                // Any stored value other than the current marker, including no value at all,
                // triggers the wipe. After that the marker matches, and later reads keep the task
                // list.
                if (clearValue != "2.0.120")
                {
                    // A single space is how this class stores "empty". Readers trim it to "" and
                    // treat it as nothing stored.
                    SetString(" ", prefsKey, "");
                    SetString("2.0.120", idCode, "ClearTasks");
                    SynchronizeDataValues();
                }
            });
        }

        /// <summary>
        /// Restores a task from the per-field single-item arrays written by SaveDataTask. A task
        /// with the same id is replaced.
        /// </summary>
        protected void ParseJsonTask(string jsonString, string taskId)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                JSONObject json = new JSONObject(jsonString);
                System.Collections.Generic.SortedDictionary<string, JSONObject> dictValue = new System.Collections.Generic.SortedDictionary<string, JSONObject>();
                for (int i = 0; i < json.list.Count; i++)
                {
                    if (!dictValue.ContainsKey(json.keys[i]))
                        dictValue.Add(json.keys[i], json.list[i]);
                }

                // Defaults used for fields that are missing from the record or fail to convert.
                string timeStart = "";
                string timeEnd = "";
                string text = "";
                int state = 0;
                string taskAliasName = string.Empty;
                bool completed = false;
                bool newTask = false;
                int currentTypeCell = 0;
                string id = "";
                string userName = "";


                TryCatchMethod.ActionTryCatch(() =>
                {
                    // Each field is a one-item array written by SaveDataTask, so list[0] holds its
                    // value. A missing field throws inside its wrapper and leaves the default.
                    JSONObject listStr = dictValue["timeStart"];
                    timeStart = ReplaceToText(listStr.list[0].str);
                });
                TryCatchMethod.ActionTryCatch(() =>
                {
                    JSONObject listStr = dictValue["timeEnd"];
                    timeEnd = ReplaceToText(listStr.list[0].str);
                });
                TryCatchMethod.ActionTryCatch(() =>
                {
                    JSONObject listStr = dictValue["text"];
                    text = ReplaceToText(listStr.list[0].str);
                });
                TryCatchMethod.ActionTryCatch(() =>
                {
                    JSONObject listStr = dictValue["state"];
                    // state is a JobStateType number. Text that is not a number leaves 0.
                    state = Convert.ToInt32(listStr.list[0].str);
                });
                TryCatchMethod.ActionTryCatch(() =>
                {
                    JSONObject listStr = dictValue["completed"];
                    // Flags are compared with "1". "0" or any other text reads as false.
                    completed = listStr.list[0].str == "1";
                });
                TryCatchMethod.ActionTryCatch(() =>
                {
                    JSONObject listStr = dictValue["newTask"];
                    newTask = listStr.list[0].str == "1";
                });
                TryCatchMethod.ActionTryCatch(() =>
                {
                    if (dictValue.ContainsKey("taskAliasName"))
                    {
                        taskAliasName = dictValue["taskAliasName"].list[0].str;
                    }
                });
                // Older records carry the alias under "statusNameLog". It is used only when
                // "taskAliasName" is missing or empty.
                TryCatchMethod.ActionTryCatch(() =>
                {
                    if (string.IsNullOrEmpty(taskAliasName))
                    {
                        if (dictValue.ContainsKey("statusNameLog"))
                        {
                            taskAliasName = ReplaceToText(dictValue["statusNameLog"].list[0].str);
                        }
                    }
                });

                TryCatchMethod.ActionTryCatch(() =>
                {
                    JSONObject listStr = dictValue["currentTypeCell"];
                    // The stored number is cast to TypeSwich and becomes the task's UserType.
                    currentTypeCell = Convert.ToInt32(listStr.list[0].str);
                });
                TryCatchMethod.ActionTryCatch(() =>
                {
                    JSONObject listStr = dictValue["id"];
                    id = ReplaceToText(listStr.list[0].str);
                });
                TryCatchMethod.ActionTryCatch(() =>
                {
                    JSONObject listStr = dictValue["userName"];
                    userName = ReplaceToText(listStr.list[0].str);
                });

                // TaskId comes from the key map, not from the record. The record's "id" field
                // holds the user id.
                TaskType task = new TaskType
                {
                    TimeStart = timeStart,
                    TimeEnd = timeEnd,
                    TaskId = taskId,
                    Message = text,
                    Name = taskAliasName,
                    New = newTask,
                    State = (JobStateType)state,
                    UserType = (TypeSwich)currentTypeCell,
                    UserId = id,
                    UserName = userName,
                    Completed = completed
                };
                // Removing and then adding replaces any task already loaded under this id instead
                // of letting Add throw.
                if (AppData.Tasks.ContainsKey(taskId))
                {
                    AppData.Tasks.Remove(taskId);
                }

                AppData.Tasks.Add(taskId, task);
            });
        }

        /// <summary>
        /// The marker check runs before the list is read, so a device without the current marker
        /// starts with no tasks.
        /// </summary>
        protected void ReadTasks()
        {
            TryCatchMethod.ActionTryCatch(() => {
                // The key map is rebuilt from storage on each read. Ids that are no longer stored
                // therefore leave the map.
                _taskKeys.Clear();
                string prefsKeyActiveTask = SipValue + "IDlistTaskKeys";
                ClearTasks(prefsKeyActiveTask);
                string prefsValue = StringForKey(prefsKeyActiveTask);
                TryCatchMethod.ActionTryCatch(() =>
                {
                    prefsValue = prefsValue?.Trim();
                });
                if (string.IsNullOrEmpty(prefsValue))
                {
                    return;
                }

                // Fills _taskKeys with each stored id and its SipValue + "TaskId=" key.
                ParseJsonTaskKeys(prefsValue);

                foreach (var key in _taskKeys)
                {
                    TryCatchMethod.ActionTryCatch(() =>
                    {
                        // A single space left by SaveDataTask for a removed task trims to empty,
                        // and that task is skipped.
                        string prefsValueChannel = StringForKey(key.Value);
                        prefsValueChannel = prefsValueChannel?.Trim();
                        if (!string.IsNullOrEmpty(prefsValueChannel))
                        {
                            ParseJsonTask(prefsValueChannel, key.Key);
                        }
                    });
                }
            });
        }

        protected void ClearAllTask()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                _taskKeys.Clear();
                AppData.Tasks.Clear();
            });
        }

        /// <summary>
        /// An empty key map writes nothing, so after the last task is removed the old list stays in
        /// settings.
        /// </summary>
        protected void SaveTaskKeys()
        {
            TryCatchMethod.ActionTryCatch(() => {
                Dictionary<string, List<string>> values = new Dictionary<string, List<string>>();
                System.Collections.Generic.List<string> keys = new System.Collections.Generic.List<string>();
                // Ids are listed in the key map's order, and ParseJsonTaskKeys adds them back in
                // that order.
                foreach (var cS in _taskKeys.Keys)
                {
                    keys.Add(cS);
                }

                if (keys.Count > 0)
                {
                    // Written as {"keys": [...]}, which ParseJsonTaskKeys reads back.
                    values.Add("keys", keys);
                    string result = CreateJSONString(values);
                    SetString(result, SipValue + "IDlistTaskKeys", "SaveTaskKeys");
                    SynchronizeDataValues();
                }
            });
        }

        /// <summary>
        /// Registers the task key once and always rewrites the task data.
        /// </summary>
        public void AddTask(string taskId)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                // Example: SipValue "100" and task "7" give the key "100TaskId=7".
                string prefsValue = SipValue + "TaskId=" + taskId;

                if (!_taskKeys.ContainsKey(taskId))
                {
                    _taskKeys.Add(taskId, prefsValue);
                    SaveTaskKeys(); 
                }
                // The key is passed on, so SaveDataTask does not need to look it up again in
                // _taskKeys.
                SaveDataTask(taskId, prefsValue);
            });
        }

        /// <summary>
        /// Called after the task is gone from AppData.Tasks, so SaveDataTask blanks its stored
        /// value.
        /// </summary>
        public void RemoveTask(string taskName)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (_taskKeys.ContainsKey(taskName))
                {
                    string prefsValue = _taskKeys[taskName];
                    // The key is taken out before SaveTaskKeys runs, so the saved list no longer
                    // names this task.
                    _taskKeys.Remove(taskName);
                    SaveTaskKeys();
                    SaveDataTask(taskName, prefsValue);
                }
            });
        }


        /// <summary>
        /// Keys are added with Add, so a repeated id throws, and the ids after it are lost to the
        /// catch.
        /// </summary>
        protected void ParseJsonTaskKeys(string jsonString)
        {
            TryCatchMethod.ActionTryCatch(() => {
                JSONObject json = new JSONObject(jsonString);
                System.Collections.Generic.SortedDictionary<string, JSONObject> dictValue = new System.Collections.Generic.SortedDictionary<string, JSONObject>();
                for (int i = 0; i < json.list.Count; i++)
                {
                    if (!dictValue.ContainsKey(json.keys[i]))
                        dictValue.Add(json.keys[i], json.list[i]);
                }
                JSONObject channelJson = dictValue["keys"];
                for (int i = 0; i < channelJson.list.Count; i++)
                {
                    // channelJson[i] and channelJson.list[i] refer to the same element. The value
                    // key is rebuilt as SipValue + "TaskId=" + id rather than read from storage.
                    _taskKeys.Add(channelJson[i].str, SipValue + "TaskId=" + channelJson.list[i].str);
                }
              
            });
        }
         
        /// <summary>
        /// If the task is no longer in AppData.Tasks, its stored value is blanked instead of
        /// written. With no valueKey given, the key is looked up in _taskKeys.
        /// </summary>
        public void SaveDataTask(string taskId, string valueKey = "")
        {
            TryCatchMethod.ActionTryCatch(() =>
            {

                if (!AppData.Tasks.ContainsKey(taskId))
                {
                    // A single space marks the task as removed. ReadTasks trims it to empty and
                    // skips that key.
                    SetString(" ", valueKey, "SaveDataTask");
                    SynchronizeDataValues();
                    return;
                }

                if (string.IsNullOrEmpty(valueKey))
                {
                    if (_taskKeys.ContainsKey(taskId))
                    {
                        valueKey = _taskKeys[taskId];
                    }
                }

                string timeStart = "";
                string timeEnd = "";
                string message = "";
                string state = "";
                string name = "";
                string newTask = "";
                string completed = "";
                string id = "";
                string userName = "";
                string currentTypeItem = "";

                timeStart = AppData.Tasks[taskId].TimeStart;
                timeEnd = AppData.Tasks[taskId].TimeEnd;
                message = AppData.Tasks[taskId].Message;
                // Enums are stored as their integer values, and ParseJsonTask reads them back with
                // Convert.ToInt32 and a cast.
                state = ((int)AppData.Tasks[taskId].State).ToString();
                completed = AppData.Tasks[taskId].Completed ? "1" : "0";
                newTask = AppData.Tasks[taskId].New ? "1" : "0";
                name = AppData.Tasks[taskId].Name;
                userName = AppData.Tasks[taskId].UserName;
                id = AppData.Tasks[taskId].UserId;
                currentTypeItem = ((int)AppData.Tasks[taskId].UserType).ToString();

                // Each field is a one-item array, and ParseJsonTask reads list[0] of each. The
                // alias is saved under "taskAliasName", which ParseJsonTask checks before
                // "statusNameLog".
                Dictionary<string, List<string>> values = new Dictionary<string, List<string>>
                {
                    { "timeStart", new List<string> { timeStart } },
                    { "timeEnd", new List<string> { timeEnd } },
                    { "taskAliasName", new List<string> { name } },
                    { "text", new List<string> { message } },
                    { "state", new List<string> { state } },
                    { "completed", new List<string> { completed } },
                    { "userName", new List<string> { userName } },
                    { "id", new List<string> { id } },
                    { "currentTypeCell",new List<string> { currentTypeItem } },
                    { "newTask", new List<string> { newTask } }
                };
                string result = CreateJSONString(values);
                SetString(result, valueKey, "SaveDataTask");
                SynchronizeDataValues();

            });
        }



        /// <summary>
        /// Reads recent calls only once per run. The static RecentCallsControllerBase.Read flag is
        /// set before reading, so a failed read is not retried.
        /// </summary>
        protected virtual  System.Collections.Generic.List<RecentCallsType> ReadRecentRoot()
        {
            // Returned empty when recents were already read in this run or when nothing is stored.
            System.Collections.Generic.List<RecentCallsType> recents = new System.Collections.Generic.List<RecentCallsType>();
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (RecentCallsControllerBase.Read)
                {
                    return;
                }
                RecentCallsControllerBase.Read = true;

                string prefsKeyActiveTask = SipValue + "IDRecentKeys";

                // Unlike most readers here, the value is not trimmed. A stored single space
                // therefore goes on to ParseJsonRecent, which finds no fields and returns an empty
                // list.
                string prefsValue = StringForKey(prefsKeyActiveTask); 

                if (string.IsNullOrEmpty(prefsValue))
                {
                    return;
                }
                recents = ParseJsonRecent(prefsValue);
            });
            return recents;
        }
        /// <summary>
        /// Field names of the column-wise recent-call record. SaveRecent and ParseJsonRecent both
        /// use them, so changing one changes the stored format and older data no longer matches.
        /// </summary>
        string KeyDate = "Date";
        string KeyEventType = "EventType";
        string KeyCallsEnum = "CallsEnum";
        string KeyDuration = "Duration";
        string KeyNew = "New";
        string KeyItem = "Item"; 
        string KeySpeakers = "Speakers";
        string KeyVoiceSpeakers = "VoiceSpeakers";
        string KeyVoicePath = "VoicePath";
        /// <summary>
        /// Recents are stored column-wise, one array per field, where index i across all arrays
        /// forms one call. For example, EventType[2] and Date[2] belong to the same entry.
        /// </summary>
        protected System.Collections.Generic.List<RecentCallsType> ParseJsonRecent(string jsonString)
        {
            var list = new System.Collections.Generic.List<RecentCallsType>();
            TryCatchMethod.ActionTryCatch(() =>
            {
                JSONObject json = new JSONObject(jsonString);
                System.Collections.Generic.SortedDictionary<string, JSONObject> dictValue = new System.Collections.Generic.SortedDictionary<string, JSONObject>();

                if (json.list != null)
                {
                    for (int i = 0; i < json.list.Count; i++)
                    {
                        if (!dictValue.ContainsKey(json.keys[i]))
                            dictValue.Add(json.keys[i], json.list[i]);
                    }
                }

                // Empty or unreadable text leaves no fields, and the empty list is returned.
                if (dictValue.Count == 0)
                {
                    return;
                }
                // EventType, CallsEnum, Date, Duration, Item and Speakers are required. If any of
                // them is missing the lookup throws, and no entries are returned. New,
                // VoiceSpeakers and VoicePath are optional.
                var EventTypeJson = dictValue[KeyEventType];
                var CallsEnumJson = dictValue[KeyCallsEnum];
                var DateJson = dictValue[KeyDate];
                var DurationJson = dictValue[KeyDuration];
                JSONObject New = null;
                // "New" may be missing in older data. In that case every entry reads as not new.
                try
                {
                    New = dictValue[KeyNew];
                }
                catch
                {
                }
                var ItemJson = dictValue[KeyItem];
                 
                var SpeakerJson = dictValue[KeySpeakers];
                // The EventType array sets the count. A shorter sibling array throws, and the
                // entries already built are kept.
                for (int i = 0; i < EventTypeJson.list.Count; i++)
                {
                    // CallsEnum and EventType are stored as integer text and cast back to
                    // RecentCallsEnum and CallsEventType below.
                    int CallsEnum = Convert.ToInt32(CallsEnumJson.list[i].str);
                    int EventType = Convert.ToInt32(EventTypeJson.list[i].str);
                    string Date = ReplaceToText(DateJson.list[i].str);
                    string Duration = ReplaceToText(DurationJson.list[i].str);
                    bool isNew = false;
                    try
                    {
                        isNew = ReplaceToText(New.list[i].str) == "1";
                    }
                    catch
                    { }

                    string item = ReplaceToText(ItemJson.list[i].str);

                    var speakers = new Dictionary<string, MessageKeyType>();
                    var records=new System.Collections.Generic.List<RecordType>();

                    TryCatchMethod.ActionTryCatch(() => {
                        if (dictValue.ContainsKey(KeyVoiceSpeakers))
                        {
                            JSONObject VoiceSpeakerJson = dictValue[KeyVoiceSpeakers];
                            // VoicePath is read whenever VoiceSpeakers exists. If VoicePath is
                            // missing, the lookup throws inside the wrapper and this entry gets no
                            // records.
                            JSONObject VoicePathJson = dictValue[KeyVoicePath];

                            TryCatchMethod.ActionTryCatch(() => { 
                                // Each voice cell is itself a brace-wrapped string list. Paths and
                                // speakers pair by index, and a path without a speaker is skipped.
                                var pathList = ParseJsonServerListKeys(ReplaceToText(VoicePathJson.list[i].str));
                                var speakerList = ParseJsonServerListKeys(ReplaceToText(VoiceSpeakerJson.list[i].str));
                                for (int j = 0; j < pathList.Count; j++)
                                {
                                    TryCatchMethod.ActionTryCatch(()=> {
                                        MessageKeyType key = CustomizeData.GetMessageKeyByMessageId(speakerList[j]);
                                        records.Add(new RecordType()
                                        {
                                            PathRecord=pathList[j],
                                            User=key
                                        });
                                    });
                                }
                            });
                        }
                    });
                    TryCatchMethod.ActionTryCatch(() => {
                        // The speaker cell is a brace-wrapped list stored inside a column, so it
                        // is unescaped twice: ReplaceToText on the cell restores the list text,
                        // and ParseJsonServerListKeys unescapes each item.
                        foreach (var speaker in ParseJsonServerListKeys(ReplaceToText(SpeakerJson.list[i].str)))
                        {
                            TryCatchMethod.ActionTryCatch(() =>
                            {
                                MessageKeyType key = CustomizeData.GetMessageKeyByMessageId(speaker);
                                string id = CustomizeData.GetRecentId(key);
                                // Speakers are keyed by GetRecentId, so a speaker listed twice is
                                // kept once.
                                if (!speakers.ContainsKey(id))
                                {
                                    speakers.Add(id, key);
                                }
                            });
                        }
                    });

                    // The stored item id is turned back into a chat key, and the chat id and
                    // history key are derived from that key.
                    MessageKeyType mkt = CustomizeData.GetMessageKeyByMessageId(item);
                    string chatId = CustomizeData.GetMessageId(mkt);


                    RecentCallsEnum callsEnum = (RecentCallsEnum)CallsEnum;
                    string keyHistory = CustomizeData.GetKeyHistory(mkt, callsEnum);


                    // Duration is written by SaveRecent with the same "G" format and culture. Date
                    // is written by AppData.DataTimeToString and must also parse with "G" here. A
                    // value that fails to parse ends the loop and keeps the entries built so far.
                    list.Add(new RecentCallsType()
                    {
                        CallsEnum = callsEnum,
                        EventType = (CallsEventType)EventType,
                        Date = DateTime.ParseExact(Date, "G", AppData.Culture),
                        Duration = TimeSpan.ParseExact(Duration, "G", AppData.Culture),
                        New = isNew,
                        Item = mkt,
                        Speakers = speakers,
                        Key=keyHistory,
                        Id=chatId,
                        Records= records
                    });
                } 
            });
            return list;
        }

        /// <summary>
        /// The current account id from RedundancyConnection. It starts most per-account keys, so
        /// after it changes the same methods read and write a different account's data.
        /// </summary>
        protected string SipValue
        {
            get
            {
                return RedundancyConnection.SipValue;
            }
        }



        /// <summary>
        /// Hook that turns a recording path into the form SaveRecent stores. The base keeps the
        /// path unchanged.
        /// </summary>
        public virtual string GetRefPath(string path) {
            return path;
        }

        /// <summary>
        /// Saves recent calls column-wise under sipValue + "IDRecentKeys", falling back to the
        /// current SipValue. A null or empty list stores a blank.
        /// </summary>
        public void SaveRecent(System.Collections.Generic.List<RecentCallsType> list, string sipValue)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                 
                // Passing a sipValue saves the history under that account instead of the current
                // one.
                if (string.IsNullOrEmpty(sipValue))
                {
                    sipValue = SipValue;
                }
                string prefsKeyActiveTask = sipValue + "IDRecentKeys";

                if (list == null || list.Count == 0)
                {
                    // A single space is stored for an empty history. ReadRecentRoot does not trim
                    // it, and ParseJsonRecent then yields no entries.
                    SetString(" ", prefsKeyActiveTask, "SaveRecent");
                    SynchronizeDataValues();
                    return;
                }

                // All nine columns start empty, and each saved entry adds one value to every
                // column. This keeps index i aligned across columns, which ParseJsonRecent relies
                // on.
                Dictionary<string, List<string>> values = new Dictionary<string, List<string>>
                {
                    { KeyEventType, new List<string>() },
                    { KeyCallsEnum, new List<string>() },
                    { KeyDate, new List<string>() },
                    { KeyDuration, new List<string>() },
                    { KeyNew, new List<string>() },
                    { KeyItem, new List<string>() },
                    { KeySpeakers, new List<string>() },
                    { KeyVoiceSpeakers, new List<string>() },
                    { KeyVoicePath, new List<string>() }
                };

                for (int i = 0; i < list.Count; i++)
                {
                    // Removed entries and date-separator rows are not saved.
                    if (list[i].Removed || list[i].DateItem)
                    {
                        continue;
                    }
                    string et = ((int)list[i].EventType).ToString();
                    values[KeyEventType].Add(et);
                    string ce = ((int)list[i].CallsEnum).ToString();

                    values[KeyCallsEnum].Add(ce);
                    string date = AppData.DataTimeToString(list[i].Date);
                    values[KeyDate].Add(date);
                    string durationStr = list[i].Duration.ToString("G", AppData.Culture);
                    values[KeyDuration].Add(durationStr);
                    string isNewC = list[i].New ? "1" : "0";
                    values[KeyNew].Add(isNewC);

                    // The item and speakers are stored as recent ids. ParseJsonRecent turns them
                    // back into keys with GetMessageKeyByMessageId.
                    string item = CustomizeData.GetRecentId(list[i].Item);
                    values[KeyItem].Add(item);

                    var listSpeakers = new List<string>();
                    foreach (var val in list[i].Speakers.Values)
                    {
                        listSpeakers.Add(CustomizeData.GetRecentId(val));
                    }
                    // The speaker list is stored as a brace-wrapped string list that fills one
                    // cell of the Speakers column.
                    string speaker = CreateJSONString(listSpeakers);
                    values[KeySpeakers].Add(speaker);
                     
                    
                    var listVoicePath = new List<string>();
                    var listVoiceSpeaker = new List<string>();
                    foreach (var v in list[i].Records)
                    {
                        var path = v.PathRecord;
                        // The path is stored in the form GetRefPath returns, so a subclass
                        // controls how recording paths are kept.
                        var pathRef = GetRefPath(path);
                        listVoicePath.Add(pathRef);
                        listVoiceSpeaker.Add(CustomizeData.GetRecentId(v.User));
                    }


                    // Recording paths and speakers go into two lists that are paired by index when
                    // read, so they must stay the same length.
                    string voicePathStr = CreateJSONString(listVoicePath);
                    string voiceSpeaker = CreateJSONString(listVoiceSpeaker);
                    values[KeyVoiceSpeakers].Add(voiceSpeaker);
                    values[KeyVoicePath].Add(voicePathStr);
                }


                // values always holds nine columns, so this blank branch is never taken.
                if (values.Count == 0)
                {
                    SetString(" ", prefsKeyActiveTask, "SaveRecent");
                    SynchronizeDataValues();
                    return;
                }

                // Example with one entry: each column is a one-item array that keeps its trailing
                // comma, giving {"EventType": ["1",],"CallsEnum": ["2",],...}. The comma after the
                // last column is removed.
                string result = CreateJSONString(values); 

                SetString(result, prefsKeyActiveTask, "SaveRecent");
                SynchronizeDataValues();
            });
        }

        public virtual MessageLeaveType MesageHistory  {
           get {
                return MessageLeaveType.Never;
            }
        }

        /// <summary>
        /// Reads the stored value on every get. Negative values read as 0.
        /// </summary>
        public int PinIndex
        {
            get
            {
                // Stored in the top-level store under "PinIndex", not per account, so every
                // account shares one pin value.
                _pinIndex = IntForKey("PinIndex");
                if (_pinIndex < 0)
                {
                    _pinIndex = 0;
                }
                return _pinIndex;

            }
            set
            {
                _pinIndex = value;
                // The value is written as given. Negative values are clamped to 0 only when read.
                SetInt(_pinIndex, "PinIndex", "");

            }
        }

        /// <summary>
        /// Attachment delivery info is kept only from protocol version 11 onward. Keys are
        /// lower-cased, and entries already in memory win.
        /// </summary>
        public void ReadAttaches()
        {
            TryCatchMethod.ActionTryCatch(() =>
           {
               if (AppData.CurrentProtocolVersion < 11)
               {
                   return;
               }

               // Per-account key written by SaveAttachState.
               string prefsKeyActiveTask = SipValue + "IDlistAttachKeys";
               string prefsValue = StringForKey(prefsKeyActiveTask);
               TryCatchMethod.ActionTryCatch(() =>
               {
                   prefsValue = prefsValue?.Trim();
               });
               if (string.IsNullOrEmpty(prefsValue))
               {
                   return;
               }

               TryCatchMethod.ActionTryCatch(() =>
              {
                  JSONObject json = new JSONObject(prefsValue);
                  System.Collections.Generic.SortedDictionary<string, JSONObject> dictValue = new System.Collections.Generic.SortedDictionary<string, JSONObject>();
                  for (int i = 0; i < json.list.Count; i++)
                  {
                      if (!dictValue.ContainsKey(json.keys[i]))
                          dictValue.Add(json.keys[i], json.list[i]);
                  }

                  // keys, valuesID and valuesUUID are parallel arrays, so entry i pairs key i with
                  // chat id i and message UUID i. A shorter sibling array makes that entry throw
                  // inside its wrapper and skips it.
                  JSONObject typeJsonKeys = dictValue["keys"];
                  JSONObject typeJsonValuesId = dictValue["valuesID"];
                  JSONObject typeJsonValuesUuid = dictValue["valuesUUID"];

                  for (int i = 0; i < typeJsonKeys.list.Count; i++)
                  {
                      TryCatchMethod.ActionTryCatch(() =>
                     {
                         // Keys are lower-cased on read, so stored keys that differ only in case
                         // become one entry, and the first one wins.
                         string key = typeJsonKeys.list[i].str.ToLowerInvariant();
                         if (!AppData.MessagesAttachState.ContainsKey(key))
                         {
                             AppData.MessagesAttachState.Add(key, new AppData.AttachInfo()
                             {
                                 ChatId = typeJsonValuesId.list[i].str,
                                 MessageUUID = typeJsonValuesUuid.list[i].str,
                                 ISender = false
                             });
                         }
                     });
                  }
              });
           });
        }

        /// <summary>
        /// Imports one chat's message record. An unknown chat is created from the record's header
        /// and saved in full. For a known chat, only messages whose id was changed by AddMessage
        /// are saved again.
        /// </summary>
        protected void ParseJsonMessages(string jsonString, string chatId)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (string.IsNullOrEmpty(chatId))
                {
                    return;
                }

                // The second argument is passed through to the JSONObject parser as given; its
                // meaning is not stated here.
                JSONObject json = new JSONObject(jsonString, -6);
                // A plain Dictionary is used here instead of a SortedDictionary. The first
                // occurrence of each key still wins.
                Dictionary<string, JSONObject> dictValue = new Dictionary<string, JSONObject>();
                for (int i = 0; i < json.list.Count; i++)
                {
                    string key = json.keys[i];
                    if (!dictValue.ContainsKey(key))
                        dictValue.Add(key, json.list[i]);
                }

                System.Collections.Generic.List<MessageType> messages = new System.Collections.Generic.List<MessageType>();
                // UserMessages is the array that SaveMessage writes. Each element is one message
                // object.
                var jsonMessage = dictValue["UserMessages"];
                for (int i = 0; i < jsonMessage.list.Count; i++)
                {
                    TryCatchMethod.ActionTryCatch(() =>
                    {
                        // A message that fails to parse is skipped, and the others in the array
                        // are still added.
                        MessageType message = ReadInfoFromMessage(jsonMessage.list[i]);
                        messages.Add(message);
                    });
                }
                var chat = AppData.GetChat(chatId);
                // A chat that is not loaded yet is built from the header fields stored alongside
                // the messages, where present. Missing fields stay empty.
                if (chat == null)
                {
                    string targetSystem = string.Empty;
                    string systensName = string.Empty;
                    string chatName = string.Empty;
                    string chatIco = string.Empty;
                    string lastMessage = string.Empty;
                    string strDate = string.Empty;
                    if (dictValue.ContainsKey("targetSystems"))
                    {
                        targetSystem = ReplaceToText(dictValue["targetSystems"].str);
                    }
                    if (dictValue.ContainsKey("systemsName"))
                    {
                        systensName = ReplaceToText(dictValue["systemsName"].str);
                    }
                    if (dictValue.ContainsKey("name"))
                    {
                        chatName = ReplaceToText(dictValue["name"].str);
                    }
                    if (dictValue.ContainsKey("icon"))
                    {
                        chatIco = ReplaceToText(dictValue["icon"].str);
                    }
                    if (dictValue.ContainsKey("LastMessageKey"))
                    {
                        lastMessage = ReplaceToText(dictValue["LastMessageKey"].str);
                    }
                    if (dictValue.ContainsKey("dates"))
                    {
                        strDate = ReplaceToText(dictValue["dates"].str);
                    }

                    // The chat key is derived from the chat id, not from stored fields.
                    MessageKeyType mtk = CustomizeData.GetMessageKeyByMessageId(chatId);

                    MesagesUserType mut = new MesagesUserType
                    {
                        UserIco = chatIco,
                        TargetSystem = targetSystem,
                        Mkt = mtk,
                        ServerName = systensName,
                        Archive = false,
                        Mute = false,
                        Pin = 0,
                        ChatName = chatName,
                        ExistInServer = false,
                        Date = strDate,
                        LastMessage = lastMessage
                    };
                    AppData.AddChat(chatId, mut);
                    chat = AppData.GetChat(chatId);
                    foreach (var messag in messages)
                    {
                        // AddMessage returns the id under which it stored the message, and that id
                        // is what gets saved.
                        string id = chat.AddMessage(messag.UUID, messag, false, false);
                        SaveMessage(chatId, id);
                    }
                    SaveChatInfo(chatId);
                    SaveChatMessId(chatId);
                }
                else
                {
                    foreach (var messag in messages)
                    {
                        string id = chat.AddMessage(messag.UUID, messag, false, false);
                        // When AddMessage keeps the record's own UUID, nothing is written, because
                        // the stored record already matches.
                        if (messag.UUID != id)
                            SaveMessage(chatId, id);
                    }
                }
            });
        }

        /// <summary>
        /// Restores a chat header from its "IDChat" key. Chats that already exist are left as they
        /// are.
        /// </summary>
        protected void ReadChatInfo(string chatId, string keyChat)
        {
            if (string.IsNullOrEmpty(chatId))
            {
                return;
            }

            // The header is stored in the sub-store named by its own key, which is the same key
            // SaveChatInfo passes as both key and mainKey.
            var jsonChatValue = StringForKey(keyChat, keyChat);
            if (string.IsNullOrEmpty(jsonChatValue))
            {
                return;
            }

            JSONObject json = new JSONObject(jsonChatValue);

            string targetSystem = "";
            string systemName = "";
            string icon = "";
            string name = "";
            string chatName = "";
            // The default date is the current UTC time text, used when DTKey is missing.
            string date = AppData.DataTimeNowUTCStr;
            bool mute = false;
            bool archive = false;
            int pin = 0;
            bool oldProtocol = false;
            string lastMessage = string.Empty;
            string uniqueKey = "";
            TypeSwich typeUser = TypeSwich.None;
            string userName = string.Empty;
            Dictionary<string, string> dictValue = new Dictionary<string, string>();

            for (int i = 0; i < json.list.Count; i++)
            {
                string key = json.keys[i];
                if (!dictValue.ContainsKey(key))
                {
                    JSONObject jsonSub = json.list[i];
                    dictValue.Add(json.keys[i], jsonSub.str);
                }
            }


            TryCatchMethod.ActionTryCatch(() =>
            {
                if (dictValue.ContainsKey("UniqueKeyKey"))
                {
                    uniqueKey = ReplaceToText(dictValue["UniqueKeyKey"]);
                }
            });
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (dictValue.ContainsKey("TypeUserKey"))
                {
                    typeUser = (TypeSwich)Convert.ToInt32(dictValue["TypeUserKey"]);
                }
            });
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (dictValue.ContainsKey("UserNameKey"))
                {
                    userName = ReplaceToText(dictValue["UserNameKey"]);
                }
            });
            // The key starts from the stored user type, unique key and user name.
            MessageKeyType mkt = new MessageKeyType() { TypeUser = typeUser,UniqueKey=uniqueKey,UserName=userName};
            // A numeric chat id keeps the key built from the stored fields. Any other id rebuilds
            // it from the id itself.
            TryCatchMethod.ActionTryCatch(() =>
            {
                try
                {
                    Convert.ToInt32(chatId);
                }
                catch
                {
                    mkt = CustomizeData.GetMessageKeyByMessageId(chatId);
                }
            });


            TryCatchMethod.ActionTryCatch(() =>
            {
                // SaveChatInfo writes "name" and "UserNameKey" from the same UserName, so this
                // normally restores the same value. A missing name leaves it "", and that empty
                // value replaces the one set above.
                name = ReplaceToText(dictValue["name"]);
            });
            mkt.UserName = name;

            TryCatchMethod.ActionTryCatch(() =>
            {
                if (dictValue.ContainsKey("ChatNameKey"))
                {
                    chatName = ReplaceToText(dictValue["ChatNameKey"]);
                }

            });
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (dictValue.ContainsKey("MuteKey"))
                {
                    mute = ReplaceToText(dictValue["MuteKey"]) == "1";
                }
            });
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (dictValue.ContainsKey("ArchiveKey"))
                {
                    archive = ReplaceToText(dictValue["ArchiveKey"]) == "1";
                }
            });
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (dictValue.ContainsKey("DTKey"))
                {
                    date = ReplaceToText(dictValue["DTKey"]);
                }
            });
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (dictValue.ContainsKey("PinKey"))
                {
                    pin = Convert.ToInt32(dictValue["PinKey"]);
                }
            });
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (dictValue.ContainsKey("LastMessageKey"))
                {
                    lastMessage = dictValue["LastMessageKey"];
                }
            });
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (dictValue.ContainsKey("ChatOldKey"))
                {
                    oldProtocol = dictValue["ChatOldKey"] == "1";
                }
            });
            // The chat is skipped when "targetSystems", "systemsName" or "icon" is missing,
            // because the lookup throws.
            targetSystem = ReplaceToText(dictValue["targetSystems"]);
            systemName = ReplaceToText(dictValue["systemsName"]);
            icon = ReplaceToText(dictValue["icon"]);
            // A chat is created only if it is not loaded yet. The pin, mute and archive state of a
            // chat already in memory are kept.
            if (AppData.GetChat(chatId) == null)
            {
                MesagesUserType mut = new MesagesUserType
                {
                    UserIco = icon,
                    TargetSystem = targetSystem,
                    Mkt = mkt,
                    ServerName = systemName,
                    Archive = archive,
                    Mute = mute,
                    Pin = pin,
                    ChatName = chatName,
                    ExistInServer = false,
                    Date = date,
                    LastMessage = lastMessage
                };
                AppData.AddChat(chatId, mut);
            }
        }


        /// <summary>
        /// Rebuilds one message from its stored fields. Old single-file fields are turned into an
        /// attachment entry.
        /// </summary>
        protected MessageType ReadInfoFromMessage(JSONObject jSON)
        {

            Dictionary<string, JSONObject> dictValueMess = new Dictionary<string, JSONObject>();
            for (int i = 0; i < jSON.list.Count; i++)
            {
                string key = jSON.keys[i];
                if (!dictValueMess.ContainsKey(key))
                    dictValueMess.Add(key, jSON.list[i]);
            }

            string uuid = string.Empty;

            string uuidReply = string.Empty;
            string message = string.Empty;
            string date = string.Empty;
            string messageImagePathStr = string.Empty;
            string idRaido = string.Empty;
            string nameRadio = string.Empty;
            bool senders = false;
            bool sended = false;
            bool messageOld = false;
            bool messageAttachOld = false;

            bool dontRead = false;
            string reason = "";
            long requestId = 0;

            Dictionary<string, OpenFileResultType> attachments = new Dictionary<string, OpenFileResultType>();

            // Each field is optional. An absent field keeps the default set above.
            if (dictValueMess.ContainsKey("messages"))
            {
                message = ReplaceToText(dictValueMess["messages"].str);
            }
            if (dictValueMess.ContainsKey("dates"))
            {
                date = ReplaceToText(dictValueMess["dates"].str);
            }

            if (dictValueMess.ContainsKey("idsRadio"))
            {
                idRaido = ReplaceToText(dictValueMess["idsRadio"].str);
            }
            if (dictValueMess.ContainsKey("namesRadio"))
            {
                nameRadio = ReplaceToText(dictValueMess["namesRadio"].str);
            }

            if (dictValueMess.ContainsKey("senders"))
            {
                // These three booleans are stored as "true" or "false" (bool.ToString
                // lower-cased), unlike the "1"/"0" flags used elsewhere.
                senders = ReplaceToText(dictValueMess["senders"].str) == "true";
            }

            if (dictValueMess.ContainsKey("sended"))
            {
                sended = ReplaceToText(dictValueMess["sended"].str) == "true";
            }

            if (dictValueMess.ContainsKey("dontRead"))
            {
                dontRead = ReplaceToText(dictValueMess["dontRead"].str) == "true";
            }
            if (dictValueMess.ContainsKey("MessageOldKey"))
            {
                messageOld = ReplaceToText(dictValueMess["MessageOldKey"].str) == "1";
            }

            MessageState stateMessage = MessageState.NotSent;

            // Messages from before the "states" field existed are treated as Delivered when they
            // were sent and marked dontRead; a stored state overrides this.
            if (sended && dontRead)
            {
                stateMessage = MessageState.Delivered;
            }
            if (dictValueMess.ContainsKey("Attachments"))
            {
                attachments = ReadAttachFromMessage(dictValueMess["Attachments"]);
            }

            TryCatchMethod.ActionTryCatch(() =>
            {
                if (dictValueMess.ContainsKey("states"))
                {
                    stateMessage = (MessageState)Convert.ToInt32(dictValueMess["states"].str);
                }
            });

            // In the older layout one file's fields sat directly on the message. They are turned
            // into an attachment entry only when the file type is not Text.
            if (dictValueMess.ContainsKey("messageImagePathKey"))
            {
                OpenFileType messageFileTypeItem = OpenFileType.Text;

                TryCatchMethod.ActionTryCatch(() =>
                {
                    // A missing or bad file type leaves Text, and then no attachment is created.
                    messageFileTypeItem = (OpenFileType)Convert.ToInt32(dictValueMess["messageFileTypeKey"].str);
                });

                messageImagePathStr = ReplaceToText(dictValueMess["messageImagePathKey"].str);
                if (messageFileTypeItem != OpenFileType.Text)
                {
                    long messageCurrentSizeItem = 0;
                    TryCatchMethod.ActionTryCatch(() =>
                    {
                        messageCurrentSizeItem = Convert.ToInt64(dictValueMess["messageCurrentSizeKey"].str);
                    });
                    // attachFileUUID is required here. If it is missing, the exception leaves this
                    // method, and ParseJsonMessages skips the whole message.
                    string uuidItem = ReplaceToText(dictValueMess["attachFileUUID"].str);

                    FileStateType fileState = FileStateType.Downloaded;
                    TryCatchMethod.ActionTryCatch(() =>
                    {
                        // The message state number is reused as a file state. Transfers that were
                        // in progress when the app stopped become Aborted for uploads and
                        // NeedDownload for downloads.
                        fileState = (FileStateType)stateMessage;
                        switch (fileState)
                        {
                            case FileStateType.Uploading:
                                fileState = FileStateType.Aborted;
                                break;
                            case FileStateType.CheckState:
                                fileState = FileStateType.Aborted;
                                break;
                            case FileStateType.WaitingUpload:
                                fileState = FileStateType.Aborted;
                                break;
                            case FileStateType.Waiting:
                                fileState = FileStateType.NeedDownload;
                                break;
                            case FileStateType.Downloading:
                                fileState = FileStateType.NeedDownload;
                                break;
                        }
                    });
                    // OldAttch is set only when an old single-file entry was converted.
                    messageAttachOld = true;
                    attachments.Add(uuidItem, new OpenFileResultType()
                    {
                        AttachUUID = uuidItem,
                        PathFile = messageImagePathStr,
                        PathPreviewFile = messageImagePathStr,
                        Size = messageCurrentSizeItem,
                        State = fileState,
                        Preview = false
                    });
                }
            }
            if (dictValueMess.ContainsKey("messUUIDKey"))
            {
                uuid = ReplaceToText(dictValueMess["messUUIDKey"].str);
            }
            if (dictValueMess.ContainsKey("messreplyUUIDKey"))
            {
                uuidReply = ReplaceToText(dictValueMess["messreplyUUIDKey"].str);

            }

            TypeSwich typeRadioItem = TypeSwich.None;
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (dictValueMess.ContainsKey("types"))
                {
                    typeRadioItem = (TypeSwich)Convert.ToInt32(dictValueMess["types"].str);
                }
            });
            MessageItemType typeMessage = MessageItemType.Message;
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (dictValueMess.ContainsKey("typekey"))
                {
                    typeMessage = (MessageItemType)Convert.ToInt32(dictValueMess["typekey"].str);
                }
            });

            double hBubble = 0;
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (dictValueMess.ContainsKey("shb"))
                {
                    hBubble = Convert.ToDouble(dictValueMess["shb"].str);
                }
            });


            if (dictValueMess.ContainsKey("reason"))
            {
                reason = ReplaceToText(dictValueMess["reason"].str);
            }

            if (dictValueMess.ContainsKey("requestid"))
            {
                // Saved as a long and read back as a long.
                requestId = Convert.ToInt64(dictValueMess["requestid"].str);
            }


            MessageType newMessage = new MessageType
            {
                HeightBubble = hBubble,
                CurrentType = typeMessage,
                OldMessage = messageOld,
                OldAttch = messageAttachOld,
                ActualInfo = false,
                Date = date,
                Sended = sended,
                MessageState = stateMessage,
                ISender = senders,
                MessageText = message,
                UserRadioID = idRaido,
                UserRadioName = nameRadio,
                UserRadioType = typeRadioItem,
                Reason = reason,
                RequestId = requestId,
                Attachment = attachments.Count > 0 ? attachments.First().Value : null,
                ReplyUUID = uuidReply
            };
            
            // Without a stored UUID the message keeps the UUID that MessageType gives it.
            if (!string.IsNullOrEmpty(uuid))
            {
                newMessage.UUID = uuid;
            }

            return newMessage;
        }

        /// <summary>
        /// Rebuilds attachments keyed by file path. Two attachments with the same path make the
        /// second Add fail, and that attachment is skipped.
        /// </summary>
        protected System.Collections.Generic.Dictionary<string, OpenFileResultType> ReadAttachFromMessage(JSONObject attachmentsStr)
        {

            System.Collections.Generic.Dictionary<string, OpenFileResultType> attachments = new System.Collections.Generic.Dictionary<string, OpenFileResultType>();
            if (attachmentsStr != null && attachmentsStr.list != null)
            {
                for (int j = 0; j < attachmentsStr.list.Count; j++)
                {
                    TryCatchMethod.ActionTryCatch(() =>
                    {
                        Dictionary<string, JSONObject> dictAtt = new Dictionary<string, JSONObject>();
                        // Each element of the array is one attachment object written by
                        // SaveMessage.
                        for (int i = 0; i < attachmentsStr.list[j].list.Count; i++)
                        {
                            string key = attachmentsStr.list[j].keys[i];
                            if (!dictAtt.ContainsKey(key))
                                dictAtt.Add(key, attachmentsStr.list[j].list[i]);
                        }

                        // A missing or bad attachState leaves Aborted.
                        var stateAttach = FileStateType.Aborted;

                        string attachPathItem = "";
                        string attachPrevPathItem = "";
                        TryCatchMethod.ActionTryCatch(() =>
                        {
                            if (dictAtt.ContainsKey("attachState"))
                            {
                                stateAttach = (FileStateType)Convert.ToInt32(dictAtt["attachState"].str);
                            }
                            if (dictAtt.ContainsKey("attachPathKey"))
                            {
                                attachPathItem = ReplaceToText(dictAtt["attachPathKey"].str);
                            }

                            if (dictAtt.ContainsKey("attachPrevPathKey"))
                            {
                                attachPrevPathItem = ReplaceToText(dictAtt["attachPrevPathKey"].str);
                            }
                        });

                        // The same restart mapping as for old single files: uploads become Aborted
                        // and downloads become NeedDownload.
                        switch (stateAttach)
                        {
                            case FileStateType.Uploading:
                                stateAttach = FileStateType.Aborted;
                                break;
                            case FileStateType.Waiting:
                                stateAttach = FileStateType.NeedDownload;
                                break;
                            case FileStateType.CheckState:
                                stateAttach = FileStateType.Aborted;
                                break;
                            case FileStateType.WaitingUpload:
                                stateAttach = FileStateType.Aborted;
                                break;
                            case FileStateType.Downloading:
                                stateAttach = FileStateType.NeedDownload;
                                break;
                        }
                        // A missing size, type or UUID drops the attachment.
                        long attachSize = Convert.ToInt64(dictAtt["attachSize"].str);
                        int futureNotUse = Convert.ToInt32(dictAtt["attachFileType"].str);
                        string attachFileUUID = ReplaceToText(dictAtt["attachFileUUID"].str);

                        int width = 0;
                        int height = 0;
                        TryCatchMethod.ActionTryCatch(() =>
                        {
                            if (dictAtt.ContainsKey("WidthKey"))
                            {
                                width = Convert.ToInt32(dictAtt["WidthKey"].str);
                            }
                            if (dictAtt.ContainsKey("HeightKey"))
                            {
                                height = Convert.ToInt32(dictAtt["HeightKey"].str);
                            }
                        });
                        bool attachPreview = false;
                        TryCatchMethod.ActionTryCatch(() =>
                        {
                            if (dictAtt.ContainsKey("attachPrev"))
                            {
                                attachPreview = ReplaceToText(dictAtt["attachPrev"].str) == "1";
                            }
                        });
                        string attFileName = string.Empty;

                        TryCatchMethod.ActionTryCatch(() =>
                        {
                            if (dictAtt.ContainsKey("attachFileNameKey"))
                            {
                               attFileName = ReplaceToText(dictAtt["attachFileNameKey"].str);
                            }
                        });

                        bool existBigFile=false;
                        TryCatchMethod.ActionTryCatch(() =>
                        {
                            if (dictAtt.ContainsKey("ExistBigFileKey"))
                            {
                                existBigFile = ReplaceToText(dictAtt["ExistBigFileKey"].str) == "1";
                            }
                        });
                        OpenFileResultType item = new OpenFileResultType
                        {
                            PathPreviewFile = attachPrevPathItem,
                            PathFile = attachPathItem,
                            FileName = attFileName,
                            Size = attachSize,
                            AttachUUID = attachFileUUID,
                            State = stateAttach,
                            Preview = attachPreview,
                            Width = width,
                            Height = height,
                            ExistBigFile = existBigFile
                        };

                        attachments.Add(attachPathItem, item);

                    });
                }
            }
            return attachments;
        }

        /// <summary>
        /// Loads chats only once while chats exist. Otherwise it clears them and reads each chat's
        /// info and message list.
        /// </summary>
        protected void ReadMessages()
        {
            TryCatchMethod.ActionTryCatch(() => { 
                if (AppData.ReadedMessages && AppData.GetChatCount > 0)
                {
                    return;
                }
                // Chats in memory are cleared before loading, so the stored data is the only
                // source.
                AppData.ClearMerssages();

                // The chat id list key, written by SaveChatKeys.
                string prefsKeyActiveTask = SipValue + "IDlistKeys";
                string prefsValue = StringForKey(prefsKeyActiveTask);

                TryCatchMethod.ActionTryCatch(() => {
                    if (!string.IsNullOrEmpty(prefsValue))
                    {
                        prefsValue = prefsValue?.Trim();
                    }
                });
                // Called even when the value is empty. ParseJsonMessageKeys then only clears
                // _chatKeys, and no chats are loaded.
                ParseJsonMessageKeys(prefsValue);
                System.Collections.Generic.List<string> removedKeys = new System.Collections.Generic.List<string>();
                foreach (var key in _chatKeys)
                {
                    TryCatchMethod.ActionTryCatch(() =>
                    {
                        // The chat's sub-store key. It holds the chat header and the message
                        // records.
                        string prefsKeyChannel = SipValue + "IDChat" + key.Key;
                        // The header is read before the messages, so ParseJsonMessages finds the
                        // chat already loaded and does not build a new one from the message
                        // record.
                        ReadChatInfo(key.Key, prefsKeyChannel);
                        string prefsValueChannel = StringForKey(key.Value);
                        if (!string.IsNullOrEmpty(prefsValueChannel))
                        {

                            // The id list comes from the chat's MessageUserId key, which the
                            // delayed flush writes.
                            var listMessages = ParseJsonMessageIds(prefsValueChannel);

                            foreach (var messageIds in listMessages)
                            {
                                TryCatchMethod.ActionTryCatch(() =>
                                {
                                    // prefsKeyActiveTask is reused to hold the message key. The
                                    // outer list key is not needed after ParseJsonMessageKeys.
                                    prefsKeyActiveTask = messageIds;
                                    if (!string.IsNullOrEmpty(prefsKeyActiveTask))
                                    {
                                       // The message is looked up inside the chat's store first
                                       // and then at the top level.
                                       string resultStr= StringForKey(prefsKeyActiveTask, prefsKeyChannel);
                                       if (string.IsNullOrEmpty(resultStr))
                                       {
                                          resultStr=StringForKey(prefsKeyActiveTask);
                                       }
                                        try
                                        {
                                            resultStr = resultStr.Trim();
                                        }
                                        catch
                                        {
                                        }
                                        if (!string.IsNullOrEmpty(resultStr))
                                        {
                                            ParseJsonMessages(resultStr, key.Key);
                                        }
                                    }
                                });
                            }
                        }
                        else
                        {
                            // Chats without a message list are dropped from the key map, but their
                            // keys are not saved again here.
                            removedKeys.Add(key.Key);
                        }
                    });
                }

                foreach (var key in removedKeys)
                {
                    _chatKeys.Remove(key);
                }
                // Set only after a full pass. If something fails before this point, the next call
                // loads again.
                AppData.ReadedMessages = true;
            });
        }

        protected void ParseJsonMessageKeys (string jsonString)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                // Cleared first, so empty or broken text leaves no stale keys.
                _chatKeys.Clear();
                if (string.IsNullOrEmpty(jsonString))
                {
                    return;
                }
                JSONObject json = new JSONObject(jsonString);
                System.Collections.Generic.SortedDictionary<string, JSONObject> dictValue = new System.Collections.Generic.SortedDictionary<string, JSONObject>();
                for (int i = 0; i < json.list.Count; i++)
                {
                    if (!dictValue.ContainsKey(json.keys[i]))
                        dictValue.Add(json.keys[i], json.list[i]);
                }
                JSONObject channelJson = dictValue["keys"];
                for (int i = 0; i < channelJson.list.Count; i++)
                {
                    // Example: SipValue "100" and chat "55" give the id-list key
                    // "100MessageUserId=55".
                    _chatKeys.Add(channelJson[i].str, SipValue + "MessageUserId=" + channelJson.list[i].str);
                }

            });
        }

        protected System.Collections.Generic.List<string> ParseJsonMessageIds(string jsonString)
        {
            System.Collections.Generic.List<string> messageItemIds = new System.Collections.Generic.List<string>();
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (string.IsNullOrEmpty(jsonString))
                {
                    return;
                }
                JSONObject json = new JSONObject(jsonString);
                System.Collections.Generic.SortedDictionary<string, JSONObject> dictValue = new System.Collections.Generic.SortedDictionary<string, JSONObject>();
                for (int i = 0; i < json.list.Count; i++)
                {
                    if (!dictValue.ContainsKey(json.keys[i]))
                        dictValue.Add(json.keys[i], json.list[i]);
                }
                // The same {"keys": [...]} layout that SaveChatMessId writes. Each id is looked up
                // as a key in the chat's sub-store.
                JSONObject channelJson = dictValue["keys"];
                for (int i = 0; i < channelJson.list.Count; i++)
                {
                    messageItemIds.Add(channelJson[i].str);
                }

            });
            return messageItemIds;
        }

        /// <summary>
        /// Below protocol 28 it removes chats with numeric ids. From 28 on it removes numeric-id
        /// chats that are not on the server, and every non-numeric id.
        /// </summary>
        public void ClearOldMessage()
        {
            TryCatchMethod.ActionTryCatch(() => {
                System.Collections.Generic.List<string> listRemove = new System.Collections.Generic.List<string>();
                // count is read once, and removals are applied only after the scan, so positions
                // stay valid while scanning.
                int count = AppData.GetChatCount;
                if (AppData.CurrentProtocolVersion < 28)
                {
                    for (int i = 0; i < count; i++)
                    {
                        TryCatchMethod.ActionTryCatch(() =>
                        {
                            var id = AppData.GetChatKeyPosition(i);
                            try
                            {
                                // Convert.ToInt32 is used only as a test. If it succeeds, the id
                                // is numeric.
                                int val = Convert.ToInt32(id);
                                listRemove.Add(id);
                            }
                            catch
                            {
                            }
                        });
                    }
                }
                else
                {
                    for (int i = 0; i < count; i++)
                    {
                        TryCatchMethod.ActionTryCatch(() =>
                        {
                            var id = AppData.GetChatKeyPosition(i);
                            var chat = AppData.GetChat(id);
                            try
                            {
                                int val = Convert.ToInt32(id);
                                // chat is fetched before the numeric test. A null chat throws
                                // here, and the catch adds the id for removal.
                                if (!chat.ExistInServer)
                                {
                                    listRemove.Add(id);
                                }
                            }
                            catch
                            {
                                listRemove.Add(id);
                            }
                        });
                    }
                }
                if (listRemove.Count > 0)
                {
                    foreach (var cs in listRemove)
                    {
                        if (_chatKeys.ContainsKey(cs))
                        {
                            _chatKeys.Remove(cs);
                        }
                        // RemoveChat clears storage only while AppData still has the chat, so it
                        // must run before AppData.RemoveChat.
                        RemoveChat(cs);
                        AppData.RemoveChat(cs);
                    }
                    StartSaveMessageKeys();
                }
            });
        }

        protected void ClearAllMessage()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                _chatKeys.Clear();
                AppData.ClearMerssages();
            });
        }

        /// <summary>
        /// Throws when the chat is not loaded. Callers check for it before calling.
        /// </summary>
        public void SaveChatInfo(string chatId)
        {
            MesagesUserType chat = AppData.GetChat(chatId);
            string userIco = chat.UserIco;
            // name and userName both come from Mkt.UserName, so "name" and "UserNameKey" hold the
            // same text.
            string name = chat.Mkt.UserName;
            string targetSystem = chat.TargetSystem;
            string systemName = chat.ServerName;
            string userName = chat.Mkt.UserName;
            string uniqueKey = chat.Mkt.UniqueKey;
            string typeUser = ((int)chat.Mkt.TypeUser).ToString();
            string mute = chat.Mute ? "1" : "0";
            string archive = chat.Archive ? "1" : "0";
            // The pin is stored as number text, and ReadChatInfo reads it back with
            // Convert.ToInt32.
            long pin = chat.Pin;
            string chatName = chat.ChatName;
            string date = chat.Date;
            string messageLast = chat.LastMessage;
            string oldProtocol = chat.OldProtocol ? "1" : "0";
            Dictionary<string, string> dict = new Dictionary<string, string>
            {
                { "icon", userIco },
                { "name", name },
                { "targetSystems", targetSystem },
                { "systemsName", systemName },
                { "UniqueKeyKey",uniqueKey},
                { "TypeUserKey",typeUser },
                { "UserNameKey",userName },
                { "MuteKey", mute },
                { "ArchiveKey", archive },
                { "PinKey", pin.ToString() },
                { "ChatNameKey",chatName },
                { "DTKey",date},
                { "LastMessageKey",messageLast},
                { "ChatOldKey",oldProtocol },

            };

            string result = CreateJSONString(dict);
            string prefsKeyActiveTask = SipValue + "IDChat" + chatId;
            // The key is passed as both key and mainKey, so the header sits inside the chat's own
            // sub-store next to its message records, and RemovePrefs on that key removes both.
            SetString(result, prefsKeyActiveTask, prefsKeyActiveTask, "SaveChatId");
            SynchronizeDataValues();
        }
         
        /// <summary>
        /// Hook that writes attachment bytes and returns the stored path. The base returns "" and
        /// writes nothing, so the saved path is empty.
        /// </summary>
        public virtual string SaveDataValue(byte[] data, string name, string ext, OpenFileType type) 
        {
            return string.Empty;
        }
        public void RemoveMessage(string chatId, System.Collections.Generic.List<string> messageId)
        {
            string prefsKeyActiveTask = SipValue + "IDChat" + chatId;
            // Deletes the given message records from the chat's sub-store. The chat's id list is
            // not changed here.
            RemoveKey(messageId, prefsKeyActiveTask, "RemoveMessageList");
            SynchronizeDataValues();
        }

        public void RemoveMessage(string chatId, string messageId)
        {
            string prefsKeyActiveTask = SipValue + "IDChat" + chatId;
            RemoveKey(new List<string>() { messageId }, prefsKeyActiveTask, "RemoveMessage=" + messageId);
            SynchronizeDataValues();
        }

        /// <summary>
        /// An empty set writes nothing, so the last saved set stays.
        /// </summary>
        public void SaveRemoveMessages()
        { 
            TryCatchMethod.ActionTryCatch(() => { 

                if (AppData.RemoveMessages.Count == 0)
                {
                    return;
                }

                System.Collections.Generic.List<string> ids = new System.Collections.Generic.List<string>();
                System.Collections.Generic.List<string> idsLastMessage = new System.Collections.Generic.List<string>();
                string prefsKeyActiveTask = SipValue + "RemoveMessagesList";
                foreach (var val in AppData.RemoveMessages)
                {
                    // Each entry's key goes to "i" and its value to "lm", in the same order, so
                    // ReadRemoveMessages pairs them by index.
                    ids.Add(val.Key.ToString());
                    idsLastMessage.Add(val.Value.ToString());
                }

                Dictionary<string, List<string>> values = new Dictionary<string, List<string>>
                {
                    { "i", ids },
                    { "lm", idsLastMessage }
                };

                string result = CreateJSONString(values); 
                SetString(result, prefsKeyActiveTask, "SaveRemoveMessages");
                SynchronizeDataValues();
            });
        }

        /// <summary>
        /// The "i" and "lm" arrays pair by index.
        /// </summary>
        public void ReadRemoveMessages()
        {
            TryCatchMethod.ActionTryCatch(() => {
                string prefsKeyActiveTask = SipValue + "RemoveMessagesList";


                string prefsValue = StringForKey(prefsKeyActiveTask);
                if (string.IsNullOrEmpty(prefsValue))
                {
                    return;
                }

                JSONObject json = new JSONObject(prefsValue);
                System.Collections.Generic.SortedDictionary<string, JSONObject> dictValue = new System.Collections.Generic.SortedDictionary<string, JSONObject>();
                for (int i = 0; i < json.list.Count; i++)
                {
                    if (!dictValue.ContainsKey(json.keys[i]))
                        dictValue.Add(json.keys[i], json.list[i]);
                }
                if (dictValue.ContainsKey("i") && dictValue.ContainsKey("lm"))
                {
                    var listKey = dictValue["i"];
                    var listLM = dictValue["lm"];
                    for (int i = 0; i < listKey.list.Count; i++)
                    {
                        // Both values are parsed as int. A bad or missing pair ends the loop and
                        // keeps the pairs already added.
                        int intKey = Convert.ToInt32(listKey[i].str);
                        int intValue = Convert.ToInt32(listLM[i].str);
                        AppData.AddRemoveMessage(intKey, intValue);
                    }
                }
            });
        }

        public void SaveMessage(string chatId, string messageId)
        {
            SaveMessage(chatId, new List<string>() { messageId });
        }

        /// <summary>
        /// Writes each message as {"UserMessages":[{...}]} under its UUID in the chat's store. The
        /// whole batch stops if the chat or a message is missing, and nothing is written.
        /// </summary>
        public void SaveMessage(string chatId, System.Collections.Generic.List<string> listId)
        {
            TryCatchMethod.ActionTryCatch(() =>
            { 
                System.Collections.Generic.List<string> valueMessage = new System.Collections.Generic.List<string>();
                System.Collections.Generic.List<string> keys = new System.Collections.Generic.List<string>();
                string prefsKeyChannel = SipValue + "IDChat" + chatId;
                for (int i = 0; i < listId.Count; i++)
                {
                    
                    string messageId = listId[i];
                    MesagesUserType chat = AppData.GetChat(chatId);
                    if (chat == null)
                    {
                        return;
                    }
                    MessageType mes = chat.GetMessage(messageId);
                    if (mes == null)
                    {
                        return;
                    }

                   
                    // This list receives one dictionary, attach2, which holds the message's own
                    // fields.
                    var attachments = new List<Dictionary<string, string>>();
                    string reason = mes.Reason;
                    if (string.IsNullOrEmpty(reason))
                    {
                        reason = "";
                    }
                    System.Collections.Generic.List<System.Collections.Generic.Dictionary<string, string>> listAttachments = new System.Collections.Generic.List<System.Collections.Generic.Dictionary<string, string>>();
                    // Without an attachment, the Attachments field is written as the empty string
                    // text "".
                    string attach = "\"\"";
                    if (mes.Attachment != null)
                    {
                        TryCatchMethod.ActionTryCatch(() =>
                        {
                            // GetDataByte gives the bytes held in memory. When it is null, no file
                            // is written, and only the metadata below is saved.
                            var data = mes.Attachment.GetDataByte;
                            if (data != null)
                            {
                                // Images, videos and partial data are stored as previews. A
                                // complete file of another type is stored in full and marked as a
                                // big file.
                                if (data.Length < mes.Attachment.Size || mes.Attachment.CurrentFileType == OpenFileType.Image ||
                                    mes.Attachment.CurrentFileType == OpenFileType.Video)
                                {
                                    mes.Attachment.Preview = true;
                                }
                                else
                                {
                                    mes.Attachment.ExistBigFile=true;
                                    mes.Attachment.Preview=false;
                                }


                                // Previews are written with the Preview file type. Full files are
                                // written with their own type.
                                string path = SaveDataValue(data, mes.Attachment.UUIDNameWithoutExt,
                                    mes.Attachment.Ext, mes.Attachment.Preview
                                        ? OpenFileType.Preview
                                        : mes.Attachment.CurrentFileType);
                                if (mes.Attachment.Preview)
                                {
                                    mes.Attachment.PathPreviewFile = path;
                                }
                                else
                                {
                                    mes.Attachment.PathFile = path;
                                    // Only a full file raises FileAsk, passing the chat and
                                    // message ids.
                                    EventManager.FileAsk?.Invoke(chatId, messageId);
                                }

                                // The in-memory data is dropped after it is written to a file.
                                mes.Attachment.DataValue = string.Empty;
                            }
                            // Each value is CreateStringObject text, because
                            // CreateJSONMessagesString inserts values as they are.
                            var attachment = new Dictionary<string, string>
                            {
                                { "attachState", JSONObject.CreateStringObject(((int)mes.Attachment.State).ToString()).ToString() },
                                { "attachPathKey", JSONObject.CreateStringObject(mes.Attachment.PathFile ).ToString()},
                                { "attachPrevPathKey", JSONObject.CreateStringObject(mes.Attachment.PathPreviewFile ).ToString()},
                                { "attachFileNameKey", JSONObject.CreateStringObject(mes.Attachment.FileName ).ToString()},
                                { "ExistBigFileKey", JSONObject.CreateStringObject(mes.Attachment.ExistBigFile ?"1":"0" ).ToString()},
                                { "attachSize", JSONObject.CreateStringObject(mes.Attachment.Size.ToString() ).ToString()},
                                { "attachPrev", JSONObject.CreateStringObject(mes.Attachment.Preview?"1":"0" ).ToString()},
                                { "attachFileUUID", JSONObject.CreateStringObject(mes.Attachment.AttachUUID).ToString()},
                                { "WidthKey", JSONObject.CreateStringObject(mes.Attachment.Width.ToString()).ToString() },
                                { "HeightKey", JSONObject.CreateStringObject(mes.Attachment.Height.ToString()).ToString() }
                            };

                            try
                            {
                                attachment.Add("attachFileType", JSONObject.CreateStringObject(((int)mes.Attachment.CurrentFileType).ToString()).ToString());
                            }
                            catch (Exception)
                            {
                                
                            }
                            listAttachments.Add(attachment);
                        });
                                              
                        // Gives an unnamed array "[{...}]", which is placed unquoted as the
                        // Attachments value.
                        attach = CreateJSONMessagesString(string.Empty, listAttachments);
                    }

                    var attach2 = new Dictionary<string, string>
                    {
                        { "shb", JSONObject.CreateStringObject(mes.HeightBubble.ToString()).ToString() },
                        { "typekey", JSONObject.CreateStringObject(((int)mes.CurrentType).ToString()).ToString() },
                        { "MessageOldKey", JSONObject.CreateStringObject((mes.OldMessage ? "1" : "0")).ToString() },
                        { "messages", JSONObject.CreateStringObject(mes.MessageText).ToString() },
                        { "idsRadio", JSONObject.CreateStringObject(mes.UserRadioID).ToString() },
                        { "types", JSONObject.CreateStringObject(((int)mes.UserRadioType).ToString()).ToString() },
                        { "namesRadio", JSONObject.CreateStringObject(mes.UserRadioName).ToString() },
                        { "dates", JSONObject.CreateStringObject(mes.Date).ToString() },
                        { "messUUIDKey", JSONObject.CreateStringObject(mes.UUID).ToString() },
                        { "messreplyUUIDKey", JSONObject.CreateStringObject(mes.ReplyUUID).ToString() },
                        { "states", JSONObject.CreateStringObject(((int)mes.MessageState).ToString()).ToString() },
                        { "reason", JSONObject.CreateStringObject(reason).ToString() },
                        { "requestid", JSONObject.CreateStringObject(mes.RequestId.ToString()).ToString() },
                        { "senders", JSONObject.CreateStringObject((mes.ISender.ToString().ToLowerInvariant())).ToString()},
                        { "sended", JSONObject.CreateStringObject(mes.Sended.ToString().ToLowerInvariant()).ToString()},
                        { "Attachments",  attach}
                    };
                    attachments.Add(attach2);
                    string keysMess = CreateJSONMessagesString("UserMessages", attachments);
                    // Example result: {"UserMessages":[{"shb":"0",...,"Attachments":""}]}.
                    string valueMessage1 = "{" + keysMess + "}";

                    // An empty item with no reply is saved as "" rather than as a record.
                    if (mes.CurrentType == MessageItemType.Empty &&
                        string.IsNullOrEmpty(mes.ReplyUUID))
                    {
                        valueMessage1 = string.Empty;
                    }
                    valueMessage.Add(valueMessage1);
                    // The record is keyed by mes.UUID, not by the id that was passed in.
                    keys.Add(mes.UUID);
                }

                SetString(valueMessage, keys, prefsKeyChannel, "SaveMessage");
                SynchronizeDataValues();
            });

        }

        /// <summary>
        /// Queues the chat's message id list for the delayed flush instead of writing it at once.
        /// </summary>
        private void SaveChatMessId(string chatId)
        {
            TryCatchMethod.ActionTryCatch(() => {
                List<string> ids = new List<string>();
                var chat = AppData.GetChat(chatId);
                if (chat == null)
                {
                    return;
                }
                // Ids are taken in the chat's index order, and ReadMessages reloads the messages
                // in that order.
                for (int i = 0; i < chat.GetCount; i++)
                {
                    TryCatchMethod.ActionTryCatch(() =>
                    {
                        var keyItem = chat.GetKeyByIndex(i);
                        ids.Add(keyItem);
                    });
                }

                Dictionary<string, List<string>> values = new Dictionary<string, List<string>>();

                if (ids.Count > 0)
                {
                    values.Add("keys", ids);
                    var result = CreateJSONString(values);
                    var prefsKeyActiveTask = SipValue + "MessageUserId=" + chatId;

                    // A newer list for the same chat replaces the queued one, so only the latest
                    // list is written.
                    if (SaveUserMessageValues.ContainsKey(prefsKeyActiveTask))
                    {
                        SaveUserMessageValues[prefsKeyActiveTask] = result;
                    }
                    else
                    {
                        SaveUserMessageValues.Add(prefsKeyActiveTask, result);
                    }
                    StartSaveMessageKeys();
                }
            });
        }

        protected void SaveChatKeys()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                Dictionary<string, List<string>> values = new Dictionary<string, List<string>>();
                System.Collections.Generic.List<string> keys = new System.Collections.Generic.List<string>();
                foreach (var cS in _chatKeys.Keys)
                {
                    keys.Add(cS);
                }

                if (keys.Count > 0)
                {
                    values.Add("keys", keys);
                    string result = CreateJSONString(values);
                    SetString(result, SipValue + "IDlistKeys", "SaveChatKeys");
                    SynchronizeDataValues();
                }
            });
        }

        /// <summary>
        /// Queue of id-list values keyed by their settings key. SaveChatMessId fills it, and
        /// StopSaveMessageKeys writes and empties it.
        /// </summary>
        private  System.Collections.Generic.Dictionary<string, string> SaveUserMessageValues = new System.Collections.Generic.Dictionary<string, string>();

        public void SaveAttachState(string sipId)
        {
            TryCatchMethod.ActionTryCatch(() => {
                if (AppData.CurrentProtocolVersion < 11)
                {
                    return;
                }

                if (string.IsNullOrEmpty(sipId))
                {
                    sipId = SipValue;
                }

                Dictionary<string, List<string>> values = new Dictionary<string, List<string>>();
                System.Collections.Generic.List<string> keys = new System.Collections.Generic.List<string>();
                List<string> valuesID = new List<string>();
                List<string> valuesUUID = new List<string>();

                // Entries with ISender set are skipped, so ReadAttaches only ever restores the
                // other kind.
                foreach (var info in AppData.MessagesAttachState)
                {
                    if (info.Value.ISender)
                    {
                        continue;
                    }
                    keys.Add(info.Key);
                    valuesID.Add(info.Value.ChatId);
                    valuesUUID.Add(info.Value.MessageUUID);
                }

                // With nothing to save, the stored value is left as it is.
                if (keys.Count > 0)
                {
                    values.Add("keys", keys);
                    values.Add("valuesID", valuesID);
                    values.Add("valuesUUID", valuesUUID);
                    string result = CreateJSONString(values);
                    string prefsKeyActiveTask = sipId + "IDlistAttachKeys";
                    SetString(result, prefsKeyActiveTask, "SaveAttachKeys");
                    SynchronizeDataValues();
                }
            });
        }

        /// <summary>
        /// Queues the id list only when the chat is loaded, because SaveChatMessId reads its
        /// messages from AppData.
        /// </summary>
        private void SaveByAmount(string chatId)
        {
            TryCatchMethod.ActionTryCatch(() => {
                if (AppData.GetChat(chatId) != null)
                {
                    SaveChatMessId(chatId);
                }
            });
        }

        /// <summary>
        /// Schedules a single flush 10 s after the first request. Later requests join it until it
        /// runs.
        /// </summary>
        protected void StartSaveMessageKeys()
        {
            TryCatchMethod.ActionTryCatch(() => { 
                if (_timerWaiteSave == null)
                {
                    // A due time of 10000 ms and a period of -1 make the timer fire once.
                    _timerWaiteSave = new System.Threading.Timer((obj) =>
                    {
                        // The callback runs on a thread-pool thread and hands the flush to
                        // OnMainThread.
                        OnMainThread(StopSaveMessageKeys);
                    }, null, 10000, -1);
                }
            });
        }

        /// <summary>
        /// Writes every queued message id list and clears the queue.
        /// </summary>
        public void StopSaveMessageKeys()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                TryCatchMethod.ActionTryCatch(() =>
                {
                    _timerWaiteSave?.Change(-1, -1);
                    _timerWaiteSave?.Dispose();
                });
                // Clearing the field before writing lets a request made during the write schedule
                // a new flush.
                _timerWaiteSave = null;
                if (SaveUserMessageValues == null || SaveUserMessageValues.Count == 0)
                {
                    return;
                }
                foreach (var val in SaveUserMessageValues)
                {
                    // Each queued value is written and committed separately.
                    SetString(val.Value, val.Key, "SaveUserMessageValues");
                    SynchronizeDataValues();
                }
                // The queue is cleared only after the loop. If a write throws, the queue is kept
                // and the next flush tries again.
                SaveUserMessageValues.Clear();

            });
        }
        public void AddChat(string chatId)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                // Save the user's channel
                var prefsValue = SipValue + "MessageUserId=" + chatId;

                // A new chat gets its key, the key list and its header saved right away.
                if (!_chatKeys.ContainsKey(chatId))
                {
                    _chatKeys.Add(chatId, prefsValue);
                    SaveChatKeys();
                    SaveChatInfo(chatId);
                }
                // The id list is queued on every call, whether or not the chat is new.
                SaveByAmount(chatId);
            });
        }

        public void RemoveChat(string chatId)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (string.IsNullOrEmpty(chatId))
                {
                    return;
                }

                if (_chatKeys.ContainsKey(chatId))
                { 
                    _chatKeys.Remove(chatId);
                }
                // Storage is cleared only while AppData still has the chat, so callers remove it
                // from AppData afterwards.
                if (AppData.GetChat(chatId) != null)
                {
                    var prefsValue = SipValue + "IDChat" + chatId;
                    RemovePrefs(prefsValue, "Remove Chat"); 
                }

            });
        }

        /// <summary>
        /// An empty favourites list stores "".
        /// </summary>
        public void SaveFavorites()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                Dictionary<string, List<string>> values = new Dictionary<string, List<string>>();
                System.Collections.Generic.List<string> favorites = new System.Collections.Generic.List<string>();
                foreach (var val in AppData.Favorites)
                {
                    favorites.Add(val);
                }

                string result = string.Empty;
                // Stored as {"keys": [...]}, which ParseJsonDictKeys reads back.
                if (AppData.Favorites.Count > 0)
                {
                    values.Add("keys", AppData.Favorites);
                    result = CreateJSONString(values);
                }
                string key = SipValue + "IDFavorites"; 
                SetString(result, key, "SaveFavorite");
                SynchronizeDataValues();
            });
        }
        protected void ReadFavorites()
        {
            TryCatchMethod.ActionTryCatch(() => { 
                string prefsKeyActiveTask = SipValue + "IDFavorites";
                string prefsValue = StringForKey(prefsKeyActiveTask);
                // Favourites are cleared before the empty check, so an empty store leaves no
                // favourites.
                AppData.Favorites.Clear();
                TryCatchMethod.ActionTryCatch(() =>
                {
                    prefsValue = prefsValue?.Trim();
                });

                if (string.IsNullOrEmpty(prefsValue))
                {
                    return;
                }

                var listResult = ParseJsonDictKeys(prefsValue);
                if (listResult.Count > 0)
                {
                    AppData.Favorites.AddRange(listResult);
                }
            });
        }

        protected void ParseJsonFastMessages(string jsonString)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                JSONObject json = new JSONObject(jsonString);
                System.Collections.Generic.SortedDictionary<string, JSONObject> dictValue = new System.Collections.Generic.SortedDictionary<string, JSONObject>();
                for (int i = 0; i < json.list.Count; i++)
                {
                    if (!dictValue.ContainsKey(json.keys[i]))
                        dictValue.Add(json.keys[i], json.list[i]);
                }

                // The list is cleared after the JSON parses. Duplicates are skipped while it is
                // refilled.
                AppData.FastMessages.Clear();

                JSONObject fastJson = dictValue["fastMessagesKey"];
                for (int i = 0; i < fastJson.list.Count; i++)
                {
                    string val = fastJson.list[i].str;
                    if (!AppData.FastMessages.Contains(val))
                    {
                        AppData.FastMessages.Add(val);
                    }
                }
            });
        }
        /// <summary>
        /// Cached flag that records whether the default quick replies were added.
        /// </summary>
        private bool? _addFastMessages;
        public bool AlreadyFast
        {
            get {
                // Read from storage once and then cached. Later reads use the cache.
                if (!_addFastMessages.HasValue)
                {
                    var value = IntForKey("AddFastKey");
                    try
                    {
                        _addFastMessages = Convert.ToInt32(value) == 1;
                    }
                    catch
                    {
                        _addFastMessages = false;
                    }
                }
                return _addFastMessages.Value;
            }
            set
            {
                // The cache is updated together with the store, so later reads skip storage.
                _addFastMessages=value;;
                SetInt(value ? 1 : 0, "AddFastKey", "set AlreadyFast");
                SynchronizeDataValues();
            }
        }
        public void SaveDataFastMessages()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                Dictionary<string, List<string>> values = new Dictionary<string, List<string>>{
                    {"fastMessagesKey", AppData.FastMessages }
                };
                string result = CreateJSONString(values);
                // Quick replies are stored in the top-level store, not per account.
                string key = "fastMessages";

                SetString(result, key, "SaveFastMessages");
                SynchronizeDataValues();
            });
        }

        /// <summary>
        /// On first use it adds three localised default replies at the top and saves them.
        /// </summary>
        public void ReadFastMessages()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                string prefsKeyActiveTask = "fastMessages";
                string prefsCMessages = StringForKey(prefsKeyActiveTask);
                TryCatchMethod.ActionTryCatch(() =>
                {
                    // Trim on a null value throws inside the wrapper and the value stays null, so
                    // the empty check then stops.
                    prefsCMessages = prefsCMessages.Trim();
                });
                if (string.IsNullOrEmpty(prefsCMessages))
                {
                    return;
                }
                ParseJsonFastMessages(prefsCMessages);

            });
            TryCatchMethod.ActionTryCatch(() => {
                // The flag is set first, so a failure while inserting or saving does not repeat
                // the defaults on the next read.
                if (!AlreadyFast)
                {
                    AlreadyFast = true;
                    // Each insert goes to index 0, so the final order is FastLater, FastRightBack,
                    // FastCanttalk, ahead of any stored replies.
                    AppData.FastMessages.Insert(0, Localize.CurrentLanguage.FastCanttalk);
                    AppData.FastMessages.Insert(0, Localize.CurrentLanguage.FastRightBack);
                    AppData.FastMessages.Insert(0, Localize.CurrentLanguage.FastLater);
                    SaveDataFastMessages();
                }
            });
        }

        protected void ParseJsonGroups(string jsonString)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                JSONObject json = new JSONObject(jsonString);

                Dictionary<string, JSONObject> dictValue = new Dictionary<string, JSONObject>();
                for (int i = 0; i < json.list.Count; i++)
                {
                    if (!dictValue.ContainsKey(json.keys[i]))
                        dictValue.Add(json.keys[i], json.list[i]);
                }
                // Both sets are cleared, but only GroupLoadSubscribe is refilled from storage.
                AppData.GroupLoadSubscribe.Clear();
                AppData.GroupActiveSubscribe.Clear();
                // The stored field name must match the one SaveDataGroups writes, or no groups are
                // loaded.
                JSONObject groupJson = dictValue["listGrouupsIds"];
                for (int i = 0; i < groupJson.list.Count; i++)
                {
                    TryCatchMethod.ActionTryCatch(() =>
                    {
                        string val = groupJson.list[i].str;
                        if (!AppData.GroupLoadSubscribe.Contains(val))
                        {
                            AppData.GroupLoadSubscribeAdd(val);
                        }
                    });
                }
            });
        }

        public void ReadDataGroups()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                string prefsKeyActiveTask = SipValue + "GroupConnectKeys";

                var prefsCurrTasks = StringForKey(prefsKeyActiveTask);
                TryCatchMethod.ActionTryCatch(() =>
                {
                    prefsCurrTasks = prefsCurrTasks.Trim();
                });
                if (string.IsNullOrEmpty(prefsCurrTasks))
                {
                    return;
                }
                ParseJsonGroups(prefsCurrTasks);

            });
        }

        public void ReadHomeGroup()
        {
            try
            {
                // A null from storage is turned into "" below.
                AppData.HomeGroup = StringForKey(SipValue + "HomeGroupKeys");
            }
            catch
            {
                AppData.HomeGroup = string.Empty;
            }
            if (AppData.HomeGroup == null)
            {
                AppData.HomeGroup = string.Empty;
            }
        }

        public void SaveHomeGroup(string sipId = "")
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                // A null home group writes nothing.
                if (AppData.HomeGroup == null)
                {
                    return;
                }

                if (string.IsNullOrEmpty(sipId))
                {
                    sipId = SipValue;
                }

                SetString(AppData.HomeGroup, sipId + "HomeGroupKeys", "save home");
            });
        }

        public void SaveDataGroups(string sipId = "")
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (string.IsNullOrEmpty(sipId))
                {
                    sipId = SipValue;
                }
                System.Collections.Generic.List<string> keys = new System.Collections.Generic.List<string>();
                // The active subscriptions are saved, and ParseJsonGroups restores them into
                // GroupLoadSubscribe.
                foreach (var val in AppData.GroupActiveSubscribe.Keys)
                {
                    keys.Add(val);
                }

                string prefsKey = sipId + "GroupConnectKeys";
                Dictionary<string, List<string>> dict1 = new Dictionary<string, List<string>>();
                dict1.Add("listGrouupsIds", keys);
                var result = CreateJSONString(dict1);
                SetString(result, prefsKey, "SaveDataGroups");
                SynchronizeDataValues();
            });
        }

        /// <summary>
        /// Imports servers stored in the older format once, then blanks the old keys.
        /// </summary>
        public void ReadAllServersOld()
        {
            TryCatchMethod.ActionTryCatch(() => {
                // The key of the older server list format, shared by all accounts.
                string prefsKeyActiveTask = "IDlistIpKeys";
                string prefsValue = StringForKey(prefsKeyActiveTask);
                prefsValue = prefsValue?.Trim();
                if (string.IsNullOrEmpty(prefsValue))
                {
                    return;
                }
                if (RedundancyConnection.HasServers)
                {
                    return;
                }
               //тут получаем старый список серверов и удаляем
               System.Collections.Generic.List<string> ips = ParseJsonIpKeys(prefsValue);
                foreach (var ip in ips)
                {
                    // Each old entry is stored under its own key, and that key is also used as the
                    // profile name.
                    string ipPrefs = StringForKey(ip);
                    // The trimmed text is thrown away.
                    ipPrefs.Trim();
                    if (!string.IsNullOrEmpty(ipPrefs))
                    {
                        ParseServerData(ipPrefs, ip);
                    }
                }
                // The active profile is taken from the old ServerNameKey value.
                RedundancyConnection.ActiveProfileName = ServerName;

                TryCatchMethod.ActionTryCatch(() =>
                {
                    foreach (var name in ips)
                    {
                        SetString(" ", name, "Clear Old Ips");
                    }
                });
                // The list key is blanked last. A blank trims to empty, so later runs return at
                // the first check.
                SetString(" ", prefsKeyActiveTask, "ClearOld");

            });
        }

        public string ServerName
        {
            // Reads the old top-level ServerNameKey. Null becomes "".
            get {
                var result= StringForKey("ServerNameKey");
                if (result==null)
                {
                    return string.Empty;
                }
                return result;
            }
        }
        protected System.Collections.Generic.List<string> ParseJsonIpKeys(string jsonString)
        {
            System.Collections.Generic.List<string> ips = new System.Collections.Generic.List<string>();
            try
            {
                JSONObject json = new JSONObject(jsonString);
                System.Collections.Generic.SortedDictionary<string, JSONObject> dictValue = new System.Collections.Generic.SortedDictionary<string, JSONObject>();
                for (int i = 0; i < json.list.Count; i++)
                {
                    if (!dictValue.ContainsKey(json.keys[i]))
                        dictValue.Add(json.keys[i], json.list[i]);
                }
                // The same {"keys": [...]} layout as the other key lists.
                JSONObject channelJson = dictValue["keys"];
                for (int i = 0; i < channelJson.list.Count; i++)
                {
                    ips.Add(channelJson[i].str);
                }
            }
            catch
            { 
            }
            return ips;
        }

        /// <summary>
        /// Reads an old-format server whose fields are single-item arrays, then saves the profile
        /// again in the new format.
        /// </summary>
        protected void ParseServerData(string jsonString, string profileName)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                JSONObject json = new JSONObject(jsonString);
                System.Collections.Generic.SortedDictionary<string, JSONObject> dictValue = new System.Collections.Generic.SortedDictionary<string, JSONObject>();
                for (int i = 0; i < json.list.Count; i++)
                {
                    if (!dictValue.ContainsKey(json.keys[i]))
                        dictValue.Add(json.keys[i], json.list[i]);
                }

                int port = 0;
                string ipAddress = string.Empty;
                string name = string.Empty;
                bool register = false;
                bool qr = false;
                int activateType = 0;
                string password = "";
                string sipId = "";
                try
                {
                    // Old fields are one-item arrays, so list[0] holds the value. Each field fails
                    // on its own and keeps its default.
                    activateType = Convert.ToInt32(dictValue["activateType"].list[0].str);
                }
                catch
                {
                }
                try
                {
                    qr = ReplaceToText(dictValue["byqr"].list[0].str) == "1";
                }
                catch
                {
                }
                try
                {
                    register = ReplaceToText( dictValue["register"].list[0].str) == "1";
                }
                catch
                {
                }
                try
                {
                    name = ReplaceToText(dictValue["name"].list[0].str);
                }
                catch
                {
                }
                try
                {
                    ipAddress = ReplaceToText(dictValue["ip"].list[0].str);
                }
                catch
                {
                }
                try
                {
                    port = Convert.ToInt32(dictValue["port"].list[0].str);
                }
                catch
                {
                }

                try
                {
                    sipId = ReplaceToText(dictValue["sipId"].list[0].str);
                }
                catch
                {
                }
                try
                {
                    password = ReplaceToText(dictValue["password"].list[0].str);
                }
                catch
                {
                }

                if (string.IsNullOrEmpty(name))
                {
                    name = ipAddress + ":" + port.ToString();
                }


                // AddOrUpdateProfile also gets sipId and password as the profile's credentials.
                RedundancyConnection.AddOrUpdateProfile(new IpsType
                {
                    ByQr = qr,
                    Port = port,
                    SipId = sipId,
                    Password = password,
                    IP = ipAddress,
                    Name = name,
                    Register = register,
                    TypeRegister = (RegisterActivatedType)activateType
                }, profileName, sipId, password);

                SaveAllIps(profileName);
            });
        }
        /// <summary>
        /// Keeps only delivery info younger than 48 hours.
        /// </summary>
        public void ReadRttInfo()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {

                string prefsKeyActiveTask = SipValue + "IDlistRTT";
                string prefsValue = StringForKey(prefsKeyActiveTask);
                TryCatchMethod.ActionTryCatch(() =>
                {
                    prefsValue = prefsValue?.Trim();
                });
                if (string.IsNullOrEmpty(prefsValue))
                {
                    return;
                }
                JSONObject json = new JSONObject(prefsValue);
                System.Collections.Generic.SortedDictionary<string, JSONObject> dictValue = new System.Collections.Generic.SortedDictionary<string, JSONObject>();

                if (json.list != null)
                {
                    for (int i = 0; i < json.list.Count; i++)
                    {
                        if (!dictValue.ContainsKey(json.keys[i]))
                            dictValue.Add(json.keys[i], json.list[i]);
                    }
                }

                // id, user and date are parallel arrays written by SaveRttInfo.
                var idList = dictValue["id"];
                var userList = dictValue["user"];
                var dateList = dictValue["date"];
                for (int i = 0; i < idList.list.Count; i++)
                {
                    string date = ReplaceToText(dateList.list[i].str);
                    var userKey = CustomizeData.GetMessageKeyByMessageId(ReplaceToText(userList.list[i].str));
                    string id = ReplaceToText(idList.list[i].str);

                    // The date must parse with "G" under AppData.Culture. SaveRttInfo writes it
                    // with AppData.DataTimeToString.
                    System.DateTime dateItem = DateTime.ParseExact(date, "G", AppData.Culture);
                    if (IsLeave(dateItem))
                    {
                        AppData.AddRTT(userKey, dateItem, id);
                    }
                }
            });
        }

        protected bool IsLeave(DateTime date)
        {
            bool val = false;
            TryCatchMethod.ActionTryCatch(() =>
            {
                // Example: a date 47 hours ago gives 2820 minutes and is kept, while 49 hours
                // gives 2940 and is not. A future date gives a negative span and is kept.
                var span = AppData.DataTimeNow - date;
                // 2880 minutes is 48 hours.
                val = span.TotalMinutes < 2880;
            });
            return val;
        }

        public void SaveRttInfo()
        {
            TryCatchMethod.ActionTryCatch(() => { 

                Dictionary<string, List<string>> values = new Dictionary<string, List<string>>();
                System.Collections.Generic.List<string> idList = new System.Collections.Generic.List<string>();
                System.Collections.Generic.List<string> userList = new System.Collections.Generic.List<string>();
                System.Collections.Generic.List<string> valueList = new System.Collections.Generic.List<string>();
                foreach (var ind in AppData.RTTList)
                {
                    if (IsLeave(ind.Value.Date))
                    {
                        idList.Add(ind.Key);
                        string userItem = CustomizeData.GetRecentId(ind.Value.MessageKey);
                        userList.Add(userItem);
                        string val = AppData.DataTimeToString(ind.Value.Date);
                        valueList.Add(val);
                    }
                    else
                    {
                        // Removing from RTTList while iterating it throws on a standard
                        // dictionary, and the catch then ends the save without writing anything.
                        AppData.RTTList.Remove(ind.Key);
                    }
                }
                // With nothing to keep, "" is written, which ReadRttInfo treats as nothing stored.
                string result = "";
                if (idList.Count > 0)
                {
                    values.Add("id", idList);
                    values.Add("user", userList);
                    values.Add("date", valueList);
         
                    result = CreateJSONString(values);
                }
                string prefsKeyActiveTask = SipValue + "IDlistRTT";
                SetString(result, prefsKeyActiveTask, "SaveRTT");
                SynchronizeDataValues();
            });
        }
    }
}
