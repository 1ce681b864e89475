/*
 * Persists and restores a client's chat messages, tasks, server addresses, group subscriptions,
 * quick-reply texts and attachment states through a key-value store whose primitives
 * (StringForKey, SetString, SetInt, IntForKey, RemoveKey, SynchronizeDataValues) are virtual
 * no-ops that a subclass overrides. Data is kept as hand-built JSON in three layers: an index key
 * lists ids, each id maps to its own storage key, and that key holds a record. For example
 * SipValue+"IDlistKeys" lists conversation ids, SipValue+"MessageUserId="+id lists that
 * conversation's message ids, and each message id key holds one message. Read pulls everything
 * into the shared AppData collections, while the Add, Save and Remove methods write index and
 * records back. Text passes through ReplaceToJSON on the way out and ReplaceToText on the way in,
 * and parse failures are caught, so a bad record is simply not loaded.
 */
using System;
using System.Collections.Generic;
using System.Linq;


/// <summary>
/// Subclasses supply storage and counters by overriding the virtual members at the end; with the
/// base versions every read finds an empty string and every write is dropped.
/// </summary>
public class MessageParserBase
{
    /// <summary>
    /// Cached message-id counter, null until GetMessageId first loads it from the "MessageIdItem"
    /// key.
    /// </summary>
    private int? _messageId;

    /// <summary>
    /// Loads the quick-reply list from the unprefixed "fastMessages" key; any exception is
    /// discarded, leaving AppData.FastMessages as the parser left it.
    /// </summary>
    public void ReadFastMessages()
    {

        try
        { // read fast messages
            string jsonString = StringForKey("fastMessages");

            // convert JSON to array of dictionaries
            ParseJsonFastMessages(jsonString);
        }
        catch
        {

        }
    }

	/// <summary>
	/// Expects an object with a "fastMessagesKey" array of strings and rebuilds
	/// AppData.FastMessages from it, dropping repeats; e.g. ["hi","ok","hi"] yields hi, ok.
	/// </summary>
	protected void ParseJsonFastMessages(string jsonString)
	{
		try
		{
			JSONObject json = new JSONObject(jsonString);

			SortedDictionary<string, JSONObject> jsonHashes = new SortedDictionary<string, JSONObject>();

			// Copies the object's members into a dictionary so fields can be looked up by name;
			// when a name appears twice the first occurrence wins, the same pattern every parser
			// below uses.
			for (int i = 0; i < json.list.Count; i++)
			{
				if (!jsonHashes.ContainsKey(json.keys[i]))
				{
					jsonHashes.Add(json.keys[i], json.list[i]);
				}
			}

            // The list is cleared before the key lookup, so a record without "fastMessagesKey"
            // leaves it empty rather than unchanged.
            AppData.FastMessages.Clear();

			JSONObject keysjson = jsonHashes["fastMessagesKey"];

			for (int i = 0; i < keysjson.list.Count; i++)
			{
				string _value = keysjson.list[i].str;
                if (!AppData.FastMessages.Contains(_value))
                {
                    AppData.FastMessages.Add(_value);
                }
			}
		}
		catch
		{
		}
	}

    /// <summary>
    /// Stores the ids of the currently active group subscriptions under SipValue+"GroupConnectKeys"
    /// as {"listGrouupsIds": [...]}, the shape ParseJsonGroups reads back.
    /// </summary>
    public void SaveDataGroups()
    {
        List<string> listGrouupsIds = new List<string>();
        foreach (string item in AppData.GroupActiveSubscribe.Keys)
        {
            listGrouupsIds.Add(item);
        }

        string valueKey = SipValue + "GroupConnectKeys";

        var values = new Dictionary<string, List<string>>
		{
				{ "listGrouupsIds", listGrouupsIds}
		};

        string jsonMessages = CreateJSONString(values);

        SetString(jsonMessages, valueKey, "SaveDataGroups");

        SynchronizeDataValues();
    }

