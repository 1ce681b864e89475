// Stand-in for the device: the launcher. Sets the Android stand-in up for the loaded app (storage root, the
// package name from AndroidManifest.xml beside the dll, the app's Resources folder for its layouts), starts
// the activity marked [Activity(MainLauncher = true)] through AndroidHost.Activities and prints the screen
// (a --model NAME is the device's Build.Model).
// Then it reads commands from stdin, one a line; each runs on the main thread, then the launcher waits until
// the main thread is idle and prints the screen again. Screens go to stdout, the app's own console lines to
// stderr. When stdin closes (or on `quit`) it exits with 0.
using System;
using System.Collections.Generic;
using Stopwatch = System.Diagnostics.Stopwatch;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Xml.Linq;
using Android.App;
using Android.Content;
using Android.Nfc;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidHost;
using HostDevice = AndroidHost.Device;

namespace Device
{
    static class Launcher
    {
        public const string Help =
            "commands:\n" +
            "  tap ID              click the view with that id name (ID[N]: the N-th such view, from 0),\n" +
            "                      or a dialog's button or list item, or another view, by its text\n" +
            "  type ID TEXT        focus that EditText (or the text field in that view, as a SearchView's) and set its text\n" +
            "  press ID / release ID  touch down / lift the finger in the middle of that view\n" +
            "  back                the back key (cancels the open dialog, else the activity's OnBackPressed)\n" +
            "  screen              print the screen again\n" +
            "  wait MS             let the main thread run for MS milliseconds\n" +
            "  ptt down|up         the hardware PTT key (the generic PTT button broadcast)\n" +
            "  location LAT LON    a location fix\n" +
            "  nfc ID              an NFC tag holding ID, to the current activity\n" +
            "  notification [N]    tap the last notification, or the N-th of those shown (from 1, oldest first)\n" +
            "  longtap ID          a long press on that view (as tap finds it)\n" +
            "  key CODE down|up    a hardware key (Keycode name or number) to the open dialog, else the activity;\n" +
            "                      key sos down|up: the SOS key's broadcast (android.intent.action.SOS.down/up)\n" +
            "  home                the home key: the app goes to the background\n" +
            "  broadcast ACTION    a broadcast from the system (BOOT_COMPLETED ...) to the registered and declared receivers\n" +
            "  assist              the assist gesture: starts the activity whose filter takes android.intent.action.ASSIST\n" +
            "  qr TEXT             a QR code with that text (\\n: a line break) in front of the camera\n" +
            "  file PATH           answer the pending file chooser, gallery or camera request with that file (file alone: cancel)\n" +
            "  accel X Y Z         an accelerometer reading in m/s² (lying still on its back: 0 0 9.81)\n" +
            "  shake               the phone shaken hard for 2 s\n" +
            "  gps off|on          switch the device's location off or on\n" +
            "  ble NAME            a Bluetooth LE PTT accessory with that name comes in range\n" +
            "  blebutton NAME N    that accessory's buttons report N (1 PTT, 2 orange, 4 right, 0 released)\n" +
            "  beacon UUID MAJOR MINOR RSSI  a beacon in range (iBeacon ids, signal in dBm)\n" +
            "  tile                tap the app's quick-settings tile\n" +
            "  widget [ID]         update the app's home-screen widget (placed the first time); with ID: tap that view of it\n" +
            "  store CODE          Google Play publishes that version code of the app (installed: 1); the app asks as it starts\n" +
            "  quit                exit\n" +
            "lines starting with # are skipped";

        const int MainTimeout = 30000;

        static TextWriter Out;
        static readonly List<string> _printed = new List<string>();
        static readonly Dictionary<int, string> _idNames = new Dictionary<int, string>();
        static readonly Dictionary<int, string> _drawableNames = new Dictionary<int, string>();

