// Stand-in for the dispatch server: the radios, groups and dispatchers it knows, read from a
// plain text file with one "<kind> <id> <name>" entry a line, and the registration lines that
// tell the client about them (ParseInfo.RegisterListParse / ParseUserInfo forms).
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
    }

    public class Data
    {
        public List<Entry> Entries = new List<Entry>();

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
                data.Entries.Add(new Entry { Kind = parts[0].ToLowerInvariant(), Id = parts[1], Name = parts.Length > 2 ? parts[2] : parts[1] });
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

        /// <summary>
        /// One registration line per entry. From protocol 30 the client reads "k:v;k:v" fields
        /// (i id, n name, s status, ui SIP id); older protocols read space-separated positional
        /// fields with quoted names.
        /// </summary>
        public List<string> RegisterLines(long protocolVersion)
        {
            var lines = new List<string>();
            foreach (var e in Entries)
            {
                bool keyed = protocolVersion >= 30;
                switch (e.Kind)
                {
                    case "radio":
                        lines.Add(keyed ? "registerRadio=i:" + e.Id + ";n:" + e.Name + ";s:online"
                                        : "registerRadio=" + e.Id + " \"" + e.Name + "\" online");
                        break;
                    case "group":
                        lines.Add(keyed ? "registerGroup=i:" + e.Id + ";n:" + e.Name
                                        : "registerGroup=" + e.Id + " \"" + e.Name + "\"");
                        break;
                    case "dispatcher":
                        // One console session (i) of the dispatcher user (ui), both with the same id.
                        lines.Add(keyed ? "registerDispatcher=i:" + e.Id + ";ui:" + e.Id + ";n:" + e.Name
                                        : "registerDispatcher=" + e.Id + " \"" + e.Name + "\" " + e.Id);
                        break;
                }
            }
            return lines;
        }
    }
}