	/// <summary>
	/// Turns one stored conversation record into MessageType objects and merges them into
	/// AppData.MessagesUsers under the key CustomizeData.GetMessageId derives from uniqueType. The
	/// record carries the header fields icon, name, targetSystems and systemsName plus a
	/// "UserMessages" array, as written by SaveMessage.
	/// </summary>
	protected void ParseJsonMessages(string jsonString, MessageUniqueType uniqueType)
	{
		int maxMessage = MaxAmountMessages;
		try
		{
			JSONObject json = new JSONObject(jsonString, -6);

			Dictionary<string, JSONObject> jsonHashes = new Dictionary<string, JSONObject>();

			for (int i = 0; i < json.list.Count; i++)
			{
				if (!jsonHashes.ContainsKey(json.keys[i]))
				{
					jsonHashes.Add(json.keys[i], json.list[i]);
				}
			}

			string targetSystems = "";
			string serverName = "";
			string ico = "";
			string userName = "";


			string messageIdKey = CustomizeData.GetMessageId(uniqueType);

			// These four header keys are required: if any is missing the indexer throws and the
			// outer catch drops the whole record.
			targetSystems = ReplaceToText(jsonHashes["targetSystems"].str);

			serverName = ReplaceToText(jsonHashes["systemsName"].str);

			userName = ReplaceToText(jsonHashes["name"].str);

			ico = ReplaceToText(jsonHashes["icon"].str);

			JSONObject unitsMessages = jsonHashes["UserMessages"];
			var messages = new List<MessageType>(); // units

			// read Messages
			for (int i = 0; i < unitsMessages.list.Count; i++)
            {
                Dictionary<string, OpenFileResultType> attachments = new Dictionary<string, OpenFileResultType>();
                Dictionary<string, JSONObject> attachesKeys = new Dictionary<string, JSONObject>();
                Dictionary<string, JSONObject> dicMessages = new Dictionary<string, JSONObject>();
				// Builds a name-to-value map for one message entry; duplicate names keep the first
				// value.
				for (int j = 0; j < unitsMessages.list[i].list.Count; j++)
				{
                    string messageHash = unitsMessages.list[i].keys[j];

                    if (!dicMessages.ContainsKey(messageHash))
                    {
                        dicMessages.Add(messageHash, unitsMessages.list[i].list[j]);
                    }
				}

                // Attachments are optional, but each element must hold attachPath, attachSize,
                // attachFileType and attachFileUUID; a missing one or a non-numeric size or type
                // ends the whole record through the outer catch.
                if(dicMessages.ContainsKey("Attachments"))
                {
                    var AttachmentsPaths = dicMessages["Attachments"];
                    if (AttachmentsPaths != null && AttachmentsPaths.list != null)
                    {
                        for (int ip = 0; ip < AttachmentsPaths.list.Count; ip++)
                        {
                            Dictionary<string, JSONObject> dics = new Dictionary<string, JSONObject>();
                            var messagesAttaches = AttachmentsPaths.list[ip];
                            for (int jp = 0; jp < AttachmentsPaths.list[ip].list.Count; jp++)
                            {
                                string attachHash = AttachmentsPaths.list[ip].keys[jp];

                                if (!dics.ContainsKey(attachHash))
                                {
                                    dics.Add(attachHash, AttachmentsPaths.list[ip].list[jp]);
                                }
                            }

                            string path = ReplaceToText(dics["attachPath"].str);
                            long attachSize = Convert.ToInt64(dics["attachSize"].str);
                            OpenFileType attachFileType = (OpenFileType)(Convert.ToInt32(dics["attachFileType"].str));
                            string attachUUID = ReplaceToText(dics["attachFileUUID"].str);

                            var attach = new OpenFileResultType
                            {
                                CurrentFileType = attachFileType,
                                Path = path,
                                Size = attachSize,
                                UUID = attachUUID
                            };

                            // Attachments are keyed by path, so two entries with the same path
                            // make Add throw, which also ends the record.
                            attachments.Add(path, attach);

                        }
                    }
                }
				

				// These text fields, and requestid below, have no local catch, so a message
				// without them aborts the record; types, states, messageCurrentSizeKey and
				// messageFileTypeKey instead fall back to None, NotSent, 0 and Text.
				var messageKey = ReplaceToText(dicMessages["messages"].str);
				var date = ReplaceToText(dicMessages["dates"].str);
				var unitsID = ReplaceToText(dicMessages["idsRadio"].str);
				var attachFileUUID = ReplaceToText(dicMessages["attachFileUUID"].str);
                var unitsType = TypeSwich.None;

                try
                {
                    unitsType = (TypeSwich)(Convert.ToInt32(dicMessages["types"].str));
                }
                catch
                {

                }

                var unitsName = ReplaceToText(dicMessages["namesRadio"].str);
                // Flags are stored as the lower-case strings written by SaveMessage, so only
                // "true" counts and any other text reads as false.
                var isSender = ReplaceToText(dicMessages["senders"].str) == "true";
				var sended = ReplaceToText(dicMessages["sended"].str) == "true";
				var imagePath = ReplaceToText(dicMessages["messageImagePathKey"].str);
				var dontRead = ReplaceToText(dicMessages["dontRead"].str) == "true";
				var messageItemID = ReplaceToText(dicMessages["messageItemID"].str);
				var state = MessageState.NotSent;

				try
				{
					state = (MessageState)(Convert.ToInt32(dicMessages["states"].str));
				}
				catch
				{

				}

				// A message restored from storage is never left mid-transfer: Sending becomes
				// NotSent, and Uploading, Waiting or Downloading become Aborted.
				if (state == MessageState.Sending)
				{
					state = MessageState.NotSent;
				}
				if (state == MessageState.Uploading ||
					state == MessageState.Waiting ||
					state == MessageState.Downloading)
				{
					state = MessageState.Aborted;
				}

				// Each unread message raises NewMessageCount; ReadMessages resets it to zero
				// before its loop, so the counter accumulates across all records of one read.
				if (dontRead)
				{
					NewMessageCount++;
				}

				var currentSize = (long)0;

				try
				{
					currentSize = Convert.ToInt64(dicMessages["messageCurrentSizeKey"].str);
				}
				catch
				{

				}


				var currentFileType = OpenFileType.Text;

				try
				{
					currentFileType = (OpenFileType)(Convert.ToInt32(dicMessages["messageFileTypeKey"].str));
				}
				catch
				{

				}

			    var reason = ReplaceToText(dicMessages["reason"].str);

			    var requID = Convert.ToInt32(dicMessages["requestid"].str);

			    var requ = new MessageType
			    {
                    messageItemID = messageItemID,
			        DontRead = dontRead,
			        Date = date,
			        Sended = sended,
			        State = state,
			        ISender = isSender,
			        MessageText = messageKey,
			        UserRadioID = unitsID,
			        UserRadioName = unitsName,
			        UserRadioType = unitsType,
			        Reason = reason,
			        RequestId = requID,
			        FileRealPath = imagePath,
			        CurrentFileType = currentFileType,
			        FileSize = currentSize,
			        Attachments = attachments,
                    UUID = attachFileUUID
			    };

			    messages.Add(requ);
			}


			// Keeps only the newest MaxAmountMessages entries of this record by dropping from the
			// front; e.g. 1005 parsed with a cap of 1000 removes indices 0 to 4.
			if (messages.Count > maxMessage)
			{
				messages.RemoveRange(0, messages.Count - maxMessage);
			}

			MesagesUserType units = new MesagesUserType
			{
				UserIco = ico,
				TargetSystem = targetSystems,
				UserName = userName,
				ServerName = serverName,
				Messages = messages
			};

			// A conversation seen before keeps its original header and only gains the new
			// messages, so header fields come from the first record read for that id; this is how
			// ReadMessages, which passes one stored message record per call, assembles a
			// conversation.
			if (AppData.MessagesUsers.ContainsKey(messageIdKey))
			{
				AppData.MessagesUsers[messageIdKey].Messages.AddRange(messages);
			}
			else
			{
				AppData.MessagesUsers.Add(messageIdKey, units);
			}


		}
		catch (Exception)
		{

		}
	}

	/// <summary>
	/// Recomputes NewMessageCount from memory: each conversation is walked from its newest message
	/// backwards, unread messages are counted, and the walk stops at the first message whose State
	/// is Read. E.g. oldest-to-newest [Read, unread, unread] gives 2, while an unread message older
	/// than a Read one is not counted.
	/// </summary>
	public void ReadMessageCounters()
	{
		NewMessageCount = 0;
		foreach (var authMsg in AppData.MessagesUsers)
		{
			// A failure in one conversation is ignored and counting continues with the next.
			try
			{
				for (int i = authMsg.Value.Messages.Count - 1; i >= 0; i--)
				{
					if (authMsg.Value.Messages[i].State == MessageState.Read)
					{
						break;
					}

					if (authMsg.Value.Messages[i].DontRead)
					{
						NewMessageCount++;
					}
				}
			}
			catch
			{

			}
        }
    }


	protected string ReplaceToText(string text)
	{
		if (string.IsNullOrEmpty(text))
		{
			return "";
		}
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

		}