        public static int Run(string appPath, string root, string model)
        {
            Out = new StreamWriter(Console.OpenStandardOutput()) { AutoFlush = true };
            Console.SetOut(Console.Error);
            var dir = Path.GetDirectoryName(appPath);

            if (root != null)
                HostDevice.Root = Path.GetFullPath(root);
            if (model != null)
                Android.OS.Build.Model = model;
            HostDevice.Print = line => { lock (_printed) _printed.Add(line); };
            // The app may end its own process (System.exit, Process.killProcess): what the platform showed last is printed first.
            AppDomain.CurrentDomain.ProcessExit += (s, e) => { lock (_printed) foreach (var l in _printed) Out.WriteLine("  * " + l); _printed.Clear(); };

            var manifestPath = Path.Combine(dir, "AndroidManifest.xml");
            var manifest = File.Exists(manifestPath) ? XDocument.Load(manifestPath) : null;
            var package = (string)manifest?.Root?.Attribute("package");
            if (!string.IsNullOrEmpty(package))
                HostDevice.PackageName = package;

            var app = Assembly.LoadFrom(appPath);
            Type[] types;
            try { types = app.GetTypes(); }
            catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }

            var resource = types.FirstOrDefault(t => t.Name == "Resource" && t.DeclaringType == null && t.GetNestedType("Id") != null)
                ?? types.FirstOrDefault(t => t.Name == "Resource" && t.DeclaringType == null);
            foreach (var f in resource?.GetNestedType("Id")?.GetFields(BindingFlags.Public | BindingFlags.Static) ?? new FieldInfo[0])
                if (f.FieldType == typeof(int))
                    _idNames.TryAdd((int)(f.IsLiteral ? f.GetRawConstantValue() : f.GetValue(null)), f.Name);
            foreach (var f in resource?.GetNestedType("Drawable")?.GetFields(BindingFlags.Public | BindingFlags.Static) ?? new FieldInfo[0])
                if (f.FieldType == typeof(int))
                    _drawableNames.TryAdd((int)(f.IsLiteral ? f.GetRawConstantValue() : f.GetValue(null)), f.Name);
            Layouts.Folder = Path.Combine(dir, "Resources");

            var main = MainActivity(types, manifest, app);
            if (main == null)
            {
                Console.Error.WriteLine("no activity with [Activity(MainLauncher = true)] in " + appPath);
                return 2;
            }
            Out.WriteLine("device: " + Path.GetFileName(appPath) + ", package " + HostDevice.PackageName + ", model " + Android.OS.Build.Model + ", storage " + HostDevice.Root + ", starting " + main.FullName);
            // As the home screen starts an app: MAIN, LAUNCHER, a new task.
            OnMain(() => Activities.Launch(main, new Intent(Application.Context, main).SetAction(Intent.ActionMain).AddCategory(Intent.CategoryLauncher).AddFlags(ActivityFlags.NewTask)));
            Settle();
            Screen();

            string line;
            while ((line = Console.In.ReadLine()) != null)
            {
                line = line.Trim();
                if (line.Length == 0 || line.StartsWith("#"))
                    continue;
                Out.WriteLine("> " + line);
                if (line == "quit")
                    break;
                try
                {
                    if (!Command(line))
                        continue;
                }
                catch (Exception e)
                {
                    Report(e);
                }
                Settle();
                Screen();
            }
            Out.Flush();
            System.Environment.Exit(0);
            return 0;
        }

