using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace AppTests
{
    /// <summary>
    /// One run as a person does it: the dispatch server stand-in on 127.0.0.1 and an app on the device
    /// stand-in, fed the typed commands; what both printed comes back.
    /// </summary>
    public sealed class AppRun
    {
        public string Screens = "", Server = "";

        public static AppRun Start(string appDll, params string[] commands)
        {
            var dir = AppContext.BaseDirectory;
            var port = FreePort();
            var server = Process.Start(Info(Path.Combine(dir, "DispatchServer.dll"), port.ToString()));
            var serverOut = new StringBuilder();
            server.OutputDataReceived += (s, e) => { lock (serverOut) serverOut.AppendLine(e.Data); };
            server.BeginOutputReadLine();
            try
            {
                var root = Directory.CreateTempSubdirectory("device-").FullName;
                var device = Process.Start(Info(Path.Combine(dir, "Device.dll"), Path.Combine(dir, appDll), "--root", root));
                device.ErrorDataReceived += (s, e) => { };
                device.BeginErrorReadLine();
                foreach (var command in commands)
                    device.StandardInput.WriteLine(command.Replace("PORT", port.ToString()));
                device.StandardInput.Close();
                var screens = device.StandardOutput.ReadToEnd();
                if (!device.WaitForExit(120000))
                    device.Kill(true);
                lock (serverOut)
                    return new AppRun { Screens = screens, Server = serverOut.ToString() };
            }
            finally
            {
                server.Kill(true);
            }
        }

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
