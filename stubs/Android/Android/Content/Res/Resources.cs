// Stand-in for the Android platform (Mono.Android): android.content.res. Resource ids are the app's generated
// Resource class constants (found by reflection, by type name "Resource" and its nested Drawable/Id/Layout/...).
// Assets are the app's own files: its Assets/ folder beside its Resources/ (AndroidHost.Layouts.Folder).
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

        public Android.Util.DisplayMetrics DisplayMetrics => AndroidHost.Display.Metrics();

        public Configuration Configuration { get; } = new Configuration();

        public AssetManager Assets => AssetManager.Instance;

        /// <summary>A string resource's text from values/strings.xml (by its name in the app's Resource.String).</summary>
        public string GetString(int id)
        {
            var name = AndroidHost.Layouts.NameOf("String", id);
            if (name == null)
                throw new NotFoundException("String resource ID #0x" + id.ToString("x"));
            return AndroidHost.Layouts.Text("@string/" + name);
        }

        public string GetText(int id) => GetString(id);

        public string[] GetStringArray(int id) => new string[0];

        /// <summary>A colour resource from values/colors.xml, or black when it is not there.</summary>
        public Android.Graphics.Color GetColor(int id) => GetColor(id, null);

        public Android.Graphics.Color GetColor(int id, Theme theme)
        {
            var name = AndroidHost.Layouts.NameOf("Color", id);
            var value = name == null ? null : AndroidHost.Layouts.Value("color", name);
            try { return value != null && value.StartsWith("#") ? Android.Graphics.Color.ParseColor(value.Length == 4 ? "#" + value[1] + value[1] + value[2] + value[2] + value[3] + value[3] : value) : Android.Graphics.Color.Black; }
            catch (Java.Lang.IllegalArgumentException) { return Android.Graphics.Color.Black; }
        }

        public ColorStateList GetColorStateList(int id) => ColorStateList.ValueOf(GetColor(id));

        public ColorStateList GetColorStateList(int id, Theme theme) => GetColorStateList(id);

        public Android.Graphics.Drawables.Drawable GetDrawable(int id) => new Android.Graphics.Drawables.BitmapDrawable(this, Android.Graphics.BitmapFactory.DecodeResource(this, id));

        public Android.Graphics.Drawables.Drawable GetDrawable(int id, Theme theme) => GetDrawable(id);

        /// <summary>A dimension from values/dimens.xml in pixels (dp and sp times the density), or 0.</summary>
        public float GetDimension(int id)
        {
            var name = AndroidHost.Layouts.NameOf("Dimension", id);
            var value = name == null ? null : AndroidHost.Layouts.Value("dimen", name);
            if (value == null)
                return 0;
            var num = new string(value.TakeWhile(c => char.IsDigit(c) || c == '.' || c == '-').ToArray());
            float.TryParse(num, global::System.Globalization.NumberStyles.Float, global::System.Globalization.CultureInfo.InvariantCulture, out var v);
            return value.EndsWith("dp") || value.EndsWith("dip") || value.EndsWith("sp") ? v * AndroidHost.Display.Density : v;
        }

        public int GetDimensionPixelSize(int id) => (int)Math.Round(GetDimension(id));

        public int GetDimensionPixelOffset(int id) => (int)GetDimension(id);

        public int GetInteger(int id) => 0;

        public bool GetBoolean(int id) => false;

        public Stream OpenRawResource(int id)
        {
            var name = AndroidHost.Layouts.NameOf("Raw", id);
            var dir = Path.Combine(AndroidHost.Layouts.Folder, "raw");
            var file = name == null || !Directory.Exists(dir) ? null : Directory.GetFiles(dir, name + ".*").FirstOrDefault();
            if (file == null)
                throw new NotFoundException("Resource ID #0x" + id.ToString("x"));
            return File.OpenRead(file);
        }

        public string GetResourceEntryName(int resid) => AndroidHost.Layouts.NameOf("Id", resid) ?? AndroidHost.Layouts.NameOf("Drawable", resid);

        public sealed class Theme : Java.Lang.Object
        {
            public void ApplyStyle(int resId, bool force) { }
        }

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
                    if (t.Name != nested || t.DeclaringType?.Name != "Resource" || t.DeclaringType == typeof(Android.Resource))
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

        static string Folder => Path.Combine(AndroidHost.Layouts.Folder, "..", "Assets");

        public Stream Open(string fileName) => Open(fileName, Access.Streaming);

        public AssetFileDescriptor OpenFd(string fileName)
        {
            var path = Path.Combine(Folder, fileName ?? "");
            if (!File.Exists(path))
                throw new Java.IO.FileNotFoundException(fileName);
            return new AssetFileDescriptor(path);
        }

        public string[] List(string path)
        {
            var dir = Path.Combine(Folder, path ?? "");
            return Directory.Exists(dir) ? Directory.GetFileSystemEntries(dir).Select(Path.GetFileName).ToArray() : new string[0];
        }

        public Stream Open(string fileName, Access accessMode)
        {
            var path = Path.Combine(Folder, fileName ?? "");
            if (!File.Exists(path))
                throw new Java.IO.FileNotFoundException(fileName);
            return File.OpenRead(path);
        }
    }
}