        /// <summary>Runs one command; false when there is no screen to print after it.</summary>
        static bool Command(string line)
        {
            var parts = line.Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
            var arg = parts.Length > 1 ? parts[1] : null;
            switch (parts[0])
            {
                case "help":
                    Out.WriteLine(Help);
                    return false;
                case "screen":
                    return true;
                case "wait":
                    Thread.Sleep(int.Parse(arg ?? "0", CultureInfo.InvariantCulture));
                    return true;
                case "tap" when arg != null:
                    OnMain(() => Tap(line.Substring(line.IndexOf(' ') + 1).Trim()));
                    return true;
                case "type" when arg != null:
                    var text = line.Substring(line.IndexOf(arg, line.IndexOf(' ')) + arg.Length);
                    OnMain(() => Enter(arg, text.StartsWith(" ") ? text.Substring(1) : text));
                    return true;
                case "press" when arg != null:
                case "release" when arg != null:
                    var down = parts[0] == "press";
                    OnMain(() =>
                    {
                        var v = Find(ContentView(Activities.Current), arg);
                        if (v == null)
                            Out.WriteLine("! no visible view " + arg);
                        else
                            Touch.On(v, down ? MotionEventActions.Down : MotionEventActions.Up);
                    });
                    return true;
                case "back":
                    OnMain(Back);
                    return true;
                case "ptt" when arg == "down" || arg == "up":
                    // A device without a known vendor's PTT key sends the generic PTT button broadcasts; the
                    // apps' receivers (002's and 005's PttButtonReceiver with PTTFactory/PTTBase) listen for them.
                    var action = arg == "down" ? "android.intent.action.ACTION_PTT_BUTTON_DOWN" : "android.intent.action.ACTION_PTT_BUTTON_UP";
                    OnMain(() => Application.Context.SendBroadcast(new Intent(action)));
                    return true;
                case "location" when parts.Length == 3:
                    var lat = double.Parse(arg, CultureInfo.InvariantCulture);
                    var lon = double.Parse(parts[2], CultureInfo.InvariantCulture);
                    OnMain(() => Locations.Fix(lat, lon));
                    return true;
                case "nfc" when arg != null:
                    OnMain(() => Nfc(line.Substring(line.IndexOf(' ') + 1).Trim()));
                    return true;
                case "notification":
                    OnMain(() => Notification(arg));
                    return true;
                case "longtap" when arg != null:
                    OnMain(() => LongTap(line.Substring(line.IndexOf(' ') + 1).Trim()));
                    return true;
                case "key" when parts.Length == 3 && (parts[2] == "down" || parts[2] == "up"):
                    OnMain(() => Key(arg, parts[2] == "down"));
                    return true;
                case "home":
                    OnMain(Activities.Home);
                    return true;
                case "broadcast" when arg != null:
                    OnMain(() => Manifest.SystemBroadcast(new Intent(arg)));
                    return true;
                case "assist":
                    OnMain(Assist);
                    return true;
                case "qr" when arg != null:
                    var code = line.Substring(line.IndexOf(' ') + 1).Trim().Replace("\\n", "\n");
                    Barcodes.Show(code); // from the camera's thread, as a detector gets it
                    return true;
                case "file":
                    var picked = arg == null ? null : line.Substring(line.IndexOf(' ') + 1).Trim();
                    if (picked != null && !File.Exists(picked))
                        Out.WriteLine("! no file " + picked);
                    else if (!Results.Answer(picked))
                        Out.WriteLine("! no file chooser, gallery or camera request is pending");
                    return true;
                case "accel" when parts.Length == 3 && parts[2].Split(' ', StringSplitOptions.RemoveEmptyEntries).Length == 2:
                    var yz = parts[2].Split(' ', StringSplitOptions.RemoveEmptyEntries);
                    Sensors.Acceleration(float.Parse(arg, CultureInfo.InvariantCulture), float.Parse(yz[0], CultureInfo.InvariantCulture), float.Parse(yz[1], CultureInfo.InvariantCulture));
                    return true;
                case "shake":
                    Sensors.Shake();
                    return true;
                case "gps" when arg == "off" || arg == "on":
                    Locations.Switch(arg == "on");
                    return true;
                case "ble" when arg != null:
                    Ble.InRange(line.Substring(line.IndexOf(' ') + 1).Trim());
                    return true;
                case "blebutton" when parts.Length == 3:
                    var cut = line.TrimEnd().LastIndexOf(' ');
                    var accessory = line.Substring(line.IndexOf(' ') + 1, cut - line.IndexOf(' ') - 1).Trim();
                    if (!Ble.Button(accessory, int.Parse(line.Substring(cut + 1), CultureInfo.InvariantCulture)))
                        Out.WriteLine("! no Bluetooth accessory " + accessory + " in range");
                    return true;
                case "beacon" when parts.Length == 3 && parts[2].Split(' ', StringSplitOptions.RemoveEmptyEntries).Length == 3:
                    var ids = parts[2].Split(' ', StringSplitOptions.RemoveEmptyEntries).Select(x => int.Parse(x, CultureInfo.InvariantCulture)).ToArray();
                    Beacons.Show(arg, ids[0], ids[1], ids[2]);
                    return true;
                case "tile":
                    if (!Widgets.ClickTile())
                        Out.WriteLine("! the app has no quick-settings tile");
                    return true;
                case "store" when int.TryParse(arg, out var published):
                    Store.VersionCode = published;
                    return true;
                case "widget":
                    if (arg == null ? !Widgets.UpdateWidget() : !Widgets.ClickWidget(arg))
                        Out.WriteLine(arg == null ? "! the app has no widget" : "! no tap on the widget's " + arg);
                    return true;
                default:
                    Out.WriteLine("! unknown command: " + line + " (\"help\" lists them)");
                    return false;
            }
        }

