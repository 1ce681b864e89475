// Stand-in for the device: the launcher's entry. `Device <app.dll> [--root DIR] [--model NAME]` loads the app assembly
// (GartaRo.dll, GartaRoSOS.dll ...) with the assemblies beside it, then Launcher sets the Android stand-in up
// for it (NAME: the device model, Build.Model), starts its MainLauncher activity and reads commands from stdin (see Launcher.Help).
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.Loader;
using System.Text.Json;

namespace Device
{
    public static class Program
    {
        const string Usage = "usage: Device <app.dll> [--root DIR] [--model NAME]   commands on stdin, one a line (\"help\" lists them)";

        static string _appDir;
        static Dictionary<string, string> _packaged;

        public static int Main(string[] args)
        {
            string app = null, root = null, model = null;
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--root" && i + 1 < args.Length)
                    root = args[++i];
                else if (args[i] == "--model" && i + 1 < args.Length)
                    model = args[++i];
                else if (app == null && !args[i].StartsWith("-"))
                    app = args[i];
                else
                    app = null;
            }
            if (app == null || !File.Exists(app))
            {
                Console.Error.WriteLine(Usage);
                return 2;
            }
            app = Path.GetFullPath(app);
            _appDir = Path.GetDirectoryName(app);
            // Mono.Android and the app's libraries come from the app's folder (Mono.Android is not copied beside
            // the launcher), so the resolver is in place before Launcher touches an Android type.
            AssemblyLoadContext.Default.Resolving += Resolve;
            return Launcher.Run(app, root, model);
        }

        static Assembly Resolve(AssemblyLoadContext context, AssemblyName name)
        {
            var path = Path.Combine(_appDir, name.Name + ".dll");
            if (!File.Exists(path))
                path = FromPackages(name.Name);
            return path != null ? context.LoadFromAssemblyPath(path) : null;
        }

        /// <summary>A NuGet package's assembly that the app's *.deps.json names (a library build does not copy them beside the dll).</summary>
        static string FromPackages(string name)
        {
            if (_packaged == null)
            {
                _packaged = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                var root = Environment.GetEnvironmentVariable("NUGET_PACKAGES");
                if (string.IsNullOrEmpty(root))
                    root = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".nuget", "packages");
                foreach (var deps in Directory.GetFiles(_appDir, "*.deps.json"))
                {
                    using var doc = JsonDocument.Parse(File.ReadAllText(deps));
                    if (!doc.RootElement.TryGetProperty("libraries", out var libraries) || !doc.RootElement.TryGetProperty("targets", out var targets))
                        continue;
                    foreach (var target in targets.EnumerateObject())
                        foreach (var lib in target.Value.EnumerateObject())
                        {
                            if (!lib.Value.TryGetProperty("runtime", out var runtime) || !libraries.TryGetProperty(lib.Name, out var info) || !info.TryGetProperty("path", out var libPath))
                                continue;
                            foreach (var file in runtime.EnumerateObject())
                                _packaged.TryAdd(Path.GetFileNameWithoutExtension(file.Name), Path.Combine(root, libPath.GetString(), file.Name));
                        }
                }
            }
            return _packaged.TryGetValue(name, out var path) && File.Exists(path) ? path : null;
        }
    }
}
