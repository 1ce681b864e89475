using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace AppTests
{
    /// <summary>
    /// One run as a person does it: the dispatch server stand-in on 127.0.0.1 and an app on the device
    /// stand-in, fed the typed commands; what both printed comes back. A command "server X" is typed on the
    /// server's console once the device has done every command before it.
    /// </summary>
    public sealed class AppRun
    {
        public string Screens = "", Screens2 = "", Server = "";

        /// <summary>The mobile app's login the README's way: a server profile for the stand-in, connect (the login's wait), and "tap OK" on the licence warning unless closeWarning is false.</summary>
        public static string[] MobileLogin(string user = "1001", string password = "1001", int wait = 8000, bool closeWarning = true) =>
        [
            "wait 2000", "tap ServerName_", "tap lblServerHeaderName[0]", "type input_profile_name Local", "type server_name Local",
            "type server_ip 127.0.0.1", "type server_port PORT", "type userInput " + user, "type passwordInput " + password, "tap OK",
            "tap lblServerName", "tap ConnectButButton", "wait " + wait, .. closeWarning ? new[] { "tap OK" } : [],
        ];

        /// <summary>The SOS app's login the README's way: sign up as a registered user, a server profile for the stand-in, connect.</summary>
        public static readonly string[] SosLogin =
        [
            "wait 2000", "tap ManualButton", "tap registerManualRegisteredButton", "tap ServerName", "tap text_connectionMngTitle",
            "type nameProfile Local", "type name Local", "type server 127.0.0.1", "type port PORT", "type user 1001",
            "tap OK", "tap text_connectionMngName", "tap ConnectButButton", "wait 8000",
        ];

        public static AppRun Start(string appDll, params string[] commands) => StartIn(null, appDll, commands);

        /// <summary>
        /// As <see cref="Start(string, string[])"/> with the device's storage in root (a second start on the same root is a restart).
        /// A command "2 X" goes to a second device with the same app (started at its first command, with its own storage),
        /// once the other device has done every command before it; its screens are in Screens2. "server restart" ends the
        /// server and starts it again on its port.
        /// </summary>
        public static AppRun StartIn(string root, string appDll, params string[] commands) => Run(root, null, appDll, commands);

        /// <summary>As <see cref="Start(string, string[])"/> on a device of that model (Build.Model: e120 a small display, TELO_TE300K a Telo).</summary>
        public static AppRun StartOn(string model, string appDll, params string[] commands) => Run(null, model, appDll, commands);

        static AppRun Run(string root, string model, string appDll, string[] commands)
        {
            // A few runs at a time on the machine: many apps started side by side take the same UDP ports.
            using var turn = Turn();
            var dir = AppContext.BaseDirectory;
            var port = FreePort();
            var serverOut = new StringBuilder();
            Process StartServer()
            {
                var started = Process.Start(Info(Path.Combine(dir, "DispatchServer.dll"), port.ToString()));
                started.OutputDataReceived += (s, e) => { lock (serverOut) serverOut.AppendLine(e.Data); };
                started.BeginOutputReadLine();
                return started;
            }
            var server = StartServer();
            Device first = null, second = null;
            try
            {
                first = new Device(Path.Combine(dir, "Device.dll"), Path.Combine(dir, appDll), root ?? Directory.CreateTempSubdirectory("device-").FullName, model);
                var last = first;
                bool early = false;
                foreach (var raw in commands)
                {
                    var command = raw.Replace("PORT", port.ToString());
                    var device = command.StartsWith("2 ") ? second ??= new Device(Path.Combine(dir, "Device.dll"), Path.Combine(dir, appDll), Directory.CreateTempSubdirectory("device-").FullName, model) : first;
                    if (device == second)
                        command = command.Substring(2);
                    if (command.StartsWith("server ") || device != last)
                        last.Sync();
                    if (command == "server restart")
                    {
                        server.Kill(true);
                        server.WaitForExit();
                        server = StartServer();
                        continue;
                    }
                    if (command.StartsWith("server "))
                    {
                        server.StandardInput.WriteLine(command.Substring(7));
                        continue;
                    }
                    last = device;
                    if (early = !device.Type(command))
                        break;
                }
                var screens = first.End(early);
                var screens2 = second?.End(false) ?? "";
                lock (serverOut)
                    return new AppRun { Screens = screens, Screens2 = screens2, Server = serverOut.ToString() };
            }
            finally
            {
                server.Kill(true);
                second?.Process.Kill(true);
            }
        }

        /// <summary>An app on the device stand-in: the commands typed, the screens it printed.</summary>
        sealed class Device
        {
            public readonly Process Process;
            readonly StringBuilder _screens = new StringBuilder(), _errors = new StringBuilder();
            int _screensSeen, _screensSent;

            public Device(string deviceDll, string appDll, string root, string model)
            {
                Process = Process.Start(Info([deviceDll, appDll, "--root", root, .. model != null ? new[] { "--model", model } : []]));
                Process.ErrorDataReceived += (s, e) => { lock (_errors) _errors.AppendLine(e.Data); };
                Process.BeginErrorReadLine();
                Process.OutputDataReceived += (s, e) =>
                {
                    lock (_screens)
                    {
                        _screens.AppendLine(e.Data);
                        if (e.Data == "> screen")
                            _screensSeen++;
                        Monitor.PulseAll(_screens);
                    }
                };
                Process.BeginOutputReadLine();
            }

            /// <summary>Types a command; false when the device has ended.</summary>
            public bool Type(string command)
            {
                if (Process.HasExited)
                    return false;
                if (command == "screen")
                    _screensSent++;
                try { Process.StandardInput.WriteLine(command); }
                catch (IOException) { return false; }
                return true;
            }

            /// <summary>Waits until the device has done every command typed so far.</summary>
            public void Sync()
            {
                if (!Type("screen"))
                    return;
                lock (_screens)
                    while (_screensSeen < _screensSent && !Process.HasExited)
                        Monitor.Wait(_screens, 1000);
            }

            /// <summary>Closes its input, waits for its end and gives what it printed (with its last errors when it ended early or failed).</summary>
            public string End(bool early)
            {
                try { Process.StandardInput.Close(); }
                catch (IOException) { }
                if (!Process.WaitForExit(120000))
                    Process.Kill(true);
                Process.WaitForExit();
                lock (_screens)
                {
                    if (early || Process.ExitCode != 0)
                        lock (_errors)
                            _screens.AppendLine("! the device ended with " + Process.ExitCode + ":").Append(_errors.ToString(Math.Max(0, _errors.Length - 4000), Math.Min(4000, _errors.Length)));
                    return _screens.ToString();
                }
            }
        }

        /// <summary>A UDP socket on the port that the first run's server (killed as that run ended) leaves: what a restart sends there is read with Received.</summary>
        public static UdpClient Listen(int port)
        {
            for (int i = 0; ; i++)
                try { return new UdpClient(new IPEndPoint(IPAddress.Loopback, port)); }
                catch (SocketException) when (i < 50) { System.Threading.Thread.Sleep(100); }
        }

        public static string Received(UdpClient server)
        {
            var sb = new StringBuilder();
            var from = new IPEndPoint(IPAddress.Any, 0);
            while (server.Available > 0)
                sb.Append(Encoding.UTF8.GetString(server.Receive(ref from)));
            return sb.ToString();
        }

        static FileStream Turn()
        {
            while (true)
            {
                for (int slot = 0; slot < Slots; slot++)
                    try { return new FileStream(Path.Combine(Path.GetTempPath(), "gartaro-app-run-" + slot + ".lock"), FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.None); }
                    catch (IOException) { }
                Thread.Sleep(100);
            }
        }

        const int Slots = 2;

        static ProcessStartInfo Info(params string[] args)
        {
            var info = new ProcessStartInfo("dotnet") { RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true, UseShellExecute = false };
            foreach (var arg in args)
                info.ArgumentList.Add(arg);
            return info;
        }

        static int FreePort()
        {
            using var socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
            socket.Bind(new IPEndPoint(IPAddress.Loopback, 0));
            return ((IPEndPoint)socket.LocalEndPoint).Port;
        }
    }
}