        static Type MainActivity(Type[] types, XDocument manifest, Assembly app)
        {
            foreach (var t in types)
                if (!t.IsAbstract && typeof(Activity).IsAssignableFrom(t) && t.GetCustomAttribute<ActivityAttribute>(false)?.MainLauncher == true)
                    return t;
            // Else the manifest's activity with the MAIN action.
            XNamespace android = "http://schemas.android.com/apk/res/android";
            var name = manifest?.Descendants("activity")
                .FirstOrDefault(a => a.Descendants("action").Any(x => (string)x.Attribute(android + "name") == Intent.ActionMain))
                ?.Attribute(android + "name")?.Value;
            return name == null ? null : app.GetType(name.StartsWith(".") ? HostDevice.PackageName + name : name);
        }

        // ---- the commands (on the main thread)

        static void Tap(string id)
        {
            foreach (var dialog in Dialogs().Reverse())
            {
                var view = Find(dialog.HostView, id);
                if (view != null)
                {
                    Click(view);
                    return;
                }
                var button = Buttons(dialog).FirstOrDefault(b => string.Equals(b.Text, id, StringComparison.OrdinalIgnoreCase));
                if (button != null)
                {
                    Click(button);
                    return;
                }
                var items = dialog.HostItems;
                var index = items == null ? -1 : Array.FindIndex(items, x => string.Equals(x, id, StringComparison.OrdinalIgnoreCase));
                if (index >= 0)
                {
                    dialog.HostClickItem(index);
                    return;
                }
                view = FindText(dialog.HostView, id);
                if (view != null)
                {
                    Click(view);
                    return;
                }
            }
            var v = Find(ContentView(Activities.Current), id) ?? FindText(ContentView(Activities.Current), id);
            if (v == null)
                Out.WriteLine("! no visible view " + id);
            else
                Click(v);
        }

        /// <summary>As a touch: the view, else the nearest view around it that takes the click (a list row gives its list's item click).
        /// A view that is not clickable (android:clickable="false") passes the touch on, as in Android's touch dispatch.</summary>
        static void Click(View view)
        {
            if (!view.Enabled)
            {
                Out.WriteLine("! " + Describe(view) + " is disabled: not tapped");
                return;
            }
            for (View v = view; v != null; v = v.Parent)
                if ((v.Clickable || v.Parent is AdapterView) && v.PerformClick())
                    return;
            Out.WriteLine("! " + Describe(view) + " has no click listener");
        }

        static void Enter(string id, string text)
        {
            var view = Dialogs().Reverse().Select(d => Find(d.HostView, id)).FirstOrDefault(v => v != null) ?? Find(ContentView(Activities.Current), id);
            // A box that holds a text field (a SearchView) takes the text in that field.
            if (view is ViewGroup box && view is not EditText)
            {
                var inner = new List<View>();
                Visible(box, inner);
                view = inner.OfType<EditText>().FirstOrDefault() ?? view;
            }
            if (view is EditText field)
            {
                // As a person does: the field takes the focus (its focus listeners run), then the text.
                field.RequestFocus();
                field.Text = text;
            }
            else
                Out.WriteLine(view == null ? "! no visible view " + id : "! " + Describe(view) + " is not a text field");
        }

