// Stand-in for the dispatch server: the console program. Listens on 127.0.0.1 (UDP port as the
// first argument, 5060 by default; the data file as the optional second argument, data.txt beside
// the program by default), prints one line for each request it receives, and reads typed
// commands from stdin that send the client an event (type "help"). When stdin closes it keeps
// running until it is killed.
using System;
using System.IO;
using System.Threading;

namespace DispatchServer
{
    public static class Program
    {
        const string Help =
            "commands:\n" +
            "  msg <user> <text>          text message to a registered user (from the first dispatcher)\n" +
            "  callalert <user>           call alert to a user (from the first dispatcher)\n" +
            "  alarm <user> [radioId]     alarm of a radio (the first other radio by default) to a user\n" +
            "  locreq <user>              location request to a user\n" +
            "  bye [callNumber]           end one call, or all calls\n" +
            "  list                       registered users and calls\n" +
            "  help                       this list";

        public static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 5060;
            string path = args.Length > 1 ? args[1] : Path.Combine(AppContext.BaseDirectory, "data.txt");
            var data = Data.Load(path);
            var server = new Server(port, data);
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
            }
            if (user == "")
            {
                Console.WriteLine("missing user; type help");
                return;
            }
            if (!server.IsRegistered(user))
            {
                Console.WriteLine(user + " is not registered");
                return;
            }
            switch (command)
            {
                case "msg":
                    server.SendText(user, fromDispatcher, parts.Length > 2 ? parts[2] : "");
                    Console.WriteLine("TEXT sent to " + user);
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
                    server.SendBody(user, "extention=locationRequest\r\n\r\n");
                    Console.WriteLine("LOCATIONREQUEST sent to " + user);
                    break;
                default:
                    Console.WriteLine("unknown command; type help");
                    break;
            }
        }
    }
}
