/*
 * Builds and parses the composite string keys used for groups and messages. CreateGroupKey joins
 * an id and a target system with a 16-character separator, and GetIDServerName splits such a key
 * when the group is not cached in AppData.GroupList. GetMessageId joins a key, an empty name slot
 * and a type name with two markers, and GetMessageKeyByMessageId reverses that.
 */
using System;

public static class CustomizeData
{
	public static string CreateGroupKey (string id, string targetSystem)
	{
		try {
			// With no target system the key is just the trimmed id.
			if (string.IsNullOrEmpty (targetSystem)) {
				return id.Trim ();
			} else {
				return (id + ">>>identifity>>>" + targetSystem).Trim ();
			}
		} catch {
			// Only reached when id is null and targetSystem is empty, giving the bare separator.
			return id + ">>>identifity>>>" + targetSystem;
		}
	}

	public static void GetIDServerName (out string id, out string targetSystem, string uniqueKey,  TypeSwich typeUser)
	{
		id = "";
		targetSystem = "";
		try
		{
			if(typeUser == TypeSwich.Group)
			{
				// A cached group supplies both parts directly; otherwise the key is split, and a
				// key without the separator leaves both outputs empty.
				if(AppData.GroupList.ContainsKey(uniqueKey))
				{
					id = AppData.GroupList [uniqueKey].SipId.ToString ();
					targetSystem = AppData.GroupList [uniqueKey].TargetSystem;
				}
				else
				{
					int indexFind = uniqueKey.IndexOf(">>>identifity>>>");
					if(indexFind != -1)
					{
						try
						{
							id = uniqueKey.Substring(0, indexFind);
							// 16 is the separator length, so "7>>>identifity>>>north" gives id "7"
							// and target "north", untrimmed.
							targetSystem = uniqueKey.Substring(indexFind + 16, uniqueKey.Length - (indexFind + 16));
						}
						catch
						{
							targetSystem = "";
						}
					}
				}
			}
			else
			{
				id = uniqueKey;
				targetSystem = "";
			}
		}
		catch
		{
		}
	}

	public static MessageKeyType GetMessageKeyByMessageId (string messageId)
	{
		try
		{
			string id = "";
			TypeSwich typeUser = TypeSwich.None;
			string userName = "";
			string currMeassageIdCash = messageId;        
			// 9 and 10 below are the lengths of the key and name markers.
			int indexFind = currMeassageIdCash.IndexOf("<<<KEY<<<");
			if(indexFind != -1)
			{
				id = currMeassageIdCash.Substring(0, indexFind);
				currMeassageIdCash = currMeassageIdCash.Substring(indexFind + 9, currMeassageIdCash.Length - (indexFind + 9));
			}

			indexFind = currMeassageIdCash.IndexOf("<<<NAME<<<");
			if(indexFind != -1)
			{
				userName = currMeassageIdCash.Substring(0, indexFind);
				currMeassageIdCash = currMeassageIdCash.Substring(indexFind + 10, currMeassageIdCash.Length - (indexFind + 10));
			}

			// The type is found by substring search in this order, and Beacon is never detected,
			// so it comes back as None. For example, "12<<<KEY<<<<<<NAME<<<Radio" gives key "12",
			// name "" and type Radio.
			if(currMeassageIdCash.IndexOf(TypeSwich.Radio.ToString()) != -1)
			{
				typeUser = TypeSwich.Radio;
			}
			else if(currMeassageIdCash.IndexOf(TypeSwich.Group.ToString()) != -1)
			{
				typeUser = TypeSwich.Group;
			}
			else if(currMeassageIdCash.IndexOf(TypeSwich.Dispatcher.ToString()) != -1)
			{
				typeUser = TypeSwich.Dispatcher;
			}
			else if(currMeassageIdCash.IndexOf(TypeSwich.unknown.ToString()) != -1)
			{
				typeUser = TypeSwich.unknown;
			}  

			return new MessageKeyType()
			{
				UniqueKey  = id.Trim(),
				TypeUser = typeUser,
				UserName = userName.Trim()
			};
		}
		catch
		{
			// Any exception, such as one from a null messageId, yields an empty key with type
			// None.
			return new MessageKeyType()
			{
				UniqueKey  = "",
				TypeUser = TypeSwich.None,
				UserName = ""
			};
		}
	}

	public static string GetMessageId(MessageKeyType userMessage)
	{
		// The name slot is left empty, so parsing the result gives an empty UserName.
		return userMessage.UniqueKey + "<<<KEY<<<<<<NAME<<<" + userMessage.TypeUser.ToString();
	}

	public static string GetMessageId(MessageUniqueType uniqueType)
	{
		return uniqueType.UniqueKey + "<<<KEY<<<<<<NAME<<<" + uniqueType.TypeUser.ToString();
	}

	public static string GetMessageItemId(string messageID)
	{
		return "#Message#" + messageID;
	}
}