        static void Back()
        {
            var dialog = Dialogs().LastOrDefault();
            if (dialog != null)
                dialog.OnBackPressed();
            else
                Activities.Current?.OnBackPressed();
        }

        static void Nfc(string id)
        {
            // As a tag written by the app's own NFCReader.WriteToTag: one well-known record, type text/plain, the id as ASCII.
            var record = new NdefRecord(NdefRecord.TnfWellKnown, Encoding.ASCII.GetBytes("text/plain"), new byte[0], Encoding.ASCII.GetBytes(id));
            var intent = new Intent(NfcAdapter.ActionNdefDiscovered);
            intent.PutExtra(NfcAdapter.ExtraNdefMessages, new IParcelable[] { new NdefMessage(new[] { record }) });
            Activities.NewIntent(Activities.Current, intent);
        }

        static void Notification(string n)
        {
            var shown = Notifications.Active;
            int index = 0;
            if (n != null && (!int.TryParse(n, out index) || index < 1 || index > shown.Count))
            {
                Out.WriteLine("! no notification " + n + " (" + shown.Count + " shown)");
                return;
            }
            var chosen = n == null ? Notifications.Last : shown[index - 1].Notification;
            if (chosen == null)
                Out.WriteLine("! no notification");
            else if (chosen.ContentIntent == null)
                Out.WriteLine("! the notification has no content intent");
            else
                chosen.ContentIntent.Send();
        }

        /// <summary>As a long touch: the view, else the nearest view around it that takes the long click.</summary>
        static void LongTap(string id)
        {
            var view = Dialogs().Reverse().Select(d => Find(d.HostView, id) ?? FindText(d.HostView, id)).FirstOrDefault(v => v != null)
                ?? Find(ContentView(Activities.Current), id) ?? FindText(ContentView(Activities.Current), id);
            if (view == null)
            {
                Out.WriteLine("! no visible view " + id);
                return;
            }
            for (View v = view; v != null; v = v.Parent)
                if (v.PerformLongClick())
                    return;
            Out.WriteLine("! " + Describe(view) + " has no long click listener");
        }

        /// <summary>A hardware key: to the dialog on top (its key listener, Back cancels it), else to the activity.
        /// The SOS key of a PTT device is a broadcast of the device's own.</summary>
        static void Key(string code, bool down)
        {
            if (string.Equals(code, "sos", StringComparison.OrdinalIgnoreCase))
            {
                Manifest.SystemBroadcast(new Intent(down ? "android.intent.action.SOS.down" : "android.intent.action.SOS.up"));
                return;
            }
            if (!Enum.TryParse<Keycode>(code, true, out var key))
            {
                Out.WriteLine("! unknown key " + code);
                return;
            }
            var e = new KeyEvent(down ? KeyEventActions.Down : KeyEventActions.Up, key);
            var dialog = Dialogs().LastOrDefault();
            if (dialog != null)
            {
                if (!dialog.DispatchKeyEvent(e) && key == Keycode.Back && !down)
                    dialog.OnBackPressed();
            }
            else if (Activities.Current == null)
                Out.WriteLine("! no activity on screen");
            else
                Activities.Current.DispatchKeyEvent(e);
        }

        static void Assist()
        {
            var type = Manifest.Activity(Intent.ActionAssist);
            if (type == null)
                Out.WriteLine("! no activity takes " + Intent.ActionAssist);
            else
                Activities.Launch(type, new Intent(Intent.ActionAssist).SetClass(Application.Context, type).AddFlags(ActivityFlags.NewTask));
        }

        // ---- the screen

        static void Screen()
        {
            string text = null;
            if (!OnMain(() => text = Describe(), 10000))
                text = "=== (main thread busy)\n";
            var sb = new StringBuilder(text);
            lock (_printed)
            {
                foreach (var line in _printed)
                    sb.Append("  * ").AppendLine(line);
                _printed.Clear();
            }
            Out.Write(sb.ToString());
        }