		return "";
	}

	protected string ReplaceToJSON(string text)
	{
		if (string.IsNullOrEmpty(text))
		{
			return "";
		}

		try
		{
			text = text.Replace("\"", "\\u0022");
			text = text.Replace("[", "\\u005B");
			text = text.Replace("]", "\\u005D");
			text = text.Replace("{", "\\u007B");
			text = text.Replace("}", "\\u007D");


			return text;
		}
		catch
		{

		}

		return "";
	}

	/// <summary>
	/// Loads all persisted data into AppData in a fixed order; server addresses are not part of
	/// this and are loaded separately by ReadIPs.
	/// </summary>
	public void Read()
	{
		ReadTasks();
		ReadMessages();
        ReadDataGroups();
        ReadHomeGroup();
        ReadFastMessages();
		ReadAttaches();
	}

	/// <summary>
	/// Rebuilds _taskKeys from the task index at SipValue+"IDlistTaskKeys" and fills AppData.Tasks
	/// from the record each task id points to.
	/// </summary>
	protected void ReadTasks()
    {
        try
        {
            _taskKeys.Clear();
            string prefsKey = SipValue + "IDlistTaskKeys";

            // The one-time wipe runs before the index is read, so when it fires the blanked index
            // is what gets parsed in the same pass.
            ClearTasks(prefsKey);

            string jsonString = StringForKey(prefsKey);
            if (string.IsNullOrEmpty(jsonString))
            {
                return;
            }

            // convert JSON to array of dictionaries
            ParseJsonTaskKeys(jsonString);

            // Reset before parsing because ParseJsonTask increments NewTaskCount for each task
            // marked new.
            NewTaskCount = 0;
            foreach (var item in _taskKeys)
            {
                string jsonPoint = StringForKey(item.Value);
                if (!string.IsNullOrEmpty(jsonPoint))
                {
                    ParseJsonTask(jsonPoint, item.Key);
                }
            }

        }
        catch
        {
        }
    }

    /// <summary>
    /// Restores the attachment-state map from SipValue+"IDlistAttachKeys", which holds parallel
    /// "keys" and "values" arrays written by SaveAttachState; nothing is read when
    /// CurrentProtocolVersion is below 11.
    /// </summary>
    public void ReadAttaches()
    {
        try
        {
            if(MainControllersBase.CurrentProtocolVersion < 11)
            {
                return;
            }
            string prefsKey = SipValue + "IDlistAttachKeys";

            string jsonString = StringForKey(prefsKey);
            if (string.IsNullOrEmpty(jsonString))
            {
                return;
            }
            try
            {
                JSONObject json = new JSONObject(jsonString);

                SortedDictionary<string, JSONObject> jsonHashes = new SortedDictionary<string, JSONObject>();

                for (int i = 0; i < json.list.Count; i++)
                {
                    if (!jsonHashes.ContainsKey(json.keys[i]))
                    {
                        jsonHashes.Add(json.keys[i], json.list[i]);
                    }
                }

                JSONObject keysjson = jsonHashes["keys"];
                JSONObject valuesjson = jsonHashes["values"];

                for (int i = 0; i < keysjson.list.Count; i++)
                {
                    try
                    {
                        // Keys are lower-cased and paired with the value at the same index; an
                        // existing key keeps its value, and a key with no value at its index is
                        // skipped by the inner catch.
                        string _key = keysjson.list[i].str.ToLower();

                        if (!AppData.MessagesAttachState.ContainsKey(_key))
                        {
                            AppData.MessagesAttachState.Add(_key, valuesjson.list[i].str);
                        }
                    }
                    catch
                    {

                    }
                }
            }
            catch
            {
            }
        }
        catch
        {
        }
    }

	/// <summary>
	/// Restores AppData.Ips from the index under "IDlistIpKeys", which unlike most keys carries no
	/// SipValue prefix, reading each listed address as its own record key.
	/// </summary>
	public void ReadIPs()
	{
		try
		{
			string prefsKey = "IDlistIpKeys";

			string jsonString = StringForKey(prefsKey);
			if (string.IsNullOrEmpty(jsonString))
			{
				return;
			}

			// convert JSON to array of dictionaries
			var keys = ParseJsonIpKeys(jsonString);

			foreach (var ip in keys)
			{
				// COnvert to JSON those key messages
				string jsonPoint = StringForKey(ip);
				jsonPoint.Trim();
				if (!string.IsNullOrEmpty(jsonPoint))
				{
					ParseJsonIP(jsonPoint, ip);
				}
			}
		}
		catch
		{
		}
	}

	/// <summary>
	/// One-time reset of the stored task index: while the marker under SipValue+"IDlistClear"
	/// differs from the literal below, the index is overwritten with a single space, the marker is
	/// written and the new-task counter is zeroed; afterwards the check matches and nothing
	/// happens.
	/// </summary>
	protected void ClearTasks(string prefsKey)
	{
		try
		{
			var prefsKeyClear = SipValue + "IDlistClear";

			if (StringForKey(prefsKeyClear) != "2.0.120")
			{
				SetString(" ", prefsKey, "");
				SetString("2.0.120", prefsKeyClear, "ClearTasks");
				SynchronizeDataValues();
				CountNewTask = 0;
			}

		}
		catch
		{
		}
	}

    /// <summary>
    /// Restores group subscriptions saved by SaveDataGroups; any exception while parsing is
    /// ignored.
    /// </summary>
    public void ReadDataGroups()
    {
        try
        {
            string valueKey = SipValue + "GroupConnectKeys";
            string jsonMessages = StringForKey(valueKey);
            ParseJsonGroups(jsonMessages);

        }
        catch
        {
        }
    }

    /// <summary>
    /// The home group is stored as a plain string, not JSON; an absent value yields whatever
    /// StringForKey returns, an empty string in the base class.
    /// </summary>
    public void ReadHomeGroup()
    {
        AppData.HomeGroup = StringForKey(SipValue + "HomeGroupKeys");
    }
    /// <summary>
    /// Does nothing for a null or empty home group, so the stored value then stays as it was.
    /// </summary>
    public void SaveHomeGroup()
    {
        if (string.IsNullOrEmpty(AppData.HomeGroup))
        {
            return;
        }
        SetString(AppData.HomeGroup, SipValue + "HomeGroupKeys", "save home");
    }

    /// <summary>
    /// Rebuilds AppData.MessagesUsers in three levels: the index at SipValue+"IDlistKeys" gives
    /// conversation ids, each id's key lists message ids, and each message id key holds one message
    /// record passed to ParseJsonMessages.
    /// </summary>
    protected void ReadMessages()
    {
        try
        {
            AppData.MessagesUsers.Clear();
            _messageKeys.Clear();
            string prefsKey = SipValue + "IDlistKeys";


            string jsonString = StringForKey(prefsKey);
            // With no index there is nothing to load, but the one-time message wipe still gets its
            // chance to run.
            if (string.IsNullOrEmpty(jsonString))
            {
                ClearMessages(prefsKey);
                return;
            }

            // convert JSON to array of dictionaries
            ParseJsonMessageKeys(jsonString);

            NewMessageCount = 0;
            var keysRemove = new List<string>();
            foreach (var item in _messageKeys)
            {
                // COnvert to JSON those key messages
                string jsonMessages = StringForKey(item.Value);

                // Conversation ids whose list key returns null are collected and dropped from
                // _messageKeys after the loop, since the dictionary cannot be changed while it is
                // being enumerated.
                if (jsonMessages != null)
                {
                    var keysIDs = ParseJsonMessageIds(jsonMessages);

                    foreach (var keychat in keysIDs)
                    {
                        if (!string.IsNullOrEmpty(keychat))
                        {
                            // The conversation id is mapped back to its TypeUser and UniqueKey
                            // pair, which ParseJsonMessages turns into the AppData.MessagesUsers
                            // key.
                            var idsMessages = CustomizeData.GetMessageKeyByMessageId(item.Key);

                            var messageKeyType = new MessageUniqueType
                            {
                                TypeUser = idsMessages.TypeUser,
                                UniqueKey = idsMessages.UniqueKey,
                            };

                            jsonMessages = StringForKey(keychat);
                            ParseJsonMessages(jsonMessages, messageKeyType);
                        }
                    }
                    continue;
                }
                keysRemove.Add(item.Key);
            }


            foreach (var itemKeyRemove in keysRemove)
            {
                _messageKeys.Remove(itemKeyRemove);
            }


            // Called after loading so that, on the pass where the wipe fires, RemoveAllMessage can
            // delete the records of the conversations just loaded before AppData.MessagesUsers is
            // cleared.
            ClearMessages(prefsKey);

        }
        catch
        {
        }
    }

	/// <summary>
	/// Fills _messageKeys from the "keys" array, mapping each conversation id to
	/// SipValue+"MessageUserId="+id; a repeated id makes Dictionary.Add throw, so the ids after it
	/// are not loaded.
	/// </summary>
	protected void ParseJsonMessageKeys(string jsonString)
	{
		try
		{
			JSONObject json = new JSONObject(jsonString);

			SortedDictionary<string, JSONObject> jsonHashes = new SortedDictionary<string, JSONObject>();

			for (int i = 0; i < json.list.Count; i++)
			{
				if (!jsonHashes.ContainsKey(json.keys[i]))
				{
					jsonHashes.Add(json.keys[i], json.list[i]);
				}
			}

			JSONObject keysjson = jsonHashes["keys"];

			for (int i = 0; i < keysjson.list.Count; i++)
			{
				_messageKeys.Add(keysjson[i].str, SipValue + "MessageUserId=" + keysjson.list[i].str);
			}
		}
		catch
		{
		}
	}

	/// <summary>
	/// Returns the message ids listed under "keys" in a conversation's list record; on a parse
	/// failure it returns what was gathered so far, possibly an empty list.
	/// </summary>
	protected List<string> ParseJsonMessageIds(string jsonString)
	{
		List<string> rez = new List<string>();
		try
		{
			JSONObject json = new JSONObject(jsonString);

			SortedDictionary<string, JSONObject> jsonHashes = new SortedDictionary<string, JSONObject>();

			for (int i = 0; i < json.list.Count; i++)
			{
				if (!jsonHashes.ContainsKey(json.keys[i]))
				{
					jsonHashes.Add(json.keys[i], json.list[i]);
				}
			}

			JSONObject keysjson = jsonHashes["keys"];
			for (int i = 0; i < keysjson.list.Count; i++)
			{
				rez.Add(keysjson[i].str);
			}
		}
		catch
		{
		}
		return rez;
	}

    /// <summary>
    /// Empties the in-memory key maps and the AppData task and message collections without touching
    /// storage, so a later Read restores them.
    /// </summary>
    public void ClearAll()
    {
        try
        {
            _taskKeys.Clear();
        }
        catch
        {
        }
        try
        {
            _messageKeys.Clear();
        }
        catch
        {
        }
        AppData.Tasks.Clear();
        AppData.MessagesUsers.Clear();
    }

    /// <summary>
    /// Joins pre-serialised JSON fragments into an array of objects: each dictionary becomes
    /// {"k":v,...} with the key quoted and the value copied verbatim, so values must already be
    /// valid JSON. A non-empty key prefixes the array, e.g. ("UserMessages", [{a → 1}]) gives
    /// "UserMessages":[{"a":1}], which the caller embeds in an outer object; an empty list gives
    /// [].
    /// </summary>
    protected string CreateJSONMessagesString(string key, List<Dictionary<string, string>> values)
    {
        try
        {
            string result = "";

            bool first = true;

            foreach (var item in values)
            {
                if (!first)
                    result += ",";
                result += "{";
                first = false;
                bool first2 = true;
                foreach (var item2 in item)
                {
                    if (!first2)
                        result += ",";
                    first2 = false;
                    result += "\"" + item2.Key + "\":";
                    result += item2.Value;
                }
                result += "}";
            }

            string rez = "";

            if (!string.IsNullOrEmpty(key))
            {
                rez += "\"" + key + "\":";
                rez += "[";
                rez += result;
                rez += "]";
            }
            else
            {
                rez += "[";
                rez += result;
                rez += "]";
            }

            return rez;

        }
        catch
        {

        }

        return "";
    }

    /// <summary>
    /// Serialises a map of string lists into one JSON object whose members are all arrays, e.g.
    /// {keys: [a, b]} gives an object with a "keys" array of two strings; each element is escaped
    /// by ReplaceToJSON and converted with JSONObject.CreateStringObject, while member names are
    /// inserted as given. Readers therefore take single values from list[0].
    /// </summary>
    protected string CreateJSONString(Dictionary<string, List<string>> values)
    {
        try
        {
            string rez = "{";
            int current = 0;
            foreach (var itemkey in values)
            {
                rez += "\"" + itemkey.Key + "\": [";
                for (int i = 0; i < itemkey.Value.Count; i++)
                {
                    string val = itemkey.Value[i];
                    val = ReplaceToJSON(val);

                    rez += JSONObject.CreateStringObject(val)?.ToString();
                    if (i < (itemkey.Value.Count - 1))
                    {
                        rez += ",";
                    }
                }
                rez += "]";
                // The running count decides whether a comma follows, so the last member is not
                // followed by one.
                current++;
                if (values.Count > current)
                {
                    rez += ",";
                }
            }

            rez += "}";

            return rez;

        }
        catch
        {

        }

        return "";
    }

	/// <summary>
	/// Loads one server entry, taking the first element of the ip, port, sipId and password arrays;
	/// each field is optional and defaults to empty or 0.
	/// </summary>
	protected void ParseJsonIP(string jsonString, string ip)
	{
		try
		{
			JSONObject json = new JSONObject(jsonString);

			SortedDictionary<string, JSONObject> jsonHashes = new SortedDictionary<string, JSONObject>();

			for (int i = 0; i < json.list.Count; i++)
			{
				if (!jsonHashes.ContainsKey(json.keys[i]))
				{
					jsonHashes.Add(json.keys[i], json.list[i]);
				}
			}

			int port = 0;
			string URL = string.Empty;
			string nPort = "";
			string lpd = "";
			string sipId = "";

			try
			{
				JSONObject jsonclass = jsonHashes["ip"];
				URL = ReplaceToText(jsonclass.list[0].str);
			}
			catch
			{
			}
			try
			{
				port = Convert.ToInt32(jsonHashes["port"].list[0].str);
			}
			catch
			{
			}
			try
			{
				JSONObject jsonclass = jsonHashes["sipId"];
				sipId = ReplaceToText(jsonclass.list[0].str);
			}
			catch
			{
			}

            try
            {
                JSONObject jsonclass = jsonHashes["password"];
                lpd = ReplaceToText(jsonclass.list[0].str);
            }
            catch
            {
            }

			// An existing entry under the storage key is removed first so the Add below cannot hit
			// a duplicate.
			if (AppData.Ips.ContainsKey(ip))
			{
				AppData.Ips.Remove(ip);
			}
			// Without a stored address the storage key itself is used as the address and the entry
			// is re-keyed with the port, e.g. key h with port 5060 becomes entry h:5060 whose IP
			// is h.
			if (string.IsNullOrEmpty(URL))
			{
				URL = ip;
				ip = URL + ":" + port.ToString();
			}

			AppData.Ips.Add(ip, new IpsType { Port = port, SipId = sipId, Password = lpd, IP = URL });
		}
		catch
		{
		}
	}

	/// <summary>
	/// Builds a TaskType from one record written by SaveDataTask and stores it in AppData.Tasks
	/// under taskId, replacing any earlier entry. Every field is read from the first element of its
	/// array inside its own try, so a missing or malformed field keeps its default (empty text, 0,
	/// false) instead of losing the task.
	/// </summary>
	protected void ParseJsonTask(string jsonString, string taskId)
	{
		try
		{
			JSONObject json = new JSONObject(jsonString);

			SortedDictionary<string, JSONObject> jsonHashes = new SortedDictionary<string, JSONObject>();

			for (int i = 0; i < json.list.Count; i++)
			{
				if (!jsonHashes.ContainsKey(json.keys[i]))
				{
					jsonHashes.Add(json.keys[i], json.list[i]);
				}
			}


			string timeStart = "";
			string timeEnd = "";
			string message = "";
            int state = 0;
            int stateIndex = 0;
            bool completed = false;
            bool newTask = false;

			int currentTypeCell = 0;
			string id = "";
			string userName = "";
			string taskName = "";
            string taskNameLog = "";

			try
			{
				JSONObject jsonclass = jsonHashes["timeStart"];
				timeStart = ReplaceToText(jsonclass.list[0].str);
			}
			catch
			{
			}
			try
			{
				JSONObject jsonclass = jsonHashes["timeEnd"];
				timeEnd = ReplaceToText(jsonclass.list[0].str);
			}
			catch
			{
			}
			try
			{
				JSONObject jsonclass = jsonHashes["text"];
				message = ReplaceToText(jsonclass.list[0].str);
			}
			catch
			{
			}
			try
			{
				JSONObject jsonclass = jsonHashes["taskName"];
				taskName = ReplaceToText(jsonclass.list[0].str);
			}
			catch
			{
			}
			try
			{
				state = Convert.ToInt32(jsonHashes["state"].list[0].str);
			}
			catch
			{
			}
			try
			{
				stateIndex = Convert.ToInt32(jsonHashes["stateIndex"].list[0].str);
			}
			catch
			{
			}
			try
			{
				// Booleans are stored as "1" and "0" by SaveDataTask; anything else reads as
				// false.
				completed = jsonHashes["completed"].list[0].str == "1";
			}
			catch
			{
			}
			try
			{
				newTask = jsonHashes["newTask"].list[0].str == "1";
			    // NewTaskCount rises only for tasks flagged new; ReadTasks zeroes it before its
			    // loop.
			    if (newTask)
			    {
			        NewTaskCount++;
			    }
			}
			catch
			{
			}

            try
            {
                var jsonclass = jsonHashes["statusNameLog"];
                taskNameLog = ReplaceToText(jsonclass.list[0].str);
            }
            catch
            {
            }

            try
			{
				currentTypeCell = Convert.ToInt32(jsonHashes["currentTypeCell"].list[0].str);
			}
			catch
			{
			}
			try
			{
				JSONObject jsonclass = jsonHashes["id"];
				id = ReplaceToText(jsonclass.list[0].str);
			}
			catch
			{
			}
			try
			{
				JSONObject jsonclass = jsonHashes["userName"];
				userName = ReplaceToText(jsonclass.list[0].str);
			}
			catch
			{
			}

		    // The integer fields are cast to their enums without a range check, so a stored number
		    // outside the enum is kept as it is.
		    var task = new TaskType
		    {
		        TimeStart = timeStart,
                TimeEnd = timeEnd,
		        TaskId = taskId,
                Message = message,
                State = new JobTypeByIndexType { CurrentState = (JobStateType)state, Index = stateIndex, New = newTask },
                UserType = (TypeSwich)currentTypeCell,
                UserId = id,
                UserName = userName,
                Completed = completed,
                TaskName = taskName,
                StatusNameLog = taskNameLog
            };

            if (AppData.Tasks.ContainsKey(taskId))
			{
				AppData.Tasks.Remove(taskId);
			}
			AppData.Tasks.Add(taskId, task);

		}
		catch
		{
		}
	}

    /// <summary>
    /// Replaces both group collections: active subscriptions are cleared and the stored ids go to
    /// GroupLoadSubscribe through GroupLoadSubscribeAdd, skipping ids already present. The clearing
    /// happens before the "listGrouupsIds" lookup, so a record without that member still empties
    /// both.
    /// </summary>
    protected void ParseJsonGroups(string jsonString)
    {
        try
        {
            JSONObject json = new JSONObject(jsonString);

            SortedDictionary<string, JSONObject> jsonHashes = new SortedDictionary<string, JSONObject>();

            for (int i = 0; i < json.list.Count; i++)
            {
                if (!jsonHashes.ContainsKey(json.keys[i]))
                {
                    jsonHashes.Add(json.keys[i], json.list[i]);
                }
            }

            AppData.GroupLoadSubscribe.Clear();

            AppData.GroupActiveSubscribe.Clear();

            JSONObject _listGroups = jsonHashes["listGrouupsIds"];

            for (int i = 0; i < _listGroups.list.Count; i++)
            {
                string _value = _listGroups.list[i].str;
                if (!AppData.GroupLoadSubscribe.Contains(_value))
                {
                    AppData.GroupLoadSubscribeAdd(_value);
                }
            }
        }
        catch
        {
        }
    }

	/// <summary>
	/// Writes one message as a standalone record under its messageItemID, copying header fields
	/// from the conversation already in AppData.MessagesUsers; if that conversation is absent the
	/// indexer throws and nothing is saved. The output has the form
	/// {"icon":..,"name":..,"targetSystems":..,"systemsName":..,"UserMessages":[{...}]}, which
	/// ParseJsonMessages reads.
	/// </summary>
	public void SaveMessage(string messageIdkey, MessageType data)
	{
		try
		{
			var ico = AppData.MessagesUsers[messageIdkey].UserIco;
			var userName = AppData.MessagesUsers[messageIdkey].UserName;
			var targetSystems = AppData.MessagesUsers[messageIdkey].TargetSystem;
			var serverName = AppData.MessagesUsers[messageIdkey].ServerName;


			List<Dictionary<string, string>> _resultArray = new List<Dictionary<string, string>>(); // messages users
			Dictionary<string, string> _resultDictionary = new Dictionary<string, string>(); // message user
			var reason = data.Reason;
			if (string.IsNullOrEmpty(reason))
			{
				reason = "";
			}

            List<Dictionary<string, string>> _resultArray2 = new List<Dictionary<string, string>>(); // messages users

            // Without attachments the field holds an empty JSON string; otherwise it is an array
            // of objects with attachPath, attachFileType, attachSize and attachFileUUID, numbers
            // stored as strings.
            string jsonAttaches = "\"\"";
            if (data.Attachments.Count > 0)
            {
                foreach(var item in data.Attachments)
                {
                    Dictionary<string, string> att = new Dictionary<string, string>(5);
                    att.Add("attachPath", JSONObject.CreateStringObject(item.Value.Path).ToString());
                    att.Add("attachFileType", JSONObject.CreateStringObject(((int)(item.Value.CurrentFileType)).ToString()).ToString());
                    att.Add("attachSize", JSONObject.CreateStringObject(item.Value.Size.ToString()).ToString());
                    att.Add("attachFileUUID", JSONObject.CreateStringObject(item.Value.UUID).ToString());

                    _resultArray2.Add(att);
                }

                jsonAttaches = CreateJSONMessagesString("", _resultArray2);
            }

			_resultDictionary.Add("messages", JSONObject.CreateStringObject(data.MessageText).ToString());
			_resultDictionary.Add("idsRadio", JSONObject.CreateStringObject(data.UserRadioID).ToString());
			_resultDictionary.Add("types", JSONObject.CreateStringObject(((int)(data.UserRadioType)).ToString()).ToString());
			_resultDictionary.Add("namesRadio", JSONObject.CreateStringObject(data.UserRadioName).ToString());
			_resultDictionary.Add("dates", JSONObject.CreateStringObject(data.Date).ToString());
			_resultDictionary.Add("messageItemID", JSONObject.CreateStringObject(data.messageItemID).ToString());
			_resultDictionary.Add("states", JSONObject.CreateStringObject(((int)(data.State)).ToString()).ToString());
			_resultDictionary.Add("attachFileUUID", JSONObject.CreateStringObject(data.UUID).ToString());
			_resultDictionary.Add("messageImagePathKey", JSONObject.CreateStringObject(data.FileRealPath).ToString());
			_resultDictionary.Add("messageCurrentSizeKey", JSONObject.CreateStringObject(data.FileSize.ToString()).ToString());
			_resultDictionary.Add("messageFileTypeKey", JSONObject.CreateStringObject(((int)(data.CurrentFileType)).ToString()).ToString());
			_resultDictionary.Add("reason", JSONObject.CreateStringObject(reason).ToString());
			_resultDictionary.Add("requestid", JSONObject.CreateStringObject(data.RequestId.ToString()).ToString());
			// Booleans go through ToLower so they are stored as "true" or "false", the spelling
			// ParseJsonMessages compares against.
			_resultDictionary.Add("senders", JSONObject.CreateStringObject(data.ISender.ToString().ToLower()).ToString());
			_resultDictionary.Add("sended", JSONObject.CreateStringObject(data.Sended.ToString().ToLower()).ToString());
            _resultDictionary.Add("Attachments", jsonAttaches);
            _resultDictionary.Add("dontRead", JSONObject.CreateStringObject(data.DontRead.ToString().ToLower()).ToString());

			_resultArray.Add(_resultDictionary);

			string jsonUserName = "";
			jsonUserName += "\"icon\":" + JSONObject.CreateStringObject(ico)?.ToString() + ",";
			jsonUserName += "\"name\":" + JSONObject.CreateStringObject(userName)?.ToString() + ",";
			jsonUserName += "\"targetSystems\":" + JSONObject.CreateStringObject(targetSystems)?.ToString() + ",";
			jsonUserName += "\"systemsName\":" + JSONObject.CreateStringObject(serverName)?.ToString() + ",";

			// Each header member already ends with a comma, so the keyed array completes the
			// object body.
			string jsonMessages = CreateJSONMessagesString("UserMessages", _resultArray);

			string fullString = "{" + jsonUserName + jsonMessages + "}";


            SetString(fullString, data.messageItemID, "SaveMessage");

            SynchronizeDataValues();
        }
        catch (Exception)
        {

        }

    }

    /// <summary>
    /// Queues the conversation's message-id list, {"keys": [...]}, for writing under
    /// SipValue+"MessageUserId="+id instead of writing it now; a later call for the same key
    /// replaces the pending text, and StopSaveMessageKeys performs the writes. An empty
    /// conversation queues nothing.
    /// </summary>
    private void SaveDataMessage(string messageIdskey)
    {
        try
        {
            List<string> _resultArray = new List<string>();
            foreach (var item in AppData.MessagesUsers[messageIdskey].Messages)
            {
                _resultArray.Add(item.messageItemID);
            }

            Dictionary<string, List<string>> values = new Dictionary<string, List<string>>();

            if (_resultArray.Count > 0)
            {
                values.Add("keys", _resultArray);

                string jsonMessages = CreateJSONString(values);

                string prefsKey = SipValue + "MessageUserId=" + messageIdskey;

                if (SaveUserMessageValues.ContainsKey(prefsKey))
                {
                    SaveUserMessageValues[prefsKey] = jsonMessages;
                }
                else
                {
                    SaveUserMessageValues.Add(prefsKey, jsonMessages);
                }

                StartSaveMessageKeys();
            }
        }
        catch
        {
        }
    }

	/// <summary>
	/// Every read returns a new id and advances the persisted counter: a stored value below 1 is
	/// raised to 1, then value+1 is assigned through the setter, which caches and saves it, and
	/// that value is returned. E.g. stored 0 is raised to 1, then 2 is saved and returned; the next
	/// read returns 3.
	/// </summary>
	public int GetMessageId
	{
		get
		{
			int result = 0;
			if (!_messageId.HasValue)
			{
				_messageId = IntForKey("MessageIdItem");
			}
			if (_messageId.Value < 1)
			{
				_messageId = 1;
			}
			result = _messageId.Value;
			result++;

			GetMessageId = result;

			return _messageId.Value;
		}
		// Setting also persists the value under "MessageIdItem", a key without the SipValue
		// prefix.
		set
		{
			_messageId = value;
			SetInt(value, "MessageIdItem", "Save MessageIdItem");
			SynchronizeDataValues();
		}
	}

	/// <summary>
	/// One-time reset of stored messages keyed by the marker under SipValue+"IDlistClearMessages":
	/// while it differs from the literal below, every conversation in memory has its records
	/// removed, the index is blanked, the marker is written, and the in-memory conversations and
	/// unread counter are cleared.
	/// </summary>
	protected void ClearMessages(string prefsKey)
	{
		try
		{
			var prefsKeyClear = SipValue + "IDlistClearMessages";

			if (StringForKey(prefsKeyClear) != "2.1.121")
			{
				foreach (var item in AppData.MessagesUsers)
				{
					RemoveAllMessage(item.Key);
				}

				SetString(" ", prefsKey, "");
				SetString("2.1.121", prefsKeyClear, "ClearMessages");
				AppData.MessagesUsers.Clear();
				SynchronizeDataValues();
				CountNewMessage = 0;
			}

		}
		catch
		{
		}
	}

	/// <summary>
	/// Writes the conversation index {"keys": [...]} from _messageKeys; with no ids nothing is
	/// written, so the stored index keeps its previous content.
	/// </summary>
	protected void SaveMessageKeys()
	{
		try
		{
			Dictionary<string, List<string>> values = new Dictionary<string, List<string>>();

			List<string> _resultArray = new List<string>();
			foreach (var item in _messageKeys.Keys)
			{
				_resultArray.Add(item);
			}
			if (_resultArray.Count > 0)
			{
				values.Add("keys", _resultArray);

				string jsonMessages = CreateJSONString(values);

				SetString(jsonMessages, SipValue + "IDlistKeys", "SaveMessageKeys");
				SynchronizeDataValues();
			}

		}
		catch
		{
		}
	}
	/// <summary>
	/// Same as SaveMessageKeys for the task index under SipValue+"IDlistTaskKeys", including
	/// skipping the write when there are no tasks.
	/// </summary>
	protected void SaveTaskKeys()
	{
		try
		{
			Dictionary<string, List<string>> values = new Dictionary<string, List<string>>();

			List<string> _resultArray = new List<string>();
			foreach (var item in _taskKeys.Keys)
			{
				_resultArray.Add(item);
			}
			if (_resultArray.Count > 0)
			{
				values.Add("keys", _resultArray);

				string jsonMessages = CreateJSONString(values);

				SetString(jsonMessages, SipValue + "IDlistTaskKeys", "SaveTaskKeys");
				SynchronizeDataValues();
			}

		}
		catch
		{
		}
	}
    
    /// <summary>
    /// Saves AppData.MessagesAttachState as parallel "keys" and "values" arrays in enumeration
    /// order, so index i of one matches index i of the other as ReadAttaches expects; skipped below
    /// protocol version 11 or when the map is empty.
    /// </summary>
    public void SaveAttachState()
    {
        try
        {
            if(MainControllersBase.CurrentProtocolVersion < 11)
            {
                return;
            }
            Dictionary<string, List<string>> values = new Dictionary<string, List<string>>();

            List<string> listkeys = new List<string>();
            List<string> listvalues = new List<string>();
            foreach (var it in AppData.MessagesAttachState)
            {
                listkeys.Add(it.Key);
                listvalues.Add(it.Value);
            }

            if (listkeys.Count > 0)
            {
                values.Add("keys", listkeys);
                values.Add("values", listvalues);

                string jsonMessages = CreateJSONString(values);

                string prefsKey = SipValue + "IDlistAttachKeys";

                SetString(jsonMessages, prefsKey, "SaveAttachKeys");
                SynchronizeDataValues();
            }
        }
        catch
        {
        }
    }

    /// <summary>
    /// Writes the server index from the keys of AppData.Ips, so AppData.Ips has to be updated
    /// before AddIp or RemoveIp is called.
    /// </summary>
    protected void SaveIpKeys()
	{
		try
		{
			Dictionary<string, List<string>> values = new Dictionary<string, List<string>>();

			List<string> _resultArray = new List<string>();
			foreach (var item in AppData.Ips.Keys)
			{
				_resultArray.Add(item);
			}
			if (_resultArray.Count > 0)
			{
				values.Add("keys", _resultArray);

				string jsonMessages = CreateJSONString(values);

				SetString(jsonMessages, "IDlistIpKeys", "SaveTaskKeys");
				SynchronizeDataValues();
			}

		}
		catch
		{
		}
	}

	/// <summary>
	/// Hook called after a conversation's id list is queued; the base does nothing, leaving the
	/// queue until StopSaveMessageKeys runs.
	/// </summary>
	protected virtual void StartSaveMessageKeys()
	{

	}

	/// <summary>
	/// Flushes every queued id list to storage and empties the queue.
	/// </summary>
	public virtual void StopSaveMessageKeys()
	{
		foreach (var item in SaveUserMessageValues)
		{
			SetString(item.Value, item.Key, "SaveUserMessageValues");
			SynchronizeDataValues();
		}
		SaveUserMessageValues.Clear();
	}

	/// <summary>
	/// Registers a conversation in the index the first time it is seen, then trims and queues its
	/// id list through SaveByAmount; individual messages are written separately by SaveMessage.
	/// </summary>
	public void AddMessage(string idKey)
	{
		try
		{
			string prefsKey = SipValue + "MessageUserId=" + idKey;

			if (!_messageKeys.ContainsKey(idKey))
			{
				_messageKeys.Add(idKey, prefsKey);
				SaveMessageKeys();
			}

			SaveByAmount(idKey);
		}
		catch
		{
		}
	}

	/// <summary>
	/// Deletes read messages from the front of an over-full conversation, both from storage and
	/// from memory, then queues its id list. The bound Count - MaxAmountMessages is re-evaluated
	/// each pass and i-- after RemoveAt keeps the index on the element that slid into place, while
	/// unread messages are stepped over. E.g. with a cap of 1000 and 1002 read messages, index 0 is
	/// removed twice and 1000 remain.
	/// </summary>
	private void SaveByAmount(string idKey)
	{
		try
		{
			// Удаляем если сообщений слишком много

			if (AppData.MessagesUsers.ContainsKey(idKey))
			{
				if (AppData.MessagesUsers[idKey].Messages.Count > MaxAmountMessages)
				{
					for (int i = 0; i < AppData.MessagesUsers[idKey].Messages.Count - MaxAmountMessages; i++)
					{
						if (!AppData.MessagesUsers[idKey].Messages[i].DontRead) // не удаляем последнее прочитанное соообщение если есть непрочитанное
						{
							try
							{
								var key = AppData.MessagesUsers[idKey].Messages[i].messageItemID;

								if (!string.IsNullOrEmpty(key))
								{
									RemoveKey(key, "RemoveMessageByAmount  AppData.MessagesUsers");
								}
							}
							catch
							{
							}

							if (AppData.MessagesUsers[idKey].Messages[i].DontRead)
							{
								CountNewMessage--;
							}

							AppData.MessagesUsers[idKey].Messages.RemoveAt(i);
							// Subscribers receive the removed index, which refers to positions
							// before this removal.
							EventManager.RemoveMessageByIndex?.Invoke(i);

							i--;
						}
					}
				}

                // Runs even when nothing was trimmed, so every AddMessage queues the current id
                // list.
                SaveDataMessage(idKey);
			}
		}
		catch
		{
		}
	}

	/// <summary>
	/// Deletes the stored record of every message in the conversation and, if it is indexed, its
	/// id-list key and its index entry, after which the index is rewritten. The conversation itself
	/// stays in AppData.MessagesUsers.
	/// </summary>
	public void RemoveAllMessage(string idKey)
	{
		try
		{
			if (AppData.MessagesUsers.ContainsKey(idKey))
			{
				foreach (var message in AppData.MessagesUsers[idKey].Messages)
				{
					try
					{
						var key = message.messageItemID;

						if (!string.IsNullOrEmpty(key))
						{
							RemoveKey(key, "RemoveAllMessage  AppData.MessagesUsers");
						}
					}
					catch
					{
					}
				}
			}
			if (_messageKeys.ContainsKey(idKey))
			{
				string prefsKeyOld = _messageKeys[idKey];
				_messageKeys.Remove(idKey);
				string prefsKey = SipValue + "MessageUserId=" + idKey;

				RemoveKey(prefsKey, "RemoveAllMessage");

				SaveMessageKeys();
			}
		}
		catch
		{
		}
	}

	/// <summary>
	/// Registers the task under SipValue+"TaskId="+taskId in the index if new, then writes its
	/// record from AppData.Tasks, so the task should already be there.
	/// </summary>
	public void AddTask(string taskId)
	{
		try
		{
			string prefsKey = SipValue + "TaskId=" + taskId;

			if (!_taskKeys.ContainsKey(taskId))
			{
				_taskKeys.Add(taskId, prefsKey);
				SaveTaskKeys();
			}

			SaveDataTask(taskId, prefsKey);
		}
		catch
		{
		}
	}

	/// <summary>
	/// Drops the task from the index and rewrites the index, then calls SaveDataTask with the old
	/// key: the record is blanked only if the task is already gone from AppData.Tasks, otherwise it
	/// is rewritten.
	/// </summary>
	public void RemoveTask(string taskName)
	{
		try
		{
			if (_taskKeys.ContainsKey(taskName))
			{
				string prefsKeyOld = _taskKeys[taskName];
				_taskKeys.Remove(taskName);
				SaveTaskKeys();
				SaveDataTask(taskName, prefsKeyOld);
			}
		}
		catch
		{
		}
	}

	/// <summary>
	/// Fills _taskKeys from the "keys" array; as with message keys, a repeated id stops the load at
	/// that point.
	/// </summary>
	protected void ParseJsonTaskKeys(string jsonString)
	{
		try
		{
			JSONObject json = new JSONObject(jsonString);

			SortedDictionary<string, JSONObject> jsonHashes = new SortedDictionary<string, JSONObject>();

			for (int i = 0; i < json.list.Count; i++)
			{
				if (!jsonHashes.ContainsKey(json.keys[i]))
				{
					jsonHashes.Add(json.keys[i], json.list[i]);
				}
			}

			JSONObject keysjson = jsonHashes["keys"];

			for (int i = 0; i < keysjson.list.Count; i++)
			{
				_taskKeys.Add(keysjson[i].str, SipValue + "TaskId=" + keysjson.list[i].str);
			}

		}
		catch
		{
		}
	}

	/// <summary>
	/// Returns the address keys listed under "keys", or what was gathered before a parse failure.
	/// </summary>
	protected List<string> ParseJsonIpKeys(string jsonString)
	{
		List<string> _result = new List<string>();
		try
		{
			JSONObject json = new JSONObject(jsonString);

			SortedDictionary<string, JSONObject> jsonHashes = new SortedDictionary<string, JSONObject>();

			for (int i = 0; i < json.list.Count; i++)
			{
				if (!jsonHashes.ContainsKey(json.keys[i]))
				{
					jsonHashes.Add(json.keys[i], json.list[i]);
				}
			}

			JSONObject keysjson = jsonHashes["keys"];
			for (int i = 0; i < keysjson.list.Count; i++)
			{
				_result.Add(keysjson.list[i].str);
			}

		}
		catch
		{
		}
		return _result;
	}

	/// <summary>
	/// Rewrites the server index, then the entry's record under the address key itself.
	/// </summary>
	public void AddIp(string ip)
	{
		SaveIpKeys();
		SaveDataIps(ip);
	}

	/// <summary>
	/// Rewrites the index and blanks the address record with a single space.
	/// </summary>
	public void RemoveIp(string ip)
	{
		SaveIpKeys();
		SaveDataIps(ip, true);
	}


	/// <summary>
	/// An empty address is ignored. Port, SipId, Password and IP are stored as one-element arrays,
	/// the shape ParseJsonIP reads back; an address missing from AppData.Ips throws and nothing is
	/// written.
	/// </summary>
	private void SaveDataIps(string ip, bool clear = false)
	{
		try
		{
			if (string.IsNullOrEmpty(ip))
			{
				return;
			}
			if (clear)
			{
				SetString(" ", ip, "SaveDataIp");
				SynchronizeDataValues();
				return;
			}

			int port = AppData.Ips[ip].Port;
			string sipid = AppData.Ips[ip].SipId;
			string lpd = AppData.Ips[ip].Password;
			string ips = AppData.Ips[ip].IP;

			var values = new Dictionary<string, List<string>>
			{
				{ "ip", new List<string> { ips }},
				{ "port", new List<string> { port.ToString()} },
				{ "sipId", new List<string> { sipid }},
				{ "password", new List<string> { lpd}}
			};

			string jsonMessages = CreateJSONString(values);

			SetString(jsonMessages, ip, "SaveDataIps");
			SynchronizeDataValues();
		}
		catch
		{
		}
	}

	/// <summary>
	/// Writes a task record to valueKey, falling back to the key in _taskKeys when none is given.
	/// When the task is not in AppData.Tasks the key is overwritten with a single space instead.
	/// </summary>
	public void SaveDataTask(string taskId, string valueKey = "")
	{
		try
		{
			if (!AppData.Tasks.ContainsKey(taskId))
			{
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

			string message = "";
			string timeStart = "";
            string timeEnd = "";
			string state = "";
			string timeStateIndex = "";
		    string completed = "";

			string statusNameLog = "";
			string taskName = "";
		    string newTask = "";

		    string currentTypeCell = "";
			string id = "";
            string userName = "";

            timeStart = AppData.Tasks[taskId].TimeStart;
            timeEnd = AppData.Tasks[taskId].TimeEnd;
            message = AppData.Tasks[taskId].Message;
			// Enums and the state index are stored as integer text and booleans as 1 or 0,
			// matching what ParseJsonTask parses.
			state = ((int)AppData.Tasks[taskId].State.CurrentState).ToString();
			timeStateIndex = AppData.Tasks[taskId].State.Index.ToString();
			completed = AppData.Tasks[taskId].Completed ? "1" : "0";
		    newTask = AppData.Tasks[taskId].State.New ? "1" : "0";
            statusNameLog = AppData.Tasks[taskId].StatusNameLog;
            taskName = AppData.Tasks[taskId].TaskName;
			
			userName = AppData.Tasks[taskId].UserName;
			id = AppData.Tasks[taskId].UserId;
			currentTypeCell = ((int)AppData.Tasks[taskId].UserType).ToString();

			var _resultDictionary = new Dictionary<string, List<string>>();

			_resultDictionary.Add("timeStart", new List<string> { timeStart });
            _resultDictionary.Add("timeEnd", new List<string> { timeEnd });
            _resultDictionary.Add("taskName", new List<string> { taskName });
			_resultDictionary.Add("text", new List<string> { message });
			_resultDictionary.Add("state", new List<string> { state });
			_resultDictionary.Add("stateIndex", new List<string> {timeStateIndex });
			_resultDictionary.Add("completed", new List<string> { completed });
			_resultDictionary.Add("userName", new List<string> { userName });
			_resultDictionary.Add("statusNameLog", new List<string> { statusNameLog });

			_resultDictionary.Add("id", new List<string> { id });
			_resultDictionary.Add("currentTypeCell", new List<string> { currentTypeCell });
		    _resultDictionary.Add("newTask", new List<string> { newTask });

            string jsonTask = CreateJSONString(_resultDictionary);

			SetString(jsonTask, valueKey, "SaveDataTask");
			SynchronizeDataValues();
		}
		catch
		{
		}
	}

	/// <summary>
	/// Storage primitives: the base versions do nothing or return empty values, so a subclass has
	/// to override them for any data to persist.
	/// </summary>
	protected virtual void SynchronizeDataValues()
	{

	}

	protected virtual void RemoveKey(string key, string debugInfoMethod)
	{

	}

	protected virtual void SetInt(int values, string key, string debugInfoMethod)
	{

	}

	protected virtual void SetString(string values, string key, string debugInfoMethod)
	{

	}

	/// <summary>
	/// Readers test IsNullOrEmpty on this result, so the empty string counts as absent.
	/// </summary>
	protected virtual string StringForKey(string key)
	{
		return "";
	}

	protected virtual int IntForKey(string key)
	{
		return 0;
	}

	/// <summary>
	/// Maps a conversation id to its storage key SipValue+"MessageUserId="+id; its keys form the
	/// stored conversation index.
	/// </summary>
	protected Dictionary<string, string> _messageKeys = new Dictionary<string, string>();

	/// <summary>
	/// Maps a task id to its storage key SipValue+"TaskId="+id; its keys form the stored task
	/// index.
	/// </summary>
	protected Dictionary<string, string> _taskKeys = new Dictionary<string, string>();

	/// <summary>
	/// Prefix put in front of most storage keys, so data written under one prefix is kept apart
	/// from data under another; the base uses none.
	/// </summary>
	protected virtual string SipValue
	{
		get
		{
			return "";
		}
	}

	protected virtual int CountNewTask
	{
		set
		{
		}
	}

	protected virtual int CountNewMessage
	{
		get
		{
			return 0;
		}
        set
		{
		}
	}

	/// <summary>
	/// Per-conversation cap used when parsing and when trimming in SaveByAmount.
	/// </summary>
	protected virtual int MaxAmountMessages
	{
		get
		{
			return 1000;
		}
	}

	/// <summary>
	/// The counter properties are hooks: the base getters return 0 and the setters discard, so
	/// increments take effect only in a subclass.
	/// </summary>
	protected virtual int NewMessageCount
	{
		get
		{
			return 0;
		}
		set
		{
		}
	}

	protected virtual int NewTaskCount
	{
		get
		{
			return 0;
		}
		set
		{
		}
	}

	/// <summary>
	/// Pending id-list writes keyed by storage key, filled by SaveDataMessage and drained by
	/// StopSaveMessageKeys.
	/// </summary>
	private Dictionary<string, string> SaveUserMessageValues = new Dictionary<string, string>();
}
