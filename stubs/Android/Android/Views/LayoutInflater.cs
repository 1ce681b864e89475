// Stand-in for the Android platform (Mono.Android): android.view.LayoutInflater. Builds views from the app's
// layout XML (AndroidHost.Layouts.Folder/layout/NAME.xml, NAME found from the id in the app's Resource.Layout).
// A tag names a view class: a stand-in widget ("TextView", "android.widget.TextView"), an AndroidX/Material
// class by its Java name, or the app's own view class; an unknown tag becomes a plain View or ViewGroup. When the
// inflater's context is an activity, the activity's OnCreateView factory is asked first, as on Android.
// android:id gives the view the app's Resource.Id value of that name; android:text, android:visibility,
// android:clickable and android:background (a drawable or a colour) are read; "@string/NAME" comes from values/strings.xml. A view inside a group (or inflated for a root) gets
// layout parameters of that group's kind from android:layout_width/height (match_parent -1, wrap_content -2,
// a dp/sp/px size or @dimen/NAME in pixels), layout_weight and the layout_margin* attributes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.Content;
using Android.Runtime;

namespace Android.Views
{
    public class LayoutInflater : Java.Lang.Object
    {
        internal static readonly XNamespace AndroidNs = "http://schemas.android.com/apk/res/android";

        readonly Context _context;

        LayoutInflater(Context context) { _context = context; }

        public Context Context => _context;

        public static LayoutInflater From(Context context) => new LayoutInflater(context);

        public View Inflate(int resource, ViewGroup root) => Inflate(resource, root, root != null);

        public View Inflate(int resource, ViewGroup root, bool attachToRoot)
        {
            var name = AndroidHost.Layouts.NameOf("Layout", resource);
            if (name == null)
                throw new Android.Content.Res.Resources.NotFoundException("Resource ID #0x" + resource.ToString("x"));
            var path = Path.Combine(AndroidHost.Layouts.Folder, "layout", name + ".xml");
            if (!File.Exists(path))
                throw new Android.Content.Res.Resources.NotFoundException("layout/" + name + ".xml");
            var top = Build(XDocument.Load(path).Root, root);
            if (root != null && attachToRoot)
            {
                root.AddView(top);
                return root;
            }
            return top;
        }

        View Build(XElement e, ViewGroup parent)
        {
            if (e.Name.LocalName == "merge" || e.Name.LocalName == "include")
            {
                if (e.Name.LocalName == "include")
                {
                    var layout = (string)e.Attribute("layout");
                    var inc = layout != null && layout.StartsWith("@layout/") ? Path.Combine(AndroidHost.Layouts.Folder, "layout", layout.Substring(8) + ".xml") : null;
                    if (inc != null && File.Exists(inc))
                        return Build(XDocument.Load(inc).Root, parent);
                }
                var merged = new ViewGroup(_context);
                foreach (var c in e.Elements())
                    merged.AddView(Build(c, parent));
                return merged;
            }

            // As on Android, the activity (the inflater's context) is the view factory asked first for each tag.
            var view = (_context as Android.App.Activity)?.OnCreateView(parent, e.Name.LocalName, _context, new XmlAttributeSet(e)) ?? Create(e);
            var id = (string)e.Attribute(AndroidNs + "id");
            if (id != null)
            {
                int slash = id.IndexOf('/');
                view.IdName = slash >= 0 ? id.Substring(slash + 1) : id;
                int value = _context.Resources.GetIdentifier(view.IdName, "id", _context.PackageName);
                if (value != 0)
                    view.Id = value;
            }
            switch ((string)e.Attribute(AndroidNs + "visibility"))
            {
                case "gone": view.Visibility = ViewStates.Gone; break;
                case "invisible": view.Visibility = ViewStates.Invisible; break;
            }
            if (e.Attribute(AndroidNs + "clickable") != null)
                view.Clickable = (bool)e.Attribute(AndroidNs + "clickable");
            if (e.Attribute(AndroidNs + "background") != null)
                view.Background = AndroidHost.Layouts.Drawable((string)e.Attribute(AndroidNs + "background"));
            if (view is Android.Widget.TextView tv && e.Attribute(AndroidNs + "text") != null)
                tv.Text = AndroidHost.Layouts.Text((string)e.Attribute(AndroidNs + "text"));
            if (parent != null)
                view.LayoutParameters = Params(e, parent);
            if (view is ViewGroup group)
                foreach (var c in e.Elements())
                    group.AddView(Build(c, group));
            return view;
        }

