// Stand-in for the Android platform (Mono.Android): java.io.File over the host's file system (paths under the device root).
using System;
using System.IO;
using System.Linq;

namespace Java.IO
{
    public class File : Java.Lang.Object
    {
        readonly string _path;

        public File(string pathname) { _path = pathname ?? ""; }

        public File(string parent, string child) { _path = parent == null ? child : System.IO.Path.Combine(parent, child); }

        public File(File parent, string child) : this(parent?._path, child) { }

        public static string Separator => "/";

        public string Path => _path;

        public string AbsolutePath => System.IO.Path.GetFullPath(_path);

        public string CanonicalPath => System.IO.Path.GetFullPath(_path);

        public string Name => System.IO.Path.GetFileName(_path.TrimEnd('/'));

        public string Parent => System.IO.Path.GetDirectoryName(_path.TrimEnd('/'));

        public File ParentFile => Parent == null ? null : new File(Parent);

        public bool IsDirectory => Directory.Exists(_path);

        public bool IsFile => System.IO.File.Exists(_path);

        public bool Exists() => IsFile || IsDirectory;

        public bool CanRead() => Exists();

        public long Length() => IsFile ? new FileInfo(_path).Length : 0;

        public bool Mkdirs()
        {
            if (IsDirectory)
                return false;
            Directory.CreateDirectory(_path);
            return true;
        }

        public bool Mkdir() => Mkdirs();

        public bool Delete()
        {
            if (IsFile) { System.IO.File.Delete(_path); return true; }
            if (IsDirectory && !Directory.EnumerateFileSystemEntries(_path).Any()) { Directory.Delete(_path); return true; }
            return false;
        }

        public bool CreateNewFile()
        {
            if (Exists())
                return false;
            System.IO.File.WriteAllBytes(_path, new byte[0]);
            return true;
        }

        public File[] ListFiles() => IsDirectory ? Directory.EnumerateFileSystemEntries(_path).Select(p => new File(p)).ToArray() : null;

        public override string ToString() => _path;
    }

    public class IOException : Java.Lang.Exception
    {
        public IOException() { }
        public IOException(string message) : base(message) { }
    }

    public class FileNotFoundException : IOException
    {
        public FileNotFoundException() { }
        public FileNotFoundException(string message) : base(message) { }
    }
}
