// Stand-in for the Android platform (Mono.Android): android.content.res. Resource ids are the app's generated
// Resource class constants (found by reflection, by type name "Resource" and its nested Drawable/Id/Layout/...).
// Assets are files under the device root's assets/ folder.
using System;
using System.IO;
using System.Linq;
using System.Reflection;

namespace Android.Content.Res
{
    public enum Access
    {
        Unknown = 0,
        Random = 1,
        Streaming = 2,
        Buffer = 3,
    }

    public class Resources : Java.Lang.Object
    {
        internal static readonly Resources System = new Resources();

        public class NotFoundException : Android.Util.AndroidException
        {
            public NotFoundException() { }
            public NotFoundException(string name) : base(name) { }
        }

        /// <summary>The id of a resource by name and type ("drawable", "id", "layout", "string" ...), or 0.</summary>
        public int GetIdentifier(string name, string defType, string defPackage)
        {
            if (string.IsNullOrEmpty(name) || string.IsNullOrEmpty(defType))
                return 0;
            var nested = char.ToUpperInvariant(defType[0]) + defType.Substring(1);
            foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] types;
                try { types = asm.GetTypes(); }
                catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
                foreach (var t in types)
                {
                    if (t.Name != nested || t.DeclaringType?.Name != "Resource")
                        continue;
                    var f = t.GetField(name, BindingFlags.Public | BindingFlags.Static);
                    if (f != null && f.FieldType == typeof(int))
                        return (int)f.GetValue(null);
                }
            }
            return 0;
        }
    }

    public class AssetManager : Java.Lang.Object
    {
        internal static readonly AssetManager Instance = new AssetManager();

        public Stream Open(string fileName) => Open(fileName, Access.Streaming);

        public Stream Open(string fileName, Access accessMode)
        {
            var path = Path.Combine(AndroidHost.Device.Root, "assets", fileName ?? "");
            if (!File.Exists(path))
                throw new Java.IO.FileNotFoundException(fileName);
            return File.OpenRead(path);
        }
    }
}