        // The layout_* attributes as layout parameters of the parent's kind.
        ViewGroup.LayoutParams Params(XElement e, ViewGroup parent)
        {
            string A(string name) => (string)e.Attribute(AndroidNs + name);
            var p = parent.OwnParams(new ViewGroup.LayoutParams(Size(A("layout_width")), Size(A("layout_height"))));
            if (p is Android.Widget.LinearLayout.LayoutParams lp && A("layout_weight") != null)
                lp.Weight = float.Parse(A("layout_weight"), System.Globalization.CultureInfo.InvariantCulture);
            if (p is ViewGroup.MarginLayoutParams mp)
            {
                int M(string name, int fallback) => A(name) != null ? Size(A(name)) : fallback;
                int all = M("layout_margin", 0);
                mp.SetMargins(M("layout_marginLeft", M("layout_marginStart", all)), M("layout_marginTop", all),
                    M("layout_marginRight", M("layout_marginEnd", all)), M("layout_marginBottom", all));
            }
            return p;
        }

        // A size attribute in pixels: match_parent/fill_parent -1, wrap_content -2 (also when missing), else the dp/sp/px value (0 if none).
        static int Size(string value)
        {
            switch (value)
            {
                case null: case "wrap_content": return ViewGroup.LayoutParams.WrapContent;
                case "match_parent": case "fill_parent": return ViewGroup.LayoutParams.MatchParent;
            }
            if (value.StartsWith("@dimen/"))
                value = AndroidHost.Layouts.Value("dimen", value.Substring(7)) ?? "0";
            var num = new string(value.TakeWhile(c => char.IsDigit(c) || c == '.' || c == '-').ToArray());
            float.TryParse(num, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out var v);
            return (int)Math.Round(value.EndsWith("dp") || value.EndsWith("dip") || value.EndsWith("sp") ? v * AndroidHost.Display.Density : v);
        }

        View Create(XElement e)
        {
            var type = AndroidHost.Layouts.ViewType(e.Name.LocalName == "view" ? (string)e.Attribute("class") ?? "View" : e.Name.LocalName);
            if (type != null)
            {
                var attrs = new XmlAttributeSet(e);
                var withAttrs = type.GetConstructor(new[] { typeof(Context), typeof(Android.Util.IAttributeSet) });
                if (withAttrs != null)
                    return (View)withAttrs.Invoke(new object[] { _context, attrs });
                var plain = type.GetConstructor(new[] { typeof(Context) });
                if (plain != null)
                    return (View)plain.Invoke(new object[] { _context });
            }
            return e.HasElements ? new ViewGroup(_context) : new View(_context);
        }

        sealed class XmlAttributeSet : Java.Lang.Object, Android.Util.IAttributeSet
        {
            readonly XElement _e;
            public XmlAttributeSet(XElement e) { _e = e; }
            public string GetAttributeValue(string namespaceUri, string name) => (string)_e.Attribute(XName.Get(name, namespaceUri ?? ""));
        }
    }
}

namespace Android.Util
{
    public interface IAttributeSet : IJavaObject
    {
        string GetAttributeValue(string namespaceUri, string name);
    }
}

namespace AndroidHost
{
    /// <summary>Where the app's resource XML is (layout/, values/) and how resource ids map to names.</summary>
    public static class Layouts
    {
        static string _folder;

        /// <summary>The app's Resources folder; default: Resources beside the running program.</summary>
        public static string Folder
        {
            get => _folder ??= Path.Combine(AppContext.BaseDirectory, "Resources");
            set => _folder = value;
        }

