// Stand-in for the dispatch server: the console program. Listens on 127.0.0.1 (UDP port as the
// first argument, 5060 by default; the data file as the optional second argument, data.txt beside
// the program by default; the last message id is kept beside it, in data.ids), prints one line
// for each request it receives, and reads typed commands from stdin that send the client an
// event (type "help"). When stdin closes it keeps running until it is killed.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;

namespace DispatchServer
{
    public static class Program
    {
        const string Help =
            "commands:\n" +
            "  msg [from] <user> [subject=S] <text>  text message to a registered user, from any id of the data\n" +
            "                             file (the first dispatcher by default), with an optional subject\n" +
            "  task <user> <id> <text> [yyMMddHHmm]  a task (a text with subject <JTS>id), with a deadline\n" +
            "  lw <user> start|stop|reset <n>  lone worker event with its interval\n" +
            "  loc <radioId> <lat> <lon>  a radio's position to every other registered user\n" +
            "  call <user> [duplex]       incoming private call (PTT, or full duplex) from the first dispatcher\n" +
            "  groupcall <group> [user]   incoming group call to the group's registered members (or one), the dispatcher talking\n" +
            "  callalert <user>           call alert to a user (from the first dispatcher)\n" +
            "  alarm <user> [radioId]     alarm of a radio (the first other radio by default) to a user\n" +
            "  locreq <user>              location request to a user\n" +
            "  bye [callNumber]           end one call, or all calls (a group call: its talker's talk ends)\n" +
            "  list                       registered users and calls\n" +
            "  help                       this list";

        public static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 5060;
            string path = args.Length > 1 ? args[1] : Path.Combine(AppContext.BaseDirectory, "data.txt");
            var data = Data.Load(path);
            var server = new Server(port, data, Path.ChangeExtension(path, ".ids"));
            new Thread(server.ReceiveLoop) { IsBackground = true }.Start();
            Console.WriteLine("DispatchServer listening on 127.0.0.1:" + port + " (UDP), " + data.Entries.Count + " entries from " + path);

            string line;
            while ((line = Console.ReadLine()) != null)
            {
                try
                {
                    Command(server, data, line.Trim());
                }
                catch (Exception e)
                {
                    Console.WriteLine("ERROR " + e.Message);
                }
            }
            // stdin closed (run in the background): keep serving until killed.
            Thread.Sleep(Timeout.Infinite);
        }

        static void Command(Server server, Data data, string line)
        {
            if (line.Length == 0)
                return;
            var parts = line.Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
            string command = parts[0].ToLowerInvariant();
            string user = parts.Length > 1 ? parts[1] : "";
            var dispatcher = data.First("dispatcher");
            string fromDispatcher = dispatcher != null ? data.Source(dispatcher.Id) : "user:0@Dispatcher";
            switch (command)
            {
                case "help":
                    Console.WriteLine(Help);
                    return;
                case "list":
                    server.List();
                    return;
                case "bye":
                    int n = server.Bye(user != "" ? int.Parse(user) : 0);
                    if (n == 0)
                        Console.WriteLine("no call to end");
                    return;
                case "loc":
                    var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                    string nmea = Server.Nmea(double.Parse(words[2], CultureInfo.InvariantCulture), double.Parse(words[3], CultureInfo.InvariantCulture));
                    Console.WriteLine("LOCATION of " + user + " sent to " + server.Broadcast(user, "extention=locationChanged\r\nnmea=" + user + " \"" + nmea + "\"\r\n\r\n") + " users");
                    return;
                case "groupcall":
                    var group = data.Find(user, "group");
                    if (group == null)
                    {
                        Console.WriteLine(user + " is no group");
                        return;
                    }
                    string only = parts.Length > 2 ? parts[2].Trim() : "";
                    foreach (var member in server.Registered().Where(m => (only == "" || m == only) && data.IsMember(group, m)))
                        Console.WriteLine("GROUPCALL to " + member + " call " + server.Invite(member, fromDispatcher, "group:" + group.Id + "@" + group.Name));
                    return;
            }
            if (user == "")
            {
                Console.WriteLine("missing user; type help");
                return;
            }
            string text = parts.Length > 2 ? parts[2] : "", from = fromDispatcher, subject = "";
            if (command == "msg")
            {
                // "msg FROM TO TEXT" when the first two words are both ids of the data file or users.
                var next = text.Split(' ', 2);
                if ((data.Find(next[0]) != null || server.IsRegistered(next[0])) && data.Find(user) != null)
                {
                    from = data.Source(user);
                    user = next[0];
                    text = next.Length > 1 ? next[1] : "";
                }
                if (text.StartsWith("subject="))
                {
                    next = text.Split(' ', 2);
                    subject = next[0].Substring(8);
                    text = next.Length > 1 ? next[1] : "";
                }
            }
            if (!server.IsRegistered(user))
            {
                Console.WriteLine(user + " is not registered");
                return;
            }
            switch (command)
            {
                case "msg":
                    server.SendText(user, from, text, subject);
                    Console.WriteLine("TEXT sent to " + user + " from " + from);
                    break;
                case "task":
                    var task = text.Split(' ', 2);
                    string taskText = task.Length > 1 ? task[1] : "";
                    // A last word of 10 digits is the deadline, written as the client reads it: "[yyMMddHHmm]".
                    var last = taskText.Split(' ');
                    if (last.Length > 1 && last[^1].Length == 10 && last[^1].All(char.IsDigit))
                        taskText = string.Join(" ", last[..^1]) + " [" + last[^1] + "]";
                    server.SendText(user, fromDispatcher, taskText, "<JTS>" + task[0]);
                    Console.WriteLine("TASK " + task[0] + " sent to " + user);
                    break;
                case "lw":
                    var lw = text.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                    server.SendBody(user, "extention=event\r\neventType=loneworker\r\nsource=" + fromDispatcher + "\r\naction=" + lw[0] +
                        "\r\ninterval=" + (lw.Length > 1 ? lw[1] : "0") + "\r\n\r\n");
                    Console.WriteLine("LONEWORKER " + lw[0] + " sent to " + user);
                    break;
                case "call":
                    Console.WriteLine("CALL to " + user + " call " + server.Invite(user, fromDispatcher, "", text.Trim()));
                    break;
                case "callalert":
                    server.SendBody(user, "extention=callAlert\r\nsource=" + fromDispatcher + "\r\n\r\n");
                    Console.WriteLine("CALLALERT sent to " + user);
                    break;
                case "alarm":
                    var radio = parts.Length > 2 ? data.Find(parts[2].Trim()) : data.First("radio", user);
                    string source = radio != null ? data.Source(radio.Id) : data.Source(parts.Length > 2 ? parts[2].Trim() : "0");
                    server.SendBody(user, "extention=alarm\r\nsource=" + source + "\r\n\r\n");
                    Console.WriteLine("ALARM sent to " + user + " from " + source);
                    break;
                case "locreq":
                    // Printed before the request goes out, so the answer (printed by the receiving thread) comes after it.
                    Console.WriteLine("LOCATIONREQUEST sent to " + user);
                    server.SendBody(user, "extention=locationRequest\r\n\r\n");
                    break;
                default:
                    Console.WriteLine("unknown command; type help");
                    break;
            }
        }
    }
}