        static string Describe()
        {
            var sb = new StringBuilder();
            var activity = Activities.Current;
            AndroidHost.Screen.Draw(ContentView(activity));
            foreach (var dialog in Dialogs())
                AndroidHost.Screen.Draw(dialog.HostView);
            sb.AppendLine("=== " + (activity != null ? activity.GetType().Name : Activities.AtHome ? "(home screen)" : "(no activity)"));
            var root = ContentView(activity);
            if (root != null)
                Tree(sb, root, 1);
            // A Telo's sub-display, once the app draws on it: its texts, top to bottom.
            if (SubDisplay.Texts is { Count: > 0 } sub)
                sb.AppendLine("  [sub-display] \"" + string.Join("\" \"", sub.Select(Flat)) + "\"");
            foreach (var dialog in Dialogs())
            {
                var title = dialog.HostTitle;
                var message = dialog.HostMessage;
                sb.Append("  [dialog]");
                if (!string.IsNullOrEmpty(title))
                    sb.Append(" \"" + Flat(title) + "\"");
                if (!string.IsNullOrEmpty(message))
                    sb.Append(" \"" + Flat(message) + "\"");
                sb.AppendLine();
                if (dialog.HostView != null)
                    Tree(sb, dialog.HostView, 2);
                foreach (var item in dialog.HostItems ?? new string[0])
                    sb.AppendLine("    item \"" + Flat(item) + "\"");
                foreach (var button in Buttons(dialog))
                    sb.AppendLine("    button \"" + Flat(button.Text) + "\"" + (button.Enabled ? "" : " [disabled]"));
            }
            return sb.ToString();
        }

        /// <summary>Visible views: those with an id or a text and a list's rows get a line; another group only holds its children.</summary>
        static void Tree(StringBuilder sb, View view, int depth)
        {
            if (view.Visibility != ViewStates.Visible)
                return;
            bool row = view.Parent is AdapterView || view.Parent is AndroidX.RecyclerView.Widget.RecyclerView;
            bool line = row || IdName(view) != null || !string.IsNullOrEmpty((view as TextView)?.Text);
            if (line)
                sb.Append(new string(' ', depth * 2)).Append(Describe(view)).AppendLine(row ? " (row " + view.Parent.IndexOfChild(view) + ")" : "");
            if (view is ViewGroup group)
                for (int i = 0; i < group.ChildCount; i++)
                    Tree(sb, group.GetChildAt(i), line ? depth + 1 : depth);
        }

        static string Describe(View view)
        {
            var sb = new StringBuilder(view.GetType().Name);
            var id = IdName(view);
            if (id != null)
                sb.Append(" #").Append(id);
            if (view is TextView tv)
                sb.Append(" \"").Append(Flat(tv.Text)).Append('"');
            if (view is CompoundButton cb)
                sb.Append(cb.Checked ? " [checked]" : " [unchecked]");
            // What an image shows: its drawable resource, else the size of the bitmap it was given and the text a QR reader
            // reads from it; a shape that the code coloured: its colour.
            if (view is ImageView image && image.ImageResource != 0)
                sb.Append(" [image ").Append(_drawableNames.TryGetValue(image.ImageResource, out var art) ? art : "#" + image.ImageResource.ToString("x")).Append(']');
            else if (view is ImageView { Drawable: Android.Graphics.Drawables.BitmapDrawable { Bitmap: { } bitmap } })
            {
                sb.Append(" [image ").Append(bitmap.Width).Append('x').Append(bitmap.Height).Append(']');
                if (Barcodes.Read(bitmap) is { } qr)
                    sb.Append(" [qr \"").Append(Flat(qr)).Append("\"]");
            }
            var colour = view.Background switch
            {
                Android.Graphics.Drawables.GradientDrawable g => g.Color.ToArgb(),
                Android.Graphics.Drawables.ShapeDrawable sh => sh.Paint.Color.ToArgb(),
                _ => 0,
            };
            if (colour != 0)
                sb.Append(" [colour #").Append(colour.ToString("x8")).Append(']');
            if (!view.Enabled)
                sb.Append(" [disabled]");
            if (view.Selected)
                sb.Append(" [selected]");
            return sb.ToString();
        }