        static IEnumerable<Type> AllTypes() => AppDomain.CurrentDomain.GetAssemblies().SelectMany(a =>
        {
            try { return a.GetTypes(); }
            catch (ReflectionTypeLoadException ex) { return ex.Types.Where(t => t != null); }
        });

        /// <summary>The name of a resource id in the app's Resource.KIND class ("Layout", "Id", "String" ...).</summary>
        public static string NameOf(string kind, int id)
        {
            foreach (var t in AllTypes().Where(t => t.Name == kind && t.DeclaringType?.Name == "Resource" && t.DeclaringType != typeof(Android.Resource)))
                foreach (var f in t.GetFields(BindingFlags.Public | BindingFlags.Static))
                    if (f.FieldType == typeof(int) && (int)f.GetValue(null) == id)
                        return f.Name;
            return null;
        }

        /// <summary>A literal text, or the value of "@string/NAME" from values/strings.xml.</summary>
        public static string Text(string value)
        {
            if (value == null || !value.StartsWith("@string/"))
                return value;
            var name = value.Substring(8);
            var path = Path.Combine(Folder, "values", "strings.xml");
            if (!File.Exists(path))
                return value;
            var s = XDocument.Load(path).Root.Elements("string").FirstOrDefault(x => (string)x.Attribute("name") == name);
            return s == null ? value : s.Value;
        }

        /// <summary>The value of a &lt;KIND name="NAME"&gt; element in any values/*.xml ("color", "dimen", "string" ...), or null.</summary>
        public static string Value(string kind, string name)
        {
            var dir = Path.Combine(Folder, "values");
            if (!Directory.Exists(dir))
                return null;
            foreach (var file in Directory.GetFiles(dir, "*.xml"))
            {
                try
                {
                    var e = XDocument.Load(file).Root?.Elements(kind).FirstOrDefault(x => (string)x.Attribute("name") == name);
                    if (e != null)
                        return e.Value.Trim();
                }
                catch (System.Xml.XmlException) { }
            }
            return null;
        }

        /// <summary>The drawable that "@drawable/NAME" names, of the kind its drawable/NAME.xml is (a shape: a GradientDrawable,
        /// an animation-list: an AnimationDrawable, another: a BitmapDrawable); "@color/NAME" or "#AARRGGBB": a ColorDrawable.</summary>
        public static Android.Graphics.Drawables.Drawable Drawable(string value)
        {
            if (value.StartsWith("@drawable/"))
            {
                var path = Path.Combine(Folder, "drawable", value.Substring(10) + ".xml");
                switch (File.Exists(path) ? XDocument.Load(path).Root.Name.LocalName : null)
                {
                    case "shape": return new Android.Graphics.Drawables.GradientDrawable();
                    case "animation-list": return new Android.Graphics.Drawables.AnimationDrawable();
                    default: return new Android.Graphics.Drawables.BitmapDrawable(null, null);
                }
            }
            if (value.StartsWith("@color/"))
                value = Value("color", value.Substring(7)) ?? "#00000000";
            return new Android.Graphics.Drawables.ColorDrawable(value.StartsWith("#") ? Android.Graphics.Color.ParseColor(value) : Android.Graphics.Color.Transparent);
        }

        /// <summary>The view class for a layout tag, or null.</summary>
        public static Type ViewType(string tag)
        {
            var views = AllTypes().Where(t => typeof(Android.Views.View).IsAssignableFrom(t) && !t.IsAbstract).ToList();
            if (!tag.Contains('.'))
                return views.FirstOrDefault(t => t.Name == tag && (t.Namespace == "Android.Widget" || t.Namespace == "Android.Views" || t.Namespace == "Android.Webkit"));
            var simple = tag.Substring(tag.LastIndexOf('.') + 1);
            var byName = views.Where(t => t.Name == simple).ToList();
            return byName.FirstOrDefault(t => string.Equals(t.FullName, tag, StringComparison.OrdinalIgnoreCase)) ?? byName.FirstOrDefault();
        }
    }
}