namespace Android.Content.Res
{
    public enum UiMode
    {
        NightUndefined = 0,
        NightNo = 16,
        NightYes = 32,
        NightMask = 48,
    }

    public enum Orientation
    {
        Undefined = 0,
        Portrait = 1,
        Landscape = 2,
    }

    [Flags]
    public enum ScreenLayout
    {
        SizeUndefined = 0,
        SizeSmall = 1,
        SizeNormal = 2,
        SizeLarge = 3,
        SizeXlarge = 4,
        SizeMask = 15,
    }

    public enum KeyboardHidden
    {
        Undefined = 0,
        No = 1,
        Yes = 2,
    }

    public enum KeyboardType
    {
        Undefined = 0,
        Nokeys = 1,
        Qwerty = 2,
        Twelvekey = 3,
    }

    /// <summary>The device configuration: a normal-size phone in portrait, day mode, touch screen without keyboard.</summary>
    public class Configuration : Java.Lang.Object
    {
        public Configuration() { }
        public Configuration(Configuration o) { if (o != null) { Orientation = o.Orientation; UiMode = o.UiMode; ScreenLayout = o.ScreenLayout; Locale = o.Locale; FontScale = o.FontScale; } }
        public Orientation Orientation { get; set; } = Orientation.Portrait;
        public UiMode UiMode { get; set; } = UiMode.NightNo;
        public ScreenLayout ScreenLayout { get; set; } = ScreenLayout.SizeNormal;
        public Java.Util.Locale Locale { get; set; } = Java.Util.Locale.Default;
        public float FontScale { get; set; } = 1;
        public KeyboardHidden KeyboardHidden { get; set; } = KeyboardHidden.Yes;
        public KeyboardType Keyboard { get; set; } = KeyboardType.Nokeys;
        public KeyboardHidden HardKeyboardHidden { get; set; } = KeyboardHidden.Yes;
        public int ScreenWidthDp => (int)(AndroidHost.Display.WidthPixels / AndroidHost.Display.Density);
        public int ScreenHeightDp => (int)(AndroidHost.Display.HeightPixels / AndroidHost.Display.Density);
        public int SmallestScreenWidthDp => Math.Min(ScreenWidthDp, ScreenHeightDp);
        public int DensityDpi => (int)(AndroidHost.Display.Density * 160);
        public void SetLocale(Java.Util.Locale locale) => Locale = locale;
    }

    public class ColorStateList : Java.Lang.Object
    {
        public ColorStateList(int[][] states, int[] colors) { DefaultColor = colors != null && colors.Length > 0 ? colors[0] : 0; }
        public static ColorStateList ValueOf(Android.Graphics.Color color) => new ColorStateList(null, new int[] { color.ToArgb() });
        public int DefaultColor { get; }
    }

    public class TypedArray : Java.Lang.Object
    {
        public int GetColor(int index, int defValue) => defValue;
        public int GetInt(int index, int defValue) => defValue;
        public bool GetBoolean(int index, bool defValue) => defValue;
        public float GetDimension(int index, float defValue) => defValue;
        public string GetString(int index) => null;
        public void Recycle() { }
    }
}

namespace Android.Content.Res
{
    public class AssetFileDescriptor : Java.Lang.Object
    {
        internal AssetFileDescriptor(string path)
        {
            FileDescriptor = new Java.IO.FileDescriptor(path);
            Length = new FileInfo(path).Length;
        }

        public Java.IO.FileDescriptor FileDescriptor { get; }

        public long StartOffset => 0;

        public long Length { get; }

        public long DeclaredLength => Length;

        public void Close() { }
    }
}
