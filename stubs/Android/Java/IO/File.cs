// Stand-in for the Android platform (Mono.Android): java.io.File over the host's file system (paths under the device root).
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

        public string Name => System.IO.Path.GetFileName(_path.TrimEnd('/'));

        public string Parent => System.IO.Path.GetDirectoryName(_path.TrimEnd('/'));

        public bool IsDirectory => Directory.Exists(_path);

        public bool Exists() => System.IO.File.Exists(_path) || IsDirectory;

        public bool CanRead() => Exists();

        public long Length() => System.IO.File.Exists(_path) ? new FileInfo(_path).Length : 0;

        public bool Mkdir()
        {
            if (IsDirectory)
                return false;
            Directory.CreateDirectory(_path);
            return true;
        }

        public bool Delete()
        {
            if (System.IO.File.Exists(_path)) { System.IO.File.Delete(_path); return true; }
            if (IsDirectory && !Directory.EnumerateFileSystemEntries(_path).Any()) { Directory.Delete(_path); return true; }
            return false;
        }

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

namespace Java.IO
{
    public sealed class FileDescriptor : Java.Lang.Object
    {
        internal FileDescriptor(string path) { Path = path; }
        internal string Path { get; }
        public bool Valid() => Path != null;
    }
}

namespace Java.IO
{
    public abstract class InputStream : Java.Lang.Object
    {
        public virtual int Read(byte[] b) => Read(b, 0, b.Length);

        /// <summary>Bytes read, or -1 at the end (Java's convention).</summary>
        public abstract int Read(byte[] b, int off, int len);

        public virtual void Close() { }

        protected override void Dispose(bool disposing) => Close();
    }

    public class FileInputStream : InputStream
    {
        readonly System.IO.FileStream _stream;

        public FileInputStream(string name)
        {
            if (!System.IO.File.Exists(name))
                throw new FileNotFoundException(name);
            _stream = System.IO.File.OpenRead(name);
        }

        public FileInputStream(File file) : this(file?.AbsolutePath) { }

        public override int Read(byte[] b, int off, int len)
        {
            int n = _stream.Read(b, off, len);
            return n == 0 && len > 0 ? -1 : n;
        }

        public override void Close() => _stream.Dispose();
    }
}
