using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace AppTests
{
    /// <summary>
    /// One run as a person does it: the dispatch server stand-in on 127.0.0.1 and an app on the device
    /// stand-in, fed the typed commands; what both printed comes back. A command "server X" is typed on the
    /// server's console once the device has done every command before it ("server restart" ends the server and
    /// starts it again on its port).
    /// </summary>
    public sealed class AppRun
    {
        public string Screens = "", Server = "";

        /// <summary>The mobile app's server profile the README's way (the first part of its login), for a server at address and port.</summary>
        public static string[] MobileProfile(string address = "127.0.0.1", string port = "PORT", string user = "1001", string password = "1001") =>
        [
            "wait 2000", "tap ServerName_", "tap lblServerHeaderName[0]", "type input_profile_name Local", "type server_name Local",
            "type server_ip " + address, "type server_port " + port, "type userInput " + user, "type passwordInput " + password, "tap OK",
        ];

        /// <summary>The mobile app's login the README's way: a server profile for the stand-in, connect (the login's wait), and "tap OK" on the licence warning unless closeWarning is false.</summary>
        public static string[] MobileLogin(string user = "1001", string password = "1001", int wait = 8000, bool closeWarning = true) =>
            [.. MobileProfile(user: user, password: password), "tap lblServerName", "tap ConnectButButton", "wait " + wait, .. closeWarning ? new[] { "tap OK" } : []];

        /// <summary>The SOS app's login the README's way: sign up as a registered user, a server profile for the stand-in, connect.</summary>
        public static readonly string[] SosLogin =
        [
            "wait 2000", "tap ManualButton", "tap registerManualRegisteredButton", "tap ServerName", "tap text_connectionMngTitle",
            "type nameProfile Local", "type name Local", "type server 127.0.0.1", "type port PORT", "type user 1001",
            "tap OK", "tap text_connectionMngName", "tap ConnectButButton", "wait 8000",
        ];

        public static AppRun Start(string appDll, params string[] commands) => StartIn(null, appDll, commands);

        /// <summary>As <see cref="Start(string, string[])"/> with the device's storage in root (a second start on the same root is a restart).</summary>
        public static AppRun StartIn(string root, string appDll, params string[] commands) => Run(appDll, null, (root, null, commands))[0];

        /// <summary>As <see cref="StartIn(string, string, string[])"/> with the server on that port (the one a restart's stored profile names).</summary>
        public static AppRun StartIn(string root, int port, string appDll, params string[] commands) => Run(appDll, port, (root, null, commands))[0];

        /// <summary>As <see cref="Start(string, string[])"/> on a device of that model (Build.Model: e120 a small display, TELO_TE300K a Telo).</summary>
        public static AppRun StartOn(string model, string appDll, params string[] commands) => Run(appDll, null, (null, model, commands))[0];

        /// <summary>Two devices with the app on the same server at the same time, each fed its own commands; each run has the server's whole output.</summary>
        public static AppRun[] StartTwo(string appDll, string[] first, string[] second) => Run(appDll, null, (null, null, first), (null, null, second));

        static AppRun[] Run(string appDll, int? serverPort, params (string root, string model, string[] commands)[] devices)
        {
            // Slots runs at a time on the machine, each with its own server port.
            using var turn = Turn();
            var dir = AppContext.BaseDirectory;
            var port = serverPort ?? FreePort();
            var serverOut = new StringBuilder();
            // A started server takes requests once it says it listens (a restart's are not sent before).
            Process StartServer()
            {
                var started = Process.Start(Info(Path.Combine(dir, "DispatchServer.dll"), port.ToString()));
                var listening = new ManualResetEventSlim();
                started.OutputDataReceived += (s, e) =>
                {
                    lock (serverOut) serverOut.AppendLine(e.Data);
                    if (e.Data?.StartsWith("DispatchServer listening") == true)
                        listening.Set();
                };
                started.BeginOutputReadLine();
                listening.Wait(20000);
                return started;
            }
            var server = new[] { StartServer() };
            try
            {
                var runs = devices.Select(d => System.Threading.Tasks.Task.Run(() => Device(server, StartServer, port, d.root, d.model, appDll, d.commands))).ToArray();
                var screens = runs.Select(r => r.Result).ToArray();
                lock (serverOut)
                    return screens.Select(s => new AppRun { Screens = s, Server = serverOut.ToString() }).ToArray();
            }
            finally
            {
                server[0].Kill(true);
                server[0].WaitForExit();
            }
        }

        /// <summary>One device with the app, fed its commands; what it printed.</summary>
        static string Device(Process[] server, Func<Process> startServer, int port, string root, string model, string appDll, string[] commands)
        {
            var dir = AppContext.BaseDirectory;
            root ??= Directory.CreateTempSubdirectory("device-").FullName;
            var device = Process.Start(Info([Path.Combine(dir, "Device.dll"), Path.Combine(dir, appDll), "--root", root, .. model != null ? new[] { "--model", model } : []]));
            var errors = new StringBuilder();
            device.ErrorDataReceived += (s, e) => { lock (errors) errors.AppendLine(e.Data); };
            device.BeginErrorReadLine();
            var screens = new StringBuilder();
            int screensSeen = 0, screensSent = 0;
            device.OutputDataReceived += (s, e) =>
            {
                lock (screens)
                {
                    screens.AppendLine(e.Data);
                    if (e.Data == "> screen")
                        screensSeen++;
                    Monitor.PulseAll(screens);
                }
            };
            device.BeginOutputReadLine();
            bool early = false;
            foreach (var raw in commands)
            {
                if (early = device.HasExited)
                    break;
                var command = raw.Replace("PORT", port.ToString());
                if (command.StartsWith("server "))
                {
                    device.StandardInput.WriteLine("screen");
                    screensSent++;
                    lock (screens)
                        while (screensSeen < screensSent && !device.HasExited)
                            Monitor.Wait(screens, 1000);
                    lock (server)
                    {
                        if (command == "server restart")
                        {
                            server[0].Kill(true);
                            server[0].WaitForExit();
                            server[0] = startServer();
                        }
                        else
                            server[0].StandardInput.WriteLine(command.Substring(7));
                    }
                    continue;
                }
                if (command == "screen")
                    screensSent++;
                try { device.StandardInput.WriteLine(command); }
                catch (IOException) { early = true; break; }
            }
            try { device.StandardInput.Close(); }
            catch (IOException) { }
            if (!device.WaitForExit(120000))
                device.Kill(true);
            device.WaitForExit();
            if (early || device.ExitCode != 0)
                lock (errors)
                    screens.AppendLine("! the device ended with " + device.ExitCode + ":").Append(errors.ToString(Math.Max(0, errors.Length - 4000), Math.Min(4000, errors.Length)));
            lock (screens)
                return screens.ToString();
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
