/*
 * Converts message text to and from its wire form. It also builds and parses the string keys that
 * identify chats, groups, history entries and sort order. CustomizeMessage escapes or flattens
 * outgoing text depending on AppData.CurrentProtocolVersion, and GetOriginalMessage reverses the
 * escaping. Chat keys are joined with '^': GetRecentId writes key^name^typeNumber, GetMessageId
 * writes key^^TypeName, and GetMessageKeyByMessageId splits either form back, using ReplaseOld and
 * ReplaseTypeOld for older separators and type names. Group keys join id and target system with
 * ">>>identifity>>>", and GetIDServerName splits them again when the group is not in
 * AppData.GroupList.
 */
using System;
using System.Linq;

public static class CustomizeData
{
    public static string CustomizeMessage(string text)
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            // For protocol versions below 28, line breaks are turned into spaces instead of being
            // escaped, so GetOriginalMessage has nothing to restore them from.
            if (AppData.CurrentProtocolVersion < 28)
            {
                text = ClearTabs(text);
            }
            else
            {
                // Backslashes are doubled first. If this ran later, it would also double the
                // backslashes that the next three replacements insert. Example: a, newline, b
                // becomes a, backslash, n, b.
                text = text.Replace("\\", "\\\\");
                text = text.Replace("\n", "\\n");
                text = text.Replace("\r", "\\r");
                text = text.Replace("\t", "\\t");
            }
        });
        return text;
    }

    /// <summary>
    /// Replaces each line feed and carriage return with a space, so the length is kept; tab
    /// characters pass through unchanged. Null or empty text is returned as given.
    /// </summary>
    public static string ClearTabs(string text)
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            if (!string.IsNullOrEmpty(text))
            {
                text = text.Replace('\n', ' ');
                text = text.Replace('\r', ' ');
            }
        });
        return text;
    }

    /// <summary>
    /// Undoes the escaping in CustomizeMessage, reading each escape in a single pass.
    /// </summary>
    public static string GetOriginalMessage(string text)
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            if (!string.IsNullOrEmpty(text))
            {
                // Escapes are read left to right in one pass, so text sent as \\n (a literal
                // backslash then n) comes back as a backslash followed by n, not a line break.
                var sb = new System.Text.StringBuilder(text.Length);
                for (int i = 0; i < text.Length; i++)
                {
                    char c = text[i];
                    // A backslash that is the last character, or that is followed by any other
                    // character, falls through and is copied unchanged.
                    if (c == '\\' && i + 1 < text.Length)
                    {
                        char next = text[i + 1];
                        // Each recognised pair consumes two characters: the i++ here plus the
                        // loop's own increment.
                        if (next == '\\') { sb.Append('\\'); i++; continue; }
                        if (next == 'n') { sb.Append('\n'); i++; continue; }
                        if (next == 'r') { sb.Append('\r'); i++; continue; }
                        if (next == 't') { sb.Append('\t'); i++; continue; }
                    }
                    sb.Append(c);
                }
                text = sb.ToString();
            }
        });
        return text;
    }


    /// <summary>
    /// Создает ключ для группы - для более правильной сортировки
    /// </summary>
    /// <param name="id">Номер</param>
    /// <param name="targetSystem">Номер системы</param>
    /// <returns>Ключ для группы</returns>
    public static string CreateGroupKey(string id, string targetSystem)
    {
        // An empty or null targetSystem yields only the trimmed id. Otherwise id, separator and
        // system are joined and trimmed as a whole; for example "12" and "SysA" give
        // "12>>>identifity>>>SysA".
        try
        {
            if (string.IsNullOrEmpty(targetSystem))
                return id.Trim();

            return (id + ">>>identifity>>>" + targetSystem).Trim();
        }
        catch (Exception)
        {
            // Reached when id is null and targetSystem is empty, because Trim is then called on
            // null. Concatenation reads null parts as empty, so this returns the separator plus
            // targetSystem.
            return id + ">>>identifity>>>" + targetSystem;
        }
    }

    /// <summary>
    /// Создает ключ для сортировки для задачи
    /// </summary>
    /// <param name="date">сообщения либо созданная задача</param>
    /// <returns>Создает ключ</returns>
    public static long GetKeySortedItem(string date)
    {
        // DateTime.Parse with AppData.Culture throws FormatException for text it cannot read, and
        // this method does not catch it.
        if (string.IsNullOrEmpty(date))
            date = AppData.DataTimeNow.ToString();
        return GetKeySortedItem((DateTime.Parse(date, AppData.Culture)));
    }

    /// <summary>
    /// Создает ключ для сортировки 
    /// </summary>
    /// <param name="date">сообщения либо созданная задача</param>
    /// <returns>Создает ключ</returns>
    public static long GetKeySortedItem(DateTime date)
    {
        // Milliseconds since AppData.Jan1st1970, truncated toward zero by the cast. For example,
        // 1.5 seconds after it gives 1500, and earlier dates give negative keys.
        return (long)(date - AppData.Jan1st1970).TotalMilliseconds;
    }

    /// <summary>
    /// Получает Сип Номер и имя системы из ключа группы
    /// </summary>
    /// <param name="id"></param>
    /// <param name="targetSystem"></param>
    /// <param name="uniqueKey"></param>
    public static void GetIDServerName(out string id, out string targetSystem, string uniqueKey, TypeSwich typeUser)
    {
        // Both outputs start empty, so a failure below leaves them empty or leaves only id set.
        id = "";
        targetSystem = "";
        try
        {
            if (typeUser == TypeSwich.Group)
            {
                if (AppData.GroupList.ContainsKey(uniqueKey))
                {
                    id = AppData.GroupList[uniqueKey].SipId.ToString();
                    targetSystem = AppData.GroupList[uniqueKey].TargetSystem;
                }
                else
                {
                    // 16 is the length of ">>>identifity>>>" (3 + 10 + 3). For
                    // "12>>>identifity>>>SysA" the index is 2, id is "12" and targetSystem is
                    // "SysA".
                    int index = uniqueKey.IndexOf(">>>identifity>>>");
                    if (index != -1)
                    {
                        try
                        {
                            id = uniqueKey.Substring(0, index);
                            targetSystem = uniqueKey.Substring(index + 16,
                                uniqueKey.Length - (index + 16));
                        }
                        catch (Exception )
                        {
                            targetSystem = "";
                        }
                    }

                }
            }
            else
            {
                // For every non-group type the whole key is the id, with no target system.
                id = uniqueKey;
                targetSystem = "";
            }
        }
        catch (Exception)
        {
        }
    }

    /// <summary>
    /// Rewrites the older "&lt;&lt;&lt;KEY&lt;&lt;&lt;" and "&lt;&lt;&lt;NAME&lt;&lt;&lt;"
    /// separators to '^', so old ids split the same way as current ones.
    /// </summary>
    public static void ReplaseOld(ref string messageId)
    {
        if (String.IsNullOrEmpty(messageId))
        {
            return;
        }

        try
        {
            messageId = messageId.Replace("<<<KEY<<<","^");
        }
        catch (Exception)
        {
        }

        try
        {
            messageId = messageId.Replace("<<<NAME<<<", "^");
        }
        catch (Exception)
        {
        }
    }


    /// <summary>
    /// Matches by substring in a fixed order, so the first of the five enum names found in the text
    /// wins. Null, empty, or text containing none of them gives TypeSwich.None.
    /// </summary>
    public static TypeSwich ReplaseTypeOld(string type)
    {
        if (!string.IsNullOrEmpty(type))
        {
            if (type.Contains(TypeSwich.Radio.ToString()))
            {
                return TypeSwich.Radio;
            }
            if (type.Contains(TypeSwich.Group.ToString()))
            {
                return TypeSwich.Group;
            }
            if (type.Contains(TypeSwich.Dispatcher.ToString()))
            {
                return TypeSwich.Dispatcher;
            }
            if (type.Contains(TypeSwich.unknown.ToString()))
            {
                return TypeSwich.unknown;
            }
            if (type.Contains(TypeSwich.Sip.ToString()))
            {
                return TypeSwich.Sip;
            }
        }
        return TypeSwich.None;
    }

    /// <summary>
    /// Produces the text of callsEnum, then '%', then the GetMessageId key, for example
    /// "&lt;callsEnum&gt;%7^^Radio".
    /// </summary>
    public static string GetKeyHistory(MessageKeyType item, RecentCallsEnum callsEnum)
    {
        string keyHistory = string.Empty;
        TryCatchMethod.ActionTryCatch(() =>
        {
            var messageid = GetMessageId(item);
            keyHistory = callsEnum + "%" + messageid;
        });
        return keyHistory;
    }



    public static MessageKeyType GetMessageKeyByMessageId(string chatID)
    {
        MessageKeyType mk = new MessageKeyType
        {
            UniqueKey = "",
            TypeUser = TypeSwich.None,
            UserName = ""
        };

        // A numeric chatID is treated as a stored chat number, and that chat's Mkt is returned
        // from AppData.GetChat. Any exception, including the one Convert.ToInt32 throws for
        // non-numeric text, falls through to parsing.
        try {
            Convert.ToInt32(chatID);
            var mes = AppData.GetChat(chatID);
            chatID = mes.MktID;
            return mes.Mkt;
        }
        catch(Exception ){

        }

        TryCatchMethod.ActionTryCatch(() =>
        {
            // Fewer than two parts means the older format, so the legacy separators are converted
            // and the text is split again.
            var arr = chatID.Split('^');
            if (arr.Length < 2)
            {
                ReplaseOld(ref chatID);
                arr = chatID.Split('^');
            }

            mk.UniqueKey = arr[0];
            mk.UserName = arr[1];

            TypeSwich typeUser = TypeSwich.None;
            try
            {
                // GetRecentId stores the type as a number, which this cast reads. GetMessageId
                // stores the enum name, so Convert.ToInt32 throws and arr[2] goes to
                // ReplaseTypeOld. Example: "7^^Radio" gives key 7, an empty name and Radio.
                typeUser = (TypeSwich)(Convert.ToInt32(arr[2]));
            }
            catch(Exception )
            {
                typeUser = ReplaseTypeOld(arr[2]);
            }
            mk.TypeUser = typeUser; 
        });

        return mk;
    }


    /// <summary>
    /// Both key builders write TrbonetSystem as Dispatcher, so the two types produce the same key.
    /// </summary>
    public static string GetRecentId(MessageKeyType uniqueType)
    {
        var typeUser = uniqueType.TypeUser;
        if (typeUser == TypeSwich.TrbonetSystem)
        {
            typeUser = TypeSwich.Dispatcher;
        }
        return uniqueType.UniqueKey + "^" + uniqueType.UserName + "^" + (int)typeUser;
    }

    public static string GetMessageId(MessageKeyType uniqueType)
    {
        try
        {
           var typeUser = uniqueType.TypeUser;
            if (typeUser == TypeSwich.TrbonetSystem)
            {
                typeUser = TypeSwich.Dispatcher;
            }
            return uniqueType.UniqueKey + "^^" + typeUser; 
        }
        catch (Exception ) {

        }
        return string.Empty;
    }
}
