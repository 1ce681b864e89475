// Stand-in for the dispatch server: the radios, groups and dispatchers it knows, read from a
// plain text file with one "<kind> <id> <name>" entry a line, and the registration lines that
// tell the client about them (ParseInfo.RegisterListParse / ParseUserInfo forms). The file also
// holds the accounts ("account <id> <password|*> [disabled]"), the register reply lines a user is
// granted ("reply <id|*> <name>=<value>") and further register list lines ("list <name>=<value>").
using System;
using System.Collections.Generic;
using System.IO;

namespace DispatchServer
{
    public class Entry
    {
        public string Kind; // radio, group or dispatcher
        public string Id;
        public string Name;
        public string Fields = ""; // ";k:v" fields after the name, added to its register line
        public string Members = ""; // a group's members, "members:1001,1002"
    }

    public class Account
    {
        public string Id;
        public string Password; // "*": any password
        public bool Disabled;
    }

    public class Data
    {
        public List<Entry> Entries = new List<Entry>();
        public Dictionary<string, Account> Accounts = new Dictionary<string, Account>();
        public List<KeyValuePair<string, string>> Replies = new List<KeyValuePair<string, string>>();
        public List<string> ListLines = new List<string>();

        public static Data Load(string path)
        {
            var data = new Data();
            foreach (var raw in File.ReadAllLines(path))
            {
                string line = raw.Trim();
                if (line.Length == 0 || line.StartsWith("#"))
                    continue;
                var parts = line.Split(new[] { ' ', '\t' }, 3, StringSplitOptions.RemoveEmptyEntries);
                if (parts.Length < 2)
                    continue;
                string kind = parts[0].ToLowerInvariant(), rest = parts.Length > 2 ? parts[2] : "";
                switch (kind)
                {
                    case "account":
                        var words = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                        data.Accounts[parts[1]] = new Account { Id = parts[1], Password = words.Length > 0 ? words[0] : "", Disabled = Array.IndexOf(words, "disabled") > 0 };
                        continue;
                    case "reply":
                        data.Replies.Add(new KeyValuePair<string, string>(parts[1], rest));
                        continue;
                    case "list":
                        data.ListLines.Add(line.Substring(4).Trim());
                        continue;
                }
                var entry = new Entry { Kind = kind, Id = parts[1], Name = parts.Length > 2 ? parts[2] : parts[1] };
                int semi = entry.Name.IndexOf(';');
                if (semi >= 0)
                {
                    entry.Fields = entry.Name.Substring(semi);
                    entry.Name = entry.Name.Substring(0, semi).Trim();
                }
                foreach (var field in entry.Fields.Split(';'))
                    if (field.StartsWith("members:"))
                        entry.Members = field;
                if (entry.Members != "")
                    entry.Fields = entry.Fields.Replace(";" + entry.Members, "");
                data.Entries.Add(entry);
            }
            return data;
        }

        public Entry Find(string id, string kind = null)
        {
            foreach (var e in Entries)
                if (e.Id == id && (kind == null || e.Kind == kind))
                    return e;
            return null;
        }

        public Entry First(string kind, string notId = null)
        {
            foreach (var e in Entries)
                if (e.Kind == kind && e.Id != notId)
                    return e;
            return null;
        }

        /// <summary>
        /// The address of an entry as a message source, "type:id@name": radios are "radio:",
        /// dispatchers "user:" (kept as the dispatcher's own id by ParseSourse), groups "group:".
        /// An id not in the file is taken as a radio named by its id.
        /// </summary>
        public string Source(string id)
        {
            var e = Find(id);
            if (e == null)
                return "radio:" + id + "@" + id;
            string type = e.Kind == "dispatcher" ? "user" : e.Kind;
            return type + ":" + e.Id + "@" + e.Name;
        }

        /// <summary>The register reply lines granted to a user: the "*" lines, then the user's own.</summary>
        public List<string> RepliesFor(string id)
        {
            var lines = new List<string>();
            foreach (var r in Replies)
                if (r.Key == "*" || r.Key == id)
                    lines.Add(r.Value);
            return lines;
        }

        /// <summary>The group's members; a group with no members line has every radio.</summary>
        public bool IsMember(Entry group, string id)
        {
            return group.Members == "" || Array.IndexOf(group.Members.Substring(8).Split(','), id) >= 0;
        }

        /// <summary>
        /// One registration line per entry. From protocol 30 the client reads "k:v;k:v" fields
        /// (i id, n name, s status, ui SIP id); older protocols read space-separated positional
        /// fields with quoted names.
        /// </summary>
        public List<string> RegisterLines(long protocolVersion, Func<string, string> status)
        {
            var lines = new List<string>();
            foreach (var e in Entries)
                lines.Add(RegisterLine(e, protocolVersion, status(e.Id)));
            if (protocolVersion >= 30)
                lines.AddRange(ListLines);
            lines.RemoveAll(l => l == null);
            return lines;
        }

        /// <summary>
        /// The registration line of one entry; a radio's status is online, offline or
        /// "online,alarm" as the server has it.
        /// </summary>
        public string RegisterLine(Entry e, long protocolVersion, string status)
        {
            bool keyed = protocolVersion >= 30;
            switch (e.Kind)
            {
                case "radio":
                    return keyed ? "registerRadio=i:" + e.Id + ";n:" + e.Name + ";s:" + status + e.Fields
                                 : "registerRadio=" + e.Id + " \"" + e.Name + "\" " + status;
                case "group":
                    return keyed ? "registerGroup=i:" + e.Id + ";n:" + e.Name + e.Fields
                                 : "registerGroup=" + e.Id + " \"" + e.Name + "\"";
                case "dispatcher":
                    // One console session (i) of the dispatcher user (ui), both with the same id.
                    return keyed ? "registerDispatcher=i:" + e.Id + ";ui:" + e.Id + ";n:" + e.Name + e.Fields
                                 : "registerDispatcher=" + e.Id + " \"" + e.Name + "\" " + e.Id;
            }
            return null;
        }
    }
}