        static string IdName(View view)
        {
            if (view.Id != View.NoId && _idNames.TryGetValue(view.Id, out var name))
                return name;
            return string.IsNullOrEmpty(view.IdName) ? null : view.IdName;
        }

        static string Flat(string s) => (s ?? "").Replace("\r", "").Replace("\n", "\\n");

        /// <summary>The first visible view with that id name (exact, else ignoring case), in screen order;
        /// "NAME[N]" is the N-th (from 0) of the views with that name, as in a list's rows.</summary>
        static View Find(View root, string id)
        {
            int index = 0, open = id.LastIndexOf('[');
            if (open > 0 && id.EndsWith("]") && int.TryParse(id.Substring(open + 1, id.Length - open - 2), out index))
                id = id.Substring(0, open);
            var all = new List<View>();
            Visible(root, all);
            var exact = all.Where(v => IdName(v) == id).ToList();
            if (exact.Count == 0)
                exact = all.Where(v => string.Equals(IdName(v), id, StringComparison.OrdinalIgnoreCase)).ToList();
            return index >= 0 && index < exact.Count ? exact[index] : null;
        }

        /// <summary>The first visible text view showing that text (ignoring case), for a view without an id.</summary>
        static View FindText(View root, string text)
        {
            var all = new List<View>();
            Visible(root, all);
            return all.FirstOrDefault(v => v is TextView tv && string.Equals(tv.Text, text, StringComparison.OrdinalIgnoreCase));
        }

        static void Visible(View view, List<View> all)
        {
            if (view == null || view.Visibility != ViewStates.Visible)
                return;
            all.Add(view);
            if (view is ViewGroup group)
                for (int i = 0; i < group.ChildCount; i++)
                    Visible(group.GetChildAt(i), all);
        }

        // ---- what the Android stand-in gives the host

        static View ContentView(Activity activity) => activity?.ContentView;

        static IEnumerable<Dialog> Dialogs() => AndroidHost.Dialogs.Open;

        /// <summary>An alert dialog's visible buttons: positive, neutral, negative.</summary>
        static IEnumerable<Button> Buttons(Dialog dialog)
        {
            foreach (var which in new[] { DialogInterface.ButtonPositive, DialogInterface.ButtonNeutral, DialogInterface.ButtonNegative })
            {
                var button = (dialog as Android.App.AlertDialog)?.GetButton(which);
                if (button != null && button.Visibility == ViewStates.Visible)
                    yield return button;
            }
        }

        // ---- the main thread

        /// <summary>Runs the action on the main thread and waits for it (up to the timeout); its exception is reported.</summary>
        static bool OnMain(Action action, int timeout = MainTimeout)
        {
            Exception error = null;
            var done = new ManualResetEventSlim();
            Application.SynchronizationContext.Post(_ =>
            {
                try { action(); }
                catch (Exception e) { error = e; }
                finally { done.Set(); }
            }, null);
            if (!done.Wait(timeout))
            {
                Out.WriteLine("! the main thread did not answer in " + timeout / 1000 + " s");
                return false;
            }
            if (error != null)
                Report(error);
            return true;
        }

        /// <summary>Waits until the main thread has had nothing to do at two checks in a row (50 ms apart), at most 10 s.</summary>
        static void Settle()
        {
            var clock = Stopwatch.StartNew();
            for (int quiet = 0; quiet < 2 && clock.ElapsedMilliseconds < 10000;)
            {
                Thread.Sleep(50);
                quiet = Activities.WaitIdle(10000) ? quiet + 1 : 0;
            }
        }

        static void Report(Exception e)
        {
            Out.WriteLine("! " + e.GetType().Name + ": " + e.Message);
            Console.Error.WriteLine(e);
        }
    }
}
